namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies type of cycle and its scale.
	/// </summary>
	public enum RecurrenceType
	{
		/// <summary>
		/// Indicates that a cycle uses a day as a scale.
		/// </summary>
		Daily = 0,
		/// <summary>
		/// Indicates that a cycle uses a week as a scale.
		/// </summary>
		Weekly = 1,
		/// <summary>
		/// Indicates that a cycle uses a month as a scale.
		/// </summary>
		Monthly = 2,
		/// <summary>
		/// Indicates that a cycle uses a year as a scale.
		/// </summary>
		Yearly = 3,
		/// <summary>
		/// Indicates that a user defines time period for which cycle is repeated.
		/// </summary>
		UserDefined = 4
	}
}
