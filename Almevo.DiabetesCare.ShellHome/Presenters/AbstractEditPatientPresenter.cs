/*
 * Backs the patient edit screen. It exposes a patient's fields to the view and keeps the birth
 * date in step with a PESEL number. It saves through the patient repository and then returns to
 * the screen it came from. Setting PESEL runs PeselHelper: a valid number fills in sex and birth
 * date and locks the birth-date inputs, while an invalid one unlocks them. Day, month and year are
 * held as separate fields and are only combined into Patient.BirthDate when the save command runs.
 * Patient must be assigned before any accessor that dereferences it is read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using StructureMap;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Helpers;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Shell.Commands;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.ShellHome.Views;
using Almevo.DiabetesCare.DomainModel.Patients.Enums;
using Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs;
   
namespace Almevo.DiabetesCare.ShellHome.Presenters
{
    public class AbstractEditPatientPresenter : AbstractOneStepNavigationPresenter, ILocTechRes
    {
        private readonly IApplicationContext _applicationContext;
        private DateTime _maxDate;
        private readonly ILocksManagementService _locksManagementService;
        private bool _birthDateEnabled;

        public AbstractEditPatientPresenter(IApplicationContext applicationContext)
            : base(applicationContext)
        {
            _locksManagementService = ObjectFactory.GetInstance<ILocksManagementService>();
            _applicationContext = applicationContext;
            // Goes through the property rather than the field so that bound views are notified;
            // the value is today's date with the time part removed.
            MaxDate = DateTime.Now.Date;
            AddButton(LocalizedTechnicalTextsService.Loc(this, "txtBtnHelp"),
                      "Media/help.png",
                      Help, HorizontalAlignment.Right, false,
                      "btnHelp", false);
        }

        public Patient Patient { get; set; }

        public DateTime MaxDate
        {
            get { return _maxDate; }
            set 
            { 
                _maxDate = value; 
                this.OnPropertyChanged(e => e.MaxDate);
            }
        }

        /// <summary>
        /// The setter always stores the typed value first, even when it is invalid, and only then
        /// tries to derive other fields from it.
        /// </summary>
        public string PESEL
        {
            get { return Patient.PESEL; }
            set
            {
                Patient.PESEL = value;
                var helper = new PeselHelper(value, Patient.Nationality);
                // Only a valid number overwrites sex and birth date. An invalid one leaves them as
                // they were and reopens the birth-date inputs for manual entry.
                if(helper.IsValid())
                {
                    if(helper.Sex.HasValue)
                    {
                        Patient.Sex = helper.Sex.Value;
                        // Raised for Patient as a whole so that any binding that reads Patient.Sex
                        // through it is refreshed.
                        this.OnPropertyChanged(e => e.Patient);
                    }
                    if(helper.BirthDate.HasValue)
                    {
                        Patient.BirthDate = helper.BirthDate.Value;
                        // The date now comes from the number, so manual editing is locked to keep
                        // the two from disagreeing.
                        BirthDateEnabled = false;
                        // The save command rebuilds BirthDate from these three fields, so they
                        // must be refreshed here too. If they were not, saving would overwrite the
                        // derived date with the old input values.
                        BirthDateDay = Patient.BirthDate.Day;
                        BirthDateYear = Patient.BirthDate.Year;
                        BirthDateMonth = Patient.BirthDate.Month;
                        this.OnPropertyChanged(e => e.BirthDateDay);
                        this.OnPropertyChanged(e => e.BirthDateYear);
                        this.OnPropertyChanged(e => e.BirthDateMonth);
                    }
                }
                else
                {
                    BirthDateEnabled = true;
                }
            }
        }

        /// <summary>
        /// These three parts are plain auto-properties with no change notification; the PESEL
        /// setter raises the notifications for them by hand.
        /// </summary>
        public int BirthDateYear { get; set; }

        public int BirthDateMonth { get; set; }

        public int BirthDateDay { get; set; }

        public bool BirthDateEnabled
        {
            get { return _birthDateEnabled; }
            set
            {
                _birthDateEnabled = value;
                this.OnPropertyChanged(e => e.BirthDateEnabled);
            }
        }

        /// <summary>
        /// A new command is built on each read. Its can-execute check requires View.Body to be an
        /// EditPatientView.
        /// </summary>
        public DelegateCommand SavePatientCommand
        {
            get
            {
                return new DelegateCommand(() =>
                    {
                        var patientsRepository = ObjectFactory.GetInstance<IPatientRepository>();
                        // The day is clamped to the length of the chosen month. For example, day
                        // 31 with month 2 in 2023 gives DaysInMonth 28, so the date becomes 28
                        // February 2023. Year and month must already be in DateTime's valid range,
                        // or the constructor throws.
                        Patient.BirthDate = new DateTime(BirthDateYear, BirthDateMonth, Math.Min(BirthDateDay, DateTime.DaysInMonth(BirthDateYear, BirthDateMonth)));
                        // An empty Id marks a patient that has never been saved, so it is stored
                        // as new; any other Id is treated as an existing record to edit.
                        if (Patient.Id == Guid.Empty)
                            patientsRepository.Store(Patient);
                        else
                            patientsRepository.Edit(Patient);
                        GoToPreviousScreen();
                    },
                    () =>
                    {
                        return (View.Body as EditPatientView).IsValid;
                    });
            }
        }

        /// <summary>
        /// Returns to the patient list if this editor was opened from the home screen, and
        /// otherwise to the home screen of the patient just saved.
        /// </summary>
        private void GoToPreviousScreen()
        {
            if (_applicationContext.PreviousPresenter is HomePresenter)
            {
                ApplicationContext.Open<HomePresenter>(new HomePresenter(ApplicationContext));
            }
            else
            {
                ApplicationContext.Open<PatientHomePresenter>(new PatientHomePresenter(ApplicationContext, Patient.Id));
            }
        }

        public void GoToPatient(Guid param)
        {
            ApplicationContext.Open<PatientHomePresenter>(new PatientHomePresenter(ApplicationContext, param));
        }

        /// <summary>
        /// Chooses between the same two cases as GoToPreviousScreen, so the back caption matches
        /// where saving will lead.
        /// </summary>
        public string GetBackButtonCaption()
        {
            return _applicationContext.PreviousPresenter is HomePresenter ? 
                LocalizedTechnicalTextsService.Loc(this, "txtBtnBackToUsers") : 
                LocalizedTechnicalTextsService.Loc(this, "txtBtnBackToProfile");
        }

        public string DiabetesSince
        {
            // Only the year of DiabeticSince is exposed; it is null when there is no patient or no
            // date.
            get { return Patient == null ? null : Patient.DiabeticSince.HasValue ? Patient.DiabeticSince.Value.Year.ToString() : null; }
            set
            {
                if (Patient == null) return;
                if (!string.IsNullOrEmpty(value))
                {
                    // Throws a FormatException on text that is not a whole number. A year such as
                    // "2010" is stored as 1 January 2010.
                    var year = int.Parse(value);
                    Patient.DiabeticSince = new DateTime(year, 1, 1);
                }else{
                    Patient.DiabeticSince = null;
                }
            }
        }

        public Avatar? PatientAvatar
        {
            get { return Patient == null ? null : Patient.Avatar.HasValue ? Patient.Avatar : null; }
            set
            {
                if(Patient == null) return;
                Patient.Avatar = value;
                this.OnPropertyChanged(p=>p.PatientAvatar);
            }
        }

        /// <summary>
        /// Unlike the PESEL setter, this raises its own PatientSex notification rather than one for
        /// Patient.
        /// </summary>
        public Sex PatientSex
        {
            get { return Patient.Sex; }
            set
            {
                Patient.Sex = value;
                this.OnPropertyChanged(p => p.PatientSex);
            }
        }

        public ICommand Help
        {
            get
            {
                return new DelegateCommand(()=>
                    {
                        new EditPatientHelpDef().ShowHelp();
                    });
            }
        }
    }
}
