using System.Drawing;
using System.Windows.Forms;
using Welvanix.DisplayLink.Interfaces.DataRouter;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Chooses how a still image of a sequence is shown, on a preview of it: alignment, display
    /// mode and fill colour.
    /// </summary>
    public class Form_ImageOptionsDialog : Form
    {
        private readonly Control_ImagePreview preview = new Control_ImagePreview { Dock = DockStyle.Fill };

        public Form_ImageOptionsDialog()
        {
            Text = "Image Options";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(560, 400);
            preview.buttonSave.Visible = false;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(preview);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string GraphicFileName
        {
            get { return preview.GraphicFileName; }
            set { preview.GraphicFileName = value; }
        }

        public ImageAlignment ImageAlignment
        {
            get { return preview.ImageAlignment; }
            set { preview.ImageAlignment = value; }
        }

        public ImageDisplayMode DisplayMode
        {
            get { return preview.DisplayMode; }
            set { preview.DisplayMode = value; }
        }

        public Color FillColor
        {
            get { return preview.FillColor; }
            set { preview.FillColor = value; }
        }
    }
}
