/*
 * A Windows Forms control that draws a grid of resource rows and columns under a header strip,
 * with a horizontal scroll bar that moves by whole columns. FirstColumn, FirstResource and
 * RowHeight set the layout, and setting them calls Resync, which repaints, recomputes the scroll
 * range and passes the change on to a parent that implements IResyncable. OnPaint,
 * GetResourceRectangle, GetColumnRectangle and the two hit tests all use the same row and column
 * arithmetic, so a layout change must be made in all of them together. Each paint records which
 * cells had truncated text, and the mouse-move tooltip reads that record. When the grid sits
 * inside a BaseCalendar, the image list and the printing state come from that parent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;
using PrivoTra.Core;
using System.Runtime.InteropServices;
using PrivoTra.Calendars.Design;

namespace PrivoTra.Calendars
{
	[ComVisible(true)]
	[DesignerCategory("code")]
	[Designer(typeof(BaseCalendarDesigner))]
	public class ResourceGrid : Control, IResyncable
	{
		#region Construction and accessors

		/// <summary>
		/// The public constructor creates its own collection and sets the collection's parent to
		/// this grid; the internal constructor takes a caller's collection and leaves its parent as
		/// it is.
		/// </summary>
		public ResourceGrid()
		{
			init();

			resources = new ResourceCollection();
			resources.parent = this;
		}

		internal ResourceGrid(ResourceCollection resources)
		{
			init();
			this.resources = resources;
		}

		/// <summary>
		/// Both constructors run this. It links the column collection back to the grid, turns on
		/// custom double-buffered painting, and adds the horizontal scroll bar as a child control
		/// with its Scroll handler.
		/// </summary>
		private void init()
		{
			columns.grid = this;

			// triple buffering
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);

			SetStyle(ControlStyles.ResizeRedraw, true);
			// The grid does not take focus, but with UserMouse it still handles the mouse itself,
			// for selection, tooltips and clicks.
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.UserMouse, true);

			hScroll = new HScrollBar();
			hScroll.Scroll += new ScrollEventHandler(HScroll_Scroll);
			Controls.Add(hScroll);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new string Text
		{
			get
			{
				return base.Text;
			}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			resizeScrollbars();

			PrivoTra.Forms.Demo.Show(true);
		}

		/// <summary>
		/// Before the handle exists, the scroll bar is not laid out or re-ranged. After that, every
		/// resize recomputes the scroll range and notifies the parent with reload set.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (IsHandleCreated)
			{
				resizeScrollbars();
				Resync(true);
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
			{
				resizeScrollbars();
				Resync(true);
			}
		}

		#endregion

		HScrollBar hScroll;

		ResourceCollection resources;

		#region Columns, ScrollBars

		private readonly ResourceColumnCollection columns = new ResourceColumnCollection();

		[Category("Data")]
		[Description(@"This property contains a collection of ResourceColumn objects defining ways to display information in corresponding columns of a grid.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ResourceColumnCollection Columns
		{
			get { return columns; }
		}

		/// <summary>
		/// Initializes the scrollbars according to the widths of the columns.
		/// </summary>
		private void initScrollBars()
		{
			int size = 0, head = 0;
			for (int col = 0; col < Columns.Count; col++)
			{
				int width = Columns[col].Width + 1;
				if (col < FirstColumn) head += width;
				size += width;
			}

			hScroll.SmallChange = Width;
			hScroll.LargeChange = Width;

			hScroll.Minimum = 0;
			hScroll.Maximum = size;
			hScroll.Value = head;
			hScroll.Enabled = FirstColumn > 0 || Width < size;
		}

		/// <summary>
		/// Each scroll event is turned into a new FirstColumn. NewValue is then replaced by that
		/// column's pixel offset, so the thumb always stops on a column boundary instead of where
		/// the user dropped it.
		/// </summary>
		private void HScroll_Scroll(object sender, ScrollEventArgs args)
		{
			int head;

			switch (args.Type)
			{
				case ScrollEventType.SmallDecrement:
					if (FirstColumn > 0)
					{
						int newCol = FirstColumn - 1;
						this.FirstColumn = newCol;
					}
					break;

				case ScrollEventType.SmallIncrement:
					if (FirstColumn < Columns.Count - 1)
					{
						int newCol = FirstColumn + 1;
						this.FirstColumn = newCol;
					}
					break;

				// Walks left from the column before FirstColumn, adding widths until about one
				// visible page is covered. For example, with Width 250, FirstColumn 3 and columns
				// 100 wide: right becomes 101, then 202 (newCol 1), then 303, which stops the
				// walk, so FirstColumn becomes 1.
				case ScrollEventType.LargeDecrement:
					{
						// With FirstColumn at 0, newCol is -1 and there is nothing to scroll back to.
						int newCol = FirstColumn - 1;
						if (newCol < 0) break;
						int right = Columns[newCol].Width + 1;
						while (newCol > 0)
						{
							right += Columns[newCol - 1].Width + 1;
							if (right >= Width) { break; }
							--newCol;
						}
						if (newCol >= 0) this.FirstColumn = newCol;
					}
					break;

				// Starts with the current first column's width and moves right until the
				// accumulated width reaches Width or the last column is reached. For example, with
				// Width 250, columns 100 wide and FirstColumn 0: 101, then 202, then 303 reaches
				// the width, so FirstColumn becomes 2.
				case ScrollEventType.LargeIncrement:
					{
						int newCol = FirstColumn, right = Columns[newCol++].Width + 1;
						while (newCol < Columns.Count)
						{
							right += Columns[newCol].Width + 1;
							if (right >= Width || newCol >= Columns.Count - 1) break;
							newCol++;
						}
						if (newCol < Columns.Count) this.FirstColumn = newCol;
					}
					break;

				case ScrollEventType.ThumbTrack:
					// Maximum - LargeChange + 1 is the largest value a WinForms scroll bar
					// reports, so this branch handles the thumb dragged fully to the right. It
					// picks the leftmost column from which the tail of the grid fills the width.
					if (args.NewValue == hScroll.Maximum - hScroll.LargeChange + 1)
					{
						// focus on the last col (it may not fit)
						int lastCol = Columns.Count - 1, last = Columns[lastCol].Width + 1;
						while (lastCol > 0)
						{
							last += Columns[lastCol - 1].Width + 1;
							if (last >= Width) { break; }
							--lastCol;
						}
						if (lastCol >= 0) this.FirstColumn = lastCol;
					}
					else
					{
						// Picks the column that contains the pixel at NewValue. For example, with
						// columns 100 wide and NewValue 150, the sums are 101 and then 202, so
						// curCol is 2 and FirstColumn becomes 1.
						int curCol = 0, wholeW = 0;
						while (curCol < Columns.Count && wholeW < args.NewValue + 1)
							wholeW += Columns[curCol++].Width + 1;
						this.FirstColumn = curCol - 1;
					}
					break;

				default:
					break;
			}

			head = 0;
			for (int col = 0; col < FirstColumn; col++)
				head += Columns[col].Width + 1;

			args.NewValue = head;
		}

		[Category("Appearance")]
		[DefaultValue(ScrollBars.Both)]
		[Description("Which scroll bars should appear resource grid control.")]
		public ScrollBars ScrollBars
		{
			// While the parent is printing, this reports None whatever value is stored.
			get
			{
				if (IsPrinting) return ScrollBars.None;
				return scrollBars;
			}

			set
			{
				if (scrollBars == value) return;
				scrollBars = value;

				// Only a horizontal bar exists, so Both and Horizontal show it, and Vertical and
				// None hide it.
				switch (ScrollBars)
				{
					case ScrollBars.Both:
						hScroll.Visible = true;
						break;
					case ScrollBars.Horizontal:
						hScroll.Visible = true;
						break;
					case ScrollBars.Vertical:
						hScroll.Visible = false;
						break;
					case ScrollBars.None:
						hScroll.Visible = false;
						break;
				}

				Invalidate();
				resizeScrollbars();
			}
		}

		/// <summary>
		/// Places the bar along the bottom edge, across the full width, at the system scroll bar
		/// height. When that height is 0 the bounds are left unchanged. The range is recomputed in
		/// either case.
		/// </summary>
		private void resizeScrollbars()
		{
			if (!Visible) return;

			int hHeight = IsPrinting ? 0 : HorizontalScrollBarHeight;
			if (hHeight > 0) hScroll.SetBounds(0, Height - hHeight, Width, hHeight);

			initScrollBars();
		}

		private ScrollBars scrollBars = ScrollBars.Both;

		/// <summary>
		/// This is the strip kept at the bottom for the scroll bar. Row layout and hit testing
		/// treat anything inside it as outside the grid.
		/// </summary>
		private int HorizontalScrollBarHeight
		{
			get
			{
				if (!IsPrinting && (scrollBars == ScrollBars.Both || scrollBars == ScrollBars.Horizontal)) return SystemInformation.HorizontalScrollBarHeight;
				return 0;
			}
		}

		/// <summary>
		/// For example, with Width 300 and two columns of 150: 301 - 151 - 151 = -1, so a scroll
		/// bar is needed. With one column or none, this never asks for a scroll bar.
		/// </summary>
		internal bool IsHScrollRequired()
		{
			if (Columns.Count <= 1) return false;

			int width = Width + 1;
			foreach (ResourceColumn col in Columns)
			{
				width -= col.Width + 1;
				if (width < 0) return true;
			}
			return false;
		}
		#endregion

		#region Resources

		[Category("Data")]
		[Description(@"This property contains a collection of Resource objects representing rows of a grid.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ResourceCollection Resources
		{
			get { return resources; }
		}
		#endregion

		ImageList imageList = null;

		[Category("Appearance")]
		[Description("Gets or sets the ImageList that contains the images displayed in a resource rectangle.")]
		[DefaultValue(null)]
		public ImageList ImageList
		{
			// A BaseCalendar parent's list takes precedence over the local field, and the setter
			// refuses a value while the grid has such a parent.
			get
			{
				BaseCalendar cal = Parent as BaseCalendar;
				if (cal != null) return cal.ImageList;
				return imageList;
			}

			set
			{
				if (Parent is BaseCalendar) throw new InvalidOperationException(Properties.Resources.ExSettingNotAllowed);

				imageList = value;
				Invalidate();
			}
		}

		/// <summary>
		/// A rowHeight of 0 means the height comes from the font: Font.GetHeight() + 7.
		/// </summary>
		int rowHeight = 0, firstResource = 0, firstColumn = 0;

		[Category("Appearance")]
		[DefaultValue(0)]
		[Description("Determines heights of lines (resources) in pixels.")]
		public int RowHeight
		{
			get
			{
				return rowHeight;
			}
			set
			{
				if (rowHeight == value) return;

				rowHeight = value;
				Resync(true);
			}
		}

		[Category("Appearance")]
		[DefaultValue(0)]
		[Description("Determines an index of the first resource visible in a grid.")]
		public int FirstResource
		{
			get
			{
				return firstResource;
			}
			set
			{
				if (firstResource == value) return;

				firstResource = value;
				Resync(true);
			}
		}

		[Category("Appearance")]
		[DefaultValue(0)]
		[Description("Determines an index of the first column visible in a grid.")]
		public int FirstColumn
		{
			get
			{
				return firstColumn;
			}
			set
			{
				// Column scrolling passes reload=false to Resync. RowHeight and FirstResource
				// changes pass true.
				if (firstColumn == value) return;

				firstColumn = value;
				Resync(false);
			}
		}

		/// <summary>
		/// When this is 0, the header is one row tall and the extra 7-pixel band under the header
		/// is not drawn.
		/// </summary>
		internal int headerHeight = 0;

		/// <summary>
		/// Font used to display a header in an upper part of a control.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		[Description("Font used to display a header in an upper part of a control.")]
		public Font HeaderFont
		{
			get
			{
				return headerFont;
			}

			set
			{
				headerFont = value;
				Invalidate();
			}
		}

		#region Colors

		Font headerFont = null;
		Color lineColor = SystemColors.ControlDark;
		Color selectedColor = SystemColors.Highlight;
		int selectedResource = -1;
		Color labelColor = SystemColors.Control, labelColorSecond = SystemColors.Control;
		Color headerColor = SystemColors.Control;

		[Category("Colors")]
		[Description("Color of grid line, lines separating the resources and columns")]
		[DefaultValue(typeof(Color), "ControlDark")]
		public Color LineColor
		{
			get
			{
				return lineColor;
			}

			set
			{
				if (lineColor == value) return;

				lineColor = value;
				Invalidate();
			}
		}

		[Category("Colors")]
		[DefaultValue(typeof(Color), "Highlight")]
		[Description("Selected resource's color.")]
		public Color SelectedColor
		{
			get
			{
				return selectedColor;
			}

			set
			{
				if (selectedColor == value) return;

				selectedColor = value;
				Invalidate();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedResource
		{
			get
			{
				// Reports -1 when the stored index is no longer inside Resources, for example
				// after rows are removed.
				if (selectedResource >= Resources.Count) return -1;
				return selectedResource;
			}

			set
			{
				// Any value is stored. The change event and repaint happen only when the value is
				// below Resources.Count, and negative values pass that check.
				if (selectedResource == value) return;

				selectedResource = value;
				if (selectedResource < Resources.Count)
				{
					OnSelectedResourceChanged(EventArgs.Empty);
					Invalidate();
				}
			}
		}

		[Category("Property Changed")]
		[Description("An event raized after the SelectedResource property change")]
		public event EventHandler SelectedResourceChanged;

		protected virtual void OnSelectedResourceChanged(EventArgs args)
		{
			if (SelectedResourceChanged != null) SelectedResourceChanged(this, args);
		}

		[Category("Colors")]
		[DefaultValue(typeof(Color), "Control")]
		[Description("Determines a default background color of a grid.")]
		public Color LabelColor
		{
			get
			{
				return labelColor;
			}

			set
			{
				if (labelColor == value) return;
				// When both label colors are equal, which gives a plain fill, the second color
				// follows the first so the fill stays plain.
				if (labelColor == labelColorSecond) labelColorSecond = value;

				labelColor = value;
				Invalidate();
			}
		}

		[Category("Colors")]
		[Description("Second color for a resource label property used for linear gradient")]
		public Color LabelColorSecond
		{
			get
			{
				return labelColorSecond;
			}

			set
			{
				if (labelColorSecond == value) return;

				labelColorSecond = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The designer writes LabelColorSecond only when it differs from LabelColor, that is, only
		/// when a gradient is in use.
		/// </summary>
		public bool ShouldSerializeLabelColorSecond()
		{
			return labelColor != labelColorSecond;
		}

		[Category("Colors")]
		[DefaultValue(typeof(Color), "Control")]
		[Description("Determines a default header background color of a grid.")]
		public Color HeaderColor
		{
			get
			{
				return headerColor;
			}

			set
			{
				if (headerColor == value) return;

				headerColor = value;
				// Transparent turns on transparent back color support and makes the control's
				// BackColor transparent. Any other color turns the support off but leaves
				// BackColor as it was.
				if (HeaderColor == Color.Transparent)
				{
					SetStyle(ControlStyles.SupportsTransparentBackColor, true);
					base.BackColor = Color.Transparent; 
				}
				else SetStyle(ControlStyles.SupportsTransparentBackColor, false); 

				Invalidate();
			}
		}
		#endregion

		#region Events

		[Category("Action")]
		[Description("Event is raised when user clicks on the resource row.")]
		public event EventHandler<ResourceClickEventArgs> ResourceClick;

		protected virtual void OnResourceClick(ResourceClickEventArgs args)
		{
			if (ResourceClick != null) ResourceClick(this, args);
		}
		#endregion

		#region Rectangles

		/// <summary>
		/// The grid first repaints and re-ranges itself, then forwards the reload flag to a parent
		/// that implements IResyncable.
		/// </summary>
		internal void Resync(bool reload)
		{
			Invalidate();
			initScrollBars();

			IResyncable resyncable = Parent as IResyncable;
			if (resyncable != null) resyncable.Resync(reload);
		}

		void IResyncable.Resync(bool reload)
		{
			Resync(reload);
		}

		bool IResyncable.AllowNoResources
		{
			get { return true; }
		}
		#endregion

		#region Drawing the control

		/// <summary>
		/// The index is a position in Resources and is mapped to the row's visible position. Rows
		/// scrolled above FirstResource, and rows starting at or below the scroll bar strip, give
		/// Rectangle.Empty.
		/// </summary>
		public Rectangle GetResourceRectangle(int index)
		{
			if (0 > index || index >= Resources.Count) throw new ArgumentOutOfRangeException("index");

			index = Resources[index].VisibleIndex;

			if (index < FirstResource) return Rectangle.Empty;

			int height;
			if (RowHeight == 0) height = (int)Font.GetHeight() + 7;
			else height = RowHeight;

			return GetResourceRectangle(index, height);
		}

		private Rectangle GetResourceRectangle(int visibleIndex, int height)
		{
			int top;
			// For example, with height 20, headerHeight 0, FirstResource 2 and visibleIndex 5: top
			// is 20 + 20 * 3 = 80, and the row spans the full control width.
			if (headerHeight == 0) top = height; else top = headerHeight + 7 - 1;
			top += height * (visibleIndex - FirstResource);
			if (top >= Height - HorizontalScrollBarHeight) return Rectangle.Empty;

			return new Rectangle(0, top, Width, height);
		}

		/// <summary>
		/// Walks from FirstColumn using the same widths as OnPaint. The last column, and any column
		/// that crosses the right edge, ends at Width. For example, with Width 250, columns 100
		/// wide, FirstColumn 1 and column 3, the result is (202, 0, 48, Height). Columns before
		/// FirstColumn or past the edge give Empty.
		/// </summary>
		public Rectangle GetColumnRectangle(int column)
		{
			if (FirstColumn <= column)
			{
				int left = 0, right = Width;
				for (int col = FirstColumn; col <= column && left < Width; col++)
				{
					right = left + Columns[col].Width + 1;
					if (col == Columns.Count - 1 || right >= Width) right = Width;

					if (col == column) return new Rectangle(left, 0, right - left, Height);

					left = right;
				}
			}

			return Rectangle.Empty;
		}

		/// <summary>
		/// This is the inverse of the row layout, and it returns the resource's Index rather than
		/// its visible position. For example, with row height 20, headerHeight 0, FirstResource 2
		/// and y 65: 45 / 20 = 2, so the result is Visible[4].Index. It returns -1 for the header,
		/// the scroll bar strip and the area below the last row.
		/// </summary>
		public int HitResourceTest(int y)
		{
			int height;
			if (RowHeight == 0) height = (int)Font.GetHeight() + 7;
			else height = RowHeight;

			if (y >= Height - HorizontalScrollBarHeight) return -1;

			if (headerHeight == 0) y -= height; else y -= headerHeight + 7;
			if (y < 0) return -1;

			int visibleRes = y / height + FirstResource;
			if (visibleRes >= Resources.Visible.Count) return -1;

			return Resources.Visible[visibleRes].Index;
		}

		/// <summary>
		/// Uses the same column bounds as GetColumnRectangle and matches x when left &lt;= x &lt;
		/// right. It returns -1 to the left of 0 or past the last drawn column.
		/// </summary>
		public int HitColumnTest(int x)
		{
			for (int col = 0, right = Width, current = FirstColumn; current < Columns.Count && col < right; current++)
			{
				int next = col + Columns[current].Width + 1;
				if (current == Columns.Count - 1 || next >= right) next = right;

				if (col <= x && x < next) return current;

				col = next;
			}
			return -1;
		}

		private bool IsPrinting
		{
			get
			{
				BaseCalendar cal = Parent as BaseCalendar;
				if (cal != null) return cal.IsPrinting;
				return false;
			}
		}

		/// <summary>
		/// Backgrounds and fills are painted except while the parent prints in a mode other than
		/// Standard.
		/// </summary>
		private bool paintBack
		{
			get
			{
				BaseCalendar cal = Parent as BaseCalendar;
				if (cal != null) return !cal.IsPrinting || cal.PrintingMode == PrintingMode.Standard;
				return true;
			}
		}

		int cacheRowHeight;

		/// <summary>
		/// Holds the keys, from GetNoFitIndex, of cells whose text was cut off during the last
		/// paint. setTipBox reads it, so tooltips reflect whatever was last drawn.
		/// </summary>
		readonly SetOf<int>
			noFittedRes = new SetOf<int>();

		protected override void OnPaint(PaintEventArgs e)
		{
			noFittedRes.Clear();

			Graphics gr = e.Graphics;
			if (!IsPrinting) base.OnPaint(e);

			if (RowHeight == 0) cacheRowHeight = (int)Font.GetHeight() + 7;
			else cacheRowHeight = RowHeight;

			// bottomHeight is where the header ends. With an explicit header height, a 7-pixel
			// band filled with the Window color sits below the header, and lowestHeight moves to
			// the band's bottom so the label gradient starts after it.
			int bottomHeight = headerHeight;
			if (bottomHeight == 0) bottomHeight = cacheRowHeight;
			int lowestHeight = bottomHeight + 1;
			Rectangle rect = new Rectangle(0, bottomHeight, Width, 7);
			using (Pen pen = new Pen(LineColor))
			{
				if (headerHeight > 0)
				{
					if (paintBack)
					{
						using (Brush brush = new SolidBrush(SystemColors.Window))
							gr.FillRectangle(brush, rect);
					}
					gr.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
					lowestHeight = rect.Bottom;
				}
				gr.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
			}

			// background
			if (HeaderColor != Color.Transparent && paintBack)
			{
				using (Brush brush = new SolidBrush(HeaderColor))
					gr.FillRectangle(brush, 0, 0, Width, bottomHeight);
			}
			if (Height > lowestHeight && paintBack)
				CalendarTools.FillRectangle(gr, new Rectangle(0, lowestHeight, Width, Height - lowestHeight), LabelColor, LabelColorSecond, false);
				
			// top and bottom record the first and last row drawn, so each column's vertical
			// separator covers only the rows and not empty space.
			int left = 0, top = 0, bottom = 0, right = Width;
			for (int index = FirstColumn; index < Columns.Count && left < Width; index++)
			{
				ResourceColumn col = Columns[index];
				int next = left + col.Width + 1;
				if (index == Columns.Count - 1 || next >= right) next = right;

				using (Pen linePen = new Pen(LineColor), titlePen = new Pen(ForeColor))
				using (Brush titleBrush = new SolidBrush(ForeColor))
				using (StringFormat format = new StringFormat(StringFormatFlags.DisplayFormatControl | StringFormatFlags.NoWrap))
				{
					format.Trimming = StringTrimming.EllipsisCharacter;
					CalendarTools.SetAlignment(format, col.CaptionAlign);

					Rectangle titleRect = new Rectangle(left, 0, next - left - 1, bottomHeight);
					gr.DrawString(col.Caption, HeaderFont != null ? HeaderFont : Font, titleBrush, titleRect, format);
					gr.DrawLine(titlePen, next, 0, next, bottomHeight);

					// resources
					for (int vis = FirstResource; vis < Resources.Visible.Count; vis++)
					{
						Rectangle child = GetResourceRectangle(vis, cacheRowHeight);
						if (child == Rectangle.Empty)
						{
							break;
						}

						Resource res = Resources.Visible[vis];
						bool sel = (res.Index == SelectedResource);

						child.X = left;
						child.Width = next - left;

						string text = "";
						int imgr = -1;
						// DataIndex 0 shows the resource's own text and image, and a positive
						// index shows that entry of SubItems. An index out of range leaves the
						// cell blank with no image.
						if (col.DataIndex == 0)
						{
							text = res.Text;
							imgr = res.ImageIndex;
						}
						else if (0 < col.DataIndex && col.DataIndex < res.SubItems.Count)
						{
							ResourceItem item = res.SubItems[col.DataIndex];
							text = item.Text;
							imgr = item.ImageIndex;
						}

						// fill
						if ((sel || res.BackColor != Color.Empty) && paintBack)
							using (Brush brush = new SolidBrush(sel ? SelectedColor : res.BackColor))
								gr.FillRectangle(brush, child);

						gr.DrawLine(linePen, child.Left, child.Bottom, child.Right, child.Bottom);

						bottom = child.Bottom;
						if (vis == FirstResource) top = child.Top;

						// Adds a 2-pixel inset on every side before drawing the image and the
						// text.
						child.Inflate(-2, -2);

						if (ImageList != null)
						{
							if (imgr >= 0)
							{
								// The image is centered vertically and drawn only if at least 40
								// pixels remain. Its width is taken from the text area on the
								// ImageAlign side. An ImageAlign other than Left or Right throws.
								int width = ImageList.ImageSize.Width, rectTop = child.Top + (child.Height - ImageList.ImageSize.Height) / 2;
								if (child.Width - width >= 40)
								{
									int imgrLeft;
									switch (col.ImageAlign)
									{
										case ImageHAlign.Left:
											imgrLeft = child.Left;
											child.X += width;
											child.Width -= width;
											break;
										case ImageHAlign.Right:
											child.Width -= width;
											imgrLeft = child.Right;
											break;
										default: throw new InvalidOperationException();
									}

									// While printing, the image is drawn with DrawImage on the
									// target Graphics instead of ImageList.Draw.
									if (IsPrinting)
									{
										Image drawnImg = ImageList.Images[imgr];
										gr.DrawImage(drawnImg, imgrLeft, rectTop);
									}
									else ImageList.Draw(gr, imgrLeft, rectTop, imgr);
								}
							}
						}

						if (child.Width > 0 && !string.IsNullOrEmpty(text))
						{
							Brush brush = (sel ? SystemBrushes.ActiveCaptionText : titleBrush);
							using (StringFormat sf = new StringFormat(StringFormatFlags.DisplayFormatControl | StringFormatFlags.NoWrap))
							{
								CalendarTools.SetAlignment(sf, col.TextAlign);
								sf.Trimming = StringTrimming.EllipsisCharacter;

								gr.DrawString(text, Font, brush, child, sf);

								// MeasureString uses the same size and format as the draw call.
								// Fewer fitted characters than text.Length means an ellipsis was
								// shown, so the cell is recorded for the tooltip.
								int chars, lines;
								gr.MeasureString(text, Font, child.Size, sf, out chars, out lines);
								if (chars < text.Length) noFittedRes.Add(GetNoFitIndex(res.Index, index));
							}
						}
					}

					gr.DrawLine(linePen, next, top, next, bottom);
				}
				left = next;
			}
		}

		/// <summary>
		/// Clips to rect and moves the origin to its corner, so OnPaint's coordinates, which run
		/// from 0 to the control's Width and Height, land inside rect. The caller's transform and
		/// clip are restored in finally even when painting throws.
		/// </summary>
		internal void Print(Graphics graphics, Rectangle rect)
		{
			Matrix m = graphics.Transform;
			Region r = graphics.Clip;
			try
			{
				using (Region rCopy = r.Clone())
				using (Matrix mCopy = m.Clone())
				{
					rCopy.Intersect(rect);
					graphics.Clip = rCopy;

					mCopy.Translate(rect.X, rect.Y);
					graphics.Transform = mCopy;
					OnPaint(new PaintEventArgs(graphics, rect));
				}
			}
			finally
			{
				graphics.Transform = m;
				graphics.Clip = r;
			}
		}

		/// <summary>
		/// For example, with 4 columns, resource 3 and column 2, the key is 3 * 4 + 2 = 14. Keys
		/// are unique per cell while the column count stays the same.
		/// </summary>
		private int GetNoFitIndex(int resource, int column)
		{
			return resource * Columns.Count + column;
		}
		#endregion

		/// <summary>
		/// A left-button press or drag selects the row under the pointer. Pointing at the header or
		/// at empty space leaves the selection unchanged.
		/// </summary>
		private void mouseEvent(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				int res = HitResourceTest(e.Y);
				if (res >= 0) SelectedResource = res;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			mouseEvent(e);

			setTipBox(e.X, e.Y);
		}

		PrivoTra.Forms.TipBox tipBox = new PrivoTra.Forms.TipBox();

		/// <summary>
		/// When the cell under the pointer is in noFittedRes, the SubItems entry at the hit
		/// column's index is shown over the cell's screen rectangle. Otherwise the parameterless
		/// MouseMove is called on the tip box.
		/// </summary>
		private void setTipBox(int x, int y)
		{
			int resIdx = HitResourceTest(y);
			if (resIdx < 0) return;

			Resource resource = Resources[resIdx];

			int col = HitColumnTest(x);
			if (col < 0) return;

			string text = "";
			if (col < resource.SubItems.Count && noFittedRes.Contains(GetNoFitIndex(resIdx, col)))
				text = resource.SubItems[col].Text;

			Rectangle rect = GetResourceRectangle(resIdx);
			rect.Intersect(GetColumnRectangle(col));

			if (string.IsNullOrEmpty(text)) tipBox.MouseMove();
			else tipBox.MouseMove(RectangleToScreen(rect), text, Font);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			mouseEvent(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			invokeClick(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			invokeClick(e);
		}

		/// <summary>
		/// Single and double clicks both raise ResourceClick. The resource index can be -1, and the
		/// column is null when the pointer is outside every column.
		/// </summary>
		private void invokeClick(MouseEventArgs e)
		{
			int colIdx = HitColumnTest(e.X);
			ResourceColumn col = (colIdx < 0 ? null : Columns[colIdx]);
			OnResourceClick(new ResourceClickEventArgs(HitResourceTest(e.Y), col, this, e));
		}
	}
}
