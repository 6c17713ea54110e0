/*
 * Shows the About box, built entirely in its constructor. A label gives the program's name,
 * Application.ProductVersion and the maker, and a single OK button closes the window. It opens
 * centred on its parent, with a fixed border and no minimize or maximize box.
 */
namespace PW_Macaw
{
using System;
using System.Windows.Forms;

/// <summary>
/// Help > About: the program's name, its version and the maker, closed by OK.
/// </summary>
public partial class about : System.Windows.Forms.Form
{
    private System.Windows.Forms.Label info;
    private System.Windows.Forms.Button ok;

    public about()
    {
        this.info = new System.Windows.Forms.Label();
        this.ok = new System.Windows.Forms.Button();
        this.info.Location = new System.Drawing.Point(12, 12);
        this.info.Size = new System.Drawing.Size(236, 60);
        this.info.Text = "PixelWrench Macaw\nVersion " + Application.ProductVersion + "\nLanrolia";
        this.ok.Location = new System.Drawing.Point(90, 80);
        this.ok.Text = "OK";
        this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.ok.Click += new System.EventHandler(this.ok_Click);
        this.ClientSize = new System.Drawing.Size(260, 116);
        this.Controls.Add(this.info);
        this.Controls.Add(this.ok);
        // Because OK is the accept button and sets DialogResult.OK, pressing Enter closes the box
        // and ShowDialog returns OK.
        this.AcceptButton = this.ok;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "About PW Macaw";
    }

    private void ok_Click(object sender, System.EventArgs e)
    {
        this.Close();
    }
}
}
