/*
 * Builds the list of appointments shown in the calendar's visible range, and rebuilds it only when
 * the visible start, the visible span or the calendar's resync counter has changed since the last
 * check. Appointments whose resource is hidden are skipped. Non-recurring appointments are kept
 * when they overlap the visible days, and recurring masters add their generated occurrences
 * instead of themselves.
 */
using System;
using System.Collections.Generic;
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	public class AppointmentOccerrenceCollection : SnapshotCollection<Appointment>
	{
		readonly RootCalendar calendar;
		
		DateTime saveVisibleFirstDateTime;
		TimeSpan saveVisibleTimeSpan;
		int saveResyncCounter;


		public AppointmentOccerrenceCollection(RootCalendar calendar)
		{
			this.calendar = calendar;
		}


		protected override void CheckSnapshot()
		{
			if (saveVisibleFirstDateTime == calendar.VisibleFirstDateTime && saveVisibleTimeSpan == calendar.VisibleTimeSpan && saveResyncCounter == calendar.resyncCounter)
				return;
			
			saveVisibleFirstDateTime = calendar.VisibleFirstDateTime;
			saveVisibleTimeSpan = calendar.VisibleTimeSpan;
			saveResyncCounter = calendar.resyncCounter;

			DateTime startDay = saveVisibleFirstDateTime.Date;
			// One millisecond is subtracted so that a range ending exactly at midnight does not
			// count that day: a start of Monday 00:00 with a span of 7 days gives the next Monday
			// 00:00 minus 1 ms, so endDay is Sunday.
			DateTime endDay = (saveVisibleFirstDateTime + saveVisibleTimeSpan).AddMilliseconds(-1d).Date;

			List<Appointment> innerList = new List<Appointment>();
			foreach (Appointment a in calendar.Appointments)
			{
				Resource r = a.Resource;
				if (r != null && !r.Visible) continue;
				
				switch (a.RecurrenceState)
				{
					case RecurrenceState.NoRecurring:
						// Kept if it ends after the first visible day or starts on or after it,
						// and it starts no later than the last visible day.
						if ((a.dateStop > startDay || a.dateStart >= startDay) && a.dateStart.Date <= endDay)
							innerList.Add(a);
						break;
					case RecurrenceState.Master:
						a.Recurrence.GenerateOccurrences(startDay, endDay, innerList);
						break;
				}
			}
			
			InnerList = innerList;
		}
	}
	


}
