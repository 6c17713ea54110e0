/*
 * Most tests build a main window with an 80 x 40 image whose top-left pixel is (255,51,0). They
 * call its mouse, key, menu and text-changed handlers directly, then read the results from
 * Talkback's static fields and from the status labels. Because Talkback holds the selection, zoom,
 * viewport, scales and image bitmaps, each test reads it right after acting, and each test closes
 * its form. The tests cover drag selection and readouts, shift zoom and escape, fitting the
 * window, text-box parsing, and copy with the paste variants.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PW_Macaw;
using Xunit;

namespace Macaw.Tests
{
    /// <summary>Mouse, keyboard, text boxes and the paste variants, through Form1's handlers.</summary>
    public class ViewTests
    {
        static Form1 WithImage(Color back)
        {
            // The one distinct corner pixel lets the readout and paste tests tell the corner apart
            // from the background.
            return Helpers.WithImage(80, 40, back, m => m.SetPixel(0, 0, Color.FromArgb(255, 51, 0)));
        }

        /// <summary>
        /// Sends one click with no wheel delta, with the picture box as the sender.
        /// </summary>
        static void Mouse(Form1 form, string handler, MouseButtons button, int x, int y)
        {
            Helpers.Call(form, handler, Helpers.Get<PictureBox>(form, "pictureBox1"), new MouseEventArgs(button, 1, x, y, 0));
        }

        static void Key(Form1 form, string handler, Keys key)
        {
            Helpers.Call(form, handler, form, new KeyEventArgs(key));
        }

        [Fact]
        public void DragDrawsTheSelectionAndTheReadoutsFollowTheCursor()
        {
            Form1 form = WithImage(Color.Gray);
            Mouse(form, "pictureBox1_MouseMove", MouseButtons.None, 0, 0);
            Assert.Equal("0:0", Helpers.Get<ToolStripStatusLabel>(form, "stat1").Text);
            // Each channel shows its value and its share of 255 in whole percent, so 51 reads as
            // 20%.
            Assert.Equal("255 {100%}:51 {20%}:0 {0%}", Helpers.Get<ToolStripStatusLabel>(form, "stat2").Text);

            // Pressing at (10,20) and dragging and releasing at (110,70) gives a 100 x 50
            // selection in box coordinates.
            Mouse(form, "pictureBox1_MouseDown", MouseButtons.Left, 10, 20);
            Mouse(form, "pictureBox1_MouseMove", MouseButtons.Left, 110, 70);
            Mouse(form, "pictureBox1_MouseUp", MouseButtons.Left, 110, 70);

            Assert.Equal(new Rectangle(10, 20, 100, 50), Talkback.select);
            // stat3 converts the selection to image pixels through hscale and vscale, rounded to
            // whole numbers.
            string w = (Talkback.hscale * 100).ToString("f0"), h = (Talkback.vscale * 50).ToString("f0");
            Assert.StartsWith(w + " x " + h + " @ ", Helpers.Get<ToolStripStatusLabel>(form, "stat3").Text);
            form.Close();
        }

        [Fact]
        public void ShiftZoomIsAppliedOnReleaseAndEscapeReturnsToTheWholeImage()
        {
            Form1 form = WithImage(Color.Gray);
            PictureBox box = Helpers.Get<PictureBox>(form, "pictureBox1");
            // While Shift is held, a move sets a selection half the box wide, centred on the
            // cursor; from the centre, its left edge sits at a quarter of the width.
            Key(form, "Form1_KeyDown", Keys.ShiftKey);
            Mouse(form, "pictureBox1_MouseMove", MouseButtons.None, box.Width / 2, box.Height / 2);
            Assert.Equal(box.Width / 2, Talkback.select.Width);
            Assert.Equal(box.Width / 4, Talkback.select.X);

            // Releasing Shift applies zoom 2; vport_x 20 is a quarter of the 80-pixel image width,
            // the left edge of the zoomed view.
            Key(form, "Form1_KeyUp", Keys.ShiftKey);
            Assert.Equal(2, Talkback.zoom);
            Assert.Equal(20f, Talkback.vport_x, 0);

            // Escape returns zoom to 1 and the viewport to the origin.
            Key(form, "Form1_KeyDown", Keys.Escape);
            Assert.Equal(1, Talkback.zoom);
            Assert.Equal(0f, Talkback.vport_x);
            form.Close();
        }

        [Fact]
        public void FitWindowAfterEnlargingShowsTheImageAtOneToOne()
        {
            Form1 form = Helpers.WithImage(300, 200, Color.Gray);
            PictureBox box = Helpers.Get<PictureBox>(form, "pictureBox1");
            form.Size = new Size(900, 700);
            // DoEvents lets the resize and layout take effect before the fit.
            Application.DoEvents();

            // The window is larger than the image, so fitting gives 1:1, and a second fit of an
            // already-fitted view must change nothing.
            for (int i = 0; i < 2; i++)
            {
                Helpers.Call(form, "stat4_Click", form, EventArgs.Empty);
                Application.DoEvents();
                Assert.Equal(new Size(300, 200), box.Size);
                Assert.Equal("1.000", Helpers.Get<ToolStripStatusLabel>(form, "stat4").Text);
            }
            // With screenmap the same size as the box, a box point maps to the same image pixel.
            Assert.Equal(box.Size, Talkback.screenmap.Size);
            Mouse(form, "pictureBox1_MouseMove", MouseButtons.None, 150, 100);
            Assert.Equal("150:100", Helpers.Get<ToolStripStatusLabel>(form, "stat1").Text);
            form.Close();
        }

        [Fact]
        public void TextBoxesUpdateTheirItemsAndIgnoreText()
        {
            Form1 form = WithImage(Color.Gray);
            ToolStripTextBox scale = Helpers.Get<ToolStripTextBox>(form, "scale_val");
            // 50% of 80 x 40 gives 40 x 20 in the menu text.
            scale.Text = "50";
            Assert.Equal("Scale (%) \u2192 40 x 20", Helpers.Get<ToolStripMenuItem>(form, "scaleItem").Text);

            ToolStripTextBox paste = Helpers.Get<ToolStripTextBox>(form, "paste_transparency");
            paste.Text = "40";
            // Text that fails to parse is ignored, so 40 stands as 0.4.
            paste.Text = "abc";
            Assert.Equal(0.4f, form.transparency);
            Assert.Equal("Paste into Selection (40%)", Helpers.Get<ToolStripMenuItem>(form, "paste_intoItem").Text);
            // The typed value is not stored as it is: 8 yields spysize 10.
            Helpers.Get<ToolStripTextBox>(form, "mag_power").Text = "8";
            Assert.Equal(10, form.spysize);
            form.Close();
        }

        [Fact]
        public void CopyThenPasteShowsTheCopiedPart()
        {
            Form1 form = WithImage(Color.Gray);
            PictureBox box = Helpers.Get<PictureBox>(form, "pictureBox1");
            Talkback.select = new Rectangle(0, 0, box.Width / 2, box.Height / 2);
            // ImageSelection gives the selection in image coordinates, which is the size the
            // pasted image must have.
            Rectangle part = (Rectangle)Helpers.Call(form, "ImageSelection");

            Helpers.Call(form, "copyItem_Click", form, EventArgs.Empty);
            // Paste replaces the main image with the copied part, so both the distinct corner and
            // the background at the far corner come through.
            Helpers.Call(form, "pasteItem_Click", form, EventArgs.Empty);

            Assert.Equal(part.Size, Talkback.mainmap.Size);
            Assert.Equal(Color.FromArgb(255, 51, 0).ToArgb(), Talkback.mainmap.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.Gray.ToArgb(), Talkback.mainmap.GetPixel(part.Width - 1, part.Height - 1).ToArgb());
            Assert.Equal("PixelWrench Macaw - Clipboard Image", form.Text);
            Assert.StartsWith(part.Width + " x " + part.Height, Helpers.Get<ToolStripStatusLabel>(form, "stat3").Text);
            form.Close();
        }

        [Fact]
        public void PasteIntoSelectionBlendsAndSubtractSubtractsTheCopiedImage()
        {
            Form1 form = WithImage(Color.FromArgb(100, 50, 20));
            Helpers.Call(form, "copyItem_Click", form, EventArgs.Empty);
            // The whole (100,50,20) image is copied, then the main image is painted (200,100,40),
            // so the blend has two known colours.
            using (Graphics g = Graphics.FromImage(Talkback.mainmap)) g.Clear(Color.FromArgb(200, 100, 40));
            Helpers.Get<ToolStripTextBox>(form, "paste_transparency").Text = "50";

            Helpers.Call(form, "paste_intoItem_Click", form, EventArgs.Empty);
            Color c = Talkback.mainmap.GetPixel(40, 20);
            // At 50% each channel averages: (200 + 100) / 2 = 150 and (100 + 50) / 2 = 75, with
            // one unit allowed for rounding.
            Assert.InRange(c.R, 149, 151);
            Assert.InRange(c.G, 74, 76);

            // Undo restores the painted (200,100,40); subtracting the copied (100,50,20) from it
            // leaves (100,50,20).
            Helpers.Call(form, "undoItem_Click", form, EventArgs.Empty);
            Helpers.Call(form, "subtractItem_Click", form, EventArgs.Empty);
            Assert.Equal(Color.FromArgb(100, 50, 20).ToArgb(), Talkback.mainmap.GetPixel(40, 20).ToArgb());
            form.Close();
        }
    }
}
