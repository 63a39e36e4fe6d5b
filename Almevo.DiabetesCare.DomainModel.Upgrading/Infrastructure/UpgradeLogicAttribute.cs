using System;
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure
{
    /// <summary>
    /// Add this to determine which implementations to be injected.
    /// </summary>
    public class UpgradeLogicAttribute : Attribute
    {
        /// <summary>
        /// Lower means it will be executed earlier.
        /// </summary>
        public int Priority { get; set; }

        public DbVersion DbVersion { get; set; }
    }
}
