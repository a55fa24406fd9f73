using System;
using System.ComponentModel;
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Days of a week without working hours; same bits as DaysOfWeek.
	/// </summary>
	[Flags]
	[TypeConverter(typeof(FlagsConverter))]
	public enum FreeDays
	{
		None = 0,
		Sunday = 1,
		Monday = 2,
		Tuesday = 4,
		Wednesday = 8,
		Thursday = 16,
		Friday = 32,
		Saturday = 64,
		Weekend = 64 + 1
	}
}
