/*
 * A Windows Forms editor that shows and edits one recurrence pattern: its start time, duration and
 * end time, its type (daily, weekly, monthly or yearly), and its range. Each input's Validating
 * handler parses the input, writes it into RecurrencePattern and calls OnPatternChanged. The args
 * passed there (plain, NoEndEventArgs, or a SenderEventArgs naming a sub-editor) are the ones
 * InvokePatternChanged tests. InvokePatternChanged re-reads the owning calendar, refreshes every
 * field from the pattern and hands the pattern to the sub-editors. Selection, check and value
 * changes call Validate, so the handlers run as soon as the user picks a value.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;

namespace PrivoTra.Calendars
{
public  class RecurrenceControl : PatternControl
{
	public RecurrenceControl() : base()
	{
		//This call is required by the Windows.Forms Designer.
		InitializeComponent();
		// The time pattern is read once, when the control is built.
		timeFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

		// Each Tag must match the Tag set on the pattern control of the same type in
		// InitializeComponent.
		typeRadios = new RadioButton[] {DailyRadio, WeeklyRadio, MonthlyRadio, YearlyRadio};
		DailyRadio.Tag = RecurrenceType.Daily;
		WeeklyRadio.Tag = RecurrenceType.Weekly;
		MonthlyRadio.Tag = RecurrenceType.Monthly;
		YearlyRadio.Tag = RecurrenceType.Yearly;

		// initRecurrencePattern matches these arrays to the pattern by Tag, not by index, so a new
		// type needs a radio, a pattern control and matching Tags on both.
		patterns = new PatternControl[] {DailyPattern,
											WeeklyPattern,
											MonthlyPattern,
											YearlyPattern};
	}

	#region Pattern Event Handlers
 
	/// <summary>
	/// Wrapping the sub-editor in SenderEventArgs lets InvokePatternChanged skip giving the pattern
	/// back to the control that raised the change.
	/// </summary>
	private void Pattern_PatternChanged(object sender, EventArgs e)
	{
		OnPatternChanged(new SenderEventArgs(sender));
	}
 
	internal override void InvokePatternChanged(EventArgs args)
	{
		// The cast yields null for plain EventArgs and for NoEndEventArgs, and then every pattern
		// control is handed the pattern.
		SenderEventArgs sender = args as SenderEventArgs;

		RecurrencePattern.Regenerate = true;
		// When Master.coll is null, calendar keeps its earlier value, which may be null; the time
		// combos then get no list items.
		if (this.RecurrencePattern.Master.coll != null)
		{
			// Falls back to the current calendar of a ComboCalendar when the owner is not a
			// BaseCalendar.
			calendar = this.RecurrencePattern.Master.coll.calendar as BaseCalendar;
			if (calendar == null)
				calendar = ((ComboCalendar)this.RecurrencePattern.Master.coll.calendar).CurrentCalendar;
		}

		// NoEndEventArgs is compared by reference; changes from the end time or the range fields
		// leave EndCombo unrebuilt.
		initAppointmentTime(args != NoEndEventArgs);
		initRecurrencePattern();
		initRecurrenceRange();

		// The pattern control that raised the change is not handed the pattern again.
		foreach (PatternControl pattern in patterns)
			if (sender == null || sender.Sender != pattern)
				pattern.RecurrencePattern = this.RecurrencePattern;
	}

	#endregion
 
	/// <summary>
	/// Selection and check changes call Validate, so the Validating handlers apply them at once
	/// instead of on focus loss.
	/// </summary>
	private void ValidateControls(object sender, EventArgs e)
	{
		this.Validate();
	}

	#region Recurrence Pattern

	/// <summary>
	/// Refills the time combos from RecurrencePattern. With initEnd false, EndCombo keeps both its
	/// items and its current text.
	/// </summary>
	void initAppointmentTime(bool initEnd)
	{
		StartCombo.Items.Clear();
		if (calendar != null)
		{
			// One entry per calendar cell from midnight up to, but not including, 24:00; e.g.
			// 30-minute cells give 48 entries.
			for (TimeSpan ts = TimeSpan.Zero; ts < TimeSpan.FromDays(1); ts += calendar.CellTimeSpan)
				StartCombo.Items.Add(ts);
		}
		// Adding to DateTime.MinValue lets a TimeSpan be formatted with the culture's short time
		// pattern.
		StartCombo.Text = string.Format(CultureInfo.CurrentCulture, "{0:" + timeFormat + "}", DateTime.MinValue + RecurrencePattern.PatternStartTime);

		// Fixed duration list of 24 entries: 0, 5, 10, 15 and 30 minutes, 1 to 12 hours, 18 hours,
		// then 1, 2, 3, 4, 7 and 14 days.
		DurationCombo.Items.Clear();
		DurationCombo.Items.Add(TimeSpan.Zero);
		DurationCombo.Items.Add(TimeSpan.FromMinutes(5));
		DurationCombo.Items.Add(TimeSpan.FromMinutes(10));
		DurationCombo.Items.Add(TimeSpan.FromMinutes(15));
		DurationCombo.Items.Add(TimeSpan.FromMinutes(30));
		for (int l = 1; l <= 12; l++)
			DurationCombo.Items.Add(TimeSpan.FromHours(l));
		DurationCombo.Items.Add(TimeSpan.FromHours(18));
		DurationCombo.Items.Add(TimeSpan.FromDays(1));
		DurationCombo.Items.Add(TimeSpan.FromDays(2));
		DurationCombo.Items.Add(TimeSpan.FromDays(3));
		DurationCombo.Items.Add(TimeSpan.FromDays(4));
		DurationCombo.Items.Add(TimeSpan.FromDays(7));
		DurationCombo.Items.Add(TimeSpan.FromDays(14));

		DurationCombo.Text = PatternControl.TimeToString(RecurrencePattern.Duration);

		if (initEnd)
		{
			EndCombo.Items.Clear();
			if (calendar != null)
			{
				// End entries start one cell after midnight, so 00:00 is never offered.
				for (TimeSpan ts = calendar.CellTimeSpan; ts < TimeSpan.FromDays(1); ts += calendar.CellTimeSpan)
					EndCombo.Items.Add(ts);
			}
			EndCombo.Text = string.Empty;
			// PatternEndTime may pass midnight; e.g. 25:00 added to DateTime.MinValue formats as
			// 01:00.
			EndCombo.Text = string.Format(CultureInfo.CurrentCulture, "{0:" + timeFormat + "}", DateTime.MinValue + RecurrencePattern.PatternEndTime);
		}
	}

	void StartCombo_Format(object sender, ListControlConvertEventArgs e)
	{
		// Each StartCombo item is a TimeSpan offset from midnight, shown as a clock time; e.g.
		// 9:30 with an "HH:mm" pattern shows "09:30".
		e.Value = string.Format(CultureInfo.CurrentCulture, "{0:" + timeFormat + "}", DateTime.MinValue + (TimeSpan)e.ListItem);
	}

	void StartCombo_Validating(object sender, CancelEventArgs e)
	{
		double hours;
		TimeSpan duration;
		// A bare number is read as hours, e.g. "1.5" gives 1:30.
		if (double.TryParse(StartCombo.Text, out hours))
			duration = TimeSpan.FromHours(hours);
		else
		if (!CalendarTools.TryParse(StartCombo.Text, out duration))
		{
			// Cancelling keeps focus in the combo and leaves the pattern unchanged.
			e.Cancel = true;
			ShowError();
			return;
		}

		// Duration is read before the start time is assigned and written back after it, so moving
		// the start keeps the duration unchanged.
		TimeSpan dur = RecurrencePattern.Duration;
		RecurrencePattern.PatternStartTime = duration;
		RecurrencePattern.Duration = dur;
		// Plain EventArgs, not NoEndEventArgs, so the refresh rebuilds EndCombo from the new end
		// time.
		OnPatternChanged(EventArgs.Empty);
	}

	void DurationCombo_Format(object sender, ListControlConvertEventArgs e)
	{
		// Uses the same TimeToString as the Text set in initAppointmentTime, so list items and
		// text look alike.
		e.Value = PatternControl.TimeToString((TimeSpan)e.ListItem);
	}
 
	void DurationCombo_Validating(object sender, CancelEventArgs e)
	{
		TimeSpan duration = StringToTime(DurationCombo.Text);

		// StringToTime returns TimeSpan.MinValue for text it cannot read.
		if (duration == TimeSpan.MinValue)
		{
			e.Cancel = true;
			ShowError();
		}
		else
		{
			RecurrencePattern.Duration = duration;
			// A duration change also refreshes EndCombo, since the args are not NoEndEventArgs.
			OnPatternChanged(EventArgs.Empty);
		}
	}

	void EndCombo_Format(object sender, ListControlConvertEventArgs e)
	{
		// Each item is an offset from the start time and is shown as the clock time start plus
		// offset, followed by the offset's length; e.g. start 22:00 and item 3:00 show 01:00
		// followed by the offset. EndCombo_Validating reads only the clock time back.
		TimeSpan ts = (TimeSpan)e.ListItem;
		// End values of a day or more are shown with the day taken off, e.g. 25:00 is shown as
		// 1:00.
		if (ts >= TimeSpan.FromDays(1))
			ts -= TimeSpan.FromDays(1);
		e.Value = string.Format(CultureInfo.CurrentCulture, "{0:" + timeFormat + "} ({1})", DateTime.MinValue + RecurrencePattern.PatternStartTime + ts,
							PatternControl.TimeToString(ts));
	}

	void EndCombo_Validating(object sender, CancelEventArgs e)
	{
		string str = EndCombo.Text;
		// Drops the "(duration)" suffix that EndCombo_Format appends, so a picked item parses as a
		// time.
		int pos = str.IndexOf('(');
		if (pos >= 0)
			str = str.Substring(0, pos);
		str = str.Trim();

		double hours;
		TimeSpan duration;
		// The same rules as StartCombo apply: a bare number is hours, otherwise
		// CalendarTools.TryParse, otherwise cancel.
		if (double.TryParse(str, out hours))
			duration = TimeSpan.FromHours(hours);
		else
		if (!CalendarTools.TryParse(str, out duration))
		{
			e.Cancel = true;
			ShowError();
			return;
		}

		// An end earlier than the start is taken as the next day, e.g. start 22:00 and end 01:00
		// give 25:00.
		if (duration < RecurrencePattern.PatternStartTime)
			duration += TimeSpan.FromDays(1);
		RecurrencePattern.PatternEndTime = duration;
		// NoEndEventArgs keeps the refresh from rebuilding EndCombo, so the text the user entered
		// stays.
		OnPatternChanged(NoEndEventArgs);
	}

	void initRecurrencePattern()
	{
		foreach (RadioButton radio in typeRadios)
		{
			// A radio is checked only if its Tag equals the type. UserDefined has no radio, so it
			// leaves every radio unchecked and every pattern control hidden.
			radio.Checked = RecurrencePattern.RecurrenceType == (RecurrenceType)radio.Tag;
		}

		RecurrenceType recurrenceType = RecurrencePattern.RecurrenceType;
		foreach (PatternControl pattern in patterns)
			pattern.Visible = recurrenceType == (RecurrenceType)pattern.Tag;
	}

	private void TypeRadio_Validating(object sender, CancelEventArgs e)
	{
		RadioButton radio = (RadioButton)sender;
		RecurrenceType recurrenceType = (RecurrenceType)radio.Tag;
		RecurrencePattern.RecurrenceType = recurrenceType;

		switch (recurrenceType)
		{
		case RecurrenceType.Daily:
		case RecurrenceType.UserDefined:
			// Daily repeats on every day; the other types start with only the weekday of the start
			// date.
			RecurrencePattern.DaysOfWeekMask = DaysOfWeek.AllDays;
			break;
		case RecurrenceType.Weekly:
		case RecurrenceType.Monthly:
		case RecurrenceType.Yearly:
			// e.g. a start date on a Tuesday gives a mask holding only Tuesday.
			RecurrencePattern.DaysOfWeekMask = CalendarTools.ToDaysOfWeek(RecurrencePattern.PatternStartDate.DayOfWeek);
			break;
		default:
			// Only the types listed above are handled here.
			throw new NotSupportedException();
		}

		OnPatternChanged(EventArgs.Empty);
	}
 
	#endregion

	#region Recurrence Range

	void initRecurrenceRange()
	{
		PatternStartEdit.Value = RecurrencePattern.PatternStartDate;

		// At most one of these is checked. A Range other than these three values leaves all three
		// unchecked.
		NoEndDateRadio.Checked = (RecurrencePattern.Range == RecurrenceRange.None);
		EndAfterRadio.Checked = (RecurrencePattern.Range == RecurrenceRange.NumberOfOccurrences);
		EndByRadio.Checked = (RecurrencePattern.Range == RecurrenceRange.ToDate);
	}

	void PatternStartEdit_Validating(object sender, CancelEventArgs e)
	{
		// With an end date set, the start date may not come after it.
		if (RecurrencePattern.Range == RecurrenceRange.ToDate && PatternStartEdit.Value > RecurrencePattern.PatternEndDate)
		{
			e.Cancel = true;
			ShowError();
		}
		else
		{
			RecurrencePattern.PatternStartDate = PatternStartEdit.Value;
			OnPatternChanged(NoEndEventArgs);
		}
	}

	void PatternEndDateRadio_Validating(object sender, CancelEventArgs e)
	{
		// The sender is compared by reference. Any sender other than the first two, EndByRadio
		// included, sets ToDate.
		if (sender == NoEndDateRadio)
			RecurrencePattern.Range = RecurrenceRange.None;
		else
		if (sender == EndAfterRadio)
			RecurrencePattern.Range = RecurrenceRange.NumberOfOccurrences;
		else
			RecurrencePattern.Range = RecurrenceRange.ToDate;
		OnPatternChanged(NoEndEventArgs);
	}

	/// <summary>
	/// Handled on Validated rather than Validating, so it runs only once validation has passed. The
	/// designer limits the value to 1 through 1000 before the cast to int.
	/// </summary>
	void OccurrencesEdit_Validated(object sender, EventArgs e)
	{
		// Editing the count also switches the range to a number of occurrences.
		RecurrencePattern.Range = RecurrenceRange.NumberOfOccurrences;
		RecurrencePattern.Occurrences = (int)OccurrencesEdit.Value;
		OnPatternChanged(NoEndEventArgs);
	}

	void PatternEndEdit_Validating(object sender, CancelEventArgs e)
	{
		// Equal start and end dates are accepted; only an end before the start is rejected.
		if (RecurrencePattern.PatternStartDate > PatternEndEdit.Value)
		{
			e.Cancel = true;
			ShowError();
		}
		else
		{
			// Choosing an end date also switches the range to end by date.
			RecurrencePattern.Range = RecurrenceRange.ToDate;
			RecurrencePattern.PatternEndDate = PatternEndEdit.Value;
			OnPatternChanged(NoEndEventArgs);
		}
	}
 
	#endregion
  
	/// <summary>
	/// The designer's components container is disposed only when disposing is true; base.Dispose
	/// runs in both cases.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
  
	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecurrenceControl));
		this.TimeGroup = new System.Windows.Forms.GroupBox();
        this.EndCombo = new System.Windows.Forms.ComboBox();
        this.DurationCombo = new System.Windows.Forms.ComboBox();
        this.StartCombo = new System.Windows.Forms.ComboBox();
        this.DurationLabel = new System.Windows.Forms.Label();
        this.EndLabel = new System.Windows.Forms.Label();
        this.StartLabel = new System.Windows.Forms.Label();
        this.PatternGroup = new System.Windows.Forms.GroupBox();
        this.YearlyPattern = new YearlyPatternControl();
        this.MonthlyPattern = new MonthlyPatternControl();
        this.WeeklyPattern = new WeeklyPatternControl();
        this.DailyPattern = new DailyPatternControl();
        this.DividerGroup = new System.Windows.Forms.GroupBox();
        this.YearlyRadio = new System.Windows.Forms.RadioButton();
        this.MonthlyRadio = new System.Windows.Forms.RadioButton();
        this.WeeklyRadio = new System.Windows.Forms.RadioButton();
        this.DailyRadio = new System.Windows.Forms.RadioButton();
        this.RangeGroup = new System.Windows.Forms.GroupBox();
        this.OccurrencesLabel = new System.Windows.Forms.Label();
        this.OccurrencesEdit = new System.Windows.Forms.NumericUpDown();
        this.EndByRadio = new System.Windows.Forms.RadioButton();
        this.EndAfterRadio = new System.Windows.Forms.RadioButton();
        this.NoEndDateRadio = new System.Windows.Forms.RadioButton();
        this.PatternEndEdit = new System.Windows.Forms.DateTimePicker();
        this.PatternStartEdit = new System.Windows.Forms.DateTimePicker();
        this.PatternStartLabel = new System.Windows.Forms.Label();
        this.TimeGroup.SuspendLayout();
        this.PatternGroup.SuspendLayout();
        this.RangeGroup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.OccurrencesEdit)).BeginInit();
        this.SuspendLayout();
        // 
        // TimeGroup
        // 
        this.TimeGroup.AccessibleDescription = null;
        this.TimeGroup.AccessibleName = null;
        resources.ApplyResources(this.TimeGroup, "TimeGroup");
        this.TimeGroup.BackgroundImage = null;
        this.TimeGroup.Controls.Add(this.EndCombo);
        this.TimeGroup.Controls.Add(this.DurationCombo);
        this.TimeGroup.Controls.Add(this.StartCombo);
        this.TimeGroup.Controls.Add(this.DurationLabel);
        this.TimeGroup.Controls.Add(this.EndLabel);
        this.TimeGroup.Controls.Add(this.StartLabel);
        this.TimeGroup.Font = null;
        this.TimeGroup.Name = "TimeGroup";
        this.TimeGroup.TabStop = false;
        // 
        // EndCombo
        // 
        this.EndCombo.AccessibleDescription = null;
        this.EndCombo.AccessibleName = null;
        resources.ApplyResources(this.EndCombo, "EndCombo");
        this.EndCombo.BackgroundImage = null;
        this.EndCombo.Font = null;
        this.EndCombo.FormattingEnabled = true;
        this.EndCombo.Name = "EndCombo";
        this.EndCombo.Validating += new System.ComponentModel.CancelEventHandler(this.EndCombo_Validating);
        this.EndCombo.SelectedIndexChanged += new System.EventHandler(this.ValidateControls);
        this.EndCombo.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.EndCombo_Format);
        // 
        // DurationCombo
        // 
        this.DurationCombo.AccessibleDescription = null;
        this.DurationCombo.AccessibleName = null;
        resources.ApplyResources(this.DurationCombo, "DurationCombo");
        this.DurationCombo.BackgroundImage = null;
        this.DurationCombo.Font = null;
        this.DurationCombo.FormattingEnabled = true;
        this.DurationCombo.Name = "DurationCombo";
        this.DurationCombo.Validating += new System.ComponentModel.CancelEventHandler(this.DurationCombo_Validating);
        this.DurationCombo.SelectedIndexChanged += new System.EventHandler(this.ValidateControls);
        this.DurationCombo.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.DurationCombo_Format);
        // 
        // StartCombo
        // 
        this.StartCombo.AccessibleDescription = null;
        this.StartCombo.AccessibleName = null;
        resources.ApplyResources(this.StartCombo, "StartCombo");
        this.StartCombo.BackgroundImage = null;
        this.StartCombo.Font = null;
        this.StartCombo.FormattingEnabled = true;
        this.StartCombo.Name = "StartCombo";
        this.StartCombo.Validating += new System.ComponentModel.CancelEventHandler(this.StartCombo_Validating);
        this.StartCombo.SelectedIndexChanged += new System.EventHandler(this.ValidateControls);
        this.StartCombo.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.StartCombo_Format);
        // 
        // DurationLabel
        // 
        this.DurationLabel.AccessibleDescription = null;
        this.DurationLabel.AccessibleName = null;
        resources.ApplyResources(this.DurationLabel, "DurationLabel");
        this.DurationLabel.Font = null;
        this.DurationLabel.Name = "DurationLabel";
        // 
        // EndLabel
        // 
        this.EndLabel.AccessibleDescription = null;
        this.EndLabel.AccessibleName = null;
        resources.ApplyResources(this.EndLabel, "EndLabel");
        this.EndLabel.Font = null;
        this.EndLabel.Name = "EndLabel";
        // 
        // StartLabel
        // 
        this.StartLabel.AccessibleDescription = null;
        this.StartLabel.AccessibleName = null;
        resources.ApplyResources(this.StartLabel, "StartLabel");
        this.StartLabel.Font = null;
        this.StartLabel.Name = "StartLabel";
        // 
        // PatternGroup
        // 
        this.PatternGroup.AccessibleDescription = null;
        this.PatternGroup.AccessibleName = null;
        resources.ApplyResources(this.PatternGroup, "PatternGroup");
        this.PatternGroup.BackgroundImage = null;
        this.PatternGroup.Controls.Add(this.YearlyPattern);
        this.PatternGroup.Controls.Add(this.MonthlyPattern);
        this.PatternGroup.Controls.Add(this.WeeklyPattern);
        this.PatternGroup.Controls.Add(this.DailyPattern);
        this.PatternGroup.Controls.Add(this.DividerGroup);
        this.PatternGroup.Controls.Add(this.YearlyRadio);
        this.PatternGroup.Controls.Add(this.MonthlyRadio);
        this.PatternGroup.Controls.Add(this.WeeklyRadio);
        this.PatternGroup.Controls.Add(this.DailyRadio);
        this.PatternGroup.Font = null;
        this.PatternGroup.Name = "PatternGroup";
        this.PatternGroup.TabStop = false;
        // 
        // YearlyPattern
        // 
        this.YearlyPattern.AccessibleDescription = null;
        this.YearlyPattern.AccessibleName = null;
        resources.ApplyResources(this.YearlyPattern, "YearlyPattern");
        this.YearlyPattern.BackgroundImage = null;
        this.YearlyPattern.Font = null;
        this.YearlyPattern.Name = "YearlyPattern";
        this.YearlyPattern.Tag = PrivoTra.Calendars.RecurrenceType.Yearly;
            this.YearlyPattern.PatternChanged += Pattern_PatternChanged;
        // 
        // MonthlyPattern
        // 
        this.MonthlyPattern.AccessibleDescription = null;
        this.MonthlyPattern.AccessibleName = null;
        resources.ApplyResources(this.MonthlyPattern, "MonthlyPattern");
        this.MonthlyPattern.BackgroundImage = null;
        this.MonthlyPattern.Font = null;
        this.MonthlyPattern.Name = "MonthlyPattern";
        this.MonthlyPattern.Tag = PrivoTra.Calendars.RecurrenceType.Monthly;
            this.MonthlyPattern.PatternChanged += Pattern_PatternChanged;
        // 
        // WeeklyPattern
        // 
        this.WeeklyPattern.AccessibleDescription = null;
        this.WeeklyPattern.AccessibleName = null;
        resources.ApplyResources(this.WeeklyPattern, "WeeklyPattern");
        this.WeeklyPattern.BackgroundImage = null;
        this.WeeklyPattern.Font = null;
        this.WeeklyPattern.Name = "WeeklyPattern";
        this.WeeklyPattern.Tag = PrivoTra.Calendars.RecurrenceType.Weekly;
            this.WeeklyPattern.PatternChanged += Pattern_PatternChanged;
        // 
        // DailyPattern
        // 
        this.DailyPattern.AccessibleDescription = null;
        this.DailyPattern.AccessibleName = null;
        resources.ApplyResources(this.DailyPattern, "DailyPattern");
        this.DailyPattern.BackgroundImage = null;
        this.DailyPattern.Font = null;
        this.DailyPattern.Name = "DailyPattern";
        this.DailyPattern.Tag = PrivoTra.Calendars.RecurrenceType.Daily;
            this.DailyPattern.PatternChanged += Pattern_PatternChanged;
        // 
        // DividerGroup
        // 
        this.DividerGroup.AccessibleDescription = null;
        this.DividerGroup.AccessibleName = null;
        resources.ApplyResources(this.DividerGroup, "DividerGroup");
        this.DividerGroup.BackgroundImage = null;
        this.DividerGroup.Font = null;
        this.DividerGroup.Name = "DividerGroup";
        this.DividerGroup.TabStop = false;
        // 
        // YearlyRadio
        // 
        this.YearlyRadio.AccessibleDescription = null;
        this.YearlyRadio.AccessibleName = null;
        resources.ApplyResources(this.YearlyRadio, "YearlyRadio");
        this.YearlyRadio.BackgroundImage = null;
        this.YearlyRadio.Font = null;
        this.YearlyRadio.Name = "YearlyRadio";
        this.YearlyRadio.UseVisualStyleBackColor = true;
        this.YearlyRadio.CheckedChanged += new System.EventHandler(this.ValidateControls);
        this.YearlyRadio.Validating += new System.ComponentModel.CancelEventHandler(this.TypeRadio_Validating);
        // 
        // MonthlyRadio
        // 
        this.MonthlyRadio.AccessibleDescription = null;
        this.MonthlyRadio.AccessibleName = null;
        resources.ApplyResources(this.MonthlyRadio, "MonthlyRadio");
        this.MonthlyRadio.BackgroundImage = null;
        this.MonthlyRadio.Font = null;
        this.MonthlyRadio.Name = "MonthlyRadio";
        this.MonthlyRadio.UseVisualStyleBackColor = true;
        this.MonthlyRadio.CheckedChanged += new System.EventHandler(this.ValidateControls);
        this.MonthlyRadio.Validating += new System.ComponentModel.CancelEventHandler(this.TypeRadio_Validating);
        // 
        // WeeklyRadio
        // 
        this.WeeklyRadio.AccessibleDescription = null;
        this.WeeklyRadio.AccessibleName = null;
        resources.ApplyResources(this.WeeklyRadio, "WeeklyRadio");
        this.WeeklyRadio.BackgroundImage = null;
        this.WeeklyRadio.Font = null;
        this.WeeklyRadio.Name = "WeeklyRadio";
        this.WeeklyRadio.UseVisualStyleBackColor = true;
        this.WeeklyRadio.CheckedChanged += new System.EventHandler(this.ValidateControls);
        this.WeeklyRadio.Validating += new System.ComponentModel.CancelEventHandler(this.TypeRadio_Validating);
        // 
        // DailyRadio
        // 
        this.DailyRadio.AccessibleDescription = null;
        this.DailyRadio.AccessibleName = null;
        resources.ApplyResources(this.DailyRadio, "DailyRadio");
        this.DailyRadio.BackgroundImage = null;
        this.DailyRadio.Font = null;
        this.DailyRadio.Name = "DailyRadio";
        this.DailyRadio.TabStop = true;
        this.DailyRadio.UseVisualStyleBackColor = true;
        this.DailyRadio.CheckedChanged += new System.EventHandler(this.ValidateControls);
        this.DailyRadio.Validating += new System.ComponentModel.CancelEventHandler(this.TypeRadio_Validating);
        // 
        // RangeGroup
        // 
        this.RangeGroup.AccessibleDescription = null;
        this.RangeGroup.AccessibleName = null;
        resources.ApplyResources(this.RangeGroup, "RangeGroup");
        this.RangeGroup.BackgroundImage = null;
        this.RangeGroup.Controls.Add(this.OccurrencesLabel);
        this.RangeGroup.Controls.Add(this.OccurrencesEdit);
        this.RangeGroup.Controls.Add(this.EndByRadio);
        this.RangeGroup.Controls.Add(this.EndAfterRadio);
        this.RangeGroup.Controls.Add(this.NoEndDateRadio);
        this.RangeGroup.Controls.Add(this.PatternEndEdit);
        this.RangeGroup.Controls.Add(this.PatternStartEdit);
        this.RangeGroup.Controls.Add(this.PatternStartLabel);
        this.RangeGroup.Font = null;
        this.RangeGroup.Name = "RangeGroup";
        this.RangeGroup.TabStop = false;
        // 
        // OccurrencesLabel
        // 
        this.OccurrencesLabel.AccessibleDescription = null;
        this.OccurrencesLabel.AccessibleName = null;
        resources.ApplyResources(this.OccurrencesLabel, "OccurrencesLabel");
        this.OccurrencesLabel.Font = null;
        this.OccurrencesLabel.Name = "OccurrencesLabel";
        // 
        // OccurrencesEdit
        // 
        this.OccurrencesEdit.AccessibleDescription = null;
        this.OccurrencesEdit.AccessibleName = null;
        resources.ApplyResources(this.OccurrencesEdit, "OccurrencesEdit");
        this.OccurrencesEdit.Font = null;
        this.OccurrencesEdit.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
        this.OccurrencesEdit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.OccurrencesEdit.Name = "OccurrencesEdit";
        this.OccurrencesEdit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.OccurrencesEdit.ValueChanged += new System.EventHandler(this.ValidateControls);
        this.OccurrencesEdit.Validated += new System.EventHandler(this.OccurrencesEdit_Validated);
        // 
        // EndByRadio
        // 
        this.EndByRadio.AccessibleDescription = null;
        this.EndByRadio.AccessibleName = null;
        resources.ApplyResources(this.EndByRadio, "EndByRadio");
        this.EndByRadio.BackgroundImage = null;
        this.EndByRadio.Font = null;
        this.EndByRadio.Name = "EndByRadio";
        this.EndByRadio.UseVisualStyleBackColor = true;
        this.EndByRadio.CheckedChanged += new System.EventHandler(this.ValidateControls);
        this.EndByRadio.Validating += new System.ComponentModel.CancelEventHandler(this.PatternEndDateRadio_Validating);
        // 
        // EndAfterRadio
        // 
        this.EndAfterRadio.AccessibleDescription = null;
        this.EndAfterRadio.AccessibleName = null;
        resources.ApplyResources(this.EndAfterRadio, "EndAfterRadio");
        this.EndAfterRadio.BackgroundImage = null;
        this.EndAfterRadio.Font = null;
        this.EndAfterRadio.Name = "EndAfterRadio";
        this.EndAfterRadio.UseVisualStyleBackColor = true;
        this.EndAfterRadio.CheckedChanged += new System.EventHandler(this.ValidateControls);
        this.EndAfterRadio.Validating += new System.ComponentModel.CancelEventHandler(this.PatternEndDateRadio_Validating);
        // 
        // NoEndDateRadio
        // 
        this.NoEndDateRadio.AccessibleDescription = null;
        this.NoEndDateRadio.AccessibleName = null;
        resources.ApplyResources(this.NoEndDateRadio, "NoEndDateRadio");
        this.NoEndDateRadio.BackgroundImage = null;
        this.NoEndDateRadio.Font = null;
        this.NoEndDateRadio.Name = "NoEndDateRadio";
        this.NoEndDateRadio.TabStop = true;
        this.NoEndDateRadio.UseVisualStyleBackColor = true;
        this.NoEndDateRadio.CheckedChanged += new System.EventHandler(this.ValidateControls);
        this.NoEndDateRadio.Validating += new System.ComponentModel.CancelEventHandler(this.PatternEndDateRadio_Validating);
        // 
        // PatternEndEdit
        // 
        this.PatternEndEdit.AccessibleDescription = null;
        this.PatternEndEdit.AccessibleName = null;
        resources.ApplyResources(this.PatternEndEdit, "PatternEndEdit");
        this.PatternEndEdit.BackgroundImage = null;
        this.PatternEndEdit.CalendarFont = null;
        this.PatternEndEdit.CustomFormat = null;
        this.PatternEndEdit.Font = null;
        this.PatternEndEdit.Format = System.Windows.Forms.DateTimePickerFormat.Short;
        this.PatternEndEdit.Name = "PatternEndEdit";
        this.PatternEndEdit.ValueChanged += new System.EventHandler(this.ValidateControls);
        this.PatternEndEdit.Validating += new System.ComponentModel.CancelEventHandler(this.PatternEndEdit_Validating);
        // 
        // PatternStartEdit
        // 
        this.PatternStartEdit.AccessibleDescription = null;
        this.PatternStartEdit.AccessibleName = null;
        resources.ApplyResources(this.PatternStartEdit, "PatternStartEdit");
        this.PatternStartEdit.BackgroundImage = null;
        this.PatternStartEdit.CalendarFont = null;
        this.PatternStartEdit.CustomFormat = null;
        this.PatternStartEdit.Font = null;
        this.PatternStartEdit.Format = System.Windows.Forms.DateTimePickerFormat.Short;
        this.PatternStartEdit.Name = "PatternStartEdit";
        this.PatternStartEdit.ValueChanged += new System.EventHandler(this.ValidateControls);
        this.PatternStartEdit.Validating += new System.ComponentModel.CancelEventHandler(this.PatternStartEdit_Validating);
        // 
        // PatternStartLabel
        // 
        this.PatternStartLabel.AccessibleDescription = null;
        this.PatternStartLabel.AccessibleName = null;
        resources.ApplyResources(this.PatternStartLabel, "PatternStartLabel");
        this.PatternStartLabel.Font = null;
        this.PatternStartLabel.Name = "PatternStartLabel";
        // 
        // RecurrenceControl
        // 
        this.AccessibleDescription = null;
        this.AccessibleName = null;
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundImage = null;
        this.Controls.Add(this.RangeGroup);
        this.Controls.Add(this.PatternGroup);
        this.Controls.Add(this.TimeGroup);
        this.Font = null;
        this.Name = "RecurrenceControl";
        this.TimeGroup.ResumeLayout(false);
        this.TimeGroup.PerformLayout();
        this.PatternGroup.ResumeLayout(false);
        this.PatternGroup.PerformLayout();
        this.RangeGroup.ResumeLayout(false);
        this.RangeGroup.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.OccurrencesEdit)).EndInit();
        this.ResumeLayout(false);

	}
	#endregion

	#region Fields
	/// <summary>
	/// Holds the four type radios in the order Daily, Weekly, Monthly, Yearly; lookups go by Tag.
	/// </summary>
	RadioButton[] typeRadios;
	PatternControl[] patterns;
	/// <summary>
	/// Set in InvokePatternChanged from the pattern's owning collection; its CellTimeSpan is the
	/// step of the start and end time lists.
	/// </summary>
	internal BaseCalendar calendar;
  
	/// <summary>
	/// Spliced into "{0:...}" format strings by the three time formatters, so it must be a valid
	/// custom DateTime format.
	/// </summary>
	string timeFormat;
  
	/// <summary>
	/// Carries the pattern control that raised a change, for the check in InvokePatternChanged.
	/// </summary>
	class SenderEventArgs : EventArgs
	{
		public readonly object Sender;
  
		public SenderEventArgs(object sender)
		{
			this.Sender = sender;
		}
	}
  
	/// <summary>
	/// A separate instance used only as a marker; EventArgs.Empty would not match it.
	/// </summary>
	static EventArgs NoEndEventArgs = new EventArgs();
	#endregion

	#region Control Fields
	protected System.Windows.Forms.GroupBox TimeGroup;
	protected System.Windows.Forms.GroupBox PatternGroup;
	protected System.Windows.Forms.GroupBox RangeGroup;
	protected System.Windows.Forms.ComboBox EndCombo;
	protected System.Windows.Forms.ComboBox DurationCombo;
	protected System.Windows.Forms.ComboBox StartCombo;
	protected System.Windows.Forms.Label DurationLabel;
	protected System.Windows.Forms.Label EndLabel;
	protected System.Windows.Forms.Label StartLabel;
	protected System.Windows.Forms.RadioButton YearlyRadio;
	protected System.Windows.Forms.RadioButton MonthlyRadio;
	protected System.Windows.Forms.RadioButton WeeklyRadio;
	protected System.Windows.Forms.RadioButton DailyRadio;
	protected System.Windows.Forms.GroupBox DividerGroup;
	protected MonthlyPatternControl MonthlyPattern;
	protected YearlyPatternControl YearlyPattern;
	protected WeeklyPatternControl WeeklyPattern;
	protected DailyPatternControl DailyPattern;
	protected System.Windows.Forms.DateTimePicker PatternStartEdit;
	protected System.Windows.Forms.Label PatternStartLabel;
	protected System.Windows.Forms.RadioButton EndByRadio;
	protected System.Windows.Forms.RadioButton EndAfterRadio;
	protected System.Windows.Forms.RadioButton NoEndDateRadio;
	protected System.Windows.Forms.Label OccurrencesLabel;
	protected System.Windows.Forms.NumericUpDown OccurrencesEdit;
	protected System.Windows.Forms.DateTimePicker PatternEndEdit;
  
	private System.ComponentModel.IContainer components = null;

	#endregion
}
}
