using System;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Represents the method that handles a SplitAppointment event.
	/// </summary>
	public delegate void SplitAppointmentEventHandler(object sender, SplitAppointmentEventArgs e);

	/// <summary>
	/// An appointment about to be split at SplitTime. A handler that splits it itself sets
	/// Handled and may give the part to drag in DragAppointment.
	/// </summary>
	public class SplitAppointmentEventArgs : EventArgs
	{
		private readonly Appointment appointment;
		private readonly DateTime splitTime;
		private bool handled;
		private Appointment dragAppointment;

		public SplitAppointmentEventArgs(Appointment ap, DateTime splitTime)
		{
			this.appointment = ap;
			this.splitTime = splitTime;
		}

		public Appointment Appointment
		{
			get { return appointment; }
		}

		public DateTime SplitTime
		{
			get { return splitTime; }
		}

		public bool Handled
		{
			get { return handled; }
			set { handled = value; }
		}

		/// <summary>
		/// The part dragged after the split (the second part by default).
		/// </summary>
		public Appointment DragAppointment
		{
			get { return dragAppointment; }
			set { dragAppointment = value; }
		}
	}
}
