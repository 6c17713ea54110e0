namespace PW_Macaw
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Security.Principal;
    using System.Windows.Forms;
    using Microsoft.Win32;

    public partial class Fileform : Form
    {
        private ColumnHeader columnHeader1;
        private IContainer components = null;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem deleteFileItem;
        public bool getout;
        private ImageList imageList1;
        private ToolStripMenuItem fnameItem;
        private System.IO.FileSystemWatcher FSW;
        private ToolStripDropDownButton drivelogBtn;
        private ToolStripMenuItem A;
        private ToolStripMenuItem B;
        private ToolStripMenuItem C;
        private ToolStripMenuItem D;
        private ToolStripMenuItem E;
        private ToolStripMenuItem F;
        private ToolStripMenuItem G;
        private ToolStripMenuItem H;
        private ToolStripMenuItem I;
        private ToolStripMenuItem J;
        private ToolStripMenuItem K;
        private ToolStripMenuItem L;
        private ToolStripMenuItem M;
        private ToolStripMenuItem N;
        private ToolStripMenuItem O;
        private ToolStripMenuItem P;
        private ToolStripMenuItem Q;
        private ToolStripMenuItem R;
        private ToolStripMenuItem S;
        private ToolStripMenuItem T;
        private ToolStripMenuItem U;
        private ToolStripMenuItem V;
        private ToolStripMenuItem W;
        private ToolStripMenuItem X;
        private ToolStripMenuItem Y;
        private ToolStripMenuItem Z;
        private ToolStripStatusLabel stat_lbl;
        private SplitContainer splitContainer1;
        private ToolStripMenuItem tnailItem;
        private ToolStripDropDownButton viewButton;
        private PictureBox pictureBox1;

        public System.Drawing.Point curs;
        public bool loading_pix;
        public System.IO.FileInfo[] the_files;
        public string mediaspot;
        public string target;
        private TreeView treeView1;
        public System.Windows.Forms.TreeNodeMouseClickEventArgs tree_event;
        private ListView listView1;
        private StatusStrip statusStrip1;
        private string OpenDir;


        public Fileform()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            base.Load += this.Fileform_Load;
            base.FormClosing += this.Fileform_FormClosing;
            base.Shown += this.Fileform_Shown;

            base.KeyDown += this.Fileform_KeyDown;
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Fileform));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.viewButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.fnameItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tnailItem = new System.Windows.Forms.ToolStripMenuItem();
            this.drivelogBtn = new System.Windows.Forms.ToolStripDropDownButton();
            this.A = new System.Windows.Forms.ToolStripMenuItem();
            this.B = new System.Windows.Forms.ToolStripMenuItem();
            this.C = new System.Windows.Forms.ToolStripMenuItem();
            this.D = new System.Windows.Forms.ToolStripMenuItem();
            this.E = new System.Windows.Forms.ToolStripMenuItem();
            this.F = new System.Windows.Forms.ToolStripMenuItem();
            this.G = new System.Windows.Forms.ToolStripMenuItem();
            this.H = new System.Windows.Forms.ToolStripMenuItem();
            this.I = new System.Windows.Forms.ToolStripMenuItem();
            this.J = new System.Windows.Forms.ToolStripMenuItem();
            this.K = new System.Windows.Forms.ToolStripMenuItem();
            this.L = new System.Windows.Forms.ToolStripMenuItem();
            this.M = new System.Windows.Forms.ToolStripMenuItem();
            this.N = new System.Windows.Forms.ToolStripMenuItem();
            this.O = new System.Windows.Forms.ToolStripMenuItem();
            this.P = new System.Windows.Forms.ToolStripMenuItem();
            this.Q = new System.Windows.Forms.ToolStripMenuItem();
            this.R = new System.Windows.Forms.ToolStripMenuItem();
            this.S = new System.Windows.Forms.ToolStripMenuItem();
            this.T = new System.Windows.Forms.ToolStripMenuItem();
            this.U = new System.Windows.Forms.ToolStripMenuItem();
            this.V = new System.Windows.Forms.ToolStripMenuItem();
            this.W = new System.Windows.Forms.ToolStripMenuItem();
            this.X = new System.Windows.Forms.ToolStripMenuItem();
            this.Y = new System.Windows.Forms.ToolStripMenuItem();
            this.Z = new System.Windows.Forms.ToolStripMenuItem();
            this.stat_lbl = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            this.deleteFileItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FSW = new System.IO.FileSystemWatcher();
            this.statusStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FSW)).BeginInit();
            base.SuspendLayout();
            this.imageList1.ColorDepth = ColorDepth.Depth24Bit;
            this.imageList1.ImageSize = new Size(80, 60);
            this.imageList1.TransparentColor = Color.Transparent;
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            this.statusStrip1.GripStyle = ToolStripGripStyle.Visible;
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.viewButton, this.drivelogBtn, this.stat_lbl });
            this.statusStrip1.Location = new Point(0, 0);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(0xf2, 0x16);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            this.viewButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.viewButton.DropDownItems.AddRange(new ToolStripItem[] { this.fnameItem, this.tnailItem });
            this.viewButton.Image =(System.Drawing.Image) resources.GetObject("viewButton.Image");
            this.viewButton.ImageTransparentColor = Color.Magenta;
            this.viewButton.Name = "viewButton";
            this.viewButton.Size = new Size(0x2d, 20);
            this.viewButton.Text = "View";
            this.fnameItem.AutoSize = false;
            this.fnameItem.Checked = true;
            this.fnameItem.CheckOnClick = true;
            this.fnameItem.CheckState = CheckState.Checked;
            this.fnameItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.fnameItem.Name = "fnameItem";
            this.fnameItem.Size = new Size(100, 0x16);
            this.fnameItem.Text = "FileName";
            this.fnameItem.Click += new EventHandler(this.fnameItem_Click);
            this.tnailItem.AutoSize = false;
            this.tnailItem.CheckOnClick = true;
            this.tnailItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tnailItem.Name = "tnailItem";
            this.tnailItem.Size = new Size(100, 0x16);
            this.tnailItem.Text = "Thumbnail";
            this.tnailItem.Click += new EventHandler(this.fnameItem_Click);
            this.drivelogBtn.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.drivelogBtn.DropDownItems.AddRange(new ToolStripItem[] {
                this.A, this.B, this.C, this.D, this.E, this.F, this.G, this.H, this.I, this.J, this.K, this.L, this.M, this.N, this.O, this.P,
                this.Q, this.R, this.S, this.T, this.U, this.V, this.W, this.X, this.Y, this.Z
             });
            this.drivelogBtn.Image = (System.Drawing.Image)resources.GetObject("drivelogBtn.Image");
            this.drivelogBtn.ImageTransparentColor = Color.Magenta;
            this.drivelogBtn.Name = "drivelogBtn";
            this.drivelogBtn.Size = new Size(0x59, 20);
            this.drivelogBtn.Text = "Drives to Log";
            this.A.Name = "A";
            this.A.Size = new Size(0x5d, 0x16);
            this.A.Text = @"A:\";
            this.A.Visible = false;
            this.A.Click += new EventHandler(this.adrv_Click);
            this.B.Name = "B";
            this.B.Size = new Size(0x5d, 0x16);
            this.B.Text = @"B:\";
            this.B.Visible = false;
            this.B.Click += new EventHandler(this.adrv_Click);
            this.C.Name = "C";
            this.C.Size = new Size(0x5d, 0x16);
            this.C.Text = @"C:\";
            this.C.Visible = false;
            this.C.Click += new EventHandler(this.adrv_Click);
            this.D.Name = "D";
            this.D.Size = new Size(0x5d, 0x16);
            this.D.Text = @"D:\";
            this.D.Visible = false;
            this.D.Click += new EventHandler(this.adrv_Click);
            this.E.Name = "E";
            this.E.Size = new Size(0x5d, 0x16);
            this.E.Text = @"E:\";
            this.E.Visible = false;
            this.E.Click += new EventHandler(this.adrv_Click);
            this.F.Name = "F";
            this.F.Size = new Size(0x5d, 0x16);
            this.F.Text = @"F:\";
            this.F.Visible = false;
            this.F.Click += new EventHandler(this.adrv_Click);
            this.G.Name = "G";
            this.G.Size = new Size(0x5d, 0x16);
            this.G.Text = @"G:\";
            this.G.Visible = false;
            this.G.Click += new EventHandler(this.adrv_Click);
            this.H.Name = "H";
            this.H.Size = new Size(0x5d, 0x16);
            this.H.Text = @"H:\";
            this.H.Visible = false;
            this.H.Click += new EventHandler(this.adrv_Click);
            this.I.Name = "I";
            this.I.Size = new Size(0x5d, 0x16);
            this.I.Text = @"I:\";
            this.I.Visible = false;
            this.I.Click += new EventHandler(this.adrv_Click);
            this.J.Name = "J";
            this.J.Size = new Size(0x5d, 0x16);
            this.J.Text = @"J:\";
            this.J.Visible = false;
            this.J.Click += new EventHandler(this.adrv_Click);
            this.K.Name = "K";
            this.K.Size = new Size(0x5d, 0x16);
            this.K.Text = @"K:\";
            this.K.Visible = false;
            this.K.Click += new EventHandler(this.adrv_Click);
            this.L.Name = "L";
            this.L.Size = new Size(0x5d, 0x16);
            this.L.Text = @"L:\";
            this.L.Visible = false;
            this.L.Click += new EventHandler(this.adrv_Click);
            this.M.Name = "M";
            this.M.Size = new Size(0x5d, 0x16);
            this.M.Text = @"M:\";
            this.M.Visible = false;
            this.M.Click += new EventHandler(this.adrv_Click);
            this.N.Name = "N";
            this.N.Size = new Size(0x5d, 0x16);
            this.N.Text = @"N:\";
            this.N.Visible = false;
            this.N.Click += new EventHandler(this.adrv_Click);
            this.O.Name = "O";
            this.O.Size = new Size(0x5d, 0x16);
            this.O.Text = @"O:\";
            this.O.Visible = false;
            this.O.Click += new EventHandler(this.adrv_Click);
            this.P.Name = "P";
            this.P.Size = new Size(0x5d, 0x16);
            this.P.Text = @"P:\";
            this.P.Visible = false;
            this.P.Click += new EventHandler(this.adrv_Click);
            this.Q.Name = "Q";
            this.Q.Size = new Size(0x5d, 0x16);
            this.Q.Text = @"Q:\";
            this.Q.Visible = false;
            this.Q.Click += new EventHandler(this.adrv_Click);
            this.R.Name = "R";
            this.R.Size = new Size(0x5d, 0x16);
            this.R.Text = @"R:\";
            this.R.Visible = false;
            this.R.Click += new EventHandler(this.adrv_Click);
            this.S.Name = "S";
            this.S.Size = new Size(0x5d, 0x16);
            this.S.Text = @"S:\";
            this.S.Visible = false;
            this.S.Click += new EventHandler(this.adrv_Click);
            this.T.Name = "T";
            this.T.Size = new Size(0x5d, 0x16);
            this.T.Text = @"T:\";
            this.T.Visible = false;
            this.T.Click += new EventHandler(this.adrv_Click);
            this.U.Name = "U";
            this.U.Size = new Size(0x5d, 0x16);
            this.U.Text = @"U:\";
            this.U.Visible = false;
            this.U.Click += new EventHandler(this.adrv_Click);
            this.V.Name = "V";
            this.V.Size = new Size(0x5d, 0x16);
            this.V.Text = @"V:\";
            this.V.Visible = false;
            this.V.Click += new EventHandler(this.adrv_Click);
            this.W.Name = "W";
            this.W.Size = new Size(0x5d, 0x16);
            this.W.Text = @"W:\";
            this.W.Visible = false;
            this.W.Click += new EventHandler(this.adrv_Click);
            this.X.Name = "X";
            this.X.Size = new Size(0x5d, 0x16);
            this.X.Text = @"X:\";
            this.X.Visible = false;
            this.X.Click += new EventHandler(this.adrv_Click);
            this.Y.Name = "Y";
            this.Y.Size = new Size(0x5d, 0x16);
            this.Y.Text = @"Y:\";
            this.Y.Visible = false;
            this.Y.Click += new EventHandler(this.adrv_Click);
            this.Z.Name = "Z";
            this.Z.Size = new Size(0x5d, 0x16);
            this.Z.Text = @"Z:\";
            this.Z.Visible = false;
            this.Z.Click += new EventHandler(this.adrv_Click);
            this.stat_lbl.Name = "stat_lbl";
            this.stat_lbl.Size = new Size(0, 0x11);
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0x16);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel2.Controls.Add(this.pictureBox1);
            this.splitContainer1.Panel2.Controls.Add(this.listView1);
            this.splitContainer1.Size = new Size(0xf2, 0x228);
            this.splitContainer1.SplitterDistance = 120;
            this.splitContainer1.TabIndex = 2;
            this.treeView1.BackColor = SystemColors.Window;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(120, 0x228);
            this.treeView1.TabIndex = 0;
            this.treeView1.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            this.pictureBox1.Location = new Point(12, 0x1d1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0x55, 0x41);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            this.listView1.Activation = ItemActivation.OneClick;
            this.listView1.BackColor = Color.Gainsboro;
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnHeader1 });
            this.listView1.ContextMenuStrip = this.contextMenuStrip1;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.ForeColor = Color.Black;
            this.listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listView1.HoverSelection = true;
            this.listView1.LargeImageList = this.imageList1;
            this.listView1.Location = new Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.ShowItemToolTips = true;
            this.listView1.Size = new Size(0x76, 0x228);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            this.listView1.ItemActivate += new EventHandler(this.listView1_ItemActivate);
            this.listView1.ItemMouseHover += new ListViewItemMouseHoverEventHandler(this.listView1_ItemMouseHover);
            this.listView1.MouseMove += new MouseEventHandler(this.listView1_MouseMove);
            this.listView1.MouseLeave += new EventHandler(this.listView1_MouseLeave);

            this.columnHeader1.Text = "Images";
            this.columnHeader1.Width = 0x84;
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.deleteFileItem });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(0xb7, 0x1a);
            this.deleteFileItem.Name = "deleteFileItem";
            this.deleteFileItem.Size = new Size(0xb6, 0x16);
            this.deleteFileItem.Text = "Delete File from Disk";
            this.deleteFileItem.Click += new EventHandler(this.deleteFileItem_Click);

            this.FSW.EnableRaisingEvents = true;
            this.FSW.NotifyFilter = NotifyFilters.CreationTime;
            this.FSW.SynchronizingObject = this;
            this.FSW.Changed += new FileSystemEventHandler(this.FSW_Changed);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0xf2, 0x23e);
            base.Controls.Add(this.splitContainer1);
            base.Controls.Add(this.statusStrip1);
            base.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            base.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            base.KeyPreview = true;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "Fileform";
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Show;
            this.Text = "File Explorer";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.FSW)).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();


        }

        private static bool IsAdministrator()
        {
            System.Security.Principal.WindowsBuiltInRole role = System.Security.Principal.WindowsBuiltInRole.Administrator;
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(role);
        }

        private void Fileform_Shown(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            Application.DoEvents();
            this.PopulateTreeView();
            Activate();
            this.Cursor = Cursors.Default;
        }

        private void Fileform_FormClosing(object sender, FormClosingEventArgs e)
        {
            int index;
            string drives;
            System.Windows.Forms.ToolStripItemCollection collection;
            string view = null;
            ToolStripMenuItem item;
            RegistryKey rk_app = Form1.OpenSettings();
            
            rk_app.SetValue("FF_Left", this.Left.ToString());
            rk_app.SetValue("FF_Top", this.Top.ToString());
            rk_app.SetValue("FF_Width", this.Width.ToString());
            rk_app.SetValue("FF_Height", this.Height.ToString());
            rk_app.SetValue("FF_Split", this.splitContainer1.SplitterDistance.ToString());
            if (this.fnameItem.Checked)
            {
                view = "fname";
            }
            if (this.tnailItem.Checked)
            {
                view = "tnail";
            }
            rk_app.SetValue("ViewButton", view);
            drives = " ";
            collection = this.drivelogBtn.DropDownItems;
            for (index = 0; index < collection.Count; index++)
            {
                item = (ToolStripMenuItem)collection[index];
                if (item.Checked)
                {
                    drives = drives + collection[index].Text.Substring(0, 1);
                }
            }
            rk_app.SetValue("DrivesToLog", drives);
            rk_app.Close();
            // Mono leaves the strip in keyboard mode after Escape on its drop-down and would send the next key to it once disposed.
            System.Reflection.MethodInfo dismiss = typeof(ToolStrip).GetMethod("Dismiss", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (dismiss != null) dismiss.Invoke(this.statusStrip1, null);
            FSW.Dispose();
            this.listView1.Items.Clear();
            
        }
        private void adrv_Click(object sender, EventArgs e)
        {
            int index;
            ToolStripMenuItem item;
            System.Windows.Forms.ToolStripItemCollection collection;
            string str = null;
            collection = null;
            item = null;
            str = sender.ToString();
            collection = this.drivelogBtn.DropDownItems;
            for (index = 0; index < collection.Count; index++)
            {
                item = (ToolStripMenuItem)collection[index];
                if (collection[index].Text.Equals(str))
                {
                    if (!item.Checked)
                    {
                        item.Checked = true;
                        continue;
                    }
                    item.Checked = false;
                }
            }
            this.treeView1.Nodes.Clear();
            this.PopulateTreeView();
        }


        private void listView1_MouseLeave(object sender, EventArgs e)
        {
            this.pictureBox1.Visible = false;
            this.pictureBox1.Width = 0x55;
            this.pictureBox1.Height = 0x41;
        }

        private void fnameItem_Click(object sender, EventArgs e)
        {
            if (sender == fnameItem)
            {
                this.fnameItem.Checked = true;
                this.tnailItem.Checked = false;
                this.listView1.View = View.Details;
            }
            if (sender == this.tnailItem)
            {
                this.tnailItem.Checked = true;
                this.fnameItem.Checked = false;
                this.listView1.View = View.LargeIcon;
            }
            if (tree_event != null)
            {
                treeView1_NodeMouseClick(sender, tree_event);
            }
        }

        private void Fileform_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.getout = true;
            }
        }

        private void listView1_MouseMove(object sender, MouseEventArgs e)
        {
            curs.X = e.X;
            curs.Y = e.Y;

        }
        private void deleteFileItem_Click(object sender, EventArgs e)
        {
            string str;
            ListViewItem removeItem;
            string str2;
            if (loading_pix)
            {
                return;
            }
            try
            {
                ListView.SelectedListViewItemCollection selectedItems = this.listView1.SelectedItems;
                removeItem =selectedItems[0];
                str = this.target + @"\" + removeItem.Text;
                if (str.Equals(Talkback.currentfile))
                {
                    Talkback.bits = 0;
                }
                System.IO.File.Delete(str);
                this.listView1.Items.Remove(removeItem);
                int c = this.listView1.Items.Count;
                this.listView1.Columns[0].Text = "Images: " + c.ToString();
            }
            catch (System.IO.IOException)
            {
                str2 = "This file cannot be deleted while open on the main application window. Close the file using Close Current File and try again.";
                MessageBox.Show(str2, "Cannot Delete File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Cannot Delete File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (this.components != null)
                    {
                        this.components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}
