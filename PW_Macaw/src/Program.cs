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
        // A handler's uncaught exception is shown, as the program's own catches do, and the program goes on.
        Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { MessageBox.Show(e.Exception.Message); };
        Application.Run(new Form1());
    }
}
}
