namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies conditions of terminating a recurrence - the last appointment in a cycle.
	/// </summary>
	public enum RecurrenceRange
	{
		/// <summary>
		/// A cycle will never terminate and any appointment will be never last.
		/// </summary>
		None = 0,
		/// <summary>
		/// | Indicates that a cycle will be terminated after a StopAfter is reached.
		/// </summary>
		NumberOfOccurrences = 1,
		/// <summary>
		/// Indicates that a cycle will be terminated after a StopOn is reached.
		/// </summary>
		ToDate = 2
	}
}
