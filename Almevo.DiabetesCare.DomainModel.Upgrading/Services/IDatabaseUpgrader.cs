using System.Collections.Generic;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.Services
{
    #region interface IDatabaseUpgrader

    public interface IDatabaseUpgrader
	{
        List<string> Errors { get; }

        /// <summary>
		/// Performs a stepping action to bring the database to the next version level. Running the operation once steps the database to the 
		/// next version. 
		/// </summary>
		/// <returns>True is returned when the database is stepped OR no update was required. It 
		/// returns false when update of the database failed.</returns>
		bool UpgradeDatabase();
    }

	#endregion
}
