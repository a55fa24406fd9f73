/*
 * Thin wrappers over the Gdi32 library's gdi32 calls that the preview panel blits with. Each one
 * passes its arguments straight through. The two enums give the stretch mode and the raster
 * operation typed names, and the wrappers cast them back to the native integers. The usual GDI
 * order with these calls is to create a compatible DC, select a bitmap into it, set the stretch
 * mode, call StretchBlt, then restore and delete what was created.
 */
using System;
using Gdi32;

namespace Welvanix.DisplayLink.Interfaces.DataRouter
{
    /// <summary>
    /// The gdi32 calls the preview panel blits with (through Gdi32.Gdi).
    /// </summary>
    public static class GDIGraphicsMethods
    {
        /// <summary>
        /// Each member takes its value from the Gdi constant of the same name, so the int cast in
        /// SetStretchBltMode passes the native value unchanged.
        /// </summary>
        public enum StretchMode
        {
            STRETCH_ANDSCANS = Gdi.STRETCH_ANDSCANS,
            STRETCH_ORSCANS = Gdi.STRETCH_ORSCANS,
            STRETCH_DELETESCANS = Gdi.STRETCH_DELETESCANS,
            STRETCH_HALFTONE = Gdi.STRETCH_HALFTONE
        }

        /// <summary>
        /// Backed by uint so that the cast in StretchBlt keeps the full 32-bit raster-operation
        /// code.
        /// </summary>
        public enum TernaryRasterOperations : uint
        {
            SRCCOPY = Gdi.SRCCOPY
        }

        public static IntPtr CreateCompatibleDC(IntPtr hdc)
        {
            return Gdi.CreateCompatibleDC(hdc);
        }

        public static bool DeleteDC(IntPtr hdc)
        {
            return Gdi.DeleteDC(hdc);
        }

        /// <summary>
        /// GDI returns the object that was selected before, which should be selected back before
        /// the DC is deleted.
        /// </summary>
        public static IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj)
        {
            return Gdi.SelectObject(hdc, hgdiobj);
        }

        public static bool DeleteObject(IntPtr hObject)
        {
            return Gdi.DeleteObject(hObject);
        }

        public static int SetStretchBltMode(IntPtr hdc, StretchMode mode)
        {
            return Gdi.SetStretchBltMode(hdc, (int)mode);
        }

        public static bool StretchBlt(IntPtr hdcDest, int nXOriginDest, int nYOriginDest, int nWidthDest, int nHeightDest,
            IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc, int nWidthSrc, int nHeightSrc, TernaryRasterOperations dwRop)
        {
            // Copies the source rectangle into the destination rectangle, stretching or shrinking
            // it with the mode last set on the destination DC.
            return Gdi.StretchBlt(hdcDest, nXOriginDest, nYOriginDest, nWidthDest, nHeightDest, hdcSrc, nXOriginSrc, nYOriginSrc, nWidthSrc, nHeightSrc, (uint)dwRop);
        }
    }
}
