/*
 * Installs a fresh copy of the Selimonyx folder next to the executable, with console progress
 * messages and message-box prompts. Main may first move the user's Scripts, AutoExec and Bin/Tabs
 * folders into SelimonyxBackup. It then deletes the old folder, downloads and extracts the zip,
 * and moves any backed-up folders back in. Every progress line goes through WriteCharsOneByOne,
 * which types text out with a delay per character. Failures anywhere in the delete, download,
 * extract or restore steps are caught in one place, and the success prompt and closing screen are
 * skipped.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Diagnostics;
using System.Net;
using System.Threading;

namespace SelimonyxBootstrapper
{
    class Program
    {
        static void Main(string[] args)
        {
            System.Console.Title = "Selimonyx Bootstrapper | by Sam Doe (samdoe#0000)";
            // Set only after every step inside the try block has finished, so it decides whether
            // the closing prompt and exit run.
            bool Success = false;

            Console.ForegroundColor = ConsoleColor.Magenta;
            // The banner is written in a single call, without the per-character delay.
            Console.WriteLine("      __      _ _\r\n     / _\\ ___| (_)_ __ ___   ___  _ __  _   ___  __\r\n     \\ \\ / _ \\ | | '_ ` _ \\ / _ \\| '_ \\| | | \\ \\/ /\r\n     _\\ \\  __/ | | | | | | | (_) | | | | |_| |>  <\r\n     \\__/\\___|_|_|_| |_| |_|\\___/|_| |_|\\__, /_/\\_\\\r\n                                        |___/");

            Console.ForegroundColor = ConsoleColor.Cyan;
            WriteCharsOneByOne("     by Sam Doe (samdoe#0000)\r\n\r\n", null, 5);
            
            
            Console.ForegroundColor = ConsoleColor.Blue;
            WriteCharsOneByOne("Bootstrapper initiated.", "bs");
            
            // Setting Proxy to null makes WebClient skip proxy auto-detection.
            using (WebClient wc = new WebClient() { Proxy = null })
            {
                WriteCharsOneByOne("Webclient created.", "wc");
                if (Directory.Exists("./Selimonyx") == true)
                {
                    Console.ForegroundColor = ConsoleColor.White;
                    // Only asked when an old install exists; choosing No lets the following try
                    // block delete those folders along with the rest.
                    if (MessageBox.Show("Do you want to backup your Scripts, AutoExec and Tabs folder?", "Selimonyx Bootstrapper", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        WriteCharsOneByOne("Backing up Scripts, AutoExec and tabs, this could take a while.", "bs");
                        // The folders are moved, not copied, so they survive the recursive delete
                        // of ./Selimonyx below.
                        Directory.CreateDirectory("./SelimonyxBackup");
                        // A folder is moved only when the backup does not already hold one of that
                        // name, so an earlier backup is never overwritten.
                        if (Directory.Exists("./Selimonyx/Scripts") && !Directory.Exists("./SelimonyxBackup/Scripts")) { Directory.Move("./Selimonyx/Scripts", "./SelimonyxBackup/Scripts"); }
                        if (Directory.Exists("./Selimonyx/AutoExec") && !Directory.Exists("./SelimonyxBackup/AutoExec")) { Directory.Move("./Selimonyx/AutoExec", "./SelimonyxBackup/AutoExec"); }
                        if (Directory.Exists("./Selimonyx/Bin/Tabs") && !Directory.Exists("./SelimonyxBackup/Bin/Tabs"))
                        {
                            // Directory.Move needs the parent of its destination to exist, so Bin
                            // is created first.
                            Directory.CreateDirectory("./SelimonyxBackup/Bin");
                            System.IO.Directory.Move("./Selimonyx/Bin/Tabs", "./SelimonyxBackup/Bin/Tabs");
                        }
                        Console.ForegroundColor = ConsoleColor.Blue;
                        WriteCharsOneByOne("Scripts, AutoExec and tabs folders backed up.", "bs");
                    }
                }

                try
                {
                    if (Directory.Exists("./Selimonyx"))
                    {
                        Directory.Delete("./Selimonyx", true);
                    }
                    
                    Console.ForegroundColor = ConsoleColor.White;
                    WriteCharsOneByOne("Downloading zip file...", "wc");
                    // The download takes two requests: DownloadString fetches text from
                    // ZIPFILE_URL, or from the default address when that variable is unset, and
                    // that text is itself used as the URL of the zip saved as Selimonyx.zip.
                    wc.DownloadFile(wc.DownloadString(Environment.GetEnvironmentVariable("ZIPFILE_URL") ?? "https://downloads.example/Selimonyx/ZipFile.bin"), "Selimonyx.zip");
                    Console.ForegroundColor = ConsoleColor.Blue;
                    WriteCharsOneByOne("Zip file downloaded.", "wc");
                    Console.ForegroundColor = ConsoleColor.White;
                    WriteCharsOneByOne("Creating folder...", "bs");
                    // The folder was deleted above, so extraction always goes into an empty
                    // directory.
                    Directory.CreateDirectory("./Selimonyx");
                    Console.ForegroundColor = ConsoleColor.Blue;
                    WriteCharsOneByOne("Selimonyx folder created.", "bs");
                    Console.ForegroundColor = ConsoleColor.White;
                    WriteCharsOneByOne("Extracting zip file to folder...", "bs");
                    ZipFile.ExtractToDirectory("Selimonyx.zip", "./Selimonyx");
                    Console.ForegroundColor = ConsoleColor.Blue;
                    WriteCharsOneByOne("Zip file extracted.", "bs");
                    // This branch also restores a backup left behind by an earlier run that failed
                    // before reaching this point.
                    if (Directory.Exists("./SelimonyxBackup"))
                    {
                        Console.ForegroundColor = ConsoleColor.White;
                        WriteCharsOneByOne("Loading backed up Scripts, AutoExec and tabs backup...", "bs");
                        // The extracted copies are removed first because Directory.Move fails when
                        // the destination already exists.
                        if (Directory.Exists("./Selimonyx/Scripts")) { Directory.Delete("./Selimonyx/Scripts", true); }
                        if (Directory.Exists("./Selimonyx/AutoExec")) { Directory.Delete("./Selimonyx/AutoExec", true); }
                        if (Directory.Exists("./Selimonyx/Bin/Tabs")) { Directory.Delete("./Selimonyx/Bin/Tabs", true); }
                        if (Directory.Exists("./SelimonyxBackup/Scripts")) { Directory.Move("./SelimonyxBackup/Scripts", "./Selimonyx/Scripts"); }
                        if (Directory.Exists("./SelimonyxBackup/AutoExec")) { Directory.Move("./SelimonyxBackup/AutoExec", "./Selimonyx/AutoExec"); }
                        if (Directory.Exists("./SelimonyxBackup/Bin/Tabs")) { Directory.Move("./SelimonyxBackup/Bin/Tabs", "./Selimonyx/Bin/Tabs"); }
                        // Removing the backup folder afterwards means the next run starts without
                        // a leftover backup.
                        Directory.Delete("./SelimonyxBackup", true);
                        Console.ForegroundColor = ConsoleColor.Blue;
                        WriteCharsOneByOne("Loaded Scripts, AutoExec and tabs backup!", "bs");
                    }
                    Console.ForegroundColor = ConsoleColor.Blue;
                    WriteCharsOneByOne("Successfully downloaded Selimonyx!", "wc");
                    // The zip is removed only on success; after a failure it stays on disk.
                    if (File.Exists("./Selimonyx.zip")) File.Delete("./Selimonyx.zip");
                    Success = true;
                }
                catch (Exception ex)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    WriteCharsOneByOne("Failed to download!", "bs");
                    // On failure Main shows this box and then returns normally, without the
                    // closing screen or the explicit exit.
                    MessageBox.Show("Selimonyx has failed to download, please restart this application (setup/updater) to try again!\r\n\r\nIf the error still occurs, try running this app as an administrator.\r\n\r\nError (Exception): " + ex.Message, "Selimonyx Bootstrapper | Failed to download.");
                }
            }
           
            if (Success)
            {
                if(MessageBox.Show("Do you want to open the Selimonyx folder?", "Selimonyx Bootstrapper", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The folder path is handed to Process.Start so the shell opens it.
                    Process.Start(Environment.CurrentDirectory + "\\Selimonyx");
                }
                Console.Clear();
                Console.ForegroundColor = ConsoleColor.DarkRed;
                Console.WriteLine("\r\n      ==============================\r\n           by Sam Doe (samdoe#0000)\r\n      ==============================\r\n");
                Console.ForegroundColor = ConsoleColor.Green;
                WriteCharsOneByOne("\r\n\r\n     Thanks for using Selimonyx!");
                WriteCharsOneByOne("The bootstrapper is closing in 2 seconds.");
                Thread.Sleep(2000);
                Environment.Exit(0);
            }
        }
        /// <summary>
        /// Writes five spaces of indent, an optional bracketed tag, then Str one character at a
        /// time, and ends the line. The prefixes wc and bs, in any case, become WEBCLIENT and
        /// BOOTSTRAPPER, while any other prefix is just uppercased. For example, ("Zip", "bs")
        /// prints "     [BOOTSTRAPPER]: Zip" and pauses about 30 ms in total at the default 10 ms.
        /// </summary>
        static void WriteCharsOneByOne(string Str, string Prefix = null, int ms = 10)
        {
            Console.Write("     ");
            if(Prefix != null)
            {
                switch (Prefix.ToLower())
                {
                    case "wc":
                        Prefix = "webclient";
                        break;
                    case "bs":
                        Prefix = "bootstrapper";
                        break;
                }
                Console.Write("[" + Prefix.ToUpper() + "]: ");
            }
            for (int i = 0; i < Str.Length; i++)
            {
                // The sleep comes before each character, so an empty Str prints only the indent,
                // the tag and a newline, with no delay.
                System.Threading.Thread.Sleep(ms);
                Console.Write(Str[i]);
            }
            Console.WriteLine();
        }
    }
}
