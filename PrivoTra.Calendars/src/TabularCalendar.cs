using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Base of the calendars that show whole days in rows of weeks (WeeklyCalendar and
	/// MonthlyCalendar). It keeps the first date and the number of weeks, lays the appointments
	/// out into slots of the day cells, paints them, hit tests them and scrolls by weeks.
	/// </summary>
	[ComVisible(true)]
	public abstract class TabularCalendar : BaseCalendar
	{
		/// <summary>
		/// Regions of a tabular calendar returned by HitTest.
		/// </summary>
		public enum Regions
		{
			ResourcesLabel,
			DaysLabel,
			DaysWorkspace
		}

		public const int MarkerWidth = 6;
		private const int moreButtonMargin = 2;
		private readonly static List<Appointment> EmptyArray = new List<Appointment>();

		private DateTime firstDate;
		private int visibleWeeks;
		private int lockScrollBars;
		private Color daysLabelColor = SystemColors.Control;
		private Color daysLabelColorSecond = SystemColors.Control;
		private Color resourcesLabelColor = SystemColors.Control;
		private Color resourcesLabelColorSecond = SystemColors.Control;
		private Color selectedAppointmentTextColor = SystemColors.HighlightText;
		private ContentAlignment textDayAlign = ContentAlignment.MiddleLeft;
		private ContentAlignment textResourceAlign = ContentAlignment.MiddleCenter;
		private ImageHAlign resourceImageAlign = ImageHAlign.Left;
		private bool showAnalogClock;
		private Timer clockTimer;

		/// <summary>
		/// Appointments laid out in the shown weeks, sorted by start. Null means "not laid out
		/// yet"; SortedItems lays them out lazily, as DailyCalendar does with its day lists.
		/// </summary>
		internal List<Appointment> sortedItems;
		/// <summary>
		/// Slot of each appointment, per visible resource and per day (weekly) or week (monthly).
		/// The inner arrays are created by addAp only for resources that hold appointments.
		/// </summary>
		internal Dictionary<Appointment, int>[][] items;
		/// <summary>
		/// Number of slots used on each shown day, per visible resource.
		/// </summary>
		internal int[,] maxIndexes;

		internal TabularCalendar(RootCalendar root, bool isHScroll, bool isVScroll) : base(root, isHScroll, isVScroll)
		{
			visibleWeeks = DefaultVisibleWeeks;
			firstDate = GetRoundedDate(DateTime.Today);
			Size = new Size(300, 200);
		}

		#region Abstract members
		/// <summary>
		/// Returns a hit test information about the given point.
		/// </summary>
		public abstract Regions HitTest(Point pt);

		/// <summary>
		/// Returns the rectangle of the given resource and date, below the day label.
		/// </summary>
		public abstract Rectangle GetResourceRectangle(DateTime date, int resourceIndex);

		internal abstract int DefaultVisibleWeeks { get; }

		/// <summary>
		/// Returns the first day of the week row containing the date.
		/// </summary>
		internal abstract DateTime GetRoundedDate(DateTime date);

		/// <summary>
		/// The scroll bar that scrolls the calendar by weeks.
		/// </summary>
		internal abstract ScrollBar Scroll { get; }

		/// <summary>
		/// Places one appointment into items, maxIndexes and sortedItems.
		/// </summary>
		internal abstract void addAp(Appointment ap);
		#endregion

		#region Colors and appearance
		/// <summary>
		/// A color of the day labels.
		/// </summary>
		[Category("Colors")]
		[Description("Day label color")]
		[DefaultValue(typeof(Color), "Control")]
		public Color DaysLabelColor
		{
			get { return daysLabelColor; }
			set
			{
				if (daysLabelColor == value)
					return;
				// While the gradient is flat, the second color follows the first.
				if (daysLabelColor == daysLabelColorSecond)
					daysLabelColorSecond = value;
				daysLabelColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Second color of the day labels, used for color gradients.
		/// </summary>
		[Category("Colors")]
		[Description("Second color for a day label property used for linear gradient")]
		public Color DaysLabelColorSecond
		{
			get { return daysLabelColorSecond; }
			set
			{
				if (daysLabelColorSecond == value)
					return;
				daysLabelColorSecond = value;
				Invalidate();
			}
		}

		/// <exclude/>
		public bool ShouldSerializeDaysLabelColorSecond()
		{
			return daysLabelColor != daysLabelColorSecond;
		}

		/// <summary>
		/// A color of the resource labels.
		/// </summary>
		[Category("Colors")]
		[Description("Resource label color")]
		[DefaultValue(typeof(Color), "Control")]
		public Color ResourcesLabelColor
		{
			get { return resourcesLabelColor; }
			set
			{
				if (resourcesLabelColor == value)
					return;
				if (resourcesLabelColor == resourcesLabelColorSecond)
					resourcesLabelColorSecond = value;
				resourcesLabelColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Second color of the resource labels, used for color gradients.
		/// </summary>
		[Category("Colors")]
		[Description("Second color for a resource label property used for linear gradient")]
		public Color ResourcesLabelColorSecond
		{
			get { return resourcesLabelColorSecond; }
			set
			{
				if (resourcesLabelColorSecond == value)
					return;
				resourcesLabelColorSecond = value;
				Invalidate();
			}
		}

		/// <exclude/>
		public bool ShouldSerializeResourcesLabelColorSecond()
		{
			return resourcesLabelColor != resourcesLabelColorSecond;
		}

		/// <summary>
		/// Text color of selected appointments and of selected labels.
		/// </summary>
		[Category("Colors")]
		[Description("Text color of selected appointments and labels.")]
		[DefaultValue(typeof(Color), "HighlightText")]
		public Color SelectedAppointmentTextColor
		{
			get { return selectedAppointmentTextColor; }
			set
			{
				if (selectedAppointmentTextColor == value)
					return;
				selectedAppointmentTextColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the alignment of text in the day labels.
		/// </summary>
		[DefaultValue(ContentAlignment.MiddleLeft)]
		[Category("Appearance")]
		[Description("Gets or sets the alignment of text in the day labels.")]
		public ContentAlignment TextDayAlign
		{
			get { return textDayAlign; }
			set
			{
				if (textDayAlign == value)
					return;
				textDayAlign = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the alignment of text in the resource labels.
		/// </summary>
		[DefaultValue(ContentAlignment.MiddleCenter)]
		[Category("Appearance")]
		[Description("Gets or sets the alignment of text in the resource labels.")]
		public ContentAlignment TextResourceAlign
		{
			get { return textResourceAlign; }
			set
			{
				if (textResourceAlign == value)
					return;
				textResourceAlign = value;
				Invalidate();
			}
		}

		/// <summary>
		/// This property determines a portion of a resource rectangle to draw images in.
		/// </summary>
		[Category("Appearance")]
		[Description("Determines a portion of a resource rectangle to draw images in.")]
		[DefaultValue(ImageHAlign.Left)]
		public ImageHAlign ResourceImageAlign
		{
			get { return resourceImageAlign; }
			set
			{
				resourceImageAlign = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Shows a small analog clock with the current time in today's day label.
		/// </summary>
		[DefaultValue(false)]
		[Category("Appearance")]
		[Description("Shows a small analog clock with the current time in today's day label.")]
		public bool ShowAnalogClock
		{
			get { return showAnalogClock; }
			set
			{
				if (showAnalogClock == value)
					return;
				showAnalogClock = value;
				// The clock is repainted every minute while it is shown.
				if (value && clockTimer == null)
				{
					clockTimer = new Timer();
					clockTimer.Interval = 60000;
					clockTimer.Tick += delegate { Invalidate(); };
				}
				if (clockTimer != null)
					clockTimer.Enabled = value;
				Invalidate();
			}
		}
		#endregion

		#region Dates and weeks
		/// <summary>
		/// The first date shown; it is rounded down to the first day of its week row.
		/// </summary>
		[Category("Data")]
		[Description("The first date displayed in a calendar.")]
		public DateTime FirstDate
		{
			get { return firstDate; }
			set { setFirst(value, true); }
		}

		/// <exclude/>
		public bool ShouldSerializeFirstDate()
		{
			return FirstDate != GetRoundedDate(DateTime.Today);
		}

		/// <exclude/>
		public void ResetFirstDate()
		{
			FirstDate = DateTime.Today;
		}

		/// <summary>
		/// The last date shown.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime LastDate
		{
			get { return FirstDate.AddDays(7 * VisibleWeeks - 1); }
		}

		/// <summary>
		/// A number of weeks (rows) displayed.
		/// </summary>
		[Category("Behavior")]
		[Description("A number of weeks displayed in a calendar.")]
		public int VisibleWeeks
		{
			get { return visibleWeeks; }
			set
			{
				if (visibleWeeks == value)
					return;
				if (value < 1)
					throw new ArgumentUnexpectedValueException("value");
				if (!CloseEditor(false))
					return;
				visibleWeeks = value;
				Resync(true);
				initScrollBars();
			}
		}

		/// <exclude/>
		public bool ShouldSerializeVisibleWeeks()
		{
			return VisibleWeeks != DefaultVisibleWeeks;
		}

		/// <exclude/>
		public void ResetVisibleWeeks()
		{
			VisibleWeeks = DefaultVisibleWeeks;
		}

		/// <summary>
		/// Rounds the date to its week row and keeps it between MinDate and MaxDate.
		/// </summary>
		private DateTime clampFirst(DateTime dt)
		{
			dt = GetRoundedDate(dt.Date);
			DateTime min = GetRoundedDate(MinDate.Date);
			DateTime max = GetRoundedDate(MaxDate.Date);
			if (dt < min)
				dt = min;
			if (dt > max)
				dt = max;
			return dt;
		}

		/// <summary>
		/// Sets the first date with a single resync. When withScrollbars is false, the scroll bar
		/// being dragged is not rebuilt under the user.
		/// </summary>
		private void setFirst(DateTime dt, bool withScrollbars)
		{
			dt = clampFirst(dt);
			if (firstDate == dt)
				return;
			if (!CloseEditor(false))
				return;
			try
			{
				if (!withScrollbars)
					lockScrollBars++;
				firstDate = dt;
				Resync(true);
				OnFirstDateChanged(EventArgs.Empty);
				initScrollBars();
			}
			finally
			{
				if (!withScrollbars)
					lockScrollBars--;
			}
		}

		/// <summary>
		/// Index of the day of dt counted from FirstDate. With end set, dt is an exclusive end,
		/// so a midnight gives the day before it.
		/// </summary>
		internal int getDateIdx(DateTime dt, bool end)
		{
			int idx = (int)Math.Floor((dt.Date - FirstDate).TotalDays);
			if (end && dt.TimeOfDay == TimeSpan.Zero)
				idx--;
			return idx;
		}

		/// <summary>
		/// True when resource labels are shown.
		/// </summary>
		internal bool isResourceBar
		{
			get { return Resources.Count > 0; }
		}

		internal override DateTime VisibleFirstDateTime
		{
			get { return FirstDate; }
			set { FirstDate = value.Date; }
		}

		internal override TimeSpan VisibleTimeSpan
		{
			get { return TimeSpan.FromDays(7 * VisibleWeeks); }
			// Whole weeks are shown, so a span is rounded up to weeks.
			set { VisibleWeeks = Math.Max(1, ((int)Math.Ceiling(value.TotalDays) + 6) / 7); }
		}

		internal override void OnMinMaxChange()
		{
			DateTime dt = clampFirst(firstDate);
			if (dt != firstDate)
				FirstDate = dt;
			else
				initScrollBars();
		}

		/// <summary>
		/// Ensures visibility of the days from dateFrom to dateTo. All resources are always shown,
		/// so resourceIdx is not used to scroll.
		/// </summary>
		public override void EnsureVisible(DateTime dateFrom, DateTime dateTo, int resourceIdx)
		{
			CalendarTools.CheckDateRange(dateFrom, dateTo);

			// An end on midnight is exclusive: Monday 0:00 to Tuesday 0:00 is Monday only.
			DateTime last = dateTo;
			if (dateTo > dateFrom && dateTo.TimeOfDay == TimeSpan.Zero)
				last = dateTo.AddDays(-1);

			DateTime dt = FirstDate;
			if (last.Date > dt.AddDays(7 * VisibleWeeks - 1))
				dt = GetRoundedDate(last.Date).AddDays(-7 * (VisibleWeeks - 1));
			// The start wins when the range is longer than the view.
			if (dateFrom.Date < dt)
				dt = dateFrom.Date;
			setFirst(dt, true);
		}

		internal override RequestAppointmentsEventArgs CreateRequestAppointmentsArgs()
		{
			return new RequestAppointmentsEventArgs(this, FirstDate, FirstDate.AddDays(7 * VisibleWeeks), 0, int.MaxValue);
		}

		internal override bool IsSelectedAllDay(DateTime from, DateTime to)
		{
			// The grid selects whole days, so new appointments are all-day ones.
			return from.TimeOfDay == TimeSpan.Zero && to.TimeOfDay == TimeSpan.Zero;
		}
		#endregion

		#region Scrolling
		/// <summary>
		/// The first date of week 0 of the scroll bar.
		/// </summary>
		private DateTime scrollBase
		{
			get { return GetRoundedDate(MinDate.Date); }
		}

		internal override void initScrollBars()
		{
			ScrollBar sb = Scroll;
			if (sb == null || IsPrinting || lockScrollBars > 0)
				return;

			// The range is a window of 4 pages around the current week, clamped to the weeks
			// between MinDate and MaxDate; OnHorizontalScroll recentres it when a drag ends near
			// one of its edges.
			int width = 4 * VisibleWeeks;
			int current = (int)(FirstDate - scrollBase).TotalDays / 7;
			int allWeeks = Math.Max(current, (int)(GetRoundedDate(MaxDate.Date) - scrollBase).TotalDays / 7);

			int min = Math.Max(current - width, 0);
			int max = Math.Min(current + width + VisibleWeeks, allWeeks + VisibleWeeks - 1);
			if (sb.Minimum > max)
			{
				sb.Minimum = min;
				sb.Maximum = max;
			}
			else
			{
				sb.Maximum = max;
				sb.Minimum = min;
			}
			sb.Value = current;
			sb.LargeChange = VisibleWeeks;
			sb.SmallChange = 1;
			CalendarTools.CheckScroll(sb, true);
		}

		/// <summary>
		/// Moves the first date to the week given by the scroll bar value.
		/// </summary>
		private void scrollWeeks(ScrollEventArgs args)
		{
			if (args.Type != ScrollEventType.EndScroll)
				setFirst(scrollBase.AddDays(7 * args.NewValue), false);
			else
			{
				// When the thumb ends within a seventh of either end of the window, the window is
				// recentred.
				if (CalendarTools.IsNearEnd(Scroll))
					initScrollBars();
			}
		}

		/// <summary>
		/// Scrolls the weekly calendar by weeks.
		/// </summary>
		protected override void OnHorizontalScroll(ScrollEventArgs args)
		{
			scrollWeeks(args);
		}

		internal override void vScroll_Scroll(object sender, ScrollEventArgs args)
		{
			scrollWeeks(args);
		}
		#endregion

		#region Layout
		internal override void OnResync(bool recalc)
		{
			base.OnResync(recalc);
			// The layout is rebuilt lazily on the next paint or hit test.
			if (recalc)
				sortedItems = null;
			Invalidate();
		}

		/// <summary>
		/// Laid out appointments; lays them out first when a resync dropped the layout.
		/// </summary>
		internal List<Appointment> SortedItems
		{
			get
			{
				if (sortedItems == null)
					initItems();
				return sortedItems;
			}
		}

		private void initItems()
		{
			int days = 7 * VisibleWeeks;
			int res = ResVisibleCount;
			List<Appointment> aps = new List<Appointment>();
			// Lists are built only while the control is visible or printing, so a hidden control
			// requests no data.
			if (Visible || IsPrinting)
			{
				RequestAppointmentsEventArgs raa = forceAppointments();
				foreach (Appointment occ in AppointmentOccurrences)
					if (raa.Check(occ))
						aps.Add(occ);
				// By start, longer ones first, so long bars take the upper slots.
				aps.Sort();
			}

			// The fields are set after the request, because a handler that adds appointments
			// resyncs and drops the layout again.
			items = new Dictionary<Appointment, int>[res][];
			maxIndexes = new int[days, res];
			sortedItems = aps.Count == 0 ? EmptyArray : new List<Appointment>(aps.Count);
			foreach (Appointment ap in aps)
				addAp(ap);
		}

		/// <summary>
		/// Slots of the appointments on day (weekly) or week (monthly) idx of a visible resource.
		/// Never null.
		/// </summary>
		internal Dictionary<Appointment, int> GetItems(int idx, int visRes)
		{
			if (sortedItems == null)
				initItems();
			if (visRes < 0 || visRes >= items.Length)
				return emptyItems;
			Dictionary<Appointment, int>[] d = items[visRes];
			if (d == null || idx < 0 || idx >= d.Length || d[idx] == null)
				return emptyItems;
			return d[idx];
		}

		private readonly static Dictionary<Appointment, int> emptyItems = new Dictionary<Appointment, int>();

		/// <summary>
		/// Height of one appointment slot.
		/// </summary>
		private int slotHeight
		{
			get { return Font.Height + 4; }
		}

		/// <summary>
		/// Number of slots that fit into a cell.
		/// </summary>
		private int getSlotCount(Rectangle cell)
		{
			return Math.Max(0, (cell.Height - 1) / slotHeight);
		}

		/// <summary>
		/// Rectangle of the given slot of a cell, or an empty one when the slot does not fit.
		/// </summary>
		internal Rectangle recalcAppRt(Rectangle cell, int slot)
		{
			if (cell.IsEmpty || slot < 0 || slot >= getSlotCount(cell))
				return Rectangle.Empty;
			int h = slotHeight;
			return new Rectangle(cell.X + 2, cell.Y + 1 + slot * h, cell.Width - 5, h - 2);
		}
		#endregion

		#region More appointments
		/// <summary>
		/// Raised when the "more appointments" button of a day is clicked.
		/// </summary>
		[Category("Action")]
		[Description("Raised when the button showing that a day holds more appointments than fit is clicked.")]
		public event EventHandler<MoreAppointmentsEventArg> MoreAppointmentsClicked;

		/// <summary>
		/// Raises the MoreAppointmentsClicked event.
		/// </summary>
		protected virtual void OnMoreAppointmentsClicked(MoreAppointmentsEventArg args)
		{
			if (MoreAppointmentsClicked != null)
				MoreAppointmentsClicked(this, args);
		}

		/// <summary>
		/// The "more" button of a day and visible resource, or an empty rectangle when all the
		/// appointments of that cell fit.
		/// </summary>
		private Rectangle getMoreRectangle(DateTime date, int visRes)
		{
			int idx = getDateIdx(date, false);
			if (idx < 0 || idx >= 7 * VisibleWeeks || visRes < 0 || visRes >= ResVisibleCount)
				return Rectangle.Empty;
			if (sortedItems == null)
				initItems();
			Rectangle cell = GetResourceRectangle(date, Resources.Visible[visRes].Index);
			if (cell.IsEmpty || maxIndexes[idx, visRes] <= getSlotCount(cell))
				return Rectangle.Empty;
			Size sz = PrivoTra.Properties.Resources.MoreDown.Size;
			return new Rectangle(cell.Right - sz.Width - moreButtonMargin, cell.Bottom - sz.Height - moreButtonMargin, sz.Width, sz.Height);
		}

		/// <summary>
		/// Finds the "more" button under the point.
		/// </summary>
		private bool hitMoreButton(Point pt, out DateTime date, out int visRes)
		{
			date = HitDateTimeTest(pt);
			visRes = -1;
			if (date == DateTime.MinValue)
				return false;
			for (int r = 0; r < ResVisibleCount; r++)
				if (getMoreRectangle(date, r).Contains(pt))
				{
					visRes = r;
					return true;
				}
			return false;
		}
		#endregion

		#region Painting
		/// <summary>
		/// Paints the appointments, the "more" buttons and the clock over the grid.
		/// </summary>
		internal void paintAppointments(Graphics g)
		{
			List<Appointment> aps = SortedItems;
			PaintShadows(g, aps, 3, true);
			InvokePaintAppointments(g, aps);

			Image more = PrivoTra.Properties.Resources.MoreDown;
			for (int d = 0; d < 7 * VisibleWeeks; d++)
				for (int r = 0; r < ResVisibleCount; r++)
				{
					Rectangle rt = getMoreRectangle(FirstDate.AddDays(d), r);
					if (!rt.IsEmpty)
						g.DrawImage(more, rt);
				}

			if (ShowAnalogClock && !IsPrinting)
				paintClock(g);
		}

		private void paintClock(Graphics g)
		{
			DateTime now = DateTime.Now;
			if (now.Date < FirstDate || now.Date > LastDate)
				return;
			Rectangle first = GetResourceRectangle(now.Date, Resources.Visible[0].Index);
			Rectangle last = GetResourceRectangle(now.Date, Resources.Visible[ResVisibleCount - 1].Index);
			if (first.IsEmpty || last.IsEmpty)
				return;
			// The clock sits at the right end of the day label, just above the workspace.
			Rectangle rt = new Rectangle(Math.Max(first.Right, last.Right) - 18, first.Y - 18, 16, 16);
			Point c = new Point(rt.X + rt.Width / 2, rt.Y + rt.Height / 2);
			double minAngle = now.Minute * Math.PI / 30;
			double hourAngle = (now.Hour % 12 + now.Minute / 60.0) * Math.PI / 6;
			using (Brush face = new SolidBrush(SystemColors.Window))
			using (Pen pen = new Pen(ForeColor))
			{
				g.FillEllipse(face, rt);
				g.DrawEllipse(pen, rt);
				g.DrawLine(pen, c.X, c.Y, c.X + (int)(6 * Math.Sin(minAngle)), c.Y - (int)(6 * Math.Cos(minAngle)));
				g.DrawLine(pen, c.X, c.Y, c.X + (int)(4 * Math.Sin(hourAngle)), c.Y - (int)(4 * Math.Cos(hourAngle)));
			}
		}

		/// <summary>
		/// All-day and multi-day appointments are drawn as bars; others as a line with a busy
		/// marker and their start time.
		/// </summary>
		private static bool isBar(Appointment ap)
		{
			return ap.AllDayEvent || ap.Start.Date != ap.End.Date;
		}

		/// <summary>
		/// Paints an appointment in its day cells.
		/// </summary>
		public override bool DrawAppointment(Graphics graphics, Appointment ap, DrawAppointmentPart part)
		{
			if (ap.VisibleResourceIndex < 0)
				return true;

			bool bar = isBar(ap);
			bool fitted = true;
			Color foreColor = ap.Selected ? SelectedAppointmentTextColor : ap.GetForeColor();
			Color backColor = Color.Empty;
			if (ap.Selected)
				backColor = SelectedAppointmentColor;
			else if (bar || !ap.BackColor.IsEmpty)
				backColor = ap.GetBackColor();
			if (!paintBack && !backColor.IsEmpty)
				backColor = Color.White;
			Color busyColor = ap.BusyColor.IsEmpty ? SystemColors.Window : ap.BusyColor;
			Color progColor = ap.ProgressColor;
			Color lineColor = ControlPaint.Dark(LineColor);

			if (ap.IsGhost)
			{
				// Ghost appointments are drawn at 40% opacity.
				foreColor = Color.FromArgb(102, foreColor);
				if (!backColor.IsEmpty)
					backColor = Color.FromArgb(102, backColor);
				busyColor = Color.FromArgb(102, busyColor);
				progColor = Color.FromArgb(102, progColor);
				lineColor = Color.FromArgb(102, lineColor);
			}

			List<Rectangle> frames = new List<Rectangle>(GetAppointmentRectangles(ap, false));
			List<Rectangle> texts = new List<Rectangle>(GetAppointmentRectangles(ap, true));
			using (Brush foreBrush = new SolidBrush(foreColor))
			using (Pen linePen = new Pen(lineColor))
			{
				for (int i = 0; i < frames.Count; i++)
				{
					Rectangle rt = frames[i];
					if (rt.Width <= 0 || rt.Height <= 0)
						continue;
					if (part != DrawAppointmentPart.Text)
					{
						if (!backColor.IsEmpty)
							using (Brush b = new SolidBrush(backColor))
								graphics.FillRectangle(b, rt);
						if (ap.Progress > 0 && bar)
							using (Brush b = new SolidBrush(progColor))
								graphics.FillRectangle(b, rt.X, rt.Bottom - 3, rt.Width * Math.Min(ap.Progress, 100) / 100, 3);
						if (!bar)
						{
							Rectangle mk = new Rectangle(rt.X, rt.Y, MarkerWidth, rt.Height - 1);
							using (Brush b = new SolidBrush(busyColor))
								graphics.FillRectangle(b, mk);
							graphics.DrawRectangle(linePen, mk);
						}
						if (bar || !backColor.IsEmpty)
							graphics.DrawRectangle(linePen, rt.X, rt.Y, rt.Width - 1, rt.Height - 1);
					}

					if (part != DrawAppointmentPart.Frames)
					{
						Rectangle trt = getTextRt(ap, i < texts.Count ? texts[i] : rt);
						string text = bar ? ap.Text : string.Format(CultureInfo.CurrentCulture, "{0:t} {1}", ap.Start, ap.Text);
						bool showToolTip = ToolTipMode == ToolTipMode.Text && string.IsNullOrEmpty(ap.ToolTip);
						if (!PaintImageText(graphics, trt, ap.GetImages(), ImageHAlign.Left, text,
							bar ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft, ap.Font, foreBrush, showToolTip))
							fitted = false;
					}
				}
			}
			return fitted;
		}

		private static Rectangle getTextRt(Appointment ap, Rectangle rt)
		{
			if (!isBar(ap))
			{
				rt.X += MarkerWidth + 1;
				rt.Width -= MarkerWidth + 1;
			}
			return rt;
		}

		/// <summary>
		/// Returns the text rectangle of the first piece of the appointment.
		/// </summary>
		public override Rectangle GetAppointmentTextRectangle(Appointment ap)
		{
			foreach (Rectangle rt in GetAppointmentRectangles(ap, true))
				return getTextRt(ap, rt);
			return Rectangle.Empty;
		}
		#endregion

		#region Hit tests and mouse
		/// <summary>
		/// Gets the appointment located at the specified point; selected ones are found first.
		/// </summary>
		public override Appointment HitAppointmentTest(Point pt)
		{
			DateTime date;
			int visRes;
			if (hitMoreButton(pt, out date, out visRes))
				return null;
			List<Appointment> aps = SortedItems;
			for (int pass = 0; pass < 2; pass++)
				foreach (Appointment ap in aps)
					if (ap.Selected == (pass == 0))
						foreach (Rectangle rt in GetAppointmentRectangles(ap))
							if (rt.Contains(pt))
								return ap;
			return null;
		}

		internal override AppRegion HitAppointmentRegion(Appointment ap, Point pt)
		{
			List<Rectangle> rects = new List<Rectangle>(GetAppointmentRectangles(ap));
			for (int i = 0; i < rects.Count; i++)
			{
				Rectangle rt = rects[i];
				if (!rt.Contains(pt))
					continue;
				if (ap.AllDayEvent)
				{
					// All-day items grow by whole days from 3 px margins at their visible ends.
					if (i == 0 && ap.dateStart >= FirstDate && pt.X < rt.Left + 3)
						return AppRegion.BeginMargin;
					if (i == rects.Count - 1 && ap.dateStop <= FirstDate.AddDays(7 * VisibleWeeks) && pt.X >= rt.Right - 3)
						return AppRegion.EndMargin;
				}
				else if (!isBar(ap) && pt.X < rt.X + MarkerWidth)
					return AppRegion.Marker;
				return AppRegion.Content;
			}
			return AppRegion.None;
		}

		internal override Cursor getCursorAppearance(Point pt, Appointment ap)
		{
			return Cursors.SizeWE;
		}

		internal override void checkSelected()
		{
			if (SelectedDateBegin == DateTime.MinValue)
				updateSelection(FirstDate, FirstDate.AddDays(1), SelectedResource, true, false);
		}

		internal override void invokeClick(MouseEventArgs e)
		{
			Point pt = e.Location;
			switch (HitTest(pt))
			{
				case Regions.ResourcesLabel:
					OnResourceClick(new ResourceClickEventArgs(HitResourceTest(pt), this, e));
					break;
				case Regions.DaysLabel:
					OnDateTimeClick(new DateTimeClickEventArgs(HitDateTimeTest(pt), true, -1, this, e));
					break;
				case Regions.DaysWorkspace:
					OnDateTimeClick(new DateTimeClickEventArgs(HitDateTimeTest(pt), true, HitResourceTest(pt), this, e));
					break;
			}
		}

		/// <summary>
		/// Selects the clicked day, or raises MoreAppointmentsClicked for a "more" button. Returns
		/// false when no day was hit or a handler took over the click.
		/// </summary>
		internal override bool mouseClick(MouseEventArgs e, bool grow)
		{
			Point pt = e.Location;
			DateTime date;
			int visRes;
			if (hitMoreButton(pt, out date, out visRes))
			{
				MoreAppointmentsEventArg args = new MoreAppointmentsEventArg(date,
					Resources.Count > 0 ? Resources.Visible[visRes] : null, false);
				OnMoreAppointmentsClicked(args);
				if (args.Cancel)
					return false;
				grow = false;
			}
			if (date == DateTime.MinValue)
				return false;

			int resource = HitTest(pt) == Regions.DaysLabel ? -1 : HitResourceTest(pt);
			if (!isValidResource(resource, true))
				resource = SelectedResource;

			Appointments.UnselectAll();
			moveCursor(grow, date, CalendarTools.OneDay, resource);
			return true;
		}

		internal override Point GetMenuPoint(DateTime dt, int res)
		{
			if (!isValidResource(res, true))
				return Point.Empty;
			Rectangle rt = GetResourceRectangle(dt.Date, res);
			if (rt.IsEmpty)
				return Point.Empty;
			return new Point(rt.X + 9, rt.Y + 9);
		}

		/// <summary>
		/// Tab order follows the laid out appointments.
		/// </summary>
		internal override Appointment getNext(Appointment ap)
		{
			List<Appointment> aps = SortedItems;
			int idx = ap == null ? 0 : aps.IndexOf(ap) + 1;
			if (idx < aps.Count)
				return aps[idx];
			return null;
		}

		internal override Appointment getPrevious(Appointment ap)
		{
			List<Appointment> aps = SortedItems;
			int idx = ap == null ? aps.Count - 1 : aps.IndexOf(ap) - 1;
			if (idx >= 0 && idx < aps.Count)
				return aps[idx];
			return null;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && clockTimer != null)
			{
				clockTimer.Dispose();
				clockTimer = null;
			}
			base.Dispose(disposing);
		}
	}
}
