using System;
using System.Windows.Input;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Readings;
using Almevo.DiabetesCare.Shell.Commands;
using Almevo.DiabetesCare.Shell.Events;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.Shell.Presenters.Enums;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;
using Almevo.DiabetesCare.Shell.Views.Wizards.DeviceConnection;
using Almevo.DiabetesCare.ShellHome.Views;
using Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure;

namespace Almevo.DiabetesCare.ShellHome.Presenters
{
    /// <summary>
    /// The actions beside the patient's readings: downloading a meter and printing the readings shown
    /// with the print template of the global settings
    /// </summary>
    internal class PatientHomeActionsPresenter : AbstractPresenter, IEventListener<DeviceDownloadSummary>
    {
        private readonly Patient _patient;
        private readonly PatientReadingsPresenter _readings;

        /// <summary>
        /// Raised when the patient's readings change
        /// </summary>
        public event EventHandler ReadingsUpdated;

        /// <param name="networkReadings">the shared database's readings, when the database is shared</param>
        public PatientHomeActionsPresenter(IApplicationContext applicationContext, Patient patient, PatientReadingsPresenter readings,
                                           IPatientHomePresenter patientHome, NetworkReadingsRepository networkReadings)
            : base(applicationContext)
        {
            _patient = patient;
            _readings = readings;
            SetView(new PatientHomeActionsView(), null);
        }

        /// <summary>
        /// Opens the meter download's wizard and asks for the meter
        /// </summary>
        public ICommand DownloadFromMeter
        {
            get
            {
                return new DelegateCommand(() =>
                    {
                        ApplicationContext.EventAggregator.AddListener(this);
                        ApplicationContext.Open(new DeviceConnectionPresenter(ApplicationContext, _patient.Id));
                        ApplicationContext.EventAggregator.Publish(new DeviceConnectionRequest());
                    });
            }
        }

        /// <summary>
        /// The meter is downloaded into the patient's readings
        /// </summary>
        public void HandleMessage(DeviceDownloadSummary message)
        {
            ApplicationContext.EventAggregator.RemoveListener(this);
            ApplicationContext.UIDispatcher.BeginInvoke(new Action(() =>
                {
                    if (ReadingsUpdated != null) ReadingsUpdated(this, EventArgs.Empty);
                }));
        }

        public ICommand PrintReport
        {
            get { return Print(PrintMode.Print); }
        }

        public ICommand PrintReportPdf
        {
            get { return Print(PrintMode.Pdf); }
        }

        /// <summary>
        /// Prints the report of the chosen template, or opens the personal report for the template "custom"
        /// </summary>
        private ICommand Print(PrintMode printMode)
        {
            return new DelegateCommand(() =>
                {
                    var template = GlobalSettingsPresenter.CurrentPrintTemplate;
                    if (GlobalSettingsPresenter.TemplateReports.ContainsKey(template))
                        CustomReportPresenter.PrintReport(_patient, _readings, GlobalSettingsPresenter.TemplateReports[template], printMode);
                    else
                        ApplicationContext.Open(new PersonalizedCustomReportPresenter(ApplicationContext, _patient, _readings, printMode));
                }, () => _readings.RawReadings.Count > 0);
        }
    }
}
