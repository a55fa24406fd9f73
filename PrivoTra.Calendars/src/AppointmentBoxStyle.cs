using System.Runtime.InteropServices;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies a display appearance for appointments in a calendars
	/// </summary>
	[ComVisibleAttribute(true)]
	public enum AppointmentBoxStyle
	{
		/// <summary>
		/// Means that an appointment is drawn as a box containing text - full box area is visible for mouse operations.
		/// </summary>
		BoxWithText,
		/// <summary>
		/// Means that an appointment box has decreased width to increase box visibility and space wasting in calendar.
		/// </summary>
		ThinnerBoxWithText,
		/// <summary>
		/// Means that an appointment box height is decreased to two lines.
		/// </summary>
		SmallBoxWithText,
		/// <summary>
		/// Means that full box area is visible for mouse operations, although text is standard height, only one first line is visible.
		/// </summary>
		SmallBox
	}
}
