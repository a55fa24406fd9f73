/*
 * Renders one frame of a transition between two bitmaps for a progress value, where 0 shows only
 * fromImage and 1 shows only toImage. Mix picks a helper by Transition type. Each helper allocates
 * a new 32bpp ARGB bitmap the size of fromImage and draws both images into it, and the caller gets
 * that bitmap. Null images, Transition.None or an unlisted value make Mix return null instead of a
 * bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Welvanix.DisplayLink.CentralCore
{
    using Graphics = System.Drawing.Graphics;

    internal static class TransitionMixer
    {
        /// <summary>
        /// percent is not clamped, so values outside 0 to 1 push images past their end positions or
        /// give alpha outside 0 to 1.
        /// </summary>
        public static Bitmap Mix(Bitmap fromImage, Bitmap toImage, Transition transition, TransitionDirection direction, double percent)
        {
            if (fromImage == null || toImage == null)
                return null;

            switch (transition)
            {
                case Transition.Fade:
                    return Fade(fromImage, toImage, percent);
                case Transition.Slide:
                    return Slide(fromImage, toImage, direction, percent);
                case Transition.Cover:
                    return Cover(fromImage, toImage, direction, percent);
                case Transition.Uncover:
                    return Uncover(fromImage, toImage, direction, percent);
            }

            // Callers must handle null here as well as for null images.
            return null;
        }

        private static ColorMatrix GetAlphaMatrix(double percent)
        {
            // A default ColorMatrix is the identity, so setting Matrix33 scales only alpha: at
            // 0.75 each pixel keeps three quarters of its alpha.
            return new ColorMatrix { Matrix33 = (float)percent };
        }

        private static Bitmap Fade(Bitmap fromImage, Bitmap toImage, double percent)
        {
            Size imageSize = fromImage.Size;

            Bitmap bmpShow = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmpShow))
            {
                // first, clear
                g.Clear(Color.Black);

                // One ImageAttributes is reused for both draws; each SetColorMatrix call replaces
                // the matrix used by the next draw.
                ImageAttributes attributes = new ImageAttributes();

                attributes.SetColorMatrix(GetAlphaMatrix(1), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                // The new frame goes down first at full opacity, then the old frame over it at
                // 1 - percent, leaving the new frame showing at percent. At 0.25 the new frame
                // sits at 25% and the old at 75%.
                g.DrawImage(toImage, new Rectangle(new Point(), imageSize), 0, 0, imageSize.Width, imageSize.Height, GraphicsUnit.Pixel, attributes);

                // At percent 1 the old frame's alpha becomes 0 and only the new frame shows; at 0
                // the old frame is drawn at its own full alpha.
                attributes.SetColorMatrix(GetAlphaMatrix(1 - percent), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                g.DrawImage(fromImage, new Rectangle(new Point(), imageSize), 0, 0, imageSize.Width, imageSize.Height, GraphicsUnit.Pixel, attributes);
            }

            return bmpShow;
        }

        /// <summary>
        /// Moves both images together: fromImage shifts by percent of the size, and toImage sits
        /// one full size beyond it. With width 800, Left and percent 0.25, fromImage is drawn at x
        /// = -200 and toImage at 800 - 200 = 600.
        /// </summary>
        private static Bitmap Slide(Bitmap fromImage, Bitmap toImage, TransitionDirection direction, double percent)
        {
            Size imageSize = fromImage.Size;

            Bitmap bmpShow = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format32bppArgb);

            double fromOffsetX = 0;
            double fromOffsetY = 0;
            int toOffsetX = 0;
            int toOffsetY = 0;

            switch (direction)
            {
                case TransitionDirection.Left:
                    fromOffsetX = -1 * (imageSize.Width * percent);
                    toOffsetX = imageSize.Width;
                    break;
                case TransitionDirection.Right:
                    fromOffsetX = (imageSize.Width * percent);
                    toOffsetX = -imageSize.Width;
                    break;
                case TransitionDirection.Up:
                    fromOffsetY = -1 * (imageSize.Height * percent);
                    toOffsetY = imageSize.Height;
                    break;
                case TransitionDirection.Down:
                    fromOffsetY = (imageSize.Height * percent);
                    toOffsetY = -imageSize.Height;
                    break;
                default:
                    // An unknown direction throws here, whereas Mix returns null for an unknown
                    // transition.
                    throw new ArgumentOutOfRangeException("direction");
            }


            using (Graphics g = Graphics.FromImage(bmpShow))
            {
                // The int casts truncate toward zero, so images move in whole-pixel steps.
                g.DrawImageUnscaled(fromImage, (int)fromOffsetX, (int)fromOffsetY);
                // Adding the same truncated offset to the full size keeps the two images edge to
                // edge, with no gap or overlap.
                g.DrawImageUnscaled(toImage, toOffsetX + (int)fromOffsetX, toOffsetY + (int)fromOffsetY);
            }

            return bmpShow;
        }

        /// <summary>
        /// fromImage stays fixed, and toImage slides in over it using the same offset arithmetic as
        /// Slide. With width 800, Right and percent 0.5, toImage is drawn at -800 + 400 = -400 and
        /// covers the left half.
        /// </summary>
        private static Bitmap Cover(Bitmap fromImage, Bitmap toImage, TransitionDirection direction, double percent)
        {
            Size imageSize = fromImage.Size;

            Bitmap bmpShow = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format32bppArgb);

            double fromOffsetX = 0;
            double fromOffsetY = 0;
            int toOffsetX = 0;
            int toOffsetY = 0;

            switch (direction)
            {
                case TransitionDirection.Left:
                    fromOffsetX = -1 * (imageSize.Width * percent);
                    toOffsetX = imageSize.Width;
                    break;
                case TransitionDirection.Right:
                    fromOffsetX = (imageSize.Width * percent);
                    toOffsetX = -imageSize.Width;
                    break;
                case TransitionDirection.Up:
                    fromOffsetY = -1 * (imageSize.Height * percent);
                    toOffsetY = imageSize.Height;
                    break;
                case TransitionDirection.Down:
                    fromOffsetY = (imageSize.Height * percent);
                    toOffsetY = -imageSize.Height;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("direction");
            }


            using (Graphics g = Graphics.FromImage(bmpShow))
            {
                // Drawing fromImage first lets toImage paint over it.
                g.DrawImageUnscaled(fromImage, 0, 0);
                g.DrawImageUnscaled(toImage, toOffsetX + (int)fromOffsetX, toOffsetY + (int)fromOffsetY);
            }

            return bmpShow;
        }


        /// <summary>
        /// toImage stays fixed underneath while fromImage slides away. With height 600, Up and
        /// percent 0.5, fromImage is drawn at y = -300, leaving rows 300 to 599 of toImage visible.
        /// </summary>
        private static Bitmap Uncover(Bitmap fromImage, Bitmap toImage, TransitionDirection direction, double percent)
        {
            Size imageSize = fromImage.Size;

            Bitmap bmpShow = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format32bppArgb);

            double fromOffsetX = 0;
            double fromOffsetY = 0;
            switch (direction)
            {
                case TransitionDirection.Left:
                    fromOffsetX = -1 * (imageSize.Width * percent);
                    break;
                case TransitionDirection.Right:
                    fromOffsetX = (imageSize.Width * percent);
                    break;
                case TransitionDirection.Up:
                    fromOffsetY = -1 * (imageSize.Height * percent);
                    break;
                case TransitionDirection.Down:
                    fromOffsetY = (imageSize.Height * percent);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("direction");
            }


            using (Graphics g = Graphics.FromImage(bmpShow))
            {
                // Drawing toImage first keeps the moving fromImage on top.
                g.DrawImageUnscaled(toImage, 0, 0);
                g.DrawImageUnscaled(fromImage, (int)fromOffsetX, (int)fromOffsetY);
            }

            return bmpShow;
        }
    }
}
