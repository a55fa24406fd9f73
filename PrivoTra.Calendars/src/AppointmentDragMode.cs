namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies if only single appointment will be dragged or all its concatenated items (ExtendAppointments calls),
	/// can not be dragged in an Appointment.BeforeDrag event.
	/// </summary>
	public enum AppointmentDragMode
	{
		/// <summary>
		/// Means that no appointment object can be dragged in a scheduler.
		/// </summary>
		None = 0,
		/// <summary>
		/// Only appointment can be dragged.
		/// </summary>
		OnlyMe = 1,
		/// <summary>
		/// Only appointment and all its concatenated items (ExtendAppointments calls) can be dragged.
		/// </summary>
		AllItems = 2,
		/// <summary>
		/// Only appointment and all its concatenated items will be dragged, if a user drags a first appointment in a chain. These items before dragged appointment and dragged appointment will not be dragged.
		/// </summary>
		Children = 3,
		/// <summary>
		/// Only appointment and all its concatenated items will be dragged and incremented a value of Appointment.Order property (for example resource number), if a user drags a first appointment in a chain.
		/// </summary>
		ChildrenIncrementOrder = 4,
		/// <summary>
		/// Only appointment and all its concatenated items changes a value of Appointment.Resource property (for example resource number).
		/// </summary>
		OnlyChangeRows = 5
	}
}
