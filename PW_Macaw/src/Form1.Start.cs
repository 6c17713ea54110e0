namespace PW_Macaw
{
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

public partial class Form1
{
    public Form1()
    {
        InitializeComponent();
        // Mono keeps a stale double buffer for the picture box after it is resized to the image,
        // and the picture is then never shown; the box paints straight to its window instead.
        typeof(Control).GetMethod("SetStyle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pictureBox1,
            new object[] { ControlStyles.OptimizedDoubleBuffer | ControlStyles.DoubleBuffer, false });
        // Mono sends the wheel to the focused control, so the picture box takes the focus under the mouse.
        pictureBox1.MouseEnter += new System.EventHandler(this.pictureBox1_MouseEnter);
    }

    /// <summary>
    /// Settings live under HKEY_CURRENT_USER\Software\Lanrolia\PW_Macaw, as in the other windows.
    /// </summary>
    internal static RegistryKey OpenSettings()
    {
        RegistryKey rk_software = Registry.CurrentUser.CreateSubKey("Software");
        RegistryKey rk_company = rk_software.CreateSubKey("Lanrolia");
        RegistryKey rk_app = rk_company.CreateSubKey("PW_Macaw");
        rk_company.Close();
        rk_software.Close();
        return rk_app;
    }

    private void Form1_Load(object sender, System.EventArgs e)
    {
        // The program folder; under a test host this is the folder of the tested assemblies.
        this_dir = AppDomain.CurrentDomain.BaseDirectory;
        Talkback.thedll = Path.Combine(this_dir, "EditTools.dll");
        scr = Screen.PrimaryScreen.WorkingArea;
        spysize = 80 / System.Convert.ToInt32(mag_power.Text);
        jpeg_qual = System.Convert.ToInt32(jpegValue.Text);
        transparency = (float)System.Convert.ToDouble(paste_transparency.Text) / 100f;
        macaw_data = new string[9];
        for (int i = 0; i < macaw_data.Length; i++) macaw_data[i] = "";
        versionItem.Text = "v" + typeof(Form1).Assembly.GetName().Version;

        RegistryKey rk_app = OpenSettings();
        string left = (string)rk_app.GetValue("MainLeft");
        string top = (string)rk_app.GetValue("MainTop");
        // A saved place is only used while some of the window stays on the working area.
        if (left != null && top != null)
        {
            this.Left = Math.Min(System.Convert.ToInt32(left), scr.Width - 100);
            this.Top = Math.Min(System.Convert.ToInt32(top), scr.Height - 100);
        }
        // Recent files are pushed oldest first, so the newest ends in op1 as managemenu leaves it.
        ToolStripMenuItem[] recent = { op1, op2, op3, op4, op5, op6 };
        for (int i = recent.Length - 1; i >= 0; i--)
        {
            string name = (string)rk_app.GetValue("Recent" + (i + 1));
            if (!String.IsNullOrEmpty(name)) managemenu(name);
        }
        string col = (string)rk_app.GetValue("HighlightColor");
        if (col != null)
        {
            Talkback.color = Color.FromArgb(System.Convert.ToInt32(col));
            colorItem.BackColor = Talkback.color;
        }
        Talkback.auto_open = System.Convert.ToBoolean((string)rk_app.GetValue("AutoOpen"));
        rk_app.Close();
    }

    private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
        RegistryKey rk_app = OpenSettings();
        rk_app.SetValue("MainLeft", this.Left.ToString());
        rk_app.SetValue("MainTop", this.Top.ToString());
        ToolStripMenuItem[] recent = { op1, op2, op3, op4, op5, op6 };
        for (int i = 0; i < recent.Length; i++)
        {
            rk_app.SetValue("Recent" + (i + 1), recent[i].Text ?? "");
        }
        rk_app.SetValue("HighlightColor", Talkback.color.ToArgb().ToString());
        rk_app.SetValue("AutoOpen", Talkback.auto_open.ToString());
        rk_app.Close();
    }
}
}
