using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrivoTra.Forms
{
	/// <summary>
	/// A tooltip window that follows the mouse over a part of a control: MouseMove with a rectangle
	/// and text shows it below that rectangle, MouseMove without arguments hides it, and so does
	/// the mouse leaving the rectangle.
	/// </summary>
	public class TipBox
	{
		private Form window;
		private Timer leaveTimer;
		private Rectangle shownRect;
		private string shownText;

		/// <summary>
		/// Hides the tip; the mouse left the part that had one.
		/// </summary>
		public void MouseMove()
		{
			if (window != null && window.Visible) window.Hide();
			if (leaveTimer != null) leaveTimer.Stop();
			shownText = null;
		}

		/// <summary>
		/// Shows text for the part of the screen the mouse is over. The same part and text leave the
		/// shown tip as it is.
		/// </summary>
		public void MouseMove(Rectangle screenRect, string text, Font font)
		{
			if (string.IsNullOrEmpty(text))
			{
				MouseMove();
				return;
			}
			if (window != null && window.Visible && shownRect == screenRect && shownText == text) return;
			shownRect = screenRect;
			shownText = text;
			if (window == null || window.IsDisposed) window = new TipWindow();
			window.Font = font;
			window.Text = text;
			Size size = TextRenderer.MeasureText(text, font);
			window.Bounds = new Rectangle(screenRect.Left, screenRect.Bottom + 2, size.Width + 6, size.Height + 4);
			if (!window.Visible) window.Show();
			window.Invalidate();
			if (leaveTimer == null)
			{
				leaveTimer = new Timer();
				leaveTimer.Interval = 250;
				leaveTimer.Tick += delegate
				{
					if (!shownRect.Contains(Control.MousePosition)) MouseMove();
				};
			}
			leaveTimer.Start();
		}

		private class TipWindow : Form
		{
			public TipWindow()
			{
				FormBorderStyle = FormBorderStyle.None;
				ShowInTaskbar = false;
				StartPosition = FormStartPosition.Manual;
				TopMost = true;
				BackColor = SystemColors.Info;
				ForeColor = SystemColors.InfoText;
			}

			protected override bool ShowWithoutActivation
			{
				get { return true; }
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);
				e.Graphics.DrawRectangle(SystemPens.InfoText, 0, 0, Width - 1, Height - 1);
				TextRenderer.DrawText(e.Graphics, Text, Font, new Point(3, 2), ForeColor);
			}
		}
	}
}
