namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies importance of an appointment for a user.
	/// </summary>
	public enum AppointmentImportance
	{
		/// <summary>
		/// Not an important appointment.
		/// </summary>
		Low,
		/// <summary>
		/// Normal appointment.
		/// </summary>
		Normal,
		/// <summary>
		/// Unconditionally important appointment.
		/// </summary>
		High
	}
}
