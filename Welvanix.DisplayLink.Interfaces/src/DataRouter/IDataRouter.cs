/*
 * Routes a template's data requests to an input by its class name. Each method mirrors an
 * IDataInput member with className added in front, so a template can ask for a value, bitmap,
 * default, format or description without holding the input itself.
 */
using System.Drawing;
using Welvanix.DisplayLink.Interfaces.DataInput;

namespace Welvanix.DisplayLink.Interfaces.DataRouter
{
    /// <summary>
    /// What a template asks for its data: items by input class and code.
    /// </summary>
    public interface IDataRouter
    {
        bool DemoMode { get; set; }
        /// <summary>
        /// Only this method lets options be left out, and it then defaults to null.
        /// </summary>
        string GetDataItemFromClass(string className, string code, int? source, int? index, int? repeatOffset, string options = null);
        Bitmap GetDataItemBitmapFromClass(string className, string code, int? source, int? index, int? repeatOffset, string options);
        string GetDataItemDefaultFromClass(string className, string code, int? source, int? index, int? repeatOffset, string options);
        TemplateDataFormat? GetDataItemFormatFromClass(string className, string code);
        string GetItemDescriptionFromClass(string className, string code);
    }
}
