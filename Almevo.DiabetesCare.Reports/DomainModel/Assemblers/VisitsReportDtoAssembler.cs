/*
 * Builds a VisitReportDto for one patient from a collection of visit comments, optionally joined
 * with glucose readings and day intervals. Translate fills the patient header, turns each interval
 * into a column heading and then emits rows per visit: one row for each day on which some interval
 * holds readings linked to that visit, or a single row with HasReadings false. All rows of one
 * visit repeat that visit's date, BMI, lab results and comment text, built as HTML fragments by
 * the private helpers. One ReadingsIntervalsDecorator is loaded with the intervals once and reused
 * for every visit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Intervals.PresentationModels;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions;
using Almevo.DiabetesCare.Reports.DomainModel.Enums;

namespace Almevo.DiabetesCare.Reports.DomainModel.Assemblers
{
    public class VisitsReportDtoAssembler
    {
        /// <summary>
        /// Passes null readings and intervals, so the report has no interval columns and each visit
        /// yields exactly one row with HasReadings false.
        /// </summary>
        public static VisitReportDto Translate(CommentsCollection visits,
            Patient patient, DateTime? fromDate, DateTime? toDate)
        {
            return Translate(visits, patient, fromDate, toDate, null, null);
        }

        /// <summary>
        /// The patient must be non-null, since its fields are read at once. Visits appear in the
        /// order the collection yields them.
        /// </summary>
        public static VisitReportDto Translate(CommentsCollection visits,
            Patient patient, DateTime? fromDate, DateTime? toDate, ReadingsCollection readings, PatientDayIntervals intervals)
        {
            var dto = new VisitReportDto();
            dto.PatientFullName = patient.FirstName + " " + patient.LastName;
            dto.PatientAddress = GenerateAddress(patient);
            dto.Birthdate = patient.BirthDate.ToShortDateString();

            dto.VisitRowDataItems = new List<VisitRowDataItem>();
            dto.ReportDayIntervals = new List<ReportDayInterval>();

            // The decorator is created even when intervals is null; it is then consulted only if
            // readings were supplied.
            var decorator = new ReadingsIntervalsDecorator();
            if (intervals != null)
            {
                foreach (var interval in intervals)
                    decorator.AddInterval(interval);

                // Headings come from enumerating the decorator, not the raw intervals. For
                // example, a start of 6 h 5 min and an end of 9 h 0 min give the name, a line
                // break, then "06:05 - 09:00".
                foreach (var interval in decorator)
                {
                    dto.ReportDayIntervals.Add(new ReportDayInterval
                        {
                            IntervalName =
                                string.Format("{0}\n{1:D2}:{2:D2} - {3:D2}:{4:D2}", interval.Name, interval.Start.Hours,
                                              interval.Start.Minutes, interval.End.Hours,
                                              interval.End.Minutes)
                        });
                }
            }

            // Equals the number of interval headings, and 0 when intervals is null.
            dto.ColumnsCount = dto.ReportDayIntervals.Count;
            // Numbers visits, not rows: all rows produced for one visit share the same Id, and the
            // counter advances once per visit at the end of the loop.
            int counter = 1;
            foreach (var visit in visits)
            {
                // Cleared before each visit because the decorator is shared across the loop and
                // each visit regroups its own readings.
                decorator.ClearCache();
                if (readings != null)
                {
                    // Holds only the days where at least one interval received a reading linked to
                    // this visit's Id.
                    var items = GenerateReadingsRows(readings, decorator, visit.Id);
                    if (items.Count > 0)
                    {
                        // Visit-level fields are recomputed and copied into every day row, so a
                        // visit with readings on three days shows its BMI, results and comments
                        // three times.
                        foreach (var row in items)
                        {
                            var rowDataItem = new VisitRowDataItem();

                            rowDataItem.VisitDate = visit.Timestamp.ToString("dddd, dd MMMM yyyy");
                            rowDataItem.BMI = GenerateBmi(visit);
                            rowDataItem.Results = GenerateResultsText(visit);
                            rowDataItem.Id = counter;
                            rowDataItem.HasReadings = true;

                            rowDataItem.Comments += GenerateCommentsText(visit);

                            // Seven columns are copied regardless of ColumnsCount; columns past
                            // the number of intervals keep whatever the day row left in them.
                            rowDataItem.Date = row.Date;
                            rowDataItem.Column1 = row.Column1;
                            rowDataItem.Column2 = row.Column2;
                            rowDataItem.Column3 = row.Column3;
                            rowDataItem.Column4 = row.Column4;
                            rowDataItem.Column5 = row.Column5;
                            rowDataItem.Column6 = row.Column6;
                            rowDataItem.Column7 = row.Column7;

                            dto.VisitRowDataItems.Add(rowDataItem);
                        }
                    }
                    else
                    {
                        // Readings were supplied but none fall into an interval for this visit, so
                        // the visit still gets one row, marked as having no readings.
                        var rowDataItem =
                            new VisitRowDataItem
                            {
                                VisitDate = visit.Timestamp.ToString("dddd, dd MMMM yyyy"),
                                BMI = GenerateBmi(visit),
                                Id = counter,
                                HasReadings = false,
                                Results = GenerateResultsText(visit)
                            };

                        rowDataItem.Comments += GenerateCommentsText(visit);

                        dto.VisitRowDataItems.Add(rowDataItem);
                    }
                }
                else
                {
                    // No readings collection at all: one plain row per visit.
                    var rowDataItem = new VisitRowDataItem();
                    rowDataItem.VisitDate = visit.Timestamp.ToString("dddd, dd MMMM yyyy");
                    rowDataItem.BMI = GenerateBmi(visit);
                    rowDataItem.Results = GenerateResultsText(visit);
                    rowDataItem.Comments += GenerateCommentsText(visit);
                    rowDataItem.Id = counter;
                    rowDataItem.HasReadings = false;

                    dto.VisitRowDataItems.Add(rowDataItem);
                }
                counter++;
            }

            // A missing bound becomes the localized "not selected" text; present bounds use the
            // current culture's short date format.
            dto.FromDate = fromDate.HasValue ? fromDate.Value.ToShortDateString() : LocalizedTechnicalTextsService.Loc("TxtNotSelected");
            dto.ToDate = toDate.HasValue ? toDate.Value.ToShortDateString() : LocalizedTechnicalTextsService.Loc("TxtNotSelected");
            return dto;
        }

        /// <summary>
        /// Divides the weight by the square of the height converted from centimetres to metres and
        /// rounds to one decimal. For example, "70" and 175 give 70 / 1.75² = 22.857, shown as
        /// 22.9. Returns "-" when either value is missing; a weight string that cannot be parsed
        /// throws FormatException, and a height of 0 gives an infinite quotient whose conversion to
        /// decimal throws OverflowException.
        /// </summary>
        private static string GenerateBmi(PatientComment visit)
        {
            if (visit.Height.HasValue && !string.IsNullOrEmpty(visit.BodyWeight))
            {
                // Parsed with the invariant culture, so a dot is the decimal separator whatever
                // the current culture is.
                double weight = double.Parse(visit.BodyWeight, System.Globalization.CultureInfo.InvariantCulture);
                double height = visit.Height.Value;
                return ((decimal)Math.Round(weight / Math.Pow(height / 100, 2), 1)).ToString();
            }
            return "-";
        }

        /// <summary>
        /// Appends up to four sections in a fixed order (education, physical examination,
        /// recommendations, comments), each as a bold localized heading, a line break, the text and
        /// two more breaks. Empty fields are skipped, so a visit with none yields an empty string.
        /// </summary>
        private static string GenerateCommentsText(PatientComment visit)
        {
            var result = "";
            if (!string.IsNullOrEmpty(visit.Edukacja))
                result += string.Format("<b>" + LocalizedTechnicalTextsService.Loc("VisitEducation") + "</b><br />{0}<br /><br />", visit.Edukacja);

            if (!string.IsNullOrEmpty(visit.BadaniaPrzedmiotowe))
                result += string.Format("<b>" + LocalizedTechnicalTextsService.Loc("VisitResearch") + "</b><br />{0}<br /><br />", visit.BadaniaPrzedmiotowe);

            if (!string.IsNullOrEmpty(visit.Zalecenia))
                result += string.Format("<b>" + LocalizedTechnicalTextsService.Loc("VisitRecommendations") + "</b><br />{0}<br /><br />", visit.Zalecenia);

            if (!string.IsNullOrEmpty(visit.CommentBody))
                result += string.Format("<b>" + LocalizedTechnicalTextsService.Loc("VisitDescriptionAndComments") + "</b><br />{0}<br /><br />", visit.CommentBody);

            return result;
        }

        /// <summary>
        /// Concatenates one HTML fragment per non-empty lab field: a localized label, then in bold
        /// the value converted for display and the unit name currently configured for that metric,
        /// followed by four non-breaking spaces as a separator. Returns an empty string when every
        /// field is empty.
        /// </summary>
        private static string GenerateResultsText(PatientComment visit)
        {
            string result = !string.IsNullOrEmpty(visit.BloodPressure1) ? LocalizedTechnicalTextsService.Loc("VisitBloodSystolicPressure") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.BloodPressure1, Metrics.Pressure) + " " + GetUnitName(Metrics.Pressure) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.BloodPressure2) ? LocalizedTechnicalTextsService.Loc("VisitBloodDiastolicPressure") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.BloodPressure2, Metrics.Pressure) + " " + GetUnitName(Metrics.Pressure) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.BodyWeight) ? LocalizedTechnicalTextsService.Loc("VisitBodyWeight") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.BodyWeight, Metrics.Weight) + " " + GetUnitName(Metrics.Weight) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.GlikemiaPrzygodna) ? LocalizedTechnicalTextsService.Loc("VisitGlycemiaPrzygodna") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.GlikemiaPrzygodna, Metrics.BloodGlucose) + " " + GetUnitName(Metrics.BloodGlucose) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            // HbA1C is the only value shown unconverted, with a fixed percent sign instead of a
            // configured unit.
            result += !string.IsNullOrEmpty(visit.HbA1C) ? LocalizedTechnicalTextsService.Loc("VisitHbA1c") + " <b>" + visit.HbA1C + " %</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.Kreatynina) ? LocalizedTechnicalTextsService.Loc("VisitCreatinine") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.Kreatynina, Metrics.Creatinine) + " " + GetUnitName(Metrics.Creatinine) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            // GFR and MDRD are converted under different metrics, so each may show a different
            // unit.
            result += !string.IsNullOrEmpty(visit.GFR) ? LocalizedTechnicalTextsService.Loc("VisitGFR") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.GFR, Metrics.CockcroftGaultFiltration) + " " + GetUnitName(Metrics.CockcroftGaultFiltration) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.MDRD) ? LocalizedTechnicalTextsService.Loc("VisitMDRD") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.MDRD, Metrics.Filtration) + " " + GetUnitName(Metrics.Filtration) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.Cholesterol) ? LocalizedTechnicalTextsService.Loc("VisitCholesterol") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.Cholesterol, Metrics.Cholesterol) + " " + GetUnitName(Metrics.Cholesterol) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            // HDL and LDL reuse the total cholesterol metric and unit.
            result += !string.IsNullOrEmpty(visit.HDL) ? LocalizedTechnicalTextsService.Loc("VisitHDL") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.HDL, Metrics.Cholesterol) + " " + GetUnitName(Metrics.Cholesterol) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.LDL) ? LocalizedTechnicalTextsService.Loc("VisitLDL") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.LDL, Metrics.Cholesterol) + " " + GetUnitName(Metrics.Cholesterol) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.Triglicerydy) ? LocalizedTechnicalTextsService.Loc("VisitTriglycerides") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.Triglicerydy, Metrics.Triglycerides) + " " + GetUnitName(Metrics.Triglycerides) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.Sod) ? LocalizedTechnicalTextsService.Loc("VisitSodium") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.Sod, Metrics.Sodium) + " " + GetUnitName(Metrics.Sodium) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.Potas) ? LocalizedTechnicalTextsService.Loc("VisitPotassium") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.Potas, Metrics.Potassium) + " " + GetUnitName(Metrics.Potassium) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.Wapn) ? LocalizedTechnicalTextsService.Loc("VisitCalcium") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.Wapn, Metrics.Calcium) + " " + GetUnitName(Metrics.Calcium) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";
            result += !string.IsNullOrEmpty(visit.Fosorany) ? LocalizedTechnicalTextsService.Loc("VisitPhosphorus") + " <b>" + MetricConversionsService.ConvertForReadOnly(visit.Fosorany, Metrics.Phosphorus) + " " + GetUnitName(Metrics.Phosphorus) + "</b>&nbsp;&nbsp;&nbsp;&nbsp;" : "";

            return result;
        }

        /// <summary>
        /// For each day, keeps only readings whose comment Id equals visitId, converts their values
        /// to the display glucose unit, and lets the decorator split them into intervals. Each
        /// interval's values, joined with ", ", fill column 1, 2 and so on in enumeration order;
        /// for example readings 110 and 95 in the first interval make Column1 "110, 95". A reading
        /// with a null Comment throws NullReferenceException.
        /// </summary>
        private static List<MeasurementDataItem> GenerateReadingsRows(ReadingsCollection readings, ReadingsIntervalsDecorator decorator, Guid visitId)
        {
            List<MeasurementDataItem> items = new List<MeasurementDataItem>();

            foreach (var day in readings)
            {
                // A new SingleDayReadings is built even for days with no matching readings; such
                // days are dropped later.
                var dayReadings = new SingleDayReadings(day.Day);
                foreach (var reading in day.Where(r => r.Comment.Id == visitId).ToList())
                {
                    dayReadings.Add(new SingleReading(reading.Timestamp, MetricConversionsService.ConvertForReadOnly(reading.Value, Metrics.BloodGlucose), reading.Flags, reading.DeviceSN, reading.DeviceRevision));
                }
                var decorated = decorator.ForDay(dayReadings);
                var item = new MeasurementDataItem { Date = day.Day.ToString("dd MMMM yyyy") };
                int index = 1;
                bool nonEmptyRows = false;
                foreach (var pair in decorated)
                {
                    // Values are turned into text with the current culture's number format.
                    var values = pair.Value.Select(s => s.Value.ToString()).ToArray();
                    var measurement = string.Join(", ", values);
                    item.SetMeasurement(index, measurement);
                    index++;
                    // An interval with no readings still advances the column index, so columns
                    // stay aligned with the headings.
                    if (values.Length != 0)
                        nonEmptyRows = true;
                }
                if (nonEmptyRows)
                    items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Starts with the street and adds lines separated by "\n". The zip code appears only
        /// together with a city; a zip code without a city is left out. PESEL and phone lines are
        /// added only when non-empty.
        /// </summary>
        private static string GenerateAddress(Patient patient)
        {
            var builder = new StringBuilder();
            builder.Append(patient.Street);

            if (!string.IsNullOrEmpty(patient.ZipCode) && !string.IsNullOrEmpty(patient.City))
                builder.AppendFormat("\n{0}, {1}", patient.ZipCode, patient.City);
            else if (!string.IsNullOrEmpty(patient.City))
                builder.AppendFormat("\n{0}", patient.City);

            if (!string.IsNullOrEmpty(patient.PESEL))
                builder.AppendFormat("\nPesel: {0}", patient.PESEL);

            if (!string.IsNullOrEmpty(patient.PhoneNumber))
                builder.AppendFormat("\nTel: {0}", patient.PhoneNumber);
            return builder.ToString();
        }

        /// <summary>
        /// Looks up the resource key of the unit currently selected for the metric in the global
        /// metrics configuration, then localizes it.
        /// </summary>
        private static string GetUnitName(Metrics metric)
        {
            return LocalizedTechnicalTextsService.Loc(GlobalizationService.MetricsConfig.GetCurrentUnitNameResourceKey(metric));
        }
    }
}
