/*
 * Builds Report Viewer local reports from two kinds of DTO and either prints them through a dialog
 * or renders them to a PDF file. Each public entry point creates a LocalReport and passes it to a
 * private GenerateReport overload. For printing, the LocalReport belongs to a new ReportViewer;
 * for PDF, it is standalone. The overload loads the template for the ReportType, adds the data
 * sources and sets the parameters. The viewer paths then subscribe viewer_RenderingComplete and
 * call RefreshReport, and the print dialog opens from that handler once rendering finishes. The
 * PDF paths render straight to a byte array and write it with ByteArrayToFile, which reports write
 * failures in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using log4net;
using Microsoft.Reporting.WinForms;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Globalization.ReportsLocalization;
using Almevo.DiabetesCare.Reports.DomainModel.Enums;

namespace Almevo.DiabetesCare.Reports
{
    /// <summary>
    /// Generates reports from report templates.
    /// </summary>
    public class ReportGenerator : IReportGenerator, ILocTechRes
    {
        /// <summary>
        /// Shared by all instances; logs rendering, printing and file-write failures.
        /// </summary>
        private static ILog _log = LogManager.GetLogger(typeof(ReportGenerator));

        /// <summary>
        /// Generates instance report, renders it and prints it.
        /// </summary>
        /// <param name="dto">Input Data Transfer Object (DTO) representing the data.</param>
        /// <param name="reportType">Type of the report we want to generate.</param>
        public void GenerateReport(ReportDto dto, ReportType reportType)
        {
            // The viewer is used only to process and print the report, and its LocalReport is
            // filled by the private overload below.
            ReportViewer rv = new ReportViewer();
            rv.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Local;
            LocalReport report = rv.LocalReport;

            // This is not the only time report is generated. We're using Local report, but.
            // There is also another "headless" report, this one is used primarly for creating
            // pdf and other formats, without user interaction(not showing dialog).
            // Parameters, data sources and so on are same, so you have to also
            // fix headless report in seconad method!!
            GenerateReport(report, dto, reportType);

            // Subscribed before RefreshReport so the handler that opens the print dialog is in
            // place when rendering completes.
            rv.RenderingComplete += viewer_RenderingComplete;
            rv.LocalReport.DisplayName = LocalizedTechnicalTextsService.Loc("TxtResultsReport");

            // Starts processing the filled report. Printing continues in viewer_RenderingComplete,
            // not here.
            rv.RefreshReport();
        }

        /// <summary>
        /// Visit counterpart of the method above, with the same order of steps.
        /// </summary>
        public void GenerateReport(VisitReportDto dto, ReportType reportType)
        {
            ReportViewer rv = new ReportViewer();
            rv.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Local;
            LocalReport report = rv.LocalReport;

            GenerateReport(report, dto, reportType);

            rv.RenderingComplete += viewer_RenderingComplete;
            // VisitsReport gets the visit title; every other report type passed here gets the
            // readings-by-visits title.
            rv.LocalReport.DisplayName = reportType == ReportType.VisitsReport
                ? LocalizedTechnicalTextsService.Loc("ReportGeneratorVisitReport")
                : LocalizedTechnicalTextsService.Loc("ReportGeneratorReadingsByVisitsReport");

            rv.RefreshReport();
        }

        /// <summary>
        /// Renders a visit report with no viewer or dialog and writes the PDF bytes to fileName.
        /// FileMode.Create replaces any existing file of that name.
        /// </summary>
        public void GenerateReportPdf(VisitReportDto dto, string fileName, ReportType reportType)
        {
            LocalReport report = new LocalReport();
            GenerateReport(report, dto, reportType);

            string mimeType;
            string encoding;
            string extension;

            string[] streamIds;

            Warning[] warnings;
            // Letter-size page of 8.5 x 11 inches with half-inch margins on every side. The
            // ReportDto overload uses the same settings.
            string deviceInfo =
               "<DeviceInfo>" +
               "  <OutputFormat>PDF</OutputFormat>" +
               "  <PageWidth>8.5in</PageWidth>" +
               "  <PageHeight>11in</PageHeight>" +
               "  <MarginTop>0.5in</MarginTop>" +
               "  <MarginLeft>0.5in</MarginLeft>" +
               "  <MarginRight>0.5in</MarginRight>" +
               "  <MarginBottom>0.5in</MarginBottom>" +
               "</DeviceInfo>";

            string outputFormatParameter = "PDF";
            // Render returns the whole document as one byte array. The mime type, encoding,
            // extension, stream ids and warnings come back as out values and are not used further.
            byte[] bytes = report.Render(outputFormatParameter, deviceInfo, out mimeType, out encoding,
                out extension, out streamIds, out warnings);

            // Write errors do not propagate: ByteArrayToFile logs them, shows a message and
            // returns false.
            ByteArrayToFile(fileName, bytes);
        }

        /// <summary>
        /// The same method used for rendering visit dto
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="reportType"></param>
        /// <param name="fileName"></param>
        public void GenerateReportPdf(ReportDto dto, ReportType reportType, string fileName)
        {
            // Same rendering as the visit PDF method, but the parameter order here is dto,
            // reportType, fileName.
            LocalReport report = new LocalReport();
            GenerateReport(report, dto, reportType);

            string mimeType;
            string encoding;
            string extension;

            string[] streamIds;

            Warning[] warnings;
            string deviceInfo =
               "<DeviceInfo>" +
               "  <OutputFormat>PDF</OutputFormat>" +
               "  <PageWidth>8.5in</PageWidth>" +
               "  <PageHeight>11in</PageHeight>" +
               "  <MarginTop>0.5in</MarginTop>" +
               "  <MarginLeft>0.5in</MarginLeft>" +
               "  <MarginRight>0.5in</MarginRight>" +
               "  <MarginBottom>0.5in</MarginBottom>" +
               "</DeviceInfo>";

            string outputFormatParameter = "PDF";
            byte[] bytes = report.Render(outputFormatParameter, deviceInfo, out mimeType, out encoding,
                out extension, out streamIds, out warnings);

            ByteArrayToFile(fileName, bytes);
        }


        /// <summary>
        /// Loads the report definition and fills data sources and parameters of a visit report.
        /// </summary>
        /// <param name="report"></param>
        /// <param name="dto"></param>
        /// <param name="reportType"></param>
        private void GenerateReport(LocalReport report, VisitReportDto dto, ReportType reportType)
        {
            // The template is chosen by reportType, and every later step fills that loaded
            // template.
            report.LoadReportDefinition(LocalizedReportService.GetReportDefinition(reportType));
            // The name "Visits" must match the data set name declared in the report definition.
            ReportDataSource reportDataSource = new ReportDataSource("Visits", dto.VisitRowDataItems);

            report.DataSources.Add(reportDataSource);

            // Only the readings-by-visits template receives the column count and interval names.
            // The visits template gets just the header parameters below.
            if (reportType == ReportType.ReadingsByVisitsReport)
            {
                report.SetParameters(new ReportParameter("ColumnsCount", dto.ColumnsCount.ToString()));

                // Always sets exactly seven interval parameters, padding with empty strings. With
                // 3 intervals, DayInterval1Name to DayInterval3Name get the names and
                // DayInterval4Name to DayInterval7Name get "". Intervals beyond the seventh are
                // ignored, and ReportDayIntervals must not be null.
                for (int i = 0; i < 7; i++)
                {
                    if (i < dto.ReportDayIntervals.Count)
                        report.SetParameters(new ReportParameter(string.Format("DayInterval{0}Name", i + 1), dto.ReportDayIntervals[i].IntervalName));
                    else
                    {
                        report.SetParameters(new ReportParameter(string.Format("DayInterval{0}Name", i + 1), ""));
                    }
                }
            }
            report.SetParameters(new ReportParameter("PatientAddress", dto.PatientAddress));
            report.SetParameters(new ReportParameter("Birthdate", dto.Birthdate));
            report.SetParameters(new ReportParameter("PatientFullName", dto.PatientFullName));
            report.SetParameters(new ReportParameter("FromDate", dto.FromDate));
            report.SetParameters(new ReportParameter("ToDate", dto.ToDate));
            // The visit count is taken from the row list rather than stored in the DTO, so
            // VisitRowDataItems must not be null.
            report.SetParameters(new ReportParameter("VisitsCount", dto.VisitRowDataItems.Count.ToString()));
        }
        /// <summary>
        /// Loads the report definition and fills data sources and parameters of a results report.
        /// </summary>
        /// <param name="report"></param>
        /// <param name="dto"></param>
        /// <param name="reportType"></param>
        private void GenerateReport(LocalReport report, ReportDto dto, ReportType reportType)
        {
            report.LoadReportDefinition(LocalizedReportService.GetReportDefinition(reportType));

            // Lets the report load images referenced outside the report definition while
            // rendering.
            report.EnableExternalImages = true;

            // Each list is bound under the data set name the template uses.
            ReportDataSource dayChartItems = new ReportDataSource("DayChartItems", dto.DayChartItems);
            ReportDataSource weekChartItems = new ReportDataSource("WeekChartItems", dto.WeekChartItems);
            ReportDataSource devicesSummary = new ReportDataSource("DevicesSummary", dto.DevicesSummary);
            ReportDataSource measurements = new ReportDataSource("Measurements", dto.MeasurementDataItems);
            ReportDataSource measurementsByPercShare = new ReportDataSource("MeasurementsByPercShare", dto.MeasurementsPercentageShare);

            report.DataSources.Add(measurementsByPercShare);
            report.DataSources.Add(measurements);
            report.DataSources.Add(dayChartItems);
            report.DataSources.Add(weekChartItems);
            report.DataSources.Add(devicesSummary);

            ReportDataSource trends = new ReportDataSource("Trends", dto.TrendItems);
            report.DataSources.Add(trends);

            report.DataSources.Add(measurements);

            report.SetParameters(new ReportParameter("PatientFullName", dto.PatientFullName));
            // Numeric values are converted with ToString() and therefore follow the current
            // culture. An average of 5.5 arrives as "5,5" under a culture with a decimal comma.
            report.SetParameters(new ReportParameter("ColumnsCount", dto.ColumnsCount.ToString()));

            report.SetParameters(new ReportParameter("MeasurementsCount", dto.MeasurementsCount.ToString()));
            report.SetParameters(new ReportParameter("MeasurementsAvg", dto.MeasurementsAvg.ToString()));
            report.SetParameters(new ReportParameter("MeasurementsMax", dto.MeasurementsMax.ToString()));
            report.SetParameters(new ReportParameter("MeasurementsMin", dto.MeasurementsMin.ToString()));
            report.SetParameters(new ReportParameter("PatientAddress", dto.PatientAddress));
            report.SetParameters(new ReportParameter("Birthdate", dto.Birthdate));
            report.SetParameters(new ReportParameter("NormLow", dto.NormLow));
            report.SetParameters(new ReportParameter("NormHigh", dto.NormHigh));
            report.SetParameters(new ReportParameter("NormPreMealLow", dto.NormPreMealLow));
            report.SetParameters(new ReportParameter("NormPreMealHigh", dto.NormPreMealHigh));
            report.SetParameters(new ReportParameter("FromDate", dto.FromDate));
            report.SetParameters(new ReportParameter("ToDate", dto.ToDate));

            // EconomicReport receives none of these eight visibility flags. Every other type gets
            // all eight as the "True" or "False" strings produced by bool.ToString().
            if (reportType != ReportType.EconomicReport)
            {
            report.SetParameters(new ReportParameter("TrendChartVisible", dto.TrendChartVisible.ToString()));
            report.SetParameters(new ReportParameter("TableResultsVisible", dto.TableResultsVisible.ToString()));
            report.SetParameters(new ReportParameter("StatisticsVisible", dto.StatisticsVisible.ToString()));
            report.SetParameters(new ReportParameter("ColumnChartVisible", dto.ColumnChartVisible.ToString()));
            report.SetParameters(new ReportParameter("DayChartVisible", dto.DayChartVisible.ToString()));
            report.SetParameters(new ReportParameter("WeekChartVisible", dto.WeekChartVisible.ToString()));
            report.SetParameters(new ReportParameter("PieChartVisible", dto.PieChartVisible.ToString()));
            report.SetParameters(new ReportParameter("DevicesSummaryVisible", dto.DevicesSummaryVisible.ToString()));
            }

            // Same seven-slot padding as the visit report: missing names become "", names beyond
            // the seventh are ignored, and ReportDayIntervals must not be null.
            for (int i = 0; i < 7; i++)
            {
                if (i < dto.ReportDayIntervals.Count)
                    report.SetParameters(new ReportParameter(string.Format("DayInterval{0}Name", i + 1), dto.ReportDayIntervals[i].IntervalName));
                else
                {
                    report.SetParameters(new ReportParameter(string.Format("DayInterval{0}Name", i + 1), ""));
                }
            }
        }

        /// <summary>
        /// Function called after rendering is complete
        /// </summary>
        /// <param name="sender">Object who raised this event as a sender</param>
        /// <param name="e">Argument for event rendering</param>
        private void viewer_RenderingComplete(object sender, RenderingCompleteEventArgs e)
        {
            try
            {
                // A rendering error is only logged. The print dialog is still opened afterwards.
                if (e.Exception != null)
                {
                    _log.Error("Error after rendering complete:" + e.Exception.Message, e.Exception);
                }
                ((ReportViewer) sender).PrintDialog();
            }
            catch (Win32Exception ex)
            {
                // The most common cause of Win32Exception is cancelling print dialog.
                // Phrase in catch it's been found at the following link:
                // https://connect.microsoft.com/VisualStudio/feedback/details/455433/catching-win32-exceptions-arising-from-cancelling-a-print-operation-when-using-localreport-printtopen
                _log.Error("Win32 Error while trying to open PrintDialog", ex);
                // The localized text receives the exception message in its {0} placeholder.
                MessageBox.Show(
                    string.Format(LocalizedTechnicalTextsService.Loc(this, "TxtReportPrintError"),
                    ex.Message), "GlucoContro", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                _log.Error("Other Error while trying to open PrintDialog", ex);
                // Any other failure is shown with the full exception text, including its stack
                // trace.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Returns true once the whole array has been written. On any failure, such as a path that
        /// cannot be opened or a null array, it logs the error, shows a localized message
        /// containing the exception text and returns false instead of throwing.
        /// </summary>
        public bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
        {
            try
            {
                // Open file for writing, closed also when the write fails
                using (FileStream  _FileStream =
                   new FileStream(_FileName, FileMode.Create,
                                    FileAccess.Write))
                {
                    // Writes a block of bytes to this stream using data from
                    // a byte array.
                    _FileStream.Write(_ByteArray, 0, _ByteArray.Length);
                }

                return true;
            }
            catch (Exception _Exception)
            {
                // Error: the user is told that the file was not written
                _log.Error("Error while writing the report file", _Exception);
                MessageBox.Show(string.Format(
                        LocalizedTechnicalTextsService.Loc(this, "TxtSaveErrorOcc"),
                        _Exception.Message));
            }

            // error occured, return false
            return false;
        }

        /// <summary>
        /// Builds a new dictionary on each call, mapping each of the five template names in the
        /// ReportsTemplates namespace to its ReportType. The enum values are stored boxed as
        /// object.
        /// </summary>
        public static Dictionary<string, object> GetReportsDictionary()
        {
            Dictionary<string, object> reportsDictionary = new Dictionary<string, object>
                {
                    {"Almevo.DiabetesCare.Reports.ReportsTemplates.ColumnChartReportTemplate.rdlc", ReportType.ColumnChartReport},
                    {"Almevo.DiabetesCare.Reports.ReportsTemplates.EconomicChartReportTemplate.rdlc", ReportType.EconomicReport},
                    {"Almevo.DiabetesCare.Reports.ReportsTemplates.PieChartReportTemplate.rdlc", ReportType.PieChartReport},
                    {"Almevo.DiabetesCare.Reports.ReportsTemplates.ReadingsByVisitsReport.rdlc", ReportType.ReadingsByVisitsReport},
                    {"Almevo.DiabetesCare.Reports.ReportsTemplates.VisitsReportTemplate.rdlc", ReportType.VisitsReport},
                };
            return reportsDictionary;
        }
    }
}
