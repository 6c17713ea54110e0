/*
 * Tests open the print window through the main window's print menu handler and then drive its
 * paper panel, labels, preset box and page printing by calling its handlers directly. One test
 * drags the preview, prints onto a bitmap page and checks that the image lands where the preview
 * stands, converted to hundredths of an inch. Another checks the inch labels and an aspect-kept
 * resize. The third stores, reloads and deletes a paper preset, and checks that gamma values
 * survive a reopen, including under a culture that uses a comma as its decimal separator.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using PW_Macaw;
using Xunit;

namespace Macaw.Tests
{
    /// <summary>The print window, opened from the main window and worked through its own handlers.</summary>
    public class PrintformTests
    {
        /// <summary>
        /// Builds a main window holding a 40 x 20 image of one colour, calls the print menu
        /// handler, and hands back the print window that the handler leaves in form.pform; callers
        /// close both windows.
        /// </summary>
        static Form1 WithPrintform(out Printform print)
        {
            Form1 form = Helpers.WithImage(40, 20, Color.FromArgb(200, 100, 0));
            Helpers.Call(form, "printItem_Click", form, EventArgs.Empty);
            print = form.pform;
            return form;
        }

        [Fact]
        public void PrintPagePutsTheImageWhereThePreviewStandsAdjusted()
        {
            Printform print;
            Form1 form = WithPrintform(out print);
            PictureBox preview = Helpers.Get<PictureBox>(print, "pictureBox1");
            Panel paper = Helpers.Get<Panel>(print, "panel1");
            // A left-button move while not sizing puts the preview's top-left at the cursor less
            // half its size, so a cursor at (100 + w/2, 120 + h/2) leaves the preview at (100,
            // 120).
            Helpers.Call(print, "panel1_MouseMove", paper, new MouseEventArgs(MouseButtons.Left, 1, 100 + preview.Width / 2, 120 + preview.Height / 2, 0));
            Assert.Equal(new Point(100, 120), preview.Location);
            // The source colour 200,100,0 has unequal red and green, so equal channels in the
            // printed pixel show that sat at 0 took effect; sat is set back to 100 before the
            // windows close.
            Helpers.Get<NumericUpDown>(print, "sat").Value = 0;

            // A page of hundredths of an inch drawn on a bitmap of the same size.
            Bitmap page = new Bitmap(1100, 1100, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                // Margin and page bounds both cover the whole 1100 x 1100 bitmap, and the page
                // settings are null.
                Helpers.Call(print, "printDocument1_PrintPage", print, new PrintPageEventArgs(g, new Rectangle(0, 0, 1100, 1100), new Rectangle(0, 0, 1100, 1100), null));
            }
            float ppi = Helpers.Get<float>(print, "pixels_per_inch");
            // Screen pixels divided by pixels_per_inch give inches, and times 100 give page units;
            // for example, a centre at 196 pixels with 96 per inch lands at 204.
            Point inside = new Point((int)((100 + preview.Width / 2) / ppi * 100), (int)((120 + preview.Height / 2) / ppi * 100));
            Color c = page.GetPixel(inside.X, inside.Y);
            Assert.NotEqual(Color.White.ToArgb(), c.ToArgb());
            Assert.Equal(c.R, c.G);
            // A point 95 pixels in lies left of the preview's 100-pixel edge, so after the same
            // conversion it must still be white.
            Assert.Equal(Color.White.ToArgb(), page.GetPixel((int)(95 / ppi * 100), inside.Y).ToArgb());
            Helpers.Get<NumericUpDown>(print, "sat").Value = 100;
            print.Close();
            form.Close();
        }

        [Fact]
        public void LabelsFollowAMoveAndASizeInInches()
        {
            Printform print;
            Form1 form = WithPrintform(out print);
            PictureBox preview = Helpers.Get<PictureBox>(print, "pictureBox1");
            Panel paper = Helpers.Get<Panel>(print, "panel1");
            float ppi = Helpers.Get<float>(print, "pixels_per_inch");
            // The cursor is placed so that the preview's left edge lands at (int)ppi pixels and
            // its top at twice that, about one and two inches in.
            Helpers.Call(print, "panel1_MouseMove", paper, new MouseEventArgs(MouseButtons.Left, 1, (int)ppi + preview.Width / 2, (int)(2 * ppi) + preview.Height / 2, 0));
            // xpos shows the left edge in inches to two decimals plus an inch sign; this is 1.00
            // when ppi is whole.
            Assert.Equal((((int)ppi) / ppi).ToString("f2") + "\"", Helpers.Get<Label>(print, "xpos").Text);

            // With sizing set, a move resizes instead of moving, and the cursor's x less the
            // preview's left edge becomes the width: 100, then 100 * 20 / 40 = 50 high.
            print.sizing = true;
            Helpers.Call(print, "panel1_MouseMove", paper, new MouseEventArgs(MouseButtons.Left, 1, preview.Left + 100, 0, 0));
            Assert.Equal(100, preview.Width);
            Assert.Equal(50, preview.Height);   // the 40 x 20 image keeps its aspect
            // wide shows the new width in inches, 100 / ppi to two decimals.
            Assert.Equal((100 / ppi).ToString("f2") + "\"", Helpers.Get<Label>(print, "wide").Text);
            print.Close();
            form.Close();
        }

        [Fact]
        public void PaperPresetIsStoredSavedAndReadBack()
        {
            Printform print;
            Form1 form = WithPrintform(out print);
            ComboBox box = Helpers.Get<ComboBox>(print, "paperBox");
            // The count is taken first, so the new preset's index is known to be before.
            int before = print.papers.Length;
            box.Text = "mine";
            // Enter stores the box text as a new preset entry, which reads back later as "mine,"
            // followed by its stored fields.
            Helpers.Call(print, "paperBox_KeyDown", box, new KeyEventArgs(Keys.Enter));
            // r_gam is changed before closing, so the reopened window shows whether the value was
            // saved.
            Helpers.Get<NumericUpDown>(print, "r_gam").Value = 1.5m;
            print.Close();

            // Reopening replaces form.pform, so print and box are read again from the new window.
            Helpers.Call(form, "printItem_Click", form, EventArgs.Empty);
            print = form.pform;
            box = Helpers.Get<ComboBox>(print, "paperBox");
            Assert.Equal(before + 1, print.papers.Length);
            Assert.StartsWith("mine,", print.papers[before]);
            Assert.Equal(1.5m, Helpers.Get<NumericUpDown>(print, "r_gam").Value);

            // Selecting the added entry and pressing Delete returns the list to its earlier
            // length; r_gam is then restored to 1 before closing.
            box.SelectedIndex = before;
            Helpers.Call(print, "paperBox_KeyDown", box, new KeyEventArgs(Keys.Delete));
            Assert.Equal(before, print.papers.Length);
            Helpers.Get<NumericUpDown>(print, "r_gam").Value = 1m;
            print.Close();

            // With no saved gamma, the default reads as 1 where the decimal separator is a comma.
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Lanrolia\PW_Macaw", true))
                foreach (string name in new[] { "PrinterGamma_red", "PrinterGamma_green", "PrinterGamma_blue" })
                    key.DeleteValue(name, false);
            // The German culture is set only around the menu call and restored in finally, so a
            // throwing load cannot leave the thread in that culture.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Helpers.Call(form, "printItem_Click", form, EventArgs.Empty);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            // With the saved values deleted, the gamma must still read as 1 despite the comma
            // separator.
            Assert.Equal(1m, Helpers.Get<NumericUpDown>(form.pform, "r_gam").Value);
            Assert.Equal(before, form.pform.papers.Length);   // the load ran to its end
            form.pform.Close();
            form.Close();
        }
    }
}
