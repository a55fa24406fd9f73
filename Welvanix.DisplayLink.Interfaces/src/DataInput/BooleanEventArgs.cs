/*
 * Carries one true or false Status with an event, such as OptionPanel.OnSettingsChanged.
 */
using System;

namespace Welvanix.DisplayLink.Interfaces.DataInput
{
    public class BooleanEventArgs : EventArgs
    {
        public BooleanEventArgs(bool status)
        {
            Status = status;
        }

        public bool Status { get; }
    }
}
