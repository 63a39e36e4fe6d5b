/*
 * Works out which schema version an SQLite database file is at. A file with no DbVersion table is
 * reported as v11. Otherwise the highest stored version string, taken by text ordering, is parsed
 * back into a DbVersion.
 */
using System;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using NHibernate;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.Services
{
    public class DatabaseVersionDetector : IDatabaseVersionDetector
    {
        private readonly ISessionFactory _sessionFactory;

        public DatabaseVersionDetector(INHibernateFactory sessionFactory)
        {
            if (sessionFactory == null) throw new ArgumentNullException("sessionFactory");

            _sessionFactory = sessionFactory.Create();
        }

        public DbVersion GetCurrentDbVersion()
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // Counts sqlite_master entries of type table named DbVersion. Zero means the
                // schema has no version table.
                int tablesCount = int.Parse((session.CreateSQLQuery("SELECT count(*) as TABLESCOUNT FROM sqlite_master WHERE type='table' AND name = 'DbVersion'").UniqueResult()).ToString());
                if (tablesCount == 0)
                {
                    return DbVersion.v11;
                }
                // The sort is on a text column, so names compare character by character: v15 <
                // v151 < v153 < v16, and LIMIT 1 yields v16.
                var dbVersionStr = session.CreateSQLQuery("SELECT [DB_VERSION_ID] FROM [DbVersion] ORDER BY [DB_VERSION_ID] DESC LIMIT 1").
                    UniqueResult<string>();

                try
                {
                    // A name that is not a DbVersion member lands in the catch below. So does a
                    // null from an empty table, because ArgumentNullException is an
                    // ArgumentException.
                    return (DbVersion) Enum.Parse(typeof(DbVersion), dbVersionStr);
                }
                catch(ArgumentException)
                {
                    throw new Exception(String.Format("Current database file is not supported by this application version. Current DB version: '{0}'", dbVersionStr));
                }
            }
        }
    }
}
