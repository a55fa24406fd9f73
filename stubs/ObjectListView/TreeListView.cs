// Replacement for the ObjectListView library (BrightIdeasSoftware), which is not served: a list that
// shows a tree of model objects. Each model can be expanded to show the children its ChildrenGetter
// gives, indented under it; the children are fetched once, until the model is refreshed. A click on a
// row's expand glyph, or Right and Left on the selected row, open and close it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class TreeListView : ObjectListView
    {
        public delegate bool CanExpandGetterDelegate(object model);
        public delegate IEnumerable ChildrenGetterDelegate(object model);

        /// <summary>Holds how the tree's lines would be drawn.</summary>
        public class TreeRenderer
        {
            /// <summary>
            /// LinePen is kept, but nothing in this stub draws with it, so no tree lines appear. In
            /// ObjectListView the tree renderer draws lines between branches.
            /// </summary>
            public Pen LinePen { get; set; } = new Pen(Color.Blue, 1);
        }

        private readonly List<object> _roots = new List<object>();
        private readonly HashSet<object> _expanded = new HashSet<object>();
        private readonly Dictionary<object, List<object>> _children = new Dictionary<object, List<object>>();
        private readonly Dictionary<object, int> _depth = new Dictionary<object, int>();
        private bool _sorted;

        public CanExpandGetterDelegate CanExpandGetter { get; set; }
        public ChildrenGetterDelegate ChildrenGetter { get; set; }
        public TreeRenderer TreeColumnRenderer { get; } = new TreeRenderer();

        /// <summary>The top-level models.</summary>
        public virtual IEnumerable Roots
        {
            get => _roots;
            set
            {
                if (Marshal(() => Roots = value))
                    return;
                _roots.Clear();
                _expanded.Clear();
                _children.Clear();
                if (value != null)
                    _roots.AddRange(value.Cast<object>());
                BuildList();
            }
        }

        public override IEnumerable Objects
        {
            get => _roots;
            set => Roots = value;
        }

        public override void SetObjects(IEnumerable collection) => Roots = collection;

        /// <summary>Adds the models as roots.</summary>
        public override void AddObjects(ICollection modelObjects)
        {
            if (Marshal(() => AddObjects(modelObjects)))
                return;
            _roots.AddRange(modelObjects.Cast<object>());
            BuildList();
        }

        /// <summary>Removes the models from the roots; models that are not roots are left alone.</summary>
        public override void RemoveObjects(ICollection modelObjects)
        {
            if (Marshal(() => RemoveObjects(modelObjects)))
                return;
            foreach (object model in modelObjects)
            {
                _roots.Remove(model);
                Forget(model);
            }
            BuildList();
        }

        /// <summary>Re-reads the models: their rows, whether they can expand, and their children.</summary>
        public override void RefreshObjects(IList modelObjects)
        {
            if (Marshal(() => RefreshObjects(modelObjects)))
                return;
            foreach (object model in modelObjects)
                _children.Remove(model);
            BuildList();
        }

        private void Forget(object model)
        {
            if (_children.TryGetValue(model, out List<object> children))
                foreach (object child in children)
                    Forget(child);
            _children.Remove(model);
            _expanded.Remove(model);
        }

        /// <summary>The model whose children hold this model, or null for a root.</summary>
        public virtual object GetParent(object model) => _children.FirstOrDefault(pair => pair.Value.Contains(model)).Key;

        public bool CanExpand(object model) => CanExpandGetter != null && CanExpandGetter(model);

        public bool IsExpanded(object model) => _expanded.Contains(model);

        public virtual void Expand(object model)
        {
            if (CanExpand(model) && _expanded.Add(model))
                BuildList();
        }

        public virtual void Collapse(object model)
        {
            if (_expanded.Remove(model))
                BuildList();
        }

        public virtual void ToggleExpansion(object model)
        {
            if (IsExpanded(model))
                Collapse(model);
            else
                Expand(model);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            OLVListItem item = e.Button == MouseButtons.Left ? RowAt(e.Location) : null;
            if (item == null || !CanExpand(item.RowObject))
                return;
            _depth.TryGetValue(item.RowObject, out int depth);
            int glyphEnd = item.GetBounds(ItemBoundsPortion.Label).Left + TextRenderer.MeasureText(new string(' ', 4 * depth) + "\u25B8 ", Font).Width;
            if (e.X < glyphEnd)
                BeginInvoke(() => ToggleExpansion(item.RowObject));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            object model = SelectedObject;
            if (model == null || (e.KeyCode != Keys.Right && e.KeyCode != Keys.Left))
                return;
            // Right and Left only expand and collapse here. ObjectListView also moves the
            // selection: Left goes to the parent of a row that is already closed, and Right goes
            // to the first child of a row that is already open.
            if (e.KeyCode == Keys.Right)
                Expand(model);
            else
                Collapse(model);
            e.Handled = true;
        }

        private List<object> Children(object model)
        {
            if (!_children.TryGetValue(model, out List<object> children))
            {
                children = ChildrenGetter?.Invoke(model)?.Cast<object>().ToList() ?? new List<object>();
                _children[model] = children;
            }
            return children;
        }

        /// <summary>Sorts the roots and every branch by the first column, from now on.</summary>
        public virtual void Sort()
        {
            if (Marshal(Sort))
                return;
            _sorted = true;
            BuildList();
        }

        private IEnumerable<object> Ordered(IEnumerable<object> models)
        {
            if (!_sorted || Columns.Count == 0)
                return models;
            OLVColumn column = GetColumn(0);
            return models.OrderBy(m => column.GetValue(m) as IComparable ?? column.GetStringValue(m), Comparer<IComparable>.Create(Compare));
        }

        private static int Compare(IComparable a, IComparable b)
        {
            if (a is string sa && b is string sb)
                return string.Compare(sa, sb, StringComparison.CurrentCultureIgnoreCase);
            return a.GetType() == b.GetType() ? a.CompareTo(b) : string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        protected override IEnumerable<object> RowModels()
        {
            _depth.Clear();
            var rows = new List<object>();
            AddRows(rows, _roots, 0);
            return rows;
        }

        private void AddRows(List<object> rows, IEnumerable<object> models, int depth)
        {
            foreach (object model in Ordered(models))
            {
                rows.Add(model);
                _depth[model] = depth;
                if (IsExpanded(model))
                {
                    if (CanExpand(model))
                        AddRows(rows, Children(model), depth + 1);
                    else
                        _expanded.Remove(model);
                }
            }
        }

        /// <summary>The first column shows the model's depth and whether it is open or can be opened.</summary>
        protected override string CellText(OLVListItem item, int column)
        {
            string text = base.CellText(item, column);
            if (column != 0)
                return text;
            _depth.TryGetValue(item.RowObject, out int depth);
            // The indent and arrow are characters added to the first cell's text. ObjectListView
            // instead draws its indent and expand glyph beside the text.
            string glyph = CanExpand(item.RowObject) ? (IsExpanded(item.RowObject) ? "\u25BE " : "\u25B8 ") : "   ";
            return new string(' ', 4 * depth) + glyph + text;
        }
    }
}
