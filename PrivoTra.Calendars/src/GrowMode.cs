namespace PrivoTra.Calendars
{
	/// <summary>
	/// How a linked appointment touching a resized one is changed.
	/// </summary>
	public enum GrowMode
	{
		ChangeLinkTime,
		ProjectWithSpace,
		ProjectWithSpaceIncreasable
	}
}
