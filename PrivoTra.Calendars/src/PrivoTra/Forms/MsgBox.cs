#region Using directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms;

#endregion

namespace PrivoTra.Forms
{
    /// <summary>
    /// This class allows other objects to control message box through an event or a function call.
    /// </summary>
    [
        System.ComponentModel.Designer(typeof(MsgBox.MyDesigner)), 
        System.ComponentModel.DesignerCategory(@"code")
    ]
    public class MsgBox : System.ComponentModel.Component
    {
        #region Declarations

        private string text = "";
        private string caption = "";
        private MessageBoxButtons buttons = MessageBoxButtons.OK;
        private MsgBoxIcon icon = MsgBoxIcon.None;
        private MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1;
        /// <summary>
        /// Holds the four flag properties below. Zero means none is set, and each setter changes
        /// only its own bit.
        /// </summary>
        private MessageBoxOptions options = 0;
        private string logSourceName = "";

        /// <summary>
        /// This is passed when no format arguments are given, so show sees a zero length and skips
        /// formatting.
        /// </summary>
        private static readonly object[] EmptyArray = new object[0];
        /// <summary>
        /// Each key is a distinct object used only for its identity in the Events list. Two events
        /// sharing a key would share handlers.
        /// </summary>
        private static readonly object keyOk = new object();
        private static readonly object keyAbort = new object();
        private static readonly object keyCancel = new object();
        private static readonly object keyIgnore = new object();
        private static readonly object keyNo = new object();
        private static readonly object keyRetry = new object();
        private static readonly object keyYes = new object();

        #endregion

        /// <summary>
        /// Initializes the object that represents a message box to display and react to the user input.
        /// </summary>
        /// <remarks>Can be constructed to display a message box with <see cref="ShowDialog()"/>
        /// methods.</remarks>
        public MsgBox()
        {
        }

        #region Properties

        /// <summary>
        /// Gets or sets text to display in the message box.
        /// </summary>
        [Category("Appearance")]
        [Bindable(true)]
        [DefaultValue("")]
        [Localizable(true)]
        // Localizable
        // -------------
        // marked as localizable so that its translations show up specially in VS.Net
        [Description("The text to display in the message box. It can contain format parameters like {0}.")]
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Allows to set text using an array of strings.
        /// </summary>
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("The text to display in the message box. It can contain format parameters like {0}.")]
        public string[] Lines
        {
            // Splits on '\n' only, so text with "\r\n" keeps a trailing '\r' on each line. An
            // empty Text gives one empty line.
            get { return Text.Split('\n'); }
            // {"a", "b"} becomes "a\nb". The property is hidden from serialization, so the
            // designer stores the value once, through Text.
            set { Text = string.Join("\n", value); }
        }

        /// <summary>
        /// Gets or sets text to display in the title bar of the message box.
        /// </summary>
        [DefaultValue("")]
        [Bindable(true)]
        [Category("Appearance")]
        [Description("The text to display in the title bar of the message box. It can contain format parameters like {0}.")]
        [Localizable(true)]
        // Localizable
        // -------------
        // marked as localizable so that its translations show up specially in VS.Net
        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
            }
        }

        /// <summary>
        /// Gets or sets which buttons to display in the message box.
        /// </summary>
        [DefaultValue(MessageBoxButtons.OK)]
        [Category("Behavior")]
        [Description("Specifies which buttons to display in the message box.")]
        public MessageBoxButtons Buttons
        {
            get
            {
                return buttons;
            }
            set
            {
                buttons = value;
            }
        }

        /// <summary>
        /// Gets or sets icon to show in the message box.
        /// </summary>
        [DefaultValue(MsgBoxIcon.None)]
        [Category("Appearance")]
        [Description("Specifies which icon to display in the message box.")]
        public MsgBoxIcon Icon
        {
            get
            {
                return icon;
            }
            set
            {
                icon = value;
            }
        }

        /// <summary>
        /// Gets or sets which button is a default button for this message box.
        /// </summary>
        [DefaultValue(MessageBoxDefaultButton.Button1)]
        [Category("Behavior")]
        [Description("Specifies the default button for the message box.")]
        public MessageBoxDefaultButton DefaultButton
        {
            get
            {
                return defaultButton;
            }
            set
            {
                defaultButton = value;
            }
        }

        /// <summary>
        /// Gets or sets if the message box is displayed on the active desktop.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("The message box is displayed on the active desktop.")]
        public bool DefaultDesktopOnly
        {
            get
            {
                return (options & MessageBoxOptions.DefaultDesktopOnly) != 0;
            }
            set
            {
                // Sets or clears just this bit, leaving the other options as they were.
                if (value) options |= MessageBoxOptions.DefaultDesktopOnly; else options &= ~MessageBoxOptions.DefaultDesktopOnly;
            }
        }

        /// <summary>
        /// Gets or sets if the message box is right aligned.
        /// </summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("The message box text is right-aligned.")]
        // Localizable
        // -------------
        // marked as localizable so that its translations show up specially in VS.Net
        [Localizable(true)]
        public bool RightAlign
        {
            get
            {
                return (options & MessageBoxOptions.RightAlign) != 0;
            }
            set
            {
                if (value) options |= MessageBoxOptions.RightAlign; else options &= ~MessageBoxOptions.RightAlign;
            }
        }

        /// <summary>
        /// Gets or sets if the message box is displayed in a right to left reading order.
        /// </summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Specifies that the message box text is displayed with right to left reading order.")]
        // Localizable
        // -------------
        // marked as localizable so that its translations show up specially in VS.Net
        [Localizable(true)]
        public bool RtlReading
        {
            get
            {
                return (options & MessageBoxOptions.RtlReading) != 0;
            }
            set
            {
                if (value) options |= MessageBoxOptions.RtlReading; else options &= ~MessageBoxOptions.RtlReading;
            }
        }

        /// <summary>
        /// Gets or sets if the message box is displayed as a service notification.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("The message box is displayed on the active desktop.")]
        public bool ServiceNotification
        {
            get
            {
                return (options & MessageBoxOptions.ServiceNotification) != 0;
            }
            set
            {
                if (value) options |= MessageBoxOptions.ServiceNotification; else options &= ~MessageBoxOptions.ServiceNotification;
            }
        }

        /// <summary>
        /// Gets or sets the event source for the messages resulting from the button clicks.
        /// </summary>
        [DefaultValue("")]
        [Category("Behavior")]
        [Description("Name of an event log source, the messages about answers gien will be written to.")]
        // Localizable
        // -------------
        // marked as localizable so that its translations show up specially in VS.Net
        [Localizable(true)]
        public string LogSourceName
        {
            get
            {
                return logSourceName;
            }
            set
            {
                logSourceName = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Maps the icon to an entry type: Stop gives Error, Exclamation gives Warning, and every
        /// other icon gives Information. The entry is the message, a space and the result name,
        /// e.g. "Saved 3 files Yes".
        /// </summary>
        private void writeEventLog(string msg, DialogResult result)
        {
            // "." names the local computer, and the source comes from LogSourceName. The EventLog
            // is disposed after each write.
            using (EventLog log = new EventLog("", ".", LogSourceName)) 
            {
                EventLogEntryType type = EventLogEntryType.Information;
                switch (Icon)
                {
                    case MsgBoxIcon.Stop:
                        type = EventLogEntryType.Error;
                        break;
                    case MsgBoxIcon.Exclamation:
                        type = EventLogEntryType.Warning;
                        break;
                }

                log.WriteEntry(msg + " " + result, type);
            }
        }

        /// <summary>
        /// Shows a message box without parent.
        /// </summary>
        /// <returns>Result of the message box evaluation.</returns>
        /// <remarks>Text, caption and other settings are used to display the message box.</remarks>
        public System.Windows.Forms.DialogResult ShowDialog()
        {
            // With a null owner the box has no parent, and a null provider formats with the
            // current culture.
            return show(null, null, EmptyArray);
        }

        /// <summary>
        /// Shows a message box using a certain control as a parent.
        /// </summary>
        /// <param name="owner">Owner control.</param>
        /// <returns>Result of the message box evaluation.</returns>
        /// <remarks>Text, caption and other settings are used to display the message box.</remarks>
        public System.Windows.Forms.DialogResult ShowDialog(IWin32Window owner)
        {
            return show(owner, null, EmptyArray);
        }

        /// <summary>
        /// Shows a message box with the message format parameters.
        /// </summary>
        /// <param name="args">Message format parameters.</param>
        /// <returns>Result of the message box evaluation.</returns>
        /// <remarks>Text, caption and other settings are used to display the message box.</remarks>
        public System.Windows.Forms.DialogResult ShowDialog(params object[] args)
        {
            return show(null, null, args);
        }
        public System.Windows.Forms.DialogResult ShowDialog(IWin32Window owner, params object[] args)
        {
            return show(owner, null, args);
        }
        /// <summary>
        /// The provider controls how numbers and dates in args are written into the text and
        /// caption.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowDialog(IFormatProvider provider, params object[] args)
        {
            return show(null, provider, args);
        }
        public System.Windows.Forms.DialogResult ShowDialog(IWin32Window owner, IFormatProvider provider, params object[] args)
        {
            return show(owner, provider, args);
        }

        #endregion

        #region Events

        [Category("Action"), 
        Description("Event called when an OK button on a message box is pressed.")]
        public event EventHandler OkClick
        {
            add
            {
                Events.AddHandler(keyOk, value);
            }
            remove
            {
                Events.RemoveHandler(keyOk, value);
            }
        }


        [Category("Action"), 
        Description("Event called when an ABORT button on a message box is pressed.")]
        public event EventHandler AbortClick
        {
            add
            {
                Events.AddHandler(keyAbort, value);
            }
            remove
            {
                Events.RemoveHandler(keyAbort, value);
            }
        }


        [Category("Action"), 
        Description("Event called when an CANCEL button on a message box is pressed.")]
        public event EventHandler CancelClick
        {
            add
            {
                Events.AddHandler(keyCancel, value);
            }
            remove
            {
                Events.RemoveHandler(keyCancel, value);
            }
        }


        [Category("Action"), 
        Description("Event called when an IGNoRE button on a message box is pressed.")]
        public event EventHandler IgnoreClick
        {
            add
            {
                Events.AddHandler(keyIgnore, value);
            }
            remove
            {
                Events.RemoveHandler(keyIgnore, value);
            }
        }


        [Category("Action"), 
        Description("Event called when an NO button on a message box is pressed.")]
        public event EventHandler NoClick
        {
            add
            {
                Events.AddHandler(keyNo, value);
            }
            remove
            {
                Events.RemoveHandler(keyNo, value);
            }
        }


        [Category("Action"), 
        Description("Event called when an RETRY button on a message box is pressed.")]
        public event EventHandler RetryClick
        {
            add
            {
                Events.AddHandler(keyRetry, value);
            }
            remove
            {
                Events.RemoveHandler(keyRetry, value);
            }
        }


        [Category("Action"), 
        Description("Event called when an YES button on a message box is pressed.")]
        public event EventHandler YesClick
        {
            add
            {
                Events.AddHandler(keyYes, value);
            }
            remove
            {
                Events.RemoveHandler(keyYes, value);
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Shows the box, logs the answer when a log source is set, then raises the event for the
        /// pressed button and returns the result. The order matters: a handler that throws runs
        /// after the log entry is already written, and the result is then not returned.
        /// </summary>
        DialogResult show(IWin32Window owner, IFormatProvider provider, params object[] args)
        {
            // Locals
            string text = Text;
            string caption = Caption;

            // Prepare message arguments
            if (args.Length != 0)
            {
                // Text and caption are formatted separately. A bad pattern in one replaces only
                // that one with the resource message. A text of "{1}" with a single argument is
                // such a case.
                try
                {
                    text = string.Format(provider, text, args);
                }
                catch (FormatException)
                {
                    text = Properties.Resources.StrInvalidFormat;
                }

                try
                {
                    caption = string.Format(provider, caption, args);
                }
                catch (FormatException)
                {
                    caption = Properties.Resources.StrInvalidFormat;
                }
            }

            // The cast keeps the numeric value, so each MsgBoxIcon member has to carry the value
            // of the MessageBoxIcon it stands for.
            DialogResult res = MessageBox.Show(owner, text, caption, 
                Buttons, (MessageBoxIcon) Icon, DefaultButton, options);

            // Only the formatted text is logged, not the caption. In design mode, such as a
            // preview from the designer verb, nothing is written to the log.
            if (LogSourceName != null && !string.IsNullOrEmpty(LogSourceName) &&
                !DesignMode) writeEventLog(text, res);

            // DialogResult.None and any other value without a case leave key null, so no event is
            // raised.
            object key = null;
            switch (res)
            {
                case DialogResult.OK:
                    key = keyOk;
                    break;
                case DialogResult.Abort:
                    key = keyAbort;
                    break;
                case DialogResult.Cancel:
                    key = keyCancel;
                    break;
                case DialogResult.Ignore:
                    key = keyIgnore;
                    break;      
                case DialogResult.No:
                    key = keyNo;
                    break;
                case DialogResult.Retry:
                    key = keyRetry;
                    break;
                case DialogResult.Yes:
                    key = keyYes;
                    break;
            }
            
            if (key != null) 
            {
                // Fire event
                EventHandler handler = (EventHandler) Events[key];
                // Events returns null for a key that never had a handler added, so the check skips
                // raising.
                if (handler != null) handler(this, EventArgs.Empty);
            }

            return res;
        }

        #endregion

        #region Nested classes

        internal class MyDesigner : IDesigner
        {
            private IComponent component;

            /// <summary>
            /// Gets the component with which this designer is associated.
            /// </summary>
            public IComponent Component
            {
                get { return component; }
            }

            /// <summary>
            /// Initializes the designer with the specified component.
            /// </summary>
            public void Initialize(IComponent newComponent)
            {
                component = newComponent;
            }

            /// <summary>
            /// Gets a collection of verbs supported by the designer.
            /// </summary>
            public DesignerVerbCollection Verbs
            {
                get 
                {
                    // A new collection is built on every read.
                    return new DesignerVerbCollection(new DesignerVerb[] {
                        // DesignerVerb
                        // -------------
                        // The '&' character marks the following char as an access key in the VS.Net UI.
                        new DesignerVerb("&Show message box", new EventHandler(showMessageBox))
                    }); 
                }
            }

            private void showMessageBox(object sender, EventArgs args) 
            {
                // The as-cast yields null before Initialize or for another component type, and
                // then nothing is shown.
                MsgBox msgBox = Component as MsgBox;
                if (msgBox != null) msgBox.ShowDialog();
            }

            /// <summary>
            /// Performs the default action associated to the component.
            /// </summary>
            public void DoDefaultAction()
            {
            }

            /// <summary>
            /// Cleans up any resources allocated during the design session for 
            /// this particular Designer object.
            /// </summary>
            public void Dispose()
            {
            }
        }
        #endregion
    }
}

namespace PrivoTra.Forms.Design
{
    /// <summary>
    /// Paints the image-list entry for an index value in the Properties window, reusing the editor
    /// registered for Image.
    /// </summary>
    internal class ImageIndexEditor : UITypeEditor
    {
        // The editor we use to edit the actual image
        private UITypeEditor imageEditor;

        // The constructor
        public ImageIndexEditor()
        {
            // This is null when no editor is registered for Image. Painting is then reported as
            // unsupported and skipped.
            imageEditor = (UITypeEditor) (TypeDescriptor.GetEditor(typeof(System.Drawing.Image), typeof(UITypeEditor)));
        }

        // Gets an image from a component
        private static System.Drawing.Image GetImage(ITypeDescriptorContext context, int index)
        {
            System.Drawing.Image img = null;

            // Given a component and an image index, find an image
            if (index >= 0)
            {
                IImageListAccessor imgList = context.Instance as IImageListAccessor;
                if (imgList != null)
                {
                    ImageList list = imgList.GetImageList();
                    if (list != null && index < list.Images.Count) img = list.Images[index];
                }
            }
            return img;
        }

        // Tells the dialog that our item type editor supports painting
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            if (imageEditor == null) return false;
            return imageEditor.GetPaintValueSupported(context);
        }

        // Tells the Properties window to paint our result type
        public override void PaintValue(PaintValueEventArgs e)
        {
            if (e == null) { throw new ArgumentNullException("e"); }

            // Values that are not int are left unpainted. The image editor gets new arguments that
            // carry the image in place of the index.
            if (imageEditor != null && e.Value is int)
            {
                System.Drawing.Image img = GetImage(e.Context, (int) (e.Value));
                if (img != null) imageEditor.PaintValue(new PaintValueEventArgs(e.Context, img, 
                    e.Graphics, e.Bounds));
            }
        }
    }
}
