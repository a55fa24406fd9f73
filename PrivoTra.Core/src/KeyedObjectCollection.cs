using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel.Design;

namespace PrivoTra.Core
{
	/// <summary>
	/// Represents a generic interface definition as well as implementation of
	/// an collection accessing items as objects of TValue type and supporting
	/// key-indexing, thru which the collection simulates the functionality of
	/// <see cref="Dictionary{TKey,TValue}"/>.
	/// </summary>
	/// <typeparam name="TKey">The type of a key to identify each item in the collection instance.</typeparam>
	/// <typeparam name="TValue">The type of items in the collection.</typeparam>
	/// <remarks>
	/// An object collection can not be derived from <see cref="Dictionary{TKey,TValue}"/>
	/// whose ValueCollection returned from Dictionary.Values property,
	/// is neither ICloneable nor implementing the standard <see cref="IList"/>
	/// and <see cref="IList{T}"/> interfaces. So this class is implemented by
	/// wrapping an internal <see cref="List{T}"/>, although a dictionary may be
	/// created on invoking <see cref="KeyedObjectCollection{TKey,TValue}.this[TKey]"/> indexer
	/// or <see cref="KeyedObjectCollection{TKey,TValue}.GetValue"/>.
	/// </remarks>
	public abstract class KeyedObjectCollection<TKey, TValue> : ObjectCollection<TValue>
		where TKey : IEquatable<TKey>
		where TValue : class
	{
		/// <summary>
		/// This is a lazy key lookup cache; it is null until a scan passes eight items, and it is
		/// dropped on every insert or removal.
		/// </summary>
		private Dictionary<TKey, TValue> map;

		/// <summary>
		/// Calculates a key of an item in the collection.
		/// </summary>
		protected abstract TKey GetItemKey(TValue item);
		/// <summary>
		/// Marks that the keys of the items may have changed.
		/// </summary>
		public virtual void MarkChangeKey()
		{
			// can't use map.Clear() for maintenance because caller of this method
			// may invokes it in finishing a list object initialization
			map = null;
		}
		/// <summary>
		/// This method is invoked after an item is inserted to the list.
		/// </summary>
		/// <param name="index">The index of the inserted item.</param>
		/// <param name="item">The inserted item.</param>
		protected override void OnInserted(int index, TValue item)
		{
			MarkChangeKey();
		}
		/// <summary>
		/// This method is invoked before an item is being removed.
		/// </summary>
		/// <param name="index">The index of the item being deleting.</param>
		/// <param name="item">The item being deleted.</param>
		protected override void OnDeleting(int index, TValue item)
		{
			MarkChangeKey();
		}
		/// <summary>
		/// Determines whether the specified key is in the collection.
		/// </summary>
		/// <param name="key">The key to determine its existentialism.</param>
		/// <returns>True if the key exists; False otherwise.</returns>
		public bool Contains(TKey key)
		{
			return GetValue(key, false) != null;
		}
		/// <summary>
		/// Returns the item with the specified key.
		/// </summary>
		/// <param name="key">The key to locate the item.</param>
		/// <returns>The located item.</returns>
		/// <exception cref="ArgumentException">There is no item with the key
		/// in the collection</exception>
		public TValue this[TKey key]
		{
			get { return GetValue(key, true); }
		}
		/// <summary>
		/// Returns the item with the specified key.
		/// </summary>
		/// <param name="key">The key to locate the item.</param>
		/// <param name="throwError">Specifies whether to throw an exception if
		/// there is no item with the key in the collection.</param>
		/// <returns>The located item if any, or null if nothing was found.</returns>
		public TValue GetValue(TKey key, bool throwError)
		{
			TValue rv;
			if (map != null) {
				if (map.TryGetValue(key, out rv)) return rv;
			} else {
				// Small collections are searched linearly; the dictionary is only built once the
				// scan passes eight items.
				const int optimalSize = 8;
				var keys = new TKey[optimalSize];
				var items = new TValue[optimalSize];
				int i = 0;
				TValue twin = default(TValue);
				bool twinned = false;
				foreach (var it in this.AllItems) {
					var k = GetItemKey(it);
					if (key.Equals(k)) {
						// A match among the first eight items returns at once, without building
						// the map.
						if (i < optimalSize) return it;
						// Past eight items the scan continues so the whole map is filled; when
						// keys repeat, the last match wins.
						twin = it;
						twinned = true;
					}
					// With duplicate keys, the later item overwrites the earlier one in the map.
					if (i > optimalSize) map[k] = it;
					else if (i < optimalSize) {
						keys[i] = k;
						items[i++] = it;
					} else {
						i++;
						map = new Dictionary<TKey, TValue>();
						for (int j = optimalSize; --j >= 0; ) map[keys[j]] = items[j];
						map[k] = it;
					}
				}
				if (twinned) return twin;
			}
			if (throwError) throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Properties.Resources.ExKeyedObjectNotFound, key));
			return default(TValue);
		}
		/// <summary>
		/// Usually, the method returns the same collection as returned by 'this'
		/// reference itself, but the inheritant may break the principle e.g. a
		/// KeyedObjectCollection of ToolStripItem combines a childrives by
		/// skipping a parent that is an owner of subchilds.
		/// </summary>
		protected virtual IEnumerable<TValue> AllItems
		{
			get { return this; }
		}
		/// <summary>
		/// Checks the specified value with the key and if <see cref="GetValue"/>
		/// returns a different object, then sets the object to the reference
		/// parameter. The method might be used to merge two same-key objects,
		/// e.g. two font objects, into one cached version.
		/// </summary>
		public TValue CheckByKey(ref TValue value)
		{
			if (value == null) return null;
			// The value is replaced with the collection's item for the same key, or with null if
			// there is none.
			return value = GetValue(GetItemKey(value), false);
		}
	}
}
