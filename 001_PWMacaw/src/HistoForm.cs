namespace PW_Macaw
{
using System;
using System.Windows.Forms;

public partial class HistoForm : System.Windows.Forms.Form
{
    public string this_dir;

    public HistoForm(string root)
    {
        this_dir = root;
    }

    // Filled by "Histogram window, About dialog and FOV stand-in".
    public void SendToHisto(int width, int height, string text)
    {
        throw new NotImplementedException();
    }
}
}
