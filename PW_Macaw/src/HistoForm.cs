/*
 * Builds four histograms of the screen map inside the current selection and draws them.
 * SendToHisto reads Talkback.screenmap and Talkback.select, fills 256 bins each for luminance,
 * red, green and blue, and stores each band's mean, minimum and maximum in the public fields. It
 * then writes the figures to the label and repaints. pictureBox1_Paint draws whatever SendToHisto
 * last stored, and draws nothing before its first call.
 */
namespace PW_Macaw
{
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

/// <summary>
/// Histogram tool window: luminance and red, green and blue histograms of the screen map inside
/// the selection, with mean, minimum and maximum of each.
/// </summary>
public partial class HistoForm : System.Windows.Forms.Form
{
    public string this_dir;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Label stats;
    // Bins of luminance, red, green and blue; the statistics of each in the same order.
    public uint[][] bins;
    public double[] mean;
    public int[] min;
    public int[] max;
    public int samplesize;

    public HistoForm(string root)
    {
        this_dir = root;
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.stats = new System.Windows.Forms.Label();
        this.pictureBox1.BackColor = System.Drawing.Color.Black;
        this.pictureBox1.Location = new System.Drawing.Point(4, 4);
        this.pictureBox1.Size = new System.Drawing.Size(264, 200);
        this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
        this.stats.Location = new System.Drawing.Point(4, 208);
        this.stats.Size = new System.Drawing.Size(264, 64);
        this.stats.Font = new System.Drawing.Font("Tahoma", 8F);
        this.ClientSize = new System.Drawing.Size(272, 276);
        this.Controls.Add(this.pictureBox1);
        this.Controls.Add(this.stats);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.ShowInTaskbar = false;
        this.Text = "Histogram";
    }

    /// <summary>
    /// Counts the screen map inside Talkback.select; a selection of the whole width x height box
    /// counts the whole map. text (the band name) becomes the caption.
    /// </summary>
    unsafe public void SendToHisto(int width, int height, string text)
    {
        Bitmap map = Talkback.screenmap;
        if (map==null) return ;
        Rectangle rect = Talkback.select;
        if ((rect.Width==width) && (rect.Height==height))
            rect = new Rectangle(0, 0, map.Width, map.Height);
        // Clipping keeps the pointer walk inside the locked bits; a selection wholly off the map
        // becomes empty, and the loops then count nothing.
        rect.Intersect(new Rectangle(0, 0, map.Width, map.Height));
        bins = new uint[4][];
        for (int k = 0; k < bins.Length; k++) bins[k] = new uint[256];
        double[] total = new double[4];
        BitmapData bd = map.LockBits(new Rectangle(0, 0, map.Width, map.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
        for (int y = rect.Top; y < rect.Bottom; y++)
        {
            byte* p = (byte*)bd.Scan0 + y*bd.Stride + rect.Left*3;
            for (int x = rect.Left; x < rect.Right; x++, p += 3)
            {
                // Luminance weighted as in Editform.SendtoEdit, bytes in B, G, R order.
                int[] v = { (*p*12 + *(p+1)*64 + *(p+2)*32)/108, *(p+2), *(p+1), *p };
                for (int k = 0; k < bins.Length; k++)
                {
                    bins[k][v[k]]++;
                    total[k] += v[k];
                }
            }
        }
        map.UnlockBits(bd);
        samplesize = Math.Max(0, rect.Width*rect.Height);
        mean = new double[4];
        min = new int[4];
        max = new int[4];
        string[] names = { "Lum", "Red", "Grn", "Blu" };
        string lines = "";
        for (int k = 0; k < bins.Length; k++)
        {
            // An empty selection gives a sample size of 0, so each mean is 0 instead of a division
            // by zero.
            mean[k] = samplesize > 0 ? total[k]/samplesize : 0;
            // With no counted bin, FindIndex and FindLastIndex return -1, so the label then shows
            // min -1 and max -1.
            min[k] = Array.FindIndex(bins[k], n => n > 0);
            max[k] = Array.FindLastIndex(bins[k], n => n > 0);
            lines += names[k] + "  mean " + mean[k].ToString("f1") + "  min " + min[k] + "  max " + max[k] + "\n";
        }
        stats.Text = lines;
        this.Text = (text==null || text=="") ? "Histogram" : text;
        pictureBox1.Invalidate();
    }

    private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
        if (bins==null) return ;
        Color[] colors = { Color.White, Color.Red, Color.Lime, Color.DodgerBlue };
        // The box height is split into four stacked bands: luminance at the top, then red, green
        // and blue.
        int band = pictureBox1.Height/4;
        for (int k = 0; k < bins.Length; k++)
        {
            // Starting at 1 avoids a division by zero when every bin is empty.
            uint top = 1;
            foreach (uint n in bins[k]) top = Math.Max(top, n);
            Pen pen = new Pen(colors[k]);
            for (int i = 0; i < 256; i++)
            {
                // Each band is scaled to its own tallest bin, which reaches band - 2 pixels. With
                // a height of 200 the band is 50, so a bin of 500 against a top of 1000 draws
                // 500*48/1000 = 24 pixels. The long cast keeps the product from overflowing a
                // large count.
                int h = (int)((long)bins[k][i]*(band - 2)/top);
                e.Graphics.DrawLine(pen, 4 + i, band*(k + 1) - 1, 4 + i, band*(k + 1) - 1 - h);
            }
            pen.Dispose();
        }
    }
}
}
