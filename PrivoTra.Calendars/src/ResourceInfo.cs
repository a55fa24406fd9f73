/*
 * Holds per-resource work-hour bounds, colors and colored time marks, seeded from a
 * GetDayInfoEventArgs. AddTimeInfo and AddIntervalInfo queue ColumnInfo marks. GetColor scans
 * these marks in the order they were added and returns the first matching color, or Color.Empty if
 * none matches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PrivoTra.Calendars
{
    public class ResourceInfo
    {
        private TimeSpan workHourBegin;
        private TimeSpan workHourEnd;
        private Color workHourColor;
        private Color freeHourColor;
        private readonly BaseCalendar cal;
        internal Queue<GetDayInfoEventArgs.ColumnInfo> columnsInfo;

        public ResourceInfo(GetDayInfoEventArgs args)
        {
            this.cal = args.cal;
            this.workHourBegin = args.WorkHourBegin;
            this.workHourEnd = args.WorkHourEnd;
            this.workHourColor = args.WorkHourColor;
            this.freeHourColor = args.FreeHourColor;
        }
        public TimeSpan WorkHourBegin
        {
            get { return workHourBegin; }
            // Values assigned here are rounded through the calendar's round. The constructor
            // copies the values from args unrounded.
            set { workHourBegin = cal.round(value, false); }
        }
        public TimeSpan WorkHourEnd
        {
            get { return workHourEnd; }
            set { workHourEnd = cal.round(value, false); }
        }
        public Color WorkHourColor
        {
            get { return workHourColor; }
            set { workHourColor = value; }
        }
        public Color FreeHourColor
        {
            get { return freeHourColor; }
            set { freeHourColor = value; }
        }
        public void AddTimeInfo(TimeSpan time, Color color)
        {
            // The queue is created on first use. A resource with no marks keeps it null, and
            // GetColor then goes straight to Color.Empty.
            if (columnsInfo == null) columnsInfo = new Queue<GetDayInfoEventArgs.ColumnInfo>();
            // A point mark is stored with from equal to to.
            columnsInfo.Enqueue(new GetDayInfoEventArgs.ColumnInfo(time, time, color));
        }
        public void AddIntervalInfo(TimeSpan start, TimeSpan end, Color color)
        {
            if (columnsInfo == null) columnsInfo = new Queue<GetDayInfoEventArgs.ColumnInfo>();
            columnsInfo.Enqueue(new GetDayInfoEventArgs.ColumnInfo(start, end, color));
        }
        internal Color GetColor(TimeSpan ts, TimeSpan cell)
        {
            if (columnsInfo != null)
                foreach (GetDayInfoEventArgs.ColumnInfo ci in columnsInfo)
                {
                    // A point mark covers one cell length from its time. For example, a mark at
                    // 10:00 with a 30-minute cell matches ts from 10:00 up to, but not including,
                    // 10:30. An interval is half-open: 9:00 to 11:00 matches 9:00 but not 11:00.
                    // On overlap, the mark added first wins.
                    if (ci.from <= ts && ((ci.from == ci.to) ? (ts < ci.to + cell) : (ts < ci.to)))
                        return ci.color;
                }
            return Color.Empty;
        }
    }
}
