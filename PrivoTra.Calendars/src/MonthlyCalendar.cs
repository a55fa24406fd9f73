/*
 * Implements a month-grid calendar control that shows VisibleWeeks rows of day cells, with an
 * optional resource bar on the left that splits every day cell into horizontal bands, one per
 * visible resource. addAp gives each appointment, for each week row it touches, the lowest slot
 * index not taken by an overlapping appointment, and records in maxIndexes how many slots each day
 * needs. GetAppointmentRectangles reads those slots back through GetItems to build one rectangle
 * per week row. OnPaint draws the workspace, resource labels, day labels and then appointments, so
 * later layers cover earlier ones. Printing pages down by VisibleWeeks weeks, with beforePrint
 * saving FirstDate and afterPrint restoring it, and processKey maps navigation keys to cursor
 * moves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using PrivoTra.Calendars.Design;

namespace PrivoTra.Calendars {
  /// <summary>
  /// Provides functionality of a monthly calendar
  /// </summary>
  [
  ToolboxItem(true),
  Designer(typeof(BaseCalendarDesigner)),
  ComVisible(true),
  Guid("724C8078-7349-42b4-AF8B-BB2592F7164C")
  ]
  public class MonthlyCalendar: TabularCalendar {
    /// <summary>
    /// Height of the weekday header strip at the top of the control, of the date header inside each
    /// day cell, and of the offset that resource bands start below.
    /// </summary>
    private const int labelHeight = 20;
    /// <summary>
    /// Height reserved above the first week row when GetRowY divides the remaining height among the
    /// weeks.
    /// </summary>
    private const int dayLabelHeight = 20;

    /// <summary>
    /// Initializes a new instance of the MonthlyCalendar class
    /// </summary>
    public MonthlyCalendar(): this(null) { 
    }

    #region Root - private methods

    /// <summary>
    /// When the mode moves into or out of FirstSunday, the ViewMode setter shifts FirstDate by one
    /// day.
    /// </summary>
    private MonthlyViewModes viewMode = MonthlyViewModes.FirstMonday;
    /// <summary>
    /// Both format strings are passed to string.Format with the cell's date as argument 0, using
    /// the current culture.
    /// </summary>
    private string dayLabelFormat = "{0:%d}";
    private string dayMonthLabelFormat = "{0:MMMM} {0:%d}";
    /// <summary>
    /// Offered to OnGetDayInfo for cells whose month differs in parity from the current month, so
    /// adjacent months alternate colour.
    /// </summary>
    private Color alternativeMonthColor = Color.Cornsilk;

    /// <summary>
    /// The public constructor passes a null root here, and appointments are drawn with the system
    /// highlight colour when selected.
    /// </summary>
    internal MonthlyCalendar(RootCalendar root): base(root, false, true) {
      SelectedAppointmentColor = SystemColors.Highlight;
    }

    internal override int DefaultVisibleWeeks {
      get {
        return 5;
      }
    }

    internal override ScrollBar Scroll {
      get {
        return vScroll;
      }
    }

    /// <summary>
    /// Day indexes are counted from FirstDate, and week indexes are the day index divided by 7.
    /// Appointments with no visible resource, or lying wholly outside the visible weeks, are
    /// skipped before being added to sortedItems. For example, di=3 and de=9 touch week rows 0 and
    /// 1.
    /// </summary>
    internal override void addAp(Appointment ap) {
      int ri = ap.VisibleResourceIndex;
      if (ri < 0) return;

      int
        di = getDateIdx(ap.dateStart, false),
        de = getDateIdx(ap.dateStop, true),
        wi = di / 7, we = de / 7;

      if (we < 0 || VisibleWeeks <= wi) return;
      sortedItems.Add(ap);

      // Per resource, an array of VisibleWeeks dictionaries is allocated on first use; each maps
      // an appointment to its slot within that week row.
      Dictionary<Appointment, int>[] wItems = items[ri];
      if (wItems == null) items[ri] = wItems = new Dictionary<Appointment, int>[VisibleWeeks];

      for (int w = Math.Max(0, wi); w <= Math.Min(VisibleWeeks - 1, we); w++) {
        Dictionary<Appointment, int> dItems = wItems[w];
        if (dItems == null) wItems[w] = dItems = new Dictionary<Appointment, int>();

        // Slots are tried from 0 upward until no appointment already in this slot overlaps the new
        // one. The loop ends because the dictionary holds finitely many entries, so some slot is
        // always free.
        for (int di2 = 0; ; di2++) {
          bool fit = true;
          foreach (KeyValuePair<Appointment, int> fi in dItems) {
            if (fi.Value == di2) {
              int dis = getDateIdx(fi.Key.dateStart, false),
                dif = getDateIdx(fi.Key.dateStop, true);

              // Overlap is inclusive at both ends on day indexes, so two appointments that share a
              // single day cannot share a slot.
              if (dif >= di && de >= dis) {
                fit = false; break;
              }
            }
          }

          if (fit) {
            dItems[ap] = di2;
            // dayIndex is overwritten for each week row, so after the loop it holds the slot from
            // the last week processed.
            ap.dayIndex = di2;

            // For each day of this week that the appointment covers, the needed slot count is
            // raised to slot+1. For example, slot 2 makes maxIndexes at least 3 on those days.
            for (int d = Math.Max(7 * w, di); d <= Math.Min(7 * w + 6, de); d++)
              if (maxIndexes[d, ri] <= di2) maxIndexes[d, ri] = di2 + 1;
            break;
          }
        }
      }
    }

    #endregion Root - private methods

    #region Root - public properties

    /// <summary>
    /// Determines the first day on the left side of a calendar
    /// or placing Saturday and Sunday in a single column.
    /// </summary>
    [
    Category("Appearance"),
    DefaultValue(MonthlyViewModes.FirstMonday),
    Description("Determines the first day on the left side of a calendar or placing Saturday and Sunday in a single column.")
    ]
    public MonthlyViewModes ViewMode {
      get {
        return viewMode;
      }
      // Leaving FirstSunday moves FirstDate one day forward, and entering it moves FirstDate one
      // day back, so the leftmost column's weekday follows the new mode. Switching between the
      // other two modes keeps the date.
      set {
        if (viewMode == value) return;

        bool lastIsFirstSunday = isFirstSunday;
        viewMode = value;

        if (lastIsFirstSunday && !isFirstSunday) FirstDate = FirstDate.AddDays(1);
        else if (!lastIsFirstSunday && isFirstSunday) FirstDate = FirstDate.AddDays(-1);

        Invalidate();
      }
    }

    private bool isFirstSunday {
      get {
        return ViewMode == MonthlyViewModes.FirstSunday;
      }
    }

    /// <summary>
    /// Returns the first day of the week that contains date. The week starts on Sunday in
    /// FirstSunday mode and on Monday in the other modes.
    /// </summary>
    internal override DateTime GetRoundedDate(DateTime date) {
      if (isFirstSunday) return CalendarTools.GetFirstDate(date, DayOfWeek.Sunday);
      else return CalendarTools.GetFirstDate(date, DayOfWeek.Monday);
    }

    private int NCols {
      get {
        // With a resource bar, Saturday and Sunday keep separate columns even in
        // SaturdayWithSunday mode, so only the bar-less layout uses 6 columns.
        if (ViewMode == MonthlyViewModes.SaturdayWithSunday && !isResourceBar) return 6;
        else return 7;
      }
    }

    /// <summary>
    /// Allows zmiany formatu day number in headers of rectangles.
    /// </summary>
    [
    Category("Appearance"),
    DefaultValue("{0:%d}"),
    Description("Determines a format of a day number displayed in headers of day rectangles.")
    ]
    public string DayLabelFormat {
      get {
        return dayLabelFormat;
      }
      set {
        // No equality check is made here, so every assignment repaints. An invalid format string
        // fails only when string.Format runs during painting.
        dayLabelFormat = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Umożliwia zmianę formatu day & month number in headers of rectangles of the first and the last day of month.
    /// </summary>
    [
    Category("Appearance"),
    DefaultValue("{0:MMMM} {0:%d}"),
    Description("Sets a format of a number of day and month in headers of rectangles of the first and the last day of a month.")
    ]
    public string DayMonthLabelFormat {
      get {
        return dayMonthLabelFormat;
      }
      set {
        dayMonthLabelFormat = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Kolor dnia roboczego i weekendowego w miesiącu.
    /// </summary>
    [
    Category("Colors"),
    DefaultValue(typeof(Color), "Cornsilk"),
    Description("Alternatywny kolor dni roboczych w miesiącu.")
    ]
    public Color AlternativeMonthColor {
      get {
        return alternativeMonthColor;
      }
      set {
        if (alternativeMonthColor == value) return;

        alternativeMonthColor = value;
        Invalidate();
      }
    }

    #endregion Root - public properties

    #region Root - region paint

    private int resourceWidth {
      get {
        // The resource bar has a fixed width of 60 pixels and is absent when there is no resource
        // bar.
        return isResourceBar ? 60 : 0;
      }
    }

    private int workspaceWidth {
      get {
        // Width left for the day columns after the resource bar and the vertical scroll bar.
        return InternalWidth - resourceWidth - VerticalScrollBarWidth;
      }
    }

    /// <summary>
    /// Return a region rectangle in a calendar
    /// </summary>
    /// <param name="region">Calendar region</param>
    /// <returns></returns>
    public Rectangle GetRegionRectangle(Regions region) {
      // ResourcesLabel yields Rectangle.Empty when there is no resource bar, and any region not
      // listed throws.
      switch (region) {
        case Regions.DaysLabel:
          return new Rectangle(resourceWidth, 0, workspaceWidth, labelHeight);

        case Regions.DaysWorkspace:
          return new Rectangle(resourceWidth, labelHeight, workspaceWidth, InternalHeight - labelHeight);

        case Regions.ResourcesLabel:
          if (isResourceBar) return new Rectangle(0, 0, resourceWidth, InternalHeight);
          else return Rectangle.Empty;

        default:
          throw new ArgumentOutOfRangeException("region");
      }
    }

    /// <summary>
    /// Returns the left edge of a column, and the right edge when the next column index is passed.
    /// Widths come from integer division of the workspace. In SaturdayWithSunday mode with a
    /// resource bar, column 6 starts half a column before the right edge. For example, ww=600 gives
    /// column 5 at 500, column 6 at 550 and the end at 600, each shifted by resourceWidth.
    /// </summary>
    private int GetColumnX(int column) {
      int mDays;
      if (ViewMode == MonthlyViewModes.SaturdayWithSunday) mDays = 6;
      else mDays = 7;

      int ww = workspaceWidth;
      if (column < mDays) return column * ww / mDays + resourceWidth;
      else if (column == 6 && isResourceBar) return ww + resourceWidth - ww / mDays / 2;
      else return ww + resourceWidth;
    }

    /// <summary>
    /// Rows split the height below the header evenly, and row VisibleWeeks returns the bottom edge.
    /// For example, InternalHeight=520 with 5 weeks gives hh=500, so row 1 starts at 120.
    /// </summary>
    private int GetRowY(int row) {
      int hh = InternalHeight - dayLabelHeight;
      if (row < VisibleWeeks) return row * hh / VisibleWeeks + dayLabelHeight;
      else return InternalHeight;
    }

    /// <summary>
    /// Returns a display rectangle for a day in the calendar.
    /// </summary>
    public Rectangle GetDayRectangle(DateTime date) {
      // Dates outside FirstDate..LastDate give Rectangle.Empty, which callers use as a "not shown"
      // test.
      Rectangle rt = Rectangle.Empty;

      if (FirstDate <= date && date <= LastDate) {
        // Clamping the column to NCols-1 puts Saturday and Sunday both in column 5 when the layout
        // has 6 columns.
        int di = getDateIdx(date, false), wi = di / 7, dei = Math.Min(di % 7, NCols - 1);
        int x = GetColumnX(dei), y = GetRowY(wi);
        rt = new Rectangle(x, y, GetColumnX(dei + 1) - x, GetRowY(wi + 1) - y);

        // In the shared weekend column, Saturday takes the upper half of the cell and Sunday the
        // lower half, including any odd pixel.
        if (ViewMode == MonthlyViewModes.SaturdayWithSunday && !isResourceBar && di % 7 >= 5) {
          int he = rt.Height / 2;
          if (di % 7 == 5) rt.Height = he;
          else {
            rt.Y += he;
            rt.Height -= he;
          }
        }
      }

      return rt;
    }

    /// <summary>
    /// Returns a display rectangle for a resource in the calendar.
    /// </summary>
    public override Rectangle GetResourceRectangle(DateTime date, int resourceIndex) {
      // The index argument is a resource index, and it is converted to a visible index. Hidden
      // resources give Rectangle.Empty.
      if (0 > resourceIndex || resourceIndex >= ResCount)
        throw new ArgumentOutOfRangeException("resourceIndex");

      resourceIndex = Resources.GetVisibleIndex(resourceIndex);
      if (resourceIndex < 0) return Rectangle.Empty;

      Rectangle ot = GetDayRectangle(date);
      if (ot == Rectangle.Empty) return ot;

      // The day cell below its date header is split into ResVisibleCount bands. For example, a
      // 100-pixel cell with 3 resources splits 80 pixels into bands of 26, 27 and 27.
      int
        yo = resourceIndex * (ot.Height - labelHeight) / ResVisibleCount,
        dl = (resourceIndex + 1) * (ot.Height - labelHeight) / ResVisibleCount;

      ot.Y += yo + labelHeight;
      ot.Height = dl - yo;
      return ot;
    }

    /// <summary>
    /// Returns a list of display rectangles for the specified appointment.
    /// </summary>
    public override IEnumerable<Rectangle> GetAppointmentRectangles(Appointment ap, bool onlyTextRegion) {
      // The last day index is clamped to 7*VisibleWeeks, and the first to 0. An appointment
      // entirely before FirstDate therefore yields nothing.
      int
        di = getDateIdx(ap.dateStart, false),
        de = getDateIdx(ap.dateStop, true),
        dis = Math.Max(di, 0),
        dif = Math.Min(de, 7 * VisibleWeeks);

      if (dis > dif) yield break;

      int riv = ap.VisibleResourceIndex;
      if (riv < 0) yield break;

      int
        wis = dis / 7,
        wif = dif / 7;

      // Multi-day appointments, like all-day ones, get the text-region adjustments further down.
      bool mli = ap.Start.Date != ap.End.Date;

      for (int wi = wis; wi <= wif; wi++) {
        Dictionary<Appointment, int> dis2 = GetItems(wi, riv);
        int ofs;
        // Week rows where addAp found no slot for this appointment are skipped.
        if (!dis2.TryGetValue(ap, out ofs)) continue;

        // In the first and last rows the span uses the appointment's own dates unless it was
        // clipped; in the other rows it covers the whole week.
        DateTime
          dts = (wi == wis && di == dis) ? ap.dateStart.Date : FirstDate.AddDays(wi * 7),
          dte = (wi == wif && de == dif) ? FirstDate.AddDays(dif) : FirstDate.AddDays((wi + 1) * 7 - 1);

        // In SaturdayWithSunday mode, Sunday sits under Saturday. A span ending on Sunday is drawn
        // up to Saturday, and the Sunday cell gets its own rectangle after the main one.
        bool mx6 = ViewMode == MonthlyViewModes.SaturdayWithSunday && dte.DayOfWeek == DayOfWeek.Sunday;
        if (mx6) dte = dte.AddDays(-1);
        
        Rectangle start = GetResourceRectangle(dts, ap.ResourceIndex),
          end = GetResourceRectangle(dte, ap.ResourceIndex);

        // The rectangle is stretched from the first day's band to the last day's band, and
        // recalcAppRt then places it using the slot index.
        start.Width = end.Right - start.Left;
        start = recalcAppRt(start, ofs);
        if (!start.IsEmpty) {
          // For all-day or multi-day text, the top is moved down one pixel. When the span
          // continues past this row, the left edge or the width is nudged by one pixel.
          if (onlyTextRegion && (ap.AllDayEvent || mli)) {
            start.Y++; start.Height--;
            if (de >= 7*VisibleWeeks || wi != wif) {
              if (di >= 0 && wi == wis) start.X++;
              else start.Width++;
            }
          }

          yield return start;
        }

        if (mx6) {
          start = GetResourceRectangle(dte.AddDays(1), ap.ResourceIndex);
          start = recalcAppRt(start, ofs);
          if (!start.IsEmpty) yield return start;
        }
      }
    }

    /// <summary>
    /// Zwraca obszar w jakim znajduję się punkt.
    /// </summary>
    public override Regions HitTest(Point pt) {
      // Any point outside both label regions counts as the workspace, including points outside the
      // control.
      if (GetRegionRectangle(Regions.DaysLabel).Contains(pt)) return Regions.DaysLabel;
      else if (GetRegionRectangle(Regions.ResourcesLabel).Contains(pt)) return Regions.ResourcesLabel;
      else return Regions.DaysWorkspace;
    }

    /// <summary>
    /// Zwraca datę znajdującą się w danym miejscu.
    /// </summary>
    public override DateTime HitDateTimeTest(Point pt) {
      // Scans every visible day from last to first and returns DateTime.MinValue when no cell
      // contains the point.
      for (DateTime d = LastDate; d >= FirstDate; d = d.AddDays(-1)) {
        if (GetDayRectangle(d).Contains(pt)) return d;
      }

      return DateTime.MinValue;
    }

    /// <summary>
    /// Returns a index of a resource under the mouse cursor or -1 if not found.
    /// </summary>
    public override int HitResourceTest(Point pt) {
      // Returns the first visible resource whose band in any week row ends below pt.Y, using the
      // band of each week's first day. The X coordinate is not checked.
      for (int wi = 0; wi < VisibleWeeks; wi++) {
        for (int rvi = 0; rvi < ResVisibleCount; rvi++) {
          int ri = Resources.Visible[rvi].Index;
          Rectangle rt = GetResourceRectangle(FirstDate.AddDays(7 * wi), ri);
          if (pt.Y < rt.Bottom) return ri;
        }
      }

      return -1;
    }

    /// <summary>
    /// For every week row, each visible resource band is drawn in the left bar, and the selected
    /// resource is filled in rows that intersect the selected date range. Lighter lines divide
    /// resources, and full lines divide weeks.
    /// </summary>
    private void paintResourcesLabel(Graphics g) {
      if (!isResourceBar) return;

      Rectangle rtLabel = GetRegionRectangle(Regions.ResourcesLabel);
      if (rtLabel.Width <= 0) return;
      if (paintBack) CalendarTools.FillRectangle(g, rtLabel, ResourcesLabelColor, ResourcesLabelColorSecond, false);

      using (Pen
        p2 = new Pen(ControlPaint.LightLight(LineColor)),
        p = new Pen(LineColor))
      using (Brush Brh = new SolidBrush(ForeColor))
      using (Brush bhf = new SolidBrush(SelectedAppointmentTextColor)) {
        for (int wi = 0; wi < VisibleWeeks; wi++) {
          DateTime wstart = FirstDate.AddDays(7 * wi), wend = wstart.AddDays(7);

          bool wFind = BaseCalendar.intersected(wstart, wend, SelectedDateBegin, SelectedDateEnd);
          for (int rvi = 0; rvi < ResVisibleCount; rvi++) {
            Resource r = Resources.Visible[rvi];
            Rectangle rect = GetResourceRectangle(FirstDate.AddDays(7 * wi), r.Index);
            rect.X = rtLabel.X;
            rect.Width = rtLabel.Width;

            if (rvi > 0) g.DrawLine(p2, 0, rect.Y - 1, InternalWidth, rect.Y - 1);
            if (wFind && SelectedResource == r.Index && paintBack) {
              using (Brush b = new SolidBrush(SelectedColor))
                g.FillRectangle(b, rect);
            }

            rect.Inflate(-1, -1);
            PaintImageText(g, rect, r.GetImages(), ResourceImageAlign,
              r.Text, TextResourceAlign, null, Brh, false);
          }

          if (wi > 0) {
            Rectangle rect2 = GetDayRectangle(wstart);
            g.DrawLine(p, 0, rect2.Y - 1, resourceWidth, rect2.Y - 1);
          }
        }

        g.DrawLine(p, resourceWidth, 0, resourceWidth, InternalHeight);
      }
    }

    /// <summary>
    /// Weekday headers come from the first NCols days after FirstDate. In the shared weekend column
    /// the two short day names are joined; with a resource bar each weekend column shows its own
    /// short name.
    /// </summary>
    private void paintDaysLabel(Graphics g) {
      using (Pen p = new Pen(LineColor))
      using (StringFormat sf = new StringFormat(StringFormatFlags.DisplayFormatControl | StringFormatFlags.NoWrap))
      using (Brush brush = new SolidBrush(ForeColor)) {
        CalendarTools.SetAlignment(sf, TextDayAlign);
        sf.Trimming = StringTrimming.EllipsisWord;
        Rectangle drect = GetRegionRectangle(Regions.DaysLabel);
        if (paintBack) CalendarTools.FillRectangle(g, drect, DaysLabelColor, DaysLabelColorSecond, true);

        for (int dei = 0; dei < NCols; dei++) {
          DateTime dt = FirstDate.AddDays(dei);
          Rectangle rect = GetDayRectangle(dt);
          // Each column except the first gets a divider down through the whole workspace, drawn
          // just left of the column.
          if (dei > 0) g.DrawLine(p, rect.X - 1, drect.Bottom, rect.X - 1, InternalHeight);

          rect.Y = drect.Y;
          rect.Height = drect.Height;
          CalendarTools.DrawBorder3D(g, rect);
          rect.Inflate(-2, -2);

          if (rect.Width > 0) {
            string str;
            if (dei >= 5 && ViewMode == MonthlyViewModes.SaturdayWithSunday) {
              if (isResourceBar) str = string.Format(CultureInfo.CurrentCulture, "{0:ddd}", dt);
              else str = string.Format(CultureInfo.CurrentCulture, "{0:ddd}/{1:ddd}", dt, dt.AddDays(1));
            } else str = string.Format(CultureInfo.CurrentCulture, "{0:dddd}", dt);

            g.DrawString(str, Font, brush, rect, sf);
          }
        }
      }
    }

    /// <summary>
    /// All 7 days of each week are painted even when Saturday and Sunday share a column, because
    /// GetDayRectangle gives each of them half a cell. For each day it draws the fill, header
    /// strip, selection and today marker, date label and per-resource background.
    /// </summary>
    private void paintDaysWorkspace(Graphics g) {
      DateTime today = DateTime.Today;
      Rectangle wsrect = GetRegionRectangle(Regions.DaysWorkspace);
      if (wsrect.Width <= 0 || wsrect.Height <= 0) return;
      if (paintBack) CalendarTools.FillRectangle(g, wsrect, WorkHourColor, WorkHourColorSecond, true);

      using (StringFormat sf = new StringFormat(StringFormatFlags.DisplayFormatControl | StringFormatFlags.NoWrap))
      using (Brush brush = new SolidBrush(ForeColor))
      using (Brush bhf = new SolidBrush(SelectedAppointmentTextColor))
      using (Pen p = new Pen(LineColor, 1)) {
        CalendarTools.SetAlignment(sf, ContentAlignment.MiddleRight);

        for (int wi = 0; wi < VisibleWeeks; wi++) {
          DateTime ws = FirstDate.AddDays(7 * wi);

          for (int di = 0; di < 7; di++) {
            DateTime dt = ws.AddDays(di);
            Rectangle rect = GetDayRectangle(dt);

            // For example, today in March (3) and a cell in April (4) sum to 7, which is odd, so
            // the April cell uses AlternativeMonthColor.
            bool dim = (today.Month + dt.Month) % 2 != 0;

            GetDayInfoEventArgs ea = new GetDayInfoEventArgs(this, dt, dim ? AlternativeMonthColor : Color.Empty);
            // Event handlers may replace the work and free colours and may supply per-resource
            // info for this day.
            OnGetDayInfo(ea);

            Color c = Color.Empty;
            // A cell fill is painted only for a free day, an individual work colour or an
            // alternating month. Otherwise the workspace background from the start of the method
            // shows through.
            if (ea.IndividualWorkColor || ea.FreeDay || dim)
              c = ea.FreeDay ? ea.FreeHourColor : ea.WorkHourColor;
            if (c != Color.Empty && paintBack)
              using (Brush b = new SolidBrush(c))
                g.FillRectangle(b, rect);

            rect.Height = labelHeight;
            g.DrawLine(p, rect.Left, rect.Top - 1, rect.Right, rect.Top - 1);

            // The header is narrowed by one pixel so its right border stays visible.
            int rightX = rect.Width - 1;
            rect.Width = rightX;
            rect.Inflate(-1, -1);

            bool sel = SelectedDateBegin <= dt && dt < SelectedDateEnd,
              tm = TodayMarkerVisible && dt == today;

            // Selection tests the half-open range [SelectedDateBegin, SelectedDateEnd). The today
            // marker adds a line near the bottom of the header.
            if ((sel || tm) && rect.Width > 0) {
              if (paintBack) CalendarTools.FillRectangle(g, rect,
                  sel ? SelectedColor : Color.FromArgb(0, 0, 0, 0), tm ? ControlPaint.LightLight(TodayMarkerColor) : SelectedColor, true);

              if (tm) using (Pen pen = new Pen(TodayMarkerColor))
                  g.DrawLine(pen, rect.Left, rect.Bottom - 2, rect.Right, rect.Bottom - 2);
            }

            string fmt;
            // The month-and-day format is used on the first of each month and on the first cell of
            // the grid, so the month is always named at least once.
            if (dt.Day == 1 || wi == 0 && di == 0) fmt = DayMonthLabelFormat;
            else fmt = DayLabelFormat;
            rect.Inflate(-1, -1);
            g.DrawString(string.Format(CultureInfo.CurrentCulture, fmt, dt), Font, sel ? bhf : brush, rect, sf);

            // Resources are walked from last to first, and the count check skips indexes beyond
            // Resources.Visible.
            for (int rvi = ResVisibleCount; --rvi >= 0; )
              if (rvi < Resources.Visible.Count) {
                Resource r = Resources.Visible[rvi];
                ResourceInfo ri = ea.resourcesInfo == null || r.Index >= ea.resourcesInfo.Length ? null : ea.resourcesInfo[r.Index];
                Color c2 = Color.Empty;
                // A resource's own BackColor takes priority, then the free-day colour, then the
                // work colour when resource info exists or the month alternates.
                if (Resources.Count > 0 && r.BackColor != Color.Empty) c2 = r.BackColor;
                else if (ea.FreeDay) c2 = ri == null ? ea.FreeHourColor : ri.FreeHourColor;
                else if (ri != null || dim) c2 = ri == null ? ea.WorkHourColor : ri.WorkHourColor;

                if (c2 != Color.Empty) {
                  Rectangle rr = GetResourceRectangle(dt, r.Index);
                  using (Brush b = new SolidBrush(c2))
                    g.FillRectangle(b, rr);
                }
              }
          }
        }
      }
    }

    #endregion Root - region paint

    #region Root - protected methods

    /// <summary>
    /// Paints a calendar
    /// </summary>
    /// <param name="e">An argumenty</param>
    protected override void OnPaint(PaintEventArgs e) {
      // noFittedAps is cleared on every paint before appointments are laid out again.
      noFittedAps.Clear();
      Graphics g = e.Graphics;
      // Smoothing is set before any drawing so every layer below uses it.
      g.SmoothingMode = SmoothingMode.HighQuality;
      paintDaysWorkspace(g);
      paintResourcesLabel(g);
      paintDaysLabel(g);

      paintAppointments(g);
      baseOnPaint(e);
    }

    #region Root - Print methods

    /// <summary>
    /// The current FirstDate is stored so afterPrint can restore it. Pages after the first resume
    /// from the date kept by SetDataV on the previous page, and each page covers 7*VisibleWeeks
    /// days. A next page is announced only while its start is before MaxDate, and every page prints
    /// all resources with no horizontal paging.
    /// </summary>
    internal override void beforePrint() {
      // przydzielenie stron do wydruku
      printInfo.Data["FirstDate"] = FirstDate;

      if (printInfo.VerticalPageNumber > 0)
        FirstDate = (DateTime)printInfo.GetDataV();

      printInfo.printedBeginDateTime = FirstDate;
      printInfo.printedEndDateTime = FirstDate.AddDays(7 * VisibleWeeks);
      printInfo.hasPageAtBottom = printInfo.printedEndDateTime < MaxDate;
      if (printInfo.hasPageAtBottom) printInfo.SetDataV(printInfo.printedEndDateTime);

      printInfo.printedFirstResource = 0;
      printInfo.printedLastResource = ResCount - 1;
      printInfo.hasPageAtRight = false;
    }

    internal override void afterPrint() {
      // Depends on the value beforePrint stored under "FirstDate", so the two must be called as a
      // pair.
      FirstDate = (DateTime)printInfo.Data["FirstDate"];
    }

    #endregion Root - Print methods

    #region Root - key methods

    /// <summary>
    /// Returns true for every handled key, even when the cursor does not move. Up and Down step by
    /// week rows, or by resources when there is a resource bar, and Home and End go to Monday and
    /// the following Sunday of the selected week in every view mode.
    /// </summary>
    internal override bool processKey(KeyEventArgs e) {
      switch (e.KeyData) {
        case Keys.Down:
        case Keys.Down | Keys.Shift: {
            int ri;
            TimeSpan ts;
            // The date moves only when addColumnIndex returns true, that is, outside the resource
            // bar or when resource navigation wraps around.
            if (addColumnIndex(1, out ri, out ts)) moveCursor(e.Shift, ts, CalendarTools.OneDay, ri);
            return true;
          }

        case Keys.Up:
        case Keys.Up | Keys.Shift: {
            int ri;
            TimeSpan ts;
            if (addColumnIndex(-1, out ri, out ts)) moveCursor(e.Shift, -ts, CalendarTools.OneDay, ri);
            return true;
          }

        case Keys.Right:
        case Keys.Right | Keys.Shift:
          moveCursor(e.Shift, CalendarTools.OneDay, CalendarTools.OneDay, SelectedResource);
          return true;

        case Keys.Left:
        case Keys.Left | Keys.Shift:
          moveCursor(e.Shift, -CalendarTools.OneDay, CalendarTools.OneDay, SelectedResource);
          return true;

        case Keys.PageDown:
        case Keys.PageDown | Keys.Shift:
          moveCursor(e.Shift, new System.TimeSpan(7 * VisibleWeeks, 0, 0, 0), CalendarTools.OneDay, SelectedResource);
          return true;

        case Keys.PageUp:
        case Keys.PageUp | Keys.Shift:
          moveCursor(e.Shift, -new System.TimeSpan(7 * VisibleWeeks, 0, 0, 0), CalendarTools.OneDay, SelectedResource);
          return true;

        case Keys.Home:
        case Keys.Home | Keys.Shift:
        case Keys.Home | Keys.Control:
        case Keys.Home | Keys.Shift | Keys.Control:
          moveCursor(e.Shift, CalendarTools.GetFirstDate(SelectedDateBegin, DayOfWeek.Monday), CalendarTools.OneDay, SelectedResource);
          return true;

        case Keys.End:
        case Keys.End | Keys.Shift:
        case Keys.End | Keys.Control:
        case Keys.End | Keys.Shift | Keys.Control:
          moveCursor(e.Shift, CalendarTools.GetFirstDate(SelectedDateBegin, DayOfWeek.Monday).AddDays(6), CalendarTools.OneDay, SelectedResource);
          return true;

        default:
          return false;
      }
    }

    /// <summary>
    /// Without a resource bar, the date step is one week. In the shared weekend column the step is
    /// adjusted: Down from Saturday steps 1 day to Sunday below it, and Down from Sunday steps 6
    /// days to next Saturday. Up mirrors this, so Saturday goes back 6 days to the Sunday of the
    /// previous row.
    /// </summary>
    private bool addColumnIndex(int delta, out int resourceIndex, out TimeSpan ts) {
      resourceIndex = SelectedResource;
      ts = new TimeSpan(7, 0, 0, 0);

      if (!isResourceBar) {
        if (ViewMode == MonthlyViewModes.SaturdayWithSunday) {
          switch (SelectedDateBegin.DayOfWeek) {
            case DayOfWeek.Saturday:
              if (delta > 0) ts = new TimeSpan(1, 0, 0, 0);
              else ts = new TimeSpan(6, 0, 0, 0);
              break;

            case DayOfWeek.Sunday:
              if (delta > 0) ts = new TimeSpan(6, 0, 0, 0);
              else ts = new TimeSpan(1, 0, 0, 0);
              break;
          }
        }

        return true;
      } else {
        // With a resource bar, the visible index moves by delta. Wrapping past either end selects
        // the first or last visible resource and returns true so the caller moves the date one
        // week. Moving within range sets SelectedResource directly and returns false.
        resourceIndex = Resources.GetVisibleIndex(resourceIndex);
        resourceIndex += delta;

        if (resourceIndex >= Resources.Visible.Count) {
          resourceIndex = Resources.Visible[0].Index;
          return true;
        } else if (resourceIndex < 0) {
          resourceIndex = Resources.Visible[Resources.Visible.Count - 1].Index;
          return true;
        } else {
          resourceIndex = Resources.Visible[resourceIndex].Index;
          SelectedResource = resourceIndex;
          return false;
        }
      }
    }

    #endregion Root - key methods

    #endregion Root - protected methods
  }

  /// <summary>
  /// Provides data for the PaintLabel events of the MonthlyCalendar class.
  /// </summary>
  public class PaintLabelEventArgs : System.EventArgs {
    #region Root - constructor

    /// <summary>
    /// Initializes a new instance of the PaintEventArgs class.
    /// </summary>
    /// <param name="g">The graphics context in which to paint. </param>
    public PaintLabelEventArgs(Graphics g) {
      this.g = g;
    }

    #endregion Root - constructor

    #region Root - private fields

    private readonly Graphics g;
    /// <summary>
    /// Set by a handler to indicate that the handler paints the label itself.
    /// </summary>
    private bool userPaint;
    #endregion Root - private fields

    #region Root - internal fields

    /// <summary>
    /// Stays DateTime.MinValue until code that raises the event sets it, and it is exposed
    /// read-only through Date.
    /// </summary>
    internal DateTime date = DateTime.MinValue;

    #endregion Root - internal fields

    #region Root - public properties

    /// <summary>
    /// Gets the graphics context to paint to.
    /// </summary>
    public Graphics Graphics {
      get {
        return g;
      }
    }

    /// <summary>
    /// Gets a date.
    /// </summary>
    public DateTime Date {
      get {
        return date;
      }
    }

    /// <summary>
    /// Allows to do all paint operations on label by the user.
    /// </summary>
    public bool UserPaint {
      get {
        return userPaint;
      }
      set {
        userPaint = value;
      }
    }

    #endregion Root - public properties
  }
}
