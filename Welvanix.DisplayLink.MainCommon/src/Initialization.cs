using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Welvanix.DisplayLink.MainCommon
{
	/// <summary>
	/// Start-up steps shared by the main application and the template editor.
	/// </summary>
	public static class Initialization
	{
		private const uint ES_CONTINUOUS = 0x80000000;
		private const uint ES_SYSTEM_REQUIRED = 0x00000001;
		private const uint ES_DISPLAY_REQUIRED = 0x00000002;

		[DllImport("kernel32.dll")]
		private static extern uint SetThreadExecutionState(uint esFlags);

		/// <summary>
		/// Keeps the system and the displays awake while the program runs: a scoreboard must not
		/// go to sleep. Where the system has no such call (not Windows) there is nothing to set.
		/// </summary>
		public static void SetPowerManagmentValues()
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				return;
			SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED);
		}

		/// <summary>
		/// Sends unhandled errors to the error reporting service. That service is not part of this
		/// build: the errors are written to the trace output instead.
		/// </summary>
		public static void ConfigureExceptionless()
		{
			AppDomain.CurrentDomain.UnhandledException += (sender, e) => Trace.TraceError("Unhandled error: {0}", e.ExceptionObject);
		}
	}
}
