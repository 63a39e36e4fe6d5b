/*
 * Holds one row of a visit table. The whole list is bound as the "Visits" data source, and its
 * count becomes the VisitsCount parameter. Apart from Id and HasReadings, every value is an
 * already formatted string.
 */
namespace Almevo.DiabetesCare.Reports
{
    /// <summary>
    /// DTO for holding data of one row in one-visit table.
    /// </summary>
    public class VisitRowDataItem
    {
        public int Id { get; set; }

        public string VisitDate { get; set; }

        public string Results { get; set; }

        public string BMI { get; set; }

        public string Comments { get; set; }

        public string Column1 { get; set; }

        public string Column2 { get; set; }

        public string Column3 { get; set; }

        public string Column4 { get; set; }

        public string Column5 { get; set; }

        public string Column6 { get; set; }

        public string Column7 { get; set; }

        public string Date { get; set; }

        public bool HasReadings { get; set; }
    }
}
