namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies a method of placing an image icon in a calendar box.
	/// </summary>
	public enum ImageTextAlign
	{
		/// <summary>
		/// Icon next to a top border in an box area.
		/// </summary>
		Top,
		/// <summary>
		/// Icon next to a left border in an box area.
		/// </summary>
		Left,
		/// <summary>
		/// Icon next to a right border in an box area.
		/// </summary>
		Right,
		/// <summary>
		/// Icon next to a bottom border in an box area.
		/// </summary>
		Bottom
	}
}
