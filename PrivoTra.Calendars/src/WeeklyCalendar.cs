/*
 * Lays out and paints a calendar of one or more weeks in which each week takes two day columns:
 * Monday to Wednesday on the left, and Thursday to Sunday on the right, with Saturday and Sunday
 * sharing the bottom third. Each day column is split further into one sub-column per visible
 * resource. Geometry is built up in layers: GetDaysLabelY and GetColumnX give raw coordinates,
 * GetBoxRectangle combines them into day and resource boxes, and the public rectangle, hit-test,
 * paint and appointment-placement code all go through those boxes. addAp fills the shared
 * per-resource, per-day slot dictionaries and maxIndexes, which GetAppointmentRectangles later
 * reads. Keyboard handling and printing move FirstDate and the selection using the same
 * two-columns-per-week model.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using PrivoTra.Calendars.Design;
using CalendarsProperties = PrivoTra.Properties.Resources;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Displays appointments in a weekly calendar layout.
	/// </summary>
	[Designer(typeof(BaseCalendarDesigner))]
	[ToolboxItem(true)]
	[ComVisible(true), Guid("A69A2FEB-5C06-4d93-A739-66ED40AE4A03")]
	[SuppressMessage("Microsoft.Interoperability", "CA1408:DoNotUseAutoDualClassInterfaceType")]
	public class WeeklyCalendar : TabularCalendar
	{
		/// <summary>
		/// Pixel height of the resource label strip and of each day's label band; the workspace
		/// rectangles are shifted down by this amount.
		/// </summary>
		private const int labelHeight = 20;

		/// <summary>
		/// Initializes a new instance of the <see cref="WeeklyCalendar">WeeklyCalendar</see> class.
		/// </summary>
		public WeeklyCalendar() : this(null)
		{}

		/// <summary>
		/// The standard "m" specifier formats the date as month and day in the current culture.
		/// </summary>
		private string dateLabelFormat = "{0:m}";

		/// <summary>
		/// The control shows a single week unless told otherwise.
		/// </summary>
		override internal int DefaultVisibleWeeks
		{
			get {return 1;}
		}

		/// <summary>
		/// Highlight is used as the default fill for selected appointments.
		/// </summary>
		internal WeeklyCalendar(RootCalendar root) : base(root, true, false)
		{
			SelectedAppointmentColor = SystemColors.Highlight;
		}

		/// <summary>
		/// Snaps any date to the start of its week, using Monday as the first day, which the column
		/// layout depends on: Monday must fall in the left column of a week.
		/// </summary>
		internal override DateTime GetRoundedDate(DateTime date)
		{
			return CalendarTools.GetFirstDate(date, DayOfWeek.Monday);
		}

		/// <summary>
		/// Weeks scroll sideways, so the horizontal scrollbar serves as the calendar's scroller.
		/// </summary>
		internal override ScrollBar Scroll
		{
			get{return hScroll;}
		}

		/// <summary>
		/// Places an appointment into per-day slot dictionaries for its visible resource, giving it
		/// the next free slot number on each day it covers, and raises maxIndexes so that every day
		/// in its span reserves room for the deepest slot it reached.
		/// </summary>
		internal override void addAp(Appointment ap)
		{
			int resIndex = ap.VisibleResourceIndex;
			// Appointments whose resource is hidden are not placed at all.
			if(resIndex<0) return;

			int idxFirst = getDateIdx(ap.dateStart, false);
			int idxAfter = getDateIdx(ap.dateStop, true);
			// Skips appointments that end before the first visible day or start after the last
			// one; whatever remains is clamped to the day indexes 0..7*VisibleWeeks-1.
			if(idxAfter<0) return;
			if(7*VisibleWeeks<=idxFirst) return;
			idxFirst = Math.Max(0, idxFirst);
			idxAfter = Math.Min(7*VisibleWeeks-1, idxAfter);

			// The appointment is added to sortedItems only after it has passed the visibility
			// checks.
			sortedItems.Add(ap);
			Dictionary<Appointment, int>[] d = items[resIndex];
			// Per-resource arrays and per-day dictionaries are created lazily, so a null entry
			// means no appointment on that resource or day.
			if(d==null) items[resIndex] = d = new Dictionary<Appointment, int>[7 * VisibleWeeks];
			for(int date=idxFirst; date<=idxAfter; date++)
			{
				Dictionary<Appointment, int> z = d[date];
				if(z==null) d[date] = z = new Dictionary<Appointment, int>();

				// The slot is the number of appointments already on that day. For example, on a
				// day holding two appointments, the new one gets slot 2, and ap.dayIndex ends up
				// holding the slot from the last day processed.
				int ind = z.Count;
				z[ap] = ind;
				ap.dayIndex = ind;
				// Every day of the span is raised to at least ind+1. For example, slots 1 and 0 on
				// two consecutive days leave maxIndexes at 2 on both days, so the appointment has
				// room on each.
				for(int date2=idxFirst; date2<=idxAfter; date2++)
					if(maxIndexes[date2, resIndex]<=ind) maxIndexes[date2, resIndex] = ind+1;
			}
		}

		/// <summary>
		/// Day display format in the upper portion of a calendar.
		/// </summary>
		[DefaultValue("{0:m}"), Category("Appearance"), Localizable(true),
		Description("Day display format in the upper portion of a calendar")]
		public string DateLabelFormat
		{
			get
			{
				return dateLabelFormat;
			}
			set
			{
				// Setting the same format again does nothing and avoids a needless repaint; any
				// change repaints the control so the labels pick it up.
				if(dateLabelFormat==value) return;
				dateLabelFormat = value;
				Invalidate();
			}
		}

		private int clientWidth
		{
			get {return InternalWidth;}
		}

		/// <summary>
		/// Two day columns per week times the visible resources. For example, 1 week with 2
		/// resources gives 4 columns.
		/// </summary>
		private int NCols
		{
			get {return 2*VisibleWeeks*ResVisibleCount;}
		}

		/// <summary>
		/// Returns resource label's rectangle.
		/// </summary>
		public Rectangle GetResourcesLabelRectangle()
		{
			// The strip spans the full width at the top, but only while the resource bar is shown.
			if(isResourceBar)
				return new Rectangle(0, 0, clientWidth, labelHeight);
			else
				return Rectangle.Empty;
		}

		/// <summary>
		/// Returns a rectangle of the scrollable part of a calendar.
		/// </summary>
		public Rectangle GetWorkspaceRectangle()
		{
			// The workspace is everything below the resource strip and above the horizontal
			// scrollbar.
			int y = isResourceBar ? labelHeight : 0;
			return new Rectangle(0, y, clientWidth, InternalHeight-y-HorizontalScrollBarHeight);
		}

		/// <summary>
		/// Returns the top of a day's box within the workspace height h. Monday and Thursday start
		/// at 0, Tuesday and Friday at h/3, Wednesday and Saturday at 2h/3, and Sunday at 5h/6. For
		/// example, with h=300 and a 20px strip, Saturday starts at 220 and Sunday at 270.
		/// </summary>
		private int GetDaysLabelY(DayOfWeek dow)
		{
			int y = isResourceBar ? labelHeight : 0;
			int height = InternalHeight-y-HorizontalScrollBarHeight;

			switch(dow)
			{
				case DayOfWeek.Monday: case DayOfWeek.Thursday:
					return y;
				case DayOfWeek.Tuesday: case DayOfWeek.Friday:
					return y+1*height/3;
				case DayOfWeek.Wednesday: case DayOfWeek.Saturday:
					return y+2*height/3;
				default:
					return y+5*height/6;
			}
		}

		/// <summary>
		/// Splits the width evenly by integer division. For example, a width of 400 with 4 columns
		/// gives edges at 0, 100, 200, 300, and index 4 or beyond returns the full width exactly.
		/// </summary>
		private int GetColumnX(int column)
		{
			int cols = NCols;
			if(column>=cols) return InternalWidth;
			return column * InternalWidth / cols;
		}

		/// <summary>
		/// Returns true for Thursday to Sunday; GetBoxRectangle adds one to the column index for
		/// these days, which places them in the right-hand column of the week.
		/// </summary>
		private static bool IsFirstColumn(DayOfWeek dow)
		{
			switch(dow)
			{
				case DayOfWeek.Sunday: case DayOfWeek.Thursday:
				case DayOfWeek.Friday: case DayOfWeek.Saturday:
					return true;
				default:
					return false;
			}
		}

		private Rectangle GetBoxRectangle(DayOfWeek dow, int week, int resourceFrom, int resourceTo)
		{
			int y0 = GetDaysLabelY(dow);
			int y1;
			// Wednesday and Sunday run to the bottom of the workspace; every other day ends where
			// the next day starts. For Saturday, (int)dow+1 is 7, which hits the default case in
			// GetDaysLabelY, so Saturday ends where Sunday begins.
			if(dow==DayOfWeek.Wednesday || dow==DayOfWeek.Sunday)
				y1 = InternalHeight-HorizontalScrollBarHeight;
			else
				y1 = GetDaysLabelY((DayOfWeek)((int)dow+1));

			// Day column 2*week or 2*week+1 is multiplied by the resource count to get its first
			// sub-column. resourceFrom and resourceTo then pick a range of resource sub-columns,
			// with the end exclusive.
			int cindex = 2*week;
			if(IsFirstColumn(dow)) cindex++;
			cindex = cindex * ResVisibleCount;
			int x0 = GetColumnX(cindex+resourceFrom);
			int x1 = GetColumnX(cindex+resourceTo);

			return new Rectangle(x0, y0, x1-x0, y1-y0);
		}

		/// <summary>
		/// Returns rectangle for a date range starting at midnight passed as <paramref name="date"/>
		/// and ending at midnight of the next day. This does not include returned rectangle
		/// width of a resources label.
		/// </summary>
		public Rectangle GetDayRectangle(DateTime date)
		{
			if(FirstDate<=date && date<=LastDate)
			{
				// Integer division of the day index by 7 gives the week, and the box spans every
				// visible resource sub-column.
				int w = getDateIdx(date, false)/7;
				return GetBoxRectangle(date.DayOfWeek, w, 0, ResVisibleCount);
			}
			return Rectangle.Empty;
		}
		/// <summary>
		/// Returns a rectangle of given region and day.
		/// </summary>
		/// <remarks>
		/// Returned region always returns non-empty rectangle even when region is not visible.
		/// </remarks>
		public Rectangle GetDayRectangle(DateTime date, TabularCalendar.Regions region)
		{
			if(region!=Regions.DaysLabel && region!=Regions.DaysWorkspace)
				throw new ArgumentException(CalendarsProperties.ExRegionNotSupported, "region");

			Rectangle rt = GetDayRectangle(date);
			// The label band is the top labelHeight pixels of the day box, and the workspace is
			// the remainder below it.
			if(region==Regions.DaysLabel)
				rt.Height = labelHeight;
			else
			{
				rt.Y += labelHeight;
				rt.Height -= labelHeight;
			}
			return rt;
		}

		/// <summary>
		/// Returns a rectangle of the given resource and date. If the given
		/// resource is not visible, empty rectangle is returned.
		/// Note that this method doesn't include a label of the treed resources.
		/// </summary>
		public override Rectangle GetResourceRectangle(DateTime date, int resourceIndex)
		{
			if(resourceIndex<0 || resourceIndex>=ResCount)
				throw new ArgumentOutOfRangeException("resourceIndex");
			// Hidden resources get a visible index below zero and therefore an empty rectangle.
			int visInd = Resources.GetVisibleIndex(resourceIndex);

			if(visInd>=0 && FirstDate<=date && date<=LastDate)
			{
				// The week is counted from the whole days since FirstDate, and the result is moved
				// below the day label band.
				int w = (int)(date - FirstDate).TotalDays / 7;
				Rectangle rt = GetBoxRectangle(date.DayOfWeek, w, visInd, visInd+1);
				rt.Y += labelHeight;
				rt.Height -= labelHeight;
				return rt;
			}

			return Rectangle.Empty;
		}

		/// <summary>
		/// Returns a list of rectangles that represent graphical area of the given appointment.
		/// </summary>
		/// <param name="ap">An appointment being queried.</param>
		/// <param name="onlyTextRegion">Specify <see langword="true"/> to return appointment's text rectangle. Otherwise the entire appointment rectangle is returned.</param>
		public override IEnumerable<Rectangle> GetAppointmentRectangles(Appointment ap, bool onlyTextRegion)
		{
			int resIndex = ap.VisibleResourceIndex;
			if(resIndex<0)
				yield break;
			// Walks the appointment's days clamped to the view and yields one rectangle per day on
			// which addAp gave it a slot, positioned by that slot via recalcAppRt.
			int idxFirst = getDateIdx(ap.dateStart, false);
			int idxAfter = getDateIdx(ap.dateStop, true);
			int idxFirstTw = Math.Max(idxFirst, 0);
			int idxAfterTw = Math.Min(idxAfter, 7*VisibleWeeks);
			bool isMultiDayAp = ap.Start.Date != ap.End.Date;
			for(int i=idxFirstTw; i<=idxAfterTw; i++)
			{
				DateTime date = FirstDate.AddDays(i);
				int idx;
				Dictionary<Appointment, int> z = GetItems(i, resIndex);
				// Days where the appointment has no slot are skipped.
				if(z.TryGetValue(ap, out idx))
				{
					Rectangle rt = GetResourceRectangle(date, ap.ResourceIndex);
					rt = recalcAppRt(rt, idx);
					if(rt.IsEmpty) continue;
					// The text area of all-day or multi-day appointments is trimmed one pixel at
					// the top.
					if(onlyTextRegion && (ap.AllDayEvent || isMultiDayAp))
					{
						rt.Y++;
						rt.Height--;
						// On every day except the appointment's last visible day, the rectangle is
						// nudged by one pixel: it moves right on the first day if the appointment
						// starts inside the view, and it widens by one on the other days.
						if(idxAfter>=7*VisibleWeeks || i!=idxAfterTw)
						{
							if(idxFirst>=0 && i==idxFirstTw)
								rt.X++;
							else
								rt.Width++;
						}
					}
						
					yield return rt;
				}
			}
		}

		/// <summary>
		/// Returns a hit test information about the given point.
		/// </summary>
		public override TabularCalendar.Regions HitTest(Point pt)
		{
			// The resource strip is tested first. Any point outside the strip and the day labels
			// counts as workspace, so this method never reports another region.
			if(GetResourcesLabelRectangle().Contains(pt))
				return Regions.ResourcesLabel;

			// Scans from the last day back to the first and stops at the first label that contains
			// the point.
			for(DateTime d = LastDate; d>=FirstDate; d = d.AddDays(-1.0))
				if(GetDayRectangle(d, Regions.DaysLabel).Contains(pt))
					return Regions.DaysLabel;

			return Regions.DaysWorkspace;
		}

		/// <summary>
		/// Returns the date that corresponds to the given point
		/// or <see cref="DateTime.MinValue">DateTime.MinValue</see>.
		/// </summary>
		public override DateTime HitDateTimeTest(Point pt)
		{
			// Returns the first day, scanning backwards, whose whole box contains the point, or
			// MinValue if no day box does.
			for(DateTime d = LastDate; d>=FirstDate; d = d.AddDays(-1.0))
				if(GetDayRectangle(d).Contains(pt))
					return d;
			return DateTime.MinValue;
		}

		/// <summary>
		/// Returns the index of the resource that corresponds to the given point.
		/// This method returns -1 if appointment workspace is not visible.
		/// </summary>
		public override int HitResourceTest(Point pt)
		{
			int cols = NCols;
			// Finds the rightmost column whose left edge is at or left of the point and maps the
			// column to a resource by taking it modulo the resource count. For example, with 2
			// resources, 4 columns and pt.X=250, the scan gives column 2, so the first visible
			// resource. A point left of every column returns 0.
			for(int c=cols; --c>=0; )
			{
				int x = GetColumnX(c);
				if(x<=pt.X)
					return Resources.Visible[c % ResVisibleCount].Index;
			}
			return 0;
		}

		/// <summary>
		/// Gradient-fills the whole workspace with the work-hour colors; this is skipped when
		/// background painting is off or the area is empty.
		/// </summary>
		private void paintBackground(Graphics g)
		{
			if(!paintBack) return;
			Rectangle rt = GetWorkspaceRectangle();
			if(rt.Width<=0 || rt.Height<=0) return;
			CalendarTools.FillRectangle(g, rt,
				WorkHourColor, WorkHourColorSecond, true);
		}

		private void paintResourcesLabel(Graphics g)
		{
			if(!isResourceBar)
				return;
			Rectangle rt = GetResourcesLabelRectangle();
			if(rt.Width<=0) return;

			if(paintBack)
				CalendarTools.FillRectangle(g, rt, ResourcesLabelColor, ResourcesLabelColorSecond, true);


			// Each week gets two labels per resource, Monday to Thursday and Thursday to next
			// Monday, which match the week's two day columns.
			for(int week = VisibleWeeks; --week>=0; )
			{
				DateTime a = FirstDate.AddDays(7*week);
				for(int r=Resources.Visible.Count; --r>=0; )
				{
					paintResourceLabel(g, rt, a, a.AddDays(3), r);
					paintResourceLabel(g, rt, a.AddDays(3), a.AddDays(7), r);
				}
			}			
		}

		private void paintResourceLabel(Graphics g, Rectangle rt, DateTime d1, DateTime d2, int resourceIndex)
		{
			Resource res = Resources.Visible[resourceIndex];
			// Takes the resource's column from its box on d1, then moves it up into the label
			// strip.
			Rectangle rt2 = GetResourceRectangle(d1, res.Index);
			rt2.Y = rt.Y;
			rt2.Height = rt.Height;

			// The label counts as selected only when its resource is the selected one and its date
			// range meets the selected range.
			bool selectedB = SelectedResource == res.Index
				&& intersected(d1, d2, SelectedDateBegin, SelectedDateEnd);
			if(selectedB && paintBack)
				using(Brush b = new SolidBrush(SelectedColor))
				{
					g.FillRectangle(b, rt2);
				}

			CalendarTools.DrawBorder3D(g, rt2);

			rt2.Inflate(-2, -2);
			using(Brush b = new SolidBrush(selectedB ? SelectedAppointmentTextColor : ForeColor))
				PaintImageText(g, rt2, res.GetImages(), ResourceImageAlign, res.Text, TextResourceAlign, null, b, false);
		}

		private void paintDaysLabel(Graphics g)
		{
			DateTime today = DateTime.Today;
			using(Pen penMainVert = new Pen(LineColor, 1f))
			using(Pen penResVert = new Pen(ControlPaint.Light(LineColor), 1f))
			using(StringFormat sf = new StringFormat(
				StringFormatFlags.DisplayFormatControl | StringFormatFlags.NoWrap))
			using(Brush mySel = new SolidBrush(SelectedAppointmentTextColor))
			using(Brush myFore = new SolidBrush(ForeColor))
			{
				CalendarTools.SetAlignment(sf, TextDayAlign);
				sf.Trimming = StringTrimming.EllipsisWord;
				// Vertical lines are drawn at every inner column edge: at day-column boundaries
				// (multiples of the resource count) the line uses the line color, and between
				// resources it uses a lighter shade. x-1 keeps each line inside the left-hand
				// column.
				for(int c=NCols; --c>0; )
				{
					int x = GetColumnX(c) - 1;
					g.DrawLine(c % ResVisibleCount == 0 ? penMainVert : penResVert, x, 0,
						x, InternalHeight);
				}

				for(DateTime d = LastDate; d>=FirstDate; d = d.AddDays(-1.0))
				{
					Rectangle rt = GetDayRectangle(d, Regions.DaysLabel);

					// Selection is half-open: SelectedDateEnd itself is not highlighted.
					bool isSel = SelectedDateBegin <= d && d < SelectedDateEnd;

					Color c2 = isSel ? SelectedColor : DaysLabelColorSecond;

					bool isTodayB = TodayMarkerVisible && d==today;
					if(isTodayB)
						c2 = ControlPaint.LightLight(TodayMarkerColor);
					if(paintBack)
						CalendarTools.FillRectangle(g, rt,
							isSel ? SelectedColor : DaysLabelColor,
							c2, true);

					if(isTodayB)
						using(Pen penToday = new Pen(TodayMarkerColor))
							g.DrawLine(penToday, rt.Left, rt.Bottom-3, rt.Right, rt.Bottom-3);

					CalendarTools.DrawBorder3D(g, rt);

					rt.Inflate(-2, -2);
					if(rt.Width>0) {
						string txt;
						// A format string the date cannot be formatted with shows a resource
						// message instead of throwing during paint.
						try
						{
							txt = string.Format(CultureInfo.CurrentCulture, DateLabelFormat, d);
						}
						catch (FormatException)
						{
							txt = CalendarsProperties.StrInvalidFormat;
						}
						g.DrawString(txt, Font, isSel ? mySel : myFore, rt, sf);
					}
				}
			}
		}

		private void paintDaysWorkspace(Graphics g)
		{
			if(!paintBack) return;
			// The counter runs over day indexes, not weeks, from the last visible day back to day
			// 0.
			for(int week = 7 * VisibleWeeks; --week>=0; )
			{
				DateTime d = FirstDate.AddDays(week);

				// Handlers of the day-info event can supply per-day colors, a free-day flag and
				// per-resource info.
				GetDayInfoEventArgs di = new GetDayInfoEventArgs(this, d);
				OnGetDayInfo(di);

				if(di.IndividualWorkColor)
				{
					Rectangle rt1 = GetDayRectangle(d, Regions.DaysWorkspace);
					CalendarTools.FillRectangle(g, rt1,
						di.WorkHourColor, di.WorkHourColorSecond, true);
				}

				// draw work hours
				for(int c=ResVisibleCount; --c>=0; )
				{
					Resource r = Resources.Visible[c];
					// Per-resource info is looked up by resource index, not by visible position.
					ResourceInfo gi = di.resourcesInfo==null ? null : di.resourcesInfo[r.Index];
					Color cr = Color.Empty;
					// Color priority is: a resource's own BackColor first, then the free-hour or
					// work-hour color, with per-resource info taking precedence over the day's
					// colors. If the result is Empty, nothing is painted.
					if(Resources.Count>0 && r.BackColor!=Color.Empty)
						cr = r.BackColor;
					else if(di.FreeDay)
						cr = gi==null ? di.FreeHourColor : gi.FreeHourColor;
					else
						cr = gi==null ? di.WorkHourColor : gi.WorkHourColor;

					if(cr!=Color.Empty)
					{
						Rectangle rt1 = GetResourceRectangle(d, r.Index);
						using(Brush b = new SolidBrush(cr))
							g.FillRectangle(b, rt1);
					}
				}
			}
		}

		/// <summary>
		/// Responds to <see cref="UIXControl.Paint">UIXControl.Paint</see> by painting its own contents.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Appointments that did not fit are recollected on every paint.
			noFittedAps.Clear();
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.HighQuality;

			// Layers are painted in order, and each one covers the previous: fills first, then
			// labels and grid lines so that fills don't hide them, then appointments on top.
			paintBackground(g);
			paintDaysWorkspace(g);
			paintDaysLabel(g);
			paintResourcesLabel(g);
			paintAppointments(g);
			baseOnPaint(e);
		}

		internal override void beforePrint()
		{
			// Saves the on-screen FirstDate so afterPrint can restore it once printing ends.
			printInfo.Data["FirstDate"] = FirstDate;
			// On later horizontal pages, FirstDate is taken from the date the previous page
			// stored.
			if(printInfo.HorizontalPageNumber>0)
				FirstDate = (DateTime)printInfo.GetDataH();
			printInfo.printedBeginDateTime = FirstDate;
			printInfo.printedEndDateTime = FirstDate.AddDays(7*VisibleWeeks);
			// A page to the right is needed while the printed span ends before MaxDate; its start
			// date is stored for the next page.
			printInfo.hasPageAtRight = printInfo.printedEndDateTime<MaxDate;
			if(printInfo.hasPageAtRight)
				printInfo.SetDataH(printInfo.printedEndDateTime);

			// Every resource fits on one page, so there is never a page below.
			printInfo.printedFirstResource = 0;
			printInfo.printedLastResource = ResCount-1;
			printInfo.hasPageAtBottom = false;
		}

		internal override void afterPrint()
		{
			// Must run after beforePrint, because it casts the saved value back into FirstDate.
			FirstDate = (DateTime)printInfo.Data["FirstDate"];
		}

		internal override bool processKey(KeyEventArgs e)
		{
			int newResIndex;
			TimeSpan ts;
			switch(e.KeyData)
			{
				// Up and Down step one day, which moves within a column (for example, Monday to
				// Tuesday). Shift is passed on so the selection can extend.
				case Keys.Up:
				case Keys.Up|Keys.Shift:
					moveCursor(e.Shift, -CalendarTools.OneDay, CalendarTools.OneDay, SelectedResource); return true;
				case Keys.Left:
				case Keys.Left|Keys.Shift:
					// Left and Right step through resource sub-columns, and move the date only
					// when addColumnIndex reports a wrap into the neighbouring day column.
					if(addColumnIndex(-1, out newResIndex, out ts))
						moveCursor(e.Shift, -ts, CalendarTools.OneDay, newResIndex);
					return true;

				case Keys.Right:
				case Keys.Right|Keys.Shift:
					if(addColumnIndex(1, out newResIndex, out ts))
						moveCursor(e.Shift, ts, CalendarTools.OneDay, newResIndex);
					return true;
				case Keys.Down:
				case Keys.Down|Keys.Shift:
					moveCursor(e.Shift, CalendarTools.OneDay, CalendarTools.OneDay, SelectedResource); return true;

				// With or without Shift or Control, Home goes to the Monday of the selected week
				// and End goes to six days later.
				case Keys.Home:
				case Keys.Home|Keys.Shift|Keys.Control:
				case Keys.Home|Keys.Shift:
				case Keys.Home|Keys.Control:
					moveCursor(e.Shift, CalendarTools.GetFirstDate(SelectedDateBegin, DayOfWeek.Monday), CalendarTools.OneDay, SelectedResource); return true;
				case Keys.End:
				case Keys.End|Keys.Shift|Keys.Control:
				case Keys.End|Keys.Shift:
				case Keys.End|Keys.Control:
					moveCursor(e.Shift, CalendarTools.GetFirstDate(SelectedDateBegin, DayOfWeek.Monday).AddDays(6), CalendarTools.OneDay, SelectedResource); return true;
			}
			return false;
		}

		private bool addColumnIndex(int delta, out int resourceIndex, out TimeSpan ts)
		{
			resourceIndex = SelectedResource;
			// Picks the day jump for crossing columns. From Sunday to Wednesday, the step is +3 to
			// the right and -4 to the left (Monday goes to Thursday, or to the previous Thursday).
			// From Thursday to Saturday, the step is +4 to the right and -3 to the left (Thursday
			// goes to next Monday, or to this Monday).
			switch(SelectedDateBegin.DayOfWeek)
			{
				case DayOfWeek.Sunday: case DayOfWeek.Monday:
				case DayOfWeek.Tuesday: case DayOfWeek.Wednesday:
					if(delta>0)
						ts = new TimeSpan(3, 0,0,0);
					else
						ts = new TimeSpan(4, 0, 0, 0);
					break;
				default:
					if(delta>0)
						ts = new TimeSpan(4, 0,0,0);
					else
						ts = new TimeSpan(3, 0, 0, 0);
					break;
			}



			// Without a resource bar, every step crosses a day column.
			if(!isResourceBar)
				return true;

			resourceIndex = Resources.GetVisibleIndex(resourceIndex);
			resourceIndex += delta;
		
			// Going past the last visible resource wraps to the first one (or past the first to
			// the last one) and returns true, so the caller also moves the date.
			if(resourceIndex>=Resources.Visible.Count)
			{
				resourceIndex = Resources.Visible[0].Index;
				return true;
			}
			if(resourceIndex<0)
			{
				resourceIndex = Resources.Visible[Resources.Visible.Count-1].Index;
				return true;
			}

			// Inside the row of resources, only the selected resource changes and false tells the
			// caller to leave the date as it is.
			resourceIndex = Resources.Visible[resourceIndex].Index;
			SelectedResource = resourceIndex;
			return false;
		}
	}
}
