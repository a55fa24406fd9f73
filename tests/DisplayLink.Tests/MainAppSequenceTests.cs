using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.MainApplicationBase;
using Xunit;

namespace DisplayLink.Tests
{
    /// <summary>
    /// The sequence editor, scheduler, quick messages and live video windows of the main application,
    /// each run a start of the real program from its own folder (no test plug-ins or video devices
    /// beside it) in an application domain of its own, with its data in a fresh folder and one
    /// Generic Output configured; a script works the windows from a second thread as a user would.
    /// </summary>
    public class MainAppSequenceTests
    {
        static readonly string BinFolder = Path.GetDirectoryName(new Uri(typeof(MainAppSequenceTests).Assembly.CodeBase).LocalPath);
        static readonly string AppFolder = Path.GetFullPath(Path.Combine(BinFolder, "..", "..", "..", "..", "..",
            "016_WelvanixDisplayLinkMainApplication", "bin", new DirectoryInfo(BinFolder).Parent.Name, "net48"));

        static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "MainAppSequenceTests", Guid.NewGuid().ToString("N"));
            string shared = Path.Combine(folder, "Welvanix", "Shared");
            Directory.CreateDirectory(shared);
            File.WriteAllText(Path.Combine(shared, "DisplayLink.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><profile><section name=\"GraphicalOutputs\">" +
                "<entry name=\"GraphicalOutputCount\">1</entry><entry name=\"Output_0.Module\">Generic Output</entry>" +
                "<entry name=\"Output_0.Nickname\">Board</entry><entry name=\"Output_0.Width\">64</entry>" +
                "<entry name=\"Output_0.Height\">32</entry><entry name=\"Output_0.Color\">Full Color</entry></section></profile>");
            foreach (var image in new[] { ("red.png", Color.Red), ("blue.png", Color.Blue) })
                using (var bitmap = new Bitmap(64, 32))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                        g.Clear(image.Item2);
                    bitmap.Save(Path.Combine(folder, image.Item1));
                }
            return folder;
        }

        static string[] Run(string dataFolder, string script)
        {
            string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dataFolder);
            try
            {
                AppDomain domain = AppDomain.CreateDomain("MainApplication", null, new AppDomainSetup { ApplicationBase = AppFolder });
                var driver = (ScriptDriver)domain.CreateInstanceFromAndUnwrap(Path.Combine(BinFolder, "DisplayLink.Tests.dll"), typeof(ScriptDriver).FullName);
                string[] seen = null;
                var thread = new Thread(() => seen = driver.Run(Path.Combine(AppFolder, "Welvanix.DisplayLink.MainApplication.exe"), script, dataFolder));
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the program did not end");
                Assert.DoesNotContain(seen, s => s.StartsWith("error:"));
                return seen;
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
            }
        }

        [Fact]
        public void SequenceEditorAddsEditsSavesOpensAndSends()
        {
            string data = NewDataFolder();
            string[] seen = Run(data, nameof(Sequence));
            Assert.Equal(new[]
            {
                "rows:red.png|2 sec|None|1 sec",
                "rows:blue.png|5 sec|None|1 sec;red.png|2 sec|None|1 sec",
                "rows:blue.png|1:05|None|1 sec;blue.png|2 sec|Fade|1 sec",
                "saved:show.seq|True",
                "display:Sequence: show.seq",
                "display:Graphic: blue.png",
                "rows:blue.png|1:05|None|1 sec;blue.png|2 sec|Fade|1 sec",
                "loop:False|3|1:08",
            }, seen);
        }

        static void Sequence(ScriptDriver d)
        {
            string red = Path.Combine(d.Data, "red.png"), blue = Path.Combine(d.Data, "blue.png");
            Form main = d.Main();
            d.Do(() => d.ClickButton(d.Field(main, "buttonBarForm"), "Sequence Editor"));
            var editor = (Form_SequenceEditor)d.Ui(() => d.Field(main, "sequenceEditorForm"));
            var list = (ObjectListView)d.Field(editor, "objectListView1");
            Action rows = () => d.See("rows:" + d.Ui(() => string.Join(";", list.Items.Cast<ListViewItem>().Select(i =>
                string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(s => s.Text))))));

            // Add Item appends the chosen file, with its image and item options.
            d.Do(() => d.ClickButton(editor, "Add Item"));
            d.FileDialog(red, "Open");
            d.Answer("Form_ImageOptionsDialog", "OK");
            d.Answer("Form_SeqItemOptions", "OK", f => ((Form_SeqItemOptions)f).Duration = TimeSpan.FromSeconds(2));
            rows();

            // A file dropped on the first row goes in before it.
            d.Do(() =>
            {
                Rectangle row = list.RectangleToScreen(list.Items[0].Bounds);
                var drag = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { blue }), 0, row.X + 40, row.Y + 2, DragDropEffects.All, DragDropEffects.None);
                list.DropSink.Enter(drag);
                list.DropSink.Drop(drag);
            });
            d.Answer("Form_ImageOptionsDialog", "OK");
            d.Answer("Form_SeqItemOptions", "OK");
            rows();

            // The cells: a duration and a transition through their popups, a file name typed.
            d.Do(() => list.StartCellEdit((OLVListItem)list.Items[0], 2));
            d.Answer("Control_DurationPopup", "OK", f => ((Control_DurationPopup)f).Value = TimeSpan.FromSeconds(65));
            d.Ui(() => list.PossibleFinishCellEditing());
            d.Do(() => list.StartCellEdit((OLVListItem)list.Items[1], 3));
            d.Answer("Control_TransitionPopup", "OK", f => ((Control_TransitionPopup)f).Transition = Transition.Fade);
            d.Ui(() => list.PossibleFinishCellEditing());
            d.Ui(() =>
            {
                list.StartCellEdit((OLVListItem)list.Items[1], 1);
                list.Controls.OfType<Control_FileNameEditor>().Single().Value = blue;
                return list.PossibleFinishCellEditing();
            });
            rows();

            // Three times round, saved as a .seq file, sent; then one item sent.
            d.Ui(() => ((NumericUpDown)d.Field(editor, "NumericIterations")).Value = 3);
            d.Do(() => d.ClickButton(editor, "Save As"));
            d.FileDialog(Path.Combine(d.Data, "show"), "Save");
            d.See("saved:" + d.Ui(() => Path.GetFileName(editor.SequenceFileName)) + "|" + File.Exists(Path.Combine(d.Data, "show.seq")));
            d.Ui(() => d.ClickButton(editor, "Send"));
            d.See("display:" + d.DisplayText());
            d.Ui(() =>
            {
                list.SelectedObject = list.GetModelObject(1);
                ((ToolStripMenuItem)d.Field(editor, "sendItemToDisplayToolStripMenuItem")).PerformClick();
            });
            Thread.Sleep(500);
            d.See("display:" + d.DisplayText());

            // Opened again from a new sequence.
            d.Ui(() => editor.SequenceFileName = null);
            d.Do(() => d.ClickButton(editor, "Open"));
            d.FileDialog(Path.Combine(d.Data, "show.seq"), "Open");
            rows();
            d.See("loop:" + d.Ui(() => ((RadioButton)d.Field(editor, "RadioLoopForever")).Checked + "|" +
                ((NumericUpDown)d.Field(editor, "NumericIterations")).Value + "|" + ((TextBox)d.Field(editor, "TextBoxRunTime")).Text));
        }

        [Fact]
        public void SchedulerAddsAndEditsEventsKeptInSchedulerXmlForTheCoresSchedule()
        {
            string data = NewDataFolder();
            string[] seen = Run(data, nameof(Schedule));
            Assert.Equal(new[] { "events:red.png=" + Path.Combine(data, "red.png") }, seen);
            Assert.Contains("<Tag>" + Path.Combine(data, "red.png") + "</Tag>", File.ReadAllText(Path.Combine(data, "Welvanix", "DisplayLink", "Scheduler.xml")));

            seen = Run(data, nameof(Reschedule));
            Assert.Equal(new[] { "events:red.png=" + Path.Combine(data, "red.png"), "events:LIVE VIDEO (2)=*VIDEO(2)" }, seen);
            seen = Run(data, nameof(Reschedule));
            Assert.Equal("events:LIVE VIDEO (2)=*VIDEO(2)", seen[0]);
        }

        static void SeeEvents(ScriptDriver d) =>
            d.See("events:" + d.Ui(() => string.Join(";", DisplayLinkCore.GetDisplayLinkCore().ScheduledEvents.Cast<PrivoTra.Calendars.Appointment>().Select(a => a.Text + "=" + a.Tag))));

        static void Schedule(ScriptDriver d)
        {
            Form main = d.Main();
            d.Do(() => d.ClickButton(d.Field(main, "buttonBarForm"), "Scheduler"));
            var scheduler = (Form)d.Ui(() => d.Field(main, "schedulerForm"));
            d.Do(() => ((ToolStripButton)d.Field(scheduler, "ToolStripButtonNew")).PerformClick());
            d.Answer("Form_AddEditScheduledEvent", "OK", f => ((Form_AddEditScheduledEvent)f).DisplayItem = Path.Combine(d.Data, "red.png"));
            SeeEvents(d);
        }

        /// <summary>After a restart: the event is there; opened (as a double-click does) it becomes live input 2.</summary>
        static void Reschedule(ScriptDriver d)
        {
            Form main = d.Main();
            SeeEvents(d);
            var calendar = (PrivoTra.Calendars.ComboCalendar)d.Ui(() => d.Field(d.Field(main, "schedulerForm"), "comboCalendar1"));
            d.Do(() =>
            {
                DisplayLinkCore.GetDisplayLinkCore().ScheduledEvents[0].Selected = true;
                typeof(PrivoTra.Calendars.RootCalendar).GetMethod("OnDefault", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(calendar.CurrentCalendar, new object[] { EventArgs.Empty });
            });
            d.Answer("Form_AddEditScheduledEvent", "OK", f =>
            {
                All(f).OfType<RadioButton>().Last().Checked = true;
                ((Form_AddEditScheduledEvent)f).ComboBoxInput.SelectedItem = "2";
            });
            SeeEvents(d);
        }

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        [Fact]
        public void QuickMessagesAreEditedSentAndKeptForTheNextStart()
        {
            string data = NewDataFolder();
            Run(data, nameof(QuickMessageScript));
            Assert.Equal(new[] { "messages:Welcome|True|Gate 4|False" }, Run(data, nameof(QuickMessageScriptAgain)));
        }

        static void QuickMessageScript(ScriptDriver d)
        {
            Form main = d.Main();
            d.Do(() => d.ClickButton(d.Field(main, "buttonBarForm"), "Quick Messages"));
            var form = (Form)d.Ui(() => d.Field(main, "quickMessageForm"));
            d.Ui(() =>
            {
                All(form).OfType<TextBox>().ElementAt(0).Text = "Welcome";
                All(form).OfType<CheckBox>().ElementAt(0).Checked = true;
                All(form).OfType<TextBox>().ElementAt(1).Text = "Gate 4";
                d.ClickButton(form, "Send");
            });
        }

        static void QuickMessageScriptAgain(ScriptDriver d)
        {
            Form main = d.Main();
            var messages = DisplayLinkCore.GetDisplayLinkCore().ActiveQuickMessages;
            d.Do(() => d.ClickButton(d.Field(main, "buttonBarForm"), "Quick Messages"));
            var form = (Form)d.Ui(() => d.Field(main, "quickMessageForm"));
            d.See("messages:" + d.Ui(() => messages[0].MessageText + "|" + messages[0].Scroll + "|" + All(form).OfType<TextBox>().ElementAt(1).Text + "|" + All(form).OfType<CheckBox>().ElementAt(2).Checked));
        }

        [Fact]
        public void LiveVideoWithoutDevicesSaysSoAndTheDeckLinkProcAmpIsSavedToAndLoadedFromXml()
        {
            string[] seen = Run(NewDataFolder(), nameof(LiveVideo));
            Assert.Equal(new[]
            {
                "installed:False|False|False",
                "display:Blank",
                "inputs:Composite|Component|S-Video",
                "display:Live Video (Composite)|False",
                "input:SDI",
                "saved:1.5",
                "loaded:1.50|1.5",
            }, seen);
        }

        static void LiveVideo(ScriptDriver d)
        {
            Form main = d.Main();
            DisplayLinkCore core = DisplayLinkCore.GetDisplayLinkCore();
            d.See("installed:" + core.MatroxInstalled + "|" + core.DeckLinkInstalled + "|" + core.NdiVideoInstalled);
            d.Do(() => d.ClickButton(d.Field(main, "buttonBarForm"), "Live Video"));
            d.Ui(() => d.ClickButton(d.Field(main, "liveVideoForm"), "Start Live Video"));
            d.See("display:" + d.DisplayText());

            d.Do(() => d.ClickButton(d.Field(main, "buttonBarForm"), "Live Video DeckLink"));
            var deckLink = (Form)d.Ui(() => d.Field(main, "liveVideoDeckLinkForm"));
            d.See("inputs:" + d.Ui(() => string.Join("|", ((ComboBox)d.Field(deckLink, "ComboBoxInput")).Items.Cast<string>())));
            d.Ui(() => d.ClickButton(deckLink, "Start Video"));
            d.See("display:" + d.DisplayText() + "|" + d.Ui(() => ((Button)d.Field(deckLink, "ButtonSaveToFile")).Enabled));
            d.Ui(() => d.ClickButton(deckLink, "Stop Video"));

            // With an SDI card, last set to SDI, the window opens on SDI; the ProcAmp comes on once the
            // video runs and its settings go to an XML file and come back.
            typeof(GraphicsOutputManager).GetField("_deckLinkControl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(core.ActiveGraphicsOutputs[0], new ProcAmpCard());
            core.Config.SetValue("DeckLink", "Input0", 3);
            deckLink = d.Ui(() =>
            {
                var form = new Form_LiveVideoDeckLink();
                form.Show((WeifenLuo.WinFormsUI.Docking.DockPanel)d.Field(main, "dockPanel1"), WeifenLuo.WinFormsUI.Docking.DockState.Document);
                return form;
            });
            d.See("input:" + d.Ui(() => ((ComboBox)d.Field(deckLink, "ComboBoxInput")).SelectedItem));
            var brightness = (TrackBar)d.Field(deckLink, "TrackBarBrightness");
            string file = Path.Combine(d.Data, "ProcAmp.xml");
            d.Ui(() =>
            {
                d.ClickButton(deckLink, "Start Video");
                brightness.Value = 1500;
            });
            d.Do(() => d.ClickButton(deckLink, "Save To File"));
            d.FileDialog(file, "Save");
            d.See("saved:" + System.Xml.Linq.XDocument.Load(file).Root.Element("Brightness").Value);
            d.Ui(() => brightness.Value = 500);
            d.Do(() => d.ClickButton(deckLink, "Load From File"));
            d.FileDialog(file, "Open");
            d.See("loaded:" + d.Ui(() => ((Label)d.Field(deckLink, "LabelBrightnessValue")).Text + "|" + core.Config.GetValue("DeckLink", "Brightness0", 0d)));
        }
    }

    /// <summary>An SDI video card with the four ProcAmp settings, each from 0 to 2 (its probe fails, so no loader takes it).</summary>
    public class ProcAmpCard : Welvanix.DisplayLink.Interfaces.Decklink.IDeckLinkVideo
    {
        public bool IsDeckLinkInstalled() => throw new System.Runtime.InteropServices.COMException();
        public void InitializeDeckLink() { }
        public void SetInput(int inputType) { }
        public int GetProcAmpControl(ref DirectShowLib.VMR9ProcAmpControl control)
        {
            control.dwFlags = DirectShowLib.VMR9ProcAmpControlFlags.Brightness | DirectShowLib.VMR9ProcAmpControlFlags.Contrast
                | DirectShowLib.VMR9ProcAmpControlFlags.Hue | DirectShowLib.VMR9ProcAmpControlFlags.Saturation;
            control.Brightness = control.Contrast = control.Hue = control.Saturation = 1;
            return 0;
        }
        public int SetProcAmpControl(ref DirectShowLib.VMR9ProcAmpControl control) => 0;
        public int GetProcAmpControlRange(ref DirectShowLib.VMR9ProcAmpControlRange range)
        {
            range.MinValue = 0;
            range.MaxValue = 2;
            return 0;
        }
        public bool SupportsSdi() => true;
        public void SetVideoWindow(IntPtr outputHandle, Welvanix.DisplayLink.Interfaces.DataRouter.IActiveDisplayPictureBox preview, int width, int height) { }
        // As the card's video graph reports it running.
        public void StartVideo(bool previewLive) => DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs[0].LiveVideoStarted = true;
        public void StopVideo() { }
    }

    /// <summary>
    /// Runs the program in its own domain and a script of MainAppSequenceTests beside it, on a second
    /// thread that acts on the windows through their own thread; what the script sees is returned.
    /// </summary>
    public class ScriptDriver : MarshalByRefObject
    {
        readonly List<string> seen = new List<string>();
        Thread uiThread;
        public string Data;

        public string[] Run(string exe, string script, string data)
        {
            Data = data;
            uiThread = Thread.CurrentThread;
            Application.ThreadExit += (sender, e) => uiThread.Abort();
            new Thread(() =>
            {
                try
                {
                    Form terms = Wait(f => f.GetType().Name == "Form_LicenseAgreement");
                    terms.Invoke(new Action(() => All(terms).OfType<CheckBox>().First().Checked = true));
                    terms.BeginInvoke(new Action(() => ClickButton(terms, "Accept")));
                    typeof(MainAppSequenceTests).GetMethod(script, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { this });
                    Form main = Main();
                    main.BeginInvoke(new Action(main.Close));
                }
                catch (Exception ex)
                {
                    See("error:" + (ex is TargetInvocationException ? ex.InnerException : ex));
                    uiThread.Abort();
                }
            }) { IsBackground = true }.Start();
            try
            {
                AppDomain.CurrentDomain.ExecuteAssembly(exe);
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            lock (seen)
                return seen.ToArray();
        }

        public void See(string s)
        {
            lock (seen)
                seen.Add(s);
        }

        static List<Form> Forms() => new ArrayList(Application.OpenForms).Cast<Form>().Where(f => !f.IsDisposed && f.Visible).ToList();

        public static Form Wait(Func<Form, bool> match)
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

        Form main;

        public Form Main() => main = Wait(f => f.GetType().Name == "MainForm" && (bool)Field(f, "formLoaded") && !Forms().Any(d => d.Modal));

        public object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        public void ClickButton(object form, string text) => All((Control)form).OfType<Button>().First(b => b.Text.Replace("&", "") == text && b.Visible).PerformClick();

        /// <summary>Runs on the window thread and waits for the answer.</summary>
        public T Ui<T>(Func<T> f) => (T)main.Invoke(f);

        public void Ui(Action a) => main.Invoke(a);

        /// <summary>Starts on the window thread without waiting (the action may open a modal dialog).</summary>
        public void Do(Action a)
        {
            main.BeginInvoke(a);
            Thread.Sleep(300);
        }

        /// <summary>Waits for a window of the type, fills it in and presses its button.</summary>
        public void Answer(string type, string button, Action<Form> fill = null)
        {
            Form form = Wait(f => f.GetType().Name == type);
            Thread.Sleep(200);
            if (fill != null)
                form.Invoke(new Action(() => fill(form)));
            form.Invoke(new Action(() => ClickButton(form, button)));
            Thread.Sleep(300);
        }

        /// <summary>Answers the open or save file dialog with a path.</summary>
        public void FileDialog(string path, string button)
        {
            Form form = Wait(f => All(f).OfType<Button>().Any(b => b.Text == button) && All(f).OfType<ComboBox>().Any(c => c.DropDownStyle == ComboBoxStyle.DropDown));
            Thread.Sleep(200);
            form.Invoke(new Action(() => All(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path));
            form.Invoke(new Action(() => ClickButton(form, button)));
            Thread.Sleep(300);
        }

        /// <summary>The item the first active display names.</summary>
        public string DisplayText() => Ui(() =>
        {
            object display = DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs[0].ActiveDisplay;
            return ((Label)Field(display, "LabelCurrentItem")).Text;
        });
    }
}
