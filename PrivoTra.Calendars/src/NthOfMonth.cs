namespace PrivoTra.Calendars
{
	/// <summary>
	/// Specifies a week in a month
	/// </summary>
	public enum NthOfMonth
	{
		/// <summary>
		/// Means that a <c>RecurrenceForm.Nth</c> property specifies day of a month.
		/// </summary>
		NthDay = 0,
		/// <summary>
		/// Means that a <c>RecurrenceForm.Nth</c> property specifies an inverted day of a month.
		/// </summary>
		LastNthDay = 1,
		/// <summary>
		/// First week in a month
		/// </summary>
		FirstWeek = 2,
		/// <summary>
		/// Second week in a month
		/// </summary>
		SecondWeek = 3,
		/// <summary>
		/// Third week in a month
		/// </summary>
		ThirdWeek = 4,
		/// <summary>
		/// Fourth week in a month
		/// </summary>
		FourthWeek = 5,
		/// <summary>
		/// Last week in a month
		/// </summary>
		LastWeek = 6
	}
}
