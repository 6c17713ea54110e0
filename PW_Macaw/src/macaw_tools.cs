namespace PW_Macaw
{
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Calibrates the open Macaw file: one bandinfo row per page, dx,dy,offset,gain,ils,degrees (the
/// format SoloFlight and Mcaw_utils read), filled from clicks, lines and selections in the main
/// window in the mode chosen here (Talkback.auto_edit: 0 off, 1 TRS, 2 ILS, 3 RE, 4 Thermal).
/// </summary>
public partial class macaw_tools : System.Windows.Forms.Form
{
    public string this_dir;
    // One row per page: dx, dy, offset, gain, ils, degrees.
    public double[][] rows;
    public string[] bands;
    public Point ref_point;
    public float ref_angle;
    private RadioButton[] modes;
    private ListBox rowList;
    private NumericUpDown target;
    private Label readout;
    private Button save_btn;
    private Button apply_btn;
    private SaveFileDialog saveFileDialog1;

    unsafe public macaw_tools(string root)
    {
        int pages = 0, samples = 0, count = 0;
        this_dir = root;
        InitializeComponent();
        if (Talkback.is_macaw && Mcaw_utils.mcaw.Test(Talkback.currentfile, &pages, &samples))
        {
            bands = new string[pages];
            UInt32[] exposures = new UInt32[pages];
            Mcaw_utils.mcaw.GetBandData(Talkback.currentfile, bands, exposures, &count);
        }
        else
            bands = new string[0];
        rows = new double[bands.Length][];
        for (int k = 0; k < rows.Length; k++)
            rows[k] = new double[] { 0, 0, 0, 1, 0, 0 };
        modes[Talkback.auto_edit].Checked = true;
        ShowRows();
    }

    private void InitializeComponent()
    {
        string[] names = { "Off", "TRS", "ILS", "RE", "Thermal" };
        modes = new RadioButton[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            modes[i] = new RadioButton();
            modes[i].Text = names[i];
            modes[i].Location = new Point(8 + 70 * i, 6);
            modes[i].Size = new Size(68, 20);
            modes[i].CheckedChanged += new EventHandler(this.mode_CheckedChanged);
            this.Controls.Add(modes[i]);
        }
        Label label1 = new Label();
        label1.Text = "Target reflectance (%)";
        label1.Location = new Point(8, 32);
        label1.Size = new Size(130, 20);
        this.target = new NumericUpDown();
        this.target.Location = new Point(140, 30);
        this.target.Size = new Size(60, 20);
        this.target.Minimum = 1;
        this.target.Maximum = 100;
        this.target.Value = 50;
        this.readout = new Label();
        this.readout.Location = new Point(210, 32);
        this.readout.Size = new Size(150, 20);
        this.rowList = new ListBox();
        this.rowList.Location = new Point(8, 56);
        this.rowList.Size = new Size(352, 150);
        this.rowList.Font = new Font(FontFamily.GenericMonospace, 8f);
        this.save_btn = new Button();
        this.save_btn.Text = "Save";
        this.save_btn.Location = new Point(204, 212);
        this.save_btn.Click += new EventHandler(this.save_btn_Click);
        this.apply_btn = new Button();
        this.apply_btn.Text = "Apply";
        this.apply_btn.Location = new Point(284, 212);
        this.apply_btn.Click += new EventHandler(this.apply_btn_Click);
        this.saveFileDialog1 = new SaveFileDialog();
        this.saveFileDialog1.Filter = "Bandinfo|*.txt|All files|*.*";
        this.Controls.Add(label1);
        this.Controls.Add(this.target);
        this.Controls.Add(this.readout);
        this.Controls.Add(this.rowList);
        this.Controls.Add(this.save_btn);
        this.Controls.Add(this.apply_btn);
        this.ClientSize = new Size(368, 242);
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.ShowInTaskbar = false;
        this.Text = "MacawTools";
    }

    private void mode_CheckedChanged(object sender, EventArgs e)
    {
        int i = Array.IndexOf(modes, sender);
        if (modes[i].Checked) Talkback.auto_edit = i;
    }

    /// <summary>A bandinfo line: dx,dy,offset,gain,ils,degrees.</summary>
    private string Line(int k)
    {
        double[] r = rows[k];
        return String.Format(CultureInfo.InvariantCulture, "{0},{1},{2:0.####},{3:0.####},{4:0.##},{5:0.###}", (int)r[0], (int)r[1], r[2], r[3], r[4], r[5]);
    }

    private void ShowRows()
    {
        rowList.Items.Clear();
        for (int k = 0; k < rows.Length; k++)
            rowList.Items.Add(k + "  " + bands[k] + "  " + Line(k));
    }

    /// <summary>
    /// A click (x, y in image pixels) on page 0 sets the reference point and on page k the shift of
    /// row k; a line (length, angle) on page 0 sets the reference angle and on page k its degrees.
    /// </summary>
    public void macaw_tools_editTRS(int x, int y, float length, float angle, int page)
    {
        if (page < 0 || page >= rows.Length) return;
        if (length == 0 && angle == 0)
        {
            if (page == 0) ref_point = new Point(x, y);
            else
            {
                rows[page][0] = ref_point.X - x;
                rows[page][1] = ref_point.Y - y;
            }
        }
        else
        {
            if (page == 0) ref_angle = angle;
            else rows[page][5] = ref_angle - angle;
        }
        ShowRows();
    }

    /// <summary>The mean of the selection on every page goes to the ils column.</summary>
    public void macaw_tools_editILS(int width, int height, int pages)
    {
        double[] means = PageMeans(width, height);
        for (int k = 0; k < Math.Min(means.Length, rows.Length); k++)
            rows[k][4] = Math.Round(means[k], 2);
        ShowRows();
    }

    /// <summary>
    /// With the target reflectance entered here, each row's gain makes the selection's mean on
    /// that page read as the target; offset 0.
    /// </summary>
    public void macaw_tools_editRE(int width, int height, int pages)
    {
        double[] means = PageMeans(width, height);
        for (int k = 0; k < Math.Min(means.Length, rows.Length); k++)
        {
            if (means[k] <= 0) continue;
            rows[k][3] = (double)target.Value * 255.0 / (100.0 * means[k]);
            rows[k][2] = 0;
        }
        ShowRows();
    }

    /// <summary>Shows the selection's mean on page and its calibrated value offset + gain x mean.</summary>
    public void macaw_tools_editThermal(int page)
    {
        double[] means = PageMeans(-1, -1);
        if (page < 0 || page >= means.Length || page >= rows.Length) return;
        double value = rows[page][2] + rows[page][3] * means[page];
        readout.Text = means[page].ToString("f1") + " -> " + value.ToString("f2");
    }

    /// <summary>
    /// The mean of the selection (image pixels as Form1 maps it; the whole page when the
    /// selection is the whole width x height box) on each page of the current file.
    /// </summary>
    private double[] PageMeans(int width, int height)
    {
        Image multi = Image.FromFile(Talkback.currentfile);
        FrameDimension fdim = new FrameDimension(multi.FrameDimensionsList[0]);
        int count = multi.GetFrameCount(fdim);
        Rectangle rect = Form1.ImageSelection();
        if (Talkback.select.Width == width && Talkback.select.Height == height)
            rect = new Rectangle(0, 0, multi.Width, multi.Height);
        rect.Intersect(new Rectangle(0, 0, multi.Width, multi.Height));
        double[] means = new double[count];
        for (int k = 0; k < count; k++)
        {
            multi.SelectActiveFrame(fdim, k);
            Bitmap page = new Bitmap(multi.Width, multi.Height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(page))
                g.DrawImage(multi, new Rectangle(0, 0, page.Width, page.Height));
            double sum = 0;
            for (int y = rect.Top; y < rect.Bottom; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                    sum += page.GetPixel(x, y).G;
            means[k] = rect.Width * rect.Height > 0 ? sum / (rect.Width * rect.Height) : 0;
            page.Dispose();
        }
        multi.Dispose();
        return means;
    }

    private void save_btn_Click(object sender, EventArgs e)
    {
        if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            save_bandinfo(saveFileDialog1.FileName);
    }

    /// <summary>Writes the rows as a bandinfo file, one line per page.</summary>
    public void save_bandinfo(string file)
    {
        string[] lines = new string[rows.Length];
        for (int k = 0; k < rows.Length; k++) lines[k] = Line(k);
        File.WriteAllLines(file, lines);
    }

    /// <summary>
    /// Aligns the current file's pages k >= 1 (not BAYER pages) in place by their rows, then
    /// reopens it in the main window.
    /// </summary>
    public void apply_btn_Click(object sender, EventArgs e)
    {
        for (int k = 1; k < rows.Length; k++)
        {
            if (bands[k] != null && bands[k].Contains("BAYER")) continue;
            double[] r = rows[k];
            Mcaw_utils.mcaw.TRSPageImage(Talkback.currentfile, (int)r[0], (int)r[1], (float)r[2], (float)r[3], (float)r[5], k);
        }
        Talkback.remotefile = Talkback.currentfile;
        if (Owner != null) Owner.Invalidate();
    }
}
}
