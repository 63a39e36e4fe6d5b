/*
 * Writes a collection of readings to a delimited text file. It writes a localized header row for
 * date, value and unit, then one row per reading with its timestamp, its value and a localized
 * unit text. The separator is fixed at construction and defaults to a comma. Write failures are
 * shown to the user in a message box instead of being thrown.
 */
using System;
using System.Text;
using Almevo.DiabetesCare.Commons.Collections;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using System.Windows;
using System.IO;
using Almevo.DiabetesCare.Globalization;

namespace Almevo.DiabetesCare.Commons
{
    public class CSVReadingsFileExporter : IReadingsFileExporter, ILocTechRes
    {
        private readonly string _separator;

        #region Constructors
        /// <summary>
        /// Initializes the exporter to user specific separator.
        /// </summary>
        public CSVReadingsFileExporter(string separator)
        {
            // A null or empty separator is refused, since the fields of each row would otherwise
            // run together.
            if (string.IsNullOrEmpty(separator))
                throw new Exception("Invalid separator");
            this._separator = separator;
        }

        /// <summary>
        /// Initializes the exporter to standard ',' (comma) separator. 
        /// </summary>
        public CSVReadingsFileExporter() 
            : this(",")
        { 
        }
        #endregion

        #region IReadingsFileExporter Members

        public void Export(ReadingsCollection readings, string filename)
        {
            // For a null or empty collection nothing is written, and no file is created or
            // overwritten.
            if (readings == null || readings.Count == 0)
                return;

            StreamWriter fs = null;
            try
            {
                // Passing false overwrites any existing file, and Encoding.Unicode writes UTF-16
                // text with a byte order mark.
                fs = new StreamWriter(filename, false, Encoding.Unicode);

                fs.Write(LocalizedTechnicalTextsService.Loc(this, "TxtMeassureDate"));
                fs.Write(_separator);
                fs.Write(LocalizedTechnicalTextsService.Loc(this, "TxtMeassureValue"));
                fs.Write(_separator);
                fs.Write(LocalizedTechnicalTextsService.Loc(this, "TxtMeassureUnit"));
                fs.Write(Environment.NewLine);

                foreach (var item in (IEnumerable<SingleReading>)readings)
                {
                    // The timestamp is formatted with the current thread's culture, so the date
                    // text depends on the culture that the calling thread runs under.
                    fs.Write(item.Timestamp.ToString());
                    fs.Write(_separator);
                    fs.Write(item.Value);
                    fs.Write(_separator);
                    // Every row gets the same localized unit text, whatever the reading itself
                    // holds.
                    fs.Write(LocalizedTechnicalTextsService.Loc(this, "TxtMgDl"));
                    fs.Write(Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                // The error is shown and not rethrown, so Export returns normally. Rows flushed
                // before the failure stay in the file.
                MessageBox.Show(string.Format(
                        LocalizedTechnicalTextsService.Loc(this, "TxtSaveErrorOcc"),
                        ex.Message)
                );
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        #endregion
    }
}
