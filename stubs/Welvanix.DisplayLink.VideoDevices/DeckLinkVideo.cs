// Stand-in for the DeckLink capture card's plug-in, a device this machine lacks: an SDI card that keeps
// its input type and the four ProcAmp values (brightness, contrast, hue, saturation), each with a range
// and a default, and that reports its video running when started. No video is captured or drawn.
using System;
using System.Linq;
using System.Windows.Forms;
using DirectShowLib;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using Welvanix.DisplayLink.Interfaces.Decklink;

namespace Welvanix.DisplayLink.VideoDevices
{
	public class DeckLinkVideo : IDeckLinkVideo
	{
		private const int E_INVALIDARG = unchecked((int)0x80070057);

		private VMR9ProcAmpControl procAmp = new VMR9ProcAmpControl { Brightness = 0, Contrast = 1, Hue = 0, Saturation = 1 };
		private int inputType;
		private Control preview;

		public bool IsDeckLinkInstalled()
		{
			return true;
		}

		public void InitializeDeckLink()
		{
		}

		public void SetInput(int inputType)
		{
			this.inputType = inputType;
		}

		public bool SupportsSdi()
		{
			return true;
		}

		public int GetProcAmpControl(ref VMR9ProcAmpControl control)
		{
			control.dwFlags = VMR9ProcAmpControlFlags.Mask;
			control.Brightness = procAmp.Brightness;
			control.Contrast = procAmp.Contrast;
			control.Hue = procAmp.Hue;
			control.Saturation = procAmp.Saturation;
			return 0;
		}

		/// <summary>Sets the values that dwFlags names and leaves the others.</summary>
		public int SetProcAmpControl(ref VMR9ProcAmpControl control)
		{
			if (control.dwFlags.HasFlag(VMR9ProcAmpControlFlags.Brightness))
				procAmp.Brightness = control.Brightness;
			if (control.dwFlags.HasFlag(VMR9ProcAmpControlFlags.Contrast))
				procAmp.Contrast = control.Contrast;
			if (control.dwFlags.HasFlag(VMR9ProcAmpControlFlags.Hue))
				procAmp.Hue = control.Hue;
			if (control.dwFlags.HasFlag(VMR9ProcAmpControlFlags.Saturation))
				procAmp.Saturation = control.Saturation;
			return 0;
		}

		/// <summary>The range, default and step of the one value that dwProperty names.</summary>
		public int GetProcAmpControlRange(ref VMR9ProcAmpControlRange range)
		{
			switch (range.dwProperty)
			{
				case VMR9ProcAmpControlFlags.Brightness:
					range.MinValue = -100; range.MaxValue = 100; range.DefaultValue = 0; range.StepSize = 0.1f;
					return 0;
				case VMR9ProcAmpControlFlags.Contrast:
					range.MinValue = 0; range.MaxValue = 2; range.DefaultValue = 1; range.StepSize = 0.01f;
					return 0;
				case VMR9ProcAmpControlFlags.Hue:
					range.MinValue = -180; range.MaxValue = 180; range.DefaultValue = 0; range.StepSize = 0.1f;
					return 0;
				case VMR9ProcAmpControlFlags.Saturation:
					range.MinValue = 0; range.MaxValue = 3; range.DefaultValue = 1; range.StepSize = 0.01f;
					return 0;
			}
			return E_INVALIDARG;
		}

		public void SetVideoWindow(IntPtr outputHandle, IActiveDisplayPictureBox preview, int width, int height)
		{
			this.preview = Control.FromHandle(preview.GetHandle());
		}

		/// <summary>
		/// The card's video graph reports itself running through the preview's paused event, which sets
		/// LiveVideoStarted on the output the preview belongs to. No graph runs here, so that output is
		/// told so directly, on the preview's thread, once the start has returned.
		/// </summary>
		public void StartVideo(bool previewLive)
		{
			preview.BeginInvoke(new Action(() => DisplayLinkCore.GetDisplayLinkCore().ActiveGraphicsOutputs.First(o => o.ActiveDisplay.Contains(preview)).LiveVideoStarted = true));
		}

		public void StopVideo()
		{
		}
	}
}
