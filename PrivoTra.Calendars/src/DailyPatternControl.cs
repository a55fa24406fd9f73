/*
 * Provides a Windows Forms editor for a daily recurrence pattern, with an interval box, seven
 * day-of-week check boxes and a work-days check box. InvokePatternChanged copies the shared
 * RecurrencePattern into the controls. Each control's CheckedChanged or ValueChanged handler calls
 * Validate, and the Validated handlers write the edited value back into RecurrencePattern and then
 * call OnPatternChanged.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

namespace PrivoTra.Calendars {
	public class DailyPatternControl : PatternControl {
		public DailyPatternControl() {
			InitializeComponent();
			Tag = RecurrenceType.Daily;

			weekChecks = new CheckBox[] {
				Dow0Check, Dow1Check, Dow2Check, Dow3Check, Dow4Check, Dow5Check, Dow6Check
			};
			// Index i is cast to DayOfWeek, so Dow0Check holds Sunday and Dow6Check holds Saturday
			// in its Tag, with the current culture's day name as its caption.
			for(int i = 0; i < weekChecks.Length; i++) {
				weekChecks[i].Tag = (DayOfWeek)i;
				weekChecks[i].Text = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName((DayOfWeek)i);
			}
		}


		CheckBox[] weekChecks;

		internal override void InvokePatternChanged(EventArgs args) {
			// The work-days box is checked only when the mask equals WorkWeek exactly, and each
			// day box is checked when its day's bit is set.
			WorkDaysCheck.Checked = RecurrencePattern.DaysOfWeekMask == DaysOfWeek.WorkWeek;
			IntervalEdit.Value = RecurrencePattern.Interval;
			foreach(CheckBox item in weekChecks)
				item.Checked = (RecurrencePattern.DaysOfWeekMask & CalendarTools.ToDaysOfWeek((DayOfWeek)item.Tag))
				!= DaysOfWeek.None;
		}

		private void ValidateControls(object sender, EventArgs e) {
			Validate();
		}

		private void WorkDaysCheck_Validated(object sender, EventArgs e) {
			// Unchecking sets AllDays, not the earlier per-day selection.
			if(WorkDaysCheck.Checked)
				RecurrencePattern.DaysOfWeekMask = DaysOfWeek.WorkWeek;
			else
				RecurrencePattern.DaysOfWeekMask = DaysOfWeek.AllDays;
			OnPatternChanged(EventArgs.Empty);
		}



		private void DowCheck_Validated(object sender, EventArgs e) {
			// Rebuilds the mask from scratch by OR-ing each checked day's bit, so with no boxes
			// checked the mask is None.
			DaysOfWeek dayPattern = DaysOfWeek.None;
			foreach(CheckBox item in weekChecks)
				if(item.Checked) 
					dayPattern |= CalendarTools.ToDaysOfWeek((DayOfWeek)item.Tag);
			RecurrencePattern.DaysOfWeekMask = dayPattern;
			OnPatternChanged(EventArgs.Empty);
		}

		private void IntervalEdit_Validated(object sender, EventArgs e) {
			// IntervalEdit's Minimum is 1, so the stored interval is at least 1.
			RecurrencePattern.Interval = (int)IntervalEdit.Value;
			OnPatternChanged(EventArgs.Empty);
		}

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DailyPatternControl));
			this.WorkDaysCheck = new System.Windows.Forms.CheckBox();
			this.EverySufixLabel = new System.Windows.Forms.Label();
			this.EveryLabel = new System.Windows.Forms.Label();
			this.Dow6Check = new System.Windows.Forms.CheckBox();
			this.Dow5Check = new System.Windows.Forms.CheckBox();
			this.Dow4Check = new System.Windows.Forms.CheckBox();
			this.Dow3Check = new System.Windows.Forms.CheckBox();
			this.Dow2Check = new System.Windows.Forms.CheckBox();
			this.Dow1Check = new System.Windows.Forms.CheckBox();
			this.Dow0Check = new System.Windows.Forms.CheckBox();
			this.IntervalEdit = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.IntervalEdit)).BeginInit();
			this.SuspendLayout();
			// 
			// WorkDaysCheck
			// 
			this.WorkDaysCheck.AccessibleDescription = null;
			this.WorkDaysCheck.AccessibleName = null;
			resources.ApplyResources(this.WorkDaysCheck, "WorkDaysCheck");
			this.WorkDaysCheck.BackgroundImage = null;
			this.WorkDaysCheck.Font = null;
			this.WorkDaysCheck.Name = "WorkDaysCheck";
			this.WorkDaysCheck.UseVisualStyleBackColor = true;
			this.WorkDaysCheck.Validated += new System.EventHandler(this.WorkDaysCheck_Validated);
			this.WorkDaysCheck.CheckedChanged += new System.EventHandler(this.ValidateControls);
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
			// Dow6Check
			// 
			this.Dow6Check.AccessibleDescription = null;
			this.Dow6Check.AccessibleName = null;
			resources.ApplyResources(this.Dow6Check, "Dow6Check");
			this.Dow6Check.BackgroundImage = null;
			this.Dow6Check.Font = null;
			this.Dow6Check.Name = "Dow6Check";
			this.Dow6Check.UseVisualStyleBackColor = true;
			this.Dow6Check.Validated += new System.EventHandler(this.DowCheck_Validated);
			this.Dow6Check.CheckedChanged += new System.EventHandler(this.ValidateControls);
			// 
			// Dow5Check
			// 
			this.Dow5Check.AccessibleDescription = null;
			this.Dow5Check.AccessibleName = null;
			resources.ApplyResources(this.Dow5Check, "Dow5Check");
			this.Dow5Check.BackgroundImage = null;
			this.Dow5Check.Font = null;
			this.Dow5Check.Name = "Dow5Check";
			this.Dow5Check.UseVisualStyleBackColor = true;
			this.Dow5Check.Validated += new System.EventHandler(this.DowCheck_Validated);
			this.Dow5Check.CheckedChanged += new System.EventHandler(this.ValidateControls);
			// 
			// Dow4Check
			// 
			this.Dow4Check.AccessibleDescription = null;
			this.Dow4Check.AccessibleName = null;
			resources.ApplyResources(this.Dow4Check, "Dow4Check");
			this.Dow4Check.BackgroundImage = null;
			this.Dow4Check.Font = null;
			this.Dow4Check.Name = "Dow4Check";
			this.Dow4Check.UseVisualStyleBackColor = true;
			this.Dow4Check.Validated += new System.EventHandler(this.DowCheck_Validated);
			this.Dow4Check.CheckedChanged += new System.EventHandler(this.ValidateControls);
			// 
			// Dow3Check
			// 
			this.Dow3Check.AccessibleDescription = null;
			this.Dow3Check.AccessibleName = null;
			resources.ApplyResources(this.Dow3Check, "Dow3Check");
			this.Dow3Check.BackgroundImage = null;
			this.Dow3Check.Font = null;
			this.Dow3Check.Name = "Dow3Check";
			this.Dow3Check.UseVisualStyleBackColor = true;
			this.Dow3Check.Validated += new System.EventHandler(this.DowCheck_Validated);
			this.Dow3Check.CheckedChanged += new System.EventHandler(this.ValidateControls);
			// 
			// Dow2Check
			// 
			this.Dow2Check.AccessibleDescription = null;
			this.Dow2Check.AccessibleName = null;
			resources.ApplyResources(this.Dow2Check, "Dow2Check");
			this.Dow2Check.BackgroundImage = null;
			this.Dow2Check.Font = null;
			this.Dow2Check.Name = "Dow2Check";
			this.Dow2Check.UseVisualStyleBackColor = true;
			this.Dow2Check.Validated += new System.EventHandler(this.DowCheck_Validated);
			this.Dow2Check.CheckedChanged += new System.EventHandler(this.ValidateControls);
			// 
			// Dow1Check
			// 
			this.Dow1Check.AccessibleDescription = null;
			this.Dow1Check.AccessibleName = null;
			resources.ApplyResources(this.Dow1Check, "Dow1Check");
			this.Dow1Check.BackgroundImage = null;
			this.Dow1Check.Font = null;
			this.Dow1Check.Name = "Dow1Check";
			this.Dow1Check.UseVisualStyleBackColor = true;
			this.Dow1Check.Validated += new System.EventHandler(this.DowCheck_Validated);
			this.Dow1Check.CheckedChanged += new System.EventHandler(this.ValidateControls);
			// 
			// Dow0Check
			// 
			this.Dow0Check.AccessibleDescription = null;
			this.Dow0Check.AccessibleName = null;
			resources.ApplyResources(this.Dow0Check, "Dow0Check");
			this.Dow0Check.BackgroundImage = null;
			this.Dow0Check.Font = null;
			this.Dow0Check.Name = "Dow0Check";
			this.Dow0Check.UseVisualStyleBackColor = true;
			this.Dow0Check.Validated += new System.EventHandler(this.DowCheck_Validated);
			this.Dow0Check.CheckedChanged += new System.EventHandler(this.ValidateControls);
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
			// DailyPatternControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.IntervalEdit);
			this.Controls.Add(this.Dow6Check);
			this.Controls.Add(this.Dow5Check);
			this.Controls.Add(this.Dow4Check);
			this.Controls.Add(this.Dow3Check);
			this.Controls.Add(this.Dow2Check);
			this.Controls.Add(this.Dow1Check);
			this.Controls.Add(this.Dow0Check);
			this.Controls.Add(this.WorkDaysCheck);
			this.Controls.Add(this.EverySufixLabel);
			this.Controls.Add(this.EveryLabel);
			this.Font = null;
			this.Name = "DailyPatternControl";
			((System.ComponentModel.ISupportInitialize)(this.IntervalEdit)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected CheckBox WorkDaysCheck;
		protected Label EverySufixLabel;
		protected Label EveryLabel;
		protected CheckBox Dow6Check;
		protected CheckBox Dow5Check;
		protected CheckBox Dow4Check;
		protected CheckBox Dow3Check;
		protected CheckBox Dow2Check;
		protected CheckBox Dow1Check;
		protected CheckBox Dow0Check;
		protected NumericUpDown IntervalEdit;

	}
}
