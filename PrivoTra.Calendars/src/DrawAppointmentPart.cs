namespace PrivoTra.Calendars
{
	/// <summary>
	/// Determines part of an appointment that should be drawn in drag operation.
	/// </summary>
	public enum DrawAppointmentPart
	{
		/// <summary>
		/// Appointment text, frames, and progress are drawn.
		/// </summary>
		All = 0,
		/// <summary>
		/// Only appointment text is drawn.
		/// </summary>
		Text = 1,
		/// <summary>
		/// Only appointment frames and progress are drawn.
		/// </summary>
		Frames = 2
	}
}
