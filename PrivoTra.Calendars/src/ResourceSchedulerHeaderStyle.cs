using System.Runtime.InteropServices;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies an appearance of a time header (a first column) in a scheduler.
	/// </summary>
	[ComVisibleAttribute(true)]
	public enum ResourceSchedulerHeaderStyle
	{
		/// <summary>
		/// Numbers of hours and small dashes as short vertical lines are drawn. A height of this control is constant and cannot be changed.
		/// </summary>
		Ruler = 0,
		/// <summary>
		/// A height of this control is corresponding to a RootCalendar.TimeSelectionHeight multiplied by number of lines ResourceScheduler.ResourceHeaderLevels.
		/// </summary>
		Cells = 1,
	}
}
