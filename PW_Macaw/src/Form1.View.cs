/*
 * Maps the picture box onto the image and runs the main window's hold-key modes and paste
 * commands. A screen point becomes an image pixel as vport + screen * scale / zoom, the same
 * formula in MouseMove, MakeSpyMap and ImageSelection. KeyDown sets mode flags that MouseMove
 * reads on each move to update the selection, the line angle or the magnifier. The Edit menu boxes
 * set transparency and spysize. Both paste commands take an undo copy first, then rebuild the
 * screen map, repaint and update the child windows.
 */
namespace PW_Macaw
{
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

public partial class Form1
{
    /// <summary>
    /// Status readouts follow the cursor; the held mode decides what else follows it: the
    /// selection while drawing or moving, the zoom box while shifting, the line end with the line
    /// tool, the magnifier while spying.
    /// </summary>
    private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (Talkback.screenmap==null) return ;
        now.X = e.X;
        now.Y = e.Y;
        // With vport_x 100, hscale 2, zoom 4 and e.X 40, this gives 100 + 40 * 2 / 4 = 120.
        int ix = (int)(Talkback.vport_x + (float)e.X*Talkback.hscale/(float)Talkback.zoom);
        int iy = (int)(Talkback.vport_y + (float)e.Y*Talkback.vscale/(float)Talkback.zoom);
        stat1.Text = ix.ToString() + ":" + iy.ToString();
        // A point past the image's edge gets no colour readout, and stat2 keeps its last text.
        if ((ix >= 0) && (iy >= 0) && (ix < Talkback.mainmap.Width) && (iy < Talkback.mainmap.Height))
        {
            Color c = Talkback.mainmap.GetPixel(ix, iy);
            // The percentages use integer division, so 128 shows as 50%.
            stat2.Text = c.R + " {" + (c.R*100/255) + "%}:" + c.G + " {" + (c.G*100/255) + "%}:" + c.B + " {" + (c.B*100/255) + "%}";
        }

        // The branches exclude each other in this order, so Shift-zoom wins over moving, the line
        // tool and drawing.
        if (shifting)
        {
            // The zoom box is 1/shift_zoom of the picture box, centred on the cursor and clamped
            // inside. Width 400 at zoom 2 gives w 200, and e.X 350 puts X at 200, not 250.
            int w = pictureBox1.Width/Math.Max(shift_zoom, 1);
            int h = pictureBox1.Height/Math.Max(shift_zoom, 1);
            Talkback.select = new Rectangle(Clamp(e.X - w/2, pictureBox1.Width - w), Clamp(e.Y - h/2, pictureBox1.Height - h), w, h);
        }
        else if (moving && (e.Button == MouseButtons.Left))
        {
            // Ctrl-drag recentres the selection on the cursor without changing its size.
            Talkback.select.X = Clamp(e.X - Talkback.select.Width/2, pictureBox1.Width - Talkback.select.Width);
            Talkback.select.Y = Clamp(e.Y - Talkback.select.Height/2, pictureBox1.Height - Talkback.select.Height);
        }
        else if (line_tool && (e.Button == MouseButtons.Left))
        {
            // Counter-clockwise on screen is positive, so Rotate by line_angle levels the line.
            float dx = (float)(now.X - mdown.X)*Talkback.hscale/(float)Talkback.zoom;
            // Screen y grows downward, so the subtraction is reversed. Dragging 10 right and 10 up
            // at unit scale gives 45 degrees.
            float dy = (float)(mdown.Y - now.Y)*Talkback.vscale/(float)Talkback.zoom;
            line_angle = (float)(Math.Atan2(dy, dx)*180.0/Math.PI);
            line_length = (float)Math.Sqrt(dx*dx + dy*dy);
        }
        else if (drawing && (e.Button == MouseButtons.Left))
        {
            int x = Clamp(e.X, pictureBox1.Width);
            int y = Clamp(e.Y, pictureBox1.Height);
            // Min and Abs normalise the rectangle, so dragging up or left still gives a positive
            // size.
            Talkback.select = new Rectangle(Math.Min(mdown.X, x), Math.Min(mdown.Y, y), Math.Abs(x - mdown.X), Math.Abs(y - mdown.Y));
        }
        // The magnifier source is cut again on every move while M is held.
        if (spying) MakeSpyMap();
        pictureBox1.Invalidate();
    }

    private void pictureBox1_MouseEnter(object sender, System.EventArgs e)
    {
        pictureBox1.Focus();
    }

    private static int Clamp(int v, int max)
    {
        // Max is applied last, so a negative max returns 0. For example, Clamp(-5, 300) = 0 and
        // Clamp(350, 200) = 200.
        return Math.Max(0, Math.Min(v, max));
    }

    /// <summary>
    /// Cuts the magnifier's source around the cursor: 2 * spysize pixels of mainmap (spysource 0)
    /// or of the screen map (1), so that the 160-pixel box shows it at 80 / spysize X.
    /// </summary>
    private void MakeSpyMap()
    {
        Bitmap source = Talkback.mainmap;
        int cx = (int)(Talkback.vport_x + (float)now.X*Talkback.hscale/(float)Talkback.zoom);
        int cy = (int)(Talkback.vport_y + (float)now.Y*Talkback.vscale/(float)Talkback.zoom);
        if (spysource == 1)
        {
            source = Talkback.screenmap;
            cx = now.X;
            cy = now.Y;
        }
        // The previous magnifier bitmap is disposed before a new one replaces it.
        if (Talkback.spymap != null) Talkback.spymap.Dispose();
        Talkback.spymap = new Bitmap(2*spysize, 2*spysize, PixelFormat.Format24bppRgb);
        Graphics g = Graphics.FromImage(Talkback.spymap);
        g.DrawImage(source, new Rectangle(0, 0, 2*spysize, 2*spysize), new Rectangle(cx - spysize, cy - spysize, 2*spysize, 2*spysize), GraphicsUnit.Pixel);
        g.Dispose();
    }

    /// <summary>
    /// Starts the modes that Form1_KeyUp ends. Keys repeat while held, so each mode is set up once.
    /// </summary>
    private void Form1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if (Talkback.mainmap==null) return ;
        switch (e.KeyCode)
        {
            case Keys.ShiftKey:
                // shift_zoom resets to 2 only on the first press, so wheel changes survive key
                // repeat.
                if (!shifting) shift_zoom = 2;
                shifting = true;
                break;
            case Keys.ControlKey:
                moving = true;
                // The edit window passes ctrl to do_gang when it previews a preset.
                if ((eform!=null) && eform.Visible) eform.ctrl = true;
                break;
            case Keys.L:
                line_tool = true;
                break;
            case Keys.M:
                if (!spying)
                {
                    // The magnifier's font, brush and format are made once per hold, not on every
                    // repeat.
                    drawFont = new Font("Tahoma", 8f);
                    drawBrush = new SolidBrush(Talkback.color);
                    drawFormat = new StringFormat();
                    MakeSpyMap();
                }
                spying = true;
                break;
            case Keys.D:
                dist_center = true;
                break;
            case Keys.V:
                vig_center = !vig_center;
                break;
            case Keys.Escape:
                // Escape returns to the whole image: zoom 1, viewport at the origin and a
                // selection of the full box.
                Talkback.zoom = 1;
                Talkback.vport_x = 0;
                Talkback.vport_y = 0;
                Talkback.select = new Rectangle(0, 0, pictureBox1.Width, pictureBox1.Height);
                MakeScreenMap();
                SendToChildren();
                break;
        }
        pictureBox1.Invalidate();
    }

    /// <summary>
    /// Shared by the Edit menu's five text boxes; the sender decides which item is updated. Text
    /// that is not a number leaves the value as it was.
    /// </summary>
    private void paste_transparency_TextChanged(object sender, System.EventArgs e)
    {
        double v;
        string text = ((ToolStripTextBox)sender).Text;
        // Each test below checks its own sender, so one handler serves all five boxes.
        if (!double.TryParse(text, out v)) return ;
        if (sender == paste_transparency)
        {
            // The value is clamped to 0..100 and stored as a 0..1 fraction for Blend.
            v = Math.Max(0, Math.Min(100, v));
            transparency = (float)(v/100.0);
            paste_intoItem.Text = "Paste into Selection (" + v.ToString() + "%)";
        }
        if (sender == rot_val)
            rotateItem.Text = "Rotate (" + text + ")";
        if ((sender == scale_val) && (Talkback.mainmap != null))
            scaleItem.Text = "Scale (%) \u2192 " + (int)(Talkback.mainmap.Width*v/100.0) + " x " + (int)(Talkback.mainmap.Height*v/100.0);
        if (sender == monGammaValue)
            monGamma.Text = "Monitor Gamma (" + text + ")";
        // Only powers 1..80 count. spysize = 80 / (int)v, so 3 gives 26, and the label shows 80 /
        // 26 = 3X; 2.5 truncates to 2.
        if ((sender == mag_power) && (v >= 1) && (v <= 80))
        {
            spysize = 80 / (int)v;
            magnifierItem.Text = "Magnifier (" + (80 / spysize).ToString() + "X) " + (mag_main.Checked ? "Main" : "Screen");
        }
    }

    /// <summary>
    /// The selection in image coordinates, as cropItem maps it.
    /// </summary>
    internal static Rectangle ImageSelection()
    {
        // The position uses the viewport offset, but the size uses only the scale. A selection 100
        // pixels wide at hscale 2 and zoom 4 is 50 image pixels.
        return new Rectangle((int)(Talkback.vport_x + (float)Talkback.select.X*Talkback.hscale/(float)Talkback.zoom),
            (int)(Talkback.vport_y + (float)Talkback.select.Y*Talkback.vscale/(float)Talkback.zoom),
            (int)((float)Talkback.select.Width*Talkback.hscale/(float)Talkback.zoom),
            (int)((float)Talkback.select.Height*Talkback.vscale/(float)Talkback.zoom));
    }

    /// <summary>
    /// Draws the clipboard image scaled into the selection at the opacity set in
    /// paste_transparency.
    /// </summary>
    private void paste_intoItem_Click(object sender, System.EventArgs e)
    {
        Image clip = Clipboard.GetImage();
        if ((Talkback.mainmap==null) || (clip==null)) return ;
        // SetPixel throws on indexed formats, so only 24bpp images are pasted into.
        if (Talkback.mainmap.PixelFormat != PixelFormat.Format24bppRgb)
        {
            MessageBox.Show("Not enabled for palettized images","", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return ;
        }
        MakeUndo();
        // Blended by hand: libgdiplus ignores the alpha of a colour matrix.
        Rectangle full = ImageSelection();
        // The selection may extend past the image, so blending is limited to the overlap.
        Rectangle rect = Rectangle.Intersect(full, new Rectangle(0, 0, Talkback.mainmap.Width, Talkback.mainmap.Height));
        // The clip is drawn into a scratch bitmap the size of mainmap at the selection's place, so
        // both share pixel coordinates.
        Bitmap scaled = new Bitmap(Talkback.mainmap.Width, Talkback.mainmap.Height, PixelFormat.Format24bppRgb);
        Graphics g = Graphics.FromImage(scaled);
        g.DrawImage(clip, full, 0, 0, clip.Width, clip.Height, GraphicsUnit.Pixel);
        g.Dispose();
        for (int y = rect.Top; y < rect.Bottom; y++)
            for (int x = rect.Left; x < rect.Right; x++)
            {
                Color a = Talkback.mainmap.GetPixel(x, y), b = scaled.GetPixel(x, y);
                Talkback.mainmap.SetPixel(x, y, Color.FromArgb(Blend(a.R, b.R), Blend(a.G, b.G), Blend(a.B, b.B)));
            }
        scaled.Dispose();
        clip.Dispose();
        MakeScreenMap();
        pictureBox1.Invalidate();
        SendToChildren();
    }

    private int Blend(int under, int over)
    {
        // transparency is the clip's weight. At 0.25, under 200 and over 100 give 175; at 1 the
        // clip replaces the image.
        return (int)Math.Round(under*(1 - transparency) + over*transparency);
    }

    private void paste_grad_Click(object sender, System.EventArgs e)
    {
        paste_through_dll("paste_gradient", sender, e);
    }

    private void subtractItem_Click(object sender, System.EventArgs e)
    {
        paste_through_dll("subtract", sender, e);
    }

    /// <summary>
    /// Hands the selection and the clipboard image to the plug-in operation op; a failure is
    /// undone and reported, as in whiteBalance_Click.
    /// </summary>
    private void paste_through_dll(string op, object sender, System.EventArgs e)
    {
        Image clip = Clipboard.GetImage();
        if ((Talkback.mainmap==null) || (clip==null)) return ;
        MakeUndo();
        try
        {
            CallDLL2(Talkback.thedll, op, Talkback.mainmap, (Bitmap)clip, ImageSelection(), null, Talkback.red, Talkback.grn, Talkback.blu);
        }
        catch (Exception pex)
        {
            // A failed operation restores the undo copy; the screen map is still rebuilt below.
            undoItem_Click(sender, e);
            MessageBox.Show(pex.Message);
        }
        clip.Dispose();
        MakeScreenMap();
        pictureBox1.Invalidate();
        SendToChildren();
    }

    private void macawTools_show_Click(object sender, System.EventArgs e)
    {
        if ( Talkback.mainmap == null)
            return ;
        // A window is made only when none exists or it is hidden; a visible one is left as it is.
        if (( mtform== null) || (mtform.Visible == false))
        {
            mtform = new macaw_tools( this_dir);
            mtform.Owner = this;
            mtform.Show();
        }
    }
}
}
