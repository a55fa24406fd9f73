namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies a database action proposed for an appointment.
	/// </summary>
	public enum ProposalDbAction
	{
		/// <summary>
		/// No database action.
		/// </summary>
		None = 0,
		/// <summary>
		/// Adding a new record.
		/// </summary>
		AddNew = 1,
		/// <summary>
		/// Updating an existing record.
		/// </summary>
		Update = 2,
		/// <summary>
		/// Deleting an existing record.
		/// </summary>
		Delete = 3
	}
}
