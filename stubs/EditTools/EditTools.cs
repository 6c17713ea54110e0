// Stand-in for the maker's edit-tools plug-in (EditTools.dll), which cannot be had. Written from
// its callers in PW_Macaw (Form1.CallDLL/CallDLL2, Editform.CallDLL/CallDLL3/CallDLL_PARS,
// Printform.CallDLL/CallDLL_PARS): they load this assembly by path, create its first type and
// invoke an operation by name. Each operation changes the 24bpp map in place inside the
// rectangle, only in the channels whose flag is set; a bar's neutral value changes nothing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace EditTools
{
    public class EditTools
    {
        // ---- operations with two ints: (map, rect, region, p1, p2, r, g, b, ctrl) ----

        /// <summary>0..200, 100 neutral: colour moves away from (or towards) the pixel's grey.</summary>
        public void saturation(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            Pixels px = new Pixels(map, rect);
            double f = p1 / 100.0;
            for (int y = px.rect.Top; y < px.rect.Bottom; y++)
                for (int x = px.rect.Left; x < px.rect.Right; x++)
                {
                    double lum = px.Luminance(x, y);
                    for (int c = 0; c < 3; c++)
                        px.Set(x, y, c, lum + (px.Get(x, y, c) - lum) * f, r, g, b);
                }
            px.Save();
        }

        /// <summary>0..200, 100 neutral: values scaled by p1 / 100.</summary>
        public void lite_dark(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            Pixels px = new Pixels(map, rect);
            double[] lut = new double[256];
            for (int v = 0; v < 256; v++) lut[v] = v * p1 / 100.0;
            px.Lut(lut, r, g, b);
            px.Save();
        }

        /// <summary>0..200, 100 neutral: contrast about mid-grey.</summary>
        public void expand_contract(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            Pixels px = new Pixels(map, rect);
            double[] lut = new double[256];
            for (int v = 0; v < 256; v++) lut[v] = 128 + (v - 128) * p1 / 100.0;
            px.Lut(lut, r, g, b);
            px.Save();
        }

        /// <summary>0..100, 50 neutral: above sharpens, below blurs (3x3).</summary>
        public void sharp_blur(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            double k = (p1 - 50) / 50.0;
            Pixels px = new Pixels(map, rect);
            px.Mix(px.Box(1), k > 0 ? 2 * k : k, r, g, b);
            px.Save();
        }

        /// <summary>1..20, 5 neutral: edge strength, against a 3x3 mean.</summary>
        public void efs(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            Pixels px = new Pixels(map, rect);
            px.Mix(px.Box(1), (p1 - 5) / 5.0, r, g, b);
            px.Save();
        }

        /// <summary>20..255, 100 neutral: pixels move towards their 3x3 median.</summary>
        public void median(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            double s = p1 > 100 ? (p1 - 100) / 155.0 : (100 - p1) / 80.0;
            Pixels px = new Pixels(map, rect);
            px.Mix(px.Rank(4), -s, r, g, b);
            px.Save();
        }

        /// <summary>11..110, 50 neutral, p2 the scale: Gaussian smoothing above, its inverse below.</summary>
        public void gauss_smooth(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            if (p1 == 50 || p2 == 0) return;
            Pixels px = new Pixels(map, rect);
            px.Mix(px.Gauss(Math.Abs(p1 - 50) * 5.0 / p2), p1 > 50 ? -1 : 1, r, g, b);
            px.Save();
        }

        /// <summary>10..55, 30 neutral: unsharp mask against a Gaussian of sigma 1.5.</summary>
        public void unsharp_mask(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            if (p1 == 30) return;
            Pixels px = new Pixels(map, rect);
            px.Mix(px.Gauss(1.5), (p1 - 30) / 12.5, r, g, b);
            px.Save();
        }

        /// <summary>Exchanges red and blue.</summary>
        public void swap(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            Pixels px = new Pixels(map, rect);
            for (int y = px.rect.Top; y < px.rect.Bottom; y++)
                for (int x = px.rect.Left; x < px.rect.Right; x++)
                {
                    double red = px.Get(x, y, 2);
                    px.Set(x, y, 2, px.Get(x, y, 0), true, true, true);
                    px.Set(x, y, 0, red, true, true, true);
                }
            px.Save();
        }

        /// <summary>Scales the channels of the whole map so that the mean of rect becomes grey.</summary>
        public void whitebalance(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            Pixels px = new Pixels(map, rect);
            double[] mean = px.Mean();
            double grey = (mean[0] + mean[1] + mean[2]) / 3;
            px.rect = new Rectangle(0, 0, map.Width, map.Height);
            for (int y = 0; y < map.Height; y++)
                for (int x = 0; x < map.Width; x++)
                    for (int c = 0; c < 3; c++)
                        if (mean[c] > 0) px.Set(x, y, c, px.Get(x, y, c) * grey / mean[c], r, g, b);
            px.Save();
        }

        /// <summary>3x3 maximum (dilate) when ctrl, minimum (erode) when not.</summary>
        public void dilate_erode(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            Pixels px = new Pixels(map, rect);
            px.Mix(px.Rank(ctrl ? 8 : 0), -1, r, g, b);
            px.Save();
        }

        /// <summary>A pixel above or below all its eight neighbours takes their 3x3 median.</summary>
        public void salt_pepper(Bitmap map, Rectangle rect, Region region, int p1, int p2, bool r, bool g, bool b, bool ctrl)
        {
            Pixels px = new Pixels(map, rect);
            byte[] med = px.Rank(4), lo = px.Rank(0), hi = px.Rank(8);
            for (int y = px.rect.Top; y < px.rect.Bottom; y++)
                for (int x = px.rect.Left; x < px.rect.Right; x++)
                    for (int c = 0; c < 3; c++)
                    {
                        int i = px.Index(x, y, c);
                        int v = px.data[i];
                        if ((v == hi[i] && px.Count(x, y, c, v) == 1) || (v == lo[i] && px.Count(x, y, c, v) == 1))
                            px.Set(x, y, c, med[i], r, g, b);
                    }
            px.Save();
        }

        // ---- operations with three floats: (map, rect, region, p1, p2, p3, r, g, b, ctrl) ----

        /// <summary>Amount 0..200, 100 neutral, about the centre p2, p3: barrel below, pincushion above.</summary>
        public void distort(Bitmap map, Rectangle rect, Region region, float p1, float p2, float p3, bool r, bool g, bool b, bool ctrl)
        {
            if (p1 == 100) return;
            Pixels px = new Pixels(map, rect);
            byte[] src = (byte[])px.data.Clone();
            double k = (p1 - 100) / 200.0;
            double radius = Math.Sqrt(px.rect.Width * px.rect.Width + px.rect.Height * px.rect.Height) / 2;
            for (int y = px.rect.Top; y < px.rect.Bottom; y++)
                for (int x = px.rect.Left; x < px.rect.Right; x++)
                {
                    double dx = (x - p2) / radius, dy = (y - p3) / radius;
                    double f = 1 - k * (dx * dx + dy * dy);
                    int xs = (int)Math.Round(p2 + dx * f * radius), ys = (int)Math.Round(p3 + dy * f * radius);
                    for (int c = 0; c < 3; c++)
                        px.Set(x, y, c, px.Inside(xs, ys) ? src[px.Index(xs, ys, c)] : 0, r, g, b);
                }
            px.Save();
        }

        /// <summary>Hue shift p1 - 180 degrees, saturation times p2 / 0.5, value times p3.</summary>
        public void hue_sat_val(Bitmap map, Rectangle rect, Region region, float p1, float p2, float p3, bool r, bool g, bool b, bool ctrl)
        {
            Pixels px = new Pixels(map, rect);
            for (int y = px.rect.Top; y < px.rect.Bottom; y++)
                for (int x = px.rect.Left; x < px.rect.Right; x++)
                {
                    double R = px.Get(x, y, 2) / 255.0, G = px.Get(x, y, 1) / 255.0, B = px.Get(x, y, 0) / 255.0;
                    double max = Math.Max(R, Math.Max(G, B)), min = Math.Min(R, Math.Min(G, B)), d = max - min;
                    double h = d == 0 ? 0 : max == R ? 60 * ((G - B) / d) : max == G ? 60 * ((B - R) / d + 2) : 60 * ((R - G) / d + 4);
                    double s = max == 0 ? 0 : d / max, v = max;
                    h = ((h + p1 - 180) % 360 + 360) % 360;
                    s = Math.Min(1, s * p2 / 0.5);
                    v = Math.Min(1, v * p3);
                    double cc = v * s, xx = cc * (1 - Math.Abs(h / 60 % 2 - 1)), m = v - cc;
                    double[] rgb = h < 60 ? new[] { cc, xx, 0 } : h < 120 ? new[] { xx, cc, 0 } : h < 180 ? new[] { 0, cc, xx }
                        : h < 240 ? new[] { 0, xx, cc } : h < 300 ? new[] { xx, 0, cc } : new[] { cc, 0, xx };
                    px.Set(x, y, 2, (rgb[0] + m) * 255, r, g, b);
                    px.Set(x, y, 1, (rgb[1] + m) * 255, r, g, b);
                    px.Set(x, y, 0, (rgb[2] + m) * 255, r, g, b);
                }
            px.Save();
        }

        // ---- operations with a parameter array: (map, rect, region, pars, r, g, b, ctrl) ----

        /// <summary>
        /// pars: lo, hi, gamma x 100, contract. Stretches lo..hi to 0..255 (contract 1: squeezes
        /// 0..255 into lo..hi), then applies the gamma.
        /// </summary>
        public void cont_gamma(Bitmap map, Rectangle rect, Region region, float[] pars, bool r, bool g, bool b, bool ctrl)
        {
            double lo = pars[0], hi = Math.Max(pars[0] + 1, pars[1]), gamma = pars[2] / 100.0;
            bool contract = pars.Length > 3 && pars[3] == 1;
            Pixels px = new Pixels(map, rect);
            double[] lut = new double[256];
            for (int v = 0; v < 256; v++)
            {
                double t = contract ? (lo + v * (hi - lo) / 255.0) / 255.0 : Math.Max(0, Math.Min(1, (v - lo) / (hi - lo)));
                lut[v] = 255 * Math.Pow(t, 1 / gamma);
            }
            px.Lut(lut, r, g, b);
            px.Save();
        }

        /// <summary>pars: amount -100..100, radius x 100, centre offset x, y from the middle of rect.</summary>
        public void vignette(Bitmap map, Rectangle rect, Region region, float[] pars, bool r, bool g, bool b, bool ctrl)
        {
            Pixels px = new Pixels(map, rect);
            double cx = px.rect.Left + px.rect.Width / 2.0 + pars[2], cy = px.rect.Top + px.rect.Height / 2.0 + pars[3];
            double radius = Math.Sqrt(px.rect.Width * px.rect.Width + px.rect.Height * px.rect.Height) / 2 * Math.Max(0.01, pars[1] / 100.0);
            for (int y = px.rect.Top; y < px.rect.Bottom; y++)
                for (int x = px.rect.Left; x < px.rect.Right; x++)
                {
                    double d = Math.Min(1, Math.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy)) / radius);
                    double f = 1 + pars[0] / 100.0 * d * d;
                    for (int c = 0; c < 3; c++)
                        px.Set(x, y, c, px.Get(x, y, c) * f, r, g, b);
                }
            px.Save();
        }

        // ---- operations with a second map: (map, map2, rect, region, r, g, b) ----

        /// <summary>map2 scaled into rect, from 0 % at the left edge to 100 % at the right.</summary>
        public void paste_gradient(Bitmap map, Bitmap map2, Rectangle rect, Region region, bool r, bool g, bool b)
        {
            Pixels px = new Pixels(map, rect);
            Pixels other = Pixels.Scaled(map2, px.rect);
            for (int y = px.rect.Top; y < px.rect.Bottom; y++)
                for (int x = px.rect.Left; x < px.rect.Right; x++)
                {
                    double a = px.rect.Width > 1 ? (x - px.rect.Left) / (double)(px.rect.Width - 1) : 1;
                    for (int c = 0; c < 3; c++)
                        px.Set(x, y, c, px.Get(x, y, c) * (1 - a) + other.Get(x - px.rect.Left, y - px.rect.Top, c) * a, r, g, b);
                }
            px.Save();
        }

        /// <summary>map minus map2 scaled into rect, clamped at 0.</summary>
        public void subtract(Bitmap map, Bitmap map2, Rectangle rect, Region region, bool r, bool g, bool b)
        {
            Pixels px = new Pixels(map, rect);
            Pixels other = Pixels.Scaled(map2, px.rect);
            for (int y = px.rect.Top; y < px.rect.Bottom; y++)
                for (int x = px.rect.Left; x < px.rect.Right; x++)
                    for (int c = 0; c < 3; c++)
                        px.Set(x, y, c, px.Get(x, y, c) - other.Get(x - px.rect.Left, y - px.rect.Top, c), r, g, b);
            px.Save();
        }
    }

    /// <summary>
    /// The 24bpp bytes of a map (B, G, R) with the rectangle clipped to it; Save writes them back.
    /// </summary>
    internal class Pixels
    {
        public Bitmap map;
        public Rectangle rect;
        public byte[] data;
        public int stride;

        public Pixels(Bitmap map, Rectangle rect)
        {
            this.map = map;
            this.rect = Rectangle.Intersect(rect, new Rectangle(0, 0, map.Width, map.Height));
            BitmapData bd = map.LockBits(new Rectangle(0, 0, map.Width, map.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            stride = bd.Stride;
            data = new byte[stride * map.Height];
            Marshal.Copy(bd.Scan0, data, 0, data.Length);
            map.UnlockBits(bd);
        }

        /// <summary>map2 drawn at the size of rect, as its own pixels.</summary>
        public static Pixels Scaled(Bitmap map2, Rectangle rect)
        {
            Bitmap scaled = new Bitmap(Math.Max(1, rect.Width), Math.Max(1, rect.Height), PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(scaled))
                g.DrawImage(map2, new Rectangle(0, 0, scaled.Width, scaled.Height));
            Pixels px = new Pixels(scaled, new Rectangle(0, 0, scaled.Width, scaled.Height));
            scaled.Dispose();
            return px;
        }

        public void Save()
        {
            BitmapData bd = map.LockBits(new Rectangle(0, 0, map.Width, map.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            Marshal.Copy(data, 0, bd.Scan0, data.Length);
            map.UnlockBits(bd);
        }

        public int Index(int x, int y, int c) { return y * stride + 3 * x + c; }

        public bool Inside(int x, int y) { return x >= 0 && y >= 0 && x < map.Width && y < map.Height; }

        public double Get(int x, int y, int c) { return data[Index(x, y, c)]; }

        /// <summary>Channel c (0 blue, 1 green, 2 red) takes v, clamped, where its flag is set.</summary>
        public void Set(int x, int y, int c, double v, bool r, bool g, bool b)
        {
            if ((c == 0 && !b) || (c == 1 && !g) || (c == 2 && !r)) return;
            data[Index(x, y, c)] = (byte)Math.Max(0, Math.Min(255, Math.Round(v)));
        }

        public double Luminance(int x, int y)
        {
            return 0.114 * Get(x, y, 0) + 0.587 * Get(x, y, 1) + 0.299 * Get(x, y, 2);
        }

        public void Lut(double[] lut, bool r, bool g, bool b)
        {
            for (int y = rect.Top; y < rect.Bottom; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                    for (int c = 0; c < 3; c++)
                        Set(x, y, c, lut[data[Index(x, y, c)]], r, g, b);
        }

        /// <summary>value + k * (value - other): k above 0 moves away from other, -1 becomes it.</summary>
        public void Mix(byte[] other, double k, bool r, bool g, bool b)
        {
            for (int y = rect.Top; y < rect.Bottom; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                    for (int c = 0; c < 3; c++)
                    {
                        int i = Index(x, y, c);
                        Set(x, y, c, data[i] + k * (data[i] - other[i]), r, g, b);
                    }
        }

        public double[] Mean()
        {
            double[] sum = new double[3];
            for (int y = rect.Top; y < rect.Bottom; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                    for (int c = 0; c < 3; c++) sum[c] += data[Index(x, y, c)];
            int n = Math.Max(1, rect.Width * rect.Height);
            return new[] { sum[0] / n, sum[1] / n, sum[2] / n };
        }

        /// <summary>The mean of the (2n+1) square around each pixel, edges repeated.</summary>
        public byte[] Box(int n)
        {
            byte[] result = (byte[])data.Clone();
            for (int y = rect.Top; y < rect.Bottom; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                    for (int c = 0; c < 3; c++)
                    {
                        double sum = 0;
                        for (int j = -n; j <= n; j++)
                            for (int i = -n; i <= n; i++) sum += data[Index(Clamp(x + i, map.Width), Clamp(y + j, map.Height), c)];
                        result[Index(x, y, c)] = (byte)Math.Round(sum / ((2 * n + 1) * (2 * n + 1)));
                    }
            return result;
        }

        /// <summary>The k-th smallest (0 minimum, 4 median, 8 maximum) of each 3x3 square.</summary>
        public byte[] Rank(int k)
        {
            byte[] result = (byte[])data.Clone();
            byte[] v = new byte[9];
            for (int y = rect.Top; y < rect.Bottom; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                    for (int c = 0; c < 3; c++)
                    {
                        int n = 0;
                        for (int j = -1; j <= 1; j++)
                            for (int i = -1; i <= 1; i++) v[n++] = data[Index(Clamp(x + i, map.Width), Clamp(y + j, map.Height), c)];
                        Array.Sort(v);
                        result[Index(x, y, c)] = v[k];
                    }
            return result;
        }

        /// <summary>How many of the 3x3 square around (x, y) hold value.</summary>
        public int Count(int x, int y, int c, int value)
        {
            int n = 0;
            for (int j = -1; j <= 1; j++)
                for (int i = -1; i <= 1; i++)
                    if (data[Index(Clamp(x + i, map.Width), Clamp(y + j, map.Height), c)] == value) n++;
            return n;
        }

        /// <summary>A separable Gaussian of sigma over the pixels of rect, edges repeated.</summary>
        public byte[] Gauss(double sigma)
        {
            int n = Math.Max(1, (int)Math.Ceiling(3 * sigma));
            double[] w = new double[2 * n + 1];
            double total = 0;
            for (int i = -n; i <= n; i++) total += w[i + n] = Math.Exp(-i * i / (2 * sigma * sigma));
            double[] rows = new double[data.Length];
            for (int y = 0; y < map.Height; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                    for (int c = 0; c < 3; c++)
                    {
                        double sum = 0;
                        for (int i = -n; i <= n; i++) sum += w[i + n] * data[Index(Clamp(x + i, map.Width), y, c)];
                        rows[Index(x, y, c)] = sum / total;
                    }
            byte[] result = (byte[])data.Clone();
            for (int y = rect.Top; y < rect.Bottom; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                    for (int c = 0; c < 3; c++)
                    {
                        double sum = 0;
                        for (int j = -n; j <= n; j++) sum += w[j + n] * rows[Index(x, Clamp(y + j, map.Height), c)];
                        result[Index(x, y, c)] = (byte)Math.Max(0, Math.Min(255, Math.Round(sum / total)));
                    }
            return result;
        }

        private static int Clamp(int v, int size) { return Math.Max(0, Math.Min(size - 1, v)); }
    }
}
