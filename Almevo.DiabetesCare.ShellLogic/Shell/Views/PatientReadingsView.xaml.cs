/*
 * Shows a patient's readings grouped by day and links hover highlighting through the presenter's
 * HighlightedReading property. Mouse enter and leave on a reading write its Id or Guid.Empty to
 * the presenter. The presenter's change notification then scrolls DaysList to the first day that
 * holds that reading. UpdateNorms needs DataContext to be a PatientReadingsPresenter and otherwise
 * does nothing. It also copies the presenter's HighValue and LowValue into the normsConverter
 * resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.Shell.Presenters;

namespace Almevo.DiabetesCare.Shell.Views
{
    /// <summary>
    /// Interaction logic for PatientReadingsView.xaml
    /// </summary>
    public partial class PatientReadingsView : UserControl
    {
        /// <summary>
        /// The presenter that already has the highlight handler attached; UpdateNorms compares
        /// against it so a new DataContext gets its own handler.
        /// </summary>
        private PatientReadingsPresenter _subscribedPresenter;

        public PatientReadingsView()
        {
            InitializeComponent();
            // Both events re-run UpdateNorms, so the norms converter picks up the presenter's
            // current HighValue and LowValue each time the view loads or its visibility changes.
            this.Loaded += (sender, e) => UpdateNorms();
            this.IsVisibleChanged += (sender, e) => UpdateNorms();

        }

        protected void UpdateNorms()
        {
            PatientReadingsPresenter presenter = DataContext as PatientReadingsPresenter;
            if (presenter == null) return;
            // Loaded and each showing call this; the presenter's handler is added once.
            if (presenter != _subscribedPresenter)
            {
                _subscribedPresenter = presenter;
                presenter.PropertyChanged += (s, a) =>
                                                  {
                                                      if (a.PropertyName.Equals("HighlightedReading"))
                                                      {
                                                          // No scrolling happens while the pointer is over
                                                          // DaysList, so the list only follows highlights that
                                                          // change while the pointer is elsewhere.
                                                          if (DaysList.IsMouseOver)
                                                              return;
                                                          for (int itemIndex = 0; itemIndex < DaysList.Items.Count; itemIndex++)
                                                          {
                                                              // Each item is a day paired with its intervals and
                                                              // their readings; the day matches if any reading in
                                                              // any interval has the highlighted Id.
                                                              if (((KeyValuePair<SingleDayReadings, IDictionary<DomainModel.Intervals.PresentationModels.DayIntervalViewModel, IEnumerable<SingleReading>>>)
                                                                  DaysList.Items[itemIndex])
                                                                      .Value.Any(v => v.Value.Any(it => it.Id == presenter.HighlightedReading)))
                                                              {
                                                                  VirtualizedScrollIntoView(DaysList, itemIndex);
                                                                  // Only the first matching day is scrolled to.
                                                                  break;
                                                              }
                                                          }
                                                      }
                                                  };
            }
            ((Infrastructure.NormsConverter) Resources["normsConverter"]).High = presenter.HighValue;
            ((Infrastructure.NormsConverter) Resources["normsConverter"]).Low = presenter.LowValue;
        }


        public static void VirtualizedScrollIntoView(ListView control, int index)
        {
            try
            {

                // The ScrollViewer is taken as the first child of the ListView's first visual
                // child; any exception here, including a null sv, is only written to debug output.
                ScrollViewer sv = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(control, 0), 0) as ScrollViewer;
                sv.ScrollToVerticalOffset(index);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("What the..." + ex.Message);
            }
        }

        private void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            var presenter = DataContext as PatientReadingsPresenter;
            // The sender's DataContext must be a SingleReading; its Id becomes the presenter's
            // highlight, which can trigger the scroll logic in UpdateNorms.
            presenter.HighlightedReading = ((SingleReading) ((FrameworkElement) sender).DataContext).Id;
        }

        private void UIElement_OnMouseLeave(object sender, MouseEventArgs e)
        {
            var presenter = DataContext as PatientReadingsPresenter;
            presenter.HighlightedReading = Guid.Empty;
        }

        private void DaysList_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            foreach(CheckBox cb in FindVisualChildren<CheckBox>((ListView)sender))
            {
                if(cb.IsMouseOver)
                {
                    // The command of the first checkbox under the pointer runs here, and marking
                    // the event handled leaves later handlers of this press with nothing to do.
                    cb.Command.Execute(cb.CommandParameter);
                    e.Handled = true;
                    break;
                }
            }            
        }

        /// <summary>
        /// Walks the visual tree depth-first and lazily. Each match is yielded before its own
        /// descendants, and matches are still searched below it. A null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }  
    }
}
