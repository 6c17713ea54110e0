using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace PW_Macaw
{
	public partial class Printform
	{
		// Panel pixels per inch of paper; the paper panel fits in 390 x 400 pixels.
		private float pixels_per_inch = 0f;
		// The paper and margins shown; Letter with 1 inch margins while no printer is installed.
		private PaperSize paper = new PaperSize("Letter", 850, 1100);
		private Margins margins = new Margins(100, 100, 100, 100);

		/// <summary>
		/// Keeps a copy of the map as the preview, on a paper panel shaped by the current page
		/// settings.
		/// </summary>
		public void SendMap(object sender, Bitmap map)
		{
			if (map == null) return;
			if (printmap != null) printmap.Dispose();
			printmap = new Bitmap(map);
			if (pixels_per_inch == 0f)
			{
				SetPaper();
				// The preview starts as large as fits the printable area, at its top left.
				float f = Math.Min((panel1.Width - border_l - border_r) / map.Width, (panel1.Height - border_t - border_b) / map.Height);
				pictureBox1.SetBounds((int)border_l, (int)border_t, (int)(map.Width * f), (int)(map.Height * f));
			}
			else
			{
				pictureBox1.Height = (int)(pictureBox1.Width * (float)map.Height / map.Width);
			}
			ShowPlace();
			pictureBox1.Invalidate();
		}

		/// <summary>
		/// Shapes the paper panel by the page settings (printer, paper, landscape) and names
		/// paper and printer in the labels.
		/// </summary>
		private void SetPaper()
		{
			try
			{
				if (!String.IsNullOrEmpty(printer)) printDocument1.PrinterSettings.PrinterName = printer;
				printDocument1.DefaultPageSettings.Landscape = landscape;
				paper = printDocument1.DefaultPageSettings.PaperSize;
				margins = printDocument1.DefaultPageSettings.Margins;
			}
			catch (InvalidPrinterException)
			{
			}
			float w = paper.Width / 100f, h = paper.Height / 100f;
			if (landscape)
			{
				float t = w; w = h; h = t;
			}
			paper_ratio = w / h;
			pixels_per_inch = Math.Min(390f / w, 400f / h);
			panel1.Size = new Size((int)(w * pixels_per_inch), (int)(h * pixels_per_inch));
			border_l = margins.Left / 100f * pixels_per_inch;
			border_r = margins.Right / 100f * pixels_per_inch;
			border_t = margins.Top / 100f * pixels_per_inch;
			border_b = margins.Bottom / 100f * pixels_per_inch;
			paper_lbl.Text = paper.PaperName + (landscape ? " (landscape)" : "");
			printer_lbl.Text = printDocument1.PrinterSettings.PrinterName;
			panel1.Invalidate();
		}

		/// <summary>Place, size and area of the preview in inches of the paper.</summary>
		private void ShowPlace()
		{
			float s = pixels_per_inch;
			xpos.Text = (pictureBox1.Left / s).ToString("f2") + "\"";
			ypos.Text = (pictureBox1.Top / s).ToString("f2") + "\"";
			wide.Text = (pictureBox1.Width / s).ToString("f2") + "\"";
			high.Text = (pictureBox1.Height / s).ToString("f2") + "\"";
			area.Text = (pictureBox1.Width * pictureBox1.Height / (s * s)).ToString("f1") + " sq\"";
		}

		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (printmap == null) return;
			e.Graphics.DrawImage(printmap, 0, 0, pictureBox1.Width, pictureBox1.Height);
		}

		/// <summary>
		/// The left button drags the preview on the paper; with Control held (sizing) its bottom
		/// right corner follows the cursor and the aspect is kept.
		/// </summary>
		private void panel1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left || printmap == null) return;
			if (sizing)
			{
				int w = Math.Max(8, e.X - pictureBox1.Left);
				pictureBox1.Size = new Size(w, (int)(w * (float)printmap.Height / printmap.Width));
			}
			else
			{
				pictureBox1.Location = new Point(e.X - pictureBox1.Width / 2, e.Y - pictureBox1.Height / 2);
			}
			ShowPlace();
		}

		private void pageset_Click(object sender, System.EventArgs e)
		{
			pageSetupDialog1.Document = printDocument1;
			if (pageSetupDialog1.ShowDialog() == DialogResult.OK)
			{
				landscape = printDocument1.DefaultPageSettings.Landscape;
				printer = printDocument1.PrinterSettings.PrinterName;
				SetPaper();
				ShowPlace();
			}
		}

		private void print_btn_Click(object sender, System.EventArgs e)
		{
			printDialog1.Document = printDocument1;
			if (printDialog1.ShowDialog() == DialogResult.OK)
			{
				printer = printDocument1.PrinterSettings.PrinterName;
				printer_lbl.Text = printer;
				printDocument1.Print();
			}
		}

		/// <summary>
		/// Prints the full-resolution main map where the preview stands on the paper, on a copy
		/// adjusted by the saturation and the red, green and blue gamma boxes.
		/// </summary>
		private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			if (Talkback.mainmap == null) return;
			Bitmap map = new Bitmap(Talkback.mainmap.Width, Talkback.mainmap.Height, PixelFormat.Format24bppRgb);
			using (Graphics g = Graphics.FromImage(map))
				g.DrawImage(Talkback.mainmap, 0, 0, map.Width, map.Height);
			Rectangle all = new Rectangle(0, 0, map.Width, map.Height);
			if (sat.Value != 100)
				CallDLL(Talkback.thedll, "saturation", map, all, null, (int)sat.Value, 0, true, true, true, false);
			NumericUpDown[] gammas = { r_gam, g_gam, b_gam };
			for (int k = 0; k < gammas.Length; k++)
				if (gammas[k].Value != 1)
					CallDLL_PARS(Talkback.thedll, "cont_gamma", map, all, null, new float[] { 0, 255, (float)gammas[k].Value * 100, 0 }, k == 0, k == 1, k == 2, false);
			// Page units are hundredths of an inch.
			float s = pixels_per_inch / 100f;
			e.Graphics.DrawImage(map, new RectangleF(pictureBox1.Left / s, pictureBox1.Top / s, pictureBox1.Width / s, pictureBox1.Height / s));
			map.Dispose();
			e.HasMorePages = false;
		}

		/// <summary>Choosing a stored paper ("name,width,height" in hundredths of an inch) applies it.</summary>
		private void paperBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int index = paperBox.SelectedIndex;
			if (papers == null || index < 0 || index >= papers.Length) return;
			string[] str = papers[index].Split(',');
			paper = new PaperSize(str[0], Convert.ToInt32(str[1]), Convert.ToInt32(str[2]));
			try
			{
				printDocument1.DefaultPageSettings.PaperSize = paper;
			}
			catch (InvalidPrinterException)
			{
			}
			SetPaper();
			ShowPlace();
		}

		/// <summary>Enter stores the current paper under the typed name; Delete removes the chosen one.</summary>
		private void paperBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(papers ?? new string[0]);
			if (e.KeyCode == Keys.Enter && paperBox.Text.Trim() != "")
			{
				string name = paperBox.Text.Trim().Replace(",", " ");
				list.Add(name + "," + paper.Width + "," + paper.Height);
				paperBox.Items.Add(name);
			}
			else if (e.KeyCode == Keys.Delete && paperBox.SelectedIndex >= 0)
			{
				list.RemoveAt(paperBox.SelectedIndex);
				paperBox.Items.RemoveAt(paperBox.SelectedIndex);
			}
			papers = list.ToArray();
		}

		/// <summary>Saves every value Printform_Load reads.</summary>
		private void Printform_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			Microsoft.Win32.RegistryKey rk_app = Form1.OpenSettings();
			rk_app.SetValue("PrintLeft", this.Left.ToString());
			rk_app.SetValue("PrintTop", this.Top.ToString());
			rk_app.SetValue("PrinterGamma_red", r_gam.Value.ToString());
			rk_app.SetValue("PrinterGamma_green", g_gam.Value.ToString());
			rk_app.SetValue("PrinterGamma_blue", b_gam.Value.ToString());
			rk_app.SetValue("PrinterSaturation", ((int)sat.Value).ToString());
			rk_app.SetValue("PrinterName", printer ?? "");
			rk_app.SetValue("IsLandscape", landscape.ToString());
			int count = papers == null ? 0 : papers.Length;
			rk_app.SetValue("PaperListLength", count.ToString());
			for (int i = 0; i < count; i++)
				rk_app.SetValue("Paper[" + i + "]", papers[i]);
			rk_app.SetValue("SelectedPaper", Math.Max(0, paperBox.SelectedIndex).ToString());
			rk_app.Close();
		}
	}
}
