using System.Drawing;

namespace Welvanix.DisplayLink.Interfaces.DataRouter
{
    public static class GraphicsExtensions
    {
        /// <summary>
        /// The font of the given family and style whose size makes the text fill the area as
        /// much as it can while still fitting in it.
        /// </summary>
        public static Font FindFont(this System.Drawing.Graphics g, string text, Size area, Font preferedFont)
        {
            SizeF real = g.MeasureString(text, preferedFont);
            if (real.Width <= 0 || real.Height <= 0)
                return preferedFont;
            float scale = System.Math.Min(area.Width / real.Width, area.Height / real.Height);
            float size = preferedFont.Size * scale;
            return size > 0 ? new Font(preferedFont.FontFamily, size, preferedFont.Style) : preferedFont;
        }
    }
}
