/*
 * Converts one '|'-separated meter record into a SingleReading. Records that are not glucose
 * return null, and control tests return null and increment skipped. Every other record gets a
 * value in mg/dL, a minute-precision timestamp and meal or aqua-break flags, tagged with the
 * device serial and revision.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.Globalization.MetricsLocalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions;

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.Onyx
{
    public class OnyxProtocol: ITextProtocol
    {
        public SingleReading ParseReadingString(string sReading, ref int skipped, string deviceSn, string deviceRev)
        {
            string[] chunks = sReading.Split('|');
            // Non-glucose records return null without touching skipped, so a caller tells them
            // apart from control tests only by the counter.
            if (!string.Equals(chunks[2], "^^^Glucose", StringComparison.Ordinal))
            {
                // skip this chunk as it is not a glucose value
                return null;
            }

            // Result flags (chunk[6]) may contain one of the following values:
            // B - early/before meal, A - late/after meal, F - fasting
            // After liquid control test flag chunk[6] will contain value - C (control)
            // Those values need to be skipped

            if (chunks[6].Split('/').Any(i => i.Equals("C")))
            {
                //we don't include control tests in our list
                skipped++;
                return null;
            }

            // The length check exists only in debug builds; release builds rely on the index reads
            // below.
            Debug.Assert(chunks.Length == 9, "chunks.Length == 9");

            var reading = new SingleReading();
            reading.OriginalUnit = chunks[4];
            // Units must match exactly. mmol/L values are converted to mg/dL, and OldValue keeps
            // the truncated integer part, so a converted 142.3 stores 142.
            if (string.Equals(chunks[4], "mmol/L^P", StringComparison.Ordinal))
            {
                reading.OriginalValue = decimal.Parse(chunks[3], CultureInfo.InvariantCulture);
                var converted = MetricConversionsService.Convert(reading.OriginalValue, Metrics.BloodGlucose, Units.MG_DL);
                reading.Value = converted;
                reading.OldValue = (int)converted;
            }
            else if (string.Equals(chunks[4], "mg/dL^P", StringComparison.Ordinal))
            {
                // mg/dL values must be whole numbers: "151" gives Value, OriginalValue and
                // OldValue of 151, while a fractional string makes int.Parse throw
                // FormatException.
                var value = int.Parse(chunks[3], CultureInfo.InvariantCulture);
                reading.Value = value;
                reading.OriginalValue = decimal.Parse(chunks[3], CultureInfo.InvariantCulture);
                reading.OldValue = value;
            }
            else
            {
                // Any other unit aborts parsing of this record with an exception.
                throw new Exception("Device is not supported.");
            }

            // E.g. 199609190745
            var ts = chunks[8];
            // Field 8 is read as a four-digit year, then two digits each for month, day, hour and
            // minute, with seconds fixed at zero; a value shorter than twelve characters throws.
            var dt = new DateTime(int.Parse(ts.Substring(0, 4)),
                                  int.Parse(ts.Substring(4, 2)),
                                  int.Parse(ts.Substring(6, 2)),
                                  int.Parse(ts.Substring(8, 2)),
                                  int.Parse(ts.Substring(10, 2)),
                                  0);

            //Import the flag
            if (!string.IsNullOrEmpty(chunks[6]))
            {
                // Flags are '/'-separated and combined with OR, so "B/F" sets both PreMeal and
                // Fasting; unknown letters are ignored.
                var flags = chunks[6].Split('/');
                foreach (var flag in flags)
                {
                    switch (flag)
                    {
                        case "B":
                            reading.Flags |= SingleReadingFlags.PreMeal;
                            break;
                        case "A":
                            reading.Flags |= SingleReadingFlags.PostMeal;
                            break;
                        case "F":
                            reading.Flags |= SingleReadingFlags.Fasting;
                            break;

                    }

                }
            }

            reading.Timestamp = dt;
            reading.DeviceSN = deviceSn;
            reading.DeviceRevision = deviceRev;
            return reading;
        }

    }
}
