using System;
using System.Drawing;
using System.Windows.Forms;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    public delegate void PopupClosedEventHandler(object sender, PopupClosedEventArgs e);

    public class PopupClosedEventArgs : EventArgs
    {
        public PopupClosedEventArgs(Form popup)
        {
            Popup = popup;
        }

        /// <summary>The popup that was accepted; its values are still readable.</summary>
        public Form Popup { get; }
    }

    /// <summary>
    /// Shows one drop-down popup at a time for the window whose handle it is assigned. The popup
    /// closes accepted (raising PopupClosed) when its owner calls ClosePopup, and cancelled (raising
    /// nothing) when it loses the focus, when Escape is pressed in it, or when the owning window is
    /// moved, resized or left for another application.
    /// </summary>
    public class PopupWindowHelper : NativeWindow
    {
        private const int WM_MOVE = 0x0003;
        private const int WM_SIZE = 0x0005;
        private const int WM_ACTIVATEAPP = 0x001C;

        private Form popup;

        public event PopupClosedEventHandler PopupClosed;

        public void ShowPopup(Form owner, Form popupForm, Point screenLocation)
        {
            CancelPopup();
            popup = popupForm;
            popup.StartPosition = FormStartPosition.Manual;
            popup.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            popup.ShowInTaskbar = false;
            popup.KeyPreview = true;
            popup.Location = screenLocation;
            popup.Deactivate += (sender, e) => { if (sender == popup) CancelPopup(); };
            popup.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Escape && sender == popup) CancelPopup(); };
            // A docked window is no top-level form, so the main window owns the popup.
            popup.Show(owner.TopLevelControl as Form ?? owner);
        }

        /// <summary>Closes the popup and reports it accepted.</summary>
        public void ClosePopup()
        {
            Form closing = popup;
            popup = null;
            if (closing == null)
                return;
            closing.Hide();
            PopupClosed?.Invoke(this, new PopupClosedEventArgs(closing));
            closing.Dispose();
        }

        public void CancelPopup()
        {
            Form closing = popup;
            popup = null;
            closing?.Dispose();
        }

        protected override void WndProc(ref Message m)
        {
            if (popup != null && (m.Msg == WM_MOVE || m.Msg == WM_SIZE || (m.Msg == WM_ACTIVATEAPP && m.WParam == IntPtr.Zero)))
                CancelPopup();
            base.WndProc(ref m);
        }
    }

    /// <summary>
    /// A cell editor that shows its value and drops down a popup to change it: at once when it
    /// appears, and again from its button.
    /// </summary>
    public abstract class Control_PopupEditor : UserControl
    {
        private readonly Form owner;
        private readonly PopupWindowHelper popupHelper;
        protected readonly Label labelValue = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.Window };

        protected Control_PopupEditor(Form owner, PopupWindowHelper popupHelper)
        {
            this.owner = owner;
            this.popupHelper = popupHelper;
            var button = new Button { Text = "▼", Dock = DockStyle.Right, Width = 22 };
            button.Click += (sender, e) => DropDown();
            Controls.Add(labelValue);
            Controls.Add(button);
        }

        protected PopupWindowHelper PopupHelper => popupHelper;

        protected abstract Form CreatePopup();

        public void DropDown()
        {
            popupHelper.ShowPopup(owner, CreatePopup(), PointToScreen(new Point(0, Height)));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            BeginInvoke(new Action(DropDown));
        }
    }
}
