/*
 * Gives the library typed access to its localized strings and images. Every property asks one
 * shared ResourceManager for its key and passes Culture, so setting Culture switches all later
 * lookups at once. While Culture is null, the manager uses the thread's current UI culture. Only
 * the manager is kept, so each property read performs a new lookup.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PrivoTra.Properties
{
	/// <summary>
	/// Reads the strings and images of Resources.resx.
	/// </summary>
	internal static class Resources
	{
		/// <summary>
		/// Created on first use by the ResourceManager property and then kept for the rest of the
		/// process.
		/// </summary>
		static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// The base name must match the embedded resource name, namespace plus file name. A
				// mismatch only shows up as a MissingManifestResourceException at the first
				// lookup.
				if (resourceMan == null) resourceMan = new ResourceManager("PrivoTra.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		/// <summary>
		/// Null by default. When set, it overrides the UI culture for every string and bitmap
		/// below, and keys missing for that culture fall back to the neutral resources.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Keys starting with Ex hold exception messages. Each string literal must equal its key in
		/// the resx exactly, because a missing key makes GetString return null rather than throw.
		/// </summary>
		internal static string ExInvalidPageNumber => ResourceManager.GetString("ExInvalidPageNumber", Culture);
		internal static string ExInvalidSplitTime => ResourceManager.GetString("ExInvalidSplitTime", Culture);
		internal static string ExMultipleCollection => ResourceManager.GetString("ExMultipleCollection", Culture);
		internal static string ExPartTimeNotAllowed => ResourceManager.GetString("ExPartTimeNotAllowed", Culture);
		internal static string ExPrintBoundsNotInitialized => ResourceManager.GetString("ExPrintBoundsNotInitialized", Culture);
		internal static string ExReccurenceExceptionNotFound => ResourceManager.GetString("ExReccurenceExceptionNotFound", Culture);
		internal static string ExRegionNotSupported => ResourceManager.GetString("ExRegionNotSupported", Culture);
		internal static string ExSettingNotAllowed => ResourceManager.GetString("ExSettingNotAllowed", Culture);
		/// <summary>
		/// Keys starting with Str hold text shown to the user. For example, StrOK and StrAbout
		/// label the button and title of the About box.
		/// </summary>
		internal static string StrAbout => ResourceManager.GetString("StrAbout", Culture);
		internal static string StrAllDay => ResourceManager.GetString("StrAllDay", Culture);
		internal static string StrWeekDay => ResourceManager.GetString("StrWeekDay", Culture);
		internal static string StrWeekendDay => ResourceManager.GetString("StrWeekendDay", Culture);
		internal static string StrBusyFree => ResourceManager.GetString("StrBusyFree", Culture);
		internal static string StrBusyTentative => ResourceManager.GetString("StrBusyTentative", Culture);
		internal static string StrBusyBusy => ResourceManager.GetString("StrBusyBusy", Culture);
		internal static string StrBusyOutOfOffice => ResourceManager.GetString("StrBusyOutOfOffice", Culture);
		internal static string StrClearCategory => ResourceManager.GetString("StrClearCategory", Culture);
		internal static string StrOK => ResourceManager.GetString("StrOK", Culture);
		internal static string StrClose => ResourceManager.GetString("StrClose", Culture);
		internal static string StrCustomRecurrence0 => ResourceManager.GetString("StrCustomRecurrence0", Culture);
		internal static string StrCustomRecurrence1 => ResourceManager.GetString("StrCustomRecurrence1", Culture);
		internal static string StrCustomRecurrence2 => ResourceManager.GetString("StrCustomRecurrence2", Culture);
		internal static string StrCustomRecurrence3 => ResourceManager.GetString("StrCustomRecurrence3", Culture);
		internal static string StrCustomRecurrence4 => ResourceManager.GetString("StrCustomRecurrence4", Culture);
		internal static string StrCustomRecurrence5 => ResourceManager.GetString("StrCustomRecurrence5", Culture);
		internal static string StrCustomRecurrence7 => ResourceManager.GetString("StrCustomRecurrence7", Culture);
		internal static string StrWeek => ResourceManager.GetString("StrWeek", Culture);
		internal static string StrWeeks => ResourceManager.GetString("StrWeeks", Culture);
		internal static string StrDay => ResourceManager.GetString("StrDay", Culture);
		internal static string StrDays => ResourceManager.GetString("StrDays", Culture);
		internal static string StrHour => ResourceManager.GetString("StrHour", Culture);
		internal static string StrHours => ResourceManager.GetString("StrHours", Culture);
		internal static string StrMin => ResourceManager.GetString("StrMin", Culture);
		internal static string StrMins => ResourceManager.GetString("StrMins", Culture);
		/// <summary>
		/// As the HoursResolutions enum states, the lines of this text follow that enum's bit
		/// order, TwoWeeks first and Second last.
		/// </summary>
		internal static string StrHoursResolutions => ResourceManager.GetString("StrHoursResolutions", Culture);
		internal static string StrInvalidFormat => ResourceManager.GetString("StrInvalidFormat", Culture);
		internal static string StrQueryReccurenceCaption => ResourceManager.GetString("StrQueryReccurenceCaption", Culture);
		internal static string StrQueryReccurenceDeleting => ResourceManager.GetString("StrQueryReccurenceDeleting", Culture);
		internal static string StrQueryReccurenceOpening => ResourceManager.GetString("StrQueryReccurenceOpening", Culture);
		internal static string StrRecurrenceControlError => ResourceManager.GetString("StrRecurrenceControlError", Culture);
		internal static string StrRecurrenceControlErrorCaption => ResourceManager.GetString("StrRecurrenceControlErrorCaption", Culture);
		internal static string StrRecurringExceptionsWillLost => ResourceManager.GetString("StrRecurringExceptionsWillLost", Culture);
		internal static string StrRecurringExceptionsWillLostCaption => ResourceManager.GetString("StrRecurringExceptionsWillLostCaption", Culture);

		/// <summary>
		/// GetObject returns object, so each image is cast to Bitmap. A missing key gives null,
		/// which the cast passes through unchanged.
		/// </summary>
		internal static Bitmap MoreUp => (Bitmap)ResourceManager.GetObject("MoreUp", Culture);
		internal static Bitmap MoreDown => (Bitmap)ResourceManager.GetObject("MoreDown", Culture);
		/// <summary>
		/// CalendarTools.DefaultImages adds these six bitmaps in this same order. An appointment
		/// icon's index in that list is therefore its position here, from Occurrence at 0 to
		/// Remainder at 5.
		/// </summary>
		internal static Bitmap Occurrence => (Bitmap)ResourceManager.GetObject("Occurrence", Culture);
		internal static Bitmap Exception => (Bitmap)ResourceManager.GetObject("Exception", Culture);
		internal static Bitmap HighImportant => (Bitmap)ResourceManager.GetObject("HighImportant", Culture);
		internal static Bitmap LowImportant => (Bitmap)ResourceManager.GetObject("LowImportant", Culture);
		internal static Bitmap Private => (Bitmap)ResourceManager.GetObject("Private", Culture);
		internal static Bitmap Remainder => (Bitmap)ResourceManager.GetObject("Remainder", Culture);
	}
}
