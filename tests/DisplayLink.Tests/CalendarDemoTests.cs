using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrivoTra.CalendarDemo;
using PrivoTra.Calendars;
using Xunit;

namespace DisplayLink.Tests
{
	/// <summary>
	/// Runs the demo's jobs through MainForm's own menu items and handlers. File dialogs cannot be
	/// answered from a test, so Save and Load go through the methods their handlers call.
	/// </summary>
	public class CalendarDemoTests
	{
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

		static MainForm Show()
		{
			var form = new MainForm();
			form.Show();
			// Handles the messages Show queued, so the form is laid out before tests read views or
			// rectangles.
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// A wrong name makes GetField or GetMethod return null, so a renamed field fails here with
		/// a NullReferenceException, not an assertion.
		/// </summary>
		static T Get<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);
		static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, Any).Invoke(o, args);
		static BaseCalendar Current(MainForm f) => (BaseCalendar)f.GetType().GetProperty("Current", Any).GetValue(f);
		static void Click(MainForm f, string item) => Get<ToolStripItem>(f, item).PerformClick();

		/// <summary>
		/// Runs an action that opens a modal dialog of type T, and hands the dialog to answer once
		/// it is open.
		/// </summary>
		static void Answer<T>(Action open, Action<T> answer) where T : Form
		{
			var timer = new Timer { Interval = 100 };
			bool answered = false;
			// A WinForms timer ticks through the message loop, and the modal dialog's own loop
			// keeps that running, so the answer runs while open() is still blocked in ShowDialog.
			timer.Tick += (s, e) =>
			{
				var dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
				if (dialog == null) return;
				// Stopped before answering, because closing the dialog pumps messages and a later
				// tick could hand over the same dialog again.
				timer.Stop();
				answered = true;
				answer(dialog);
			};
			// Started before open() because open() returns only after the dialog has closed.
			timer.Start();
			open();
			timer.Dispose();
			Assert.True(answered);
		}

		/// <summary>
		/// Invoking the protected OnMouseDown through Control still dispatches to the calendar's
		/// override. A click count of 2 makes it a double click.
		/// </summary>
		static void MouseDown(Control c, Point pt, int clicks) =>
			typeof(Control).GetMethod("OnMouseDown", Any).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, clicks, pt.X, pt.Y, 0) });

		static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

		[Fact]
		public void NewClearsTheAppointments()
		{
			using (var f = Show())
			{
				Assert.NotEmpty(Current(f).Appointments);
				Click(f, "menuNew");
				Assert.Empty(Current(f).Appointments);
			}
		}

		[Theory]
		[InlineData("menuDailyCalendar")]
		[InlineData("menuWeeklyCalendar")]
		[InlineData("menuMonthlyCalendar")]
		[InlineData("menuResSched")]
		public void SavedAndHandWrittenFilesLoadBackIntoTheView(string view)
		{
			string file = Path.GetTempFileName();
			using (var f = Show())
			try
			{
				Click(f, view);
				var cal = Current(f);
				// Colors are compared by ARGB, since Color equality also compares names and
				// known-color state.
				var saved = cal.Appointments.Select(a => (a.Text, a.Start, a.End, a.AllDayEvent, a.ResourceIndex, a.BackColor.ToArgb(), a.Progress)).ToList();
				var ds = Get<Apps>(f, "ds");
				Call(f, "saveToDS");
				ds.WriteXml(file);
				Click(f, "menuNew");
				// ReadXml adds to existing rows, so the dataset is emptied first. menuNew has
				// already emptied the calendar, so the reload cannot pass on leftovers.
				ds.Clear();
				ds.ReadXml(file);
				Call(f, "loadFromDS");
				Assert.Equal(saved, cal.Appointments.Select(a => (a.Text, a.Start, a.End, a.AllDayEvent, a.ResourceIndex, a.BackColor.ToArgb(), a.Progress)));

				// Only some columns are given, so the load must default the rest and AllDayEvent
				// comes back false. -16711936 is Color.Lime.ToArgb(), 0xFF00FF00.
				File.WriteAllText(file, "<Apps><Appointment><DateBegin>2011-05-03T10:00:00</DateBegin><DateEnd>2011-05-03T12:00:00</DateEnd>"
					+ "<Text>Hand</Text><ResourceIndex>1</ResourceIndex><BackColor>-16711936</BackColor></Appointment></Apps>");
				ds.Clear();
				ds.ReadXml(file);
				Call(f, "loadFromDS");
				var ap = Assert.Single(cal.Appointments);
				Assert.Equal(("Hand", new DateTime(2011, 5, 3, 10, 0, 0), 1, Color.Lime.ToArgb(), false), (ap.Text, ap.Start, ap.ResourceIndex, ap.BackColor.ToArgb(), ap.AllDayEvent));
				Application.DoEvents();
				// Rectangles exist only for appointments the view lays out, so this shows the
				// loaded one is on screen, not only stored.
				Assert.NotEmpty(cal.GetAppointmentRectangles(ap));
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void PrintPreviewRendersPagesAndSimpleModeSwitchesPrinting()
		{
			using (var f = Show())
			{
				Click(f, "menuSimplePrintMode");
				Assert.Equal(PrintingMode.NoBackgrounds, Current(f).PrintingMode);
				var doc = Get<PrintDocument>(f, "printDocument");
				var preview = new PreviewPrintController();
				doc.PrintController = preview;
				doc.Print();
				Assert.True(preview.GetPreviewPageInfo().Length > 1);
				Assert.Equal(RootCalendar.MaxDateTime, Current(f).MaxDate);
				Click(f, "menuSimplePrintMode");
				Assert.Equal(PrintingMode.Standard, Current(f).PrintingMode);
			}
		}

		[Theory]
		[InlineData(false, true)]
		[InlineData(true, true)]
		[InlineData(false, false)]
		public void EditOpensTheAppointmentFormAndOnlyOkChangesTheAppointment(bool doubleClick, bool ok)
		{
			using (var f = Show())
			{
				var cal = Current(f);
				var ap = cal.Appointments.First(a => !a.AllDayEvent);
				var start = ap.Start;
				Action open = () => Click(f, "menuEdit");
				// Edit from the menu acts on the selection, so that path selects first. The
				// double-click path hits the appointment's own rectangle instead.
				if (doubleClick) open = () => MouseDown(cal, Center(cal.GetAppointmentRectangles(ap).First()), 2);
				else ap.Selected = true;
				Answer<AppointmentForm>(open, dialog =>
				{
					Assert.Equal(ap.Text, Get<TextBox>(dialog, "TextEdit").Text);
					Get<TextBox>(dialog, "TextEdit").Text = "Edited";
					Get<DateTimePicker>(dialog, "StartEdit").Value = start.AddHours(-1);
					Get<NumericUpDown>(dialog, "ProgressEdit").Value = 80;
					(ok ? (Button)dialog.AcceptButton : (Button)dialog.CancelButton).PerformClick();
				});
				// "US Open" and 30 are the text and progress of the demo's first timed
				// appointment. Cancel must leave them and the start unchanged.
				Assert.Equal(ok ? ("Edited", start.AddHours(-1), 80) : ("US Open", start, 30), (ap.Text, ap.Start, ap.Progress));
			}
		}

		[Fact]
		public void DeleteRemovesTheSelectedAppointments()
		{
			using (var f = Show())
			{
				var cal = Current(f);
				var selected = cal.Appointments.Take(2).ToList();
				int count = cal.Appointments.Count;
				selected.ForEach(a => a.Selected = true);
				Click(f, "menuDelete");
				Assert.Equal(count - 2, cal.Appointments.Count);
				Assert.DoesNotContain(selected[0], cal.Appointments);
				Assert.DoesNotContain(selected[1], cal.Appointments);
			}
		}

		[Fact]
		public void ViewSwitchesShowTheViewInThePropertyGridAndPropertiesTogglesThePanel()
		{
			using (var f = Show())
			{
				// Each view is reached from both the toolbar and the menu. resSched and cal are
				// chosen again while already shown, so a repeated choice must keep them shown.
				var views = new[] { ("toolWeekly", "week"), ("menuMonthlyCalendar", "month"), ("toolResSched", "resSched"), ("menuResSched", "resSched"),
					("menuWeeklyCalendar", "week"), ("toolMonthly", "month"), ("toolDaily", "cal"), ("menuDailyCalendar", "cal") };
				foreach (var (item, field) in views)
				{
					Click(f, item);
					var cal = Get<BaseCalendar>(f, field);
					Assert.Same(cal, Current(f));
					Assert.True(cal.Visible);
					Assert.Equal(1, new[] { "cal", "week", "month", "resSched" }.Count(n => Get<BaseCalendar>(f, n).Visible));
					Assert.Same(cal, Get<PropertyGrid>(f, "propertyGrid1").SelectedObject);
					Assert.Equal(cal.Resources.Count, Get<CheckedListBox>(f, "resourceList").Items.Count);
				}
				var split = Get<SplitContainer>(f, "splitContainer1");
				Click(f, "menuProperties");
				Assert.True(split.Panel2Collapsed);
				Click(f, "menuProperties");
				Assert.False(split.Panel2Collapsed);
			}
		}

		[Fact]
		public void UncheckingAResourceHidesItAndSplitModeSplitsTheNextClickedAppointment()
		{
			using (var f = Show())
			{
				var cal = Current(f);
				Get<CheckedListBox>(f, "resourceList").SetItemChecked(1, false);
				Assert.False(cal.Resources[1].Visible);
				Assert.Equal(2, cal.Resources.Visible.Count);

				// Resource 0 stays visible after resource 1 is hidden, so its appointment still
				// has a rectangle.
				var ap = cal.Appointments.First(a => a.ResourceIndex == 0 && !a.AllDayEvent);
				int count = cal.Appointments.Count;
				Click(f, "toolSplitMode");
				Assert.True(cal.SplitMode);
				Application.DoEvents();
				// Pressed in the second half hour, so the split time lies inside the appointment.
				var r = cal.GetAppointmentRectangles(ap).First();
				// Three quarters down the rectangle: at Y 100 with height 80, the press lands at Y
				// 160.
				MouseDown(cal, new Point(r.X + r.Width / 2, r.Bottom - r.Height / 4), 1);
				Assert.Equal(count + 1, cal.Appointments.Count);
				Assert.False(cal.SplitMode);
				Assert.False(Get<ToolStripButton>(f, "toolSplitMode").Checked);
			}
		}

		[Fact]
		public void AboutOpensTheDemoFormAndTheStatusBarCountsEvents()
		{
			using (var f = Show())
			{
				Answer<PrivoTra.Forms.DemoForm>(() => Click(f, "menuAbout"), dialog => dialog.Close());
				Assert.True(PrivoTra.Forms.DemoForm.showed);

				var status = Get<ToolStripStatusLabel>(f, "statusSelectedDate");
				string before = status.Text;
				Current(f).Appointments.First().Selected = true;
				Assert.NotEqual(before, status.Text);
				Assert.StartsWith("SelectedDateChanged: ", status.Text);

				// Moving to another week asks for its appointments; scrolling changes the first hour.
				Get<DailyCalendar>(f, "cal").FirstDate = new DateTime(2010, 3, 1);
				Get<DailyCalendar>(f, "cal").FirstHour = TimeSpan.FromHours(10);
				Application.DoEvents();
				// The label must read 1 after the single FirstHour assignment, so nothing earlier
				// in this test may raise FirstHourChanged.
				Assert.Equal("FirstHourChanged: 1", Get<ToolStripStatusLabel>(f, "statusFirstHour").Text);
				Assert.StartsWith("RequestAppointments: ", Get<ToolStripStatusLabel>(f, "statusRequest").Text);
			}
		}
	}
}
