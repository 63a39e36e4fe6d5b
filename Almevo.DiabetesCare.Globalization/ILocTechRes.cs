namespace Almevo.DiabetesCare.Globalization
{
    /// <summary>
    /// Marks a class that takes its texts from LocalizedTechnicalTextsService
    /// </summary>
    public interface ILocTechRes
    {
    }
}
