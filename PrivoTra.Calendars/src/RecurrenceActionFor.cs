using System;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies state of appointment object in cycles in RecurrenceQuery.Report property of a Calendar.RecurrenceQuery event.
	/// </summary>
	public enum RecurrenceActionFor
	{
		/// <summary>
		/// Indicates that an object is not cycle.
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// Indicates that an object is a master occurence - a one of the type Appointment.RecurrenceState.Occurrence.
		/// </summary>
		Series = 1,
		/// <summary>
		/// Indicates that an object is a single occurrence of the type Appointment.RecurrenceState.Exception.
		/// </summary>
		Occurrence = 2,
	}
}
