using System;

namespace PrivoTra.Calendars
{
    /// <summary>
    /// This delegate type will be called when double click event
    /// occurs in the calendar control
    /// </summary>
    public delegate void AppointmentsEventHandler(AppointmentsEventArgs args);

    #region Double click event

    /// <summary>
    /// A class holding additonal information about
    /// the calendar event that occured
    /// </summary>
    public class AppointmentsEventArgs : EventArgs
    {
        private Appointment m_ap = null;
        /// <summary>
        /// Stores the appointment exactly as passed, without a null check, so handlers may receive
        /// a null Appointment.
        /// </summary>
        public AppointmentsEventArgs(Appointment ap)
        {
            m_ap = ap;
        }
        /// <summary>
        /// Read-only, so every handler of one event sees the same appointment.
        /// </summary>
        public Appointment Appointment
        {
            get
            {
                return m_ap;
            }
        }
    }

    #endregion

    /// <summary>
    /// This delegate type will be called when context menu click event
    /// occurs in the calendar control
    /// </summary>
    public delegate void ContextMenuEventHandler(ContextMenuEventArgs args);

    #region Context menu event

    /// <summary>
    /// A class holding additonal information about
    /// the calendar event that occured
    /// </summary>
    public class ContextMenuEventArgs : EventArgs
    {
        /// <summary>
        /// Tells the handler whether the context menu asked to edit or to delete the appointment.
        /// </summary>
        public enum MenuEventType
        {
            Edit,
            Delete
        }
        /// <summary>
        /// Edit is the default value, but the constructor always overwrites it.
        /// </summary>
        private MenuEventType m_evtype = MenuEventType.Edit;
        private Appointment m_ap = null;
        /// <summary>
        /// Both values are fixed here, and neither is checked for null or range.
        /// </summary>
        public ContextMenuEventArgs(MenuEventType e, Appointment ap)
        {
            m_evtype = e;
            m_ap = ap;
        }
        /// <summary>
        /// Handlers should branch on this value before acting on the appointment.
        /// </summary>
        public MenuEventType EventType
        {
            get
            {
                return m_evtype;
            }
        }
        public Appointment Appointment
        {
            get
            {
                return m_ap;
            }
        }
    }

    #endregion        

}
