/*
 * Declares how report data is rendered for a given ReportType, either directly or into a PDF file;
 * the two PDF overloads take fileName in different positions.
 */
using Almevo.DiabetesCare.Reports.DomainModel.Enums;

namespace Almevo.DiabetesCare.Reports
{
    public interface IReportGenerator
    {
        void GenerateReport(ReportDto dto, ReportType reportType);
        void GenerateReport(VisitReportDto dto, ReportType reportType);
        void GenerateReportPdf(VisitReportDto dto, string fileName, ReportType reportType);
        void GenerateReportPdf(ReportDto dto, ReportType reportType, string fileName);
    }
}
