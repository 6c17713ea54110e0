/*
 * Tests run the SoloFlight program's non-public static Main by reflection, after writing a
 * settings file that names a source folder, a destination folder, a bandinfo file and a mode. Each
 * test builds multipage TIFs in temporary folders, runs one mode, and checks the session log and
 * the pixel values read back page by page. The modes used are align "a", reflectance "r", smoothed
 * reflectance "rs", overwrite "o" and an unknown mode. Each bandinfo line holds six
 * comma-separated numbers for one page, in page order; the tests pin down x shift, y shift,
 * offset, gain, a reflectance multiplier and rotation in degrees.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Macaw.Tests
{
    /// <summary>SoloFlight's own Main, run from its folder as the README says.</summary>
    public class SoloFlightTests
    {
        /// <summary>
        /// These are the band names for the three-page files; alignment leaves the last page,
        /// BAYER, unchanged.
        /// </summary>
        static readonly string[] Bands = { "550", "660", "BAYER" };

        /// <summary>
        /// Switches the working directory to the test output folder for the call, and restores the
        /// caller's directory in finally even if Main throws.
        /// </summary>
        static void Run(params string[] args)
        {
            string here = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                Type program = Type.GetType("SoloFlight.Program, SoloFlight");
                // The args array is wrapped in an object[], so it reaches Main as its one string[]
                // parameter instead of being spread out as several arguments.
                program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
            }
            finally
            {
                Directory.SetCurrentDirectory(here);
            }
        }

        /// <summary>Writes the settings and bandinfo files and runs SoloFlight on them.</summary>
        internal static string RunMode(string src, string dst, string mode, params string[] bandinfo)
        {
            string info = Path.Combine(src, "bandinfo.txt");
            if (bandinfo.Length > 0) File.WriteAllLines(info, bandinfo);
            string settings = Path.Combine(src, "settings.txt");
            // The bandinfo path is written even when no lines were given, so a fresh source folder
            // then names a file that does not exist.
            File.WriteAllLines(settings, new[] { "** SoloFlight settings", src, dst, info, mode, " " });
            Run(settings);
            // Overwrite mode writes its log into the source folder; every other mode writes it
            // into the destination.
            return File.ReadAllText(Path.Combine(mode == "o" ? src : dst, "SoloFlight.log"));
        }

        [Fact]
        public void NoArgumentWritesNoLogAndUnknownModeWritesOnlyTheLog()
        {
            string dst = Helpers.TempDir();
            Run();
            Assert.False(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SoloFlight.log")));

            // An unknown mode still writes a full log, from header to end line, and that log is
            // the only file in the destination.
            string log = RunMode(Helpers.TempDir(), dst, "x");
            Assert.Contains("Event log for last session", log);
            Assert.Contains("End.", log);
            Assert.Single(Directory.GetFiles(dst));
        }

        [Fact]
        public void AlignMovesAndScalesPagesButNotPageZeroOrBayer()
        {
            string src = Helpers.TempDir(), dst = Helpers.TempDir();
            // A spot of 100 at (5,5) on a background of 10, on every page.
            Helpers.MakeMpt(Path.Combine(src, "IMG_0001.TIF"), 20, 20, Bands, new[] { 100, 100, 100 },
                (k, x, y) => x == 5 && y == 5 ? 100 : 10);
            // A file with a .TIF name but no TIFF content sits beside the real one; the count of
            // one shows that it is not counted as aligned.
            File.WriteAllText(Path.Combine(src, "JUNK.TIF"), "not a tiff");

            string log = RunMode(src, dst, "a", "9,9,0,1,0,0", "2,3,5,2,0,0", "1,1,0,1,0,0");

            Assert.Contains("Aligned 1 Multipage TIFs", log);
            string name;
            // ReadPage arrays are indexed [y, x]: the spot at (5,5), shifted by dx 2 and dy 3,
            // lands at x 7, y 8.
            byte[,] page1 = Helpers.ReadPage(Path.Combine(dst, "IMG_0001_a.TIF"), 1, out name);
            Assert.Equal(205, page1[8, 7]);   // 100 * 2 + 5, moved by 2, 3
            Assert.Equal(25, page1[10, 10]);  // background 10 * 2 + 5
            // Pixels pulled from outside the page become 0, not 0 * 2 + 5.
            Assert.Equal(0, page1[0, 0]);     // came from outside the page
            Assert.Equal(100, Helpers.ReadPage(Path.Combine(dst, "IMG_0001_a.TIF"), 0, out name)[5, 5]);
            Assert.Equal(100, Helpers.ReadPage(Path.Combine(dst, "IMG_0001_a.TIF"), 2, out name)[5, 5]);
            Assert.Equal("BAYER", name);
        }

        [Fact]
        public void AlignRotatesByDegreesAboutTheCentre()
        {
            string src = Helpers.TempDir(), dst = Helpers.TempDir();
            // 21 x 21, centre (10,10); a spot right of the centre at (15,10).
            Helpers.MakeMpt(Path.Combine(src, "IMG_0002.TIF"), 21, 21, new[] { "550", "660" }, new[] { 100, 100 },
                (k, x, y) => x == 15 && y == 10 ? 200 : 0);

            // Page 0 gets no change; the last field on page 1, 90, is a rotation in degrees.
            RunMode(src, dst, "a", "0,0,0,1,0,0", "0,0,0,1,0,90");

            string name;
            // The spot sits five right of the centre (10,10) and must end five above it, at x 10,
            // y 5.
            byte[,] page1 = Helpers.ReadPage(Path.Combine(dst, "IMG_0002_a.TIF"), 1, out name);
            Assert.Equal(200, page1[5, 10]);   // a quarter turn counter-clockwise puts it above the centre
            Assert.Equal(0, page1[10, 15]);
        }

        [Fact]
        public void ReflectanceScalesByGainOffsetAndIlsAndSkipsReflectanceFiles()
        {
            string src = Helpers.TempDir(), dst = Helpers.TempDir();
            // Page 0 is all 100 and page 1 is all 50, with per-page values 100 and 150 as the
            // divisors.
            Helpers.MakeMpt(Path.Combine(src, "IMG_0003.TIF"), 8, 8, new[] { "550", "660" }, new[] { 100, 150 },
                (k, x, y) => k == 0 ? 100 : 50);
            // Band names carrying {R} mark a file as already reflectance, so it gets no _R output.
            Helpers.MakeMpt(Path.Combine(src, "IMG_0004.TIF"), 8, 8, new[] { "550{R}", "660{R}" }, new[] { 100, 100 },
                (k, x, y) => 1);

            // The numbers pin down (pixel + offset) * gain * fifth field / per-page value: page 0
            // has offset 0 and gain 0.5, page 1 has offset 10 and gain 1.
            string log = RunMode(src, dst, "r", "0,0,0,0.5,200,0", "0,0,10,1,300,0");

            Assert.Contains("1 files written to Reflectance TIFs", log);
            Assert.False(File.Exists(Path.Combine(dst, "IMG_0004_R.TIF")));
            string name;
            string output = Path.Combine(dst, "IMG_0003_R.TIF");
            Assert.Equal(100, Helpers.ReadPage(output, 0, out name)[3, 3]);   // 0.5 * 100 * 200 / 100
            Assert.Equal("550{R}", name);
            Assert.Equal(120, Helpers.ReadPage(output, 1, out name)[3, 3]);   // (50 + 10) * 300 / 150
            Assert.Equal("660{R}", name);
        }

        [Fact]
        public void SmoothedReflectanceUsesTheMovingAverageOfIls()
        {
            string src = Helpers.TempDir(), dst = Helpers.TempDir();
            Helpers.MakeMpt(Path.Combine(src, "IMG_0005.TIF"), 4, 4, new[] { "550" }, new[] { 100 }, (k, x, y) => 100);
            Helpers.MakeMpt(Path.Combine(src, "IMG_0006.TIF"), 4, 4, new[] { "550" }, new[] { 300 }, (k, x, y) => 100);
            // GetFiles does not guarantee an order, so the test reads the order back and assumes
            // SoloFlight meets the files in the same order.
            FileInfo[] order = new DirectoryInfo(src).GetFiles("*.TIF");

            string log = RunMode(src, dst, "rs", "0,0,0,1,200,0");

            Assert.Contains("Output smoothed using ILS moving average", log);
            string name;
            string first = Path.Combine(dst, Path.GetFileNameWithoutExtension(order[0].Name) + "_R.TIF");
            string second = Path.Combine(dst, Path.GetFileNameWithoutExtension(order[1].Name) + "_R.TIF");
            // The first file divides by its own value: 100 * 200 / 100 = 200 if IMG_0005 comes
            // first, or 100 * 200 / 300 ≈ 67 otherwise.
            int firstIls = order[0].Name == "IMG_0005.TIF" ? 100 : 300;
            Assert.Equal((int)Math.Round(100.0 * 200 / firstIls), Helpers.ReadPage(first, 0, out name)[0, 0]);
            Assert.Equal(100, Helpers.ReadPage(second, 0, out name)[0, 0]);   // the mean of 100 and 300 is 200
        }

        [Fact]
        public void OverwriteAlignsInPlaceAndKeepsBayerPages()
        {
            string src = Helpers.TempDir();
            string file = Helpers.MakeMpt(Path.Combine(src, "IMG_0007.TIF"), 20, 20, Bands, new[] { 100, 100, 100 },
                (k, x, y) => x == 5 && y == 5 ? 100 : 10);

            // Source and destination are the same folder; page 1 is shifted by -1,-2, while page
            // 2, BAYER, keeps its place despite 3,3.
            string log = RunMode(src, src, "o", "0,0,0,1,0,0", "-1,-2,0,1,0,0", "3,3,0,1,0,0");

            Assert.Contains("1 files aligned and overwritten", log);
            string name;
            // The spot at (5,5), shifted by -1 and -2, lands at x 4, y 3.
            Assert.Equal(100, Helpers.ReadPage(file, 1, out name)[3, 4]);
            Assert.Equal(100, Helpers.ReadPage(file, 2, out name)[5, 5]);
        }

        [Fact]
        public void MissingBandinfoTouchesNoFile()
        {
            string src = Helpers.TempDir(), dst = Helpers.TempDir();
            Helpers.MakeMpt(Path.Combine(src, "IMG_0008.TIF"), 4, 4, new[] { "550", "660" }, new[] { 100, 100 }, (k, x, y) => 7);

            // No bandinfo lines means no bandinfo file is written, so the destination holds only
            // the log.
            string log = RunMode(src, dst, "a");

            Assert.Contains("Missing bandinfo file, no TIFs aligned", log);
            Assert.Single(Directory.GetFiles(dst));
        }
    }
}
