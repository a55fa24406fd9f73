/*
 * Edits the list of graphical outputs and the per-window button switches stored in the
 * DisplayLinkCore config. RevertSettings loads the outputs into the outputs list and adds one
 * display string per output to listBox1, so the two lists stay index-aligned, and the add, edit
 * and delete handlers change both together. SaveSettings rewrites the GraphicalOutputs section,
 * plus a per-profile copy when multi-profile is on, and the Buttons keys, then offers a restart.
 * The licensed output count parsed in the constructor caps how many outputs Add accepts, and
 * setting SettingsChanged raises the base class change event.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Drawing.Text;
using System.Windows.Forms;
using LanviTia.TenDukeClients.Services.Interfaces;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataInput;
using Welvanix.DisplayLink.Interfaces.Inputs;
using Welvanix.DisplayLink.MainCommon.Forms;
using Welvanix.DisplayLink.MainCommon.Models;
using System.Text.RegularExpressions;

#endregion

namespace Welvanix.DisplayLink.MainApplicationBase
{
    public class OptionPanel_Global : OptionPanel
    {

        /// <summary>
        /// Core singleton fetched once in the constructor; every config read and write in this
        /// panel goes through it.
        /// </summary>
        private DisplayLinkCore dlc;
        /// <summary>
        /// Captures one digit only, so a feature key such as "DLPlus 2 Output Base" yields 2, while
        /// "DLPlus 12 Output Base" does not match at all.
        /// </summary>
        public static Regex graphicalOutputCountRegex = new Regex(@"DLPlus (?<outputCount>\d) Output Base",RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Kept parallel to listBox1.Items: entry i here is item i there, which Delete, Edit and
        /// SaveSettings depend on when they index by SelectedIndex or by count.
        /// </summary>
        private List<OutputInfo> outputs = new List<OutputInfo>();
        /// <summary>
        /// Upper bound checked by Add; it stays 0 when no matching license feature exists and trial
        /// mode is off, and Add then refuses every new output.
        /// </summary>
        private long allowableOutputs;

        private bool _graphicsSettingsChanged;
        private bool settingsChanged;

        private System.ComponentModel.IContainer components;
        private Label label2;
        private Label label3;
        private Label label4;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private ComboBox comboBox3;
        private CheckedListBox checkedListBox1;
        private Label label5;
        private GroupBox grpGraphicalOutputs;
        private Button ButtonDelete;
        private Button ButtonEdit;
        private Button ButtonAddOutput;
        private ListBox listBox1;

        public OptionPanel_Global(ILicensingService licensingService)
        {
            InitializeComponent();

            // dlc must be assigned before RevertSettings, which reads the config through it, and
            // InitializeComponent must already have run because RevertSettings fills both list
            // boxes.
            dlc = DisplayLinkCore.GetDisplayLinkCore();
            RevertSettings();
            if (dlc.Config.GetValue("MultiProfile", "MultiProfileEnabled", false))
            {
                grpGraphicalOutputs.Text = "Graphical Outputs - Profile: " + dlc.Config.GetValue("MultiProfile", "CurrentProfile", string.Empty);
            }
            // Each hidden combo box lists every member of one System.Drawing rendering enum.
            comboBox1.DataSource = Enum.GetValues(typeof(SmoothingMode));
            comboBox2.DataSource = Enum.GetValues(typeof(InterpolationMode));
            comboBox3.DataSource = Enum.GetValues(typeof(TextRenderingHint));

            allowableOutputs = 0;

            // Takes the first licensed feature whose key contains "Output"; a null service or no
            // such key gives null and falls through to the trial check below.
            string limit = licensingService?.LicensedFeatures.Keys.FirstOrDefault(lf => lf.Contains("Output"));
            if (limit != null)
            {
                Match m = graphicalOutputCountRegex.Match(limit);
                // A key that contains "Output" but does not fit the pattern leaves the limit at 0,
                // and the trial fallback is not tried in that case.
                if (m.Success && int.TryParse(m.Groups["outputCount"].Value, out int count))
                {
                    allowableOutputs = count;
                }
            }
            else
            {
                // Trial mode with no output feature allows 4 outputs.
                if(DisplayLinkCore.GetDisplayLinkCore().TrialMode)
                    allowableOutputs = 4;
            }

            if (DisplayLinkCore.IsLight)
                grpGraphicalOutputs.Visible = false;
        }

        /// <summary>
        /// The setter raises the base change event on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public override bool SettingsChanged
        {
            get { return settingsChanged; }
            set
            {
                settingsChanged = value;
                base.InvokeOnSettingsChanged(null, new BooleanEventArgs(settingsChanged));
            }
        }
        public override void SaveSettings()
        {
            // The count comes from listBox1 but the data from outputs, relying on both having the
            // same length.
            int count = listBox1.Items.Count;

            // Removing the section first drops keys from a longer earlier list; going from 3
            // outputs to 2 would otherwise leave Output_2.* behind.
            dlc.Config.RemoveSection("GraphicalOutputs");
            dlc.Config.SetValue("GraphicalOutputs", "GraphicalOutputCount", count);
            for (int i = 0; i < count; i++)
            {
                OutputInfo output = outputs[i];
                dlc.Config.SetValue("GraphicalOutputs", string.Format("Output_{0}.Nickname", i), output.Nickname);
                dlc.Config.SetValue("GraphicalOutputs", string.Format("Output_{0}.Width", i), output.Width);
                dlc.Config.SetValue("GraphicalOutputs", string.Format("Output_{0}.Height", i), output.Height);
                dlc.Config.SetValue("GraphicalOutputs", string.Format("Output_{0}.Pitch", i), output.Pitch);
                dlc.Config.SetValue("GraphicalOutputs", string.Format("Output_{0}.Module", i), output.Module);
                dlc.Config.SetValue("GraphicalOutputs", string.Format("Output_{0}.Color", i), output.OutputColorKey);

                dlc.Config.SetValue("GraphicalOutputs", string.Format("Output_{0}.YPos", i), output.Position.Y);
                dlc.Config.SetValue("GraphicalOutputs", string.Format("Output_{0}.XPos", i), output.Position.X);
                dlc.Config.SetValue("GraphicalOutputs", string.Format("Output_{0}.Monitor", i), output.Monitor);
                dlc.Config.SetValue("GraphicalOutputs", string.Format("Output_{0}.OverlayEnabled", i), output.EnableOverlay);


            }

            // Profiles
            string profileName = dlc.Config.GetValue("MultiProfile", "CurrentProfile", string.Empty);
            // The profile copy is written only when multi-profile is enabled and a profile name is
            // set, e.g. section "GraphicalOutputs->Day" for profile Day.
            if (dlc.Config.GetValue("MultiProfile", "MultiProfileEnabled", false) && !string.IsNullOrEmpty(profileName))
            {
                var section = "GraphicalOutputs->" + profileName;

                dlc.Config.RemoveSection(section);
                dlc.Config.SetValue(section, "GraphicalOutputCount", count);
                for (int i = 0; i < count; i++)
                {
                    OutputInfo output = outputs[i];
                    dlc.Config.SetValue(section, string.Format("Output_{0}.Nickname", i), output.Nickname);
                    dlc.Config.SetValue(section, string.Format("Output_{0}.Width", i), output.Width);
                    dlc.Config.SetValue(section, string.Format("Output_{0}.Height", i), output.Height);
                    dlc.Config.SetValue(section, string.Format("Output_{0}.Pitch", i), output.Pitch);
                    dlc.Config.SetValue(section, string.Format("Output_{0}.Module", i), output.Module);
                    dlc.Config.SetValue(section, string.Format("Output_{0}.Color", i), output.OutputColorKey);

                    dlc.Config.SetValue(section, string.Format("Output_{0}.YPos", i), output.Position.Y);
                    dlc.Config.SetValue(section, string.Format("Output_{0}.XPos", i), output.Position.X);
                    dlc.Config.SetValue(section, string.Format("Output_{0}.Monitor", i), output.Monitor);
                    dlc.Config.SetValue(section, string.Format("Output_{0}.OverlayEnabled", i), output.EnableOverlay);
                }
            }

            for (int i = 0; i < checkedListBox1.Items.Count; i++)
            {
                // Items have the form "module: window" as built in RevertSettings; the text before
                // the first colon and the text between the first and second colons, both trimmed,
                // rebuild the Enable_module_window key.
                var parts = ((string)checkedListBox1.Items[i]).Split(':');
                dlc.Config.SetValue("Buttons", "Enable_" + parts[0].Trim() + "_" + parts[1].Trim(), checkedListBox1.GetItemChecked(i));
            }
            // Cleared before the prompt, so the panel reports no pending changes whether or not
            // the user restarts.
            SettingsChanged = false;

            // Only Yes restarts, and only when this panel's top-level control is a MainForm.
            if (MessageBox.Show(this, "DisplayLink Plus requires a restart\r\nbefore these settings can take effect.\r\n\r\nWould you like to restart now?",
                "Settings Changed", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            (TopLevelControl as MainForm)?.RestartClient();
        }
        public override void RevertSettings()
        {
            #region Graphical Outputs
            // A missing count defaults to 0, leaving the output list empty.
            int count = dlc.Config.GetValue("GraphicalOutputs", "GraphicalOutputCount", 0);
            outputs.Clear();
            for (int i = 0; i < count; i++)
            {
                var output = new OutputInfo();
                output.Nickname = dlc.Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Nickname", i), "");
                // Missing fields fall back to defaults: 32 by 8, pitch 23.0, position (0,0),
                // monitor 0, overlay off.
                output.Width = dlc.Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Width", i), 32);
                output.Height = dlc.Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Height", i), 8);
                output.Pitch = dlc.Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Pitch", i), 23.0);
                output.Module = dlc.Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Module", i), "");
                output.OutputColorKey = dlc.Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Color", i), "");
                int x = dlc.Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.XPos", i), 0);
                int y = dlc.Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.YPos", i), 0);
                output.Position = new Point(x, y);
                output.Monitor = dlc.Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.Monitor", i), 0);
                output.EnableOverlay = dlc.Config.GetValue("GraphicalOutputs", string.Format("Output_{0}.OverlayEnabled", i), false);

                // In demo mode only outputs whose module name contains "Simulation" are loaded;
                // the rest are absent from outputs and therefore from the next save.
                if (dlc.DemoMode)
                {
                    if (output.Module.Contains(@"Simulation"))
                        outputs.Add(output);
                }
                else
                    outputs.Add(output);
            }

            // The display list is rebuilt from outputs to restore the index alignment.
            listBox1.Items.Clear();
            foreach (OutputInfo output in outputs)
                listBox1.Items.Add(output.ToString());
            #endregion


            checkedListBox1.Items.Clear();

            // One checkbox per module window, checked from its Buttons key, and checked when the
            // key is missing.
            Dictionary<string, List<string>> moduleWindows = dlc.GetModuleWindows();
            int index = 0;
            foreach (KeyValuePair<string, List<string>> kv in moduleWindows)
            {
                foreach (string windowName in kv.Value)
                {
                    checkedListBox1.Items.Add(string.Format("{0}: {1}", kv.Key, windowName));
                    // index++ follows the item just added, since Add appends at the end. Checking
                    // an item raises ItemCheck, which marks the panel dirty during loading.
                    checkedListBox1.SetItemChecked(index++, dlc.Config.GetValue("Buttons", string.Format("Enable_{0}_{1}", kv.Key.Trim(), windowName.Trim()), true));
                }
            }

            // Reset after loading because the SetItemChecked calls above have already set
            // SettingsChanged to true through ItemCheck.
            SettingsChanged = false;
            _graphicsSettingsChanged = false;
        }

        private void ButtonAddOutput_Click(object sender, EventArgs e)
        {
            // Checked before the dialog opens, so an over-limit user never fills in the form.
            if (listBox1.Items.Count >= allowableOutputs)
            {
                MessageBox.Show($@"Your License allows only {allowableOutputs} graphical outputs");
                return;
            }

            #region Graphical Outputs

            Form_AddEditOutput frm = new Form_AddEditOutput();
            if (frm.ShowDialog() != DialogResult.OK)
                return;

            // A module with a non-null DuplicationRestriction rejects the new output if any
            // existing output's module has an equal restriction; a null restriction allows
            // duplicates.
            var duplicationRestriction = dlc.OutputModules[frm.Module].DuplicationRestriction;
            if (duplicationRestriction != null)
            {
                foreach (var output in outputs)
                {
                    if (dlc.OutputModules[output.Module].DuplicationRestriction == duplicationRestriction)
                    {
                        MessageBox.Show("There is already an output of this type and duplication is not supported");
                        return;
                    }
                }
            }

            var o = new OutputInfo();

            o.Nickname = frm.Nickname;
            o.Width = frm.OutputWidth;
            o.Height = frm.OutputHeight;
            o.Pitch = frm.Pitch;
            o.Module = frm.Module;
            o.OutputColorKey = frm.OutputColorKey;
            o.Position = frm.Position;
            o.Monitor = frm.Monitor;
            o.EnableOverlay = frm.EnableOverlay;

            outputs.Add(o);

            listBox1.Items.Add(o.ToString());

            SettingsChanged = true;
            _graphicsSettingsChanged = true;
            #endregion

        }

        private void ButtonDelete_Click(object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex != -1)
            {
                // SelectedIndex addresses outputs and listBox1 alike because of the alignment
                // rule.
                var nickname = outputs[listBox1.SelectedIndex].Nickname;

                if (MessageBox.Show(this, string.Format("Really Delete Graphical Output: {0}", nickname), "Confirm Delete",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // outputs is changed first, because removing the item from listBox1 can change
                    // SelectedIndex.
                    outputs.RemoveAt(listBox1.SelectedIndex);
                    listBox1.Items.RemoveAt(listBox1.SelectedIndex);
                    SettingsChanged = true;
                    _graphicsSettingsChanged = true;
                }
            }
        }

        private void ButtonEdit_Click(object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex == -1)
            {
                MessageBox.Show(this, "You must select an output to edit.", "Nothing Selected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            #region Graphical Outputs

            // The dialog is pre-filled with the selected output's fields, and they are copied back
            // only on OK.
            var output = outputs[listBox1.SelectedIndex];
            Form_AddEditOutput frm = new Form_AddEditOutput();

            frm.Nickname = output.Nickname;
            frm.OutputWidth = output.Width;
            frm.OutputHeight = output.Height;
            frm.Pitch = output.Pitch;
            frm.Module = output.Module;
            frm.OutputColorKey = output.OutputColorKey;
            frm.Position = output.Position;
            frm.Monitor = output.Monitor;
            frm.EnableOverlay = output.EnableOverlay;

            if (frm.ShowDialog() == DialogResult.OK)
            {
                output.Nickname = frm.Nickname;
                output.Width = frm.OutputWidth;
                output.Height = frm.OutputHeight;
                output.Pitch = frm.Pitch;
                output.Module = frm.Module;
                output.OutputColorKey = frm.OutputColorKey;
                output.Position = frm.Position;
                output.Monitor = frm.Monitor;
                output.EnableOverlay = frm.EnableOverlay;

                // The whole list is rebuilt so the edited item's text refreshes; the current
                // selection is not kept.
                listBox1.Items.Clear();
                foreach (var o in outputs)
                    listBox1.Items.Add(o.ToString());


                SettingsChanged = true;
                _graphicsSettingsChanged = true;
            }
            #endregion
        }

        /// <summary>
        /// Opens the editor only when a row is selected, so the edit warning never shows on
        /// double-click.
        /// </summary>
        private void listBox1_DoubleClick(object sender, EventArgs e)
        {
            if (listBox1.SelectedIndex != -1)
                ButtonEdit_Click(sender, e);
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Any check change marks the panel dirty; SaveSettings writes every item's current check
        /// state.
        /// </summary>
        private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            SettingsChanged = true;
        }

        /// <summary>
        /// Disposes the designer container, if any, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the rendering labels and combo boxes are hidden, and CheckOnClick lets
        /// one click toggle a button entry.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.comboBox1 = new ComboBox();
            this.comboBox2 = new ComboBox();
            this.comboBox3 = new ComboBox();
            this.checkedListBox1 = new CheckedListBox();
            this.label5 = new Label();
            this.grpGraphicalOutputs = new GroupBox();
            this.ButtonDelete = new Button();
            this.ButtonEdit = new Button();
            this.ButtonAddOutput = new Button();
            this.listBox1 = new ListBox();
            this.grpGraphicalOutputs.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(301, 164);
            this.label2.Name = "label2";
            this.label2.Size = new Size(84, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "SmoothingMode";
            this.label2.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(301, 191);
            this.label3.Name = "label3";
            this.label3.Size = new Size(92, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "InterpolationMode";
            this.label3.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(301, 218);
            this.label4.Name = "label4";
            this.label4.Size = new Size(96, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "TextRenderingHint";
            this.label4.Visible = false;
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(403, 161);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(121, 21);
            this.comboBox1.TabIndex = 8;
            this.comboBox1.Visible = false;
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // comboBox2
            // 
            this.comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new Point(403, 188);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new Size(121, 21);
            this.comboBox2.TabIndex = 9;
            this.comboBox2.Visible = false;
            this.comboBox2.SelectedIndexChanged += new EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // comboBox3
            // 
            this.comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox3.FormattingEnabled = true;
            this.comboBox3.Location = new Point(403, 215);
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.Size = new Size(121, 21);
            this.comboBox3.TabIndex = 10;
            this.comboBox3.Visible = false;
            this.comboBox3.SelectedIndexChanged += new EventHandler(this.comboBox3_SelectedIndexChanged);
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new Point(12, 161);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new Size(237, 109);
            this.checkedListBox1.TabIndex = 11;
            this.checkedListBox1.ItemCheck += new ItemCheckEventHandler(this.checkedListBox1_ItemCheck);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(12, 145);
            this.label5.Name = "label5";
            this.label5.Size = new Size(85, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "Enabled Buttons";
            // 
            // grpGraphicalOutputs
            // 
            this.grpGraphicalOutputs.Controls.Add(this.ButtonDelete);
            this.grpGraphicalOutputs.Controls.Add(this.ButtonEdit);
            this.grpGraphicalOutputs.Controls.Add(this.ButtonAddOutput);
            this.grpGraphicalOutputs.Controls.Add(this.listBox1);
            this.grpGraphicalOutputs.Location = new Point(12, 12);
            this.grpGraphicalOutputs.Name = "grpGraphicalOutputs";
            this.grpGraphicalOutputs.Size = new Size(600, 120);
            this.grpGraphicalOutputs.TabIndex = 13;
            this.grpGraphicalOutputs.TabStop = false;
            this.grpGraphicalOutputs.Text = "Graphical Outputs";
            // 
            // ButtonDelete
            // 
            this.ButtonDelete.Location = new Point(168, 81);
            this.ButtonDelete.Name = "ButtonDelete";
            this.ButtonDelete.Size = new Size(75, 23);
            this.ButtonDelete.TabIndex = 8;
            this.ButtonDelete.Text = "Delete";
            this.ButtonDelete.UseVisualStyleBackColor = true;
            this.ButtonDelete.Click += new EventHandler(this.ButtonDelete_Click);
            // 
            // ButtonEdit
            // 
            this.ButtonEdit.Location = new Point(87, 81);
            this.ButtonEdit.Name = "ButtonEdit";
            this.ButtonEdit.Size = new Size(75, 23);
            this.ButtonEdit.TabIndex = 7;
            this.ButtonEdit.Text = "Edit";
            this.ButtonEdit.UseVisualStyleBackColor = true;
            this.ButtonEdit.Click += new EventHandler(this.ButtonEdit_Click);
            // 
            // ButtonAddOutput
            // 
            this.ButtonAddOutput.Location = new Point(6, 81);
            this.ButtonAddOutput.Name = "ButtonAddOutput";
            this.ButtonAddOutput.Size = new Size(75, 23);
            this.ButtonAddOutput.TabIndex = 6;
            this.ButtonAddOutput.Text = "Add";
            this.ButtonAddOutput.UseVisualStyleBackColor = true;
            this.ButtonAddOutput.Click += new EventHandler(this.ButtonAddOutput_Click);
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new Point(6, 19);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new Size(554, 56);
            this.listBox1.TabIndex = 5;
            this.listBox1.DoubleClick += new EventHandler(this.listBox1_DoubleClick);
            // 
            // OptionPanel_Global
            // 
            this.ClientSize = new Size(747, 496);
            this.Controls.Add(this.grpGraphicalOutputs);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.checkedListBox1);
            this.Controls.Add(this.comboBox3);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Name = "OptionPanel_Global";
            this.grpGraphicalOutputs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
