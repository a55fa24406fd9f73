/*
 * Cancelable event data carrying a date, a resource and a button-up flag, all set only by the
 * constructor.
 */
using System;
using System.ComponentModel;

namespace PrivoTra.Calendars
{
	public class MoreAppointmentsEventArg : CancelEventArgs
	{
		public MoreAppointmentsEventArg(DateTime date, Resource resource, bool buttonUp)
		{
			Date = date;
			Resource = resource;
			ButtonUp = buttonUp;
		}
		
		public DateTime Date { get; private set; }
		public Resource Resource { get; private set; }
		public bool ButtonUp { get; private set; }
	}
}
