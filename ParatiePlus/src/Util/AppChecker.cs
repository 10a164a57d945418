/*
 * Startup diagnostics. CheckUp runs CheckUp_AllFiles, which looks up each configured path on
 * ApplicationService and writes one OK or ERROR line per path to the ANALYSIS log. Nothing is
 * thrown or returned, so a missing file shows up only in the log. OnlyOneInstanceRunning reports
 * whether another process with the same name is running.
 */
namespace ParatiePlus.Util
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using SolreNix;
    using ParatiePlus;
    using System.Diagnostics;

    public class AppChecker
    {
        public static void CheckUp()
        {
            CheckUp_AllFiles();
        }

        /// <summary>
        /// Controllo di tutti di file richiesti per il corretto funzionamento dell'applicazione        
        /// </summary>
        public static void CheckUp_AllFiles()
        {
            // The engine file is checked only when the process name does not contain "_vsp"
            // (case-sensitive), e.g. a process named ParatiePlus_vsp skips this check.
            if (!Process.GetCurrentProcess().ProcessName.Contains("_vsp"))
                CheckUp_SingleFile("Check ParatieEngineFileLocation", ServiceLocator.ApplicationService.ParatieEngineFileLocation);
            CheckUp_SingleFile("Check SoilTexturePath", ServiceLocator.ApplicationService.SoilTexturePath);
            CheckUp_SingleFile("Check SectionPath", ServiceLocator.ApplicationService.SectionPath);
            CheckUp_SingleFile("Check CatalogPath", ServiceLocator.ApplicationService.CatalogPath);
            // Unlike the other entries, the settings file name is combined with UserConfigFolder
            // before it is checked.
            CheckUp_SingleFile("Check SettingsFile", Path.Combine(ServiceLocator.ApplicationService.UserConfigFolder, ServiceLocator.ApplicationService.SettingsFile));

            CheckUp_SingleFile("Check DefaultConfigFolder", ServiceLocator.ApplicationService.DefaultConfigFolder);
            CheckUp_SingleFile("Check UserConfigFolder", ServiceLocator.ApplicationService.UserConfigFolder);

            CheckUp_SingleFile("Check SoilCatalogFilePath", ServiceLocator.ApplicationService.SoilCatalogFilePath);

            CheckUp_SingleFile("Check SteelMaterialFavoritesFilePath", ServiceLocator.ApplicationService.SteelMaterialFavoritesFilePath);
            CheckUp_SingleFile("Check BeamSectionPath", ServiceLocator.ApplicationService.BeamSectionPath);
            CheckUp_SingleFile("Check PipeSectionPath", ServiceLocator.ApplicationService.PipeSectionPath);

            CheckUp_SingleFile("Check UserData", ServiceLocator.ApplicationService.UserData);
            CheckUp_SingleFile("Check ConcreteMaterialFavoritesFilePath", ServiceLocator.ApplicationService.ConcreteMaterialFavoritesFilePath);
            CheckUp_SingleFile("Check SteelRebarMaterialFavoritesFilePath", ServiceLocator.ApplicationService.SteelRebarMaterialFavoritesFilePath);
            CheckUp_SingleFile("Check WoodMaterialFavoritesFilePath", ServiceLocator.ApplicationService.WoodMaterialFavoritesFilePath);
            CheckUp_SingleFile("Check UserMaterialFavoritesFilePath", ServiceLocator.ApplicationService.UserMaterialFavoritesFilePath);
            CheckUp_SingleFile("Check RebarDiameterCatalogForUSFilePath", ServiceLocator.ApplicationService.RebarDiameterCatalogForUSFilePath);
            CheckUp_SingleFile("Check RebarDiameterCatalogForEUFilePath", ServiceLocator.ApplicationService.RebarDiameterCatalogForEUFilePath);
        }

        public static bool OnlyOneInstanceRunning()
        {
            // Controlla se esiste già un'istanza del programma in esecuzione            
            var currentProcess = Process.GetCurrentProcess();
            var processes = Process.GetProcesses();

            // The count includes this process, so 1 means it runs alone and 2 or more returns
            // false. Processes are matched by name only, across the whole machine.
            int count = processes.Count(p => p.ProcessName == currentProcess.ProcessName);
            return count > 1 ? false : true;
        }

        private static void CheckUp_SingleFile(string message, string filePath)
        {
            // A path passes if it names either a file or a folder, so folder entries such as
            // UserConfigFolder use the same check. A null or empty path fails both tests and is
            // logged as ERROR.
            if (File.Exists(filePath) || Directory.Exists(filePath))
            {
                LogService.Instance.Log(LogType.ANALYSIS, message + "... OK", LogLevel.INFO);
            }
            else
            {
                LogService.Instance.Log(LogType.ANALYSIS, message + "... ERROR (Cannot find " + filePath + ")", LogLevel.ERROR);
            }
        }
    }
}
