/*
 * A modal dialog edits the settings of one graphical output. The caller sets the properties, shows
 * the dialog and reads them back after OK. The module choices are the keys of the core's
 * OutputModules. Choosing a module refills the colour list from that module's supported colours
 * and enables the position fields only when the module can be positioned. OK is refused until
 * there is a nickname and a module. The colour key last requested is remembered and reapplied on
 * every module change.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Welvanix.DisplayLink.CentralCore;

namespace Welvanix.DisplayLink.MainCommon.Forms
{
	/// <summary>
	/// Adds or edits one graphical output: its name, size, pitch, output module, colour mode,
	/// position, monitor and overlay.
	/// </summary>
	public class Form_AddEditOutput : Form
	{
		private readonly TextBox textBoxNickname = new TextBox();
		private readonly NumericUpDown numericWidth = new NumericUpDown { Minimum = 1, Maximum = 10000 };
		private readonly NumericUpDown numericHeight = new NumericUpDown { Minimum = 1, Maximum = 10000 };
		private readonly NumericUpDown numericPitch = new NumericUpDown { Minimum = 0, Maximum = 1000, DecimalPlaces = 1 };
		private readonly ComboBox comboBoxModule = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly ComboBox comboBoxColor = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly NumericUpDown numericX = new NumericUpDown { Minimum = -100000, Maximum = 100000 };
		private readonly NumericUpDown numericY = new NumericUpDown { Minimum = -100000, Maximum = 100000 };
		private readonly NumericUpDown numericMonitor = new NumericUpDown { Minimum = 0, Maximum = 16 };
		private readonly CheckBox checkBoxOverlay = new CheckBox { Text = "Enable overlay", AutoSize = true };
		private readonly Button buttonOK = new Button { Text = "OK" };
		private readonly Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
		/// <summary>
		/// The last colour key requested, kept so that a module change can select it again.
		/// </summary>
		private string colorKey = string.Empty;

		public Form_AddEditOutput()
		{
			// The layout and the handlers are set up first, so selecting index 0 below raises
			// SelectedIndexChanged and fills the colour list.
			InitializeComponent();
			var core = DisplayLinkCore.GetDisplayLinkCore();
			// With no core the module list stays empty, and OK then refuses to close.
			if (core != null)
				comboBoxModule.Items.AddRange(core.OutputModules.Keys.Cast<object>().ToArray());
			if (comboBoxModule.Items.Count > 0)
				comboBoxModule.SelectedIndex = 0;
		}

		/// <summary>
		/// Lays out ten label and control rows 28 pixels apart. The last control sits at y = 12 + 9
		/// × 28 = 264, above the buttons at 295.
		/// </summary>
		private void InitializeComponent()
		{
			Text = "Graphical Output";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(340, 330);
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			var rows = new (string, Control)[] {
				("Nickname", textBoxNickname), ("Width", numericWidth), ("Height", numericHeight), ("Pitch", numericPitch),
				("Module", comboBoxModule), ("Color", comboBoxColor), ("X Position", numericX), ("Y Position", numericY),
				("Monitor", numericMonitor), ("", checkBoxOverlay) };
			for (int i = 0; i < rows.Length; i++)
			{
				Controls.Add(new Label { Text = rows[i].Item1, Location = new Point(12, 15 + i * 28), AutoSize = true });
				rows[i].Item2.Location = new Point(110, 12 + i * 28);
				if (!(rows[i].Item2 is CheckBox))
					rows[i].Item2.Width = 215;
				Controls.Add(rows[i].Item2);
			}
			buttonOK.Location = new Point(170, 295);
			buttonCancel.Location = new Point(252, 295);
			buttonOK.Click += ButtonOK_Click;
			comboBoxModule.SelectedIndexChanged += ComboBoxModule_SelectedIndexChanged;
			Controls.Add(buttonOK);
			Controls.Add(buttonCancel);
		}

		private void ComboBoxModule_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clearing first means a module missing from OutputModules offers no colours, and the
			// position fields keep their previous enabled state.
			comboBoxColor.Items.Clear();
			var core = DisplayLinkCore.GetDisplayLinkCore();
			if (core != null && Module != null && core.OutputModules.TryGetValue(Module, out var info))
			{
				comboBoxColor.Items.AddRange(info.SupportedOutputColors.Keys.Cast<object>().ToArray());
				numericX.Enabled = numericY.Enabled = info.CanBePositioned;
			}
			// Reselects the remembered key. If the new module lacks that key, the setter falls
			// back to the first colour.
			OutputColorKey = colorKey;
		}

		private void ButtonOK_Click(object sender, EventArgs e)
		{
			// Returning without setting DialogResult keeps the dialog open after the warning.
			if (string.IsNullOrWhiteSpace(Nickname) || Module == null)
			{
				MessageBox.Show(this, "Enter a nickname and choose an output module.", "Graphical Output", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DialogResult = DialogResult.OK;
		}

		public string Nickname
		{
			// Trimmed, so a name of only spaces counts as empty.
			get { return textBoxNickname.Text.Trim(); }
			set { textBoxNickname.Text = value; }
		}

		public int OutputWidth
		{
			get { return (int)numericWidth.Value; }
			// Clamps into 1 to 10000, e.g. 0 becomes 1, because NumericUpDown throws on
			// out-of-range values.
			set { numericWidth.Value = Math.Max(numericWidth.Minimum, Math.Min(numericWidth.Maximum, value)); }
		}

		public int OutputHeight
		{
			get { return (int)numericHeight.Value; }
			set { numericHeight.Value = Math.Max(numericHeight.Minimum, Math.Min(numericHeight.Maximum, value)); }
		}

		public double Pitch
		{
			get { return (double)numericPitch.Value; }
			// Clamped to 0 to 1000 after conversion to decimal.
			set { numericPitch.Value = Math.Max(numericPitch.Minimum, Math.Min(numericPitch.Maximum, (decimal)value)); }
		}

		/// <summary>The key of the output module in the core's OutputModules.</summary>
		public string Module
		{
			// Null when nothing is selected, which blocks OK.
			get { return comboBoxModule.SelectedItem as string; }
			set { comboBoxModule.SelectedItem = value; }
		}

		public string OutputColorKey
		{
			get { return comboBoxColor.SelectedItem as string ?? string.Empty; }
			set
			{
				colorKey = value ?? string.Empty;
				// If nothing ends up selected, the first colour is taken. With an empty list, the
				// getter returns an empty string.
				comboBoxColor.SelectedItem = colorKey;
				if (comboBoxColor.SelectedIndex < 0 && comboBoxColor.Items.Count > 0)
					comboBoxColor.SelectedIndex = 0;
			}
		}

		public Point Position
		{
			get { return new Point((int)numericX.Value, (int)numericY.Value); }
			set
			{
				// Not clamped, so a coordinate beyond ±100000 throws.
				numericX.Value = value.X;
				numericY.Value = value.Y;
			}
		}

		public int Monitor
		{
			get { return (int)numericMonitor.Value; }
			// Clamped to 0 to 16.
			set { numericMonitor.Value = Math.Max(0, Math.Min(numericMonitor.Maximum, value)); }
		}

		public bool EnableOverlay
		{
			get { return checkBoxOverlay.Checked; }
			set { checkBoxOverlay.Checked = value; }
		}
	}
}
