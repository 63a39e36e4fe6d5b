/*
 * Shows the custom report in personalised mode and adds a right-aligned help button named btnHelp
 * whose command starts the custom report help tour.
 */
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.Shell.Presenters.Enums;
using Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs;
using Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure;

namespace Almevo.DiabetesCare.ShellHome.Presenters
{
    class PersonalizedCustomReportPresenter : CustomReportPresenter
    {
        public PersonalizedCustomReportPresenter(IApplicationContext applicationContext, DomainModel.Patients.Entities.Patient patient,
            IPatientReadingsPresenter readingsPresenter, PrintMode printMode) :
            base(applicationContext, patient, readingsPresenter, printMode)
        {
            PersonalizedMode = true;

            AddButton(Globalization.LocalizedTechnicalTextsService.Loc(this, "txtBtnHelp"), "Media/help.png", Help, System.Windows.HorizontalAlignment.Right, false, "btnHelp", false);

        }

        public System.Windows.Input.ICommand Help
        {
            get
            {
                // The getter runs once, when the constructor passes Help to AddButton. Each time
                // the command runs, it builds a new CustomReportHelpDef, whose constructor defines
                // the tour screens, and then shows it.
                return new Shell.Commands.DelegateCommand(() => new CustomReportHelpDef().ShowHelp());
            }
        }
    }
}
