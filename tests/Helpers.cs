using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BitMiracle.LibTiff.Classic;
using PW_Macaw;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Macaw.Tests
{
    /// <summary>Reaches the windows' own handlers and makes the files the tests open.</summary>
    public static class Helpers
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, All).Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, All).GetValue(target);
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "macaw_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>The main window as Program starts it: created, shown and loaded.</summary>
        public static Form1 MainForm()
        {
            Talkback.remotefile = "";
            Talkback.currentfile = "";
            Talkback.mainmap = null;
            Talkback.screenmap = null;
            Talkback.undomap = null;
            Talkback.zoom = 1;
            Talkback.vport_x = 0;
            Talkback.vport_y = 0;
            Form1 form = new Form1();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// A new main window with a w x h image of colour back, with paint applied, opened in it;
        /// all channels checked.
        /// </summary>
        public static Form1 WithImage(int w, int h, Color back, Action<Bitmap> paint = null)
        {
            Bitmap map = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(map)) g.Clear(back);
            if (paint != null) paint(map);
            Form1 form = MainForm();
            Open(form, SaveBitmap(TempDir(), "image.png", map));
            Talkback.red = Talkback.grn = Talkback.blu = true;
            return form;
        }

        /// <summary>Opens file in the main window through op1_Click, as FSW_Changed passes it.</summary>
        public static void Open(Form1 form, string file)
        {
            Call(form, "op1_Click", file, EventArgs.Empty);
        }

        /// <summary>
        /// Runs action; a message box it shows is closed by a timer, since a modal window blocks
        /// under Mono. Returns whether one was shown.
        /// </summary>
        public static bool Dismissing(Action action)
        {
            bool shown = false;
            Timer timer = new Timer();
            timer.Interval = 300;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                    if (f.Modal) { shown = true; f.Close(); break; }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return shown;
        }

        public static string SaveBitmap(string dir, string name, Bitmap map)
        {
            string file = Path.Combine(dir, name);
            map.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            return file;
        }

        /// <summary>A Macaw file: one 8-bit grey page per band, value(page, x, y).</summary>
        public static string MakeMpt(string file, int width, int height, string[] names, int[] ils, Func<int, int, int, int> value)
        {
            using (Tiff tif = Tiff.Open(file, "w"))
            {
                for (int k = 0; k < names.Length; k++)
                {
                    tif.SetField(TiffTag.IMAGEWIDTH, width);
                    tif.SetField(TiffTag.IMAGELENGTH, height);
                    tif.SetField(TiffTag.BITSPERSAMPLE, 8);
                    tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                    tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                    tif.SetField(TiffTag.ROWSPERSTRIP, height);
                    tif.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                    tif.SetField(TiffTag.PAGENUMBER, k, names.Length);
                    tif.SetField(TiffTag.PAGENAME, names[k]);
                    tif.SetField(TiffTag.IMAGEDESCRIPTION, "exposure=100 ils=" + ils[k]);
                    byte[] line = new byte[width];
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++) line[x] = (byte)value(k, x, y);
                        tif.WriteScanline(line, y);
                    }
                    tif.WriteDirectory();
                }
            }
            return file;
        }

        /// <summary>Page k of a TIFF as rows of bytes, with its name.</summary>
        public static byte[,] ReadPage(string file, int page, out string name)
        {
            using (Tiff tif = Tiff.Open(file, "r"))
            {
                tif.SetDirectory((short)page);
                int w = tif.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                int h = tif.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                name = tif.GetField(TiffTag.PAGENAME)[0].ToString();
                byte[,] result = new byte[h, w];
                byte[] line = new byte[tif.ScanlineSize()];
                for (int y = 0; y < h; y++)
                {
                    tif.ReadScanline(line, y);
                    for (int x = 0; x < w; x++) result[y, x] = line[x];
                }
                return result;
            }
        }
    }
}
