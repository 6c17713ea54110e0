/*
 * Runs the edit tool window, whose sliders preview image operations on the on-screen copy and
 * commit them to the full image held in Talkback. Releasing a bar stores an operation name in
 * edit_op and calls do_edit with commit false. do_edit rebuilds Talkback.screenmap from
 * Talkback.mainmap through MakeScreenMap, then runs the method of that name from the assembly at
 * Talkback.thedll over Talkback.select, through CallDLL, CallDLL3 or CallDLL_PARS. SendtoEdit then
 * refills the per-level counts from the selection. Commit saves an undo copy of mainmap, replays
 * edit_op on it with the current bar values and the selection mapped into mainmap pixels, and
 * rebuilds screenmap. With Combine Edits checked, do_gang instead applies every bar that is off
 * its neutral value, in one fixed order.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Reflection;  // needed for dlls

namespace PW_Macaw
{
	/// <summary>
	/// Summary description for Editform.
	/// </summary>
	public partial class Editform : System.Windows.Forms.Form
    { // begin Editform class

		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.TrackBar gamma_bar;
		private TrackBar hi_bar;
		private TrackBar lo_bar;
		private Label gam_lbl;
		private Button gam_reset;
		private TrackBar sat_bar;
		private TrackBar ld_bar;
		private TrackBar sharp_bar;
		private Label sat1;
		private Label ld1;
		private Label sharp1;
		private Label efs1;
		private TrackBar efs_bar;
		private TrackBar med_bar;
		private Label med1;
		private TrackBar dist_bar;
		private Label dist1;
		private Label label1;
		private TrackBar hsv_hue;
		private TrackBar hsv_sat;
		private TrackBar hsv_val;
		private Label label2;
		private Panel panel3;
		private Panel panel2;
		private CheckBox gBox;
		private CheckBox bBox;
		private CheckBox rBox;
		private Button swap_btn;
		private Button clear_btn;
		private Button commit_btn;
		private Panel panel4;
		private TrackBar gauss_bar;
        private Label gauss1;
		private TrackBar exp_bar;
		private Label expand1;
		private TrackBar vig_bar;
		private Label vignette1;
		private NumericUpDown vig_spin;
		private Label usm1;
		private TrackBar usm_bar;
        private CheckBox gangBox;
        private ProgressBar progressBar1;
        private CheckBox conBox;
        private ComboBox presetBox;
		private Button help;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Number of pixels counted by the last SendtoEdit pass, that is the selection's width
		/// times its height.
		/// </summary>
		private int samplesize;
		/// <summary>
		/// Running sums of the red, green, blue and luminance values over the same pass, reset to
		/// zero at its start.
		/// </summary>
		private int totred;
		private int totgrn;
		private int totblu;
		private int totlum;
		/// <summary>
		/// Per-level counts, indexed 0 to 255, rebuilt by SendtoEdit each time the preview changes.
		/// </summary>
		private uint[] lum_ary;
		private uint[] red_ary;
		private uint[] grn_ary;
		private uint[] blu_ary;
		/// <summary>
		/// Name of the last previewed operation, which commit_btn_Click replays; do_edit sets it to
		/// a single space after a commit to mark that nothing is pending.
		/// </summary>
		private string edit_op;
		private string this_dir;
		/// <summary>
		/// True while the gamma, low or high bar is held down or dragged; each change is paired
		/// with an invalidate of pictureBox1 so the box redraws.
		/// </summary>
		private bool dolines = false;
		/// <summary>
		/// True while exp_bar is held or dragged, cleared in exp_bar_MouseUp before the preview
		/// runs.
		/// </summary>
		private bool dogamma = false;
		/// <summary>
		/// The ctrl value captured by the last preview; commits pass this instead of the live ctrl,
		/// so a commit uses the same modifier state the preview was made with.
		/// </summary>
		private bool last_ctrl_state=false;
		/// <summary>
		/// Low and high bar values of the last preview; a commit and the reset button put them back
		/// to 0 and 255.
		/// </summary>
		private int temp_lo_bar=0;
		private int temp_hi_bar=255;
        /// <summary>
        /// Set by Editform_KeyDown when Control is pressed and cleared by any key release;
        /// KeyPreview lets the form see keys before the focused control does.
        /// </summary>
        public bool ctrl = false;
        public string[] preset;

		/// <summary>
		/// Builds and places the controls. Several share handlers: gamma, low and high bars use the
		/// gamma_bar handlers; most single bars share sat_bar_Scroll but each has its own MouseUp;
		/// the three HSV bars share the hsv_hue handlers; the three channel boxes share
		/// rBox_CheckedChanged; conBox shares gangBox_CheckedChanged. The initial values set here
		/// (gamma 100, low 0, high 255, saturation 100, sharp 50, EFS 5, USM 30, Gauss 50, hue 180,
		/// HSV saturation 50) are the neutral values the rest of the class tests against.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.gamma_bar = new System.Windows.Forms.TrackBar();
			this.hi_bar = new System.Windows.Forms.TrackBar();
			this.lo_bar = new System.Windows.Forms.TrackBar();
			this.gam_lbl = new System.Windows.Forms.Label();
			this.gam_reset = new System.Windows.Forms.Button();
			this.sat_bar = new System.Windows.Forms.TrackBar();
			this.ld_bar = new System.Windows.Forms.TrackBar();
			this.sharp_bar = new System.Windows.Forms.TrackBar();
			this.sat1 = new System.Windows.Forms.Label();
			this.ld1 = new System.Windows.Forms.Label();
			this.sharp1 = new System.Windows.Forms.Label();
			this.efs1 = new System.Windows.Forms.Label();
			this.efs_bar = new System.Windows.Forms.TrackBar();
			this.med_bar = new System.Windows.Forms.TrackBar();
			this.med1 = new System.Windows.Forms.Label();
			this.dist_bar = new System.Windows.Forms.TrackBar();
			this.dist1 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.hsv_hue = new System.Windows.Forms.TrackBar();
			this.hsv_sat = new System.Windows.Forms.TrackBar();
			this.hsv_val = new System.Windows.Forms.TrackBar();
			this.label2 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.gBox = new System.Windows.Forms.CheckBox();
			this.bBox = new System.Windows.Forms.CheckBox();
			this.rBox = new System.Windows.Forms.CheckBox();
			this.swap_btn = new System.Windows.Forms.Button();
			this.clear_btn = new System.Windows.Forms.Button();
			this.commit_btn = new System.Windows.Forms.Button();
			this.panel4 = new System.Windows.Forms.Panel();
			this.gangBox = new System.Windows.Forms.CheckBox();
			this.gauss_bar = new System.Windows.Forms.TrackBar();
			this.gauss1 = new System.Windows.Forms.Label();
			this.exp_bar = new System.Windows.Forms.TrackBar();
			this.expand1 = new System.Windows.Forms.Label();
			this.vig_bar = new System.Windows.Forms.TrackBar();
			this.vignette1 = new System.Windows.Forms.Label();
			this.vig_spin = new System.Windows.Forms.NumericUpDown();
			this.usm1 = new System.Windows.Forms.Label();
			this.usm_bar = new System.Windows.Forms.TrackBar();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.conBox = new System.Windows.Forms.CheckBox();
			this.presetBox = new System.Windows.Forms.ComboBox();
			this.help = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gamma_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.hi_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lo_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sat_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ld_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sharp_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.efs_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.med_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dist_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.hsv_hue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.hsv_sat)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.hsv_val)).BeginInit();
			this.panel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gauss_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.exp_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.vig_bar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.vig_spin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.usm_bar)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Black;
			this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Cross;
			this.pictureBox1.Location = new System.Drawing.Point(24, 4);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(256, 128);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
			this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
			this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
			this.pictureBox1.MouseEnter += new System.EventHandler(this.pictureBox1_MouseEnter);
			// 
			// gamma_bar
			// 
			this.gamma_bar.AutoSize = false;
			this.gamma_bar.BackColor = System.Drawing.SystemColors.Control;
			this.gamma_bar.LargeChange = 1;
			this.gamma_bar.Location = new System.Drawing.Point(0, 2);
			this.gamma_bar.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.gamma_bar.Maximum = 400;
			this.gamma_bar.Minimum = 20;
			this.gamma_bar.Name = "gamma_bar";
			this.gamma_bar.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.gamma_bar.Size = new System.Drawing.Size(24, 194);
			this.gamma_bar.TabIndex = 5;
			this.gamma_bar.TickFrequency = 10;
			this.gamma_bar.TickStyle = System.Windows.Forms.TickStyle.None;
			this.gamma_bar.Value = 100;
			this.gamma_bar.Scroll += new System.EventHandler(this.gamma_bar_Scroll);
			this.gamma_bar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gamma_bar_MouseDown);
			this.gamma_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gamma_bar_MouseUp);
			// 
			// hi_bar
			// 
			this.hi_bar.AutoSize = false;
			this.hi_bar.BackColor = System.Drawing.SystemColors.Control;
			this.hi_bar.LargeChange = 1;
			this.hi_bar.Location = new System.Drawing.Point(24, 133);
			this.hi_bar.Maximum = 255;
			this.hi_bar.Name = "hi_bar";
			this.hi_bar.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.hi_bar.Size = new System.Drawing.Size(256, 32);
			this.hi_bar.TabIndex = 6;
			this.hi_bar.TickFrequency = 0;
			this.hi_bar.Value = 255;
			this.hi_bar.Scroll += new System.EventHandler(this.gamma_bar_Scroll);
			this.hi_bar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gamma_bar_MouseDown);
			this.hi_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gamma_bar_MouseUp);
			// 
			// lo_bar
			// 
			this.lo_bar.AutoSize = false;
			this.lo_bar.BackColor = System.Drawing.SystemColors.Control;
			this.lo_bar.LargeChange = 1;
			this.lo_bar.Location = new System.Drawing.Point(24, 164);
			this.lo_bar.Maximum = 255;
			this.lo_bar.Name = "lo_bar";
			this.lo_bar.Size = new System.Drawing.Size(256, 32);
			this.lo_bar.TabIndex = 7;
			this.lo_bar.TickFrequency = 0;
			this.lo_bar.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.lo_bar.Scroll += new System.EventHandler(this.gamma_bar_Scroll);
			this.lo_bar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gamma_bar_MouseDown);
			this.lo_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gamma_bar_MouseUp);
			// 
			// gam_lbl
			// 
			this.gam_lbl.AutoSize = true;
			this.gam_lbl.BackColor = System.Drawing.Color.White;
			this.gam_lbl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gam_lbl.Location = new System.Drawing.Point(74, 159);
			this.gam_lbl.Name = "gam_lbl";
			this.gam_lbl.Size = new System.Drawing.Size(112, 13);
			this.gam_lbl.TabIndex = 8;
			this.gam_lbl.Text = "Gamma: 1.00 : 0 : 255";
			this.gam_lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gam_reset
			// 
			this.gam_reset.Location = new System.Drawing.Point(182, 42);
			this.gam_reset.Name = "gam_reset";
			this.gam_reset.Size = new System.Drawing.Size(75, 20);
			this.gam_reset.TabIndex = 9;
			this.gam_reset.Text = "Reset Bars";
			this.gam_reset.UseVisualStyleBackColor = true;
			this.gam_reset.Click += new System.EventHandler(this.gam_reset_Click);
			// 
			// sat_bar
			// 
			this.sat_bar.AutoSize = false;
			this.sat_bar.BackColor = System.Drawing.SystemColors.Control;
			this.sat_bar.LargeChange = 1;
			this.sat_bar.Location = new System.Drawing.Point(20, 200);
			this.sat_bar.Maximum = 200;
			this.sat_bar.Name = "sat_bar";
			this.sat_bar.Size = new System.Drawing.Size(187, 25);
			this.sat_bar.TabIndex = 10;
			this.sat_bar.TickFrequency = 10;
			this.sat_bar.Value = 100;
			this.sat_bar.Scroll += new System.EventHandler(this.sat_bar_Scroll);
			this.sat_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.sat_bar_MouseUp);
			// 
			// ld_bar
			// 
			this.ld_bar.AutoSize = false;
			this.ld_bar.LargeChange = 1;
			this.ld_bar.Location = new System.Drawing.Point(20, 228);
			this.ld_bar.Maximum = 200;
			this.ld_bar.Name = "ld_bar";
			this.ld_bar.Size = new System.Drawing.Size(187, 25);
			this.ld_bar.TabIndex = 11;
			this.ld_bar.TickFrequency = 10;
			this.ld_bar.Value = 100;
			this.ld_bar.Scroll += new System.EventHandler(this.sat_bar_Scroll);
			this.ld_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ld_bar_MouseUp);
			// 
			// sharp_bar
			// 
			this.sharp_bar.AutoSize = false;
			this.sharp_bar.LargeChange = 1;
			this.sharp_bar.Location = new System.Drawing.Point(20, 256);
			this.sharp_bar.Maximum = 100;
			this.sharp_bar.Name = "sharp_bar";
			this.sharp_bar.Size = new System.Drawing.Size(187, 25);
			this.sharp_bar.TabIndex = 12;
			this.sharp_bar.TickFrequency = 5;
			this.sharp_bar.Value = 50;
			this.sharp_bar.Scroll += new System.EventHandler(this.sat_bar_Scroll);
			this.sharp_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.sharp_bar_MouseUp);
			// 
			// sat1
			// 
			this.sat1.BackColor = System.Drawing.Color.White;
			this.sat1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sat1.ForeColor = System.Drawing.Color.Black;
			this.sat1.Location = new System.Drawing.Point(208, 196);
			this.sat1.Name = "sat1";
			this.sat1.Size = new System.Drawing.Size(60, 28);
			this.sat1.TabIndex = 13;
			this.sat1.Text = "Saturation 100";
			this.sat1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ld1
			// 
			this.ld1.BackColor = System.Drawing.Color.White;
			this.ld1.Location = new System.Drawing.Point(208, 224);
			this.ld1.Name = "ld1";
			this.ld1.Size = new System.Drawing.Size(60, 28);
			this.ld1.TabIndex = 14;
			this.ld1.Text = "Light/Dark 0";
			this.ld1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// sharp1
			// 
			this.sharp1.BackColor = System.Drawing.Color.White;
			this.sharp1.Location = new System.Drawing.Point(208, 252);
			this.sharp1.Name = "sharp1";
			this.sharp1.Size = new System.Drawing.Size(60, 28);
			this.sharp1.TabIndex = 15;
			this.sharp1.Text = "Sharp/Blur 35";
			this.sharp1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// efs1
			// 
			this.efs1.BackColor = System.Drawing.Color.White;
			this.efs1.Location = new System.Drawing.Point(208, 280);
			this.efs1.Name = "efs1";
			this.efs1.Size = new System.Drawing.Size(60, 28);
			this.efs1.TabIndex = 16;
			this.efs1.Text = "     EFS      5";
			this.efs1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// efs_bar
			// 
			this.efs_bar.AutoSize = false;
			this.efs_bar.LargeChange = 1;
			this.efs_bar.Location = new System.Drawing.Point(20, 284);
			this.efs_bar.Maximum = 20;
			this.efs_bar.Minimum = 1;
			this.efs_bar.Name = "efs_bar";
			this.efs_bar.Size = new System.Drawing.Size(187, 25);
			this.efs_bar.TabIndex = 17;
			this.efs_bar.Value = 5;
			this.efs_bar.Scroll += new System.EventHandler(this.sat_bar_Scroll);
			this.efs_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.efs_bar_MouseUp);
			// 
			// med_bar
			// 
			this.med_bar.AutoSize = false;
			this.med_bar.LargeChange = 1;
			this.med_bar.Location = new System.Drawing.Point(20, 340);
			this.med_bar.Maximum = 255;
			this.med_bar.Minimum = 20;
			this.med_bar.Name = "med_bar";
			this.med_bar.Size = new System.Drawing.Size(187, 25);
			this.med_bar.TabIndex = 19;
			this.med_bar.TickFrequency = 10;
			this.med_bar.Value = 100;
			this.med_bar.Scroll += new System.EventHandler(this.sat_bar_Scroll);
			this.med_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.med_bar_MouseUp);
			// 
			// med1
			// 
			this.med1.BackColor = System.Drawing.Color.White;
			this.med1.Location = new System.Drawing.Point(208, 336);
			this.med1.Name = "med1";
			this.med1.Size = new System.Drawing.Size(60, 28);
			this.med1.TabIndex = 16;
			this.med1.Text = "   Median   100";
			this.med1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// dist_bar
			// 
			this.dist_bar.AutoSize = false;
			this.dist_bar.LargeChange = 1;
			this.dist_bar.Location = new System.Drawing.Point(20, 368);
			this.dist_bar.Maximum = 200;
			this.dist_bar.Name = "dist_bar";
			this.dist_bar.Size = new System.Drawing.Size(187, 25);
			this.dist_bar.TabIndex = 24;
			this.dist_bar.TickFrequency = 10;
			this.dist_bar.Value = 100;
			this.dist_bar.Scroll += new System.EventHandler(this.sat_bar_Scroll);
			this.dist_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dist_bar_MouseUp);
			// 
			// dist1
			// 
			this.dist1.BackColor = System.Drawing.Color.White;
			this.dist1.Location = new System.Drawing.Point(208, 364);
			this.dist1.Name = "dist1";
			this.dist1.Size = new System.Drawing.Size(60, 28);
			this.dist1.TabIndex = 25;
			this.dist1.Text = "  Distort    100";
			this.dist1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Black;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(145, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(0, 13);
			this.label1.TabIndex = 26;
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label1.Visible = false;
			// 
			// hsv_hue
			// 
			this.hsv_hue.AutoSize = false;
			this.hsv_hue.LargeChange = 1;
			this.hsv_hue.Location = new System.Drawing.Point(2, 506);
			this.hsv_hue.Maximum = 359;
			this.hsv_hue.Name = "hsv_hue";
			this.hsv_hue.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.hsv_hue.Size = new System.Drawing.Size(32, 176);
			this.hsv_hue.TabIndex = 28;
			this.hsv_hue.TickFrequency = 36;
			this.hsv_hue.Value = 180;
			this.hsv_hue.Scroll += new System.EventHandler(this.hsv_hue_Scroll);
			this.hsv_hue.MouseUp += new System.Windows.Forms.MouseEventHandler(this.hsv_hue_MouseUp);
			// 
			// hsv_sat
			// 
			this.hsv_sat.AutoSize = false;
			this.hsv_sat.LargeChange = 1;
			this.hsv_sat.Location = new System.Drawing.Point(242, 506);
			this.hsv_sat.Maximum = 100;
			this.hsv_sat.Name = "hsv_sat";
			this.hsv_sat.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.hsv_sat.Size = new System.Drawing.Size(32, 176);
			this.hsv_sat.TabIndex = 29;
			this.hsv_sat.TickFrequency = 10;
			this.hsv_sat.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.hsv_sat.Value = 50;
			this.hsv_sat.Scroll += new System.EventHandler(this.hsv_hue_Scroll);
			this.hsv_sat.MouseUp += new System.Windows.Forms.MouseEventHandler(this.hsv_hue_MouseUp);
			// 
			// hsv_val
			// 
			this.hsv_val.AutoSize = false;
			this.hsv_val.LargeChange = 1;
			this.hsv_val.Location = new System.Drawing.Point(34, 652);
			this.hsv_val.Maximum = 200;
			this.hsv_val.Name = "hsv_val";
			this.hsv_val.Size = new System.Drawing.Size(208, 30);
			this.hsv_val.TabIndex = 30;
			this.hsv_val.TickFrequency = 20;
			this.hsv_val.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.hsv_val.Value = 100;
			this.hsv_val.Scroll += new System.EventHandler(this.hsv_hue_Scroll);
			this.hsv_val.MouseUp += new System.Windows.Forms.MouseEventHandler(this.hsv_hue_MouseUp);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(40, 636);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(198, 13);
			this.label2.TabIndex = 31;
			this.label2.Text = "Hue                     Value           Saturation";
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
			this.panel2.Location = new System.Drawing.Point(138, 514);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(80, 112);
			this.panel2.TabIndex = 32;
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
			this.panel3.Location = new System.Drawing.Point(59, 514);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(80, 112);
			this.panel3.TabIndex = 0;
			// 
			// gBox
			// 
			this.gBox.BackColor = System.Drawing.Color.Green;
			this.gBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.gBox.Checked = true;
			this.gBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.gBox.Location = new System.Drawing.Point(135, 12);
			this.gBox.Name = "gBox";
			this.gBox.Size = new System.Drawing.Size(28, 20);
			this.gBox.TabIndex = 21;
			this.gBox.UseVisualStyleBackColor = false;
			this.gBox.CheckedChanged += new System.EventHandler(this.rBox_CheckedChanged);
			// 
			// bBox
			// 
			this.bBox.BackColor = System.Drawing.Color.Blue;
			this.bBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.bBox.Checked = true;
			this.bBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.bBox.Location = new System.Drawing.Point(167, 12);
			this.bBox.Name = "bBox";
			this.bBox.Size = new System.Drawing.Size(28, 20);
			this.bBox.TabIndex = 22;
			this.bBox.UseVisualStyleBackColor = false;
			this.bBox.CheckedChanged += new System.EventHandler(this.rBox_CheckedChanged);
			// 
			// rBox
			// 
			this.rBox.BackColor = System.Drawing.Color.Red;
			this.rBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rBox.Checked = true;
			this.rBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.rBox.Location = new System.Drawing.Point(103, 12);
			this.rBox.Name = "rBox";
			this.rBox.Size = new System.Drawing.Size(28, 20);
			this.rBox.TabIndex = 20;
			this.rBox.UseVisualStyleBackColor = false;
			this.rBox.CheckedChanged += new System.EventHandler(this.rBox_CheckedChanged);
			// 
			// swap_btn
			// 
			this.swap_btn.Location = new System.Drawing.Point(8, 12);
			this.swap_btn.Name = "swap_btn";
			this.swap_btn.Size = new System.Drawing.Size(90, 20);
			this.swap_btn.TabIndex = 23;
			this.swap_btn.Text = "Swap Bitplanes";
			this.swap_btn.UseVisualStyleBackColor = true;
			this.swap_btn.Click += new System.EventHandler(this.swap_btn_Click);
			// 
			// clear_btn
			// 
			this.clear_btn.Enabled = false;
			this.clear_btn.Location = new System.Drawing.Point(101, 42);
			this.clear_btn.Name = "clear_btn";
			this.clear_btn.Size = new System.Drawing.Size(75, 20);
			this.clear_btn.TabIndex = 18;
			this.clear_btn.Text = "Clear Edit";
			this.clear_btn.UseVisualStyleBackColor = true;
			this.clear_btn.Click += new System.EventHandler(this.clear_btn_Click);
			// 
			// commit_btn
			// 
			this.commit_btn.Enabled = false;
			this.commit_btn.Location = new System.Drawing.Point(20, 42);
			this.commit_btn.Name = "commit_btn";
			this.commit_btn.Size = new System.Drawing.Size(75, 20);
			this.commit_btn.TabIndex = 4;
			this.commit_btn.Text = "Commit";
			this.commit_btn.UseVisualStyleBackColor = true;
			this.commit_btn.Click += new System.EventHandler(this.commit_btn_Click);
			// 
			// panel4
			// 
			this.panel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panel4.Controls.Add(this.help);
			this.panel4.Controls.Add(this.gangBox);
			this.panel4.Controls.Add(this.commit_btn);
			this.panel4.Controls.Add(this.bBox);
			this.panel4.Controls.Add(this.clear_btn);
			this.panel4.Controls.Add(this.gBox);
			this.panel4.Controls.Add(this.swap_btn);
			this.panel4.Controls.Add(this.rBox);
			this.panel4.Controls.Add(this.gam_reset);
			this.panel4.Location = new System.Drawing.Point(0, 514);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(293, 74);
			this.panel4.TabIndex = 34;
			// 
			// gangBox
			// 
			this.gangBox.Appearance = System.Windows.Forms.Appearance.Button;
			this.gangBox.BackColor = System.Drawing.SystemColors.Control;
			this.gangBox.FlatAppearance.BorderColor = System.Drawing.Color.White;
			this.gangBox.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
			this.gangBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.gangBox.ForeColor = System.Drawing.Color.Black;
			this.gangBox.Location = new System.Drawing.Point(201, 3);
			this.gangBox.Name = "gangBox";
			this.gangBox.Size = new System.Drawing.Size(63, 36);
			this.gangBox.TabIndex = 24;
			this.gangBox.Text = "Combine Edits";
			this.gangBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.gangBox.UseVisualStyleBackColor = true;
			this.gangBox.CheckedChanged += new System.EventHandler(this.gangBox_CheckedChanged);
			// 
			// gauss_bar
			// 
			this.gauss_bar.AutoSize = false;
			this.gauss_bar.LargeChange = 1;
			this.gauss_bar.Location = new System.Drawing.Point(20, 396);
			this.gauss_bar.Maximum = 110;
			this.gauss_bar.Minimum = 11;
			this.gauss_bar.Name = "gauss_bar";
			this.gauss_bar.Size = new System.Drawing.Size(187, 25);
			this.gauss_bar.TabIndex = 35;
			this.gauss_bar.TickFrequency = 5;
			this.gauss_bar.Value = 50;
			this.gauss_bar.Scroll += new System.EventHandler(this.sat_bar_Scroll);
			this.gauss_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gauss_bar_MouseUp);
			// 
			// gauss1
			// 
			this.gauss1.BackColor = System.Drawing.Color.White;
			this.gauss1.Location = new System.Drawing.Point(208, 392);
			this.gauss1.Name = "gauss1";
			this.gauss1.Size = new System.Drawing.Size(60, 28);
			this.gauss1.TabIndex = 36;
			this.gauss1.Text = "   Gauss     50";
			this.gauss1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// exp_bar
			// 
			this.exp_bar.AutoSize = false;
			this.exp_bar.LargeChange = 1;
			this.exp_bar.Location = new System.Drawing.Point(20, 424);
			this.exp_bar.Maximum = 200;
			this.exp_bar.Minimum = 40;
			this.exp_bar.Name = "exp_bar";
			this.exp_bar.Size = new System.Drawing.Size(187, 25);
			this.exp_bar.TabIndex = 37;
			this.exp_bar.TickFrequency = 10;
			this.exp_bar.Value = 100;
			this.exp_bar.Scroll += new System.EventHandler(this.sat_bar_Scroll);
			this.exp_bar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.exp_bar_MouseDown);
			this.exp_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.exp_bar_MouseUp);
			// 
			// expand1
			// 
			this.expand1.BackColor = System.Drawing.Color.White;
			this.expand1.Location = new System.Drawing.Point(208, 420);
			this.expand1.Name = "expand1";
			this.expand1.Size = new System.Drawing.Size(60, 28);
			this.expand1.TabIndex = 38;
			this.expand1.Text = " Exp/Cond 100";
			this.expand1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// vig_bar
			// 
			this.vig_bar.AutoSize = false;
			this.vig_bar.LargeChange = 1;
			this.vig_bar.Location = new System.Drawing.Point(20, 452);
			this.vig_bar.Maximum = 200;
			this.vig_bar.Name = "vig_bar";
			this.vig_bar.Size = new System.Drawing.Size(153, 25);
			this.vig_bar.TabIndex = 39;
			this.vig_bar.TickFrequency = 300;
			this.vig_bar.Value = 100;
			this.vig_bar.Scroll += new System.EventHandler(this.sat_bar_Scroll);
			this.vig_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.vig_bar_MouseUp);
			// 
			// vignette1
			// 
			this.vignette1.BackColor = System.Drawing.Color.White;
			this.vignette1.Location = new System.Drawing.Point(208, 448);
			this.vignette1.Name = "vignette1";
			this.vignette1.Size = new System.Drawing.Size(60, 28);
			this.vignette1.TabIndex = 40;
			this.vignette1.Text = "  Vignette    0";
			this.vignette1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// vig_spin
			// 
			this.vig_spin.DecimalPlaces = 1;
			this.vig_spin.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.vig_spin.Location = new System.Drawing.Point(172, 455);
			this.vig_spin.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.vig_spin.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            65536});
			this.vig_spin.Name = "vig_spin";
			this.vig_spin.Size = new System.Drawing.Size(36, 20);
			this.vig_spin.TabIndex = 41;
			this.vig_spin.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
			this.vig_spin.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			// 
			// usm1
			// 
			this.usm1.BackColor = System.Drawing.Color.White;
			this.usm1.Location = new System.Drawing.Point(208, 308);
			this.usm1.Name = "usm1";
			this.usm1.Size = new System.Drawing.Size(60, 28);
			this.usm1.TabIndex = 42;
			this.usm1.Text = "    USM       30";
			this.usm1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// usm_bar
			// 
			this.usm_bar.AutoSize = false;
			this.usm_bar.LargeChange = 1;
			this.usm_bar.Location = new System.Drawing.Point(20, 312);
			this.usm_bar.Maximum = 55;
			this.usm_bar.Minimum = 10;
			this.usm_bar.Name = "usm_bar";
			this.usm_bar.Size = new System.Drawing.Size(187, 25);
			this.usm_bar.TabIndex = 43;
			this.usm_bar.TickStyle = System.Windows.Forms.TickStyle.None;
			this.usm_bar.Value = 30;
			this.usm_bar.Scroll += new System.EventHandler(this.sat_bar_Scroll);
			this.usm_bar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.usm_bar_MouseUp);
			// 
			// progressBar1
			// 
			this.progressBar1.BackColor = System.Drawing.SystemColors.Control;
			this.progressBar1.Location = new System.Drawing.Point(32, 64);
			this.progressBar1.Maximum = 12;
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(240, 12);
			this.progressBar1.Step = 1;
			this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.progressBar1.TabIndex = 44;
			this.progressBar1.Visible = false;
			// 
			// conBox
			// 
			this.conBox.Appearance = System.Windows.Forms.Appearance.Button;
			this.conBox.BackColor = System.Drawing.SystemColors.Control;
			this.conBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.conBox.Location = new System.Drawing.Point(208, 154);
			this.conBox.Name = "conBox";
			this.conBox.Size = new System.Drawing.Size(35, 23);
			this.conBox.TabIndex = 45;
			this.conBox.Text = "< >";
			this.conBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.conBox.UseVisualStyleBackColor = true;
			this.conBox.CheckedChanged += new System.EventHandler(this.gangBox_CheckedChanged);
			// 
			// presetBox
			// 
			this.presetBox.BackColor = System.Drawing.SystemColors.Window;
			this.presetBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.presetBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.presetBox.FormattingEnabled = true;
			this.presetBox.ItemHeight = 13;
			this.presetBox.Location = new System.Drawing.Point(20, 480);
			this.presetBox.Name = "presetBox";
			this.presetBox.Size = new System.Drawing.Size(248, 21);
			this.presetBox.TabIndex = 46;
			this.presetBox.Text = "Presets";
			this.presetBox.SelectedIndexChanged += new System.EventHandler(this.presetBox_SelectedIndexChanged);
			this.presetBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.presetBox_KeyDown);
			this.presetBox.Click += new System.EventHandler(this.presetBox_Click);
			// 
			// help
			// 
			this.help.BackColor = System.Drawing.Color.CornflowerBlue;
			this.help.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.help.Location = new System.Drawing.Point(260, 41);
			this.help.Name = "help";
			this.help.Size = new System.Drawing.Size(20, 23);
			this.help.TabIndex = 25;
			this.help.Text = "?";
			this.help.UseVisualStyleBackColor = false;
			this.help.Click += new System.EventHandler(this.help_Click);
			// 
			// Editform
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(284, 584);
			this.Controls.Add(this.presetBox);
			this.Controls.Add(this.conBox);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.usm_bar);
			this.Controls.Add(this.usm1);
			this.Controls.Add(this.vig_spin);
			this.Controls.Add(this.vignette1);
			this.Controls.Add(this.vig_bar);
			this.Controls.Add(this.expand1);
			this.Controls.Add(this.exp_bar);
			this.Controls.Add(this.gauss1);
			this.Controls.Add(this.gauss_bar);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.hsv_val);
			this.Controls.Add(this.hsv_sat);
			this.Controls.Add(this.hsv_hue);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.dist1);
			this.Controls.Add(this.dist_bar);
			this.Controls.Add(this.med_bar);
			this.Controls.Add(this.efs_bar);
			this.Controls.Add(this.med1);
			this.Controls.Add(this.efs1);
			this.Controls.Add(this.sharp1);
			this.Controls.Add(this.ld1);
			this.Controls.Add(this.sat1);
			this.Controls.Add(this.sharp_bar);
			this.Controls.Add(this.ld_bar);
			this.Controls.Add(this.sat_bar);
			this.Controls.Add(this.gam_lbl);
			this.Controls.Add(this.lo_bar);
			this.Controls.Add(this.hi_bar);
			this.Controls.Add(this.gamma_bar);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(300, 790);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 610);
			this.Name = "Editform";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Editform";
			this.Load += new System.EventHandler(this.Editform_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Editform_KeyUp);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Editform_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Editform_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gamma_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.hi_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lo_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sat_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ld_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sharp_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.efs_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.med_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dist_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.hsv_hue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.hsv_sat)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.hsv_val)).EndInit();
			this.panel4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gauss_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.exp_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.vig_bar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.vig_spin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.usm_bar)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		protected override void Dispose(bool disposing)
		{
			// Managed members are released only on an explicit dispose; the base call runs in
			// finally so it still happens if disposing the container throws.
			if (disposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		/// <summary>
		/// Rebuilds the selection's statistics from a bitmap, normally the preview. It locks the
		/// whole bitmap in its own format, walks only the Talkback.select rectangle, and expects
		/// that rectangle to lie inside map.
		/// </summary>
		unsafe public void SendtoEdit(Bitmap map)
		{
			int pixsize = 0;
			byte * pBits=null;
			BitmapData bitmapData = null;
			int PVAL;
			uint col=0;
			uint row=0;
			PixelFormat aformat;

			aformat = map.PixelFormat;
			Rectangle mrect = new Rectangle(0, 0, map.Width, map.Height);
			bitmapData = map.LockBits(mrect, ImageLockMode.ReadWrite, map.PixelFormat);

			try
			{
				// Fresh arrays and zeroed totals each call, so the counts describe only the
				// current selection.
				lum_ary = new uint[256];
				red_ary = new uint[256];
				grn_ary = new uint[256];
				blu_ary = new uint[256];
				totred = 0;
				totgrn = 0;
				totblu = 0;
				totlum = 0;
				samplesize = 0;

				// Bytes per pixel for the three formats handled; any other format leaves it at 0.
				if (aformat == PixelFormat.Format8bppIndexed)
				{
					pixsize = 1;
				}
				if (aformat == PixelFormat.Format24bppRgb)
				{
					pixsize = 3;
				}
				if (aformat == PixelFormat.Format32bppArgb)
				{
					pixsize = 4;
				}
				
				// Points at the first byte of the selection's top-left pixel: Scan0, plus select.Y
				// whole rows of Stride bytes, plus select.X pixels.
				pBits = (byte *)(IntPtr)bitmapData.Scan0+bitmapData.Stride*Talkback.select.Y+Talkback.select.X*pixsize;
				for (row=0;row<Talkback.select.Height;row++)
				{
					for(col=0;col<Talkback.select.Width;col++)
					{
						// Bytes are read in GDI+ order blue, green, red. The weights 12, 64 and 32
						// sum to 108, so the result stays within 0 to 255. Example: B=100, G=200,
						// R=50 gives (1200+12800+1600)/108 = 144.
						PVAL = (int)((*pBits*12 + *(pBits+1)*64 + *(pBits+2)*32)/108);
				
						samplesize++;
						lum_ary[PVAL]++;
						totlum+=PVAL;

						blu_ary[*pBits]++;
						totblu+=*pBits;

						grn_ary[*(pBits+1)]++;
						totgrn+=*(pBits+1);

						red_ary[*(pBits+2)]++;
						totred+=*(pBits+2);
						pBits+=pixsize;
					} //end for x
					// Skips the row padding and the pixels outside the selection so the pointer
					// lands on the selection's left edge in the next row. Example: stride 300,
					// width 50, 3 bytes each: 150 bytes were walked, so 150 more are added.
					pBits+=(bitmapData.Stride-((Talkback.select.Width)*pixsize));
				} //end for y
				// The unlock is repeated in the catch block so the bitmap is released on both
				// paths.
				map.UnlockBits(bitmapData);
				pictureBox1.Invalidate();
				// Hands focus back to the owning form after each refresh.
				Owner.Activate();
			} //end try
			catch(Exception ex)
			{
				map.UnlockBits(bitmapData);
				MessageBox.Show(ex.Message);
			};
		}

		/// <summary>
		/// Redraws screenmap from mainmap at the current view, keeping the old screenmap's size.
		/// Because every preview starts here, successive previews replace each other instead of
		/// stacking.
		/// </summary>
		private void MakeScreenMap()
		{
			Graphics g_screenmap=null;

			int swidth=0,sheight=0;

			if (Talkback.mainmap==null) {return;};
			if (Talkback.screenmap!=null)
			{
				swidth = Talkback.screenmap.Width;
				sheight = Talkback.screenmap.Height;
				Talkback.screenmap.Dispose();
			} 

			// The old bitmap was disposed above, so only its width and height carry over to the
			// new one.
			Talkback.screenmap = new Bitmap(swidth,sheight,PixelFormat.Format24bppRgb);
			g_screenmap = Graphics.FromImage(Talkback.screenmap);
			g_screenmap.InterpolationMode = Talkback.renderquality;
			// The source rectangle starts at the viewport origin and covers mainmap's size divided
			// by zoom. Example: a 2000x1000 image at zoom 2 takes a 1000x500 area, which is scaled
			// to fill screenmap.
			Rectangle irect = new Rectangle((int)Talkback.vport_x,(int)Talkback.vport_y,
				(int)((float)Talkback.mainmap.Width/(float)Talkback.zoom),
				(int)((float)Talkback.mainmap.Height/(float)Talkback.zoom));
			Rectangle rect = new Rectangle(0,0,swidth,sheight);
			g_screenmap.DrawImage(Talkback.mainmap,rect,irect,GraphicsUnit.Pixel);
			g_screenmap.Dispose();
		}

		/// <summary>
		/// Replaces undomap with a full copy of mainmap in the same pixel format; do_edit and
		/// do_gang call it before they change mainmap.
		/// </summary>
		private void MakeUndo()
		{
			if (Talkback.mainmap==null) {return;};
			if (Talkback.undomap!=null)
			{
				Talkback.undomap.Dispose();
			}

			Cursor=Cursors.WaitCursor;
			PixelFormat aformat = Talkback.mainmap.PixelFormat;
			Rectangle rect = new Rectangle(0,0,Talkback.mainmap.Width,Talkback.mainmap.Height);
			Talkback.undomap = Talkback.mainmap.Clone(rect,aformat);
			Cursor=Cursors.Default;
		}

		/// <summary>
		/// Shared release handler for the gamma, low and high bars: it stops the guide drawing,
		/// clears the tints unless edits are combined, and previews cont_gamma.
		/// </summary>
		private void gamma_bar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			dolines=false;
			if (!gangBox.Checked) 
			{ 
				gamma_bar.BackColor=System.Drawing.SystemColors.Control;
				lo_bar.BackColor=System.Drawing.SystemColors.Control;
				hi_bar.BackColor=System.Drawing.SystemColors.Control;
			}
			edit_op="cont_gamma";
			do_edit(lo_bar.Value,hi_bar.Value,(float)gamma_bar.Value,false,ctrl);

			// Asks the owner to repaint a 1x1 area at its origin, then recounts the selection from
			// the newly edited screenmap.
			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		private void gamma_bar_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			dolines = true;
			pictureBox1.Invalidate();
		}

		/// <summary>
		/// Updates the gamma label and tints only the bar that moved. Example: gamma 150, low 10,
		/// high 240 shows "Gamma: 1.50 : 10 : 240".
		/// </summary>
		private void gamma_bar_Scroll(object sender, System.EventArgs e)
		{
			dolines = true;
            gam_lbl.Text = "Gamma: " + ((float)gamma_bar.Value / 100).ToString("f2") + " : " +
                            lo_bar.Value + " : " + hi_bar.Value;
			if (sender==gamma_bar)
			{
				// A bar away from its neutral value takes Talkback.color, and the default colour
				// when back at neutral; gangBox_CheckedChanged uses the same rule.
				if (gamma_bar.Value!=100){gamma_bar.BackColor = Talkback.color;}	
                else	{	gamma_bar.BackColor = System.Drawing.SystemColors.Control;}
			}
			if (sender==lo_bar)
			{
				if (lo_bar.Value!=0){lo_bar.BackColor = Talkback.color;}
                else	{	lo_bar.BackColor = System.Drawing.SystemColors.Control;}
			}
			if (sender==hi_bar)
			{
				if (hi_bar.Value!=255){hi_bar.BackColor = Talkback.color;}
                else	{	hi_bar.BackColor = System.Drawing.SystemColors.Control;}
			}
			pictureBox1.Invalidate();
		}

		/// <summary>
		/// Shared scroll handler for the single-value bars: it updates the matching label and tints
		/// the bar when off its neutral value. Nothing is applied until the mouse is released.
		/// </summary>
		private void sat_bar_Scroll(object sender, System.EventArgs e)
		{
			if (sender==sat_bar)
			{
				sat1.Text = "Saturation " + sat_bar.Value;
				if (sat_bar.Value!=100){sat_bar.BackColor = Talkback.color;}
                else	{sat_bar.BackColor = System.Drawing.SystemColors.Control; }
			}
			if (sender==ld_bar)
			{
                // Light/Dark runs 0 to 200 with 100 as neutral, so the label shows -100 to 100.
                int temp = ld_bar.Value - 100;
				ld1.Text = "Light/Dark  " + temp.ToString();
				if (ld_bar.Value!=100){ld_bar.BackColor = Talkback.color;}
                else { ld_bar.BackColor = System.Drawing.SystemColors.Control; }
			}
			if (sender==sharp_bar)
			{
                // The label shows the bar value less 15, so the neutral 50 reads 35 and the range
                // 0 to 100 reads -15 to 85.
                int temp = sharp_bar.Value - 15;
				sharp1.Text = "Sharp/Blur  " + temp.ToString();
				if (sharp_bar.Value!=50){sharp_bar.BackColor = Talkback.color;}
                else { sharp_bar.BackColor = System.Drawing.SystemColors.Control; }
			}
			if (sender==efs_bar)
			{
				efs1.Text = "     EFS      " + efs_bar.Value;
				if (efs_bar.Value!=5){efs_bar.BackColor = Talkback.color;}
				else { efs_bar.BackColor = System.Drawing.SystemColors.Control; }
			}
			if (sender==usm_bar)
			{
				usm1.Text = "    USM       " + usm_bar.Value;
				if (usm_bar.Value!=30){usm_bar.BackColor = Talkback.color;}
				else { usm_bar.BackColor = System.Drawing.SystemColors.Control; }
			}
			if (sender==med_bar)
			{
				med1.Text = " Median  " + med_bar.Value;
				// Values 99 to 101 snap to 100, a small dead zone that makes the neutral point
				// easy to hit.
				if (med_bar.Value>=99 && med_bar.Value<=101){med_bar.Value=100;med_bar.BackColor=System.Drawing.SystemColors.Control;}
				else { med_bar.BackColor = Talkback.color; }
			}
			if (sender==dist_bar)
			{
				dist1.Text = "  Distort  " + dist_bar.Value;
				if (dist_bar.Value!=100){dist_bar.BackColor = Talkback.color;}
				else { dist_bar.BackColor = System.Drawing.SystemColors.Control; }
			}
			if (sender==gauss_bar)
			{
				gauss1.Text = "   Gauss  " + gauss_bar.Value;
				if (gauss_bar.Value!=50){gauss_bar.BackColor = Talkback.color;}
				else { gauss_bar.BackColor = System.Drawing.SystemColors.Control; }
			}
			if (sender==exp_bar)
			{
				expand1.Text = " Exp/Cond  " + exp_bar.Value;
				if (exp_bar.Value!=100){exp_bar.BackColor = Talkback.color;}
				else { exp_bar.BackColor = System.Drawing.SystemColors.Control; }
				// Marks the expand bar as active and redraws pictureBox1 while dragging.
				dogamma = true;
				pictureBox1.Invalidate();
			}
			if (sender==vig_bar)
			{
                int temp = vig_bar.Value - 100;
				vignette1.Text = " Vignette  " + temp.ToString();
				if (vig_bar.Value!=100){vig_bar.BackColor = Talkback.color;}
				else { vig_bar.BackColor = System.Drawing.SystemColors.Control; }
			}
		}
		
		/// <summary>
		/// Each release handler below follows the same pattern: clear the tint unless combining,
		/// store edit_op, refresh the label, preview with the bar value, repaint the owner and
		/// recount the preview.
		/// </summary>
		private void sat_bar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!gangBox.Checked) { sat_bar.BackColor=System.Drawing.SystemColors.Control;}
			edit_op="saturation";
			sat1.Text = "Saturation " + sat_bar.Value;
			// The value goes in as lo_val; do_edit casts it to int for CallDLL, and the two zeros
			// fill the unused parameters.
			do_edit((float)sat_bar.Value,0,0,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		private void ld_bar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!gangBox.Checked) { ld_bar.BackColor=System.Drawing.SystemColors.Control;}
			edit_op="lite_dark";
            int temp = ld_bar.Value - 100;
			ld1.Text = "Light/Dark  " + temp.ToString();
			do_edit((float)ld_bar.Value,0,0,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		private void sharp_bar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!gangBox.Checked) { sharp_bar.BackColor=System.Drawing.SystemColors.Control;}
			edit_op="sharp_blur";
            int temp = sharp_bar.Value - 15;
            sharp1.Text = "Sharp/Blur  " + temp.ToString();
			do_edit((float)sharp_bar.Value,0,0,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		private void efs_bar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!gangBox.Checked) { efs_bar.BackColor=System.Drawing.SystemColors.Control;}
			edit_op="efs";
			efs1.Text = "     EFS      " + efs_bar.Value;
			do_edit((float)efs_bar.Value,0,0,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		private void med_bar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!gangBox.Checked) { med_bar.BackColor=System.Drawing.SystemColors.Control;}
			edit_op="median";
			med1.Text = " Median  " + med_bar.Value;
			do_edit((float)med_bar.Value,0,0,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		private void dist_bar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!gangBox.Checked) { dist_bar.BackColor=System.Drawing.SystemColors.Control;}
			edit_op="distort";
			dist1.Text = "  Distort  " + dist_bar.Value;
			do_edit((float)dist_bar.Value,0,0,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		/// <summary>
		/// Swap has no bar and no parameters; do_edit never routes it through do_gang even when
		/// Combine Edits is checked.
		/// </summary>
		private void swap_btn_Click(object sender, System.EventArgs e)
		{
			edit_op="swap";
			do_edit(0,0,0,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		private void gauss_bar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!gangBox.Checked) { gauss_bar.BackColor=System.Drawing.SystemColors.Control;}
			edit_op="gauss_smooth";
			gauss1.Text = "   Gauss  " + gauss_bar.Value;
			// The fixed 100 is passed as the operation's second integer parameter, both here and
			// when committing.
			do_edit((float)gauss_bar.Value,100,0,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		private void exp_bar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!gangBox.Checked) { exp_bar.BackColor=System.Drawing.SystemColors.Control;}
			edit_op="expand_contract";
			expand1.Text = " Exp/Cond  " + exp_bar.Value;
			dogamma=false;
			do_edit((float)exp_bar.Value,0,0,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		private void exp_bar_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			dogamma = true;
			pictureBox1.Invalidate();
		}

		private void vig_bar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!gangBox.Checked) { vig_bar.BackColor=System.Drawing.SystemColors.Control;}
			edit_op="vignette";
            int temp = vig_bar.Value - 100;
            vignette1.Text = " Vignette " + temp.ToString();
			decimal radius = vig_spin.Value;
			// Passes the offset from neutral and the spin value scaled by 100. Example: bar 150
			// and spin 2.0 give 50 and 200.
			do_edit((float)(vig_bar.Value-100),(float)radius*100.0f,0,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		private void usm_bar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!gangBox.Checked) { usm_bar.BackColor=System.Drawing.SystemColors.Control;}
			edit_op="unsharp_mask";
			usm1.Text = "    USM       " + usm_bar.Value;
			do_edit((float)usm_bar.Value,0,0,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		/// <summary>
		/// Replays the pending operation with commit true, reading the current bar values. The
		/// Enabled guard returns when no preview is pending; the previews that enable the button
		/// run after edit_op is set.
		/// </summary>
		public void commit_btn_Click(object sender, System.EventArgs e)
		{
			if (!commit_btn.Enabled){return;};
			if (edit_op.Equals("cont_gamma"))
			{
				do_edit(lo_bar.Value,hi_bar.Value,(float)gamma_bar.Value,true,ctrl);
			}
			if (edit_op.Equals("saturation"))
			{
				do_edit((float)sat_bar.Value,0,0,true,ctrl);
			}
			if (edit_op.Equals("lite_dark"))
			{
				do_edit((float)ld_bar.Value,0,0,true,ctrl);
			}
			if (edit_op.Equals("sharp_blur"))
			{
				do_edit((float)sharp_bar.Value,0,0,true,ctrl);
			}
			if (edit_op.Equals("efs"))
			{
				do_edit((float)efs_bar.Value,0,0,true,ctrl);
			}
			if (edit_op.Equals("unsharp_mask"))
			{
				do_edit((float)usm_bar.Value,0,0,true,ctrl);
			}
			if (edit_op.Equals("median"))
			{
				do_edit((float)med_bar.Value,0,0,true,ctrl);
			}
			if (edit_op.Equals("distort"))
			{
				do_edit((float)dist_bar.Value,0,0,true,ctrl);
			}
			if (edit_op.Equals("swap"))
			{
				do_edit(0,0,0,true,ctrl);
			}
			if (edit_op.Equals("gauss_smooth"))
			{
				do_edit((float)gauss_bar.Value,100,0,true,ctrl);
			}
			if (edit_op.Equals("expand_contract"))
			{
				do_edit((float)exp_bar.Value,0,0,true,ctrl);
			}
			if (edit_op.Equals("vignette"))
			{
				decimal radius = vig_spin.Value;
				do_edit((float)(vig_bar.Value-100),(float)radius*100.0f,0,true,ctrl);

			}
			// Hue goes in as degrees; saturation and value are divided by 100, so a saturation bar
			// of 50 becomes 0.5.
			if (edit_op.Equals("hue_sat_val"))
			{
				float hue = (float)hsv_hue.Value;
				float sat = (float)hsv_sat.Value/100.0f;
				float val = (float)hsv_val.Value/100.0f;
				do_edit(hue,sat,val,true,ctrl);
			}
			// A preset commit applies every off-neutral bar through do_gang.
			if (edit_op.Equals("preset"))
			{
				do_gang(true,ctrl);
			}
			Owner.Activate();
			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);	
		}

		/// <summary>
		/// Discards the preview by rebuilding screenmap from the unchanged mainmap, then disables
		/// Commit and Clear until the next preview.
		/// </summary>
		private void clear_btn_Click(object sender, System.EventArgs e)
		{
			MakeScreenMap();
			commit_btn.Enabled=false;
			clear_btn.Enabled=false;
			SendtoEdit(Talkback.screenmap);
			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
		}

		/// <summary>
		/// Sets every bar back to its neutral value. TrackBar raises Scroll only for user movement,
		/// not for code that sets Value, so the labels and tints are rewritten here directly.
		/// </summary>
		public void gam_reset_Click(object sender, System.EventArgs e)
		{
			sat_bar.Value = 100;
            sat_bar.BackColor = System.Drawing.SystemColors.Control;
			ld_bar.Value = 100;
            ld_bar.BackColor = System.Drawing.SystemColors.Control;
			sharp_bar.Value = 50;
            sharp_bar.BackColor = System.Drawing.SystemColors.Control;
			efs_bar.Value = 5;
            efs_bar.BackColor = System.Drawing.SystemColors.Control;
			usm_bar.Value = 30;
            usm_bar.BackColor = System.Drawing.SystemColors.Control;
			med_bar.Value = 100;
            med_bar.BackColor = System.Drawing.SystemColors.Control;
			dist_bar.Value = 100;
            dist_bar.BackColor = System.Drawing.SystemColors.Control;
			gauss_bar.Value = 50;
            gauss_bar.BackColor = System.Drawing.SystemColors.Control;
			exp_bar.Value = 100;
            exp_bar.BackColor = System.Drawing.SystemColors.Control;
			vig_bar.Value = 100;
            vig_bar.BackColor = System.Drawing.SystemColors.Control;
			hsv_hue.Value  = 180;
            hsv_hue.BackColor = System.Drawing.SystemColors.Control;
			hsv_val.Value = 100;
            hsv_val.BackColor = System.Drawing.SystemColors.Control;
			hsv_sat.Value = 50;
            hsv_sat.BackColor = System.Drawing.SystemColors.Control;
			sat1.Text = "Saturation " + sat_bar.Value;
            int temp = ld_bar.Value - 100; ld1.Text = "Light/Dark  " + temp.ToString(); 
            temp = sharp_bar.Value - 15; sharp1.Text = "Sharp/Blur  " + temp.ToString();
            efs1.Text = "     EFS      " + efs_bar.Value;
			med1.Text = " Median  " + med_bar.Value;
			dist1.Text = "  Distort  " + dist_bar.Value;
			gauss1.Text = "   Gauss  " + gauss_bar.Value;
			expand1.Text = " Exp/Cond  " + exp_bar.Value;
			temp = vig_bar.Value - 100;
			vignette1.Text = " Vignette  " + temp.ToString();
            usm1.Text = "    USM       " + usm_bar.Value;
			// Puts the HSV swatch back to mid-grey.
			panel2.BackColor=System.Drawing.Color.FromArgb(127,127,127);
			lo_bar.Value=0;
			hi_bar.Value=255;
			gamma_bar.Value=100;
			temp_lo_bar = 0;
			temp_hi_bar = 255;
			gam_lbl.Text = "Gamma: " + ((float)gamma_bar.Value / 100).ToString("f2") + " : " +
                            lo_bar.Value + " : " + hi_bar.Value;
		
			lo_bar.BackColor=System.Drawing.SystemColors.Control;
			hi_bar.BackColor=System.Drawing.SystemColors.Control;
			gamma_bar.BackColor=System.Drawing.SystemColors.Control;
			// Ends like clear_btn_Click: the preview is dropped and the counts are rebuilt.
			MakeScreenMap();
			commit_btn.Enabled=false;
			clear_btn.Enabled=false;
			SendtoEdit(Talkback.screenmap);
			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);	

		}

		/// <summary>
		/// Applies a gamma change with GDI+ ImageAttributes instead of the external assembly. The
		/// exponent is 1/(e_val/100), so e_val 200 gives 0.5 and e_val 50 gives 2.
		/// </summary>
		private void do_gamma(int e_val, bool commit)
		{
			int h=0,w=0,x=0,y=0;
			ImageAttributes Convert_Specs=null;
			Graphics g_mainmap=null;
			Graphics g_screenmap=null;
			ImageAttributes Convert_Specs2=null;

			if (commit)
			{
				if (Talkback.mainmap.PixelFormat!=PixelFormat.Format24bppRgb)
				{
					MessageBox.Show("Not enabled for palettized images","",MessageBoxButtons.OK,MessageBoxIcon.Information);
					return;
				};
				commit_btn.Enabled=false;
				clear_btn.Enabled=false;
				// Maps the screen selection into mainmap pixels: x = vport_x +
				// select.X*hscale/zoom. Example: vport_x 100, select.X 40, hscale 1.5, zoom 2
				// gives 100 + 60/2 = 130.
				x = (int)(Talkback.vport_x + ((float)Talkback.select.X*Talkback.hscale)/(float)Talkback.zoom);
				y = (int)(Talkback.vport_y + ((float)Talkback.select.Y*Talkback.vscale)/(float)Talkback.zoom);
				w = (int)((float)Talkback.select.Width*Talkback.hscale / (float)Talkback.zoom);
				h = (int)((float)Talkback.select.Height*Talkback.vscale/(float)Talkback.zoom);
				// A selection spanning the whole screen width is widened to the whole of mainmap,
				// not only the part in view; the same holds for height below.
				if (Talkback.select.X== 0 && Talkback.select.Width == Talkback.screenmap.Width)
				{
					x = 0;
					w = Talkback.mainmap.Width;
				}
				if (Talkback.select.Y== 0 && Talkback.select.Height == Talkback.screenmap.Height)
				{
					y = 0;
					h = Talkback.mainmap.Height;
				}
				g_mainmap = Graphics.FromImage(Talkback.mainmap);
				Convert_Specs = new ImageAttributes();
				Convert_Specs.SetGamma((float)(1.0/(((float)e_val)/100.0)),ColorAdjustType.Bitmap);
				Rectangle dest_rect = new Rectangle(x,y,w,h);
				// Draws the region of mainmap onto itself through the gamma attributes, then
				// regenerates the on-screen copy.
				g_mainmap.DrawImage(Talkback.mainmap,dest_rect,x,y,w,h,GraphicsUnit.Pixel,Convert_Specs);
				g_mainmap.Dispose();
				MakeScreenMap();
			} 
			else
			{
				g_screenmap = Graphics.FromImage(Talkback.screenmap);
				Convert_Specs2 = new ImageAttributes();
				Convert_Specs2.SetGamma((float)(1.0/(((float)e_val)/100.0)),ColorAdjustType.Bitmap);
				// The preview path applies the same gamma to the selection of screenmap in place
				// and enables Commit and Clear.
				g_screenmap.DrawImage(Talkback.screenmap,Talkback.select,Talkback.select.X,Talkback.select.Y,
					Talkback.select.Width,Talkback.select.Height,GraphicsUnit.Pixel,Convert_Specs2);
				g_screenmap.Dispose();
				commit_btn.Enabled=true;
				clear_btn.Enabled=true;
			}
		}

		/// <summary>
		/// a gang-do was done from the "gang" checkbox two or more boxes were selected.  Call the DLL with the other
		/// settings supplied from bars
		/// </summary>
		/// <param name="commit"></param>
		private void do_gang(bool commit, bool ctrl)
		{
			// The operations run in a fixed order on one bitmap, each seeing the previous result:
			// saturation, contrast/gamma, distort, unsharp mask, light/dark, EFS, sharp/blur,
			// median, expand/contract, Gauss, vignette, then hue/saturation/value. Each runs only
			// when its bars differ from neutral.
			int h=0,w=0,x=0,y=0;
			Region dummy_region=null;
			float[] amount = {0f,0f,0f,0f};
			float[] pars={0,0,0,0};

			// The progress bar's Maximum is 12, and each branch steps it once before each of its
			// 12 operations.
			progressBar1.Value=0;
			progressBar1.Visible = true;

			// The pixel-format check hides the progress bar again before it returns.
			if (commit)
			{
				if (Talkback.mainmap.PixelFormat!=PixelFormat.Format24bppRgb)
				{
					progressBar1.Visible = false;
					MessageBox.Show("Not enabled for palettized images","",MessageBoxButtons.OK,MessageBoxIcon.Information);
					return;
				};
				// The undo copy is taken even when no bar is off neutral.
				MakeUndo();
				commit_btn.Enabled=false;
				clear_btn.Enabled=false;
				dummy_region=null;
				x = (int)(Talkback.vport_x + ((float)Talkback.select.X*Talkback.hscale)/(float)Talkback.zoom);
				y = (int)(Talkback.vport_y + ((float)Talkback.select.Y*Talkback.vscale)/(float)Talkback.zoom);
				w = (int)((float)Talkback.select.Width*Talkback.hscale / (float)Talkback.zoom);
				h = (int)((float)Talkback.select.Height*Talkback.vscale/(float)Talkback.zoom);
				if (Talkback.select.X== 0 && Talkback.select.Width == Talkback.screenmap.Width)
				{
					x = 0;
					w = Talkback.mainmap.Width;
				}
				if (Talkback.select.Y== 0 && Talkback.select.Height == Talkback.screenmap.Height)
				{
					y = 0;
					h = Talkback.mainmap.Height;
				}
				progressBar1.PerformStep();
				if (sat_bar.Value!=100)
				{
					Rectangle rect = new Rectangle(x,y,w,h);
					// Commits pass last_ctrl_state, the modifier state of the preview, not the
					// live ctrl.
					CallDLL(Talkback.thedll, "saturation", Talkback.mainmap, rect, dummy_region, sat_bar.Value, 0, rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				progressBar1.PerformStep(); 
				if (lo_bar.Value!=0 || hi_bar.Value!=255 || gamma_bar.Value != 100)
				{
					pars[0] = lo_bar.Value;
					pars[1] = hi_bar.Value;
					pars[2] = gamma_bar.Value;
                    // The fourth value is 1 when conBox is pressed and 0 otherwise.
                    pars[3] = (conBox.Checked) ? 1f : 0f;
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL_PARS(Talkback.thedll, "cont_gamma",Talkback.mainmap, rect, dummy_region, pars, rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				progressBar1.PerformStep();
				if (dist_bar.Value!=100)
				{
					// The distort centre is mapped into mainmap with the same scaling as the
					// selection origin.
					double xdx = Talkback.vport_x + (float)Talkback.distort_source.X*Talkback.hscale/(float)Talkback.zoom;
					double ydy = Talkback.vport_y + (float)Talkback.distort_source.Y*Talkback.vscale/(float)Talkback.zoom;
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL3(Talkback.thedll,"distort",Talkback.mainmap, rect, dummy_region, 
						(float)dist_bar.Value,(float)xdx,(float)ydy, 
						rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				progressBar1.PerformStep();
				if (usm_bar.Value!=30)
				{
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL(Talkback.thedll, "unsharp_mask", Talkback.mainmap, rect, 
						dummy_region, usm_bar.Value, 0, rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				progressBar1.PerformStep();
				if (ld_bar.Value!=100)
				{
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL(Talkback.thedll,"lite_dark",Talkback.mainmap,rect,dummy_region,ld_bar.Value,0,rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				progressBar1.PerformStep();
				if (efs_bar.Value!=5)
				{
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL(Talkback.thedll,"efs",Talkback.mainmap,rect,dummy_region,efs_bar.Value,0,rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				progressBar1.PerformStep();
				if (sharp_bar.Value!=50)
				{
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL(Talkback.thedll,"sharp_blur",Talkback.mainmap,rect,dummy_region,sharp_bar.Value,0,rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				progressBar1.PerformStep();
				if (med_bar.Value!=100)
				{
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL(Talkback.thedll,"median",Talkback.mainmap,rect,dummy_region,med_bar.Value,0,rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				progressBar1.PerformStep();
				if (exp_bar.Value!=100)
				{
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL(Talkback.thedll,"expand_contract",Talkback.mainmap, rect,dummy_region,exp_bar.Value,0,rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				progressBar1.PerformStep();
				if (gauss_bar.Value!=50)
				{
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL(Talkback.thedll,"gauss_smooth",Talkback.mainmap,rect,dummy_region, gauss_bar.Value, 100,rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				progressBar1.PerformStep();
				if (vig_bar.Value!=100)
				{
					float xdx = Talkback.vport_x + (Talkback.select.X + Talkback.select.Width/2f + Talkback.vignette_source.X)*Talkback.hscale/(float)Talkback.zoom - (x + w/2f);
					float ydy = Talkback.vport_y + (Talkback.select.Y + Talkback.select.Height/2f + Talkback.vignette_source.Y)*Talkback.vscale/(float)Talkback.zoom - (y + h/2f);
					decimal radius = vig_spin.Value;
					// The vignette amount is the bar offset from 100, so a value of -100 to 100.
					// The spin value is scaled by 100, so 0.2 to 5 becomes 20 to 500. Both are
					// followed by the centre's offset from the middle of rect in mainmap pixels.
					float[] vpars = {(float)(vig_bar.Value-100), (float)radius*100, xdx, ydy};
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL_PARS(Talkback.thedll,"vignette",Talkback.mainmap, rect,dummy_region, vpars,rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				progressBar1.PerformStep();
				// Any one of the three HSV bars off neutral runs the operation with all three
				// values.
				if (hsv_hue.Value!=180 || hsv_val.Value!=100 || hsv_sat.Value !=50)
				{
					float hue = (float)hsv_hue.Value;
					float sat = (float)hsv_sat.Value/100.0f;
					float val = (float)hsv_val.Value/100.0f;
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL3(Talkback.thedll,"hue_sat_val",Talkback.mainmap, rect, dummy_region,	hue,sat,val,rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				MakeScreenMap();
			} //endif commit
			else {
				// Preview starts from a fresh screenmap and records ctrl so the commit can reuse
				// it.
				MakeScreenMap();
				dummy_region = null;
				last_ctrl_state = ctrl;
				progressBar1.PerformStep();
				if (sat_bar.Value!=100)
				{
					CallDLL(Talkback.thedll, "saturation", Talkback.screenmap, Talkback.select, dummy_region, sat_bar.Value, 0, rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				progressBar1.PerformStep();
				if (lo_bar.Value!=0 || hi_bar.Value!=255 || gamma_bar.Value !=100)
				{
					pars[0] = lo_bar.Value;
					pars[1] = hi_bar.Value;
					pars[2] = gamma_bar.Value;
                    pars[3] = (conBox.Checked) ? 1f : 0f;
					CallDLL_PARS(Talkback.thedll, "cont_gamma", Talkback.screenmap, Talkback.select, dummy_region, pars, rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				progressBar1.PerformStep();
				if (dist_bar.Value!=100)
				{
					// The preview passes the distort centre in screen pixels unchanged, matching
					// screenmap's coordinates.
					CallDLL3(Talkback.thedll, "distort", Talkback.screenmap, Talkback.select, dummy_region, 
						(float)dist_bar.Value, Talkback.distort_source.X, Talkback.distort_source.Y, 
						rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				progressBar1.PerformStep();
				if (usm_bar.Value!=30)
				{
					CallDLL(Talkback.thedll, "unsharp_mask", Talkback.screenmap, Talkback.select, 
						dummy_region, usm_bar.Value, 0, rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				progressBar1.PerformStep();
				if (ld_bar.Value!=100)
				{
					CallDLL(Talkback.thedll,"lite_dark",Talkback.screenmap, Talkback.select,dummy_region,
						ld_bar.Value,0,rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				progressBar1.PerformStep();
				if (efs_bar.Value!=5)
				{
					CallDLL(Talkback.thedll,"efs",Talkback.screenmap, Talkback.select,dummy_region,
						efs_bar.Value,0,rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				progressBar1.PerformStep();
				if (sharp_bar.Value!=50)
				{
					CallDLL(Talkback.thedll,"sharp_blur", Talkback.screenmap, Talkback.select,dummy_region,
						sharp_bar.Value,0,rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				progressBar1.PerformStep();
				if (med_bar.Value!=100)
				{
					CallDLL(Talkback.thedll,"median", Talkback.screenmap, Talkback.select, dummy_region,
						med_bar.Value,0,rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				progressBar1.PerformStep();
				if (exp_bar.Value!=100)
				{
					CallDLL(Talkback.thedll,"expand_contract", Talkback.screenmap, Talkback.select,dummy_region,
						exp_bar.Value,0,rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				progressBar1.PerformStep();
				if (gauss_bar.Value!=50)
				{
					CallDLL(Talkback.thedll,"gauss_smooth", Talkback.screenmap, Talkback.select, dummy_region,
						gauss_bar.Value, 100, rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				progressBar1.PerformStep();
				if (vig_bar.Value!=100)
				{
					// The preview passes the vignette centre offset in screen pixels as stored.
					amount[0] = (float)(vig_bar.Value-100);
					decimal radius = vig_spin.Value;
					amount[1] = (float)radius*100.0f ;
					amount[2] = Talkback.vignette_source.X;
					amount[3] = Talkback.vignette_source.Y;
					CallDLL_PARS(Talkback.thedll, "vignette", Talkback.screenmap, Talkback.select, dummy_region, 
						amount, rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
					commit_btn.Enabled=true;
					clear_btn.Enabled=true;
				}
				progressBar1.PerformStep();
				if (hsv_hue.Value!=180 || hsv_val.Value!=100 || hsv_sat.Value !=50)
				{
					float hue = (float)hsv_hue.Value;
					float sat = (float)hsv_sat.Value/100.0f;
					float val = (float)hsv_val.Value/100.0f;
					CallDLL3(Talkback.thedll,"hue_sat_val",Talkback.screenmap, Talkback.select,dummy_region,
						hue,sat,val,rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				// Commit and Clear are enabled after any preview, even when no bar was off
				// neutral.
				commit_btn.Enabled=true;
				clear_btn.Enabled=true;
			} //endif commit
			progressBar1.Visible=false;
		}

		/// <summary>
		/// Does the editing operations in commit mode or display mode.  If commit==true then	perform edit and store
		/// in Talkback.mainmap.  And also compute the new screen size image.
		/// </summary>
		/// <param name="commit"></param>
		private void do_edit(float lo_val, float hi_val, float gamma, bool commit, bool ctrl)
		{
			float[] pars={0,0,0,0};
			float[] vpars={0,0,0,0};
			Region dummy=null;

			// With Combine Edits checked, every operation but swap goes to do_gang, which reads
			// the bars itself, so the values passed in are not used.
			if (gangBox.Checked && edit_op != "swap") //never gang swap
			{
				do_gang(commit, ctrl);
				return;
			}

			int w=0,h=0,x=0,y=0;
			Region dummy_region=null;
			// A single space in edit_op means the last operation was already committed.
			if (commit && edit_op!=" ")
			{
				if (Talkback.mainmap.PixelFormat!=PixelFormat.Format24bppRgb)
				{
					MessageBox.Show("Not enabled for palettized images","",MessageBoxButtons.OK,MessageBoxIcon.Information);
					return;
				};
				commit_btn.Enabled=false;
				clear_btn.Enabled=false;
				// Committing clears the low and high values kept from the last preview.
				temp_lo_bar=0;
				temp_hi_bar=255;
				// The undo copy is taken after the pixel-format check, so a refused commit leaves
				// undomap as it was.
				MakeUndo();
				dummy_region=null;
				x = (int)(Talkback.vport_x + ((float)Talkback.select.X*Talkback.hscale)/(float)Talkback.zoom);
				y = (int)(Talkback.vport_y + ((float)Talkback.select.Y*Talkback.vscale)/(float)Talkback.zoom);
				w = (int)((float)Talkback.select.Width*Talkback.hscale / (float)Talkback.zoom);
				h = (int)((float)Talkback.select.Height*Talkback.vscale/(float)Talkback.zoom);
				if (Talkback.select.X== 0 && Talkback.select.Width == Talkback.screenmap.Width)
				{
					x = 0;
					w = Talkback.mainmap.Width;
				}
				if (Talkback.select.Y== 0 && Talkback.select.Height == Talkback.screenmap.Height)
				{
					y = 0;
					h = Talkback.mainmap.Height;
				}
				// These operations take two integers; lo_val and hi_val are truncated. Example:
				// Gauss 50.0 and 100.0 become 50 and 100.
				if (edit_op=="saturation" || edit_op=="lite_dark" || edit_op=="sharp_blur" || edit_op=="efs" || 
					edit_op=="median" || edit_op=="swap" ||	edit_op=="gauss_smooth" || 
					edit_op=="expand_contract" || edit_op=="unsharp_mask")
				{
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL(Talkback.thedll,edit_op,Talkback.mainmap, rect, dummy_region,(int)lo_val,(int)hi_val,
						rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				if (edit_op== "distort")
				{
					// The distort centre is stored in screen pixels. Here it is mapped to mainmap as
					// the selection is; the preview passes the screen point unchanged.
					double xdx = Talkback.vport_x + (float)Talkback.distort_source.X*Talkback.hscale/(float)Talkback.zoom;
					double ydy = Talkback.vport_y + (float)Talkback.distort_source.Y*Talkback.vscale/(float)Talkback.zoom;
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL3(Talkback.thedll,edit_op,Talkback.mainmap, rect, dummy_region, lo_val,
						(float)xdx,(float)ydy, 
						rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				if (edit_op=="vignette")
				{
					// The preview takes the vignette centre as an offset, in screen pixels, from the
					// middle of the selection. The point it marks is mapped to mainmap as the
					// selection is, then taken as an offset from the middle of rect.
					double xdx = Talkback.vport_x + (Talkback.select.X + Talkback.select.Width/2f + Talkback.vignette_source.X)*Talkback.hscale/(float)Talkback.zoom - (x + w/2f);
					double ydy = Talkback.vport_y + (Talkback.select.Y + Talkback.select.Height/2f + Talkback.vignette_source.Y)*Talkback.vscale/(float)Talkback.zoom - (y + h/2f);
					vpars[0]=lo_val;
					vpars[1]=hi_val;
					vpars[2]=(float)xdx;
					vpars[3]=(float)ydy;
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL_PARS(Talkback.thedll,edit_op, Talkback.mainmap, rect, dummy_region, vpars,
						rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				if (edit_op=="cont_gamma")
				{
					pars[0]=lo_val;
					pars[1]=hi_val;
					pars[2]=gamma;
                    pars[3] = (conBox.Checked) ? 1f : 0f;
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL_PARS(Talkback.thedll, edit_op,Talkback.mainmap, rect, dummy_region, pars,
						rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				if (edit_op=="hue_sat_val")
				{
					Rectangle rect = new Rectangle(x,y,w,h);
					CallDLL3(Talkback.thedll, edit_op,Talkback.mainmap, rect,dummy_region,
						lo_val,hi_val,gamma,rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				}
				// Rebuilds the on-screen copy from the edited mainmap. Clearing edit_op here also
				// keeps the vignette, contrast/gamma and HSV blocks after this if/else from
				// running again on screenmap.
				MakeScreenMap();
				edit_op=" ";
			} else
			{
				// Preview path: here it handles only the two-integer operations and distort;
				// vignette, contrast/gamma and HSV previews run in the blocks that follow.
				temp_lo_bar=lo_bar.Value;
				temp_hi_bar=hi_bar.Value;
				MakeScreenMap();
				dummy = null;
				last_ctrl_state = ctrl;
				if (edit_op=="saturation" || edit_op=="lite_dark" || edit_op=="sharp_blur" || edit_op=="efs" || 
					edit_op=="median" || edit_op=="swap" ||	edit_op=="gauss_smooth" || 
					edit_op=="expand_contract" || edit_op=="unsharp_mask")
				{
					CallDLL(Talkback.thedll, edit_op,Talkback.screenmap, Talkback.select, dummy,(int)lo_val, (int)hi_val,
						rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				if (edit_op=="distort")
				{
					CallDLL3(Talkback.thedll, edit_op,Talkback.screenmap, Talkback.select, dummy, lo_val, Talkback.distort_source.X,
						Talkback.distort_source.Y, rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				}
				commit_btn.Enabled=true;
				clear_btn.Enabled=true;
			}
			// Reached only on a preview, since a commit has already set edit_op to a space. The
			// centre goes in as the screen offset from the middle of the selection, and
			// last_ctrl_state was just set to ctrl.
			if (edit_op=="vignette")
			{
				vpars[0]=lo_val;
				vpars[1]=hi_val;
				vpars[2]=Talkback.vignette_source.X;
				vpars[3]=Talkback.vignette_source.Y;
				CallDLL_PARS(Talkback.thedll,edit_op,Talkback.screenmap,Talkback.select,dummy,vpars,
					rBox.Checked,gBox.Checked,bBox.Checked, last_ctrl_state);
				commit_btn.Enabled=true;
				clear_btn.Enabled=true;
			}

			// Contrast/gamma preview: low, high, gamma and the conBox flag in one array.
			if (edit_op=="cont_gamma")
			{
				pars[0]=lo_val;
				pars[1]=hi_val;
				pars[2]=gamma;
                pars[3] = (conBox.Checked) ? 1f : 0f;
				CallDLL_PARS(Talkback.thedll,edit_op,Talkback.screenmap, Talkback.select,dummy,pars,
					rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				commit_btn.Enabled=true;
				clear_btn.Enabled=true;
			}
			// HSV preview: lo_val, hi_val and gamma here carry hue, saturation and value.
			if (edit_op=="hue_sat_val")
			{
				CallDLL3(Talkback.thedll,edit_op,Talkback.screenmap, Talkback.select,dummy,lo_val,hi_val,gamma,
					rBox.Checked,gBox.Checked,bBox.Checked, ctrl);
				commit_btn.Enabled=true;
				clear_btn.Enabled=true;
			}
		} //end do_edit

		/// <summary>
		/// Runs one operation from an external assembly. It loads the assembly from the path on
		/// each call, creates an instance of the first type GetTypes returns, and invokes the
		/// method named op, matched case-insensitively among methods declared on that type with any
		/// visibility. The target must accept bitmap, rectangle, region, two ints, three channel
		/// flags and the ctrl flag. Any failure is shown in a message box and swallowed, so the
		/// caller carries on.
		/// </summary>
		public void CallDLL(string thedll, string op, Bitmap amap, Rectangle arect, Region myreg, int param1, 
			int param2, bool r, bool g, bool b, bool ctrl)
		{
			// Argument slots in call order; the int and bool placeholders are overwritten below.
			object[] parr={null,null,null,0,0,false,false,false,false};
			Type[] types;
			object obj=null;
			try 
			{
				Assembly dll=null;
				Cursor=Cursors.WaitCursor;
				parr[0]=amap;			
				parr[1]=arect;
				parr[2]=myreg;
				parr[3]=param1;
				parr[4]=param2;
				parr[5]=r;
				parr[6]=g;
				parr[7]=b;
				parr[8]=ctrl;
				// InvokeMember wraps an exception thrown inside the operation in a
				// TargetInvocationException, and the catch below shows that wrapper's message.
				dll = Assembly.LoadFrom(thedll);
				types = dll.GetTypes();
				obj = Activator.CreateInstance(types[0]);
				types[0].InvokeMember(op, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance |
					BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, obj, parr); 
				Cursor = Cursors.Default;
			}
			catch(Exception ex)
			{
				Cursor = Cursors.Default;
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Same loading and invoking as CallDLL, but with three float parameters, so the target
		/// method takes ten arguments.
		/// </summary>
		public void CallDLL3(string thedll, string op, Bitmap amap, Rectangle arect, Region myreg, float param1, 
			float param2, float param3, bool r, bool g, bool b, bool ctrl)
		{
			object[] parr={null,null,null,0,0,0,false,false,false,false};
			Type[] types;
			object obj=null;
			try 
			{
				Assembly dll=null;
				Cursor=Cursors.WaitCursor;
				parr[0]=amap;			
				parr[1]=arect;
				parr[2]=myreg;
				parr[3]=param1;
				parr[4]=param2;
				parr[5]=param3;
				parr[6]=r;
				parr[7]=g;
				parr[8]=b;
				parr[9]=ctrl;
				dll = Assembly.LoadFrom(thedll);
				types = dll.GetTypes();
				obj = Activator.CreateInstance(types[0]);
				types[0].InvokeMember(op, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance |
					BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, obj, parr); 
				Cursor = Cursors.Default;
			}
			catch(Exception ex)
			{
				Cursor = Cursors.Default;
				MessageBox.Show(ex.Message);
			}
		}
		/// <summary>
		/// Same as CallDLL, but all numeric settings travel as one float array, so the target
		/// method takes eight arguments.
		/// </summary>
		public void CallDLL_PARS(string thedll, string op, Bitmap amap, Rectangle arect, Region myreg, float[] pars, 
			bool r, bool g, bool b, bool ctrl)
		{
			object[] parr={null,null,null,0,false,false,false,false};
			Type[] types;
			object obj=null;
			try 
			{
				Assembly dll=null;
				Cursor=Cursors.WaitCursor;
				parr[0]=amap;			
				parr[1]=arect;
				parr[2]=myreg;
				parr[3]=pars;
				parr[4]=r;
				parr[5]=g;
				parr[6]=b;
				parr[7]=ctrl;
				dll = Assembly.LoadFrom(thedll);
				types = dll.GetTypes();
				obj = Activator.CreateInstance(types[0]);
				types[0].InvokeMember(op, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance |
					BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, obj, parr); 
				Cursor = Cursors.Default;
			}
			catch(Exception ex)
			{
				Cursor = Cursors.Default;
				MessageBox.Show(ex.Message);
			}
		}
		#region events
		private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Shows the horizontal pointer position inside pictureBox1; the label is visible only
			// while the pointer is over the box.
			label1.Text = e.X.ToString();
		}

		private void pictureBox1_MouseEnter(object sender, System.EventArgs e)
		{
			label1.Visible=true;
		}

		private void pictureBox1_MouseLeave(object sender, System.EventArgs e)
		{
			label1.Visible=false;
		}

		private void Editform_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode==Keys.ControlKey)
			{
				ctrl=true;
			}
		}

		private void Editform_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Any key release clears the flag, not only Control.
			ctrl=false;
		}

		private void rBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Mirrors each channel box into Talkback's static flags; the same states are also
			// passed straight into every operation call.
			if (sender==rBox){Talkback.red=rBox.Checked;}
			if (sender==gBox){Talkback.grn=gBox.Checked;}
			if (sender==bBox){Talkback.blu=bBox.Checked;}
		}
		#endregion events

		#region HSV controls
		/// <summary>
		/// Snaps the hue and value bars to neutral when near it, tints bars off neutral, and paints
		/// panel2 with a swatch showing the HSV settings applied to mid-grey.
		/// </summary>
		private void hsv_hue_Scroll(object sender, System.EventArgs e)
		{
			float r,g,b;
			float F;
			int sector;

			float p,q,t;
			int rval,gval,bval;
			float fhue;
			float fsat,fval;
			if (sender==hsv_hue)
			{
				// Hue 179 to 181 snaps to 180 and value 99 to 101 to 100, dead zones around the
				// neutral points.
				if (hsv_hue.Value>=179 && hsv_hue.Value<=181)
				{
					hsv_hue.Value=180;
					hsv_hue.BackColor=System.Drawing.SystemColors.Control;
				} else {hsv_hue.BackColor=Talkback.color;};
			}

			if (sender==hsv_val)
			{
				if (hsv_val.Value>=99 && hsv_val.Value<=101)
				{
					hsv_val.Value=100;
					hsv_val.BackColor=System.Drawing.SystemColors.Control;
				} else {hsv_val.BackColor=Talkback.color;};
			}

			if (sender==hsv_sat)
			{
				if (hsv_sat.Value !=50) {hsv_sat.BackColor=Talkback.color;} 
				else {hsv_sat.BackColor=System.Drawing.SystemColors.Control;};
			}


			fhue = (float)(hsv_hue.Value);
			fsat = (float)(hsv_sat.Value)/100.0f;
			fval = (float)(hsv_val.Value)/100.0f;
			r = 127.0f;
			g = 127.0f;
			b = 127.0f;

			// HSV to RGB by 60-degree sector: F is hue/60, sector is its whole part and G its
			// fraction. The hue bar ends at 359, so the sector is always 0 to 5, the cases each
			// switch covers.
			F = (float)(fhue/60.0);
			sector=(int)Math.Floor(F);
			float G;
			G = (float)(F-(float)sector);
			p = (float)(fval*(1-fsat));
			q = (float)(fval*(1-fsat*G));
			t = (float)(fval*(1-fsat*(1-G)));
			bval=0;gval=0;rval=0;
			// Each checked channel scales 127 by the sector's factor. Example: hue 180, saturation
			// 0.5, value 1 gives sector 3 and G 0, so p = 0.5 and q = 1, and the swatch is (63,
			// 127, 127). An unchecked channel stays 0.
			if (rBox.Checked)
			{
				r = 127.0f;
                switch (sector)
                {
                    case 0: r *= fval; break;
                    case 1: r *= q; break;
                    case 2: r *= p; break;
                    case 3: r *= p; break;
                    case 4: r *= t; break;
                    case 5: r *= fval; break;
                }
				// Clamped to 0 to 255; with value at most 2, 127 times any factor stays below 255.
				rval=(int)Math.Max(Math.Min(255.0f,r),0.0f);
			};

			if (gBox.Checked)
			{
				g = 127.0f;
                switch (sector)
                {
                    case 0: g *= t; break;
                    case 1: g *= fval; break;
                    case 2: g *= fval; break;
                    case 3: g *= q; break;
                    case 4: g *= p; break;
                    case 5: g *= p; break;
                }
				gval=(int)Math.Max(Math.Min(255.0f,g),0.0f);
			};

			if (bBox.Checked)
			{
				b = 127.0f;
                switch (sector)
                {
                    case 0: b *= p; break;
                    case 1: b *= p; break;
                    case 2: b *= t; break;
                    case 3: b *= fval; break;
                    case 4: b *= fval; break;
                    case 5: b *= q; break;
                }
				bval=(int)Math.Max(Math.Min(255.0f,b),0.0f);
			};
			Color c = Color.FromArgb(rval,gval,bval);
			panel2.BackColor=c;
		} //end hsv_hue_scroll

		/// <summary>
		/// Previews hue, saturation and value, with the last two divided by 100 to give 0 to 1 and
		/// 0 to 2.
		/// </summary>
		private void hsv_hue_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			float hue,sat,val;
			hue = (float)hsv_hue.Value;
			sat = (float)(hsv_sat.Value)/100.0f;
			val = (float)(hsv_val.Value)/100.0f;
			if (!gangBox.Checked) 
			{ 
				hsv_hue.BackColor=System.Drawing.SystemColors.Control;
				hsv_sat.BackColor=System.Drawing.SystemColors.Control;
				hsv_val.BackColor=System.Drawing.SystemColors.Control;
			}
			edit_op="hue_sat_val";
			do_edit(hue,sat,val,false,ctrl);

			Rectangle rect = new Rectangle(0,0,1,1);
			Owner.Invalidate(rect);
			SendtoEdit(Talkback.screenmap);
		}

		#endregion HSV controls

		private void gangBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// conBox only flips its caption; its state is read as the fourth contrast/gamma
			// parameter when an edit runs.
			if (sender==conBox)
			{
                if (conBox.Checked)
                {
                    conBox.Text = "> <";
                }  else  {   conBox.Text = "< >"; }
			} 
			else
            {

                // Clears every tint first, so unchecking Combine Edits leaves all bars plain.
                sat_bar.BackColor = System.Drawing.SystemColors.Control;
                ld_bar.BackColor = System.Drawing.SystemColors.Control;
                sharp_bar.BackColor = System.Drawing.SystemColors.Control;
                efs_bar.BackColor = System.Drawing.SystemColors.Control;
                usm_bar.BackColor = System.Drawing.SystemColors.Control;
                med_bar.BackColor = System.Drawing.SystemColors.Control;
                dist_bar.BackColor = System.Drawing.SystemColors.Control;
                gauss_bar.BackColor = System.Drawing.SystemColors.Control;
                exp_bar.BackColor = System.Drawing.SystemColors.Control;
                vig_bar.BackColor = System.Drawing.SystemColors.Control;
                hsv_hue.BackColor = System.Drawing.SystemColors.Control;
                hsv_sat.BackColor = System.Drawing.SystemColors.Control;
                hsv_val.BackColor = System.Drawing.SystemColors.Control;
                lo_bar.BackColor = System.Drawing.SystemColors.Control;
                hi_bar.BackColor = System.Drawing.SystemColors.Control;
                gamma_bar.BackColor = System.Drawing.SystemColors.Control;
       
			  // When combining, every bar off its neutral value is tinted again, which marks the
			  // edits that do_gang will apply.
			  if (gangBox.Checked)
				{
					if (sat_bar.Value!=100){sat_bar.BackColor=Talkback.color;}
					if (ld_bar.Value!=100){ld_bar.BackColor=Talkback.color;}
					if (sharp_bar.Value!=50){sharp_bar.BackColor=Talkback.color;}
					if (efs_bar.Value!=5){efs_bar.BackColor=Talkback.color;}
					if (usm_bar.Value!=30){usm_bar.BackColor=Talkback.color;}
					if (med_bar.Value!=100){med_bar.BackColor=Talkback.color;}
					if (dist_bar.Value!=100){dist_bar.BackColor=Talkback.color;}
					if (gauss_bar.Value!=50){gauss_bar.BackColor=Talkback.color;}
					if (exp_bar.Value!=100){exp_bar.BackColor=Talkback.color;}
					if (vig_bar.Value!=100){vig_bar.BackColor=Talkback.color;}
					if (hsv_hue.Value!=180){hsv_hue.BackColor=Talkback.color;}
					if (hsv_val.Value!=100){hsv_val.BackColor=Talkback.color;}
					if (hsv_sat.Value!=50){hsv_sat.BackColor=Talkback.color;}
                    if (gamma_bar.Value != 100) { gamma_bar.BackColor = Talkback.color; }
                    if (lo_bar.Value != 0) { lo_bar.BackColor = Talkback.color; }
                    if (hi_bar.Value != 255) { hi_bar.BackColor = Talkback.color; }
				}
            }
		}

		private void presetBox_Click(object sender, System.EventArgs e)
		{
			// Opens the preset list on a plain click, not only on the arrow.
			presetBox.DroppedDown=true;
		}

		private void help_Click(object sender, System.EventArgs e)
		{
			string help_topic=null;
			string dest = null;
			// Changes the process's current directory to this_dir so the relative help file name
			// resolves.
			Directory.SetCurrentDirectory(this_dir);
			dest = "/htm/etools.htm";
			help_topic="PW_macaw.chm";
			Help.ShowHelp(this, help_topic, HelpNavigator.Topic, dest);
		}
    } // end Editform class
}
