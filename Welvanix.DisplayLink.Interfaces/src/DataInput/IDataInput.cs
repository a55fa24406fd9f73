/*
 * The contract an input plug-in implements. It names its data items, option panels and windows in
 * ItemList, OptionPanelList and WindowList, and answers each item by its code as text, a bitmap, a
 * default, a format or a description. IDataRouter forwards a template's requests to these methods
 * with the same code, source, index, repeatOffset and options arguments. LoadDataFromDisk and
 * SaveDataToDisk let the plug-in keep its own data between runs.
 */
using System.Collections.Generic;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;

namespace Welvanix.DisplayLink.Interfaces.DataInput
{
    /// <summary>
    /// An input plug-in: it names the data items it serves and answers them by code.
    /// </summary>
    public interface IDataInput
    {
        Dictionary<string, TemplateDataItem> ItemList { get; }
        List<string> OptionPanelList { get; }
        List<string> WindowList { get; }
        string Authenticate(string hostAuth);
        TemplateDataFormat? GetDataFormat(string code);
        string GetDataItem(string code, int? source, int? index, int? repeatOffset, string options);
        Bitmap GetDataItemBMP(string code, int? source, int? index, int? repeatOffset, string options);
        string GetDataItemDefault(string code, int? source, int? index, int? repeatOffset, string options);
        string GetItemDescription(string code);
        Bitmap GetModuleIcon(string module);
        Inputs.OptionPanel GetOptionPanel(string optionPanel);
        void LoadDataFromDisk();
        void SaveDataToDisk();
        void ShowWindow(string winToShow, DockPanel dockPanel);
    }
}
