/*
 * Keeps two glucose thresholds and the heights of two grid rows in step, on a 0–600 scale in
 * storage units. While a splitter is dragged, GetNewValuesFromUserMovement turns row heights into
 * display values and writes them to LowLabel and HighLabel. Text changes and resizes run
 * RecalculateSizes, which turns those values back into row heights. Finished drags and focus loss
 * call Update on the PatientSettingsPresenter that must be the DataContext.
 */
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions;
using Almevo.DiabetesCare.Shell.Presenters;

namespace Almevo.DiabetesCare.ShellLogic.Views.Controls
{
    using System.Linq;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Shapes;
    
    public partial class GlucoseNormsSliders : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// A row filling the whole control height maps to this value, so a low row at half the
        /// height means 300.
        /// </summary>
        private const double SliderMaxValue = 600d;
        

        /// <summary>
        /// Forwards to HighLabel's Path and stores nothing itself.
        /// </summary>
        public string HighValuePath {
            get
            {
                return this.HighLabel.Path;
            }
            set { this.HighLabel.Path = value; }
        }

        public string LowValuePath
        {
            get { return this.LowLabel.Path; }
            set { this.LowLabel.Path = value; }
        }

        public GlucoseNormsSliders() {
            InitializeComponent();
            // Handlers that read ActualHeight are attached only after Loaded, and the first
            // RecalculateSizes then places the rows from the current text.
            this.Loaded += (loadedSender, loadedArgs) => {
                                                 splitter1.MouseMove += this.splitter_MouseMove;
                                                 splitter2.MouseMove += this.splitter_MouseMove;
                                                 this.SizeChanged += PatientSettingsView_SizeChanged;
                                                 HighLabel.TextChanged += (sender, args) => RecalculateSizes();
                                                 LowLabel.TextChanged += (sender, args) => RecalculateSizes();
                                                 RecalculateSizes();
                                             };
            // DataContext is cast directly, so any DataContext other than a
            // PatientSettingsPresenter throws when a drag ends or a box loses focus.
            splitter1.DragCompleted += (sender, e) => ((PatientSettingsPresenter)DataContext).Update();
            splitter2.DragCompleted += (sender, e) => ((PatientSettingsPresenter)DataContext).Update();
            HighLabel.LostFocus += (sender, e) => ((PatientSettingsPresenter)DataContext).Update();
            LowLabel.LostFocus += (sender, e) => ((PatientSettingsPresenter)DataContext).Update();
        }

        private void splitter_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var split = sender as GridSplitter;

            // MouseMove also fires while hovering, and only an active drag changes the values.
            if (split.IsDragging)
            {
                this.GetNewValuesFromUserMovement();
            }
        }

        /// <summary>
        /// This is the inverse of RecalculateSizes. For height 300, a LowGrid of 50 gives
        /// 50/300*600 = 100, and a HighGrid of 100 gives 600 - 200 = 400.
        /// </summary>
        private void GetNewValuesFromUserMovement()
        {
//calcute space
            var totalHeight = this.ActualHeight;
            // Before layout ActualHeight is 0, and the divisions below would give NaN.
            if (totalHeight == 0) return;

            var lowBar = this.LowGrid.ActualHeight;
            var highBar = this.HighGrid.ActualHeight;

            var lowNormalized = lowBar/totalHeight;
            var highNormalized = highBar/totalHeight;

            var lowValue = lowNormalized*SliderMaxValue;
            var highValue = SliderMaxValue - highNormalized*SliderMaxValue;

            // Values are rounded in storage units before display conversion. Setting Text raises
            // TextChanged, which runs RecalculateSizes again from the new text.
            this.LowLabel.Text = MetricConversionsService.ConvertForDisplay((decimal) Math.Round(lowValue), Metrics.BloodGlucose).ToString();
            this.HighLabel.Text = MetricConversionsService.ConvertForDisplay((decimal) Math.Round(highValue), Metrics.BloodGlucose).ToString();
        }

        private void PatientSettingsView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RecalculateSizes();
        }

        /// <summary>
        /// For height 300, a high value of 400 gives highPixels 200 and a HighRow of 100, and a low
        /// value of 100 gives a LowRow of 50.
        /// </summary>
        private void RecalculateSizes()
        {
            var newHeight = this.ActualHeight;

            if (newHeight == 0)
                return;


            var culture = GlobalizationService.CurrentCultureInfo;
            var decSep = culture.NumberFormat.NumberDecimalSeparator;
            var badDecSep = string.Empty;

            // Either separator is accepted, because the one the culture doesn't use is swapped for
            // its own, so "5.5" under a comma culture parses as 5,5.
            if (decSep == ",")
            {
                badDecSep = ".";
            }
            else
            {
                badDecSep = ",";
            }

            // A box being typed in, empty or half a number, leaves the sliders as they are.
            decimal high, low;
            if (!decimal.TryParse(this.HighLabel.Text.Replace(badDecSep, decSep), out high) ||
                !decimal.TryParse(this.LowLabel.Text.Replace(badDecSep, decSep), out low))
                return;

            var highValue =
                double.Parse(MetricConversionsService.ConvertForStorage(
                    high, Metrics.BloodGlucose).ToString());

            var lowValue =
                double.Parse(MetricConversionsService.ConvertForStorage(
                    low, Metrics.BloodGlucose).ToString());

            var lowNormalized = lowValue/SliderMaxValue;
            var highNormalized = highValue/SliderMaxValue;

            var lowPixels = newHeight*lowNormalized;
            var highPixels = newHeight*highNormalized;

            // Clamped at zero when the high value is above 600.
            this.HighRow.Height = new GridLength(Math.Max(newHeight - highPixels, 0));
            this.LowRow.Height = new GridLength(lowPixels);

            // Each row is capped at its own size plus OptimalGrid's current height, which limits
            // how far a drag can grow it.
            this.HighRow.MaxHeight = Math.Max(newHeight - highPixels, 0) + this.OptimalGrid.ActualHeight;
            this.LowRow.MaxHeight = lowPixels + this.OptimalGrid.ActualHeight;
        }

        /// <summary>
        /// A key release recomputes the values the same way a drag does.
        /// </summary>
        private void splitter1_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.GetNewValuesFromUserMovement();
        }
    }
}
