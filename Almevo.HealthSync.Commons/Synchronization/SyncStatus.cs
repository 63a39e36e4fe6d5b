/*
 * Lists the synchronization states a client can be in, from working and error to needing a commit.
 */
using System;

namespace Almevo.HealthSync.Commons.Synchronization
{
    [Flags]
    public enum SyncStatus
    {
        Working = 0,
        Error = 1,
        HasUpdates = 2,
        Uptodate = 3,
        NeedToCommit = 4,
        NoAccount = 5
    }
}
