// Stand-in for an output with an overlay layer (a video card with a keyer), a device this machine
// lacks: the background is drawn into a bitmap as the Generic Output draws it, and the overlay layer
// into a second, transparent bitmap of the same size.
using System.Collections.Generic;
using System.Drawing;
using Welvanix.DisplayLink.GraphicsOutputs.Dummy;
using Welvanix.DisplayLink.Interfaces.GraphicsOutput;

namespace Welvanix.DisplayLink.GraphicsOutputs.Overlay
{
	[ModuleName("Overlay Output")]
	public class OverlayOutput : Dummy.Dummy, IGraphicsOutputWithOverlay
	{
		private Bitmap overlayBmp;
		private Graphics overlayDC;

		/// <summary>Read by reflection on this class, which does not see the base class's static properties.</summary>
		public static new Dictionary<string, OutputColor> SupportedOutputColors => Dummy.Dummy.SupportedOutputColors;

		public bool InitializeOutput(int width, int height, double pitch, OutputColor outputColor, Point position, int outputDevice, bool overlay)
		{
			overlayBmp = new Bitmap(width, height);
			overlayDC = Graphics.FromImage(overlayBmp);
			return InitializeOutput(width, height, pitch, outputColor, position, outputDevice);
		}

		public bool ClearOverlayDisplay()
		{
			overlayDC.Clear(Color.Transparent);
			return true;
		}

		public Graphics GetOverlayGraphics()
		{
			return overlayDC;
		}

		/// <summary>A template has already been rendered into the overlay graphics.</summary>
		public bool DisplayOverlayBitmap(float redNormValue)
		{
			return true;
		}

		public bool DisplayOverlayBitmap(Bitmap bitmap, float redNormValue)
		{
			overlayDC.DrawImage(bitmap, 0, 0, Width, Height);
			return true;
		}
	}
}
