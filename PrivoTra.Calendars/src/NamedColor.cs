/*
 * Pairs a color with a caption, for use as a busy state or a category. The collection sets each
 * item's back-reference on insert and clears it on delete. Changing the collection, or the color
 * or caption of an item it holds, then makes the owning ComboCalendar resync its busy and category
 * data. The nested converter lets designer serialization emit a call to the public (Color, string)
 * constructor, and two methods render 16-pixel swatch bitmaps.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PrivoTra.Core;

namespace PrivoTra.Calendars
{
	public class NamedColorCollection : ObjectCollection<NamedColor>
	{
		/// <summary>
		/// May be null, in which case resync does nothing.
		/// </summary>
		internal ComboCalendar calendar;
		
		protected override void OnInserted (int index, NamedColor item)
		{
			item.coll = this;
			resync();
		}
		
		/// <summary>
		/// The back-reference is cleared on removal, so later edits to a removed color no longer
		/// trigger a resync.
		/// </summary>
		protected override void OnDeleting (int index, NamedColor item)
		{
			item.coll = null;
		}
		
		protected override void OnDeleted (NamedColor item)
		{
			resync();
		}
		
		internal void resync()
		{
			if (calendar != null)
				calendar.resyncBusyCategory();
		}
	}
	

	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[DefaultProperty("Color")]
	[ComVisible(true)]
	[TypeConverter(typeof(NamedColor.Converter))]
	public class NamedColor
	{
		internal NamedColorCollection coll;
		const int busySize = 16;
		const int categorySize = 16;
		private Color color = Color.Empty;
		private string caption = "";
		
		public NamedColor()
		{
		}
		
		public NamedColor(Color color, string caption)
		{
			if (caption == null) throw new ArgumentNullException("caption");
			
			this.caption = caption;
			this.color = color;
		}
		
		/// <summary>
		/// The caption is the HTML form of the second color: a named color such as Red gives its
		/// name, other colors give a #RRGGBB string.
		/// </summary>
		internal NamedColor(Color color, Color colorName)
		{
			this.caption = ColorTranslator.ToHtml(colorName);
			this.color = color;
		}
		
		internal class Converter : ExpandableObjectConverter
		{
			static readonly Type[] constPars = new Type[]{ typeof(Color), typeof(string) };
			
			public override bool CanConvertTo(ITypeDescriptorContext ctx, Type t)
			{
				// InstanceDescriptor is supported so that generated code can rebuild the object
				// through its constructor.
				if (t == typeof(InstanceDescriptor)) return true;
				return base.CanConvertTo(ctx, t);
			}
			
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					NamedColor nc = (NamedColor)value;
					Type[] pars = constPars;
					object[] vals = new object[] { nc.Color, nc.Caption };
					ConstructorInfo cnstr = typeof(NamedColor).GetConstructor(pars);
					// Passing true marks the descriptor as complete, so no further properties are
					// written; this matches Color and Caption being hidden from serialization.
					return new InstanceDescriptor(cnstr, vals, true);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		
		public override string ToString()
		{
			return Caption;
		}
		
		[Category("Appearance")]
		[Description("Determines busy/free state or a category.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color Color
		{
		    get { return color; }
		    set
		    {
		    	// Assigning an equal value returns early and causes no resync.
		    	if (color == value)
					return;
		    	
		    	color = value;
		    	change();
		    }
		}
		
		[Category("Appearance")]
		[Description("A named color title displayed at right-side of a list")]
		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Caption
		{
		    get { return caption; }
		    set {
		    	if (value == null) throw new ArgumentNullException("value");
		    	
		    	if (caption == value)
					return;
		    	
		    	caption = value;
		    	change();
		    }
		}
		
		void change()
		{
			if (coll != null)
				coll.resync();
		}

		
		/// <summary>
		/// Draws a 1-pixel dark border around a horizontal gradient running from Color to a
		/// slightly darker tone. The caller owns the returned bitmap and must dispose it.
		/// </summary>
		public Bitmap CreateBusyBitmap()
		{
			Bitmap bmp = new Bitmap(busySize, busySize);
			using (Pen p = new Pen(ControlPaint.Dark(Color)))

			using (Brush b = new LinearGradientBrush(
				new Point(1, 1),
				new Point(busySize - 1, 1),
				Color,
				ControlPaint.Dark(Color, 0.04f)))

				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.DrawRectangle(p, 0, 0, busySize - 1, busySize - 1);
					g.FillRectangle(b, 1, 1, busySize - 2, busySize - 2);
				}
			
			return bmp;
		}
		
			
		/// <summary>
		/// Draws an antialiased rounded rectangle with corner radius 3, filled with a vertical
		/// gradient that darkens by 0.2 and outlined in dark. PrepareGraphics resets the pixel
		/// offset mode while it is drawn, and the caller must dispose the returned bitmap.
		/// </summary>
		public Bitmap CreateCategoryBitmap()
		{
			Bitmap bmp = new Bitmap(categorySize, categorySize);
			using (var path = CalendarTools.RoundedRectangle(0, 0, categorySize - 1, categorySize - 1, 3))
			
			using (Pen p = new Pen(ControlPaint.Dark(Color)))

			using (Brush b = new LinearGradientBrush(
				new Point(1, 1),
				new Point(1, categorySize - 1),
				Color,
				ControlPaint.Dark(Color, 0.2f)))

			using (Graphics g = Graphics.FromImage(bmp))
			using(new PrepareGraphics(g)) {
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.FillRectangle(Brushes.Transparent, 0, 0, categorySize, categorySize);
				g.FillPath(b, path);
				g.DrawPath(p, path);
			}
			
			return bmp;
		}
	}
}
