/*
 * Event data for editing an appointment, which is handed to the AppointmentEventArgs base.
 * Handlers can supply a Control and set Cancel or ContinueEdit.
 */
using System.Windows.Forms;

namespace PrivoTra.Calendars
{
    public class EditAppointmentEventArgs : AppointmentEventArgs
    {
        private Control control;
        private bool cancel;
        private bool continueEdit;
        private readonly bool addNew;

        public EditAppointmentEventArgs(Appointment ap, bool addNew): base(ap)
        {
            this.addNew = addNew;
        }
        /// <summary>
        /// With this overload AddNew is false.
        /// </summary>
        public EditAppointmentEventArgs(Appointment ap) : this(ap, false)
        {
        }
        public Control Control
        {
            get { return control; }
            set { control = value; }
        }
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }
        public bool ContinueEdit
        {
            get { return continueEdit; }
            set { continueEdit = value; }
        }
        public bool AddNew
        {
            get { return addNew; }
        }
    }
}
