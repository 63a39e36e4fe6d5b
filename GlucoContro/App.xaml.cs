/*
 * Starts the program in a fixed order and releases the lock service on exit. The culture is set
 * before any window exists, so the splash and every later view format in it. The container is
 * initialized before the database upgrader is resolved from it. Locks, localized reports and the
 * main window are set up only after a successful upgrade. The choice between the update screen and
 * the home screen waits for the main window's Loaded event, which also closes the splash.
 */
using System;
using System.Configuration;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.IoC;
using Almevo.DiabetesCare.DomainModel.Upgrading.Services;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Globalization.ReportsLocalization;
using Almevo.DiabetesCare.Reports;
using Almevo.DiabetesCare.ShellHome.Presenters;
using Almevo.DiabetesCare.ShellLogic.Services;
using Almevo.DiabetesCare.ShellLogic.Views.Infrastructure.SplashScreen;
using log4net.Config;
using StructureMap;

namespace GlucoContro
{
    /// <summary>
    /// The start: log, culture, splash, IoC, database, locks and reports, then the main window with
    /// the home screen, or the update screen when an update is offered
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            XmlConfigurator.Configure();
            var culture = ConfigurationManager.AppSettings["Culture"];
            GlobalizationService.SetCurrentCulture(string.IsNullOrEmpty(culture) ? "pl-PL" : culture);
            // Both thread cultures come from the same CultureInfo, so formatting and resource
            // lookup agree on this thread.
            Thread.CurrentThread.CurrentCulture = GlobalizationService.CurrentCultureInfo;
            Thread.CurrentThread.CurrentUICulture = GlobalizationService.CurrentCultureInfo;
            // WPF formats bindings in FrameworkElement.Language, en-US unless told, so every element gets the program's culture
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(GlobalizationService.CurrentCultureInfo.IetfLanguageTag)));
            Splasher.Splash = new Almevo.DiabetesCare.ShellLogic.Views.SplashScreen.SplashScreen(
                new BitmapImage(new Uri("pack://application:,,,/Media/splash.png")));
            Splasher.ShowSplash();

            IocInitializer.Initialize();
            var upgrader = ObjectFactory.GetInstance<IDatabaseUpgrader>();
            // On a failed upgrade the splash is closed directly rather than through CloseSplash,
            // which would also run an app action. The errors are joined one per line, and the
            // process exits with code 1 before any lock or window is set up.
            if (!upgrader.UpgradeDatabase())
            {
                Splasher.Splash.Close();
                MessageBox.Show(string.Join(Environment.NewLine, upgrader.Errors.ToArray()), "GlucoContro", MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown(1);
                return;
            }

            LocksManagementService.Initialize();
            LocalizedReportService.BuildLocalizedReports(ReportGenerator.GetReportsDictionary(), typeof(ReportGenerator).Assembly, LocalizedTechnicalTextsService.Loc);
            // A missing AppType setting is stored as an empty string rather than null.
            Properties["appType"] = ConfigurationManager.AppSettings["AppType"] ?? string.Empty;

            var window = new MainWindow();
            MainWindow = window;
            window.Closed += (sender, args) => Shutdown();
            // The splash stays up until the window has loaded. The update check then runs on the
            // UI thread, possibly reading the update location over the network, before any
            // presenter is shown.
            window.Loaded += (sender, args) => Splasher.CloseSplash(() =>
                {
                    if (UpdateManager.Instance.IsUpdateOffered())
                    {
                        window.Open(new UpdatePresenter(window));
                        return;
                    }
                    window.Open(new HomePresenter(window));
                });
            window.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            LocksManagementService.Disable();
            base.OnExit(e);
        }
    }
}
