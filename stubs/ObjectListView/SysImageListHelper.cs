// Replacement for the ObjectListView library (BrightIdeasSoftware), which is not served: gives each
// file a small icon in the list's SmallImageList, one per kind of file (its extension) and one for
// folders.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class SysImageListHelper
    {
        private const string FolderKey = "<folder>";
        private readonly ObjectListView _listView;

        public SysImageListHelper(ObjectListView listView)
        {
            _listView = listView;
            if (listView.SmallImageList == null)
                listView.SmallImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
        }

        private ImageList Images => _listView.SmallImageList;

        /// <summary>The index of the icon for the file or folder at path, added on first use.</summary>
        public int GetImageIndex(string path)
        {
            if (string.IsNullOrEmpty(path))
                return -1;
            // Folders get a picture drawn by DrawFolder, and files get their associated icon or,
            // failing that, the drawn page. ObjectListView instead takes these from the shell's
            // system image list.
            bool folder = Directory.Exists(path);
            string key = folder ? FolderKey : Path.GetExtension(path).ToLowerInvariant();
            if (!Images.Images.ContainsKey(key))
                Images.Images.Add(key, folder ? DrawFolder() : FileIcon(path));
            return Images.Images.IndexOfKey(key);
        }

        private Image FileIcon(string path)
        {
            try
            {
                if (File.Exists(path))
                    using (Icon icon = Icon.ExtractAssociatedIcon(path))
                        if (icon != null)
                            return new Bitmap(icon.ToBitmap(), Images.ImageSize);
            }
            catch (Exception e) when (e is ArgumentException || e is IOException || e is UnauthorizedAccessException)
            {
            }
            return DrawPage();
        }

        private Bitmap Blank() => new Bitmap(Images.ImageSize.Width, Images.ImageSize.Height);

        private Image DrawFolder()
        {
            Bitmap bitmap = Blank();
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(Brushes.Goldenrod, 1, 3, 6, 3);
                g.FillRectangle(Brushes.Gold, 1, 5, 14, 9);
                g.DrawRectangle(Pens.DarkGoldenrod, 1, 5, 13, 8);
            }
            return bitmap;
        }

        private Image DrawPage()
        {
            Bitmap bitmap = Blank();
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(Brushes.White, 3, 1, 10, 14);
                g.DrawRectangle(Pens.Gray, 3, 1, 9, 13);
                for (int y = 4; y < 13; y += 3)
                    g.DrawLine(Pens.LightSlateGray, 5, y, 10, y);
            }
            return bitmap;
        }
    }
}
