/*
 * Holds a calendar's appointments and answers time and selection queries over the appointment
 * instances they produce. Inserting an item attaches it to this collection, and removing one
 * detaches it first; both then ask the owning calendar, if set, to resync. Every query walks
 * AllCreated afresh, so results follow the current recurrence state.
 */
namespace PrivoTra.Calendars
{
using System;
using System.Collections;
using System.Collections.Generic;
using PrivoTra.Core;

public class AppointmentCollection : ObjectCollection<Appointment>
{
	public AppointmentCollection()
	{
	}

	/// <summary>
	/// While null, resync does nothing.
	/// </summary>
	internal RootCalendar calendar;

	protected override void OnInserted(int index, Appointment item)
	{
		item.attach(this);
		this.resync();
	}

	protected override void OnDeleting(int index, Appointment item)
	{
		item.detach();
	}

	protected override void OnDeleted(Appointment item)
	{
		this.resync();
	}

	internal void resync()
	{
		if(this.calendar != null)
			this.calendar.Resync(true);
	}

	/// <summary>
	/// A recurring master is not yielded itself; it contributes its non-deleted exceptions, then
	/// its cached occurrences, so occurrences not in the cache are not seen.
	/// </summary>
	internal IEnumerable<Appointment> AllCreated
	{
		get
		{
			foreach(var app in this)
				if(app.RecurrenceState == RecurrenceState.NoRecurring) yield return app;
				else
				{
					if(app.Recurrence.AreExceptions)
						foreach(var ex in app.Recurrence.Exceptions)
							if(!ex.Deleted) yield return ex.Appointment;

          foreach(var app1 in app.Recurrence.occurrencesCache.Values)yield return app1;
				}
		}
	}		

	/// <summary>
	/// Start is inclusive and stop exclusive: an appointment from 9:00 to 10:00 matches 9:00 but
	/// not 10:00.
	/// </summary>
	public Appointment FindFirst(DateTime dateTime)
	{
		foreach(var app in this.AllCreated)
			if(app.dateStart <= dateTime && dateTime < app.dateStop) return app;
		return null;
	}

	public IEnumerable<Appointment> Find(DateTime dateTime)
	{
		foreach(var app in this.AllCreated)
			if(app.dateStart <= dateTime && dateTime < app.dateStop) yield return app;
	}

	public IEnumerable<Appointment> Selected
	{
		get
		{
			foreach(var app in this.AllCreated)
				if(app.Selected) yield return app;
		}
	}

	public int SelectedCount
	{
		get
		{
			int count = 0;

			foreach(var app in this.AllCreated)
				if(app.Selected) count++;
			return count;
		}
	}

	public Appointment FirstSelected
	{
		get
		{
			foreach(var app in this.AllCreated)
				if(app.Selected) return app;
			return null;
		}
	}

	/// <summary>
	/// Scans the whole sequence, keeping the last match.
	/// </summary>
	public Appointment LastSelected
	{
		get
		{
			Appointment lastApp = null;

			foreach(var app in this.AllCreated)
				if(app.Selected) lastApp = app;
			return lastApp;
		}
	}

	public void SelectAll()
	{
		foreach(var app in this.AllCreated)
			app.Selected = true;
	}

	public void UnselectAll()
	{
		foreach(var app in this.AllCreated)
			app.Selected = false;
	}
}
}
