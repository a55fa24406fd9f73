// Replacement for the ObjectListView library (BrightIdeasSoftware), which is not served: a column
// that reads its cell values from the row's model object.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public delegate object AspectGetterDelegate(object rowObject);
    public delegate void AspectPutterDelegate(object rowObject, object newValue);
    public delegate string AspectToStringConverterDelegate(object value);
    public delegate object ImageGetterDelegate(object rowObject);

    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
        public AspectGetterDelegate AspectGetter { get; set; }
        public AspectPutterDelegate AspectPutter { get; set; }
        public AspectToStringConverterDelegate AspectToStringConverter { get; set; }
        public ImageGetterDelegate ImageGetter { get; set; }
        public bool IsEditable { get; set; } = true;
        public bool IsTileViewColumn { get; set; }
        public Rectangle? CellPadding { get; set; }

        /// <summary>The column takes the width the other columns leave free.</summary>
        public bool FillsFreeSpace { get; set; }

        /// <summary>
        /// AspectName must name one public property or field of the row's own type. A dotted path
        /// such as "Owner.Name", which the library follows member by member, finds nothing here, so
        /// the cell shows empty text.
        /// </summary>
        private MemberInfo AspectMember(object rowObject) =>
            string.IsNullOrEmpty(AspectName) || rowObject == null ? null
                : (MemberInfo)rowObject.GetType().GetProperty(AspectName) ?? rowObject.GetType().GetField(AspectName);

        /// <summary>The cell's value: the AspectGetter's answer, else the AspectName property or field.</summary>
        public object GetValue(object rowObject)
        {
            if (AspectGetter != null)
                return AspectGetter(rowObject);
            switch (AspectMember(rowObject))
            {
                case PropertyInfo p: return p.GetValue(rowObject, null);
                case FieldInfo f: return f.GetValue(rowObject);
                default: return null;
            }
        }

        public string GetStringValue(object rowObject)
        {
            object value = GetValue(rowObject);
            if (AspectToStringConverter != null)
                return AspectToStringConverter(value) ?? string.Empty;
            return value?.ToString() ?? string.Empty;
        }

        /// <summary>Writes an edited value back through the AspectPutter, else the AspectName member.</summary>
        public void PutValue(object rowObject, object newValue)
        {
            if (AspectPutter != null)
            {
                AspectPutter(rowObject, newValue);
                return;
            }
            switch (AspectMember(rowObject))
            {
                case PropertyInfo p when p.CanWrite: p.SetValue(rowObject, Convert(newValue, p.PropertyType), null); break;
                case FieldInfo f: f.SetValue(rowObject, Convert(newValue, f.FieldType)); break;
            }
        }

        private static object Convert(object value, Type type) =>
            value == null || type.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, type);

        public object GetImage(object rowObject) => ImageGetter?.Invoke(rowObject);
    }
}
