/*
 * Builds text input files for an external steel-checking executable from a project's wall, waler
 * and strut data, runs that executable in a per-job temporary folder, and records the path where
 * its XML result should appear. Execute follows the wall path: it prepares the folder, gets the
 * wall pieces from VerificationUtils, writes an input file (materials, shapes, elements with
 * supports, category, checks) and an action file of internal forces, then launches the process.
 * ExecuteWalerAndTruss uses the same folder steps but writes dload and element blocks for walers
 * and struts, with an action file left without lines. Both log failures and pass them on as
 * SteelworldException. The running process is kept in a field so Abort can kill it.
 */
#region Namespaces
using Microsoft.Win32;
using ParatieAnalysis.Service;
using ParatieAnalysis.Utils;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using VerificationModule.Exception;
using VerificationModule.Input;
using VerificationModule.Service;
using VerificationModule.Settings;
using VerificationModule.Utils;
using static VerificationModule.Utils.VerificationUtils;
using Environment = System.Environment;
using ModelAnalyzer = ParatiePlusModelAnalyzer.ModelAnalyzer;
#endregion

namespace VerificationModule.Engine
{
    /// <summary>
    /// Holds per-run state between file generation and whoever reads the results: the current
    /// design section, the project unit system, the last built lists and the output paths. Each
    /// Execute call overwrites these values, so they describe only the most recent run.
    /// </summary>
    public class SteelworldEngine : ISteelworldEngine
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(SteelworldEngine));
        /// <summary>
        /// Registry subkeys under HKLM. The constructor picks one of them from the current process
        /// name and reads TemporaryBaseFolder from it.
        /// </summary>
        const string _registryKey = @"SOFTWARE\ParatiePlus\26";
        const string _registryKey_demo = @"SOFTWARE\ParatiePlus_demo\26";
        const string _registryKey_vsp = @"SOFTWARE\ParatiePlus_vsp\26";
        public const string ResultFilePostfix = ".EXT.xml";
        public const UomSystemEnum SteelworldInternalUom = UomSystemEnum.M_KN_S_K;
        /// <summary>
        /// Poisson ratio written as nu= for every steel material in both material builders.
        /// </summary>
        const double SteelNu = 0.3;
        /// <summary>
        /// Extensions used to name files in the job folder. The .ext, .sin, .rat, .ert and .xml
        /// names in the CHECK commands are written as literals, so changing a constant here does
        /// not change those commands.
        /// </summary>
        const string ActionFileExtension = ".act";
        const string InputFileExtension = ".stw";
        const string OutputExtension = ".ext";
        const string SyntheticExtension = ".sin";
        const string RatioExtension = ".rat";
        const string ExtendedRatioExtension = ".ert";
        const string XmlExtension = ".xml";
        /// <summary>
        /// Last launched checker process. CallSteelworld sets it and Abort reads it; each launch
        /// replaces it.
        /// </summary>
        private Process externalProcess;

        private bool? _justVSP;
        /// <summary>
        /// Worked out lazily, once per instance, from whether the process name contains "_vsp". The
        /// nullable backing field records whether the check has already run.
        /// </summary>
        private bool? JustVSP
        {
            get
            {
                if (!_justVSP.HasValue)
                {
                    if (Process.GetCurrentProcess().ProcessName.Contains("_vsp"))
                    { _justVSP = true; }
                    else _justVSP = false;
                }
                return _justVSP;
            }
        }

        /// <summary>
        /// Native export from pwd.dll that writes into the StringBuilder it is given.
        /// CallSteelworld preallocates the buffer and forwards the resulting text as the second
        /// command-line argument.
        /// </summary>
        [DllImport("pwd.dll", SetLastError = false)]
        public static extern void GETPW(StringBuilder password);

        #region Constructors

        // Initialize a new instance of the SteelworldEngine class
        public SteelworldEngine()
        {
            // The lists start empty, so readers never see null before the first run.
            ParatiaList = new List<Paratia>();
            WalerList = new List<WalerForVerification>();
            TrussList = new List<TrussForVerification>();
            // The base key is opened first. It is replaced when the process name marks a demo or a
            // _vsp build. Demo wins if both markers appear, because it is tested first.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(_registryKey);
            if (System.Diagnostics.Process.GetCurrentProcess().ProcessName.Contains("_demo"))
            {
                rk = Registry.LocalMachine.OpenSubKey(_registryKey_demo);
            }
            else if (JustVSP == true)
            { rk = Registry.LocalMachine.OpenSubKey(_registryKey_vsp); }
            // If the chosen key does not exist, TemporaryBaseFolder keeps whatever SettingsManager
            // already held. If the key exists but lacks the value, or holds a non-string, the
            // as-cast assigns null.
            if (rk != null)
                SettingsManager.TemporaryBaseFolder = rk.GetValue("TemporaryBaseFolder") as string;
        }

        #endregion

        #region Properties

        public string TemporaryFolderPath { get; set; }
        public string InputFileName { get; set; }
        /// <summary>
        /// Path of the XML result that the wall run should produce. It is set in
        /// GenerateInputAndActionFile before the null check, so it holds a path even when
        /// generation returns early.
        /// </summary>
        public string OutputFileName { get; set; }
        /// <summary>
        /// Same as OutputFileName, but for the waler/truss run. It is set in
        /// GenerateInputFileForWalerAndTruss.
        /// </summary>
        public string OutputFileNameWalerTruss { get; set; }
        public DesignSection CurrentDesignSection { get; set; }
        /// <summary>
        /// Set at the start of each run. BuildWalerShapeSection converts the fixed double-channel
        /// spacing into this system, so S matches the UNITS header.
        /// </summary>
        public UomSystemEnum ProjectUomSystem { get; set; }

        /// <summary>
        /// Index 0 names the sheet-pile family and index 1 every other steel section.
        /// BuildWallShapeSection assigns sections to them, and BuildCheckSection writes one CHECK
        /// FAMILY block per name.
        /// </summary>
        private string[] FamilyNames = new[] { "SHEETPILES", "OTHERS" };

        /// <summary>
        /// Replaced by the list built in each run, but only when that list is non-empty. After an
        /// empty run it still holds the previous run's pieces.
        /// </summary>
        public List<Paratia> ParatiaList { get; set; }
        public List<WalerForVerification> WalerList { get; set; }
        public List<TrussForVerification> TrussList { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs the wall verification: it prepares a fresh job folder, writes the input and action
        /// files, and starts the checker only if an input path comes back. Nothing is run when the
        /// project or design section is null or no steel-beam wall piece is found, because
        /// generation then returns an empty path. The two result services go straight to
        /// VerificationUtils to build the wall list.
        /// </summary>
        public void Execute(Project project, DesignSection designSection, ParatieBeamResultService paratieBeamResultServiceDict,
            ParatieCwallResultService paratieCwallResultServiceDict, bool emptyTemporaryFolder)
        {
            SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Steelworld engine starts " + DateTime.Now.ToShortTimeString());
            ProjectUomSystem = project.ProjectUom;
            CurrentDesignSection = designSection;

            // Cleared before the run, so a run that throws before generation leaves it empty
            // instead of holding the previous job's path.
            InputFileName = String.Empty;
            OutputFileName = String.Empty;

            try
            {
                // The wall run puts its job folders under TemporarySteelworldSubFolder.
                // ExecuteWalerAndTruss uses TemporarySteelworldSubSubFolder instead.
                String steelworldTempFolderPath = Path.Combine(SettingsManager.TemporaryBaseFolder, SettingsManager.TemporarySteelworldSubFolder);
                if (Directory.Exists(steelworldTempFolderPath))
                {
                    // Emptying deletes every file and subfolder, including job folders from
                    // earlier runs. When the flag is false, old job folders stay, and each run
                    // still gets its own timestamped folder.
                    if (emptyTemporaryFolder) EmptyTemporaryFolder(steelworldTempFolderPath);
                    //If the steelworld temporary does not exist, it is created
                }
                else CreateTemporaryFolder(steelworldTempFolderPath);
                //creating the job named directory


                var noSpecialChars = Regex.Replace(project.ProjectInfo.Name, "[^\\w\\.@-]", "");
                if (noSpecialChars.Contains(" ")) noSpecialChars = noSpecialChars.Replace(" ", "");
                // Example: the project name "Quay Wall #2" loses its spaces and '#' to the regex
                // and becomes "QuayWall2". The job folder is then "QuayWall2_" followed by the
                // tick count, created under the temporary folder.
                var jobFolder = CreateTemporaryJobDirectoryName(steelworldTempFolderPath, noSpecialChars);
                CreateTemporaryFolder(jobFolder);

                // Every job uses the same base name. The job folder keeps runs apart, and the
                // action file name written into the input header comes from this name.
                string fileName = "stwdl";
                string fullPath = GenerateInputAndActionFile(jobFolder, fileName, project, designSection,
                    paratieBeamResultServiceDict, paratieCwallResultServiceDict);

                // An empty path means there is nothing to check. The method then returns normally
                // without starting any process.
                if (fullPath != String.Empty)
                    CallSteelworld(jobFolder, fullPath);
            }
            catch (SteelworldException exc)
            {
                // Known codes get their own log message, and the same exception object is thrown
                // again. A code not listed in the switch, such as
                // UNABLE_TO_CREATE_TEMPORARY_FOLDER, reaches only the log4net entry.
                Logger.Error("error during verification", exc);
                switch (exc.Code)
                {
                    case SteelworldExceptionCodeEnum.PROCESS_FILE_NOT_FOUND:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Process file not created");
                        break;

                    case SteelworldExceptionCodeEnum.ABORT_VERIFICATION:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Verification aborted");
                        break;
                    case SteelworldExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Temporary folder is not accessible");
                        break;

                    case SteelworldExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Unable to create temporary files");
                        break;
                    case SteelworldExceptionCodeEnum.PWD_ERROR:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Unable to use the PWD");
                        break;
                    case SteelworldExceptionCodeEnum.UNSPECIFIED_EXCEPTION:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Unexpected error");
                        break;
                }


                throw exc;
            }
            catch (System.Exception ex)
            {
                // Any other exception is wrapped as UNSPECIFIED_EXCEPTION with the original as its
                // inner exception. Callers of this method therefore only see SteelworldException.
                Logger.Error("error during analysis", ex);
                SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Unexpected error");
                throw new SteelworldException(SteelworldExceptionCodeEnum.UNSPECIFIED_EXCEPTION, ex);
            }
        }

        /// <summary>
        /// Same folder preparation as Execute, but generation covers walers and struts. The process
        /// is started with whatever path comes back from generation.
        /// </summary>
        public void ExecuteWalerAndTruss(ParatiePlusModel.Model.ModelObject.Project project, ParatiePlusModel.Model.ModelObject.DesignSection designSection,
            List<ParatieElementResults> walerResultList, List<ParatieElementResults> trussResultList, bool emptyTemporaryFolder)
        {
            SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Steelworld engine starts " + DateTime.Now.ToShortTimeString());
            ProjectUomSystem = project.ProjectUom;
            CurrentDesignSection = designSection;

            InputFileName = String.Empty;
            // Only the waler/truss output path is cleared. OutputFileName from an earlier wall run
            // keeps its value.
            OutputFileNameWalerTruss = String.Empty;

            try
            {
                // Job folders for this run go under TemporarySteelworldSubSubFolder, separate from
                // the wall run's folders.
                String steelworldTempFolderPath = Path.Combine(SettingsManager.TemporaryBaseFolder, SettingsManager.TemporarySteelworldSubSubFolder);
                if (Directory.Exists(steelworldTempFolderPath))
                {
                    if (emptyTemporaryFolder) EmptyTemporaryFolder(steelworldTempFolderPath);
                    //If the steelworld temporary does not exist, it is created
                }
                else CreateTemporaryFolder(steelworldTempFolderPath);
                //creating the job named directory


                var noSpecialChars = Regex.Replace(project.ProjectInfo.Name, "[^\\w\\.@-]", "");
                if (noSpecialChars.Contains(" ")) noSpecialChars = noSpecialChars.Replace(" ", "");
                var jobFolder = CreateTemporaryJobDirectoryName(steelworldTempFolderPath, noSpecialChars);
                CreateTemporaryFolder(jobFolder);

                string fileName = "stwdl";
                string fullPath = GenerateInputFileForWalerAndTruss(jobFolder, fileName, project, designSection,
                    walerResultList, trussResultList);

                CallSteelworld(jobFolder, fullPath);
            }
            catch (SteelworldException exc)
            {
                // Same code-to-message mapping and rethrow as in Execute.
                Logger.Error("error during verification", exc);
                switch (exc.Code)
                {
                    case SteelworldExceptionCodeEnum.PROCESS_FILE_NOT_FOUND:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Process file not created");
                        break;

                    case SteelworldExceptionCodeEnum.ABORT_VERIFICATION:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Verification aborted");
                        break;
                    case SteelworldExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Temporary folder is not accessible");
                        break;

                    case SteelworldExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Unable to create temporary files");
                        break;
                    case SteelworldExceptionCodeEnum.PWD_ERROR:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Unable to use the PWD");
                        break;
                    case SteelworldExceptionCodeEnum.UNSPECIFIED_EXCEPTION:
                        SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Unexpected error");
                        break;
                }


                throw exc;
            }
            catch (System.Exception ex)
            {
                Logger.Error("error during analysis", ex);
                SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Unexpected error");
                throw new SteelworldException(SteelworldExceptionCodeEnum.UNSPECIFIED_EXCEPTION, ex);
            }
        }

        /// <summary>
        /// Kills the checker only if one was started and has not exited yet. WaitForExit in
        /// CallSteelworld then returns, and that call checks the exit code.
        /// </summary>
        public void Abort()
        {
            if (externalProcess != null && !externalProcess.HasExited)
                externalProcess.Kill();
        }

        /// <summary>
        /// Deletes everything inside the folder but keeps the folder itself: files first, then
        /// subfolders recursively. A missing folder is a no-op. The first failed delete stops the
        /// pass, leaves later entries in place and surfaces as TEMPORARY_FOLDER_INACCESSIBLE.
        /// </summary>
        public void EmptyTemporaryFolder(String directoryPath)
        {
            if (!Directory.Exists(directoryPath))
                return; //Nothing to do


            DirectoryInfo emptyFolder = new DirectoryInfo(directoryPath);

            try
            {
                foreach (FileInfo file in emptyFolder.GetFiles())
                {
                    file.Delete();
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot delete the temporary file", ex);
                throw new SteelworldException(SteelworldExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, ex);
            }

            try
            {
                foreach (DirectoryInfo folder in emptyFolder.GetDirectories())
                {
                    folder.Delete(true);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot delete the temporary folder", ex);
                throw new SteelworldException(SteelworldExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, ex);
            }
        }

        /// <summary>
        /// Creates the folder along with any missing parent folders. An existing folder is left as
        /// it is, and failures surface as UNABLE_TO_CREATE_TEMPORARY_FOLDER.
        /// </summary>
        public void CreateTemporaryFolder(String directoryPath)
        {
            if (Directory.Exists(directoryPath))
                return; //Nothing to do

            try
            {
                Directory.CreateDirectory(directoryPath);
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create the temporary file", ex);
                throw new SteelworldException(SteelworldExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FOLDER, ex);
            }
        }

        /// <summary>
        /// Builds, but does not create, a job folder path. The path is made unique by the UTC tick
        /// count since the Unix epoch, in 100-nanosecond units. Two jobs with the same name get
        /// different folders unless they read the same clock value. Example: base T and job "Pier"
        /// give T\Pier_ followed by a long digit string.
        /// </summary>
        public String CreateTemporaryJobDirectoryName(String tempDirectoryPath, String jobName)
        {
            string timestamp = (DateTime.UtcNow - new DateTime(1970, 1, 1)).Ticks.ToString();
            string uniqueName = jobName + "_" + timestamp;
            return Path.Combine(tempDirectoryPath, uniqueName);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the wall piece list, turns it into input and action text, and writes both files
        /// into the job folder. Returns the input path, or an empty string when there is nothing to
        /// check. Both texts are fully assembled before either file is opened, so a failure while
        /// formatting, including the ABORT_VERIFICATION from CreateInputContents, leaves no partial
        /// file.
        /// </summary>
        private String GenerateInputAndActionFile(String directoryPath, String baseFileName, Project project, DesignSection designSection,
            ParatieBeamResultService paratieBeamResultService, ParatieCwallResultService paratieCwallResultService)
        {
            string fullInputPath = Path.Combine(directoryPath, baseFileName + InputFileExtension);
            string fullActionPath = Path.Combine(directoryPath, baseFileName + ActionFileExtension);
            SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Generating steelworld input file " + fullInputPath);
            // The checker is told to write jobName.xml, and jobName is this same base name, so
            // this path matches the file the CHECK command asks for.
            OutputFileName = Path.Combine(directoryPath, baseFileName + XmlExtension);

            if (project == null || designSection == null)
                return String.Empty;

            List<Paratia> pList = new List<Paratia>();
            List<WalerForVerification> wList = new List<WalerForVerification>();
            List<HorizontalSection> horizontalSectionList = new List<HorizontalSection>();
            Dictionary<int, LimitStateEnum> limitStateDictionary = new Dictionary<int, LimitStateEnum>();

            // Fills pList in place through ref with the wall pieces to check, restricted to
            // steel-beam material. Only pList is read afterwards in this method.
            VerificationUtils.CreatesParatiaListForProblem(project, designSection, paratieBeamResultService, paratieCwallResultService,
                ref pList, ref horizontalSectionList, ref limitStateDictionary, MaterialType.STEEL_BEAM, null, null);

            // No steel wall pieces means no files are written, and Execute skips the process.
            if (pList.Count == 0)
                return String.Empty;

            // Published only after a non-empty list is found. An empty result leaves the previous
            // run's list in place.
            ParatiaList = pList;

            List<string> inputDataFile = new List<string>();
            List<string> actionsData = new List<string>();

            CreateActionContents(ParatiaList, ref actionsData);
            CreateInputContents(project, ParatiaList, designSection, baseFileName, ref inputDataFile);


            // Each collected string is written with one WriteLine. Entries that contain embedded
            // line breaks, such as material continuation lines and sheet-pile shapes, therefore
            // span several physical lines in the file. Each writer is closed in finally. If the
            // input file fails, the action file is not attempted.
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(fullInputPath);
                //First create job and materia blocks

                foreach (string content in inputDataFile)
                {
                    sw.WriteLine(content);
                }

            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create stelw input file", ex);
                throw new SteelworldException(SteelworldExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES, ex);
            }
            finally
            {
                if (sw != null) sw.Close();
            }


            sw = null;
            try
            {
                sw = new StreamWriter(fullActionPath);

                foreach (string content in actionsData)
                {
                    sw.WriteLine(content);
                }

            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create caver action file", ex);
                throw new SteelworldException(SteelworldExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES, ex);
            }
            finally
            {
                if (sw != null) sw.Close();
            }
            return fullInputPath;
        }

        /// <summary>
        /// Collects walers and struts of active design assumptions in four limit states. It builds
        /// the dload input text from them and from the force results, and writes the input file.
        /// The action list is never filled here, so the action file is created with no lines.
        /// </summary>
        private String GenerateInputFileForWalerAndTruss(String directoryPath, String baseFileName, Project project, DesignSection designSection,
            List<ParatieElementResults> walerResultList, List<ParatieElementResults> trussResultList)
        {
            string fullInputPath = Path.Combine(directoryPath, baseFileName + InputFileExtension);
            string fullActionPath = Path.Combine(directoryPath, baseFileName + ActionFileExtension);
            SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Generating steelworld input file " + fullInputPath);
            OutputFileNameWalerTruss = Path.Combine(directoryPath, baseFileName + XmlExtension);

            if (project == null || designSection == null)
                return String.Empty;

            List<WalerForVerification> localWalerList = new List<WalerForVerification>();
            List<TrussForVerification> localTrussList = new List<TrussForVerification>();

            // Inactive assumptions are skipped. Among the rest, only SERVICE, GEO, ULTIMATE and
            // SERVICE_PERMANENT contribute, and every call receives the same lists by ref.
            // CreateDLOADInputContents later reads the first and last entries as the lowest and
            // highest assumption index.
            foreach (DesignAssumption da in designSection.DesignAssumptionList)
            {
                if (!da.IsActive) continue;

                if (da.LimitState == LimitStateEnum.SERVICE || da.LimitState == LimitStateEnum.GEO
                    || da.LimitState == LimitStateEnum.ULTIMATE || da.LimitState == LimitStateEnum.SERVICE_PERMANENT)
                {
                    VerificationUtils.CreatesWalerListForProblem(project, designSection, da, ref localWalerList, MaterialType.STEEL_BEAM);
                    VerificationUtils.CreatesTrussListForProblem(project, designSection, da, ref localTrussList, MaterialType.STEEL_BEAM);
                }

            }

            // Stored on the instance before any file is written, so result readers can see them
            // even if a write then fails.
            WalerList = localWalerList;
            TrussList = localTrussList;

            List<string> inputDataFile = new List<string>();
            List<string> actionsData = new List<string>();

            CreateDLOADInputContents(project, WalerList, TrussList, designSection, baseFileName, walerResultList, trussResultList, ref inputDataFile);

            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(fullInputPath);
                //First create job and materia blocks

                foreach (string content in inputDataFile)
                {
                    sw.WriteLine(content);
                }

            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create steelworld input file", ex);
                throw new SteelworldException(SteelworldExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES, ex);
            }
            finally
            {
                if (sw != null) sw.Close();
            }

            sw = null;
            try
            {
                sw = new StreamWriter(fullActionPath);

                foreach (string content in actionsData)
                {
                    sw.WriteLine(content);
                }

            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create steelworld action file", ex);
                throw new SteelworldException(SteelworldExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES, ex);
            }
            finally
            {
                if (sw != null) sw.Close();
            }
            return fullInputPath;
        }

        /// <summary>
        /// Gets an argument string from the native GETPW call, then runs steelw.exe with the input
        /// base name and that string as arguments, and blocks until it exits. The working directory
        /// is the job folder, so relative names in the input (the action file and the CHECK output
        /// names) resolve there.
        /// </summary>
        private void CallSteelworld(String directoryPath, String inputFilePath)
        {
            SolreNix.LogService.Instance.Log(SolreNix.LogType.ANALYSIS, "Call steelworld process");
            // Pre-filled so that the marshalled buffer has room for the native function to write
            // into. The text passed on is whatever GETPW leaves in the buffer.
            StringBuilder pw = new StringBuilder("1234567890123456");
            try
            {
                GETPW(pw);
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create steelworld input file", ex);
                throw new SteelworldException(SteelworldExceptionCodeEnum.PWD_ERROR, ex);
            }
            // Only the base name without extension is passed. Example: ...\stwdl.stw gives
            // "stwdl".
            string inputFileName = Path.GetFileNameWithoutExtension(inputFilePath);
            string processPath = Path.Combine(SettingsManager.SteelworldEngineFileLocation, "steelw.exe");
            // The two arguments are joined with a single space and are not quoted. The fixed base
            // name contains no spaces.
            string arguments = inputFileName + " " + pw;
            externalProcess = new Process();

            externalProcess.StartInfo.FileName = processPath;
            externalProcess.StartInfo.Arguments = arguments;
            externalProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            externalProcess.StartInfo.CreateNoWindow = true;
            // Output is redirected, and BeginOutputReadLine drains it asynchronously, so the child
            // cannot stall on a full pipe. No OutputDataReceived handler is attached, so the lines
            // are not kept. Redirection requires UseShellExecute to be false.
            externalProcess.StartInfo.RedirectStandardOutput = true;
            externalProcess.StartInfo.UseShellExecute = false;
            externalProcess.StartInfo.WorkingDirectory = directoryPath;

            externalProcess.Start();
            externalProcess.BeginOutputReadLine();
            // Blocks the calling thread until the process ends, either on its own or through
            // Abort.
            externalProcess.WaitForExit();
            // Any nonzero exit code is reported as UNABLE_TO_CREATE_TEMPORARY_FILES, the same code
            // used for a failed file write.
            if (externalProcess.ExitCode != 0)
            {
                Logger.Error("cannot launch steelworld");
                throw new SteelworldException(SteelworldExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES);
            }
        }

        private void CreateVoidActionContents(ref List<string> actionsData)
        {
            actionsData.Add("* Void .act file for waler and truss verification");
        }

        /// <summary>
        /// Returns true when the first horizontal element and the one at index Count/2 have exactly
        /// the same top quota. Example: with 10 elements where elements 0 and 5 share a top quota,
        /// the result is true. CreateActionContents and BuildElementWithSupports then split the
        /// wall into _L and _R parts. An empty list gives false.
        /// </summary>
        private bool CheckParatia4cwall(Paratia paratia)
        {
            if (paratia.HorizontalElements.Count > 0)
                return paratia.HorizontalElements[0].TopQuota.Equals(paratia.HorizontalElements[paratia.HorizontalElements.Count / 2].TopQuota);

            return false;
        }

        /// <summary>
        /// Writes one block per wall piece into the action text. Each block has a header, an ELEM
        /// line with the element name and its design-assumption index as load case, one row per
        /// horizontal element with forces at its top, and bottom rows where a part ends. Columns
        /// follow the ruler comment lines. For double walls the block is split at the middle of the
        /// element list into an _L and an _R element.
        /// </summary>
        private void CreateActionContents(List<Paratia> paratiaList, ref List<string> actionsData)
        {
            List<int> availableElevation = new List<int>();

            foreach (Paratia paratia in paratiaList)
            {
                // Sheet piles keep a factor of 1. Every other section multiplies all forces by its
                // steel spacing. Example: spacing 2.5 turns a moment of 100 into 250.
                double factorForSteelWork = 1;
                if (paratia.WallElement.GetSection().SectionType == WallSectionTypeEnum.SHEETPILES)
                    factorForSteelWork = 1;
                else
                    factorForSteelWork = paratia.WallElement.GetSection().SteelSpacing.Value.Value;

                bool is4cwall = CheckParatia4cwall(paratia);


                // Row number written in the ipt column. It counts the rows of the current element
                // and restarts at 1 for the _R part.
                int nelemId = 1;

                //Header
                actionsData.Add(String.Format("* LOAD ACTION FILE FOR WALL {0} OF DESIGN ASSUMPTION:{1}", paratia.Name, paratia.DesignAssumptionIndex));
                actionsData.Add(String.Format("****************************************"));
                actionsData.Add(String.Format("* STAGE {0} WALL LOADS, Wall:{1}", paratia.Stage.Id, paratia.Name));
                actionsData.Add("*        1         2         3         4         5");
                actionsData.Add("*2345678901234567890123456789012345678901234567890");

                // Columns: "ELEM" padded to 10, the name to 20, the load-case index to 10, then
                // "1" to 10. PadRight never truncates, so a name longer than 20 characters pushes
                // the later columns to the right.
                String elementNameLine1 = "ELEM".PadRight(10);
                if (is4cwall) elementNameLine1 += (paratia.Name + "_L").PadRight(20);
                else elementNameLine1 += (paratia.Name).PadRight(20);
                elementNameLine1 += (paratia.DesignAssumptionIndex.ToString()).PadRight(10);
                elementNameLine1 += "1".PadRight(10);
                actionsData.Add(elementNameLine1);

                actionsData.Add("*        1         2         3         4         5         6         7         8");
                actionsData.Add("*2345678901234567890123456789012345678901234567890123456789012345678901234567890123456789");
                actionsData.Add("*ipt       N        T2=Vy       T3= Vx       MT        M2=MX         M3=MY      POS      ");
                actionsData.Add("*---|-----------|-----------|-----------|-----------|-----------|-----------|-----------|");

                // When axial checks are off, every N value is written as 0.
                bool axial = paratia.Stage.Parent.DesignProperty.AxialChecks;

                // The wall's Z elevation. Each row position is the distance of the element's top
                // quota from it.
                double zmax = paratia.WallElement.Z.Value.Value;


                if (paratia.HorizontalElements.Count > 0)
                {
                    foreach (HorizontalElement horEl in paratia.HorizontalElements)
                    {
                        var solver_axialTopLimit = new PhysicalLoad(axial ? horEl.TopAxial * factorForSteelWork : 0);
                        var solver_shearTopLimit = new PhysicalLoad(horEl.TopShear * factorForSteelWork);
                        var solver_momentTopLimit = new PhysicalForce(horEl.TopMoment * factorForSteelWork);
                        var solver_quotaTopLimit = new PhysicalLength(horEl.TopQuota);

                        var axialTopLimit = solver_axialTopLimit.Value.Value;
                        var shearTopLimit = solver_shearTopLimit.Value.Value;
                        var momentTopLimit = solver_momentTopLimit.Value.Value;

                        var quotaTopLimit = Math.Abs(zmax - solver_quotaTopLimit.Value.Value);

                        // Positions that are tiny relative to the larger of |zmax| and |top quota|
                        // are snapped to exactly 0. Example: zmax 12.0 and top quota 11.99995 give
                        // 0.00005, and 0.00005/12 ≈ 4.2e-6 < 1e-5, so the position becomes 0. When
                        // both are 0 the absolute test applies, which avoids dividing by zero.
                        var zmax_Max = Math.Max(Math.Abs(zmax), Math.Abs(solver_quotaTopLimit.Value.Value));
                        if (zmax_Max != 0)
                        { if (quotaTopLimit / zmax_Max < 0.00001) quotaTopLimit = 0.0; }
                        else if (Math.Abs(quotaTopLimit) < 0.00001)
                            quotaTopLimit = 0.0;

                        // Shear goes in the T3=Vx column and moment in the M2=MX column. The
                        // T2=Vy, MT and M3=MY columns are always written as 0. Each number is
                        // padded to 12 characters.
                        String rowTopLimit = nelemId.ToString().PadRight(5);
                        rowTopLimit += FormatDoubleNumber(axialTopLimit, 12).PadRight(12);
                        rowTopLimit += FormatDoubleNumber(0, 12).PadRight(12);
                        rowTopLimit += FormatDoubleNumber(shearTopLimit, 12).PadRight(12);
                        rowTopLimit += FormatDoubleNumber(0, 12).PadRight(12);
                        rowTopLimit += FormatDoubleNumber(momentTopLimit, 12).PadRight(12);
                        rowTopLimit += FormatDoubleNumber(0, 12).PadRight(12);
                        rowTopLimit += FormatDoubleNumber(quotaTopLimit, 12).PadRight(12);
                        nelemId++;
                        actionsData.Add(rowTopLimit);

                        // A bottom row follows the last element. For double walls, one also
                        // follows the last element of the first half, at index Count/2 − 1.
                        // Example: 10 elements in a double wall get bottom rows after indices 4
                        // and 9. IndexOf searches by equality on every iteration.
                        if (paratia.HorizontalElements.IndexOf(horEl) == paratia.HorizontalElements.Count - 1 ||
                        is4cwall && ((paratia.HorizontalElements.IndexOf(horEl) == (paratia.HorizontalElements.Count / 2) - 1)))
                        {
                            var solver_axialBottomLimit = new PhysicalLoad(axial ? horEl.BottomAxial * factorForSteelWork : 0);
                            var solver_shearBottomLimit = new PhysicalLoad(horEl.BottomShear * factorForSteelWork);
                            var solver_momentBottomLimit = new PhysicalForce(horEl.BottomMoment * factorForSteelWork);
                            var solver_quotaBottomLimit = new PhysicalLength(horEl.BottomQuota);

                            var axialBottomLimit = solver_axialBottomLimit.Value.Value;
                            var shearBottomLimit = solver_shearBottomLimit.Value.Value;
                            var momentBottomLimit = solver_momentBottomLimit.Value.Value;
                            var quotaBottomLimit = solver_quotaBottomLimit.Value.Value;

                            quotaBottomLimit = -1;

                            // Same column layout as the top row, filled with the element's bottom
                            // forces and the same spacing factor.
                            String rowBottomLimit = nelemId.ToString().PadRight(5);
                            rowBottomLimit += FormatDoubleNumber(axialBottomLimit, 12).PadRight(12);
                            rowBottomLimit += FormatDoubleNumber(0, 12).PadRight(12);
                            rowBottomLimit += FormatDoubleNumber(shearBottomLimit, 12).PadRight(12);
                            rowBottomLimit += FormatDoubleNumber(0, 12).PadRight(12);
                            rowBottomLimit += FormatDoubleNumber(momentBottomLimit, 12).PadRight(12);
                            rowBottomLimit += FormatDoubleNumber(0, 12).PadRight(12);
                            rowBottomLimit += FormatDoubleNumber(quotaBottomLimit, 12).PadRight(12);
                            nelemId++;
                            actionsData.Add(rowBottomLimit);

                            // At the midpoint of a double wall, a new ELEM header for the _R
                            // element is written and the row counter restarts. Rows after this
                            // point belong to the right-hand part.
                            if (is4cwall && ((paratia.HorizontalElements.IndexOf(horEl) == (paratia.HorizontalElements.Count / 2) - 1)))
                            {
                                //per il secondo paratia devo riazzerare numero id e fare l'header
                                elementNameLine1 = "ELEM".PadRight(10);
                                elementNameLine1 += (paratia.Name + "_R").PadRight(20);
                                elementNameLine1 += (paratia.DesignAssumptionIndex.ToString()).PadRight(10);
                                elementNameLine1 += "1".PadRight(10);
                                actionsData.Add(elementNameLine1);
                                actionsData.Add("*        1         2         3         4         5         6         7         8");
                                actionsData.Add("*2345678901234567890123456789012345678901234567890123456789012345678901234567890123456789");
                                actionsData.Add("*ipt       N        T2=Vy       T3= Vx       MT        M2=MX         M3=MY      POS      ");
                                actionsData.Add("*---|-----------|-----------|-----------|-----------|-----------|-----------|-----------|");
                                nelemId = 1;
                            }

                        }

                    }
                }


                // Footer closing this piece's block. The next piece starts with its own header.
                actionsData.Add("******* END STAGE " + paratia.Stage.Id + " for Wall " + paratia.Name);
                actionsData.Add("******************************************");


            }
        }

        /// <summary>
        /// Assembles the waler/truss input text in a fixed order: header, materials, waler shapes,
        /// truss shapes, dload records, elements, category, optional EC3 factors, then the CHECK
        /// command. The material and shape maps filled first are indexed by id when elements are
        /// written. Every written element therefore needs a mapped material and section.
        /// </summary>
        private void CreateDLOADInputContents(Project project, List<WalerForVerification> walerList, List<TrussForVerification> trussList,
            DesignSection designSection, String jobName, List<ParatieElementResults> walerResultList,
            List<ParatieElementResults> trussResultList, ref List<String> fileContents)
        {
            Dictionary<int, String> materialMapping = new Dictionary<int, string>();
            Dictionary<int, String> familiesMapping = new Dictionary<int, string>();

            Dictionary<int, String> sectionMapping = new Dictionary<int, string>();
            Dictionary<int, String> trussSectionMapping = new Dictionary<int, string>();

            BuildInputHeaderWalerTruss(project, jobName, ref fileContents);
            BuildMaterialSectionWalerTruss(walerList, trussList, ref materialMapping, ref fileContents);


            BuildWalerShapeSection(walerList, ref sectionMapping, ref fileContents);
            BuildTrussShapeSection(trussList, ref trussSectionMapping, ref fileContents);


            // dload records are written only for a non-null, non-empty result list, one record per
            // active waler or strut.
            if (walerResultList != null && walerResultList.Count > 0)
                BuildDLoadSection(walerResultList, designSection, walerList, ref fileContents);
            if (trussResultList != null && trussResultList.Count > 0)
                BuildDLoadSection(trussResultList, designSection, trussList, ref fileContents);


            // Starting values: firstDA at Int32.MaxValue and lastDA at 0, so any real index
            // replaces them. With no walers and no struts, these starting values reach the
            // category and CHECK blocks unchanged.
            int firstDA = Int32.MaxValue; //The first Design Assumption
            int lastDA = 0; //The last design assumption

            if (walerList.Count > 0)
            {
                // The first and last list entries are taken as the lowest and highest indices,
                // which relies on the lists being filled in ascending assumption order.
                firstDA = walerList.ElementAt(0).DesignAssumptionIndex;
                lastDA = walerList.ElementAt(walerList.Count - 1).DesignAssumptionIndex;

                int firstDAW = -1;
                // Element blocks are written only for walers of the first design assumption, and
                // only for those marked active in their stage. Their loads for the other
                // assumptions come from the dload records.
                foreach (WalerForVerification waler in walerList.Where(o => o.DesignAssumptionIndex == firstDA).ToList())
                {
                    if (firstDAW == -1)
                        firstDAW = waler.DesignAssumptionIndex;

                    if (firstDAW != waler.DesignAssumptionIndex)
                        continue;

                    if (waler.Stage.Parent.StageWalerDependentDataDictionary[waler.Waler][waler.Stage].Active)
                    {


                        // Both lookups throw if the waler's material or section was left out of
                        // the maps, for example a waler section type the shape switch does not
                        // handle.
                        string mat = materialMapping[waler.Section.SteelMaterial.Id];
                        string section = sectionMapping[waler.Section.Id];


                        BuildWalerElement(waler, mat, section, ref fileContents);
                    }
                }
            }

            if (trussList.Count > 0)
            {
                // Struts widen the range only when their first index is lower or their last index
                // is higher than the waler bounds.
                if (trussList.ElementAt(0).DesignAssumptionIndex < firstDA)
                    firstDA = trussList.ElementAt(0).DesignAssumptionIndex;

                if (trussList.ElementAt(trussList.Count - 1).DesignAssumptionIndex > lastDA)
                    lastDA = trussList.ElementAt(trussList.Count - 1).DesignAssumptionIndex;

                var firstDAT = trussList.Where(o => o.DesignAssumptionIndex == trussList.ElementAt(0).DesignAssumptionIndex).ToList();

                int nfreeDA = -1;
                // nfreeDA takes the first strut's index, so only struts of that assumption that
                // are active in their stage get element blocks.
                foreach (TrussForVerification truss in trussList)
                {
                    if (nfreeDA == -1)
                        nfreeDA = truss.DesignAssumptionIndex;

                    if (nfreeDA != truss.DesignAssumptionIndex)
                        continue;

                    if (truss.Stage.Parent.StageStrutDependentDataDictionary[truss.Strut][truss.Stage].Active)
                    {
                        string mat = materialMapping[truss.Section.SteelMaterial.Id];
                        string section = trussSectionMapping[truss.Section.Id];


                        BuildTrussElement(truss, mat, section, truss.Section, ref fileContents);
                    }

                }
            }


            // The category spans every assumption index seen in either list, even though elements
            // were written only for the first assumption.
            BuildCategoryWalerTrussSection(firstDA, lastDA, ref fileContents);

            // EC3 partial factors are written only for the NTC dominium.
            if (designSection.DesignProperty.SteelDesignDominium == SteelDesignDominium.NTC || designSection.DesignProperty.SteelDesignDominium == SteelDesignDominium.NTC)
                BuildCustomGammaForNtc(ref fileContents, designSection.DesignProperty);

            BuildCheckWalerTrussSection(jobName, firstDA, lastDA, designSection, ref fileContents);
        }

        /// <summary>
        /// Assembles the wall input text: header with the action-file name, materials, wall shapes,
        /// elements with supports, category, optional EC3 factors, and CHECK commands. The builders
        /// pass their results along through maps: MAT_n names, SEC_n names, BETAB/BETAD text, and
        /// family names.
        /// </summary>
        private void CreateInputContents(Project project, List<Paratia> paratiaList, DesignSection designSection, String jobName, ref List<String> fileContents)
        {
            Dictionary<int, String> materialMapping = new Dictionary<int, string>();
            Dictionary<int, String> sectionMapping = new Dictionary<int, string>();
            Dictionary<String, String> sectionBetabMapping = new Dictionary<string, string>();
            Dictionary<int, String> familiesMapping = new Dictionary<int, string>();

            int nFamilies = 0;

            BuildInputHeader(project, jobName, ref fileContents);
            BuildMaterialSection(paratiaList, ref materialMapping, ref fileContents);
            BuildWallShapeSection(paratiaList, ref sectionMapping, ref fileContents, ref sectionBetabMapping, ref familiesMapping, ref nFamilies);

            // ABORT_VERIFICATION propagates out of GenerateInputAndActionFile before any file is
            // opened, so the job folder stays empty, and Execute logs the run as aborted.
            if (sectionMapping.Count == 0)    // we stop the analysis in the case of all customSection
                throw new SteelworldException(SteelworldExceptionCodeEnum.ABORT_VERIFICATION);

            BuildElementsSection(paratiaList, designSection, materialMapping, sectionMapping, sectionBetabMapping, familiesMapping, nFamilies, ref fileContents);
            BuildCategorySection(paratiaList, ref fileContents);

            if (designSection.DesignProperty.SteelDesignDominium == SteelDesignDominium.NTC || designSection.DesignProperty.SteelDesignDominium == SteelDesignDominium.NTC)
                BuildCustomGammaForNtc(ref fileContents, designSection.DesignProperty);

            BuildCheckSection(jobName, paratiaList, designSection, nFamilies, ref fileContents);


        }

        /// <summary>
        /// Writes the global defaults, the action file name (job name plus .act, matching the file
        /// written beside it) and the UNITS line. A unit system not listed falls back to m and kN.
        /// </summary>
        private void BuildInputHeader(Project project, String jobName, ref List<String> fileContents)
        {
            fileContents.Add("DEFAULT TRACTION=1");
            fileContents.Add(String.Format("FILE ACTIONS={0}{1}", jobName, ActionFileExtension));
            String unit_l = "m";
            String unit_F = "kN";
            switch (project.ProjectUom)
            {
                case UomSystemEnum.M_KN_S_K:
                    unit_l = "m";
                    unit_F = "kN";
                    break;

                case UomSystemEnum.CM_KN_S_K:
                    unit_l = "cm";
                    unit_F = "kN";
                    break;

                case UomSystemEnum.IN_LB_S_K:
                    unit_l = "in";
                    unit_F = "lb";
                    break;

                case UomSystemEnum.FT_KIPS_S_F:
                    unit_l = "ft";
                    unit_F = "kip";
                    break;

                default:
                    break;
            }
            // Example: for CM_KN_S_K this line reads UNITS l=cm F=kN.
            fileContents.Add(String.Format("UNITS l={0} F={1}", unit_l, unit_F));
            fileContents.Add("");
        }

        /// <summary>
        /// Same as BuildInputHeader but without a FILE ACTIONS line. Loads for this run come from
        /// the dload records inside the input itself.
        /// </summary>
        private void BuildInputHeaderWalerTruss(Project project, String jobName, ref List<String> fileContents)
        {
            fileContents.Add("DEFAULT TRACTION=1");
            String unit_l = "m";
            String unit_F = "kN";
            switch (project.ProjectUom)
            {
                case UomSystemEnum.M_KN_S_K:
                    unit_l = "m";
                    unit_F = "kN";
                    break;

                case UomSystemEnum.CM_KN_S_K:
                    unit_l = "cm";
                    unit_F = "kN";
                    break;

                case UomSystemEnum.IN_LB_S_K:
                    unit_l = "in";
                    unit_F = "lb";
                    break;

                case UomSystemEnum.FT_KIPS_S_F:
                    unit_l = "ft";
                    unit_F = "kip";
                    break;

                default:
                    break;
            }
            fileContents.Add(String.Format("UNITS l={0} F={1}", unit_l, unit_F));
            fileContents.Add("");
        }

        /// <summary>
        /// Writes one materiale command per distinct steel material id, named MAT_0, MAT_1 and so
        /// on in first-seen order, and records id → name for the element blocks. Each command
        /// carries Young's modulus, the fixed Poisson ratio, and up to nine thickness bands of fy
        /// and fu.
        /// </summary>
        private void BuildMaterialSection(List<Paratia> paratiaList, ref Dictionary<int, String> materialMapping, ref List<String> fileContents)
        {
            // The ref map is replaced, so any entries passed in are discarded.
            materialMapping = new Dictionary<int, String>();

            int nMaterials = 0;

            fileContents.Add("****** SET STRUCTURAL STEEL MATERIALS ******");
            foreach (Paratia paratia in paratiaList)
            {
                SteelMaterial material = paratia.WallElement.GetSection().SteelMaterial;
                // Pieces without a steel material, and materials already named, add nothing here.
                if (material != null && !materialMapping.ContainsKey(material.Id))
                {
                    String MaterialCommand = "materiale";
                    string matName = "MAT_" + nMaterials++.ToString();
                    materialMapping.Add(material.Id, matName);

                    var young = FormatDoubleNumber(material.Elastic.Value.Value, -1);//Young module
                    var nu = FormatDoubleNumber(SteelNu);

                    MaterialCommand += String.Format(" name='{0}' young={1} nu={2}", matName, young, nu);

                    int thicknessNum = 1;
                    double oldThickness = -1;
                    // oldThickness keeps the first entry's thickness, so later entries with that
                    // same thickness are skipped. Example: thicknesses 16, 16, 40 give thick1=16
                    // and thick2=40.
                    foreach (SteelStrengthByThickness steelStrengthByThickness in material.StrengthByThickness)
                    {
                        if (oldThickness == -1)
                            oldThickness = steelStrengthByThickness.Thickness.Value.Value;
                        else if (oldThickness == steelStrengthByThickness.Thickness.Value.Value) continue;

                        var thicknessValue = FormatDoubleNumber(steelStrengthByThickness.Thickness.Value.Value, -1);
                        var strength = FormatDoubleNumber(steelStrengthByThickness.Strength.Value.Value, -1);
                        var fu = FormatDoubleNumber(steelStrengthByThickness.Fu.Value.Value, -1);

                        // From the second band on, the command continues on a new line. ",\r\n"
                        // padded to 30 characters gives the break followed by 27 spaces of indent,
                        // and it lands in the file because the whole command is one WriteLine.
                        if (thicknessNum > 1) MaterialCommand += ",\r\n".PadRight(30);
                        MaterialCommand += String.Format(" thick{0}={1}", thicknessNum, thicknessValue);
                        MaterialCommand += String.Format(" fy{0}={1}", thicknessNum, strength);
                        MaterialCommand += String.Format(" fu{0}={1}", thicknessNum, fu);
                        thicknessNum++;
                        // Checked after the increment, so at most nine bands, thick1 to thick9,
                        // are written.
                        if (thicknessNum > 9) break;
                    }
                    fileContents.Add(MaterialCommand);
                }

            }
            fileContents.Add("");
            fileContents.Add("****** END STRUCTURAL STEEL MATERIALS ******");
            fileContents.Add("");
        }

        /// <summary>
        /// Same material block built first from waler sections and then from truss sections,
        /// sharing one counter and one map. A material used by both kinds gets a single MAT_n name.
        /// </summary>
        private void BuildMaterialSectionWalerTruss(List<WalerForVerification> walerList, List<TrussForVerification> trussList, ref Dictionary<int, String> materialMapping, ref List<String> fileContents)
        {
            materialMapping = new Dictionary<int, String>();

            int nMaterials = 0;

            fileContents.Add("****** SET STRUCTURAL STEEL MATERIALS ******");
            foreach (WalerForVerification walerForVerification in walerList)
            {
                SteelMaterial material = walerForVerification.Section.SteelMaterial;
                if (material != null && !materialMapping.ContainsKey(material.Id))
                {
                    String MaterialCommand = "materiale";
                    string matName = "MAT_" + nMaterials++.ToString();
                    materialMapping.Add(material.Id, matName);

                    var young = FormatDoubleNumber(material.Elastic.Value.Value, -1);//Young module
                    var nu = FormatDoubleNumber(SteelNu);

                    MaterialCommand += String.Format(" name='{0}' young={1} nu={2}", matName, young, nu);

                    int thicknessNum = 1;
                    double oldThickness = -1;
                    foreach (SteelStrengthByThickness steelStrengthByThickness in material.StrengthByThickness)
                    {
                        if (oldThickness == -1)
                            oldThickness = steelStrengthByThickness.Thickness.Value.Value;
                        else if (oldThickness == steelStrengthByThickness.Thickness.Value.Value) continue;

                        var thicknessValue = FormatDoubleNumber(steelStrengthByThickness.Thickness.Value.Value, -1);
                        var strength = FormatDoubleNumber(steelStrengthByThickness.Strength.Value.Value, -1);
                        var fu = FormatDoubleNumber(steelStrengthByThickness.Fu.Value.Value, -1);

                        if (thicknessNum > 1) MaterialCommand += ",\r\n".PadRight(30);
                        MaterialCommand += String.Format(" thick{0}={1}", thicknessNum, thicknessValue);
                        MaterialCommand += String.Format(" fy{0}={1}", thicknessNum, strength);
                        MaterialCommand += String.Format(" fu{0}={1}", thicknessNum, fu);
                        thicknessNum++;
                        if (thicknessNum > 9) break;
                    }
                    fileContents.Add(MaterialCommand);
                }

            }
            foreach (TrussForVerification trussForVerification in trussList)
            {
                SteelMaterial material = trussForVerification.Section.SteelMaterial;
                if (material != null && !materialMapping.ContainsKey(material.Id))
                {
                    String MaterialCommand = "materiale";
                    string matName = "MAT_" + nMaterials++.ToString();
                    materialMapping.Add(material.Id, matName);

                    var young = FormatDoubleNumber(material.Elastic.Value.Value, -1);//Young module
                    var nu = FormatDoubleNumber(SteelNu);

                    MaterialCommand += String.Format(" name='{0}' young={1} nu={2}", matName, young, nu);

                    int thicknessNum = 1;
                    double oldThickness = -1;
                    foreach (SteelStrengthByThickness steelStrengthByThickness in material.StrengthByThickness)
                    {
                        if (oldThickness == -1)
                            oldThickness = steelStrengthByThickness.Thickness.Value.Value;
                        else if (oldThickness == steelStrengthByThickness.Thickness.Value.Value) continue;

                        var thicknessValue = FormatDoubleNumber(steelStrengthByThickness.Thickness.Value.Value, -1);
                        var strength = FormatDoubleNumber(steelStrengthByThickness.Strength.Value.Value, -1);
                        var fu = FormatDoubleNumber(steelStrengthByThickness.Fu.Value.Value, -1);

                        if (thicknessNum > 1) MaterialCommand += ",\r\n".PadRight(30);
                        MaterialCommand += String.Format(" thick{0}={1}", thicknessNum, thicknessValue);
                        MaterialCommand += String.Format(" fy{0}={1}", thicknessNum, strength);
                        MaterialCommand += String.Format(" fu{0}={1}", thicknessNum, fu);
                        thicknessNum++;
                        if (thicknessNum > 9) break;
                    }
                    fileContents.Add(MaterialCommand);
                }

            }
            fileContents.Add("");
            fileContents.Add("****** END STRUCTURAL STEEL MATERIALS ******");
            fileContents.Add("");
        }

        /// <summary>
        /// Writes one shape command per distinct non-generic wall section that has a type code. It
        /// fills three maps for the element step: section id → SEC_n name, name → BETAB/BETAD text,
        /// and section id → family. nFamilies ends as the number of families present, sheet piles
        /// and others, from 0 to 2. Generic sections are not written and trigger one warning dialog
        /// after the loop.
        /// </summary>
        private void BuildWallShapeSection(List<Paratia> paratiaList, ref Dictionary<int, String> sectionMapping, ref List<String> fileContents,
            ref Dictionary<String, String> sectionBetabMapping, ref Dictionary<int, String> familiesMapping, ref int nFamilies)
        {
            sectionMapping = new Dictionary<int, String>();
            sectionBetabMapping = new Dictionary<String, String>();
            familiesMapping = new Dictionary<int, String>();

            bool blockWithU = true;
            bool blockWithOthers = true;

            // Reset for each written section. Only sheet-pile sections add text to it, so every
            // other section maps to null and gets no reduction line.
            String filter = null;


            int id = 0;
            fileContents.Add("****** SET WALL SHAPE ******");
            bool customSectionFound = false;
            foreach (Paratia paratia in paratiaList)
            {
                GeneralSection section = paratia.WallElement.GetSection();
                //filter out void sections
                if (section != null && section.SectionType != WallSectionTypeEnum.GENERIC && !sectionMapping.ContainsKey(section.Id))
                {
                    {
                        String code = GetSectionTypeBySection(section);
                        if (code != String.Empty)
                        {
                            filter = null;
                            String SectionString = "shape ";
                            // id advances before the switch, so a section whose steel type is not
                            // handled still uses up a number. Example: if SEC_1 is not filled, the
                            // next written shape is SEC_2.
                            String sectionName = "SEC_" + id++;
                            SectionString += " name= '" + sectionName + "'";
                            SectionString += " ";

                            bool shapeFilled = false;

                            String additionalShapeSectionstring = String.Empty;

                            switch (section.SectionType)
                            {
                                // Steel beam or pile sections are described by their steel profile
                                // type. A type not listed leaves shapeFilled false and keeps the
                                // section out of every map.
                                case WallSectionTypeEnum.SOLID_OR_PILES:
                                    switch (section.SteelSectionType)
                                    {
                                        case SteelSectionTypeEnum.O:
                                        case SteelSectionTypeEnum.BAR:
                                            // For tubes and bars, the diameter goes to ht and the
                                            // wall thickness to A.
                                            var h = section.SteelODiameter.Value.Value;
                                            var thick = section.SteelOThickness.Value.Value;

                                            var type = FormatDoubleNumber(h);
                                            var area = FormatDoubleNumber(thick);
                                            var beamShape = " type=TUBO ht=" + type + " A=" + area;
                                            SectionString += beamShape;
                                            shapeFilled = true;
                                            break;

                                        case SteelSectionTypeEnum.C:
                                            var h2 = FormatDoubleNumber(section.SteelSection.D.Value.Value);
                                            var A = FormatDoubleNumber(section.SteelSection.Tw.Value.Value);
                                            var B = FormatDoubleNumber(section.SteelSection.Bf.Value.Value);
                                            var E = FormatDoubleNumber(section.SteelSection.Tf.Value.Value);
                                            var R = FormatDoubleNumber(0);
                                            // Channel: depth → ht, web thickness → A, flange width
                                            // → B, flange thickness → E, fillet R fixed at 0.
                                            var beamShape2 = "type=C ht=" + h2 + " A=" + A + " B=" + B + " E=" + E + " R=" + R;
                                            SectionString += beamShape2;
                                            shapeFilled = true;
                                            break;

                                        case SteelSectionTypeEnum.CC:
                                            var h3 = FormatDoubleNumber(section.SteelSection.D.Value.Value);
                                            var A2 = FormatDoubleNumber(section.SteelSection.Tw.Value.Value);
                                            var B2 = FormatDoubleNumber(section.SteelSection.Bf.Value.Value);
                                            var E2 = FormatDoubleNumber(section.SteelSection.Tf.Value.Value);
                                            // Back-to-back channels add the spacing S, written as
                                            // 0 when SteelS or its value is missing.
                                            var S2 = FormatDoubleNumber(section.SteelS != null && section.SteelS.Value != null ? section.SteelS.Value.Value : 0);
                                            var R2 = FormatDoubleNumber(0);
                                            var beamShape3 = " type=2C_EST ht=" + h3 + " A=" + A2 + " B=" + B2 + " E=" + E2 + " S=" + S2 + " R=" + R2;
                                            SectionString += beamShape3;
                                            shapeFilled = true;
                                            break;
                                        case SteelSectionTypeEnum.I:
                                            var h4 = FormatDoubleNumber(section.SteelSection.D.Value.Value);
                                            var A4 = FormatDoubleNumber(section.SteelSection.Tw.Value.Value);
                                            var B4 = FormatDoubleNumber(section.SteelSection.Bf.Value.Value);
                                            var E4 = FormatDoubleNumber(section.SteelSection.Tf.Value.Value);
                                            var R4 = FormatDoubleNumber(0);
                                            var beamShape4 = "type=H ht=" + h4 + " A=" + A4 + " Bs=" + B4 + " Es=" + E4 + " Bi=" + B4 + " Ei= " + E4 + " R=" + R4;
                                            SectionString += beamShape4;
                                            shapeFilled = true;
                                            break;
                                        default:
                                            shapeFilled = false;
                                            break;

                                    }
                                    break;

                                // Sheet piles use the U or Z code from GetSectionTypeBySection and
                                // add section properties on a continuation line.
                                case WallSectionTypeEnum.SHEETPILES:
                                    {
                                        var h5 = FormatDoubleNumber(section.SheetPileProfile.H.Value.Value);
                                        var A5 = FormatDoubleNumber(section.SheetPileProfile.S.Value.Value);
                                        var B5 = FormatDoubleNumber(section.SheetPileProfile.B.Value.Value);
                                        var C5 = FormatDoubleNumber(section.SheetPileProfile.Tf.Value.Value);
                                        var D5 = FormatDoubleNumber(section.SheetPileProfile.Alpha.Value.Value);


                                        var E5 = FormatDoubleNumber(section.SheetPileProfile.A.Value.Value);
                                        var X = FormatDoubleNumber(section.SheetPileProfile.Ix.Value.Value, 12);
                                        // WEX falls back to the text "0" when the elastic modulus
                                        // is absent. WPLX falls back to the WEX text when the
                                        // plastic modulus is absent or zero.
                                        var Y = section.SheetPileProfile.Welx != null && section.SheetPileProfile.Welx.Value.HasValue
                                            ? FormatDoubleNumber(section.SheetPileProfile.Welx.Value.Value, 12) : "0";

                                        string Z;
                                        if (section.SheetPileProfile.Wplx == null || section.SheetPileProfile.Wplx.Value == null || section.SheetPileProfile.Wplx.Value.Value == 0)
                                            Z = Y;
                                        else
                                            Z = FormatDoubleNumber(section.SheetPileProfile.Wplx.Value.Value, 12);

                                        // AVY = S × (H − Tf) / B. Example: S 0.01, H 0.4, Tf 0.01
                                        // and B 0.6 give 0.01 × 0.39 / 0.6 = 0.0065.
                                        var FF5 = FormatDoubleNumber(section.SheetPileProfile.S.Value.Value * (section.SheetPileProfile.H.Value.Value - section.SheetPileProfile.Tf.Value.Value) / section.SheetPileProfile.B.Value.Value, 12);
                                        //Area di taglio

                                        if (code == "U" && section.ReducingFactorForStrength != null && section.ReducingFactorForStrength.Value != null)
                                        {

                                            var valueBETAB = FormatDoubleNumber(section.ReducingFactorForStrength.Value.Value, -1);
                                            if (valueBETAB != "1" && valueBETAB != "0")
                                                filter = filter + " BETAB=" + valueBETAB;
                                        }
                                        if (code == "U" && section.ReducingFactorForStiffness != null && section.ReducingFactorForStiffness.Value != null)
                                        {

                                            var valueBETAD = FormatDoubleNumber(section.ReducingFactorForStiffness.Value.Value, -1);
                                            if (valueBETAD != "1" && valueBETAD != "0")
                                                filter = filter + " BETAD=" + valueBETAD;
                                        }

                                        // The sheet-pile command spans two physical lines:
                                        // geometry first, then section properties, joined by
                                        // ",\n".
                                        additionalShapeSectionstring = "type=" + code + " ht=" + h5 + " A=" + A5 + " B=" + B5 + " E=" + C5 + " ALFA=" + D5 + " ,\n";
                                        additionalShapeSectionstring += " AREA= " + E5 + " JX= " + X + " WPLX= " + Z + " WEX= " + Y + " AVY= " + FF5;
                                        SectionString += additionalShapeSectionstring;

                                        shapeFilled = true;
                                    }

                                    break;
                            }

                            // Only filled shapes are mapped and written. Each family is counted
                            // once, through its blockWith flag.
                            if (shapeFilled)
                            {
                                sectionMapping.Add(section.Id, sectionName);

                                if (section.SectionType == WallSectionTypeEnum.SHEETPILES)
                                {
                                    if (blockWithU)
                                    {
                                        blockWithU = false;
                                        nFamilies++;
                                    }
                                    familiesMapping.Add(section.Id, FamilyNames[0]);
                                }
                                else
                                {
                                    if (blockWithOthers)
                                    {
                                        blockWithOthers = false;
                                        nFamilies++;
                                    }
                                    familiesMapping.Add(section.Id, FamilyNames[1]);
                                }

                                // Keyed by the SEC_n name, which is why BuildElementsSection reads
                                // it with the section name rather than the id.
                                sectionBetabMapping.Add(sectionName, filter);

                                fileContents.Add(SectionString);
                                fileContents.Add("");
                            }
                        }
                    }


                }
                else if (section != null && section.SectionType == WallSectionTypeEnum.GENERIC)
                {
                    customSectionFound = true;
                }
            }
            // MessageBox.Show blocks until the user closes it, so generation waits at this point.
            if (customSectionFound)
                MessageBox.Show(DesignPropertyRes.CustomSectionWarning, DesignPropertyRes.TabConcrete, MessageBoxButton.OK);
            fileContents.Add("");
            fileContents.Add("****** END WALL SHAPE ******");
            fileContents.Add("");
        }

        /// <summary>
        /// Writes shapes for distinct waler sections, named WAL_0, WAL_1 and so on, and stores id →
        /// name for the element step. Double-channel walers get a fixed back-to-back spacing.
        /// Double H walers are written as a single H with web thickness and flange width doubled.
        /// </summary>
        private void BuildWalerShapeSection(List<WalerForVerification> walerList, ref Dictionary<int, String> walerSectionMapping, ref List<String> fileContents)
        {
            walerSectionMapping = new Dictionary<int, String>();
            int id = 0;
            fileContents.Add("****** SET WALER SHAPE ******");
            foreach (WalerForVerification waler in walerList)
            {
                WalerSection section = waler.Section;
                if (section != null && !walerSectionMapping.ContainsKey(section.Id))
                {
                    if (section.WalerSectionType.ToString() != string.Empty)
                    {
                        String SectionString = "shape ";
                        String sectionName = "WAL_" + id++;
                        SectionString += " name= '" + sectionName + "'";
                        SectionString += " ";

                        bool shapeFilled = false;

                        switch (section.WalerSectionType)
                        {
                            case WalerSectionTypeEnum.CC:
                                var U_h3 = FormatDoubleNumber(section.SteelProfile.D.Value.Value);
                                var U_A2 = FormatDoubleNumber(section.SteelProfile.Tw.Value.Value);
                                var U_B2 = FormatDoubleNumber(section.SteelProfile.Bf.Value.Value);
                                var U_E2 = FormatDoubleNumber(section.SteelProfile.Tf.Value.Value);
                                // Converts 0.01 from M_KN_S_K into ProjectUomSystem, so the
                                // spacing is expressed in the units named in the UNITS header.
                                var U_S2 = FormatDoubleNumber((double)new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.01), UomSystemEnum.M_KN_S_K, ProjectUomSystem).Value));
                                var U_R2 = FormatDoubleNumber(0);
                                var beamShape3 = " type=2C_EST ht=" + U_h3 + " A=" + U_A2 + " B=" + U_B2 + " E=" + U_E2 + " S=" + U_S2 + " R=" + U_R2;
                                SectionString += beamShape3;
                                shapeFilled = true;
                                break;
                            case WalerSectionTypeEnum.H:
                                var I_H_h4 = FormatDoubleNumber(section.SteelProfile.D.Value.Value);
                                var I_H_A4 = FormatDoubleNumber(section.SteelProfile.Tw.Value.Value);
                                var I_H_B4 = FormatDoubleNumber(section.SteelProfile.Bf.Value.Value);
                                var I_H_E4 = FormatDoubleNumber(section.SteelProfile.Tf.Value.Value);
                                var I_H_R4 = FormatDoubleNumber(0);
                                var I_H_beamShape4 = "type=H ht=" + I_H_h4 + " A=" + I_H_A4 + " Bs=" + I_H_B4 + " Es=" + I_H_E4 + " Bi=" + I_H_B4 + " Ei= " + I_H_E4 + " R=" + I_H_R4;
                                SectionString += I_H_beamShape4;
                                shapeFilled = true;
                                break;
                            case WalerSectionTypeEnum.HH:
                                var twoI_H_h4 = FormatDoubleNumber(section.SteelProfile.D.Value.Value);
                                // Height and flange thickness stay those of one profile. Example:
                                // Tw 10 and Bf 200 are written as A=20, Bs=400 and Bi=400.
                                var twoI_H_A4 = FormatDoubleNumber(section.SteelProfile.Tw.Value.Value * 2);
                                var twoI_H_B4 = FormatDoubleNumber(section.SteelProfile.Bf.Value.Value * 2);
                                var twoI_H_E4 = FormatDoubleNumber(section.SteelProfile.Tf.Value.Value);
                                var twoI_H_R4 = FormatDoubleNumber(0);
                                var twoI_H_beamShape4 = "type=H ht=" + twoI_H_h4 + " A=" + twoI_H_A4 + " Bs=" + twoI_H_B4 + " Es=" + twoI_H_E4 + " Bi=" + twoI_H_B4 + " Ei= " + twoI_H_E4 + " R=" + twoI_H_R4;
                                SectionString += twoI_H_beamShape4;
                                shapeFilled = true;
                                break;
                            default:
                                shapeFilled = false;
                                break;

                        }

                        if (shapeFilled)
                        {
                            walerSectionMapping.Add(section.Id, sectionName);
                            fileContents.Add(SectionString);
                            fileContents.Add("");
                        }
                    }
                }
            }
            fileContents.Add("");
            fileContents.Add("****** END WALER SHAPE ******");
            fileContents.Add("");
        }

        /// <summary>
        /// Writes shapes for distinct strut sections, named TRUS_0, TRUS_1 and so on. A section
        /// without a steel profile qualifies only if it has both tube diameter and thickness. The
        /// shape is then chosen by SteelSectionType, with the same field mappings as wall steel
        /// sections.
        /// </summary>
        private void BuildTrussShapeSection(List<TrussForVerification> trussList, ref Dictionary<int, String> trussSectionMapping, ref List<String> fileContents)
        {
            trussSectionMapping = new Dictionary<int, String>();
            int id = 0;
            fileContents.Add("****** SET TRUSS SHAPE ******");
            foreach (TrussForVerification truss in trussList)
            {
                GeneralSection section = truss.Section;
                if (section != null && !trussSectionMapping.ContainsKey(section.Id))
                {
                    var tmpType = String.Empty;
                    if (section.SteelSection == null)
                    {
                        if (section.SteelODiameter != null && section.SteelOThickness != null)
                            tmpType = "custom_pile";
                    }
                    else
                        tmpType = section.SteelSection + "";

                    if (tmpType != String.Empty)
                    {
                        String SectionString = "shape ";
                        String sectionName = "TRUS_" + id++;
                        SectionString += " name= '" + sectionName + "'";
                        SectionString += " ";

                        bool shapeFilled = false;

                        switch (section.SteelSectionType)
                        {
                            case SteelSectionTypeEnum.O:
                            case SteelSectionTypeEnum.BAR:
                                var h = section.SteelODiameter.Value.Value;
                                var thick = section.SteelOThickness.Value.Value;

                                var type = FormatDoubleNumber(h);
                                var area = FormatDoubleNumber(thick);
                                var beamShape = " type=TUBO ht=" + type + " A=" + area;
                                SectionString += beamShape;
                                shapeFilled = true;
                                break;

                            case SteelSectionTypeEnum.C:
                                var h2 = FormatDoubleNumber(section.SteelSection.D.Value.Value);
                                var A = FormatDoubleNumber(section.SteelSection.Tw.Value.Value);
                                var B = FormatDoubleNumber(section.SteelSection.Bf.Value.Value);
                                var E = FormatDoubleNumber(section.SteelSection.Tf.Value.Value);
                                var R = FormatDoubleNumber(0);
                                var beamShape2 = "type=C ht=" + h2 + " A=" + A + " B=" + B + " E=" + E + " R=" + R;
                                SectionString += beamShape2;
                                shapeFilled = true;
                                break;

                            case SteelSectionTypeEnum.CC:
                                var h3 = FormatDoubleNumber(section.SteelSection.D.Value.Value);
                                var A2 = FormatDoubleNumber(section.SteelSection.Tw.Value.Value);
                                var B2 = FormatDoubleNumber(section.SteelSection.Bf.Value.Value);
                                var E2 = FormatDoubleNumber(section.SteelSection.Tf.Value.Value);
                                var S2 = FormatDoubleNumber(section.SteelS != null && section.SteelS.Value != null ? section.SteelS.Value.Value : 0);
                                var R2 = FormatDoubleNumber(0);
                                var beamShape3 = " type=2C_EST ht=" + h3 + " A=" + A2 + " B=" + B2 + " E=" + E2 + " S=" + S2 + " R=" + R2;
                                SectionString += beamShape3;
                                shapeFilled = true;
                                break;
                            case SteelSectionTypeEnum.I:
                                var h4 = FormatDoubleNumber(section.SteelSection.D.Value.Value);
                                var A4 = FormatDoubleNumber(section.SteelSection.Tw.Value.Value);
                                var B4 = FormatDoubleNumber(section.SteelSection.Bf.Value.Value);
                                var E4 = FormatDoubleNumber(section.SteelSection.Tf.Value.Value);
                                var R4 = FormatDoubleNumber(0);
                                var beamShape4 = "type=H ht=" + h4 + " A=" + A4 + " Bs=" + B4 + " Es=" + E4 + " Bi=" + B4 + " Ei= " + E4 + " R=" + R4;
                                SectionString += beamShape4;
                                shapeFilled = true;
                                break;
                            default:
                                shapeFilled = false;
                                break;

                        }

                        if (shapeFilled)
                        {
                            trussSectionMapping.Add(section.Id, sectionName);
                            fileContents.Add(SectionString);
                            fileContents.Add("");
                        }
                    }
                }
            }
            fileContents.Add("");
            fileContents.Add("****** END TRUSS SHAPE ******");
            fileContents.Add("");
        }

        /// <summary>
        /// Writes one dload line per waler active in its stage, with load set to the
        /// design-assumption index. The transverse load qy is the first matching force found in the
        /// result lists. It is projected onto the wall direction when the waler does not inherit
        /// its orientation.
        /// </summary>
        private void BuildDLoadSection(List<ParatieElementResults> resultList, DesignSection designSection, List<WalerForVerification> walerList, ref List<String> fileContents)
        {
            foreach (WalerForVerification waler in walerList)
            {
                if (designSection.StageWalerDependentDataDictionary[waler.Waler][waler.Stage].Active)
                {
                    // Example: waler id 3 at stage index 2 gives 'WLR3_2', the same name
                    // BuildWalerElement puts in its DLOAD line.
                    String DloadString = "'WLR" + waler.Id.ToString() + "_" + waler.StageIndex.ToString() + "'";

                    int load = waler.DesignAssumptionIndex;
                    var axial = FormatDoubleNumber(waler.Axial.Value.Value);
                    var torsion = FormatDoubleNumber(0);

                    var qy = String.Empty;

                    // Result lists are scanned in order, and the scan stops at the first one with
                    // an entry. A Force text that does not parse as an en-US number also stops the
                    // scan. In both failure cases qy stays empty, and the line reads "qy=" with no
                    // value.
                    foreach (ParatieElementResults paratieElementResults in resultList)
                    {
                        var entryY = paratieElementResults.FindEntry(waler.DesignAssumptionId, waler.Stage, waler.Waler);

                        double valueD = 0;

                        if (entryY != null)
                        {
                            if (!double.TryParse(entryY.Force, NumberStyles.Any, CultureInfo.GetCultureInfo("en-us"), out valueD))
                                break;

                            if (!waler.Waler.OrientationInherited)
                            {
                                // Example: a waler at 30° on a structural element at 0° gives cos
                                // 30° ≈ 0.866, so a force of 100 becomes about 86.6.
                                var deltaAngle = waler.Waler.Angle.Value.Value - waler.Waler.StructuralElement.Angle.Value.Value;
                                valueD = valueD * Math.Cos(deltaAngle * Math.PI / 180);
                            }

                            // Written with en-US default double formatting rather than
                            // FormatDoubleNumber.
                            qy = entryY != null ? valueD.ToString(CultureInfo.GetCultureInfo("en-us")) : "0";
                            break;
                        }
                    }

                    var alph1y = FormatDoubleNumber(waler.Waler.Alfa1);
                    var alph2y = FormatDoubleNumber(waler.Waler.Alfa2);

                    // Every dload line declares npts=11.
                    var DloadString1 = "dload  name=" + DloadString + " load=" + load + " npts=11";
                    DloadString1 += "  axial=" + axial;
                    DloadString1 += " torsion=" + torsion;
                    DloadString1 += " qy=" + qy;
                    DloadString1 += " alph1y=" + alph1y;
                    DloadString1 += " alph2y=" + alph2y;

                    fileContents.Add(DloadString1);
                }
            }

            fileContents.Add("");
        }

        /// <summary>
        /// Writes one dload per strut active in its stage. The axial value is force × spacing ×
        /// section multiplier. qy is the negative self-weight per length factored by GammaG1. qx
        /// and both alpha values are 0.
        /// </summary>
        private void BuildDLoadSection(List<ParatieElementResults> resultList, DesignSection designSection, List<TrussForVerification> trussList, ref List<String> fileContents)
        {

            foreach (TrussForVerification truss in trussList)
            {
                if (designSection.StageStrutDependentDataDictionary[truss.Strut][truss.Stage].Active)
                {
                    // trovo valore conversione da struttura paratie a steelworld
                    float scale = (float)UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;

                    Double spacing = truss.Spacing.Value.Value;

                    Double deltaDx = SteelWorldResultService.GetSectionSpacing(truss.Section, scale); //multiplier for uniformally distributed axial force on truss

                    // Example: strut id 4 at stage index 1 gives 'TRUSS_4_1', matching the DLOAD
                    // line written by BuildTrussElement.
                    String DloadString = "'TRUSS_" + truss.Id.ToString() + "_" + truss.StageIndex.ToString() + "'";
                    int load = truss.DesignAssumptionIndex;
                    var torsion = FormatDoubleNumber(0);

                    // Without a tabulated area, the tube area is π(r_o² − r_i²). Example: diameter
                    // 0.5 and thickness 0.01 give r_o 0.25 and r_i 0.24, so the area is π × 0.0049
                    // ≈ 0.0154.
                    Double area;
                    if (truss.Strut.Section.SteelSection == null || truss.Strut.Section.SteelSection.A == null)
                    {
                        Double d = truss.Section.SteelODiameter.Value.Value / 2;
                        Double t = (truss.Section.SteelODiameter.Value.Value - 2 * truss.Section.SteelOThickness.Value.Value) / 2;
                        area = Math.PI * (Math.Pow(d, 2) - Math.Pow(t, 2));
                    }
                    else
                        area = truss.Section.SteelSection.A.Value.Value;
                    // Example: area 0.0154 × density 78.5 × GammaG1 1.3 ≈ 1.57, written as a
                    // negative qy.
                    var qy = FormatDoubleNumber(-(area * truss.Strut.Section.SteelMaterial.Density.Value.Value * truss.GammaG1));// gamma G1

                    var qx = String.Empty;

                    foreach (ParatieElementResults paratieElementResults in resultList)
                    {
                        var entryY = paratieElementResults.FindEntry(truss.DesignAssumptionId,
                            truss.Stage, truss.Strut);

                        double valueD = 0;

                        if (entryY != null)
                        {
                            if (!double.TryParse(entryY.Force, NumberStyles.Any, CultureInfo.GetCultureInfo("en-us"), out valueD))
                                break;

                            // Example: force 500, spacing 3 and multiplier 0.5 give axial=750. If
                            // no list has an entry, or parsing fails, the axial value stays empty.
                            qx = entryY != null ? (valueD * spacing * deltaDx).ToString(CultureInfo.GetCultureInfo("en-us")) : "0";
                            break;
                        }
                    }

                    string qxZero = FormatDoubleNumber(0);
                    string alph1x;
                    string alph2x;
                    if (truss.Strut != null)
                    {
                        alph1x = FormatDoubleNumber(0);
                        alph2x = FormatDoubleNumber(0);
                    }
                    else
                    {
                        alph1x = FormatDoubleNumber(0);
                        alph2x = FormatDoubleNumber(0);
                    }

                    var DloadString1 = "dload  name=" + DloadString + " load=" + load + " npts=11";
                    DloadString1 += "  axial=" + qx;
                    DloadString1 += " torsion=" + torsion;
                    DloadString1 += " qy=" + qy;
                    DloadString1 += " qx=" + qxZero;
                    DloadString1 += " alph1x=" + alph1x;
                    DloadString1 += " alph2x=" + alph2x;

                    fileContents.Add(DloadString1);
                }
            }

            fileContents.Add("");
        }

        /// <summary>
        /// Writes the single ALL_STAGES category from the lowest to the highest design-assumption
        /// index among the pieces. lastDA starts at 1, so the upper bound is at least 1. The only
        /// caller passes a non-empty list, so LCASE1 never stays at Int32.MaxValue.
        /// </summary>
        private void BuildCategorySection(List<Paratia> paratiaList, ref List<String> fileContents)
        {
            int firstDA = Int32.MaxValue; //First DA is the defult da that will be inserted in steelworld pre

            int lastDA = 1; //Last design assumption taken

            foreach (Paratia pParatia in paratiaList)
            {
                if (pParatia.DesignAssumptionIndex > lastDA)
                    lastDA = pParatia.DesignAssumptionIndex;

                if (pParatia.DesignAssumptionIndex < firstDA)
                    firstDA = pParatia.DesignAssumptionIndex;
            }

            fileContents.Add("");
            fileContents.Add("CATEGORY NAME = " + "ALL_STAGES");
            fileContents.Add("INCLUDE CATEGORY = " + "ALL_STAGES,");
            fileContents.Add("        LCASE1 = " + firstDA + ",");
            fileContents.Add("        LCASE2 = " + lastDA + ",");
            fileContents.Add("     ALLOWABLE = 1");
            fileContents.Add("");
        }

        /// <summary>
        /// Same category block for walers and struts, using the bounds computed in
        /// CreateDLOADInputContents.
        /// </summary>
        private void BuildCategoryWalerTrussSection(int firstDA, int lastDA, ref List<String> fileContents)
        {
            fileContents.Add("");
            fileContents.Add("CATEGORY NAME = " + "ALL_STAGES");
            fileContents.Add("INCLUDE CATEGORY = " + "ALL_STAGES,");
            fileContents.Add("        LCASE1 = " + firstDA + ",");
            fileContents.Add("        LCASE2 = " + lastDA + ",");
            fileContents.Add("     ALLOWABLE = 1");
            fileContents.Add("");
        }

        /// <summary>
        /// Writes element and support blocks only for pieces of the first design assumption in the
        /// list. The other assumptions appear as load cases in the action file. A piece whose
        /// section got no shape is skipped, but its material id is looked up first, so that
        /// material must still be mapped.
        /// </summary>
        private void BuildElementsSection(List<Paratia> paratiaList, DesignSection designSection, Dictionary<int, String> materialMapping,
            Dictionary<int, String> sectionMapping, Dictionary<String, String> sectionBetabMapping, Dictionary<int, String> familiesMapping, int nFamilies, ref List<String> fileContents)
        {
            List<Paratia> paratiaListToBeProcessed = GetParatiaListInDefaultDesignAssumption(paratiaList);//Only the default DA (1st design assumption) is passed
            foreach (Paratia paratia in paratiaListToBeProcessed)
            {
                BaseWallElement el = paratia.WallElement;

                // Structural elements active in this piece's stage supply candidate support
                // positions.
                List<BaseStructuralElement> supports = ModelAnalyzer.GetActiveStructuralElementsByStage(paratia.Stage);
                String material = materialMapping[paratia.WallElement.GetSection().SteelMaterial.Id];
                if (sectionMapping.ContainsKey(paratia.WallElement.GetSection().Id))
                {
                    String section = sectionMapping[paratia.WallElement.GetSection().Id];

                    // Looked up by section name. The value is null for non-sheet-pile sections,
                    // and BuildElement then leaves the line out.
                    String betab_d = sectionBetabMapping[section];

                    BuildElementWithSupports(paratia, supports, material, section, betab_d, paratia.WallElement.GetSection().Id, familiesMapping, nFamilies, ref fileContents);
                }
            }
        }


        /// <summary>
        /// Derives the X supports along the wall from stage supports and the side-1 excavation
        /// level, adds two Y and two T supports, and writes the element block followed by its
        /// supports. For double walls, the same support set is written twice: renamed first to _L
        /// and then to _R.
        /// </summary>
        private void BuildElementWithSupports(Paratia paratia, List<BaseStructuralElement> supports, String material, String section, String betab_d, int sectionId,
            Dictionary<int, String> familiesMapping, int nFamilies, ref List<String> fileContents)
        {

            //calcolo e salvo le quote dei puntoni
            List<Double> supportQuotas = new List<double>();

            BaseWallElement el = paratia.WallElement;


            // Both ends are converted to checker positions through
            // GetSteelworldQuotaFromModelQuota. height is the absolute difference between them.
            var ztop = new PhysicalLength(VerificationUtils.GetSteelworldQuotaFromModelQuota(el, paratia.WallElement.ZMin.Value.Value));
            var zmax = new PhysicalLength(VerificationUtils.GetSteelworldQuotaFromModelQuota(el, paratia.WallElement.Z.Value.Value));

            var zmax_v2 = zmax.Value.Value;
            var ztop_v2 = ztop.Value.Value;

            var height = Math.Abs(zmax_v2 - ztop_v2);

            // ztop_top holds the converted Z end and ztop_zmax the converted ZMin end. The range
            // test, the first support and the last support all rely on this assignment.
            var ztop_top = zmax.Value.Value;
            var ztop_zmax = ztop.Value.Value;

            foreach (BaseStructuralElement support in supports)
            {
                double supportQuota = VerificationUtils.GetSteelworldQuotaFromModelQuota(paratia.WallElement, support.Z.Value.Value);

                // Supports that belong to another wall are ignored.
                if (paratia.Wall.Id != support.Wall.Id)
                    continue;

                // Only supports lying from ztop_top to ztop_zmax are kept, with duplicates dropped
                // by exact equality.
                if (supportQuota >= ztop_top && supportQuota <= ztop_zmax)
                {
                    if (!supportQuotas.Contains(supportQuota))
                        supportQuotas.Add(supportQuota);
                }
            }

            // The side-1 excavation becomes a support when it is non-negative, not already listed,
            // and no greater than the height.
            var exc = ModelAnalyzer.GetExcavationElevationAroundWall(paratia.Wall, paratia.Stage);

            double ez1 = VerificationUtils.GetSteelworldQuotaFromModelQuota(el, exc.Item1.Value.Value);

            if (ez1 >= 0)
            {
                if (!supportQuotas.Contains(ez1))
                {
                    if (ez1 <= height)
                    {
                        supportQuotas.Add(ez1);//qui aggiungo quota scavo su lato1
                    }
                }
            }
            supportQuotas.Sort(); //order ascending the quotas


            //add supports at top quota, if it's not already present
            List<String> supportsX = new List<string>();
            List<String> supportsY = new List<string>();
            List<String> supportsT = new List<string>();

            int baseSupport = 0;
            double baseBeta = 1;

            // At the ztop_top end, a support is added only if none is listed there already: SUPP
            // when the excavation sits exactly at that end, FREE when it is greater, and none when
            // it is less. Supports are numbered from 1 in the order written.
            if (ez1 == ztop_top && !supportQuotas.Contains(ztop_top)) BuildSupportOnQuotaDirectionX(paratia.Name, ++baseSupport, ztop_top, PercentageMode.ABSOLUTE, SupportType.SUPPORT, baseBeta, ref supportsX);
            else if (ez1 > ztop_top && !supportQuotas.Contains(ztop_top)) BuildSupportOnQuotaDirectionX(paratia.Name, ++baseSupport, ztop_top, PercentageMode.ABSOLUTE, SupportType.FREE, baseBeta, ref supportsX); //scavo sopra la paratia
            foreach (Double supportQuota in supportQuotas)
                BuildSupportOnQuotaDirectionX(paratia.Name, ++baseSupport, supportQuota, PercentageMode.ABSOLUTE, SupportType.SUPPORT, baseBeta, ref supportsX);
            // Example: ends 0 and 10, supports at 2 and 5, excavation at 6. The sorted list is 2,
            // 5, 6. End 0 gets FREE because 6 > 0, then come 2, 5 and 6, and finally 10, so
            // baseSupport and NXSUPPOR become 5.
            if (!supportQuotas.Contains(ztop_zmax)) BuildSupportOnQuotaDirectionX(paratia.Name, ++baseSupport, ztop_zmax, PercentageMode.ABSOLUTE, SupportType.SUPPORT, baseBeta, ref supportsX);


            int baseSupportY = 0;
            int baseSupportT = 1;
            // Y and T get supports numbered 1 and 2 at positions 0 and 1, written with PERCENTAGE
            // = Y.
            BuildSupportOnQuotaDirectionY(paratia.Name, 1, baseSupportY, PercentageMode.PERCENTAGE, SupportType.SUPPORT, baseBeta, ref supportsY);
            BuildSupportOnQuotaDirectionY(paratia.Name, 2, baseSupportT, PercentageMode.PERCENTAGE, SupportType.SUPPORT, baseBeta, ref supportsY);

            BuildSupportOnQuotaDirectionT(paratia.Name, 1, baseSupportY, PercentageMode.PERCENTAGE, SupportType.SUPPORT, baseBeta, ref supportsT);
            BuildSupportOnQuotaDirectionT(paratia.Name, 2, baseSupportT, PercentageMode.PERCENTAGE, SupportType.SUPPORT, baseBeta, ref supportsT);



            bool is4cwallCase = CheckParatia4cwall(paratia);

            if (is4cwallCase)
            {
                // NXSUPPOR equals baseSupport, with two Y and two T supports, matching the lists
                // built above.
                BuildElement(paratia, material, section, betab_d, baseSupport, 2, 2, ref fileContents, "_L");

                //Edit name in the supports on X and Y
                ReplaceStringOnSupport(supportsX, paratia.Name, paratia.Name + "_L");
                ReplaceStringOnSupport(supportsY, paratia.Name, paratia.Name + "_L");
                ReplaceStringOnSupport(supportsT, paratia.Name, paratia.Name + "_L");
            }
            else
            {
                BuildElement(paratia, material, section, betab_d, baseSupport, 2, 2, ref fileContents);
            }

            fileContents.AddRange(supportsX);
            fileContents.AddRange(supportsY);
            fileContents.AddRange(supportsT);

            if (is4cwallCase)
            {
                BuildElement(paratia, material, section, betab_d, baseSupport, 2, 2, ref fileContents, "_R");
                // The lists already renamed to _L are renamed again to _R and appended, so both
                // halves share identical supports.
                ReplaceStringOnSupport(supportsX, paratia.Name + "_L", paratia.Name + "_R");
                ReplaceStringOnSupport(supportsY, paratia.Name + "_L", paratia.Name + "_R");
                ReplaceStringOnSupport(supportsT, paratia.Name + "_L", paratia.Name + "_R");
                fileContents.AddRange(supportsX);
                fileContents.AddRange(supportsY);
                fileContents.AddRange(supportsT);
            }





            //if we have multiple section types, we must divide elements into families
            if (nFamilies > 1)
            {
                // With both families present, each element joins its section's family, and the two
                // CHECK FAMILY blocks can then apply different codes.
                fileContents.Add("");
                fileContents.Add("INCLUDE FAMILY=" + familiesMapping[sectionId] + " ELEMENTS=" + paratia.Name);
                fileContents.Add("");
            }
        }

        /// <summary>
        /// Rewrites matching rows in place, using substring replacement, so the caller's list keeps
        /// the new names for later calls.
        /// </summary>
        private void ReplaceStringOnSupport(List<string> support, string oldString, string newString)
        {
            for (int row = 0; row < support.Count; row++)
            {
                if (support[row].Contains(oldString)) support[row] = support[row].Replace(oldString, newString);
            }
        }

        /// <summary>
        /// Writes one ELEMEN block whose LENGTH is the model elevation difference Z − ZMin.
        /// Example: Z 12 and ZMin 0 give LENGTH 12. The optional suffix produces the _L/_R names of
        /// double walls. The BETAB/BETAD line appears only when betab_d is not null.
        /// </summary>
        private void BuildElement(Paratia paratia, String material, String section, String betab_d, int nsupportX, int nsupportY, int nsupportT,
            ref List<String> fileContents, String append = null)
        {
            var ztop = paratia.WallElement.ZMin.Value.Value;
            var zmax = paratia.WallElement.Z.Value.Value;

            double l = zmax - ztop;

            fileContents.Add("");
            if (append != null)
                fileContents.Add("ELEMEN  NAME= '" + paratia.Name + append + "',");
            else
                fileContents.Add("ELEMEN  NAME= '" + paratia.Name + "',");
            fileContents.Add("       SHAPE= '" + section + "',");
            fileContents.Add("    MATERIAL= '" + material + "',");

            //gestione saldata = 0
            fileContents.Add("      WELDED= NO,");
            fileContents.Add("      LENGTH= " + FormatDoubleNumber(l) + ",");
            if (betab_d != null)
            {
                fileContents.Add("      " + betab_d + ",");
            }
            fileContents.Add("    NXSUPPOR= " + nsupportX + ",");
            fileContents.Add("    NYSUPPOR= " + nsupportY + ",");
            fileContents.Add("    NTSUPPOR= " + nsupportT + ",");
            // The block ends at STATIONS= DELAY with no trailing comma. The waler and truss blocks
            // continue with a DLOAD line instead.
            fileContents.Add("    STATIONS= DELAY");
            fileContents.Add("");
        }

        /// <summary>
        /// Writes a waler element whose length is the structural element's horizontal spacing and
        /// whose DLOAD refers to its dload record. Six supports follow: X, Y and T at 0 and at the
        /// full length, all absolute, supported, with BETA 1. Example: id 3 at stage 2 gives
        /// element WLR3_S2 and load WLR3_2.
        /// </summary>
        private void BuildWalerElement(WalerForVerification waler, String material, String section, ref List<String> fileContents)
        {
            String loadName;
            String walerName;

            loadName = "WLR" + waler.Id.ToString() + "_" + waler.StageIndex.ToString();
            walerName = "WLR" + waler.Id.ToString() + "_S" + waler.StageIndex.ToString();


            var length = waler.Waler.StructuralElement.HorizontalSpacing;
            var lengthH = FormatDoubleNumber(length.Value.Value);
            var nxup = 2;
            var nyup = 2;
            var ntup = 2;

            fileContents.Add("");
            fileContents.Add("ELEMEN  NAME= '" + walerName + "',");
            fileContents.Add("       SHAPE= '" + section + "',");
            fileContents.Add("    MATERIAL= '" + material + "',");

            //gestione saldata = 0
            fileContents.Add("      WELDED= NO,");
            fileContents.Add("      LENGTH= " + lengthH + ",");

            //number of supports
            fileContents.Add("    NXSUPPOR= " + nxup + ",");
            fileContents.Add("    NYSUPPOR= " + nyup + ",");
            fileContents.Add("    NTSUPPOR= " + ntup + ",");
            fileContents.Add("    STATIONS= DELAY,");
            fileContents.Add("       DLOAD= '" + loadName + "'");
            fileContents.Add("");

            //X in x=0
            fileContents.Add("  SUPPORT ELEM ='" + walerName + "',");
            fileContents.Add("        NUMBER = 1,");
            fileContents.Add("     DIRECTION = X,");
            fileContents.Add("      POSITION = 0,");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = 1");
            fileContents.Add("");
            //X in x=length
            fileContents.Add("  SUPPORT ELEM ='" + walerName + "',");
            fileContents.Add("        NUMBER = 2,");
            fileContents.Add("     DIRECTION = X,");
            fileContents.Add("      POSITION = " + lengthH + ",");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = 1");
            fileContents.Add("");
            //Y in x=0
            fileContents.Add("  SUPPORT ELEM ='" + walerName + "',");
            fileContents.Add("        NUMBER = 1,");
            fileContents.Add("     DIRECTION = Y,");
            fileContents.Add("      POSITION = 0,");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = 1");
            fileContents.Add("");
            //Y in x=length
            fileContents.Add("  SUPPORT ELEM ='" + walerName + "',");
            fileContents.Add("        NUMBER = 2,");
            fileContents.Add("     DIRECTION = Y,");
            fileContents.Add("      POSITION = " + lengthH + ",");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = 1");
            fileContents.Add("");
            //T in x=0
            fileContents.Add("  SUPPORT ELEM ='" + walerName + "',");
            fileContents.Add("        NUMBER = 1,");
            fileContents.Add("     DIRECTION = T,");
            fileContents.Add("      POSITION = 0,");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = 1");
            fileContents.Add("");
            //T in x=length
            fileContents.Add("  SUPPORT ELEM ='" + walerName + "',");
            fileContents.Add("        NUMBER = 2,");
            fileContents.Add("     DIRECTION = T,");
            fileContents.Add("      POSITION = " + lengthH + ",");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = 1");
            fileContents.Add("");
        }

        /// <summary>
        /// Writes a strut element whose length is the horizontal distance between its two walls;
        /// walls at X 0 and X 8 give LENGTH 8. When AL is present, IB and NPL are read as well.
        /// LAMBDA1 is written only when set. The T supports use BETA -1, while X and Y use 1.
        /// </summary>
        private void BuildTrussElement(TrussForVerification truss, String material, String section, GeneralSection steelSection, ref List<String> fileContents)
        {
            var length = Math.Abs(truss.Strut.Wall.X.Value.Value - truss.Strut.SecondWall.X.Value.Value);
            String DloadString = "TRUSS_" + truss.Id.ToString() + "_" + truss.StageIndex.ToString();
            String trussName;

            trussName = "TRS" + truss.Id.ToString() + "_S" + truss.StageIndex.ToString();
            var nxup = 2;
            var nyup = 2;
            var ntup = 2;

            fileContents.Add("");
            fileContents.Add("ELEMEN  NAME= '" + trussName + "',");
            fileContents.Add("       SHAPE= '" + section + "',");
            if (steelSection.SteelAl != null && steelSection.SteelAl.Value != null)
            {
                fileContents.Add("          AL= " + steelSection.SteelAl.Value.Value + "" + ",");
                fileContents.Add("          IB= " + steelSection.SteelIb.Value.Value + "" + ",");
                fileContents.Add("         NPL= " + steelSection.SteelNpl.Value.Value + "" + ",");
            }
            if (steelSection.SteelLambda1 != null && steelSection.SteelLambda1.Value != null)
            {
                fileContents.Add("     LAMBDA1= " + steelSection.SteelLambda1.Value.Value + "" + ",");
            }
            fileContents.Add("    MATERIAL= '" + material + "',");
            fileContents.Add("      WELDED= NO,");
            fileContents.Add("      LENGTH= " + FormatDoubleNumber(length) + ",");
            fileContents.Add("    NXSUPPOR= " + nxup + ",");
            fileContents.Add("    NYSUPPOR= " + nyup + ",");
            fileContents.Add("    NTSUPPOR= " + ntup + ",");
            fileContents.Add("    STATIONS= DELAY,");
            fileContents.Add("       DLOAD= '" + DloadString + "'");
            fileContents.Add("");

            //X in x=0
            fileContents.Add("  SUPPORT ELEM ='" + trussName + "',");
            fileContents.Add("        NUMBER = 1,");
            fileContents.Add("     DIRECTION = X,");
            fileContents.Add("      POSITION = 0,");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = 1");
            fileContents.Add("");
            //X in x=length
            fileContents.Add("  SUPPORT ELEM ='" + trussName + "',");
            fileContents.Add("        NUMBER = 2,");
            fileContents.Add("     DIRECTION = X,");
            fileContents.Add("      POSITION = " + FormatDoubleNumber(length) + ",");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = 1");
            fileContents.Add("");
            //Y in x=0
            fileContents.Add("  SUPPORT ELEM ='" + trussName + "',");
            fileContents.Add("        NUMBER = 1,");
            fileContents.Add("     DIRECTION = Y,");
            fileContents.Add("      POSITION = 0,");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = 1");
            fileContents.Add("");
            //Y in x=length
            fileContents.Add("  SUPPORT ELEM ='" + trussName + "',");
            fileContents.Add("        NUMBER = 2,");
            fileContents.Add("     DIRECTION = Y,");
            fileContents.Add("      POSITION = " + FormatDoubleNumber(length) + ",");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = 1");
            fileContents.Add("");
            //T in x=0
            fileContents.Add("  SUPPORT ELEM ='" + trussName + "',");
            fileContents.Add("        NUMBER = 1,");
            fileContents.Add("     DIRECTION = T,");
            fileContents.Add("      POSITION = 0,");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = -1");
            fileContents.Add("");
            //T in x=length
            fileContents.Add("  SUPPORT ELEM ='" + trussName + "',");
            fileContents.Add("        NUMBER = 2,");
            fileContents.Add("     DIRECTION = T,");
            fileContents.Add("      POSITION = " + FormatDoubleNumber(length) + ",");
            fileContents.Add("    PERCENTAGE = N,");
            fileContents.Add("         BCODE = SUPP,");
            fileContents.Add("          BETA = -1");
            fileContents.Add("");
        }

        /// <summary>
        /// Writes the EC3 partial factors with three decimals in invariant culture. Example:
        /// gammaM0 1.05 becomes gammaM0=1.050.
        /// </summary>
        private void BuildCustomGammaForNtc(ref List<string> fileContents, DesignProperty dp)
        {
            fileContents.Add("");
            string commandString = string.Format(CultureInfo.InvariantCulture, "  EC3 gammaM0={0:F3} gammaM1={1:F3} gammaM2={2:F3}", dp.gammaM0, dp.gammaM1, dp.gammaM2);
            fileContents.Add(commandString);
            fileContents.Add("");
        }

        /// <summary>
        /// Writes the CHECK commands that request the .ext, .sin, .rat, .ert and .xml outputs for
        /// load cases firstDA to lastDA. With one family, a single CHECK ELEM=* uses EC3P if any
        /// wall is a sheet pile, and otherwise the dominium code. With two families, sheet piles
        /// get EC3P and the others get the dominium code, and only the first block names the output
        /// files.
        /// </summary>
        private void BuildCheckSection(String jobName, List<Paratia> paratiaList, DesignSection designSection, int nFamilies, ref List<String> fileContents)
        {
            int firstDA = Int32.MaxValue;
            int lastDA = 1;
            bool arSheetPiles = false;

            foreach (Paratia p in paratiaList)
            {
                if (p.DesignAssumptionIndex > lastDA)
                    lastDA = p.DesignAssumptionIndex;

                if (p.DesignAssumptionIndex < firstDA)
                    firstDA = p.DesignAssumptionIndex;

                // A single sheet-pile wall is enough to switch the one-family check to EC3P.
                if (p.WallElement.GetSection().SectionType == WallSectionTypeEnum.SHEETPILES)
                    arSheetPiles = true;
            }


            String steelCode = string.Empty;

            if (arSheetPiles)
                steelCode = "EC3P";
            else
                steelCode = VerificationUtils.GetSteelWorldSteelCodeByDominium(designSection.DesignProperty);

            String detailed = VerificationUtils.GetSteelWorldDetailedLevel(designSection.DesignProperty);

            if (nFamilies == 1)
            {
                fileContents.Add("");
                fileContents.Add("CHECK ELEM=* ,");
                fileContents.Add("         OUT= " + jobName + ".ext,");
                fileContents.Add("         SIN= " + jobName + ".sin,");
                fileContents.Add("       RATIO= " + jobName + ".rat,");
                fileContents.Add("    EXTRATIO= " + jobName + ".ert,");
                fileContents.Add("         XML= " + jobName + ".xml,");
                fileContents.Add("        CODE= " + steelCode + ",");
                fileContents.Add("      LCASE1= " + firstDA + ",");
                fileContents.Add("      LCASE2= " + lastDA + ",");
                fileContents.Add("    EXTENDED= YES,");
                fileContents.Add("    DETAILED= " + detailed + ",");
                fileContents.Add("    FLEXIBIL= NO");
            }
            else
            {
                steelCode = "EC3P";

                fileContents.Add("");
                fileContents.Add("CHECK FAMILY=" + FamilyNames[0] + " ,");
                fileContents.Add("         OUT= " + jobName + ".ext,");
                fileContents.Add("         SIN= " + jobName + ".sin,");
                fileContents.Add("       RATIO= " + jobName + ".rat,");
                fileContents.Add("    EXTRATIO= " + jobName + ".ert,");
                fileContents.Add("         XML= " + jobName + ".xml,");
                fileContents.Add("        CODE= " + steelCode + ",");
                fileContents.Add("      LCASE1= " + firstDA + ",");
                fileContents.Add("      LCASE2= " + lastDA + ",");
                fileContents.Add("    EXTENDED= YES,");
                fileContents.Add("    DETAILED= " + detailed + ",");
                fileContents.Add("    FLEXIBIL= NO");

                steelCode = VerificationUtils.GetSteelWorldSteelCodeByDominium(designSection.DesignProperty);

                fileContents.Add("");
                fileContents.Add("CHECK FAMILY=" + FamilyNames[1] + " ,");
                fileContents.Add("        CODE= " + steelCode + ",");
                fileContents.Add("      LCASE1= " + firstDA + ",");
                fileContents.Add("      LCASE2= " + lastDA + ",");
                fileContents.Add("    EXTENDED= YES,");
                fileContents.Add("    DETAILED= " + detailed + ",");
                fileContents.Add("    FLEXIBIL= NO");

            }
        }

        /// <summary>
        /// One CHECK over all elements with the dominium code. The outputs use the job name, so the
        /// XML lands at the path held in OutputFileNameWalerTruss.
        /// </summary>
        private void BuildCheckWalerTrussSection(String jobName, int firstDA, int lastDA, DesignSection designSection, ref List<String> fileContents)
        {
            int firstDa1 = firstDA;
            int lastDa1 = lastDA;
            String steelCode = VerificationUtils.GetSteelWorldSteelCodeByDominium(designSection.DesignProperty);
            String detailed = VerificationUtils.GetSteelWorldDetailedLevel(designSection.DesignProperty);
            fileContents.Add("");
            fileContents.Add("CHECK ELEM=* ,");
            fileContents.Add("         OUT= " + jobName + ".ext,");
            fileContents.Add("         SIN= " + jobName + ".sin,");
            fileContents.Add("       RATIO= " + jobName + ".rat,");
            fileContents.Add("    EXTRATIO= " + jobName + ".ert,");
            fileContents.Add("         XML= " + jobName + ".xml,");
            fileContents.Add("        CODE= " + steelCode + ",");
            fileContents.Add("      LCASE1= " + firstDa1 + ",");
            fileContents.Add("      LCASE2= " + lastDa1 + ",");
            fileContents.Add("    EXTENDED= YES,");
            fileContents.Add("    DETAILED= " + detailed + ",");
            fileContents.Add("    FLEXIBIL= NO");
        }

        private void BuildSupportOnQuotaDirectionX(string elementName, int position, double quota, PercentageMode percentage, SupportType free, double beta, ref List<string> results)
        {
            BuildSupportOnQuota(elementName, 'X', position, quota, percentage, free, beta, ref results);
        }

        private void BuildSupportOnQuotaDirectionY(string elementName, int position, double quota, PercentageMode percentage, SupportType free, double beta, ref List<string> results)
        {
            BuildSupportOnQuota(elementName, 'Y', position, quota, percentage, free, beta, ref results);
        }

        private void BuildSupportOnQuotaDirectionT(string elementName, int position, double quota, PercentageMode percentage, SupportType free, double beta, ref List<string> results)
        {
            BuildSupportOnQuota(elementName, 'T', position, quota, percentage, free, beta, ref results);
        }

        /// <summary>
        /// Formats one SUPPORT block; the X, Y and T wrappers only fix the direction letter, and
        /// free selects BCODE FREE or SUPP. Example: direction X, position 2, quota 4.5, ABSOLUTE,
        /// SUPPORT, beta 1 gives NUMBER = 2, DIRECTION = X, POSITION = 4.5, PERCENTAGE = N, BCODE =
        /// SUPP, BETA = 1.
        /// </summary>
        private void BuildSupportOnQuota(string elementName, char direction, int position, double quota, PercentageMode percentage, SupportType free, double beta, ref List<string> results)
        {
            results.Add("");
            results.Add("SUPPORT ELEM = '" + elementName + "',");
            results.Add("      NUMBER = " + position + ",");
            results.Add("   DIRECTION = " + direction + ",");
            results.Add("    POSITION = " + FormatDoubleNumber(quota) + ",");
            // ABSOLUTE is written as PERCENTAGE = N and every other mode as Y. The X supports
            // above use ABSOLUTE, and the Y and T supports use PERCENTAGE.
            results.Add("  PERCENTAGE = " + (percentage == PercentageMode.ABSOLUTE ? "N" : "Y") + ",");
            results.Add("       BCODE = " + (free == SupportType.FREE ? "FREE" : "SUPP") + ",");
            results.Add("        BETA = " + FormatDoubleNumber(beta));
            results.Add("");
        }

        /// <summary>
        /// Returns the shape code. Sheet piles give U when the profile shape is exactly "U" and Z
        /// for any other shape. Other sections give the code for their steel profile type.
        /// BuildWallShapeSection skips sections with an empty code and applies BETAB/BETAD only for
        /// U.
        /// </summary>
        private string GetSectionTypeBySection(GeneralSection section)
        {
            string type = string.Empty;

            if (section.SectionType == WallSectionTypeEnum.SHEETPILES)
                type = section.SheetPileProfile.Shape == "U" ? "U" : "Z";
            else
                switch (section.SteelSectionType)
                {
                    case SteelSectionTypeEnum.C:
                        type = "C";
                        break;

                    case SteelSectionTypeEnum.CC:
                        type = "2C_EST";
                        break;
                    case SteelSectionTypeEnum.I:
                        type = "H";
                        break;

                    case SteelSectionTypeEnum.BAR:
                    case SteelSectionTypeEnum.O:
                        type = "TUBO";
                        break;

                    // No steel section gives an empty code, so its section is not written.
                    case SteelSectionTypeEnum.None:
                        break;
                }

            return type;
        }



        /// <summary>
        /// Keeps every piece that shares the first entry's DesignAssumptionId, wherever it sits in
        /// the list. Example: ids 4, 4, 7, 4 give the three entries with id 4.
        /// </summary>
        private List<Paratia> GetParatiaListInDefaultDesignAssumption(List<Paratia> paratiaList)
        {
            List<Paratia> result = new List<Paratia>();
            int firstDesignAssumptionIndex = -1;
            foreach (Paratia para in paratiaList)
            {
                if (firstDesignAssumptionIndex == -1)
                    firstDesignAssumptionIndex = para.DesignAssumptionId;

                if (para.DesignAssumptionId == firstDesignAssumptionIndex)
                    result.Add(para);
            }
            return result;
        }

        /// <summary>
        /// Comparison by descending TopQuota: a higher top quota sorts first, and equal quotas
        /// return 0.
        /// </summary>
        private int HorizontalElementComparer(HorizontalElement el1, HorizontalElement el2)
        {
            if (el1.TopQuota > el2.TopQuota)
                return -1;

            if (el1.TopQuota < el2.TopQuota)
                return 1;

            return 0;
        }

        #endregion
    }
}
