/*
 * ActiveDisplayPanel is a WinForms tile that previews one graphics output, found by _index in the
 * core's ActiveGraphicsOutputs list. Frames are drawn straight onto the picture box's window with
 * GDI StretchBlt, either from a Bitmap or from a caller's Graphics DC, and scaled to the box's
 * current size. The context menu reads the output's state each time it opens and reports clicks
 * through the public event fields, so the owner carries out the commands. Zoom resizes the inner
 * panel, and the tile's height follows it. A FileMetadata dropped on the box is sent to the core
 * according to its FileType. Only the sizing constructor sets the size and index, and the output
 * at _index must exist before the menu opens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using Welvanix.DisplayLink.Interfaces.GraphicsOutput;

namespace Welvanix.DisplayLink.CentralCore {
    using Graphics = System.Drawing.Graphics;

    /// <summary>
    /// Tile for the graphics output at _index. Commands are only raised as events, except zoom,
    /// which also sets VideoResize on the output.
    /// </summary>
    public class ActiveDisplayPanel : UserControl {
        /// <summary>
        /// These are public delegate fields rather than events, so assigning one with = replaces
        /// any handler already there. Each menu handler raises its field with this as sender, while
        /// ZoomChanged is raised with a null sender and null args.
        /// </summary>
        public EventHandler<EventArgs> ClearAll;
        public EventHandler<EventArgs> DisplayClear;
        public EventHandler<EventArgs> DisplayPause;
        public EventHandler<EventArgs> OverlayDisplayClear;
        public EventHandler<EventArgs> OverlayDisplayPause;
        public EventHandler<EventArgs> PreviewLive;
        public EventHandler<EventArgs> PreviewMedia;
        public EventHandler<EventArgs> ZoomChanged;
        /// <summary>
        /// Position of this tile's output in ActiveGraphicsOutputs. It is also copied to
        /// PictureBox1.Index and passed to every Send call made on a drop.
        /// </summary>
        private readonly int _index;
        /// <summary>
        /// realWidth and realHeight are set only by the sizing constructor and are read only by
        /// SetModeFull.
        /// </summary>
        private readonly int realHeight;
        private readonly int realWidth;
        private bool _restrictZoom;
        private Bitmap cachedBitmap;
        private double pitch;
        /// <summary>
        /// userWidth and userHeight are the source size in pixels. SetZoom scales them into the
        /// panel size, SetImage(Graphics) copies exactly this area from its source DC, and Text
        /// shows them.
        /// </summary>
        private int userHeight;
        private int userWidth;
        /// <summary>
        /// Scale factor written by SetZoom. It is 1 at 100%, 0.5 at 50% and 2 at 200%.
        /// </summary>
        private double userZoom;
        private System.ComponentModel.IContainer components;
        private Label LabelDisplayName;
        private Panel panel1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem pauseDisplayToolStripMenuItem;
        private ToolStripMenuItem clearDisplayToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem ToolStripMenuItemZoomNormal;
        private Label LabelCurrentItem;
        internal ActiveDisplayPictureBox PictureBox1;
        private ToolStripMenuItem ToolStripMenuItemZoomHalf;
        private ToolStripMenuItem ToolStripMenuItemZoomDouble;
        private ToolStripMenuItem overlayPauseToolStripMenuItem;
        private ToolStripMenuItem overlayClearToolStripMenuItem;
        private ToolStripMenuItem clearAllToolStripMenuItem;
        private ToolStripMenuItem ToolStripMenuItemPreviewMedia;
        private ToolStripMenuItem ToolStripMenuItemPreviewLive;
        private ToolStripSeparator toolStripSeparator2;

        /// <summary>
        /// InitializeComponent has to run first so that PictureBox1 exists before AllowDrop is set.
        /// A tile built with only this constructor keeps a user size of 0x0 and an index of 0.
        /// </summary>
        public ActiveDisplayPanel() {
            InitializeComponent();
            PictureBox1.AllowDrop = true;
            userZoom = 1;
            // This is a static setting, so it turns off the cross-thread check for every control
            // in the process, not just this tile.
            CheckForIllegalCrossThreadCalls = false;
        }

        public ActiveDisplayPanel(int width, int height, double pitch, int index) : this() {
            // The real size is kept apart from the user size so SetModeFull can put the user size
            // back.
            realWidth = userWidth = width;
            realHeight = userHeight = height;
            this.pitch = pitch;
            _index = index;
            PictureBox1.Index = _index;
            // This must come after userWidth and userHeight are set, because SetZoom sizes the
            // panel from them.
            SetZoom(1);
            LabelCurrentItem.Text = "";
            // Reading PictureBox1.Handle creates the box's window if it doesn't exist yet, so the
            // tile starts painted black and labelled "Blank".
            ClearDisplay();
        }

        public int DisplayNumber { get; set; }

        /// <summary>
        /// Read by SetContextMenu to choose between the background and overlay menu items, and
        /// passed on when a template or image is dropped.
        /// </summary>
        public bool IsOverlay { get; set; }

        public override string Text {
            get => base.Text;
            set {
                base.Text = value;
                // The size is read when Text is set, so a later change to the user size shows only
                // after Text is set again.
                LabelDisplayName.Text = $@"{base.Text} - W: {userWidth}, H: {userHeight}";
            }
        }

        /// <summary>
        /// Turning the restriction on forces 100% and locks the zoom items. Turning it off unlocks
        /// them but leaves the zoom at 100%.
        /// </summary>
        internal bool RestrictZoom {
            get => _restrictZoom;
            set {
                _restrictZoom = value;
                if (_restrictZoom) {
                    SetZoom(1);
                    // This path raises ZoomChanged but doesn't set VideoResize on the output.
                    ZoomChanged?.Invoke(null, null);
                    ToolStripMenuItemZoomNormal.Checked = true;
                    ToolStripMenuItemZoomDouble.Checked = false;
                    ToolStripMenuItemZoomHalf.Checked = false;
                    ToolStripMenuItemZoomNormal.Enabled = false;
                    ToolStripMenuItemZoomDouble.Enabled = false;
                    ToolStripMenuItemZoomHalf.Enabled = false;
                }
                else {
                    ToolStripMenuItemZoomNormal.Enabled = true;
                    ToolStripMenuItemZoomDouble.Enabled = true;
                    ToolStripMenuItemZoomHalf.Enabled = true;
                }
            }
        }

        /// <summary>
        /// The count check keeps the overlay test from indexing past the outputs list. Clear All is
        /// hidden whenever the output has no overlay enabled.
        /// </summary>
        public void SetContextMenu() {
            if (DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs.Count > _index &&
                DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs[_index].OverlayEnabled) {
                clearDisplayToolStripMenuItem.Text = @"Clear Background";
                pauseDisplayToolStripMenuItem.Text = @"Pause Background";
                overlayClearToolStripMenuItem.Text = @"Clear Overlay";
                overlayPauseToolStripMenuItem.Text = @"Pause Overlay";
                clearAllToolStripMenuItem.Visible = true;
                // When overlays are on, an overlay tile shows only the overlay pause and clear
                // items and a background tile only the background ones. Clear All appears on both.
                if (IsOverlay) {
                    clearDisplayToolStripMenuItem.Visible = false;
                    pauseDisplayToolStripMenuItem.Visible = false;
                    overlayClearToolStripMenuItem.Visible = true;
                    overlayPauseToolStripMenuItem.Visible = true;
                }
                else {
                    clearDisplayToolStripMenuItem.Visible = true;
                    pauseDisplayToolStripMenuItem.Visible = true;
                    overlayClearToolStripMenuItem.Visible = false;
                    overlayPauseToolStripMenuItem.Visible = false;
                }
            }
            else {
                overlayClearToolStripMenuItem.Visible = false;
                overlayPauseToolStripMenuItem.Visible = false;
                clearDisplayToolStripMenuItem.Text = @"Clear Display";
                pauseDisplayToolStripMenuItem.Text = @"Pause Display";
                clearAllToolStripMenuItem.Visible = false;
            }

            // The live preview item appears only when either of the two Installed flags on the
            // core is true. Whether it is enabled is decided separately when the menu opens.
            if (DisplayLinkCore.GetDisplayLinkCore().MatroxInstalled || DisplayLinkCore.GetDisplayLinkCore().DeckLinkInstalled)
                ToolStripMenuItemPreviewLive.Visible = true;
            else
                ToolStripMenuItemPreviewLive.Visible = false;
        }

        public void SetModeCompact() {
        }

        /// <summary>
        /// Only the stored size is reset here. The panel keeps its size until SetZoom runs again,
        /// and the name label keeps the old size until Text is set again.
        /// </summary>
        public void SetModeFull() {
            userWidth = realWidth;
            userHeight = realHeight;
        }

        /// <summary>
        /// Paints straight onto the window, so the black lasts only until the box repaints;
        /// BackColor is also black.
        /// </summary>
        internal void ClearDisplay() {
            var g = Graphics.FromHwnd(PictureBox1.Handle);
            g.Clear(Color.Black);
            SetItemText("Blank");
        }

        /// <summary>
        /// Stretches the whole bitmap onto the box's current size. The aspect ratio follows the
        /// box, not the bitmap.
        /// </summary>
        internal void SetImage(Bitmap bitmap) {
            var g = Graphics.FromHwnd(PictureBox1.Handle);
            var windowDC = g.GetHdc();
            // Halftone mode averages the source pixels into each target pixel, so a frame shrunk
            // to 50% blends its pixels together rather than dropping rows and columns.
            GDIGraphicsMethods.SetStretchBltMode(windowDC, GDIGraphicsMethods.StretchMode.STRETCH_HALFTONE);
            // This memory DC matches the window's format and holds the bitmap as the source of the
            // blit.
            var memoryDC = GDIGraphicsMethods.CreateCompatibleDC(windowDC);
            // GetHbitmap makes a new GDI bitmap on every call. It is freed below; otherwise each
            // frame would leak a handle.
            var hBitmap = bitmap.GetHbitmap();
            var oldObject = GDIGraphicsMethods.SelectObject(memoryDC, hBitmap);
            GDIGraphicsMethods.StretchBlt(windowDC, 0, 0, PictureBox1.Width, PictureBox1.Height, memoryDC, 0, 0, bitmap.Width,
                bitmap.Height, GDIGraphicsMethods.TernaryRasterOperations.SRCCOPY);
            GDIGraphicsMethods.DeleteObject(hBitmap);
            // Selecting oldObject back hands out hBitmap, and deleting that returned handle frees
            // the bitmap from this call.
            GDIGraphicsMethods.DeleteObject(GDIGraphicsMethods.SelectObject(memoryDC, oldObject));
            GDIGraphicsMethods.DeleteDC(memoryDC);
            g.ReleaseHdc(windowDC);
            g.Dispose();
        }

        /// <summary>
        /// Copies the userWidth x userHeight area from the caller's DC. The caller keeps ownership
        /// of newImage; only its DC is released here.
        /// </summary>
        internal void SetImage(Graphics newImage) {
            // No stretch mode is set on this path, so the window DC's current mode applies. The
            // box is anchored on all four sides and stays 10 pixels smaller than the panel, so at
            // zoom 1 a 1920x1080 source is copied 1:1 and at 50% it is halved to 960x540.
            var sourceDC = newImage.GetHdc();
            var window = Graphics.FromHwnd(PictureBox1.Handle);
            var windowDC = window.GetHdc();
            GDIGraphicsMethods.StretchBlt(windowDC, 0, 0, PictureBox1.Width, PictureBox1.Height, sourceDC, 0, 0, userWidth, userHeight,
                GDIGraphicsMethods.TernaryRasterOperations.SRCCOPY);
            newImage.ReleaseHdc(sourceDC);
            window.ReleaseHdc(windowDC);
            window.Dispose();
        }

        /// <summary>
        /// This can be called from threads other than the UI thread. DelegateSetItemText wraps this
        /// same method so Invoke can call it again on the UI thread.
        /// </summary>
        internal void SetItemText(string itemText) {
            // Invoke blocks the calling thread until the label has been updated on the UI thread.
            if (InvokeRequired) {
                var d = new DelegateSetItemText(SetItemText);
                // If the control's handle hasn't been created yet, InvokeRequired is false and the
                // label is set on the calling thread.
                Invoke(d, new object[] {itemText});
            }
            else
                LabelCurrentItem.Text = itemText;
        }

        private void PictureBox1_DragDrop(object sender, DragEventArgs e) {
            // A drop is acted on only if DragEnter offered Move for FileMetadata; any other data
            // is ignored.
            if (e.Effect == DragDropEffects.Move && e.Data.GetDataPresent(typeof(FileMetadata)))
                ReceiveDragAndDrop(e.Data.GetData(typeof(FileMetadata)) as FileMetadata);
        }

        /// <summary>
        /// For any other data the Effect stays at its default of None, so the drop is refused and
        /// DragDrop does nothing.
        /// </summary>
        private void PictureBox1_DragEnter(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(typeof(FileMetadata))) e.Effect = DragDropEffects.Move;
        }

        private void ReceiveDragAndDrop(FileMetadata fmd) {
            // The order of checks matters. Template and Sequence must match exactly, while Image
            // and Video are substring matches, so a type containing both "Image" and "Video" is
            // sent as an image. Unknown types do nothing. Sequences and videos ignore IsOverlay.
            if (fmd.FileType == "Template") {
                DisplayLinkCore.GetDisplayLinkCore().SendTemplateToGraphicsOutput(_index, fmd.Filename, IsOverlay);
                return;
            }

            if (fmd.FileType.Contains("Image")) {
                // Image drops pass the metadata's display mode, alignment, crop, scale, fill
                // colour and RedNormValue through unchanged.
                DisplayLinkCore.GetDisplayLinkCore().SendGraphicToGraphicsOutput(_index, fmd.Filename,
                    fmd.ImageDisplayMode,
                    fmd.ImageAlignment, fmd.CropOffset, fmd.Scale, fmd.FillColor, fmd.RedNormValue, IsOverlay);
                return;
            }

            if (fmd.FileType == "Sequence") {
                DisplayLinkCore.GetDisplayLinkCore().SendSequenceToGraphicsOutput(_index, fmd.Filename);
                return;
            }

            if (fmd.FileType.Contains("Video"))
                DisplayLinkCore.GetDisplayLinkCore().SendVideoToGraphicsOutput(_index, fmd.Filename);
        }

        /// <summary>
        /// A negative zoom is a divisor and a positive one a multiplier: -2 gives 0.5, 2 gives 2.
        /// Zero gives 0, which leaves only the 10-pixel margin.
        /// </summary>
        private void SetZoom(int zoom) {
            if (zoom < 0)
                userZoom = 1d / (zoom * -1);
            else
                userZoom = zoom;
            // The 10 pixels match the designer gap between panel and box (198 vs 188). Example:
            // 1920x1080 at -2 gives a 970x550 panel.
            panel1.Width = (int) (userWidth * userZoom) + 10;
            panel1.Height = (int) (userHeight * userZoom) + 10;
            // With the panel's designer top of 16, a 1920x1080 output at zoom 1 gives a panel 1090
            // high ending at 1106. The tile is then 1112 high and the item label sits at 1109.
            Height = panel1.Bottom + 6;
            LabelCurrentItem.Top = panel1.Bottom + 3;
        }

        private void ToolStripMenuItemPreviewLive_Click(object sender, EventArgs e) {
            // The preview events only tell the owner about the click. The tile changes no output
            // state itself, and the check marks are refreshed from the output the next time the
            // menu opens.
            PreviewLive?.Invoke(this, new EventArgs());
        }

        private void ToolStripMenuItemPreviewMedia_Click(object sender, EventArgs e) {
            PreviewMedia?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Checks and enabled states are read fresh from the output each time the menu opens, so
        /// they show its real state rather than the last click.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
            // The output list is indexed here without a count check, so the output at _index must
            // exist whenever the menu opens.
            pauseDisplayToolStripMenuItem.Checked = DisplayLinkCore.GetDisplayLinkCore()
                .ActiveGraphicsOutputs[_index].DisplayPaused;
            overlayPauseToolStripMenuItem.Checked = DisplayLinkCore.GetDisplayLinkCore()
                .ActiveGraphicsOutputs[_index].OverlayDisplayPaused;
            ToolStripMenuItemPreviewMedia.Checked = DisplayLinkCore.GetDisplayLinkCore()
                .ActiveGraphicsOutputs[_index].PreviewMedia;
            ToolStripMenuItemPreviewLive.Checked = DisplayLinkCore.GetDisplayLinkCore()
                .ActiveGraphicsOutputs[_index].PreviewLive;
            // Live preview can't be chosen while the output is already showing live video.
            if (DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs[_index].DisplayMode == DisplayMode.LiveVideo ||
                DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs[_index].DisplayMode ==
                DisplayMode.LiveVideoDeckLink)
                ToolStripMenuItemPreviewLive.Enabled = false;
            else
                ToolStripMenuItemPreviewLive.Enabled = true;
            // Media preview is disabled only while the output is in Animation mode and is enabled
            // in every other mode.
            if (DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs[_index].DisplayMode ==
                DisplayMode.Animation)
                ToolStripMenuItemPreviewMedia.Enabled = false;
            else
                ToolStripMenuItemPreviewMedia.Enabled = true;
        }

        private void overlayClearToolStripMenuItem_Click(object sender, EventArgs e) {
            // The overlay and background clear and pause handlers each raise only their own event,
            // with this as sender.
            OverlayDisplayClear?.Invoke(this, new EventArgs());
        }

        private void overlayPauseToolStripMenuItem_Click(object sender, EventArgs e) {
            OverlayDisplayPause?.Invoke(this, new EventArgs());
        }

        private void pauseContinueMenuItem_Click(object sender, EventArgs e) {
            DisplayPause?.Invoke(this, new EventArgs());
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e) {
            // Clear All raises a single ClearAll event, leaving the owner to clear both the
            // background and the overlay.
            ClearAll?.Invoke(this, new EventArgs());
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e) {
            DisplayClear?.Invoke(this, new EventArgs());
        }

        private void zoom2xToolStripMenuItem_Click(object sender, EventArgs e) {
            // All three zoom items share this handler. Each Tag holds its factor as text ("-2",
            // "1", "2"), and a non-numeric Tag throws here.
            SetZoom(int.Parse((string) (sender as ToolStripMenuItem).Tag));
            // The output is flagged before owners hear ZoomChanged, and the flag is set even when
            // the clicked zoom equals the current one.
            DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs[_index].VideoResize = true;
            ZoomChanged?.Invoke(null, null);
            // Exactly one zoom item ends up checked: the one that was clicked.
            ToolStripMenuItemZoomHalf.Checked = sender == ToolStripMenuItemZoomHalf;
            ToolStripMenuItemZoomNormal.Checked = sender == ToolStripMenuItemZoomNormal;
            ToolStripMenuItemZoomDouble.Checked = sender == ToolStripMenuItemZoomDouble;
        }

        protected override void Dispose(bool disposing) {
            // The context menu was created with components as its container, so it is disposed
            // here along with the container.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The context menu is attached to PictureBox1, so a right-click on the image opens it, and
        /// the drag events are wired to the box. The three zoom items share one click handler and
        /// are told apart by their Tag strings.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            LabelDisplayName = new Label();
            contextMenuStrip1 = new ContextMenuStrip(components);
            pauseDisplayToolStripMenuItem = new ToolStripMenuItem();
            clearDisplayToolStripMenuItem = new ToolStripMenuItem();
            overlayPauseToolStripMenuItem = new ToolStripMenuItem();
            overlayClearToolStripMenuItem = new ToolStripMenuItem();
            clearAllToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            ToolStripMenuItemZoomHalf = new ToolStripMenuItem();
            ToolStripMenuItemZoomNormal = new ToolStripMenuItem();
            ToolStripMenuItemZoomDouble = new ToolStripMenuItem();
            panel1 = new Panel();
            PictureBox1 = new ActiveDisplayPictureBox();
            LabelCurrentItem = new Label();
            toolStripSeparator2 = new ToolStripSeparator();
            ToolStripMenuItemPreviewMedia = new ToolStripMenuItem();
            ToolStripMenuItemPreviewLive = new ToolStripMenuItem();
            contextMenuStrip1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // LabelDisplayName
            // 
            LabelDisplayName.AutoSize = true;
            LabelDisplayName.Location = new System.Drawing.Point(3, 0);
            LabelDisplayName.Name = "LabelDisplayName";
            LabelDisplayName.Size = new System.Drawing.Size(35, 13);
            LabelDisplayName.TabIndex = 0;
            LabelDisplayName.Text = @"label1";
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            pauseDisplayToolStripMenuItem,
            clearDisplayToolStripMenuItem,
            overlayPauseToolStripMenuItem,
            overlayClearToolStripMenuItem,
            clearAllToolStripMenuItem,
            toolStripSeparator1,
            ToolStripMenuItemPreviewMedia,
            ToolStripMenuItemPreviewLive,
            toolStripSeparator2,
            ToolStripMenuItemZoomHalf,
            ToolStripMenuItemZoomNormal,
            ToolStripMenuItemZoomDouble});
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(209, 258);
            contextMenuStrip1.Opening += contextMenuStrip1_Opening;
            // 
            // pauseDisplayToolStripMenuItem
            // 
            pauseDisplayToolStripMenuItem.Name = "pauseDisplayToolStripMenuItem";
            pauseDisplayToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            pauseDisplayToolStripMenuItem.Text = @"Pause Display";
            pauseDisplayToolStripMenuItem.Click += pauseContinueMenuItem_Click;
            // 
            // clearDisplayToolStripMenuItem
            // 
            clearDisplayToolStripMenuItem.Name = "clearDisplayToolStripMenuItem";
            clearDisplayToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            clearDisplayToolStripMenuItem.Text = @"Clear Display";
            clearDisplayToolStripMenuItem.Click += toolStripMenuItem2_Click;
            // 
            // overlayPauseToolStripMenuItem
            // 
            overlayPauseToolStripMenuItem.Name = "overlayPauseToolStripMenuItem";
            overlayPauseToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            overlayPauseToolStripMenuItem.Text = @"Pause Display";
            overlayPauseToolStripMenuItem.Click += overlayPauseToolStripMenuItem_Click;
            // 
            // overlayClearToolStripMenuItem
            // 
            overlayClearToolStripMenuItem.Name = "overlayClearToolStripMenuItem";
            overlayClearToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            overlayClearToolStripMenuItem.Text = @"Clear Display";
            overlayClearToolStripMenuItem.Click += overlayClearToolStripMenuItem_Click;
            // 
            // clearAllToolStripMenuItem
            // 
            clearAllToolStripMenuItem.Name = "clearAllToolStripMenuItem";
            clearAllToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            clearAllToolStripMenuItem.Text = @"Clear Display and Overlay";
            clearAllToolStripMenuItem.Click += toolStripMenuItem1_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(205, 6);
            // 
            // ToolStripMenuItemZoomHalf
            // 
            ToolStripMenuItemZoomHalf.Name = "ToolStripMenuItemZoomHalf";
            ToolStripMenuItemZoomHalf.Size = new System.Drawing.Size(208, 22);
            ToolStripMenuItemZoomHalf.Tag = "-2";
            ToolStripMenuItemZoomHalf.Text = @"Zoom 50%";
            ToolStripMenuItemZoomHalf.Visible = true;
            ToolStripMenuItemZoomHalf.Click += zoom2xToolStripMenuItem_Click;
            // 
            // ToolStripMenuItemZoomNormal
            // 
            ToolStripMenuItemZoomNormal.Checked = true;
            ToolStripMenuItemZoomNormal.CheckState = CheckState.Checked;
            ToolStripMenuItemZoomNormal.Name = "ToolStripMenuItemZoomNormal";
            ToolStripMenuItemZoomNormal.Size = new System.Drawing.Size(208, 22);
            ToolStripMenuItemZoomNormal.Tag = "1";
            ToolStripMenuItemZoomNormal.Text = @"Zoom 100%";
            ToolStripMenuItemZoomNormal.Click += zoom2xToolStripMenuItem_Click;
            // 
            // ToolStripMenuItemZoomDouble
            // 
            ToolStripMenuItemZoomDouble.Name = "ToolStripMenuItemZoomDouble";
            ToolStripMenuItemZoomDouble.Size = new System.Drawing.Size(208, 22);
            ToolStripMenuItemZoomDouble.Tag = "2";
            ToolStripMenuItemZoomDouble.Text = @"Zoom 200%";
            ToolStripMenuItemZoomDouble.Click += zoom2xToolStripMenuItem_Click;
            // 
            // panel1
            // 
            panel1.BorderStyle = BorderStyle.Fixed3D;
            panel1.Controls.Add(PictureBox1);
            panel1.Location = new System.Drawing.Point(6, 16);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(198, 132);
            panel1.TabIndex = 2;
            // 
            // PictureBox1
            // 
            PictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            PictureBox1.BackColor = Color.Black;
            PictureBox1.ContextMenuStrip = contextMenuStrip1;
            PictureBox1.Index = 0;
            PictureBox1.Location = new System.Drawing.Point(3, 3);
            PictureBox1.Name = "PictureBox1";
            PictureBox1.Size = new System.Drawing.Size(188, 122);
            PictureBox1.TabIndex = 0;
            PictureBox1.DragDrop += PictureBox1_DragDrop;
            PictureBox1.DragEnter += PictureBox1_DragEnter;
            // 
            // LabelCurrentItem
            // 
            LabelCurrentItem.AutoSize = true;
            LabelCurrentItem.Location = new System.Drawing.Point(3, 151);
            LabelCurrentItem.Name = "LabelCurrentItem";
            LabelCurrentItem.Size = new System.Drawing.Size(35, 13);
            LabelCurrentItem.TabIndex = 6;
            LabelCurrentItem.Text = @"label1";
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(205, 6);
            // 
            // ToolStripMenuItemPreviewMedia
            // 
            ToolStripMenuItemPreviewMedia.Name = "ToolStripMenuItemPreviewMedia";
            ToolStripMenuItemPreviewMedia.Size = new System.Drawing.Size(208, 22);
            ToolStripMenuItemPreviewMedia.Text = @"Preview Media Playback";
            ToolStripMenuItemPreviewMedia.Click += ToolStripMenuItemPreviewMedia_Click;
            // 
            // ToolStripMenuItemPreviewLive
            // 
            ToolStripMenuItemPreviewLive.Name = "ToolStripMenuItemPreviewLive";
            ToolStripMenuItemPreviewLive.Size = new System.Drawing.Size(208, 22);
            ToolStripMenuItemPreviewLive.Text = @"Preview Live Video";
            ToolStripMenuItemPreviewLive.Click += ToolStripMenuItemPreviewLive_Click;
            // 
            // ActiveDisplayPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            Controls.Add(LabelCurrentItem);
            Controls.Add(panel1);
            Controls.Add(LabelDisplayName);
            DoubleBuffered = true;
            Name = "ActiveDisplayPanel";
            Size = new System.Drawing.Size(212, 169);
            contextMenuStrip1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        private delegate void DelegateSetImage(Bitmap image);

        /// <summary>
        /// Used only by SetItemText, to marshal itself onto the UI thread through Invoke.
        /// </summary>
        private delegate void DelegateSetItemText(string itemText);
    }
}
