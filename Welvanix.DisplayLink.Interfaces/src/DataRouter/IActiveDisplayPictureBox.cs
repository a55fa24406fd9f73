using System;
using DirectShowLib;

namespace Welvanix.DisplayLink.Interfaces.DataRouter
{
    /// <summary>
    /// The preview window a video graph draws into and notifies.
    /// </summary>
    public interface IActiveDisplayPictureBox
    {
        void SetMediaEvt(IMediaEventEx mediaEvt);
        IntPtr GetHandle();
    }
}
