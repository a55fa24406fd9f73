/*
 * Modal dialog that edits an appointment's recurrence pattern. Setting Appointment keeps the
 * master and makes a recurring clone, which RecurrenceControl edits. OK copies the clone's pattern
 * back to the master, and Cancel leaves the master untouched. OK and Remove Recurrence both ask
 * before discarding existing exceptions. Appointment must be set before the buttons are used,
 * because their handlers read ap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PrivoTra.Calendars
{
	public class RecurrenceForm : Form
	{
		/// <summary>
		/// ap is the master being edited; cloneAp is the working copy whose pattern the control
		/// changes.
		/// </summary>
		Appointment ap, cloneAp;
		bool showCloseButton;

		protected RecurrenceControl RecurrenceControl;
		protected System.Windows.Forms.Button ButtonRemoveRecurrence;
		protected System.Windows.Forms.Button ButtonOK;
		protected System.Windows.Forms.Button ButtonCancel;
		private System.ComponentModel.IContainer components = null;

		public RecurrenceForm()
		{
			InitializeComponent();
		}

		[Category("Data")]
		[Description("Contains an appointment object to be edited, assigned to forms.")]
		public Appointment Appointment
		{
			get { return ap; }
			set
			{
				if (value == null) throw new ArgumentNullException("value");
				ap = value.Master;
				cloneAp = ap.Clone();
				// Forcing the clone to recurring lets a non-recurring appointment get a pattern to
				// edit.
				cloneAp.IsRecurring = true; // recurrence editing enabled for not recurring appointment too
				if (ap.Recurrence != null) ap.Recurrence.CopyTo(cloneAp.Recurrence);
				cloneAp.Recurrence.Regenerate = true;
				if (ap.coll != null)
				{
					// If the calendar is neither a BaseCalendar nor a ComboCalendar, the control's
					// calendar ends up null.
					RecurrenceControl.calendar = ap.coll.calendar as BaseCalendar;
					if (RecurrenceControl.calendar == null)
					{
						ComboCalendar combo = ap.coll.calendar as ComboCalendar;
						if (combo != null) RecurrenceControl.calendar = combo.CurrentCalendar;
					}
				}
				RecurrenceControl.RecurrencePattern = cloneAp.Recurrence;
			}
		}

		[DefaultValue(false)]
		[Description("Shows only one 'Close' button instead two 'OK' and 'Cancel' buttons.")]
		public bool ShowCloseButton
		{
			get { return showCloseButton; }
			set
			{
				if (ShowCloseButton == value) return;
				showCloseButton = value;
				ButtonCancel.Visible = !value;
				ButtonOK.Text = value ? Properties.Resources.StrClose : Properties.Resources.StrOK;
				// The two buttons swap positions, so Close sits in Cancel's slot; toggling back
				// swaps them again.
				int tmp = ButtonCancel.Left;
				ButtonCancel.Left = ButtonOK.Left;
				ButtonOK.Left = tmp;
			}
		}

		private bool exceptionsLost()
		{
			return MessageBox.Show(this, Properties.Resources.StrRecurringExceptionsWillLost, 
				Properties.Resources.StrRecurringExceptionsWillLostCaption,
				MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2,
				CalendarTools.CalcMsgOptions(this)) == DialogResult.OK;
		}

		private void ButtonOK_Click(object sender, EventArgs e)
		{
			// A first recurrence only needs IsRecurring switched on; an existing series with
			// exceptions asks first, since exceptions are cleared next.
			if (!ap.IsRecurring) ap.IsRecurring = true;
			else if (ap.Recurrence.AreExceptions) if (!exceptionsLost()) return;
			ap.Recurrence.Exceptions.Clear();
			cloneAp.Recurrence.Regenerate = false;
			cloneAp.Recurrence.CopyTo(ap.Recurrence);
			DialogResult = DialogResult.OK;
		}

		private void ButtonRemoveRecurrence_Click(object sender, EventArgs e)
		{
			if (ap.IsRecurring)
			{
				if (ap.Recurrence.AreExceptions) if (!exceptionsLost()) return;
				ap.IsRecurring = false;
			}
			// No tells the caller that recurrence was removed, apart from OK and Cancel; it is
			// also returned when the appointment was not recurring.
			DialogResult = DialogResult.No;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Cancel closes the dialog through its DialogResult, with no Click handler.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecurrenceForm));
			this.ButtonRemoveRecurrence = new System.Windows.Forms.Button();
			this.ButtonOK = new System.Windows.Forms.Button();
			this.ButtonCancel = new System.Windows.Forms.Button();
			this.RecurrenceControl = new RecurrenceControl();
			this.SuspendLayout();
			// 
			// ButtonRemoveRecurrence
			// 
			this.ButtonRemoveRecurrence.AccessibleDescription = null;
			this.ButtonRemoveRecurrence.AccessibleName = null;
			resources.ApplyResources(this.ButtonRemoveRecurrence, "ButtonRemoveRecurrence");
			this.ButtonRemoveRecurrence.BackgroundImage = null;
			this.ButtonRemoveRecurrence.CausesValidation = false;
			this.ButtonRemoveRecurrence.Font = null;
			this.ButtonRemoveRecurrence.Name = "ButtonRemoveRecurrence";
			this.ButtonRemoveRecurrence.UseVisualStyleBackColor = true;
			this.ButtonRemoveRecurrence.Click += new System.EventHandler(this.ButtonRemoveRecurrence_Click);
			// 
			// ButtonOK
			// 
			this.ButtonOK.AccessibleDescription = null;
			this.ButtonOK.AccessibleName = null;
			resources.ApplyResources(this.ButtonOK, "ButtonOK");
			this.ButtonOK.BackgroundImage = null;
			this.ButtonOK.Font = null;
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.UseVisualStyleBackColor = true;
			this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.AccessibleDescription = null;
			this.ButtonCancel.AccessibleName = null;
			resources.ApplyResources(this.ButtonCancel, "ButtonCancel");
			this.ButtonCancel.BackgroundImage = null;
			this.ButtonCancel.CausesValidation = false;
			this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonCancel.Font = null;
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.UseVisualStyleBackColor = true;
			// 
			// RecurrenceControl
			// 
			this.RecurrenceControl.AccessibleDescription = null;
			this.RecurrenceControl.AccessibleName = null;
			resources.ApplyResources(this.RecurrenceControl, "RecurrenceControl");
			this.RecurrenceControl.BackgroundImage = null;
			this.RecurrenceControl.Font = null;
			this.RecurrenceControl.Name = "RecurrenceControl";
			// 
			// RecurrenceForm
			// 
			this.AcceptButton = this.ButtonOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.ButtonCancel;
			this.Controls.Add(this.ButtonCancel);
			this.Controls.Add(this.ButtonOK);
			this.Controls.Add(this.ButtonRemoveRecurrence);
			this.Controls.Add(this.RecurrenceControl);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RecurrenceForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
	}
}
