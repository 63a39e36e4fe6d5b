/*
 * Stores string settings as SettingValue rows found by their Key, reading and writing them through
 * NHibernate stateless sessions. The constructor builds one session factory, and each call opens
 * its own short-lived session from it. A write replaces the row by deleting it and inserting a new
 * one inside a transaction. A read returns null for a missing key, and the two-argument read falls
 * back to a caller-supplied default.
 */
using System;
using NHibernate;
using NHibernate.Criterion;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using Almevo.DiabetesCare.DomainModel.Settings.Entities;

namespace Almevo.DiabetesCare.Commons.Repositories.Embeded
{
    public class StandardSettingsRepository : ISettingsRepository
    {
        private readonly ISessionFactory _sessionFactory;

        public StandardSettingsRepository(INHibernateFactory sessionFactory)
        {
            if (sessionFactory == null) throw new ArgumentNullException("sessionFactory");

            _sessionFactory = sessionFactory.Create();
        }

        public void SetKey(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException("key");

            using (var db = _sessionFactory.OpenStatelessSession())
            {
                using (var transaction = db.BeginTransaction())
                {
                    // UniqueResult returns null when no row matches and throws if more than one
                    // row carries the same Key.
                    var item = db.CreateCriteria<SettingValue>()
                        .Add(Restrictions.Eq("Key", key))
                        .UniqueResult<SettingValue>();

                    // A null value with no stored row leaves nothing to change, so the method
                    // returns without committing.
                    if (value == null && item == null) return;

                    // The value is replaced by delete-then-insert rather than an update; a null or
                    // empty value only deletes, so SetKey("a", "") removes "a".
                    if (item != null)
                        db.Delete(item);

                    if (!string.IsNullOrEmpty(value))
                        db.Insert(new SettingValue {Key = key, Value = value});

                    transaction.Commit();
                }
            }
        }

        public string GetKey(string key)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException("key");

            using (var db = _sessionFactory.OpenStatelessSession())
            {
                var item = db.CreateCriteria<SettingValue>()
                    .Add(Restrictions.Eq("Key", key))
                    .UniqueResult<SettingValue>();

                return item == null ? null : item.Value;
            }
        }

        public string GetKey(string key, string @default)
        {
            var value = GetKey(key);
            // An empty stored value also yields the default, as does a missing key.
            return string.IsNullOrEmpty(value) ? @default : value;
        }
    }
}
