using System.ComponentModel;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Represents the method that handles a MergeAppointments event.
	/// </summary>
	public delegate void MergeAppointmentsEventHandler(object sender, MergeAppointmentsEventArgs e);

	/// <summary>
	/// Two touching appointments about to be merged into the first; Cancel keeps them apart.
	/// </summary>
	public class MergeAppointmentsEventArgs : CancelEventArgs
	{
		private readonly Appointment appointment;
		private readonly Appointment secondAppointment;

		public MergeAppointmentsEventArgs(Appointment appointment, Appointment secondAppointment, bool cancel)
			: base(cancel)
		{
			this.appointment = appointment;
			this.secondAppointment = secondAppointment;
		}

		public Appointment Appointment
		{
			get { return appointment; }
		}

		public Appointment SecondAppointment
		{
			get { return secondAppointment; }
		}
	}
}
