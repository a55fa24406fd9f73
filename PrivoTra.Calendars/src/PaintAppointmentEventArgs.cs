using System;
using System.Drawing;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Represents the method that handles a PaintAppointment event.
	/// </summary>
	public delegate void PaintAppointmentEventHandler(object sender, PaintAppointmentEventArgs e);

	/// <summary>
	/// A handler that paints the appointment itself sets UserPaint; otherwise the calendar paints
	/// it. TextFitted tells whether the whole text was shown.
	/// </summary>
	public class PaintAppointmentEventArgs : EventArgs
	{
		private readonly Graphics graphics;
		private readonly Appointment appointment;
		private bool userPaint;
		private bool textFitted = true;

		public PaintAppointmentEventArgs(Graphics graphics, Appointment appointment)
		{
			this.graphics = graphics;
			this.appointment = appointment;
		}

		public Graphics Graphics
		{
			get { return graphics; }
		}

		public Appointment Appointment
		{
			get { return appointment; }
		}

		public bool UserPaint
		{
			get { return userPaint; }
			set { userPaint = value; }
		}

		public bool TextFitted
		{
			get { return textFitted; }
			set { textFitted = value; }
		}
	}
}
