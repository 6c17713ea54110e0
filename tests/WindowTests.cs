/*
 * Tests open the histogram window through the main window's handler, give it a known screen map
 * and selection, and read back the counts, mean, extremes and title. Another test shows the About
 * dialog and closes it by clicking its button.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PW_Macaw;
using Xunit;

namespace Macaw.Tests
{
    /// <summary>The histogram window and the About dialog, opened as the menus open them.</summary>
    public class WindowTests
    {
        [Fact]
        public void HistogramCountsTheSelectionOfTheScreenMap()
        {
            // The map is one colour, so every counted pixel falls into the same bin.
            Bitmap map = new Bitmap(60, 30, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(map)) g.Clear(Color.FromArgb(200, 100, 50));
            Form1 form = Helpers.WithImage(60, 30, Color.FromArgb(200, 100, 50));
            // This entry is later passed to SendToHisto, which shows it as the window title.
            form.macaw_data[8] = "850";


            Helpers.Call(form, "histogram_show_Click", form, EventArgs.Empty);
            HistoForm histo = form.hform;
            // A known screen map; a selection of the whole box counts all of it.
            Talkback.screenmap = map;
            histo.SendToHisto(Talkback.select.Width, Talkback.select.Height, form.macaw_data[8]);
            int n = 60 * 30;
            Assert.Equal(n, histo.samplesize);
            Assert.Equal((uint)n, histo.bins[0][124]);   // (50 * 12 + 100 * 64 + 200 * 32) / 108
            // Index 1 carries the red 200 and index 3 the blue 50, while index 0 holds the
            // combined value 124.
            Assert.Equal(200, histo.mean[1], 0);
            Assert.Equal(50, histo.max[3]);
            Assert.Equal("850", histo.Text);

            // A 10 x 10 selection counts 100 pixels, and the combined minimum is still 124.
            Talkback.select = new Rectangle(0, 0, 10, 10);
            histo.SendToHisto(Talkback.screenmap.Width, Talkback.screenmap.Height, "");
            Assert.Equal(100, histo.samplesize);
            Assert.Equal(124, histo.min[0]);
            form.Close();
        }

        [Fact]
        public void AboutShowsTheVersionAndClosesWithOk()
        {
            about box = new about();
            box.Show();
            Assert.Contains("1.0.1.5", box.Controls[0].Text);
            ((Button)box.Controls[1]).PerformClick();
            // DoEvents lets the click's close take effect before the visibility check.
            Application.DoEvents();
            Assert.False(box.Visible);
        }
    }
}
