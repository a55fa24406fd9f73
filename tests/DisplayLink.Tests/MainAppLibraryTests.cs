/*
 * Drives the main application through scripted steps and checks the text lines it reports. RunOn
 * writes a configuration with one 64x32 output of the given module into a temporary data folder,
 * then runs the steps after a terms acceptance and before a close. Each test gets a GUID-named
 * folder in the user's library holding a template and an 8x4 PNG, and Dispose deletes it.
 * LibraryStep acts on dialogs by posting work to them. For other steps it reaches the library
 * form, its tree and its tool strips by private field name, and reports through See.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Welvanix.DisplayLink.Interfaces.DataRouter;
using Welvanix.DisplayLink.MainApplicationBase;
using Xunit;

namespace DisplayLink.Tests
{
    /// <summary>
    /// The main application's library, item preview and the editors it opens, worked through MainForm
    /// as the start program runs it (MainApplicationTests' driver), with one output set up in the
    /// configuration file: the Generic Output, or the Overlay Output.
    /// The library is the user's own folder: each test works in a folder of its own there.
    /// </summary>
    public class MainAppLibraryTests : IDisposable
    {
        readonly string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DisplayLink Library", "T" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The folder's own name is the row name that the steps use for it.
        /// </summary>
        string Name => Path.GetFileName(folder);

        public MainAppLibraryTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.tpl"), "<template width=\"64\" height=\"32\"><text>A</text></template>");
            new Bitmap(8, 4).Save(Path.Combine(folder, "b.png"));
        }

        public void Dispose() => Directory.Delete(folder, true);

        static string[] Run(params string[] steps) => RunOn("Generic Output", steps);

        static string[] RunOn(string module, params string[] steps)
        {
            string data = Path.Combine(Path.GetTempPath(), "MainAppLibraryTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(data, "Welvanix", "Shared"));
            File.WriteAllText(Path.Combine(data, "Welvanix", "Shared", "DisplayLink.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><profile><section name=\"GraphicalOutputs\">" +
                "<entry name=\"GraphicalOutputCount\">1</entry><entry name=\"Output_0.Module\">" + module + "</entry>" +
                "<entry name=\"Output_0.Nickname\">Board</entry><entry name=\"Output_0.Width\">64</entry><entry name=\"Output_0.Height\">32</entry>" +
                "<entry name=\"Output_0.Color\">Full Color</entry><entry name=\"Output_0.OverlayEnabled\">True</entry></section></profile>");
            return MainApplicationTests.Run(data, "", new[] { "terms:accept" }.Concat(steps).Concat(new[] { "close" }).ToArray());
        }

        [Fact]
        public void LibraryShowsFoldersAndItemsAndAddsRenamesDeletesAndSendsThem()
        {
            string old = Path.Combine(Path.GetTempPath(), "old.tpl");
            File.WriteAllText(old, "Text 1\n");
            // Traced: the folder lists nothing until its glyph is clicked, then shows a.tpl and
            // b.png. New Folder adds Sub, and the rejected old-format add leaves the list
            // unchanged. Return puts a.tpl in the background, and the menu then sends it to the
            // overlay. Sending b.png to the background gives the second display line. Renaming and
            // deleting Sub give the last two tree lines.
            string[] seen = RunOn("Overlay Output", "tree:" + Name, "glyph:" + Name, "tree:" + Name, "select:" + Name, "tool:New Folder", "name:Sub",
                "tool:Add", "open:" + old, "msg:OK", "wait", "tree:" + Name, "select:a.tpl", "key:Return", "display",
                "menu:Send to Board - Overlay", "select:b.png", "menu:Send to Board - Background", "display", "rename:c.png", "wait", "tree:" + Name, "select:Sub", "tool:Delete", "msg:Yes", "wait", "tree:" + Name);
            // The old-format file lives outside the library and is removed by hand.
            File.Delete(old);

            Assert.Equal(new[] { "tree:", "tree:a.tpl|b.png", "tree:a.tpl|b.png|Sub", "tree:a.tpl|c.png|Sub", "tree:a.tpl|c.png" }, seen.Where(s => s.StartsWith("tree:")));
            Assert.Contains("msg:Invalid template file.\n\nDisplayLink 3 templates are not supported.", seen);
            Assert.Equal(new[] { "display:Template: a.tpl|Board - Background - W: 64, H: 32|Blank|Board - Overlay - W: 64, H: 32",
                "display:Graphic: b.png|Board - Background - W: 64, H: 32|Template: a.tpl|Board - Overlay - W: 64, H: 32" }, seen.Where(s => s.StartsWith("display:")));
            Assert.DoesNotContain(seen, s => s.StartsWith("error:"));
        }

        [Fact]
        public void NewTemplateAndEditOpenTheEditorAndNewSequenceTheSequenceEditor()
        {
            // New Template and Edit each open an editor titled after the item. New Sequence must
            // show the sequence editor as a document in the last contents line reported.
            string[] seen = Run("glyph:" + Name, "tool:New Template", "editor", "select:a.tpl", "tool:Edit", "editor", "tool:New Sequence", "look");
            Assert.Equal(new[] { "editor:Template Editor - New Template", "editor:Template Editor - a.tpl" }, seen.Where(s => s.StartsWith("editor:")));
            Assert.Contains("Sequence Editor=Document", seen.Last(s => s.StartsWith("contents:")));
        }

        [Fact]
        public void ItemPreviewShowsTheItemAndSavesTheImageOptionsToTheLibraryCache()
        {
            // An empty .avi file is enough to bring up the video preview.
            File.WriteAllBytes(Path.Combine(folder, "v.avi"), new byte[0]);
            string[] seen = Run("glyph:" + Name, "select:a.tpl", "preview", "select:v.avi", "preview", "select:b.png", "preview", "image:BottomRight|Crop|Red");
            Assert.Equal(new[] { "preview:Control_TemplatePreview", "preview:Control_VideoPreview", "preview:Control_ImagePreview" }, seen.Where(s => s.StartsWith("preview:")));
            // The image options are saved to lib.cache in the same folder, keyed by the image's
            // full path.
            FileMetadata item = FolderMetadata.LoadFromFile(Path.Combine(folder, "lib.cache")).fileMetadata[Path.Combine(folder, "b.png")];
            Assert.Equal(new object[] { ImageAlignment.BottomRight, ImageDisplayMode.Crop, Color.Red.ToArgb() }, new object[] { item.ImageAlignment, item.ImageDisplayMode, item.FillColor.ToArgb() });
        }
    }

    public partial class Driver
    {
        /// <summary>Steps on the library (rows named by their file name), the preview and the editor.</summary>
        void LibraryStep(string kind, string arg)
        {
            Form form;
            // "name" and "open" wait for their dialog and post the action to it, so the step
            // returns at once instead of waiting for the dialog's handling.
            if (kind == "name")
            {
                form = Wait(f => f is TextEntryDialog);
                form.BeginInvoke(new Action(() => { ((TextEntryDialog)form).TextBox = arg; Click(form, "OK"); }));
                return;
            }
            if (kind == "open")
            {
                form = Wait(f => f.Text == "Add existing item");
                form.BeginInvoke(new Action(() =>
                {
                    // The editable combo box holds the file name, and "&" is stripped so that a
                    // mnemonic in the button text still matches "Open".
                    All(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = arg;
                    All(form).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
                }));
                return;
            }
            Form main = Main();
            var library = (Form)Field(main, "libraryForm");
            var tree = (TreeListView)Field(library, "treeListView1");
            // A row is found by file or folder name. When names repeat across folders, the first
            // one listed wins.
            Func<OLVListItem> row = () => tree.Items.Cast<OLVListItem>().First(i => ((FileSystemInfo)i.RowObject).Name == arg);
            // Searches the top-level items and one level of drop-down items, matching on exact
            // text.
            Func<ToolStrip, ToolStripItem> item = strip => strip.Items.OfType<ToolStripItem>().Concat(strip.Items.OfType<ToolStripDropDownItem>().SelectMany(d => d.DropDownItems.OfType<ToolStripItem>())).First(i => i.Text == arg);
            switch (kind)
            {
                case "tree":
                    // Lists only rows whose parent folder is named arg, sorted case-insensitively,
                    // so the output does not depend on which other folders are expanded or on
                    // display order.
                    main.Invoke(new Action(() => See("tree:" + string.Join("|", tree.Items.Cast<OLVListItem>().Select(i => (FileSystemInfo)i.RowObject)
                        .Where(m => Path.GetFileName(Path.GetDirectoryName(m.FullName)) == arg).Select(m => m.Name).OrderBy(n => n, StringComparer.OrdinalIgnoreCase)))));
                    break;
                case "glyph":
                    main.Invoke(new Action(() =>
                    {
                        // Calls the protected OnMouseDown with a left press 2 pixels inside the
                        // label's left edge, at its mid-height.
                        Rectangle label = row().GetBounds(ItemBoundsPortion.Label);
                        Invoke(tree, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, label.Left + 2, label.Top + label.Height / 2, 0));
                    }));
                    break;
                case "select":
                    main.Invoke(new Action(() => tree.SelectedObject = row().RowObject));
                    break;
                case "key":
                    main.Invoke(new Action(() => Invoke(tree, "OnKeyDown", new KeyEventArgs((Keys)Enum.Parse(typeof(Keys), arg)))));
                    break;
                case "tool":
                    // Tool and menu clicks are posted with BeginInvoke because a click may open a
                    // modal dialog. Invoke would block until that dialog closed, and the later
                    // steps that answer it would never run.
                    main.BeginInvoke(new Action(() => item((ToolStrip)Field(library, "libraryToolStrip")).PerformClick()));
                    break;
                case "menu":
                    main.BeginInvoke(new Action(() => item((ToolStrip)Field(library, "libraryContextMenuStrip")).PerformClick()));
                    break;
                case "rename":
                    main.Invoke(new Action(() =>
                    {
                        // Starts editing column 0 of the selected row, writes into the newest
                        // TextBox in the tree, then commits the edit.
                        tree.StartCellEdit((OLVListItem)tree.SelectedItems[0], 0);
                        tree.Controls.OfType<TextBox>().Last().Text = arg;
                        tree.PossibleFinishCellEditing();
                    }));
                    break;
                case "wait":
                    // A fixed pause before the next step reads the library again.
                    Thread.Sleep(1500);
                    break;
                case "display":
                    Thread.Sleep(500);
                    // Reports every label on the active-displays form, in control order, joined
                    // with bars.
                    main.Invoke(new Action(() => See("display:" + string.Join("|", All((Form)Field(main, "allActiveDisplays")).OfType<Label>().Select(l => l.Text)))));
                    break;
                case "preview":
                    Thread.Sleep(500);
                    // Single requires exactly one visible control on the preview form.
                    main.Invoke(new Action(() => See("preview:" + ((Form)Field(main, "itemPreviewForm")).Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.GetType().Name).Single())));
                    break;
                case "editor":
                    form = Wait(f => f.GetType().Name == "Form_Editor");
                    See("editor:" + form.Text);
                    break;
                case "image":
                    Thread.Sleep(500);
                    main.Invoke(new Action(() =>
                    {
                        // arg is "alignment|mode|colour name". The colour is looked up by its
                        // known name before Save is clicked.
                        string[] options = arg.Split('|');
                        var preview = All((Form)Field(main, "itemPreviewForm")).OfType<Control_ImagePreview>().Single();
                        preview.ImageAlignment = (ImageAlignment)Enum.Parse(typeof(ImageAlignment), options[0]);
                        preview.DisplayMode = (ImageDisplayMode)Enum.Parse(typeof(ImageDisplayMode), options[1]);
                        preview.FillColor = Color.FromName(options[2]);
                        All(preview).OfType<Button>().First(b => b.Text == "Save").PerformClick();
                    }));
                    break;
            }
        }

        /// <summary>
        /// Calls a protected Control handler by name through reflection, with the given event
        /// arguments.
        /// </summary>
        static void Invoke(Control control, string method, EventArgs e) =>
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
    }
}
