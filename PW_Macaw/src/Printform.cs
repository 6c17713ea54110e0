/*
 * A fixed tool window that shows where a print will land on the page and holds the printer colour
 * settings. On load it restores the window position, the per-channel gamma, saturation, printer
 * name, orientation and a saved paper list from the current user's registry, and keeps the window
 * on the primary screen. The panel paints the printable area, inset by the four border fields,
 * with centre lines through it. Holding Ctrl sets the sizing flag, which the panel's mouse-down
 * turns into a pan cursor. CallDLL and CallDLL_PARS run a named method on the first type of a
 * plugin assembly, and the help button opens a topic in the help file.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PW_Macaw
{
	public partial class Printform : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button pageset;
		private System.Windows.Forms.Button print_btn;
		private System.Windows.Forms.NumericUpDown r_gam;
		private System.Windows.Forms.Label paper_lbl;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label xpos;
		private System.Windows.Forms.Label ypos;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label wide;
		private System.Windows.Forms.Label high;
		public System.Drawing.Bitmap printmap;
		public float border_t;
		public float border_r;
		public float border_b;
		public float border_l;
		public float paper_ratio;
		public System.Drawing.Rectangle paperrect;
		public System.Drawing.Rectangle printrect;
		public System.Drawing.RectangleF printable_rect;
		public bool sizing;
		public bool landscape;
		public string printer;
		public string[] papers;
		public string this_dir;
		public System.Drawing.Printing.PrintDocument printDocument1;
		public System.Windows.Forms.PageSetupDialog pageSetupDialog1;
		private System.Windows.Forms.Label printer_lbl;
		private System.Windows.Forms.NumericUpDown b_gam;
		private System.Windows.Forms.NumericUpDown g_gam;
		private System.Windows.Forms.Label area;
		private System.Windows.Forms.NumericUpDown sat;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Windows.Forms.ComboBox paperBox;
		private System.Windows.Forms.Button help;

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

		/// <summary>
		/// If InitializeComponent throws, done stays false, so the finally block disposes the
		/// half-built form before the exception propagates. The root path is kept for help_Click.
		/// </summary>
		public Printform(string root)
		{
			//
			// Required for Windows Form Designer support
			//
			printmap = null;
			sizing   = false;
			bool done = false;

			try{
				InitializeComponent();
				this_dir=root;
				done = true;
			}
			finally{
				if(!done)
					Dispose();
			}


		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only when disposing is true, but base.Dispose runs on
			// both paths.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pageset = new System.Windows.Forms.Button();
			this.print_btn = new System.Windows.Forms.Button();
			this.r_gam = new System.Windows.Forms.NumericUpDown();
			this.paper_lbl = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.xpos = new System.Windows.Forms.Label();
			this.ypos = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.wide = new System.Windows.Forms.Label();
			this.high = new System.Windows.Forms.Label();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
			this.printer_lbl = new System.Windows.Forms.Label();
			this.b_gam = new System.Windows.Forms.NumericUpDown();
			this.g_gam = new System.Windows.Forms.NumericUpDown();
			this.area = new System.Windows.Forms.Label();
			this.sat = new System.Windows.Forms.NumericUpDown();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.paperBox = new System.Windows.Forms.ComboBox();
			this.help = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.r_gam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.b_gam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.g_gam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sat)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Cursor = System.Windows.Forms.Cursors.NoMove2D;
			this.panel1.Location = new System.Drawing.Point(80, 40);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(312, 367);
			this.panel1.TabIndex = 0;
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Cross;
			this.pictureBox1.Location = new System.Drawing.Point(80, 65);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(144, 194);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
			// 
			// pageset
			// 
			this.pageset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.pageset.Location = new System.Drawing.Point(1, 3);
			this.pageset.Name = "pageset";
			this.pageset.Size = new System.Drawing.Size(75, 23);
			this.pageset.TabIndex = 1;
			this.pageset.Text = "Page Setup";
			this.pageset.UseVisualStyleBackColor = true;
			this.pageset.Click += new System.EventHandler(this.pageset_Click);
			// 
			// print_btn
			// 
			this.print_btn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.print_btn.Location = new System.Drawing.Point(76, 3);
			this.print_btn.Name = "print_btn";
			this.print_btn.Size = new System.Drawing.Size(75, 23);
			this.print_btn.TabIndex = 2;
			this.print_btn.Text = "Printer";
			this.print_btn.UseVisualStyleBackColor = true;
			this.print_btn.Click += new System.EventHandler(this.print_btn_Click);
			// 
			// r_gam
			// 
			this.r_gam.BackColor = System.Drawing.Color.FromArgb(255, 128, 128);
			this.r_gam.DecimalPlaces = 2;
			this.r_gam.Increment = new decimal(new int[]{
														  5,
														  0,
														  0,
														  131072});
			this.r_gam.Location = new System.Drawing.Point(484, 412);
			this.r_gam.Maximum = new decimal(new int[]{
														  4,
														  0,
														  0,
														  0});
			this.r_gam.Minimum = new decimal(new int[]{
														  5,
														  0,
														  0,
														  65536});
			this.r_gam.Name = "r_gam";
			this.r_gam.Size = new System.Drawing.Size(45, 20);
			this.r_gam.TabIndex = 3;
			this.r_gam.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.r_gam.Value = new decimal(new int[]{
														100,
														0,
														0,
														131072});
			// 
			// paper_lbl
			// 
			this.paper_lbl.AutoSize = true;
			this.paper_lbl.Location = new System.Drawing.Point(12, 454);
			this.paper_lbl.Name = "paper_lbl";
			this.paper_lbl.Size = new System.Drawing.Size(34, 13);
			this.paper_lbl.TabIndex = 4;
			this.paper_lbl.Text = "paper";
			this.paper_lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(178, 13);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(28, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "Pos:";
			// 
			// xpos
			// 
			this.xpos.AutoSize = true;
			this.xpos.Location = new System.Drawing.Point(212, 13);
			this.xpos.Name = "xpos";
			this.xpos.Size = new System.Drawing.Size(29, 13);
			this.xpos.TabIndex = 6;
			this.xpos.Text = "xpos";
			// 
			// ypos
			// 
			this.ypos.AutoSize = true;
			this.ypos.Location = new System.Drawing.Point(259, 13);
			this.ypos.Name = "ypos";
			this.ypos.Size = new System.Drawing.Size(29, 13);
			this.ypos.TabIndex = 7;
			this.ypos.Text = "ypos";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(328, 13);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(30, 13);
			this.label5.TabIndex = 8;
			this.label5.Text = "Size:";
			// 
			// wide
			// 
			this.wide.AutoSize = true;
			this.wide.Location = new System.Drawing.Point(364, 13);
			this.wide.Name = "wide";
			this.wide.Size = new System.Drawing.Size(29, 13);
			this.wide.TabIndex = 9;
			this.wide.Text = "wide";
			// 
			// high
			// 
			this.high.AutoSize = true;
			this.high.Location = new System.Drawing.Point(412, 13);
			this.high.Name = "high";
			this.high.Size = new System.Drawing.Size(27, 13);
			this.high.TabIndex = 10;
			this.high.Text = "high";
			// 
			// printDocument1
			// 
			this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
			// 
			// pageSetupDialog1
			// 
			this.pageSetupDialog1.AllowMargins = false;
			this.pageSetupDialog1.AllowPrinter = false;
			this.pageSetupDialog1.Document = this.printDocument1;
			// 
			// printer_lbl
			// 
			this.printer_lbl.AutoSize = true;
			this.printer_lbl.Location = new System.Drawing.Point(170, 454);
			this.printer_lbl.Name = "printer_lbl";
			this.printer_lbl.Size = new System.Drawing.Size(36, 13);
			this.printer_lbl.TabIndex = 12;
			this.printer_lbl.Text = "printer";
			this.printer_lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// b_gam
			// 
			this.b_gam.BackColor = System.Drawing.Color.FromArgb(128, 128, 255);
			this.b_gam.DecimalPlaces = 2;
			this.b_gam.Increment = new decimal(new int[]{
															5,
															0,
															0,
															131072});
			this.b_gam.Location = new System.Drawing.Point(484, 452);
			this.b_gam.Maximum = new decimal(new int[]{
														  4,
														  0,
														  0,
														  0});
			this.b_gam.Minimum = new decimal(new int[]{
														  5,
														  0,
														  0,
														  65536});
			this.b_gam.Name = "b_gam";
			this.b_gam.Size = new System.Drawing.Size(45, 20);
			this.b_gam.TabIndex = 13;
			this.b_gam.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.b_gam.Value = new decimal(new int[]{
														1,
														0,
														0,
														0});
			// 
			// g_gam
			// 
			this.g_gam.BackColor = System.Drawing.Color.FromArgb(128, 255, 128);
			this.g_gam.DecimalPlaces = 2;
			this.g_gam.Increment = new decimal(new int[]{
															5,
															0,
															0,
															131072});
			this.g_gam.Location = new System.Drawing.Point(484, 432);
			this.g_gam.Maximum = new decimal(new int[]{
														  4,
														  0,
														  0,
														  0});
			this.g_gam.Minimum = new decimal(new int[]{
														  5,
														  0,
														  0,
														  65536});
			this.g_gam.Name = "g_gam";
			this.g_gam.Size = new System.Drawing.Size(45, 20);
			this.g_gam.TabIndex = 14;
			this.g_gam.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.g_gam.Value = new decimal(new int[]{
														10,
														0,
														0,
														65536});
			// 
			// area
			// 
			this.area.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.area.Location = new System.Drawing.Point(468, 13);
			this.area.Name = "area";
			this.area.Size = new System.Drawing.Size(60, 15);
			this.area.TabIndex = 16;
			this.area.Text = "area";
			this.area.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// sat
			// 
			this.sat.Location = new System.Drawing.Point(484, 392);
			this.sat.Maximum = new decimal(new int[]{
														200,
														0,
														0,
														0});
			this.sat.Name = "sat";
			this.sat.Size = new System.Drawing.Size(45, 20);
			this.sat.TabIndex = 17;
			this.sat.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.sat.Value = new decimal(new int[]{
													  100,
													  0,
													  0,
													  0});
			// 
			// printDialog1
			// 
			this.printDialog1.AllowPrintToFile = false;
			this.printDialog1.Document = this.printDocument1;
			this.printDialog1.UseEXDialog = true;
			// 
			// paperBox
			// 
			this.paperBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.paperBox.FormattingEnabled = true;
			this.paperBox.Location = new System.Drawing.Point(425, 451);
			this.paperBox.Margin = new System.Windows.Forms.Padding(2);
			this.paperBox.Name = "paperBox";
			this.paperBox.Size = new System.Drawing.Size(57, 21);
			this.paperBox.TabIndex = 18;
			this.paperBox.SelectedIndexChanged += new System.EventHandler(this.paperBox_SelectedIndexChanged);
			this.paperBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.paperBox_KeyDown);
			// 
			// help
			// 
			this.help.BackColor = System.Drawing.Color.CornflowerBlue;
			this.help.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.help.Location = new System.Drawing.Point(400, 450);
			this.help.Name = "help";
			this.help.Size = new System.Drawing.Size(20, 22);
			this.help.TabIndex = 19;
			this.help.TabStop = false;
			this.help.Text = "?";
			this.help.UseVisualStyleBackColor = false;
			this.help.Click += new System.EventHandler(this.help_Click);
			// 
			// Printform
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(534, 476);
			this.Controls.Add(this.help);
			this.Controls.Add(this.paperBox);
			this.Controls.Add(this.sat);
			this.Controls.Add(this.area);
			this.Controls.Add(this.g_gam);
			this.Controls.Add(this.b_gam);
			this.Controls.Add(this.printer_lbl);
			this.Controls.Add(this.high);
			this.Controls.Add(this.wide);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.ypos);
			this.Controls.Add(this.xpos);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.paper_lbl);
			this.Controls.Add(this.r_gam);
			this.Controls.Add(this.print_btn);
			this.Controls.Add(this.pageset);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Printform";
			this.ShowInTaskbar = false;
			this.Text = "Printform";
			this.Load += new System.EventHandler(this.Printform_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Printform_KeyUp);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Printform_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Printform_KeyDown);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.r_gam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.b_gam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.g_gam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sat)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void Printform_Load(object sender, System.EventArgs e)
		{
			Microsoft.Win32.RegistryKey rk_software=null;
			Microsoft.Win32.RegistryKey rk_company=null;
			Microsoft.Win32.RegistryKey rk_app=null;

			string PrintLeft="0";
			string PrintTop="0";
			string rg_str;
			string bg_str;
			string gg_str;
			string sat_str;
			char[] sep={','};
			string[] str;

			rk_software=Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software");
			rk_company=rk_software.CreateSubKey("Lanrolia");
			rk_app=rk_company.CreateSubKey("PW_Macaw");
			try{

			// GetValue returns null for a missing name. The gamma and saturation strings get
			// defaults below, a null position string converts to 0, and a missing IsLandscape
			// reads as false.
			PrintLeft = (string)rk_app.GetValue("PrintLeft");
			PrintTop = (string)rk_app.GetValue("PrintTop");
			rg_str = (string)rk_app.GetValue("PrinterGamma_red");
			gg_str = (string)rk_app.GetValue("PrinterGamma_green");
			bg_str = (string)rk_app.GetValue("PrinterGamma_blue");
			sat_str = (string)rk_app.GetValue("PrinterSaturation");
			printer = (string)rk_app.GetValue("PrinterName");
			landscape = Convert.ToBoolean((string)rk_app.GetValue("IsLandscape"));

			if(rg_str==null){
				rg_str="1";
			}
			// Gamma strings parse with the current culture, as they were saved; the default "1"
			// reads the same with any decimal separator. The control accepts 0.5 to 4.
			r_gam.Value = Convert.ToDecimal(rg_str);
			if(gg_str==null){
				gg_str="1";
			}
			g_gam.Value = Convert.ToDecimal(gg_str);
			if(bg_str==null){
				bg_str="1";
			}
			b_gam.Value = Convert.ToDecimal(bg_str);
			if(sat_str==null){
				sat_str="100";
			}
			// Saturation is a whole percentage that the control limits to 0 to 200, with 100 as
			// the default.
			sat.Value = Convert.ToUInt32(sat_str);

			System.Windows.Forms.Screen scrn = Screen.PrimaryScreen;
			Rectangle wr = scrn.WorkingArea;
			this.Left = Convert.ToInt16(PrintLeft);
			// The clamp keeps 350 pixels of room inside the working area. For example, a saved
			// left of 1800 on a 1920-wide area becomes 1570. Only the right and bottom limits are
			// checked.
			if(this.Left>(wr.Width-350))
				this.Left = wr.Width-350;

			this.Top = Convert.ToInt16(PrintTop);
			if(this.Top>(wr.Height-350))
				this.Top = wr.Height-350;

			int num_papers;
			// A missing count converts to 0 and leaves an empty array. Each Paper[i] entry is a
			// comma-separated string, and only its first field is listed in the combo box, so
			// papers[i] and the combo item i stay at the same index.
			num_papers = Convert.ToInt32((string)rk_app.GetValue("PaperListLength"));
			if (num_papers>0){
				sep[0] = ',';
				paperBox.MaxDropDownItems=num_papers;
				papers = new string[num_papers];
				for(int i=0;i<num_papers;i++){
					papers[i] = (string)rk_app.GetValue("Paper["+i+"]");
					str = papers[i].Split(sep);
					paperBox.Items.Add(str[0]);
				}
				// The saved index must fall inside the list just filled, or setting it throws. A
				// missing value converts to 0.
				paperBox.SelectedIndex = Convert.ToInt32((string)rk_app.GetValue("SelectedPaper"));
			}else{
				papers = new string[0];
			}
			}finally{
			// Keys close on every path, also after an exception above.
			rk_app.Close();
			rk_company.Close();
			rk_software.Close();
			}
		}

				private void panel1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Mouse-down changes the cursor only while Ctrl holds sizing, and mouse-up always
			// restores it.
			this.Cursor=Cursors.Default;
		}

		private void panel1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(sizing)
				this.Cursor=Cursors.PanNW;
		}



		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g=null;
			Pen pen=null;

			g=e.Graphics;
			//printable area
			pen=new Pen(Color.Gray,1.0f);
			pen.DashStyle=System.Drawing.Drawing2D.DashStyle.Dash;
			// This local hides the paperrect field. Border values are truncated to whole pixels.
			Rectangle paperrect = new Rectangle(
				(int)border_l,
				(int)border_t,
				(int)(panel1.Width-(border_l+border_r)),
				(int)(panel1.Height-(border_t+border_b)));
			g.DrawRectangle(pen,paperrect);
			pen.DashStyle=System.Drawing.Drawing2D.DashStyle.Solid;
			//center lines
			float cx = (panel1.Width-(border_r+border_l))/2f+border_l;
			float cy = (panel1.Height-(border_t+border_b))/2f+border_t;
			g.DrawLine(pen,cx,0,cx,panel1.Height);
			g.DrawLine(pen,0,cy,panel1.Width,cy);
			pen.Dispose();
		}

		private void Printform_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is on, so the form sees this before the focused child control does.
			if(e.KeyCode==Keys.ControlKey){
				sizing = true;
			}
		}

		private void Printform_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Releasing any key clears sizing, not just Ctrl.
			sizing = false;
			Cursor=Cursors.Default;
		}

		/// <summary>
		/// Loads the assembly at thedll, creates an instance of the first type GetTypes returns,
		/// and invokes the method named op on it. The method name matches case-insensitively and
		/// may be public or not, but must be declared on that type and take these nine arguments in
		/// this order. Any failure only shows the exception message.
		/// </summary>
		public void CallDLL(string thedll,string op,System.Drawing.Bitmap amap,Rectangle arect,Region myreg, int param1, int param2,bool r,bool g, bool b,bool ctrl)
		{
			object []parms =null;
			System.Type[] myTypes=null;
			object plugin=null;
			System.Reflection.Assembly assem=null;

			try{
				parms = new object[9];
				parms[0] = (amap);
				parms[1] = (arect);
				parms[2] = (myreg);
				parms[3] = (param1);
				parms[4] = (param2);
				parms[5] = (r);
				parms[6] = (g);
				parms[7] = (b);
				parms[8] = (ctrl);
				assem=System.Reflection.Assembly.LoadFrom(thedll);
				myTypes=assem.GetTypes();
				plugin= System.Activator.CreateInstance(myTypes[0]);
				myTypes[0].InvokeMember(op,System.Reflection.BindingFlags.Public
					|System.Reflection.BindingFlags.NonPublic
					|System.Reflection.BindingFlags.Instance
					|System.Reflection.BindingFlags.IgnoreCase
					|System.Reflection.BindingFlags.DeclaredOnly
					|System.Reflection.BindingFlags.InvokeMethod,null,plugin,parms);
			}
			catch(System.Exception ex){
				MessageBox.Show( ex.Message );
			}
		}

		/// <summary>
		/// Works like CallDLL, but the numeric parameters travel as one float array, so the plugin
		/// method must take eight arguments.
		/// </summary>
		public void CallDLL_PARS(string thedll,string op,System.Drawing.Bitmap amap,Rectangle arect,Region myreg,float []pars,bool r,bool g, bool b,bool ctrl)
		{
			object []parms =null;
			System.Type[] myTypes=null;
			object plugin=null;
			System.Reflection.Assembly assem=null;

			try{
				parms = new object[8];
				parms[0] = (amap);
				parms[1] = (arect);
				parms[2] = (myreg);
				parms[3] = (pars);
				parms[4] = (r);
				parms[5] = (g);
				parms[6] = (b);
				parms[7] = (ctrl);
				assem=System.Reflection.Assembly.LoadFrom(thedll);
				myTypes=assem.GetTypes();
				plugin= System.Activator.CreateInstance(myTypes[0]);
				myTypes[0].InvokeMember(op,System.Reflection.BindingFlags.Public
					|System.Reflection.BindingFlags.NonPublic
					|System.Reflection.BindingFlags.Instance
					|System.Reflection.BindingFlags.IgnoreCase
					|System.Reflection.BindingFlags.DeclaredOnly
					|System.Reflection.BindingFlags.InvokeMethod,null,plugin,parms);
			}
			catch(System.Exception ex){
				MessageBox.Show( ex.Message );
			}
		}

		private void help_Click(object sender, System.EventArgs e)
		{
			// ShowHelp is given a relative file name, so the current directory is switched to the
			// application root first.
			System.IO.Directory.SetCurrentDirectory(this_dir);
			string file_str;
			string helptg = "/htm/print.htm";

			file_str="PW_macaw.chm";
			Help.ShowHelp(this,file_str,HelpNavigator.Topic,helptg);
		}


	}
}
