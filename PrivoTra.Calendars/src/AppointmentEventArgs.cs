using System;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Represents the method that handles an event about an appointment.
	/// </summary>
	public delegate void AppointmentEventHandler(object sender, AppointmentEventArgs e);

	/// <summary>
	/// Represents the method that handles Editing and Edited events.
	/// </summary>
	public delegate void EditAppointmentEventHandler(object sender, EditAppointmentEventArgs e);

	/// <summary>
	/// An appointment, why it changed and what the data source should do with it.
	/// </summary>
	public class AppointmentEventArgs : EventArgs
	{
		/// <summary>
		/// Raised when the selected days or the calendar change, with no appointment.
		/// </summary>
		public static readonly AppointmentEventArgs SelectionCalendarChange =
			new AppointmentEventArgs(null, AppointmentChangeReason.SelectionCalendarChange, ProposalDbAction.None);

		private readonly Appointment appointment;
		private readonly AppointmentChangeReason reason;
		private readonly ProposalDbAction dbAction;

		public AppointmentEventArgs(Appointment ap)
			: this(ap, AppointmentChangeReason.ClassRegards, ProposalDbAction.None)
		{
		}

		public AppointmentEventArgs(Appointment ap, AppointmentChangeReason reason, ProposalDbAction dbAction)
		{
			this.appointment = ap;
			this.reason = reason;
			this.dbAction = dbAction;
		}

		public Appointment Appointment
		{
			get { return appointment; }
		}

		public AppointmentChangeReason Reason
		{
			get { return reason; }
		}

		public ProposalDbAction DbAction
		{
			get { return dbAction; }
		}
	}
}
