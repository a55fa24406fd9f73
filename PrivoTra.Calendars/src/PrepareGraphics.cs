/*
 * Sets a Graphics object's PixelOffsetMode to Default for the span of a using block, and Dispose
 * restores the mode saved at construction.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PrivoTra.Calendars
{
	struct PrepareGraphics : IDisposable
	{
		System.Drawing.Graphics gr;
		PixelOffsetMode save;
		
		public PrepareGraphics(System.Drawing.Graphics gr)
		{
			this.gr = gr;
			save = gr.PixelOffsetMode;
			gr.PixelOffsetMode = PixelOffsetMode.Default;
		}
		
		public void Dispose()
		{
			// A default-constructed struct has no Graphics, so Dispose does nothing.
			if (gr == null)
				return;
			
			gr.PixelOffsetMode = save;
		}
	}
}
