namespace PW_Macaw
{
    using System;
    using System.Windows.Forms;

    public partial class Fileform
    {
        // Filled by "Fileform: the file explorer window".
        private void Fileform_Load(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        // Filled by "Fileform: the file explorer window".
        private void PopulateTreeView()
        {
            throw new NotImplementedException();
        }

        // Filled by "Fileform: the file explorer window".
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            throw new NotImplementedException();
        }

        // Filled by "Fileform: the file explorer window".
        private void listView1_ItemActivate(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        // Filled by "Fileform: the file explorer window".
        private void listView1_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            throw new NotImplementedException();
        }

        // Filled by "Fileform: the file explorer window".
        private void FSW_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            throw new NotImplementedException();
        }
    }
}
