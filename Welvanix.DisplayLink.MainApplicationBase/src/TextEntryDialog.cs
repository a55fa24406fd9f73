/*
 * A fixed modal dialog shows a description, a caption and one text box. The caller presets and
 * reads the text through the TextBox property, and Enter and Escape act as OK and Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Asks for one line of text; OK gives DialogResult.OK and the text in TextBox.
    /// </summary>
    public class TextEntryDialog : Form
    {
        /// <summary>
        /// Fully qualified because the form's TextBox property hides the TextBox type name inside
        /// this class.
        /// </summary>
        private readonly System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox { Location = new Point(110, 52), Size = new Size(260, 20) };

        public TextEntryDialog(string title, string description, string label)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(382, 114);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(214, 82) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(295, 82) };
            Controls.AddRange(new Control[]
            {
                new Label { Text = description, Location = new Point(12, 12), Size = new Size(358, 32) },
                new Label { Text = label, Location = new Point(12, 55), Size = new Size(95, 18) },
                textBox, ok, cancel
            });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Returns the text as typed: untrimmed, possibly empty and not validated by the dialog.
        /// </summary>
        public string TextBox
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}
