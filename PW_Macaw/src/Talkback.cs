namespace PW_Macaw
{
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// State shared by the main window and its tool windows: the bitmaps, the view (zoom, viewport,
/// scales), the selection in picture-box coordinates and the options the menus set.
/// </summary>
public class Talkback
{
    public static Bitmap mainmap;
    public static Bitmap screenmap;
    public static Bitmap undomap;
    public static Bitmap spymap;
    public static Rectangle select;
    public static int zoom = 1;
    public static int x;
    public static int y;
    public static int auto_edit;
    public static int tif_pos;
    public static int bits;
    public static float vport_x;
    public static float vport_y;
    public static float hscale = 1f;
    public static float vscale = 1f;
    public static float mon_gamma = 1f;
    public static InterpolationMode renderquality = InterpolationMode.HighQualityBicubic;
    public static Color color = Color.Yellow;
    public static Point distort_source;
    public static Point vignette_source;
    public static string currentfile = "";
    public static string remotefile = "";
    public static string thedll;
    public static bool is_macaw;
    public static bool auto_open;
    public static bool red = true;
    public static bool grn = true;
    public static bool blu = true;
}
}
