/*
 * Carries visit rows and patient header values to the visit report overloads. ColumnsCount and
 * ReportDayIntervals are read only for ReadingsByVisitsReport.
 */
using System.Collections.Generic;

namespace Almevo.DiabetesCare.Reports
{
    public class VisitReportDto
    {
        public List<VisitRowDataItem> VisitRowDataItems { get; set; }

        public string PatientFullName { get; set; }

        public string PatientAddress { get; set; }
        public string Birthdate { get; set; }

        public List<ReportDayInterval> ReportDayIntervals { get; set; }

        public int ColumnsCount { get; set; }

        public string FromDate { get; set; }

        public string ToDate { get; set; }
    }
}
