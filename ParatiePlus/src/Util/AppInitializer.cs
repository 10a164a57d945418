using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;
using log4net;
using log4net.Config;
using ParatiePlusModel;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Startup sequence: logging first, then per-user registry and folders, then services and
    /// settings, then the installation check.
    /// </summary>
    public class AppInitializer
    {
        private static ILog logger;

        public static void Initialize()
        {
            // Metodo accentratore per la init del logging
            string path = String.Empty;
            path = @"Config/" + "log4net.xml";
            // The config path is resolved from the assembly location, not the working directory,
            // so a shortcut that starts in another folder still finds log4net.xml.
            path = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), path);

            // Configure must run before any logger is used; log calls made earlier go nowhere.
            XmlConfigurator.Configure(new FileInfo(path));
            logger = LogManager.GetLogger(typeof(ServiceLocator));

            logger.Debug("Log4Net configured ========== APPLICATION STARTED ==========");
            SolreNix.LogService.Instance.Log(SolreNix.LogType.SYSTEM, "Application is started up");

            // if the app is run for the first time for the current user
            // the registry keys must be created, the user documents infrastructure.
            // is done here.
            FirstInitUser();
            logger.Debug(" after FirstInitUser()");

            // the model is initialized in the locator, so that each page/control can find it
            var model = ServiceLocator.MainModelService;
            // ApplicationService loads settings, MainWindowsViewModel will use it
            var appSvc = ServiceLocator.ApplicationService;
            var verSvc = ServiceLocator.VerificationService;
            var measureSvc = ServiceLocator.MeasureService;
            var leaderSvc = ServiceLocator.LeaderService;
			
			logger.Debug(" service initialization");

            // does something on settings, no need to resave them
            // first time is due the creation of the model, which uses user docs infrastructure
            appSvc.LoadSettings();
			logger.Debug(" after LoadSettings");
			
			// Runs last, after settings are loaded, so the check sees the user's settings.
			AppChecker.CheckUp();
			logger.Debug(" after CheckUp");
        }


        /// <summary>
        /// Creates registry values and document folders for the current user. The first branch runs
        /// when the key is missing. The second runs when the key exists but has no user config
        /// value.
        /// </summary>
        public static void FirstInitUser()
        {
            // if UserSettings does not exist create it
            // for the date assume CurrentUser registry, default values
            // for user doc and config paths
            RegistryKey rk;

            rk = Registry.CurrentUser;
            rk = rk.OpenSubKey(ServiceLocator.ApplicationService.RegKey, true);

            // A missing key is treated as a first run. Every history slot and DB path is seeded
            // with an empty string so later reads find a value.
            if (rk == null)
            {
                // PrefDataNT is null -- user runs the app the first time
                // Create the regkeys (default value)
                rk = Registry.CurrentUser.CreateSubKey(ServiceLocator.ApplicationService.RegKey);
                for (var i = 0; i < ServiceLocator.ApplicationService.NumHistoryFiles; i++)
                {
                    rk.SetValue(ServiceLocator.ApplicationService.FilePath(i), String.Empty);
                }
                rk.SetValue(ServiceLocator.ApplicationService.UserSoilDBPath, String.Empty);
                rk.SetValue(ServiceLocator.ApplicationService.UserMaterialDBPath, String.Empty);

                // folder and docs are user defined, each user has own
                // in this case, only set key
                Directory.CreateDirectory(ServiceLocator.ApplicationService.UserData);

                // Directory of Config
                DirectoryInfo dir = Directory.CreateDirectory(Path.Combine(ServiceLocator.ApplicationService.UserData, "Config"));

                // copy the configuration file
                File.Copy(Path.Combine(ServiceLocator.ApplicationService.DefaultConfigFolder, ServiceLocator.ApplicationService.SettingsFile), Path.Combine(dir.FullName, ServiceLocator.ApplicationService.SettingsFile), true);
                // The overwrite flag is true, so rerunning this branch replaces any user copies
                // with the defaults.
                File.Copy(Path.Combine(ServiceLocator.ApplicationService.DefaultConfigFolder, $"{ServiceLocator.ApplicationService.LogoFile}.png"), Path.Combine(dir.FullName, $"{ServiceLocator.ApplicationService.LogoFile}.png"), true);

                // This time is the Settings.xml for the inst folder!!
                try
                { 
                    // If this write fails, only a message is shown. The user config value stays
                    // missing, so the second branch runs on the next start.
                    rk.SetValue(ServiceLocator.ApplicationService.RegKeyUserConfig, dir.FullName);
                } 
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }


                Directory.CreateDirectory(Path.Combine(ServiceLocator.ApplicationService.UserData, "Projects"));

                Directory.CreateDirectory(Path.Combine(ServiceLocator.ApplicationService.UserData, "DesignAssumptionCollection"));
            }
            else if (rk.GetValue(ServiceLocator.ApplicationService.RegKeyUserConfig) == null)
            {
                // if for some reason the regitry has been modified leading to PrefDataNT==null
                // but still in the user's Documents the old settings
                // recreate the regkeys
                if (!Directory.Exists(Path.Combine(ServiceLocator.ApplicationService.UserData, "Config")) ||
                       Directory.GetFiles(Path.Combine(ServiceLocator.ApplicationService.UserData, "Config")).Length != 2)
                {
                    // Directory of Config
                    DirectoryInfo diryCnfg = Directory.CreateDirectory(Path.Combine(ServiceLocator.ApplicationService.UserData, "Config"));

                    // copy the configuration file
                    File.Copy(Path.Combine(ServiceLocator.ApplicationService.DefaultConfigFolder, ServiceLocator.ApplicationService.SettingsFile), Path.Combine(diryCnfg.FullName, ServiceLocator.ApplicationService.SettingsFile), true);
                    File.Copy(Path.Combine(ServiceLocator.ApplicationService.DefaultConfigFolder, $"{ServiceLocator.ApplicationService.LogoFile}.png"), Path.Combine(diryCnfg.FullName, $"{ServiceLocator.ApplicationService.LogoFile}.png"), true);
                }

                // CreateDirectory returns the existing folder when it is already there. This gives
                // the path for the registry value in either case.
                DirectoryInfo dir = Directory.CreateDirectory(Path.Combine(ServiceLocator.ApplicationService.UserData, "Config"));

                // This time is the Settings.xml for the inst folder!!
                try
                {
                    rk.SetValue(ServiceLocator.ApplicationService.RegKeyUserConfig, dir.FullName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

                Directory.CreateDirectory(Path.Combine(ServiceLocator.ApplicationService.UserData, "Projects"));
                Directory.CreateDirectory(Path.Combine(ServiceLocator.ApplicationService.UserData, "DesignAssumptionCollection"));
            }
            // This is reached only when neither branch throws. An exception from a copy or folder
            // creation skips the close.
            rk.Close();
        }
    }
}
