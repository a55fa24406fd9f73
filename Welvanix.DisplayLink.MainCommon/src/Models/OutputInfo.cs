using System.Drawing;

namespace Welvanix.DisplayLink.MainCommon.Models
{
	/// <summary>
	/// One graphical output as the settings page lists it and saves it to the GraphicalOutputs
	/// section.
	/// </summary>
	public class OutputInfo
	{
		public string Nickname { get; set; } = string.Empty;
		public int Width { get; set; }
		public int Height { get; set; }
		public double Pitch { get; set; }
		public string Module { get; set; } = string.Empty;
		public string OutputColorKey { get; set; } = string.Empty;
		public Point Position { get; set; }
		public int Monitor { get; set; }
		public bool EnableOverlay { get; set; }

		/// <summary>The text of the output in the settings list.</summary>
		public override string ToString()
		{
			return string.Format("{0} ({1} x {2}, {3}, {4})", Nickname, Width, Height, Module, OutputColorKey);
		}
	}
}
