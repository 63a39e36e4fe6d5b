/*
 * Stores, loads, updates and lists patients through NHibernate stateless sessions, each method
 * opening and disposing its own session. The session factory is built once in the constructor from
 * the injected factory and reused by every call. Writes run in their own transaction, and listings
 * return arrays sorted by last name, either as full Patient entities or as PatientSummary rows.
 */
using System;
using System.Linq;

using NHibernate;
using NHibernate.Criterion;

using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;


namespace Almevo.DiabetesCare.Commons.Repositories.Embeded
{
    public class StandardPatientRepository : IPatientRepository
    {
        private readonly ISessionFactory _sessionFactory;

        public StandardPatientRepository(INHibernateFactory sessionFactory)
        {
            // A null factory is rejected at construction so later calls never see a missing
            // session factory.
            if (sessionFactory == null)
                throw new ArgumentNullException("sessionFactory");

            // Create is called only here; all sessions of this instance come from this one
            // factory.
            _sessionFactory = sessionFactory.Create();
        }

        public virtual Patient Get(Guid id)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
                return session.Get<Patient>(id);
        }

        public Patient Get(string deviceIdentifier)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // The device identifier is matched first against DeviceIdentifier and, only if no
                // patient matches, against HealthsyncId; null is returned when neither matches.
                var patient = session.CreateCriteria<Patient>().
                    Add(Restrictions.Eq("DeviceIdentifier", deviceIdentifier)).UniqueResult<Patient>();

                return patient ?? session.CreateCriteria<Patient>().
                    Add(Restrictions.Eq("HealthsyncId", deviceIdentifier)).UniqueResult<Patient>();

            }
        }

        public virtual Guid Store(Patient patient)
        {
            using(var session = _sessionFactory.OpenStatelessSession())
            using(var tx = session.BeginTransaction())
            {
                // A patient without an id gets a new Guid, so the returned id is never Guid.Empty.
                if (patient.Id == Guid.Empty)
                    patient.Id = Guid.NewGuid();

                // Insert returns the identifier NHibernate assigned or kept, and that value is
                // returned to the caller.
                var result = (Guid)session.Insert(patient);
                tx.Commit();
                return result;
            }
        }

        public virtual bool Delete(Guid id)
        {
            using(var session = _sessionFactory.OpenStatelessSession())
            using(var tx = session.BeginTransaction())
            {
                // The patient is loaded through Get, which opens its own session; this session is
                // only used for the delete.
                var patient = Get(id);
                if (patient != null)
                {
                    session.Delete(patient);
                    tx.Commit();
                    return true;
                }
            }
            // False means no patient has this id; the transaction is then disposed without a
            // commit.
            return false;
        }

        public virtual bool Edit(Patient patient)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            using(var tx = session.BeginTransaction())
            {
                // The update stamp is set in UTC before the update is issued, so it is saved with
                // the rest of the row.
                patient.UpdatedDate = DateTime.UtcNow;
                session.Update(patient); 
                tx.Commit();
                return true;
            }
        }

        public virtual PatientSummary[] ListAll()
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // Summaries of every patient, sorted ascending by last name.
                return session.CreateCriteria<PatientSummary>()
                    .AddOrder(Order.Asc("LastName"))
                    .List<PatientSummary>().ToArray();
            }
        }

       public Patient[] ListAllFull()
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<Patient>()
                    .AddOrder(Order.Asc("LastName"))
                    .List<Patient>().ToArray();
            }
        }

        public virtual PatientSummary[] List(System.Collections.Generic.ICollection<Guid> patientsIds)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // Only summaries whose id is in patientsIds are returned, in last-name order
                // rather than the order of the ids.
                return session.CreateCriteria<PatientSummary>()
                    .Add(Restrictions.InG("Id", patientsIds))
                    .AddOrder(Order.Asc("LastName"))
                    .List<PatientSummary>().ToArray();
            }
        }
        public int Count
        {
            get
            {
                using( var session = _sessionFactory.OpenStatelessSession() )
                    return session.CreateCriteria<Patient>().SetProjection(Projections.Count("Id")).UniqueResult<int>();
            }
        }
    }
}
