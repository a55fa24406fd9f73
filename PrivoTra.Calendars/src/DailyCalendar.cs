using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using PrivoTra.Calendars.Design;
using PrivoTra.Core;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;

namespace PrivoTra.Calendars
{
    /// <summary>
    /// Calendar displaying a single day, week or multiple weeks day-by-day.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    [System.ComponentModel.Designer(typeof(BaseCalendarDesigner), typeof(IDesigner))]
    [Guid("AFFCA82A-4BDD-4F48-A03D-60A35A15018C"), ComVisible(true)]
    public class DailyCalendar : BaseCalendar
    {
        /// <overloads>
        /// Constructs and initializes a new object from the DailyCalendar class.
        /// </overloads>
        /// <summary>
        /// Constructs and initializes a new object from the DailyCalendar class.
        /// </summary>
        public DailyCalendar()
            : this(null)
        {
        }

        bool showFullDay;
        int firstResource;
        private Color hoursLabelColor = SystemColors.Control;
        private Color hoursLabelColorSecond = SystemColors.Control;
        private Color daysLabelColor = SystemColors.Control;
        private Color daysLabelColorSecond = SystemColors.Control;
        private Color resourcesLabelColor = SystemColors.Control;
        private Color resourcesLabelColorSecond = SystemColors.Control;
        private Color daysWorkspaceColor = SystemColors.ControlDark;
        private Color daysWorkspaceColorSecond = SystemColors.ControlDark;
        private Color selectedDayColor = SystemColors.Window;
        private int visibleColumns = 1;
        private TimeSpan firstHour = TimeSpan.FromHours(7);
        private TimeSpan firstHourOfDay = TimeSpan.Zero;
        private ContentAlignment textAlign = ContentAlignment.TopLeft;
        private ContentAlignment textAllDayAlign = ContentAlignment.MiddleCenter;
        private ContentAlignment textHeaderAlign = ContentAlignment.MiddleCenter;
        private int offsetRightBlankSpace = 6;
        private bool allowDateChange = true;
        private bool allDayVisible = true;
        private ImageTextAlign imageAlign = ImageTextAlign.Left;
        private DateTime firstDate = DateTime.Today;
        private string dateLabelFormat = "{0:m}";
        private ImageHAlign resourceImageAlign = ImageHAlign.Left;

        internal DailyCalendar(RootCalendar root)
            : base(root, true, true)
        {
            Size = new Size(150, 200);
        }

        internal override bool IsSelectedAllDay(DateTime from, DateTime to)
        {
            // A selection counts as all-day only when both ends fall exactly on FirstHourOfDay,
            // the boundary at which this calendar's days begin.
            return from.TimeOfDay == FirstHourOfDay && to.TimeOfDay == FirstHourOfDay;
        }

        /// <summary>
        /// Raises the DateTimeClick event; for a click on a date no hour resolution is available while the event is handled.
        /// </summary>
        protected override void OnDateTimeClick(DateTimeClickEventArgs args)
        {
            // A click that resolves to a date gets no hour resolution while handlers run. The old
            // value is restored in the finally block, even if a handler throws.
            HoursResolutions oldvalue = AvailableResolutions;
            try
            {
                if (args.DateTime.Date != DateTime.MinValue)
                    AvailableResolutions = HoursResolutions.None;
                base.OnDateTimeClick(args);
            }
            finally
            {
                AvailableResolutions = oldvalue;
            }
        }

        #region Colors
        /// <summary>
        /// A color of a hours bar above workspace.
        /// </summary>
        [Category("Colors")]
        [Description("A color of an hour bar")]
        [DefaultValue(typeof(Color), "Control")]
        public Color HoursLabelColor
        {
            get { return hoursLabelColor; }
            // The setters of the paired colors keep both values in step while they are equal. Once
            // the second color has been set to something different, changing the first color
            // leaves it alone.
            set
            {
                if (hoursLabelColor == value)
                    return;
                // When the gradient is flat, the second color follows, so the bar stays one solid
                // color.
                if (hoursLabelColor == hoursLabelColorSecond)
                    hoursLabelColorSecond = value;
                hoursLabelColor = value; Invalidate();
            }
        }

        /// <summary>
        /// Second color of a hours bar above workspace, used for color gradients.
        /// </summary>
        [Category("Colors")]
        [Description("Second color for an hour bar used for a linear gradient")]
        public Color HoursLabelColorSecond
        {
            get { return hoursLabelColorSecond; }
            set
            {
                if (hoursLabelColorSecond == value)
                    return;
                hoursLabelColorSecond = value; Invalidate();
            }
        }

        /// <exclude/>
        public bool ShouldSerializeHoursLabelColorSecond()
        {
            // The second color is serialized only when it differs from the first. When the two are
            // equal it is rebuilt from the first color when the value is loaded.
            return hoursLabelColor != hoursLabelColorSecond;
        }

        /// <summary>
        /// A color of dates bar above workspace. Only visible upper a calendar, is not visible when using an embedded calendar.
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
                if (daysLabelColor == daysLabelColorSecond)
                    daysLabelColorSecond = value;
                daysLabelColor = value; Invalidate();
            }
        }

        /// <summary>
        /// Second color of dates bar above workspace, used for color gradients.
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
                daysLabelColorSecond = value; Invalidate();
            }
        }

        /// <exclude/>
        public bool ShouldSerializeDaysLabelColorSecond()
        {
            return daysLabelColor != daysLabelColorSecond;
        }

        /// <summary>
        /// A color above bar.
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
                resourcesLabelColor = value; Invalidate();
            }
        }

        /// <summary>
        /// Second color of bar, used for color gradients.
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
                resourcesLabelColorSecond = value; Invalidate();
            }
        }

        /// <exclude/>
        public bool ShouldSerializeResourcesLabelColorSecond()
        {
            return resourcesLabelColor != resourcesLabelColorSecond;
        }

        /// <summary>
        /// Background color of workspace dates containing all day tasks.
        /// </summary>
        [Category("Colors")]
        [Description("Background color for a day located it an upper portion of a calendar, over the hours.")]
        [DefaultValue(typeof(Color), "ControlDark")]
        public Color DaysWorkspaceColor
        {
            get { return daysWorkspaceColor; }
            set
            {
                if (daysWorkspaceColor == value)
                    return;
                if (daysWorkspaceColor == daysWorkspaceColorSecond)
                    daysWorkspaceColorSecond = value;
                daysWorkspaceColor = value; Invalidate();
            }
        }

        /// <summary>
        /// Second color of workspace dates containing all day tasks, used for color gradients.
        /// </summary>
        [Category("Colors")]
        [Description("Second color for a day property used for a linear gradient")]
        public Color DaysWorkspaceColorSecond
        {
            get { return daysWorkspaceColorSecond; }
            set
            {
                if (daysWorkspaceColorSecond == value)
                    return;
                daysWorkspaceColorSecond = value; Invalidate();
            }
        }

        /// <exclude/>
        public bool ShouldSerializeDaysWorkspaceColorSecond()
        {
            return daysWorkspaceColor != daysWorkspaceColorSecond;
        }

        /// <summary>
        /// This color is used for a calendar cell corresponding to period between SelectedDateBegin and SelectedDateEnd properties.
        /// Also appointment boxes if selected lie in the period.
        /// </summary>
        [Category("Colors")]
        [Description("Selected day color")]
        [DefaultValue(typeof(Color), "Window")]
        public Color SelectedDayColor
        {
            get { return selectedDayColor; }
            set
            {
                if (selectedDayColor == value)
                    return;
                selectedDayColor = value; Invalidate();
            }
        }

        #endregion Colors

        #region Behavior

        /// <summary>
        /// This event is rased when changing VisibleColumns property.
        /// </summary>
        [Obsolete("You should use VisibleColumnsChanged event.")]
        [Browsable(false)]
        public event EventHandler VisibleDaysChanged
        {
            add { VisibleColumnsChanged += value; }
            remove { VisibleColumnsChanged -= value; }
        }

        /// <summary>
        /// This event is rased when changing VisibleColumns property.
        /// </summary>
        [Category("Property Changed")]
        [Description("An event raised, after a VisibleColumns property is changed")]
        public event EventHandler VisibleColumnsChanged;

        /// <summary>
        /// This event is rased when changing VisibleColumns property.
        /// </summary>
        protected virtual void OnVisibleColumnsChanged(EventArgs args)
        {
            if (VisibleColumnsChanged != null)
                VisibleColumnsChanged(this, args);
        }

        /// <summary>
        /// A number of columns displayed simultaneously in calendar. With maximum equal to one, the calendar forms a list.
        /// </summary>
        [Obsolete("You should use VisibleColumns property.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int VisibleDays
        {
            get { return VisibleColumns; }
            set { VisibleColumns = value; }
        }

        /// <summary>
        /// A number of columns displayed simultaneously in calendar. With maximum equal to one, the calendar forms a list.
        /// </summary>
        [Category("Behavior")]
        [Description("A number of columns displayed simultaneously in a calendar.")]
        [DefaultValue(1)]
        public int VisibleColumns
        {
            get { return visibleColumns; }
            set
            {
                if (visibleColumns == value)
                    return;

                // Zero or negative column counts are rejected. At least one column must always be
                // shown.
                if (value < 1)
                    throw new ArgumentUnexpectedValueException("value");

                visibleColumns = value;

                // The event is raised before the layout is resynchronized, so handlers still see
                // the old layout.
                OnVisibleColumnsChanged(EventArgs.Empty);

                // A count that is a whole multiple of the visible resources is remembered as a
                // number of whole days. OnResync uses that number to keep every resource of a day
                // together when the resources change. For example, with 3 resources and 6 columns
                // this stores 2; with 7 columns it stores 0, which turns that behaviour off.
                if (value % ResVisibleCount == 0)
                    keepAllResources = value / ResVisibleCount;
                else
                    keepAllResources = 0;

                Resync(true);
                initScrollBars();
            }
        }

        /// <summary>
        /// This event is raised when changing a FirstHour property.
        /// </summary>
        [Category("Property Changed")]
        [Description("An event raized after the FirstHour property change")]
        public event EventHandler FirstHourChanged;

        /// <summary>
        /// This event is raised when changing a FirstHour property.
        /// </summary>
        protected virtual void OnFirstHourChanged(EventArgs args)
        {
            if (FirstHourChanged != null)
                FirstHourChanged(this, args);
        }

        /// <summary>
        /// An hour displayed as the first (first from the top).
        /// The same value is used for printing the DailyCalendar.
        /// </summary>
        [Category("Data")]
        [Description("An hour displayed as the first (first from the top).")]
        [DefaultValue(typeof(TimeSpan), "7:00")]
        public TimeSpan FirstHour
        {
            get { return firstHour; }
            set
            {
                // Whole days are stripped from the value, so 25:30 becomes 1:30. Then the value is
                // rounded to the current cell resolution before it is compared.
                if (value.TotalDays >= 1)
                    value -= TimeSpan.FromDays((int)value.TotalDays);
                value = round(value, false);
                if (firstHour == value)
                    return;
                // If the open in-place editor refuses to close, the change is dropped silently.
                if (!CloseEditor(false))
                    return;
                firstHour = value;
                OnFirstHourChanged(EventArgs.Empty);
                // The scroll bars are set up before resynchronizing. initScrollBars may itself
                // pull FirstHour back so that the visible hours do not run past the end of the
                // day.
                initScrollBars();
                Resync(false);
                Invalidate();
            }
        }

        /// <summary>
        /// A beginning of a day no matter which time it is. It is used for displaying full days without hours in hour workspace.
        /// </summary>
        [Category("Data")]
        [Description("Gets of sets and hou the day begins.")]
        [DefaultValue(typeof(TimeSpan), "0:00")]
        public TimeSpan FirstHourOfDay
        {
            get { return firstHourOfDay; }
            set
            {
                if (firstHourOfDay == value)
                    return;
                // The value must lie in the range [0, 24h). Every hour is measured from this
                // boundary, so a full day or more would leave no valid start.
                if (value < TimeSpan.Zero || value >= CalendarTools.OneDay)
                    throw new ArgumentUnexpectedValueException("value");

                if (!CloseEditor(false))
                    return;
                firstHourOfDay = value;
                Resync(true);
                initScrollBars();
            }
        }

        /// <summary>
        /// Gets or sets the alignment of text in the appointment box.
        /// </summary>
        [DefaultValue(ContentAlignment.TopLeft)]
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

        /// <summary>
        /// Gets or sets the alignment of text in the all-day appointment box.
        /// </summary>
        [DefaultValue(ContentAlignment.MiddleCenter)]
        [Category("Appearance")]
        [Description("Gets or sets the alignment of text in an all-day appointment box.")]
        public ContentAlignment TextAllDayAlign
        {
            get { return textAllDayAlign; }
            set
            {
                if (textAllDayAlign == value)
                    return;
                textAllDayAlign = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the alignment of text in resource and day headers.
        /// </summary>
        [DefaultValue(ContentAlignment.MiddleCenter)]
        [Category("Appearance")]
        [Description("Gets or sets the alignment of text in resources and days label boxes.")]
        public ContentAlignment TextHeaderAlign
        {
            get { return textHeaderAlign; }
            set
            {
                if (textHeaderAlign == value)
                    return;
                textHeaderAlign = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Offset from right side of appointment element to determine where the 'white' blank space (available to create new appointment) stands. For overlapping appointments only.
        /// </summary>
        [DefaultValue(6)]
        [Category("Appearance")]
        [Description("Sets offset for right side empty space in creating overlapping appointments.")]
        public int BlankSpaceOffset
        {
            get { return offsetRightBlankSpace; }
            set
            {
                if (offsetRightBlankSpace == value)
                    return;
                offsetRightBlankSpace = value;
                Invalidate();
            }
        }

        /// <summary>
        /// This property decides whether calendar allows for changing a current date while it is being used, 
        /// default value is true.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Allows for changing a current date while a control is being used.")]
        public bool AllowDateChange
        {
            get { return allowDateChange; }
            set
            {
                if (allowDateChange == value)
                    return;

                allowDateChange = value;
            }
        }

        /// <summary>
        /// Appointments are displayed on a dates panel if this property is true, default value is true.
        /// </summary>
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Display a rectangle containing all-day appointments in an upper portion of a control.")]
        public bool AllDayVisible
        {
            get { return allDayVisible; }
            set
            {
                if (allDayVisible == value)
                    return;

                allDayVisible = value;
                Resync(true);
            }
        }

        /// <summary>
        /// Displaying entire days on a calendar when this property is true. Starting resource column is always resource with index 0.
        /// </summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Forces displaying a day on a calendar starting always at the first resource.")]
        public bool ShowFullDay
        {
            get { return showFullDay; }
            set
            {
                if (showFullDay == value)
                    return;

                showFullDay = value;

                initScrollBars();
            }
        }

        /// <summary>
        /// This property determines a portion of an appointment rectangle to draw images in.
        /// </summary>
        [Category("Appearance")]
        [Description("Determines a portion of an appointment rectangle to draw images in.")]
        [DefaultValue(ImageTextAlign.Left)]
        public ImageTextAlign ImageAlign
        {
            get { return imageAlign; }
            set
            {
                imageAlign = value;
                Invalidate();
            }
        }
        #endregion

        #region Data

        /// <summary>
        /// A date displayed as the first on a calendar..
        /// </summary>
        [Category("Data")]
        [Description("Date displayed in a calendar. If it is more than one day, the first displayed day.")]
        public DateTime FirstDate
        {
            get { return firstDate; }
            set
            {
                if (firstDate == value)
                    return;

                // Only midnight dates are accepted. GetColumn and the date arithmetic assume
                // FirstDate has no time part.
                if (value.TimeOfDay != TimeSpan.Zero)
                    throw new ArgumentException(PrivoTra.Properties.Resources.ExPartTimeNotAllowed, "value");

                if (!CloseEditor(false))
                    return;

                firstDate = value;
                Resync(true);
                OnFirstDateChanged(EventArgs.Empty);
                initScrollBars();
            }
        }

        /// <exclude/>
        public bool ShouldSerializeFirstDate()
        {
            return FirstDate != DateTime.Today;
        }

        /// <exclude/>
        public void ResetFirstDate()
        {
            FirstDate = DateTime.Today;
        }

        /// <summary>
        /// An index of resource displayed as the first. Only important when more than one day and resource displayed.
        /// </summary>
        [Category("Data")]
        [Description("Resource displayed in a calendar. If it is more than one day and resource, the first displayed from the left.")]
        [DefaultValue(0)]
        public int FirstResource
        {
            get { return firstResource; }
            set
            {
                // The range is checked before the equality test, so even an unchanged value throws
                // when it is out of range.
                if (value < 0 || value >= ResVisibleCount)
                    throw new ArgumentOutOfRangeException("value");

                if (firstResource == value)
                    return;

                if (!CloseEditor(false))
                    return;

                firstResource = value;
                Resync(true);
                initScrollBars();
            }
        }
        #endregion

        #region Appearance

        /// <summary>
        /// A format used for displaying a day on a date panel.
        /// </summary>
        [DefaultValue("{0:m}")]
        [Category("Appearance")]
        [Description("Day display format in the upper portion of a calendar")]
        [Localizable(true)]
        public string DateLabelFormat
        {
            get { return dateLabelFormat; }
            set
            {
                if (dateLabelFormat == value)
                    return;
                dateLabelFormat = value;
                Invalidate();
            }
        }

        /// <summary>
        /// This delegate lets OnHorizontalScroll queue setFirst through BeginInvoke.
        /// </summary>
        private delegate void setFirstHandler(DateTime dt, int resIdx, bool withScroll);

        /// <summary>
        /// Sets the first date and the first resource together with a single resync. When
        /// withScrollbars is false, lockScrollBars is raised so that initScrollBars does nothing
        /// and the scroll bar being dragged is not rebuilt under the user. The finally block always
        /// lowers the counter again, including on the early returns.
        /// </summary>
        private void setFirst(DateTime dt, int r, bool withScrollbars)
        {
            try
            {
                if (!withScrollbars)
                    lockScrollBars++;
                Debug.Assert(dt.TimeOfDay == TimeSpan.Zero);

                if (FirstDate == dt && FirstResource == r)
                    return;

                if (!CloseEditor(false))
                    return;

                // The fields are assigned directly rather than through the properties, so there is
                // one resync and one FirstDateChanged event instead of two.
                firstResource = r;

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

        internal override DateTime VisibleFirstDateTime
        {
            get { return FirstDate; }
            set { FirstDate = value.Date; }
        }

        internal override TimeSpan VisibleTimeSpan
        {
            get
            {
                DateTime dt = FirstDate;
                int r = FirstResource;

                // Moves to the last visible column, then measures whole days from FirstDate to
                // that column, inclusive. For example, 3 resources, FirstResource 2 and 4 columns
                // end on the next day at resource 2, which gives 2 days.
                Increment(ref dt, ref r, VisibleColumns - 1);

                return dt - FirstDate + TimeSpan.FromDays(1);
            }
            // Setting the span shows every visible resource for each whole day.
            set { VisibleColumns = (int)value.TotalDays * ResVisibleCount; }
        }

        internal override bool allowResolution(HoursResolutions hr)
        {
            // Only resolutions whose enum value is 256 or higher are accepted by this calendar.
            return (int)hr >= 256;
        }

        /// <summary>
        /// Runs OnHoursResolutionChanged and refreshes FirstHour value.
        /// </summary>
        protected override void OnHoursResolutionChanged(EventArgs args)
        {
            base.OnHoursResolutionChanged(args);
            // Assigning FirstHour to itself runs the setter's rounding again, so FirstHour lines
            // up with the new resolution.
            FirstHour = FirstHour;
        }

        /// <summary>
        /// A minimum width of the day on the screen. If this value is reached, a number of days decreases automatically.
        /// </summary>
        [DefaultValue(0)]
        [Category("Behavior")]
        [Description("Denotes a minimum witdth of a day. After it is reached, the number of days in a calendar is decreased.")]
        [Obsolete("Functionality is not supported")]
        public int MinDayWidth
        {
            get { return 0; }
            set { }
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
        #endregion

        #region Additional Properties
        private readonly static List<Appointment> EmptyArray = new List<Appointment>();

        private bool isResourceBar
        {
            get { return Resources.Count > 0; }
        }

        private int labelHeight = 20;
        private readonly static DateTime SampleDate = new DateTime(2002, 12, 31);

        // # of hours displayed
        private int hourItemCount
        {
            get
            {
                // The rows left for hours are what remains of the height after taking off the day
                // label, the resource label if shown, the all-day band and the horizontal scroll
                // bar. The all-day band always keeps room for at least one row. The result is
                // capped at the number of cells in a day and never goes below 0. For example, with
                // height 400, label 20, no resources, 2 all-day rows and a 17 px scroll bar:
                // (400-20-42-17)/19 = 16 rows.
                int res = InternalHeight;
                res -= labelHeight;
                if (isResourceBar)
                    res -= labelHeight;
                if (AllDayVisible)
                    res -= Math.Max(DayTaskCount, 1) * dayTaskHeight;
                res -= HorizontalScrollBarHeight;
                int ht = res / hourTaskHeight;
                int maxItems = (int)CalendarTools.Div(CalendarTools.OneDay, CellTimeSpan, true);
                return Math.Max(0, Math.Min(ht, maxItems));
            }
        }

        public const int MarkerWidth = 6;
        private const int dayTaskHeight = 21;
        private const int hourTaskHeight = 19;
        private int hoursLabelWidth;
        private int daysLabelHeight;
        /// <summary>
        /// A value of -1 means "not calculated yet". DayTaskCount fills it in lazily.
        /// </summary>
        private int dayTaskCount = -1;
        private int lockScrollBars;
        /// <summary>
        /// This holds the number of whole days to keep when the resource count changes, or 0 when
        /// VisibleColumns is not a multiple of it. See VisibleColumns and OnResync.
        /// </summary>
        private int keepAllResources = 1;

        /// <summary>
        /// A minimum width of the hours label. Calculated automatically when zeroed.
        /// </summary>
        [DefaultValue(0)]
        [Category("Appearance")]
        [Description("Determines width of hours label in a left part of a control.")]
        public int HoursLabelWidth
        {
            get { return hoursLabelWidth; }
            set
            {
                hoursLabelWidth = value;
                Resync(false);
            }
        }

        private int getHoursLabelWidth()
        {
            // A non-zero value set by the user always wins. Otherwise second resolution needs a
            // wider label for its "mm:ss" text.
            if (hoursLabelWidth != 0)
                return hoursLabelWidth;

            if (HoursResolution == HoursResolutions.Second)
                return 65;

            return 50;
        }

        /// <summary>
        /// Determines amount of time period displayed on the calendar, only with calendars.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeSpan VisibleHours
        {
            get { return CalendarTools.Mul(CellTimeSpan, hourItemCount); }
        }

        /// <summary>
        /// A minimum height of the days label. Height calculated automatically when zeroed.
        /// </summary>
        [DefaultValue(0)]
        [Category("Behavior")]
        [Description("Determines height of a label containing a date in a list header.")]
        public int DaysLabelHeight
        {
            get { return daysLabelHeight; }
            set
            {
                daysLabelHeight = value;
                Invalidate();
            }
        }
        #endregion

        #region Methods

        private List<Appointment> currentHours;
        private List<Appointment> currentDays;

        /// <summary>
        /// This is the layout of one appointment among overlapping ones. Index is its lane and
        /// Count is the number of lanes in its overlap group.
        /// </summary>
        private struct CurrentItem
        {
            public int Index;
            public int Count;
        }

        private CurrentItem[] itemsHours;
        private CurrentItem[] itemsDays;

        private int clientWidth
        {
            get { return InternalWidth - VerticalScrollBarWidth; }
        }

        private class DateRes
        {
            public DateTime Date;
            public int Resource;
            public DateRes(DateTime date, int resource)
            {
                Date = date;
                Resource = resource;
            }
        }

        /// <summary>
        /// Enumeration used by GetRegionRectangle and HitTest methods, see their descriptions.
        /// </summary>
        public enum Regions
        {
            /// <summary>
            /// A label at the left side of the calendar, displaying hours.
            /// </summary>
            HoursLabel,
            /// <summary>
            /// A label at the top of the calendar to display resources. Only if calendar displays any resource.
            /// </summary>
            ResourcesLabel,
            /// <summary>
            /// A label at the top of the calendar, displaying days (but above resources).
            /// </summary>
            DaysLabel,
            /// <summary>
            /// A workspace where hours are displayed. Primary task of the calendar.
            /// </summary>
            HoursWorkspace,
            /// <summary>
            /// A workspace above hours which displays all-day tasks. Only if AllDayVisible property is true.
            /// </summary>
            DaysWorkspace,
        }

        /// <summary>
        /// Returns a rectangle for some elements of the calendar. This method is useful especially for drawing elements with DrawAppointment
        /// while drawing a calendar by self.
        /// The size doesn't depend on paint methods internals, so: All dates displayed on a calendar have the same width.
        /// Alength of all hours displayed on a calendar is the same.
        /// </summary>
        /// <param name="region">Region for calculations.</param>
        /// <returns>A rectangle in the calendar's client coordinates for the specified region.</returns>
        public Rectangle GetRegionRectangle(Regions region)
        {
            switch (region)
            {
                case Regions.HoursLabel:
                    // The hour label runs the full height except for the horizontal scroll bar.
                    // The label bars at the top sit above the hour rows inside it.
                    return new Rectangle(Point.Empty, new Size(getHoursLabelWidth(), InternalHeight - HorizontalScrollBarHeight));

                case Regions.DaysLabel:
                    return new Rectangle(getHoursLabelWidth(), 0, Math.Max(0, clientWidth - getHoursLabelWidth()), labelHeight);

                case Regions.ResourcesLabel:
                    if (isResourceBar)
                        return new Rectangle(getHoursLabelWidth(), labelHeight, Math.Max(0, clientWidth - getHoursLabelWidth()), labelHeight);
                    return Rectangle.Empty;

                case Regions.HoursWorkspace:
                    // The hour workspace is anchored to the bottom, above the scroll bar. Whatever
                    // height is left over above it goes to the all-day band.
                    int height = hourItemCount * hourTaskHeight;
                    return new Rectangle(
                        new Point(getHoursLabelWidth(), InternalHeight - height - HorizontalScrollBarHeight),
                        new Size(Math.Max(0, clientWidth - getHoursLabelWidth()), height));

                case Regions.DaysWorkspace:
                    if (!AllDayVisible)
                        return Rectangle.Empty;

                    return getDaysWorkspaceRt();
            }
            // Only reached for a value that is not a defined Regions member.
            throw new ArgumentUnexpectedValueException("region");
        }

        private Rectangle getDaysWorkspaceRt()
        {
            int height = hourItemCount * hourTaskHeight;
            // The all-day band fills the space between the labels and the hour workspace, and is
            // never smaller than zero height.
            int addRt = isResourceBar ? labelHeight : 0;

            return new Rectangle(
                getHoursLabelWidth(), labelHeight + addRt,
                Math.Max(0, clientWidth - getHoursLabelWidth()),
                Math.Max(0, InternalHeight - height - addRt - labelHeight - HorizontalScrollBarHeight));
        }

        /// <summary>
        /// Returns rectangle of an hour bar. This method is usefull especially for drawing own elements in DrawAppointment
        /// event.
        /// The method uses OwnerDraw as the drawing cache.
        /// </summary>
        /// <param name="hour">A interval.</param>
        /// <param name="inner">Gets a value indicating whether the rectangle should be inner one and so clipped if needed 
        /// to the workspace rectangle.
        /// With value that indicating the rectangle is outside the hour label, Rectangle.Empty return value is used.</param>
        /// <param name="roundToRes">Deprecated parameter.</param>
        /// <returns>The rectangle in the calendar's client coordinates or Rectable.Empty.</returns>
        [Obsolete("You should use GetHourRectangle method without last third parameter.")]
        public Rectangle GetHourRectangle(TimeSpan hour, bool inner, bool roundToRes)
        {
            return GetHourRectangle(hour, inner);
        }

        /// <summary>
        /// Returns a rectangle for an hour displayed in one of the day or resource columns.
        /// </summary>
        /// <param name="hour">A time to determine rectangle.</param>
        /// <param name="inner">A value indicating whether the rectangle and all ancestors returned should be inner ones (without
        /// outer borders).</param>
        /// <returns>A result is in region ocordinates of the hour calendar rectangle or it can be empty when an hour isn't
        /// displayed or when the inner flag is on and the hour rectangle is not clipped into the visible part.</returns>
        /// <seealso cref="PrivoTra.Calendars.DailyCalendar.Regions">DailyCalendar.Regions Enumeration</seealso>
        public Rectangle GetHourRectangle(TimeSpan hour, bool inner)
        {
            // standardize time
            if (hour < FirstHourOfDay)
                hour += CalendarTools.OneDay;

            // find out what to draw
            hour -= FirstHour;
            if (inner && hour < TimeSpan.Zero)
                return Rectangle.Empty;

            // get rectangel of day

            int itm = (int)CalendarTools.Div(hour, CellTimeSpan, true);
            int cnt = hourItemCount;

            if (inner && itm >= cnt)
                return Rectangle.Empty;

            return new Rectangle(0, InternalHeight - (cnt - itm) * hourTaskHeight - HorizontalScrollBarHeight, clientWidth, hourTaskHeight);
        }

        /// <summary>
        /// Returns a vertical position of an hour in an hour workspace. Useful especially for drawaing own elements in a left part of a control.
        /// </summary>
        /// <param name="hour">An interval to determine a position.</param>
        /// <returns>A vertical position, or negative integer number if the TimeSpan contained in hour parameter is not visible</returns>
        public int GetHourTopPoint(TimeSpan hour)
        {
            // standardize time
            if (hour < FirstHourOfDay)
                hour += CalendarTools.OneDay;

            hour -= FirstHour;

            // Unlike GetHourRectangle, this keeps the fraction of a row, so 7:15 on half-hour rows
            // lands halfway through a row. The -1 puts the point on the grid line above the row.
            double itm = CalendarTools.Div(hour, CellTimeSpan, true);
            int cnt = hourItemCount;

            return (int)(InternalHeight - (cnt - itm) * hourTaskHeight - HorizontalScrollBarHeight) - 1;
        }

        /// <summary>
        /// Returns a rectangle for a date displayed in the top of the calendar.
        /// </summary>
        /// <param name="date">A date to determine rectangle for.</param>
        /// <param name="region">Region to calculate regions for, only daily or days label are valid.</param>
        /// <returns>
        /// A rectangle or Rectangle.Empty if a destination rectangle is 'cut' below of days or resource label
        /// rectangles.</returns>
        /// <seealso cref="PrivoTra.Calendars.DailyCalendar.Regions">DailyCalendar.Regions Enumeration</seealso>
        public Rectangle GetDayRectangle(DateTime date, Regions region)
        {
            // The hour label has no date columns.
            if (region == Regions.HoursLabel)
                throw new ArgumentUnexpectedValueException("region");

            return getDayRectangle(GetRegionRectangle(region), date);
        }

        /// <summary>
        /// A rectangle for a day displayed on the calendar. 
        /// </summary>
        /// <param name="date">A date to determine the rectangle for.</param>
        /// <returns>A rectangle containing a part of days label and days panel.</returns>
        public Rectangle GetDayRectangle(DateTime date)
        {
            // Spans from the right edge of the hour label to the client width, so the rectangle
            // covers every band of the column.
            Rectangle rt = GetRegionRectangle(Regions.HoursLabel);//not new rectangle
            rt.X = rt.Right;
            rt.Width = clientWidth - rt.X;

            return getDayRectangle(rt, date);
        }

        /// <summary>
        /// A rectangle for a day and a resource displayed in the calendar. This result is useful for all
        /// columns in the calendar, not only days and resources panels.
        /// </summary>
        /// <param name="date">A date to determine calendar cell rectangle for.</param>
        /// <param name="resourceIndex">A resource exactly, not a virtual index as in Resources.Visible.</param>
        /// <returns>A result rectangle or empty - when the resource or the day (and resource) is not displayed.
        /// Not resource labels rectangle is taken into consideration. To calculate such the rectangle - standardizeDateBeginEnd
        /// method should be used.</returns>
        public Rectangle GetResourceRectangle(DateTime date, int resourceIndex)
        {
            // Resources that are hidden have no column and give an empty rectangle.
            int resVisibleIndex = Resources.GetVisibleIndex(resourceIndex);
            if (resVisibleIndex < 0)
                return Rectangle.Empty;

            Rectangle rt = GetRegionRectangle(Regions.HoursLabel);//not new rectangle
            rt.X = rt.Right;
            rt.Width = clientWidth - rt.X;

            return getResourceRectangle(rt, date, resVisibleIndex);
        }

        private Rectangle getDayRectangle(Rectangle rt, DateTime date)
        {
            // A day runs from its resource-0 column to the resource-0 column of the next day, so
            // it covers every resource of that day.
            return getColumnsRectangle(rt, GetColumn(date, 0), GetColumn(date.AddDays(1), 0));
        }

        private Rectangle getResourceRectangle(Rectangle rt, DateTime date, int resVisibleIndex)
        {
            int w = GetColumn(date, resVisibleIndex);

            return getColumnsRectangle(rt, w, w + 1);
        }

        private Rectangle getColumnsRectangle(Rectangle rt, int from, int to)
        {
            // Columns share the width by integer division. The last column and anything past it
            // reach rt.Right, which takes up the remainder. For example, width 703 with 7 columns
            // gives 100 px columns, and the last one is 103 px. Indexes below 0 or at cnt and
            // above are clamped to the edges, so partly visible spans are clipped.
            int cnt = VisibleColumns;
            int w = rt.Width / cnt;
            int left = from <= 0 ? rt.Left : rt.Left + w * from;
            int right = to >= cnt ? rt.Right : rt.Left + w * to;
            return new Rectangle(left, rt.Top, right - left, rt.Height);
        }

        /// <summary>
        /// This method returns a list of rectangles which appointment is displayed on. Always only one rectangle is returned
        /// if the DailyCalendars displays single resource or doesn't display any resource.
        /// If appointment is an all day event, a rectangle is returned with getAllDayRt method. Otherwise a custom method is used to calculate a rectangle.
        /// </summary>
        public override IEnumerable<Rectangle> GetAppointmentRectangles(Appointment ap, bool onlyTextRegion)
        {
            // All-day appointments go to the top band only while that band is shown. Otherwise
            // they are laid out in the hour grid like timed ones.
            if (ap.AllDayEvent && AllDayVisible)
            {
                // all day event displayed on top, all columns to one
                if (isResourceBar)
                    foreach (Rectangle rt in getAllDayRt(ap, onlyTextRegion))
                        yield return rt;
                else
                    yield return getAllDayRtNoResource(ap, onlyTextRegion);
            }
            else
                foreach (Rectangle rt in getHoursRt(ap, onlyTextRegion))
                    yield return rt;
        }

        // return number of rectangles, first and last columns
        private int calcFirstLastColumns(Appointment ap, out int column, out DateTime date)
        {
            // Walks the appointment's days, shifted by FirstHourOfDay (all-day items are not
            // shifted). Returns how many of those days have a visible column, with the first such
            // column and date in the out parameters. Scanning stops at the first hidden day after
            // a visible one. When the resource is hidden, the result is 0 and column stays
            // int.MinValue.
            column = int.MinValue;
            date = DateTime.MinValue;
            int vis = VisibleColumns, cnt = 0;
            TimeSpan fhod = ap.AllDayEvent ? TimeSpan.Zero : FirstHourOfDay;
            int ri = ap.VisibleResourceIndex;

            if (ri >= 0)
            {
                DateTime end = (ap.End - fhod).Date;
                for (DateTime day = (ap.Start - fhod).Date; day <= end; day = day.AddDays(1))
                {
                    int col = GetColumn(day, ri);
                    if (0 <= col && col < vis)
                    {
                        if (column == int.MinValue)
                        {
                            column = col;
                            date = day;
                        }
                        cnt++;
                    }
                    else if (column != int.MinValue)
                        break;
                }
            }
            // return calculated value
            return cnt;
        }

        // ap.AllDayEvent == true and there is no resource bar
        private Rectangle getAllDayRtNoResource(Appointment ap, bool onlyTextRegion)
        {
            int idx = CurrentDays.IndexOf(ap);
            Debug.Assert(idx >= 0);

            // Without resources, one all-day item is a single rectangle spanning its days. The
            // range is clamped to the visible columns.
            int from = Math.Max(0, GetColumn(ap.dateStart, 0));
            int to = Math.Min(VisibleColumns, GetColumn(ap.dateStop, 0));

            Rectangle rect =
                getColumnsRectangle(
                GetRegionRectangle(Regions.DaysWorkspace),
                from,
                to
                );

            // Inset by 4 px on each side, and stacked by the lane that itemsInit chose, 21 px
            // apart. The box is 18 px high.
            rect = new Rectangle(
                rect.Left + 4,
                rect.Top + 2 + itemsDays[idx].Index * dayTaskHeight,
                rect.Width - 8,
                18);

            if (onlyTextRegion)
                rect.Inflate(-1, -1);

            return rect;
        }

        private IEnumerable<Rectangle> getAllDayRt(Appointment ap, bool onlyTextRegion)
        {
            int idx = CurrentDays.IndexOf(ap);
            Debug.Assert(idx >= 0);

            int col;
            DateTime day;
            int res = calcFirstLastColumns(ap, out col, out day);
            if (res <= 0)
                yield break;

            Rectangle daysRt = GetRegionRectangle(Regions.DaysWorkspace);

            // With resources, the same resource on the next day is ResVisibleCount columns to the
            // right, so every day gets its own box.
            for (int n = 0; n < res; n++, col += ResVisibleCount)
            {
                int from = col;

                Rectangle rect =
                    getColumnsRectangle(
                    daysRt,
                    from,
                    from + 1);

                rect = new Rectangle(
                    rect.Left + 4,
                    rect.Top + 2 + itemsDays[idx].Index * dayTaskHeight,
                    rect.Width - 8,
                    18);

                if (onlyTextRegion)
                    rect.Inflate(-1, -1);

                yield return rect;
            }
        }

        // ap.AllDayEvent = false, or if true than AllDayVisible must be false
        private IEnumerable<Rectangle> getHoursRt(Appointment ap, bool onlyTextRegion)
        {
            int col;
            DateTime date;
            int cnt = calcFirstLastColumns(ap, out col, out date);
            if (cnt <= 0)
                yield break;

            int resVisibleIdx = ap.VisibleResourceIndex;

            if (resVisibleIdx < 0)
                yield break;

            // The times are shifted so that days start at midnight. A zero-length appointment is
            // given one cell so it stays visible.
            DateTime from = ap.dateStart - FirstHourOfDay;
            DateTime to = ap.dateStop - FirstHourOfDay;
            if (ap.dateStart == ap.dateStop)
                to += CellTimeSpan;

            // where should appointment start / end be
            int fromCol = GetColumn(from.Date, resVisibleIdx);
            int toCol = GetColumn(to.Date, resVisibleIdx);

            Rectangle destRt = GetRegionRectangle(Regions.HoursWorkspace);

            int rIdx = CurrentHours.IndexOf(ap);
            if (rIdx < 0)
                yield break;

            for (int durCols = 0; durCols < cnt; durCols++, col += ResVisibleCount)
            {
                DateTime begin = date.AddDays(durCols);
                if (begin < from)
                    begin = from;
                TimeSpan beginTime = begin.TimeOfDay;

                DateTime end = date.AddDays(durCols + 1);
                // The end is capped at one cell past the last minute of the appointment. Each day
                // segment then ends either at the day boundary or at the appointment's end. An end
                // at midnight is read as 24h rather than 0.
                if (end > to.AddMinutes(-1) + CellTimeSpan)
                    end = to.AddMinutes(-1) + CellTimeSpan;
                TimeSpan endTime = end.TimeOfDay;
                if (endTime == TimeSpan.Zero)
                    endTime = TimeSpan.FromDays(1);

                // This skips segments that would be empty.
                if (beginTime >= endTime)
                    continue;

                Rectangle beginRt = GetHourRectangle(beginTime + FirstHourOfDay, false);
                if (beginRt == Rectangle.Empty)
                    continue;
                Rectangle endRt = GetHourRectangle(endTime + FirstHourOfDay, false);
                if (endRt == Rectangle.Empty)
                    continue;

                // take rectangle of resource
                Rectangle rect = getColumnsRectangle(destRt, col, col + 1);

                // calculate for overlapping items
                int width = rect.Width / Math.Max(itemsHours[rIdx].Count, 1);
                rect.X += width * itemsHours[rIdx].Index;
                rect.Width = width - offsetRightBlankSpace;

                rect.Y = beginRt.Top - 1;
                rect.Height = endRt.Top - beginRt.Top;

                if (onlyTextRegion)
                {
                    // move down and left
                    rect.Y += 1;
                    rect.Height -= 1;
                    rect.X += 7;
                    rect.Width -= 5;
                }
                else
                {
                    // fix size when selected (with first line, last line)
                    if (ap.Selected)
                    {
                        // Selected items grow by 6 px above and below for the drag handles. The
                        // top handle is left out when the first segment starts exactly at the day
                        // boundary.
                        if (col == fromCol && (durCols != 0 || beginTime != TimeSpan.Zero))
                        {
                            rect.Y -= 6;
                            rect.Height += 6;
                        }
                        if (col == toCol)
                            rect.Height += 6;
                    }
                }
                yield return rect;
            }
        }

        /// <exclude/>
        public override Rectangle GetAppointmentTextRectangle(Appointment ap)
        {
            foreach (Rectangle rt in GetAppointmentRectangles(ap))
            {
                Rectangle trt = rt;
                // These insets must match the ones used in DrawAppointment. Selected timed items
                // lose the 6 px handles at both ends, and the 7 px on the left covers the busy
                // marker.
                if (ap.AllDayEvent)
                {
                    trt.X += 1;
                    trt.Y += 1;
                    trt.Width -= 1;
                    trt.Height -= 1;
                }
                else
                {
                    trt.Y += 1;
                    trt.Height -= 1;
                    if (ap.Selected)
                    {
                        trt.Y += 6;
                        trt.Height -= 12;
                    }
                    trt.X += 7;
                    trt.Width -= 7;
                }
                return trt;
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Gets an index of a cell (horizontal) in a visible part of the calendar. Negative values and values equal to VisibleColumns
        /// and above consider (partially) invisible cells.
        /// </summary>
        /// <param name="date">A date and time used to determine a column in which the appointment should be inserted.</param>
        /// <param name="resVisibleIndex">Resource displayed in a column. If no resource is displayed/used, must be equal to zero.</param>
        /// <returns>
        /// Index of a column in which an appointment should be displayed. Negative integer number otherwise.</returns>
        private int GetColumn(DateTime date, int resVisibleIndex)
        {
            // The column is days from FirstDate times the number of resources, minus
            // FirstResource, plus the resource. For example, with 3 resources and FirstResource 1,
            // resource 0 two days later is 2*3-1+0 = 5. The result may be negative or
            // VisibleColumns or more.
            Debug.Assert(date.TimeOfDay == TimeSpan.Zero);

            // TotalDays is truncated, so date must be a midnight value, as the assert requires.
            int d = (int)(date - FirstDate).TotalDays;
            return d * ResVisibleCount - FirstResource + resVisibleIndex;
        }

        internal override Point GetMenuPoint(DateTime dt, int res)
        {
            int hor = GetResourceRectangle(dt.Date, res).X;
            int ver = GetHourTopPoint(dt.TimeOfDay);
            return new Point(hor + 9, ver + 9);
        }

        private void Increment(ref DateTime date, ref int resVisibleIndex, int n)
        {
            // Only forward steps are handled. Use Decrement to move back.
            if (n <= 0)
                return;

            if (isResourceBar)
            {
                // Steps one column at a time, wrapping to resource 0 of the next day.
                while (--n >= 0)
                    if (++resVisibleIndex >= Resources.Visible.Count)
                    {
                        resVisibleIndex = 0;
                        date = date.AddDays(1);
                    }
            }
            else
            {
                date = date.AddDays(n);
            }
        }

        private void Decrement(ref DateTime date, ref int resVisibleIndex, int n)
        {
            if (n <= 0)
                return;

            if (isResourceBar)
            {
                while (--n >= 0)
                    if (--resVisibleIndex < 0)
                    {
                        resVisibleIndex = Resources.Visible.Count - 1;
                        date = date.AddDays(-1);
                    }
            }
            else
            {
                date = date.AddDays(-n);
            }
        }

        internal override void initScrollBars()
        {
            // Does nothing while printing, or while setFirst is driving the bars from a drag.
            if (IsPrinting || lockScrollBars > 0)
                return;

            #region HScrollBar
            // The horizontal range is a sliding window of 4 pages around the current column,
            // clamped to the span from MinDate to MaxDate. OnHorizontalScroll rebuilds it when a
            // drag ends near one of its edges. If date changes are not allowed, the range covers
            // only the whole days now shown.
            int width = 4 * VisibleColumns;

            int current = ResVisibleCount * (int)(FirstDate - MinDate).TotalDays + FirstResource;

            if (AllowDateChange)
            {
                // maximums and minimums...
                hScroll.Minimum = Math.Max(current - width, 0);

                int allDays = ResVisibleCount * (int)(MaxDate - MinDate).TotalDays;

                hScroll.Maximum = Math.Min(current + width + ResVisibleCount, allDays);
            }
            else
            {
                hScroll.Minimum = ResVisibleCount * (int)(FirstDate.Date - MinDate.Date).TotalDays;
                // Rounds the columns up to whole days: with 3 resources, 4 columns give 2 days.
                int number = ((VisibleColumns - 1) / ResVisibleCount) + 1;
                hScroll.Maximum = hScroll.Minimum + number * ResVisibleCount - 1;
            }
            hScroll.Value = current;

            hScroll.LargeChange = VisibleColumns;
            hScroll.SmallChange = ShowFullDay ? ResVisibleCount : 1;
            CalendarTools.CheckScroll(hScroll, true);

            #endregion

            #region VitemCountScroll
            // The vertical bar counts seconds from FirstHourOfDay over one day of 86400 s. It is
            // enabled only when the visible rows cover less than a full day.
            int maxHourValue = (int)FirstHourOfDay.TotalSeconds;
            int hourItemCount1 = this.hourItemCount;
            int secs = (int)CellTimeSpan.TotalSeconds;
            // FirstHour before FirstHourOfDay belongs to the end of the logical day.
            int hourValue = (int)FirstHour.TotalSeconds - maxHourValue;
            if (hourValue < 0)
                hourValue += 86400;

            // items to fill the page size
            int itms = secs * hourItemCount1;
            vScroll.Enabled = itms < 86400;
            if (vScroll.Enabled)
            {
                vScroll.Minimum = 0;
                vScroll.Maximum = 86400;
                vScroll.Value = hourValue;
                vScroll.SmallChange = secs;
                vScroll.LargeChange = itms;

                // This check runs again after the bar is set up, so there is no scrolling when no
                // rows or no width are visible.
                vScroll.Enabled = hourItemCount1 > 0 && GetRegionRectangle(Regions.HoursWorkspace).Width > 0;
            }
            #endregion

            // move outside the hours if required
            if (hourValue + itms > 86400)
                FirstHour = TimeSpan.FromSeconds(86400 + maxHourValue - itms);
        }

        internal override void vScroll_Scroll(object sender, ScrollEventArgs args)
        {
            // Turns bar seconds back into a time of day, wrapping at 24h.
            TimeSpan tm = TimeSpan.FromSeconds(args.NewValue);
            tm += FirstHourOfDay;
            if (tm >= CalendarTools.OneDay)
                tm -= CalendarTools.OneDay;
            FirstHour = tm;
        }

        /// <summary>
        /// Default hange of the horizontal scrollbar.
        /// </summary>
        protected override void OnHorizontalScroll(ScrollEventArgs args)
        {
            if (args.Type != ScrollEventType.EndScroll)
            {
                // The bar value is a global column index: the value divided by the resource count
                // gives the day, and the remainder gives the resource. With ShowFullDay set, the
                // view always starts at resource 0.
                DateTime firstDate = MinDate.AddDays(args.NewValue / ResVisibleCount);
                int firstIndex = ShowFullDay ? 0 : args.NewValue % ResVisibleCount;

                // set last first date manually
                ComboCalendar ca = Parent as ComboCalendar;
                // This clears the ComboCalendar's lastFirstDate so that the parent does not
                // restore its old date.
                if (ca != null)
                    ca.lastFirstDate = DateTime.MinValue;

                // Deferred with BeginInvoke so the scroll bar finishes its own event before the
                // layout changes.
                if (IsHandleCreated)
                    BeginInvoke(new setFirstHandler(setFirst), firstDate, firstIndex, false);
                else
                    setFirst(firstDate, firstIndex, false);
            }
            else if (AllowDateChange)
            {
                // When the thumb ends within a seventh of either end of the window, the window is
                // recentred.
                if (CalendarTools.IsNearEnd(hScroll))
                    initScrollBars();
            }
        }

        /// <summary>
        /// This method ensures visibility of a set of dates and a resource (specified by index). The method doesn't have any
        /// effect when the given dates or resource are not valid. Forcing the method to make a resource visible
        /// has any effect usually only when the calendar is within a ComboCalendar.
        /// </summary>
        /// <param name="dateFrom">Beginning of an interval.</param>
        /// <param name="dateTo">The end of the interval. Set the same as beginning of the day if ends at midnight.</param>
        /// <param name="resourceIdx">An index of a resource. If negative, no resource is made visible.
        /// 
        /// </param>
        public override void EnsureVisible(DateTime dateFrom, DateTime dateTo, int resourceIdx)
        {
            CalendarTools.CheckDateRange(dateFrom, dateTo);

            if (resourceIdx >= 0)
            {
                resourceIdx = Resources.GetVisibleIndex(resourceIdx);
                if (resourceIdx < 0)
                    return;
            }

            // n is the last resource that must be visible. For a whole day, or for no specific
            // resource, that is every resource, from 0 through the last.
            int n = resourceIdx;
            if (ShowFullDay || resourceIdx < 0)
            {
                resourceIdx = 0;
                n = Resources.Visible.Count - 1;
            }

            dateFrom -= FirstHourOfDay;
            dateTo -= FirstHourOfDay;

            // An interval between two midnights (after the shift) ends on the previous day, so a
            // single day does not also pull in the next one.
            if (dateFrom.TimeOfDay == TimeSpan.Zero && dateTo.TimeOfDay == TimeSpan.Zero)
                dateTo = dateTo.AddDays(-1);

            DateTime dt = FirstDate;
            int r = FirstResource;

            int lastCol = GetColumn(dateTo.Date, n);
            // When both ends are right of the view, the view is aligned so that the end lands in
            // the last column. When the start is left of the view, the view starts at the start.
            if (lastCol >= VisibleColumns && GetColumn(dateFrom.Date, resourceIdx) >= VisibleColumns)
            {
                dt = dateTo.Date;
                r = n;
                Decrement(ref dt, ref r, VisibleColumns - 1);
            }

            int d = (int)(dateFrom.Date - dt).TotalDays;
            int firstCol = d * ResVisibleCount - r + resourceIdx;

            if (firstCol < 0)
            {
                dt = dateFrom.Date;
                r = resourceIdx;
            }

            setFirst(dt, r, true);

            if (dateFrom.TimeOfDay != TimeSpan.Zero || dateTo.TimeOfDay != TimeSpan.Zero)
            {
                // Afterwards the hours are scrolled so the end, then the start, are inside the
                // visible rows. The start is applied last, so it wins when the interval is longer
                // than the view.
                TimeSpan tsTo = (dateFrom.Date != dateTo.Date) ? TimeSpan.FromDays(1) : dateTo.TimeOfDay;
                if (tsTo > FirstHour + VisibleHours - FirstHourOfDay)
                    FirstHour = tsTo - VisibleHours + FirstHourOfDay;
                if (dateFrom.TimeOfDay < FirstHour - FirstHourOfDay)
                    FirstHour = dateFrom.TimeOfDay + FirstHourOfDay;
            }
        }

        internal override void OnMinMaxChange()
        {
            // The view jumps back to MinDate when FirstDate falls before MinDate, or when the
            // columns would not fit before MaxDate.
            if (FirstDate < MinDate.Date || VisibleColumns >= GetColumn(MaxDate.Date, 0))
                FirstDate = MinDate.Date;
        }

        internal override RequestAppointmentsEventArgs CreateRequestAppointmentsArgs()
        {
            DateTime dt = FirstDate;
            int r = FirstResource;
            Increment(ref dt, ref r, VisibleColumns - 1);
            // Requests the whole days shown, from FirstDate up to and including the last visible
            // day.
            return new RequestAppointmentsEventArgs(this, FirstDate, dt.AddDays(1), 0, int.MaxValue);
        }

        private void initHoursDays()
        {
            // Lists are built only while the control is visible or printing. Otherwise both stay
            // empty, which also keeps a hidden control from requesting data.
            if (Visible || IsPrinting)
            {
                RequestAppointmentsEventArgs raa = forceAppointments();
                if (AppointmentOccurrences.Count != 0)
                {
                    currentHours = new List<Appointment>();
                    currentDays = new List<Appointment>();
                    foreach (Appointment occ in AppointmentOccurrences)
                        if (raa.Check(occ))
                            (occ.AllDayEvent && AllDayVisible ? currentDays : currentHours).Add(occ);

                    dayTaskCount = itemsInit(currentDays, out itemsDays);
                    itemsInit(currentHours, out itemsHours);

                    return;
                }
            }
            // Both fields point to one shared static empty list, which nothing here adds to.
            currentHours = currentDays = EmptyArray;
            dayTaskCount = 0;
        }

        /// <summary>
        /// Sorts arr, then gives each appointment a lane (Index) and, for its overlap group, the
        /// number of lanes (Count), separately for each visible resource. An item frees its lane
        /// once its rounded end is no later than the next start. A group closes when its last
        /// active item ends, and every item in it gets the group's lane count. Returns the largest
        /// number of lanes any resource has needed, which is the number of all-day rows.
        /// </summary>
        private int itemsInit(List<Appointment> arr, out CurrentItem[] items)
        {
            arr.Sort();

            int cnt = ResVisibleCount;
            Appointment[][] slots = new Appointment[cnt][];

            for (int i = 0; i < slots.Length; i++)
                slots[i] = new Appointment[1];

            items = new CurrentItem[arr.Count];

            int[] itemCounts = new int[cnt];
            int[] firstNulls = new int[cnt];
            int[] activeCounts = new int[cnt];

            for (int i = 0; i < arr.Count; i++)
            {
                Appointment ap = arr[i];
                int resIdx = ap.VisibleResourceIndex;
                // Items outside the visible resources get no lane and keep a default entry.
                if (resIdx < 0 || resIdx >= slots.Length)
                    continue;
                Appointment[] ares = slots[resIdx];

                // handle the end of appointments

                for (int j = 0; j < ares.Length && activeCounts[resIdx] > 0; j++)
                {
                    if (ares[j] != null)
                    {
                        DateTime bg = round(ap.dateStart, false);
                        DateTime fn = round(ares[j].dateStop, true);
                        // A zero-length item takes up one cell, matching how getHoursRt draws it.
                        if (ares[j].dateStart == ares[j].dateStop)
                            fn += CellTimeSpan;
                        if (fn <= bg)
                        {
                            ares[j] = null;
                            if (--activeCounts[resIdx] == 0)
                            {
                                int i1 = firstNulls[resIdx];
                                for (; i1 < i; i1++)
                                {
                                    Appointment ci = arr[i1];
                                    if (ci.VisibleResourceIndex == resIdx)
                                        items[i1].Count = itemCounts[resIdx];
                                }
                                firstNulls[resIdx] = i1;
                                itemCounts[resIdx] = 0;
                            }
                        }
                    }
                }

                // handle the beginnings

                int j1 = Array.IndexOf(ares, null);
                if (j1 < 0)//everything filled
                {
                    j1 = ares.Length;

                    Appointment[] tmp = new Appointment[ares.Length + 1];
                    ares.CopyTo(tmp, 0);
                    slots[resIdx] = ares = tmp;
                }
                ares[j1] = ap;

                items[i].Index = j1;

                if (j1 >= itemCounts[resIdx])
                    itemCounts[resIdx] = j1 + 1;

                activeCounts[resIdx]++;
            }

            // Groups still open at the end take their lane count here.
            for (int j = 0; j < cnt; j++)
            {
                for (int i = firstNulls[j]; i < arr.Count; i++)
                {
                    Appointment ap = arr[i];
                    if (ap.VisibleResourceIndex == j)
                        items[i].Count = itemCounts[j];
                }
            }

            int max = slots[0].Length;
            for (int j = 1; j < cnt; j++)
                if (slots[j].Length > max)
                    max = slots[j].Length;

            return max;
        }

        // current hours and days - good for exception when not visible and somebody calls this function, not for internal usage.
        private List<Appointment> CurrentHours
        {
            get
            {
                if (currentHours == null)
                    initHoursDays();

                return currentHours;
            }
        }

        // current hours and days - good for exception when not visible and somebody calls this function, not for internal usage.
        private List<Appointment> CurrentDays
        {
            get
            {
                if (currentDays == null)
                    initHoursDays();

                return currentDays;
            }
        }

        /// <exclude/>
        private int DayTaskCount
        {
            get
            {
                if (dayTaskCount == -1)
                    initHoursDays();

                return dayTaskCount;
            }
        }

        internal override void OnResync(bool recalc)
        {
            base.OnResync(recalc);

            if (recalc)
            {
                currentHours = null;
                currentDays = null;
                dayTaskCount = -1;
                // to keep resources all together
                if (Parent is ComboCalendar ? Parent.Parent != null : Parent != null)
                    if (keepAllResources > 0)
                        VisibleColumns = keepAllResources * ResVisibleCount;
                // firstResource is clamped because resources may have been removed.
                if (firstResource >= ResVisibleCount)
                    firstResource = ResVisibleCount - 1;

                if (VisibleColumns % ResVisibleCount == 0)
                    keepAllResources = VisibleColumns / ResVisibleCount;
                else
                    keepAllResources = 0;
            }
            Invalidate();
        }

        private void measures(Graphics g)
        {
            // The label height follows the font, measured with a sample date plus 6 px, unless
            // DaysLabelHeight is set. This runs at the start of each paint, so the layout uses
            // that height.
            labelHeight = DaysLabelHeight != 0 ? DaysLabelHeight : (int)g.MeasureString(SampleDate.ToShortDateString(), Font).Height + 6;
        }

        /// <summary>
        /// The function represents a default method of painting an appointment on scheduler's DailyCalendar.
        /// It is used in OnPaint event and can be used to provide your method of painting - for instance
        /// to create an image of the calendar using a class derived from DailyCalendar.
        /// </summary>
        /// <param name="graphics">The environment to paint on.</param>
        /// <param name="ap">The appointment to paint.</param>
        /// <param name="part">The part of the appointment to be painted. This is valid only by PaintAppointment event
        /// not for internal usage and drawing the calendar by an user.</param>
        /// <seealso cref="DailyCalendar.PaintAppointment">DailyCalendar.PaintAppointment Event</seealso>
        /// <returns>
        /// True if the canvas is still busy and the descendant class should paint another part on it,
        /// and false if the canvas is not busy and anybody could paint another part on the calendar background.
        /// </returns>
        /// <exclude/>
        public override bool DrawAppointment(
            Graphics graphics,
            Appointment ap,
            DrawAppointmentPart part)
        {
            // Appointments on hidden resources are not drawn, and the canvas is reported as busy.
            int resVisible = ap.VisibleResourceIndex;
            if (resVisible < 0)
                return true;

            // the canvas is busy only if the text is visible
            bool canPaint = true;

            Color foreColor = ap.GetForeColor();
            Color busyColor = (ap.BusyColor == Color.Empty) ? SystemColors.Window : ap.BusyColor;

            Color backColor = ap.AllDayEvent && ap.Selected ? SelectedAppointmentColor : ap.GetBackColor();
            if (!paintBack)
                backColor = Color.White;

            Color progColor = ap.ProgressColor;

            if (ap.IsGhost)
            {
                // Ghost appointments are drawn with alpha 102 of 255, about 40% opacity.
                foreColor = Color.FromArgb(102, foreColor);
                busyColor = Color.FromArgb(102, busyColor);
                backColor = Color.FromArgb(102, backColor);
                progColor = Color.FromArgb(102, progColor);
            }

            using (Brush foreBrush = new SolidBrush(foreColor))
            using (Pen linePen = new Pen(ap.AllDayEvent ? ControlPaint.Dark(DaysLabelColorSecond) : LineColor))
            using (SolidBrush busyBrush = new SolidBrush(busyColor))
            using (SolidBrush backBrush = new SolidBrush(backColor))
            {
                TimeSpan hod = ap.AllDayEvent ? TimeSpan.Zero : FirstHourOfDay;
                // isFirst and isLast tell whether the real start and end are on screen. Borders
                // and busy marker ends are drawn only there.
                bool isFirst = GetColumn((ap.Start - hod).Date, resVisible) >= 0;
                bool isLast = GetColumn((ap.End - hod).Date, resVisible) < VisibleColumns;

                List<Rectangle> rects = new List<Rectangle>(GetAppointmentRectangles(ap));
                for (int i = 0; i < rects.Count; i++)
                {
                    Rectangle rt = rects[i];

                    if (!ap.AllDayEvent)
                    {
                        if (ap.Selected)
                            rt = drawAppointmentSelected(graphics, part, linePen, busyBrush, rects, i, rt);

                        if (part != DrawAppointmentPart.Text)
                            drawAppointmentBusy(graphics, ap, linePen, busyBrush, isFirst, isLast, rects, i, rt);

                        rt.X += MarkerWidth;
                        rt.Width -= MarkerWidth;
                    }

                    if (part != DrawAppointmentPart.Text)
                        drawAppointmentText(graphics, ap, ref progColor, linePen, backBrush, isFirst, isLast, rects, i, ref rt);

                    if (part != DrawAppointmentPart.Frames)
                    {
                        rt.Inflate(-2, -2);
                        rt.X -= 1; rt.Width += 2;
                        // The result of PaintImageText decides canPaint. In Text tooltip mode it
                        // starts as true only when the appointment has no tooltip of its own.
                        bool showToolTip = ToolTipMode == ToolTipMode.Text && string.IsNullOrEmpty(ap.ToolTip);

                        if (ap.AllDayEvent)
                            showToolTip = PaintImageText(graphics, rt, ap.GetImages(),
                                ((ImageAlign == default(ImageTextAlign) || ImageAlign == ImageTextAlign.Left) ?
                                ImageHAlign.Left : ImageHAlign.Right),
                                ap.Text, TextAllDayAlign, ap.Font, foreBrush, showToolTip);
                        else
                            showToolTip = PaintImageText(graphics, rt, ap.GetImages(), ImageAlign, ap.Text, TextAlign, ap.Font, foreBrush, showToolTip);

                        if (!showToolTip)
                            canPaint = false;
                    }
                }
            }

            return canPaint;
        }

        private static Rectangle drawAppointmentSelected(
            Graphics graphics,
            DrawAppointmentPart part,
            Pen linePen,
            SolidBrush busyBrush,
            List<Rectangle> rects,
            int i,
            Rectangle rt)
        {
            // PaintAppointment: get the tips of appointment busy
            if (i == 0)
            {
                if (part != DrawAppointmentPart.Text)
                {
                    Rectangle busyRt = new Rectangle(rt.X, rt.Y, rt.Width, 6);
                    graphics.FillRectangle(busyBrush, busyRt);
                    graphics.DrawRectangle(linePen, busyRt);
                }
                rt.Y += 6;
                rt.Height -= 6;
            }
            if (i == rects.Count - 1)
            {
                if (part != DrawAppointmentPart.Text)
                {
                    Rectangle busyRt = new Rectangle(rt.X, rt.Bottom - 6, rt.Width, 6);
                    graphics.FillRectangle(busyBrush, busyRt);
                    graphics.DrawRectangle(linePen, busyRt);
                }
                rt.Height -= 6;
            }
            return rt;
        }

        private static void drawAppointmentText(
            Graphics graphics,
            Appointment ap,
            ref Color progressColor,
            Pen linePen,
            SolidBrush brush,

            bool isFirst,
            bool isLast,
            List<Rectangle> rects,
            int i,
            ref Rectangle rt)
        {
            // PaintAppointment: clear the background
            // get the rectangle with progress
            int progressSize = 0;
            if (ap.Progress > 0)
            {
                // Progress is a percentage of the width: 40 on a 150 px box fills 60 px.
                progressSize = rt.Width * ap.Progress / 100;

                using (Brush progressBrush = new SolidBrush(progressColor))
                    graphics.FillRectangle(progressBrush, rt.Left, rt.Top, progressSize, rt.Height);
            }
            // put rest of brush
            graphics.FillRectangle(brush, rt.Left + progressSize, rt.Top, rt.Width - progressSize, rt.Height);

            if (ap.AllDayEvent)
            {
                // fill upper & lower lines - we don't need left & right that filled previously (as background for overlapping items (moved right)
                graphics.DrawLine(linePen, rt.Left, rt.Top, rt.Right, rt.Top);
                graphics.DrawLine(linePen, rt.Left, rt.Bottom, rt.Right, rt.Bottom);
                if (isFirst && i == 0)
                    graphics.DrawLine(linePen, rt.Left, rt.Top, rt.Left, rt.Bottom);
                if (isLast && i == rects.Count - 1)
                    graphics.DrawLine(linePen, rt.Right, rt.Top, rt.Right, rt.Bottom);
            }
            else
            {
                // rectangle
                graphics.DrawRectangle(linePen, rt);
            }
        }

        private void drawAppointmentBusy(
            Graphics graphics,
            Appointment ap,
            Pen linePen,
            SolidBrush busyBrush,

            bool isFirst,
            bool isLast,
            List<Rectangle> rects,
            int i,
            Rectangle rt)
        {
            // PaintAppointment: hours background
            int tm = GetHourTopPoint((isFirst && i == 0) ? ap.Start.TimeOfDay : FirstHourOfDay);
            int ps = GetHourTopPoint((isLast && i == rects.Count - 1) ? ap.End.TimeOfDay : FirstHourOfDay + CalendarTools.OneDay);
            // Zero-length items get a small triangle instead of a bar.
            if (ap.dateStart == ap.dateStop)
            {
                Point[] busyPointer = new Point[] {
                    new Point(rt.Left, tm),
                    new Point(rt.Left + MarkerWidth, tm),
                    new Point(rt.Left + MarkerWidth, tm + 6)
                };
                graphics.FillPolygon(busyBrush, busyPointer);
                graphics.DrawPolygon(linePen, busyPointer);
            }
            else
            {
                // markers
                graphics.FillRectangle(busyBrush, new Rectangle(rt.Left, tm, MarkerWidth, ps - tm));
                graphics.DrawLine(linePen, rt.Left, rt.Top, rt.Left, rt.Bottom);
                graphics.DrawLine(linePen, rt.Left + MarkerWidth, rt.Top, rt.Left + MarkerWidth, rt.Bottom);
                graphics.DrawLine(linePen, rt.Left, tm, rt.Left + MarkerWidth, tm);
                graphics.DrawLine(linePen, rt.Left, ps, rt.Left + MarkerWidth, ps);
                graphics.DrawLine(linePen, rt.Left, rt.Top, rt.Left + MarkerWidth, rt.Top);
                graphics.DrawLine(linePen, rt.Left, rt.Bottom, rt.Left + MarkerWidth, rt.Bottom);
            }
        }

        private void paintHoursLabel(Graphics g)
        {
            using (Font hoursFont = new Font("Arial", HoursResolution == HoursResolutions.One ? 12 : 18),
                minsFont = new Font("Arial", HoursResolution == HoursResolutions.One ? 7 : 9))
            using (SolidBrush txtBrush = new SolidBrush(ForeColor))
            using (Pen border3D = new Pen(ControlPaint.Dark(HoursLabelColorSecond)))
            {
                bool printAM = AMPM;
                int width = getHoursLabelWidth();

                // Second resolution shifts the labels left by 15 px to make room for "mm:ss".
                int correctSec = HoursResolution == HoursResolutions.Second ? 15 : 0;
                int left = (width - correctSec) / 2 + 2;

                // draw the labels
                Rectangle labels = GetRegionRectangle(Regions.HoursLabel);

                if (paintBack)
                    CalendarTools.FillRectangle(g, labels, HoursLabelColor, HoursLabelColorSecond, false);

                if (TodayMarkerVisible)
                {
                    int cur = GetHourTopPoint(DateTime.Now.TimeOfDay);
                    Color flare = ControlPaint.LightLight(TodayMarkerColor);
                    CalendarTools.FillRectangle(g, new Rectangle(labels.Left, cur - 10, labels.Width, 10),
                        Color.FromArgb(0, flare), flare,
                        true);

                    using (Pen lightPen = new Pen(TodayMarkerColor))
                        g.DrawLine(lightPen, labels.Left, cur, labels.Right, cur);
                }

                TimeSpan ts = CellTimeSpan;
                string label1 = null, label2 = null;
                int pos = 0;
                int itemCount = hourItemCount;
                int i = itemCount;
                // Goes from the bottom row up and includes row -1, one above the visible rows, so
                // that the hour partly in view is still labelled.
                while (--i >= -1)
                {
                    TimeSpan time = CalendarTools.Mul(ts, i) + FirstHour;
                    if (time < TimeSpan.Zero)
                        break;

                    string mins = time.Minutes.ToString("00", CultureInfo.CurrentCulture);

                    bool divisibleBy5, divisibleBy10;
                    switch (HoursResolution)
                    {
                        case HoursResolutions.Second:
                            divisibleBy5 = time.Seconds % 5 == 0;
                            // Under second resolution, the long lines and hour text fall on each
                            // quarter minute.
                            divisibleBy10 = time.Seconds % 15 == 0;
                            mins = time.Minutes.ToString("00", CultureInfo.CurrentCulture) + ":" + time.Seconds.ToString("00", CultureInfo.CurrentCulture);
                            break;

                        case HoursResolutions.QuarterMinute:
                            divisibleBy5 = time.Seconds == 0;
                            divisibleBy10 = time.Minutes % 5 == 0 && divisibleBy5;
                            break;

                        case HoursResolutions.Minute:
                            divisibleBy10 = time.Minutes % 10 == 0;
                            divisibleBy5 = time.Minutes % 5 == 0;
                            break;

                        default:
                            divisibleBy10 = time.Minutes == 0;
                            divisibleBy5 = time.Minutes == 30 && HoursResolution != HoursResolutions.Half;
                            break;
                    }

                    // correct measures of a bar
                    Rectangle bar = GetHourRectangle(time, false);
                    Debug.Assert(bar != Rectangle.Empty);
                    // The label background is later repainted only above the first row. This keeps
                    // the upper band clear of text that overflows from row -1.
                    if (i == 0)
                        labels.Height = labels.Top + bar.Top - 1;

                    // lines
                    int col = left + 2;
                    if (divisibleBy10)
                        col = 0;
                    else if (divisibleBy5)
                        col = col / 2 + 1;

                    g.DrawLine(border3D, col, bar.Top - 1, width - 5, bar.Top - 1);

                    // draw a text
                    if (divisibleBy10)
                    {
                        int add = HoursResolution == HoursResolutions.One ? 0 : 2;

                        int num = time.Hours;
                        if (printAM)
                        {
                            if (num == 0)
                                num = 12;
                            else if (num > 12)
                                num -= 12;
                        }

                        string hrs = num.ToString(CultureInfo.CurrentCulture);
                        float hrsWidth = g.MeasureString(hrs, hoursFont).Width;

                        g.DrawString(hrs, hoursFont, txtBrush, left + 5 - hrsWidth, bar.Top + add);

                        // The minutes or AM/PM text for an hour is drawn one hour late, at the
                        // saved position. The text for the last hour is drawn after the loop.
                        if (time >= FirstHour)
                        {
                            // put hour label
                            if (label1 != null)
                                g.DrawString(label2, minsFont, txtBrush, left, pos);
                            label1 = label2 = mins;
                            pos = bar.Top + add + 1;

                            if (printAM && time.Minutes == 0 && time.Seconds == 0)
                            {
                                label1 = CalendarTools.GetAMPM(0 <= time.Hours && time.Hours < 12);
                                if (time.Hours % 12 == 0)
                                    label2 = label1;
                            }
                        }
                    }
                    else if (divisibleBy5)
                    {
                        g.DrawString(mins, minsFont, txtBrush, left, bar.Top + 3);
                    }
                }
                // final lines and ext
                if (label1 != null)
                    g.DrawString(label1, minsFont, txtBrush, left, pos);

                TimeSpan fin = FirstHour + CalendarTools.Mul(ts, hourItemCount);
                bool fhc = fin.Minutes == 0;

                g.DrawLine(border3D,
                    fhc ? 0 : 29,
                    InternalHeight - 1,
                    width - 5,
                    InternalHeight - 1);

                if (paintBack)
                    CalendarTools.FillRectangle(g, labels, HoursLabelColor, HoursLabelColorSecond, false);

                // put 'up' and 'down' marks to indicate more appointments on the label
                TimeSpan ts1 = FirstHour + VisibleHours;
                bool up = false, down = false;
                foreach (Appointment ap in CurrentHours)
                {
                    // These set the arrows that show more appointments above or below the visible
                    // hours.
                    if (ap.dateStop.TimeOfDay <= FirstHour) up = true;
                    if (ap.dateStart.TimeOfDay >= ts1) down = true;
                }
                if (up) g.DrawImage(PrivoTra.Properties.Resources.MoreUp, width - PrivoTra.Properties.Resources.MoreUp.Width, InternalHeight - itemCount * hourTaskHeight - HorizontalScrollBarHeight - 1);
                if (down) g.DrawImage(PrivoTra.Properties.Resources.MoreDown, width - PrivoTra.Properties.Resources.MoreDown.Width, InternalHeight - HorizontalScrollBarHeight - 8);
            }
        }

        /// <summary>
        /// This event is used to customize paint method of a label which is a part of the calendar's days list (so displayed in upper part of
        /// a calendar, not following a hours workspace).
        /// </summary>
        [Category("Appearance")]
        [Description("This event enable you to create your own method of painting a day label in a daily calendar.")]
        public event PaintLabelEventHandler PaintDayLabel;

        /// <summary>
        /// Runs PaintDayLabel event.
        /// </summary>
        protected virtual void OnPaintDayLabel(PaintLabelEventArgs args)
        {
            if (PaintDayLabel != null)
                PaintDayLabel(this, args);
        }

        private void paintDaysLabel(Graphics g)
        {
            // draw the days

            Rectangle days = GetRegionRectangle(Regions.DaysLabel);
            if (days.Width <= 0)
                return;

            DateTime today = DateTime.Today;

            using (Pen border3D = new Pen(ControlPaint.Dark(DaysLabelColorSecond), 1.0f))
            using (StringFormat sf = new StringFormat(StringFormatFlags.DisplayFormatControl))
            using (Brush txtBrush = new SolidBrush(ForeColor))
            {
                CalendarTools.SetAlignment(sf, TextHeaderAlign);
                if (DaysLabelHeight == 0)
                {
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    sf.FormatFlags |= StringFormatFlags.NoWrap;
                }

                PaintLabelEventArgs pargs = new PaintLabelEventArgs(g);

                // One label is drawn per day while its resource-0 column is visible. A handler
                // that sets UserPaint takes over drawing that label.
                for (DateTime n = FirstDate; GetColumn(n, 0) < VisibleColumns; n = n.AddDays(1))
                {
                    pargs.date = n;
                    if (n > MaxDate)
                        break;
                    Rectangle rt = getDayRectangle(days, n);
                    if (rt.Width <= 0 || rt.Height <= 0)
                        break;

                    // painting of the label...
                    pargs.UserPaint = false;
                    OnPaintDayLabel(pargs);
                    if (pargs.UserPaint)
                        continue;

                    Color flare = DaysLabelColorSecond;
                    bool isToday = TodayMarkerVisible && n == today;
                    if (isToday)
                        flare = ControlPaint.LightLight(TodayMarkerColor);
                    if (paintBack)
                        CalendarTools.FillRectangle(g, rt, DaysLabelColor, flare, true);

                    if (isToday)
                    {
                        using (Pen todayPen = new Pen(TodayMarkerColor))
                        {
                            g.DrawLine(todayPen, rt.Left, rt.Bottom - 3, rt.Right, rt.Bottom - 3);
                        }
                    }
                    CalendarTools.DrawBorder3D(g, rt);

                    rt.Inflate(-2, -2);

                    if (rt.Width > 0)
                    {
                        string txt;
                        try
                        {
                            // A bad format string in DateLabelFormat shows a fixed text instead of
                            // throwing during painting.
                            txt = string.Format(CultureInfo.CurrentCulture, DateLabelFormat, n);
                        }
                        catch (FormatException)
                        {
                            txt = PrivoTra.Properties.Resources.StrInvalidFormat;
                        }
                        g.DrawString(txt, Font, txtBrush, rt, sf);
                    }
                }
            }
        }

        private void paintResourcesLabel(Graphics g)
        {
            // draw resource labels if any resources added
            Rectangle res = GetRegionRectangle(Regions.ResourcesLabel);
            if (res.Width <= 0)
                return;

            using (Pen border3D = new Pen(ControlPaint.Dark(ResourcesLabelColorSecond), 1.0f))
            using (Brush txtBrush = new SolidBrush(ForeColor))
            {
                if (paintBack)
                    CalendarTools.FillRectangle(g, res, ResourcesLabelColor, ResourcesLabelColorSecond, true);

                DateTime date;
                int r;
                // Walks the visible columns through Increment, so the resource wraps to 0 at each
                // new day.
                for (date = FirstDate, r = FirstResource; GetColumn(date, r) < VisibleColumns; Increment(ref date, ref r, 1))
                {
                    if (date > MaxDate)
                        break;
                    Resource resource = Resources.Visible[r];
                    Rectangle rt = getResourceRectangle(res, date, r);
                    if (rt.Left > res.Right)
                        break;

                    CalendarTools.DrawBorder3D(g, rt);

                    rt.Inflate(-2, -2);

                    PaintImageText(g, rt, resource.GetImages(), ResourceImageAlign, resource.Text, TextHeaderAlign, null, txtBrush, false);
                }
            }
        }

        private void paintDaysWorkspace(Graphics g)
        {
            // draw the background
            Rectangle cells = getDaysWorkspaceRt();
            if (cells.Width <= 0 || cells.Height <= 0)
                return;

            // draw cells
            using (Brush mouseBrush = new SolidBrush(SelectedDayColor))
            using (Pen border3D = new Pen(ControlPaint.Dark(DaysLabelColorSecond), 1.0f))
            {
                // paint header if any
                if (paintBack)
                    CalendarTools.FillRectangle(g, cells, DaysWorkspaceColor, DaysWorkspaceColorSecond, true);

                if (!AllDayVisible)
                    return;

                DateTime dt = FirstDate;
                int r = FirstResource;
                for (; ; )
                {
                    if (dt > MaxDate)
                        break;

                    Rectangle rt = getResourceRectangle(cells, dt, r);

                    if (rt.Left > cells.Right)
                        break;

                    rt.Width -= 1; rt.X += 1;
                    if (paintBack)
                    {
                        // A day cell is highlighted only when the selection covers the whole
                        // logical day for that resource.
                        if (SelectedDateBegin <= dt + FirstHourOfDay && dt.AddDays(1) + FirstHourOfDay <= SelectedDateEnd && Resources.Visible[r].Index == SelectedResource)
                            g.FillRectangle(mouseBrush, rt);
                    }
                    g.DrawLine(border3D, rt.Right, rt.Top, rt.Right, rt.Bottom);

                    Increment(ref dt, ref r, 1);
                }

                // paint appointments that are all day events
                PaintShadows(g, CurrentDays, MarkerWidth, false);
                foreach (Appointment ap in CurrentDays)
                    InvokePaintAppointment(new PaintAppointmentEventArgs(g, ap));
            }
        }

        private void paintHoursWorkspace(Graphics g)
        {
            // draw the background
            Rectangle cells = GetRegionRectangle(Regions.HoursWorkspace);
            if (cells.Width <= 0 || cells.Height <= 0)
                return;

            // draw cells
            using (Brush mouseBrush = new SolidBrush(SelectedColor))
            using (Pen linePen = new Pen(LineColor, 1.0f))
            using (Pen dotPen = new Pen(LineColor, 1.0f))
            {
                // Cell highlighting in the hour grid applies only to selections that do not run
                // between two day boundaries. Whole-day selections are shown in the top band
                // instead.
                bool plainDays = SelectedDateBegin.TimeOfDay != FirstHourOfDay || SelectedDateEnd.TimeOfDay != FirstHourOfDay;
                TimeSpan margin = CellTimeSpan;
                dotPen.DashStyle = DashStyle.Dot;

                // values don't depend on date/resource - but we redraw values when date changes
                DateTime dt = FirstDate;
                int r = FirstResource;
                GetDayInfoEventArgs day = null;
                ResourceInfo calResource = null;
                int cnt = VisibleColumns;
                for (int d = 0; d < cnt; d++, Increment(ref dt, ref r, 1))
                {
                    if (dt > MaxDate)
                        break;

                    Resource resource = Resources.Visible[r];
                    Rectangle ds = getResourceRectangle(cells, dt, r);
                    g.DrawLine(linePen, ds.Right - 1, ds.Top, ds.Right - 1, ds.Bottom);

                    // gets resource and calendar working hours
                    // every column has it's own calendar color label,
                    // and after checking for every occurence of appointments on it
                    // for resource getting colors with critera of the resource

                    if (day == null || day.Date != dt)
                    {
                        day = new GetDayInfoEventArgs(this, dt);
                        OnGetDayInfo(day);
                        calResource = new ResourceInfo(day);
                    }

                    ResourceInfo resInfo =
                        (day.resourcesInfo == null) ?
                        null :
                        day.resourcesInfo[resource.Index];

                    // paint ds rectangle
                    // paint header if any
                    if (paintBack && ds.Width > 0)
                        CalendarTools.FillRectangle(g, ds, day.WorkHourColor, day.WorkHourColorSecond, true);

                    Color busy = SystemColors.Window;
                    // we paint the busy hours of all appointments
                    // reverse painting - the first item is the highest appointment
                    // in this case (hours only appointments) - the lowest one
                    int i = CurrentDays.Count;
                    // The busy strip takes its color from the first match, counted from the end of
                    // the all-day list.
                    while (--i >= 0)
                    {
                        Appointment ap = CurrentDays[i];
                        if (ap.dateStart <= dt && dt < ap.dateStop &&
                            ap.BusyColor != Color.Empty && ap.ResourceIndex == resource.Index)
                        {
                            busy = ap.BusyColor;
                            break;
                        }
                    }

                    Color resBackColor = Color.Empty;
                    // A resource's own back color takes priority. After it comes the work-hour
                    // color from day info.
                    bool thisCalendarResource = Resources.Count > 0 && resource.BackColor != Color.Empty;
                    if (thisCalendarResource)
                        resBackColor = resource.BackColor;
                    else if (resInfo != null)
                        resBackColor = resInfo.WorkHourColor;
                    if (resInfo == null)
                        resInfo = calResource;

                    using (Brush freebrush = new SolidBrush(resInfo.FreeHourColor))
                    using (Brush busyBrush = new SolidBrush(busy))
                    using (Brush resBackBrush = (resBackColor == Color.Empty) ? null : new SolidBrush(resBackColor))
                    {
                        for (int durIdx = hourItemCount; --durIdx >= 0; )
                        {
                            TimeSpan tmx = FirstHour + CalendarTools.Mul(margin, durIdx);
                            DateTime dtx = dt.Add(tmx);
                            bool workHour;
                            if (resInfo != null)
                                workHour = resInfo.WorkHourBegin <= tmx && tmx < resInfo.WorkHourEnd;
                            else
                                workHour = day.WorkHourBegin <= tmx && tmx < day.WorkHourEnd;
                            if (workHour && day.FreeDay)
                                workHour = false;

                            // fill the rectangle without the lines
                            Rectangle destRt = GetHourRectangle(tmx, true);
                            destRt.Intersect(ds);

                            // fill dest rectangle (part in the cell rectangle)
                            bool fullDestRt = true;

                            Brush backBrush = freebrush;

                            // Precedence, from first to last: selection, a color from GetColor,
                            // the resource back color, then the free-hour color. Work hours
                            // without a resource color are left with the day background.
                            if (plainDays && SelectedDateBegin <= dtx && dtx < SelectedDateEnd && resource.Index == SelectedResource)
                                backBrush = mouseBrush;
                            else
                            {
                                Color c = resInfo.GetColor(tmx, margin);
                                if (c.IsEmpty)
                                    c = day.GetColor(tmx, margin);

                                if (!c.IsEmpty)
                                {
                                    using (Brush brush = new SolidBrush(c))
                                    {
                                        g.FillRectangle(brush, destRt);
                                    }
                                    fullDestRt = false;
                                }

                                if (resBackBrush != null && (workHour || thisCalendarResource))
                                    backBrush = resBackBrush;
                                else if (workHour)
                                    fullDestRt = false;
                            }

                            if (fullDestRt && paintBack && destRt.Width > 0)
                                g.FillRectangle(backBrush, destRt);
                        }

                        for (int durIdx = hourItemCount; --durIdx >= 0; )
                        {
                            TimeSpan tmx = FirstHour + CalendarTools.Mul(margin, durIdx);
                            Rectangle destRt = GetHourRectangle(tmx, true);
                            destRt.Intersect(ds);

                            // Lines on whole hours are solid, and the rest are dotted.
                            bool isBolded = tmx.Minutes == 0 && tmx.Seconds == 0;
                            g.DrawLine(isBolded ? linePen : dotPen, destRt.Left, destRt.Top - 1, destRt.Right, destRt.Top - 1);
                        }

                        if (!paintBack)
                        {
                            ds.Y -= 1;
                            g.DrawLine(linePen, ds.Left, ds.Top, ds.Right, ds.Top);
                        }

                        g.FillRectangle(busyBrush, new Rectangle(ds.Location, new Size(6, ds.Height)));
                        g.DrawLine(linePen, ds.Left, ds.Top, ds.Left, ds.Bottom);
                        g.DrawLine(linePen, ds.Left + 6, ds.Top, ds.Left + 6, ds.Bottom);
                    }
                }

                // paint appointments that are not all day events
                PaintShadows(g, CurrentHours, MarkerWidth, false);
                InvokePaintAppointments(g, CurrentHours);
            }
        }

        private void paintLinks(Graphics g)
        {
            Rectangle viewRt = GetRegionRectangle(Regions.HoursWorkspace);

            // we have to paint the links
            using (Pen linePen = new Pen(ControlPaint.Dark(LineColor), 2.0f))
            {
                linePen.DashStyle = DashStyle.Dash;

                foreach (Appointment ap in Appointments)
                {
                    int rd = ap.VisibleResourceIndex;
                    foreach (Appointment post in ap.Successors)
                    {
                        // find top of 'ap' and 'post' and both rectangles
                        int dr = post.VisibleResourceIndex;
                        // Links are drawn only between timed, visible appointments from the same
                        // collection.
                        if (rd >= 0 && dr >= 0 && !ap.AllDayEvent && !post.AllDayEvent && ap.coll == post.coll)
                        {
                            int dstHour = GetHourTopPoint(ap.End.TimeOfDay);
                            int sucHour = GetHourTopPoint(post.Start.TimeOfDay);

                            if (viewRt.Top - 2 <= sucHour && sucHour <= viewRt.Bottom)
                            {
                                // dst is the one on the lower visible resource index. The line
                                // runs from its left edge to the right edge of the other one,
                                // using the last rectangle of each.
                                Appointment dst = rd < dr ? ap : post;
                                Appointment suc = rd < dr ? post : ap;

                                int dstLeft = int.MinValue;
                                int sucRight = int.MinValue;

                                int col = GetColumn(dst.dateStop.Date, rd);
                                if (col >= VisibleColumns)
                                    continue;

                                if (col < 0)
                                    dstLeft = viewRt.Left;
                                else
                                {
                                    foreach (Rectangle rt in GetAppointmentRectangles(dst))
                                        dstLeft = rt.Left;

                                    if (dstLeft == int.MinValue)
                                        continue;
                                }

                                col = GetColumn(suc.dateStart.Date, dr);
                                if (col < 0)
                                    continue;

                                if (col >= VisibleColumns)
                                    sucRight = viewRt.Right;
                                else
                                {
                                    foreach (Rectangle rt in GetAppointmentRectangles(suc))
                                        sucRight = rt.Right;

                                    if (sucRight == int.MinValue)
                                        continue;
                                }

                                // draw the line
                                g.DrawLine(linePen, dstLeft, dstHour, sucRight, sucHour);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// This event used by Invalidate and repaint calendar.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // This runs before painting starts, so the list of appointments that did not fit is
            // rebuilt on every paint.
            noFittedAps.Clear();
            Graphics g = e.Graphics;

            // determine measures
            measures(g);

            // base of painting
            paintHoursWorkspace(g);
            paintHoursLabel(g);
            paintDaysLabel(g);
            paintResourcesLabel(g);
            paintDaysWorkspace(g);
            paintLinks(g);
            paintScrollbarSpace(g);

            baseOnPaint(e);
        }

        internal override void beforePrint()
        {
            // Saves the view state. afterPrint puts it back once the page is done.
            printInfo.Data["FirstDate"] = FirstDate;
            printInfo.Data["FirstResource"] = FirstResource;
            printInfo.Data["FirstHour"] = FirstHour;

            // Later horizontal pages continue from the column saved by the previous page.
            if (printInfo.HorizontalPageNumber > 0)
            {
                DateRes dri = (DateRes)printInfo.GetDataH();
                FirstDate = dri.Date;
                FirstResource = dri.Resource;
            }

            DateRes dr = new DateRes(FirstDate, FirstResource);
            printInfo.printedBeginDateTime = FirstDate;
            Increment(ref dr.Date, ref dr.Resource, VisibleColumns);
            printInfo.printedEndDateTime = dr.Date;
            printInfo.hasPageAtRight = dr.Date < MaxDate || (dr.Date == MaxDate && dr.Resource < this.Resources.Visible.Count);
            if (printInfo.hasPageAtRight)
            {
                printInfo.SetDataH(dr);
            }

            printInfo.printedFirstResource = 0;
            printInfo.printedLastResource = ResCount - 1;
            printInfo.hasPageAtBottom = false;
        }

        internal override void afterPrint()
        {
            FirstDate = (DateTime)printInfo.Data["FirstDate"];
            FirstResource = (int)printInfo.Data["FirstResource"];
            FirstHour = (TimeSpan)printInfo.Data["FirstHour"];
        }
        #endregion

        #region Date and Appointment Search

        // doesn't handle cells out of calendar

        /// <summary>
        /// Determines which regions of the calendar are under the point [may be in the menu method].
        /// </summary>
        /// <param name="pt">Point in calendars coordinates.</param>
        /// <returns>Region containing point specified. One of DailyCalendar.Regions enumeration.</returns>
        /// <seealso cref="PrivoTra.Calendars.DailyCalendar.Regions">DailyCalendar.Regions Enumeration</seealso>
        public Regions HitTest(Point pt)
        {
            // Checked in this order because the rectangles can overlap. Points that match no other
            // region count as the day label.
            if (GetRegionRectangle(Regions.DaysWorkspace).Contains(pt))
                return Regions.DaysWorkspace;

            if (GetRegionRectangle(Regions.ResourcesLabel).Contains(pt))
                return Regions.ResourcesLabel;

            if (GetRegionRectangle(Regions.HoursLabel).Contains(pt))
                return Regions.HoursLabel;

            if (GetRegionRectangle(Regions.HoursWorkspace).Contains(pt))
                return Regions.HoursWorkspace;
            // days label for pt=x=...y=0
            return Regions.DaysLabel;
        }

        private DateTime HitDayTest(Point pt)
        {
            DateTime dt = FirstDate;

            Rectangle cell;
            for (; ; )
            {
                cell = GetDayRectangle(dt);
                // Returns MinValue once the cells pass the right edge without containing the
                // point.
                if (cell.Left > InternalWidth)
                    return DateTime.MinValue;
                if (cell.Contains(pt))
                    break;

                dt = dt.AddDays(1);
            }

            return dt;
        }

        private TimeSpan HitHourTest(Point pt)
        {
            if (pt.X < 0 || pt.X >= clientWidth)
                return TimeSpan.MinValue;

            int cnt = hourItemCount;

            // Rows are counted up from the bottom. Points above the first row return MinValue.
            int dts = InternalHeight - cnt * hourTaskHeight - HorizontalScrollBarHeight;
            if (pt.Y < dts)
                return TimeSpan.MinValue;
            dts = pt.Y - dts;

            dts /= hourTaskHeight;

            TimeSpan time = FirstHour + CalendarTools.Mul(CellTimeSpan, dts);

            return time;
        }

        /// <summary>
        /// A method which finds the time element on a calendar corresponding to a point.
        /// </summary>
        /// <param name="pt">A point in calendar's client coordinates.</param>
        /// <returns>A result of Date + Time of a calendar's maximum resolution corresponding to a point or DateTime.MinValue
        /// if no calendar matches point specified.</returns>
        public override DateTime HitDateTimeTest(Point pt)
        {
            DateTime date = HitDayTest(pt);
            if (date == DateTime.MinValue)
                return DateTime.MinValue;

            TimeSpan time = HitHourTest(pt);
            if (time == TimeSpan.MinValue)
                time = TimeSpan.Zero;
            else if (time < FirstHourOfDay)
                time += CalendarTools.OneDay;
            return date + time;
        }

        /// <summary>
        /// A method searching index of resource corresponding to a point under to mouse cursor.
        /// </summary>
        /// <param name="pt">Client coordinates of calendar for point.</param>
        /// <returns>
        /// The index of resource.</returns>
        public override int HitResourceTest(Point pt)
        {
            Rectangle vRt = new Rectangle(getHoursLabelWidth(), 0, InternalWidth - getHoursLabelWidth() - VerticalScrollBarWidth, InternalHeight);

            DateTime n = FirstDate;
            int r = FirstResource;
            Rectangle resRt;
            int resIdx;

            for (; ; )
            {
                resRt = getResourceRectangle(vRt, n, r);
                if (resRt.Contains(pt))
                {
                    resIdx = Resources.Visible[r].Index;
                    break;
                }
                // Points past the last column fall back to resource index 0.
                if (resRt.Left > vRt.Right)
                {
                    resIdx = 0;
                    break;
                }
                Increment(ref n, ref r, 1);
            }
            return resIdx;
        }

        /// <exclude/>
        public override Appointment HitAppointmentTest(Point pt)
        {
            // Selected items are searched first, so their enlarged handles win over items beneath
            // them.
            bool hour = HitTest(pt) == Regions.DaysWorkspace;
            if (hour)
            {
                // search the selected ones
                foreach (Appointment ap in CurrentDays)
                    if (ap.Selected)
                    {
                        foreach (Rectangle r in GetAppointmentRectangles(ap))
                            if (r.Contains(pt))
                                return ap;
                    }

                foreach (Appointment ap in CurrentDays)
                    if (!ap.Selected)
                    {
                        foreach (Rectangle r in GetAppointmentRectangles(ap))
                            if (r.Contains(pt))
                                return ap;
                    }
            }
            else
            {
                // search the selected ones
                foreach (Appointment ap in CurrentHours)
                    if (ap.Selected)
                    {
                        foreach (Rectangle r in GetAppointmentRectangles(ap))
                            if (r.Contains(pt))
                                return ap;
                    }

                foreach (Appointment ap in CurrentHours)
                    if (!ap.Selected)
                    {
                        foreach (Rectangle r in GetAppointmentRectangles(ap))
                            if (r.Contains(pt))
                                return ap;
                    }
            }
            return null;
        }
        #endregion

        #region Dragging Methods Implementation
        internal override BaseCalendar.AppRegion HitAppointmentRegion(Appointment ap, Point pt)
        {
            int rd = ap.VisibleResourceIndex;

            if (rd < 0)
                return AppRegion.None;

            List<Rectangle> rects = new List<Rectangle>(GetAppointmentRectangles(ap));

            bool isFirst = GetColumn((ap.Start - FirstHourOfDay).Date, rd) >= 0;
            bool isLast = GetColumn((ap.End - FirstHourOfDay).Date, rd) < VisibleColumns;

            for (int i = 0; i < rects.Count; i++)
            {
                Rectangle rt = rects[i];

                if (rt.Contains(pt))
                {
                    if (ap.AllDayEvent)
                    {
                        // All-day resize margins are 3 px wide. They are offered only on an end
                        // that is visible, and only while that end lies inside the shown dates.
                        if (isFirst && i == 0 && rt.Left <= pt.X && pt.X < rt.Left + 3 && ap.dateStart >= FirstDate)
                            return AppRegion.BeginMargin;
                        if (isLast && i == rects.Count - 1 && rt.Right - 3 <= pt.X && pt.X < rt.Right && ap.dateStop <= FirstDate.AddDays(VisibleColumns))
                            return AppRegion.EndMargin;
                    }
                    else
                    {
                        if (rt.X <= pt.X && pt.X < rt.X + MarkerWidth)
                            return AppRegion.Marker;

                        // Selected timed items have 6 px handles, and other items 3 px.
                        int selHeight = ap.Selected ? 6 : 3;
                        if (rt.Top <= pt.Y && pt.Y < rt.Top + selHeight && i == 0)
                            return AppRegion.BeginMargin;

                        if (rt.Bottom - selHeight <= pt.Y && pt.Y < rt.Bottom && i == rects.Count - 1)
                            return AppRegion.EndMargin;
                    }

                    return AppRegion.Content;
                }
            }

            return AppRegion.None;
        }

        private TimeSpan cursorTime
        {
            get
            {
                // A selection between two midnights moves in whole days. Otherwise it moves by one
                // cell.
                if (SelectedDateBegin.TimeOfDay == TimeSpan.Zero && SelectedDateEnd.TimeOfDay == TimeSpan.Zero)
                    return CalendarTools.OneDay;
                return CellTimeSpan;
            }
        }

        internal override void checkSelected()
        {
            if (SelectedDateBegin == DateTime.MinValue)
            {
                SelectedDateBegin = FirstDate.Add(FirstHour);
                SelectedDateEnd = SelectedDateBegin;
            }
        }

        internal override void updateSelection(DateTime dateBegin, DateTime dateEnd, int resource, bool growEnd, bool ensureSelection)
        {
            // When date changes are not allowed, selections outside the visible days are ignored.
            if (!AllowDateChange)
            {
                if (dateBegin.Date < FirstDate)
                    return;

                DateTime to = FirstDate;
                int r = FirstResource;
                Increment(ref to, ref r, VisibleColumns - 1);
                if (dateEnd > to.AddDays(1))
                    return;
            }

            base.updateSelection(dateBegin, dateEnd, resource, growEnd, ensureSelection);
        }

        internal override bool processKey(KeyEventArgs e)
        {
            int ri;
            switch (e.KeyData)
            {
                case Keys.Down:
                case Keys.Down | Keys.Shift:
                    moveCursor(e.Shift, CellTimeSpan, cursorTime, SelectedResource);
                    return true;

                case Keys.Up:
                case Keys.Up | Keys.Shift:
                    moveCursor(e.Shift, -CellTimeSpan, cursorTime, SelectedResource);
                    return true;

                case Keys.Right:
                case Keys.Right | Keys.Shift:
                    if (addColumnIndex(1, out ri))
                        moveCursor(e.Shift, CalendarTools.OneDay, cursorTime, ri);
                    return true;

                case Keys.Left:
                case Keys.Left | Keys.Shift:
                    if (addColumnIndex(-1, out ri))
                        moveCursor(e.Shift, -CalendarTools.OneDay, cursorTime, ri);
                    return true;

                case Keys.Home:
                case Keys.Home | Keys.Shift:
                    moveCursor(e.Shift, SelectedDateBegin.Date + WorkHourBegin, cursorTime, SelectedResource);
                    return true;

                case Keys.End:
                case Keys.End | Keys.Shift:
                    moveCursor(e.Shift, SelectedDateEnd.Date + WorkHourEnd - CellTimeSpan, cursorTime, SelectedResource);
                    return true;

                case Keys.Home | Keys.Control:
                case Keys.Home | Keys.Shift | Keys.Control:
                    moveCursor(e.Shift, SelectedDateBegin.Date + FirstHourOfDay, cursorTime, SelectedResource);
                    return true;

                case Keys.End | Keys.Control:
                case Keys.End | Keys.Shift | Keys.Control:
                    moveCursor(e.Shift, SelectedDateEnd.Date + FirstHourOfDay - CellTimeSpan, cursorTime, SelectedResource);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Steps the selected resource. When the step wraps past either end, it returns true with
        /// the wrapped resource, and the caller also moves by a day. Without resources it always
        /// returns true. Otherwise it updates SelectedResource itself and returns false, so the
        /// date stays put.
        /// </summary>
        private bool addColumnIndex(int delta, out int resourceIndex)
        {
            resourceIndex = SelectedResource;
            if (!isResourceBar)
                return true;

            resourceIndex = Resources.GetVisibleIndex(resourceIndex);
            resourceIndex = resourceIndex + delta;

            if (resourceIndex >= Resources.Visible.Count)
            {
                resourceIndex = Resources.Visible[0].Index;
                return true;
            }
            if (resourceIndex < 0)
            {
                resourceIndex = Resources.Visible[Resources.Visible.Count - 1].Index;
                return true;
            }

            resourceIndex = Resources.Visible[resourceIndex].Index;
            SelectedResource = resourceIndex;

            return false;
        }

        /// <summary>
        /// Tab order goes through all-day items first, then timed ones. getPrevious walks the same
        /// order backwards.
        /// </summary>
        internal override Appointment getNext(Appointment ap)
        {
            if (ap == null)
            {
                if (CurrentDays.Count > 0)
                    return CurrentDays[0];
                if (CurrentHours.Count > 0)
                    return CurrentHours[0];
            }
            else
            {
                int idx = CurrentDays.IndexOf(ap);
                if (idx >= 0)
                {
                    idx++;
                    if (idx < CurrentDays.Count)
                        return CurrentDays[idx];
                    idx = 0;
                }
                else
                    idx = CurrentHours.IndexOf(ap) + 1;

                if (idx < CurrentHours.Count)
                    return CurrentHours[idx];
            }

            return null;
        }

        internal override Appointment getPrevious(Appointment ap)
        {
            if (ap == null)
            {
                if (CurrentHours.Count > 0)
                    return CurrentHours[CurrentHours.Count - 1];
                if (CurrentDays.Count > 0)
                    return CurrentDays[CurrentDays.Count - 1];
            }
            else
            {
                int idx = CurrentHours.IndexOf(ap);
                if (idx > 0)
                    return CurrentHours[idx - 1];

                if (idx == 0)
                    idx = CurrentDays.Count;
                else
                    idx = CurrentDays.IndexOf(ap);

                if (--idx >= 0)
                    return CurrentDays[idx];
            }

            return null;
        }

        internal override void invokeClick(MouseEventArgs e)
        {
            switch (HitTest(e.Location))
            {
                case Regions.DaysWorkspace:
                    OnDateTimeClick(new DateTimeClickEventArgs(HitDayTest(e.Location), true, HitResourceTest(e.Location), this, e));
                    break;

                case Regions.ResourcesLabel:
                    OnResourceClick(new ResourceClickEventArgs(HitResourceTest(e.Location), this, e));
                    break;

                case Regions.HoursLabel:
                    {
                        TimeSpan tm = HitHourTest(e.Location);
                        if (tm >= TimeSpan.Zero)
                            OnDateTimeClick(
                                new DateTimeClickEventArgs(
                                new DateTime(1, 1, 1) + tm,
                                false, -1, this, e));
                    }
                    break;

                case Regions.HoursWorkspace:
                    OnDateTimeClick(new DateTimeClickEventArgs(HitDateTimeTest(e.Location), false, HitResourceTest(e.Location), this, e));
                    break;

                case Regions.DaysLabel:
                    OnDateTimeClick(new DateTimeClickEventArgs(HitDayTest(e.Location), true, -1, this, e));
                    break;
            }
        }

        internal override bool mouseClick(MouseEventArgs e, bool grow)
        {
            Point pt = new Point(e.X, e.Y);
            DateTime selectedDate = HitDayTest(pt);
            if (selectedDate == DateTime.MinValue)
                return false;

            TimeSpan span = CalendarTools.OneDay;
            int resource = -1;

            Regions hit = HitTest(pt);
            switch (hit)
            {
                case Regions.ResourcesLabel:
                case Regions.DaysWorkspace:
                    if (!AllDayVisible)
                        return false;

                    resource = HitResourceTest(pt);
                    // Day selections start at the logical day boundary and span one day. Hour
                    // selections span one cell.
                    selectedDate += FirstHourOfDay;
                    break;

                case Regions.HoursLabel:
                case Regions.HoursWorkspace:
                    TimeSpan selectedTimeSpan = HitHourTest(pt);
                    if (selectedTimeSpan == TimeSpan.MinValue)
                        return false;
                    if (hit == Regions.HoursWorkspace)
                        resource = HitResourceTest(pt);
                    selectedDate += selectedTimeSpan;
                    span = CellTimeSpan;
                    break;

                case Regions.DaysLabel:
                    if (!AllDayVisible)
                        return false;

                    selectedDate += FirstHourOfDay;
                    break;
            }

            if (resource < 0)
                resource = SelectedResource;

            Appointments.UnselectAll();
            moveCursor(grow, selectedDate, span, resource);
            return true;
        }

        internal override Cursor getCursorAppearance(Point pt, Appointment ap)
        {
            return ap.AllDayEvent ? Cursors.SizeWE : Cursors.SizeNS;
        }

        internal override bool recalcPointOnDrag(ref Point pt)
        {
            if (!AllDayVisible)
            {
                Regions reg = HitTest(pt);
                if (reg == Regions.ResourcesLabel || reg == Regions.DaysLabel)
                    return false;
            }
            GrowAppointmentHandler mh = mouseHandler as GrowAppointmentHandler;
            // This offsets the point by the 6 px handle of the selected item being resized, so the
            // edge follows the cursor.
            if (mh != null && !mh.Appointment.AllDayEvent && mh.Appointment.Selected)
                if (mh.Begin)
                    pt.Y += 6;
                else
                    pt.Y -= 6;

            return true;
        }

        internal override bool recalcAllDayOnDrag(Point pt, Appointment ap)
        {
            if (!AllDayVisible)
                return false;

            Regions reg = HitTest(pt);
            return reg == Regions.DaysWorkspace || reg == Regions.DaysLabel;
        }
        #endregion
    }
}
