// Stand-in for Windows GDI (gdi32.dll), a host this machine lacks: under Mono "gdi32" maps to libgdiplus,
// which has no CreateCompatibleDC, SelectObject or StretchBlt. These managed versions of the calls the
// preview panel makes (through GDIGraphicsMethods) draw with System.Drawing instead. They rest on how Mono's
// System.Drawing hands out handles: an HDC from Graphics.GetHdc() is a GDI+ graphics that Graphics.FromHdc
// opens again, and an HBITMAP from Bitmap.GetHbitmap() is a GDI+ bitmap that Image.FromHbitmap reads and
// GdipDisposeImage frees. Memory DCs are this class's own handles.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Gdi32
{
    /// <summary>The gdi32 functions, with their Win32 signatures.</summary>
    public static class Gdi
    {
        public const int STRETCH_ANDSCANS = 1;
        public const int STRETCH_ORSCANS = 2;
        public const int STRETCH_DELETESCANS = 3;
        public const int STRETCH_HALFTONE = 4;
        public const uint SRCCOPY = 0x00CC0020;

        /// <summary>The 1 x 1 bitmap a new memory DC holds, as in GDI.</summary>
        public static readonly IntPtr StockBitmap = new IntPtr(0x7FFF0000);

        private const int FirstDcHandle = 0x7FFF0001;

        private sealed class MemoryDc
        {
            public IntPtr Selected = StockBitmap;
            public Bitmap Image;
            public int StretchMode = STRETCH_ANDSCANS;
        }

        private static readonly object sync = new object();
        private static readonly Dictionary<IntPtr, MemoryDc> dcs = new Dictionary<IntPtr, MemoryDc>();
        // Stretch modes set on DCs that are not memory DCs (window DCs live only until ReleaseHdc).
        private static readonly Dictionary<IntPtr, int> foreignModes = new Dictionary<IntPtr, int>();
        private static int nextDc = FirstDcHandle;

        [DllImport("gdiplus")]
        private static extern int GdipDisposeImage(IntPtr image);

        public static IntPtr CreateCompatibleDC(IntPtr hdc)
        {
            lock (sync)
            {
                var handle = new IntPtr(nextDc++);
                dcs.Add(handle, new MemoryDc());
                return handle;
            }
        }

        public static bool DeleteDC(IntPtr hdc)
        {
            lock (sync)
            {
                if (!dcs.TryGetValue(hdc, out MemoryDc dc))
                    return false;
                dc.Image?.Dispose();
                dcs.Remove(hdc);
                return true;
            }
        }

        /// <summary>Selects a bitmap into a memory DC and returns the one it held before.</summary>
        public static IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj)
        {
            lock (sync)
            {
                if (!dcs.TryGetValue(hdc, out MemoryDc dc) || hgdiobj == IntPtr.Zero || dcs.ContainsKey(hgdiobj))
                    return IntPtr.Zero;
                IntPtr previous = dc.Selected;
                dc.Image?.Dispose();
                dc.Image = hgdiobj == StockBitmap ? new Bitmap(1, 1) : Image.FromHbitmap(hgdiobj);
                dc.Selected = hgdiobj;
                return previous;
            }
        }

        /// <summary>Frees a bitmap; as in GDI, one still selected into a DC is not deleted.</summary>
        public static bool DeleteObject(IntPtr hObject)
        {
            lock (sync)
            {
                if (hObject == IntPtr.Zero || dcs.ContainsKey(hObject))
                    return false;
                if (hObject == StockBitmap)
                    return true;
                foreach (MemoryDc dc in dcs.Values)
                    if (dc.Selected == hObject)
                        return false;
                return GdipDisposeImage(hObject) == 0;
            }
        }

        /// <summary>Sets the DC's stretch mode and returns the previous one.</summary>
        public static int SetStretchBltMode(IntPtr hdc, int mode)
        {
            if (mode < STRETCH_ANDSCANS || mode > STRETCH_HALFTONE)
                return 0;
            lock (sync)
            {
                int previous;
                if (dcs.TryGetValue(hdc, out MemoryDc dc))
                {
                    previous = dc.StretchMode;
                    dc.StretchMode = mode;
                    return previous;
                }
                if (!foreignModes.TryGetValue(hdc, out previous))
                    previous = STRETCH_ANDSCANS;
                if (foreignModes.Count > 256)
                    foreignModes.Clear();
                foreignModes[hdc] = mode;
                return previous;
            }
        }

        /// <summary>
        /// Copies the source rectangle of a memory DC's bitmap, stretched, onto the destination rectangle
        /// of a DC (SRCCOPY only). A source that is not a memory DC cannot be read back here: false.
        /// </summary>
        public static bool StretchBlt(IntPtr hdcDest, int nXOriginDest, int nYOriginDest, int nWidthDest, int nHeightDest,
            IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc, int nWidthSrc, int nHeightSrc, uint dwRop)
        {
            if (dwRop != SRCCOPY)
                return false;
            lock (sync)
            {
                if (!dcs.TryGetValue(hdcSrc, out MemoryDc src) || hdcDest == IntPtr.Zero)
                    return false;
                int mode;
                Graphics g;
                if (dcs.TryGetValue(hdcDest, out MemoryDc dest))
                {
                    mode = dest.StretchMode;
                    g = Graphics.FromImage(dest.Image);
                }
                else
                {
                    if (!foreignModes.TryGetValue(hdcDest, out mode))
                        mode = STRETCH_ANDSCANS;
                    g = Graphics.FromHdc(hdcDest);
                }
                using (g)
                {
                    g.CompositingMode = CompositingMode.SourceCopy;
                    g.InterpolationMode = mode == STRETCH_HALFTONE ? InterpolationMode.HighQualityBilinear : InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = PixelOffsetMode.Half;
                    g.DrawImage(src.Image, new Rectangle(nXOriginDest, nYOriginDest, nWidthDest, nHeightDest),
                        nXOriginSrc, nYOriginSrc, nWidthSrc, nHeightSrc, GraphicsUnit.Pixel);
                }
                return true;
            }
        }
    }
}
