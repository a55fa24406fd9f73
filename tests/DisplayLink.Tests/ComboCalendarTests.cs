/*
 * Tests the combined calendar control, hosted with two resources, Ann and Bob. One test switches
 * views through the toolbar's View menu; the other uses toolbar buttons to change the selected
 * appointment. Toolbar items are found by their Name in the control's ToolStrip. FirstDateTime is
 * set after the form is shown.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PrivoTra.Calendars;
using Xunit;

namespace DisplayLink.Tests
{
	public class ComboCalendarTests
	{
		/// <summary>
		/// A Wednesday, so it falls inside the work week as well as every other view checked below.
		/// </summary>
		static readonly DateTime Day = new DateTime(2026, 3, 4);

		static ComboCalendar Host()
		{
			var form = new Form { ClientSize = new Size(900, 600) };
			var combo = new ComboCalendar { Dock = DockStyle.Fill };
			combo.Resources.Add(new Resource("Ann"));
			combo.Resources.Add(new Resource("Bob"));
			form.Controls.Add(combo);
			form.Show();
			combo.FirstDateTime = Day;
			Application.DoEvents();
			return combo;
		}

		/// <summary>
		/// Looks items up by name; a wrong T throws InvalidCastException.
		/// </summary>
		static T Item<T>(ComboCalendar combo, string name) where T : ToolStripItem => (T)combo.ToolStrip.Items[name];

		/// <summary>
		/// Clicks the menu item of a toolbar drop-down whose Tag is the given colour.
		/// </summary>
		static void Pick(ComboCalendar combo, string button, Color color) =>
			Item<ToolStripDropDownButton>(combo, button).DropDownItems.OfType<ToolStripMenuItem>().First(i => color.Equals(i.Tag)).PerformClick();

		/// <summary>
		/// The views are visited out of menu order so that the day view is reused for both WorkWeek
		/// and Daily. In WorkWeek the day view shows five columns per visible resource, and the
		/// final switch to Daily must bring the count back to one per resource. With two visible
		/// resources, that is 10 columns, then 2.
		/// </summary>
		[Fact]
		public void ViewMenuSwitchesBetweenTheCalendarsAndKeepsTheAppointments()
		{
			var combo = Host();
			try
			{
				var ap = new Appointment(Day.AddHours(9), Day.AddHours(10), false, 1) { Text = "a" };
				combo.Appointments.Add(ap);
				var menu = Item<ToolStripDropDownButton>(combo, "buttonView");
				// The drop-down lists Scheduler, Daily, WorkWeek, Weekly and Monthly in this order.
				var views = new[] { (3, CalendarView.Weekly, typeof(WeeklyCalendar)), (4, CalendarView.Monthly, typeof(MonthlyCalendar)),
					(0, CalendarView.Scheduler, typeof(ResourceScheduler)), (2, CalendarView.WorkWeek, typeof(DailyCalendar)), (1, CalendarView.Daily, typeof(DailyCalendar)) };
				foreach (var (index, view, type) in views)
				{
					menu.DropDownItems[index].PerformClick();
					Application.DoEvents();
					Assert.Equal(view, combo.CurrentView);
					Assert.IsType(type, combo.CurrentCalendar);
					Assert.True(combo.CurrentCalendar.Visible);
					Assert.Equal(menu.DropDownItems[index].Text, menu.Text);
					// The date is set again in the Daily view before checking that the appointment
					// has a rectangle there.
					if (view == CalendarView.Daily) combo.FirstDateTime = Day;
					Assert.NotEmpty(combo.CurrentCalendar.GetAppointmentRectangles(ap));
					if (view == CalendarView.WorkWeek) Assert.Equal(5 * combo.DailyCalendar.ResVisibleCount, combo.DailyCalendar.VisibleColumns);
				}
				Assert.Equal(combo.DailyCalendar.ResVisibleCount, combo.DailyCalendar.VisibleColumns);
			}
			finally { combo.FindForm().Dispose(); }
		}

		/// <summary>
		/// Each button acts on the selected a only, and b must stay unchanged.
		/// </summary>
		[Fact]
		public void ToolbarActsOnTheSelectedAppointment()
		{
			var combo = Host();
			try
			{
				var a = new Appointment(Day.AddHours(9), Day.AddHours(10), false, 0) { Text = "a" };
				var b = new Appointment(Day.AddHours(12), Day.AddHours(13), false, 1) { Text = "b" };
				combo.Appointments.Add(a);
				combo.Appointments.Add(b);
				a.Selected = true;
				Assert.True(Item<ToolStripButton>(combo, "buttonDelete").Enabled);

				Item<ToolStripButton>(combo, "buttonPrivate").PerformClick();
				Assert.True(a.Private);
				Assert.True(Item<ToolStripButton>(combo, "buttonPrivate").Checked);
				Item<ToolStripButton>(combo, "buttonHighImportance").PerformClick();
				Assert.Equal(AppointmentImportance.High, a.Importance);
				Item<ToolStripButton>(combo, "buttonLowImportance").PerformClick();
				Assert.Equal(AppointmentImportance.Low, a.Importance);
				Pick(combo, "buttonBusy", Color.RoyalBlue);
				Assert.Equal(Color.RoyalBlue, a.BusyColor);
				Pick(combo, "buttonCategory", Color.Yellow);
				Assert.Equal(Color.Yellow, a.BackColor);
				Assert.False(b.Private);

				// Recurrence opens the recurrence dialog; its OK makes the appointment recurring.
				var timer = new Timer { Interval = 100 };
				timer.Tick += (s, e) =>
				{
					var dialog = Application.OpenForms.OfType<RecurrenceForm>().FirstOrDefault();
					if (dialog == null) return;
					timer.Stop();
					((Button)dialog.AcceptButton).PerformClick();
				};
				timer.Start();
				Item<ToolStripSplitButton>(combo, "buttonRecurrenceList").PerformClick();
				timer.Dispose();
				Assert.True(a.IsRecurring);
				// Accepting the dialog unchanged leaves the default daily pattern.
				Assert.Equal(RecurrenceType.Daily, a.Recurrence.RecurrenceType);

				Item<ToolStripButton>(combo, "buttonSplit").PerformClick();
				Assert.True(combo.CurrentCalendar.SplitMode);

				Item<ToolStripButton>(combo, "buttonToday").PerformClick();
				Assert.Equal(DateTime.Today, combo.SelectedDateBegin.Date);

				a.Selected = false;
				b.Selected = true;
				// Delete removes only the selected b.
				Item<ToolStripButton>(combo, "buttonDelete").PerformClick();
				Assert.DoesNotContain(b, combo.Appointments);
				Assert.Contains(a, combo.Appointments);
			}
			finally { combo.FindForm().Dispose(); }
		}
	}
}
