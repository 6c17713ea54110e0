// Stand-in for the maker's Mcaw_utils.dll, the camera file library, which cannot be had. Written
// from its callers (SoloFlight and PW_Macaw): a Macaw file (MPT) is a multi-page TIFF, one 8-bit
// grey page per band, the band name in each page's PageName tag and "exposure=N ils=N" in its
// ImageDescription. TIFF reading and writing is done by BitMiracle.LibTiff.NET.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using BitMiracle.LibTiff.Classic;

namespace Mcaw_utils
{
    public class mcaw
    {
        private class Page
        {
            public int width, height;
            public byte[] data;
            public string name, description;
        }

        private class SilentErrors : TiffErrorHandler
        {
            public override void ErrorHandler(Tiff tif, string method, string format, params object[] args) { }
            public override void WarningHandler(Tiff tif, string method, string format, params object[] args) { }
        }

        static mcaw()
        {
            Tiff.SetErrorHandler(new SilentErrors());
        }

        /// <summary>A readable TIFF gives true, its page count and page 0's samples per pixel.</summary>
        public static unsafe bool Test(string file, int* pages, int* samples)
        {
            try
            {
                using (Tiff tif = Tiff.Open(file, "r"))
                {
                    if (tif == null) return false;
                    FieldValue[] spp = tif.GetField(TiffTag.SAMPLESPERPIXEL);
                    *samples = spp == null ? 1 : spp[0].ToInt();
                    *pages = tif.NumberOfDirectories();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Names and exposures of the pages, as many as the arrays hold.</summary>
        public static unsafe void GetBandData(string file, string[] names, UInt32[] exposures, int* count)
        {
            List<Page> pages = ReadPages(file);
            if (pages == null) return;
            int n = Math.Min(pages.Count, Math.Min(names.Length, exposures.Length));
            for (int k = 0; k < n; k++)
            {
                names[k] = pages[k].name;
                exposures[k] = (UInt32)DescriptionValue(pages[k].description, "exposure");
            }
            *count = n;
        }

        /// <summary>Rewrites one page in place, moved, rotated and scaled in value.</summary>
        public static bool TRSPageImage(string file, int dx, int dy, float offset, float gain, float degrees, int page)
        {
            List<Page> pages = ReadPages(file);
            if (pages == null || page < 0 || page >= pages.Count) return false;
            Transform(pages[page], dx, dy, offset, gain, degrees);
            return WritePages(file, pages);
        }

        /// <summary>
        /// Writes fileOut as a copy of fileIn in which every page k >= 1 with a parsable bandInfo
        /// line and no "BAYER" in its name is transformed as TRSPageImage does.
        /// </summary>
        public static bool WriteMPT(string fileIn, string fileOut, string[] bandInfo, float spare, int spare2)
        {
            List<Page> pages = ReadPages(fileIn);
            if (pages == null) return false;
            for (int k = 1; k < pages.Count; k++)
            {
                double[] row = ParseBandInfo(bandInfo, k);
                if (row == null || pages[k].name.Contains("BAYER")) continue;
                Transform(pages[k], (int)row[0], (int)row[1], (float)row[2], (float)row[3], (float)row[5]);
            }
            return WritePages(fileOut, pages);
        }

        /// <summary>
        /// Writes fileOutNoExt + "_R.TIF": page k = (gain * DN + offset) * ilsRef / ilsNow, where
        /// ILS, when given, keeps a moving average of the files' ils values (ILS[13] = position).
        /// </summary>
        public static bool WriteToReflectance(string fileIn, string fileOutNoExt, string[] bands, UInt32[] ILS, string[] bandInfo, float spare, int spare2)
        {
            List<Page> pages = ReadPages(fileIn);
            if (pages == null) return false;
            for (int k = 0; k < pages.Count; k++)
            {
                Page p = pages[k];
                double[] row = ParseBandInfo(bandInfo, k);
                double gain = (row == null || row[3] == 0) ? 1 : row[3];
                double offset = row == null ? 0 : row[2];
                double ilsRef = row == null ? 0 : row[4];
                double ilsNow = DescriptionValue(p.description, "ils");
                if (ILS != null && k <= 12 && ILS[13] > 0)
                {
                    ulong n = ILS[13];
                    ILS[k] = (UInt32)Math.Round(((double)ILS[k] * (n - 1) + ilsNow) / n);
                    ilsNow = ILS[k];
                }
                double ratio = (ilsRef == 0 || ilsNow == 0) ? 1 : ilsRef / ilsNow;
                for (int i = 0; i < p.data.Length; i++)
                    p.data[i] = ToByte((gain * p.data[i] + offset) * ratio);
                p.name = (bands != null && k < bands.Length && bands[k] != null ? bands[k] : p.name) + "{R}";
            }
            return WritePages(fileOutNoExt + "_R.TIF", pages);
        }

        /// <summary>Writes fileOut as fileIn with page `page` replaced by map as 8-bit grey.</summary>
        public static bool WriteNewTif(Bitmap map, string fileIn, string fileOut, int page)
        {
            List<Page> pages = ReadPages(fileIn);
            if (pages == null || page < 0 || page >= pages.Count) return false;
            Page p = pages[page];
            p.width = map.Width;
            p.height = map.Height;
            p.data = new byte[map.Width * map.Height];
            using (Bitmap rgb = map.Clone(new Rectangle(0, 0, map.Width, map.Height), PixelFormat.Format24bppRgb))
            {
                BitmapData bd = rgb.LockBits(new Rectangle(0, 0, rgb.Width, rgb.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                byte[] line = new byte[bd.Stride];
                for (int y = 0; y < p.height; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(bd.Scan0 + y * bd.Stride, line, 0, bd.Stride);
                    for (int x = 0; x < p.width; x++)
                        p.data[y * p.width + x] = ToByte(0.114 * line[3 * x] + 0.587 * line[3 * x + 1] + 0.299 * line[3 * x + 2]);
                }
                rgb.UnlockBits(bd);
            }
            return WritePages(fileOut, pages);
        }

        /// <summary>dx,dy,offset,gain,ils,degrees of line k, or null where it is missing or unparsable.</summary>
        private static double[] ParseBandInfo(string[] bandInfo, int k)
        {
            if (bandInfo == null || k >= bandInfo.Length || bandInfo[k] == null) return null;
            string[] words = bandInfo[k].Split(',');
            if (words.Length < 6) return null;
            double[] row = new double[6];
            for (int i = 0; i < 6; i++)
                if (!double.TryParse(words[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out row[i])) return null;
            return row;
        }

        private static double DescriptionValue(string description, string key)
        {
            foreach (string word in (description ?? "").Split(' '))
            {
                double v;
                if (word.StartsWith(key + "=") && double.TryParse(word.Substring(key.Length + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    return v;
            }
            return 0;
        }

        private static byte ToByte(double v)
        {
            return (byte)Math.Max(0, Math.Min(255, Math.Round(v)));
        }

        /// <summary>
        /// Rotates the page by degrees (counter-clockwise as seen) about its centre, moves it by
        /// dx, dy and scales its values by gain plus offset; what comes from outside is 0.
        /// </summary>
        private static void Transform(Page p, int dx, int dy, float offset, float gain, float degrees)
        {
            byte[] result = new byte[p.data.Length];
            double a = degrees * Math.PI / 180.0, cos = Math.Cos(a), sin = Math.Sin(a);
            double cx = (p.width - 1) / 2.0, cy = (p.height - 1) / 2.0;
            for (int y = 0; y < p.height; y++)
                for (int x = 0; x < p.width; x++)
                {
                    double u = x - dx - cx, v = cy - (y - dy);
                    int xs = (int)Math.Round(u * cos + v * sin + cx);
                    int ys = (int)Math.Round(cy - (-u * sin + v * cos));
                    if (xs >= 0 && ys >= 0 && xs < p.width && ys < p.height)
                        result[y * p.width + x] = ToByte(p.data[ys * p.width + xs] * gain + offset);
                }
            p.data = result;
        }

        private static List<Page> ReadPages(string file)
        {
            try
            {
                using (Tiff tif = Tiff.Open(file, "r"))
                {
                    if (tif == null) return null;
                    List<Page> pages = new List<Page>();
                    do
                    {
                        Page p = new Page();
                        p.width = tif.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                        p.height = tif.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                        FieldValue[] name = tif.GetField(TiffTag.PAGENAME);
                        FieldValue[] desc = tif.GetField(TiffTag.IMAGEDESCRIPTION);
                        p.name = name == null ? "" : name[0].ToString();
                        p.description = desc == null ? "" : desc[0].ToString();
                        p.data = new byte[p.width * p.height];
                        byte[] line = new byte[tif.ScanlineSize()];
                        for (int y = 0; y < p.height; y++)
                        {
                            tif.ReadScanline(line, y);
                            Array.Copy(line, 0, p.data, y * p.width, p.width);
                        }
                        pages.Add(p);
                    } while (tif.ReadDirectory());
                    return pages;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool WritePages(string file, List<Page> pages)
        {
            try
            {
                using (Tiff tif = Tiff.Open(file, "w"))
                {
                    if (tif == null) return false;
                    for (int k = 0; k < pages.Count; k++)
                    {
                        Page p = pages[k];
                        tif.SetField(TiffTag.IMAGEWIDTH, p.width);
                        tif.SetField(TiffTag.IMAGELENGTH, p.height);
                        tif.SetField(TiffTag.BITSPERSAMPLE, 8);
                        tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                        tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                        tif.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                        tif.SetField(TiffTag.ROWSPERSTRIP, p.height);
                        tif.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                        tif.SetField(TiffTag.PAGENUMBER, k, pages.Count);
                        tif.SetField(TiffTag.PAGENAME, p.name);
                        tif.SetField(TiffTag.IMAGEDESCRIPTION, p.description);
                        byte[] line = new byte[p.width];
                        for (int y = 0; y < p.height; y++)
                        {
                            Array.Copy(p.data, y * p.width, line, 0, p.width);
                            tif.WriteScanline(line, y);
                        }
                        tif.WriteDirectory();
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
