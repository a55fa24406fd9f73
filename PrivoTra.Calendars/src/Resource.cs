/*
 * Resource models a calendar resource whose title and image live in ResourceItem entries, and
 * ResourceCollection and ResourceColumnCollection own resources and grid columns. A Resource keeps
 * one loose item until SubItems is first read, then moves it into a collection. Setters that
 * change what is drawn call change(), which reaches the owning collection's resync and marks its
 * Visible view dirty. Index and VisibleIndex ask that view to Check before returning their cached
 * numbers. The nested Converter lets the forms designer rebuild a resource through a constructor,
 * and column changes are forwarded to the owning ResourceGrid.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using PrivoTra.Forms.Design;

namespace PrivoTra.Calendars
{
    [ComVisible(true), DesignTimeVisible(false), DefaultProperty("Text")]
    [TypeConverter(typeof(Converter))]
    public class Resource : IImageListAccessor
    {
        /// <summary>
        /// Stays null until SubItems is read; until then resItem carries the single item's text and
        /// image.
        /// </summary>
        private ResourceItemCollection subItems;
        /// <summary>
        /// Moved into subItems and set to null on the first SubItems access, so only one of the two
        /// fields holds the first item at a time.
        /// </summary>
        private ResourceItem resItem;
        private bool forceEmpty;
        private object tag;
        private ResourceCollection coll;

        /// <summary>
        /// Both indices are -1 while the resource belongs to no collection; detach puts them back
        /// to -1.
        /// </summary>
        internal int index = -1;
        internal int visibleIndex = -1;

        private Color backColor = Color.Empty;
        private bool visible = true;
        private String organizer = "";

        public Resource()
        {
        }

        public Resource(String text)
        {
            // Written through item rather than Text, so no resync runs; a new resource has no
            // collection yet anyway.
            item.Text = text;
        }

        public Resource(String text, Color backColor)
            : this(text)
        {
            this.backColor = backColor;
        }

        public Resource(String text, Color backColor, bool forceEmpty)
            : this(text, backColor)
        {
            this.forceEmpty = forceEmpty;
        }

        /// <summary>
        /// Once sub-items exist, their texts are joined with " | ", so items "Room A" and "East"
        /// give "Room A | East"; otherwise this is just Text.
        /// </summary>
        public override String ToString()
        {
            if (subItems != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (ResourceItem item in SubItems)
                {
                    if (sb.Length > 0) sb.Append(" | ");
                    sb.Append(item.Text);
                }
                return sb.ToString();
            }

            return Text;
        }

		#region Public

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Appearance"), Description("Collection of text information displayed in columns for a resource.")]
        public ResourceItemCollection SubItems
        {
            // On first access the loose resItem becomes element 0, so text set before this call is
            // kept.
            get
            {
                if (subItems == null)
                {
                    subItems = new ResourceItemCollection();
                    subItems.resource = this;
                    if (resItem != null)
                    {
                        subItems.Add(resItem);
                        resItem = null;
                    }
                }
                return subItems;
            }
        }

        /// <summary>
        /// The collection is written out only with two or more items; zero or one item is covered
        /// by the Text constructor and ImageIndex.
        /// </summary>
        public bool ShouldSerializeSubItems()
        {
            return !simpleItems;
        }

        /// <summary>
        /// Reading this can change state: it creates resItem, or adds a blank item when subItems
        /// exists but is empty.
        /// </summary>
        private ResourceItem item
        {
            get
            {
                if (subItems == null)
                {
                    if (resItem == null) resItem = new ResourceItem();
                    return resItem;
                }
                else
                {
                    if (SubItems.Count == 0) SubItems.Add(new ResourceItem());
                    return SubItems[0];
                }
            }
        }

        /// <summary>
        /// True for zero or one item, the case the converter and ShouldSerializeImageIndex handle
        /// without the SubItems collection.
        /// </summary>
        private bool simpleItems
        {
            get
            {
                return (subItems == null) || (subItems.Count <= 1);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Appearance"), Description("A resource title displayed in a control.")]        
        public String Text
        {
            get
            {
                return item.Text;
            }
            set
            {
                // A null value is stored as an empty string, so comparisons against it do not meet
                // null.
                if (value == null) value = "";
                // An unchanged value returns here, so no resync is triggered.
                if (item.Text == value) return;
                item.Text = value;
                change();

            }
        }


        [Category("Appearance"), Description("Background color of a rectangle an resource is displayed in.")]
        [DefaultValue(typeof(Color), "")]
        public Color BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                if (backColor == value) return;
                backColor = value;
                change();
            }
        }


        [Category("Behavior"), Description("Prevent dragging an appointment to a resource area.")]
        [DefaultValue(false)]
        public bool ForceEmpty
        {
            get
            {
                return forceEmpty;
            }
            set
            {
                // Unlike the other setters this one calls no change(), so the collection is not
                // resynced.
                forceEmpty = value;
            }
        }

        [Category("Behavior"), Description("Determines whether a resource should be visible on a calendar.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                if (visible == value) return;
                visible = value;
                // Passes true, the same reload flag used when resources are inserted or deleted,
                // while appearance changes pass false through change().
                if (coll != null) coll.Visible.SetDirty(true);
            }
        }

        [Category("Data"), Description("Gets or sets the image list index value of the image displayed on an resource rectangle.")]
        [TypeConverter(typeof(PrivoTra.Forms.Design.ImageIndexConverter))]
        [Editor(typeof(ImageIndexEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public int ImageIndex
        {
            get
            {
                return item.ImageIndex;
            }
            set
            {
                if (value == item.ImageIndex) return;
                item.ImageIndex = value;
                change();
            }
        }

        /// <summary>
        /// Written only for a simple resource with an image set; with several items it travels
        /// inside SubItems.
        /// </summary>
        public bool ShouldSerializeImageIndex()
        {
            return simpleItems && (item.ImageIndex != -1);
        }

        /// <summary>
        /// The collection's parent is tried as a BaseCalendar first, then as a ResourceGrid; a
        /// detached resource or another parent type gives null.
        /// </summary>
        internal ImageList GetImageList()
        {
            if ((coll != null) && (coll.parent != null))
            {
                BaseCalendar cal = coll.parent as BaseCalendar;
                if (cal != null)
                    return cal.ImageList;

                ResourceGrid grid = coll.parent as ResourceGrid;
                if (grid != null)
                    return grid.ImageList;
            }

            return null;
        }

        ImageList IImageListAccessor.GetImageList()
        {
            return GetImageList();
        }

        /// <summary>
        /// Yields at most one ImageInfo, and none when ImageIndex is negative or no image list can
        /// be found.
        /// </summary>
        internal IEnumerable<ImageInfo> GetImages()
        {
            if (ImageIndex >= 0)
            {
                ImageList il = GetImageList();
                if (il != null)
                    yield return new ImageInfo(GetImageList(), ImageIndex);
            }
        }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Index
        {
            get
            {
                // Check runs first so an index left stale by earlier insertions, deletions or
                // visibility changes is brought up to date before it is read.
                if (coll != null) coll.Visible.Check();
                return index;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int VisibleIndex
        {
            get
            {
                if (coll != null) coll.Visible.Check();
                return visibleIndex;
            }
        }

        [Category("Behavior"), Description("A value sent to an iCalendar file as an ORGANIZER field.")]
        [DefaultValue("")]
        public String Organizer
        {
            get
            {
                return organizer;
            }
            set
            {
                if (value == null) value = "";
                organizer = value;
            }
        }

		#endregion Public

		#region Internal
		/// <summary>
		/// Passes false, the flag for appearance changes, as opposed to true for changes in
		/// membership or visibility.
		/// </summary>
		internal void change()
		{
			if (coll != null) coll.resync(false);
		}

        /// <summary>
        /// Throws if the resource already has a collection, so a resource can belong to only one
        /// collection at a time.
        /// </summary>
        internal void attach(ResourceCollection newColl)
        {
            if (coll != null) throw new InvalidOperationException(Properties.Resources.ExMultipleCollection);
            coll = newColl;
        }

        /// <summary>
        /// Clears the owner and both indices, so a removed resource reports -1 and stops resyncing
        /// its former collection.
        /// </summary>
        internal void detach()
        {
            coll = null;
            visibleIndex = -1;
            index = -1;
        }
		#endregion Internal

		#region ExpandableObjectConverter
		/// <summary>
		/// Lets the forms designer serialize a Resource as a constructor call.
		/// </summary>
		internal class Converter : ExpandableObjectConverter
		{
			public override bool CanConvertTo(ITypeDescriptorContext ctx, Type t)
			{
				if (t == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) return true;
				return base.CanConvertTo(ctx, t);
			}

			private static readonly Type[] constPars0 = new Type[0];
			private static readonly Type[] constPars1 = new Type[] { typeof(String) };

			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value, Type destinationType)
			{
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{
					Resource resource = (Resource)value;
					Type[] pars;
					Object[] values;

					// With two or more items the parameterless constructor is used and SubItems is
					// written as content; otherwise a single-title resource "Room 1" becomes new
					// Resource("Room 1").
					if (!resource.simpleItems)
					{
						pars = constPars0;
						values = new Object[0];
					}
					else
					{
						pars = constPars1;
						values = new object[] { resource.Text };
					}

                    System.Reflection.ConstructorInfo ci = typeof(Resource).GetConstructor(pars);
					// isComplete is false, so the designer still writes the other serializable
					// properties such as BackColor after the constructor call.
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, values, false);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

		}
		#endregion ExpandableObjectConverter
	}

    /// <summary>
    /// Owns resources, hooking insertions and deletions to keep each resource's owner link and the
    /// Visible view in step.
    /// </summary>
    public class ResourceCollection : Core.ObjectCollection<Resource>
    {
        internal IResyncable parent;

        private readonly ResourceVisibleCollection visibleCollection;

        public ResourceCollection()
        {
            this.visibleCollection = new ResourceVisibleCollection(this);
        }
        #region Methods

        #region Internal

        /// <summary>
        /// Attaching throws for a resource already owned by another collection; after a successful
        /// attach the visible view is marked for reload.
        /// </summary>
        protected override void OnInserted(int index, Resource item)
        {
            item.attach(this);
            resync(true);
        }

        /// <summary>
        /// Detaching in OnDeleting clears the owner and indices; the resync waits for OnDeleted.
        /// </summary>
        protected override void OnDeleting(int index, Resource item)
        {
            item.detach();
        }

        protected override void OnDeleted(Resource item)
        {
            resync(true);
        }

        internal void resync(bool reload)
        {
            this.Visible.SetDirty(reload);
        }

        #endregion Internal

        #endregion Methods

        #region Properties

        #region Public

        public ResourceVisibleCollection Visible
        {
            get
            {
                return this.visibleCollection;
            }
        }

        #endregion Public

        #region Internal

        /// <summary>
        /// An empty collection yields 0 for any argument; otherwise the resource's VisibleIndex is
        /// read, which triggers Check.
        /// </summary>
        internal int GetVisibleIndex(int resourceIndex)
        {
            if (Count == 0) return 0;
            return this[resourceIndex].VisibleIndex;
        }

        #endregion Internal

        #endregion Properties          
    }

    /// <summary>
    /// Grid columns keyed by their Caption, with changes passed on to the owning grid.
    /// </summary>
    public class ResourceColumnCollection : Core.KeyedObjectCollection<String, ResourceColumn>
    {
        internal ResourceGrid grid;

        protected override void OnInserted(int index, ResourceColumn item)
        {
            item.attach(this);
            resync(true);
        }

        protected override void OnDeleting(int index, ResourceColumn item)
        {
            item.detach();
        }

        protected override void OnDeleted(ResourceColumn item)
        {
            resync(true);
        }

        protected override String GetItemKey(ResourceColumn item)
        {
            return item.Caption;
        }

        /// <summary>
        /// Does nothing until grid is set, so columns changed before the collection joins a grid
        /// cause no resync.
        /// </summary>
        internal void resync(bool reload)
        {
            if (grid != null) grid.Resync(reload);
        }
    }
}
