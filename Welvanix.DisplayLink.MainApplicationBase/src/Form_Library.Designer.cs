using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using System.IO;
using System.Linq;
using Welvanix.DisplayLink.UI.Editor;
using Welvanix.DisplayLink.Interfaces.GraphicsOutput;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    partial class Form_Library
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Library));
            this.libraryContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.newFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.libraryToolStrip = new System.Windows.Forms.ToolStrip();
            this.ButtonNewFolder = new System.Windows.Forms.ToolStripDropDownButton();
            this.newTemplateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newSequenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.newFolderToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ButtonAddItem = new System.Windows.Forms.ToolStripButton();
            this.ButtonDelete = new System.Windows.Forms.ToolStripButton();
            this.ButtonEdit = new System.Windows.Forms.ToolStripButton();
            this.ButtonClearCache = new System.Windows.Forms.ToolStripButton();
            this.treeListView1 = new BrightIdeasSoftware.TreeListView();
            this.treeViewColumn1 = new BrightIdeasSoftware.OLVColumn();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.libraryContextMenuStrip.SuspendLayout();
            this.libraryToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListView1)).BeginInit();
            this.SuspendLayout();
            // 
            // libraryContextMenuStrip
            // 
            this.libraryContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newFolderToolStripMenuItem,
            this.deleteFolderToolStripMenuItem,
            this.toolStripSeparator2});
            this.libraryContextMenuStrip.Name = "foldersContextMenuStrip";
            this.libraryContextMenuStrip.Size = new System.Drawing.Size(108, 54);
            this.libraryContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.libraryContextMenuStrip_Opening);
            // 
            // newFolderToolStripMenuItem
            // 
            this.newFolderToolStripMenuItem.Name = "newFolderToolStripMenuItem";
            this.newFolderToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.newFolderToolStripMenuItem.Text = "New";
            this.newFolderToolStripMenuItem.Visible = false;
            this.newFolderToolStripMenuItem.Click += new System.EventHandler(this.ButtonNewFolder_Click);
            // 
            // deleteFolderToolStripMenuItem
            // 
            this.deleteFolderToolStripMenuItem.Name = "deleteFolderToolStripMenuItem";
            this.deleteFolderToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.deleteFolderToolStripMenuItem.Text = "Delete";
            this.deleteFolderToolStripMenuItem.Click += new System.EventHandler(this.ButtonDeleteFolder_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(104, 6);
            // 
            // libraryToolStrip
            // 
            this.libraryToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.libraryToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ButtonNewFolder,
            this.ButtonAddItem,
            this.ButtonDelete,
            this.ButtonEdit,
            this.ButtonClearCache});
            this.libraryToolStrip.Location = new System.Drawing.Point(0, 0);
            this.libraryToolStrip.Name = "libraryToolStrip";
            this.libraryToolStrip.Size = new System.Drawing.Size(217, 25);
            this.libraryToolStrip.TabIndex = 0;
            this.libraryToolStrip.Text = "toolStrip1";
            // 
            // ButtonNewFolder
            // 
            this.ButtonNewFolder.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newTemplateToolStripMenuItem,
            this.newSequenceToolStripMenuItem,
            this.toolStripSeparator1,
            this.newFolderToolStripMenuItem1});
            this.ButtonNewFolder.Image = ((System.Drawing.Image)(resources.GetObject("ButtonNewFolder.Image")));
            this.ButtonNewFolder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ButtonNewFolder.Name = "ButtonNewFolder";
            this.ButtonNewFolder.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.ButtonNewFolder.Size = new System.Drawing.Size(60, 22);
            this.ButtonNewFolder.Text = "New";
            // 
            // newTemplateToolStripMenuItem
            // 
            this.newTemplateToolStripMenuItem.Name = "newTemplateToolStripMenuItem";
            this.newTemplateToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+N";
            this.newTemplateToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.newTemplateToolStripMenuItem.Text = "New Template";
            this.newTemplateToolStripMenuItem.Click += new System.EventHandler(this.newTemplateToolStripMenuItem_Click);
            // 
            // newSequenceToolStripMenuItem
            // 
            this.newSequenceToolStripMenuItem.Name = "newSequenceToolStripMenuItem";
            this.newSequenceToolStripMenuItem.ShortcutKeyDisplayString = "Alt+N";
            this.newSequenceToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.newSequenceToolStripMenuItem.Text = "New Sequence";
            this.newSequenceToolStripMenuItem.Click += new System.EventHandler(this.newSequenceToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(206, 6);
            // 
            // newFolderToolStripMenuItem1
            // 
            this.newFolderToolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("newFolderToolStripMenuItem1.Image")));
            this.newFolderToolStripMenuItem1.Name = "newFolderToolStripMenuItem1";
            this.newFolderToolStripMenuItem1.ShortcutKeyDisplayString = "Ctrl+Shift+N";
            this.newFolderToolStripMenuItem1.Size = new System.Drawing.Size(209, 22);
            this.newFolderToolStripMenuItem1.Text = "New Folder";
            this.newFolderToolStripMenuItem1.Click += new System.EventHandler(this.ButtonNewFolder_Click);
            // 
            // ButtonAddItem
            // 
            this.ButtonAddItem.Image = ((System.Drawing.Image)(resources.GetObject("ButtonAddItem.Image")));
            this.ButtonAddItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ButtonAddItem.Name = "ButtonAddItem";
            this.ButtonAddItem.Size = new System.Drawing.Size(49, 22);
            this.ButtonAddItem.Text = "Add";
            this.ButtonAddItem.Click += new System.EventHandler(this.ButtonAddItem_Click);
            // 
            // ButtonDelete
            // 
            this.ButtonDelete.Image = ((System.Drawing.Image)(resources.GetObject("ButtonDelete.Image")));
            this.ButtonDelete.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ButtonDelete.Name = "ButtonDelete";
            this.ButtonDelete.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.ButtonDelete.Size = new System.Drawing.Size(60, 22);
            this.ButtonDelete.Text = "Delete";
            this.ButtonDelete.Click += new System.EventHandler(this.ButtonDeleteFolder_Click);
            // 
            // ButtonEdit
            // 
            this.ButtonEdit.Image = ((System.Drawing.Image)(resources.GetObject("ButtonEdit.Image")));
            this.ButtonEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ButtonEdit.Name = "ButtonEdit";
            this.ButtonEdit.Size = new System.Drawing.Size(47, 22);
            this.ButtonEdit.Text = "Edit";
            this.ButtonEdit.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // ButtonClearCache
            // 
            this.ButtonClearCache.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ButtonClearCache.Image = ((System.Drawing.Image)(resources.GetObject("ButtonClearCache.Image")));
            this.ButtonClearCache.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ButtonClearCache.Name = "ButtonClearCache";
            this.ButtonClearCache.Size = new System.Drawing.Size(23, 20);
            this.ButtonClearCache.Text = "toolStripButton1";
            this.ButtonClearCache.Visible = false;
            // 
            // treeListView1
            // 
            this.treeListView1.AllColumns.Add(this.treeViewColumn1);
            this.treeListView1.CellEditActivation = BrightIdeasSoftware.ObjectListView.CellEditActivateMode.F2Only;
            this.treeListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.treeViewColumn1});
            this.treeListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListView1.EmptyListMsg = "No Library Folders";
            this.treeListView1.EmptyListMsgFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeListView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.treeListView1.HeaderUsesThemes = false;
            this.treeListView1.HideSelection = false;
            this.treeListView1.LabelWrap = false;
            this.treeListView1.Location = new System.Drawing.Point(0, 25);
            this.treeListView1.MultiSelect = false;
            this.treeListView1.Name = "treeListView1";
            this.treeListView1.OwnerDraw = true;
            this.treeListView1.SelectColumnsMenuStaysOpen = false;
            this.treeListView1.SelectColumnsOnRightClick = false;
            this.treeListView1.SelectColumnsOnRightClickBehaviour = BrightIdeasSoftware.ObjectListView.ColumnSelectBehaviour.None;
            this.treeListView1.ShowGroups = false;
            this.treeListView1.ShowImagesOnSubItems = true;
            this.treeListView1.Size = new System.Drawing.Size(217, 538);
            this.treeListView1.SmallImageList = this.imageList1;
            this.treeListView1.TabIndex = 1;
            this.treeListView1.UseCompatibleStateImageBehavior = false;
            this.treeListView1.View = System.Windows.Forms.View.Details;
            this.treeListView1.VirtualMode = true;
            this.treeListView1.CellRightClick += new System.EventHandler<BrightIdeasSoftware.CellRightClickEventArgs>(this.treeListView1_CellRightClick);
            this.treeListView1.SelectionChanged += new System.EventHandler(this.treeListView1_SelectionChanged);
            this.treeListView1.ItemActivate += new System.EventHandler(this.treeListView1_ItemActivate);
            this.treeListView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeListView1_ItemDrag);
            this.treeListView1.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.treeListView1_QueryContinueDrag);
            this.treeListView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeListView1_KeyDown);
            this.treeListView1.Resize += new System.EventHandler(this.treeListView1_Resize);
            // 
            // treeViewColumn1
            // 
            this.treeViewColumn1.AspectName = "Name";
            this.treeViewColumn1.CellPadding = null;
            this.treeViewColumn1.IsTileViewColumn = true;
            this.treeViewColumn1.Width = 200;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // Form_Library
            // 
            this.AllowEndUserDocking = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanAutoHide = false;
            this.ClientSize = new System.Drawing.Size(217, 563);
            this.CloseButton = false;
            this.CloseButtonVisible = false;
            this.Controls.Add(this.treeListView1);
            this.Controls.Add(this.libraryToolStrip);
            this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft;
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "Form_Library";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Library";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Library_FormClosing);
            this.Load += new System.EventHandler(this.Form_Library_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_Library_KeyDown);
            this.libraryContextMenuStrip.ResumeLayout(false);
            this.libraryToolStrip.ResumeLayout(false);
            this.libraryToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TreeListView treeListView1;
        private ToolStrip libraryToolStrip;
        private OLVColumn treeViewColumn1;
        private ToolStripButton ButtonDelete;
        private ContextMenuStrip libraryContextMenuStrip;
        private ToolStripMenuItem newFolderToolStripMenuItem;
        private ToolStripMenuItem deleteFolderToolStripMenuItem;
        private ToolStripButton ButtonClearCache;
        private ToolStripDropDownButton ButtonNewFolder;
        private ToolStripMenuItem newTemplateToolStripMenuItem;
        private ToolStripMenuItem newSequenceToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem newFolderToolStripMenuItem1;
        private ToolStripButton ButtonEdit;
        private ToolStripButton ButtonAddItem;
        private ToolStripSeparator toolStripSeparator2;
        private ImageList imageList1;

        private void InitFolderTree()
        {
            // Work out how to populate the tree
            treeListView1.CanExpandGetter = delegate (object x)
            {
                try
                {
                    if (x is DirectoryInfo)
                        return (x as DirectoryInfo).Exists &&
                               (x as DirectoryInfo).GetFileSystemInfos().Length > 0 &&
                               !((x as DirectoryInfo).GetFileSystemInfos().Length == 1 &&
                                 File.Exists(Path.Combine((x as DirectoryInfo).FullName, "lib.cache")));
                }
                catch (DirectoryNotFoundException)
                {
                    return false;
                }
                return false;
            };

            treeListView1.ChildrenGetter = delegate (object x)
            {
                List<FileSystemInfo> result = new List<FileSystemInfo>();
                foreach (var fsInfo in (x as DirectoryInfo).GetFileSystemInfos().ToList<FileSystemInfo>())
                {
                    if (fsInfo is DirectoryInfo)
                    {
                        if (!shadowLibraryFolders.ContainsKey(fsInfo.FullName))
                            shadowLibraryFolders.Add(fsInfo.FullName, fsInfo as DirectoryInfo);
                        result.Add(fsInfo);
                    }
                    if (FolderMetadata.ValidFileExtensions.Keys.Contains(fsInfo.Extension.ToLowerInvariant()))
                    {
                        result.Add(fsInfo);
                    }
                }
                return result;
            };

            // Create the icon image list
            var image_list = new SysImageListHelper(treeListView1);

            TreeListView.TreeRenderer renderer = (TreeListView.TreeRenderer)this.treeListView1.TreeColumnRenderer;
            renderer.LinePen = new Pen(Color.Firebrick, (float)0.5);
            renderer.LinePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

            treeViewColumn1.ImageGetter = delegate (object x)
            {
                return image_list.GetImageIndex((x as FileSystemInfo).FullName);
            };

            treeViewColumn1.AspectPutter = RenameObject;

            // Populate with the object list...
            fillTree();
            // Make the list view a drag source
            var dragSource = new SimpleDragSource();
            treeListView1.DragSource = dragSource;

            var dropSink = new SimpleDropSink();
            dropSink.CanDrop += new EventHandler<OlvDropEventArgs>(dropSink_CanDrop);
            dropSink.Dropped += new EventHandler<OlvDropEventArgs>(dropSink_Dropped);
            treeListView1.DropSink = dropSink;

            if (File.Exists(Path.Combine(libRoot, "lib.cache")))
                this.currentLibraryItems = FolderMetadata.LoadFromFile(Path.Combine(libRoot, "lib.cache"));
            else
                this.currentLibraryItems = new FolderMetadata(libRoot);
        }

        Dictionary<string, DirectoryInfo> shadowLibraryFolders = new Dictionary<string, DirectoryInfo>();
        Dictionary<string, FileInfo> shadowRootLibraryItems = new Dictionary<string, FileInfo>();

        private void fillTree()
        {
            // Top-level folder
            List<FileSystemInfo> roots = new List<FileSystemInfo>();
            DirectoryInfo rootFolder = new DirectoryInfo(libRoot);
            shadowLibraryFolders.Add(libRoot, rootFolder);
            foreach (var fsInfo in rootFolder.GetFileSystemInfos().ToList<FileSystemInfo>())
            {
                if (fsInfo is DirectoryInfo)
                {
                    if (!shadowLibraryFolders.ContainsKey(fsInfo.FullName))
                        shadowLibraryFolders.Add(fsInfo.FullName, fsInfo as DirectoryInfo);
                    roots.Add(fsInfo);
                }
                else if (FolderMetadata.ValidFileExtensions.Keys.Contains(fsInfo.Extension.ToLowerInvariant()))
                {
                    if (!shadowRootLibraryItems.ContainsKey(fsInfo.FullName))
                        shadowRootLibraryItems.Add(fsInfo.FullName, fsInfo as FileInfo);
                    roots.Add(fsInfo);
                }
            }
            treeListView1.Roots = roots;            
        }  

        void dropSink_CanDrop(object sender, OlvDropEventArgs e)
        {
            // If we a dragging a file...
            if (e.DataObject is IDataObject)
            {
                // Copy from outside
                if ((e.DataObject as IDataObject).GetDataPresent(DataFormats.FileDrop))
                {
                    var filelist = (string[])((e.DataObject as IDataObject).GetData(DataFormats.FileDrop));
                    // Can a file be hovering over the tree? Don't think so, but doesn't hurt
                    e.Effect = System.Windows.Forms.DragDropEffects.Copy;
                }
                // Move inside
                else if ((e.DataObject as IDataObject).GetDataPresent(typeof(FileMetadata)))
                {
                    e.Effect = System.Windows.Forms.DragDropEffects.Move;
                }
            }
        }

        void dropSink_Dropped(object sender, OlvDropEventArgs e)
        {
            if (e.DataObject is IDataObject)
            {
                // Copy from outside
                if ((e.DataObject as IDataObject).GetDataPresent(DataFormats.FileDrop))
                {
                    DirectoryInfo targetFolder = null;
                    if (e.DropTargetItem != null)
                    {
                        if (e.DropTargetItem.RowObject is DirectoryInfo)
                        {
                            targetFolder = e.DropTargetItem.RowObject as DirectoryInfo;
                        }
                        else if (e.DropTargetItem.RowObject is FileInfo)
                        {
                            targetFolder = (e.DropTargetItem.RowObject as FileInfo).Directory;
                        }
                        else
                        {
                            e.Handled = true;
                            return;
                        }
                        // targetFolder is now defined.
                    }
                    // Do the copy
                    var filelist = (string[])((e.DataObject as IDataObject).GetData(DataFormats.FileDrop));
                    foreach (var path in filelist)
                    {
                        FileInfo fi = new FileInfo(path);
                        if (targetFolder != null)
                        {
                            try
                            {
                                fi.CopyTo(Path.Combine(targetFolder.FullName, fi.Name), true);
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(this, "File copy failed");
                            }
                        }
                    }
                    e.Handled = true;
                }
                // Move inside
                else if ((e.DataObject as IDataObject).GetDataPresent(typeof(FileMetadata)))
                {
                    DirectoryInfo targetFolder = null;
                    if (e.DropTargetItem != null)
                    {
                        if (e.DropTargetItem.RowObject is DirectoryInfo)
                        {
                            targetFolder = e.DropTargetItem.RowObject as DirectoryInfo;
                        }
                        else if (e.DropTargetItem.RowObject is FileInfo)
                        {
                            targetFolder = (e.DropTargetItem.RowObject as FileInfo).Directory;
                        }
                        else
                        {
                            e.Handled = true;
                            return;
                        }
                        // targetFolder is now defined.
                    }
                    // Do the move
                    var fileMetadata = (e.DataObject as IDataObject).GetData(typeof(FileMetadata)) as FileMetadata;
                    var fi = new FileInfo(fileMetadata.Filename);
                    if (targetFolder != null)
                    {
                        try
                        {
                            fi.MoveTo(Path.Combine(targetFolder.FullName, fi.Name));
                        }
                        catch (Exception)
                        {
                            MessageBox.Show(this, "File move failed");
                        }
                    }
                    e.Handled = true;
                }
            }
        }

        private void RenameObject(object rowObject, object newValue)
        {
            if (rowObject is DirectoryInfo)
            {
                DirectoryInfo folder = rowObject as DirectoryInfo;
                if (folder.FullName != Path.Combine(folder.Parent.FullName, newValue as string))
                {
                    var parent = treeListView1.GetParent(folder);
                    treeListView1.RemoveObject(folder);
                    folder.MoveTo(Path.Combine(folder.Parent.FullName, newValue as string));

                    RefreshCache();

                    if (parent == null)
                        treeListView1.AddObject(folder);
                    else
                        treeListView1.RefreshObject(parent);
                }
            }
            else if (rowObject is FileInfo)
            {
                (rowObject as FileInfo).MoveTo(Path.Combine((rowObject as FileInfo).DirectoryName, newValue as string));
            }
        }

        private void treeListView1_ItemActivate(object sender, EventArgs e)
        {
            var sel = treeListView1.SelectedObject;
            if (sel != null)
            {
                if (sel is DirectoryInfo)
                {
                    treeListView1.ToggleExpansion(sel);
                }
                else
                {
                    SendItemToDisplay(0, (sel as FileSystemInfo).FullName);
                }
            }
        }

        private void Form_Library_Load(object sender, EventArgs e)
        {
            InitFolderTree();
            ButtonEdit.Visible = false;
            ButtonDelete.Enabled = false;

            if (shadowLibraryFolders.Count > 0)
                treeListView1.SelectedObject = shadowLibraryFolders[shadowLibraryFolders.Keys.ToList()[0]];
        }

        private void treeListView1_Resize(object sender, EventArgs e)
        {
            treeViewColumn1.Width = treeListView1.Width - 5;
        }

        private void RefreshCache()
        {
            var selection = treeListView1.SelectedObject;
            String folderPath = "";

            if (selection is DirectoryInfo)
                folderPath = (selection as DirectoryInfo).FullName;
            else if (selection is FileInfo)
                folderPath = Path.GetDirectoryName((selection as FileInfo).FullName);
            else
                return;

            if (!Directory.Exists(folderPath))
                return;

            if (this.currentLibraryItems == null || (this.currentLibraryItems != null && this.currentLibraryItems.folderPath != folderPath))
            {
                if (File.Exists(Path.Combine(folderPath, "lib.cache")))
                    this.currentLibraryItems = FolderMetadata.LoadFromFile(Path.Combine(folderPath, "lib.cache"));
                else
                    this.currentLibraryItems = new FolderMetadata(folderPath);
            }
            if (this.currentLibraryItems != null)
                this.currentLibraryItems.Update();

            return;
        }

        private void ButtonNewFolder_Click(object sender, EventArgs e)
        {
            var sel = treeListView1.SelectedObject;

            TextEntryDialog ted;
            string targetPath;
            if (sel is DirectoryInfo)
            {
                var info = sel as DirectoryInfo;
                ted = new TextEntryDialog("Create new sub-folder", String.Format("This will create a new sub-folder under {0}", info.Name), "Sub-folder Name:");
                targetPath = info.FullName;
            }
            else
            {
                ted = new TextEntryDialog("Create new folder", "This will create a new folder at the top level of the library", "Folder Name:");
                targetPath = libRoot;
            }

            if (ted.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    Directory.CreateDirectory(Path.Combine(targetPath, ted.TextBox));
                }
                catch
                {
                    MessageBox.Show(this, "Directory creation failed");
                }
            }
        }

        private void ButtonDeleteFolder_Click(object sender, EventArgs e)
        {
            var sel = treeListView1.SelectedObject;
            if (sel is DirectoryInfo)
            {
                var info = sel as DirectoryInfo;
                if (MessageBox.Show(this, String.Format("Really Delete folder \"{0}\"", info.Name),
                        "Really Delete?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    try
                    {
                        Directory.Delete(info.FullName, true);
                    }
                    catch
                    {
                        MessageBox.Show(this, "Folder deletion failed");
                    }
                }
            }
            else if (sel is FileInfo)
            {
                var info = sel as FileInfo;
                if (MessageBox.Show(this, String.Format("Really Delete  \"{0}\"", info.Name),
                       "Really Delete?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (OnItemChanged != null)
                        OnItemChanged(this, new ItemChangedArgs(null));

                    try
                    {
                        File.Delete(info.FullName);
                    }
                    catch
                    {
                        MessageBox.Show(this, "File deletion failed");
                    }
                }
            }
            else
            {
                MessageBox.Show(this, "Nothing selected. Nothing deleted");
            }
        }

        private void ButtonRenameFolder_Click(object sender, EventArgs e)
        {

        }

        private void ButtonAddItem_Click(object sender, EventArgs e)
        {
            DirectoryInfo fi = null;
            if (treeListView1.SelectedObject is DirectoryInfo && (treeListView1.SelectedObject as DirectoryInfo).Exists)
            {
                fi = (treeListView1.SelectedObject as DirectoryInfo);
            }
            else if (treeListView1.SelectedObject is FileInfo && (treeListView1.SelectedObject as FileInfo).Directory.Exists)
            {
                fi = (treeListView1.SelectedObject as FileInfo).Directory;
            }
            else
            {
                fi = new DirectoryInfo(libRoot);
            }

            System.Windows.Forms.OpenFileDialog openFileDialog1 = new OpenFileDialog();
            string filter = "";
            filter += "All DisplayLink Files|*.tpl;*.BMP;*.JPG;*.JPEG;*.GIF;*.PNG;*.mpg;*.avi;*.wmv";
            filter += "|Template Files (*.tpl)|*.tpl";
            filter += "|Image Files (*.bmp;*.jpg;*.jpg;*.gif;*.png)|*.BMP;*.JPG;*.JPEG;*.GIF;*.PNG";
            filter += "|Video Files (*.mpg;*.avi;*.wmv)|*.mpg;*.avi;*.wmv";
            filter += "|All files (*.*)|*.*";

            openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            openFileDialog1.Filter = filter;
            openFileDialog1.Title = "Add existing item";
            openFileDialog1.Multiselect = false;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                var existingItem = new FileInfo(openFileDialog1.FileName);
                if (File.Exists(Path.Combine(fi.FullName, existingItem.Name)))
                {
                    MessageBox.Show(this, "Item already exists in that library location");
                    return;
                }

                if (Path.GetExtension(openFileDialog1.FileName).ToLowerInvariant() == ".tpl")
                {
                    // Check if it is a good dl v5 template
                    try
                    {
                        using (StreamReader sr = File.OpenText(openFileDialog1.FileName))
                        {
                            if (sr.ReadLine().Contains("Text"))
                            {
                                // Template can't be used as dlv5
                                MessageBox.Show(this, "Invalid template file.\n\nDisplayLink 3 templates are not supported.");
                                return;
                            }
                        }
                    }
                    catch
                    {
                        MessageBox.Show(this, "Invalid");
                        return;
                    }
                }

                existingItem.CopyTo(Path.Combine(fi.FullName, existingItem.Name));
            }
        }

        private void treeListView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && e.Modifiers == 0)
            {
                if (treeListView1.SelectedObject != null)
                {
                    ButtonDeleteFolder_Click(this, new EventArgs());
                }
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Return)
            {
                treeListView1_ItemActivate(null, null);
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        // For communication with Editor
        public Form_Editor Editor;
        private void newTemplateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (core.ActiveGraphicsOutputs.Count < 1)
            {
                var res = MyMessageBox.ShowDialog("There are no graphical outputs set up. What would you like to do?",
                                                    "No Graphical Outputs",
                                                    "Take me to the settings page",
                                                    "Cancel",
                                                    "Exit DisplayLink");
                if (res == DialogResult.Yes)
                {
                    (DockPanel.Parent as MainForm).ShowSettingsWindow();
                    return;
                }
                else if (res == DialogResult.No)
                    return;
                else if (res == DialogResult.Cancel)
                    Environment.Exit(0);
            }

            if (Editor != null)
            {
                Editor.NewTemplate();
                Editor.Show();
                Editor.BringToFront();
            }
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Editor != null && treeListView1.SelectedObject is FileInfo)
            {
                Editor.OpenTemplate((treeListView1.SelectedObject as FileInfo).FullName);
                Editor.Show();
                Editor.BringToFront();
            }
        }
        #region "Background task to notify the layout of a changed (double-clicked) item"

        string lastSelectedObject = null;

        private void treeListView1_SelectionChanged(object sender, EventArgs e)
        {
            if (treeListView1.SelectedObject != null)
            {
                if ((treeListView1.SelectedObject as FileSystemInfo).FullName != lastSelectedObject)
                {
                    lastSelectedObject = (treeListView1.SelectedObject as FileSystemInfo).FullName;
                    
                    RefreshCache();

                    if (treeListView1.SelectedObject is FileInfo)
                    {
                        if ((treeListView1.SelectedObject as FileInfo).FullName.Contains(".tpl") && core.ActiveGraphicsOutputs.Count > 0)
                        {
                            ButtonEdit.Visible = true;
                        }
                        else
                        {
                            ButtonEdit.Visible = false;
                        }

                        if (core.ActiveGraphicsOutputs.Count > 0)
                            ButtonEdit.Enabled = true;
                        else
                            ButtonEdit.Enabled = false;

                        if (OnItemChanged != null)
                        {
                            try
                            {
                                OnItemChanged(this, new ItemChangedArgs(currentLibraryItems.fileMetadata[(treeListView1.SelectedObject as FileInfo).FullName]));
                            }
                            catch (Exception)
                            {
                                
                            }        
                        }
                    }
                    else
                    {
                        ButtonEdit.Visible = false;
                        if (OnItemChanged != null)
                            OnItemChanged(this, new ItemChangedArgs(null));
                    }      
                    ButtonDelete.Enabled = true;
                }
            }
            else
            {
                lastSelectedObject = null;
                ButtonEdit.Visible = false;
                ButtonDelete.Enabled = false;
                if (OnItemChanged != null)
                    OnItemChanged(this, new ItemChangedArgs(null));
            }
        }

        #endregion

        private FolderMetadata currentLibraryItems;
        private DisplayLinkCore core;
        public EventHandler<ItemChangedArgs> OnItemChanged;

        private void SendItemToDisplay(int index, string itemFileName)
        {
            var background = index >= 1000;
            var channel = background ? index - 1000 : index;

            if (core.ActiveGraphicsOutputs.Count < 1)
            {
                MessageBox.Show(this, "No graphical output");
                return;
            }

            FileMetadata itemMetaData;
            if (currentLibraryItems != null &&
                currentLibraryItems.fileMetadata.TryGetValue(itemFileName, out itemMetaData))
            {
                // ok
                if (itemMetaData.FileType == "Template")
                {
                    core.SendTemplateToGraphicsOutput(channel, itemMetaData.Filename, background);
                    return;
                }
                else if (itemMetaData.FileType.Contains("Image"))
                {
                    core.SendGraphicToGraphicsOutput(channel, itemMetaData.Filename, itemMetaData.ImageDisplayMode, itemMetaData.ImageAlignment, itemMetaData.CropOffset, itemMetaData.Scale, itemMetaData.FillColor, itemMetaData.RedNormValue, background);
                    return;
                }
                else if (itemMetaData.FileType == "Sequence")
                {
                    core.SendSequenceToGraphicsOutput(channel, itemMetaData.Filename);
                    return;
                }else if(itemMetaData.FileType.Contains("Video"))
                {
                    core.SendVideoToGraphicsOutput(channel, itemMetaData.Filename);
                    return;
                }

            }
        }

        private void treeListView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if ((e.Item as OLVListItem).RowObject is FileInfo)
                {
                    RefreshCache();

                    FileMetadata itemMetaData = currentLibraryItems.fileMetadata[((e.Item as OLVListItem).RowObject as FileInfo).FullName];

                    DoDragDrop(itemMetaData, DragDropEffects.Copy | DragDropEffects.Move);
                }
            }
        }

        private void treeListView1_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (e.EscapePressed) e.Action = DragAction.Cancel;
        }

        internal void Form_Library_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.N)
            {
                if (e.Control && e.Shift)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    ButtonNewFolder_Click(null, null);
                }
                else if (e.Control)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    newTemplateToolStripMenuItem_Click(null, null);
                }
                else if (e.Alt)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    newSequenceToolStripMenuItem_Click(null, null);
                }
            }
            
        }

        public void SaveCurrentItem()
        {
            currentLibraryItems.SaveToFile();
        }

        private void newSequenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var nmd = new FileMetadata("");
            nmd.FileType = "Sequence";
            if (OnItemChanged != null)
                OnItemChanged(this, new ItemChangedArgs(nmd));
        }

        private void treeListView1_CellRightClick(object sender, CellRightClickEventArgs e)
        {
            if (e.Model != null)
            {
                e.MenuStrip = libraryContextMenuStrip;
            }
        }


        private void libraryContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            FileInfo f = treeListView1.SelectedObject as FileInfo;
            FileMetadata item = null;
            if (f != null)
            {
                currentLibraryItems.fileMetadata.TryGetValue(f.FullName, out item);
            }

            foreach (ToolStripMenuItem tsmi in SendToDisplayMenuItems)
            {
                tsmi.Enabled = treeListView1.SelectedObject is FileInfo;
            }
        }

        private List<ToolStripMenuItem> SendToDisplayMenuItems = new List<ToolStripMenuItem>();
    }

}
