using System;
using System.Windows.Forms;
using Welvanix.DisplayLink.Interfaces.DataInput;

namespace Welvanix.DisplayLink.Interfaces.Inputs
{
    /// <summary>
    /// A settings page of the settings window. Pages tell of pending changes through
    /// OnSettingsChanged, and save or revert them on request.
    /// </summary>
    public class OptionPanel : UserControl
    {
        public event EventHandler<BooleanEventArgs> OnSettingsChanged;

        public virtual bool SettingsChanged { get; set; }

        public virtual void SaveSettings()
        {
        }

        public virtual void RevertSettings()
        {
        }

        protected void InvokeOnSettingsChanged(object sender, BooleanEventArgs e)
        {
            OnSettingsChanged?.Invoke(sender, e);
        }
    }
}
