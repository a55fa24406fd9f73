namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies a method of displaying a tooltip for an appointment in a calendar.
	/// </summary>
	public enum ToolTipMode
	{
		/// <summary>
		/// No tooltip will be displayed.
		/// </summary>
		Hidden = 0,
		/// <summary>
		/// Tooltip will be displayed in a casual ToolTip window.
		/// </summary>
		Text = 1,
		/// <summary>
		/// Tooltip will be displayed in nice-looking WindowTip, with appearance as in MSN Messenger.
		/// </summary>
		FromToText = 2
	}
}
