/*
 * Lets the user pick patients and export their data to a file. Every stored patient is shown as a
 * clickable tile. Each tile click runs ExportItem, which adds or removes that patient's id in
 * _patientsList. DoExport is enabled only while that list is non-empty. It asks for a target file
 * and runs the export on a worker thread via ServiceBroker, publishing Progress and IsWorking as
 * it goes. The result message and the re-enabling of the back button are then marshalled back
 * through the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Collections.ObjectModel;
using StructureMap;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Shell;
using Almevo.DiabetesCare.Shell.Commands;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.ShellHome.Views;
using Almevo.DiabetesCare.ShellHome.Views.Controls;
using Application=System.Windows.Application;
using MessageBox=System.Windows.MessageBox;
using HorizontalAlignment=System.Windows.HorizontalAlignment;
using Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs;

namespace Almevo.DiabetesCare.ShellHome.Presenters
{
    public class ExportPresenter : AbstractOneStepNavigationPresenter
    {
        private IPatientRepository _patientsRepository;
        /// <summary>
        /// Looked up once and used as the key that DisableButton and EnableButton take for the back
        /// button.
        /// </summary>
        private readonly string BACK_BTN_LABEL = LocalizedTechnicalTextsService.Loc("txtBtnBackToUsers");
        /// <summary>
        /// Ids of the patients currently selected for export; ExportItem changes this list and
        /// DoExport reads it.
        /// </summary>
        private ICollection<Guid> _patientsList = new Collection<Guid>();

        public double Progress { get; set; }

        public bool IsWorking { get; set; }

        public ExportPresenter(IApplicationContext applicationContext)
            : base(applicationContext)
        {
            _patientsRepository = ObjectFactory.GetInstance<IPatientRepository>();

            SetView(new ExportView(), LocalizedTechnicalTextsService.Loc(this, "txtBtnBackToUsers"), GoBack);
            AddButton(LocalizedTechnicalTextsService.Loc(this, "txtBtnHelp"),
              "Media/help.png",
              Help, HorizontalAlignment.Right, false,
              "btnHelp", false);
            BindPatients();
        }

        private void BindPatients()
        {
            // The panel is cleared first so that binding again does not duplicate tiles.
            var wpUsers = ((ExportView) View.Body).wpUsers;
            wpUsers.Children.Clear();
            var patientsFull = _patientsRepository.ListAllFull();
            // Tile width depends on the patient count: fewer than 3 patients gives 285-wide tiles,
            // otherwise 205. For example, 2 patients produce two tiles of width 285.
            var size = (patientsFull.Count() < 3) ? 285 : 205;

            foreach (var patient in patientsFull)
            {
                AddExportItem(patient, size);
            }
        }
        
        private void AddExportItem(DomainModel.Patients.Entities.Patient patientSummary, int size)
        {
            var container = ((ExportView)View.Body).wpUsers;
            var exportItem = new ExportItem
            {
                Margin = new Thickness(15),
                Height = 80,
                Width = size,
                DataContext = patientSummary,
                ExportUserClickParameter = patientSummary.Id,
                ExportUserClick = ExportItem,
            };
            
            // Only the first tile added gets this name. Because every later tile is inserted at
            // index 0, that named tile ends up last in the panel.
            if (container.Children.Count == 0)
            {
                exportItem.Name = "firstExportItem";
            }
            // Inserting at the front reverses repository order: patients A, B, C are displayed as
            // C, B, A.
            container.Children.Insert(0, exportItem);
        }

        public ICommand ExportItem
        {
            get
            {
                return new DelegateCommand<Guid>(patientId =>
                                                     {
                                                         // Each call toggles membership, so clicking a tile
                                                         // once selects it and clicking again deselects it.
                                                         // The Contains check keeps an id from being added
                                                         // twice.
                                                         if (_patientsList.Contains(patientId))
                                                         {
                                                             _patientsList.Remove(patientId);
                                                         } else
                                                         {
                                                             _patientsList.Add(patientId);
                                                         }
                                                     });
            }
        }

        public ICommand DoExport
        {
            get
            {
                return new DelegateCommand(
                    () =>
                    {
                        // The back button stays disabled while exporting. It is re-enabled if the
                        // dialog is cancelled or after the export finishes.
                        DisableButton(BACK_BTN_LABEL);
                        if (_patientsList.Count == 0)
                        {
                            MessageBox.Show(Application.Current.MainWindow,
                                        LocalizedTechnicalTextsService.Loc(this, "txtMsgNoUsersSelectedForExport"),
                                        LocalizedTechnicalTextsService.Loc(this, "txtMsgTitleOperationCompleted"),
                                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        else {
                            
                            var saveFileDialog = new SaveFileDialog
                                                     {
                                                         CreatePrompt = false,
                                                         OverwritePrompt = true,
                                                         Title = LocalizedTechnicalTextsService.Loc(this, "txtDbSaveDlgTitle"),
                                                         Filter = LocalizedTechnicalTextsService.Loc(this, "txtDbSaveDlgFilter"),
                                                         AddExtension = true,
                                                     };
                            // Cancelling the dialog skips the export entirely.
                            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                            {
                                
                                var dbExporter = new DatabaseExporter();
                                IsWorking = true;
                                this.OnPropertyChanged(p => p.IsWorking);
                                // The progress handler is attached before the export starts, so
                                // every reported step reaches Progress.
                                dbExporter.ProgressChanged += (sender, e) =>
                                {
                                    Progress = e.Progress;
                                    this.OnPropertyChanged(p => p.Progress);
                                };

                                ServiceBroker.RunInThread("Exporting", true, () =>
                                {
                                    bool result = dbExporter.Export(saveFileDialog.FileName, _patientsList);
                                    // The result message and the button state touch the UI, so
                                    // they are run synchronously on the UI dispatcher rather than
                                    // on the export thread.
                                    ApplicationContext.UIDispatcher.Invoke(new Action(() =>
                                    {
                                        IsWorking = false;
                                        this.OnPropertyChanged(p => p.IsWorking);
                                        if (result)
                                        {
                                            MessageBox.Show(Application.Current.MainWindow,
                                                LocalizedTechnicalTextsService.Loc(this, "txtMsgDbExportCompleted"),
                                                LocalizedTechnicalTextsService.Loc(this,
                                                                                   "txtMsgTitleOperationCompleted"),
                                                MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        }
                                        else
                                        {
                                            MessageBox.Show(Application.Current.MainWindow,
                                                LocalizedTechnicalTextsService.Loc(this, "TxtDataExportFailed"),
                                                LocalizedTechnicalTextsService.Loc(this,"TxtDataExportProblem"),
                                                MessageBoxButton.OK, MessageBoxImage.Error);
                                        }
                                        EnableButton(BACK_BTN_LABEL);
                                    }), new object[0]);
                                });
                            }
                            else
                            {
                                EnableButton(BACK_BTN_LABEL);
                            }
                        }
                    },
                    () =>
                        {
                            // Matches the guard above: the command is only available once at least
                            // one patient is selected.
                            return _patientsList.Count > 0;
                        });
            }
        }

        public ICommand Help
        {
            get
            {
                return new DelegateCommand(()=>new ExportHelpDef().ShowHelp());
            }
        }
    }
}
