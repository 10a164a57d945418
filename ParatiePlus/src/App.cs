/*
 * Starts the WPF application. The static constructor attaches process-wide handlers for unhandled
 * exceptions and unobserved task exceptions, and runs AppInitializer before any App instance
 * exists. OnStartup then loads the version number, checks the USB key license, applies the Actipro
 * theme and fixes the culture. It then shows the splash window until a background task swaps it
 * for MainWindow. Each exception handler first releases the USB key license through
 * ServiceLocator, so the license is also released on those crash paths.
 */
namespace ParatiePlus
{
    using log4net;
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Markup;
    using ActiproSoftware.Windows.Themes;
    using ParatiePlus.UI.View;
    using ParatiePlus.Util;
    using ActiproSoftware.Products;
    using SolreNix;
    using System.IO;
    using ParatiePlusModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Interazioni logiche per App.xaml
    /// </summary>
    public partial class App : Application
    {
        private Settings.Setting Setting;
        private static readonly ILog logger = LogManager.GetLogger(typeof(App));
        /// <summary>
        /// Minimum time in milliseconds that the splash stays up: 2500 ms, so MainWindow appears
        /// about 2.5 seconds after the splash is shown.
        /// </summary>
        private const int MINIMUM_SPLASH_TIME = 2500;
        /// <summary>
        /// Runs once, before the first use of App, so the handlers are attached before OnStartup
        /// and also cover failures during startup itself.
        /// </summary>
        static App()
        {
            logger = LogManager.GetLogger(typeof(App));
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            // A failure in AppInitializer is caught and logged, because an exception escaping a
            // static constructor would become a TypeInitializationException and leave App
            // unusable.
            try
            {
                AppInitializer.Initialize();
            }
            catch (Exception ex)
            {
                logger.Error("cannot initialize application", ex);
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            _ = typeof(LogManager).Assembly;

            ActiproLicenseManager.RegisterLicense("Valmetor s.r.l.", "YOUR-ACTIPRO-LICENSE-KEY");
            Console.WriteLine("========= [Actipro] License SUCCESSFUL...=========");

            ServiceLocator.ApplicationService.VersionNumber = ServiceLocator.MainModelService.LoadVersionNumber();
            string versionNumber = ServiceLocator.ApplicationService.VersionNumber;

            // Abilitazione del controllo della licenza
            if (!ServiceLocator.UsbKeyLicenseService.CheckLicense())
            {
                // A failed license check does not stop startup. It only writes a trace, and only
                // when ALTDEBUG is set to YES in any letter case, e.g. "yes".
                bool bCanLogException = false; // default per non creare log

                if (Environment.GetEnvironmentVariable("ALTDEBUG") != null)
                    if (Environment.GetEnvironmentVariable("ALTDEBUG").ToUpperInvariant() == "YES")
                        bCanLogException = true;

                if (bCanLogException)
                {
                    // The two appends add no line break, so each failure puts a timestamp and its
                    // message on the same line of debug_license.txt in the install folder.
                    File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, "debug_license.txt"), DateTime.Now.ToString() + "  ");
                    File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, "debug_license.txt"), " App.OnStartup => CheckLicense() = false");
                }
            }

            // BeginUpdate batches the theme changes, and the finally block makes sure EndUpdate
            // runs even if a registration throws.
            ThemeManager.BeginUpdate();

            try
            {
                // Register the AeroLook theme catalog
                ThemesAeroThemeCatalog.Register();

                // Enable or disable native themes
                ThemeManager.AreNativeThemesEnabled = true;

                // Register the Docking themes
                ThemeManager.RegisterThemeCatalog("Custom", new CustomDockingThemeCatalog());

                // Set the current theme
                ThemeManager.CurrentTheme = "Office2010Silver";
            }
            finally
            {
                ThemeManager.EndUpdate();
            }

            base.OnStartup(e);
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;

            // Copies the current culture to new threads and to the WPF Language of every
            // FrameworkElement, which otherwise defaults to en-US, so bindings format numbers with
            // the user's settings.
            CultureInfo uiCulture = CultureInfo.CurrentCulture;
            CultureInfo.DefaultThreadCurrentCulture = uiCulture;
            CultureInfo.DefaultThreadCurrentUICulture = uiCulture;
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(uiCulture.IetfLanguageTag)));

            Splash splashScreen = new(versionNumber);
            this.MainWindow = splashScreen;
            splashScreen.Show();

            try
            {
                // The wait runs on a pool thread so the UI thread stays free to draw the splash.
                // The window switch goes back through Dispatcher.Invoke because the new window
                // must be created on the UI thread.
                Task.Factory.StartNew(() =>
                {
                    // Attendi affinchè la pagina di splash sia visualizzata
                    // per il tempo minimo stabilito
                    System.Threading.Thread.Sleep(MINIMUM_SPLASH_TIME);

                    // Apri la MainWindow e chiudi lo splash
                    this.Dispatcher.Invoke(() =>
                    {
                        MainWindow mainWindow = new();
                        // MainWindow is reassigned before the splash closes, so the application's
                        // main window never points at a closed window.
                        this.MainWindow = mainWindow;
                        mainWindow.Show();
                        splashScreen.Close();
                    });
                }, new System.Threading.CancellationToken());
            }
            catch (Exception ex)
            {
                logger.Error("Error during application startup", ex);
            }
        }

        /// <summary>
        /// Handles exceptions on the UI thread. e.Handled stays false, so WPF still treats the
        /// exception as unhandled after the message box.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            ServiceLocator.UsbKeyLicenseService.ReleaseLicense();
            MessageBox.Show("Errore UI: " + e.Exception.Message);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ServiceLocator.UsbKeyLicenseService.ReleaseLicense();
            LogException((Exception)e.ExceptionObject, "AppDomain.UnhandledException");
        }

        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            ServiceLocator.UsbKeyLicenseService.ReleaseLicense();
            LogException(e.Exception, "TaskScheduler.UnobservedTaskException");
            e.SetObserved(); // Previene il crash
        }

        private static void LogException(Exception ex, string source)
        {
        }
    }
}
