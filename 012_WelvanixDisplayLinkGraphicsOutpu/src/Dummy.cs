using System;
using System.Drawing;
using Welvanix.DisplayLink.Interfaces.GraphicsOutput;
using System.Collections.Generic;

namespace Welvanix.DisplayLink.GraphicsOutputs.Dummy
{
	/// <summary>
	/// Output that accepts every setup value and command and reports success without drawing
	/// anything.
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
			// Each call returns a fresh object.
			return new object();
		}

		public Bitmap GetBitmap()
		{
			// Nothing here ever assigns memBmp or memDC, so these getters return null.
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
		/// Stores the size, pitch and colour mode, ignores position and device, and always
		/// succeeds.
		/// </summary>
		public bool InitializeOutput(int width, int height, double pitch, OutputColor outputColor, Point position, int outputDevice)
		{
			OutputColor = outputColor;
			Width = width;
			Height = height;
			Pitch = pitch;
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
