using System;
using System.Drawing;
using System.IO;

namespace Welvanix.DisplayLink.Interfaces.DataRouter
{
    /// <summary>
    /// A library item and how it is shown: kept in its folder's lib.cache and dragged between
    /// windows.
    /// </summary>
    [Serializable]
    public class FileMetadata
    {
        public FileMetadata(string filename)
        {
            Filename = filename;
            string fileType;
            FileType = FolderMetadata.ValidFileExtensions.TryGetValue(Path.GetExtension(filename).ToLowerInvariant(), out fileType) ? fileType : string.Empty;
        }

        public string Filename { get; set; }
        public string FileType { get; set; }
        public ImageDisplayMode ImageDisplayMode { get; set; } = ImageDisplayMode.Zoom;
        public ImageAlignment ImageAlignment { get; set; } = ImageAlignment.Center;
        public Point CropOffset { get; set; }
        public float Scale { get; set; } = 1f;
        public Color FillColor { get; set; } = Color.Black;
        public float RedNormValue { get; set; } = 1f;

        /// <summary>
        /// The highest red value (0-255) of any pixel of the bitmap.
        /// </summary>
        public static int HighestRed(Bitmap bitmap)
        {
            int highest = 0;
            for (int y = 0; y < bitmap.Height && highest < 255; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    highest = Math.Max(highest, bitmap.GetPixel(x, y).R);
            return highest;
        }
    }
}
