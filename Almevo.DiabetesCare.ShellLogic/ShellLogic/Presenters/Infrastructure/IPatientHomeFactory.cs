/*
 * Declares a factory for the presenter that a meter download opens. Two overloads take a patient's
 * id: one with a readings repository and one without. The quick overload takes a device driver in
 * place of a patient, along with six norms: low and high overall, before meals and after meals.
 */
using System;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;

namespace Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure
{
    /// <summary>
    /// Creates the patient's screen that a meter download opens
    /// </summary>
    public interface IPatientHomeFactory
    {
        AbstractPresenter CreateDownloadTarget(IApplicationContext applicationContext, Guid patientId, IReadingsRepository readingsRepository);

        AbstractPresenter CreateDownloadTarget(IApplicationContext applicationContext, Guid patientId);

        AbstractPresenter CreateQuickDownloadTarget(IApplicationContext applicationContext, IDeviceDriver driver,
                                                    int lowNorm, int highNorm, int preMealLowNorm,
                                                    int preMealHighNorm, int postMealLowNorm, int postMealHighNorm);
    }
}
