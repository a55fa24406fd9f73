// Stand-in for the Matrox capture card's plug-in, a device this machine lacks: it is installed, its
// four inputs carry a signal, and it keeps the live channel and whether live video runs. No video is
// captured or drawn.
using System;
using Welvanix.DisplayLink.Interfaces.Matrox;

namespace Welvanix.DisplayLink.VideoDevices
{
	public class MatroxVideo : IMatrox
	{
		private const int InputCount = 4;

		private int liveChannel;
		private bool running;

		public bool IsMatroxInstalled()
		{
			return true;
		}

		public void ChangeLiveVideoChannel(int channel)
		{
			liveChannel = channel;
		}

		public void Shutdown()
		{
			running = false;
		}

		public bool LiveVidInputPresent(int channel)
		{
			return channel >= 0 && channel < InputCount;
		}

		public void StartLiveVideo(int channel, int width, int height, IntPtr outputHandle, IntPtr previewHandle)
		{
			liveChannel = channel;
			running = true;
		}

		public void StopLiveVideo()
		{
			running = false;
		}
	}
}
