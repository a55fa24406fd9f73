using System;
using System.Drawing;
using Welvanix.DisplayLink.Interfaces.DataRouter;

namespace Welvanix.DisplayLink.CentralCore
{
    /// <summary>
    /// How a sequence shows one image: mode, alignment, crop offset, scale, fill colour and red
    /// normalisation.
    /// </summary>
    [Serializable]
    public class ImageDisplayInfo
    {
        public ImageDisplayMode ImageDisplayMode { get; set; } = ImageDisplayMode.Zoom;
        public ImageAlignment Alignment { get; set; } = ImageAlignment.Center;
        public Point Offset { get; set; }
        public float Scale { get; set; } = 1f;
        public Color FillColor { get; set; } = Color.Black;
        public float RedNormValue { get; set; } = 1f;
    }
}
