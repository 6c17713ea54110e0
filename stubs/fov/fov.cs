// Plain stand-in for the maker's optional field-of-view plug-in (fov.dll), which cannot be had.
// PW_Macaw's View > FOV loads it by path and calls show(true) on its first type; this opens a
// small window titled "FOV" and computes nothing.
using System.Windows.Forms;

namespace fov
{
    public class fov
    {
        public void show(bool visible)
        {
            Form f = new Form();
            f.Text = "FOV";
            f.Width = 240;
            f.Height = 160;
            f.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            if (visible) f.Show();
        }
    }
}
