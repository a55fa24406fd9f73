/*
 * Drives the sequence editor, scheduler, quick messages and live video windows of the built
 * program and checks what each one shows. Each test makes a data folder with one output configured
 * and two small images. Run then starts the program from its own build folder through
 * MainApplicationTests.RunFrom, with three steps: accept the terms, run one script, close. A
 * script is a static method here found by name; the Driver's script step invokes it on the
 * driver's thread. It works the windows through Do, Ui, Answer and FileDialog and records lines
 * with See. Each test compares those lines, minus the terms line, with its expected list, and some
 * tests start twice on one folder to check what was saved.
 */
using System;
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
using static DisplayLink.Tests.Driver;

namespace DisplayLink.Tests
{
    /// <summary>
    /// The sequence editor, scheduler, quick messages and live video windows of the main application,
    /// each run a start of the real program from its own folder (no test plug-ins
    /// beside it) in an application domain of its own, with its data in a fresh folder and one
    /// Generic Output configured; a script here works the windows as a step of MainApplicationTests' driver.
    /// </summary>
    public class MainAppSequenceTests
    {
        /// <summary>
        /// CodeBase gives the test assembly's file URI, and LocalPath turns it into a file system
        /// path.
        /// </summary>
        static readonly string BinFolder = Path.GetDirectoryName(new Uri(typeof(MainAppSequenceTests).Assembly.CodeBase).LocalPath);
        /// <summary>
        /// For a test folder such as .../tests/DisplayLink.Tests/bin/Debug/net48, the five ".."
        /// steps end above tests. The configuration name Debug is reused, giving
        /// .../Welvanix.DisplayLink.MainApplication/bin/Debug/net48.
        /// </summary>
        static readonly string AppFolder = Path.GetFullPath(Path.Combine(BinFolder, "..", "..", "..", "..", "..",
            "Welvanix.DisplayLink.MainApplication", "bin", new DirectoryInfo(BinFolder).Parent.Name, "net48"));

        static string NewDataFolder()
        {
            string folder = MainApplicationTests.NewDataFolder();
            MainApplicationTests.WriteOutputConfig(folder);
            // Two 64 by 32 images, each filled with one colour, saved as red.png and blue.png for
            // the scripts to add to sequences and schedules.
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
            // The empty args give the full start. The terms step records "terms:accept" as the
            // first seen line, which Skip(1) drops so that only the script's lines are compared.
            string[] seen = MainApplicationTests.RunFrom(AppFolder, dataFolder, "", "terms:accept", "script:" + script, "close");
            // An error line from a step, or from an exception on the program's thread, fails the
            // test here before the lines are compared.
            Assert.DoesNotContain(seen, s => s.StartsWith("error:"));
            return seen.Skip(1).ToArray();
        }

        [Fact]
        public void SequenceEditorAddsEditsSavesOpensAndSends()
        {
            string data = NewDataFolder();
            // nameof keeps the step argument equal to the method name that Driver.Script looks up.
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

        /// <summary>
        /// Adds two items, edits three cells, saves and sends the sequence, sends one item, then
        /// reopens the file; rows() records the list after each change.
        /// </summary>
        static void Sequence(Driver d)
        {
            string red = Path.Combine(d.Data, "red.png"), blue = Path.Combine(d.Data, "blue.png");
            Form main = Main();
            d.Do(() => Click(Field(main, "buttonBarForm"), "Sequence Editor"));
            // The Invoke is queued behind the click that Do sent, so the field is read after the
            // click has run.
            var editor = (Form_SequenceEditor)d.Ui(() => Field(main, "sequenceEditorForm"));
            var list = (ObjectListView)Field(editor, "objectListView1");
            // Each row's sub-items after the first are joined by '|' and the rows by ';', so
            // "red.png|2 sec|None|1 sec" is one row.
            Action rows = () => d.See("rows:" + d.Ui(() => string.Join(";", list.Items.Cast<ListViewItem>().Select(i =>
                string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(s => s.Text))))));

            // Add Item appends the chosen file, with its image and item options.
            d.Do(() => Click(editor, "Add Item"));
            // Do does not wait, so the Open dialog raised by the button is answered here from the
            // driver thread. The image options dialog and the item options dialog then come in
            // that order.
            d.FileDialog(red, "Open");
            d.Answer("Form_ImageOptionsDialog", "OK");
            // A duration of 2 seconds shows as "2 sec" in the first rows line.
            d.Answer("Form_SeqItemOptions", "OK", f => ((Form_SeqItemOptions)f).Duration = TimeSpan.FromSeconds(2));
            rows();

            // A file dropped on the first row goes in before it.
            d.Do(() =>
            {
                // Item bounds are in the list's client coordinates, but the drag event needs
                // screen coordinates.
                Rectangle row = list.RectangleToScreen(list.Items[0].Bounds);
                // The point is 40 pixels in and 2 pixels below the top of the first row. The
                // second rows line shows that blue.png lands before red.png.
                var drag = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { blue }), 0, row.X + 40, row.Y + 2, DragDropEffects.All, DragDropEffects.None);
                // Enter is called first, as in a real drag, before Drop.
                list.DropSink.Enter(drag);
                list.DropSink.Drop(drag);
            });
            d.Answer("Form_ImageOptionsDialog", "OK");
            d.Answer("Form_SeqItemOptions", "OK");
            rows();

            // The cells: a duration and a transition through their popups, a file name typed.
            d.Do(() => list.StartCellEdit((OLVListItem)list.Items[0], 2));
            // 65 seconds shows as "1:05" in the third rows line.
            d.Answer("Control_DurationPopup", "OK", f => ((Control_DurationPopup)f).Value = TimeSpan.FromSeconds(65));
            d.Ui(() => list.PossibleFinishCellEditing());
            d.Do(() => list.StartCellEdit((OLVListItem)list.Items[1], 3));
            d.Answer("Control_TransitionPopup", "OK", f => ((Control_TransitionPopup)f).Transition = Transition.Fade);
            d.Ui(() => list.PossibleFinishCellEditing());
            // The file name editor is a control inside the list rather than a dialog, so the whole
            // edit runs in one Ui call, turning the second row into blue.png.
            d.Ui(() =>
            {
                list.StartCellEdit((OLVListItem)list.Items[1], 1);
                list.Controls.OfType<Control_FileNameEditor>().Single().Value = blue;
                return list.PossibleFinishCellEditing();
            });
            rows();

            // Three times round, saved as a .seq file, sent; then one item sent.
            d.Ui(() => ((NumericUpDown)Field(editor, "NumericIterations")).Value = 3);
            d.Do(() => Click(editor, "Save As"));
            // The path is given without an extension; the saved line expects show.seq both as the
            // editor's name and on disk.
            d.FileDialog(Path.Combine(d.Data, "show"), "Save");
            d.See("saved:" + d.Ui(() => Path.GetFileName(editor.SequenceFileName)) + "|" + File.Exists(Path.Combine(d.Data, "show.seq")));
            // Send opens no dialog, so it runs through Ui. The display line then names the
            // sequence.
            d.Ui(() => Click(editor, "Send"));
            d.See("display:" + d.DisplayText());
            d.Ui(() =>
            {
                // Model 1 is the second row; sending only it puts "Graphic: blue.png" on the
                // display.
                list.SelectedObject = list.GetModelObject(1);
                ((ToolStripMenuItem)Field(editor, "sendItemToDisplayToolStripMenuItem")).PerformClick();
            });
            // The pause gives the display time to change before its label is read.
            Thread.Sleep(500);
            d.See("display:" + d.DisplayText());

            // Opened again from a new sequence.
            d.Ui(() => editor.SequenceFileName = null);
            d.Do(() => Click(editor, "Open"));
            d.FileDialog(Path.Combine(d.Data, "show.seq"), "Open");
            rows();
            // The loop line reads the loop-forever radio button, the iteration count and the
            // run-time text.
            d.See("loop:" + d.Ui(() => ((RadioButton)Field(editor, "RadioLoopForever")).Checked + "|" +
                ((NumericUpDown)Field(editor, "NumericIterations")).Value + "|" + ((TextBox)Field(editor, "TextBoxRunTime")).Text));
        }

        [Fact]
        public void SchedulerAddsAndEditsEventsKeptInSchedulerXmlForTheCoresSchedule()
        {
            string data = NewDataFolder();
            // The first start adds one event. Its Tag, the full image path, must also be written
            // to Scheduler.xml under the data folder.
            string[] seen = Run(data, nameof(Schedule));
            Assert.Equal(new[] { "events:red.png=" + Path.Combine(data, "red.png") }, seen);
            Assert.Contains("<Tag>" + Path.Combine(data, "red.png") + "</Tag>", File.ReadAllText(Path.Combine(data, "Welvanix", "DisplayLink", "Scheduler.xml")));

            // The next start lists the loaded event before changing it, so the first events line
            // still shows red.png.
            seen = Run(data, nameof(Reschedule));
            Assert.Equal(new[] { "events:red.png=" + Path.Combine(data, "red.png"), "events:LIVE VIDEO (2)=*VIDEO(2)" }, seen);
            // A further start shows the changed event as it was loaded from the file.
            seen = Run(data, nameof(Reschedule));
            Assert.Equal("events:LIVE VIDEO (2)=*VIDEO(2)", seen[0]);

            // An appointment that cannot be read is left out; the ones after it are still loaded.
            string file = Path.Combine(data, "Welvanix", "DisplayLink", "Scheduler.xml");
            // Replace acts on every "<Appointment>", so an appointment whose Start cannot be read
            // is placed before each real one.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<Appointment>", "<Appointment><Start>none</Start></Appointment><Appointment>"));
            // SeeEvents runs as its own script here, so this start only reads the events that were
            // loaded.
            Assert.Equal(new[] { "events:LIVE VIDEO (2)=*VIDEO(2)" }, Run(data, nameof(SeeEvents)));
        }

        /// <summary>
        /// Each appointment shows as Text=Tag, and the appointments are joined by ';'.
        /// </summary>
        static void SeeEvents(Driver d) =>
            d.See("events:" + d.Ui(() => string.Join(";", DisplayLinkCore.GetDisplayLinkCore().ScheduledEvents.Cast<PrivoTra.Calendars.Appointment>().Select(a => a.Text + "=" + a.Tag))));

        static void Schedule(Driver d)
        {
            Form main = Main();
            d.Do(() => Click(Field(main, "buttonBarForm"), "Scheduler"));
            var scheduler = (Form)d.Ui(() => Field(main, "schedulerForm"));
            // New opens the add/edit dialog as a modal window, so it goes through Do, and Answer
            // sets its DisplayItem before OK.
            d.Do(() => ((ToolStripButton)Field(scheduler, "ToolStripButtonNew")).PerformClick());
            d.Answer("Form_AddEditScheduledEvent", "OK", f => ((Form_AddEditScheduledEvent)f).DisplayItem = Path.Combine(d.Data, "red.png"));
            SeeEvents(d);
        }

        /// <summary>After a restart: the event is there; opened (as a double-click does) it becomes live input 2.</summary>
        static void Reschedule(Driver d)
        {
            Form main = Main();
            SeeEvents(d);
            // The calendar is reached through two private fields: the scheduler form, then
            // comboCalendar1.
            var calendar = (PrivoTra.Calendars.ComboCalendar)d.Ui(() => Field(Field(main, "schedulerForm"), "comboCalendar1"));
            d.Do(() =>
            {
                // Selecting the first event and calling the calendar's non-public OnDefault opens
                // the same edit dialog that a double-click opens.
                DisplayLinkCore.GetDisplayLinkCore().ScheduledEvents[0].Selected = true;
                typeof(PrivoTra.Calendars.RootCalendar).GetMethod("OnDefault", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(calendar.CurrentCalendar, new object[] { EventArgs.Empty });
            });
            d.Answer("Form_AddEditScheduledEvent", "OK", f =>
            {
                // The dialog's last radio button together with input "2" turns the event into
                // "LIVE VIDEO (2)=*VIDEO(2)".
                All(f).OfType<RadioButton>().Last().Checked = true;
                ((Form_AddEditScheduledEvent)f).ComboBoxInput.SelectedItem = "2";
            });
            SeeEvents(d);
        }

        /// <summary>The core's outputs set up again, as after a change of settings.</summary>
        static void OutputsAgain(Driver d) => d.Ui(() => DisplayLinkCore.GetDisplayLinkCore().InitializeOutputModules());

        [Fact]
        public void QuickMessagesAreEditedSentAndKeptForTheNextStart()
        {
            string data = NewDataFolder();
            // This start's lines are not compared; it only has to end without an error, and the
            // next start reads what it sent.
            Run(data, nameof(QuickMessageScript));
            Assert.Equal(new[] { "messages:Welcome|True|Gate 4|False" }, Run(data, nameof(QuickMessageScriptAgain)));
        }

        static void QuickMessageScript(Driver d)
        {
            Form main = Main();
            d.Do(() => Click(Field(main, "buttonBarForm"), "Quick Messages"));
            var form = (Form)d.Ui(() => Field(main, "quickMessageForm"));
            d.Ui(() =>
            {
                // Controls are picked by their order in the window: the first text box, the first
                // check box, then the second text box.
                All(form).OfType<TextBox>().ElementAt(0).Text = "Welcome";
                All(form).OfType<CheckBox>().ElementAt(0).Checked = true;
                All(form).OfType<TextBox>().ElementAt(1).Text = "Gate 4";
                Click(form, "Send");
            });
        }

        static void QuickMessageScriptAgain(Driver d)
        {
            Form main = Main();
            // The list comes from the core as it loaded at this start, so its first entry must be
            // the message sent by the previous start.
            var messages = DisplayLinkCore.GetDisplayLinkCore().ActiveQuickMessages;
            d.Do(() => Click(Field(main, "buttonBarForm"), "Quick Messages"));
            var form = (Form)d.Ui(() => Field(main, "quickMessageForm"));
            // Joins the first kept message's text and scroll flag with what the reopened window
            // shows in its second text box and third check box.
            d.See("messages:" + d.Ui(() => messages[0].MessageText + "|" + messages[0].Scroll + "|" + All(form).OfType<TextBox>().ElementAt(1).Text + "|" + All(form).OfType<CheckBox>().ElementAt(2).Checked));
        }

        [Fact]
        public void LiveVideoShowsOnTheOutputAndTheDeckLinkProcAmpSetsTheCardAndIsSavedToAndLoadedFromXml()
        {
            string[] seen = Run(NewDataFolder(), nameof(LiveVideo));
            Assert.Equal(new[]
            {
                "installed:True|True|True",
                "display:Live Video (Ch. 1)",
                "display:Blank",
                "input:SDI|Composite,Component,S-Video,SDI",
                "display:Live Video (SDI)|True",
                "set:50.00|50|50",
                "saved:50",
                "loaded:50.00|50|50",
                "defaults:0.00|0|0",
            }, seen);
        }

        static void LiveVideo(Driver d)
        {
            Form main = Main();
            DisplayLinkCore core = DisplayLinkCore.GetDisplayLinkCore();
            // The installed line reads three flags of the core, and the expected line needs all
            // three to be True.
            d.See("installed:" + core.MatroxInstalled + "|" + core.DeckLinkInstalled + "|" + core.NdiVideoInstalled);
            d.Do(() => Click(Field(main, "buttonBarForm"), "Live Video"));
            var live = (Form)d.Ui(() => Field(main, "liveVideoForm"));
            // The first-channel radio button and Start Live Video go in one Ui call because
            // neither opens a dialog; the display then names channel 1.
            d.Ui(() =>
            {
                ((RadioButton)Field(live, "RadioButtonFirst2")).Checked = true;
                Click(live, "Start Live Video");
            });
            d.See("display:" + d.DisplayText());
            d.Ui(() => Click(live, "Stop Live Video"));
            // The display is read again after Stop, once it has had time to go blank.
            Thread.Sleep(500);
            d.See("display:" + d.DisplayText());

            // Last set to SDI, the window opens on SDI; the ProcAmp comes on with the card's values once
            // the video runs, and its settings go to the card, to an XML file and back.
            core.Config.SetValue("DeckLink", "Input0", 3);
            d.Do(() => Click(Field(main, "buttonBarForm"), "Live Video DeckLink"));
            var deckLink = (Form)d.Ui(() => Field(main, "liveVideoDeckLinkForm"));
            var input = (ComboBox)Field(deckLink, "ComboBoxInput");
            d.See("input:" + d.Ui(() => input.SelectedItem + "|" + string.Join(",", input.Items.Cast<string>())));
            d.Ui(() => Click(deckLink, "Start Video"));
            Thread.Sleep(500);
            // The save button must be enabled once the video runs.
            d.See("display:" + d.DisplayText() + "|" + d.Ui(() => ((Button)Field(deckLink, "ButtonSaveToFile")).Enabled));
            var brightness = (TrackBar)Field(deckLink, "TrackBarBrightness");
            // Reads three places: the window's brightness label, the card's brightness from the
            // first output's ProcAmp control, and the Brightness0 config value in the DeckLink
            // section, which defaults to 0.
            string Brightness() => d.Ui(() =>
            {
                // A new ProcAmp control value is filled by the first output through ref.
                var card = new DirectShowLib.VMR9ProcAmpControl();
                core.ActiveGraphicsOutputs[0].GetProcAmpControl(ref card);
                return ((Label)Field(deckLink, "LabelBrightnessValue")).Text + "|" + card.Brightness + "|" + core.Config.GetValue("DeckLink", "Brightness0", 0d);
            });
            // Setting the track bar's Value must update the label, the card and the config
            // together, as the set line shows.
            d.Ui(() => brightness.Value = 1500);
            d.See("set:" + Brightness());
            string file = Path.Combine(d.Data, "ProcAmp.xml");
            d.Do(() => Click(deckLink, "Save To File"));
            d.FileDialog(file, "Save");
            // The saved XML root has a Brightness element, and its text is checked directly.
            d.See("saved:" + System.Xml.Linq.XDocument.Load(file).Root.Element("Brightness").Value);
            // The bar is moved away before loading, so the loaded line proves that the file, not
            // the previous setting, brings back 50.
            d.Ui(() => brightness.Value = 500);
            d.Do(() => Click(deckLink, "Load From File"));
            d.FileDialog(file, "Open");
            d.See("loaded:" + Brightness());
            // Restore Defaults must bring all three places to zero.
            d.Ui(() => Click(deckLink, "Restore Defaults"));
            d.See("defaults:" + Brightness());
        }
    }

    /// <summary>The driver's step "script:Name": runs MainAppSequenceTests.Name on the driver's thread, with the helpers below.</summary>
    public partial class Driver
    {
        /// <summary>
        /// The main form, set when a script starts; Ui and Do marshal onto its thread.
        /// </summary>
        Form main;

        /// <summary>The data folder the program was started with.</summary>
        public string Data => Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        /// <summary>
        /// Invoked by the "script:" step of Work. The named method must be static and non-public in
        /// MainAppSequenceTests. Any exception it throws arrives wrapped in a
        /// TargetInvocationException and becomes an error line.
        /// </summary>
        void Script(string name)
        {
            main = Main();
            typeof(MainAppSequenceTests).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { this });
        }

        /// <summary>Runs on the window thread and waits for the answer.</summary>
        public T Ui<T>(Func<T> f) => (T)main.Invoke(f);

        /// <summary>
        /// Blocks until the action has run on the window thread.
        /// </summary>
        public void Ui(Action a) => main.Invoke(a);

        /// <summary>Starts on the window thread without waiting (the action may open a modal dialog).</summary>
        public void Do(Action a)
        {
            // BeginInvoke returns at once, so a modal dialog opened by the action does not block
            // the driver; the pause lets the window thread start it.
            main.BeginInvoke(a);
            Thread.Sleep(300);
        }

        /// <summary>Waits for a window of the type, fills it in and presses its button.</summary>
        public void Answer(string type, string button, Action<Form> fill = null)
        {
            // Wait polls the open forms every 100 ms, for up to 30 s, for one whose type name
            // matches.
            Form form = Wait(f => f.GetType().Name == type);
            // The first pause lets the dialog finish showing before it is filled; the last pause
            // lets it close.
            Thread.Sleep(200);
            if (fill != null)
                form.Invoke(new Action(() => fill(form)));
            form.Invoke(new Action(() => Click(form, button)));
            Thread.Sleep(300);
        }

        /// <summary>Answers the open or save file dialog with a path.</summary>
        public void FileDialog(string path, string button)
        {
            // A file dialog is found as an open form with a button of the given text and an
            // editable combo box. The first such combo box is taken as the file name box and
            // receives the full path.
            Form form = Wait(f => All(f).OfType<Button>().Any(b => b.Text == button) && All(f).OfType<ComboBox>().Any(c => c.DropDownStyle == ComboBoxStyle.DropDown));
            Thread.Sleep(200);
            form.Invoke(new Action(() => All(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path));
            form.Invoke(new Action(() => Click(form, button)));
            Thread.Sleep(300);
        }

        /// <summary>The item the first active display names.</summary>
        public string DisplayText() => Ui(() =>
        {
            // ActiveGraphicsOutputs[0] is the one Generic Output written by NewDataFolder.
            object display = DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs[0].ActiveDisplay;
            return ((Label)Field(display, "LabelCurrentItem")).Text;
        });
    }
}
