namespace PW_Macaw
{
using System;
using System.Windows.Forms;

public partial class about : System.Windows.Forms.Form
{
    // Filled by "Histogram window, About dialog and FOV stand-in".
    public about()
    {
        throw new NotImplementedException();
    }
}
}
