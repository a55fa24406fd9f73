/*
 * Drives one graphics output and its on-screen preview panels, plus an optional overlay layer.
 * Public Set and Start methods choose what to show by recording a source and a DisplayMode and
 * then unpausing. A System.Timers timer per layer sets an auto-reset handle, which wakes a
 * dedicated rendering thread that draws one pass per tick: templates, still graphics, DirectShow
 * video files, or timed sequences with mixed transitions. Live inputs are handed to Matrox,
 * DeckLink or NDI plugins when they are installed. A schedule timer looks up the current calendar
 * appointment when the minute changes and calls the same Set methods. Caller threads and rendering
 * threads share the mode fields and bitmaps, and graphicLock guards bitmap disposal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using PrivoTra.Calendars;
using Welvanix.DisplayLink.Graphics.Templates;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using Welvanix.DisplayLink.Interfaces.Decklink;
using Welvanix.DisplayLink.Interfaces.GraphicsOutput;
using Welvanix.DisplayLink.Interfaces.Matrox;
using Welvanix.DisplayLink.Interfaces.NdiVirtual;
using DirectShowLib;
using Font = System.Drawing.Font;
using Timer = System.Timers.Timer;

namespace Welvanix.DisplayLink.CentralCore
{
    /// <summary>
    /// Constructing it starts the rendering threads, and FinalizeOutput or Dispose is what ends
    /// them. Until then they stay blocked until timer ticks arrive after the display is first
    /// unpaused.
    /// </summary>
    public class GraphicsOutputManager : IDisposable
    {
        [DllImport("kernel32")]
        static extern int AllocConsole();

        #region Constants

        /// <summary>
        /// Period in milliseconds of the schedule timer. ScheduleTimerElapsed still acts at most
        /// once per distinct minute value, so of the roughly 20 ticks in a minute only the first
        /// does any work.
        /// </summary>
        private const int _scheduleInterval = 3000;

        #endregion

        #region Private Fields

        /// <summary>
        /// DeckLink plugin, created only when the core reports DeckLink installed. Every use in
        /// this class checks it for null, so without the card those calls do nothing or return -1.
        /// </summary>
        private readonly IDeckLinkVideo _deckLinkControl;

        /// <summary>
        /// Matrox plugin, null when not installed. StartLiveVideo, ChangeLiveVideoChannel and
        /// LiveVidInputPresent depend on it.
        /// </summary>
        private readonly IMatrox _matrox;

        /// <summary>
        /// NDI plugin, null when not installed.
        /// </summary>
        private readonly INdiVirtual _ndiVideo;

        /// <summary>
        /// Black frame at the output's size, built once in the constructor. It is the first
        /// transition's source, the target of the final fade and the fallback when an image cannot
        /// be loaded. Clones are taken where a black frame is kept as the current graphic or as
        /// fromImage.
        /// </summary>
        private readonly Bitmap blackImage;

        private readonly IDataRouter dataRouter;

        /// <summary>
        /// Auto-reset, so each Set from DisplayTimerElapsed releases one pass of RenderProc. Ticks
        /// that arrive while a pass is still running collapse into a single pending signal.
        /// </summary>
        private readonly EventWaitHandle displayEventWaitHandle;

        /// <summary>
        /// Fires every RenderInterval milliseconds while DisplayPaused is false; the DisplayPaused
        /// setter enables and disables it.
        /// </summary>
        private readonly Timer displayTimer;

        private readonly IGraphicsOutput graphicsOutput;

        /// <summary>
        /// Overlay counterpart of displayEventWaitHandle; null when the overlay is disabled.
        /// </summary>
        private readonly EventWaitHandle overlayDisplayEventWaitHandle;

        /// <summary>
        /// Overlay tick source, created only when the overlay is enabled.
        /// </summary>
        private readonly Timer overlayDisplayTimer;

        /// <summary>
        /// Runs OverlayRenderProc; created only when the overlay is enabled.
        /// </summary>
        private readonly Thread overlayRenderingThread;

        /// <summary>
        /// Runs RenderProc at highest priority for the life of the object.
        /// </summary>
        private readonly Thread renderingThread;

        private readonly Timer scheduleTimer;

        /// <summary>
        /// Filter configuration of the first VMR9 renderer, used to put it in windowless mode.
        /// </summary>
        private IVMRFilterConfig9 Config;

        /// <summary>
        /// Configuration of the second VMR9 renderer: windowless without a custom allocator,
        /// renderless with one.
        /// </summary>
        private IVMRFilterConfig9 Config2;

        private IVMRMixerControl9 Mix;

        /// <summary>
        /// First VMR9 renderer. Without a custom allocator it draws the main video into the output
        /// window; with one it draws the preview into the PictureBox.
        /// </summary>
        private IBaseFilter Vmr;

        /// <summary>
        /// Windowless control of Vmr. On the custom-allocator path RenderProc repositions it when
        /// the preview is resized.
        /// </summary>
        private IVMRWindowlessControl9 Wc;

        /// <summary>
        /// Windowless control of Vmr2, set only when there is no custom allocator; it draws the
        /// preview into the PictureBox.
        /// </summary>
        private IVMRWindowlessControl9 Wc2;
        /// <summary>
        /// Capture graph builder attached to filterGraph on the VMR paths. Its RenderStream calls
        /// connect the source, the tee and the renderers.
        /// </summary>
        private ICaptureGraphBuilder2 _captureGraphBuilder;
        /// <summary>
        /// Second VMR9 renderer. Without a custom allocator it shows the preview; with one it is
        /// renderless and hands its surfaces to that allocator.
        /// </summary>
        private IBaseFilter Vmr2;

        /// <summary>
        /// Overlay tick period in ms. Setting it through OverlayRenderInterval also updates the
        /// running timer.
        /// </summary>
        private int _overlayRenderInterval = 95;

        /// <summary>
        /// Main tick period in ms. RenderProc uses 95 for still content (about 10 passes a second)
        /// and 32 for transitions and sample-grabber video (about 31 passes a second).
        /// </summary>
        private int _renderInterval = 95;

        /// <summary>
        /// Appointment the schedule last acted on. It is compared by reference, so the same
        /// appointment is not restarted every minute.
        /// </summary>
        private Appointment _currentAppointment;

        /// <summary>
        /// Backing value of DisplayPaused.
        /// </summary>
        private bool _displayPaused;

        /// <summary>
        /// Backing value of LiveVideoStarted, used to raise OnLiveVideoStarted only when it changes
        /// from false to true.
        /// </summary>
        private bool _liveVideoStarted;

        private bool _overlayDisplayPaused;

        /// <summary>
        /// Value passed to the DeckLink plugin when live video starts; persisted in config under
        /// Preview/Live.
        /// </summary>
        private bool _previewLive;

        /// <summary>
        /// Whether a video file's graph gets a preview branch through the tee; persisted in config
        /// under Preview/Media and read only when a graph is built.
        /// </summary>
        private bool _previewMedia;

        /// <summary>
        /// Custom VMR9 surface allocator from GraphicsOutput.GetAllocator. Null selects the path
        /// with two windowless renderers; non-null selects the renderless path.
        /// </summary>
        private IVMRSurfaceAllocator9 allocator;

        /// <summary>
        /// Image as loaded from disk, before it is laid out for the display.
        /// </summary>
        private Bitmap currentFullGraphic;

        /// <summary>
        /// Display-size rendering of currentFullGraphic with the demo mark already drawn in;
        /// RenderProc sends it to the output on each tick.
        /// </summary>
        private Bitmap currentGraphic;

        // Held while a thread draws the current graphic or a clear disposes it.
        private readonly object graphicLock = new object();

        /// <summary>
        /// File shown, with " (NOT FOUND)" appended when loading failed.
        /// </summary>
        private string currentGraphicFileName;

        /// <summary>
        /// Despite its name, after a successful load this holds the display-size rendering rather
        /// than the file as loaded.
        /// </summary>
        private Bitmap currentOverlayFullGraphic;

        private string currentOverlayGraphicFileName;

        /// <summary>
        /// Overlay template, loaded on the overlay thread when newOverlayTemplateSet is raised.
        /// </summary>
        private Template currentOverlayTemplate;

        private string currentOverlayTemplateFile;

        /// <summary>
        /// Sequence being played. When it is null the render loop handles only the plain
        /// DisplayMode.
        /// </summary>
        private GraphicSequence currentSequence;

        private string currentSequenceFile;

        /// <summary>
        /// Index of the shown sequence item: -1 before the first item, and Count while the final
        /// transition to black runs.
        /// </summary>
        private int currentSequenceFrame;

        /// <summary>
        /// Time the current item began. It is set in the past to make the next tick treat an item
        /// as already due.
        /// </summary>
        private DateTime currentSequenceFrameStart;

        private Template currentTemplate;

        private string currentTemplateFile;

        /// <summary>
        /// Kind of the transition being mixed; the direction is stored beside it.
        /// </summary>
        private Transition currentTransition;

        private TransitionDirection currentTransitionDirection;

        private string currentVideoFileName;

        /// <summary>
        /// Chooses what each render pass does. Clearing is consumed by one pass, which blanks the
        /// output and resets the mode to None.
        /// </summary>
        private DisplayMode displayMode;

        private IFilterGraph2 filterGraph;

        /// <summary>
        /// Start frame of a transition: the last template frame or graphic shown, or black.
        /// </summary>
        private Bitmap fromImage;

        /// <summary>
        /// True while RenderProc mixes fromImage into toImage instead of drawing the DisplayMode
        /// content.
        /// </summary>
        private bool inTransition;

        /// <summary>
        /// Set once a transition has drawn its frame at exactly 100 percent, so that frame is shown
        /// once before the transition ends.
        /// </summary>
        private bool lastFrameDone;
        /// <summary>
        /// Only the first transition into item 0 after SetCurrentSequence starts from black; later
        /// loops start from the frame left in fromImage.
        /// </summary>
        private bool firstTimeThrough;

        /// <summary>
        /// Tracks the Pause and Run calls on the media graph for IsVideoPaused.
        /// </summary>
        private bool isVideoPaused;

        /// <summary>
        /// One-based count of sequence passes. With LoopIterations 3, passes 1, 2 and 3 play; after
        /// the third, the test 3 &gt; 3 fails and the sequence ends.
        /// </summary>
        private int iterationCount;

        /// <summary>
        /// Minute value (0 to 59) of the last schedule check; -1 makes the next tick check whatever
        /// the minute is.
        /// </summary>
        private int lastMinuteChecked = -1;

        /// <summary>
        /// Interfaces of filterGraph; they are valid only while filterGraph is non-null.
        /// </summary>
        private IMediaControl mediaCtrl;

        private IMediaEventEx mediaEvt;

        private IMediaSeeking mediaSeek;

        private string name;

        /// <summary>
        /// Raised by SetCurrentOverlayTemplateInternal and cleared by the overlay thread when it
        /// reloads the file. A new template is therefore loaded once, on the thread that renders
        /// it.
        /// </summary>
        private bool newOverlayTemplateSet;

        /// <summary>
        /// Same handshake as newOverlayTemplateSet, for the main display.
        /// </summary>
        private bool newTemplateSet;

        private DisplayMode overlayDisplayMode;

        /// <summary>
        /// Value passed to the output with each overlay bitmap. Templates set a fixed value;
        /// graphics take theirs from the caller.
        /// </summary>
        private float overlayRedNormValue;

        /// <summary>
        /// Loop flag of OverlayRenderProc. Clearing it ends the loop only after the thread is woken
        /// once more.
        /// </summary>
        private bool overlayRenderingActive;

        /// <summary>
        /// Main-display counterpart of overlayRedNormValue.
        /// </summary>
        private float redNormValue;

        /// <summary>
        /// Loop flag of RenderProc. Clearing it ends the loop only after the thread is woken once
        /// more.
        /// </summary>
        private bool renderingActive;

        private DsROTEntry rotEntry;

        /// <summary>
        /// Sample grabber on the fallback path; its buffered copy of the current frame is read on
        /// each tick.
        /// </summary>
        private ISampleGrabber sampleGrabber;

        /// <summary>
        /// Byte size of one grabbed frame; -1 means it must be read from the connected media type
        /// on the next copy.
        /// </summary>
        private long sizeOfImageData;

        /// <summary>
        /// Audio renderer set to full volume, or null if it could not be created.
        /// </summary>
        private IBaseFilter soundRenderer;

        /// <summary>
        /// Source filter for the video file on the VMR paths.
        /// </summary>
        private IBaseFilter srcFilter;

        /// <summary>
        /// True while RenderProc builds a graph. StopAnimation returns at once meanwhile, so
        /// another thread cannot release the graph under construction.
        /// </summary>
        private bool startingAnimation;

        private Bitmap toImage;

        /// <summary>
        /// Mix position from 0 to 1. A value above 1 tells the next pass that the transition is
        /// over.
        /// </summary>
        private double transitionPercent;

        /// <summary>
        /// Chosen when GetAllocator throws a COMException. RenderProc then copies frames from the
        /// sample grabber to the output.
        /// </summary>
        private bool useSampleGrabber;

        /// <summary>
        /// Frame size read from the grabber's media type; videoWidth is set beside it.
        /// </summary>
        private int videoHeight;

        private int videoWidth;

        /// <summary>
        /// Video window of the sample-grabber graph, parented to the preview PictureBox.
        /// </summary>
        private IVideoWindow videoWindow;

        #endregion
        /// <summary>
        /// Infinite tee used as the source of the preview branch when PreviewMedia is on.
        /// </summary>
        private IBaseFilter infTee;

        #region Constructors

        /// <summary>
        /// index only labels the thread names and the preview panel. enableOverlay decides whether
        /// the overlay timer, thread and panel exist at all.
        /// </summary>
        public GraphicsOutputManager(IDataRouter dataRouter, IGraphicsOutput graphicsOutput, int index, bool enableOverlay)
        {
            this.dataRouter = dataRouter;
            this.graphicsOutput = graphicsOutput;

            // Selects input 0 at start; SetLiveVideoDeckLinkInputType and StartLiveVideoDeckLink
            // change it later.
            if (DisplayLinkCore.GetDisplayLinkCore().DeckLinkInstalled)
            {
                _deckLinkControl = PluginLoader.GetDeckLink();
                _deckLinkControl.InitializeDeckLink();
                _deckLinkControl.SetInput(0);
            }

            if (DisplayLinkCore.GetDisplayLinkCore().MatroxInstalled)
            {
                _matrox = PluginLoader.GetMatrox();
            }

            if (DisplayLinkCore.GetDisplayLinkCore().NdiVideoInstalled)
            {
                _ndiVideo = PluginLoader.GetNdiVideo();
            }

            // The threads start now but block on their wait handles. The timers stay disabled, so
            // nothing draws until a Set or Start call unpauses the display.
            displayTimer = new Timer(RenderInterval);
            displayEventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            renderingThread = new Thread(RenderProc);
            renderingThread.Name = $"Rendering Thread {index}:{graphicsOutput.Width}x{graphicsOutput.Height}";
            renderingThread.Priority = ThreadPriority.Highest;
            renderingActive = true;
            renderingThread.Start();
            displayTimer.Enabled = false;
            displayTimer.Elapsed += DisplayTimerElapsed;

            // With the overlay enabled, the output must also implement IGraphicsOutputWithOverlay,
            // because OverlayRenderProc casts to it without a check.
            OverlayEnabled = enableOverlay;
            if (OverlayEnabled)
            {
                overlayDisplayTimer = new Timer(OverlayRenderInterval);
                overlayDisplayEventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
                overlayRenderingThread = new Thread(OverlayRenderProc);
                overlayRenderingThread.Name = $"Overlay Rendering Thread {index}:{graphicsOutput.Width}x{graphicsOutput.Height}";
                overlayRenderingThread.Priority = ThreadPriority.Highest;
                overlayRenderingActive = true;
                overlayRenderingThread.Start();
                overlayDisplayTimer.Enabled = false;
                overlayDisplayTimer.Elapsed += OverlayDisplayTimerOnElapsed;
            }

            // Both panels raise the same four events into the same handlers, so either panel can
            // clear or pause either layer. ClearAll is wired only when the overlay exists.
            ActiveDisplay = new ActiveDisplayPanel(graphicsOutput.Width, graphicsOutput.Height, graphicsOutput.Pitch, index);
            ActiveDisplay.IsOverlay = false;
            ActiveDisplay.DisplayClear += ClearDisplay;
            ActiveDisplay.DisplayPause += PauseDisplay;
            ActiveDisplay.OverlayDisplayClear += ClearOverlayDisplay;
            ActiveDisplay.OverlayDisplayPause += PauseOverlayDisplay;
            ActiveDisplay.PreviewMedia += PreviewMediaClicked;
            ActiveDisplay.PreviewLive += PreviewLiveClicked;

            if (OverlayEnabled)
            {
                OverlayActiveDisplay = new ActiveDisplayPanel(graphicsOutput.Width, graphicsOutput.Height, graphicsOutput.Pitch, index);
                OverlayActiveDisplay.IsOverlay = true;
                OverlayActiveDisplay.DisplayClear += ClearDisplay;
                OverlayActiveDisplay.DisplayPause += PauseDisplay;
                OverlayActiveDisplay.OverlayDisplayClear += ClearOverlayDisplay;
                OverlayActiveDisplay.OverlayDisplayPause += PauseOverlayDisplay;
                ActiveDisplay.ClearAll += ClearAll;
                OverlayActiveDisplay.ClearAll += ClearAll;
            }

            // The black frame matches the output size, so it can be mixed with template frames and
            // renderings of the same size.
            blackImage = new Bitmap(DisplaySize.Width, DisplaySize.Height);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(blackImage))
            {
                g.Clear(Color.Black);
            }

            // fromImage starts as its own black copy, which is the source of the first transition.
            fromImage = blackImage.Clone() as Bitmap;

            // The schedule is on from construction; ScheduleEnabled can turn it off.
            scheduleTimer = new Timer(_scheduleInterval) {Enabled = true};
            scheduleTimer.Elapsed += ScheduleTimerElapsed;

            // Setting these through the private setters also writes each value straight back to
            // config.
            PreviewLive = DisplayLinkCore.GetDisplayLinkCore().Config.GetValue("Preview", "Live", true);
            PreviewMedia = DisplayLinkCore.GetDisplayLinkCore().Config.GetValue("Preview", "Media", true);
        }

        #endregion

        #region Public Properties

        public ActiveDisplayPanel ActiveDisplay;

        public ActiveDisplayPanel OverlayActiveDisplay;

        public DisplayMode DisplayMode { get => displayMode; private set => displayMode = value; }

        /// <summary>
        /// Builds a new Size from the output's current width and height on every call.
        /// </summary>
        public Size DisplaySize
        {
            get { return new Size(GraphicsOutput.Width, GraphicsOutput.Height); }
        }

        /// <summary>
        /// Read by the Animation case of RenderProc. When it is set, the display clears if the file
        /// name contains "noloop" in any case; otherwise the video seeks back to the start and the
        /// flag is reset.
        /// </summary>
        public bool VideoDone;

        /// <summary>
        /// When set, the next Animation pass resizes the preview to the PictureBox and resets the
        /// flag.
        /// </summary>
        public bool VideoResize;

        public bool inTrial;

        /// <summary>
        /// Raised by LiveVideoStarted with a null sender and null arguments.
        /// </summary>
        public EventHandler<EventArgs> OnLiveVideoStarted;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;

                // The panel text tells the background and overlay layers apart only when the
                // overlay exists.
                if (ActiveDisplay != null)
                {
                    if (OverlayEnabled)
                    {
                        ActiveDisplay.Text = name + " - Background";
                        OverlayActiveDisplay.Text = name + " - Overlay";
                    }
                    else
                    {
                        ActiveDisplay.Text = name;
                    }
                }
            }
        }

        public OutputColor OutputColor
        {
            get
            {
                return GraphicsOutput.OutputColor;
            }
        }

        public bool OverlayEnabled { get; set; }

        public bool PreviewLive
        {
            get { return _previewLive; }
            private set
            {
                _previewLive = value;
                DisplayLinkCore.GetDisplayLinkCore().Config.SetValue("Preview", "Live", _previewLive);
            }
        }

        public bool PreviewMedia
        {
            get { return _previewMedia; }
            private set
            {
                _previewMedia = value;
                DisplayLinkCore.GetDisplayLinkCore().Config.SetValue("Preview", "Media", _previewMedia);
            }
        }

        public event EventHandler<BooleanEventArgs> OnScheduleEnabledChanged;

        public bool ScheduleEnabled
        {
            get { return scheduleTimer.Enabled; }
            // The enabled state is the timer's own. Disabling forgets the current appointment and
            // minute, so re-enabling re-evaluates the schedule on the first tick. The change event
            // is raised with a null sender.
            set
            {
                scheduleTimer.Enabled = value;
                if (OnScheduleEnabledChanged != null)
                {
                    OnScheduleEnabledChanged(null, new BooleanEventArgs(value));
                }
                if (!ScheduleEnabled)
                {
                    _currentAppointment = null;
                    lastMinuteChecked = -1;
                }
            }
        }

        internal bool DisplayPaused
        {
            get { return _displayPaused; }
            // Pausing works by stopping the timer, so no new pass is signalled. A signal that was
            // already set before the stop still lets one more pass run.
            set
            {
                _displayPaused = value;
                displayTimer.Enabled = !_displayPaused;
            }
        }

        internal bool OverlayDisplayPaused
        {
            get { return _overlayDisplayPaused; }
            set
            {
                _overlayDisplayPaused = value;
                // The null check keeps pausing usable when the overlay is disabled.
                if (overlayDisplayTimer != null)
                {
                    overlayDisplayTimer.Enabled = !_overlayDisplayPaused;
                }
            }
        }

        private int OverlayRenderInterval
        {
            get { return _overlayRenderInterval; }
            // A new interval takes effect on the running timer at once.
            set
            {
                _overlayRenderInterval = value;
                if (overlayDisplayTimer != null)
                {
                    overlayDisplayTimer.Interval = value;
                }
            }
        }

        private int RenderInterval
        {
            get { return _renderInterval; }
            set
            {
                _renderInterval = value;
                if (displayTimer != null)
                {
                    displayTimer.Interval = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [live video started].
        /// </summary>
        /// <value><c>true</c> if [live video started]; otherwise, <c>false</c>.</value>
        public bool LiveVideoStarted
        {
            get { return _liveVideoStarted; }
            // OnLiveVideoStarted fires only when the value goes from false to true, so setting
            // true twice raises it once.
            set
            {
                if (value && !_liveVideoStarted)
                {
                    if (OnLiveVideoStarted != null)
                    {
                        OnLiveVideoStarted(null, null);
                    }
                }
                _liveVideoStarted = value;
            }
        }

        /// <summary>
        /// Gets the graphics output.
        /// </summary>
        /// <value>The graphics output.</value>
        public IGraphicsOutput GraphicsOutput
        {
            get { return graphicsOutput; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Changes the live video channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        public void ChangeLiveVideoChannel(int channel)
        {
            // Only Matrox inputs have channels. Without the card nothing changes, not even the
            // panel text.
            if (_matrox != null)
            {
                _matrox.ChangeLiveVideoChannel(channel);
                ActiveDisplay.SetItemText(string.Format("Live Video (Ch. {0})", channel));
            }
        }

        /// <summary>
        /// Clears the display.
        /// </summary>
        public void ClearDisplay(object sender, EventArgs e)
        {
            // Pausing stops new ticks; a frame the render thread is drawing finishes before the
            // lock lets the graphic be disposed, and a frame after it finds no graphic. Setting
            // Clearing and unpausing then lets the render thread blank the output on the next
            // tick.
            DisplayPaused = true;
            // Every video source is stopped here, whichever one is active.
            StopAnimation();
            StopLiveVideo();
            StopLiveVideoDeckLink();
            StopLiveVideoNdi();

            lock (graphicLock)
            {
                if (currentGraphic != null)
                {
                    currentGraphic.Dispose();
                    currentGraphic = null;
                }

                if (currentFullGraphic != null)
                {
                    currentFullGraphic.Dispose();
                }
            }

            // A sequence or transition in progress is dropped along with the graphic.
            inTransition = false;
            currentSequence = null;

            DisplayMode = DisplayMode.Clearing;
            DisplayPaused = false;
        }

        /// <summary>
        /// Clears the overlay display.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        public void ClearOverlayDisplay(object sender, EventArgs e)
        {
            // Follows the same steps as ClearDisplay for the overlay layer: pause, release the
            // bitmap under the lock, then let the overlay thread blank the output on its next
            // tick.
            OverlayDisplayPaused = true;
            lock (graphicLock)
            {
                if (currentOverlayFullGraphic != null)
                {
                    currentOverlayFullGraphic.Dispose();
                    currentOverlayFullGraphic = null;
                }
            }

            overlayDisplayMode = DisplayMode.Clearing;
            OverlayDisplayPaused = false;
        }

        /// <summary>
        /// Finalizes the output.
        /// </summary>
        public void FinalizeOutput()
        {
            // The loop flags and None modes are set first, so passes still in flight do no work.
            // Then the timers stop, the live sources and Matrox hardware shut down, and only after
            // that are the threads ended and the output finalized.
            StopAnimation();
            renderingActive = false;
            overlayRenderingActive = false;

            DisplayMode = DisplayMode.None;
            overlayDisplayMode = DisplayMode.None;
            DisplayPaused = true;
            OverlayDisplayPaused = true;

            Thread.Sleep(10);

            StopLiveVideo();
            StopLiveVideoDeckLink();
            StopLiveVideoNdi();

            Thread.Sleep(100);

            if (displayTimer != null)
            {
                displayTimer.Enabled = false;
            }

            if (overlayDisplayTimer != null)
            {
                overlayDisplayTimer.Enabled = false;
            }

            if (scheduleTimer != null)
                scheduleTimer.Enabled = false;

            if (_matrox != null)
            {
                _matrox.Shutdown();
            }


            // Join waits at most 100 ms, and a thread still alive after that is aborted.
            if (renderingThread != null && renderingThread.IsAlive)
            {
                renderingThread.Join(100);
                renderingThread.Abort();
            }

            if (overlayRenderingThread != null && overlayRenderingThread.IsAlive)
            {
                overlayRenderingThread.Join(100);
                overlayRenderingThread.Abort();
            }

            if (GraphicsOutput != null)
            {
                // The output is finalized last, after the rendering threads have been ended.
                GraphicsOutput.FinalizeOutput();
            }
        }

        /// <summary>
        /// Gets the proc amp control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        public int GetProcAmpControl(ref VMR9ProcAmpControl control)
        {
            if (_deckLinkControl != null)
                return _deckLinkControl.GetProcAmpControl(ref control);

            // Returns -1 when no DeckLink card is present; otherwise it returns the plugin's
            // result.
            return -1;
        }

        /// <summary>
        /// Gets the proc amp control range.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <returns></returns>
        public int GetProcAmpControlRange(ref VMR9ProcAmpControlRange range)
        {
            if (_deckLinkControl != null)
                return _deckLinkControl.GetProcAmpControlRange(ref range);

            return -1;
        }

        /// <summary>
        /// Determines whether [is video paused].
        /// </summary>
        /// <returns><c>true</c> if [is video paused] otherwise, <c>false</c>.</returns>
        public bool IsVideoPaused()
        {
            return isVideoPaused;
        }

        /// <summary>
        /// Queries if a LiveVideo input is presetn on a channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        public bool LiveVidInputPresent(int channel)
        {
            // False without a Matrox card.
            return _matrox != null && _matrox.LiveVidInputPresent(channel);
        }

        /// <summary>
        /// Pauses the display.
        /// </summary>
        public void PauseDisplay(object sender, EventArgs e)
        {
            // Toggles both the render ticks and any media graph, so a playing video freezes on the
            // output together with the rest of the display.
            DisplayPaused = !DisplayPaused;
            if (filterGraph != null)
            {
                if (DisplayPaused)
                {
                    mediaCtrl.Pause();
                    isVideoPaused = true;
                }
                else
                {
                    mediaCtrl.Run();
                    isVideoPaused = false;
                }
            }
        }

        /// <summary>
        /// Pauses the overlay display.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        public void PauseOverlayDisplay(object sender, EventArgs e)
        {
            // Toggles only the overlay ticks; the overlay layer has no video graph.
            OverlayDisplayPaused = !OverlayDisplayPaused;
        }

        /// <summary>
        /// Pauses the video.
        /// </summary>
        public void PauseVideo()
        {
            // Does nothing when no video graph exists. DisplayPaused is left as it is, so the
            // render ticks continue.
            if (filterGraph != null)
            {
                mediaCtrl.Pause();
                isVideoPaused = true;
            }
        }

        /// <summary>
        /// Plays the video.
        /// </summary>
        public void PlayVideo()
        {
            if (filterGraph != null)
            {
                mediaCtrl.Run();
                isVideoPaused = false;
            }
        }

        /// <summary>
        /// Sets the current graphic.
        /// </summary>
        /// <param name="graphicFileName">Name of the graphic file.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="scale"></param>
        public void SetCurrentGraphic(string graphicFileName, ImageDisplayMode imageDisplayMode,
                                      ImageAlignment aligment, Point offset, float scale, Color fillColor, float redNormValue)
        {
            // Every live input is stopped before the graphic takes over; SetCurrentGraphicInternal
            // stops any video file itself.
            StopLiveVideo();
            StopLiveVideoDeckLink();
            StopLiveVideoNdi();
            SetCurrentGraphicInternal(graphicFileName, imageDisplayMode, aligment, offset, scale, fillColor, redNormValue);
            ActiveDisplay.SetItemText(string.Format("Graphic: {0}", Path.GetFileName(graphicFileName)));
            // Any sequence or transition ends, so the graphic stays until something replaces it.
            inTransition = false;
            currentSequence = null;
        }

        /// <summary>
        /// Sets the current overlay graphic.
        /// </summary>
        /// <param name="graphicFileName">Name of the graphic file.</param>
        /// <param name="imageDisplayMode">The image display mode.</param>
        /// <param name="aligment">The aligment.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="fillColor">Color of the fill.</param>
        /// <param name="redNormValue">The red norm value.</param>
        public void SetCurrentOverlayGraphic(string graphicFileName, ImageDisplayMode imageDisplayMode,
                                      ImageAlignment aligment, Point offset, float scale, Color fillColor, float redNormValue)
        {
            // Nothing on the background layer is stopped.
            SetCurrentGraphicOverlayInternal(graphicFileName, imageDisplayMode, aligment, offset, scale, fillColor, redNormValue);
            OverlayActiveDisplay.SetItemText(string.Format("Graphic: {0}", Path.GetFileName(graphicFileName)));
        }

        /// <summary>
        /// Sets the current overlay template.
        /// </summary>
        /// <param name="tplFileName">Name of the TPL file.</param>
        public void SetCurrentOverlayTemplate(string tplFileName)
        {
            SetCurrentOverlayTemplateInternal(tplFileName);
            OverlayActiveDisplay.SetItemText(string.Format("Template: {0}", Path.GetFileName(tplFileName)));
        }

        /// <summary>
        /// Sets the current sequence.
        /// </summary>
        /// <param name="sequenceFileName">Name of the sequence file.</param>
        public void SetCurrentSequence(string sequenceFileName)
        {
            // The display is paused while the sequence state is rebuilt, so the render thread does
            // not read half-set fields.
            DisplayPaused = true;
            StopAnimation();
            StopLiveVideo();
            StopLiveVideoDeckLink();
            StopLiveVideoNdi();
            // The first transition mixes from black.
            fromImage = blackImage.Clone() as Bitmap;

            currentSequenceFile = sequenceFileName;
            currentSequence = GraphicSequence.LoadFromFile(currentSequenceFile);

            // An empty sequence returns here with the display still paused and no item text.
            if (currentSequence.Count == 0)
            {
                return;
            }

            // Frame -1 means the first item is next. Backdating the start by twice item 0's
            // duration makes the very first pass find it due: for an item 0 of 10 s the start lies
            // 20 s back, so at least the needed 10 s has elapsed.
            currentSequenceFrame = -1;
            currentSequenceFrameStart = DateTime.Now - currentSequence[currentSequenceFrame + 1].DurationTime - currentSequence[currentSequenceFrame + 1].DurationTime;
            // iterationCount counts passes from 1.
            iterationCount = 1;
            DisplayPaused = false;
            firstTimeThrough = true;

            ActiveDisplay.SetItemText(string.Format("Sequence: {0}", Path.GetFileName(sequenceFileName)));
        }

        /// <summary>
        /// Sets the current template.
        /// </summary>
        /// <param name="tplFileName">Name of the TPL file.</param>
        public void SetCurrentTemplate(string tplFileName)
        {
            // Live inputs stop here; the video file is stopped inside SetCurrentTemplateInternal.
            StopLiveVideo();
            StopLiveVideoDeckLink();
            StopLiveVideoNdi();
            SetCurrentTemplateInternal(tplFileName);
            ActiveDisplay.SetItemText(string.Format("Template: {0}", Path.GetFileName(tplFileName)));
            currentSequence = null;
            inTransition = false;
        }

        /// <summary>
        /// Sets the current video.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void SetCurrentVideo(string filename)
        {
            // The text says "Loading" until RenderProc builds the graph and, when no sequence
            // runs, replaces it with "Video:".
            ActiveDisplay.SetItemText(string.Format("Loading Video: {0}", Path.GetFileName(filename)));
            // SetCurrentVideoInternal stops the live inputs and any running video.
            SetCurrentVideoInternal(filename);
            currentSequence = null;
            inTransition = false;
        }

        /// <summary>
        /// Sets the input type of the live video deck link.
        /// </summary>
        /// <param name="inputType">Type of the input.</param>
        public void SetLiveVideoDeckLinkInputType(int inputType)
        {
            // Only switches the DeckLink input and the label; it does not start the video. Input
            // numbers 0 to 4 name the connectors below, and other numbers leave the label
            // unchanged.
            if (_deckLinkControl != null)
                _deckLinkControl.SetInput(inputType);

            switch (inputType)
            {
                case 0:
                    ActiveDisplay.SetItemText("Live Video (Composite)");
                    break;

                case 1:
                    ActiveDisplay.SetItemText("Live Video (Component)");
                    break;

                case 2:
                    ActiveDisplay.SetItemText("Live Video (S-Video)");
                    break;

                case 3:
                    ActiveDisplay.SetItemText("Live Video (SDI)");
                    break;

                case 4:
                    ActiveDisplay.SetItemText("Live Video (HDMI)");
                    break;
            }
        }

        /// <summary>
        /// Determines if the deckLink card supports SDI
        /// </summary>
        /// <returns></returns>
        public bool GetDecklinkSupportsSdi()
        {
            return _deckLinkControl != null && _deckLinkControl.SupportsSdi();
        }

        /// <summary>
        /// Sets the proc amp control.
        /// </summary>
        /// <param name="procAmpControl">The control.</param>
        /// <returns></returns>
        public int SetProcAmpControl(ref VMR9ProcAmpControl procAmpControl)
        {
            if (_deckLinkControl != null)
                return _deckLinkControl.SetProcAmpControl(ref procAmpControl);
            return -1;
        }

        /// <summary>
        /// Sets up and starts a live video dispaly if a Matrox card is present.
        /// </summary>
        public void StartLiveVideo(int channelNumber)
        {
            // The display is paused while the mode changes, and any sequence, transition and video
            // file are dropped.
            DisplayPaused = true;
            currentSequence = null;
            inTransition = false;
            StopAnimation();

            // The card starts only when Matrox live video is not already showing, so repeating the
            // call does not restart it; channel changes go through ChangeLiveVideoChannel. The
            // plugin gets the output window and preview PictureBox handles, and RenderProc has no
            // LiveVideo case, so its passes leave both alone.
            if (_matrox != null && displayMode != DisplayMode.LiveVideo)
            {
                _matrox.StartLiveVideo(channelNumber, GraphicsOutput.Width, GraphicsOutput.Height, GraphicsOutput.GetHandle(), ActiveDisplay.PictureBox1.Handle);
                displayMode = DisplayMode.LiveVideo;
                ActiveDisplay.SetItemText(string.Format("Live Video (Ch. {0})", channelNumber));
                DisplayPaused = false;
                ActiveDisplay.RestrictZoom = true;
            }
            // Unpauses whether or not the card started.
            DisplayPaused = false;
        }

        /// <summary>
        /// Sets up and starts a live video dispaly NDI client
        /// </summary>
        public void StartLiveVideoNdi()
        {
            DisplayPaused = true;
            currentSequence = null;
            inTransition = false;
            StopAnimation();

            // Same guard as StartLiveVideo, applied to the NDI mode.
            if (_ndiVideo != null && displayMode != DisplayMode.LiveVideoNdi)
            {
                _ndiVideo.SetVideoWindow(GraphicsOutput.GetHandle(), ActiveDisplay.PictureBox1, GraphicsOutput.Width, GraphicsOutput.Height);
                displayMode = DisplayMode.LiveVideoNdi;
                ActiveDisplay.SetItemText("Live Video (NDI)");
                _ndiVideo.StartVideo();
                DisplayPaused = false;
                ActiveDisplay.RestrictZoom = true;
            }
            DisplayPaused = false;
        }

        /// <summary>
        /// Starts the live video deck link.
        /// </summary>
        /// <param name="inputType">Type of the input.</param>
        public void StartLiveVideoDeckLink(int inputType)
        {
            // Unlike the Matrox and NDI starts, this one does not check the current mode, and it
            // sets LiveVideoDeckLink even without a card.
            DisplayPaused = true;
            currentSequence = null;
            StopAnimation();

            if (_deckLinkControl != null)
            {
                _deckLinkControl.SetInput(inputType);
                _deckLinkControl.SetVideoWindow(GraphicsOutput.GetHandle(), ActiveDisplay.PictureBox1, GraphicsOutput.Width, GraphicsOutput.Height);
            }

            DisplayMode = DisplayMode.LiveVideoDeckLink;
            switch (inputType)
            {
                case 0:
                    ActiveDisplay.SetItemText("Live Video (Composite)");
                    break;

                case 1:
                    ActiveDisplay.SetItemText("Live Video (Component)");
                    break;

                case 2:
                    ActiveDisplay.SetItemText("Live Video (S-Video)");
                    break;

                case 3:
                    ActiveDisplay.SetItemText("Live Video (SDI)");
                    break;

                case 4:
                    ActiveDisplay.SetItemText("Live Video (HDMI)");
                    break;
            }

            if (_deckLinkControl != null)
                _deckLinkControl.StartVideo(PreviewLive);
            ActiveDisplay.RestrictZoom = true;
            DisplayPaused = false;
            // Reset so that the next true assigned elsewhere raises OnLiveVideoStarted again.
            LiveVideoStarted = false;
        }

        /// <summary>
        /// Stops the live video.
        /// </summary>
        public void StopLiveVideoNdi()
        {
            // Each Stop method also lifts the preview zoom restriction that the Start methods set.
            if (_ndiVideo != null)
                _ndiVideo.StopVideo();
            ActiveDisplay.RestrictZoom = false;
        }

        /// <summary>
        /// Stops the live video.
        /// </summary>
        public void StopLiveVideo()
        {
            if (_matrox != null)
            {
                _matrox.StopLiveVideo();
            }
            ActiveDisplay.RestrictZoom = false;
        }

        /// <summary>
        /// Stops the live video deck link.
        /// </summary>
        public void StopLiveVideoDeckLink()
        {
            if (_deckLinkControl != null)
                _deckLinkControl.StopVideo();
            ActiveDisplay.RestrictZoom = false;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Clearing the loop flags and sleeping lets a thread that is awake leave its loop. A
            // thread blocked on its wait handle stays blocked, so the Join and Abort that follow
            // end such threads.
            if (disposing)
            {
                renderingActive = false;
                overlayRenderingActive = false;
                Thread.Sleep(250);
                if (renderingThread.IsAlive)
                {
                    renderingThread.Join(100);

                    if (renderingThread.IsAlive)
                    {
                        renderingThread.Abort();
                    }
                }

                if (overlayRenderingThread != null && overlayRenderingThread.IsAlive)
                {
                    overlayRenderingThread.Join(100);

                    if (overlayRenderingThread.IsAlive)
                    {
                        overlayRenderingThread.Abort();
                    }
                }

                // The timers are disposed before the handles their Elapsed handlers Set are
                // closed.
                displayTimer.Dispose();
                displayEventWaitHandle.Close();
                overlayDisplayTimer?.Dispose();
                overlayDisplayEventWaitHandle?.Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns a new display-size bitmap and leaves fullGraphic untouched. Zoom letterboxes:
        /// the image is scaled to fit inside the display, keeping its aspect, and the bars are
        /// filled with fillColor. Every other mode stretches the image to the display size.
        /// </summary>
        private static Bitmap CreateGraphicRendering(Bitmap fullGraphic, ImageDisplayMode imageDisplayMode,
                                                     ImageAlignment aligment, Color fillColor, Size displaySize)
        {
            Bitmap ret;
            Size imgSize = fullGraphic.Size;
            if (imageDisplayMode == ImageDisplayMode.Zoom)
            {
                int width;
                int height;
                int x;
                int y;

                // In each branch, the variable named x holds the vertical offset and y the
                // horizontal one, matching how they are passed to Point(y, x) below. A 4000x1000
                // image on 1920x1080 has aspect 4 > 1.78, so it is drawn at 1920x480; centered, x
                // = (1080 - 480) / 2 = 300, leaving a 300-pixel bar above and below.
                if (((double)imgSize.Width / imgSize.Height) > ((double)displaySize.Width / displaySize.Height)) //If image is wider than the display
                {
                    width = displaySize.Width;
                    height = (int)(imgSize.Height * ((float)displaySize.Width / imgSize.Width));
                    y = 0;
                    switch (aligment)
                    {
                        case ImageAlignment.Center:
                            x = (displaySize.Height - height) / 2;
                            break;
                        case ImageAlignment.TopLeft:
                            x = 0;
                            break;
                        case ImageAlignment.BottomRight:
                            x = (displaySize.Height - height);
                            break;
                        default:
                            x = 0;
                            break;
                    }
                }
                else //If image is taller than the display
                {
                    // In the taller case the height fills the display and the width scales:
                    // 1000x2000 on 1920x1080 becomes 540 wide and, centered, y = (1920 - 540) / 2
                    // = 690 on each side. BottomRight pushes the image to the far edge, and other
                    // alignments start at 0.
                    height = displaySize.Height;
                    width = (int)(imgSize.Width * ((float)displaySize.Height / imgSize.Height));
                    x = 0;
                    switch (aligment)
                    {
                        case ImageAlignment.Center:
                            y = (displaySize.Width - width) / 2;
                            break;
                        case ImageAlignment.TopLeft:
                            y = 0;
                            break;
                        case ImageAlignment.BottomRight:
                            y = (displaySize.Width - width);
                            break;
                        default:
                            y = 0;
                            break;
                    }
                }

                ret = new Bitmap(displaySize.Width, displaySize.Height);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(ret))
                {
                    g.Clear(fillColor);
                    g.DrawImage(fullGraphic, new Rectangle(new Point(y, x), new Size(width, height)));
                }
            }
            else
            {
                // Non-Zoom modes ignore alignment and fill color and stretch to the display,
                // changing the aspect when it differs.
                ret = new Bitmap(fullGraphic, displaySize.Width, displaySize.Height);
            }
            return ret;
        }

        #endregion

        /// <summary>
        /// Clears both layers at once, with the same pause, release under graphicLock, Clearing and
        /// unpause steps as ClearDisplay and ClearOverlayDisplay, so each render thread blanks its
        /// own layer on the next tick.
        /// </summary>
        private void ClearAll(object sender, EventArgs e)
        {
            DisplayPaused = true;
            OverlayDisplayPaused = true;
            StopAnimation();

            StopLiveVideo();
            StopLiveVideoDeckLink();
            StopLiveVideoNdi();

            lock (graphicLock)
            {
                if (currentGraphic != null)
                {
                    currentGraphic.Dispose();
                    currentGraphic = null;
                }

                if (currentFullGraphic != null)
                {
                    currentFullGraphic.Dispose();
                }

                if (currentOverlayFullGraphic != null)
                    currentOverlayFullGraphic.Dispose();
                currentOverlayFullGraphic = null;
            }

            currentSequence = null;
            inTransition = false;

            DisplayMode = DisplayMode.Clearing;
            overlayDisplayMode = DisplayMode.Clearing;
            DisplayPaused = false;
            OverlayDisplayPaused = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread for each tick and only signals the render thread, so
        /// drawing never happens on the timer's thread.
        /// </summary>
        private void DisplayTimerElapsed(object sender, ElapsedEventArgs e)
        {
            displayEventWaitHandle.Set();
        }

        private void OverlayDisplayTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            overlayDisplayEventWaitHandle.Set();
        }

        private void OverlayRenderProc()
        {
            // Waits for one overlay-timer signal before entering the loop, as the render thread
            // does on its own handle, so nothing draws until the overlay is first unpaused.
            overlayDisplayEventWaitHandle.WaitOne();
            Stopwatch d = new Stopwatch();

            while (overlayRenderingActive)
            {
                overlayDisplayEventWaitHandle.WaitOne();
                d.Reset();
                d.Start();

                // A clear blanks the overlay output and preview once, then pauses the overlay, so
                // no further ticks arrive until something new is set.
                if (overlayDisplayMode == DisplayMode.Clearing)
                {
                    ((IGraphicsOutputWithOverlay)GraphicsOutput).ClearOverlayDisplay();
                    OverlayActiveDisplay.ClearDisplay();
                    overlayDisplayMode = DisplayMode.None;
                    OverlayDisplayPaused = true;
                    continue;
                }

                switch (overlayDisplayMode)
                {
                    case DisplayMode.Template:
                        // The template is loaded on this thread when none exists or a new file was
                        // set, and it is reused on later passes.
                        if (currentOverlayTemplate == null || newOverlayTemplateSet)
                        {
                            newOverlayTemplateSet = false;
                            if (GraphicsOutput != null)
                            {
                                try
                                {
                                    currentOverlayTemplate = Template.LoadFromFile(currentOverlayTemplateFile, GraphicsOutput.Width, GraphicsOutput.Height);
                                }
                                catch (Exception)
                                {
                                    // As on the main display, a template that fails to load is
                                    // replaced by missing.jpg, which also switches the mode to
                                    // Graphic.
                                    currentOverlayTemplate = null;
                                    SetCurrentGraphicOverlayInternal("missing.jpg",
                                                                     ImageDisplayMode.Zoom,
                                                                     ImageAlignment.Center, Point.Empty,
                                                                     1.0f, Color.Black, 1.0f);
                                }
                            }
                            // EditMode is turned off for every item and the data router is
                            // attached before the first render.
                            if (currentOverlayTemplate != null)
                            {
                                foreach (TemplateItem item in currentOverlayTemplate.Items)
                                {
                                    item.EditMode = false;
                                }
                                currentOverlayTemplate.DataRouter = dataRouter;
                            }
                        }
                        if (currentOverlayTemplate != null && GraphicsOutput != null)
                        {
                            // Each pass renders the template into the output's overlay graphics
                            // and displays it, then renders again with an empty item list before
                            // its Frame is shown in the preview. The watermark is added or removed
                            // after rendering, so the change shows from the next pass.
                            currentOverlayTemplate.Render(((IGraphicsOutputWithOverlay) GraphicsOutput).GetOverlayGraphics(), true);
                            ((IGraphicsOutputWithOverlay)GraphicsOutput).DisplayOverlayBitmap(overlayRedNormValue);
                            currentOverlayTemplate.Render(new List<TemplateItem>(), false, true);
                            OverlayActiveDisplay.SetImage(currentOverlayTemplate.Frame);
							AddRemoveWaterMark(currentOverlayTemplate);
                        }
                        break;
                    case DisplayMode.Graphic:
                        // The lock keeps ClearOverlayDisplay or ClearAll from disposing the bitmap
                        // while it is drawn.
                        lock (graphicLock)
                        {
                            // A clear on another thread may have taken the graphic meanwhile.
                            if (currentOverlayFullGraphic == null)
                                break;
                            if (GraphicsOutput != null)
                            {
                                ((IGraphicsOutputWithOverlay)GraphicsOutput).DisplayOverlayBitmap(currentOverlayFullGraphic, overlayRedNormValue);
                            }
                            OverlayActiveDisplay.SetImage(currentOverlayFullGraphic);
                        }

                        break;
                }
                d.Stop();
            }
        }

        private void PreviewLiveClicked(object sender, EventArgs eventArgs)
        {
            // Toggles the setting and writes it to config. It is read when DeckLink live video
            // starts, so the input already running is unaffected.
            PreviewLive = !PreviewLive;
        }

        private void PreviewMediaClicked(object sender, EventArgs eventArgs)
        {
            // Toggles the setting and writes it to config. It is read when a video graph is built,
            // so a video already playing is unaffected.
            PreviewMedia = !PreviewMedia;
        }

        /// <summary>
        /// Runs one pass per timer signal. Each pass handles a pending clear first; then one mixed
        /// frame if a sequence transition runs; otherwise sequence timing, which may start a
        /// transition or move to the next item; and last the plain DisplayMode content.
        /// </summary>
        private void RenderProc()
        {
            // This pre-loop wait and the wait at the top of the loop each take a signal, so the
            // first pass that draws follows the second tick.
            displayEventWaitHandle.WaitOne();
            Stopwatch d = new Stopwatch();

            while (renderingActive)
            {
                displayEventWaitHandle.WaitOne();
                d.Reset();
                d.Start();

                // The clear ends with DisplayPaused = true, which stops the timer from this
                // thread; the display stays idle until a Set or Start call unpauses it.
                if (DisplayMode == DisplayMode.Clearing)
                {
                    GraphicsOutput.ClearDisplay();
                    ActiveDisplay.ClearDisplay();
                    DisplayMode = DisplayMode.None;
                    DisplayPaused = true;
                    continue;
                }

                if (inTransition && currentSequence != null)
                {
                    // Transitions run at 32 ms per pass, which also sets the step size computed
                    // below.
                    RenderInterval = 32;
                    double duration;
                    // The transition length comes from the item being entered: item 0 when
                    // starting (frame -1), the sequence's final transition while fading to black
                    // (frame equal to Count), and otherwise the next item.
                    if (currentSequenceFrame == -1)
                    {
                        if (currentSequence[0] != null)
                        {
                            duration = currentSequence[0].IncomingTransitionTime.TotalMilliseconds;
                        }
                        else
                        {
                            duration = 0;
                        }
                    }
                    else if (currentSequenceFrame == currentSequence.Count)
                    {
                        duration = currentSequence.FinalTransitionTime.TotalMilliseconds;
                    }
                    else
                    {
                        duration = currentSequence[currentSequenceFrame + 1].IncomingTransitionTime.TotalMilliseconds;
                    }
                    // A value above 1 means the previous passes finished the last frame. Either
                    // the final fade ends, looping back or clearing, or the next item is made
                    // current.
                    if (transitionPercent > 1)
                    {
                        if (currentSequenceFrame == currentSequence.Count)
                        {
                            if (currentSequence.LoopForever ||
                                currentSequence.LoopIterations > iterationCount)
                            {
                                // Looping after the final fade backdates the start as
                                // SetCurrentSequence does. inTransition and transitionPercent stay
                                // as they are, so the next pass takes the frame-advance branch and
                                // makes item 0 current without a new transition.
                                currentSequenceFrame = -1;
                                currentSequenceFrameStart =
                                    (DateTime.Now - currentSequence[0].DurationTime -
                                     currentSequence[0].IncomingTransitionTime);
                                iterationCount++;
                            }
                            else
                            {
                                // The sequence ends. ClearDisplay, called on this thread, unpauses
                                // in Clearing mode so the next pass blanks the output.
                                currentSequence = null;
                                DisplayPaused = true;
                                inTransition = false;
                                StopAnimation();
                                ClearDisplay(null, null);
                                continue;
                            }
                        }
                        else
                        {
                            // Moves to the item just faded in and shows it through its own
                            // internal Set method, which also restarts the item's timer.
                            inTransition = false;
                            currentSequenceFrame++;
                            SetNextSequenceFrame();
                            continue;
                        }
                    }
                    else if (RenderInterval == 0 || Math.Abs(duration) < double.Epsilon)
                    {
                        // A zero duration sets the position to 0 instead of dividing by it.
                        transitionPercent = 0;
                    }
                    else
                    {
                        // Each pass adds RenderInterval / duration: a 1000 ms transition at 32 ms
                        // adds 0.032, so after 32 passes the position is 1.024.
                        transitionPercent += 1.0 / (duration / RenderInterval);
                    }

                    // The first overshoot is clamped to exactly 1 so the final frame is drawn
                    // fully. In the example above, pass 32 draws at 1.0, pass 33 reaches 1.032 and
                    // draws nothing because lastFrameDone is set, and pass 34 ends the transition.
                    if (transitionPercent > 1 && !lastFrameDone)
                    {
                        lastFrameDone = true;
                        transitionPercent = 1.0;
                    }

                    if (transitionPercent <= 1)
                    {
                        // DrawDemoMode marks the mixed frame in place before it goes to the output
                        // and the preview.
                        Bitmap bitmap = TransitionMixer.Mix(fromImage, toImage, currentTransition,
                                                            currentTransitionDirection, transitionPercent);
                        if (bitmap != null)
                        {
                            DrawDemoMode(bitmap, dataRouter);
                            if (GraphicsOutput != null)
                            {
                                GraphicsOutput.DisplayBitmap(bitmap, redNormValue);
                            }
                            ActiveDisplay.SetImage(bitmap);
                        }
                    }
                }
                else
                {
                    if (currentSequence != null)
                    {
                        // An item is due when the time since currentSequenceFrameStart reaches its
                        // duration; at frame -1, item 0's duration is the measure. An item lasting
                        // 10 s becomes due on the first pass at least 10 s after it began.
                        if ((currentSequenceFrame == -1 &&
                             (DateTime.Now - currentSequenceFrameStart) >= currentSequence[0].DurationTime) ||
                            (DateTime.Now - currentSequenceFrameStart) >= currentSequence[currentSequenceFrame].DurationTime)
                        {
                            // Leaving an item resets the interval to 95 ms; a transition set up
                            // below raises it again.
                            RenderInterval = 95;

                            // At the last item, the sequence loops, fades to black with its final
                            // transition, or ends.
                            if (currentSequenceFrame == currentSequence.Count - 1)
                            {
                                if (currentSequence.LoopForever ||
                                    currentSequence.LoopIterations > iterationCount)
                                {
                                    // Looping from here sets frame -1 and falls through, so the
                                    // same pass sets up the move into item 0.
                                    currentSequenceFrame = -1;
                                    currentSequenceFrameStart =
                                        (DateTime.Now - currentSequence[0].DurationTime -
                                         currentSequence[0].IncomingTransitionTime);
                                    iterationCount++;
                                }
                                else
                                {
                                    if (currentSequence.FinalTransition != Transition.None)
                                    {
                                        // The frame moves to Count to mark the final fade; toImage
                                        // is the shared black frame.
                                        lastFrameDone = false;
                                        inTransition = true;
                                        currentTransition = currentSequence.FinalTransition;
                                        currentTransitionDirection = currentSequence.FinalTransitionDirection;
                                        transitionPercent = 0.0;
                                        currentSequenceFrame++;
                                        toImage = blackImage;
                                        continue;
                                    }
                                    else
                                    {
                                        currentSequence = null;
                                        DisplayPaused = true;
                                        inTransition = false;
                                        StopAnimation();
                                        ClearDisplay(null, null);
                                        continue;
                                    }
                                }
                            }
                            // The next item gets a transition only if it names one and its time is
                            // positive; otherwise it is shown directly.
                            if (currentSequence[currentSequenceFrame + 1].IncomingTransition != Transition.None &&
                                currentSequence[currentSequenceFrame + 1].IncomingTransitionTime >
                                new TimeSpan(0, 0, 0))
                            {
                                inTransition = true;
                                lastFrameDone = false;
                                transitionPercent = 0.0;
                                currentTransition = currentSequence[currentSequenceFrame + 1].IncomingTransition;
                                currentTransitionDirection =
                                    currentSequence[currentSequenceFrame + 1].IncomingTransitionDirection;
                                // fromImage is black on the very first entry. It is a fresh render
                                // of the current item when that item is a template, and otherwise
                                // whatever the last Graphic or Template pass stored there.
                                if (currentSequenceFrame < 0 && firstTimeThrough)
                                {
                                    fromImage = blackImage.Clone() as Bitmap;
                                    firstTimeThrough = false;
                                }
                                else if (currentSequenceFrame >= 0 &&
                                         currentSequence.Count > currentSequenceFrame &&
                                         currentSequence[currentSequenceFrame].ItemType == SequenceItemType.Template)
                                {
                                    Template t;
                                    try
                                    {
                                        t =
                                            Template.LoadFromFile(
                                                                  currentSequence[currentSequenceFrame].FileName,
                                                                  GraphicsOutput.Width, GraphicsOutput.Height);
                                    }
                                    catch (Exception)
                                    {
                                        t = null;
                                    }
                                    if (t != null)
                                    {
                                        foreach (TemplateItem item in t.Items)
                                        {
                                            item.EditMode = false;
                                        }
                                        t.DataRouter = dataRouter;
                                        t.Render(new List<TemplateItem>(), false);
                                        fromImage = t.Frame;
                                    }
                                }
                                // toImage is the next item rendered at output size: either a
                                // template rendered once, or an image laid out with
                                // CreateGraphicRendering, which falls back to black if the file
                                // cannot be read.
                                switch (currentSequence[currentSequenceFrame + 1].ItemType)
                                {
                                    case SequenceItemType.Template:
                                        Template t;
                                        try
                                        {
                                            t =
                                                Template.LoadFromFile(
                                                                      currentSequence[currentSequenceFrame + 1]
                                                                          .FileName,
                                                                      GraphicsOutput.Width, GraphicsOutput.Height);
                                        }
                                        catch (Exception)
                                        {
                                            t = null;
                                        }
                                        if (t != null)
                                        {
                                            foreach (TemplateItem item in t.Items)
                                            {
                                                item.EditMode = false;
                                            }
                                            t.DataRouter = dataRouter;
                                            t.Render(new List<TemplateItem>(), false);
                                            toImage = t.Frame;
                                        }
                                        break;
                                    case SequenceItemType.Graphic:
                                        ImageDisplayInfo imageDisplayInfo =
                                            currentSequence[currentSequenceFrame + 1].ImageDisplayInfo;
                                        Bitmap fullGraphic =
                                            ImageFast.FromFile(currentSequence[currentSequenceFrame + 1].FileName)
                                            as Bitmap;
                                        if (fullGraphic == null)
                                        {
                                            toImage = blackImage.Clone() as Bitmap;
                                        }
                                        else
                                        {
                                            toImage = CreateGraphicRendering(fullGraphic, imageDisplayInfo.ImageDisplayMode,
                                                                             imageDisplayInfo.Alignment,
                                                                             imageDisplayInfo.FillColor, DisplaySize);
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                currentSequenceFrame++;
                                SetNextSequenceFrame();
                                continue;
                            }
                            // The transition's first frame is drawn at position 0 on this same
                            // pass.
                            Bitmap bitmapToMix = TransitionMixer.Mix(fromImage, toImage, currentTransition,
                                                                     currentTransitionDirection, transitionPercent);
                            if (bitmapToMix != null)
                            {
                                DrawDemoMode(bitmapToMix, dataRouter);
                                GraphicsOutput.DisplayBitmap(bitmapToMix, redNormValue);
                                ActiveDisplay.SetImage(bitmapToMix);
                            }
                            continue;
                        }
                    }

                    // The interval is 32 ms for sample-grabber video, whose frames this thread
                    // copies. Live modes keep whatever interval they had, and everything else uses
                    // 95 ms.
                    if (DisplayMode == DisplayMode.Animation && useSampleGrabber)
                    {
                        RenderInterval = 32;
                    }
                    else if (DisplayMode != DisplayMode.LiveVideo && DisplayMode != DisplayMode.LiveVideoDeckLink)
                    {
                        RenderInterval = 95;
                    }

                    switch (DisplayMode)
                    {
                        case DisplayMode.Template:
                            // Same load-once handshake as the overlay, with newTemplateSet raised
                            // by SetCurrentTemplateInternal. A file that fails to load switches to
                            // missing.jpg in Graphic mode.
                            if (currentTemplate == null || newTemplateSet)
                            {
                                newTemplateSet = false;
                                if (GraphicsOutput != null)
                                {
                                    try
                                    {
                                        currentTemplate = Template.LoadFromFile(currentTemplateFile,
                                                                                GraphicsOutput.Width,
                                                                                GraphicsOutput.Height);
                                    }
                                    catch (Exception)
                                    {
                                        currentVideoFileName = null;
                                        SetCurrentGraphicInternal("missing.jpg",
                                                                  ImageDisplayMode.Zoom,
                                                                  ImageAlignment.Center, Point.Empty,
                                                                  1.0f, Color.Black, 1.0f);
                                    }
                                }
                                if (currentTemplate != null)
                                {
                                    foreach (TemplateItem item in currentTemplate.Items)
                                    {
                                        item.EditMode = false;
                                    }
									currentTemplate.DataRouter = dataRouter;
                                }
                            }
                            if (currentTemplate != null && GraphicsOutput != null)
                            {
                                // Renders straight into the output's graphics. The preview then
                                // takes either the output's bitmap or its graphics, as the output
                                // reports. The template's Frame becomes fromImage, so a later
                                // sequence transition starts from it.
                                currentTemplate.Render(GraphicsOutput.GetGraphics(), false);
                                GraphicsOutput.DisplayBitmap(redNormValue);
                                if (GraphicsOutput.ActiveDisplayFromBitmap())
                                {
                                    ActiveDisplay.SetImage(GraphicsOutput.GetBitmap());
                                }
                                else
                                {
                                    ActiveDisplay.SetImage(GraphicsOutput.GetGraphics());
                                }
                                fromImage = currentTemplate.Frame;
								AddRemoveWaterMark(currentTemplate);
                            }
                            break;
                        case DisplayMode.Graphic:
                            // Held under graphicLock so a clear cannot dispose currentGraphic
                            // while it is drawn or stored. With no graphic, fromImage falls back
                            // to black.
                            lock (graphicLock)
                            {
                                if (GraphicsOutput != null && currentGraphic != null)
                                {
                                    GraphicsOutput.DisplayBitmap(currentGraphic, redNormValue);
                                }
                                if (currentGraphic != null)
                                {
                                    ActiveDisplay.SetImage(currentGraphic);
                                    fromImage = currentGraphic;
                                }
                                else
                                {
                                    fromImage = blackImage.Clone() as Bitmap;
                                }
                            }
                            break;
                        case DisplayMode.Animation:
                            if (VideoDone)
                            {
                                // A file name containing "noloop" in any case clears the display
                                // when the video ends; any other file seeks back to 0 and plays
                                // again.
                                if (!string.IsNullOrEmpty(currentVideoFileName) && currentVideoFileName.ToLowerInvariant().Contains("noloop"))
                                    ClearDisplay(this, null);
                                else
                                {
                                    DsLong startAt = new DsLong(0);
                                    mediaSeek.SetPositions(startAt, AMSeekingSeekingFlags.AbsolutePositioning, null, AMSeekingSeekingFlags.NoPositioning);
                                    VideoDone = false;
                                }
                            }
                            else if (VideoResize)
                            {
                                // The preview follows the PictureBox size. It is the graph's video
                                // window on the sample-grabber path, Wc2 when the output is
                                // windowless and Wc when the output uses the custom allocator.
                                if (useSampleGrabber)
                                {
                                    Rectangle ownerRectangle = ActiveDisplay.PictureBox1.ClientRectangle;
                                    videoWindow.SetWindowPosition(0, 0, ownerRectangle.Right, ownerRectangle.Bottom);
                                }
                                else if (allocator == null)
                                {
                                    Wc2.SetVideoPosition(null, DsRect.FromRectangle(ActiveDisplay.PictureBox1.ClientRectangle));
                                }
                                else
                                {
                                    Wc.SetVideoPosition(null, DsRect.FromRectangle(ActiveDisplay.PictureBox1.ClientRectangle));
                                }
                                VideoResize = false;
                            }

                            else
                            {
                                // A missing file shows missing.jpg and switches to Graphic mode.
                                if (!File.Exists(currentVideoFileName))
                                {
                                    SetCurrentGraphicInternal("missing.jpg",
                                                              ImageDisplayMode.Zoom,
                                                              ImageAlignment.Center, Point.Empty,
                                                              1.0f, Color.Black, 1.0f);
                                }
                                else
                                {
                                    // The graph is built once per video, on the first Animation
                                    // pass after filterGraph has been left null. Later passes only
                                    // copy frames on the sample-grabber path.
                                    if (filterGraph == null)
                                    {
                                        int hr;
                                        try
                                        {
                                            startingAnimation = true;
                                            filterGraph = (IFilterGraph2)new FilterGraph();
                                            mediaEvt = filterGraph as IMediaEventEx;
                                            mediaSeek = filterGraph as IMediaSeeking;
                                            mediaCtrl = filterGraph as IMediaControl;
                                            // A COMException from GetAllocator selects the
                                            // sample-grabber path. A normal return selects the
                                            // VMR9 paths, with null meaning no custom allocator.
                                            try
                                            {
                                                allocator = (IVMRSurfaceAllocator9)GraphicsOutput.GetAllocator();
                                                useSampleGrabber = false;
                                            }
                                            catch (COMException)
                                            {
                                                useSampleGrabber = true;
                                            }

                                            // On the sample-grabber path, RenderFile builds the
                                            // whole graph with the grabber asking for RGB32 video,
                                            // and the graph's own video window is parented to the
                                            // preview PictureBox. Frames reach the output only by
                                            // being copied from the grabber on each pass below.
                                            if (useSampleGrabber)
                                            {
                                                RenderInterval = 32;
                                                sampleGrabber = (ISampleGrabber)new SampleGrabber();
                                                hr = filterGraph.AddFilter((IBaseFilter)sampleGrabber, "sampleGrabber");
                                                AMMediaType mediaType = new AMMediaType();
                                                mediaType.majorType = MediaType.Video;
                                                mediaType.subType = MediaSubType.RGB32;
                                                mediaType.formatType = FormatType.VideoInfo;
                                                sampleGrabber.SetMediaType(mediaType);
                                                DsUtils.FreeAMMediaType(mediaType);
                                                sampleGrabber.SetOneShot(false);
                                                sampleGrabber.SetBufferSamples(true);
                                                hr = filterGraph.RenderFile(currentVideoFileName, null);
                                                DsError.ThrowExceptionForHR(hr);
                                                // Forces the frame size to be read from the
                                                // connected type on the first copy.
                                                sizeOfImageData = -1;
                                                videoWindow = filterGraph as IVideoWindow;
                                                Control control = ActiveDisplay.PictureBox1;
                                                hr = videoWindow.put_Owner(control.Handle);
                                                DsError.ThrowExceptionForHR(hr);
                                                hr = videoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipSiblings | WindowStyle.ClipChildren);
                                                DsError.ThrowExceptionForHR(hr);
                                                hr = videoWindow.put_Visible(OABool.True);
                                                DsError.ThrowExceptionForHR(hr);
                                                Rectangle ownerRectangle = control.ClientRectangle;
                                                hr = videoWindow.SetWindowPosition(0, 0, ownerRectangle.Right,
                                                                                   ownerRectangle.Bottom);
                                                DsError.ThrowExceptionForHR(hr);
                                            }
                                            else
                                            {
                                                // The VMR paths use a source filter, an infinite tee
                                                // and two VMR9 renderers, plus an audio renderer
                                                // when one can be created.
                                                _captureGraphBuilder = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;
                                                _captureGraphBuilder.SetFiltergraph(filterGraph);
                                                Vmr = new VideoMixingRenderer9() as IBaseFilter;
                                                Vmr2 = new VideoMixingRenderer9() as IBaseFilter;
                                                infTee = new InfTee() as IBaseFilter;
                                                hr = filterGraph.AddSourceFilter(currentVideoFileName, "Source",
                                                                                 out srcFilter);
                                                DsError.ThrowExceptionForHR(hr);
                                                hr = filterGraph.AddFilter(infTee, "Tee");
                                                DsError.ThrowExceptionForHR(hr);
                                                hr = filterGraph.AddFilter(Vmr, "Video1");
                                                DsError.ThrowExceptionForHR(hr);
                                                hr = filterGraph.AddFilter(Vmr2, "Video2");
                                                DsError.ThrowExceptionForHR(hr);
                                                try
                                                {
                                                    // Volume 0 is full volume on the DirectShow scale.
                                                    // If the renderer cannot be created, the graph runs
                                                    // without audio.
                                                    soundRenderer = new DSoundRender() as IBaseFilter;
                                                    ((IBasicAudio) soundRenderer).put_Volume(0);
                                                }
                                                catch
                                                {
                                                }
                                                if (soundRenderer != null)
                                                {
                                                    hr = filterGraph.AddFilter(soundRenderer, "audio");
                                                    DsError.ThrowExceptionForHR(hr);
                                                }

                                                Config = (IVMRFilterConfig9) Vmr;
                                                hr = Config.SetRenderingMode(VMR9Mode.Windowless);
                                                DsError.ThrowExceptionForHR(hr);

                                                // Without a custom allocator, Vmr draws windowless
                                                // into the output window at full output size with
                                                // letterboxing, and Vmr2 draws the preview into the
                                                // PictureBox.
                                                if (allocator == null)
                                                {
                                                    Wc = (IVMRWindowlessControl9) Vmr;
                                                    IntPtr winHandle = GraphicsOutput.GetHandle();
                                                    hr = Wc.SetVideoClippingWindow(winHandle);
                                                    DsError.ThrowExceptionForHR(hr);
                                                    hr =
                                                        Wc.SetVideoPosition(null,
                                                                            new DsRect(0, 0, GraphicsOutput.Width,
                                                                                       GraphicsOutput.Height));
                                                    DsError.ThrowExceptionForHR(hr);
                                                    hr = Wc.SetAspectRatioMode(VMR9AspectRatioMode.LetterBox);
                                                    DsError.ThrowExceptionForHR(hr);

                                                    Config2 = (IVMRFilterConfig9)Vmr2;
                                                    hr = Config2.SetRenderingMode(VMR9Mode.Windowless);
                                                    DsError.ThrowExceptionForHR(hr);
                                                    winHandle = GraphicsOutput.GetHandle();
                                                    Wc2 = (IVMRWindowlessControl9) Vmr2;
                                                    hr = Wc2.SetVideoClippingWindow(ActiveDisplay.PictureBox1.Handle);
                                                    DsError.ThrowExceptionForHR(hr);
                                                    hr =
                                                        Wc2.SetVideoPosition(null,
                                                                            new DsRect(0, 0, GraphicsOutput.Width,
                                                                                       GraphicsOutput.Height));
                                                    DsError.ThrowExceptionForHR(hr);
                                                    hr = Wc2.SetAspectRatioMode(VMR9AspectRatioMode.LetterBox);
                                                    DsError.ThrowExceptionForHR(hr);

                                                    // RenderStream is tried first with no media type and
                                                    // again with video only when the result is non-zero.
                                                    // A failure left after the retry throws and lands in
                                                    // the catch below.
                                                    hr = _captureGraphBuilder.RenderStream(null, null, srcFilter, null, Vmr);
                                                    if (hr != 0)
                                                    {
                                                        hr = _captureGraphBuilder.RenderStream(null, MediaType.Video, srcFilter,
                                                                                           null, Vmr);
                                                    }
                                                    DsError.ThrowExceptionForHR(hr);
                                                    if (PreviewMedia)
                                                    {
                                                        hr = _captureGraphBuilder.RenderStream(null, MediaType.Video, infTee, null, Vmr2);
                                                        DsError.ThrowExceptionForHR(hr);
                                                    }
                                                }
                                                else
                                                {
                                                    // With a custom allocator the roles swap. Vmr,
                                                    // windowless, shows the preview in the PictureBox,
                                                    // while Vmr2 is renderless with two streams and
                                                    // hands its surfaces to the allocator. Renderer and
                                                    // allocator are advised of each other before the
                                                    // source is connected.
                                                    Wc = (IVMRWindowlessControl9) Vmr;
                                                    hr = Wc.SetVideoClippingWindow(ActiveDisplay.PictureBox1.Handle);
                                                    DsError.ThrowExceptionForHR(hr);
                                                    hr = Wc.SetVideoPosition(null,
                                                                             DsRect.FromRectangle(
                                                                                                  ActiveDisplay.PictureBox1.ClientRectangle));
                                                    DsError.ThrowExceptionForHR(hr);
                                                    hr = Wc.SetAspectRatioMode(VMR9AspectRatioMode.LetterBox);
                                                    DsError.ThrowExceptionForHR(hr);

                                                    Config2 = (IVMRFilterConfig9) Vmr2;
                                                    hr = Config2.SetRenderingMode(VMR9Mode.Renderless);
                                                    DsError.ThrowExceptionForHR(hr);
                                                    hr = Config2.SetNumberOfStreams(2);
                                                    DsError.ThrowExceptionForHR(hr);
                                                    IVMRSurfaceAllocatorNotify9 notify = (IVMRSurfaceAllocatorNotify9) Vmr2;
                                                    IntPtr devicePtr = new IntPtr(-1394823972);
                                                    hr = notify.AdviseSurfaceAllocator(devicePtr, allocator);
                                                    DsError.ThrowExceptionForHR(hr);
                                                    hr = allocator.AdviseNotify(notify);
                                                    DsError.ThrowExceptionForHR(hr);
                                                    hr = _captureGraphBuilder.RenderStream(null, null, srcFilter, null, Vmr2);
                                                    if (hr != 0)
                                                    {
                                                        hr = _captureGraphBuilder.RenderStream(null, MediaType.Video, srcFilter,
                                                                                                null, Vmr2);
                                                    }
                                                    DsError.ThrowExceptionForHR(hr);
                                                    if (PreviewMedia)
                                                    {
                                                        hr = _captureGraphBuilder.RenderStream(null, MediaType.Video, infTee, null, Vmr);
                                                        DsError.ThrowExceptionForHR(hr);
                                                    }
                                                }
                                            }
                                            // Audio is connected only when a renderer exists, and
                                            // a failure there is ignored, so files without usable
                                            // audio still play.
                                            if (soundRenderer != null)
                                            {
                                                try
                                                {
                                                    hr = _captureGraphBuilder.RenderStream(null, MediaType.Audio, srcFilter,
                                                                                           null, soundRenderer);
                                                    DsError.ThrowExceptionForHR(hr);
                                                }
                                                catch (COMException)
                                                {
                                                }
                                            }
                                            mediaEvt = filterGraph as IMediaEventEx;
                                            mediaSeek = filterGraph as IMediaSeeking;
                                            mediaCtrl = filterGraph as IMediaControl;
                                            // Plays the whole file: positions run from 0 to the
                                            // duration.
                                            long stop = 0;
                                            mediaSeek.GetDuration(out stop);
                                            mediaSeek.SetPositions(0L, AMSeekingSeekingFlags.AbsolutePositioning, stop,
                                                                   AMSeekingSeekingFlags.AbsolutePositioning);
                                            ActiveDisplay.PictureBox1.MediaEvt = mediaEvt;
                                            // Graph events are posted to the preview PictureBox,
                                            // which also receives the event interface.
                                            // StopAnimation clears this notification with the same
                                            // message number.
                                            mediaEvt.SetNotifyWindow(ActiveDisplay.PictureBox1.Handle,
                                                                     49152,
                                                                     IntPtr.Zero);

                                            VideoDone = false;
                                            mediaCtrl.Run();
                                            isVideoPaused = false;
                                            // Marks when the video began, which times a video item
                                            // inside a sequence.
                                            currentSequenceFrameStart = DateTime.Now;
                                            startingAnimation = false;

                                            if (currentSequence == null)
                                            {
                                                ActiveDisplay.SetItemText(string.Format("Video: {0}",
                                                                                        Path.GetFileName(
                                                                                                         currentVideoFileName)));
                                            }
                                        }
                                        catch (COMException)
                                        {
                                            // A file the graph cannot render shows missing.jpg,
                                            // as a missing file does, and the graph built so far
                                            // is released.
                                            startingAnimation = false;
                                            SetCurrentGraphicInternal("missing.jpg",
                                                                      ImageDisplayMode.Zoom,
                                                                      ImageAlignment.Center, Point.Empty,
                                                                      1.0f, Color.Black, 1.0f);
                                            break;
                                        }
                                    }

                                    if (useSampleGrabber)
                                    {
                                        Bitmap bitmap;
                                        BitmapData data;
                                        int numberOfBytes;

                                        // The frame size is read once per graph from the grabber's
                                        // connected type. Bytes per pixel is BitCount / 8. For
                                        // 1280x720 at 32 bits: 4 bytes per pixel, remainder (1280
                                        // * 4) % 4 = 0, a 5120-byte row and 3,686,400 bytes per
                                        // frame.
                                        if (sizeOfImageData == -1)
                                        {
                                            VideoInfoHeader header = new VideoInfoHeader();
                                            AMMediaType type = new AMMediaType();

                                            sampleGrabber.GetConnectedMediaType(type);
                                            header =
                                                (VideoInfoHeader)
                                                Marshal.PtrToStructure(type.formatPtr, typeof (VideoInfoHeader));
                                            videoWidth = header.BmiHeader.Width;
                                            videoHeight = header.BmiHeader.Height;
                                            uint numberOfBytesPerPixel = (uint) (header.BmiHeader.BitCount >> 3);
                                            uint remainder = (uint) (videoWidth * numberOfBytesPerPixel)%4;
                                            uint alignedLineSize = numberOfBytesPerPixel*(uint) (videoWidth + remainder);
                                            sizeOfImageData = videoHeight*(int) alignedLineSize;
                                        }
                                        // Each pass copies the grabber's latest buffered frame
                                        // into a new 32-bit bitmap, sends it to the output and
                                        // disposes it.
                                        bitmap = new Bitmap(videoWidth, videoHeight, PixelFormat.Format32bppRgb);
                                        data = bitmap.LockBits(new Rectangle(0, 0, videoWidth, videoHeight),
                                                               ImageLockMode.ReadWrite,
                                                               PixelFormat.Format32bppRgb);
                                        numberOfBytes = (int) sizeOfImageData;
                                        sampleGrabber.GetCurrentBuffer(ref numberOfBytes, data.Scan0);
                                        bitmap.UnlockBits(data);
                                        // Rotate180FlipX amounts to a vertical flip, turning the
                                        // bottom-up rows of the RGB frame right side up.
                                        bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                                        if (GraphicsOutput != null)
                                        {
                                            GraphicsOutput.DisplayBitmap(bitmap, redNormValue);
                                        }
                                        bitmap.Dispose();
                                    }
                                }
                            }
                            break;
                    }
                }
                d.Stop();
            }
        }

        /// <summary>
        /// Draws a centered, half-transparent white "Demo Mode" over the whole bitmap, in place,
        /// when the data router reports demo mode; otherwise the bitmap is left unchanged. The font
        /// comes from FindFont, given the bitmap size and Arial 20 bold.
        /// </summary>
        private static void DrawDemoMode(Bitmap graphic, IDataRouter dataRouter)
        {
            using (System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(graphic))
            {
                if (dataRouter.DemoMode)
                {
                    Rectangle r = new Rectangle(0, 0, graphic.Width, graphic.Height);
                    StringFormat sCenter = new StringFormat();
                    sCenter.Alignment = StringAlignment.Center;
                    sCenter.LineAlignment = StringAlignment.Center;
                    gfx.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

                    Font demoModeText = gfx.FindFont("Demo Mode", r.Size, new Font("Arial", 20, FontStyle.Bold));
                    Brush fontBrush = new SolidBrush(Color.FromArgb(127, 255, 255, 255));
                    gfx.DrawString("Demo Mode", demoModeText, fontBrush, r, sCenter);
                }
            }
        }

        /// <summary>
        /// Each tick compares only the minute field, so the rest of the body runs once per minute
        /// change.
        /// </summary>
        private void ScheduleTimerElapsed(object sender, ElapsedEventArgs e)
        {
            DateTime now = DateTime.Now;
            if (now.Minute == lastMinuteChecked)
                return;

            lastMinuteChecked = now.Minute;
            // The minute is recorded before the enabled check.
            if (!ScheduleEnabled)
                return;

            Appointment app;

            if (DisplayLinkCore.GetDisplayLinkCore().ScheduledEvents == null)
                return;

            // FindFirst picks the appointment for now. The same appointment object as last time
            // means there is nothing to change, and no appointment at all clears the display once.
            app = DisplayLinkCore.GetDisplayLinkCore().ScheduledEvents.FindFirst(DateTime.Now);
            if (app == _currentAppointment)
                return;

            if (app == null)
            {
                ClearDisplay(null, null);
                _currentAppointment = app;
                return;
            }

            string fileName = app.Tag as string;
            // Tags starting with "*" are commands. A command containing VIDEO must carry a single
            // digit in parentheses, taken as a 1-based input: "*LIVE VIDEO (2)" starts Matrox live
            // video on channel 1. Other commands are only recorded.
            if (fileName != null && fileName[0] == '*') //It is not a file name if it starts with *
            {
                if (fileName.Contains("VIDEO"))
                {
                    Regex r = new Regex(@"\*.*\((?<inputNumber>\d)\)", RegexOptions.Compiled);
                    Match m = r.Match(fileName);
                    string inputNumber = m.Groups["inputNumber"].Value;
                    int input;
                    if (int.TryParse(inputNumber, out input))
                        StartLiveVideo((input - 1));
                }
                _currentAppointment = app;
                return;
            }

            // Other tags are file names, dispatched by extension; the extension is lowercased, so
            // ".TPL" and ".tpl" both match.
            string ext = Path.GetExtension(fileName).ToLowerInvariant();

            switch (ext)
            {
                case ".tpl":
                    SetCurrentTemplate(fileName);
                    break;

                case ".seq":
                    SetCurrentSequence(fileName);
                    break;

                default:
                    {
                        // A lib.cache file in the file's folder supplies per-file display
                        // settings, looked up by the full file name; a file with no entry there
                        // leaves the display as it was. Without a lib.cache, the extension table
                        // alone decides, and images get Crop mode, centered, on a black fill.
                        string path = Path.GetDirectoryName(fileName);

                        string displayLib = Path.Combine(path, "lib.cache");
                        if (File.Exists(displayLib))
                        {
                            string justFilename = Path.GetFileName(fileName);
                            FolderMetadata library = FolderMetadata.LoadFromFile(displayLib);
                            FileMetadata fileMetadata;
                            if (library.fileMetadata.TryGetValue(fileName, out fileMetadata))
                            {
                                if (fileMetadata.FileType.Contains("Image"))
                                {
                                    SetCurrentGraphic(fileMetadata.Filename, fileMetadata.ImageDisplayMode,
                                                      fileMetadata.ImageAlignment,
                                                      fileMetadata.CropOffset, fileMetadata.Scale,
                                                      fileMetadata.FillColor, fileMetadata.RedNormValue);
                                }
                                else if (fileMetadata.FileType.Contains("Video"))
                                {
                                    SetCurrentVideo(fileName);
                                }
                                break;
                            }
                        }
                        else
                        {
                            string fileType;
                            if (FolderMetadata.ValidFileExtensions.TryGetValue(
                                                                               Path.GetExtension(fileName).
                                                                                   ToLowerInvariant(), out fileType))
                            {
                                if (fileType.Contains("Image"))
                                {
                                    SetCurrentGraphic(fileName, ImageDisplayMode.Crop, ImageAlignment.Center,
                                                      new Point(0, 0), 1.0f, Color.Black, 1.0f);
                                }
                                else if (fileType.Contains("Video"))
                                {
                                    SetCurrentVideo(fileName);
                                }
                            }
                        }
                    }
                    break;
            }

            // Recording the appointment keeps it from being started again on later minutes.
            _currentAppointment = app;
        }

        /// <summary>
        /// Called from caller threads and from the render thread (sequence items and missing.jpg).
        /// It pauses the display, stops any video, loads and lays out the image, and switches to
        /// Graphic mode at 95 ms. A file that cannot be loaded shows black.
        /// </summary>
        private void SetCurrentGraphicInternal(string graphicFileName, ImageDisplayMode imageDisplayMode,
                                               ImageAlignment aligment, Point offset, float scale,
                                               Color fillColor, float redNormValue)
        {
            DisplayPaused = true;

            StopAnimation();
            currentFullGraphic = null;

            currentFullGraphic = ImageFast.FromFile(graphicFileName) as Bitmap;
            if (currentFullGraphic != null)
            {
                this.redNormValue = redNormValue;
                currentGraphic = CreateGraphicRendering(currentFullGraphic, imageDisplayMode, aligment, fillColor,
                                                        DisplaySize);

                // The demo mark is drawn once into the stored rendering rather than on every pass.
                DrawDemoMode(currentGraphic, dataRouter);
                currentGraphicFileName = graphicFileName;
            }
            else
            {
                currentGraphic = blackImage.Clone() as Bitmap;
                // The name keeps the " (NOT FOUND)" suffix to mark the fallback.
                currentGraphicFileName = graphicFileName + " (NOT FOUND)";
            }

            DisplayMode = DisplayMode.Graphic;
            DisplayPaused = false;
            RenderInterval = 95;
        }

        /// <summary>
        /// Overlay counterpart: loads and lays out the image, then replaces the loaded bitmap with
        /// its display-size rendering, so the overlay thread draws it as it is. No demo mark is
        /// drawn on the overlay.
        /// </summary>
        private void SetCurrentGraphicOverlayInternal(string graphicFileName, ImageDisplayMode imageDisplayMode,
                                               ImageAlignment aligment, Point offset, float scale,
                                               Color fillColor, float redNormValue)
        {
            OverlayDisplayPaused = true;

            currentOverlayFullGraphic = null;

            currentOverlayFullGraphic = ImageFast.FromFile(graphicFileName) as Bitmap;
            if (currentOverlayFullGraphic != null)
            {
                this.overlayRedNormValue = redNormValue;
                currentOverlayFullGraphic = CreateGraphicRendering(currentOverlayFullGraphic, imageDisplayMode, aligment, fillColor,
                                                        DisplaySize);

                currentOverlayGraphicFileName = graphicFileName;
            }
            else
            {
                currentOverlayFullGraphic = blackImage.Clone() as Bitmap;
                currentOverlayGraphicFileName = graphicFileName + " (NOT FOUND)";
            }

            overlayDisplayMode = DisplayMode.Graphic;
            OverlayDisplayPaused = false;
            OverlayRenderInterval = 95;
        }

        /// <summary>
        /// Only records the file and raises newOverlayTemplateSet; the overlay thread loads the
        /// template on its next pass. Templates use a fixed redNormValue.
        /// </summary>
        private void SetCurrentOverlayTemplateInternal(string tplFileName)
        {
            OverlayDisplayPaused = true;
            overlayDisplayMode = DisplayMode.Template;
            overlayDisplayTimer.Enabled = false;
            currentOverlayTemplateFile = tplFileName;
            overlayRedNormValue = 3.312f;
            newOverlayTemplateSet = true;
            OverlayDisplayPaused = false;
            OverlayRenderInterval = 95;
        }

        /// <summary>
        /// As with the overlay, RenderProc loads the template later, and any video is stopped
        /// first. Setting Template mode before unpausing makes the first signalled pass load this
        /// file.
        /// </summary>
        private void SetCurrentTemplateInternal(string tplFileName)
        {
            DisplayPaused = true;
            DisplayMode = DisplayMode.Template;
            StopAnimation();

            displayTimer.Enabled = false;
            currentTemplateFile = tplFileName;
            redNormValue = 3.312f;
            newTemplateSet = true;

            DisplayPaused = false;
            RenderInterval = 95;
        }

        /// <summary>
        /// Records the file and switches to Animation. StopAnimation normally leaves filterGraph
        /// null, so RenderProc builds a new graph on its next pass.
        /// </summary>
        private void SetCurrentVideoInternal(string filename)
        {
            DisplayPaused = true;

            StopAnimation();
            StopLiveVideo();
            StopLiveVideoDeckLink();
            StopLiveVideoNdi();

            currentVideoFileName = filename;
            RenderInterval = 95;
            inTransition = false;
            VideoDone = false;
            VideoResize = false;

            DisplayMode = DisplayMode.Animation;
            DisplayPaused = false;
        }

        /// <summary>
        /// Makes currentSequenceFrame the shown item through the matching internal Set method, then
        /// restarts its timer. A Graphic item without display info only restarts the timer, and an
        /// unknown item type throws.
        /// </summary>
        private void SetNextSequenceFrame()
        {
            switch (currentSequence[currentSequenceFrame].ItemType)
            {
                case SequenceItemType.Template:
                    SetCurrentTemplateInternal(currentSequence[currentSequenceFrame].FileName);
                    break;

                case SequenceItemType.Graphic:
                    ImageDisplayInfo adi = currentSequence[currentSequenceFrame].ImageDisplayInfo;

                    if (currentSequence != null && adi != null)
                    {
                        SetCurrentGraphicInternal(currentSequence[currentSequenceFrame].FileName,
                                                  adi.ImageDisplayMode, adi.Alignment, adi.Offset,
                                                  adi.Scale, adi.FillColor, adi.RedNormValue);
                    }
                    break;

                case SequenceItemType.Animation:
                    SetCurrentVideoInternal(currentSequence[currentSequenceFrame].FileName);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
            currentSequenceFrameStart = DateTime.Now;
        }

        /// <summary>
        /// Skips while a graph is being built. Otherwise it stops playback, detaches event
        /// notification and releases the graph and grabber, leaving filterGraph null so the next
        /// Animation pass builds a fresh graph.
        /// </summary>
        private void StopAnimation()
        {
            if (startingAnimation)
                return;

            if (filterGraph != null)
            {
                isVideoPaused = true;
                if (mediaCtrl != null)
                    mediaCtrl.Stop();
                if (mediaEvt != null)
                    mediaEvt.SetNotifyWindow(IntPtr.Zero, 49152, IntPtr.Zero);
                // The DirectShow stand-in's graph is no COM object; there is nothing to release.
                if (Marshal.IsComObject(filterGraph))
                    Marshal.ReleaseComObject(filterGraph);
                filterGraph = null;
            }

            if (sampleGrabber != null)
            {
                if (Marshal.IsComObject(sampleGrabber))
                    Marshal.ReleaseComObject(sampleGrabber);
                sampleGrabber = null;
            }
        }
		
        /// <summary>
        /// Keeps a template's watermark in step with the core's trial state. Every "Trial Mode"
        /// text item is removed when trial mode is off, and one is added when trial mode is on and
        /// none exists.
        /// </summary>
        private static void AddRemoveWaterMark(Template t)
        {
            bool wmFound = false;

            // Iterates over a copy so items can be removed from t.Items inside the loop.
            foreach (TextTemplateItem wm in t.Items.OfType<TextTemplateItem>().ToList())
            {
                if (wm.TextToDraw == "Trial Mode")
                {
                    wmFound = true;

                    if (!DisplayLinkCore.GetDisplayLinkCore().TrialMode)
                    {
                        t.Items.Remove(wm);
                        wmFound = false;
                    }
                }
            }

            if (!DisplayLinkCore.GetDisplayLinkCore().TrialMode || wmFound) return;

            // The added item covers the whole template with centered bold white text on a
            // transparent background. Its font size is one eighth of the height, for example 135
            // for a template 1080 high.
            TextTemplateItem item = new TextTemplateItem
            {
                Alignment = ContentAlignment.MiddleCenter,
                TextToDraw = "Trial Mode",
                FontName = "Arial",
                FontSize = (t.Height / 8),
                Height = t.Height,
                Width = t.Width,
                FontBold = true,
                BackgroundColor = Color.Transparent,
                FontColor = Color.White
            };

            t.Items.Add(item);
        }
    }
}
