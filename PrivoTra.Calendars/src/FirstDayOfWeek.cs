namespace PrivoTra.Calendars
{
	/// <summary>
	/// Whether week numbers are shown, and which day starts a week.
	/// </summary>
	public enum FirstDayOfWeek
	{
		/// <summary>
		/// Week numbers are not shown.
		/// </summary>
		Hidden,
		/// <summary>
		/// The first day of a week comes from the current culture.
		/// </summary>
		Default,
		FirstSunday,
		FirstMonday
	}
}
