using System;
using System.Drawing;
using System.Windows.Forms;

namespace PW_Macaw
{
	public partial class Editform
	{
		public Editform(string root)
		{
			InitializeComponent();
			this_dir = root;
			edit_op = " ";
		}

		// Filled by "Editform: the edit tools window".
		private void Editform_Load(object sender, System.EventArgs e)
		{
			throw new NotImplementedException();
		}

		// Filled by "Editform: the edit tools window".
		private void Editform_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			throw new NotImplementedException();
		}

		// Filled by "Editform: the edit tools window".
		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			throw new NotImplementedException();
		}

		// Filled by "Editform: the edit tools window".
		private void presetBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			throw new NotImplementedException();
		}

		// Filled by "Editform: the edit tools window".
		private void presetBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			throw new NotImplementedException();
		}
	}
}
