/*
 * Builds and hands out one process-wide NHibernate session factory for a SQLite database file, and
 * runs raw maintenance commands on that file. NHibernateFactory.Create returns the static helper's
 * factory, so every repository built from it shares the same instance. The first GetSessionFactory
 * call sets up the connection, adds this assembly's mappings and lays down the schema if the file
 * was missing. CleanConfig resets that state, so the next call rebuilds, possibly against a new
 * NetworkPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Cfg;
using log4net;

namespace Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure
{
	public class NHibernateFactory : INHibernateFactory
	{
		#region INHibernateFactory Members

		public ISessionFactory Create()
		{
			return NHibernateHelper.GetSessionFactory();
		}

		#endregion
	}

	public sealed class NHibernateHelper
	{
		private static ISessionFactory _sessionFactory;
		private static Configuration NhibernateConfig;
		private static readonly object _sync = new object();
        /// <summary>
        /// This flag is read again inside the _sync lock, so concurrent first callers configure
        /// only once.
        /// </summary>
        private static bool _configured = false;

		public static void CleanConfig()
		{
			_configured = false;
			NetworkPath = null;
		}

		private static void ConfigureNHibernate()
		{
			NhibernateConfig = new Configuration();
			var dpath = GetDbLocation();
			// This is checked before any session is opened here, so CreateDatabase runs only for a
			// file that was absent at configure time.
			var isNewDatabase = !System.IO.File.Exists(dpath);

			var props = new Dictionary<string, string>
			            {
			            	{"connection.provider", "NHibernate.Connection.DriverConnectionProvider"},
			            	{"dialect", "NHibernate.Dialect.SQLiteDialect"},
			            	{"connection.driver_class", "NHibernate.Driver.SQLite20Driver"},
			            	{
			            		"connection.connection_string",
			            		string.Format("Data Source={0}; Version=3; UseUTF8Encoding=True;", dpath)
			            	},
			            };
			NhibernateConfig.SetProperties(props);
			_sessionFactory = NhibernateConfig.BuildSessionFactory();

			// This rebuilds the factory with the mappings. It runs while GetSessionFactory already
			// holds _sync, which works because a C# lock is reentrant for the same thread.
			AppendMappingAssembly("Almevo.DiabetesCare.DomainModel");

			if (isNewDatabase) CreateDatabase();
		}

		/// <summary>
		/// Lays the v11 schema into a new database file; DatabaseUpgrader brings it to the current version.
		/// </summary>
		private static void CreateDatabase()
		{
			// The whole embedded script is sent to SQLite as a single command text.
			using (var script = new System.IO.StreamReader(typeof(NHibernateHelper).Assembly
				.GetManifestResourceStream("Almevo.DiabetesCare.DomainModel.Schema.v11.sql")))
			using (var session = _sessionFactory.OpenStatelessSession())
			using (var command = session.Connection.CreateCommand())
			{
				command.CommandText = script.ReadToEnd();
				command.ExecuteNonQuery();
			}
		}

		public static string NetworkPath { get; set; }

		public static ISessionFactory GetSessionFactory()
		{
	        if (_configured == false)
            {
                lock (_sync)
                {
                    if (_configured == false)
                    {
                        ConfigureNHibernate();
                        _configured = true;
                    }
                }
            }
			return _sessionFactory;
		}

		public static void AppendMappingAssembly(string assemblyName)
		{
			lock (_sync)
			{
				var previous = _sessionFactory;
				NhibernateConfig.AddAssembly(assemblyName);
				_sessionFactory = NhibernateConfig.BuildSessionFactory();
				// The old factory is closed only after its replacement exists, so _sessionFactory
				// never points to a closed factory at this step.
				if (previous != null) previous.Close();
			}
		}

		public static void DeleteDatabase()
		{
			using (var session = GetSessionFactory().OpenStatelessSession())
			{
				session.CreateSQLQuery("DELETE FROM Reading").ExecuteUpdate();
				session.CreateSQLQuery("DELETE FROM Comment").ExecuteUpdate();
				session.CreateSQLQuery("DELETE FROM Norm").ExecuteUpdate();
				session.CreateSQLQuery("DELETE FROM DayInterval").ExecuteUpdate();
				// Patient rows are removed last, after the reading, comment, norm and interval
				// rows. These deletes run without a transaction.
				session.CreateSQLQuery("DELETE FROM Patient").ExecuteUpdate();
			}
			// VACUUM rebuilds the SQLite file so the space freed by the deletes is given back.
			VacuumDatabase();
		}

		public static void VacuumDatabase()
		{
			using (var session = GetSessionFactory().OpenStatelessSession())
				session.CreateSQLQuery("VACUUM").ExecuteUpdate();
		}

		public static string CheckEncoding()
		{
			using (var session = GetSessionFactory().OpenStatelessSession())
			{
				var list = session.CreateSQLQuery("PRAGMA encoding;").List();
				return list[0].ToString();
			}
		}

		public static string[] CollationList()
		{
			using (var session = GetSessionFactory().OpenStatelessSession())
			{
				var list = session.CreateSQLQuery("PRAGMA collation_list;").List();
				// Each collation_list row is an object array of sequence number and name, and
				// index 1 picks the name.
				return
					list.Cast<object>().Select(re => ((object[]) re)[1].ToString()).ToArray();
			}
		}

		public static void Disconnect()
		{
			// This does not reset _configured, so later GetSessionFactory calls return this closed
			// factory until CleanConfig runs.
			if (_sessionFactory != null && !_sessionFactory.IsClosed)
				_sessionFactory.Close();
		}

		public static string GetDbLocation()
		{
			return NetworkPath ?? GetLocalDbLocation();
		}

		public static string GetLocalDbLocation()
		{
			// CodeBase is a URI, so it is turned into a local path before its folder is taken.
			return System.IO.Path.Combine(
				System.IO.Path.GetDirectoryName(
					new Uri(typeof(NHibernateHelper).Assembly.CodeBase).LocalPath),
				"system.db");
		}
	}
}
