using System.Resources;

namespace Almevo.DiabetesCare.Globalization
{
    /// <summary>
    /// Gives the texts that code (not XAML) shows: messages, report captions, help tours
    /// </summary>
    public static class LocalizedTechnicalTextsService
    {
        private static readonly ResourceManager _texts = new ResourceManager(
            "Almevo.DiabetesCare.Globalization.Resources.TechnicalTexts", typeof(LocalizedTechnicalTextsService).Assembly);

        /// <summary>
        /// Text of the key; a key that has no text comes back as it is
        /// </summary>
        public static string Loc(string key)
        {
            return _texts.GetString(key) ?? key;
        }

        public static string Loc(this ILocTechRes owner, string key)
        {
            return Loc(key);
        }
    }
}
