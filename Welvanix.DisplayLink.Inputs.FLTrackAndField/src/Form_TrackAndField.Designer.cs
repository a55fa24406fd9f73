namespace Welvanix.DisplayLink.Inputs.FLTrackAndField
{
	partial class Form_TrackAndField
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
			this.components = new System.ComponentModel.Container();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.groupBoxFL = new System.Windows.Forms.GroupBox();
			this.dataGridViewFL = new System.Windows.Forms.DataGridView();
			this.labelFLTime = new System.Windows.Forms.Label();
			this.labelFLEvent = new System.Windows.Forms.Label();
			this.groupBoxHT = new System.Windows.Forms.GroupBox();
			this.dataGridViewHT = new System.Windows.Forms.DataGridView();
			this.labelHTEvent = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.groupBoxFL.SuspendLayout();
			this.groupBoxHT.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.splitContainer1.Panel1.Controls.Add(this.groupBoxFL);
			this.splitContainer1.Panel2.Controls.Add(this.groupBoxHT);
			this.splitContainer1.Size = new System.Drawing.Size(600, 460);
			this.splitContainer1.SplitterDistance = 230;
			// 
			// groupBoxFL
			// 
			this.groupBoxFL.Controls.Add(this.dataGridViewFL);
			this.groupBoxFL.Controls.Add(this.labelFLTime);
			this.groupBoxFL.Controls.Add(this.labelFLEvent);
			this.groupBoxFL.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxFL.Name = "groupBoxFL";
			this.groupBoxFL.Text = "FinishLynx";
			// 
			// dataGridViewFL
			// 
			this.dataGridViewFL.AllowUserToAddRows = false;
			this.dataGridViewFL.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridViewFL.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewFL.Name = "dataGridViewFL";
			this.dataGridViewFL.ReadOnly = true;
			// 
			// labelFLTime
			// 
			this.labelFLTime.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelFLTime.Name = "labelFLTime";
			this.labelFLTime.Size = new System.Drawing.Size(600, 20);
			// 
			// labelFLEvent
			// 
			this.labelFLEvent.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelFLEvent.Name = "labelFLEvent";
			this.labelFLEvent.Size = new System.Drawing.Size(600, 20);
			// 
			// groupBoxHT
			// 
			this.groupBoxHT.Controls.Add(this.dataGridViewHT);
			this.groupBoxHT.Controls.Add(this.labelHTEvent);
			this.groupBoxHT.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxHT.Name = "groupBoxHT";
			this.groupBoxHT.Text = "HyTek";
			// 
			// dataGridViewHT
			// 
			this.dataGridViewHT.AllowUserToAddRows = false;
			this.dataGridViewHT.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridViewHT.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewHT.Name = "dataGridViewHT";
			this.dataGridViewHT.ReadOnly = true;
			// 
			// labelHTEvent
			// 
			this.labelHTEvent.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelHTEvent.Name = "labelHTEvent";
			this.labelHTEvent.Size = new System.Drawing.Size(600, 20);
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// Form_TrackAndField
			// 
			this.ClientSize = new System.Drawing.Size(600, 460);
			this.Controls.Add(this.splitContainer1);
			this.Name = "Form_TrackAndField";
			this.TabText = "Track and Field";
			this.Text = "Track and Field";
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.groupBoxFL.ResumeLayout(false);
			this.groupBoxHT.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.GroupBox groupBoxFL;
		private System.Windows.Forms.DataGridView dataGridViewFL;
		private System.Windows.Forms.Label labelFLTime;
		private System.Windows.Forms.Label labelFLEvent;
		private System.Windows.Forms.GroupBox groupBoxHT;
		private System.Windows.Forms.DataGridView dataGridViewHT;
		private System.Windows.Forms.Label labelHTEvent;
		private System.Windows.Forms.Timer timer1;
	}
}
