/*
 * Code-behind for the patient editor. It fills the birth-date combos, keeps the sex radio buttons
 * and the avatar choice in step with the AbstractEditPatientPresenter found in DataContext, and
 * reports whether the form may be saved.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Almevo.DiabetesCare.DomainModel.Patients.Enums;
using Almevo.DiabetesCare.Shell.Views.Validations;
using Almevo.DiabetesCare.ShellHome.Presenters;

namespace Almevo.DiabetesCare.ShellHome.Views
{
    /// <summary>
    /// A new or an existing patient's details
    /// </summary>
    public partial class EditPatientView : UserControl
    {
        public EditPatientView()
        {
            InitializeComponent();
            comboDay.ItemsSource = Enumerable.Range(1, 31).ToList();
            comboMonth.ItemsSource = Enumerable.Range(1, 12).ToList();
            // Year - 1899 values cover 1900 through the current year inclusive, listed newest
            // first.
            comboYear.ItemsSource = Enumerable.Range(1900, DateTime.Now.Year - 1899).Reverse().ToList();
            DataContextChanged += (sender, e) =>
                {
                    var presenter = Presenter;
                    // Any DataContext that is not an AbstractEditPatientPresenter, null included,
                    // leaves the view untouched.
                    if (presenter == null) return;
                    ((DynamicPESELValidationRule)Resources["peselRule"]).Nationality = presenter.Patient.Nationality;
                    ShowSex();
                    // Later changes of Patient or PatientSex redraw the radio buttons.
                    presenter.PropertyChanged += (s, a) =>
                        {
                            if (a.PropertyName == "Patient" || a.PropertyName == "PatientSex") ShowSex();
                        };
                };
        }

        /// <summary>
        /// No field breaks its validation rule and the birth date is chosen
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !Validation.GetHasError(textBoxPesel) && !Validation.GetHasError(textBoxDiabetesSince)
                       && comboDay.SelectedItem != null && comboMonth.SelectedItem != null && comboYear.SelectedItem != null;
            }
        }

        private AbstractEditPatientPresenter Presenter
        {
            get { return DataContext as AbstractEditPatientPresenter; }
        }

        private void ShowSex()
        {
            // Both buttons are set, so a sex other than Female or Male leaves neither checked.
            rbFemale.IsChecked = Presenter.PatientSex == Sex.Female;
            rbMale.IsChecked = Presenter.PatientSex == Sex.Male;
        }

        private void Sex_Checked(object sender, RoutedEventArgs e)
        {
            // Any sender other than rbFemale counts as male; with no presenter the click is
            // ignored.
            if (Presenter != null) Presenter.PatientSex = sender == rbFemale ? Sex.Female : Sex.Male;
        }

        private void Avatar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's Tag must hold an Avatar, which becomes the patient's avatar.
            Presenter.PatientAvatar = (Avatar)((FrameworkElement)sender).Tag;
        }
    }
}
