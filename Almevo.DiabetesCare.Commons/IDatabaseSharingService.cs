/*
 * Contract for sharing this database, joining a database shared by another computer, and clearing
 * those sharing settings.
 */
using System;
using Almevo.DiabetesCare.Commons.Entities;
using Almevo.DiabetesCare.Commons.Enums;

namespace Almevo.DiabetesCare.Commons
{
    public interface IDatabaseSharingService
    {
        SharingDatabaseResult ShareDatabase();

        JoiningDatabaseResult JoinDatabase(String password, String computerName);

        /// <summary>
        /// Clearing reuses JoiningDatabaseResult, so callers check it against the same outcomes as
        /// JoinDatabase.
        /// </summary>
        JoiningDatabaseResult ClearSharingSettings();
        void SetSharedDriveLetter(string sharedDriveLetter);
    }
}
