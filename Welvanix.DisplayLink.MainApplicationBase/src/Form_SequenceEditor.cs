/*
 * Edits a GraphicSequence in a dockable form: an ordered list of image, template and video items,
 * each with a duration and an incoming transition, plus the sequence's loop settings. Setting
 * SequenceFileName loads or creates the sequence in seq and binds it to the ObjectListView. Load
 * then installs the column getters, drag-and-drop handling and edit hooks. Items come in through
 * the Add Item button, the context menu or drops, and each goes through type detection, option
 * dialogs and insertion; edits set SomethingChanged, which drives the Save button. Duration and
 * transition cells are edited in popups whose values are written back when popupHelper reports
 * them closed, and Save, Save As and Send write the sequence out or hand a path to the shared
 * DisplayLinkCore for output 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using BrightIdeasSoftware;

using WeifenLuo.WinFormsUI.Docking;

using Welvanix.DisplayLink.CentralCore;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using Welvanix.DisplayLink.UI.Editor;

namespace Welvanix.DisplayLink.MainApplicationBase
{
    public partial class Form_SequenceEditor : DockContent
    {
        /// <summary>
        /// The sequence being edited. It stays null until SequenceFileName is assigned, and the
        /// constructor binds that null to the list, so every handler that dereferences it relies on
        /// the property having been set first.
        /// </summary>
        GraphicSequence seq = null;

        /// <summary>
        /// Shared by all duration and transition cell editors. Its PopupClosed event is where
        /// edited values are finally written into the row's item.
        /// </summary>
        PopupWindowHelper popupHelper = null;

        /// <summary>
        /// Core instance obtained once when the form is constructed. The send handlers use it and
        /// always address graphics output 0.
        /// </summary>
        DisplayLinkCore core = DisplayLinkCore.GetDisplayLinkCore();

        /// <summary>
        /// Assigning a path loads the sequence from that file, and assigning null or empty starts a
        /// fresh one. Either way the list, the loop controls, the runtime box and the Save button
        /// are rebuilt from the result. The save paths write the backing field instead, so saving
        /// does not reload the file.
        /// </summary>
        public string SequenceFileName
        {
            get
            {
                return sequenceFileName;
            }
            set
            {
                sequenceFileName = value;
                if(String.IsNullOrEmpty(sequenceFileName))
                {
                    seq = new GraphicSequence();
                    // A new sequence has no file yet, so the box shows a label instead of a path,
                    // and Save will ask for a name.
                    textBox1.Text = "New Sequence";
                }
                else
                {
                    seq = GraphicSequence.LoadFromFile(sequenceFileName);

                    DirectoryInfo dirinfo = new DirectoryInfo(Path.GetDirectoryName(sequenceFileName));

                    // Shows only the parent folder and the file name; for example,
                    // C:\Lib\Shows\intro.seq becomes Shows\intro.seq.
                    string placeholder = Path.Combine(dirinfo.Name, Path.GetFileName(sequenceFileName));

                    textBox1.Text = placeholder;
                }
                // Rebinding replaces whatever rows the previous sequence showed.
                objectListView1.Objects = seq;
                // Setting the radio buttons here can raise their CheckedChanged handlers, which
                // write the loop settings back into seq and mark the sequence changed.
                if (seq.LoopForever)
                {
                    RadioLoopForever.Checked = true;
                    NumericIterations.Enabled = false;
                }
                else
                {
                    RadioLoopIterations.Checked = true;
                    NumericIterations.Enabled = true;
                }
                // The value must lie within the control's range (Minimum 1 from the designer,
                // default Maximum 100), or NumericUpDown throws. Assigning it can also raise
                // NumericIterations_ValueChanged.
                NumericIterations.Value = seq.LoopIterations;
                TextBoxRunTime.Text = FormatDuration(seq.Runtime);
                // Turns Save off after the control updates above may have enabled it through
                // SomethingChanged, so a freshly loaded sequence starts with Save disabled.
                ButtonSave.Enabled = false;
            }
        }

        /// <summary>
        /// Dirty flag for the sequence. Its setter keeps ButtonSave enabled exactly when the flag
        /// is true, and Send reads it to decide whether to send a temporary copy or the saved file.
        /// </summary>
        private bool SomethingChanged
        {
            get
            {
                return _somethingChanged;
            }
            set
            {
                _somethingChanged = value;
                if (_somethingChanged)
                {
                    // Enable SaveButton
                    ButtonSave.Enabled = true;
                }
                else
                {
                    // Disable SaveButton
                    ButtonSave.Enabled = false;
                }
            }
        }
        
        /// <summary>
        /// Raised by addItemFromDrop once a dropped file is recognised as a sequence item. It fires
        /// before any options dialog runs, so it fires even if the user then cancels and nothing is
        /// inserted.
        /// </summary>
        public EventHandler<EventArgs> ItemAddedToSequenceEvent;

        private bool _somethingChanged;
        private string sequenceFileName;

        /// <summary>
        /// Binds the still-null sequence and creates the popup helper. The helper only receives a
        /// window handle later, in OnHandleCreated.
        /// </summary>
        public Form_SequenceEditor()
        {
            InitializeComponent();
            objectListView1.Objects = seq;

            popupHelper = new PopupWindowHelper();
            popupHelper.PopupClosed += new PopupClosedEventHandler(popupHelper_PopupClosed);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Gives the popup helper this form's window handle; the handle exists at this point
            // because the handle has just been created.
            popupHelper.AssignHandle(base.Handle);
            base.OnHandleCreated(e);
        }

        /// <summary>
        /// Open button. Choosing a .seq file hands it to SequenceFileName, which loads and displays
        /// it; cancelling the dialog leaves the current sequence as it is.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Open Sequence";

            // Set filter for file extension and default file extension 
            openFileDialog.Filter = "*.seq (Sequence Files) | *.seq";

            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                SequenceFileName = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Save button. For a sequence without a file name it first asks for one, starting in a
        /// DisplayLink Library folder under the user's Documents folder. If that dialog is
        /// cancelled the name stays empty and nothing is written. With a name, the sequence is
        /// written and the dirty flag is cleared.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(SequenceFileName))
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();

                saveFileDialog.Title = "Save Sequence";

                saveFileDialog.Filter = "*.seq (Sequence Files) | *.seq";
                saveFileDialog.DefaultExt = ".seq";

                saveFileDialog.InitialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DisplayLink Library");

                saveFileDialog.RestoreDirectory = true;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Writes the field rather than the property, so the sequence in memory is not
                    // replaced by loading a file that has not been written yet.
                    sequenceFileName = saveFileDialog.FileName;

                    sequenceFileName = saveFileDialog.FileName;

                    string currentFileName = Path.Combine(new DirectoryInfo(Path.GetDirectoryName(SequenceFileName)).Name,
                        Path.GetFileName(SequenceFileName));

                    textBox1.Text = currentFileName;
                }
            }

            // Reached both when a name already existed and when one was just chosen above.
            if (!String.IsNullOrEmpty(SequenceFileName))
            {
                seq.SaveToFile(SequenceFileName);
                SomethingChanged = false;
            }
        }

        /// <summary>
        /// Runs once when the form loads. It enables dragging rows out and dropping onto the list,
        /// defines how each of the five columns reads and formats a GraphicSequenceItem (by index,
        /// in the designer's column order), and hooks the cell edit events.
        /// </summary>
        private void Form_SequenceEditor_Load(object sender, EventArgs e)
        {
            objectListView1.DragSource = new SimpleDragSource();
            // Passing true lets drops from other lists through as well as rearranging. CanDrop
            // then narrows down which outside data is accepted.
            RearrangingDropSink rearrangingDropSink = new RearrangingDropSink(true);
            rearrangingDropSink.CanDrop += new EventHandler<BrightIdeasSoftware.OlvDropEventArgs>(rearrangingDropSink_CanDrop);
            objectListView1.DropSink = rearrangingDropSink;

            objectListView1.ModelDropped += new EventHandler<ModelDropEventArgs>(objectListView1_ModelDropped);
            objectListView1.Dropped += new EventHandler<BrightIdeasSoftware.OlvDropEventArgs>(objectListView1_Dropped);

            // update Aspect names and getters
            objectListView1.GetColumn(0).AspectGetter = delegate(object x)
            {
                // The row number is the 1-based position in seq, so it follows reordering without
                // being stored on the item.
                return seq.IndexOf(x as GraphicSequenceItem) + 1;
            };
            objectListView1.GetColumn(1).AspectGetter = delegate(object x)
            {
                return (x as GraphicSequenceItem).FileName;
            };
            // Missing files are still listed but flagged; for example, a deleted C:\a\logo.png
            // shows as "[NOT FOUND] logo.png".
            objectListView1.GetColumn(1).AspectToStringConverter = delegate(object x)
            {
                if(!File.Exists(x as string))
                    return "[NOT FOUND] " + Path.GetFileName(x as string);
                return Path.GetFileName(x as string);
            };
            objectListView1.GetColumn(2).AspectGetter = delegate(object x)
                {
                    // Items that run to completion get TimeSpan.MaxValue here, and the converter
                    // below turns that value into N/A.
                    return (x as GraphicSequenceItem).DurationType
                        == DurationType.RunToCompletion ? TimeSpan.MaxValue : (x as GraphicSequenceItem).DurationTime;
                };
            objectListView1.GetColumn(2).AspectToStringConverter = delegate(object x)
            {
                TimeSpan test = (TimeSpan)x;
                if (test == TimeSpan.MaxValue)
                {
                    return "N/A";
                }
                else
                {
                    return FormatDuration(test);
                }
            };
            // The transition column shows the text that GraphicSequence.FormatTransition builds
            // from the transition and its direction.
            objectListView1.GetColumn(3).AspectGetter = delegate(object x)
            {
                GraphicSequenceItem gsi = x as GraphicSequenceItem;
                return GraphicSequence.FormatTransition(gsi.IncomingTransition, gsi.IncomingTransitionDirection);
            };
            objectListView1.GetColumn(4).AspectGetter = delegate(object x)
            {
                return (x as GraphicSequenceItem).IncomingTransitionTime;
            };
            objectListView1.GetColumn(4).AspectToStringConverter = delegate(object x)
            {
                return FormatDuration((TimeSpan)x);
            };
            // Returning -1 means the number column shows no image.
            objectListView1.GetColumn(0).ImageGetter = delegate(object x)
            {
                return -1;
            };
            // Icons come from the system image list and are looked up by each item's file name.
            SysImageListHelper sysImageList = new SysImageListHelper(objectListView1);
            objectListView1.GetColumn(1).ImageGetter = delegate(object x)
            {
                return sysImageList.GetImageIndex((x as GraphicSequenceItem).FileName);
            };

            // wire up editing events
            objectListView1.CellEditStarting +=
                  new CellEditEventHandler(objectListView1_CellEditStarting);
            // Validating checks new file names before Finishing marks the sequence changed.
            objectListView1.CellEditFinishing += new CellEditEventHandler(objectListView1_CellEditFinishing);
            objectListView1.CellEditValidating += new CellEditEventHandler(objectListView1_CellEditValidating);
        }

        

        /// <summary>
        /// Chooses an editor control by the column header text, so these strings must match the
        /// designer's column Text values. Each editor carries the row's item in Tag so the value
        /// can be written back later. Animation rows, whose duration is read from the video when
        /// they are added, cannot have Duration, Transition Time or Incoming Transition edited.
        /// </summary>
        private void objectListView1_CellEditStarting(object sender, CellEditEventArgs e)
        {
            switch (e.Column.Text)
            {
                case "File Name":
                    // The file name editor is built from the current path and the cell bounds; its
                    // Value is read back in CellEditValidating.
                    Control_FileNameEditor ctrlFNE = new Control_FileNameEditor(e.Value as string, e.CellBounds);
                    ctrlFNE.Tag = e.RowObject;
                    e.Control = ctrlFNE;
                    break;
                case "Duration":
                    // Cancelling here stops the edit before any editor control is created.
                    if ((e.RowObject as GraphicSequenceItem).ItemType == SequenceItemType.Animation)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // The duration editor works through popupHelper. popupHelper_PopupClosed picks
                    // the field to write by the popup's ColumnName, either "Duration" or
                    // "Transition Time".
                    Control_DurationEditor ctrlDurationEditor = new Control_DurationEditor(this, popupHelper);
                    ctrlDurationEditor.Tag = e.RowObject;
                    ctrlDurationEditor.Value = (TimeSpan)e.Value;
                    ctrlDurationEditor.Bounds = e.CellBounds;
                    ctrlDurationEditor.ColumnName = e.Column.Text;
                    e.Control = ctrlDurationEditor;
                    break;
                case "Transition Time":
                    if ((e.RowObject as GraphicSequenceItem).ItemType == SequenceItemType.Animation)
                    {
                        e.Cancel = true;
                        return;
                    }
                    Control_DurationEditor ctrlDurationEditor2 = new Control_DurationEditor(this, popupHelper);
                    ctrlDurationEditor2.Tag = e.RowObject;
                    ctrlDurationEditor2.Value = (TimeSpan)e.Value;
                    ctrlDurationEditor2.Bounds = e.CellBounds;
                    ctrlDurationEditor2.ColumnName = e.Column.Text;
                    e.Control = ctrlDurationEditor2;
                    break;
                case "Incoming Transition":
                    if ((e.RowObject as GraphicSequenceItem).ItemType == SequenceItemType.Animation)
                    {
                        e.Cancel = true;
                        return;
                    }
                    Control_TransitionEditor ctrlTransitionEditor = new Control_TransitionEditor(this, popupHelper);
                    ctrlTransitionEditor.Tag = e.RowObject;
                    ctrlTransitionEditor.Transition = (e.RowObject as GraphicSequenceItem).IncomingTransition;
                    ctrlTransitionEditor.TransitionDirection = (e.RowObject as GraphicSequenceItem).IncomingTransitionDirection;
                    ctrlTransitionEditor.Bounds = e.CellBounds;
                    e.Control = ctrlTransitionEditor;
                    break;
                // The remaining columns keep the list's default editing.
                default:
                    return;
            }            
        }

        /// <summary>
        /// Only the File Name column is checked. A path for which GetSequenceType reports None
        /// cancels the edit and leaves the item's file name unchanged. Otherwise the item's type
        /// and file name are both taken from the new path.
        /// </summary>
        private void objectListView1_CellEditValidating(object sender, CellEditEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }

            if (e.Column.Text == "File Name")
            {
                string newFileName = (e.Control as Control_FileNameEditor).Value;
                GraphicSequenceItem gsi = e.Control.Tag as GraphicSequenceItem;

                SequenceItemType sit = DisplayLink.CentralCore.GraphicSequence.GetSequenceType(newFileName);
                if (sit != SequenceItemType.None)
                {
                    // Updating the type with the name turns the row into whatever type the new
                    // file has.
                    gsi.ItemType = sit;
                }
                else
                {
                    e.Cancel = true;
                }

                if (!e.Cancel)
                {
                    gsi.FileName = newFileName;
                }
            }
        }

        /// <summary>
        /// Marks the sequence changed at the end of every cell edit. The values edited through
        /// popups are written later, in popupHelper_PopupClosed.
        /// </summary>
        private void objectListView1_CellEditFinishing(object sender, CellEditEventArgs e)
        {
            SomethingChanged = true;
        }

        /// <summary>
        /// Formats durations for the list and the runtime box. Under a minute it prints seconds
        /// with their fraction, so 42.5 s gives "42.5 sec". From one minute on it prints minutes
        /// and two-digit seconds with at most one decimal, so 1 min 5.2 s gives "1:05.2".
        /// </summary>
        private static String FormatDuration(TimeSpan ts)
        {
            // Whole seconds plus milliseconds as a fraction, for example 5 s and 200 ms give 5.2.
            // Minutes and larger parts are not included in this value.
            Double temp = ts.Seconds + ts.Milliseconds / 1000d;
            if (ts >= new TimeSpan(0, 1, 0))
            {
                return String.Format("{0}:{1:00.#}", ts.Minutes, temp);
            }
            else
            {
                return String.Format("{0} sec", temp);
            }
        }

        /// <summary>
        /// Decides what outside data the list accepts. Files from the shell are copied in.
        /// FileMetadata objects are copied unless they describe a sequence, which is refused so
        /// that a sequence cannot be dropped into another.
        /// </summary>
        private void rearrangingDropSink_CanDrop(object sender, OlvDropEventArgs e)
        {
            // Externally dragged data are always wrapped within a DataObject.
            if (e.DataObject is IDataObject)
            {
                if ((e.DataObject as IDataObject).GetDataPresent(DataFormats.FileDrop))
                {
                    string[] Filenames = (string[])(e.DataObject as IDataObject).GetData(DataFormats.FileDrop);

                    // Indicate that we want to copy the dragged files.
                    // Only valid when the dragged item is an external file.
                    e.Effect = DragDropEffects.Copy;
                }
                else if ((e.DataObject as IDataObject).GetDataPresent(typeof(FileMetadata)))
                {
                    // Marking the drop handled with effect None refuses it.
                    if (((FileMetadata)(e.DataObject as IDataObject).GetData(typeof(FileMetadata))).FileType == "Sequence")
                    {
                        e.Effect = DragDropEffects.None;
                        e.Handled = true;
                        return;
                    }

                    // Make sure we always copy the dragged file, previous experience showed that CopyOf could still be selected
                    e.Effect = DragDropEffects.Copy;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Adds each dropped shell file through addItemFromDrop at the drop position. Files of
        /// unsupported type are skipped inside addItemFromDrop.
        /// </summary>
        private void objectListView1_Dropped(object sender, OlvDropEventArgs e)
        {
            // Externally dragged data are always wrapped within a DataObject.
            if ((e.DataObject is IDataObject) && (e.DataObject as IDataObject).GetDataPresent(DataFormats.FileDrop))
            {
                string[] Filenames;
                Filenames = (string[])(e.DataObject as IDataObject).GetData(DataFormats.FileDrop);
                foreach (string filePath in Filenames)
                {
                    FileInfo _fileInfo = new FileInfo(filePath);
                    addItemFromDrop(_fileInfo, e.DropTargetIndex);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// A drop from this list reorders it: only the first dragged row moves, to the index the
        /// target row had before removal. With A,B,C,D, dragging A onto C gives B,C,A,D, while
        /// dragging D onto B gives A,D,B,C. File rows dragged from a TreeListView are added in
        /// front of the target row.
        /// </summary>
        private void objectListView1_ModelDropped(object sender, ModelDropEventArgs e)
        {
            if (e.SourceListView == objectListView1)
            {
                // reordering graphics within the sequence
                int newIndex = seq.IndexOf(e.TargetModel as GraphicSequenceItem);
                seq.Remove(e.SourceModels[0] as GraphicSequenceItem);
                seq.Insert(newIndex, e.SourceModels[0] as GraphicSequenceItem);
                objectListView1.SetObjects(seq);
            }
            else if ((e.SourceListView is TreeListView) && (e.SourceModels[0] is FileInfo))
            {
                addItemFromDrop(e.SourceModels[0] as FileInfo, seq.IndexOf(e.TargetModel as GraphicSequenceItem));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shared insert path for drops. Unknown types are ignored, graphics need the image options
        /// dialog, videos get their duration from DirectShow, and non-videos need the item options
        /// dialog; cancelling either dialog drops the item. A negative index appends, any other
        /// index inserts there, and then the list, the runtime and the dirty flag are refreshed.
        /// </summary>
        private void addItemFromDrop(FileInfo fileInfo, int index)
        {
            SequenceItemType sequenceItemType = GraphicSequence.GetSequenceType(fileInfo.FullName);

            if (sequenceItemType == SequenceItemType.None)
            {
                return;
            }

            ItemAddedToSequenceEvent?.Invoke(this, new EventArgs());

            ImageDisplayInfo imageDisplayInfo = new ImageDisplayInfo();
            GraphicSequenceItem graphicSequenceItem = new GraphicSequenceItem();
            graphicSequenceItem.FileName = fileInfo.FullName;
            graphicSequenceItem.ItemType = sequenceItemType;

            if (sequenceItemType == SequenceItemType.Graphic)
            {
                Form_ImageOptionsDialog imageOptionsForm = new Form_ImageOptionsDialog();
                imageOptionsForm.GraphicFileName = fileInfo.FullName;
                // The image dialog starts with a black fill for new items.
                imageOptionsForm.FillColor = Color.Black;
                if (imageOptionsForm.ShowDialog() == DialogResult.OK)
                {
                    imageDisplayInfo.Alignment = imageOptionsForm.ImageAlignment;
                    imageDisplayInfo.FillColor = imageOptionsForm.FillColor;
                    imageDisplayInfo.ImageDisplayMode = imageOptionsForm.DisplayMode;
                    graphicSequenceItem.ImageDisplayInfo = imageDisplayInfo;
                    // RedNormValue is 255 divided by the image's highest red value, so 255 / 200 =
                    // 1.275. The bitmap is loaded from the file just for this calculation.
                    imageDisplayInfo.RedNormValue =
                        255f / FileMetadata.HighestRed(new Bitmap(fileInfo.FullName));
                }
                else
                {
                    return;
                }
            }
            else if (sequenceItemType == SequenceItemType.Animation)
            {
                // We need to figure out the duration of this video file.
                DirectShowLib.IFilterGraph2 filterGraph = new DirectShowLib.FilterGraph() as DirectShowLib.IFilterGraph2;
                DirectShowLib.ISampleGrabber sampleGrabber = new DirectShowLib.SampleGrabber() as DirectShowLib.ISampleGrabber;
                // The sample grabber is set to RGB24 video before RenderFile builds the rest of
                // the graph for the file. Here the graph is used only to read the video's length.
                filterGraph.AddFilter((DirectShowLib.IBaseFilter)sampleGrabber, "sampleGrabber");
                DirectShowLib.AMMediaType media = new DirectShowLib.AMMediaType();
                media.majorType = DirectShowLib.MediaType.Video;
                media.subType = DirectShowLib.MediaSubType.RGB24;
                // Set the VideoInfoHeader
                media.formatType = DirectShowLib.FormatType.VideoInfo;
                sampleGrabber.SetMediaType(media);
                // Set the input filename
                filterGraph.RenderFile(fileInfo.FullName, null);
                // get length
                DirectShowLib.IMediaSeeking media_seeking = (filterGraph as DirectShowLib.IMediaSeeking);
                long mediaLength = 0;
                media_seeking.GetDuration(out mediaLength);
                // DirectShow reports the duration in 100-nanosecond units, so dividing by
                // 10,000,000 gives whole seconds with the fraction dropped; 125,000,000 becomes 12
                // s.
                long seconds = mediaLength / 10000000;
                graphicSequenceItem.DurationType = DurationType.Time;
                graphicSequenceItem.DurationTime = new TimeSpan(0, 0, (Int32)seconds);
            }

            // Animations skip the item options dialog, so their duration stays the measured video
            // length.
            if (sequenceItemType != SequenceItemType.Animation)
            {
                Form_SeqItemOptions seqItemOptionsForm = new Form_SeqItemOptions();
                if (seqItemOptionsForm.ShowDialog() == DialogResult.OK)
                {
                    graphicSequenceItem.DurationType = DurationType.Time;
                    graphicSequenceItem.DurationTime = seqItemOptionsForm.Duration;
                    graphicSequenceItem.IncomingTransition = seqItemOptionsForm.Transition;
                    graphicSequenceItem.IncomingTransitionTime = seqItemOptionsForm.TransitionDuration;
                }
                else
                {
                    return;
                }
            }

            // A negative index, from a drop on empty space or a target that IndexOf did not find,
            // appends the item to the end.
            if (index < 0)
            {
                seq.Insert(seq.Count, graphicSequenceItem);
            }
            else
            {
                seq.Insert(index, graphicSequenceItem);
            }

            objectListView1.SetObjects(seq);
            TextBoxRunTime.Text = FormatDuration(seq.Runtime);
            SomethingChanged = true;
        }
        
        
        /// <summary>
        /// Context menu items by index: 0 Add Item, 1 Delete, 2 Edit Image Options, 3 Send Item To
        /// Display. Edit Image Options is shown only for graphic rows. A graphic row whose file is
        /// missing leaves only Add and Delete enabled and returns early.
        /// </summary>
        private void objectListView1_CellRightClick(object sender, CellRightClickEventArgs e)
        {
            e.MenuStrip = contextMenuStrip1;

            GraphicSequenceItem clickedItem = e.Model as GraphicSequenceItem;
            // File.Exists is checked every time the menu opens, so the menu reflects whether the
            // file is present at that moment.
            if (clickedItem != null && clickedItem.ItemType == SequenceItemType.Graphic)
            {
                if (File.Exists((e.Model as GraphicSequenceItem).FileName))
                {
                    contextMenuStrip1.Items[2].Visible = true;
                    contextMenuStrip1.Items[2].Tag = e.Model;
                    contextMenuStrip1.Items[0].Tag = e.Model;  // Tag holds the clicked row so that Add Item inserts the new one at its position
                }
                else
                {
                    contextMenuStrip1.Items[0].Enabled = true;
                    contextMenuStrip1.Items[1].Enabled = true;
                    contextMenuStrip1.Items[2].Enabled = false;
                    contextMenuStrip1.Items[3].Enabled = false;
                    return;
                }
            }
            else
            {
                contextMenuStrip1.Items[2].Visible = false;
                contextMenuStrip1.Items[2].Tag = null;
            }

            // Delete needs a row under the cursor; clicking empty space disables it.
            if (e.Model == null)
            {
                contextMenuStrip1.Items[1].Enabled = false;
            }
            else
            {
                contextMenuStrip1.Items[1].Enabled = true;
                contextMenuStrip1.Items[3].Enabled = true;
            }
        }
        
        
        /// <summary>
        /// Removes every selected row from both the view and seq, then refreshes the list and
        /// recomputes the runtime.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Object item in objectListView1.SelectedObjects)
            {
                objectListView1.RemoveObject(item);
                seq.Remove(item as GraphicSequenceItem);
            }
            objectListView1.RefreshObjects(seq);
            TextBoxRunTime.Text = FormatDuration(seq.Runtime);
            SomethingChanged = true;
        }


        /// <summary>
        /// Forever mode greys out the iteration count and sets seq to loop without a limit.
        /// </summary>
        private void RadioLoopForever_CheckedChanged(object sender, EventArgs e)
        {
            NumericIterations.Enabled = false;
            seq.LoopForever = true;
            SomethingChanged = true;
        }

        
        /// <summary>
        /// Iterations mode copies the current spinner value into seq, because
        /// NumericIterations_ValueChanged only fires when the value changes.
        /// </summary>
        private void RadioLoopIterations_CheckedChanged(object sender, EventArgs e)
        {
            NumericIterations.Enabled = true;
            seq.LoopForever = false;
            seq.LoopIterations = (Int32)NumericIterations.Value;
            SomethingChanged = true;
        }

        /// <summary>
        /// Save As always asks for a path. It starts from the current file's folder and name when
        /// there is one, and otherwise from the DisplayLink Library folder in Documents. The file
        /// is written before the field is updated, and the field is set directly so the sequence is
        /// not reloaded.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            // Save As
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Title = "Save Sequence";
            saveFileDialog.Filter = "*.seq (Sequence Files) | *.seq";
            saveFileDialog.DefaultExt = ".seq";

            saveFileDialog.InitialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DisplayLink Library");

            if (!String.IsNullOrEmpty(sequenceFileName))
            {
                saveFileDialog.InitialDirectory = Path.GetDirectoryName(sequenceFileName);
                saveFileDialog.FileName = Path.GetFileName(sequenceFileName);
            }

            saveFileDialog.RestoreDirectory = true;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                seq.SaveToFile(saveFileDialog.FileName);

                sequenceFileName = saveFileDialog.FileName;
                string currentFileName = Path.Combine(new DirectoryInfo(Path.GetDirectoryName(SequenceFileName)).Name,
                    Path.GetFileName(SequenceFileName));

                textBox1.Text = currentFileName;
                SomethingChanged = false;
            }
        }


        /// <summary>
        /// Edits the graphic row that the right-click handler stored in Tag, starting the dialog
        /// from the row's current ImageDisplayInfo. On OK a new ImageDisplayInfo replaces the old
        /// one, with RedNormValue recomputed from the file.
        /// </summary>
        private void editImageOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GraphicSequenceItem graphicSequenceItem = (sender as ToolStripMenuItem).Tag as GraphicSequenceItem;
            Form_ImageOptionsDialog imageOptionsForm = new Form_ImageOptionsDialog();
            imageOptionsForm.GraphicFileName = graphicSequenceItem.FileName;
            imageOptionsForm.FillColor = graphicSequenceItem.ImageDisplayInfo.FillColor;
            imageOptionsForm.ImageAlignment = graphicSequenceItem.ImageDisplayInfo.Alignment;
            imageOptionsForm.DisplayMode = graphicSequenceItem.ImageDisplayInfo.ImageDisplayMode;
            if (imageOptionsForm.ShowDialog() == DialogResult.OK)
            {
                ImageDisplayInfo imageDisplayInfo = new ImageDisplayInfo();
                imageDisplayInfo.Alignment = imageOptionsForm.ImageAlignment;
                imageDisplayInfo.FillColor = imageOptionsForm.FillColor;
                imageDisplayInfo.ImageDisplayMode = imageOptionsForm.DisplayMode;
                imageDisplayInfo.RedNormValue =
                    255f / FileMetadata.HighestRed(new Bitmap(graphicSequenceItem.FileName));
                graphicSequenceItem.ImageDisplayInfo = imageDisplayInfo;
            }
            SomethingChanged = true;
        }

        /// <summary>
        /// Where duration and transition edits land; the popup's Tag holds the row's item. A
        /// duration popup writes DurationTime or IncomingTransitionTime according to its ColumnName
        /// and refreshes the runtime box. A transition popup writes the transition and its
        /// direction.
        /// </summary>
        private void popupHelper_PopupClosed(object sender, PopupClosedEventArgs e)
        {
            if (e.Popup is Control_DurationPopup)
            {
                Control_DurationPopup ctrlDP = e.Popup as Control_DurationPopup;
                GraphicSequenceItem gsi = ctrlDP.Tag as GraphicSequenceItem;
                if (ctrlDP.ColumnName == "Duration")
                {
                    gsi.DurationTime = ctrlDP.Value;
                }
                else if (ctrlDP.ColumnName == "Transition Time")
                {
                    gsi.IncomingTransitionTime = ctrlDP.Value;
                }
                TextBoxRunTime.Text = FormatDuration(seq.Runtime);
                SomethingChanged = true;
            }
            else if (e.Popup is Control_TransitionPopup)
            {
                Control_TransitionPopup ctrlP = e.Popup as Control_TransitionPopup;
                GraphicSequenceItem gsi = ctrlP.Tag as GraphicSequenceItem;
                gsi.IncomingTransition = ctrlP.Transition;
                gsi.IncomingTransitionDirection = ctrlP.TransitionDirection;
                SomethingChanged = true;
            }
        }

        /// <summary>
        /// Keeps seq.LoopIterations in step with the spinner, converting its decimal value to
        /// Int32.
        /// </summary>
        private void NumericIterations_ValueChanged(object sender, EventArgs e)
        {
            seq.LoopIterations = (Int32)NumericIterations.Value;
            SomethingChanged = true;
        }

        /// <summary>
        /// Context-menu Add Item. It uses the same dialog chain as button3_Click, but inserts at
        /// the position of the row that the right-click handler stored in Tag, so the new item goes
        /// in front of that row.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // AddBelow Click
            OpenFileDialog openFileDialog = new OpenFileDialog();

            string _filter = "";
            _filter += "All DisplayLink Files|*.tpl;*.BMP;*.JPG;*.JPEG;*.GIF;*.PNG;*.mpg;*.avi;*.wmv";
            _filter += "|Template Files (*.tpl)|*.tpl";
            _filter += "|Image Files (*.bmp;*.jpg;*.JPEG;*.gif;*.png)|*.BMP;*.JPG;*.JPEG;*.GIF;*.PNG";
            _filter += "|Video Files (*.mpg;*.avi;*.wmv)|*.mpg;*.avi;*.wmv";
            _filter += "|All files (*.*)|*.*";

            openFileDialog.Filter = _filter;
            openFileDialog.Title = "Add existing item";
            openFileDialog.Multiselect = false;
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The detected type decides which dialogs follow.
                SequenceItemType sequenceItemType = GraphicSequence.GetSequenceType(openFileDialog.FileName);
                ImageDisplayInfo imageDisplayInfo = new ImageDisplayInfo();
                GraphicSequenceItem graphicSequenceItem = new GraphicSequenceItem();
                Int32 index;

                if (sequenceItemType == SequenceItemType.Graphic)
                {
                    Form_ImageOptionsDialog imageOptionsForm = new Form_ImageOptionsDialog();
                    imageOptionsForm.GraphicFileName = openFileDialog.FileName;
                    imageOptionsForm.FillColor = Color.Black;
                    if (imageOptionsForm.ShowDialog() == DialogResult.OK)
                    {
                        imageDisplayInfo.Alignment = imageOptionsForm.ImageAlignment;
                        imageDisplayInfo.FillColor = imageOptionsForm.FillColor;
                        imageDisplayInfo.ImageDisplayMode = imageOptionsForm.DisplayMode;
                        imageDisplayInfo.RedNormValue =
                            255f / FileMetadata.HighestRed(new Bitmap(openFileDialog.FileName));
                    }
                    else
                    {
                        return;
                    }
                }
                else if (sequenceItemType == SequenceItemType.Animation)
                {
                    // We need to figure out the duration of this video file.
                    DirectShowLib.IFilterGraph2 filterGraph = new DirectShowLib.FilterGraph() as DirectShowLib.IFilterGraph2;
                    DirectShowLib.ISampleGrabber sampleGrabber = new DirectShowLib.SampleGrabber() as DirectShowLib.ISampleGrabber;
                    filterGraph.AddFilter((DirectShowLib.IBaseFilter)sampleGrabber, "sampleGrabber");
                    DirectShowLib.AMMediaType media = new DirectShowLib.AMMediaType();
                    media.majorType = DirectShowLib.MediaType.Video;
                    media.subType = DirectShowLib.MediaSubType.RGB24;
                    // Set the VideoInfoHeader
                    media.formatType = DirectShowLib.FormatType.VideoInfo;
                    sampleGrabber.SetMediaType(media);
                    // Set the input filename
                    filterGraph.RenderFile(openFileDialog.FileName, null);
                    // get length
                    DirectShowLib.IMediaSeeking media_seeking = (filterGraph as DirectShowLib.IMediaSeeking);
                    long mediaLength = 0;
                    media_seeking.GetDuration(out mediaLength);
                    long seconds = mediaLength / 10000000;
                    graphicSequenceItem.DurationType = DurationType.Time;
                    graphicSequenceItem.DurationTime = new TimeSpan(0, 0, (Int32)seconds);
                    // Videos added on this path start with no incoming transition.
                    graphicSequenceItem.IncomingTransition = Transition.None;
                }

                // The default of -1 appends. IndexOf also returns -1 when the tagged row is no
                // longer in seq.
                index = -1;

                if ((sender as ToolStripMenuItem).Tag != null)
                {
                    // means we clicked a cell (one that had an item) and selected Add Item, so we want to use its index as target for insert
                    // or rather insert at (the locations index of the item that we right clicked on.)
                    GraphicSequenceItem selectedItem = (sender as ToolStripMenuItem).Tag as GraphicSequenceItem;
                    index = seq.IndexOf(selectedItem);
                }

                graphicSequenceItem.FileName = openFileDialog.FileName;
                graphicSequenceItem.ItemType = sequenceItemType;
                graphicSequenceItem.ImageDisplayInfo = imageDisplayInfo;
                if (sequenceItemType != SequenceItemType.Animation)
                {
                    Form_SeqItemOptions seqItemOptionsForm = new Form_SeqItemOptions();

                    if (seqItemOptionsForm.ShowDialog() == DialogResult.OK)
                    {
                        graphicSequenceItem.DurationType = DurationType.Time;
                        graphicSequenceItem.DurationTime = seqItemOptionsForm.Duration;
                        graphicSequenceItem.IncomingTransition = seqItemOptionsForm.Transition;
                        graphicSequenceItem.IncomingTransitionTime = seqItemOptionsForm.TransitionDuration;
                    }
                    else
                    {
                        return;
                    }
                }

                if (index < 0)
                {
                    seq.Insert(seq.Count, graphicSequenceItem);
                }
                else
                {
                    seq.Insert(index, graphicSequenceItem);
                }

                objectListView1.SetObjects(seq);
                TextBoxRunTime.Text = FormatDuration(seq.Runtime);
                SomethingChanged = true;
            }
        }

        /// <summary>
        /// Add Item button: picks one file and always appends it. A 1-second timed duration and no
        /// transition are set first. The options dialog overwrites them for non-videos, and videos
        /// get their measured length instead.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            // Add Item Click
            OpenFileDialog openFileDialog = new OpenFileDialog();

            string _filter = "";
            _filter += "All DisplayLink Files|*.tpl;*.BMP;*.JPG;*.JPEG;*.GIF;*.PNG;*.mpg;*.avi;*.wmv";
            _filter += "|Template Files (*.tpl)|*.tpl";
            _filter += "|Image Files (*.bmp;*.jpg;*.jpeg;*.gif;*.png)|*.BMP;*.JPG;*.JPEG;*.GIF;*.PNG";
            _filter += "|Video Files (*.mpg;*.avi;*.wmv)|*.mpg;*.avi;*.wmv";
            _filter += "|All files (*.*)|*.*";

            openFileDialog.Filter = _filter;
            openFileDialog.Title = "Add existing item";
            openFileDialog.Multiselect = false;
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                SequenceItemType sequenceItemType = GraphicSequence.GetSequenceType(openFileDialog.FileName);
                ImageDisplayInfo imageDisplayInfo = new ImageDisplayInfo();
                GraphicSequenceItem graphicSequenceItem = new GraphicSequenceItem();

                graphicSequenceItem.DurationType = DurationType.Time;
                graphicSequenceItem.DurationTime = new TimeSpan(0, 0, 1);
                graphicSequenceItem.IncomingTransition = Transition.None;

                if (sequenceItemType == SequenceItemType.Graphic)
                {
                    Form_ImageOptionsDialog imageOptionsForm = new Form_ImageOptionsDialog();
                    imageOptionsForm.GraphicFileName = openFileDialog.FileName;
                    imageOptionsForm.FillColor = Color.Black;
                    if (imageOptionsForm.ShowDialog() == DialogResult.OK)
                    {
                        imageDisplayInfo.Alignment = imageOptionsForm.ImageAlignment;
                        imageDisplayInfo.FillColor = imageOptionsForm.FillColor;
                        imageDisplayInfo.ImageDisplayMode = imageOptionsForm.DisplayMode;
                        imageDisplayInfo.RedNormValue =
                            255f / FileMetadata.HighestRed(new Bitmap(openFileDialog.FileName));
                    }
                    else
                    {
                        return;
                    }
                }
                else if (sequenceItemType == SequenceItemType.Animation)
                {
                    // We need to figure out the duration of this video file.
                    DirectShowLib.IFilterGraph2 filterGraph = new DirectShowLib.FilterGraph() as DirectShowLib.IFilterGraph2;
                    DirectShowLib.ISampleGrabber sampleGrabber = new DirectShowLib.SampleGrabber() as DirectShowLib.ISampleGrabber;
                    filterGraph.AddFilter((DirectShowLib.IBaseFilter)sampleGrabber, "sampleGrabber");
                    DirectShowLib.AMMediaType media = new DirectShowLib.AMMediaType();
                    media.majorType = DirectShowLib.MediaType.Video;
                    media.subType = DirectShowLib.MediaSubType.RGB24;
                    // Set the VideoInfoHeader
                    media.formatType = DirectShowLib.FormatType.VideoInfo;
                    sampleGrabber.SetMediaType(media);
                    // Set the input filename
                    filterGraph.RenderFile(openFileDialog.FileName, null);
                    // get length
                    DirectShowLib.IMediaSeeking media_seeking = (filterGraph as DirectShowLib.IMediaSeeking);
                    long mediaLength = 0;
                    media_seeking.GetDuration(out mediaLength);
                    long seconds = mediaLength / 10000000;
                    graphicSequenceItem.DurationType = DurationType.Time;
                    graphicSequenceItem.DurationTime = new TimeSpan(0, 0, (Int32)seconds);
                }

                graphicSequenceItem.FileName = openFileDialog.FileName;
                graphicSequenceItem.ItemType = sequenceItemType;
                graphicSequenceItem.ImageDisplayInfo = imageDisplayInfo;
                if (sequenceItemType != SequenceItemType.Animation)
                {
                    Form_SeqItemOptions seqItemOptionsForm = new Form_SeqItemOptions();
                    if (seqItemOptionsForm.ShowDialog() == DialogResult.OK)
                    {
                        graphicSequenceItem.DurationType = DurationType.Time;
                        graphicSequenceItem.DurationTime = seqItemOptionsForm.Duration;
                        graphicSequenceItem.IncomingTransition = seqItemOptionsForm.Transition;
                        graphicSequenceItem.IncomingTransitionTime = seqItemOptionsForm.TransitionDuration;
                    }
                    else
                    {
                        return;
                    }
                }

                seq.Insert(seq.Count, graphicSequenceItem);
                objectListView1.SetObjects(seq);
                TextBoxRunTime.Text = FormatDuration(seq.Runtime);
                SomethingChanged = true;
            }
        }

        /// <summary>
        /// Sends a row to output 0: templates by file name, graphics with all their display
        /// settings. Animations and untyped rows send nothing.
        /// </summary>
        private void sendItemToDisplayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(objectListView1.SelectedObjects.Count > 0)
            {
                // Only the first selected row is sent, even when several are selected.
                GraphicSequenceItem graphicSequenceItem = objectListView1.SelectedObjects[0] as GraphicSequenceItem;
                switch (graphicSequenceItem.ItemType)
                {
                    case SequenceItemType.Animation:
                        break;
                    case SequenceItemType.None:
                        break;
                    case SequenceItemType.Template:
                        core.SendTemplateToGraphicsOutput(0, graphicSequenceItem.FileName, false);
                        break;
                    case SequenceItemType.Graphic:
                        core.SendGraphicToGraphicsOutput(0, graphicSequenceItem.FileName, graphicSequenceItem.ImageDisplayInfo.ImageDisplayMode,
                            graphicSequenceItem.ImageDisplayInfo.Alignment,
                            graphicSequenceItem.ImageDisplayInfo.Offset, graphicSequenceItem.ImageDisplayInfo.Scale,
                            graphicSequenceItem.ImageDisplayInfo.FillColor, graphicSequenceItem.ImageDisplayInfo.RedNormValue,
                            false);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Send button. With unsaved edits the sequence is written to a new .seq file in the temp
        /// folder and that path is sent, so the output shows the current edits without touching the
        /// saved file. Without unsaved edits the saved file is sent as it is.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            if(SomethingChanged)
            {
                string tempFilePath = Path.GetTempPath();
                // GetTempFileName creates an empty .tmp file to reserve a unique name. Only its
                // base name is reused here, with a .seq extension.
                string leaveNoTrace = Path.GetFileNameWithoutExtension(Path.GetTempFileName()) + ".seq";
                seq.SaveToFile(Path.Combine(tempFilePath, leaveNoTrace));
                core.SendSequenceToGraphicsOutput(0, Path.Combine(tempFilePath, leaveNoTrace));
            }
            else
            {
                core.SendSequenceToGraphicsOutput(0, SequenceFileName);
            }
        }
    }
}
