/*
 * Builds a ReportDto for a patient's glucose report from grouped readings, day intervals, value
 * norms and an optional date range. Two convenience overloads choose which report sections are
 * visible and call the full Translate. Translate walks each day's readings through a
 * ReadingsIntervalsDecorator, which splits them by day interval. Each reading feeds the table
 * rows, the day, week and trend chart points and the per-device summary. Afterwards it computes
 * norm-band percentages, min/max/average and the patient header texts. The helpers only write into
 * the dictionaries and builder they are handed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Extensions;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;
using Almevo.DiabetesCare.DomainModel.Intervals.PresentationModels;
using Almevo.DiabetesCare.DomainModel.Norms.Entities;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions;
using Almevo.DiabetesCare.Reports.DomainModel.Entities;
using Almevo.DiabetesCare.Reports.DomainModel.Enums;
using MetricsEnum = Almevo.DiabetesCare.Globalization.MetricsLocalization.Metrics;

namespace Almevo.DiabetesCare.Reports.DomainModel.Assemblers
{
    public static class ReportDtoAssembler
    {
        /// <summary>
        /// Monday-first weekday labels, indexed 0..6 by the day index computed inside Translate.
        /// Being a static readonly field, the labels are looked up once at type initialization and
        /// reused for every report.
        /// </summary>
        private static readonly string[] _weekDays = new[] { LocalizedTechnicalTextsService.Loc("TxtMon"), LocalizedTechnicalTextsService.Loc("TxtTu"),
                                                      LocalizedTechnicalTextsService.Loc("TxtWed"), LocalizedTechnicalTextsService.Loc("TxtThu"),
                                                      LocalizedTechnicalTextsService.Loc("TxtFr"), LocalizedTechnicalTextsService.Loc("TxtSat"),
                                                      LocalizedTechnicalTextsService.Loc("TxtSun")
                                                    };

        /// <summary>
        /// Turns every section on: statistics, day, week and trend charts, results table, pie
        /// chart, bar chart and devices summary.
        /// </summary>
        public static ReportDto Translate(ReadingsCollection readings, PatientDayIntervals intervals, Patient patient, ValuesNorm norms, DateTime? fromDate, DateTime? toDate)
        {
            return Translate(readings, intervals, patient, norms, fromDate, toDate, true, true, true, true, true, true, true, true);
        }

        /// <summary>
        /// Maps a main chart type to the visibility flags, in the order statistics, day, week,
        /// trend, results, pie, bar, devices. Each chart type turns on only its own main chart,
        /// plus statistics and the four lower sections. Any other enum value throws
        /// NotImplementedException.
        /// </summary>
        public static ReportDto Translate(ReadingsCollection readings, PatientDayIntervals intervals, Patient patient, ValuesNorm norms, DateTime? fromDate, DateTime? toDate, MainChartType chartType)
        {
            switch (chartType)
            {
                case MainChartType.TrendChart: return Translate(readings, intervals, patient, norms, fromDate, toDate, true, false, false, true, true, true, true, true);
                case MainChartType.DayChart: return Translate(readings, intervals, patient, norms, fromDate, toDate, true, true, false, false, true, true, true, true);
                case MainChartType.WeekChart: return Translate(readings, intervals, patient, norms, fromDate, toDate, true, false, true, false, true, true, true, true);
                default: throw new NotImplementedException("Unknown Main Chart Type");
            }
        }

        /// <summary>
        /// The boolean flags only set the Visible properties; every collection and statistic is
        /// computed whatever the flags are. The caller's intervals object is modified: its
        /// Intervals list is reversed and then replaced by a sorted copy.
        /// </summary>
        public static ReportDto Translate(ReadingsCollection readings, PatientDayIntervals intervals, Patient patient, ValuesNorm norms, DateTime? fromDate, DateTime? toDate,
                                          bool statistics, bool daychart, bool weekchart, bool trend, bool results, bool piechart, bool barchart, bool devicesSummary)
        {
            // The decorator receives the intervals in their incoming order. That order is also the
            // order used later to build ReportDayIntervals.
            var intervalsMapper = new ReadingsIntervalsDecorator();

            foreach (var dayInterval in intervals)
                intervalsMapper.AddInterval(dayInterval);

            // Reverses the caller's list in place by swapping mirrored pairs; with an odd count
            // the middle element stays put. The stable OrderBy below sets the final order, so the
            // reversal only shows among intervals sharing the same Start.
            for (int i = 0; i < intervals.Intervals.Count / 2; i++)
            {
                var temp = intervals.Intervals[intervals.Intervals.Count - i - 1];
                intervals.Intervals[intervals.Intervals.Count - i - 1] = intervals.Intervals[i];
                intervals.Intervals[i] = temp;
            }

            // Views the collection as single readings for the LINQ counts further down, while the
            // foreach below walks it as per-day groups.
            IEnumerable<SingleReading> allReadings = readings;
            intervals.Intervals = intervals.Intervals.OrderBy(i => i.Start).ToList();

            var reportDto = new ReportDto { DayChartItems = new List<DayChartItem>(), WeekChartItems = new List<WeekChartItem>(), };

            reportDto.ColumnChartVisible = barchart;
            reportDto.DayChartVisible = daychart;
            reportDto.WeekChartVisible = weekchart;
            reportDto.TableResultsVisible = results;
            reportDto.StatisticsVisible = statistics;
            reportDto.TrendChartVisible = trend;
            reportDto.PieChartVisible = piechart;
            reportDto.DevicesSummaryVisible = devicesSummary;

            reportDto.TrendItems = new List<ReportTrendItem>();

            var measurementDataItems = new List<MeasurementDataItem>();
            var allMeasurements = new List<decimal>();
            var visitsList = new Dictionary<string, List<Guid>>();
            var devicesDetails = new Dictionary<string, DeviceSummaryItem>();

            foreach (var readingsGroup in readings)
            {
                var daySegmentedResults = intervalsMapper.ForDay(readingsGroup);
                // The date uses the current culture's abbreviated month name.
                var dayMeasurementItem = new MeasurementDataItem { Date = readingsGroup.Day.ToString("dd MMM yyyy") };
                // Table columns are 1-based and follow the decorator's interval order for that
                // day.
                var intIterator = 1;
                foreach (var intervalSet in daySegmentedResults)
                {
                    // Converted values of one interval, joined with ", " into one table cell.
                    var intervalEntry = string.Join(", ", intervalSet.Value.Select(s => MetricConversionsService.ConvertForReadOnly(s.Value, MetricsEnum.BloodGlucose).ToString()).ToArray());
                    // Raw, unconverted values are collected here; conversion is applied only when
                    // the statistics are written at the end.
                    allMeasurements.AddRange(intervalSet.Value.Select(s => s.Value));
                    dayMeasurementItem.SetMeasurement(intIterator, intervalEntry);
                    intIterator++;
                    foreach (var singleMeasurement in intervalSet.Value)
                    {
                        var measurementValue = MetricConversionsService.ConvertForReadOnly(singleMeasurement.Value, MetricsEnum.BloodGlucose);
                        BuildDeviceSummary(visitsList, devicesDetails, singleMeasurement);
                        reportDto.DayChartItems.Add(new DayChartItem
                                           {
                                               Time = new TimeSpan(singleMeasurement.Timestamp.TimeOfDay.Hours, singleMeasurement.Timestamp.TimeOfDay.Minutes, singleMeasurement.Timestamp.TimeOfDay.Seconds),
                                               Value = measurementValue,
                                               IntervalName = intervalSet.Key.Name,
                                               Date = singleMeasurement.Timestamp
                                           });

                        reportDto.TrendItems.Add(new ReportTrendItem(singleMeasurement.Timestamp, measurementValue));

                        // Shifts .NET's Sunday-first numbering to Monday-first: Sunday (0) becomes
                        // 6, Monday (1) becomes 0 and Saturday (6) becomes 5. The result matches
                        // the order of the weekday labels.
                        var dayOfWeek = singleMeasurement.Timestamp.DayOfWeek == DayOfWeek.Sunday ? (int)singleMeasurement.Timestamp.DayOfWeek + 6 : ((int)singleMeasurement.Timestamp.DayOfWeek) - 1;
                        reportDto.WeekChartItems.Add(new WeekChartItem
                                            {
                                                Date = new DateTime(2013, 06, 10 + dayOfWeek, singleMeasurement.Timestamp.Hour, singleMeasurement.Timestamp.Minute, singleMeasurement.Timestamp.Second),
                                                DayOfWeek = dayOfWeek,
                                                Time = new TimeSpan(dayOfWeek, singleMeasurement.Timestamp.TimeOfDay.Hours, singleMeasurement.Timestamp.TimeOfDay.Minutes, singleMeasurement.Timestamp.TimeOfDay.Seconds),
                                                Value = measurementValue,
                                                DayOfWeekName = _weekDays[dayOfWeek]
                                            });
                    }
                }
                measurementDataItems.Add(dayMeasurementItem);
            }

            // One entry per distinct DeviceSN key, built by BuildDeviceSummary.
            reportDto.DevicesSummary = devicesDetails.Values.ToList();

            foreach (var trendItem in reportDto.TrendItems)
            {
                // Minutes since midnight, e.g. 14:35 gives 875.
                trendItem.Tick = trendItem.Date.Hour * 60 + trendItem.Date.Minute;
            }

            reportDto.TrendItems = reportDto.TrendItems.OrderBy(v => v.Date).ToList();
            // Sorted by time of day only, so points from all dates interleave on one daily axis.
            reportDto.DayChartItems = reportDto.DayChartItems.OrderBy(v => v.Time).ToList();
            reportDto.PatientAddress = GenerateAddress(patient);

            // Denominator for all four shares below: every reading not flagged Fasting, including
            // PreMeal ones.
            var recordsCount = allReadings.Count(sr => !sr.Flags.HasFlag(SingleReadingFlags.Fasting));

            // Uses int arithmetic for 100 * count, then divides as double and rounds with
            // Math.Round's default banker's rounding. Example: 3 high readings out of 20 gives 300
            // / 20 = 15; 5 out of 40 gives 12.5, which rounds to 12.
            int highPercentageShare = (int)Math.Round(100 * allReadings.Count(r => !EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.Fasting) && !EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.PreMeal) && r.Value > norms.High) / (double)recordsCount);
            int lowPercentageShare = (int)Math.Round(100 * allReadings.Count(r => !EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.Fasting) && !EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.PreMeal) && r.Value < norms.Low) / (double)recordsCount);
            // The pre-meal shares count readings flagged Fasting or PreMeal against the pre-meal
            // norms, but divide by the same recordsCount.
            int highPreMealShare = (int)Math.Round(100 * allReadings.Count(r => (EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.Fasting) || EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.PreMeal)) && r.Value > norms.PreMealHigh) / (double)recordsCount);
            int lowPreMealShare = (int)Math.Round(100 * allReadings.Count(r => (EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.Fasting) || EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.PreMeal)) && r.Value < norms.PreMealLow) / (double)recordsCount);

            // Norm labels are converted to the display unit and prefixed with < or >.
            reportDto.NormLow = string.Format("< {0}", MetricConversionsService.ConvertForReadOnly(norms.Low, MetricsEnum.BloodGlucose));
            reportDto.NormHigh = string.Format("> {0}", MetricConversionsService.ConvertForReadOnly(norms.High, MetricsEnum.BloodGlucose));
            reportDto.NormPreMealLow = string.Format("< {0}", MetricConversionsService.ConvertForReadOnly(norms.PreMealLow, MetricsEnum.BloodGlucose));
            reportDto.NormPreMealHigh = string.Format("> {0}", MetricConversionsService.ConvertForReadOnly(norms.PreMealHigh, MetricsEnum.BloodGlucose));

            var measurementPercentageShares = new List<MeasurementPercentageShare>
                                                  {
                                                      // Generally speaking, inner result interval is always assigned to pre-meal measures, we don't want to have three different forms of a text for this file...
                                                     new MeasurementPercentageShare { LevelName = LocalizedTechnicalTextsService.Loc("TxtLow"), PercentageShare = lowPercentageShare},
                                                     new MeasurementPercentageShare { LevelName = LocalizedTechnicalTextsService.Loc("TxtTarget"), PercentageShare = (100 - (highPercentageShare + lowPercentageShare))},
                                                     new MeasurementPercentageShare { LevelName = LocalizedTechnicalTextsService.Loc("TxtHi"), PercentageShare = highPercentageShare },
                                                     new MeasurementPercentageShare { LevelName = LocalizedTechnicalTextsService.Loc("TxtPreMealLow"), PercentageShare = lowPreMealShare },
                                                     new MeasurementPercentageShare { LevelName = LocalizedTechnicalTextsService.Loc("TxtPreMealTarget"), PercentageShare = (100 - (highPreMealShare + lowPreMealShare)) },
                                                     new MeasurementPercentageShare { LevelName = LocalizedTechnicalTextsService.Loc("TxtPreMealHi"), PercentageShare = highPreMealShare },
                                                  };

            // One table column per day interval, matching the 1-based columns filled by
            // SetMeasurement.
            reportDto.ColumnsCount = intervals.Intervals.Count;

            reportDto.ReportDayIntervals = new List<ReportDayInterval>();
            foreach (var interval in intervalsMapper)
            {
                // Label is the interval name, a line break, then a zero-padded range, e.g.
                // "Morning\n06:00 - 09:30".
                reportDto.ReportDayIntervals.Add(new ReportDayInterval { IntervalName = string.Format("{0}\n{1:D2}:{2:D2} - {3:D2}:{4:D2}", interval.Name, interval.Start.Hours, interval.Start.Minutes, interval.End.Hours, interval.End.Minutes) });
            }

            reportDto.Birthdate = patient.BirthDate.ToShortDateString();
            reportDto.MeasurementsCount = allMeasurements.Count;
            // DefaultIfEmpty makes an empty report yield 0 instead of throwing. The average is
            // converted first and then rounded to one decimal place.
            reportDto.MeasurementsAvg = Math.Round(MetricConversionsService.ConvertForReadOnly(allMeasurements.DefaultIfEmpty().Average(), MetricsEnum.BloodGlucose), 1);
            reportDto.MeasurementsMax = MetricConversionsService.ConvertForReadOnly(allMeasurements.DefaultIfEmpty().Max(), MetricsEnum.BloodGlucose);
            reportDto.MeasurementsMin = MetricConversionsService.ConvertForReadOnly(allMeasurements.DefaultIfEmpty().Min(), MetricsEnum.BloodGlucose);
            reportDto.PatientFullName = patient.FirstName + " " + patient.LastName;
            reportDto.MeasurementsPercentageShare = measurementPercentageShares;
            reportDto.MeasurementDataItems = measurementDataItems;
            // Without a date, the localized "not selected" text is shown.
            reportDto.FromDate = fromDate.HasValue ? fromDate.Value.ToShortDateString() : LocalizedTechnicalTextsService.Loc("TxtNotSelected");
            reportDto.ToDate = toDate.HasValue ? toDate.Value.ToShortDateString() : LocalizedTechnicalTextsService.Loc("TxtNotSelected");

            return reportDto;
        }

        /// <summary>
        /// Keeps visitsList and devicesDetails keyed alike by serial number, with a null DeviceSN
        /// mapped to "". The first reading of a device creates its item with one visit and one
        /// result. Later readings add a result, add a visit only for a comment id not seen before,
        /// and widen the from/to timestamps. Example: readings with comments A, A and none give
        /// ResultsCount 3 and VisitsCount 2.
        /// </summary>
        private static void BuildDeviceSummary(Dictionary<string, List<Guid>> visitsList, Dictionary<string, DeviceSummaryItem> devicesDetails, SingleReading singleReading)
        {
            string devSN = singleReading.DeviceSN ?? "";
            // Readings without a comment share Guid.Empty, so together they count as a single
            // visit per device.
            var vid = singleReading.Comment == null ? Guid.Empty : singleReading.Comment.Id;

            if (!visitsList.ContainsKey(devSN))
            {
                visitsList.Add(devSN, new List<Guid> { vid });
                devicesDetails.Add(devSN, new DeviceSummaryItem
                {
                    DeviceSn = singleReading.DeviceSerialNumber,
                    DeviceName = DeviceTypeHelper.ToDeviceName(singleReading.GlucometerType),
                    VisitsCount = 1,
                    ResultsCount = 1,
                    DateTimeFromObj = singleReading.Timestamp,
                    DateTimeToObj = singleReading.Timestamp,
                });
            }
            else
            {
                var devDetails = devicesDetails[devSN];
                if (!visitsList[devSN].Contains(vid))
                {
                    devDetails.VisitsCount++;
                    visitsList[devSN].Add(vid);
                }
                devDetails.ResultsCount++;
                if (singleReading.Timestamp < devDetails.DateTimeFromObj) devDetails.DateTimeFromObj = singleReading.Timestamp;
                if (singleReading.Timestamp > devDetails.DateTimeToObj) devDetails.DateTimeToObj = singleReading.Timestamp;
            }
        }

        /// <summary>
        /// Builds a multi-line header: street first, then "zip, city" on a new line when both
        /// exist, or city alone. A zip code without a city is left out. PESEL and phone are added
        /// through localized format strings that take the value as {0}.
        /// </summary>
        private static string GenerateAddress(Patient patient)
        {
            var sb = new StringBuilder();
            sb.Append(patient.Street);

            if (!String.IsNullOrEmpty(patient.ZipCode) && !String.IsNullOrEmpty(patient.City))
            {
                sb.AppendFormat("\n{0}, {1}", patient.ZipCode, patient.City);
            }
            else if (!String.IsNullOrEmpty(patient.City))
            {
                sb.AppendFormat("\n{0}", patient.City);
            }

            if (!String.IsNullOrEmpty(patient.PESEL))
                sb.AppendFormat(LocalizedTechnicalTextsService.Loc("TxtPeselReport"), patient.PESEL);

            if (!String.IsNullOrEmpty(patient.PhoneNumber))
                sb.AppendFormat(LocalizedTechnicalTextsService.Loc("TxtTelReport"), patient.PhoneNumber);

            return sb.ToString();
        }
    }
}
