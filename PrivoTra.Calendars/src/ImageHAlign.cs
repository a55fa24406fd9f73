namespace PrivoTra.Calendars
{
	/// <summary>
	/// Determines alignment of image icon or Icon from DefaultAppointmentIcons enumeration or icons displayed on an Appointment.Icons list.
	/// </summary>
	public enum ImageHAlign
	{
		/// <summary>
		/// Icon next to a left border in an box area.
		/// </summary>
		Left,
		/// <summary>
		/// Icon next to a right border in an box area.
		/// </summary>
		Right
	}
}
