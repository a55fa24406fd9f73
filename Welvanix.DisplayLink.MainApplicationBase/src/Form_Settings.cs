/*
 * Builds a settings window that lists the general options and every input module's option panels
 * in a tree, and shows one selected panel at a time in the right-hand area. Load fills the tree
 * from the core's input modules and opens the global panel. A node click asks whether to save
 * unsaved changes, disposes the current panel and asks the owning module for the next one. Each
 * panel's change event switches the Save, Revert and Save and Close buttons on or off, and those
 * buttons act on whichever panel is current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.Inputs;
using Welvanix.DisplayLink.Interfaces.DataInput;
using LanviTia.TenDukeClients.Services.Interfaces;
using WeifenLuo.WinFormsUI.Docking;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    public class Form_Settings : WeifenLuo.WinFormsUI.Docking.DockContent
    {
/// <summary>
/// Fields
/// </summary>
        private readonly ILicensingService _licensingService;

        /// <summary>
        /// Shared core instance whose InputModules dictionary supplies both the tree's module nodes
        /// and the option panels.
        /// </summary>
        private DisplayLinkCore dlc;
        /// <summary>
        /// The panel hosted in panel1; it can be null when a module returns no panel for the
        /// clicked node.
        /// </summary>
        private OptionPanel currentPanel = null;
        /// <summary>
        /// Starts null, so the first click always counts as a change of node, even on "General
        /// Options".
        /// </summary>
        private TreeNode currentNode = null;

        private IContainer components = null;
        private TreeView TreePanelList;
        private Panel panel1;
        private Button ButtonRevertSettings;
        private Button ButtonSaveSettings;
        private Button ButtonSaveAndClose;
/// <summary>
/// Constructor
/// </summary>
        public Form_Settings(ILicensingService licensingService)
        {
            _licensingService = licensingService;
            InitializeComponent();

            this.dlc = DisplayLinkCore.GetDisplayLinkCore();
        }
/// <summary>
/// Load
/// </summary>
        private void Form_Settings_Load(object sender, EventArgs e)
        {
            // Clears the Node0/Node1/Node2 placeholder nodes that InitializeComponent adds.
            this.TreePanelList.Nodes.Clear();

// add in the general options first
            TreeNode g = new TreeNode("General Options");
            this.TreePanelList.Nodes.Add( g );

// load the available option panels
            foreach(KeyValuePair<string,IDataInput> kvp in dlc.InputModules)
            {
                TreeNode m = new TreeNode(kvp.Key);
                // A module's root node is tagged "General", so clicking the module itself later
                // asks that module for its "General" panel.
                m.Tag = "General";
                this.TreePanelList.Nodes.Add( m );

                // Each module lists its panel names; any name other than "General" becomes a child
                // node whose Tag is that name.
                foreach (string module in kvp.Value.OptionPanelList)
                {
                    // the general panel is not a child panel of inputs
                    if (module != "General")
                    {
                        TreeNode n = new TreeNode(module);
                        n.Tag = module;
                        m.Nodes.Add(n);
                    }
                }
            }

            // The global panel is shown at load even though no node is selected yet and
            // currentNode is still null.
            this.currentPanel = new OptionPanel_Global(_licensingService);
            this.currentPanel.OnSettingsChanged += new EventHandler<BooleanEventArgs>(SettingsChanged);
            this.currentPanel.Parent = this.panel1;
            this.currentPanel.Show();
            return;
        }
/// <summary>
/// GetRootNodeText
/// </summary>
        private static string GetRootNodeText(TreeNode node)
        {
            // Walks up to the top-level ancestor; for example, a child "Display" under module
            // "ModuleA" returns "ModuleA", which is the InputModules key used below.
            if( node.Level == 0 )
                return node.Text;
            else
                return GetRootNodeText(node.Parent);
        }
/// <summary>
/// TreeNodeMouseClick
/// </summary>
        private void TreePanelList_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if( this.currentNode != e.Node )
            {
// if the settings have changed on the active panel, ask the user if they want to save before we move on
                if( this.currentPanel != null )
                {
                    if( this.currentPanel.SettingsChanged )
                    {
                        DialogResult result = MessageBox.Show(
                            this,
                            "Would you like to save changes to these settings?",
                            "Save Changes?",
                            MessageBoxButtons.YesNoCancel,
                            MessageBoxIcon.Question
                        );
                        // Yes saves before switching; No falls through, so the changes are dropped
                        // when the panel is disposed.
                        if( result == DialogResult.Yes )
                        {
                            this.currentPanel.SaveSettings();
                        }
                        else if( result == DialogResult.Cancel )
                        {
                            // Cancel puts the tree selection back on the current node and keeps
                            // the current panel.
                            this.TreePanelList.SelectedNode = this.currentNode;
                            return;
                        }
                    }
                }
// if not, unload the panel and we can move on to a new one
                this.currentNode = e.Node;
                if( this.currentPanel != null )
                {
                    // Old panels are disposed rather than kept, so returning to a node builds a
                    // fresh panel from the module.
                    this.currentPanel.Dispose();
                }

                if( e.Node.Text == "General Options" )
                {
                    // Save and Revert start disabled for the new panel; SettingsChanged turns them
                    // on once the panel reports a change.
                    this.ButtonSaveSettings.Enabled = false;
                    this.ButtonRevertSettings.Enabled = false;
                    this.currentPanel = new OptionPanel_Global(_licensingService);
                    this.currentPanel.OnSettingsChanged += new EventHandler<BooleanEventArgs>(SettingsChanged);
                    this.currentPanel.Parent = panel1;
                    this.currentPanel.Show();
                }
                else
                {
                    string RootNodeText = GetRootNodeText(e.Node);
                    this.ButtonSaveSettings.Enabled = false;
                    this.ButtonSaveAndClose.Enabled = false;
                    this.ButtonRevertSettings.Enabled = false;
                    // The module is found by root node text and the panel by node Tag; a module
                    // root therefore yields its "General" panel. If the result is null, the panel
                    // area stays empty.
                    this.currentPanel = this.dlc.InputModules[RootNodeText].GetOptionPanel(e.Node.Tag as string);

                    if( this.currentPanel != null )
                    {
                        this.currentPanel.OnSettingsChanged += new EventHandler<BooleanEventArgs>(SettingsChanged);
                        this.currentPanel.Parent = panel1;
                        this.currentPanel.Show();
                    }
                }
            }
        }
/// <summary>
/// Save
/// </summary>
        private void ButtonSaveSettings_Click(object sender, EventArgs e)
        {
            this.currentPanel.SaveSettings();
        }
/// <summary>
/// Revert
/// </summary>
        private void ButtonRevertSettings_Click(object sender, EventArgs e)
        {
            this.currentPanel.RevertSettings();
        }
/// <summary>
/// SettingsChanged
/// </summary>
        private void SettingsChanged(object sender, BooleanEventArgs e)
        {
            // All three buttons follow the panel's reported state, so clearing the changed flag
            // (for example after a save or revert inside the panel) turns them off again.
            if( e.Status == true )
            {
                this.ButtonSaveSettings.Enabled = true;
                this.ButtonRevertSettings.Enabled = true;
                this.ButtonSaveAndClose.Enabled = true;
            }
            else
            {
                this.ButtonSaveSettings.Enabled = false;
                this.ButtonRevertSettings.Enabled = false;
                this.ButtonSaveAndClose.Enabled = false;
            }
        }
/// <summary>
/// Save And Close
/// </summary>
        private void ButtonSaveAndClose_Click(object sender, EventArgs e)
        {
            // The form is only hidden here; with HideOnClose set, the window is hidden rather than
            // disposed and can be shown again with its tree intact.
            this.Hide();
            this.currentPanel.SaveSettings();
        }
/// <summary>
/// Dispose
/// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container; hosted option panels are children of panel1.
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
/// <summary>
/// InitializeComponent
/// </summary>
        private void InitializeComponent()
        {
            TreeNode node0 = new TreeNode("Node0");
            TreeNode node2 = new TreeNode("Node2");
            TreeNode node1 = new TreeNode("Node1", new TreeNode[] { node2 });
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_Settings));
            this.TreePanelList = new TreeView();
            this.panel1 = new Panel();
            this.ButtonRevertSettings = new Button();
            this.ButtonSaveSettings = new Button();
            this.ButtonSaveAndClose = new Button();
            this.SuspendLayout();
            //
            // TreePanelList
            //
            this.TreePanelList.Location = new Point(12, 41);
            this.TreePanelList.Name = "TreePanelList";
            node0.Name = "Node0";
            node0.Text = "Node0";
            node2.Name = "Node2";
            node2.Text = "Node2";
            node1.Name = "Node1";
            node1.Text = "Node1";
            this.TreePanelList.Nodes.AddRange(new TreeNode[] { node0, node1 });
            this.TreePanelList.ShowLines = false;
            this.TreePanelList.Size = new Size(150, 191);
            this.TreePanelList.TabIndex = 0;
            this.TreePanelList.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.TreePanelList_NodeMouseClick);
            //
            // panel1
            //
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.Location = new Point(168, 41);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(591, 210);
            this.panel1.TabIndex = 1;
            //
            // ButtonRevertSettings
            //
            this.ButtonRevertSettings.Enabled = false;
            this.ButtonRevertSettings.Location = new Point(189, 12);
            this.ButtonRevertSettings.Name = "ButtonRevertSettings";
            this.ButtonRevertSettings.Size = new Size(75, 23);
            this.ButtonRevertSettings.TabIndex = 2;
            this.ButtonRevertSettings.Text = "Revert";
            this.ButtonRevertSettings.UseVisualStyleBackColor = true;
            this.ButtonRevertSettings.Click += new EventHandler(this.ButtonRevertSettings_Click);
            //
            // ButtonSaveSettings
            //
            this.ButtonSaveSettings.Enabled = false;
            this.ButtonSaveSettings.Location = new Point(108, 12);
            this.ButtonSaveSettings.Name = "ButtonSaveSettings";
            this.ButtonSaveSettings.Size = new Size(75, 23);
            this.ButtonSaveSettings.TabIndex = 3;
            this.ButtonSaveSettings.Text = "Save";
            this.ButtonSaveSettings.UseVisualStyleBackColor = true;
            this.ButtonSaveSettings.Click += new EventHandler(this.ButtonSaveSettings_Click);
            //
            // ButtonSaveAndClose
            //
            this.ButtonSaveAndClose.Enabled = false;
            this.ButtonSaveAndClose.Location = new Point(12, 12);
            this.ButtonSaveAndClose.Name = "ButtonSaveAndClose";
            this.ButtonSaveAndClose.Size = new Size(90, 23);
            this.ButtonSaveAndClose.TabIndex = 4;
            this.ButtonSaveAndClose.Text = "Save and Close";
            this.ButtonSaveAndClose.UseVisualStyleBackColor = true;
            this.ButtonSaveAndClose.Click += new EventHandler(this.ButtonSaveAndClose_Click);
            //
            // Form_Settings
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(771, 263);
            this.Controls.Add(this.ButtonSaveAndClose);
            this.Controls.Add(this.ButtonSaveSettings);
            this.Controls.Add(this.ButtonRevertSettings);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.TreePanelList);
            this.DockAreas = DockAreas.Document;
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.HideOnClose = true;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form_Settings";
            this.Text = "Settings";
            this.Load += new EventHandler(this.Form_Settings_Load);
            this.ResumeLayout(false);
        }
    }
}
