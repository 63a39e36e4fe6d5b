/*
 * Attribute carrying a display name and several image path strings; it has no behaviour of its
 * own.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Patients.Attributes
{
    public class AvatarAttribute : Attribute
    {
        public string Name { get; set; }
        public string PathSmall { get; set; }
        public string PathBig { get; set; }
        public string PathNameSmall { get; set; }
        public string PathButtonSmall { get; set; }
    }
}
