/*
 * Gives each test its own SQLite file and resolves the program's services from the shared
 * StructureMap container. Open resets the NHibernate helper's connection and cached configuration
 * before pointing it at the new path, so the next session uses that file. It can also run the
 * upgrader and assert that it succeeds. Get initializes the container before every lookup, so it
 * works whether or not Open ran first. ReadingsOf flattens a readings collection into a list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.IoC;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using Almevo.DiabetesCare.DomainModel.Upgrading.Services;
using StructureMap;
using Xunit;

namespace Almevo.DiabetesCare.Tests.DataLayer
{
    /// <summary>
    /// Points the program at a new database file of its own and upgrades it as the start does
    /// </summary>
    public static class TestDatabase
    {
        public static string Create()
        {
            return Open(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"), true);
        }

        public static string Open(string path, bool upgrade)
        {
            IocInitializer.Initialize();
            // The old connection and configuration are dropped before the path changes, so no
            // session keeps using the previous file.
            NHibernateHelper.Disconnect();
            NHibernateHelper.CleanConfig();
            NHibernateHelper.NetworkPath = path;
            // An upgrade that reports failure stops the calling test here.
            if (upgrade) Assert.True(Get<IDatabaseUpgrader>().UpgradeDatabase());
            return path;
        }

        public static List<SingleReading> ReadingsOf(ReadingsCollection readings)
        {
            // The cast selects the collection's enumeration of single readings instead of its day
            // groups.
            return ((IEnumerable<SingleReading>)readings).ToList();
        }

        public static T Get<T>()
        {
            IocInitializer.Initialize();
            return ObjectFactory.GetInstance<T>();
        }
    }
}
