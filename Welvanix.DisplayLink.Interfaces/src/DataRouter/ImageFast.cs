using System;
using System.Drawing;
using System.IO;

namespace Welvanix.DisplayLink.Interfaces.DataRouter
{
    public static class ImageFast
    {
        /// <summary>
        /// Loads an image without keeping its file open; null when the file cannot be read as one.
        /// </summary>
        public static Image FromFile(string fileName)
        {
            try
            {
                using (var stream = new MemoryStream(File.ReadAllBytes(fileName)))
                using (var image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
