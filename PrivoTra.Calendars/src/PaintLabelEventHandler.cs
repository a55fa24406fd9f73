using System.Runtime.InteropServices;
namespace PrivoTra.Calendars
{
	/// <summary>
	/// Represents the callback method that will handle a Label.Paint event.
	/// </summary>
	[ComVisibleAttribute(true)]
	public delegate void PaintLabelEventHandler(object sender, PaintLabelEventArgs e);
}
