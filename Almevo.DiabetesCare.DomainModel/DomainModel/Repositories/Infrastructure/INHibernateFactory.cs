/*
 * Builds an NHibernate ISessionFactory through its single Create method.
 */
using NHibernate;

namespace Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure
{
	public interface INHibernateFactory
	{
        ISessionFactory Create();
	}
}
