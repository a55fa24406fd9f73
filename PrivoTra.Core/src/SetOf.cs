using System;
using System.Collections;
using System.Collections.Generic;

namespace PrivoTra.Core
{
	/// <summary>
	///  Represents a firm collection of distinct values.
	/// </summary>
	/// <typeparam name="TValue">The type of values stored.</typeparam>
	public class SetOf<TValue> : IEnumerable<TValue>
	{
		/// <summary>
		/// Only the keys carry meaning; the int value is a placeholder, and null keys throw in
		/// Dictionary.
		/// </summary>
		private readonly Dictionary<TValue, int> dictionary = new Dictionary<TValue, int>();

		/// <summary>
		/// Initialize an instance of the class.
		/// </summary>
		public SetOf()
		{
		}

		/// <summary>
		/// Initialize an instance of the class with the specified enumeration.
		/// </summary>
		/// <param name="en">The enumeration of items to stored.</param>
		public SetOf(IEnumerable<TValue> en)
		{
			// Duplicate values in the input are collapsed, not rejected.
			foreach (TValue v in en) dictionary[v] = 0;
		}
		/// <summary>
		/// Clears all the values.
		/// </summary>
		public void Clear()
		{
			dictionary.Clear();
		}

		/// <summary>
		/// Adds a value to the collection.
		/// </summary>
		/// <param name="value">The value to be added.</param>
		public void Add(TValue value)
		{
			// Adding a value that is already present has no effect, and it does not throw.
			dictionary[value] = 0;
		}

		/// <summary>
		/// Removes a value from the collection if exists.
		/// </summary>
		/// <param name="value">The value to be removed.</param>
		/// <returns><see langword="true"/> if removed; <see langword="false"/> otherwise.</returns>
		public bool Remove(TValue value)
		{
			return dictionary.Remove(value);
		}

		/// <summary>
		/// Determines whether a value is in in the collection.
		/// </summary>
		/// <param name="value">The value to determine.</param>
		/// <returns><see langword="true"/> if the value exists; false otherwise.</returns>
		public bool Contains(TValue value)
		{
			return dictionary.ContainsKey(value);
		}

		/// <summary>
		/// Retrieves the number of values in the collection.
		/// </summary>
		public int Count
		{
			get { return dictionary.Count; }
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		public IEnumerator<TValue> GetEnumerator()
		{
			// Enumeration order follows the dictionary and is not guaranteed; changing the set
			// while enumerating throws.
			return dictionary.Keys.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		/// <summary>
		/// Copies all values to an array.
		/// </summary>
		public TValue[] ToArray()
		{
			TValue[] array = new TValue[Count];
			dictionary.Keys.CopyTo(array, 0);
			return array;
		}
	}
}
