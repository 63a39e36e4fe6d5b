#region Using Directives

using System;

#endregion

namespace Almevo.DiabetesCare.DomainModel.Settings.Entities
{
    /// <summary>
    /// Single Setting Value
    /// </summary>
    public class SettingValue
    {
        /// <summary>
        /// Key
        /// </summary>
        public virtual string Key { get; set; }

        /// <summary>
        /// Value
        /// </summary>
        public virtual string Value { get; set; }

        public SettingValue() { }
    }
}
