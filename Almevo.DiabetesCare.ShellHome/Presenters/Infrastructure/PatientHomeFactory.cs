/*
 * Creates the patient home presenter that a meter download opens, either with a readings
 * repository the caller supplies or from the patient id alone.
 */
using System;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;
using Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure;

namespace Almevo.DiabetesCare.ShellHome.Presenters.Infrastructure
{
    public class PatientHomeFactory : IPatientHomeFactory
    {
        /// <summary>
        /// Passes the caller's repository straight through to the presenter.
        /// </summary>
        public AbstractPresenter CreateDownloadTarget(IApplicationContext applicationContext, Guid patientId,IReadingsRepository readingsRepository)
        {
            return new PatientHomePresenter(applicationContext, patientId, readingsRepository);
        }

        /// <summary>
        /// The presenter is built from the id alone, without a repository.
        /// </summary>
        public AbstractPresenter CreateDownloadTarget(IApplicationContext applicationContext, Guid patientId)
        {
            return new PatientHomePresenter(applicationContext, patientId);
        }

        public AbstractPresenter CreateQuickDownloadTarget(IApplicationContext applicationContext, IDeviceDriver driver,
                                                          int lowNorm, int highNorm, int preMealLowNorm,
                                                          int preMealHighNorm, int postMealLowNorm,int postMealHighNorm)
        {
            throw new NotImplementedException("Quick preview not avaliable");
        }
    }
}
