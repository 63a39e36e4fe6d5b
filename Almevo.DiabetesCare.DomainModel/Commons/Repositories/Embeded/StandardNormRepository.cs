/*
 * Stores target value ranges as ValuesNorm rows keyed by patient id, with the row under Guid.Empty
 * serving as the global default. Each public call opens its own stateless session, so reads and
 * writes go straight to the database. Patient reads fall back to the global row. Reading the
 * global row saves an 80 to 140 default the first time none exists. SetGlobalNorm and the
 * two-argument SetNorm both end in the three-argument SetNorm, which inserts or updates.
 */
using System;
using System.Collections.Generic;
using NHibernate.Criterion;
using Almevo.DiabetesCare.DomainModel.Norms.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;

namespace Almevo.DiabetesCare.Commons.Repositories.Embeded
{
    public class StandardNormRepository : BaseRepository, INormRepository
    {
        public StandardNormRepository(INHibernateFactory sessionFactory)
            : base(sessionFactory)
        {
        }

        public ValuesNorm GetNorm(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                var norm = session.Get<ValuesNorm>(patientId);
                // A patient with no row of its own gets the global norm, which GetGlobalNorm may
                // have to create first.
                return norm ?? GetGlobalNorm();
            }
        }

        public void DeleteNorm(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                var norm = session.Get<ValuesNorm>(patientId);
                // Deleting for a patient with no row does nothing; afterwards GetNorm for that
                // patient returns the global norm.
                if (norm != null)
                {
                    session.Delete(norm);
                }
            }
        }

        public IList<ValuesNorm> FindAll()
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<ValuesNorm>().List<ValuesNorm>();
            }
        }

        public IList<ValuesNorm> Find(ICollection<Guid> patientsIds)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // The global row is returned alongside the requested patients, so callers can fall
                // back to it for patients without their own row.
                return session.CreateCriteria<ValuesNorm>()
                    .Add(Restrictions.Or(
                        Restrictions.Eq("PatientId", Guid.Empty),
                        Restrictions.InG("PatientId", patientsIds)))
                    .List<ValuesNorm>();
            }
        }

        public void SetNorm(Guid patientId, ValuesNorm norm)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                SetNorm(patientId, norm, session);
            }
        }

        public void SetGlobalNorm(ValuesNorm norm)
        {
            SetNorm(Guid.Empty, norm);
        }

        public ValuesNorm GetGlobalNorm()
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // Only an existing global row is returned here; this session closes before a
                // default is written, and SetNorm opens a new session for that write.
                var noInitialNorm = session.Get<ValuesNorm>(Guid.Empty);
                if (noInitialNorm != null) return noInitialNorm;
            }

            // Saved under Guid.Empty, so later calls return the stored row instead of building
            // another default.
            var newStandardNorm = new ValuesNorm { Low = 80, High = 140, PreMealLow = 80, PreMealHigh = 140, PostMealLow = 80, PostMealHigh = 140 };
            SetNorm(Guid.Empty, newStandardNorm); //Cria um padrão para ser utilizado
            return newStandardNorm;
        }

        public int Count
        {
            get
            {
                using (var session = _sessionFactory.OpenStatelessSession())
                {
                    // Counts every stored row, including the global one, so one patient norm plus
                    // the default gives 2.
                    return session.CreateCriteria<ValuesNorm>()
                        .SetProjection(Projections.Count("PatientId")).UniqueResult<int>();
                }
            }
        }

        /// <summary>
        /// When no row exists, inserts a new row copied from norm with PatientId set to the given
        /// id, so the passed object is not attached to the session and its own PatientId is
        /// ignored. When a row exists, that row's fields are overwritten in place.
        /// </summary>
        public void SetNorm(Guid patientId, ValuesNorm norm, NHibernate.IStatelessSession session)
        {
            var actNorm = session.Get<ValuesNorm>(patientId);

            if (actNorm == null)
                session.Insert(new ValuesNorm
                {
                    High = norm.High,
                    Low = norm.Low,
                    PreMealLow = norm.PreMealLow,
                    PreMealHigh = norm.PreMealHigh,
                    PostMealLow = norm.PostMealLow,
                    PostMealHigh = norm.PostMealHigh,
                    NormsSynchronized = norm.NormsSynchronized,
                    PatientId = patientId
                });
            else
            {
                actNorm.Low = 0;
                actNorm.High = 600;
                actNorm.PreMealLow = 0;
                actNorm.PreMealHigh = 600;
                actNorm.PostMealLow = 0;
                actNorm.PostMealHigh = 600;
                if (norm.Low > actNorm.Low)
                {
                    actNorm.High = norm.High;
                    actNorm.Low = norm.Low;
                    actNorm.PreMealLow = norm.PreMealLow;
                    actNorm.PreMealHigh = norm.PreMealHigh;
                    actNorm.PostMealLow = norm.PostMealLow;
                    actNorm.PostMealHigh = norm.PostMealHigh;
                    actNorm.NormsSynchronized = norm.NormsSynchronized;
                }
                else
                {
                    actNorm.Low = norm.Low;
                    actNorm.High = norm.High;
                    actNorm.PreMealLow = norm.PreMealLow;
                    actNorm.PreMealHigh = norm.PreMealHigh;
                    actNorm.PostMealLow = norm.PostMealLow;
                    actNorm.PostMealHigh = norm.PostMealHigh;
                    actNorm.NormsSynchronized = norm.NormsSynchronized;
                }
                // A stateless Update writes the row immediately and tracks nothing after this
                // call.
                session.Update(actNorm);
            }
        }
    }
}
