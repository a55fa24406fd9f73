namespace Welvanix.DisplayLink.MainApplicationBase
{
  partial class Form_LiveVideo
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_LiveVideo));
      this.ButtonStartFirst = new System.Windows.Forms.Button();
      this.ButtonStopFirst = new System.Windows.Forms.Button();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.RadioButtonFirst4 = new System.Windows.Forms.RadioButton();
      this.RadioButtonFirst3 = new System.Windows.Forms.RadioButton();
      this.RadioButtonFirst2 = new System.Windows.Forms.RadioButton();
      this.RadioButtonFirst1 = new System.Windows.Forms.RadioButton();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.RadioButtonSecond4 = new System.Windows.Forms.RadioButton();
      this.RadioButtonSecond3 = new System.Windows.Forms.RadioButton();
      this.RadioButtonSecond2 = new System.Windows.Forms.RadioButton();
      this.RadioButtonSecond1 = new System.Windows.Forms.RadioButton();
      this.ButtonStopSecond = new System.Windows.Forms.Button();
      this.ButtonStartSecond = new System.Windows.Forms.Button();
      this.GroupBoxFirstOutput = new System.Windows.Forms.GroupBox();
      this.GroupBoxSecondOutput = new System.Windows.Forms.GroupBox();
      this.GroupBoxThirdOutput = new System.Windows.Forms.GroupBox();
      this.ButtonStartThird = new System.Windows.Forms.Button();
      this.ButtonStopThird = new System.Windows.Forms.Button();
      this.groupBox4 = new System.Windows.Forms.GroupBox();
      this.RadioButtonThird4 = new System.Windows.Forms.RadioButton();
      this.RadioButtonThird3 = new System.Windows.Forms.RadioButton();
      this.RadioButtonThird2 = new System.Windows.Forms.RadioButton();
      this.RadioButtonThird1 = new System.Windows.Forms.RadioButton();
      this.GroupBoxFourthOutput = new System.Windows.Forms.GroupBox();
      this.ButtonStartFourth = new System.Windows.Forms.Button();
      this.ButtonStopFourth = new System.Windows.Forms.Button();
      this.groupBox6 = new System.Windows.Forms.GroupBox();
      this.RadioButtonFourth4 = new System.Windows.Forms.RadioButton();
      this.RadioButtonFourth3 = new System.Windows.Forms.RadioButton();
      this.RadioButtonFourth2 = new System.Windows.Forms.RadioButton();
      this.RadioButtonFourth1 = new System.Windows.Forms.RadioButton();
      this.groupBox1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.GroupBoxFirstOutput.SuspendLayout();
      this.GroupBoxSecondOutput.SuspendLayout();
      this.GroupBoxThirdOutput.SuspendLayout();
      this.groupBox4.SuspendLayout();
      this.GroupBoxFourthOutput.SuspendLayout();
      this.groupBox6.SuspendLayout();
      this.SuspendLayout();
      // 
      // ButtonStartFirst
      // 
      this.ButtonStartFirst.BackColor = System.Drawing.Color.PaleGreen;
      this.ButtonStartFirst.Location = new System.Drawing.Point(6, 19);
      this.ButtonStartFirst.Name = "ButtonStartFirst";
      this.ButtonStartFirst.Size = new System.Drawing.Size(75, 75);
      this.ButtonStartFirst.TabIndex = 0;
      this.ButtonStartFirst.Text = "Start Live Video";
      this.ButtonStartFirst.UseVisualStyleBackColor = false;
      this.ButtonStartFirst.Click += new System.EventHandler(this.ButtonStartFirst_Click);
      // 
      // ButtonStopFirst
      // 
      this.ButtonStopFirst.BackColor = System.Drawing.Color.LightCoral;
      this.ButtonStopFirst.Location = new System.Drawing.Point(87, 19);
      this.ButtonStopFirst.Name = "ButtonStopFirst";
      this.ButtonStopFirst.Size = new System.Drawing.Size(75, 75);
      this.ButtonStopFirst.TabIndex = 1;
      this.ButtonStopFirst.Text = "Stop Live Video";
      this.ButtonStopFirst.UseVisualStyleBackColor = false;
      this.ButtonStopFirst.Click += new System.EventHandler(this.ButtonStopFirst_Click);
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.RadioButtonFirst4);
      this.groupBox1.Controls.Add(this.RadioButtonFirst3);
      this.groupBox1.Controls.Add(this.RadioButtonFirst2);
      this.groupBox1.Controls.Add(this.RadioButtonFirst1);
      this.groupBox1.Location = new System.Drawing.Point(168, 19);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(232, 75);
      this.groupBox1.TabIndex = 2;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Input";
      // 
      // RadioButtonFirst4
      // 
      this.RadioButtonFirst4.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonFirst4.Location = new System.Drawing.Point(174, 19);
      this.RadioButtonFirst4.Name = "RadioButtonFirst4";
      this.RadioButtonFirst4.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonFirst4.TabIndex = 3;
      this.RadioButtonFirst4.Tag = "3";
      this.RadioButtonFirst4.Text = "3";
      this.RadioButtonFirst4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonFirst4.UseVisualStyleBackColor = true;
      this.RadioButtonFirst4.CheckedChanged += new System.EventHandler(this.RadioButtonsFirst_CheckedChanged);
      // 
      // RadioButtonFirst3
      // 
      this.RadioButtonFirst3.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonFirst3.Location = new System.Drawing.Point(118, 19);
      this.RadioButtonFirst3.Name = "RadioButtonFirst3";
      this.RadioButtonFirst3.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonFirst3.TabIndex = 2;
      this.RadioButtonFirst3.Tag = "2";
      this.RadioButtonFirst3.Text = "2";
      this.RadioButtonFirst3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonFirst3.UseVisualStyleBackColor = true;
      this.RadioButtonFirst3.CheckedChanged += new System.EventHandler(this.RadioButtonsFirst_CheckedChanged);
      // 
      // RadioButtonFirst2
      // 
      this.RadioButtonFirst2.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonFirst2.Location = new System.Drawing.Point(62, 19);
      this.RadioButtonFirst2.Name = "RadioButtonFirst2";
      this.RadioButtonFirst2.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonFirst2.TabIndex = 1;
      this.RadioButtonFirst2.Tag = "1";
      this.RadioButtonFirst2.Text = "1";
      this.RadioButtonFirst2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonFirst2.UseVisualStyleBackColor = true;
      this.RadioButtonFirst2.CheckedChanged += new System.EventHandler(this.RadioButtonsFirst_CheckedChanged);
      // 
      // RadioButtonFirst1
      // 
      this.RadioButtonFirst1.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonFirst1.Checked = true;
      this.RadioButtonFirst1.Location = new System.Drawing.Point(6, 19);
      this.RadioButtonFirst1.Name = "RadioButtonFirst1";
      this.RadioButtonFirst1.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonFirst1.TabIndex = 0;
      this.RadioButtonFirst1.TabStop = true;
      this.RadioButtonFirst1.Tag = "0";
      this.RadioButtonFirst1.Text = "0";
      this.RadioButtonFirst1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonFirst1.UseVisualStyleBackColor = true;
      this.RadioButtonFirst1.CheckedChanged += new System.EventHandler(this.RadioButtonsFirst_CheckedChanged);
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.RadioButtonSecond4);
      this.groupBox2.Controls.Add(this.RadioButtonSecond3);
      this.groupBox2.Controls.Add(this.RadioButtonSecond2);
      this.groupBox2.Controls.Add(this.RadioButtonSecond1);
      this.groupBox2.Location = new System.Drawing.Point(168, 19);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(232, 75);
      this.groupBox2.TabIndex = 5;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Input";
      // 
      // RadioButtonSecond4
      // 
      this.RadioButtonSecond4.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonSecond4.Location = new System.Drawing.Point(174, 19);
      this.RadioButtonSecond4.Name = "RadioButtonSecond4";
      this.RadioButtonSecond4.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonSecond4.TabIndex = 3;
      this.RadioButtonSecond4.Tag = "3";
      this.RadioButtonSecond4.Text = "3";
      this.RadioButtonSecond4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonSecond4.UseVisualStyleBackColor = true;
      this.RadioButtonSecond4.CheckedChanged += new System.EventHandler(this.RadioButtonsSecond_CheckedChanged);
      // 
      // RadioButtonSecond3
      // 
      this.RadioButtonSecond3.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonSecond3.Location = new System.Drawing.Point(118, 19);
      this.RadioButtonSecond3.Name = "RadioButtonSecond3";
      this.RadioButtonSecond3.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonSecond3.TabIndex = 2;
      this.RadioButtonSecond3.Tag = "2";
      this.RadioButtonSecond3.Text = "2";
      this.RadioButtonSecond3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonSecond3.UseVisualStyleBackColor = true;
      this.RadioButtonSecond3.CheckedChanged += new System.EventHandler(this.RadioButtonsSecond_CheckedChanged);
      // 
      // RadioButtonSecond2
      // 
      this.RadioButtonSecond2.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonSecond2.Checked = true;
      this.RadioButtonSecond2.Location = new System.Drawing.Point(62, 19);
      this.RadioButtonSecond2.Name = "RadioButtonSecond2";
      this.RadioButtonSecond2.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonSecond2.TabIndex = 1;
      this.RadioButtonSecond2.TabStop = true;
      this.RadioButtonSecond2.Tag = "1";
      this.RadioButtonSecond2.Text = "1";
      this.RadioButtonSecond2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonSecond2.UseVisualStyleBackColor = true;
      this.RadioButtonSecond2.CheckedChanged += new System.EventHandler(this.RadioButtonsSecond_CheckedChanged);
      // 
      // RadioButtonSecond1
      // 
      this.RadioButtonSecond1.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonSecond1.Location = new System.Drawing.Point(6, 19);
      this.RadioButtonSecond1.Name = "RadioButtonSecond1";
      this.RadioButtonSecond1.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonSecond1.TabIndex = 0;
      this.RadioButtonSecond1.Tag = "0";
      this.RadioButtonSecond1.Text = "0";
      this.RadioButtonSecond1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonSecond1.UseVisualStyleBackColor = true;
      this.RadioButtonSecond1.CheckedChanged += new System.EventHandler(this.RadioButtonsSecond_CheckedChanged);
      // 
      // ButtonStopSecond
      // 
      this.ButtonStopSecond.BackColor = System.Drawing.Color.LightCoral;
      this.ButtonStopSecond.Location = new System.Drawing.Point(87, 19);
      this.ButtonStopSecond.Name = "ButtonStopSecond";
      this.ButtonStopSecond.Size = new System.Drawing.Size(75, 75);
      this.ButtonStopSecond.TabIndex = 4;
      this.ButtonStopSecond.Text = "Stop Live Video";
      this.ButtonStopSecond.UseVisualStyleBackColor = false;
      this.ButtonStopSecond.Click += new System.EventHandler(this.ButtonStopSecond_Click);
      // 
      // ButtonStartSecond
      // 
      this.ButtonStartSecond.BackColor = System.Drawing.Color.PaleGreen;
      this.ButtonStartSecond.Location = new System.Drawing.Point(6, 19);
      this.ButtonStartSecond.Name = "ButtonStartSecond";
      this.ButtonStartSecond.Size = new System.Drawing.Size(75, 75);
      this.ButtonStartSecond.TabIndex = 3;
      this.ButtonStartSecond.Text = "Start Live Video";
      this.ButtonStartSecond.UseVisualStyleBackColor = false;
      this.ButtonStartSecond.Click += new System.EventHandler(this.ButtonStartSecond_Click);
      // 
      // GroupBoxFirstOutput
      // 
      this.GroupBoxFirstOutput.Controls.Add(this.ButtonStartFirst);
      this.GroupBoxFirstOutput.Controls.Add(this.ButtonStopFirst);
      this.GroupBoxFirstOutput.Controls.Add(this.groupBox1);
      this.GroupBoxFirstOutput.Location = new System.Drawing.Point(12, 12);
      this.GroupBoxFirstOutput.Name = "GroupBoxFirstOutput";
      this.GroupBoxFirstOutput.Size = new System.Drawing.Size(408, 101);
      this.GroupBoxFirstOutput.TabIndex = 6;
      this.GroupBoxFirstOutput.TabStop = false;
      this.GroupBoxFirstOutput.Text = "groupBox3";
      // 
      // GroupBoxSecondOutput
      // 
      this.GroupBoxSecondOutput.Controls.Add(this.ButtonStartSecond);
      this.GroupBoxSecondOutput.Controls.Add(this.ButtonStopSecond);
      this.GroupBoxSecondOutput.Controls.Add(this.groupBox2);
      this.GroupBoxSecondOutput.Location = new System.Drawing.Point(12, 119);
      this.GroupBoxSecondOutput.Name = "GroupBoxSecondOutput";
      this.GroupBoxSecondOutput.Size = new System.Drawing.Size(408, 106);
      this.GroupBoxSecondOutput.TabIndex = 7;
      this.GroupBoxSecondOutput.TabStop = false;
      this.GroupBoxSecondOutput.Text = "groupBox4";
      this.GroupBoxSecondOutput.Visible = false;
      // 
      // GroupBoxThirdOutput
      // 
      this.GroupBoxThirdOutput.Controls.Add(this.ButtonStartThird);
      this.GroupBoxThirdOutput.Controls.Add(this.ButtonStopThird);
      this.GroupBoxThirdOutput.Controls.Add(this.groupBox4);
      this.GroupBoxThirdOutput.Location = new System.Drawing.Point(12, 231);
      this.GroupBoxThirdOutput.Name = "GroupBoxThirdOutput";
      this.GroupBoxThirdOutput.Size = new System.Drawing.Size(408, 106);
      this.GroupBoxThirdOutput.TabIndex = 8;
      this.GroupBoxThirdOutput.TabStop = false;
      this.GroupBoxThirdOutput.Text = "groupBox4";
      this.GroupBoxThirdOutput.Visible = false;
      // 
      // ButtonStartThird
      // 
      this.ButtonStartThird.BackColor = System.Drawing.Color.PaleGreen;
      this.ButtonStartThird.Location = new System.Drawing.Point(6, 19);
      this.ButtonStartThird.Name = "ButtonStartThird";
      this.ButtonStartThird.Size = new System.Drawing.Size(75, 75);
      this.ButtonStartThird.TabIndex = 3;
      this.ButtonStartThird.Text = "Start Live Video";
      this.ButtonStartThird.UseVisualStyleBackColor = false;
      this.ButtonStartThird.Click += new System.EventHandler(this.ButtonStartThird_Click);
      // 
      // ButtonStopThird
      // 
      this.ButtonStopThird.BackColor = System.Drawing.Color.LightCoral;
      this.ButtonStopThird.Location = new System.Drawing.Point(87, 19);
      this.ButtonStopThird.Name = "ButtonStopThird";
      this.ButtonStopThird.Size = new System.Drawing.Size(75, 75);
      this.ButtonStopThird.TabIndex = 4;
      this.ButtonStopThird.Text = "Stop Live Video";
      this.ButtonStopThird.UseVisualStyleBackColor = false;
      this.ButtonStopThird.Click += new System.EventHandler(this.ButtonStopThird_Click);
      // 
      // groupBox4
      // 
      this.groupBox4.Controls.Add(this.RadioButtonThird4);
      this.groupBox4.Controls.Add(this.RadioButtonThird3);
      this.groupBox4.Controls.Add(this.RadioButtonThird2);
      this.groupBox4.Controls.Add(this.RadioButtonThird1);
      this.groupBox4.Location = new System.Drawing.Point(168, 19);
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.Size = new System.Drawing.Size(232, 75);
      this.groupBox4.TabIndex = 5;
      this.groupBox4.TabStop = false;
      this.groupBox4.Text = "Input";
      // 
      // RadioButtonThird4
      // 
      this.RadioButtonThird4.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonThird4.Location = new System.Drawing.Point(174, 19);
      this.RadioButtonThird4.Name = "RadioButtonThird4";
      this.RadioButtonThird4.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonThird4.TabIndex = 3;
      this.RadioButtonThird4.Tag = "3";
      this.RadioButtonThird4.Text = "3";
      this.RadioButtonThird4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonThird4.UseVisualStyleBackColor = true;
      this.RadioButtonThird4.CheckedChanged += new System.EventHandler(this.RadioButtonThird1_CheckedChanged);
      // 
      // RadioButtonThird3
      // 
      this.RadioButtonThird3.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonThird3.Checked = true;
      this.RadioButtonThird3.Location = new System.Drawing.Point(118, 19);
      this.RadioButtonThird3.Name = "RadioButtonThird3";
      this.RadioButtonThird3.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonThird3.TabIndex = 2;
      this.RadioButtonThird3.TabStop = true;
      this.RadioButtonThird3.Tag = "2";
      this.RadioButtonThird3.Text = "2";
      this.RadioButtonThird3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonThird3.UseVisualStyleBackColor = true;
      this.RadioButtonThird3.CheckedChanged += new System.EventHandler(this.RadioButtonThird1_CheckedChanged);
      // 
      // RadioButtonThird2
      // 
      this.RadioButtonThird2.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonThird2.Location = new System.Drawing.Point(62, 19);
      this.RadioButtonThird2.Name = "RadioButtonThird2";
      this.RadioButtonThird2.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonThird2.TabIndex = 1;
      this.RadioButtonThird2.Tag = "1";
      this.RadioButtonThird2.Text = "1";
      this.RadioButtonThird2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonThird2.UseVisualStyleBackColor = true;
      this.RadioButtonThird2.CheckedChanged += new System.EventHandler(this.RadioButtonThird1_CheckedChanged);
      // 
      // RadioButtonThird1
      // 
      this.RadioButtonThird1.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonThird1.Location = new System.Drawing.Point(6, 19);
      this.RadioButtonThird1.Name = "RadioButtonThird1";
      this.RadioButtonThird1.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonThird1.TabIndex = 0;
      this.RadioButtonThird1.Tag = "0";
      this.RadioButtonThird1.Text = "0";
      this.RadioButtonThird1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonThird1.UseVisualStyleBackColor = true;
      this.RadioButtonThird1.CheckedChanged += new System.EventHandler(this.RadioButtonThird1_CheckedChanged);
      // 
      // GroupBoxFourthOutput
      // 
      this.GroupBoxFourthOutput.Controls.Add(this.ButtonStartFourth);
      this.GroupBoxFourthOutput.Controls.Add(this.ButtonStopFourth);
      this.GroupBoxFourthOutput.Controls.Add(this.groupBox6);
      this.GroupBoxFourthOutput.Location = new System.Drawing.Point(12, 343);
      this.GroupBoxFourthOutput.Name = "GroupBoxFourthOutput";
      this.GroupBoxFourthOutput.Size = new System.Drawing.Size(408, 106);
      this.GroupBoxFourthOutput.TabIndex = 8;
      this.GroupBoxFourthOutput.TabStop = false;
      this.GroupBoxFourthOutput.Text = "groupBox4";
      this.GroupBoxFourthOutput.Visible = false;
      // 
      // ButtonStartFourth
      // 
      this.ButtonStartFourth.BackColor = System.Drawing.Color.PaleGreen;
      this.ButtonStartFourth.Location = new System.Drawing.Point(6, 19);
      this.ButtonStartFourth.Name = "ButtonStartFourth";
      this.ButtonStartFourth.Size = new System.Drawing.Size(75, 75);
      this.ButtonStartFourth.TabIndex = 3;
      this.ButtonStartFourth.Text = "Start Live Video";
      this.ButtonStartFourth.UseVisualStyleBackColor = false;
      this.ButtonStartFourth.Click += new System.EventHandler(this.ButtonStartFourth_Click);
      // 
      // ButtonStopFourth
      // 
      this.ButtonStopFourth.BackColor = System.Drawing.Color.LightCoral;
      this.ButtonStopFourth.Location = new System.Drawing.Point(87, 19);
      this.ButtonStopFourth.Name = "ButtonStopFourth";
      this.ButtonStopFourth.Size = new System.Drawing.Size(75, 75);
      this.ButtonStopFourth.TabIndex = 4;
      this.ButtonStopFourth.Text = "Stop Live Video";
      this.ButtonStopFourth.UseVisualStyleBackColor = false;
      this.ButtonStopFourth.Click += new System.EventHandler(this.ButtonStopFourth_Click);
      // 
      // groupBox6
      // 
      this.groupBox6.Controls.Add(this.RadioButtonFourth4);
      this.groupBox6.Controls.Add(this.RadioButtonFourth3);
      this.groupBox6.Controls.Add(this.RadioButtonFourth2);
      this.groupBox6.Controls.Add(this.RadioButtonFourth1);
      this.groupBox6.Location = new System.Drawing.Point(168, 19);
      this.groupBox6.Name = "groupBox6";
      this.groupBox6.Size = new System.Drawing.Size(232, 75);
      this.groupBox6.TabIndex = 5;
      this.groupBox6.TabStop = false;
      this.groupBox6.Text = "Input";
      // 
      // RadioButtonFourth4
      // 
      this.RadioButtonFourth4.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonFourth4.Checked = true;
      this.RadioButtonFourth4.Location = new System.Drawing.Point(174, 19);
      this.RadioButtonFourth4.Name = "RadioButtonFourth4";
      this.RadioButtonFourth4.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonFourth4.TabIndex = 3;
      this.RadioButtonFourth4.TabStop = true;
      this.RadioButtonFourth4.Tag = "3";
      this.RadioButtonFourth4.Text = "3";
      this.RadioButtonFourth4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonFourth4.UseVisualStyleBackColor = true;
      this.RadioButtonFourth4.CheckedChanged += new System.EventHandler(this.RadioButtonFourth1_CheckedChanged);
      // 
      // RadioButtonFourth3
      // 
      this.RadioButtonFourth3.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonFourth3.Location = new System.Drawing.Point(118, 19);
      this.RadioButtonFourth3.Name = "RadioButtonFourth3";
      this.RadioButtonFourth3.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonFourth3.TabIndex = 2;
      this.RadioButtonFourth3.Tag = "2";
      this.RadioButtonFourth3.Text = "2";
      this.RadioButtonFourth3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonFourth3.UseVisualStyleBackColor = true;
      this.RadioButtonFourth3.CheckedChanged += new System.EventHandler(this.RadioButtonFourth1_CheckedChanged);
      // 
      // RadioButtonFourth2
      // 
      this.RadioButtonFourth2.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonFourth2.Location = new System.Drawing.Point(62, 19);
      this.RadioButtonFourth2.Name = "RadioButtonFourth2";
      this.RadioButtonFourth2.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonFourth2.TabIndex = 1;
      this.RadioButtonFourth2.Tag = "1";
      this.RadioButtonFourth2.Text = "1";
      this.RadioButtonFourth2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonFourth2.UseVisualStyleBackColor = true;
      this.RadioButtonFourth2.CheckedChanged += new System.EventHandler(this.RadioButtonFourth1_CheckedChanged);
      // 
      // RadioButtonFourth1
      // 
      this.RadioButtonFourth1.Appearance = System.Windows.Forms.Appearance.Button;
      this.RadioButtonFourth1.Location = new System.Drawing.Point(6, 19);
      this.RadioButtonFourth1.Name = "RadioButtonFourth1";
      this.RadioButtonFourth1.Size = new System.Drawing.Size(50, 50);
      this.RadioButtonFourth1.TabIndex = 0;
      this.RadioButtonFourth1.Tag = "0";
      this.RadioButtonFourth1.Text = "0";
      this.RadioButtonFourth1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.RadioButtonFourth1.UseVisualStyleBackColor = true;
      this.RadioButtonFourth1.CheckedChanged += new System.EventHandler(this.RadioButtonFourth1_CheckedChanged);
      // 
      // Form_LiveVideo
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(586, 465);
      this.Controls.Add(this.GroupBoxFourthOutput);
      this.Controls.Add(this.GroupBoxThirdOutput);
      this.Controls.Add(this.GroupBoxSecondOutput);
      this.Controls.Add(this.GroupBoxFirstOutput);
      this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.HideOnClose = true;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "Form_LiveVideo";
      this.Text = "Live Video";
      this.groupBox1.ResumeLayout(false);
      this.groupBox2.ResumeLayout(false);
      this.GroupBoxFirstOutput.ResumeLayout(false);
      this.GroupBoxSecondOutput.ResumeLayout(false);
      this.GroupBoxThirdOutput.ResumeLayout(false);
      this.groupBox4.ResumeLayout(false);
      this.GroupBoxFourthOutput.ResumeLayout(false);
      this.groupBox6.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.Button ButtonStartFirst;
    private System.Windows.Forms.Button ButtonStopFirst;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.RadioButton RadioButtonFirst4;
    private System.Windows.Forms.RadioButton RadioButtonFirst3;
    private System.Windows.Forms.RadioButton RadioButtonFirst2;
    private System.Windows.Forms.RadioButton RadioButtonFirst1;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.RadioButton RadioButtonSecond4;
    private System.Windows.Forms.RadioButton RadioButtonSecond3;
    private System.Windows.Forms.RadioButton RadioButtonSecond2;
    private System.Windows.Forms.RadioButton RadioButtonSecond1;
    private System.Windows.Forms.Button ButtonStopSecond;
    private System.Windows.Forms.Button ButtonStartSecond;
    private System.Windows.Forms.GroupBox GroupBoxFirstOutput;
    private System.Windows.Forms.GroupBox GroupBoxSecondOutput;
    private System.Windows.Forms.GroupBox GroupBoxThirdOutput;
    private System.Windows.Forms.Button ButtonStartThird;
    private System.Windows.Forms.Button ButtonStopThird;
    private System.Windows.Forms.GroupBox groupBox4;
    private System.Windows.Forms.RadioButton RadioButtonThird4;
    private System.Windows.Forms.RadioButton RadioButtonThird3;
    private System.Windows.Forms.RadioButton RadioButtonThird2;
    private System.Windows.Forms.RadioButton RadioButtonThird1;
    private System.Windows.Forms.GroupBox GroupBoxFourthOutput;
    private System.Windows.Forms.Button ButtonStartFourth;
    private System.Windows.Forms.Button ButtonStopFourth;
    private System.Windows.Forms.GroupBox groupBox6;
    private System.Windows.Forms.RadioButton RadioButtonFourth4;
    private System.Windows.Forms.RadioButton RadioButtonFourth3;
    private System.Windows.Forms.RadioButton RadioButtonFourth2;
    private System.Windows.Forms.RadioButton RadioButtonFourth1;
  }
}
