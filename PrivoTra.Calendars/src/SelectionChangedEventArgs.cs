using System;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Data of the SelectionChangedEventHandler delegate: the selection is read from the
	/// calendar itself.
	/// </summary>
	public class SelectionChangedEventArgs : EventArgs
	{
	}
}
