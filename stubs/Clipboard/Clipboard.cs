// Stand-in for the image half of the system clipboard, which Mono's WinForms (Debian's Mono 6.8)
// lacks: there Clipboard.GetImage() returns null after SetImage, even inside the same process.
// PW_Macaw.csproj compiles it only off Windows; in namespace PW_Macaw it is found before
// System.Windows.Forms.Clipboard by Form1's calls. It keeps a copy of the copied image, inside
// this program only; as the system clipboard does, each read hands out a bitmap of its own, under
// DataFormats.Bitmap, which the reader disposes.
using System.Drawing;
using System.Windows.Forms;

namespace PW_Macaw
{
    internal static class Clipboard
    {
        private static Bitmap image;

        public static void Clear()
        {
            image = null;
        }

        public static void SetImage(Image copied)
        {
            image = new Bitmap(copied);
        }

        public static IDataObject GetDataObject()
        {
            DataObject data = new DataObject();
            if (image != null) data.SetData(DataFormats.Bitmap, true, GetImage());
            return data;
        }

        public static Image GetImage()
        {
            return image == null ? null : new Bitmap(image);
        }
    }
}
