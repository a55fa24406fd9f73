/*
 * Draws appointments on a two-axis grid: columns are time cells (CellTimeSpan long, cellWidth
 * pixels wide) starting at FirstDateTime, and rows are the visible resources starting at
 * FirstResource. Two ResourceGrid child controls show resource columns on the left and right.
 * GetRegionRectangle splits the client area into the header, two side bands and the workspace, and
 * every coordinate helper, painter and hit test builds on those rectangles plus getCellCount and
 * resourceHeight. Changing FirstDateTime or FirstResource resyncs the view, keeps both grids in
 * step and rebuilds the scroll bars, whose horizontal range is counted in days or seconds from a
 * fixed origin. CurrentApps caches the appointments matching the current request until
 * OnResync(true) clears it, and beforePrint and afterPrint save and restore the view state around
 * each printed page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PrivoTra.Core;
using System.Drawing.Drawing2D;
using PrivoTra.Calendars.Design;
using PrivoTra.Properties;
using System.Globalization;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrivoTra.Calendars
{
    /// <summary>
    /// A control displaying appointments organized by two-dimensions: time and resources (for example people).
    /// </summary>
    [Designer(typeof(BaseCalendarDesigner))]
    [ComVisible(true)]
    public class ResourceScheduler : BaseCalendar
    {
        /// <summary>
        /// Created together with weekRight in getHScrollMargin only while week numbers are shown
        /// and BehaviorOptions.ShowWeekButtons is set, and disposed together with it otherwise, so
        /// code tests weekLeft alone and assumes weekRight is in the same state.
        /// </summary>
        Button weekLeft;
        Button weekRight;
        /// <summary>
        /// Re-entrancy counter: while it is above zero, initScrollBars returns at once.
        /// OnHorizontalScroll raises it while assigning FirstDateTime, so the setter's own
        /// initScrollBars call does not rebuild the range under a thumb that is still being
        /// dragged.
        /// </summary>
        int lockInitScrollBar;
        /// <summary>
        /// Origin for the horizontal scroll values. initScrollBars sets it before any
        /// GetHScrollValue(DateTime) call, and OnHorizontalScroll adds the scroll value back onto
        /// it as days or seconds.
        /// </summary>
        DateTime scrollZero;

        /// <summary>
        /// Null means stale: the CurrentApps getter rebuilds the list on demand, and OnResync(true)
        /// sets it back to null.
        /// </summary>
        List<Appointment> currentApps;

        /// <summary>
        /// The grids also hold layout state. Their Width values are LeftResourceWidth and
        /// RightResourceWidth, a width of 0 hides a grid, and leftGrid.FirstResource is the value
        /// that FirstResource returns, so both grids are always assigned together.
        /// </summary>
        ResourceGrid leftGrid, rightGrid;

        /// <summary>
        /// Zero means resourceHeight derives the row height from the font; any other value is used
        /// directly and copied to both grids.
        /// </summary>
        int rowHeight;
        /// <summary>
        /// Composite format string (placeholders such as {0:...}) passed to string.Format with the
        /// date, and for week labels also with the end date. Null selects the per-resolution
        /// defaults in dateToString and dateWeekToString.
        /// </summary>
        string dateLabelFormat;
        Font dateFont;
        /// <summary>
        /// Initialised with today's date without going through the setter, so the value is not
        /// rounded until it is first assigned.
        /// </summary>
        DateTime firstDateTime = DateTime.Today;
        /// <summary>
        /// Pixel width of one time cell. getCellCount, OnMinMaxChange and HitDateTimeTest divide by
        /// it, so it must stay positive.
        /// </summary>
        int cellWidth = 15;
        ContentAlignment textAlign = ContentAlignment.MiddleLeft;
        ResourceSchedulerHeaderStyle headerStyle = ResourceSchedulerHeaderStyle.Ruler;
        AppointmentBoxStyle appointmentStyle = AppointmentBoxStyle.BoxWithText;
        ConnectorStyle connectorStyle = ConnectorStyle.DashLine;
        ImageHAlign imageAlign = ImageHAlign.Left;
        Color datesLabelColor = SystemColors.Control;
        /// <summary>
        /// Second stop of the header gradient. The DatesLabelColor setter moves it along with the
        /// first colour while the two are equal.
        /// </summary>
        Color datesLabelColorSecond = SystemColors.Control;
        Color selectedResourceColor = SystemColors.Highlight;
        /// <summary>
        /// GetWeekNumber reads this only when ShowWeekNumbers is FirstSunday or FirstMonday; any
        /// other setting takes the rule from the current culture.
        /// </summary>
        CalendarWeekRule weekRule = CalendarWeekRule.FirstDay;

        /// <summary>
        /// Creates instances of a calendar.
        /// </summary>
        public ResourceScheduler()
            : this(null)
        {
        }

        /// <summary>
        /// The grids are created before resizeGrids runs because resizeGrids positions only grids
        /// whose Visible is true. The left grid starts 100 px wide and visible, the right one at 0
        /// and hidden, matching the DefaultValue attributes. Without a root the control gets a
        /// default size of 250 by 120.
        /// </summary>
        internal ResourceScheduler(RootCalendar root)
            : base(root, true, true)
        {
            leftGrid = createGrid(100);
            rightGrid = createGrid(0);

            if (root == null)
                Size = new Size(250, 120);

            resizeGrids();
        }

        /// <summary>
        /// Rebuilds both scroll bars from the current view. The horizontal range covers six visible
        /// widths on each side of FirstDateTime, clipped to MinDate and MaxDate, so the thumb has
        /// room to move before OnHorizontalScroll re-centres it. In day units with a visible span
        /// of 2 days, the minimum is 12 days before FirstDateTime, the maximum 14 days after it,
        /// LargeChange is 2, and the value sits at FirstDateTime.
        /// </summary>
        internal override void initScrollBars()
        {
            // A zero width means the control has not been laid out yet, and a positive lock means
            // a drag is in progress; in both cases the current ranges are kept.
            if (InternalWidth == 0 || lockInitScrollBar > 0)
                return;

            DateTime dt = FirstDateTime;
            TimeSpan cs = CellTimeSpan;

            // Span of all visible cells except the last one. getCellCount(true) can return 0 when
            // MaxDate is close, which would make the span negative, hence the clamp.
            TimeSpan vs = cs.Mul(getCellCount(true) - 1);
            if (vs < TimeSpan.Zero)
                vs = TimeSpan.Zero;

            int vr = VisibleResources;

            // Scrolling is enabled only when the view spans more than one cell and at least two
            // resource rows fit. The vertical bar below also depends on this flag.
            bool enabled = vs > TimeSpan.Zero && vr - 1 > 0;

            TimeSpan largeDur = vs.Mul(6);

            DateTime fromValue = dt - largeDur;
            if (fromValue < MinDate)
                fromValue = MinDate;

            // The upper bound adds one more visible span on top of the six, because the scroll
            // value marks the left edge of a page that is itself one span wide.
            DateTime toValue = dt + largeDur + vs;
            if (toValue >= MaxDate)
                toValue = MaxDate;

            // The origin is fixed, so values stay comparable between rebuilds.
            // GetHScrollValue(DateTime) must only be called after this assignment.
            scrollZero = new DateTime(2000, 01, 01);

            hScroll.Minimum = GetHScrollValue(fromValue);
            hScroll.Maximum = GetHScrollValue(toValue);
            hScroll.Value = GetHScrollValue(dt);
            hScroll.LargeChange = GetHScrollValue(vs);
            hScroll.SmallChange = GetHScrollValue(cs);

            // CalendarTools.CheckScroll applies the enabled flag computed above to the horizontal
            // bar.
            CalendarTools.CheckScroll(hScroll, enabled);

            vScroll.Minimum = 0;
            // Maximum is the visible resource count and LargeChange is the number of rows. A
            // WinForms scroll bar's value can reach Maximum - LargeChange + 1, so with 10 visible
            // resources and 4 rows the first resource can be scrolled up to 7.
            vScroll.Maximum = Resources.Visible.Count;
            vScroll.Value = FirstResource;
            vScroll.LargeChange = vr;
            vScroll.SmallChange = 1;

            // The vertical bar is enabled only when there is more than one resource, not all of
            // them fit (vr - 1 counts only the fully visible rows), and horizontal scrolling is
            // enabled too.
            vScroll.Enabled = vr - 1 < Resources.Visible.Count && Resources.Visible.Count > 1 && enabled;
        }

        /// <summary>
        /// Converts a date into a scroll value counted from scrollZero. Resolutions whose enum
        /// value is at or below Twelve use whole days; finer ones use seconds. A date 3 days after
        /// the origin gives 3 in day units or 259200 in second units.
        /// </summary>
        protected int GetHScrollValue(DateTime date)
        {
            if ((int)(HoursResolution) <= (int)HoursResolutions.Twelve)
                return CalendarTools.ToDays(scrollZero, date);
            else
                return CalendarTools.ToSec(scrollZero, date);
        }

        /// <summary>
        /// Uses the same unit choice as the DateTime overload, applied to a duration. LargeChange
        /// and SmallChange come from here, so their units match those of Minimum, Maximum and
        /// Value.
        /// </summary>
        protected int GetHScrollValue(TimeSpan time)
        {
            if ((int)(HoursResolution) <= (int)HoursResolutions.Twelve)
                return CalendarTools.ToDays(time);
            else
                return CalendarTools.ToSec(time);
        }

        /// <summary>
        /// While the thumb moves, each event is turned back into a date and applied at once. When
        /// scrolling ends, the range is rebuilt if the thumb has come near either end, which keeps
        /// room to scroll further in both directions around the current view.
        /// </summary>
        protected override void OnHorizontalScroll(ScrollEventArgs args)
        {
            if (args.Type != ScrollEventType.EndScroll)
            {
                DateTime scrollTime;
                // Inverse of GetHScrollValue: the scroll value is the number of days or seconds
                // since scrollZero, chosen by the same resolution test.
                if ((int)(HoursResolution) <= (int)HoursResolutions.Twelve)
                    scrollTime = scrollZero.AddDays(args.NewValue);
                else
                    scrollTime = scrollZero.AddSeconds(args.NewValue);

                // Latest start that still lets the last cell reach MaxDate. With MaxDate at day
                // 10, a visible span of 5 days and 1-day cells, the start is capped at day 6.
                DateTime maxBeginTime = MaxDate - VisibleTime + CellTimeSpan;
                if (maxBeginTime < MinDate)
                    maxBeginTime = MinDate;

                if (scrollTime > maxBeginTime)
                    scrollTime = maxBeginTime;

                // The lock stops initScrollBars, which the FirstDateTime setter calls, from
                // resetting the range mid-drag. The finally block keeps the counter balanced if
                // the setter throws, for example for a date outside MinDate and MaxDate.
                try
                {
                    lockInitScrollBar++;

                    FirstDateTime = scrollTime;
                }
                finally
                {
                    lockInitScrollBar--;
                }
            }
            else
            {
                // The thumb position and the range are measured from Minimum. With a range of 700,
                // dif / 7 is 100. A value of 50 lies in the first seventh; a value of 590 with
                // LargeChange 20 reaches 610, which is at or past 600. Either case rebuilds the
                // range around the current FirstDateTime.
                int value = hScroll.Value - hScroll.Minimum;
                int dif = hScroll.Maximum - hScroll.Minimum;

                bool fresh = false;
                if (value < dif / 7)
                    fresh = true;
                if (value + hScroll.LargeChange >= dif - dif / 7)
                    fresh = true;

                if (fresh)
                    initScrollBars();
            }
        }

        /// <summary>
        /// Computes how far the horizontal scroll bar is inset from the left (x1) and right (x2).
        /// When a side grid needs its own horizontal scroll bar, the main bar is narrowed to the
        /// workspace and each grid shows a bar under its band. When week buttons are on, each inset
        /// grows by one scroll bar height to make room for a square button. resizeGrids runs last
        /// because grid heights depend on the same isHScrollSmaller test.
        /// </summary>
        internal override void getHScrollMargin(out int x1, out int x2)
        {
            x1 = x2 = 0;
            if (isHScrollSmaller())
            {
                x1 = LeftResourceWidth;
                x2 = RightResourceWidth;

                leftGrid.ScrollBars = ScrollBars.Horizontal;
                rightGrid.ScrollBars = ScrollBars.Horizontal;
            }
            else
            {
                leftGrid.ScrollBars = ScrollBars.None;
                rightGrid.ScrollBars = ScrollBars.None;
            }

            // Week buttons exist only while week numbers are shown and ShowWeekButtons is set;
            // otherwise any existing pair is disposed and cleared.
            if (!isWeekNumbers || (BehaviorsOptions & BehaviorOptions.ShowWeekButtons) == 0)
            {
                if (weekLeft != null)
                {
                    weekLeft.Dispose();
                    weekLeft = null;
                    weekRight.Dispose();
                    weekRight = null;
                }
            }
            else
            {
                // The buttons are created and added to Controls once; later calls only reposition
                // them.
                if (weekLeft == null)
                {
                    weekLeft = new WeekButton(true);
                    weekRight = new WeekButton(false);

                    weekLeft.Click += new EventHandler(weekLeft_Click);
                    weekRight.Click += new EventHandler(weekRight_Click);

                    Controls.Add(weekLeft);
                    Controls.Add(weekRight);
                }

                // Printing or a missing scroll bar gives zero sizes, and the buttons then keep
                // their previous bounds.
                int vw = vScroll == null || IsPrinting ? 0 : VerticalScrollBarWidth;
                int h = hScroll == null || IsPrinting ? 0 : HorizontalScrollBarHeight;

                // Width of the bar's span between the insets, left of the vertical scroll bar.
                int width = InternalWidth - vw - x1 - x2;
                if (h > 0 && width > 0)
                {
                    // Each button is a square one scroll bar height wide, on the scroll bar's row:
                    // the left one at the left inset, the right one at the right end of the span.
                    weekLeft.SetBounds(x1, InternalHeight - h, h, h);
                    weekRight.SetBounds(x1 + width - h, InternalHeight - h, h, h);
                }

                // Adds a scroll bar height to each margin so the horizontal scroll bar is laid out
                // between the two buttons.
                x1 += HorizontalScrollBarHeight;
                x2 += HorizontalScrollBarHeight;
            }

            resizeGrids();
        }

        /// <summary>
        /// Calls resizeScrollbars(false) after the base handling of the button change, so the
        /// scroll bar layout reflects the new buttons.
        /// </summary>
        internal override void OnButtonsChanged()
        {
            base.OnButtonsChanged();
            resizeScrollbars(false);
        }

        /// <summary>
        /// Passes false so the scroll bars are not rebuilt while the user drags. setFirstResource
        /// throws if the value lies outside the visible resource range.
        /// </summary>
        internal override void vScroll_Scroll(object sender, ScrollEventArgs e)
        {
            setFirstResource(e.NewValue, false);
        }

        /// <summary>
        /// Moves the view to the first day of the previous week. It steps one day back into the
        /// previous week, then keeps stepping back while the day before has the same week number.
        /// With Monday-based weeks and FirstDateTime on a Monday, the first step lands on Sunday
        /// and the loop stops at the Monday six days earlier.
        /// </summary>
        void weekLeft_Click(object sender, EventArgs e)
        {
            DateTime dt = FirstDateTime.AddDays(-1);
            int w = GetWeekNumber(dt);
            while (w == GetWeekNumber(dt.AddDays(-1)))
                dt = dt.AddDays(-1);

            // The walk can cross MinDate before it stops, so the result is clamped afterwards.
            if (dt < MinDate)
                dt = MinDate;

            // Select gives keyboard focus to the calendar; the week buttons themselves are not
            // selectable.
            FirstDateTime = dt;
            Select();
        }

        /// <summary>
        /// Advances day by day to the first day whose week number differs from FirstDateTime's,
        /// stopping early at the latest start that still leaves a full view before MaxDate. From a
        /// Wednesday with Monday-based weeks it lands on the next Monday.
        /// </summary>
        void weekRight_Click(object sender, EventArgs e)
        {
            DateTime dt = FirstDateTime;
            // max is the last allowed start. It falls back to MinDate when the whole date range is
            // narrower than one view.
            DateTime max = MaxDate - VisibleTime;
            if (max < MinDate)
                max = MinDate;
            int w = GetWeekNumber(dt);
            do
            {
                dt = dt.AddDays(1);
            }
            while (w == GetWeekNumber(dt) && dt < max);

            // The loop can end one day past max, so the result is clamped.
            if (dt > max)
                dt = max;

            FirstDateTime = dt;
            Select();
        }

        protected override void OnHoursResolutionChanged(EventArgs args)
        {
            // Switching to the week or two-week resolution turns week numbers on with
            // FirstDayOfWeek.Default when they were hidden.
            if (HoursResolution == HoursResolutions.Week || HoursResolution == HoursResolutions.TwoWeeks)
                if (!isWeekNumbers)
                    ShowWeekNumbers = FirstDayOfWeek.Default;

            base.OnHoursResolutionChanged(args);

            FirstDateTime = FirstDateTime; // correct date-time to be on a "line" for a new resource
        }

        public override void EnsureVisible(DateTime dateFrom, DateTime dateTo, int resourceIdx)
        {
            // Works on the resource's visible row index; a negative visible index ends the call
            // without scrolling.
            resourceIdx = Resources.GetVisibleIndex(resourceIdx);

            if (resourceIdx < 0)
                return;

            if (dateFrom < FirstDateTime)
                FirstDateTime = dateFrom;

            // s is the offset of the last cell's start from FirstDateTime. With ten one-hour
            // cells, s is 9 hours. If FirstDateTime is 08:00 and dateTo is 20:00, 20:00 is at or
            // past 17:00, so FirstDateTime becomes 11:00 and dateTo falls in the last cell. When
            // the range is longer than the view, this second step wins and dateFrom scrolls out of
            // sight.
            TimeSpan s = VisibleTime - CellTimeSpan;

            if (dateTo >= FirstDateTime + s)
                FirstDateTime = dateTo - s;

            // Scrolls up so the resource becomes the top row, or otherwise down only as far as
            // needed. VisibleResources counts a partly visible row, so subtracting
            // VisibleResources - 2 places the resource in the last fully visible row. With 5
            // visible rows and resource 12, the new first resource is 9, applied only if it is not
            // above the current one.
            if (FirstResource > resourceIdx)
                FirstResource = resourceIdx;
            else
            {
                int offset = VisibleResources - 2;
                int newFirst = resourceIdx - offset;
                if (FirstResource <= newFirst && newFirst < Resources.Visible.Count && newFirst >= 0)
                    FirstResource = newFirst;
            }
        }

        internal override void OnMinMaxChange()
        {
            // First aligns MinDate and MaxDate with round(..., false). If either changes, the
            // aligned values are assigned and the method returns, leaving FirstDateTime alone on
            // this call. Once both bounds are aligned, FirstDateTime is pulled inside them so that
            // a full view of cells fits before MaxDate where possible.
            DateTime min = round(MinDate, false);
            DateTime max = round(MaxDate, false);

            if (min != MinDate || max != MaxDate)
            {
                MinDate = min;
                MaxDate = max;
                return;
            }

            // Ceiling of the workspace width divided by the cell width, so a partly visible cell
            // counts: 100 px at 15 px per cell is 6 full cells plus 10 px, giving 7.
            int innerWidth = GetRegionRectangle(Regions.Workspace).Width;
            int cellCount = innerWidth / cellWidth;
            if ((innerWidth % cellWidth) != 0)
                cellCount++;

            TimeSpan vs = CellTimeSpan.Mul(cellCount);
            if (FirstDateTime < MinDate)
                FirstDateTime = MinDate;
            else if (FirstDateTime + vs > MaxDate)
            {
                DateTime t = MaxDate - vs;
                if (t < MinDate)
                    t = MinDate;
                FirstDateTime = t;
            }
        }

        /// <summary>
        /// A size change alters the number of visible cells and rows, so the scroll ranges are
        /// rebuilt after the base handler.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            initScrollBars();
        }

        /// <summary>
        /// Inline editing starts only for the styles that draw text inside the box; for any other
        /// style the call is ignored.
        /// </summary>
        internal override void startEdit(Appointment app)
        {
            if (AppointmentBoxStyle == AppointmentBoxStyle.BoxWithText ||
                AppointmentBoxStyle == AppointmentBoxStyle.ThinnerBoxWithText)
                base.startEdit(app);
        }

        #region Properties

        /// <summary>
        /// The control works with no resources at all.
        /// </summary>
        internal override bool AllowNoResources
        {
            get { return true; }
        }

        /// <summary>
        /// A selection in this view is never treated as an all-day range.
        /// </summary>
        internal override bool IsSelectedAllDay(DateTime from, DateTime to)
        {
            return false;
        }

        /// <summary>
        /// Every hours resolution is accepted.
        /// </summary>
        internal override bool allowResolution(HoursResolutions hr)
        {
            return true;
        }

        /// <summary>
        /// Builds the appointment request for the visible window. Dates run from FirstDateTime to
        /// FirstDateTime + VisibleTime, and resource bounds are translated from visible rows to
        /// positions in Resources. from is the top row's index and to is one past the index of the
        /// last row that fits. With FirstResource 2, 5 visible rows and 10 visible resources, to is
        /// the index of visible row 6 plus one.
        /// </summary>
        internal override RequestAppointmentsEventArgs CreateRequestAppointmentsArgs()
        {
            // An out-of-range top row, as with no visible resources, falls back to index 0.
            int from = FirstResource;
            if (0 <= from && from < Resources.Visible.Count)
                from = Resources.Visible[from].Index;
            else
                from = 0;
            // Last row that fits, capped at the last visible resource. With no visible resources
            // this is -1, and the fallback below uses the visible count.
            int to = Math.Min(FirstResource + VisibleResources, Resources.Visible.Count) - 1;
            if (0 <= to && to < Resources.Visible.Count)
                to = Resources.Visible[to].Index + 1;
            else
                to = Resources.Visible.Count;

            return new RequestAppointmentsEventArgs(this, FirstDateTime, FirstDateTime + VisibleTime, from, to);
        }

        /// <summary>
        /// After the base resync, keeps the view from running past a finite MaxDate. When recalc is
        /// set, it also refreshes the appointment cache and the resource position. It then lays out
        /// the scroll bars again and repaints.
        /// </summary>
        internal override void OnResync(bool recalc)
        {
            base.OnResync(recalc);

            if (MaxDate != DateTime.MaxValue)
            {
                TimeSpan vs = CellTimeSpan;
                // Multiplies through TotalSeconds. getCellCount(false) ignores MaxDate, so t is
                // the latest start whose cells, except the last, still end by MaxDate. With 26
                // one-hour cells, that is 25 hours before MaxDate.
                vs = TimeSpan.FromSeconds(vs.TotalSeconds * (getCellCount(false) - 1));
                DateTime t = MaxDate - vs;
                if (t < MinDate)
                    t = MinDate;

                if (FirstDateTime > t)
                    FirstDateTime = t;
            }

            // A recalc drops the cached appointments. If resources were removed below
            // FirstResource, it moves FirstResource up to the last visible resource; with none
            // visible, FirstResource is left unchanged.
            if (recalc)
            {
                currentApps = null;

                if (FirstResource >= Resources.Visible.Count && Resources.Visible.Count > 0)
                    FirstResource = Resources.Visible.Count - 1;
            }

            resizeScrollbars(false);

            Invalidate();
        }

        /// <summary>
        /// Lazily lists the occurrences that the current request accepts: forceAppointments
        /// supplies the request, and its Check filter decides membership. Hit testing, header
        /// painting and getNext/getPrevious all follow this list's order.
        /// </summary>
        List<Appointment> CurrentApps
        {
            get
            {
                if (currentApps == null)
                {
                    RequestAppointmentsEventArgs ea = forceAppointments();
                    List<Appointment> l = new List<Appointment>();
                    foreach (Appointment ap in AppointmentOccurrences)
                        if (ea.Check(ap))
                            l.Add(ap);

                    currentApps = l;

                    // If the number of visible resources changed since the vertical bar was last
                    // set up, the scroll bars are rebuilt at the same time.
                    if (!(vScroll.Maximum == Resources.Visible.Count))
                        initScrollBars();
                }

                return currentApps;
            }
        }

        /// <summary>Determines width of a left panel containing appointments' resource information.</summary>
        [DefaultValue(100)]
        [Category("Appearance")]
        [Description("Determines width of a left panel containing appointments' resource information.")]
        public int LeftResourceWidth
        {
            get { return leftGrid.Width ;}
            // A width above zero shows the grid and zero hides it. The view is resynced because
            // the workspace width and cell count depend on the band.
            set
            {
                if (LeftResourceWidth == value)
                    return;
                leftGrid.Width = value;
                leftGrid.Visible = value > 0;
                Resync(true);
            }
        }

        /// <summary>Determines width of a right panel containing appointments' resource information.</summary>
        [DefaultValue(0)]
        [Category("Appearance")]
        [Description("Determines width of a right panel containing appointments' resource information.")]
        public int RightResourceWidth
        {
            get { return rightGrid.Width; }
            set
            {
                // Same rule as for the left band: positive widths show the right grid, and a
                // resync follows.
                if (RightResourceWidth == value)
                    return;
                rightGrid.Width = value;
                rightGrid.Visible = value > 0;
                Resync(true);
            }
        }

        /// <summary>This property is obsolete. You should set property LeftResource[0].TextAlign instead.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obsolete("You should set property LeftResource[0].TextAlign instead.")]
        public ContentAlignment ResourceAlign
        {
            // Both accessors go through getFirstColumn, which creates the first left column when
            // none exists, so even reading this property can add a column.
            get { return getFirstColumn().TextAlign; }
            set { getFirstColumn().TextAlign = value; }
        }

        /// <summary>This property is obsolete. You should set property LeftResource[0].ImageAlign instead.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Obsolete("You should set property LeftResource[0].ImageAlign instead.")]
        public ImageHAlign ResourceImageAlign
        {
            get { return getFirstColumn().ImageAlign; }
            set { getFirstColumn().ImageAlign = value; }
        }

        /// <summary>This property is obsolete. You should use LeftResourceWidth.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("You should use LeftResourceWidth")]
        public int ResourceWidth
        {
            get { return LeftResourceWidth; }
            set { LeftResourceWidth = value; }
        }

        /// <summary>
        /// True only when the main horizontal scroll bar is visible and a visible side grid reports
        /// that its columns need horizontal scrolling. In that case the main bar is shortened and
        /// the grids are made taller to host their own bars.
        /// </summary>
        bool isHScrollSmaller()
        {
            if (hScroll == null || !hScroll.Visible)
                return false;

            if (leftGrid.Visible && leftGrid.IsHScrollRequired())
                return true;

            if (rightGrid.Visible && rightGrid.IsHScrollRequired())
                return true;

            return false;
        }

        /// <summary>
        /// Each grid shares the control's Resources collection and is hidden when its width is 0.
        /// It uses the same header height as the ruler rows and forwards selection and click events
        /// to this control before being added to Controls.
        /// </summary>
        ResourceGrid createGrid(int width)
        {
            ResourceGrid grid = new ResourceGrid(Resources);
            grid.Width = width;
            grid.Visible = width > 0;
            grid.headerHeight = resHeaderHeight;
            grid.HeaderColor = Color.Transparent;
            grid.SelectedResourceChanged += new EventHandler(grid_SelectedResourceChanged);
            grid.ResourceClick += new EventHandler<ResourceClickEventArgs>(grid_ResourceClick);

            Controls.Add(grid);

            return grid;
        }

        /// <summary>
        /// The grid reports the click in its own coordinates. The point is mapped through screen
        /// coordinates into this control's space and re-raised with this calendar, keeping the
        /// button, click count and wheel delta.
        /// </summary>
        void grid_ResourceClick(object sender, ResourceClickEventArgs e)
        {
            Point loc = e.Location;
            loc = ((Control)sender).PointToScreen(loc);
            loc = PointToClient(loc);

            OnResourceClick(new ResourceClickEventArgs(e.ResourceIndex, e.Column, this, new MouseEventArgs(e.Button, e.Clicks, loc.X, loc.Y, e.Delta)));
        }

         /// <summary>A collection of columns on resource list located on the left side of a control.</summary>
        [Category("Data")]
        [Description("A collection of columns on resource list located on the left side of a control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ResourceColumnCollection LeftResourceColumns
        {
            get { return leftGrid.Columns; }
        }

        /// <summary>A collection of columns on resource list located on the right side of a control.</summary>
        [Category("Data")]
        [Description("A collection of columns on resource list located on the right side of a control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ResourceColumnCollection RightResourceColumns
        {
            get { return rightGrid.Columns; }
        }

        /// <summary>
        /// Height of the grid headers and of the labelled ruler ticks. paintDatesLabelCells also
        /// uses it as a cell-width threshold for its font size.
        /// </summary>
        const int resHeaderHeight = 20;

        /// <summary>
        /// Places each visible grid over its band. The grid is moved 27 px up so its header sits in
        /// the lower part of the dates label band. It is made taller by the same amount, plus one
        /// scroll bar height when the grids host their own scroll bars. With the default 49 px
        /// header, a left band at y 49 and 100 px tall gives a grid at y 22, 127 px tall.
        /// </summary>
        void resizeGrids()
        {
            // A local fixed height, separate from the labelHeight property of the same name.
            int labelHeight = 27;

            int margin = isHScrollSmaller() ? HorizontalScrollBarHeight : 0;

            if (leftGrid.Visible)
            {
                Rectangle rt = GetRegionRectangle(Regions.ResourcesLabel);
                leftGrid.SetBounds(rt.X, rt.Y - labelHeight, rt.Width, rt.Height + labelHeight + margin);
            }

            if (rightGrid.Visible)
            {
                Rectangle rt = GetRegionRectangle(Regions.RightResourcesLabel);
                rightGrid.SetBounds(rt.X, rt.Y - labelHeight, rt.Width, rt.Height + labelHeight + margin);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            resizeGrids();
        }


        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Once the control exists, a shown left band gets at least one column (data index 0)
            // before the grids are placed.
            if (LeftResourceWidth != 0)
                getFirstColumn();

            resizeGrids();
        }

        protected internal override void OnSelectionChanged(AppointmentEventArgs args)
        {
            // The calendar's selected resource is copied into both grids so their highlight
            // follows it.
            base.OnSelectionChanged(args);

            leftGrid.SelectedResource = SelectedResource;
            rightGrid.SelectedResource = SelectedResource;
        }

        void grid_SelectedResourceChanged(object sender, EventArgs e)
        {
            // A selection made in either grid becomes the calendar's SelectedResource.
            SelectedResource = ((ResourceGrid)sender).SelectedResource;
        }

        ResourceColumn getFirstColumn()
        {
            // Returns the first left column, creating one bound to data index 0 when the
            // collection is empty.
            if (LeftResourceColumns.Count == 0)
            {
                ResourceColumn col = new ResourceColumn();
                col.DataIndex = 0;
                LeftResourceColumns.Add(col);
            }
            return LeftResourceColumns[0];
        }

        #endregion

        #region Appearance

        /// <summary>Color of day grid, lines separating the hours etc.</summary>
        [Category("Colors")]
        [Description("Color of day grid, lines separating the hours etc.")]
        public override Color LineColor
        {
            get { return base.LineColor; }
            // Both side grids draw their lines in the calendar's line colour.
            set
            {
                base.LineColor = value;
                leftGrid.LineColor = value;
                rightGrid.LineColor = value;
            }
        }

        /// <summary>An hour displayed as the first (first from the left).</summary>
        [Category("Data")]
        [Description("An hour displayed as the first (first from the left).")]
        public DateTime FirstDateTime
        {
            get { return firstDateTime; }
            // The value is first normalised with round(value, false), so the equality test and
            // range check see the aligned value. A value outside [MinDate, MaxDate) throws, and a
            // refused editor close silently keeps the old value. Otherwise Resync(true) is
            // requested, FirstDateTimeChanged is raised, and the scroll bars are rebuilt unless a
            // drag holds lockInitScrollBar.
            set
            {
                value = round(value, false);

                if (firstDateTime == value)
                    return;

                if (value < MinDate || value >= MaxDate)
                    throw new ArgumentOutOfRangeException("value");

                if (!CloseEditor(false))
                    return;

                firstDateTime = value;
                Resync(true);

                OnFirstDateTimeChanged(EventArgs.Empty);

                initScrollBars();
            }
        }

        /// <summary>
        /// The designer writes FirstDateTime only when it differs from today's date at the time of
        /// the check. ResetFirstDateTime assigns today's date, which the setter then rounds.
        /// </summary>
        public bool ShouldSerializeFirstDateTime()
        {
            return FirstDateTime != DateTime.Today;
        }

        public void ResetFirstDateTime()
        {
            FirstDateTime = DateTime.Today;
        }

        /// <summary>An event raized after the FirstDateTime property change</summary>
        [Category("Property Changed")]
        [Description("An event raized after the FirstDateTime property change")]
        public event EventHandler FirstDateTimeChanged
        {
            // Shares the handler list of the base FirstDateChanged event, so handlers added under
            // either name get the same notifications.
            add { FirstDateChanged += value; }
            remove { FirstDateChanged -= value; }
        }

        /// <summary>Raises the <see cref="FirstDateTimeChanged"/> event.</summary>
        /// <param name="args"><see cref="FirstDateTimeChanged"/>.</param>
        protected virtual void OnFirstDateTimeChanged(EventArgs args)
        {
            // Raising the event goes through the base OnFirstDateChanged.
            OnFirstDateChanged(args);
        }

        internal override DateTime VisibleFirstDateTime
        {
            // The base class's view start maps directly onto FirstDateTime.
            get { return FirstDateTime; }
            set { FirstDateTime = value; }
        }

        internal override TimeSpan VisibleTimeSpan
        {
            get { return VisibleTime; }
            // The visible span follows from the width and cell size, so it cannot be assigned.
            set { throw new NotSupportedException(); }
        }

        /// <summary>Resource displayed as the first (first at the top).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FirstResource
        {
            // leftGrid keeps the value even while the left band is hidden; setFirstResource keeps
            // rightGrid equal to it.
            get { return leftGrid.FirstResource;}
            set { setFirstResource(value, true); }
        }

        void setFirstResource(int value, bool withScrollBars)
        {
            // Precondition: value is a visible row in [0, Resources.Visible.Count), so with no
            // visible resources every call throws. An unchanged value or a refused editor close
            // returns without effect. Otherwise both grids scroll, the scroll bars are rebuilt
            // when requested, and FirstResourceChanged is raised.
            if (value < 0 || value >= Resources.Visible.Count)
                throw new ArgumentOutOfRangeException("value");

            if (FirstResource == value)
                return;

            if (!CloseEditor(false))
                return;

            leftGrid.FirstResource = value;
            rightGrid.FirstResource = value;

            if (withScrollBars)
                initScrollBars();

            OnFirstResourceChanged(EventArgs.Empty);
        }

        /// <summary>An event raized after the FirstResource property change</summary>
        [Category("Property Changed")]
        [Description("An event raized after the FirstResource property change")]
        public event EventHandler FirstResourceChanged;

        /// <summary>Raises the <see cref="FirstResourceChanged"/> event.</summary>
        /// <param name="args"><see cref="FirstResourceChanged"/>.</param>
        protected virtual void OnFirstResourceChanged(EventArgs args)
        {
            if (FirstResourceChanged != null)
                FirstResourceChanged(this, args);
        }

        /// <summary>Returns width of a cell containing a single period.</summary>
        [DefaultValue(15)]
        [Category("Appearance")]
        [Description("Returns width of a cell containing a single period.")]
        public int CellWidth
        {
            get {return  cellWidth;}
            // The cell width decides how many cells fit and where everything is drawn, so the view
            // is resynced.
            set
            {
                if (cellWidth == value) 
                    return;
                cellWidth = value;
                Resync(true);
            }
        }

        /// <summary>Determines height of a row containing appointments' resource information.</summary>
        [DefaultValue(0)]
        [Category("Appearance")]
        [Description("Determines height of a row containing appointments' resource information.")]
        public int RowHeight
        {
            get { return rowHeight;}
            set
            {
                if (rowHeight == value)
                    return;

                rowHeight = value;
                // The height is copied to both grids so their rows line up with the appointment
                // rows.
                leftGrid.RowHeight = value;
                rightGrid.RowHeight = value;
                Resync(true);
            }
        }

        /// <summary>This property is obsolete. You should use DateLabelFormat property.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("You should use DateLabelFormat property")]
        public string DateFormat
        {
            get
            {
                // Returns DateLabelFormat without its composite wrapper, so "{0:dd MMM}" comes
                // back as "dd MMM"; a format not in that form is returned unchanged.
                if (dateLabelFormat == null)
                    return null;
                else if (dateLabelFormat.StartsWith("{0:") && dateLabelFormat.EndsWith("}"))
                    return dateLabelFormat.Substring(3, dateLabelFormat.Length - 4);
                else
                    return dateLabelFormat;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    value = null;

                // Wraps a plain format into a composite one, so "dd MMM" is stored as "{0:dd
                // MMM}". Empty input clears the format instead.
                if (value != null)
                    value = @"{0:" + value + @"}";

                if (value == dateLabelFormat)
                    return;

                dateLabelFormat = value;

                Invalidate();
            }
        }

        /// <summary>Format a date displayed in a control's header.</summary>
        [DefaultValue(null)]
        [Category("Appearance")]
        [Description("Format a date displayed in a control's header.")]
        [Localizable(true)]
        public string DateLabelFormat
        {
            get { return dateLabelFormat; }
            set
            {
                // Empty strings are stored as null so the default formats in dateToString and
                // dateWeekToString apply.
                if (string.IsNullOrEmpty(value))
                    value = null;

                if (value == dateLabelFormat)
                    return;

                dateLabelFormat = value;

                Invalidate();
            }
        }

        /// <summary>Font used to display a date in an upper part of a control.</summary>
        [DefaultValue(null)]
        [Category("Appearance")]
        [Description("Font used to display a date in an upper part of a control.")]
        public Font DateFont
        {
            get { return dateFont; }
            // labelHeight also reads this font, so a font of another height changes the header
            // height; the setter repaints.
            set
            {
                dateFont = value;
                Invalidate();
            }
        }

        /// <summary>Gets or sets the alignment of text in the appointment box.</summary>
        [DefaultValue(ContentAlignment.MiddleLeft)]
        [Category("Appearance")]
        [Description("Gets or sets the alignment of text in the appointment box.")]
        public ContentAlignment TextAlign
        {
            get { return textAlign; }
            set
            {
                if (textAlign == value)
                    return;

                textAlign = value;

                Invalidate();
            }
        }

        /// <summary>Gets or sets the way a header containing information on date and time is painted.</summary>
        [DefaultValue(ResourceSchedulerHeaderStyle.Ruler)]
        [Category("Appearance")]
        [Description("Gets or sets the way a header containing information on date and time is painted.")]
        public ResourceSchedulerHeaderStyle HeaderStyle
        {
            get { return headerStyle; }
            set
            {
                if (headerStyle == value)
                    return;

                headerStyle = value;

                // The header style chooses between the ruler and the cell table, so a resync and a
                // repaint follow.
                Resync(true);
                Invalidate();
            }
        }

        /// <summary>Gets or sets a way to paint an appointment on a control.</summary>
        [DefaultValue(AppointmentBoxStyle.BoxWithText)]
        [Category("Appearance")]
        [Description("Gets or sets a way to paint an appointment on a control.")]
        public AppointmentBoxStyle AppointmentBoxStyle
        {
            get { return appointmentStyle; }
            set
            {
                if (appointmentStyle == value)
                    return;

                appointmentStyle = value;

                Invalidate();
            }
        }

        /// <summary>Gets or sets a way to paint a line connecting two adjacent.</summary>
        [DefaultValue(ConnectorStyle.DashLine)]
        [Category("Appearance")]
        [Description("Gets or sets a way to paint a line connecting two adjacent.")]
        public ConnectorStyle ConnectorStyle
        {
            get { return connectorStyle; }
            set
            {
                if (connectorStyle == value)
                    return;

                connectorStyle = value;
                Invalidate();
            }
        }

        /// <summary>Determines a portion of an appointment rectangle to draw images in.</summary>
        [Category("Appearance")]
        [Description("Determines a portion of an appointment rectangle to draw images in.")]
        [DefaultValue(ImageHAlign.Left)]
        public ImageHAlign ImageAlign
        {
            get { return imageAlign; }
            set
            {
                imageAlign = value;
                Invalidate();
            }
        }
        /// <summary>A color of an hour bar</summary>
        [Category("Colors")]
        [Description("A color of an hour bar")]
        [DefaultValue(typeof(Color), "Control")]
        public Color DatesLabelColor
        {
            get { return datesLabelColor; }
            set
            {
                if (datesLabelColor == value)
                    return;

                // While the two gradient colours are equal, the second follows the first, so a
                // single assignment keeps the band one solid colour. Once they differ, the second
                // colour is kept.
                if (datesLabelColor == datesLabelColorSecond)
                    datesLabelColorSecond = value;

                datesLabelColor = value;

                Invalidate();
            }
        }

        /// <summary>Second color for an hour bar used for a linear gradient</summary>
        [Category("Colors")]
        [Description("Second color for an hour bar used for a linear gradient")]
        public Color DatesLabelColorSecond
        {
            get { return datesLabelColorSecond; }
            set
            {
                if (datesLabelColorSecond == value)
                    return;

                datesLabelColorSecond = value;

                Invalidate();
            }
        }

        /// <summary>
        /// The designer writes the second colour only when it differs from the first.
        /// </summary>
        public bool ShouldSerializeDatesLabelColorSecond()
        {
            return datesLabelColor != datesLabelColorSecond;
        }

        /// <summary>A color of an resource bar</summary>
        [Category("Colors")]
        [Description("A color of an resource bar")]
        [DefaultValue(typeof(Color), "Control")]
        public Color ResourcesLabelColor
        {
            // The colour lives in the grids: the left grid supplies the value, both grids receive
            // a new one, and the second colour follows while both are equal.
            get { return leftGrid.LabelColor; }
            set
            {
                if (leftGrid.BackColor == value)
                    return;

                if (ResourcesLabelColor == ResourcesLabelColorSecond)
                    ResourcesLabelColorSecond = value;

                leftGrid.LabelColor = value;
                rightGrid.LabelColor = value;
            }
        }

        /// <summary>Second color for an resources bar used for a linear gradient</summary>
        [Category("Colors")]
        [Description("Second color for an resources bar used for a linear gradient")]
        public Color ResourcesLabelColorSecond
        {
            get { return leftGrid.LabelColorSecond; }
            set
            {
                if (ResourcesLabelColorSecond == value)
                    return;

                leftGrid.LabelColorSecond = value;
                rightGrid.LabelColorSecond = value;
            }
        }

        /// <summary>
        /// Serialising the second colour follows the left grid's own rule.
        /// </summary>
        public bool ShouldSerializeResourcesLabelColorSecond()
        {
            return leftGrid.ShouldSerializeLabelColorSecond();
        }

        /// <summary>Selected resource's color.</summary>
        [Category("Colors")]
        [Description("Selected resource's color.")]
        [DefaultValue(typeof(Color), "Highlight")]
        public Color SelectedResourceColor
        {
            get { return selectedResourceColor;}
            set
            {
                if (selectedResourceColor == value)
                    return;

                selectedResourceColor = value;
                // Both grids receive the colour for their selected row.
                leftGrid.SelectedColor = value;
                rightGrid.SelectedColor = value;
                Invalidate();
            }
        }

        /// <summary>Displays week numbers in a header.</summary>
        [DefaultValue(FirstDayOfWeek.Hidden)]
        [Category("Appearance")]
        [Description("Displays week numbers in a header.")]
        [Localizable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public override FirstDayOfWeek ShowWeekNumbers
        {
            // Re-declares the base property with designer attributes of its own; the value is
            // stored in the base class.
            get { return base.ShowWeekNumbers; }
            set { base.ShowWeekNumbers = value; }
        }

        /// <summary>A format of a week number displayed on a calendar.</summary>
        [DefaultValue("{0}")]
        [Category("Appearance")]
        [Description("A format of a week number displayed on a calendar.")]
        [Localizable(true)]
        public override string WeekFormat
        {
            // Pass-through to the base value. The header painters format the week number as this
            // format's only argument.
            get
            {
                return base.WeekFormat;
            }
            set
            {
                base.WeekFormat = value;
            }
        }

        /// <summary>Determines a method to calculate a day of week number.</summary>
        [DefaultValue(CalendarWeekRule.FirstDay)]
        [Category("Appearance")]
        [Description("Determines a method to calculate a day of week number.")]
        [Localizable(true)]
        public CalendarWeekRule WeekRule
        {
            get
            {
                return weekRule;
            }
            set
            {
                if (weekRule == value)
                    return;

                weekRule = value;
                // The week rule changes week numbers and therefore the positions of week lines and
                // labels, hence the resync.
                Resync(true);

                Invalidate();
            }
        }

        protected virtual int GetWeekNumber(DateTime dt)
        {
            DayOfWeek firstDayInWeek;
            CalendarWeekRule weekRule;
            // FirstSunday and FirstMonday fix the first day of the week and use WeekRule; any
            // other setting takes both the first day and the rule from the current culture.
            switch (ShowWeekNumbers)
            {
                case FirstDayOfWeek.FirstSunday:
                    firstDayInWeek = DayOfWeek.Sunday;
                    weekRule = WeekRule;
                    break;
                case FirstDayOfWeek.FirstMonday:
                    firstDayInWeek = DayOfWeek.Monday;
                    weekRule = WeekRule;
                    break;
                default:
                    firstDayInWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    weekRule = CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule;
                    break;
            }
            // The number comes from the current culture's calendar. With
            // CalendarWeekRule.FirstDay, week 1 is the week holding the first day of the year.
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(dt, weekRule, firstDayInWeek);
        }
        #endregion

        #region Measurements

        internal const int markHeight = 7;
        /// <summary>
        /// Height in pixels of the week-number row in the header. The same value also serves as a
        /// cell-width threshold and as the minute and second step in getDateInfo.
        /// </summary>
        const int weekHeight = 15;

        /// <summary>
        /// Zero means labelHeight computes the header height automatically.
        /// </summary>
        int topLabelHeight;

        /// <summary>This property is obsolete. It determines height of a calendar's created component's header. If this property is set to 0 the height of the header is calculated automatically basing on settings of a control.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TopLabelHeight
        {
            get { return topLabelHeight; }
            set
            {
                topLabelHeight = value;
                Resync(true);
            }
        }

        int labelHeight
        {
            get
            {
                // A non-zero TopLabelHeight wins. Otherwise the height is a 32 px band plus the
                // date text row (17 px without DateFont, or the font height plus 5 with it), plus
                // 15 px when week numbers are shown. Without DateFont and with week numbers that
                // is 32 + 17 + 15 = 64.
                if (TopLabelHeight != 0)
                    return TopLabelHeight;

                int h = 4 + 20 + 8; //Band
                if (DateFont == null)
                    h += 17;
                else
                    h += DateFont.Height + 5;

                if (isWeekNumbers)
                    h += weekHeight;

                return h;
            }
        }

        /// <summary>This enum represents a region of a rectangle within a control.</summary>
        public enum Regions
        {
            /// <summary>DatesLabel region represents a top band containing dates.</summary>
            DatesLabel,

            /// <summary>ResourcesLabel region represents a left band containing resources.</summary>
            ResourcesLabel,

            /// <summary>
            /// Right-hand band holding rightGrid, just left of the vertical scroll bar.
            /// </summary>
            RightResourcesLabel,

            /// <summary>Workspace region represents a rectangle containing a region with appointments.</summary>
            Workspace
        }


        /// <summary>This method has been introduced to simplify calculations of all the rectangles.</summary>
        /// <param name="region">A region to calculate.</param>
        /// <returns>Returns calculated rectangle for a specified region.</returns>
        public Rectangle GetRegionRectangle(Regions region)
        {
            // All four regions use the header height as their top edge or their height. The side
            // bands and the workspace stop one horizontal scroll bar height above the bottom, and
            // the header and the right band stop left of the vertical scroll bar. With
            // InternalWidth 500, bands of 100 and 0, and a 17 px vertical bar, the workspace is
            // 383 px wide starting at x 100.
            switch (region)
            {
                case Regions.DatesLabel:
                    return new Rectangle(Point.Empty, new Size(InternalWidth - VerticalScrollBarWidth, labelHeight));
                case Regions.ResourcesLabel:
                    return new Rectangle(new Point(0, labelHeight), new Size(LeftResourceWidth, InternalHeight - HorizontalScrollBarHeight - labelHeight));
                case Regions.RightResourcesLabel:
                    return new Rectangle(new Point(InternalWidth - RightResourceWidth - VerticalScrollBarWidth, labelHeight), new Size(RightResourceWidth, InternalHeight - HorizontalScrollBarHeight - labelHeight));
                case Regions.Workspace:
                    // Sizes are clamped at zero, so a control smaller than its bands gets an empty
                    // workspace instead of a negative size.
                    Size sz = new Size
                        (
                        Math.Max(InternalWidth - LeftResourceWidth - RightResourceWidth - VerticalScrollBarWidth, 0),
                        Math.Max(InternalHeight - labelHeight - HorizontalScrollBarHeight, 0)
                        );
                    return new Rectangle(new Point(LeftResourceWidth, labelHeight), sz);
                default:
                    // Any other enum value throws.
                    throw new ArgumentUnexpectedValueException("region");
            }
        }

        int getCellCount(bool checkMax)
        {
            // Number of columns to draw: the workspace width divided by cellWidth, rounded up so a
            // partly visible last cell counts. A 383 px workspace with 15 px cells holds 25 full
            // cells plus 8 px, giving 26.
            int innerWidth = GetRegionRectangle(Regions.Workspace).Width;
            int cellCount = innerWidth / cellWidth;
            if ((innerWidth % cellWidth) != 0)
                cellCount++;

            if (!checkMax)
                return cellCount;

            // With checkMax, the count is also capped at one more than the number of cells from
            // FirstDateTime to MaxDate as CalendarTools.Div reports it. A ratio of 10 allows at
            // most 11 cells.
            double maxCellCount = CalendarTools.Div(MaxDate - FirstDateTime, CellTimeSpan, true) + 1;
            return Math.Min((int)maxCellCount, cellCount);
        }

        public Rectangle GetResourceRectangle(int index)
        {
            return GetResourceRectangle(index, true);
        }

        public Rectangle GetResourceRectangle(int index, bool limited)
        {
            // Takes a position in the full Resources collection and returns a row rectangle
            // spanning the whole control width.
            if (index < 0 || index >= Resources.Count)
                throw new ArgumentOutOfRangeException("index");

            // Converts the position to a visible row and then to an offset from the top row.
            // Without limiting, a row above FirstResource gets a negative y.
            index = Resources.GetVisibleIndex(index);

            if (limited && index < FirstResource)
                return Rectangle.Empty;

            index -= FirstResource;

            int h = resourceHeight;
            // Rows start under the header: with a 49 px header, 20 px rows and FirstResource 3,
            // the resource at visible row 5 starts at y 89.
            int y = index * resourceHeight + labelHeight;

            // A limited call returns an empty rectangle for a row starting at or below the bottom
            // of the control.
            if (limited && y >= InternalHeight)
                return Rectangle.Empty;

            // One pixel shorter than resourceHeight. paintWorkspace draws the row separator along
            // this rectangle's Bottom.
            return new Rectangle(0, y, InternalWidth, h - 1);
        }

        int resourceHeight
        {
            get
            {
                // With RowHeight 0, a row is the font height plus 7 px, for example 20 px for a 13
                // px font.
                if (RowHeight == 0)
                    return (int)Font.GetHeight() + 7;
                return RowHeight;
            }
        }

        /// <summary>Returns a number of possible different resources visible at one page.</summary>
        [Browsable(false)]
        public int VisibleResources
        {
            get
            {
                // Counts the full rows plus one for a partly visible row: a 100 px band with 20 px
                // rows gives 6, though only 5 fit completely.
                int visible = GetRegionRectangle(Regions.ResourcesLabel).Height / resourceHeight + 1;
                return Math.Max(visible, 0);
            }
        }

        /// <summary>A time interval between <see cref="FirstDateTime"/> and the earliest value of end dates of appointments visible at one page.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeSpan VisibleTime
        {
            get
            {
                // Includes the partly visible last cell and stops at MaxDate through
                // getCellCount(true).
                return CellTimeSpan.Mul(getCellCount(true));
            }
        }

        /// <summary>Returns horizontal offset given date and time is "drawn" relatevily to a workspace. If lines are drawn between cells not in them resulting value should be tuncated.</summary>
        /// <param name="dt">Date and time to express as horizontal position.</param>
        /// <returns>Integer value translating intrinsic date and time to an integer.</returns>
        /// <seealso cref="GetDateTimeLeftPoint(DateTime)"/>
        public int GetDateTimeLeftPoint(DateTime dt, bool truncated)
        {
            // Pixel x of a date: the offset from FirstDateTime in cells (from CalendarTools.Div)
            // times cellWidth, cast to int and shifted right by the left band. A ratio of 2.5 with
            // 15 px cells and a 100 px band gives 100 + 37 = 137. Dates before FirstDateTime land
            // left of the workspace.
            TimeSpan span = dt - FirstDateTime;

            double res;
            if (truncated)
                res = CalendarTools.Div(span, CellTimeSpan, true) * cellWidth;
            else
                res = CalendarTools.Div(span, CellTimeSpan, true) * cellWidth;

            return LeftResourceWidth + (int)res;
        }

        /// <summary>Returns horizontal offset given date and time is "drawn" relatevily to a workspace. If lines are drawn between cells not in them resulting value should be tuncated.</summary>
        /// <param name="dt">Date and time to express as horizontal position.</param>
        /// <returns>Integer value translating intrinsic date and time to an integer.</returns>
        /// <seealso cref="GetDateTimeLeftPoint(DateTime, bool)"/>
        public int GetDateTimeLeftPoint(DateTime dt)
        {
            // Untruncated form.
            return GetDateTimeLeftPoint(dt, false);
        }


        /// <summary>
        /// Shrinks an appointment box vertically by style. BoxWithText keeps the full row,
        /// ThinnerBoxWithText loses 2 px at the top and bottom, and every other style keeps the
        /// middle half of the row. With 20 px rows, the last case moves the top down 5 px and
        /// removes 10 px of height.
        /// </summary>
        void smallerAppointment(ref Rectangle rt)
        {
            if (AppointmentBoxStyle == AppointmentBoxStyle.BoxWithText)
                return;
            if (AppointmentBoxStyle == AppointmentBoxStyle.ThinnerBoxWithText)
            {
                rt.Y += 2;
                rt.Height -= 4;
            }
            else
            {
                int w = resourceHeight / 4;
                rt.Y += w;
                rt.Height -= 2 * w;
            }
        }

        /// <inheritdoc/>
        public Rectangle GetAppointmentRectangle(Appointment ap)
        {
            return GetAppointmentRectangle(ap, true);
        }

        /// <inheritdoc/>
        public Rectangle GetAppointmentRectangle(Appointment ap, bool limited)
        {
            if (ap == null)
                throw new ArgumentNullException("ap");

            // An appointment with an invalid or hidden resource has no rectangle.
            if (ap.ResourceIndex < 0 || ap.ResourceIndex >= Resources.Count || ap.VisibleResourceIndex < 0)
                return Rectangle.Empty;

            // part first holds the workspace and is later reused for the row rectangle.
            Rectangle part = GetRegionRectangle(Regions.Workspace);

            int x1 = GetDateTimeLeftPoint(ap.dateStart);
            int x2 = GetDateTimeLeftPoint(ap.dateStop);
            // A limited rectangle is empty when the appointment lies wholly left or right of the
            // workspace, and is otherwise clipped to it.
            if (limited)
            {
                if (x2 < part.Left || x1 > part.Right)
                    return Rectangle.Empty;

                x1 = Math.Max(x1, part.Left);
                x2 = Math.Min(x2, part.Right);
            }

            // Very short appointments still get a 4 px box so they stay visible and clickable: a
            // start at 137 and a stop at 139 become 137 to 141.
            if (x1 + 4 > x2)
                x2 = x1 + 4;

            // Coordinates are kept within ±10000, so far-off dates in unlimited rectangles still
            // give bounded sizes for drawing.
            if (x1 < -10000)
                x1 = -10000;

            if (x2 < -10000)
                x2 = -10000;

            if (x1 > 10000)
                x1 = 10000;

            if (x2 > 10000)
                x2 = 10000;

            // Takes the row's top and height. For a limited call on a row outside the view this is
            // Rectangle.Empty, and after the height reductions the result has a negative height,
            // which DrawAppointment treats as nothing to draw.
            part = GetResourceRectangle(ap.ResourceIndex, limited);
            part.X = x1;
            part.Width = x2 - x1;
            // Removes one pixel more than GetResourceRectangle already removed from the row
            // height.
            part.Height -= 1;

            smallerAppointment(ref part);

            return part;
        }

        /// <inheritdoc/>
        public override IEnumerable<Rectangle> GetAppointmentRectangles(Appointment ap, bool onlyTextRegion)
        {
            // Yields exactly one rectangle: the whole box or its text area.
            if (!onlyTextRegion)
                yield return GetAppointmentRectangle(ap);
            else
                yield return GetAppointmentTextRectangle(ap);
        }

        /// <summary>
        /// Fixed text inset for each terminator shape, used when drawing rather than editing.
        /// </summary>
        static int getTerminatorMargin(AppTerminator term)
        {
            switch (term)
            {
                case AppTerminator.Arrow:
                    return 4;
                case AppTerminator.TopArrow:
                case AppTerminator.BottomArrow:
                    return 6;
                case AppTerminator.Round:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <inheritdoc/>
        public override Rectangle GetAppointmentTextRectangle(Appointment ap)
        {
            return getAppointmentTextRectangle(ap, true, true);
        }

        /// <summary>
        /// Text area inside an appointment box. With eip, which GetAppointmentTextRectangle uses,
        /// each non-standard terminator is inset by half a cell; otherwise getTerminatorMargin
        /// gives a fixed inset. With 15 px cells, an Arrow start gives 7 px in the first case and 4
        /// px in the second.
        /// </summary>
        Rectangle getAppointmentTextRectangle(Appointment ap, bool eip, bool limited)
        {
            Rectangle rt = GetAppointmentRectangle(ap, limited);

            int tm1, tm2;

            if (eip)
            {
                tm1 = ap.BeginTerminator == AppTerminator.Standard ? 0 : CellWidth / 2;
                tm2 = ap.EndTerminator == AppTerminator.Standard ? 0 : CellWidth / 2;
            }
            else
            {
                tm1 = getTerminatorMargin(ap.BeginTerminator);
                tm2 = getTerminatorMargin(ap.EndTerminator);
            }

            // When limited, the text starts no further left than the edge of the left band.
            if (rt.X < LeftResourceWidth && limited)
            {
                int w = LeftResourceWidth - rt.X;
                rt.X += w;
                rt.Width -= w;
            }

            // One extra pixel on the left and the top keeps the text off the frame.
            rt.X += tm1 + 1;
            rt.Width -= tm1 + 1;
            rt.Width -= tm2;

            rt.Y += 1;
            rt.Height -= 1;

            return rt;
        }

        /// <summary>
        /// Point for placing a context menu: the middle of the cell at dt, at half height of the
        /// resource's row, and never left of the workspace.
        /// </summary>
        internal override Point GetMenuPoint(DateTime dt, int res)
        {
            // A resource position at or past the end of Resources gives Point.Empty.
            if (res >= Resources.Count)
                return Point.Empty;

            int x = GetDateTimeLeftPoint(dt, true) + CellWidth / 2;
            if (x < LeftResourceWidth)
                x = LeftResourceWidth;

            return new Point(x, GetResourceRectangle(res).Y + resourceHeight / 2);
        }

        #endregion

        #region Hit Test

        /// <summary>Hit tests at a given point.</summary>
        /// <param name="pt">Coordinate to test.</param>
        /// <returns>Returns a region of a <b>pt</b> point related to a control.</returns>
        public Regions HitTest(Point pt)
        {
            // The header is tested first, then the left band.
            if (GetRegionRectangle(Regions.DatesLabel).Contains(pt))
                return Regions.DatesLabel;
            if (GetRegionRectangle(Regions.ResourcesLabel).Contains(pt))
                return Regions.ResourcesLabel;

            // Any other point, including the right band and the scroll bar strips, is reported as
            // Workspace.
            return Regions.Workspace;
        }

        /// <summary>Hit tests a date and time value at a given point.</summary>
        /// <param name="pt">Coordinate to test.</param>
        /// <returns>Returns an intrinsic value of date at a given point.</returns>
        public override DateTime HitDateTimeTest(Point pt)
        {
            // Points left or right of the workspace give DateTime.MinValue, which callers treat as
            // no date.
            Rectangle rt = GetRegionRectangle(Regions.Workspace);
            if (pt.X < rt.Left || pt.X >= rt.Right)
                return DateTime.MinValue;

            int x = pt.X - rt.Left;
            // Integer division picks the cell, and the result is that cell's start: x 37 with 15
            // px cells is cell 2, so FirstDateTime plus two cell spans.
            return FirstDateTime + CellTimeSpan.Mul(x / CellWidth);
        }

        /// <summary>Hit tests a resource's index value of date at a given point.</summary>
        /// <param name="pt">Coordinate to test.</param>
        /// <returns>Returns an index of a resource at a given point.</returns>
        /// <returns>If the <b>pt</b> is over the label area returns -1. If the point is outside the control's dates region returns <see cref="BaseCalendar.Resources"/> count value.</returns>
        public override int HitResourceTest(Point pt)
        {
            // Only y is tested. Integer division truncates toward zero, so with a 49 px header, 20
            // px rows and FirstResource 0, y 95 gives row 2, and a point less than one row height
            // above the rows still maps to the top row.
            int y = pt.Y - labelHeight;

            int idx = y / resourceHeight + FirstResource;
            if (idx < 0)
                return -1;
            // Below the last row the visible count is returned as a sentinel, and -1 only when the
            // computed row lies before the first resource. A valid row is translated into its
            // position in Resources.
            if (idx >= Resources.Visible.Count)
                return Resources.Visible.Count;

            return Resources.Visible[idx].Index;
        }

        /// <summary>Hit tests an appointment at a given point.</summary>
        /// <param name="pt">Coordinate to test.</param>
        /// <returns>Returns an appointment containing a pt or null if none is found.</returns>
        public override Appointment HitAppointmentTest(Point pt)
        {
            // Selected appointments are searched first so they win where boxes overlap; within
            // each pass the order follows CurrentApps.
            foreach (Appointment ap in CurrentApps)
                if (ap.Selected && GetAppointmentRectangle(ap).Contains(pt))
                    return ap;

            foreach (Appointment ap in CurrentApps)
                if (!ap.Selected && GetAppointmentRectangle(ap).Contains(pt))
                    return ap;

            return null;
        }

        internal override AppRegion HitAppointmentRegion(Appointment ap, Point pt)
        {
            // Splits a box into 3 px resize margins at each end and the body between them. In a
            // box 6 px wide or less, the end margin is tested first and takes most of it.
            Rectangle rt = GetAppointmentRectangle(ap);
            if (!rt.Contains(pt))
                return AppRegion.None;
            else
                if (pt.X >= rt.Right - 3)
                    return AppRegion.EndMargin;
                else
                    if (pt.X <= rt.Left + 3)
                        return AppRegion.BeginMargin;
                    else
                        return AppRegion.Content;
        }

        #endregion

        #region Paint

        /// <summary>
        /// Granularity of the large date labels at the top of the header.
        /// </summary>
        enum HeaderRes
        {
            Day,
            Month,
            Year
        }

        /// <summary>
        /// True for a cell that starts a new day (Day) or a new month (Month). Year labels are
        /// drawn by separate loops, so Year gives false.
        /// </summary>
        static bool isHeaderRes(HeaderRes hr, DateTime dt)
        {
            switch (hr)
            {
                case HeaderRes.Day:
                    return dt.TimeOfDay == TimeSpan.Zero;
                case HeaderRes.Month:
                    return dt.Day == 1 && dt.TimeOfDay == TimeSpan.Zero;
            }
            return false;
        }

        /// <summary>
        /// Resolutions numerically below Twelve label years, those above Six label days, and the
        /// rest from Twelve through Six label months.
        /// </summary>
        HeaderRes getHeaderRes()
        {
            if ((int)HoursResolution < (int)HoursResolutions.Twelve)
                return HeaderRes.Year;
            if ((int)HoursResolution > (int)HoursResolutions.Six)
                return HeaderRes.Day;
            return HeaderRes.Month;
        }

        string dateToString(HeaderRes hr, DateTime dt)
        {
            // Day and Month use DateLabelFormat when it is set, otherwise the long-date and
            // year-month standard formats. Year always shows a four-digit year. An invalid user
            // format is caught and replaced by the resource text for invalid formats.
            string format = DateLabelFormat;
            switch (hr)
            {
                case HeaderRes.Day:
                    if (format == null)
                        format = @"{0:D}";
                    break;
                case HeaderRes.Month:
                    if (format == null)
                        format = @"{0:y}";
                    break;

                default:
                    format = "{0:yyyy}";
                    break;
            }

            try
            {
                return string.Format(CultureInfo.CurrentCulture, format, dt);
            }
            catch (FormatException)
            {
                return PrivoTra.Properties.Resources.StrInvalidFormat;
            }
        }

        string dateWeekToString(DateTime dt, DateTime dtTo)
        {
            string format = DateLabelFormat;
            // Label for week and two-week ticks. The format receives the first and last day of the
            // period as arguments 0 and 1; the default shows only the first, as a day and an
            // abbreviated month.
            if (format == null)
                format = @"{0:d MMM}";

            try
            {
                return string.Format(CultureInfo.CurrentCulture, format, dt, dtTo);
            }
            catch (FormatException)
            {
                return PrivoTra.Properties.Resources.StrInvalidFormat;
            }
        }

        /// <summary>
        /// Paints the ruler-style header. Each cell gets one tick whose height and label come from
        /// getDateInfo. Day or month starts get full-height lines with large labels, and Year mode
        /// adds year lines. A leading label names the period at the left edge. Last comes a 7 px
        /// strip marking selected appointments and the selected time range.
        /// </summary>
        void paintDatesLabelRuler(Graphics g)
        {
            Rectangle rt = GetRegionRectangle(Regions.DatesLabel);
            // The bottom 7 px are kept for the selection strip painted at the end.
            rt.Height -= 7;

            if (rt.Width <= 0)
                return;

            using (Font dateFont = new Font("Arial", 9))
            using (Font dateFont2 = new Font("Arial", 11))
            using (Font smallFont = new Font("Arial", 7))
            using (Brush textBrush = new SolidBrush(ForeColor))
            using (Brush bandBrush = new SolidBrush(SystemColors.Window))
            using (Pen drawPen = new Pen(LineColor, 1))
            using (Pen dkPen = new Pen(ControlPaint.Dark(DatesLabelColorSecond), 1))
            {
                // A local DateFont hides the property for the rest of the method and falls back to
                // Arial 11.
                Font DateFont = this.DateFont == null ? dateFont2 : this.DateFont;

                // Backgrounds are painted only when paintBack is set; lines and text are drawn
                // either way.
                if (paintBack)
                    CalendarTools.FillRectangle(g, rt, DatesLabelColor, DatesLabelColorSecond, true);
                HeaderRes hr = getHeaderRes();

                // The today marker is a 10 px gradient ending at the current time's x and fading
                // in from transparent, drawn only while now lies inside the visible span.
                if (TodayMarkerVisible)
                {
                    DateTime td = DateTime.Now;
                    DateTime start = FirstDateTime;
                    if (start <= td && td <= start.Add(VisibleTime))
                    {
                        int x = GetDateTimeLeftPoint(DateTime.Now, false);
                        CalendarTools.FillRectangle(g,
                            new Rectangle(x - 10, rt.Bottom - resHeaderHeight, 10, resHeaderHeight),
                            Color.FromArgb(0, TodayMarkerColor),
                            TodayMarkerColor, false);
                    }
                }

                // AM/PM markers apply only when the header labels days.
                bool ampm = AMPM && hr == HeaderRes.Day;
                TimeSpan cellTimeSpan = CellTimeSpan;
                DateTime dt = FirstDateTime;
                int x1 = LeftResourceWidth;

                // x of the first large label drawn; it stays Int32.MaxValue until one is drawn and
                // later places the leading label.
                int lblRight = Int32.MaxValue;

                bool firstCellForAMPM = true;
                int cellCount = getCellCount(true);
                for (int i = 0; i < cellCount; i++)
                {
                    string dkLbl;
                    bool dkLine;

                    bool week;
                    // getDateInfo returns true where an AM/PM marker belongs. The marker is drawn
                    // 14 px right of the tick and shortened to one letter in cells narrower than
                    // 15 px.
                    if (getDateInfo(dt, ampm, ref firstCellForAMPM, out dkLine, out dkLbl, out week))
                    {
                        string l = CalendarTools.GetAMPM(dt.Hour < 12);
                        if (CellWidth < weekHeight && l.Length > 1)
                            l = l.Substring(0, 1);
                        g.DrawString(l, smallFont, textBrush, x1 + 14, rt.Height - resHeaderHeight - 3);
                    }

                    // Plain ticks are 8 px tall; labelled ones reach resHeaderHeight.
                    int h = 8;
                    if (dkLbl != null)
                    {
                        g.DrawString(dkLbl, dateFont, textBrush, x1, rt.Height - resHeaderHeight - 2);
                        h = resHeaderHeight;
                        // An empty label gives a tall tick without text. A non-empty one on a day
                        // or month boundary also gets a full-height line and the large date label.
                        if (dkLbl.Length > 0 && isHeaderRes(hr, dt))
                        {
                            g.DrawLine(dkPen, x1, 5, x1, rt.Height - 5);
                            g.DrawString(dateToString(hr, dt), DateFont, textBrush, x1, 5);
                            if (lblRight == Int32.MaxValue)
                                lblRight = x1;
                        }
                    }

                    // Week starts get a double line from y 21 to the band bottom, with the week
                    // number beside it.
                    if (week)
                    {
                        const int wTop = 21;

                        g.DrawLine(dkPen, x1, wTop, x1, rt.Bottom);
                        g.DrawLine(dkPen, x1 - 1, wTop, x1 - 1, rt.Bottom);
                        int w = GetWeekNumber(dt);
                        string wt;
                        try
                        {
                            wt = string.Format(CultureInfo.CurrentCulture, WeekFormat, w);
                        }
                        catch (FormatException)
                        {
                            wt = PrivoTra.Properties.Resources.StrInvalidFormat;
                        }
                        g.DrawString(wt, dateFont, textBrush, x1, wTop);
                    }
                    else
                    {
                        // Other ticks are single lines, doubled one pixel to the left for bold
                        // lines.
                        g.DrawLine(dkPen, x1, rt.Bottom - h, x1, rt.Bottom);
                        if (dkLine)
                            g.DrawLine(dkPen, x1 - 1, rt.Bottom - h, x1 - 1, rt.Bottom);
                    }

                    dt += cellTimeSpan;
                    x1 += cellWidth;
                }

                // Year mode draws a line and a year label at each first day of a year, starting
                // from FirstDateTime's year, skipping positions left of the workspace and stopping
                // past the right edge.
                if (hr == HeaderRes.Year)
                {
                    dt = new DateTime(FirstDateTime.Year, 1, 1);
                    while (true)
                    {
                        x1 = GetDateTimeLeftPoint(dt, false);

                        if (x1 > rt.Right)
                            break;

                        if (x1 >= rt.Left + LeftResourceWidth)
                        {
                            g.DrawLine(dkPen, x1, 5, x1, rt.Height);
                            g.DrawString(dateToString(hr, dt), DateFont, textBrush, x1, 5);
                            if (lblRight == Int32.MaxValue)
                                lblRight = x1;
                        }
                        dt = new DateTime(dt.Year + 1, 1, 1);
                    }
                }

                // Names the period under the left edge. The label starts at the workspace edge, or
                // further left if that is needed to end at the first boundary label. With a 100 px
                // band, a boundary at 160 and a 120 px label, it starts at x 40; with no boundary
                // in view it starts at 100.
                if (lblRight > LeftResourceWidth)
                {
                    string s = dateToString(hr, FirstDateTime);
                    float wd = g.MeasureString(s, DateFont).Width;
                    float ss = lblRight - wd;
                    if (ss > LeftResourceWidth)
                        ss = LeftResourceWidth;
                    g.DrawString(s, DateFont, textBrush, ss, 5);
                }


                // Moves rt down to the 7 px strip under the ticks.
                rt.Y = rt.Bottom;
                rt.Height = 7;

                if (paintBack)
                {
                    g.FillRectangle(bandBrush, rt);

                    // Each selected appointment marks its span in its busy colour, or in
                    // SelectedColor when it has none.
                    foreach (Appointment ap in CurrentApps)
                        if (ap.Selected)
                        {
                            int x2 = GetDateTimeLeftPoint(ap.dateStart, false);
                            int x3 = GetDateTimeLeftPoint(ap.dateStop, false);
                            using (Brush brush = new SolidBrush(ap.BusyColor == Color.Empty ? SelectedColor : ap.BusyColor))
                                g.FillRectangle(brush, x2, rt.Top, x3 - x2 + 1, rt.Height);
                        }

                    // A non-empty time selection is marked on top.
                    if (SelectedDateBegin < SelectedDateEnd)
                    {
                        int x2 = GetDateTimeLeftPoint(SelectedDateBegin, false);
                        int x3 = GetDateTimeLeftPoint(SelectedDateEnd, false);
                        using (Brush brush = new SolidBrush(SelectedColor))
                            g.FillRectangle(brush, x2, rt.Top, x3 - x2 + 1, rt.Height);
                    }
                }

                g.DrawLine(drawPen, rt.Left, rt.Top, rt.Right, rt.Top);
                g.DrawLine(drawPen, rt.Left, rt.Bottom - 1, rt.Right, rt.Bottom - 1);
            }
        }

        /// <summary>
        /// Classifies one cell for the ruler header and for the workspace grid lines. lbl is null
        /// for no label, empty for a tall tick without text, or the text itself; boldLine asks for
        /// a doubled line; week marks a week start. The return value says whether an AM/PM marker
        /// belongs on this cell.
        /// </summary>
        bool getDateInfo(DateTime dt, bool ampm, ref bool first, out bool boldLine, out string lbl, out bool week)
        {
            // In AM/PM mode hours run from 1 to 12: 0 becomes 12, and 13 becomes 1.
            int iDate = dt.Hour;
            if (ampm)
            {
                if (iDate == 0)
                    iDate = 12;
                else if (iDate > 12)
                    iDate -= 12;
            }

            // The week's first day is Sunday for FirstSunday and Monday for every other setting,
            // by casting 0 or 1 to DayOfWeek.
            DayOfWeek dw = (DayOfWeek)(ShowWeekNumbers == FirstDayOfWeek.FirstSunday ? 0 : 1);

            boldLine = false;
            lbl = null;
            // A week starts at midnight on that day, and only while week numbers are shown; the
            // week resolutions below override this.
            if (!isWeekNumbers)
                week = false;
            else
                week = dt.TimeOfDay == TimeSpan.Zero && dt.DayOfWeek == dw;

            switch (HoursResolution)
            {
                // Two-week cells are bold when the week number ends in 0 or 1 (10, 11, 20, 21 and
                // so on). Bold ones below week 50 get a label spanning 14 days, and bold cells
                // count as week starts.
                case HoursResolutions.TwoWeeks:
                    int w = GetWeekNumber(dt);
                    boldLine = (w % 10 == 0) || (w - 1) % 10 == 0;
                    if (w < 50 && boldLine)
                        lbl = dateWeekToString(dt, dt.AddDays(13));
                    week = boldLine;
                    break;
                // Week cells are bold for week 1 and for multiples of 5; bold ones below week 50
                // get a 7-day range label.
                case HoursResolutions.Week:
                    int w1 = GetWeekNumber(dt);
                    boldLine = w1 == 1 || w1 % 5 == 0;
                    if (w1 < 50 && boldLine)
                        lbl = dateWeekToString(dt, dt.AddDays(6));
                    week = boldLine;
                    break;
                case HoursResolutions.OneDay:
                    // Odd days are labelled unless the next day is in another month, so the 31st,
                    // or a 29th that ends its month, stays unlabelled. The first day of the week
                    // is bold.
                    if (dt.Day % 2 == 1 && dt.AddDays(1).Month == dt.Month)
                        lbl = dt.Day.ToString(CultureInfo.CurrentCulture);
                    boldLine = dt.DayOfWeek == dw;

                    break;
                case HoursResolutions.Twelve:
                    // Twelve-hour cells get the day number only at midnight.
                    if (dt.TimeOfDay == TimeSpan.Zero)
                    {
                        lbl = dt.Day.ToString(CultureInfo.CurrentCulture);
                        boldLine = dt.DayOfWeek == dw;
                    }
                    break;
                case HoursResolutions.Six:
                case HoursResolutions.Four:
                    // Six- and four-hour cells are labelled where the hour, in 12-hour form in
                    // AM/PM mode, is a multiple of 12; those on a whole hour are bold.
                    if (iDate % 12 == 0)
                        lbl = iDate.ToString(CultureInfo.CurrentCulture);
                    boldLine = iDate % 12 == 0 && dt.Minute == 0;
                    break;
                case HoursResolutions.Three:
                case HoursResolutions.Two:
                    // Three- and two-hour cells use multiples of 6 instead.
                    if (iDate % 6 == 0)
                        lbl = iDate.ToString(CultureInfo.CurrentCulture);
                    boldLine = iDate % 6 == 0 && dt.Minute == 0;
                    break;
                case HoursResolutions.One:
                    // One-hour labels thin out as cells narrow: every hour from 25 px, every
                    // second hour from 10 px, every third from 6 px and every sixth from 4 px.
                    // Below that, every third hour gets a blank label, so only tall ticks remain.
                    if (cellWidth >= 25)
                        lbl = iDate.ToString(CultureInfo.CurrentCulture);
                    else
                        if (cellWidth >= 10)
                        {
                            if (iDate % 2 == 0)
                                lbl = iDate.ToString(CultureInfo.CurrentCulture);
                        }
                        else if (cellWidth >= 6)
                        {
                            if (iDate % 3 == 0)
                                lbl = iDate.ToString(CultureInfo.CurrentCulture);
                        }
                        else if (cellWidth >= 4)
                        {
                            if (iDate % 6 == 0)
                                lbl = iDate.ToString(CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            if (iDate % 3 == 0)
                                lbl = " ";
                        }
                    boldLine = iDate % 12 == 0 && dt.Minute == 0;
                    break;
                case HoursResolutions.Half:
                    // Half-hour cells label each whole hour and are bold every third hour.
                    if (dt.Minute == 0)
                        lbl = iDate.ToString(CultureInfo.CurrentCulture);
                    boldLine = iDate % 3 == 0 && dt.Minute == 0;
                    break;
                case HoursResolutions.TwentyMinutes:
                case HoursResolutions.Quart:
                case HoursResolutions.TenMinutes:
                case HoursResolutions.SixMinutes:
                case HoursResolutions.FiveMinutes:
                    // Sub-hour resolutions label each whole hour in bold and give the half hour an
                    // empty label, which draws a taller tick.
                    if (dt.Minute == 0)
                    {
                        lbl = iDate.ToString(CultureInfo.CurrentCulture);
                        boldLine = true;
                    }
                    else
                        if (dt.Minute == 30)
                            lbl = "";
                    break;
                case HoursResolutions.Minute:
                    // Minute cells use weekHeight (15) as the step: every 15th minute gets a bold
                    // 12-hour "hh:mm" label, and other multiples of 5 a tall tick.
                    if (dt.Minute % weekHeight == 0)
                    {
                        lbl = dt.ToString("hh:mm", CultureInfo.CurrentCulture);
                        boldLine = true;
                    }
                    else
                        if (dt.Minute % 5 == 0)
                            lbl = "";
                    break;
                case HoursResolutions.QuarterMinute:
                    // Quarter-minute cells label every fifth whole minute and give other whole
                    // minutes a tall tick.
                    if (dt.Minute % 5 == 0 && dt.Second == 0)
                    {
                        lbl = dt.ToString("hh:mm", CultureInfo.CurrentCulture);
                        boldLine = true;
                    }
                    else
                        if (dt.Second == 0)
                            lbl = "";
                    break;
                case HoursResolutions.Second:
                    // Second cells label every 15th second with "hh:mm:ss" and give other
                    // multiples of 5 a tall tick.
                    if (dt.Second % weekHeight == 0)
                    {
                        lbl = dt.ToString("hh:mm:ss", CultureInfo.CurrentCulture);
                        boldLine = true;
                    }
                    else
                        if (dt.Second % 5 == 0)
                            lbl = "";
                    break;
            }

            // In AM/PM mode with cells wider than 10 px, a marker goes on each 12 o'clock (forcing
            // the label "12") and once on the first whole hour drawn; the caller shares first
            // across the loop through ref. Starting at 09:00 with hourly cells, 09:00 and 12:00
            // get markers.
            if (ampm && dt.Minute == 0 && CellWidth > 10)
            {
                if (iDate == 12)
                {
                    first = false;
                    lbl = "12";
                    return true;
                }
                if (first)
                {
                    first = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Paints the table-style header. From the bottom up it has a 13 px row of small labels
        /// (lbl), a 15 px row of larger units (lbl2), an optional week-number row, and a top panel
        /// with day, month or year names. Each label is drawn only when the next one starts,
        /// centred over the span between them, so the loop carries the pending text and its left
        /// edge. The first and last cells force boundaries so the spans at both edges are closed.
        /// </summary>
        void paintDatesLabelCells(Graphics g)
        {
            Rectangle rt = GetRegionRectangle(Regions.DatesLabel);
            rt.Height -= 7;

            if (rt.Width <= 0)
                return;

            // Font size is 6 for cells under 15 px, 7 under 20 px, and 8 otherwise.
            int fontSize = 8;
            if (cellWidth < weekHeight)
                fontSize = 6;
            else if (cellWidth < resHeaderHeight)
                fontSize = 7;

            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            using (Font smallFont = new Font("Arial", fontSize))
            using (Brush textBrush = new SolidBrush(ForeColor))
            using (Brush bandBrush = new SolidBrush(SystemColors.Window))
            using (Pen drawPen = new Pen(LineColor, 1))
            using (Pen dkPen = new Pen(ControlPaint.Dark(DatesLabelColorSecond), 1))
            {
                format.Alignment = StringAlignment.Center;
                format.Trimming = StringTrimming.Character;

                Font DateFont = this.DateFont == null ? smallFont : this.DateFont;

                if (paintBack)
                    CalendarTools.FillRectangle(g, rt, DatesLabelColor, DatesLabelColorSecond, true);
                HeaderRes hr = getHeaderRes();

                if (TodayMarkerVisible)
                {
                    int x = GetDateTimeLeftPoint(DateTime.Now, false);
                    // This marker is drawn whenever its x lies between the left band and the
                    // control width minus the right band, and it is 28 px tall.
                    if (x >= LeftResourceWidth && x <= Width - this.RightResourceWidth)
                    {
                        CalendarTools.FillRectangle(g,
                            new Rectangle(x - 10, rt.Bottom - 28, 10, 28),
                            Color.FromArgb(0, TodayMarkerColor),
                            TodayMarkerColor, false);
                    }
                }

                bool ampm = AMPM && hr == HeaderRes.Day;
                TimeSpan cellTimeSpan = CellTimeSpan;
                DateTime dt = FirstDateTime;
                int x1 = LeftResourceWidth;

                bool firstCellForAMPM = true;
                int cellCount = getCellCount(true);

                string dkLbl = null;
                string dkLbl2 = null;

                // Week number of the week whose label is still pending; it is drawn when the next
                // week boundary closes the span.
                int lastWeekX = GetWeekNumber(FirstDateTime);

                // Pending top-panel label, starting with the period that contains FirstDateTime.
                string dkDayLbl = dateToString(hr, FirstDateTime);
                int labelDayLeft = 0;
                int labelLeft = 0;

                int lblRight = Int32.MaxValue;
                int lblDayRight = Int32.MaxValue;

                // Height of the top panel: the band minus 28 px for the two label rows, or minus
                // 44 with the week row.
                int pnlHeight = rt.Height - (isWeekNumbers ? 44 : 28);

                for (int i = 0; i < cellCount; i++)
                {
                    string lbl = null;
                    string lbl2 = null;

                    bool week = false;
                    // Edge cells get empty labels and a week flag so the pending spans close at
                    // both ends. getDateInfoCells may replace the labels, and it clears week when
                    // week numbers are off.
                    if (i == cellCount - 1 || i == 0)
                    {
                        lbl = lbl2 = "";
                        week = true;
                    }

                    getDateInfoCells(dt, ampm, ref firstCellForAMPM, ref lbl, ref lbl2, ref week);

                    int height = 0;
                    // A new bottom label flushes the previous one into the span from that label's
                    // start to this cell.
                    if (lbl != null)
                    {
                        if (dkLbl != null)

                            g.DrawString(dkLbl, smallFont, textBrush, new Rectangle(labelLeft, rt.Height - 13, x1 - labelLeft, resHeaderHeight), format);
                        labelLeft = x1;
                        dkLbl = lbl;
                        height = 13;
                    }
                    if (lbl2 != null)
                    {
                        if (dkLbl2 != null)
                            g.DrawString(dkLbl2, smallFont, textBrush, new Rectangle(labelDayLeft, rt.Height - 27, x1 - labelDayLeft, resHeaderHeight), format);
                        labelDayLeft = x1;
                        dkLbl2 = lbl2;
                        height = 28;

                        // Outside Year mode, a day or month boundary, or the last cell, closes the
                        // top-panel span: a line is drawn, the pending period name is centred over
                        // the span, and the next period's name becomes pending.
                        if (hr != HeaderRes.Year)
                        {
                            if ((lbl2 != null && isHeaderRes(hr, dt)) || i == cellCount - 1)
                            {
                                g.DrawLine(dkPen, x1, 0, x1, pnlHeight);
                                g.DrawString(dkDayLbl, DateFont, textBrush, new Rectangle(lblDayRight, 0, x1 - lblDayRight, pnlHeight), format);
                                dkDayLbl = dateToString(hr, dt);
                                lblDayRight = x1;
                            }
                        }
                    }

                    // The first cell opens all spans and, like the last one, gets a full-height
                    // line.
                    if (i == 0)
                    {
                        lblRight = lblDayRight = x1;
                        height = rt.Height;
                    }
                    else
                        if (i == cellCount - 1)
                        {
                            lblDayRight = x1;
                            height = rt.Height;
                        }
                        else if (week)
                        {
                            if (height < 42)
                                height = 42; //28 + 2 + 12

                            string wt;
                            try
                            {
                                wt = string.Format(CultureInfo.CurrentCulture, WeekFormat, lastWeekX);
                            }
                            catch (FormatException)
                            {
                                wt = PrivoTra.Properties.Resources.StrInvalidFormat;
                            }
                            g.DrawString(wt, smallFont, textBrush, new Rectangle(labelLeft, rt.Height - 42, x1 - labelLeft, rt.Height - 28), format);
                            lastWeekX = GetWeekNumber(dt);
                            labelLeft = x1;
                        }

                    if (height > 0)
                        g.DrawLine(dkPen, x1, rt.Bottom - height, x1, rt.Bottom);

                    dt += cellTimeSpan;
                    x1 += cellWidth;
                }

                // Steps back to the left edge of the last cell, where the closing lines end.
                x1 -= cellWidth;

                // Flushes the last pending week number if its span has width.
                if (isWeekNumbers)
                    if (x1 > labelLeft)
                    {
                        string wt;
                        try
                        {
                            wt = string.Format(CultureInfo.CurrentCulture, WeekFormat, lastWeekX);
                        }
                        catch (FormatException)
                        {
                            wt = PrivoTra.Properties.Resources.StrInvalidFormat;
                        }
                        g.DrawString(wt, smallFont, textBrush, new Rectangle(labelLeft, rt.Height - 42, x1 - labelLeft, rt.Height - 28), format);
                    }

                // Horizontal dividers between the rows, 13, 28 and, with week numbers, 43 px above
                // the bottom of the label area.
                g.DrawLine(dkPen, LeftResourceWidth, rt.Height - 13, x1, rt.Height - 13);
                g.DrawLine(dkPen, LeftResourceWidth, rt.Height - 28, x1, rt.Height - 28);
                if (isWeekNumbers)
                    g.DrawLine(dkPen, LeftResourceWidth, rt.Height - 43, x1, rt.Height - 43);

                // In Year mode each year's line is clamped to the left edge, so the current year's
                // name is centred over its visible part, up to the next year or the right edge.
                if (hr == HeaderRes.Year)
                {
                    dt = new DateTime(FirstDateTime.Year, 1, 1);
                    while (true)
                    {
                        x1 = GetDateTimeLeftPoint(dt, false);

                        if (x1 > rt.Right)
                            break;

                        if (x1 < rt.Left + LeftResourceWidth)
                            x1 = rt.Left + LeftResourceWidth;

                        if (x1 >= rt.Left + LeftResourceWidth)
                        {
                            g.DrawLine(dkPen, x1, 0, x1, rt.Height);
                            int x2 = Math.Min(GetDateTimeLeftPoint(dt.AddYears(1), false), rt.Right);
                            g.DrawString(dateToString(hr, dt), DateFont, textBrush, new Rectangle(x1, 0, x2 - x1, pnlHeight), format);
                        }
                        dt = new DateTime(dt.Year + 1, 1, 1);
                    }
                }

                // The same 7 px selection strip as in the ruler header.
                rt.Y = rt.Bottom;
                rt.Height = 7;
                if (paintBack)
                {
                    g.FillRectangle(bandBrush, rt);

                    foreach (Appointment ap in CurrentApps)
                        if (ap.Selected)
                        {
                            int x2 = GetDateTimeLeftPoint(ap.dateStart, false);
                            int x3 = GetDateTimeLeftPoint(ap.dateStop, false);
                            using (Brush brush = new SolidBrush(ap.BusyColor == Color.Empty ? SelectedColor : ap.BusyColor))
                                g.FillRectangle(brush, x2, rt.Top, x3 - x2 + 1, rt.Height);
                        }

                    if (SelectedDateBegin < SelectedDateEnd)
                    {
                        int x2 = GetDateTimeLeftPoint(SelectedDateBegin, false);
                        int x3 = GetDateTimeLeftPoint(SelectedDateEnd, false);
                        using (Brush brush = new SolidBrush(SelectedColor))
                            g.FillRectangle(brush, x2, rt.Top, x3 - x2 + 1, rt.Height);
                    }
                }
                g.DrawLine(drawPen, rt.Left, rt.Top, rt.Right, rt.Top);
                g.DrawLine(drawPen, rt.Left, rt.Bottom - 1, rt.Right, rt.Bottom - 1);
            }
        }

        /// <summary>
        /// Fills the two label rows for one cell: lbl is the bottom row and lbl2 the row above. A
        /// case that assigns nothing leaves the caller's values, so edge cells keep their forced
        /// empty labels. week is cleared when week numbers are off and set at midnight on the
        /// week's first day; the week resolutions override it.
        /// </summary>
        void getDateInfoCells(DateTime dt, bool ampm, ref bool first, ref string lbl, ref string lbl2, ref bool week)
        {
            int iDate = dt.Hour;
            if (ampm)
            {
                if (iDate == 0)
                    iDate = 12;
                else if (iDate > 12)
                    iDate -= 12;
            }


            DayOfWeek dw = (DayOfWeek)(ShowWeekNumbers == FirstDayOfWeek.FirstSunday ? 0 : 1);

            if (!isWeekNumbers)
                week = false;
            else if (dt.TimeOfDay == TimeSpan.Zero && dt.DayOfWeek == dw)
                week = true;

            switch (HoursResolution)
            {
                // In two-week resolution, weeks ending in 0 or 1 are week boundaries, and each
                // cell shows its day number above the abbreviated month.
                case HoursResolutions.TwoWeeks:
                    int w = GetWeekNumber(dt);
                    week = (w % 10 == 0) || (w - 1) % 10 == 0;
                    lbl2 = dt.Day.ToString(CultureInfo.CurrentCulture);
                    lbl = dt.ToString("MMM", CultureInfo.CurrentCulture);
                    break;
                // In week resolution every cell starts a week.
                case HoursResolutions.Week:
                    int w1 = GetWeekNumber(dt);
                    week = true;
                    lbl2 = dt.Day.ToString(CultureInfo.CurrentCulture);
                    lbl = dt.ToString("MMM", CultureInfo.CurrentCulture);
                    break;

                case HoursResolutions.OneDay:
                case HoursResolutions.Twelve:
                    // Day and twelve-hour cells label midnight with the day number and the first
                    // two characters of the abbreviated weekday name.
                    if (dt.TimeOfDay == TimeSpan.Zero)
                    {
                        lbl = dt.Day.ToString(CultureInfo.CurrentCulture);
                        lbl2 = dt.ToString("ddd", CultureInfo.CurrentCulture);
                        if (lbl2.Length > 2)
                            lbl2 = lbl2.Substring(0, 2);
                    }
                    break;
                case HoursResolutions.Six:
                case HoursResolutions.Four:
                case HoursResolutions.Three:
                case HoursResolutions.Two:
                case HoursResolutions.One:
                    // Hour-based cells show the hour above its minutes. With AM/PM, 12 o'clock and
                    // the first whole hour show the AM/PM text instead of the minutes, using the
                    // shared first flag as getDateInfo does.
                    lbl2 = iDate.ToString(CultureInfo.CurrentCulture);
                    lbl = dt.Minute.ToString("00", CultureInfo.CurrentCulture);
                    if (ampm && dt.Minute == 0 && (iDate == 12 || first))
                    {
                        first = false;
                        lbl = CalendarTools.GetAMPM(dt.Hour < 12);
                        if (iDate == 12)
                            lbl2 = "12";
                    }
                    break;
                case HoursResolutions.Half:
                case HoursResolutions.TwentyMinutes:
                case HoursResolutions.Quart:
                case HoursResolutions.TenMinutes:
                case HoursResolutions.SixMinutes:
                case HoursResolutions.FiveMinutes:
                case HoursResolutions.Minute:
                    // Minute-based cells show the minutes in every cell and the hour only at
                    // minute 0, with the same AM/PM substitution.
                    int m = dt.Minute;
                    lbl = m.ToString("00", CultureInfo.CurrentCulture);
                    if (m == 0)
                    {
                        lbl2 = iDate.ToString(CultureInfo.CurrentCulture);
                        if (ampm && (iDate == 12 || first))
                        {
                            first = false;
                            lbl = CalendarTools.GetAMPM(dt.Hour < 12);
                            if (iDate == 12)
                                lbl2 = "12";
                        }
                    }
                    break;
                case HoursResolutions.QuarterMinute:
                case HoursResolutions.Second:
                    // Second-based cells show the seconds in every cell and a 12-hour "hh:mm"
                    // label at each whole minute.
                    int s = dt.Second;
                    if (s == 0)
                        lbl2 = dt.ToString("hh:mm", CultureInfo.CurrentCulture);
                    lbl = s.ToString("00", CultureInfo.CurrentCulture);
                    break;
            }
        }

        /// <summary>
        /// Paints the appointment area in layers: the work-hour background; free-time and
        /// individual colours per cell from OnGetDayInfo, with per-resource overrides; row
        /// backgrounds and separators; the selected range; vertical cell lines; year lines. Last,
        /// clipped to the workspace, come shadows, appointments and connectors. Later layers cover
        /// earlier ones.
        /// </summary>
        void paintWorkspace(Graphics g)
        {
            Rectangle rt = GetRegionRectangle(Regions.Workspace);
            if (rt.Height <= 0)
                return;

            GetDayInfoEventArgs di = null;

            using (Pen drawPen = new Pen(LineColor))
            using (Pen drawPenD = new Pen(LineColor))
            using (Brush brushRes = new SolidBrush(SelectedColor))
            {
                drawPenD.DashStyle = DashStyle.Dot;

                HeaderRes hr = getHeaderRes();

                int bottom = 0;

                // Row separators stop at MaxDate's x. A negative value is replaced by a very large
                // one, so the lines then run to the end of the row.
                int maxx = GetDateTimeLeftPoint(MaxDate);
                if (maxx < 0) maxx = 10000000;

                if (rt.Width > 0 && paintBack)
                    CalendarTools.FillRectangle(g, rt, WorkHourColor, WorkHourColorSecond, true);

                int cellCount = getCellCount(true);
                TimeSpan dv = CellTimeSpan;
                DateTime dt = FirstDateTime;
                // Column rectangle for the current cell, moved right by one cell per iteration.
                Rectangle rtd = new Rectangle(LeftResourceWidth, rt.Top, cellWidth, rt.Bottom);
                if (paintBack)
                {
                    for (int i = 0; i < cellCount; i++)
                    {
                        // Day information is requested once per date and reused for all cells of
                        // that day.
                        if (di == null || di.Date != dt.Date)
                        {
                            di = new GetDayInfoEventArgs(this, dt.Date);
                            OnGetDayInfo(di);
                        }

                        bool freeDay = di.FreeDay;
                        Color freeHourColor = di.FreeHourColor;
                        // With hour-level headers, a colour supplied for this time marks the cell
                        // as free in that colour; otherwise times outside WorkHourBegin to
                        // WorkHourEnd are free.
                        if (hr == HeaderRes.Day)
                        {
                            TimeSpan tt = dt.TimeOfDay;
                            Color hcr = di.GetColor(tt, dv);
                            if (!hcr.IsEmpty)
                            {
                                freeDay = true;
                                freeHourColor = hcr;
                            }
                            else
                                if (!freeDay)
                                    freeDay = tt < di.WorkHourBegin || tt >= di.WorkHourEnd;
                        }

                        if (freeDay)
                            using (Brush freeBrush = new SolidBrush(freeHourColor))
                                g.FillRectangle(freeBrush, rtd);
                        else if (di.IndividualWorkColor)
                            CalendarTools.FillRectangle(g, rtd, di.WorkHourColor, di.WorkHourColorSecond, true);

                        // Per-resource information is indexed by position in Resources, and
                        // entries may be null. The loop stops at the first row outside the
                        // workspace because rows run from top to bottom.
                        if (di.resourcesInfo != null)
                            for (int vi = FirstResource; vi < Resources.Visible.Count; vi++)
                            {
                                int ii = Resources.Visible[vi].Index;
                                ResourceInfo ri = di.resourcesInfo[ii];
                                if (ri == null)
                                    continue;

                                Rectangle rto = GetResourceRectangle(ii);
                                rto.Intersect(rt);
                                if (rto.IsEmpty)
                                    break;

                                rto.Intersect(rtd);

                                bool fd = di.FreeDay;
                                Color rc = Color.Empty;
                                if (hr == HeaderRes.Day)
                                {
                                    TimeSpan tt = dt.TimeOfDay;
                                    rc = ri.GetColor(tt, dv);
                                    if (!fd)
                                        fd = tt < ri.WorkHourBegin || tt >= ri.WorkHourEnd;
                                }

                                // A colour from GetColor wins; otherwise the resource's free or
                                // work colour is used.
                                using (Brush brush = new SolidBrush
                                    (rc.IsEmpty ?
                                        (fd ? ri.FreeHourColor : ri.WorkHourColor) :
                                        rc))
                                    g.FillRectangle(brush, rto);
                            }

                        rtd.Offset(cellWidth, 0);
                        dt += dv;
                    }
                }

                // Row backgrounds and separators for the visible rows from FirstResource down.
                // bottom records the last row's edge so the vertical lines stop there.
                for (int vi = FirstResource; vi < Resources.Visible.Count; vi++)
                {
                    Resource rs = Resources.Visible[vi];

                    Rectangle rto = GetResourceRectangle(rs.Index);
                    rto.Intersect(rt);
                    if (rto.IsEmpty)
                        break;

                    bottom = rto.Bottom;

                    if (rs.BackColor != Color.Empty && paintBack)
                        using (Brush brush = new SolidBrush(rs.BackColor))
                            g.FillRectangle(brush, rto);

                    g.DrawLine(drawPen, rto.Left, rto.Bottom, Math.Min(rto.Right, maxx), rto.Bottom);
                }

                // Fills the selected time range within the selected resource's row.
                if (SelectedResource >= 0 && SelectedResource < Resources.Count && paintBack)
                {
                    Rectangle rto = GetResourceRectangle(SelectedResource);
                    if (!rto.IsEmpty)
                    {
                        rto.X = GetDateTimeLeftPoint(SelectedDateBegin);
                        rto.Width = GetDateTimeLeftPoint(SelectedDateEnd) - rto.X;
                        rto.Intersect(rt);
                        g.FillRectangle(brushRes, rto);
                    }
                }

                // Vertical lines are drawn only when resources exist: solid where a label or week
                // start falls, dotted elsewhere, and doubled for bold or week lines.
                if (Resources.Count > 0)
                {
                    bool ampm = AMPM && hr == HeaderRes.Day;
                    dt = FirstDateTime;
                    rtd = new Rectangle(LeftResourceWidth, rt.Top, cellWidth, bottom - rt.Top);

                    bool firstCellForAMPM = true;
                    for (int i = 0; i < cellCount; i++)
                    {
                        bool boldLine = false;
                        string lbl = null;
                        bool week;
                        getDateInfo(dt, ampm, ref firstCellForAMPM, out boldLine, out lbl, out week);

                        Pen p = (lbl != null || week) ? drawPen : drawPenD;
                        g.DrawLine(p, rtd.Left, rtd.Top, rtd.Left, rtd.Bottom);
                        if (boldLine || week)
                            g.DrawLine(p, rtd.Left - 1, rtd.Top, rtd.Left - 1, rtd.Bottom);

                        rtd.Offset(cellWidth, 0);
                        dt += dv;
                    }
                }

                // Year mode adds a dotted line at each year start in view.
                if (hr == HeaderRes.Year)
                {
                    dt = new DateTime(FirstDateTime.Year, 1, 1);
                    while (true)
                    {
                        int x1 = GetDateTimeLeftPoint(dt, false);

                        if (x1 > rt.Right)
                            break;

                        if (x1 >= rt.Left)
                            g.DrawLine(drawPenD, x1, rtd.Top, x1, rtd.Bottom);

                        dt = new DateTime(dt.Year + 1, 1, 1);
                    }
                }
            }

            // The clip keeps shadows, appointments and connectors out of the header and the side
            // bands.
            g.SetClip(rt);
            PaintShadows(g, CurrentApps, 5, true);
            InvokePaintAppointments(g, CurrentApps);

            // Arrow connectors route around the boxes; the other styles draw straight dashed or
            // dotted lines.
            if (ConnectorStyle == ConnectorStyle.Arrow)
                paintArrowLinks(g);
            else
                paintLinks(g);

            g.ResetClip();
        }

        /// <summary>
        /// The y at which a straight connector meets a box: mid-height for Round and Arrow ends,
        /// the top or bottom for TopArrow and BottomArrow, and for other terminators the edge
        /// chosen by top.
        /// </summary>
        static int getYTerminator(AppTerminator term, Rectangle rt, bool top)
        {
            switch (term)
            {
                case AppTerminator.Round:
                case AppTerminator.Arrow:
                    return rt.Top + rt.Height / 2;
                case AppTerminator.TopArrow:
                    return rt.Top;
                case AppTerminator.BottomArrow:
                    return rt.Bottom;
                default:
                    return top ? rt.Top : rt.Bottom;
            }
        }

        /// <summary>
        /// Draws straight connectors from every appointment to each successor in the same
        /// collection. Unlimited rectangles keep lines to boxes outside the view, and the workspace
        /// clip trims them.
        /// </summary>
        void paintLinks(Graphics g)
        {
            using (Pen drawPen = new Pen(ControlPaint.Dark(LineColor), 2))
            {
                if (this.ConnectorStyle == Calendars.ConnectorStyle.DashLine)
                    drawPen.DashStyle = DashStyle.Dash;
                else
                    drawPen.DashStyle = DashStyle.Dot;

                foreach (Appointment ap in Appointments)
                {
                    foreach (Appointment sc in ap.Successors)
                    {
                        if (ap.coll != sc.coll)
                            continue;

                        Rectangle r1 = GetAppointmentRectangle(ap, false);
                        Rectangle r2 = GetAppointmentRectangle(sc, false);

                        int y1, y2;
                        // Within one row, the line runs from the predecessor's top to the
                        // successor's bottom.
                        if (ap.ResourceIndex == sc.ResourceIndex)
                        {
                            y1 = r1.Top;
                            y2 = r2.Bottom;
                        }
                        else
                        {
                            // Across rows with standard ends, a predecessor with the lower
                            // resource index connects from its top edge to the successor's bottom
                            // edge, and the other way round otherwise. When the successor does not
                            // start exactly where the predecessor stops, the edges swap.
                            bool topToBottom = ap.ResourceIndex <= sc.ResourceIndex;
                            if (sc.dateStart != ap.dateStop)
                                topToBottom = !topToBottom;

                            y1 = getYTerminator(ap.EndTerminator, r1, topToBottom);
                            y2 = getYTerminator(sc.BeginTerminator, r2, !topToBottom);
                        }

                        // The successor end is placed one pixel lower.
                        g.DrawLine(drawPen, r1.Right, y1, r2.Left, y2 + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Filled triangle 6 px long and 8 px tall with its tip at (x, y), pointing right.
        /// </summary>
        static void paintRightArrow(Graphics g, Brush brush, int x, int y)
        {
            g.FillPolygon(brush, new Point[]{
                    new Point(x - 6, y + 4),
                    new Point(x, y),
                    new Point(x - 6, y - 4)});
        }

        /// <summary>
        /// Tip at (x, y), with the base 6 px away against sign: a sign of 1 points down, -1 points
        /// up.
        /// </summary>
        static void paintVertArrow(Graphics g, Brush brush, int x, int y, int sign)
        {
            g.FillPolygon(brush, new Point[]{
                    new Point(x + 4, y - 6 * sign),
                    new Point(x, y),
                    new Point(x - 4, y - 6 * sign)});
        }

        /// <summary>
        /// Routed connectors with arrowheads. Lines leave and enter boxes at mid-height, and bends
        /// step by half a cell (7 px for 15 px cells).
        /// </summary>
        void paintArrowLinks(Graphics g)
        {
            using (Brush fillBrush = new SolidBrush(ControlPaint.Dark(LineColor)))
            using (Pen drawPen = new Pen(ControlPaint.Dark(LineColor), 1))
            {
                foreach (Appointment ap in Appointments)
                {
                    foreach (Appointment sc in ap.Successors)
                    {
                        if (ap.coll != sc.coll)
                            continue;

                        int indent = CellWidth / 2;

                        Rectangle r1 = GetAppointmentRectangle(ap, false);
                        int y1 = (r1.Top + r1.Bottom) / 2 + 1;

                        Rectangle r2 = GetAppointmentRectangle(sc, false);
                        int y2 = (r2.Top + r2.Bottom) / 2 + 1;

                        // A link is skipped when both boxes end left of the workspace.
                        if (r1.Right < LeftResourceWidth && r2.Right < LeftResourceWidth)
                            continue;

                        // A successor without a rectangle gets a 12 px stub arrow off the
                        // predecessor.
                        if (r2.IsEmpty)
                        {
                            int x2 = r1.Right + 12;
                            g.DrawLine(drawPen, r1.Right, y1, x2, y1);
                            paintRightArrow(g, fillBrush, x2, y1);
                        }
                        else
                            if (ap.ResourceIndex == sc.ResourceIndex)
                            {
                                // Same row: a straight arrow if the successor starts after the
                                // predecessor ends. Otherwise the line goes right, up one step,
                                // left to a step before the successor, down, and into it.
                                if (r1.Right <= r2.Left)
                                {
                                    g.DrawLine(drawPen, r1.Right, y1, r2.Left, y1);
                                    paintRightArrow(g, fillBrush, r2.Left, y1);
                                }
                                else
                                {
                                    g.DrawLines(drawPen, new Point[]{new Point(r1.Right, y1),
                                 new Point(r1.Right + indent / 2, y1),
                                 new Point(r1.Right + indent / 2, y1 - indent + 1),
                                 new Point(r2.Left - indent, y1 - indent + 1),
                                 new Point(r2.Left - indent, y1),
                                 new Point(r2.Left, y1)
                              });
                                    paintRightArrow(g, fillBrush, r2.Left, y1);
                                }

                            }
                            else
                            {
                                int x4; int sign;
                                // Different rows: the arrow enters the successor's top when the
                                // successor has the higher resource index, and its bottom
                                // otherwise.
                                if (ap.ResourceIndex < sc.ResourceIndex)
                                {
                                    x4 = r2.Top;
                                    sign = 1;
                                }
                                else
                                {
                                    x4 = r2.Bottom;
                                    sign = -1;
                                }

                                // With a gap, the line runs right to just inside the successor and
                                // then vertically. When the boxes overlap, it first steps to the
                                // height midway between the two rows.
                                if (r1.Right <= r2.Left)
                                {
                                    g.DrawLines(drawPen, new Point[]{new Point(r1.Right, y1),
                                 new Point(r2.Left + indent / 2, y1),
                                 new Point(r2.Left + indent / 2, x4)});
                                    paintVertArrow(g, fillBrush, r2.Left + indent / 2, x4, sign);
                                }
                                else
                                {
                                    int y5 = (y1 + y2) / 2;
                                    g.DrawLines(drawPen, new Point[]{
                                 new Point(r1.Right, y1),
                                 new Point(r1.Right + indent / 2, y1),
                                 new Point(r1.Right + indent / 2, y5),
                                 new Point(r2.Left + indent / 2, y5),
                                 new Point(r2.Left + indent / 2, x4)});

                                    paintVertArrow(g, fillBrush, r2.Left + indent / 2, x4, sign);
                                }
                            }
                    }
                }
            }
        }

        /// <inheritdoc/>
        public override bool DrawAppointment(Graphics graphics, Appointment ap, DrawAppointmentPart part)
        {
            if (ap == null)
                throw new ArgumentNullException("ap");
            if (graphics == null)
                throw new ArgumentNullException("graphics");

            // Returns false when the box is outside the view, which GetAppointmentRectangle
            // signals with a non-positive height. Otherwise the return value says whether the text
            // fitted.
            Rectangle rt = GetAppointmentRectangle(ap);
            if (rt.Height <= 0)
                return false;

            bool fitted = true;

            // Selected boxes use SelectedAppointmentColor, and the fill is white when paintBack is
            // off.
            Color backColor = ap.Selected ? SelectedAppointmentColor : ap.GetBackColor();
            if (!paintBack)
                backColor = Color.White;
            Color progressColor = ap.ProgressColor;
            Color frameColor = ControlPaint.Dark(LineColor);
            Color foreColor = ap.GetForeColor();

            // Ghost appointments draw every colour at alpha 102 of 255.
            if (ap.IsGhost)
            {
                backColor = Color.FromArgb(102, backColor);
                frameColor = Color.FromArgb(102, frameColor);
                foreColor = Color.FromArgb(102, foreColor);
                progressColor = Color.FromArgb(102, progressColor);
            }

            Rectangle textRect = getAppointmentTextRectangle(ap, false, true);

            using (Brush textBrush = new SolidBrush(foreColor))
            using (Brush progressBrush = new SolidBrush(progressColor))
            using (Pen framePen = new Pen(frameColor))
            using (Brush backBrush = new SolidBrush(backColor))
            {
                // A text-only pass skips the frame and progress, and a frame-only pass skips the
                // text.
                if (part != DrawAppointmentPart.Text)
                {
                    using (GraphicsPath path = CreateAppointmentPath(ap, rt, 0))
                    using (new PrepareGraphics(graphics))
                    {
                        graphics.FillPath(backBrush, path);
                        graphics.DrawPath(framePen, path);
                    }

                    // Progress fills a share of the text rectangle. Unless
                    // ProgressProportionalToVisiblePart is set, the unclipped rectangle is used,
                    // so the share refers to the whole appointment; 30 percent of a 200 px
                    // rectangle fills 60 px.
                    if (ap.Progress > 0)
                    {
                        Rectangle progressRect = textRect;
                        if ((BehaviorsOptions & BehaviorOptions.ProgressProportionalToVisiblePart) == 0)
                            progressRect = getAppointmentTextRectangle(ap, false, false);

                        if (AppointmentBoxStyle == AppointmentBoxStyle.BoxWithText ||
                            AppointmentBoxStyle == AppointmentBoxStyle.ThinnerBoxWithText)
                            progressRect.Inflate(-2, -2);
                        else
                            progressRect.Inflate(0, -2);

                        progressRect.Width = progressRect.Width * ap.Progress / 100;
                        graphics.FillRectangle(progressBrush, progressRect);
                    }
                }

                if (part != DrawAppointmentPart.Frames)
                {
                    // The text serves as the tooltip when the mode is Text and no tooltip is set.
                    bool textAsToolTip = ToolTipMode == ToolTipMode.Text && string.IsNullOrEmpty(ap.ToolTip);

                    if (AppointmentBoxStyle == AppointmentBoxStyle.BoxWithText ||
                        AppointmentBoxStyle == AppointmentBoxStyle.ThinnerBoxWithText)
                    {
                        // Text box styles paint images and text inside the box; false from
                        // PaintImageText marks the text as not fitted.
                        if (!PaintImageText(graphics, textRect, ap.GetImages(), ImageAlign, ap.Text, TextAlign, ap.Font, textBrush, textAsToolTip))
                            fitted = false;
                    }
                    else
                    {
                        // Other styles paint only images inside the box and put the text to its
                        // right, offset by half a row height when the box has successors and by a
                        // quarter otherwise.
                        PaintImageText(graphics, textRect, ap.GetImages(), ImageAlign, null, TextAlign, ap.Font, textBrush, textAsToolTip);

                        if (AppointmentBoxStyle == AppointmentBoxStyle.SmallBoxWithText)
                        {
                            Font font = ap.Font == null ? Font : ap.Font;
                            int minHeight = font.Height;

                            int left = textRect.Right;
                            if (ap.Successors.Count > 0)
                                left += resourceHeight / 2;
                            else
                                left += resourceHeight / 4;

                            // When MaxDate is on screen (x below 10000), the text is pulled left
                            // so it ends at MaxDate. If that would start before the box, the text
                            // starts at the box in a rectangle five font heights tall.
                            int maxLeft = GetDateTimeLeftPoint(MaxDate);
                            bool moved = false;
                            if (maxLeft < 10000)
                            {
                                maxLeft -= (int)Math.Ceiling(graphics.MeasureString(ap.Text, font).Width);
                                if (left > maxLeft)
                                {
                                    if (maxLeft < textRect.Left)
                                    {
                                        left = textRect.Left;
                                        minHeight *= 5;
                                        moved = true;
                                    }
                                    else
                                        left = maxLeft;
                                }
                            }

                            textRect.X = left;
                            // The text rectangle can reach as far as the right band.
                            textRect.Width = InternalWidth - RightResourceWidth - textRect.X;
                            // The rectangle is grown evenly to the font height: 10 px with a 15 px
                            // font grows by 3 each way to 16.
                            if (textRect.Height < minHeight)
                                textRect.Inflate(0, (minHeight - textRect.Height + 1) / 2);

                            if (moved)
                            {
                                // For moved text, the ImageAlign setting is mapped to
                                // ImageTextAlign Right or Left.
                                if (!PaintImageText(graphics, textRect, null, ImageAlign == ImageHAlign.Right ? ImageTextAlign.Right : ImageTextAlign.Left, ap.Text, ContentAlignment.MiddleLeft, ap.Font, textBrush, textAsToolTip))
                                    fitted = false;
                            }
                            else
                            {
                                if (!PaintImageText(graphics, textRect, null, ImageAlign, ap.Text, ContentAlignment.MiddleLeft, ap.Font, textBrush, textAsToolTip))
                                    fitted = false;
                            }
                        }
                    }
                }
            }

            return fitted;
        }

        /// <summary>
        /// Outline points for one end of a box. Each shape is defined with x measured inward from
        /// the edge (0 at the edge, positive into the box) and then placed. On the right, x is
        /// mirrored from rt.Right. On the left, x is added to rt.Left and the order is reversed, so
        /// the left end runs bottom to top and the right end top to bottom, as
        /// CreateAppointmentPath joins them. half is half the box height; pin, up/down and triangle
        /// shapes reach beyond the box by about that much.
        /// </summary>
        static Point[] getTerminator(AppTerminator term, Rectangle rt, bool right)
        {
            int half = rt.Height / 2;
            Point[] points = null;
            switch (term)
            {
                case AppTerminator.Standard:
                    points = new Point[] { new Point(0, rt.Top), new Point(0, rt.Bottom), };
                    break;
                case AppTerminator.Arrow:
                    points = new Point[] { new Point(half, rt.Top), new Point(0, rt.Top + half), new Point(half, rt.Bottom), };
                    break;
                case AppTerminator.TopArrow:
                    points = new Point[] { new Point(half, rt.Top), new Point(0, rt.Top), new Point(half, rt.Bottom), };
                    break;
                case AppTerminator.BottomArrow:
                    points = new Point[] { new Point(half, rt.Top), new Point(0, rt.Bottom), new Point(half, rt.Bottom), };
                    break;
                case AppTerminator.Round:
                    // Seven points along a curve from the top inner corner through the edge
                    // midpoint to the bottom inner corner; sv and sp are fractions of half used as
                    // offsets.
                    int sv = (int)(half * 0.13397499999999996);
                    int sp = (int)(half * 0.5);
                    points = new Point[]{
					new Point(half, rt.Top),
					new Point(sp, rt.Top + sv),
					new Point(sv, rt.Top + sp),
					new Point(0, rt.Top + half),
					new Point(sv, rt.Bottom - sp),
					new Point(sp, rt.Bottom - sv),
					new Point(half, rt.Bottom),
				};
                    break;
                case AppTerminator.PinUp:
                    points = new Point[] { new Point(1, rt.Top), new Point(1, rt.Top - half), new Point(0, rt.Top - half), new Point(0, rt.Bottom), };
                    break;
                case AppTerminator.PinDown:
                    points = new Point[] { new Point(0, rt.Top), new Point(0, rt.Bottom + half), new Point(1, rt.Bottom + half), new Point(1, rt.Bottom), };
                    break;
                case AppTerminator.PinUpDown:
                    points = new Point[] { new Point(1, rt.Top), new Point(1, rt.Top - half), new Point(0, rt.Top - half), new Point(0, rt.Bottom + half), new Point(1, rt.Bottom + half), new Point(1, rt.Bottom), };
                    break;
                case AppTerminator.Up:
                    points = new Point[] { new Point(half + 1, rt.Top), new Point(0, rt.Top - half - 1), new Point(0, rt.Bottom), };
                    break;
                case AppTerminator.Down:
                    points = new Point[] { new Point(0, rt.Top), new Point(0, rt.Bottom + half + 1), new Point(half + 1, rt.Bottom), };
                    break;
                case AppTerminator.UpDown:
                    points = new Point[] { new Point(half + 1, rt.Top), new Point(0, rt.Top - half - 1), new Point(0, rt.Bottom + half + 1), new Point(half + 1, rt.Bottom), };
                    break;
                case AppTerminator.TriangleUp:
                    points = new Point[] { new Point(2 * half, rt.Top), new Point(half, rt.Top - half - 1), new Point(0, rt.Top), new Point(0, rt.Bottom), };
                    break;
                case AppTerminator.TriangleDown:
                    points = new Point[] { new Point(0, rt.Top), new Point(0, rt.Bottom), new Point(half, rt.Bottom + half + 1), new Point(2 * half, rt.Bottom), };
                    break;
                case AppTerminator.TriangleUpDown:
                    points = new Point[] { new Point(2 * half, rt.Top), new Point(half, rt.Top - half - 1), new Point(0, rt.Top), new Point(0, rt.Bottom), new Point(half, rt.Bottom + half + 1), new Point(2 * half, rt.Bottom), };
                    break;
                // An unknown terminator throws.
                default:
                    throw new ArgumentUnexpectedValueException("term");
            }


            if (right)
            {
                int i = points.Length;
                while (--i >= 0)
                    points[i].X = rt.Right - points[i].X;
            }
            else
            {
                int i = points.Length;
                while (--i >= 0)
                    points[i].X = rt.Left + points[i].X;
                Array.Reverse(points);
            }

            return points;
        }

        internal override GraphicsPath CreateAppointmentPath(Appointment ap, Rectangle rt, int deltaShadow)
        {
            // Ends cut off by the workspace edges get a flat Standard end.
            Rectangle part = GetRegionRectangle(Regions.Workspace);

            AppTerminator bt = GetDateTimeLeftPoint(ap.dateStart) < part.Left ? AppTerminator.Standard : ap.BeginTerminator;
            AppTerminator et = GetDateTimeLeftPoint(ap.dateStop) > part.Right ? AppTerminator.Standard : ap.EndTerminator;

            // A shadow (non-zero deltaShadow) with two flat ends comes from the base
            // implementation. Everything else is built here from the two end outlines joined by
            // the top and bottom edges, shifted by deltaShadow.
            if (deltaShadow == 0 || bt != AppTerminator.Standard || et != AppTerminator.Standard)
            {
                rt.X += deltaShadow;
                rt.Y += deltaShadow;

                GraphicsPath path = new GraphicsPath();
                Point[] st = getTerminator(bt, rt, false);
                Point[] ed = getTerminator(et, rt, true);

                // Path order: the left end from bottom to top, the top edge, the right end from
                // top to bottom, then the bottom edge back to the start.
                path.AddLines(st);
                path.AddLine(st[st.Length - 1].X, st[st.Length - 1].Y, ed[0].X, ed[0].Y);
                path.AddLines(ed);
                path.AddLine(ed[ed.Length - 1].X, ed[ed.Length - 1].Y, st[0].X, st[0].Y);

                return path;
            }

            return base.CreateAppointmentPath(ap, rt, deltaShadow);
        }

        /// <include file='doc.xml' path='doc/OnPaint/*'/>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The set of unfitted appointments is cleared at the start of each paint.
            noFittedAps.Clear();

            Graphics g = e.Graphics;

            g.SmoothingMode = SmoothingMode.HighQuality;

            if (HeaderStyle == ResourceSchedulerHeaderStyle.Ruler)
                paintDatesLabelRuler(g);
            else
                paintDatesLabelCells(g);
            paintWorkspace(g);

            // When a horizontal scroll bar is configured, its strip at the bottom is filled with
            // the back colour, using the system scroll bar height.
            if ((ScrollBars & ScrollBars.Horizontal) != 0)
                using (Brush brush = new SolidBrush(BackColor))
                    g.FillRectangle(brush, 0, InternalHeight - SystemInformation.HorizontalScrollBarHeight,
                        Width, SystemInformation.HorizontalScrollBarHeight);

            // When printing, the grids are placed again and drawn into the same Graphics at their
            // bounds.
            if (IsPrinting)
            {
                resizeGrids();

                if (leftGrid.Visible)
                    leftGrid.Print(g, new Rectangle(leftGrid.Left, leftGrid.Top, leftGrid.Width, leftGrid.Height));

                if (rightGrid.Visible)
                    rightGrid.Print(g, new Rectangle(rightGrid.Left, rightGrid.Top, rightGrid.Width, rightGrid.Height));
            }

            baseOnPaint(e);
        }


        /// <summary>
        /// Prepares one printed page. The view state is saved for afterPrint, the page's start date
        /// and first resource come from printInfo, and the next page's starts are stored when more
        /// remains.
        /// </summary>
        internal override void beforePrint()
        {
            printInfo.Data["FirstData"] = FirstDateTime;

            printInfo.Data["LeftResourceWidth"] = LeftResourceWidth;
            printInfo.Data["FirstResource"] = FirstResource;

            // Pages after the first horizontal page drop the left band unless resources are
            // printed on every page.
            if (printInfo.HorizontalPageNumber > 0 && !printInfo.ResourcesOnEveryPage)
                LeftResourceWidth = 0;

            // The printed span ends at the last cell's start, VisibleTime minus one cell.
            TimeSpan vs = VisibleTime - CellTimeSpan;

            if (printInfo.HorizontalPageNumber > 0)
                FirstDateTime = (DateTime)printInfo.GetDataH();
            printInfo.printedBeginDateTime = FirstDateTime;
            printInfo.printedEndDateTime = printInfo.printedBeginDateTime + vs;

            // A page to the right exists while the printed end is before MaxDate, and it starts
            // where this one ends.
            printInfo.hasPageAtRight = printInfo.PrintedEndDateTime < MaxDate;
            if (printInfo.hasPageAtRight)
                printInfo.SetDataH(printInfo.printedEndDateTime);


            if (printInfo.VerticalPageNumber > 0)
                FirstResource = (int)printInfo.GetDataV();

            // Needs at least one visible resource and a FirstResource within range.
            printInfo.printedFirstResource = Resources.Visible[FirstResource].Index;

            // last is the bottom row, counting the partly visible one, capped at the last
            // resource. With 6 rows from resource 0 and 20 visible resources it is 5, and the next
            // page starts at 5, so the partly visible row appears again in full at the top of the
            // next page.
            int last = Math.Min(FirstResource + VisibleResources - 1, Resources.Visible.Count - 1);
            printInfo.printedLastResource = last > 0 ? Resources.Visible[last - 1].Index : printInfo.printedFirstResource;

            printInfo.hasPageAtBottom = last + 1 < Resources.Visible.Count;
            if (printInfo.hasPageAtBottom)
                printInfo.SetDataV(last);
        }

        internal override void afterPrint()
        {
            // Restores the saved state, with LeftResourceWidth restored before FirstResource.
            FirstDateTime = (DateTime)printInfo.Data["FirstData"];

            LeftResourceWidth = (int)printInfo.Data["LeftResourceWidth"];
            FirstResource = (int)printInfo.Data["FirstResource"];
        }

        #endregion

        #region Mouse and Keyboard

        internal override void invokeClick(MouseEventArgs e)
        {
            // Header clicks raise a date-time click with no resource (-1), band clicks a resource
            // click, and workspace clicks a date-time click with the resource under the point.
            // Header points outside the workspace columns carry DateTime.MinValue.
            switch (HitTest(e.Location))
            {
                case Regions.DatesLabel:
                    OnDateTimeClick(new DateTimeClickEventArgs(HitDateTimeTest(e.Location), false, -1, this, e));
                    break;
                case Regions.ResourcesLabel:
                case Regions.RightResourcesLabel:
                    OnResourceClick(new ResourceClickEventArgs(HitResourceTest(e.Location), null, this, e));
                    break;
                case Regions.Workspace:
                    OnDateTimeClick(new DateTimeClickEventArgs(HitDateTimeTest(e.Location), false, HitResourceTest(e.Location), this, e));
                    break;
            }
        }

        internal override bool mouseClick(MouseEventArgs e, bool grow)
        {
            Point pt = new Point(e.X, e.Y);

            // A left-band click selects the resource under it. Any other click clears the
            // appointment selection and moves the time cursor to the clicked cell, extending the
            // selection when grow is set.
            Regions reg = HitTest(pt);
            if (reg == Regions.ResourcesLabel)
            {
                int idx = HitResourceTest(pt);
                if (0 <= idx && idx < Resources.Count - 1)
                    SelectedResource = idx;
            }
            else
            {
                DateTime dt = HitDateTimeTest(pt);
                // A point outside the workspace columns returns false and changes nothing.
                if (dt == DateTime.MinValue)
                    return false;

                // Header clicks keep the currently selected resource.
                int idx = reg == Regions.Workspace ? HitResourceTest(pt) : -1;
                if (idx < 0)
                    idx = SelectedResource;

                Appointments.UnselectAll();

                moveCursor(grow, dt, CellTimeSpan, idx);
            }

            return true;
        }

        internal override Cursor getCursorAppearance(Point pt, Appointment ap)
        {
            // Always the horizontal resize cursor, whatever the point or appointment.
            return Cursors.SizeWE;
        }

        internal override bool recalcAllDayOnDrag(Point pt, Appointment ap)
        {
            return false;
        }

        internal override void checkSelected()
        {
            // With no selection yet, selects the first cell for the current selected resource.
            if (SelectedDateBegin == DateTime.MinValue)
                updateSelection(FirstDateTime, FirstDateTime + CellTimeSpan, SelectedResource, false, false);
        }

        internal override bool processKey(System.Windows.Forms.KeyEventArgs e)
        {
            // Up and Down move the selected resource by one visible row; Page Up and Page Down
            // scroll a page and move the selection by a page. Left and Right move by one cell,
            // Home and End go to the first or last visible cell, and Ctrl+Home and Ctrl+End go to
            // the first or last cell of FirstDateTime's month. Shift variants extend the selection
            // through e.Shift. The page keys break out and return false; the other handled keys
            // return true.
            TimeSpan cs = CellTimeSpan;
            switch (e.KeyData)
            {
                case Keys.Down:
                case Keys.Shift | Keys.Down:
                    // At the last row the index stays put, and a hidden selected resource (visible
                    // index -1) moves to the top row.
                    int index = Resources.GetVisibleIndex(SelectedResource);
                    if (index < Resources.Visible.Count - 1)
                        index++;
                    if (0 <= index && index < Resources.Visible.Count)
                        SelectedResource = Resources.Visible[index].Index;
                    return true;
                case Keys.Up:
                case Keys.Shift | Keys.Up:
                    // Up from a hidden resource also goes to the top row.
                    index = Resources.GetVisibleIndex(SelectedResource);
                    if (index > 0)
                        index--;
                    else if (index < 0)
                        index = 0;
                    if (0 <= index && index < Resources.Visible.Count)
                        SelectedResource = Resources.Visible[index].Index;
                    return true;
                case Keys.Prior:
                case Keys.Shift | Keys.Prior:
                    // The new top row is one page up, but not above row 0.
                    int idx = Math.Max(FirstResource - VisibleResources, 0);
                    if (idx < Resources.Visible.Count)
                        FirstResource = idx;
                    index = Resources.GetVisibleIndex(SelectedResource);
                    index = Math.Max(index - VisibleResources, 0);
                    if (0 <= index && index < Resources.Visible.Count)
                        SelectedResource = Resources.Visible[index].Index;
                    break;
                case Keys.Next:
                case Keys.Shift | Keys.Next:
                    int vr = VisibleResources;
                    // One page down, but no further than Visible.Count - vr + 1: with 20
                    // resources, 6 rows and top row 10, the new top row is min(16, 15) = 15.
                    idx = Math.Max(0, Math.Min(FirstResource + vr, Resources.Visible.Count - vr + 1));
                    if (idx < Resources.Visible.Count)
                        FirstResource = idx;

                    index = Resources.GetVisibleIndex(SelectedResource);
                    index = Math.Min(index + VisibleResources, Resources.Visible.Count - 1);
                    if (0 <= index && index < Resources.Visible.Count)
                        SelectedResource = Resources.Visible[index].Index;
                    break;
                case Keys.Right:
                case Keys.Shift | Keys.Right:
                    moveCursor(e.Shift, cs, cs, SelectedResource);
                    return true;
                case Keys.Left:
                case Keys.Shift | Keys.Left:
                    moveCursor(e.Shift, -cs, cs, SelectedResource);
                    return true;
                case Keys.Home:
                case Keys.Shift | Keys.Home:
                    moveCursor(e.Shift, FirstDateTime, cs, SelectedResource);
                    return true;
                case Keys.End:
                case Keys.Shift | Keys.End:
                    moveCursor(e.Shift, FirstDateTime + VisibleTime - cs, cs, SelectedResource);
                    return true;
                case Keys.Control | Keys.Home:
                case Keys.Control | Keys.Shift | Keys.Home:
                    moveCursor(e.Shift, new DateTime(FirstDateTime.Year, FirstDateTime.Month, 1), cs, SelectedResource);
                    return true;
                case Keys.Control | Keys.End:
                case Keys.Control | Keys.Shift | Keys.End:
                    // Last cell of the month: the next month's first day minus one cell.
                    moveCursor(e.Shift, new DateTime(FirstDateTime.Year, FirstDateTime.Month, 1).AddMonths(1) - cs, cs, SelectedResource);
                    return true;
            }
            return false;
        }

        internal override Appointment getNext(Appointment ap)
        {
            // Navigation follows CurrentApps order. An appointment not in the list gives IndexOf
            // -1, so getNext returns the first one.
            int idx = CurrentApps.IndexOf(ap) + 1;
            if (idx < CurrentApps.Count)
                return CurrentApps[idx];
            return null;
        }

        internal override Appointment getPrevious(Appointment ap)
        {
            // A null appointment starts from the end of the list.
            if (ap == null)
            {
                if (CurrentApps.Count > 0)
                    return CurrentApps[CurrentApps.Count - 1];
            }
            else
            {
                int idx = CurrentApps.IndexOf(ap);
                if (idx > 0)
                    return CurrentApps[idx - 1];
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Button for stepping a week at a time. It is not selectable, so clicking it does not move
        /// focus away from the calendar, and its text is a single character shown in the WebDings
        /// symbol font with the system flat style.
        /// </summary>
        class WeekButton : Button
        {
            public WeekButton(bool left)
            {
                SetStyle(ControlStyles.Selectable, false);
                Text = left ? "7" : "8";
                Font = new Font("WebDings", 9);
                FlatStyle = FlatStyle.System;
            }
        }
    }
}
