/*
 * Pairs a query kind with a list of appointments and a parallel Actions list that records, per
 * appointment, whether to act on the single occurrence or the whole series. MakeAnswers asks the
 * user about each entry still Undefined, so entries a handler fills in beforehand are not asked
 * about.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using PrivoTra.Properties;

namespace PrivoTra.Calendars
{
    public class RecurrenceQueryEventArgs : CancelEventArgs
    {
        private readonly RecurrenceQuery query;
        private readonly IList<Appointment> appointments;
        private IList<RecurrenceActionFor> actions;

        public RecurrenceQueryEventArgs(RecurrenceQuery query, IList<Appointment> appointments)
        {
            this.query = query;
            this.appointments = appointments;
            // Sized to the appointment count, so Actions[c] answers for appointments[c]. Being an
            // array, it allows element assignment but throws on Add or Remove.
            actions = new RecurrenceActionFor[this.appointments.Count];
        }
        public RecurrenceQuery Query
        {
            get { return query; }
        }
        public IList<Appointment> Appointments
        {
            get { return appointments; }
        }
        public IList<RecurrenceActionFor> Actions
        {
            get { return actions; }
        }
        internal void MakeAnswers(IWin32Window owner)
        {
            for (int c = 0; c < appointments.Count; c++)
            {
                // Null appointments and entries that already have an answer are skipped.
                if ((appointments[c] != null) && (actions[c] == RecurrenceActionFor.Undefined))
                {
                    string s;
                    switch (Query)
                    {
                        case RecurrenceQuery.Deleting: s = Resources.StrQueryReccurenceDeleting; break;
                        case RecurrenceQuery.Opening: s = Resources.StrQueryReccurenceOpening; break;
                        // Only Deleting and Opening have prompt text. Any other kind throws, and
                        // only once an entry actually needs asking.
                        default:
                            throw new System.NotImplementedException();
                    }
                    // The appointment is formatted into the prompt as argument 0. Button2, No, is
                    // the default.
                    switch (MessageBox.Show(owner, string.Format(CultureInfo.CurrentCulture, s, appointments[c]),
                        Resources.StrQueryReccurenceCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2,
                        CalendarTools.CalcMsgOptions(owner as Control)))
                    {
                        // No applies to the single occurrence and Yes to the series.
                        case DialogResult.No: actions[c] = RecurrenceActionFor.Occurrence; break;
                        case DialogResult.Yes: actions[c] = RecurrenceActionFor.Series; break;
                        // Cancel, or closing the box, sets Cancel and stops the loop. Answers
                        // already given stay in Actions, and later entries stay unanswered.
                        default: Cancel = true; return;
                    }
                }
            }
        }
    }
}
