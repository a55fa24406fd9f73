/*
 * Edits the monthly part of a recurrence pattern through a Windows Forms user control.
 * InvokePatternChanged copies the inherited RecurrencePattern into the editors: the interval,
 * which of the three radio options is checked, the day-of-month editors and the week ordinal and
 * day mask combos. Going the other way, the editors' change events call ValidateControls. The
 * Validating and Validated handlers then each write one value back into RecurrencePattern and call
 * OnPatternChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrivoTra.Properties;

namespace PrivoTra.Calendars
{
    public class MonthlyPatternControl : PatternControl
    {
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Label EverySufixLabel;
        protected System.Windows.Forms.Label EveryLabel;
        protected System.Windows.Forms.ComboBox WeekCombo;
        protected System.Windows.Forms.RadioButton DayRadio;
        protected System.Windows.Forms.RadioButton LastDayRadio;
        protected System.Windows.Forms.Label DayLabel;
        protected System.Windows.Forms.Label LastDayLabel;
        protected System.Windows.Forms.RadioButton WeekRadio;
        protected System.Windows.Forms.Label WeekLabel;
        protected System.Windows.Forms.ComboBox DaysOfWeekCombo;
        protected System.Windows.Forms.NumericUpDown NthDayEdit;
        protected System.Windows.Forms.NumericUpDown LastNthDayEdit;
        protected System.Windows.Forms.NumericUpDown IntervalEdit;

        public MonthlyPatternControl()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // Tags the control with the recurrence type it edits.
            Tag = RecurrenceType.Monthly;

            // The items are DaysOfWeek enum values, not strings. DaysOfWeekCombo_Format supplies
            // their display text, and DaysOfWeekCombo_Validated casts SelectedItem straight back
            // to DaysOfWeek. A mask that is not one of these ten values finds no matching item.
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
        }

        internal override void InvokePatternChanged(EventArgs args)
        {
            // IntervalEdit has a Minimum of 1 and the default Maximum of 100, so an Interval
            // outside that range makes the NumericUpDown setter throw.
            IntervalEdit.Value = RecurrencePattern.Interval;
            var nthOfMonth = RecurrencePattern.NthOfMonth;

            // Each comparison yields one bool that is assigned to all three targets. For example,
            // NthDay checks DayRadio and shows DayLabel and NthDayEdit, while every other mode
            // hides them.
            DayRadio.Checked = DayLabel.Visible = NthDayEdit.Visible = nthOfMonth == NthOfMonth.NthDay;
            LastDayRadio.Checked = LastDayLabel.Visible = LastNthDayEdit.Visible = nthOfMonth == NthOfMonth.LastNthDay;

            // The five week modes only enable or disable the two combos; they are never hidden.
            WeekRadio.Checked = WeekCombo.Enabled = DaysOfWeekCombo.Enabled =
                                nthOfMonth == NthOfMonth.FirstWeek ||
                                nthOfMonth == NthOfMonth.SecondWeek ||
                                nthOfMonth == NthOfMonth.ThirdWeek ||
                                nthOfMonth == NthOfMonth.FourthWeek ||
                                nthOfMonth == NthOfMonth.LastWeek;

            // Maps the week ordinal to a WeekCombo index, for example ThirdWeek to 2. FirstWeek
            // falls to the default case, index 0, and both day modes also reset the combo to 0.
            // WeekCombo_Validated applies the inverse mapping.
            switch (nthOfMonth)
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
                    // NthDayEdit and LastNthDayEdit accept 1 to 31, so a DayOfMonth outside that
                    // range throws here.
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

            DaysOfWeekCombo.SelectedItem = RecurrencePattern.DaysOfWeekMask;
        }

        private void ValidateControls(object sender, EventArgs e)
        {
            // Hooked to the editors' change events, so the Validating and Validated handlers below
            // run as soon as a value changes.
            Validate();
        }

        private void IntervalEdit_Validated(object sender, EventArgs e)
        {
            RecurrencePattern.Interval = (int)IntervalEdit.Value;
            OnPatternChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Choosing the week option takes the ordinal shown in WeekCombo, through
        /// WeekCombo_Validated. The event is never cancelled.
        /// </summary>
        private void Radio_Validating(object sender, CancelEventArgs e)
        {
            // Order matters only for reading the radios. If none is checked, NthOfMonth is left
            // unchanged but PatternChanged is still raised.
            if (DayRadio.Checked)
                RecurrencePattern.NthOfMonth = NthOfMonth.NthDay;
            else if (LastDayRadio.Checked)
                RecurrencePattern.NthOfMonth = NthOfMonth.LastNthDay;
            else if (WeekRadio.Checked)
            {
                // WeekCombo_Validated already sets the week ordinal and raises OnPatternChanged.
                // The return stops the event from being raised a second time below.
                WeekCombo_Validated(WeekCombo, EventArgs.Empty);
                return;
            }

            OnPatternChanged(EventArgs.Empty);
        }

        private void NthDayEdit_Validated(object sender, EventArgs e)
        {
            // Shared by NthDayEdit and LastNthDayEdit, so the value is read from sender. Both
            // write the same DayOfMonth field, and which meaning applies depends on the NthOfMonth
            // set by the radios.
            RecurrencePattern.DayOfMonth = (int)((NumericUpDown)sender).Value;
            OnPatternChanged(EventArgs.Empty);
        }

        private void WeekCombo_Validated(object sender, EventArgs e)
        {
            // Index 0, and also -1 when nothing is selected, both map to FirstWeek.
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

        private void DaysOfWeekCombo_Validated(object sender, EventArgs e)
        {
            // SelectedItem is null when no item is selected. In that case the pattern is left
            // unchanged and no event is raised.
            if (DaysOfWeekCombo.SelectedItem != null)
            {
                RecurrencePattern.DaysOfWeekMask = (DaysOfWeek)DaysOfWeekCombo.SelectedItem;
                OnPatternChanged(EventArgs.Empty);
            }
        }

        /// <devdoc>
        /// Used to give a friendly name for the drop down list
        /// </devdoc>
        private void DaysOfWeekCombo_Format(object sender, ListControlConvertEventArgs e)
        {
            // Unboxes the item, so every entry in the list must be a DaysOfWeek value. Single days
            // take their name from the current culture, while the three combined values use
            // resource strings. A value with no case leaves e.Value at its default conversion.
            switch ((DaysOfWeek)e.ListItem)
            {
                case DaysOfWeek.Sunday:
                    e.Value = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(System.DayOfWeek.Sunday);
                    break;
                case DaysOfWeek.Monday:
                    e.Value = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(System.DayOfWeek.Monday);
                    break;
                case DaysOfWeek.Tuesday:
                    e.Value = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(System.DayOfWeek.Tuesday);
                    break;
                case DaysOfWeek.Wednesday:
                    e.Value = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(System.DayOfWeek.Wednesday);
                    break;
                case DaysOfWeek.Thursday:
                    e.Value = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(System.DayOfWeek.Thursday);
                    break;
                case DaysOfWeek.Friday:
                    e.Value = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(System.DayOfWeek.Friday);
                    break;
                case DaysOfWeek.Saturday:
                    e.Value = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(System.DayOfWeek.Saturday);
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

        protected override void Dispose(bool disposing)
        {
            // Releases designer-created components before the base class disposes the child
            // controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonthlyPatternControl));
            this.EverySufixLabel = new System.Windows.Forms.Label();
            this.EveryLabel = new System.Windows.Forms.Label();
            this.WeekCombo = new System.Windows.Forms.ComboBox();
            this.DayRadio = new System.Windows.Forms.RadioButton();
            this.LastDayRadio = new System.Windows.Forms.RadioButton();
            this.DayLabel = new System.Windows.Forms.Label();
            this.LastDayLabel = new System.Windows.Forms.Label();
            this.WeekRadio = new System.Windows.Forms.RadioButton();
            this.WeekLabel = new System.Windows.Forms.Label();
            this.DaysOfWeekCombo = new System.Windows.Forms.ComboBox();
            this.NthDayEdit = new System.Windows.Forms.NumericUpDown();
            this.LastNthDayEdit = new System.Windows.Forms.NumericUpDown();
            this.IntervalEdit = new System.Windows.Forms.NumericUpDown();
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
            // DayLabel
            // 
            this.DayLabel.AccessibleDescription = null;
            this.DayLabel.AccessibleName = null;
            resources.ApplyResources(this.DayLabel, "DayLabel");
            this.DayLabel.Font = null;
            this.DayLabel.Name = "DayLabel";
            // 
            // LastDayLabel
            // 
            this.LastDayLabel.AccessibleDescription = null;
            this.LastDayLabel.AccessibleName = null;
            resources.ApplyResources(this.LastDayLabel, "LastDayLabel");
            this.LastDayLabel.Font = null;
            this.LastDayLabel.Name = "LastDayLabel";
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
            // MonthlyPatternControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.LastNthDayEdit);
            this.Controls.Add(this.IntervalEdit);
            this.Controls.Add(this.NthDayEdit);
            this.Controls.Add(this.WeekLabel);
            this.Controls.Add(this.LastDayLabel);
            this.Controls.Add(this.DayLabel);
            this.Controls.Add(this.WeekRadio);
            this.Controls.Add(this.LastDayRadio);
            this.Controls.Add(this.DayRadio);
            this.Controls.Add(this.DaysOfWeekCombo);
            this.Controls.Add(this.WeekCombo);
            this.Controls.Add(this.EverySufixLabel);
            this.Controls.Add(this.EveryLabel);
            this.Font = null;
            this.Name = "MonthlyPatternControl";
            ((System.ComponentModel.ISupportInitialize)(this.NthDayEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LastNthDayEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.IntervalEdit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
