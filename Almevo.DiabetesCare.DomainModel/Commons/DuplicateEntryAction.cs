/*
 * Names three ways to resolve a duplicate entry: take the older one, take the newer one, or merge.
 */
namespace Almevo.DiabetesCare.Commons
{
    public enum DuplicateEntryAction
	{
		/// <summary>
		/// Choose older
		/// </summary>
		ChooseOlder = 0,

		/// <summary>
		/// Choose newer
		/// </summary>
		ChooseNewer = 1,

		/// <summary>
		/// Merge
		/// </summary>
		Merge = 2
	}
}
