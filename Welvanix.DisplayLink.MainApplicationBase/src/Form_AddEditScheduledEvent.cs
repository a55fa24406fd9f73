using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PrivoTra.Calendars;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Edits a scheduled event: when it starts and how long it lasts, what it shows (a library item
    /// or a live video input) and, when the caller allows it, how it recurs. OK writes the times
    /// and the recurrence into Appointment; the caller reads what to show from RadioButtonLibrary,
    /// DisplayItem and ComboBoxInput.
    /// </summary>
    public class Form_AddEditScheduledEvent : Form
    {
        /// <summary>
        /// Internal so the caller can read which kind of item was chosen.
        /// </summary>
        internal readonly RadioButton RadioButtonLibrary = new RadioButton { Text = "Library item:", Checked = true, Location = new Point(12, 72), Width = 118 };
        private readonly RadioButton radioButtonLive = new RadioButton { Text = "Live video input:", Location = new Point(12, 102), Width = 118 };
        internal readonly ComboBox ComboBoxInput = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(132, 100), Width = 60 };
        private readonly TextBox textBoxItem = new TextBox { Location = new Point(132, 71), Width = 293 };
        private readonly DateTimePicker pickerStart = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Location = new Point(125, 10), Width = 150 };
        /// <summary>
        /// From 1 minute to 1440 (one day).
        /// </summary>
        private readonly NumericUpDown numericMinutes = new NumericUpDown { Minimum = 1, Maximum = 24 * 60, Location = new Point(125, 38), Width = 70 };
        private readonly Button buttonRecurrence = new Button { Text = "Recurrence...", Location = new Point(12, 136), Width = 100 };
        private readonly Label labelRecurrence = new Label { Location = new Point(125, 141), Width = 200 };
        private Appointment appointment;

        public Form_AddEditScheduledEvent()
        {
            Text = "Scheduled Event";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 206);
            // The input numbers are strings, to match the n in a "*VIDEO(n)" tag.
            ComboBoxInput.Items.AddRange(new object[] { "1", "2", "3", "4" });
            ComboBoxInput.SelectedIndex = 0;
            var browse = new Button { Text = "...", Location = new Point(432, 70), Width = 30 };
            browse.Click += ButtonBrowse_Click;
            buttonRecurrence.Click += ButtonRecurrence_Click;
            var ok = new Button { Text = "OK", Location = new Point(306, 172) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(387, 172) };
            ok.Click += ButtonOK_Click;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Start:", Location = new Point(12, 14), Width = 100 }, pickerStart,
                new Label { Text = "Duration (minutes):", Location = new Point(12, 41), Width = 110 }, numericMinutes,
                RadioButtonLibrary, textBoxItem, browse, radioButtonLive, ComboBoxInput, buttonRecurrence, labelRecurrence, ok, cancel
            });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The event edited. Setting it shows its times and what it shows: a tag of
        /// "*VIDEO(n)" is live input n, any other tag a library item.
        /// </summary>
        public Appointment Appointment
        {
            get { return appointment; }
            set
            {
                // value must not be null; its Start, Duration and Tag are read at once.
                appointment = value;
                pickerStart.Value = value.Start;
                // The duration is clamped into the box's range: 0 minutes shows as 1, 2000 as
                // 1440.
                numericMinutes.Value = Math.Max(numericMinutes.Minimum, Math.Min(numericMinutes.Maximum, (decimal)value.Duration.TotalMinutes));
                string tag = value.Tag as string;
                if (tag != null && tag.StartsWith("*VIDEO("))
                {
                    radioButtonLive.Checked = true;
                    // The 7-character prefix and the closing bracket are dropped: "*VIDEO(3)"
                    // selects "3".
                    ComboBoxInput.SelectedItem = tag.Substring(7).TrimEnd(')');
                }
                else
                {
                    RadioButtonLibrary.Checked = true;
                    // A tag that is not a string leaves the item box empty.
                    textBoxItem.Text = tag;
                }
                ShowRecurrence();
            }
        }

        public string DisplayItem
        {
            get { return textBoxItem.Text; }
            set { textBoxItem.Text = value; }
        }

        /// <summary>Recurrence can be edited only when editRecurrence is set (a new event or a series).</summary>
        public DialogResult ShowDialog(IWin32Window owner, bool editRecurrence)
        {
            // Set on every call, because the button keeps its state between showings.
            buttonRecurrence.Enabled = editRecurrence;
            return ShowDialog(owner);
        }

        private void ShowRecurrence()
        {
            // Needs Appointment to be set first.
            labelRecurrence.Text = appointment.IsRecurring ? "Recurring (" + appointment.Recurrence.RecurrenceType + ")" : "One-off";
        }

        private void ButtonBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = "Choose library item";
                dialog.Filter = "All DisplayLink Files|*.tpl;*.seq;*.BMP;*.JPG;*.JPEG;*.GIF;*.PNG;*.mpg;*.avi;*.wmv|All files (*.*)|*.*";
                // Falls back to the DisplayLink Library folder under Documents when the current
                // item is not an existing file.
                dialog.InitialDirectory = File.Exists(DisplayItem) ? Path.GetDirectoryName(DisplayItem)
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DisplayLink Library");
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    DisplayItem = dialog.FileName;
                    // Choosing a file also switches to a library item.
                    RadioButtonLibrary.Checked = true;
                }
            }
        }

        private void ButtonRecurrence_Click(object sender, EventArgs e)
        {
            // The picker's start is copied in first, so the recurrence editor works from the start
            // shown.
            appointment.Start = pickerStart.Value;
            using (var form = new RecurrenceForm())
            {
                form.Appointment = appointment;
                form.ShowDialog(this);
            }
            ShowRecurrence();
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // A live input needs no item; only a library event must name one.
            if (RadioButtonLibrary.Checked && string.IsNullOrWhiteSpace(DisplayItem))
            {
                MessageBox.Show(this, "Choose the library item to show.", Text);
                return;
            }
            appointment.Start = pickerStart.Value;
            appointment.Duration = TimeSpan.FromMinutes((double)numericMinutes.Value);
            // Set only after the check passes; on failure the form stays open, as the OK button
            // has no DialogResult of its own.
            DialogResult = DialogResult.OK;
        }
    }
}
