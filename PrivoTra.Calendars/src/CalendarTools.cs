using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Date, time and drawing helpers shared by the calendars.
	/// </summary>
	internal static class CalendarTools
	{
		public static readonly TimeSpan OneDay = TimeSpan.FromDays(1);

		public static void FillRectangle(Graphics g, Rectangle rt, Color color1, Color color2, bool vertical)
		{
			Tools.FillRectangle(g, rt, color1, color2, vertical);
		}

		/// <summary>
		/// Sets the string format's horizontal and vertical alignment from a content alignment.
		/// </summary>
		public static void SetAlignment(StringFormat sf, ContentAlignment align)
		{
			int a = (int)align;
			// ContentAlignment uses 4 bits per row: top 0x00F, middle 0x0F0, bottom 0xF00; in each
			// row 1 is left, 2 centre, 4 right.
			int col = (a & 0x111) != 0 ? 1 : (a & 0x222) != 0 ? 2 : 4;
			sf.Alignment = col == 1 ? StringAlignment.Near : col == 2 ? StringAlignment.Center : StringAlignment.Far;
			sf.LineAlignment = a < 0x10 ? StringAlignment.Near : a < 0x100 ? StringAlignment.Center : StringAlignment.Far;
		}

		/// <summary>
		/// The first day (at midnight) of the week holding date, weeks starting on firstDay.
		/// </summary>
		public static DateTime GetFirstDate(this DateTime date, DayOfWeek firstDay)
		{
			int diff = ((int)date.DayOfWeek - (int)firstDay + 7) % 7;
			return date.Date.AddDays(-diff);
		}

		public static DaysOfWeek ToDaysOfWeek(this DayOfWeek day)
		{
			return (DaysOfWeek)(1 << (int)day);
		}

		public static TimeSpan Mul(this TimeSpan ts, int count)
		{
			return TimeSpan.FromTicks(ts.Ticks * count);
		}

		/// <summary>
		/// How many times b fits in a; exact keeps the fraction, otherwise it is cut off.
		/// </summary>
		public static double Div(TimeSpan a, TimeSpan b, bool exact)
		{
			double res = (double)a.Ticks / b.Ticks;
			return exact ? res : Math.Floor(res);
		}

		public static void DrawBorder3D(Graphics g, Rectangle rt)
		{
			ControlPaint.DrawBorder3D(g, rt, Border3DStyle.RaisedInner);
		}

		public static string GetAMPM(bool am)
		{
			DateTimeFormatInfo fi = CultureInfo.CurrentCulture.DateTimeFormat;
			string s = am ? fi.AMDesignator : fi.PMDesignator;
			if (string.IsNullOrEmpty(s)) s = am ? "AM" : "PM";
			return s;
		}

		/// <summary>
		/// Reads a time of day or a span such as "8:30", "1.02:00" or "8:30 PM".
		/// </summary>
		public static bool TryParse(string s, out TimeSpan ts)
		{
			s = s.Trim();
			if (TimeSpan.TryParse(s, CultureInfo.CurrentCulture, out ts))
				return true;
			DateTime dt;
			if (s.Length > 0 && DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out dt) && dt.Date == DateTime.MinValue.Date)
			{
				ts = dt.TimeOfDay;
				return true;
			}
			ts = TimeSpan.Zero;
			return false;
		}

		public static MessageBoxOptions CalcMsgOptions(Control control)
		{
			if (control != null && control.RightToLeft == RightToLeft.Yes)
				return MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
			return 0;
		}

		public static int ToSec(DateTime from, DateTime to)
		{
			return ToSec(to - from);
		}

		public static int ToSec(TimeSpan ts)
		{
			return (int)ts.TotalSeconds;
		}

		public static int ToDays(DateTime from, DateTime to)
		{
			return ToDays(to - from);
		}

		public static int ToDays(TimeSpan ts)
		{
			return (int)ts.TotalDays;
		}

		static ImageList defaultImages;

		/// <summary>
		/// The standard appointment icons, in the order of Icons.
		/// </summary>
		public static ImageList DefaultImages
		{
			get
			{
				if (defaultImages == null)
				{
					ImageList list = new ImageList();
					list.ColorDepth = ColorDepth.Depth32Bit;
					list.ImageSize = new Size(16, 16);
					list.Images.Add(Properties.Resources.Occurrence);
					list.Images.Add(Properties.Resources.Exception);
					list.Images.Add(Properties.Resources.HighImportant);
					list.Images.Add(Properties.Resources.LowImportant);
					list.Images.Add(Properties.Resources.Private);
					list.Images.Add(Properties.Resources.Remainder);
					defaultImages = list;
				}
				return defaultImages;
			}
		}

		/// <summary>
		/// A darker shade of the colour.
		/// </summary>
		public static Color Dark(this Color color)
		{
			return ControlPaint.Dark(color, 0f);
		}

		/// <summary>
		/// A scroll bar is enabled only when asked and when its range is wider than a page.
		/// </summary>
		public static void CheckScroll(ScrollBar scroll, bool enabled)
		{
			scroll.Enabled = enabled && scroll.Maximum - scroll.Minimum + 1 > scroll.LargeChange;
		}

		/// <summary>
		/// True when the thumb stands within a seventh of either end of the scroll bar's range: the
		/// calendars then recentre their window of scroll positions.
		/// </summary>
		public static bool IsNearEnd(ScrollBar scroll)
		{
			int pos = scroll.Value - scroll.Minimum;
			int range = scroll.Maximum - scroll.Minimum;
			return pos <= range / 7 || pos + scroll.LargeChange >= range - range / 7;
		}

		/// <summary>
		/// Throws when either end of a range of dates to show is not set.
		/// </summary>
		public static void CheckDateRange(DateTime dateFrom, DateTime dateTo)
		{
			if (dateFrom == DateTime.MinValue)
				throw new ArgumentUnexpectedValueException("dateFrom");
			if (dateTo == DateTime.MinValue)
				throw new ArgumentUnexpectedValueException("dateTo");
		}

		public static GraphicsPath RoundedRectangle(int x, int y, int width, int height, int radius)
		{
			int d = radius * 2;
			GraphicsPath path = new GraphicsPath();
			path.AddArc(x, y, d, d, 180, 90);
			path.AddArc(x + width - d, y, d, d, 270, 90);
			path.AddArc(x + width - d, y + height - d, d, d, 0, 90);
			path.AddArc(x, y + height - d, d, d, 90, 90);
			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// The time span of one cell at the given resolution.
		/// </summary>
		public static TimeSpan CalcMinsResolution(HoursResolutions hr)
		{
			switch (hr)
			{
				case HoursResolutions.TwoWeeks: return TimeSpan.FromDays(14);
				case HoursResolutions.Week: return TimeSpan.FromDays(7);
				case HoursResolutions.OneDay: return OneDay;
				case HoursResolutions.Twelve: return TimeSpan.FromHours(12);
				case HoursResolutions.Six: return TimeSpan.FromHours(6);
				case HoursResolutions.Four: return TimeSpan.FromHours(4);
				case HoursResolutions.Three: return TimeSpan.FromHours(3);
				case HoursResolutions.Two: return TimeSpan.FromHours(2);
				case HoursResolutions.One: return TimeSpan.FromHours(1);
				case HoursResolutions.Half: return TimeSpan.FromMinutes(30);
				case HoursResolutions.TwentyMinutes: return TimeSpan.FromMinutes(20);
				case HoursResolutions.Quart: return TimeSpan.FromMinutes(15);
				case HoursResolutions.TenMinutes: return TimeSpan.FromMinutes(10);
				case HoursResolutions.SixMinutes: return TimeSpan.FromMinutes(6);
				case HoursResolutions.FiveMinutes: return TimeSpan.FromMinutes(5);
				case HoursResolutions.Minute: return TimeSpan.FromMinutes(1);
				case HoursResolutions.QuarterMinute: return TimeSpan.FromSeconds(15);
				case HoursResolutions.Second: return TimeSpan.FromSeconds(1);
			}
			throw new ArgumentOutOfRangeException(nameof(hr));
		}
	}
}
