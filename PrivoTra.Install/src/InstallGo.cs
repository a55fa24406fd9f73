/*
 * Adds a Visual Studio toolbox tab named "PrivoTra!" holding the DailyCalendar component during
 * setup, and deletes that tab on uninstall or rollback. Both paths start a Visual Studio
 * automation instance, reach the toolbox through its window, make their change and quit that
 * instance. Any exception in these steps is swallowed, so they cannot fail the setup. Main runs
 * the same install step outside the installer.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using EnvDTE;
using System.Collections;
using Microsoft.VisualBasic;
using System.ComponentModel;
using System.Configuration.Install;

namespace PrivoTra.Install
{
	[RunInstaller(true)]
	public class InstallGo: Installer
	{
		private static EnvDTE.DTE CreateDTE()
		{
			return(EnvDTE.DTE)Marshal.GetActiveObject("VisualStudio.DTE.7.1");
		}

		private static EnvDTE.DTE CreateDTE2()
		{
			return(EnvDTE.DTE)Interaction.CreateObject("VisualStudio.DTE.7.1","");
		}

		private static void install()
		{
			try
			{
				EnvDTE.DTE dte=CreateDTE2();
				EnvDTE.Window window=dte.Windows.Item("{B1E99781-AB81-11D0-B683-00AA00A3EE26}");
				EnvDTE.ToolBox box=(EnvDTE.ToolBox)window.Object;

				EnvDTE.ToolBoxTabs tabs=box.ToolBoxTabs;

				EnvDTE.ToolBoxTab tab=null;

				foreach(EnvDTE.ToolBoxTab t in tabs)
				{
					// The tab is created only when no tab has this name, so running the install
					// again reuses the existing tab.
					if(t.Name=="PrivoTra!")
					{
						tab=t;
					}
				}

				if(tab==null)
				{
					tab=tabs.Add("PrivoTra!");
				}

				window.Visible=true;
				window.DTE.ExecuteCommand("View.PropertiesWindow","");

				tab.Activate();

				EnvDTE.ToolBoxItems items=tab.ToolBoxItems;
				tab.ToolBoxItems.Item(1).Select();

				// The component is loaded from the assembly file that defines DailyCalendar.
				string path=typeof(PrivoTra.Calendars.DailyCalendar).Assembly.Location;
				items.Add("DailyCalendar",path,EnvDTE.vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);

				dte.Quit();
			}
			catch
			{
			}
		}

		public override void Install(IDictionary stateSaver)
		{
			base.Install(stateSaver);
			install();
		}

		private void remove()
		{
			try
			{
				EnvDTE.DTE dte=CreateDTE2();
				EnvDTE.Window window=dte.Windows.Item("{B1E99781-AB81-11D0-B683-00AA00A3EE26}");
				EnvDTE.ToolBox box=(EnvDTE.ToolBox)window.Object;

				EnvDTE.ToolBoxTabs tabs=box.ToolBoxTabs;

				foreach(EnvDTE.ToolBoxTab t in tabs)
				{
					if(t.Name=="PrivoTra!")
					{
						// Only the first matching tab is deleted.
						t.Delete();
						break;
					}
				}

				dte.Quit();
			}
			catch
			{
			}
		}

		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall(savedState);
			remove();
		}

		public override void Rollback(IDictionary savedState)
		{
			base.Rollback(savedState);
			// Rollback clears the toolbox the same way as uninstall.
			remove();
		}

		public static void Main(string[] pars)
		{
			install();
		}
	}
}
