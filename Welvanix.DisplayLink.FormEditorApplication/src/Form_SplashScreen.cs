/*
 * Shows a borderless, centred window with a background image, a footer label and a version label
 * filled from the executing assembly's file version. The IsNotSplash field changes its behaviour:
 * when set, the version label becomes visible on load and a mouse click closes the window. When
 * unset, the version stays hidden and clicks are ignored.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Welvanix.DisplayLink.FormEditorApplication
{
	public class Form_SplashScreen : Form
	{
		public Form_SplashScreen()
		{
			this.InitializeComponent();
			// The version is read from the file on disk at the assembly's location, so it reflects
			// the file version resource.
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			this.LabelVersion.Text = versionInfo.FileVersion;
		}

		private void Form_SplashScreen_Load(object sender, EventArgs e)
		{
			// IsNotSplash must be set before the form loads, because only this Load handler
			// reveals the label.
			if (this.IsNotSplash)
			{
				this.LabelVersion.Visible = true;
			}
		}

		private void Form_SplashScreen_MouseClick(object sender, MouseEventArgs e)
		{
			if (this.IsNotSplash)
			{
				this.Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_SplashScreen));
			this.label1 = new Label();
			this.LabelVersion = new LinkLabel();
			base.SuspendLayout();
			this.label1.BackColor = Color.Transparent;
			this.label1.Font = new Font("Microsoft Sans Serif", 14f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label1.ForeColor = Color.White;
			this.label1.Location = new Point(-1, 428);
			this.label1.Margin = new Padding(3, 0, 10, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(712, 24);
			this.label1.TabIndex = 0;
			this.label1.Text = "© LanviTia Systems";
			this.label1.TextAlign = ContentAlignment.TopCenter;
			this.LabelVersion.ActiveLinkColor = Color.White;
			this.LabelVersion.BackColor = Color.Transparent;
			this.LabelVersion.LinkColor = Color.White;
			this.LabelVersion.Location = new Point(639, 9);
			this.LabelVersion.Name = "LabelVersion";
			this.LabelVersion.Size = new Size(100, 17);
			this.LabelVersion.TabIndex = 1;
			this.LabelVersion.TabStop = true;
			this.LabelVersion.Text = "v4.0.0.0";
			this.LabelVersion.TextAlign = ContentAlignment.TopRight;
			this.LabelVersion.Visible = false;
			this.LabelVersion.VisitedLinkColor = Color.White;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
			base.BackgroundImageLayout = ImageLayout.Center;
			this.ClientSize = new Size(744, 450);
			base.Controls.Add(this.LabelVersion);
			base.Controls.Add(this.label1);
			base.DoubleBuffered = true;
			this.FormBorderStyle = FormBorderStyle.None;
			base.Name = "Form_SplashScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Form_SplashScreen";
			base.Load += this.Form_SplashScreen_Load;
			base.MouseClick += this.Form_SplashScreen_MouseClick;
			base.ResumeLayout(false);
		}

		public bool IsNotSplash;

		private IContainer components;

		private Label label1;

		private LinkLabel LabelVersion;
	}
}
