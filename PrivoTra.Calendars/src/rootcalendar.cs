/*
 * Defines the abstract base for the calendar controls: designer-visible settings, the appointment
 * and resource collections, the public events and iCalendar export. Every setting lives in a
 * private PropertiesContainer. A calendar built with another calendar as its root shares that
 * container, so a nested calendar reads and writes the same values as its root. Nested calendars,
 * whose Parent is a RootCalendar, suppress designer serialization of these shared values. Each
 * event handler method raises its local handlers and then forwards the same arguments to the
 * parent calendar. Derived views supply invalidation, editing and the visible range through the
 * abstract members, which GeneratePeriods and the appearance setters call.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;

using PrivoTra.Core;
using PrivoTra.Forms;
using System.Diagnostics;

#endregion

namespace PrivoTra.Calendars
{
    /// <summary>
    /// Abstract calendar control base. Concrete views supply editing, invalidation, the visible
    /// range and EnsureVisible, while this class keeps the settings shared between a root calendar
    /// and the calendars nested inside it.
    /// </summary>
    [ComVisible(true)]
    [DesignerCategory("code")]
    [DefaultEvent("DateTimeClick")]
    public abstract class RootCalendar : Control, IResyncable
    {
        internal const int requiredWidth = 40;
        /// <summary>
        /// Union of every HoursResolutions flag listed. It is the initial AvailableResolutions
        /// value, the value ResetAvailableResolutions assigns, and the baseline
        /// ShouldSerializeAvailableResolutions compares against.
        /// </summary>
        internal const HoursResolutions AllResolutions = HoursResolutions.TwoWeeks | HoursResolutions.Week | HoursResolutions.OneDay | HoursResolutions.Twelve | HoursResolutions.Six | HoursResolutions.Four | HoursResolutions.Three | HoursResolutions.Two | HoursResolutions.One | HoursResolutions.Half | HoursResolutions.TwentyMinutes | HoursResolutions.Quart | HoursResolutions.TenMinutes | HoursResolutions.SixMinutes | HoursResolutions.FiveMinutes | HoursResolutions.Minute | HoursResolutions.QuarterMinute | HoursResolutions.Second;
        internal const HoursResolutions MaxResolution = HoursResolutions.Second;
        /// <summary>
        /// Always reports 1 and discards any assigned value, so a value written by the designer has
        /// no effect on later reads.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
             [Browsable( false)]
        public int CalendarVersion
        {
            get
            {
                return 1;
            }
            set
            {
            }
        }
        /// <summary>
        /// Holds the storage behind the public settings and collections. It is readonly. For a
        /// calendar built with a root it is the same object as the root's, so a change made through
        /// either calendar is seen by both.
        /// </summary>
        private readonly PropertiesContainer pc;

        /// <summary>
        /// Hooks for derived views. InvalidateControl runs after appearance setters such as
        /// AmPmMode or ImageList. OnMinMaxChange runs after MinDate or MaxDate actually changes,
        /// just before the invalidation.
        /// </summary>
        internal abstract void startEdit(Appointment app);
        internal abstract void InvalidateControl();
        internal abstract void OnMinMaxChange();
        /// <summary>
        /// Defaults for MinDate and MaxDate. The Reset and ShouldSerialize methods for those
        /// properties compare against these same values.
        /// </summary>
        static public readonly DateTime MinDateTime = new DateTime(1900, 1, 1);
        static public readonly DateTime MaxDateTime = new DateTime(2100, 1, 1);
        /// <summary>
        /// Visible window used by the parameterless GeneratePeriods overload: from
        /// VisibleFirstDateTime up to VisibleFirstDateTime plus VisibleTimeSpan.
        /// </summary>
        internal abstract DateTime VisibleFirstDateTime { get; set; }
        internal abstract TimeSpan VisibleTimeSpan { get; set; }
        internal abstract bool AllowNoResources { get; }
        public abstract void EnsureVisible(DateTime dateFrom, DateTime dateTo, int resourceIdx);
        /// <summary>
        /// With a null root this calendar becomes a root: it creates a fresh container and binds
        /// the appointment and resource collections back to itself. With a non-null root it only
        /// reuses the root's container, so those collections stay bound to the root.
        /// </summary>
        protected RootCalendar(RootCalendar root)
        {
            // Set on the base Control property before the container exists, matching the
            // DefaultValue(true) on the AllowDrop property below.
            AllowDrop = true;
            if (root == null)
            {
                pc = new PropertiesContainer(this);
                // These assignments go through the Appointments and Resources properties, which
                // read pc, so pc must be assigned first.
                Appointments.calendar = this;
                Resources.parent = this;
            }
            else
                pc = root.pc;
        }
        /// <summary>
        /// Parameterless construction always produces a root calendar with its own container.
        /// </summary>
        protected RootCalendar()
            : this(null)
        {
        }

        /// <summary>
        /// False when this control sits inside another RootCalendar. The ShouldSerialize methods
        /// use this so the shared container's values are written once, for the outer calendar, and
        /// not repeated for each nested one.
        /// </summary>
        internal bool shouldSerialize()
        {
            return !(Parent is RootCalendar);
        }

        /// <summary>
        /// Read-only and hidden from both the property grid and designer serialization; it returns
        /// base.Text unchanged.
        /// </summary>
        [Browsable( false)]  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  public string Text
        {
            get
            {
                return base.Text;
            }
        }
        protected override void OnCreateControl ()
        {
            base.OnCreateControl ();
            Demo.Show ( true);
        }
        /// <summary>
        /// Kept in the shared container, so nested calendars and their root see the same last
        /// request.
        /// </summary>
        internal RequestAppointmentsEventArgs LastRequest
        {
            get { return pc.lastRequest; }
            set { pc.lastRequest = value; }
        }
        
        
        /// <summary>
        /// The default accepts the arguments unchanged; overrides can inspect or adjust them.
        /// </summary>
        internal virtual void CheckRequestParams(RequestAppointmentsEventArgs args)
        {
        }


        /// <summary>
        /// True when times should be shown with an AM/PM designator.
        /// </summary>
        internal bool AMPM
        {
            get
            {
                // An explicit AmPm or Hours24 setting decides directly. Any other mode, such as
                // the System default, falls through to the culture check below.
                switch (AmPmMode)
                {
                    case AmPmMode.AmPm:
                        return true;
                    case AmPmMode.Hours24:
                        return false;
                }
                // Uses the current culture's short time pattern. A pattern like h:mm tt contains
                // the designator token tt and yields true, while HH:mm yields false.
                string pattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
                return pattern.IndexOf("tt") >= 0;
            }
        }
        
        
        /// <summary>
        /// The base handling only counts resyncs that ask for recalculation; with recalc false the
        /// counter stays unchanged.
        /// </summary>
        internal virtual void OnResync(bool recalc)
        {
            if (recalc)
                resyncCounter++;
        }
        /// <summary>
        /// A nested calendar passes the resync to its direct parent's OnResync, so the parent's
        /// counter and overrides handle it. A root handles it itself. The base OnResync does not
        /// forward any further up.
        /// </summary>
        internal void Resync(bool recalc)
        {
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnResync(recalc);
            else
                OnResync(recalc);
        }
        /// <summary>
        /// Explicit interface implementation that sends IResyncable callers through the same
        /// parent-or-self routing.
        /// </summary>
        void IResyncable.Resync(bool recalc)
        {
            Resync(recalc);
        }

        /// <summary>
        /// Incremented by the base OnResync once per recalculating resync.
        /// </summary>
        internal int resyncCounter;

        /// <summary>
        /// The base version returns this control; overrides may return another calendar.
        /// </summary>
        internal virtual RootCalendar ParentCalendar
        {
            get { return this; }
        }
        bool IResyncable.AllowNoResources { get { return AllowNoResources; } }

        /// <summary>
        /// Convenience overload limited to the currently visible window.
        /// </summary>
        internal IEnumerable<Period> GeneratePeriods(Appointment excludedAp)
        {
            return GeneratePeriods(excludedAp, VisibleFirstDateTime, VisibleFirstDateTime + VisibleTimeSpan);
        }
        /// <summary>
        /// Lazily yields the periods that overlap start to end, taken from every appointment other
        /// than excludedAp. Nothing is evaluated until the result is enumerated.
        /// </summary>
        internal IEnumerable<Period> GeneratePeriods(Appointment excludedAp, DateTime start, DateTime end)
        {
            foreach (Appointment app in Appointments)
                if (app != excludedAp)
                {
                    // Recurring appointments are expanded by their Recurrence object, which
                    // receives the same excluded appointment and the same window.
                    if (app.RecurrenceState == RecurrenceState.NoRecurring)
                    {
                        // Overlap uses strict comparisons. For a window from 9:00 to 10:00, an
                        // appointment from 8:00 to 9:00 only touches the window and is left out,
                        // while one from 9:30 to 11:00 is yielded.
                        if (app.dateStop > start && app.dateStart < end)
                            yield return app.period;
                    }
                    else
                        foreach (Period period in app.Recurrence.GeneratePeriods(excludedAp, start, end))
                            yield return period;
                }
        }

        
        
        

        
        /// <summary>
        /// Owned by the shared container, so a nested calendar returns its root's collection.
        /// </summary>
        [Category( "Data")]  [Description( "A list of appointments displayed in a calendar")]  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]  public AppointmentCollection Appointments
        {
            get
            {
                return pc.appointments;
            }
        }
        /// <summary>
        /// Serialized only for the outer calendar. The remaining ShouldSerialize methods also skip
        /// values equal to their default, and each matching Reset method assigns that same default.
        /// </summary>
        public bool ShouldSerializeAppointments()
        {
            return shouldSerialize();
        }

        /// <summary>
        /// Occurrence collection created for the root calendar inside the container. It is hidden
        /// from the designer and never serialized.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public AppointmentOccerrenceCollection AppointmentOccurrences
        {
            get
            {
                return pc.appointmentOccurrences;
            }
        }

        /// <summary>
        /// Shared through the container like Appointments; a root binds the collection's parent to
        /// itself in the constructor.
        /// </summary>
        [Category("Data"), Description("A list of resources displayed in a control."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ResourceCollection Resources
        {
            get { return pc.resources; }
        }
        public bool ShouldSerializeResources()
        {
            return shouldSerialize();
        }

        
        /// <summary>
        /// Flag set. The setter skips unchanged values, so OnButtonsChanged fires only on a real
        /// change. The obsolete boolean properties below set or clear one flag through this setter,
        /// so they trigger the same notification.
        /// </summary>
        [Category( "Behavior")]  [Description( "Determines whether deleting appointment objects selected on a calendar is possible.")] 
        public BehaviorOptions BehaviorsOptions
        {
            get
            {
                return pc.behaviorsOptions;
            }
            set
            {
                if (pc.behaviorsOptions == value)
                    return;
                pc.behaviorsOptions = value;
                OnButtonsChanged();
            }
        }
        /// <summary>
        /// Serialized only when it differs from BehaviorOptions.Default. ResetBehaviorsOptions goes
        /// through the setter, so a reset also raises OnButtonsChanged when the value actually
        /// changes.
        /// </summary>
        public bool ShouldSerializeBehaviorsOptions()
        {
            return shouldSerialize() && BehaviorsOptions != BehaviorOptions.Default;
        }
        public void ResetBehaviorsOptions()
        {
            BehaviorsOptions = BehaviorOptions.Default;
        }

        /// <summary>
        /// True when any flag in bo is set. For example, passing AllowDelete | AllowAddNew yields
        /// true if either one is enabled.
        /// </summary>
        internal bool IsBehavior(BehaviorOptions bo)
        {
            return ((BehaviorsOptions & bo) != 0);
        }
        
        /// <summary>
        /// Dragging needs both a drag mode other than None and the AllowAppointmentDrag behavior
        /// flag. Clearing either one turns it off.
        /// </summary>
        internal bool AllowAppointmentDragging
        {
            get{
                return DragMode != AppointmentDragMode.None && IsBehavior(BehaviorOptions.AllowAppointmentDrag);
            }
        }

        /// <summary>
        /// Plain storage with an equality short-circuit; changing it triggers no invalidation or
        /// notification here.
        /// </summary>
        [Category("Behavior"), Description("Sets time resolutions allowed by a calendar."), TypeConverter(typeof(FlagsConverter))]
        public HoursResolutions AvailableResolutions
        {
            get { return pc.availableResolutions; }
            set
            {
                if (pc.availableResolutions == value)
                    return;
                pc.availableResolutions = value;
            }
        }
          public bool ShouldSerializeAvailableResolutions()
        {
            return shouldSerialize() && AvailableResolutions != AllResolutions;
        }
        public void ResetAvailableResolutions()
        {
            AvailableResolutions = AllResolutions;
        }
        
        
        /// <summary>
        /// Hides the base property only to attach DefaultValue(true). ShouldSerializeAllowDrop
        /// writes it only when it has been turned off.
        /// </summary>
        [DefaultValue(true)]
        public new bool AllowDrop
        {
            get
            {
                return base.AllowDrop;
            }
            set
            {
                base.AllowDrop = value;
            }
        }
        public bool ShouldSerializeAllowDrop()
        {
            return shouldSerialize() && !AllowDrop;
        }
        
        /// <summary>
        /// Each obsolete boolean maps onto one BehaviorOptions flag. Reading tests it with
        /// IsBehavior; writing sets or clears just that flag and leaves the other flags as they
        /// were.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  [Browsable( false)]  [Obsolete("You should use BehaviorsOptions property.")]  public bool AllowOverlap
        {
            get
            {
                return IsBehavior(BehaviorOptions.AllowOverlaps);
            }
            set
            {
                if (value)
                    BehaviorsOptions |= BehaviorOptions.AllowOverlaps;
                else
                    BehaviorsOptions &= ~BehaviorOptions.AllowOverlaps;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  [Browsable( false)]  [Obsolete("You should use BehaviorsOptions property.")]  public bool AllowDelete
        {
            get
            {
                return IsBehavior(BehaviorOptions.AllowDelete);
            }
            set
            {
                if (value)
                    BehaviorsOptions |= BehaviorOptions.AllowDelete;
                else
                    BehaviorsOptions &= ~BehaviorOptions.AllowDelete;
            }
        }
        /// <summary>
        /// The base version only forwards to a parent calendar, and each level's base version
        /// forwards again. A root without an override does nothing.
        /// </summary>
        internal virtual void OnButtonsChanged()
        {
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnButtonsChanged();
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  [Browsable( false)]  [Obsolete("You should use BehaviorsOptions property.")]  public bool AllowAddNew
        {
            get
            {
                return IsBehavior(BehaviorOptions.AllowAddNew);
            }
            set
            {
                if (value)
                    BehaviorsOptions |= BehaviorOptions.AllowAddNew;
                else
                    BehaviorsOptions &= ~BehaviorOptions.AllowAddNew;
            }
        }
        /// <summary>
        /// The GrowMode, DragMode, ToolTipMode, PrintingMode and ShowShadows setters only store the
        /// value in the container, with no equality check and no repaint.
        /// </summary>
        [Category( "Behavior")]  [Description( "Determines how a date/time of a linked appointment located at a point of contact of two linked appointmets is changed.")] 
        public GrowMode GrowMode
        {
            get
            {
                return pc.growMode;
            }
            set
            {
                pc.growMode = value;
            }
        }
         public bool ShouldSerializeGrowMode()
        {
            return shouldSerialize() && GrowMode != GrowMode.ChangeLinkTime;
        }
        public void ResetGrowMode()
        {
            GrowMode = GrowMode.ChangeLinkTime;
        }

        [Category("Behavior"), Description("Defines how a drag&drop operation moving Appointment objects on a grid works.")]
        public AppointmentDragMode DragMode
        {
            get { return pc.dragMode; }
            set
            {
                pc.dragMode = value;
            }
        }
        public bool ShouldSerializeDragMode()
        {
            return shouldSerialize() && DragMode != AppointmentDragMode.AllItems;
        }
        public void ResetDragMode()
        {
            DragMode = AppointmentDragMode.AllItems;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]  [Browsable( false)]  [Obsolete("You should use BehaviorsOptions property.")]  public bool EnableEditInPlace
        {
            get
            {
                return IsBehavior(BehaviorOptions.AllowTextEdit);
            }
            set
            {
                if (value)
                    BehaviorsOptions |= BehaviorOptions.AllowTextEdit;
                else
                    BehaviorsOptions &= ~BehaviorOptions.AllowTextEdit;
            }
        }
        [Category("Behavior"), Description("Okreœla zawartoœæ ToolTip, który pojamia siê po umieszczeniu kursora myszy nad appointment.")]
        public ToolTipMode ToolTipMode
        {
            get { return pc.toolTipMode; }
            set
            {
                pc.toolTipMode = value;
            }
        }
        public bool ShouldSerializeToolTipMode()
        {
            return shouldSerialize() && ToolTipMode != ToolTipMode.Text;
        }
        public void ResetToolTipMode()
        {
            ToolTipMode = ToolTipMode.Text;
        }

        [Category("Appearance"), Description("Okreœla sposób drukowania kalendarza, które elementy maj¹ byæ drukowane.")]
        public PrintingMode PrintingMode
        {
            get { return pc.printingMode; }
            set
            {
                pc.printingMode = value;
            }
        }
        public bool ShouldSerializePrintingMode()
        {
            return shouldSerialize() && PrintingMode != PrintingMode.Standard;
        }
        public void ResetPrintingMode()
        {
            PrintingMode = PrintingMode.Standard;
        }

        /// <summary>
        /// Unlike the behavior setters, this setter calls InvalidateControl on every assignment,
        /// including an unchanged value. AMPM reads this mode.
        /// </summary>
        [Category("Appearance"), Description("Determines a format system uses to display time.")]
        public AmPmMode AmPmMode
        {
            get { return pc.amPmMode; }
            set
            {
                pc.amPmMode = value;
                InvalidateControl();
            }
        }
        public bool ShouldSerializeAmPmMode()
        {
            return shouldSerialize() && AmPmMode != AmPmMode.System;
        }
        public void ResetAmPmMode()
        {
            AmPmMode = AmPmMode.System;
        }

        [Category("Appearance"), Description("Determines which standard icon for a given appointment are to be displayed.")]
        public DefaultAppointmentIcons DefaultIcons
        {
            get { return pc.defaultIcons; }
            set
            {
                pc.defaultIcons = value;
                InvalidateControl();
            }
        }
        public bool ShouldSerializeDefaultIcons()
        {
            return shouldSerialize() && DefaultIcons != DefaultAppointmentIcons.All;
        }
        public void ResetDefaultIcons()
        {
            DefaultIcons = DefaultAppointmentIcons.All;
        }

        /// <summary>
        /// Each assignment, including null, invalidates the control.
        /// </summary>
        [Category("Appearance"), Description("Allows to set an image list containing icons displayed for default settings of a given appointment.")]
        public ImageList DefaultImageList
        {
            get { return pc.defaultImageList; }
            set
            {
                pc.defaultImageList = value;
                InvalidateControl();
            }
        }
        public bool ShouldSerializeDefaultImageList()
        {
            return shouldSerialize() && DefaultImageList != null;
        }
        public void ResetDefaultImageList()
        {
            DefaultImageList = null;
        }
        /// <summary>
        /// Returns DefaultImageList when it is set, otherwise CalendarTools.DefaultImages, so
        /// callers need not handle a null list themselves.
        /// </summary>
        internal ImageList GetDefaultImageList()
        {
            if (DefaultImageList != null)
                return DefaultImageList;
            return CalendarTools.DefaultImages;
        }

        /// <summary>
        /// Defaults to true, so only false is serialized. The setter does not invalidate the
        /// control.
        /// </summary>
        [Category("Appearance"), Description("Determines whether shadows should be painted below graphic elements representing appointments.")]
        public bool ShowShadows
        {
            get { return pc.showShadows; }
            set
            {
                pc.showShadows = value;
            }
        }
        public bool ShouldSerializeShowShadows()
        {
            return shouldSerialize() && !ShowShadows;
        }
        public void ResetShowShadows()
        {
            ShowShadows = true;
        }

        [Category( "Appearance")]  [Description( "Gets or sets the ImageList that contains the images displayed in an appointment rectangle.")]  public ImageList ImageList
        {
            get
            {
                return pc.imageList;
            }
            set
            {
                pc.imageList = value;
                InvalidateControl();
            }
        }
        public bool ShouldSerializeImageList()
        {
            return shouldSerialize() && ImageList!=null;
        }
        public void ResetImageList()
        {
            ImageList = null;
        }

        /// <summary>
        /// Keeps MinDate no later than MaxDate. If the new minimum passes the current maximum, the
        /// maximum moves to one day after it. For example, with MaxDate at day D, setting MinDate
        /// to D plus 5 days moves MaxDate to D plus 6 days.
        /// </summary>
        [Category( "Appearance")]  [Description( "Gets or sets the minimum date and time to be displayed in a calendar.")]  public DateTime MinDate
        {
            get
            {
                return pc.minDate;
            }
            set
            {
                // Equal values return early, so OnMinMaxChange and the repaint run only on a real
                // change.
                if (pc.minDate == value)
                    return;
                pc.minDate = value;
                // Strict comparison: a minimum equal to the maximum is accepted and leaves MaxDate
                // alone.
                if (pc.maxDate < value)
                    pc.maxDate = value.AddDays(1);
                // The derived view learns of the new range before it is asked to repaint.
                OnMinMaxChange();
                InvalidateControl();
            }
        }
        public bool ShouldSerializeMinDate()
        {
            return shouldSerialize() && MinDate != MinDateTime;
        }
        public void ResetMinDate()
        {
            MinDate = MinDateTime;
        }

        /// <summary>
        /// Mirror of MinDate: a new maximum below the current minimum pulls MinDate back to one day
        /// before it. For example, setting MaxDate to D while MinDate is D plus 3 days leaves
        /// MinDate at D minus 1 day.
        /// </summary>
        [Category( "Appearance")]  [Description( "Gets or sets the maximum date and time to be displayed in a calendar.")]  public DateTime MaxDate
        {
            get
            {
                return pc.maxDate;
            }
            set
            {
                if (pc.maxDate == value)
                    return;
                pc.maxDate = value;
                if (pc.minDate > value)
                    pc.minDate = value.AddDays(-1);
                OnMinMaxChange();
                InvalidateControl();
            }
        }
        public bool ShouldSerializeMaxDate()
        {
            return shouldSerialize() && MaxDate != MaxDateTime;
        }
        public void ResetMaxDate()
        {
            MaxDate = MaxDateTime;
        }
        /// <summary>
        /// The menu strip properties only store the reference in the shared container. Null is the
        /// default, and only a non-null value is serialized.
        /// </summary>
        [Category( "Behavior")]  [Description( "Determines a context menu displayed after right clicking an appointment object.")]  public ContextMenuStrip AppointmentMenuStrip
        {
            get
            {
                return pc.appointmentMenuStrip;
            }
            set
            {
                pc.appointmentMenuStrip = value;
            }
        }
        public bool ShouldSerializeAppointmentMenuStrip()
        {
            return shouldSerialize() && AppointmentMenuStrip != null;
        }
        public void ResetAppointmentMenuStrip()
        {
            AppointmentMenuStrip = null;
        }

        [Category( "Behavior")]  [Description( "Determines a context menu displayed after right clicking a resource label.")]  public ContextMenuStrip ResourceMenuStrip
        {
            get
            {
                return pc.resourceMenuStrip;
            }
            set
            {
                pc.resourceMenuStrip = value;
            }
        }
        public bool ShouldSerializeResourceMenuStrip()
        {
            return shouldSerialize() && ResourceMenuStrip!=null;
        }
        public void ResetResourceMenuStrip()
        {
            ResourceMenuStrip = null;
        }
        
        [Category( "Behavior")]  [Description( "Determines a context menu displayed after right clicking a date or time label.")]  public ContextMenuStrip DateTimeMenuStrip
        {
            get
            {
                return pc.dateTimeMenuStrip;
            }
            set
            {
                pc.dateTimeMenuStrip = value;
            }
        }
        public bool ShouldSerializeDateTimeMenuStrip()
        {
            return shouldSerialize() && DateTimeMenuStrip != null;
        }
        public void ResetDateTimeMenuStrip()
        {
            DateTimeMenuStrip = null;
        }
        /// <summary>
        /// Declares a new property that hides Control.ContextMenuStrip and keeps the strip in the
        /// shared container. Code reaching this control through a Control reference reads the base
        /// value instead.
        /// </summary>
        [Category("Behavior"), Description("Determines a context menu displayed after right-clicking a rectangle representing date, time or a resource on a calendar.")]
        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return pc.contextMenuStrip;
            }
            set
            {
                pc.contextMenuStrip = value;
            }
        }
        public bool ShouldSerializeContextMenuStrip()
        {
            return shouldSerialize() && ContextMenuStrip != null;
        }
        public void ResetContextMenuStrip()
        {
            ContextMenuStrip = null;
        }
        /// <summary>
        /// Every event below follows one pattern: local handlers run first, then the same arguments
        /// object goes to the parent calendar's handler method. Values set on the arguments by
        /// inner handlers are therefore visible to the enclosing calendar's handlers.
        /// </summary>
        [Category( "Data")]  [Description( "Called, when new appointments are to be read into Appointments collection.")] 
        public event RequestAppointmentsEventHandler RequestAppointments;
        protected virtual void OnRequestAppointments(RequestAppointmentsEventArgs args)
        {
            if (RequestAppointments != null)
                RequestAppointments(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnRequestAppointments(args);
        }
        [Category( "Action")]  [Description( "Called upon an appointment datetime or text has changed.")] 
        public event AppointmentEventHandler AppointmentChanged;
        protected virtual void OnAppointmentChanged(AppointmentEventArgs args)
        {
            if (AppointmentChanged != null)
                AppointmentChanged(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnAppointmentChanged(args);
        }

        
        [Category( "Action")]  [Description( "Called by an appointment object’s standard Open action.")] 
        public event EventHandler Default;
        protected virtual void OnDefault(EventArgs args)
        {
            if (Default != null)
                Default(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnDefault(args);
        }

        [Category( "Edit")]  [Description( "An event raised before starting an Appointment object edit.")] 
        public event EditAppointmentEventHandler Editing;
        protected virtual void OnEditing(EditAppointmentEventArgs args)
        {
            if (Editing != null)
                Editing(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnEditing(args);
        }
        [Category( "Edit")]  [Description( "An event raised after on-screen edit of an appointment object is finished.")] 
        public event EditAppointmentEventHandler Edited;
        protected virtual void OnEdited(EditAppointmentEventArgs args)
        {
            if (Edited != null)
                Edited(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnEdited(args);
        }

        [Category( "Edit")]  [Description( "Called before deleting an appointment object from a calendar is started.")] 
        public event EventHandler<DeleteEventArgs> Deleting;
        protected virtual void OnDeleting(DeleteEventArgs args)
        {
            if (Deleting != null)
                Deleting(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnDeleting(args);
        }
        [Category( "Edit")]  [Description( "Called after an appointment object is deleted from a calendar.")] 
        public event EventHandler<DeleteEventArgs> Deleted;
        protected virtual void OnDeleted(DeleteEventArgs args)
        {
            if (Deleted != null)
                Deleted(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnDeleted(args);
        }

        [Category( "Edit")]  [Description( "Called before adding a new appointment object to a calendar is started.")] 
        public event EventHandler<AddingAppointmentEventArgs> Adding;
        protected virtual void OnAdding(AddingAppointmentEventArgs args)
        {
            if (Adding != null)
                Adding(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnAdding(args);
        }
        [Category( "Edit")]  [Description( "Called after an appointment object is added to a calendar.")] 
        public event AppointmentEventHandler Added;
        protected virtual void OnAdded(AppointmentEventArgs args)
        {
            if (Added != null)
                Added(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnAdded(args);
        }

        [Category( "Appearance")]  [Description( "Provides detailed information on a day displayed in a calendar.")] 
        public event GetDayInfoEventHandler GetDayInfo;
        protected virtual void OnGetDayInfo(GetDayInfoEventArgs args)
        {
            if (GetDayInfo != null)
                GetDayInfo(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnGetDayInfo(args);
        }


        [Category( "Action")]  [Description( "Called during merging two adjacent appointments.")] 
        public event MergeAppointmentsEventHandler MergeAppointments;
        protected virtual void OnMergeAppointments(MergeAppointmentsEventArgs args)
        {
            if (MergeAppointments != null)
                MergeAppointments(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnMergeAppointments(args);
        }

        [Category( "Action")]  [Description( "Called during an appointment split operation.")] 
        public event SplitAppointmentEventHandler SplitAppointment;
        protected virtual void OnSplitAppointment(SplitAppointmentEventArgs args)
        {
            if (SplitAppointment != null)
                SplitAppointment(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnSplitAppointment(args);
        }

        [Category( "Appearance")]  [Description( "This event enable you to create your own method of painting an appointment in a calendar.")] 
        public event PaintAppointmentEventHandler PaintAppointment;
        /// <summary>
        /// Unlike the other raisers this one is not virtual, so derived calendars cannot override
        /// it, but it still forwards to the parent.
        /// </summary>
        protected void OnPaintAppointment(PaintAppointmentEventArgs args)
        {
            if (PaintAppointment != null)
                PaintAppointment(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnPaintAppointment(args);
        }
        [Category( "Property Changed")]  [Description( "An event raised, when selected days or appointments are changed.")] 
        public event AppointmentEventHandler SelectionChanged;
        /// <summary>
        /// Declared protected internal, so other types in this assembly can raise selection changes
        /// directly.
        /// </summary>
        protected internal virtual void OnSelectionChanged(AppointmentEventArgs args)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnSelectionChanged(args);
        }
        [Category( "Property Changed")]  [Description( "An event raised, after a FirstDate property is changed")] 
        public event EventHandler FirstDateChanged;
        protected virtual void OnFirstDateChanged(EventArgs args)
        {
            if (FirstDateChanged != null)
                FirstDateChanged(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnFirstDateChanged(args);
        }

        [Category( "Drag Drop")]  [Description( "Checks correctness of a drag&drop operation")] 
        public event QueryAppointmentDragEventHandler QueryAppointmentDrag;
        protected virtual void OnQueryAppointmentDrag(QueryAppointmentDragEventArgs args)
        {
            if (QueryAppointmentDrag != null)
                QueryAppointmentDrag(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnQueryAppointmentDrag(args);
        }

        [Category( "Action")]  [Description( "An event is involved when a calendar control has to open an exception in recurrence pattern series. This happens for example when a text of an appointment in series is changed.")] 
        public event EventHandler<CreateReccurenceExceptionEventArgs> CreateRecurrenceException;
        protected virtual void OnCreateRecurrenceException(CreateReccurenceExceptionEventArgs args)
        {
            if (CreateRecurrenceException != null)
                CreateRecurrenceException(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnCreateRecurrenceException(args);
        }

        [Category( "Action")]  [Description( "An event determining what Appointment object open or delete action is to be performed on.")] 
        public event EventHandler<RecurrenceQueryEventArgs> RecurrenceQuery;
        protected virtual void OnRecurrenceQuery(RecurrenceQueryEventArgs args)
        {
            if (RecurrenceQuery != null)
                RecurrenceQuery(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnRecurrenceQuery(args);
        }
        [Category( "Action")]  [Description( "Raised after an appointment object is clicked.")] 
        public event EventHandler<AppointmentClickEventArgs> AppointmentClick;
        protected virtual void OnAppointmentClick(AppointmentClickEventArgs args)
        {
            if (AppointmentClick != null)
                AppointmentClick(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnAppointmentClick(args);
        }

        [Category( "Action")]  [Description( "Raised after a resource label is clicked.")] 
        public event EventHandler<ResourceClickEventArgs> ResourceClick;
        protected virtual void OnResourceClick(ResourceClickEventArgs args)
        {
            if (ResourceClick != null)
                ResourceClick(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnResourceClick(args);
        }

        [Category( "Action")]  [Description( "Raised after date or time field, or a calendar grid is clicked.")] 
        public event EventHandler<DateTimeClickEventArgs> DateTimeClick;
        protected virtual void OnDateTimeClick(DateTimeClickEventArgs args)
        {
            if (DateTimeClick != null)
                DateTimeClick(this, args);
            RootCalendar parendCalendar = Parent as RootCalendar;
            if (parendCalendar != null)
                parendCalendar.OnDateTimeClick(args);
        }


        /// <summary>
        /// Writes one calendar object: the header lines, then each appointment's own entry through
        /// Appointment.WriteIcs, then the closing line. Appointments must be written between the
        /// opening and closing lines. The writer is neither flushed nor closed here, so the caller
        /// owns it.
        /// </summary>
        public void WriteIcs(TextWriter ics, bool selected)
        {
            ics.WriteLine("BEGIN:VCALENDAR");
            ics.WriteLine("PRODID:-//www.vendor.example//calendar");
            ics.WriteLine("VERSION:1.0");
            ics.WriteLine("METHOD:PUBLISH");

            // With selected true only Appointments.Selected is written; otherwise every
            // appointment in the collection is. An empty set still produces the header and closing
            // lines.
            if (selected)
            {
                foreach (Appointment a in Appointments.Selected)
                    a.WriteIcs(ics);
            }
            else
            {
                foreach (Appointment a in Appointments)
                    a.WriteIcs(ics);
            }

            ics.WriteLine("END:VCALENDAR");
        }

        /// <summary>
        /// Exports to a temporary .ics file whose name comes from TemporaryFile.GetFileName, then
        /// hands that path to Process.Start.
        /// </summary>
        public void OpenOrganizer(bool selected)
        {
            string ics = TemporaryFile.GetFileName(".ics");
            // The using block disposes the writer, which flushes and closes the file before
            // Process.Start runs, so the opened file holds the complete content.
            using (StreamWriter sw = new StreamWriter(ics))
                WriteIcs(sw, selected);
            Process.Start(ics);
        }

        /// <summary>
        /// Field bag shared by a root and its nested calendars. The field initializers give each
        /// setting the same default that its Reset method assigns.
        /// </summary>
        private class PropertiesContainer
        {
            public ImageList imageList;
            public ImageList defaultImageList;
            public readonly AppointmentOccerrenceCollection appointmentOccurrences;
            public RequestAppointmentsEventArgs lastRequest;

            public ContextMenuStrip appointmentMenuStrip;
            public ContextMenuStrip resourceMenuStrip;
            public ContextMenuStrip dateTimeMenuStrip;
            public ContextMenuStrip contextMenuStrip;
        
            public BehaviorOptions behaviorsOptions = BehaviorOptions.Default;
            public HoursResolutions availableResolutions = AllResolutions;
            public bool showShadows = true;
            public GrowMode growMode = GrowMode.ChangeLinkTime;
            public AppointmentDragMode dragMode = AppointmentDragMode.AllItems;
            public ToolTipMode toolTipMode = ToolTipMode.Text;
            public PrintingMode printingMode = PrintingMode.Standard;
            public AmPmMode amPmMode = AmPmMode.System;
            public DateTime minDate = MinDateTime;
            public DateTime maxDate = MaxDateTime;
            public DefaultAppointmentIcons defaultIcons = DefaultAppointmentIcons.All;
            
            /// <summary>
            /// Created once with the container and never replaced, so the properties return the
            /// same instances for the calendar's lifetime.
            /// </summary>
            public readonly AppointmentCollection appointments = new AppointmentCollection();
            public readonly ResourceCollection resources = new ResourceCollection();

            
            internal PropertiesContainer(RootCalendar calendar)
            {
                // Occurrences are tied to the calendar that created the container, which is the
                // root, and nested calendars inherit that binding.
                appointmentOccurrences = new AppointmentOccerrenceCollection(calendar);
            }
        }
    }
}
