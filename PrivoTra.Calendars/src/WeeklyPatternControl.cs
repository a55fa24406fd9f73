/*
 * Keeps seven day-of-week check boxes and an interval spinner in step with the shared
 * RecurrencePattern in both directions. InvokePatternChanged copies the pattern's interval and
 * weekday mask into the controls. A user edit raises CheckedChanged or ValueChanged, which calls
 * Validate, and the Validated handlers write the value back into RecurrencePattern and raise
 * OnPatternChanged. Each check box's Tag holds its DayOfWeek, and CalendarTools.ToDaysOfWeek turns
 * that into the matching mask bit.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace PrivoTra.Calendars
{
    /// <summary>
    /// Edits the weekday mask and the week interval of the shared pattern.
    /// </summary>
    public class WeeklyPatternControl : PatternControl
    {
        /// <summary>
        /// Only Dispose reads this, and the designer code shown never assigns it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Label EverySufixLabel;
        protected System.Windows.Forms.Label EveryLabel;
        protected System.Windows.Forms.CheckBox Dow6Check;
        protected System.Windows.Forms.CheckBox Dow5Check;
        protected System.Windows.Forms.CheckBox Dow4Check;
        protected System.Windows.Forms.CheckBox Dow3Check;
        protected System.Windows.Forms.CheckBox Dow2Check;
        protected System.Windows.Forms.CheckBox Dow1Check;
        protected System.Windows.Forms.CheckBox Dow0Check;
        protected System.Windows.Forms.NumericUpDown IntervalEdit;

        /// <summary>
        /// Both InvokePatternChanged and DowCheck_Validated loop over this array.
        /// </summary>
        private CheckBox[] weekChecks;

        public WeeklyPatternControl()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // The control's Tag carries the recurrence type it edits.
            Tag = RecurrenceType.Weekly;

            // The array index equals the DayOfWeek value, so Dow0Check is Sunday and Dow6Check is
            // Saturday. The culture's day names replace the designer text.
            weekChecks = new[] { Dow0Check, Dow1Check, Dow2Check, Dow3Check, Dow4Check, Dow5Check, Dow6Check };
            for (int i = 0; i < weekChecks.Length; ++i)
            {
                // Both loops read the bit from this Tag, not from the array position.
                weekChecks[i].Tag = (DayOfWeek)i;
                weekChecks[i].Text = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName((DayOfWeek)i);
            }
        }

        internal override void InvokePatternChanged(EventArgs args)
        {
            // An Interval below the designer Minimum of 1 makes this assignment throw
            // ArgumentOutOfRangeException.
            IntervalEdit.Value = RecurrencePattern.Interval;
            // Each box mirrors one bit of the mask. Setting Checked raises CheckedChanged, which
            // calls Validate.
            var daysMask = RecurrencePattern.DaysOfWeekMask;
            foreach (CheckBox check in weekChecks)
                check.Checked = (daysMask & CalendarTools.ToDaysOfWeek((DayOfWeek)check.Tag)) != 0;
        }

        private void ValidateControls(object sender, EventArgs e)
        {
            // Validate runs validation on the control losing focus, so its Validated handler
            // pushes the edit into RecurrencePattern.
            Validate();
        }

        private void DowCheck_Validated(object sender, EventArgs e)
        {
            // Rebuilds the whole mask from every box rather than toggling the sender's bit. With
            // no box checked, DaysOfWeek.None is stored.
            var mask = DaysOfWeek.None;
            foreach (CheckBox check in weekChecks)
                if (check.Checked)
                    mask |= CalendarTools.ToDaysOfWeek((DayOfWeek)check.Tag);

            // The mask is stored before the event is raised, so listeners read the new value.
            RecurrencePattern.DaysOfWeekMask = mask;
            OnPatternChanged(EventArgs.Empty);
        }

        private void IntervalEdit_Validated(object sender, EventArgs e)
        {
            // The Minimum of 1 keeps the stored interval at 1 or more.
            RecurrencePattern.Interval = (int)IntervalEdit.Value;
            OnPatternChanged(EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WeeklyPatternControl));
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
            // WeeklyPatternControl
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
            this.Controls.Add(this.EverySufixLabel);
            this.Controls.Add(this.EveryLabel);
            this.Font = null;
            this.Name = "WeeklyPatternControl";
            ((System.ComponentModel.ISupportInitialize)(this.IntervalEdit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
