using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataInput;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Edits the ten quick messages (text, scroll, blink). Send makes them the core's active quick
    /// messages, which templates show, and stores them for the next start; Save and Save As keep
    /// them in a .qm file of the library, which opens here when chosen in the library.
    /// </summary>
    public class Form_QuickMessage : DockContent
    {
        private readonly TextBox[] textBoxes = new TextBox[10];
        private readonly CheckBox[] scrollBoxes = new CheckBox[10];
        private readonly CheckBox[] blinkBoxes = new CheckBox[10];
        private readonly DisplayLinkCore core = DisplayLinkCore.GetDisplayLinkCore();
        private string quickMessageFileName;

        public Form_QuickMessage()
        {
            Text = "Quick Messages";
            DockAreas = DockAreas.Document | DockAreas.Float;
            HideOnClose = true;
            ClientSize = new Size(600, 330);
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 12, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60));
            table.Controls.Add(new Label { Text = "Message", AutoSize = true }, 1, 0);
            table.Controls.Add(new Label { Text = "Scroll", AutoSize = true }, 2, 0);
            table.Controls.Add(new Label { Text = "Blink", AutoSize = true }, 3, 0);
            for (int i = 0; i < 10; i++)
            {
                table.Controls.Add(new Label { Text = (i + 1).ToString(), AutoSize = true, Anchor = AnchorStyles.Left }, 0, i + 1);
                table.Controls.Add(textBoxes[i] = new TextBox { Dock = DockStyle.Fill }, 1, i + 1);
                table.Controls.Add(scrollBoxes[i] = new CheckBox { AutoSize = true }, 2, i + 1);
                table.Controls.Add(blinkBoxes[i] = new CheckBox { AutoSize = true }, 3, i + 1);
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            var send = new Button { Text = "Send" };
            var save = new Button { Text = "Save" };
            var saveAs = new Button { Text = "Save As..." };
            send.Click += (sender, e) => SendMessages();
            save.Click += (sender, e) => Save(quickMessageFileName);
            saveAs.Click += (sender, e) => Save(null);
            buttons.Controls.AddRange(new Control[] { send, save, saveAs });
            Controls.Add(table);
            Controls.Add(buttons);
            ShowMessages(core.ActiveQuickMessages ?? new QuickMessages());
        }

        /// <summary>The .qm file edited; setting it loads the messages from it.</summary>
        public string QuickMessageFileName
        {
            get { return quickMessageFileName; }
            set
            {
                quickMessageFileName = value;
                if (!string.IsNullOrEmpty(value))
                {
                    ShowMessages(QuickMessages.LoadFromFile(value) ?? new QuickMessages());
                    Text = "Quick Messages - " + Path.GetFileNameWithoutExtension(value);
                }
            }
        }

        private void ShowMessages(QuickMessages messages)
        {
            for (int i = 0; i < 10 && i < messages.Count; i++)
            {
                textBoxes[i].Text = messages[i].MessageText;
                scrollBoxes[i].Checked = messages[i].Scroll;
                blinkBoxes[i].Checked = messages[i].Blink;
            }
        }

        private QuickMessages EditedMessages()
        {
            var messages = new QuickMessages();
            for (int i = 0; i < 10; i++)
            {
                messages[i].MessageText = textBoxes[i].Text;
                messages[i].Scroll = scrollBoxes[i].Checked;
                messages[i].Blink = blinkBoxes[i].Checked;
            }
            return messages;
        }

        private void SendMessages()
        {
            core.ActiveQuickMessages = EditedMessages();
            QuickMessages.SaveDataToDisk(core.ActiveQuickMessages, Path.Combine(StaticData.StoredDataPath, QuickMessages.ActiveCacheFilename));
        }

        /// <summary>Saves to fileName, or to a file chosen by the user when it is empty.</summary>
        private void Save(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                using (var dialog = new SaveFileDialog())
                {
                    dialog.Title = "Save Quick Messages";
                    dialog.Filter = "Quick Messages (*.qm)|*.qm";
                    dialog.DefaultExt = ".qm";
                    dialog.InitialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DisplayLink Library");
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    fileName = dialog.FileName;
                }
            }
            QuickMessages.SaveDataToDisk(EditedMessages(), fileName);
            quickMessageFileName = fileName;
            Text = "Quick Messages - " + Path.GetFileNameWithoutExtension(fileName);
        }
    }
}
