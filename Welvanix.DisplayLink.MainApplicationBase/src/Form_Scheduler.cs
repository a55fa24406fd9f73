/*
 * Hosts a calendar control in a docked form and keeps its appointments in Scheduler.xml under
 * StaticData.StoredDataPath. The constructor hands the calendar's appointment collection to the
 * shared DisplayLinkCore and then loads the saved appointments into it. The toolbar button creates
 * an event and the calendar's Default event edits one, both through Form_AddEditScheduledEvent. An
 * appointment's Tag holds either a library item path or a "*VIDEO(input)" marker. Adding, editing,
 * deleting or changing an appointment rewrites the whole file, with colours stored as hex text by
 * ExtenstionMethods.
 */
using PrivoTra.Calendars;
using WeifenLuo.WinFormsUI.Docking;
using Welvanix.DisplayLink.Interfaces.DataInput;

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using Welvanix.DisplayLink.CentralCore;
using Color = System.Drawing.Color;

namespace Welvanix.DisplayLink.MainApplicationBase;

public partial class Form_Scheduler : DockContent
{
    /// <summary>
    /// WriteAppointmentsToXML reads dlc.ScheduledEvents, while the handlers add to
    /// comboCalendar1.Appointments; the constructor's assignment is what links the two.
    /// </summary>
    private DisplayLinkCore dlc;

    /// <summary>
    /// A bare file name, joined to StaticData.StoredDataPath on each read and write.
    /// </summary>
    const string cacheFileName = @"Scheduler.xml";
    public Form_Scheduler ()
    {
	InitializeComponent();
	dlc = DisplayLinkCore.GetDisplayLinkCore();
	// This must come before ReadAppointmentsFromXML, which adds the loaded appointments to
	// dlc.ScheduledEvents.
	dlc.ScheduledEvents = comboCalendar1.Appointments;
	ReadAppointmentsFromXML();
    }

    private void button1_Click(object sender, EventArgs e)
    {
	comboCalendar1.CurrentView = CalendarView.Weekly;
    }

    private void toolStripButton2_Click(object sender, EventArgs e)
    {
	Form_AddEditScheduledEvent form = new Form_AddEditScheduledEvent();
	Appointment a = new Appointment();
	a.ResourceIndex = 0;

	// The default start is the next whole hour: at 14:37, dt is 15:37 and the start is 15:00. At
	// 23:37 the date rolls over to 00:00 the next day.
	DateTime dt = DateTime.Now.AddHours(1);
	DateTime startTime = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0);
	a.Start = startTime;
	a.Duration = new TimeSpan(0, 30, 0);

	form.Appointment = a;

	// Passes true for a new appointment. The edit path passes whether the opened appointment is a
	// recurrence master.
	if (form.ShowDialog(this, true) == DialogResult.OK)
	{
	    // For a library item, Tag keeps the full path and Text shows only its file name. Otherwise
	    // both hold the selected live input.
	    if (form.RadioButtonLibrary.Checked)
	    {
		a.Tag = form.DisplayItem;
		a.Text = Path.GetFileName(form.DisplayItem);
	    }
	    else
	    {
		a.Tag = string.Format("*VIDEO({0})", form.ComboBoxInput.SelectedItem);
		a.Text = string.Format("LIVE VIDEO ({0})", form.ComboBoxInput.SelectedItem);
	    }
	    // Nothing is added or saved when the dialog is cancelled.
	    comboCalendar1.Appointments.Add(a);
	    WriteAppointmentsToXML();
	}
    }

    private void comboCalendar1_Default(object sender, EventArgs e)
    {
	Form_AddEditScheduledEvent form = new Form_AddEditScheduledEvent();
	// The opened appointment is disposed when the block ends. The handler stops if nothing is
	// opened or the form's validation fails.
	using (OpenedAppointment opened = comboCalendar1.CurrentCalendar.OpenAppointment())
	{
	    if (opened == null || !Validate())
	    {
		return;
	    }
	    // The dialog edits a copy, so a cancelled dialog leaves the opened appointment unchanged.
	    // Values are copied back only on OK.
	    Appointment a = new Appointment();
	    a.Start = opened.Appointment.Start;
	    a.Duration = opened.Appointment.Duration;
	    a.Tag = opened.Appointment.Tag;
	    a.Text = opened.Appointment.Text;
	    a.ResourceIndex = opened.Appointment.ResourceIndex;
	    a.AllDayEvent = opened.Appointment.AllDayEvent;
	    a.IsRecurring = opened.Appointment.IsRecurring;
	    a.BackColor = opened.Appointment.BackColor;
	    a.BusyColor = opened.Appointment.BusyColor;
	    a.ForeColor = opened.Appointment.ForeColor;

	    RecurrenceState state = opened.Appointment.RecurrenceState;

	    if (a.IsRecurring)
	    {
		// Regenerate is off while the pattern is copied field by field and on again after the last
		// field. The write-back and the XML load use the same bracket.
		a.Recurrence.Regenerate = false;
		a.Recurrence.DayOfMonth = opened.Appointment.Recurrence.DayOfMonth;
		a.Recurrence.DaysOfWeekMask = opened.Appointment.Recurrence.DaysOfWeekMask;
		a.Recurrence.Duration = opened.Appointment.Recurrence.Duration;
		a.Recurrence.Interval = opened.Appointment.Recurrence.Interval;
		a.Recurrence.MonthOfYear = opened.Appointment.Recurrence.MonthOfYear;
		a.Recurrence.NthOfMonth = opened.Appointment.Recurrence.NthOfMonth;
		a.Recurrence.Occurrences = opened.Appointment.Recurrence.Occurrences;
		a.Recurrence.PatternEndDate = opened.Appointment.Recurrence.PatternEndDate;
		a.Recurrence.PatternEndTime = opened.Appointment.Recurrence.PatternEndTime;
		a.Recurrence.PatternStartDate = opened.Appointment.Recurrence.PatternStartDate;
		a.Recurrence.PatternStartTime = opened.Appointment.Recurrence.PatternStartTime;
		a.Recurrence.Range = opened.Appointment.Recurrence.Range;
		a.Recurrence.RecurrenceType = opened.Appointment.Recurrence.RecurrenceType;
		a.Recurrence.Regenerate = true;
	    }

	    form.Appointment = a;

	    if (form.ShowDialog(this, state == RecurrenceState.Master) == DialogResult.OK)
	    {
		opened.Appointment.Start = a.Start;
		opened.Appointment.Duration = a.Duration;
		opened.Appointment.ResourceIndex = a.ResourceIndex;
		opened.Appointment.AllDayEvent = a.AllDayEvent;
		opened.Appointment.BackColor = a.BackColor;
		opened.Appointment.BusyColor = a.BusyColor;
		opened.Appointment.ForeColor = a.ForeColor;

		// Recurrence changes are written back only to a master. For any other appointment, only
		// start, duration, resource, all-day and colours are copied.
		if (state == RecurrenceState.Master)
		{
		    opened.Appointment.IsRecurring = a.IsRecurring;
		    if (opened.Appointment.IsRecurring)
		    {
			opened.Appointment.Recurrence.Regenerate = false;
			opened.Appointment.Recurrence.RecurrenceType = a.Recurrence.RecurrenceType;
			opened.Appointment.Recurrence.DayOfMonth = a.Recurrence.DayOfMonth;
			opened.Appointment.Recurrence.DaysOfWeekMask = a.Recurrence.DaysOfWeekMask;
			opened.Appointment.Recurrence.Duration = a.Recurrence.Duration;
			opened.Appointment.Recurrence.Interval = a.Recurrence.Interval;
			opened.Appointment.Recurrence.MonthOfYear = a.Recurrence.MonthOfYear;
			opened.Appointment.Recurrence.NthOfMonth = a.Recurrence.NthOfMonth;
			opened.Appointment.Recurrence.Occurrences = a.Recurrence.Occurrences;
			opened.Appointment.Recurrence.PatternEndDate = a.Recurrence.PatternEndDate;
			opened.Appointment.Recurrence.PatternEndTime = a.Recurrence.PatternEndTime;
			opened.Appointment.Recurrence.PatternStartDate = a.Recurrence.PatternStartDate;
			opened.Appointment.Recurrence.PatternStartTime = a.Recurrence.PatternStartTime;
			opened.Appointment.Recurrence.Range = a.Recurrence.Range;
			opened.Appointment.Recurrence.Regenerate = true;
		    }
		}
		// Tag and Text follow the same rule as for a new event.
		if (form.RadioButtonLibrary.Checked)
		{
		    opened.Appointment.Tag = form.DisplayItem;
		    opened.Appointment.Text = Path.GetFileName(form.DisplayItem);
		}
		else
		{
		    opened.Appointment.Tag = string.Format("*VIDEO({0})", form.ComboBoxInput.SelectedItem);
		    opened.Appointment.Text = string.Format("LIVE VIDEO ({0})", form.ComboBoxInput.SelectedItem);

		}
		// The opened appointment is committed before the file is rewritten, so the saved list
		// includes the edit.
		opened.Accept();
		WriteAppointmentsToXML();
	    }
	}
    }

    private void WriteAppointmentsToXML()
    {
	// The whole list is rebuilt on each call, and the file is overwritten. A Recurrence element is
	// always written, but it stays empty unless the appointment recurs.
	XElement root = new XElement("Appointments");

	foreach (Appointment apt in dlc.ScheduledEvents)
	{
	    XElement eApt = new XElement("Appointment");
	    // XElement stores the DateTime in XML format, and DateTime.Parse reads it back. TimeSpan
	    // values use ToString, for example "00:30:00", and TimeSpan.Parse reads them back.
	    eApt.Add(new XElement("Start", apt.Start));
	    eApt.Add(new XElement("Duration", apt.Duration.ToString()));
	    eApt.Add(new XElement("AllDayEvent", apt.AllDayEvent));
	    // Colours are written R,G,B,A: RGB(255,192,128) at full alpha becomes "FF,C0,80,FF".
	    eApt.Add(new XElement("BackColor", apt.BackColor.ToHexString()));
	    eApt.Add(new XElement("BusyColor", apt.BusyColor.ToHexString()));
	    eApt.Add(new XElement("ForeColor", apt.ForeColor.ToHexString()));
	    eApt.Add(new XElement("IsRecurring", apt.IsRecurring));
	    eApt.Add(new XElement("ResourceIndex", apt.ResourceIndex));
	    eApt.Add(new XElement("Tag", apt.Tag));
	    eApt.Add(new XElement("Text", apt.Text));
	    XElement eRecurrence = new XElement("Recurrence");
	    if (apt.IsRecurring)
	    {
		eRecurrence.Add(new XElement("DayOfMonth", apt.Recurrence.DayOfMonth));
		// Enums are saved as their int values and cast back on load.
		eRecurrence.Add(new XElement("DaysOfWeekMask", (int)apt.Recurrence.DaysOfWeekMask));
		eRecurrence.Add(new XElement("Duration", apt.Recurrence.Duration.ToString()));
		eRecurrence.Add(new XElement("Interval", apt.Recurrence.Interval));
		eRecurrence.Add(new XElement("MonthOfYear", apt.Recurrence.MonthOfYear));
		eRecurrence.Add(new XElement("NthOfMonth", (int)apt.Recurrence.NthOfMonth));
		eRecurrence.Add(new XElement("Occurrences", apt.Recurrence.Occurrences));
		eRecurrence.Add(new XElement("PatternEndDate", apt.Recurrence.PatternEndDate));
		eRecurrence.Add(new XElement("PatternEndTime", apt.Recurrence.PatternEndTime.ToString()));
		eRecurrence.Add(new XElement("PatternStartDate", apt.Recurrence.PatternStartDate));
		eRecurrence.Add(new XElement("PatternStartTime", apt.Recurrence.PatternStartTime.ToString()));
		eRecurrence.Add(new XElement("Range", (int)apt.Recurrence.Range));
		eRecurrence.Add(new XElement("RecurrenceType", (int)apt.Recurrence.RecurrenceType));
	    }
	    eApt.Add(eRecurrence);
	    root.Add(eApt);
	}
	string path = Path.Combine(StaticData.StoredDataPath, cacheFileName);
	root.Save(path);
    }

    private void ReadAppointmentsFromXML()
    {
	string path = Path.Combine(StaticData.StoredDataPath, cacheFileName);
	// A missing file leaves the calendar empty and creates nothing. The first write creates the
	// file.
	if (!File.Exists(path))
	{
	    return;
	}
	XElement root = XElement.Load(path);
	// Descendants finds Appointment elements at any depth, not only children of the root.
	var endUsers = from end_user in root.Descendants("Appointment")
		       select end_user;
	// Each appointment has its own try. One with a malformed or missing element is skipped, and
	// the others are still loaded.
	foreach (XElement eApt in endUsers)
	{
	    try
	    {
		Appointment apt = new Appointment();
		// A missing element makes Element return null, and the following .Value throws. Any parse
		// failure also ends this appointment's try.
		apt.Start = DateTime.Parse(eApt.Element("Start").Value);
		apt.Duration = TimeSpan.Parse(eApt.Element("Duration").Value);
		apt.Tag = eApt.Element("Tag").Value;
		apt.Text = eApt.Element("Text").Value;
		apt.ResourceIndex = int.Parse(eApt.Element("ResourceIndex").Value);
		apt.AllDayEvent = bool.Parse(eApt.Element("AllDayEvent").Value);
		apt.IsRecurring = bool.Parse(eApt.Element("IsRecurring").Value);
		apt.BackColor = ExtenstionMethods.HexStringToColor(eApt.Element("BackColor").Value);
		apt.BusyColor = ExtenstionMethods.HexStringToColor(eApt.Element("BusyColor").Value);
		apt.ForeColor = ExtenstionMethods.HexStringToColor(eApt.Element("ForeColor").Value);
		// The Recurrence children are read only when IsRecurring is true, which matches what the
		// writer emits.
		if (apt.IsRecurring)
		{
		    apt.Recurrence.Regenerate = false;
		    XElement eRecurrence = eApt.Element("Recurrence");
		    apt.Recurrence.DayOfMonth = int.Parse(eRecurrence.Element("DayOfMonth").Value);
		    apt.Recurrence.DaysOfWeekMask = (DaysOfWeek)int.Parse(eRecurrence.Element("DaysOfWeekMask").Value);
		    apt.Recurrence.Duration = TimeSpan.Parse(eRecurrence.Element("Duration").Value);
		    apt.Recurrence.Interval = int.Parse(eRecurrence.Element("Interval").Value);
		    apt.Recurrence.MonthOfYear = int.Parse(eRecurrence.Element("MonthOfYear").Value);
		    apt.Recurrence.NthOfMonth = (NthOfMonth)int.Parse(eRecurrence.Element("NthOfMonth").Value);
		    apt.Recurrence.Occurrences = int.Parse(eRecurrence.Element("Occurrences").Value);
		    apt.Recurrence.PatternEndDate = DateTime.Parse(eRecurrence.Element("PatternEndDate").Value);
		    apt.Recurrence.PatternEndTime = TimeSpan.Parse(eRecurrence.Element("PatternEndTime").Value);
		    apt.Recurrence.PatternStartDate = DateTime.Parse(eRecurrence.Element("PatternStartDate").Value);
		    apt.Recurrence.PatternStartTime = TimeSpan.Parse(eRecurrence.Element("PatternStartTime").Value);
		    apt.Recurrence.Range = (RecurrenceRange)int.Parse(eRecurrence.Element("Range").Value);
		    apt.Recurrence.RecurrenceType = (RecurrenceType)int.Parse(eRecurrence.Element("RecurrenceType").Value);
		    apt.Recurrence.Regenerate = true;
		}
		// The appointment is added only after every field parsed, so a half-read appointment is
		// never added.
		dlc.ScheduledEvents.Add(apt);
	    }
	    catch (Exception)
	    {
	    }
	}
    }

    /// <summary>
    /// Deleting, editing or changing an appointment in the calendar rewrites the whole file.
    /// </summary>
    private void comboCalendar1_Deleted(object sender, DeleteEventArgs e)
    {
	WriteAppointmentsToXML();
    }

    private void comboCalendar1_Edited(object sender, EditAppointmentEventArgs e)
    {
	WriteAppointmentsToXML();
    }

    private void comboCalendar1_AppointmentChanged(object sender,
	    AppointmentEventArgs e)
    {
	WriteAppointmentsToXML();
    }
}

/// <summary>
/// Converts colours to and from the comma-separated hex text used in Scheduler.xml.
/// </summary>
internal static class ExtenstionMethods
{
    /// <summary>
    /// Expects four comma-separated groups of uppercase hex digits in R,G,B,A order. A group may
    /// match empty, and int.Parse then throws.
    /// </summary>
    static Regex regex = new Regex(@"(?<red>[0-9A-F]*),(?<green>[0-9A-F]*),(?<blue>[0-9A-F]*),(?<alpha>[0-9A-F]*)", RegexOptions.Compiled);

    public static string ToHexString(this Color c)
    {
	// X2 pads each channel to two digits, for example 10 becomes "0A".
	return string.Format("{0:X2},{1:X2},{2:X2},{3:X2}", c.R, c.G, c.B, c.A);
    }

    public static Color HexStringToColor(string s)
    {
	// If the text does not match, every group is empty and the first int.Parse throws. In
	// ReadAppointmentsFromXML, that skips the appointment.
	Match match = regex.Match(s);
	int red = int.Parse(match.Groups["red"].Value, NumberStyles.HexNumber);
	int green = int.Parse(match.Groups["green"].Value, NumberStyles.HexNumber);
	int blue = int.Parse(match.Groups["blue"].Value, NumberStyles.HexNumber);
	int alpha = int.Parse(match.Groups["alpha"].Value, NumberStyles.HexNumber);
	// Four zero channels map back to Color.Empty, which ToHexString writes as "00,00,00,00", so an
	// empty colour survives a save and load.
	if (red == 0 && green == 0 && blue == 0 && alpha == 0)
	{
	    return Color.Empty;
	}
	else
	{
	    // FromArgb takes alpha first: "FF,C0,80,FF" gives alpha 255, red 255, green 192, blue 128.
	    return Color.FromArgb(alpha, red, green, blue);
	}
    }
}
