using System;
using System.Globalization;

namespace PrivoTra.Core
{
	/// <summary>
	/// Provides an extended formatting functions for date-time and numeric values.
	/// </summary>
	public class ExtendedFormatter : IFormatProvider, ICustomFormatter
	{
		private delegate CultureInfo CultureRetriever();
		private readonly CultureRetriever culture;
		private ExtendedFormatter(CultureRetriever culture)
		{
			this.culture = culture;
		}
		/// <summary>
		/// An extended formatter based on <see cref="CultureInfo.CurrentCulture"/>
		/// </summary>
		public static readonly ExtendedFormatter CurrentCulture = new ExtendedFormatter(delegate () { return CultureInfo.CurrentCulture; });
		/// <summary>
		/// An extended formatter based on <see cref="CultureInfo.CurrentUICulture"/>
		/// </summary>
		public static readonly ExtendedFormatter CurrentUICulture = new ExtendedFormatter(delegate () { return CultureInfo.CurrentUICulture; });
		/// <summary>
		/// An extended formatter based on <see cref="CultureInfo.InvariantCulture"/>
		/// </summary>
		public static readonly ExtendedFormatter InvariantCulture = new ExtendedFormatter(delegate () { return CultureInfo.InvariantCulture; });

		/// <summary>
		/// Describes the extended formats that accepted in <see cref="Format"/>.
		/// </summary>
		public const string FormatDescription = "The extended formats allows for date-time values are {0,q}, {0,w}, {0,W}, {o,MR}, {0,d-th}, etc.";
		/// <summary>
		/// Quarters are 1 to 4, with January to March giving 1 and October to December giving 4;
		/// for example, month 7 gives (6 / 3) + 1 = 3.
		/// </summary>
		private static int CalcQuarter(DateTime dt)
		{
			return ((dt.Month - 1) / 3) + 1;
		}
		private int CalcWeekNumber(DateTime dt)
		{
			CultureInfo ci = culture();
			// The week rule and first day of week come from the formatter's own culture, so the
			// same date can give different numbers under different cultures.
			return ci.Calendar.GetWeekOfYear(dt, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);
		}
		/// <summary>
		/// Calculates the week number in term of ISO.
		/// </summary>
		/// <param name="dt">The date-time whose week number was to be calculated.</param>
		/// <returns>The week number of the specified date-time.</returns>
		public static int CalcWeekIsoNumber(DateTime dt)
		{
			DayOfWeek dw = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(dt);
			// Monday to Wednesday are shifted forward three days so that days near a year boundary
			// fall into the week that owns its Thursday.
			if (((int)dw >= (int)DayOfWeek.Monday) && ((int)dw <= (int)DayOfWeek.Wednesday)) dt = dt.AddDays(3);
			return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(dt, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
		}
		private string FormatDate(DateTime dt, string format)
		{
			if ((format != null) && (format.Length > 0)) {
				string s;
				// Only the first character picks the field; the rest of the format is the suffix
				// style handled by CalcTh.
				switch (format[0]) {
					case 'q':
						CalcTh(format, CalcQuarter(dt), out s);
						return s;
					case 'w':
						CalcTh(format, CalcWeekNumber(dt), out s);
						return s;
					case 'W':
						CalcTh(format, CalcWeekIsoNumber(dt), out s);
						return s;
					case 'M':
						if (CalcTh(format, dt.Month, out s))
							return s;
						// An unrecognised suffix for M or d falls through to the standard DateTime
						// format, so "MM" and "dd" still work.
						break;
					case 'd':
						if (CalcTh(format, dt.Day, out s))
							return s;
						break;
				}
			}
			// A null or empty format also ends up here and gives the culture's default date text.
			return dt.ToString(format, culture());
		}
		static private readonly string[] romans = new string[] { "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII" };
		/// <summary>
		/// Only values 1 to 39 are accepted, which covers months, days and weeks; 0 or anything
		/// above 39 throws.
		/// </summary>
		private static string CalcRoman(int n)
		{
			switch (n) {
				case 9: return "IX";
				case 19: return "XIX";
				case 29: return "XXIX";
				case 39: return "XXXIX";
			}
			// The table stops at VIII, so 9, 19, 29 and 39 are handled above; for example, 14 becomes
			// "X" + "IV".
			if ((1 <= n) && (n < 10)) return romans[n];
			else if ((10 <= n) && (n < 20)) return "X" + romans[n - 10];
			else if ((20 <= n) && (n < 30)) return "XX" + romans[n - 20];
			else if ((30 <= n) && (n < 40)) return "XXX" + romans[n - 30];
			else throw new ArgumentUnexpectedValueException();
		}
		private bool CalcTh(string format, int n, out string result)
		{
			format = format.Substring(1);
			switch (format) {
				case "r":
					result = CalcRoman(n).ToLower(culture());
					return true;
				case "R":
					result = CalcRoman(n);
					return true;
			}
			// 1st, 2nd, 3rd
			string th;
			// The suffix only matters for 1 to 31, so 11, 12 and 13 fall to "th"; for example, 22
			// gives "22nd".
			switch (n) {
				case 1:
				case 21:
				case 31:
					th = "st";
					break;
				case 2:
				case 22:
					th = "nd";
					break;
				case 3:
				case 23:
					th = "rd";
					break;
				default:
					th = "th";
					break;
			}
			result = n.ToString(culture());
			switch (format) {
				case "th":
					result += th;
					return true;
				case "-th":
					result += "-" + th;
					return true;
				case "TH":
					result += th.ToUpper(culture());
					return true;
				case "-TH":
					result += "-" + th.ToUpper(culture());
					return true;
			}
			// A return of false tells the caller that the suffix was not recognised; for q, w and
			// W the number is returned without a suffix.
			return false;
		}

		public object GetFormat(Type formatType)
		{
			if (formatType == typeof(ICustomFormatter))
				return this;
			return null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			// DateTime values get the extended formats, while other IFormattable values use the
			// formatter's culture and not formatProvider.
			if (arg is DateTime)
				return FormatDate((DateTime)arg, format);
			else {
				IFormattable fmt = arg as IFormattable;
				if (fmt != null)
					return fmt.ToString(format, culture());
				else if (arg != null)
					return arg.ToString();
				else
					return "";
			}
		}
	}
}
