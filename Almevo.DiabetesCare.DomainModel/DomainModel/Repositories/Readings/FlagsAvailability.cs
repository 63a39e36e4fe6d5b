/*
 * Holds one settable true/false value for each reading flag and each meter option.
 */
namespace Almevo.DiabetesCare.DomainModel.Repositories.Readings
{
    public class FlagsAvailability
    {
        /// <summary>
        /// Each property starts false until it is set.
        /// </summary>
        public bool HasNoMark { get; set; }
        public bool HasLogbook { get; set; }
        public bool HasAfterMeal { get; set; }
        public bool HasBeforeMeal { get; set; }
        public bool HasContourTs { get; set; }
        public bool HasContourLink { get; set; }
        public bool HasContourPlus { get; set; }
        public bool HasOnyx { get; set; }
        public bool HasFasting { get; set; }
    }
}
