/*
 * Holds a recurrence pattern and converts durations between TimeSpan values and text that uses
 * localized week, day, hour and minute units. Setting the pattern calls InvokePatternChanged with
 * null arguments, while OnPatternChanged raises PatternChanged and then calls the same hook.
 * Parsing text tries each unit in turn, then a TimeSpan format, then a bare number taken as hours,
 * and shows an error box if none of these works.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using PrivoTra.Core;
using PrivoTra.Properties;
using System.ComponentModel;

namespace PrivoTra.Calendars {

    /// <summary>Override to display a custom appointment recurrence pattern.</summary>
    public class PatternControl : UserControl {
        RecurrencePattern recurrencePattern;
        /// <summary>Occurs after the <see cref="PatternControl.RecurrencePattern"/> property is changed.</summary>
        public event EventHandler PatternChanged;
        /// <summary>Calls the <see cref="PatternControl.PatternChanged"/> event, and the <see cref="PatternControl.InvokePatternChanged"/> method.</summary>
		protected virtual void OnPatternChanged(EventArgs args) {
            if(PatternChanged!=null)
                PatternChanged(this,args);
            InvokePatternChanged(args);
        }
        internal virtual void InvokePatternChanged(EventArgs args) {
        }
        /// <summary>Returns the appointment pattern to display.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false)]
		public RecurrencePattern RecurrencePattern {
            get { return recurrencePattern; }
            set {
                recurrencePattern=value;
                // Only the internal hook runs here, so PatternChanged subscribers are not notified
                // by this setter.
                InvokePatternChanged(null);
            }
        }
        internal void ShowError() {
            MessageBox.Show(this,Resources.StrRecurrenceControlError,Resources.StrRecurrenceControlErrorCaption,MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1,CalendarTools.CalcMsgOptions(this));
        }

        internal static string TimeToString(TimeSpan ts) {
            string s;
            // Units are tried largest first. For example, 14 days gives "2 weeks", 10 days gives
            // "1.43 weeks", and 3 days gives "3 days" because 3/7 is below one. A zero span falls
            // through to the unformatted minutes.
            if(!toString(ts.TotalDays/7,Resources.StrWeek,Resources.StrWeeks, out s))
                if(!toString(ts.TotalDays,Resources.StrDay,Resources.StrDays, out s))
                    if(!toString(ts.TotalHours,Resources.StrHour,Resources.StrHours, out s))
                        if(!toString(ts.TotalMinutes,Resources.StrMin,Resources.StrMins, out s))
                            s=string.Format(CultureInfo.CurrentCulture,"{0} {1}",ts.TotalMinutes,Resources.StrMins);
            return s;
        }

        static bool toString(double v, string s1, string s2, out string s) {
            s="";
            // A zero value or a fraction below one rejects the unit. Values above one are accepted
            // even when fractional, for example 1.5 gives "1.5" with the plural word.
            if(v==0) return false;
            if(v==1) s="1 "+s1;
            else if(Math.Floor(v)==v || v>1)
                s=string.Format(CultureInfo.CurrentCulture,"{0:0.##} {1}",v,s2);
            else return false;
            return true;
        }

        internal TimeSpan StringToTime(string s) {
            double v;
            // Unit words are matched case-insensitively anywhere in the text, and the singular
            // form is tried before the plural.
            if(toTime(s,Resources.StrWeek,Resources.StrWeeks, out v))
                return TimeSpan.FromDays(7*v);
            if(toTime(s,Resources.StrDay,Resources.StrDays, out v))
                return TimeSpan.FromDays(v);
            if(toTime(s,Resources.StrHour,Resources.StrHours, out v))
                return TimeSpan.FromHours(v);
            if(toTime(s,Resources.StrMin,Resources.StrMins, out v))
                return TimeSpan.FromMinutes(v);
            s=s.Trim();
            TimeSpan ts;
            if(CalendarTools.TryParse(s,out ts))
                return ts;
            if(double.TryParse(s.Trim(),out v))
                return TimeSpan.FromHours(v);
            ShowError();
            // TimeSpan.MinValue marks a failed parse to the caller after the error box is shown.
            return TimeSpan.MinValue;
        }

        static bool toTime(string s, string s1, string s2, out double v) {
            v=0;
            int n=s.IndexOf(s1,StringComparison.CurrentCultureIgnoreCase);
            if(n<0) {
                n=s.IndexOf(s2,StringComparison.CurrentCultureIgnoreCase);
                if(n<0)
                    return false;
            }
            // Only the text before the unit word is parsed, so "2 hours" yields 2.
            s=s.Substring(0,n).Trim();
            return double.TryParse(s,out v);
        }
    }
}
