using System.Runtime.InteropServices;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Defines type of a line showed between splitted appointment objects.
	/// </summary>
	[ComVisibleAttribute(true)]
	public enum ConnectorStyle
	{
		/// <summary>
		/// Series of small dashes.
		/// </summary>
		DashLine,
		/// <summary>
		/// Series of small dots.
		/// </summary>
		DotLine,
		/// <summary>
		/// Arrow indicating a direction of an appointment flow.
		/// </summary>
		Arrow
	}
}
