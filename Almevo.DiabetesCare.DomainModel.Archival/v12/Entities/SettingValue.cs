namespace Almevo.DiabetesCare.DomainModel.Archival.v12.Entities
{
    /// <summary>
    /// Zapisane werstje wartości opcji.
    /// </summary>
    public class SettingValue
    {
        /// <summary>
        /// Klucz.
        /// </summary>
        public virtual string Key { get; set; }

        /// <summary>
        /// Wartoźć.
        /// </summary>
        public virtual string Value { get; set; }
    }
}
