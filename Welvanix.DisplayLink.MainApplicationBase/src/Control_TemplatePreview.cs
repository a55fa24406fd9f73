using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Graphics.Templates;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Shows a template rendered at the first output's size (640 x 360 with no output), its data
    /// items filled in by the core.
    /// </summary>
    public class Control_TemplatePreview : UserControl
    {
        private readonly PictureBox pictureBox = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
        private readonly Label labelError = new Label { Dock = DockStyle.Top, Height = 20, ForeColor = Color.DarkRed, Visible = false };
        private string fileName;

        public Control_TemplatePreview()
        {
            Controls.Add(pictureBox);
            Controls.Add(labelError);
        }

        public string FileName
        {
            get { return fileName; }
            set
            {
                // Each set clears the last image and error first, so a null or empty name leaves
                // the preview blank.
                fileName = value;
                // The old bitmap is disposed here because the picture box holds its own copy.
                pictureBox.Image?.Dispose();
                pictureBox.Image = null;
                labelError.Visible = false;
                if (string.IsNullOrEmpty(value))
                    return;
                var core = DisplayLinkCore.GetDisplayLinkCore();
                // With no core or no active output, the size falls back to 640 x 360.
                Size size = core?.ActiveGraphicsOutputs.Count > 0 ? core.ActiveGraphicsOutputs[0].DisplaySize : new Size(640, 360);
                try
                {
                    Template template = Template.LoadFromFile(value, size.Width, size.Height);
                    template.DataRouter = core;
                    foreach (TemplateItem item in template.Items)
                        item.EditMode = false;
                    template.Render(new List<TemplateItem>(), false);
                    // Copying the frame gives the picture box a bitmap of its own, disposed on the
                    // next set.
                    pictureBox.Image = new Bitmap(template.Frame);
                }
                catch (Exception ex)
                {
                    // Any load or render failure shows its message in place of the image.
                    labelError.Text = "This template cannot be shown: " + ex.Message;
                    labelError.Visible = true;
                }
            }
        }
    }
}
