using System;
using System.Drawing;

namespace Welvanix.DisplayLink.Interfaces.GraphicsOutput
{
    public enum OutputColor
    {
        RGB,
        FullColor
    }

    /// <summary>
    /// A graphics output plug-in. Besides these members an implementation has the static
    /// properties SupportedOutputColors (Dictionary&lt;string, OutputColor&gt;), CanBePositioned
    /// (bool) and DuplicationRestriction (string), read by reflection.
    /// </summary>
    public interface IGraphicsOutput
    {
        bool ActiveDisplayFromBitmap();
        string Authenticate(string hostAuth);
        bool ClearDisplay();
        int DisplayMonitor { get; set; }
        bool DisplayBitmap(float redNormValue);
        bool DisplayBitmap(Bitmap bitmap, float redNormValue);
        Point DisplayPosition { get; set; }
        void FinalizeOutput();
        object GetAllocator();
        Bitmap GetBitmap();
        System.Drawing.Graphics GetGraphics();
        IntPtr GetHandle();
        int Height { get; set; }
        bool InitializeOutput(int width, int height, double pitch, OutputColor outputColor, Point position, int outputDevice);
        OutputColor OutputColor { get; set; }
        double Pitch { get; set; }
        int Width { get; set; }
    }

    /// <summary>
    /// An output with a second layer drawn over the first.
    /// </summary>
    public interface IGraphicsOutputWithOverlay : IGraphicsOutput
    {
        bool InitializeOutput(int width, int height, double pitch, OutputColor outputColor, Point position, int outputDevice, bool overlay);
        bool ClearOverlayDisplay();
        System.Drawing.Graphics GetOverlayGraphics();
        bool DisplayOverlayBitmap(float redNormValue);
        bool DisplayOverlayBitmap(Bitmap bitmap, float redNormValue);
    }
}
