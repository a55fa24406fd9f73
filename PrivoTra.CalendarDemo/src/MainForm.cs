/*
 * Demo window that puts four calendar views (daily, weekly, monthly and a resource scheduler) in
 * one panel and shows one at a time. Paired menu items and toolbar buttons pick the view through
 * menuViewSwitch_Click, and Current returns the checked one, so edit, delete, new, load, save,
 * print and split commands all act on the visible view. Appointments go to XML and back through
 * the Apps dataset: saveToDS fills rows from the current view before WriteXml, and loadFromDS
 * rebuilds appointments after ReadXml. Printing shares printInfo and saveMaxDate across
 * BeginPrint, PrintPage and EndPrint, which run in that order. All four views raise their events
 * into the same handlers, so the status counters add up events from every view.
 */
namespace PrivoTra.CalendarDemo {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using PrivoTra.Calendars;

	public class MainForm : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		/// <summary>
		/// Typed dataset used as the staging area for XML. Its rows are replaced on every load and
		/// every save, so it never holds more than one view's appointments.
		/// </summary>
		private Apps ds;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		/// <summary>
		/// The daily view. It is the view shown at startup, and it is the only one wired to
		/// PaintAppointment and GetDayInfo.
		/// </summary>
		private PrivoTra.Calendars.DailyCalendar cal;
		private PrivoTra.Calendars.ResourceScheduler resSched;
		private ImageList imageList;
		private PrivoTra.Calendars.WeeklyCalendar week;
		private PrivoTra.Calendars.MonthlyCalendar month;
		private PrintPreviewDialog printPreviewDialog;
		private System.Drawing.Printing.PrintDocument printDocument;
		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem menuNew;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem menuPrint;
		private System.Windows.Forms.ToolStripMenuItem menuSimplePrintMode;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem menuExit;
		private System.Windows.Forms.ToolStripMenuItem aDONETToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem menuDailyCalendar;
		private System.Windows.Forms.ToolStripMenuItem menuWeeklyCalendar;
		private System.Windows.Forms.ToolStripMenuItem menuMonthlyCalendar;
		private System.Windows.Forms.ToolStripMenuItem menuResSched;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem menuProperties;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem menuDoc;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem menuAbout;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton toolDaily;
		private System.Windows.Forms.ToolStripButton toolWeekly;
		private System.Windows.Forms.ToolStripButton toolMonthly;
		private System.Windows.Forms.ToolStripButton toolResSched;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripButton toolSplitMode;
		private System.Windows.Forms.ToolStripMenuItem menuLoad;
		private System.Windows.Forms.ToolStripMenuItem menuSave;
		private System.Windows.Forms.ToolStripMenuItem menuEdit;
		private System.Windows.Forms.ToolStripMenuItem menuDelete;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private ImageList imageList1;
		private SplitContainer splitContainer2;
		private CheckedListBox resourceList;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel statusFirstHour;
		private ToolStripStatusLabel statusRequest;
		private ToolStripStatusLabel statusSelectedDate;
		private ToolStripStatusLabel statusClicks;

		/// <summary>
		/// Event counters shown in the status bar.
		/// </summary>
		int requestAppointmentsCount = 0;
		int selectedDateChangedCount = 0;
		int firstHourChangedCount = 0;

		/// <summary>
		/// Created in BeginPrint and used by each PrintPage call for the drawing bounds and to
		/// decide whether another page follows.
		/// </summary>
		PrintInformation printInfo;

		/// <summary>
		/// Holds Current's MaxDate from BeginPrint until EndPrint writes it back.
		/// </summary>
		DateTime saveMaxDate;

		/// <summary>
		/// Only the components container, which owns both image lists, is disposed here.
		/// base.Dispose handles the form and its child controls.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the sample appointments and resources for each view, then wires every view's
		/// events to the shared handlers below. month and week start hidden here, but the
		/// constructor's view switch later sets the visibility of all four views.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			PrivoTra.Calendars.Appointment appointment1 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 10, 13, 0, 0, 0, 0), new System.DateTime(2010, 10, 13, 0, 0, 0, 0), true, 0);
			PrivoTra.Calendars.Appointment appointment2 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 10, 11, 0, 0, 0, 0), new System.DateTime(2010, 10, 11, 0, 0, 0, 0), true, 0);
			PrivoTra.Calendars.Appointment appointment3 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 10, 15, 22, 0, 0, 0), new System.DateTime(2010, 10, 15, 23, 0, 0, 0), false, 0);
			PrivoTra.Calendars.Appointment appointment4 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 10, 12, 22, 0, 0, 0), new System.DateTime(2010, 10, 14, 23, 0, 0, 0), false, 1);
			PrivoTra.Calendars.Resource resource1 = new PrivoTra.Calendars.Resource("Martin");
			PrivoTra.Calendars.Resource resource2 = new PrivoTra.Calendars.Resource("Ivon");
			PrivoTra.Calendars.Appointment appointment5 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 2, 17, 9, 0, 0, 0), new System.DateTime(2010, 2, 17, 10, 0, 0, 0), false, 0);
			PrivoTra.Calendars.Appointment appointment6 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 2, 17, 10, 0, 0, 0), new System.DateTime(2010, 2, 17, 15, 0, 0, 0), false, 2);
			PrivoTra.Calendars.Appointment appointment7 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 2, 17, 10, 30, 0, 0), new System.DateTime(2010, 2, 17, 12, 30, 0, 0), false, 1);
			PrivoTra.Calendars.Appointment appointment8 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 2, 18, 0, 0, 0, 0), new System.DateTime(2010, 2, 18, 0, 0, 0, 0), true, 0);
			PrivoTra.Calendars.Appointment appointment9 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 2, 18, 0, 0, 0, 0), new System.DateTime(2010, 2, 19, 0, 0, 0, 0), true, 0);
			PrivoTra.Calendars.Appointment appointment10 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 2, 18, 13, 0, 0, 0), new System.DateTime(2010, 2, 18, 17, 0, 0, 0), false, 0);
			PrivoTra.Calendars.Resource resource3 = new PrivoTra.Calendars.Resource("Iv Kaminsky");
			PrivoTra.Calendars.Resource resource4 = new PrivoTra.Calendars.Resource("Sonya Malac");
			PrivoTra.Calendars.Resource resource5 = new PrivoTra.Calendars.Resource("Peter Black");
			PrivoTra.Calendars.Appointment appointment11 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 10, 13, 0, 0, 0, 0), new System.DateTime(2010, 10, 13, 0, 0, 0, 0), true, 0);
			PrivoTra.Calendars.Appointment appointment12 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 10, 11, 0, 0, 0, 0), new System.DateTime(2010, 10, 11, 0, 0, 0, 0), true, 0);
			PrivoTra.Calendars.Appointment appointment13 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 10, 12, 9, 0, 0, 0), new System.DateTime(2010, 10, 12, 11, 0, 0, 0), false, 0);
			PrivoTra.Calendars.Appointment appointment14 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 10, 12, 9, 10, 0, 0), new System.DateTime(2010, 10, 14, 16, 50, 0, 0), false, 1);
			PrivoTra.Calendars.Resource resource6 = new PrivoTra.Calendars.Resource("Jim");
			PrivoTra.Calendars.Resource resource7 = new PrivoTra.Calendars.Resource("Peter");
			PrivoTra.Calendars.Appointment appointment15 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 4, 20, 0, 0, 0, 0), new System.DateTime(2010, 4, 22, 0, 0, 0, 0), false, 1);
			PrivoTra.Calendars.Appointment appointment16 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 4, 13, 0, 0, 0, 0), new System.DateTime(2010, 4, 26, 0, 0, 0, 0), true, 5);
			PrivoTra.Calendars.Appointment appointment17 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 4, 20, 0, 0, 0, 0), new System.DateTime(2010, 4, 23, 18, 0, 0, 0), false, 8);
			PrivoTra.Calendars.Appointment appointment18 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 4, 18, 0, 0, 0, 0), new System.DateTime(2010, 4, 21, 0, 0, 0, 0), false, 6);
			PrivoTra.Calendars.Appointment appointment19 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 4, 21, 0, 0, 0, 0), new System.DateTime(2010, 4, 25, 0, 0, 0, 0), false, 9);
			PrivoTra.Calendars.Appointment appointment20 = new PrivoTra.Calendars.Appointment(new System.DateTime(2010, 4, 25, 0, 0, 0, 0), new System.DateTime(2010, 4, 30, 0, 0, 0, 0), false, 2);
			PrivoTra.Calendars.Resource resource8 = new PrivoTra.Calendars.Resource("Martin");
			PrivoTra.Calendars.Resource resource9 = new PrivoTra.Calendars.Resource("Sonia");
			PrivoTra.Calendars.Resource resource10 = new PrivoTra.Calendars.Resource("Peter");
			PrivoTra.Calendars.Resource resource11 = new PrivoTra.Calendars.Resource("Paul");
			PrivoTra.Calendars.Resource resource12 = new PrivoTra.Calendars.Resource("Jim");
			PrivoTra.Calendars.Resource resource13 = new PrivoTra.Calendars.Resource("Alice");
			PrivoTra.Calendars.Resource resource14 = new PrivoTra.Calendars.Resource("Ivon");
			PrivoTra.Calendars.Resource resource15 = new PrivoTra.Calendars.Resource("Rob");
			PrivoTra.Calendars.Resource resource16 = new PrivoTra.Calendars.Resource("Mark");
			PrivoTra.Calendars.Resource resource17 = new PrivoTra.Calendars.Resource("John");
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.ds = new Apps();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
			this.printDocument = new System.Drawing.Printing.PrintDocument();
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.statusFirstHour = new System.Windows.Forms.ToolStripStatusLabel();
			this.statusRequest = new System.Windows.Forms.ToolStripStatusLabel();
			this.statusSelectedDate = new System.Windows.Forms.ToolStripStatusLabel();
			this.statusClicks = new System.Windows.Forms.ToolStripStatusLabel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.month = new PrivoTra.Calendars.MonthlyCalendar();
			this.cal = new PrivoTra.Calendars.DailyCalendar();
			this.week = new PrivoTra.Calendars.WeeklyCalendar();
			this.resSched = new PrivoTra.Calendars.ResourceScheduler();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.resourceList = new System.Windows.Forms.CheckedListBox();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuNew = new System.Windows.Forms.ToolStripMenuItem();
			this.menuLoad = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSave = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.menuPrint = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSimplePrintMode = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.menuExit = new System.Windows.Forms.ToolStripMenuItem();
			this.aDONETToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.menuDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuDailyCalendar = new System.Windows.Forms.ToolStripMenuItem();
			this.menuWeeklyCalendar = new System.Windows.Forms.ToolStripMenuItem();
			this.menuMonthlyCalendar = new System.Windows.Forms.ToolStripMenuItem();
			this.menuResSched = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.menuProperties = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuDoc = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.menuAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolDaily = new System.Windows.Forms.ToolStripButton();
			this.toolWeekly = new System.Windows.Forms.ToolStripButton();
			this.toolMonthly = new System.Windows.Forms.ToolStripButton();
			this.toolResSched = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.toolSplitMode = new System.Windows.Forms.ToolStripButton();
			((System.ComponentModel.ISupportInitialize)(this.ds)).BeginInit();
			this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Yellow;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			this.imageList1.Images.SetKeyName(3, "");
			this.imageList1.Images.SetKeyName(4, "");
			this.imageList1.Images.SetKeyName(5, "");
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(238, 329);
			this.propertyGrid1.TabIndex = 1;
			// 
			// ds
			// 
			this.ds.DataSetName = "Apps";
			this.ds.Locale = new System.Globalization.CultureInfo("en-US");
			this.ds.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "xml";
			this.saveFileDialog1.FileName = "Apps.xml";
			this.saveFileDialog1.Filter = "XML files|*.xml|All files|*.*";
			this.saveFileDialog1.Title = "Save appointments to file";
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.DefaultExt = "xml";
			this.openFileDialog1.FileName = "Apps.xml";
			this.openFileDialog1.Filter = "XML files|*.xml|All files|*.*";
			this.openFileDialog1.Title = "Load appointments from file";
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Magenta;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			this.imageList.Images.SetKeyName(2, "");
			this.imageList.Images.SetKeyName(3, "");
			this.imageList.Images.SetKeyName(4, "");
			// 
			// printPreviewDialog
			// 
			this.printPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.printPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.printPreviewDialog.ClientSize = new System.Drawing.Size(400, 300);
			this.printPreviewDialog.Document = this.printDocument;
			this.printPreviewDialog.Enabled = true;
			this.printPreviewDialog.Icon = ((System.Drawing.Icon)(resources.GetObject("printPreviewDialog.Icon")));
			this.printPreviewDialog.Name = "printPreviewDialog";
			this.printPreviewDialog.Visible = false;
			this.printPreviewDialog.UseAntiAlias = true;
			// 
			// printDocument
			// 
			this.printDocument.DocumentName = "CalendarGo! Demonstration";
			this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
			this.printDocument.EndPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument_EndPrint);
			this.printDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument_BeginPrint);
			// 
			// toolStripContainer1
			// 
			// 
			// toolStripContainer1.BottomToolStripPanel
			// 
			this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.statusStrip1);
			// 
			// toolStripContainer1.ContentPanel
			// 
			this.toolStripContainer1.ContentPanel.Controls.Add(this.splitContainer1);
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(740, 474);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.Size = new System.Drawing.Size(740, 545);
			this.toolStripContainer1.TabIndex = 6;
			this.toolStripContainer1.Text = "toolStripContainer1";
			// 
			// toolStripContainer1.TopToolStripPanel
			// 
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.menuStrip1);
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.statusFirstHour,
									this.statusRequest,
									this.statusSelectedDate,
									this.statusClicks});
			this.statusStrip1.Location = new System.Drawing.Point(0, 0);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
			this.statusStrip1.Size = new System.Drawing.Size(740, 22);
			this.statusStrip1.TabIndex = 0;
			// 
			// statusFirstHour
			// 
			this.statusFirstHour.AutoSize = false;
			this.statusFirstHour.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.statusFirstHour.Name = "statusFirstHour";
			this.statusFirstHour.Size = new System.Drawing.Size(150, 17);
			// 
			// statusRequest
			// 
			this.statusRequest.AutoSize = false;
			this.statusRequest.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.statusRequest.Name = "statusRequest";
			this.statusRequest.Size = new System.Drawing.Size(150, 17);
			// 
			// statusSelectedDate
			// 
			this.statusSelectedDate.AutoSize = false;
			this.statusSelectedDate.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.statusSelectedDate.Name = "statusSelectedDate";
			this.statusSelectedDate.Size = new System.Drawing.Size(150, 17);
			// 
			// statusClicks
			// 
			this.statusClicks.AutoSize = false;
			this.statusClicks.Name = "statusClicks";
			this.statusClicks.Size = new System.Drawing.Size(275, 17);
			this.statusClicks.Spring = true;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1MinSize = 0;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.month);
			this.splitContainer1.Panel1.Controls.Add(this.cal);
			this.splitContainer1.Panel1.Controls.Add(this.week);
			this.splitContainer1.Panel1.Controls.Add(this.resSched);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.splitContainer1.Size = new System.Drawing.Size(740, 474);
			this.splitContainer1.SplitterDistance = 498;
			this.splitContainer1.TabIndex = 0;
			// 
			// month
			// 
			this.month.AlternativeMonthColor = System.Drawing.Color.PapayaWhip;
			appointment1.Text = "Microsoft";
			appointment2.Text = "Meeting";
			appointment3.Text = "Lesson";
			appointment4.Text = "Multi day";
			this.month.Appointments.Add(appointment1);
			this.month.Appointments.Add(appointment2);
			this.month.Appointments.Add(appointment3);
			this.month.Appointments.Add(appointment4);
			this.month.CalendarVersion = 1;
			this.month.DaysLabelColor = System.Drawing.Color.LightCyan;
			this.month.DaysLabelColorSecond = System.Drawing.Color.PaleTurquoise;
			this.month.Dock = System.Windows.Forms.DockStyle.Top;
			this.month.FirstDate = new System.DateTime(2010, 9, 27, 0, 0, 0, 0);
			this.month.FreeHourColor = System.Drawing.Color.Cornsilk;
			this.month.ImageList = this.imageList1;
			this.month.LineColor = System.Drawing.SystemColors.ControlDarkDark;
			this.month.Location = new System.Drawing.Point(0, 324);
			this.month.Name = "month";
			resource1.ImageIndex = 0;
			resource2.ImageIndex = 1;
			this.month.Resources.Add(resource1);
			this.month.Resources.Add(resource2);
			this.month.ResourcesLabelColor = System.Drawing.Color.LightGreen;
			this.month.ResourcesLabelColorSecond = System.Drawing.Color.LimeGreen;
			this.month.ShowAnalogClock = true;
			this.month.Size = new System.Drawing.Size(498, 104);
			this.month.TabIndex = 0;
			this.month.TextDayAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.month.TextResourceAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.month.ViewMode = PrivoTra.Calendars.MonthlyViewModes.Normal;
			this.month.Visible = false;
			this.month.VisibleWeeks = 4;
			this.month.WorkHourColor = System.Drawing.Color.FloralWhite;
			this.month.DateTimeClick += new System.EventHandler<PrivoTra.Calendars.DateTimeClickEventArgs>(this.cal_DateTimeClick);
			this.month.AppointmentClick += new System.EventHandler<PrivoTra.Calendars.AppointmentClickEventArgs>(this.cal_AppointmentClick);
			this.month.SplitAppointment += new PrivoTra.Calendars.SplitAppointmentEventHandler(this.cal_SplitAppointment);
			this.month.SelectionChanged += new PrivoTra.Calendars.AppointmentEventHandler(this.cal_SelectedDateChanged);
			this.month.Default += new System.EventHandler(this.cal_Default);
			this.month.ResourceClick += new System.EventHandler<PrivoTra.Calendars.ResourceClickEventArgs>(this.cal_ResourceClick);
			this.month.RequestAppointments += new PrivoTra.Calendars.RequestAppointmentsEventHandler(this.cal_RequestAppointments);
			this.month.FirstDateChanged += new System.EventHandler(this.cal_FirstHourChanged);
			// 
			// cal
			// 
			appointment5.BusyColor = System.Drawing.Color.LimeGreen;
			appointment5.LinkWithNext = true;
			appointment5.Progress = 30;
			appointment5.ProgressColor = System.Drawing.Color.ForestGreen;
			appointment5.Text = "US Open";
			appointment5.ToolTip = "This is a great day. US OPEN!!!!";
			appointment6.BusyColor = System.Drawing.Color.LimeGreen;
			appointment6.Progress = 30;
			appointment6.ProgressColor = System.Drawing.Color.ForestGreen;
			appointment6.Text = "US Open";
			appointment6.ToolTip = "This is a great day. US OPEN!!!!";
			appointment7.BackColor = System.Drawing.Color.Violet;
			appointment7.BusyColor = System.Drawing.Color.Magenta;
			appointment7.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			appointment7.Text = "Meeting with Iv";
			appointment8.BackColor = System.Drawing.Color.DeepSkyBlue;
			appointment8.Text = "Birthday";
			appointment9.BackColor = System.Drawing.Color.PaleGreen;
			appointment9.Text = "Microsoft Conference";
			appointment10.BackColor = System.Drawing.Color.LightSteelBlue;
			appointment10.BusyColor = System.Drawing.Color.RoyalBlue;
			appointment10.Text = "Meeting with parents";
			appointment10.ToolTip = "Metting with parents, brother and sister.";
			this.cal.Appointments.Add(appointment5);
			this.cal.Appointments.Add(appointment6);
			this.cal.Appointments.Add(appointment7);
			this.cal.Appointments.Add(appointment8);
			this.cal.Appointments.Add(appointment9);
			this.cal.Appointments.Add(appointment10);
			this.cal.CalendarVersion = 1;
			this.cal.DaysLabelColor = System.Drawing.Color.LightSkyBlue;
			this.cal.DaysLabelColorSecond = System.Drawing.Color.Cyan;
			this.cal.DaysWorkspaceColor = System.Drawing.SystemColors.ActiveBorder;
			this.cal.DaysWorkspaceColorSecond = System.Drawing.SystemColors.Control;
			this.cal.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cal.FirstDate = new System.DateTime(2010, 2, 17, 0, 0, 0, 0);
			this.cal.FirstHourOfDay = System.TimeSpan.Parse("06:00:00");
			this.cal.HoursLabelColor = System.Drawing.Color.LightSkyBlue;
			this.cal.HoursLabelColorSecond = System.Drawing.Color.DodgerBlue;
			this.cal.ImageList = this.imageList1;
			this.cal.Location = new System.Drawing.Point(0, 324);
			this.cal.Name = "cal";
			resource3.ImageIndex = 0;
			resource4.ImageIndex = 1;
			resource5.BackColor = System.Drawing.Color.Thistle;
			resource5.ImageIndex = 2;
			this.cal.Resources.Add(resource3);
			this.cal.Resources.Add(resource4);
			this.cal.Resources.Add(resource5);
			this.cal.ResourcesLabelColor = System.Drawing.Color.LimeGreen;
			this.cal.ResourcesLabelColorSecond = System.Drawing.Color.Lime;
			this.cal.Size = new System.Drawing.Size(498, 150);
			this.cal.TabIndex = 0;
			this.cal.VisibleColumns = 4;
			this.cal.RequestAppointments += new PrivoTra.Calendars.RequestAppointmentsEventHandler(this.cal_RequestAppointments);
			this.cal.PaintAppointment += new PrivoTra.Calendars.PaintAppointmentEventHandler(this.cal_PaintAppointment);
			this.cal.SelectionChanged += new PrivoTra.Calendars.AppointmentEventHandler(this.cal_SelectedDateChanged);
			this.cal.ResourceClick += new System.EventHandler<PrivoTra.Calendars.ResourceClickEventArgs>(this.cal_ResourceClick);
			this.cal.Default += new System.EventHandler(this.cal_Default);
			this.cal.AppointmentClick += new System.EventHandler<PrivoTra.Calendars.AppointmentClickEventArgs>(this.cal_AppointmentClick);
			this.cal.GetDayInfo += new PrivoTra.Calendars.GetDayInfoEventHandler(this.cal_GetDayInfo);
			this.cal.SplitAppointment += new PrivoTra.Calendars.SplitAppointmentEventHandler(this.cal_SplitAppointment);
			this.cal.FirstHourChanged += new System.EventHandler(this.cal_FirstHourChanged);
			this.cal.DateTimeClick += new System.EventHandler<PrivoTra.Calendars.DateTimeClickEventArgs>(this.cal_DateTimeClick);
			// 
			// week
			// 
			appointment11.Text = "Conference";
			appointment12.Text = "Meeting";
			appointment13.Text = "Lesson";
			appointment14.Text = "Multi day";
			this.week.Appointments.Add(appointment11);
			this.week.Appointments.Add(appointment12);
			this.week.Appointments.Add(appointment13);
			this.week.Appointments.Add(appointment14);
			this.week.CalendarVersion = 1;
			this.week.DaysLabelColor = System.Drawing.Color.LightCyan;
			this.week.DaysLabelColorSecond = System.Drawing.Color.PaleTurquoise;
			this.week.Dock = System.Windows.Forms.DockStyle.Top;
			this.week.FirstDate = new System.DateTime(2010, 10, 11, 0, 0, 0, 0);
			this.week.FreeHourColor = System.Drawing.Color.PaleGoldenrod;
			this.week.ImageList = this.imageList1;
			this.week.LineColor = System.Drawing.SystemColors.ControlDarkDark;
			this.week.Location = new System.Drawing.Point(0, 172);
			this.week.Name = "week";
			resource6.ImageIndex = 2;
			resource7.ImageIndex = 1;
			this.week.Resources.Add(resource6);
			this.week.Resources.Add(resource7);
			this.week.ResourcesLabelColor = System.Drawing.Color.LightGreen;
			this.week.ResourcesLabelColorSecond = System.Drawing.Color.LimeGreen;
			this.week.ShowAnalogClock = true;
			this.week.Size = new System.Drawing.Size(498, 152);
			this.week.TabIndex = 5;
			this.week.Visible = false;
			this.week.WorkHourColor = System.Drawing.Color.Cornsilk;
			this.week.DateTimeClick += new System.EventHandler<PrivoTra.Calendars.DateTimeClickEventArgs>(this.cal_DateTimeClick);
			this.week.AppointmentClick += new System.EventHandler<PrivoTra.Calendars.AppointmentClickEventArgs>(this.cal_AppointmentClick);
			this.week.SplitAppointment += new PrivoTra.Calendars.SplitAppointmentEventHandler(this.cal_SplitAppointment);
			this.week.SelectionChanged += new PrivoTra.Calendars.AppointmentEventHandler(this.cal_SelectedDateChanged);
			this.week.Default += new System.EventHandler(this.cal_Default);
			this.week.ResourceClick += new System.EventHandler<PrivoTra.Calendars.ResourceClickEventArgs>(this.cal_ResourceClick);
			this.week.RequestAppointments += new PrivoTra.Calendars.RequestAppointmentsEventHandler(this.cal_RequestAppointments);
			this.week.FirstDateChanged += new System.EventHandler(this.cal_FirstHourChanged);
			// 
			// resSched
			// 
			appointment15.BackColor = System.Drawing.Color.White;
			appointment15.BusyColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			appointment15.ForeColor = System.Drawing.Color.Brown;
			appointment15.Progress = 50;
			appointment15.Text = "Sonia";
			appointment16.BackColor = System.Drawing.Color.Aquamarine;
			appointment16.ForeColor = System.Drawing.Color.SeaGreen;
			appointment16.Progress = 75;
			appointment16.ProgressColor = System.Drawing.Color.LimeGreen;
			appointment16.Text = "Meeting";
			appointment17.BackColor = System.Drawing.Color.SpringGreen;
			appointment17.BusyColor = System.Drawing.Color.Red;
			appointment17.EndTerminator = PrivoTra.Calendars.AppTerminator.Standard;
			appointment17.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			appointment17.ForeColor = System.Drawing.Color.DarkSlateGray;
			appointment17.Text = "Room free";
			appointment18.BackColor = System.Drawing.Color.Gainsboro;
			appointment18.BeginTerminator = PrivoTra.Calendars.AppTerminator.Standard;
			appointment18.BusyColor = System.Drawing.Color.Magenta;
			appointment18.EndTerminator = PrivoTra.Calendars.AppTerminator.Arrow;
			appointment18.ForeColor = System.Drawing.Color.Gray;
			appointment18.LinkWithNext = true;
			appointment18.Text = "Second info";
			appointment19.BackColor = System.Drawing.Color.Gainsboro;
			appointment19.BeginTerminator = PrivoTra.Calendars.AppTerminator.Standard;
			appointment19.BusyColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			appointment19.ForeColor = System.Drawing.Color.Gray;
			appointment19.LinkWithNext = true;
			appointment19.Text = "Second info cd";
			appointment20.Text = "xxxxx";
			this.resSched.Appointments.Add(appointment15);
			this.resSched.Appointments.Add(appointment16);
			this.resSched.Appointments.Add(appointment17);
			this.resSched.Appointments.Add(appointment18);
			this.resSched.Appointments.Add(appointment19);
			this.resSched.Appointments.Add(appointment20);
			this.resSched.CalendarVersion = 1;
			this.resSched.DatesLabelColor = System.Drawing.Color.LightSkyBlue;
			this.resSched.DatesLabelColorSecond = System.Drawing.Color.DodgerBlue;
			this.resSched.Dock = System.Windows.Forms.DockStyle.Top;
			this.resSched.FirstDateTime = new System.DateTime(2010, 4, 17, 0, 0, 0, 0);
			this.resSched.HoursResolution = PrivoTra.Calendars.HoursResolutions.Two;
			this.resSched.ImageList = this.imageList1;
			this.resSched.LineColor = System.Drawing.Color.Goldenrod;
			this.resSched.Location = new System.Drawing.Point(0, 0);
			this.resSched.Name = "resSched";
			resource12.BackColor = System.Drawing.Color.Violet;
			resource12.ForceEmpty = true;
			this.resSched.Resources.Add(resource8);
			this.resSched.Resources.Add(resource9);
			this.resSched.Resources.Add(resource10);
			this.resSched.Resources.Add(resource11);
			this.resSched.Resources.Add(resource12);
			this.resSched.Resources.Add(resource13);
			this.resSched.Resources.Add(resource14);
			this.resSched.Resources.Add(resource15);
			this.resSched.Resources.Add(resource16);
			this.resSched.Resources.Add(resource17);
			this.resSched.ResourcesLabelColor = System.Drawing.Color.Gainsboro;
			this.resSched.ResourcesLabelColorSecond = System.Drawing.Color.Silver;
			this.resSched.Size = new System.Drawing.Size(498, 172);
			this.resSched.TabIndex = 3;
			this.resSched.WorkHourColor = System.Drawing.Color.Beige;
			this.resSched.WorkHourColorSecond = System.Drawing.Color.PaleGoldenrod;
			this.resSched.DateTimeClick += new System.EventHandler<PrivoTra.Calendars.DateTimeClickEventArgs>(this.cal_DateTimeClick);
			this.resSched.AppointmentClick += new System.EventHandler<PrivoTra.Calendars.AppointmentClickEventArgs>(this.cal_AppointmentClick);
			this.resSched.SplitAppointment += new PrivoTra.Calendars.SplitAppointmentEventHandler(this.cal_SplitAppointment);
			this.resSched.SelectionChanged += new PrivoTra.Calendars.AppointmentEventHandler(this.cal_SelectedDateChanged);
			this.resSched.ResourceClick += new System.EventHandler<PrivoTra.Calendars.ResourceClickEventArgs>(this.cal_ResourceClick);
			this.resSched.RequestAppointments += new PrivoTra.Calendars.RequestAppointmentsEventHandler(this.cal_RequestAppointments);
			this.resSched.FirstDateTimeChanged += new System.EventHandler(this.cal_FirstHourChanged);
			this.resSched.Default += new System.EventHandler(this.cal_Default);
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.propertyGrid1);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.resourceList);
			this.splitContainer2.Size = new System.Drawing.Size(238, 474);
			this.splitContainer2.SplitterDistance = 329;
			this.splitContainer2.TabIndex = 2;
			// 
			// resourceList
			// 
			this.resourceList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.resourceList.FormattingEnabled = true;
			this.resourceList.IntegralHeight = false;
			this.resourceList.Location = new System.Drawing.Point(0, 0);
			this.resourceList.Name = "resourceList";
			this.resourceList.Size = new System.Drawing.Size(238, 141);
			this.resourceList.TabIndex = 0;
			this.resourceList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.resourceList_ItemCheck);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.menuStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.fileToolStripMenuItem,
									this.aDONETToolStripMenuItem,
									this.viewToolStripMenuItem,
									this.helpToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.menuStrip1.Size = new System.Drawing.Size(740, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.menuNew,
									this.menuLoad,
									this.menuSave,
									this.toolStripSeparator1,
									this.menuPrint,
									this.menuSimplePrintMode,
									this.toolStripSeparator2,
									this.menuExit});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// menuNew
			// 
			this.menuNew.Name = "menuNew";
			this.menuNew.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
			this.menuNew.Size = new System.Drawing.Size(269, 22);
			this.menuNew.Text = "&New";
			this.menuNew.Click += new System.EventHandler(this.menuNew_Click);
			// 
			// menuLoad
			// 
			this.menuLoad.Name = "menuLoad";
			this.menuLoad.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
			this.menuLoad.Size = new System.Drawing.Size(269, 22);
			this.menuLoad.Text = "&Load from XML (ADO.NET)...";
			this.menuLoad.Click += new System.EventHandler(this.menuLoad_Click);
			// 
			// menuSave
			// 
			this.menuSave.Name = "menuSave";
			this.menuSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
			this.menuSave.Size = new System.Drawing.Size(269, 22);
			this.menuSave.Text = "&Save to XML (ADO.NET)...";
			this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(266, 6);
			// 
			// menuPrint
			// 
			this.menuPrint.Name = "menuPrint";
			this.menuPrint.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
			this.menuPrint.Size = new System.Drawing.Size(269, 22);
			this.menuPrint.Text = "&Print preview...";
			this.menuPrint.Click += new System.EventHandler(this.menuPrintPreview_Click);
			// 
			// menuSimplePrintMode
			// 
			this.menuSimplePrintMode.Name = "menuSimplePrintMode";
			this.menuSimplePrintMode.Size = new System.Drawing.Size(269, 22);
			this.menuSimplePrintMode.Text = "&Simple print mode";
			this.menuSimplePrintMode.Click += new System.EventHandler(this.menuSimplePrintMode_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(266, 6);
			// 
			// menuExit
			// 
			this.menuExit.Name = "menuExit";
			this.menuExit.Size = new System.Drawing.Size(269, 22);
			this.menuExit.Text = "&Exit";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// aDONETToolStripMenuItem
			// 
			this.aDONETToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.menuEdit,
									this.menuDelete});
			this.aDONETToolStripMenuItem.Name = "aDONETToolStripMenuItem";
			this.aDONETToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
			this.aDONETToolStripMenuItem.Text = "&Edit";
			// 
			// menuEdit
			// 
			this.menuEdit.Name = "menuEdit";
			this.menuEdit.Size = new System.Drawing.Size(175, 22);
			this.menuEdit.Text = "&Edit appointment...";
			this.menuEdit.Click += new System.EventHandler(this.menuEdit_Click);
			// 
			// menuDelete
			// 
			this.menuDelete.Name = "menuDelete";
			this.menuDelete.Size = new System.Drawing.Size(175, 22);
			this.menuDelete.Text = "&Delete selected";
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// viewToolStripMenuItem
			// 
			this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.menuDailyCalendar,
									this.menuWeeklyCalendar,
									this.menuMonthlyCalendar,
									this.menuResSched,
									this.toolStripSeparator3,
									this.menuProperties});
			this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
			this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
			this.viewToolStripMenuItem.Text = "&View";
			// 
			// menuDailyCalendar
			// 
			this.menuDailyCalendar.Image = ((System.Drawing.Image)(resources.GetObject("menuDailyCalendar.Image")));
			this.menuDailyCalendar.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuDailyCalendar.Name = "menuDailyCalendar";
			this.menuDailyCalendar.Size = new System.Drawing.Size(176, 22);
			this.menuDailyCalendar.Text = "&Daily calendar";
			this.menuDailyCalendar.Click += new System.EventHandler(this.menuViewSwitch_Click);
			// 
			// menuWeeklyCalendar
			// 
			this.menuWeeklyCalendar.Image = ((System.Drawing.Image)(resources.GetObject("menuWeeklyCalendar.Image")));
			this.menuWeeklyCalendar.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuWeeklyCalendar.Name = "menuWeeklyCalendar";
			this.menuWeeklyCalendar.Size = new System.Drawing.Size(176, 22);
			this.menuWeeklyCalendar.Text = "&Weekly calendar";
			this.menuWeeklyCalendar.Click += new System.EventHandler(this.menuViewSwitch_Click);
			// 
			// menuMonthlyCalendar
			// 
			this.menuMonthlyCalendar.Image = ((System.Drawing.Image)(resources.GetObject("menuMonthlyCalendar.Image")));
			this.menuMonthlyCalendar.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuMonthlyCalendar.Name = "menuMonthlyCalendar";
			this.menuMonthlyCalendar.Size = new System.Drawing.Size(176, 22);
			this.menuMonthlyCalendar.Text = "&Monthly calendar";
			this.menuMonthlyCalendar.Click += new System.EventHandler(this.menuViewSwitch_Click);
			// 
			// menuResSched
			// 
			this.menuResSched.Image = ((System.Drawing.Image)(resources.GetObject("menuResSched.Image")));
			this.menuResSched.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuResSched.Name = "menuResSched";
			this.menuResSched.Size = new System.Drawing.Size(176, 22);
			this.menuResSched.Text = "&Resource scheduler";
			this.menuResSched.Click += new System.EventHandler(this.menuViewSwitch_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(173, 6);
			// 
			// menuProperties
			// 
			this.menuProperties.Checked = true;
			this.menuProperties.CheckState = System.Windows.Forms.CheckState.Checked;
			this.menuProperties.Name = "menuProperties";
			this.menuProperties.Size = new System.Drawing.Size(176, 22);
			this.menuProperties.Text = "&Properties";
			this.menuProperties.Click += new System.EventHandler(this.menuViewProperties_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.menuDoc,
									this.toolStripSeparator4,
									this.menuAbout});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
			this.helpToolStripMenuItem.Text = "&Help";
			// 
			// menuDoc
			// 
			this.menuDoc.Name = "menuDoc";
			this.menuDoc.Size = new System.Drawing.Size(157, 22);
			this.menuDoc.Text = "&Documentation";
			this.menuDoc.Click += new System.EventHandler(this.menuDoc_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(154, 6);
			// 
			// menuAbout
			// 
			this.menuAbout.Name = "menuAbout";
			this.menuAbout.Size = new System.Drawing.Size(157, 22);
			this.menuAbout.Text = "&About...";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.toolDaily,
									this.toolWeekly,
									this.toolMonthly,
									this.toolResSched,
									this.toolStripSeparator5,
									this.toolSplitMode});
			this.toolStrip1.Location = new System.Drawing.Point(3, 24);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(355, 25);
			this.toolStrip1.TabIndex = 1;
			// 
			// toolDaily
			// 
			this.toolDaily.Image = ((System.Drawing.Image)(resources.GetObject("toolDaily.Image")));
			this.toolDaily.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolDaily.Name = "toolDaily";
			this.toolDaily.Size = new System.Drawing.Size(53, 22);
			this.toolDaily.Text = "Daily";
			this.toolDaily.Click += new System.EventHandler(this.menuViewSwitch_Click);
			// 
			// toolWeekly
			// 
			this.toolWeekly.Image = ((System.Drawing.Image)(resources.GetObject("toolWeekly.Image")));
			this.toolWeekly.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolWeekly.Name = "toolWeekly";
			this.toolWeekly.Size = new System.Drawing.Size(65, 22);
			this.toolWeekly.Text = "Weekly";
			this.toolWeekly.Click += new System.EventHandler(this.menuViewSwitch_Click);
			// 
			// toolMonthly
			// 
			this.toolMonthly.Image = ((System.Drawing.Image)(resources.GetObject("toolMonthly.Image")));
			this.toolMonthly.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolMonthly.Name = "toolMonthly";
			this.toolMonthly.Size = new System.Drawing.Size(72, 22);
			this.toolMonthly.Text = "Monthly";
			this.toolMonthly.Click += new System.EventHandler(this.menuViewSwitch_Click);
			// 
			// toolResSched
			// 
			this.toolResSched.Image = ((System.Drawing.Image)(resources.GetObject("toolResSched.Image")));
			this.toolResSched.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolResSched.Name = "toolResSched";
			this.toolResSched.Size = new System.Drawing.Size(79, 22);
			this.toolResSched.Text = "Scheduler";
			this.toolResSched.Click += new System.EventHandler(this.menuViewSwitch_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
			// 
			// toolSplitMode
			// 
			this.toolSplitMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolSplitMode.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolSplitMode.Name = "toolSplitMode";
			this.toolSplitMode.Size = new System.Drawing.Size(68, 22);
			this.toolSplitMode.Text = "Split mode";
			this.toolSplitMode.Click += new System.EventHandler(this.toolSplitMode_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(740, 545);
			this.Controls.Add(this.toolStripContainer1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "MainForm";
			this.Text = "CalendarGo! Demonstration";
			((System.ComponentModel.ISupportInitialize)(this.ds)).EndInit();
			this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Order matters: InitializeComponent must create the controls before they are re-docked,
		/// the view is switched, and resources are added.
		/// </summary>
		public MainForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The designer docks these to Top. Fill works because only one view is visible at a
			// time.
			resSched.Dock = DockStyle.Fill;
			week.Dock = DockStyle.Fill;
			month.Dock = DockStyle.Fill;

			// Runs before the extra resources are added, so the list shows the daily view's
			// resources.
			menuViewSwitch_Click(menuDailyCalendar, EventArgs.Empty);
			// Adds resources "0" to "39" after the ten designer ones, giving 50 in all.
			for (int i = 0; i < 40; i++) {
				resSched.Resources.Add(new Resource(i.ToString()));
			}
			for (int i = 0; i < resSched.Resources.Count; i++) {
				// Image indexes cycle through imageList1 (6 images): 0..5, 0..5, and so on.
				resSched.Resources[i].ImageIndex = i % imageList1.Images.Count;
			}
		}

		#region PrivoTra Calendars
		//
		// Demonstration of PrivoTra Calendars
		//

		BaseCalendar Current {
			// Exactly one view is checked after menuViewSwitch_Click. resSched is returned when
			// none of the other three is.
			get {
				if (menuWeeklyCalendar.Checked) {
					return week;
				}
				else if (menuDailyCalendar.Checked) {
					return cal;
				}
				else if (menuMonthlyCalendar.Checked) {
					return month;
				}
				return resSched;
			}
		}

		private void cal_SelectedDateChanged(object sender, PrivoTra.Calendars.AppointmentEventArgs e) {
			// Pre-increment, so the first event shows 1. Selection changes from any of the four
			// views raise this same counter.
			statusSelectedDate.Text = "SelectedDateChanged: " + (++selectedDateChangedCount);
		}

		private void cal_FirstHourChanged(object sender, System.EventArgs e) {
			// Receives FirstHourChanged from the daily view and FirstDateChanged or
			// FirstDateTimeChanged from the other three, so one counter covers all of them.
			statusFirstHour.Text = "FirstHourChanged: " + (++firstHourChangedCount);
		}

		private void cal_RequestAppointments(object sender, PrivoTra.Calendars.RequestAppointmentsEventArgs e) {
			statusRequest.Text = "RequestAppointments: " + (++requestAppointmentsCount);
		}

		private void cal_PaintAppointment(object sender, PrivoTra.Calendars.PaintAppointmentEventArgs args) {
			// Only the daily view raises this event. The handler draws the appointment with cal's
			// own DrawAppointment on the Graphics it is given.
			args.UserPaint = false;
			cal.DrawAppointment(args.Graphics, args.Appointment);
		}

		private void menuAbout_Click(object sender, System.EventArgs e) {
			PrivoTra.Forms.Demo.Show(false);
		}

		private void openForm(OpenedAppointment oa) {
			// Validate commits any pending edit in the focused control first. A null means no
			// appointment could be opened.
			if (oa == null || !Validate()) {
				return;
			}
			// The dialog is built for whichever view is current and is disposed when the using
			// block ends, whatever the dialog result.
			using (AppointmentForm form = new AppointmentForm(Current)) {
				form.Appointment = oa.Appointment;
				if (form.ShowDialog(this) == DialogResult.OK) {
					// Changes are accepted only on OK. Otherwise the using block disposes the
					// opened appointment without accepting it.
					oa.Accept();
				}
			}
		}

		private void menuEdit_Click(object sender, System.EventArgs e) {
			// OpenAppointment may return null, and openForm checks for that. The using block
			// disposes the opened appointment after the dialog closes, accepted or not.
			using (PrivoTra.Calendars.OpenedAppointment oa = Current.OpenAppointment()) {
				openForm(oa);
			}
		}

		private void cal_Default ( object sender, System.EventArgs e ) {
			// Raised by all four views, and takes the same path as the Edit menu.
			using ( PrivoTra.Calendars.OpenedAppointment oa = Current.OpenAppointment() ) {
				openForm(oa);
			}			          
		}
		#endregion PrivoTra Calendars

		private void menuDelete_Click ( object sender, EventArgs e ) {
			// If validation fails, nothing is deleted.
			if ( Validate() ) {
				// Iterate over a snapshot of the selection, because each Remove changes the
				// appointment collection and its selection while the loop is still walking them.
				foreach ( Appointment app in new System.Collections.Generic.List<Appointment>(Current.Appointments.Selected) ) {
					Current.Appointments.Remove(app);
				}
			}
		}

		private void menuExit_Click ( object sender, EventArgs e ) {
			this.Close();
		}

		private void menuViewProperties_Click(object sender, EventArgs e) {
			bool on = !menuProperties.Checked;
			menuProperties.Checked = on;
			// Collapsing Panel2 hides both the property grid and the resource list.
			splitContainer1.Panel2Collapsed = !on;
		}

		private void menuNew_Click ( object sender, EventArgs e ) {
			// Empties only the visible view. The other three keep their appointments.
			Current.Appointments.Clear();
		}

		private void loadFromDS ( ) {
			// MaxValue marks "no rows". With an empty file the views keep their current start
			// dates.
			DateTime result = DateTime.MaxValue;
			// Loaded rows replace the current view's appointments only. The other views keep
			// theirs but still have their start dates moved below.
			Current.Appointments.Clear();
			Appointment app;
			foreach ( Apps.AppointmentRow row in ds.Appointment ) {
				app = new Appointment();
				app.Start = row.DateBegin;
				app.End = row.DateEnd;
				app.Text = row.Text;
				// Colours are stored as ARGB ints. A null column leaves the appointment's default
				// colour.
				if ( !row.IsBusyColorNull() ) {
					app.BusyColor = Color.FromArgb(row.BusyColor);
				}
				if ( !row.IsBackColorNull() ) {
					app.BackColor = Color.FromArgb(row.BackColor);
				}
				app.AllDayEvent = row.AllDay;
				app.ResourceIndex = row.ResourceIndex;
				app.LinkWithNext = row.LinkWithNext;
				app.ToolTip = row.ToolTip;
				app.Progress = row.Progress;
				// Tracks the earliest start. For rows starting Apr 20 09:00 and Apr 18 14:00,
				// result ends as Apr 18 14:00.
				if ( app.Start < result ) {
					result = app.Start;
				}				
				Current.Appointments.Add(app);
			}
			if ( result != DateTime.MaxValue ) {
				// From the example above, the scheduler starts at Apr 18 14:00, and the other
				// three views start at Apr 18.
				this.resSched.FirstDateTime = result;
				// The day-based views take only the date part. The scheduler keeps the full start
				// time.
				this.cal.FirstDate = result.Date;
				this.week.FirstDate = result.Date;
				this.month.FirstDate = result.Date;
			}
		}

		private void saveToDS ( ) {
			// Only the current view's appointments are saved. Earlier rows are dropped.
			ds.Clear();
			Apps.AppointmentRow row;
			// Every appointment in the view is written, not only the selected ones.
			foreach ( Appointment app in Current.Appointments ) {
				row = ds.Appointment.NewAppointmentRow();
				row.Text = app.Text;
				row.DateBegin = app.Start;
				row.DateEnd = app.End;
				row.AllDay = app.AllDayEvent;
				row.LinkWithNext = app.LinkWithNext;
				row.ToolTip = app.ToolTip;
				// Color.Empty is not written, so the column stays null and loads back as the
				// default.
				if ( app.BusyColor != Color.Empty ) {
					row.BusyColor = app.BusyColor.ToArgb();
				}
				if ( app.BackColor != Color.Empty ) {
					row.BackColor = app.BackColor.ToArgb();
				}
				row.Progress = app.Progress;
				row.ResourceIndex = app.ResourceIndex;
				ds.Appointment.AddAppointmentRow(row);
			}
		}


		private void menuLoad_Click(object sender, System.EventArgs e) {
			if ( openFileDialog1.ShowDialog(this) == DialogResult.OK ) {
				// Clear first so rows from an earlier file are not merged with the new ones.
				ds.Clear();
				System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
				// The reader refuses DTDs and resolves no external resources while the file is
				// parsed.
				settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				using ( System.Xml.XmlReader reader = System.Xml.XmlReader.Create(openFileDialog1.FileName, settings) ) {
					// Reading through the configured XmlReader, rather than from the file name,
					// makes the settings above apply to the load.
					ds.ReadXml(reader);
				}
				// The freshly read rows go into whichever view is current.
				loadFromDS();
			}
		}

		private void menuSave_Click(object sender, System.EventArgs e) {
			if ( saveFileDialog1.ShowDialog(this) == DialogResult.OK ) {
				// The dataset must be refilled from the view before writing, or the file would
				// hold whatever was last loaded.
				saveToDS();
				ds.WriteXml(saveFileDialog1.FileName);
			}
		}

		private void menuViewSwitch_Click(object sender, System.EventArgs e) {
			// The sender alone picks the view. Any other sender unchecks all four, and Current
			// then falls back to resSched.
			bool d = (sender == menuDailyCalendar || sender == toolDaily);
			bool w = (sender == menuWeeklyCalendar || sender == toolWeekly);
			bool m = (sender == menuMonthlyCalendar || sender == toolMonthly);
			bool r = (sender == menuResSched || sender == toolResSched);
			menuDailyCalendar.Checked = d;
			toolDaily.Checked = d;
			menuWeeklyCalendar.Checked = w;
			toolWeekly.Checked = w;
			menuMonthlyCalendar.Checked = m;
			toolMonthly.Checked = m;
			menuResSched.Checked = r;
			toolResSched.Checked = r;
			cal.Visible = d;
			resSched.Visible = r;
			week.Visible = w;
			month.Visible = m;
			// The property grid always edits the visible view.
			propertyGrid1.SelectedObject = Current;
			// Keep the menu check in step with the newly shown view's own printing mode.
			menuSimplePrintMode.Checked = Current.PrintingMode == PrintingMode.NoBackgrounds;
			// The list is rebuilt from the new view's resources, and each check mirrors that
			// resource's Visible flag.
			resourceList.Items.Clear();
			foreach ( Resource res in Current.Resources ) {
				resourceList.Items.Add(res, res.Visible);
			}
		}

		private void cal_SplitAppointment(object sender, PrivoTra.Calendars.SplitAppointmentEventArgs args) {
			// Clears the toolbar toggle once an appointment has been split.
			toolSplitMode.Checked = false;
		}
		
		private void menuPrintPreview_Click(object sender, System.EventArgs e) {
			// Opening the preview starts a print run on printDocument. BeginPrint, PrintPage for
			// each page, and EndPrint then follow.
			printPreviewDialog.ShowDialog();
		}

		private void menuSimplePrintMode_Click(object sender, System.EventArgs e) {
			// Only Current's mode changes. Each view keeps its own mode, and menuViewSwitch_Click
			// re-syncs this check when the view changes.
			menuSimplePrintMode.Checked = !menuSimplePrintMode.Checked;
			if ( menuSimplePrintMode.Checked ) {
				this.Current.PrintingMode = PrintingMode.NoBackgrounds;
			}
			else {
				this.Current.PrintingMode = PrintingMode.Standard;
			}
		}

		private void printDocument_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e) {
			// A fresh PrintInformation for each print run, so paging state never carries over from
			// an earlier preview.
			printInfo = new PrintInformation();
			printInfo.ResourcesOnEveryPage = true;
			// Keep the current MaxDate so EndPrint can restore it. Only while it still equals
			// RootCalendar.MaxDateTime is a temporary limit set, counted from the view's first
			// date. For example, a daily FirstDate of Feb 17 gives Feb 19, and a resource
			// FirstDateTime of Apr 17 gives Jun 17.
			saveMaxDate = Current.MaxDate;
			if ( saveMaxDate == RootCalendar.MaxDateTime ) {
				DateTime max = DateTime.Today;
				if ( Current == resSched ) {
					max = resSched.FirstDateTime;
					max = max.AddMonths(2);
				}
				else if ( Current == cal ) {
					max = cal.FirstDate;
					max = max.AddDays(2);
				}
				else if ( Current == week ) {
					max = week.FirstDate;
					max = max.AddMonths(1);
				}
				else if ( Current == month ) {
					max = month.FirstDate.AddMonths(2);
				}			
				// The limit applies to the current view only and stays in place until EndPrint
				// restores the saved value.
				this.Current.MaxDate = max;
			}
		}

		private void printDocument_EndPrint(object sender, System.Drawing.Printing.PrintEventArgs e) {
			// The preview dialog is modal, so Current is still the view whose MaxDate was saved in
			// BeginPrint.
			Current.MaxDate = saveMaxDate;
		}

		private void printDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e) {
			using ( Font font = new Font("Times New Roman", 24) ) {
				// The heading lines sit at y 100, 160 and 200, all above the frame, which starts
				// at y 298.
				e.Graphics.DrawString("Go! Calendar print demo.", font, SystemBrushes.WindowText, e.PageBounds.X + 98, 100);
				if ( this.Current.PrintingMode == PrintingMode.NoBackgrounds ) {
					e.Graphics.DrawString("A simplified view.", font, SystemBrushes.WindowText, e.PageBounds.X + 98, 160);
					e.Graphics.DrawString("PrintingMode.NoBackgrounds", font, SystemBrushes.WindowText, e.PageBounds.X + 98, 200);
				}
				else {
					e.Graphics.DrawString("What You See Is What You Get", font, SystemBrushes.WindowText, e.PageBounds.X + 98, 160);
					e.Graphics.DrawString("PrintingMode.Standard", font, SystemBrushes.WindowText, e.PageBounds.X + 98, 200);
				}
			}
			// The frame sits 2 units outside the calendar bounds set below on every side: 98 vs
			// 100, 298 vs 300, width -196 vs -200, height 604 vs 600.
			e.Graphics.DrawRectangle(SystemPens.ControlText, e.PageBounds.X + 98, 298, e.PageBounds.Width - 196, 604);
			printInfo.Bounds = new Rectangle(e.PageBounds.X + 100, 300, e.PageBounds.Width - 200, 600);
			// Current draws into printInfo.Bounds. printInfo carries the paging state from one
			// PrintPage call to the next.
			Current.Print(e.Graphics, printInfo);
			// When this is false, the run ends and EndPrint follows.
			e.HasMorePages = printInfo.HasMorePage(true);
		}

		private void menuDoc_Click(object sender, EventArgs e) {
			// The help file is expected beside the executing assembly.
			string helpFile = System.IO.Path.GetDirectoryName(this.GetType().Assembly.Location);
			helpFile = System.IO.Path.Combine(helpFile, "PrivoTra.Calendars.chm");
			// ShowHelp opens the compiled help file by path, relative to the executable's folder.
			Help.ShowHelp(this, helpFile);
		}

		private void cal_GetDayInfo ( object sender, GetDayInfoEventArgs args ) {
			// Only the time of day is tested. The date part of args.Date plays no role.
			System.TimeSpan time = args.Date.TimeOfDay;
			// Both ranges are half-open. 08:00 and 12:59 count as free, 13:00 and 20:00 do not.
			if ( (new TimeSpan(8, 0, 0) <= time && time < new TimeSpan(13, 0, 0)) || (new TimeSpan(16, 0, 0) <= time && time < new TimeSpan(20, 0, 0)) ) {
				args.FreeDay = true;
			}
			else {
				args.FreeDay = false;
			}
		}

		private void toolSplitMode_Click ( object sender, EventArgs e ) {
			toolSplitMode.Checked = !toolSplitMode.Checked;
			// Split mode is set on the current view only. Switching views leaves the button as it
			// is, and cal_SplitAppointment unchecks it after a split.
			Current.SplitMode = toolSplitMode.Checked;
		}

		private void resourceList_ItemCheck ( object sender, ItemCheckEventArgs e ) {
			// ItemCheck fires before the box changes, so the new state comes from NewValue.
			// e.Index matches Current.Resources because the list is refilled in that order on
			// every view switch.
			Current.Resources[e.Index].Visible = (e.NewValue == CheckState.Checked);
		}

		/// <summary>
		/// Returns a prefix with a trailing space, or "" for a single left click. Only exactly two
		/// clicks add "Double".
		/// </summary>
		private static string GetString ( MouseEventArgs args ){
			string answer = "";
			if ( args.Button == MouseButtons.Right ) {
				answer += "Right ";
			}
			// Trace: a right double-click gives "Right Double ", a right single click gives "Right
			// ", and a left triple click gives "".
			if ( args.Clicks == 2 ) {
				answer += "Double ";
			}
			return answer;
		}

		private void cal_AppointmentClick ( object sender, AppointmentClickEventArgs e ) {
			// The appointment is added through string concatenation, so its ToString text is what
			// appears in the status bar.
			statusClicks.Text = GetString(e) + "App: " + e.Appointment;
		}

		private void cal_DateTimeClick ( object sender, DateTimeClickEventArgs e ) {
			// Example format: "Right DateTime: <date and time> Res: 1", with " AllDay" appended
			// when the click is in the all-day area.
			statusClicks.Text = GetString(e) + "DateTime: " + e.DateTime + " Res: " + e.ResourceIndex;
			if ( e.AllDayEvent ) {
				statusClicks.Text += " AllDay";
			}
		}

		private void cal_ResourceClick ( object sender, ResourceClickEventArgs e ) {
			// The literal starts with a space, so a right click shows two spaces between "Right"
			// and "Res:", and a plain left click starts with one space.
			statusClicks.Text = GetString(e) + " Res: " + e.ResourceIndex + " Col: " + e.Column;
		}
	}
}
