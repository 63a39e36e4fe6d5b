namespace Almevo.DiabetesCare.ShellLogic.Views.Infrastructure.SplashScreen
{
    using System;
    using System.Windows;

    public static class Splasher
    {
        /// <summary>
        /// Private Splash Field.
        /// </summary>
        private static Window mSplash;

        /// <summary>
        /// Main Splash Property.
        /// </summary>
        public static Window Splash
        {
            get { return mSplash; }
            set { mSplash = value; }
        }

        /// <summary>
        /// Show the Splash Screen
        /// (this should be called from the Main
        /// Application class to show the Splash and start
        /// the application).
        /// </summary>
        public static void ShowSplash()
        {
            if (null != mSplash)
            {
                mSplash.Show();
            }
        }

        /// <summary>
        /// Close the Splash Window and start the application.
        /// (Could be called from the Main
        /// Window Loaded event handler).
        /// </summary>
        public static void CloseSplash(Action startAppAction)
        {
            if (null != mSplash)
            {
                mSplash.Close();
                if(mSplash is IDisposable) (mSplash as IDisposable).Dispose();
            }

            // and start the app action, with or without a splash.
            startAppAction.Invoke();
        }
    }
}
