/*
 * A fixed modal dialog collects a sequence item's display time, its incoming transition and how
 * long that transition takes. The caller presets the three properties, shows the dialog and reads
 * them back on OK. Each property reads or writes its control directly, so the controls are the
 * only store. Times cross the boundary as TimeSpan and are held as decimal seconds with one
 * decimal place.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Welvanix.DisplayLink.CentralCore;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    /// <summary>
    /// How long a new sequence item shows and how it comes in: its duration, incoming transition
    /// and the transition's duration.
    /// </summary>
    public class Form_SeqItemOptions : Form
    {
        /// <summary>
        /// Display time in seconds, from 0 to 3600 in half-second steps, with a default of 5.
        /// NumericUpDown throws on out-of-range values, so the Duration setter throws for a
        /// negative time or one above an hour.
        /// </summary>
        private readonly NumericUpDown numericDuration = new NumericUpDown { Maximum = 3600, DecimalPlaces = 1, Increment = 0.5m, Value = 5, Location = new Point(165, 10), Width = 80 };
        private readonly ComboBox comboTransition = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(165, 38), Width = 80 };
        /// <summary>
        /// Transition time in seconds, from 0 to 60 with a default of 1. The same out-of-range rule
        /// applies to the TransitionDuration setter.
        /// </summary>
        private readonly NumericUpDown numericTransitionDuration = new NumericUpDown { Maximum = 60, DecimalPlaces = 1, Increment = 0.5m, Value = 1, Location = new Point(165, 66), Width = 80 };

        public Form_SeqItemOptions()
        {
            Text = "Sequence Item Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(265, 130);
            // The values are added as boxed enum values, so SelectedItem compares by value and the
            // getter's cast back to Transition succeeds.
            foreach (object value in Enum.GetValues(typeof(Transition)))
                comboTransition.Items.Add(value);
            comboTransition.SelectedItem = Transition.None;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(89, 98) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(170, 98) };
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Duration (seconds):", Location = new Point(10, 13), Width = 152 }, numericDuration,
                new Label { Text = "Incoming transition:", Location = new Point(10, 41), Width = 152 }, comboTransition,
                new Label { Text = "Transition time (seconds):", Location = new Point(10, 69), Width = 152 }, numericTransitionDuration,
                ok, cancel
            });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public TimeSpan Duration
        {
            // Seconds are turned into milliseconds before the conversion, e.g. 2.5 gives 2500 ms.
            // Decimal arithmetic keeps the tenths exact.
            get { return TimeSpan.FromMilliseconds((double)(numericDuration.Value * 1000)); }
            set { numericDuration.Value = (decimal)value.TotalSeconds; }
        }

        public Transition Transition
        {
            // The constructor presets None, so there is always a selection to unbox; a null
            // SelectedItem would make this cast throw.
            get { return (Transition)comboTransition.SelectedItem; }
            set { comboTransition.SelectedItem = value; }
        }

        public TimeSpan TransitionDuration
        {
            get { return TimeSpan.FromMilliseconds((double)(numericTransitionDuration.Value * 1000)); }
            set { numericTransitionDuration.Value = (decimal)value.TotalSeconds; }
        }
    }
}
