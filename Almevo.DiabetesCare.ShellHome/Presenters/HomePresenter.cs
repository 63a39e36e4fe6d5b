/*
 * Drives the home screen, which shows one tile per patient in a wrap panel and adds a tile for
 * creating a patient while there are fewer than eight. The constructor gets the patient
 * repository, adds settings, help and export toolbar buttons, installs the view and fills the
 * panel. Refresh and a confirmed delete rebuild the panel through BindPatients. Each command
 * property builds a new DelegateCommand every time it is read, and most of them open another
 * presenter through the application context.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Shell.Commands;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;
using Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs;
using Almevo.DiabetesCare.ShellHome.Views;
using Almevo.DiabetesCare.ShellHome.Views.Controls;
using Almevo.DiabetesCare.ShellHome.Views.Dialogs;
using StructureMap;
using Control = System.Windows.Controls.Control;

namespace Almevo.DiabetesCare.ShellHome.Presenters
{
    public class HomePresenter : AbstractPresenter
    {
        private IApplicationContext applicationContext;
        private IPatientRepository _patientsRepository;
        /// <summary>
        /// Holds the list loaded by the last BindPatients call, sorted newest first. Help and
        /// Export read it.
        /// </summary>
        private Patient[] _patients;

        public HomePresenter(IApplicationContext applicationContext)
            : base(applicationContext)
        {
            this.applicationContext = applicationContext;
            // The repository comes from the StructureMap container and must be set before the
            // BindPatients call at the end of the constructor, which reads from it.
            _patientsRepository = ObjectFactory.GetInstance<IPatientRepository>();
            AddButton(LocalizedTechnicalTextsService.Loc(this, "txtBtnGCHomeSettings"), @"Media/Settings2.png", Settings,
                      HorizontalAlignment.Left, false, "btnSettings");
            AddButton(LocalizedTechnicalTextsService.Loc(this, "txtBtnHelp"), @"Media/help.png", Help,
                      HorizontalAlignment.Right, false, "btnHelp");
            AddButton(LocalizedTechnicalTextsService.Loc(this, "txtBtnExportProfiles"), @"Media/exportProfile.png", Export,
                      HorizontalAlignment.Right, false, "btnExport");
            // The view must exist before BindPatients runs, because that method casts View.Body to
            // HomeView to reach the wpUsers panel.
            SetView(new HomeView(), View.ToolbarElements);
            BindPatients();
        }

        public override void Refresh()
        {
            base.Refresh();
            // Refresh rebinds only once the repository has been set.
            if (_patientsRepository != null)
                BindPatients();
        }

        public ICommand Help
        {
            get
            {
                return new DelegateCommand(() =>
                                               {
                                                   string currentUserName = null;
                                                   UIElementCollection children = ((HomeView) View.Body).wpUsers.Children;

                                                   // With one tile or none, no tile is picked and the
                                                   // help gets a null name. Otherwise it falls back to
                                                   // "item0", the name BindPatients gives the newest
                                                   // patient.
                                                   if (children.Count > 1)
                                                   {
                                                       currentUserName = "item0";
                                                       double screenWidth = Application.Current.MainWindow.ActualWidth;
                                                       // The best distance starts at the full window width,
                                                       // so a tile whose left edge is closer than that to
                                                       // the centre replaces the fallback.
                                                       double width = screenWidth;

                                                       foreach (Control child in children)
                                                       {
                                                           if (!(child is UserItem)) continue;

                                                           // This is the distance from the window's centre to
                                                           // the tile's left edge. In a 1200-wide window
                                                           // (centre 600), tiles at x = 100, 400 and 700 give
                                                           // 500, 200 and 100, so the tile at 700 is picked.
                                                           double x =
                                                               Math.Abs(screenWidth/2 -
                                                                        child.TranslatePoint(
                                                                            new Point(0, 0),
                                                                            Application.Current.MainWindow).X);

                                                           if (x < width)
                                                           {
                                                               width = x;
                                                               currentUserName = child.Name;
                                                           }
                                                       }
                                                   }

                                                   new HomeHelpDef(_patients.Count(), currentUserName).ShowHelp();
                                               }
                    );
            }
        }

        public ICommand AddPatient
        {
            get
            {
                return new DelegateCommand(() =>
                                               {
                                                   ApplicationContext.Open(
                                                       new NewPatientPresenter(
                                                           ApplicationContext));
                                               }
                    );
            }
        }


        public ICommand GoToPatient
        {
            get
            {
                return new DelegateCommand<Guid>((patientId) =>
                                                     {
                                                         ApplicationContext.Open(
                                                             new PatientHomePresenter(
                                                                 ApplicationContext, patientId));
                                                     }
                    );
            }
        }


        public ICommand EditPatient
        {
            get
            {
                return new DelegateCommand<Guid>((patientId) =>
                                                     {
                                                         ApplicationContext.Open(
                                                             new EditPatientPresenter(
                                                                 ApplicationContext, patientId));
                                                     }
                    );
            }
        }

        public ICommand DeletePatient
        {
            get
            {
                return new DelegateCommand<Guid>((patientId) =>
                                                     {
                                                         // ShowDialog returns a nullable bool, so closing the
                                                         // dialog without confirming counts as no.
                                                         if (new ConfirmPatientDelete().ShowDialog() == true)
                                                         {
                                                             // The patient's norms are deleted before the
                                                             // patient, and then the panel is rebuilt so the tile
                                                             // disappears and Export is re-evaluated.
                                                             ObjectFactory.GetInstance<INormRepository>().DeleteNorm(
                                                                 patientId);

                                                             ObjectFactory.GetInstance<IPatientRepository>().Delete(
                                                                 patientId);

                                                             BindPatients();
                                                         }
                                                     });
            }
        }

        public ICommand Export
        {
            get
            {
                return new DelegateCommand(() => ApplicationContext.Open(new ExportPresenter(ApplicationContext)),
                                           () => _patients != null && _patients.Count() > 0);
            }
        }

        public ICommand Settings
        {
            get
            {
                return new DelegateCommand(
                    () => ApplicationContext.Open(new GlobalSettingsPresenter(ApplicationContext)));
            }
        }

        private void BindPatients()
        {
            WrapPanel patientsPanel = ((HomeView) View.Body).wpUsers;
            // Every tile is removed first, so each bind starts from an empty panel.
            patientsPanel.Children.Clear();

            _patients = _patientsRepository.ListAllFull();
            // The add tile goes in first, and every later tile is inserted at index 0, so it ends
            // up last. With eight or more patients it is left out.
            if (_patients.Count() < 8)
                AddNewPatientItem();

            // The list is sorted newest first, and each tile is inserted at the front. The final
            // order is therefore oldest to newest from left to right, and index 0 ("item0") is the
            // newest patient.
            _patients = _patients.OrderByDescending((p) => p.CreatedAt).ToArray();

            var first = true;

            for (int i = 0; i < _patients.Length; i++)
            {
                AddPatientItem(_patients[i], i, first);
            }

            // Raises a change for the Export property so its availability can be checked again
            // against the new list.
            PropertyChangedExtension.OnPropertyChanged(this, (p) => p.Export);
        }

        private void AddPatientItem(Patient patientSummary, int indx, bool first)
        {
            WrapPanel patientsPanel = ((HomeView) View.Body).wpUsers;
            // Tiles are 285 wide while the panel holds fewer than three. For example, with the add
            // tile and three patients, the first two patients get 285 and the third gets 205.
            var itemSize = patientsPanel.Children.Count < 3 ? 285 : 205;

            // On the fourth tile, the three tiles already in the panel, including the add tile,
            // are shrunk to 205 so all tiles end up one size.
            if (patientsPanel.Children.Count == 3)
            {
                foreach (UserControl child in patientsPanel.Children)
                {
                    child.Height = itemSize;
                    child.Width = itemSize;
                }
            }

            var item =
                new UserItem
                    {
                        Margin = new Thickness(15), Height = itemSize, Width = itemSize,
                        DataContext = patientSummary, UserClick = GoToPatient,
                        DeleteClick = DeletePatient,
                        EditClick = EditPatient,
                        UserClickParameter = patientSummary.Id,
                        Name = "item" + indx
                    };

            // Inserting at the front puts each new tile before the ones added earlier.
            patientsPanel.Children.Insert(0, item);
        }

        private void AddNewPatientItem()
        {
            WrapPanel patientsPanel = ((HomeView) View.Body).wpUsers;
            // The add tile starts at 285 and is shrunk by AddPatientItem once a fourth tile
            // arrives.
            var item = new AddUserItem { Margin = new Thickness(15), Height = 285, Width = 285, Name="NewPatientItem", UserClick = AddPatient };

            patientsPanel.Children.Insert(0, item);
        }
    }
}
