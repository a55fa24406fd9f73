/*
 * Hosts the application's main window. It builds the dockable tool and document windows around a
 * shared core object, lays them out in the dock panel, and sends library and button-bar selections
 * to the preview, sequence-editor or quick-message window. The constructor creates the dockable
 * forms and subscribes to core events. Load then runs the terms, license and output prompts and
 * docks everything, and Shown acts on the open-settings or must-exit flags that Load leaves
 * behind. Layout and schedule choices go through core.Config: they are read at load and written
 * back on closing or when toggled. The licensing service drives the license status label, the
 * licensing dialog and the core's trial flag.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Welvanix.DisplayLink.Interfaces.Lights;
using System.IO;
using Welvanix.DisplayLink.MainApplicationBase.Properties;
using Welvanix.DisplayLink.Interfaces.Common;
using Welvanix.DisplayLink.Interfaces.Common.Extensions;
using Welvanix.DisplayLink.UI.Editor;
using Welvanix.DisplayLink.MainCommon;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Welvanix.DisplayLink.MainCommon.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using TenDukeClients = LanviTia.TenDukeClients;
using AutomaticUpdates = LanviTia.AutomaticUpdates;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Captures the single digit in a name such as DLPlus 4 Output Base into the outputCount
        /// group. A two-digit count such as DLPlus 12 Output Base does not match, because exactly
        /// one digit must be followed by a space.
        /// </summary>
        public static Regex graphicalOutputCountRegex = new Regex(@"DLPlus (?<outputCount>\d) Output Base", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Set at the end of MainForm_Load. Until then MainForm_Resize does nothing, because the
        /// button bar it measures is only created in Load.
        /// </summary>
        private bool formLoaded;
        /// <summary>
        /// Set in Load when the user asks to go to settings. MainForm_Shown opens the settings
        /// window once and then clears it.
        /// </summary>
        private bool openSettings;

        /// <summary>
        /// Passed in by the constructor, which reads its Config and outputs, so it must be set
        /// there.
        /// </summary>
        private Welvanix.DisplayLink.CentralCore.DisplayLinkCore core;

        /// <summary>
        /// Outside the Light build the constructor creates most of these windows. In the Light
        /// build those stay null and are reached with null-conditional calls. The button bar is
        /// created in Load, and the live video and sequence editor windows are created on first
        /// use.
        /// </summary>
        private Form_Library libraryForm = null;
        private Form_Editor editorForm = null;
        private Form_QuickMessage quickMessageForm = null;
        private Form_LiveVideo liveVideoForm = null;
        private Form_LiveVideoDeckLink liveVideoDeckLinkForm = null;
        private Form_ItemPreview itemPreviewForm = null;
        private CentralCore.Form_AllActiveDisplays allActiveDisplays = null;
        private Form_Settings settingsForm = null;
        private Form_ButtonBar buttonBarForm = null;
        private Form_SequenceEditor sequenceEditorForm = null;
        private Form_Scheduler schedulerForm = null;
        /// <summary>
        /// May be null, as the parameterless constructor passes it. The licensing code mostly
        /// reaches it through null-conditional access.
        /// </summary>
        private TenDukeClients.Services.Interfaces.ILicensingService _licensingService;

        /// <summary>
        /// Set in Load when the terms are declined or the user chooses to exit. The form is then
        /// closed from MainForm_Shown, not from Load.
        /// </summary>
        bool mustExit;

        /// <summary>
        /// Kept so the Tips label can show the same tip window again instead of creating a new one
        /// on each click.
        /// </summary>
        private Form_TipOfTheDay _tipForm;

        /// <summary>
        /// Chains with neither a core nor a licensing service.
        /// </summary>
        public MainForm()
            : this(null, null)
        {
        }

        public MainForm(Welvanix.DisplayLink.CentralCore.DisplayLinkCore core, TenDukeClients.Services.Interfaces.ILicensingService licensingService)
        {
            // InitializeComponent must run first, because the Light branch below hides status
            // labels that it creates.
            this.InitializeComponent();
            this.core = core;
            _licensingService = licensingService;
            // Outside the Light build all the main dockable windows are created up front and wired
            // together. The library's item selections go to LibraryItemChanged, and the preview's
            // save request goes back to the library.
            if (!CentralCore.DisplayLinkCore.IsLight)
            {
                editorForm = new Form_Editor(_licensingService, false);
                quickMessageForm = new Form_QuickMessage();
                settingsForm = new Form_Settings(_licensingService);
                schedulerForm = new Form_Scheduler();
                allActiveDisplays = new CentralCore.Form_AllActiveDisplays();
                itemPreviewForm = new Form_ItemPreview();
                libraryForm = new Form_Library();

                libraryForm.Editor = editorForm;
                libraryForm.OnItemChanged += new EventHandler<ItemChangedArgs>(this.LibraryItemChanged);
                itemPreviewForm.SaveItem += new EventHandler<EventArgs>(this.ItemPreviewForm_SaveItem);
            }
            else
            {
                // The Light build has no license label or scheduler toggle, so those status items
                // are hidden.
                toolStripStatusLabel1.Visible = false;
                toolStripStatusLabel5.Visible = false;
                StatusLabelScheduler.Visible = false;
            }

            // The Light build has no active displays panel to put the outputs' displays in.
            foreach (var outputManager in allActiveDisplays == null ? Enumerable.Empty<CentralCore.GraphicsOutputManager>() : core.ActiveGraphicsOutputs)
            {
                // Each output contributes its display control, and all of them report zoom changes
                // to the same panel handler.
                allActiveDisplays.Controls.Add(outputManager.ActiveDisplay);
                outputManager.ActiveDisplay.ZoomChanged = allActiveDisplays.ZoomChanged;

                // The overlay display is a second control for the same output. It is added only
                // when that output has its overlay enabled.
                if (outputManager.OverlayEnabled)
                {
                    allActiveDisplays.Controls.Add(outputManager.OverlayActiveDisplay);
                    outputManager.OverlayActiveDisplay.ZoomChanged =
                        allActiveDisplays.ZoomChanged;
                }
            }

            // With multiple profiles turned on, the panel caption names the current profile, for
            // example Active Display - Profile: Evening.
            if (core.Config.GetValue("MultiProfile", "MultiProfileEnabled", false))
            {
                allActiveDisplays.Text = "Active Display - Profile: " + core.Config.GetValue("MultiProfile", "CurrentProfile", string.Empty);
            }

            // The Send To menu is filled from the outputs now. RepopulateActiveDisplays fills it
            // again whenever the core reinitializes its graphical outputs.
            this.libraryForm?.RepopulateSendToMenuItems();
            this.core.OnInitializeGraphicalOutputs += this.RepopulateActiveDisplays;
            this.core.OnScheduleEnabledChanged += core_OnScheduleEnabledChanged;
            // Resize commands from the core move and size the window by dock position; see
            // core_ResizeReceived.
            this.core.OnReceiveResizeCommand += core_ResizeReceived;

            // Only the first output receives the stored schedule flag here. With no outputs the
            // stored value is not read and the label shows Disabled.
            bool scheduleEnabled = false;
            if (core.ActiveGraphicsOutputs.Count > 0)
            {
                scheduleEnabled = core.Config.GetValue("Schedule", "Enabled", false);
                core.ActiveGraphicsOutputs[0].ScheduleEnabled = scheduleEnabled;
            }
            if (scheduleEnabled)
                StatusLabelScheduler.Text = "Enabled";
            else
                StatusLabelScheduler.Text = "Disabled";
        }

        /// <summary>
        /// Places the window on the working area of its current screen, following the dock position
        /// the core reports. Unknown re-allows maximizing and maximizes. The four docked cases
        /// restore the normal state and then either shrink the window by 100 pixels (left, above)
        /// or shift it by 100 pixels (right, below). For a 1920 by 1040 working area at the origin,
        /// LeftOfPrimary gives 1820 by 1040 at 0,0, and RightOfPrimary gives 1920 by 1040 starting
        /// at x 100. Any other value throws ArgumentOutOfRangeException.
        /// </summary>
        private void core_ResizeReceived(object sender, EventArgs e)
        {
            var position = CentralCore.DisplayLinkCore.GetDisplayLinkCore().GetScreenDock();
            var workingArea = Screen.GetWorkingArea(this);

            switch (position)
            {
                case LanviTia.VirtualMeets.Common.ScreenDockPosition.Unknown:
                    this._allowMaximize = true;
                    this.WindowState = FormWindowState.Maximized;
                    break;
                case LanviTia.VirtualMeets.Common.ScreenDockPosition.RightOfPrimary:
                    // Layout is suspended while the bounds change, so the docked windows are laid
                    // out once, on ResumeLayout(true).
                    this.SuspendLayout();
                    this.WindowState = FormWindowState.Normal;
                    this.Left = workingArea.Left + 100;
                    this.Top = workingArea.Top;
                    this.Width = workingArea.Width;
                    this.Height = workingArea.Height;
                    this.ResumeLayout(true);
                    break;
                case LanviTia.VirtualMeets.Common.ScreenDockPosition.LeftOfPrimary:
                    this.SuspendLayout();
                    this.WindowState = FormWindowState.Normal;
                    this.Left = workingArea.Left;
                    this.Top = workingArea.Top;
                    this.Width = workingArea.Width - 100;
                    this.Height = workingArea.Height;
                    this.ResumeLayout(true);
                    break;
                case LanviTia.VirtualMeets.Common.ScreenDockPosition.BelowPrimary:
                    this.SuspendLayout();
                    this.WindowState = FormWindowState.Normal;
                    this.Left = workingArea.Left;
                    this.Top = workingArea.Top + 100;
                    this.Width = workingArea.Width;
                    this.Height = workingArea.Height;
                    this.ResumeLayout(true);
                    break;
                case LanviTia.VirtualMeets.Common.ScreenDockPosition.AbovePrimary:
                    this.SuspendLayout();
                    this.WindowState = FormWindowState.Normal;
                    this.Left = workingArea.Left;
                    this.Top = workingArea.Top;
                    this.Width = workingArea.Width;
                    this.Height = workingArea.Height - 100;
                    this.ResumeLayout(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Starts true and is set true again only by the Unknown dock case. WndProc clears it on
        /// every message it passes on.
        /// </summary>
        private bool _allowMaximize = true;

        /// <summary>
        /// Intercepts the window's maximize system command. WM_SYSCOMMAND carries the command in
        /// WParam, and its low four bits are masked off before comparing with SC_MAXIMIZE (0xF030).
        /// While _allowMaximize is false, the maximize is swallowed and the dock-position layout
        /// from core_ResizeReceived is applied instead.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x112) // WM_SYSCOMMAND
            {
                // Check your window state here
                int SC_MAXIMIZE_COMMAND = (int)m.WParam & 0xFFF0;
                if (!this._allowMaximize && SC_MAXIMIZE_COMMAND == 0xF030)
                { // Maximized
                    this.core_ResizeReceived(null, null);
                    return;
                }
            }
            // Any message that reaches the base handler clears the flag, including the first
            // message the window receives. A maximize command therefore only passes through while
            // the flag is still set.
            _allowMaximize = false;
            base.WndProc(ref m);
        }

        /// <summary>
        /// Keeps the scheduler label in step when the core reports a schedule change made
        /// elsewhere.
        /// </summary>
        private void core_OnScheduleEnabledChanged(object sender, BooleanEventArgs e)
        {
            if (e.Status)
                StatusLabelScheduler.Text = "Enabled";
            else
                StatusLabelScheduler.Text = "Disabled";
        }

        /// <summary>
        /// Runs when the core reinitializes its outputs. It adds each output's display, and its
        /// overlay when enabled, to the active displays panel, then refreshes the library's Send To
        /// menu and the editor's template size. Nothing is added in the Light build, where the
        /// panel is null.
        /// </summary>
        private void RepopulateActiveDisplays(object sender, EventArgs e)
        {
            foreach (var outputManager in this.allActiveDisplays == null ? Enumerable.Empty<CentralCore.GraphicsOutputManager>() : this.core.ActiveGraphicsOutputs)
            {
                this.allActiveDisplays.Controls.Add(outputManager.ActiveDisplay);

                outputManager.ActiveDisplay.ZoomChanged =
                    this.allActiveDisplays.ZoomChanged;

                if (outputManager.OverlayEnabled)
                {
                    this.allActiveDisplays.Controls.Add(outputManager.OverlayActiveDisplay);
                    outputManager.OverlayActiveDisplay.ZoomChanged =
                        this.allActiveDisplays.ZoomChanged;
                }
            }

            this.libraryForm?.RepopulateSendToMenuItems();
            this.editorForm?.SetTemplateSize();
        }

        /// <summary>
        /// See: http://stackoverflow.com/questions/3814818/convert-from-resx-string-to-stream-short-dep
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Stream GenerateStreamFromString(string s)
        {
            // Writes the string into a memory stream using StreamWriter's default UTF-8 encoding,
            // then rewinds it so readers start at the first byte. The writer is flushed but not
            // disposed, because disposing it would also close the stream. The caller owns and
            // disposes the returned stream.
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Runs the startup prompts and then builds the dock layout. A refused terms dialog returns
        /// early and skips every layout step. The license and output prompts only set flags, which
        /// MainForm_Shown acts on.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // The window title carries the entry assembly's file version, and Lite in the Light
            // build.
            FileVersionInfo versionInfo =
                FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location);

            if (CentralCore.DisplayLinkCore.IsLight)
            {
                this.Text = string.Format("DisplayLink Plus Lite v{0} © Northwind Scoreboards",
                    versionInfo.FileVersion);
            }
            else
            {
                this.Text = string.Format("DisplayLink Plus v{0} © Northwind Scoreboards",
                    versionInfo.FileVersion);
            }

            if (!CentralCore.DisplayLinkCore.IsLight)
            {
                // A null service counts as not licensed, which brings up the terms dialog on every
                // run.
                bool baseFeatureLicensed = (this._licensingService?.IsBaseFeatureLicensed(null) ?? false);
                // The terms dialog appears when the base feature is not licensed or no acceptance
                // has been stored. Acceptance is stored only for licensed users, so unlicensed
                // ones see it on every start.
                if (!baseFeatureLicensed ||
                    !core.Config.GetValue("RememberedQuestions", "AcceptedLicenseAgreement_062017", false))
                {
                    Form_LicenseAgreement licenseAgreementForm = new Form_LicenseAgreement();
                    // The terms are an embedded RTF string resource. They reach the dialog's rich
                    // text box through a temporary stream, which is disposed once the text is
                    // loaded.
                    using (Stream tos = GenerateStreamFromString(Resources.WELVANIX_Authorized_User_Terms_of_Use_201706_rtf))
                    {
                        licenseAgreementForm.richTextBox1.LoadFile(tos, RichTextBoxStreamType.RichText);
                    }
                    if (licenseAgreementForm.ShowDialog() == DialogResult.OK)
                    {
                        //if user has a licensed fast then we don't want to bug them with this every run
                        if (baseFeatureLicensed)
                        {
                            core.Config.SetValue("RememberedQuestions", "AcceptedLicenseAgreement_062017", true);
                        }
                    }
                    else
                    {
                        MessageBox.Show("You must accept the TERMS OF USE to use DisplayLink Plus");
                        // Closed once shown: exiting the application while its main form loads
                        // leaves Application.Run with a disposed form.
                        mustExit = true;
                        return;
                    }
                }

                // Shows trial or expiry prompts as needed and sets the license label; see
                // SetLicenseName.
                bool? licensed = this.SetLicenseName();
                if (licensed == null)
                {
                    mustExit = true;
                }


                // Asked only while no graphical outputs exist and the question has not been
                // answered before. Yes and No store the answer so it is not asked again, and Yes
                // also opens settings once the form is shown. Cancel exits without storing, so the
                // question returns on the next start.
                bool askedGraphicalOutput = core.Config.GetValue("RememberedQuestions", "AlreadyAskedAboutGraphicalOutput", false);
                if (core.ActiveGraphicsOutputs.Count < 1 && !askedGraphicalOutput)
                {
                    DialogResult topDialog = MyMessageBox.ShowDialog(
                        "There are no graphical outputs set up. What would you like to do?",
                        "No Graphical Outputs",
                        "Continue and take me to the settings page", "Continue without setting a graphical output", "Exit DisplayLink");
                    if (topDialog == DialogResult.Yes)
                    {
                        openSettings = true;
                        core.Config.SetValue("RememberedQuestions", "AlreadyAskedAboutGraphicalOutput", true);
                    }
                    else if (topDialog == DialogResult.No)
                    {
                        core.Config.SetValue("RememberedQuestions", "AlreadyAskedAboutGraphicalOutput", true);
                    }
                    else if (topDialog == DialogResult.Cancel)
                    {
                        mustExit = true;
                    }
                }
            }


            // The panel's dock state is stored by name. Enum.Parse throws if the stored text is
            // not a DockState name, and a stored Unknown falls back to DockTop.
            string adLoc = core.Config.GetValue("MainWindowLayout", "ActiveDisplaysLocation", "DockTop");
            var dockState = (DockState)Enum.Parse(typeof(DockState), adLoc);

            if (dockState == DockState.Unknown)
                dockState = DockState.DockTop;

            this.allActiveDisplays?.Show(this.dockPanel1, dockState);

            // A floating panel gets back the size and position saved by OnFormClosing, with 100 as
            // the default for each value. The key spellings, lower-case x and upper-case Y, must
            // match the ones written there.
            if (dockState == DockState.Float)
            {
                int width = core.Config.GetValue("MainWindowLayout", "ActiveDisplaysSize_W", 100);
                int height = core.Config.GetValue("MainWindowLayout", "ActiveDisplaysSize_H", 100);

                int x = core.Config.GetValue("MainWindowLayout", "ActiveDisplaysPosition_x", 100);
                int y = core.Config.GetValue("MainWindowLayout", "ActiveDisplaysPosition_Y", 100);

                allActiveDisplays.FloatAt(new System.Drawing.Rectangle(x, y, width, height));
            }

            // These three button settings are forced off on every load, before the button bar is
            // created.
            core.Config.SetValue("Buttons", "Enable_Social Media_Twitter", false);
            core.Config.SetValue("Buttons", "Enable_Social Media_Instagram", false);
            core.Config.SetValue("Buttons", "Enable_CTStream Connector_CTStream Connector", false);

            // The button bar docks on the left, and its selections go through the same
            // LibraryItemChanged handler as the library's.
            buttonBarForm = new Form_ButtonBar();
            buttonBarForm.Editor = editorForm;
            buttonBarForm.OnItemChanged += new EventHandler<ItemChangedArgs>(this.LibraryItemChanged);
            buttonBarForm.Show(dockPanel1, DockState.DockLeft);

            // Each button takes 102 pixels of width, and each row 92 of height. For a 320-pixel
            // flow panel buttonsPerRow is 3, and 10 buttons give 3 full rows plus a remainder, so
            // 4 rows. A panel narrower than 102 pixels still counts one button per row, which also
            // avoids dividing by zero.
            var buttonsPerRow = buttonBarForm.flowLayoutPanel1.Width / 102;
            if (buttonsPerRow == 0)
                buttonsPerRow = 1;
            var buttonRows = buttonBarForm.ButtonCount / buttonsPerRow;
            if ((buttonBarForm.ButtonCount % buttonsPerRow) != 0)
                buttonRows++;

            if (!CentralCore.DisplayLinkCore.IsLight)
            {
                // The library docks under the button bar and takes the height left after the
                // button rows and 32 more pixels. With a client height of 871 and 4 rows, the
                // proportion is (871 - 368 - 32) / 871, about 0.54. The left dock width is then
                // set to whole button columns plus 5 pixels, which is 311 for 3 columns.
                libraryForm?.Show(buttonBarForm.Pane, DockAlignment.Bottom, (ClientSize.Height - buttonRows * 92 - 32d) / ClientSize.Height);
                dockPanel1.DockLeftPortion = (buttonsPerRow * 102) + 5;
                itemPreviewForm?.Show(dockPanel1);
                allActiveDisplays?.ResizeToContents();
            }
            else
            {
                // The Light build fixes the left dock at one 102-pixel button column plus 5.
                dockPanel1.DockLeftPortion = 107;
            }
            // Set only after the button bar and library exist, which MainForm_Resize relies on.
            this.formLoaded = true;

            this.BringToFront();

            // The tip window is shown unless the user has turned tips off.
            if (!CentralCore.DisplayLinkCore.IsLight && !core.Config.GetValue("RememberedQuestions", "HideTips", false))
            {
                _tipForm = new Form_TipOfTheDay();
                _tipForm.Show(this);
            }

        }

        public void RestartClient()
        {
            try
            {
                // On Windows cmd runs ping on localhost four times, which waits about three seconds,
                // and then starts the entry executable again; elsewhere sh sleeps three seconds and
                // then starts the entry assembly again under mono. The pause gives this process time
                // to close before the new copy starts. A failure to launch is only written to the
                // console, and the form stays open.
                bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
                Process.Start(new ProcessStartInfo()
                {
                    Arguments = windows ? "/C ping 127.0.0.1 -n  4 && \"" + System.Reflection.Assembly.GetEntryAssembly().Location + "\""
                        : "-c \"sleep 3 && mono '" + System.Reflection.Assembly.GetEntryAssembly().Location + "'\"",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    FileName = windows ? "cmd.exe" : "/bin/sh"
                });
                // Closing runs OnFormClosing, which saves the layout and shuts down the core.
                this.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Sets license name. Returns false in trial mode or when no licensing service was provided, otherwise true.
        /// </summary>
        /// <returns></returns>
        private bool? SetLicenseName()
        {
            // With no service, no prompt is shown and the label keeps the text the designer gave
            // it.
            if (_licensingService == null)
                return false;

            // Each prompt renames the standard message box buttons for a while through
            // MessageBoxManager, then restores the OK and Cancel captions afterwards.
            switch (_licensingService.ActivationState)
            {
                // Trial: OK, captioned Activate, opens the licensing dialog. Either answer then
                // refreshes the label, and the method returns before the trial-flag update at the
                // end.
                case TenDukeClients.DesktopCommon.Enum.ActivationState.Trial:
                    MessageBoxManager.OK = "&Activate";
                    MessageBoxManager.Cancel = "&Continue";
                    MessageBoxManager.Register();

                    var message = string.Format("You are in Trial Mode.\n" +
                            string.Format("Days remaining: {0}", _licensingService.TrialPeriodDaysRemaining));
                    var result = MessageBox.Show(this, message, "Trial Mode", MessageBoxButtons.OKCancel);

                    MessageBoxManager.Unregister();
                    MessageBoxManager.OK = "&OK";
                    MessageBoxManager.Cancel = "&Cancel";
                    MessageBoxManager.Register();
                    MessageBoxManager.Unregister();

                    if (result == DialogResult.OK)
                    {
                        this.OpenLicensingWindow();
                    }
                    SetToolStripStatusLabel1Text();

                    return false;
                // Expired and grace-period states share one prompt. OK opens the licensing dialog,
                // and either answer carries on to the label update and returns true.
                case TenDukeClients.DesktopCommon.Enum.ActivationState.Expired:
                case TenDukeClients.DesktopCommon.Enum.ActivationState.ExpirationGracePeriod:
                    MessageBoxManager.OK = "&Activate License";
                    MessageBoxManager.Cancel = "&Exit";
                    MessageBoxManager.Register();

                    var trymessage = string.Format("Your license has expired.");
                    var tryresult = MessageBox.Show(this, trymessage, " License Expired", MessageBoxButtons.OKCancel);

                    MessageBoxManager.Unregister();
                    MessageBoxManager.OK = "&OK";
                    MessageBoxManager.Cancel = "&Cancel";
                    MessageBoxManager.Register();
                    MessageBoxManager.Unregister();

                    if (tryresult == DialogResult.OK)
                    {
                        this.OpenLicensingWindow();
                    }

                    break;
                case TenDukeClients.DesktopCommon.Enum.ActivationState.Licensed:

                    // TimeSpan(90, 0, 0) is 90 hours. When the base feature expires sooner than
                    // that, a warning is shown, worded by whether an internet connection is found.
                    // The {0:%d} format prints the whole days of the remaining span, so 50 hours
                    // left shows 2. A null expiration date makes the comparison false, so no
                    // warning is shown.
                    if (this._licensingService.BaseFeatureExpirationDate - DateTimeOffset.Now < new TimeSpan(90, 0, 0))
                    {
                        //check internet connection
                        if (AutomaticUpdates.AutomaticUpdateCheck.IsInternetConnected())
                        {
                            MessageBox.Show(string.Format("You license expires in {0:%d} days.\r\nThis could disrupt the operation of DisplayLink Plus.\r\nPlease click the license label at the bottom left of the main screen to renew.\r\nIf you need assistance, contact Customer Support at support@vendor.example or 555-0100 Option 3.", _licensingService.BaseFeatureExpirationDate - DateTimeOffset.Now));
                        }
                        else
                        {
                            MessageBox.Show(string.Format("You license expires in {0:%d} days.\r\nThis could disrupt the operation of DisplayLink Plus.\r\nYou must have an internet connection to renew online.\r\nPlease click the license label at the bottom left of the main screen to renew.\r\nIf you need assistance, contact Customer Support at support@vendor.example or 555-0100 Option 3.", _licensingService.BaseFeatureExpirationDate - DateTimeOffset.Now));
                        }
                    }
                    break;
            }

            // Reached by every state except trial and a missing service. The label is refreshed,
            // and the core's trial flag follows the current activation state, which the licensing
            // dialog may have changed.
            SetToolStripStatusLabel1Text();
            CentralCore.DisplayLinkCore.GetDisplayLinkCore().TrialMode = _licensingService.ActivationState ==
                                                                TenDukeClients.DesktopCommon.Enum.ActivationState.Trial;

            return true;
        }

        /// <summary>
        /// Saves the active displays panel's dock state, plus its floating bounds when it floats,
        /// under the keys MainForm_Load reads. It then shuts down the core before the base class
        /// raises FormClosing.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (allActiveDisplays != null)
            {
                core.Config.SetValue("MainWindowLayout", "ActiveDisplaysLocation", this.allActiveDisplays.DockState.ToString());

                if (this.allActiveDisplays.FloatPane?.FloatWindow != null)
                {
                    core.Config.SetValue("MainWindowLayout", "ActiveDisplaysSize_W",
                        this.allActiveDisplays.FloatPane.FloatWindow.Bounds.Width);
                    core.Config.SetValue("MainWindowLayout", "ActiveDisplaysSize_H",
                        this.allActiveDisplays.FloatPane.FloatWindow.Bounds.Height);

                    core.Config.SetValue("MainWindowLayout", "ActiveDisplaysPosition_x",
                        this.allActiveDisplays.FloatPane.FloatWindow.Bounds.X);
                    core.Config.SetValue("MainWindowLayout", "ActiveDisplaysPosition_Y",
                        this.allActiveDisplays.FloatPane.FloatWindow.Bounds.Y);
                }
            }
            this.core.ShutdownCore();

            base.OnFormClosing(e);
        }

        /// <summary>
        /// The settings, quick message, scheduler and live video windows follow one pattern. Each
        /// is created on first request if absent, then shown as a document in the dock panel.
        /// </summary>
        internal void ShowSettingsWindow()
        {
            if (this.settingsForm == null)
            {
                this.settingsForm = new Form_Settings(this._licensingService);
            }

            this.settingsForm.Show(this.dockPanel1, DockState.Document);
        }

        internal void ShowQuickMessageWindow()
        {
            if (this.quickMessageForm == null)
            {
                this.quickMessageForm = new Form_QuickMessage();
            }

            this.quickMessageForm.Show(this.dockPanel1, DockState.Document);
        }

        /// <summary>
        /// Set for 500 milliseconds after an item is added to a sequence. While it is set,
        /// LibraryItemChanged drops every selection.
        /// </summary>
        private bool _ignoreItemChanged = false;

        /// <summary>
        /// Sends a selection from the library or button bar to a window by file type. Sequences
        /// open in the sequence editor, quick messages in the quick message window, and every other
        /// type in the item preview; each window is then made the active document. Nothing happens
        /// when there is no preview window, as in the Light build, and null metadata clears the
        /// preview. FileType is compared case-sensitively.
        /// </summary>
        void LibraryItemChanged(object sender, ItemChangedArgs e)
        {
            if (this._ignoreItemChanged) return;//special step to avoid double loading sequences

            if (this.itemPreviewForm == null)
                return;

            if (e.FileMetadata == null)
            {
                this.itemPreviewForm.CurrentFile = null;
                return;
            }

            if (e.FileMetadata.FileType == "Sequence")
            {
                // The sequence editor is created and docked on first use and subscribed once to
                // its item-added event.
                if (this.sequenceEditorForm == null)
                {
                    this.sequenceEditorForm = new Form_SequenceEditor();
                    this.sequenceEditorForm.ItemAddedToSequenceEvent += ItemAddedToSequenceEvent;
                    this.sequenceEditorForm.Show(dockPanel1);
                }

                this.sequenceEditorForm.SequenceFileName = e.FileMetadata.Filename;

                // Activate is skipped when the window is already the active document.
                if (this.dockPanel1.ActiveDocument != this.sequenceEditorForm)
                    this.sequenceEditorForm.DockHandler.Activate();
            }
            else if (e.FileMetadata.FileType == "Quick Message")
            {
                if (this.quickMessageForm == null)
                {
                    this.quickMessageForm = new Form_QuickMessage();
                }

                this.quickMessageForm.Show(this.dockPanel1, DockState.Document);
                this.quickMessageForm.QuickMessageFileName = e.FileMetadata.Filename;

                if (this.dockPanel1.ActiveDocument != this.quickMessageForm)
                    this.quickMessageForm.DockHandler.Activate();
            }
            else
            {
                this.itemPreviewForm.CurrentFile = e.FileMetadata;
                if (this.dockPanel1.ActiveDocument != this.itemPreviewForm)
                    this.itemPreviewForm.DockHandler.Activate();
            }
        }

        /// <summary>
        /// Sets the ignore flag and clears it from a thread-pool task after 500 milliseconds.
        /// Selections that arrive within that time are ignored.
        /// </summary>
        void ItemAddedToSequenceEvent(object sender, EventArgs e)
        {
            this._ignoreItemChanged = true;

            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500);
                this._ignoreItemChanged = false;
            });
        }

        /// <summary>
        /// Subscribed only when the library exists, so libraryForm is set whenever this runs.
        /// </summary>
        void ItemPreviewForm_SaveItem(object sender, EventArgs e)
        {
            this.libraryForm.SaveCurrentItem();
        }

        /// <summary>
        /// KeyPreview is on, so the form sees keys before the focused child. F1 opens context help,
        /// and every other key goes to the library's key handler when there is a library.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
                ShowHelp();
            else
                this.libraryForm?.Form_Library_KeyDown(sender, e);
        }

        /// <summary>
        /// Recomputes the library's share of the left column with the same button-row arithmetic as
        /// MainForm_Load, so the button rows keep their height when the window changes size. It is
        /// skipped while minimized and before Load has created the button bar.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (this.formLoaded && this.WindowState != FormWindowState.Minimized)
            {
                var buttonsPerRow = this.buttonBarForm.flowLayoutPanel1.Width / 102;
                if (buttonsPerRow == 0)
                    buttonsPerRow = 1;
                var buttonRows = this.buttonBarForm.ButtonCount / buttonsPerRow;
                if ((this.buttonBarForm.ButtonCount % buttonsPerRow) != 0)
                    buttonRows++;

                libraryForm?.Pane.SetNestedDockingProportion((ClientSize.Height - buttonRows * 92 - 32d) / ClientSize.Height);
            }
        }

        private void ShowHelp()
        {
            // The help topic follows the active pane. Sport panels are matched by their window
            // caption, so changing a caption changes which topic opens. Anything unmatched opens
            // the table of contents. Mono gives DockPanelSuite no focus hooks, so its ActiveContent
            // stays empty there: the window holding the focus is the active one then.
            IDockContent activeContent = dockPanel1.ActiveContent ?? dockPanel1.Contents.FirstOrDefault(c => c.DockHandler.Form.ContainsFocus);
            if (activeContent == libraryForm)
            {
                Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs200.htm");
            }
            else if (activeContent == allActiveDisplays)
            {
                Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs210.htm");
            }
            else if (activeContent == buttonBarForm)
            {
                Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs180.htm");
            }
            else if (activeContent == sequenceEditorForm)
            {
                Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs160.htm");
            }
            else if (activeContent == settingsForm)
            {
                Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs170.htm");
            }
            else if (activeContent == quickMessageForm)
            {
                Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs190.htm");
            }
            else if (activeContent == liveVideoForm)
            {
                Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs220.htm");
            }
            else if (activeContent == schedulerForm)
            {
                Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs230.htm");
            }
            else if (activeContent is Form)
            {
                // Captions must match exactly, including case and spacing.
                switch ((activeContent as Form).Text)
                {
                    case "Swimming":
                        Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs60.htm");
                        break;
                    case "Diving":
                        Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs90.htm");
                        break;
                    case "Water Polo":
                        Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs110.htm");
                        break;
                    case "Synchro":
                        Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs120.htm");
                        break;
                    case "Team Scores":
                        Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs70.htm");
                        break;
                    case "Results":
                        Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs80.htm");
                        break;
                    case "MultiSport":
                        Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs140.htm");
                        break;
                    case "Twitter":
                        Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs152.htm");
                        break;
                    case "Instagram":
                        Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs154.htm");
                        break;
                    case "Track and Field":
                        Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.Topic, @"html\hs130.htm");
                        break;
                    default:
                        Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.TableOfContents);
                        break;
                }
            }
            else
            {
                Help.ShowHelp(this, "DisplayLink.chm", HelpNavigator.TableOfContents);
            }
        }

        /// <summary>
        /// Forces a full garbage collection. The designer hides this label.
        /// </summary>
        private void toolStripSplitButton1_Click_1(object sender, EventArgs e)
        {
            GC.Collect();
        }

        private void toolStripStatusLabel3_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// About reuses the splash screen with IsNotSplash set, shown modally over the main form.
        /// </summary>
        private void toolStripStatusLabel4_Click(object sender, EventArgs e)
        {
            new Form_SplashScreen(Welvanix.DisplayLink.CentralCore.DisplayLinkCore.IsLight){ IsNotSplash = true}.ShowDialog(this);
        }

        internal void ShowLiveVideoWindow()
        {
            if (this.liveVideoForm == null)
            {
                this.liveVideoForm = new Form_LiveVideo();
            }

            this.liveVideoForm.Show(this.dockPanel1, DockState.Document);
        }

        internal void ShowLiveVideoDeckLinkWindow()
        {
            if (this.liveVideoDeckLinkForm == null)
            {
                this.liveVideoDeckLinkForm = new Form_LiveVideoDeckLink();
            }

            this.liveVideoDeckLinkForm.Show(this.dockPanel1, DockState.Document);
        }

        internal void ShowSchedulerWindow()
        {
            if (this.schedulerForm == null)
            {
                this.schedulerForm = new Form_Scheduler();
            }

            this.schedulerForm.Show(this.dockPanel1, DockState.Document);
        }

        /// <summary>
        /// Toggles the schedule for all outputs together. The new state is the inverse of the first
        /// output's, and it is stored and shown on the clicked label. With no outputs the result is
        /// always Disabled, and false is stored.
        /// </summary>
        private void toolStripStatusLabel6_Click(object sender, EventArgs e)
        {
            bool schedEnabled = false;
            if (core.ActiveGraphicsOutputs.Count > 0)
            {
                schedEnabled = !core.ActiveGraphicsOutputs[0].ScheduleEnabled;
            }

            foreach (var outManager in core.ActiveGraphicsOutputs)
            {
                outManager.ScheduleEnabled = schedEnabled;
            }
            core.Config.SetValue("Schedule", "Enabled", schedEnabled);

            ((ToolStripStatusLabel)sender).Text = schedEnabled ? "Enabled" : "Disabled";
        }



        /// <summary>
        /// Opens the licensing dialog from the license label and acts on the state it leaves.
        /// Invalid exits, Trial reports the days left, and anything else that is not Licensed,
        /// including a missing service, reports expiry and exits. The label and the core's trial
        /// flag are refreshed afterwards. In the Light build it does nothing.
        /// </summary>
        private void ToolStripStatusLabel1Click(object sender, EventArgs e)
        {
            if (CentralCore.DisplayLinkCore.IsLight)
            {
                return;
            }

            this.OpenLicensingWindow();
            if (_licensingService?.ActivationState == TenDukeClients.DesktopCommon.Enum.ActivationState.Invalid)
            {
                MessageBox.Show(this, "License invalid. DisplayLink will now exit");
                Application.Exit();
            }
            else if (_licensingService?.ActivationState == TenDukeClients.DesktopCommon.Enum.ActivationState.Trial)
            {
                MessageBox.Show(this, $"Continuing Trial Mode for {this._licensingService?.TrialPeriodDaysRemaining} more days");
            }
            else if (_licensingService?.ActivationState != TenDukeClients.DesktopCommon.Enum.ActivationState.Licensed)
            {
                MessageBox.Show(this, $"License expired. DisplayLink will now exit");
                Application.Exit();
            }

            this.SetToolStripStatusLabel1Text();

            CentralCore.DisplayLinkCore.GetDisplayLinkCore().TrialMode = _licensingService?.ActivationState ==
                                                                TenDukeClients.DesktopCommon.Enum.ActivationState.Trial;
        }

        /// <summary>
        /// Settings take precedence. A pending exit closes the form here only when settings were
        /// not requested.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            if (openSettings)
            {
                ShowSettingsWindow();
                openSettings = false;
            }
            else if (mustExit)
            {
                this.Close();
            }
        }


        [DebuggerHidden]
        private void toolStripSplitButton2_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the license activation dialog modally, then copies the activation state to the
        /// core's trial flag and the licensed feature names to the core. A feature counts when its
        /// status is Licensed or Trial and its key contains Feature. DLPlus and Feature are removed
        /// and the rest trimmed, so DLPlus Video Feature becomes Video. The query is deferred, so
        /// it reads the service's features again each time core.LicenseFeatures is enumerated. Any
        /// exception is caught and dropped.
        /// </summary>
        private void OpenLicensingWindow()
        {
            if (CentralCore.DisplayLinkCore.IsLight)
            {
                return;
            }

            // The logger writes to the debug output through the Debug logger provider.
            var logger = new Microsoft.Extensions.Logging.Debug.DebugLoggerProvider().CreateLogger("_licensingService");
            try
            {
                var manager = new LicenseActivationForm(this._licensingService, logger);
                manager.ShowDialog(this);
                logger.LogInformation($"A1: {_licensingService?.ActivationState}");
                core.TrialMode = _licensingService?.ActivationState == TenDukeClients.DesktopCommon.Enum.ActivationState.Trial;

                core.LicenseFeatures = _licensingService?.LicensedFeatures.Where(kvp => (kvp.Value.StatusType == TenDukeClients.Services.Models.FeatureStatusType.Licensed || kvp.Value.StatusType == TenDukeClients.Services.Models.FeatureStatusType.Trial) && kvp.Key.Contains("Feature")).Select(kvp => kvp.Key.Replace("DLPlus", string.Empty).Replace("Feature", string.Empty).Trim());
                // A restart is offered only when the dialog reports a change and the resulting
                // state is Licensed.
                if (manager.LicenseChanged)
                {
                    if (this._licensingService?.ActivationState == TenDukeClients.DesktopCommon.Enum.ActivationState.Licensed)
                    {
                        if (MessageBox.Show(this, "DisplayLink+ is activated, a restart may be required to reflect changes in newly licensed features\r\n\r\nWould you like to restart now?", "Activated", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            RestartClient();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Sets the license label from the activation state. Licensed with under 90 hours left
        /// shows red with whole days, a null expiration shows NEVER in black, and anything else
        /// shows the expiry in short date format. Trial shows red with the days remaining, and
        /// Invalid leaves the label untouched. Other states show only the organization name, and a
        /// missing service shows the bare prefix.
        /// </summary>
        private void SetToolStripStatusLabel1Text()
        {
            if (CentralCore.DisplayLinkCore.IsLight)
            {
                return;
            }

            if (_licensingService?.ActivationState != null)
            {
                switch (this._licensingService.ActivationState)
                {
                    case TenDukeClients.DesktopCommon.Enum.ActivationState.Invalid:
                        break;
                    case TenDukeClients.DesktopCommon.Enum.ActivationState.Licensed:
                        if (_licensingService.BaseFeatureExpirationDate - DateTimeOffset.Now < new TimeSpan(90, 0, 0))
                        {
                            toolStripStatusLabel1.ForeColor = Color.Red;
                            toolStripStatusLabel1.Text =
                                $"Licensed to: {_licensingService.OrganizationName} (Expires in: {_licensingService.BaseFeatureExpirationDate - DateTimeOffset.Now:%d} day(s))";
                        }
                        else if (_licensingService.BaseFeatureExpirationDate == null)
                        {
                            toolStripStatusLabel1.ForeColor = Color.Black;
                            toolStripStatusLabel1.Text = $"Licensed to: {_licensingService.OrganizationName} (Expires: NEVER)";
                        }
                        else
                        {
                            toolStripStatusLabel1.ForeColor = Color.Black;
                            toolStripStatusLabel1.Text = $"Licensed to: {_licensingService.OrganizationName} (Expires: {_licensingService.BaseFeatureExpirationDate:d})";
                        }
                        break;
                    case TenDukeClients.DesktopCommon.Enum.ActivationState.Trial:
                        toolStripStatusLabel1.ForeColor = Color.Red;
                        toolStripStatusLabel1.Text = $"Trial Mode ends in: {_licensingService.TrialPeriodDaysRemaining} Day(s)";
                        break;
                    default:
                        toolStripStatusLabel1.Text = "Licensed to: " + _licensingService.OrganizationName;
                        break;
                }
            }
            else
            {
                toolStripStatusLabel1.Text = "Licensed to: " + _licensingService?.OrganizationName;
            }
        }

        /// <summary>
        /// Shows the same tip window again if it is hidden, creating it if none exists. A visible
        /// window is left as it is.
        /// </summary>
        private void toolStripStatusLabel3_Click_1(object sender, EventArgs e)
        {
            if (_tipForm == null)
            {
                _tipForm = new Form_TipOfTheDay();
            }
            if (!_tipForm.Visible)
            {
                _tipForm.Show(this);
            }
        }

        /// <summary>
        /// Opens the same help as F1, chosen by the active pane.
        /// </summary>
        private void toolStripHelpLabel_Click_1(object sender, EventArgs e)
        {
            ShowHelp();
        }


    }
}
