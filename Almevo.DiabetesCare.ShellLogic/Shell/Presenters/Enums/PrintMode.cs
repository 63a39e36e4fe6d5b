namespace Almevo.DiabetesCare.Shell.Presenters.Enums
{
    /// <summary>
    /// Where a report goes: to the printer or to a PDF file
    /// </summary>
    public enum PrintMode
    {
        Print,
        Pdf
    }
}
