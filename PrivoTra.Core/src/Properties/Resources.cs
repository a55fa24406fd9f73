/*
 * Serves localized exception message strings, each read by key from the embedded table through one
 * cached ResourceManager and the optional Culture setting.
 */
using System.Globalization;
using System.Resources;

namespace PrivoTra.Core.Properties
{
	/// <summary>
	/// Reads the strings of Resources.resx.
	/// </summary>
	internal static class Resources
	{
		static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// Created on first access and then reused by every property below.
				if (resourceMan == null) resourceMan = new ResourceManager("PrivoTra.Core.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		/// <summary>
		/// Left null, lookups use the current UI culture.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// Each read performs a fresh lookup; a key absent from the table yields null.
		/// </summary>
		internal static string ExArgumentUnexpectedValue => ResourceManager.GetString("ExArgumentUnexpectedValue", Culture);
		internal static string ExEndBeforeStart => ResourceManager.GetString("ExEndBeforeStart", Culture);
		internal static string ExKeyedObjectNotFound => ResourceManager.GetString("ExKeyedObjectNotFound", Culture);
		internal static string ExSnapshotNoInitialized => ResourceManager.GetString("ExSnapshotNoInitialized", Culture);
		internal static string ExSnapshotNoSupported => ResourceManager.GetString("ExSnapshotNoSupported", Culture);
	}
}
