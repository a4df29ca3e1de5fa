/*
 * Loads bandconfiguration.xml from a folder into a DataSet and exposes wavelength, frequency, LSB,
 * USB and tone by row index on its first table. Setters change only memory until Save writes the
 * file back to the same path.
 */
using System;
using System.Data;

namespace MigrateBandConfiguration
{
    class BandConfiguration
    {
        /// <summary>
        /// Save writes this whole set, and bandConfig_dt is its first table after loading, so edits
        /// through the setters reach the file.
        /// </summary>
        DataSet bandConfig_ds = new DataSet();
        DataTable bandConfig_dt = new DataTable();
        string bandConfig_XMLPath;
        /// <summary>
        /// Set only by the constructor from the loaded row count; Reload does not recompute it.
        /// </summary>
        public int numberOfBands;

        public string Wavelength(int band)
        {
            return bandConfig_dt.Rows[band]["wavelength"].ToString();
        }
        public void SetWavelength(int band, string value)
        {
            bandConfig_dt.Rows[band]["wavelength"] = value;
        }
        public string Frequency(int band)
        {
            return bandConfig_dt.Rows[band]["frequency"].ToString();
        }
        public void SetFrequency(int band, string value)
        {
            bandConfig_dt.Rows[band]["frequency"] = value;
        }
        /// <summary>
        /// Flags are stored as text such as "True" and parsed with Convert.ToBoolean, so any other
        /// cell text makes this throw.
        /// </summary>
        public bool LSB(int band)
        {
            return Convert.ToBoolean(bandConfig_dt.Rows[band]["LSB"]);
        }
        public void SetLSB(int band, bool value)
        {
            bandConfig_dt.Rows[band]["LSB"] = value.ToString();
        }

        public bool USB(int band)
        {
            return Convert.ToBoolean(bandConfig_dt.Rows[band]["USB"]);
        }

        public void SetUSB(int band, bool value)
        {
            bandConfig_dt.Rows[band]["USB"] = value.ToString();
        }

        public bool Tone(int band)
        {
            return Convert.ToBoolean(bandConfig_dt.Rows[band]["tone"]);
        }
        public void SetTone(int band, bool value)
        {
            bandConfig_dt.Rows[band]["tone"] = value.ToString();
        }

        public void Save()
        {
            // WriteSchema embeds column definitions so a later ReadXml rebuilds the same table.
            bandConfig_ds.WriteXml(bandConfig_XMLPath, XmlWriteMode.WriteSchema);
        }

        public void Reload()
        {
            bandConfig_dt.Clear();
            bandConfig_ds.Clear();
            bandConfig_ds.ReadXml(bandConfig_XMLPath);
            bandConfig_dt = bandConfig_ds.Tables[0];
        }

        public BandConfiguration(string folderPath)
        {
            // A backslash is inserted, so folderPath is expected without a trailing separator.
            bandConfig_XMLPath = folderPath + "\\bandconfiguration.xml";
            bandConfig_ds.ReadXml(bandConfig_XMLPath);
            bandConfig_dt = bandConfig_ds.Tables[0];
            numberOfBands = bandConfig_dt.Rows.Count;
        }
    }
}
