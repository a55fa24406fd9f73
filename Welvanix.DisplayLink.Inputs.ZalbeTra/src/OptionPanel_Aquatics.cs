/*
 * Shows the aquatic module's settings page and keeps it in step with the "Aquatics" configuration
 * section that ZalbeTraInput also reads. The constructor lists the machine's serial ports, loads
 * the stored values through RevertSettings and only then hooks the change handlers, so loading
 * alone never marks the page as changed. SaveSettings writes the timer number and lane numbering
 * to the configuration and pushes them into the live state: SwimmingData.FirstLaneOne and the
 * current decoder's TimerNumber. The port is written and the decoder rebuilt only when the port
 * name really differs from the stored one.
 */
namespace Welvanix.DisplayLink.Inputs.ZalbeTra {
    using System.IO.Ports;
    using System.Windows.Forms;
    using CentralCore;
    using Interfaces.DataInput;
    using OptionPanel = Interfaces.Inputs.OptionPanel;

    /// <summary>
    /// The settings page of the aquatic module: the console's serial port, the timer number and
    /// how the pool's lanes are numbered.
    /// </summary>
    internal class OptionPanel_Aquatics : OptionPanel {
        private readonly DisplayLinkCore _dlc;
        private readonly ZalbeTraInput _input;
        /// <summary>
        /// The combo box keeps its default editable style, and both SaveSettings and RevertSettings
        /// work on its Text, so a stored or typed port name that is not in the list still shows and
        /// saves.
        /// </summary>
        private readonly ComboBox _port = new ComboBox { Left = 140, Top = 20, Width = 160 };
        /// <summary>
        /// Timer numbers are limited to 1 through 4; SaveSettings and RevertSettings convert
        /// between this decimal Value and the int stored in the configuration.
        /// </summary>
        private readonly NumericUpDown _timerNumber = new NumericUpDown { Left = 140, Top = 50, Width = 60, Minimum = 1, Maximum = 4 };
        private readonly CheckBox _firstLaneOne = new CheckBox { Left = 10, Top = 80, Width = 290, Text = "Lanes are numbered from 1" };
        private bool _settingsChanged;

        public OptionPanel_Aquatics(ZalbeTraInput input) {
            _dlc = DisplayLinkCore.GetDisplayLinkCore();
            _input = input;
            Size = new System.Drawing.Size(320, 120);
            _port.Items.AddRange(SerialPort.GetPortNames());
            Controls.Add(new Label { Left = 10, Top = 23, Width = 130, Text = "Console port" });
            Controls.Add(_port);
            Controls.Add(new Label { Left = 10, Top = 53, Width = 130, Text = "Timer number" });
            Controls.Add(_timerNumber);
            Controls.Add(_firstLaneOne);
            // Runs before the handlers below are attached, so filling the controls from the
            // configuration does not raise a change.
            RevertSettings();
            _port.TextChanged += (s, e) => SettingsChanged = true;
            _timerNumber.ValueChanged += (s, e) => SettingsChanged = true;
            _firstLaneOne.CheckedChanged += (s, e) => SettingsChanged = true;
        }

        /// <summary>
        /// Every set raises the settings-changed event, even when the value is the same, so
        /// SaveSettings and RevertSettings both end by setting false to tell the host the page is
        /// clean.
        /// </summary>
        public override bool SettingsChanged {
            get => _settingsChanged;
            set {
                _settingsChanged = value;
                InvokeOnSettingsChanged(null, new BooleanEventArgs(_settingsChanged));
            }
        }

        public override void SaveSettings() {
            _dlc.Config.SetValue(ZalbeTraInput.Section, "TimerNumber", (int)_timerNumber.Value);
            _dlc.Config.SetValue(ZalbeTraInput.Section, "FirstLaneOne", _firstLaneOne.Checked);
            SwimmingData.FirstLaneOne = _firstLaneOne.Checked;
            _input.Scoreboard.TimerNumber = (int)_timerNumber.Value;
            // ChangePort disposes the decoder and opens a new one, so it runs only when the name
            // differs from the stored one (an empty string when none is stored). Saving with an
            // unchanged port keeps the open connection.
            if (_port.Text != _dlc.Config.GetValue(ZalbeTraInput.Section, "PortName", "")) {
                _dlc.Config.SetValue(ZalbeTraInput.Section, "PortName", _port.Text);
                _input.ChangePort(_port.Text);
            }

            SettingsChanged = false;
        }

        public override void RevertSettings() {
            _port.Text = _dlc.Config.GetValue(ZalbeTraInput.Section, "PortName", "");
            _timerNumber.Value = _dlc.Config.GetValue(ZalbeTraInput.Section, "TimerNumber", 1);
            _firstLaneOne.Checked = _dlc.Config.GetValue(ZalbeTraInput.Section, "FirstLaneOne", true);
            SettingsChanged = false;
        }
    }
}
