/*
 * Acts as the single shared hub between templates, input plugins and graphics outputs. The
 * expected order is: call InitCore to set the light flag, the static data paths and the XML
 * config; then call InitializeInputModules to register the built-in "Core Items" fields, load the
 * input plugins and quick messages, and probe video hardware; then call InitializeOutputModules to
 * rebuild outputs from config through reflection. Data lookups go by class name, first to a plugin
 * in InputModules and then to the built-in items. The index-based Send methods turn scheduling off
 * on the chosen output. ShutdownCore tears everything down and saves state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Collections;
using Welvanix.DisplayLink.Interfaces;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Welvanix.DisplayLink.Interfaces.DataOutput;
using Welvanix.DisplayLink.Interfaces.GraphicsOutput;
using System.Reflection;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;
using System.Threading;
using System.Globalization;
using Welvanix.DisplayLink.Interfaces.Matrox;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using PrivoTra.Calendars;
using Welvanix.DisplayLink.Interfaces.Decklink;
using System.Runtime.InteropServices;
using System.Linq;
using Welvanix.DisplayLink.Interfaces.NdiVirtual;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.IO.IsolatedStorage;
using static System.CodeDom.Compiler.CodeDomProvider;
using LanviTia.VirtualMeets.Common;

namespace Welvanix.DisplayLink.CentralCore
{
    public class DisplayLinkCore : IDataRouter
    {

        /// <summary>
        /// Created when the type is initialized, before InitCore runs. The private constructor does
        /// nothing, so Config, the flags and the dictionaries are filled in afterwards through
        /// InitCore and the Initialize methods.
        /// </summary>
        static readonly DisplayLinkCore instance = new DisplayLinkCore(); // singleton

        public const string CoreItemsAppName = "Core Items";

        /// <summary>
        /// The outer key is a plugin key or CoreItemsAppName, and the inner key is an item code.
        /// Entries are added with Add, so calling InitializeInputModules a second time throws
        /// ArgumentException because "Core Items" already exists. A plugin registered under that
        /// same key would also throw.
        /// </summary>
        public Dictionary<string, Dictionary<string, TemplateDataItem>> AvailableItems { get; } = new Dictionary<string, Dictionary<string, TemplateDataItem>>();
        public Dictionary<string, GraphicalOutputInfo> OutputModules { get; } = new Dictionary<string, GraphicalOutputInfo>();
        public Dictionary<string, IDataInput> InputModules { get; } = new Dictionary<string, IDataInput>();
        public List<GraphicsOutputManager> ActiveGraphicsOutputs { get; } = new List<GraphicsOutputManager>();
        /// <summary>
        /// Set by InitializeInputModules from the cache file or by InitializeQuickMessages. Core
        /// lookups read it by position, using index minus one.
        /// </summary>
        public QuickMessages ActiveQuickMessages;

        public event EventHandler<EventArgs> OnInitializeGraphicalOutputs;
        public event EventHandler<BooleanEventArgs> OnScheduleEnabledChanged;
        public event EventHandler<EventArgs> OnReceiveResizeCommand;

        private AppointmentCollection _scheduledEvents;
        private ScreenDockPosition _dockPosition;


        #region Methods that need to be set before constructor runs!

        public bool TrialMode { get; set; }
        public bool DemoMode { get; set; }
        public IConfigSettings Config { get; set; }

        public static bool IsLight
        {
            get;
            private set;
        }
        /// <summary>
        /// Passed to PluginLoader.GetAllInputs in LoadModules and checked for "Video Overlay" in
        /// InitializeOutputModules, so set it before either call. A null value is tolerated by the
        /// overlay check through the ?. operator.
        /// </summary>
        public IEnumerable<string> LicenseFeatures { get; set; }

        /// <summary>
        /// Calls static initializer
        /// </summary>
        public static void InitCore(bool isLight)
        {
            // StaticData must be initialized first because SharedStoredDataPath depends on the
            // light flag. The config file name chosen here must match the one ShutdownCore backs
            // up.
            IsLight = isLight;
            Welvanix.DisplayLink.Interfaces.DataInput.StaticData.InitStaticData(isLight);
            if (!Directory.Exists(Welvanix.DisplayLink.Interfaces.DataInput.StaticData.SharedStoredDataPath))
                Directory.CreateDirectory(Welvanix.DisplayLink.Interfaces.DataInput.StaticData.SharedStoredDataPath);
            instance.Config = IsLight ?
                new XmlConfigSettings("DisplayLinkLite.xml")
                : new XmlConfigSettings("DisplayLink.xml");
        }


        #endregion


        #region Methods that need CORE to be set!!!

        /// <summary>
        /// Every caller gets the same instance, which is created eagerly by the static field.
        /// </summary>
        public static DisplayLinkCore GetDisplayLinkCore()
        {
            return instance;
        }

        public bool MatroxInstalled { get; internal set; }
        public bool NdiVideoInstalled { get; internal set; }

        public AppointmentCollection ScheduledEvents
        {
            get { return _scheduledEvents; }
            set { _scheduledEvents = value; }
        }

        public bool DeckLinkInstalled { get; set; }

        /// <summary>
        /// Returns an empty string when the class is neither a loaded plugin nor "Core Items", or
        /// when a core code is not handled below, for example CORE_ST. A plugin key takes priority
        /// over the core name.
        /// </summary>
        public string GetDataItemFromClass(string className, string code, int? source, int? index, int? repeatOffset, string options = null)
        {
            string ret = string.Empty;

            IDataInput cm = null;
            if (InputModules.TryGetValue(className, out cm))
            {
                ret = cm.GetDataItem(code, source, index, repeatOffset, options);
            }
            else if (className == CoreItemsAppName)
            {
                // Uses the calling thread's culture to choose between 24-hour and 12-hour formats.
                DateTimeFormatInfo formatInfo = Thread.CurrentThread.CurrentCulture.DateTimeFormat;

                switch (code)
                {
                    // Example: a short time pattern of "HH:mm" contains "H", so 14:05:09 gives
                    // "14:05:09". The en-US pattern "h:mm tt" gives "2:05:09", with no AM/PM
                    // designator.
                    case "CORE_GTD":
                        if (formatInfo.ShortTimePattern.Contains("H"))
                        {
                            ret = string.Format("{0:HH:mm:ss}", DateTime.Now);
                        }
                        else
                        {
                            ret = string.Format("{0:h:mm:ss}", DateTime.Now);
                        }
                        break;
                    case "CORE_GTD2":
                        if (formatInfo.ShortTimePattern.Contains("H"))
                        {
                            ret = string.Format("{0:HH:mm}", DateTime.Now);
                        }
                        else
                        {
                            ret = string.Format("{0:h:mm}", DateTime.Now);
                        }
                        break;
                    case "CORE_GD":
                        ret = DateTime.Now.ToShortDateString();
                        break;
                    // Only indexes 1 through 10 are accepted; index 3 reads element 2. Any other
                    // value, or a null index, leaves the result empty.
                    case "CORE_QM":
                        if (index != null && index > 0 && index <= 10)
                            ret = ActiveQuickMessages[(int)index - 1].MessageText;
                        break;
                    // CORE_QM_SCROLL is answered here but is not registered in AvailableItems, so
                    // its default lookup returns an empty string.
                    case "CORE_QM_SCROLL":
                        if (index != null && index > 0 && index <= 10)
                            ret = ActiveQuickMessages[(int)index - 1].Scroll.ToString();
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Only plugins supply bitmaps. "Core Items" and unknown classes return null.
        /// </summary>
        public System.Drawing.Bitmap GetDataItemBitmapFromClass(string className, string code, int? source, int? index, int? repeatOffset, string options)
        {
            Bitmap ret = null;

            IDataInput cm = null;
            if (InputModules.TryGetValue(className, out cm))
            {
                ret = cm.GetDataItemBMP(code, source, index, repeatOffset, options);
            }
            return ret;
        }

        /// <summary>
        /// For core items this reads the registered default, for example "12:00.00" for CORE_GTD.
        /// Indexing AvailableItems[CoreItemsAppName] throws KeyNotFoundException if
        /// InitializeInputModules has not yet run. An unknown core code returns an empty string.
        /// </summary>
        public string GetDataItemDefaultFromClass(string className, string code, int? source, int? index, int? repeatOffset, string options)
        {
            string ret = string.Empty;

            IDataInput cm = null;
            if (InputModules.TryGetValue(className, out cm))
            {
                ret = cm.GetDataItemDefault(code, source, index, repeatOffset, options);
            }
            else if (className == CoreItemsAppName)
            {
                TemplateDataItem dItem = null;
                if (AvailableItems[CoreItemsAppName].TryGetValue(code, out dItem))
                    return dItem.DefaultValue;
            }
            return ret;
        }

        /// <summary>
        /// Only plugins report a format here. Core items return null even though their registered
        /// TemplateDataItem carries one.
        /// </summary>
        public TemplateDataFormat? GetDataItemFormatFromClass(string className, string code)
        {
            IDataInput cm = null;
            if (InputModules.TryGetValue(className, out cm))
            {
                return cm.GetDataFormat(code);
            }
            return null;
        }

        /// <summary>
        /// Core descriptions cover four codes. CORE_QM_SCROLL and the shape and image codes fall
        /// through to an empty string.
        /// </summary>
        public string GetItemDescriptionFromClass(string className, string code)
        {
            string ret = string.Empty;

            IDataInput cm = null;
            if (InputModules.TryGetValue(className, out cm))
            {
                ret = cm.GetItemDescription(code);
            }
            else if (className == CoreItemsAppName)
            {

                switch (code)
                {
                    case "CORE_GTD":
                        ret = "Computer Time w/ Seconds";
                        break;
                    case "CORE_GTD2":
                        ret = "Computer Time w/o Seconds";
                        break;
                    case "CORE_GD":
                        ret = "Computer Date";
                        break;
                    case "CORE_QM":
                        ret = "Quick Message";
                        break;
                }
            }
            else
                ret = string.Empty;
            return ret;
        }
        #endregion  // CORE-SET METHODS

        #region Constructor - This is a singleton. Call GetDisplayLinkCore
        private DisplayLinkCore()
        {
        }

        /// <summary>
        /// The order matters: core items first, then plugins, whose keys are added to the same
        /// AvailableItems, and then quick messages. With isTemplateEditor set, the method returns
        /// before any hardware probing, so the Installed flags keep their defaults.
        /// </summary>
        public void InitializeInputModules(bool isTemplateEditor = false)
        {
            #region Initialize Core Tags/Datafields

            Dictionary<string, TemplateDataItem> localItems = new Dictionary<string, TemplateDataItem>();

            // These codes are the keys GetDataItemDefaultFromClass looks up under "Core Items".
            localItems.Add("CORE_ST", new TemplateDataItem("Static Text", false, "N/A", "Text", false, 1, 1, 1, TemplateDataFormat.Text));
            localItems.Add("CORE_QM", new TemplateDataItem("Quick Message", false, "N/A", "Message", false, 1, 1, 1, TemplateDataFormat.Text));
            localItems.Add("CORE_SH_R", new TemplateDataItem("Rectangle", false, "N/A", "Text", false, 0, 1, 1, TemplateDataFormat.Text));
            localItems.Add("CORE_SH_E", new TemplateDataItem("Ellipse", false, "N/A", "Text", false, 2, 1, 1, TemplateDataFormat.Text));
            localItems.Add("CORE_SH_L", new TemplateDataItem("Line", false, "N/A", "Text", false, 3, 1, 1, TemplateDataFormat.Text));
            localItems.Add("CORE_GR", new TemplateDataItem("Image", false, "N/A", "Text", false, 1, 1, 1, TemplateDataFormat.Text));

            //Date & Time
            localItems.Add("CORE_GTD", new TemplateDataItem("Computer Time w/ Seconds", false, "N/A", "12:00.00", false, 1, 1, 6, TemplateDataFormat.Time));
            localItems.Add("CORE_GTD2", new TemplateDataItem("Computer Time w/o Seconds", false, "N/A", "12:00", false, 1, 1, 6, TemplateDataFormat.Time));
            localItems.Add("CORE_GD", new TemplateDataItem("Computer Date", false, "N/A", "01/01/2010", false, 1, 1, 1, TemplateDataFormat.Text));

            AvailableItems.Add(CoreItemsAppName, localItems);
            #endregion

            LoadModules();
            // The cache file sits under StoredDataPath, and ShutdownCore writes back to the same
            // path.
            ActiveQuickMessages = QuickMessages.LoadFromFile(Path.Combine(StaticData.StoredDataPath, "QuickMessages.cache"));

            if (isTemplateEditor)
                return;

            // Any exception from the Matrox probe sets the flag to false. The DeckLink and NDI
            // probes below catch only COMException, leave their flags unchanged on that error, and
            // let other exceptions propagate.
            IMatrox sm = PluginLoader.GetMatrox();
            if (sm != null)
            {
                try
                {
                    this.MatroxInstalled = sm.IsMatroxInstalled();
                }
                catch (Exception)
                {
                    this.MatroxInstalled = false;
                }
            }


            IDeckLinkVideo dlvm = PluginLoader.GetDeckLink();
            if (dlvm != null)
            {
                try
                {
                    this.DeckLinkInstalled = dlvm.IsDeckLinkInstalled();
                }
                catch (COMException)
                {
                }
            }
            INdiVirtual dlvn = PluginLoader.GetNdiVideo();
            if (dlvn != null)
            {
                try
                {
                    this.NdiVideoInstalled = dlvn.IsNdiVideoInstalled();
                }
                catch (COMException)
                {

                }
            }

        }

        /// <summary>
        /// PluginLoader fills InputModules. Each module's ItemList is then registered under that
        /// module's key, and the module loads its persisted data. A duplicate key in AvailableItems
        /// throws partway through the loop.
        /// </summary>
        private void LoadModules()
        {
            PluginLoader.GetAllInputs(this.InputModules, LicenseFeatures);

            foreach (KeyValuePair<string, IDataInput> keyval in this.InputModules)
            {
                AvailableItems.Add(keyval.Key, keyval.Value.ItemList);
                keyval.Value.LoadDataFromDisk();
            }
        }

        /// <summary>
        /// Steps run in this order: config backup, removal of outputs, then for each input module a
        /// save followed by disposal if it is IDisposable, and finally the quick-message save.
        /// </summary>
        public void ShutdownCore()
        {
            Config.Backup(IsLight ? "DisplayLinkLite.xml" : "DisplayLink.xml");
            // Runs from the end because DeactivateGraphicsOutput removes from the list. With three
            // outputs it removes 2, then 1, then 0, so every index stays valid.
            for (int i = ActiveGraphicsOutputs.Count - 1; i >= 0; i--)
            {
                DeactivateGraphicsOutput(i);
            }

            foreach (KeyValuePair<string, IDataInput> keyval in this.InputModules)
            {
                keyval.Value.SaveDataToDisk();
                IDisposable id = keyval.Value as IDisposable;
                if (id != null)
                    id.Dispose();
            }

            QuickMessages.SaveDataToDisk(this.ActiveQuickMessages, Path.Combine(StaticData.StoredDataPath, "QuickMessages.cache"));
        }

        #endregion

        #region Graphics Output Management Methods

        /// <summary>
        /// Output plugins are discovered only on the first call, while OutputModules is empty.
        /// Later calls reuse them but always dispose and clear the existing outputs before
        /// rebuilding from config.
        /// </summary>
        public void InitializeOutputModules()
        {
            if (this.OutputModules.Count == 0)
                PluginLoader.GetAllOutputs(this.OutputModules, this.DemoMode);

            for (int i = 0; i < ActiveGraphicsOutputs.Count; i++)
            {
                ActiveGraphicsOutputs[i].ActiveDisplay.Dispose();
                ActiveGraphicsOutputs[i].OverlayActiveDisplay?.Dispose();
                ActiveGraphicsOutputs[i].FinalizeOutput();
            }
            ActiveGraphicsOutputs.Clear();

            // With the default count of 0, no outputs are created and only the event fires.
            // Missing per-output keys fall back to 32x8 with a pitch of 23.
            int goCount = Config.GetValue("GraphicalOutputs", "GraphicalOutputCount", 0);
            for (int i = 0; i < goCount; i++)
            {
                string nickname = Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Nickname", i), "");
                int width = Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Width", i), 32);
                int height = Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Height", i), 8);
                double pitch = Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Pitch", i), 16 + 7d);
                string module = Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Module", i), "");
                string color = Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Color", i), "");
                int x = Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.XPos", i), 0);
                int y = Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.YPos", i), 0);
                System.Drawing.Point point = new Point(x, y);
                int monitor = Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Monitor", i), 0);

                bool overlayEnabled = Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.OverlayEnabled", i), false);
                // This is a one-time step. The remembered flag is saved during the first loop
                // pass, so only Output_0 can be switched on. Example: with two outputs and the
                // licence feature, Output_0 gets OverlayEnabled=true, and at i=1 the flag is
                // already set. If the count is 0, the flag stays unset.
                if (!Config.GetValue("RememberedQuestions", "AlreadyEnabledVideoOverlay", false))
                {
                    if (LicenseFeatures?.Contains("Video Overlay") == true)
                    {
                        Config.SetValue("GraphicalOutputs", string.Format("Output_{0}.OverlayEnabled", i), true);
                        overlayEnabled = true;
                    }
                    Config.SetValue("RememberedQuestions", "AlreadyEnabledVideoOverlay", true);
                }

                GraphicalOutputInfo goInfo = null;
                // A module name that is not among the loaded plugins skips this output silently.
                if (OutputModules.TryGetValue(module, out goInfo))
                {
                    OutputColor outputColor = OutputColor.RGB;
                    // On a failed lookup TryGetValue leaves the enum default, so the else branch
                    // forces RGB explicitly for unknown colour names.
                    if (goInfo.SupportedOutputColors.TryGetValue(color, out outputColor))
                    { }
                    else
                        outputColor = OutputColor.RGB;

                    // The returned value is the position in ActiveGraphicsOutputs, which falls
                    // behind i when earlier entries were skipped. A failed activation returns -1,
                    // which ClearGraphicsOutput rejects.
                    int index = this.ActivateGraphicsOutput(goInfo.ModuleName, goInfo.ModuleTypeName, width, height, pitch, outputColor, nickname, point, i, monitor, overlayEnabled);

                    this.ClearGraphicsOutput(index);
                }


            }

            // Raised with a null sender and null args.
            if (OnInitializeGraphicalOutputs != null)
                OnInitializeGraphicalOutputs(null, null);
        }

        /// <summary>
        /// Scans the loaded assemblies for a type with exactly this name that implements
        /// IGraphicsOutput, creates it, and returns its new list position, or -1 if no match
        /// initializes. A failed InitializeOutput does not stop the scan; later matching types are
        /// still tried. The manager receives the current Count as its position.
        /// </summary>
        public int ActivateGraphicsOutput(string moduleName, string className, int width, int height, double pitch, OutputColor outputColor, string name, System.Drawing.Point position, int index, int outputDevice, bool overlayEnabled)
        {
            bool scheduleEnabled = Config.GetValue("Schedule", "Enabled", false);
            //we only support overlay on Vista+
            bool isVistaOrHigher = Environment.OSVersion.Version >= new Version(6, 0);

            foreach (Assembly assem in AppDomain.CurrentDomain.GetAssemblies())
            {

                // This is a substring match, so moduleName "Led" would match both "LedPanel.dll"
                // and "MyLedX.dll". The first match that initializes wins.
                if (assem.ManifestModule.Name.Contains(moduleName))
                {
                    foreach (Type type in assem.GetTypes())
                    {
                        if (type.Name == className && type.GetInterface("IGraphicsOutput") != null)
                        {
                            // The overlay branch needs all three conditions. Otherwise even an
                            // overlay-capable type is created through the plain interface.
                            if (type.GetInterface("IGraphicsOutputWithOverlay") != null && overlayEnabled && isVistaOrHigher)
                            {
                                IGraphicsOutputWithOverlay giwo = (IGraphicsOutputWithOverlay)Activator.CreateInstance(type);
                                if (giwo.InitializeOutput(width, height, pitch, outputColor, position, outputDevice, true))
                                {
                                    GraphicsOutputManager man = new GraphicsOutputManager(this, giwo, ActiveGraphicsOutputs.Count, true);
                                    man.Name = name;
                                    man.ScheduleEnabled = scheduleEnabled;
                                    man.OnScheduleEnabledChanged += new EventHandler<BooleanEventArgs>(graphicsMan_OnScheduleEnabledChanged);
                                    ActiveGraphicsOutputs.Add(man);
                                    // The context menu is set after the manager is added; the
                                    // overlay branch also sets one on the overlay display.
                                    ActiveGraphicsOutputs[ActiveGraphicsOutputs.Count - 1].ActiveDisplay.SetContextMenu();
                                    ActiveGraphicsOutputs[ActiveGraphicsOutputs.Count - 1].OverlayActiveDisplay.SetContextMenu();
                                    return ActiveGraphicsOutputs.Count - 1;
                                }
                            }
                            else
                            {
                                IGraphicsOutput ngo = (IGraphicsOutput)Activator.CreateInstance(type);
                                if (ngo.InitializeOutput(width, height, pitch, outputColor, position, outputDevice))
                                {
                                    GraphicsOutputManager man = new GraphicsOutputManager(this, ngo, ActiveGraphicsOutputs.Count, false);
                                    man.Name = name;
                                    man.ScheduleEnabled = scheduleEnabled;
                                    man.OnScheduleEnabledChanged += new EventHandler<BooleanEventArgs>(graphicsMan_OnScheduleEnabledChanged);
                                    ActiveGraphicsOutputs.Add(man);
                                    ActiveGraphicsOutputs[ActiveGraphicsOutputs.Count - 1].ActiveDisplay.SetContextMenu();
                                    return ActiveGraphicsOutputs.Count - 1;
                                }
                            }

                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Relays any output's schedule change to core subscribers with a null sender, so listeners
        /// cannot tell which output changed.
        /// </summary>
        private void graphicsMan_OnScheduleEnabledChanged(object sender, BooleanEventArgs e)
        {
            if (OnScheduleEnabledChanged != null)
            {
                OnScheduleEnabledChanged(null, e);
            }
        }

        /// <summary>
        /// Removing an entry shifts later outputs down one place, so indices held by callers for
        /// those outputs change. Unsubscribing with a new delegate works because delegates compare
        /// equal by target and method.
        /// </summary>
        public bool DeactivateGraphicsOutput(int index)
        {
            if (index <= ActiveGraphicsOutputs.Count - 1)
            {
                ActiveGraphicsOutputs[index].FinalizeOutput();
                ActiveGraphicsOutputs[index].OnScheduleEnabledChanged -= new EventHandler<BooleanEventArgs>(graphicsMan_OnScheduleEnabledChanged);
                ActiveGraphicsOutputs.Remove(ActiveGraphicsOutputs[index]);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like the other Send methods below, this turns off the target's schedule before changing
        /// its content, and returns false without any change when the index is past the end.
        /// </summary>
        public bool SendTemplateToGraphicsOutput(int index, string templateFileName, bool toOverlay)
        {
            if (index <= ActiveGraphicsOutputs.Count - 1)
            {
                ActiveGraphicsOutputs[index].ScheduleEnabled = false;
                if(toOverlay)
                    ActiveGraphicsOutputs[index].SetCurrentOverlayTemplate(templateFileName);
                else
                    ActiveGraphicsOutputs[index].SetCurrentTemplate(templateFileName);
                return true;
            }
            return false;
        }

        public bool SendGraphicToGraphicsOutput(int index, string graphicFileName, ImageDisplayMode displayMode, ImageAlignment alignment, Point offset, float scale, Color fillColor, float redNormValue, bool toOverlay)
        {
            if (index <= ActiveGraphicsOutputs.Count - 1)
            {
                ActiveGraphicsOutputs[index].ScheduleEnabled = false;
                if(toOverlay)
                    ActiveGraphicsOutputs[index].SetCurrentOverlayGraphic(graphicFileName, displayMode, alignment, offset, scale, fillColor, redNormValue);
                else
                    ActiveGraphicsOutputs[index].SetCurrentGraphic(graphicFileName, displayMode, alignment, offset, scale, fillColor, redNormValue);
                return true;
            }
            return false;
        }

        public bool SendSequenceToGraphicsOutput(int index, string sequenceFileName)
        {
            if (index <= ActiveGraphicsOutputs.Count - 1)
            {
                ActiveGraphicsOutputs[index].ScheduleEnabled = false;
                ActiveGraphicsOutputs[index].SetCurrentSequence(sequenceFileName);
                return true;
            }
            return false;
        }

        public bool SendVideoToGraphicsOutput(int index, string videoFileName)
        {
            if (index <= ActiveGraphicsOutputs.Count - 1)
            {
                ActiveGraphicsOutputs[index].ScheduleEnabled = false;
                ActiveGraphicsOutputs[index].SetCurrentVideo(videoFileName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always targets output 0 and picks the action by file extension. It returns false when
        /// there is no output, the name is empty or the file is missing. Scheduling is turned off
        /// even when nothing ends up being sent.
        /// </summary>
        public bool TriggerAutoSwitch(string fileName)
        {
            if (ActiveGraphicsOutputs.Count < 1)
                return false;

            if (string.IsNullOrEmpty(fileName))
                return false;

            if (!File.Exists(fileName))
                return false;

            ActiveGraphicsOutputs[0].ScheduleEnabled = false;

            string ext = Path.GetExtension(fileName).ToLowerInvariant();

            switch (ext)
            {
                case ".tpl":
                    return this.SendTemplateToGraphicsOutput(0, fileName, false);
                case ".seq":
                    return this.SendSequenceToGraphicsOutput(0, fileName);
                default:
                    // A "lib.cache" in the same folder switches to its metadata, which is keyed by
                    // full path. A file missing from the metadata, or one that is not an image,
                    // sends nothing.
                    string folderPath = Path.GetDirectoryName(fileName);
                    if (File.Exists(Path.Combine(folderPath, "lib.cache")))
                    {//is librarydisplayer graphic
                        string graphicFileName = Path.GetFullPath(fileName);
                        FolderMetadata fmData = FolderMetadata.LoadFromFile(Path.Combine(folderPath, "lib.cache"));
                        FileMetadata fileData = null;
                        if (fmData.fileMetadata.TryGetValue(graphicFileName, out fileData))
                        {
                            if (fileData.FileType.Contains("Image"))
                            {
                                return this.SendGraphicToGraphicsOutput(0, fileData.Filename, fileData.ImageDisplayMode, fileData.ImageAlignment, fileData.CropOffset, fileData.Scale, fileData.FillColor, fileData.RedNormValue, false);
                            }
                        }
                    }
                    else
                    {
                        string ft = null;
                        // Without metadata, image types listed in ValidFileExtensions are shown
                        // top-left at scale 1 on black. Other types send nothing.
                        if (FolderMetadata.ValidFileExtensions.TryGetValue(Path.GetExtension(fileName).ToLowerInvariant(), out ft))
                        {
                            if (ft.Contains("Image"))
                                return this.SendGraphicToGraphicsOutput(0, fileName, ImageDisplayMode.PositionSized, ImageAlignment.TopLeft, new Point(0, 0), 1.0f, Color.Black, 1.0f, false);
                        }
                    }
                    break;
            }

            // Reached after the switch when nothing was sent, so an unsupported file still reports
            // true.
            return true;
        }

        /// <summary>
        /// Unlike the Send methods, this also checks the lower bound, so the -1 from a failed
        /// activation returns false.
        /// </summary>
        public bool ClearGraphicsOutput(int index)
        {
            if (index >= 0 && index <= ActiveGraphicsOutputs.Count - 1)
            {
                ActiveGraphicsOutputs[index].ClearDisplay(null, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies each module's WindowList into a new list, so callers can change the result
        /// without touching the modules.
        /// </summary>
        public Dictionary<string, List<string>> GetModuleWindows()
        {
            Dictionary<string, List<string>> ret = new Dictionary<string, List<string>>();

            foreach (KeyValuePair<string, IDataInput> keyval in this.InputModules)
            {
                List<string> windows = new List<string>();

                foreach (string str in keyval.Value.WindowList)
                {
                    windows.Add(str);
                }
                ret.Add(keyval.Key, windows);
            }

            return ret;
        }

        public Bitmap GetModuleIcon(string app, string module)
        {
            IDataInput id = null;
            if (this.InputModules.TryGetValue(app, out id))
            {
                return id.GetModuleIcon(module);
            }
            return null;
        }

        public void ShowModuleWindow(string className, string window, DockPanel dockPanel)
        {
            IDataInput cm = null;
            if (InputModules.TryGetValue(className, out cm))
            {
                cm.ShowWindow(window, dockPanel);
            }
        }

        /// <summary>
        /// Replaces any loaded messages with ten new ones numbered 1 to 10, matching the 1-based
        /// index used by CORE_QM.
        /// </summary>
        public void InitializeQuickMessages()
        {
            this.ActiveQuickMessages = new QuickMessages();
            for (int i = 0; i < 10; i++)
            {
                ActiveQuickMessages.Add(new QuickMessage(i + 1));
            }
        }
        /// <summary>
        /// Stores the position before raising the event, so handlers that call GetScreenDock see
        /// the new value. Before the first call, GetScreenDock returns the enum's default value.
        /// </summary>
        public void SetScreenDock(ScreenDockPosition dockPosition)
        {
            _dockPosition = dockPosition;
            OnReceiveResizeCommand?.Invoke(this, new EventArgs());

        }
        public ScreenDockPosition GetScreenDock() { return _dockPosition; }



        #endregion
    }






}
