using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace PW_Macaw
{
	public partial class Printform
	{
		// Filled by "Printform: print preview, page setup, paper presets and printing".
		public void SendMap(object sender, Bitmap map)
		{
			throw new NotImplementedException();
		}

		// Filled by "Printform: print preview, page setup, paper presets and printing".
		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			throw new NotImplementedException();
		}

		// Filled by "Printform: print preview, page setup, paper presets and printing".
		private void panel1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			throw new NotImplementedException();
		}

		// Filled by "Printform: print preview, page setup, paper presets and printing".
		private void pageset_Click(object sender, System.EventArgs e)
		{
			throw new NotImplementedException();
		}

		// Filled by "Printform: print preview, page setup, paper presets and printing".
		private void print_btn_Click(object sender, System.EventArgs e)
		{
			throw new NotImplementedException();
		}

		// Filled by "Printform: print preview, page setup, paper presets and printing".
		private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			throw new NotImplementedException();
		}

		// Filled by "Printform: print preview, page setup, paper presets and printing".
		private void paperBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			throw new NotImplementedException();
		}

		// Filled by "Printform: print preview, page setup, paper presets and printing".
		private void paperBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			throw new NotImplementedException();
		}

		// Filled by "Printform: print preview, page setup, paper presets and printing".
		private void Printform_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			throw new NotImplementedException();
		}
	}
}
