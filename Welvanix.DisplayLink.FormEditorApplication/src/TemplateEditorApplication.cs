/*
 * Runs the template editor as a single-instance Windows Forms application that shuts down when its
 * main form closes. The framework calls OnCreateSplashScreen before OnCreateMainForm.
 * OnCreateMainForm builds a licensing service stored under the shared data path, then initializes
 * the DisplayLink core with its configuration file, licence features and input and output modules.
 * The process exits if the core fails to start, if activation is declined or does not succeed, or
 * if the activation state requires authentication or is deactivated. Otherwise it creates the
 * editor form, opens a new template and hides the splash screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.FormEditorApplication.Properties;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Welvanix.DisplayLink.MainCommon.Forms;
using Welvanix.DisplayLink.UI.Editor;
using LanviTia.TenDukeClients.DesktopCommon.Enum;
using LanviTia.TenDukeClients.Services;
using LanviTia.TenDukeClients.Services.Interfaces;
using LanviTia.TenDukeClients.Services.Services;
using LanviTia.TenDukeClients.WinFormsWebView2;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Debug;
using Microsoft.VisualBasic.ApplicationServices;

namespace Welvanix.DisplayLink.FormEditorApplication
{
	internal class TemplateEditorApplication : WindowsFormsApplicationBase
	{
		public TemplateEditorApplication()
		{
			// With single-instance mode on, a second launch is handed to the running instance
			// instead of opening another editor.
			base.IsSingleInstance = true;
			base.EnableVisualStyles = true;
			base.ShutdownStyle = ShutdownMode.AfterMainFormCloses;
		}
		protected override void OnCreateMainForm()
		{
            EntClient entClient = new EntClient();
            Microsoft.Extensions.Logging.ILogger _logger = new DebugLoggerProvider().CreateLogger("LicensingService");

            ILicensingServiceProvider instanceSalde = new LicensingServiceProvider();
            string mhardwareId = LicensingService.GenerateHardwareId();

            // Licence data goes into a TemplateEditor subfolder, which is created if absent before
            // its path is given to the licensing service.
            string vLicensePath = Path.Combine(StaticData.SharedStoredDataPath, "TemplateEditor");
            if (!Directory.Exists(vLicensePath))
                Directory.CreateDirectory(vLicensePath);

            ILicensingService editLicensing = instanceSalde.CreateLicensingService(
                vLicensePath,
                mhardwareId,
                "Template Editor",
                entClient: entClient,
                authority: "https://id.lanvitia.example",
                clientId: "<client-id>",
                clientSecret: "<client-secret>",
                logger: _logger);


            // Any failure here is fatal and exits with code -1 before licensing is checked. A
            // TypeInitializationException gets a 32/64-bit hint, and any other exception shows its
            // message.
            try
			{
				//initialise the core without any event handlers since there is no output to console in the template editor
				DisplayLinkCore.InitCore(false);

                DisplayLinkCore displayLink = DisplayLinkCore.GetDisplayLinkCore();

                displayLink.Config = new XmlConfigSettings("TemplateEditor.xml");
				// The feature list is set on the core before the input and output modules are
				// initialized.
				displayLink.LicenseFeatures = new List<string>()
				{
					"WELVANIX Aquatic Sports",
					"WELVANIX MultiSport",
                    "TrackField",
                    "OES_Sports",
                    "Social Media",
                };
                //initialise the input and output modules
                displayLink.InitializeInputModules(true);
                displayLink.InitializeOutputModules();

            }
			catch (TypeInitializationException)
			{
				MessageBox.Show("DisplayLinkCore could not be initialized. Are you using the right build for this computer (32 or 64 bit)?");
				Environment.Exit(-1);
			}
			catch (Exception ex)
			{
				MessageBox.Show("DisplayLinkCore could not be initialized: " + ex.Message);
				Environment.Exit(-1);
			}

			// The null-conditional comparison treats a null licensing service like an unlicensed
			// one, so both lead to the activation prompt.
			if (editLicensing?.IsBaseFeatureLicensed() != true)
			{
				var result = MessageBox.Show("DisplayLink+ Template Editor is not Activated, activate now?", "Activation", MessageBoxButtons.YesNo);
				switch (result)
				{
					case DialogResult.Yes:
						try
						{
							// The activation dialog is modal. An exception from it is ignored, and
							// the licence is simply checked again below.
							LicenseActivationForm frm = new LicenseActivationForm(editLicensing, null);
							frm.ShowDialog();
						}
						catch(Exception)
						{

						}
                        if (editLicensing?.IsBaseFeatureLicensed() != true)
                        {
                            Environment.Exit(0);
                        }
                        break;
					// Any answer other than Yes ends the process.
					default:
						Environment.Exit(0);
						break;
				}
			}

			// Even with the base feature licensed, these three activation states end the process
			// with exit code 0.
			if(editLicensing?.ActivationState == ActivationState.AuthenticationRequired || 
				editLicensing?.ActivationState == ActivationState.ReauthenticationPeriodExpired  ||
				editLicensing?.ActivationState == ActivationState.Deactivated)
			{
                Environment.Exit(0);
            }

            // Because ShutdownStyle is AfterMainFormCloses, closing this form ends the application
            // and raises Shutdown.
            Form_EditorBase formEditorBase = new Form_Editor(editLicensing, true);
            base.MainForm = formEditorBase;
			Form_Editor formEditor = (Form_Editor)formEditorBase;
            // A blank template is opened before the splash screen is hidden.
            formEditor.NewTemplate();
			base.HideSplashScreen();
		}

        protected override void OnCreateSplashScreen()
        {
            // The splash stays up for at least 1500 ms. With a debugger attached, SplashScreen is
            // left unset and no splash is shown.
            base.MinimumSplashScreenDisplayTime = 1500;
         
            if (!Debugger.IsAttached)
                base.SplashScreen = new Form_SplashScreen();
        }
    }
}
