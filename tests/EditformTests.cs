/*
 * Works the edit tools window that the main window opens into form.eform. Bar changes preview on
 * Talkback.screenmap, and only commit_btn_Click writes them into Talkback.mainmap. Tests set the
 * selection, and for the zoom case the view, before opening the window. They then move bars and
 * fire each bar's MouseUp handler, as a finished drag would. Presets stored by one window are read
 * back by the next, and the histogram is checked on a bitmap sent in directly.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PW_Macaw;
using Xunit;

namespace Macaw.Tests
{
    /// <summary>The edit tools window, opened from the main window and worked through its own handlers.</summary>
    public class EditformTests
    {
        static Form1 WithEditform(out Editform edit)
        {
            Form1 form = Helpers.WithImage(40, 40, Color.FromArgb(200, 100, 0));
            // Selects the whole screen image, so previews and commits cover every pixel the tests
            // read.
            Talkback.select = new Rectangle(0, 0, Talkback.screenmap.Width, Talkback.screenmap.Height);
            Helpers.Call(form, "editTools_show_Click", form, EventArgs.Empty);
            edit = form.eform;
            return form;
        }

        static void Release(Editform edit, string bar, int value)
        {
            // Setting Value alone does not apply the bar; the MouseUp handler does, so it is
            // called right after.
            Helpers.Get<TrackBar>(edit, bar).Value = value;
            Helpers.Call(edit, bar + "_MouseUp", edit, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        [Fact]
        public void BarPreviewsOnTheScreenAndCommitChangesTheImage()
        {
            Editform edit;
            Form1 form = WithEditform(out edit);
            // Saturation 0 greys the preview on screen, while the image keeps its red 200 until
            // commit.
            Release(edit, "sat_bar", 0);
            Color shown = Talkback.screenmap.GetPixel(5, 5);
            Assert.Equal(shown.R, shown.B);
            Assert.Equal(200, Talkback.mainmap.GetPixel(5, 5).R);

            edit.commit_btn_Click(edit, EventArgs.Empty);
            Color c = Talkback.mainmap.GetPixel(5, 5);
            Assert.Equal(c.R, c.G);
            Assert.Equal(c.G, c.B);
            edit.Close();
            form.Close();
        }

        [Fact]
        public void CombineEditsCommitsEveryBarOffNeutral()
        {
            Editform edit;
            Form1 form = WithEditform(out edit);
            Helpers.Get<CheckBox>(edit, "gangBox").Checked = true;
            // The lightness bar is only set, with no release. The checked gang box is what carries
            // it into the commit along with the released saturation bar.
            Helpers.Get<TrackBar>(edit, "ld_bar").Value = 50;
            Release(edit, "sat_bar", 0);
            edit.commit_btn_Click(edit, EventArgs.Empty);

            Color c = Talkback.mainmap.GetPixel(5, 5);
            Assert.Equal(c.R, c.B);
            Assert.InRange((int)c.G, 55, 60);   // grey 0.299 * 200 + 0.587 * 100 = 118, halved
            edit.Close();
            form.Close();
        }

        [Fact]
        public void DistortAndVignetteCommitWhereThePreviewStoodWhenZoomed()
        {
            // A white point at (30,30), the middle of the view at zoom 2 from (20,20).
            Form1 form = Helpers.WithImage(40, 40, Color.FromArgb(128, 128, 128), map => map.SetPixel(30, 30, Color.White));
            Talkback.zoom = 2;
            Talkback.vport_x = Talkback.vport_y = 20;
            // Rebuilds screenmap after the zoom and viewport change, so the selection and source
            // points taken from its size describe the zoomed view.
            Helpers.Call(form, "MakeScreenMap");
            Talkback.select = new Rectangle(0, 0, Talkback.screenmap.Width, Talkback.screenmap.Height);
            Talkback.distort_source = new Point(Talkback.screenmap.Width / 2, Talkback.screenmap.Height / 2);
            Talkback.vignette_source = Point.Empty;
            Helpers.Call(form, "editTools_show_Click", form, EventArgs.Empty);
            Editform edit = form.eform;

            Release(edit, "dist_bar", 0);
            edit.commit_btn_Click(edit, EventArgs.Empty);
            // The white point stays put only if the commit turns the screen-space source back into
            // image coordinates through zoom and viewport.
            Assert.Equal(Color.White.ToArgb(), Talkback.mainmap.GetPixel(30, 30).ToArgb());
            Release(edit, "vig_bar", 0);
            edit.commit_btn_Click(edit, EventArgs.Empty);
            Assert.Equal(Color.White.ToArgb(), Talkback.mainmap.GetPixel(30, 30).ToArgb());
            Assert.InRange((int)Talkback.mainmap.GetPixel(31, 30).R, 126, 128);
            edit.Close();
            form.Close();
        }

        [Fact]
        public void PresetIsStoredRestoredByANewWindowAndApplied()
        {
            Editform edit;
            Form1 form = WithEditform(out edit);
            ComboBox box = Helpers.Get<ComboBox>(edit, "presetBox");
            Helpers.Get<TrackBar>(edit, "sat_bar").Value = 0;
            box.Text = "grey";
            // Enter stores the current bars under the typed name. The window is then closed and a
            // new one opened, to show the preset outlives it.
            Helpers.Call(edit, "presetBox_KeyDown", box, new KeyEventArgs(Keys.Enter));
            edit.Close();

            Helpers.Call(form, "editTools_show_Click", form, EventArgs.Empty);
            edit = form.eform;
            box = Helpers.Get<ComboBox>(edit, "presetBox");
            int at = box.Items.IndexOf("grey");
            Assert.True(at >= 0);
            // The new window starts with saturation at 100; choosing the preset moves the bar to
            // the stored 0.
            Assert.Equal(100, Helpers.Get<TrackBar>(edit, "sat_bar").Value);
            box.SelectedIndex = at;
            Assert.Equal(0, Helpers.Get<TrackBar>(edit, "sat_bar").Value);
            edit.commit_btn_Click(edit, EventArgs.Empty);
            Color c = Talkback.mainmap.GetPixel(5, 5);
            Assert.Equal(c.R, c.B);

            // Delete removes the preset from the list, so a stored grey does not carry into later
            // windows.
            Helpers.Call(edit, "presetBox_KeyDown", box, new KeyEventArgs(Keys.Delete));
            Assert.Equal(-1, box.Items.IndexOf("grey"));
            edit.Close();
            form.Close();
        }

        [Fact]
        public void HistogramCountsTheSelection()
        {
            Editform edit;
            Form1 form = WithEditform(out edit);
            Bitmap known = new Bitmap(20, 10, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(known)) g.Clear(Color.FromArgb(90, 0, 30));
            // A 5 x 4 selection of a one-colour bitmap gives 20 samples, all in the same bins.
            Talkback.select = new Rectangle(2, 2, 5, 4);
            edit.SendtoEdit(known);
            Assert.Equal(20, Helpers.Get<int>(edit, "samplesize"));
            Assert.Equal(20u, Helpers.Get<uint[]>(edit, "red_ary")[90]);
            // (30 * 12 + 90 * 32) / 108 = (360 + 2880) / 108 = 30, the bin for red 90, green 0,
            // blue 30.
            Assert.Equal(20u, Helpers.Get<uint[]>(edit, "lum_ary")[(30 * 12 + 90 * 32) / 108]);
            edit.Close();
            form.Close();
        }
    }
}
