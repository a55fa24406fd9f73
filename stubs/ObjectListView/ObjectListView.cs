// Replacement for the ObjectListView library (BrightIdeasSoftware), which is not served: a WinForms
// ListView in details view whose rows are model objects. Each column reads its cell text and image
// from the row's model; selection, cell editing, right clicks and drag and drop report the models.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class OLVListItem : ListViewItem
    {
        public OLVListItem(object rowObject)
        {
            RowObject = rowObject;
        }

        public object RowObject { get; }
    }

    public class ObjectListView : ListView, ISupportInitialize
    {
        public enum CellEditActivateMode
        {
            None,
            SingleClick,
            DoubleClick,
            F2Only
        }

        public enum ColumnSelectBehaviour
        {
            None,
            InlineMenu,
            Submenu,
            ModelDialog
        }

        private List<object> _objects = new List<object>();
        private IDropSink _dropSink;
        private CellEditEventArgs _edit;
        private bool _selectionChangePending;
        private bool _mouseDownOnSelectedRow;

        public ObjectListView()
        {
            View = View.Details;
            FullRowSelect = true;
        }

        /// <summary>
        /// Nothing here fills or reads this list, while the library fills it from Columns and uses
        /// it to hide and show columns.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<OLVColumn> AllColumns { get; } = new List<OLVColumn>();

        public CellEditActivateMode CellEditActivation { get; set; }
        /// <summary>
        /// The message is only stored: an empty list shows nothing here, while the library draws
        /// this text over it.
        /// </summary>
        public string EmptyListMsg { get; set; }
        public Font EmptyListMsgFont { get; set; }
        public bool HeaderUsesThemes { get; set; }
        /// <summary>
        /// These column-choosing settings are only stored: a right click on the header offers no
        /// menu of columns here, unlike the library.
        /// </summary>
        public bool SelectColumnsMenuStaysOpen { get; set; }
        public bool SelectColumnsOnRightClick { get; set; }
        public ColumnSelectBehaviour SelectColumnsOnRightClickBehaviour { get; set; }
        /// <summary>
        /// Only the first column's image is set here (see FillItem), whatever this says, while the
        /// library shows images in the other columns when it is true.
        /// </summary>
        public bool ShowImagesOnSubItems { get; set; }
        /// <summary>
        /// No groups are built here, so this changes nothing.
        /// </summary>
        public bool HasCollapsibleGroups { get; set; }

        // The rows are plain ListView items drawn by the ListView itself, so these two settings of the
        // original control are kept but change nothing.
        public new bool OwnerDraw { get; set; }
        public new bool VirtualMode { get; set; }

        public event CellEditEventHandler CellEditStarting;
        public event CellEditEventHandler CellEditValidating;
        public event CellEditEventHandler CellEditFinishing;
        public event EventHandler<CellRightClickEventArgs> CellRightClick;
        public event EventHandler SelectionChanged;
        public event EventHandler<OlvDropEventArgs> CanDrop;
        public event EventHandler<OlvDropEventArgs> Dropped;
        public event EventHandler<ModelDropEventArgs> ModelCanDrop;
        public event EventHandler<ModelDropEventArgs> ModelDropped;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>Runs an action on the list's own thread (file watchers call from others).</summary>
        protected bool Marshal(Action action)
        {
            if (!InvokeRequired)
                return false;
            Invoke(action);
            return true;
        }

        public OLVColumn GetColumn(int index) => (OLVColumn)Columns[index];

        /// <summary>The models shown, in order.</summary>
        public virtual IEnumerable Objects
        {
            get => _objects;
            set => SetObjects(value);
        }

        public virtual void SetObjects(IEnumerable collection)
        {
            if (Marshal(() => SetObjects(collection)))
                return;
            _objects = collection == null ? new List<object>() : collection.Cast<object>().ToList();
            BuildList();
        }

        public virtual void AddObject(object modelObject) => AddObjects(new[] { modelObject });

        public virtual void AddObjects(ICollection modelObjects)
        {
            if (Marshal(() => AddObjects(modelObjects)))
                return;
            _objects.AddRange(modelObjects.Cast<object>());
            BuildList();
        }

        public virtual void RemoveObject(object modelObject) => RemoveObjects(new[] { modelObject });

        public virtual void RemoveObjects(ICollection modelObjects)
        {
            if (Marshal(() => RemoveObjects(modelObjects)))
                return;
            foreach (object model in modelObjects)
                _objects.Remove(model);
            BuildList();
        }

        /// <summary>Takes the models out of the list and puts them back in at the given index.</summary>
        public virtual void MoveObjects(int index, ICollection modelObjects)
        {
            int before = 0;
            foreach (object model in modelObjects)
            {
                int i = _objects.IndexOf(model);
                if (i >= 0 && i <= index)
                    before++;
                _objects.Remove(model);
            }
            _objects.InsertRange(Math.Min(Math.Max(0, index - before), _objects.Count), modelObjects.Cast<object>());
            BuildList();
        }

        /// <summary>Redraws the rows of the given models from their current values.</summary>
        public virtual void RefreshObjects(IList modelObjects)
        {
            if (Marshal(() => RefreshObjects(modelObjects)))
                return;
            foreach (OLVListItem item in Items)
                if (modelObjects.Contains(item.RowObject))
                    FillItem(item);
        }

        public virtual void RefreshObject(object modelObject) => RefreshObjects(new[] { modelObject });

        public object GetModelObject(int index) => index >= 0 && index < Items.Count ? ((OLVListItem)Items[index]).RowObject : null;

        public OLVListItem ModelToItem(object modelObject) => Items.Cast<OLVListItem>().FirstOrDefault(i => Equals(i.RowObject, modelObject));

        /// <summary>The model of the one selected row; null when none or several are selected.</summary>
        public virtual object SelectedObject
        {
            get => SelectedIndices.Count == 1 ? GetModelObject(SelectedIndices[0]) : null;
            set => SelectedObjects = value == null ? new ArrayList() : new ArrayList { value };
        }

        public virtual IList SelectedObjects
        {
            get => new ArrayList(SelectedItems.Cast<OLVListItem>().Select(i => i.RowObject).ToList());
            set
            {
                SelectedItems.Clear();
                foreach (object model in value)
                {
                    OLVListItem item = ModelToItem(model);
                    if (item == null)
                        continue;
                    item.Selected = true;
                    item.EnsureVisible();
                }
            }
        }

        /// <summary>The models to show as rows, in order.</summary>
        protected virtual IEnumerable<object> RowModels() => _objects;

        /// <summary>Rebuilds every row from the models, keeping the selection.</summary>
        public virtual void BuildList()
        {
            if (Marshal(BuildList))
                return;
            IList selected = SelectedObjects;
            BeginUpdate();
            // Rows are rebuilt in model order with no sorting, and a header click does not sort
            // them here as it does in the library.
            Items.Clear();
            foreach (object model in RowModels())
            {
                var item = new OLVListItem(model);
                FillItem(item);
                Items.Add(item);
            }
            foreach (OLVListItem item in Items)
                if (selected.Contains(item.RowObject))
                    item.Selected = true;
            EndUpdate();
            ResizeFreeSpaceFillingColumns();
        }

        /// <summary>Sets the row's texts and image from its model, column by column.</summary>
        protected virtual void FillItem(OLVListItem item)
        {
            item.SubItems.Clear();
            for (int i = 0; i < Columns.Count; i++)
            {
                string text = CellText(item, i);
                if (i == 0)
                    item.Text = text;
                else
                    item.SubItems.Add(text);
            }
            if (Columns.Count > 0)
            {
                switch (GetColumn(0).GetImage(item.RowObject))
                {
                    case int index: item.ImageIndex = index; break;
                    case string key: item.ImageKey = key; break;
                }
            }
        }

        protected virtual string CellText(OLVListItem item, int column) => GetColumn(column).GetStringValue(item.RowObject);

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ResizeFreeSpaceFillingColumns();
        }

        private void ResizeFreeSpaceFillingColumns()
        {
            List<OLVColumn> filling = Columns.OfType<OLVColumn>().Where(c => c.FillsFreeSpace).ToList();
            if (filling.Count == 0)
                return;
            int free = ClientSize.Width - Columns.OfType<ColumnHeader>().Except(filling).Sum(c => c.Width);
            foreach (OLVColumn column in filling)
                column.Width = Math.Max(30, free / filling.Count);
        }

        public OLVListItem RowAt(Point pt) =>
            Items.Cast<OLVListItem>().FirstOrDefault(i => i.GetBounds(ItemBoundsPortion.Entire).Contains(pt));

        /// <summary>The index of the column at x in the list's client area.</summary>
        public int ColumnAt(int x)
        {
            int left = Items.Count > 0 ? Items[0].GetBounds(ItemBoundsPortion.Entire).Left : 0;
            foreach (ColumnHeader column in Columns.Cast<ColumnHeader>().OrderBy(c => c.DisplayIndex))
            {
                if (x < left + column.Width)
                    return column.Index;
                left += column.Width;
            }
            return -1;
        }

        public Rectangle CellBounds(OLVListItem item, int column)
        {
            Rectangle row = item.GetBounds(ItemBoundsPortion.Entire);
            int left = row.Left + Columns.Cast<ColumnHeader>().Where(c => c.DisplayIndex < Columns[column].DisplayIndex).Sum(c => c.Width);
            return new Rectangle(left, row.Top, Columns[column].Width, row.Height);
        }

        // Selection: the ListView reports every row that changes; SelectionChanged is raised once after.
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (_selectionChangePending)
                return;
            _selectionChangePending = true;
            if (IsHandleCreated)
                BeginInvoke(RaiseSelectionChanged);
            else
                RaiseSelectionChanged();
        }

        private void RaiseSelectionChanged()
        {
            _selectionChangePending = false;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            OLVListItem item = RowAt(e.Location);
            _mouseDownOnSelectedRow = item != null && item.Selected;
            if (e.Button == MouseButtons.Right && item != null && !item.Selected)
            {
                SelectedItems.Clear();
                item.Selected = true;
                item.Focused = true;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            OLVListItem item = RowAt(e.Location);
            if (e.Button == MouseButtons.Right)
            {
                var args = new CellRightClickEventArgs { Item = item, Location = e.Location };
                if (item != null)
                {
                    args.ColumnIndex = ColumnAt(e.X);
                    args.Column = args.ColumnIndex >= 0 ? GetColumn(args.ColumnIndex) : null;
                }
                OnCellRightClick(args);
                if (!args.Handled && args.MenuStrip != null)
                    args.MenuStrip.Show(this, e.Location);
            }
            else if (e.Button == MouseButtons.Left && item != null && CellEditActivation == CellEditActivateMode.SingleClick)
            {
                int column = ColumnAt(e.X);
                // The first column edits only on a second click; its first click selects the row.
                if (column > 0 || (column == 0 && _mouseDownOnSelectedRow))
                    StartCellEdit(item, column);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            OLVListItem item = RowAt(e.Location);
            if (item != null && CellEditActivation == CellEditActivateMode.DoubleClick)
                StartCellEdit(item, Math.Max(0, ColumnAt(e.X)));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            OLVListItem item = FocusedItem as OLVListItem ?? SelectedItems.OfType<OLVListItem>().FirstOrDefault();
            if (e.KeyCode == Keys.F2 && CellEditActivation != CellEditActivateMode.None && item != null)
            {
                StartCellEdit(item, 0);
                e.Handled = true;
            }
        }

        protected virtual void OnCellRightClick(CellRightClickEventArgs args) => CellRightClick?.Invoke(this, args);

        // Cell editing: Starting may cancel or swap the editor; Validating may refuse the value (the
        // editor stays); Finishing may cancel; else the value goes to the model through the column.
        public bool IsCellEditing => _edit != null;

        public virtual void StartCellEdit(OLVListItem item, int subItemIndex)
        {
            if (IsCellEditing || subItemIndex < 0 || subItemIndex >= Columns.Count)
                return;
            OLVColumn column = GetColumn(subItemIndex);
            if (!column.IsEditable)
                return;
            Rectangle bounds = CellBounds(item, subItemIndex);
            // Every cell gets a TextBox holding its value's text, whatever the value's type, while
            // the library picks an editor from that type. PutValue later converts the text back,
            // so "5" becomes 5 for an int property.
            var editor = new TextBox { Bounds = bounds, Text = column.GetValue(item.RowObject)?.ToString() ?? string.Empty };
            var args = new CellEditEventArgs(column, editor, bounds, item, subItemIndex);
            CellEditStarting?.Invoke(this, args);
            if (args.Control != editor)
                editor.Dispose();
            if (args.Cancel || args.Control == null)
            {
                args.Control?.Dispose();
                return;
            }
            _edit = args;
            Controls.Add(args.Control);
            args.Control.PreviewKeyDown += Editor_PreviewKeyDown;
            args.Control.KeyDown += Editor_KeyDown;
            args.Control.Leave += Editor_Leave;
            args.Control.Select();
        }

        private void Editor_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                e.IsInputKey = true;
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                PossibleFinishCellEditing();
            else if (e.KeyCode == Keys.Escape)
                CancelCellEdit();
            else
                return;
            e.Handled = e.SuppressKeyPress = true;
        }

        private void Editor_Leave(object sender, EventArgs e) => PossibleFinishCellEditing();

        // Enter and Escape pressed in an editor made of several controls come up to the list.
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (!IsCellEditing || (keyData != Keys.Enter && keyData != Keys.Escape))
                return base.ProcessDialogKey(keyData);
            if (keyData == Keys.Enter)
                PossibleFinishCellEditing();
            else
                CancelCellEdit();
            return true;
        }

        private static object GetControlValue(Control control)
        {
            switch (control)
            {
                case TextBox box: return box.Text;
                case ComboBox combo: return combo.SelectedValue ?? combo.SelectedItem;
                case CheckBox check: return check.Checked;
            }
            PropertyInfo value = control.GetType().GetProperty("Value");
            return value != null ? value.GetValue(control, null) : control.Text;
        }

        public virtual bool PossibleFinishCellEditing()
        {
            CellEditEventArgs args = _edit;
            if (args == null)
                return true;
            args.Cancel = false;
            args.NewValue = GetControlValue(args.Control);
            CellEditValidating?.Invoke(this, args);
            if (args.Cancel)
            {
                if (args.Control.Focused || ContainsFocus)
                    args.Control.Select();
                return false;
            }
            FinishCellEdit();
            return true;
        }

        public virtual void FinishCellEdit()
        {
            CellEditEventArgs args = _edit;
            if (args == null)
                return;
            args.Cancel = false;
            args.NewValue = GetControlValue(args.Control);
            EndCellEdit(args);
        }

        public virtual void CancelCellEdit()
        {
            CellEditEventArgs args = _edit;
            if (args == null)
                return;
            args.Cancel = true;
            args.NewValue = args.Value;
            EndCellEdit(args);
        }

        private void EndCellEdit(CellEditEventArgs args)
        {
            _edit = null;
            args.Control.Leave -= Editor_Leave;
            CellEditFinishing?.Invoke(this, args);
            if (!args.Cancel)
            {
                args.Column.PutValue(args.RowObject, args.NewValue);
                if (args.ListViewItem.ListView == this)
                    FillItem(args.ListViewItem);
            }
            Controls.Remove(args.Control);
            args.Control.Dispose();
            Select();
        }

        // Drag and drop: the drag source supplies the data of a drag out, the drop sink handles drags in.
        public IDragSource DragSource { get; set; }

        public IDropSink DropSink
        {
            get => _dropSink;
            set
            {
                if (_dropSink is SimpleDropSink old)
                {
                    old.CanDrop -= DropSinkCanDrop;
                    old.Dropped -= DropSinkDropped;
                    old.ModelCanDrop -= DropSinkModelCanDrop;
                    old.ModelDropped -= DropSinkModelDropped;
                }
                _dropSink = value;
                AllowDrop = value != null;
                if (value != null)
                    value.ListView = this;
                if (value is SimpleDropSink sink)
                {
                    sink.CanDrop += DropSinkCanDrop;
                    sink.Dropped += DropSinkDropped;
                    sink.ModelCanDrop += DropSinkModelCanDrop;
                    sink.ModelDropped += DropSinkModelDropped;
                }
            }
        }

        private void DropSinkCanDrop(object sender, OlvDropEventArgs e) => CanDrop?.Invoke(this, e);
        private void DropSinkDropped(object sender, OlvDropEventArgs e) => Dropped?.Invoke(this, e);
        private void DropSinkModelCanDrop(object sender, ModelDropEventArgs e) => ModelCanDrop?.Invoke(this, e);
        private void DropSinkModelDropped(object sender, ModelDropEventArgs e) => ModelDropped?.Invoke(this, e);

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (DragSource == null || !(e.Item is OLVListItem item))
                return;
            object data = DragSource.StartDrag(this, e.Button, item);
            if (data != null)
                DragSource.EndDrag(data, DoDragDrop(data, DragSource.GetAllowedEffects(data)));
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            DropSink?.Enter(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            DropSink?.Over(e);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            DropSink?.Leave();
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            DropSink?.Drop(e);
        }
    }
}
