namespace PW_Macaw
{
using System;
using System.Windows.Forms;

public partial class macaw_tools : System.Windows.Forms.Form
{
    public string this_dir;

    // Filled by "MacawTools window".
    public macaw_tools(string root)
    {
        throw new NotImplementedException();
    }

    // Filled by "MacawTools window".
    public void macaw_tools_editTRS(int x, int y, float length, float angle, int page)
    {
        throw new NotImplementedException();
    }

    // Filled by "MacawTools window".
    public void macaw_tools_editILS(int width, int height, int pages)
    {
        throw new NotImplementedException();
    }

    // Filled by "MacawTools window".
    public void macaw_tools_editRE(int width, int height, int pages)
    {
        throw new NotImplementedException();
    }

    // Filled by "MacawTools window".
    public void macaw_tools_editThermal(int page)
    {
        throw new NotImplementedException();
    }
}
}
