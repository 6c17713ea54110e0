/*
 * Tests the MacawTools window on Macaw TIFF files, fed through the main window's picture-box mouse
 * and wheel handlers. Talkback.auto_edit picks whether clicks record page shifts (1) or selections
 * record per-page gains (3). Results land in tools.rows, one row per page. The last test saves the
 * rows to bandinfo.txt, then checks SoloFlightTests.RunMode and apply_btn_Click shift the pages by
 * them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PW_Macaw;
using Xunit;

namespace Macaw.Tests
{
    /// <summary>The MacawTools window, filled through Form1's picture-box handlers.</summary>
    public class MacawToolsTests
    {
        static Form1 WithTools(string file, int mode, out macaw_tools tools)
        {
            Form1 form = Helpers.MainForm();
            Helpers.Open(form, file);
            Helpers.Call(form, "macawTools_show_Click", form, EventArgs.Empty);
            tools = form.mtform;
            // Set after the tools window opens and before any mouse event.
            Talkback.auto_edit = mode;
            return form;
        }

        static void Mouse(Form1 form, string handler, int x, int y)
        {
            // Coordinates are picture-box pixels; Talkback.hscale and vscale turn them into image
            // pixels.
            Helpers.Call(form, handler, Helpers.Get<PictureBox>(form, "pictureBox1"), new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        static string Mpt(Func<int, int, int, int> value)
        {
            return Helpers.MakeMpt(Path.Combine(Helpers.TempDir(), "IMG_0200.TIF"), 40, 40, new[] { "550", "660", "BAYER" },
                new[] { 100, 100, 100 }, value);
        }

        [Fact]
        public void TwoClicksGiveTheShiftOfAPage()
        {
            macaw_tools tools;
            Form1 form = WithTools(Mpt((k, x, y) => 10), 1, out tools);
            Mouse(form, "pictureBox1_MouseDown", 100, 100);
            Mouse(form, "pictureBox1_MouseUp", 100, 100);
            Helpers.Call(form, "pictureBox1_MouseWheel", Helpers.Get<PictureBox>(form, "pictureBox1"), new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
            // The wheel moved to page 1, so this click records that page's shift from the first
            // click. With hscale 0.25 that is (int)25 - (int)15 = 10 in x. Page 2 was never
            // clicked and keeps 0.
            Mouse(form, "pictureBox1_MouseDown", 60, 130);

            int x0 = (int)(100 * Talkback.hscale), x1 = (int)(60 * Talkback.hscale);
            int y0 = (int)(100 * Talkback.vscale), y1 = (int)(130 * Talkback.vscale);
            Assert.Equal(x0 - x1, tools.rows[1][0]);
            Assert.Equal(y0 - y1, tools.rows[1][1]);
            Assert.Equal(0, tools.rows[2][0]);
            tools.Close();
            form.Close();
        }

        [Fact]
        public void ReflectanceSelectionGivesTheGainOfEachPage()
        {
            macaw_tools tools;
            Form1 form = WithTools(Mpt((k, x, y) => x < 20 ? 51 * (k + 1) : 0), 3, out tools);
            // A selection over the left half of the image, the target.
            float sx = 1 / Talkback.hscale, sy = 1 / Talkback.vscale;
            // Rounding the start up keeps it at image (2,2) or beyond; the drag ends over image
            // (18,38), inside the left half.
            Mouse(form, "pictureBox1_MouseDown", (int)Math.Ceiling(2 * sx), (int)Math.Ceiling(2 * sy));
            Mouse(form, "pictureBox1_MouseMove", (int)(18 * sx), (int)(38 * sy));
            Mouse(form, "pictureBox1_MouseUp", (int)(18 * sx), (int)(38 * sy));

            // Target 50 %: gain = 50 * 255 / (100 * mean).
            Assert.Equal(2.5, tools.rows[0][3], 2);
            Assert.Equal(1.25, tools.rows[1][3], 2);
            Assert.Equal(0, tools.rows[1][2]);
            tools.Close();
            form.Close();
        }

        [Fact]
        public void SavedRowsAreWhatSoloFlightAligns()
        {
            macaw_tools tools;
            // One bright pixel at (20,20) on every page makes any shift easy to find.
            string file = Mpt((k, x, y) => x == 20 && y == 20 ? 200 : 0);
            Form1 form = WithTools(file, 1, out tools);
            tools.rows[1] = new double[] { 3, -2, 0, 1, 0, 0 };
            string info = Path.Combine(Path.GetDirectoryName(file), "bandinfo.txt");
            tools.save_bandinfo(info);
            // The second line of the file is page 1's row, comma-separated.
            Assert.Equal("3,-2,0,1,0,0", File.ReadAllLines(info)[1]);

            string dst = Helpers.TempDir();
            Assert.Contains("Aligned 1 Multipage TIFs", SoloFlightTests.RunMode(Path.GetDirectoryName(file), dst, "a"));
            string name;
            // ReadPage gives [y, x]: the point moved from (20,20) to x 23, y 18, which is the
            // row's shift of 3 and -2.
            Assert.Equal(200, Helpers.ReadPage(Path.Combine(dst, "IMG_0200_a.TIF"), 1, out name)[18, 23]);

            tools.apply_btn_Click(tools, EventArgs.Empty);
            // Apply shifts page 1 of the open file the same way and leaves page 2's point at
            // (20,20).
            Assert.Equal(200, Helpers.ReadPage(file, 1, out name)[18, 23]);
            Assert.Equal(200, Helpers.ReadPage(file, 2, out name)[20, 20]);
            tools.Close();
            form.Close();
        }
    }
}
