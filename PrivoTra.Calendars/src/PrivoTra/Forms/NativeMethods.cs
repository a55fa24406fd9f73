/*
 * Imports the Win32 SendMessage call and holds the redraw-toggle message number to send with it.
 */
using System;
using System.Runtime.InteropServices;

namespace PrivoTra.Forms
{
    static class NativeMethods
    {
        public const int WM_SETREDRAW = 11;

        /// <summary>
        /// SendMessage returns only after the target window has processed the message.
        /// </summary>
        [DllImport("user32")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg,
                                        IntPtr wParam, IntPtr lParam);
    }
}
