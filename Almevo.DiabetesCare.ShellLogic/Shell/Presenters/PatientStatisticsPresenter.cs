/*
 * Computes summary figures for the readings another presenter shows, and draws their below, within
 * and above-norm shares as a pie on the view's canvas. Calculate runs once in the constructor and
 * again whenever the readings presenter raises PropertyChanged for RawReadings. Each run rebuilds
 * Figures and Shares as new lists, redraws the pie and then notifies both properties. Count, mean,
 * minimum and maximum come from the report assembler, which is fed the patient's intervals,
 * record, norms and shown range. The standard deviation and the HbA1c estimate are worked out here
 * from the raw readings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Helpers;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions;
using Almevo.DiabetesCare.Reports;
using Almevo.DiabetesCare.Reports.DomainModel.Assemblers;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;
using Almevo.DiabetesCare.Shell.Views;
using StructureMap;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    /// <summary>
    /// The statistics of the readings the readings presenter shows, and their shares below, within and
    /// above the norms as a pie; figured by the results report's assembler
    /// </summary>
    public class PatientStatisticsPresenter : AbstractPresenter, ILocTechRes
    {
        /// <summary>
        /// Indexed by a share's position: the first, second and third share get the blue, green and
        /// red brush. This is why only three shares are taken.
        /// </summary>
        private static readonly Brush[] ShareBrushes = { Brushes.SteelBlue, Brushes.LightGreen, Brushes.IndianRed };
        private readonly PatientReadingsPresenter _readings;
        private readonly PatientStatisticsView _view;

        public PatientStatisticsPresenter(IApplicationContext applicationContext, PatientReadingsPresenter readings, Visibility headerVisibility)
            : base(applicationContext)
        {
            _readings = readings;
            HeaderVisibility = headerVisibility;
            _view = new PatientStatisticsView();
            SetView(_view, null);
            // Calculate needs the view to exist, since it draws on the view's canvas.
            Calculate();
            _readings.PropertyChanged += (sender, e) =>
                {
                    // Only a change of RawReadings recomputes; changes to other properties of the
                    // readings presenter are ignored.
                    if (e.PropertyName == "RawReadings") Calculate();
                };
        }

        public Visibility HeaderVisibility { get; private set; }

        public IList<KeyValuePair<string, string>> Figures { get; private set; }

        public IList<KeyValuePair<MeasurementPercentageShare, Brush>> Shares { get; private set; }

        private void Calculate()
        {
            var readings = ((IEnumerable<SingleReading>)_readings.RawReadings).ToList();
            Figures = new List<KeyValuePair<string, string>>();
            // With no readings, both lists stay empty and the pie is cleared.
            Shares = new List<KeyValuePair<MeasurementPercentageShare, Brush>>();
            if (readings.Count > 0)
            {
                var report = ReportDtoAssembler.Translate(_readings.RawReadings,
                    ObjectFactory.GetInstance<IPatientIntervalsRepository>().GetPatientIntervals(_readings.PatientId),
                    ObjectFactory.GetInstance<IPatientRepository>().Get(_readings.PatientId),
                    _readings.Norms, _readings.ShownFrom, _readings.ShownTo);

                var mean = readings.Average(r => r.Value);
                // Population deviation, dividing by the count: readings 100 and 140 give mean 120
                // and deviation sqrt((400 + 400) / 2) = 20. It is worked in the readings' own unit
                // and converted for display below.
                var deviation = (decimal)Math.Sqrt(readings.Average(r => (double)((r.Value - mean) * (r.Value - mean))));
                var hba1c = Hba1cHelper.calculate(readings);

                AddFigure("TxtReadingsCount", report.MeasurementsCount.ToString());
                AddFigure("TxtMean", report.MeasurementsAvg.ToString());
                AddFigure("TxtMinimum", report.MeasurementsMin.ToString());
                AddFigure("TxtMaximum", report.MeasurementsMax.ToString());
                AddFigure("TxtStandardDeviation", Math.Round(MetricConversionsService.ConvertForReadOnly(deviation, Metrics.BloodGlucose), 1).ToString());
                // Min and max are fractions scaled to percent with no decimals: 0.061 and 0.074
                // show as 6 - 7 %.
                AddFigure("TxtHbA1cEstimate", hba1c == null ? "-" : string.Format("{0:0} - {1:0} %", hba1c.Min() * 100, hba1c.Max() * 100));

                // the first three shares are below, within and above the norms; fasting readings alone have none
                if (readings.Any(r => !r.Flags.HasFlag(SingleReadingFlags.Fasting)))
                    Shares = report.MeasurementsPercentageShare.Take(3)
                        .Select((share, i) => new KeyValuePair<MeasurementPercentageShare, Brush>(share, ShareBrushes[i])).ToList();
            }
            // The pie is drawn before the notifications, so it already matches the new Shares.
            DrawPie();
            this.OnPropertyChanged(p => p.Figures);
            this.OnPropertyChanged(p => p.Shares);
        }

        private void AddFigure(string key, string value)
        {
            Figures.Add(new KeyValuePair<string, string>(LocalizedTechnicalTextsService.Loc(this, key), value));
        }

        /// <summary>
        /// A slice a share, clockwise from twelve o'clock
        /// </summary>
        private void DrawPie()
        {
            var canvas = _view.pieCanvas;
            canvas.Children.Clear();
            // Only the width sets the radius, and the centre sits at (radius, radius) from the
            // canvas's top-left corner.
            var radius = canvas.Width / 2;
            var center = new Point(radius, radius);
            double angle = 0;
            // Empty shares are skipped, since a zero sweep would add a slice with no area.
            foreach (var share in Shares.Where(s => s.Key.PercentageShare > 0))
            {
                // Percent to degrees: a 25 % share sweeps 90 degrees.
                var sweep = share.Key.PercentageShare * 3.6;
                // An arc whose end meets its start draws nothing, so a full share becomes a whole
                // circle and no other slice is drawn.
                if (sweep >= 360)
                {
                    canvas.Children.Add(new Ellipse { Width = 2 * radius, Height = 2 * radius, Fill = share.Value });
                    break;
                }
                var figure = new PathFigure { StartPoint = center, IsClosed = true };
                figure.Segments.Add(new LineSegment(PointAt(center, radius, angle), true));
                // The large-arc flag is needed past 180 degrees; otherwise WPF would take the
                // short way between the two points.
                figure.Segments.Add(new ArcSegment(PointAt(center, radius, angle + sweep), new Size(radius, radius), 0, sweep > 180, SweepDirection.Clockwise, true));
                canvas.Children.Add(new Path { Fill = share.Value, Data = new PathGeometry(new[] { figure }) });
                angle += sweep;
            }
        }

        private static Point PointAt(Point center, double radius, double degrees)
        {
            var radians = degrees * Math.PI / 180;
            // Zero degrees is straight up and angles grow clockwise, because WPF's y axis points
            // down. With centre (50, 50) and radius 50, 90 degrees gives (100, 50).
            return new Point(center.X + radius * Math.Sin(radians), center.Y - radius * Math.Cos(radians));
        }
    }
}
