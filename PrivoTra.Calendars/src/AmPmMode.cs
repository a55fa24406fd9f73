namespace PrivoTra.Calendars
{
	/// <summary>
	/// Informs a Calendar component how to present hours
	/// </summary>
	public enum AmPmMode
	{
		/// <summary>
		/// Means that hours are presented using a system settings
		/// </summary>
		System = 0,
		/// <summary>
		/// Means that hours are presented using am/pm method
		/// </summary>
		AmPm = 1,
		/// <summary>
		/// Means that hours are presented using 24 hours method
		/// </summary>
		Hours24 = 2
	}
}
