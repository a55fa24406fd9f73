// Stand-in for the template editor Welvanix.DisplayLink.UI.Editor, which is not rebuilt here: a plain
// window that shows a template as the template renderer stand-in draws it, at the size of the first
// graphics output. It opens and shows templates; it has no editing tools.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using LanviTia.TenDukeClients.Services.Interfaces;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Graphics.Templates;

namespace Welvanix.DisplayLink.UI.Editor
{
    /// <summary>The window the template editors derive from.</summary>
    public class Form_EditorBase : Form
    {
    }

    public class Form_Editor : Form_EditorBase
    {
        // The frame used while the core has no graphics output.
        private static readonly Size DefaultSize = new Size(1920, 1080);

        private readonly bool _standalone;
        private readonly PictureBox _view = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = SystemColors.AppWorkspace };
        private readonly Label _status = new Label { Dock = DockStyle.Bottom, Height = 20, TextAlign = ContentAlignment.MiddleLeft };
        private string _fileName;

        /// <param name="standalone">True when the editor is its own program; otherwise closing it only hides it.</param>
        public Form_Editor(ILicensingService licensingService, bool standalone)
        {
            LicensingService = licensingService;
            _standalone = standalone;
            Text = "Template Editor";
            ClientSize = new Size(800, 480);
            Controls.Add(_view);
            Controls.Add(_status);
        }

        public ILicensingService LicensingService { get; }

        /// <summary>The template shown, null before NewTemplate or OpenTemplate.</summary>
        public Template Template { get; private set; }

        /// <summary>The size of the first graphics output.</summary>
        public static Size OutputSize =>
            DisplayLinkCore.GetDisplayLinkCore()?.ActiveGraphicsOutputs.FirstOrDefault()?.DisplaySize ?? DefaultSize;

        /// <summary>Shows a blank template of the first output's size.</summary>
        public void NewTemplate()
        {
            _fileName = null;
            Size size = OutputSize;
            ShowTemplate(new Template(size.Width, size.Height));
        }

        /// <summary>Shows the template file, drawn at the first output's size.</summary>
        public void OpenTemplate(string path)
        {
            Size size = OutputSize;
            try
            {
                Template template = Template.LoadFromFile(path, size.Width, size.Height);
                _fileName = path;
                ShowTemplate(template);
            }
            catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException || e is FormatException || e is ArgumentException)
            {
                MessageBox.Show(this, $"Could not open {Path.GetFileName(path)}: {e.Message}", Text);
            }
        }

        /// <summary>Redraws the template at the first output's size, after the outputs changed.</summary>
        public void SetTemplateSize()
        {
            if (Template == null || new Size(Template.Width, Template.Height) == OutputSize)
                return;
            if (_fileName != null)
                OpenTemplate(_fileName);
            else
                NewTemplate();
        }

        private void ShowTemplate(Template template)
        {
            Template = template;
            template.Render(new List<TemplateItem>(), false);
            Image old = _view.Image;
            _view.Image = new Bitmap(template.Frame);
            old?.Dispose();
            Text = "Template Editor - " + (_fileName == null ? "New Template" : Path.GetFileName(_fileName));
            _status.Text = $"{template.Width} x {template.Height}, {template.Items.Count} item(s)";
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!_standalone && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
