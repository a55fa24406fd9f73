/*
 * Keeps a library folder under the user's documents folder and mirrors it in a tree view as the
 * disk changes. The constructor makes sure the root and its General and TemplateLogos subfolders
 * exist, builds the per-output "Send to" menu entries, and starts a watcher on the whole library.
 * The watcher handlers keep shadowLibraryFolders and shadowRootLibraryItems in step with the disk
 * and add, remove or refresh tree nodes. These are the same dictionaries the tree-filling code
 * fills. Docking and closing overrides keep the panel docked and alive for the whole session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using Welvanix.DisplayLink.UI.Editor;
using Welvanix.DisplayLink.Interfaces.GraphicsOutput;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    public partial class Form_Library : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        public Form_Library()
        {
            // Must run first, because RepopulateSendToMenuItems adds entries to
            // libraryContextMenuStrip, which is created here.
            InitializeComponent();

            // Base library on the user's document folder
            this.libRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DisplayLink Library");
            String fgDir = Path.Combine(libRoot, "General");

            if (!Directory.Exists(libRoot))
            {
                Directory.CreateDirectory(libRoot);
                Directory.CreateDirectory(fgDir);
            }

            // Also covers a root that already existed but whose General folder was since removed.
            if (!Directory.Exists(fgDir))
            {
                Directory.CreateDirectory(fgDir);
            }

            // Add a location for logo images
            String logoDir = Path.Combine(libRoot, "TemplateLogos");
            if (!Directory.Exists(logoDir))
            {
                Directory.CreateDirectory(logoDir);
            }

            // Set up the DisplayLink Device things
            this.core = DisplayLinkCore.GetDisplayLinkCore();
            // core is assigned on the line above because the rebuild reads
            // core.ActiveGraphicsOutputs.
            this.RepopulateSendToMenuItems();

            // Create the file system watcher for the library directory...
            fsw = new FileSystemWatcher();
            
            fsw.Path = this.libRoot;
            // Delivers watcher events on the form's thread, so the handlers can touch
            // treeListView1 and the shadow dictionaries directly.
            fsw.SynchronizingObject = this;
            // Nested changes are reported too, but only folders already held in
            // shadowLibraryFolders get their tree node refreshed.
            fsw.IncludeSubdirectories = true;
            fsw.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.CreationTime;
            fsw.Changed += new FileSystemEventHandler(LibraryPathOnChanged);
            fsw.Created += new FileSystemEventHandler(LibraryPathOnChanged);
            fsw.Deleted += new FileSystemEventHandler(LibraryPathOnChanged);
            fsw.Renamed += new RenamedEventHandler(LibraryPathOnRenamed);
            fsw.EnableRaisingEvents = true;
        }

        private readonly string libRoot;
        private FileSystemWatcher fsw;

        /// <summary>
        /// Handles created and deleted entries and ignores plain change events. Paths ending in
        /// lib.cache are skipped, so rewriting that file never disturbs the tree.
        /// </summary>
        private void LibraryPathOnChanged(object source, FileSystemEventArgs e)
        {
            // new File:           Renamed, Changed, Created = 3
            // Replaced file:                Renamed, Changed = 2
            // New Folder:                               Created
            // Copied folder:      Renamed, Changed, Created = 3

            if (e.FullPath.EndsWith("lib.cache"))
                return;

            // Looking for create
            if (e.ChangeType == WatcherChangeTypes.Created)
            {
                // The entry may be gone again by the time the event is handled, and then nothing
                // is done.
                if (File.Exists(e.FullPath) || Directory.Exists(e.FullPath))
                {
                    try
                    {
                        bool isDir = (File.GetAttributes(e.FullPath) & FileAttributes.Directory) == FileAttributes.Directory;

                        // Built even for files, since only its Parent is used, to find the
                        // containing folder.
                        DirectoryInfo di = new DirectoryInfo(e.FullPath);
                        DirectoryInfo newFolder;

                        if (isDir)
                        {
                            // The indexer tolerates a path already registered by the tree's
                            // children getter.
                            shadowLibraryFolders[e.FullPath] = di;
                            // Only top-level entries are added as roots. Deeper entries appear
                            // when their parent node is refreshed below and its children are read
                            // again.
                            if (di.Parent.FullName == libRoot)
                                treeListView1.AddObject(di);
                        }
                        else
                        {
                            FileInfo fi = new FileInfo(e.FullPath);
                            if (di.Parent.FullName == libRoot)
                            {
                                shadowRootLibraryItems.Add(e.FullPath, fi);                                    
                                treeListView1.AddObject(fi);
                            }
                        }

                        // For example, creating General\a.png refreshes the General node, which
                        // re-lists that folder.
                        if (shadowLibraryFolders.TryGetValue(di.Parent.FullName, out newFolder))
                            treeListView1.RefreshObject(newFolder);

                        treeListView1.Sort();
                    }
                    catch (FileNotFoundException) { }
                }
            }
            else if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                // This seems to be a duplicate event after creation...
                // Hopefully we should be able to ignore it as it is handled by the created event
            }
            else if (e.ChangeType == WatcherChangeTypes.Deleted)
            {
                // The path no longer exists, so this object serves only to name the parent folder.
                DirectoryInfo di = new DirectoryInfo(e.FullPath);
                DirectoryInfo delFolder;

                // Delete the folder
                if (shadowLibraryFolders.ContainsKey(e.FullPath))
                {
                    DirectoryInfo del = shadowLibraryFolders[e.FullPath];
                    shadowLibraryFolders.Remove(e.FullPath);
                    treeListView1.RemoveObject(del);
                }
                // Remove the file
                else if (shadowRootLibraryItems.ContainsKey(e.FullPath))
                {
                    FileInfo del = shadowRootLibraryItems[e.FullPath];
                    shadowRootLibraryItems.Remove(e.FullPath);
                    treeListView1.RemoveObject(del);
                }

                if (shadowLibraryFolders.TryGetValue(di.Parent.FullName, out delFolder))
                    treeListView1.RefreshObject(delFolder);
            }
        }

        /// <summary>
        /// Rebuilds the context menu's "Send to" entries from the core's current active outputs.
        /// Call it again whenever that list changes.
        /// </summary>
        internal void RepopulateSendToMenuItems()
        {
            // Old entries are removed and their handlers detached, so repeated rebuilds leave no
            // duplicate items or clicks.
            foreach (ToolStripMenuItem tsmi in SendToDisplayMenuItems)
            {
                libraryContextMenuStrip.Items.Remove(tsmi);
                tsmi.Click -= tsmi_Click;
            }

            SendToDisplayMenuItems.Clear();
            for (int i = 0; i < core.ActiveGraphicsOutputs.Count; i++)
            {
                var activeOutput = core.ActiveGraphicsOutputs[i];
                if (activeOutput.OverlayEnabled)
                {
                    var foreground = new ToolStripMenuItem(String.Format("Send to {0} - Overlay", activeOutput.Name));
                    // Tags of 1000 or more are read by SendItemToDisplay as channel Tag-1000 with
                    // its background flag set. For example, output 2's Overlay entry carries 1002,
                    // which gives channel 2 with the flag true, while its Background entry carries
                    // 2.
                    foreground.Tag = i + 1000;
                    foreground.Click += tsmi_Click;
                    SendToDisplayMenuItems.Add(foreground);
                    var background = new ToolStripMenuItem(String.Format("Send to {0} - Background", activeOutput.Name));
                    background.Tag = i;
                    background.Click += tsmi_Click;
                    SendToDisplayMenuItems.Add(background);
                }
                else
                {
                    // Outputs without an overlay get one entry, whose tag is the plain output
                    // index.
                    var item = new ToolStripMenuItem("Send to " + activeOutput.Name);
                    item.Tag = i;
                    item.Click += tsmi_Click;
                    SendToDisplayMenuItems.Add(item);
                }
            }

            foreach (ToolStripMenuItem tsmi in SendToDisplayMenuItems)
            {
                libraryContextMenuStrip.Items.Add(tsmi);
            }
        }

        void tsmi_Click(object sender, EventArgs e)
        {
            var fn = treeListView1.SelectedObject;
            // Only files are sent. The entry's Tag must hold an int, as set by
            // RepopulateSendToMenuItems.
            if (fn != null && fn is FileInfo)
            {
                SendItemToDisplay((int)(sender as ToolStripMenuItem).Tag, (fn as FileSystemInfo).FullName);
            }
        }

        /// <summary>
        /// Moves a renamed entry's key in the shadow maps and swaps its tree node when it sits at
        /// the top level.
        /// </summary>
        private void LibraryPathOnRenamed(object source, RenamedEventArgs e)
        {
            bool isDir;
            try
            {
                // A path that vanished before handling makes this throw FileNotFoundException,
                // which derives from IOException, so the event is dropped.
                isDir = (File.GetAttributes(e.FullPath) & FileAttributes.Directory) == FileAttributes.Directory;
            }
            catch (IOException)
            {
                return;
            }

            DirectoryInfo di = new DirectoryInfo(e.FullPath);
            DirectoryInfo existingFolder;

            if (isDir)
            {
                if (shadowLibraryFolders.ContainsKey(e.OldFullPath))
                {
                    var del = shadowLibraryFolders[e.OldFullPath];
                    shadowLibraryFolders.Remove(e.OldFullPath);
                    if (di.Parent.FullName == libRoot)
                    {
                        treeListView1.RemoveObject(del);
                        treeListView1.AddObject(di);
                    }
                }
                // The new path is registered even when the old one was never tracked.
                shadowLibraryFolders[e.FullPath] = di;
            }
            else
            {
                FileInfo fi = new FileInfo(e.FullPath);
                // Only root-level files are tracked, so a renamed nested file is shown only
                // through the parent refresh below.
                if (shadowRootLibraryItems.ContainsKey(e.OldFullPath))
                {
                    FileInfo del = shadowRootLibraryItems[e.OldFullPath];
                    shadowRootLibraryItems.Remove(e.OldFullPath);
                    if (di.Parent.FullName == libRoot)
                    {
                        treeListView1.RemoveObject(del);
                        treeListView1.AddObject(fi);
                    }
                    shadowRootLibraryItems.Add(e.FullPath, fi);
                }
            }

            if (shadowLibraryFolders.TryGetValue(di.Parent.FullName, out existingFolder))
                treeListView1.RefreshObject(existingFolder);
            treeListView1.Sort();
        }

        /// <summary>
        /// DockPanelSuite 3 has no such switch: while it is false, an auto-hide of the library is
        /// turned back into docking on the same side.
        /// </summary>
        public bool CanAutoHide { get; set; } = true;

        /// <summary>
        /// The designer sets CanAutoHide to false after the property's initializer runs. Any move
        /// into an auto-hide state is therefore toggled straight back to the matching docked state.
        /// </summary>
        protected override void OnDockStateChanged(EventArgs e)
        {
            base.OnDockStateChanged(e);
            if (!CanAutoHide && WeifenLuo.WinFormsUI.Docking.DockHelper.IsDockStateAutoHide(DockState))
                DockState = WeifenLuo.WinFormsUI.Docking.DockHelper.ToggleAutoHideState(DockState);
        }

        /// <summary>
        /// A close by the user is turned into minimizing, so the form and its watcher stay alive.
        /// Other close reasons, such as application exit, go ahead.
        /// </summary>
        private void Form_Library_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.WindowState = FormWindowState.Minimized;
            }
        }
    }
}
