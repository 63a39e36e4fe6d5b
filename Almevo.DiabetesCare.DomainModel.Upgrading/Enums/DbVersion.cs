/*
 * Lists database versions as consecutive integers from zero, so later versions compare as greater
 * values.
 */
namespace Almevo.DiabetesCare.DomainModel.Upgrading.Enums
{
	#region enum DbVersion

	/// <summary>
	/// Database versions
	/// </summary>
	public enum DbVersion
    {
        v11 = 0,
        v12 = 1,
        v13 = 2,
        v14 = 3,
        v15 = 4,
        v151 = 5,
		v152 = 6,
		v153 = 7,
        v16 = 8
    }

	#endregion
}
