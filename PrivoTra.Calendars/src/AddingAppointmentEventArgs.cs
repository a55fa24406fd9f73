/*
 * Carries the default start, end, all-day flag, resource index and text for a new appointment to
 * event handlers. Handlers may read and adjust the appointment built from those defaults, assign
 * their own, change Index or set Cancel.
 */
using System;
using PrivoTra.Calendars;

namespace PrivoTra.Calendars
{
    public class AddingAppointmentEventArgs : EventArgs
    {
        private Appointment ap;
        private bool cancel;
        private int index;
        private readonly DateTime defaultFrom;
        private readonly DateTime defaultTo;
        private readonly bool defaultAllDay;
        private readonly int defaultResource;
        private readonly string defaultText;

        public AddingAppointmentEventArgs(DateTime defaultFrom, DateTime defaultTo, bool defaultAllDay, int defaultResource, string defaultText, int index)
        {
            this.defaultFrom = defaultFrom;
            this.defaultTo = defaultTo;
            this.defaultAllDay = defaultAllDay;
            this.defaultResource = defaultResource;
            this.defaultText = defaultText;
            this.index = index;
        }
        public Appointment Appointment
        {
            get
            {
                // The appointment is built only on first read, so a handler that assigns its own
                // first never causes one to be built. Later reads return the same instance, so
                // edits made through this property are kept.
                if (ap == null)
                {
                    ap = new Appointment();
                    ap.Start = defaultFrom;
                    ap.End = defaultTo;
                    ap.AllDayEvent = defaultAllDay;
                    ap.ResourceIndex = defaultResource;
                    // A null default text leaves whatever Text the new Appointment already has.
                    if (defaultText != null) ap.Text = defaultText;
                }
                return ap;
            }
            set { ap = value; }
        }
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }
    }
}
