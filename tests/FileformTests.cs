/*
 * Drives the file explorer window that the main window opens into form.fform. Clicking a folder
 * node lists its image files, activating an item opens it in the main window, and deleting removes
 * the file. The view and width saved on close come back in the next window. Work that finishes on
 * later events, such as an open or noticing a new file, is awaited by pumping the message loop.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PW_Macaw;
using Xunit;

namespace Macaw.Tests
{
    /// <summary>The file explorer, opened from the main window and worked through its own handlers.</summary>
    public class FileformTests
    {
        static void Pump(Func<bool> done)
        {
            // Gives up after five seconds, so a missed event ends in a failed assertion rather
            // than a hang.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        static Fileform Explorer(Form1 form)
        {
            Helpers.Call(form, "fileExplorer_show_Click", form, EventArgs.Empty);
            return form.fform;
        }

        static void ClickFolder(Fileform explorer, string dir)
        {
            // Builds the node by hand, with the folder as both text and Tag, then fires the
            // handler as a left click on it would.
            TreeNode node = new TreeNode(dir);
            node.Tag = dir;
            Helpers.Get<TreeView>(explorer, "treeView1").Nodes.Add(node);
            Helpers.Call(explorer, "treeView1_NodeMouseClick", explorer, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
        }

        [Fact]
        public void FolderListsItsImagesAndActivatingOneOpensIt()
        {
            string dir = Helpers.TempDir();
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            string a = Helpers.SaveBitmap(dir, "a.png", new Bitmap(8, 6));
            Helpers.SaveBitmap(dir, "b.png", new Bitmap(8, 6));
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "no image");
            Form1 form = Helpers.MainForm();
            Fileform explorer = Explorer(form);
            // The first root node's text contains a slash.
            Assert.Contains("/", Helpers.Get<TreeView>(explorer, "treeView1").Nodes[0].Text);

            ClickFolder(explorer, dir);
            ListView list = Helpers.Get<ListView>(explorer, "listView1");
            // Only the two PNGs are listed, not notes.txt, and the first column header shows the
            // count.
            Assert.Equal(2, list.Items.Count);
            Assert.Equal("Images: 2", list.Columns[0].Text);
            // The added node sits at index 1 after the root, and the click filled it with the
            // subfolder.
            Assert.Equal("sub", Helpers.Get<TreeView>(explorer, "treeView1").Nodes[1].Nodes[0].Text);

            list.Items[0].Selected = true;
            Helpers.Call(explorer, "listView1_ItemActivate", list, EventArgs.Empty);
            // The open completes on later events, so the wait also covers remotefile being
            // emptied.
            Pump(() => Talkback.currentfile == a && Talkback.remotefile == "");
            Assert.Equal(a, Talkback.currentfile);
            Assert.Equal(8, Talkback.mainmap.Width);

            list.Items[1].Selected = true;
            list.Items[0].Selected = false;
            // Removes the selected b.png from disk and lowers the header count to 1.
            Helpers.Call(explorer, "deleteFileItem_Click", list, EventArgs.Empty);
            Assert.False(File.Exists(Path.Combine(dir, "b.png")));
            Assert.Equal("Images: 1", list.Columns[0].Text);
            explorer.Close();
            form.Close();
        }

        [Fact]
        public void ClosingSavesWhatTheNextWindowRestores()
        {
            Form1 form = Helpers.MainForm();
            Fileform explorer = Explorer(form);
            // One handler serves both view items; the sender, tnailItem, picks thumbnails.
            Helpers.Call(explorer, "fnameItem_Click", Helpers.Get<ToolStripMenuItem>(explorer, "tnailItem"), EventArgs.Empty);
            explorer.Width = 300;
            explorer.Close();

            explorer = Explorer(form);
            Assert.True(Helpers.Get<ToolStripMenuItem>(explorer, "tnailItem").Checked);
            Assert.Equal(View.LargeIcon, Helpers.Get<ListView>(explorer, "listView1").View);
            Assert.Equal(300, explorer.Width);
            // Switching back to file names before closing saves that view for later windows.
            Helpers.Call(explorer, "fnameItem_Click", Helpers.Get<ToolStripMenuItem>(explorer, "fnameItem"), EventArgs.Empty);
            explorer.Close();
            form.Close();
        }

        [Fact]
        public void NewImageInTheListedFolderAppears()
        {
            string dir = Helpers.TempDir();
            Helpers.SaveBitmap(dir, "a.png", new Bitmap(8, 6));
            Form1 form = Helpers.MainForm();
            Fileform explorer = Explorer(form);
            ClickFolder(explorer, dir);
            ListView list = Helpers.Get<ListView>(explorer, "listView1");

            Helpers.SaveBitmap(dir, "c.png", new Bitmap(8, 6));
            // The list refreshes on its own when c.png appears, so the loop waits for the second
            // item.
            Pump(() => list.Items.Count == 2);
            Assert.Equal(2, list.Items.Count);
            explorer.Close();
            form.Close();
        }
    }
}
