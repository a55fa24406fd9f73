using System;

namespace PrivoTra.Calendars {
    /// <summary>Represents an appointment instance opened for editing.</summary>
    public class OpenedAppointment : IDisposable {
        Appointment ap;
        ExceptionOfRecurrence exception;
        internal OpenedAppointment(Appointment ap, ExceptionOfRecurrence exception) {
            this.ap=ap;this.exception=exception;
        }

        ~OpenedAppointment() {
            Dispose(false);
        }

        /// <summary>Discards any changes, made to the appointment.</summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Returns the appointment being edited.</summary>
        public Appointment Appointment { get { return ap; } }

        /// <summary>Accepts any changes, made to the appointment.</summary>
        public void Accept() {
            // Clearing the exception here is what lets a later Dispose keep the edit, so Accept
            // must be called before Dispose.
            exception=null;
        }

        /// <summary>Discards any changes, made to the appointment.</summary>
        protected virtual void Dispose(bool disposing) {
            if(disposing && exception!=null) {
                // The exception is looked up before removal, so nothing happens if it is no longer
                // in the list.
                int n=ap.Recurrence.Exceptions.IndexOf(exception);
                if(n>=0)
                    ap.Recurrence.Exceptions.RemoveAt(n);
                // Cleared so a second Dispose or the finalizer removes nothing more.
                exception=null;
            }
        }
    }
}
