/*
 * Tests for the DisplayLink core. They start one shared DisplayLinkCore per process, with its data
 * under a temporary folder, three configured outputs and the test input plug-ins below, then check
 * configuration storage, quick messages, data-item routing, plug-in loading and shutdown saving.
 * Most of the file covers the render path: templates, graphics, sequences, video, schedules and
 * overlay items are sent to an output, and pixels sampled from that output's bitmap are sorted
 * into named colours. Drawing does not finish inside the send call, so results are polled with
 * WaitFor. Tests that change outputs or drawing hold the static sync lock, so they never overlap
 * on the shared core.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PrivoTra.Calendars;
using WeifenLuo.WinFormsUI.Docking;
using Welvanix.DisplayLink;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.GraphicsOutputs.Dummy;
using Welvanix.DisplayLink.GraphicsOutputs.Overlay;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using Welvanix.DisplayLink.Interfaces.GraphicsOutput;
using Xunit;

namespace DisplayLink.Tests
{
    /// <summary>Input plug-ins that the core finds beside the program (in this test assembly).</summary>
    public abstract class TestInputBase : IDataInput
    {
        /// <summary>
        /// Each counter goes up by one per LoadDataFromDisk or SaveDataToDisk call, so tests can
        /// count how often the core loaded or saved this module.
        /// </summary>
        public int Loads, Saves;
        /// <summary>
        /// The one item T_NM. The tests expect both its description and its default value to read
        /// Name.
        /// </summary>
        public Dictionary<string, TemplateDataItem> ItemList { get; } = new Dictionary<string, TemplateDataItem>
        {
            { "T_NM", new TemplateDataItem("Name", true, "Test", "Name", true, 1, 1, 1, TemplateDataFormat.String) },
        };
        /// <summary>
        /// A new empty list on each read: no option panels or windows.
        /// </summary>
        public List<string> OptionPanelList => new List<string>();
        public List<string> WindowList => new List<string>();
        public string Authenticate(string hostAuth) => string.Empty;
        public TemplateDataFormat? GetDataFormat(string code) => null;
        /// <summary>
        /// Echoes code, index and repeatOffset joined by colons, so a test can see which arguments
        /// reached the module: T_NM with index 3 and offset 1 gives T_NM:3:1. Source and options
        /// are dropped.
        /// </summary>
        public string GetDataItem(string code, int? source, int? index, int? repeatOffset, string options) => code + ":" + index + ":" + repeatOffset;
        public Bitmap GetDataItemBMP(string code, int? source, int? index, int? repeatOffset, string options) => null;
        /// <summary>
        /// Default value followed by the index: index 3 gives Name3. A null index adds nothing, so
        /// the result is Name. An unknown code throws KeyNotFoundException from the dictionary.
        /// </summary>
        public string GetDataItemDefault(string code, int? source, int? index, int? repeatOffset, string options) => ItemList[code].DefaultValue + index;
        /// <summary>
        /// Like the default, an unknown code throws KeyNotFoundException.
        /// </summary>
        public string GetItemDescription(string code) => ItemList[code].Description;
        public Bitmap GetModuleIcon(string module) => null;
        public Welvanix.DisplayLink.Interfaces.Inputs.OptionPanel GetOptionPanel(string optionPanel) => null;
        public void LoadDataFromDisk() => Loads++;
        public void SaveDataToDisk() => Saves++;
        public void ShowWindow(string winToShow, DockPanel dockPanel) { }
    }

    /// <summary>
    /// The core keys InputModules and AvailableItems by this name, as in c.InputModules["Test
    /// Input"].
    /// </summary>
    [ModuleName("Test Input")]
    public class TestInput : TestInputBase { }

    /// <summary>
    /// Licensed, and named in LicenseFeatures when the core starts, so the test expects it to be
    /// loaded.
    /// </summary>
    [ModuleName("Test Licensed Input", IsLicensed = true)]
    public class TestLicensedInput : TestInputBase { }

    /// <summary>
    /// Licensed but missing from LicenseFeatures, so the test expects it to be left out.
    /// </summary>
    [ModuleName("Test Unlicensed Input", IsLicensed = true)]
    public class TestUnlicensedInput : TestInputBase { }

    /// <summary>
    /// xUnit does not run this class in parallel with other classes in the "Input modules"
    /// collection.
    /// </summary>
    [Collection("Input modules")]
    public class CentralCoreTests
    {
        /// <summary>
        /// Guards the lazy start of the core and serializes tests that touch shared outputs.
        /// Monitor locks are re-entrant, so a test holding it can still call Core().
        /// </summary>
        static readonly object sync = new object();
        /// <summary>
        /// The one core for the whole process, set by the first Core() call and reused by every
        /// test after it.
        /// </summary>
        static DisplayLinkCore core;
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) makes the folder unique to this test
        /// run.
        /// </summary>
        static readonly string TempRoot = Path.Combine(Path.GetTempPath(), "CentralCoreTests" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Starts the core once per process as a program does, with its data folders under a
        /// temporary application-data folder, three outputs configured: a Generic Output, one of
        /// an unknown module and one with an overlay layer.
        /// </summary>
        static DisplayLinkCore Core()
        {
            // Two tests that call Core() first at the same time still start only one core.
            lock (sync)
            {
                if (core != null)
                    return core;
                // Registered only once, because it sits after the null check. It removes TempRoot
                // with everything in it when the process exits.
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(TempRoot, true);
                InitCore();
                var c = DisplayLinkCore.GetDisplayLinkCore();
                // Set before InitializeOutputModules, which builds outputs from these keys.
                c.Config.SetValue("GraphicalOutputs", "GraphicalOutputCount", 3);
                for (int i = 0; i < 3; i++)
                {
                    // Index 0 is Generic Output, 1 is an unknown module and 2 is Overlay Output.
                    // The unknown one is not activated, so the overlay output becomes
                    // ActiveGraphicsOutputs[1]. Later tests rely on that index.
                    c.Config.SetValue("GraphicalOutputs", $"Output_{i}.Module", new[] { "Generic Output", "No Such Output", "Overlay Output" }[i]);
                    // With 160 by 80 outputs, Row samples y 40 at x 20 and 60 in the left half and
                    // x 140 in the right half.
                    c.Config.SetValue("GraphicalOutputs", $"Output_{i}.Width", 160);
                    c.Config.SetValue("GraphicalOutputs", $"Output_{i}.Height", 80);
                    c.Config.SetValue("GraphicalOutputs", $"Output_{i}.Color", "Full Color");
                }
                // This is the third configured output, which becomes active output 1 once the
                // unknown module is skipped.
                c.Config.SetValue("GraphicalOutputs", "Output_2.OverlayEnabled", true);
                // Must be set before InitializeInputModules so the licence check sees it.
                c.LicenseFeatures = new[] { "Test Licensed Input" };
                // Input modules first, then outputs.
                c.InitializeInputModules();
                c.InitializeOutputModules();
                // As when the program starts from its folder, where missing.jpg is.
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // Caches the started core for every later call.
                return core = c;
            }
        }

        /// <summary>InitCore with the application-data folder under TempRoot, which the core reads then.</summary>
        static void InitCore()
        {
            // Keeps the caller's value so the temporary folder only applies while InitCore runs.
            var old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(TempRoot, "AppData"));
            try
            {
                DisplayLinkCore.InitCore(false);
            }
            finally
            {
                // Restored in finally, so the rest of the process never sees the temporary path,
                // even if InitCore throws.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
            }
        }

        /// <summary>
        /// The shared configuration file that SetValue writes and Backup copies.
        /// </summary>
        static string ConfigFile => Path.Combine(StaticData.SharedStoredDataPath, "DisplayLink.xml");

        /// <summary>
        /// Stored values come back with their type, and a missing key or section returns the
        /// default passed in.
        /// </summary>
        [Fact]
        public void ConfigurationKeepsTypedValuesWithDefaultsInItsFile()
        {
            var config = Core().Config;
            config.SetValue("Test", "Int", 42);
            config.SetValue("Test", "Double", 2.5);
            config.SetValue("Test", "Bool", true);
            config.SetValue("Test", "String", "abc");
            Assert.Equal(42, config.GetValue("Test", "Int", 0));
            Assert.Equal(2.5, config.GetValue("Test", "Double", 0d));
            Assert.True(config.GetValue("Test", "Bool", false));
            Assert.Equal("abc", config.GetValue("Test", "String", ""));
            Assert.Equal(7, config.GetValue("Test", "Missing", 7));
            Assert.Equal("d", config.GetValue("No Section", "Missing", "d"));
            // Read straight after SetValue, so the value must already be saved to the file on
            // disk.
            Assert.Contains("abc", File.ReadAllText(ConfigFile));
        }

        /// <summary>
        /// Holds the lock because it overwrites the shared configuration file and runs InitCore
        /// again on the live core.
        /// </summary>
        [Fact]
        public void ConfigurationBackupRestoresACorruptFile()
        {
            lock (sync)
            {
                var c = Core();
                c.Config.SetValue("Backup", "Value", 5);
                c.Config.Backup("DisplayLink.xml");
                // Right after Backup, the backup file matches the current file byte for byte.
                Assert.Equal(File.ReadAllText(ConfigFile), File.ReadAllText(Path.Combine(StaticData.SharedStoredDataPath, "DisplayLink_backup.xml")));
                // Corrupts the main file. The next InitCore should take the value 5 back from the
                // backup.
                File.WriteAllText(ConfigFile, "<not xml");
                InitCore();
                Assert.Equal(5, c.Config.GetValue("Backup", "Value", 0));
            }
        }

        [Fact]
        public void QuickMessagesAreSavedLoadedAndCloned()
        {
            var messages = Core().ActiveQuickMessages;
            var file = Path.Combine(StaticData.StoredDataPath, QuickMessages.ActiveCacheFilename);
            // Ten slots, numbered 1 to 10. Index 3 is slot 4.
            Assert.Equal(Enumerable.Range(1, 10), messages.Select(m => m.Slot));
            messages[3].MessageText = "Hello";
            QuickMessages.SaveDataToDisk(messages, file);
            Assert.Equal("Hello", QuickMessages.LoadFromFile(file)[3].MessageText);

            // The clone is deep: editing its message leaves the original's text alone.
            var clone = (QuickMessages)messages.Clone();
            clone[3].MessageText = "Changed";
            Assert.Equal("Hello", messages[3].MessageText);

            // An unreadable cache gives ten blank defaults instead of an error.
            File.WriteAllText(file, "corrupt");
            var defaults = QuickMessages.LoadFromFile(file);
            Assert.Equal(10, defaults.Count);
            Assert.All(defaults, m => Assert.Equal("", m.MessageText));

            // Reloads from the corrupt file, so the core's messages stay blank for the tests that
            // follow.
            Core().InitializeQuickMessages();
            Assert.All(Core().ActiveQuickMessages, m => Assert.Equal("", m.MessageText));
        }

        /// <summary>
        /// The time patterns allow a one- or two-digit hour. CORE_QM takes a 1-based slot, so index
        /// 2 reads ActiveQuickMessages[1]. Index 11 is past the ten slots and gives an empty
        /// string. An unknown code gives an empty value and an empty description.
        /// </summary>
        [Theory]
        [InlineData("CORE_GTD", null, @"^\d{1,2}:\d\d:\d\d$", "Computer Time w/ Seconds")]
        [InlineData("CORE_GTD2", null, @"^\d{1,2}:\d\d$", "Computer Time w/o Seconds")]
        [InlineData("CORE_QM", 2, "^Second$", "Quick Message")]
        [InlineData("CORE_QM", 11, "^$", "Quick Message")]
        [InlineData("CORE_XX", null, "^$", "")]
        public void CoreItemsAnswerTheirCodes(string code, int? index, string pattern, string description)
        {
            var c = Core();
            // Set here because an earlier test may have blanked the messages.
            c.ActiveQuickMessages[1].MessageText = "Second";
            Assert.Matches(pattern, c.GetDataItemFromClass(DisplayLinkCore.CoreItemsAppName, code, null, index, null));
            Assert.Equal(description, c.GetItemDescriptionFromClass(DisplayLinkCore.CoreItemsAppName, code));
        }

        [Fact]
        public void DataItemsOfOtherClassesGoToTheirInputModule()
        {
            var c = Core();
            Assert.Equal(DateTime.Now.ToShortDateString(), c.GetDataItemFromClass(DisplayLinkCore.CoreItemsAppName, "CORE_GD", null, null, null));
            // The core's default for CORE_GTD is the fixed text 12:00.00, not the current time.
            Assert.Equal("12:00.00", c.GetDataItemDefaultFromClass(DisplayLinkCore.CoreItemsAppName, "CORE_GTD", null, null, null, null));
            // Any class other than the core's own goes to the input module registered under that
            // name. The echo shows index 3 and offset 1 arrived.
            Assert.Equal("T_NM:3:1", c.GetDataItemFromClass("Test Input", "T_NM", null, 3, 1));
            Assert.Equal("Name3", c.GetDataItemDefaultFromClass("Test Input", "T_NM", null, 3, null, null));
            Assert.Equal("Name", c.GetItemDescriptionFromClass("Test Input", "T_NM"));
            // An unknown class gives an empty string for both the value and the description.
            Assert.Equal("", c.GetDataItemFromClass("Unknown", "T_NM", null, 3, null));
            Assert.Equal("", c.GetItemDescriptionFromClass("Unknown", "T_NM"));
        }

        [Fact]
        public void PluginsAreLoadedAndOutputsActivatedFromTheConfiguration()
        {
            lock (sync)
            {
                var c = Core();
                // Exactly one load shows the core loaded the module's data once, when it started.
                Assert.Equal(1, ((TestInputBase)c.InputModules["Test Input"]).Loads);
                Assert.Contains("Test Licensed Input", c.InputModules.Keys);
                Assert.DoesNotContain("Test Unlicensed Input", c.InputModules.Keys);
                Assert.DoesNotContain("TrackField", c.InputModules.Keys);
                // The core keeps the module's own dictionary, not a copy.
                Assert.Same(c.InputModules["Test Input"].ItemList, c.AvailableItems["Test Input"]);
                                // The video device plug-ins in this program each report themselves
                                // installed.
                                Assert.Equal(new[] { true, true, true }, new[] { c.MatroxInstalled, c.DeckLinkInstalled, c.NdiVideoInstalled });

                // Rebuilding the outputs again must still leave exactly two: Dummy for Generic
                // Output and OverlayOutput.
                c.InitializeOutputModules();
                // Full Color, the string written to the configuration, maps to
                // OutputColor.FullColor.
                Assert.Equal(OutputColor.FullColor, c.OutputModules["Generic Output"].SupportedOutputColors["Full Color"]);
                Assert.Equal(new[] { typeof(Dummy), typeof(OverlayOutput) }, c.ActiveGraphicsOutputs.Select(o => o.GraphicsOutput.GetType()));
                var output = c.ActiveGraphicsOutputs[0].GraphicsOutput;
                Assert.Equal(new[] { 160, 80 }, new[] { output.Width, output.Height });
                Assert.Equal(OutputColor.FullColor, output.OutputColor);
                Assert.True(c.ActiveGraphicsOutputs[1].OverlayEnabled);
            }
        }

        [Fact]
        public void ShutdownSavesConfigurationModuleDataAndQuickMessages()
        {
            lock (sync)
            {
                var c = Core();
                // Makes sure outputs exist, so shutdown has something to close.
                c.InitializeOutputModules();
                var saves = ((TestInputBase)c.InputModules["Test Input"]).Saves;
                c.ActiveQuickMessages[9].MessageText = "Last";
                try
                {
                    // Shutdown must close every output, save each input module once, write the
                    // configuration backup and save the quick messages. Slot 10 is index 9.
                    c.ShutdownCore();
                    Assert.Empty(c.ActiveGraphicsOutputs);
                    Assert.Equal(saves + 1, ((TestInputBase)c.InputModules["Test Input"]).Saves);
                    Assert.True(File.Exists(Path.Combine(StaticData.SharedStoredDataPath, "DisplayLink_backup.xml")));
                    Assert.Equal("Last", QuickMessages.LoadFromFile(Path.Combine(StaticData.StoredDataPath, QuickMessages.ActiveCacheFilename))[9].MessageText);
                }
                finally
                {
                    // Builds the outputs again so later tests still find outputs 0 and 1.
                    c.InitializeOutputModules();
                }
            }
        }

        // The render path: what is sent to an output shows in the output's bitmap.

        static string Media(string name, string content = null, Color? color = null)
        {
            // Every test file lives under TempRoot/Media and is deleted with it at exit.
            var dir = Path.Combine(TempRoot, "Media");
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            // An existing file is returned unchanged, so the first call for a name sets its
            // content. With neither content nor colour, no file is made, and names like none.png
            // give a path to a missing file.
            if (File.Exists(path))
                return path;
            if (content != null)
                File.WriteAllText(path, content);
            if (color != null)
                using (var bmp = new Bitmap(10, 10))
                {
                    using (var g = Graphics.FromImage(bmp))
                        g.Clear(color.Value);
                    bmp.Save(path, ImageFormat.Png);
                }
            return path;
        }

        static string BlueTemplate => Media("blue.tpl", "<template background='Blue' />");

        static Bitmap OutputBitmap(int output) => Core().ActiveGraphicsOutputs[output].GraphicsOutput.GetBitmap();

        /// <summary>
        /// Sorts one pixel into a named colour, or "clear", "mixed" or "busy".
        /// </summary>
        static string Kind(Bitmap bmp, int x, int y)
        {
            Color c;
            lock (bmp)
            {
                // If GDI+ reports the bitmap in use elsewhere while it is being drawn, the pixel
                // reads as "busy" instead of failing the test.
                try { c = bmp.GetPixel(x, y); }
                catch (InvalidOperationException) { return "busy"; }
            }
            // Mostly transparent pixels, such as the empty parts of an overlay, read as clear.
            if (c.A < 50) return "clear";
            var kinds = new Dictionary<string, Color> { { "red", Color.Red }, { "blue", Color.Blue }, { "lime", Color.Lime }, { "black", Color.Black }, { "grey", Color.FromArgb(127, 127, 127) } };
            // The first colour whose R, G and B differences add up to less than 40. For example,
            // (240, 10, 0) is 25 from red. A miss leaves the default pair, whose Key is null, so
            // it reads as "mixed".
            return kinds.FirstOrDefault(k => Math.Abs(k.Value.R - c.R) + Math.Abs(k.Value.G - c.G) + Math.Abs(k.Value.B - c.B) < 40).Key ?? "mixed";
        }

        /// <summary>
        /// Three samples on row 40: two in the left half and one in the right.
        /// </summary>
        static string Row(Bitmap bmp) => string.Join(",", new[] { 20, 60, 140 }.Select(x => Kind(bmp, x, 40)));

        static bool WaitFor(Func<bool> condition, int ms = 3000)
        {
            // Polls every 20 ms until the deadline. The final check after the loop means a
            // condition that becomes true right at the deadline still counts.
            for (var end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(20))
                if (condition())
                    return true;
            return condition();
        }

        [Fact]
        public void TemplateShowsItsItemsAndTheTrialWatermark()
        {
            lock (sync)
            {
                var c = Core();
                // The text box covers x 0 to 80, so the two left samples read lime and the right
                // one shows the blue background.
                Assert.True(c.SendTemplateToGraphicsOutput(0, Media("text.tpl", "<template background='Blue'><text x='0' y='0' width='80' height='80' size='60' color='Lime' background='Lime' /></template>"), false));
                Assert.True(WaitFor(() => Row(OutputBitmap(0)) == "lime,lime,blue"));
                Assert.True(c.SendTemplateToGraphicsOutput(0, BlueTemplate, false));
                Assert.True(WaitFor(() => Row(OutputBitmap(0)) == "blue,blue,blue"));
                // Counts columns on rows 40 and 42 that are not a plain named colour. A fully blue
                // frame counts 0, so any watermark pixels make the count positive.
                Func<int> notBlue = () => Enumerable.Range(0, 160).Count(x => Kind(OutputBitmap(0), x, 40) == "mixed" || Kind(OutputBitmap(0), x, 42) == "mixed");
                try
                {
                    c.TrialMode = true;
                    Assert.True(WaitFor(() => notBlue() > 0));
                }
                finally
                {
                    // Reset in finally so a failure does not leave the watermark on for other
                    // tests.
                    c.TrialMode = false;
                }
                Assert.True(WaitFor(() => notBlue() == 0));
            }
        }

        /// <summary>
        /// A 10 by 10 red image on the 160 by 80 output with a lime fill. Zoom scales it by 8 to 80
        /// by 80. Centred, it covers x 40 to 120, giving lime,red,lime. TopLeft covers 0 to 80 and
        /// BottomRight 80 to 160. Crop fills the whole output.
        /// </summary>
        [Theory]
        [InlineData(ImageDisplayMode.Zoom, ImageAlignment.Center, "lime,red,lime")]
        [InlineData(ImageDisplayMode.Zoom, ImageAlignment.TopLeft, "red,red,lime")]
        [InlineData(ImageDisplayMode.Zoom, ImageAlignment.BottomRight, "lime,lime,red")]
        [InlineData(ImageDisplayMode.Crop, ImageAlignment.Center, "red,red,red")]
        [InlineData(ImageDisplayMode.PositionSized, ImageAlignment.TopLeft, "red,red,red")]
        public void GraphicIsShownByItsModeAlignmentAndFill(ImageDisplayMode mode, ImageAlignment alignment, string row)
        {
            lock (sync)
            {
                var c = Core();
                c.SendGraphicToGraphicsOutput(0, Media("red.png", color: Color.Red), mode, alignment, Point.Empty, 1f, Color.Lime, 1f, false);
                // The second argument puts the actual row in the failure message.
                Assert.True(WaitFor(() => Row(OutputBitmap(0)) == row), Row(OutputBitmap(0)));
            }
        }

        [Fact]
        public void MissingGraphicShowsBlackAndAMissingTemplateShowsMissingJpg()
        {
            lock (sync)
            {
                var c = Core();
                c.SendTemplateToGraphicsOutput(0, BlueTemplate, false);
                Assert.True(WaitFor(() => Row(OutputBitmap(0)) == "blue,blue,blue"));
                c.SendGraphicToGraphicsOutput(0, Media("none.png"), ImageDisplayMode.Zoom, ImageAlignment.Center, Point.Empty, 1f, Color.Lime, 1f, false);
                // A graphic file that does not exist leaves the output black.
                Assert.True(WaitFor(() => Row(OutputBitmap(0)) == "black,black,black"));
                c.SendTemplateToGraphicsOutput(0, Media("none.tpl"), false);
                // A missing template shows missing.jpg, found because Core() made the program
                // folder current. The tests expect its middle sample to read grey and the edges
                // black.
                Assert.True(WaitFor(() => Row(OutputBitmap(0)) == "black,grey,black"));
            }
        }

        /// <summary>
        /// Mixes a red frame into a blue one at the halfway point. Horizontal moves are sampled at
        /// x 5 and 35, vertical ones at y 5 and 15. No core state is touched, so no lock is taken.
        /// </summary>
        [Theory]
        [InlineData(Transition.Slide, TransitionDirection.Left, "red,blue")]
        [InlineData(Transition.Slide, TransitionDirection.Right, "blue,red")]
        [InlineData(Transition.Cover, TransitionDirection.Up, "red,blue")]
        [InlineData(Transition.Cover, TransitionDirection.Down, "blue,red")]
        [InlineData(Transition.Uncover, TransitionDirection.Left, "red,blue")]
        [InlineData(Transition.Uncover, TransitionDirection.Down, "blue,red")]
        [InlineData(Transition.Fade, TransitionDirection.Left, "mixed,mixed")]
        public void TransitionsMixTheFramesInTheirDirection(Transition transition, TransitionDirection direction, string halves)
        {
            using (var from = new Bitmap(40, 20))
            using (var to = new Bitmap(40, 20))
            {
                using (var g = Graphics.FromImage(from)) g.Clear(Color.Red);
                using (var g = Graphics.FromImage(to)) g.Clear(Color.Blue);
                var mixed = TransitionMixer.Mix(from, to, transition, direction, 0.5);
                var vertical = direction == TransitionDirection.Up || direction == TransitionDirection.Down;
                Assert.Equal(halves, vertical ? Kind(mixed, 20, 5) + "," + Kind(mixed, 20, 15) : Kind(mixed, 5, 10) + "," + Kind(mixed, 35, 10));
                if (transition == Transition.Fade) // half way, the new frame shows at half strength
                    Assert.InRange(mixed.GetPixel(20, 10).B, 120, 135);
            }
        }

        [Fact]
        public void SequencePlaysItsItemsInTurnAndLoops()
        {
            lock (sync)
            {
                var c = Core();
                var seq = new GraphicSequence { LoopIterations = 2 };
                seq.Add(new GraphicSequenceItem { FileName = Media("red.png", color: Color.Red), ItemType = SequenceItemType.Graphic, DurationTime = TimeSpan.FromMilliseconds(500), ImageDisplayInfo = new ImageDisplayInfo { ImageDisplayMode = ImageDisplayMode.Crop } });
                seq.Add(new GraphicSequenceItem { FileName = BlueTemplate, ItemType = SequenceItemType.Template, DurationTime = TimeSpan.FromMilliseconds(500), IncomingTransition = Transition.Fade, IncomingTransitionTime = TimeSpan.FromMilliseconds(400) });
                seq.SaveToFile(Media("show.seq"));
                // 1400 ms is the two 500 ms durations plus the 400 ms fade. LoopIterations does
                // not multiply it.
                Assert.Equal(TimeSpan.FromMilliseconds(1400), GraphicSequence.LoadFromFile(Media("show.seq")).Runtime);

                // Records each change of the centre pixel, skipping busy reads and repeats. It
                // stops once red has been seen and the output has gone black after the sequence.
                var seen = new List<string>();
                c.SendSequenceToGraphicsOutput(0, Media("show.seq"));
                WaitFor(() =>
                {
                    var kind = Kind(OutputBitmap(0), 80, 40);
                    if (kind != "busy" && (seen.Count == 0 || seen.Last() != kind))
                        seen.Add(kind);
                    return seen.Contains("red") && kind == "black";
                }, 6000);
                // Drops whatever an earlier test left on screen before the sequence's first frame.
                seen = seen.SkipWhile(k => k != "red").ToList();
                Assert.Contains("mixed", seen);
                // Two loops of red then blue, with the fade showing as mixed in between, then
                // black when the sequence ends.
                Assert.Equal(new[] { "red", "blue", "red", "blue", "black" }, seen.Where(k => k != "mixed"));
            }
        }

        [Fact]
        public void ClearBlanksAndTheOverlayLayerTakesItsOwnItems()
        {
            lock (sync)
            {
                var c = Core();
                var output = c.ActiveGraphicsOutputs[1].GraphicsOutput;
                // Reads the overlay output's private overlay layer by reflection, because
                // GetBitmap returns only the background.
                var overlay = (Bitmap)typeof(OverlayOutput).GetField("overlayBmp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(output);
                c.SendGraphicToGraphicsOutput(1, Media("red.png", color: Color.Red), ImageDisplayMode.Crop, ImageAlignment.Center, Point.Empty, 1f, Color.Black, 1f, false);
                c.SendTemplateToGraphicsOutput(1, Media("overlay.tpl", "<template><text x='0' y='0' width='80' height='80' background='Lime' /></template>"), true);
                // The overlay text covers the left 80 columns and leaves the rest transparent. The
                // red background is unaffected.
                Assert.True(WaitFor(() => Row(overlay) == "lime,lime,clear" && Row(output.GetBitmap()) == "red,red,red"));
                c.SendTemplateToGraphicsOutput(1, Media("none.tpl"), true);
                Assert.True(WaitFor(() => Row(overlay) == "black,grey,black"));
                // The last argument sends this graphic to the overlay layer. The 2f passed before
                // it is kept in the manager's private overlayRedNormValue, as checked below.
                c.SendGraphicToGraphicsOutput(1, Media("blue.png", color: Color.Blue), ImageDisplayMode.Crop, ImageAlignment.Center, Point.Empty, 1f, Color.Black, 2f, true);
                Assert.True(WaitFor(() => Row(overlay) == "blue,blue,blue" && Row(output.GetBitmap()) == "red,red,red"));
                Assert.Equal(2f, typeof(GraphicsOutputManager).GetField("overlayRedNormValue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c.ActiveGraphicsOutputs[1]));

                // Clearing an output blanks only its background. The overlay keeps its blue until
                // ClearOverlayDisplay makes it transparent.
                Assert.True(c.ClearGraphicsOutput(1));
                Assert.True(WaitFor(() => Row(output.GetBitmap()) == "black,black,black"));
                Assert.Equal("blue,blue,blue", Row(overlay));
                c.ActiveGraphicsOutputs[1].ClearOverlayDisplay(null, null);
                Assert.True(WaitFor(() => Row(overlay) == "clear,clear,clear"));
                Assert.Equal("black,black,black", Row(output.GetBitmap()));
                // There are only two active outputs, so index 2 does not exist and the call
                // returns false.
                Assert.False(c.ClearGraphicsOutput(2));
            }
        }

        [Fact]
        public void TheOverlayLayerAndTheBackgroundRunOnTheirOwn()
        {
            lock (sync)
            {
                var c = Core();
                var overlayTemplate = Media("overlay.tpl", "<template><text x='0' y='0' width='80' height='80' background='Lime' /></template>");
                // An output whose background has never been started still draws its overlay.
                var info = c.OutputModules["Overlay Output"];
                // Returns the new output's index in ActiveGraphicsOutputs.
                int added = c.ActivateGraphicsOutput(info.ModuleName, info.ModuleTypeName, 160, 80, 23, OutputColor.RGB, "New", Point.Empty, 3, 0, true);
                try
                {
                    var overlay = (Bitmap)typeof(OverlayOutput).GetField("overlayBmp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c.ActiveGraphicsOutputs[added].GraphicsOutput);
                    c.SendTemplateToGraphicsOutput(added, overlayTemplate, true);
                    Assert.True(WaitFor(() => Row(overlay) == "lime,lime,clear"));
                }
                finally
                {
                    // Removed in finally so later tests still see exactly two outputs.
                    c.DeactivateGraphicsOutput(added);
                }

                // An overlay item sent during the sequence's final fade leaves the fade to end the sequence.
                var seq = new GraphicSequence { LoopIterations = 1, FinalTransition = Transition.Fade, FinalTransitionTime = TimeSpan.FromMilliseconds(1500) };
                // One 300 ms red frame, then the 1500 ms final fade.
                seq.Add(new GraphicSequenceItem { FileName = Media("red.png", color: Color.Red), ItemType = SequenceItemType.Graphic, DurationTime = TimeSpan.FromMilliseconds(300), ImageDisplayInfo = new ImageDisplayInfo { ImageDisplayMode = ImageDisplayMode.Crop } });
                seq.SaveToFile(Media("fade.seq"));
                var manager = c.ActiveGraphicsOutputs[1];
                var frame = typeof(GraphicsOutputManager).GetField("currentSequenceFrame", BindingFlags.NonPublic | BindingFlags.Instance);
                c.SendSequenceToGraphicsOutput(1, Media("fade.seq"));
                // Waits until the private frame counter reads 1, so the overlay item arrives while
                // the sequence is running.
                Assert.True(WaitFor(() => (int)frame.GetValue(manager) == 1));
                c.SendTemplateToGraphicsOutput(1, overlayTemplate, true);
                // The fade must still end the sequence, leaving DisplayMode.None and a black
                // background.
                Assert.True(WaitFor(() => manager.DisplayMode == DisplayMode.None && Row(manager.GraphicsOutput.GetBitmap()) == "black,black,black"));
            }
        }

        [Fact]
        public void ScheduleSendsTheItemOfTheCurrentAppointmentWhileEnabled()
        {
            lock (sync)
            {
                var c = Core();
                var changes = new List<bool>();
                EventHandler<BooleanEventArgs> onChange = (s, e) => changes.Add(e.Status);
                c.OnScheduleEnabledChanged += onChange;
                try
                {
                    c.ClearGraphicsOutput(0);
                    // The appointment began a minute ago and runs 30 more minutes, so it is
                    // current. Its Tag holds the template path to send.
                    c.ScheduledEvents = new AppointmentCollection { new Appointment(DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(30), false, 0) { Tag = BlueTemplate } };
                    c.ActiveGraphicsOutputs[0].ScheduleEnabled = true;
                    Assert.True(WaitFor(() => Row(OutputBitmap(0)) == "blue,blue,blue", 5000));
                    c.ActiveGraphicsOutputs[0].ScheduleEnabled = false;
                    c.ClearGraphicsOutput(0);
                    Assert.True(WaitFor(() => Row(OutputBitmap(0)) == "black,black,black"));
                    // Once disabled, the schedule must not resend the template for 4 seconds.
                    Assert.False(WaitFor(() => Row(OutputBitmap(0)) == "blue,blue,blue", 4000));
                    // The event fires exactly once per change: on, then off.
                    Assert.Equal(new[] { true, false }, changes);
                }
                finally
                {
                    c.OnScheduleEnabledChanged -= onChange;
                    // Unsubscribes and drops the appointments so no later test sees them.
                    c.ScheduledEvents = null;
                }
            }
        }

        [Fact]
        public void AutoSwitchSendsTheLibraryItemWithItsSettings()
        {
            lock (sync)
            {
                var c = Core();
                var file = Media("red.png", color: Color.Red);
                var library = new FolderMetadata(Path.GetDirectoryName(file));
                // Settings saved for this file in the folder's library are applied when the file
                // is auto-switched.
                var item = library.fileMetadata[file];
                item.ImageDisplayMode = ImageDisplayMode.Zoom;
                item.ImageAlignment = ImageAlignment.BottomRight;
                item.FillColor = Color.Blue;
                library.SaveToFile();
                try
                {
                    Assert.True(c.TriggerAutoSwitch(file));
                    // Zoomed to the bottom right with a blue fill, the red image covers x 80 to
                    // 160.
                    Assert.True(WaitFor(() => Row(OutputBitmap(0)) == "blue,blue,red"));
                }
                finally
                {
                    // Deletes lib.cache from the media folder so these settings do not stay behind
                    // for later tests.
                    File.Delete(Path.Combine(Path.GetDirectoryName(file), "lib.cache"));
                }
                // A missing file is not sent and returns false.
                Assert.False(c.TriggerAutoSwitch(Media("none.png")));
            }
        }

        [Fact]
        public void VideoKeepsTheRenderLoopRunning()
        {
            lock (sync)
            {
                var c = Core();
                // A file that is not real video still puts the output in Animation mode and leaves
                // it black.
                Assert.True(c.SendVideoToGraphicsOutput(0, Media("clip.avi", "not a real video")));
                Assert.True(WaitFor(() => c.ActiveGraphicsOutputs[0].DisplayMode == DisplayMode.Animation && Row(OutputBitmap(0)) == "black,black,black"));
                var panel = c.ActiveGraphicsOutputs[0].ActiveDisplay;
                foreach (var zoom in new[] { "ToolStripMenuItemZoomDouble", "ToolStripMenuItemZoomNormal" })
                {
                    ((ToolStripMenuItem)typeof(ActiveDisplayPanel).GetField(zoom, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel)).PerformClick();
                    // Waits for the resize to finish, then checks that the video window matches
                    // the panel's new client size after each zoom.
                    Assert.True(WaitFor(() => !c.ActiveGraphicsOutputs[0].VideoResize));
                    var graph = (DirectShowLib.FilterGraph)typeof(GraphicsOutputManager).GetField("filterGraph", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c.ActiveGraphicsOutputs[0]);
                    Assert.Equal(panel.PictureBox1.ClientSize, graph.WindowPosition.Size);
                }
                c.SendVideoToGraphicsOutput(0, Media("none.avi"));
                // A missing video shows the missing.jpg picture.
                Assert.True(WaitFor(() => Row(OutputBitmap(0)) == "black,grey,black"));
                c.SendTemplateToGraphicsOutput(0, BlueTemplate, false);
                // A template afterwards draws as usual, so the render loop is still running after
                // the video.
                Assert.True(WaitFor(() => Row(OutputBitmap(0)) == "blue,blue,blue"));
            }
        }

        [Fact]
        public void PreviewPanelZoomsShowsItsMenuAndSendsADroppedItemToItsOutput()
        {
            lock (sync)
            {
                var c = Core();
                var panel = c.ActiveGraphicsOutputs[1].ActiveDisplay;
                T Field<T>(string name) => (T)typeof(ActiveDisplayPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
                int zooms = 0;
                panel.ZoomChanged = (s, e) => zooms++;
                // Clicks Half, Normal and Double in turn and records the picture box height after
                // each.
                var heights = new[] { "ToolStripMenuItemZoomHalf", "ToolStripMenuItemZoomNormal", "ToolStripMenuItemZoomDouble" }.Select(item =>
                {
                    Field<ToolStripMenuItem>(item).PerformClick();
                    return panel.PictureBox1.Height;
                }).ToList();
                // Shifts every height so that Normal reads 80. Half and Double must then read 40
                // and 160, the same ratios to Normal.
                Assert.Equal(new[] { 40, 80, 160 }, heights.Select(h => h - heights[1] + 80));
                Assert.Equal(3, zooms);
                Assert.True(Field<ToolStripMenuItem>("ToolStripMenuItemZoomDouble").Checked);

                // Twice, the display is paused and the menu's Opening handler is called directly.
                // The Pause item's check mark must match DisplayPaused each time.
                for (int i = 0; i < 2; i++)
                {
                    c.ActiveGraphicsOutputs[1].PauseDisplay(null, null);
                    typeof(ActiveDisplayPanel).GetMethod("contextMenuStrip1_Opening", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { null, new CancelEventArgs() });
                    Assert.Equal(c.ActiveGraphicsOutputs[1].DisplayPaused, Field<ToolStripMenuItem>("pauseDisplayToolStripMenuItem").Checked);
                }

                var output = c.ActiveGraphicsOutputs[1].GraphicsOutput;
                // Drag data wrapping a FileMetadata for the blue template, offered as a move, as
                // from the library.
                var drop = new DragEventArgs(new DataObject(new FileMetadata(BlueTemplate)), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move);
                // Calls the private drop handler with the picture box as sender. The dropped item
                // must go to this panel's own output.
                typeof(ActiveDisplayPanel).GetMethod("PictureBox1_DragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { panel.PictureBox1, drop });
                Assert.True(WaitFor(() => Row(output.GetBitmap()) == "blue,blue,blue"));
            }
        }
    }
}
