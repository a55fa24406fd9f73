using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PrivoTra.Core;
using PrivoTra.Forms;
using PrivoTra.Properties;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// Provides a control that displays appointments for any time span.
	/// </summary>
	[ComVisible(true)]
	public abstract class BaseCalendar : RootCalendar
	{
		/// <summary>
		/// Created only when the constructor asks for it, so every use checks for null; both bars
		/// are child controls whose bounds are set by resizeScrollbars.
		/// </summary>
		internal readonly VScrollBar vScroll;
		internal readonly HScrollBar hScroll;

		/// <summary>
		/// Index of the selected resource; updateSelection clamps it into the resource range and
		/// the SelectedResource setter rejects out-of-range values.
		/// </summary>
		int selectedResource = 0;
		/// <summary>
		/// Appointment whose content area was last pressed with the left button; DelayDragHandler
		/// opens the in-place editor for it after a slow click, and any drag-over clears it so a
		/// drag never ends in editing.
		/// </summary>
		Appointment canEip;
		/// <summary>
		/// Cursor that was active before setCursor first replaced it; only the first override
		/// saves, and OnMouseMove puts it back and clears it once the pointer is over no
		/// appointment.
		/// </summary>
		Cursor saveCursor;

		/// <summary>
		/// Current mouse operation (delayed drag, move/copy drag or edge resize), chosen in
		/// OnMouseDown or OnDragEnter; null when idle, and the move, up and drag events are
		/// forwarded to it.
		/// </summary>
		internal MouseHandler mouseHandler;

		Control editControl;
		Appointment editAppointment;
		/// <summary>
		/// True while the editor shows an appointment just inserted by AddNew, so cancelling,
		/// leaving the text empty or an invalid position removes that appointment again.
		/// </summary>
		bool addingNew;
		/// <summary>
		/// Selects which edge of the time selection keyboard growth moves: true moves the end,
		/// false the beginning; growBy and growTo flip it when the selection would invert.
		/// </summary>
		bool growEnd = true;

		private const int imageMargin = 2;

		/// <summary>
		/// Appointments whose text did not fit when last painted; in ToolTipMode.Text these get a
		/// tooltip even without their own ToolTip text.
		/// </summary>
		internal SetOf<Appointment> noFittedAps = new SetOf<Appointment>();
		private TipBox tipBox = new TipBox();

		/// <summary>
		/// Initial working hours; they match the DefaultValue attributes on WorkHourBegin and
		/// WorkHourEnd, so the designer treats them as unchanged.
		/// </summary>
		private static TimeSpan defaultHourBegin = TimeSpan.FromHours(8.0);
		private static TimeSpan defaultHourEnd = TimeSpan.FromHours(16.0);

		#region Initialization, Allocation, Scrollbars
		/// <summary>
		/// Enables double-buffered, fully user-painted drawing with no separate background erase,
		/// so painting must cover the whole client area; only the requested scroll bars are created
		/// and their Scroll events wired to the overridable handlers.
		/// </summary>
		internal BaseCalendar(RootCalendar root, bool isHScroll, bool isVScroll) : base(root)
		{
			this.SetStyle(ControlStyles.Opaque, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.Selectable, true);
			this.SetStyle(ControlStyles.UserMouse, true);

			if (isVScroll)
			{
				vScroll = new VScrollBar();
				vScroll.Scroll += new ScrollEventHandler(vScroll_Scroll);
				Controls.Add(vScroll);
			}

			if (isHScroll)
			{
				hScroll = new HScrollBar();
				hScroll.Scroll += new ScrollEventHandler(hScroll_Scroll);
				Controls.Add(hScroll);
			} // if
		} // BaseCalendar(RootCalendar root, bool isHScroll, bool is VScroll)


		/// <summary>
		/// Derived views set scroll ranges here; it runs after layout changes, on creation, and
		/// whenever the hour resolution or WorkHourBegin changes.
		/// </summary>
		internal abstract void initScrollBars();

		protected abstract void OnHorizontalScroll(ScrollEventArgs args);

		/// <summary>
		/// Empty by default; OnMouseWheel calls it directly after changing Value, so a derived
		/// override reacts to both bar and wheel scrolling.
		/// </summary>
		internal virtual void vScroll_Scroll(object sender, ScrollEventArgs args)
		{
		} // vScroll_Scroll(object sender, ScrollEventArgs args)

		private void hScroll_Scroll(object sender, ScrollEventArgs args)
		{
			OnHorizontalScroll(args);
		} // hScroll_Scroll(object sender, ScrollEventArgs args)

		/// <summary>
		/// Lets a derived view reserve x1 pixels on the left and x2 on the right that the
		/// horizontal bar must not cover; the default reserves nothing.
		/// </summary>
		internal virtual void getHScrollMargin(out int x1, out int x2)
		{
			x1 = x2 = 0;
		} // getHScrollMargin(out int x1, out int x2)

		/// <summary>
		/// Places the horizontal bar along the bottom between the reserved margins and the vertical
		/// bar along the right edge, above the horizontal one. Example: width 500, height 300, both
		/// bars 17 pixels, no margins: hScroll gets (0, 283, 483, 17) and vScroll gets (483, 0, 17,
		/// 283).
		/// </summary>
		internal void resizeScrollbars(bool withInit)
		{
			// Layout is skipped while hidden; OnVisibleChanged repeats it with initialisation once
			// the control is shown.
			if (!Visible) return;

			// These sizes are already zero when the ScrollBars setting hides a bar or while
			// printing, so a hidden bar reserves no space.
			int vScrollWidth  = (vScroll == null || IsPrinting) ? 0 : VerticalScrollBarWidth;
			int hScrollHeight = (hScroll == null || IsPrinting) ? 0 : HorizontalScrollBarHeight;
			int x1, x2;
			getHScrollMargin(out x1, out x2);
			int n = InternalWidth - vScrollWidth - x1 - x2;
			// The n > 0 check keeps a control narrower than its margins plus the vertical bar from
			// getting a bar of zero or negative width.
			if (hScrollHeight > 0 && n > 0)
				hScroll.SetBounds(
					x1,
					InternalHeight - hScrollHeight,
					n,
					hScrollHeight);

			if (vScrollWidth > 0)
				vScroll.SetBounds(
					InternalWidth  - vScrollWidth,
					0,
					vScrollWidth,
					InternalHeight - hScrollHeight);

			// Resizing alone passes false; callers that also changed content or settings pass true
			// so derived views recompute ranges for the new size.
			if (withInit) initScrollBars();
		} // resizeScrollbars()

		/// <summary>
		/// Fills the square where both bars meet; no child control covers it and the opaque style
		/// leaves it unerased, so without this it would show stale pixels.
		/// </summary>
		internal void paintScrollbarSpace(Graphics g)
		{
			if (ScrollBars == ScrollBars.Both)
				using (Brush brush = new SolidBrush(BackColor))
					g.FillRectangle(
						brush,
						InternalWidth - SystemInformation.VerticalScrollBarWidth,
						InternalHeight - SystemInformation.HorizontalScrollBarHeight,
						SystemInformation.VerticalScrollBarWidth,
						SystemInformation.HorizontalScrollBarHeight);
		} // paintScrollbarSpace(Graphics g)

		/// <summary>
		/// Scrolls the vertical bar by wheel notches, clamped to the reachable range, and notifies
		/// the view as if the bar had been dragged.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);

			if (vScroll != null)
			{
				// One wheel notch reports a Delta of 120, positive when rolled away from the user.
				// With 3 lines per notch one notch away gives n = -3, moving Value up by three
				// SmallChange steps; integer division drops partial notches, e.g. Delta 20 gives
				// 0.
				int n = -e.Delta * SystemInformation.MouseWheelScrollLines / 120;
				int value = vScroll.Value + n * vScroll.SmallChange;

				value = Math.Max(value, vScroll.Minimum);
				// Upper bound of the reachable Value. Example: Maximum 100, LargeChange 10,
				// SmallChange 1 allows at most 91.
				value = Math.Min(value, vScroll.Maximum - vScroll.LargeChange + vScroll.SmallChange);

				vScroll.Value = value;
				// Setting Value from code raises no Scroll event, so the handler is called here to
				// keep the view in sync.
				vScroll_Scroll(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, value));
			} // if (vScroll != null)
		} // OnMouseWheel(MouseEventArgs e)


		ScrollBars scrollBars = ScrollBars.Both;
		[
		DefaultValue(ScrollBars.Both),
		Description("Which scroll bars should appear calendar control."),
		Category("Appearance"),
		]
		public ScrollBars ScrollBars
		{
			get
			{
				// Reports None during printing so print layout ignores the bars, while the stored
				// setting stays in force for the screen afterwards.
				return IsPrinting ? ScrollBars.None : scrollBars;
			} // get
			set
			{
				// Only bars created in the constructor are affected; asking for a bar that was
				// never created changes nothing visible.
				if (scrollBars == value) return;
				scrollBars = value;
				switch (ScrollBars)
				{
					case ScrollBars.Both:
						if (vScroll != null) vScroll.Visible = true;
						if (hScroll != null) hScroll.Visible = true;
						break;
					case ScrollBars.Horizontal:
						if (vScroll != null) vScroll.Visible = false;
						if (hScroll != null) hScroll.Visible = true;
						break;
					case ScrollBars.Vertical:
						if (vScroll != null) vScroll.Visible = true;
						if (hScroll != null) hScroll.Visible = false;
						break;
					case ScrollBars.None:
						if (vScroll != null) vScroll.Visible = false;
						if (hScroll != null) hScroll.Visible = false;
						break;
				} // switch
				Invalidate();
				// Each bar's length depends on whether the other is shown, so both are
				// repositioned and the ranges recomputed.
				resizeScrollbars(true);
			} // set
		} // property ScrollBars

		internal int VerticalScrollBarWidth
		{
			get
			{
				// Reads the stored field rather than the ScrollBars property, but the IsPrinting
				// test gives the same zero during printing.
				return (!IsPrinting &&
					(scrollBars == ScrollBars.Both || scrollBars == ScrollBars.Vertical)) ?
					SystemInformation.VerticalScrollBarWidth : 0;
			} // get
		} // VerticalScrollBarWidth

		internal int HorizontalScrollBarHeight
		{
			get
			{
				return (!IsPrinting &&
					(scrollBars == ScrollBars.Both || scrollBars == ScrollBars.Horizontal)) ?
					SystemInformation.HorizontalScrollBarHeight : 0;
			} // get
		} // HorizontalScrollBarHeight
		#endregion

		#region Layout and appearance
		/// <summary>
		/// After a size change the bars are repositioned without re-initialisation, and any open
		/// editor is closed because its bounds came from the old layout.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (IsHandleCreated)
			{
				resizeScrollbars(false);
				// First tries to commit the edit; if that is refused, the edit is cancelled, so no
				// editor survives a resize.
				if (!CloseEditor(false)) CloseEditor(true);
				Resync(true);
			}
		} // OnResize(EventArg e)

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// resizeScrollbars does nothing while hidden, so showing the control redoes the bounds
			// and ranges it skipped.
			if (Visible)
			{
				OnMinMaxChange();
				resizeScrollbars(true);
				Resync(true);
			}
		} // OnVisibleChanged(EventArgs e)

		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			// Focus cannot leave the control while the editor refuses to close; once it closes,
			// normal validation runs.
			if (!CloseEditor(false)) e.Cancel = true;
			else base.OnValidating(e);
		} // OnValidating(System.ComponentModel.CancelEventArgs e)


		internal override void InvalidateControl()
		{
			Invalidate();
		} // InvalidateControl()

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			resizeScrollbars(true);
		} // OnCreateControl()

		internal override bool AllowNoResources
		{
			get
			{
				// Base calendars always expect at least one resource entry; ResCount and
				// isValidResource handle the empty list separately.
				return false;
			} // get
		} // AllowNoResources
		#endregion

		#region Paint Appointments
		/// <summary>
		/// Advances image placement for PaintImageText: shrinks rt to leave room for the image at
		/// pt, then moves nextPt to the next slot, wrapping to a new column or row when the current
		/// one is full. Images are laid out in cells of size max with 2-pixel gaps.
		/// </summary>
		private delegate void NextPtHandler(ref Rectangle rt, Size max, Point pt, ref Point nextPt);

		/// <summary>
		/// Indexed by (int)ImageTextAlign, so the order Top, Left, Right, Bottom must match that
		/// enum's numeric values.
		/// </summary>
		static readonly NextPtHandler[] nextPtActions = new NextPtHandler[]
		{
			new NextPtHandler(nextPtTop),
			new NextPtHandler(nextPtLeft),
			new NextPtHandler(nextPtRight),
			new NextPtHandler(nextPtBottom)
		};

		public abstract bool DrawAppointment(Graphics graphics, Appointment ap, DrawAppointmentPart part);

		public abstract Rectangle GetAppointmentTextRectangle(Appointment ap);

		public abstract IEnumerable<Rectangle> GetAppointmentRectangles(Appointment ap, bool onlyTextRegion);

		/// <summary>
		/// Returns the full rectangles, not only the text regions; hit testing and shadow painting
		/// use this form.
		/// </summary>
		public IEnumerable<Rectangle> GetAppointmentRectangles(Appointment ap)
		{
			return GetAppointmentRectangles(ap, false);
		} // GetAppointmentRectangles(Appointment ap)

		public bool DrawAppointment(Graphics graphics, Appointment ap)
		{
			return DrawAppointment(graphics, ap, DrawAppointmentPart.All);
		} // DrawAppointment

		/// <summary>
		/// An out-of-range image index draws nothing. Printing draws the Image through
		/// Graphics.DrawImage, while the screen uses ImageList.Draw.
		/// </summary>
		internal void PaintImage(Graphics g, Point pt, ImageInfo info)
		{
			if (0 <= info.Index && info.Index < info.ImageList.Images.Count)
			{
				if (IsPrinting)
				{
					Image image = info.ImageList.Images[info.Index];
					g.DrawImage(image, pt);
				}
				else info.ImageList.Draw(g, pt, info.Index);
			}
		} // PaintImage

		/// <summary>
		/// Draws the images in one row at the left or right edge of textRt, each vertically
		/// centred, then draws single-line text with an ellipsis in what remains. Returns false
		/// when no width is left, or, if checkTooltip is set, when the text was truncated;
		/// InvokePaintAppointment records such appointments in noFittedAps for tooltips.
		/// </summary>
		internal bool PaintImageText(
			Graphics graphics, Rectangle textRt,
			IEnumerable<ImageInfo> images, ImageHAlign align,
			string text, ContentAlignment textAlign, Font font, Brush textBrush,
			bool checkTooltip)
		{
			if (images != null)
			{ // paint the images
				foreach (ImageInfo info in images)
				{
					int width = info.ImageList.ImageSize.Width;
					// Vertically centres the image. Example: text height 20, image height 16 gives
					// top = textRt.Top + 2.
					int top = textRt.Top + (textRt.Height - info.ImageList.ImageSize.Height) / 2;
					// Stops adding images once fewer than 40 pixels would remain. Example: width
					// 100 and 16-pixel images: after three images 52 pixels remain, and a fourth
					// would leave 36, so only three are drawn.
					if (textRt.Width - width < 40) break;
					int left;
					switch (align)
					{
						case ImageHAlign.Left:
							left = textRt.Left;
							textRt.X += width;
							textRt.Width -= width;
							break;
						case ImageHAlign.Right:
							// The width shrinks first so that Right becomes the new image's left
							// edge; later images stack leftwards.
							textRt.Width -= width;
							left = textRt.Right;
							break;
						default:
							// Only Left and Right are handled; any other alignment is rejected.
							throw new InvalidOperationException();

					} // switch (align)
					PaintImage(graphics, new Point(left, top), info);
				} // foreach
			} // if
			if (textRt.Width <= 0) return false;

			if (!String.IsNullOrEmpty(text))
			{ // paint the text
				// NoWrap with ellipsis trimming keeps the text on one line; measuring with the
				// same format reports how many characters fit, and fewer than the full length
				// means the text was cut.
				using (StringFormat sf = new StringFormat(StringFormatFlags.DisplayFormatControl | StringFormatFlags.NoWrap))
				{
					CalendarTools.SetAlignment(sf, textAlign);
					sf.Trimming = StringTrimming.EllipsisCharacter;
					if (font == null) font = Font;
					graphics.DrawString(text, font, textBrush, textRt, sf);

					if (checkTooltip)
					{
						int charactersFitted, lines;
						graphics.MeasureString(text, font, textRt.Size, sf, out charactersFitted, out lines);
						if (charactersFitted < text.Length) return false;
					} // if
				} // using (stringFormat sf)
			} // if
			return true;
		} // PaintImageText(...)

		/// <summary>
		/// Lays images in columns down the left edge. The text area is narrowed only when the image
		/// lies inside it, that is, for the first image of each column. Example with 16x16 images:
		/// rt.X 0 becomes 18 after the first image; the next images at x 0 leave it alone; a new
		/// column at x 18 narrows it to 36.
		/// </summary>
		static void nextPtLeft(ref Rectangle rt, Size max, Point pt, ref Point nextPt)
		{
			if (pt.X >= rt.Left)
			{
				rt.X += max.Width + 2;
				rt.Width -= max.Width + 2;
			}
			nextPt.Y += max.Height + 2;
			if (nextPt.Y + max.Height > rt.Bottom) nextPt = new Point(nextPt.X + max.Width + 2, rt.Top);
		}

		/// <summary>
		/// Mirror of nextPtLeft for columns along the right edge: the first image of a column
		/// starts at or left of rt.Right, so rt.Width shrinks by one column and the following
		/// images in that column lie right of the new edge.
		/// </summary>
		static void nextPtRight(ref Rectangle rt, Size max, Point pt, ref Point nextPt)
		{
			if (pt.X <= rt.Right)
			{
				rt.Width -= max.Width + 2;
			}
			nextPt.Y += max.Height + 2;
			if (nextPt.Y + max.Height > rt.Bottom) nextPt = new Point(nextPt.X - max.Width - 2, rt.Top);
		}

		/// <summary>
		/// Lays images in rows along the top edge; the first image of a row pushes rt down by one
		/// row, and when the next slot would pass rt.Right a new row starts at rt.Left below.
		/// </summary>
		static void nextPtTop(ref Rectangle rt, Size max, Point pt, ref Point nextPt)
		{
			if (pt.Y >= rt.Top)
			{
				rt.Y += max.Height + 2;
				rt.Height -= max.Height + 2;
			}
			nextPt.X += max.Width + 2;
			if (nextPt.X + max.Width > rt.Right) nextPt = new Point(rt.Left, nextPt.Y + max.Height + 2);
		}

		/// <summary>
		/// Lays images in rows along the bottom edge, growing upwards: the first image of a row
		/// shortens rt by one row, and a full row continues one row higher.
		/// </summary>
		static void nextPtBottom(ref Rectangle rt, Size max, Point pt, ref Point nextPt)
		{
			if (pt.Y <= rt.Bottom)
			{
				rt.Height -= max.Height + 2;
			}
			nextPt.X += max.Width + 2;
			if (nextPt.X + max.Width > rt.Right) nextPt = new Point(rt.Left, nextPt.Y - max.Height - 2);
		}

		/// <summary>
		/// Multi-line form: each image gets a cell as large as the largest image, placement starts
		/// at the corner set by align and advances through nextPtActions, and the text wraps in the
		/// remaining rectangle. Returns false as the other overload does.
		/// </summary>
		internal bool PaintImageText(
			Graphics graphics, Rectangle rt,
			IEnumerable<ImageInfo> images, ImageTextAlign align,
			string text, ContentAlignment textAlign, Font font, Brush textBrush,
			bool checkTooltip)
		{
			if (images != null)
			{
				// images is enumerated twice, once to find the cell size and once to paint, so it
				// must be re-enumerable.
				Size max = System.Drawing.Size.Empty;
				Point pt;

				foreach (ImageInfo info in images)
				{
					max.Width = Math.Max(max.Width, info.ImageList.ImageSize.Width);
					max.Height = Math.Max(max.Height, info.ImageList.ImageSize.Height);
				}
				pt = new Point(rt.Left, rt.Top);
				switch (align)
				{
					// Left and Top start at the top-left corner; Right starts one cell in from the
					// right edge, Bottom one cell up from the bottom.
					case ImageTextAlign.Right: pt.X = rt.Right - max.Width; break;
					case ImageTextAlign.Bottom: pt.Y = rt.Bottom - max.Height; break;
				}

				foreach (ImageInfo info in images)
				{
					Point ptNext = pt;
					Rectangle saveRt = rt;

					nextPtActions[(int)align].Invoke(ref rt, max, pt, ref ptNext);

					// An image that would leave the text less than 10 pixels in either direction
					// is not drawn, the area is restored to its state before that image, and
					// placement stops.
					if (rt.Width < 10 || rt.Height < 10)
					{
						rt = saveRt;
						break;
					}

					PaintImage(graphics, pt, info);
					pt = ptNext;
				}
			}
			if (rt.Width <= 0) return false;

			if (!String.IsNullOrEmpty(text))
			{
				if (font == null) font = Font;
				// Unlike the one-line overload there is no NoWrap and no ellipsis, so text wraps
				// and a cut is detected only by MeasureString.
				using (StringFormat sf = new StringFormat(StringFormatFlags.DisplayFormatControl))
				{
					CalendarTools.SetAlignment(sf, textAlign);
					graphics.DrawString(text, font, textBrush, rt, sf);

					if (checkTooltip)
					{
						int charactersFitted, lines;
						graphics.MeasureString(text, font, rt.Size, sf, out charactersFitted, out lines);
						if (charactersFitted < text.Length) return false;
					} // if
				} // using (stringFormat sf)
			} // if
			return true;
		} // PaintImageText(...)
		#endregion

		#region Mouse support: hit, cursor appearance
		/// <summary>
		/// Gets a hit-test of the specified point.
		/// </summary>
		/// <param name="pt">Point relative to the calendar.</param>
		/// <returns>Returns resource index or -1 if no resource was hit.</returns>
		public abstract int HitResourceTest(Point pt);

		/// <summary>
		/// Gets a hit-test of the specified point.
		/// </summary>
		/// <param name="pt">Point relative to the calendar.</param>
		/// <returns>Returns time associated with point or DateTime.MinValue if no.</returns>
		public abstract DateTime HitDateTimeTest(Point pt);

		/// <summary>
		/// Gets the appointment located at the specified point.
		/// </summary>
		/// <param name="pt">Point relative to the calendar.</param>
		/// <returns>Returns the hit appointment or null if no appointment was hit.</returns>
		public virtual Appointment HitAppointmentTest(Point pt)
		{
			// Returns the first occurrence, in AppointmentOccurrences order, that has any
			// rectangle containing pt.
			foreach (Appointment ap in AppointmentOccurrences)
				foreach (Rectangle rt in GetAppointmentRectangles(ap))
					if (rt.Contains(pt)) return ap;
			return null;
		} // HitAppointmentTest(Point pt)

		/// <summary>
		/// Receives a value from appointment region
		/// </summary>
		internal enum AppRegion { None, Content, Marker, BeginMargin, EndMargin }


		/// <summary>
		/// Checks whether the point in the region contains the appointment ap
		/// </summary>
		/// <param name="ap">Tested appointment.</param>
		/// <param name="pt">Point relative to the calendar.</param>
		/// <returns>Returns descriptive value</returns>
		internal abstract AppRegion HitAppointmentRegion(Appointment ap, Point pt);

		internal abstract bool mouseClick(MouseEventArgs e, bool grow);

		internal abstract Cursor getCursorAppearance(Point pt, Appointment ap);

		internal abstract void invokeClick(MouseEventArgs e);

		internal abstract void checkSelected();

		/// <summary>
		/// A derived view may adjust the drag point and veto the position by returning false; the
		/// default keeps the point and accepts it.
		/// </summary>
		internal virtual bool recalcPointOnDrag(ref Point pt)
		{
			return true;
		} // recalcPointOnDrag(ref Point pt)

		/// <summary>
		/// A derived view may decide from where pt falls whether a dropped appointment becomes
		/// all-day; the default keeps the current flag.
		/// </summary>
		internal virtual bool recalcAllDayOnDrag(Point pt, Appointment ap)
		{
			return ap.AllDayEvent;
		} // recalcAllDayOnDrag(Point pt, Appointment ap)

		/// <summary>
		/// Checks whether the appointment may be placed at its current position.
		/// </summary>
		/// <param name="ap">Tested appointment.</param>
		/// <returns>True, if the position is valid.</returns>
		public bool CheckValidDrop(Appointment ap)
		{
			// Index 0 passes when there are no resources at all; a resource marked ForceEmpty
			// refuses every drop.
			if (!isValidResource(ap.ResourceIndex, true)) return false;
			if (Resources.Count != 0 && Resources[ap.ResourceIndex].ForceEmpty) return false;

			// Unless overlaps are allowed, every linked appointment is checked against the periods
			// GeneratePeriods yields for it; with no resources each period counts, otherwise only
			// periods on the same resource index.
			if (!IsBehavior(BehaviorOptions.AllowOverlaps))
			{
				foreach (Appointment linked in ap.Linked)
					foreach (Period period in GeneratePeriods(linked))
						if ((Resources.Count == 0 || linked.ResourceIndex == period.ResourceIndex) &&
							intersected(period.Start, period.End, linked))
							return false;
			} // if
			return true;
		} // CheckValidDrop(Appointment ap)
		#endregion

		#region Selection
		private Color workHourColor = Color.LemonChiffon;
		[
		Category("Colors"),
		Description("Background color for workdays (Monday to Friday, 8:00...16:00)"),
		DefaultValue(typeof(Color), "LemonChiffon")
		]
		public Color WorkHourColor
		{
			get
			{
				return workHourColor;
			} // get
			set
			{
				if (workHourColor == value) return;
				// If the second colour is still the darkened form of the old first colour it
				// follows the new one; a second colour set explicitly to something else is left as
				// it is.
				if (CalendarTools.Dark(workHourColor) == workHourColorSecond)
					workHourColorSecond = CalendarTools.Dark(value);
				workHourColor = value;
				Invalidate();
			} // set
		} // WorkHourColor

		private Color workHourColorSecond = Color.FromArgb(0xff, 0xff, 0x80);
		[
		Category("Colors"),
		Description("Background color for workdays (Monday to Friday, 8:00...16:00)"),
		DefaultValue(typeof(Color), "255, 255, 128")
		]
		public Color WorkHourColorSecond
		{
			get
			{
				return workHourColorSecond;
			} // get
			set
			{
				if (workHourColorSecond == value) return;
				workHourColorSecond = value;
				Invalidate();
			} // set
		} // WorkHourColorSecond

		private Color freeHourColor = Color.Khaki;
		[
		Category("Colors"),
		Description("Background color for free hours, outside workdays."),
		DefaultValue(typeof(Color), "Khaki")
		]
		public Color FreeHourColor
		{
			get
			{
				return freeHourColor;
			} // get
			set
			{
				if (freeHourColor == value) return;
				freeHourColor = value;
				Invalidate();
			} // set
		} // FreeHourColor

		private Color lineColor = Color.Gold;
		[
		Category("Colors"),
		Description("Color of day grid, lines separating the hours etc."),
		DefaultValue(typeof(Color), "Gold")
		]
		public virtual Color LineColor
		{
			get
			{
				return lineColor;
			} // get
			set
			{
				if (lineColor == value) return;
				lineColor = value;
				Invalidate();
			} // set
		} // LineColor

		private Color selectedColor = SystemColors.Highlight;
		[
		Category("Colors"),
		Description("Selected hours color"),
		DefaultValue(typeof(Color), "Highlight")
		]
		public Color SelectedColor
		{
			get
			{
				return selectedColor;
			} // get
			set
			{
				if (selectedColor == value) return;
				selectedColor = value;
				Invalidate();
			} // set
		} // SelectedColor

		private Color selectedAppointmentColor = SystemColors.HighlightText;
		[
		Category("Colors"),
		Description("Selected appointments color."),
		DefaultValue(typeof(Color), "HighlightText")
		]
		public Color SelectedAppointmentColor
		{
			get
			{
				return selectedAppointmentColor;
			} // get
			set
			{
				if (selectedAppointmentColor == value) return;
				selectedAppointmentColor = value;
				Invalidate();
			} // set
		} // SelectedAppointmentColor

		private Color todayMarkerColor = Color.DarkOrange;
		[
		Category("Colors"),
		Description("The today and current time marker color."),
		DefaultValue(typeof(Color), "DarkOrange")
		]
		public Color TodayMarkerColor
		{
			get
			{
				return todayMarkerColor;
			} // get
			set
			{
				if (todayMarkerColor == value) return;
				todayMarkerColor = value;
				Invalidate();
			} // set
		} // TodayMarkerColor

		[
		Category("Layout"),
		Description("Gets or sets the coordinates of the upper-left corner of the control relative to the upper-left corner of its container.")
		]
		public new Point Location { get { return base.Location; } set { base.Location = value; } }
		/// <summary>
		/// Designer serialization of these re-declared base properties is decided by
		/// shouldSerialize; Visible is written only when it is also false.
		/// </summary>
		public bool ShouldSerializeLocation() { return shouldSerialize(); } // ShouldSerializeLocation()

		[
		Category("Design"),
		Description("Gets or sets the name of the control.")
		]
		new public string Name { get { return base.Name; } set { base.Name = value; } }
		public bool ShouldSerializeName() { return shouldSerialize(); } // ShouldSerializeName()

		[
		Category("Layout"),
		Description("Gets or sets the height and width of the control.")
		]
		public new Size Size { get { return base.Size; } set { base.Size = value; } }
		public bool ShouldSerializeSize() { return shouldSerialize(); } // ShouldSerializeSize()

		[
		Category("Behavior"),
		Description("Gets or sets the tab order of the control within its container.")
		]
		public new int TabIndex { get { return base.TabIndex; } set { base.TabIndex = value; } }
		public bool ShouldSerializeTabIndex() { return shouldSerialize(); } // ShouldSerializeTabIndex()

		[
		Category("Behavior"),
		Description("Gets or sets a value that indicates whether a server control is rendered as UI on the page.")
		]
		public new bool Visible { get { return base.Visible; } set { base.Visible = value; } }
		public bool ShouldSerializeVisible() { return shouldSerialize() && !Visible; } // ShouldSerializeVisible()

		HoursResolutions hoursResolution = HoursResolutions.Half;
		[
		DefaultValue(HoursResolutions.Half),
		Category("Appearance"),
		Description("Sets the hour resolution, that is the resolution the hours are displayed with.")
		]
		public virtual HoursResolutions HoursResolution
		{
			get
			{
				return hoursResolution;
			} // get
			set
			{
				if (value == hoursResolution) return;
				// allowResolution returns false in this class, so only derived views that accept a
				// resolution make this setter succeed; a refused value throws.
				if (!allowResolution(value))
					throw new ArgumentUnexpectedValueException("value");
				hoursResolution = value;
				OnHoursResolutionChanged(EventArgs.Empty);
				// Scroll ranges depend on the cell size, so they are recomputed before the layout
				// is rebuilt.
				initScrollBars();
				Resync(true);
			} // set
		} // HoursResolution

		[Category("Property Changed"), Description("An event raized after the HoursResolution property change")]
		public event EventHandler HoursResolutionChanged;

		protected virtual void OnHoursResolutionChanged(EventArgs args)
		{
			if (HoursResolutionChanged != null) HoursResolutionChanged(this, args);
		} // OnHoursResolutionChanged(EventArgs args)

		/// <summary>
		/// Also filters the resolution menu built in OnDateTimeClick, so a resolution appears there
		/// only when a derived view accepts it.
		/// </summary>
		internal virtual bool allowResolution(HoursResolutions hr)
		{
			return false;
		} // allowResolution(HoursResolutions hr)

		FreeDays freeDay = FreeDays.Weekend;
		[
		DefaultValue(FreeDays.Weekend),
		Category("Appearance"),
		Description("Determines which days are holidays (do not contain working hours).")
		]
		public FreeDays FreeDay
		{
			get
			{
				return freeDay;
			} // get
			set
			{
				if (freeDay == value) return;
				freeDay = value;
				Invalidate();
			} // set
		} // FreeDay

		bool todayMarkerVisible = true;
		[
		DefaultValue(true),
		Category("Appearance"),
		Description("Determines whether today's and current time marker should be visible.")
		]
		public bool TodayMarkerVisible
		{
			get
			{
				return todayMarkerVisible;
			} // get
			set
			{
				if (todayMarkerVisible == value) return;
				todayMarkerVisible = value;
				Invalidate();
			} // set
		} // TodayMarkerVisible

		TimeSpan workHourBegin = defaultHourBegin;
		[
		Category("Behavior"),
		Description("The first working hour within a day"),
		DefaultValue(typeof(TimeSpan), "8:00")
		]
		public TimeSpan WorkHourBegin
		{
			get
			{
				return workHourBegin;
			} // get
			set
			{
				// Rounds down to a cell boundary. Example with 30-minute cells: 8:40 becomes 8:30,
				// and setting 8:45 after that is ignored as a duplicate.
				value = round(value, false);
				if (workHourBegin == value) return;

				workHourBegin = value;
				initScrollBars();
				Invalidate();
			} // set
		} // WorkHourBegin

		TimeSpan workHourEnd = defaultHourEnd;
		[
		Category("Behavior"),
		Description("The last working hour within a day"),
		DefaultValue(typeof(TimeSpan), "16:00")
		]
		public TimeSpan WorkHourEnd
		{
			get
			{
				return workHourEnd;
			} // get
			set
			{
				value = round(value, false);
				if (workHourEnd == value) return;

				workHourEnd = value;
				Invalidate();
			} // set
		} // WorkHourEnd

		/// <summary>
		/// A click on an appointment raises AppointmentClick, which can show the appointment menu;
		/// a click elsewhere goes to the derived view's invokeClick.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			Appointment ap = HitAppointmentTest(e.Location);
			if (ap != null)
				OnAppointmentClick(new AppointmentClickEventArgs(ap, this, e));
			else invokeClick(e);
		} // OnMouseClick(MouseEventArgs e)

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			Appointment ap = HitAppointmentTest(e.Location);
			if (ap != null)
				OnAppointmentClick(new AppointmentClickEventArgs(ap, this, e));
			else invokeClick(e);
		} // OnMouseDoubleClick(MouseEventArgs e)
		#endregion

		#region New/Edit Appointments
		internal abstract RequestAppointmentsEventArgs CreateRequestAppointmentsArgs();

		/// <summary>
		/// Builds the request for what the view needs, lets a parent calendar adjust it, and raises
		/// RequestAppointments only when the previous request does not already contain it; the new
		/// args are returned either way and become LastRequest only when the event is raised.
		/// </summary>
		internal RequestAppointmentsEventArgs forceAppointments()
		{
			RequestAppointmentsEventArgs args = CreateRequestAppointmentsArgs();
			RootCalendar c = Parent as RootCalendar;
			if (c != null) c.CheckRequestParams(args);
			if (LastRequest != null && LastRequest.Contains(args))
				return args;

			LastRequest = args;
			OnRequestAppointments(args);
			return args;
		} // forceAppointments()


		/// <summary>
		/// With zeroValid, index 0 passes when the resource list is empty. Example: no resources
		/// and index 0 gives true with zeroValid and false without; with 3 resources only 0..2
		/// pass.
		/// </summary>
		internal bool isValidResource(int resourceIdx, bool zeroValid)
		{
			return 
				(zeroValid && Resources.Count == 0 && resourceIdx == 0) ||
				(0 <= resourceIdx && resourceIdx < Resources.Count);
		} // isValidResource(int resourceIdx)

		/// <summary>
		/// The same as Resources.Count, but (at least!) one.
		/// </summary>
		internal int ResCount { get { return Math.Max(Resources.Count, 1); } } // ResCount
		/// <summary>
		/// Same as ResCount but for visible resources: at least one.
		/// </summary>
		internal int ResVisibleCount { get { return Math.Max(Resources.Visible.Count, 1); } } // ResVisibleCount


		FirstDayOfWeek showWeekNumbers = FirstDayOfWeek.Hidden;
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public virtual FirstDayOfWeek ShowWeekNumbers
		{
			get
			{
				return showWeekNumbers;
			} // get
			set
			{
				// In Week and TwoWeeks resolution a request to hide week numbers is silently
				// ignored.
				if (HoursResolution == HoursResolutions.Week ||
					HoursResolution == HoursResolutions.TwoWeeks)
					if (value == FirstDayOfWeek.Hidden) return;
				if (value == showWeekNumbers) return;
				showWeekNumbers = value;
				Resync(true);
				Invalidate();
			} // set
		} // ShowWeekNumbers

		/// <summary>
		/// Hidden and any other unlisted value fall back to the current culture's first day of
		/// week; getFirstDate and the week rounding in round(DateTime) use this day.
		/// </summary>
		internal DayOfWeek getShowWeekNumbers()
		{
			switch (ShowWeekNumbers)
			{
				case FirstDayOfWeek.FirstSunday: return DayOfWeek.Sunday;
				case FirstDayOfWeek.FirstMonday: return DayOfWeek.Monday;
			}
			return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
		} // getShowWeekNumbers()

		internal DateTime getFirstDate(DateTime dt)
		{
			return CalendarTools.GetFirstDate(dt, getShowWeekNumbers());
		} // getFirstDate(DateTime dt)

		internal bool isWeekNumbers
		{
			get
			{
				return (ShowWeekNumbers != FirstDayOfWeek.Hidden);
			} // get
		} // isWeekNumbers


		/// <summary>
		/// Composite format string with one placeholder, assigned as is; Invalidate repaints with
		/// the new value.
		/// </summary>
		string weekFormat = "{0}";
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public virtual string WeekFormat
		{
			get
			{
				return weekFormat;
			} // get
			set
			{
				if (value == weekFormat) return;
				weekFormat = value;
				Invalidate();
			} // set
		} // WeekFormat

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public TimeSpan CellTimeSpan
		{
			get
			{
				return CalendarTools.CalcMinsResolution(HoursResolution);
			} // get
		} // CellTimeSpan

		/// <summary>
		/// Cuts ts to whole seconds, then rounds down to a cell boundary, or up by adding one cell
		/// minus a second before the integer division. Example with 1800-second cells: 8:40 (31200
		/// s) rounds down to 8:30 and up to 9:00; 8:30 exactly stays 8:30 both ways.
		/// </summary>
		internal TimeSpan round(TimeSpan ts, bool up)
		{
			int secondsResolution = (int)CellTimeSpan.TotalSeconds;
			int additional = up ? secondsResolution - 1 : 0;
			return TimeSpan.FromSeconds(((int)ts.TotalSeconds + additional) / secondsResolution * secondsResolution);
		} // round(TimeSpan ts, bool up)

		/// <summary>
		/// Week and TwoWeeks snap to the first day of the week; up then adds a whole period even
		/// when dt was already on that day. Other resolutions round the time of day as the TimeSpan
		/// overload does, so rounding 23:50 up with 30-minute cells gives the next midnight.
		/// </summary>
		internal DateTime round(DateTime dt, bool up)
		{
			switch (HoursResolution)
			{
				case HoursResolutions.Week:
					dt = getFirstDate(dt);
					if (up) dt = dt.AddDays(7.0);
					return dt;
				case HoursResolutions.TwoWeeks:
					dt = getFirstDate(dt);
					if (up) dt = dt.AddDays(14.0);
					return dt;
			} // switch
			int secondsResolution = (int)CellTimeSpan.TotalSeconds;
			int additional = up ? secondsResolution - 1 : 0;
			return dt.Date.AddSeconds(((int)dt.TimeOfDay.TotalSeconds + additional) / secondsResolution * secondsResolution);
		} // round(DateTime dt, bool up)

		/// <summary>
		/// Half-open intervals: ranges that only touch do not intersect. Example: 9:00-10:00 and
		/// 10:00-11:00 give false; 9:00-10:01 and 10:00-11:00 give true.
		/// </summary>
		internal static bool intersected(DateTime afrom, DateTime ato, DateTime bfrom, DateTime bto)
		{
			return afrom < bto && bfrom < ato;
		} // intersected(DateTime afrom, DateTime ato, DateTime bfrom, DateTime bto)

		internal static bool intersected(DateTime aform, DateTime ato, Appointment ap)
		{
			return intersected(aform, ato, ap.dateStart, ap.dateStop);
		} // intersected(DateTime aform, DateTime ato, Appointment ap)

		/// <summary>
		/// Only occurrences of a series are converted: an exception for date's day is created,
		/// marked deleted or given the occurrence's current start, end and resource, and offered to
		/// CreateRecurrenceException handlers. Deletions cannot be cancelled. On success the
		/// exception joins the series and ap is replaced by its appointment, which callers then
		/// change instead. Returns false only when a non-delete change was cancelled.
		/// </summary>
		internal bool CheckReccurenceException(DateTime date, ref Appointment ap, AppointmentChangeReason reason)
		{ // returns 'true' if an exception was created or 'ap' is not an occurrence
			if (ap.RecurrenceState == RecurrenceState.Occurrence)
			{
				ExceptionOfRecurrence exception = ap.Recurrence.CreateException(date.Date);

				if (reason == AppointmentChangeReason.Deleted) exception.Deleted = true;
				else
				{
					exception.Appointment.Start = ap.Start;
					exception.Appointment.End = ap.End;
					exception.Appointment.ResourceIndex = ap.ResourceIndex;
				} // if .. else

				CreateReccurenceExceptionEventArgs args = new CreateReccurenceExceptionEventArgs(ap, exception, reason);
				OnCreateRecurrenceException(args);

				if (reason != AppointmentChangeReason.Deleted && args.Cancel) return false;

				ap.Recurrence.Exceptions.Add(exception);
				ap = exception.Appointment;

				// The change event is raised only when the exception carries an appointment.
				if (ap != null)
					OnAppointmentChanged(new AppointmentEventArgs(exception.Appointment, AppointmentChangeReason.CreateException, ProposalDbAction.AddNew));
			} // if (ap.RecurrenceState ...
			return true;
		} // CheckReccurenceException(DateTime date, ref Appointment ap, AppointmentChangeReason reason)

		DateTime selectedDateBegin = DateTime.MinValue;
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public DateTime SelectedDateBegin
		{
			get
			{
				return selectedDateBegin;
			} // get
			set
			{
				if (selectedDateBegin == value) return;
				selectedDateBegin = value;
				// Each date setter raises SelectionChanged on its own, so setting both ends raises
				// it twice; updateSelection changes all three values at once.
				OnSelectionChanged(AppointmentEventArgs.SelectionCalendarChange);
				Invalidate();
			} // set
		} // SelectedDateBegin

		DateTime selectedDateEnd = DateTime.MinValue;
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public DateTime SelectedDateEnd
		{
			get
			{
				return selectedDateEnd;
			} // get
			set
			{
				if (selectedDateEnd == value) return;
				selectedDateEnd = value;
				OnSelectionChanged(AppointmentEventArgs.SelectionCalendarChange);
				Invalidate();
			} // set
		} // SelectedDateEnd

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public int SelectedResource
		{
			get
			{
				return selectedResource;
			} // get
			set
			{
				if (selectedResource == value) return;
				// With an empty resource list every value other than the current 0 throws, because
				// zeroValid is false here.
				if (!isValidResource(value, false))
					throw new ArgumentOutOfRangeException("value");
				selectedResource = value;
				OnSelectionChanged(AppointmentEventArgs.SelectionCalendarChange);
				Invalidate();
			} // set
		} // SelectedResource

		/// <summary>
		/// Sets dates and resource together. The resource is clamped into 0..Count-1, which gives 0
		/// when there are no resources; a range reaching outside MinDate..MaxDate is ignored
		/// entirely, growEnd included. SelectionChanged is raised only with ensureVisible, while
		/// the repaint happens on any change.
		/// </summary>
		internal virtual void updateSelection(DateTime newDateBegin, DateTime newDateEnd, int newResource, bool withGrowEnd, bool ensureVisible)
		{
			if (!(newResource < Resources.Count)) newResource = Resources.Count - 1;
			if (newResource < 0) newResource = 0;

			if (newDateBegin < MinDate || newDateEnd > MaxDate) return;
			if (selectedDateBegin != newDateBegin || selectedDateEnd != newDateEnd || selectedResource != newResource)
			{
				selectedDateBegin = newDateBegin;
				selectedDateEnd = newDateEnd;
				selectedResource = newResource;
				if (ensureVisible) OnSelectionChanged(AppointmentEventArgs.SelectionCalendarChange);
				Invalidate();
			} // if
			// Recorded even when nothing else changed, so keyboard growth keeps its direction
			// across repeated keys.
			growEnd = withGrowEnd;
			if (ensureVisible) EnsureSelectionVisible();
		} // updateSelection(DateTime newDateBegin, DateTime newDateEnd, int newResource, bool ensureVisible)

		/// <summary>
		/// A positive shift moves from the old end, a negative one from the old begin, and the
		/// result is exactly one step wide. Example with 30-minute steps and selection 9:00-10:00:
		/// +30 min gives 10:00-10:30, -30 min gives 8:30-9:00.
		/// </summary>
		private void moveBy(TimeSpan ts, TimeSpan step, int resourceIdx)
		{ // Selection shifts, selection size remains...
			DateTime dtNew = ts > TimeSpan.Zero ? 
				SelectedDateEnd + ts - step :
				SelectedDateBegin + ts;
			updateSelection(dtNew, dtNew + step, resourceIdx, true,  true);
		} // moveBy(TimeSpan ts, TimeSpan step, int resourceIdx)

		private void moveTo(DateTime dt, TimeSpan step, int resourceIdx)
		{ // Selection shifts to dt, selection size remains...
			updateSelection(dt, dt + step, resourceIdx, true, true);
		} // moveTo(DateTime dt, TimeSpan step, int resourceIdx)

		/// <summary>
		/// Moves the growing edge by ts; if that inverts the selection, direction flips and the
		/// range is widened by ts around the old edges. Example: 9:00-9:30 growing the end by -30
		/// min hits begin, so it becomes 8:30-9:30 growing the begin.
		/// </summary>
		private void growBy(TimeSpan ts, int resourceIdx)
		{ // Selection grows or shrinks if negative by ts
			DateTime newBegin = SelectedDateBegin;
			DateTime newEnd = SelectedDateEnd;
			bool newGrowEnd = growEnd;

			if (growEnd) newEnd += ts; else newBegin += ts;
			if (newBegin >= newEnd)
			{
				newGrowEnd = !newGrowEnd;
				if (ts < TimeSpan.Zero) ts = -ts;
				newBegin -= ts;
				newEnd += ts;
			} // if

			updateSelection(newBegin, newEnd, resourceIdx, newGrowEnd, true);
		} // growBy(TimeSpan ts, int resourceIdx)

		/// <summary>
		/// Moves the growing edge to the cell at dt (the end covers that whole cell). If this
		/// inverts the range, direction flips and the range spans from the target cell to the old
		/// begin's cell. Example: 9:00-10:00 growing the end, dt 8:00, 30-minute step gives
		/// 8:00-9:30 growing the begin.
		/// </summary>
		private void growTo(DateTime dt, TimeSpan step, int resourceIdx)
		{ // Selection grows or shrinks if less to dt
			DateTime newBegin = SelectedDateBegin;
			DateTime newEnd = SelectedDateEnd;
			bool newGrowEnd = growEnd;

			if (growEnd) newEnd = dt + step; else newBegin = dt;
			if (newBegin >= newEnd)
			{
				newGrowEnd = !newGrowEnd;
				dt = newEnd;
				newEnd = newBegin + step;
				newBegin = dt - step;
			} // if

			updateSelection(newBegin, newEnd, resourceIdx, newGrowEnd, true);
		} // growTo(DateTime dt, TimeSpan step, int resourceIdx)

		/// <summary>
		/// cursor is the cell width used when the selection moves; growth uses ts alone.
		/// </summary>
		internal void moveCursor(bool grow, TimeSpan ts, TimeSpan cursor, int resourceIdx)
		{ // Selection grows or shrinks if negative < 0 by ts or shifts by ts
			if (grow) growBy(ts, resourceIdx);
			else moveBy(ts, cursor, resourceIdx);
		} // moveCursor(bool grow, TimeSpan ts, TimeSpan cursor, int resourceIdx)

		internal void moveCursor(bool grow, DateTime dt, TimeSpan cursor, int resourceIdx)
		{ // Selection grows or shrinks if negative < 0 to dt or shifts to dt
			if (grow) growTo(dt, cursor, resourceIdx);
			else moveTo(dt, cursor, resourceIdx);
		} // moveCursor(bool grow, DateTime dt, TimeSpan cursor, int resourceIdx)

		public void EnsureVisible(DateTime date)
		{ // Selection remains unchanged
			// MinValue means no date and is ignored; the resource stays the selected one.
			if (date != DateTime.MinValue) EnsureVisible(date, date, SelectedResource);
		} // EnsureVisible(DateTime date)

		public void EnsureVisible(int resourceIdx)
		{ // Selection remains unchanged
			if (SelectedDateBegin != DateTime.MinValue && SelectedDateEnd != DateTime.MinValue)
				EnsureVisible(SelectedDateBegin, SelectedDateEnd, resourceIdx);
		} // EnsureVisible(int resourceIdx)

		public void EnsureSelectionVisible()
		{ // Selection remains unchanged
			if (SelectedDateBegin != DateTime.MinValue && SelectedDateEnd != DateTime.MinValue)
				EnsureVisible(SelectedDateBegin, SelectedDateEnd, SelectedResource);
		} // EnsureSelectionVisible()
		#endregion

		#region Mouse Events: Click, DoubleClick, Down, Move, Up, Drag'n Drop
		// provides mouse handling
		internal abstract class MouseHandler
		{
			/// <summary>
			/// Calendar where the operation started; each callback below does nothing by default,
			/// so a handler overrides only the events it needs.
			/// </summary>
			internal readonly BaseCalendar calendar;

			public MouseHandler(BaseCalendar calendar)
			{
				this.calendar = calendar;
			} // MouseHandler(BaseCalendar calendar)

			public virtual void GiveFeedback(GiveFeedbackEventArgs gfbevent) { }
			public virtual void DragOver(Point pt, DragEventArgs drgevent) { }
			public virtual void DragDrop(DragEventArgs drgevent) { }
			public virtual void DragEnter(BaseCalendar enteredCal) { }
			public virtual void DragLeave() { }
			public virtual void MouseMove(MouseEventArgs e) { }
			public virtual void MouseUp(MouseEventArgs e) { }
		} // internal abstract class MouseHandler

		/// <summary>
		/// Handles all the possibilities of drag-n-drop operation, such as move, copy etc.
		/// </summary>
		private class DragDropHandler : MouseHandler
		{
			/// <summary>
			/// Appointment the user grabbed; Delta is the time between its start and the grabbed
			/// point, so the grabbed point stays under the pointer while moving.
			/// </summary>
			private readonly Appointment Base;
			private readonly TimeSpan Delta;
			/// <summary>
			/// Start of the first dragged appointment before the drag; Move and the recurrence
			/// exception on drop work from it.
			/// </summary>
			private readonly DateTime dateZero;
			private readonly DateTime saveBegin;
			private readonly bool saveAllDay;
			private readonly int saveResource;
			/// <summary>
			/// Position of the grabbed appointment in Changes, so Appointment points at its copy
			/// once Changes holds clones.
			/// </summary>
			private readonly int thisIdx;
			/// <summary>
			/// Index of the first item's master in the source collection, used to put the originals
			/// back at the same place when they return to the source calendar.
			/// </summary>
			private readonly int firstIdx;
			private readonly List<Appointment> Originals;
			/// <summary>
			/// True for appointments that came in as plain data rather than with a handler from
			/// this control; such drags are always copies.
			/// </summary>
			public readonly bool Outer;
			public bool Valid = true;

			private List<Appointment> Changes;
			private BaseCalendar enteredCalendar;

			public DragDropHandler(BaseCalendar calendar, Appointment ap, TimeSpan delta, bool outer)
				: base(calendar)
			{
				Base = ap;

				switch (calendar.DragMode)
				{
					case AppointmentDragMode.AllItems:
						// Which appointments move together depends on DragMode: the whole linked
						// chain, the successors returned by GetRecurrently, or only the grabbed
						// appointment.
						Changes = new List<Appointment>(ap.Linked);
						break;
					case AppointmentDragMode.Children:
					case AppointmentDragMode.ChildrenIncrementOrder:
						Changes = new List<Appointment>(ap.Successors.GetRecurrently(true));
						break;
					default:
						Changes = new List<Appointment>();
						Changes.Add(ap);
						break;
				} // switch
				// Originals and Changes share one list here; Clone replaces Changes with a new
				// list rather than changing it, so Originals keeps the source set.
				Originals = Changes;
				Delta = delta;
				Outer = outer;
				dateZero = Changes[0].Start;

				firstIdx = calendar.Appointments.IndexOf(Changes[0].Master);
				thisIdx = Changes.IndexOf(Base);

				enteredCalendar = calendar;

				saveBegin = ap.Start;
				saveAllDay = ap.AllDayEvent;
				saveResource = ap.ResourceIndex;
			} // DragDropHandler(BaseCalendar calendar, Appointment ap, TimeSpan delta, bool outer)

			public Appointment Appointment
			{
				get { return Changes[thisIdx]; }
			} // Appointment

			/// <summary>
			/// Example: Delta 15 minutes and pointer time 10:15 give a begin of 10:00; GetEnd adds
			/// the current duration, so a one-hour appointment ends at 11:00.
			/// </summary>
			public DateTime GetBegin(DateTime dt)
			{
				return dt - Delta;
			} // GetBegin(DateTime dt)

			public DateTime GetEnd(DateTime dt)
			{
				Appointment ap = Appointment;
				return dt - Delta + (ap.End - ap.Start);
			} // GetEnd(DateTime dt)

			/// <summary>
			/// Switches the drag to copy mode once: when Appointment already differs from Base the
			/// copies exist. The copies join the entered calendar, the originals return to the
			/// source calendar at their saved position and resource, and the copies become the
			/// moving set.
			/// </summary>
			public void Clone()
			{
				if (Base != Appointment) return;

				List<Appointment> NewChanges = new List<Appointment>(Changes.Count);
				foreach (Appointment ap in Changes) NewChanges.Add(ap.Clone());

				enteredCalendar.Appointments.AddRange(NewChanges);
				moveToCalendar(calendar);
				Restore();
				Changes = NewChanges;
			} // Clone()

			/// <summary>
			/// Leaves copy mode: any copies are removed from their collection and the originals
			/// become the moving set again, then they are moved into the entered calendar so a
			/// plain move carries on there.
			/// </summary>
			public void UndoClone()
			{
				if (Base != Appointment)
				{
					foreach (Appointment ap in Changes) ap.coll.Remove(ap);
					Changes = Originals;
				} // if

				moveToCalendar(enteredCalendar);
			} // UndoClone()

			/// <summary>
			/// Nothing happens for an appointment outside any collection or already in cal.
			/// Returning to the source calendar reinserts the set at firstIdx in its old order; any
			/// other calendar gets it appended.
			/// </summary>
			private void moveToCalendar(BaseCalendar cal)
			{
				if (Appointment.coll == null) return;
				if (Appointment.coll.calendar == cal) return;

				foreach (Appointment ap in Changes) ap.coll.Remove(ap);
				int newIdx = calendar == cal ? firstIdx : cal.Appointments.Count;
				foreach (Appointment ap in Changes) cal.Appointments.Insert(newIdx++, ap);

			} // moveToCalendar(BaseCalendar cal)

			public void Restore()
			{
				// The Delta added here is taken off again inside Move when the all-day flag and
				// calendar type are unchanged, so the first appointment lands back on dateZero.
				Move(saveAllDay ? saveBegin : saveBegin + Delta, saveAllDay);
				Move(saveResource);
			} // Restore()

			/// <summary>
			/// Turns the pointer time into new times for the whole set: the grab offset comes off
			/// (only when the all-day flag is unchanged and the appointment sits in a calendar
			/// whose parent has the source's type), then dateZero - saveBegin is added so the
			/// grabbed item, not the first, follows the pointer. Example: chain A 9:00-10:00, B
			/// 10:00-11:00, B grabbed 15 minutes in, pointer 13:15: A becomes 12:00-13:00 and B
			/// 13:00-14:00.
			/// </summary>
			public void Move(DateTime dt, bool allDay)
			{
				// In this mode drags only change rows (resources); times stay as they are.
				if (calendar.DragMode == AppointmentDragMode.OnlyChangeRows) return;

				RootCalendar cal = Appointment.coll == null ? null : Appointment.coll.calendar.ParentCalendar;
				if (saveAllDay == allDay && cal != null && cal.GetType() == calendar.GetType())
					dt -= Delta;
				dt += dateZero - saveBegin;

				// In this mode the moved chain may not start before any predecessor of its first
				// item ends.
				if (calendar.DragMode == AppointmentDragMode.ChildrenIncrementOrder)
				{
					Appointment apMaster = Changes[0];
					foreach (Appointment ap in apMaster.Predecessors)
					{
						if (dt < ap.dateStop) dt = ap.dateStop;
					} // foreach
				} // if

				DateTime prev = DateTime.MinValue;

				foreach (Appointment ap in Changes)
				{
					// prev holds each item's stop from before it moved, so the gap to the next
					// item is kept while the chain shifts.
					if (prev != DateTime.MinValue) dt += (ap.dateStart - prev);
					prev = ap.dateStop;
					TimeSpan ts = ap.End - ap.Start;
					ap.Move(dt, dt + ts, allDay);
					dt += ts;
					// All-day End is the last included day (AddNew and split store the day before
					// the exclusive end), so the next all-day item starts one day later.
					if (allDay) dt = dt.AddDays(1.0);
				}
			} // Move(DateTime dt, bool allDay)

			public void Move(int resourceIndex)
			{
				// Only the grabbed appointment changes resource; the rest of the set keep theirs.
				if (!calendar.IsBehavior(BehaviorOptions.DenyResourceChange))
					Appointment.ResourceIndex = resourceIndex;
			} // Move(int resourceIndex)

			/// <summary>
			/// Returns true only when the state changes, so callers repaint only then; an invalid
			/// position is shown by drawing the whole set as ghosts.
			/// </summary>
			public bool SetValid(bool valid)
			{
				if (Valid == valid) return false;
				Valid = valid;
				foreach (Appointment ap in Changes) ap.isGhost = !Valid;
				return true;
			} // SetValid(bool valid)

			/// <summary>
			/// A valid drag keeps the default drag cursors; an invalid one shows the no-entry
			/// cursor instead.
			/// </summary>
			public override void GiveFeedback(GiveFeedbackEventArgs gfbevent)
			{
				if (!Valid)
				{
					gfbevent.UseDefaultCursors = false;
					calendar.setCursor(Cursors.No);
				} // if
			} // GiveFeedback(GiveFeedbackEventArgs gfbevent)

			/// <summary>
			/// Each pointer move re-evaluates the whole drop: copy or move from the keys, new times
			/// and resource, the per-item resource check, then QueryAppointmentDrag with
			/// CheckValidDrop as the proposed verdict, and finally the ghost state.
			/// </summary>
			public override void DragOver(Point pt, DragEventArgs drgevent)
			{ // Called whenever the mouse cursor is moved over the calendar control
				Point recalcPt = pt;

				// False, if the appointment is invalid, that is can't be dragged to this position
				bool valid = enteredCalendar.recalcPointOnDrag(ref recalcPt);
				// Any real drag cancels the pending in-place edit that DelayDragHandler would
				// otherwise start.
				calendar.canEip = null;

				// Bit 8 of KeyState is the Ctrl key, which Mono leaves 0, so ModifierKeys is read too.
				// Ctrl, or data that came from outside this calendar, makes the drag a copy.
				drgevent.Effect = (drgevent.KeyState & 8) != 0 || (Control.ModifierKeys & Keys.Control) != 0 || Outer ? DragDropEffects.Copy : DragDropEffects.Move;
				bool isCopying = drgevent.Effect == DragDropEffects.Copy;
				// Checked on every move, so pressing or releasing Ctrl mid-drag switches between
				// copying and moving.
				if (isCopying) Clone(); else UndoClone();

				// MinValue means no time under the pointer, so the times stay where they were.
				DateTime dt = enteredCalendar.HitDateTimeTest(pt);
				if (dt != DateTime.MinValue)
					Move(dt, enteredCalendar.recalcAllDayOnDrag(pt, this.Appointment));
				int newResource = enteredCalendar.HitResourceTest(pt);
				if (enteredCalendar.isValidResource(newResource, true)) Move(newResource);

				foreach (Appointment ap in Changes)
					if (!enteredCalendar.isValidResource(ap.ResourceIndex, true))
					{
						valid = false;
						break;
					}

				// QueryAppointmentDrag event
				if (valid)
				{
					QueryAppointmentDragEventArgs args =
						new QueryAppointmentDragEventArgs(
							this.Appointment,
							enteredCalendar.CheckValidDrop(this.Appointment),
							isCopying,
							saveResource,
							saveBegin);
					enteredCalendar.OnQueryAppointmentDrag(args);
					valid = args.Valid;
				}

				if (SetValid(valid)) enteredCalendar.Invalidate();
			} // DragOver(Point pt, DragEventArgs drgevent)

			/// <summary>
			/// SetValid(true) returns false only when the drop was already valid, so only a valid
			/// drop commits: an occurrence becomes a recurrence exception, AppointmentChanged
			/// reports Update for a move or AddNew for a copy, and the appointment is merged with
			/// touching neighbours on both sides. Invalid or cancelled drops fall through and are
			/// reverted.
			/// </summary>
			public override void DragDrop(DragEventArgs drgevent)
			{ // Called if the appointment is dropped into calendar
				if (!SetValid(true))
				{
					Appointment ap = this.Appointment;
					if (enteredCalendar.CheckReccurenceException(dateZero, ref ap, AppointmentChangeReason.DragDrop))
					{
						enteredCalendar.OnAppointmentChanged(new AppointmentEventArgs(ap, AppointmentChangeReason.DragDrop, Base == Appointment ? ProposalDbAction.Update : ProposalDbAction.AddNew));

						// merging
						enteredCalendar.merge(ap, true); // with previous
						enteredCalendar.merge(ap, false); // with next
						return;
					}
				} // if
				
				// undo changes if the 'drop' step is cancelled:
				enteredCalendar = calendar;
				UndoClone();
				Restore();
			} // DragDrop(DragEventArgs drgevent)

			public override void DragEnter(BaseCalendar enteredCal)
			{ // Called whenever the mouse cursor enters the calendar control
				// Later hit tests, validity checks and events use the calendar under the pointer,
				// which may differ from the source calendar.
				enteredCalendar = enteredCal;
			} // DragEnter(BaseCalendar enteredCal)

			public override void DragLeave()
			{
				// Leaving a calendar reverts everything to the source; entering again re-applies
				// the drag on the next DragOver.
				enteredCalendar = calendar;
				UndoClone();
				Restore();
			} // DragLeave()
		} // private class DragDropHandler : MouseHandler

		/// <summary>
		/// Handles modification of the appointment - date extension.
		/// </summary>
		internal class GrowAppointmentHandler : MouseHandler
		{
			/// <summary>
			/// Appointment whose edge is dragged; Start holds that edge's original time and
			/// DateZero the original start, which names the day of any recurrence exception.
			/// </summary>
			public readonly Appointment Appointment;

			private readonly DateTime Start;
			private readonly DateTime DateZero;
			public readonly bool Begin;
			public bool Valid = true;

			public GrowAppointmentHandler(BaseCalendar calendar, Appointment ap, bool begin)
				: base(calendar)
			{
				Appointment = ap;
				Begin = begin;
				DateZero = ap.Start;
				Start = begin ? ap.Start : ap.End;
			} // GrowAppointmentHandler(BaseCalendar calendar, Appointment ap, bool begin)

			/// <summary>
			/// Moving the edge back to its saved time with no cell step undoes the resize.
			/// </summary>
			public void Restore()
			{
				GrowTo(Start, TimeSpan.Zero);
			} // Restore()

			/// <summary>
			/// Moves one edge to dt; for the end edge the pointer's whole cell is included by
			/// adding step, and all-day appointments ignore step. Start edge: accepted only while
			/// not past End; predecessors limit or follow it depending on GrowMode, then
			/// ChangeLinkTime changes only Start and the other modes shift this and all later
			/// linked items, keeping gaps. End edge: accepted only while not before Start;
			/// ChangeLinkTime pushes successors' starts, other modes shift later linked items.
			/// </summary>
			public void GrowTo(DateTime dt, TimeSpan step)
			{
				if (Appointment.AllDayEvent) step = TimeSpan.Zero;
				if (Begin)
				{ // 'Start' - time is changed
					if (Appointment.End >= dt)
					{ // OK!
						if (calendar.GrowMode != GrowMode.ProjectWithSpace)
							foreach (Appointment ap in Appointment.Predecessors)
							{
								TimeSpan delta = Appointment.Start - ap.End;
								// With no gap to the predecessor, the start cannot go earlier than
								// one step after the predecessor's start, so the predecessor keeps
								// at least one cell; its end then follows at the original gap, and
								// the drag stops if the predecessor would vanish.
								if (dt < ap.Start + step + delta) dt = ap.Start + step;
								if (calendar.GrowMode == GrowMode.ProjectWithSpaceIncreasable)
								{
									// In this mode the predecessor is never shortened: a start
									// before its end is refused.
									if (dt < ap.End) return;
								}
								else
								{
									if (ap.Start >= dt - delta) return;
									ap.End = dt - delta;
								} // if .. else
							} // if

						if (calendar.GrowMode == GrowMode.ChangeLinkTime) Appointment.Start = dt;
						else
						{
							List<Appointment> LinkedAppointments = new List<Appointment>(Appointment.Linked);
							DateTime prev = DateTime.MinValue;
							for (int i = LinkedAppointments.IndexOf(Appointment); i < LinkedAppointments.Count; i++)
							{
								Appointment ap = LinkedAppointments[i];
								if (prev != DateTime.MinValue) dt += (ap.dateStart - prev);
								prev = ap.dateStop;
								TimeSpan ts = ap.End - ap.Start;
								ap.Move(dt, dt + ts, ap.AllDayEvent);
								dt = ap.End;
							} // for
						} // if .. else
					} // if
				}
				else
				{ // 'End' - time is changed
					dt += step;
					if (Appointment.Start <= dt)
					{ // OK!
						if (calendar.GrowMode == GrowMode.ChangeLinkTime)
						{
							foreach (Appointment ap in Appointment.Successors)
							{
								TimeSpan delta = ap.Start - Appointment.End;
								// Each successor's start moves with the new end at the original
								// gap, but no further than leaves it one step long; the clamp can
								// pull dt back, and that clamped value becomes End.
								if (dt > ap.End - step - delta) dt = ap.End - step - delta;
								ap.Start = dt + delta;
							} // foreach
						}
						else
						{
							DateTime ReservedDate = dt;

							List<Appointment> LinkedAppointments = new List<Appointment>(Appointment.Linked);
							DateTime prev = Appointment.dateStop;
							for (int i = LinkedAppointments.IndexOf(Appointment) + 1; i < LinkedAppointments.Count; i++)
							{
								Appointment ap = LinkedAppointments[i];
								// Later linked items shift by the change of this end while the
								// gaps between items stay; prev starts at this appointment's stop
								// before the change.
								ReservedDate += (ap.dateStart - prev);
								prev = ap.dateStop;
								TimeSpan ts = ap.End - ap.Start;
								ap.Move(ReservedDate, ReservedDate + ts, ap.AllDayEvent);
								ReservedDate = ap.End;
							} // for
						} // if .. else
						// End is set last because the successor loops above measure gaps from the
						// old End.
						Appointment.End = dt;
					} // if
				} // if .. else
			} // GrowTo(DateTime dt, TimeSpan step)

			public bool SetValid(bool valid)
			{
				if (valid == Valid) return false;
				Valid = valid;
				// The whole linked chain is ghosted, since growing can move linked items too.
				foreach (Appointment ap in Appointment.Linked) ap.isGhost = !Valid;
				return true;
			} // SetValid(bool valid)

			public override void GiveFeedback(GiveFeedbackEventArgs gfbevent)
			{
				gfbevent.UseDefaultCursors = false;

				// Always sets the cursor itself, passing Point.Empty, so the resize cursor depends
				// on the appointment only.
				if (!Valid) calendar.setCursor(Cursors.No);
				else calendar.setCursor(calendar.getCursorAppearance(Point.Empty, Appointment));
			} // GiveFeedback(GiveFeedbackEventArgs gfbevent)

			public override void DragOver(Point pt, DragEventArgs drgevent)
			{ // Called whenever the mouse cursor is moved over the calendar control
				// False, if the appointment is invalid, that is can't be dragged to this position
				bool valid = calendar.recalcPointOnDrag(ref pt);

				DateTime dt = calendar.HitDateTimeTest(pt);
				// With no time under the pointer, nothing changes, including the drop effect.
				if (dt != DateTime.MinValue)
				{
					drgevent.Effect = drgevent.AllowedEffect;

					GrowTo(dt, calendar.CellTimeSpan);

					// QueryAppointmentDrag event
					if (valid)
					{
						QueryAppointmentDragEventArgs args =
							new QueryAppointmentDragEventArgs(
								this.Appointment,
								calendar.CheckValidDrop(this.Appointment),
								false,
								this.Appointment.ResourceIndex,
								Begin ? Start : this.Appointment.Start);
						calendar.OnQueryAppointmentDrag(args);
						valid = args.Valid;
					}
					if (SetValid(valid)) calendar.Invalidate();
				} // if
			} // DragOver(Point pt, DragEventArgs drgevent)

			/// <summary>
			/// A valid drop commits like DragDropHandler but merges only on the dragged side: with
			/// the previous appointment for the start edge, the next one for the end edge.
			/// </summary>
			public override void DragDrop(DragEventArgs drgevent)
			{
				if (!SetValid(true))
				{
					Appointment ap = this.Appointment;
					if (calendar.CheckReccurenceException(DateZero, ref ap, AppointmentChangeReason.Grow))
					{
						calendar.OnAppointmentChanged(new AppointmentEventArgs(ap, AppointmentChangeReason.Grow, ProposalDbAction.Update));
						calendar.merge(ap, Begin);
						return;
					}
				} // if
				Restore();
			} // DragDrop(DragEventArgs drgevent)

			public override void DragLeave()
			{
				Restore();
			} // DragLeave()
		} // internal class GrowAppointmentHandler : MouseHandler

		/// <summary>
		/// Handles the drag event only if mouse has been moved from the click point.
		/// </summary>
		private class DelayDragHandler : MouseHandler
		{
			/// <summary>
			/// Press point; a drag begins only after the left button moves more than deltaDrag
			/// pixels from it on either axis.
			/// </summary>
			private readonly Point mouseDownPoint;
			private readonly object dataObject;
			private readonly System.Windows.Forms.Timer timer;
			private bool isUp;
			private const int deltaDrag = 3;

			public DelayDragHandler(BaseCalendar calendar, MouseEventArgs e, object data) : base(calendar)
			{
				mouseDownPoint = new Point(e.X, e.Y);
				dataObject = data;

				timer = new System.Windows.Forms.Timer();
				// The in-place edit starts at the later of release and one second after the press.
				// A second press clears mouseHandler in OnMouseDown, so the tick then finds
				// another handler, and a double-click never opens the editor.
				timer.Interval = 1000;
				timer.Tick += new EventHandler(timer_Tick);
				timer.Start();
			} // DelayDragHandler(Point mouseDownPoint, object dataObject)

			public override void MouseMove(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Left)
					if (Math.Abs(mouseDownPoint.X - e.X) > deltaDrag || Math.Abs(mouseDownPoint.Y - e.Y) > deltaDrag)
						calendar.DoDragDrop(dataObject, DragDropEffects.Copy | DragDropEffects.Move);
			} // DelayDragHandler.MouseMove(MouseEventArgs e)

			public override void MouseUp(MouseEventArgs e)
			{
				isUp = true;
				base.MouseUp(e);

				// The timer has already fired, so the one-second wait is over and the edit can
				// start at release.
				if (!timer.Enabled)
				{
					edit();
					calendar.mouseHandler = null;
				}
			} // DelayDragHandler.MouseUp(MouseEventArgs e)

			private void timer_Tick(object sender, EventArgs e)
			{
				timer.Stop();
				if (calendar.mouseHandler == this && isUp) edit();
				if (calendar.mouseHandler == this) calendar.mouseHandler = null;
			} // timer_Tick(object sender, EventArgs e)

			private void edit()
			{
				// Editing starts only when text editing is allowed, the pressed appointment still
				// belongs to this calendar, and it is the only selected appointment.
				if (calendar.IsBehavior(BehaviorOptions.AllowTextEdit) && calendar.canEip != null)
					if (calendar.canEip.coll == calendar.Appointments && calendar.Appointments.SelectedCount == 1)
						calendar.startEdit(calendar.canEip);
			} // edit()
		} // private class DelayDragHandler : MouseHandler

		protected override void  OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			
			// Any pending delayed handler from an earlier press is dropped, so its timer tick no
			// longer edits.
			mouseHandler = null;
			Point pt = new Point(e.X, e.Y);
			bool rightClick = (e.Button == MouseButtons.Right);

			// A left press does nothing while the editor refuses to close; a right press
			// short-circuits past CloseEditor and continues with the editor still open.
			if (rightClick || e.Button == MouseButtons.Left && CloseEditor(false)) // anyway close the editor
			{
				Appointment ap = HitAppointmentTest(pt);
				if (ap != null)
				{
					// ap was found => it can be dragged or resized, or edited
					AppRegion region = HitAppointmentRegion(ap, pt);

					// Only a press on the content area arms the delayed in-place edit.
					if (region == AppRegion.Content) canEip = ap; else canEip = null;

					// then we un-select all appointments and select 'ap':
					if (rightClick)
					{ // no ctrl-key functionality on right click
						if (!ap.Selected)
						{
							Appointments.UnselectAll();
							ap.Selected = true;
						} // if
					}
					else
					{ // toggle selection of ap
						// Without Ctrl or Shift the press makes ap the only selection; with either
						// it toggles ap.
						if (0 == (ModifierKeys & (Keys.Control | Keys.Shift)))
						{ // unselect all and select only ap
							Appointments.UnselectAll();
							ap.Selected = true;
						}
						else ap.Selected = !ap.Selected;
					} // if .. else

					// the last part will take an action depending on hit region:
					SelectedDateEnd = SelectedDateBegin;
					if (!rightClick)
					{
						switch (region)
						{
							case AppRegion.Content:
							case AppRegion.Marker:
								{ // Begin drag'n drop operation
									DateTime dt = HitDateTimeTest(pt);
									// Splitting needs split mode, a press strictly inside the
									// appointment and a non-recurring appointment; the split
									// handler may change which part is dragged, or clear it.
									if (SplitMode && ap.dateStart < dt && dt < ap.dateStop &&
										ap.RecurrenceState == RecurrenceState.NoRecurring)
									{
										DateTime splitTime = ap.AllDayEvent ? dt.Date : dt;
										SplitAppointmentEventArgs args = new SplitAppointmentEventArgs(ap, splitTime);
										InvokeSplitAppointment(args);
										ap = args.DragAppointment;
									}
									if (ap != null && AllowAppointmentDragging)
									{ // enable dragging
										DataObject data = new DataObject();
										// The data carries both the handler, which OnDragEnter in
										// this or another calendar prefers, and the appointment
										// itself for targets that only know Appointment data;
										// Delta is the grab offset from the start.
										data.SetData(new DragDropHandler(this, ap, dt - ap.dateStart, false));
										data.SetData(ap);
										mouseHandler = new DelayDragHandler(this, e, data);
									} // if
								}
								break;
							case AppRegion.BeginMargin:
								// form handler if 'Start' should be changed
								if (IsBehavior(BehaviorOptions.AllowStartChange))
									mouseHandler = new DelayDragHandler(this, e, new GrowAppointmentHandler(this, ap, true));
								break;
							case AppRegion.EndMargin:
								// form handler if 'End' should be changed
								if (IsBehavior(BehaviorOptions.AllowEndChange))
									mouseHandler =  new DelayDragHandler(this, e, new GrowAppointmentHandler(this, ap, false));
								break;
						} // switch

						// A double-click discards any drag or resize setup and raises Default.
						if (e.Clicks > 1)
						{ // double-click
							mouseHandler = null;

							OnDefault(EventArgs.Empty);
						} // if (e.Clicks > 1)
					} // if
				} // if (ap != null)
				else if (!rightClick)
				{
					checkSelected();
					// With no appointment under the left press, the view handles the press
					// (extending with Shift); a double-click there adds an appointment when
					// allowed, otherwise raises Default.
					if (mouseClick(e, (ModifierKeys & Keys.Shift) != 0))
					{
						// the last part took a mouse action:
						if (e.Clicks > 1)
						{ // double-click
							if (IsBehavior(BehaviorOptions.AllowAddNew))
								if (AddNew(null)) return;

							OnDefault(EventArgs.Empty);
						} // if (e.Clicks > 1)
					} // if
				} // if .. else
			} // if (rightClick ...)
		} // OnMouseDown(MouseEventArgs e)
		

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (mouseHandler != null)
				mouseHandler.MouseMove(e);
			else
			{
				Point pt = new Point(e.X, e.Y);

				Appointment ap = HitAppointmentTest(pt);
				
				if (ap == null)
				{ // a margin was hit
					// Leaving every appointment restores the cursor saved by the first setCursor.
					if (saveCursor != null)
					{
						Cursor = saveCursor;
						saveCursor = null;
					}
					// Dragging with the left button over free space extends the time selection as
					// a Shift press would.
					if (e.Button == MouseButtons.Left)
					{
						checkSelected();
						mouseClick(e, true);
					}
					tipBox.MouseMove();
				}
				else
				{
					switch(HitAppointmentRegion(ap, pt))
					{
						case AppRegion.Marker:
							// if a blank area was hit then drag-n-drop cursor is set
							if (AllowAppointmentDragging) setCursor(Cursors.SizeAll);
							break;
						case AppRegion.BeginMargin:
							if (IsBehavior(BehaviorOptions.AllowStartChange)) setCursor(getCursorAppearance(pt, ap));
							break;
						case AppRegion.EndMargin:
							if (IsBehavior(BehaviorOptions.AllowEndChange)) setCursor(getCursorAppearance(pt, ap));
							break;
						default:
							if (SplitMode) setCursor(Cursors.Cross);
							else setCursor(Cursors.Default);
							break;
					} // switch

					setToolTip(ap);
				} // if .. else
			} // if .. else
		} // OnMouseMove(MouseEventArgs e)


		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			if (mouseHandler != null) mouseHandler.MouseUp(e);
		} // OnMouseUp(MouseEventArgs e)


		internal void setCursor(Cursor cursor)
		{
			// Only the first override saves the cursor, so a chain of overrides still restores the
			// original one.
			if (saveCursor == null) saveCursor = Cursor;
			Cursor = cursor;
		} // setCursor(Cursor cursor)


		private void setToolTip(Appointment ap)
		{
			// Falls back to the appointment text when it has no tooltip text of its own.
			string s = ap.ToolTip;
			if (string.IsNullOrEmpty(s)) s = ap.Text;

			switch(this.ToolTipMode)
			{
				case ToolTipMode.Hidden:
					return;
				// Builds "date time...time" plus the text on a new line; all-day appointments show
				// dates only, a single date when Start equals End because End is the last included
				// day.
				case ToolTipMode.FromToText:
					string format;
					if (ap.AllDayEvent)
					{
						if(ap.Start == ap.End) format = "{1:d}\n{0}";
						else format = "{1:d}...{2:d}\n{0}";
					}
					else
					{
						if (ap.Start.Date == ap.End.Date) format = "{1:d} {1:t}...{2:t}\n{0}";
						else format = "{1:d} {1:t}...{2:d} {2:t}\n{0}";
					}
					s = string.Format(System.Globalization.CultureInfo.CurrentCulture, format, s, ap.Start, ap.End);
					break;
				case ToolTipMode.Text:
					// Text mode shows a tooltip only for appointments with their own ToolTip or
					// whose text did not fit when painted.
					if (string.IsNullOrEmpty(ap.ToolTip) && !noFittedAps.Contains(ap)) return;
					break;
			} // switch

			Rectangle rt = GetAppointmentTextRectangle(ap);
			tipBox.MouseMove(RectangleToScreen(rt), s, ap.Font == null ? Font : ap.Font);
		} // setToolTip(Appointment ap)

		protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
		{
			base.OnGiveFeedback(gfbevent);
			if (mouseHandler != null) mouseHandler.GiveFeedback(gfbevent);
		} // OnGiveFeedback(GiveFeedbackEventArgs gfbevent)

		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
		{
			base.OnQueryContinueDrag(qcdevent);
			// Escape, or both left and right buttons held, cancels the drag; the target then gets
			// DragLeave and reverts.
			if (qcdevent.EscapePressed || ((MouseButtons & MouseButtons.Left) != 0 && (MouseButtons & MouseButtons.Right) != 0))
				qcdevent.Action = DragAction.Cancel;
		} // OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)


		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			base.OnDragEnter (drgevent);
			// A resize handler takes priority, then a move/copy handler from a calendar, and
			// finally a bare Appointment, which is wrapped in a new copy-only handler with zero
			// grab offset.
			mouseHandler = (MouseHandler)drgevent.Data.GetData(typeof(GrowAppointmentHandler));
			if (mouseHandler == null)
			{ 
				mouseHandler = (MouseHandler)drgevent.Data.GetData(typeof(DragDropHandler));
				if (mouseHandler == null && AllowAppointmentDragging)
				{
					Appointment ap = (Appointment)drgevent.Data.GetData(typeof(Appointment));
					if (ap != null) mouseHandler = new DragDropHandler(this, ap, TimeSpan.Zero, true);
				}
			}
			if (mouseHandler != null) mouseHandler.DragEnter(this);
		} // OnDragEnter(DragEventArgs drgevent)

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver (drgevent);
			// Drag events report screen coordinates; handlers and hit tests work in client
			// coordinates.
			if (mouseHandler != null)
				mouseHandler.DragOver(PointToClient(new Point(drgevent.X, drgevent.Y)), drgevent);
		} // OnDragOver(DragEventArgs drgevent)

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop (drgevent);
			if (mouseHandler != null)
			{
				mouseHandler.DragDrop(drgevent);
				// The handler is finished after the drop, so later mouse moves are handled
				// normally.
				mouseHandler = null;
			}
		} // OnDragDrop(DragEventArgs drgevent)
		
		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			if (mouseHandler != null)
			{
				mouseHandler.DragLeave();
				mouseHandler = null;
			}
		} // OnDragLeave(EventArgs e)
		#endregion
		
		#region Process Events: Appointment, Resource, DateTime
		protected override void  OnAppointmentClick(AppointmentClickEventArgs args)
		{
			base.OnAppointmentClick(args);
			// Shows the appointment menu only for a single right click released with no button
			// held (see showContextMenu).
			showContextMenu(AppointmentMenuStrip, args);
		} // OnAppointmentClick(AppointmentClickEventArgs args)


		protected override void OnResourceClick(ResourceClickEventArgs args)
		{
			base.OnResourceClick(args);
			if (args.ResourceIndex >= 0)
				showContextMenu(ResourceMenuStrip, args);
		} // OnResourceClick(ResourceClickEventArgs args)

		protected override void OnDateTimeClick(DateTimeClickEventArgs args)
		{
			base.OnDateTimeClick(args);

			// With a resource hit and a date past year 1000 the ordinary context menu is used;
			// otherwise the date/time menu is offered and, when that gesture qualifies, a menu
			// listing the hour resolutions follows.
			if (args.ResourceIndex >= 0 && args.DateTime.Year > 1000)
				showContextMenu(ContextMenuStrip, args);
			else
			{
				if (showContextMenu(DateTimeMenuStrip, args))
				{
					string[] strs = Properties.Resources.StrHoursResolutions.Split('\n');
					ContextMenuStrip menuStrip = null;
					// Each bit of HoursResolutions is tried up to MaxResolution. The menu text for bit i is
					// line i of the resource string, so both lists must stay in the same order.
					for (int i = 0; ; i++)
					{ // load the available hours resolutions
						HoursResolutions hr = (HoursResolutions)(1 << i);
						if (hr > MaxResolution) break;
						// The loop stops at the first bit above MaxResolution; bits the view
						// refuses or that AvailableResolutions excludes are skipped, and if none
						// remain menuStrip stays null and nothing is shown.
						if (!allowResolution(hr) || (AvailableResolutions & hr) == 0) continue;

						if (menuStrip == null) menuStrip = new ContextMenuStrip();
						ToolStripMenuItem item = new ToolStripMenuItem();
						// Strips carriage returns so a resource string with CRLF line ends still
						// yields clean item texts.
						item.Text = strs[i].Replace("\r", "");
						item.Tag = hr;
						item.Checked = hr == HoursResolution;
						item.Click += new EventHandler(hoursResolution_Click);
						menuStrip.Items.Add(item);
					}
					showContextMenu(menuStrip, args);
				}
			}
		} // OnDateTimeClick(DateTimeClickEventArgs args)

		void hoursResolution_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			// Goes through the HoursResolution setter, so the view is resynced and the event
			// raised.
			HoursResolution = (HoursResolutions)item.Tag;
		}


		private bool showContextMenu(ContextMenuStrip menuStrip, MouseEventArgs args)
		{
			// Opens a menu only after the release of a single right click; returns true even when
			// the strip is null, so the gesture still counts as handled.
			if (MouseButtons == MouseButtons.None &&
				args.Button == MouseButtons.Right &&
				args.Clicks == 1)
			{
				if (menuStrip != null) menuStrip.Show(this, args.Location);

				return true;
			}
			else return false;
		} // showContextMenu(ContextMenuStrip menuStrip, MouseEventArgs args)
		#endregion

		#region Keyboard Events
		internal abstract Point GetMenuPoint(DateTime dt, int res);

		internal abstract Appointment getNext(Appointment ap);

		internal abstract Appointment getPrevious(Appointment ap);

		protected override bool IsInputKey(Keys keyData)
		{
			// Arrows, alone or with Shift, reach OnKeyDown for selection movement instead of
			// moving focus to another control.
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
				case Keys.Shift | Keys.Up:
				case Keys.Shift | Keys.Down:
				case Keys.Shift | Keys.Left:
				case Keys.Shift | Keys.Right:
					return true;
			} // switch
			return base.IsInputKey(keyData);
		} // IsInputKey(Keys keyData)

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (editAppointment != null)
			{
				// While editing, Enter commits and Escape cancels; both keys are consumed even
				// when the editor refuses to close.
				switch (keyData)
				{
					case Keys.Return:
						CloseEditor(false);
						return true;
					case Keys.Escape:
						CloseEditor(true);
						return true;
				} // switch
			} // if

			switch (keyData)
			{
				case Keys.Return:
					// Enter with no focused appointment adds one when allowed; otherwise Default
					// is raised and the key continues to the base class.
					if (IsBehavior(BehaviorOptions.AllowAddNew))
						if (FocusedAppointment == null)
							if (AddNew(null)) return true;
					OnDefault(EventArgs.Empty);
					break;
				case Keys.Tab:
					// Tab and Shift+Tab walk through appointments; when there is none to go to,
					// focus leaves the control as usual.
					if (selectNext()) return true;
					break;
				case Keys.Shift | Keys.Tab:
					if (selectPrevious()) return true;
					break;
			} // switch

			return base.ProcessDialogKey(keyData);
		} // ProcessDialogKey(Keys keyData)

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// The view updates selection state before processKey reads it.
			checkSelected();

			if (processKey(e))
			{
				EnsureSelectionVisible();
				e.Handled = true;
			}
			else  if (e.KeyData == Keys.Apps || e.KeyData == (Keys.F10 | Keys.Shift))
			{
				
				Appointment ap = FocusedAppointment;
				ContextMenuStrip menu = null;
				Point point = Point.Empty;
				// The menu key opens the appointment menu at the centre of the focused
				// appointment's text, or else the general menu at the point the view gives for the
				// selection; an empty point means no place, so no menu.
				if (ap != null)
				{
					Rectangle rt = GetAppointmentTextRectangle(ap);
					point = new Point(rt.X + rt.Width / 2, rt.Y + rt.Height / 2);
					menu = AppointmentMenuStrip;
				}
				else if (SelectedResource >= 0)
				{
					point = GetMenuPoint(SelectedDateBegin, SelectedResource);

					menu = ContextMenuStrip;
				}
				if (menu != null && !point.IsEmpty)
				{
					menu.Show(this, point);
					e.Handled = true;
				} // if
			} // if

			// Delete is checked independently of the keys handled above.
			if (e.KeyData == Keys.Delete)
				if (IsBehavior(BehaviorOptions.AllowDelete))
				{
					if (Delete()) e.Handled = true;
				} // if (IsBehavior(...

			base.OnKeyDown (e);
		} // OnKeyDown(KeyEventArgs e)

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress (e);

			// A printable character typed with nothing focused starts a new appointment with that
			// character as its text; AddNew then puts the caret after it.
			if (!e.Handled)
				if (IsBehavior(BehaviorOptions.AllowAddNew))
					if (e.KeyChar >= ' ')
						if (FocusedAppointment == null)
						{
							if (AddNew(e.KeyChar.ToString())) e.Handled = true;
						} // if
		} // OnKeyPress(KeyPressEventArgs e)

		internal virtual bool processKey(KeyEventArgs e)
		{
			return false;
		} // ProcessKey(KeyEventArgs e)

		private bool selectNext()
		{
			Appointment ap = FocusedAppointment;
			// If the editor refuses to close, Tab is consumed so focus stays in the editor.
			if (ap != null && !CloseEditor(false)) return true;

			ap = getNext(ap);
			if (ap == null) return false;
			selectAppointment(ap);
			return true;
		} // selectNext()

		private bool selectPrevious()
		{
			Appointment ap = FocusedAppointment;
			// With nothing focused Shift+Tab is not handled here and moves focus out of the
			// control; with no previous appointment the control itself gets focus.
			if (ap == null) return false;
			if (!CloseEditor(false)) return true;
			
			ap = getPrevious(ap);
			if (ap == null) Select(); else selectAppointment(ap);
			return true;
		} // selectPrevious()

		void selectAppointment(Appointment ap)
		{
			// With text editing allowed the appointment is opened for editing; otherwise the
			// control takes focus and ap becomes the only selection.
			if (IsBehavior(BehaviorOptions.AllowTextEdit)) ap.Edit();
			else
			{
				Select();
				Appointments.UnselectAll();
				ap.Selected = true;
			}
		} // selectAppointment(Appointment ap)

		protected override void Select(bool directed, bool forward)
		{
			// Tabbing forward into the control focuses the control; tabbing backwards selects
			// whatever getPrevious(null) returns, or the control if that is null.
			if (directed)
			{
				if (forward) Select();
				else
				{
					Appointment ap = getPrevious(null);
					if (ap != null) selectAppointment(ap);
					else Select();
				} // if
			}
			else base.Select(directed, forward);
		} // Select(bool directed, bool forward)

		internal abstract bool IsSelectedAllDay(DateTime from, DateTime to);

		/// <summary>
		/// Adds a new appointment to the appointment list.
		/// </summary>
		/// <param name="text">Short description of the appointment. May be null.</param>
		/// <returns>Returns true if the appointment is successfully created.</returns>
		public bool AddNew(string text)
		{
			// if CloseEditor return false then text will be edited
			if (!CloseEditor(false)) return false;
			// Without visible resources there is nowhere to put a new appointment.
			if (Resources.Visible.NoResources) return false;

			DateTime begin = SelectedDateBegin;
			DateTime end = SelectedDateEnd;
			bool allDay = IsSelectedAllDay(begin, end);

			// An all-day selection is converted to start and last included day. Example: Monday
			// 00:00 to Wednesday 00:00 becomes Monday to Tuesday.
			if (allDay)
			{
				begin = begin.Date;
				end = end.Date.AddDays(-1.0);
			}
			// The default index appends to the collection; Adding handlers may supply the
			// appointment, change the index or cancel.
			AddingAppointmentEventArgs args = new AddingAppointmentEventArgs(
				begin, end, allDay, SelectedResource, text, Appointments.Count);
			OnAdding(args);

			if (!args.Cancel)
			{
				Appointment ap = args.Appointment;

				Appointments.Insert(args.Index, ap);
				AppointmentEventArgs e = new AppointmentEventArgs(ap, AppointmentChangeReason.Added, ProposalDbAction.None);
				OnAdded(e);
				OnAppointmentChanged(e);
				// Set before editing so startEdit and CloseEditor treat the appointment as new: an
				// invalid position, a cancel or empty text removes it again.
				addingNew = true;
				ap.EnsureVisible(); // only to ensure that control for edit has been created
				ap.Edit();

				TextBox tb = editControl as TextBox;
				if (tb != null) tb.Select(tb.Text.Length, 0);

				// If no editor opened, the flag is cleared so a later edit is not treated as new.
				if (editAppointment == null || editControl == null) addingNew = false;
				return true;
			} // if (!args.Cancel)
			else return false;
		} // bool AddNew(string text)

		/// <summary>
		/// Deletes the selected appointment(s).
		/// </summary>
		/// <returns>True, if success.</returns>
		public bool Delete()
		{
			// Selected appointments are split into plain and recurring; only the recurring ones go
			// through RecurrenceQuery, whose answers decide per item between the series and the
			// single occurrence.
			List<Appointment> noneRecurring = new List<Appointment>();
			List<Appointment> toRecurring = new List<Appointment>();

			foreach (Appointment ap in Appointments.Selected)
			{
				if (ap.RecurrenceState == RecurrenceState.NoRecurring) noneRecurring.Add(ap);
				else toRecurring.Add(ap);
			} // foreach

			if (noneRecurring.Count == 0 && toRecurring.Count == 0) return false;
			RecurrenceQueryEventArgs reqArgs = null;
			if (toRecurring.Count > 0)
			{
				reqArgs = new RecurrenceQueryEventArgs(PrivoTra.Calendars.RecurrenceQuery.Deleting, toRecurring.AsReadOnly());
				OnRecurrenceQuery(reqArgs);
				if (reqArgs.Cancel) return false;
				reqArgs.MakeAnswers(this);
				if (reqArgs.Cancel) return false;
			} // if

			// Plain appointments go after the recurring ones, so index i matches
			// reqArgs.Actions[i] for every recurring entry; plain ones short-circuit before the
			// array is read.
			toRecurring.AddRange(noneRecurring);

			List<Appointment> approvedForDeletion = new List<Appointment>();
			// Deletions are collected as deferred actions and run only after Deleting was not
			// cancelled, so a cancel leaves everything untouched.
			List<MethodInvoker> aliases = new List<MethodInvoker>();
			for (int i = 0; i < toRecurring.Count; i++)
			{
				Appointment ap = toRecurring[i];
				// Entries whose master is no longer in any collection are skipped.
				if (ap == null || ap.Master.coll == null) continue;
				if (ap.Master.RecurrenceState == RecurrenceState.NoRecurring || reqArgs.Actions[i] == RecurrenceActionFor.Series)
				{
					ap = ap.Master;
					if (Appointments.Contains(ap))
					{
						approvedForDeletion.Add(ap);
						Appointment place = ap;
						// Removing a chain member joins each predecessor to each successor, so the
						// chain stays connected around the gap. place and ap are declared inside
						// the loop, so each delegate keeps its own appointment.
						aliases.Add(delegate()
						{
							foreach(Appointment prev in place.Predecessors)
							{
								foreach (Appointment next in place.Successors)
									prev.Successors.Add(next);
							}
							place.Successors.Clear();
							place.Predecessors.Clear();
							Appointments.Remove(place);
						});
					} // if
				}
				else if(ap.RecurrenceState == RecurrenceState.Exception)
				{
					// A stored exception is marked deleted rather than removed; an already deleted
					// one is skipped.
					ExceptionOfRecurrence exception = ap.Recurrence.Exceptions.GetValue(ap, false);
					if (exception != null && !exception.Deleted)
					{
						System.Diagnostics.Debug.Assert(exception.Appointment != null);
						approvedForDeletion.Add(exception.Appointment);
						aliases.Add(delegate() { exception.Deleted = true; });
					} // if
				}
				else
				{
					System.Diagnostics.Debug.Assert(ap.RecurrenceState == RecurrenceState.Occurrence);
					ExceptionOfRecurrence exception = ap.Master.Recurrence.Exceptions.GetValue(ap.Start.Date, false);
					// An occurrence without an exception gets a new exception marked deleted; one
					// with an undeleted exception has that exception marked deleted.
					if (exception == null)
						{
						approvedForDeletion.Add(ap);
						aliases.Add(delegate()
						{
							Appointment place = ap;
							CheckReccurenceException(place.Start, ref place, AppointmentChangeReason.Deleted);
						});
					} // if
					else if (!exception.Deleted)
						{
						System.Diagnostics.Debug.Assert(exception.Appointment != null);
						approvedForDeletion.Add(exception.Appointment);
						aliases.Add(delegate() { exception.Deleted = true; });
					} // if
				}
			} // for

			// Nothing qualified, so no events are raised.
			if (approvedForDeletion.Count == 0) return false;

			DeleteEventArgs args = new DeleteEventArgs(approvedForDeletion.AsReadOnly());
			OnDeleting(args);

			if (args.Cancel) return false;

			foreach (MethodInvoker alias in aliases) alias.Invoke();

			OnDeleted(args);
			// Events come after all deletions are applied, so handlers see the final state.
			OnSelectionChanged(AppointmentEventArgs.SelectionCalendarChange);
			foreach (Appointment ap in approvedForDeletion)
				OnAppointmentChanged(new AppointmentEventArgs(ap, AppointmentChangeReason.Deleted, ProposalDbAction.Delete));

			return true;
		} // Delete()
		#endregion

		#region Edit/Open Appointments
		/// <summary>
		/// Returns the appointment with which performs some operations, such as OpenAppointment, AddNew, Delete.
		/// If BehaviorOptions.AllowTextEdit is specifies and the appointment is being edited by user, then the edited
		/// appointment will be returned!
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Appointment FocusedAppointment
		{
			get
			{
				if (IsBehavior(BehaviorOptions.AllowTextEdit) && editAppointment != null)
					return editAppointment;
				else return Appointments.FirstSelected;
			} // get
		} // Appointment FocusedAppointment

		public OpenedAppointment OpenAppointment()
		{
			// Returns null when nothing is focused or the recurrence query is cancelled.
			Appointment ap = FocusedAppointment;
				
			if (ap == null) return null;
			ExceptionOfRecurrence exp = null;
			if (ap.RecurrenceState != RecurrenceState.NoRecurring)
			{
				RecurrenceQueryEventArgs args = new RecurrenceQueryEventArgs(PrivoTra.Calendars.RecurrenceQuery.Opening, Array.AsReadOnly(new Appointment[]{ap}));
				OnRecurrenceQuery(args);
				if (args.Cancel) return null;
				args.MakeAnswers(this);
				if (args.Cancel) return null;

				// Opening the series uses the master; opening one occurrence turns it into a
				// stored exception and returns the exception's appointment together with the
				// exception.
				if (args.Actions[0] == RecurrenceActionFor.Series)
					ap = ap.Master;
				if (ap.RecurrenceState == RecurrenceState.Occurrence)
				{
					exp = ap.Recurrence.CreateException(ap.Start.Date);
					ap = exp.Appointment;

					ap.Recurrence.Exceptions.Add(exp);
				} // if
			}
			return new OpenedAppointment(ap, exp);
		} // OpenAppointment()

		internal void InvokePaintAppointment(PaintAppointmentEventArgs args)
		{
			OnPaintAppointment(args);
			// A PaintAppointment handler may draw itself and report TextFitted; otherwise the
			// default drawing decides, and unfitted appointments are recorded for tooltips.
			if (!args.UserPaint) args.TextFitted =
				DrawAppointment(args.Graphics, args.Appointment);
			if (!args.TextFitted) noFittedAps.Add(args.Appointment);
		} // InvokePaintAppointment(PaintAppointmentEventArgs args)

		/// <summary>
		/// Paints the appointments, the unselected ones first, so that the selected ones stay on top.
		/// </summary>
		internal void InvokePaintAppointments(Graphics g, IEnumerable<Appointment> aps)
		{
			// aps is enumerated twice, so it must be re-enumerable.
			foreach (Appointment ap in aps)
				if (!ap.Selected)
					InvokePaintAppointment(new PaintAppointmentEventArgs(g, ap));
			foreach (Appointment ap in aps)
				if (ap.Selected)
					InvokePaintAppointment(new PaintAppointmentEventArgs(g, ap));
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Control EditControl
		{
			get
			{
				return editControl;
			} // get
		} // EditControl

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Appointment EditAppointment
		{
			get
			{
				return editAppointment;
			} // get
		} // EditAppointment

		/// <summary>
		/// Called in startEdit after the Editing event, before the edit control is created or
		/// placed; empty by default.
		/// </summary>
		internal virtual void beforeEdit(Appointment ap)
		{
		} // beforeEdit(Appointment ap)

		/// <summary>
		/// Opens the in-place editor: any open editor must close first, a new appointment in an
		/// invalid place or with a cancelled Editing event is removed, then the handler's control
		/// or a borderless multi-line text box styled like the appointment is placed over its text
		/// rectangle and focused.
		/// </summary>
		internal override void startEdit(Appointment ap)
		{ // Edits the specified appointment
			if (editControl != null)
			{
				if (!CloseEditor(false)) return;
			}
			if (Resources.Visible.NoResources) return;
			
			if (addingNew)
				if (!CheckValidDrop(ap))
				{
					undoAddingNew(ap);
					return;
				}

			EditAppointmentEventArgs args = new EditAppointmentEventArgs(ap, addingNew);
			OnEditing(args);
			if (args.Cancel)
			{
				undoAddingNew(ap);
				return; 
			}

			beforeEdit(ap);

			editControl = args.Control;
			if (editControl == null)
			{
				TextBox tb = new TextBox();
				tb.Multiline = true;
				tb.ForeColor = ap.GetForeColor();
				tb.BackColor = ap.GetBackColor();
				tb.Font = ap.Font;
				tb.BorderStyle = BorderStyle.None;
				editControl = tb;
			} // if
			// Only the built-in text box gets the appointment text; a control supplied by the
			// handler keeps its own content.
			if (args.Control == null) editControl.Text = ap.Text;
			editControl.Bounds = GetAppointmentTextRectangle(ap);

			Controls.Add(editControl);
			editControl.Select();

			// Set last; CloseEditor treats a null editControl as no open editor.
			editAppointment = ap;
		} // startEdit(Appointment ap)

		/// <summary>
		/// Returns true when no editor remains. Empty text on a new appointment, or unchanged text,
		/// is treated as cancel. The Edited handler may ask to continue, which returns false with
		/// the editor kept. Committing goes through CheckReccurenceException, and if that is
		/// cancelled the editor is removed and false returned; the finally block still clears the
		/// edit state.
		/// </summary>
		public bool CloseEditor(bool cancel)
		{
			if(editControl == null) return true;

			if (string.IsNullOrEmpty(editControl.Text) && addingNew || editControl.Text == editAppointment.Text)
				cancel = true;

			EditAppointmentEventArgs args = new EditAppointmentEventArgs(editAppointment, addingNew);
			args.Control = editControl;
			args.Cancel = cancel;
			OnEdited(args);
			if (args.ContinueEdit) return false;
			
			try
			{
				if (args.Control != null)
				{
					if (!args.Cancel)
					{
						Appointment ap = editAppointment;
						if (!CheckReccurenceException(ap.Start, ref ap, AppointmentChangeReason.EditEnd))
						{
							Controls.Remove(args.Control);
							args.Control.Dispose();
							return false;
						}

						ap.Text = args.Control.Text; // 'ap' may be = null
						OnAppointmentChanged(new AppointmentEventArgs(ap, AppointmentChangeReason.EditEnd, addingNew ? ProposalDbAction.AddNew : ProposalDbAction.Update));
					}
					else undoAddingNew(EditAppointment);
					Controls.Remove(args.Control);
					args.Control.Dispose();
				}
			} // try
			finally
			{
				addingNew = false;
				editControl = null;
				editAppointment = null;
			} // try .. finally
			return true;
		} // CloseEditor(bool cancel)

		private void undoAddingNew(Appointment ap)
		{
			// Reports UndoAdding before removing, so handlers still see the appointment in the
			// collection.
			if (addingNew && ap != null)
			{
				OnAppointmentChanged(new AppointmentEventArgs(ap, AppointmentChangeReason.UndoAdding, ProposalDbAction.None));
				Appointments.Remove(ap);

				OnSelectionChanged(AppointmentEventArgs.SelectionCalendarChange);
			}
		} // undoAddingNew(Appointment ap)

		/// <summary>
		/// One-shot mode: InvokeSplitAppointment clears it before the next split is handled.
		/// </summary>
		bool splitMode = false;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool SplitMode
		{
			get
			{
				return splitMode;
			} // get
			set
			{
				splitMode = value;
			} // set
		} // SplitMode

		/// <summary>
		/// Unless a handler does the split, the appointment is cut at SplitTime into two linked
		/// parts and the second part becomes the one dragged. Example: 9:00-12:00 split at 10:30
		/// gives 9:00-10:30 and 10:30-12:00; the second inherits the successors and follows the
		/// first, directly after it in the collection. An all-day first part ends the day before
		/// the split day. A split time not strictly inside throws.
		/// </summary>
		private void InvokeSplitAppointment(SplitAppointmentEventArgs args)
		{
			SplitMode = false;
			OnSplitAppointment(args);
			if (!args.Handled)
			{ // split occurs by default:
				if (!(args.Appointment.dateStart < args.SplitTime && args.SplitTime < args.Appointment.dateStop))
					throw new InvalidOperationException(Properties.Resources.ExInvalidSplitTime);

				DateTime endTime = args.SplitTime;
				if (args.Appointment.AllDayEvent) endTime = endTime.AddDays(-1.0);
				Appointment ap1 = args.Appointment;
				Appointment ap2 = ap1.Clone();
				ap2.Successors.AddRange(ap1.Successors);
				ap1.Successors.Clear();

				Appointments.Insert(Appointments.IndexOf(ap1) + 1, ap2);

				ap1.End = endTime;
				ap1.Successors.Add(ap2);
				ap2.Start = args.SplitTime;

				args.DragAppointment = ap2;

				OnAppointmentChanged(new AppointmentEventArgs(ap1, AppointmentChangeReason.Split, ProposalDbAction.Update));
				OnAppointmentChanged(new AppointmentEventArgs(ap2, AppointmentChangeReason.NewSplit, ProposalDbAction.AddNew));
			} // if (!args.Handled)
		} // InvokeSplitAppointment(SplitAppointmentEventArgs args)

		/// <summary>
		/// Looks for a non-recurring appointment on the same resource whose stop equals ap1's start
		/// (before) or whose start equals ap1's stop; the third argument is true when it is not
		/// already linked to ap1. The first candidate ends the search unless its args start out
		/// cancelled.
		/// </summary>
		private void merge(Appointment ap1, bool before)
		{
			if (ap1.RecurrenceState != RecurrenceState.NoRecurring) return;
			SetOf<Appointment> linked = new SetOf<Appointment>(ap1.Linked);
			MergeAppointmentsEventArgs args = null;
			foreach (Appointment ap2 in Appointments)
				if (ap1.ResourceIndex == ap2.ResourceIndex &&
					ap1 != ap2 && ap2.RecurrenceState == RecurrenceState.NoRecurring &&
					(before ? ap1.dateStart == ap2.dateStop: ap1.dateStop == ap2.dateStart))
				{
					args = new MergeAppointmentsEventArgs(ap1, ap2, !linked.Contains(ap2));
					if (!args.Cancel) break;
				} // if
			if (args != null) InvokeMergeAppointments(args);
		} // merge(Appointment ap1, bool before)

		private void InvokeMergeAppointments(MergeAppointmentsEventArgs args)
		{
			// Handlers may cancel; the merge also needs the second appointment still in the
			// collection.
			OnMergeAppointments(args);

			int idx = Appointments.IndexOf(args.SecondAppointment);
			if (!args.Cancel && 0 <= idx)
			{
				// The earlier appointment absorbs the later one's end, end terminator and
				// successors, or takes the earlier one's start and begin terminator; the second is
				// then removed and reported as deleted.
				if (args.Appointment.dateStop == args.SecondAppointment.dateStart)
				{ // args.ap comes before args.second:
					args.Appointment.End = args.SecondAppointment.End;
					args.Appointment.EndTerminator = args.SecondAppointment.EndTerminator;
					foreach (Appointment ap in args.SecondAppointment.Successors)
						args.Appointment.Successors.Add(ap);
				}
				else
				{
					args.Appointment.Start = args.SecondAppointment.Start;
					args.Appointment.BeginTerminator = args.SecondAppointment.BeginTerminator;
				}

				Appointments.Remove(args.SecondAppointment);

				OnAppointmentChanged(new AppointmentEventArgs(args.Appointment, AppointmentChangeReason.Merge, ProposalDbAction.Update));
				OnAppointmentChanged(new AppointmentEventArgs(args.SecondAppointment, AppointmentChangeReason.RemoveMerge, ProposalDbAction.Delete));
			} // if
		} // InvokeMergeAppointments(MergeAppointmentsEventArgs args)
		#endregion

		#region Printing, Metafile, Image Drawing
		/// <summary>
		/// The shadow fades from almost opaque black at the centre to fully transparent black at
		/// the edges.
		/// </summary>
		static readonly Color centerColorShadow = Color.FromArgb(230, Color.Black);
		static readonly Color[] colorsShadow = new Color[] { Color.FromArgb(0, Color.Black) };
		/// <summary>
		/// Shadows are drawn only when enabled and the background is painted, never for ghosts;
		/// with onlyWithBack, timed single-day appointments need their own BackColor to get one.
		/// </summary>
		internal void PaintShadows(Graphics g, IEnumerable<Appointment> aps, int deltaShadow, bool onlyWithBack)
		{
			if (ShowShadows && paintBack)
				foreach (Appointment ap in aps)
				{
					if (!ap.IsGhost)
					{
						bool use;
						if (!onlyWithBack || ap.AllDayEvent || ap.Start.Date != ap.End.Date) use = true;
						else use = !ap.BackColor.IsEmpty;
						if (use) PaintShadows(g, ap, deltaShadow);
					} // if
				} // foreach	
		} // PaintShadows(Graphics g, IEnumerable<Appointment> aps, int deltaShadow, bool onlyWithBack)

		private void PaintShadows(Graphics g, Appointment ap, int deltaShadow)
		{
			foreach (Rectangle rt in GetAppointmentRectangles(ap))
				if (!rt.IsEmpty)
				{
					using (GraphicsPath gpath = CreateAppointmentPath(ap, rt, deltaShadow))
					{
						using (PathGradientBrush brush = new PathGradientBrush(gpath))
						{
							brush.CenterColor = centerColorShadow;
							brush.SurroundColors = colorsShadow;
							// Example: a 100x40 rectangle with deltaShadow 5 has its gradient
							// centre at (X + 52, Y + 22); FocusScales of about 0.86 and 0.67 keep
							// the inner area dark, fading only in the outer band.
							brush.CenterPoint = new Point(rt.X + (rt.Width + deltaShadow) / 2, rt.Y + (rt.Height + deltaShadow) / 2);
							brush.FocusScales = new PointF(1.0f - 3.0f * ((float)deltaShadow / (rt.Width + deltaShadow)),
								1.0f - 3.0f * ((float)deltaShadow / (rt.Height + deltaShadow)));
							using (PrepareGraphics pg = new PrepareGraphics(g))
							{
								g.FillPath(brush, gpath);
							} // using (PrepareGraphics pg...
						} // using (PathGradientBrush brush)
					} // using (GraphicsPath gpath)
				} // if + if
		} // PaintShadows(Graphics g, Appointment ap, int deltaShadow)

		/// <summary>
		/// Outline of the shadow: the rectangle plus a band offset by deltaShadow to the right and
		/// below, with the outer bottom-right corner cut diagonally.
		/// </summary>
		internal virtual GraphicsPath CreateAppointmentPath(Appointment ap, Rectangle rt, int deltaShadow)
		{
			GraphicsPath path = new GraphicsPath();

			path.AddLines(new Point[]
			{
				new Point(rt.X, rt.Y),
				new Point(rt.X, rt.Y + rt.Height),
				new Point(rt.X + deltaShadow, rt.Y + rt.Height + deltaShadow),
				new Point(rt.X + rt.Width + deltaShadow / 2, rt.Y + rt.Height + deltaShadow),
				new Point(rt.X + rt.Width + deltaShadow, rt.Y + rt.Height + deltaShadow / 2),
				new Point(rt.X + rt.Width + deltaShadow, rt.Y + deltaShadow),
				new Point(rt.X + rt.Width, rt.Y)
			});
			return path;
		} // CreateAppointmentPath(Appointment ap, Rectangle rt, int deltaShadow)

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool IsPrinting { get { return printInfo != null; } } // IsPrinting


		/// <summary>
		/// Non-null only inside Print; it switches sizes, scroll bars and background painting for
		/// that pass.
		/// </summary>
		internal PrintInformation printInfo;

		/// <summary>
		/// Layout uses these instead of Width and Height so the same code lays out for the print
		/// bounds while printing.
		/// </summary>
		internal int InternalWidth { get { return printInfo == null ? Width : printInfo.Bounds.Width; } }
		internal int InternalHeight { get { return printInfo == null ? Height : printInfo.Bounds.Height; } }

		public void Print(Graphics graphics, Rectangle rect)
		{
			PrintInformation info =
				new PrintInformation();
			info.Bounds = rect;
			Print(graphics, info);
		} // Print(Graphics graphics, Rectangle rect)

		/// <summary>
		/// Paints one frame into graphics inside info.Bounds: the clip is narrowed to the bounds,
		/// the origin moved to their corner, and the layout rebuilt for the print size before
		/// OnPaint runs. Example: bounds at (50, 100) put what the view draws at (0, 0) at (50,
		/// 100). The finally block restores screen layout, transform and clip even when painting
		/// throws.
		/// </summary>
		public void Print(Graphics graphics, PrintInformation info)
		{
			if (graphics == null) throw new ArgumentNullException("graphics");
			if (info == null) throw new ArgumentNullException("info");
			if (info.Bounds.IsEmpty) throw new ArgumentException(Properties.Resources.ExPrintBoundsNotInitialized, "info");

			Matrix saveTransform = graphics.Transform;
			Region saveClip = graphics.Clip;
			try
			{
				printInfo = info;
				using (Region clip = saveClip.Clone())
					using (Matrix transform = saveTransform.Clone())
					{
						clip.Intersect(info.Bounds);
						graphics.Clip = clip;
						transform.Translate(info.Bounds.X, info.Bounds.Y);
						graphics.Transform = transform;

						beforePrint();
						Resync(true);
						OnPaint(new PaintEventArgs(graphics, info.Bounds));
						afterPrint();
					} // using (transform; clip
			} // try
			finally
			{
				printInfo = null;
				Resync(true);
				graphics.Transform = saveTransform;
				graphics.Clip = saveClip;
			} // try .. finally
		} // Print(Graphics graphics, Rectangle rect)

		internal void baseOnPaint(PaintEventArgs pe)
		{
			// While printing, the base control painting is skipped and only the calendar's own
			// drawing goes to the print graphics.
			if (!IsPrinting) base.OnPaint(pe);
		} // baseOnPaint(PaintEventArgs pe)

		internal bool paintBack
		{
			// Backgrounds, and with them shadows, are painted on screen and in Standard printing
			// mode only.
			get { return !IsPrinting || PrintingMode == PrintingMode.Standard; }
		} // paintBack


		internal virtual void beforePrint() { }
		internal virtual void afterPrint() { }
		#endregion
	} // class BaseCalendar
} // namespace PrivoTra.Calendars
