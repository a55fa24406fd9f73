/*
 * Cancelable event data holding a recurring master appointment, the exception object created in
 * its series and the reason for the change. A handler reads these and can set the inherited
 * Cancel.
 */
using System.ComponentModel;

namespace PrivoTra.Calendars
{
    public class CreateReccurenceExceptionEventArgs : CancelEventArgs
    {
        #region private members

        /// <summary>
        /// All three values are fixed by the constructor and exposed read-only.
        /// </summary>
        private readonly Appointment master;
        private readonly AppointmentChangeReason reason;
        private readonly ExceptionOfRecurrence exceptionOfRecurrence;

        #endregion

        public CreateReccurenceExceptionEventArgs(Appointment master, ExceptionOfRecurrence exceptionOfRecurrence, AppointmentChangeReason reason)
        {
            this.master = master;
            this.exceptionOfRecurrence = exceptionOfRecurrence;
            this.reason = reason;
        }

        public Appointment Master
        {
            get { return master; }
        }

        /// <summary>
        /// Newly created exception object in a recurrence pattern series.
        /// </summary>
        [Description("Newly created exception object in a recurrence pattern series.")]
        public ExceptionOfRecurrence ExceptionOfRecurrence
        {
            get { return exceptionOfRecurrence; }
        }
        public AppointmentChangeReason Reason
        {
            get { return reason; }
        }
    }
}
