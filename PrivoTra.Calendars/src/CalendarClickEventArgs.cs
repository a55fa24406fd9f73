/*
 * Mouse event arguments for calendar clicks. Each copies the button, click count, position and
 * wheel delta from the original MouseEventArgs and adds the control that raised it. The subclasses
 * then record what was hit: an appointment, a resource index with an optional column, or a date
 * and time with an all-day flag and a resource index.
 */
using System.Windows.Forms;
using System;

namespace PrivoTra.Calendars
{
	public abstract class CalendarClickEventArgs : MouseEventArgs
	{
		readonly Control sender;
		
		protected CalendarClickEventArgs(Control sender, MouseEventArgs me)
			:base(me.Button, me.Clicks, me.X, me.Y, me.Delta)
		{
			this.sender = sender;
		}
		
		public Control Sender { get { return sender; } }
	}
	
	
	public class AppointmentClickEventArgs : CalendarClickEventArgs
	{
		readonly Appointment ap;
		
		public AppointmentClickEventArgs(Appointment appointment, Control sender, MouseEventArgs me)
		:base(sender, me)
		{
			ap = appointment;
		}
		
		public Appointment Appointment { get { return ap;} }
	}
	
	
	public class ResourceClickEventArgs : CalendarClickEventArgs
	{
		readonly int resourceIndex;
		readonly ResourceColumn column;
		
		/// <summary>
		/// With this constructor Column stays null.
		/// </summary>
		public ResourceClickEventArgs(int resourceIndex, Control sender, MouseEventArgs me)
			:base(sender, me)
		{
			this.resourceIndex = resourceIndex;
		}
		
		public ResourceClickEventArgs(int resourceIndex, ResourceColumn column, Control sender, MouseEventArgs me)
			:base(sender, me)
		{
			this.resourceIndex = resourceIndex;
			this.column = column;
		}
		
		public ResourceColumn Column {get {return column;}}
		
		public int ResourceIndex { get { return resourceIndex; } }
	}
	
	
	public class DateTimeClickEventArgs : CalendarClickEventArgs
	{
		readonly DateTime dt;
		readonly int resourceIndex;
		readonly bool allDay;
		
		public DateTimeClickEventArgs(DateTime dt, bool allDay, int resourceIndex, Control sender, MouseEventArgs me)
			:base(sender, me)
		{
			this.dt = dt;
			this.allDay = allDay;
			this.resourceIndex = resourceIndex;
		}
		
		public int ResourceIndex { get { return resourceIndex; } }
		public DateTime DateTime { get { return dt; } }
		public bool AllDayEvent { get { return allDay; } }
	}
}
