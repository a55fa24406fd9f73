/*
 * Starts the application. It reads the /lite switch, sets up power settings, exception reporting
 * and visual styles, and initializes the core for that edition. In the full edition it builds a
 * licensing service and copies the trial state and the licensed features into the core. Input and
 * output modules are initialized only after that, because licensed input modules load only when
 * the features hold their name. The main form then runs until it closes, and the process exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanviTia.TenDukeClients.DesktopCommon.Enum;
using LanviTia.TenDukeClients.Services;
using LanviTia.TenDukeClients.Services.Interfaces;
using LanviTia.TenDukeClients.Services.Models;
using LanviTia.TenDukeClients.Services.Services;
using LanviTia.TenDukeClients.WinFormsWebView2;
using Microsoft.Extensions.Logging.Debug;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Welvanix.DisplayLink.MainApplicationBase;
using Welvanix.DisplayLink.MainCommon;

namespace Welvanix.DisplayLink.MainApplication
{
    internal static class Program
    {
        /// <summary>
        /// Starts DisplayLink Plus, or DisplayLink Plus Lite when started with /lite (no licence).
        /// The full edition asks the licensing service for the trial state and the licensed
        /// features before the modules load, as the licence features decide which licensed input
        /// modules load.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Initialization.SetPowerManagmentValues();
            // Exception reporting is configured only when no debugger is attached.
            if (!Debugger.IsAttached)
                Initialization.ConfigureExceptionless();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Any argument equal to /lite, ignoring case, selects the light edition, which skips
            // licensing and gives the main form a null licensing service.
            bool isLight = args.Any(a => string.Equals(a, "/lite", StringComparison.OrdinalIgnoreCase));
            DisplayLinkCore.InitCore(isLight);
            DisplayLinkCore core = DisplayLinkCore.GetDisplayLinkCore();

            ILicensingService licensingService = null;
            if (!isLight)
            {
                // Licence state lives in a DisplayLink subfolder of the shared folder. The getter
                // creates the shared folder and CreateDirectory adds the subfolder, doing nothing
                // if it already exists.
                string licensePath = Path.Combine(StaticData.SharedStoredDataPath, "DisplayLink");
                Directory.CreateDirectory(licensePath);
                licensingService = new LicensingServiceProvider().CreateLicensingService(
                    licensePath,
                    LicensingService.GenerateHardwareId(),
                    "DisplayLink Plus",
                    entClient: new EntClient(),
                    authority: "https://id.lanvitia.example",
                    clientId: "<client-id>",
                    clientSecret: "<client-secret>",
                    logger: new DebugLoggerProvider().CreateLogger("LicensingService"));
                // Only the Trial activation state turns trial mode on; every other state leaves it
                // false.
                core.TrialMode = licensingService.ActivationState == ActivationState.Trial;
                // Keeps the features that are licensed or in trial and whose key contains
                // "Feature", then strips "DLPlus" and "Feature" and trims. For example,
                // "DLPlusScoreFeature" becomes "Score", the name a module's ModuleNameAttribute
                // would carry.
                core.LicenseFeatures = licensingService.LicensedFeatures.Where(kvp => (kvp.Value.StatusType == FeatureStatusType.Licensed || kvp.Value.StatusType == FeatureStatusType.Trial) && kvp.Key.Contains("Feature")).Select(kvp => kvp.Key.Replace("DLPlus", string.Empty).Replace("Feature", string.Empty).Trim());
            }

            // Input modules must come after the licence features are set, since those features
            // decide which licensed modules load.
            core.InitializeInputModules();
            core.InitializeOutputModules();
            // Blocks until the main form closes.
            Application.Run(new MainForm(core, licensingService));
            // Input modules may still run threads of their own.
            Environment.Exit(0);
        }
    }
}
