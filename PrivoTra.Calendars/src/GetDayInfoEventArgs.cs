using System;
using System.Collections.Generic;
using System.Drawing;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Represents the method that handles a GetDayInfo event.
	/// </summary>
	public delegate void GetDayInfoEventHandler(object sender, GetDayInfoEventArgs e);

	/// <summary>
	/// Work hours and colours of one day, seeded from the calendar's settings; a handler can
	/// change them before the day is painted.
	/// </summary>
	public class GetDayInfoEventArgs : EventArgs
	{
		internal readonly BaseCalendar cal;
		private readonly DateTime date;
		private bool freeDay;
		private bool individualWorkColor;
		private Color workHourColor;
		private Color workHourColorSecond;
		private Color freeHourColor;
		private TimeSpan workHourBegin;
		private TimeSpan workHourEnd;
		internal ResourceInfo[] resourcesInfo;
		internal Queue<ColumnInfo> columnsInfo;

		public GetDayInfoEventArgs(BaseCalendar cal, DateTime date)
			: this(cal, date, Color.Empty)
		{
		}

		/// <summary>
		/// A non-empty workColor replaces the calendar's work colour and marks the day as
		/// individually coloured.
		/// </summary>
		public GetDayInfoEventArgs(BaseCalendar cal, DateTime date, Color workColor)
		{
			this.cal = cal;
			this.date = date;
			this.freeDay = ((int)cal.FreeDay & (int)CalendarTools.ToDaysOfWeek(date.DayOfWeek)) != 0;
			this.workHourColor = cal.WorkHourColor;
			this.workHourColorSecond = cal.WorkHourColorSecond;
			if (!workColor.IsEmpty)
			{
				this.workHourColor = this.workHourColorSecond = workColor;
				this.individualWorkColor = true;
			}
			this.freeHourColor = cal.FreeHourColor;
			this.workHourBegin = cal.WorkHourBegin;
			this.workHourEnd = cal.WorkHourEnd;
		}

		public DateTime Date
		{
			get { return date; }
		}

		public bool FreeDay
		{
			get { return freeDay; }
			set { freeDay = value; }
		}

		/// <summary>
		/// True when the day has its own work colour; setting a work colour sets it.
		/// </summary>
		public bool IndividualWorkColor
		{
			get { return individualWorkColor; }
			set { individualWorkColor = value; }
		}

		public Color WorkHourColor
		{
			get { return workHourColor; }
			set { workHourColor = value; individualWorkColor = true; }
		}

		public Color WorkHourColorSecond
		{
			get { return workHourColorSecond; }
			set { workHourColorSecond = value; individualWorkColor = true; }
		}

		public Color FreeHourColor
		{
			get { return freeHourColor; }
			set { freeHourColor = value; }
		}

		public TimeSpan WorkHourBegin
		{
			get { return workHourBegin; }
			set { workHourBegin = cal.round(value, false); }
		}

		public TimeSpan WorkHourEnd
		{
			get { return workHourEnd; }
			set { workHourEnd = cal.round(value, false); }
		}

		/// <summary>
		/// Work hours and colours of one resource on this day, created on first use.
		/// </summary>
		public ResourceInfo GetResourceInfo(int resourceIndex)
		{
			if (resourcesInfo == null) resourcesInfo = new ResourceInfo[Math.Max(cal.Resources.Count, 1)];
			if (resourcesInfo[resourceIndex] == null) resourcesInfo[resourceIndex] = new ResourceInfo(this);
			return resourcesInfo[resourceIndex];
		}

		/// <summary>
		/// Marks a single instant; GetColor widens it to one cell.
		/// </summary>
		public void AddTimeInfo(TimeSpan time, Color color)
		{
			if (columnsInfo == null) columnsInfo = new Queue<ColumnInfo>();
			columnsInfo.Enqueue(new ColumnInfo(time, time, color));
		}

		public void AddIntervalInfo(TimeSpan start, TimeSpan end, Color color)
		{
			if (columnsInfo == null) columnsInfo = new Queue<ColumnInfo>();
			columnsInfo.Enqueue(new ColumnInfo(start, end, color));
		}

		/// <summary>
		/// The colour of the first mark covering ts (point marks cover one cell), or Color.Empty.
		/// </summary>
		internal Color GetColor(TimeSpan ts, TimeSpan cell)
		{
			if (columnsInfo != null)
				foreach (ColumnInfo ci in columnsInfo)
					if (ci.from <= ts && ((ci.from == ci.to) ? (ts < ci.to + cell) : (ts < ci.to)))
						return ci.color;
			return Color.Empty;
		}

		internal struct ColumnInfo
		{
			public readonly TimeSpan from;
			public readonly TimeSpan to;
			public readonly Color color;

			public ColumnInfo(TimeSpan from, TimeSpan to, Color color)
			{
				this.from = from;
				this.to = to;
				this.color = color;
			}
		}
	}
}
