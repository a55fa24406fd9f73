/*
 * Paints a rectangle with a solid colour when both colours are equal, otherwise with a two-colour
 * linear gradient. The class only holds this static helper.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PrivoTra.Calendars
{
    internal abstract class Tools
    {
        private Tools()
        {
        }




        public static void FillRectangle(System.Drawing.Graphics g, System.Drawing.Rectangle rt, Color color1, 
            Color color2, bool vertical)
        {
            if(color1==color2)
            {
				using(Brush brush = new SolidBrush(color1))
				{

					g.FillRectangle(brush, rt);
				}
            }
            else 
            {
				// The gradient spans rt, so with vertical true it runs from color1 at the top to
				// color2 at the bottom; with false it runs left to right.
				using(Brush brush = new LinearGradientBrush(rt, color1, color2, 
					vertical?LinearGradientMode.Vertical:LinearGradientMode.Horizontal))
				{
					g.FillRectangle(brush, rt);
                }
            }
            
        }

    }
}
