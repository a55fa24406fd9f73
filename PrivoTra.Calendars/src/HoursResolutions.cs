using System;
using System.ComponentModel;
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Time spans of one calendar cell, from the coarsest to the finest. Values can be combined
	/// in AvailableResolutions; the order of the bits matches the lines of StrHoursResolutions.
	/// </summary>
	[Flags]
	[TypeConverter(typeof(FlagsConverter))]
	public enum HoursResolutions
	{
		None = 0,
		TwoWeeks = 1 << 0,
		Week = 1 << 1,
		OneDay = 1 << 2,
		Twelve = 1 << 3,
		Six = 1 << 4,
		Four = 1 << 5,
		Three = 1 << 6,
		Two = 1 << 7,
		One = 1 << 8,
		Half = 1 << 9,
		TwentyMinutes = 1 << 10,
		Quart = 1 << 11,
		TenMinutes = 1 << 12,
		SixMinutes = 1 << 13,
		FiveMinutes = 1 << 14,
		Minute = 1 << 15,
		QuarterMinute = 1 << 16,
		Second = 1 << 17
	}
}
