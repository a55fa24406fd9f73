/*
 * A popup editor for a time of a sequence item. It shows its Value in a label and, when the base
 * editor asks for a popup, builds a Control_DurationPopup that carries the same Tag (the row),
 * ColumnName and current value. The popup splits the time into whole minutes and seconds to a
 * tenth, and its OK button closes it through the shared PopupWindowHelper.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Edits a time of a sequence item (the column named by ColumnName) through a
    /// Control_DurationPopup; the row rides along in Tag.
    /// </summary>
    public class Control_DurationEditor : Control_PopupEditor
    {
        private TimeSpan value;

        public Control_DurationEditor(Form owner, PopupWindowHelper popupHelper)
            : base(owner, popupHelper)
        {
        }

        public string ColumnName { get; set; }

        public TimeSpan Value
        {
            get { return value; }
            set
            {
                this.value = value;
                // For example, 75.25 seconds shows as "1:15.2". The m field holds only minutes
                // within the hour, so 65 minutes shows as "5:00.0".
                labelValue.Text = value.ToString(@"m\:ss\.f");
            }
        }

        protected override Form CreatePopup()
        {
            // Tag and ColumnName are copied onto the popup so the row and column travel with the
            // edited value.
            return new Control_DurationPopup(PopupHelper) { Tag = Tag, ColumnName = ColumnName, Value = value };
        }
    }

    /// <summary>Minutes and seconds (to a tenth) of a time; OK accepts it.</summary>
    public class Control_DurationPopup : Form
    {
        private readonly NumericUpDown numericMinutes = new NumericUpDown { Maximum = 999, Location = new Point(62, 8), Width = 60 };
        /// <summary>
        /// Seconds go up to 59.9 in steps of a tenth; whole minutes go in the other box.
        /// </summary>
        private readonly NumericUpDown numericSeconds = new NumericUpDown { Maximum = 59.9m, DecimalPlaces = 1, Increment = 0.1m, Location = new Point(62, 36), Width = 60 };

        public Control_DurationPopup(PopupWindowHelper popupHelper)
        {
            Text = "Time";
            ClientSize = new Size(210, 66);
            var ok = new Button { Text = "OK", Location = new Point(130, 7), Width = 70 };
            ok.Click += (sender, e) => popupHelper.ClosePopup();
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Minutes:", Location = new Point(6, 10), Width = 54 }, numericMinutes,
                new Label { Text = "Seconds:", Location = new Point(6, 38), Width = 54 }, numericSeconds, ok
            });
            AcceptButton = ok;
        }

        public string ColumnName { get; set; }

        public TimeSpan Value
        {
            // For example, 2 minutes and 5.3 seconds give 2 minutes plus 5300 ms, which is
            // 0:02:05.3.
            get { return TimeSpan.FromMinutes((double)numericMinutes.Value) + TimeSpan.FromMilliseconds((double)(numericSeconds.Value * 1000)); }
            set
            {
                // Total minutes are cut to a whole number and capped at 999. For example, 125.7
                // seconds is 2.095 minutes, which becomes 2.
                numericMinutes.Value = Math.Min(numericMinutes.Maximum, (int)value.TotalMinutes);
                // Whole seconds plus milliseconds, rounded to one decimal place: 5.36 seconds
                // becomes 5.4.
                numericSeconds.Value = Math.Round(value.Seconds + value.Milliseconds / 1000m, 1);
            }
        }
    }
}
