/*
 * Fault type with no members of its own, built on FaultException.
 */
using System.ServiceModel;

namespace SynchronizationService.Contracts.Faults
{
    public class InactivePatientFault : FaultException
    {

    }
}
