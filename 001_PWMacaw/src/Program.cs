namespace PW_Macaw
{
using System;
using System.Windows.Forms;

public class Program
{
    /// <summary>
    /// A first argument is a file to open; Form1_Paint opens it through Talkback.remotefile.
    /// </summary>
    [STAThread]
    public static void Main(string[] args)
    {
        if (args.Length > 0)
            Talkback.remotefile = args[0];
        Application.EnableVisualStyles();
        Application.Run(new Form1());
    }
}
}
