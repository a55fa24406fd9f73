/*
 * Tests the calendar controls by hosting each on a shown form and driving its protected mouse,
 * keyboard, drag and paint handlers through reflection. The tests then assert where appointments
 * land, how their times and links change, which recurrence occurrences appear, how printing pages
 * through dates, what iCalendar text is written, which events fire and how collection queries
 * answer. Press and Drop work as a pair: Press starts a drag in the control's mouse handler, and
 * Drop reads the data object that press stored. Every date derives from the static Day, and each
 * hosted test disposes its form in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PrivoTra.Calendars;
using Xunit;

namespace DisplayLink.Tests
{
	/// <summary>
	/// PrivoTra.Calendars: the controls run with a handle under Xvfb; mouse, keyboard and drag
	/// handling go through the controls' own handlers (the OS drag loop is replaced by calling
	/// the drag events with the data object the control builds).
	/// </summary>
	public class CalendarsTests
	{
		/// <summary>
		/// The expected weekday masks and BYDAY=MO values, and the 2026-03 dates in the theory
		/// data, all depend on this start date.
		/// </summary>
		static readonly DateTime Day = new DateTime(2026, 3, 2); // a Monday

		/// <summary>
		/// Shows the form and pumps messages so the control has a handle and a laid-out client area
		/// before any hit test or rectangle query runs.
		/// </summary>
		static T Host<T>(T cal) where T : Control
		{
			var form = new Form { ClientSize = new Size(700, 600), StartPosition = FormStartPosition.Manual, Location = Point.Empty };
			cal.Dock = DockStyle.Fill;
			form.Controls.Add(cal);
			form.Show();
			Application.DoEvents();
			return cal;
		}

		/// <summary>
		/// Disposing the form disposes the hosted control too, so this only works for controls
		/// passed through Host; otherwise FindForm returns null.
		/// </summary>
		static void Close(Control c) => c.FindForm().Dispose();

		/// <summary>
		/// Walks from the runtime type up through its base types, and at each level looks only at
		/// methods declared there, so an override is found before the version it overrides. It
		/// first tries an exact match on the argument's type, then any one-parameter method whose
		/// parameter accepts the argument. For example, a boxed Keys value matches
		/// ProcessDialogKey(Keys) exactly.
		/// </summary>
		static object On(object target, string method, object arg)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly, null, new[] { arg.GetType() }, null)
					?? t.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
				if (m != null) return m.Invoke(target, new[] { arg });
			}
			// Reached only when no type in the chain declares a matching one-parameter method.
			throw new MissingMethodException(method);
		}

		/// <summary>
		/// Uses integer division, so Rectangle(10, 20, 31, 41) gives (25, 40).
		/// </summary>
		static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
		/// <summary>
		/// An appointment can have several rectangles, and only the first is used.
		/// </summary>
		static Rectangle Rect(BaseCalendar cal, Appointment ap) => cal.GetAppointmentRectangles(ap).First();
		static MouseEventArgs Mouse(Point pt, int clicks = 1) => new MouseEventArgs(MouseButtons.Left, clicks, pt.X, pt.Y, 0);

		/// <summary>
		/// Only the button-down handler runs, with no mouse move, so any drag state comes from what
		/// the control sets up on the press alone.
		/// </summary>
		static void Press(BaseCalendar cal, Point pt) => On(cal, "OnMouseDown", Mouse(pt));

		/// <summary>
		/// Finishes the drag the last press started, dropping at pt (with Ctrl when copying).
		/// </summary>
		static void Drop(BaseCalendar cal, Point pt, bool copy = false)
		{
			object delay = cal.mouseHandler;
			// Reads the private dataObject field of the control's mouse handler, which holds the
			// payload that the last Press prepared; calling Drop without a Press first leaves
			// nothing meaningful to drop.
			object data = delay.GetType().GetField("dataObject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(delay);
			// DragEventArgs needs an IDataObject, so a payload of any other type is wrapped in a
			// DataObject.
			IDataObject dobj = data as IDataObject ?? new DataObject(data);
			Point scr = cal.PointToScreen(pt);
			// Key state 8 is the Ctrl bit of a WinForms drag key state, which turns the drop into
			// a copy. The coordinates are in screen space because drag events carry screen
			// positions, hence the PointToScreen conversion above.
			var e = new DragEventArgs(dobj, copy ? 8 : 0, scr.X, scr.Y, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.Move);
			// Raises the three events in the order a real drop would, all sharing one argument
			// object.
			On(cal, "OnDragEnter", e);
			On(cal, "OnDragOver", e);
			On(cal, "OnDragDrop", e);
		}

		/// <summary>
		/// A point inside the workspace cell that starts at the given time.
		/// </summary>
		static Point CellAt(DailyCalendar cal, DateTime time, int resource = 0)
		{
			Rectangle col = cal.GetResourceRectangle(time.Date, resource);
			Rectangle hour = cal.GetHourRectangle(time.TimeOfDay, true);
			return new Point(col.X + col.Width / 2, hour.Y + hour.Height / 2);
		}

		/// <summary>
		/// Builds a day view starting on Day, scrolled to 08:00, with the requested number of
		/// visible columns.
		/// </summary>
		static DailyCalendar Daily(int columns = 1)
		{
			var cal = Host(new DailyCalendar());
			cal.FirstDate = Day;
			cal.VisibleColumns = columns;
			cal.FirstHour = TimeSpan.FromHours(8);
			return cal;
		}

		/// <summary>
		/// Runs for both the day view (two resources, four columns) and the scheduler (three
		/// resources, hourly rows from 08:00). The centre of each appointment's first rectangle
		/// must hit back to that appointment, its resource and a time inside it. The third
		/// appointment differs by kind: in the day view it goes to the next day on resource 0, and
		/// in the scheduler it goes to 14:00 on resource 2.
		/// </summary>
		[Theory]
		[InlineData("daily")]
		[InlineData("scheduler")]
		public void Layout_PutsAppointmentsInTheirDayTimeAndResourceCells(string kind)
		{
			BaseCalendar cal;
			if (kind == "daily")
			{
				var d = Host(new DailyCalendar());
				d.Resources.AddRange(new[] { new Resource("A"), new Resource("B") });
				d.FirstDate = Day;
				d.VisibleColumns = 4;
				d.FirstHour = TimeSpan.FromHours(8);
				cal = d;
			}
			else
			{
				var s = Host(new ResourceScheduler());
				s.Resources.AddRange(new[] { new Resource("A"), new Resource("B"), new Resource("C") });
				s.HoursResolution = HoursResolutions.One;
				s.FirstDateTime = Day.AddHours(8);
				cal = s;
			}
			try
			{
				var aps = new[]
				{
					new Appointment(Day.AddHours(9), Day.AddHours(10), false, 1),
					new Appointment(Day.AddHours(11), Day.AddHours(13), false, 0),
					new Appointment(kind == "daily" ? Day.AddDays(1).AddHours(9) : Day.AddHours(14), kind == "daily" ? Day.AddDays(1).AddHours(10) : Day.AddHours(15), false, kind == "daily" ? 0 : 2),
					new Appointment(Day, Day, true, 1),
				};
				cal.Appointments.AddRange(aps);
				foreach (var ap in aps)
				{
					Point pt = Center(Rect(cal, ap));
					Assert.Same(ap, cal.HitAppointmentTest(pt));
					Assert.Equal(ap.ResourceIndex, cal.HitResourceTest(pt));
					DateTime at = cal.HitDateTimeTest(pt);
					// dateStop is an exclusive end, so one tick is removed to make the check
					// half-open. For the all-day Day..Day appointment, dateStop is Day+1.
					Assert.InRange(at, ap.dateStart, ap.dateStop.AddTicks(-1));
				}
			}
			finally { Close(cal); }
		}

		/// <summary>
		/// Tests selection, a move, a resize and a Ctrl-copy in a two-column day view, with b
		/// linked after a.
		/// </summary>
		[Fact]
		public void Mouse_SelectsMovesResizesAndCopies_LinkedFollow()
		{
			var cal = Daily(2);
			try
			{
				var selected = new List<Appointment>();
				// Records only newly selected appointments, so deselection events do not show up
				// in the list.
				cal.SelectionChanged += (s, e) => { if (e.Appointment != null && e.Appointment.Selected) selected.Add(e.Appointment); };
				var a = new Appointment(Day.AddHours(9), Day.AddHours(10), false, 0) { Text = "a", LinkWithNext = true };
				var b = new Appointment(Day.AddHours(10.5), Day.AddHours(11.5), false, 0) { Text = "b" };
				cal.Appointments.AddRange(new[] { a, b });
				Assert.Contains(b, a.Successors);

				// select and move: the linked b keeps its place after a
				Press(cal, Center(Rect(cal, a)));
				Assert.True(a.Selected);
				Assert.Equal(new[] { a }, selected);
				// Moving a from 09:00 to 13:00 shifts it by 4 hours, and its linked successor b is
				// shifted by the same amount, from 10:30 to 14:30.
				Drop(cal, CellAt(cal, Day.AddHours(13)));
				Assert.Equal(Day.AddHours(13), a.Start);
				Assert.Equal(Day.AddHours(14), a.End);
				Assert.Equal(Day.AddHours(14.5), b.Start);

				// resize b by its bottom edge to the end of the 16:00 cell
				Rectangle rb = Rect(cal, b);
				// The press lands 2 pixels above b's bottom edge, so it grabs the resize edge
				// instead of starting a move.
				Press(cal, new Point(rb.X + rb.Width / 2, rb.Bottom - 2));
				Drop(cal, CellAt(cal, Day.AddHours(16)));
				Assert.Equal(Day.AddHours(14.5), b.Start);
				// The new end snaps to the end of the cell where the drop lands, not to the drop
				// point, and the start is unchanged.
				Assert.Equal(Day.AddHours(16) + cal.CellTimeSpan, b.End);

				// copy by dragging with Ctrl to the next day: the chain is cloned, originals stay
				Press(cal, Center(Rect(cal, a)));
				// Copying a, now at 13:00, to the next day at 09:00 also clones b. The 1.5 hour
				// gap between them is kept, so the copies start at 09:00 and 10:30, and the total
				// becomes four appointments.
				Drop(cal, CellAt(cal, Day.AddDays(1).AddHours(9)), copy: true);
				Assert.Equal(4, cal.Appointments.Count);
				Assert.Equal(Day.AddHours(13), a.Start);
				var copies = cal.Appointments.Where(x => x != a && x != b).OrderBy(x => x.Start).ToList();
				Assert.Equal(new[] { Day.AddDays(1).AddHours(9), Day.AddDays(1).AddHours(10.5) }, copies.Select(x => x.Start));
			}
			finally { Close(cal); }
		}

		/// <summary>
		/// Tab selects the first appointment, and after Escape closes the editor, Delete removes
		/// that appointment and reports it through Deleted.
		/// </summary>
		[Fact]
		public void Keyboard_TabSelectsAndDeleteRemoves()
		{
			var cal = Daily();
			try
			{
				var a = new Appointment(Day.AddHours(9), Day.AddHours(10), false, 0) { Text = "a" };
				var b = new Appointment(Day.AddHours(11), Day.AddHours(12), false, 0) { Text = "b" };
				cal.Appointments.AddRange(new[] { a, b });
				var deleted = new List<Appointment>();
				cal.Deleted += (s, e) => deleted.AddRange(e.Appointments);

				cal.Focus();
				On(cal, "ProcessDialogKey", Keys.Tab);
				Assert.True(a.Selected);
				Assert.False(b.Selected);
				On(cal, "ProcessDialogKey", Keys.Escape); // closes the text editor Tab opened
				On(cal, "OnKeyDown", new KeyEventArgs(Keys.Delete));
				Assert.Equal(new[] { b }, cal.Appointments);
				Assert.Equal(new[] { a }, deleted);
			}
			finally { Close(cal); }
		}

		/// <summary>
		/// SplitMode is on with DragMode OnlyMe, so a press inside a 09:00–11:00 appointment splits
		/// it. The original is cut to end at 10:00, and a new part from 10:00 is appended at index
		/// 1, linked as its successor and made the dragged appointment. The press is in the middle
		/// of the 10:00 cell, yet the split time is the cell start.
		/// </summary>
		[Fact]
		public void SplitMode_SplitsAtThePress_DroppingTheLinkedPartBackMerges()
		{
			var cal = Daily();
			try
			{
				var ap = new Appointment(Day.AddHours(9), Day.AddHours(11), false, 0);
				cal.Appointments.Add(ap);
				SplitAppointmentEventArgs split = null;
				cal.SplitAppointment += (s, e) => split = e;
				cal.DragMode = AppointmentDragMode.OnlyMe;
				cal.SplitMode = true;

				Press(cal, CellAt(cal, Day.AddHours(10)));
				Assert.Equal(Day.AddHours(10), split.SplitTime);
				Assert.Equal(2, cal.Appointments.Count);
				var second = cal.Appointments[1];
				Assert.Same(second, split.DragAppointment);
				Assert.Equal(Day.AddHours(10), ap.End);
				Assert.Equal(Day.AddHours(10), second.Start);
				Assert.Contains(second, ap.Successors);

				// Dropping the split part away leaves two appointments. Dragging it back so that
				// it starts where ap ends merges the two into a single 09:00–11:00 appointment.
				Drop(cal, CellAt(cal, Day.AddHours(13)));
				Assert.Equal(2, cal.Appointments.Count);
				Press(cal, Center(Rect(cal, second)));
				Drop(cal, CellAt(cal, Day.AddHours(10)));
				var merged = Assert.Single(cal.Appointments);
				Assert.Equal(Day.AddHours(9), merged.Start);
				Assert.Equal(Day.AddHours(11), merged.End);
			}
			finally { Close(cal); }
		}

		/// <summary>
		/// The series has three occurrences on consecutive days. The list holds generated
		/// occurrences that point back to the master, not the master itself.
		/// </summary>
		[Fact]
		public void Recurrence_CalendarShowsOccurrences_ExceptionReplacesOne()
		{
			var cal = Daily(7);
			try
			{
				var master = new Appointment(Day.AddHours(9), Day.AddHours(10), false, 0) { Text = "standup" };
				cal.Appointments.Add(master);
				master.IsRecurring = true;
				master.Recurrence.Range = RecurrenceRange.NumberOfOccurrences;
				master.Recurrence.Occurrences = 3;
				Assert.Equal(new[] { Day, Day.AddDays(1), Day.AddDays(2) }, cal.AppointmentOccurrences.Select(o => o.Start.Date));
				Assert.All(cal.AppointmentOccurrences, o => { Assert.Equal(RecurrenceState.Occurrence, o.RecurrenceState); Assert.Same(master, o.Master); Assert.Equal("standup", o.Text); });

				// The exception for the second day is moved to 15:00–16:00 and takes the place of
				// that day's occurrence at the same list position, and hit testing finds it at its
				// new place.
				var ex = master.Recurrence.CreateException(Day.AddDays(1));
				ex.Appointment.Start = Day.AddDays(1).AddHours(15);
				ex.Appointment.End = Day.AddDays(1).AddHours(16);
				master.Recurrence.Exceptions.Add(ex);
				var occ = cal.AppointmentOccurrences.ToList();
				Assert.Equal(3, occ.Count);
				Assert.Same(ex.Appointment, occ[1]);
				Assert.Equal(RecurrenceState.Exception, occ[1].RecurrenceState);
				Assert.Equal(ex.Appointment, cal.HitAppointmentTest(Center(Rect(cal, ex.Appointment))));

				// two days on, only the last occurrence is left; an appointment that ends as the view begins is not listed
				cal.Appointments.Add(new Appointment(Day.AddDays(1).AddHours(22), Day.AddDays(2), false, 0));
				cal.FirstDate = Day.AddDays(2);
				Assert.Equal(new[] { Day.AddDays(2) }, cal.AppointmentOccurrences.Select(o => o.Start.Date));
			}
			finally { Close(cal); }
		}

		/// <summary>
		/// After the logical day is set to start at 09:00, the visible range ends at 09:00. The
		/// check takes FirstHour plus VisibleHours modulo one day: for instance, 08:00 plus 25
		/// hours is 33 hours, which leaves 09:00.
		/// </summary>
		[Fact]
		public void DayStartAfterTheFirstHour_ShowsTheEndOfTheLogicalDay()
		{
			var cal = Daily();
			try
			{
				cal.FirstHourOfDay = TimeSpan.FromHours(9);
				Assert.Equal(TimeSpan.FromHours(9), TimeSpan.FromTicks((cal.FirstHour + cal.VisibleHours).Ticks % TimeSpan.TicksPerDay));
			}
			finally { Close(cal); }
		}

		/// <summary>
		/// Subclass that exposes the form's protected pattern control and OK button to the test.
		/// </summary>
		sealed class TestRecurrenceForm : RecurrenceForm
		{
			public RecurrenceControl Pattern => RecurrenceControl;
			public Button Ok => ButtonOK;
		}

		/// <summary>
		/// Choosing Weekly and pressing OK makes the appointment recur weekly on Monday, its start
		/// weekday. Only one occurrence then falls in the seven visible columns starting on Monday.
		/// </summary>
		[Fact]
		public void RecurrenceForm_ChangesThePatternAndApplies()
		{
			var cal = Daily(7);
			var ap = new Appointment(Day.AddHours(9), Day.AddHours(10), false, 0);
			cal.Appointments.Add(ap);
			using (var f = new TestRecurrenceForm())
				try
				{
					f.Appointment = ap;
					f.Show();
					Application.DoEvents();
					Assert.False(ap.IsRecurring);
					// The Weekly radio is a private field of RecurrenceControl, reached by
					// reflection.
					var weekly = (RadioButton)typeof(RecurrenceControl).GetField("WeeklyRadio", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f.Pattern);
					weekly.Select();
					weekly.PerformClick();
					f.Ok.Select(); // leaving the radio validates it
					f.Ok.PerformClick();
					Assert.Equal(DialogResult.OK, f.DialogResult);
					Assert.True(ap.IsRecurring);
					Assert.Equal(RecurrenceType.Weekly, ap.Recurrence.RecurrenceType);
					Assert.Equal(DaysOfWeek.Monday, ap.Recurrence.DaysOfWeekMask);
					Assert.Single(cal.AppointmentOccurrences);
				}
				finally { Close(cal); }
		}

		/// <summary>
		/// With MaxDate two days on, each Print call renders one page into a 400×500 bitmap and
		/// records the page's first date. The loop continues while HasMorePage(true) is true,
		/// capped at ten pages so it cannot run forever. Three pages are expected, one per day, and
		/// FirstDate must be back at Day afterwards.
		/// </summary>
		[Fact]
		public void Print_RendersPagesAndReportsWhetherMoreFollow()
		{
			var cal = Daily();
			try
			{
				cal.MaxDate = Day.AddDays(2);
				var ap = new Appointment(Day.AddHours(9), Day.AddHours(10), false, 0) { BackColor = Color.Red };
				cal.Appointments.Add(ap);
				var starts = new List<DateTime>();
				var info = new PrintInformation { Bounds = new Rectangle(0, 0, 400, 500) };
				using (var bmp = new Bitmap(400, 500))
				using (var g = Graphics.FromImage(bmp))
				{
					do
					{
						g.Clear(Color.White);
						cal.Print(g, info);
						starts.Add(info.PrintedBeginDateTime);
						if (starts.Count == 1)
						{
							// The pixel check uses the appointment rectangle right after the first
							// page is printed, so it expects that rectangle to match the printed
							// layout; the appointment's centre must then be painted red.
							Rectangle r = Rect(cal, ap);
							Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(r.X + r.Width / 2, r.Y + r.Height / 2).ToArgb());
						}
					} while (info.HasMorePage(true) && starts.Count < 10);
				}
				Assert.Equal(new[] { Day, Day.AddDays(1), Day.AddDays(2) }, starts);
				Assert.Equal(Day, cal.FirstDate);
			}
			finally { Close(cal); }
		}

		/// <summary>
		/// The calendar is never hosted, since writing iCalendar text needs no window.
		/// </summary>
		[Fact]
		public void WriteIcs_WritesOneVEventPerAppointment()
		{
			var cal = new DailyCalendar();
			var a = new Appointment(Day.AddHours(9), Day.AddHours(10), false, 0) { Text = "Meet, plan; go" };
			var b = new Appointment(Day, Day.AddDays(1), true, 0) { Text = "Trip", Private = true };
			var c = new Appointment(Day.AddHours(8), Day.AddHours(9), false, 0) { Text = "Weekly" };
			cal.Appointments.AddRange(new[] { a, b, c });
			// The recurring master produces one VEVENT with an RRULE, not one per occurrence,
			// which is why three events are expected in total.
			c.IsRecurring = true;
			c.Recurrence.RecurrenceType = RecurrenceType.Weekly;
			c.Recurrence.Range = RecurrenceRange.NumberOfOccurrences;
			c.Recurrence.Occurrences = 4;
			b.Selected = true;

			var sw = new StringWriter();
			cal.WriteIcs(sw, false);
			string ics = sw.ToString();
			Assert.Equal(3, Regex.Matches(ics, "^BEGIN:VEVENT", RegexOptions.Multiline).Count);
			Assert.Equal(3, Regex.Matches(ics, "^END:VEVENT", RegexOptions.Multiline).Count);
			// Commas and semicolons in text are escaped with a backslash, as iCalendar requires.
			Assert.Contains("SUMMARY:Meet\\, plan\\; go", ics);
			// The all-day Day..Day+1 appointment is written as DATE values with an exclusive DTEND
			// of Day+2. Line endings are normalised first so the check holds whatever newline the
			// writer uses.
			Assert.Contains("DTSTART;VALUE=DATE:20260302\r\nDTEND;VALUE=DATE:20260304", ics.Replace(Environment.NewLine, "\r\n"));
			Assert.Contains("RRULE:FREQ=WEEKLY;INTERVAL=1;COUNT=4;BYDAY=MO", ics);

			sw = new StringWriter();
			// Passing true writes only selected appointments, so only b's summary appears.
			cal.WriteIcs(sw, true);
			Assert.Single(Regex.Matches(sw.ToString(), "^SUMMARY:(.*)$", RegexOptions.Multiline).Cast<Match>(), m => m.Groups[1].Value.Trim() == "Trip");
		}

		[Fact]
		public void Events_AreRaisedWithTheirArguments()
		{
			var cal = new DailyCalendar();
			try
			{
				var log = new List<string>();
				// RequestAppointments is subscribed before the date, hours and columns are set and
				// before hosting, so the request made by the first layout is captured.
				cal.RequestAppointments += (s, e) => log.Add($"request {e.DateFrom:d}-{e.DateTo:d}");
				cal.Resources.AddRange(new[] { new Resource("A"), new Resource("B") });
				cal.FirstDate = Day;
				cal.FirstHour = TimeSpan.FromHours(8);
				cal.VisibleColumns = 2;
				Host(cal);
				var ap = new Appointment(Day.AddHours(9), Day.AddHours(10), false, 1);
				cal.SelectionChanged += (s, e) => log.Add("selection " + (e.Appointment == ap));
				// Setting UserPaint marks the appointment as painted by the handler.
				cal.PaintAppointment += (s, e) => { log.Add("paint " + (e.Appointment == ap)); e.UserPaint = true; };
				cal.GetDayInfo += (s, e) => log.Add($"dayinfo {e.Date:d}");
				cal.AppointmentClick += (s, e) => log.Add("appclick " + (e.Appointment == ap));
				cal.DateTimeClick += (s, e) => log.Add($"dtclick {e.DateTime:g} {e.ResourceIndex}");
				cal.ResourceClick += (s, e) => log.Add($"resclick {e.ResourceIndex}");
				cal.Appointments.Add(ap);

				// Calls OnPaint directly on an offscreen bitmap so the paint and day-info events
				// fire at a known point.
				using (var bmp = new Bitmap(cal.Width, cal.Height))
				using (var g = Graphics.FromImage(bmp))
					On(cal, "OnPaint", new PaintEventArgs(g, cal.ClientRectangle));
				Press(cal, Center(Rect(cal, ap)));
				On(cal, "OnMouseClick", Mouse(Center(Rect(cal, ap))));
				// Clicking the middle of the 12:00 cell of resource 0 must report exactly 12:00
				// and resource 0.
				On(cal, "OnMouseClick", Mouse(CellAt(cal, Day.AddHours(12), 0)));
				// The click is a quarter of the label's width right of its centre, that is, three
				// quarters across. With two resources side by side, that point is over the second
				// resource, so the expected index is 1.
				On(cal, "OnMouseClick", Mouse(Center(cal.GetRegionRectangle(DailyCalendar.Regions.ResourcesLabel)) + new Size(cal.GetRegionRectangle(DailyCalendar.Regions.ResourcesLabel).Width / 4, 0)));

				Assert.Contains($"request {Day:d}-{Day.AddDays(1):d}", log);
				Assert.Contains("paint True", log);
				Assert.Contains($"dayinfo {Day:d}", log);
				Assert.Contains("selection True", log);
				Assert.Contains("appclick True", log);
				Assert.Contains($"dtclick {Day.AddHours(12):g} 0", log);
				Assert.Contains("resclick 1", log);
			}
			finally { Close(cal); }
		}

		/// <summary>
		/// Builds a recurring 09:00–10:00 master on Day in its own collection. A mask of None keeps
		/// the default weekday mask, the count is used only for NumberOfOccurrences, and the end
		/// date only for ToDate.
		/// </summary>
		static Appointment Series(RecurrenceType type, int interval, DaysOfWeek days, RecurrenceRange range, int count, DateTime until)
		{
			var coll = new AppointmentCollection();
			var ap = new Appointment(Day.AddHours(9), Day.AddHours(10), false, 0);
			coll.Add(ap);
			ap.IsRecurring = true;
			var rp = ap.Recurrence;
			rp.RecurrenceType = type;
			rp.Interval = interval;
			if (days != DaysOfWeek.None) rp.DaysOfWeekMask = days;
			rp.Range = range;
			if (range == RecurrenceRange.NumberOfOccurrences) rp.Occurrences = count;
			if (range == RecurrenceRange.ToDate) rp.PatternEndDate = until;
			return ap;
		}

		/// <summary>
		/// Some cases show how the pattern chooses dates. With a two-week interval on Friday, the
		/// first occurrence is the first Friday after the Monday start (03-06), then every other
		/// week. With ToDate, the end date itself is included (03-10), and the weekend is skipped
		/// when the mask is WorkWeek. A monthly pattern keeps the start's day of the month.
		/// </summary>
		[Theory]
		[InlineData(RecurrenceType.Daily, 2, DaysOfWeek.None, RecurrenceRange.NumberOfOccurrences, 3, "", "2026-03-02 2026-03-04 2026-03-06")]
		[InlineData(RecurrenceType.Daily, 1, DaysOfWeek.WorkWeek, RecurrenceRange.ToDate, 0, "2026-03-10", "2026-03-02 2026-03-03 2026-03-04 2026-03-05 2026-03-06 2026-03-09 2026-03-10")]
		[InlineData(RecurrenceType.Weekly, 1, DaysOfWeek.Monday | DaysOfWeek.Wednesday, RecurrenceRange.ToDate, 0, "2026-03-11", "2026-03-02 2026-03-04 2026-03-09 2026-03-11")]
		[InlineData(RecurrenceType.Weekly, 2, DaysOfWeek.Friday, RecurrenceRange.NumberOfOccurrences, 3, "", "2026-03-06 2026-03-20 2026-04-03")]
		[InlineData(RecurrenceType.Monthly, 1, DaysOfWeek.None, RecurrenceRange.NumberOfOccurrences, 3, "", "2026-03-02 2026-04-02 2026-05-02")]
		[InlineData(RecurrenceType.Monthly, 2, DaysOfWeek.None, RecurrenceRange.ToDate, 0, "2026-09-30", "2026-03-02 2026-05-02 2026-07-02 2026-09-02")]
		[InlineData(RecurrenceType.Yearly, 1, DaysOfWeek.None, RecurrenceRange.NumberOfOccurrences, 2, "", "2026-03-02 2027-03-02")]
		[InlineData(RecurrenceType.Yearly, 1, DaysOfWeek.None, RecurrenceRange.ToDate, 0, "2028-12-31", "2026-03-02 2027-03-02 2028-03-02")]
		public void OccurrenceGeneration_FollowsPatternAndRange(RecurrenceType type, int interval, DaysOfWeek days, RecurrenceRange range, int count, string until, string expected)
		{
			var ap = Series(type, interval, days, range, count, until == "" ? DateTime.MinValue : DateTime.Parse(until));
			var list = new List<Appointment>();
			// The window reaches from 40 days before to three years after Day, which covers every
			// expected date, so only the recurrence range ends each series.
			ap.Recurrence.GenerateOccurrences(Day.AddDays(-40), Day.AddYears(3), list);
			Assert.Equal(expected, string.Join(" ", list.Select(o => o.Start.ToString("yyyy-MM-dd"))));
			// Every occurrence keeps the master's one-hour duration.
			Assert.All(list, o => Assert.Equal(TimeSpan.FromHours(1), o.Duration));
		}

		[Fact]
		public void OccurrenceGeneration_DeletedExceptionDropsOne_CacheKeepsInstances()
		{
			var ap = Series(RecurrenceType.Daily, 1, DaysOfWeek.None, RecurrenceRange.NumberOfOccurrences, 3, DateTime.MinValue);
			var first = new List<Appointment>();
			ap.Recurrence.GenerateOccurrences(Day, Day.AddDays(5), first);
			var again = new List<Appointment>();
			ap.Recurrence.GenerateOccurrences(Day, Day.AddDays(5), again);
			Assert.Equal(first, again);
			// An exception built from a date alone removes that day's occurrence instead of
			// replacing it.
			ap.Recurrence.Exceptions.Add(new ExceptionOfRecurrence(Day.AddDays(1)));
			var after = new List<Appointment>();
			ap.Recurrence.GenerateOccurrences(Day, Day.AddDays(5), after);
			Assert.Equal(new[] { Day, Day.AddDays(2) }, after.Select(o => o.Start.Date));
			ap.Text = "changed"; // a change of the master drops the generated occurrences
			after.Clear();
			ap.Recurrence.GenerateOccurrences(Day, Day.AddDays(5), after);
			Assert.All(after, o => Assert.Equal("changed", o.Text));
		}

		/// <summary>
		/// a (09:00–11:00) and b (10:00–12:00) overlap, c is all-day on Day, and s recurs daily
		/// twice starting the next day.
		/// </summary>
		[Fact]
		public void Collection_QueriesAndFindFirst()
		{
			var coll = new AppointmentCollection();
			var a = new Appointment(Day.AddHours(9), Day.AddHours(11), false, 0);
			var b = new Appointment(Day.AddHours(10), Day.AddHours(12), false, 0);
			var c = new Appointment(Day, Day, true, 0);
			var s = new Appointment(Day.AddDays(1).AddHours(8), Day.AddDays(1).AddHours(9), false, 0);
			coll.AddRange(new[] { a, b, c, s });
			s.IsRecurring = true;
			s.Recurrence.Range = RecurrenceRange.NumberOfOccurrences;
			s.Recurrence.Occurrences = 2;

			// At 10:00 both a and b match, and FindFirst returns a, which comes first in the
			// collection.
			Assert.Same(a, coll.FindFirst(Day.AddHours(10)));
			Assert.Equal(new[] { a, b, c }, coll.Find(Day.AddHours(10.5)));
			Assert.Same(c, coll.FindFirst(Day.AddHours(23)));
			Assert.Null(coll.FindFirst(Day.AddHours(11).AddDays(-1)));
			// At 11:00, a has ended because ends are exclusive, so only c remains once b is
			// filtered out; whether b is included is not checked.
			Assert.Equal(new[] { c }, coll.Find(Day.AddHours(11)).Where(x => x != b));
			// a recurring series answers only through the occurrences generated so far
			Assert.Null(coll.FindFirst(Day.AddDays(1).AddHours(8.5)));
			// After generating occurrences, the second one at Day+2 is found. Day+3 has none
			// because the series stops after two occurrences.
			s.Recurrence.GenerateOccurrences(Day, Day.AddDays(3), new List<Appointment>());
			var occ = coll.FindFirst(Day.AddDays(2).AddHours(8.5));
			Assert.Equal(RecurrenceState.Occurrence, occ.RecurrenceState);
			Assert.Null(coll.FindFirst(Day.AddDays(3).AddHours(8.5)));

			Assert.Equal(0, coll.SelectedCount);
			coll.SelectAll();
			// SelectAll also selects the generated occurrences, so the count is compared with
			// AllCreated rather than with the plain list.
			Assert.Equal(coll.AllCreated.Count(), coll.SelectedCount);
			b.Selected = false;
			Assert.Same(a, coll.FirstSelected);
			Assert.Equal(occ, coll.LastSelected);
			coll.UnselectAll();
			Assert.Null(coll.FirstSelected);
			// An appointment already in one collection cannot be added to another.
			Assert.Throws<InvalidOperationException>(() => new AppointmentCollection().Add(a));
		}

		[Fact]
		public void Appointment_AllDayEndIsInclusive_SortsByStartThenLongerFirst()
		{
			// For an all-day appointment the end date is inclusive, so dateStop is one day after
			// End: Day..Day+1 covers up to Day+2.
			var allDay = new Appointment(Day, Day.AddDays(1), true, 0);
			Assert.Equal(Day, allDay.dateStart);
			Assert.Equal(Day.AddDays(2), allDay.dateStop);
			var shortOne = new Appointment(Day, Day.AddHours(1), false, 0);
			var late = new Appointment(Day.AddHours(2), Day.AddHours(3), false, 0);
			var list = new List<Appointment> { late, shortOne, allDay };
			// allDay and shortOne both start at Day, and the longer allDay sorts first; late
			// starts later and sorts last.
			list.Sort();
			Assert.Equal(new[] { allDay, shortOne, late }, list);
			// A start after the end does not give a negative span; the stop is set to the start.
			var reversed = new Appointment(Day.AddHours(5), Day.AddHours(4), false, 0);
			Assert.Equal(reversed.dateStart, reversed.dateStop);
		}
	}
}
