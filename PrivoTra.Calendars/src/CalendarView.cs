using System;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies a type of a calendar in ComboCalendar.
	/// </summary>
	[Flags]
	public enum CalendarView
	{		/// <summary>
			/// Calendar presenting one day in a column - vertical time scrolling in a row definition.
			/// </summary>
		Daily = 1,
		/// <summary>
		/// Calendar presenting one week in an column defined by user - vertical time scrolling for all columns.
		/// </summary>
		WorkWeek = 2,
		/// <summary>
		/// Calendar presenting one week in seven columns - vertical time scrolling for all columns.
		/// </summary>
		Weekly = 4,
		/// <summary>
		/// Calendar presenting one month in columns representing a week.
		/// </summary>
		Monthly = 8,
		/// <summary>
		/// Calendar presenting a time as a header and resources names as a first column - horizontal scrolling of a time.
		/// </summary>
		Scheduler = 16
	}
}
