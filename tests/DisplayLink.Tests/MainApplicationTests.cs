/*
 * Starts the main program inside a fresh AppDomain and works it like a user. A Driver created in
 * that domain runs the program's entry point on an STA thread, while a background thread works
 * through text steps such as "terms:accept", "click:Settings" or "look". Each step waits for its
 * window, acts on the window's thread and records what it saw as "kind:value" lines, which come
 * back as an array. The data folder is passed through XDG_CONFIG_HOME, so each test gets its own
 * settings, and the tests then check the recorded lines and the files the program wrote there. A
 * test input module supplies a Scoreboard window for the button bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Welvanix.DisplayLink;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Xunit;

namespace DisplayLink.Tests
{
    /// <summary>An input module with one window, for the button bar.</summary>
    [ModuleName("Test Window Input")]
    public class TestWindowInput : TestInputBase, IDataInput
    {
        /// <summary>
        /// Hides the base WindowList with one window name. It shows up as the Scoreboard button and
        /// as the "Test Window Input: Scoreboard" entry in settings.
        /// </summary>
        public new List<string> WindowList => new List<string> { "Scoreboard" };
    }

    /// <summary>
    /// The main application as its start program runs it, with the refusing licence stand-in:
    /// each run is a start of the program in an application domain of its own (the core is one per
    /// domain) with its data in a fresh folder, worked through by a Driver as a user would.
    /// </summary>
    public class MainApplicationTests
    {
        static readonly string BinFolder = Path.GetDirectoryName(new Uri(typeof(MainApplicationTests).Assembly.CodeBase).LocalPath);

        internal static string NewDataFolder()
        {
            // Each call makes a new folder under the temp path, named by a GUID in its 32-digit
            // form without dashes, so separate runs do not share settings.
            string folder = Path.Combine(Path.GetTempPath(), "MainApplicationTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Runs the program built beside the tests, where the test plug-ins lie.
        /// </summary>
        internal static string[] Run(string dataFolder, string args, params string[] steps) => RunFrom(BinFolder, dataFolder, args, steps);

        /// <summary>Starts the program that lies in the folder (the test folder, or its own without the test plug-ins).</summary>
        internal static string[] RunFrom(string appFolder, string dataFolder, string args, params string[] steps)
        {
            // Environment variables are process-wide, so both the new domain and the program see
            // this data folder; the old value is restored in finally.
            string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dataFolder);
            // ApplicationBase makes the program's own assemblies resolve from appFolder.
            AppDomain domain = AppDomain.CreateDomain("MainApplication", null, new AppDomainSetup { ApplicationBase = appFolder });
            try
            {
                // Driver derives from MarshalByRefObject, so this returns a proxy and Run executes
                // in the new domain. It is loaded from the test assembly in BinFolder even when
                // appFolder is the program's own folder.
                var driver = (Driver)domain.CreateInstanceFromAndUnwrap(Path.Combine(BinFolder, "DisplayLink.Tests.dll"), typeof(Driver).FullName);
                string[] seen = null;
                // Any exception out of Run becomes a single error line instead of ending the
                // thread unhandled.
                var thread = new Thread(() =>
                {
                    try
                    {
                        seen = driver.Run(Path.Combine(appFolder, "Welvanix.DisplayLink.MainApplication.exe"), args, steps);
                    }
                    catch (Exception ex)
                    {
                        seen = new[] { "error:" + ex };
                    }
                });
                // Windows Forms needs a single-threaded apartment on the thread that runs the
                // program's message loop.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // Two minutes bound a run whose program never ends.
                Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the program did not end");
                return seen;
            }
            finally
            {
                // The domain stays loaded: X calls back into the error handler its windowing set up.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
            }
        }

        static string Config(string dataFolder)
        {
            // Reads the full program's settings file under Shared.
            return File.ReadAllText(Path.Combine(dataFolder, "Welvanix", "Shared", "DisplayLink.xml"));
        }

        /// <summary>
        /// Writes one graphical output named Board, 64 by 32, full colour, using the Generic Output
        /// module. The file parameter lets the light start write DisplayLinkLite.xml instead.
        /// </summary>
        internal static void WriteOutputConfig(string dataFolder, string file = "DisplayLink.xml")
        {
            string shared = Path.Combine(dataFolder, "Welvanix", "Shared");
            Directory.CreateDirectory(shared);
            File.WriteAllText(Path.Combine(shared, file),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><profile><section name=\"GraphicalOutputs\">" +
                "<entry name=\"GraphicalOutputCount\">1</entry><entry name=\"Output_0.Module\">Generic Output</entry>" +
                "<entry name=\"Output_0.Nickname\">Board</entry><entry name=\"Output_0.Width\">64</entry>" +
                "<entry name=\"Output_0.Height\">32</entry><entry name=\"Output_0.Color\">Full Color</entry></section></profile>");
        }

        /// <summary>
        /// Returns the last line of a kind, or null when the run recorded none, as for contents
        /// after Cancel.
        /// </summary>
        static string Seen(string[] seen, string kind) => seen.LastOrDefault(s => s.StartsWith(kind + ":"));

        [Fact]
        public void FullStartShowsTermsLicenceAndMainWindowAndClosingSavesTheLayoutAndShutsTheCoreDown()
        {
            string data = NewDataFolder();
            // The folder has no output config, so the no-outputs question must appear, and
            // "ask:No" answers it.
            string[] seen = Run(data, "", "terms:accept", "ask:No", "look", "close");

            Assert.Contains("ask:There are no graphical outputs set up. What would you like to do?", seen);
            Assert.Equal("status:Licensed to: |Scheduler:|Disabled|Help|Tips|About", Seen(seen, "status"));
            Assert.Equal("contents:Active Display=DockTop|Buttons=DockLeft|Library=DockLeft|Preview=Document", Seen(seen, "contents"));
            Assert.Contains("Settings", Seen(seen, "buttons").Split(':', '|'));
            Assert.Contains("Form_TipOfTheDay", Seen(seen, "forms").Split(':', '|'));
            // Closing must have written the dock location and the answered question into the
            // settings, as well as a backup file and the quick message cache.
            Assert.Contains("\"ActiveDisplaysLocation\">DockTop<", Config(data));
            Assert.Contains("\"AlreadyAskedAboutGraphicalOutput\">True<", Config(data));
            Assert.True(File.Exists(Path.Combine(data, "Welvanix", "Shared", "DisplayLink_backup.xml")));
            Assert.True(File.Exists(Path.Combine(data, "Welvanix", "DisplayLink", "QuickMessages.cache")));
        }

        [Theory]
        [InlineData("Yes", "contents:Active Display=DockTop|Buttons=DockLeft|Library=DockLeft|Preview=Document|Settings=Document", true)]
        [InlineData("Cancel", null, false)]
        public void TheNoOutputsQuestionOpensSettingsOrExits(string answer, string contents, bool remembered)
        {
            string data = NewDataFolder();
            // Cancel ends the program, so the next step is "end" instead of "look", and no
            // contents line exists.
            string[] seen = Run(data, "", "terms:accept", "ask:" + answer, answer == "Cancel" ? "end" : "look", "close");
            Assert.Equal(contents, Seen(seen, "contents"));
            Assert.Equal(remembered, Config(data).Contains("AlreadyAskedAboutGraphicalOutput"));
        }

        [Fact]
        public void DecliningTheTermsExits()
        {
            // Declining raises a message box answered OK; "end" then stops the steps while the
            // program exits.
            string[] seen = Run(NewDataFolder(), "", "terms:decline", "msg:OK", "end");
            Assert.Contains("msg:You must accept the TERMS OF USE to use DisplayLink Plus", seen);
        }

        [Fact]
        public void LightStartHasNoLicenceTermsOrLibraryAndSettingsWithoutOutputs()
        {
            string data = NewDataFolder();
            WriteOutputConfig(data, "DisplayLinkLite.xml");
            // "/lite" is passed as one argument. The lite settings file already has an output, and
            // OutputsAgain rebuilds the outputs after Settings has opened.
            string[] seen = Run(data, "/lite", "look", "click:Settings", "look", "script:OutputsAgain", "close");
            Assert.DoesNotContain(seen, s => s.StartsWith("terms") || s.StartsWith("ask") || s.StartsWith("error"));
            Assert.Equal("status:Help|Tips|About", Seen(seen, "status"));
            // Takes the first buttons line, from the look before Settings was opened.
            Assert.Equal("buttons:Settings|Scoreboard", seen.First(s => s.StartsWith("buttons:")));
            Assert.Equal("contents:Buttons=DockLeft|Settings=Document", Seen(seen, "contents"));
            // The lite Settings window hides the graphical outputs group.
            Assert.Equal("outputs:False", Seen(seen, "outputs"));
        }

        [Fact]
        public void SettingsRefuseOutputsPastTheLicenceAndSaveTheEnabledButtonsForTheButtonBar()
        {
            string data = NewDataFolder();
            // The licence message refuses Add in settings. The Scoreboard item is then unchecked,
            // and Save raises the restart question, answered No.
            string[] seen = Run(data, "", "terms:accept", "ask:Yes", "look", "click:Add", "msg:OK",
                "uncheck:Test Window Input: Scoreboard", "click:Save", "msg:No", "close");
            Assert.Contains("General Options", Seen(seen, "tree").Split(':', '|'));
            Assert.Contains("Test Window Input", Seen(seen, "tree").Split(':', '|'));
            Assert.Contains("Scoreboard", Seen(seen, "buttons").Split(':', '|'));
            Assert.Contains("msg:Your License allows only 0 graphical outputs", seen);
            Assert.Contains(seen, s => s.StartsWith("msg:DisplayLink Plus requires a restart"));
            // The disabled button is stored as a False entry keyed by module and window name.
            Assert.Contains("\"Enable_Test Window Input_Scoreboard\">False<", Config(data));

            // The next start reads that entry, and its button bar leaves Scoreboard out.
            seen = Run(data, "", "terms:accept", "look", "close");
            Assert.DoesNotContain("Scoreboard", Seen(seen, "buttons").Split(':', '|'));
        }

        [Fact]
        public void AnsweringYesToTheRestartQuestionClosesTheProgramAndStartsItAgainUnderMono()
        {
            string data = NewDataFolder();
            // Answering Yes closes this program and starts another process; this run must still
            // end without an error.
            string[] seen = Run(data, "", "terms:accept", "ask:Yes", "uncheck:Test Window Input: Scoreboard", "click:Save", "msg:Yes");
            Assert.DoesNotContain(seen, s => s.StartsWith("error:"));
            // The new program is mono running the same executable with this run's data folder.
            string cmdline = "mono\0" + Path.Combine(BinFolder, "Welvanix.DisplayLink.MainApplication.exe") + "\0";
            string pid = null;
            // Tries up to 100 times, 200 ms apart, giving the new process about 20 s to appear.
            // The sleep sits in the loop's step part, so it follows each failed search.
            for (int i = 0; i < 100 && pid == null; i++, Thread.Sleep(200))
                pid = Directory.GetDirectories("/proc").Select(Path.GetFileName).FirstOrDefault(p =>
                {
                    // A process can end or be unreadable while it is being scanned, so any read
                    // failure counts as no match.
                    try { return File.ReadAllText("/proc/" + p + "/cmdline") == cmdline && File.ReadAllText("/proc/" + p + "/environ").Contains("XDG_CONFIG_HOME=" + data + "\0"); }
                    catch (Exception) { return false; }
                });
            Assert.NotNull(pid);
            // The restarted program is killed so that it does not outlive the test.
            System.Diagnostics.Process.GetProcessById(int.Parse(pid)).Kill();
        }

        [Fact]
        public void SchedulerLabelTipsAboutAndTheResizeCommandWork()
        {
            string data = NewDataFolder();
            WriteOutputConfig(data);
            // The four forms lines should show Form_TipOfTheDay open at the first look, gone after
            // the Close click, back after Tips, and still open after About and the dock step.
            string[] seen = Run(data, "", "terms:accept", "look", "click:Close", "click:Disabled", "look", "click:Tips", "look",
                "click:About", "about", "dock:LeftOfPrimary", "look", "close");
            Assert.DoesNotContain(seen, s => s.StartsWith("ask:"));
            Assert.Contains("scheduler:Enabled", seen);
            Assert.Contains("\"Enabled\">True<", Config(data));
            // Gives one bool per look, in recording order.
            Assert.Equal(new[] { true, false, true, true }, seen.Where(s => s.StartsWith("forms:")).Select(s => s.Contains("Form_TipOfTheDay")));
            Assert.Contains("about:DisplayLink Plus", seen);
            // The window line holds the state, the offset from the working area's top-left, and
            // the width minus the area's width. After docking left of the primary screen, the
            // window sits at 0,0 and is 100 pixels narrower than the area.
            Assert.Equal("window:Normal|0,0|-100", Seen(seen, "window"));
        }
    }

    /// <summary>
    /// Runs the program in its own domain and works its windows from a second thread, step by step:
    /// each step waits for its window, then acts on the window's thread; what it sees is returned.
    /// </summary>
    public partial class Driver : MarshalByRefObject
    {
        /// <summary>
        /// Lines added by the worker thread and read by Run; every access locks this list.
        /// </summary>
        readonly List<string> seen = new List<string>();
        /// <summary>
        /// The thread that runs the program, aborted to end the run.
        /// </summary>
        Thread uiThread;

        public string[] Run(string exe, string args, string[] steps)
        {
            // Run is called on RunFrom's STA thread, which becomes the program's window thread.
            uiThread = Thread.CurrentThread;
            // The program ends its process once its window closes; the run ends here instead.
            Application.ThreadExit += (sender, e) => uiThread.Abort();
            // The step thread is a background thread, so it does not keep the process alive if the
            // steps stall.
            new Thread(() => Work(steps)) { IsBackground = true }.Start();
            try
            {
                // The program's entry point runs on this thread, with no arguments or with the
                // whole args string as one argument.
                AppDomain.CurrentDomain.ExecuteAssembly(exe, args.Length == 0 ? new string[0] : new[] { args });
            }
            catch (ThreadAbortException)
            {
                // ResetAbort cancels the abort so that Run can return the lines.
                Thread.ResetAbort();
            }
            lock (seen)
                return seen.ToArray();
        }

        internal void See(string s)
        {
            lock (seen)
                seen.Add(s);
        }

        /// <summary>
        /// OpenForms is copied into an ArrayList before filtering, so forms opening or closing on
        /// the window thread do not disturb the enumeration. Disposed and hidden forms are left
        /// out.
        /// </summary>
        static List<Form> Forms() => new ArrayList(Application.OpenForms).Cast<Form>().Where(f => !f.IsDisposed && f.Visible).ToList();

        static Form Wait(Func<Form, bool> match)
        {
            for (int i = 0; i < 300; i++)
            {
                Form form = Forms().FirstOrDefault(match);
                if (form != null)
                    return form;
                Thread.Sleep(100);
            }
            throw new TimeoutException();
        }

        /// <summary>
        /// The main window counts only once its formLoaded field is true and no modal form is open,
        /// so a step that follows a dialog waits for the dialog to close.
        /// </summary>
        internal static Form Main() => Wait(f => f.GetType().Name == "MainForm" && (bool)Field(f, "formLoaded") && !Forms().Any(d => d.Modal));

        /// <summary>
        /// Reads an instance field by name, whether public or not.
        /// </summary>
        internal static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        /// <summary>
        /// Yields every descendant control depth first, each before its children.
        /// </summary>
        internal static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>
        /// Ampersands are removed, so "&amp;Save" matches "Save". Only visible buttons count, and
        /// the first match is clicked.
        /// </summary>
        internal static void Click(object form, string text) => All((Control)form).OfType<Button>().First(b => b.Text.Replace("&", "") == text && b.Visible).PerformClick();

        void Work(string[] steps)
        {
            try
            {
                foreach (string step in steps)
                {
                    // Each step starts after 300 ms, giving the previous action time to take
                    // effect.
                    Thread.Sleep(300);
                    // The step is split at the first colon only, so "uncheck:Test Window Input:
                    // Scoreboard" keeps "Test Window Input: Scoreboard" as its argument.
                    string[] parts = step.Split(new[] { ':' }, 2);
                    string arg = parts.Length > 1 ? parts[1] : null;
                    Form form;
                    switch (parts[0])
                    {
                        case "terms":
                            form = Wait(f => f.GetType().Name == "Form_LicenseAgreement");
                            See(step);
                            // BeginInvoke is used because accepting or declining may open the next
                            // modal window, which Invoke would wait on.
                            form.BeginInvoke(new Action(() =>
                            {
                                // The first check box is checked only when accepting.
                                All(form).OfType<CheckBox>().First().Checked = arg == "accept";
                                Click(form, arg == "accept" ? "Accept" : "Decline");
                            }));
                            break;
                        case "ask":
                            form = Wait(f => f.GetType().Name == "MyMessageBox");
                            See("ask:" + form.Controls.OfType<Label>().First().Text);
                            // Presses the button whose DialogResult name equals the argument, such
                            // as "Yes", "No" or "Cancel".
                            form.BeginInvoke(new Action(() => form.Controls.OfType<Button>().First(b => b.DialogResult.ToString() == arg).PerformClick()));
                            break;
                        case "msg":
                            form = Wait(f => f.GetType().Name == "MessageBoxForm");
                            // The message text is read from the box's non-public string fields,
                            // leaving out nulls and the caption, and the values are joined by '|'.
                            See("msg:" + string.Join("|", form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(fi => fi.FieldType == typeof(string)).Select(fi => fi.GetValue(form)).Where(v => v != null && (string)v != form.Text)));
                            form.BeginInvoke(new Action(() => All(form).OfType<Button>().First(b => b.Text.Replace("&", "") == arg).PerformClick()));
                            break;
                        case "about":
                            form = Wait(f => f.GetType().Name == "Form_SplashScreen");
                            // Only control texts starting with "DisplayLink" are recorded before
                            // the splash window is closed.
                            See("about:" + string.Join("|", All(form).Select(c => c.Text).Where(t => t.StartsWith("DisplayLink"))));
                            form.BeginInvoke(new Action(() => form.Close()));
                            break;
                        case "look":
                            form = Main();
                            // Invoke waits, so the look's lines are complete before the next step
                            // begins.
                            form.Invoke(new Action(() => Look(form)));
                            break;
                        case "click":
                            form = Main();
                            form.BeginInvoke(new Action(() =>
                            {
                                var strip = (StatusStrip)Field(form, "statusStrip1");
                                // A status strip item with the text is clicked if there is one;
                                // otherwise the button in the last open form that has a visible
                                // button of that text, such as Add or Save in Settings.
                                ToolStripItem item = strip.Items.Cast<ToolStripItem>().FirstOrDefault(i => i.Text == arg);
                                if (item != null)
                                    item.PerformClick();
                                else
                                    Click(Forms().Last(f => All(f).OfType<Button>().Any(b => b.Text == arg && b.Visible)), arg);
                            }));
                            break;
                        case "uncheck":
                            form = Main();
                            form.Invoke(new Action(() =>
                            {
                                CheckedListBox list = All(form).OfType<CheckedListBox>().First();
                                // The item is found by its full text in the first checked list box
                                // under the main window.
                                list.SetItemChecked(list.Items.IndexOf(arg), false);
                            }));
                            break;
                        case "dock":
                            form = Main();
                            // The argument is parsed as a ScreenDockPosition name and handed to
                            // the core.
                            form.Invoke(new Action(() => Welvanix.DisplayLink.CentralCore.DisplayLinkCore.GetDisplayLinkCore().SetScreenDock(
                                (LanviTia.VirtualMeets.Common.ScreenDockPosition)Enum.Parse(typeof(LanviTia.VirtualMeets.Common.ScreenDockPosition), arg))));
                            break;
                        case "close":
                            form = Main();
                            // BeginInvoke is used because closing ends the window thread's run
                            // through the ThreadExit handler.
                            form.BeginInvoke(new Action(() => form.Close()));
                            break;
                        case "script":
                            Script(arg);
                            break;
                        case "end":
                            // Stops sending steps; used where the program exits on its own.
                            return;
                        default:
                            // Any other step name goes to LibraryStep with the same argument.
                            LibraryStep(parts[0], arg);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failing step is recorded and the window thread aborted, so Run returns instead
                // of waiting for the two-minute limit.
                See("error:" + ex);
                uiThread.Abort();
            }
        }

        /// <summary>What the main window shows: its dock windows, buttons, status labels and open windows.</summary>
        void Look(Form main)
        {
            var dockPanel = (DockPanel)Field(main, "dockPanel1");
            // Hidden and Unknown contents are left out and the rest sorted, so the contents line
            // is stable, as in "Buttons=DockLeft|Preview=Document".
            See("contents:" + string.Join("|", dockPanel.Contents.Cast<DockContent>().Where(c => c.DockState != DockState.Hidden && c.DockState != DockState.Unknown).Select(c => c.Text + "=" + c.DockState).OrderBy(s => s)));
            var buttonBar = (Form)Field(main, "buttonBarForm");
            See("buttons:" + string.Join("|", All(buttonBar).OfType<Button>().Select(b => b.Text)));
            var strip = (StatusStrip)Field(main, "statusStrip1");
            // Status items that are unavailable or have empty text are left out.
            See("status:" + string.Join("|", strip.Items.Cast<ToolStripItem>().Where(i => i.Available && i.Text != "").Select(i => i.Text)));
            See("scheduler:" + ((ToolStripItem)Field(main, "StatusLabelScheduler")).Text);
            See("forms:" + string.Join("|", Forms().Select(f => f.GetType().Name)));
            Rectangle area = Screen.GetWorkingArea(main);
            // Position is measured from the working area of the main window's screen, and width as
            // the difference from that area's width.
            See("window:" + main.WindowState + "|" + (main.Left - area.Left) + "," + (main.Top - area.Top) + "|" + (main.Width - area.Width));
            var settings = (Form)Field(main, "settingsForm");
            // The tree and outputs lines are recorded only while the settings window is visible.
            if (settings != null && settings.Visible)
            {
                See("tree:" + string.Join("|", All(settings).OfType<TreeView>().First().Nodes.Cast<TreeNode>().Select(n => n.Text)));
                // Records whether the group box whose title starts with "Graphical Outputs" is
                // visible; the light start expects False.
                See("outputs:" + All(settings).OfType<GroupBox>().First(g => g.Text.StartsWith("Graphical Outputs")).Visible);
            }
        }
    }
}
