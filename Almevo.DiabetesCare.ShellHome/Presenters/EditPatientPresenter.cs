/*
 * Opens an existing patient for editing. It loads the patient by id, copies the birth date into
 * the separate day, month and year fields, and locks birth-date entry when a valid PESEL is
 * stored. It attaches the edit view only after those fields are set, with a back caption chosen
 * from the previous screen.
 */
using System;
using StructureMap;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Helpers;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Shell.Commands;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.ShellHome.Views;

namespace Almevo.DiabetesCare.ShellHome.Presenters
{
    class EditPatientPresenter : AbstractEditPatientPresenter
    {
        private readonly IApplicationContext _applicationContext;

        public EditPatientPresenter(IApplicationContext applicationContext, Guid patient)
            : base(applicationContext)
        {
            _applicationContext = applicationContext;

            this._patientId = patient;
            // The result is dereferenced right away, so the id must belong to a stored patient.
            Patient = ObjectFactory.GetInstance<IPatientRepository>().Get(patient);
            BirthDateDay = Patient.BirthDate.Day;
            BirthDateMonth = Patient.BirthDate.Month;
            BirthDateYear = Patient.BirthDate.Year;
            // Mirrors the PESEL setter: when there is no number or an invalid one, the birth date
            // must be entered by hand.
            if(string.IsNullOrEmpty(Patient.PESEL) || !new PeselHelper(Patient.PESEL, Patient.Nationality).IsValid())
                BirthDateEnabled = true;
            else
            {
                BirthDateEnabled = false;
            }
            SetView(new EditPatientView(), GetBackButtonCaption(), GoBack);
        }

        public DelegateCommand NavigateBackFromProfile
        {
            get{
                // Always enabled; returns to whichever screen the application context holds as the
                // previous one.
                return new DelegateCommand(()=>ApplicationContext.OpenPrevious(),()=>true);
            }
        }
    }
}
