/*
 * Holds a recurrence pattern's exceptions keyed by their original date. Each inserted exception is
 * attached to the collection, and each removed one is detached. Every insert or removal then calls
 * resync, which tells the pattern it is changing. attach and detach rebind all held exceptions at
 * once. Lookups by appointment compare references in a linear scan.
 */
using System;

namespace PrivoTra.Calendars {
    public class ExceptionOfRecurrenceCollection : Core.KeyedObjectCollection<DateTime, ExceptionOfRecurrence> {
        internal readonly RecurrencePattern recurrence;

        internal ExceptionOfRecurrenceCollection(RecurrencePattern recurrence) {
            this.recurrence = recurrence;
        }

        protected override void OnInserted(int index, ExceptionOfRecurrence item) {
            base.OnInserted(index, item);
            // Binding comes before resync, so the pattern sees the new exception already tied to
            // it.
            item.attach(this);
            resync();
        }

        /// <summary>
        /// The item is detached here, but resync waits until OnDeleted, after the removal is
        /// complete.
        /// </summary>
        protected override void OnDeleting(int index, ExceptionOfRecurrence item) {
            base.OnDeleting(index, item);
            item.detach();
        }

        protected override void OnDeleted(ExceptionOfRecurrence item) {
            base.OnDeleted(item);
            resync();
        }

        protected override DateTime GetItemKey(ExceptionOfRecurrence item) {
            return item.OriginalDate;
        }

        internal void resync() {
            if (recurrence != null)
                recurrence.changing();
        }

        internal void attach() {
            foreach (ExceptionOfRecurrence ex in this)
                ex.attach(this);
        }

        internal void detach() {
            foreach (ExceptionOfRecurrence ex in this)
                ex.detach();
        }

        /// <summary>
        /// Matches by reference; because deleted exceptions hold a null Appointment, passing null
        /// returns the first deleted exception.
        /// </summary>
        public ExceptionOfRecurrence GetValue(Appointment ap, bool throwError) {
            foreach (ExceptionOfRecurrence ex in this)
                if (ex.Appointment == ap)
                    return ex;

            if (throwError)
                throw new ArgumentException(Properties.Resources.ExReccurenceExceptionNotFound);
            else
                return null;
        }

        public int IndexOf(Appointment ap) {
            // Scans from the end, so with duplicates the highest index wins; returns -1 when
            // nothing matches.
            for (int i = Count; --i >= 0;)
                if (this[i].Appointment == ap)
                    return i;
            return -1;
        }
    }
}
