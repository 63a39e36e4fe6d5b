/*
 * Upgrades the database schema from the version the detector reports to the newest DbVersion, one
 * version at a time, inside a single stateless-session transaction. Before touching the database
 * it copies the database file to a per-version backup beside it, and it deletes that backup only
 * when everything commits. For each version it finds the upgrade logic classes in this assembly by
 * reflection, runs them in UpgradeLogicComparer order, then records the version in the DbVersion
 * table. Any failure stops the loop and rolls back the whole transaction, so versions applied
 * earlier in the same run are undone too, and the messages are left in Errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Helpers;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;
using log4net;
using NHibernate;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.Services
{
    public class DatabaseUpgrader : IDatabaseUpgrader
    {
        private readonly ISessionFactory _sessionFactory;
        private readonly IDatabaseVersionDetector _versionDetector;
        private readonly ILog _log = LogManager.GetLogger(typeof (DatabaseUpgrader));
        /// <summary>
        /// Holds the messages from the most recent UpgradeDatabase call. It is cleared at the start
        /// of each call and exposed through the Errors property.
        /// </summary>
        private readonly List<string> _errors = new List<string>();

        public DatabaseUpgrader(INHibernateFactory sessionFactory, IDatabaseVersionDetector versionDetector)
        {
            if (sessionFactory == null) throw new ArgumentNullException("sessionFactory");
            if (versionDetector == null) throw new ArgumentNullException("versionDetector");

            _versionDetector = versionDetector;
            // The factory is created once here and reused for every upgrade run of this instance.
            _sessionFactory = sessionFactory.Create();
        }

        public List<string> Errors {get { return _errors; }}

        public bool UpgradeDatabase()
        {
            _errors.Clear();
            DbVersion currentVersion = _versionDetector.GetCurrentDbVersion();
            var hasErrorOccured = false;

            // The backup is taken before the session opens, so a copy of the unmodified file
            // exists even if the upgrade fails. On failure the copy is kept.
            BackupDb(currentVersion);

            using (var session = _sessionFactory.OpenStatelessSession())
            {
                using (var transaction = session.BeginTransaction())
                {
                    DbVersion lastVersion = DatabaseVersionHelper.GetExpectedDbVersion();

                    // Walks each integer from one above the current version up to the newest,
                    // inclusive. When the database is already at the newest version the body never
                    // runs: the empty transaction commits and the backup just made is removed.
                    for (int i = (int)currentVersion + 1; i <= (int)lastVersion; i++)
                    {
                        _log.InfoFormat("Upgrading to version: {0}", (DbVersion)i);
                        try
                        {
                            // Discovers the logics for this version; sorting follows, so the
                            // execution order comes from the comparer, not from reflection order.
                            List<IDbUpgradeLogic> logicList = BuildLogicsCollection((DbVersion) i);
                            logicList.Sort(new UpgradeLogicComparer());
                            var errors = new List<string>();
                            // Any stops at the first logic whose Execute returns false, so later
                            // logics of this version do not run. All logics of one version share
                            // this errors list.
                            if (logicList.Any(dbUpgradeLogic => !dbUpgradeLogic.Execute(session, errors)))
                            {
                                hasErrorOccured = true;

                                foreach (string error in errors)
                                {
                                    _log.Error(error);
                                    _errors.Add(error);
                                }
                            }

                            if (hasErrorOccured)
                            {
                                break;
                            }

                            // Insert Db version record
                            int versionRecord = session.CreateSQLQuery("INSERT INTO [DbVersion] (DB_VERSION_ID) VALUES (:version)").
                                SetParameter("version", ((DbVersion) i).ToString()).ExecuteUpdate();
                            // ExecuteUpdate returns the number of affected rows. Fewer than one
                            // means the version record was not written, and the run is treated as
                            // failed.
                            if(versionRecord<1)
                            {
                                hasErrorOccured = true;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions from discovery, sorting, Execute or the insert are
                            // handled like a failed logic: the message is recorded and the loop
                            // ends.
                            _log.Error(ex.Message);
                            _errors.Add(ex.Message);
                            hasErrorOccured = true;
                            break;
                        }
                    }

                    if (!hasErrorOccured)
                    {
                        try
                        {
                            // Commit is the single point where all versions of this run become
                            // permanent. A commit failure is recorded and rolled back like any
                            // other failure.
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            Errors.Add(e.Message);
                            hasErrorOccured = true;
                            transaction.Rollback();
                        }
                    } else
                    {
                        transaction.Rollback();
                    }
                }
            }

            if(!hasErrorOccured)
            {
                // The backup is removed only after a successful commit. After a failure it stays
                // in place so the file can be restored.
                ClearDbBackup(currentVersion);
            }

            return !hasErrorOccured;
        }

        /// <summary>
        /// Gathers, for one target version, an instance of every non-abstract IDbUpgradeLogic type
        /// in this class's assembly that carries exactly one UpgradeLogicAttribute with that
        /// DbVersion. Activator needs a parameterless constructor on each. The filter order
        /// matters: IsForThisTargetVersion reads element zero, which &amp;&amp; only reaches after
        /// IsUpgradeLogic has confirmed an attribute exists.
        /// </summary>
        private List<IDbUpgradeLogic> BuildLogicsCollection(DbVersion targetVersion)
        {
            IEnumerable<Type> logics = from s in GetType().Assembly.GetTypes()
                                       where ImplementsUpgradeLogic(s) && IsUpgradeLogic(s) && IsForThisTargetVersion(s, targetVersion)
                                       select s;

            return (from logic in logics
                    select (IDbUpgradeLogic) Activator.CreateInstance(logic)).ToList();
        }

        private bool ImplementsUpgradeLogic(Type t)
        {
            return typeof (IDbUpgradeLogic).IsAssignableFrom(t) && !t.IsAbstract;
        }

        private bool IsUpgradeLogic(Type t)
        {
            // Passing false means attributes inherited from base classes are not counted.
            object[] attr = t.GetCustomAttributes(typeof (UpgradeLogicAttribute), false);
            return attr.Length == 1;
        }

        private bool IsForThisTargetVersion(Type t, DbVersion targetVersion)
        {
            var attr = (UpgradeLogicAttribute) t.GetCustomAttributes(typeof (UpgradeLogicAttribute), false)[0];
            return attr.DbVersion == targetVersion;
        }

        private void BackupDb(DbVersion version)
        {
            var systemFilePath = NHibernateHelper.GetDbLocation();
            var backupfilePath = BackupPathOf(systemFilePath, version);
            
            // An existing backup for the same starting version is left as it is rather than
            // overwritten, so a copy from an earlier failed run is preserved.
            if(!File.Exists(backupfilePath))
            {
                _log.InfoFormat("Creating DB backup at: {0}", backupfilePath);
                File.Copy(systemFilePath, backupfilePath, true);
            } else
            {
                _log.WarnFormat("DB backup creation skipped because existing backup was found at: {0}", backupfilePath);
            }
        }

        /// <summary>
        /// Example: a database file in folder D, upgraded from v12, gives
        /// D\system-upgrade-backup-v12.db.
        /// </summary>
        private static string BackupPathOf(string systemFilePath, DbVersion version)
        {
            return Path.Combine(Path.GetDirectoryName(systemFilePath), String.Format("system-upgrade-backup-{0}.db", version));
        }

        private void ClearDbBackup(DbVersion version)
        {
            var backupfilePath = BackupPathOf(NHibernateHelper.GetDbLocation(), version);
            if (File.Exists(backupfilePath))
            {
                _log.InfoFormat("Removing DB backup at: {0}", backupfilePath);
                File.Delete(backupfilePath);
                _log.Info("DB backup removed"); 
            }
        }
    }
}
