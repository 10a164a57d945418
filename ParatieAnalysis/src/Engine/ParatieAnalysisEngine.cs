/*
 * Runs an external three-stage analysis for one design section: for each active design assumption
 * it creates a fresh temporary folder, makes it the process-wide current directory, writes an
 * input file built from the project model, and then starts a pre-processor, a solver and a
 * post-processor in turn. After each stage it checks that the stage's expected output file exists.
 * Execute drives this path. The private Call* methods share the _externalProcess field, so Abort
 * can kill whichever child is running. The static CheckFor* helpers find files by names relative
 * to the current directory, so they only see the right folder while Execute holds it. Apart from
 * the run, static Check*Parameters methods list missing model properties, and GetSummaryFor*
 * methods expose selected properties as name-to-object dictionaries.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using CommunityToolkit.Mvvm.Messaging;
using SolreNix;
using ParatieExceptionCodeEnum = ParatieAnalysis.Exception.ParatieExceptionCodeEnum;
using ParatieAnalysisException = ParatieAnalysis.Exception.ParatieAnalysisException;

#region GE using

using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using Microsoft.Win32;
using ParatieAnalysis.Utils;
using ParatieAnalysis.Input;
using WallElement = ParatiePlusModel.Model.ModelObject.WallElement;


#endregion
namespace ParatieAnalysis.Engine
{
    /// <summary>
    /// An instance keeps state across an Execute call: the current directory, the abort flag, the
    /// running child process and the per-assumption file-name dictionaries. A second Execute
    /// started on the same instance would clear the same dictionaries and replace the same process
    /// field.
    /// </summary>
    public class ParatieAnalysisEngine : IParatieAnalysisEngine
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ParatieAnalysisEngine));

        #region Variables

        /// <summary>
        /// Holds the child process most recently started by CallPreProcessor, CallSolver or
        /// CallPostProcessor. Each call replaces it, and Abort kills it only while it has not
        /// exited.
        /// </summary>
        private Process _externalProcess;
        /// <summary>
        /// Set by Abort and reset at the start of Execute. Execute tests it only after an
        /// assumption's post-processing has succeeded, and raises ABORT_ANALYSIS then.
        /// </summary>
        private bool _abortRequested;
        /// <summary>
        /// Cache behind JustVSP; null until the property is first read.
        /// </summary>
        private bool? _justVSP;

        /// <summary>
        /// Subkey under HKEY_LOCAL_MACHINE read by the constructor to find the temporary base
        /// folder. The next two keys replace it when the process name contains "_demo" or "_vsp".
        /// </summary>
        private const string _registryKey = @"SOFTWARE\ParatiePlus\26";
        private const string _registryKey_demo = @"SOFTWARE\ParatiePlus_demo\26";
        private const string _registryKey_vsp = @"SOFTWARE\ParatiePlus_vsp\26";
        #endregion
        #region USING DLL

        /// <summary>
        /// Native entry point that writes into the supplied StringBuilder. CallSolver puts the
        /// resulting text on the solver's command line.
        /// </summary>
        [DllImport("pwd.dll", EntryPoint = "GETPW")]
        public static extern void GETPW(StringBuilder password);

        #endregion


        /// <summary>
        /// Suffixes appended to the fixed job name. The result and journal names built from them
        /// are stored without a folder, relative to the assumption's temporary folder.
        /// </summary>
        public const string ResultFilePostfix = ".results.xml";
        /// <summary>
        /// Error files looked for, through CheckForPmainErrorFile, when the solver (this suffix) or
        /// the pre-processor (the next suffix) has not produced its expected output.
        /// </summary>
        public const string PmainErrorFilePostfix = ".pmainerr";
        public const string WgenErrorFilePostfix = ".wgenerr";

        public const string JournalFilePostfix = ".jou.xml";


		/// <summary>
		/// Decides once per instance whether the running executable's name contains "_vsp", and
		/// caches the answer in _justVSP. It never returns null, because the first read always
		/// stores true or false.
		/// </summary>
		private bool? JustVSP
		{
			get
			{
				if (!_justVSP.HasValue)
				{
					if (Process.GetCurrentProcess().ProcessName.Contains("_vsp"))
						_justVSP = true;
					else
						_justVSP = false;
				}
				return _justVSP;
			}
		}
		/// <summary>
		/// Creates the empty per-assumption dictionaries and picks a registry key by process name.
		/// A name containing "_demo" wins over "_vsp"; otherwise the default key is used.
		/// </summary>
		public ParatieAnalysisEngine()
        {
            InputFileName = new Dictionary<int, string>();
            OutputFileName = new Dictionary<int, string>();
            JournalFileName = new Dictionary<int, string>();
            TemporaryFolderPath = new Dictionary<int, string>();

			RegistryKey pmKey = Registry.LocalMachine.OpenSubKey(_registryKey);
			if (Process.GetCurrentProcess().ProcessName.Contains("_demo"))
				pmKey = Registry.LocalMachine.OpenSubKey(_registryKey_demo);
			else if (JustVSP == true)
				pmKey = Registry.LocalMachine.OpenSubKey(_registryKey_vsp);

			// A missing key leaves the setting untouched. When the key exists but the value is
			// absent or not a string, the `as string` cast stores null.
			if (pmKey != null)
			{
				object registryValue = pmKey.GetValue("TemporaryBaseFolder");
				// Shared static setting that every folder path in this class is combined from. A
				// null here makes Path.Combine throw at the first folder operation.
				ParatieAnalysis.Settings.SettingsManager.TemporaryBaseFolder = registryValue as string;
			}

		}



        #region Properties

        /// <summary>
        /// Gets or sets the temporary folder.
        /// </summary>
        /// <value>The temporary folder.</value>
        public Dictionary<int, string> TemporaryFolderPath { get; set; }
        /// <summary>
        /// Gets or sets the name of the input file.
        /// </summary>
        /// <value>The name of the input file.</value>
        public Dictionary<int, string> InputFileName { get; set; }

        /// <summary>
        /// Gets or sets the name of the output file.
        /// </summary>
        /// <value>The name of the output file.</value>
        public Dictionary<int, string> OutputFileName { get; set; }

        /// <summary>
        /// Gets or sets the name of the journal file.
        /// </summary>
        /// <value>The name of the journal file.</value>
        public Dictionary<int, string> JournalFileName { get; set; }

        #endregion
        /// <summary>
        /// Set by Execute to the section being analysed. CreateElementFromProject reads it for its
        /// fixed-support test instead of its own parameter, so that test only sees the right
        /// section when called through Execute.
        /// </summary>
        public DesignSection CurrentDesignSection { get; set; }

        #region Overrides of ParatieAnalysisEngine

        /// <summary>
        /// Executes the specified version.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="project">The project.</param>
        /// <param name="designSection">The design section.</param>
        /// <param name="emptyTemporaryFolder">if set to <c>true</c> [empty temporary folder].</param>
        /// <param name="seepagePressures">The seepage pressures.</param>
        public void Execute(string version, Project project, DesignSection designSection, bool emptyTemporaryFolder, SeepagePressures seepagePressures = null)
        {
            //clean the log
            WeakReferenceMessenger.Default.Send(new Utils.ClearLogMessage());

            // Clearing the flag here means an Abort issued before this call has no effect on the
            // new run.
            _abortRequested = false;
            LogService.Instance.Log(LogType.SYSTEM, "Paratie Analysis starts " + DateTime.Now.ToShortTimeString());
            CurrentDesignSection = designSection;
            // Saved so the finally block can restore it, because every assumption changes the
            // process-wide current directory.
            string savedWorkingDirectory = Directory.GetCurrentDirectory();
            // These three are cleared because the Add calls below would throw on an Id left from
            // an earlier run. TemporaryFolderPath is not cleared: old entries survive, and
            // repeated Ids are overwritten through the indexer.
            InputFileName.Clear();
            OutputFileName.Clear();
            JournalFileName.Clear();

            // Emptying happens before any folder for this run is created, so it only removes
            // leftovers from earlier runs.
            if (emptyTemporaryFolder)
                EmptyParatieTemporaryFolder();

            // The folder base name starts from the section Id, and each assumption appends its own
            // Id. For example, section 12 with assumption 3 gives "12_3" before
            // CreateTemporaryFolder adds its time suffix.
            string projectNameEx = designSection.Id.ToString();

            //List analysis for each design ass
            List<DesignAssumption> activeAssumptionList = DesignAssumptionUtils.GetActiveDesignAssumptionsList(designSection);

            #region Check Stage names
            // Everything in this try shares the handlers below. A ParatieAnalysisException is
            // logged by its code and rethrown, any other exception becomes UNSPECIFIED_EXCEPTION,
            // and the finally block restores the working directory on every path.
            try
            {
                // Compares every stage with each later one, using ordinal, case-sensitive string
                // equality. The first duplicate name shows a message box and stops the whole run
                // before any folder or file is created.
                for (int i = 0; i < designSection.StageList.Count; i++)
                {
                    for (int j = i + 1; j < designSection.StageList.Count; j++)
                    {
                        if (designSection.StageList[i].Name == designSection.StageList[j].Name)
                        {
                            System.Windows.MessageBox.Show(ParatiePlusLocalization.AnalysisRes.AnalysisStageError_Message, ParatiePlusLocalization.AnalysisRes.AnalysisStageError_Caption, MessageBoxButton.OK);
                            // Thrown inside the try, so it reaches the ParatieAnalysisException
                            // handler and is logged as "Analysis aborted".
                            throw new ParatieAnalysisException(ParatieExceptionCodeEnum.ABORT_ANALYSIS);
                        }
                    }

                }
                #endregion
                // Assumptions run one after another. A failure in any of them ends the loop, but
                // files and dictionary entries from earlier assumptions stay in place.
                foreach (DesignAssumption designAssumption in activeAssumptionList)
                {
                    string projectName = projectNameEx;

                    if (designAssumption != null)
                    {
                        projectName = projectName + "_" + designAssumption.Id.ToString();
                    }
                    int id = designAssumption.Id;
                    string projectFolderPath = CreateTemporaryFolder(projectName);
                    // Recorded before any stage can fail, so the folder of a failed assumption is
                    // still known afterwards.
                    TemporaryFolderPath[id] = projectFolderPath;
                    // From here every relative name (input, kbd, error and result files) resolves
                    // inside this assumption's folder. The child processes start without a
                    // WorkingDirectory, so they also run here.
                    Directory.SetCurrentDirectory(projectFolderPath);

                    LogService.Instance.Log(LogType.SYSTEM, "Generating paratie input file in " + projectFolderPath);
                    // Every assumption uses the same fixed job name. This works only because each
                    // assumption has its own folder.
                    projectName = "ParatiePlus";
                    string inputFilePath;
                    
                    
                    inputFilePath = GenerateParatieInputFile(version, projectName, project, designSection, designAssumption, seepagePressures);
                    

                    // Stored as bare file names, for example the job name plus ".results.xml". A
                    // reader must combine them with TemporaryFolderPath[id].
                    string outputFilePath = projectName + ResultFilePostfix;
                    string journalFilePath = projectName + JournalFilePostfix;

                    // Add throws if two active assumptions share an Id. The general catch then
                    // turns that ArgumentException into UNSPECIFIED_EXCEPTION.
                    InputFileName.Add(id, inputFilePath);
                    OutputFileName.Add(id, outputFilePath);
                    JournalFileName.Add(id, journalFilePath);

                    // Written just before the pre-processor runs. The pre-processor's argument
                    // string names the job followed by the word kbd.
                    CreateKBDFile(projectName);

                    LogService.Instance.Log(LogType.SYSTEM, "Call PARATIE pre-processor");
                    CallPreProcessor(inputFilePath, projectName);

                    //check if a solution phase input has been given
                    bool haveToSolve = CheckForSolutionPhaseInput(projectName);

                    // The pre-processor's success is judged only by whether the solution-phase
                    // input file exists; its exit code is never read. On failure, its error file,
                    // if present, is shown to the user before the run is aborted.
                    if (!haveToSolve)
                    {
                        if (CheckForPmainErrorFile(projectName, WgenErrorFilePostfix))
                        {

                            // The name is relative, so the file is read from the assumption
                            // folder, which is still current.
                            using (StreamReader sr = File.OpenText(projectName + WgenErrorFilePostfix))
                            {
                                // Each line loses its leading digits and spaces before it is
                                // shown; see ReadPmainErrorFile.
                                string ErrorString = ReadPmainErrorFile(sr);

                                MessageBox.Show(ErrorString, ParatiePlusLocalization.GlobalRes.MessageBox_Warning + " - " + ParatiePlusLocalization.AnalysisRes.AnalysisWgenError_Caption, MessageBoxButton.OK);
                            }

                        }

                        // Raised whether or not an error file was found and shown.
                        throw new ParatieAnalysisException(ParatieExceptionCodeEnum.PREPROCESS_FILE_NOT_FOUND);
                    }

                    LogService.Instance.Log(LogType.SYSTEM, "Call PARATIE solver");

                    CallSolver(inputFilePath, projectName);

                    //check if it has computed the polygon
                    bool correctlyComputed = CheckForBinaryResults(projectName);
                    // The solver's success is judged by the binary results file. When the solver's
                    // error file exists, it is shown the same way as the pre-processor's.
                    if (!correctlyComputed)
                    {
                        if (CheckForPmainErrorFile(projectName, PmainErrorFilePostfix))
                        {

                            using (StreamReader sr = File.OpenText(projectName + PmainErrorFilePostfix))
                            {
                            	string ErrorString = ReadPmainErrorFile(sr);

                            	MessageBox.Show(ErrorString, ParatiePlusLocalization.GlobalRes.MessageBox_Warning + " - " + ParatiePlusLocalization.AnalysisRes.AnalysisPmainError_Caption, MessageBoxButton.OK);
                            }

                        }

                        throw new ParatieAnalysisException(ParatieExceptionCodeEnum.SOLVER_FILE_NOT_FOUND);
                    }
                    LogService.Instance.Log(LogType.SYSTEM, "Call PARATIE post-processor");

                    CallPostProcessor(inputFilePath, projectName);

                    //check if it has computed the solutions
                    bool correctlyPostProcessed = CheckForTabulatedResults(projectName);
                    // No error file is read for the post-processor. A missing tabulated results
                    // file simply raises POSTPROCESS_FILE_NOT_FOUND.
                    if (!correctlyPostProcessed)
                    {
                        throw new ParatieAnalysisException(ParatieExceptionCodeEnum.POSTPROCESS_FILE_NOT_FOUND);
                    }

                    // Tested only after an assumption completes all three stages, so an Abort
                    // stops the run before the next assumption. If Abort killed a child, whichever
                    // output check fails first raises its own code instead.
                    if (_abortRequested)
                    {
                        throw new ParatieAnalysisException(ParatieExceptionCodeEnum.ABORT_ANALYSIS);
                    }
                }
            }
            catch (ParatieAnalysisException exception)
            {
                // This clause must stay ahead of the general one. Otherwise a
                // ParatieAnalysisException would be rewrapped as UNSPECIFIED_EXCEPTION.
                Logger.Error("error during analysis", exception);
                // the analysis failed
                switch (exception.Code)
                {
                    case ParatieExceptionCodeEnum.POSTPROCESS_FILE_NOT_FOUND:
                        LogService.Instance.Log(LogType.SYSTEM, "Post-process file not created");
                        break;
                    case ParatieExceptionCodeEnum.ABORT_ANALYSIS:
                        LogService.Instance.Log(LogType.SYSTEM, "Analysis aborted");
                        break;

                    case ParatieExceptionCodeEnum.PREPROCESS_FILE_NOT_FOUND:
                        LogService.Instance.Log(LogType.SYSTEM, "Pre-process file not found");
                        break;

                    case ParatieExceptionCodeEnum.SOLVER_FILE_NOT_FOUND:
                        LogService.Instance.Log(LogType.SYSTEM, "Solver file not found");
                        break;

                    case ParatieExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE:
                        LogService.Instance.Log(LogType.SYSTEM, "Temporary folder is not accessible");
                        break;

                    case ParatieExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES:
                        LogService.Instance.Log(LogType.SYSTEM, "Unable to create temporary files");
                        break;

                    case ParatieExceptionCodeEnum.UNSPECIFIED_EXCEPTION:
                        LogService.Instance.Log(LogType.SYSTEM, "Unexpected error");
                        break;
                    case ParatieExceptionCodeEnum.BAD_DATA_IN_PARATIE_ANALYSIS_INPUT_DATA:
                        LogService.Instance.Log(LogType.SYSTEM, "Bad data in Paratie interface, submit this to assistance");
                        break;
                    case ParatieExceptionCodeEnum.NOT_ENOUGH_DATA_FOR_PARATIE_ANALYSIS:
                        LogService.Instance.Log(LogType.SYSTEM, "Not enough data to run Paratie (e.g. wall data missing)");
                        break;
                }
                // The same exception object is rethrown, so callers can still read its code. Codes
                // without a case above are rethrown without a log line.
                throw exception;
            }
            catch (System.Exception ex)
            {
                Logger.Error("error during analysis", ex);
                LogService.Instance.Log(LogType.SYSTEM, "Unexpected error");
                // Wraps any other failure, for example from Directory calls, message boxes or
                // duplicate Ids, and keeps the original as the inner exception.
                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.UNSPECIFIED_EXCEPTION, ex);
            }
            finally
            {
                // Restores the directory captured before the loop even when an assumption throws.
                // The temporary folders themselves are left on disk.
                Directory.SetCurrentDirectory(savedWorkingDirectory);
            }
        }
        /// <summary>
        /// Reads the PMAIN error file.
        /// </summary>
        /// <param name="sr">The sr.</param>
        /// <returns></returns>
        public static string ReadPmainErrorFile(StreamReader sr)
        {
            //read the error
            string errorString = String.Empty;
            string currLine;
			// Leading digits and spaces are stripped from each line, so "  12 Node missing   "
			// becomes "Node missing". TrimStart is greedy over the whole set, so "3 5 elements"
			// becomes "elements".
			char[] numericChars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', ' ' };
			// Reads to the end of the stream. Blank and whitespace-only lines are dropped, and the
			// rest are joined with "\n", so a file of only blank lines yields an empty string.
			while ((currLine = sr.ReadLine()) != null)
            {
                currLine = currLine.TrimEnd();
                if (currLine.Length == 0)
                    continue;

                // The separator goes before every line except the first, so the result has no
                // trailing newline.
                if (errorString.Length > 0)
                    errorString += "\n";
                currLine = currLine.TrimStart(numericChars);
                errorString += currLine;

            }

            return errorString;
        }



        /// <summary>
        /// Gets the summary.
        /// </summary>
        /// <param name="modelObject">The model object.</param>
        /// <param name="project"></param>
        /// <returns></returns>
        public List<string> GetSummary(BaseModelObject modelObject, Project project)
        {
            // Every call throws NotImplementedException. Summaries are available only through the
            // static GetSummaryFor* methods.
            throw new NotImplementedException("Get Summary not implemented");
        }

        /// <summary>
        /// Checks for complete or incomplete object.
        /// </summary>
        /// <param name="modelObject">The model object.</param>
        /// <param name="project"></param>
        /// <returns></returns>
        public List<string> Check(BaseModelObject modelObject, Project project)
        {
            // Dispatches on the runtime type, and the first matching test wins. Any other object,
            // including null, yields an empty list, which callers read as nothing missing.
            if (modelObject is WallElement)
                return CheckWallElementParameters(modelObject as WallElement);
            if (modelObject is Wall)
                return CheckWallParameters(modelObject as Wall);
            if (modelObject is Soil)
                return CheckSoilParameters(modelObject as Soil);
            if (modelObject is SoilLayer)
                return CheckSoilLayerParameter(modelObject as SoilLayer);
            if (modelObject is TieBack)
                return CheckTieBackParameters(modelObject as TieBack);
            return new List<string>();
        }

        /// <summary>
        /// Raises the abort flag and kills the currently held child if it is still running. Any
        /// error, such as the process exiting between the HasExited test and Kill, is logged and
        /// swallowed, so Abort itself does not throw.
        /// </summary>
        public void Abort()
        {
            try
            {
                _abortRequested = true;
                if (_externalProcess != null && !_externalProcess.HasExited)
                    _externalProcess.Kill();
            }
            catch (System.Exception e)
            {
                Logger.Error("Error during analysis abort", e);
            }
        }
        #endregion
        /// <summary>
        /// Empties the fue temporary folder.
        /// </summary>
        public void EmptyParatieTemporaryFolder()
        {
            // Only the shared subfolder under the configured base folder is emptied. A missing
            // folder is not an error.
            string fuTempPath = Path.Combine(ParatieAnalysis.Settings.SettingsManager.TemporaryBaseFolder, ParatieAnalysis.Settings.SettingsManager.TemporaryParatieSubFolder);
            if (!Directory.Exists(fuTempPath))
                return;
            DirectoryInfo di = new DirectoryInfo(fuTempPath);
            try
            {
                // Files are deleted first, then subfolders recursively. A failure in either stage
                // raises TEMPORARY_FOLDER_INACCESSIBLE, and anything already deleted stays
                // deleted.
                foreach (FileInfo file in di.GetFiles())
                    file.Delete();
            }
            catch (System.Exception exception)
            {
                Logger.Error("cannot delete the temporary file", exception);
                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, exception);
            }
            try
            {
                foreach (DirectoryInfo subDir in di.GetDirectories())
                    subDir.Delete(true);
            }
            catch (System.Exception exception)
            {
                Logger.Error("cannot delete the temporary folder", exception);


                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, exception);
            }
        }

        #region Check Input model

        /// <summary>
        /// Checks the wall parameters.
        /// </summary>
        /// <param name="wall">The wall.</param>
        /// <returns></returns>
        public static List<string> CheckWallParameters(Wall wall)
        {
            var checkPropertyList = new List<string>();

            // A property counts as missing when its wrapper object is null or its Value is null.
            // The result holds "Type.Property" keys, and an empty list means the wall is complete.
            if (wall.Name == null || wall.Name == string.Empty)
                checkPropertyList.Add("Wall.Name");
            if (wall.X == null || wall.X.Value == null)
                checkPropertyList.Add("Wall.X");
            if (wall.ExitCosine == null || wall.ExitCosine.Value == null)
                checkPropertyList.Add("Wall.ExitCosine");
            return checkPropertyList;
        }


        public static List<string> CheckSoilParameters(Soil soil)
        {
            var checkPropertyList = new List<string>();

            // For a soil only the name is checked here. Its numeric parameters are checked per
            // layer by CheckSoilLayerParameter.
            if (soil.Name == null || soil.Name == string.Empty)
                checkPropertyList.Add("Soil.Name");
            return checkPropertyList;
        }


        public static List<string> CheckSoilLayerParameter(SoilLayer soilLayer)
        {
            // Validates the soil the layer points to, not the layer itself, so every key in this
            // list starts with "Soil.".
            Soil soil = soilLayer.Soil;
            var checkPropertyList = new List<string>();
            if (soil.InitialStressK0nc == null || soil.InitialStressK0nc.Value == null)
                checkPropertyList.Add("Soil.InitialStressK0nc");
            if (soil.InitialStressNocr == null || soil.InitialStressNocr.Value == null)
                checkPropertyList.Add("Soil.InitialStressNocr");
            if (soil.UnitWeightGammaDry == null || soil.UnitWeightGammaDry.Value == null)
                checkPropertyList.Add("Soil.UnitWeightGammaDry");
            if (soil.UnitWeightGammaSat == null || soil.UnitWeightGammaSat.Value == null)
                checkPropertyList.Add("Soil.UnitWeightGammaSat");
            if (soil.PermeabilityKz == null || soil.PermeabilityKz.Value == null)
                checkPropertyList.Add("Soil.PermeabilityKz");

            // Any behaviour other than CLAY is checked with the Mohr-Coulomb parameters.
            if (soil.Behaviour == SoilBehaviourEnum.CLAY)
            {
                if (soil.ResistanceClayFiCV == null || soil.ResistanceClayFiCV.Value == null)
                    checkPropertyList.Add("Soil.ResistanceClayFiCV");
                if (soil.ResistanceClayThrustKacv == null || soil.ResistanceClayThrustKacv.Value == null)
                    checkPropertyList.Add("Soil.ResistanceClayThrustKacv");
                if (soil.ResistanceClayThrustKpcv == null || soil.ResistanceClayThrustKpcv.Value == null)
                    checkPropertyList.Add("Soil.ResistanceClayThrustKpcv");
                if (soil.ResistanceClayFiP == null || soil.ResistanceClayFiP.Value == null)
                    checkPropertyList.Add("Soil.ResistanceClayFiP");
                if (soil.ResistanceClayThrustKap == null || soil.ResistanceClayThrustKap.Value == null)
                    checkPropertyList.Add("Soil.ResistanceClayThrustKap");
                if (soil.ResistanceClayThrustKpp == null || soil.ResistanceClayThrustKpp.Value == null)
                    checkPropertyList.Add("Soil.ResistanceClayThrustKpp");
                if (soil.ResistanceClaySu == null || soil.ResistanceClaySu.Value == null)
                    checkPropertyList.Add("Soil.ResistanceClaySu");
                if (soil.ResistanceClaySuGradient == null || soil.ResistanceClaySuGradient.Value == null)
                    checkPropertyList.Add("Soil.ResistanceClaySuGradient");
                if (soil.ResistanceClayAppCohe == null || soil.ResistanceClayAppCohe.Value == null)
                    checkPropertyList.Add("Soil.ResistanceClayAppCohe");
                if (soil.ResistanceClayAppCoheGradient == null || soil.ResistanceClayAppCoheGradient.Value == null)
                    checkPropertyList.Add("Soil.ResistanceClayAppCoheGradient");

            }
            else
            {
                if (soil.ResistanceMohrCoulombC == null || soil.ResistanceMohrCoulombC.Value == null)
                    checkPropertyList.Add("Soil.ResistanceMohrCoulombC");
                if (soil.ResistanceWallAdhesion == null || soil.ResistanceWallAdhesion.Value == null)
                    checkPropertyList.Add("Soil.ResistanceWallAdhesion");
                if (soil.ResistanceMohrCoulombFi == null || soil.ResistanceMohrCoulombFi.Value == null)
                    checkPropertyList.Add("Soil.ResistanceMohrCoulombFi");
            }

            // Elastic checks depend on the chosen model. Alpha_up and Alpha_down are required for
            // both modulus models but not for Winkler constants, and any other enum value adds
            // nothing.
            switch (soil.ElasticProperty)
            {
                case SoilElasticPropertyEnum.CONSTANT_MODULI:
                    if (soil.ElasticConstantEvc == null || soil.ElasticConstantEvc.Value == null)
                        checkPropertyList.Add("Soil.ElasticConstantEvc");
                    if (soil.ElasticConstantEur == null || soil.ElasticConstantEur.Value == null)
                        checkPropertyList.Add("Soil.ElasticConstantEur");
                    if (soil.Alpha_up == null || soil.Alpha_up.Value == null)
                        checkPropertyList.Add("Soil.Alpha_up");
                    if (soil.Alpha_down == null || soil.Alpha_down.Value == null)
                        checkPropertyList.Add("Soil.Alpha_down");
                    break;
                case SoilElasticPropertyEnum.VARIABLE_MODULI:
                    if (soil.ElasticVariableRvc == null || soil.ElasticVariableRvc.Value == null)
                        checkPropertyList.Add("Soil.ElasticVariableRvc");
                    if (soil.ElasticVariableRurRvc == null || soil.ElasticVariableRurRvc.Value == null)
                        checkPropertyList.Add("Soil.ElasticVariableRurRvc");
                    if (soil.ElasticVariableAv == null || soil.ElasticVariableAv.Value == null)
                        checkPropertyList.Add("Soil.ElasticVariableAv");
                    if (soil.ElasticVariableAh == null || soil.ElasticVariableAh.Value == null)
                        checkPropertyList.Add("Soil.ElasticVariableAh");
                    if (soil.ElasticVariablePa == null || soil.ElasticVariablePa.Value == null)
                        checkPropertyList.Add("Soil.ElasticVariablePa");
                    if (soil.ElasticVariableExp == null || soil.ElasticVariableExp.Value == null)
                        checkPropertyList.Add("Soil.ElasticVariableExp");
                    if (soil.Alpha_up == null || soil.Alpha_up.Value == null)
                        checkPropertyList.Add("Soil.Alpha_up");
                    if (soil.Alpha_down == null || soil.Alpha_down.Value == null)
                        checkPropertyList.Add("Soil.Alpha_down");
                    break;
                case SoilElasticPropertyEnum.WINKLER_CONSTANTS:
                    if (soil.ElasticWinklerKvc == null || soil.ElasticWinklerKvc.Value == null)
                        checkPropertyList.Add("Soil.ElasticWinklerKvc");
                    if (soil.ElasticWinklerKur == null || soil.ElasticWinklerKur.Value == null)
                        checkPropertyList.Add("Soil.ElasticWinklerKur");
                    break;
            }
            return checkPropertyList;
        }


        public static List<string> CheckWallElementParameters(WallElement wallElement)
        {
            var checkPropertyList = new List<string>();
            // The Z check is reported under the key "WallElement.ZMax", so callers matching keys
            // must use that string.
            if (wallElement.Name == null || wallElement.Name == string.Empty)
                checkPropertyList.Add("WallElement.Name");
            if (wallElement.ZMin == null || wallElement.ZMin.Value == null)
                checkPropertyList.Add("WallElement.ZMin");
            if (wallElement.Z == null || wallElement.Z.Value == null)
                checkPropertyList.Add("WallElement.ZMax");
            // The section sub-checks run only when a section exists, so a null section produces
            // one entry instead of three.
            if (wallElement.Section == null)
                checkPropertyList.Add("WallElement.Section");
            else
            {
                // The material counts as missing when it is null or its Name equals string.Empty.
                if (wallElement.Section.ConcreteMaterial == null || wallElement.Section.ConcreteMaterial.Name == string.Empty)
                    checkPropertyList.Add("WallElement.Section.ConcreteMaterial");
                if (wallElement.Section.ConcreteThickness == null || wallElement.Section.ConcreteThickness.Value == null)
                    checkPropertyList.Add("WallElement.Section.ConcreteThickness");
            }
            return checkPropertyList;
        }



        public static List<string> CheckTieBackParameters(TieBack tieBack)
        {
            var checkPropertyList = new List<string>();
            // Same pattern as for wall elements: the name is checked, then Z is checked against
            // its wrapper and Value.
            if (tieBack.Name == null || tieBack.Name == string.Empty)
                checkPropertyList.Add("TieBack.Name");
            if (tieBack.Z == null || tieBack.Z.Value == null)
                checkPropertyList.Add("TieBack.Z");
            // As for wall elements, the strand material and area are checked only when a section
            // exists.
            if (tieBack.Section == null)
                checkPropertyList.Add("TieBack.Section");
            else
            {
                if (tieBack.Section.StrandRebarMaterial == null || tieBack.Section.StrandRebarMaterial.Name == string.Empty)
                    checkPropertyList.Add("TieBack.Section.StrandRebarMaterial");
                if (tieBack.Section.StrandArea == null || tieBack.Section.StrandArea.Value == null)
                    checkPropertyList.Add("TieBack.Section.StrandArea");
            }
            // PreStress, UltimateLoad and HorizontalSpacing are required whatever the section
            // holds.
            if (tieBack.PreStress == null || tieBack.PreStress.Value == null)
                checkPropertyList.Add("TieBack.PreStress");
            if (tieBack.UltimateLoad == null || tieBack.UltimateLoad.Value == null)
                checkPropertyList.Add("TieBack.UltimateLoad");
            if (tieBack.HorizontalSpacing == null || tieBack.HorizontalSpacing.Value == null)
                checkPropertyList.Add("TieBack.HorizontalSpacing");
            return checkPropertyList;
        }

        #endregion

        #region input model

        /// <summary>
        /// Gets the summary for wall.
        /// </summary>
        /// <param name="wall">The wall.</param>
        /// <returns></returns>
        public static Dictionary<string, object> GetSummaryForWall(Wall wall)
        {
            // Values are the property objects themselves, not their unwrapped values, so unset
            // properties appear as null entries. The keys carry a "Wall." prefix.
            return new Dictionary<string, object>
                   {
                       {"Wall.Name", wall.Name}, 
                       {"Wall.X", wall.X}, 
                       {"Wall.ExitCosine", wall.ExitCosine}
                   };
        }

        /// <summary>
        /// Keys here are unprefixed property names, unlike the wall, wall-element and tie-back
        /// summaries. The behaviour and elastic-model branches mirror CheckSoilLayerParameter, so
        /// the summary lists the same properties that check validates.
        /// </summary>
        public static Dictionary<string, object> GetSummaryForSoil(Soil soil)
        {
            var listToReturn = new Dictionary<string, object>();
            listToReturn.Add("Name", soil.Name);
            listToReturn.Add("InitialStressK0nc", soil.InitialStressK0nc);
            listToReturn.Add("InitialStressNocr", soil.InitialStressNocr);
            listToReturn.Add("UnitWeightGammaDry", soil.UnitWeightGammaDry);
            listToReturn.Add("UnitWeightGammaSat", soil.UnitWeightGammaSat);
            listToReturn.Add("PermeabilityKz", soil.PermeabilityKz);
            if (soil.Behaviour == SoilBehaviourEnum.CLAY)
            {
                listToReturn.Add("ResistanceClayFiCV", soil.ResistanceClayFiCV);
                listToReturn.Add("ResistanceClayThrustKacv", soil.ResistanceClayThrustKacv);
                listToReturn.Add("ResistanceClayThrustKpcv", soil.ResistanceClayThrustKpcv);
                listToReturn.Add("ResistanceClayFiP", soil.ResistanceClayFiP);
                listToReturn.Add("ResistanceClayThrustKap", soil.ResistanceClayThrustKap);
                listToReturn.Add("ResistanceClayThrustKpp", soil.ResistanceClayThrustKpp);
                listToReturn.Add("ResistanceClaySu", soil.ResistanceClaySu);
                listToReturn.Add("ResistanceClaySuGradient", soil.ResistanceClaySuGradient);
                listToReturn.Add("ResistanceClayAppCohe", soil.ResistanceClayAppCohe);
                listToReturn.Add("ResistanceClayAppCoheGradient", soil.ResistanceClayAppCoheGradient);
            }
            else
            {
                listToReturn.Add("ResistanceMohrCoulombC", soil.ResistanceMohrCoulombC);
                listToReturn.Add("ResistanceWallAdhesion", soil.ResistanceWallAdhesion);
                listToReturn.Add("ResistanceMohrCoulombFi", soil.ResistanceMohrCoulombFi);
            }
            // Alpha_up and Alpha_down appear under both modulus models. Only one case runs, so Add
            // never meets a repeated key.
            switch (soil.ElasticProperty)
            {
                case SoilElasticPropertyEnum.CONSTANT_MODULI:
                    listToReturn.Add("ElasticConstantEvc", soil.ElasticConstantEvc);
                    listToReturn.Add("ElasticConstantEur", soil.ElasticConstantEur);
                    listToReturn.Add("Alpha_up", soil.Alpha_up);
                    listToReturn.Add("Alpha_down", soil.Alpha_down);
                    break;
                case SoilElasticPropertyEnum.VARIABLE_MODULI:
                    listToReturn.Add("ElasticVariableRvc", soil.ElasticVariableRvc);
                    listToReturn.Add("ElasticVariableRurRvc", soil.ElasticVariableRurRvc);
                    listToReturn.Add("ElasticVariableAv", soil.ElasticVariableAv);
                    listToReturn.Add("ElasticVariableAh", soil.ElasticVariableAh);
                    listToReturn.Add("ElasticVariablePa", soil.ElasticVariablePa);
                    listToReturn.Add("ElasticVariableExp", soil.ElasticVariableExp);
                    listToReturn.Add("Alpha_up", soil.Alpha_up);
                    listToReturn.Add("Alpha_down", soil.Alpha_down);
                    break;
                case SoilElasticPropertyEnum.WINKLER_CONSTANTS:
                    listToReturn.Add("ElasticWinklerKvc", soil.ElasticWinklerKvc);
                    listToReturn.Add("ElasticWinklerKur", soil.ElasticWinklerKur);
                    break;
            }
            return listToReturn;
        }

        /// <summary>
        /// Seepage view: the name plus both permeabilities, present whatever the soil's behaviour.
        /// </summary>
        public static Dictionary<string, object> GetSeepageSummaryForSoil(Soil soil)
        {
            return new Dictionary<string, object>
                   {
                       {"Name", soil.Name},
                       {"PermeabilityKx", soil.PermeabilityKx},
                       {"PermeabilityKz", soil.PermeabilityKz}
                   };
        }

        /// <summary>
        /// Slope-stability view with only the name, both unit weights and strength values. Clay
        /// soils list four clay resistance properties; all others list the two Mohr-Coulomb ones.
        /// </summary>
        public static Dictionary<string, object> GetSlopeStabilitySummaryForSoil(Soil soil)
        {
            var listToReturn = new Dictionary<string, object>();
            listToReturn.Add("Name", soil.Name);
            listToReturn.Add("UnitWeightGammaDry", soil.UnitWeightGammaDry);
            listToReturn.Add("UnitWeightGammaSat", soil.UnitWeightGammaSat);
            if (soil.Behaviour == SoilBehaviourEnum.CLAY)
            {
                listToReturn.Add("ResistanceClayFiCV", soil.ResistanceClayFiCV);
                listToReturn.Add("ResistanceClayFiP", soil.ResistanceClayFiP);
                listToReturn.Add("ResistanceClaySu", soil.ResistanceClaySu);
                listToReturn.Add("ResistanceClaySuGradient", soil.ResistanceClaySuGradient);
            }
            else
            {
                listToReturn.Add("ResistanceMohrCoulombC", soil.ResistanceMohrCoulombC);
                listToReturn.Add("ResistanceMohrCoulombFi", soil.ResistanceMohrCoulombFi);
            }

            return listToReturn;

        }
        /// <summary>
        /// Gets the summary for soil.
        /// </summary>
        /// <param name="soilLayer">The soil.</param>
        /// <returns></returns>
        public static Dictionary<string, object> GetSummaryForSoilLayer(SoilLayer soilLayer)
        {
            // Only the layer's Ocr is reported; the soil behind the layer has its own summaries.
            return new Dictionary<string, object>
                   {
                       {"SoilLayer.Ocr", soilLayer.Ocr}
                   };
        }

        /// <summary>
        /// Gets the summary for wall element.
        /// </summary>
        /// <param name="wallElement">The wall element.</param>
        /// <returns></returns>
        public static Dictionary<string, object> GetSummaryForWallElement(WallElement wallElement)
        {
            // Includes the top and bottom support flags and the slave-node connection. The Section
            // entry holds the section object itself, which GetSummaryForWallSection can list.
            return new Dictionary<string, object>
                   {
                       {"WallElement.Name", wallElement.Name}, 
                       {"WallElement.Zmin", wallElement.ZMin},
                       {"WallElement.Z", wallElement.Z},
                       {"WallElement.Section", wallElement.Section},
                       {"WallElement.IsTopLevelFixed", wallElement.IsTopLevelFixed},
                       {"WallElement.IsTopLevelPinned", wallElement.IsTopLevelPinned},
                       {"WallElement.IsBottomLevelFixed", wallElement.IsBottomLevelFixed},
                       {"WallElement.IsBottomLevelPinned", wallElement.IsBottomLevelPinned}, 
                       {"WallElement.IsConnectedToSlaveNode", wallElement.IsConnectedToSlaveNode}
                   };
        }

        /// <summary>
        /// Gets the summary for tie back.
        /// </summary>
        /// <param name="tieBack">The tie back.</param>
        /// <returns></returns>
        public static Dictionary<string, object> GetSummaryForTieBack(TieBack tieBack)
        {
            // The key "TieBack.LfixPercent" maps to the LfixPercentage property, so key and
            // property names differ here.
            return new Dictionary<string, object>
                   {
                       {"TieBack.Name", tieBack.Name},
                       {"TieBack.Z", tieBack.Z}, 
                       {"TieBack.Section", tieBack.Section},
                       {"TieBack.PreStress", tieBack.PreStress},
                       {"TieBack.UltimateLoad", tieBack.UltimateLoad},
                       {"TieBack.IsConnectedToSlaveNode", tieBack.IsConnectedToSlaveNode},
                       {"TieBack.HorizontalSpacing", tieBack.HorizontalSpacing},
                       {"TieBack.LfixPercent", tieBack.LfixPercentage},
                       {"TieBack.BondLength", tieBack.BondLength},
                       {"TieBack.FreeLength", tieBack.FreeLength},
                       {"TieBack.Angle", tieBack.Angle}

                   };
        }

        /// <summary>
        /// Gets the summary for wall section.
        /// </summary>
        /// <param name="wallSection">The wall section.</param>
        /// <returns></returns>
        public static Dictionary<string, object> GetSummaryForWallSection(GeneralSection wallSection)
        {
            // Only the concrete material is exposed for a wall section.
            return new Dictionary<string, object>
                   {
                       {"WallSection.ConcreteMaterial", wallSection.ConcreteMaterial}
                   };
        }

        /// <summary>
        /// Gets the summary for tie back section.
        /// </summary>
        /// <param name="tieBackSection">The tie back section.</param>
        /// <returns></returns>
        public static Dictionary<string, object> GetSummaryForTieBackSection(TieBackSection tieBackSection)
        {
            // Both entries hold the section's objects, not unwrapped values.
            return new Dictionary<string, object>
                   {
                       {"TieBackSection.StrandArea", tieBackSection.StrandArea},
                       {"TieBackSection.StrandRebarMaterial", tieBackSection.StrandRebarMaterial}
                   };
        }

        #endregion
        #region private methods

        /// <summary>
        /// Cleans the input.
        /// </summary>
        /// <param name="strIn">The STR in.</param>
        /// <returns></returns>


        private static string CleanInput(string strIn)
        {
            // Replace invalid characters with empty strings.
            return System.Text.RegularExpressions.Regex.Replace(strIn, @"[^\w\.@-]", string.Empty);
        }

        /// <summary>
        /// Creates the temporary folder.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <returns></returns>
        private string CreateTemporaryFolder(String projectName)
        {
            // Same base path as EmptyParatieTemporaryFolder, so emptying that folder removes the
            // folders created here.
            string fuTempPath = Path.Combine(ParatieAnalysis.Settings.SettingsManager.TemporaryBaseFolder, ParatieAnalysis.Settings.SettingsManager.TemporaryParatieSubFolder);
            LogService.Instance.Log(LogType.SYSTEM, "Creating temporary folder for analysis filed in " + fuTempPath);

            //someone has destroyed the folder
            if (!Directory.Exists(fuTempPath))
            {
                // The shared folder is recreated if it is missing. A creation failure maps to
                // TEMPORARY_FOLDER_INACCESSIBLE.
                try
                {
                    Directory.CreateDirectory(fuTempPath);
                }
                catch (System.Exception exception)
                {
                    Logger.Error("cannot create temporary folder", exception);

                    throw new ParatieAnalysisException(ParatieExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, exception);
                }
            }

            //Create a directory for paratie
            long secondsSinceEpoch = (DateTime.UtcNow - new DateTime(1970, 1, 1)).Ticks;
            // The suffix is the tick count (100 ns units) since 1 January 1970 UTC, for example
            // "12_3_<ticks>". This keeps folders from repeated runs of the same assumption apart.
            String folderName = projectName + "_" + secondsSinceEpoch;
            string folderPath = Path.Combine(fuTempPath, folderName);
            try
            {
                // CreateDirectory does not fail if the folder already exists.
                Directory.CreateDirectory(folderPath);
            }
            catch (System.Exception exception)
            {
                Logger.Error("cannot create temporary folder", exception);
                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, exception);
            }
            LogService.Instance.Log(LogType.SYSTEM, "PARATIE temporary file folder is " + folderPath);
            return folderPath;
        }


        /// <summary>
        /// Generates the paratie input file.
        /// </summary>
        /// <param name="version"></param>
        /// <param name="jobName">Name of the job.</param>
        /// <param name="designSection">The design section.</param>
        /// <param name="project">The project.</param>
        private string GenerateParatieInputFile(string version, string jobName, Project project, DesignSection designSection, DesignAssumption designAssumption, SeepagePressures seepagePressures = null)
        {
            // Static flag shared by all model objects. It stays set for the whole generation and
            // is reset in both catch blocks and before the normal return.
            BaseModelObject.ignoreVisibility = true;
            var cmdFileLines = new List<string>();
            // Three header lines precede the rendered elements: the version, the section with its
            // optional assumption name, and the local time.
            cmdFileLines.Add("* ParatiePlus VERSION " + version);
            string designSectionRemark = "* PARATIE ANALYSIS FOR DESIGN SECTION:" + designSection.Name;
            if (designAssumption != null)
            {
                designSectionRemark += " USING ASSUMPTION: " + designAssumption.Name;
            }

            cmdFileLines.Add(designSectionRemark);
            cmdFileLines.Add("* Time:" + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
            var elementList = new List<IBaseElement>();
            try
            {
                // Any failure while building elements, including no soil layers or a slave-node
                // violation, is reported as NOT_ENOUGH_DATA_FOR_PARATIE_ANALYSIS.
                elementList = CreateElementFromProject(version, project, designSection, designAssumption, seepagePressures);
            }
            catch (System.Exception exception)
            {
                Logger.Error("missing layer data", exception);
                BaseModelObject.ignoreVisibility = false;
                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.NOT_ENOUGH_DATA_FOR_PARATIE_ANALYSIS, exception);

            }
            // Each element's rendered string is written as one WriteLine, in the order
            // CreateElementFromProject built them.
            foreach (IBaseElement element in elementList)
            {
                string currentLine = element.Render();
                cmdFileLines.Add(currentLine);
            }

            // Written to the current directory (the assumption folder) and returned as a bare
            // name, which Execute stores as the input file name.
            string filename = jobName + ".d";
            StreamWriter writer = null;
            try
            {
                // StreamWriter(string) overwrites an existing file of the same name. Any create or
                // write failure maps to UNABLE_TO_CREATE_TEMPORARY_FILES.
                writer = new StreamWriter(filename);
                foreach (string currentLine in cmdFileLines)
                {
                    writer.WriteLine(currentLine);
                }
            }
            catch (System.Exception exception)
            {
                Logger.Error("cannot create paratie input file", exception);
                BaseModelObject.ignoreVisibility = false;
                throw new ParatieAnalysis.Exception.ParatieAnalysisException(ParatieAnalysis.Exception.ParatieExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES, exception);
            }
            finally
            {
                // Closing in finally flushes whatever was written, even when writing failed
                // partway.
                if (writer != null)
                    writer.Close();
            }
            BaseModelObject.ignoreVisibility = false;
            return filename;
        }

        /// <summary>
        /// Creates the element from project.
        /// </summary>
        /// <param name="version"></param>
        /// <param name="project">The project.</param>
        /// <param name="designSection">The design section.</param>
        /// <param name="designAssumption">The design assumption.</param>
        /// <param name="seepagePressures">The seepage pressures.</param>
        /// <returns></returns>
        private List<IBaseElement> CreateElementFromProject(string version, Project project, DesignSection designSection, DesignAssumption designAssumption, SeepagePressures seepagePressures = null)
        {
            // Elements are appended in the order they are written to the file: general settings,
            // walls, wall surfaces, soil layers, materials, structural elements with strips, then
            // steps. Each section opens with a numbered remark and ends with an empty line.
            var listOfElement = new List<IBaseElement>();
            var forNonlinearElementDefinition = new List<IBaseElement>();
            // Collects the non-null soil property blocks, so the step builder receives exactly
            // those written in section 4.
            List<SoilProperties> soilPropertiesList = new List<SoilProperties>();

            LogService.Instance.Log(LogType.SYSTEM, "Defining general settings");
            listOfElement.Add(new Input.RemarkElement("1: Defining general settings"));
            listOfElement.Add(ElementBuilder.BuildUnitElement(project));
            listOfElement.Add(ElementBuilder.BuildTitleElement(project));
            listOfElement.Add(ElementBuilder.BuildDeltElement(designSection));
            listOfElement.Add(ElementBuilder.BuildOptionsElement(designSection.AnalysisProperty, designSection));
            listOfElement.Add(new EmptyLineElement());

            LogService.Instance.Log(LogType.SYSTEM, "Defining wall(s)");
            listOfElement.Add(new RemarkElement("2: Defining wall(s)"));
            listOfElement.AddRange(ElementBuilder.BuildWallElements(project, designSection));
            listOfElement.Add(new EmptyLineElement());

            LogService.Instance.Log(LogType.SYSTEM, "Defining surfaces for wall(s)");
            listOfElement.Add(new RemarkElement("3: Defining surfaces for wall(s)"));
            listOfElement.AddRange(ElementBuilder.BuildSoilElements(project, designSection));
            listOfElement.Add(new EmptyLineElement());

            LogService.Instance.Log(LogType.SYSTEM, "Defining soil layers");
            listOfElement.Add(new RemarkElement("4: Defining soil layers"));
            var soilproperties = ElementBuilder.BuildSoilPropertiesBlocks(project, designSection);


            // A section with no soil property block stops generation. The caller turns this
            // exception into NOT_ENOUGH_DATA_FOR_PARATIE_ANALYSIS.
            if (soilproperties.Count <= 0)
                throw new System.Exception("no valid layers");

            foreach (SoilProperties ele in soilproperties)
            {

                // Null blocks are skipped without a remark. Every other block gets a three-line
                // remark header naming its soil.
                if (ele != null)
                {
                    listOfElement.Add(new RemarkElement(string.Empty));
                    listOfElement.Add(new RemarkElement("Soil Profile (" + ele.SoilName + ")"));
                    listOfElement.Add(new RemarkElement(string.Empty));
                    listOfElement.Add(ele);
                    soilPropertiesList.Add(ele);
                }
            }


            int patternMatchingViolations;
            string summary;
            (patternMatchingViolations, summary) = SlaveUtils.CheckSlaveViolations(designSection);
            // Slave-node violations are shown in a message box and then thrown. The caller maps
            // this to NOT_ENOUGH_DATA_FOR_PARATIE_ANALYSIS, so Execute logs it as missing data.
            if (patternMatchingViolations > 0)
            {
                //Throw Error msg
                MessageBox.Show(summary, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                throw new System.Exception($"Wrong Slave nodes assignment: no. of violations {patternMatchingViolations}");

            }

            listOfElement.Add(new EmptyLineElement());

            LogService.Instance.Log(LogType.SYSTEM, "Defining structural materials");
            listOfElement.Add(new RemarkElement("5: Defining structural materials"));

            // Each used material is preceded by a remark naming its type, Id, name and elastic
            // modulus with its unit label. The type tests run in order, and anything unmatched is
            // labelled "User defined".
            foreach (BaseMaterial material in ModelAnalyzer.GetAllUsedMaterials(designSection))
            {
                string materialType = string.Empty;
                if (material is ConcreteMaterial)
                    materialType = "Concrete";
                else if (material is SteelMaterial)
                    materialType = "Steel";
                else if (material is SteelRebarMaterial)
                    materialType = "Rebar";
                else if (material is WoodMaterial)
                    materialType = "Wood";
                else
                    materialType = "User defined";
                // Elastic.Value.Value is read directly, so every used material needs an elastic
                // value.
                listOfElement.Add(new RemarkElement(materialType + " material: " + material.Id + " Name=" + material.Name + " E=" + material.Elastic.Value.Value + " " + material.Elastic.UomLabelOfCurrentUomSystem));
                listOfElement.Add(ElementBuilder.BuildMaterialElement(material));
            }
            // Uses CurrentDesignSection set by Execute, not the designSection parameter. The extra
            // stiff material is added only when at least one fixed support is enabled.
            if (ModelAnalyzer.HasAtLeastOneFixedSupportEnabled(CurrentDesignSection))
            {
                listOfElement.Add(new RemarkElement("Adding very stiff material"));
                listOfElement.Add(ElementBuilder.BuildVeryStiffMaterial());
            }

            listOfElement.Add(new EmptyLineElement());

            LogService.Instance.Log(LogType.SYSTEM, "Defining structural elements");
            listOfElement.Add(new RemarkElement("6: Defining structural elements"));
            listOfElement.Add(new RemarkElement("6.1: Beams and combined Wall Elements"));
            // The builder returns a pair: Item1 holds BtabElement entries, written before the
            // BeamElement entries in Item2.
            var btabBeams = StructuralElementBuilder.BuildBeamsElements(designSection);
            List<BtabElement> btabElements = btabBeams.Item1;
            List<BeamElement> beamElements = btabBeams.Item2;

            if (btabElements.Count > 0)
                listOfElement.AddRange(btabElements);
            listOfElement.AddRange(beamElements);
            listOfElement.Add(new EmptyLineElement());
            forNonlinearElementDefinition.AddRange(beamElements);

            // Combined wall elements follow the beams in the same numbered section 6.1.
            List<CWallElement> cwallElements = StructuralElementBuilder.BuildCWallElements(designSection);
            listOfElement.AddRange(cwallElements);
            listOfElement.Add(new EmptyLineElement());
            forNonlinearElementDefinition.AddRange(cwallElements);

            bool userDefinedNonLinearWire = false;
            listOfElement.Add(new RemarkElement("6.2: Supports"));
            List<WireElement> wireElements = StructuralElementBuilder.BuildWiresElements(designSection, ref userDefinedNonLinearWire);
            listOfElement.AddRange(wireElements);
            listOfElement.Add(new EmptyLineElement());

            //slabs
            List<IBaseElement> slabElements = StructuralElementBuilder.BuildSlabElements(designSection);
            listOfElement.AddRange(slabElements);
            listOfElement.Add(new EmptyLineElement());


            //struts
            List<IBaseElement> strutsElements = StructuralElementBuilder.BuildStrutsElements(designSection);
            listOfElement.AddRange(strutsElements);

            listOfElement.Add(new EmptyLineElement());


            //elastoplastic spring
            var elastoplasticSpringElements = StructuralElementBuilder.BuildElastoplasticSpringElements(designSection);
            listOfElement.AddRange(elastoplasticSpringElements);

            listOfElement.Add(new EmptyLineElement());

            var elasticEarthSupportElements = StructuralElementBuilder.BuildElasticEarthSupports(designSection);
            listOfElement.AddRange(elasticEarthSupportElements);

            listOfElement.Add(new EmptyLineElement());

            var slipRestraintElements = StructuralElementBuilder.BuildSlipRestraintsElements(designSection);
            listOfElement.AddRange(slipRestraintElements);

            listOfElement.Add(new EmptyLineElement());

            listOfElement.Add(new RemarkElement("6.3: Strips"));
            // Strips also receive the project, assumption and version, while the structural
            // builders above take only the section.
            var stripsElement = ElementBuilder.BuildStripsElements(project, designSection, designAssumption, version);
            listOfElement.AddRange(stripsElement);

            listOfElement.Add(new EmptyLineElement());

            var stripsElementForSlopeContribution = ElementBuilder.BuildStripsElementFromSlopeContribution(project, designSection);
            // The slope-contribution remark and strips are written only for a non-empty list; null
            // is treated as empty.
            if (stripsElementForSlopeContribution != null && stripsElementForSlopeContribution.Count > 0)
            {
                listOfElement.Add(new RemarkElement("(slope contribution)"));
                listOfElement.AddRange(stripsElementForSlopeContribution);

                listOfElement.Add(new EmptyLineElement());
            }

            LogService.Instance.Log(LogType.SYSTEM, "Defining steps");
            listOfElement.Add(new RemarkElement("7: Defining Steps"));
            // Steps receive the soil blocks collected in section 4 and the optional seepage
            // pressures, which is why soilPropertiesList is filled earlier.
            List<StepBlock> stepBlocks = StepElementBuilder.BuildStepBlocks(project, designSection, designAssumption, soilPropertiesList, seepagePressures);
            foreach (var stepBlock in stepBlocks)
                listOfElement.Add(stepBlock);
            return listOfElement;
        }

        /// <summary>
        /// Calls the pre processor.
        /// </summary>
        /// <param name="inputFilePath">The input file path.</param>
        /// <param name="projectName">Name of the project.</param>
        private void CallPreProcessor(string inputFilePath, string projectName)
        {
            // FileInfo resolves the relative input name against the current directory, so
            // switching to its DirectoryName keeps the assumption folder current.
            FileInfo fileInfo = new FileInfo(inputFilePath);
            Directory.SetCurrentDirectory(fileInfo.DirectoryName);

            string fileName = fileInfo.Name;
            // For job J and input J.d, the arguments read: J kbd < "J.d".
            string args = projectName + " kbd < \"" + fileName + "\"";
            // The executable folder comes from settings; the solver and post-processor are taken
            // from the same folder.
            string appPath = Path.Combine(ParatieAnalysis.Settings.SettingsManager.ParatieEngineFileLocation, "wgen.exe");

            _externalProcess = new Process();
            _externalProcess.StartInfo.FileName = appPath;
            _externalProcess.StartInfo.Arguments = args;
            _externalProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            _externalProcess.StartInfo.CreateNoWindow = true;
            // Standard output is redirected and read to the end before WaitForExit, so output
            // from wgen cannot fill the pipe.
            _externalProcess.StartInfo.RedirectStandardOutput = true;
            // Redirecting standard output requires UseShellExecute to be false. No
            // WorkingDirectory is set, so the child starts in the current directory.
            _externalProcess.StartInfo.UseShellExecute = false;
            _externalProcess.Start();
            _externalProcess.StandardOutput.ReadToEnd();
            // Blocks until the pre-processor exits. Its exit code is not examined; Execute checks
            // for files instead.
            _externalProcess.WaitForExit();
        }

        /// <summary>
        /// Tests whether the job name plus the configured extension exists in the current
        /// directory. Execute treats true as pre-processor success.
        /// </summary>
        public static bool CheckForSolutionPhaseInput(string jobname)
        {
            return File.Exists(jobname + ParatieAnalysis.Settings.SettingsManager.SolutionPhaseInputFileExtension);
        }

        /// <summary>
        /// Calls the solver.
        /// </summary>
        /// <param name="inputFileName">Name of the input file.</param>
        /// <param name="projectName">Name of the project.</param>
        private void CallSolver(string inputFileName, string projectName)
        {
            string appPath = Path.Combine(ParatieAnalysis.Settings.SettingsManager.ParatieEngineFileLocation, "Pmain.exe");
            // If GETPW throws, the failure is only logged, and the builder's initial text is
            // passed on instead.
            StringBuilder password = new StringBuilder("1234567890123456");
            try
            {
                GETPW(password);
            }
            catch (System.Exception exception)
            {
                Logger.Error("can't get password", exception);
            }

            string args = projectName + " " + password + " > tempjb1";

            _externalProcess = new Process();
            _externalProcess.StartInfo.FileName = appPath;
            _externalProcess.StartInfo.Arguments = args;
            _externalProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            _externalProcess.StartInfo.CreateNoWindow = true;
			// Start failures are logged with the native and HRESULT codes and the start settings,
			// with the GETPW text shown as <hidden>. The exception is rethrown, and Execute wraps
			// it as UNSPECIFIED_EXCEPTION.
			try
			{
				_externalProcess.Start();
			}
			catch (System.ComponentModel.Win32Exception ex)
			{
				// Full diagnostic info
				Logger.Error(
					$"[CallSolver] Failed to start solver. " +
					$"NativeErrorCode={ex.NativeErrorCode} (0x{ex.NativeErrorCode:X}), " +
					$"HResult=0x{ex.HResult:X}, Message={ex.Message}. " +
					$"FileName={_externalProcess.StartInfo.FileName}, " +
					$"Args='{projectName} <hidden>', " +
					$"UseShellExecute={_externalProcess.StartInfo.UseShellExecute}, " +
					$"Verb={_externalProcess.StartInfo.Verb ?? "<null>"}, " +
					$"WD={_externalProcess.StartInfo.WorkingDirectory}",
					ex);

				throw;
			}
			// Standard output is not redirected here, so waiting cannot block on a full pipe. The
			// exit code is again left unchecked.
			_externalProcess.WaitForExit();
        }

        /// <summary>
        /// Checks for binary results.
        /// </summary>
        /// <param name="jobName">Name of the job.</param>
        /// <returns></returns>
        public static bool CheckForBinaryResults(string jobName)
        {
            // Execute treats the existence of this binary results file as proof that the solver
            // succeeded.
            return File.Exists(jobName + ParatieAnalysis.Settings.SettingsManager.BinaryResultsFileExtension);

        }

        /// <summary>
        /// Tests whether the job name plus the given suffix exists. The parameter, not the class
        /// constant of the same name, supplies the suffix, so Execute uses this for both error-file
        /// kinds.
        /// </summary>
        public static bool CheckForPmainErrorFile(string jobName, String PmainErrorFilePostfix)
        {
            return File.Exists(jobName + PmainErrorFilePostfix);

        }



        /// <summary>
        /// Calls the post processor.
        /// </summary>
        /// <param name="inputFileName">Name of the input file.</param>
        /// <param name="projectName">Name of the project.</param>
        private void CallPostProcessor(string inputFileName, string projectName)
        {
            // Called with the job name and the word export. Only the current directory ties it to
            // this assumption's files.
            string appPath = Path.Combine(ParatieAnalysis.Settings.SettingsManager.ParatieEngineFileLocation, "ppara.exe");
            string args = projectName + " export";

            _externalProcess = new Process();
            _externalProcess.StartInfo.FileName = appPath;
            _externalProcess.StartInfo.Arguments = args;
            _externalProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            _externalProcess.StartInfo.CreateNoWindow = true;
            // As with the solver, no output is redirected, and afterwards only the tabulated
            // results file's existence is checked.
            _externalProcess.Start();
            _externalProcess.WaitForExit();
        }

        /// <summary>
        /// Checks for tabulated results.
        /// </summary>
        /// <param name="jobName">Name of the job.</param>
        /// <returns></returns>
        private bool CheckForTabulatedResults(string jobName)
        {
            // Looks in the current directory, like the other existence checks, so it must run
            // while the assumption folder is current.
            return File.Exists(jobName + ParatieAnalysis.Settings.SettingsManager.TabulatedResultsFileExtension);
        }

        /// <summary>
        /// Creates the KBD file.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        public static void CreateKBDFile(string projectName)
        {
            // The script is named after the job and created in the current directory, overwriting
            // any previous copy. Execute writes it before the pre-processor runs.
            string fileName = projectName + ".kbd";
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(fileName);
                sw.WriteLine("set country english");
                sw.WriteLine("read");
                sw.WriteLine("gdev hpgl dummy");
                sw.WriteLine("End");
                sw.WriteLine("s");
            }
            catch (System.Exception exception)
            {
                Logger.Error("cannot create KBD file", exception);

                // A failure to create or write the script maps to
                // UNABLE_TO_CREATE_TEMPORARY_FILES, which Execute logs under that code.
                throw new ParatieAnalysis.Exception.ParatieAnalysisException(ParatieAnalysis.Exception.ParatieExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES, exception);
            }
            finally
            {
                // Closing in finally flushes the written lines, even when a later WriteLine fails.
                if (sw != null)
                    sw.Close();
            }
        }

        #endregion
    }
}
