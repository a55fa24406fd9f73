namespace PrivoTra.Calendars
{
	/// <summary>
	/// A value stored in RecurrenceQuery.Query property of a Calendar.RecurrenceQuery event.
	/// </summary>
	public enum RecurrenceQuery
	{
		/// <summary>
		/// Determines an event raised when calendar is about to delete an appointment.
		/// </summary>
		Deleting = 0,
		/// <summary>
		/// Determines an event raised when calendar is about to open an appointment.
		/// </summary>
		Opening = 1
	}
}
