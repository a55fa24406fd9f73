using System;
using System.ComponentModel;
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies days of a week, that can be combined.
	/// </summary>
	[Flags]
	[TypeConverter(typeof(FlagsConverter))]
	public enum DaysOfWeek
	{
		/// <summary>
		/// No selected day of a week.
		/// </summary>
		[Description("No selected day of a week.")]
		None = 0,
		/// <summary>
		/// Sunday
		/// </summary>
		[Description("Sunday")]
		Sunday = 1,
		/// <summary>
		/// Monday
		/// </summary>
		[Description("Monday")]
		Monday = 2,
		/// <summary>
		/// Tuesday
		/// </summary>
		[Description("Tuesday")]
		Tuesday = 4,
		/// <summary>
		/// Wednesday
		/// </summary>
		[Description("Wednesday")]
		Wednesday = 8,
		/// <summary>
		/// Thursday
		/// </summary>
		[Description("Thursday")]
		Thursday = 16,
		/// <summary>
		/// Friday
		/// </summary>
		[Description("Friday")]
		Friday = 32,
		/// <summary>
		/// Saturday
		/// </summary>
		[Description("Saturday")]
		Saturday = 64,
		/// <summary>
		/// All workdays in a week: Monday, Tuesday, Wednesday, Thursday, Friday.
		/// </summary>
		[Description("All workdays in a week: Monday, Tuesday, Wednesday, Thursday, Friday.")]
		WorkWeek = 2 + 4 + 8 + 16 + 32,
		/// <summary>
		/// Weekend: Saturday, Sunday.
		/// </summary>
		[Description("Weekend: Saturday, Sunday.")]
		Weekend = 64 + 1,
		/// <summary>
		/// All seven days in a week.
		/// </summary>
		[Description("All seven days in a week.")]
		AllDays = 64 + 32 + 16 + 8 + 4 + 2 + 1
	}
}
