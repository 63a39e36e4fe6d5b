/*
 * Builds a blank patient, timestamped now with the local UTC offset, and shows it in the shared
 * patient edit view with a back button, for creating a new profile.
 */
using System;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.ShellHome.Views;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Patients.Enums;
using Almevo.DiabetesCare.Globalization;

namespace Almevo.DiabetesCare.ShellHome.Presenters
{
    class NewPatientPresenter : AbstractEditPatientPresenter
    {
        public NewPatientPresenter(IApplicationContext applicationContext)
            : base(applicationContext)
        {
            Patient = new Patient
            {
                CreatedAt = DateTime.Now,
                CreatedAtUtcOffset = GlobalizationService.UtcOffset
            };
            // These defaults fill the form; birth date starts at DateTime.MinValue and stays
            // editable for a new patient.
            Patient.BirthDate = DateTime.MinValue;
            Patient.Avatar = Avatar.Avatar1;
            Patient.Sex = Sex.Female;
            BirthDateEnabled = true;

            SetView(new EditPatientView(), GetBackButtonCaption(), GoBack);
        }
    }
}
