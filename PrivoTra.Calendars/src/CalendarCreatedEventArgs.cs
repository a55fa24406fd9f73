using System;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Represents the method that handles a CalendarCreated event.
	/// </summary>
	public delegate void CalendarCreatedEventHandler(object sender, CalendarCreatedEventArgs e);

	/// <summary>
	/// A calendar a ComboCalendar has just created for one of its views.
	/// </summary>
	public class CalendarCreatedEventArgs : EventArgs
	{
		private readonly BaseCalendar calendar;
		private readonly CalendarView view;

		public CalendarCreatedEventArgs(BaseCalendar calendar, CalendarView view)
		{
			this.calendar = calendar;
			this.view = view;
		}

		public BaseCalendar Calendar
		{
			get { return calendar; }
		}

		public CalendarView View
		{
			get { return view; }
		}
	}
}
