namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies appearance of a calendar printout.
	/// </summary>
	public enum PrintingMode
	{
		/// <summary>
		/// Uses all parameters as while ordinary drawing as color, fonts, background, borders.
		/// </summary>
		Standard = 0,
		/// <summary>
		/// Ignores a colors of boxes and background, border frames, and selection marks.
		/// </summary>
		NoBackgrounds = 1
	}
}
