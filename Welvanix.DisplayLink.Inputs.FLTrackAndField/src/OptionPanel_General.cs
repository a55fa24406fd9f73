/*
 * Edits the module's FLTrackAndField config section for its two result sources, each through one
 * SourceControls group built on this panel. RevertSettings loads the stored values into the
 * controls, and any control edit marks the panel changed. SaveSettings writes the values back and
 * hands them to the matching input. The two groups differ only in the name and suffix in their
 * config keys: port keys use the name, paging keys use the suffix.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataInput;
using OptionPanel = Welvanix.DisplayLink.Interfaces.Inputs.OptionPanel;

namespace Welvanix.DisplayLink.Inputs.FLTrackAndField
{
	/// <summary>
	/// The settings page of the track and field module: for FinishLynx and HyTek each, whether its
	/// port is used, which port, and how the results are paged.
	/// </summary>
	internal class OptionPanel_General : OptionPanel
	{
		private readonly DisplayLinkCore _dlc;
		private readonly FLTrackAndFieldInput _input;
		private readonly SourceControls _finishLynx;
		private readonly SourceControls _hyTek;
		private bool _settingsChanged;

		public OptionPanel_General(FLTrackAndFieldInput input)
		{
			_dlc = DisplayLinkCore.GetDisplayLinkCore();
			_input = input;
			Size = new System.Drawing.Size(420, 380);
			_hyTek = new SourceControls(this, "HyTek", "HT");
			_finishLynx = new SourceControls(this, "FinishLynx", "FL");
			RevertSettings();
		}

		public override bool SettingsChanged
		{
			get { return _settingsChanged; }
			set
			{
				_settingsChanged = value;
				// The event is raised on every set, including when the flag is cleared, so
				// listeners hear about edits as well as saves and reverts.
				InvokeOnSettingsChanged(null, new BooleanEventArgs(_settingsChanged));
			}
		}

		public override void SaveSettings()
		{
			_finishLynx.Save(_dlc, _input.FinishLynxInput);
			_hyTek.Save(_dlc, _input.HyTekTrackInput);
			SettingsChanged = false;
		}

		public override void RevertSettings()
		{
			_finishLynx.Load(_dlc);
			_hyTek.Load(_dlc);
			// Loading the values fires the controls' change events, which set the flag; clearing
			// it last leaves a freshly loaded panel unchanged.
			SettingsChanged = false;
		}

		private void Changed(object sender, EventArgs e)
		{
			SettingsChanged = true;
		}

		private sealed class SourceControls
		{
			private readonly string _name;
			private readonly string _suffix;
			private readonly CheckBox _enabled = new CheckBox { Left = 10, Top = 20, Width = 180, Text = "Enabled" };
			private readonly ComboBox _port = new ComboBox { Left = 200, Top = 20, Width = 180 };
			private readonly ComboBox _mode = new ComboBox { Left = 200, Top = 50, Width = 180, DropDownStyle = ComboBoxStyle.DropDownList };
			private readonly NumericUpDown _time = new NumericUpDown { Left = 200, Top = 80, Width = 80, DecimalPlaces = 1, Increment = 0.1m, Maximum = 60 };
			private readonly NumericUpDown _cutoff = new NumericUpDown { Left = 200, Top = 110, Width = 80, Maximum = 100 };
			private readonly NumericUpDown _count = new NumericUpDown { Left = 200, Top = 140, Width = 80, Minimum = 1, Maximum = 100 };

			public SourceControls(OptionPanel_General panel, string name, string suffix)
			{
				_name = name;
				_suffix = suffix;
				_port.Items.AddRange(SerialPort.GetPortNames());
				_mode.Items.AddRange(new object[] { "All results in order", "Page through results" });
				var group = new GroupBox { Text = name, Dock = DockStyle.Top, Height = 175 };
				group.Controls.AddRange(new Control[]
				{
					_enabled, _port, _mode, _time, _cutoff, _count,
					new Label { Left = 10, Top = 53, Width = 180, Text = "Display mode" },
					new Label { Left = 10, Top = 83, Width = 180, Text = "Minutes per page" },
					new Label { Left = 10, Top = 113, Width = 180, Text = "Passes (0 = always)" },
					new Label { Left = 10, Top = 143, Width = 180, Text = "Results per page" }
				});
				panel.Controls.Add(group);
				_enabled.CheckedChanged += panel.Changed;
				// The port box is editable, so a typed port name counts as an edit too, not only a
				// picked one.
				_port.TextChanged += panel.Changed;
				_mode.SelectedIndexChanged += panel.Changed;
				_time.ValueChanged += panel.Changed;
				_cutoff.ValueChanged += panel.Changed;
				_count.ValueChanged += panel.Changed;
			}

			public void Load(DisplayLinkCore dlc)
			{
				_enabled.Checked = dlc.Config.GetValue("FLTrackAndField", _name + "Enabled", false);
				_port.Text = dlc.Config.GetValue("FLTrackAndField", _name + "PortName", "");
				// Stored values are clamped to what each control accepts: mode to 0..1, minutes up
				// to 60, cutoff up to 100 and results per page to 1..100. A stored 250 shows as
				// 100 and a stored 0 as 1.
				_mode.SelectedIndex = Math.Min(Math.Max(dlc.Config.GetValue("FLTrackAndField", "DisplayMode_" + _suffix, 0), 0), 1);
				_time.Value = Math.Min((decimal) dlc.Config.GetValue("FLTrackAndField", "DisplayTime_" + _suffix, 0.5d), _time.Maximum);
				_cutoff.Value = Math.Min(dlc.Config.GetValue("FLTrackAndField", "CutOff_" + _suffix, 1), (int) _cutoff.Maximum);
				_count.Value = Math.Max(Math.Min(dlc.Config.GetValue("FLTrackAndField", "ItemCount_" + _suffix, 1), (int) _count.Maximum), 1);
			}

			public void Save(DisplayLinkCore dlc, TrackAndFieldInputBase input)
			{
				// This is computed before the new values are written, since after SetValue the
				// comparison would always find them equal.
				var portChanged = _enabled.Checked != dlc.Config.GetValue("FLTrackAndField", _name + "Enabled", false)
					|| _port.Text != dlc.Config.GetValue("FLTrackAndField", _name + "PortName", "");
				dlc.Config.SetValue("FLTrackAndField", _name + "Enabled", _enabled.Checked);
				dlc.Config.SetValue("FLTrackAndField", _name + "PortName", _port.Text);
				dlc.Config.SetValue("FLTrackAndField", "DisplayMode_" + _suffix, _mode.SelectedIndex);
				dlc.Config.SetValue("FLTrackAndField", "DisplayTime_" + _suffix, (double) _time.Value);
				dlc.Config.SetValue("FLTrackAndField", "CutOff_" + _suffix, (int) _cutoff.Value);
				dlc.Config.SetValue("FLTrackAndField", "ItemCount_" + _suffix, (int) _count.Value);
				// InitSettings reads the paging values back from the config, so it must follow the
				// writes above.
				input.InitSettings();
				// The port is set up again only when its enabled state or name changed. A disabled
				// source gets an empty name, and the base class opens only names that start with
				// COM.
				if (portChanged)
					input.ChangePort(_enabled.Checked ? _port.Text : "");
			}
		}
	}
}
