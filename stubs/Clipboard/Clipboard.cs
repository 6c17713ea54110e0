// Stand-in for the image half of the system clipboard, which Mono's WinForms (Debian's Mono 6.8)
// lacks: there Clipboard.GetImage() returns null after SetImage, even inside the same process.
// PW_Macaw.csproj compiles it only off Windows; in namespace PW_Macaw it is found before
// System.Windows.Forms.Clipboard by Form1's calls. It keeps a copy of the copied image in a
// DataObject under DataFormats.Bitmap, inside this program only.
using System.Drawing;
using System.Windows.Forms;

namespace PW_Macaw
{
    internal static class Clipboard
    {
        private static DataObject data = new DataObject();

        public static void Clear()
        {
            data = new DataObject();
        }

        public static void SetImage(Image image)
        {
            data = new DataObject();
            data.SetData(DataFormats.Bitmap, true, new Bitmap(image));
        }

        public static IDataObject GetDataObject()
        {
            return data;
        }

        public static Image GetImage()
        {
            return (Image)data.GetData(DataFormats.Bitmap, true);
        }
    }
}
