/*
 * Expands a recurrence pattern into the dates it occurs on. Get maps a RecurrenceType to one
 * shared instance of a nested subclass, and each subclass's Emit yields candidate dates for that
 * type, often outside the requested range. Where an interval skips periods, Emit anchors its
 * counting to the pattern's start date so the chosen periods don't depend on the caller's start.
 * Generator wraps Emit: it widens and clamps the range, drops dates before the start, stops at the
 * first date past the end and caps the count for occurrence-limited patterns.
 */
using System;
using System.Collections.Generic;

namespace PrivoTra.Calendars
{
    /// <summary>
    /// Subclasses supply only candidate dates through Emit; range filtering and count limits are
    /// applied in Generator.
    /// </summary>
    internal abstract class RecurrenceImpl
    {
        /// <summary>
        /// When limit is false, only start and end filter the dates, and count stays at
        /// int.MaxValue so it never ends the loop in practice. Nothing runs until the result is
        /// enumerated.
        /// </summary>
        public IEnumerable<DateTime> Generator(DateTime start, DateTime end, bool limit, RecurrencePattern pattern)
        {
            // MinValue is skipped because moving it back by a positive number of days would throw.
            // Otherwise dates up to PatternEndTime's whole days before the requested start also
            // pass the filter, e.g. 2 days and a start of 10 March gives 8 March.
            if (start != DateTime.MinValue)
                start = start.AddDays(-pattern.PatternEndTime.Days);

            int count = int.MaxValue;
            DateTime? emitStart = null;
            if (limit)
            {
                // PatternStartDate is the lower bound, so nothing before the pattern's first date
                // is returned.
                if (start < pattern.PatternStartDate)
                    start = pattern.PatternStartDate;

                if (pattern.Range == RecurrenceRange.NumberOfOccurrences)
                {
                    // Counting must begin at the pattern's first occurrence, so emitting starts
                    // there while the caller's start still filters. The counter then also counts
                    // occurrences that fall before the range and are not returned.
                    emitStart = pattern.PatternStartDate;
                    // Example with a daily pattern starting 1 May, Occurrences 5, a caller start
                    // of 3 May and PatternEndTime under a day: 1 and 2 May use up two counts, so
                    // only 3, 4 and 5 May are returned.
                    count = pattern.Occurrences;
                }
                // Only a later caller end is pulled in to PatternEndDate; an earlier one is kept.
                if (pattern.Range == RecurrenceRange.ToDate &&
                    end > pattern.PatternEndDate)
                    end = pattern.PatternEndDate;
            }

            // emitStart is set only for occurrence-counted patterns; otherwise Emit begins at the
            // widened and clamped start.
            foreach (DateTime time in Emit(emitStart ?? start, end, pattern))
            {
                // implementations may emit dates past the end, so the end is checked here
                if (time > end) 
                    break;
                if (time >= start)
                    yield return time;
                // The count drops for every date up to end that Emit yields, returned or not.
                if (--count <= 0)
                    break;
            }
        }

        /// <summary>
        /// Emit keeps all its state in locals, which lets one instance serve every caller; any
        /// other RecurrenceType value throws NotImplementedException.
        /// </summary>
        public static RecurrenceImpl Get(RecurrenceType type)
        {
            switch (type)
            {
                case RecurrenceType.Daily: return RecurrenceImpl.Daily.Instance;
                case RecurrenceType.Weekly: return RecurrenceImpl.Weekly.Instance;
                case RecurrenceType.Monthly: return RecurrenceImpl.Monthly.Instance;
                case RecurrenceType.Yearly: return RecurrenceImpl.Yearly.Instance;
                case RecurrenceType.UserDefined: return RecurrenceImpl.UserDefined.Instance;
                default: throw new NotImplementedException();
            }
        }

        public abstract RecurrenceType Type { get; }
        public abstract IEnumerable<DateTime> Emit(DateTime start, DateTime end, RecurrencePattern pattern);

        class Daily : RecurrenceImpl
        {
            public static RecurrenceImpl Instance = new RecurrenceImpl.Daily();

            public override RecurrenceType Type
            {
                get { return RecurrenceType.Daily; }
            }

            public override IEnumerable<DateTime> Emit(DateTime start, DateTime end, RecurrencePattern pattern)
            {
                int interval = pattern.Interval;
                // With an interval above 1 the counting restarts at PatternStartDate, so every nth
                // day is picked the same way whatever the caller's start; with interval 1 every
                // matching day is emitted anyway. Example: interval 3, all days in the mask,
                // pattern from 1 June gives 1, 4 and 7 June.
                if (interval > 1)
                    start = pattern.PatternStartDate;

                DaysOfWeek daysOfWeekMask = pattern.DaysOfWeekMask;

                int weekCount = 0;
                for (DateTime date = start; date <= end; date = date.AddDays(1))
                {
                    if ((date.DayOfWeek.ToDaysOfWeek() & daysOfWeekMask) == 0)
                        continue;
                    // weekCount counts only mask-matching days, so the first matching day is
                    // emitted and then every interval-th after it.
                    if (weekCount++ % interval != 0)
                        continue;
                    yield return date;
                }
            }
        }

        class Weekly : RecurrenceImpl
        {
            public static RecurrenceImpl Instance = new Weekly();

            public override RecurrenceType Type
            {
                get { return RecurrenceType.Weekly; }
            }

            public override IEnumerable<DateTime> Emit(DateTime start, DateTime end, RecurrencePattern pattern)
            {
                int interval = pattern.Interval;
                DaysOfWeek daysOfWeekMask = pattern.DaysOfWeekMask;
                // With interval 1 every week qualifies, so the days from start to end are simply
                // checked against the mask.
                if (interval == 1)
                {
                    for (DateTime date = start; date <= end; date = date.AddDays(1))
                    {
                        if ((date.DayOfWeek.ToDaysOfWeek() & daysOfWeekMask) == 0)
                            continue;
                        yield return date;
                    }
                }
                else
                {
                    DateTime start0 = pattern.PatternStartDate.GetFirstDate(DayOfWeek.Sunday);
                    DateTime start1 = start.GetFirstDate(DayOfWeek.Sunday);
                    // Weeks are counted in 7-day steps from start0, then rounded down to a
                    // multiple of interval so emission begins on a week the pattern uses. Example:
                    // interval 2 and start1 five weeks after start0 gives w0 = 4.
                    int w0 = (int)(start1 - start0).TotalDays/7;
                    w0 = (w0 / interval)*interval;
                    // This loop has no exit condition; it keeps yielding a week at a time until
                    // the consumer stops enumerating, which Generator does at the first date past
                    // end.
                    for (; ; w0 += interval)
                    {
                        DateTime date = start0.AddDays(7 * w0);
                        for (int d = 0; d < 7; d++)
                        {
                            if ((date.DayOfWeek.ToDaysOfWeek() & daysOfWeekMask) != 0)
                                yield return date;
                            date = date.AddDays(1);
                        }
                        
                    }
                }
            }
        }

        class Monthly : RecurrenceImpl
        {
            public static RecurrenceImpl Instance = new Monthly();

            public override RecurrenceType Type
            {
                get { return RecurrenceType.Monthly; }
            }

            static DateTime FirstDayOfMonth(DateTime date)
            {
                return new DateTime(date.Year, date.Month, 1);
            }

            public override IEnumerable<DateTime> Emit(DateTime start, DateTime end, RecurrencePattern pattern)
            {
                int interval = pattern.Interval;
                int ym0 = pattern.PatternStartDate.Year*12 + pattern.PatternStartDate.Month;
                int ym1 = start.Year*12 + start.Month;
                // Months are numbered as year*12+month, and the offset from the pattern's month to
                // the start's month is rounded down to a multiple of interval. Example: pattern in
                // March, start in August, interval 3 gives 5, rounded to 3, so stepping begins on
                // 1 June.
                int ym = ((ym1 - ym0)/interval)*interval;

                DaysOfWeek daysOfWeekMask = pattern.DaysOfWeekMask;

                start = FirstDayOfMonth(pattern.PatternStartDate).AddMonths(ym);
                
                // MaxValue is left alone because AddMonths(1) on its month would go past the
                // largest DateTime and throw; otherwise end becomes the first day of the next
                // month, so the dt < end loop still visits end's month.
                if (end < DateTime.MaxValue)
                    end = FirstDayOfMonth(end).AddMonths(1);
                var dt = start;
                while (dt < end)
                {
                    int wom = 0;
                    DateTime w;
                    switch (pattern.NthOfMonth)
                    {
                        case NthOfMonth.NthDay:
                            w = dt.AddDays(pattern.DayOfMonth - 1); // might be month + 1 if day = 31
                            // Example: DayOfMonth 31 in February 2023 lands on 3 March, so it
                            // falls back to 28 February.
                            if (w.Month != dt.Month)
                                w = dt.AddMonths(1).AddDays(-1); // set to  month's last day
                            yield return w;
                            break;
                        case NthOfMonth.LastNthDay:
                            // DayOfMonth counts back from the month's end: 1 gives the last day, 2
                            // the day before it.
                            w = dt.AddMonths(1).AddDays(-pattern.DayOfMonth);
                            if (w < dt)
                                w = dt; // if the day is out of range, coerse it to the first day
                            yield return w;
                            break;
                        // These cases only set wom; the wom-th mask-matching day of the month is
                        // found after the switch.
                        case NthOfMonth.FirstWeek: wom = 1; break;
                        case NthOfMonth.SecondWeek: wom = 2; break;
                        case NthOfMonth.ThirdWeek: wom = 3; break;
                        case NthOfMonth.FourthWeek: wom = 4; break;
                        case NthOfMonth.LastWeek:
                            // Walks back from the month's last day to the latest day in the mask;
                            // an empty mask yields nothing for that month.
                            for (w = dt.AddMonths(1).AddDays(-1);
                                 w.Month == dt.Month;
                                 w = w.AddDays(-1))
                            {
                                if ((w.DayOfWeek.ToDaysOfWeek() & daysOfWeekMask) == 0)
                                    continue;
                                yield return w;
                                break;
                            }
                            break;
                    }

                    // for FirstWeek, SecondWeek, ThirdWeek, FourthWeek
                    if (wom > 0)
                    {
                        // A month with fewer than wom matching days yields nothing.
                        for (w = dt; w.Month == dt.Month; w = w.AddDays(1))
                        {
                            if ((w.DayOfWeek.ToDaysOfWeek() & daysOfWeekMask) == 0)
                                continue;
                            if (--wom == 0)
                            {
                                yield return w;
                                break;
                            }
                        }
                    }

                    // dt stays on day 1 of a month, so AddMonths never has to clamp the day.
                    dt = dt.AddMonths(interval);
                }
            }

        }

        class Yearly : RecurrenceImpl
        {
            public static RecurrenceImpl Instance = new Yearly();

            public override RecurrenceType Type
            {
                get { return RecurrenceType.Yearly; }
            }

            public override IEnumerable<DateTime> Emit(DateTime start, DateTime end, RecurrencePattern pattern)
            {
                int interval = pattern.Interval;
                int y0 = start.Year - pattern.PatternStartDate.Year;
                // Rounding the year offset down to a multiple of interval keeps stepping on the
                // pattern's years, e.g. pattern year 2020, start in 2025 and interval 2 give 4, so
                // stepping begins in 2024.
                y0 = (y0 / interval) * interval;

                DaysOfWeek daysOfWeekMask = pattern.DaysOfWeekMask;
                // lastYear is exclusive, so end's own year is included; dates in it after end, or
                // in the first year before start, are left for Generator to filter.
                for (int year = pattern.PatternStartDate.Year + y0, lastYear = end.Year + 1; 
                    year < lastYear; year += interval)
                {
                    // Only MonthOfYear is examined in each year; the branches below match the
                    // monthly ones with dt fixed to that month.
                    var dt = new DateTime(year, pattern.MonthOfYear, 1);

                    int wom = 0;
                    DateTime w;
                    switch (pattern.NthOfMonth)
                    {
                        case NthOfMonth.NthDay:
                            w = dt.AddDays(pattern.DayOfMonth - 1); // might be month + 1 if day = 31
                            if (w.Month != pattern.MonthOfYear)
                                w = dt.AddMonths(1).AddDays(-1); // set to  month's last day
                            yield return w;
                            break;
                        case NthOfMonth.LastNthDay:
                            w = dt.AddMonths(1).AddDays(-pattern.DayOfMonth);
                            if (w < dt)
                                w = dt; // if the day is out of range, coerse it to the first day
                            yield return w;
                            break;
                        case NthOfMonth.FirstWeek: wom = 1; break;
                        case NthOfMonth.SecondWeek: wom = 2; break;
                        case NthOfMonth.ThirdWeek: wom = 3; break;
                        case NthOfMonth.FourthWeek: wom = 4; break;
                        case NthOfMonth.LastWeek:
                            for (w = dt.AddMonths(1).AddDays(-1);
                                 w.Month == dt.Month;
                                 w = w.AddDays(-1))
                            {
                                if ((w.DayOfWeek.ToDaysOfWeek() & daysOfWeekMask) == 0)
                                    continue;
                                yield return w;
                                break;
                            }
                            break;
                    }

                    // for FirstWeek, SecondWeek, ThirdWeek, FourthWeek
                    if (wom > 0)
                    {
                        for (w = dt; w.Month == dt.Month; w = w.AddDays(1))
                        {
                            if ((w.DayOfWeek.ToDaysOfWeek() & daysOfWeekMask) == 0)
                                continue;
                            if (--wom == 0)
                            {
                                yield return w;
                                break;
                            }
                        }
                    }
                }
            }
        }

        class UserDefined : RecurrenceImpl
        {
            public static RecurrenceImpl Instance = new UserDefined();

            public override RecurrenceType Type
            {
                get { return RecurrenceType.UserDefined; }
            }

            /// <summary>
            /// Start and end are ignored; the date part of each non-deleted exception's appointment
            /// start is yielded in the order of pattern.Exceptions. Generator stops at the first of
            /// these dates after end, so later entries in the list are not reached.
            /// </summary>
            public override IEnumerable<DateTime> Emit(DateTime start, DateTime end, RecurrencePattern pattern)
            {
                foreach (ExceptionOfRecurrence rex in pattern.Exceptions)
                {
                    if (rex.Deleted)
                        continue;

                    // add the moved appointment's date
                    yield return rex.Appointment.Start.Date;
                }
            }
        }
    }
}
