namespace PW_Macaw
{
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

public partial class Form1
{
    /// <summary>
    /// Opens a file. The sender is a recent-file menu item, whose Text is the path, or the path
    /// itself as a string (FSW_Changed, drag and drop, the command line through remotefile). A
    /// file that cannot be read leaves the current image as it was.
    /// </summary>
    unsafe private void op1_Click(object sender, System.EventArgs e)
    {
        string path = sender as string;
        Image img = null;
        int pages = 0, samples = 0;

        if (path == null) path = ((ToolStripItem)sender).Text;
        if (String.IsNullOrEmpty(path)) return ;
        try
        {
            img = Image.FromFile(path);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Cannot open " + path + "\n" + ex.Message);
            return ;
        }
        if ( multi!=null) multi.Dispose();
        multi = img;
        // The undo copy belongs to the file before, as after Close Current File.
        if ( Talkback.undomap!=null) Talkback.undomap.Dispose();
        Talkback.undomap = null;
        undoItem.Enabled = false;
        undoPopup.Enabled = false;
        fdims = multi.FrameDimensionsList;
        fdim = new FrameDimension(fdims[0]);
        tif_length = multi.GetFrameCount(fdim);
        Talkback.tif_pos = 0;
        Talkback.is_macaw = Mcaw_utils.mcaw.Test(path, &pages, &samples) && samples==1;
        Talkback.currentfile = path;
        filename = path;
        this.Text = "PixelWrench Macaw - " + path;
        LoadPage();

        scale = (float)Talkback.mainmap.Width/(float)Talkback.mainmap.Height;
        pictureBox1.Height = this.Height - 96;
        pictureBox1.Width =  (int)((float)pictureBox1.Height*scale);
        Talkback.vscale = (float)Talkback.mainmap.Height/(float)pictureBox1.Height;
        stat4.Text = (1/Talkback.vscale).ToString("f3");
        stat3.Text = Talkback.mainmap.Width + " x " + Talkback.mainmap.Height + "  (" + scale.ToString("f2") + ":1)";
        Talkback.zoom = 1;
        Talkback.vport_x = 0;
        Talkback.vport_y = 0;
        // ResizeEnd sets both scales, the whole-box selection and the screen map.
        Form1_ResizeEnd(sender, e);
        FSW.Path = Path.GetDirectoryName(Path.GetFullPath(path));
        managemenu(path);
        SendToChildren();
    }

    /// <summary>
    /// Makes mainmap from the page Talkback.tif_pos of multi: 24bpp RGB, except an 8bpp indexed
    /// page, which keeps its palette when showPalItem is checked and gets a grey ramp when not.
    /// For a Macaw file the page's band name goes to stat5 and macaw_data[8].
    /// </summary>
    unsafe private void LoadPage()
    {
        Graphics g = null;
        int count = 0;

        multi.SelectActiveFrame(fdim, Talkback.tif_pos);
        if ( Talkback.mainmap!=null) Talkback.mainmap.Dispose();
        Rectangle rect1 = new Rectangle(0, 0, multi.Width, multi.Height);
        if (multi.PixelFormat == PixelFormat.Format8bppIndexed)
        {
            Talkback.mainmap = ((Bitmap)multi).Clone(rect1, PixelFormat.Format8bppIndexed);
            if (!showPalItem.Checked)
            {
                ColorPalette pal = Talkback.mainmap.Palette;
                for (int i = 0; i < pal.Entries.Length; i++)
                    pal.Entries[i] = Color.FromArgb(i, i, i);
                Talkback.mainmap.Palette = pal;
            }
            Talkback.bits = 8;
        }
        else
        {
            Talkback.mainmap = new Bitmap(multi.Width, multi.Height, PixelFormat.Format24bppRgb);
            g = Graphics.FromImage(Talkback.mainmap);
            g.DrawImage(multi, rect1, rect1, GraphicsUnit.Pixel);
            g.Dispose();
            Talkback.bits = 24;
        }
        stat5.Text = "";
        macaw_data[8] = "";
        if (Talkback.is_macaw)
        {
            string[] names = new string[tif_length];
            UInt32[] exposures = new UInt32[tif_length];
            Mcaw_utils.mcaw.GetBandData(Talkback.currentfile, names, exposures, &count);
            if (Talkback.tif_pos < count)
            {
                stat5.Text = names[Talkback.tif_pos];
                macaw_data[8] = names[Talkback.tif_pos];
            }
        }
    }

    /// <summary>
    /// Open child windows get the new screen map, as the mouse handlers send it.
    /// </summary>
    private void SendToChildren()
    {
        if ((eform!=null) && eform.Visible)
            eform.SendtoEdit(Talkback.screenmap);
        if ((pform!=null) && pform.Visible)
            pform.SendMap(this, Talkback.screenmap);
        if ((hform!=null) && hform.Visible)
            hform.SendToHisto(this.pictureBox1.Width, this.pictureBox1.Height, macaw_data[8]);
    }

    private void openItem_Click(object sender, System.EventArgs e)
    {
        openFileDialog1.Filter = "Images|*.jpg;*.jpeg;*.tif;*.tiff;*.bmp;*.wmf;*.gif;*.png|All files|*.*";
        if (openFileDialog1.ShowDialog() == DialogResult.OK)
            op1_Click(openFileDialog1.FileName, e);
    }

    private void reopenItem_Click(object sender, System.EventArgs e)
    {
        if (Talkback.currentfile != "")
            op1_Click(Talkback.currentfile, e);
    }

    private void Form1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
    {
        string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
        if ((files != null) && (files.Length > 0))
            op1_Click(files[0], e);
    }

    /// <summary>
    /// The wheel steps through the pages of a multi-page file; while Shift-zooming it changes the
    /// zoom box instead.
    /// </summary>
    private void pictureBox1_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (Talkback.mainmap==null) return ;
        if (shifting)
        {
            shift_zoom = Math.Max(2, shift_zoom + Math.Sign(e.Delta));
            pictureBox1_MouseMove(sender, e);
            return ;
        }
        if ((multi==null) || (tif_length < 2)) return ;
        int pos = Talkback.tif_pos - Math.Sign(e.Delta);
        if ((pos < 0) || (pos >= tif_length)) return ;
        Talkback.tif_pos = pos;
        LoadPage();
        MakeScreenMap();
        pictureBox1.Invalidate();
        SendToChildren();
    }

    private void saveItem_Click(object sender, System.EventArgs e)
    {
        if (Talkback.mainmap==null) return ;
        saveFileDialog1.Filter = "Bitmap|*.bmp|Jpeg|*.jpg|Tiff|*.tif|Gif|*.gif|Png|*.png";
        if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            save_as(saveFileDialog1.FileName);
    }

    /// <summary>
    /// Saves mainmap by the extension of file, as simple_save does; a Macaw page is written into
    /// a copy of the current file. The saved file becomes the current one.
    /// </summary>
    public void save_as(string file)
    {
        string ext = Path.GetExtension(file).ToLower();
        try
        {
            if (ext == ".jpg" || ext == ".jpeg")
            {
                ImageCodecInfo ici = null;
                foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
                    if (info.MimeType.EndsWith("jpeg")) ici = info;
                EncoderParameters eps = new EncoderParameters(1);
                eps.Param[0] = new EncoderParameter(Encoder.Quality, System.Convert.ToInt64(jpeg_qual));
                Talkback.mainmap.Save(file, ici, eps);
            }
            else if ((ext == ".tif" || ext == ".tiff") && Talkback.is_macaw)
                Mcaw_utils.mcaw.WriteNewTif(Talkback.mainmap, Talkback.currentfile, file, Talkback.tif_pos);
            else if (ext == ".tif" || ext == ".tiff")
                Talkback.mainmap.Save(file, ImageFormat.Tiff);
            else if (ext == ".gif")
                Talkback.mainmap.Save(file, ImageFormat.Gif);
            else if (ext == ".png")
                Talkback.mainmap.Save(file, ImageFormat.Png);
            else
                Talkback.mainmap.Save(file, ImageFormat.Bmp);
        }
        catch (Exception pex)
        {
            MessageBox.Show(pex.Message);
            return ;
        }
        Talkback.currentfile = file;
        filename = file;
        this.Text = "PixelWrench Macaw - " + file;
        managemenu(file);
    }
}
}
