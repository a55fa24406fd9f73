using System;
using System.ComponentModel;
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies a visible buttons on a toolbar
	/// </summary>
	[Flags]
	[TypeConverter(typeof(FlagsConverter))]
	public enum VisibleButtons
	{
		/// <summary>
		/// No button.
		/// </summary>
		[Description("No button.")]
		None = 0,
		/// <summary>
		/// Go to This Day
		/// </summary>
		[Description("Go to This Day")]
		Today = 1,
		/// <summary>
		/// Calendar type (daily, workweek, weekly, monthly) selection buttons.
		/// </summary>
		[Description("Calendar type (daily, workweek, weekly, monthly) selection buttons.")]
		ChooseView = 2,
		/// <summary>
		/// Deleting selected appointments.
		/// </summary>
		[Description("Deleting selected appointments.")]
		Delete = 4,
		/// <summary>
		/// Adding a new appointment to a new calendar.
		/// </summary>
		[Description("Adding a new appointment to a new calendar.")]
		AddNew = 8,
		/// <summary>
		/// A possibility to break an appointment into two parts located in different resources.
		/// </summary>
		[Description("A possibility to break an appointment into two parts located in different resources.")]
		Split = 16,
		/// <summary>
		/// Saving selected appointments to a standard organizer program (assigned to ICS extension).
		/// </summary>
		[Description("Saving selected appointments to a standard organizer program (assigned to ICS extension).")]
		Organizer = 32,
		/// <summary>
		///  Allows to change a recurrence pattern assigned to an object. If they are not CustomRecurrences, only a button allowing to open a RecurrenceForm is available.
		/// </summary>
		[Description("Allows to change a recurrence pattern assigned to an object. If they are not CustomRecurrences, only a button allowing to open a RecurrenceForm is available.")]
		Recurrence = 64,
		/// <summary>
		/// Allows to change a recurrence pattern assigned to an object. Displayed values and handling an appropriate button on a toolbar is done using a ComboCalendar.CustomRecurrence event and allows to define a list of standard settings. It is required to simultaneously set Recurrence.
		/// </summary>
		[Description("Allows to change a recurrence pattern assigned to an object. Displayed values and handling an appropriate button on a toolbar is done using a ComboCalendar.CustomRecurrence event and allows to define a list of standard settings. It is required to simultaneously set Recurrence.")]
		CustomRecurrences = 128,
		/// <summary>
		/// When a ChooseView setting is enabled, it allows to choose a type of a calendar from a menu displayed after pressing a button on a toolbar.
		/// </summary>
		[Description("When a ChooseView setting is enabled, it allows to choose a type of a calendar from a menu displayed after pressing a button on a toolbar.")]
		DropDownView = 256,
		/// <summary>
		/// Allows for turning on and off a private state by changing a Appointment.Private property. 
		/// </summary>
		[Description("Allows for turning on and off a private state by changing a Appointment.Private property.")]
		Private = 512,
		/// <summary>
		/// Allows for turning on and off a high importance state by changing a Appointment.Importance property.
		/// </summary>
		[Description("Allows for turning on and off a high importance state by changing a Appointment.Importance property.")]
		HighImportance = 1024,
		/// <summary>
		/// Allows for turning on and off a low importance state by changing a Appointment.Importance property.
		/// </summary>
		[Description("Allows for turning on and off a low importance state by changing a Appointment.Importance property.")]
		LowImportance = 1024, // the same numeric value in a enum (hack)
		/// <summary>
		/// Allows to change a value of an appointment object by changing a Appointment.BusyColor property. Available colors and their names available after pressing an appropriate button can be set using a ComboCalendar.BusyStates collection.
		/// </summary>
		[Description("Allows to change a value of an appointment object by changing a Appointment.BusyColor property. Available colors and their names available after pressing an appropriate button can be set using a ComboCalendar.BusyStates collection.")]
		Busy = 2048,
		/// <summary>
		/// Allows to change a category of an appointment object by changing a Appointment.BackColor property. Available colors and their names available after pressing an appropriate button can be set using a ComboCalendar.Categories collection.
		/// </summary>
		[Description("Allows to change a category of an appointment object by changing a Appointment.BackColor property. Available colors and their names available after pressing an appropriate button can be set using a ComboCalendar.Categories collection.")]
		Category = 4096,
		/// <summary>
		/// All buttons.
		/// </summary>
		[Description("All buttons.")]
		All = Today | ChooseView | Delete | AddNew | Split | Organizer | Recurrence | CustomRecurrences | DropDownView
			| Private | HighImportance | Busy | Category
	}
}
