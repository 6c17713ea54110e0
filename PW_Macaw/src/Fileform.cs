/*
 * Browses folders for image files and hands a chosen one to the main window. Load restores the
 * layout and view mode from the settings key and shows the drive items. A node click lists that
 * folder's subfolders and images, then points the watcher at it. tree_event lets the watcher
 * replay the last click to relist the folder. While a thumbnail load runs, loading_pix makes the
 * click, watcher and hover handlers do nothing. Activating an item passes its path through
 * Talkback.remotefile.
 */
namespace PW_Macaw
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.Win32;

    public partial class Fileform
    {
        /// <summary>The image files the explorer lists, as Form1's FSW_Changed watches them.</summary>
        private static readonly string[] image_ext = { ".jpg", ".tif", ".bmp", ".wmf", ".gif", ".png", ".tiff" };

        /// <summary>
        /// Restores what Fileform_FormClosing saves and shows the drive letters that exist.
        /// </summary>
        private void Fileform_Load(object sender, EventArgs e)
        {
            RegistryKey rk_app = Form1.OpenSettings();
            string left = (string)rk_app.GetValue("FF_Left");
            // FF_Left stands for the whole saved layout; the size and splitter values are read
            // along with it.
            if (left != null)
            {
                this.Left = Convert.ToInt32(left);
                this.Top = Convert.ToInt32((string)rk_app.GetValue("FF_Top"));
                this.Width = Convert.ToInt32((string)rk_app.GetValue("FF_Width"));
                this.Height = Convert.ToInt32((string)rk_app.GetValue("FF_Height"));
                this.splitContainer1.SplitterDistance = Convert.ToInt32((string)rk_app.GetValue("FF_Split"));
            }
            // GetValue returns an object, so Equals is used. A missing value compares unequal, and
            // the designer's view stays.
            if ("tnail".Equals(rk_app.GetValue("ViewButton")))
            {
                this.tnailItem.Checked = true;
                this.fnameItem.Checked = false;
                this.listView1.View = View.LargeIcon;
            }
            string logged = (string)rk_app.GetValue("DrivesToLog") ?? "";
            // The drive roots are joined and upper-cased, as in "C:\|D:\". An item named D is then
            // shown when "D:" occurs in this string.
            string drives = String.Join("|", Environment.GetLogicalDrives()).ToUpper();
            foreach (ToolStripMenuItem item in this.drivelogBtn.DropDownItems)
            {
                item.Text = item.Name + ":\\";
                item.Visible = drives.Contains(item.Name + ":");
                // This is a substring test: the saved value only needs to contain the item's
                // letter.
                item.Checked = logged.Contains(item.Name);
            }
            rk_app.Close();
            // Mono reports no creation-time change for a new file; it reports a new name.
            this.FSW.NotifyFilter |= NotifyFilters.FileName;
            this.FSW.Created += new FileSystemEventHandler(this.FSW_Changed);
        }

        /// <summary>
        /// One node per drive: a drive letter when its item under Drives to Log is checked, a
        /// drive without a letter (a Unix root) always.
        /// </summary>
        private void PopulateTreeView()
        {
            foreach (string drive in Environment.GetLogicalDrives())
            {
                if (drive.Length > 1 && drive[1] == ':')
                {
                    ToolStripItem[] found = this.drivelogBtn.DropDownItems.Find(drive.Substring(0, 1).ToUpper(), false);
                    if (found.Length == 0 || !((ToolStripMenuItem)found[0]).Checked) continue;
                }
                TreeNode node = new TreeNode(drive);
                // The Tag holds the full path that the click handler opens.
                node.Tag = drive;
                this.treeView1.Nodes.Add(node);
            }
        }

        /// <summary>
        /// Lists the clicked folder's subfolders under its node and its images in the list, by
        /// name or as thumbnails; Escape (getout) stops a long thumbnail load.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // This stops re-entry through DoEvents below, which could deliver another click
            // mid-load.
            if (this.loading_pix) return;
            this.tree_event = e;
            this.target = (string)e.Node.Tag;
            try
            {
                DirectoryInfo dir = new DirectoryInfo(this.target);
                // Subfolders are added on the first click only; later clicks keep the nodes
                // already made.
                if (e.Node.Nodes.Count == 0)
                {
                    foreach (DirectoryInfo sub in dir.GetDirectories())
                    {
                        TreeNode node = new TreeNode(sub.Name);
                        node.Tag = sub.FullName;
                        e.Node.Nodes.Add(node);
                    }
                }
                e.Node.Expand();
                System.Collections.Generic.List<FileInfo> images = new System.Collections.Generic.List<FileInfo>();
                foreach (FileInfo file in dir.GetFiles())
                    if (Array.IndexOf(image_ext, file.Extension.ToLower()) >= 0) images.Add(file);
                // Names sort ordinally ignoring case, so "b.png" comes before "C.jpg".
                images.Sort(delegate (FileInfo a, FileInfo b) { return String.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase); });
                this.the_files = images.ToArray();
            }
            catch (Exception)
            {
                // An unreadable folder lists no files instead of failing.
                this.the_files = new FileInfo[0];
            }
            this.listView1.Items.Clear();
            this.imageList1.Images.Clear();
            this.getout = false;
            this.loading_pix = true;
            this.Cursor = Cursors.WaitCursor;
            foreach (FileInfo file in this.the_files)
            {
                ListViewItem item = new ListViewItem(file.Name);
                if (this.tnailItem.Checked)
                {
                    // DoEvents keeps the window responsive and lets Escape set getout between
                    // thumbnails.
                    Application.DoEvents();
                    // Breaking skips the remaining files entirely, so they are not listed even by
                    // name.
                    if (this.getout) break;
                    Image thumb = Thumbnail(file.FullName, this.imageList1.ImageSize);
                    if (thumb != null)
                    {
                        this.imageList1.Images.Add(thumb);
                        // An unreadable image gets no ImageIndex and is listed without a picture.
                        item.ImageIndex = this.imageList1.Images.Count - 1;
                    }
                }
                this.listView1.Items.Add(item);
            }
            this.Cursor = Cursors.Default;
            this.loading_pix = false;
            // This counts the items actually listed, which is fewer after an Escape.
            this.listView1.Columns[0].Text = "Images: " + this.listView1.Items.Count.ToString();
            try
            {
                // If the watcher rejects the path, it stays on the previous folder.
                this.FSW.Path = this.target;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>The image scaled into size, or null when it cannot be read.</summary>
        private static Image Thumbnail(string file, Size size)
        {
            try
            {
                // Disposing the source releases the file; the returned thumb belongs to the
                // caller.
                using (Image img = Image.FromFile(file))
                {
                    Bitmap thumb = new Bitmap(size.Width, size.Height);
                    // One factor for both sides keeps the aspect ratio, and the picture is
                    // centred. A 200x100 image in 64x64 gets f = 0.32 and is drawn 64x32 from y =
                    // 16.
                    float f = Math.Min((float)size.Width / img.Width, (float)size.Height / img.Height);
                    using (Graphics g = Graphics.FromImage(thumb))
                        g.DrawImage(img, (size.Width - img.Width * f) / 2, (size.Height - img.Height * f) / 2, img.Width * f, img.Height * f);
                    return thumb;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Opens the file in the main window, which reads Talkback.remotefile on its next paint.</summary>
        private void listView1_ItemActivate(object sender, EventArgs e)
        {
            if (this.listView1.SelectedItems.Count == 0) return;
            Talkback.remotefile = Path.Combine(this.target, this.listView1.SelectedItems[0].Text);
            this.Owner.Invalidate();
        }

        /// <summary>Shows the file's thumbnail near the cursor.</summary>
        private void listView1_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            if (this.loading_pix) return;
            Image thumb = Thumbnail(Path.Combine(this.target, e.Item.Text), this.pictureBox1.Size);
            if (thumb == null) return;
            // Each hover makes a new bitmap, so the old preview is disposed before it is replaced.
            if (this.pictureBox1.Image != null) this.pictureBox1.Image.Dispose();
            this.pictureBox1.Image = thumb;
            // The preview sits 16 pixels right of and below curs, pulled left to stay within the
            // list's width.
            this.pictureBox1.Location = new Point(Math.Min(this.curs.X + 16, Math.Max(0, this.listView1.Width - this.pictureBox1.Width)), this.curs.Y + 16);
            this.pictureBox1.Visible = true;
            this.pictureBox1.BringToFront();
        }

        /// <summary>A change in the listed folder lists it again.</summary>
        private void FSW_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            // Nothing happens before the first click or while thumbnails load.
            if (this.tree_event != null && !this.loading_pix)
                this.treeView1_NodeMouseClick(sender, this.tree_event);
        }
    }
}
