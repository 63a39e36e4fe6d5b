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
    
    public class GlucoseNormsSliders : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private const double SliderMaxValue = 600d;
        
        #line 16 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
        internal System.Windows.Controls.Grid MainGrid;
        
        #line default
        #line hidden
        
        
        #line 18 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
        internal System.Windows.Controls.Grid LevelGrid;
        
        #line default
        #line hidden
        
        
        #line 23 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
        internal System.Windows.Controls.RowDefinition HighRow;
        
        #line default
        #line hidden
        
        
        #line 24 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
        internal System.Windows.Controls.RowDefinition LowRow;
        
        #line default
        #line hidden
        
        
        #line 29 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
        internal System.Windows.Controls.Grid HighGrid;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
        internal Almevo.DiabetesCare.Globalization.MetricsLocalization.Controls.UnitTextBox HighLabel;
        
        #line default
        #line hidden
        
        
        #line 32 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
        internal System.Windows.Controls.GridSplitter splitter1;
        
        #line default
        #line hidden
        
        
        #line 43 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
        internal System.Windows.Controls.Grid OptimalGrid;
        
        #line default
        #line hidden
        
        
        #line 51 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
        internal System.Windows.Controls.GridSplitter splitter2;
        
        #line default
        #line hidden
        
        
        #line 53 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
        internal System.Windows.Controls.Grid LowGrid;
        
        #line default
        #line hidden
        
        
        #line 54 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
        internal Almevo.DiabetesCare.Globalization.MetricsLocalization.Controls.UnitTextBox LowLabel;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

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
            this.Loaded += (loadedSender, loadedArgs) => {
                                                 splitter1.MouseMove += this.splitter_MouseMove;
                                                 splitter2.MouseMove += this.splitter_MouseMove;
                                                 this.SizeChanged += PatientSettingsView_SizeChanged;
                                                 HighLabel.TextChanged += (sender, args) => RecalculateSizes();
                                                 LowLabel.TextChanged += (sender, args) => RecalculateSizes();
                                                 RecalculateSizes();
                                             };
            splitter1.DragCompleted += (sender, e) => ((PatientSettingsPresenter)DataContext).Update();
            splitter2.DragCompleted += (sender, e) => ((PatientSettingsPresenter)DataContext).Update();
        }

        private void splitter_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var split = sender as GridSplitter;

            if (split.IsDragging)
            {
                this.GetNewValuesFromUserMovement();
            }
        }

        private void GetNewValuesFromUserMovement()
        {
//calcute space
            var totalHeight = this.ActualHeight;
            if (totalHeight == 0) return;

            var lowBar = this.LowGrid.ActualHeight;
            var highBar = this.HighGrid.ActualHeight;

            var lowNormalized = lowBar/totalHeight;
            var highNormalized = highBar/totalHeight;

            var lowValue = lowNormalized*SliderMaxValue;
            var highValue = SliderMaxValue - highNormalized*SliderMaxValue;

            this.LowLabel.Text = MetricConversionsService.ConvertForDisplay((decimal) Math.Round(lowValue), Metrics.Glycemia).ToString();
            this.HighLabel.Text = MetricConversionsService.ConvertForDisplay((decimal) Math.Round(highValue), Metrics.Glycemia).ToString();
        }

        private void PatientSettingsView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RecalculateSizes();
        }

        private void RecalculateSizes()
        {
            var newHeight = this.ActualHeight;

            if (newHeight == 0)
                return;


            var culture = GlobalizationService.CurrentCultureInfo;
            var decSep = culture.NumberFormat.NumberDecimalSeparator;
            var badDecSep = string.Empty;

            if (decSep == ",")
            {
                badDecSep = ".";
            }
            else
            {
                badDecSep = ",";
            }

            var hValue =
                double.Parse(MetricConversionsService.ConvertForStorage(
                    decimal.Parse(this.HighLabel.Text.Replace(badDecSep, decSep)), Metrics.Glycemia).ToString());

            var lowValue =
                double.Parse(MetricConversionsService.ConvertForStorage(
                    decimal.Parse(this.LowLabel.Text.Replace(badDecSep, decSep)), Metrics.Glycemia).ToString());

            var lowNormalized = lowValue/SliderMaxValue;
            var highNormalized = hValue/SliderMaxValue;

            var lowPixels = newHeight*lowNormalized;
            var highPixels = newHeight*highNormalized;

            this.HighRow.Height = new GridLength(Math.Max(newHeight - highPixels, 0));
            this.LowRow.Height = new GridLength(lowPixels);

            this.HighRow.MaxHeight = Math.Max(newHeight - highPixels, 0) + this.OptimalGrid.ActualHeight;
            this.LowRow.MaxHeight = lowPixels + this.OptimalGrid.ActualHeight;
        }

        private void splitter1_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.GetNewValuesFromUserMovement();
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Almevo.DiabetesCare.ShellLogic;component/views/controls/glucosenormssliders.xa" +
                    "ml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.MainGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.LevelGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.HighRow = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 4:
            this.LowRow = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 5:
            this.HighGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 6:
            this.HighLabel = ((Almevo.DiabetesCare.Globalization.MetricsLocalization.Controls.UnitTextBox)(target));
            return;
            case 7:
            this.splitter1 = ((System.Windows.Controls.GridSplitter)(target));
            
            #line 32 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
            this.splitter1.KeyUp += new System.Windows.Input.KeyEventHandler(this.splitter1_KeyUp);
            
            #line default
            #line hidden
            return;
            case 8:
            this.OptimalGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 9:
            this.splitter2 = ((System.Windows.Controls.GridSplitter)(target));
            
            #line 51 "..\..\..\..\..\Views\Controls\GlucoseNormsSliders.xaml"
            this.splitter2.KeyUp += new System.Windows.Input.KeyEventHandler(this.splitter1_KeyUp);
            
            #line default
            #line hidden
            return;
            case 10:
            this.LowGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 11:
            this.LowLabel = ((Almevo.DiabetesCare.Globalization.MetricsLocalization.Controls.UnitTextBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
