/*
 * Internal values 0 to 5, listed in the same order as the DefaultAppointmentIcons flags.
 */
namespace PrivoTra.Calendars
{
	internal enum Icons
	{
		Occurrence,
		Exception,
		HighImportant,
		LowImportant,
		Private,
		Remainder
	}
}
