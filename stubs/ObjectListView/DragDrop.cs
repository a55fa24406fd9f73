// Replacement for the ObjectListView library (BrightIdeasSoftware), which is not served: dragging the
// selected models out of a list, and drop sinks that find the row under the mouse and raise the
// list's drop events.
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public interface IDragSource
    {
        object StartDrag(ObjectListView olv, MouseButtons button, OLVListItem item);
        DragDropEffects GetAllowedEffects(object dragObject);
        void EndDrag(object dragObject, DragDropEffects effect);
    }

    public interface IDropSink
    {
        ObjectListView ListView { get; set; }
        void Enter(DragEventArgs args);
        void Over(DragEventArgs args);
        void Leave();
        void Drop(DragEventArgs args);
    }

    /// <summary>The data of a drag out of a list: the list and its selected models.</summary>
    public class OLVDataObject : DataObject
    {
        public OLVDataObject(ObjectListView olv)
        {
            ListView = olv;
            ModelObjects = olv.SelectedObjects;
            // Only this tab-separated text of the selected rows is offered to other programs here,
            // while the library's data object also offers the rows as an HTML table.
            SetData(DataFormats.UnicodeText, string.Join(Environment.NewLine,
                olv.SelectedItems.Cast<ListViewItem>().Select(i => string.Join("\t", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)))));
        }

        public ObjectListView ListView { get; }
        public IList ModelObjects { get; }
    }

    public class SimpleDragSource : IDragSource
    {
        public virtual object StartDrag(ObjectListView olv, MouseButtons button, OLVListItem item) =>
            button == MouseButtons.Left ? new OLVDataObject(olv) : null;

        public virtual DragDropEffects GetAllowedEffects(object dragObject) => DragDropEffects.All | DragDropEffects.Link;

        public virtual void EndDrag(object dragObject, DragDropEffects effect)
        {
        }
    }

    /// <summary>Accepts drops on rows (and, when set, between rows or on the background). Its own events
    /// are raised first; the list re-raises them as its CanDrop, Dropped, ModelCanDrop and ModelDropped.</summary>
    public class SimpleDropSink : IDropSink
    {
        private const int SmallValue = 3;
        private ModelDropEventArgs _args;

        public ObjectListView ListView { get; set; }
        public bool CanDropOnItem { get; set; } = true;
        public bool CanDropOnSubItem { get; set; }
        public bool CanDropBetween { get; set; }
        public bool CanDropOnBackground { get; set; }
        /// <summary>Whether models dragged from other lists may be dropped here.</summary>
        public bool AcceptExternal { get; set; } = true;

        public event EventHandler<OlvDropEventArgs> CanDrop;
        public event EventHandler<OlvDropEventArgs> Dropped;
        public event EventHandler<ModelDropEventArgs> ModelCanDrop;
        public event EventHandler<ModelDropEventArgs> ModelDropped;

        public virtual void Enter(DragEventArgs args)
        {
            _args = new ModelDropEventArgs { DropSink = this, ListView = ListView, DragEventArgs = args, DataObject = args.Data };
            if (args.Data is OLVDataObject data)
            {
                _args.SourceListView = data.ListView;
                _args.SourceModels = data.ModelObjects;
            }
            Over(args);
        }

        public virtual void Over(DragEventArgs args)
        {
            if (_args == null)
                Enter(args);
            _args.DragEventArgs = args;
            // The list does not scroll here when the mouse nears its top or bottom edge during a
            // drag, while the library's drop sink scrolls it.
            Point pt = ListView.PointToClient(new Point(args.X, args.Y));
            CalculateDropTarget(_args, pt);
            _args.MouseLocation = pt;
            _args.Effect = DragDropEffects.None;
            _args.Handled = false;
            // InfoMessage is only stored: this sink draws neither the message nor any marker at
            // the drop point, while the library paints both over the list during a drag.
            _args.InfoMessage = null;
            if (_args.SourceListView != null)
            {
                _args.TargetModel = ListView.GetModelObject(_args.DropTargetIndex);
                OnModelCanDrop(_args);
            }
            if (!_args.Handled)
                OnCanDrop(_args);
            args.Effect = _args.Effect;
        }

        public virtual void Leave()
        {
            _args = null;
        }

        public virtual void Drop(DragEventArgs args)
        {
            if (_args == null)
                Enter(args);
            _args.DragEventArgs = args;
            _args.Handled = false;
            if (_args.SourceListView != null)
                OnModelDropped(_args);
            if (!_args.Handled)
                OnDropped(_args);
            _args = null;
        }

        /// <summary>Finds the row under the mouse and whether the drop is on it, above or below it,
        /// or on the background.</summary>
        protected virtual void CalculateDropTarget(OlvDropEventArgs args, Point pt)
        {
            DropTargetLocation location = CanDropOnBackground ? DropTargetLocation.Background : DropTargetLocation.None;
            int index = -1, subIndex = 0;
            OLVListItem item = ListView.RowAt(pt);
            if (item != null && CanDropOnItem)
            {
                location = DropTargetLocation.Item;
                index = item.Index;
                if (CanDropOnSubItem)
                    subIndex = ListView.ColumnAt(pt.X);
            }
            if (CanDropBetween && ListView.Items.Count > 0)
            {
                if (location == DropTargetLocation.Item)
                {
                    Rectangle bounds = item.Bounds;
                    if (pt.Y - SmallValue <= bounds.Top)
                        location = DropTargetLocation.AboveItem;
                    if (pt.Y + SmallValue >= bounds.Bottom)
                        location = DropTargetLocation.BelowItem;
                }
                else if ((item = ListView.RowAt(new Point(pt.X, pt.Y + SmallValue))) != null)
                {
                    index = item.Index;
                    location = DropTargetLocation.AboveItem;
                }
                else if ((item = ListView.RowAt(new Point(pt.X, pt.Y - SmallValue))) != null)
                {
                    index = item.Index;
                    location = DropTargetLocation.BelowItem;
                }
            }
            args.DropTargetLocation = location;
            args.DropTargetIndex = location == DropTargetLocation.None || location == DropTargetLocation.Background ? -1 : index;
            args.DropTargetSubItemIndex = subIndex;
        }

        protected virtual void OnCanDrop(OlvDropEventArgs args) => CanDrop?.Invoke(this, args);

        protected virtual void OnDropped(OlvDropEventArgs args) => Dropped?.Invoke(this, args);

        protected virtual void OnModelCanDrop(ModelDropEventArgs args)
        {
            if (!AcceptExternal && args.SourceListView != null && args.SourceListView != ListView)
            {
                args.Effect = DragDropEffects.None;
                args.DropTargetLocation = DropTargetLocation.None;
                args.InfoMessage = "This list doesn't accept drops from other lists";
                return;
            }
            ModelCanDrop?.Invoke(this, args);
        }

        protected virtual void OnModelDropped(ModelDropEventArgs args) => ModelDropped?.Invoke(this, args);
    }

    /// <summary>A drop sink that lets the user reorder a list by dragging its rows between others.</summary>
    public class RearrangingDropSink : SimpleDropSink
    {
        public RearrangingDropSink() : this(false)
        {
        }

        public RearrangingDropSink(bool acceptDropsFromOtherLists)
        {
            AcceptExternal = acceptDropsFromOtherLists;
            CanDropBetween = true;
            CanDropOnBackground = true;
            CanDropOnItem = false;
        }

        protected override void OnModelCanDrop(ModelDropEventArgs args)
        {
            base.OnModelCanDrop(args);
            if (args.Handled)
                return;
            args.Effect = DragDropEffects.Move;
            if (!AcceptExternal && args.SourceListView != ListView)
            {
                args.Effect = DragDropEffects.None;
                args.DropTargetLocation = DropTargetLocation.None;
            }
            if (args.DropTargetLocation == DropTargetLocation.Background && args.SourceListView == ListView)
            {
                args.Effect = DragDropEffects.None;
                args.DropTargetLocation = DropTargetLocation.None;
            }
        }

        protected override void OnModelDropped(ModelDropEventArgs args)
        {
            base.OnModelDropped(args);
            if (!args.Handled)
                RearrangeModels(args);
        }

        /// <summary>Moves the dropped models to the drop point, taking them out of the list they came from.</summary>
        public virtual void RearrangeModels(ModelDropEventArgs args)
        {
            switch (args.DropTargetLocation)
            {
                case DropTargetLocation.AboveItem: ListView.MoveObjects(args.DropTargetIndex, args.SourceModels); break;
                case DropTargetLocation.BelowItem: ListView.MoveObjects(args.DropTargetIndex + 1, args.SourceModels); break;
                case DropTargetLocation.Background: ListView.MoveObjects(ListView.Items.Count, args.SourceModels); break;
                default: return;
            }
            if (args.SourceListView != ListView)
                args.SourceListView.RemoveObjects(args.SourceModels);
        }
    }
}
