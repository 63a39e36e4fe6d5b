using System;
using NHibernate;

namespace Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure
{
    /// <summary>
    /// Contains base operations that required for all other
    /// repository implementations.
    /// </summary>
    public interface IBaseRepository
    {
        void ExecuteInTransaction(Action<IStatelessSession> execute);
    }
}
