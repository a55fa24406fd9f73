using System;
using System.ComponentModel;
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Calendar behavior options used in ComboCalendar.BehaviorOptions property. Values can be combined.
	/// </summary>
	[Flags]
	[TypeConverter(typeof(FlagsConverter))]
	public enum BehaviorOptions
	{
		/// <summary>
		/// Determines whether adding new appointments to a calendar should be possible.
		/// </summary>
		[Description("Determines whether adding new appointments to a calendar should be possible.")]
		AllowAddNew = 1,
		/// <summary>
		/// Determines whether deleting appointment objects selected on a calendar is possible.
		/// </summary>
		[Description("Determines whether deleting appointment objects selected on a calendar is possible.")]
		AllowDelete = 2,
		/// <summary>
		/// Value of 'true' enables editing an appointment text in a control
		/// </summary>
		[Description("Value of 'true' enables editing an appointment text in a control")]
		AllowTextEdit = 4,
		/// <summary>
		/// Allows to overlay appointments during Drag&Drop.
		/// </summary>
		[Description("Allows to overlay appointments during Drag&Drop.")]
		AllowOverlaps = 8,
		/// <summary>
		/// Setting this flag allows to change appointment start time in a Appointment.Start property.
		/// Change is performed after dragging left or upper side of an appointment.
		/// </summary>
		[Description("Setting this flag allows to change appointment start time in a Appointment.Start property. Change is performed after dragging left or upper side of an appointment.")]
		AllowStartChange = 16,
		/// <summary>
		/// Setting this flag allows to change appointment end time in a Appointment.End property. 
		/// Change is performed after dragging right or bottom side of an appointment.
		/// </summary>
		[Description("Setting this flag allows to change appointment end time in a Appointment.End property.  Change is performed after dragging right or bottom side of an appointment.")]
		AllowEndChange = 32,
		/// <summary>
		/// Setting this flag allows to move a whole appointment in time and between resources.
		/// Change is performed by dragging an appointment rectangle.
		/// </summary>
		[Description("Setting this flag allows to move a whole appointment in time and between resources. Change is performed by dragging an appointment rectangle.")]
		AllowAppointmentDrag = 64,
		/// <summary>
		/// Setting this flag disables dragging appointment between resources. 
		/// A flag works only when an AllowAppointmentDrag flag is set.
		/// </summary>
		[Description("Setting this flag disables dragging appointment between resources. A flag works only when an AllowAppointmentDrag flag is set.")]
		DenyResourceChange = 128,
		/// <summary>
		/// Determines whether the week navigation buttons are visible at side of the horizontal scrollbar.
		/// </summary>
		[Description("Determines whether the week navigation buttons are visible at side of the horizontal scrollbar.")]
		ShowWeekButtons = 256,
		/// <summary>
		/// Determines the progress bar of appointment is drawing proportional to the visible 
		/// part of appointment box, if one is partially located outside visible part of the scheduler.
		/// </summary>
		[Description("Determines the progress bar of appointment is drawing proportional to the visible part of appointment box, if one is partially located outside visible part of the scheduler.")]
		ProgressProportionalToVisiblePart = 512,
		/// <summary>
		/// Controls behavior of more appointments buttons. 
		/// </summary>
		[Description("Controls behavior of more appointments buttons. ")]
		MoreAppointmentsSwitchToDayView = 1024,
		/// <summary>
		/// Means that all other calendar behavior flags are disabled.
		/// </summary>
		[Description("Means that all other calendar behavior flags are disabled.")]
		None = 0x00000000,
		/// <summary>
		/// Contains default settings of a calendar behavior flag initializing a RootCalendar.BehaviorsOptions property.
		/// </summary>
		[Description("Contains default settings of a calendar behavior flag initializing a RootCalendar.BehaviorsOptions property.")]
		Default = AllowAddNew | AllowDelete | AllowTextEdit | AllowOverlaps | AllowStartChange | AllowEndChange | AllowAppointmentDrag | ShowWeekButtons | ProgressProportionalToVisiblePart | MoreAppointmentsSwitchToDayView
	}
}
