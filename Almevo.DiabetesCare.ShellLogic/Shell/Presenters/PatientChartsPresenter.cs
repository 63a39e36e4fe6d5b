/*
 * Draws the readings of a PatientReadingsPresenter on two WPF canvases. The trend chart places
 * each reading by its time within the shown date range and joins the points with a line. The day
 * chart places each reading by its time of day, with a labelled line at the start of each day
 * interval. Both charts share one vertical scale, set by the highest reading or the high norm, and
 * shade the band between the norms. Each canvas is redrawn whenever it changes size, and hovering
 * over a point sets the readings presenter's highlighted reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Norms.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.Globalization.MetricsLocalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions;
using Almevo.DiabetesCare.Shell.Presenters.Enums;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;
using Almevo.DiabetesCare.Shell.Views;
using Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    /// <summary>
    /// Charts of the readings with the norm band: over the date range shown (trend), and over the
    /// hours of the day split by the day intervals
    /// </summary>
    public class PatientChartsPresenter : AbstractPresenter, IPatientChartsPresenter
    {
        private readonly PatientReadingsPresenter _readingsPresenter;
        private readonly PatientChartsView _view;

        public PatientChartsPresenter(IApplicationContext applicationContext, ReadingsIntervalsDecorator dayIntervals,
                                      ReadingsCollection readings, ValuesNorm norms, PatientReadingsPresenter readingsPresenter)
            : base(applicationContext)
        {
            _readingsPresenter = readingsPresenter;
            DayIntervals = dayIntervals;
            Readings = readings;
            Norms = norms;
            _view = new PatientChartsView();
            // Canvases have zero size until they are laid out, so drawing happens on SizeChanged,
            // and again on every resize.
            _view.trendCanvas.SizeChanged += (sender, e) => ReDraw();
            _view.dayCanvas.SizeChanged += (sender, e) => ReDraw();
            SetView(_view, null);
        }

        /// <summary>
        /// Setting these properties does not redraw, and ReDraw reads them anew on each call.
        /// </summary>
        public ReadingsCollection Readings { get; set; }

        public ReadingsIntervalsDecorator DayIntervals { get; set; }

        public ValuesNorm Norms { get; set; }

        public SelectedTab SelectedTab
        {
            // The tab index follows the enum order: 0 for the trend chart and 1 for the day chart.
            get { return (SelectedTab)_view.chartTabs.SelectedIndex; }
            set { _view.chartTabs.SelectedIndex = (int)value; }
        }

        public void ReDraw()
        {
            var readings = ((IEnumerable<SingleReading>)Readings).ToList();
            // The top of the scale is 10% above the larger of the highest reading and the high
            // norm, plus 10. For example, a highest reading of 180 with a high norm of 140 gives
            // 180 × 1.1 + 10 = 208.
            var top = Math.Max(readings.Count == 0 ? 0 : readings.Max(r => r.Value), Norms.High) * 1.1m + 10;

            var from = _readingsPresenter.ShownFrom ?? DateTime.Now.Date;
            // The span includes the whole last day. From 1 March to 10 March gives 10 days, so a
            // reading at noon on 6 March lands 5.5 / 10 = 0.55 across. Null bounds fall back to
            // today.
            var days = ((_readingsPresenter.ShownTo ?? DateTime.Now.Date).AddDays(1) - from).TotalDays;
            Draw(_view.trendCanvas, top, readings, r => (r.Timestamp - from).TotalDays / days, new Dictionary<double, string>(), true);

            // A reading's day-chart position is its hour of the day over 24, so 18:00 gives 0.75.
            // Each interval's start becomes a named vertical line, and the points are not joined.
            Draw(_view.dayCanvas, top, readings, r => r.Timestamp.TimeOfDay.TotalHours / 24,
                 DayIntervals.ToDictionary(i => i.Start.TotalHours / 24, i => i.Name), false);
        }

        /// <summary>
        /// Draws the norm band, a line and name at each position of lines, and each reading at its
        /// position (0 to 1 across) and value; a reading under the mouse is highlighted in the readings list
        /// </summary>
        private void Draw(Canvas canvas, decimal top, IList<SingleReading> readings, Func<SingleReading, double> position,
                          IDictionary<double, string> lines, bool connect)
        {
            // Each call rebuilds the whole canvas, so the old shapes go first.
            canvas.Children.Clear();
            double width = canvas.ActualWidth, height = canvas.ActualHeight;
            // Before layout the size is zero, and drawing is left to the next SizeChanged.
            if (width == 0 || height == 0) return;
            // Maps a value to pixels from the bottom: 0 goes to height and top goes to 0. With top
            // 208 and height 416, a value of 104 lands at 208.
            Func<decimal, double> y = value => height - (double)(value / top) * height;

            // The band runs from the high norm down to the low norm, and Math.Max keeps its height
            // at zero when Low is above High.
            var band = new Rectangle { Width = width, Height = Math.Max(0, y(Norms.Low) - y(Norms.High)), Fill = Brushes.Honeydew };
            Canvas.SetTop(band, y(Norms.High));
            canvas.Children.Add(band);
            // The norm labels show the values converted for display, at the left edge on each
            // norm's line.
            foreach (var norm in new[] { Norms.Low, Norms.High })
                AddText(canvas, MetricConversionsService.ConvertForReadOnly(norm, Metrics.BloodGlucose).ToString(), 0, y(norm));

            foreach (var line in lines)
            {
                canvas.Children.Add(new Line { X1 = line.Key * width, X2 = line.Key * width, Y1 = 0, Y2 = height, Stroke = Brushes.LightGray });
                AddText(canvas, line.Value, line.Key * width, 0);
            }

            // Readings are sorted by position so the trend line runs from left to right.
            var ordered = readings.OrderBy(position).ToList();
            if (connect)
                canvas.Children.Add(new Polyline
                    {
                        Points = new PointCollection(ordered.Select(r => new Point(position(r) * width, y(r.Value)))),
                        Stroke = Brushes.SteelBlue
                    });
            foreach (var reading in ordered)
            {
                // The id is copied for each reading so each point's handler highlights its own
                // reading.
                var id = reading.Id;
                var point = new Ellipse
                    {
                        Width = 6, Height = 6, Fill = Brushes.SteelBlue,
                        ToolTip = string.Format("{0:g}: {1}", reading.Timestamp, MetricConversionsService.ConvertForReadOnly(reading.Value, Metrics.BloodGlucose))
                    };
                point.MouseEnter += (sender, e) => _readingsPresenter.HighlightedReading = id;
                // Leaving a point clears the highlight by setting Guid.Empty.
                point.MouseLeave += (sender, e) => _readingsPresenter.HighlightedReading = Guid.Empty;
                // The 3-pixel offsets center each 6-pixel dot on its reading's spot.
                Canvas.SetLeft(point, position(reading) * width - 3);
                Canvas.SetTop(point, y(reading.Value) - 3);
                canvas.Children.Add(point);
            }
        }

        private static void AddText(Canvas canvas, string text, double left, double top)
        {
            var label = new TextBlock { Text = text, Foreground = Brushes.Gray };
            // Labels sit 2 pixels to the right of their line.
            Canvas.SetLeft(label, left + 2);
            Canvas.SetTop(label, top);
            canvas.Children.Add(label);
        }
    }
}
