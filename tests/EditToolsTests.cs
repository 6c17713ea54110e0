/*
 * Drives the Edit menu's plug-in operations through Form1's private handlers, called by
 * reflection, on an image that Helpers.WithImage saves and opens. Results are read back from the
 * static Talkback.mainmap. Each test sets the Talkback state the operation reads first: the
 * selection, the checked channels or the plug-in path.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using PW_Macaw;
using Xunit;

namespace Macaw.Tests
{
    /// <summary>The Edit menu's plug-in operations, through Form1's handlers on an opened image.</summary>
    public class EditToolsTests
    {
        /// <summary>The selection, in picture-box pixels, over the image rectangle r.</summary>
        static void Select(Form1 form, Rectangle r)
        {
            // Scales by the box size over 40, so the mapping is only right for the 40 x 40 images
            // these tests open. With a box 80 wide, sx = 2 and image x 10 becomes box x 20.
            // Rounding the origin up keeps its start from falling left of or above r when mapped
            // back.
            PictureBox box = Helpers.Get<PictureBox>(form, "pictureBox1");
            float sx = box.Width / 40f, sy = box.Height / 40f;
            Talkback.select = new Rectangle((int)Math.Ceiling(r.X * sx), (int)Math.Ceiling(r.Y * sy), (int)(r.Width * sx), (int)(r.Height * sy));
        }

        [Fact]
        public void WhiteBalanceMakesTheSelectedPatchNeutralAndUndoRestoresIt()
        {
            Form1 form = Helpers.WithImage(40, 40, Color.FromArgb(150, 100, 50));
            // Pixel (2,2) lies outside the patch, so its change shows the balance is applied to
            // the whole image. There 150, 100, 50 comes out as 100 in each channel.
            Select(form, new Rectangle(10, 10, 20, 20));

            Helpers.Call(form, "whiteBalance_Click", form, EventArgs.Empty);
            Color c = Talkback.mainmap.GetPixel(2, 2);
            Assert.Equal(100, c.R);
            Assert.Equal(100, c.G);
            Assert.Equal(100, c.B);

            Helpers.Call(form, "undoItem_Click", form, EventArgs.Empty);
            Assert.Equal(Color.FromArgb(150, 100, 50).ToArgb(), Talkback.mainmap.GetPixel(2, 2).ToArgb());
            form.Close();
        }

        [Fact]
        public void DilateGrowsAndErodeShrinksABrightSpotInTheCheckedChannels()
        {
            Form1 form = Helpers.WithImage(40, 40, Color.Black, m => { m.SetPixel(20, 20, Color.White); m.SetPixel(5, 5, Color.White); m.SetPixel(6, 5, Color.White); });
            // With blue unchecked, only red and green grow. The diagonal neighbour (21,21) turns
            // yellow, while (22,20), two pixels off, stays black, so the spot grows by one pixel.
            Talkback.blu = false;
            Helpers.Call(form, "dilateItem_Click", Helpers.Get<ToolStripMenuItem>(form, "dilateItem"), EventArgs.Empty);
            Assert.Equal(Color.FromArgb(255, 255, 0).ToArgb(), Talkback.mainmap.GetPixel(21, 21).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), Talkback.mainmap.GetPixel(22, 20).ToArgb());

            Talkback.blu = true;
            // One handler serves both menu items, and the sender, here erodeItem, picks the
            // operation.
            Helpers.Call(form, "dilateItem_Click", Helpers.Get<ToolStripMenuItem>(form, "erodeItem"), EventArgs.Empty);
            Assert.Equal(255, Talkback.mainmap.GetPixel(20, 20).R);   // the 3x3 block of red and green has its centre left
            Assert.Equal(0, Talkback.mainmap.GetPixel(21, 21).R);
            form.Close();
        }

        [Fact]
        public void SaltAndPepperReplacesOnlyIsolatedPixels()
        {
            Form1 form = Helpers.WithImage(40, 40, Color.FromArgb(100, 100, 100), m =>
            {
                m.SetPixel(10, 10, Color.White);
                m.SetPixel(30, 30, Color.Black);
                for (int x = 0; x < 40; x++) m.SetPixel(x, 35, Color.FromArgb(200, 200, 200));
            });
            // The single pixels at (10,10) and (30,30) take the surrounding grey 100. Each pixel
            // of the row at y 35 has like neighbours along it and survives.
            Helpers.Call(form, "salt_pepper_Click", form, EventArgs.Empty);
            Assert.Equal(100, Talkback.mainmap.GetPixel(10, 10).R);
            Assert.Equal(100, Talkback.mainmap.GetPixel(30, 30).G);
            Assert.Equal(200, Talkback.mainmap.GetPixel(20, 35).B);   // a line is no isolated pixel
            form.Close();
        }

        [Fact]
        public void MissingPluginShowsTheErrorAndLeavesTheImage()
        {
            Form1 form = Helpers.WithImage(40, 40, Color.FromArgb(150, 100, 50));
            // A fresh temporary folder holds no such file. Dismissing reports the message box that
            // comes up, and the image stays as it was.
            Talkback.thedll = Path.Combine(Helpers.TempDir(), "EditTools.dll");
            Assert.True(Helpers.Dismissing(() => Helpers.Call(form, "whiteBalance_Click", form, EventArgs.Empty)));
            Assert.Equal(Color.FromArgb(150, 100, 50).ToArgb(), Talkback.mainmap.GetPixel(2, 2).ToArgb());
            form.Close();
        }

        [Fact]
        public void EditformAndPrintformCallPathsReachTheOperations()
        {
            Form1 form = Helpers.MainForm();
            Bitmap map = new Bitmap(4, 4, PixelFormat.Format24bppRgb);
            map.SetPixel(1, 1, Color.FromArgb(200, 100, 0));
            // Calls the plug-in entry points directly on a 4 x 4 bitmap, through the edit window's
            // and the print window's wrappers.
            Editform edit = new Editform(AppDomain.CurrentDomain.BaseDirectory);
            edit.CallDLL(Talkback.thedll, "saturation", map, new Rectangle(0, 0, 4, 4), null, 0, 0, true, true, true, false);
            Color c = map.GetPixel(1, 1);
            Assert.Equal(c.R, c.G);
            Assert.Equal(c.G, c.B);

            Printform print = new Printform(AppDomain.CurrentDomain.BaseDirectory);
            // Works on the map already greyed by the first call, so its red is compared with that
            // grey c.
            print.CallDLL_PARS(Talkback.thedll, "cont_gamma", map, new Rectangle(0, 0, 4, 4), null, new float[] { 0, 255, 200, 0 }, true, true, true, false);
            Assert.True(map.GetPixel(1, 1).R > c.R);
            edit.Dispose();
            print.Dispose();
            form.Close();
        }
    }
}
