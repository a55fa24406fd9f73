/*
 * Cancelable event data for one custom recurrence entry, identified by its index and appointment.
 * Handlers fill Text and Checked.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PrivoTra.Calendars
{
    public class CustomRecurrenceEventArgs : CancelEventArgs
    {
        private readonly int index;
        /// <summary>
        /// Internal and writable, unlike the read-only public OnlyGetText, so code in this assembly
        /// can change the flag after construction.
        /// </summary>
        internal bool onlyGetText;
        private string text;
        private bool @checked;
        private readonly Appointment ap;

        public CustomRecurrenceEventArgs(int index, Appointment ap, bool onlyGetText)
        {
            this.index = index;
            this.onlyGetText = onlyGetText;
            this.ap = ap;
        }
        public int Index
        {
            get { return index; }
        }
        public bool OnlyGetText
        {
            get { return onlyGetText; }
        }
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        public bool Checked
        {
            get { return @checked; }
            set { @checked = value; }
        }
        public Appointment Appointment
        {
            get { return ap; }
        }
    }
}
