/*
 * Builds NHibernate criteria for reading repositories by turning boolean filter choices into
 * SingleReadingFlags values. GetFlags produces the list that AnyOfFlags then turns into an OR of
 * substring matches on the Flags column.
 */
using System.Collections.Generic;
using NHibernate.Criterion;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;

namespace Almevo.DiabetesCare.DomainModel.Repositories.Readings
{
    public abstract class BaseReadingsRepository : BaseRepository
    {
        public BaseReadingsRepository(INHibernateFactory sessionFactory) : base(sessionFactory)
        {
        }

        /// <summary>
        /// Each true argument adds one flag, in the order post-meal, pre-meal, logbook, none,
        /// fasting; all false gives an empty list.
        /// </summary>
        protected List<object> GetFlags(bool afterMeal, bool beforeMeal, bool logbook, bool noMark, bool fasting)
        {
            List<object> flags = new List<object>();

            if (afterMeal)
                flags.Add(SingleReadingFlags.PostMeal);
            if (beforeMeal)
                flags.Add(SingleReadingFlags.PreMeal);
            if (logbook)
                flags.Add(SingleReadingFlags.Logbook);
            if (noMark)
            {
                flags.Add(SingleReadingFlags.None);
            }
            if (fasting)
                flags.Add(SingleReadingFlags.Fasting);

            return flags;
        }

        /// <summary>
        /// Readings that hold any of the flags: a reading's Flags is stored as its names joined by ", "
        /// </summary>
        protected ICriterion AnyOfFlags(List<object> flags)
        {
            var disjunction = Restrictions.Disjunction();
            // MatchMode.Anywhere gives LIKE '%name%', so a stored "PreMeal, Fasting" matches when
            // PreMeal or Fasting is requested.
            foreach (var flag in flags)
                disjunction.Add(new LikeExpression("Flags", flag.ToString(), MatchMode.Anywhere));
            return disjunction;
        }
    }
}
