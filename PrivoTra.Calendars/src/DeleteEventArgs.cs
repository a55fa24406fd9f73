/*
 * Cancelable event data holding a list of appointments. The list reference passed in is the one
 * returned.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PrivoTra.Calendars
{
    public class DeleteEventArgs : CancelEventArgs
    {
        private readonly IList<Appointment> appointments;

        public DeleteEventArgs(IList<Appointment> appointments)
        {
            this.appointments = appointments;
        }
        public IList<Appointment> Appointments
        {
            get { return appointments; }
        }
    }
}
