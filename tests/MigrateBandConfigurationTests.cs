/*
 * Tests a band-configuration migration program and its BandConfiguration class against XML files
 * written into temporary folders. Bands builds the two-band XML that each test writes.
 * ProgramTests points LocalApplicationData at a fresh temporary Users tree, runs the program's
 * entry point with an app name, then checks the migrated or backed-up files.
 * BandConfigurationTests edits, saves, reopens and reloads one file to check that values
 * round-trip.
 */
using System;
using System.IO;
using Xunit;

namespace MigrateBandConfiguration.Tests
{
    static class Bands
    {
        // Two bands: wavelength "<w>0m" and "<w>1m"; LSB and tone are b on band 0, USB the opposite, and band 1 the other way round.
        public static string Xml(string w, bool b)
        {
            return "<BandConfiguration>" + Band(w + "0", b) + Band(w + "1", !b) + "</BandConfiguration>";
        }

        static string Band(string w, bool b)
        {
            // Booleans interpolate as "True" or "False", so Xml("40", true) gives band 0 as
            // 400m/400MHz with LSB and tone True and USB False, and band 1 as 401m with the
            // opposite flags.
            return $"<band><wavelength>{w}m</wavelength><frequency>{w}MHz</frequency><LSB>{b}</LSB><USB>{!b}</USB><tone>{b}</tone></band>";
        }
    }

    // Both tests point XDG_DATA_HOME (LocalApplicationData on Linux) at <base>/Users/<user>/AppData/Local, so they stay in one class.
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID folder per test instance holds the Users tree, and Dispose deletes that
        /// GUID folder, not just Users.
        /// </summary>
        readonly string users = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Users");

        public ProgramTests()
        {
            // This runs before each test body, so Run finds the current user's Local folder inside
            // the temporary tree.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Local(Environment.UserName));
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(users), true);
        }

        string Local(string user)
        {
            // CreateDirectory also makes missing parents and returns an existing folder unchanged,
            // so calling this again for the same user is harmless.
            return Directory.CreateDirectory(Path.Combine(users, user, "AppData", "Local")).FullName;
        }

        string Express(string user)
        {
            return Directory.CreateDirectory(Local(user) + "\\Calritra Express").FullName;
        }

        static void Run(string appName)
        {
            // Calls the program's entry point in this process with the app name as its only
            // argument, so the environment variable set here applies to it.
            typeof(BandConfiguration).Assembly.EntryPoint.Invoke(null, new object[] { new[] { appName } });
        }

        [Fact]
        public void CarriesOldBandValuesIntoTheAppProfile()
        {
            string dir = Express("svc");
            Directory.CreateDirectory(dir + "\\Old");
            File.WriteAllText(dir + "\\bandconfiguration.xml", Bands.Xml("20", false));
            File.WriteAllText(dir + "\\Old\\bandconfiguration.xml", Bands.Xml("40", true));

            Run("svc");

            // Band values must now match the Old file (400m, 401m), not the 200m and 201m values
            // first written here.
            BandConfiguration config = new BandConfiguration(dir);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal($"40{i}m", config.Wavelength(i));
                Assert.Equal($"40{i}MHz", config.Frequency(i));
                Assert.Equal(i == 0, config.LSB(i));
                Assert.Equal(i != 0, config.USB(i));
                Assert.Equal(i == 0, config.Tone(i));
            }
        }

        [Fact]
        public void BacksUpOtherProfilesPastABrokenOne()
        {
            // The current profile's folder may differ in case from the user name.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Local(Environment.UserName.ToUpperInvariant()));
            File.WriteAllText(Express("alice") + "\\BandConfiguration.xml", Bands.Xml("20", false));
            File.WriteAllText(Express("broken") + "\\BandConfiguration.xml", "not xml");
            // Local creates bob's profile folder but no Express folder; the last assertion checks
            // that no Old folder appears for him.
            string bob = Local("bob") + "\\Calritra Express\\Old";

            Run("svc");

            Assert.Equal(Bands.Xml("20", false), File.ReadAllText(Express("alice") + "\\Old\\BandConfiguration.xml"));
            // The unparsable file is backed up unchanged as well, alongside alice's.
            Assert.Equal("not xml", File.ReadAllText(Express("broken") + "\\Old\\BandConfiguration.xml"));
            Assert.False(Directory.Exists(bob));
        }
    }

    public class BandConfigurationTests
    {
        [Fact]
        public void SavedValuesAreReadBackAndReloadUndoesUnsavedOnes()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(dir + "\\bandconfiguration.xml", Bands.Xml("20", false));
            BandConfiguration config = new BandConfiguration(dir);
            config.SetWavelength(1, "80m");
            config.SetFrequency(1, "3.5MHz");
            config.SetLSB(1, false);
            config.SetUSB(1, true);
            config.SetTone(1, false);
            config.Save();

            BandConfiguration saved = new BandConfiguration(dir);
            Assert.Equal(2, saved.numberOfBands);
            Assert.Equal("80m", saved.Wavelength(1));
            Assert.Equal("3.5MHz", saved.Frequency(1));
            Assert.False(saved.LSB(1));
            Assert.True(saved.USB(1));
            Assert.False(saved.Tone(1));

            saved.SetWavelength(0, "160m");
            saved.Reload();
            // Reload rereads the saved file and drops the unsaved 160m; Xml("20", false) wrote
            // band 0 as 200m.
            Assert.Equal("200m", saved.Wavelength(0));
            Directory.Delete(dir, true);
        }
    }
}
