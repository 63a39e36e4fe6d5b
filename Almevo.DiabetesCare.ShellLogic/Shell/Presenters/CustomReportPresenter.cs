/*
 * Builds the patient's custom report screen with one ReportElement per ReportType. Each element is
 * available only when there are readings or visits for it. Ticking an element goes through its
 * owner, which rebuilds the preview and, in personalized mode, saves the ticked types to the
 * settings repository. The Print command passes each ticked type to the static PrintReport.
 * PrintReport picks the visits or readings assembler and sends the resulting DTO to the report
 * generator, either for printing or as a PDF file. All readings and dates come from the readings
 * presenter passed in, so the report covers what that presenter shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.Commons.Repositories;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Reports;
using Almevo.DiabetesCare.Reports.DomainModel.Assemblers;
using Almevo.DiabetesCare.Reports.DomainModel.Enums;
using Almevo.DiabetesCare.Shell.Commands;
using Almevo.DiabetesCare.Shell.Presenters.Enums;
using Almevo.DiabetesCare.Shell.Views;
using Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure;
using StructureMap;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    /// <summary>
    /// The patient's own report: the reports the user picks, for the readings and the date range shown,
    /// printed or written as PDF files
    /// </summary>
    public class CustomReportPresenter : AbstractOneStepNavigationPresenter, ILocTechRes
    {
        /// <summary>
        /// Settings key that holds the ticked types as a comma-separated list of ReportType names,
        /// e.g. "VisitsReport,ReadingsByVisitsReport".
        /// </summary>
        private const string PersonalElementsKey = "PersonalReportElements";
        private readonly Patient _patient;
        private readonly IPatientReadingsPresenter _readings;
        private readonly PrintMode _printMode;
        private bool _personalizedMode;

        public CustomReportPresenter(IApplicationContext applicationContext, Patient patient,
                                     IPatientReadingsPresenter readingsPresenter, PrintMode printMode)
            : base(applicationContext)
        {
            _patient = patient;
            _readings = readingsPresenter;
            _printMode = printMode;
            // Availability is fixed here. Readings reports need at least one loaded reading and
            // visits reports need at least one visit from VisitsShown.
            var hasReadings = _readings.RawReadings.Count > 0;
            var hasVisits = VisitsShown(patient, readingsPresenter).Count > 0;
            // Every ReportType value gets an element, available or not, in the enum's declared
            // order, and the preview and printing follow the same order.
            ReportElements = Enum.GetValues(typeof(ReportType)).Cast<ReportType>()
                .Select(type => new ReportElement(this, type, IsVisitsReport(type) ? hasVisits : hasReadings)).ToList();
            // The back button leading to the profile is added before the view is set. The preview
            // comes last because it reads ReportElements.
            SetView(new CustomReportView(), LocalizedTechnicalTextsService.Loc(this, "txtBtnBackToProfile"), GoBack);
            UpdatePreview();
        }

        public IList<ReportElement> ReportElements { get; private set; }

        /// <summary>
        /// What will be printed: the patient, the date range and the reports chosen
        /// </summary>
        public IList<string> Preview { get; private set; }

        /// <summary>
        /// The personal report keeps the user's choice of reports for the next time
        /// </summary>
        public bool PersonalizedMode
        {
            set
            {
                _personalizedMode = value;
                // Leaving personalized mode keeps the current ticks, and only turning it on loads
                // the saved choice.
                if (!value) return;
                // A missing key reads as empty, and splitting the empty string gives one empty
                // name, which matches no type.
                var chosen = (ObjectFactory.GetInstance<ISettingsRepository>().GetKey(PersonalElementsKey) ?? string.Empty).Split(',');
                // Select is used instead of IsSelected so the loop neither saves nor rebuilds the
                // preview once per element. Saved types that are unavailable stay unticked.
                foreach (var element in ReportElements)
                    element.Select(element.IsAvailable && chosen.Contains(element.Type.ToString()));
                // The preview is rebuilt once, after all ticks are set.
                UpdatePreview();
            }
        }

        public ICommand Print
        {
            get
            {
                // A new command is made on each get. It can run only while some element is ticked,
                // and WPF asks again through CommandManager.
                return new DelegateCommand(() =>
                    {
                        // Reports go out one at a time. In PDF mode each one asks for its own
                        // file, and cancelling one dialog skips only that report.
                        foreach (var element in ReportElements.Where(e => e.IsSelected))
                            PrintReport(_patient, _readings, element.Type, _printMode);
                    }, () => ReportElements.Any(e => e.IsSelected));
            }
        }

        /// <summary>
        /// Prints a report of the patient's readings or visits in the range shown, or in the PDF mode
        /// writes it to a file the user chooses
        /// </summary>
        public static void PrintReport(Patient patient, IPatientReadingsPresenter readings, ReportType type, PrintMode printMode)
        {
            string fileName = null;
            // fileName stays null in print mode, and that null later selects GenerateReport over
            // GenerateReportPdf.
            if (printMode == PrintMode.Pdf)
            {
                // The suggested file name is the first name, last name, a dash and the localized
                // report name.
                var dialog = new Microsoft.Win32.SaveFileDialog
                    {
                        Filter = "PDF|*.pdf",
                        DefaultExt = ".pdf",
                        FileName = string.Format("{0} {1} - {2}", patient.FirstName, patient.LastName, ReportName(type))
                    };
                // ShowDialog returns a nullable bool, and anything but true ends the method
                // without generating a report.
                if (dialog.ShowDialog() != true) return;
                fileName = dialog.FileName;
            }

            var generator = ObjectFactory.GetInstance<IReportGenerator>();
            // Every report except the plain visits report also gets the patient's day intervals.
            var intervals = ObjectFactory.GetInstance<IPatientIntervalsRepository>().GetPatientIntervals(patient.Id);
            if (IsVisitsReport(type))
            {
                // The plain visits report takes only the visits and the range. The
                // readings-by-visits report also takes the shown readings and the day intervals.
                var dto = type == ReportType.VisitsReport
                              ? VisitsReportDtoAssembler.Translate(VisitsShown(patient, readings), patient, readings.ShownFrom, readings.ShownTo)
                              : VisitsReportDtoAssembler.Translate(VisitsShown(patient, readings), patient, readings.ShownFrom, readings.ShownTo, readings.RawReadings, intervals);
                if (fileName == null) generator.GenerateReport(dto, type);
                else generator.GenerateReportPdf(dto, fileName, type);
            }
            else
            {
                // Readings reports also take the patient's norm. The range is the one the readings
                // presenter shows, so a bound can be null when there are no readings.
                var dto = ReportDtoAssembler.Translate(readings.RawReadings, intervals, patient,
                                                       ObjectFactory.GetInstance<INormRepository>().GetNorm(patient.Id),
                                                       readings.ShownFrom, readings.ShownTo);
                if (fileName == null) generator.GenerateReport(dto, type);
                else generator.GenerateReportPdf(dto, type, fileName);
            }
        }

        private static bool IsVisitsReport(ReportType type)
        {
            // Only these two types work from visits, and every other type is a readings report.
            return type == ReportType.VisitsReport || type == ReportType.ReadingsByVisitsReport;
        }

        private static string ReportName(ReportType type)
        {
            // The localization key is "TxtReport" followed by the enum name, e.g.
            // "TxtReportVisitsReport".
            return LocalizedTechnicalTextsService.Loc("TxtReport" + type);
        }

        /// <summary>
        /// The patient's visits on the days shown, and the visits that hold the readings shown
        /// </summary>
        private static CommentsCollection VisitsShown(Patient patient, IPatientReadingsPresenter readings)
        {
            var visits = new CommentsCollection();
            // Collects the ids of the visits that loaded readings are attached to through their
            // Comment. Readings without a Comment add nothing.
            var holding = new HashSet<Guid>(((IEnumerable<SingleReading>)readings.RawReadings).Where(r => r.Comment != null).Select(r => r.Comment.Id));
            var from = readings.ShownFrom;
            var to = readings.ShownTo;
            // A visit counts when a shown reading belongs to it or when its date falls in the
            // range, and a null bound leaves that side open. For example, from = 1 March with to =
            // null takes a visit of 10 March.
            foreach (var visit in ObjectFactory.GetInstance<ICommentsRepository>().FindVisits(patient.Id)
                .Where(v => holding.Contains(v.Id) || ((from == null || v.Timestamp.Date >= from) && (to == null || v.Timestamp.Date <= to))))
                visits.Add(visit);
            return visits;
        }

        private void UpdatePreview()
        {
            // Two fixed lines come first: the name, then the range as short dates, with a null
            // bound printing as empty. The name of each ticked report follows.
            Preview = new[]
                {
                    _patient.FirstName + " " + _patient.LastName,
                    string.Format("{0:d} - {1:d}", _readings.ShownFrom, _readings.ShownTo)
                }.Concat(ReportElements.Where(e => e.IsSelected).Select(e => e.Name)).ToList();
            // Preview is replaced rather than changed in place, so the view needs this notice to
            // show it.
            this.OnPropertyChanged(p => p.Preview);
        }

        /// <summary>
        /// The personal report keeps what the user ticks
        /// </summary>
        private void KeepChoice()
        {
            // Ticks are saved only in personalized mode, and having no ticks saves an empty
            // string.
            if (_personalizedMode)
                ObjectFactory.GetInstance<ISettingsRepository>().SetKey(PersonalElementsKey,
                    string.Join(",", ReportElements.Where(e => e.IsSelected).Select(e => e.Type.ToString()).ToArray()));
        }

        /// <summary>
        /// One report the user can put into the custom report; it is available when there is data for it
        /// </summary>
        public class ReportElement : PropertyNotifierBase
        {
            /// <summary>
            /// Ticks made through IsSelected go back to this owner, which updates the preview and
            /// saves the choice.
            /// </summary>
            private readonly CustomReportPresenter _owner;
            private bool _isSelected;

            public ReportElement(CustomReportPresenter owner, ReportType type, bool isAvailable)
            {
                _owner = owner;
                Type = type;
                IsAvailable = isAvailable;
            }

            public ReportType Type { get; private set; }

            public string Name
            {
                get { return ReportName(Type); }
            }

            public bool IsAvailable { get; private set; }

            public bool IsSelected
            {
                get { return _isSelected; }
                // Set from the view: marks the element, rebuilds the owner's preview, then saves
                // the choice if the owner is in personalized mode.
                set
                {
                    Select(value);
                    _owner.UpdatePreview();
                    _owner.KeepChoice();
                }
            }

            /// <summary>
            /// Marks the element and notifies without calling back the owner, for bulk changes such
            /// as loading a saved choice.
            /// </summary>
            internal void Select(bool value)
            {
                _isSelected = value;
                this.OnPropertyChanged(p => p.IsSelected);
            }
        }
    }
}
