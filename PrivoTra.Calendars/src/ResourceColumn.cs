/*
 * Describes one column of a resource list as a designer component with a caption, data index,
 * width and alignments. Each setter stores its value and, once the column is attached to a
 * ResourceColumnCollection, asks that collection to resync. A column belongs to at most one
 * collection at a time: attach links it and detach unlinks it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using PrivoTra.Core;
using System.Resources;
using PrivoTra.Properties;

namespace PrivoTra.Calendars {
	[DesignerCategory("code")]
	[ComVisible(true)]
	[DefaultProperty("Caption"), ToolboxItem(false), DesignTimeVisible(false)]
	public class ResourceColumn: Component {
		public ResourceColumn() {
		}

		/// <summary>
		/// Sets fields directly, so a null caption stays null here, unlike the Caption setter,
		/// which turns null into an empty string.
		/// </summary>
		public ResourceColumn(string caption, int dataIndex) {
			this.caption = caption;
			this.dataIndex = dataIndex;
		}

		public override string ToString() {
			return Caption;
		}

		#region Properties

		[Category("Appearance"), DefaultValue("")]
		[Description("A resource column title displayed as a header in an upper part of a list.")]
		[Localizable(true)]
		public string Caption {
			get {
				return caption;
			}
			set {
				// Storing null as an empty string lets the equality check and ToString compare
				// against "".
				if(value == null)
					value = "";
				if(caption == value)
					return;
				caption = value;
				change(false);
				// Caption is the only property that also calls MarkChangeKey on the owning
				// collection.
				if(coll != null)
					coll.MarkChangeKey();
			}
		}

		[Category("Appearance"), DefaultValue(-1)]
		[Description("Get or set an index of data displayed by this column and contained by a SubItems collection of an Resource object.")]
		public int DataIndex {
			get {
				return dataIndex;
			}
			set {
				if(dataIndex == value)
					return;
				dataIndex = value;
				change(false);
			}
		}

		[Category("Appearance"), DefaultValue(50)]
		[Description("Get or set a width of a column displayed on a list.")]
		public int Width {
			get {
				return width;
			}
			set {
				if(width == value)
					return;
				width = value;
				// Width is the only property that passes true, asking the collection to reload
				// rather than only resync.
				change(true);
			}
		}

		[Category("Appearance"), DefaultValue(ContentAlignment.MiddleLeft)]
		[Description("Gets or sets the alignment of text in the resource box.")]
		public ContentAlignment TextAlign {
			get {
				return textAlign;
			}
			set {
				if(textAlign == value)
					return;
				textAlign = value;
				change(false);
			}
		}

		[Category("Appearance"), DefaultValue(ContentAlignment.MiddleCenter)]
		[Description("Gets or sets the alignment of the resource caption box")]
		public ContentAlignment CaptionAlign {
			get {
				return captionAlign;
			}
			set {
				if(captionAlign == value)
					return;
				captionAlign = value;
				change(false);
			}
		}

		[Category("Appearance"), DefaultValue(ImageHAlign.Left)]
		[Description("Determines a portion of a resource item rectangle to draw images in.")]
		public ImageHAlign ImageAlign {
			get {
				return imageAlign;
			}
			set {
				imageAlign = value;
				change(false);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Tag {
			get {
				return tag;
			}
			set {
				tag = value;
			}
		}

		#endregion

		/// <summary>
		/// While detached this does nothing, so changes are only stored.
		/// </summary>
		private void change(bool reload) {
			if(coll != null)
				coll.resync(reload);
		}

		internal void attach(ResourceColumnCollection newColl) {
			// A column that is already in a collection throws here, so it must be detached before
			// it is added to another.
			if(coll != null)
				throw new InvalidOperationException(Resources.ExMultipleCollection);
			
			coll = newColl;
			// An unset index of -1 takes the position the new collection reports for this column.
			// For example, a column at position 2 gets DataIndex 2. An index set explicitly is
			// kept.
			if(dataIndex == -1)
				dataIndex = newColl.IndexOf(this);
		}

		internal void detach() {
			coll = null;
		}

		object tag;
		ResourceColumnCollection coll;
		string caption = "";
		int dataIndex = -1;
		int width = 50;
		ContentAlignment textAlign = ContentAlignment.MiddleLeft;
		ContentAlignment captionAlign = ContentAlignment.MiddleCenter;
		ImageHAlign imageAlign = ImageHAlign.Left;
	}

}
