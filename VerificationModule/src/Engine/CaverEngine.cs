/*
 * Builds text input and action files for an external section-check executable from the wall or
 * waler results of one design section, runs it in a fresh job folder and records where its XML
 * output is to be read. Execute and ExecuteWaler prepare a base folder, derive a timestamped job
 * folder and call a generator that assembles the input rows block by block (header, section
 * archive, domains, structure, load cases) plus a separate action file of element forces, then
 * hand both to CallCaver. ProjectUomSystem and CurrentDesignSection must be set before generation
 * because the row builders read them. Failures reach the caller as a CaverException carrying a
 * code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using QuaveVia;
using SolreNix;
using log4net;
using ParatieAnalysis.Output;
using ParatieAnalysis.Service;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using VerificationModule.Exception;
using VerificationModule.Input;
using VerificationModule.Settings;
using VerificationModule.Utils;

namespace VerificationModule.Engine
{
    /// <summary>
    /// One instance keeps the paths, lists and mappings of its latest run in public properties, and
    /// each Execute or ExecuteWaler call overwrites the ones it touches; Abort acts on whichever
    /// process the latest CallCaver created.
    /// </summary>
    public class CaverEngine : ICaverEngine
    {
        #region Constants

        /// <summary>
        /// The constructor opens one of these three HKLM keys, chosen by the process name, and
        /// reads only its TemporaryBaseFolder value.
        /// </summary>
        private const string _registryKey = @"SOFTWARE\ParatiePlus\26";
        private const string _registryKey_demo= @"SOFTWARE\ParatiePlus_demo\26";
        private const string _registryKey_vsp = @"SOFTWARE\ParatiePlus_vsp\26";
        public const string ResultFilePostfix = ".EXT.xml";
        /// <summary>
        /// Names the kN-metre-second system that CreateElementContent and
        /// CreateActionContentsForWaler convert every force and moment into before formatting, so
        /// action rows use one fixed unit system whatever the project uses.
        /// </summary>
        public const UomSystemEnum CaverInternalUom = UomSystemEnum.M_KN_S_K;
        /// <summary>
        /// Both extensions are appended to the base name "cvr"; the header's files block writes the
        /// action file name with this same constant, so the two stay in step if it changes.
        /// </summary>
        private const string ActionFileExtension = ".act";
        private const string InputFileExtension = ".cin";
        /// <summary>
        /// These bare names are joined with the job folder to give OutputFileName, DomainFileName
        /// and their waler counterparts; the two getters below return the same bare names.
        /// </summary>
        public const string XmlFileName = "tapxml";
        public const string XmlDomainFileName = "domxml";
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CaverEngine));
        /// <summary>
        /// Used both as the second number in each waler "sezioni 1 11" row and as the loop count of
        /// check points in the waler action file, so the structure block and the action rows agree
        /// on how many points each waler has.
        /// </summary>
        public const int WalerCheckSectionNumber = 11;
        #endregion Constants

        #region Protected and Private Members

        /// <summary>
        /// Assigned by CallCaver before Start and read by Abort, which may run while CallCaver is
        /// blocked waiting for the process; it stays null until the first call.
        /// </summary>
        private Process externalProcess;

        /// <summary>
        /// The StringBuilder is marshalled as a writable character buffer, so the native function
        /// can fill only as many characters as the builder's capacity allows; CallCaver sizes it
        /// before the call.
        /// </summary>
        [DllImport("pwd.dll", EntryPoint = "GETPW")]
        public static extern void GETPW(StringBuilder password);

        #endregion Protected and Private Members

        #region Class Members

        /// <summary>
        /// Only ParatiaList, ElementsBySection and ParatiaSectionMapping are created here;
        /// WalerList and WalerSectionMapping stay null until a waler run builds them.
        /// ElementsBySection is created once and never cleared in this class, so entries added by
        /// one run remain for the next run on the same instance.
        /// </summary>
        public CaverEngine()
        {
            ParatiaList = new List<Paratia>();
            ElementsBySection = new Dictionary<string, List<BaseStructuralElement>>();
            ParatiaSectionMapping = new Dictionary<string, string>();
#pragma warning disable CA1416
            // The base folder comes from the registry key matching the process flavour. A demo
            // process name wins over vsp.
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(_registryKey);
            // This test comes before JustVSP is consulted, so a process name containing both
            // markers gets the demo key.
            if (Process.GetCurrentProcess().ProcessName.Contains("_demo"))
            {
                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(_registryKey_demo);
            }
            else if (JustVSP == true)
            {
                regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(_registryKey_vsp);
            }
            // If the key is absent, TemporaryBaseFolder keeps its previous value.
            if (regKey != null)
            {
                // The "as string" cast yields null when the value is missing or is not a string,
                // and a null base folder then makes the Path.Combine in Execute throw, which the
                // caller receives as UNSPECIFIED_EXCEPTION.
                SettingsManager.TemporaryBaseFolder = regKey.GetValue("TemporaryBaseFolder") as string;
            }
#pragma warning restore CA1416
        }

        #endregion Constructors

        #region Interface Properties


        public string TemporaryFolderPath { get; set; }
        public string InputFileName { get; set; }
        /// <summary>
        /// Set to the job folder plus XmlFileName by GenerateInputAndActionFile; waler runs write
        /// OutputFileNameForWaler instead, so a waler run leaves the wall output path of an earlier
        /// run untouched.
        /// </summary>
        public string OutputFileName { get; set; }
        public string OutputFileNameForWaler { get; set; }

        /// <summary>
        /// Follows the same split as the output names: the wall generator sets DomainFileName and
        /// the waler generator sets DomainFileNameForWaler, each inside its own job folder.
        /// </summary>
        public string DomainFileName { get; set; }
        public string DomainFileNameForWaler { get; set; }
        /// <summary>
        /// Read by BuildMaterial for the DesignProperty and by CreateLoadCaseSection for the design
        /// assumption list, so it must be assigned before any generator runs; both Execute methods
        /// assign it first.
        /// </summary>
        public DesignSection CurrentDesignSection { get; set; }

        /// <summary>
        /// Every ConvertToCaver call and every UomSystem.Convert in the action builders takes this
        /// as the source system, so it is copied from the project at the start of each run.
        /// </summary>
        public UomSystemEnum ProjectUomSystem { get; set; }

        /// <summary>
        /// Handed as an object to VerificationUtils.CreatesParatiaListForProblem during wall
        /// generation, which can add entries to it; nothing in this class resets it between runs.
        /// </summary>
        public Dictionary<string, string> ParatiaSectionMapping { get; set; }
        /// <summary>
        /// Rebuilt at the start of each waler archive block; it maps the generated names W0, W1 and
        /// so on back to the model section names.
        /// </summary>
        public Dictionary<string, string> WalerSectionMapping { get; set; }
        public List<VerificationModule.Input.Paratia> ParatiaList { get; set; }
        public List<WalerForVerification> WalerList { get; set; }        
        /// <summary>
        /// Keyed by the section names written to the input file. The waler structure block adds
        /// each waler under its generated name, skipping a waler object already listed, and the
        /// wall path passes the same dictionary to VerificationUtils and to the wall archive
        /// builder.
        /// </summary>
        public Dictionary<string, List<BaseStructuralElement>> ElementsBySection { get; set; }

        private bool? _justVSP;
        /// <summary>
        /// Only the constructor reads it; it is true when the current process name contains "_vsp".
        /// </summary>
        private bool? JustVSP
        {
            get
            {
                // The process name is read once and cached for later calls.
                if (!_justVSP.HasValue)
                {
                    if (Process.GetCurrentProcess().ProcessName.Contains("_vsp"))
                    {
                        _justVSP = true;
                    }
                    else
                    {
                        _justVSP = false;
                    }
                }

                return _justVSP;
            }
        }
        

        #endregion Interface Properties
        #region Interface Methods
        /// <summary>
        /// Returns the constant name only; the full path of the latest run is in OutputFileName or
        /// OutputFileNameForWaler.
        /// </summary>
        public string getXmlFileName()
        {
            return XmlFileName;
        }

        public string getXmlDomainFileName()
        {
            return XmlDomainFileName;
        }
        
        /// <summary>
        /// Runs one wall verification: prepares folders, writes the input and action files and
        /// blocks until the external engine ends. The beam and combined-wall result services are
        /// only passed through to VerificationUtils while the wall list is built. On success
        /// OutputFileName and DomainFileName point into the new job folder; on failure the caller
        /// receives a CaverException.
        /// </summary>
        public void Execute(Project project,            
            DesignSection designSection,
            ParatieBeamResultService paratieBeamResultServiceDict,
            ParatieCwallResultService paratieCwallResultServiceDict,
            bool emptyTemporaryFolder)
        {
            
            LogService.Instance.Log(LogType.SYSTEM, "Caver engine starts "+DateTime.Now.ToShortTimeString() );
            ProjectUomSystem = project.ProjectUom;
            CurrentDesignSection = designSection;

            // Cleared before the run so that a failure before generation does not leave a previous
            // run's path in place; the generator assigns OutputFileName again once the job folder
            // is known.
            InputFileName = string.Empty;
            OutputFileName = string.Empty;

            try
            {
                // TemporaryCaverSubFolder names the wall subfolder under the registry-derived
                // base; waler runs use a different subfolder, so emptying one leaves the other
                // alone.
                string tempBaseDirectoryPath = Path.Combine(SettingsManager.TemporaryBaseFolder, SettingsManager.TemporaryCaverSubFolder);

                if (Directory.Exists(tempBaseDirectoryPath))
                {
                    // Emptying deletes every file and every earlier job folder under the base, so
                    // output paths handed out by earlier runs no longer lead to files after this
                    // step.
                    if (emptyTemporaryFolder)
                    {
                        EmptyTemporaryFolder(tempBaseDirectoryPath);
                    }
                }
                else
                {
                    // When the base folder does not exist yet it is created, and the empty flag
                    // has no effect.
                    CreateTemporaryFolder(tempBaseDirectoryPath);
                }

                //create new directory for this job
                string jobNameForDirectory = Regex.Replace(project.ProjectInfo.Name, "[^\\w\\.@-]", string.Empty).Replace(" ", string.Empty);
                // Each run gets its own folder, suffixed with ticks since 1970, so reruns do not
                // overwrite earlier files.
                string tempDirectoryPath = CreateTemporaryJobDirectoryName(tempBaseDirectoryPath, jobNameForDirectory);
                // The job name is the project name with every character other than word
                // characters, dots, at signs and hyphens removed; for example "Site A/2 (rev)"
                // becomes "SiteA2rev". An empty result still gives a valid folder name beginning
                // with the underscore.
                CreateTemporaryFolder(tempDirectoryPath);

                // The same base name feeds the .cin and .act files here, the .ces and .rat names
                // in the header's files block, and the prefix argument passed to the executable.
                var baseFileName = "cvr";

                var inputFilePath = string.Empty;

                try
                {
                    inputFilePath = GenerateInputAndActionFile(tempDirectoryPath,
                        baseFileName,
                        project,
                        designSection,
                        paratieBeamResultServiceDict,
                        paratieCwallResultServiceDict);
                }
                catch (System.Exception bendingProblem)
                {
                    // Rewrapping as a plain Exception means the outer handler reports
                    // UNSPECIFIED_EXCEPTION, whatever code the original carried.
                    throw new System.Exception(bendingProblem.ToString());
                }

                // Called only after both files are written; it runs synchronously on the calling
                // thread and throws a CaverException on a non-zero exit code.
                CallCaver(tempDirectoryPath, inputFilePath);
            }
            catch (CaverException caverEx)
            {
                Logger.Error("error during verification", caverEx);
                // UNABLE_TO_CREATE_TEMPORARY_FOLDER has no case here, so that code is recorded
                // only through Logger before being rethrown.
                switch (caverEx.Code)
                {
                    case CaverExceptionCodeEnum.PROCESS_FILE_NOT_FOUND:
                        LogService.Instance.Log(LogType.SYSTEM, "Process file not created");
                        break;
                    case CaverExceptionCodeEnum.ABORT_VERIFICATION:
                        LogService.Instance.Log(LogType.SYSTEM, "Verification aborted");
                        break;
                    case CaverExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE:
                        LogService.Instance.Log(LogType.SYSTEM, "Temporary folder is not accessible");
                        break;
                    case CaverExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES:
                        LogService.Instance.Log(LogType.SYSTEM, "Unable to create temporary files");
                        break;
                    case CaverExceptionCodeEnum.PWD_ERROR:
                        LogService.Instance.Log(LogType.SYSTEM, "Unable to use the PWD");
                        break;

                    case CaverExceptionCodeEnum.UNSPECIFIED_EXCEPTION:
                        LogService.Instance.Log(LogType.SYSTEM, "Unexpected error");
                        break;
                }

                // CaverException codes are only logged here and then passed on to the caller.
                throw caverEx;
            }
            catch (System.Exception ex)
            {
                // This log line includes the exception text, so rewrapped generation errors show
                // their original message in the system log.
                Logger.Error("error during analysis", ex);
                LogService.Instance.Log(LogType.SYSTEM, "Message:" + ex.Message.ToString() + " Unexpected error");
                // Every other failure, including the rewrapped generation errors, reaches the
                // caller as UNSPECIFIED_EXCEPTION.
                throw new CaverException(CaverExceptionCodeEnum.UNSPECIFIED_EXCEPTION, ex);
            }
        }

        /// <summary>
        /// execute caver for waler
        /// </summary>
        public void ExecuteWaler(Project project,
            DesignSection designSection,
            List<ParatieElementResults> walerResultList,
            bool emptyTemporaryFolder)
        {

            // Same folder and process flow as Execute, but the generation step is not rewrapped,
            // so a CaverException thrown while writing files keeps its own code. Results go to
            // OutputFileNameForWaler and DomainFileNameForWaler, and WalerList holds the walers
            // written.
            LogService.Instance.Log(LogType.SYSTEM, "Caver engine starts " + DateTime.Now.ToShortTimeString());
            ProjectUomSystem = project.ProjectUom;
            CurrentDesignSection = designSection;

            InputFileName = string.Empty;
            // OutputFileName and DomainFileName keep their values; only the waler paths are reset
            // for this run.
            OutputFileNameForWaler = string.Empty;

            try
            {
                // Walers use a separate subfolder from wall checks.
                string tempBaseDirectoryPath = Path.Combine(SettingsManager.TemporaryBaseFolder, SettingsManager.TemporaryCaverSubSubFolder);

                if (Directory.Exists(tempBaseDirectoryPath))
                {
                    if (emptyTemporaryFolder)
                    {
                        EmptyTemporaryFolder(tempBaseDirectoryPath);
                    }
                }
                else
                {
                    CreateTemporaryFolder(tempBaseDirectoryPath);
                }

                //create new directory for this job
                string jobNameForDirectory = Regex.Replace(project.ProjectInfo.Name, "[^\\w\\.@-]", string.Empty).Replace(" ", string.Empty);
                string tempDirectoryPath = CreateTemporaryJobDirectoryName(tempBaseDirectoryPath, jobNameForDirectory);
                CreateTemporaryFolder(tempDirectoryPath);

                var baseFileName = "cvr";

                // walerResultList carries the forces and is read only while the action file is
                // built.
                var inputFilePath = GenerateInputAndActionFileForWaler(tempDirectoryPath,
                    baseFileName,
                    project,
                    designSection,                    
                    walerResultList);

                // A null path means no reinforced-concrete waler was found, so the engine is not
                // run.
                if (inputFilePath != null)
                {
                    CallCaver(tempDirectoryPath, inputFilePath);
                }                
            }
            catch (CaverException caverEx)
            {
                Logger.Error("error during verification", caverEx);
                switch (caverEx.Code)
                {
                    case CaverExceptionCodeEnum.PROCESS_FILE_NOT_FOUND:
                        LogService.Instance.Log(LogType.SYSTEM, "Process file not created");
                        break;
                    case CaverExceptionCodeEnum.ABORT_VERIFICATION:
                        LogService.Instance.Log(LogType.SYSTEM, "Verification aborted");
                        break;
                    case CaverExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE:
                        LogService.Instance.Log(LogType.SYSTEM, "Temporary folder is not accessible");
                        break;
                    case CaverExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES:
                        LogService.Instance.Log(LogType.SYSTEM, "Unable to create temporary files");
                        break;
                    case CaverExceptionCodeEnum.PWD_ERROR:
                        LogService.Instance.Log(LogType.SYSTEM, "Unable to use the PWD");
                        break;

                    case CaverExceptionCodeEnum.UNSPECIFIED_EXCEPTION:
                        LogService.Instance.Log(LogType.SYSTEM, "Unexpected error");
                        break;
                }

                throw caverEx;
            }
            catch (System.Exception ex)
            {
                Logger.Error("error during analysis", ex);
                // Unlike Execute, this log line omits the exception message; the message travels
                // only inside the CaverException.
                LogService.Instance.Log(LogType.SYSTEM, "Unexpected error");
                throw new CaverException(CaverExceptionCodeEnum.UNSPECIFIED_EXCEPTION, ex);
            }
        }

        /// <summary>
        /// Returns the input file path on success, null when no reinforced-concrete waler exists,
        /// and string.Empty when the project or design section is null. Block order matches the
        /// wall generator, but section names come from the waler archive block and reach the domain
        /// and structure blocks through the shared sections list.
        /// </summary>
        private string GenerateInputAndActionFileForWaler(string directoryPath,
            string baseFileName,
            Project project,
            DesignSection designSection,            
            List<ParatieElementResults> walerResultList)
        {
            var inputFilePath = Path.Combine(directoryPath, baseFileName + InputFileExtension);
            var actionFilePath = Path.Combine(directoryPath, baseFileName + ActionFileExtension);

            LogService.Instance.Log(LogType.SYSTEM, "Generating caver input file " + inputFilePath);

            // Set before the null check, so even an early return leaves both pointing into the job
            // folder.
            OutputFileNameForWaler = Path.Combine(directoryPath, XmlFileName);
            DomainFileNameForWaler = Path.Combine(directoryPath, XmlDomainFileName);

            if (project == null || designSection == null)
            {
                return string.Empty;
            }
            
            var walerList = new List<WalerForVerification>();       
            // Only active assumptions with one of the four listed limit states are recorded; keys
            // cannot repeat because each is a list position.
            var stepList = new Dictionary<int, LimitStateEnum>();
            foreach(var da in designSection.DesignAssumptionList)
            {
                if(da.IsActive == false)
                {
                    continue;
                }

                // SERVICE_PERMANENT and SERVICE_FREQUENT assumptions are recorded too, which gives
                // them keys for the cracking casi rows in the load case block.
                if(da.LimitState == LimitStateEnum.ULTIMATE ||
                    da.LimitState == LimitStateEnum.SERVICE_PERMANENT ||
                    da.LimitState == LimitStateEnum.SERVICE ||
                    da.LimitState == LimitStateEnum.SERVICE_FREQUENT)
                {
                    // The key is the position of the assumption in the full list, including
                    // inactive ones, and it is the number written into casi rows.
                    stepList.Add(designSection.DesignAssumptionList.IndexOf(da), da.LimitState);
                    // The helper receives walerList by reference and appends the walers for this
                    // assumption, so the list grows across assumptions and one waler can appear
                    // once per assumption.
                    VerificationUtils.CreatesWalerListForProblem(project, designSection, da, ref walerList, MaterialType.CONCRETE_REINFORCED);
                }
            }
                       
            // An empty waler list returns null, which the caller treats as nothing to check.
            if (walerList.Count<=0)
            {
                return null;
            }
            
            // Stored in the property so callers can match output rows back to walers after the
            // run.
            WalerList = walerList;

            List<string> fileContents = new List<string>();
            // Filled by the archive block with one name per waler, index-aligned with walerList,
            // and then read by the domain and structure blocks; its order must not change between
            // those calls.
            List<string> sections = new List<string>();
            CreateHeaderSection(project.ProjectInfo.Name, designSection.Name, baseFileName, ref fileContents);
            CreateArchiveSection(walerList, sections, ref fileContents);
            // Passing the full names list with repeats is fine here, because this overload writes
            // each distinct name once.
            CreateDomainSection(designSection.DesignProperty, sections, ref fileContents);
            CreateStructureSection(walerList, sections, ref fileContents, ElementsBySection);
            CreateLoadCaseSection(designSection.DesignProperty, stepList, ref fileContents);

            //actions for waler checks
            var actionsData = new List<string>();
            // Actions use WalerList, the same list the archive and structure blocks used, so ELEM
            // ids and structure includes refer to the same CaverId values.
            CreateActionContentsForWaler(WalerList, walerResultList, ref actionsData);

            //write caver input file
            StreamWriter fs = null;

            try
            {
                // The writer creates or overwrites the file; any failure to open or write is
                // reported as UNABLE_TO_CREATE_TEMPORARY_FILES, and the finally block closes the
                // writer in both cases.
                fs = new StreamWriter(inputFilePath);

                foreach (var row in fileContents)
                {
                    fs.WriteLine(row);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create caver input file", ex);
                throw new CaverException(CaverExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES, ex);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

            //write caver action file            
            fs = null;

            // Same write pattern as the input file; if the input file was written and this one
            // fails, the input file stays in the job folder and the exception stops the run before
            // CallCaver.
            try
            {
                fs = new StreamWriter(actionFilePath);

                foreach (var row in actionsData)
                {
                    fs.WriteLine(row);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create caver action file", ex);
                throw new CaverException(CaverExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES, ex);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            // Reached only when both files were written.
            return inputFilePath;
        }

        /// <summary>
        /// Does nothing before the first run or after the process has ended; a kill makes the
        /// pending wait in CallCaver return.
        /// </summary>
        public void Abort()
        {
            // Killing only happens while a started process is still running.
            if (externalProcess != null && !externalProcess.HasExited)
            {
                externalProcess.Kill();
            }
        }

        /// <summary>
        /// Clears the folder's contents but keeps the folder itself. Files go first, then
        /// subfolders; the first failure ends the loop, so some entries may already be deleted when
        /// the exception is thrown.
        /// </summary>
        public void EmptyTemporaryFolder(string directoryPath)
        {
            // A missing folder is not an error.
            if (!Directory.Exists(directoryPath))
            {
                return;
            }
            var tempDirectory = new DirectoryInfo(directoryPath);
            try
            {
                //delete all files in directory base
                foreach (var f in tempDirectory.GetFiles())
                {
                    f.Delete();
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot delete the temporary file", ex);
                // A read-only or open file makes Delete throw and ends up here.
                throw new CaverException(CaverExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, ex);
            }
            try
            {
                //delete all directories in directory base
                foreach (var d in tempDirectory.GetDirectories())
                {
                    // Subfolders are deleted recursively. Any failure surfaces as
                    // TEMPORARY_FOLDER_INACCESSIBLE.
                    d.Delete(true);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot delete the temporary folder", ex);
                throw new CaverException(CaverExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, ex);
            }
        }

        /// <summary>
        /// Directory.CreateDirectory also creates missing parent folders, so a job folder can be
        /// created even if its base folder vanished after the check in Execute.
        /// </summary>
        public void CreateTemporaryFolder(string directoryPath)
        {
            // An existing folder is reused as is.
            if (Directory.Exists(directoryPath))
            {
                return;
            }
            try
            {
                Directory.CreateDirectory(directoryPath);
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create the temporary file", ex);
                // Creation failures carry the folder code, which the Execute handlers record only
                // through Logger.
                throw new CaverException(CaverExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FOLDER, ex);
            }
        }

        /// <summary>
        /// Only builds the path: the folder name is the job name, an underscore and the tick count,
        /// and the caller creates it with CreateTemporaryFolder.
        /// </summary>
        public string CreateTemporaryJobDirectoryName(string tempDirectoryPath, string jobName)
        {
            var jobFolderName = string.Empty;
            // The DateTime has Unspecified kind, so only the tick difference matters. Two calls in
            // the same tick would yield the same folder, and CreateTemporaryFolder would then
            // silently reuse it.
            var span = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
            // Ticks are 100-nanosecond units, so the suffix is a long decimal integer with no
            // separators.
            var idTime = span.Ticks;
            jobFolderName = jobName + "_" + idTime.ToString();
            return Path.Combine(tempDirectoryPath, jobFolderName);
        }        

        #endregion Interface Methods

        #region Private/Protected Methods
        /// <summary>
        /// Generates the caver input file and the caver action file.
        /// </summary>
        private string GenerateInputAndActionFile(string directoryPath,
            string baseFileName,
            Project project,
            DesignSection designSection,
            ParatieBeamResultService paratieBeamResultService,
            ParatieCwallResultService paratieCwallResultService)
        {
            // Returns string.Empty when the project or design section is null, otherwise the input
            // file path. When there is nothing to check this generator throws instead of returning
            // null, through the section-count test before writing.
            var inputFilePath = Path.Combine(directoryPath, baseFileName + InputFileExtension);
            var actionFilePath = Path.Combine(directoryPath, baseFileName + ActionFileExtension);

            LogService.Instance.Log(LogType.SYSTEM, "Generating caver input file " + inputFilePath);

            OutputFileName = Path.Combine(directoryPath, XmlFileName);

            DomainFileName = Path.Combine(directoryPath, XmlDomainFileName);

            if (project == null || designSection == null)
            {
                return string.Empty;
            }

            //converts Project->ParatiaList            
            var paratiaList = new List<Paratia>();
            // Both are filled by the helper below: sections lists the horizontal sections to
            // archive and stepList maps assumption positions to limit states for the casi rows.
            var sections = new List<HorizontalSection>();        
            var stepList = new Dictionary<int, LimitStateEnum>();
            try
            {
                // The shared ElementsBySection and ParatiaSectionMapping objects are passed in, so
                // entries the helper adds stay on this instance after the run.
                VerificationUtils.CreatesParatiaListForProblem(project, designSection, paratieBeamResultService,
                    paratieCwallResultService, ref paratiaList, ref sections, ref stepList, MaterialType.CONCRETE_REINFORCED, ElementsBySection, ParatiaSectionMapping);
            }
            catch (System.Exception verificationUtilsException)
            {
                // The dialog blocks until the user closes it; only the message text is passed on,
                // and Execute wraps it once more.
                System.Windows.MessageBox.Show(verificationUtilsException.Message);
                throw new System.Exception(verificationUtilsException.Message);
            }
            

            // Stored before the files are written, so ParatiaList reflects this run even if
            // writing fails later.
            ParatiaList = paratiaList;

            List<string> fileContents = new List<string>();
            List<string> actionsData = new List<string>();

            // Block order in the input file is header, section archive, domains, then structure
            // and load cases; action rows are gathered in a separate list for the .act file.
            CreateHeaderSection(project.ProjectInfo.Name, designSection.Name, baseFileName, ref fileContents);
            CreateArchiveSection(designSection.DesignProperty, sections, ref fileContents, ElementsBySection);
            // Domain names come from ParatiaList rather than the sections list, so each section
            // referenced by a wall family of the first assumption gets a calcola row.
            CreateDomainSection(designSection.DesignProperty, ParatiaList, ref fileContents);
            // Action rows are built before quick logic is decided and do not depend on it; each
            // horizontal element of each wall gets an ELEM block.
            CreateActionContents(ParatiaList, CurrentDesignSection, ref actionsData);

            // Quick logic is used only when axial checks are off, and it is cleared for combined
            // walls below.
            var quickLogic = designSection.DesignProperty.CaverQuickLogic && designSection.DesignProperty.AxialChecks == false;
            if (quickLogic)
            {
                //cwall section
                foreach (var para in ParatiaList)
                {
                    // One combined wall in the list turns quick logic off for all walls and shows
                    // a single warning.
                    if(para.WallElement is CombinedWallElement)
                    {
                        quickLogic = false;
                        System.Windows.MessageBox.Show("<Quick Caver Analysis> not allowed for CombinedWall check", "Design Assumption", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                        break;
                    }
                }
            }            
            // In quick mode this call also stores cross-reference data on each Paratia through its
            // cvx member.
            CreateStructureSection(ParatiaList, ref fileContents, quickLogic);
            CreateLoadCaseSection(designSection.DesignProperty, stepList, ref fileContents);

            //write caver input file
            StreamWriter fs = null;
            // The section count is checked after the contents are built but before anything is
            // written, so no input file exists when there are no valid concrete sections.
            if (sections.Count <= 0)
            {
                // Execute wraps this plain exception twice, so the caller sees
                // UNSPECIFIED_EXCEPTION whose inner chain carries this message.
                throw new System.Exception("No valid concrete sections: check materials");
            }

            try
            {
                fs = new StreamWriter(inputFilePath);

                foreach (var textLine in fileContents)
                {
                    fs.WriteLine(textLine);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create caver input file", ex);
                throw new CaverException(CaverExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES, ex);
            }
            finally
            {
                if (fs != null)
                {                    
                    fs.Close();
                }
            }

            //write caver action file            
            fs = null;

            try
            {
                fs = new StreamWriter(actionFilePath);

                foreach (var row in actionsData)
                {
                    fs.WriteLine(row);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create caver action file", ex);
                throw new CaverException(CaverExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES, ex);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return inputFilePath;
        }


        /// <summary>
        /// Fetches a value through the native GETPW call, starts caver.exe from the configured
        /// engine folder with the job folder as working directory, drains its standard output and
        /// waits for it to exit.
        /// </summary>
        private void CallCaver(string directoryPath, string inputFilePath)
        {
            LogService.Instance.Log(LogType.SYSTEM, "Call caver process");

            // The sixteen characters fix the buffer's initial length and capacity before the
            // native call.
            const string keyValueFalsePass = "1234567890123456";

            var caverFilePath = string.Empty;
            var caverArguments = string.Empty;

            // The builder's initial content sets the buffer the native GETPW call writes into.
            var passwordStr = new StringBuilder(keyValueFalsePass);

            try
            {
                // Any failure in the native call, including a missing DLL, is reported as
                // PWD_ERROR.
                GETPW(passwordStr);
            }
            catch (System.Exception ex)
            {
                Logger.Error("cannot create caver input file", ex);
                // The log text is shared with the file writers; the PWD_ERROR code is what tells
                // this failure apart.
                throw new CaverException(CaverExceptionCodeEnum.PWD_ERROR, ex);
            }

            // For an input path ending in cvr.cin this gives "cvr".
            var prefixFile = Path.GetFileNameWithoutExtension(inputFilePath);
            // The executable name is fixed; only its folder comes from
            // SettingsManager.CaverEngineFileLocation.
            caverFilePath = Path.Combine(SettingsManager.CaverEngineFileLocation, "caver.exe");                                    
            // The engine receives the file prefix without extension, resolved against the working
            // directory set below.
            caverArguments = prefixFile + " -b 128 " + passwordStr;

            // A new Process object replaces the previous one on each call, so Abort targets the
            // latest run.
            externalProcess = new Process();
            externalProcess.StartInfo.FileName = caverFilePath;
            externalProcess.StartInfo.Arguments = caverArguments;
            externalProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            externalProcess.StartInfo.CreateNoWindow = true;
            // Redirection requires UseShellExecute to be false. The output is discarded, but
            // reading it to the end before waiting keeps the child from stalling on a full pipe
            // buffer.
            externalProcess.StartInfo.RedirectStandardOutput = true;
            externalProcess.StartInfo.UseShellExecute = false;
            // The engine is started in the job folder, so the relative file names in the files
            // section resolve there.
            externalProcess.StartInfo.WorkingDirectory = directoryPath;
            // Start throws if the executable cannot be launched; that exception is not a
            // CaverException, so Execute turns it into UNSPECIFIED_EXCEPTION.
            externalProcess.Start();
            externalProcess.StandardOutput.ReadToEnd();
                
            // This call blocks until the engine ends. Abort can end it from another thread by
            // killing the process.
            externalProcess.WaitForExit();

            // Any non-zero exit, including a kill from Abort, becomes a CaverException.
            if (externalProcess.ExitCode != 0)
            {
                Logger.Error("cannot launch caver");
                // Every non-zero exit is reported with this same code, so the exit value itself
                // does not reach the caller.
                throw new CaverException(CaverExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES);
            }
        }

        /// <summary>
        /// Appends the banner rows and the files block, which names the action, .ces and .rat files
        /// relative to the job folder.
        /// </summary>
        private void CreateHeaderSection(string projectName, string designSectionName, string baseFileName, ref List<string> fileContents)
        {
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("*--- GENERAL INFO -----------------------------------------------");
            fileContents.Add("*--- Project: " + projectName);
            fileContents.Add("*--- DesignSection: " + designSectionName);
            // Date and time use the current culture's long formats, so this banner row's wording
            // varies by machine.
            fileContents.Add("*--- Time:" + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add(string.Empty);
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("*--- FILES ------------------------------------------------------");
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add(string.Empty);
            // "files" opens the block and "fine" closes it, the opening and closing pattern every
            // block in this file follows.
            fileContents.Add("files");
            // The action, output and ratio files share the input base name and live in the job
            // folder.
            fileContents.Add("acti " + baseFileName + ActionFileExtension);
            fileContents.Add("este " + baseFileName + ".ces");
            fileContents.Add("ratio " + baseFileName + ".rat");

            fileContents.Add("fine");
            fileContents.Add(string.Empty);
        }

        /// <summary>
        /// Writes one sezione entry per horizontal section in the given order. Each entry is
        /// compared only with its predecessor, so the order of the list decides how often a
        /// materiale row is repeated.
        /// </summary>
        private void CreateArchiveSection(DesignProperty designProperty,
            List<HorizontalSection> sections,
            ref List<string> fileContents,
            Dictionary<string, List<BaseStructuralElement>> ElementsBySection)
        {
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("*--- SECTIONS ---------------------------------------------------");
            fileContents.Add(string.Empty);
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("* open cross section database, ALL UNITS IN MPa, cm for dimensions, mm for bars");
            fileContents.Add("archivio sezioni");
            fileContents.Add(string.Empty);
            fileContents.Add("* reset previous data");
            fileContents.Add("nuovo");
            fileContents.Add(string.Empty);

            HorizontalSection prevHorizontalSection = null;
            foreach (var sectionToWrite in sections)
            {
                CreateSectionForParatia(designProperty, sectionToWrite, prevHorizontalSection, ref fileContents);
                prevHorizontalSection = sectionToWrite;
            }

            // The closing row carries the current date and time in the culture's short formats.
            fileContents.Add("* end data set cross section at" + DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString());
            fileContents.Add("fine");
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add(string.Empty);
        }

        /// <summary>
        /// Names the sections itself rather than reading them from the model, fills the caller's
        /// sections list index-aligned with the walers, and rebuilds WalerSectionMapping from
        /// scratch.
        /// </summary>
        private void CreateArchiveSection(List<WalerForVerification> waler,
            List<string> sections,
            ref List<string> fileContents)
        {
            WalerSectionMapping = new Dictionary<string, string>();
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("*--- SECTIONS ---------------------------------------------------");
            fileContents.Add(string.Empty);
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("* open cross section database, ALL UNITS IN MPa, cm for dimensions, mm for bars");
            fileContents.Add("archivio sezioni");
            fileContents.Add(string.Empty);
            fileContents.Add("* reset previous data");
            fileContents.Add("nuovo");
            fileContents.Add(string.Empty);

            // These track the last material pair written; BuildMaterial updates them through ref,
            // so the comparison carries over from one waler to the next.
            ConcreteMaterial ConcreteMaterial = null;
            SteelRebarMaterial SteelRebarMaterial = null;

            var counter = 0;
            for(int i=0; i<waler.Count;i++)
            {
                var found = false;
                // Each waler is compared with every earlier one. For example, sections A, B, A
                // give the names W0, W1, W0, and the third waler adds no rows.
                for(int j=0;j<i;j++)
                {
                    // Walers whose section contents match an earlier one reuse that earlier name.
                    // The sections list therefore stays index-aligned with the waler list.
                    if (waler[i].Section.AreEqualsByContents(waler[j].Section))
                    {
                        found = true;
                        sections.Add(sections[j]);
                        break;
                    }
                }

                if(found == false)
                {
                    BuildMaterial(waler[i].Section, ref ConcreteMaterial, ref SteelRebarMaterial, ref fileContents);
                    // Names run W0, W1 and so on, counting only distinct sections. The mapping
                    // translates these names back to the model section name.
                    var name = "W" + counter.ToString();
                    sections.Add(name);
                    fileContents.Add("sezione " + name);
                    fileContents.Add(string.Empty);
                    BuildRectangularSection(waler[i].Section, ref fileContents);
                    counter++;
                    WalerSectionMapping.Add(name, waler[i].Section.Name);
                }
            }            

            fileContents.Add("* end data set cross section");
            fileContents.Add("fine");
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add(string.Empty);
        }

        /// <summary>
        /// Writes the material when needed, the section name, then geometry by section type. A type
        /// other than the four listed gets only the sezione row, with no geometry or bars.
        /// </summary>
        private void CreateSectionForParatia(DesignProperty designProperty, 
            HorizontalSection horizontalSection, 
            HorizontalSection lastHorizontalSection, 
            ref List<string> fileContents)
        {
            // The material is rewritten only when the section id differs from the previous
            // horizontal section. Runs of the same section therefore share one materiale row.
            if (lastHorizontalSection == null ||
                horizontalSection.Section.Id != lastHorizontalSection.Section.Id)
            {
                BuildMaterial(horizontalSection, ref fileContents);
            }                          

            fileContents.Add("sezione " + horizontalSection.Name);
            fileContents.Add(string.Empty);

            switch (horizontalSection.Section.ConcreteSectionType)
            {
                // rectangular concrete section
                case ConcreteSectionTypeEnum.Solid:
                    BuildRectangularSection(horizontalSection, ref fileContents);
                    break;

                // circular concrete section
                case ConcreteSectionTypeEnum.Tangent:                
                case ConcreteSectionTypeEnum.Secant:
                    // Tangent and Secant share the circular geometry; this is the only path that
                    // passes the design property on to the shear block.
                    BuildCircularSection(designProperty, horizontalSection, ref fileContents);
                    break;

                //t shape
                case ConcreteSectionTypeEnum.Tshape:
                    BuildTShapeSection(horizontalSection, ref fileContents);
                    break;

            }
        }

        /// <summary>
        /// Writes a rettangoli row of strip width and thickness, then top and bottom bar rows and
        /// the shear row; each bar header row appears only when its list is not empty.
        /// </summary>
        private void BuildRectangularSection(HorizontalSection horizontalSection, ref List<string> fileContents)
        {
            // Wall sections are checked as a 100 cm wide strip. Actions are scaled by spacing in
            // CreateActionContents to match.
            var width = 100.0;
            var height = VerificationUtils.ConvertToCaverDimension(horizontalSection.Section.ConcreteThickness, this.ProjectUomSystem);
            fileContents.Add("rettangoli " + VerificationUtils.FormatDoubleNumber(width, -1) + " " + VerificationUtils.FormatDoubleNumber(height, -1));
            fileContents.Add(string.Empty);

            if (horizontalSection.TopRebars.Count > 0)
            {
                fileContents.Add("* TOP BARS ");
            }
            foreach (var r in horizontalSection.TopRebars)
            {
                BuildRectangularRebar(r, horizontalSection, true, ref fileContents);
            }
            if (horizontalSection.BottomRebars.Count > 0)
            {
                fileContents.Add("* BOTTOM BARS ");
            }
            foreach (var r in horizontalSection.BottomRebars)
            {
                BuildRectangularRebar(r, horizontalSection, false, ref fileContents);
            }
           
            // No design property is passed here; the shear builder reads it only for section types
            // other than Solid and Tshape.
            BuildShearReinforcement(horizontalSection, ref fileContents);
        }

        /// <summary>
        /// Unlike the wall overload, this rettangoli row puts height before width, and bars and
        /// stirrups come from the waler section instead of rebar lists.
        /// </summary>
        private void BuildRectangularSection(WalerSection section, ref List<string> fileContents)
        {
            var height = VerificationUtils.ConvertToCaverDimension(section.Height, ProjectUomSystem);
            var width = VerificationUtils.ConvertToCaverDimension(section.Width, ProjectUomSystem);
            fileContents.Add("rettangoli " + VerificationUtils.FormatDoubleNumber(height, -1) + " " + VerificationUtils.FormatDoubleNumber(width, -1));
            fileContents.Add(string.Empty);
            BuildRectangularRebar(section, ref fileContents);
            BuildShearReinforcement(section, ref fileContents);
        }

        /// <summary>
        /// Sums Asw over all stirrup sets and writes one pstaff row: with the averaged core
        /// diameter and a method value for circular types, or with Asw alone for Solid and Tshape.
        /// A null stirrup list or a zero sum writes nothing.
        /// </summary>
        private void BuildShearReinforcement(HorizontalSection section, ref List<string> fileContents, DesignProperty designProperty = null)
        {
            var requiredDiameter = 0.0;
            var requiredStep = 0.0;
            var requiredNumberOfStirrups = 0.0;
            var reqAsw = 0.0;
            var avgCoatD = 0.0;

            if (section.ShearReinforcement.Stirrups != null)
            {

                for (int counter = 0; counter < section.ShearReinforcement.Stirrups.Count; counter++)
                {
                    requiredDiameter = VerificationUtils.ConvertToCaverDimension(section.ShearReinforcement.Stirrups[counter].Diameter.Diameter, ProjectUomSystem);
                    requiredStep = VerificationUtils.ConvertToCaverStep(section.ShearReinforcement.Stirrups[counter].Step, ProjectUomSystem);
                    // A zero step would divide by zero, so that stirrup set is skipped.
                    if (requiredStep == 0.0)
                    {
                        continue;
                    }

                    requiredNumberOfStirrups = section.ShearReinforcement.Stirrups[counter].StirrupsNumber;

                    // Asw per unit length sums bar area × legs / step over all stirrup sets. For
                    // example, a 1 cm bar with 2 legs at a 20 cm step gives 0.785 × 2 / 20 ≈
                    // 0.0785.
                    var As = Math.Pow(requiredDiameter, 2) * Math.PI / 4;
                    // A leg count of zero or less adds no area, but for non-solid sections the
                    // core diameter of that set still joins the average below.
                    if (requiredNumberOfStirrups > 0)
                    {
                        reqAsw += (As * requiredNumberOfStirrups) / requiredStep;
                    }
                    if (section.Section.ConcreteSectionType != ConcreteSectionTypeEnum.Solid)
                    {
                        var diameter = VerificationUtils.ConvertToCaverDimension(section.Section.ConcreteDiameter, ProjectUomSystem);
                        var cover = VerificationUtils.ConvertToCaverDimension(section.ShearReinforcement.Stirrups[counter].Cover, ProjectUomSystem);
                        // For non-rectangular sections the core diameter is the section diameter
                        // minus twice the cover minus twice the stirrup diameter, and it is
                        // averaged afterwards.
                        avgCoatD += diameter - (cover * 2) - (requiredDiameter * 2);
                    }
                }


                // No pstaff row is written when there is no effective shear reinforcement.
                if (reqAsw == 0.0)
                {
                    return;
                }
                var reqAswStr = VerificationUtils.FormatDoubleNumber(reqAsw, -1);

                if (section.Section.ConcreteSectionType != ConcreteSectionTypeEnum.Solid && section.Section.ConcreteSectionType != ConcreteSectionTypeEnum.Tshape)
                {
                    // The divisor is the full number of stirrup sets. For example, two sets with
                    // core diameters 50 and 46 give an average of 48.
                    avgCoatD = avgCoatD / section.ShearReinforcement.Stirrups.Count;
                    var avgCoatDStr = VerificationUtils.FormatDoubleNumber(avgCoatD, -1);
                    var iMethod = 0.0; // calculate with D-Spiral
                    // designProperty is only passed from the circular path, which is the only path
                    // that reaches this branch.
                    if (designProperty.NoMinimumStirrups)
                        iMethod = -1; // no minimum stirrups
                    else
                        iMethod = designProperty.CoefficienteDcore; // coefficient Dcore                                           
                    var iMethodStr = VerificationUtils.FormatDoubleNumber(iMethod, -1);
                    var rowPstaff = "pstaff " + reqAswStr + " " + avgCoatDStr + " " + iMethodStr;
                    fileContents.Add(string.Empty);
                    fileContents.Add(string.Empty);
                    fileContents.Add("*Shear Reinforcement ");
                    fileContents.Add(rowPstaff);
                    fileContents.Add(string.Empty);
                }
                else // rectangular or T-shaped concrete
                {
                    var rowPstaff = "pstaff " + reqAswStr;
                    fileContents.Add(string.Empty);
                    fileContents.Add(string.Empty);
                    fileContents.Add("*Shear Reinforcement ");
                    fileContents.Add(rowPstaff);
                    fileContents.Add(string.Empty);
                }
            }
        }

        /// <summary>
        /// Waler stirrups form a single set, so the row carries Asw per unit length only, with no
        /// core diameter or method value.
        /// </summary>
        private void BuildShearReinforcement(WalerSection section, ref List<string> fileContents)
        {
            var requiredDiameter = VerificationUtils.ConvertToCaverDimension(section.StirrupsDiameter.Diameter, ProjectUomSystem);
            var requiredStep = VerificationUtils.ConvertToCaverStep(section.StirrupsStep, ProjectUomSystem);
            if (requiredStep == 0.0)
            {
                return;
            }
            
            // Waler Asw is the number of legs × bar area, divided by the step below. A zero step
            // returns early, before the division.
            var reqAsw = section.StirrupsNumber.Value.Value * Math.PI * Math.Pow(requiredDiameter / 2, 2);
            // For example, 2 legs of a bar of diameter 1 at a step of 20 give 2 × π × 0.25 / 20 ≈
            // 0.0785.
            var reqAswStr = VerificationUtils.FormatDoubleNumber(reqAsw / requiredStep, -1);
            var rowPstaff = "pstaff " + reqAswStr;
            fileContents.Add(string.Empty);
            fileContents.Add("*Shear Reinforcement ");
            fileContents.Add(rowPstaff);
            fileContents.Add(string.Empty);
        }

        /// <summary>
        /// Writes one strato row for a bar layer: start x, start y, end x, end y, bar count and bar
        /// diameter. The row spans the 100-wide strip written by BuildRectangularSection, so both
        /// must use the same width.
        /// </summary>
        private void BuildRectangularRebar(Rebar rebar,
            HorizontalSection section,
            bool upper,
            ref List<string> fileContents)
        {
            var height = VerificationUtils.ConvertToCaverDimension(section.Section.ConcreteThickness, ProjectUomSystem);
            var width = 100.0;
            var cover = VerificationUtils.ConvertToCaverDimension(rebar.DistanceFromBorder, ProjectUomSystem);
            var diameter = VerificationUtils.ConvertToCaverBars(rebar.Diameter.Diameter, ProjectUomSystem);
            var numberOfBars = rebar.BarNumber;

            // With zero bars the offset stays 0, so the row spans -50 to +50 with a count of 0.
            var offset = 0.0;
            if (numberOfBars > 0)
            {
                // Bars are centred in equal slots of the 100 cm strip. For example, 5 bars give a
                // slot of 20 and an offset of 10, so the row runs from -40 to +40.
                offset = 0.5 * (width / numberOfBars);
            }

            var minOffsetFromCenter = -(width * 0.5) + offset;
            var maxOffsetFromCenter = width * 0.5 - offset;

            // Top bars sit at height minus cover and bottom bars at cover. The same value is used
            // for both ends of the row, which keeps it horizontal.
            var heightPositionRow = upper ? height - cover : cover;
            var depth = heightPositionRow;

            var minOffsetFromCenterStr = VerificationUtils.FormatDoubleNumber(minOffsetFromCenter, -1);
            var maxOffsetFromCenterStr = VerificationUtils.FormatDoubleNumber(maxOffsetFromCenter, -1);

            var heightPositionRowStr = VerificationUtils.FormatDoubleNumber(heightPositionRow, -1);
            var depthStr = VerificationUtils.FormatDoubleNumber(depth, -1);

            var diameterStr = VerificationUtils.FormatDoubleNumber(diameter, -1);

            var dataString = "strato " + minOffsetFromCenterStr + " " + heightPositionRowStr + " " + maxOffsetFromCenterStr + " " + depthStr + " " + numberOfBars.ToString() + " " + diameterStr;
            fileContents.Add(dataString);
        }

        /// <summary>
        /// Writes two symmetric layers, one at the cover and one at width minus cover, as strato
        /// rows of whole bars or as aree rows of lumped area when the count is fractional. A zero
        /// count throws NotSupportedException, which ExecuteWaler reports as UNSPECIFIED_EXCEPTION.
        /// </summary>
        private void BuildRectangularRebar(WalerSection section, ref List<string> fileContents)
        {
            var width = VerificationUtils.ConvertToCaverDimension(section.Width, ProjectUomSystem);
            var height = VerificationUtils.ConvertToCaverDimension(section.Height, ProjectUomSystem);
            var cover = VerificationUtils.ConvertToCaverDimension(section.RebarCover, ProjectUomSystem);
            var diameter = VerificationUtils.ConvertToCaverBars(section.RebarDiameter.Diameter, ProjectUomSystem);
            // Flooring happens before the zero test, so a count of 0.5 passes that test and takes
            // the lumped-area branch, since its floor of 0 differs from it by 100 percent.
            var numberOfBars = (int)Math.Floor((double)section.RebarNumber.Value);
            if ((double)section.RebarNumber.Value == 0)
            {
                throw new System.NotSupportedException("Number of rebar = 0 not allowed");
            }

            string dataString;
            // A bar count that is not whole within a 1e-3 relative tolerance cannot be laid out as
            // a row of bars. For example, 4.5 bars floors to 4, a relative gap of 0.11, so lumped
            // areas are written instead.
            if (Math.Abs((numberOfBars - (double)section.RebarNumber.Value) / (double)section.RebarNumber.Value) > 1e-3)
            {
                //Rebars (layers) are represented as a single bar whose area is equal to the area of all the rebars in the section
                dataString = "aree ";
                // Each lumped area equals the total area of all the bars. For example, 4.5 bars of
                // 20 mm give 4.5 × π × 10² ≈ 1413.7 in the squared bar unit.
                var singleBarArea = (double)section.RebarNumber.Value * Math.PI * Math.Pow(diameter / 2, 2);
                dataString = dataString + " 0 " + VerificationUtils.FormatDoubleNumber(cover, -1) + " " + VerificationUtils.FormatDoubleNumber(singleBarArea, -1);
                fileContents.Add(dataString);
                dataString = "aree ";
                // Two identical rows are written, one at the cover and one at width minus cover,
                // so the waler is reinforced symmetrically on both faces.
                dataString = dataString + " 0 " + VerificationUtils.FormatDoubleNumber(width - cover, -1) + " " + VerificationUtils.FormatDoubleNumber(singleBarArea, -1);
                fileContents.Add(dataString);
            }
            else
            {
                var offset = 0.0;
                // With a single bar the offset stays 0, so the row runs from -height/2 to
                // +height/2.
                if (numberOfBars > 1)
                {
                    // For example, 3 bars over a height of 30 give an offset of 5, so the layer
                    // runs from -10 to +10.
                    offset = 0.5 * (height / numberOfBars);
                }

                var minOffsetFromCenterStr = VerificationUtils.FormatDoubleNumber(-(height * 0.5) + offset, -1);
                var maxOffsetFromCenterStr = VerificationUtils.FormatDoubleNumber(height * 0.5 - offset, -1);
                var coverStr = VerificationUtils.FormatDoubleNumber(cover, -1);
                var diameterStr = VerificationUtils.FormatDoubleNumber(diameter, -1);

                dataString = "strato " + minOffsetFromCenterStr + " " + coverStr + " "
                    + maxOffsetFromCenterStr + " " + coverStr + " " + numberOfBars.ToString() + " " + diameterStr;
                fileContents.Add(dataString);

                coverStr = VerificationUtils.FormatDoubleNumber(width - cover, -1);
                dataString = "strato " + minOffsetFromCenterStr + " " + coverStr + " "
                    + maxOffsetFromCenterStr + " " + coverStr + " " + numberOfBars.ToString() + " " + diameterStr;
                fileContents.Add(dataString);
            }
        }

        /// <summary>
        /// Writes a solid cerchio row, an arco row per bottom rebar layer and the shear row; top
        /// and generic rebars are not read for circular types.
        /// </summary>
        private void BuildCircularSection(DesignProperty designProperty,
            HorizontalSection horizontalSection,
            ref List<string> fileContents)
        {
            var innerRadius = 0.0;
            // Circular sections are written as solid, with an inner radius of 0.
            var outerRadius = VerificationUtils.ConvertToCaverDimension(horizontalSection.Section.ConcreteDiameter, ProjectUomSystem) / 2;
            fileContents.Add("cerchio " + VerificationUtils.FormatDoubleNumber(outerRadius, -1) + " " + VerificationUtils.FormatDoubleNumber(innerRadius, -1));
            fileContents.Add(string.Empty);
            if (horizontalSection.BottomRebars.Count > 0)
            {
                fileContents.Add("*ARCO r nbarre phi [alfa1 [alfa2 [xc [yc] ] ] ]");
                fileContents.Add("*r =              radius   (cm)");
                fileContents.Add("*nbarre          numb. of bars");
                fileContents.Add("* phi             diameter of bar (mm)");
                fileContents.Add("*alfa1           angle from orizontal axe (X) of the first bar   - default = 0   (degree)");
                fileContents.Add("*alfa2               last                  = alfa1+360  (degree)");
                fileContents.Add("*xc,yc           coordinate of the centre of the arc - default 0,0   (cm)");
            }

            foreach (var r in horizontalSection.BottomRebars)
            {
                BuildCircularRebar(r, outerRadius, ref fileContents);
            }
            BuildShearReinforcement(horizontalSection, ref fileContents, designProperty);
        }

        private void BuildCircularRebar(Rebar rebar,
            double outerRadius,
            ref List<string> fileContents)
        {
            // For example, an outer radius of 40 and a cover of 6 place the bars on a radius of
            // 34.
            var radius = outerRadius;
            var cover = VerificationUtils.ConvertToCaverDimension(rebar.DistanceFromBorder, ProjectUomSystem);
            // Bars lie on a circle whose radius is the outer radius minus the cover.
            radius -= cover;
            var numberOfBars = (double)rebar.BarNumber;
            var diameter = VerificationUtils.ConvertToCaverBars(rebar.Diameter.Diameter, ProjectUomSystem);

            var radiusStr = VerificationUtils.FormatDoubleNumber(radius, -1);
            var numberOfBarsStr = numberOfBars.ToString();
            var diameterStr = VerificationUtils.FormatDoubleNumber(diameter, -1);

            // Only radius, count and diameter are written; the optional angles and centre
            // described in the comment rows keep their defaults.
            var arcString = "arco ";
            arcString += radiusStr;
            arcString += " ";
            arcString += numberOfBarsStr;
            arcString += " ";
            arcString += diameterStr;
            fileContents.Add(arcString);
        }

        /// <summary>
        /// Writes a two-rectangle T outline, then one barre row per generic bar and the shear row;
        /// the top and bottom rebar lists are not read for this type.
        /// </summary>
        private void BuildTShapeSection(HorizontalSection horizontalSection,
            ref List<string> fileContents)
        {
            fileContents.Add("* T section assigned by rectangles");
            fileContents.Add(string.Empty);
            var section = horizontalSection.Section;
            //converts all dimensions to cm because CAVER works only with cm
            var height = VerificationUtils.ConvertToCaverDimension(new PhysicalLength(section.ConcreteFrontThickness.Value.Value + section.ConcreteWebLength.Value.Value), ProjectUomSystem);
            // The flange width is the T spacing, the same value CreateActionContents uses to scale
            // T-section forces.
            var width = VerificationUtils.ConvertToCaverDimension(section.ConcreteTSpacing, ProjectUomSystem);
            var thickness = VerificationUtils.ConvertToCaverDimension(section.ConcreteWebThickness, ProjectUomSystem);
            var webDepth = VerificationUtils.ConvertToCaverDimension(section.ConcreteWebLength, ProjectUomSystem);
            
            // Height minus web depth equals the front (flange) thickness, so the row reads flange
            // width, flange thickness, web thickness, web depth.
            fileContents.Add("rettangoli " + VerificationUtils.FormatDoubleNumber(width, -1) + " " + VerificationUtils.FormatDoubleNumber(height - webDepth, -1) + " " + VerificationUtils.FormatDoubleNumber(thickness, -1) + " " + VerificationUtils.FormatDoubleNumber(webDepth, -1));

            //rebars are modelled by generic entities: BARRE entities are positioned using absolute coordinates
            foreach (var r in horizontalSection.GenericRebars)
            {
                BuildGenericRebar(r, ref fileContents);
            }

            BuildShearReinforcement(horizontalSection, ref fileContents);
        }

        /// <summary>
        /// For example, BarNumber 3 writes a count comment, three "*bar no." rows and three
        /// identical barre rows; with 1 only one barre row appears, and with 0 nothing is written.
        /// </summary>
        private void BuildGenericRebar(Rebar rebar,
            ref List<string> fileContents)
        {
            var cycle = rebar.BarNumber;
            // Each bar of a generic rebar is written at the same coordinates, once per bar.
            for (int i = 1; i <= cycle; i++)
            {
                if (cycle > 1)
                {
                    if (i == 1)
                    {
                        fileContents.Add("*There are " + cycle.ToString() + " with same positions");
                    }
                    fileContents.Add("*bar no. " + i.ToString());
                }
                String dataString;
                dataString = "barre  ";
                // The conversions repeat on every pass and produce the same strings each time.
                var xCoordinate = VerificationUtils.ConvertToCaverDimension(rebar.Xcoo, ProjectUomSystem);
                var yCoordinate = VerificationUtils.ConvertToCaverDimension(rebar.Ycoo, ProjectUomSystem);
                var diameter = VerificationUtils.ConvertToCaverBars(rebar.Diameter.Diameter, ProjectUomSystem);

                var xCoordinateStr = VerificationUtils.FormatDoubleNumber(xCoordinate, -1);
                var yCoordinateStr = VerificationUtils.FormatDoubleNumber(yCoordinate, -1);
                var diameterStr = VerificationUtils.FormatDoubleNumber(diameter, -1);

                dataString += " " + xCoordinateStr;
                dataString += " " + yCoordinateStr;
                dataString += " " + diameterStr;
                fileContents.Add(dataString);
            }
        }

        #region Material/Concrete Section

        /// <summary>
        /// Writes the material only when the concrete or steel reference differs from the pair last
        /// written, then records the new pair through the ref arguments. Two distinct objects with
        /// equal values still count as a change.
        /// </summary>
        private void BuildMaterial(WalerSection section, ref ConcreteMaterial ConcreteMaterial, ref SteelRebarMaterial SteelRebarMaterial, ref List<string> fileContents)
        {
            // Materials are compared by reference, and a materiale row is written only when the
            // pair changes from the previous written section.
            if (ConcreteMaterial == null ||
                    SteelRebarMaterial == null ||
                    ConcreteMaterial != section.ConcreteMaterial ||
                    SteelRebarMaterial != section.SteelRebarMaterial)
            {
                BuildMaterial(section.ConcreteMaterial, section.SteelRebarMaterial, ref fileContents);
                ConcreteMaterial = section.ConcreteMaterial;
                SteelRebarMaterial = section.SteelRebarMaterial;
            }
        }
        
        /// <summary>
        /// Writes unconditionally; CreateSectionForParatia decides when to call it.
        /// </summary>
        private void BuildMaterial(HorizontalSection horizontalSection, ref List<string> fileContents)
        {
            BuildMaterial(horizontalSection.Section.ConcreteMaterial, horizontalSection.Section.SteelRebarMaterial, ref fileContents);
        }

        /// <summary>
        /// Builds the materiale row in the order rbk, rak, om, fc, fy, ess. PSRD0 fills both the
        /// rak and the fy fields, and PCALSED0 fills fc after the rbk value derived from it.
        /// </summary>
        private void BuildMaterial(ConcreteMaterial ConcreteMaterial,
            SteelRebarMaterial SteelRebarMaterial,
            ref List<string> fileContents)
        {
            var k1 = 0.83;
            var PCALSED0 = VerificationUtils.ConvertToCaverUomForce(ConcreteMaterial.Strength, ProjectUomSystem);
            // rbk is derived from the cylinder strength using the 0.83 ratio. For example, fc = 25
            // gives 25 / 0.83 ≈ 30.120.
            var PCALSED0_cl = PCALSED0 / k1;
            var PSRD0 = VerificationUtils.ConvertToCaverUomForce(SteelRebarMaterial.Strength, ProjectUomSystem);
            // Read from CurrentDesignSection rather than passed in, so generation depends on the
            // Execute methods having set that property.
            var rm = CurrentDesignSection.DesignProperty.m;
            // A zero design coefficient m means it is derived as Esteel / Econcrete. When either
            // modulus is missing, 15 is used.
            if (rm == 0)
            {

                //Calculation of the homogeneization coefficient as the the ratio between the Young's modulus of the steel and the short-term Young's modulus of the concrete
                if (SteelRebarMaterial.Elastic != null)
                {
                    if ( SteelRebarMaterial.Elastic.Value.HasValue  && ConcreteMaterial.Elastic != null)
                    {
                        if (ConcreteMaterial.Elastic.Value.HasValue)
                        {
                            // For example, 200000 over 30000 gives about 6.667.
                            rm = SteelRebarMaterial.Elastic.Value.Value / ConcreteMaterial.Elastic.Value.Value;
                        }
                        else
                            rm = 15;
                    }
                    else
                        rm = 15;

                }
                else
                    rm = 15;
            }

            // ESEF is the steel Elastic value converted with the same helper as the strengths.
            var ESEF = VerificationUtils.ConvertToCaverUomForce( SteelRebarMaterial.Elastic,ProjectUomSystem);
            // Values are rounded to 3 decimals before formatting, so the input file carries at
            // most 3 decimals for strengths.
            PCALSED0 = Math.Round(PCALSED0, 3);
            PCALSED0_cl = Math.Round(PCALSED0_cl, 3);
            PSRD0 = Math.Round(PSRD0, 3);
            var ESEFround = Math.Round(ESEF, 3);
            
            var PCALSED0Str = VerificationUtils.FormatDoubleNumber(PCALSED0, -1);
            var PCALSED0_clStr = VerificationUtils.FormatDoubleNumber(PCALSED0_cl, -1);
            var PSRD0Str = VerificationUtils.FormatDoubleNumber(PSRD0, -1);
            var ESEFStr = VerificationUtils.FormatDoubleNumber(ESEFround, -1);
            var rmStr = VerificationUtils.FormatDoubleNumber(rm, -1);

            var dataString = "materiale ";
            dataString += PCALSED0_clStr;
            dataString += " ";
            dataString += PSRD0Str;
            dataString += " ";
            dataString += rmStr;
            dataString += " ";
            dataString += PCALSED0Str;

            dataString += " ";
            dataString += PSRD0Str;

            dataString += " ";
            dataString += ESEFStr;

            fileContents.Add("*--- materiale rbk  rak  om  fc  fy  ess");
            fileContents.Add("*---  rbk = rck (MPa)");
            fileContents.Add("*---  rak = fyk (MPa)");
            fileContents.Add("*---  om  = homogeneization coeff between steel and concrete");
            fileContents.Add("*---  fc  = fck (MPa) cylinder strength");
            fileContents.Add("*---  fy  = fyk (MPa) yield strength");
            fileContents.Add("*---  ess = Esteel (MPa)");
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add(dataString);
            fileContents.Add(string.Empty);
        }        

        /// <summary>
        /// Populates list of domains which will be handled
        /// </summary>
        private void CreateDomainSection(DesignProperty designProperty, List<Paratia> paratiaList, ref List<string> fileContents)
        {
            // Scans only the walls of the first design assumption in the list, collecting each
            // family's top and bottom section names once, then writes them through the name-list
            // overload. Only the first element of a family is read, so all elements of a family
            // are taken to share its sections.
            var processedSections = new List<string>();
            var currentDesignAssumptionId = -1;
            foreach (var paratia in paratiaList)
            {
                // Domains are computed only from walls of the first design assumption met in the
                // list. This assumes every assumption uses the same sections.
                if (currentDesignAssumptionId < 0)
                {
                    currentDesignAssumptionId = paratia.DesignAssumptionId;
                }
                else if (currentDesignAssumptionId != paratia.DesignAssumptionId) //create only for a single Design Assumption
                {
                    break;
                }
                // ArrangeHorizontalElementsBySection groups the wall's horizontal elements into
                // families; empty families are skipped below.
                var sections = VerificationUtils.ArrangeHorizontalElementsBySection(paratia);
                foreach (var family in sections)
                {
                    if (family.Count <= 0)
                    {
                        continue;
                    }
                    // A null top or bottom section adds no name.
                    if ((family[0].TopSection != null) &&
                        (!processedSections.Contains(family[0].TopSection.Name)))
                    {
                        processedSections.Add(family[0].TopSection.Name);
                    }
                    if ((family[0].BottomSection != null) &&
                        (!processedSections.Contains(family[0].BottomSection.Name)))
                    {
                        processedSections.Add(family[0].BottomSection.Name);
                    }
                }
            }

            CreateDomainSection(designProperty, processedSections, ref fileContents);
        }

        /// <summary>
        /// Populates the codes for the all processed domains.
        /// </summary>
        private void CreateDomainSection(DesignProperty designProperty, List<String> sections, ref List<string> fileContents)
        {
            // Writes the domain header row, a nuovo row and one calcola row per distinct name; the
            // waler path calls this directly and the wall path reaches it through the overload
            // above.
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("*--- DOMAINS ----------------------------------------------------");
            fileContents.Add("*----------------------------------------------------------------");
            // The header text depends on the design property's dominium choice.
            var dataString = VerificationUtils.GetCaverConcreteCodeDominiumDescriptionByDominium(designProperty);            
            fileContents.Add(dataString);
            fileContents.Add(string.Empty);
            fileContents.Add("* reset previous data");
            fileContents.Add("nuovo");
            fileContents.Add(string.Empty);

            // Duplicate names are skipped by string comparison, so each domain is computed once.
            for (var i = 0; i < sections.Count; i++)
            {
                var found = false;
                for (var j = 0; j < i; j++)
                {
                    if (sections[i] == sections[j])
                    {
                        found = true;
                        break;
                    }
                }

                if (found == false)
                {
                    // One calcola row is written per distinct section name.
                    fileContents.Add("calcola " + sections[i] + " X");
                }
            }
            fileContents.Add("fine");
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add(string.Empty);
        }

        /// <summary>
        /// Writes the struttura block: per wall family either an id range or, in quick mode, only
        /// the elements holding the extreme forces, followed by sezioni and arma rows naming its
        /// section. Elements included by an earlier wall are not included again.
        /// </summary>
        private void CreateStructureSection(List<Paratia> paratiaList, ref List<string> fileContents, bool quicklogic = false)
        {
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("*--- STRUCTURE --------------------------------------------------");
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("struttura");
            fileContents.Add(string.Empty);
            // Shared across all walls in the list, so an element met again under another stage
            // counts as seen, and its family writes no rows unless some element of it is new.
            var processedElementsIndex = new List<int>();
            var currentDesignAssumptionId = -1;
            foreach (var paratia in paratiaList)
            {
                // The first wall fixes the assumption; later walls of another assumption end the
                // loop unless quick logic is on, in which case walls of every assumption are
                // scanned.
                if (currentDesignAssumptionId < 0)
                {
                    currentDesignAssumptionId = paratia.DesignAssumptionId;
                }
                else if (currentDesignAssumptionId != paratia.DesignAssumptionId && quicklogic==false) //create only for a single Design Assumption
                {
                    break;
                }
                var sections = VerificationUtils.ArrangeHorizontalElementsBySection(paratia);

                // Built fresh for each wall and, in quick mode, stored on that wall at the end.
                Dictionary<int, Caver_element_xref> CaverXref = new Dictionary<int, Caver_element_xref>();

                foreach (var family in sections)
                {
                    if (family.Count == 0)
                    {
                        continue;
                    }
                    
                    var shouldAddRows = false;
                    var edge_Id_TopMom = 0;
                    var edge_Id_BottomMom = 0;
                    var edge_Id_Shear = 0;
                    var edge_Dir_TopMom = -1;
                    var edge_Dir_BottomMom = -1;
                    var edge_Dir_Shear = -1;
                    // These starting values let the first element's moments win the first
                    // comparisons, so after the scan each extreme holds an element value.
                    var value_MinM_Bottom = double.MaxValue;
                    var value_MaxM_Top = double.MinValue;
                    var value_MaxS = (double)0.0;
                    // Quick logic applies only to families of more than one element that share one
                    // section at both ends. Instead of including every element, it picks the
                    // element holding the most negative moment, the one holding the most positive
                    // moment, and the one holding the largest absolute shear. Every other element
                    // is later mapped onto these through the cross-reference factors.
                    if (quicklogic == true && ((family.Count > 1) && (family[0].TopSection.Equals(family[0].BottomSection))))
                    {
                        
                        // For example, elements with (BottomMoment, TopMoment) of (-50, 30) and
                        // (80, -10) give the minimum -50 at the first element's bottom end and the
                        // maximum 80 at the second element's bottom end.
                        foreach (var elem in family)
                        {
                            // Uses <= and >=, so on ties the later element and end wins. Edge
                            // direction 1 marks the bottom end and 0 marks the top end.
                            if (elem.BottomMoment <= value_MinM_Bottom)
                            {
                                value_MinM_Bottom = elem.BottomMoment;
                                edge_Id_TopMom = elem.Id;
                                edge_Dir_TopMom = 1;
                            }

                            if (elem.TopMoment <= value_MinM_Bottom)
                            {
                                value_MinM_Bottom = elem.TopMoment;
                                edge_Id_TopMom = elem.Id;
                                edge_Dir_TopMom = 0;
                            }

                            if (elem.BottomMoment >= value_MaxM_Top)
                            {
                                value_MaxM_Top = elem.BottomMoment;
                                edge_Id_BottomMom = elem.Id;
                                edge_Dir_BottomMom = 1;
                            }

                            if (elem.TopMoment >= value_MaxM_Top)
                            {
                                value_MaxM_Top = elem.TopMoment;
                                edge_Id_BottomMom = elem.Id;
                                edge_Dir_BottomMom = 0;
                            }

                            // The shear is compared by absolute value, but the sign is kept, so
                            // the factors below can use the absolute ratio.
                            if (Math.Abs(elem.BottomShear) >= Math.Abs(value_MaxS))
                            {
                                value_MaxS = elem.BottomShear;
                                edge_Id_Shear = elem.Id;
                                edge_Dir_Shear = 1;
                            }

                            if (Math.Abs(elem.TopShear) >= Math.Abs(value_MaxS))
                            {
                                value_MaxS = elem.TopShear;
                                edge_Id_Shear = elem.Id;
                                edge_Dir_Shear = 0;
                            }
                        }
                        // Element ids are taken to be positive, so an id of 0 means no element was
                        // picked for that extreme and nothing is written.
                        if (edge_Id_TopMom > 0)
                        {
                            if (processedElementsIndex.Contains(edge_Id_TopMom) == false)
                            {
                                processedElementsIndex.Add(edge_Id_TopMom);
                                shouldAddRows = true;
                                fileContents.Add("* this is included to consider Min Bending moment " +
                                    value_MinM_Bottom.ToString());
                                // ToString uses the current culture, so this comment row may show
                                // a decimal comma.
                                fileContents.Add("includi " + edge_Id_TopMom.ToString());
                                
                            }
                        }
                        // An element that already carries another extreme is not included twice.
                        if ((edge_Id_BottomMom != edge_Id_TopMom) && (edge_Id_BottomMom > 0))
                        {
                            if (processedElementsIndex.Contains(edge_Id_BottomMom) == false)
                            {
                                processedElementsIndex.Add(edge_Id_BottomMom);
                                shouldAddRows = true;
                                fileContents.Add("* this is included to consider Max Bending moment " +
                                    value_MaxM_Top.ToString());
                                fileContents.Add("includi " + edge_Id_BottomMom.ToString());
                                
                            }
                        }
                        if ((edge_Id_Shear != edge_Id_TopMom) && (edge_Id_Shear != edge_Id_BottomMom) && (edge_Id_Shear > 0))
                        {
                            if (processedElementsIndex.Contains(edge_Id_Shear) == false)
                            {
                                processedElementsIndex.Add(edge_Id_Shear);
                                shouldAddRows = true;
                                fileContents.Add("* this is included to consider Max Shear Force " +
                                    value_MaxS.ToString());
                                fileContents.Add("includi " + edge_Id_Shear.ToString());
                                
                            }
                        }
                        // The picked elements get an empty cross-reference. All others point to
                        // the picked element and end whose moment has the same sign as their own.
                        foreach (var elem in family)
                        {
                            var localcvx = new Caver_element_xref();
                            if ((elem.Id != edge_Id_Shear) && (elem.Id != edge_Id_BottomMom) && (elem.Id != edge_Id_TopMom))
                            {
                                // Non-negative moments map to the maximum pick and negative ones
                                // to the minimum pick. For example, a TopMoment of -40 with the
                                // minimum -160 held at element 7's top end gives IdTopMom 7,
                                // EdgeTopMom 0 and a factor of 0.25.
                                localcvx.IdTopMom = (elem.TopMoment >= 0 ? edge_Id_BottomMom : edge_Id_TopMom);
                                localcvx.IdBottomMom = (elem.BottomMoment >= 0 ? edge_Id_BottomMom : edge_Id_TopMom);
                                localcvx.IdTopShear = edge_Id_Shear;
                                localcvx.IdBottomShear = edge_Id_Shear;
                                localcvx.EdgeTopMom = (elem.TopMoment>=0? edge_Dir_BottomMom: edge_Dir_TopMom);
                                localcvx.EdgeBottomMom = (elem.BottomMoment >= 0 ? edge_Dir_BottomMom : edge_Dir_TopMom);
                                localcvx.EdgeTopShear = edge_Dir_Shear;
                                localcvx.EdgeBottomShear = edge_Dir_Shear;
                                // The factor scales the picked extreme down to this element. For
                                // example, a TopMoment of 50 against a maximum of 200 gives 0.25.
                                // A zero extreme falls back to 1.0 to avoid dividing by zero.
                                localcvx.TopMomFactor = (elem.TopMoment >= 0 ? (Math.Abs(value_MaxM_Top)>0 ? elem.TopMoment / value_MaxM_Top : 1.0) : (Math.Abs(value_MinM_Bottom) > 0 ? elem.TopMoment / value_MinM_Bottom : 1.0));
                                localcvx.BottomMomfactor = (elem.BottomMoment >= 0 ? (Math.Abs(value_MaxM_Top) > 0 ? elem.BottomMoment / value_MaxM_Top : 1.0) : (Math.Abs(value_MinM_Bottom) > 0 ? elem.BottomMoment / value_MinM_Bottom : 1.0));
                                // Shear factors are absolute ratios. For example, a TopShear of
                                // -30 against a maximum shear of 60 gives 0.5.
                                localcvx.TopShearFactor = (Math.Abs(value_MaxS) > 0 ? Math.Abs(elem.TopShear / value_MaxS) : 1);
                                localcvx.BottomShearFactor = (Math.Abs(value_MaxS) > 0 ? Math.Abs(elem.BottomShear / value_MaxS) : 1);
                            }
                            // Every element of the family gets an entry; an id repeated across
                            // families of the same wall would make Add throw.
                            CaverXref.Add(elem.Id, localcvx);
                        }
                        


                    }
                    else
                    {
                        // Without quick logic the whole family is written as one id range, which
                        // assumes its element ids are contiguous from the first to the last.
                        var firstElementId = family[0].Id;
                        var lastElementId = family[family.Count - 1].Id;

                       
                        
                        // shouldAddRows stays false only when every element of the family was
                        // included earlier.
                        for (var i = 0; i < family.Count; i++)
                        {
                            //if the element hasn't already been added to the structure element, you need to add it
                            if (processedElementsIndex.Contains(family[i].Id) == false)
                            {
                                processedElementsIndex.Add(family[i].Id);
                                shouldAddRows = true;
                            }
                        }

                        if (shouldAddRows == true)
                        {
                            fileContents.Add("* just one element for this family");
                        }

                        if (family.Count <= 1)
                        {
                            if (shouldAddRows == true)
                            {
                                // For example, a lone element 12 gives "includi 12".
                                fileContents.Add("includi " + firstElementId.ToString());
                            }
                            // In quick mode, a one-element family still needs a cross-reference
                            // entry so that every element id has one.
                            if(quicklogic == true)
                            {
                                CaverXref.Add(firstElementId, new Caver_element_xref());
                            }
                        }
                        else
                        {
                            if (shouldAddRows == true)
                            {
                                // For example, ids 12 to 18 give "includi [12-18]"; the whole
                                // range is written even if some of those ids were already included
                                // by an earlier wall.
                                fileContents.Add("includi [" + firstElementId.ToString() + "-" + lastElementId.ToString() + "]");
                            }
                        }
                    }
                    if (shouldAddRows == true)
                    {
                        //write sections data only if family has added to structure elements
                        if ((family[0].TopSection != null) && (family[0].BottomSection != null) &&
                            (family[0].TopSection.Equals(family[0].BottomSection)))
                        {
                            // When both ends use the same section, one row assigns it to points 1
                            // and 2; otherwise point 1 takes the top section and point 2 the
                            // bottom one.
                            fileContents.Add("sezioni 1 2");
                            fileContents.Add("arma " + family[0].BottomSection.Name);
                        }
                        else
                        {
                            if (family[0].TopSection != null)
                            {
                                fileContents.Add("sezioni 1");
                                fileContents.Add("arma " + family[0].TopSection.Name);
                            }
                            if (family[0].BottomSection != null)
                            {
                                fileContents.Add("sezioni 2");
                                fileContents.Add("arma " + family[0].BottomSection.Name);
                            }
                        }
                        fileContents.Add(string.Empty);
                    }                                        
                }
                if (quicklogic == true)
                {
                    // The cross-reference is stored only in quick mode.
                    paratia.cvx = CaverXref;                    
                }
            }
            fileContents.Add("fine");
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add(string.Empty);
        }

        /// <summary>
        /// Writes one includi, sezioni and arma group per waler that passes the CaverId test, and
        /// records each waler under its generated section name in elementsBySection.
        /// </summary>
        private void CreateStructureSection(List<WalerForVerification> walerList,
            List<string> sections,
            ref List<string> fileContents, 
            Dictionary<string, List<BaseStructuralElement> > elementsBySection)
        {
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("*--- STRUCTURE --------------------------------------------------");
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("struttura");
            fileContents.Add(string.Empty);

            for (var i = 0; i < walerList.Count; i++)
            {
                // A waler is included only when its CaverId exceeds its list index. Each included
                // waler is checked at WalerCheckSectionNumber points on section 1.
                if(walerList[i].CaverId > i)
                {
                    fileContents.Add("includi " + walerList[i].CaverId.ToString());
                    fileContents.Add("sezioni 1 " + WalerCheckSectionNumber.ToString());
                    fileContents.Add("arma " + sections[i]);
                    fileContents.Add(string.Empty);
                }

                // Here found = true means "add the waler". It becomes false only when this waler
                // object is already listed under the section.
                var found = true;
                if(!elementsBySection.ContainsKey(sections[i]))
                {
                    elementsBySection.Add(sections[i], new List<BaseStructuralElement>());
                    found = true;
                }
                else
                {
                    for(int j=0; j<elementsBySection[sections[i]].Count;j++)
                    {
                        if(elementsBySection[sections[i]][j] == walerList[i].Waler)
                        {
                            found = false;
                            break;
                        }
                    }
                }

                if(found == true)
                {
                    // Walers are compared by reference, so the same waler object met under several
                    // assumptions is listed once per section name.
                    elementsBySection[sections[i]].Add(walerList[i].Waler);
                }
            }

            
            fileContents.Add("fine");
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add(string.Empty);
        }
        #endregion Domains Section

        #region Load Cases Section



        /// <summary>
        /// Writes the UNIT row and then an ELEM block for each horizontal element of each wall.
        /// Forces are scaled per wall by spacing and sign before conversion to the kN-metre system.
        /// </summary>
        private void CreateActionContents(List<Paratia> paratiaList,
            DesignSection da,
            ref List<string> actionsData)
        {
            // This factor converts one base length unit into the current unit system. It is used
            // as the spacing of rectangular walls and as the divisor for all walls, so a
            // rectangular wall gets a spacing of 1.
            var spacingMathematicalUnitToCaverUomCoefficient = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
            actionsData.Add("UNIT      SIK");
            foreach (var paratia in paratiaList)
            {                
                var spacingUom = spacingMathematicalUnitToCaverUomCoefficient;
                var spacingMathematicalUnit = spacingMathematicalUnitToCaverUomCoefficient;
                
                // Circular types use the pile spacing and T sections the T spacing, both read as
                // raw model values.
                if (paratia.WallElement.GetSection().ConcreteSectionType != ConcreteSectionTypeEnum.Solid)
                {
                    if (paratia.WallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
                    {
                        spacingUom = paratia.WallElement.GetSection().ConcreteTSpacing.Value.Value;
                    }
                    else
                    {
                        spacingUom = paratia.WallElement.GetSection().ConcreteSpacing.Value.Value;
                    }
                }

                // For piles and T sections the spacing becomes the ratio of the spacing to the
                // unit, so forces per unit length are multiplied up to per-element values.
                var spacing = spacingUom / spacingMathematicalUnit;

                var sign = 1.0;
                if (paratia.WallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
                {
                    // T-section actions take the sign of the wall exit cosine, so the flange side
                    // follows the wall orientation.
                    sign = Math.Sign(paratia.Wall.ExitCosine.Value.Value);
                }

                // For example, with a unit coefficient of 1, a pile spacing of 1.2 multiplies
                // every force by 1.2, and a T wall with a negative exit cosine and T spacing 2
                // gives -2. A zero exit cosine gives a factor of 0.
                spacing = spacing * sign;

                foreach (var elem in paratia.HorizontalElements)
                {
                    CreateElementContent(spacing, elem, paratia, da, ref actionsData);

                }
            }
        }

        /// <summary>
        /// Writes the banner rows, one ELEM row and two force rows for a single horizontal element,
        /// point 1 for its top end and point 2 for its bottom end.
        /// </summary>
        private void CreateElementContent(double spacing,
            HorizontalElement horizontalElement,
            Paratia paratia,
            DesignSection ds,
            ref List<string> actionsData)
        {
            actionsData.Add("*****************************************************************************************");            
            actionsData.Add("* STAGE " + paratia.Stage.Id.ToString() + " WALL LOADS FOR WALL ELEMENT " + paratia.WallElement.Id.ToString());
            actionsData.Add("* STAGE " + paratia.Stage.Name);
            var daName = string.Empty;
            // The name stays empty when no assumption in the section has the wall's id.
            foreach (var da in ds.DesignAssumptionList)
            {
                if (da.Id == paratia.DesignAssumptionId)
                {
                    daName = da.Name;
                    break;
                }
            }
            actionsData.Add("* IN (ACTIVE) DESIGN ASSUMPTION " + paratia.DesignAssumptionIndex.ToString() + " " + daName);
            actionsData.Add("*        1         2         3         4         5");
            actionsData.Add("*2345678901234567890123456789012345678901234567890");

            // ELEM rows are fixed-width columns of 10, 20, 10 and 10 characters, as the ruler
            // comment lines show.
            var actionRow = "ELEM".PadRight(10);
            actionRow += horizontalElement.Id.ToString().PadRight(20);
            // The third column repeats the banner's assumption index, and the last column is a
            // fixed 0.
            actionRow += paratia.DesignAssumptionIndex.ToString().PadRight(10);
            actionRow += "0".PadRight(10);
            actionsData.Add(actionRow);
            actionsData.Add("*        1         2         3         4         5         6         7         8");
            actionsData.Add("*2345678901234567890123456789012345678901234567890123456789012345678901234567890123456789");
            actionsData.Add("*ipt       N        T2=Vy       T3= Vx       MT        M2=MX         M3=MY");
            actionsData.Add("*---|-----------|-----------|-----------|-----------|-----------|-----------|");

            // Axial forces are written as 0 unless axial checks are enabled.
            var topAxial = ds.DesignProperty.AxialChecks ? horizontalElement.TopAxial * spacing : 0.0;
            var topShear = horizontalElement.TopShear * spacing;
            var topMoment = horizontalElement.TopMoment * spacing;

            var bottomAxial = ds.DesignProperty.AxialChecks ? horizontalElement.BottomAxial * spacing : 0.0;
            var bottomShear = horizontalElement.BottomShear * spacing;
            var bottomMoment = horizontalElement.BottomMoment * spacing;

            
            // Wrapping values as load and force quantities lets UomSystem.Convert apply the factor
            // that matches each kind.
            var axial1 = new PhysicalLoad(topAxial);
            var shear1 = new PhysicalLoad(topShear);
            var moment1 = new PhysicalForce(topMoment);
            var axial2 = new PhysicalLoad(bottomAxial);
            var shear2 = new PhysicalLoad(bottomShear);
            var moment2 = new PhysicalForce(bottomMoment);

            // Conversion runs from the project system to M_KN_S_K, the same system named by
            // CaverInternalUom.
            var axial1Value = UomSystem.Convert(axial1, this.ProjectUomSystem, UomSystemEnum.M_KN_S_K).Value;
            var shear1Value = UomSystem.Convert(shear1, this.ProjectUomSystem, UomSystemEnum.M_KN_S_K).Value;
            var moment1Value = UomSystem.Convert(moment1, this.ProjectUomSystem, UomSystemEnum.M_KN_S_K).Value;            
            var axial2Value = UomSystem.Convert(axial2, this.ProjectUomSystem, UomSystemEnum.M_KN_S_K).Value;
            var shear2Value = UomSystem.Convert(shear2, this.ProjectUomSystem, UomSystemEnum.M_KN_S_K).Value;
            var moment2Value = UomSystem.Convert(moment2, this.ProjectUomSystem, UomSystemEnum.M_KN_S_K).Value;

            // Point 1 is the top end and point 2 the bottom end. The shear goes in the T3 column
            // and the moment in the M2 column, with the other columns set to 0.
            var action1 = "1".PadRight(5);
            // Each numeric field is formatted with 10 as the second argument and padded to 12
            // characters; a longer string shifts every column after it.
            action1 += VerificationUtils.FormatDoubleNumber(axial1Value, 10).PadRight(12);
            action1 += "0".PadRight(12);
            action1 += VerificationUtils.FormatDoubleNumber(shear1Value, 10).PadRight(12);
            action1 += "0".PadRight(12);
            action1 += VerificationUtils.FormatDoubleNumber(moment1Value, 10).PadRight(12);
            action1 += "0".PadRight(12);
            actionsData.Add(action1);

            var action2 = "2".PadRight(5);
            action2 += VerificationUtils.FormatDoubleNumber(axial2Value, 10).PadRight(12);
            action2 += "0".PadRight(12);
            action2 += VerificationUtils.FormatDoubleNumber(shear2Value, 10).PadRight(12);
            action2 += "0".PadRight(12);
            action2 += VerificationUtils.FormatDoubleNumber(moment2Value, 10).PadRight(12);
            action2 += "0".PadRight(12);
            actionsData.Add(action2);
        }

        //Creates Action Contents for Waler Checks
        private void CreateActionContentsForWaler(List<WalerForVerification> walerList,
            List<ParatieElementResults> walerResultList,
            ref List<string> actionsData)
        {
            // Writes an ELEM block per waler with WalerCheckSectionNumber points. The distributed
            // load comes from the first matching result entry, and shear and moment at each point
            // come from ShearFromDload and BendingFromDload with the waler spacing as span.
            actionsData.Add("UNIT      SIK");
            {
                for (var i = 0; i < walerList.Count; i++)
                {
                    var waler = walerList[i];
                    var w = waler.Waler;
                    // The spacing serves as the span L of the formulas and places the check
                    // points.
                    var spacing = waler.Spacing.Value.Value;
                    actionsData.Add("*****************************************************************************************");
                    actionsData.Add("* STAGE " + waler.Stage.Id.ToString() + " WALER LOADS FOR WALER ELEMENT " + w.Id.ToString());
                    actionsData.Add("* IN ASSUMPTION " + waler.DesignAssumptionIndex.ToString());
                    actionsData.Add("*        1         2         3         4         5");
                    actionsData.Add("*2345678901234567890123456789012345678901234567890");

                    var actionRow = "ELEM".PadRight(10);
                    actionRow += waler.CaverId.ToString().PadRight(20);
                    actionRow += waler.DesignAssumptionIndex.ToString().PadRight(10);
                    actionRow += "0".PadRight(10);
                    actionsData.Add(actionRow);                    
                    actionsData.Add("*        1         2         3         4         5         6         7         8");
                    actionsData.Add("*2345678901234567890123456789012345678901234567890123456789012345678901234567890123456789");
                    actionsData.Add("*ipt       N        T2=Vy       T3= Vx       MT        M2=MX         M3=MY      x/l");
                    actionsData.Add("*---|-----------|-----------|-----------|-----------|-----------|-----------|-----------|");

                    // The axial force comes from the waler and is the same at every check point.
                    var axial = waler.Axial.Value.Value;
                    var q = 0.0;                    
                    foreach (var result in walerResultList)
                    {
                        // FindEntry is asked for this assumption, stage and waler; result sets
                        // without an entry are passed over.
                        var entry = result.FindEntry(waler.DesignAssumptionId, waler.Stage, w);
                        if(entry == null)
                        {
                            continue;
                        }
                        var stringResult = entry.Force;                        
                        // The force text is parsed with en-US rules. On failure TryParse leaves q
                        // at 0, so the waler gets zero distributed load.
                        if (!Double.TryParse(stringResult, NumberStyles.Any, CultureInfo.GetCultureInfo("en-us"), out q))
                        {
                            break;
                        }

                        if(!waler.Waler.OrientationInherited)
                        {
                            var deltaAngle = waler.Waler.Angle.Value.Value - waler.Waler.StructuralElement.Angle.Value.Value;
                            // A waler not inheriting its orientation receives only the load
                            // component along the angle difference. For example, a 60° difference
                            // halves q.
                            q = q * Math.Cos(deltaAngle * Math.PI / 180);
                        }

                        // Only the first result set holding an entry for this waler, assumption
                        // and stage is used.
                        break;
                    }

                    
                    // Alfa1 and Alfa2 enter both formulas; with both 0 the curves reduce to those
                    // of a simply supported span under uniform load.
                    var alfa1 = w.Alfa1;
                    var alfa2 = w.Alfa2;
                    var x = 0.0;                    
                    // With 11 check points and a step of a tenth of the span, x runs from 0 to the
                    // full span.
                    var deltaX = spacing / 10;
                    for(var j=0; j < WalerCheckSectionNumber; j++)
                    {
                        // For example, q 10, span 4 and zero alfas give at x 0.4 a shear of 16 and
                        // a moment of 7.2.
                        var value = ShearFromDload(q, alfa1, alfa2, spacing, x);
                        var value1 = BendingFromDload(q, alfa1, alfa2, spacing, x);
                        var vAxial = new PhysicalForce(axial);
                        var vShear = new PhysicalForce(value);
                        var vMom = new PhysicalMoment(value1);

                        var vAxialValue = UomSystem.Convert(vAxial, this.ProjectUomSystem, UomSystemEnum.M_KN_S_K).Value;
                        var vShearValue = UomSystem.Convert(vShear, this.ProjectUomSystem, UomSystemEnum.M_KN_S_K).Value;
                        var vMomValue = UomSystem.Convert(vMom, this.ProjectUomSystem, UomSystemEnum.M_KN_S_K).Value;

                        // xQuote goes in the last column, 0 at the first point and 1 at the last.
                        var xQuote = x / spacing;
                        // Repeated addition of deltaX can overshoot the span slightly, so the
                        // relative position is capped at 1.
                        if (xQuote > 1.0)
                        {
                            xQuote = 1.0;
                        }

                        // Point numbers run from 1 to WalerCheckSectionNumber.
                        var action = (j+1).ToString().PadRight(5);
                        action += VerificationUtils.FormatDoubleNumber(vAxialValue, 10).PadRight(12);
                        action += "0".PadRight(12);
                        action += VerificationUtils.FormatDoubleNumber(vShearValue, 10).PadRight(12);
                        action += "0".PadRight(12);
                        action += VerificationUtils.FormatDoubleNumber(vMomValue, 10).PadRight(12);
                        action += "0".PadRight(12);
                        action += VerificationUtils.FormatDoubleNumber(xQuote, 10).PadRight(12);
                        actionsData.Add(action);
                        
                        // For example, with a span of 4 the points fall at 0, 0.4, up to 4.0, give
                        // or take rounding.
                        x = x + deltaX;
                    }
                }
            }            
        }

        /// <summary>
        /// Returns the shear at z along a span of length L under load q.
        /// </summary>
        private double ShearFromDload(double q, double alfa1, double alfa2, double L, double z)
        {
            // Shear of a uniformly loaded span with end terms alfa1 and alfa2. For example, q =
            // 10, L = 4, alfa1 = alfa2 = 0 gives 20 at z = 0 and 0 at z = 2.
            return (q * (L / 2 + (alfa2 - alfa1) * L - z));
        }

        /// <summary>
        /// The shear above is the z-derivative of this moment, so the two values written at a point
        /// belong together.
        /// </summary>
        private double BendingFromDload(double q, double alfa1, double alfa2, double L, double z)
        {
            // The matching moment with the same inputs is 0 at z = 0 and 20 at z = 2, which is
            // qL²/8.
            return (q * (alfa1 * L * L + (0.5 + alfa2 - alfa1) * L * z - (z * z / 2)));
        }

        /// <summary>
        /// Writes the GAMMA and TETA rows when they apply, a casi row of ULS assumptions with its
        /// verifiche row, and then for each active cracking check a FESS row, a casi row and a
        /// verifiche row.
        /// </summary>
        private void CreateLoadCaseSection(DesignProperty designProperty,
            Dictionary<int, LimitStateEnum> stepList,
            ref List<string> fileContents)
        {
            string dataString;
            //points 1 and 2 of the Codice IM
            if (designProperty.ConcreteDesignDominium == ConcreteDesignDominium.NTC ||
                designProperty.ConcreteDesignDominium == ConcreteDesignDominium.EC2)
            {
                
                // Invariant formatting keeps the decimal point independent of the machine culture.
                dataString = string.Format(CultureInfo.InvariantCulture, "GAMMA {0:F3} {1:F3} {2:F4} {3:F4} {4:F4} {5:F3} {6:F3}",
                    designProperty.gammaC,
                    designProperty.ca_gammaS,
                    designProperty.epscu,
                    designProperty.epscc,
                    designProperty.epssu,
                    designProperty.beta,
                    designProperty.alfacc);

                // The format gives three decimals for factors and four for strains, so a gammaC of
                // 1.5 prints as 1.500 and an epscu of 0.0035 as 0.0035.
                fileContents.Add(dataString);
            }

            // The TETA row is written only for a positive theta.
            if ( designProperty.Theta > 0)
            {
                // For example, a theta of 45 prints as "TETA 45.000".
                dataString = string.Format(CultureInfo.InvariantCulture, "TETA {0:F3}", designProperty.Theta);
                fileContents.Add(dataString);

            }

            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add("*--- LOAD CASES -------------------------------------------------");
            fileContents.Add("*----------------------------------------------------------------");

            // For example, stepList {0: ULTIMATE, 2: SERVICE, 3: ULTIMATE} gives "casi 0 3".
            StringBuilder sb = new StringBuilder("casi");
            // The first casi row lists only ULS assumptions. The keys are positions in the design
            // assumption list.
            for (var i = 0; i < stepList.Count; i++)
            {
                if (stepList.ElementAt(i).Value == LimitStateEnum.ULTIMATE)
                {
                    sb.Append(" " + stepList.ElementAt(i).Key.ToString());
                }
            }

            fileContents.Add(sb.ToString());

            //dataString like: >>  verifiche RT1  BLOC NOTE1 M2 EST+ RATIO NOTR
            dataString = VerificationUtils.GetCaverConcreteCodeDescriptionByDominium(designProperty);
            // A beta of 0 selects NOBL, and any other value selects BLOC.
            if (designProperty.beta == 0)
            {
                dataString = dataString + " NOBL";
            }
            else
            {
                dataString = dataString + " BLOC";
            }

            // The text after verifiche comes from VerificationUtils for the dominium; only the
            // NOBL or BLOC keyword is appended here.
            fileContents.Add("verifiche " + dataString);

            var isRareActive = false;
            var isFrequentActive = false;
            var isQpActive = false;
            var isThereCrackingCheckStep = false;

            // Eurocode always runs the rare cracking check regardless of which assumptions are
            // active. CNR runs only the checks for active assumptions.
            if (designProperty.ConcreteDesignDominium == ConcreteDesignDominium.EC2)
            {
                isThereCrackingCheckStep = true;
                isRareActive = true;
            }
            else if (designProperty.ConcreteDesignDominium == ConcreteDesignDominium.NTC)
            {
                // Reads the assumptions from CurrentDesignSection, which the Execute methods set
                // to the same design section passed to the generator.
                foreach(var da in this.CurrentDesignSection.DesignAssumptionList)
                {
                    if (da.IsActive == false)
                    {
                        continue;
                    }

                    if(da.LimitState == LimitStateEnum.SERVICE ||
                        da.LimitState == LimitStateEnum.SERVICE_PERMANENT ||
                        da.LimitState == LimitStateEnum.SERVICE_FREQUENT)
                    {
                        isThereCrackingCheckStep = true;
                        if(da.LimitState == LimitStateEnum.SERVICE)
                        {
                            isRareActive = true;
                        }

                        if(da.LimitState == LimitStateEnum.SERVICE_PERMANENT)
                        {
                            isFrequentActive = true;
                        }

                        if(da.LimitState == LimitStateEnum.SERVICE_FREQUENT)
                        {
                            isQpActive = true;
                        }
                    }
                }
            }

            // With no cracking step flagged, the block ends after the ULS verification row.
            if(isThereCrackingCheckStep == true)
            {
                List<LimitStateEnum> crackingCheckStepExamined = new List<LimitStateEnum>();
                if(isRareActive == true)
                {
                    crackingCheckStepExamined.Add(LimitStateEnum.SERVICE);
                }

                if(isFrequentActive == true)
                {
                    crackingCheckStepExamined.Add(LimitStateEnum.SERVICE_PERMANENT);
                }

                if (isQpActive == true)
                {
                    crackingCheckStepExamined.Add(LimitStateEnum.SERVICE_FREQUENT);
                }

                foreach(var step in crackingCheckStepExamined)
                {
                    string rareFreq = string.Empty;
                    if(step == LimitStateEnum.SERVICE)
                    {
                        rareFreq = "RARE";
                    }
                    else
                    {
                        // Both SERVICE_PERMANENT and SERVICE_FREQUENT steps use the FREQ keyword.
                        rareFreq = "FREQ";
                    }
                    // The same coefficients are written before every cracking block; only the casi
                    // and verifiche rows differ per step.
                    dataString = string.Format(CultureInfo.InvariantCulture, "FESS {0:F3} {1:F3} {2:F3} {3:F3} {4:F3} {5:F3} {6:F3}", designProperty.CrackWidthKt, designProperty.CrackWidthK1, designProperty.CrackWidthK3, designProperty.CrackWidthK4, designProperty.factorFckRare, designProperty.factorFckFrequent, designProperty.factorFak);
                    fileContents.Add(dataString);
                    sb = new StringBuilder("casi");

                    // Each cracking block lists only the assumptions whose limit state matches the
                    // step.
                    for (var i = 0; i < stepList.Count; i++)
                    {
                        // For EC2 the rare block is written even when stepList holds no SERVICE
                        // entry, in which case this row is just "casi".
                        if (stepList.ElementAt(i).Value == step)
                        {
                            sb.Append(" " + stepList.ElementAt(i).Key.ToString());
                        }
                    }

                    fileContents.Add(sb.ToString());
                    if (designProperty.beta == 0)
                    {
                        // Shear checks toggle between TRAS and NOTR in the cracking verification
                        // row.
                        if(designProperty.ShearChecks)
                        {
                            fileContents.Add("verifiche NTC " + rareFreq + " NOBL M2 EST+ RATIO TRAS XML");
                        }                        
                        else
                        {
                            fileContents.Add("verifiche NTC " + rareFreq + " NOBL M2 EST+ RATIO NOTR XML");
                        }
                    }
                    else
                    {
                        if (designProperty.ShearChecks)
                        {
                            fileContents.Add("verifiche NTC " + rareFreq + " BLOC M2 EST+ RATIO TRAS XML");
                        }
                        else
                        {
                            fileContents.Add("verifiche NTC " + rareFreq + " BLOC M2 EST+ RATIO NOTR XML");
                        }
                    }
                }
            }
                       
            // Closes the load case block opened by the GAMMA, TETA and casi rows above.
            fileContents.Add("fine");
            fileContents.Add("*----------------------------------------------------------------");
            fileContents.Add(string.Empty);
        }

        #endregion Load Cases Section

        #endregion Private/Protected Methods
    }
}
