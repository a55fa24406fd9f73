/*
 * A reusable tip window opens on a tip picked by the day of the year and steps through a fixed
 * list with wraparound. Its checkbox writes the inverted HideTips flag under RememberedQuestions
 * in the core configuration as soon as it changes, so there is no OK step. A close by the user
 * becomes a hide, so the same instance keeps its place in the list and can be shown again. Closes
 * for other reasons, such as application exit, go through.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Welvanix.DisplayLink.CentralCore;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Shows one tip a day with Previous/Next. "Show tips at startup" is the inverse of the
    /// RememberedQuestions/HideTips setting that MainForm reads. Closing only hides the window,
    /// so MainForm can show the same instance again from the Tips label.
    /// </summary>
    public class Form_TipOfTheDay : Form
    {
        /// <summary>
        /// The order decides which tip each day opens on, so inserting a tip shifts every day's
        /// starting tip.
        /// </summary>
        internal static readonly string[] Tips =
        {
            "Double-click an item in the Library to send it to the first output.",
            "Right-click an item in the Library to send it to any output, or to an output's overlay or background.",
            "Drag an item from the Library onto an active display to show it there.",
            "Press Ctrl+N for a new template, Alt+N for a new sequence and Ctrl+Shift+N for a new Library folder.",
            "Click the Scheduler status at the bottom of the window to switch the schedule on or off.",
            "Quick messages can be edited and sent at any time; templates show them as they are sent.",
            "Press F1 for help on the window you are working in.",
            "Choose which buttons the button bar shows under Settings, General Options."
        };

        private readonly Label labelTip = new Label { Font = new Font("Microsoft Sans Serif", 11F), Location = new Point(12, 40), Size = new Size(396, 90) };
        private readonly CheckBox checkBoxShow = new CheckBox { Text = "Show tips at startup", Location = new Point(12, 142), Size = new Size(160, 20) };
        /// <summary>
        /// The day of the year (1 to 366) modulo the 8 tips, e.g. day 45 gives 45 % 8 = 5, the
        /// sixth tip.
        /// </summary>
        private int tipIndex = DateTime.Today.DayOfYear % Tips.Length;

        public Form_TipOfTheDay()
        {
            Text = "Tip of the Day";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 172);
            var previous = new Button { Text = "< Previous", Location = new Point(178, 140) };
            var next = new Button { Text = "Next >", Location = new Point(259, 140) };
            var close = new Button { Text = "Close", Location = new Point(340, 140) };
            // Adding Tips.Length before subtracting keeps the index non-negative. From 0 it goes
            // to 7 rather than -1, which % would leave negative.
            previous.Click += (sender, e) => ShowTip(tipIndex + Tips.Length - 1);
            next.Click += (sender, e) => ShowTip(tipIndex + 1);
            close.Click += (sender, e) => Close();
            // A missing setting reads as false, so tips show at startup until the user unticks the
            // box.
            checkBoxShow.Checked = !DisplayLinkCore.GetDisplayLinkCore().Config.GetValue("RememberedQuestions", "HideTips", false);
            // The handler is attached after the initial Checked is set, so loading the setting
            // does not write it back.
            checkBoxShow.CheckedChanged += (sender, e) => DisplayLinkCore.GetDisplayLinkCore().Config.SetValue("RememberedQuestions", "HideTips", !checkBoxShow.Checked);
            Controls.AddRange(new Control[] { new Label { Text = "Did you know...", Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold), Location = new Point(12, 10), Size = new Size(396, 24) }, labelTip, checkBoxShow, previous, next, close });
            CancelButton = close;
            ShowTip(tipIndex);
        }

        private void ShowTip(int index)
        {
            // Wraps a non-negative index into range; callers pass at most one past the end.
            tipIndex = index % Tips.Length;
            labelTip.Text = Tips[tipIndex];
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Cancelling keeps the form and its handle alive, and Hide makes it vanish as a
                // close would.
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
