/*
 * Runs the installer's entry point and its Install, Uninstall and Rollback methods against a
 * toolbox file, read back as tab-separated lines. The file's path comes from an environment
 * variable set to a fresh temporary path for each test.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using PrivoTra.Install;
using Xunit;

namespace DisplayLink.Tests
{
	/// <summary>
	/// The installer runs against the Visual Studio stand-in, whose toolbox file is pointed at a
	/// temporary file for each test.
	/// </summary>
	public class InstallTests : IDisposable
	{
		readonly string file = Path.GetTempFileName();

		public InstallTests()
		{
			// GetTempFileName creates the file, so it is deleted here to start with no toolbox,
			// which Lines reads as empty.
			File.Delete(file);
			Environment.SetEnvironmentVariable("VISUALSTUDIO_TOOLBOX", file);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("VISUALSTUDIO_TOOLBOX", null);
			File.Delete(file);
		}

		string[] Lines => File.Exists(file) ? File.ReadAllLines(file) : new string[0];
		int Tabs => Lines.Count(l => l == "tab\tPrivoTra!");

		[Fact]
		public void RunningTheProgramAddsTheTabWithTheDailyCalendarAndASecondRunReusesIt()
		{
			InstallGo.Main(new string[0]);
			string calendars = typeof(PrivoTra.Calendars.DailyCalendar).Assembly.Location;
			var lines = Lines;
			int tab = Array.IndexOf(lines, "tab\tPrivoTra!");
			Assert.True(tab >= 0);
			// The tab must be followed by exactly two items: Pointer with an empty path, and
			// DailyCalendar with its assembly path.
			Assert.Equal(new[] { "item\tPointer\t", "item\tDailyCalendar\t" + calendars }, lines.Skip(tab + 1).ToArray());

			InstallGo.Main(new string[0]);
			Assert.Equal(1, Tabs);
			// A second run must leave the file byte-for-byte the same as after the first.
			Assert.Equal(lines, Lines);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void InstallAddsTheTabAndUninstallOrRollbackRemovesIt(bool rollback)
		{
			var installer = new InstallGo();
			installer.Install(new Hashtable());
			Assert.Equal(1, Tabs);
			// The General tab appears after install and survives both removal paths.
			Assert.Contains("tab\tGeneral", Lines);

			if (rollback) installer.Rollback(new Hashtable());
			else installer.Uninstall(new Hashtable());
			Assert.Equal(0, Tabs);
			Assert.Contains("tab\tGeneral", Lines);
		}
	}
}
