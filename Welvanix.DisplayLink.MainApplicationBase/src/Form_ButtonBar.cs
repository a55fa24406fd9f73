using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using Welvanix.DisplayLink.UI.Editor;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// A button for each window of the main window and for each window of the loaded input modules.
    /// A module window's button shows unless its Buttons/Enable_{module}_{window} setting (written
    /// by the global option panel) is false. The Light edition has only Settings and the module
    /// windows; the live video windows need an output to drive. Each button is 102 x 92 pixels
    /// with its margin, as MainForm's layout reckons.
    /// </summary>
    public class Form_ButtonBar : DockContent
    {
        internal readonly FlowLayoutPanel flowLayoutPanel1 = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly DisplayLinkCore core = DisplayLinkCore.GetDisplayLinkCore();

        // For communication with Editor
        public Form_Editor Editor;
        public EventHandler<ItemChangedArgs> OnItemChanged;

        public Form_ButtonBar()
        {
            Text = "Buttons";
            DockAreas = DockAreas.DockLeft | DockAreas.DockRight | DockAreas.Float;
            CloseButton = false;
            CloseButtonVisible = false;
            Controls.Add(flowLayoutPanel1);

            if (!DisplayLinkCore.IsLight)
            {
                AddButton("Template Editor", () =>
                {
                    Editor?.NewTemplate();
                    Editor?.Show();
                    Editor?.BringToFront();
                });
                AddButton("Sequence Editor", () => OnItemChanged?.Invoke(this, new ItemChangedArgs(new FileMetadata("") { FileType = "Sequence" })));
                AddButton("Quick Messages", () => Main.ShowQuickMessageWindow());
                AddButton("Scheduler", () => Main.ShowSchedulerWindow());
                if (core.ActiveGraphicsOutputs.Count > 0)
                {
                    AddButton("Live Video", () => Main.ShowLiveVideoWindow());
                    AddButton("Live Video DeckLink", () => Main.ShowLiveVideoDeckLinkWindow());
                }
            }
            AddButton("Settings", () => Main.ShowSettingsWindow());

            foreach (KeyValuePair<string, List<string>> module in core.GetModuleWindows())
            {
                foreach (string window in module.Value)
                {
                    if (core.Config.GetValue("Buttons", string.Format("Enable_{0}_{1}", module.Key.Trim(), window.Trim()), true))
                        AddButton(window, () => core.ShowModuleWindow(module.Key, window, DockPanel), core.GetModuleIcon(module.Key, window));
                }
            }
        }

        public int ButtonCount => flowLayoutPanel1.Controls.Count;

        private MainForm Main => DockPanel.Parent as MainForm;

        private void AddButton(string text, Action click, Image image = null)
        {
            var button = new Button
            {
                Text = text,
                Image = image,
                TextImageRelation = TextImageRelation.ImageAboveText,
                Size = new Size(96, 86),
                Margin = new Padding(3),
                Name = "Button" + text.Replace(" ", string.Empty)
            };
            button.Click += (sender, e) => click();
            flowLayoutPanel1.Controls.Add(button);
        }
    }
}
