/*
 * Defines one upgrade step that runs on an NHibernate stateless session and adds failure messages
 * to errors.
 */
using System.Collections.Generic;
using NHibernate;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure
{
    public interface IDbUpgradeLogic
    {
        bool Execute(IStatelessSession session, List<string> errors);
    }
}
