/*
 * Implements the main image window: it opens, displays, edits and saves one working bitmap, and
 * hands views of it to the separate tool forms. The full-resolution image lives in
 * Talkback.mainmap. MakeScreenMap renders the zoomed and panned part of it into
 * Talkback.screenmap, sized to the picture box, and the Paint handler draws that bitmap along with
 * the selection, magnifier and line overlays. Each edit follows the same order: MakeUndo snapshots
 * mainmap into Talkback.undomap, mainmap is changed or replaced, the screen map and layout are
 * rebuilt, and the new screen map is sent to any visible Editform, Printform or HistoForm. Mouse
 * positions become image pixels as vport plus position times hscale or vscale, divided by zoom.
 */
namespace PW_Macaw
{
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

public partial class Form1 : System.Windows.Forms.Form
{

    /// <summary>
    /// Designer-created controls; InitializeComponent builds and wires them, and the handlers below
    /// read their Text and Checked values as settings.
    /// </summary>
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    private System.Windows.Forms.MenuStrip menuStrip1;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
    private System.Windows.Forms.ToolStripMenuItem openItem;
    private System.Windows.Forms.ToolStripMenuItem saveItem;
    private System.Windows.Forms.ToolStripMenuItem exitItem;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.ToolStripMenuItem printItem;
    private System.Windows.Forms.ToolStripMenuItem editItem;
    private System.Windows.Forms.StatusStrip statusStrip1;
    /// <summary>
    /// The first four status panels show, in order, cursor position, RGB values, selection or image
    /// size, and the display ratio; clicking stat4 refits the window to the image.
    /// </summary>
    private System.Windows.Forms.ToolStripStatusLabel stat1;
    private System.Windows.Forms.ToolStripStatusLabel stat2;
    private System.Windows.Forms.ToolStripStatusLabel stat3;
    private System.Windows.Forms.ToolStripStatusLabel stat4;
    private System.Windows.Forms.ToolStripMenuItem copyItem;
    private System.Windows.Forms.ToolStripMenuItem pasteItem;
   private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripMenuItem undoItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripMenuItem cropItem;
    private System.Windows.Forms.ToolStripMenuItem rotateItem;
    /// <summary>
    /// Rotation angle in degrees, read by rotateItem_Click when the Rotate item is clicked; the
    /// default is 90.
    /// </summary>
    private System.Windows.Forms.ToolStripTextBox rot_val;
    private System.Windows.Forms.ContextMenuStrip contextMenu;
    private System.Windows.Forms.ToolStripMenuItem undoPopup;
    private System.Windows.Forms.ToolStripMenuItem copyPopup;
    private System.Windows.Forms.ToolStripMenuItem pastePopup;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private System.Windows.Forms.ToolStripMenuItem showEditPopup;
    private System.Windows.Forms.ToolStripMenuItem showPrintformPopup;
    private System.Windows.Forms.ToolStripMenuItem cropPopup;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private System.Windows.Forms.ToolStripMenuItem reopenItem;
    private System.Windows.Forms.ToolStripMenuItem monGamma;
    /// <summary>
    /// Monitor gamma as typed by the user; monGamma_Click stores its reciprocal for drawing.
    /// </summary>
    private System.Windows.Forms.ToolStripTextBox monGammaValue;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    private System.Windows.Forms.ToolStripMenuItem whiteBalance;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
    /// <summary>
    /// Recent-file entries: managemenu shifts their texts down one slot per new name, and all six
    /// share the op1_Click handler.
    /// </summary>
    private System.Windows.Forms.ToolStripMenuItem op1;
    private System.Windows.Forms.ToolStripMenuItem op2;
    private System.Windows.Forms.ToolStripMenuItem op3;
    private System.Windows.Forms.ToolStripMenuItem op4;
    private System.Windows.Forms.ToolStripMenuItem op5;
    private System.Windows.Forms.ToolStripMenuItem op6;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
    private System.Windows.Forms.ToolStripMenuItem flipItem;
    private System.Windows.Forms.ToolStripMenuItem vert_flip;
    private System.Windows.Forms.ToolStripMenuItem horz_flip;
    private System.Windows.Forms.ToolStripMenuItem jpegValueItem;
    /// <summary>
    /// JPEG quality text; jpegValue_TextChanged validates it and copies its value into jpeg_qual.
    /// </summary>
    private System.Windows.Forms.ToolStripTextBox jpegValue;
    private System.Windows.Forms.ToolStripMenuItem scaleItem;
    /// <summary>
    /// Scale percentage, read by scaleItem_Click and reapplied through
    /// paste_transparency_TextChanged after layout changes.
    /// </summary>
    private System.Windows.Forms.ToolStripTextBox scale_val;
    private System.Windows.Forms.ToolStripMenuItem paste_intoItem;
    private System.Windows.Forms.ToolStripMenuItem pasteInto;
    private System.Windows.Forms.ToolStripTextBox paste_transparency;
    private System.Windows.Forms.ToolStripMenuItem simple_save;
    private System.Windows.Forms.ToolStripMenuItem dil_erode;
    private System.Windows.Forms.ToolStripMenuItem dilateItem;
    private System.Windows.Forms.ToolStripMenuItem erodeItem;
    private System.Windows.Forms.ToolStripMenuItem paste_grad;
    private System.Windows.Forms.ToolStripMenuItem subtractItem;
    private System.Windows.Forms.ToolStripStatusLabel stat5;
    private System.Windows.Forms.ToolStripMenuItem commentItem;
    /// <summary>
    /// Comment text that simple_save writes into the image metadata; it is cleared after each save.
    /// </summary>
    private System.Windows.Forms.ToolStripTextBox commentBox;
    private System.Windows.Forms.ToolStripMenuItem versionItem;
    private System.Windows.Forms.ToolStripMenuItem dis_qual;
    private System.Windows.Forms.ToolStripMenuItem biCubic;
    private System.Windows.Forms.ToolStripMenuItem nearestNeighbor;
    private System.Windows.Forms.ToolStripMenuItem transEdit;
    /// <summary>
    /// Release-notes list, hidden until the pointer hovers over the version menu item.
    /// </summary>
    private System.Windows.Forms.ListBox listBox1;
    private System.Windows.Forms.ToolStripMenuItem salt_pepper;
    private System.Windows.Forms.ToolStripMenuItem magnifierItem;
    private System.Windows.Forms.ToolStripTextBox mag_power;
    private System.Windows.Forms.ToolStripMenuItem mag_main;
    private System.Windows.Forms.ToolStripMenuItem mag_screen;
    private System.Windows.Forms.ColorDialog colorDialog1;
    private System.Windows.Forms.ToolStripMenuItem colorItem;
    private System.Windows.Forms.ToolStripMenuItem showFileExplorerPopup;
    private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem help1;
    private System.Windows.Forms.ToolStripMenuItem updates;
    private System.Windows.Forms.ToolStripMenuItem About;
    private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem macawTools_show;
    private System.Windows.Forms.ToolStripMenuItem editTools_show;
    private System.Windows.Forms.ToolStripMenuItem histogram_show;
    private System.Windows.Forms.ToolStripMenuItem fileExplorer_show;
    private System.Windows.Forms.ToolStripMenuItem fov_show;
    private System.Windows.Forms.ToolStripMenuItem showMacawToolsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem histogramToolStripMenuItem;
    private System.Windows.Forms.HelpProvider helpProvider1;
	/// <summary>
	/// File watcher whose SynchronizingObject is this form, so FSW_Changed runs on the UI thread
	/// and can touch controls.
	/// </summary>
	private System.IO.FileSystemWatcher FSW;
    private System.Windows.Forms.Label label1;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolStripMenuItem showPalItem;
    private System.Windows.Forms.ToolStripMenuItem useVoiceItem;
    private System.Windows.Forms.ToolStripMenuItem closeContextItem;
    private System.Windows.Forms.ToolStripMenuItem closeItem;

	/// <summary>
	/// Tool windows owned by this form; each show handler creates a new instance when the field is
	/// null or the old window is hidden.
	/// </summary>
	public Printform pform;
	public Editform eform;
	public Fileform fform;
    public HistoForm hform;
    public macaw_tools mtform;
    
	/// <summary>
	/// Picture-box coordinates of the last mouse press and of the latest pointer position; the line
	/// tool draws between them.
	/// </summary>
	public Point mdown;
	public Point now;

	/// <summary>
	/// Interaction mode flags; Form1_KeyUp clears most of them on any key release.
	/// </summary>
	public bool drawing;
	public bool shifting;
	public bool moving;
	public bool resizing;
	public bool dist_center;
    public bool vig_center;
    public bool line_tool;
    public bool spying;
    public bool sampling;
    
	/// <summary>
	/// Width-to-height ratio of mainmap, recomputed after every change of image size and used to
	/// size the picture box.
	/// </summary>
	public float scale;
	public float line_angle;
    public float line_length;
    public string edit_op;
	public string filename;
	public string this_dir;
	public int edit_val;
	/// <summary>
	/// Zoom level chosen while shifting; Form1_KeyUp applies it only when it is greater than 1,
	/// then resets it to 0.
	/// </summary>
	public int shift_zoom;
	/// <summary>
	/// JPEG encoder quality used by simple_save.
	/// </summary>
	public int jpeg_qual;
	public float transparency;
	/// <summary>
	/// Screen area that stat4_Click fits the window into.
	/// </summary>
	public Rectangle scr;
	public string this_file;
	/// <summary>
	/// Magnifier divisor: the displayed power is 80 / spysize, so 20 shows "4X".
	/// </summary>
	public int spysize;
    /// <summary>
    /// Magnifier source: 0 for memory, 1 for screen, set by mag_main_Click.
    /// </summary>
    public int spysource;
    /// <summary>
    /// Per-image data; element 8 is what every call forwards to the histogram form.
    /// </summary>
    public string[] macaw_data;
    
    /// <summary>
    /// Font, brush and format used to label the magnifier; Form1_KeyUp disposes them on each key
    /// release.
    /// </summary>
    public Font drawFont;
    public SolidBrush drawBrush;
    public StringFormat drawFormat;
    /// <summary>
    /// Multi-frame image and its frame dimensions; closeItem_Click releases them.
    /// </summary>
    public Image multi;
    public System.Guid [] fdims;
    public FrameDimension fdim;
    /// <summary>
    /// Value passed to the tool form's ILS and RE edit routines on mouse release.
    /// </summary>
    public int tif_length;


   /// <summary>
   /// Components are disposed before the base in the managed path.
   /// </summary>
   protected override void Dispose( bool disposing ) 
   {
      if (disposing)
      {
         try
         {
            if (this.components != null)
               this.components.Dispose();
         }
         finally 
         {
            // Base disposal sits in finally, so the form's own resources are released even if
            // disposing the component container throws.
            base.Dispose(true);
         }
      }
      else
      {
         // On the finalizer path only the base class is released, because the component container
         // is a managed object.
         base.Dispose(false);
      }
   }


	/// <summary>
	/// Builds every control, sets its layout and connects its events. Several controls share one
	/// handler and tell the cases apart by sender: op1 to op6 all use op1_Click, the two flip items
	/// share vert_flip_Click, dilate and erode share dilateItem_Click, and the help, updates and
	/// about items share help1_Click. rot_val, scale_val, monGammaValue and mag_power all raise
	/// paste_transparency_TextChanged. Layout is suspended on the containers at the start and
	/// resumed at the end so the controls are positioned in one pass.
	/// </summary>
	private void InitializeComponent()
	{
    this.components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
    this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
    this.menuStrip1 = new System.Windows.Forms.MenuStrip();
    this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
    this.openItem = new System.Windows.Forms.ToolStripMenuItem();
    this.saveItem = new System.Windows.Forms.ToolStripMenuItem();
    this.simple_save = new System.Windows.Forms.ToolStripMenuItem();
    this.reopenItem = new System.Windows.Forms.ToolStripMenuItem();
    this.closeItem = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
    this.exitItem = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
    this.op1 = new System.Windows.Forms.ToolStripMenuItem();
    this.op2 = new System.Windows.Forms.ToolStripMenuItem();
    this.op3 = new System.Windows.Forms.ToolStripMenuItem();
    this.op4 = new System.Windows.Forms.ToolStripMenuItem();
    this.op5 = new System.Windows.Forms.ToolStripMenuItem();
    this.op6 = new System.Windows.Forms.ToolStripMenuItem();
    this.editItem = new System.Windows.Forms.ToolStripMenuItem();
    this.copyItem = new System.Windows.Forms.ToolStripMenuItem();
    this.pasteItem = new System.Windows.Forms.ToolStripMenuItem();
    this.paste_intoItem = new System.Windows.Forms.ToolStripMenuItem();
    this.paste_transparency = new System.Windows.Forms.ToolStripTextBox();
    this.paste_grad = new System.Windows.Forms.ToolStripMenuItem();
    this.subtractItem = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
    this.undoItem = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
    this.cropItem = new System.Windows.Forms.ToolStripMenuItem();
    this.whiteBalance = new System.Windows.Forms.ToolStripMenuItem();
    this.flipItem = new System.Windows.Forms.ToolStripMenuItem();
    this.vert_flip = new System.Windows.Forms.ToolStripMenuItem();
    this.horz_flip = new System.Windows.Forms.ToolStripMenuItem();
    this.rotateItem = new System.Windows.Forms.ToolStripMenuItem();
    this.rot_val = new System.Windows.Forms.ToolStripTextBox();
    this.scaleItem = new System.Windows.Forms.ToolStripMenuItem();
    this.scale_val = new System.Windows.Forms.ToolStripTextBox();
    this.dil_erode = new System.Windows.Forms.ToolStripMenuItem();
    this.dilateItem = new System.Windows.Forms.ToolStripMenuItem();
    this.erodeItem = new System.Windows.Forms.ToolStripMenuItem();
    this.salt_pepper = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
    this.commentItem = new System.Windows.Forms.ToolStripMenuItem();
    this.commentBox = new System.Windows.Forms.ToolStripTextBox();
    this.monGamma = new System.Windows.Forms.ToolStripMenuItem();
    this.monGammaValue = new System.Windows.Forms.ToolStripTextBox();
    this.dis_qual = new System.Windows.Forms.ToolStripMenuItem();
    this.biCubic = new System.Windows.Forms.ToolStripMenuItem();
    this.nearestNeighbor = new System.Windows.Forms.ToolStripMenuItem();
    this.jpegValueItem = new System.Windows.Forms.ToolStripMenuItem();
    this.jpegValue = new System.Windows.Forms.ToolStripTextBox();
    this.magnifierItem = new System.Windows.Forms.ToolStripMenuItem();
    this.mag_power = new System.Windows.Forms.ToolStripTextBox();
    this.mag_main = new System.Windows.Forms.ToolStripMenuItem();
    this.mag_screen = new System.Windows.Forms.ToolStripMenuItem();
    this.transEdit = new System.Windows.Forms.ToolStripMenuItem();
    this.colorItem = new System.Windows.Forms.ToolStripMenuItem();
    this.useVoiceItem = new System.Windows.Forms.ToolStripMenuItem();
    this.versionItem = new System.Windows.Forms.ToolStripMenuItem();
    this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.macawTools_show = new System.Windows.Forms.ToolStripMenuItem();
    this.histogram_show = new System.Windows.Forms.ToolStripMenuItem();
    this.editTools_show = new System.Windows.Forms.ToolStripMenuItem();
    this.fileExplorer_show = new System.Windows.Forms.ToolStripMenuItem();
    this.fov_show = new System.Windows.Forms.ToolStripMenuItem();
    this.showPalItem = new System.Windows.Forms.ToolStripMenuItem();
    this.printItem = new System.Windows.Forms.ToolStripMenuItem();
    this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.help1 = new System.Windows.Forms.ToolStripMenuItem();
    this.updates = new System.Windows.Forms.ToolStripMenuItem();
    this.About = new System.Windows.Forms.ToolStripMenuItem();
    this.pictureBox1 = new System.Windows.Forms.PictureBox();
    this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
    this.undoPopup = new System.Windows.Forms.ToolStripMenuItem();
    this.copyPopup = new System.Windows.Forms.ToolStripMenuItem();
    this.pastePopup = new System.Windows.Forms.ToolStripMenuItem();
    this.pasteInto = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
    this.cropPopup = new System.Windows.Forms.ToolStripMenuItem();
    this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
    this.showMacawToolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.histogramToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
    this.showEditPopup = new System.Windows.Forms.ToolStripMenuItem();
    this.showPrintformPopup = new System.Windows.Forms.ToolStripMenuItem();
    this.showFileExplorerPopup = new System.Windows.Forms.ToolStripMenuItem();
    this.closeContextItem = new System.Windows.Forms.ToolStripMenuItem();
    this.statusStrip1 = new System.Windows.Forms.StatusStrip();
    this.stat1 = new System.Windows.Forms.ToolStripStatusLabel();
    this.stat2 = new System.Windows.Forms.ToolStripStatusLabel();
    this.stat3 = new System.Windows.Forms.ToolStripStatusLabel();
    this.stat4 = new System.Windows.Forms.ToolStripStatusLabel();
    this.stat5 = new System.Windows.Forms.ToolStripStatusLabel();
    this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
    this.listBox1 = new System.Windows.Forms.ListBox();
    this.colorDialog1 = new System.Windows.Forms.ColorDialog();
    this.helpProvider1 = new System.Windows.Forms.HelpProvider();
    this.FSW = new System.IO.FileSystemWatcher();
    this.label1 = new System.Windows.Forms.Label();
    this.menuStrip1.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
    this.contextMenu.SuspendLayout();
    this.statusStrip1.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.FSW)).BeginInit();
    this.SuspendLayout();
    // 
    // openFileDialog1
    // 
    this.openFileDialog1.Title = "Open Image";
    // 
    // menuStrip1
    // 
    this.menuStrip1.BackColor = System.Drawing.SystemColors.Control;
    this.menuStrip1.Font = new System.Drawing.Font("Tahoma", 8.25F);
    this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.editItem,
            this.versionItem,
            this.viewToolStripMenuItem,
            this.printItem,
            this.helpToolStripMenuItem});
    this.menuStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
    this.menuStrip1.Location = new System.Drawing.Point(0, 0);
    this.menuStrip1.Name = "menuStrip1";
    this.menuStrip1.Padding = new System.Windows.Forms.Padding(6, 3, 0, 3);
    this.menuStrip1.Size = new System.Drawing.Size(612, 24);
    this.menuStrip1.TabIndex = 0;
    this.menuStrip1.Text = "menuStrip1";
    // 
    // toolStripMenuItem1
    // 
    this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openItem,
            this.saveItem,
            this.simple_save,
            this.reopenItem,
            this.closeItem,
            this.toolStripSeparator8,
            this.exitItem,
            this.toolStripSeparator7,
            this.op1,
            this.op2,
            this.op3,
            this.op4,
            this.op5,
            this.op6});
    this.toolStripMenuItem1.Font = new System.Drawing.Font("Tahoma", 8.25F);
    this.toolStripMenuItem1.Name = "toolStripMenuItem1";
    this.toolStripMenuItem1.Size = new System.Drawing.Size(35, 18);
    this.toolStripMenuItem1.Text = "File";
    // 
    // openItem
    // 
    this.openItem.Image = ((System.Drawing.Image)(resources.GetObject("openItem.Image")));
    this.openItem.Name = "openItem";
    this.openItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
    this.openItem.Size = new System.Drawing.Size(159, 22);
    this.openItem.Text = "Open";
    this.openItem.Click += new System.EventHandler(this.openItem_Click);
    // 
    // saveItem
    // 
    this.saveItem.Image = ((System.Drawing.Image)(resources.GetObject("saveItem.Image")));
    this.saveItem.Name = "saveItem";
    this.saveItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
    this.saveItem.Size = new System.Drawing.Size(159, 22);
    this.saveItem.Text = "Save As";
    this.saveItem.Click += new System.EventHandler(this.saveItem_Click);
    // 
    // simple_save
    // 
    this.simple_save.Name = "simple_save";
    this.simple_save.Size = new System.Drawing.Size(159, 22);
    this.simple_save.Text = "Save";
    this.simple_save.Click += new System.EventHandler(this.simple_save_Click);
    // 
    // reopenItem
    // 
    this.reopenItem.Image = ((System.Drawing.Image)(resources.GetObject("reopenItem.Image")));
    this.reopenItem.Name = "reopenItem";
    this.reopenItem.Size = new System.Drawing.Size(159, 22);
    this.reopenItem.Text = "Re-open";
    this.reopenItem.Click += new System.EventHandler(this.reopenItem_Click);
    // 
    // closeItem
    // 
    this.closeItem.Name = "closeItem";
    this.closeItem.Size = new System.Drawing.Size(159, 22);
    this.closeItem.Text = "Close Current File";
    this.closeItem.Click += new System.EventHandler(this.closeItem_Click);
    // 
    // toolStripSeparator8
    // 
    this.toolStripSeparator8.Name = "toolStripSeparator8";
    this.toolStripSeparator8.Size = new System.Drawing.Size(156, 6);
    // 
    // exitItem
    // 
    this.exitItem.Name = "exitItem";
    this.exitItem.Size = new System.Drawing.Size(159, 22);
    this.exitItem.Text = "Exit";
    this.exitItem.Click += new System.EventHandler(this.exitItem_Click);
    // 
    // toolStripSeparator7
    // 
    this.toolStripSeparator7.Name = "toolStripSeparator7";
    this.toolStripSeparator7.Size = new System.Drawing.Size(156, 6);
    // 
    // op1
    // 
    this.op1.Name = "op1";
    this.op1.Size = new System.Drawing.Size(159, 22);
    this.op1.Visible = false;
    this.op1.Click += new System.EventHandler(this.op1_Click);
    // 
    // op2
    // 
    this.op2.Enabled = false;
    this.op2.Name = "op2";
    this.op2.Size = new System.Drawing.Size(159, 22);
    this.op2.Visible = false;
    this.op2.Click += new System.EventHandler(this.op1_Click);
    // 
    // op3
    // 
    this.op3.Enabled = false;
    this.op3.Name = "op3";
    this.op3.Size = new System.Drawing.Size(159, 22);
    this.op3.Visible = false;
    this.op3.Click += new System.EventHandler(this.op1_Click);
    // 
    // op4
    // 
    this.op4.Enabled = false;
    this.op4.Name = "op4";
    this.op4.Size = new System.Drawing.Size(159, 22);
    this.op4.Visible = false;
    this.op4.Click += new System.EventHandler(this.op1_Click);
    // 
    // op5
    // 
    this.op5.Enabled = false;
    this.op5.Name = "op5";
    this.op5.Size = new System.Drawing.Size(159, 22);
    this.op5.Visible = false;
    this.op5.Click += new System.EventHandler(this.op1_Click);
    // 
    // op6
    // 
    this.op6.Enabled = false;
    this.op6.Name = "op6";
    this.op6.Size = new System.Drawing.Size(159, 22);
    this.op6.Visible = false;
    this.op6.Click += new System.EventHandler(this.op1_Click);
    // 
    // editItem
    // 
    this.editItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyItem,
            this.pasteItem,
            this.paste_intoItem,
            this.paste_grad,
            this.subtractItem,
            this.toolStripSeparator2,
            this.undoItem,
            this.toolStripSeparator3,
            this.cropItem,
            this.whiteBalance,
            this.flipItem,
            this.rotateItem,
            this.scaleItem,
            this.dil_erode,
            this.salt_pepper,
            this.toolStripSeparator6,
            this.commentItem,
            this.monGamma,
            this.dis_qual,
            this.jpegValueItem,
            this.magnifierItem,
            this.transEdit,
            this.colorItem,
            this.useVoiceItem});
    this.editItem.Font = new System.Drawing.Font("Tahoma", 8.25F);
    this.editItem.Name = "editItem";
    this.editItem.Size = new System.Drawing.Size(37, 18);
    this.editItem.Text = "Edit";
    // 
    // copyItem
    // 
    this.copyItem.Image = ((System.Drawing.Image)(resources.GetObject("copyItem.Image")));
    this.copyItem.Name = "copyItem";
    this.copyItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
    this.copyItem.Size = new System.Drawing.Size(226, 22);
    this.copyItem.Text = "Copy";
    this.copyItem.Click += new System.EventHandler(this.copyItem_Click);
    // 
    // pasteItem
    // 
    this.pasteItem.Image = ((System.Drawing.Image)(resources.GetObject("pasteItem.Image")));
    this.pasteItem.Name = "pasteItem";
    this.pasteItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
    this.pasteItem.Size = new System.Drawing.Size(226, 22);
    this.pasteItem.Text = "Paste";
    this.pasteItem.Click += new System.EventHandler(this.pasteItem_Click);
    // 
    // paste_intoItem
    // 
    this.paste_intoItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.paste_transparency});
    this.paste_intoItem.Name = "paste_intoItem";
    this.paste_intoItem.Size = new System.Drawing.Size(226, 22);
    this.paste_intoItem.Text = "Paste into Selection";
    this.paste_intoItem.Click += new System.EventHandler(this.paste_intoItem_Click);
    // 
    // paste_transparency
    // 
    this.paste_transparency.Name = "paste_transparency";
    this.paste_transparency.Size = new System.Drawing.Size(30, 23);
    this.paste_transparency.Text = "100";
    this.paste_transparency.TextChanged += new System.EventHandler(this.paste_transparency_TextChanged);
    // 
    // paste_grad
    // 
    this.paste_grad.Name = "paste_grad";
    this.paste_grad.Size = new System.Drawing.Size(226, 22);
    this.paste_grad.Text = "Paste Gradient";
    this.paste_grad.Click += new System.EventHandler(this.paste_grad_Click);
    // 
    // subtractItem
    // 
    this.subtractItem.Name = "subtractItem";
    this.subtractItem.Size = new System.Drawing.Size(226, 22);
    this.subtractItem.Text = "Paste and Subtract";
    this.subtractItem.Click += new System.EventHandler(this.subtractItem_Click);
    // 
    // toolStripSeparator2
    // 
    this.toolStripSeparator2.Name = "toolStripSeparator2";
    this.toolStripSeparator2.Size = new System.Drawing.Size(223, 6);
    // 
    // undoItem
    // 
    this.undoItem.Enabled = false;
    this.undoItem.Image = ((System.Drawing.Image)(resources.GetObject("undoItem.Image")));
    this.undoItem.Name = "undoItem";
    this.undoItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
    this.undoItem.Size = new System.Drawing.Size(226, 22);
    this.undoItem.Text = "Undo";
    this.undoItem.Click += new System.EventHandler(this.undoItem_Click);
    // 
    // toolStripSeparator3
    // 
    this.toolStripSeparator3.Name = "toolStripSeparator3";
    this.toolStripSeparator3.Size = new System.Drawing.Size(223, 6);
    // 
    // cropItem
    // 
    this.cropItem.Name = "cropItem";
    this.cropItem.Size = new System.Drawing.Size(226, 22);
    this.cropItem.Text = "Crop";
    this.cropItem.Click += new System.EventHandler(this.cropItem_Click);
    // 
    // whiteBalance
    // 
    this.whiteBalance.Name = "whiteBalance";
    this.whiteBalance.Size = new System.Drawing.Size(226, 22);
    this.whiteBalance.Text = "White Balance";
    this.whiteBalance.Click += new System.EventHandler(this.whiteBalance_Click);
    // 
    // flipItem
    // 
    this.flipItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.vert_flip,
            this.horz_flip});
    this.flipItem.Name = "flipItem";
    this.flipItem.Size = new System.Drawing.Size(226, 22);
    this.flipItem.Text = "Flip";
    // 
    // vert_flip
    // 
    this.vert_flip.Name = "vert_flip";
    this.vert_flip.Size = new System.Drawing.Size(122, 22);
    this.vert_flip.Text = "Vertical";
    this.vert_flip.Click += new System.EventHandler(this.vert_flip_Click);
    // 
    // horz_flip
    // 
    this.horz_flip.Name = "horz_flip";
    this.horz_flip.Size = new System.Drawing.Size(122, 22);
    this.horz_flip.Text = "Horizontal";
    this.horz_flip.Click += new System.EventHandler(this.vert_flip_Click);
    // 
    // rotateItem
    // 
    this.rotateItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rot_val});
    this.rotateItem.Name = "rotateItem";
    this.rotateItem.Size = new System.Drawing.Size(226, 22);
    this.rotateItem.Text = "Rotate";
    this.rotateItem.Click += new System.EventHandler(this.rotateItem_Click);
    // 
    // rot_val
    // 
    this.rot_val.Name = "rot_val";
    this.rot_val.Size = new System.Drawing.Size(30, 23);
    this.rot_val.Text = "90";
    this.rot_val.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
    this.rot_val.TextChanged += new System.EventHandler(this.paste_transparency_TextChanged);
    // 
    // scaleItem
    // 
    this.scaleItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.scale_val});
    this.scaleItem.Name = "scaleItem";
    this.scaleItem.Size = new System.Drawing.Size(226, 22);
    this.scaleItem.Text = "Scale (%)";
    this.scaleItem.Click += new System.EventHandler(this.scaleItem_Click);
    // 
    // scale_val
    // 
    this.scale_val.Name = "scale_val";
    this.scale_val.Size = new System.Drawing.Size(25, 23);
    this.scale_val.Text = "100";
    this.scale_val.TextChanged += new System.EventHandler(this.paste_transparency_TextChanged);
    // 
    // dil_erode
    // 
    this.dil_erode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dilateItem,
            this.erodeItem});
    this.dil_erode.Name = "dil_erode";
    this.dil_erode.Size = new System.Drawing.Size(226, 22);
    this.dil_erode.Text = "Dilate/Erode";
    // 
    // dilateItem
    // 
    this.dilateItem.Name = "dilateItem";
    this.dilateItem.Size = new System.Drawing.Size(102, 22);
    this.dilateItem.Text = "Dilate";
    this.dilateItem.Click += new System.EventHandler(this.dilateItem_Click);
    // 
    // erodeItem
    // 
    this.erodeItem.Name = "erodeItem";
    this.erodeItem.Size = new System.Drawing.Size(102, 22);
    this.erodeItem.Text = "Erode";
    this.erodeItem.Click += new System.EventHandler(this.dilateItem_Click);
    // 
    // salt_pepper
    // 
    this.salt_pepper.Name = "salt_pepper";
    this.salt_pepper.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.S)));
    this.salt_pepper.Size = new System.Drawing.Size(226, 22);
    this.salt_pepper.Text = "Salt && Pepper Filter";
    this.salt_pepper.Click += new System.EventHandler(this.salt_pepper_Click);
    // 
    // toolStripSeparator6
    // 
    this.toolStripSeparator6.Name = "toolStripSeparator6";
    this.toolStripSeparator6.Size = new System.Drawing.Size(223, 6);
    // 
    // commentItem
    // 
    this.commentItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.commentBox});
    this.commentItem.Name = "commentItem";
    this.commentItem.Size = new System.Drawing.Size(226, 22);
    this.commentItem.Text = "Add Image Comment";
    // 
    // commentBox
    // 
    this.commentBox.Name = "commentBox";
    this.commentBox.Size = new System.Drawing.Size(100, 23);
    // 
    // monGamma
    // 
    this.monGamma.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.monGammaValue});
    this.monGamma.Name = "monGamma";
    this.monGamma.Size = new System.Drawing.Size(226, 22);
    this.monGamma.Text = "Monitor Gamma";
    this.monGamma.Click += new System.EventHandler(this.monGamma_Click);
    // 
    // monGammaValue
    // 
    this.monGammaValue.Name = "monGammaValue";
    this.monGammaValue.Size = new System.Drawing.Size(30, 23);
    this.monGammaValue.Text = "1.0";
    this.monGammaValue.TextChanged += new System.EventHandler(this.paste_transparency_TextChanged);
    // 
    // dis_qual
    // 
    this.dis_qual.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.biCubic,
            this.nearestNeighbor});
    this.dis_qual.Name = "dis_qual";
    this.dis_qual.Size = new System.Drawing.Size(226, 22);
    this.dis_qual.Text = "Display Quality";
    // 
    // biCubic
    // 
    this.biCubic.Checked = true;
    this.biCubic.CheckState = System.Windows.Forms.CheckState.Checked;
    this.biCubic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
    this.biCubic.Name = "biCubic";
    this.biCubic.Size = new System.Drawing.Size(191, 22);
    this.biCubic.Text = "HQ BiCubic Interpolation";
    this.biCubic.Click += new System.EventHandler(this.biCubic_Click);
    // 
    // nearestNeighbor
    // 
    this.nearestNeighbor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
    this.nearestNeighbor.Name = "nearestNeighbor";
    this.nearestNeighbor.Size = new System.Drawing.Size(191, 22);
    this.nearestNeighbor.Text = "Nearest Neighbor";
    this.nearestNeighbor.Click += new System.EventHandler(this.biCubic_Click);
    // 
    // jpegValueItem
    // 
    this.jpegValueItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.jpegValue});
    this.jpegValueItem.Name = "jpegValueItem";
    this.jpegValueItem.Size = new System.Drawing.Size(226, 22);
    this.jpegValueItem.Text = "Jpeg Quality";
    // 
    // jpegValue
    // 
    this.jpegValue.Name = "jpegValue";
    this.jpegValue.Size = new System.Drawing.Size(25, 23);
    this.jpegValue.Text = "80";
    this.jpegValue.TextChanged += new System.EventHandler(this.jpegValue_TextChanged);
    // 
    // magnifierItem
    // 
    this.magnifierItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
    this.magnifierItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mag_power,
            this.mag_main,
            this.mag_screen});
    this.magnifierItem.Name = "magnifierItem";
    this.magnifierItem.Size = new System.Drawing.Size(226, 22);
    this.magnifierItem.Text = "Magnifier (4X)";
    // 
    // mag_power
    // 
    this.mag_power.MaxLength = 2;
    this.mag_power.Name = "mag_power";
    this.mag_power.Size = new System.Drawing.Size(20, 23);
    this.mag_power.Text = "4";
    this.mag_power.TextChanged += new System.EventHandler(this.paste_transparency_TextChanged);
    // 
    // mag_main
    // 
    this.mag_main.Checked = true;
    this.mag_main.CheckState = System.Windows.Forms.CheckState.Checked;
    this.mag_main.Name = "mag_main";
    this.mag_main.Size = new System.Drawing.Size(152, 22);
    this.mag_main.Text = "Source: Memory";
    this.mag_main.Click += new System.EventHandler(this.mag_main_Click);
    // 
    // mag_screen
    // 
    this.mag_screen.Name = "mag_screen";
    this.mag_screen.Size = new System.Drawing.Size(152, 22);
    this.mag_screen.Text = "Source: Screen";
    this.mag_screen.Click += new System.EventHandler(this.mag_main_Click);
    // 
    // transEdit
    // 
    this.transEdit.Name = "transEdit";
    this.transEdit.Size = new System.Drawing.Size(226, 22);
    this.transEdit.Text = "Transparent Editform";
    this.transEdit.Click += new System.EventHandler(this.transEdit_Click);
    // 
    // colorItem
    // 
    this.colorItem.Name = "colorItem";
    this.colorItem.Size = new System.Drawing.Size(226, 22);
    this.colorItem.Text = "Highlight Color";
    this.colorItem.Click += new System.EventHandler(this.colorItem_Click);
    // 
    // useVoiceItem
    // 
    this.useVoiceItem.Checked = true;
    this.useVoiceItem.CheckState = System.Windows.Forms.CheckState.Checked;
    this.useVoiceItem.Name = "useVoiceItem";
    this.useVoiceItem.Size = new System.Drawing.Size(226, 22);
    this.useVoiceItem.Text = "Use voice greeting and prompts";
    this.useVoiceItem.Click += new System.EventHandler(this.useVoiceItem_Click);
    // 
    // versionItem
    // 
	this.versionItem.Size = new System.Drawing.Size(54, 18);
    this.versionItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
    this.versionItem.BackColor = System.Drawing.Color.White;
    this.versionItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
    this.versionItem.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Bold);
    this.versionItem.Name = "versionItem";
    this.versionItem.Text = "version";
    this.versionItem.MouseLeave += new System.EventHandler(this.versionItem_MouseLeave);
    this.versionItem.MouseEnter += new System.EventHandler(this.versionItem_MouseEnter);
    // 
    // viewToolStripMenuItem
    // 
    this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.macawTools_show,
            this.histogram_show,
            this.editTools_show,
            this.fileExplorer_show,
            this.fov_show,
            this.showPalItem});
    this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
    this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 18);
    this.viewToolStripMenuItem.Text = " View";
    // 
    // macawTools_show
    // 
    this.macawTools_show.Name = "macawTools_show";
    this.macawTools_show.Size = new System.Drawing.Size(219, 22);
    this.macawTools_show.Text = "MacawTools";
    this.macawTools_show.Click += new System.EventHandler(this.macawTools_show_Click);
    // 
    // histogram_show
    // 
    this.histogram_show.Name = "histogram_show";
    this.histogram_show.Size = new System.Drawing.Size(219, 22);
    this.histogram_show.Text = "Histogram";
    this.histogram_show.Click += new System.EventHandler(this.histogram_show_Click);
    // 
    // editTools_show
    // 
    this.editTools_show.Name = "editTools_show";
    this.editTools_show.Size = new System.Drawing.Size(219, 22);
    this.editTools_show.Text = "EditTools";
    this.editTools_show.Click += new System.EventHandler(this.editTools_show_Click);
    // 
    // fileExplorer_show
    // 
    this.fileExplorer_show.Name = "fileExplorer_show";
    this.fileExplorer_show.Size = new System.Drawing.Size(219, 22);
    this.fileExplorer_show.Text = "File Explorer";
    this.fileExplorer_show.Click += new System.EventHandler(this.fileExplorer_show_Click);
    // 
    // fov_show
    // 
    this.fov_show.Name = "fov_show";
    this.fov_show.Size = new System.Drawing.Size(219, 22);
    this.fov_show.Text = "FOV";
    this.fov_show.Click += new System.EventHandler(this.fov_show_Click);
    // 
    // showPalItem
    // 
    this.showPalItem.Checked = true;
    this.showPalItem.CheckState = System.Windows.Forms.CheckState.Checked;
    this.showPalItem.Name = "showPalItem";
    this.showPalItem.Size = new System.Drawing.Size(219, 22);
    this.showPalItem.Text = "Show Palette on Index images";
    this.showPalItem.Click += new System.EventHandler(this.showPalItem_Click);
    // 
    // printItem
    // 
    this.printItem.BackColor = System.Drawing.SystemColors.Control;
    this.printItem.Font = new System.Drawing.Font("Tahoma", 8.25F);
    this.printItem.Name = "printItem";
    this.printItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
    this.printItem.Size = new System.Drawing.Size(41, 18);
    this.printItem.Text = "Print";
    this.printItem.Click += new System.EventHandler(this.printItem_Click);
    // 
    // helpToolStripMenuItem
    // 
    this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.help1,
            this.updates,
            this.About});
    this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
    this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 18);
    this.helpToolStripMenuItem.Text = "Help";
    // 
    // help1
    // 
    this.help1.Name = "help1";
    this.help1.Size = new System.Drawing.Size(163, 22);
    this.help1.Text = "Help";
    this.help1.Click += new System.EventHandler(this.help1_Click);
    // 
    // updates
    // 
    this.updates.Name = "updates";
    this.updates.Size = new System.Drawing.Size(163, 22);
    this.updates.Text = "Check for Updates";
    this.updates.Click += new System.EventHandler(this.help1_Click);
    // 
    // About
    // 
    this.About.Name = "About";
    this.About.Size = new System.Drawing.Size(163, 22);
    this.About.Text = "About PW Macaw";
    this.About.Click += new System.EventHandler(this.help1_Click);
    // 
    // pictureBox1
    // 
    this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
    this.pictureBox1.BackColor = System.Drawing.Color.Black;
    this.pictureBox1.ContextMenuStrip = this.contextMenu;
    this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Cross;
    this.pictureBox1.Location = new System.Drawing.Point(4, 32);
    this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
    this.pictureBox1.Name = "pictureBox1";
    this.pictureBox1.Size = new System.Drawing.Size(600, 332);
    this.pictureBox1.TabIndex = 3;
    this.pictureBox1.TabStop = false;
    this.pictureBox1.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseWheel);
    this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
    this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
    this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
    this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
    this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
    // 
    // contextMenu
    // 
    this.contextMenu.Font = new System.Drawing.Font("Tahoma", 8.25F);
    this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoPopup,
            this.copyPopup,
            this.pastePopup,
            this.pasteInto,
            this.toolStripSeparator4,
            this.cropPopup,
            this.toolStripSeparator5,
            this.showMacawToolsToolStripMenuItem,
            this.histogramToolStripMenuItem,
            this.showEditPopup,
            this.showPrintformPopup,
            this.showFileExplorerPopup,
            this.closeContextItem});
    this.contextMenu.Name = "contextMenu";
    this.contextMenu.Size = new System.Drawing.Size(169, 258);
    // 
    // undoPopup
    // 
    this.undoPopup.Enabled = false;
    this.undoPopup.Image = ((System.Drawing.Image)(resources.GetObject("undoPopup.Image")));
    this.undoPopup.Name = "undoPopup";
    this.undoPopup.Size = new System.Drawing.Size(168, 22);
    this.undoPopup.Text = "Undo";
    this.undoPopup.Click += new System.EventHandler(this.undoItem_Click);
    // 
    // copyPopup
    // 
    this.copyPopup.Image = ((System.Drawing.Image)(resources.GetObject("copyPopup.Image")));
    this.copyPopup.Name = "copyPopup";
    this.copyPopup.Size = new System.Drawing.Size(168, 22);
    this.copyPopup.Text = "Copy";
    this.copyPopup.Click += new System.EventHandler(this.copyItem_Click);
    // 
    // pastePopup
    // 
    this.pastePopup.Image = ((System.Drawing.Image)(resources.GetObject("pastePopup.Image")));
    this.pastePopup.Name = "pastePopup";
    this.pastePopup.Size = new System.Drawing.Size(168, 22);
    this.pastePopup.Text = "Paste";
    this.pastePopup.Click += new System.EventHandler(this.pasteItem_Click);
    // 
    // pasteInto
    // 
    this.pasteInto.Name = "pasteInto";
    this.pasteInto.Size = new System.Drawing.Size(168, 22);
    this.pasteInto.Text = "Paste into Selection";
    this.pasteInto.Click += new System.EventHandler(this.paste_intoItem_Click);
    // 
    // toolStripSeparator4
    // 
    this.toolStripSeparator4.Name = "toolStripSeparator4";
    this.toolStripSeparator4.Size = new System.Drawing.Size(165, 6);
    // 
    // cropPopup
    // 
    this.cropPopup.Name = "cropPopup";
    this.cropPopup.Size = new System.Drawing.Size(168, 22);
    this.cropPopup.Text = "Crop";
    this.cropPopup.Click += new System.EventHandler(this.cropItem_Click);
    // 
    // toolStripSeparator5
    // 
    this.toolStripSeparator5.Name = "toolStripSeparator5";
    this.toolStripSeparator5.Size = new System.Drawing.Size(165, 6);
    // 
    // showMacawToolsToolStripMenuItem
    // 
    this.showMacawToolsToolStripMenuItem.Name = "showMacawToolsToolStripMenuItem";
    this.showMacawToolsToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
    this.showMacawToolsToolStripMenuItem.Text = "MacawTools";
    this.showMacawToolsToolStripMenuItem.Click += new System.EventHandler(this.macawTools_show_Click);
    // 
    // histogramToolStripMenuItem
    // 
    this.histogramToolStripMenuItem.Name = "histogramToolStripMenuItem";
    this.histogramToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
    this.histogramToolStripMenuItem.Text = "Histogram";
    this.histogramToolStripMenuItem.Click += new System.EventHandler(this.histogram_show_Click);
    // 
    // showEditPopup
    // 
    this.showEditPopup.Image = ((System.Drawing.Image)(resources.GetObject("showEditPopup.Image")));
    this.showEditPopup.Name = "showEditPopup";
    this.showEditPopup.Size = new System.Drawing.Size(168, 22);
    this.showEditPopup.Text = "Editform";
    this.showEditPopup.Click += new System.EventHandler(this.editTools_show_Click);
    // 
    // showPrintformPopup
    // 
    this.showPrintformPopup.Image = ((System.Drawing.Image)(resources.GetObject("showPrintformPopup.Image")));
    this.showPrintformPopup.Name = "showPrintformPopup";
    this.showPrintformPopup.Size = new System.Drawing.Size(168, 22);
    this.showPrintformPopup.Text = "Printform";
    this.showPrintformPopup.Click += new System.EventHandler(this.printItem_Click);
    // 
    // showFileExplorerPopup
    // 
    this.showFileExplorerPopup.Name = "showFileExplorerPopup";
    this.showFileExplorerPopup.Size = new System.Drawing.Size(168, 22);
    this.showFileExplorerPopup.Text = "FileExplorer";
    this.showFileExplorerPopup.Click += new System.EventHandler(this.fileExplorer_show_Click);
    // 
    // closeContextItem
    // 
    this.closeContextItem.Name = "closeContextItem";
    this.closeContextItem.Size = new System.Drawing.Size(168, 22);
    this.closeContextItem.Text = "Close Current File";
    this.closeContextItem.Click += new System.EventHandler(this.closeItem_Click);
    // 
    // statusStrip1
    // 
    this.statusStrip1.BackColor = System.Drawing.SystemColors.Control;
    this.statusStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
    this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stat1,
            this.stat2,
            this.stat3,
            this.stat4,
            this.stat5});
    this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
    this.statusStrip1.Location = new System.Drawing.Point(0, 369);
    this.statusStrip1.Name = "statusStrip1";
    this.statusStrip1.Padding = new System.Windows.Forms.Padding(2, 0, 14, 0);
    this.statusStrip1.ShowItemToolTips = true;
    this.statusStrip1.Size = new System.Drawing.Size(612, 22);
    this.statusStrip1.TabIndex = 4;
    this.statusStrip1.Text = "statusStrip1";
    // 
    // stat1
    // 
    this.stat1.AutoSize = false;
    this.stat1.BackColor = System.Drawing.SystemColors.Control;
    this.stat1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
    this.stat1.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
    this.stat1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
    this.stat1.Name = "stat1";
    this.stat1.Size = new System.Drawing.Size(100, 17);
    this.stat1.Text = "0 : 0";
    this.stat1.ToolTipText = "Cursor Position";
    // 
    // stat2
    // 
    this.stat2.AutoSize = false;
    this.stat2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
    this.stat2.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
    this.stat2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
    this.stat2.Name = "stat2";
    this.stat2.Size = new System.Drawing.Size(200, 17);
    this.stat2.Text = "0:0:0";
    this.stat2.ToolTipText = "RGB Values (R%)";
    // 
    // stat3
    // 
    this.stat3.AutoSize = false;
    this.stat3.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
    this.stat3.BorderStyle = System.Windows.Forms.Border3DStyle.Sunken;
    this.stat3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
    this.stat3.Name = "stat3";
    this.stat3.Size = new System.Drawing.Size(200, 17);
    this.stat3.Text = "image size";
    this.stat3.ToolTipText = "Image Size";
    // 
    // stat4
    // 
    this.stat4.AutoSize = false;
    this.stat4.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
    this.stat4.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
    this.stat4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
    this.stat4.DoubleClickEnabled = true;
    this.stat4.Name = "stat4";
    this.stat4.Size = new System.Drawing.Size(80, 17);
    this.stat4.Text = "vscale";
    this.stat4.ToolTipText = "Image Size Ratio";
    this.stat4.Click += new System.EventHandler(this.stat4_Click);
    // 
    // stat5
    // 
    this.stat5.BackColor = System.Drawing.SystemColors.Control;
    this.stat5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
    this.stat5.Font = new System.Drawing.Font("Tahoma", 8F);
    this.stat5.Name = "stat5";
    this.stat5.Size = new System.Drawing.Size(0, 0);
    this.stat5.Spring = true;
    this.stat5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // saveFileDialog1
    // 
    this.saveFileDialog1.Title = "Save Image";
    // 
    // listBox1
    // 
    this.listBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
    this.listBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64))))); 
    this.listBox1.ForeColor = System.Drawing.Color.White; 
    this.listBox1.FormattingEnabled = true;
    this.listBox1.IntegralHeight = false;
    this.listBox1.Items.AddRange(new object[] {
            "                                           PixelWrench for MACAW",
            "",
            "Release Notes;",
            "1.0.1.5 - Added temperature readout to pixel signature function on Histogram form",
            "1.0.1.4 - Added {R%} to R:G:B statusbar panel",
            "1.0.1.3 - Bug fix in batch processing of RGB->Tif & RGB->Jpg",
            "1.0.1.2 - Added R.E locked reflectance write method.",
            "1.0.1.1 - Added Normalized Differential Water Index and Simple Water Index.", 
            "1.0.1.0 - Bug fix in Histogram tool when reading thermal images.",
            "1.0.0.9 - Bug fix in form-resize to prevent lockup.",
            "1.0.0.8 - Bug fix in reading pixel values of zoomed images."});
    this.listBox1.Location = new System.Drawing.Point(164, 24);
    this.listBox1.Name = "listBox1";
    this.listBox1.SelectionMode = System.Windows.Forms.SelectionMode.None;
    this.listBox1.Size = new System.Drawing.Size(448, 163);
    this.listBox1.TabIndex = 5;
    this.listBox1.Visible = false;
    // 
    // FSW
    // 
    this.FSW.EnableRaisingEvents = true;
    this.FSW.SynchronizingObject = this;
    this.FSW.Changed += new System.IO.FileSystemEventHandler(this.FSW_Changed);
    // 
    // label1
    // 
    this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))); 
    this.label1.AutoSize = true;
    this.label1.BackColor = System.Drawing.Color.Transparent;
    this.label1.ForeColor = System.Drawing.Color.Yellow; 
    this.label1.Location = new System.Drawing.Point(28, 346);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(0, 13);
    this.label1.TabIndex = 6;
    this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
    // 
    // Form1
    // 
    this.AllowDrop = true;
    this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.BackColor = System.Drawing.Color.Black;
    this.ClientSize = new System.Drawing.Size(612, 391);
    this.ContextMenuStrip = this.contextMenu;
    this.Controls.Add(this.label1);
    this.Controls.Add(this.statusStrip1);
    this.Controls.Add(this.menuStrip1);
    this.Controls.Add(this.pictureBox1);
    this.Controls.Add(this.listBox1);
    this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.ForeColor = System.Drawing.SystemColors.ControlText;
    this.HelpButton = true;
    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
    this.KeyPreview = true;
    this.MainMenuStrip = this.menuStrip1;
    this.Margin = new System.Windows.Forms.Padding(2, 4, 2, 4);
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = "Form1";
    this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
    this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
    this.Text = "PixelWrench Macaw";
    this.Load += new System.EventHandler(this.Form1_Load);
    this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.Form1_HelpButtonClicked);
    this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
    this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
    this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
    this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyUp);
    this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
    this.Resize += new System.EventHandler(this.Form1_Resize);
    this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
    this.ResizeEnd += new System.EventHandler(this.Form1_ResizeEnd);
    this.menuStrip1.ResumeLayout(false);
    this.menuStrip1.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
    this.contextMenu.ResumeLayout(false);
    this.statusStrip1.ResumeLayout(false);
    this.statusStrip1.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.FSW)).EndInit();
    this.ResumeLayout(false);
    this.PerformLayout();
		
	}


	/// <summary>
	/// Drops the open image completely: every shared bitmap is disposed and nulled, the file names
	/// are emptied and the status panels return to their startup text.
	/// </summary>
	public void closeItem_Click( object sender, System.EventArgs e)
	{

        // dispose preview map
        if ( Talkback.spymap!=null)
        {
            // Each bitmap is nulled after Dispose because the other handlers test these fields for
            // null to decide whether an image is loaded.
            Talkback.spymap.Dispose();
            Talkback.spymap = null;
        }

        if ( Talkback.screenmap!=null)
        {
            Talkback.screenmap.Dispose();
            Talkback.screenmap = null;
        }

        if ( Talkback.mainmap!=null)
        {
            Talkback.mainmap.Dispose();
            Talkback.mainmap = null;
        }

        if ( Talkback.undomap!=null)
        {
            Talkback.undomap.Dispose();
            Talkback.undomap = null;
        }

        // With both names empty, later saves and reloads have no file path to work with.
        Talkback.currentfile = "";
        filename = "";

        if ( multi!=null)
            multi.Dispose();
        // Frame information is cleared so a following single-frame load does not inherit the old
        // frame dimensions.
        fdims = null;
        fdim = null;
        this.Text = "PixelWrench Macaw - ";
        stat1.Text = "0:0";
        stat2.Text = "0 {0%}:0 {0%}:0 {0%}";
        stat3.Text = "image size";
        stat4.Text = "vscale";
        stat5.Text = "";
        // With screenmap now null, the Paint handler returns at once and the box shows only its
        // black background.
        pictureBox1.Invalidate();

    }
	
	/// <summary>
	/// Overwrites the current file in the format chosen by its extension, first copying the file's
	/// metadata and an optional comment onto the in-memory bitmap.
	/// </summary>
	private void simple_save_Click(object sender, System.EventArgs e)
	{
        string ext = null;
        PropertyItem[] parr = null;
        string imgcomment = null;
        int y, x, z;
        ImageCodecInfo[] info;
        System.Drawing.Image image = null;
        byte[] cbyte = null;
        ImageCodecInfo ici = null;
        Encoder enc = null;
        EncoderParameters eps = null;
        EncoderParameter epara = null;
        try
        {
            // With no image loaded there is nothing to write.
            if ( Talkback.mainmap==null) return ;
            ext = System.IO.Path.GetExtension(filename);
            ext = ext.ToLower();
            // An empty extension falls through to Save As; a pasted image sets filename to " ",
            // and GetExtension(" ") returns "", so it lands here.
            if ( String.Compare(ext,"")==0)
            {
                saveItem_Click(sender,e);
            }
            else
            {
                imgcomment = commentBox.Text;

                // The file on disk is opened only to read its existing property items.
                image = Image.FromFile(filename);
                    // get the attached image metadata
                parr = image.PropertyItems ;
                // if some properties exist, update them with current info
                if ( (parr.Length>0) && (ext!=".bmp") && (ext!=".gif") )
                {
                    // override comment metadata if in comment text field
                    if (String.Compare(imgcomment,"")!=0)
                    {
                        // Each character is cast to one byte (its low 8 bits) and a zero
                        // terminator is added; "abc" becomes four bytes, with Len 4.
                        x = 0;
                        cbyte = new byte[imgcomment.Length+1];
                        while(x<imgcomment.Length)
                        {
                            cbyte[x] = (byte)imgcomment[x];
                            x = x + 1;
                        }
                        cbyte[imgcomment.Length] = 0;
                        // The comment reuses the last existing property slot, retagged as Id 800
                        // with type 2 (ASCII), rather than adding a new item.
                        z = parr.Length-1;
                        parr[z].Type = 2;
                        parr[z].Id = 800;
                        parr[z].Len = imgcomment.Length+1;
                        parr[z].Value = cbyte;
                    }

                    // Every property item, including the rewritten comment, is copied onto mainmap
                    // so the save calls below carry it.
                    y = 0;
                    while(y<parr.Length)
                    {
                        // Properties go onto the in-memory bitmap, so the Save calls below write
                        // them into the file.
                        // libgdiplus (Mono) takes no property items; the image is then saved
                        // without them.
                        try { Talkback.mainmap.SetPropertyItem(parr[y]); } catch (NotSupportedException) { }
                        y = y + 1;
                    }
                }
                // reset comment box text
                commentBox.Text = "";
                // Image.FromFile keeps the file locked until disposed, so the reader must be
                // released before mainmap is saved back to the same path.
                image.Dispose();
                // The extension checks are independent ifs; only one can match a normal extension,
                // so one save runs.
                if (ext.EndsWith("bmp") )
                        Talkback.mainmap.Save(filename,ImageFormat.Bmp);

                    if ( ext.EndsWith("jpeg") || ext.EndsWith("jpg") )
                    {
                        // The last encoder whose MIME type ends in "jpeg" is the one used.
                        info = ImageCodecInfo.GetImageEncoders();
                        y = 0;
                        while(y<info.Length)
                        {
                            if (info[y].MimeType.EndsWith("jpeg") )
                                ici = info[y];
                            y = y + 1;
                        }
                        enc = Encoder.Quality;
                        eps = new EncoderParameters(1);
                        // The quality parameter comes from jpeg_qual, which jpegValue_TextChanged
                        // keeps filled.
                        epara = new EncoderParameter(enc,System.Convert.ToInt64(jpeg_qual));
                        eps.Param[0] = epara;
                        Talkback.mainmap.Save(filename,ici,eps);
                    }
                    if ( ext.EndsWith("tif") || ext.EndsWith("tiff") )
                    {
                        info = ImageCodecInfo.GetImageEncoders();
                        y = 0;
                        while(y<info.Length)
                        {
                            if (info[y].MimeType.EndsWith("tiff") )
                                ici = info[y];
                            y = y + 1;
                        }
                        // TIFF output is LZW-compressed.
                        enc = Encoder.Compression;
                        eps = new EncoderParameters(1);
                        epara = new EncoderParameter(enc,(long)EncoderValue.CompressionLZW);
                        eps.Param[0] = epara;
                        // Images flagged as macaw files are written through Mcaw_utils with the
                        // current file and frame position instead of the standard encoder.
                        if ( Talkback.is_macaw )
                            Mcaw_utils.mcaw.WriteNewTif(Talkback.mainmap,Talkback.currentfile,Talkback.currentfile,Talkback.tif_pos);
                        else
                            Talkback.mainmap.Save(filename,ici,eps);
                    }
                    if (ext.EndsWith("gif"))
                        Talkback.mainmap.Save(filename,ImageFormat.Gif);
                    if (ext.EndsWith("wmf"))
                        Talkback.mainmap.Save(filename,ImageFormat.Wmf);
                    if (ext.EndsWith("png"))
                        Talkback.mainmap.Save(filename,ImageFormat.Png);
                }
        }
        catch(Exception pex)
        {
            // Any failure, such as a missing file or a write error, is shown as a message and the
            // method returns normally.
            MessageBox.Show(pex.Message);
        }



	}

    /// <summary>
    /// Puts a file name at the top of the six recent-file entries, moving each enabled entry down
    /// one slot.
    /// </summary>
    private void managemenu( string name)
	{
        // A null name leaves the list unchanged; duplicates are not checked, so reopening a file
        // adds it again.
        if ( name==null) return ;
        // The shift runs from the bottom up so each entry's text is copied down before it is
        // overwritten; with op1 "a" and op2 "b", op3 gets "b", op2 gets "a" and op1 the new name.
        // Whatever op6 held is lost.
        if ( op5.Enabled)
        {
            op6.Visible = true;
            op6.Text = op5.Text;
            op6.Enabled = true;
        }
        if ( op4.Enabled)
        {
            op5.Visible = true;
            op5.Text = op4.Text;
            op5.Enabled = true;
        }
        if ( op3.Enabled)
        {
            op4.Visible = true;
            op4.Text = op3.Text;
            op4.Enabled = true;
        }
        if ( op2.Enabled)
        {
            op3.Visible = true;
            op3.Text = op2.Text;
            op3.Enabled = true;
        }
        if ( op1.Enabled)
        {
            op2.Visible = true;
            op2.Text = op1.Text;
            op2.Enabled = true;
        }
        op1.Text = name;
        op1.Visible = true;
        op1.Enabled = true;
	}


	private void Form1_DragEnter( object sender, System.Windows.Forms.DragEventArgs e)
	{
        // Only file-drop data is accepted, as a copy; anything else gets None, so no drop is
        // delivered.
        if ( e.Data.GetDataPresent( DataFormats.FileDrop) )
            e.Effect = DragDropEffects.Copy;
        else
            e.Effect = DragDropEffects.None;
	}


	/// <summary>
	/// Closes the visible print and edit windows, releases the main and screen bitmaps, then closes
	/// this form and ends the message loop.
	/// </summary>
	private void exitItem_Click( object sender, System.EventArgs e)
	{

    if ( pform!=null )
    {
        if ( pform.Visible) pform.Close();
    }

        if ( eform!=null )
        {
            if ( eform.Visible) eform.Close();
        }

        if ( Talkback.mainmap!=null) Talkback.mainmap.Dispose();
        if ( Talkback.screenmap!=null) Talkback.screenmap.Dispose();
        this.Close();

        // Application.Exit ends the message loop for every open form, not only this one.
        Application.Exit();

	}


	/// <summary>
	/// Draws the screen map stretched over the picture box with the monitor gamma applied, then
	/// draws the magnifier, the selection overlays and the line tool on top.
	/// </summary>
	private void pictureBox1_Paint( object sender, System.Windows.Forms.PaintEventArgs e)
	{

        Graphics pg = null;
        ImageAttributes ia = null;
        Rectangle spyrect;
        Region myreg = null;
        Pen mypen;
        SolidBrush br;
        Pen linepen;
        linepen = null;
        myreg = null;
        br = null;
        mypen = null;

        // No screen map means no image is loaded, so nothing is drawn.
        if (Talkback.screenmap==null) return ;

        pg = e.Graphics;
        pg.Flush(System.Drawing.Drawing2D.FlushIntention.Sync);
        pg.InterpolationMode = Talkback.renderquality;
        pg.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
        pg.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        ia = new System.Drawing.Imaging.ImageAttributes();
        // Talkback.mon_gamma already holds the reciprocal of the typed value, so 2.2 is applied as
        // about 0.4545.
        ia.SetGamma(Talkback.mon_gamma, System.Drawing.Imaging.ColorAdjustType.Bitmap);
        Rectangle sdraw = new Rectangle( 0,0,pictureBox1.Width,pictureBox1.Height);
        pg.DrawImage( Talkback.screenmap, sdraw, 0, 0, Talkback.screenmap.Width, Talkback.screenmap.Height, GraphicsUnit.Pixel, ia);

        // Draw spy
        if (spying)
        {
            // Nearest-neighbour keeps the magnified pixels blocky; the 160x160 view is centred on
            // the pointer, with its label drawn just below it.
            pg.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            spyrect = new Rectangle(now.X-80,now.Y-80,160,160);
            pg.DrawImage( Talkback.spymap,spyrect,0,0,Talkback.spymap.Width,Talkback.spymap.Height, GraphicsUnit.Pixel,ia);
            pg.DrawString(magnifierItem.Text, this.drawFont, this.drawBrush, now.X-80, now.Y+80, this.drawFormat);
        }

        // In move mode everything outside the selection is darkened at alpha 200 to show the area
        // being positioned.
        if ( moving )
        {
            Rectangle rect1 = new Rectangle(0,0,pictureBox1.Width,pictureBox1.Height);
            myreg = new Region(rect1);
            myreg.Exclude(Talkback.select);
            br = new SolidBrush(Color.FromArgb(200, 50, 50, 50));
            // Fill region to screen.
            pg.FillRegion( br, myreg);
        }
        // Outside shift and move modes the selection is only marked with a dotted focus rectangle.
        if (!(shifting || moving) )
        {

            Color fcolor = System.Drawing.Color.Black;
            Color bcolor = System.Drawing.Color.White;
            ControlPaint.DrawFocusRectangle( pg, Talkback.select, bcolor, fcolor);

        }
        // In shift mode the selection is outlined in the highlight colour and the rest is dimmed
        // at the lighter alpha of 160.
        if ( shifting )
        {

            mypen = new Pen(Talkback.color, 2.0f);
            pg.DrawRectangle( mypen, Talkback.select);
            Rectangle rect1 = new Rectangle(0,0,pictureBox1.Width,pictureBox1.Height);
            myreg = new Region(rect1);
            myreg.Exclude(Talkback.select);
            br = new SolidBrush(Color.FromArgb(160, 50, 50, 50));
            // Fill region to screen.
            pg.FillRegion( br, myreg);
        }

        // The line tool draws from the press point to the current pointer position.
        if ( line_tool)
        {
            linepen = new Pen(Talkback.color,1.0f);
            pg.DrawLine( linepen, mdown.X, mdown.Y, now.X, now.Y);
        }
        // Only the GDI objects created in this call are disposed here; the magnifier label objects
        // belong to the form fields.
        ia.Dispose();
        if (myreg != null) myreg.Dispose();
        if (br != null) br.Dispose();
        if (mypen != null) mypen.Dispose();
        if (linepen != null) linepen.Dispose();
	}


	/// <summary>
	/// Records the press, converts it to image coordinates and then either moves the selection,
	/// sets a tool point or starts a new selection.
	/// </summary>
	private void pictureBox1_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e)
	{

        if (Talkback.screenmap==null) return ;

        mdown.X = e.X;
        mdown.Y = e.Y;
        now.X = e.X;
        now.Y = e.Y;

        // Example: vport_x 100, e.X 50, hscale 4 and zoom 2 give image x = 100 + 50*4/2 = 200.
        Talkback.x = (int)(Talkback.vport_x + (float)e.X*Talkback.hscale/(float)Talkback.zoom);
        Talkback.y = (int)(Talkback.vport_y + (float)e.Y*Talkback.vscale/(float)Talkback.zoom);
        // In move mode the selection is centred on the click and clamped inside the box; a
        // 200-wide selection clicked at x 550 in a 600-wide box becomes X 350, then clamps to 400.
        if ( moving)
        {
            Talkback.select.X = e.X - Talkback.select.Width/2;
            if ( Talkback.select.X < 0) Talkback.select.X = 0;
            if ( Talkback.select.X  > pictureBox1.Width-Talkback.select.Width) Talkback.select.X = pictureBox1.Width-Talkback.select.Width;
            Talkback.select.Y = e.Y - Talkback.select.Height/2;
            if ( Talkback.select.Y < 0) Talkback.select.Y = 0;
            if ( Talkback.select.Y  > pictureBox1.Height-Talkback.select.Height) Talkback.select.Y = pictureBox1.Height-Talkback.select.Height;
            this.Cursor = System.Windows.Forms.Cursors.SizeAll;
            pictureBox1.Invalidate();
        }
        else
        {

            // With the line tool only the start point, already stored in mdown, is needed.
            if ((e.Button==System.Windows.Forms.MouseButtons.Left) && (line_tool))
            {
                return ;
            }
            else if ((e.Button==System.Windows.Forms.MouseButtons.Left) && (dist_center))
            {
                // The distortion centre is kept in picture-box coordinates.
                Talkback.distort_source.X = e.X;
                Talkback.distort_source.Y = e.Y;
            }
            else if ((e.Button==System.Windows.Forms.MouseButtons.Left) && (vig_center))
            {
                // The vignette centre is kept as an offset from the screen map's middle; a click
                // at x 400 on a 600-wide map gives 100.
                Talkback.vignette_source.X = e.X - Talkback.screenmap.Width/2;
                Talkback.vignette_source.Y = e.Y - Talkback.screenmap.Height/2;
            }
            else
            {
                // A plain left click starts a zero-size selection at the image coordinates of the
                // press and marks drawing as in progress.
                if (((e.Button==System.Windows.Forms.MouseButtons.Left)))
                {
                    // While shifting, the existing selection is kept for the zoom that is applied
                    // on key release.
                    if (shifting)
                        return ;

                    Talkback.select.X = (int)(Talkback.vport_x +(float)e.X*Talkback.hscale/(float)Talkback.zoom);
                    Talkback.select.Y = (int)(Talkback.vport_y +(float)e.Y*Talkback.vscale/(float)Talkback.zoom);
                    Talkback.select.Width = 0;
                    Talkback.select.Height = 0;
                    drawing = true;
                }
                // If the Display is showing TrueColor, and the Macawtool Tab is on True Color, and auto edit on click
                // Then send left click location to the Macawtool change true color routine
                if ( ( mtform!=null) && (mtform.Visible) && (Talkback.auto_edit==1))
                {
                    int mousex;
                    int mousey;
                    // The same vport plus scaled position conversion as above, passed with the
                    // frame position to the tool form's TRS edit.
                    mousex = (int)(Talkback.vport_x +(float)e.X*Talkback.hscale/(float)Talkback.zoom);
                    mousey = (int)(Talkback.vport_y +(float)e.Y*Talkback.vscale/(float)Talkback.zoom);
                    mtform.macaw_tools_editTRS( mousex, mousey, 0, 0, Talkback.tif_pos);
                }
                pictureBox1.Invalidate();
            }
        }
	}


	/// <summary>
	/// Ends a press: clamps the release point, runs any automatic tool edit, then either finishes a
	/// move or measures the selection and sends the new view to the tool forms.
	/// </summary>
	private void pictureBox1_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e)
	{

        if (Talkback.screenmap==null) return ;

        // A release left of or above the box gives negative coordinates, which are clamped to 0.
        if ( e.X < 0 )
            now.X = 0;
        else
            now.X = e.X;
        if ( e.Y < 0 )
            now.Y = 0;
        else
            now.Y = e.Y;

            // If the Display is showing TrueColor, and the Macawtool Tab is on True Color, and auto edit on drag
            // Send all 6 true color variables to the Macawtool change routine
        if (((mtform!=null) && (mtform.Visible)) )
        {
            // auto_edit selects the routine run on release: 1 with the line tool sends its length
            // and angle, 2 runs the ILS edit, 3 the RE edit and 4 the thermal edit.
            if (( Talkback.auto_edit==1) && line_tool )
            {
                mtform.macaw_tools_editTRS( 0, 0, line_length, line_angle, Talkback.tif_pos);
            }

            if ( ( Talkback.auto_edit==2))
            {
                mtform.macaw_tools_editILS( pictureBox1.Width, pictureBox1.Height, tif_length);
            }

            if ( ( Talkback.auto_edit==3))
            {
                mtform.macaw_tools_editRE( pictureBox1.Width, pictureBox1.Height, tif_length);
            }

            if ( ( Talkback.auto_edit==4))
            {
                mtform.macaw_tools_editThermal( Talkback.tif_pos);
            }

        }
        // A line-tool release stops here, so the selection and its status text stay unchanged.
        if ( line_tool)
        {
            return ;
        }

        // A move only relocates the selection, so the views are refreshed and the size measurement
        // below is skipped.
        if ( moving)
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
            //adjust ScreenMap and display
            if ( ((e.Button == System.Windows.Forms.MouseButtons.Left)) && ( eform!=null) && ( eform.Visible))
                eform.SendtoEdit(Talkback.screenmap);
            pictureBox1.Invalidate();

            if ( ( pform!=null) && ( pform.Visible))
                pform.SendMap( sender, Talkback.screenmap);

            // Forward stats onto histogram by sending select width
            if ((hform!=null) && (hform.Visible))
                hform.SendToHisto(this.pictureBox1.Width, this.pictureBox1.Height, macaw_data[8]);

            return;
        }

        // A click without a drag leaves width 0, which is treated as selecting the whole picture
        // box.
        if ( Talkback.select.Width==0)
        {
            Talkback.select.X = 0;
            Talkback.select.Y = 0;
            Talkback.select.Width = pictureBox1.Width;
            Talkback.select.Height = pictureBox1.Height;
        }

        // Get Stats in Real coordinates
        string[] aspect;
        // The ratio uses picture-box pixels; a 300x200 selection gives "1.50".
        float ratio = (float)Talkback.select.Width/(float)Talkback.select.Height;
        aspect = new string[10];
        float w, h, sx, sy;
        // Selection size in image pixels: width 300 with hscale 2 and zoom 1 gives 600.
        w = Talkback.hscale*(float)Talkback.select.Width/(float)Talkback.zoom;
        aspect[0] = w.ToString("f0");
        aspect[1] = " x ";
        h = Talkback.vscale*(float)Talkback.select.Height/(float)Talkback.zoom;
        aspect[2] = h.ToString("f0");
        aspect[3] = " @ ";
        // The "@" part is the release point converted to image coordinates.
        sx = Talkback.vport_x + (float)now.X*Talkback.hscale/(float)Talkback.zoom;
        aspect[4] = sx.ToString("f0");
        aspect[5] = " x ";
        sy = Talkback.vport_y + (float)now.Y*Talkback.vscale/(float)Talkback.zoom;
        aspect[6] = sy.ToString("f0");
        aspect[7] = "  (";
        aspect[8] = ratio.ToString("f2");
        aspect[9] = ":1)";
        // Produces text such as "600 x 400 @ 812 x 305  (1.50:1)".
        stat3.Text = string.Concat(aspect);

        drawing = false;

        // adjust ScreenMap and display
        if ( ((e.Button == System.Windows.Forms.MouseButtons.Left)) && ( eform!=null) && ( eform.Visible))
            eform.SendtoEdit(Talkback.screenmap);
                // Print and histogram views get the new selection state as well, whichever button
                // was released.
                if ( ( pform!=null) && ( pform.Visible))
            pform.SendMap( sender, Talkback.screenmap);

        // Forward stats onto histogram by sending select width
        if ((hform!=null) && (hform.Visible))
            hform.SendToHisto(this.pictureBox1.Width, this.pictureBox1.Height, macaw_data[8]);

	}


	/// <summary>
	/// Each form repaint also repaints the picture box, re-enables undo while a snapshot exists,
	/// and loads any file handed over through Talkback.remotefile.
	/// </summary>
	private void Form1_Paint( object sender, System.Windows.Forms.PaintEventArgs e)
	{

        pictureBox1.Invalidate();

        if ( Talkback.undomap!=null )
        {
            undoPopup.Enabled = true;
            undoItem.Enabled = true;
        }

        // A pending remote file is loaded through the first recent-file entry, then the field is
        // cleared so it loads only once.
        if ( Talkback.remotefile!="")
        {
            Talkback.currentfile = Talkback.remotefile;
            op1.Text = Talkback.remotefile;
            op1_Click(op1,null);
            Talkback.remotefile = "";
        }


	}


	/// <summary>
	/// While resizing, the picture box keeps the image aspect: its height is the form height minus
	/// 96 and its width follows from the aspect.
	/// </summary>
	private void Form1_Resize( object sender, System.EventArgs e)
	{

        if (Talkback.mainmap==null) return ;
        // force pictureBox width to match image aspect
        scale = (float)Talkback.mainmap.Width/(float)Talkback.mainmap.Height;
        // landscape: set picbox height, set width to match aspect
        pictureBox1.Height = this.Height - 96;
        // Example: a 4000x3000 image (aspect 1.333) in a form 696 high gives a 600x800 box, vscale
        // 5 and stat4 "0.200".
        pictureBox1.Width =  (int)((float)pictureBox1.Height*scale);

        // Only vscale is updated during the drag; hscale and the screen map are rebuilt once in
        // Form1_ResizeEnd.
        Talkback.vscale = (float)Talkback.mainmap.Height/(float)pictureBox1.Height;
        //Hscale should not change from resize
        float tsiz1 = 1/Talkback.vscale;
        stat4.Text = tsiz1.ToString("f3");
        object[] aspect;
        aspect = new object[6];
        aspect[0] = Talkback.mainmap.Width;
        aspect[1] = " x ";
        aspect[2] = Talkback.mainmap.Height;
        aspect[3] = "  (";
        aspect[4] = scale.ToString("f2");
        aspect[5] = ":1)";
        stat3.Text = string.Concat(aspect);
	}


	/// <summary>
	/// Completes a resize: recomputes both scale factors and the status text, resets the selection
	/// and tool centres, rebuilds the screen map and narrows the form to the picture box.
	/// </summary>
	private void Form1_ResizeEnd( object sender, System.EventArgs e)
	{

        if (Talkback.mainmap==null) return ;
        scale = (float)Talkback.mainmap.Width/(float)Talkback.mainmap.Height;

        Talkback.vscale = (float)Talkback.mainmap.Height/(float)pictureBox1.Height;
        Talkback.hscale = (float)Talkback.mainmap.Width/(float)pictureBox1.Width;

        object[] aspect;
        aspect = new object[6];
        aspect[0] = Talkback.mainmap.Width;
        aspect[1] = " x ";
        aspect[2] = Talkback.mainmap.Height;
        aspect[3] = "  (";
        aspect[4] = scale.ToString("f2");
        aspect[5] = ":1)";
        float tsiz1 = 1/Talkback.vscale;
        stat4.Text = tsiz1.ToString("f3");
        stat3.Text = string.Concat(aspect);


        Talkback.select.X = 0;
        Talkback.select.Y = 0;
        Talkback.select.Width = pictureBox1.Width;
        Talkback.select.Height = pictureBox1.Height;
        // resizing is cleared before MakeScreenMap, which returns without drawing while the flag
        // is set.
        resizing = false;
        MakeScreenMap();


        // The distortion centre is read from the rebuilt screen map, so this must follow
        // MakeScreenMap.
        Talkback.distort_source.X = Talkback.screenmap.Width/2;
        Talkback.distort_source.Y = Talkback.screenmap.Height/2;
        Talkback.vignette_source.X = 0;
        Talkback.vignette_source.Y = 0;
        // Reapplies the scale percentage handler so values that depend on the new layout are
        // refreshed.
        paste_transparency_TextChanged(scale_val,e);
        // The extra 25 pixels cover the form border around the picture box.
        this.Width = pictureBox1.Width+25;
        pictureBox1.Invalidate();

	}


	/// <summary>
	/// Resizes the window so the image is shown at full size if it fits on the screen, or otherwise
	/// at the largest size that keeps its aspect. The constants 96 and 20 to 28 are the vertical
	/// and horizontal space taken by the menus, status bar and borders.
	/// </summary>
	private void stat4_Click(object sender, System.EventArgs e)
	{

    int width = default, height = default;

        if (Talkback.mainmap==null) return ;

        // No SuspendLayout here: Mono then lays the picture box out again from stale anchor distances.

        float asp1;
        // Screen aspect; comparing it to the image aspect decides whether height or width is the
        // limit.
        asp1 = (float)scr.Width/(float)scr.Height;
        // An image that cannot fit from the current position moves the window to the left or top
        // edge.
        if ( Talkback.mainmap.Width+20>scr.Width) this.Left = 0;
        if ( Talkback.mainmap.Height+96>scr.Height) this.Top = 0;

        // A screen wider than the image (by aspect) is limited by height, otherwise by width. Equal
        // aspects take the height branch.
        if (asp1>=scale)
        {
            if ( Talkback.mainmap.Height+96>scr.Height)
                height = scr.Height;
            else
                height = Talkback.mainmap.Height+96;
            // Example: a 1920x1080 screen and a 4000x3000 image take this branch with height 1080
            // and width (1080-96)*1.333+20 = 1332.
            width = (int)((float)(height-96)*scale+20);
        }
        else if (asp1<scale)
        {
            if ( Talkback.mainmap.Width+20>scr.Width)
                width = scr.Width;
            else
                width = Talkback.mainmap.Width+20;
            height = (int)((float)(width-20)/scale+96);
        }

        // Only when the computed size is within a few pixels of the image and smaller than the
        // screen is the exact image size used; a 400x300 image gives a 425x396 window and a 1:1
        // display.
        if (height<=Talkback.mainmap.Height+98&&height<scr.Height&&width<=Talkback.mainmap.Width+28&&width<scr.Width)
        {
            this.Height = Talkback.mainmap.Height + 96;
            this.Width = Talkback.mainmap.Width + 25;
        }
        else
        {
            this.Height = height;
            this.Width = width;
        }
        // The picture box fills the form minus the same chrome allowances.
        pictureBox1.Height = this.Height - 96;
        pictureBox1.Width =  this.Width - 25;

        Talkback.vscale = (float)Talkback.mainmap.Height/(float)pictureBox1.Height;
        Talkback.hscale = (float)Talkback.mainmap.Width/(float)pictureBox1.Width;
        stat4.Text = (1/Talkback.vscale).ToString("f3");
        // adjust TRS reset
        Talkback.select.X = 0;
        Talkback.select.Y = 0;
        Talkback.select.Width = pictureBox1.Width;
        Talkback.select.Height = pictureBox1.Height;
        MakeScreenMap();
        Talkback.distort_source.X = Talkback.screenmap.Width/2;
        Talkback.distort_source.Y = Talkback.screenmap.Height/2;
        Talkback.vignette_source.X = 0;
        Talkback.vignette_source.Y = 0;
        pictureBox1.Invalidate();

    }



    /// <summary>
    /// Any key release ends the modifier-driven modes; a pending shift zoom is applied first by
    /// moving the viewport to the selection's corner.
    /// </summary>
    private void Form1_KeyUp( object sender, System.Windows.Forms.KeyEventArgs e)
    {

        // release shifting and apply the selected zoom
        if ((Talkback.mainmap!=null) && shifting && shift_zoom>1)
        {
            Talkback.zoom = shift_zoom;
            // The viewport origin is the selection's fraction of the box times the image size: X
            // 150 in a 600-wide box over a 4000-wide image gives vport_x 1000.
            Talkback.vport_x = (float)Talkback.select.X/(float)pictureBox1.Width*(float)Talkback.mainmap.Width;
            Talkback.vport_y = (float)Talkback.select.Y/(float)pictureBox1.Height*(float)Talkback.mainmap.Height;
            // MakeScreenMap now draws the region of mainmap that starts at the viewport and is
            // 1/zoom of its size.
            MakeScreenMap(); // at new level....
            // Reset select to default
            Talkback.select.X = 0;
            Talkback.select.Y = 0;
            Talkback.select.Width = pictureBox1.Width;
            Talkback.select.Height = pictureBox1.Height;
            shift_zoom = 0;
            if ( ( eform!=null) && ( eform.Visible))
                eform.SendtoEdit(Talkback.screenmap);
            if ( ( pform!=null) && ( pform.Visible))
                pform.SendMap( sender, Talkback.screenmap);
        }

        if ( eform!=null && eform.Visible )
        {
            // Tells the edit form that Ctrl is no longer held.
            eform.ctrl = false;
        }

        // All of these modes clear on any key, not only the key that started them.
        shifting = false;
        moving = false;
        dist_center = false;
        line_tool = false;
        spying=false;
        sampling=false;
        pictureBox1.Invalidate();
        this.Cursor = System.Windows.Forms.Cursors.Cross;
        // Forward stats onto histogram by sending select width
        if ((hform!=null) && (hform.Visible))
            hform.SendToHisto(this.pictureBox1.Width, this.pictureBox1.Height, macaw_data[8]);

        // The magnifier label objects are disposed here on every key release.
        if ( this.drawBrush!=null )
        {
            this.drawBrush.Dispose();
        }

        if ( this.drawFormat!=null )
        {
            this.drawFormat.Dispose();
        }

        if ( this.drawFont!=null )
        {
            this.drawFont.Dispose();
        }

    }

    /// <summary>
    /// Opens a print window for the current screen map; nothing happens without an image or while a
    /// print window is visible.
    /// </summary>
    private void printItem_Click( object sender, System.EventArgs e)
    {

        if ( Talkback.mainmap == null)
        {
            return ;
        }
        // Print Form doesnt need pif_set_path because Map is already set in seperate bitmap
        if (( pform== null) || !pform.Visible)
        {
            pform = new Printform( this_dir);
            pform.Owner = this;
            pform.Show();
            pform.SendMap( sender, Talkback.screenmap);
        }

    }



    /// <summary>
    /// Toggles the check mark and applies it to a visible edit form: with it checked, pixels in the
    /// system Control colour become see-through, and Color.Empty turns that off.
    /// </summary>
    private void transEdit_Click( object sender, System.EventArgs e)
    {
        if ( transEdit.Checked)
            transEdit.Checked = false;
        else
            transEdit.Checked = true;

        if ((eform!=null) && ( eform.Visible && transEdit.Checked))
        {
            eform.TransparencyKey = System.Drawing.SystemColors.Control;
        }
        if ((eform!=null) && ( eform.Visible && transEdit.Checked==false))
        {
            eform.TransparencyKey = Color.Empty;
        }
    }

    /// <summary>
    /// Copies the selected part of the image at full resolution to the clipboard.
    /// </summary>
    private void copyItem_Click( object sender, System.EventArgs e)
    {
        Bitmap temp= null;
        int x, y, w, h;
    // Copy routine for whole image clipboard

        if (Talkback.mainmap==null) return ;
        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        try
        {
            // The selection is converted from picture-box to image coordinates, as the crop and
            // filter commands also do.
            y =(int)(Talkback.vport_y + (float)Talkback.select.Y*Talkback.vscale/(float)Talkback.zoom);
            x= (int)(Talkback.vport_x + (float)Talkback.select.X*Talkback.hscale/(float)Talkback.zoom);
            w = (int)((float)Talkback.select.Width*Talkback.hscale/(float)Talkback.zoom);
            h = (int)((float)Talkback.select.Height*Talkback.vscale/(float)Talkback.zoom);
            // If the select rect is the maximum and wide/tall enough to accomodate viewport, full image is saved
            if ( ( Talkback.select.X==0 )&& (Talkback.select.Width>=Talkback.screenmap.Width ))
            {
                x = 0;
                w = Talkback.mainmap.Width;
            }
            if ( ( Talkback.select.Y==0 )&& (Talkback.select.Height>=Talkback.screenmap.Height ))
            {
                y = 0;
                h = Talkback.mainmap.Height;
            }
            Rectangle rect1 = new Rectangle( x, y,w, h);
            // Clone keeps the image's pixel format; a rectangle outside the image raises an error,
            // which the catch below shows.
            temp = Talkback.mainmap.Clone( rect1, Talkback.mainmap.PixelFormat);
            Clipboard.Clear();
            Clipboard.SetImage(temp);
            temp.Dispose();
        }
        catch(Exception ex)
        {
            System.Windows.Forms.MessageBox.Show(ex.Message);
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
        // The cursor is restored on both the success and failure paths.
        this.Cursor = System.Windows.Forms.Cursors.Default;

    }


    /// <summary>
    /// Replaces the open image with the clipboard bitmap, converted to 24 bits per pixel, and
    /// resets zoom, viewport, layout and file state.
    /// </summary>
    private void pasteItem_Click(object sender, System.EventArgs e)
    {
        object[] aspect;

        Bitmap temp= null;
        Graphics blit;

    temp = null;
    blit = null;
    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
    try
    {
        IDataObject iData = Clipboard.GetDataObject();
        // With no bitmap on the clipboard nothing is pasted and the open image keeps its name.
        if (iData.GetDataPresent(DataFormats.Bitmap, true))
        {
            if (Talkback.mainmap!=null)
            {
                // The snapshot is taken before mainmap is disposed, so Undo brings back the image
                // that was open before the paste.
                MakeUndo();
                Talkback.mainmap.Dispose();
            }
            if (Talkback.screenmap!=null)
            {
                Talkback.screenmap.Dispose();
            }
            Bitmap clip = (Bitmap)iData.GetData( DataFormats.Bitmap, true);
            // The clipboard bitmap is copied, and released, so the image does not depend on the
            // clipboard data afterward.
            temp = new Bitmap(clip);
            clip.Dispose();
            // Drawing into a new 24bpp bitmap makes every pasted image 24bppRgb, the only format
            // rotate and scale accept.
            Talkback.mainmap = new Bitmap( temp.Width, temp.Height,PixelFormat.Format24bppRgb);
            blit = Graphics.FromImage(Talkback.mainmap);
            blit.DrawImage( temp, 0, 0, temp.Width, temp.Height);

            temp.Dispose();
            blit.Dispose();
        }
        else
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
            return ;
        }
        scale = (float)Talkback.mainmap.Width/(float)Talkback.mainmap.Height;
        // set picbox height, set width to match aspect
        pictureBox1.Height = this.Height - 96;
        // Picture box height follows the form and width follows the new image aspect.
        pictureBox1.Width =  (int)((float)pictureBox1.Height*scale);

        Talkback.vscale = (float)Talkback.mainmap.Height/(float)pictureBox1.Height;
        float tsiz = 1/Talkback.vscale;
        stat4.Text = tsiz.ToString("f3");
        aspect = new object[6];
        aspect[0] = Talkback.mainmap.Width;
        aspect[1] = " x ";
        aspect[2] = Talkback.mainmap.Height;
        aspect[3] = "  (";
        aspect[4] = scale.ToString("f2");
        aspect[5] = ":1)";
        stat3.Text = string.Concat(aspect) ;
        // ResizeEnd resets the selection and rebuilds the screen map. Zoom and viewport are set
        // before it, so its screen map shows the whole new image.
        Talkback.zoom = 1;
        Talkback.vport_x = 0;
        Talkback.vport_y = 0;
        Form1_ResizeEnd(sender,e);
        // filename " " has no extension, so a later Save goes to Save As; is_macaw false means
        // TIFF saves use the standard encoder.
        filename = " ";
        Talkback.currentfile = "";
        Talkback.is_macaw = false;
        Talkback.bits = 24;
        stat5.Text = "";
        this.Text = "PixelWrench Macaw - Clipboard Image";
        // Reapplies the scale percentage handler so it reflects the new image.
        paste_transparency_TextChanged(scale_val,e);
    }
    catch(Exception ex)
    {
        System.Windows.Forms.MessageBox.Show(ex.Message);
        this.Cursor = System.Windows.Forms.Cursors.Default;
    }
    this.Cursor = System.Windows.Forms.Cursors.Default;

    }

    /// <summary>
    /// Restores the single undo snapshot as the main image; the snapshot is then discarded and Undo
    /// disabled until the next MakeUndo.
    /// </summary>
    private void undoItem_Click(object sender, System.EventArgs e)
    {

        object[] aspect;

        if ( Talkback.undomap==null) return ;
        // Aspect of the image being replaced, kept to find out whether the restored image changed
        // shape.
        float asp = (float)Talkback.mainmap.Width/(float) Talkback.mainmap.Height;
        undoPopup.Enabled = false;
        undoItem.Enabled = false;
        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        if ( Talkback.mainmap!=null) Talkback.mainmap.Dispose();
        PixelFormat fmt = Talkback.undomap.PixelFormat;
        Rectangle rect1 = new Rectangle(0,0,Talkback.undomap.Width,Talkback.undomap.Height);
        // Clone in the snapshot's own format, so a palettized snapshot comes back palettized.
        Talkback.mainmap = Talkback.undomap.Clone(rect1,fmt);
        Talkback.undomap.Dispose();
        Talkback.undomap = null;
        scale = (float)Talkback.mainmap.Width/(float)Talkback.mainmap.Height;
        pictureBox1.Height = this.Height - 96;
        pictureBox1.Width =  (int)((float)pictureBox1.Height*scale);
        // got stuck due to scale change only
        if ( scale!=asp )
        {
            pictureBox1.Height = this.Height - 96;
            pictureBox1.Width =  (int)((float)pictureBox1.Height*scale);
            Form1_ResizeEnd(sender,e);
        }
        // reset TRS
        Talkback.select.X = 0;
        Talkback.select.Y = 0;
        Talkback.select.Width = pictureBox1.Width;
        Talkback.select.Height = pictureBox1.Height;
        Talkback.vscale = (float)Talkback.mainmap.Height/(float)pictureBox1.Height;
        Talkback.hscale = (float)Talkback.mainmap.Width/(float)pictureBox1.Width;
        aspect = new object[6];
        aspect[0] = Talkback.mainmap.Width;
        aspect[1] = " x ";
        aspect[2] = Talkback.mainmap.Height;
        aspect[3] = "  (";
        aspect[4] = scale.ToString("f2");
        aspect[5] = ":1)";
        stat3.Text = string.Concat(aspect);
        float tsiz = 1/Talkback.vscale;
        stat4.Text = tsiz.ToString("f3");
        MakeScreenMap();
        this.Cursor = System.Windows.Forms.Cursors.Default;
        pictureBox1.Invalidate();
        if ((eform!=null) && ( eform.Visible))
            eform.SendtoEdit(Talkback.screenmap);
        paste_transparency_TextChanged(scale_val,e);
    }

    /// <summary>
    /// Cuts the image down to the current selection, converted to image pixels, and redisplays it
    /// unzoomed.
    /// </summary>
    private void cropItem_Click(object sender, System.EventArgs e)
    {
        object[] aspect;

        Bitmap temp= null;

        if (Talkback.mainmap==null) return ;
        // Undo Crop it saved
        MakeUndo();

        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        int x, y, w, h;
        // Example: vport 0, zoom 1 and both scales 2 turn selection (100,50,300,200) into image
        // rectangle (200,100,600,400).
        y = (int)(Talkback.vport_y + (float)Talkback.select.Y*Talkback.vscale/(float)Talkback.zoom);
        x= (int)(Talkback.vport_x + (float)Talkback.select.X*Talkback.hscale/(float)Talkback.zoom);
        w = (int)((float)Talkback.select.Width*Talkback.hscale/(float)Talkback.zoom);
        h = (int)((float)Talkback.select.Height*Talkback.vscale/(float)Talkback.zoom);

        PixelFormat fmt = Talkback.mainmap.PixelFormat;

        Rectangle rect1 = new Rectangle(x,y,w,h);

        temp = Talkback.mainmap.Clone(rect1,fmt);
        Talkback.mainmap.Dispose();
        Rectangle rect2 = new Rectangle(0,0,temp.Width,temp.Height);
        // The cropped area is copied once more into a bitmap of exactly its own size, then the
        // intermediate bitmap is released.
        Talkback.mainmap = temp.Clone(rect2,fmt);
        temp.Dispose();
        scale = (float)Talkback.mainmap.Width/(float)Talkback.mainmap.Height;
        pictureBox1.Height = this.Height - 96;
        pictureBox1.Width =  (int)((float)pictureBox1.Height*scale);
        Talkback.vscale = (float)Talkback.mainmap.Height/(float)pictureBox1.Height;
        float tsiz1 = 1/Talkback.vscale;
        stat4.Text = tsiz1.ToString("f3");
        aspect = new object[6];
        aspect[0] = Talkback.mainmap.Width;
        aspect[1] = " x ";
        aspect[2] = Talkback.mainmap.Height;
        aspect[3] = "  (";
        aspect[4] = scale.ToString("f2");
        aspect[5] = ":1)";
        stat3.Text = string.Concat(aspect);

        // Zoom and viewport are reset before Form1_ResizeEnd so the screen map shows the whole
        // cropped image.
        Talkback.zoom = 1;
        Talkback.vport_x = 0;
        Talkback.vport_y = 0;
        this.Cursor = System.Windows.Forms.Cursors.Default;

        Form1_ResizeEnd(sender,e);

    }

    /// <summary>
    /// Mirrors the whole image in place; both flip items share this handler and are told apart by
    /// sender.
    /// </summary>
    private void vert_flip_Click(object sender, System.EventArgs e)
    {
        // Rotate Flip
        if (Talkback.mainmap==null) return ;

        MakeUndo();

        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        if (sender==horz_flip)
        {
            Talkback.mainmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }
        if (sender==vert_flip)
        {
            // Rotating 180 degrees and then mirroring on X gives a vertical mirror.
            Talkback.mainmap.RotateFlip(RotateFlipType.Rotate180FlipX);
        }
        // The size is unchanged, so only the screen map is rebuilt and no layout pass is needed.
        MakeScreenMap();
        this.Cursor = System.Windows.Forms.Cursors.Default;
        pictureBox1.Invalidate();

    }

    /// <summary>
    /// Rotates the whole image by the entered angle onto a larger black canvas that holds the
    /// rotated corners, then redisplays it unzoomed. Only 24bpp images are handled.
    /// </summary>
    private void rotateItem_Click(object sender, System.EventArgs e)
    {
        Bitmap rotate_map = null;
        object[] aspect;
        Graphics g = null;
        double angle;
        System.Drawing.Drawing2D.Matrix mx = null;
        double cos;
        double sin;
        SolidBrush br = null;

        if ( Talkback.mainmap==null) return ;
        if (Talkback.mainmap.PixelFormat != PixelFormat.Format24bppRgb)
        {
            MessageBox.Show("Not enabled for palettized images","", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return ;
        }
        MakeUndo();
        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        float cx, cy;
        Rectangle source;
        Rectangle target;
            // The angle is read in degrees; after a line-tool drag the measured line angle is used
            // instead and the tool is switched off.
            angle = System.Convert.ToDouble(rot_val.Text);
            // if line tool is made, use the delta angle kludge
            if (line_tool)
            {
                angle = line_angle;
                line_tool = false;
            }
            cos = Math.Cos(angle*(Math.PI/180));
            sin = Math.Sin(angle*(Math.PI/180));
            PixelFormat fmt = Talkback.mainmap.PixelFormat;
            PointF pt;
            // new bitmap data
            rotate_map = new Bitmap(((int)(Math.Abs(Talkback.mainmap.Width*cos)+ ((int)Math.Abs(Talkback.mainmap.Height*sin)))), ((int)(Math.Abs(Talkback.mainmap.Width*sin)+(int)Math.Abs(Talkback.mainmap.Height*cos))), PixelFormat.Format24bppRgb);
            // Offsets that centre the source on the canvas: (494-400)/2 = 47 and (494-300)/2 = 97
            // in the 45-degree example.
            cx = (rotate_map.Width - Talkback.mainmap.Width) >> 1;
            cy = (rotate_map.Height - Talkback.mainmap.Height) >> 1;
            g = Graphics.FromImage(rotate_map);
            br = new SolidBrush(Color.Black);
            g.FillRectangle( br, 0, 0, rotate_map.Width, rotate_map.Height);
            mx = new System.Drawing.Drawing2D.Matrix();
            pt = new PointF(rotate_map.Width>>1,rotate_map.Height>>1);
            // Rotation is about the canvas centre; TranslateTransform is prepended by default, so
            // the image is first centred and then rotated.
            mx.RotateAt((float)angle, pt);
            g.Transform = mx;
            g.TranslateTransform( cx, cy);

            source = new Rectangle(0, 0, Talkback.mainmap.Width, Talkback.mainmap.Height);
            target = new Rectangle(0, 0, Talkback.mainmap.Width, Talkback.mainmap.Height);
            g.DrawImage(Talkback.mainmap,target,source,GraphicsUnit.Pixel);
            g.Dispose();

            Talkback.mainmap.Dispose();
            Rectangle rect1 = new Rectangle(0, 0, rotate_map.Width, rotate_map.Height);
            // The result is cloned back to the original pixel format, which is 24bpp because of
            // the check above.
            Talkback.mainmap = rotate_map.Clone(rect1,fmt);
            rotate_map.Dispose();
            scale = (float)Talkback.mainmap.Width/(float)Talkback.mainmap.Height;
            pictureBox1.Height = this.Height - 96;
            pictureBox1.Width =  (int)((float)pictureBox1.Height*scale);
            Talkback.vscale = (float)Talkback.mainmap.Height/(float)pictureBox1.Height;
            float tsiz1 = 1/Talkback.vscale;
            stat4.Text = tsiz1.ToString("f3");
            aspect = new object[6];
            aspect[0] = Talkback.mainmap.Width;
            aspect[1] = " x ";
            aspect[2] = Talkback.mainmap.Height;
            aspect[3] = "  (";
            aspect[4] = scale.ToString("f2");
            aspect[5] = ":1)";
            stat3.Text = string.Concat(aspect);

            Talkback.zoom = 1;
            Talkback.vport_x = 0;
            Talkback.vport_y = 0;
            this.Cursor = System.Windows.Forms.Cursors.Default;

            // Zoom and viewport were reset first, so the layout pass shows the whole rotated
            // image.
            Form1_ResizeEnd(sender,e);
            paste_transparency_TextChanged(scale_val,e);

    }

    /// <summary>
    /// Resamples the whole image by the percentage in scale_val with high-quality bicubic
    /// filtering; only 24bpp images are handled.
    /// </summary>
    private void scaleItem_Click(object sender, System.EventArgs e)
    {
        Bitmap scale_map = null;
        Graphics g = null;

        if ( Talkback.mainmap==null) return ;
        if (Talkback.mainmap.PixelFormat != PixelFormat.Format24bppRgb)
        {
            MessageBox.Show("Not enabled for palettized images","", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return ;
        }
        // The percentage becomes a factor: 50 gives 0.5, turning 4000x3000 into 2000x1500.
        double factor = (System.Convert.ToDouble(this.scale_val.Text)/100.0);
        MakeUndo();
    // Scale routine for Bicubic interpolation
        Rectangle source;
        Rectangle target;
        PixelFormat fmt = Talkback.mainmap.PixelFormat;
        scale_map = new Bitmap( ((int)((float)Talkback.mainmap.Width*factor)), ((int)((float)Talkback.mainmap.Height*factor)
           ), PixelFormat.Format24bppRgb);

        g = Graphics.FromImage(scale_map);
        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
        source = new Rectangle(0, 0, Talkback.mainmap.Width, Talkback.mainmap.Height);
        target = new Rectangle(0, 0, scale_map.Width, scale_map.Height);
        g.DrawImage(Talkback.mainmap,target,source,GraphicsUnit.Pixel);
        g.Dispose();

        Talkback.mainmap.Dispose();
        Rectangle rect1 = new Rectangle(0, 0, scale_map.Width, scale_map.Height);
        Talkback.mainmap = scale_map.Clone(rect1,fmt);
        scale_map.Dispose();
        // Zoom and viewport are reset before ResizeEnd, so its screen map shows the whole image.
        Talkback.zoom = 1;
        Talkback.vport_x = 0;
        Talkback.vport_y = 0;
        // Form1_ResizeEnd rebuilds the layout, selection and screen map for the new size.
        Form1_ResizeEnd(sender,e);
        scale = (float)Talkback.mainmap.Width/(float)Talkback.mainmap.Height;

        this.Cursor = System.Windows.Forms.Cursors.Default;

    }


    /// <summary>
    /// Runs a named method from a plugin assembly on a bitmap and region, passing nine values in a
    /// fixed order that the target method must match. The method name is matched without regard to
    /// case, and exceptions from loading or invoking pass to the caller.
    /// </summary>
    public void CallDLL(string thedll, string op,Bitmap amap,Rectangle arect,Region myreg,int param1, int param2, bool r,bool g, bool b, bool ctrl)
    {
        object[] args = null;
        Type[] types;
        object o;
        Assembly a = null;
        types = null;
        o = null;

        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

        // Send map into the edittools, as well as the selected rectangle with which the edittools dll should operate
        args = new object[9];
        args[0] = amap;
        args[1] = arect ;
        args[2] = myreg;
        args[3] = param1 ;
        args[4] = param2 ;  // spare data
        args[5] = r ;    // 'r
        args[6] = g ;     // 'g
        args[7] = b ;    // 'b
        args[8] = ctrl ;   // ctrl key held down
        // now we have an assembly object with each module in
        a = Assembly.LoadFrom( thedll);
        // now we have an array of in-assembly modules each serviceable
        types = a.GetTypes();
        // Create 'o' with first class in the module (should have only one)
        o = Activator.CreateInstance(types[0]);
        // Using the first internal class (#0), call it's DLL function
        types[0].InvokeMember(op,BindingFlags.IgnoreCase|BindingFlags.DeclaredOnly|BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.InvokeMethod,null,o,args);


        this.Cursor = System.Windows.Forms.Cursors.Default;

    }

    /// <summary>
    /// Two-bitmap form of CallDLL with seven arguments; unlike CallDLL, the method name here must
    /// match in case.
    /// </summary>
    public void CallDLL2(string thedll, string op,Bitmap amap,Bitmap amap2, Rectangle arect, Region myreg, bool r,bool g, bool b)
    {
        object[] args = null;
        Type[] types;
        object o;
        Assembly a = null;
        types = null;
        o = null;

        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

        // Send map into the edittools, as well as the selected rectangle with which the edittools dll should operate
        args = new object[7];
        args[0] = amap;
        args[1] = amap2;
        args[2] = arect ;
        args[3] = myreg;
        args[4] = r ;    // 'r
        args[5] = g ;     // 'g
        args[6] = b ;    // 'b
        // now we have an assembly object with each module in
        a = Assembly.LoadFrom( thedll);
        // now we have an array of in-assembly modules each serviceable
        types = a.GetTypes();
        // Create 'o' with first class in the module (should have only one)
        o = Activator.CreateInstance(types[0]);
        // Using the first internal class (#0), call it's DLL function
        types[0].InvokeMember(op, BindingFlags.DeclaredOnly|BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.InvokeMethod,null,o,args);

        this.Cursor = System.Windows.Forms.Cursors.Default;
    }

    // Function that creates the map that goes on the useroutput picture box.
    //

    private void MakeScreenMap()
    {
        // Creates the display bitmap at the picture box's size from the visible part of mainmap;
        // mainmap must be loaded before this is called.
        Graphics dcs = null;
        // Skipped while a resize is in progress; Form1_ResizeEnd clears the flag and then calls
        // this.
        if (resizing) return ;
        if ( Talkback.screenmap!= null) Talkback.screenmap.Dispose();
        Talkback.screenmap = new Bitmap( pictureBox1.Width,pictureBox1.Height,PixelFormat.Format24bppRgb);
        dcs = Graphics.FromImage(Talkback.screenmap);
        dcs.InterpolationMode = Talkback.renderquality;
        Rectangle rect1;
        // The source is the viewport corner with the image size integer-divided by zoom: 4000x3000
        // at zoom 2 with vport (1000,500) draws (1000,500,2000,1500) stretched over the box.
        Rectangle rect2 = new Rectangle((int)Talkback.vport_x,(int)Talkback.vport_y,
            Talkback.mainmap.Width/Talkback.zoom,Talkback.mainmap.Height/Talkback.zoom);

        rect1 = new Rectangle(0,0,pictureBox1.Width,pictureBox1.Height);
        dcs.DrawImage(Talkback.mainmap,rect1,rect2,GraphicsUnit.Pixel);
        dcs.Dispose();
        dcs = null;

    }

    // Function that creates the undo map when Changes are about to happen to the DIB
    //

    private void MakeUndo()
    {
        // Only one level of undo is kept, so any older snapshot is released first; mainmap must
        // not be null, and every caller checks that.
        if ( Talkback.undomap!= null) Talkback.undomap.Dispose();
        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        Talkback.undomap = null;
        PixelFormat fmt = Talkback.mainmap.PixelFormat;
        Rectangle rect1 = new Rectangle(0,0,Talkback.mainmap.Width,Talkback.mainmap.Height);
        // A full clone in the same pixel format, so undoing brings the image back exactly.
        Talkback.undomap =  Talkback.mainmap.Clone(rect1,fmt);
        this.Cursor = System.Windows.Forms.Cursors.Default;
        // Both undo menu items are enabled once a snapshot exists.
        undoPopup.Enabled = true;
        undoItem.Enabled = true;


    }

    /// <summary>
    /// Stores the reciprocal of the entered gamma for the Paint handler; 2.2 becomes about 0.4545.
    /// </summary>
    private void monGamma_Click(object sender, System.EventArgs e)
    {
    // use the 1/gamma divisor value for the display gamma
        Talkback.mon_gamma = (float) (1f/System.Convert.ToDouble(this.monGammaValue.Text));
        // Zero or negative values reset both the text and the stored gamma to 1; zero first yields
        // infinity from the division above, which this then replaces.
        if (System.Convert.ToDouble(this.monGammaValue.Text)<=0)
        {
            this.monGammaValue.Text="1.0";
            Talkback.mon_gamma = 1f;
        }
        pictureBox1.Invalidate();

    }

    /// <summary>
    /// Runs the plugin's white-balance routine on the selected image area, converted to image
    /// pixels, with all three channels.
    /// </summary>
    private void whiteBalance_Click(object sender, System.EventArgs e)
    {
        if (Talkback.mainmap==null) return ;
        MakeUndo();

        int x, y, w, h;
        y = (int)(Talkback.vport_y + (float)Talkback.select.Y*Talkback.vscale/(float)Talkback.zoom);
        x= (int)(Talkback.vport_x + (float)Talkback.select.X*Talkback.hscale/(float)Talkback.zoom);
        w = (int)((float)Talkback.select.Width*Talkback.hscale/(float)Talkback.zoom);
        h = (int)((float)Talkback.select.Height*Talkback.vscale/(float)Talkback.zoom);

        try
        {
            Rectangle wbrect = new Rectangle(x,y,w,h);

            CallDLL(Talkback.thedll, "whitebalance", Talkback.mainmap, wbrect, null, 1, 1, true, true, true, false );
        }
        catch (Exception ex)
        {
            // If the plugin call fails, the snapshot taken above is restored before the error is
            // shown.
            undoItem_Click(sender,e);
            System.Windows.Forms.MessageBox.Show(ex.Message);
        }
        MakeScreenMap();
        pictureBox1.Invalidate();
        if ((eform!=null) && ( eform.Visible))
            eform.SendtoEdit(Talkback.screenmap);

    }

    /// <summary>
    /// The two display-quality items act as a pair: the chosen one sets the interpolation used by
    /// MakeScreenMap and the magnifier-free part of the Paint handler.
    /// </summary>
    private void biCubic_Click(object sender, System.EventArgs e)
    {
      if (sender==biCubic)
      {
          biCubic.Checked = true;
          nearestNeighbor.Checked = false;
          Talkback.renderquality = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
          this.dis_qual.Text = "Display Quality (HQ BiCubic)";
      }
      if (sender==nearestNeighbor)
      {
          biCubic.Checked = false;
          nearestNeighbor.Checked = true;
          Talkback.renderquality = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
          this.dis_qual.Text = "Display Quality (NearestNeighbor)";
      }
      // Without an image only the menu state changes.
      if (Talkback.mainmap==null) return ;
      MakeScreenMap();
      pictureBox1.Invalidate();
    }

    /// <summary>
    /// Keeps the JPEG quality box numeric and copies its value into jpeg_qual and the menu label.
    /// </summary>
    private void jpegValue_TextChanged(object sender, System.EventArgs e)
    {

        char[] ch;
        string chars = null;
        ch = null;

        chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ'abcdefghijklmnopqrstuvwxyz_-!@#$%^&*():;<>/?,.\\|~`";
            ch = chars.ToCharArray();
        // Any letter or listed punctuation, an empty box or "0" resets the text to "100"; that
        // assignment raises this handler again, and "100" then passes the check.
        if (((this.jpegValue.Text.IndexOfAny(ch) )>-1) || ( this.jpegValue.Text.Equals("")) || (this.jpegValue.Text.Equals("0")) )
            {
                this.jpegValue.Text = "100";
        }
        jpegValueItem.Text = "Jpeg Quality ("+ this.jpegValue.Text+")";
        // For example "85" gives the label "Jpeg Quality (85)" and jpeg_qual 85.
        this.jpeg_qual = System.Math.Abs(System.Convert.ToInt32(this.jpegValue.Text));

    }

    /// <summary>
    /// Dilates or erodes the selected area through the plugin; the last argument is true for dilate
    /// and false for erode, and the channel flags choose which colours are processed.
    /// </summary>
    private void dilateItem_Click(object sender, System.EventArgs e)
    {

        int x, y, w, h;
        if (Talkback.mainmap==null) return ;
        MakeUndo();

        y = (int)(Talkback.vport_y + (float)Talkback.select.Y*Talkback.vscale/(float)Talkback.zoom);
        x= (int)(Talkback.vport_x + (float)Talkback.select.X*Talkback.hscale/(float)Talkback.zoom);
        w = (int)((float)Talkback.select.Width*Talkback.hscale/(float)Talkback.zoom);
        h = (int)((float)Talkback.select.Height*Talkback.vscale/(float)Talkback.zoom);
        // If the select rect is the maximum and wide/tall enough to accomodate viewport, full image is saved
        if ( ( Talkback.select.X==0 )&& (Talkback.select.Width>=Talkback.screenmap.Width ))
        {
            x = 0;
            w = Talkback.mainmap.Width;
        }
        if ( ( Talkback.select.Y==0 )&& (Talkback.select.Height>=Talkback.screenmap.Height ))
        {
            y = 0;
            h = Talkback.mainmap.Height;
        }

        if (sender==dilateItem)
        {
            Rectangle rect1 = new Rectangle(x,y,w,h);
            CallDLL(Talkback.thedll, "dilate_erode", Talkback.mainmap, rect1 , null, 0, 0, Talkback.red, Talkback.grn, Talkback.blu,true);
        }
        if (sender==erodeItem)
        {
            Rectangle rect1 = new Rectangle(x,y,w,h);
            CallDLL(Talkback.thedll, "dilate_erode", Talkback.mainmap, rect1 , null, 0, 0, Talkback.red, Talkback.grn, Talkback.blu,false);
        }
        MakeScreenMap();
        pictureBox1.Invalidate();
        if ((eform!=null) && ( eform.Visible))
            eform.SendtoEdit(Talkback.screenmap);
    }

    /// <summary>
    /// Runs the plugin's salt-and-pepper filter over the selected area, using the same full-image
    /// rule and channel flags as dilate and erode.
    /// </summary>
    private void salt_pepper_Click(object sender, System.EventArgs e)
    {

        int x, y, w, h;
        if (Talkback.mainmap==null) return ;
        MakeUndo();

        y = (int)(Talkback.vport_y + (float)Talkback.select.Y*Talkback.vscale/(float)Talkback.zoom);
        x= (int)(Talkback.vport_x + (float)Talkback.select.X*Talkback.hscale/(float)Talkback.zoom);
        w = (int)((float)Talkback.select.Width*Talkback.hscale/(float)Talkback.zoom);
        h = (int)((float)Talkback.select.Height*Talkback.vscale/(float)Talkback.zoom);
        // If the select rect is the maximum and wide/tall enough to accomodate viewport, full image is saved
        if ( ( Talkback.select.X==0 )&& (Talkback.select.Width>=Talkback.screenmap.Width ))
        {
            x = 0;
            w = Talkback.mainmap.Width;
        }
        if ( ( Talkback.select.Y==0 )&& (Talkback.select.Height>=Talkback.screenmap.Height ))
        {
            y = 0;
            h = Talkback.mainmap.Height;
        }

        Rectangle rect1 = new Rectangle(x,y,w,h);
        CallDLL(Talkback.thedll, "salt_pepper", Talkback.mainmap, rect1 , null, 0, 0, Talkback.red, Talkback.grn, Talkback.blu,true);
        MakeScreenMap();
        pictureBox1.Invalidate();
        if ((eform!=null) && ( eform.Visible))
            eform.SendtoEdit(Talkback.screenmap);
    }

    /// <summary>
    /// The title-bar help button opens the compiled help file from the program directory.
    /// </summary>
    private void Form1_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
    {
        string hlp = null;
        // The working directory is changed for the whole process so that the relative help file
        // name resolves.
        System.IO.Directory.SetCurrentDirectory( this_dir);
        hlp = "PW_macaw.chm";
        Help.ShowHelp(this,hlp);
    }

    /// <summary>
    /// Handles the Help, About and update items; the update item starts a web page with the
    /// system's default handler.
    /// </summary>
    private void help1_Click(object sender, System.EventArgs e)
    {
        about ab = null;
        string hlp = null;
        if (sender==help1)
        {
            System.IO.Directory.SetCurrentDirectory( this_dir);
            hlp = "PW_macaw.chm";
            Help.ShowHelp(this,hlp);
       }

        if (sender==About)
        {
            ab = new about();
            // The About box is modal, so the main window waits until it is closed.
            ab.ShowDialog();
        }
        if (sender==updates)
        {
            System.Diagnostics.Process.Start("http://updates.example/PWversion.htm");
        }
    }

    private void versionItem_MouseEnter(object sender, System.EventArgs e)
    {
        // The release notes are shown only while the pointer is over the version item;
        // BringToFront lifts them above the picture box.
        listBox1.Show();
        listBox1.BringToFront();
    }

    private void versionItem_MouseLeave(object sender, System.EventArgs e)
    {
        listBox1.Hide();
    }

    private void pictureBox1_MouseLeave(object sender, System.EventArgs e)
    {
        // Restores the normal cursor, which move mode sets to SizeAll.
        this.Cursor = System.Windows.Forms.Cursors.Default;
    }

    /// <summary>
    /// Selects the magnifier's source and rebuilds the menu label, which the Paint handler also
    /// draws under the magnified view.
    /// </summary>
    private void mag_main_Click(object sender, System.EventArgs e)
    {

        string source = null;
        string mag2;
        if (sender==mag_main)
        {
            mag_main.Checked = true;
            mag_screen.Checked = false;
            spysource = 0;
            source = "Main";
        }
        if (sender==mag_screen)
        {
            mag_main.Checked = false;
            mag_screen.Checked = true;
            spysource = 1;
            source = "Screen";
        }
        // The power is an integer division; spysize 20 gives "Magnifier (4X) Screen" when the
        // screen source is chosen.
        int divisor = 80 / spysize;
        mag2 = divisor.ToString();
        magnifierItem.Text = "Magnifier ("+mag2+"X) "+source;
    }

    /// <summary>
    /// Picks the colour used for the shift outline and the line tool; the value changes only when
    /// the dialog returns OK.
    /// </summary>
    private void colorItem_Click(object sender, System.EventArgs e)
    {
        colorDialog1.FullOpen = true;
        colorDialog1.AnyColor = true;
        colorDialog1.Color = Talkback.color;
        if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            Talkback.color = colorDialog1.Color;
            colorItem.BackColor = Talkback.color;
        }
    }

    /// <summary>
    /// Opens an edit window for the current screen map; nothing happens without an image or while
    /// an edit window is visible.
    /// </summary>
    private void editTools_show_Click(object sender, System.EventArgs e)
    {

        if ( Talkback.mainmap == null)
            return ;

        // Editform doesnt need pif_set_path because Map is already set in seperate bitmap
        if (( eform== null) || !eform.Visible)
        {
            eform = new Editform( this_dir);
            eform.Owner = this;
            // Transparency is applied before Show so the window first appears in its final style.
            if (transEdit.Checked)
            {
                eform.TransparencyKey = System.Drawing.SystemColors.Control;
            }
            eform.Show();
            eform.SendtoEdit(Talkback.screenmap);
        }
    }

    /// <summary>
    /// Opens a histogram window for the current view, passing the box size and the eighth element
    /// of macaw_data.
    /// </summary>
    private void histogram_show_Click(object sender, System.EventArgs e)
    {
        if ( Talkback.mainmap == null)
            return ;

        if (( hform== null) || !hform.Visible)
        {
            hform = new HistoForm( this_dir);
            hform.Owner = this;
            hform.Show();
            // Forward stats onto histogram by sending select width
            hform.SendToHisto(this.pictureBox1.Width, this.pictureBox1.Height, this.macaw_data[8]);
        }

    }

    /// <summary>
    /// The file explorer does not need a loaded image, unlike the other tool windows.
    /// </summary>
    private void fileExplorer_show_Click(object sender, System.EventArgs e)
    {

        if (( fform== null) || !fform.Visible)
        {
            fform = new Fileform();
            fform.Owner = this;
            fform.Show();
        }

    }

    /// <summary>
    /// Opens the optional FOV module next to the executable, calling its "show" method with true;
    /// if the file does not exist nothing happens.
    /// </summary>
    private void fov_show_Click(object sender, System.EventArgs e)
    {

        // open fov.dll if exists
        string moduleName;
        Type[] types ;
        object[] args = null;
        moduleName = null;
        object o;
        Assembly a = null;
        types = null;
        o = null;

        args = new object[1];
        args[0] = true;
        moduleName = Application.StartupPath;
        // now we have an assembly object with each module in
        moduleName = moduleName + "\\fov.dll";
        if (!(File.Exists(moduleName)))
        {
            return ;
        }
        a = Assembly.LoadFrom( moduleName);
        // now we have an array of in-assembly modules each serviceable
        types = a.GetTypes();
        // Create 'o' with first class in the module (should have only one)
        o = Activator.CreateInstance(types[0]);
        // Using the first internal class (#0), call it's DLL function
        types[0].InvokeMember("show", BindingFlags.DeclaredOnly|BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.InvokeMethod,null,o,args);

    }

    /// <summary>
    /// When auto-open is on, a changed image file in the watched folder is loaded through the
    /// recent-file handler, with its path passed as sender.
    /// </summary>
    private void FSW_Changed(object sender, System.IO.FileSystemEventArgs e)
    {

        string ext = null;
        // Autoload changes
        if (!Talkback.auto_open) return ;
        ext = e.FullPath.ToLower();
        // The check is on the lower-cased path; ".jpeg" is not in the list, so such files are not
        // reloaded.
        if ( (ext.EndsWith("jpg"))|| (ext.EndsWith("tif")) || (ext.EndsWith("bmp")) || (ext.EndsWith("wmf")) || (ext.EndsWith("gif")) || (ext.EndsWith("png")) || (ext.EndsWith("tiff")) )
            op1_Click(e.FullPath, e);

    }

    /// <summary>
    /// Toggles palette display for indexed images and reopens the current file so the new setting
    /// takes effect.
    /// </summary>
    private void showPalItem_Click(object sender, System.EventArgs e)
    {
        if ( showPalItem.Checked)
            showPalItem.Checked = false;
        else
            showPalItem.Checked = true;

        this.reopenItem_Click(sender,e);

    }

    /// <summary>
    /// Only flips the check mark; nothing else changes here.
    /// </summary>
    private void useVoiceItem_Click(object sender, System.EventArgs e)
    {
        if ( useVoiceItem.Checked)
            useVoiceItem.Checked = false;
        else
            useVoiceItem.Checked = true;

    }
}
}
