// Replacement for the ObjectListView library (BrightIdeasSoftware), which is not served: the event
// arguments of cell editing, right clicks and drag and drop, carrying the rows' model objects.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public delegate void CellEditEventHandler(object sender, CellEditEventArgs e);

    public class CellEditEventArgs : EventArgs
    {
        public CellEditEventArgs(OLVColumn column, Control control, Rectangle cellBounds, OLVListItem item, int subItemIndex)
        {
            Column = column;
            Control = control;
            CellBounds = cellBounds;
            ListViewItem = item;
            SubItemIndex = subItemIndex;
            RowObject = item.RowObject;
            Value = column.GetValue(RowObject);
        }

        public OLVColumn Column { get; }
        public Control Control { get; set; }
        public Rectangle CellBounds { get; }
        public OLVListItem ListViewItem { get; }
        public int SubItemIndex { get; }
        public object RowObject { get; }
        /// <summary>The value of the cell when the edit began.</summary>
        public object Value { get; }
        /// <summary>The value the editor holds when the edit ends.</summary>
        public object NewValue { get; set; }
        public bool Cancel { get; set; }
    }

    public class CellRightClickEventArgs : EventArgs
    {
        public OLVListItem Item { get; internal set; }
        public int ColumnIndex { get; internal set; } = -1;
        public OLVColumn Column { get; internal set; }
        /// <summary>The model of the row clicked, or null for a click on empty space.</summary>
        public object Model => Item?.RowObject;
        public Point Location { get; internal set; }
        /// <summary>A menu a handler sets here is shown at the click.</summary>
        public ContextMenuStrip MenuStrip { get; set; }
        public bool Handled { get; set; }
    }

    public enum DropTargetLocation
    {
        None,
        Background,
        Item,
        AboveItem,
        BelowItem,
        SubItem
    }

    public class OlvDropEventArgs : EventArgs
    {
        public DragEventArgs DragEventArgs { get; internal set; }
        /// <summary>The dragged data (an IDataObject).</summary>
        public object DataObject { get; internal set; }
        public SimpleDropSink DropSink { get; internal set; }
        public ObjectListView ListView { get; internal set; }
        public int DropTargetIndex { get; set; } = -1;
        public DropTargetLocation DropTargetLocation { get; set; }
        public int DropTargetSubItemIndex { get; set; }
        public OLVListItem DropTargetItem => ListView != null && DropTargetIndex >= 0 && DropTargetIndex < ListView.Items.Count
            ? (OLVListItem)ListView.Items[DropTargetIndex] : null;
        public Point MouseLocation { get; set; }
        public DragDropEffects Effect { get; set; }
        public bool Handled { get; set; }
        public string InfoMessage { get; set; }
    }

    public class ModelDropEventArgs : OlvDropEventArgs
    {
        /// <summary>The list the models were dragged from, null when the drag came from elsewhere.</summary>
        public ObjectListView SourceListView { get; internal set; }
        public IList SourceModels { get; internal set; }
        /// <summary>The model of the row dropped on or next to.</summary>
        public object TargetModel { get; internal set; }
    }
}
