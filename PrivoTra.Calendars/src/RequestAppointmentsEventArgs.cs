using System;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Represents the method that handles a RequestAppointments event.
	/// </summary>
	public delegate void RequestAppointmentsEventHandler(object sender, RequestAppointmentsEventArgs e);

	/// <summary>
	/// The period [DateFrom, DateTo) and the resources a calendar is about to show, so a handler
	/// can load their appointments.
	/// </summary>
	public class RequestAppointmentsEventArgs : EventArgs
	{
		private readonly BaseCalendar calendar;
		private DateTime dateFrom;
		private DateTime dateTo;
		private readonly int resourceFrom;
		private readonly int resourceTo;

		public RequestAppointmentsEventArgs(BaseCalendar calendar, DateTime dateFrom, DateTime dateTo, int resourceFrom, int resourceTo)
		{
			this.calendar = calendar;
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
			this.resourceFrom = resourceFrom;
			this.resourceTo = resourceTo;
		}

		public BaseCalendar Calendar
		{
			get { return calendar; }
		}

		public DateTime DateFrom
		{
			get { return dateFrom; }
		}

		public DateTime DateTo
		{
			get { return dateTo; }
		}

		public int ResourceFrom
		{
			get { return resourceFrom; }
		}

		public int ResourceTo
		{
			get { return resourceTo; }
		}

		/// <summary>
		/// True when this request already covers every date and resource of the other one.
		/// </summary>
		public bool Contains(RequestAppointmentsEventArgs other)
		{
			return dateFrom <= other.dateFrom && other.dateTo <= dateTo &&
				resourceFrom <= other.resourceFrom && other.resourceTo <= resourceTo;
		}

		/// <summary>
		/// True when the appointment falls in the requested period and resources.
		/// </summary>
		public bool Check(Appointment ap)
		{
			if (ap.ResourceIndex < resourceFrom || ap.ResourceIndex > resourceTo)
				return false;
			return ap.dateStart < dateTo && (ap.dateStop > dateFrom || ap.dateStart >= dateFrom);
		}

		/// <summary>
		/// Widens the period so it also covers [start, end).
		/// </summary>
		public void ExpandTo(DateTime start, DateTime end)
		{
			if (start < dateFrom) dateFrom = start;
			if (end > dateTo) dateTo = end;
		}
	}
}
