/*
 * Checks and caches per-module license state through native calls into pwd.dll and m016.dll, and
 * rechecks it every minute on the UI thread. InternalCheckLicense first configures the native
 * library (dialog, data path, application name, version text, language, release), then asks it
 * about each module from GetModuleList and stores each outcome in licenseMap. IsLicensed,
 * CheckModule and ReleaseLicense only read that map, so their answers reflect the most recent
 * check, and before any check IsLicensed(int) reports every module as licensed. ShowLicenseManager
 * repeats the per-module check with the timer paused and then sends a LICENSE_MANAGER request
 * event. The timer is created stopped and first starts when a check finishes.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Win32;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Threading;
 
namespace ParatiePlus.Service.Core.Impl
{
    public class LicenseService : ILicenseService
    {
        #region Logger
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(LicenseService));
        #endregion
 
        public const int MAIN_MODULE = 12;
        public const int VSP_MODULE = 13;
        public const int SEEPAGE_MODULE = 10;
        public const int FLAC_MODULE = 22;
 
        private const bool CheckLicenseInDebug = true;
 
        /// <summary>
        /// Ticks every minute once started; each check stops it and restarts it afterwards, so a
        /// tick cannot begin a second check while message boxes or dialogs from the first are
        /// pumping messages.
        /// </summary>
        private readonly DispatcherTimer timer;
        /// <summary>
        /// Assigned once, when the periodic check shows the unlicensed dialog, and never cleared in
        /// this class, so after that first dialog every later tick skips the recheck.
        /// </summary>
        private LicenseView licenseView;
 
        /// <summary>
        /// StringBuilder parameters are marshalled as writable character buffers; GETERROR relies
        /// on this to hand its message back.
        /// </summary>
        [DllImport("pwd.dll", EntryPoint = "SETPARENTPATH")]
        public static extern void SETPARENTPATH(StringBuilder password);
 
        [DllImport("pwd.dll", EntryPoint = "SETRELEASE")]
        public static extern void SETRELEASE(int release);
 
        [DllImport("pwd.dll", EntryPoint = "CHECKPARATIEPLUS")]
        public static extern void CHECKPARATIEPLUS(int prog);
 
        [DllImport("pwd.dll", EntryPoint = "ENDPARATIEPLUSMOD")]
        public static extern void ENDPARATIEPLUSMOD(int prog);
 
        [DllImport("pwd.dll", EntryPoint = "GETERROR")]
        public static extern void GETERROR(StringBuilder error);      
 
        [DllImport("pwd.dll", EntryPoint = "SHOWDIALOGPW")]
        public static extern void SHOWDIALOGPW(int release);
 
        [DllImport("pwd.dll", EntryPoint = "SETAPPLICATIONNAME")]
        public static extern void SETAPPLICATIONNAME(StringBuilder appName);
 
        [DllImport("pwd.dll", EntryPoint = "SETVERSIONNAME")]
        public static extern void SETVERSIONNAME(StringBuilder verName);
 
        [DllImport("pwd.dll", EntryPoint = "SETLANGUAGE")]
        public static extern void SETLANGUAGE(StringBuilder verName);
 
        [DllImport("pwd.dll", EntryPoint = "VSPMODULE")]
        public static extern bool VSPMODULE();
 
        /// <summary>
        /// Comes from m016.dll rather than pwd.dll; IsLicensed counts a true result as licensed
        /// even when the main module flag is false.
        /// </summary>
        [DllImport("m016.dll", EntryPoint = "DEMOMODE")]
        public static extern bool DEMOMODE();
 
        [DllImport("pwd.dll", EntryPoint = "NETKEY")]
        public static extern bool NETKEY();
 
        /// <summary>
        /// Computed once at construction, e.g. major version 3 gives 30, and passed to SETRELEASE
        /// on every InternalCheckLicense.
        /// </summary>
        private readonly int VersionRelease = (ServiceLocator.ApplicationService.MajorVersionNumber * 10);
 
        /// <summary>
        /// Eighty characters long; every GETERROR call receives a StringBuilder prefilled with it
        /// as the buffer to write into, and the checks below compare the first 2, 9 or 22
        /// characters of what it leaves there.
        /// </summary>
        private readonly string errorTestString = "12345678901234567890123456789012345678901234567890123456789012345678901234567890";
 
        /// <summary>
        /// Maps module number to its licensed flag; it is written by InternalCheckLicense and
        /// ShowLicenseManager, and a missing key counts as licensed in IsLicensed(int).
        /// </summary>
        private readonly Dictionary<int, bool> licenseMap = new Dictionary<int, bool>();
 
        public LicenseService()
        {
            // Not started here; the first InternalCheckLicense starts it in its finally block.
            timer = new DispatcherTimer();
            timer.Tick += DispatcherTimer_Tick;
            timer.Interval = new TimeSpan(0, 1, 0);
        }
 
        // Must be a method
        public bool JustVspExe()
        {
            return VSPMODULE();
        }
 
        public bool CheckLicense()
        {
            // Runs the full native check, then answers from the main module flag or demo mode, not
            // from the other modules.
            InternalCheckLicense();
 
            return IsLicensed();
        }
 
        public bool HardwareKeyPresent()
        {
            return NETKEY();
        }
 
        // Must be a method
        public bool CheckModule(int module)
        {
            // Modules that are not yet in the map, including any unknown number, return true.
            return IsLicensed(module);
        }
 
        /// <summary>
        /// While true (the default) the VSP module is preset as licensed and never passed to
        /// CHECKPARATIEPLUS; enableVSPcheck clears it for a single check.
        /// </summary>
        public bool skipVSPcheck = true;
 
        private void InternalCheckLicense()
        {
            // Tracing is on only when ALTDEBUG equals YES in any letter case; it appends to
            // debug_license.txt in the install directory.
            bool debug = false;
            if (Environment.GetEnvironmentVariable("ALTDEBUG") != null)
            {
                if (Environment.GetEnvironmentVariable("ALTDEBUG").ToUpperInvariant() == "YES")
                {
                    debug = true;
                }
            }
 
            if (debug)
            {
                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), DateTime.Now.ToString() + Environment.NewLine);
                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), "IsRemoteSession = " + SystemParameters.IsRemoteSession.ToString() + Environment.NewLine);
                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), "IsWindowsServer = " + VersionHelper.IsWindowsServer().ToString() + Environment.NewLine);
            }
 
            // Disallow remote sessions... because of licensing issues...
            if (SystemParameters.IsRemoteSession && VersionHelper.IsWindowsServer())
            {
                // A local view separate from the licenseView field, so the tick handler's guard is
                // unaffected; once the modal dialog closes the application is asked to shut down.
                LicenseView licenseView = new LicenseView();
                licenseView.message.Text = LicenseRes.RDPMessage;
                licenseView.ShowDialog();
                Application.Current.Shutdown();
            }
 
            // Paired with timer.Start in the finally block, which also runs on the early return
            // taken for the main-module fallback.
            timer.Stop();
 
            if (!skipVSPcheck)
            {
                // A full recheck starts from an empty map; while the skip is on, flags from the
                // previous check stay and are overwritten module by module.
                licenseMap.Clear();
            }
 
            // Seeds every module as false, except VSP, which is set true when it will be skipped,
            // so the loop below always finds a key to assign.
            if (licenseMap.Count == 0)
            {
                foreach (int module in GetModuleList())
                {
                    licenseMap.Add(module, false);
                    if (skipVSPcheck && module == VSP_MODULE)
                    {
                        licenseMap[module] = true;
                    }
                }
            }
 
            try
            {
                int release = 0;
                try
                {
                    Logger.Debug("before SHOWDIALOG");
                    // Called with release 0; if the call throws, the process exits at once with
                    // code 0.
                    SHOWDIALOGPW(release);
                    Logger.Debug("after SHOWDIALOG");
                }
                catch (Exception ex)
                {
                    Logger.Error("cannot set SHOWDIALOG", ex);
                    Environment.Exit(0);
                }
 
                string parentPath = String.Empty;
                string appName;
                // A process name containing _demo switches the application name to
                // ParatiePlus_demo, which also changes the data folder built below.
                if (Process.GetCurrentProcess().ProcessName.Contains("_demo"))
                {
                    appName = "ParatiePlus_demo";
                }
                else
                {
                    appName = ServiceLocator.ApplicationService.AppName;
                }
                // Builds CommonApplicationData, then appName, then 26, joined with the platform
                // directory separator.
                parentPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + System.IO.Path.DirectorySeparatorChar + appName + System.IO.Path.DirectorySeparatorChar + "26";
 
                try
                {
                    Logger.Debug("before SETPARENTPATH");
                    // Failures here and in the following setup calls are only logged; the module
                    // checks still run.
                    SETPARENTPATH(new StringBuilder(parentPath));
                    Logger.Debug("after SETPARENTPATH");
                }
                catch (Exception ex)
                {
                    Logger.Error("cannot set SETPARENT", ex);
                }
 
                try
                {
                    StringBuilder app = new StringBuilder(appName);
                    Logger.Debug("before SETAPPLICATIONNAME");
                    SETAPPLICATIONNAME(app);
                    Logger.Debug("after SETAPPLICATIONNAME");
                }
                catch (Exception ex)
                {
                    Logger.Error("cannot set SETAPPLICATIONNAME", ex);
                }
 
                try
                {
                    // Passes the text form of 26 plus 2000.
                    StringBuilder ver = new StringBuilder((Convert.ToInt32("26") + 2000).ToString());
                    Logger.Debug("before SETVERSIONNAME");
                    SETVERSIONNAME(ver);
                    Logger.Debug("after SETVERSIONNAME");
                }
                catch (Exception ex)
                {
                    Logger.Error("cannot set SETVERSIONNAME", ex);
                }
 
                try
                {
                    StringBuilder langu = new StringBuilder(ServiceLocator.ApplicationService.Setting.DefaultLanguage.Key);
                    Logger.Debug("before SETLANGUAGE");
                    SETLANGUAGE(langu);
                    Logger.Debug("after SETLANGUAGE");
                }
                catch (Exception ex)
                {
                    Logger.Error("cannot set SETLANGUAGE", ex);
                }
 
                try
                {
                    Logger.Debug("before SETRELEASE = " + VersionRelease.ToString());
                    SETRELEASE(VersionRelease);
                    Logger.Debug("after SETRELEASE");
                }
                catch (Exception ex)
                {
                    Logger.Error("cannot set SETRELEASE", ex);
                }
 
                // Modules run in list order MAIN, VSP, SEEPAGE, FLAC; each GETERROR directly after
                // CHECKPARATIEPLUS reads the outcome of that call.
                foreach (int module in GetModuleList())
                {
                    if (module == VSP_MODULE && skipVSPcheck) continue; // for remote (user) installation VSP is not able to check the license (requires Adminstrator rights)
 
                    StringBuilder resultString = new StringBuilder(errorTestString);
                    try
                    {
                        Logger.Debug("before CHECKPARATIEPLUS for module=" + module.ToString());
                        CHECKPARATIEPLUS(module);
                        Logger.Debug("after CHECKPARATIEPLUS for module=" + module.ToString());
                        GETERROR(resultString);
                        Logger.Debug("after GETERROR");
                        // A result starting with 21 or with Demo Mode marks the module licensed;
                        // anything else marks it unlicensed, and a 12 prefix is also shown to the
                        // user.
                        if (resultString.ToString(0, 2).Equals("21"))
                        {
                            licenseMap[module] = true;
                            if (debug)
                            {
                                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), DateTime.Now.ToString() + "  ");
                                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), module.ToString() + @": " + licenseMap[module].ToString() + Environment.NewLine);
                                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), resultString.ToString() + Environment.NewLine);
                            }
                        }
                        else if (resultString.ToString(0, 9).Equals("Demo Mode"))
                        {
                            licenseMap[module] = true;
                            if (debug)
                            {
                                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), DateTime.Now.ToString() + "  ");
                                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), module.ToString() + @": " + licenseMap[module].ToString() + Environment.NewLine);
                                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), resultString.ToString() + Environment.NewLine);
                            }
                        }
                        else
                        {
                            if (resultString.ToString(0, 2).Equals("12")) // No security device found
                            {
                                MessageBox.Show(resultString.ToString());
                            }
                            licenseMap[module] = false;
                            if (debug)
                            {
                                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), DateTime.Now.ToString() + "  ");
                                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), module.ToString() + @": " + licenseMap[module].ToString() + Environment.NewLine);
                                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), resultString.ToString() + Environment.NewLine);
                            }
                        }
                        // The demo flag is refreshed after every module whose check returns
                        // normally, so the last such module sets the value that remains.
                        ServiceLocator.ApplicationService.Demo = DEMOMODE();
 
                        if (debug)
                        {
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), "DemoMode = " + ServiceLocator.ApplicationService.Demo.ToString() + Environment.NewLine);
                        }
 
                    }
                    catch
                    {
                        // Reached when a native call throws; the message is read again into the
                        // same buffer to choose between the main-module fallback, a message box
                        // and silence.
                        GETERROR(resultString);
                        if (module == MAIN_MODULE)
                        {
                            // Main module reported unavailable: the demo flag is set, every module
                            // except FLAC is marked licensed, and the method returns without
                            // checking the remaining modules.
                            if (resultString.ToString(0, 22).Equals("Feature 12 unavailable"))
                            {
                                ServiceLocator.ApplicationService.Demo = DEMOMODE();
                                foreach (int module2 in GetModuleList())
                                {
                                    if (module2 == FLAC_MODULE)
                                        licenseMap[module2] = false;
                                    else
                                        licenseMap[module2] = true;
                                }
                                return;
                            }
                            MessageBox.Show(resultString.ToString(), "ParatiePlus", MessageBoxButton.OK);
                        }
                        else if (!resultString.ToString(0, 22).Equals("Feature " + module.ToString() + " unavailable"))  //FLAC example = Feature 22 unavailable
                        {
                            // Any other module shows the native message only when it is not the
                            // unavailable text for that same module number.
                            MessageBox.Show(resultString.ToString(), "ParatiePlus", MessageBoxButton.OK);
                        }
                        if (debug)
                        {
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), DateTime.Now.ToString() + "  ");
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), " TRY/CATCH : cannot check CHECKParatiePlus" + Environment.NewLine);
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), module.ToString() + @": " + Environment.NewLine);
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), resultString.ToString() + Environment.NewLine);
                        }
 
                        // Every module whose check threw ends unlicensed, except in the
                        // main-module fallback that returned above.
                        licenseMap[module] = false;
                    }
                }
            }
            finally
            {
                timer.Start();
            }
        }
 
        public void ReleaseLicense()
        {
            // Ends only modules flagged true, which includes VSP while it is preset true because
            // its check is skipped.
            foreach (KeyValuePair<int, bool> pair in licenseMap)
            {
                if (pair.Value)
                {
                    ENDPARATIEPLUSMOD(pair.Key);
                }
            }
        }
 
        public void ShowLicenseManager()
        {
            // Paused for the whole recheck and restarted only at the end of the method.
            timer.Stop();
 
            bool debug = false;
            if (Environment.GetEnvironmentVariable("ALTDEBUG") != null)
            {
                if (Environment.GetEnvironmentVariable("ALTDEBUG").ToUpperInvariant() == "YES")
                {
                    debug = true;
                }
            }
 
            string dallocalizationLanguage = ServiceLocator.ApplicationService.Setting.DefaultLanguage.Key;
            if (debug)
            {
                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                    DateTime.Now.ToString() + "  ");
                File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                    "Language = " + dallocalizationLanguage + Environment.NewLine);
            }
            SETLANGUAGE(new StringBuilder(dallocalizationLanguage));
 
 
            // Called once with -1 before the loop; the loop then checks every module, VSP
            // included, whatever skipVSPcheck is, and does not clear or reseed licenseMap.
            CHECKPARATIEPLUS(-1);
            foreach (int module in GetModuleList())
            {
                StringBuilder resultString = new StringBuilder(errorTestString);
                try
                {
                    Logger.Debug("before CHECKPARATIEPLUS for module=" + module.ToString());
                    CHECKPARATIEPLUS(module);
                    Logger.Debug("after CHECKPARATIEPLUS for module=" + module.ToString());
                    GETERROR(resultString);
                    Logger.Debug("after GETERROR");
 
                    // Same result handling as InternalCheckLicense: 21 or Demo Mode means
                    // licensed, anything else unlicensed, with a 12 prefix shown to the user.
                    if (resultString.ToString(0, 2).Equals("21"))
                    {
                        licenseMap[module] = true;
                        if (debug)
                        {
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                                DateTime.Now.ToString() + "  ");
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                                module.ToString() + @": " + licenseMap[module].ToString() + Environment.NewLine);
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                                resultString.ToString() + Environment.NewLine);
                        }
                    }
                    else if (resultString.ToString(0, 9).Equals("Demo Mode"))
                    {
                        licenseMap[module] = true;
                        if (debug)
                        {
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                                DateTime.Now.ToString() + "  ");
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                                module.ToString() + @": " + licenseMap[module].ToString() + Environment.NewLine);
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                                resultString.ToString() + Environment.NewLine);
                        }
                    }
                    else
                    {
                        if (resultString.ToString(0, 2).Equals("12")) // No security device found
                        {
                            MessageBox.Show(resultString.ToString());
                        }
                        licenseMap[module] = false;
                        if (debug)
                        {
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                                DateTime.Now.ToString() + "  ");
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                                module.ToString() + @": " + licenseMap[module].ToString() + Environment.NewLine);
                            File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                                resultString.ToString() + Environment.NewLine);
                        }
                    }
                    ServiceLocator.ApplicationService.Demo = DEMOMODE();
                    if (debug)
                    {
                        File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"),
                            "DemoMode = " + ServiceLocator.ApplicationService.Demo.ToString() + Environment.NewLine);
                    }
                }
                catch
                {
                    GETERROR(resultString);
                    if (module == MAIN_MODULE)
                    {
                        if (resultString.ToString(0, 22).Equals("Feature 12 unavailable"))
                        {
                            ServiceLocator.ApplicationService.Demo = DEMOMODE();
                            foreach (int module2 in GetModuleList())
                            {
                                if (module2 == FLAC_MODULE)
                                    licenseMap[module2] = false;
                                else
                                    licenseMap[module2] = true;
                            }
                            // Uses break rather than return, so the license-manager event below is
                            // still sent and the timer restarted.
                            break;
                        }
                        MessageBox.Show(resultString.ToString(), "ParatiePlus", MessageBoxButton.OK);
                    }
                    else if (!resultString.ToString(0, 22).Equals("Feature " + module.ToString() + " unavailable"))   //FLAC example = Feature 22 unavailable
                    {
                        MessageBox.Show(resultString.ToString(), "ParatiePlus", MessageBoxButton.OK);
                    }
                    if (debug)
                    {
                        File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), DateTime.Now.ToString() + "  ");
                        File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), " TRY/CATCH : cannot check CHECKParatiePlus" + Environment.NewLine);
                        File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), module.ToString() + @": " + Environment.NewLine);
                        File.AppendAllText(Path.Combine(ServiceLocator.ApplicationService.InstallDir, @"debug_license.txt"), resultString.ToString() + Environment.NewLine);
                    }
                    licenseMap[module] = false;
                }
            }
 
            UserRequestTO user = new UserRequestTO(UserRequestTypeEnum.LICENSE_MANAGER);
            Logger.Debug("EVENT SND - UserRequestTO (LICENSE_MANAGER) - MODIFY");
            // Sent after all flags are updated, so a handler that reads them sees the results of
            // this pass.
            WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, user));
            timer.Start();
        }
 
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Skipped once licenseView is set; otherwise it rechecks and, when neither the main
            // module nor demo mode is licensed, shows the dialog modally, blocking this handler
            // until it closes.
            if (licenseView == null)
            {
                InternalCheckLicense();
                if (!IsLicensed())
                {
                    licenseView = new LicenseView();
                    licenseView.ShowDialog();
                }
            }
        }
 
        private List<int> GetModuleList()
        {
            // Returns a new list on every call; its order fixes the check order and which module's
            // DEMOMODE result is read last.
            return new List<int>() { MAIN_MODULE, VSP_MODULE, SEEPAGE_MODULE, FLAC_MODULE };
        }
 
        private bool IsLicensed(int module)
        {
            // Example: with an empty map every module returns true; after a check that stored
            // false for 22, only 22 returns false.
            if ((licenseMap.ContainsKey(module) && licenseMap[module]) || !licenseMap.ContainsKey(module))
            {
                return true;
            }
            return false;
        }
 
        public bool IsLicensed()
        {
            // DEMOMODE is queried afresh on every call rather than read from the cached Demo flag.
            if ((licenseMap.ContainsKey(MAIN_MODULE) && licenseMap[MAIN_MODULE]) || (DEMOMODE()))
            {
                return true;
            }
            return false;
        }
 
        public void enableVSPcheck()
        {
            // Runs one check with VSP included, after clearing the map, then restores the skip
            // only when NETKEY reports true; otherwise later checks keep verifying VSP.
            skipVSPcheck = false;
            InternalCheckLicense();
            if (NETKEY())
            {
                skipVSPcheck = true;
            }
        }
    }
}
