/*
 * A Windows Forms panel that turns DirectShow graph notifications into flags on one display
 * output. When it receives the graph-notify message, it reads every pending media event and marks
 * the output at Index as finished or live-started. No events are read until SetMediaEvt supplies
 * the event source.
 */
using System.Windows.Forms;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using DirectShowLib;

namespace Welvanix.DisplayLink.CentralCore {
    internal class ActiveDisplayPictureBox : Panel, IActiveDisplayPictureBox {
        private const int WmGraphNotify = 0xC000;

        public IMediaEventEx MediaEvt;

        private int _index;

        public int Index {
            get => _index;
            set => _index = value;
        }

        protected override void WndProc(ref Message m) {
            if (!DesignMode && m.Msg == WmGraphNotify) {
                if (MediaEvt == null) return;
                // A timeout of 0 makes GetEvent return at once, and a nonzero result ends the
                // loop, so one message empties the whole queue.
                while (MediaEvt.GetEvent(out var evCode, out var evParam1, out var evParam2, 0) == 0) {
                    // Index picks the ActiveGraphicsOutputs entry. Events other than Complete and
                    // Paused are only freed.
                    if (evCode == EventCode.Complete)
                        DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs[_index].VideoDone = true;
                    else if (evCode == EventCode.Paused)
                        DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs[_index].LiveVideoStarted = true;

                    // Free memory.
                    MediaEvt.FreeEventParams(evCode, evParam1, evParam2);
                }
            }
            base.WndProc(ref m);
        }

        public void SetMediaEvt(IMediaEventEx mediaEvt) {
            MediaEvt = mediaEvt;
        }

        public nint GetHandle() {
            return Handle;
        }
    }
}
