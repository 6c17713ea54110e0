/*
 * Opens the main window, checks that EditTools.dll is found and that nine macaw_data entries load,
 * then sets Talkback.color before closing. A fresh window must bring that colour back, showing
 * that it is saved on close and read on load.
 */
using System;
using System.IO;
using PW_Macaw;
using Xunit;

namespace Macaw.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainFormLoadsAndRestoresWhatClosingSaved()
        {
            Form1 form = Helpers.MainForm();
            Assert.True(File.Exists(Talkback.thedll));
            Assert.Equal("EditTools.dll", Path.GetFileName(Talkback.thedll));
            Assert.Equal(9, form.macaw_data.Length);
            Talkback.color = System.Drawing.Color.FromArgb(255, 10, 20, 30);
            form.Close();

            Talkback.color = System.Drawing.Color.Yellow;
            form = Helpers.MainForm();
            Assert.Equal(System.Drawing.Color.FromArgb(255, 10, 20, 30).ToArgb(), Talkback.color.ToArgb());
            form.Close();
        }
    }
}
