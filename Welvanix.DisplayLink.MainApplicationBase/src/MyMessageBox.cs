using System.Drawing;
using System.Windows.Forms;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// A question with three answers in the caller's words: the first gives Yes, the second No and
    /// the third Cancel.
    /// </summary>
    public class MyMessageBox : Form
    {
        private MyMessageBox(string text, string caption, params string[] answers)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 72 + answers.Length * 25 + 8);
            Controls.Add(new Label { Text = text, Location = new Point(12, 12), Size = new Size(396, 54) });
            DialogResult[] results = { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
            // One full-width button per answer, one under the other, so long wordings fit.
            for (int i = 0; i < answers.Length; i++)
                Controls.Add(new Button { Text = answers[i], DialogResult = results[i], Bounds = new Rectangle(12, 72 + i * 25, 396, 23) });
        }

        public static DialogResult ShowDialog(string text, string caption, string button1, string button2, string button3)
        {
            using (var box = new MyMessageBox(text, caption, button1, button2, button3))
                return box.ShowDialog();
        }
    }
}
