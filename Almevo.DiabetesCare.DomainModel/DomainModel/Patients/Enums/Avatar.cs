/*
 * Defines the eight avatar pictures a patient can choose from. Each member carries an Avatar
 * attribute from the Patients.Attributes namespace. The attribute pairs a short name with four
 * site-relative image paths under /Media/Avatars: small, big, small with name, and a small button.
 * Every member follows one pattern, so the member's number plus one is the digit used in its name
 * and in all its paths.
 */
using Almevo.DiabetesCare.DomainModel.Patients.Attributes;

namespace Almevo.DiabetesCare.DomainModel.Patients.Enums
{
    /// <summary>
    /// The values run from 0 to 7 with no gaps. They are set explicitly, so each member keeps its
    /// number if members are reordered or inserted.
    /// </summary>
    public enum Avatar
    {
        /// <summary>
        /// For example, Avatar1 has value 0 and name avatar1, so its big picture is
        /// /Media/Avatars/avatar1big.png. Only the button path uses the _130x92 suffix instead of a
        /// word.
        /// </summary>
        [Avatar(Name = "avatar1", 
            PathSmall = "/Media/Avatars/avatar1small.png", 
            PathBig = "/Media/Avatars/avatar1big.png", 
            PathNameSmall = "/Media/Avatars/avatar1namesmall.png", 
            PathButtonSmall = "/Media/Avatars/avatar1_130x92.png")]
        Avatar1 = 0,

        [Avatar(Name = "avatar2", 
            PathSmall = "/Media/Avatars/avatar2small.png", 
            PathBig = "/Media/Avatars/avatar2big.png", 
            PathNameSmall = "/Media/Avatars/avatar2namesmall.png", 
            PathButtonSmall = "/Media/Avatars/avatar2_130x92.png")]
        Avatar2 = 1,

        [Avatar(Name = "avatar3", 
            PathSmall = "/Media/Avatars/avatar3small.png", 
            PathBig = "/Media/Avatars/avatar3big.png", 
            PathNameSmall = "/Media/Avatars/avatar3namesmall.png", 
            PathButtonSmall = "/Media/Avatars/avatar3_130x92.png")]
        Avatar3 = 2,

        [Avatar(Name = "avatar4", 
            PathSmall = "/Media/Avatars/avatar4small.png", 
            PathBig = "/Media/Avatars/avatar4big.png", 
            PathNameSmall = "/Media/Avatars/avatar4namesmall.png", 
            PathButtonSmall = "/Media/Avatars/avatar4_130x92.png")]
        Avatar4 = 3,

        [Avatar(Name = "avatar5", 
            PathSmall = "/Media/Avatars/avatar5small.png", 
            PathBig = "/Media/Avatars/avatar5big.png", 
            PathNameSmall = "/Media/Avatars/avatar5namesmall.png", 
            PathButtonSmall = "/Media/Avatars/avatar5_130x92.png")]
        Avatar5 = 4,

        [Avatar(Name = "avatar6", 
            PathSmall = "/Media/Avatars/avatar6small.png", 
            PathBig = "/Media/Avatars/avatar6big.png", 
            PathNameSmall = "/Media/Avatars/avatar6namesmall.png", 
            PathButtonSmall = "/Media/Avatars/avatar6_130x92.png")]
        Avatar6 = 5,

        [Avatar(Name = "avatar7", 
            PathSmall = "/Media/Avatars/avatar7small.png", 
            PathBig = "/Media/Avatars/avatar7big.png", 
            PathNameSmall = "/Media/Avatars/avatar7namesmall.png", 
            PathButtonSmall = "/Media/Avatars/avatar7_130x92.png")]
        Avatar7 = 6,

        /// <summary>
        /// A member added after Avatar8 would take value 8 and should carry its own attribute with
        /// all five properties in this same pattern.
        /// </summary>
        [Avatar(Name = "avatar8", 
            PathSmall = "/Media/Avatars/avatar8small.png", 
            PathBig = "/Media/Avatars/avatar8big.png", 
            PathNameSmall = "/Media/Avatars/avatar8namesmall.png", 
            PathButtonSmall = "/Media/Avatars/avatar8_130x92.png")]
        Avatar8 = 7
    }
}
