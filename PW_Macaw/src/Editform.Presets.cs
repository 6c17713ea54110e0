/*
 * Keeps named sets of the edit window's slider positions and draws its histogram panel. Each
 * preset is one comma-separated string: a name, then one value per bar in PresetBars order. preset
 * holds these strings at the same index as their names in presetBox. Load reads them and the
 * window place from the settings key, and FormClosing writes them back. Choosing a preset moves
 * the bars and, once a screen map exists, previews them; the key handler edits the list only in
 * memory until closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PW_Macaw
{
	public partial class Editform
	{
		public Editform(string root)
		{
			InitializeComponent();
			this_dir = root;
			edit_op = " ";
			// An empty array rather than null, so the key handler and FormClosing can use preset
			// before Load fills it.
			preset = new string[0];
		}

		/// <summary>
		/// The bars a preset stores, in the order of its values after the name.
		/// </summary>
		private TrackBar[] PresetBars()
		{
			return new TrackBar[] { sat_bar, ld_bar, sharp_bar, efs_bar, usm_bar, med_bar, dist_bar, gauss_bar,
				exp_bar, vig_bar, hsv_hue, hsv_val, hsv_sat, lo_bar, hi_bar, gamma_bar };
		}

		private void Editform_Load(object sender, System.EventArgs e)
		{
			RegistryKey rk_app = Form1.OpenSettings();
			string left = (string)rk_app.GetValue("EditLeft");
			string top = (string)rk_app.GetValue("EditTop");
			Rectangle wr = Screen.PrimaryScreen.WorkingArea;
			// A saved place keeps at least 100 pixels of the window on the working area.
			if (left != null && top != null)
			{
				this.Left = Math.Min(Convert.ToInt32(left), wr.Width - 100);
				this.Top = Math.Min(Convert.ToInt32(top), wr.Height - 100);
			}
			// With no saved count the value is null, which Convert.ToInt32 turns into 0, so no
			// presets load.
			int count = Convert.ToInt32((string)rk_app.GetValue("PresetListLength"));
			preset = new string[count];
			for (int i = 0; i < count; i++)
			{
				preset[i] = (string)rk_app.GetValue("Preset[" + i + "]");
				// The box shows only the text before the first comma, at the same index the entry
				// has in preset.
				presetBox.Items.Add(preset[i].Split(',')[0]);
			}
			rk_app.Close();
		}

		private void Editform_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			RegistryKey rk_app = Form1.OpenSettings();
			rk_app.SetValue("EditLeft", this.Left.ToString());
			rk_app.SetValue("EditTop", this.Top.ToString());
			rk_app.SetValue("PresetListLength", preset.Length.ToString());
			for (int i = 0; i < preset.Length; i++)
				rk_app.SetValue("Preset[" + i + "]", preset[i]);
			rk_app.Close();
		}

		/// <summary>
		/// The histogram that SendtoEdit filled: luminance in grey behind the three channels, with
		/// their means; over it the levels and gamma curve while dolines, the expand/contract line
		/// while dogamma.
		/// </summary>
		private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int h = pictureBox1.Height;
			if (lum_ary != null && samplesize > 0)
			{
				uint[][] arys = { lum_ary, red_ary, grn_ary, blu_ary };
				Color[] colors = { Color.Gray, Color.Red, Color.Lime, Color.Blue };
				// Starts at 1 so an all-zero histogram never divides by zero. The largest count
				// over all four arrays gives one scale shared by every curve.
				uint top = 1;
				foreach (uint[] ary in arys)
					foreach (uint n in ary) top = Math.Max(top, n);
				for (int k = 0; k < arys.Length; k++)
				{
					Pen pen = new Pen(colors[k]);
					for (int i = 1; i < 256; i++)
						g.DrawLine(pen, i - 1, h - 1 - (int)((long)arys[k][i - 1] * (h - 16) / top), i, h - 1 - (int)((long)arys[k][i] * (h - 16) / top));
					pen.Dispose();
				}
				string means = "L " + (totlum / samplesize) + "  R " + (totred / samplesize) + "  G " + (totgrn / samplesize) + "  B " + (totblu / samplesize);
				g.DrawString(means, this.Font, Brushes.White, 2, 2);
			}
			if (dolines)
			{
				// hi stays at least one above lo, so the stretch below never divides by zero.
				float lo = lo_bar.Value, hi = Math.Max(lo_bar.Value + 1, hi_bar.Value), gamma = gamma_bar.Value / 100f;
				PointF[] curve = new PointF[256];
				for (int i = 0; i < 256; i++)
				{
					// Checked, 0..255 maps linearly into lo..hi. Unchecked, lo..hi stretches over
					// 0..1 and the ends are clamped. For lo 50 and hi 200, an input of 125 gives
					// 0.5 unchecked.
					double t = conBox.Checked ? (lo + i * (hi - lo) / 255.0) / 255.0 : Math.Max(0, Math.Min(1, (i - lo) / (hi - lo)));
					curve[i] = new PointF(i, (float)(h - 1 - Math.Pow(t, 1 / gamma) * (h - 1)));
				}
				g.DrawLines(Pens.Yellow, curve);
			}
			if (dogamma)
			{
				float f = exp_bar.Value / 100f;
				// The line runs through the middle with a slope set by f. f = 1 goes from the
				// bottom-left to the top-right corner, and f = 0 is flat at mid-height.
				g.DrawLine(Pens.Yellow, 0, h - 1 - Math.Max(0, Math.Min(h - 1, (h - 1) / 2f - (h - 1) / 2f * f)),
					255, h - 1 - Math.Max(0, Math.Min(h - 1, (h - 1) / 2f + (h - 1) / 2f * f)));
			}
		}

		/// <summary>
		/// Sets the bars from the chosen preset and previews them together; Commit applies them.
		/// </summary>
		private void presetBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int index = presetBox.SelectedIndex;
			if (index < 0 || index >= preset.Length) return;
			string[] values = preset[index].Split(',');
			TrackBar[] bars = PresetBars();
			// Values are clamped because a TrackBar throws on a Value outside Minimum..Maximum. A
			// shorter preset leaves the remaining bars unchanged.
			for (int i = 0; i < bars.Length && i + 1 < values.Length; i++)
				bars[i].Value = Math.Max(bars[i].Minimum, Math.Min(bars[i].Maximum, Convert.ToInt32(values[i + 1])));
			// Without a screen map there is nothing to preview, so only the bars move.
			if (Talkback.screenmap == null) return;
			edit_op = "preset";
			do_gang(false, ctrl);
			commit_btn.Enabled = true;
			clear_btn.Enabled = true;
			// Invalidating a 1x1 corner is enough to raise the owner's Paint event.
			Owner.Invalidate(new Rectangle(0, 0, 1, 1));
		}

		/// <summary>
		/// Enter stores the bars under the typed name (replacing a preset of that name); Delete
		/// removes the chosen preset.
		/// </summary>
		private void presetBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(preset);
			if (e.KeyCode == Keys.Enter && presetBox.Text.Trim() != "")
			{
				// Commas would split the stored entry, so they become spaces. The 16 bar values
				// follow the name, as in "Warm,10,0,...".
				string name = presetBox.Text.Trim().Replace(",", " ");
				string entry = name + ",";
				TrackBar[] bars = PresetBars();
				for (int i = 0; i < bars.Length; i++)
					entry += bars[i].Value + (i < bars.Length - 1 ? "," : "");
				// The box index locates the entry too, since both lists share indexes.
				int at = presetBox.Items.IndexOf(name);
				if (at >= 0)
					list[at] = entry;
				else
				{
					list.Add(entry);
					presetBox.Items.Add(name);
				}
			}
			else if (e.KeyCode == Keys.Delete && presetBox.SelectedIndex >= 0)
			{
				// Both removals use the same index, which keeps the two lists aligned.
				list.RemoveAt(presetBox.SelectedIndex);
				presetBox.Items.RemoveAt(presetBox.SelectedIndex);
			}
			preset = list.ToArray();
		}
	}
}
