using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace PrivoTra.Core
{
	/// <summary>
	/// Represents a generic interface definition as well as implementation of
	/// an collection accessing items as objects of TValue type.
	/// </summary>
	/// <typeparam name="TValue">The type of items in the collection.</typeparam>
	/// <remarks>
	/// The collection is able to fire an event when a collection is being removed or
	/// inserted.
	/// </remarks>
	[DebuggerDisplay("Count = {Count}")] // see this and ObjectCollectionProxy below
	[DebuggerTypeProxy(typeof(ObjectCollectionProxy<>))]
	[ComVisible(true)]
	public abstract class ObjectCollection<TValue> : IList, IList<TValue> where TValue : class
	{
		/// <summary>
		/// The list is replaced, not cleared, in Clear, so that handlers still see the old list as
		/// it was.
		/// </summary>
		private List<TValue> inner = new List<TValue>();
		private List<TValue> InnerList
		{
			get { return inner; }
		}
		/// <summary>
		/// This method is invoked after an item is inserted to the list.
		/// </summary>
		/// <param name="index">The index of the inserted item.</param>
		/// <param name="item">The inserted item.</param>
		protected virtual void OnInserted(int index, TValue item)
		{
		}
		/// <summary>
		/// This method is invoked before an item is being removed.
		/// </summary>
		/// <param name="index">The index of the item being deleting.</param>
		/// <param name="item">The item being deleted.</param>
		protected virtual void OnDeleting(int index, TValue item)
		{
		}
		/// <summary>
		/// This method is invoked after an item was removed.
		/// </summary>
		/// <param name="item">The item that just removed.</param>
		protected virtual void OnDeleted(TValue item)
		{
		}
		/// <summary>
		/// Converts the collection to an array.
		/// </summary>
		public TValue[] ToArray()
		{
			return InnerList.ToArray();
		}
		/// <summary>
		/// Adds a collection of items at the end of the collection.
		/// </summary>
		/// <param name="collection">The collection of items to be added at the
		/// end.</param>
		public void AddRange(IEnumerable<TValue> collection)
		{
			int n = this.Count;
			InnerList.AddRange(collection);
			// Hooks fire after the whole range is added, once per new index in ascending order.
			for (; n < this.Count; n++) OnInserted(n, InnerList[n]);
		}
		/// <summary>
		/// Locates an item in the collection.
		/// </summary>
		public int IndexOf(TValue item)
		{
			return InnerList.IndexOf(item);
		}
		/// <summary>
		/// Inserts an item to the collection at the specified index.
		/// </summary>
		public void Insert(int index, TValue item)
		{
			InnerList.Insert(index, item);
			OnInserted(index, item);
		}
		/// <summary>
		/// Removes the item at the specified index from the collection.
		/// </summary>
		public void RemoveAt(int index)
		{
			TValue it = InnerList[index];
			// OnDeleting runs while the item is still in place, and OnDeleted runs after removal.
			OnDeleting(index, it);
			InnerList.RemoveAt(index);
			OnDeleted(it);
		}
		/// <summary>
		/// Retrieves the item at the specified index of the collection. It is
		/// possible to set the item.
		/// </summary>
		public TValue this[int index]
		{
			get
			{
				return InnerList[index];
			}
			set
			{
				TValue it = InnerList[index];
				// Reference inequality; assigning the same instance fires no hooks.
				if (it != value) {
					OnDeleting(index, it);
					InnerList[index] = value;
					OnDeleted(it);
					OnInserted(index, value);
				}
			}
		}
		/// <summary>
		/// Adds an item at the end of the collection.
		/// </summary>
		public void Add(TValue item)
		{
			InnerList.Add(item);
			OnInserted(this.Count - 1, item);
		}
		/// <summary>
		/// Removes all the items in the collection.
		/// </summary>
		public void Clear()
		{
			List<TValue> bak = InnerList;
			// OnDeleting runs from the last item to the first, then the list is swapped, then
			// OnDeleted runs in forward order.
			for (int i = this.Count; --i >= 0; ) OnDeleting(i, bak[i]);
			inner = new List<TValue>();
			foreach (TValue it in bak) OnDeleted(it);
		}
		/// <summary>
		/// Determines whether an element is in the collection.
		/// </summary>
		public bool Contains(TValue item)
		{
			return InnerList.Contains(item);
		}
		/// <summary>
		/// Copies the elements of the collection to an <see cref="Array"/>,
		/// starting at a particular <see cref="Array"/> index.
		/// </summary>
		public void CopyTo(TValue[] array, int arrayIndex)
		{
			InnerList.CopyTo(array, arrayIndex);
		}
		/// <summary>
		/// Retrieves the number of elements contained in the collection.
		/// </summary>
		public int Count
		{
			get { return InnerList.Count; }
		}

		bool ICollection<TValue>.IsReadOnly
		{
			get { return false; }
		}
		/// <summary>
		/// Removes the specified item from the collection. The item must be in
		/// the collection.
		/// </summary>
		public bool Remove(TValue item)
		{
			int index = InnerList.IndexOf(item);
			if (index < 0) return false;
			OnDeleting(index, item);
			InnerList.RemoveAt(index);
			OnDeleted(item);
			return true;
		}
		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		public IEnumerator<TValue> GetEnumerator()
		{
			// List<T>.Enumerator is boxed here; changing the list while enumerating throws.
			return InnerList.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)InnerList).GetEnumerator();
		}

		int IList.Add(object value)
		{
			Add((TValue)value);
			return Count - 1;
		}

		bool IList.Contains(object value)
		{
			return Contains((TValue)value);
		}

		int IList.IndexOf(object value)
		{
			return IndexOf((TValue)value);
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (TValue)value);
		}

		bool IList.IsFixedSize
		{
			get { return false; }
		}

		bool IList.IsReadOnly
		{
			get { return false; }
		}

		void IList.Remove(object value)
		{
			Remove((TValue)value);
		}

		void IList.RemoveAt(int index)
		{
			RemoveAt(index);
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (TValue)value; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)InnerList).CopyTo(array, index);
		}

		bool ICollection.IsSynchronized
		{
			// No locking is done, even though SyncRoot is exposed.
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return InnerList; }
		}
	}
	internal class ObjectCollectionProxy<TValue> where TValue : class
	{
		private readonly IList<TValue> list;
		public ObjectCollectionProxy(IList<TValue> list)
		{
			this.list = list;
		}
		// Means the proxy itself doesn't have to be expanded but constructed.
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public TValue[] Keys
		{
			get
			{
				// The debugger view copies the items, so the list itself is not enumerated.
				TValue[] array = new TValue[list.Count];
				list.CopyTo(array, 0);
				return array;
			}
		}
	}
}
