namespace Almevo.DiabetesCare.DomainModel.Archival.v12.Entities
{
    /// <summary>
    /// Zapisane werstje warto¶ci opcji.
    /// </summary>
    public class SettingValue
    {
        /// <summary>
        /// Klucz.
        /// </summary>
        public virtual string Key { get; set; }

        /// <summary>
        /// Warto¼æ.
        /// </summary>
        public virtual string Value { get; set; }
    }
}
