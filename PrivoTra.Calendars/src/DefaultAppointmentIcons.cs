using System;
using System.ComponentModel;
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies an icons visible in corner of an appointment box. Values can be combined.
	/// </summary>
	[Flags]
	[TypeConverter(typeof(FlagsConverter))]
	public enum DefaultAppointmentIcons
	{
		/// <summary>
		/// An icon represents a standard (not individually modified) occurence of an appointment in a cycle.
		/// </summary>
		[Description("An icon represents a standard (not individually modified) occurence of an appointment in a cycle.")]
		Occurrence = 1,
		/// <summary>
		/// An icon represents a standard (not individually modified) ocurrence of an appointment in a cycle. An appointment is different from other appointments in a cycle.
		/// </summary>
		[Description("An icon represents a standard (not individually modified) ocurrence of an appointment in a cycle. An appointment is different from other appointments in a cycle.")]
		Exception = 2,
		/// <summary>
		/// An icon marks appointment objects with high importance (Appointment.Importance property is AppointmentImportance.High).
		/// </summary>
		[Description("An icon marks appointment objects with high importance (Appointment.Importance property is AppointmentImportance.High).")]
		HighImportant = 4,
		/// <summary>
		/// An icon marks appointment objects with low importance (Appointment.Importance property is AppointmentImportance.Low.
		/// </summary>
		[Description("An icon marks appointment objects with low importance (Appointment.Importance property is AppointmentImportance.Low.")]
		LowImportant = 8,
		/// <summary>
		/// An icon marks private appointment objects. (Appointment.Private property is true).
		/// </summary>
		[Description("An icon marks private appointment objects. (Appointment.Private property is true).")]
		Private = 16,
		/// <summary>
		/// An icon sets a reminder for an appointment. Reserved for future versions of calendars.
		/// </summary>
		[Description("An icon sets a reminder for an appointment. Reserved for future versions of calendars.")]
		Remainder = 32,
		/// <summary>
		/// No standard icons will be displayed.
		/// </summary>
		[Description("No standard icons will be displayed.")]
		None = 0x00000000,
		/// <summary>
		/// All standard icons will be displayed.
		/// </summary>
		[Description("All standard icons will be displayed.")]
		All = Occurrence | Exception | HighImportant | LowImportant | Private | Remainder
	}
}
