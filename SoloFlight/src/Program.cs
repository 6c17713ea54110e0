/*
 * Reads a settings file named by the first command-line argument, then converts the TIF files in a
 * source folder in one of three modes: align, reflectance, or overwrite in place. Main parses the
 * settings, picks the output folder, starts a fresh SoloFlight.log and sets the shared start time.
 * It then calls the single mode method whose letter matches and finally calls closeup. Each mode
 * method reads up to 14 bandinfo lines and loops over the *.TIF files, passing each one to
 * Mcaw_utils.mcaw routines. Each appends its count to the log, and closeup appends the elapsed
 * time read from the shared startTime.
 */
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;

namespace SoloFlight
{
    class Program
    {
        /********************************************************************************/
        static DateTime startTime;
        /// <summary>
        /// Output and log folder, set once in Main before any mode method runs; align, reflect and
        /// overwrite read it rather than their own mess[1].
        /// </summary>
        static string target;

        /********************************************************************************/
        static void Main(string[] args)
        {
            // Both names are relative, so they resolve against the current working directory, and
            // the version lookups run before the arguments are checked.
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo("SoloFlight.exe") ;
            string version = fvi.FileVersion;
            fvi = FileVersionInfo.GetVersionInfo("Mcaw_utils.dll");
            string utilsVersion = fvi.FileVersion;

            if (args.Length > 0)
            {
                string[] messages = new string[5];
                // Starting every slot as a single space keeps later ToLower, StartsWith and Trim
                // calls off null when the settings file has fewer than five usable lines.
                for (int i=0; i<messages.Length; i++) { messages[i] = " "; }
                if (File.Exists(args[0]))
                {
                    // The do-while reads at least once, so an empty file yields one null line,
                    // which the null check below skips.
                    StreamReader sr = new StreamReader(args[0]);
                    int nline = 0;
                    string line;
                    do
                    {
                        line = sr.ReadLine();

                        // Lines starting with "**" are comments in the settings file. Only the
                        // first five other lines are kept, in this order: source, target, bandinfo
                        // file, mode, spare. If the file is missing, each entry stays a single
                        // space. Then no mode letter matches and only the log is written, into
                        // the current folder.
                        if (line != null && !line.StartsWith("**") && nline < messages.Length)
                        {
                            messages[nline] = line;
                            nline++;
                        }
                    } while (!sr.EndOfStream);
                    sr.Close();
                }
                // Echoes all five settings to the console, including the single-space placeholders
                // for missing ones.
                for (int i=0; i<messages.Length; i++)
                {
                    Console.WriteLine(messages[i]);
                }

                target = messages[1];
                // In overwrite mode the files are changed where they sit, so the source folder
                // becomes the target and the log is written there too.
                if (messages[3].ToLower().StartsWith("o")) {target = messages[0]; }
                // A blank or whitespace target falls back to the current folder, e.g. a target
                // line of "   " gives ".".
                if (target.Trim().Length == 0) {target = "."; }
                if (!Directory.Exists(target)) {Directory.CreateDirectory(target); }

                // closeup subtracts this from its own clock reading, so it must be set before any
                // mode runs.
                startTime = DateTime.Now;
                // A new StreamWriter replaces any earlier log; every later write in the mode
                // methods and closeup appends to this file.
                StreamWriter sw = new StreamWriter(target + "\\SoloFlight.log");
                sw.WriteLine("Event log for last session of Lanrolia SoloFlight version " + version);
                sw.WriteLine("Using Mcaw_utils.dll version " + utilsVersion);
                sw.WriteLine("Started at " + startTime.ToString());
                sw.WriteLine("--------------------------------------------------------  ");
                sw.WriteLine("Launched with argument file " + args[0]);

                sw.WriteLine(" ");
                sw.WriteLine("Source folder: " + messages[0]);
                sw.WriteLine("Target folder: " + messages[1]);
                sw.WriteLine("Bandinfo file: " + messages[2]);
                // Only the first character of the lowercased mode line selects the mode, so
                // "Align" and "a" both match, and at most one of the three branches below can
                // fire.
                if (messages[3].ToLower().StartsWith("a"))
                {
                    sw.WriteLine("Writing new aligned MPTs to: " + target);
                }
                if (messages[3].ToLower().StartsWith("r"))
                {
                    sw.WriteLine("Writing reflectance MPTs to: " + target);
                }
                if (messages[3].ToLower().StartsWith("o"))
                {
                    sw.WriteLine("Aligning and overwriting MPTs in " + target);
                }
                sw.WriteLine(" ");
                sw.Close();
                if (sw != null) sw.Dispose();

                // A mode line starting with any other letter runs no conversion, and only the
                // header and closing lines reach the log.
                if (messages[3].ToLower().StartsWith("a")) align(messages);
                if (messages[3].ToLower().StartsWith("r")) reflect(messages);
                if (messages[3].ToLower().StartsWith("o")) overwrite(messages);

                closeup(target);
            }
            else      // bad args
            {
                // With no arguments nothing is read and no log is written; the beep is the only
                // output.
                Console.Beep();
            }
           
        }

        /********************************************************************************/
        private static void align(string[] mess)
        {
            // Without a readable bandinfo path nothing is converted, and only a one-line note goes
            // to the log.
            if (File.Exists(mess[2]))
            {
                // At most 14 bandinfo lines are kept: reading stops after the 14th line, or at the
                // first exception. Whatever was read before it stays in place, and unread slots
                // stay null.
                string[] bandInfo = new string[14];
                try
                {
                    StreamReader sr = new StreamReader(mess[2]);
                    int nline = 0;
                    do
                    {
                        bandInfo[nline] = sr.ReadLine();
                        nline++;
                    } while (!sr.EndOfStream && nline < bandInfo.Length);
                    sr.Close();
                    if (sr != null) sr.Dispose();
                }
                catch (Exception)
                {
                }
                // Creates the folder named in the settings, while the output paths below are built
                // from target; outside overwrite mode these are the same setting unless it was
                // blank and became ".".
                if (!Directory.Exists(mess[1])) { Directory.CreateDirectory(mess[1]); }
                int nfile = 0;
                DirectoryInfo dir = new DirectoryInfo(mess[0]);
                // Only files directly in the source folder are listed; subfolders are not
                // searched.
                FileInfo[] files = dir.GetFiles("*.TIF");
                Console.Write("Aligning raw TIFs");
                for (int i=0; i<files.Length; i++)
                {
                    string fileIn = mess[0] + "\\" + files[i].Name;
                    int nt = 0, nb = 0;
                    unsafe
                    {
                        // Test writes two values back through the pointers; a file is processed
                        // only when Test returns true and nb comes back as 1, and other files are
                        // passed over without a dot.
                        bool ok = Mcaw_utils.mcaw.Test(fileIn, &nt, &nb);
                        if (ok && nb == 1)
                        {
                            string fileOut = Path.GetFileName(fileIn);
                            // Drops the last four characters, the extension, e.g. "IMG_0001.TIF"
                            // becomes target\IMG_0001_a.TIF.
                            fileOut = fileOut.Substring(0, fileOut.Length - 4);
                            fileOut = target + "\\" + fileOut + "_a.TIF";
                            bool good = Mcaw_utils.mcaw.WriteMPT(fileIn, fileOut, bandInfo, 0.0f, 0);
                            // nfile counts only files WriteMPT reports as written, while a dot is
                            // printed for every file attempted, so dots can outnumber the final
                            // count.
                            if (good) nfile++;
                            Console.Write(".");
                            // Runs a generation-0 collection after each file handled.
                            GC.Collect(0);
                        }

                    }
                }
                // If writing the count throws, the writer is disposed and the console summary is
                // skipped.
                StreamWriter sw = File.AppendText(target + "\\SoloFlight.log");
                try
                {
                    sw.WriteLine("Aligned " + nfile.ToString() + " Multipage TIFs ");
                    sw.Close();
                    sw.Dispose();
                    Console.WriteLine("");
                    Console.WriteLine("Aligned " + nfile.ToString() + " Multipage TIFs ");
                }
                catch (Exception)
                {
                    if (sw != null) sw.Dispose();
                }

            }
            else
            {
                StreamWriter sw = File.AppendText(target + "\\SoloFlight.log");
                try
                {
                    sw.WriteLine("Missing bandinfo file, no TIFs aligned");
                    sw.Close();
                    sw.Dispose();
                }
                catch (Exception)
                {
                    if (sw != null) sw.Dispose();
                }
            }

        }     // end align
        /********************************************************************************/
        private static void reflect(string[] mess)
        {
            if (File.Exists(mess[2]))
            {
                // Bandinfo is read the same way as in align: up to 14 lines, with unread slots
                // left null.
                string[] bandInfo = new string[14];
                try
                {
                    StreamReader sr = new StreamReader(mess[2]);
                    int nline = 0;
                    do
                    {
                        bandInfo[nline] = sr.ReadLine();
                        nline++;
                    } while (!sr.EndOfStream && nline < bandInfo.Length);
                    sr.Close();
                    if (sr != null) sr.Dispose();
                }
                catch (Exception)
                {
                }
                if (!Directory.Exists(target)) { Directory.CreateDirectory(target); }

                int nfile = 0;
                UInt32[] ILS = null;
                bool smooth = false;
                // The check is on the whole lowercased mode line, so "RS", "rsmooth" or "Reflect
                // smooth" all turn smoothing on, and plain "r" leaves ILS null when it is passed
                // below.
                if (mess[3].ToLower().Contains("rs") || mess[3].ToLower().Contains("smooth"))
                {
                    // Only index 13 of ILS is set in this method; it gets the file's 1-based
                    // position in the listing, e.g. the third listed TIF sets 3.
                    ILS = new UInt32[14];
                    smooth = true;
                }
                DirectoryInfo dir = new DirectoryInfo(mess[0]);
                FileInfo[] files = dir.GetFiles("*.TIF");
                Console.Write("Writing TIFs to reflectance");
                // The counter is UInt32 so i+1 can be stored in ILS without a cast.
                for (UInt32 i=0; i < files.Length; i++)
                {
                    string fileIn = mess[0] + "\\" + files[i].Name;
                    string[] bandsIn = null;
                    int ns = 0, nb = 0;
                    unsafe
                    {
                        bool ok = Mcaw_utils.mcaw.Test(fileIn, &ns, &nb);
                        if (ok && nb == 1)
                        {
                            // ns from Test sizes both arrays before GetBandData fills the band
                            // names and exposure values.
                            bandsIn = new string[ns];
                            UInt32[] expIn = new UInt32[ns];
                            Mcaw_utils.mcaw.GetBandData(fileIn, bandsIn, expIn, &ns);
                            string fileOut = Path.GetFileName(fileIn);
                            fileOut = fileOut.Substring(0, fileOut.Length - 4);
                            // Unlike align, the output path is passed without an extension or
                            // suffix.
                            fileOut = target + "\\" + fileOut;
                            if (smooth) ILS[13] = i+1;
                            bool good = false;
                            // A file whose first band name ends in "{R}" is not converted; good
                            // stays false, so it is left out of the count but still prints a dot.
                            if (!bandsIn[0].EndsWith("{R}"))
                            {
                                good = Mcaw_utils.mcaw.WriteToReflectance(fileIn, fileOut, bandsIn, ILS, bandInfo, 0.0f, 0);
                            }
                            if (good) nfile++;
                            Console.Write(".");
                            GC.Collect(0);
                        }
                    }
                }
                StreamWriter sw = File.AppendText(target + "\\SoloFlight.log");
                try
                {
                    sw.WriteLine(nfile.ToString() + " files written to Reflectance TIFs");
                    if (smooth) sw.WriteLine("Output smoothed using ILS moving average");
                    sw.Close();
                    sw.Dispose();
                    Console.WriteLine("");
                    Console.WriteLine(nfile.ToString() + " files written to Reflectance TIFs");
                    if (smooth) Console.WriteLine("Output smoothed using ILS moving average");
                }
                catch (Exception)
                {
                    if (sw != null) sw.Dispose();
                }

            }
            else        // no reflectance info file given
            {
                StreamWriter sw = File.AppendText(target + "\\SoloFlight.log");
                try
                {
                    sw.WriteLine("Missing bandinfo file, no TIFs written");
                    sw.Close();
                    sw.Dispose();
                }
                catch (Exception)
                {
                    if (sw != null) sw.Dispose();
                }
            }

        }     // end reflect
        /********************************************************************************/
        private static void overwrite(string[] mess)
        {
            if (File.Exists(mess[2]))        // if the alignment dictionary is there
            {
                string[] bandInfo = new string[14];
                try        // read the alignment info
                {
                    StreamReader sr = new StreamReader(mess[2]);
                    int nline = 0;
                    do
                    {
                        bandInfo[nline] = sr.ReadLine();
                        nline++;
                    } while (!sr.EndOfStream && nline < bandInfo.Length);
                    sr.Close();
                    if (sr != null) sr.Dispose();
                }
                catch (Exception)
                {
                }
                int nfile = 0;
                // The target folder is both the input and the output here; files are read and
                // changed in place and nothing new is created.
                DirectoryInfo dir = new DirectoryInfo(target);
                FileInfo[] files = dir.GetFiles("*.TIF");
                Console.Write("Aligning and overwriting raw TIFs");
                for (int i = 0; i < files.Length; i++)
                {
                    string fileIn = target + "\\" + files[i].Name;
                    string[] bandsIn = null;
                    int ns = 0, nb = 0;
                    unsafe
                    {
                        bool ok = Mcaw_utils.mcaw.Test(fileIn, &ns, &nb);
                        if (ok && nb == 1)
                        {
                            bandsIn = new string[ns];
                            UInt32[] expIn = new UInt32[ns];
                            Mcaw_utils.mcaw.GetBandData(fileIn, bandsIn, expIn, &ns);
                            char[] delimiterChars = { ',' };
                            bool good = false;
                            for (int k = 1; k < ns; k++)        // band 0 is never moved
                            {
                                if (!bandsIn[k].Contains("BAYER"))    // dont move bayer maps
                                {
                                    int dx, dy;
                                    double offset, gain, degrees;
                                    try {

                                        // Each bandinfo line is comma-separated: fields 0 and 1
                                        // are integer shifts, 2 is offset, 3 is gain, 5 is
                                        // degrees, and field 4 is not read. E.g. "3,-2,0,1,x,0.5"
                                        // gives dx 3, dy -2, offset 0, gain 1, degrees 0.5.
                                        string[] words = bandInfo[k].Split(delimiterChars);
                                        dx = Convert.ToInt32(words[0]);
                                        dy = Convert.ToInt32(words[1]);
                                        offset = Convert.ToDouble(words[2]);
                                        gain = Convert.ToDouble(words[3]);
                                        degrees = Convert.ToDouble(words[5]);
                                    }
                                    catch (Exception)
                                    {
                                        // A null line, too few fields, a value that does not
                                        // parse, or k of 14 or more all throw inside the try, and
                                        // that band is skipped without changes.
                                        continue;
                                    }

                                    // Each call rewrites page k of the file in place, with the
                                    // parsed values narrowed to float.
                                    good = Mcaw_utils.mcaw.TRSPageImage(fileIn, dx, dy, (float)offset, (float)gain, (float)degrees, k);
                                }
                            }
                            // good holds only the result of the last band that reached
                            // TRSPageImage, so the file is counted when that call succeeded,
                            // whatever the earlier bands returned.
                            if (good) nfile++;
                            Console.Write(".");
                            GC.Collect(0);
                        }
                    }
                }
                // The summary is appended after the header Main wrote into this same folder.
                StreamWriter sw = File.AppendText(target + "\\SoloFlight.log");
                try
                {
                    sw.WriteLine(nfile.ToString() + " files aligned and overwritten");
                    sw.Close();
                    sw.Dispose();
                    Console.WriteLine("");
                    Console.WriteLine(nfile.ToString() + " files aligned and overwritten");
                }
                catch (Exception)
                {
                    if (sw != null) sw.Dispose();
                }

            }
            else        // no bandinfo file given
            {
                StreamWriter sw = File.AppendText(target + "\\SoloFlight.log");
                try
                {
                    sw.WriteLine("Missing bandinfo file, no TIFs aligned");
                    sw.Close();
                    sw.Dispose();
                }
                catch (Exception)
                {
                    if (sw != null) sw.Dispose();
                }
            }
        }     // end overwrite

        /********************************************************************************/
        private static void closeup(string target)
        {
            DateTime quitTime = DateTime.Now;
            // Ticks are 100 ns units, so a gap of 25,000,000 ticks gives 2.5 seconds.
            double elapsed = (quitTime.Ticks - startTime.Ticks) / (double)TimeSpan.TicksPerSecond;             // elapsed seconds
            StreamWriter sw = File.AppendText(target + "\\SoloFlight.log");
            sw.WriteLine(" ");
            sw.WriteLine("--------------------------------------------------------  ");
            sw.WriteLine("Shutdown at " + quitTime.ToString());
            sw.WriteLine("Elapsed time " + elapsed.ToString() + " sec.");
            sw.WriteLine("End.");
            sw.Close();
            sw.Dispose();

            // The beep marks the end of a run, just as it is the only output when no arguments are
            // given.
            Console.Beep();
        }
        /********************************************************************************/
    }
}
