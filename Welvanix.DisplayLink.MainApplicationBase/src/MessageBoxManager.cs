/*
 * Standard message box buttons are relabelled with the texts in the public static fields, which
 * the caller sets before Register. On Windows NT, Register installs a per-thread hook on returned
 * window messages. When a dialog finishes WM_INITDIALOG, the hook sets the text of button ids 1 to
 * 7. On other platforms, a 10 ms timer scans the open forms for the managed message box type and
 * renames the buttons whose text, without ampersands, matches a default English label. Register
 * and Unregister are called in pairs on the same thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// Relabels the buttons of the message boxes shown on this thread between Register and
    /// Unregister, e.g. OK as "&amp;Activate". On Windows a hook renames the buttons of the system
    /// dialog as it opens; where MessageBox is a managed form (Mono) a timer renames the buttons of
    /// that form once it is open.
    /// </summary>
    public static class MessageBoxManager
    {
        /// <summary>
        /// An ampersand marks the access key that follows it, so "&amp;OK" answers to Alt+O.
        /// </summary>
        public static string OK = "&OK";
        public static string Cancel = "&Cancel";
        public static string Abort = "&Abort";
        public static string Retry = "&Retry";
        public static string Ignore = "&Ignore";
        public static string Yes = "&Yes";
        public static string No = "&No";

        /// <summary>
        /// This hook type sees each message after the window procedure has handled it, so the
        /// dialog's buttons already exist.
        /// </summary>
        private const int WH_CALLWNDPROCRET = 12;
        private const int WM_INITDIALOG = 0x0110;

        private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// The field order must match the native layout, because PtrToStructure copies the fields
        /// in sequence.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CWPRETSTRUCT
        {
            public IntPtr lResult;
            public IntPtr lParam;
            public IntPtr wParam;
            public uint message;
            public IntPtr hwnd;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr idHook);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr idHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SetDlgItemText(IntPtr hDlg, int nIDDlgItem, string lpString);

        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();

        /// <summary>
        /// A static field keeps the delegate handed to native code from being garbage collected
        /// while the hook is installed.
        /// </summary>
        private static readonly HookProc hookProc = MessageBoxHookProc;
        private static IntPtr hook = IntPtr.Zero;
        private static Timer managedTimer;

        /// <summary>The button texts by dialog item id (IDOK = 1 ... IDNO = 7).</summary>
        private static string[] Labels => new[] { null, OK, Cancel, Abort, Retry, Ignore, Yes, No };

        public static void Register()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // A second Register before Unregister throws, so the first hook handle is not
                // overwritten and lost.
                if (hook != IntPtr.Zero)
                    throw new NotSupportedException("One hook per thread allowed.");
                // A zero module handle with the current thread id limits the hook to this thread's
                // windows.
                hook = SetWindowsHookEx(WH_CALLWNDPROCRET, hookProc, IntPtr.Zero, GetCurrentThreadId());
                return;
            }
            // The timer is created once and restarted by later Register calls.
            if (managedTimer == null)
            {
                managedTimer = new Timer { Interval = 10 };
                managedTimer.Tick += (sender, e) => RelabelManagedMessageBoxes();
            }
            managedTimer.Start();
        }

        public static void Unregister()
        {
            if (hook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(hook);
                hook = IntPtr.Zero;
            }
            // Does nothing when no timer was ever created.
            managedTimer?.Stop();
        }

        private static IntPtr MessageBoxHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // Negative codes must be passed on untouched.
            if (nCode >= 0)
            {
                var msg = (CWPRETSTRUCT)Marshal.PtrToStructure(lParam, typeof(CWPRETSTRUCT));
                if (msg.message == WM_INITDIALOG)
                {
                    string[] labels = Labels;
                    // Every id is set whether or not the dialog has that button. SetDlgItemText
                    // simply fails for absent controls, so a Yes/No box changes only ids 6 and 7.
                    for (int id = 1; id < labels.Length; id++)
                        SetDlgItemText(msg.hwnd, id, labels[id]);
                }
            }
            // Forwarding in every case lets the other hooks in the chain still run.
            return CallNextHookEx(hook, nCode, wParam, lParam);
        }

        private static void RelabelManagedMessageBoxes()
        {
            string[] labels = Labels;
            // Maps each default caption to its current replacement text.
            var byDefaultText = new Dictionary<string, string>
            {
                { "OK", labels[1] }, { "Cancel", labels[2] }, { "Abort", labels[3] }, { "Retry", labels[4] },
                { "Ignore", labels[5] }, { "Yes", labels[6] }, { "No", labels[7] }
            };
            // Iterates over a copy, so forms that open or close during the scan do not alter the
            // collection being enumerated.
            foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
            {
                if (form.GetType().FullName != "System.Windows.Forms.MessageBox+MessageBoxForm")
                    continue;
                // Stripping the ampersands lets "&OK" and "OK" both match. A button already
                // renamed, e.g. to "&Activate", no longer matches on later ticks.
                foreach (Control c in form.Controls)
                    if (c is Button && byDefaultText.TryGetValue(c.Text.Replace("&", string.Empty), out string label))
                        c.Text = label;
            }
        }
    }
}
