/*
 * Holds one cell value, text and an image index, for a resource. It belongs to at most one
 * ResourceItemCollection at a time. Changing Text or ImageIndex asks the owning collection to
 * resync, and the image list is looked up through the resource that owns that collection. The
 * nested Converter lets the designer write an item as a constructor call in generated code.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;

using PrivoTra.Forms;
using PrivoTra.Forms.Design;
using PrivoTra.Core;
using System.Drawing.Design;

namespace PrivoTra.Calendars
{
	/// <summary>
	/// The ResourceItem class represents the content for a <see cref="PrivoTra.Calendars.ResourceColumn">ResourceColumn</see>.
	/// <para/>
	/// Each item have to define <see cref="PrivoTra.Calendars.ResourceItem.Text">Text</see>
	/// and <see cref="PrivoTra.Calendars.ResourceItem.ImageIndex">ImageIndex</see> properties.
	/// </summary>
	[TypeConverter(typeof(Converter))]
	[DefaultProperty("Text")]
	[DesignTimeVisible(false)]
	[ComVisible(true)]
	public class ResourceItem : IImageListAccessor
	{
		#region Constructors and accessors

		public ResourceItem()
		{
		}

		public ResourceItem(string text)
		{
			this.text = text;
		}

		public ResourceItem(string text, int imageIndex)
			: this(text)
		{
			this.imageIndex = imageIndex;
		}

		/// <summary>Returns <see cref="PrivoTra.Calendars.ResourceItem.Text">Text</see></summary>
		public override string ToString()
		{
			return Text;
		}
		#endregion

		#region Serialization

        /// <summary>
        /// For InstanceDescriptor, the (string) constructor is chosen when ImageIndex is -1, and
        /// the (string, int) constructor otherwise. The generated code then reads like new
        /// ResourceItem("A") or new ResourceItem("A", 2). Passing true marks the constructor call
        /// as describing the whole item.
        /// </summary>
        internal class Converter : ExpandableObjectConverter
        {
            static readonly Type[]
                constPars1 = new Type[] { typeof(string) },
                constPars2 = new Type[] { typeof(string), typeof(int) };

            public override bool CanConvertTo(ITypeDescriptorContext ctx, Type t)
            {
                if (t == typeof(InstanceDescriptor)) return true;
                return base.CanConvertTo(ctx, t);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    ResourceItem item = (ResourceItem)value;
                    Type[] pars;
                    object[] args;

                    if (item.ImageIndex == -1)
                    {
                        pars = constPars1;
                        args = new object[] { item.Text };
                    }
                    else
                    {
                        pars = constPars2;
                        args = new object[] { item.Text, item.ImageIndex };
                    }

                    ConstructorInfo cInfo = typeof(ResourceItem).GetConstructor(pars);

                    InstanceDescriptor idInfo = new InstanceDescriptor(cInfo, args, true);
                    return idInfo;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
		#endregion

		#region Parenthesis

		ResourceItemCollection
			coll = null;

		/// <summary>
		/// An item already in a collection cannot be attached again, so it must be detached before
		/// it is added elsewhere.
		/// </summary>
		internal void attach(ResourceItemCollection newColl)
		{
			if (coll != null) throw new InvalidOperationException(Properties.Resources.ExMultipleCollection);
			coll = newColl;
		}

		internal void detach()
		{
			coll = null;
		}
		#endregion

		#region Text and ImageIndex

        string
            text = "";
        int
            imageIndex = -1;

		/// <summary>Text of the resource item displayed in predetermined columns.</summary>
		[Category("Appearance")]
		[Description("Text resource item displayed in predetermined columns.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				// Setting null is treated as setting "", so replacing "" with null reports no
				// change.
				if (value == null) value = "";
                if (text == value) return;
				text = value;
				change();
			}
		}

		/// <summary>Gets or sets the image list index value of the image displayed on a resource rectangle.</summary>
		[Category("Data")]
		[Description("Gets or sets the image list index value of the image displayed on an resource rectangle.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(PrivoTra.Forms.Design.ImageIndexConverter))]
		[Editor(typeof(PrivoTra.Forms.Design.ImageIndexEditor), typeof(UITypeEditor))]
		public int ImageIndex
		{
			get
			{
				return imageIndex;
			}
			set
			{
				// -1 is the default, and the grid draws an image only for indexes of 0 or more.
				if (value == imageIndex) return;
				imageIndex = value;
				change();
			}
		}
		#endregion

		/// <summary>
		/// The image list comes from the owning resource through the collection. A detached item,
		/// or one whose collection has no resource, gets null.
		/// </summary>
		ImageList IImageListAccessor.GetImageList()
		{
			if (coll != null && coll.resource != null) return ((IImageListAccessor)coll.resource).GetImageList();

			return null;
		}

		/// <summary>
		/// Changes to a detached item raise no resync.
		/// </summary>
		private void change()
		{
			if (coll != null) coll.resync();
		}
	}
}
