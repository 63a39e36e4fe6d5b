namespace Almevo.DiabetesCare.ShellLogic.Views.SplashScreen
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    
    public class SplashScreen : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        
        #line 16 "..\..\..\..\..\Views\SplashScreen\SplashScreen.xaml"
        internal System.Windows.Controls.Image SplashImage;
        
        #line default
        #line hidden
        
        
        #line 18 "..\..\..\..\..\Views\SplashScreen\SplashScreen.xaml"
        internal System.Windows.Controls.Label lblVersion;
        
        #line default
        #line hidden
        
        
        #line 24 "..\..\..\..\..\Views\SplashScreen\SplashScreen.xaml"
        internal System.Windows.Controls.Label label2;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        /// <summary>
        /// Main splash constructor
        /// </summary>
        /// <param name="resourceName">resource name of an image</param>
        public SplashScreen(string resourceName) {
            // create a new BitmapImage
            var image = new BitmapImage();

            // open it inside an init block
            image.BeginInit();

            // give it a URI.
            image.UriSource = new Uri(resourceName);

            // done - close the block
            image.EndInit();

            //  This is necessary.
            InitializeComponent();

            this.SplashImage.Source = image;
            lblVersion.Content = string.Format("v{0}", Assembly.GetExecutingAssembly().GetName().Version);
        }

        public SplashScreen(BitmapImage bitmap)
        {
            // This is necessary.
            InitializeComponent();

            this.SplashImage.Source = bitmap;
            lblVersion.Content = string.Format("v{0}", Assembly.GetExecutingAssembly().GetName().Version);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Almevo.DiabetesCare.ShellLogic;component/views/splashscreen/splashscreen.xaml" +
                    "", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\Views\SplashScreen\SplashScreen.xaml"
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
            this.SplashImage = ((System.Windows.Controls.Image)(target));
            return;
            case 2:
            this.lblVersion = ((System.Windows.Controls.Label)(target));
            return;
            case 3:
            this.label2 = ((System.Windows.Controls.Label)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
