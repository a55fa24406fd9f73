/*
 * Edits a yearly recurrence rule in Windows Forms, working on the Interval, MonthOfYear,
 * DayOfMonth, NthOfMonth and DaysOfWeekMask of the inherited RecurrencePattern.
 * InvokePatternChanged copies the pattern into the controls. Each control's change event calls
 * ValidateControls, and its Validate() runs the matching Validating or Validated handler, which
 * writes one field back and calls OnPatternChanged. The three radios choose between a day counted
 * from the start, a day counted from the end, and a week rule, and all three month combos write
 * one shared MonthOfYear. Combo items are held as enum values or ints, and the Format handlers
 * turn them into localized text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using PrivoTra.Properties;

namespace PrivoTra.Calendars
{
	public class YearlyPatternControl : PatternControl
	{
		protected System.Windows.Forms.Label EverySufixLabel;
		protected System.Windows.Forms.Label EveryLabel;
		protected System.Windows.Forms.ComboBox WeekCombo;
		protected System.Windows.Forms.RadioButton DayRadio;
		protected System.Windows.Forms.RadioButton LastDayRadio;
		protected System.Windows.Forms.RadioButton WeekRadio;
		protected System.Windows.Forms.Label WeekLabel;
		protected System.Windows.Forms.ComboBox DaysOfWeekCombo;
		protected System.Windows.Forms.NumericUpDown NthDayEdit;
		protected System.Windows.Forms.NumericUpDown LastNthDayEdit;
		protected System.Windows.Forms.NumericUpDown IntervalEdit;
		protected System.Windows.Forms.ComboBox NthMonthCombo;
		protected System.Windows.Forms.ComboBox LastNthMonthCombo;
		protected System.Windows.Forms.ComboBox WeekMonthCombo;
		private System.ComponentModel.IContainer components = null;

		public YearlyPatternControl()
		{
			this.InitializeComponent();

			// Tag holds the recurrence kind this control edits, RecurrenceType.Yearly.
			Tag = RecurrenceType.Yearly;

			// Items are boxed DaysOfWeek values, so DaysOfWeekCombo_Validated can unbox
			// SelectedItem directly, and DaysOfWeekCombo_Format supplies the visible text.
			DaysOfWeekCombo.Items.AddRange(
				new object[] {
					DaysOfWeek.AllDays, 
					DaysOfWeek.WorkWeek, 
					DaysOfWeek.Weekend, 
					DaysOfWeek.Sunday,
					DaysOfWeek.Monday,
					DaysOfWeek.Tuesday,
					DaysOfWeek.Wednesday,
					DaysOfWeek.Thursday,
					DaysOfWeek.Friday,
					DaysOfWeek.Saturday});

			// The items are plain ints 1–12, so SelectedItem matches MonthOfYear by value and the
			// month handlers can cast them back.
			for (int i = 1; i <= 12; i++)
			{
				NthMonthCombo.Items.Add(i);
				LastNthMonthCombo.Items.Add(i);
				WeekMonthCombo.Items.Add(i);
			}
		}

		/// <summary>
		/// Setting control values here raises the ValueChanged and SelectedIndexChanged events
		/// wired in InitializeComponent, so ValidateControls can run while this refresh is in
		/// progress.
		/// </summary>
		internal override void InvokePatternChanged(EventArgs args)
		{
			// The Value setter throws if Interval lies outside IntervalEdit's range, whose Minimum
			// is 1.
			IntervalEdit.Value = RecurrencePattern.Interval;

			NthOfMonth nom = RecurrencePattern.NthOfMonth;

			// Each comparison result feeds a whole chain: one rule's radio is checked and its
			// controls shown or enabled, and the other rules' controls are hidden or disabled.
			NthMonthCombo.Visible = NthDayEdit.Visible = DayRadio.Checked = (nom == NthOfMonth.NthDay);
			LastNthMonthCombo.Visible = LastNthDayEdit.Visible = LastDayRadio.Checked = (nom == NthOfMonth.LastNthDay);
			WeekMonthCombo.Enabled = DaysOfWeekCombo.Enabled = WeekCombo.Enabled = WeekRadio.Checked = nom == NthOfMonth.FirstWeek ||
				nom == NthOfMonth.SecondWeek || nom == NthOfMonth.ThirdWeek || nom == NthOfMonth.FourthWeek ||
				nom == NthOfMonth.LastWeek;

			// Year 1 is not a leap year, so February always gives 28 here. Example: month 2 → 1
			// Mar − 1 day = 28, raised to 29; month 4 → 30. MonthOfYear must be 1–12 or this
			// constructor throws.
			DateTime dt = new DateTime(1, RecurrencePattern.MonthOfYear, 1);
			dt = dt.AddMonths(1);
			dt = dt.AddDays(-1);
			int Max = dt.Day;
			if (Max == 28)
				Max = 29;

			// Both maxima are set before DayOfMonth is assigned below, so the range already fits
			// the month. Example: April gives 30, and a stored DayOfMonth of 31 would make the
			// Value setter throw.
			NthDayEdit.Maximum = LastNthDayEdit.Maximum = Max;

			// WeekCombo index 0 stands for FirstWeek and is also used when a day rule is active.
			// The index order must match WeekCombo_Validated.
			switch (nom)
			{
				case NthOfMonth.SecondWeek:
					WeekCombo.SelectedIndex = 1;
					break;
				case NthOfMonth.ThirdWeek:
					WeekCombo.SelectedIndex = 2;
					break;
				case NthOfMonth.FourthWeek:
					WeekCombo.SelectedIndex = 3;
					break;
				case NthOfMonth.LastWeek:
					WeekCombo.SelectedIndex = 4;
					break;
				case NthOfMonth.NthDay:
					NthDayEdit.Value = RecurrencePattern.DayOfMonth;
					WeekCombo.SelectedIndex = 0;
					break;
				case NthOfMonth.LastNthDay:
					LastNthDayEdit.Value = RecurrencePattern.DayOfMonth;
					WeekCombo.SelectedIndex = 0;
					break;
				default:
					WeekCombo.SelectedIndex = 0;
					break;
			}
			
			// Both assignments find their item by value equality of the boxed enum or int, not by
			// reference.
			DaysOfWeekCombo.SelectedItem = RecurrencePattern.DaysOfWeekMask;
			NthMonthCombo.SelectedItem = LastNthMonthCombo.SelectedItem = WeekMonthCombo.SelectedItem = RecurrencePattern.MonthOfYear;
		}

		/// <summary>
		/// Validate() runs the focused control's Validating and Validated handlers now, so each
		/// change reaches the pattern without waiting for focus to move.
		/// </summary>
		void ValidateControls(object sender, EventArgs e)
		{
			Validate();
		}

		void IntervalEdit_Validated(object sender, EventArgs e)
		{
			// The decimal is truncated to int. Because Minimum is 1, the interval is at least 1.
			RecurrencePattern.Interval = (int) IntervalEdit.Value;
			OnPatternChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Picking the week rule takes the week shown in WeekCombo, through WeekCombo_Validated.
		/// </summary>
		void Radio_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// If no radio is checked, NthOfMonth stays as it was and only OnPatternChanged runs.
			if (DayRadio.Checked)
				RecurrencePattern.NthOfMonth = NthOfMonth.NthDay;
			else if (LastDayRadio.Checked)
				RecurrencePattern.NthOfMonth = NthOfMonth.LastNthDay;
			else if (WeekRadio.Checked)
			{
				WeekCombo_Validated(WeekCombo, EventArgs.Empty);
				return;
			}

			OnPatternChanged(EventArgs.Empty);
		
		}

		/// <summary>
		/// NthDayEdit and LastNthDayEdit both write DayOfMonth. NthOfMonth decides whether it
		/// counts from the start or the end of the month.
		/// </summary>
		void NthDayEdit_Validated(object sender, EventArgs e)
		{
			// The cast works because the handler is attached only to NthDayEdit and
			// LastNthDayEdit.
			RecurrencePattern.DayOfMonth = (int) ((NumericUpDown) sender).Value;
			OnPatternChanged(EventArgs.Empty);
		}

		void WeekCombo_Validated(object sender, EventArgs e)
		{
			// Index 0, or −1 when nothing is selected, maps to FirstWeek.
			switch (WeekCombo.SelectedIndex)
			{
				case 1:
					RecurrencePattern.NthOfMonth = NthOfMonth.SecondWeek;
					break;
				case 2:
					RecurrencePattern.NthOfMonth = NthOfMonth.ThirdWeek;
					break;
				case 3:
					RecurrencePattern.NthOfMonth = NthOfMonth.FourthWeek;
					break;
				case 4:
					RecurrencePattern.NthOfMonth = NthOfMonth.LastWeek;
					break;
				default:
					RecurrencePattern.NthOfMonth = NthOfMonth.FirstWeek;
					break;
			}

			OnPatternChanged(EventArgs.Empty);
		}

		void DaysOfWeekCombo_Validated(object sender, EventArgs e)
		{
			// The combo is a DropDownList, so the selection is always one of the DaysOfWeek items
			// added in the constructor.
			RecurrencePattern.DaysOfWeekMask = (DaysOfWeek) DaysOfWeekCombo.SelectedItem;
			OnPatternChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Single days use the culture's day names. The combined masks use resource strings.
		/// </summary>
		void DaysOfWeekCombo_Format(object sender, ListControlConvertEventArgs e)
		{
			// An item not covered by a case keeps the Value that the Format event already carried.
			switch ((DaysOfWeek) e.ListItem)
			{
				case DaysOfWeek.Sunday:
					e.Value = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(DayOfWeek.Sunday);
					break;
				case DaysOfWeek.Monday:
					e.Value = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(DayOfWeek.Monday);
					break;
				case DaysOfWeek.Tuesday:
					e.Value = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(DayOfWeek.Tuesday);
					break;
				case DaysOfWeek.Wednesday:
					e.Value = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(DayOfWeek.Wednesday);
					break;
				case DaysOfWeek.Thursday:
					e.Value = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(DayOfWeek.Thursday);
					break;
				case DaysOfWeek.Friday:
					e.Value = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(DayOfWeek.Friday);
					break;
				case DaysOfWeek.Saturday:
					e.Value = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(DayOfWeek.Saturday);
					break;
				case DaysOfWeek.WorkWeek:
					e.Value = Resources.StrWeekDay;
					break;
				case DaysOfWeek.Weekend:
					e.Value = Resources.StrWeekendDay;
					break;
				case DaysOfWeek.AllDays:
					e.Value = Resources.StrAllDay;
					break;
			}
		}

		void MonthCombo_Format(object sender, ListControlConvertEventArgs e)
		{
			// GetMonthName accepts 1–13, and the items are 1–12, so each call names a real month.
			e.Value = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName((int) e.ListItem);
		}

		/// <summary>
		/// All three month combos write the same MonthOfYear.
		/// </summary>
		void MonthCombo_Validated(object sender, EventArgs e)
		{
			// The other two month combos keep their old selection until InvokePatternChanged sets
			// all three again.
			RecurrencePattern.MonthOfYear = (int) ((ComboBox) sender).SelectedItem;
			OnPatternChanged(EventArgs.Empty);
		}

		/// <summary>
		/// components holds the designer-created components, and base.Dispose runs whether or not
		/// it is null.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Text and layout come from the resource file through ApplyResources. The five WeekCombo
		/// strings become indexes 0–4, which InvokePatternChanged and WeekCombo_Validated map to
		/// FirstWeek through LastWeek. BeginInit and EndInit bracket the NumericUpDown setup so
		/// Minimum, Maximum and Value are applied together.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(YearlyPatternControl));
			this.EverySufixLabel = new System.Windows.Forms.Label();
			this.EveryLabel = new System.Windows.Forms.Label();
			this.WeekCombo = new System.Windows.Forms.ComboBox();
			this.DayRadio = new System.Windows.Forms.RadioButton();
			this.LastDayRadio = new System.Windows.Forms.RadioButton();
			this.WeekRadio = new System.Windows.Forms.RadioButton();
			this.WeekLabel = new System.Windows.Forms.Label();
			this.DaysOfWeekCombo = new System.Windows.Forms.ComboBox();
			this.NthDayEdit = new System.Windows.Forms.NumericUpDown();
			this.LastNthDayEdit = new System.Windows.Forms.NumericUpDown();
			this.IntervalEdit = new System.Windows.Forms.NumericUpDown();
			this.NthMonthCombo = new System.Windows.Forms.ComboBox();
			this.LastNthMonthCombo = new System.Windows.Forms.ComboBox();
			this.WeekMonthCombo = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.NthDayEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.LastNthDayEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.IntervalEdit)).BeginInit();
			this.SuspendLayout();
			// 
			// EverySufixLabel
			// 
			this.EverySufixLabel.AccessibleDescription = null;
			this.EverySufixLabel.AccessibleName = null;
			resources.ApplyResources(this.EverySufixLabel, "EverySufixLabel");
			this.EverySufixLabel.Font = null;
			this.EverySufixLabel.Name = "EverySufixLabel";
			// 
			// EveryLabel
			// 
			this.EveryLabel.AccessibleDescription = null;
			this.EveryLabel.AccessibleName = null;
			resources.ApplyResources(this.EveryLabel, "EveryLabel");
			this.EveryLabel.Font = null;
			this.EveryLabel.Name = "EveryLabel";
			// 
			// WeekCombo
			// 
			this.WeekCombo.AccessibleDescription = null;
			this.WeekCombo.AccessibleName = null;
			resources.ApplyResources(this.WeekCombo, "WeekCombo");
			this.WeekCombo.BackgroundImage = null;
			this.WeekCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.WeekCombo.Font = null;
			this.WeekCombo.FormattingEnabled = true;
			this.WeekCombo.Items.AddRange(new object[] {
            resources.GetString("WeekCombo.Items"),
            resources.GetString("WeekCombo.Items1"),
            resources.GetString("WeekCombo.Items2"),
            resources.GetString("WeekCombo.Items3"),
            resources.GetString("WeekCombo.Items4")});
			this.WeekCombo.Name = "WeekCombo";
			this.WeekCombo.Validated += new System.EventHandler(this.WeekCombo_Validated);
			this.WeekCombo.SelectedIndexChanged += new System.EventHandler(this.ValidateControls);
			// 
			// DayRadio
			// 
			this.DayRadio.AccessibleDescription = null;
			this.DayRadio.AccessibleName = null;
			resources.ApplyResources(this.DayRadio, "DayRadio");
			this.DayRadio.BackgroundImage = null;
			this.DayRadio.Font = null;
			this.DayRadio.Name = "DayRadio";
			this.DayRadio.TabStop = true;
			this.DayRadio.UseVisualStyleBackColor = true;
			this.DayRadio.CheckedChanged += new System.EventHandler(this.ValidateControls);
			this.DayRadio.Validating += new System.ComponentModel.CancelEventHandler(this.Radio_Validating);
			// 
			// LastDayRadio
			// 
			this.LastDayRadio.AccessibleDescription = null;
			this.LastDayRadio.AccessibleName = null;
			resources.ApplyResources(this.LastDayRadio, "LastDayRadio");
			this.LastDayRadio.BackgroundImage = null;
			this.LastDayRadio.Font = null;
			this.LastDayRadio.Name = "LastDayRadio";
			this.LastDayRadio.TabStop = true;
			this.LastDayRadio.UseVisualStyleBackColor = true;
			this.LastDayRadio.CheckedChanged += new System.EventHandler(this.ValidateControls);
			this.LastDayRadio.Validating += new System.ComponentModel.CancelEventHandler(this.Radio_Validating);
			// 
			// WeekRadio
			// 
			this.WeekRadio.AccessibleDescription = null;
			this.WeekRadio.AccessibleName = null;
			resources.ApplyResources(this.WeekRadio, "WeekRadio");
			this.WeekRadio.BackgroundImage = null;
			this.WeekRadio.Font = null;
			this.WeekRadio.Name = "WeekRadio";
			this.WeekRadio.TabStop = true;
			this.WeekRadio.UseVisualStyleBackColor = true;
			this.WeekRadio.CheckedChanged += new System.EventHandler(this.ValidateControls);
			this.WeekRadio.Validating += new System.ComponentModel.CancelEventHandler(this.Radio_Validating);
			// 
			// WeekLabel
			// 
			this.WeekLabel.AccessibleDescription = null;
			this.WeekLabel.AccessibleName = null;
			resources.ApplyResources(this.WeekLabel, "WeekLabel");
			this.WeekLabel.Font = null;
			this.WeekLabel.Name = "WeekLabel";
			// 
			// DaysOfWeekCombo
			// 
			this.DaysOfWeekCombo.AccessibleDescription = null;
			this.DaysOfWeekCombo.AccessibleName = null;
			resources.ApplyResources(this.DaysOfWeekCombo, "DaysOfWeekCombo");
			this.DaysOfWeekCombo.BackgroundImage = null;
			this.DaysOfWeekCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DaysOfWeekCombo.Font = null;
			this.DaysOfWeekCombo.FormattingEnabled = true;
			this.DaysOfWeekCombo.Name = "DaysOfWeekCombo";
			this.DaysOfWeekCombo.Validated += new System.EventHandler(this.DaysOfWeekCombo_Validated);
			this.DaysOfWeekCombo.SelectedIndexChanged += new System.EventHandler(this.ValidateControls);
			this.DaysOfWeekCombo.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.DaysOfWeekCombo_Format);
			// 
			// NthDayEdit
			// 
			this.NthDayEdit.AccessibleDescription = null;
			this.NthDayEdit.AccessibleName = null;
			resources.ApplyResources(this.NthDayEdit, "NthDayEdit");
			this.NthDayEdit.Font = null;
			this.NthDayEdit.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
			this.NthDayEdit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.NthDayEdit.Name = "NthDayEdit";
			this.NthDayEdit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.NthDayEdit.ValueChanged += new System.EventHandler(this.ValidateControls);
			this.NthDayEdit.Validated += new System.EventHandler(this.NthDayEdit_Validated);
			// 
			// LastNthDayEdit
			// 
			this.LastNthDayEdit.AccessibleDescription = null;
			this.LastNthDayEdit.AccessibleName = null;
			resources.ApplyResources(this.LastNthDayEdit, "LastNthDayEdit");
			this.LastNthDayEdit.Font = null;
			this.LastNthDayEdit.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
			this.LastNthDayEdit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.LastNthDayEdit.Name = "LastNthDayEdit";
			this.LastNthDayEdit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.LastNthDayEdit.ValueChanged += new System.EventHandler(this.ValidateControls);
			this.LastNthDayEdit.Validated += new System.EventHandler(this.NthDayEdit_Validated);
			// 
			// IntervalEdit
			// 
			this.IntervalEdit.AccessibleDescription = null;
			this.IntervalEdit.AccessibleName = null;
			resources.ApplyResources(this.IntervalEdit, "IntervalEdit");
			this.IntervalEdit.Font = null;
			this.IntervalEdit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.IntervalEdit.Name = "IntervalEdit";
			this.IntervalEdit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.IntervalEdit.ValueChanged += new System.EventHandler(this.ValidateControls);
			this.IntervalEdit.Validated += new System.EventHandler(this.IntervalEdit_Validated);
			// 
			// NthMonthCombo
			// 
			this.NthMonthCombo.AccessibleDescription = null;
			this.NthMonthCombo.AccessibleName = null;
			resources.ApplyResources(this.NthMonthCombo, "NthMonthCombo");
			this.NthMonthCombo.BackgroundImage = null;
			this.NthMonthCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.NthMonthCombo.Font = null;
			this.NthMonthCombo.FormattingEnabled = true;
			this.NthMonthCombo.Name = "NthMonthCombo";
			this.NthMonthCombo.Validated += new System.EventHandler(this.MonthCombo_Validated);
			this.NthMonthCombo.SelectedIndexChanged += new System.EventHandler(this.ValidateControls);
			this.NthMonthCombo.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.MonthCombo_Format);
			// 
			// LastNthMonthCombo
			// 
			this.LastNthMonthCombo.AccessibleDescription = null;
			this.LastNthMonthCombo.AccessibleName = null;
			resources.ApplyResources(this.LastNthMonthCombo, "LastNthMonthCombo");
			this.LastNthMonthCombo.BackgroundImage = null;
			this.LastNthMonthCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.LastNthMonthCombo.Font = null;
			this.LastNthMonthCombo.FormattingEnabled = true;
			this.LastNthMonthCombo.Name = "LastNthMonthCombo";
			this.LastNthMonthCombo.Validated += new System.EventHandler(this.MonthCombo_Validated);
			this.LastNthMonthCombo.SelectedIndexChanged += new System.EventHandler(this.ValidateControls);
			this.LastNthMonthCombo.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.MonthCombo_Format);
			// 
			// WeekMonthCombo
			// 
			this.WeekMonthCombo.AccessibleDescription = null;
			this.WeekMonthCombo.AccessibleName = null;
			resources.ApplyResources(this.WeekMonthCombo, "WeekMonthCombo");
			this.WeekMonthCombo.BackgroundImage = null;
			this.WeekMonthCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.WeekMonthCombo.Font = null;
			this.WeekMonthCombo.FormattingEnabled = true;
			this.WeekMonthCombo.Name = "WeekMonthCombo";
			this.WeekMonthCombo.Validated += new System.EventHandler(this.MonthCombo_Validated);
			this.WeekMonthCombo.SelectedIndexChanged += new System.EventHandler(this.ValidateControls);
			this.WeekMonthCombo.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.MonthCombo_Format);
			// 
			// YearlyPatternControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.WeekMonthCombo);
			this.Controls.Add(this.LastNthMonthCombo);
			this.Controls.Add(this.NthMonthCombo);
			this.Controls.Add(this.LastNthDayEdit);
			this.Controls.Add(this.IntervalEdit);
			this.Controls.Add(this.NthDayEdit);
			this.Controls.Add(this.WeekLabel);
			this.Controls.Add(this.WeekRadio);
			this.Controls.Add(this.LastDayRadio);
			this.Controls.Add(this.DayRadio);
			this.Controls.Add(this.DaysOfWeekCombo);
			this.Controls.Add(this.WeekCombo);
			this.Controls.Add(this.EverySufixLabel);
			this.Controls.Add(this.EveryLabel);
			this.Font = null;
			this.Name = "YearlyPatternControl";
			((System.ComponentModel.ISupportInitialize)(this.NthDayEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.LastNthDayEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.IntervalEdit)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
