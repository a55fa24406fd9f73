/*
 * Contracts for three video devices that hardware plug-ins implement. Each one reports whether its
 * device is installed, and each starts and stops video into window handles the caller passes in.
 * The first switches between numbered live channels. The other two draw into an output handle and
 * an IActiveDisplayPictureBox preview of the given size.
 */
using System;
using DirectShowLib;
using Welvanix.DisplayLink.Interfaces.DataRouter;

// The video devices: hardware plug-ins implement these; the core treats a missing plug-in as
// a device that is not installed.
namespace Welvanix.DisplayLink.Interfaces.Matrox
{
    public interface IMatrox
    {
        bool IsMatroxInstalled();
        void ChangeLiveVideoChannel(int channel);
        void Shutdown();
        bool LiveVidInputPresent(int channel);
        /// <summary>
        /// One call takes both the output and the preview window handles along with the size.
        /// </summary>
        void StartLiveVideo(int channel, int width, int height, IntPtr outputHandle, IntPtr previewHandle);
        void StopLiveVideo();
    }
}

namespace Welvanix.DisplayLink.Interfaces.Decklink
{
    public interface IDeckLinkVideo
    {
        bool IsDeckLinkInstalled();
        void InitializeDeckLink();
        void SetInput(int inputType);
        /// <summary>
        /// The three proc-amp methods read or write the DirectShowLib VMR9 structure that is passed
        /// by reference.
        /// </summary>
        int GetProcAmpControl(ref VMR9ProcAmpControl control);
        int SetProcAmpControl(ref VMR9ProcAmpControl control);
        int GetProcAmpControlRange(ref VMR9ProcAmpControlRange range);
        bool SupportsSdi();
        /// <summary>
        /// The preview receives the video graph's media events through SetMediaEvt, and the video
        /// is drawn through its handle.
        /// </summary>
        void SetVideoWindow(IntPtr outputHandle, IActiveDisplayPictureBox preview, int width, int height);
        void StartVideo(bool previewLive);
        void StopVideo();
    }
}

namespace Welvanix.DisplayLink.Interfaces.NdiVirtual
{
    public interface INdiVirtual
    {
        bool IsNdiVideoInstalled();
        void SetVideoWindow(IntPtr outputHandle, IActiveDisplayPictureBox preview, int width, int height);
        void StartVideo();
        void StopVideo();
    }
}
