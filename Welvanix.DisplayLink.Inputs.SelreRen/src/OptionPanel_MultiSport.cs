/*
 * Lets the user choose the console's serial port. The combo box lists the port names found when
 * the panel is built and shows the configured MultiSport PortName. On save, a changed name is
 * written to the config and the input module reopens its decoder on that port. Every edit of the
 * box's text marks the settings as unsaved and raises the settings-changed notification.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataInput;
using OptionPanel = Welvanix.DisplayLink.Interfaces.Inputs.OptionPanel;

namespace Welvanix.DisplayLink.Inputs.SelreRen
{
    /// <summary>
    /// The settings page of the multisport module: the serial port of the console.
    /// </summary>
    internal class OptionPanel_MultiSport : OptionPanel
    {
        private readonly DisplayLinkCore _dlc;
        private readonly SelreRenInput _input;
        private readonly ComboBox _port = new ComboBox { Left = 120, Top = 20, Width = 160 };
        private bool _settingsChanged;

        public OptionPanel_MultiSport(SelreRenInput input)
        {
            _dlc = DisplayLinkCore.GetDisplayLinkCore();
            _input = input;
            Size = new System.Drawing.Size(300, 60);
            // The port list is read once, at construction. A port that appears later is not
            // listed, but the box's default DropDown style still lets its name be typed.
            _port.Items.AddRange(SerialPort.GetPortNames());
            Controls.Add(new Label { Left = 10, Top = 23, Width = 110, Text = "Console port" });
            Controls.Add(_port);
            // The stored value is loaded before the TextChanged handler is attached, so filling
            // the box does not count as a user change.
            RevertSettings();
            _port.TextChanged += (s, e) => SettingsChanged = true;
        }

        public override bool SettingsChanged
        {
            get { return _settingsChanged; }
            set
            {
                _settingsChanged = value;
                InvokeOnSettingsChanged(null, new BooleanEventArgs(_settingsChanged));
            }
        }

        public override void SaveSettings()
        {
            // An unchanged name skips both the config write and ChangePort, so saving without
            // edits leaves the running decoder alone.
            if (_port.Text != _dlc.Config.GetValue("MultiSport", "PortName", ""))
            {
                _dlc.Config.SetValue("MultiSport", "PortName", _port.Text);
                _input.ChangePort(_port.Text);
            }
            SettingsChanged = false;
        }

        public override void RevertSettings()
        {
            _port.Text = _dlc.Config.GetValue("MultiSport", "PortName", "");
            SettingsChanged = false;
        }
    }
}
