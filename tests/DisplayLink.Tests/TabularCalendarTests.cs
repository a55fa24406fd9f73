/*
 * Drives WeeklyCalendar and MonthlyCalendar through the shared TabularCalendar API. The tests
 * cover where appointments are laid out in day and resource cells, the more button on a crowded
 * monthly day, scrolling by weeks with EnsureVisible, and selecting and dragging an appointment
 * with the mouse. Small nested subclasses expose protected handlers, so the tests can inject
 * mouse, wheel, scroll and drag events directly. Hit tests at the centres and edges of the
 * returned rectangles tie what is drawn back to appointments, resources and dates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrivoTra.Calendars;
using Xunit;

namespace DisplayLink.Tests
{
    public class TabularCalendarTests
    {
        /// <summary>
        /// 2026-12-07 falls on a Monday, and every date in the tests is an offset from it.
        /// </summary>
        static readonly DateTime Monday = new DateTime(2026, 12, 7);

        sealed class TestWeekly : WeeklyCalendar
        {
            public void Down(MouseEventArgs e) => OnMouseDown(e);
            public void DragIn(DragEventArgs e) => OnDragEnter(e);
            public void Over(DragEventArgs e) => OnDragOver(e);
            public void Drop(DragEventArgs e) => OnDragDrop(e);
            /// <summary>
            /// The event type is always SmallIncrement, and only the new value matters to these
            /// tests.
            /// </summary>
            public void HScroll(int value) => OnHorizontalScroll(new ScrollEventArgs(ScrollEventType.SmallIncrement, value));
        }

        sealed class TestMonthly : MonthlyCalendar
        {
            public void Down(MouseEventArgs e) => OnMouseDown(e);
            public void Wheel(int delta) => OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta));
        }

        static TabularCalendar Create(bool monthly, int resources)
        {
            TabularCalendar cal = monthly ? new TestMonthly() : new TestWeekly();
            cal.Size = new Size(900, 800);
            for (int i = 0; i < resources; i++)
                cal.Resources.Add(new Resource("R" + i));
            // FirstDate is set to a Wednesday, and the tests expect the calendar to move it back
            // to the Monday that starts the week.
            cal.FirstDate = Monday.AddDays(2);
            return cal;
        }

        /// <summary>
        /// Integer division truncates, so a rectangle at X 0 with width 9 has its centre X at 4.
        /// </summary>
        static Point Center(Rectangle rt) => new Point(rt.X + rt.Width / 2, rt.Y + rt.Height / 2);

        [Theory]
        [InlineData(false, 0)]
        [InlineData(false, 2)]
        [InlineData(true, 0)]
        [InlineData(true, 2)]
        public void AppointmentsAreLaidOutInTheirDayAndResourceCells(bool monthly, int resources)
        {
            var cal = Create(monthly, resources);
            Assert.Equal(Monday, cal.FirstDate);
            Assert.Equal(Monday.AddDays(7 * cal.VisibleWeeks - 1), cal.LastDate);
            // With no resources every appointment uses index 0, and with two resources some use
            // index 1, which the hidden-resource check later relies on.
            int r1 = resources > 0 ? 1 : 0;
            var aps = new[]
            {
                new Appointment(Monday.AddDays(1).AddHours(10), Monday.AddDays(1).AddHours(11), false, r1) { Text = "timed" },
                new Appointment(Monday.AddDays(1).AddHours(12), Monday.AddDays(1).AddHours(13), false, r1) { Text = "same day" },
                new Appointment(Monday.AddDays(2), Monday.AddDays(4), true, 0) { Text = "all day, Wed-Fri" },
                new Appointment(Monday.AddDays(3).AddHours(20), Monday.AddDays(5).AddHours(2), false, 0) { Text = "Thu night to Sat" },
                new Appointment(Monday.AddDays(6), Monday.AddDays(6), true, r1) { Text = "Sunday" },
            };
            cal.Appointments.AddRange(aps);

            var all = new List<Rectangle>();
            foreach (var ap in aps)
            {
                var rects = cal.GetAppointmentRectangles(ap).ToList();
                Assert.NotEmpty(rects);
                var days = new List<DateTime>();
                foreach (var rt in rects)
                {
                    // Rectangles are compared only with those of earlier appointments, because all
                    // is filled after the inner loop, so pieces of one appointment may touch each
                    // other.
                    Assert.DoesNotContain(all, o => o.IntersectsWith(rt));
                    var c = Center(rt);
                    Assert.Same(ap, cal.HitAppointmentTest(c));
                    Assert.Equal(ap.ResourceIndex, cal.HitResourceTest(c));
                    // The test probes one pixel inside each edge, and the minimum and maximum over
                    // all pieces give the first and last day that the appointment covers.
                    days.Add(cal.HitDateTimeTest(new Point(rt.Left + 1, c.Y)));
                    days.Add(cal.HitDateTimeTest(new Point(rt.Right - 2, c.Y)));
                }
                all.AddRange(rects);
                // A timed end is exclusive: Thursday 20:00 to Saturday 02:00 ends on Saturday,
                // while a timed end at exactly midnight counts as the day before. An all-day end
                // is inclusive, so Wednesday to Friday ends on Friday.
                DateTime last = ap.AllDayEvent ? ap.End.Date : ap.End.AddTicks(-1).Date;
                Assert.Equal(ap.Start.Date, days.Min());
                Assert.Equal(last, days.Max());
                // The weekly view draws one rectangle per day, so Wednesday to Friday gives
                // (Friday - Wednesday).Days + 1 = 3, while a monthly rectangle can span several
                // days.
                if (!monthly)
                    Assert.Equal((last - ap.Start.Date).Days + 1, rects.Count);
            }
            // Hidden resources and appointments outside the shown weeks get no rectangles.
            var later = new Appointment(Monday.AddDays(7 * cal.VisibleWeeks), Monday.AddDays(7 * cal.VisibleWeeks), true, 0);
            // Monday + 7 * VisibleWeeks is the first day after LastDate.
            cal.Appointments.Add(later);
            Assert.Empty(cal.GetAppointmentRectangles(later));
            if (resources > 0)
            {
                // Hiding resource 1 removes aps[0], but aps[2] on resource 0 still gets
                // rectangles.
                cal.Resources[1].Visible = false;
                Assert.Empty(cal.GetAppointmentRectangles(aps[0]));
                Assert.NotEmpty(cal.GetAppointmentRectangles(aps[2]));
            }
        }

        [Fact]
        public void CrowdedDayShowsMoreButtonThatRaisesMoreAppointmentsClicked()
        {
            var cal = Create(true, 0);
            var day = Monday.AddDays(8);
            // Twelve hourly appointments on the Tuesday of the second week overflow the cell, so
            // some appointments get no rectangle but not all of them.
            for (int i = 0; i < 12; i++)
                cal.Appointments.Add(new Appointment(day.AddHours(8 + i), day.AddHours(9 + i), false, 0));
            var hidden = cal.Appointments.Where(a => !cal.GetAppointmentRectangles(a).Any()).ToList();
            Assert.NotEmpty(hidden);
            Assert.True(hidden.Count < 12);

            MoreAppointmentsEventArg raised = null;
            // Setting Cancel is what keeps the selection from moving to the clicked day, which the
            // test checks after the click.
            cal.MoreAppointmentsClicked += (s, e) => { raised = e; e.Cancel = true; };
            Rectangle cell = cal.GetResourceRectangle(day, 0);
            // The test expects the more button 4 pixels inside the cell's bottom-right corner,
            // where no appointment is hit.
            var pt = new Point(cell.Right - 4, cell.Bottom - 4);
            Assert.Null(cal.HitAppointmentTest(pt));
            ((TestMonthly)cal).Down(new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
            Assert.Equal(day, raised.Date);
            Assert.NotEqual(day, cal.SelectedDateBegin);
            // The event is raised on mouse down, so ButtonUp is false.
            Assert.False(raised.ButtonUp);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ScrollsByWeeks(bool monthly)
        {
            var cal = Create(monthly, 0);
            var first = new Appointment(Monday, Monday, true, 0);
            var ahead = new Appointment(Monday.AddDays(7 * cal.VisibleWeeks + 7), Monday.AddDays(7 * cal.VisibleWeeks + 7), true, 0);
            cal.Appointments.AddRange(new[] { first, ahead });
            int changed = 0;
            cal.FirstDateChanged += (s, e) => changed++;
            Assert.Empty(cal.GetAppointmentRectangles(ahead));

            var bar = cal.Controls.OfType<ScrollBar>().Single();
            int value = bar.Value, weeks = monthly ? SystemInformation.MouseWheelScrollLines : 2;
            // One wheel notch of -120 moves the monthly view forward MouseWheelScrollLines weeks.
            // For the weekly view the bar value is set first and the scroll handler is then called
            // directly with the same value.
            if (monthly) ((TestMonthly)cal).Wheel(-120); else { bar.Value = value + 2; ((TestWeekly)cal).HScroll(value + 2); }
            Assert.Equal(Monday.AddDays(7 * weeks), cal.FirstDate);
            Assert.Equal(value + weeks, bar.Value);
            Assert.Equal(1, changed);
            Assert.Empty(cal.GetAppointmentRectangles(first));
            Assert.NotEmpty(cal.GetAppointmentRectangles(ahead));

            // EnsureVisible brings a later date into the last row and an earlier one into the first.
            cal.EnsureVisible(Monday.AddDays(70).AddHours(5));
            // A later date lands in the last row: with 4 visible weeks, FirstDate becomes Monday +
            // 70 - 21 = Monday + 49.
            Assert.Equal(Monday.AddDays(70 - 7 * (cal.VisibleWeeks - 1)), cal.FirstDate);
            cal.EnsureVisible(Monday.AddDays(3));
            // An earlier date, here the Thursday of the first week, becomes visible in the first
            // row, starting at its Monday.
            Assert.Equal(Monday, cal.FirstDate);
            cal.VisibleWeeks = 3;
            // With 3 weeks, LastDate is FirstDate + 20, the Sunday of the third week.
            Assert.Equal(Monday.AddDays(20), cal.LastDate);
        }

        [Fact]
        public void WeeklyAppointmentIsSelectedAndMovedWithTheMouse()
        {
            // A shown form with pumped messages gives the control a handle and a real layout,
            // which PointToScreen and the drag handlers need.
            using (var form = new Form { ClientSize = new Size(900, 600) })
            {
                var cal = (TestWeekly)Create(false, 0);
                cal.Dock = DockStyle.Fill;
                form.Controls.Add(cal);
                form.Show();
                Application.DoEvents();

                var ap = new Appointment(Monday.AddDays(1).AddHours(10), Monday.AddDays(1).AddHours(11), false, 0) { Text = "move me" };
                cal.Appointments.Add(ap);
                var changes = new List<AppointmentChangeReason>();
                cal.AppointmentChanged += (s, e) => changes.Add(e.Reason);
                int selections = 0;
                cal.SelectionChanged += (s, e) => selections++;

                var from = Center(cal.GetAppointmentRectangles(ap).Single());
                // Mouse down selects the appointment and prepares a pending drag.
                cal.Down(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                Assert.True(ap.Selected);
                Assert.True(selections > 0);

                // The pending drag keeps its data object until the mouse moves; the test plays the
                // drag and drop events with it.
                object handler = typeof(BaseCalendar).GetField("mouseHandler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cal);
                var data = (IDataObject)handler.GetType().GetField("dataObject", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler);
                // DragEventArgs carries screen coordinates, so the target day's centre is
                // converted from client coordinates.
                var to = cal.PointToScreen(Center(cal.GetDayRectangle(Monday.AddDays(3), TabularCalendar.Regions.DaysWorkspace)));
                var args = new DragEventArgs(data, 0, to.X, to.Y, DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.Move);
                cal.DragIn(args);
                cal.Over(args);
                cal.Drop(args);

                // Only the day changes: the time of day and the one-hour length are kept.
                Assert.Equal(Monday.AddDays(3).AddHours(10), ap.Start);
                Assert.Equal(Monday.AddDays(3).AddHours(11), ap.End);
                Assert.Contains(AppointmentChangeReason.DragDrop, changes);
                // The drop moves the appointment rather than copying it, so the collection still
                // holds one appointment.
                Assert.Single(cal.Appointments);
                var rt = cal.GetAppointmentRectangles(ap).Single();
                Assert.Equal(Monday.AddDays(3), cal.HitDateTimeTest(Center(rt)));
                Assert.Same(ap, cal.HitAppointmentTest(Center(rt)));
            }
        }
    }
}
