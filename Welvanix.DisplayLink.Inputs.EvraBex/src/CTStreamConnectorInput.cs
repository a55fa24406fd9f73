using System;
using System.Collections.Generic;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;
using Welvanix.DisplayLink.Interfaces.DataInput;
using OptionPanel = Welvanix.DisplayLink.Interfaces.Inputs.OptionPanel;

namespace Welvanix.DisplayLink.Inputs.EvraBex
{
    /// <summary>
    /// The input module of the streaming-scoreboard connector. It serves no data items of its own:
    /// it runs the pipe server, which reads the other modules' items through the core, from the
    /// time the core loads it until the core shuts down (on Windows only, see below).
    /// </summary>
    [ModuleName("CTStream Connector")]
    public sealed class CTStreamConnectorInput : IDataInput, IDisposable
    {
        private readonly NdiScoreboardPipeServer _pipeServer;

        public CTStreamConnectorInput()
        {
            _pipeServer = new NdiScoreboardPipeServer();
            // The server's message-mode pipe is a Windows facility: elsewhere (Mono) creating it
            // throws PlatformNotSupportedException on the read thread, which ends the program.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                _pipeServer.StartPipeThread();
            }
        }

        public Dictionary<string, TemplateDataItem> ItemList { get; } = new Dictionary<string, TemplateDataItem>();

        public List<string> OptionPanelList
        {
            get { return new List<string>(); }
        }

        /// <summary>
        /// The main window keeps the button of this window switched off; the connector shows nothing.
        /// </summary>
        public List<string> WindowList
        {
            get { return new List<string> { "CTStream Connector" }; }
        }

        public string Authenticate(string hostAuth)
        {
            return string.Empty;
        }

        public TemplateDataFormat? GetDataFormat(string code)
        {
            return null;
        }

        public string GetDataItem(string code, int? source, int? index, int? repeatOffset, string options)
        {
            return string.Empty;
        }

        public Bitmap GetDataItemBMP(string code, int? source, int? index, int? repeatOffset, string options)
        {
            return null;
        }

        public string GetDataItemDefault(string code, int? source, int? index, int? repeatOffset, string options)
        {
            return string.Empty;
        }

        public string GetItemDescription(string code)
        {
            return string.Empty;
        }

        public Bitmap GetModuleIcon(string module)
        {
            return null;
        }

        public OptionPanel GetOptionPanel(string optionPanel)
        {
            return null;
        }

        public void LoadDataFromDisk()
        {
        }

        public void SaveDataToDisk()
        {
        }

        public void ShowWindow(string winToShow, DockPanel dockPanel)
        {
        }

        public void Dispose()
        {
            _pipeServer.Dispose();
        }
    }
}
