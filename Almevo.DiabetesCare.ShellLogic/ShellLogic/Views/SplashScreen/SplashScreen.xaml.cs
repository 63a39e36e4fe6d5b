namespace Almevo.DiabetesCare.ShellLogic.Views.SplashScreen
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    
    public partial class SplashScreen : System.Windows.Window {
        
        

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
    }
}
