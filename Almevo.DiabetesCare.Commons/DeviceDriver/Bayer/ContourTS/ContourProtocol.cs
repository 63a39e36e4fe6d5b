/*
 * Converts one '|'-separated meter record into a SingleReading like the Onyx parser, but with a
 * different field layout: status in field 8, flags in field 7 and the timestamp in field 11.
 * Non-glucose records return null, and edited results return null and increment skipped. Every
 * other supported record gets a value in mg/dL, a minute-precision timestamp, at most one flag,
 * and the device serial and revision.
 */
using System.Diagnostics;
using System.Globalization;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions;
using Almevo.DiabetesCare.Globalization.MetricsLocalization;
using System;

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS
{
    public class ContourProtocol: ITextProtocol
    {
        /// <example>
        ///     MSH|^~\&amp;|||||199609190745||ORU|||2.2|4||||||UNICODE UTF-8||language_code_RFC1766|en-US|GlucoComputer|GlucoComputer|GlucoComputer^GlucoComputer|GlucoComputer^GlucoComputer|GlucoComputer|GlucoComputer^GlucoComputer 
        ///     PID|||2||||||||199609190745|| 
        ///     ORC|RE||2||||||Y| 
        ///     OBR|1||2|^^^Glucose|||X||||||||10| 
        ///     OBX|1|ST|^^^Glucose||151|mg/dL^P^^^||||||||199609190723 
        ///     ORC|RE||1||||||Y| 
        ///     OBR|1||1|^^^Glucose|||X||||||||10| 
        ///     OBX|1|ST|^^^Glucose||7.9|mmol/L^P^^^||||||||199609190745 
        ///     ORC|RE||0||||||Y| 
        ///     I, ||!OBSERVATOR!||||||Y||||||||00000000 
        ///     PID|||7245||||||||20000522132141||H
        ///     ORC|RE||5||||||Y|
        ///     OBR|1||5|^^^Glucose|||X||||||||10|
        ///     OBX|1|ST|^^^Glucose||151|mg/dL^P^^^|||||||B|200005221306|200005221324
        /// </example>
        public SingleReading ParseReadingString(string sReading, ref int skipped, string deviceSn, string deviceRev)
        {
            var chunks = sReading.Split('|');
            // Checked before the status, so non-glucose records never count as skipped.
            if(!string.Equals(chunks[2], "^^^Glucose", StringComparison.Ordinal))
            {
                // skip this chunk as it is not a glucose value
                return null;
            }

            // Result status (chunk[8]) equal to E (edited)
            // needs to be skipped

            if(string.Equals(chunks[8], "E", StringComparison.Ordinal))
            {
                // Counting in skipped is the only difference the caller sees between an edited
                // result and a non-glucose record.
                skipped++;
                return null;
            }

            // Only checked in debug builds; the later reads of fields 7 and 11 need at least
            // twelve fields.
            Debug.Assert(chunks.Length == 12, "chunks.Length == 12");

            var reading = new SingleReading();
            reading.OriginalUnit = chunks[4];
            // mmol/L values are converted to mg/dL for Value, keeping the meter's number in
            // OriginalValue and the truncated integer in OldValue.
            if(string.Equals(chunks[4], "mmol/L^P", StringComparison.Ordinal))
            {
                reading.OriginalValue=decimal.Parse(chunks[3], CultureInfo.InvariantCulture);
                var converted= MetricConversionsService.Convert(reading.OriginalValue, Metrics.BloodGlucose, Units.MG_DL);
                reading.Value = converted;
                reading.OldValue = (int)converted;
            }
            else if(string.Equals(chunks[4], "mg/dL^P", StringComparison.Ordinal))
            {
                // mg/dL values must be integers, or int.Parse throws FormatException.
                var value = int.Parse(chunks[3], CultureInfo.InvariantCulture);
                reading.Value = value;
                reading.OriginalValue = decimal.Parse(chunks[3], CultureInfo.InvariantCulture);
                reading.OldValue = value;
            }
            else
            {
                // Unit strings must match exactly; anything else aborts with an exception.
                throw new Exception("Device is not supported.");
            }

            // E.g. 199609190745
            var ts = chunks[11];
            // Field 11 is split into a four-digit year and two-digit month, day, hour and minute,
            // with seconds fixed at zero; a value shorter than twelve characters throws.
            var dt = new DateTime(int.Parse(ts.Substring(0, 4)),
                                  int.Parse(ts.Substring(4, 2)),
                                  int.Parse(ts.Substring(6, 2)),
                                  int.Parse(ts.Substring(8, 2)),
                                  int.Parse(ts.Substring(10, 2)),
                                  0);
            // Unlike the Onyx parser, the whole field is matched as one code and assigned rather
            // than combined with OR. Only a single flag is ever set, and a combined value such as
            // "A/B" sets none.
            if(!string.IsNullOrEmpty(chunks[7]))
            {
                // Result flags (chunk[7]) may contain following values:
                // A - after meal, B - before meal, D - other marker
                switch (chunks[7])
                {
                    case "A": reading.Flags = SingleReadingFlags.PostMeal; break;
                    case "B": reading.Flags = SingleReadingFlags.PreMeal; break;
                    case "D": reading.Flags = SingleReadingFlags.Logbook; break;
                }
            }

            reading.Timestamp = dt;
            reading.DeviceSN = deviceSn;
            reading.DeviceRevision = deviceRev;
            return reading;
        }
    }
}
