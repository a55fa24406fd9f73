using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Welvanix.DisplayLink.Interfaces.DataRouter;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Shows what is known of a video item without playing it: its name, type, size and date.
    /// </summary>
    public class Control_VideoPreview : UserControl
    {
        private readonly Label labelDetails = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Microsoft Sans Serif", 12F) };
        private FileMetadata currentFile;

        public Control_VideoPreview()
        {
            Controls.Add(labelDetails);
        }

        public FileMetadata CurrentFile
        {
            get { return currentFile; }
            set
            {
                currentFile = value;
                // null clears the details.
                if (value == null)
                {
                    labelDetails.Text = string.Empty;
                    return;
                }
                var info = new FileInfo(value.Filename);
                // Sizes round up to whole KB: 1025 bytes show as 2 KB, an empty file as 0 KB. A
                // missing file still shows its name and type.
                labelDetails.Text = info.Exists
                    ? string.Format("{0}\n{1}\n{2:N0} KB\n{3:g}", info.Name, value.FileType, (info.Length + 1023) / 1024, info.LastWriteTime)
                    : string.Format("{0}\n{1}\n[NOT FOUND]", info.Name, value.FileType);
            }
        }
    }
}
