/*
 * Visits every folder next to the current user's profile and, where the settings folder exists,
 * backs up the band configuration into an Old subfolder before rewriting it with per-band values
 * carried over from that backup. Folders whose name contains the first command-line argument skip
 * the backup. Errors in one folder are swallowed so the loop continues.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace MigrateBandConfiguration
{
    class MigrateBandConfiguration
    {
        static void Main(string[] args)
        {
            string AppName = args[0];
            string sDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Splitting on the user name gives the profiles root and the remainder, e.g.
            // C:\Users\name\AppData\Local yields C:\Users\ and \AppData\Local; only the first two
            // pieces are used.
            string[] userDirParts = Regex.Split(sDir, Regex.Escape(Environment.UserName), RegexOptions.IgnoreCase);
            string sDirDefault = userDirParts[0];
            string end = userDirParts[1];

            DirectoryInfo d = new DirectoryInfo(sDirDefault);

            foreach (var dir in d.GetDirectories())
            {
                // Rebuilds the same relative settings path under each sibling profile folder.
                string userDirToUse = sDirDefault + dir.Name + end + "\\Calritra Express";
                try
                {
                    if (dir.Name.Contains(AppName))
                    {
                        UpdateBandConfiguration(userDirToUse);
                    }
                    else
                    {
                        if (Directory.Exists(userDirToUse))
                        {
                            if (!Directory.Exists(userDirToUse + "\\Old"))
                            {
                                Directory.CreateDirectory(userDirToUse + "\\Old");
                            }
                            if (File.Exists(userDirToUse + "\\BandConfiguration.xml"))
                            {
                                // Overwrites any earlier backup, so Old holds the file as it was
                                // just before this update.
                                File.Copy(userDirToUse + "\\BandConfiguration.xml", userDirToUse + "\\Old\\BandConfiguration.xml", true);
                            }
                            UpdateBandConfiguration(userDirToUse);
                        }
                    }
                }
                catch
                { }
            }
        }

        static void UpdateBandConfiguration(string userDir)
        {
            BandConfiguration newBandConfig = new BandConfiguration(userDir);

            if (File.Exists(userDir + "\\Old\\bandconfiguration.xml"))
            {
                BandConfiguration oldBandConfig = new BandConfiguration(userDir + "\\Old");
                // Bands are matched by row index and the old file's count drives the loop; if the
                // new file has fewer rows, Rows[i] throws and Main's catch skips this folder
                // unsaved.
                for (int i = 0; i < oldBandConfig.numberOfBands; i++)
                {
                    newBandConfig.SetWavelength(i, oldBandConfig.Wavelength(i));
                    newBandConfig.SetFrequency(i, oldBandConfig.Frequency(i));
                    newBandConfig.SetLSB(i, oldBandConfig.LSB(i));
                    newBandConfig.SetUSB(i, oldBandConfig.USB(i));
                    newBandConfig.SetTone(i, oldBandConfig.Tone(i));
                }
            }
            // Runs even without a backup, rewriting the file with its schema.
            newBandConfig.Save();
        }

    }
}
