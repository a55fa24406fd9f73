using System;
using System.Drawing;
using System.Windows.Forms;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataRouter;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Shows an image as the first output would show it, with its options: alignment, display mode
    /// and the fill colour around it. Save raises SaveItem so the owner can store the options.
    /// </summary>
    public class Control_ImagePreview : UserControl
    {
        private readonly Panel panelPreview = new Panel { Dock = DockStyle.Fill, BackColor = SystemColors.ControlDark };
        private readonly ComboBox comboBoxAlignment = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(70, 6), Width = 110 };
        private readonly ComboBox comboBoxMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(240, 6), Width = 120 };
        private readonly Button buttonFill = new Button { Text = "Fill Color...", Location = new Point(370, 5), Width = 85 };
        internal readonly Button buttonSave = new Button { Text = "Save", Location = new Point(465, 5) };
        private Bitmap image;
        private string graphicFileName;
        private Color fillColor;

        public event EventHandler<EventArgs> SaveItem;

        public Control_ImagePreview()
        {
            // Items rather than a DataSource, so a value can be chosen before the control is on a form.
            foreach (object value in Enum.GetValues(typeof(ImageAlignment)))
                comboBoxAlignment.Items.Add(value);
            foreach (object value in Enum.GetValues(typeof(ImageDisplayMode)))
                comboBoxMode.Items.Add(value);
            var options = new Panel { Dock = DockStyle.Top, Height = 34 };
            options.Controls.AddRange(new Control[]
            {
                new Label { Text = "Alignment:", Location = new Point(6, 9), Width = 62 }, comboBoxAlignment,
                new Label { Text = "Mode:", Location = new Point(196, 9), Width = 42 }, comboBoxMode, buttonFill, buttonSave
            });
            Controls.Add(panelPreview);
            Controls.Add(options);
            panelPreview.Paint += (sender, e) => DrawPreview(e.Graphics);
            panelPreview.Resize += (sender, e) => panelPreview.Invalidate();
            comboBoxAlignment.SelectedIndexChanged += (sender, e) => panelPreview.Invalidate();
            comboBoxMode.SelectedIndexChanged += (sender, e) => panelPreview.Invalidate();
            buttonFill.Click += ButtonFill_Click;
            buttonSave.Click += (sender, e) => SaveItem?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The image file shown; null or a file that cannot be read shows none.</summary>
        public string GraphicFileName
        {
            get { return graphicFileName; }
            set
            {
                graphicFileName = value;
                image?.Dispose();
                image = null;
                try
                {
                    // A copy, so the file is not held open.
                    if (!string.IsNullOrEmpty(value))
                        using (Image fromFile = Image.FromFile(value))
                            image = new Bitmap(fromFile);
                }
                catch (Exception)
                {
                }
                panelPreview.Invalidate();
            }
        }

        public ImageAlignment ImageAlignment
        {
            get { return (ImageAlignment)(comboBoxAlignment.SelectedItem ?? ImageAlignment.Center); }
            set { comboBoxAlignment.SelectedItem = value; }
        }

        public ImageDisplayMode DisplayMode
        {
            get { return (ImageDisplayMode)(comboBoxMode.SelectedItem ?? ImageDisplayMode.Zoom); }
            set { comboBoxMode.SelectedItem = value; }
        }

        public Color FillColor
        {
            get { return fillColor; }
            set
            {
                fillColor = value;
                buttonFill.BackColor = value.IsEmpty ? SystemColors.Control : value;
                buttonFill.ForeColor = value.IsEmpty || value.GetBrightness() >= 0.5f ? SystemColors.ControlText : Color.White;
                panelPreview.Invalidate();
            }
        }

        private void ButtonFill_Click(object sender, EventArgs e)
        {
            using (var dialog = new ColorDialog { Color = FillColor })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    FillColor = dialog.Color;
        }

        /// <summary>
        /// Draws the output's area (its aspect, fitted into the panel) in the fill colour and the
        /// image in it as the core renders it: Zoom keeps the aspect ratio and aligns the image,
        /// every other mode stretches it to the whole area.
        /// </summary>
        private void DrawPreview(System.Drawing.Graphics g)
        {
            var core = DisplayLinkCore.GetDisplayLinkCore();
            Size output = core?.ActiveGraphicsOutputs.Count > 0 ? core.ActiveGraphicsOutputs[0].DisplaySize : panelPreview.ClientSize;
            Rectangle area = Fit(output, panelPreview.ClientRectangle, ImageAlignment.Center);
            using (var fill = new SolidBrush(FillColor.IsEmpty ? Color.Black : FillColor))
                g.FillRectangle(fill, area);
            if (image == null || area.Width <= 0 || area.Height <= 0)
                return;
            g.DrawImage(image, DisplayMode == ImageDisplayMode.Zoom ? Fit(image.Size, area, ImageAlignment) : area);
        }

        private static Rectangle Fit(Size size, Rectangle bounds, ImageAlignment alignment)
        {
            if (size.Width <= 0 || size.Height <= 0)
                return bounds;
            float scale = Math.Min((float)bounds.Width / size.Width, (float)bounds.Height / size.Height);
            var fitted = new Size((int)(size.Width * scale), (int)(size.Height * scale));
            int free = alignment == ImageAlignment.TopLeft ? 0 : alignment == ImageAlignment.Center ? 1 : 2;
            return new Rectangle(bounds.X + (bounds.Width - fitted.Width) * free / 2, bounds.Y + (bounds.Height - fitted.Height) * free / 2, fitted.Width, fitted.Height);
        }
    }
}
