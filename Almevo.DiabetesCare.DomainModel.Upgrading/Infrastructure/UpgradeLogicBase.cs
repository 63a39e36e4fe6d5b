/*
 * Base for upgrade steps: subclasses register SQL statements with minimum affected-row counts, and
 * Execute runs each one on the session, recording shortfalls and exceptions in the caller's error
 * list.
 */
using System.Collections.Generic;
using NHibernate;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure
{
    public abstract class UpgradeLogicBase : IDbUpgradeLogic
    {
        /// <summary>
        /// Keyed by SQL text, so adding the same statement twice throws ArgumentException.
        /// </summary>
        private readonly Dictionary<string, int> _sqls = new Dictionary<string, int>();

        public bool Execute(IStatelessSession session, List<string> errors)
        {
            try
            {
                var success = true;
                foreach (var sql in _sqls)
                {
                    var result = session.CreateSQLQuery(sql.Key).ExecuteUpdate();
                    // A count below the minimum marks failure but later statements still run; for
                    // example, 3 rows changed with 5 expected adds an error.
                    if (result < sql.Value)
                    {
                        success = false;
                        errors.Add(string.Format("{0}: {1} rows changed, {2} expected", sql.Key, result, sql.Value));
                    }
                }
                return success;
            }
            catch (System.Exception e)
            {
                // An exception skips the remaining statements and returns false.
                errors.Add(e.ToString());
                return false;
            }
        }

        protected void AddSql(string sql)
        {
            // With zero expected, any non-negative row count passes.
            AddSql(sql, 0);
        }

        protected void AddSql(string sql, int expectedResult)
        {
            _sqls.Add(sql, expectedResult);
        }
    }
}
