namespace Welvanix.DisplayLink.MainApplicationBase;

partial class Form_Scheduler
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
	if (disposing && (components != null))
	{
	    components.Dispose();
	}
	base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
	PrivoTra.Calendars.Resource resource1 = new PrivoTra.Calendars.Resource("");
	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Scheduler));
	this.button1 = new System.Windows.Forms.Button();
	this.comboCalendar1 = new PrivoTra.Calendars.ComboCalendar();
	this.toolStrip1 = new System.Windows.Forms.ToolStrip();
	this.ToolStripButtonNew = new System.Windows.Forms.ToolStripButton();
	this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
	this.toolStrip1.SuspendLayout();
	this.toolStripContainer1.ContentPanel.SuspendLayout();
	this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
	this.toolStripContainer1.SuspendLayout();
	this.SuspendLayout();
	// 
	// button1
	// 
	this.button1.Location = new System.Drawing.Point(12, 557);
	this.button1.Name = "button1";
	this.button1.Size = new System.Drawing.Size(75, 23);
	this.button1.TabIndex = 1;
	this.button1.Text = "button1";
	this.button1.UseVisualStyleBackColor = true;
	this.button1.Click += new System.EventHandler(this.button1_Click);
	// 
	// comboCalendar1
	// 
	this.comboCalendar1.BehaviorsOptions = ((PrivoTra.Calendars.BehaviorOptions)(1914));
	this.comboCalendar1.CalendarVersion = 1;
	this.comboCalendar1.Categories.Add(new PrivoTra.Calendars.NamedColor(System.Drawing.Color.FromArgb(255, 192, 128), "Template"));
	this.comboCalendar1.Categories.Add(new PrivoTra.Calendars.NamedColor(System.Drawing.Color.MediumTurquoise, "Animation"));
	this.comboCalendar1.Categories.Add(new PrivoTra.Calendars.NamedColor(System.Drawing.Color.FromArgb(128, 255, 128), "Live Video"));
	this.comboCalendar1.Categories.Add(new PrivoTra.Calendars.NamedColor(System.Drawing.Color.Plum, "Sequence"));
	this.comboCalendar1.Categories.Add(new PrivoTra.Calendars.NamedColor(System.Drawing.Color.LightSkyBlue, "Graphic"));
	this.comboCalendar1.DailyCalendar.CalendarVersion = 1;
	this.comboCalendar1.Dock = System.Windows.Forms.DockStyle.Fill;
	this.comboCalendar1.Location = new System.Drawing.Point(0, 0);
	this.comboCalendar1.MonthlyCalendar.CalendarVersion = 1;
	this.comboCalendar1.Name = "comboCalendar1";
	this.comboCalendar1.Resources.Add(resource1);
	this.comboCalendar1.Size = new System.Drawing.Size(955, 619);
	this.comboCalendar1.TabIndex = 2;
	this.comboCalendar1.Views = ((PrivoTra.Calendars.CalendarView)(15));
	this.comboCalendar1.VisibleButtons = ((PrivoTra.Calendars.VisibleButtons)(79));
	this.comboCalendar1.WeeklyCalendar.CalendarVersion = 1;
	this.comboCalendar1.AppointmentChanged += new PrivoTra.Calendars.AppointmentEventHandler(this.comboCalendar1_AppointmentChanged);
	this.comboCalendar1.Default += new System.EventHandler(this.comboCalendar1_Default);
	this.comboCalendar1.Edited += new PrivoTra.Calendars.EditAppointmentEventHandler(this.comboCalendar1_Edited);
	this.comboCalendar1.Deleted += new System.EventHandler<PrivoTra.Calendars.DeleteEventArgs>(this.comboCalendar1_Deleted);
	// 
	// toolStrip1
	// 
	this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
	this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
	this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
	    this.ToolStripButtonNew});
	this.toolStrip1.Location = new System.Drawing.Point(3, 0);
	this.toolStrip1.Name = "toolStrip1";
	this.toolStrip1.Size = new System.Drawing.Size(86, 25);
	this.toolStrip1.TabIndex = 3;
	this.toolStrip1.Text = "toolStrip1";
	// 
	// ToolStripButtonNew
	// 
	this.ToolStripButtonNew.Image = ((System.Drawing.Image)(resources.GetObject("ToolStripButtonNew.Image")));
	this.ToolStripButtonNew.ImageTransparentColor = System.Drawing.Color.FromArgb(214, 0, 147);
	this.ToolStripButtonNew.Name = "ToolStripButtonNew";
	this.ToolStripButtonNew.Size = new System.Drawing.Size(83, 22);
	this.ToolStripButtonNew.Text = "New Event";
	this.ToolStripButtonNew.Click += new System.EventHandler(this.toolStripButton2_Click);
	// 
	// toolStripContainer1
	// 
	this.toolStripContainer1.BottomToolStripPanelVisible = false;
	this.toolStripContainer1.ContentPanel.Controls.Add(this.comboCalendar1);
	this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(955, 619);
	this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
	this.toolStripContainer1.LeftToolStripPanelVisible = false;
	this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
	this.toolStripContainer1.Name = "toolStripContainer1";
	this.toolStripContainer1.RightToolStripPanelVisible = false;
	this.toolStripContainer1.Size = new System.Drawing.Size(955, 644);
	this.toolStripContainer1.TabIndex = 4;
	this.toolStripContainer1.Text = "toolStripContainer1";
	this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
	// 
	// Form_Scheduler
	// 
	this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	this.ClientSize = new System.Drawing.Size(955, 644);
	this.Controls.Add(this.toolStripContainer1);
	this.Controls.Add(this.button1);
	this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
	this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
	this.HideOnClose = true;
	this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
	this.Name = "Form_Scheduler";
	this.Text = "Scheduler";
	this.toolStrip1.ResumeLayout(false);
	this.toolStrip1.PerformLayout();
	this.toolStripContainer1.ContentPanel.ResumeLayout(false);
	this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
	this.toolStripContainer1.TopToolStripPanel.PerformLayout();
	this.toolStripContainer1.ResumeLayout(false);
	this.toolStripContainer1.PerformLayout();
	this.ResumeLayout(false);
    }

    private System.Windows.Forms.Button button1;
    private PrivoTra.Calendars.ComboCalendar comboCalendar1;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripContainer toolStripContainer1;
    private System.Windows.Forms.ToolStripButton ToolStripButtonNew;
}
