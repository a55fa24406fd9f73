using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PrivoTra.Core
{
	/// <summary>
	/// An algorithm that allocates sorted items with slot identification, the
	/// items are allowed to own no resource. Suppose there is the Resource to
	/// which some values are associated in the dates. The class assigns for
	/// each value an index that represents its resource position which is not
	/// obviously discernable in dates.
	/// </summary>
	/// <remarks>This class assigns the minimum nonnegative
	/// integer number to each item in given sequence such that no two items,
	/// with the same resources are overlapped.</remarks>
	/// <typeparam name="TItem">The type of items to be associated the
	/// resources.</typeparam>
	public sealed class SlotAllocator<TItem>
	{
		private readonly List<Slot> list;

		/// <summary>
		/// Initializes an instance of <see cref="SlotAllocator&lt;TItem&gt;"/>.
		/// </summary>
		public SlotAllocator(int capacity)
		{
			list = new List<Slot>(capacity);
		}

		/// <summary>
		/// Initializes an instance of <see cref="SlotAllocator&lt;TItem&gt;"/>.
		/// </summary>
		public SlotAllocator()
		{
			list = new List<Slot>();
		}

		private bool keepSortOrder;
		/// <summary>
		/// Specifies whether to keep the added items in sort order or add order
		/// so the slot of an item may differ while its index {i} is changed.
		/// </summary>
		/// <remarks>
		/// When specifying <b>false</b>, an item {i} is added after one of items {i-1},
		/// {i-j}, ... with all slots <c>{s[i-1], s[i-j] = s[i]}</c> and
		/// <c>Index[i] &gt; Index[i-1], Index[i] &gt; Index[i-j]</c>; otherwise
		/// <c>Slots[i] = Slots[i-j], Index[i] &gt; Index[i-j], Index[i] &gt; Index[i-j+1], ...</c>
		/// and the last item <c>{i-1}</c> ensures <c>Index[i] &gt; Index[i-j-1]</c>.
		/// </remarks>
		public bool KeepSortOrder
		{
			get { return keepSortOrder; }
			set { keepSortOrder = value; }
		}
		/// <summary>
		/// Adds an item to the allocator with its resource index and range of
		/// activity.
		/// </summary>
		/// <param name="item">The item to add.</param>
		/// <param name="resourceIndex">The index of resource associated to the
		/// item.</param>
		/// <param name="start">The inclusive start date of the item</param>
		/// <param name="end">The exclusive end date of the item.</param>
		public void AddItem(TItem item, int resourceIndex, DateTime start, DateTime end)
		{
			// Items with zero or negative length are rejected, because the end time is exclusive.
			if (start >= end) throw new ArgumentException(Properties.Resources.ExEndBeforeStart);
			// Items cannot be added once slots have been computed, since the allocation is cached
			// in ress.
			if (ress != null) throw new InvalidOperationException();
			list.Add(new Slot(item, resourceIndex, start, end, list.Count));
			// ResourceCount grows to the highest index seen plus one; a negative resourceIndex
			// would make ress indexing fail later.
			if (resourceIndex >= ResourceCount) ResourceCount = resourceIndex + 1;
		}
		private int ResourceCount;
		private Res[] ress;
		private sealed class Res
		{
			public int Max;
			public int Count;
			public Slot[] Slots = new Slot[1];
		}
		/// <summary>
		/// Slots are computed lazily the first time they are read. Items are sorted by start, then
		/// by longer duration first, then by add order.
		/// </summary>
		private void check()
		{
			if (ress != null) return;
			List<Slot> ls = list;
			// When KeepSortOrder is true the sort runs on a copy, so Items keeps the order in
			// which items were added.
			if (KeepSortOrder) ls = new List<Slot>(ls);
			ls.Sort();
			ress = new Res[ResourceCount];
			Slot t;
			Res r;
			for (int i = 0; i < ls.Count; i++) {
				t = ls[i];
				if (t.ResourceIndex >= ress.Length) continue;
				r = ress[t.ResourceIndex];
				if (r == null) ress[t.ResourceIndex] = r = new Res();
				// Slots whose items have ended by this item's start are freed; when a resource
				// becomes fully idle, its Max is saved in LastMax and reset, which starts a new
				// overlap group.
				for (int j = 0; j < r.Slots.Length && r.Count > 0; j++) {
					if (r.Slots[j] != null && r.Slots[j].End <= t.Start) {
						r.Slots[j] = null;
						if (--r.Count == 0) {
							t.LastMax = r.Max;
							r.Max = 0;
						}
					}
				}
				// The lowest free slot is reused, and the array grows by one only when every slot
				// is taken.
				t.index = Array.IndexOf(r.Slots, null);
				if (t.index < 0) {
					t.index = r.Slots.Length;
					Array.Resize(ref r.Slots, r.Slots.Length + 1);
				}
				r.Slots[t.index] = t;
				if (t.index >= r.Max) r.Max = t.index + 1;
				r.Count++;
			}
			// A backward pass gives every item in an overlap group the group's widest Max as its
			// Count, and LastMax restores the previous group's Max.
			for (int i = ls.Count; --i >= 0; ) {
				t = ls[i];
				if (t.ResourceIndex >= ress.Length) continue;
				r = ress[t.ResourceIndex];
				if (r == null) continue;
				t.count = r.Max;
				if (t.LastMax >= 0) r.Max = t.LastMax;
			}
		}
		/// <summary>
		/// Returns the maximum slot count in all resources.
		/// </summary>
		public int MaxCount
		{
			get
			{
				check();
				int n = 0;
				// This is the peak number of slots ever allocated for any resource, not the number
				// in use.
				foreach (Res r in ress) if (r != null && r.Slots.Length > n) n = r.Slots.Length;
				return n;
			}
		}
		/// <summary>
		/// Specifies whether there is no item in the allocator.
		/// </summary>
		public bool IsEmpty
		{
			get { return list.Count == 0; }
		}
		/// <summary>
		/// Retrieves all added items with associated slot allocations.
		/// </summary>
		public IEnumerable<Slot> Items
		{
			get { check(); return list; }
		}
		/// <summary>
		/// Stores an information of an item, its resource index, the slot index
		/// and the count of slot index used by its resource.
		/// </summary>
		public sealed class Slot : IComparable<Slot>
		{
			internal int index, count;
			internal readonly TItem item;
			internal readonly int ResourceIndex;
			internal readonly DateTime Start, End;
			private readonly int id;
			/// <summary>
			/// Retrieves the slot index allocated by the allocator.
			/// </summary>
			public int Index { get { return index; } }
			/// <summary>
			/// Retrieves the slot count of the resource of the Slot.
			/// </summary>
			public int Count { get { return count; } }
			/// <summary>
			/// Retrieves the item associated with the slot.
			/// </summary>
			public TItem Item { get { return item; } }
			internal int LastMax = -1;
			internal Slot(TItem item, int resourceIndex, DateTime start, DateTime end, int id)
			{
				this.item = item;
				this.ResourceIndex = resourceIndex;
				this.Start = start;
				this.End = end;
				this.id = id;
			}
			/// <summary>
			/// Ties on start are broken by longer end first, then by insertion id, so the sort is
			/// deterministic.
			/// </summary>
			int IComparable<Slot>.CompareTo(Slot other)
			{
				int n;
				n = this.Start.CompareTo(other.Start);
				if (n != 0) return n;
				n = -this.End.CompareTo(other.End);
				if (n != 0) return n;
				return id.CompareTo(other.id);
			}
		}
	}
}
