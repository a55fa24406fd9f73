namespace PrivoTra.CalendarDemo {
	using System;
	using System.Linq;
	using System.Windows.Forms;

	static class Program {
		/// <summary>
		/// Starts the demonstration with its main window.
		/// </summary>
		[STAThread]
		static void Main() {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			MainForm form = new MainForm();
			// Mono sizes a tool strip panel for one row, which hides the tool bar under the menu;
			// the top panel is given the height of all its rows.
			foreach (ToolStripContainer container in form.Controls.OfType<ToolStripContainer>()) {
				ToolStripPanel top = container.TopToolStripPanel;
				top.AutoSize = false;
				top.Height = top.Rows.Sum(row => row.Bounds.Height);
			}
			Application.Run(form);
		}
	}
}
