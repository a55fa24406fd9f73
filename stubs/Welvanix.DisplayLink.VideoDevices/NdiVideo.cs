// Stand-in for the NDI network video source's plug-in, which this machine lacks: it is installed and
// keeps whether its video runs. No video is received or drawn.
using System;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using Welvanix.DisplayLink.Interfaces.NdiVirtual;

namespace Welvanix.DisplayLink.VideoDevices
{
	public class NdiVideo : INdiVirtual
	{
		private bool running;

		public bool IsNdiVideoInstalled()
		{
			return true;
		}

		public void SetVideoWindow(IntPtr outputHandle, IActiveDisplayPictureBox preview, int width, int height)
		{
		}

		public void StartVideo()
		{
			running = true;
		}

		public void StopVideo()
		{
			running = false;
		}
	}
}
