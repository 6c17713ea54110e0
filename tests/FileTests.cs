/*
 * Checks the main window's file handling through its private handlers. It covers opening plain and
 * multipage Macaw TIFF files, stepping pages with the wheel, saving a page back, Save As and the
 * recent menu. It also covers reloading a watched file, undo after a new open, and unreadable and
 * palette images. Files go into fresh temporary folders, and Helpers.Open hands each path to
 * op1_Click as the sender. Results are read from the static Talkback fields and form members.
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
    /// <summary>Open, pages, save and the recent list, through Form1's own handlers.</summary>
    public class FileTests
    {
        static Bitmap Solid(int w, int h, Color c)
        {
            // A 24-bit bitmap cleared through Graphics, so every pixel holds the one colour.
            Bitmap b = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(b)) g.Clear(c);
            return b;
        }

        [Fact]
        public void MacawFileOpensAndTheWheelStepsItsPages()
        {
            string dir = Helpers.TempDir();
            // Three 40 x 30 grey pages with values 50, 100 and 150, named 550, 660 and 850.
            string file = Helpers.MakeMpt(Path.Combine(dir, "IMG_0100.TIF"), 40, 30, new[] { "550", "660", "850" },
                new[] { 100, 100, 100 }, (k, x, y) => 50 * (k + 1));
            Form1 form = Helpers.MainForm();
            PictureBox box = Helpers.Get<PictureBox>(form, "pictureBox1");

            Helpers.Open(form, file);
            Assert.True(Talkback.is_macaw);
            Assert.Equal(file, Talkback.currentfile);
            Assert.Equal("PixelWrench Macaw - " + file, form.Text);
            Assert.Equal("550", form.macaw_data[8]);
            // Page 0 is shown first, so its 50 appears in red; macaw_data[8] holds the shown
            // page's name.
            Assert.Equal(50, Talkback.mainmap.GetPixel(3, 3).R);
            // The picture box keeps the image's 4:3 shape, compared to one decimal.
            Assert.Equal(40f / 30f, (float)box.Width / box.Height, 1);

            // A negative wheel delta steps one page forward. Two steps reach the last page, 850
            // with value 150, and a third leaves tif_pos at 2.
            Helpers.Call(form, "pictureBox1_MouseWheel", box, new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120));
            Helpers.Call(form, "pictureBox1_MouseWheel", box, new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120));
            Assert.Equal(2, Talkback.tif_pos);
            Assert.Equal("850", form.macaw_data[8]);
            Assert.Equal(150, Talkback.mainmap.GetPixel(3, 3).R);
            Helpers.Call(form, "pictureBox1_MouseWheel", box, new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120));
            Assert.Equal(2, Talkback.tif_pos);
            form.Close();
        }

        [Fact]
        public void SaveWritesTheMacawPageShownBack()
        {
            string dir = Helpers.TempDir();
            // Two 20 x 20 pages, 10 and 11, so a rewritten page stands out from its untouched
            // neighbour.
            string file = Helpers.MakeMpt(Path.Combine(dir, "IMG_0101.TIF"), 20, 20, new[] { "550", "660" },
                new[] { 100, 100 }, (k, x, y) => 10 + k);
            Form1 form = Helpers.MainForm();
            Helpers.Open(form, file);
            Helpers.Call(form, "pictureBox1_MouseWheel", Helpers.Get<PictureBox>(form, "pictureBox1"), new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120));
            Bitmap page = Solid(20, 20, Color.FromArgb(99, 99, 99));
            // Swaps in grey 99 content for the shown page 1 before saving.
            Talkback.mainmap = page;

            Helpers.Call(form, "simple_save_Click", form, EventArgs.Empty);

            string name;
            // ReadPage returns [y, x]. Page 1 now holds 99 under its name 660, while page 0 keeps
            // 10, so only the shown page was rewritten.
            Assert.Equal(99, Helpers.ReadPage(file, 1, out name)[4, 4]);
            Assert.Equal("660", name);
            Assert.Equal(10, Helpers.ReadPage(file, 0, out name)[4, 4]);
            form.Close();
        }

        [Fact]
        public void SaveAsRoundTripOpensTheSavedFile()
        {
            string dir = Helpers.TempDir();
            Form1 form = Helpers.MainForm();
            Helpers.Open(form, Helpers.SaveBitmap(dir, "a.png", Solid(30, 20, Color.FromArgb(200, 100, 50))));
            string bmp = Path.Combine(dir, "b.bmp");

            // BMP keeps the colours exactly, so the reopened image matches by full ARGB value and
            // by width.
            form.save_as(bmp);
            Helpers.Open(form, bmp);

            Assert.Equal(bmp, Talkback.currentfile);
            Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), Talkback.mainmap.GetPixel(10, 10).ToArgb());
            Assert.Equal(30, Talkback.mainmap.Width);
            form.Close();
        }

        [Fact]
        public void RecentListPutsTheNewestFirst()
        {
            string dir = Helpers.TempDir();
            Form1 form = Helpers.MainForm();
            string[] files = new string[3];
            for (int i = 0; i < 3; i++)
            {
                files[i] = Helpers.SaveBitmap(dir, "f" + i + ".png", Solid(8, 8, Color.Red));
                Helpers.Open(form, files[i]);
            }
            // Each open puts its file in the top entry op1 and pushes older ones down.
            Assert.Equal(files[2], Helpers.Get<ToolStripMenuItem>(form, "op1").Text);
            Assert.Equal(files[1], Helpers.Get<ToolStripMenuItem>(form, "op2").Text);
            Assert.Equal(files[0], Helpers.Get<ToolStripMenuItem>(form, "op3").Text);

            // Choosing a recent entry opens it.
            Helpers.Call(form, "op1_Click", Helpers.Get<ToolStripMenuItem>(form, "op3"), EventArgs.Empty);
            Assert.Equal(files[0], Talkback.currentfile);
            form.Close();
        }

        [Fact]
        public void AutoOpenReloadsAChangedFile()
        {
            string dir = Helpers.TempDir();
            string file = Helpers.SaveBitmap(dir, "watched.png", Solid(8, 8, Color.Red));
            Form1 form = Helpers.MainForm();
            Helpers.Open(form, file);
            // Turned on after the open, so only the later overwrite is a change to reload.
            Talkback.auto_open = true;

            Solid(8, 8, Color.Lime).Save(file, ImageFormat.Png);
            DateTime end = DateTime.Now.AddSeconds(5);
            // The reload arrives through window events, so the loop pumps messages for up to five
            // seconds. auto_open is reset before asserting, so a failure doesn't leave it on for
            // later tests.
            while (Talkback.mainmap.GetPixel(1, 1).ToArgb() != Color.Lime.ToArgb() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Talkback.auto_open = false;
            Assert.Equal(Color.Lime.ToArgb(), Talkback.mainmap.GetPixel(1, 1).ToArgb());
            form.Close();
        }

        [Fact]
        public void OpeningAnotherFileDropsTheUndoCopy()
        {
            string dir = Helpers.TempDir();
            Form1 form = Helpers.WithImage(8, 8, Color.Red, m => m.SetPixel(0, 0, Color.Blue));
            // A flip fills the undo copy and enables Undo.
            Helpers.Call(form, "vert_flip_Click", form, EventArgs.Empty);
            Assert.True(Helpers.Get<ToolStripMenuItem>(form, "undoItem").Enabled);

            Helpers.Open(form, Helpers.SaveBitmap(dir, "second.png", Solid(8, 8, Color.Lime)));
            Assert.False(Helpers.Get<ToolStripMenuItem>(form, "undoItem").Enabled);
            Assert.False(Helpers.Get<ToolStripMenuItem>(form, "undoPopup").Enabled);

            // Undo is called though disabled, and the newly opened lime image must stay.
            Helpers.Call(form, "undoItem_Click", form, EventArgs.Empty);
            Assert.Equal(Color.Lime.ToArgb(), Talkback.mainmap.GetPixel(0, 0).ToArgb());
            form.Close();
        }

        [Fact]
        public void UnreadableFileLeavesTheImage()
        {
            string dir = Helpers.TempDir();
            Form1 form = Helpers.MainForm();
            string good = Helpers.SaveBitmap(dir, "good.png", Solid(8, 8, Color.Blue));
            Helpers.Open(form, good);
            Bitmap before = Talkback.mainmap;
            string bad = Path.Combine(dir, "bad.png");
            // Text saved under a .png name fails to load as an image.
            File.WriteAllText(bad, "not an image");

            Assert.True(Helpers.Dismissing(() => Helpers.Open(form, bad)));

            // The same Bitmap object, not just equal pixels, shows the failed open replaced
            // nothing.
            Assert.Same(before, Talkback.mainmap);
            Assert.Equal(good, Talkback.currentfile);
            form.Close();
        }

        [Fact]
        public void PaletteImageKeepsItsPaletteOnlyWhenShowPaletteIsChecked()
        {
            string dir = Helpers.TempDir();
            Bitmap indexed = new Bitmap(4, 4, PixelFormat.Format8bppIndexed);
            ColorPalette pal = indexed.Palette;
            pal.Entries[0] = Color.FromArgb(255, 0, 0);
            indexed.Palette = pal;
            string file = Path.Combine(dir, "pal.bmp");
            indexed.Save(file, ImageFormat.Bmp);
            Form1 form = Helpers.MainForm();

            Helpers.Open(form, file);
            // The open keeps the 8-bit indexed format, and pixel (1,1) shows palette entry 0's
            // red.
            Assert.Equal(PixelFormat.Format8bppIndexed, Talkback.mainmap.PixelFormat);
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), Talkback.mainmap.GetPixel(1, 1).ToArgb());

            // After the palette toggle, the same pixel reads black instead of red.
            Helpers.Call(form, "showPalItem_Click", form, EventArgs.Empty);
            Assert.Equal(Color.FromArgb(0, 0, 0).ToArgb(), Talkback.mainmap.GetPixel(1, 1).ToArgb());
            form.Close();
        }
    }
}
