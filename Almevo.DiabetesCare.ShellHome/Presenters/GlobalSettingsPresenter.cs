/*
 * Exposes the print template setting, stored as a string under one key of the settings repository
 * resolved from StructureMap, together with its localized display name and a help command.
 * PatientHomeActionsPresenter reads the same static members to decide what to print.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Almevo.DiabetesCare.Commons.Repositories;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Reports.DomainModel.Enums;
using Almevo.DiabetesCare.Shell.Commands;
using Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs;
using Almevo.DiabetesCare.ShellHome.Views;
using StructureMap;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    /// <summary>
    /// The program's settings: the print template, kept in the settings table
    /// </summary>
    public class GlobalSettingsPresenter : AbstractOneStepNavigationPresenter, ILocTechRes
    {
        private const string PrintTemplateKey = "PrintTemplate";

        /// <summary>
        /// The report each print template prints; the template "custom" opens the personal report instead
        /// </summary>
        public static readonly IDictionary<string, ReportType> TemplateReports = new Dictionary<string, ReportType>
            {
                { "pie", ReportType.PieChartReport },
                { "economic", ReportType.EconomicReport },
                { "column", ReportType.ColumnChartReport }
            };

        public GlobalSettingsPresenter(IApplicationContext applicationContext)
            : base(applicationContext)
        {
            AddButton(LocalizedTechnicalTextsService.Loc(this, "txtBtnHelp"), "Media/help.png", Help, HorizontalAlignment.Right, false, "btnHelp", false);
            SetView(new GlobalSettingsView(), LocalizedTechnicalTextsService.Loc(this, "txtBtnBackToUsers"), GoBack);
        }

        /// <summary>
        /// The chosen print template: "pie" (the default), "economic", "column" or "custom"
        /// </summary>
        public static string CurrentPrintTemplate
        {
            // Read from the repository on every access, so a value saved anywhere is seen at once;
            // with no stored value the template is "pie".
            get { return ObjectFactory.GetInstance<ISettingsRepository>().GetKey(PrintTemplateKey, "pie"); }
        }

        public string PrintTemplate
        {
            get { return CurrentPrintTemplate; }
            set
            {
                ObjectFactory.GetInstance<ISettingsRepository>().SetKey(PrintTemplateKey, value);
                // Both properties are announced because PrintTemplateName is derived from
                // PrintTemplate, and bindings to it would otherwise keep the old name.
                this.OnPropertyChanged(p => p.PrintTemplate);
                this.OnPropertyChanged(p => p.PrintTemplateName);
            }
        }

        public string PrintTemplateName
        {
            get
            {
                var template = PrintTemplate;
                // Known templates map to the key "TxtReport" plus the ReportType name, e.g.
                // "economic" gives "TxtReportEconomicReport"; any other value, "custom" included,
                // gives "TxtPersonalReport".
                return LocalizedTechnicalTextsService.Loc(this, TemplateReports.ContainsKey(template) ? "TxtReport" + TemplateReports[template] : "TxtPersonalReport");
            }
        }

        public ICommand Help
        {
            // A new command is built on each read; it shows this screen's help definition.
            get { return new DelegateCommand(() => new GlobalSettingsHelpDef().ShowHelp()); }
        }
    }
}
