/*
 * A modal dialog that edits one Appointment. The constructor fills the resource list from the
 * calendar, and setting Appointment copies the appointment's values into the controls. OK checks
 * the dates and writes every value back. The colours are kept in fields, not read from the
 * buttons, because an empty colour is shown as the control colour but must be saved as empty.
 * Appointment must be set before OK is pressed, since ButtonOK_Click writes through the ap field.
 */
namespace PrivoTra.CalendarDemo {
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using PrivoTra.Calendars;

	/// <summary>
	/// Edits the values the demo saves: text, tooltip, start, end, all day, resource, colours and
	/// progress. The appointment is changed only by OK; Cancel leaves it as it was.
	/// </summary>
	public class AppointmentForm : Form {
		/// <summary>
		/// Holds the appointment given to the Appointment setter; ButtonOK_Click writes into it.
		/// </summary>
		Appointment ap;
		/// <summary>
		/// Working copies of the appointment's colours, which may be Color.Empty; they are written
		/// to the appointment only by OK.
		/// </summary>
		Color backColor, busyColor;

		protected TextBox TextEdit;
		protected TextBox ToolTipEdit;
		protected DateTimePicker StartEdit;
		protected DateTimePicker EndEdit;
		protected CheckBox AllDayCheck;
		protected ComboBox ResourceCombo;
		protected Button BackColorButton;
		protected Button BusyColorButton;
		protected NumericUpDown ProgressEdit;
		protected Button ButtonOK;
		protected Button ButtonCancel;

		public AppointmentForm(BaseCalendar calendar) {
			InitializeComponent();
			foreach (Resource res in calendar.Resources) {
				ResourceCombo.Items.Add(res.Text);
			}
			// With no resources the list stays empty and disabled, so SelectedIndex is -1 and OK
			// keeps the appointment's own resource index.
			ResourceCombo.Enabled = ResourceCombo.Items.Count > 0;
		}

		/// <summary>
		/// The appointment to edit; its values fill the dialog.
		/// </summary>
		public Appointment Appointment {
			get { return ap; }
			set {
				if (value == null) throw new ArgumentNullException("value");
				ap = value;
				TextEdit.Text = ap.Text;
				ToolTipEdit.Text = ap.ToolTip;
				AllDayCheck.Checked = ap.AllDayEvent;
				StartEdit.Value = ap.Start;
				EndEdit.Value = ap.End;
				// An index outside the list sets no selection here, and OK then leaves the stored
				// index unchanged.
				if (ap.ResourceIndex >= 0 && ap.ResourceIndex < ResourceCombo.Items.Count) ResourceCombo.SelectedIndex = ap.ResourceIndex;
				backColor = ap.BackColor;
				busyColor = ap.BusyColor;
				showColors();
				// NumericUpDown throws for a value outside its range, which is 0 to 100 by
				// default. The value is clamped first, so 150 shows as 100 and -5 as 0.
				ProgressEdit.Value = Math.Max(0, Math.Min(100, ap.Progress));
			}
		}

		void showColors() {
			BackColorButton.BackColor = backColor.IsEmpty ? SystemColors.Control : backColor;
			BusyColorButton.BackColor = busyColor.IsEmpty ? SystemColors.Control : busyColor;
		}

		void AllDayCheck_CheckedChanged(object sender, EventArgs e) {
			DateTimeFormatInfo f = CultureInfo.CurrentCulture.DateTimeFormat;
			StartEdit.CustomFormat = EndEdit.CustomFormat = AllDayCheck.Checked ? f.ShortDatePattern : f.ShortDatePattern + " " + f.ShortTimePattern;
		}

		/// <summary>
		/// One handler serves both colour buttons, and the sender picks which colour is edited.
		/// Cancelling the colour dialog returns before anything changes.
		/// </summary>
		void ColorButton_Click(object sender, EventArgs e) {
			using (ColorDialog dialog = new ColorDialog()) {
				dialog.Color = sender == BackColorButton ? backColor : busyColor;
				if (dialog.ShowDialog(this) != DialogResult.OK) return;
				if (sender == BackColorButton) backColor = dialog.Color;
				else busyColor = dialog.Color;
			}
			showColors();
		}

		void ButtonOK_Click(object sender, EventArgs e) {
			// All-day appointments end on their last day, so the two dates may be equal.
			DateTime start = AllDayCheck.Checked ? StartEdit.Value.Date : StartEdit.Value;
			DateTime end = AllDayCheck.Checked ? EndEdit.Value.Date : EndEdit.Value;
			// With All day checked the times are dropped before the check. A start at 9:00 and an
			// end at 8:00 on the same date therefore pass as a one-day appointment, while the same
			// times without All day are refused and the dialog stays open.
			if (end < start) {
				MessageBox.Show(this, "The end comes before the start.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// Nothing is written until the dates pass the check, so a refused OK leaves the
			// appointment untouched.
			ap.Text = TextEdit.Text;
			ap.ToolTip = ToolTipEdit.Text;
			ap.Move(start, end, AllDayCheck.Checked);
			if (ResourceCombo.SelectedIndex >= 0) ap.ResourceIndex = ResourceCombo.SelectedIndex;
			ap.BackColor = backColor;
			ap.BusyColor = busyColor;
			ap.Progress = (int)ProgressEdit.Value;
			// ButtonOK has no DialogResult of its own, so the dialog closes only here, after the
			// check above.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Builds a caption in the left column, 3 pixels below the control on row y so that the
		/// text lines up with it.
		/// </summary>
		static Label label(string text, int y) {
			Label l = new Label();
			l.Text = text;
			l.Location = new Point(12, y + 3);
			l.Size = new Size(80, 15);
			return l;
		}

		/// <summary>
		/// The final call sets the picker format for the unchecked box, because CheckedChanged
		/// fires only when the check changes.
		/// </summary>
		private void InitializeComponent() {
			this.TextEdit = new TextBox();
			this.ToolTipEdit = new TextBox();
			this.StartEdit = new DateTimePicker();
			this.EndEdit = new DateTimePicker();
			this.AllDayCheck = new CheckBox();
			this.ResourceCombo = new ComboBox();
			this.BackColorButton = new Button();
			this.BusyColorButton = new Button();
			this.ProgressEdit = new NumericUpDown();
			this.ButtonOK = new Button();
			this.ButtonCancel = new Button();
			this.SuspendLayout();
			this.TextEdit.SetBounds(96, 12, 280, 21);
			this.ToolTipEdit.SetBounds(96, 39, 280, 21);
			this.StartEdit.SetBounds(96, 66, 170, 21);
			this.StartEdit.Format = DateTimePickerFormat.Custom;
			this.EndEdit.SetBounds(96, 93, 170, 21);
			this.EndEdit.Format = DateTimePickerFormat.Custom;
			this.AllDayCheck.SetBounds(276, 66, 100, 21);
			this.AllDayCheck.Text = "All day";
			this.AllDayCheck.CheckedChanged += new EventHandler(this.AllDayCheck_CheckedChanged);
			this.ResourceCombo.SetBounds(96, 120, 170, 21);
			this.ResourceCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			this.BackColorButton.SetBounds(96, 147, 75, 23);
			this.BackColorButton.Text = "Back";
			this.BackColorButton.Click += new EventHandler(this.ColorButton_Click);
			this.BusyColorButton.SetBounds(177, 147, 75, 23);
			this.BusyColorButton.Text = "Busy";
			this.BusyColorButton.Click += new EventHandler(this.ColorButton_Click);
			this.ProgressEdit.SetBounds(96, 176, 60, 21);
			this.ButtonOK.SetBounds(220, 212, 75, 23);
			this.ButtonOK.Text = "OK";
			this.ButtonOK.Click += new EventHandler(this.ButtonOK_Click);
			this.ButtonCancel.SetBounds(301, 212, 75, 23);
			this.ButtonCancel.Text = "Cancel";
			this.ButtonCancel.DialogResult = DialogResult.Cancel;
			this.ButtonCancel.CausesValidation = false;
			this.AcceptButton = this.ButtonOK;
			this.CancelButton = this.ButtonCancel;
			this.ClientSize = new Size(388, 247);
			this.Controls.AddRange(new Control[] {
				label("Text:", 12), this.TextEdit, label("Tooltip:", 39), this.ToolTipEdit,
				label("Start:", 66), this.StartEdit, this.AllDayCheck, label("End:", 93), this.EndEdit,
				label("Resource:", 120), this.ResourceCombo, label("Colours:", 147), this.BackColorButton, this.BusyColorButton,
				label("Progress:", 176), this.ProgressEdit, this.ButtonOK, this.ButtonCancel});
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Appointment";
			this.ResumeLayout(false);
			AllDayCheck_CheckedChanged(this, EventArgs.Empty);
		}
	}
}
