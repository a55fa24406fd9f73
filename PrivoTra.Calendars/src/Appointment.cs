/*
 * Models one calendar appointment and keeps its owning calendar informed. Most setters compare
 * against the old value, store the new one and call Resync, which drops a recurring master's
 * cached occurrences and asks the owner to resync and repaint. The owner is found through the
 * collection the appointment is attached to, or, for an occurrence or exception outside any
 * collection, through its series master. The internal dateStart and dateStop turn the stored start
 * and end into a half-open interval, which is used for sorting, periods, scrolling and iCalendar
 * export. Links live in successor and predecessor collections that are created on first use;
 * LinkWithNext is applied when the appointment is attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

using Properties = PrivoTra.Properties;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// One appointment: its time, resource, look, recurrence and links. Appointments sort by
	/// start, then by the longer one first; equality stays by reference.
	/// </summary>
	[Serializable, ComVisible(true), DesignTimeVisible(false), DefaultProperty("Text")]
	[TypeConverter(typeof(Appointment.Converter))]
	public class Appointment : IComparable<Appointment>
	{
		/// <summary>
		/// These are the raw values as set. For an all-day appointment dateStart and dateStop
		/// ignore the times, and end names the last day covered.
		/// </summary>
		DateTime start;
		DateTime end;
		bool allDayEvent;
		int resourceIndex;
		string text = "";
		string toolTip = "";
		object tag;
		Font font;
		Color backColor = Color.Empty;
		Color foreColor = Color.Empty;
		Color busyColor = Color.Empty;
		Color progressColor = Color.ForestGreen;
		int progress;
		AppointmentImportance importance = AppointmentImportance.Normal;
		bool isPrivate;
		AppTerminator beginTerminator = AppTerminator.Standard;
		AppTerminator endTerminator = AppTerminator.Standard;
		bool linkWithNext;
		bool selected;

		/// <summary>
		/// Null for a plain appointment. IsRecurring creates it for a master, and init sets it
		/// together with the state.
		/// </summary>
		RecurrencePattern recurrence;
		RecurrenceState recurrenceState = RecurrenceState.NoRecurring;
		/// <summary>
		/// Links and the collection reference are not serialized, so a deserialized appointment
		/// starts detached and without links, and the link collections are made again on first use.
		/// </summary>
		[NonSerialized]
		LinkedAppointmentCollection successors;
		[NonSerialized]
		LinkedAppointmentCollection predecessors;
		[NonSerialized]
		internal AppointmentCollection coll;
		internal bool isGhost;
		internal int dayIndex;

		public Appointment()
		{
		}

		/// <summary>
		/// Converter names this constructor in its InstanceDescriptor, so designer code recreates
		/// an appointment from these four values.
		/// </summary>
		public Appointment(DateTime start, DateTime end, bool allDay, int resourceIndex)
		{
			this.start = start;
			this.end = end;
			this.allDayEvent = allDay;
			this.resourceIndex = resourceIndex;
		}

		public override string ToString()
		{
			return Text;
		}

		/// <summary>
		/// Earlier start first; for the same start the longer appointment first.
		/// </summary>
		public int CompareTo(Appointment other)
		{
			// Compares the effective interval, not the raw fields, so an all-day appointment
			// starting at 10:00 sorts as if it started at midnight. Example: two appointments
			// start at 9:00 and end at 10:00 and 11:00; the end comparison is reversed, so the one
			// ending at 11:00 compares lower.
			int res = dateStart.CompareTo(other.dateStart);
			if (res == 0) res = other.dateStop.CompareTo(dateStop);
			return res;
		}

		#region Time

		[Category("Data"), Description("Date and time an appointment starts.")]
		public DateTime Start
		{
			get { return start; }
			set
			{
				// An unchanged value skips the resync and the repaint.
				if (start == value) return;
				start = value;
				// Passes true, as the other time, resource and recurrence setters do; appearance
				// setters pass false.
				Resync(true);
			}
		}

		/// <summary>
		/// For an all-day appointment the last date it covers (inclusive).
		/// </summary>
		[Category("Data"), Description("Date and time an appointment ends; for all-day appointments the last day.")]
		public DateTime End
		{
			get { return end; }
			set
			{
				if (end == value) return;
				end = value;
				Resync(true);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TimeSpan Duration
		{
			// Built from the raw fields, so an all-day appointment on a single day has zero
			// duration even though its interval spans one day.
			get { return End - Start; }
			// Setting it moves End only; Start stays where it is.
			set { End = Start + value; }
		}

		[Category("Data"), DefaultValue(false), Description("Determines whether an appointment lasts whole days.")]
		public bool AllDayEvent
		{
			get { return allDayEvent; }
			set
			{
				if (allDayEvent == value) return;
				allDayEvent = value;
				Resync(true);
			}
		}

		/// <summary>
		/// Sets the start, end and all-day flag at once, with one resync.
		/// </summary>
		public void Move(DateTime start, DateTime end, bool allDay)
		{
			if (this.start == start && this.end == end && this.allDayEvent == allDay) return;
			this.start = start;
			this.end = end;
			this.allDayEvent = allDay;
			Resync(true);
		}

		/// <summary>
		/// The half-open interval the appointment takes; an all-day one covers whole days.
		/// </summary>
		internal DateTime dateStart
		{
			get { return allDayEvent ? start.Date : start; }
		}

		internal DateTime dateStop
		{
			get
			{
				// Example: an all-day appointment from the 3rd to the 5th stops at midnight on the
				// 6th, three whole days. An end before the start is clamped: to one day after the
				// start for all-day, or to the start itself, a zero length, for a timed one.
				DateTime stop = allDayEvent ? end.Date.AddDays(1) : end;
				DateTime first = dateStart;
				if (stop < first) stop = allDayEvent ? first.AddDays(1) : first;
				return stop;
			}
		}

		internal Period period
		{
			// Built from the effective interval, so an all-day appointment fills whole days in its
			// period.
			get { return new Period(dateStart, dateStop, ResourceIndex); }
		}

		#endregion

		#region Resource

		[Category("Data"), DefaultValue(0), Description("Index of a resource an appointment belongs to.")]
		public int ResourceIndex
		{
			get { return resourceIndex; }
			set
			{
				if (resourceIndex == value) return;
				resourceIndex = value;
				Resync(true);
			}
		}

		/// <summary>
		/// The resource at ResourceIndex, or null when the calendar has none there.
		/// </summary>
		[Browsable(false)]
		public Resource Resource
		{
			get
			{
				RootCalendar cal = owner;
				// A negative or too large index gives null instead of throwing.
				if (cal == null || resourceIndex < 0 || resourceIndex >= cal.Resources.Count) return null;
				return cal.Resources[resourceIndex];
			}
		}

		/// <summary>
		/// Position among the visible resources: 0 without resources, -1 when hidden or unknown.
		/// </summary>
		[Browsable(false)]
		public int VisibleResourceIndex
		{
			get
			{
				RootCalendar cal = owner;
				// Without resources every appointment sits in column 0.
				if (cal == null || cal.Resources.Count == 0) return 0;
				if (resourceIndex < 0 || resourceIndex >= cal.Resources.Count) return -1;
				return cal.Resources.GetVisibleIndex(resourceIndex);
			}
		}

		#endregion

		#region Content and appearance

		[Category("Appearance"), DefaultValue(""), Description("A text displayed in an appointment.")]
		public string Text
		{
			get { return text; }
			set
			{
				// Null is stored as empty, so Text and ToString never return null.
				if (value == null) value = "";
				if (text == value) return;
				text = value;
				Resync(false);
			}
		}

		[Category("Appearance"), DefaultValue(""), Description("A tool tip shown over an appointment.")]
		public string ToolTip
		{
			get { return toolTip; }
			set
			{
				if (value == null) value = "";
				// Unlike the other appearance setters, this one neither compares values nor calls
				// Resync, so the calendar is not told of the change.
				toolTip = value;
			}
		}

		[Category("Data"), DefaultValue(null), Description("User data of an appointment."), Browsable(false)]
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		/// <summary>
		/// Null means the calendar's font.
		/// </summary>
		[Category("Appearance"), DefaultValue(null), Description("A font of an appointment text.")]
		public Font Font
		{
			get { return font; }
			set
			{
				// There is no comparison, so setting the same font again still resyncs.
				font = value;
				Resync(false);
			}
		}

		[Category("Appearance"), DefaultValue(typeof(Color), ""), Description("A background color of an appointment.")]
		public Color BackColor
		{
			get { return backColor; }
			set
			{
				if (backColor == value) return;
				backColor = value;
				Resync(false);
			}
		}

		[Category("Appearance"), DefaultValue(typeof(Color), ""), Description("A text color of an appointment.")]
		public Color ForeColor
		{
			get { return foreColor; }
			set
			{
				if (foreColor == value) return;
				foreColor = value;
				Resync(false);
			}
		}

		[Category("Appearance"), DefaultValue(typeof(Color), ""), Description("A color of a bar showing how busy an appointment is.")]
		public Color BusyColor
		{
			get { return busyColor; }
			set
			{
				if (busyColor == value) return;
				busyColor = value;
				Resync(false);
			}
		}

		[Category("Appearance"), DefaultValue(typeof(Color), "ForestGreen"), Description("A color of a progress bar of an appointment.")]
		public Color ProgressColor
		{
			get { return progressColor; }
			set
			{
				if (progressColor == value) return;
				progressColor = value;
				Resync(false);
			}
		}

		[Category("Appearance"), DefaultValue(0), Description("Progress of an appointment, from 0 to 100.")]
		public int Progress
		{
			get { return progress; }
			set
			{
				// No range check is made here; the value is stored as given.
				if (progress == value) return;
				progress = value;
				Resync(false);
			}
		}

		[Category("Appearance"), DefaultValue(AppointmentImportance.Normal), Description("Importance of an appointment.")]
		public AppointmentImportance Importance
		{
			get { return importance; }
			set
			{
				if (importance == value) return;
				importance = value;
				Resync(false);
			}
		}

		[Category("Appearance"), DefaultValue(false), Description("Determines whether an appointment is private.")]
		public bool Private
		{
			get { return isPrivate; }
			set
			{
				if (isPrivate == value) return;
				isPrivate = value;
				Resync(false);
			}
		}

		[Category("Appearance"), DefaultValue(AppTerminator.Standard), Description("Shape of the beginning of an appointment bar.")]
		public AppTerminator BeginTerminator
		{
			get { return beginTerminator; }
			set
			{
				if (beginTerminator == value) return;
				beginTerminator = value;
				Resync(false);
			}
		}

		[Category("Appearance"), DefaultValue(AppTerminator.Standard), Description("Shape of the end of an appointment bar.")]
		public AppTerminator EndTerminator
		{
			get { return endTerminator; }
			set
			{
				if (endTerminator == value) return;
				endTerminator = value;
				Resync(false);
			}
		}

		public Color GetBackColor()
		{
			// An empty colour falls back to a system colour for drawing, while the stored value
			// stays empty.
			return backColor.IsEmpty ? SystemColors.Window : backColor;
		}

		public Color GetForeColor()
		{
			return foreColor.IsEmpty ? SystemColors.WindowText : foreColor;
		}

		/// <summary>
		/// The standard icons that apply to this appointment and that the calendar shows.
		/// </summary>
		internal IEnumerable<ImageInfo> GetImages()
		{
			RootCalendar cal = owner;
			// Without an owner or an image list the sequence is empty.
			if (cal == null) yield break;
			System.Windows.Forms.ImageList list = cal.GetDefaultImageList();
			if (list == null) yield break;
			DefaultAppointmentIcons icons = cal.DefaultIcons;
			// An icon is yielded only when its state applies and its flag is set in the calendar's
			// DefaultIcons, always in the order occurrence, exception, high, low, private.
			// Occurrence and exception exclude each other, as do high and low, so at most three
			// icons appear.
			if (recurrenceState == RecurrenceState.Occurrence && (icons & DefaultAppointmentIcons.Occurrence) != 0)
				yield return new ImageInfo(list, (int)Icons.Occurrence);
			if (recurrenceState == RecurrenceState.Exception && (icons & DefaultAppointmentIcons.Exception) != 0)
				yield return new ImageInfo(list, (int)Icons.Exception);
			if (importance == AppointmentImportance.High && (icons & DefaultAppointmentIcons.HighImportant) != 0)
				yield return new ImageInfo(list, (int)Icons.HighImportant);
			if (importance == AppointmentImportance.Low && (icons & DefaultAppointmentIcons.LowImportant) != 0)
				yield return new ImageInfo(list, (int)Icons.LowImportant);
			if (isPrivate && (icons & DefaultAppointmentIcons.Private) != 0)
				yield return new ImageInfo(list, (int)Icons.Private);
		}

		#endregion

		#region Recurrence

		[Browsable(false)]
		public RecurrenceState RecurrenceState
		{
			get { return recurrenceState; }
		}

		/// <summary>
		/// The pattern of the series, or null for an appointment that does not recur.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Data"), Description("A recurrence pattern of an appointment.")]
		public RecurrencePattern Recurrence
		{
			get { return recurrence; }
		}

		public bool ShouldSerializeRecurrence()
		{
			// Only a master writes its pattern into designer code.
			return recurrenceState == RecurrenceState.Master;
		}

		[Category("Data"), DefaultValue(false), Description("Determines whether an appointment repeats.")]
		public bool IsRecurring
		{
			get { return recurrenceState != RecurrenceState.NoRecurring; }
			set
			{
				// True creates a new pattern and makes this appointment the master; false drops
				// the pattern. An occurrence or exception already counts as recurring, so setting
				// true does nothing, while setting false turns it into a plain appointment.
				if (value == IsRecurring) return;
				if (value)
				{
					recurrence = new RecurrencePattern(this);
					recurrenceState = RecurrenceState.Master;
				}
				else
				{
					recurrence = null;
					recurrenceState = RecurrenceState.NoRecurring;
				}
				Resync(true);
			}
		}

		/// <summary>
		/// The master of the series, or the appointment itself.
		/// </summary>
		[Browsable(false)]
		public Appointment Master
		{
			get
			{
				// An occurrence or exception returns its pattern's master. A master, a plain
				// appointment, or one whose pattern has no master returns itself.
				if (recurrenceState != RecurrenceState.Master && recurrence != null && recurrence.Master != null)
					return recurrence.Master;
				return this;
			}
		}

		internal void init(RecurrencePattern pattern, RecurrenceState state)
		{
			// Sets the pattern and state directly, with no resync, unlike IsRecurring.
			recurrence = pattern;
			recurrenceState = state;
		}

		/// <summary>
		/// A copy outside any collection, without recurrence, links or selection.
		/// </summary>
		public Appointment Clone()
		{
			// MemberwiseClone copies every field, and reference fields such as font and tag still
			// point to the same objects. The collection reference must be cleared, because attach
			// throws while it is set. Recurrence, links, selection and ghost state are reset as
			// well.
			Appointment ap = (Appointment)MemberwiseClone();
			ap.coll = null;
			ap.recurrence = null;
			ap.recurrenceState = RecurrenceState.NoRecurring;
			ap.successors = null;
			ap.predecessors = null;
			ap.linkWithNext = false;
			ap.selected = false;
			ap.isGhost = false;
			return ap;
		}

		/// <summary>
		/// Tells the owning calendar of a change; a master first drops its generated occurrences.
		/// </summary>
		internal void Resync(bool recalc)
		{
			// Cleared before the calendar resyncs, so occurrences cached from the old values are
			// dropped.
			if (recurrenceState == RecurrenceState.Master && recurrence != null)
				recurrence.clearOccurrencesCache();
			RootCalendar cal = owner;
			if (cal != null)
			{
				// Without an owner the change is only stored.
				cal.Resync(recalc);
				cal.InvalidateControl();
			}
		}

		#endregion

		#region Links

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LinkedAppointmentCollection Successors
		{
			get
			{
				// Created on first use for this appointment; Predecessors passes false where this
				// passes true.
				if (successors == null) successors = new LinkedAppointmentCollection(this, true);
				return successors;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LinkedAppointmentCollection Predecessors
		{
			get
			{
				if (predecessors == null) predecessors = new LinkedAppointmentCollection(this, false);
				return predecessors;
			}
		}

		/// <summary>
		/// This appointment and all appointments linked to it, directly or not, each once, in
		/// the order of the collection.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<Appointment> Linked
		{
			get
			{
				if (coll == null)
				{
					yield return this;
					yield break;
				}
				LinkedList<int> list = new LinkedList<int>();
				// The search works on indexes into the collection, starting with this
				// appointment's index.
				list.AddLast(coll.IndexOf(this));
				int count;
				// Each pass follows links in both directions from everything found so far, until
				// nothing new turns up.
				do
				{
					count = list.Count;
					// A copy is iterated because collectRecurrently adds to list during the pass,
					// and a LinkedList throws if it changes while being enumerated.
					foreach (int i in new List<int>(list))
					{
						coll[i].Successors.collectRecurrently(list);
						coll[i].Predecessors.collectRecurrently(list);
					}
				} while (count != list.Count);
				foreach (int i in list)
					yield return coll[i];
			}
		}

		/// <summary>
		/// Links the appointment with the next one in its collection; set before adding, the
		/// link is made when both are in the collection.
		/// </summary>
		[Category("Behavior"), DefaultValue(false), Description("Links an appointment with the next one in a collection.")]
		public bool LinkWithNext
		{
			get { return linkWithNext; }
			set
			{
				linkWithNext = value;
				// Outside a collection only the flag is stored; attach makes the link later.
				if (coll == null) return;
				int idx = coll.IndexOf(this);
				// The last appointment has no next one, so only the flag changes.
				if (idx + 1 >= coll.Count) return;
				Appointment next = coll[idx + 1];
				// Clearing removes only the link to the current next appointment; other successors
				// stay.
				if (value && !Successors.Contains(next)) Successors.Add(next);
				else if (!value) Successors.Remove(next);
			}
		}

		#endregion

		#region Collection and UI

		/// <summary>
		/// The calendar of the collection, or the master's for occurrences and exceptions.
		/// </summary>
		internal RootCalendar owner
		{
			get
			{
				if (coll != null) return coll.calendar;
				Appointment master = Master;
				// The master != this check stops endless recursion for a master or plain
				// appointment outside any collection.
				return master != this ? master.owner : null;
			}
		}

		internal void attach(AppointmentCollection newColl)
		{
			// An appointment belongs to one collection at a time; detach must come first.
			if (coll != null) throw new InvalidOperationException(Properties.Resources.ExMultipleCollection);
			coll = newColl;
			// newColl must already contain the appointment, since its neighbours are found through
			// its index. Linking them now makes a LinkWithNext set before adding take effect.
			int idx = coll.IndexOf(this);
			// The previous appointment's LinkWithNext also links it to this one; Contains prevents
			// a duplicate link.
			if (idx > 0 && coll[idx - 1].linkWithNext && !coll[idx - 1].Successors.Contains(this))
				coll[idx - 1].Successors.Add(this);
			if (linkWithNext && idx + 1 < coll.Count && !Successors.Contains(coll[idx + 1]))
				Successors.Add(coll[idx + 1]);
		}

		internal void detach()
		{
			// Only the collection reference is cleared; the link collections are kept.
			coll = null;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			get { return selected; }
			set
			{
				if (selected == value) return;
				selected = value;
				RootCalendar cal = owner;
				if (cal != null)
				{
					cal.InvalidateControl();
					// Repaints and raises SelectionChanged only for a real change on an
					// appointment with an owner.
					cal.OnSelectionChanged(new AppointmentEventArgs(this, AppointmentChangeReason.SelectionChanged, ProposalDbAction.None));
				}
			}
		}

		/// <summary>
		/// True while the appointment is dragged to a place it cannot be dropped.
		/// </summary>
		[Browsable(false)]
		public bool IsGhost
		{
			get { return isGhost; }
		}

		/// <summary>
		/// Selects only this appointment and opens the calendar's text editor on it.
		/// </summary>
		public void Edit()
		{
			RootCalendar cal = owner;
			if (cal == null) return;
			// Everything is unselected first, so the edited appointment ends up as the only
			// selected one.
			cal.Appointments.UnselectAll();
			Selected = true;
			cal.startEdit(this);
		}

		/// <summary>
		/// Scrolls the calendar so the appointment can be seen.
		/// </summary>
		public void EnsureVisible()
		{
			RootCalendar cal = owner;
			if (cal != null) cal.EnsureVisible(dateStart, dateStop, resourceIndex);
		}

		/// <summary>
		/// Writes the appointment as one iCalendar VEVENT.
		/// </summary>
		public void WriteIcs(TextWriter ics)
		{
			ics.WriteLine("BEGIN:VEVENT");
			if (allDayEvent)
			{
				// All-day dates are written as DATE values, and DTEND comes from dateStop, the day
				// after the last day. An appointment from the 3rd to the 5th writes DTEND for the
				// 6th.
				ics.WriteLine("DTSTART;VALUE=DATE:" + dateStart.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
				ics.WriteLine("DTEND;VALUE=DATE:" + dateStop.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
			}
			else
			{
				// Timed values are written in UTC with a Z suffix.
				ics.WriteLine("DTSTART:" + icsTime(dateStart));
				ics.WriteLine("DTEND:" + icsTime(dateStop));
			}
			ics.WriteLine("SUMMARY:" + icsText(Text));
			if (toolTip.Length > 0) ics.WriteLine("DESCRIPTION:" + icsText(toolTip));
			Resource res = Resource;
			if (res != null && res.Organizer.Length > 0) ics.WriteLine("ORGANIZER:" + icsText(res.Organizer));
			ics.WriteLine("CLASS:" + (isPrivate ? "PRIVATE" : "PUBLIC"));
			// Importance maps to iCalendar priority: high 1, normal 5, low 9.
			ics.WriteLine("PRIORITY:" + (importance == AppointmentImportance.High ? 1 : importance == AppointmentImportance.Low ? 9 : 5).ToString(CultureInfo.InvariantCulture));
			// Only a master writes an RRULE.
			if (recurrenceState == RecurrenceState.Master)
				ics.WriteLine("RRULE:" + icsRule(recurrence));
			ics.WriteLine("END:VEVENT");
		}

		static string icsTime(DateTime dt)
		{
			// ToUniversalTime treats a DateTime of unspecified kind as local time.
			return dt.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
		}

		static string icsText(string s)
		{
			// Backslash is escaped first, so the backslashes added before ; and , are not doubled.
			// CRLF is replaced before LF so that it becomes one \n instead of two. Example: a;b
			// becomes a\;b.
			return s.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
		}

		static string icsRule(RecurrencePattern rp)
		{
			StringBuilder sb = new StringBuilder("FREQ=");
			// The enum name becomes the FREQ value, upper-cased, so Weekly is written as WEEKLY.
			sb.Append(rp.RecurrenceType.ToString().ToUpperInvariant());
			sb.Append(";INTERVAL=").Append(rp.Interval.ToString(CultureInfo.InvariantCulture));
			// Only count and end-date ranges add a limit; any other range writes none, and the
			// rule has no end.
			if (rp.Range == RecurrenceRange.NumberOfOccurrences)
				sb.Append(";COUNT=").Append(rp.Occurrences.ToString(CultureInfo.InvariantCulture));
			else if (rp.Range == RecurrenceRange.ToDate)
				sb.Append(";UNTIL=").Append(rp.PatternEndDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
			// A daily pattern lists its days only when it is limited to some weekdays.
			if (rp.RecurrenceType == RecurrenceType.Weekly || (rp.RecurrenceType == RecurrenceType.Daily && rp.DaysOfWeekMask != DaysOfWeek.AllDays))
			{
				string[] days = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };
				List<string> by = new List<string>();
				for (int i = 0; i < 7; i++)
					if (((int)rp.DaysOfWeekMask & (1 << i)) != 0) by.Add(days[i]);
				sb.Append(";BYDAY=").Append(string.Join(",", by.ToArray()));
			}
			return sb.ToString();
		}

		#endregion

		internal class Converter : ExpandableObjectConverter
		{
			public override bool CanConvertTo(ITypeDescriptorContext ctx, Type t)
			{
				// Lets designer serialization write the appointment as a constructor call.
				if (t == typeof(InstanceDescriptor))
					return true;

				return base.CanConvertTo(ctx, t);
			}

			static readonly Type[] ctorPars = { typeof(DateTime), typeof(DateTime), typeof(bool), typeof(int) };

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					Appointment ap = (Appointment)value;
					ConstructorInfo ci = typeof(Appointment).GetConstructor(ctorPars);
					// Only start, end, all day and resource go into the constructor. Passing false
					// marks the description as incomplete, so the serializer also writes the other
					// properties.
					return new InstanceDescriptor(ci, new object[] { ap.Start, ap.End, ap.AllDayEvent, ap.ResourceIndex }, false);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
