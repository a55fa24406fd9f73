namespace PrivoTra.Calendars
{
	/// <summary>
	/// Columns of a monthly calendar.
	/// </summary>
	public enum MonthlyViewModes
	{
		FirstMonday,
		FirstSunday,
		/// <summary>
		/// Six columns, Saturday and Sunday share the last one.
		/// </summary>
		SaturdayWithSunday,
		Normal
	}
}
