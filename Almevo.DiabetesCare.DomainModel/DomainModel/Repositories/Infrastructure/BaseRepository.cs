using System;
using NHibernate;

namespace Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure
{
	public class BaseRepository : IBaseRepository
	{
		protected readonly ISessionFactory _sessionFactory;

		/// <summary>
		/// Initializes a new instance of the BaseRepository class.
		/// </summary>
		/// <param name="sessionFactory">Factory providing the session factory.</param>
		public BaseRepository(INHibernateFactory sessionFactory)
		{
			if (sessionFactory == null) throw new ArgumentNullException("sessionFactory");
			_sessionFactory = sessionFactory.Create();
		}

		/// <summary>
		/// Executes the action within a transaction on a stateless session.
		/// </summary>
		/// <param name="execute">The action to execute.</param>
		public void ExecuteInTransaction(Action<IStatelessSession> execute)
		{
			try
			{
				using (var session = _sessionFactory.OpenStatelessSession())
				using (ITransaction tran = session.BeginTransaction())
				{
					execute(session);
					tran.Commit();
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}
	}
}
