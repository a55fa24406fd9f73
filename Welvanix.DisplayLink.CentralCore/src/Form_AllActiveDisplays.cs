using System;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Welvanix.DisplayLink.CentralCore
{
    /// <summary>
    /// The dock window that hosts the preview panel of each active output, side by side.
    /// </summary>
    public class Form_AllActiveDisplays : DockContent
    {
        public Form_AllActiveDisplays()
        {
            Text = "Active Display";
            AutoScroll = true;
            BackColor = SystemColors.AppWorkspace;
            CloseButton = false;
            CloseButtonVisible = false;
        }

        /// <summary>
        /// A panel changed its zoom: lay the panels out again and fit the window to them.
        /// </summary>
        public void ZoomChanged(object sender, EventArgs e)
        {
            ArrangePanels();
            ResizeToContents();
        }

        /// <summary>
        /// Sizes the window (or its floating window) to show every panel.
        /// </summary>
        public void ResizeToContents()
        {
            ArrangePanels();
            var contents = Size.Empty;
            foreach (Control c in Controls)
                contents = new Size(Math.Max(contents.Width, c.Right), Math.Max(contents.Height, c.Bottom));
            if (contents.IsEmpty)
                return;
            if (DockState == DockState.Float && FloatPane?.FloatWindow != null)
            {
                FloatPane.FloatWindow.Size += contents - ClientSize;
            }
            else
            {
                ClientSize = contents;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            ArrangePanels();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            ArrangePanels();
        }

        private void ArrangePanels()
        {
            int x = AutoScrollPosition.X;
            foreach (Control c in Controls)
            {
                c.Location = new Point(x, AutoScrollPosition.Y);
                x += c.Width;
            }
        }
    }
}
