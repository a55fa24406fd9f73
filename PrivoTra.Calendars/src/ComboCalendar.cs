/*
 * ComboCalendar hosts up to four child calendars: one daily calendar that serves both the Daily
 * and WorkWeek views, plus weekly, monthly and resource-scheduler calendars. Each child is created
 * only when its property is first read, and only while Views allows it. Only the child behind
 * CurrentView is shown, sized to fill the area below the toolbar. Most date, selection and
 * scrolling members forward to that child, and switching views carries the selection, first date
 * and resource across and repoints the shared Appointments and Resources at the new child. Toolbar
 * buttons edit the first selected appointment and are refreshed after every resync or selection
 * change. An optional MonthCalendar is kept in step both ways, with a counter suppressing echoes
 * and a timer batching the bold-date refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Globalization;
using System.Runtime.InteropServices;
using PrivoTra.Core;
using PrivoTra.Calendars.Design;

namespace PrivoTra.Calendars
{
    /// <summary>
    /// Combined calendar, a control containing daily, weekly, monthly and scheduler calendar.
    /// It offers a set of traditional Windows calendar control commands with a toolbar, rememmbers states of previous calendar 
    /// controls (for example in defined time intervals) and synchronizes it.
    /// </summary>
    [DesignerCategory("component")]
    [ComVisible(true)]
    [Guid("182C9E83-5B0B-4029-86EF-9146883F77BA")]
    [Designer(typeof(BaseCalendarDesigner), typeof(IDesigner))]
    [ToolboxItem(true)]
    public class ComboCalendar : RootCalendar
    {
        #region properties
        /// <summary>
        /// Order in which views are tried when the current one stops being allowed, and in which
        /// view buttons are walked. Each entry is a single flag, because getButton and
        /// getButtonDrop throw on anything else.
        /// </summary>
        private static readonly CalendarView[] EnumViews = new CalendarView[] { 
            CalendarView.Daily, CalendarView.WorkWeek, CalendarView.Weekly, CalendarView.Monthly, CalendarView.Scheduler };
        /// <summary>
        /// Bit set of views the control may show. The Views setter rejects zero, so at least one
        /// bit is always set here.
        /// </summary>
        private CalendarView views = CalendarView.Daily | CalendarView.WorkWeek | CalendarView.Weekly | CalendarView.Monthly | 
            CalendarView.Scheduler;
        private const CalendarView AllViews = CalendarView.Daily | CalendarView.WorkWeek | CalendarView.Weekly | CalendarView.Monthly |
            CalendarView.Scheduler;
        /// <summary>
        /// Always a single CalendarView flag. CurrentCalendar maps it to a child, with Daily and
        /// WorkWeek both mapping to dailyCal.
        /// </summary>
        private CalendarView currentView = CalendarView.Daily;
        /// <summary>
        /// Child calendars are null until the matching property creates them. They go back to null
        /// when Views removes their view, so direct field reads must allow for null.
        /// </summary>
        private ResourceScheduler schedulerCal;
        private DailyCalendar dailyCal;
        private WeeklyCalendar weeklyCal;
        private MonthlyCalendar monthlyCal;
        private VisibleButtons visibleButtons = VisibleButtons.All;
        private Color toolbarColor = Color.DodgerBlue;
        private Color toolbarColorSecond = Color.DodgerBlue.Dark();
        private ToolStrip toolStrip;
        private ToolStripButton buttonDaily;
        private ToolStripButton buttonWorkWeek;
        private ToolStripButton buttonWeekly;
        private ToolStripButton buttonMonthly;
        private ToolStripButton buttonScheduler;
        private ToolStripButton buttonToday;
        private ToolStripButton buttonDelete;
        private ToolStripButton buttonAddNew;
        private ToolStripButton buttonSplit;
        private ToolStripButton buttonOutlook;
        private ToolStripButton buttonRecurrence;
        private ToolStripDropDownButton buttonView;
        private ToolStripSplitButton buttonRecurrenceList;
        private ToolStripButton buttonHighImportance;
        private ToolStripButton buttonLowImportance;
        private ToolStripButton buttonPrivate;
        private ToolStripDropDownButton buttonBusy;
        private ToolStripDropDownButton buttonCategory;
        /// <summary>
        /// Display range of the linked calendar that bolding was last computed or requested for.
        /// resyncBoldDates compares against it to skip repeated work for the same range.
        /// </summary>
        private DateTime lastBoldStart = DateTime.MinValue, lastBoldEnd = DateTime.MinValue;
        /// <summary>
        /// First date of dailyCal after the last WorkWeek adjustment. dailyCal_FirstDateChanged
        /// uses it to turn small scroll steps into whole-week jumps. MinValue means no adjustment
        /// has happened yet.
        /// </summary>
        internal DateTime lastFirstDate;
        private MonthCalendar linkedCalendar;
        private bool boldLinkedDates = true;
        /// <summary>
        /// Re-entrancy counter, above zero while this control is writing to the linked calendar or
        /// applying a change from it. The linked-calendar handlers return early while it is set, so
        /// their own echoes are ignored.
        /// </summary>
        private int innerSyncLink;
        /// <summary>
        /// Linked-calendar range waiting to be applied by the posted
        /// linkedCalendar_DateChanged_Invoke. While it is non-null, syncLinkedCalendar does
        /// nothing, so the pending range is not overwritten first.
        /// </summary>
        private DateRangeEventArgs dateSelectedArgs;
        /// <summary>
        /// Length in days of the last whole-month selection seen in the linked calendar, or 0 when
        /// the last selection was not a whole month. It is used to spot a same-length range that
        /// has slipped off month boundaries.
        /// </summary>
        private int linkedCalendardDays;
        /// <summary>
        /// Set on a mouse press in the top 30 pixels of the linked calendar. It is consumed once by
        /// linkedCalendar_DateChanged_Invoke.
        /// </summary>
        private bool linkedCalendarMonthSwitch;
        /// <summary>
        /// Both collections fall back to built-in default entries in resyncBusyCategory while they
        /// are empty.
        /// </summary>
        NamedColorCollection categories = new NamedColorCollection();
        NamedColorCollection busyStates = new NamedColorCollection();
        /// <summary>
        /// Created on first need, and restarted on every resync so that a burst of resyncs leads to
        /// a single bold-date computation.
        /// </summary>
        private Timer boldTimer;
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Initializes the control
        /// </summary>
        public ComboCalendar()
            : base()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, false);
            InitializeComponent();
            // The toolbar is added first. The child calendars are added later by addCalendar and
            // placed below it by resizeCalendar.
            this.Controls.Add(toolStrip);
            Size = new Size(150, 200);
            categories.calendar = this;
            // The call order fixes the drop-down indices as Scheduler 0, Daily 1, WorkWeek 2,
            // Weekly 3, Monthly 4. getButtonDrop hard-codes these indices, so reordering these
            // calls breaks the lookup.
            copyView(CalendarView.Scheduler);
            copyView(CalendarView.Daily);
            copyView(CalendarView.WorkWeek);
            copyView(CalendarView.Weekly);
            copyView(CalendarView.Monthly);
            // Makes the drop-down button show the text and image of the Daily button, which is the
            // starting view.
            initButtonView();
        }

        /// <summary>
        /// Collection of controls inside the control
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new System.Windows.Forms.Control.ControlCollection Controls
        {
            get { return base.Controls; }
        }
        #endregion

        #region Views & CurrentView
        /// <summary>
        /// A set of views permitted to be displayed in a control.
        /// </summary>
        [Category("Calendars")]
        [Description("Determines calendars that can be displayed by a combo calendar.")]
        [DefaultValue(CalendarView.Daily | CalendarView.WorkWeek | CalendarView.Weekly | CalendarView.Monthly | CalendarView.Scheduler)]
        [TypeConverter(typeof(FlagsConverter))]
        public CalendarView Views
        {
            get
            {
                return views;
            }
            set
            {
                // Zero would leave no view to fall back to, so it is rejected before anything
                // changes.
                if (value == 0)
                    throw new ArgumentUnexpectedValueException("value");
                views = value;
                // If the current view was removed, switch to the first allowed view in EnumViews
                // order; for example, going from Daily with Views set to Weekly|Monthly selects
                // Weekly. This happens before any child is disposed, so the CurrentView setter can
                // still read the old child's selection.
                if (!IsAllowedView(CurrentView))
                {
                    foreach (CalendarView v in EnumViews)
                        if (IsAllowedView(v))
                        {
                            CurrentView = v;
                            break;
                        }
                }
                // Split mode is switched off on any change of views, and OnButtonsChanged then
                // updates view and split button visibility to match the new set.
                buttonSplit.Checked = false;
                OnButtonsChanged();
                // dailyCal is kept while either Daily or WorkWeek is still allowed, since it
                // serves both views.
                if (!IsAllowedView(CalendarView.Daily) && !IsAllowedView(CalendarView.WorkWeek) && dailyCal != null)
                {
                    dailyCal.Dispose();
                    dailyCal = null; ;
                }
                if (!IsAllowedView(CalendarView.Weekly) && weeklyCal != null)
                {
                    // The handler is detached before disposing, so the shared handler is no longer
                    // referenced from the discarded child.
                    weeklyCal.MoreAppointmentsClicked -= cal_MoreAppointmentsClicked;
                    weeklyCal.Dispose();
                    weeklyCal = null;
                }
                if (!IsAllowedView(CalendarView.Monthly) && monthlyCal != null)
                {
                    monthlyCal.MoreAppointmentsClicked -= cal_MoreAppointmentsClicked;
                    monthlyCal.Dispose();
                    monthlyCal = null;
                }
                if (!IsAllowedView(CalendarView.Scheduler) && schedulerCal != null)
                {
                    schedulerCal.Dispose();
                    schedulerCal = null;
                }
                OnViewsChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// An event raized after the Views property change
        /// </summary>
        [Category("Property Changed")]
        [Description("An event raized after the Views property change")]
        public event EventHandler ViewsChanged;
        /// <summary>
        ///  An event raized after the Views property change
        /// </summary>
        protected virtual void OnViewsChanged(EventArgs args)
        {
            if (ViewsChanged != null)
                ViewsChanged(this, args);
        }

        /// <summary>
        /// A type of a calendar currently displayed by a control.
        /// </summary>
        [Category("Calendars")]
        [Description("Determines a calendar currently displayed by a control.")]
        [DefaultValue(CalendarView.Daily)]
        public CalendarView CurrentView
        {
            get
            {
                return currentView;
            }
            set
            {
                // Setting the same view is a no-op and does not raise CurrentViewChanged.
                if (CurrentView == value)
                    return;
                BaseCalendar cOld = CurrentCalendar;
                // If the open in-place editor refuses to close, the switch is abandoned and
                // currentView stays unchanged.
                if (!cOld.CloseEditor(true))
                    return;
                // currentView is assigned first, so that reading CurrentCalendar next returns the
                // new child, creating it if needed.
                currentView = value;

                BaseCalendar cNew = CurrentCalendar;
                // Selection, resource and first visible date are all taken from the old child
                // before the new one is adjusted.
                DateTime selBegin = cOld.SelectedDateBegin, selEnd = cOld.SelectedDateEnd, first = cOld.VisibleFirstDateTime;

                if (selBegin != DateTime.MinValue)
                {
                    // A selection exactly one day long going into the daily calendar becomes a
                    // time slot on that day, using the new calendar's own selection times.
                    // Example: old 2 Mar 00:00 to 3 Mar 00:00 with daily selection 09:00-09:30
                    // gives 2 Mar 09:00 to 09:30. If both times are midnight, both become
                    // WorkHourBegin, and the end is pushed one CellTimeSpan later.
                    if (selBegin.AddDays(1) == selEnd && cNew is DailyCalendar)
                    {
                        TimeSpan beginTime = cNew.SelectedDateBegin.TimeOfDay, endTime = cNew.SelectedDateEnd.TimeOfDay;
                        if (beginTime == TimeSpan.Zero && endTime == TimeSpan.Zero)
                            beginTime = endTime = cNew.WorkHourBegin;
                        selBegin = selBegin.Date.Add(beginTime);
                        selEnd = selEnd.AddDays(-1).Date.Add(endTime);
                        if (selEnd <= selBegin)
                            selEnd = selBegin + cNew.CellTimeSpan;
                    }
                    else if (cNew is TabularCalendar)
                    {
                        selBegin = selBegin.Date;
                        selEnd = selEnd.TimeOfDay == TimeSpan.Zero ? selEnd.Date : selEnd.Date.AddDays(1);
                    }
                }

                switch (value)
                {
                    case CalendarView.Daily:
                        // Leaving the five-day layout for Daily: if the column count is five per
                        // resource, it is cut to one per resource (for example 10 columns with 2
                        // resources become 2). This only happens while WorkWeek is allowed.
                        if (dailyCal.VisibleColumns == dailyCal.ResVisibleCount * 5 && IsAllowedView(CalendarView.WorkWeek))
                            dailyCal.VisibleColumns = dailyCal.ResVisibleCount;
                        break;
                    case CalendarView.WorkWeek:
                        // WorkWeek shows five day columns per visible resource and starts on a
                        // Monday computed by FirstDayOfWorkWeek.
                        dailyCal.VisibleColumns = dailyCal.ResVisibleCount * 5;
                        first = FirstDayOfWorkWeek(first);
                        break;
                    case CalendarView.Weekly:
                        // A Sunday first date taken from the monthly calendar is moved one day
                        // later before it is given to the weekly calendar.
                        if (first.DayOfWeek == DayOfWeek.Sunday && cOld is MonthlyCalendar)
                            first = first.AddDays(1);
                        break;
                    default:
                        break;
                }

                // The selection and resource are copied only when the old child had a selection;
                // MinValue marks none.
                if (selBegin != DateTime.MinValue)
                {
                    cNew.SelectedDateBegin = selBegin;
                    cNew.SelectedDateEnd = selEnd;
                    cNew.SelectedResource = cOld.SelectedResource;
                }

                // The shared Appointments and Resources collections are repointed at the new child
                // before it resyncs, so the resync works against them.
                Appointments.calendar = cNew;
                Resources.parent = cNew;
                if (Resources.Count == 0)
                    Resources.resync(false);
                cNew.Resync(true);
                // The first date is applied after Resync.
                cNew.VisibleFirstDateTime = first;
                // Visibility is toggled only once the control has a handle and is visible.
                // Otherwise checkControls shows the current child later, from OnCreateControl or
                // OnVisibleChanged.
                if (IsHandleCreated && Visible)
                    foreach (var c1 in Calendars)
                    {
                        bool b = c1 == cNew;
                        if (c1.Visible != b)
                            c1.Visible = b;
                    }
                resizeCalendar();
                // Keeps the checked state of the toolbar buttons and of the drop-down items in
                // step, with only the new view checked.
                foreach (var v in EnumViews)
                {
                    getButtonDrop(v).Checked = getButton(v).Checked = value == v;
                }
                initButtonView();
                OnCurrentViewChanged(EventArgs.Empty);
                // Runs last so the linked calendar sees the final FirstDateTime and VisibleDays of
                // the new view.
                syncLinkedCalendar();
            }
        }
        /// <summary>
        /// Copies the text, image and transparent color of the current view's toolbar button onto
        /// the drop-down chooser, so it shows the active view.
        /// </summary>
        private void initButtonView()
        {
            ToolStripButton b = getButton(CurrentView);
            buttonView.Text = b.Text;
            buttonView.Image = b.Image;
            buttonView.ImageTransparentColor = b.ImageTransparentColor;
        }

        /// <summary>
        /// Check for CalendarView
        /// </summary>
        /// <param name="value">CalendarView to check</param>
        /// <returns>True if the Views includes the view</returns>
        public bool IsAllowedView(CalendarView value)
        {
            // Bitwise test, so a combined value passes if any of its flags is allowed:
            // Daily|WorkWeek passes when only WorkWeek is allowed.
            return (views & value) != 0;
        }

        /// <summary>
        /// The caller assigns the child field before this runs, so resizeCalendar's read of
        /// CurrentCalendar finds the existing child rather than creating another. The first child
        /// ever created also becomes Appointments.calendar if no target is set yet. The view passed
        /// to CalendarCreated may be a combination, such as Daily|WorkWeek for the daily calendar.
        /// </summary>
        private void addCalendar(BaseCalendar cal, CalendarView view)
        {
            cal.Visible = false;
            this.Controls.Add(cal);
            resizeCalendar();
            cal.AllowDrop = AllowDrop;
            if (Appointments.calendar == null)
                Appointments.calendar = cal;

            OnCalendarCreated(new CalendarCreatedEventArgs(cal, view));
        }
        /// <summary>
        /// Called immediately after creating a new calendar control inside a ComboCalendar
        /// </summary>
        [Category("Behavior")]
        [Description("Called immediately after creating a new calendar control inside a ComboCalendar")]
        public event CalendarCreatedEventHandler CalendarCreated;
        /// <summary>
        /// Called immediately after creating a new calendar control inside a ComboCalendar
        /// </summary>
        protected virtual void OnCalendarCreated(CalendarCreatedEventArgs args)
        {
            if (CalendarCreated != null)
                CalendarCreated(this, args);
        }
        /// <summary>
        /// Fills the area below the toolbar. Example: a 150x200 control with a 25-pixel visible
        /// toolbar gives bounds (0, 25, 150, 175); with the toolbar hidden, the child takes the
        /// full 150x200.
        /// </summary>
        private void resizeCalendar()
        {
            int toolStripHeight = ToolbarVisible ? toolStrip.Height : 0;
            CurrentCalendar.SetBounds(0, toolStripHeight, Width, Height - toolStripHeight, BoundsSpecified.All);
        }

        /// <summary>
        /// An event raized after the CurrentView property change
        /// </summary>
        [Category("Property Changed")]
        public event EventHandler CurrentViewChanged;
        /// <summary>
        /// An event raized after the CurrentView property change
        /// </summary>
        protected virtual void OnCurrentViewChanged(EventArgs args)
        {
            if (CurrentViewChanged != null)
                CurrentViewChanged(this, args);
        }
        /// <summary>
        /// Yields only the children that already exist and never creates one, unlike the typed
        /// properties.
        /// </summary>
        private IEnumerable<BaseCalendar> Calendars
        {
            get
            {
                if (dailyCal != null)
                    yield return dailyCal;
                if (monthlyCal != null)
                    yield return monthlyCal;
                if (weeklyCal != null)
                    yield return weeklyCal;
                if (schedulerCal != null)
                    yield return schedulerCal;
            }
        }
        /// <summary>
        /// A type of a <see cref="BaseCalendar"/> descendant class allowing to set the order of children calendar controls in the container's window
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BaseCalendar CurrentCalendar
        {
            // Reading this may create the child for the current view. A currentView that is not
            // exactly one of the five flags throws.
            get 
            {
                switch (CurrentView)
                {
                    case CalendarView.Daily:
                        return DailyCalendar;
                    case CalendarView.WorkWeek:
                        return DailyCalendar;
                    case CalendarView.Weekly:
                        return WeeklyCalendar;
                    case CalendarView.Monthly:
                        return MonthlyCalendar;
                    case CalendarView.Scheduler:
                        return ResourceScheduler;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Calendar control displayed in a scheduler mode.
        /// </summary>
        [Description("Calendar control displayed in a sheduler mode.")]
        [Category("Calendars")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ResourceScheduler ResourceScheduler
        {
            get
            {
                // Returns null when Scheduler is not in Views, so callers cannot assume a non-null
                // result.
                if (schedulerCal == null && IsAllowedView(CalendarView.Scheduler))
                    addCalendar(schedulerCal = new ResourceScheduler(this), CalendarView.Scheduler);
                return schedulerCal;
            }
        }
        /// <summary>
        /// Serializes ResourceScheduler.
        /// </summary>
        public bool ShouldSerializeResourceScheduler()
        {
            // The designer serializes a child's content only after it has been created.
            return schedulerCal != null;
        }

        /// <summary>
        /// A calendar control displayed in a daily and work week modes.
        /// </summary>
        [Description("A calendar control displayed in a daily and work week modes.")]
        [Category("Calendars")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DailyCalendar DailyCalendar
        {
            get
            {
                // The daily child is the only one that gets the FirstDateChanged hook, which snaps
                // WorkWeek scrolling to whole weeks.
                if (dailyCal == null && (IsAllowedView(CalendarView.Daily) || IsAllowedView(CalendarView.WorkWeek)))
                {
                    addCalendar(dailyCal = new DailyCalendar(this), CalendarView.Daily | CalendarView.WorkWeek);
                    dailyCal.FirstDateChanged += dailyCal_FirstDateChanged;
                }
                return dailyCal;
            }
        }
        /// <summary>
        /// Serializes DailyCalendar.
        /// </summary>
        public bool ShouldSerializeDailyCalendar()
        {
            return dailyCal != null;
        }

        /// <summary>
        /// Calendar control displayed in a weekly mode.
        /// </summary>
        [Description("Kontrolka kalendarza wyœwietlanego w trybie weekly.")]
        [Category("Calendars")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public WeeklyCalendar WeeklyCalendar
        {
            get
            {
                // The handler is attached before addCalendar, so it is already in place when
                // CalendarCreated fires.
                if (weeklyCal == null && IsAllowedView(CalendarView.Weekly))
                {
                    weeklyCal = new WeeklyCalendar(this);
                    weeklyCal.MoreAppointmentsClicked += cal_MoreAppointmentsClicked;
                    addCalendar(weeklyCal, CalendarView.Weekly);
                }
                return weeklyCal;
            }
        }
        /// <summary>
        /// Serializes WeeklyCalendar.
        /// </summary>
        public bool ShouldSerializeWeeklyCalendar()
        {
            return weeklyCal != null;
        }

        /// <summary>
        /// Calendar control displayed in a monthly mode.
        /// </summary>
        [Description("Calendar control displayed in a monthly mode.")]
        [Category("Calendars")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MonthlyCalendar MonthlyCalendar
        {
            get
            {
                if (monthlyCal == null && IsAllowedView(CalendarView.Monthly))
                {
                    monthlyCal = new MonthlyCalendar(this);
                    monthlyCal.MoreAppointmentsClicked += cal_MoreAppointmentsClicked;
                    addCalendar(monthlyCal, CalendarView.Monthly);
                }
                return monthlyCal;
            }
        }
        /// <summary>
        /// Serializes MonthlyCalendar.
        /// </summary>
        public bool ShouldSerializeMonthlyCalendar()
        {
            return monthlyCal != null;
        }
        #endregion

        /// <summary>
        /// A "more appointments" request from the weekly or monthly child switches to Daily on the
        /// clicked date. This needs both Daily in Views and the MoreAppointmentsSwitchToDayView
        /// behavior, and the event is then marked cancelled.
        /// </summary>
        private void cal_MoreAppointmentsClicked(object sender, MoreAppointmentsEventArg e)
        {
            if (IsAllowedView(CalendarView.Daily))
                if ((BehaviorsOptions & BehaviorOptions.MoreAppointmentsSwitchToDayView) != 0)
                {
                    CurrentView = CalendarView.Daily;
                    FirstDateTime = e.Date;
                    e.Cancel = true;
                }
        }

        #region toolStrip

        /// <summary>
        /// Control's toolbar.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStrip ToolStrip
        {
            get
            {
                return toolStrip;
            }
        }

        /// <summary>
        /// Determines visibility of a toolbar control in the upper part of a Combo control.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Determines visibility of a toolbar control in the upper part of a Combo control.")]
        public bool ToolbarVisible
        {
            get
            {
                return toolStrip.Visible;
            }
            set
            {
                // Only the toolbar's visibility is changed here. The child's bounds are recomputed
                // by the next resizeCalendar call.
                toolStrip.Visible = value;
                OnToolbarVisibleChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// An event raized after the ToolbarVisible property change
        /// </summary>
        [Category("Property Changed")]
        [Description("An event raized after the ToolbarVisible property change")]
        public event EventHandler ToolbarVisibleChanged;
        /// <summary>
        /// An event raized after the ToolbarVisible property change
        /// </summary>
        protected virtual void OnToolbarVisibleChanged(EventArgs args)
        {
            if (ToolbarVisibleChanged != null)
                ToolbarVisibleChanged(this, args);
        }

        /// <summary>
        /// Moves the selection to today and caps its length at one day. Example: 10:00-11:30
        /// becomes 10:00-11:30 today. A three-day selection is cut to one day and becomes today
        /// 00:00 to tomorrow 00:00.
        /// </summary>
        private void buttonToday_Click(object sender, EventArgs e)
        {
            BaseCalendar cal = CurrentCalendar;
            cal.checkSelected();
            TimeSpan ts = cal.SelectedDateEnd - cal.SelectedDateBegin;
            TimeSpan oneDay = TimeSpan.FromDays(1);
            if (ts > oneDay)
                ts = oneDay;

            DateTime dt = DateTime.Today;
            // Selections shorter than a day keep their time of day. A full-day selection starts at
            // today's midnight.
            if (ts < oneDay)
            {
                cal.SelectedDateBegin = dt + cal.SelectedDateBegin.TimeOfDay;
                cal.SelectedDateEnd = cal.SelectedDateBegin + ts;
            }
            else
            {
                cal.SelectedDateBegin = dt;
                cal.SelectedDateEnd = dt + ts;
            }
            CurrentCalendar.EnsureSelectionVisible();
        }

        /// <summary>
        /// One handler serves both the toolbar view buttons and the drop-down items, finding the
        /// view by matching the sender against each.
        /// </summary>
        private void buttonView_Click(object sender, EventArgs e)
        {
            foreach (var v in EnumViews)
                if (sender == getButton(v) || sender == getButtonDrop(v))
                {
                    CurrentView = v;
                    break;
                }
        }
        private ToolStripButton getButton(CalendarView view)
        {
            switch (view)
            {
                case CalendarView.Daily:
                    return buttonDaily;
                case CalendarView.Monthly:
                    return buttonMonthly;
                case CalendarView.Scheduler:
                    return buttonScheduler;
                case CalendarView.Weekly:
                    return buttonWeekly;
                case CalendarView.WorkWeek:
                    return buttonWorkWeek;
                default:
                    throw new ArgumentUnexpectedValueException("view");
            }
        }
        /// <summary>
        /// Indices follow the order of the copyView calls in the constructor and must change with
        /// them.
        /// </summary>
        private ToolStripMenuItem getButtonDrop(CalendarView view)
        {
            int index;
            switch (view)
            {
                case CalendarView.Daily:
                    index = 1;
                    break;
                case CalendarView.Monthly:
                    index = 4;
                    break;
                case CalendarView.Scheduler:
                    index = 0;
                    break;
                case CalendarView.Weekly:
                    index = 3;
                    break;
                case CalendarView.WorkWeek:
                    index = 2;
                    break;
                default:
                    throw new ArgumentUnexpectedValueException("view");
            }
            return (ToolStripMenuItem)buttonView.DropDownItems[index];
        }

        /// <summary>
        /// Mirrors a toolbar view button as a drop-down menu item with the same text, image,
        /// tooltip and click handler.
        /// </summary>
        private void copyView(CalendarView calendarView)
        {
            ToolStripButton bStrip = getButton(calendarView);

            ToolStripMenuItem bMenu = new ToolStripMenuItem(bStrip.Text, bStrip.Image);
            bMenu.Click += buttonView_Click;
            bMenu.ImageTransparentColor = bStrip.ImageTransparentColor;
            bMenu.ToolTipText = bStrip.ToolTipText;
            buttonView.DropDownItems.Add(bMenu);
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Determines what buttons are to be visible over a calendar.
        /// </summary>
        [DefaultValue(VisibleButtons.All)]
        [Category("Appearance")]
        [Description("Determines what buttons are to be visible over a calendar.")]
        public VisibleButtons VisibleButtons
        {
            get
            {
                return visibleButtons;
            }
            set
            {
                if (visibleButtons == value)
                    return;
                visibleButtons = value;
                OnButtonsChanged();
            }
        }

        /// <summary>
        /// Each toolbar item is shown according to the VisibleButtons flags. AddNew and Delete also
        /// need their behavior options, and Split needs more than one visible resource.
        /// </summary>
        internal override void OnButtonsChanged()
        {
            base.OnButtonsChanged();
            buttonAddNew.Visible = IsBehavior(BehaviorOptions.AllowAddNew) && (VisibleButtons & VisibleButtons.AddNew) != 0;
            buttonSplit.Visible = Resources.Visible.Count > 1 && (VisibleButtons & VisibleButtons.Split) != 0;
            buttonDelete.Visible = IsBehavior(BehaviorOptions.AllowDelete) && (VisibleButtons & VisibleButtons.Delete) != 0;
            buttonToday.Visible = (VisibleButtons & VisibleButtons.Today) != 0;
            buttonOutlook.Visible = (VisibleButtons & VisibleButtons.Organizer) != 0;
            buttonPrivate.Visible = (VisibleButtons & VisibleButtons.Private) != 0;
            buttonLowImportance.Visible = (VisibleButtons & VisibleButtons.HighImportance) != 0;
            buttonHighImportance.Visible = (VisibleButtons & VisibleButtons.HighImportance) != 0;
            buttonCategory.Visible = (VisibleButtons & VisibleButtons.Category) != 0;
            buttonBusy.Visible = (VisibleButtons & VisibleButtons.Busy) != 0;
            // With Recurrence alone, the plain button is shown. With Recurrence plus
            // CustomRecurrences, the split button with the preset list is shown instead, so only
            // one recurrence control appears at a time.
            bool hasRec = (VisibleButtons & VisibleButtons.Recurrence) != 0;
            bool hasRecList = (VisibleButtons & VisibleButtons.CustomRecurrences) != 0;
            buttonRecurrence.Visible = hasRec && !hasRecList;
            buttonRecurrenceList.Visible = hasRec & hasRecList;
            buttonView.Visible = (VisibleButtons & VisibleButtons.DropDownView) != 0;

            // Drop-down items follow Views alone. Individual view buttons need ChooseView with
            // DropDownView off, so the two kinds of chooser never appear together.
            foreach (var v in EnumViews)
            {
                bool allowed = IsAllowedView(v);
                getButtonDrop(v).Visible = allowed;
                getButton(v).Visible = allowed &&
                     (VisibleButtons & VisibleButtons.ChooseView) != 0 &&
                     (VisibleButtons & VisibleButtons.DropDownView) == 0;
            }

            // A separator is shown only when a visible item comes before it since the previous
            // separator, and one left trailing at the end is hidden. Example: with only Delete
            // visible before the first separator, that separator shows; the second, with nothing
            // visible before it, is hidden; the third follows Today and shows, but is hidden again
            // at the end if no view button after it is visible.
            bool separatorWasVisible = false;
            ToolStripSeparator separatorLast = null;
            foreach (ToolStripItem ii in toolStrip.Items)
            {
                ToolStripSeparator separator = ii as ToolStripSeparator;
                if (separator != null)
                {
                    if (separatorWasVisible)
                        separatorLast = separator;
                    separator.Visible = separatorWasVisible;
                    separatorWasVisible = false;
                }
                else if (ii.Visible)
                {
                    separatorWasVisible = true;
                    separatorLast = null;
                }
            }
            if (separatorLast != null)
                separatorLast.Visible = false;
        }
        #endregion

        #region Outlook

        private void buttonOutlook_Click(object sender, EventArgs e)
        {
            OpenOrganizer(true);
        }
        /// <summary>
        /// ap becomes the first selected appointment, and master the series shared by all selected
        /// ones, or null once two differ. Two occurrences of one series keep the recurrence buttons
        /// enabled; two unrelated appointments disable them.
        /// </summary>
        private void updateButtons()
        {
            Appointment ap = null, master = null;
            foreach (Appointment ap2 in Appointments.Selected)
            {
                if (ap == null)
                {
                    ap = ap2;
                    master = ap2.Master;
                }
                else if (master != ap2.Master)
                {
                    master = null;
                    break;
                }
            }
            buttonDelete.Enabled = ap != null;
            buttonOutlook.Enabled = ap != null;
            buttonPrivate.Enabled = ap != null;
            buttonLowImportance.Enabled = ap != null;
            buttonHighImportance.Enabled = ap != null;
            buttonBusy.Enabled = ap != null;
            buttonCategory.Enabled = ap != null;
            // AddNew needs no appointment selected, a selected time range, and resources
            // available.
            buttonAddNew.Enabled = ap == null && SelectedDateBegin != DateTime.MinValue && !Resources.Visible.NoResources;
            buttonRecurrenceList.Enabled = buttonRecurrence.Enabled = master != null;
            buttonRecurrence.Checked = ap != null && ap.RecurrenceState != RecurrenceState.NoRecurring;
            buttonPrivate.Checked = ap != null && ap.Private;
            buttonHighImportance.Checked = ap != null && ap.Importance == AppointmentImportance.High;
            buttonLowImportance.Checked = ap != null && ap.Importance == AppointmentImportance.Low;
            resyncBusyCategory(ap);
        }

        /// <summary>
        /// Both commands first close the in-place editor and do nothing if it refuses.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (CurrentCalendar.CloseEditor(true))
                CurrentCalendar.Delete();
        }

        private void buttonAddNew_Click(object sender, EventArgs e)
        {
            if (CurrentCalendar.CloseEditor(true))
                CurrentCalendar.AddNew(null);
        }

        /// <summary>
        /// The toolbar check state is the source of truth, pushed into the child's SplitMode on
        /// each click.
        /// </summary>
        private void buttonSplit_Click(object sender, EventArgs e)
        {
            buttonSplit.Checked = !buttonSplit.Checked;
            CurrentCalendar.SplitMode = buttonSplit.Checked;
        }

        /// <summary>
        /// Called when an appointment is splitted
        /// </summary>
        /// <param name="args">Arguments describing a split occurence: two new appointments created
        /// and the resources the splitting occured between</param>
        protected override void OnSplitAppointment(SplitAppointmentEventArgs args)
        {
            // Once a split finishes, the toggle is released.
            base.OnSplitAppointment(args);
            buttonSplit.Checked = false;
        }

        /// <summary>
        /// A color of a toolbar.
        /// </summary>
        [Category("Appearance")]
        [Description("A color of a toolbar.")]
        [Obsolete("This property is not supported now.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Color ToolbarColor
        {
            get
            {
                return toolbarColor;
            }
            set
            {
                if (toolbarColor == value)
                    return;
                // The second color follows the first only while it still equals the darkened first
                // color. After the default DodgerBlue pair, setting Red also changes the second
                // color, but an explicitly chosen second color is kept.
                if (toolbarColor.Dark() == toolbarColorSecond)
                    toolbarColorSecond = value.Dark();
                toolbarColor = value;
            }
        }
        /// <summary>
        /// Second color for a <see cref="ToolbarColor"/> property used for a linear gradient
        /// </summary>
        [Category("Appearance")]
        [Description("Second color for a ToolbarColor property used for a linear gradient")]
        [Obsolete("This property is not supported now.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Color ToolbarColorSecond
        {
            get
            {
                return toolbarColorSecond;
            }
            set
            {
                if (toolbarColorSecond == value)
                    return;
                toolbarColorSecond = value;
            }
        }

        #endregion
        #region high/low importance

        /// <summary>
        /// Asks the top-level container to validate its focused control before an appointment is
        /// changed from the toolbar. With no ContainerControl at the top, it passes.
        /// </summary>
        private bool validate()
        {
            ContainerControl cc = TopLevelControl as ContainerControl;
            return cc == null || cc.Validate();
        }

        private delegate void setAppointmentHandler(Appointment ap);
        /// <summary>
        /// Applies setDelegate to the first selected appointment. An occurrence is redirected to
        /// its master, so the whole series changes. The change is then reported with an Update
        /// action and followed by Resync(true), which also refreshes the toolbar through OnResync.
        /// </summary>
        private void SetAppointment(AppointmentChangeReason reason, setAppointmentHandler setDelegate)
        {
            if (!validate())
                return;
            Appointment app = Appointments.FirstSelected;
            if (app == null)
                return;
            if (app.RecurrenceState == RecurrenceState.Occurrence)
                app = app.Master;
            setDelegate.Invoke(app);
            OnAppointmentChanged(new AppointmentEventArgs(app, reason, ProposalDbAction.Update));
            Resync(true);
        }
        private void buttonHighImportance_Click(object sender, EventArgs e)
        {
            // High toggles back to Normal; Normal or Low become High. The Low button mirrors this.
            SetAppointment(AppointmentChangeReason.ImportanceChanged,
                ap => { if (ap.Importance == AppointmentImportance.High) ap.Importance = AppointmentImportance.Normal; else ap.Importance = AppointmentImportance.High; });
        }

        private void buttonLowImportance_Click(object sender, EventArgs e)
        {
            SetAppointment(AppointmentChangeReason.ImportanceChanged,
                ap => { if (ap.Importance == AppointmentImportance.Low) ap.Importance = AppointmentImportance.Normal; else ap.Importance = AppointmentImportance.Low; });
        }

        private void buttonPrivate_Click(object sender, EventArgs e)
        {
            // Toggles Private on the appointment, or on its master for an occurrence, through the
            // same path.
            SetAppointment(AppointmentChangeReason.ImportanceChanged, ap => { ap.Private = !ap.Private; });
        }

        #endregion
        #region OnEvents
        /// <summary>
        /// Shows the current child and sizes it, creating it through CurrentCalendar if it does not
        /// exist yet.
        /// </summary>
        private void checkControls()
        {
            if (Visible)
            {
                this.CurrentCalendar.Visible = true;
                resizeCalendar();
            }
        }
        /// <summary>
        /// Raises the CreateControl event
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            checkControls();
        }

        /// <summary>
        /// Raises the VisibleChanged event.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Re-checks the child when this control becomes visible, because the CurrentView
            // setter skips visibility changes while hidden.
            base.OnVisibleChanged(e);
            if (Visible)
                checkControls();
        }
        /// <summary>
        /// Raises the Resize event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data. </param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            resizeCalendar();
        }
        #endregion

        #region Ensure Visible
        /// <summary>
        /// Scrolls view to a specified within a period of time and resource.
        /// </summary>
        public override void EnsureVisible(DateTime dateFrom, DateTime dateTo, int resourceIdx)
        {
            // These members forward to the current child, so their behavior depends on which view
            // is active.
            CurrentCalendar.EnsureVisible(dateFrom, dateTo, resourceIdx);
        }

        internal override void startEdit(Appointment app)
        {
            CurrentCalendar.startEdit(app);
        }

        internal override void InvalidateControl()
        {
            CurrentCalendar.InvalidateControl();
        }

        internal override void OnMinMaxChange()
        {
            CurrentCalendar.OnMinMaxChange();
        }

        internal override bool AllowNoResources
        {
            get { return CurrentCalendar.AllowNoResources; }
        }
        internal override RootCalendar ParentCalendar
        {
            get { return CurrentCalendar; }
        }

        /// <summary>
        /// Sets a start of a selection
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime SelectedDateBegin
        {
            get
            {
                return CurrentCalendar.SelectedDateBegin;
            }
            set
            {
                CurrentCalendar.SelectedDateBegin = value;
            }
        }
        /// <summary>
        /// Sets an end of a selection
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime SelectedDateEnd
        {
            get
            {
                return CurrentCalendar.SelectedDateEnd;
            }
            set
            {
                CurrentCalendar.SelectedDateEnd = value;
            }
        }
        /// <summary>
        /// Sets a selected resource
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]    
        public int SelectedResource
        {
            get
            {
                return CurrentCalendar.SelectedResource;
            }
            set
            {
                CurrentCalendar.SelectedResource = value;
            }
        }

        /// <summary>
        /// Scrolls view to a specified date.
        /// </summary>
        public void EnsureVisible(DateTime date)
        {
            // Shows one whole day starting at date, with -1 passed as the resource index.
            CurrentCalendar.EnsureVisible(date, date.AddDays(1), -1);
        }
        /// <summary>
        /// Ensures visibility of a specified resource in the current calendar control
        /// </summary>
        public void EnsureVisible(int resourceIdx)
        {
            // Scrolls to the given resource while keeping the current selected time range as the
            // date span.
            CurrentCalendar.EnsureVisible(SelectedDateBegin, SelectedDateEnd, resourceIdx);
        }
        /// <summary>
        /// Ensures visibility of the current selection in a current calendar control
        /// </summary>
        public void EnsureSelectionVisible()
        {
            CurrentCalendar.EnsureVisible(SelectedDateBegin, SelectedDateEnd, SelectedResource);
        }
        #endregion

        #region FirstDateTime & etc.
        /// <summary>
        /// An first date displayed over a calendar.
        /// </summary>
        [Category("Data")]
        [Description("An date and hour displayed as the first.")]
        public DateTime FirstDateTime
        {
            get
            {
                return VisibleFirstDateTime;
            }
            set
            {
                VisibleFirstDateTime = value;
            }
        }
        internal override DateTime VisibleFirstDateTime
        {
            get
            {
                return CurrentCalendar.VisibleFirstDateTime;
            }
            set
            {
                CurrentCalendar.VisibleFirstDateTime = value;
            }
        }
        internal override TimeSpan VisibleTimeSpan
        {
            get
            {
                return CurrentCalendar.VisibleTimeSpan;
            }
            set
            {
                CurrentCalendar.VisibleTimeSpan = value;
            }
        }
        /// <summary>
        /// Serializes FirstDateTime.
        /// </summary>
        public bool ShouldSerializeFirstDateTime()
        {
            // Stored by the designer only when it differs from today's date.
            return FirstDateTime != DateTime.Today;
        }
        /// <summary>
        /// A number of days in a visible interval.
        /// </summary>
        [Category("Behavior")]
        [Description("A number of days visible in a calendar.")]
        public int VisibleDays
        {
            get
            {
                // Truncates: a visible span of 1.5 days reports 1.
                return (int)CurrentCalendar.VisibleTimeSpan.TotalDays;
            }
            set
            {
                setVisibleDays(value, 0);
            }
        }
        /// <summary>
        /// Maps a day count onto a view and span. delta is the offset in days of the linked
        /// calendar's selection start from its week start, and is 0 when called through
        /// VisibleDays. The branches are checked in order, and if none matches an allowed view, the
        /// first allowed of Daily, Weekly and Monthly is used with the requested count.
        /// </summary>
        private void setVisibleDays(int value, int delta)
        {
            CalendarView view = CurrentView;
            bool found = false;
            // 5 days starting on Monday, or 1 day while already in WorkWeek, means WorkWeek with 5
            // days. So a single-day pick in WorkWeek keeps the five-day view.
            if (value == 5 && FirstDateTime.DayOfWeek == DayOfWeek.Monday || value == 1 && CurrentView == CalendarView.WorkWeek)
            {
                found = IsAllowedView(CalendarView.WorkWeek);
                if (found)
                {
                    value = 5;
                    CurrentView = CalendarView.WorkWeek;
                }
            }
            else if (value == 1 && CurrentView == CalendarView.Weekly)
            {
                // A single day while in Weekly keeps Weekly at 7 days.
                found = IsAllowedView(CalendarView.Weekly);
                if (found)
                {
                    value = 7;
                    CurrentView = CalendarView.Weekly;
                }
            }
            else if (value == 1 && isAllWeek())
            {
                // A single day while Daily shows a full culture week keeps Daily at 7 days.
                found = IsAllowedView(CalendarView.Daily);
                if (found)
                {
                    value = 7;
                    CurrentView = CalendarView.Daily;
                }
            }
            else if (value == 7 && delta == 0)
            {
                // Exactly 7 days with no offset means Weekly.
                found = IsAllowedView(CalendarView.Weekly);
                if (found)
                    CurrentView = CalendarView.Weekly;
            }
            else if (value >= 7)
            {
                // Longer or offset spans go to Monthly, rounded up to whole weeks and capped at
                // six. Example: 10 days with delta 3 gives 13, then (13+6)/7*7 = 14. A 40-day
                // request gives 42.
                found = IsAllowedView(CalendarView.Monthly);
                if (found)
                {
                    CurrentView = CalendarView.Monthly;
                    value += delta;
                    value = (value + 6) / 7 * 7;
                    value = Math.Min(value, 42);
                }
            }
            // Fallback when the chosen view is not allowed. If only WorkWeek or Scheduler are
            // allowed and no branch matched, it throws.
            if (!found)
            {
                if (IsAllowedView(CalendarView.Daily))
                    CurrentView = CalendarView.Daily;
                else if (IsAllowedView(CalendarView.Weekly))
                    CurrentView = CalendarView.Weekly;
                else if (IsAllowedView(CalendarView.Monthly))
                    CurrentView = CalendarView.Monthly;
                else
                    throw new ArgumentUnexpectedValueException("value");
            }
            CurrentCalendar.VisibleTimeSpan = TimeSpan.FromDays(value);
        }
        private bool isAllWeek()
        {
            // True when Daily shows seven days starting on the current culture's first day of the
            // week.
            return CurrentView == CalendarView.Daily && VisibleDays == 7 && FirstDateTime.DayOfWeek == CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
        }
        /// <summary>
        /// Serializes a VisibleDays.
        /// </summary>
        public bool ShouldSerializeVisibleDays()
        {
            // Each view's default span is not serialized: 1 for Daily, 5 for WorkWeek, 7 for
            // Weekly. Monthly is always written, and Scheduler never.
            switch (CurrentView)
            {
                case CalendarView.Daily:
                    return VisibleDays != 1;
                case CalendarView.WorkWeek:
                    return VisibleDays != 5;
                case CalendarView.Weekly:
                    return VisibleDays != 7;
                case CalendarView.Monthly:
                    return true;
                case CalendarView.Scheduler:
                    return false;
                default:
                    throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// Saturday and Sunday move forward to the next Monday (Sat 7 Mar gives Mon 9 Mar). Other
        /// days go through GetFirstDate with Monday.
        /// </summary>
        private static DateTime FirstDayOfWorkWeek(DateTime d)
        {
            switch (d.DayOfWeek)
            {
                case DayOfWeek.Saturday:
                    return d.AddDays(2);
                case DayOfWeek.Sunday:
                    return d.AddDays(1);
            }
            return d.GetFirstDate(DayOfWeek.Monday);
        }

        /// <summary>
        /// Keeps WorkWeek on Mondays. A step of less than a week from the last position, when not
        /// caused by the linked calendar, becomes a full week in the same direction. Example with
        /// last first date Mon 9 Mar: scrolling to 8 Mar gives Mon 2 Mar, and scrolling to 10 Mar
        /// gives Mon 16 Mar.
        /// </summary>
        private void dailyCal_FirstDateChanged(object sender, EventArgs e)
        {
            if (CurrentView != CalendarView.WorkWeek)
                return;
            DateTime v = FirstDayOfWorkWeek(dailyCal.FirstDate);
            if (lastFirstDate != DateTime.MinValue && innerSyncLink == 0)
            {
                if (lastFirstDate.AddDays(-7) < dailyCal.FirstDate && dailyCal.FirstDate < lastFirstDate)
                    v = FirstDayOfWorkWeek(lastFirstDate.AddDays(-7));
                else if (lastFirstDate < dailyCal.FirstDate && dailyCal.FirstDate < lastFirstDate.AddDays(7))
                    v = FirstDayOfWorkWeek(lastFirstDate.AddDays(7));
            }
            if (dailyCal.FirstDate != v)
                dailyCal.FirstDate = v;
            lastFirstDate = dailyCal.FirstDate;
            // Keeps the selection inside the five visible days and preserves its length. Fri 6 Mar
            // 10:00-11:00 with new first date Mon 9 Mar becomes 9 Mar 10:00-11:00. A selection
            // starting on or after first+5 moves to first+4 at the same time of day.
            if (SelectedDateBegin != DateTime.MinValue && SelectedDateEnd != DateTime.MinValue)
            {
                TimeSpan selLen = dailyCal.SelectedDateEnd - dailyCal.SelectedDateBegin;
                if (dailyCal.SelectedDateEnd <= dailyCal.FirstDate)
                {
                    dailyCal.SelectedDateEnd = dailyCal.FirstDate + dailyCal.SelectedDateEnd.TimeOfDay;
                    dailyCal.SelectedDateBegin = dailyCal.SelectedDateEnd - selLen;
                }
                else if (dailyCal.SelectedDateBegin >= dailyCal.FirstDate.AddDays(5))
                {
                    dailyCal.SelectedDateBegin = dailyCal.FirstDate.AddDays(4) + dailyCal.SelectedDateBegin.TimeOfDay;
                    dailyCal.SelectedDateEnd = dailyCal.SelectedDateBegin + selLen;
                }
            }
        }

        #endregion
        #region LinkedCalendar

        /// <summary>
        /// A calendar control linked to a specific calendar control which displays a month and let a user display different months and years.
        /// </summary>
        [DefaultValue(null)]
        [Category("Behavior")]
        public MonthCalendar LinkedCalendar
        {
            get
            {
                return linkedCalendar;
            }
            set
            {
                // Handlers move from the old calendar to the new one. A new link is immediately
                // aligned with this control and its bold dates are requested.
                if (linkedCalendar == value)
                    return;
                if (linkedCalendar != null)
                {
                    linkedCalendar.DateChanged -= linkedCalendar_DateChanged;
                    linkedCalendar.MouseDown -= linkedCalendar_MouseDown;
                    linkedCalendar.MouseUp -= linkedCalendar_MouseUp;
                    linkedCalendar.KeyUp -= linkedCalendar_KeyUp;
                }
                linkedCalendar = value;
                if (linkedCalendar != null)
                {
                    linkedCalendar.DateChanged += linkedCalendar_DateChanged;
                    linkedCalendar.MouseDown += linkedCalendar_MouseDown;
                    linkedCalendar.MouseUp += linkedCalendar_MouseUp;
                    linkedCalendar.KeyUp += linkedCalendar_KeyUp;
                    syncLinkedCalendar();
                    resyncBoldDates();
                }
            }
        }
        /// <summary>
        /// A value determining whether dates in a linked calendar which contain appointements in the combo calendar are to be bolded.
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Sets all dates in a linked calendar containing appointments to boldface.")]
        public bool BoldLinkedDates
        {
            get
            {
                return boldLinkedDates;
            }
            set
            {
                if (value == boldLinkedDates)
                    return;
                boldLinkedDates = value;
                // Turning bolding on triggers Resync(true), which schedules the bold computation
                // through OnResync. Turning it off clears the bolded dates of a live linked
                // calendar.
                if (value)
                    Resync(true);
                else if (LinkedCalendar != null && !LinkedCalendar.IsDisposed)
                    LinkedCalendar.BoldedDates = null;
            }
        }

        private void linkedCalendar_DateChanged(object sender, DateRangeEventArgs e)
        {
            // A selection from the 1st to the last day of a month records its length, for example
            // 31 for 1-31 Jan.
            if (e.Start.Day == 1 && e.End.AddDays(1).Day == 1)
            {
                linkedCalendardDays = e.End.Day;
            }
            else if (linkedCalendardDays > 0 && e.End.Date.AddDays(-linkedCalendardDays + 1) == e.Start)
            {
                // A range of the remembered length that no longer lines up with a month is snapped
                // to one whole month and not applied. If it starts on the 1st it keeps that month,
                // otherwise it takes the end's month: 15 Jan to 14 Feb becomes 1-28 Feb.
                DateTime first = e.Start.Day == 1 ? e.Start : new DateTime(e.End.Year, e.End.Month, 1);
                LinkedCalendar.SetSelectionRange(first, first.AddMonths(1).AddDays(-1));
                return;
            }
            else
            {
                linkedCalendardDays = 0;
            }
            // Echoes of this control's own writes are ignored, as are ranges starting in year 9000
            // or later or before 1800.
            if (innerSyncLink > 0 || e.Start.Year >= 9000 || e.Start.Year < 1800)
                return;
            // Only the latest range is kept. When the handle exists it is applied later through
            // BeginInvoke, outside the MonthCalendar event.
            dateSelectedArgs = e;
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(linkedCalendar_DateChanged_Invoke));
            else
                linkedCalendar_DateChanged_Invoke();
        }

        /// <summary>
        /// Applies the pending linked range to this control. days counts both ends, so 1-7 Mar
        /// gives 7.
        /// </summary>
        private void linkedCalendar_DateChanged_Invoke()
        {
            if (innerSyncLink > 0 || dateSelectedArgs == null)
                return;
            int days = (int)(dateSelectedArgs.End - dateSelectedArgs.Start).TotalDays + 1;
            try
            {
                innerSyncLink++;
                // In Scheduler, a single-day pick only scrolls to that date and keeps the view.
                if (CurrentView == CalendarView.Scheduler && days <= 1)
                {
                    EnsureVisible(dateSelectedArgs.Start);
                }
                else
                {
                    DateTime first = dateSelectedArgs.Start;
                    first = first.GetFirstDate(CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
                    // Ranges of 360 days or more keep the current span. Shorter ones go through
                    // setVisibleDays with delta set to the gap between GetFirstDate's week start
                    // and the picked start.
                    if (days < 360)
                        setVisibleDays(days, (int)(dateSelectedArgs.Start - first).TotalDays);
                    // Daily and full-week daily views start on the picked date itself. WorkWeek
                    // after a press in the calendar's top strip moves a week later when the week
                    // start falls in an earlier month than the picked date.
                    if (isAllWeek() || CurrentView == CalendarView.Daily)
                        first = dateSelectedArgs.Start;
                    else if (linkedCalendarMonthSwitch && CurrentView == CalendarView.WorkWeek && first.Month != dateSelectedArgs.Start.Month)
                        first = first.AddDays(7);
                    linkedCalendarMonthSwitch = false;
                    FirstDateTime = first;
                }
                resyncBoldDates();
            }
            finally
            {
                // The counter and pending args are reset even if applying the range threw.
                innerSyncLink--;
                dateSelectedArgs = null;
            }
            // After a year-long pick, the linked selection is realigned to what this control now
            // shows. This runs after the guard is released, so it is not skipped.
            if (days >= 360)
                syncLinkedCalendar();
        }
        private void linkedCalendar_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the vertical position is used: any press within 30 pixels of the top sets the
            // flag.
            linkedCalendarMonthSwitch = e.Y <= 30;
        }
        private void linkedCalendar_MouseUp(object sender, MouseEventArgs e)
        {
            // After a mouse or key interaction ends, the linked selection is pulled back into line
            // with this control.
            syncLinkedCalendar();
        }
        private void linkedCalendar_KeyUp(object sender, KeyEventArgs e)
        {
            syncLinkedCalendar();
        }
        /// <summary>
        /// Sets the linked calendar's selection to this control's visible days, clamped to its
        /// MinDate and MaxDate. Nothing happens with no link, during an inner sync, or while a
        /// picked range is pending.
        /// </summary>
        private void syncLinkedCalendar()
        {
            if (LinkedCalendar == null || innerSyncLink > 0 || dateSelectedArgs != null)
                return;
            try
            {
                innerSyncLink++;
                DateTime visFirst = FirstDateTime;
                if (FirstDateTime != DateTime.MinValue)
                {
                    DateTime visLast = visFirst.AddDays(VisibleDays - 1);
                    if (visFirst < LinkedCalendar.MinDate)
                        visFirst = LinkedCalendar.MinDate;
                    if (visLast > LinkedCalendar.MaxDate)
                        visLast = LinkedCalendar.MaxDate;

                    DateTime selFirst = LinkedCalendar.SelectionStart.Date;
                    DateTime selLast = LinkedCalendar.SelectionEnd.Date;
                    // If the visible span contains a whole month, the selection is trimmed to
                    // whole months. Monthly 23 Feb to 5 Apr gives 1-31 Mar. Weekly 9-15 Mar gives
                    // 1 Apr and 28 Feb, which do not form a range, so 9-15 Mar is kept.
                    DateTime clearFirst = visFirst.Day == 1 ? visFirst : new DateTime(visFirst.Year, visFirst.Month, 1).AddMonths(1);
                    DateTime clearEnd = visLast.AddDays(1).Day == 1 ? visLast : new DateTime(visLast.Year, visLast.Month, 1).AddDays(-1);
                    if (clearFirst < clearEnd)
                    {
                        visFirst = clearFirst;
                        visLast = clearEnd;
                    }
                    // A linked selection already covering a whole year, 1 Jan to 31 Dec, is kept
                    // as the full year of visLast.
                    bool yearSel = selFirst.Day == 1 && selLast.AddDays(1).Day == 1 && selFirst.Month == 1 && selLast.AddDays(1).Month == 1;
                    if (yearSel)
                    {
                        visFirst = new DateTime(visLast.Year, 1, 1);
                        visLast = new DateTime(visLast.Year, 12, 31);
                    }
                    // The selection is written only when it differs.
                    if (selFirst != visFirst || selLast != visLast)
                    {
                        LinkedCalendar.SetSelectionRange(visFirst, visLast);
                    }
                }
            }
            finally
            {
                innerSyncLink--;
            }
        }

        /// <summary>
        /// Requests new bold dates only when the linked calendar's display range has moved.
        /// Resync(true) then schedules the timer through OnResync.
        /// </summary>
        private void resyncBoldDates()
        {
            if (LinkedCalendar == null || BoldLinkedDates == false || LinkedCalendar.IsDisposed)
                return;
            SelectionRange lr = LinkedCalendar.GetDisplayRange(false);
            if (lr.Start == lastBoldStart && lr.End == lastBoldEnd)
                return;
            lastBoldStart = lr.Start;
            lastBoldEnd = lr.End;

            Resync(true);
        }

        /// <summary>
        /// Forwards the resync to the current child and refreshes the toolbar state. On a
        /// recalculating resync with bolding active, it posts resync_Invoke when a handle exists
        /// and calls it directly otherwise.
        /// </summary>
        internal override void OnResync(bool recalc)
        {
            base.OnResync(recalc);
            CurrentCalendar.OnResync(recalc);
            updateButtons();
            if (recalc && LinkedCalendar != null && BoldLinkedDates && !LinkedCalendar.IsDisposed)
            {
                if (this.IsHandleCreated)
                    BeginInvoke(new MethodInvoker(resync_Invoke));
                else
                    resync_Invoke();
            }
        }

        /// <summary>
        /// Called after a selection change
        /// </summary>
        /// <param name="args"></param>
        protected internal override void OnSelectionChanged(AppointmentEventArgs args)
        {
            // The toolbar reflects the new selection right after the base handling.
            base.OnSelectionChanged(args);
            updateButtons();
        }

        /// <summary>
        /// Refreshes button visibility, then restarts the 500 ms timer so only the last of several
        /// quick resyncs computes bold dates. This is skipped in design mode or without a live
        /// linked calendar.
        /// </summary>
        private void resync_Invoke()
        {
            OnButtonsChanged();

            if (LinkedCalendar == null || LinkedCalendar.IsDisposed || this.DesignMode)
                return;
            if (boldTimer == null)
            {
                boldTimer = new Timer();
                boldTimer.Interval = 500;
                boldTimer.Tick += boldTimer_Tick;
            }
            boldTimer.Start();
        }

        /// <summary>
        /// One-shot: it stops itself, records the display range, and for ranges under 360 days
        /// bolds each date that some generated period touches.
        /// </summary>
        private void boldTimer_Tick(object sender, EventArgs e)
        {
            boldTimer.Stop();
            SelectionRange lr = LinkedCalendar.GetDisplayRange(false);

            SetOf<DateTime> dates = new SetOf<DateTime>();
            lastBoldStart = lr.Start;
            lastBoldEnd = lr.End;
            if ((lr.End - lr.Start).TotalDays < 360)
            {
                foreach (Period p in GeneratePeriods(null, lr.Start, lr.End))
                {
                    // Walks back from the day holding End minus 1 ms to the start day, so a period
                    // ending exactly at midnight does not bold the next day. 2 Mar 22:00 to 3 Mar
                    // 00:00 bolds only 2 Mar.
                    for (DateTime dt = (p.End.AddMilliseconds(-1)).Date; dt >= p.Start.Date; dt = dt.AddDays(-1))
                        dates.Add(dt);
                }
                DateTime[] dts = dates.ToArray();

                // The arrays are compared by length and then position by position, and BoldedDates
                // is assigned only on a difference, so an unchanged set does not re-set the
                // calendar's dates.
                bool needToRefresh = dts.Length != LinkedCalendar.BoldedDates.Length;
                for (int i = dts.Length; needToRefresh == false && --i >= 0; )
                    needToRefresh = dts[i] != LinkedCalendar.BoldedDates[i];
                if (needToRefresh)
                    LinkedCalendar.BoldedDates = dts;
            }
        }

        /// <summary>
        /// Widens each appointment request to the linked calendar's whole display range while
        /// bolding is active, so days outside the current view are also loaded.
        /// </summary>
        internal override void CheckRequestParams(RequestAppointmentsEventArgs args)
        {
            if (LinkedCalendar == null || BoldLinkedDates == false || LinkedCalendar.IsDisposed)
                return;
            SelectionRange lr = LinkedCalendar.GetDisplayRange(false);
            args.ExpandTo(lr.Start, lr.End);
        }

        /// <summary>
        /// Called after a first date in a visible interval change
        /// </summary>
        /// <param name="args">Event arguments object</param>
        protected override void OnFirstDateChanged(EventArgs args)
        {
            // Any first-date change reported here is mirrored to the linked calendar.
            base.OnFirstDateChanged(args);
            syncLinkedCalendar();
        }
        #endregion

        #region CustomRecurrence

        /// <summary>
        /// Allows to set contents of standard recurrence patterns' menus displayed after a button on a control's toolbar is pressed.
        /// </summary>
        [Category("Action")]
        [Description("Allows to set contents of standard recurrence patterns' menus displayed after a button on a control's toolbar is pressed.")]
        public event EventHandler<CustomRecurrenceEventArgs> CustomRecurrence;

        /// <summary>
        /// Allows to set contents of standard recurrence patterns' menus displayed after a button on a control's toolbar is pressed.
        /// </summary>
        /// <param name="args">Event arguments object</param>
        protected virtual void OnCustomRecurrence(CustomRecurrenceEventArgs args)
        {
            if (CustomRecurrence != null)
                CustomRecurrence(this, args);
        }
        /// <summary>
        /// Fills one preset recurrence entry for args.Index, then lets CustomRecurrence handlers
        /// change it. The checked index reflects the current pattern: 0 none, 1 daily on work days,
        /// 2 daily on all days, 3 weekly, 4 every two weeks, 5 monthly on the Nth day, 7 anything
        /// else.
        /// </summary>
        private void invokeCustomRecurrence(CustomRecurrenceEventArgs args)
        {
            int defIndex = 0;
            RecurrencePattern rp = args.Appointment.Recurrence;
            if (rp != null)
            {
                defIndex = 7;
                // Only patterns with Range None can match a preset. Any pattern with an end range
                // checks index 7.
                if (rp.Range == RecurrenceRange.None)
                {
                    switch (rp.RecurrenceType)
                    {
                        case RecurrenceType.Daily:
                            if (rp.Interval == 1)
                                if (rp.DaysOfWeekMask == DaysOfWeek.AllDays)
                                    defIndex = 2;
                                else if (rp.DaysOfWeekMask == DaysOfWeek.WorkWeek)
                                    defIndex = 1;
                            break;
                        case RecurrenceType.Weekly:
                            if (rp.Interval == 1)
                                defIndex = 3;
                            else if (rp.Interval == 2)
                                defIndex = 4;
                            break;
                        case RecurrenceType.Monthly:
                            if (rp.Interval == 1 && rp.NthOfMonth == NthOfMonth.NthDay)
                                defIndex = 5;
                            break;
                    }
                }
            }
            args.Checked = args.Index == defIndex;
            // Index 6 is the separator marker "-". Indices above 7 keep the Text they were created
            // with, so a handler can add more entries or leave Text null to end the list.
            switch (args.Index)
            {
                case 0:
                    args.Text = Properties.Resources.StrCustomRecurrence0;
                    break;
                case 1:
                    args.Text = Properties.Resources.StrCustomRecurrence1;
                    break;
                case 2:
                    args.Text = Properties.Resources.StrCustomRecurrence2;
                    break;
                case 3:
                    args.Text = Properties.Resources.StrCustomRecurrence3;
                    break;
                case 4:
                    args.Text = Properties.Resources.StrCustomRecurrence4;
                    break;
                case 5:
                    args.Text = Properties.Resources.StrCustomRecurrence5;
                    break;
                case 6:
                    args.Text = "-";
                    break;
                case 7:
                    args.Text = Properties.Resources.StrCustomRecurrence7;
                    break;
                default:
                    break;
            }
            OnCustomRecurrence(args);
        }

        /// <summary>
        /// Rebuilds the list on every opening for the master of the first selected appointment. It
        /// asks for index 0, 1, 2 and so on until Text comes back null, and stores each args in the
        /// item's Tag for the click.
        /// </summary>
        private void buttonRecurrenceList_DropDownOpening(object sender, EventArgs e)
        {
            buttonRecurrenceList.DropDownItems.Clear();
            Appointment ap = Appointments.FirstSelected;
            if (ap == null)
                return;
            ap = ap.Master;
            for (int idx = 0; ; idx++)
            {
                var args = new CustomRecurrenceEventArgs(idx, ap, true);
                invokeCustomRecurrence(args);
                if (args.Text == null)
                    break;
                if (args.Text == "-")
                    buttonRecurrenceList.DropDownItems.Add(new ToolStripSeparator());
                else
                {
                    var item = new ToolStripMenuItem(args.Text);
                    item.Checked = args.Checked;
                    item.Click += recurrenceItem_Click;
                    item.Tag = args;
                    buttonRecurrenceList.DropDownItems.Add(item);
                }
            }
        }
        /// <summary>
        /// The stored args are raised again with onlyGetText false, so a handler can act on the
        /// pick or cancel it. The preset is then written to the appointment in args.
        /// </summary>
        private void recurrenceItem_Click(object sender, EventArgs e)
        {
            if (!validate())
                return;
            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            CustomRecurrenceEventArgs args = (CustomRecurrenceEventArgs)mi.Tag;
            args.onlyGetText = false;
            invokeCustomRecurrence(args);
            if (args.Cancel)
                return;

            switch (args.Index)
            {
                case 0:
                    args.Appointment.IsRecurring = false;
                    break;
                case 1:
                    args.Appointment.IsRecurring = true;
                    args.Appointment.Recurrence.RecurrenceType = RecurrenceType.Daily;
                    args.Appointment.Recurrence.Interval = 1;
                    args.Appointment.Recurrence.DaysOfWeekMask = DaysOfWeek.WorkWeek;
                    break;
                case 2:
                    args.Appointment.IsRecurring = true;
                    args.Appointment.Recurrence.RecurrenceType = RecurrenceType.Daily;
                    args.Appointment.Recurrence.Interval = 1;
                    args.Appointment.Recurrence.DaysOfWeekMask = DaysOfWeek.AllDays;
                    break;
                case 3:
                    args.Appointment.IsRecurring = true;
                    args.Appointment.Recurrence.RecurrenceType = RecurrenceType.Weekly;
                    args.Appointment.Recurrence.Interval = 1;
                    break;
                case 4:
                    args.Appointment.IsRecurring = true;
                    args.Appointment.Recurrence.RecurrenceType = RecurrenceType.Weekly;
                    args.Appointment.Recurrence.Interval = 2;
                    break;
                case 5:
                    args.Appointment.IsRecurring = true;
                    args.Appointment.Recurrence.RecurrenceType = RecurrenceType.Monthly;
                    args.Appointment.Recurrence.Interval = 1;
                    break;
                // Index 7 opens the recurrence dialog. Cancelling it returns before any change is
                // reported.
                case 7:
                    using (RecurrenceForm f = new RecurrenceForm())
                    {
                        f.Appointment = args.Appointment;
                        if (f.ShowDialog(this) == DialogResult.Cancel)
                            return;
                    }
                    break;
                default:
                    break;
            }
            // Indices 6 and above 7 skip the presets but still report a recurrence change and a
            // selection change.
            OnAppointmentChanged(new AppointmentEventArgs(args.Appointment, AppointmentChangeReason.RecurringChanged, ProposalDbAction.Update));
            OnSelectionChanged(AppointmentEventArgs.SelectionCalendarChange);
        }

        /// <summary>
        /// Shared by the plain recurrence button and the split button's main part. A click on the
        /// split button's arrow is ignored here, because the list handles it.
        /// </summary>
        private void buttonRecurrence_Click(object sender, EventArgs e)
        {
            if (buttonRecurrenceList.DropDownButtonPressed)
                return;
            if (!validate())
                return;
            Appointment ap = Appointments.FirstSelected;
            if (ap == null)
                return;
            ap = ap.Master;

            using (RecurrenceForm f = new RecurrenceForm())
            {
                f.Appointment = ap;
                if (f.ShowDialog(this) == DialogResult.Cancel)
                    return;
            }
            OnAppointmentChanged(new AppointmentEventArgs(ap, AppointmentChangeReason.RecurringChanged, ProposalDbAction.Update));
            OnSelectionChanged(AppointmentEventArgs.SelectionCalendarChange);
        }

        #endregion

        #region Categories & BusyStates
        /// <summary>
        /// Allows to determine contents of standard recurrence patterns' categories
        /// displayed after a button on a control's toolbar is pressed.
        /// </summary>
        [Category("Behavior")]
        [Description("Allows to determine contents of standard recurrence patterns' categories displayed after a button on a control's toolbar is pressed.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NamedColorCollection Categories
        {
            get
            {
                return categories;
            }
        }
        /// <summary>
        /// Allows to determine contents of standard busy/free states of an appointment
        /// displayed after a button on a control's toolbar is pressed.
        /// </summary>
        [Category("Behavior")]
        [Description("Allows to determine contents of standard busy/free states of an appointment displayed after a button on a control's toolbar is pressed.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NamedColorCollection BusyStates
        {
            get
            {
                return busyStates;
            }
        }

        /// <summary>
        /// Rebuilds the busy and category menus. When a collection is empty, built-in entries are
        /// used. Each item's Tag holds its Color, which the click handlers and the check logic
        /// read.
        /// </summary>
        internal void resyncBusyCategory()
        {
            buttonBusy.DropDownItems.Clear();
            IEnumerable<NamedColor> objs = busyStates.Count > 0 ? BusyStates : new NamedColor[]{
                new NamedColor(Color.White, Properties.Resources.StrBusyFree),
                new NamedColor(Color.PowderBlue, Properties.Resources.StrBusyTentative),
                new NamedColor(Color.RoyalBlue, Properties.Resources.StrBusyBusy),
                new NamedColor(Color.DarkViolet, Properties.Resources.StrBusyOutOfOffice)};
            foreach (NamedColor c in objs)
                buttonBusy.DropDownItems.Add(c.Caption, c.CreateBusyBitmap(), buttonBusy_Click).Tag = c.Color;

            buttonCategory.DropDownItems.Clear();
            if (categories.Count > 0)
                objs = Categories;
            else objs = new NamedColor[]{
                new NamedColor(Color.Empty, PrivoTra.Properties.Resources.StrClearCategory),
                new NamedColor(Color.Yellow, Color.Yellow),
                new NamedColor(ControlPaint.Light(Color.Red), Color.Red),
                new NamedColor(Color.GreenYellow, Color.Green),
                new NamedColor(Color.Aquamarine, Color.Aqua),
                new NamedColor(Color.SkyBlue, Color.Blue),
                new NamedColor(Color.Violet, Color.Violet),
                new NamedColor(Color.LightGray, Color.Gray)};
            // A separator goes in after the first entry while every entry so far had an empty
            // color, and wherever a caption is "-". With the defaults this gives: clear item,
            // separator, then seven colors.
            bool onlySep = true;
            foreach (NamedColor c in objs)
            {
                if (buttonCategory.DropDownItems.Count == 1 && onlySep || c.Caption == "-")
                    buttonCategory.DropDownItems.Add(new ToolStripSeparator());
                if (c.Caption != "-")
                {
                    Bitmap bmp = c.Color.IsEmpty ? null : c.CreateCategoryBitmap();
                    if (!c.Color.IsEmpty)
                        onlySep = false;
                    buttonCategory.DropDownItems.Add(c.Caption, bmp, buttonCategory_Click).Tag = c.Color;
                }
            }
        }

        /// <summary>
        /// Builds both menus on first use. It then checks the busy entry whose Tag equals the
        /// appointment's BusyColor, and the category entry matching its BackColor.
        /// </summary>
        private void resyncBusyCategory(Appointment ap)
        {
            if (buttonCategory.DropDownItems.Count == 0 && buttonBusy.DropDownItems.Count == 0)
                resyncBusyCategory();
            buttonBusy.Enabled = ap != null;
            if (ap != null && buttonBusy.DropDownItems.Count > 0)
            {
                ToolStripItem item = buttonBusy.DropDownItems[0];
                // The loop runs backwards, so with duplicate colors the lowest matching index sets
                // the image. With no match, the first entry's image is shown.
                for (int ii = buttonBusy.DropDownItems.Count; --ii >= 0; )
                {
                    ToolStripMenuItem mi = (ToolStripMenuItem)buttonBusy.DropDownItems[ii];
                    mi.Checked = mi.Tag.Equals(ap.BusyColor);
                    if (mi.Checked)
                        item = mi;
                }
                buttonBusy.Image = item.Image;
            }

            buttonCategory.Enabled = ap != null;
            if (ap != null && buttonCategory.DropDownItems.Count > 0)
            {
                ToolStripItem item = buttonCategory.DropDownItems[0];
                for (int ii = buttonCategory.DropDownItems.Count; --ii >= 0; )
                {
                    // The category menu can hold separators, so the cast is checked. The busy menu
                    // has no separators, so a direct cast is used there.
                    ToolStripMenuItem mi = buttonCategory.DropDownItems[ii] as ToolStripMenuItem;
                    if (mi != null)
                        mi.Checked = mi.Tag.Equals(ap.BackColor);
                }
            }
        }

        private void buttonBusy_Click(object sender, EventArgs args)
        {
            var mi = (ToolStripMenuItem)sender;
            // The lambda captures the clicked item and writes its Tag color through
            // SetAppointment, so the same validation and master redirection apply.
            SetAppointment(AppointmentChangeReason.BusyChanged,
                ap => { ap.BusyColor = (Color)mi.Tag; });
        }
        private void buttonCategory_Click(object sender, EventArgs args)
        {
            var mi = (ToolStripMenuItem)sender;
            SetAppointment(AppointmentChangeReason.CategoryChanged,
                ap => { ap.BackColor = (Color)mi.Tag; });
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The timer is disposed whether or not disposing is true, and the field is cleared so
            // a later Tick setup starts fresh.
            if (boldTimer != null)
            {
                boldTimer.Dispose();
                boldTimer = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComboCalendar));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.buttonAddNew = new System.Windows.Forms.ToolStripButton();
            this.buttonDelete = new System.Windows.Forms.ToolStripButton();
            this.buttonSplit = new System.Windows.Forms.ToolStripButton();
            this.buttonBusy = new System.Windows.Forms.ToolStripDropDownButton();
            this.buttonRecurrence = new System.Windows.Forms.ToolStripButton();
            this.buttonRecurrenceList = new System.Windows.Forms.ToolStripSplitButton();
            this.buttonPrivate = new System.Windows.Forms.ToolStripButton();
            this.buttonHighImportance = new System.Windows.Forms.ToolStripButton();
            this.buttonLowImportance = new System.Windows.Forms.ToolStripButton();
            this.buttonCategory = new System.Windows.Forms.ToolStripDropDownButton();
            this.buttonToday = new System.Windows.Forms.ToolStripButton();
            this.buttonView = new System.Windows.Forms.ToolStripDropDownButton();
            this.buttonScheduler = new System.Windows.Forms.ToolStripButton();
            this.buttonDaily = new System.Windows.Forms.ToolStripButton();
            this.buttonWorkWeek = new System.Windows.Forms.ToolStripButton();
            this.buttonWeekly = new System.Windows.Forms.ToolStripButton();
            this.buttonMonthly = new System.Windows.Forms.ToolStripButton();
            this.buttonOutlook = new System.Windows.Forms.ToolStripButton();
            System.Windows.Forms.ToolStripSeparator tss1 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator tss2 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator tss3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // tss1
            // 
            tss1.AccessibleDescription = null;
            tss1.AccessibleName = null;
            resources.ApplyResources(tss1, "toolStripSeparator1");
            tss1.Name = "toolStripSeparator1";
            // 
            // tss2
            // 
            tss2.AccessibleDescription = null;
            tss2.AccessibleName = null;
            resources.ApplyResources(tss2, "toolStripSeparator2");
            tss2.Name = "toolStripSeparator2";
            // 
            // tss3
            // 
            tss3.AccessibleDescription = null;
            tss3.AccessibleName = null;
            resources.ApplyResources(tss3, "toolStripSeparator3");
            tss3.Name = "toolStripSeparator3";
            //
            // toolStrip
            // 
            this.toolStrip.AccessibleDescription = null;
            this.toolStrip.AccessibleName = null;
            resources.ApplyResources(this.toolStrip, "ToolStrip");
            this.toolStrip.BackgroundImage = null;
            this.toolStrip.Font = null;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonAddNew,
            this.buttonDelete,
            this.buttonSplit,
            tss1,
            this.buttonBusy,
            this.buttonRecurrence,
            this.buttonRecurrenceList,
            this.buttonPrivate,
            this.buttonHighImportance,
            this.buttonLowImportance,
            this.buttonCategory,
            tss2,
            this.buttonToday,
            this.buttonView,
            tss3,
            this.buttonScheduler,
            this.buttonDaily,
            this.buttonWorkWeek,
            this.buttonWeekly,
            this.buttonMonthly,
            this.buttonOutlook});
            this.toolStrip.Name = "ToolStrip";
            // 
            // buttonAddNew
            // 
            this.buttonAddNew.AccessibleDescription = null;
            this.buttonAddNew.AccessibleName = null;
            resources.ApplyResources(this.buttonAddNew, "buttonAddNew");
            this.buttonAddNew.BackgroundImage = null;
            this.buttonAddNew.Name = "buttonAddNew";
            this.buttonAddNew.Click += new System.EventHandler(this.buttonAddNew_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.AccessibleDescription = null;
            this.buttonDelete.AccessibleName = null;
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.BackgroundImage = null;
            this.buttonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonSplit
            // 
            this.buttonSplit.AccessibleDescription = null;
            this.buttonSplit.AccessibleName = null;
            resources.ApplyResources(this.buttonSplit, "buttonSplit");
            this.buttonSplit.BackgroundImage = null;
            this.buttonSplit.Name = "buttonSplit";
            this.buttonSplit.Click += new System.EventHandler(this.buttonSplit_Click);
            // 
            // buttonBusy
            // 
            this.buttonBusy.AccessibleDescription = null;
            this.buttonBusy.AccessibleName = null;
            resources.ApplyResources(this.buttonBusy, "buttonBusy");
            this.buttonBusy.BackgroundImage = null;
            this.buttonBusy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonBusy.Name = "buttonBusy";
            // 
            // buttonRecurrence
            // 
            this.buttonRecurrence.AccessibleDescription = null;
            this.buttonRecurrence.AccessibleName = null;
            resources.ApplyResources(this.buttonRecurrence, "buttonRecurrence");
            this.buttonRecurrence.BackgroundImage = null;
            this.buttonRecurrence.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonRecurrence.Image = global::PrivoTra.Properties.Resources.Occurrence;
            this.buttonRecurrence.Name = "buttonRecurrence";
            this.buttonRecurrence.Click += new System.EventHandler(this.buttonRecurrence_Click);
            // 
            // buttonRecurrenceList
            // 
            this.buttonRecurrenceList.AccessibleDescription = null;
            this.buttonRecurrenceList.AccessibleName = null;
            resources.ApplyResources(this.buttonRecurrenceList, "buttonRecurrenceList");
            this.buttonRecurrenceList.BackgroundImage = null;
            this.buttonRecurrenceList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonRecurrenceList.Image = global::PrivoTra.Properties.Resources.Occurrence;
            this.buttonRecurrenceList.Name = "buttonRecurrenceList";
            this.buttonRecurrenceList.Click += new System.EventHandler(this.buttonRecurrence_Click);
            this.buttonRecurrenceList.DropDownOpening += new System.EventHandler(this.buttonRecurrenceList_DropDownOpening);
            // 
            // buttonPrivate
            // 
            this.buttonPrivate.AccessibleDescription = null;
            this.buttonPrivate.AccessibleName = null;
            resources.ApplyResources(this.buttonPrivate, "buttonPrivate");
            this.buttonPrivate.BackgroundImage = null;
            this.buttonPrivate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonPrivate.Name = "buttonPrivate";
            this.buttonPrivate.Click += new System.EventHandler(this.buttonPrivate_Click);
            // 
            // buttonHighImportance
            // 
            this.buttonHighImportance.AccessibleDescription = null;
            this.buttonHighImportance.AccessibleName = null;
            resources.ApplyResources(this.buttonHighImportance, "buttonHighImportance");
            this.buttonHighImportance.BackgroundImage = null;
            this.buttonHighImportance.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonHighImportance.Name = "buttonHighImportance";
            this.buttonHighImportance.Click += new System.EventHandler(this.buttonHighImportance_Click);
            // 
            // buttonLowImportance
            // 
            this.buttonLowImportance.AccessibleDescription = null;
            this.buttonLowImportance.AccessibleName = null;
            resources.ApplyResources(this.buttonLowImportance, "buttonLowImportance");
            this.buttonLowImportance.BackgroundImage = null;
            this.buttonLowImportance.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonLowImportance.Name = "buttonLowImportance";
            this.buttonLowImportance.Click += new System.EventHandler(this.buttonLowImportance_Click);
            // 
            // buttonCategory
            // 
            this.buttonCategory.AccessibleDescription = null;
            this.buttonCategory.AccessibleName = null;
            resources.ApplyResources(this.buttonCategory, "buttonCategory");
            this.buttonCategory.BackgroundImage = null;
            this.buttonCategory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonCategory.Name = "buttonCategory";
            // 
            // buttonToday
            // 
            this.buttonToday.AccessibleDescription = null;
            this.buttonToday.AccessibleName = null;
            resources.ApplyResources(this.buttonToday, "buttonToday");
            this.buttonToday.BackgroundImage = null;
            this.buttonToday.Name = "buttonToday";
            this.buttonToday.Click += new System.EventHandler(this.buttonToday_Click);
            // 
            // buttonView
            // 
            this.buttonView.AccessibleDescription = null;
            this.buttonView.AccessibleName = null;
            resources.ApplyResources(this.buttonView, "buttonView");
            this.buttonView.BackgroundImage = null;
            this.buttonView.Name = "buttonView";
            // 
            // buttonScheduler
            // 
            this.buttonScheduler.AccessibleDescription = null;
            this.buttonScheduler.AccessibleName = null;
            resources.ApplyResources(this.buttonScheduler, "buttonScheduler");
            this.buttonScheduler.BackgroundImage = null;
            this.buttonScheduler.Name = "buttonScheduler";
            this.buttonScheduler.Visible = false;
            this.buttonScheduler.Click += new System.EventHandler(this.buttonView_Click);
            // 
            // buttonDaily
            // 
            this.buttonDaily.AccessibleDescription = null;
            this.buttonDaily.AccessibleName = null;
            resources.ApplyResources(this.buttonDaily, "buttonDaily");
            this.buttonDaily.BackgroundImage = null;
            this.buttonDaily.Checked = true;
            this.buttonDaily.CheckState = System.Windows.Forms.CheckState.Checked;
            this.buttonDaily.Name = "buttonDaily";
            this.buttonDaily.Visible = false;
            this.buttonDaily.Click += new System.EventHandler(this.buttonView_Click);
            // 
            // buttonWorkWeek
            // 
            this.buttonWorkWeek.AccessibleDescription = null;
            this.buttonWorkWeek.AccessibleName = null;
            resources.ApplyResources(this.buttonWorkWeek, "buttonWorkWeek");
            this.buttonWorkWeek.BackgroundImage = null;
            this.buttonWorkWeek.Name = "buttonWorkWeek";
            this.buttonWorkWeek.Visible = false;
            this.buttonWorkWeek.Click += new System.EventHandler(this.buttonView_Click);
            // 
            // buttonWeekly
            // 
            this.buttonWeekly.AccessibleDescription = null;
            this.buttonWeekly.AccessibleName = null;
            resources.ApplyResources(this.buttonWeekly, "buttonWeekly");
            this.buttonWeekly.BackgroundImage = null;
            this.buttonWeekly.Name = "buttonWeekly";
            this.buttonWeekly.Visible = false;
            this.buttonWeekly.Click += new System.EventHandler(this.buttonView_Click);
            // 
            // buttonMonthly
            // 
            this.buttonMonthly.AccessibleDescription = null;
            this.buttonMonthly.AccessibleName = null;
            resources.ApplyResources(this.buttonMonthly, "buttonMonthly");
            this.buttonMonthly.BackgroundImage = null;
            this.buttonMonthly.Name = "buttonMonthly";
            this.buttonMonthly.Visible = false;
            this.buttonMonthly.Click += new System.EventHandler(this.buttonView_Click);
            // 
            // buttonOutlook
            // 
            this.buttonOutlook.AccessibleDescription = null;
            this.buttonOutlook.AccessibleName = null;
            resources.ApplyResources(this.buttonOutlook, "buttonOutlook");
            this.buttonOutlook.BackgroundImage = null;
            this.buttonOutlook.Name = "buttonOutlook";
            this.buttonOutlook.Click += new System.EventHandler(this.buttonOutlook_Click);
            // 
            // ComboCalendar
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Font = null;
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }

}
