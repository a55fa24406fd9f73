/*
 * Entry point. It applies power-management values, configures exception reporting only when no
 * debugger is attached, and sets the Windows Forms rendering defaults. It then hands control to
 * TemplateEditorApplication, whose Run call blocks for the application's lifetime.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Welvanix.DisplayLink.MainCommon;
using Microsoft.VisualBasic.ApplicationServices;

namespace Welvanix.DisplayLink.FormEditorApplication
{
	internal static class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
            Initialization.SetPowerManagmentValues();
            if(!Debugger.IsAttached)
                Initialization.ConfigureExceptionless();
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
            application = new TemplateEditorApplication();
            // This handler is subscribed before Run, so it sees the shutdown and ends the process
            // with exit code 0.
            application.Shutdown += ApplicationOnShutdown;
            application.Run(args);
		}

		private static void ApplicationOnShutdown(object sender, EventArgs e)
		{
			Environment.Exit(0);
		}

        private static WindowsFormsApplicationBase application;
	}
}
