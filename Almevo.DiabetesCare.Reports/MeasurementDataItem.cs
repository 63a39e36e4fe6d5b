/*
 * Holds one table row of measurements for a single date, with seven string columns that callers
 * address by position through SetMeasurement and GetMeasurements. Position n maps to Column n, so
 * a row can be filled in a loop over interval positions. The list of these rows is bound as the
 * report's "Measurements" data source.
 */
using System;

namespace Almevo.DiabetesCare.Reports
{
    /// <summary>
    /// DTO for holding measurement data per date(yyyy-MM-dd).
    /// </summary>
    public class MeasurementDataItem
    {
        public string Date { get; set; }
        // One column per time interval of the day.
        public string Column1 { get; set; }

        public string Column2 { get; set; }

        public string Column3 { get; set; }

        public string Column4 { get; set; }

        public string Column5 { get; set; }

        public string Column6 { get; set; }

        public string Column7 { get; set; }

        #region Helper methods

        /// <summary>
        /// Positions are one-based. SetMeasurement(3, "5.4") sets Column3. Any index outside 1..7,
        /// including 0, is silently ignored and leaves the row unchanged.
        /// </summary>
        public void SetMeasurement(int index, string value)
        {
            switch(index)
            {
                case 1:
                    Column1 = value;
                    break;
                case 2:
                    Column2 = value;
                    break;
                case 3:
                    Column3 = value;
                    break;
                case 4:
                    Column4 = value;
                    break;
                case 5:
                    Column5 = value;
                    break;
                case 6:
                    Column6 = value;
                    break;
                case 7:
                    Column7 = value;
                    break;
            }
        }

        public string GetMeasurements(int index)
        {
            switch (index)
            {
                case 1:
                    return Column1;
                case 2:
                    return Column2;
                case 3:
                    return Column3;
                case 4:
                    return Column4;
                case 5:
                    return Column5;
                case 6:
                    return Column6;
                case 7:
                    return Column7;
            }
            // Reached only for an index outside 1..7, such as 0 or 8. Unlike SetMeasurement,
            // reading a bad position throws instead of being ignored.
            throw new IndexOutOfRangeException();
        }

        #endregion
    }
}
