using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// The product's splash: its name (the Lite edition's when isLight), version and maker. With
    /// IsNotSplash it serves as the About box, which shows the version and closes on a click or
    /// Escape.
    /// </summary>
    public class Form_SplashScreen : Form
    {
        /// <summary>
        /// Stays hidden until OnLoad, which shows it only in the About use.
        /// </summary>
        private readonly Label labelVersion = new Label { ForeColor = Color.White, BackColor = Color.Transparent, TextAlign = ContentAlignment.TopRight, Location = new Point(380, 9), Size = new Size(160, 17), Visible = false };

        public Form_SplashScreen(bool isLight)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = Color.FromArgb(0, 40, 85);
            ClientSize = new Size(550, 300);
            // Key presses reach the form's OnKeyDown before any child control, so Escape works
            // wherever the focus is.
            KeyPreview = true;
            Text = isLight ? "About DisplayLink Plus Lite" : "About DisplayLink Plus";
            // GetEntryAssembly returns null when the process was started from unmanaged code; the
            // version then comes from this assembly instead.
            Assembly entry = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            labelVersion.Text = "v" + FileVersionInfo.GetVersionInfo(entry.Location).FileVersion;
            Controls.AddRange(new Control[]
            {
                new Label { Text = isLight ? "DisplayLink Plus Lite" : "DisplayLink Plus", Font = new Font("Microsoft Sans Serif", 28F, FontStyle.Bold), ForeColor = Color.White, BackColor = Color.Transparent, TextAlign = ContentAlignment.MiddleCenter, Location = new Point(0, 100), Size = new Size(550, 60) },
                new Label { Text = "© Northwind Scoreboards", Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold), ForeColor = Color.White, BackColor = Color.Transparent, TextAlign = ContentAlignment.TopCenter, Location = new Point(0, 260), Size = new Size(550, 24) },
                labelVersion
            });
            // The labels cover most of the form and would take the clicks themselves, so each one
            // forwards its clicks to the form's own handler.
            foreach (Control c in Controls)
                c.MouseClick += (sender, e) => OnMouseClick(e);
        }

        /// <summary>Set for the About box; a splash closes when its caller closes it.</summary>
        public bool IsNotSplash { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            labelVersion.Visible = IsNotSplash;
            base.OnLoad(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Closing is the only effect of a click, and only when the form is the About box.
            if (IsNotSplash)
                Close();
            base.OnMouseClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (IsNotSplash && e.KeyCode == Keys.Escape)
                Close();
            base.OnKeyDown(e);
        }
    }
}
