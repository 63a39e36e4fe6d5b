namespace Almevo.DiabetesCare.DomainModel.Archival.v11.Entities
{
    /// <summary>
    /// Zapisana wartość opcji.
    /// </summary>
    public class SettingValue
    {
        /// <summary>
        /// Klucz.
        /// </summary>
        public virtual string Key { get; set; }

        /// <summary>
        /// Wartość.
        /// </summary>
        public virtual string Value { get; set; }
    }
}
