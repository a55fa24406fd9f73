using System;
using System.Drawing;
using Welvanix.DisplayLink.Interfaces.GraphicsOutput;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Welvanix.DisplayLink.GraphicsOutputs.Dummy
{
	/// <summary>
	/// Output that accepts every setup value and command and reports success, drawing only into
	/// its own bitmap.
	/// </summary>
	[ModuleName("Generic Output")]
	public class Dummy : IGraphicsOutput
	{
		private Bitmap memBmp = null;
		private Graphics memDC;

		/// <summary>
		/// A new dictionary is built on each read, so callers that change it never affect later
		/// reads.
		/// </summary>
		public static Dictionary<String, OutputColor> SupportedOutputColors
		{
			get
			{
				var colors = new Dictionary<String, OutputColor>
				{
					{ "Full Color", OutputColor.FullColor },
				};
				return colors;
			}
		}

		public bool ActiveDisplayFromBitmap()
		{
			return true;
		}

		public string Authenticate(string hostAuth)
		{
			return String.Empty;
		}

		public static bool CanBePositioned
		{
			get
			{
				return false;
			}
		}

		public bool ClearDisplay()
		{
			memDC?.Clear(Color.Black);
			return true;
		}

		public int DisplayMonitor
		{
			get;
			set;
		}

		public bool DisplayBitmap(float redNormValue)
		{
			return true;
		}

		public bool DisplayBitmap(Bitmap bitmap, float redNormValue)
		{
			memDC?.DrawImage(bitmap, 0, 0, Width, Height);
			return true;
		}

		public Point DisplayPosition
		{
			get;
			set;
		}

		public static string DuplicationRestriction
		{
			get
			{
				return null;
			}
		}

		public void FinalizeOutput()
		{
		}

		public object GetAllocator()
		{
			// There is no VMR-9 surface allocator here: video takes the sample-grabber path.
			throw new COMException("No VMR-9 surface allocator", unchecked((int)0x80004001));
		}

		public Bitmap GetBitmap()
		{
			return memBmp;
		}
        	
		public Graphics GetGraphics()
		{
			return memDC;
		}

		public IntPtr GetHandle()
		{
			return IntPtr.Zero;
		}

		public int Height
		{
			get;
			set;
		}

		/// <summary>
		/// Stores the size, pitch and colour mode, makes the bitmap the output is drawn into,
		/// ignores position and device, and always succeeds.
		/// </summary>
		public bool InitializeOutput(int width, int height, double pitch, OutputColor outputColor, Point position, int outputDevice)
		{
			OutputColor = outputColor;
			Width = width;
			Height = height;
			Pitch = pitch;
			memBmp = new Bitmap(width, height);
			memDC = Graphics.FromImage(memBmp);
			return true;
		}

		public OutputColor OutputColor
		{
			get;
			set;
		}

		public double Pitch
		{
			get;
			set;
		}

		public int Width
		{
			get;
			set;
		}
	}
}
