/*
 * Unit tests for the core collection, time-slot, date-formatting and flags-converter helpers. Each
 * test builds a small instance or subclass, drives it through public calls, and checks the results
 * and the exact exception messages. Items and Snapshot subclass the abstract collections and
 * supply only a key, insert and delete logging, and a snapshot source, so the tests exercise the
 * base classes' own behaviour. Context implements ITypeDescriptorContext over one Styles field,
 * which FlagsConverter.CreateInstance reads as the current value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PrivoTra.Core;
using Xunit;

namespace DisplayLink.Tests
{
    public class CoreTests
    {
        sealed class Item { public string Key; }

        /// <summary>
        /// Each insert is logged as "+index" and each delete as "-index", after the base hook runs,
        /// so a test can check which hooks fired, at what position and in what order.
        /// </summary>
        sealed class Items : KeyedObjectCollection<string, Item>
        {
            public readonly List<string> Log = new List<string>();
            protected override string GetItemKey(Item item) => item.Key;
            protected override void OnInserted(int index, Item item) { base.OnInserted(index, item); Log.Add("+" + index); }
            protected override void OnDeleting(int index, Item item) { base.OnDeleting(index, item); Log.Add("-" + index); }
        }

        sealed class Snapshot : SnapshotCollection<Item>
        {
            public IList<Item> Source;
            /// <summary>
            /// Source is copied into InnerList only once it has been set, so a snapshot read before
            /// that hits the uninitialised error checked below.
            /// </summary>
            protected override void CheckSnapshot() { if (Source != null) InnerList = Source; }
        }

        [Theory]
        [InlineData(3)]
        [InlineData(20)]
        public void KeyedCollectionFindsAddsAndRemovesByKey(int count)
        {
            var items = new Items();
            // AddRange raises OnInserted once per item, so the log starts with +0 through
            // +(count-1).
            items.AddRange(Enumerable.Range(0, count).Select(i => new Item { Key = "k" + i }));
            Assert.Same(items[count - 1], items["k" + (count - 1)]);
            Assert.True(items.Contains("k0"));
            items.Remove(items["k0"]);
            Assert.False(items.Contains("k0"));
            // For the removed key, GetValue with false yields null, while the indexer throws
            // ArgumentException.
            Assert.Null(items.GetValue("k0", false));
            Assert.Equal("No object with the key 'k0' was found.", Assert.Throws<ArgumentException>(() => items["k0"]).Message);
            // Inserting again at position 0 must make the key findable, so the key lookup follows
            // Insert as well as AddRange.
            items.Insert(0, new Item { Key = "k0" });
            Assert.Equal("k0", items["k0"].Key);
            // With count 3 the log reads +0, +1, +2, -0, +0. Only the first insert, the last
            // AddRange insert and the delete entry at Log[count] are checked.
            Assert.Equal(new[] { "+0", "+" + (count - 1) }, new[] { items.Log[0], items.Log[count - 1] });
            Assert.Equal("-0", items.Log[count]);
        }

        [Fact]
        public void SnapshotRefusesWritesAndFailsBeforeInitialisation()
        {
            var snapshot = new Snapshot();
            Assert.Equal("The snapshot is not initialized.", Assert.Throws<InvalidOperationException>(() => snapshot.Count).Message);
            snapshot.Source = new List<Item> { new Item { Key = "a" } };
            Assert.Single(snapshot);
            IList<Item> list = snapshot;
            // Every IList write path, including the non-generic Remove, must fail with the same
            // read-only message.
            foreach (Action write in new Action[] { () => list.Add(new Item()), () => list.Clear(), () => list.RemoveAt(0), () => list.Insert(0, new Item()), () => list[0] = new Item(), () => ((System.Collections.IList)snapshot).Remove(list[0]) })
                Assert.Equal("A snapshot collection is read-only.", Assert.Throws<NotSupportedException>(write).Message);
        }

        [Fact]
        public void SlotAllocatorGivesOverlappingRangesTheirOwnSlots()
        {
            var day = new DateTime(2026, 1, 1);
            var slots = new SlotAllocator<string>();
            // Traced: a (8-10) and b (9-11) overlap, so they take slots 0 and 1 of a width of 2. c
            // (10-12) starts at a's end, so it reuses slot 0 and still has width 2 because it
            // overlaps b. d overlaps nothing. The end time is exclusive.
            slots.AddItem("a", 0, day.AddHours(8), day.AddHours(10));
            slots.AddItem("b", 0, day.AddHours(9), day.AddHours(11));
            slots.AddItem("c", 0, day.AddHours(10), day.AddHours(12));
            slots.AddItem("d", 0, day.AddHours(13), day.AddHours(14));
            // e matches a's times but has 1 as its second argument, and it gets a single slot of
            // its own. Items are therefore only compared with others that share that argument.
            slots.AddItem("e", 1, day.AddHours(8), day.AddHours(10));
            var byItem = slots.Items.ToDictionary(s => s.Item);
            Assert.Equal((0, 2), (byItem["a"].Index, byItem["a"].Count));
            Assert.Equal((1, 2), (byItem["b"].Index, byItem["b"].Count));
            Assert.Equal((0, 2), (byItem["c"].Index, byItem["c"].Count));
            Assert.Equal((0, 1), (byItem["d"].Index, byItem["d"].Count));
            Assert.Equal((0, 1), (byItem["e"].Index, byItem["e"].Count));
            // MaxCount is the widest overlap found, 2 here.
            Assert.Equal(2, slots.MaxCount);
            // A zero-length range is rejected.
            Assert.Equal("The end must be after the start.", Assert.Throws<ArgumentException>(() => new SlotAllocator<string>().AddItem("x", 0, day, day)).Message);
            // Once Items and MaxCount have been read, a further AddItem throws, even for a valid
            // range.
            Assert.Throws<InvalidOperationException>(() => slots.AddItem("f", 0, day, day.AddHours(1)));
        }

        [Fact]
        public void SetOfAndLinkKeepTheirValues()
        {
            // The duplicate "a" is dropped, leaving two members.
            var set = new SetOf<string>(new[] { "a", "b", "a" });
            Assert.Equal(2, set.Count);
            Assert.True(set.Remove("a"));
            Assert.False(set.Contains("a"));

            // Every static call returns the chain to keep, and null is the empty chain. Traced: 1;
            // 1,2; 0,1,2; then += puts 3 first, giving 3,0,1,2 (count 4). Removing 2 leaves 3,0,1,
            // RemoveLast leaves 3,0, and RemoveFirst leaves 0.
            Link<int> chain = null;
            chain = Link<int>.AddLast(chain, 1);
            chain = Link<int>.AddLast(chain, 2);
            chain = Link<int>.AddFirst(chain, 0);
            chain += 3; // at the front
            Assert.Equal(4, Link<int>.Count(chain));
            chain -= 2;
            Assert.False(Link<int>.Contains(chain, 2));
            chain = Link<int>.RemoveLast(chain);
            chain = Link<int>.RemoveFirst(chain);
            // The int conversion reads the value of the single remaining link, and removing that
            // link gives null.
            Assert.Equal(0, (int)chain);
            Assert.Null(Link<int>.RemoveLast(chain));
        }

        [Theory]
        [InlineData("{0:q}", "2")]
        [InlineData("{0:MR}", "V")]
        [InlineData("{0:dr}", "xiv")]
        [InlineData("{0:d-th}", "14-th")]
        [InlineData("{0:dTH}", "14TH")]
        [InlineData("{0:W}", "20")]
        [InlineData("{0:MM}", "05")]
        public void ExtendedFormatterFormatsDates(string format, string expected)
        {
            // Traced for day 14 of month 5: q is the quarter (2), MR is the month in upper-case
            // Roman (V), dr is the day in lower-case Roman (xiv), W is week 20 and MM is
            // zero-padded. Text after d such as "-th" or "TH" is kept literally.
            Assert.Equal(expected, string.Format(ExtendedFormatter.InvariantCulture, format, new DateTime(2026, 5, 14)));
        }

        [Fact]
        public void ExtendedFormatterSuffixesAndIsoWeeks()
        {
            // Lower-case "th" after d becomes an English ordinal suffix: 22 gives "nd", 1 gives
            // "st", 3 gives "rd", and 11 keeps "th".
            Assert.Equal("22nd 1st 3rd 11th", string.Format(ExtendedFormatter.InvariantCulture, "{0:dth} {1:dth} {2:dth} {3:dth}", new DateTime(2026, 1, 22), new DateTime(2026, 1, 1), new DateTime(2026, 1, 3), new DateTime(2026, 1, 11)));
            // ISO weeks can cross the year: a first of January can fall in week 53, and a
            // late-December day can fall in week 1.
            Assert.Equal(53, ExtendedFormatter.CalcWeekIsoNumber(new DateTime(2021, 1, 1)));
            Assert.Equal(1, ExtendedFormatter.CalcWeekIsoNumber(new DateTime(2024, 12, 30)));
            // WR and Wr give week 39 in upper- and lower-case Roman.
            Assert.Equal("XXXIX xxxix", string.Format(ExtendedFormatter.InvariantCulture, "{0:WR} {0:Wr}", new DateTime(2026, 9, 24)));
        }

        [Flags]
        public enum Styles { None = 0, Bold = 1, Italic = 2, Underline = 4, BoldItalic = 3 }

        sealed class Context : ITypeDescriptorContext
        {
            public Styles Value;
            public object Instance => this;
            public PropertyDescriptor PropertyDescriptor => TypeDescriptor.CreateProperty(typeof(Context), "Styles", typeof(Styles));
            public Styles Styles { get => Value; set => Value = value; }
            public IContainer Container => null;
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }

        [Fact]
        public void FlagsConverterShowsEachFlagAndAppliesTheChangedOnes()
        {
            var converter = new FlagsConverter(typeof(Styles));
            var props = converter.GetProperties(null, Styles.Bold | Styles.Underline, null);
            // One property per member except None, ordered by value (1, 2, 3, 4) rather than by
            // declaration. For Bold|Underline (5), the composite BoldItalic reads false because
            // its Italic bit is missing.
            Assert.Equal(new[] { "Bold", "Italic", "BoldItalic", "Underline" }, props.Cast<PropertyDescriptor>().Select(p => p.Name));
            Assert.Equal(new object[] { true, false, false, true }, props.Cast<PropertyDescriptor>().Select(p => p.GetValue(null)));
            var context = new Context { Value = Styles.Bold | Styles.Underline };
            var values = new System.Collections.Hashtable { ["Bold"] = true, ["Italic"] = true, ["Underline"] = false, ["BoldItalic"] = false };
            // Starting from the context's Bold|Underline, Italic turns on and Underline turns off.
            // BoldItalic was already false, so its false entry clears neither Bold nor Italic, and
            // the result is 3.
            Assert.Equal(Styles.Bold | Styles.Italic, converter.CreateInstance(context, values));
            // Without a context there is no current value, and CreateInstance throws.
            Assert.Throws<ArgumentNullException>(() => converter.CreateInstance(null, values));
        }
    }
}
