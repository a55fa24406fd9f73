namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies a state of an object in a cycle.
	/// </summary>
	public enum RecurrenceState
	{
		/// <summary>
		/// Indicates that an object is not cycle.
		/// </summary>
		NoRecurring = 0,
		/// <summary>
		/// Indicates that an object is a master occurence - first occurence. All other occurences in cycle are derived from this one by using all RecurrenceState properties different to NoRecurring. The Appoitment.Start and Appointment.End properties are set to first occurence values.
		/// </summary>
		Master = 1,
		/// <summary>
		/// Indicates that an object is a single occurrence in a cycle, but has been deliberately modified by a user. 
		/// </summary>
		Exception = 2,
		/// <summary>
		/// Indicates that an object is a single occurrence, and all parameters of an occurrenc are derived from a master (defined by RecurrenceState.Exception) appointment using defined cycle rules.
		/// </summary>
		Occurrence = 3
	}
}
