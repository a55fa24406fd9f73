/*
 * Holds the rules of a repeating appointment and turns them into dated occurrences, keeps a lazily
 * rebuilt list of visible resources, and tracks the current page in a two-dimensional print grid.
 * In RecurrencePattern, every property setter ends in changing(), which asks the master
 * appointment to Resync. Dates come from the RecurrenceImpl chosen by RecurrenceType.
 * CreateOccurrance clones the master for a date and caches the clone, and an exception for that
 * date takes precedence. ResourceVisibleCollection rebuilds its list on the first access after
 * SetDirty. PrintInformation advances page numbers in HasMorePage and stores per-page data through
 * SetDataH and SetDataV.
 */
namespace PrivoTra.Calendars {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Runtime.Serialization;
	using System.Windows.Forms;

	using PrivoTra;
	using PrivoTra.Core;

	using Properties = PrivoTra.Properties;

	[Serializable, ComVisible(false), TypeConverter(typeof(ExpandableObjectConverter))]
	public class RecurrencePattern {
		/// <summary>
		/// The appointment whose settings are cloned into every occurrence and exception; several
		/// members check it for null and fall back to fixed defaults.
		/// </summary>
		readonly Appointment					master;

		/// <summary>
		/// Strategy picked by RecurrenceType; its Generator yields the occurrence dates that
		/// generate, GenerateOccurrences, GeneratePeriods and clearOccurrencesCache all walk.
		/// </summary>
		RecurrenceImpl							impl = RecurrenceImpl.Get(RecurrenceType.Daily);
		int										dayOfMonth;
		int										monthOfYear;
		NthOfMonth								nthOfMonth = NthOfMonth.NthDay;
		DaysOfWeek								daysOfWeekMask = DaysOfWeek.AllDays;
		int										interval = 1;
		RecurrenceRange							range = RecurrenceRange.None;
		int										occurrences = 1;
		DateTime								patternEndDate;
		DateTime								patternStartDate;
		/// <summary>
		/// Created lazily by the Exceptions getter; AreExceptions reads it without creating it.
		/// </summary>
		internal ExceptionOfRecurrenceCollection exceptions;

		TimeSpan								patternStartTime;
		TimeSpan								patternEndTime;
		bool									regenerate;
		/// <summary>
		/// The cache is not serialized, so it is null after deserialization until onDeserialized
		/// below replaces it with an empty dictionary.
		/// </summary>
		[NonSerialized]
		internal Dictionary<DateTime, Appointment> occurrencesCache = new Dictionary<DateTime, Appointment>();

		[OnDeserialized]
		void onDeserialized(StreamingContext context) {
			this.occurrencesCache = new Dictionary<DateTime, Appointment>();
		}

		/// <summary>
		/// Splits the master's start into a date and a time of day, and seeds the monthly and
		/// yearly fields from that start, so a fresh pattern matches its master.
		/// </summary>
		internal RecurrencePattern(Appointment master) {
			this.master = master;

			this.patternStartDate = master.Start.Date;
			this.patternStartTime = master.Start.TimeOfDay;
			this.patternEndTime = this.defaultEndTime;

			this.dayOfMonth = master.Start.Day;
			this.monthOfYear = master.Start.Month;
		}

		/// <summary>
		/// Adds the master's end time to the whole days it spans, so the value can exceed one day;
		/// a master from 22:00 one day to 02:00 the next gives 1 day + 02:00 = 26:00.
		/// </summary>
		TimeSpan defaultEndTime {
			get {
				// Without a master, the default end is a full 24 hours.
				if(this.Master==null)
					return TimeSpan.FromDays(1);

				double days = (this.Master.dateStop.Date-this.Master.dateStart.Date).TotalDays;
				return this.Master.End.TimeOfDay+TimeSpan.FromDays(days);
			}
		}

		#region master

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Appointment Master {
			get {
				return this.master;
			}
		}

		#endregion

		#region RecurrenceType

		[DefaultValue(RecurrenceType.Daily)]
		[Description("Determines how subsequent occurences of an appointment are generated.")]
		public RecurrenceType RecurrenceType {
			get {
				return this.impl.Type;
			}
			set {
				this.impl = RecurrenceImpl.Get(value);
				// The day mask is reset only when the master is in a collection: Daily gets all
				// days, Weekly gets the weekday of PatternStartDate, and other types keep the
				// current mask. The mask setter also calls changing(), so the master can be
				// resynced twice.
				if(this.Master!=null && this.Master.coll!=null)
					switch(value) {
						case RecurrenceType.Daily:
							this.DaysOfWeekMask = DaysOfWeek.AllDays;
							break;
						case RecurrenceType.Weekly:
							this.DaysOfWeekMask = CalendarTools.ToDaysOfWeek(this.PatternStartDate.DayOfWeek);
							break;
					}
				this.changing();
			}
		}

		#endregion

		#region DayOfMonth

		[Description("Sets a day of a month an occurence is to be generated.")]
		public int DayOfMonth {
			get {
				return this.dayOfMonth;
			}
			set {
				// Accepts 1 to 31 without checking the length of any month.
				if(1>value || value>31)
					throw new ArgumentUnexpectedValueException(nameof(value));

				this.dayOfMonth = value;
				this.changing();
			}
		}

		/// <summary>
		/// The designer writes the value only when it differs from what the constructor derives
		/// from the master.
		/// </summary>
		public bool ShouldSerializeDayOfMonth() {
			return this.Master==null || this.DayOfMonth!=this.Master.Start.Day;
		}

		#endregion

		#region MonthOfYear

		[Description("Sets a number of a month in a year an occurence is to be generated.")]
		public int MonthOfYear {
			get {
				return this.monthOfYear;
			}
			set {
				if(1>value || value>12)
					throw new ArgumentUnexpectedValueException(nameof(value));

				this.monthOfYear = value;
				this.changing();
			}
		}

		public bool ShouldSerializeMonthOfYear() {
			return this.Master==null || this.MonthOfYear!=this.Master.Start.Month;
		}

		#endregion

		#region NthOfMonth

		[DefaultValue(NthOfMonth.NthDay)]
		[Description("Determines a way monthly and yearly recurrency works.")]
		public NthOfMonth NthOfMonth {
			get {
				return this.nthOfMonth;
			}
			set {
				this.nthOfMonth = value;
				// DayOfMonth is recomputed only while Regenerate is on; otherwise the stored day
				// is kept.
				if(this.Regenerate)
					switch(this.NthOfMonth) {
						case NthOfMonth.NthDay:
							this.DayOfMonth = this.PatternStartDate.Day;
							break;
						// The count of days from the start date to the first of the next month, so
						// the last day is 1; a start of Jan 29 gives Feb 1 minus Jan 29 = 3.
						case NthOfMonth.LastNthDay:
							DateTime month = new DateTime(this.PatternStartDate.Year, this.PatternStartDate.Month, 1);
							DateTime next = month.AddMonths(1);
							this.DayOfMonth = (int)(next-this.PatternStartDate).TotalDays;
							break;
					}
				this.changing();
			}
		}

		#endregion

		#region DaysOfWeekMask

		[Description("Sets days of week an appointment occurs.")]
		public DaysOfWeek DaysOfWeekMask {
			get {
				return this.daysOfWeekMask;
			}
			set {
				// A mask with no days is rejected, so the mask always names at least one weekday.
				if(value==DaysOfWeek.None)
					throw new ArgumentUnexpectedValueException(nameof(value));

				this.daysOfWeekMask = value;
				this.changing();
			}
		}

		public bool ShouldSerializeDaysOfWeekMask() {
			// Only Daily and Weekly have a default mask to compare with; any other type never
			// writes the mask.
			switch(this.RecurrenceType) {
				case RecurrenceType.Daily:
					return this.DaysOfWeekMask!=DaysOfWeek.AllDays;
				case RecurrenceType.Weekly:
					return this.DaysOfWeekMask!=CalendarTools.ToDaysOfWeek(this.PatternStartDate.DayOfWeek);
			}
			return false;
		}

		#endregion

		#region Interval

		[DefaultValue(1)]
		[Description("An appointment will occur every Nth period (N is a value of this property).")]
		public int Interval {
			get {
				return this.interval;
			}
			set {
				if(value<=0)
					throw new ArgumentUnexpectedValueException(nameof(value));

				this.interval = value;
				this.changing();
			}
		}

		#endregion

		#region Range

		[DefaultValue(RecurrenceRange.None)]
		[Description("Sets a way to limit a number of occurences of appointments.")]
		public RecurrenceRange Range {
			get {
				return this.range;
			}
			set {
				this.range = value;
				this.changing();
			}
		}

		#endregion

		#region Occurrences

		[Description("Sets a number of appointment object occurences.")]
		public int Occurrences {
			get {
				return this.occurrences;
			}
			set {
				if(value<=0)
					throw new ArgumentUnexpectedValueException(nameof(value));

				this.occurrences = value;
				this.changing();
			}
		}

		/// <summary>
		/// Occurrences and PatternEndDate are written only when a range limits the pattern.
		/// </summary>
		public bool ShouldSerializeOccurrences() {
			return this.Range!=RecurrenceRange.None;
		}

		#endregion

		#region PatternEndDate

		[Description("Sets a date appointment objects will be generated to.")]
		public DateTime PatternEndDate {
			get {
				return this.patternEndDate;
			}
			set {
				this.patternEndDate = value;
				this.changing();
			}
		}

		public bool ShouldSerializePatternEndDate() {
			return this.Range!=RecurrenceRange.None;
		}

		#endregion

		#region PatternStartDate

		[Description("Sets a date generating appointments starts at.")]
		public DateTime PatternStartDate {
			get {
				return this.patternStartDate;
			}
			set {
				this.patternStartDate = value;
				this.changing();
			}
		}

		public bool ShouldSerializePatternStartDate() {
			return this.Master==null || this.PatternStartDate!=this.Master.Start.Date;
		}

		#endregion

		#region exceptions

		[Browsable(false)]
		public bool AreExceptions {
			get {
				return this.exceptions!=null && this.exceptions.Count>0;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("A collection containing all exceptional appointments in a calendar.")]
		public ExceptionOfRecurrenceCollection Exceptions {
			get {
				if(this.exceptions==null)
					this.exceptions = new ExceptionOfRecurrenceCollection(this);

				return this.exceptions;
			}
		}

		#endregion

		#region PatternStartTime

		[Description("Determines an hour appointments start.")]
		public TimeSpan PatternStartTime {
			get {
				return this.patternStartTime;
			}
			set {
				// The start must lie in [0, 24h). PatternEndTime has no such bound, because a
				// multi-day appointment ends past 24h.
				if(value>=TimeSpan.FromDays(1) || value<TimeSpan.Zero)
					throw new ArgumentUnexpectedValueException(nameof(value));

				this.patternStartTime = value;
				this.changing();
			}
		}

		public bool ShouldSerializePatternStartTime() {
			return this.Master==null || this.PatternStartTime!=this.Master.Start.TimeOfDay;
		}

		#endregion

		#region PatternEndTime

		[Description("Determines an hour appointments end.")]
		public TimeSpan PatternEndTime {
			get {
				return this.patternEndTime;
			}
			set {
				this.patternEndTime = value;
				this.changing();
			}
		}

		public bool ShouldSerializePatternEndTime() {
			return this.PatternEndTime!=this.defaultEndTime;
		}

		#endregion

		#region Duration

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("Determines duration of an appointment object occurences.")]
		public TimeSpan Duration {
			get {
				return this.PatternEndTime-this.PatternStartTime;
			}
			set {
				this.PatternEndTime = this.PatternStartTime+value;
			}
		}

		#endregion

		#region Regenerate

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("This property denotes automatic generation of appointment occurences after periods and parameters are changed.")]
		public bool Regenerate {
			get {
				return this.regenerate;
			}
			set {
				// Turning the flag on first runs generate, which recomputes the occurrence count
				// and end date and then leaves the flag on; turning it off only clears the flag.
				if(value)
					this.generate(true);
				else
					this.regenerate = false;
			}
		}

		#endregion

		public ExceptionOfRecurrence CreateException(DateTime originalDate) {
			// originalDate must be a midnight value, because the pattern times are added to it as
			// offsets.
			if(originalDate.TimeOfDay!=TimeSpan.Zero)
				throw new ArgumentUnexpectedValueException(nameof(originalDate));

			Appointment cl = this.Master.Clone();
			cl.Start = originalDate+this.PatternStartTime;
			cl.End   = originalDate+this.PatternEndTime;
			DateTime dtnext = originalDate+this.PatternEndTime;
			// All-day ends move back one day, so an all-day end time of 24:00 ends on originalDate
			// itself rather than the next day.
			if(cl.AllDayEvent)
				dtnext = dtnext.AddDays(-1);
			cl.End = dtnext;
			cl.init(this, RecurrenceState.Exception);
			return new ExceptionOfRecurrence(originalDate, cl);
		}

		/// <summary>
		/// Keeps the selection across a cache reset: it records the dates of selected occurrences
		/// and their earliest and latest, clears the cache, then reruns the generator over that
		/// span. Only the recorded dates are re-created and reselected; with selected dates on the
		/// 3rd and 10th, only those two get new, selected clones. References to the old occurrence
		/// objects go stale.
		/// </summary>
		internal void clearOccurrencesCache() {
			var index = new SetOf<DateTime>();
			DateTime first = DateTime.MaxValue, last = DateTime.MinValue;
			foreach(var lp in this.occurrencesCache) {
				if(lp.Value.Selected) {
					index.Add(lp.Key);
					if(first>lp.Key)
						first = lp.Key;
					if(last<lp.Key)
						last = lp.Key;
				}
			}

			this.occurrencesCache.Clear();
			if(index.Count>0)
				foreach(DateTime dt in this.impl.Generator(first, last, true, this))
					if(index.Contains(dt)) {
						var ap = this.CreateOccurrance(dt);
						if(ap!=null)
							ap.Selected = true;
					}
		}

		/// <summary>
		/// An exception for the date wins over the cache. Otherwise one clone is built per date and
		/// cached, so repeated calls for a date return the same instance until the cache is
		/// cleared.
		/// </summary>
		internal Appointment CreateOccurrance(DateTime date) {
			if(this.AreExceptions) {
				ExceptionOfRecurrence ex = this.Exceptions.GetValue(date, false);
				if(ex!=null)
					return ex.Appointment;
			}

			Appointment ap;
			if(!this.occurrencesCache.TryGetValue(date, out ap)) {
				ap = this.Master.Clone();
				ap.Start = date+this.PatternStartTime;
				// The end is the start plus Duration, and all-day events end a day earlier,
				// matching CreateException.
				DateTime dtnext = ap.Start+this.Duration;
				if(ap.AllDayEvent)
					dtnext = dtnext.AddDays(-1);
				ap.End = dtnext;
				ap.init(this, RecurrenceState.Occurrence);
				this.occurrencesCache[date] = ap;
			}
			return ap;
		}

		#region CopyTo

        /// <summary>
        /// Copies every instance field declared on RecurrencePattern by reflection, except the
        /// master, the exceptions and the cache, so the target keeps its own. Values go straight
        /// into fields, skipping setter validation and per-field changing(), so a single resync
        /// runs at the end.
        /// </summary>
        public virtual void CopyTo(RecurrencePattern rp) {
            if(rp == null)
                throw new ArgumentNullException(nameof(rp));

			BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public;
			foreach(FieldInfo f in typeof(RecurrencePattern).GetFields(flags))
				if(f.Name!="master" && f.Name!="exceptions" && f.Name!="occurrencesCache")
					f.SetValue(rp, f.GetValue(this));

            rp.changing();
        }

		#endregion

		/// <summary>
		/// Called by every setter; with no master it does nothing.
		/// </summary>
		internal void changing() {
			if(this.Master!=null)
				this.Master.Resync(true);
		}

		internal void generate(bool value) {
			// The flag stays off while the generator runs and is restored to the requested value
			// in the finally block, even if the generator throws.
			try {
				this.regenerate = false;

				bool first = true;
				// An end date bounds the walk only for a ToDate range.
				DateTime patternEndDate		= this.Range==RecurrenceRange.ToDate && this.PatternEndDate!=DateTime.MaxValue? this.PatternEndDate: DateTime.MaxValue;
				int occurrencesCount = 1;
				// Caps how many dates are consumed. NumberOfOccurrences 5 stops after the fifth
				// date. A finite end date allows up to 9999. Any other case takes one date, so
				// Range None records one occurrence ending on the first generated date.
				if(this.Range==RecurrenceRange.NumberOfOccurrences)
					occurrencesCount		= this.Occurrences;
				else if(patternEndDate!=DateTime.MaxValue)
					occurrencesCount = 9999;

				// The fields are written directly so the recount raises no changing() calls and
				// skips validation; if the generator yields nothing, occurrences stays 0 and the
				// end date stays MinValue.
				this.patternEndDate		= DateTime.MinValue;
				this.occurrences		= 0;
				foreach(DateTime date in this.impl.Generator(this.PatternStartDate, patternEndDate, false, this)) {
					if(first) {
						first	= false;
					}

					this.occurrences++;
					this.patternEndDate		= date;
					if(--occurrencesCount<=0) {
						break;
					}
				}
			}
			finally {
				this.regenerate = value;
			}
		}

		#region GenerateOccurrences

		/// <summary>
		/// Appends to the caller's list and fills the cache as a side effect, one occurrence per
		/// generated date.
		/// </summary>
		internal void GenerateOccurrences(DateTime start, DateTime end, List<Appointment> list) {
			foreach(DateTime dt in this.impl.Generator(start, end, true, this)) {
				Appointment ap = this.CreateOccurrance(dt);
				if(ap!=null)
					list.Add(ap);
			}
		}

		#endregion

		#region GeneratePeriods

		/// <summary>
		/// Lazily yields busy periods without cloning the master for uncached dates. Deleted
		/// exceptions and excludedAp are skipped. A cached occurrence supplies its own period. Any
		/// other date gets a period built from the pattern times and the master's resource index,
		/// or 0 with no master.
		/// </summary>
		internal IEnumerable<Period> GeneratePeriods(Appointment excludedAp, DateTime start, DateTime end) {
			foreach(DateTime date in this.impl.Generator(start, end, true, this)) {
				ExceptionOfRecurrence ex = this.AreExceptions? this.Exceptions.GetValue(date, false): null;
				if(ex!=null) {
					if(!ex.Deleted && ex.Appointment!=excludedAp)
						yield return ex.Appointment.period;
					continue;
				}

				Appointment ap;
				if(this.occurrencesCache.TryGetValue(date, out ap)) {
					if(excludedAp!=ap)
						yield return ap.period;
					continue;
				}

				yield return new Period(date+this.PatternStartTime, date+this.PatternEndTime, this.Master==null? 0: this.Master.ResourceIndex);
			}
		}

		#endregion
	}

	public class ResourceVisibleCollection: IEnumerable<Resource> {
		/// <summary>
		/// Shared placeholder with an empty name at index 0, used when no resource is visible and
		/// the parent disallows having none; NoResources tests for it by reference.
		/// </summary>
		static readonly Resource[] singleResourceTable = CreateSingleResourceTable();
		readonly ResourceCollection collection;
		IList<Resource> list;

		static Resource[] CreateSingleResourceTable() {
			var res = new Resource(String.Empty) { visibleIndex = 0, index = 0 };
			return new[] { res };
		}

		internal ResourceVisibleCollection(ResourceCollection collection) {
			this.collection = collection;
		}

		/// <summary>
		/// Drops the cached list so the next access rebuilds it, and asks the parent, if any, to
		/// resync.
		/// </summary>
		internal void SetDirty(bool reload) {
			this.list = null;
			if(this.collection.parent!=null)
				this.collection.parent.Resync(reload);
		}

		/// <summary>
		/// Rebuilds only when the list was dropped. Every resource is renumbered; when all are
		/// visible the collection itself is the list, otherwise an array of the visible ones is
		/// built. With A visible, B hidden and C visible, the indexes are 0,1,2, the visible
		/// indexes 0,-1,1, and the list is [A,C].
		/// </summary>
		internal void Check() {
			if(this.list!=null)
				return;
			int count = 0;
			if(this.collection.Count>0) {
				int i = 0;
				foreach(Resource rc in this.collection) {
					rc.visibleIndex = rc.index = i++;
					if(rc.Visible)
						count++;
				}
				if(count==this.collection.Count)
					this.list = this.collection;
				else {
					this.list = new Resource[count];
					int j = 0;
					foreach(Resource rc in this.collection)
						if(rc.Visible) {
							rc.visibleIndex = j;
							this.list[j++] = rc;
						}
						else
							rc.visibleIndex = -1;
				}
			}
			// Reached with a count of 0 when the collection is empty or every resource is hidden.
			if(count==0)
				if(this.collection.parent.AllowNoResources)
					this.list = emptyResourceTable;
				else
					this.list = singleResourceTable;
		}

		internal bool NoResources {
			get {
				return this.list==singleResourceTable;
			}
		}

		#region IEnumerable Members

		public IEnumerator<Resource> GetEnumerator() {
			this.Check();
			return this.list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			this.Check();
			return this.list.GetEnumerator();
		}

		#endregion

		public int Count {
			get {
				this.Check();
				return this.list.Count;
			}
		}

		/// <summary>
		/// The index is a position among visible resources, not the resource's index in the
		/// collection.
		/// </summary>
		public Resource this[int visibleIndex] {
			get {
				this.Check();
				return this.list[visibleIndex];
			}
		}

		static readonly Resource[] emptyResourceTable = new Resource[0];
	}

	public class PrintInformation {
		int				verticalPageNumber;
		int				horizontalPageNumber;
		bool			resourcesOnEveryPage;
		Rectangle		bounds = Rectangle.Empty;
		internal bool	hasPageAtRight = true;
		internal bool	hasPageAtBottom = true;
		internal Dictionary<String, Object> Data = new Dictionary<String, Object>();
		/// <summary>
		/// Per-page data for each axis, stored at page number minus one and trimmed by SetDataH and
		/// SetDataV.
		/// </summary>
		List<Object>	DataH = new List<Object>();
		List<Object>	DataV = new List<Object>();

		internal DateTime printedBeginDateTime = DateTime.MinValue;
		internal DateTime printedEndDateTime = DateTime.MinValue;
		internal Int32 printedFirstResource = -1;
		internal Int32 printedLastResource = -1;

		public PrintInformation() { }

		public Rectangle Bounds {
			get {
				return this.bounds;
			}
			set {
				this.bounds = value;
			}
		}

		public bool HasPageAtRight {
			get {
				return this.hasPageAtRight;
			}
		}

		public bool HasPageAtBottom {
			get {
				return this.hasPageAtBottom;
			}
		}

		public bool ResourcesOnEveryPage {
			get {
				return this.resourcesOnEveryPage;
			}
			set {
				this.resourcesOnEveryPage = value;
			}
		}

		public int VerticalPageNumber {
			get {
				return this.verticalPageNumber;
			}
			set {
				// The page number may run at most one past the stored data. With two entries, 0 to
				// 2 is accepted and 3 throws, so each page's data must be stored before the next
				// step.
				if(value<0 || value>this.DataV.Count)
					throw new ArgumentOutOfRangeException(nameof(value), Properties.Resources.ExInvalidPageNumber);
				this.verticalPageNumber = value;
			}
		}

		public int HorizontalPageNumber {
			get {
				return this.horizontalPageNumber;
			}
			set {
				if(value<0 || value>this.DataH.Count)
					throw new ArgumentOutOfRangeException(nameof(value), Properties.Resources.ExInvalidPageNumber);
				this.horizontalPageNumber = value;
			}
		}

		/// <summary>
		/// Page numbers are 1-based here; reading while the number is 0 indexes -1 and throws.
		/// </summary>
		internal object GetDataH() {
			return this.DataH[this.HorizontalPageNumber-1];
		}
		internal void SetDataH(object data) {
			// Drops entries from the current page number onward and then appends, so the data
			// always lands at that index. With page 2 and four entries, indices 2 and 3 go, the
			// new item becomes index 2, and it is read back after moving to page 3.
			if(this.DataH.Count>this.HorizontalPageNumber)
				this.DataH.RemoveRange(this.HorizontalPageNumber, this.DataH.Count-this.HorizontalPageNumber);
			Debug.Assert(this.DataH.Count==this.HorizontalPageNumber);
			this.DataH.Add(data);
		}

		internal object GetDataV() {
			return this.DataV[this.VerticalPageNumber-1];
		}
		internal void SetDataV(object data) {
			if(this.DataV.Count>this.VerticalPageNumber)
				this.DataV.RemoveRange(this.VerticalPageNumber, this.DataV.Count-this.VerticalPageNumber);
			Debug.Assert(this.DataV.Count==this.VerticalPageNumber);
			this.DataV.Add(data);
		}

		public DateTime PrintedBeginDateTime {
			get {
				return this.printedBeginDateTime;
			}
		}

		public DateTime PrintedEndDateTime {
			get {
				return this.printedEndDateTime;
			}
		}

		public Int32 PrintedFirstResource {
			get {
				return this.printedFirstResource;
			}
		}

		public Int32 PrintedLastResource {
			get {
				return this.printedLastResource;
			}
		}

		/// <summary>
		/// In horizontal order it moves right while a page exists there; otherwise it resets to
		/// column 0 and moves down. Vertical order is the mirror image. When neither direction has
		/// a page, both numbers end at 0 and the method returns false. Each increment goes through
		/// the setter's range check.
		/// </summary>
		public bool HasMorePage(bool horizontalOrder) {
			if(horizontalOrder) {
				if(this.HasPageAtRight)
					this.HorizontalPageNumber++;
				else {
					this.HorizontalPageNumber = 0;
					if(this.HasPageAtBottom)
						this.VerticalPageNumber++;
					else {
						this.VerticalPageNumber = 0;
						return false;
					}
				}
			}
			else {
				if(this.HasPageAtBottom)
					this.VerticalPageNumber++;
				else {
					this.VerticalPageNumber = 0;
					if(this.HasPageAtRight)
						this.HorizontalPageNumber++;
					else {
						this.HorizontalPageNumber = 0;
						return false;
					}
				}
			}
			return true;
		}
	}
}
