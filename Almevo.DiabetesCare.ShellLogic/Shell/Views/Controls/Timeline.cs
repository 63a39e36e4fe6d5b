/*
 * Draws daily values from SourceData as an area chart from StartDate to EndDate, and lets the user
 * pick a sub-range with two GridSplitters or by dragging the band between them. The selection is
 * held in the widths of MainGrid's outer columns 0 and 4. DrawTimeline turns the selected dates
 * into those widths. HandleMouseMovement turns the widths back into dates, resizes the clipping
 * panels and refreshes the labels. Both kinds of drag end by raising OnSelectedDatesChanged with
 * null event data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Almevo.DiabetesCare.Globalization;

namespace Almevo.DiabetesCare.Shell.Views.Controls
{
    public partial class Timeline : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region Public Events and Delegates

        /// <summary>
        /// Raised with null EventArgs when a splitter drag or a band drag completes; the new range
        /// is in SelectedStartDate and SelectedEndDate.
        /// </summary>
        public event EventHandler OnSelectedDatesChanged;

        #endregion

        #region Private Fields

        /// <summary>
        /// Pixels per day after DrawTimeline, but days per pixel after HandleMouseMovement, so its
        /// meaning depends on which method ran last.
        /// </summary>
        private double _dayFactor;
        private int _totalDays;
        private DateTime _selectedStartDate;
        private bool _handlersAdded;
        /// <summary>
        /// X limits in MainGrid coordinates, taken when a splitter drag starts and checked on every
        /// preview move so one splitter cannot cross the other.
        /// </summary>
        private double minRightSpace;
        private double minLeftSpace;
        #endregion

        #region Public Properties

        public static readonly DependencyProperty SelectedStartDateProperty =
            DependencyProperty.Register("SelectedStartDate", typeof(DateTime), typeof(Timeline),
                new PropertyMetadata(DateTime.MinValue, new PropertyChangedCallback(OnSelectedStartDateChanged)));

        /// <summary>
        /// The getter recomputes the span on every read, so a value passed to the setter never
        /// reaches a caller.
        /// </summary>
        public int TotalDays
        {
            get
            {
                _totalDays = (EndDate - StartDate).Days;
                return _totalDays;
            }
            set { _totalDays = value; }
        }

        public string TimescaleFormat { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public DateTime SelectedStartDate
        {
            get { return (DateTime)GetValue(SelectedStartDateProperty); }
            set { SetValue(SelectedStartDateProperty, value); }
        }

        public DateTime SelectedEndDate { get; set; }
        /// <summary>
        /// DrawTimeline looks keys up as StartDate.Date plus whole days, so a key with a time of
        /// day other than midnight is never plotted.
        /// </summary>
        public Dictionary<DateTime, decimal> SourceData { get; set; }

        #endregion

        #region Constructors and Destructors

        public Timeline()
        {
            InitializeComponent();
            TimescaleFormat = "dd MMM yyyy";
            // The whole range is selected until the dates are set; the first draw replaces the
            // selected dates with the dates read back from the column widths.
            StartDate = DateTime.Now.AddYears(-3);
            SelectedStartDate = StartDate;
            EndDate = DateTime.Now;
            SelectedEndDate = EndDate;
            // Splitter handlers and the first draw wait for Loaded, when MainGrid has an actual
            // size to scale against.
            Loaded += (o, args) =>
            {
                // Loaded comes again each time the control is shown; the handlers are added once.
                if (_handlersAdded)
                {
                    DrawTimeline();
                    return;
                }
                _handlersAdded = true;
                splitterAfter.MouseMove += splitter_MouseMove;
                splitterBefore.MouseMove += splitter_MouseMove;
                splitterAfter.PreviewMouseMove += SplitterAfter_PreviewMouseMove;
                splitterBefore.PreviewMouseMove += SplitterBefore_PreviewMouseMove;
                splitterBefore.DragStarted += SplitterBefore_DragStarted;
                splitterAfter.DragStarted += SplitterAfter_DragStarted;
                splitterBefore.DragCompleted += SplitterBefore_MouseLeftButtonUp;
                splitterAfter.DragCompleted += SplitterAfter_MouseLeftButtonUp;

                DrawTimeline();

                SizeChanged += (s, e) =>
                {
                    if (_lastDrawSize != Size.Empty &&  _lastDrawSize == e.NewSize)
                        return;

                    // Both outer columns are collapsed and laid out before the redraw, which sets
                    // them again from the stored dates at the new scale.
                    MainGrid.ColumnDefinitions[0].Width = new GridLength(0);
                    MainGrid.ColumnDefinitions[4].Width = new GridLength(0);
                    MainGrid.UpdateLayout();
                    DrawTimeline();
                };
            };
            StackPanelSelected.MouseLeftButtonDown += StackPanelSelected_MouseLeftButtonDown;
            StackPanelSelected.MouseLeftButtonUp += StackPanelSelected_MouseLeftButtonUp;
            StackPanelSelected.MouseMove += StackPanelSelected_MouseMove;
        }

        private void SplitterAfter_MouseLeftButtonUp(object sender, DragCompletedEventArgs e)
        {
            if (OnSelectedDatesChanged != null)
            {
                OnSelectedDatesChanged(this, null);
            }
        }

        private void SplitterBefore_MouseLeftButtonUp(object sender, DragCompletedEventArgs e)
        {
            if (OnSelectedDatesChanged != null)
            {
                OnSelectedDatesChanged(this, null);
            }
        }

        private void SplitterBefore_DragStarted(object sender, DragStartedEventArgs e)
        {
            // This is the left edge of splitterAfter minus 5 px: a 600 px grid with column 4 at
            // 100 and a 5 px splitter gives 600 − 5 − 100 − 5 = 490.
            minRightSpace = (MainGrid.ActualWidth - 5 - MainGrid.ColumnDefinitions[4].ActualWidth - MainGrid.ColumnDefinitions[3].ActualWidth);
        }

        private void SplitterAfter_DragStarted(object sender, DragStartedEventArgs e)
        {
            // This is the right edge of splitterBefore plus 5 px: column 0 at 100 and a 5 px
            // splitter give 110.
            minLeftSpace = (MainGrid.ColumnDefinitions[0].ActualWidth + 5 + MainGrid.ColumnDefinitions[1].ActualWidth);
        }

        private void SplitterBefore_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Handling the preview event also marks the bubbling MouseMove as handled, so the
            // splitter does not act on moves at or past the limit.
            if (e.GetPosition(MainGrid).X >= minRightSpace)
            {
                e.Handled = true;
            }
        }

        private void SplitterAfter_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.GetPosition(MainGrid).X <= minLeftSpace)
            {
                e.Handled = true;
            }
        }

        #endregion

        #region Private Methods

        private void StackPanelSelected_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The flag limits this to releases that follow a press on the band.
            if (isInDrag)
            {
                FrameworkElement fe = sender as FrameworkElement;
                fe.ReleaseMouseCapture();
                isInDrag = false;
                e.Handled = true;
                if (OnSelectedDatesChanged != null)
                {
                    OnSelectedDatesChanged(this, null);
                }
            }
        }


        /// <summary>
        /// These are the widths at the moment the band is pressed; each move offsets both by the
        /// total distance dragged since the press.
        /// </summary>
        double originalWidthBefore;
        double originalWidthAfter;

        private void StackPanelSelected_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            originalWidthBefore = MainGrid.ColumnDefinitions[0].ActualWidth;
            originalWidthAfter = MainGrid.ColumnDefinitions[4].ActualWidth;

            FrameworkElement fe = sender as FrameworkElement;

            // Positions are taken relative to the root, not the band, because the band itself
            // moves during the drag.
            anchorPoint = e.GetPosition(null);
            transform = new TranslateTransform();
            // Capture keeps MouseMove and MouseLeftButtonUp coming here even when the pointer
            // leaves the band.
            fe.CaptureMouse();
            isInDrag = true;
            e.Handled = true;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        Size _lastDrawSize = Size.Empty;
        Point currentPoint = new Point();
        Point anchorPoint = new Point();

        TranslateTransform transform = new TranslateTransform();

        bool isInDrag = false;

        private void StackPanelSelected_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (isInDrag)
            {
                currentPoint = e.GetPosition(null);
                // transform.X accumulates the total horizontal offset; resetting the anchor below
                // makes each step count only once.
                transform.X += currentPoint.X - anchorPoint.X;
                transform.Y += currentPoint.Y - anchorPoint.Y;

                // Both widths shift by the same offset, so the selected span keeps its width:
                // originals 100 and 200 with a 30 px drag become 130 and 170.
                double newWidthBefore = originalWidthBefore + transform.X;
                double newWidthAfter = originalWidthAfter - transform.X;

                // A step that would push either side below zero or past the grid is skipped, and
                // the band stays at its last valid place.
                if ((newWidthBefore >= 0) && (newWidthBefore <= MainGrid.ActualWidth - newWidthAfter)
                    && (newWidthAfter >= 0) && (newWidthAfter <= MainGrid.ActualWidth - newWidthBefore))
                {
                    MainGrid.ColumnDefinitions[0].Width = new GridLength(newWidthBefore);
                    MainGrid.ColumnDefinitions[4].Width = new GridLength(newWidthAfter);
                    // Layout is forced so that HandleMouseMovement reads the new ActualWidth
                    // values.
                    MainGrid.UpdateLayout();
                }

                anchorPoint = currentPoint;
                HandleMouseMovement();
            }
        }

        public void DrawTimeline()
        {
            try
            {
                // Max throws when SourceData is null or empty, and the catch then abandons the
                // draw.
                decimal max = SourceData.Values.Max();
                // With this multiplier the largest value reaches 80% of the height: a 200 px
                // height and a maximum of 250 give 0.64, so 250 plots at y = 40.
                double valueMultiplier = MainGrid.ActualHeight/(double) max*0.8;
                _dayFactor = MainGrid.ActualWidth/TotalDays;

                // All three polygons get the same full-width outline; the panels around them clip
                // each one to its own part of the range.
                PolygonBefore.Width = MainGrid.ActualWidth;
                PolygonSelected.Width = MainGrid.ActualWidth;
                PolygonAfter.Width = MainGrid.ActualWidth;

                StackPanelBefore.Width = (SelectedStartDate - StartDate).Days*_dayFactor;
                StackPanelAfter.Width = (EndDate - SelectedEndDate).Days*_dayFactor;

                PolygonBefore.Points.Clear();
                PolygonSelected.Points.Clear();
                PolygonAfter.Points.Clear();

                // Starting and ending at the bottom corners closes the outline into an area under
                // the curve.
                PolygonBefore.Points.Add(new Point(0.0, MainGrid.ActualHeight));
                PolygonSelected.Points.Add(new Point(0.0, MainGrid.ActualHeight));
                PolygonAfter.Points.Add(new Point(0.0, MainGrid.ActualHeight));

                var diff = (EndDate.Date - StartDate.Date).Days;
                // There is one point per calendar day through EndDate; days missing from
                // SourceData drop to the baseline instead of being skipped.
                for (int i = 0; i <= diff; i++)
                {
                    var date = StartDate.Date.AddDays(i);
                    if (SourceData.ContainsKey(date))
                    {
                        double x = i*_dayFactor;
                        double y = MainGrid.ActualHeight - (double) SourceData[date]*valueMultiplier;
                        PolygonBefore.Points.Add(new Point(x, y));
                        PolygonSelected.Points.Add(new Point(x,  y));
                        PolygonAfter.Points.Add(new Point(x, y));
                    }
                    else
                    {
                        double x = i*_dayFactor;
                        double y = MainGrid.ActualHeight - 0*valueMultiplier;
                        PolygonBefore.Points.Add(new Point(x, y));
                        PolygonSelected.Points.Add(new Point(x, y));
                        PolygonAfter.Points.Add(new Point(x, y));
                    }
                }

                PolygonBefore.Points.Add(new Point(MainGrid.ActualWidth, MainGrid.ActualHeight));
                PolygonSelected.Points.Add(new Point(MainGrid.ActualWidth, MainGrid.ActualHeight));
                PolygonAfter.Points.Add(new Point(MainGrid.ActualWidth, MainGrid.ActualHeight));

                var daysBefore = ((SelectedStartDate - StartDate)).Days;
                // At 1.5 px per day, a selection starting 200 days after StartDate makes column 0
                // 300 px wide.
                MainGrid.ColumnDefinitions[0].Width = new GridLength(daysBefore*_dayFactor);
                var daysAfter = ((EndDate - SelectedEndDate)).Days;
                MainGrid.ColumnDefinitions[4].Width = new GridLength(daysAfter*_dayFactor);
                MainGrid.UpdateLayout();

                // Reading the dates back from these widths rounds them to whole days at the
                // current scale.
                HandleMouseMovement();
                UpdateLabels();
            }
            catch
            {
                // Any exception ends the draw at the point where it occurred, so earlier steps may
                // already have taken effect.
                return;
            }
        }

        private void UpdateSelectedDatesLabels()
        {
            // Days per pixel: 1095 days over 730 px gives 1.5, so a 200 px
            // column 0 maps to StartDate plus 300 days.
            double daysPerPixel = TotalDays/MainGrid.ActualWidth;

            lblSelectedStartDate.Content = StartDate.AddDays(MainGrid.ColumnDefinitions[0].ActualWidth*daysPerPixel).ToString(TimescaleFormat);
            // The end position adds the widths of columns 0 to 3, the splitters included, so it
            // lies where column 4 begins, as SelectedEndDate does.
            lblSelectedEndDate.Content =
                StartDate.AddDays((MainGrid.ColumnDefinitions[0].ActualWidth + MainGrid.ColumnDefinitions[1].ActualWidth +
                                   MainGrid.ColumnDefinitions[2].ActualWidth + MainGrid.ColumnDefinitions[3].ActualWidth)*daysPerPixel).ToString(TimescaleFormat);
        }

        private void UpdateLabels()
        {
            ChartVerticalLines.UpdateLayout();
            double daysPerPixel = TotalDays/MainGrid.ActualWidth;

            lblVDate1.Content = StartDate.ToString(TimescaleFormat);

            double columnWidth = ChartVerticalLines.ColumnDefinitions[0].ActualWidth;

            // Label n shows the date n − 1 equal column widths from StartDate; lblVDate6, at five
            // widths, falls on the right edge.
            lblVDate2.Content = StartDate.AddDays(columnWidth*daysPerPixel).ToString(TimescaleFormat);
            lblVDate3.Content = StartDate.AddDays(2*columnWidth*daysPerPixel).ToString(TimescaleFormat);
            lblVDate4.Content = StartDate.AddDays(3*columnWidth*daysPerPixel).ToString(TimescaleFormat);
            lblVDate5.Content = StartDate.AddDays(4*columnWidth*daysPerPixel).ToString(TimescaleFormat);
            lblVDate6.Content = StartDate.AddDays(5*columnWidth*daysPerPixel).ToString(TimescaleFormat);
        }

        private void splitter_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var splitter = sender as GridSplitter;
            // Only moves during an active drag update the selection; hovering over a splitter
            // changes nothing.
            if (splitter != null && splitter.IsDragging)
            {
                HandleMouseMovement();
            }
        }

        private static void OnSelectedStartDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var timeline = d as Timeline;
            timeline.OnSelectedStartDateChanged(e);
        }

        private void OnSelectedStartDateChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private void HandleMouseMovement()
        {
            double widthBefore = MainGrid.ColumnDefinitions[0].ActualWidth;

            // 1095 days over 1095 px gives one day per pixel.
            _dayFactor = TotalDays/MainGrid.ActualWidth;
            if (widthBefore >= 0)
            {
                StackPanelBefore.Width = widthBefore;
                // Dates snap to whole days: at 1.5 days per pixel, a 101 px column 0 gives 151.5,
                // which rounds to 152 days after StartDate.
                SelectedStartDate = StartDate.AddDays((int) Math.Round((_dayFactor)*widthBefore));
            }

            double widthAfter = MainGrid.ColumnDefinitions[4].ActualWidth;

            // The after side is updated only while it leaves room for column 0; otherwise the end
            // date and the selected panel keep their last values.
            if (widthAfter >= 0 && widthAfter < (MainGrid.ActualWidth - widthBefore))
            {
                StackPanelAfter.Width = widthAfter;
                SelectedEndDate = EndDate.AddDays((int) Math.Round((_dayFactor)*widthAfter)*(-1));
                double widthSelected = MainGrid.ActualWidth - widthAfter - widthBefore;
                StackPanelSelected.Width = widthSelected;

                StackPanelSelected.Margin = new Thickness(widthBefore, 0.0, 0.0, 0.0);
                // The negative margin lines PolygonSelected's points up with the other polygons,
                // while its panel starts at widthBefore.
                PolygonSelected.Margin =new Thickness((widthBefore * (-1)), 0.0, 0.0, 0.0);
            }

            if (PropertyChanged != null)
            {
                // Both notifications are raised on every call, whether or not the dates changed.
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SelectedStartDate"));
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SelectedEndDate"));
            }

            UpdateSelectedDatesLabels();
        }

        #endregion
    }
}
