/*
 * Holds a read-only time span from Start to End, tagged with an integer resource index, stored
 * without validation.
 */
using System;

namespace PrivoTra.Calendars
{
struct Period
{
	public readonly DateTime Start;
	public readonly DateTime End;
	public readonly int ResourceIndex;
    
	public Period(DateTime start, DateTime end, int resourceIndex)
	{
		Start = start;
		End = end;
		ResourceIndex = resourceIndex;
	}
}
}
