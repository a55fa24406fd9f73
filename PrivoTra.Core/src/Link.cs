using System;
using System.Collections.Generic;

namespace PrivoTra.Core
{
	/// <summary>
	/// Represents a node in <see cref="Link&gt;T&lt;"/> chain.
	/// </summary>
	/// <typeparam name="T">The type of element of the chain.</typeparam>
	public sealed class Link<T>
	{
		/// <summary>
		/// Retrieves the value stored in the node.
		/// </summary>
		private readonly T value;
		/// <summary>
		/// Retrieves the next node of the chain if any.
		/// </summary>
		private Link<T> next;
		/// <summary>
		/// Retrieves the value stored in the node.
		/// </summary>
		public T Value { get { return value; } }
		// Creates a new node for the the chain.
		private Link(T value, Link<T> next)
		{
			// Nodes are immutable except for next, which AddLast, Remove and RemoveLast change in
			// place and so alter every chain that shares those nodes.
			this.value = value;
			this.next = next;
		}
		/// <summary>
		/// Retrieves the next node of the chain if any.
		/// </summary>
		public Link<T> Next { get { return next; } }

		/// <summary>
		/// Appends the node to construct a new chain as if using
		/// <see cref="AddFirst"/>.
		/// </summary>
		/// <param name="link">The node used to the Left link of the new node.</param>
		/// <param name="value">The value added to the node.</param>
		/// <returns>The new node.</returns>
		public static Link<T> operator +(Link<T> link, T value)
		{
			// chain + v adds v at the front and returns a new head; the old head is untouched.
			return Link<T>.AddFirst(link, value);
		}
		/// <summary>
		/// Counts all values in the node and its Left chains.
		/// </summary>
		/// <param name="link">TThe header node.</param>
		/// <returns>The number of values logged, or zero if <paramref name="link"/> is null.</returns>
		public static int Count(Link<T> link)
		{
			int n = 0;
			for (; link != null; link = link.Next) n++;
			return n;
		}
		/// <summary>
		/// Determines whether <paramref name="value"/> is in the chain of
		/// <paramref name="link"/>.
		/// </summary>
		/// <param name="link">The chain to be examined.</param>
		/// <param name="value">The value to be determined.</param>
		/// <returns><b>true</b> if value is in the chain; otherwise <b>false</b>.</returns>
		public static bool Contains(Link<T> link, T value)
		{
			for (; link != null; link = link.Next) {
				if (EqualityComparer<T>.Default.Equals(link.Value, value)) return true;
			}
			return false;
		}
		/// <summary>
		/// Appends a new node next to the specified chain.
		/// </summary>
		/// <param name="link">The chain to which the New is appended.</param>
		/// <param name="value">The value stored in the New.</param>
		/// <returns>The new chain with first node is the new.</returns>
		public static Link<T> AddFirst(Link<T> link, T value)
		{
			// This runs in O(1) and allows a null link, which gives a one-node chain.
			return new Link<T>(value, link);
		}
		/// <summary>
		/// Appends a new node to the end of the specified chain. And the new node retains link to the
		/// last node of the chain before inserting it.
		/// </summary>
		/// <param name="link">The chain to which the New is appended.</param>
		/// <param name="value">The value stored in the New.</param>
		/// <returns>The chain with its first node.</returns>
		public static Link<T> AddLast(Link<T> link, T value)
		{
			// This is O(n); it changes the existing last node, and a null chain gives a new single
			// node.
			if (link == null) return new Link<T>(value, null);
			Link<T> ret = link;
			while (true) {
				if (link.next == null) {
					link.next = new Link<T>(value, null);
					break;
				}
				link = link.next;
			}
			return ret;
		}
		/// <summary>
		/// Removes all nodes from the chain with the header node link.
		/// </summary>
		/// <param name="link">The header node of the chain.</param>
		/// <param name="value">The value to be deleted.</param>
		/// <returns>The chain header node that is not equal to <paramref name="link"/>.</returns>
		/// <remarks>If <paramref name="link"/> holds the <paramref name="value"/> to be deleted,
		/// the new header node is <paramref name="link"/>.<b>Next</b>, otherwise <paramref name="link"/>.</remarks>
		public static Link<T> Remove(Link<T> link, T value)
		{
			if (link == null) return null;
			// Only the first equal value is removed; removing the head returns Next, so callers
			// must use the result.
			if (EqualityComparer<T>.Default.Equals(link.Value, value)) return link.Next;
			Link<T> ret = link;
			while (link.Next != null) {
				if (EqualityComparer<T>.Default.Equals(link.Next.Value, value)) {
					link.next = link.Next.Next;
					break;
				}
				link = link.Next;
			}
			return ret;
		}
		/// <summary>
		/// Removes the header node from the chain <paramref name="link"/>.
		/// </summary>
		/// <param name="link">The header node of the chain.</param>
		/// <returns>The new chain of the removed node.</returns>
		public static Link<T> RemoveFirst(Link<T> link)
		{
			if (link == null) return null;
			return link.Next;
		}
		/// <summary>
		/// Removes the node that is the last node of the chain.
		/// </summary>
		/// <param name="link">The chain header node.</param>
		/// <returns>The chain header node if any, otherwise <b>null</b>.</returns>
		public static Link<T> RemoveLast(Link<T> link)
		{
			// A chain with one node, or a null chain, gives null.
			if ((link == null) || (link.Next == null)) return null;
			Link<T> ret = link;
			while (link.Next.Next != null) link = link.Next;
			link.next = null;
			return ret;
		}
		/// <summary>
		/// Retrieves the value compared as null or non-null.
		/// </summary>
		public static implicit operator bool(Link<T> link)
		{
			// This lets code write if (link) or while (link) as a null test.
			return link != null;
		}
		/// <summary>
		/// Moves to the next node.
		/// </summary>
		/// <param name="link">The current (header) node.</param>
		/// <returns>The next node of the <paramref name="link"/> if any,
		/// otherwise null.</returns>
		public static Link<T> operator ++(Link<T> link)
		{
			// Using this on a null link throws NullReferenceException.
			return link.Next;
		}
		/// <summary>
		/// Retrieves the value inside the node.
		/// </summary>
		public static implicit operator T(Link<T> link)
		{
			// Converting a null link throws NullReferenceException.
			return link.Value;
		}
		/// <summary>
		/// Removes the node from the chain as Is used to delete items efficiently.
		/// </summary>
		public static Link<T> operator -(Link<T> link, T value)
		{
			return Link<T>.Remove(link, value);
		}
	}
}
