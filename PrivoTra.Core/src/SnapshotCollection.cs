using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;

namespace PrivoTra.Core
{
	/// <summary>
	/// Provides a read-only collection access (as snapshot retrieved from a
	/// method call) supporting the <see cref="IList{TValue}"/>,
	/// <see cref="ICollection{TValue}"/>, and <see cref="IList"/> interfaces.
	/// </summary>
	/// <typeparam name="TValue">The type of the values in the collection.</typeparam>
	/// <remarks>
	/// <para>The need for this class is to make a mirror of a collection that
	/// allows for debugger display within <b>DebuggerTypeProxy</b> declaration.
	/// The collection could be a Form.Controls whose internalControlCollection
	/// returns a new array everytime in ToArray() method call so it is not
	/// suitable for debugger either.</para>
	/// <para>This class represents that collection as <see cref="IList{TValue}"/>.</para>
	/// </remarks>
	[DebuggerDisplay("Count = {Count}")] // see this and SnapshotCollectionProxy below
	[DebuggerTypeProxy(typeof(SnapshotCollectionProxy<>))]
	[ComVisible(true)]
	public abstract class SnapshotCollection<TValue> : IList, IList<TValue> where TValue : class
	{
		/// <summary>
		/// This is null until a subclass assigns InnerList, which CheckSnapshot is expected to do
		/// before any read.
		/// </summary>
		private IList<TValue> inner;
		/// <summary>
		/// Checks that the snapshot is updated. The inherited class must call
		/// the <see cref="InnerList"/> to update the collection.
		/// </summary>
		protected abstract void CheckSnapshot();
		/// <summary>
		/// Retrieves the internal collection which hold the snapshot.
		/// </summary>
		protected IList<TValue> InnerList
		{
			get
			{
				// Any read before the first snapshot throws instead of acting as an empty list.
				if (inner == null) throw new InvalidOperationException(Properties.Resources.ExSnapshotNoInitialized);
				return inner;
			}
			set { inner = value; }
		}
		/// <summary>
		/// Copies the snapshot to a new array.
		/// </summary>
		public TValue[] ToArray()
		{
			// Every public read calls CheckSnapshot first, so a subclass can refresh InnerList
			// each time.
			CheckSnapshot();
			TValue[] array = new TValue[InnerList.Count];
			InnerList.CopyTo(array, 0);
			return array;
		}
		/// <summary>
		/// Locates an item in the snapshot.
		/// </summary>
		public int IndexOf(TValue item)
		{
			CheckSnapshot();
			return InnerList.IndexOf(item);
		}
		/// <summary>
		/// Retrieves the item at the specified index of the snapshot.
		/// This property is read-only.
		/// </summary>
		public TValue this[int index]
		{
			get
			{
				CheckSnapshot();
				return InnerList[index];
			}
			// The collection is read-only, so every mutating member throws NotSupportedException.
			set { throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported); }
		}

		void IList<TValue>.Insert(int index, TValue item)
		{
			throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported);
		}

		void IList<TValue>.RemoveAt(int index)
		{
			throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported);
		}
		/// <summary>
		/// Determines whether an element is in the snapshot.
		/// </summary>
		public bool Contains(TValue item)
		{
			CheckSnapshot();
			return InnerList.Contains(item);
		}
		/// <summary>
		/// Copies the elements of the snapshot to an <see cref="Array"/>
		/// starting at a particular <see cref="Array"/> index.
		/// </summary>
		public void CopyTo(TValue[] array, int arrayIndex)
		{
			CheckSnapshot();
			InnerList.CopyTo(array, arrayIndex);
		}
		/// <summary>
		/// Retrieves the number of elements contained in the snapshot.
		/// </summary>
		public int Count
		{
			get
			{
				CheckSnapshot();
				return InnerList.Count;
			}
		}

		bool ICollection<TValue>.IsReadOnly
		{
			get { return true; }
		}

		void ICollection<TValue>.Add(TValue item)
		{
			throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported);
		}

		void ICollection<TValue>.Clear()
		{
			throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported);
		}

		bool ICollection<TValue>.Remove(TValue item)
		{
			throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported);
		}
		/// <summary>
		/// Returns an enumerator that iterates through the snapshot.
		/// </summary>
		public IEnumerator<TValue> GetEnumerator()
		{
			CheckSnapshot();
			return InnerList.GetEnumerator();
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			CheckSnapshot();
			return ((IEnumerable)InnerList).GetEnumerator();
		}

		int IList.Add(object value)
		{
			throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported);
		}

		void IList.Clear()
		{
			throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported);
		}

		bool IList.Contains(object value)
		{
			CheckSnapshot();
			// A value that is not a TValue throws InvalidCastException here rather than returning
			// false; null passes.
			return Contains((TValue)value);
		}

		int IList.IndexOf(object value)
		{
			CheckSnapshot();
			return IndexOf((TValue)value);
		}

		void IList.Insert(int index, object value)
		{
			throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported);
		}

		bool IList.IsFixedSize
		{
			get { return true; }
		}

		bool IList.IsReadOnly
		{
			get { return true; }
		}

		void IList.Remove(object value)
		{
			throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported);
		}

		void IList.RemoveAt(int index)
		{
			throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported);
		}

		object IList.this[int index]
		{
			get
			{
				CheckSnapshot();
				return this[index];
			}
			set { throw new NotSupportedException(Properties.Resources.ExSnapshotNoSupported); }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			CheckSnapshot();
			((ICollection)InnerList).CopyTo(array, index);
		}

		bool ICollection.IsSynchronized
		{
			// This reports true although no locking is done here.
			get { return true; }
		}

		object ICollection.SyncRoot
		{
			// SyncRoot is the current inner list, so it changes whenever a subclass replaces
			// InnerList.
			get { return InnerList; }
		}
	}
	internal class SnapshotCollectionProxy<TValue> where TValue : class
	{
		private readonly SnapshotCollection<TValue> list;
		/// <summary>
		/// The debugger proxy calls ToArray, so viewing the collection in the debugger runs
		/// CheckSnapshot.
		/// </summary>
		public SnapshotCollectionProxy(SnapshotCollection<TValue> list)
		{
			this.list = list;
		}
		// Means the proxy itself doesn't have to be expanded but constructed.
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public TValue[] Keys
		{
			get { return list.ToArray(); }
		}
	}
}
