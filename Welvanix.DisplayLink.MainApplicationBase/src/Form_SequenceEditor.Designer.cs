namespace Welvanix.DisplayLink.MainApplicationBase
{
    partial class Form_SequenceEditor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_SequenceEditor));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ButtonSave = new System.Windows.Forms.Button();
            this.objectListView1 = new BrightIdeasSoftware.ObjectListView();
            this.olvColumn5 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumnFileName = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn2 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn3 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn4 = new BrightIdeasSoftware.OLVColumn();
            this.ButtonSaveAs = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editImageOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendItemToDisplayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.TextBoxRunTime = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.NumericIterations = new System.Windows.Forms.NumericUpDown();
            this.RadioLoopForever = new System.Windows.Forms.RadioButton();
            this.RadioLoopIterations = new System.Windows.Forms.RadioButton();
            this.ButtonSend = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NumericIterations)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(115, 12);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(362, 20);
            this.textBox1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Current Sequence:";
            // 
            // ButtonSave
            // 
            this.ButtonSave.Location = new System.Drawing.Point(402, 38);
            this.ButtonSave.Name = "ButtonSave";
            this.ButtonSave.Size = new System.Drawing.Size(75, 23);
            this.ButtonSave.TabIndex = 3;
            this.ButtonSave.Text = "Save";
            this.ButtonSave.UseVisualStyleBackColor = true;
            this.ButtonSave.Click += new System.EventHandler(this.button2_Click);
            // 
            // objectListView1
            // 
            this.objectListView1.AllColumns.Add(this.olvColumn5);
            this.objectListView1.AllColumns.Add(this.olvColumnFileName);
            this.objectListView1.AllColumns.Add(this.olvColumn2);
            this.objectListView1.AllColumns.Add(this.olvColumn3);
            this.objectListView1.AllColumns.Add(this.olvColumn4);
            this.objectListView1.CellEditActivation = BrightIdeasSoftware.ObjectListView.CellEditActivateMode.SingleClick;
            this.objectListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumn5,
            this.olvColumnFileName,
            this.olvColumn2,
            this.olvColumn3,
            this.olvColumn4});
            this.objectListView1.EmptyListMsg = "Empty Sequence";
            this.objectListView1.EmptyListMsgFont = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.objectListView1.FullRowSelect = true;
            this.objectListView1.HasCollapsibleGroups = false;
            this.objectListView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.objectListView1.HideSelection = false;
            this.objectListView1.Location = new System.Drawing.Point(12, 109);
            this.objectListView1.Name = "objectListView1";
            this.objectListView1.OwnerDraw = true;
            this.objectListView1.ShowGroups = false;
            this.objectListView1.ShowImagesOnSubItems = true;
            this.objectListView1.Size = new System.Drawing.Size(465, 316);
            this.objectListView1.TabIndex = 4;
            this.objectListView1.UseCompatibleStateImageBehavior = false;
            this.objectListView1.View = System.Windows.Forms.View.Details;
            this.objectListView1.CellRightClick += new System.EventHandler<BrightIdeasSoftware.CellRightClickEventArgs>(this.objectListView1_CellRightClick);
            // 
            // olvColumn5
            // 
            this.olvColumn5.IsEditable = false;
            this.olvColumn5.IsTileViewColumn = true;
            this.olvColumn5.Text = "#";
            this.olvColumn5.Width = 27;
            // 
            // olvColumnFileName
            // 
            this.olvColumnFileName.AspectName = "";
            this.olvColumnFileName.FillsFreeSpace = true;
            this.olvColumnFileName.IsTileViewColumn = true;
            this.olvColumnFileName.Text = "File Name";
            this.olvColumnFileName.Width = 140;
            // 
            // olvColumn2
            // 
            this.olvColumn2.AspectName = "";
            this.olvColumn2.IsTileViewColumn = true;
            this.olvColumn2.Text = "Duration";
            this.olvColumn2.Width = 90;
            // 
            // olvColumn3
            // 
            this.olvColumn3.AspectName = "";
            this.olvColumn3.IsTileViewColumn = true;
            this.olvColumn3.Text = "Incoming Transition";
            this.olvColumn3.Width = 110;
            // 
            // olvColumn4
            // 
            this.olvColumn4.IsTileViewColumn = true;
            this.olvColumn4.Text = "Transition Time";
            this.olvColumn4.Width = 90;
            // 
            // ButtonSaveAs
            // 
            this.ButtonSaveAs.Location = new System.Drawing.Point(321, 38);
            this.ButtonSaveAs.Name = "ButtonSaveAs";
            this.ButtonSaveAs.Size = new System.Drawing.Size(75, 23);
            this.ButtonSaveAs.TabIndex = 6;
            this.ButtonSaveAs.Text = "Save As";
            this.ButtonSaveAs.UseVisualStyleBackColor = true;
            this.ButtonSaveAs.Click += new System.EventHandler(this.button4_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.deleteToolStripMenuItem,
            this.editImageOptionsToolStripMenuItem,
            this.sendItemToDisplayToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(186, 92);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(185, 22);
            this.toolStripMenuItem1.Text = "Add Item";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // editImageOptionsToolStripMenuItem
            // 
            this.editImageOptionsToolStripMenuItem.Name = "editImageOptionsToolStripMenuItem";
            this.editImageOptionsToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.editImageOptionsToolStripMenuItem.Text = "Edit Image Options";
            this.editImageOptionsToolStripMenuItem.Click += new System.EventHandler(this.editImageOptionsToolStripMenuItem_Click);
            // 
            // sendItemToDisplayToolStripMenuItem
            // 
            this.sendItemToDisplayToolStripMenuItem.Name = "sendItemToDisplayToolStripMenuItem";
            this.sendItemToDisplayToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.sendItemToDisplayToolStripMenuItem.Text = "Send Item To Display";
            this.sendItemToDisplayToolStripMenuItem.Click += new System.EventHandler(this.sendItemToDisplayToolStripMenuItem_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(322, 434);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Runtime:";
            // 
            // TextBoxRunTime
            // 
            this.TextBoxRunTime.Location = new System.Drawing.Point(377, 431);
            this.TextBoxRunTime.Name = "TextBoxRunTime";
            this.TextBoxRunTime.ReadOnly = true;
            this.TextBoxRunTime.Size = new System.Drawing.Size(100, 20);
            this.TextBoxRunTime.TabIndex = 8;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.NumericIterations);
            this.groupBox1.Controls.Add(this.RadioLoopForever);
            this.groupBox1.Controls.Add(this.RadioLoopIterations);
            this.groupBox1.Location = new System.Drawing.Point(115, 38);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 65);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Looping";
            // 
            // NumericIterations
            // 
            this.NumericIterations.Location = new System.Drawing.Point(88, 19);
            this.NumericIterations.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NumericIterations.Name = "NumericIterations";
            this.NumericIterations.Size = new System.Drawing.Size(62, 20);
            this.NumericIterations.TabIndex = 2;
            this.NumericIterations.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NumericIterations.ValueChanged += new System.EventHandler(this.NumericIterations_ValueChanged);
            // 
            // RadioLoopForever
            // 
            this.RadioLoopForever.AutoSize = true;
            this.RadioLoopForever.Location = new System.Drawing.Point(11, 42);
            this.RadioLoopForever.Name = "RadioLoopForever";
            this.RadioLoopForever.Size = new System.Drawing.Size(61, 17);
            this.RadioLoopForever.TabIndex = 1;
            this.RadioLoopForever.TabStop = true;
            this.RadioLoopForever.Text = "Forever";
            this.RadioLoopForever.UseVisualStyleBackColor = true;
            this.RadioLoopForever.CheckedChanged += new System.EventHandler(this.RadioLoopForever_CheckedChanged);
            // 
            // RadioLoopIterations
            // 
            this.RadioLoopIterations.AutoSize = true;
            this.RadioLoopIterations.Location = new System.Drawing.Point(11, 19);
            this.RadioLoopIterations.Name = "RadioLoopIterations";
            this.RadioLoopIterations.Size = new System.Drawing.Size(71, 17);
            this.RadioLoopIterations.TabIndex = 0;
            this.RadioLoopIterations.TabStop = true;
            this.RadioLoopIterations.Text = "Iterations:";
            this.RadioLoopIterations.UseVisualStyleBackColor = true;
            this.RadioLoopIterations.CheckedChanged += new System.EventHandler(this.RadioLoopIterations_CheckedChanged);
            // 
            // ButtonSend
            // 
            this.ButtonSend.Location = new System.Drawing.Point(16, 38);
            this.ButtonSend.Name = "ButtonSend";
            this.ButtonSend.Size = new System.Drawing.Size(75, 23);
            this.ButtonSend.TabIndex = 10;
            this.ButtonSend.Text = "Send";
            this.ButtonSend.UseVisualStyleBackColor = true;
            this.ButtonSend.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(12, 429);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 11;
            this.button3.Text = "Add Item";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            this.button1.Location = new System.Drawing.Point(93, 429);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 12;
            this.button1.Text = "Open";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Form_SequenceEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(739, 616);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.ButtonSend);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.objectListView1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ButtonSaveAs);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TextBoxRunTime);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.ButtonSave);
            this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HideOnClose = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form_SequenceEditor";
            this.Text = "Sequence Editor";
            this.Load += new System.EventHandler(this.Form_SequenceEditor_Load);
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NumericIterations)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button ButtonSave;
        private BrightIdeasSoftware.ObjectListView objectListView1;
        private BrightIdeasSoftware.OLVColumn olvColumnFileName;
        private BrightIdeasSoftware.OLVColumn olvColumn2;
        private BrightIdeasSoftware.OLVColumn olvColumn3;
        private BrightIdeasSoftware.OLVColumn olvColumn4;
        private BrightIdeasSoftware.OLVColumn olvColumn5;
        private System.Windows.Forms.Button ButtonSaveAs;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TextBoxRunTime;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown NumericIterations;
        private System.Windows.Forms.RadioButton RadioLoopForever;
        private System.Windows.Forms.RadioButton RadioLoopIterations;
        private System.Windows.Forms.ToolStripMenuItem editImageOptionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem sendItemToDisplayToolStripMenuItem;
        private System.Windows.Forms.Button ButtonSend;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button1;
    }
}
