// Stand-in for the DockPanelSuite theme packages, which are not served for DockPanelSuite 3.1.1 (whose
// DockPanel shows its contents only with a Theme set): a plain theme with the factories DockPanel asks a
// theme for. It draws captions, tabs and auto-hide strips in the colours and fonts of the DockPanelSkin
// it is given, and shows plain dock indicators and a dock outline while a content is dragged.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class PlainTheme : ThemeBase
    {
        public PlainTheme() : this(null)
        {
        }

        /// <param name="skin">Colours and fonts to draw with; the skin's defaults when null.</param>
        public PlainTheme(DockPanelSkin skin)
        {
            Skin = skin ?? new DockPanelSkin();
            var factories = new Factories();
            Extender.DockPaneCaptionFactory = factories;
            Extender.DockPaneStripFactory = factories;
            Extender.AutoHideStripFactory = factories;
            Extender.AutoHideWindowFactory = factories;
            Extender.DockPaneSplitterControlFactory = factories;
            Extender.WindowSplitterControlFactory = factories;
            Extender.DockWindowFactory = factories;
            Extender.DockOutlineFactory = factories;
            Extender.DockIndicatorFactory = factories;
            Extender.PaneIndicatorFactory = factories;
            Extender.PanelIndicatorFactory = factories;
        }

        private static void Fill(Graphics g, Rectangle r, DockPanelGradient gradient)
        {
            if (r.Width <= 0 || r.Height <= 0)
                return;
            using (var brush = new LinearGradientBrush(r, gradient.StartColor, gradient.EndColor, gradient.LinearGradientMode))
                g.FillRectangle(brush, r);
        }

        private static void DrawCross(Graphics g, Rectangle r, Color color)
        {
            using (var pen = new Pen(color, 2))
            {
                g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Top);
            }
        }

        private sealed class Factories : DockPanelExtender.IDockPaneCaptionFactory, DockPanelExtender.IDockPaneStripFactory,
            DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory,
            DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IWindowSplitterControlFactory,
            DockPanelExtender.IDockWindowFactory, DockPanelExtender.IDockOutlineFactory,
            DockPanelExtender.IDockIndicatorFactory, DockPanelExtender.IPaneIndicatorFactory,
            DockPanelExtender.IPanelIndicatorFactory
        {
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) => new Caption(pane);
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) => new Strip(pane);
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) => new AutoHideStrip(panel);
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) => new DockPanel.AutoHideWindowControl(panel);
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) => new DockPane.SplitterControlBase(pane);
            public SplitterBase CreateSplitterControl(ISplitterHost host) => new WindowSplitter(host);
            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) => new PlainDockWindow(dockPanel, dockState);
            public DockOutlineBase CreateDockOutline() => new Outline();
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler) => new DockPanel.DockDragHandler.DockIndicator(handler);
            /// <summary>
            /// The theme argument is ignored, and the cross is drawn with system colours.
            /// DockPanelSuite's VS themes build their pane indicator from images supplied by the
            /// theme.
            /// </summary>
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) => new PaneIndicator();
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) => new PanelIndicator(style);
        }

        private sealed class PlainDockWindow : DockWindow
        {
            public PlainDockWindow(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState)
            {
            }
        }

        /// <summary>Splitter of a dock window or auto-hide window: dragging it resizes the window.</summary>
        private sealed class WindowSplitter : SplitterBase
        {
            private readonly ISplitterHost _host;

            public WindowSplitter(ISplitterHost host)
            {
                _host = host;
            }

            protected override int SplitterSize =>
                _host.IsDockWindow ? _host.DockPanel.Theme.Measures.SplitterSize : _host.DockPanel.Theme.Measures.AutoHideSplitterSize;

            protected override void StartDrag()
            {
                _host.DockPanel.BeginDrag(_host, _host.DragControl.RectangleToScreen(Bounds));
            }
        }

        /// <summary>Title bar of a tool window: its name, a close button; dragging it moves the pane.</summary>
        private sealed class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.ResizeRedraw, true);
            }

            private DockPanelSkin Skin => DockPane.DockPanel.Theme.Skin;

            private Rectangle CloseBounds => new Rectangle(Width - Height + 4, 4, Height - 8, Height - 8);

            private bool CanClose => DockPane.ActiveContent != null &&
                DockPane.ActiveContent.DockHandler.CloseButton && DockPane.ActiveContent.DockHandler.CloseButtonVisible;

            protected override int MeasureHeight() => Skin.DockPaneStripSkin.TextFont.Height + 8;

            protected override void OnRefreshChanges() => Invalidate();

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                DockPaneStripToolWindowGradient gradients = Skin.DockPaneStripSkin.ToolWindowGradient;
                TabGradient gradient = DockPane.IsActivated ? gradients.ActiveCaptionGradient : gradients.InactiveCaptionGradient;
                Fill(e.Graphics, ClientRectangle, gradient);
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Skin.DockPaneStripSkin.TextFont,
                    new Rectangle(4, 0, Width - Height - 4, Height), gradient.TextColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
                // Only a close button is drawn. Unlike the captions of DockPanelSuite's VS themes,
                // there is no auto-hide pin or options button, so a tool window cannot be switched
                // to auto-hide from this caption.
                if (CanClose)
                    DrawCross(e.Graphics, Rectangle.Inflate(CloseBounds, -3, -3), gradient.TextColor);
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                if (!(CanClose && CloseBounds.Contains(e.Location)))
                    base.OnMouseDown(e);
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                if (e.Button == MouseButtons.Left && CanClose && CloseBounds.Contains(e.Location))
                    DockPane.CloseActiveContent();
            }
        }

        /// <summary>Tabs of a pane: along the top for documents (each with a close button), along the
        /// bottom for tool windows; tabs shrink to share the width when they do not fit.</summary>
        private sealed class Strip : DockPaneStripBase
        {
            private int _pressedClose = -1;

            public Strip(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                         ControlStyles.OptimizedDoubleBuffer, true);
            }

            private DockPaneStripSkin Skin => DockPane.DockPanel.Theme.Skin.DockPaneStripSkin;

            private bool IsDocument => Appearance == DockPane.AppearanceStyle.Document;

            private DockPaneStripGradient Gradient => IsDocument ? Skin.DocumentGradient : Skin.ToolWindowGradient;

            protected override int MeasureHeight() => Skin.TextFont.Height + 8;

            protected override void OnRefreshChanges() => Invalidate();

            /// <summary>
            /// EnsureTabVisible only repaints, because this strip never scrolls. DockPanelSuite's
            /// VS themes instead move the first shown document tab so that the given tab comes into
            /// view.
            /// </summary>
            protected override void EnsureTabVisible(IDockContent content) => Invalidate();

            private Rectangle[] TabRectangles()
            {
                int extra = IsDocument ? Height : 0;
                int[] widths = Tabs.Select(t => TextRenderer.MeasureText(t.Content.DockHandler.TabText ?? string.Empty, Skin.TextFont).Width + 12 + extra).ToArray();
                // When the tabs are too wide, each one gets an equal share of the width.
                // DockPanelSuite's VS themes instead keep document tabs at their own width and
                // reach the hidden ones through a window-list button.
                if (widths.Length > 0 && widths.Sum() > Width)
                    widths = widths.Select(w => Width / widths.Length).ToArray();
                var rects = new Rectangle[widths.Length];
                for (int i = 0, x = 0; i < widths.Length; x += widths[i], i++)
                    rects[i] = new Rectangle(x, 0, widths[i], Height);
                return rects;
            }

            private Rectangle CloseBounds(Rectangle tab) =>
                IsDocument ? new Rectangle(tab.Right - Height + 4, 4, Height - 8, Height - 8) : Rectangle.Empty;

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int index = Tabs.IndexOf(tab);
                return index < 0 ? Rectangle.Empty : TabRectangles()[index];
            }

            protected override int HitTest(Point point) => Array.FindIndex(TabRectangles(), r => r.Contains(point));

            public override GraphicsPath GetOutline(int index)
            {
                var path = new GraphicsPath();
                path.AddRectangle(RectangleToScreen(TabRectangles()[index]));
                return path;
            }

            private int CloseHit(Point point)
            {
                int index = HitTest(point);
                return index >= 0 && CloseBounds(TabRectangles()[index]).Contains(point) ? index : -1;
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                _pressedClose = e.Button == MouseButtons.Left ? CloseHit(e.Location) : -1;
                if (_pressedClose < 0)
                    base.OnMouseDown(e);
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                if (_pressedClose < 0)
                    base.OnMouseMove(e);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (_pressedClose >= 0 && CloseHit(e.Location) == _pressedClose)
                    TryCloseTab(_pressedClose);
                _pressedClose = -1;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                Fill(e.Graphics, ClientRectangle, Gradient.DockStripGradient);
                Rectangle[] rects = TabRectangles();
                for (int i = 0; i < rects.Length; i++)
                {
                    IDockContent content = Tabs[i].Content;
                    TabGradient gradient = DockPane.ActiveContent == content ? Gradient.ActiveTabGradient : Gradient.InactiveTabGradient;
                    Rectangle r = rects[i];
                    Fill(e.Graphics, r, gradient);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                    Rectangle close = CloseBounds(r);
                    TextRenderer.DrawText(e.Graphics, content.DockHandler.TabText, Skin.TextFont,
                        new Rectangle(r.X + 6, r.Y, r.Width - 12 - close.Width, r.Height), gradient.TextColor,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
                    if (!close.IsEmpty && content.DockHandler.CloseButton && content.DockHandler.CloseButtonVisible)
                        DrawCross(e.Graphics, Rectangle.Inflate(close, -3, -3), gradient.TextColor);
                }
            }
        }

        /// <summary>The strips along the panel's edges that hold the tabs of auto-hidden contents.</summary>
        private sealed class AutoHideStrip : AutoHideStripBase
        {
            private static readonly DockState[] States =
                { DockState.DockLeftAutoHide, DockState.DockRightAutoHide, DockState.DockTopAutoHide, DockState.DockBottomAutoHide };

            public AutoHideStrip(DockPanel panel) : base(panel)
            {
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                         ControlStyles.OptimizedDoubleBuffer, true);
            }

            private AutoHideStripSkin Skin => DockPanel.Theme.Skin.AutoHideStripSkin;

            protected override int MeasureHeight() => Skin.TextFont.Height + 8;

            protected override void OnRefreshChanges() => Invalidate();

            // The strip covers the whole panel and relies on its Region to let the dock windows show
            // through; where a Region does not clip the window (Mono) it hides them, so it stays at
            // the back, behind the dock windows, which leave the edges with the tabs free.
            protected override void OnLayout(LayoutEventArgs levent)
            {
                base.OnLayout(levent);
                if (Parent != null && Parent.Controls.GetChildIndex(this) != Parent.Controls.Count - 1)
                    Parent.Controls.SetChildIndex(this, Parent.Controls.Count - 1);
            }

            private IEnumerable<(Tab Tab, Rectangle Bounds, bool Vertical)> Layout()
            {
                foreach (DockState state in States)
                {
                    Rectangle strip = GetTabStripRectangle(state);
                    bool vertical = state == DockState.DockLeftAutoHide || state == DockState.DockRightAutoHide;
                    int position = vertical ? strip.Y : strip.X;
                    foreach (Pane pane in GetPanes(state))
                    {
                        foreach (Tab tab in pane.AutoHideTabs)
                        {
                            int length = TextRenderer.MeasureText(tab.Content.DockHandler.TabText ?? string.Empty, Skin.TextFont).Width + 12;
                            yield return (tab, vertical ? new Rectangle(strip.X, position, strip.Width, length)
                                                        : new Rectangle(position, strip.Y, length, strip.Height), vertical);
                            position += length + 2;
                        }
                        position += 8;
                    }
                }
            }

            protected override Rectangle GetTabBounds(Tab tab) =>
                Layout().FirstOrDefault(t => t.Tab.Content == tab.Content).Bounds;

            protected override IDockContent HitTest(Point point) =>
                Layout().FirstOrDefault(t => t.Bounds.Contains(point)).Tab?.Content;

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                Fill(e.Graphics, ClientRectangle, Skin.DockStripGradient);
                foreach (var t in Layout())
                {
                    Fill(e.Graphics, t.Bounds, Skin.TabGradient);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, t.Bounds.X, t.Bounds.Y, t.Bounds.Width - 1, t.Bounds.Height - 1);
                    Rectangle text = t.Bounds;
                    GraphicsState state = e.Graphics.Save();
                    if (t.Vertical)
                    {
                        // Written top to bottom: turn the drawing a quarter round about the tab's corner.
                        e.Graphics.TranslateTransform(text.Right, text.Top);
                        e.Graphics.RotateTransform(90);
                        text = new Rectangle(0, 0, text.Height, text.Width);
                    }
                    using (var brush = new SolidBrush(Skin.TabGradient.TextColor))
                    using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                        e.Graphics.DrawString(t.Tab.Content.DockHandler.TabText, Skin.TextFont, brush, text, format);
                    e.Graphics.Restore(state);
                }
            }
        }

        /// <summary>Shows where a dragged content would land as a translucent rectangle.</summary>
        private sealed class Outline : DockOutlineBase
        {
            private readonly DragForm _form = new DragForm { BackgroundColor = SystemColors.Highlight, Opacity = 0.5 };

            private static int Portion(double portion, int total) =>
                portion > 1 ? Math.Min((int)portion, total) : (int)(total * portion);

            private Rectangle Target()
            {
                if (DockTo is DockPane pane)
                {
                    Rectangle r = pane.RectangleToScreen(pane.ClientRectangle);
                    switch (Dock)
                    {
                        case DockStyle.Left: return new Rectangle(r.X, r.Y, r.Width / 2, r.Height);
                        case DockStyle.Right: return new Rectangle(r.X + r.Width / 2, r.Y, r.Width - r.Width / 2, r.Height);
                        case DockStyle.Top: return new Rectangle(r.X, r.Y, r.Width, r.Height / 2);
                        case DockStyle.Bottom: return new Rectangle(r.X, r.Y + r.Height / 2, r.Width, r.Height - r.Height / 2);
                        default: return r;
                    }
                }
                if (DockTo is DockPanel panel)
                {
                    Rectangle r = panel.RectangleToScreen(FlagFullEdge ? panel.DockArea : panel.DocumentWindowBounds);
                    int w, h;
                    switch (Dock)
                    {
                        case DockStyle.Left: return new Rectangle(r.X, r.Y, Portion(panel.DockLeftPortion, r.Width), r.Height);
                        case DockStyle.Right: w = Portion(panel.DockRightPortion, r.Width); return new Rectangle(r.Right - w, r.Y, w, r.Height);
                        case DockStyle.Top: return new Rectangle(r.X, r.Y, r.Width, Portion(panel.DockTopPortion, r.Height));
                        case DockStyle.Bottom: h = Portion(panel.DockBottomPortion, r.Height); return new Rectangle(r.X, r.Bottom - h, r.Width, h);
                        default: return panel.RectangleToScreen(panel.DocumentWindowBounds);
                    }
                }
                return FloatWindowBounds;
            }

            protected override void OnShow()
            {
                Rectangle target = Target();
                if (target.IsEmpty)
                {
                    _form.Hide();
                    return;
                }
                _form.Bounds = target;
                if (!_form.Visible)
                    _form.Show(false);
            }

            protected override void OnClose() => _form.Close();
        }

        /// <summary>A square with an arrow at an edge of the panel: drop there to dock to that edge.</summary>
        private sealed class PanelIndicator : Control, DockPanel.IPanelIndicator
        {
            public const int Side = 32;
            private readonly DockStyle _style;
            private DockStyle _status;

            public PanelIndicator(DockStyle style)
            {
                _style = style;
                Size = new Size(Side, Side);
                SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            }

            public DockStyle Status
            {
                get => _status;
                set { _status = value; Invalidate(); }
            }

            public DockStyle HitTest(Point pt) =>
                Visible && RectangleToScreen(ClientRectangle).Contains(pt) ? _style : DockStyle.None;

            protected override void OnPaint(PaintEventArgs e) => DrawTarget(e.Graphics, ClientRectangle, _style, Status == _style);

            internal static void DrawTarget(Graphics g, Rectangle r, DockStyle style, bool hot)
            {
                g.FillRectangle(hot ? SystemBrushes.Highlight : SystemBrushes.Control, r);
                g.DrawRectangle(SystemPens.ControlDarkDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                int cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2, a = r.Width / 4;
                Point[] arrow;
                switch (style)
                {
                    case DockStyle.Left: arrow = new[] { new Point(cx - a, cy), new Point(cx + a / 2, cy - a), new Point(cx + a / 2, cy + a) }; break;
                    case DockStyle.Right: arrow = new[] { new Point(cx + a, cy), new Point(cx - a / 2, cy - a), new Point(cx - a / 2, cy + a) }; break;
                    case DockStyle.Top: arrow = new[] { new Point(cx, cy - a), new Point(cx - a, cy + a / 2), new Point(cx + a, cy + a / 2) }; break;
                    case DockStyle.Bottom: arrow = new[] { new Point(cx, cy + a), new Point(cx - a, cy - a / 2), new Point(cx + a, cy - a / 2) }; break;
                    default: arrow = new[] { new Point(cx - a, cy - a), new Point(cx + a, cy - a), new Point(cx + a, cy + a), new Point(cx - a, cy + a) }; break;
                }
                g.FillPolygon(hot ? SystemBrushes.HighlightText : SystemBrushes.ControlDarkDark, arrow);
            }
        }

        /// <summary>A cross of five squares over a pane: drop on one to dock beside the pane or into it.</summary>
        private sealed class PaneIndicator : Control, DockPanel.IPaneIndicator
        {
            private const int Side = PanelIndicator.Side;
            private static readonly DockStyle[,] Cells =
            {
                { DockStyle.None, DockStyle.Left, DockStyle.None },
                { DockStyle.Top, DockStyle.Fill, DockStyle.Bottom },
                { DockStyle.None, DockStyle.Right, DockStyle.None },
            };
            private DockStyle _status;

            public PaneIndicator()
            {
                Size = new Size(3 * Side, 3 * Side);
                SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            }

            public DockStyle Status
            {
                get => _status;
                set { _status = value; Invalidate(); }
            }

            public GraphicsPath DisplayingGraphicsPath
            {
                get
                {
                    var path = new GraphicsPath();
                    path.AddPolygon(new[]
                    {
                        new Point(Side, 0), new Point(2 * Side, 0), new Point(2 * Side, Side), new Point(3 * Side, Side),
                        new Point(3 * Side, 2 * Side), new Point(2 * Side, 2 * Side), new Point(2 * Side, 3 * Side),
                        new Point(Side, 3 * Side), new Point(Side, 2 * Side), new Point(0, 2 * Side), new Point(0, Side), new Point(Side, Side),
                    });
                    return path;
                }
            }

            public DockStyle HitTest(Point pt)
            {
                if (!Visible)
                    return DockStyle.None;
                Point p = PointToClient(pt);
                return p.X < 0 || p.Y < 0 || p.X >= 3 * Side || p.Y >= 3 * Side ? DockStyle.None : Cells[p.X / Side, p.Y / Side];
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                for (int x = 0; x < 3; x++)
                    for (int y = 0; y < 3; y++)
                        if (Cells[x, y] != DockStyle.None)
                            PanelIndicator.DrawTarget(e.Graphics, new Rectangle(x * Side, y * Side, Side, Side), Cells[x, y], Status == Cells[x, y]);
            }
        }
    }
}
