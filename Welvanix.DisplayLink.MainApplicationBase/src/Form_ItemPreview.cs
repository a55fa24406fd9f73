/*
 * A docked document pane previews one selected item by showing one of three preview controls,
 * picked by the item's file type, or a "No Item Selected" label when nothing is set. Assigning
 * CurrentFile switches which control is visible and pushes the item's filename and image settings
 * into it. When the image preview asks to save, the form copies the edited image settings back
 * into the current item and raises its own SaveItem for the host to persist.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using WeifenLuo.WinFormsUI.Docking;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    public class Form_ItemPreview : DockContent
    {

        private FileMetadata currentFile;
        private IContainer components;
        private Control_ImagePreview control_ImagePreview1;
        private Control_TemplatePreview control_TemplatePreview1;
        private Label label1;
        private Control_VideoPreview control_VideoPreview1;

        /// <summary>
        /// Raised only after the image settings have been written back into CurrentFile, with a new
        /// plain object as sender rather than this form.
        /// </summary>
        public event EventHandler<EventArgs> SaveItem;

        public Form_ItemPreview()
        {
            InitializeComponent();
            // Each preview fills the pane and starts hidden, so the label shows until an item is
            // assigned.
            control_ImagePreview1.Dock = DockStyle.Fill;
            control_ImagePreview1.Visible = false;
            control_TemplatePreview1.Dock = DockStyle.Fill;
            control_TemplatePreview1.Visible = false;
            control_VideoPreview1.Dock = DockStyle.Fill;
            control_VideoPreview1.Visible = false;
            // Only the image preview is subscribed, so only image edits reach SaveItem.
            control_ImagePreview1.SaveItem += control_ImagePreview1_SaveItem;
        }

        private void control_ImagePreview1_SaveItem(object sender, EventArgs e)
        {
            // With no subscriber, the edits are not copied into the item.
            if (SaveItem != null)
            {
                currentFile.Filename = control_ImagePreview1.GraphicFileName;
                currentFile.ImageAlignment = control_ImagePreview1.ImageAlignment;
                currentFile.ImageDisplayMode = control_ImagePreview1.DisplayMode;
                currentFile.FillColor = control_ImagePreview1.FillColor;
                SaveItem(new object(), new EventArgs());
            }
        }

        public FileMetadata CurrentFile
        {
            get
            {
                return currentFile;
            }
            set
            {
                currentFile = value;
                // Clearing the selection hides every preview and drops the image preview's
                // filename.
                if (currentFile == null)
                {
                    label1.Visible = true;
                    control_TemplatePreview1.Visible = false;
                    control_ImagePreview1.Visible = false;
                    control_VideoPreview1.Visible = false;
                    control_ImagePreview1.GraphicFileName = null;
                }
                else
                {
                    // Template needs an exact match, while image and video only need the type to
                    // contain the word. A type matching none of the three leaves the previous
                    // visibility unchanged.
                    if (currentFile.FileType == "Template")
                    {
                       
                        label1.Visible = false;
                        control_TemplatePreview1.FileName = currentFile.Filename;
                        control_TemplatePreview1.Visible = true;
                        control_ImagePreview1.Visible = false;
                        control_VideoPreview1.Visible = false;

                    }
                    else if (currentFile.FileType.Contains("Image"))
                    {
                        label1.Visible = false;
                        // These values are the ones the save handler later reads back out of the
                        // control.
                        control_ImagePreview1.GraphicFileName = currentFile.Filename;
                        control_ImagePreview1.ImageAlignment = currentFile.ImageAlignment;
                        control_ImagePreview1.DisplayMode = currentFile.ImageDisplayMode;
                        control_ImagePreview1.FillColor = currentFile.FillColor;
                        control_TemplatePreview1.Visible = false;
                        control_ImagePreview1.Visible = true;
                        control_VideoPreview1.Visible = false;
                    }
                    else if (currentFile.FileType.Contains("Video"))
                    {
                        label1.Visible = false;
                        // The video preview gets the whole metadata object rather than single
                        // fields.
                        control_VideoPreview1.CurrentFile = currentFile;
                        control_TemplatePreview1.Visible = false;
                        control_ImagePreview1.Visible = false;
                        control_VideoPreview1.Visible = true;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer's locations and sizes are overridden by the fill docking set in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager c = new System.ComponentModel.ComponentResourceManager(typeof(Form_ItemPreview));
            label1 = new System.Windows.Forms.Label();
            control_TemplatePreview1 = new Control_TemplatePreview();
            control_ImagePreview1 = new Control_ImagePreview();
            control_VideoPreview1 = new Control_VideoPreview();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 24.0F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(327, 267);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(276, 37);
            label1.TabIndex = 2;
            label1.Text = "No Item Selected";
            // 
            // control_TemplatePreview1
            // 
            control_TemplatePreview1.BackColor = System.Drawing.SystemColors.ControlDark;
            control_TemplatePreview1.FileName = null;
            control_TemplatePreview1.Location = new System.Drawing.Point(-158, 323);
            control_TemplatePreview1.Name = "control_TemplatePreview1";
            control_TemplatePreview1.Size = new System.Drawing.Size(719, 364);
            control_TemplatePreview1.TabIndex = 1;
            // 
            // control_ImagePreview1
            // 
            control_ImagePreview1.DisplayMode = Interfaces.DataRouter.ImageDisplayMode.KeepAspectRather;
            control_ImagePreview1.FillColor = System.Drawing.Color.Empty;
            control_ImagePreview1.ImageAlignment = Interfaces.DataRouter.ImageAlignment.Center;
            control_ImagePreview1.Location = new System.Drawing.Point(727, 51);
            control_ImagePreview1.Name = "control_ImagePreview1";
            control_ImagePreview1.Size = new System.Drawing.Size(644, 432);
            control_ImagePreview1.TabIndex = 0;
            // 
            // control_VideoPreview1
            // 
            control_VideoPreview1.BackColor = System.Drawing.SystemColors.Window;
            control_VideoPreview1.CurrentFile = null;
            control_VideoPreview1.Location = new System.Drawing.Point(594, 438);
            control_VideoPreview1.Name = "control_VideoPreview1";
            control_VideoPreview1.Size = new System.Drawing.Size(681, 455);
            control_VideoPreview1.TabIndex = 3;
            // 
            // Form_ItemPreview
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(940, 571);
            CloseButton = false;
            CloseButtonVisible = false;
            Controls.Add(control_VideoPreview1);
            Controls.Add(label1);
            Controls.Add(control_TemplatePreview1);
            Controls.Add(control_ImagePreview1);
            DockAreas = DockAreas.Document;
            Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Icon = (System.Drawing.Icon)c.GetObject("$this.Icon");
            Name = "Form_ItemPreview";
            Text = "Preview";
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
