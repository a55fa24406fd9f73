/*
 * An in-cell editor for a sequence item's file name, placed at the given bounds. A text box fills
 * the control and a browse button is docked to its right. The open-file dialog starts at the
 * current file when that file exists and writes the chosen path back into the text box, which
 * Value reads and writes.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Edits the file name of a sequence item in its cell: typed, or chosen with the browse button.
    /// </summary>
    public class Control_FileNameEditor : UserControl
    {
        private readonly TextBox textBox = new TextBox { Dock = DockStyle.Fill };

        public Control_FileNameEditor(string value, Rectangle bounds)
        {
            Bounds = bounds;
            textBox.Text = value;
            var browse = new Button { Text = "...", Dock = DockStyle.Right, Width = 26 };
            browse.Click += (sender, e) =>
            {
                using (var dialog = new OpenFileDialog())
                {
                    dialog.Title = "Choose item";
                    // Offers templates, images and videos; sequences and quick messages are not
                    // among these extensions.
                    dialog.Filter = "All DisplayLink Files|*.tpl;*.BMP;*.JPG;*.JPEG;*.GIF;*.PNG;*.mpg;*.avi;*.wmv|All files (*.*)|*.*";
                    // Only an existing file presets the dialog's folder and file name.
                    if (File.Exists(textBox.Text))
                    {
                        dialog.InitialDirectory = Path.GetDirectoryName(textBox.Text);
                        dialog.FileName = Path.GetFileName(textBox.Text);
                    }
                    // Cancelling leaves the text as it was.
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        textBox.Text = dialog.FileName;
                }
            };
            // Docking is laid out from the last-added control back, so the button claims the right
            // edge first and the text box fills the rest.
            Controls.Add(textBox);
            Controls.Add(browse);
        }

        public string Value
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}
