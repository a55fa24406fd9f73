namespace PrivoTra.Calendars
{
	/// <summary>
	/// Shape of the begin or end of an appointment bar in a resource scheduler.
	/// </summary>
	public enum AppTerminator
	{
		Standard,
		Arrow,
		TopArrow,
		BottomArrow,
		Round,
		PinUp,
		PinDown,
		PinUpDown,
		Up,
		Down,
		UpDown,
		TriangleUp,
		TriangleDown,
		TriangleUpDown
	}
}
