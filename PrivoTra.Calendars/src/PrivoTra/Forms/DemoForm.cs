using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace PrivoTra.Forms
{
	/// <summary>
	/// The About box of the calendar library: product, version and copyright of the assembly, and
	/// a button that closes it.
	/// </summary>
	internal class DemoForm : Form
	{
		/// <summary>
		/// Set once the box has been shown in this process.
		/// </summary>
		internal static bool showed;

		private Label labelInfo;
		private Button buttonOK;

		public DemoForm(bool wait)
		{
			Assembly asm = typeof(DemoForm).Assembly;
			AssemblyName name = asm.GetName();
			string copyright = "";
			foreach (AssemblyCopyrightAttribute a in asm.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false))
				copyright = a.Copyright;

			labelInfo = new Label();
			labelInfo.Location = new Point(12, 12);
			labelInfo.Size = new Size(296, 70);
			labelInfo.Text = name.Name + "\n" + "Version " + name.Version + "\n" + copyright;

			buttonOK = new Button();
			buttonOK.Location = new Point(233, 90);
			buttonOK.Size = new Size(75, 23);
			buttonOK.Text = PrivoTra.Properties.Resources.StrOK;
			buttonOK.DialogResult = DialogResult.OK;

			AcceptButton = buttonOK;
			CancelButton = buttonOK;
			ClientSize = new Size(320, 125);
			Controls.Add(labelInfo);
			Controls.Add(buttonOK);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = PrivoTra.Properties.Resources.StrAbout;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			showed = true;
		}
	}
}
