/*
 * Runs the wall analysis engine for design sections on a background worker, reads the XML result
 * and journal files it leaves in per-assumption temporary folders, and serves the parsed results
 * to the UI through cached result-service objects. A run request goes through
 * RunAnalysisOnDesignSection to the worker, and BackgroundWorker_RunWorkerCompleted then
 * broadcasts FINISH, FINISH_WITH_ERRORS or ABORT on WeakReferenceMessenger. This class's own
 * AnalysisEventHandler receives FINISH, loads the files, sets validity flags and re-broadcasts
 * RESULT_READ. All state is keyed by design section id and then design assumption id, and
 * ClearResult drops every layer for a section before new files are read. The class also derives
 * ground settlement curves from wall displacement profiles, and copies the temporary result folder
 * to and from a project folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatieAnalysis.Engine;
using ParatieAnalysis.Exception;
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatieAnalysis.Settings;
using ParatiePlus.Command;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.Service.Engine
{
    public class AnalysisService : IAnalysisService, IDisposable
    {
        /// <summary>
        /// Standard log4net logger named after this class; the "EVENT SND" and "EVENT RCV" debug
        /// lines trace the messenger traffic handled below.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The engine
        /// </summary>
        private ParatieAnalysisEngine engine = new ParatieAnalysisEngine();
        /// <summary>
        /// Runs one engine execution at a time. IsBusy is the only guard against overlapping runs,
        /// and the completion handler starts the next queued section.
        /// </summary>
        private AbortableBackgroundWorker backgroundWorker;

        /// <summary>
        /// Indicates whether the instance has been disposed.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Set by each run request and copied into the completion message, so the GUI learns
        /// whether a design step is to follow the finished run.
        /// </summary>
        private bool designWillFollow;
        /// <summary>
        /// Runs waiting for the worker, each holding designWillFollow, the project, the section and
        /// its seepage pressures. RunParatieAnalysisOnAllDesignSections fills it, each completion
        /// takes one item, and StopParatieAnalysisInProgress empties it.
        /// </summary>
        private readonly Queue<Tuple<bool, Project, DesignSection, SeepagePressures>> pendingDesignSectionRuns = new Queue<Tuple<bool, Project, DesignSection, SeepagePressures>>();

        /// <summary>
        /// Parsed engine output: design section id, then design assumption id, mapped to the
        /// Postpara that ReadResultFile deserialized. Every result-service getter reads from here,
        /// and a missing pair reaches the services as a null Postpara.
        /// </summary>
        private Dictionary<int, Dictionary<int, ParatieAnalysis.Output.Postpara>> _resultListByDesignSectionAndDesignAssumption;
        /// <summary>
        /// Journals from the engine's journal XML, keyed like the results. They are filled after
        /// both clean and failed runs, so GetJournal can report the engine's errors.
        /// </summary>
        private Dictionary<int, Dictionary<int, Journal>> journalByDesignSectionAndDesignAssumption;
        /// <summary>
        /// True only after a result file was read and stored for that pair. It is set false for
        /// every assumption of a section when a run starts or the model is edited. SaveResult and
        /// ArePresentResultsInProject consult it.
        /// </summary>
        private Dictionary<int, Dictionary<int, bool>> validAnalysisResultsPresentByDesignSectionAndDesignAssumption;
        /// <summary>
        /// Cleared, reset and pruned together with the flags above; no method in this class adds
        /// entries to it.
        /// </summary>
        private Dictionary<int, Dictionary<int, bool>> validAnalysisResultsPresentByDesignAssumptionOnDesignSectionAndDesignAssumption;
        /// <summary>
        /// Result-service caches keyed by design section id. One service object per section is
        /// reused and repopulated for whatever assumption, stage or element the caller asks for.
        /// Each is created lazily, so it may be null until its getter is first called.
        /// </summary>
        private Dictionary<int, ParatieAnnularRingResultService> _paratieAnnularRingResultServiceDict;
        /// <summary>
        /// Beam services are keyed by (section id, assumption id, ignoreIncremental) and come back
        /// from cache without being repopulated. For that reason ClearResult and ClearServices
        /// remove every key whose first item matches the section.
        /// </summary>
        private Dictionary<(int, int, bool), ParatieBeamResultService> _paratieBeamResultServiceDict;
        private Dictionary<int, ParatieCwallResultService> _paratieCwallResultServiceDict;
        /// <summary>
        /// Two slots chosen by GetDisplacementType: slot 0 for ResultType.DISPLACEMENT and slot 1
        /// for every other result type. Each slot holds one service per section.
        /// </summary>
        private Dictionary<int, ParatieDisplacementResultService>[] _paratieDisplacementResultServiceDict = new Dictionary<int, ParatieDisplacementResultService>[2];
        private Dictionary<int, ParatieSlabResultService> _paratieSlabResultServiceDict;
        private Dictionary<int, ParatieWireResultService> _paratieWireResultServiceDict;
        private Dictionary<int, ParatieCslipResultService> _paratieCslipResultServiceDict;
        private Dictionary<int, ParatieElplResultService> _paratieElplResultServiceDict;
        private Dictionary<int, ParatieCelaResultService> _paratieCelaResultServiceDict;
        private Dictionary<int, ParatieTrussResultService> _paratieTrussResultServiceDict;
        private Dictionary<int, ParatieSoilResultService> _paratieSoilResultServiceDict;
        /// <summary>
        /// Thrust summaries use the same per-section caching but have no envelope getter.
        /// </summary>
        private Dictionary<int, ParatieThrustResultService> _paratieThrustSummaryServiceDict;


        #region update of 17/06/2014, for R5107
        /// <summary>
        /// Full paths of the input files the engine wrote, keyed by section id and then assumption
        /// id. AcquireInputFilesNames fills it and GetParatieInputFile reads it.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> _inputFileDict;
        #endregion

        /// <summary>
        /// Wires the worker, creates the lookup dictionaries, publishes the engine file locations
        /// and subscribes to messenger events. Registration comes last, so the dictionaries the
        /// handlers use already exist before any message can arrive.
        /// </summary>
        public AnalysisService()
        {
            this.backgroundWorker = new AbortableBackgroundWorker();
            // Progress reporting and cancellation are enabled here; StopParatieAnalysisInProgress
            // only acts while WorkerSupportsCancellation is true.
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);

            this.journalByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, Journal>>();
            this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();
            this.validAnalysisResultsPresentByDesignAssumptionOnDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();

            #region update of 17/06/2014, for R5107
            _inputFileDict = new Dictionary<int, Dictionary<int, string>>();
            #endregion
            #region defining paths

            // These settings are static, so every instance shares them and the last service
            // constructed sets them; the engines read them when they execute.
            SettingsManager.ParatieEngineFileLocation = ServiceLocator.ApplicationService.ParatieEngineFileLocation;
            VerificationModule.Settings.SettingsManager.CaverEngineFileLocation = ServiceLocator.ApplicationService.CaverEngineFileLocation;
            VerificationModule.Settings.SettingsManager.SteelworldEngineFileLocation = ServiceLocator.ApplicationService.SteelWorldEngineFileLocation;

            #endregion


            _resultListByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, Postpara>>();

            // GetSummaryForSoil switches on this value; nothing in this class changes it after
            // construction.
            this.CurrentAnalysisEngine = AnalysisEnginesEnum.PARATIE;

            this.EventsRegistration();
        }

        /// <summary>
        /// Finalizer path, used only when Dispose was never called, because Dispose suppresses
        /// finalization.
        /// </summary>
        ~AnalysisService()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            this.Dispose(false);
        }

        public AnalysisEnginesEnum CurrentAnalysisEngine { get; set; }

        /// <summary>
        /// Subscribes this instance to analysis messages and design-section messages.
        /// WeakReferenceMessenger keeps only weak references to recipients, so these subscriptions
        /// do not keep the service alive.
        /// </summary>
        private void EventsRegistration()
        {
            // This also receives the messages this class sends itself, which is how FINISH from
            // the worker completion turns into a file read.
            WeakReferenceMessenger.Default.Register<AnalysisEvent<ParatiePlus.TransferObject.AnalysisMessageTO>>(this, this.AnalysisEventHandler);

            // effects of design section removal on valid analysis performed
            WeakReferenceMessenger.Default.Register<Event.Event<ParatiePlusModel.Model.ModelObject.DesignSection>>(this, this.DesignSectionEventHandler);
        }

        /// <summary>
        /// Reacts to analysis lifecycle messages. FINISH_WITH_ERRORS drops the old results and
        /// reads only journals and input names. FINISH and RESULT_LOADED drop the old results, read
        /// the result files, set validity per assumption, read journals and input names, then send
        /// RESULT_READ. RESULT_RELOADED only drops the cached services and sends
        /// RESULT_RELOADED_READ. Messenger delivery is synchronous, so these reads finish before
        /// the sender continues.
        /// </summary>
        private void AnalysisEventHandler(object recipient, AnalysisEvent<ParatiePlus.TransferObject.AnalysisMessageTO> e)
        {
            // The completion handler sends this when the engine failed for any reason other than
            // an abort.
            if (e.Type == AnalysisEventType.FINISH_WITH_ERRORS)
            {
                logger.Debug("EVENT RCV - AnalysisMessageTO - FINISH_WITH_ERRORS");

                AnalysisMessageTO tO = e.Target as AnalysisMessageTO;
                DesignSection designSection = tO.AnalyzedDesignSection;
                // Clearing first also removes the validity flags, so after a failed run every
                // assumption of the section reports no valid results.
                ClearResult(designSection.Id);

                // journal read must only notify that errors are occurred
                foreach (KeyValuePair<int, string> kvp in tO.JournalFileName)
                {
                    int designAssumptionId = kvp.Key;
                    // Each file name is joined to its own assumption's temporary folder, so
                    // TemporaryFolderPath needs an entry for every assumption listed in the file
                    // dictionaries.
                    string path = tO.TemporaryFolderPath[designAssumptionId] + "\\" + kvp.Value;

                    ReadJournalFile(path, designSection.Id, kvp.Key);
                }

                #region update of 17/06/2014, for R5107
                foreach (KeyValuePair<int, string> kvp in tO.InputFileName)
                {
                    // read filename for input file (for debug purpose )
                    int designAssumptionId = kvp.Key;
                    string path = tO.TemporaryFolderPath[designAssumptionId] + "\\" + kvp.Value;
                    // Stored so GetParatieInputFile can hand out the input path even when the run
                    // failed.
                    AcquireInputFilesNames(designSection.Id, designAssumptionId, path);
                }
                #endregion
            }
            else if (e.Type == AnalysisEventType.FINISH || e.Type == AnalysisEventType.RESULT_LOADED)
            { // handling of analysis results read

                logger.Debug("EVENT RCV - AnalysisMessageTO - FINISH or RESULT_LOADED");

                AnalysisMessageTO tO = e.Target as AnalysisMessageTO;
                DesignSection designSection = tO.AnalyzedDesignSection;
                // NotifyLoadedResults leaves the section null when the folder names a section that
                // is not in the model. The message is then ignored: nothing is cleared and no
                // RESULT_READ follows.
                if (designSection == null)
                {
                    return;
                }
                // Old results, journals, input names, flags and cached services for the section go
                // first. An assumption with no output file this time therefore ends up with no
                // entry rather than a stale one.
                ClearResult(designSection.Id);

                // handling of results
                foreach (KeyValuePair<int, string> kvp in tO.OutputFileName)
                {
                    int designAssumptionId = kvp.Key;
                    string path = tO.TemporaryFolderPath[designAssumptionId] + "\\" + kvp.Value;

                    // ReadResultFile shows a message and stores nothing when the file is missing
                    // or unreadable; the check below turns that into a false flag.
                    ReadResultFile(path, designSection.Id, kvp.Key);

                    DesignAssumption da = ServiceLocator.MainModelService.GetDesignAssumptionById(kvp.Key);
                    // Validity is set right after the read, and only when ReadResultFile stored a
                    // result. A missing assumption id would pass null here.
                    bool resultStored = this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                        && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(kvp.Key);
                    SetValidAnalysisResultsPresent(designSection, da, resultStored);

                }

                // handling of journal
                foreach (KeyValuePair<int, string> kvp in tO.JournalFileName)
                {
                    int designAssumptionId = kvp.Key;
                    string path = tO.TemporaryFolderPath[designAssumptionId] + "\\" + kvp.Value;

                    // Journals are read after all result files. A missing or malformed journal
                    // also surfaces only as a message box.
                    ReadJournalFile(path, designSection.Id, kvp.Key);
                }

                #region update of 17/06/2014, for R5107
                foreach (KeyValuePair<int, string> kvp in tO.InputFileName)
                {
                    // read filename for input file (for debug purpose )
                    int designAssumptionId = kvp.Key;
                    string path = tO.TemporaryFolderPath[designAssumptionId] + "\\" + kvp.Value;
                    AcquireInputFilesNames(designSection.Id, designAssumptionId, path);
                }
                #endregion
                {
                    // send event with results
                    AnalysisMessageTO tOTemp = new AnalysisMessageTO();
                    // A fresh message carrying only the section tells listeners the dictionaries
                    // are filled and the getters can now be called.
                    tOTemp.AnalyzedDesignSection = designSection;
                    logger.Debug("EVENT SND - AnalysisMessageTO - RESULT_READ");
                    WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.RESULT_READ, tOTemp));
                }
            }
            else if (e.Type == AnalysisEventType.RESULT_RELOADED)
            {
                logger.Debug("EVENT RCV - AnalysisMessageTO - RESULT_RELOADED");
                AnalysisMessageTO tO = e.Target as AnalysisMessageTO;
                if (tO.AnalyzedDesignSection != null)
                {
                    DesignSection designSection = tO.AnalyzedDesignSection;
                    // Only the service caches are dropped. Postpara data, journals, input paths
                    // and validity flags stay, so the next getter call rebuilds services from
                    // results already parsed.
                    ClearServices(designSection.Id);
                    {
                        // send event with results
                        AnalysisMessageTO tOTemp = new AnalysisMessageTO();
                        tOTemp.AnalyzedDesignSection = designSection;
                        logger.Debug("EVENT SND - AnalysisMessageTO - RESULT_READ");
                        // Listeners take this as the signal to fetch the rebuilt services.
                        WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.RESULT_RELOADED_READ, tOTemp));
                    }
                }
            }
        }

        /// <summary>
        /// When a design section is deleted, drops its validity data so SaveResult no longer counts
        /// it; every other event type is ignored.
        /// </summary>
        private void DesignSectionEventHandler(object recipient, Event.Event<ParatiePlusModel.Model.ModelObject.DesignSection> e)
        {
            if (e.Type == EventType.DELETE)
            {
                DesignSection designSectionDeleted = e.Target;

                if (designSectionDeleted != null)
                {
                    RemoveValidAnalysisDataForDeletedDesignSection(designSectionDeleted);
                }
            }
        }

        /// <summary>
        /// Analyses the design section that owns the current stage, and does nothing when no stage
        /// is selected. The seismic check may show a dialog but does not stop the run. A request
        /// made while the worker is busy is dropped.
        /// </summary>
        public void RunParatieAnalysisOnSelectedDesignSection(bool designWillFollow)
        {
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

            if (currentStage != null)
            {
                Project proj = ServiceLocator.MainModelService.GetProject();
                DesignSection designSection = currentStage.Parent;
                this.CheckSeismicLoad(designSection);

                SeepagePressures seepagePressures = ServiceLocator.FiltrationService.GetSeepagePressures(designSection);

                // No assumption is passed, and RunAnalysisOnDesignSection does not forward one to
                // the engine anyway.
                this.RunAnalysisOnDesignSection(designWillFollow, proj, designSection, null, seepagePressures);
            }
        }

        /// <summary>
        /// Queues every section of the project and starts the first; each later one starts from
        /// BackgroundWorker_RunWorkerCompleted. Seismic checks and seepage pressures are computed
        /// for all sections up front, so any warning dialogs appear before the first run. New
        /// entries go behind any run still waiting.
        /// </summary>
        public void RunParatieAnalysisOnAllDesignSections(bool designWillFollow)
        {
            Project proj = ServiceLocator.MainModelService.GetProject();

            foreach (DesignSection ds in proj.DesignSectionList)
            {
                this.CheckSeismicLoad(ds);
                SeepagePressures seepagePressures = ServiceLocator.FiltrationService.GetSeepagePressures(ds);

                this.pendingDesignSectionRuns.Enqueue(Tuple.Create(designWillFollow, proj, ds, seepagePressures));
            }
            // If the worker is busy, nothing starts now and the queue waits for the current run's
            // completion.
            this.RunNextPendingDesignSection();
        }

        /// <summary>
        /// Empties the queue first so the completion handler finds nothing to start, then asks the
        /// engine to abort and flags the worker for cancellation. The completion handler still
        /// runs, and sends ABORT if the engine's exception carries ABORT_ANALYSIS.
        /// </summary>
        public void StopParatieAnalysisInProgress()
        {
            if (this.backgroundWorker.WorkerSupportsCancellation == true)
            {
                this.pendingDesignSectionRuns.Clear();
                this.engine.Abort();
                this.backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Standard dispose pattern: releases the worker once and skips the finalizer.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the soil summary from the engine method matching CurrentAnalysisEngine, then
        /// renames each key to its localized label when a matching resource exists. A null soil, or
        /// an engine value with no case below, yields an empty dictionary.
        /// </summary>
        public Dictionary<string, object> GetSummaryForSoil(Soil soil)
        {
            // I get the results
            Dictionary<string, object> results = new Dictionary<string, object>();
            Dictionary<string, object> localizedResults = new Dictionary<string, object>();

            if (soil != null)
            {
                switch (this.CurrentAnalysisEngine)
                {
                    case AnalysisEnginesEnum.PARATIE:
                        // These are static engine methods, independent of any analysis run.
                        localizedResults = ParatieAnalysisEngine.GetSummaryForSoil(soil);
                        break;

                    case AnalysisEnginesEnum.SEEPAGE:
                        localizedResults = ParatieAnalysisEngine.GetSeepageSummaryForSoil(soil);
                        break;

                    case AnalysisEnginesEnum.SLOPE_STABILITY:
                        localizedResults = ParatieAnalysisEngine.GetSlopeStabilitySummaryForSoil(soil);
                        break;
                }
            }

            // I localize results
            foreach (KeyValuePair<string, object> kvp in localizedResults)
            {
                string key = kvp.Key;
                object value = kvp.Value;

                // I localize soil property, element parameters, results
                string propertyNameLocalizedKey = AnalysisPropertyLocalizationMapper.GetLocalizedStringForSoilParameter(key);

                // The mapper turns an engine key into a resource property name. Reflection then
                // reads that public static property of SoilPropertyRes, whose value is the
                // localized text.
                PropertyInfo propertyInfo = typeof(SoilPropertyRes).GetProperty(propertyNameLocalizedKey, BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);

                if (propertyInfo != null)
                {
                    // Because entries are added under the localized label, two engine keys that
                    // map to the same label would make Add throw ArgumentException.
                    results.Add((string)propertyInfo.GetValue(null, null), value);
                }
                else
                {
                    // A key with no resource keeps its engine name, so the caller still sees every
                    // value.
                    results.Add(key, value);
                }
            }

            return results;
        }

        /// <summary>
        /// Forgets every analysis result held by this service. Cached services are nulled and
        /// recreated lazily by their getters, parsed results and input paths are emptied, and
        /// journals and flags get new dictionaries.
        /// </summary>
        public void ClearAllResult()
        {
            // A null cache is recreated by its getter on the next call, and ClearResult and
            // ClearServices skip null caches.
            this._paratieDisplacementResultServiceDict = null;
            this._paratieBeamResultServiceDict = null;
            this._paratieWireResultServiceDict = null;
            this._paratieSoilResultServiceDict = null;
            this._paratieCelaResultServiceDict = null;
            this._paratieElplResultServiceDict = null;
            this._paratieSlabResultServiceDict = null;
            this._paratieThrustSummaryServiceDict = null;
            this._paratieTrussResultServiceDict = null;

            // Cleared in place, while the maps below are replaced; either way, lookups afterwards
            // find nothing.
            this._resultListByDesignSectionAndDesignAssumption.Clear();
            this._inputFileDict.Clear();

            this.journalByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, Journal>>();
            this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();
            this.validAnalysisResultsPresentByDesignAssumptionOnDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();
        }

        /// <summary>
        /// Removes one section's cached result services but keeps its parsed results, journals,
        /// input paths and flags. RESULT_RELOADED uses it so services are rebuilt from data already
        /// in memory. Every cache is null-checked because each is created only on first use.
        /// </summary>
        public void ClearServices(int designSectionId)
        {

            if (this._paratieDisplacementResultServiceDict != null)
            {
                for (int i = 0; i < this._paratieDisplacementResultServiceDict.Length; i++)
                {
                    if (this._paratieDisplacementResultServiceDict[i] != null)
                    {
                        this._paratieDisplacementResultServiceDict[i].Remove(designSectionId); ;
                    }
                }
            }

            if (this._paratieAnnularRingResultServiceDict != null)
            {
                this._paratieAnnularRingResultServiceDict.Remove(designSectionId);
            }
            if (this._paratieBeamResultServiceDict != null)
            {
                // ToList snapshots the matching keys, because removing from a Dictionary while
                // enumerating its Keys throws InvalidOperationException.
                foreach ((int, int, bool) k in _paratieBeamResultServiceDict.Keys.Where(k => k.Item1 == designSectionId).ToList())
                {

                    this._paratieBeamResultServiceDict.Remove(k);
                }
            }

            if (this._paratieWireResultServiceDict != null)
            {
                this._paratieWireResultServiceDict.Remove(designSectionId);
            }
            if (this._paratieSoilResultServiceDict != null)
            {
                this._paratieSoilResultServiceDict.Remove(designSectionId);
            }

            if (this._paratieCelaResultServiceDict != null)
            {
                this._paratieCelaResultServiceDict.Remove(designSectionId);
            }

            if (this._paratieElplResultServiceDict != null)
            {
                this._paratieElplResultServiceDict.Remove(designSectionId);

            }
            if (this._paratieSlabResultServiceDict != null)
            {
                this._paratieSlabResultServiceDict.Remove(designSectionId);
            }
            if (this._paratieThrustSummaryServiceDict != null)
            {
                this._paratieThrustSummaryServiceDict.Remove(designSectionId);

            }
            if (this._paratieTrussResultServiceDict != null)
            {
                this._paratieTrussResultServiceDict.Remove(designSectionId);

            }
            if (this._paratieCslipResultServiceDict != null)
            {
                this._paratieCslipResultServiceDict.Remove(designSectionId);
            }

            if (this._paratieCwallResultServiceDict != null)
            {
                this._paratieCwallResultServiceDict.Remove(designSectionId);
            }
        }

        /// <summary>
        /// Does everything ClearServices does, and also removes the section's parsed results, input
        /// paths, journals and both validity maps. It is called before every file read, so a new
        /// run never mixes with the previous one. Removing a missing key does nothing, so calling
        /// it for a section never analysed has no effect.
        /// </summary>
        public void ClearResult(int designSectionId)
        {

            if (this._paratieDisplacementResultServiceDict != null)
            {
                for (int i = 0; i < this._paratieDisplacementResultServiceDict.Length; i++)
                {
                    if (this._paratieDisplacementResultServiceDict[i] != null)
                    {
                        this._paratieDisplacementResultServiceDict[i].Remove(designSectionId); ;
                    }
                }
            }

            if (this._paratieAnnularRingResultServiceDict != null)
            {
                this._paratieAnnularRingResultServiceDict.Remove(designSectionId);
            }
            if (this._paratieBeamResultServiceDict != null)
            {
                foreach ((int, int, bool) k in _paratieBeamResultServiceDict.Keys.Where(k => k.Item1 == designSectionId).ToList())
                {

                    this._paratieBeamResultServiceDict.Remove(k);
                }
            }

            if (this._paratieWireResultServiceDict != null)
            {
                this._paratieWireResultServiceDict.Remove(designSectionId);
            }
            if (this._paratieSoilResultServiceDict != null)
            {
                this._paratieSoilResultServiceDict.Remove(designSectionId);
            }

            if (this._paratieCelaResultServiceDict != null)
            {
                this._paratieCelaResultServiceDict.Remove(designSectionId);
            }

            if (this._paratieElplResultServiceDict != null)
            {
                this._paratieElplResultServiceDict.Remove(designSectionId);

            }
            if (this._paratieSlabResultServiceDict != null)
            {
                this._paratieSlabResultServiceDict.Remove(designSectionId);
            }
            if (this._paratieThrustSummaryServiceDict != null)
            {
                this._paratieThrustSummaryServiceDict.Remove(designSectionId);

            }
            if (this._paratieTrussResultServiceDict != null)
            {
                this._paratieTrussResultServiceDict.Remove(designSectionId);

            }
            if (this._paratieCslipResultServiceDict != null)
            {
                this._paratieCslipResultServiceDict.Remove(designSectionId);
            }

            if (this._paratieCwallResultServiceDict != null)
            {
                this._paratieCwallResultServiceDict.Remove(designSectionId);
            }


            // Section-level removal drops the results of every assumption of the section at once.
            this._resultListByDesignSectionAndDesignAssumption.Remove(designSectionId);
            this._inputFileDict.Remove(designSectionId);
            this.journalByDesignSectionAndDesignAssumption.Remove(designSectionId);
            this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption.Remove(designSectionId);
            this.validAnalysisResultsPresentByDesignAssumptionOnDesignSectionAndDesignAssumption.Remove(designSectionId);

        }

        /// <summary>
        /// Returns the journal for the pair, or null when none was read; a null section or
        /// assumption throws.
        /// </summary>
        public Journal GetJournal(DesignSection designSection, DesignAssumption designAssumption)
        {
            if (this.journalByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this.journalByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                return this.journalByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the stored flag and falls back to false when the pair was never recorded. With
        /// checkForCallistoStages true, a section that still has a left or right earthquake stage
        /// id also counts as having results, whatever the flag says.
        /// </summary>
        public bool AreValidAnalysisResultsPresent(DesignSection designSection, DesignAssumption designAssumption, bool checkForCallistoStages = false)
        {
            bool result = false;

            if (this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }

            if (checkForCallistoStages)
                result |= designSection.SeismicOptions.LeftEarthquakeStageId != null || designSection.SeismicOptions.RightEarthquakeStageId != null;

            return result;
        }

        /// <summary>
        /// This method wants to give a efficient way to determine when analysis results are valid or not.
        /// This method should be used at stage editing or meshing edit: we cannot, in fact, known which type of modification
        /// has been introduced by the user (influencing or non-influencing).
        /// Furthermore, invalidation of an analysis is a sort of "expensive operation"
        /// because all stored manipulation will be removed.
        /// For this reason I introduce a flag "notify" that can be set when an argument produce no
        /// influence on analysis
        /// </summary>
        /// <param name="designSection"></param>
        /// <param name="notify"></param>
        public void InvalidateAnalysisResults(DesignSection designSection, bool notify = true, bool skipSeismicOptions = false, int stageId = 0)
        {

            // Writes false for each assumption in the section's list, creating entries where they
            // are missing, so SaveResult and callers of AreValidAnalysisResultsPresent see the
            // section as stale.
            foreach (DesignAssumption da in designSection.DesignAssumptionList)
            {
                this.SetValidAnalysisResultsPresent(designSection, da, false);
            }

            if (!skipSeismicOptions)
            {
                // RunAnalysisOnDesignSection passes skipSeismicOptions as true, so starting a run
                // does not delete earthquake stages.
                this.InvalidateSeismicOptions(designSection, notify, stageId);
            }

            // The message is built even when notify is false; only the send depends on it.
            AnalysisMessageTO tO = new AnalysisMessageTO(AnalysisMessageTypeEnum.INVALIDATED);
            tO.AnalyzedDesignSection = designSection;

            if (notify == true)
            {
                logger.Debug("EVENT SND - Analysis invalidated - INVALIDATED");
                WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.INVALIDATED, tO));
            }
        }
        /// <summary>
        /// This merthod wants to solve a particular situation where the design section callisto feature is used
        /// if there exists an stage that is a "callisto stage", that is an earthquake stage automatically
        /// produced by the software, the user cannot edit or delete it.
        /// To approach correctly this "exceptional" moidification of stage definition it is important that this situation
        /// is handled: in fact if the user intended to delete the design section callisto feature and
        /// the callisto stage have not been deleted, results may be invalid.
        /// For this reason this method is called each time that results have to be considered invlaid (it is also called by
        /// invalidate method
        /// </summary>
        /// <param name="designSection"></param>
        /// <param name="notify"></param>
        public void InvalidateSeismicOptions(DesignSection designSection, bool notify = true, int stageId = 0)
        {
            // this is the first if, if there is no callisto feature set to the "current" design section
            if (designSection.SeismicOptions.RightEarthquakeStageId != null ||
                designSection.SeismicOptions.LeftEarthquakeStageId != null)
            {
                // there was a callisto
                // verify if the callisto was the only defined stage
                bool toBeRemoved = true;
                // Trace: with only a right earthquake stage id, lastStage becomes the section's
                // last stage and is kept if it is that stage. With only a left id, the same test
                // uses the left id. With both ids set, the left id is not tested because lastStage
                // is already assigned. A last stage that does not match is queued for deletion
                // below.
                Stage lastStage = null;

                // Setting the flag IsLoadingProject is needed to avoid unwanted time consuming automatic methods to be computed
                bool backupIsLoadingProject = StageViewModel.IsLoadingProject;
                // Kept true while stages are edited below, then restored to the saved value at the
                // end of the block.
                StageViewModel.IsLoadingProject = true;

                if (designSection.SeismicOptions.RightEarthquakeStageId != null)
                {
                    // I retrieve the last stage
                    lastStage = designSection.StageList.Last();

                    // An int compared with an int? is equal only when the nullable has a value and
                    // it matches.
                    if (lastStage.Id == designSection.SeismicOptions.RightEarthquakeStageId)
                    {
                        toBeRemoved = false;
                    }

                }

                // if no earthquake right is present I need to find the "last" stage of all types
                if (toBeRemoved)
                {
                    if (designSection.SeismicOptions.LeftEarthquakeStageId != null &&
                        lastStage == null)
                    {
                        lastStage = designSection.StageList.Last();

                        if (lastStage.Id == designSection.SeismicOptions.LeftEarthquakeStageId)
                        {
                            toBeRemoved = false;
                        }
                    }
                }
                if (lastStage != null && toBeRemoved)
                {
                    // I remove the stage
                    Stage stageToBeRemoved = ServiceLocator.MainModelService.GetStageById(lastStage.Id);
                    logger.Debug("deleting stage " + stageToBeRemoved);
                    // Deletion is registered with CommandManager as an action request rather than
                    // by editing StageList directly.
                    CommandManager.RegisterActionRequest(new DeleteStageAction(stageToBeRemoved, false));
                }

                if (designSection.SeismicOptions.RightEarthquakeStageId != null)
                {
                    // GetStageById returns null for an id it cannot find, and then the seismic
                    // fields for that side are left as they are.
                    Stage eqStageRight = ServiceLocator.MainModelService.GetStageById(designSection.SeismicOptions.RightEarthquakeStageId.Value);
                    if (eqStageRight != null)
                    {
                        // polulate need right wall
                        eqStageRight.RightEarthquakeStageId = designSection.SeismicOptions.RightEarthquakeStageId;
                        // The section's seismic settings are copied onto the stage before the
                        // section forgets them.
                        eqStageRight.KhAllWalls = designSection.SeismicOptions.KhAllWalls;
                        eqStageRight.KhRightWall = designSection.SeismicOptions.KhRightWall;
                        eqStageRight.MilestoneStageId = designSection.SeismicOptions.MilestoneStageId;
                        // The stage whose id equals stageId is kept. With the default 0, every
                        // earthquake stage found here is queued for deletion.
                        if (designSection.SeismicOptions.RightEarthquakeStageId != stageId)
                        {
                            logger.Debug("deleting stage " + eqStageRight);
                            CommandManager.RegisterActionRequest(new DeleteStageAction(eqStageRight, false));
                        }
                        // Clearing the ids means a second call finds both ids null and does
                        // nothing.
                        designSection.SeismicOptions.RightEarthquakeStageId = null;
                        designSection.SeismicOptions.MilestoneStageId = null;
                        designSection.SeismicOptions.KhAllWalls = null;
                        designSection.SeismicOptions.KhRightWall = null;
                    }
                }

                if (designSection.SeismicOptions.LeftEarthquakeStageId != null)
                {
                    Stage eqStageLeft = ServiceLocator.MainModelService.GetStageById(designSection.SeismicOptions.LeftEarthquakeStageId.Value);
                    if (eqStageLeft != null)
                    {
                        // polulate need left wall
                        eqStageLeft.LeftEarthquakeStageId = designSection.SeismicOptions.LeftEarthquakeStageId;
                        eqStageLeft.KhAllWalls = designSection.SeismicOptions.KhAllWalls;
                        eqStageLeft.KhLeftWall = designSection.SeismicOptions.KhLeftWall;
                        eqStageLeft.MilestoneStageId = designSection.SeismicOptions.MilestoneStageId;
                        if (designSection.SeismicOptions.LeftEarthquakeStageId != stageId)
                        {
                            logger.Debug("deleting stage " + eqStageLeft);
                            CommandManager.RegisterActionRequest(new DeleteStageAction(eqStageLeft, false));
                        }
                        designSection.SeismicOptions.LeftEarthquakeStageId = null;
                        designSection.SeismicOptions.MilestoneStageId = null;
                        designSection.SeismicOptions.KhAllWalls = null;
                        designSection.SeismicOptions.KhLeftWall = null;
                    }
                }

                // Backup old value of the flag IsLoadingProject
                StageViewModel.IsLoadingProject = backupIsLoadingProject;
            }

        }

        /// <summary>
        /// Empty body: calling it changes nothing.
        /// </summary>
        public void ClearZombieStructuralElementResults(DesignSection designSection)
        {
        }

        #region get result services
        /// <summary>
        /// Maps a result type to a slot of the displacement array: DISPLACEMENT goes to 0 and any
        /// other type to 1.
        /// </summary>
        private int GetDisplacementType(ResultType type)
        {

            return type == ResultType.DISPLACEMENT ? 0 : 1;

        }
        /// <summary>
        /// Returns the cached displacement service for the section in the slot for type, after
        /// repopulating it with this assumption's Postpara. The same object comes back on every
        /// call for that section and slot, so a reference kept by an earlier caller is repopulated
        /// too. A pair with no stored result reaches Populate as null.
        /// </summary>
        public ParatieDisplacementResultService GetParatieDisplacementResultService(DesignSection designSection, DesignAssumption designAssumption, ResultType type = ResultType.DISPLACEMENT, bool ignoreIncremental = false)
        {      

            // ClearAllResult can null the array itself, so both the array and the slot are
            // recreated on demand.
            if (_paratieDisplacementResultServiceDict == null)
            {
                _paratieDisplacementResultServiceDict = new Dictionary<int, ParatieDisplacementResultService>[2];

            }
            int resultIndex = GetDisplacementType(type);

            if (_paratieDisplacementResultServiceDict[resultIndex] == null)
            {
                _paratieDisplacementResultServiceDict[resultIndex] = new Dictionary<int, ParatieDisplacementResultService>();
            }
            

            // Stays null when the pair has no parsed result; Populate receives it as is.
            Postpara result = null;
            if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }
      
            if (!_paratieDisplacementResultServiceDict[resultIndex].ContainsKey(designSection.Id))
            {
                _paratieDisplacementResultServiceDict[resultIndex].Add(designSection.Id, new ParatieDisplacementResultService());

            }
          
            // Populate runs on every call, so asking for another assumption replaces what the
            // previous caller was reading.
            _paratieDisplacementResultServiceDict[resultIndex][designSection.Id].Populate(type, result, designSection, designAssumption, ignoreIncremental);
          
            return _paratieDisplacementResultServiceDict[resultIndex][designSection.Id];            
        }

        /// <summary>
        /// Builds an envelope by calling Populate on the section's shared service once per listed
        /// assumption, with ignoreIncremental defaulting to true. Only ids are passed, so each
        /// assumption is looked up in the model, and ids with no model object are skipped after
        /// their section entry has been created. An empty list populates nothing.
        /// </summary>
        public ParatieDisplacementResultService GetParatieDisplacementResultServiceForEnvelope(DesignSection designSection, List<int> listDesignAssumptionId, ResultType type = ResultType.DISPLACEMENT, bool ignoreIncremental = true)
        {
            if (_paratieDisplacementResultServiceDict == null)
            {
                _paratieDisplacementResultServiceDict = new Dictionary<int, ParatieDisplacementResultService>[2];

            }
            int resultIndex = GetDisplacementType(type);

            if (_paratieDisplacementResultServiceDict[resultIndex] == null)
            {
                _paratieDisplacementResultServiceDict[resultIndex] = new Dictionary<int, ParatieDisplacementResultService>();
            }
            if (listDesignAssumptionId != null)
            {
                // if empty I don't do anything

                foreach (int designAssumptionId in listDesignAssumptionId)
                {
                    Postpara result = null;
                    if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                        && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumptionId))
                    {
                        result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumptionId];
                    }
                                     
                    if (!_paratieDisplacementResultServiceDict[resultIndex].ContainsKey(designSection.Id))
                    {
                        _paratieDisplacementResultServiceDict[resultIndex].Add(designSection.Id, new ParatieDisplacementResultService());

                    }
                    // THIS IS A HACK NEEDED BECAUSE THERE IS NO EXPLICIT DEPENDENCE BETWEEN SERVICE ADN MODELSERVICE :-(
                    DesignAssumption i2 = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId);
                    // THERE WAS A NULL REFERENCE HERE !!
                    if (i2 != null)
                        _paratieDisplacementResultServiceDict[resultIndex][designSection.Id].Populate(type, result, designSection, i2, ignoreIncremental);




                }
            }
            return _paratieDisplacementResultServiceDict[resultIndex][designSection.Id];
        }

      

        /// <summary>
        /// Same per-section reuse as the displacement getter, for one structural element at one
        /// stage; the service is repopulated on every call.
        /// </summary>
        public ParatieAnnularRingResultService GetParatieAnnularRingResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement,
            bool ignoreIncremental = false)
        {
            if (this._paratieAnnularRingResultServiceDict == null)
            {
                this._paratieAnnularRingResultServiceDict = new Dictionary<int, ParatieAnnularRingResultService>();
            }

            Postpara result = null;
            if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }

            if (!this._paratieAnnularRingResultServiceDict.ContainsKey(designSection.Id))
            {
                this._paratieAnnularRingResultServiceDict.Add(designSection.Id, new ParatieAnnularRingResultService());
            }

            this._paratieAnnularRingResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);

            return this._paratieAnnularRingResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Calls Populate for every listed assumption and every listed stage, with the same
        /// element, on one shared service. Two assumptions and three stages make six calls, in
        /// assumption-major order. Assumption ids unknown to the model are skipped; stage ids are
        /// not checked, so whatever GetStageById returns is passed on.
        /// </summary>
        public ParatieAnnularRingResultService GetParatieAnnularRingResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId,
            BaseStructuralElement structuralElement, bool ignoreIncremental = true)
        {
            if (this._paratieAnnularRingResultServiceDict == null)
            {
                this._paratieAnnularRingResultServiceDict = new Dictionary<int, ParatieAnnularRingResultService>();
            }

            if (listDesignAssumptionId != null)
            {
                // if empty I don't do anything
                foreach (int designAssumptionId in listDesignAssumptionId)
                {
                    Postpara result = null;
                    if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                        && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumptionId))
                    {
                        result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumptionId];
                    }

                    if (!this._paratieAnnularRingResultServiceDict.ContainsKey(designSection.Id))
                    {
                        this._paratieAnnularRingResultServiceDict.Add(designSection.Id, new ParatieAnnularRingResultService());
                    }

                    DesignAssumption designAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId);
                    if (designAssumption != null)
                    {
                        // ignore the incremental flag for environvelope
                        foreach (int stageId in listStageId)
                        {
                            Stage stage = ServiceLocator.MainModelService.GetStageById(stageId);
                            this._paratieAnnularRingResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);
                        }
                    }
                }
            }

            return this._paratieAnnularRingResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Unlike the other getters, returns null on null arguments and caches by (section,
        /// assumption, ignoreIncremental). A cache hit returns the stored service without
        /// repopulating it, so new results reach callers only after ClearResult or ClearServices
        /// has removed the key.
        /// </summary>
        public ParatieBeamResultService GetParatieBeamResultService(
    DesignSection designSection,
    DesignAssumption designAssumption,
    bool ignoreIncremental = false)
        {
            if (designSection is null || designAssumption is null)
                return null;

            // Ensure cache exists
            _paratieBeamResultServiceDict ??= new Dictionary<(int, int, bool), ParatieBeamResultService>();

            // ignoreIncremental is part of the key, so the two views of the same pair are cached
            // as separate services.
            var key = (designSection.Id, designAssumption.Id, ignoreIncremental);

            // Fast path: cache hit
            if (_paratieBeamResultServiceDict.TryGetValue(key, out var cached))
                return cached;

            // Ensure outer dictionary exists
            _resultListByDesignSectionAndDesignAssumption ??= new Dictionary<int, Dictionary<int, Postpara>>();

            // Resolve postpara without mutating dictionaries further
            Postpara result = null;
            // The ??= above makes sure this lookup never reads a null dictionary; a missing
            // section, null inner map or missing assumption leaves result null.
            if (_resultListByDesignSectionAndDesignAssumption.TryGetValue(designSection.Id, out var assumptionsDict) &&
                assumptionsDict is not null &&
                assumptionsDict.TryGetValue(designAssumption.Id, out var postpara))
            {
                result = postpara;
            }

            // Build and populate service
            var service = new ParatieBeamResultService();
            // A fresh service for each key, so different assumptions never share one object as
            // they do in the per-section caches.
            service.PopulateParatieBeamResult(result, designSection, designAssumption, ignoreIncremental);

            // Stored only after population, so the cache never holds a service that is not yet
            // filled.
            _paratieBeamResultServiceDict[key] = service;
            return service;
        }

        /// <summary>
        /// Not cached: each call builds a new service and populates it once per listed assumption
        /// known to the model. A null section or a null or empty list returns null. A null results
        /// dictionary returns the service unpopulated.
        /// </summary>
        public ParatieBeamResultService GetParatieBeamResultServiceForEnvelope(
            DesignSection designSection,
            List<int> listDesignAssumptionId,
            bool ignoreIncremental = true)
        {
            if (designSection is null || listDesignAssumptionId is null || listDesignAssumptionId.Count == 0)
                return null;

            // A new object per call, so envelopes never share state with the cached beam services.
            var service = new ParatieBeamResultService();

            foreach (var designAssumptionId in listDesignAssumptionId)
            {
                if (_resultListByDesignSectionAndDesignAssumption != null)
                {
                    Postpara result = null;
                    if (_resultListByDesignSectionAndDesignAssumption.TryGetValue(designSection.Id, out var assumptionsDict) &&
                        assumptionsDict is not null &&
                        assumptionsDict.TryGetValue(designAssumptionId, out var postpara))
                    {
                        result = postpara;
                    }

                    var designAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId);
                    if (designAssumption != null)
                    {
                        // IMPORTANT: pass the effective postpara (may be null)
                        service.PopulateParatieBeamResult(result, designSection, designAssumption, ignoreIncremental);
                    }
                }
            }

            return service;
        }

        /// <summary>
        /// Per-section reuse like the displacement getter, with no stage or element parameter;
        /// repopulated on every call.
        /// </summary>
        public ParatieCwallResultService GetParatieCwallResultService(DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental = false)
        {
            if (this._paratieCwallResultServiceDict == null)
            {
                this._paratieCwallResultServiceDict = new Dictionary<int, ParatieCwallResultService>();
            }

            Postpara result = null;
            if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }

            if (!this._paratieCwallResultServiceDict.ContainsKey(designSection.Id))
            {
                this._paratieCwallResultServiceDict.Add(designSection.Id, new ParatieCwallResultService());
            }

            this._paratieCwallResultServiceDict[designSection.Id].PopulateParatieCwallResult(result,
                                                                                             designSection,
                                                                                             designAssumption,
                                                                                             ignoreIncremental);

            return this._paratieCwallResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Envelope over assumptions only. Each known assumption repopulates the section's shared
        /// wall service in list order, and unknown ids are skipped.
        /// </summary>
        public ParatieCwallResultService GetParatieCwallResultServiceForEnvelope(DesignSection designSection,
                                                                                        List<int> listDesignAssumptionId,
                                                                                        bool ignoreIncremental = true)
        {
            if (this._paratieCwallResultServiceDict == null)
            {
                this._paratieCwallResultServiceDict = new Dictionary<int, ParatieCwallResultService>();
            }

            if (listDesignAssumptionId != null)
            {
                // if empty I don't do anything
                foreach (int designAssumptionId in listDesignAssumptionId)
                {
                    Postpara result = null;
                    if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                        && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumptionId))
                    {
                        result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumptionId];
                    }

                    if (!this._paratieCwallResultServiceDict.ContainsKey(designSection.Id))
                    {
                        this._paratieCwallResultServiceDict.Add(designSection.Id, new ParatieCwallResultService());
                    }

                    DesignAssumption designAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId);
                    if (designAssumption != null)
                    {
                        this._paratieCwallResultServiceDict[designSection.Id].PopulateParatieCwallResult(result,
                                                                                                         designSection,
                                                                                                         designAssumption,
                                                                                                         ignoreIncremental);
                    }
                }
            }

            return this._paratieCwallResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Per-section slab service, repopulated on every call for the given element and stage.
        /// </summary>
        public ParatieSlabResultService GetParatieSlabResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement,
            bool ignoreIncremental = false)
        {
            if (this._paratieSlabResultServiceDict == null)
            {
                this._paratieSlabResultServiceDict = new Dictionary<int, ParatieSlabResultService>();
            }

            Postpara result = null;
            if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }

            if (!this._paratieSlabResultServiceDict.ContainsKey(designSection.Id))
            {
                this._paratieSlabResultServiceDict.Add(designSection.Id, new ParatieSlabResultService());
            }

            this._paratieSlabResultServiceDict[designSection.Id].PopulateParatieSlabResult(result,
                                                                                           structuralElement,
                                                                                           stage,
                                                                                           designSection,
                                                                                           designAssumption,
                                                                                           ignoreIncremental);

            return this._paratieSlabResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Envelope over every assumption-and-stage pair, all populated into the shared slab
        /// service, in the same order as the annular ring envelope.
        /// </summary>
        public ParatieSlabResultService GetParatieSlabResultServiceForEnvelope(List<int> listStageId,
                                                                                        DesignSection designSection,
                                                                                        List<int> listDesignAssumptionId,
                                                                                        BaseStructuralElement structuralElement,
                                                                                        bool ignoreIncremental = true)
        {
            if (this._paratieSlabResultServiceDict == null)
            {
                this._paratieSlabResultServiceDict = new Dictionary<int, ParatieSlabResultService>();
            }

            if (listDesignAssumptionId != null)
            {
                // if empty I don't do anything
                foreach (int designAssumptionId in listDesignAssumptionId)
                {
                    Postpara result = null;
                    if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                        && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumptionId))
                    {
                        result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumptionId];
                    }

                    if (!this._paratieSlabResultServiceDict.ContainsKey(designSection.Id))
                    {
                        this._paratieSlabResultServiceDict.Add(designSection.Id, new ParatieSlabResultService());
                    }

                    DesignAssumption designAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId);
                    if (designAssumption != null)
                    {
                        foreach (int stageId in listStageId)
                        {
                            Stage stage = ServiceLocator.MainModelService.GetStageById(stageId);
                            this._paratieSlabResultServiceDict[designSection.Id].PopulateParatieSlabResult(result,
                                                                                                           structuralElement,
                                                                                                           stage,
                                                                                                           designSection,
                                                                                                           designAssumption,
                                                                                                           ignoreIncremental);
                        }
                    }
                }
            }

            return this._paratieSlabResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Wire results, with the same per-section reuse and repopulation as the slab getter.
        /// </summary>
        public ParatieWireResultService GetParatieWireResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement,
            bool ignoreIncremental = false)
        {
            if (this._paratieWireResultServiceDict == null)
            {
                this._paratieWireResultServiceDict = new Dictionary<int, ParatieWireResultService>();
            }

            Postpara result = null;
            if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }

            if (!this._paratieWireResultServiceDict.ContainsKey(designSection.Id))
            {
                this._paratieWireResultServiceDict.Add(designSection.Id, new ParatieWireResultService());
            }

            this._paratieWireResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);

            return this._paratieWireResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Envelope over assumption-and-stage pairs for wires; assumption ids missing from the
        /// model are skipped.
        /// </summary>
        public ParatieWireResultService GetParatieWireResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId,
            BaseStructuralElement structuralElement, bool ignoreIncremental = true)
        {
            if (this._paratieWireResultServiceDict == null)
            {
                this._paratieWireResultServiceDict = new Dictionary<int, ParatieWireResultService>();
            }

            if (listDesignAssumptionId != null)
            {
                // if empty I don't do anything
                foreach (int designAssumptionId in listDesignAssumptionId)
                {
                    Postpara result = null;
                    if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                        && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumptionId))
                    {
                        result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumptionId];
                    }

                    if (!this._paratieWireResultServiceDict.ContainsKey(designSection.Id))
                    {
                        this._paratieWireResultServiceDict.Add(designSection.Id, new ParatieWireResultService());
                    }

                    DesignAssumption designAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId);
                    if (designAssumption != null)
                    {
                        // ignore the incremental flag for environvelope
                        foreach (int stageId in listStageId)
                        {
                            Stage stage = ServiceLocator.MainModelService.GetStageById(stageId);
                            this._paratieWireResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);
                        }
                    }
                }
            }

            return this._paratieWireResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Cslip results, repopulated into the section's single cslip service on every call.
        /// </summary>
        public ParatieCslipResultService GetParatieCslipResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement,
            bool ignoreIncremental = false)
        {
            if (this._paratieCslipResultServiceDict == null)
            {
                this._paratieCslipResultServiceDict = new Dictionary<int, ParatieCslipResultService>();
            }

            Postpara result = null;
            if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }

            if (!this._paratieCslipResultServiceDict.ContainsKey(designSection.Id))
            {
                this._paratieCslipResultServiceDict.Add(designSection.Id, new ParatieCslipResultService());
            }

            this._paratieCslipResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);

            return this._paratieCslipResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Envelope over assumption-and-stage pairs for cslip elements, populated into the same
        /// shared service.
        /// </summary>
        public ParatieCslipResultService GetParatieCslipResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId,
                    BaseStructuralElement structuralElement, bool ignoreIncremental = true)
        {
            if (this._paratieCslipResultServiceDict == null)
            {
                this._paratieCslipResultServiceDict = new Dictionary<int, ParatieCslipResultService>();
            }

            if (listDesignAssumptionId != null)
            {
                // if empty I don't do anything
                foreach (int designAssumptionId in listDesignAssumptionId)
                {
                    Postpara result = null;
                    if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                        && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumptionId))
                    {
                        result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumptionId];
                    }

                    if (!this._paratieCslipResultServiceDict.ContainsKey(designSection.Id))
                    {
                        this._paratieCslipResultServiceDict.Add(designSection.Id, new ParatieCslipResultService());
                    }

                    DesignAssumption designAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId);
                    if (designAssumption != null)
                    {
                        // ignore the incremental flag for environvelope
                        foreach (int stageId in listStageId)
                        {
                            Stage stage = ServiceLocator.MainModelService.GetStageById(stageId);
                            this._paratieCslipResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);
                        }
                    }
                }
            }

            return this._paratieCslipResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Elpl results, repopulated into the section's single elpl service on every call.
        /// </summary>
        public ParatieElplResultService GetParatieElplResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement,
            bool ignoreIncremental = false)
        {
            if (this._paratieElplResultServiceDict == null)
            {
                this._paratieElplResultServiceDict = new Dictionary<int, ParatieElplResultService>();
            }

            Postpara result = null;
            if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }

            if (!this._paratieElplResultServiceDict.ContainsKey(designSection.Id))
            {
                this._paratieElplResultServiceDict.Add(designSection.Id, new ParatieElplResultService());
            }

            this._paratieElplResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);

            return this._paratieElplResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Envelope over assumption-and-stage pairs for elpl elements; each pair is one Populate
        /// call on the shared service.
        /// </summary>
        public ParatieElplResultService GetParatieElplResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId,
                    BaseStructuralElement structuralElement, bool ignoreIncremental = true)
        {
            if (this._paratieElplResultServiceDict == null)
            {
                this._paratieElplResultServiceDict = new Dictionary<int, ParatieElplResultService>();
            }

            if (listDesignAssumptionId != null)
            {
                // if empty I don't do anything
                foreach (int designAssumptionId in listDesignAssumptionId)
                {
                    Postpara result = null;
                    if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                        && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumptionId))
                    {
                        result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumptionId];
                    }

                    if (!this._paratieElplResultServiceDict.ContainsKey(designSection.Id))
                    {
                        this._paratieElplResultServiceDict.Add(designSection.Id, new ParatieElplResultService());
                    }

                    DesignAssumption designAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId);
                    if (designAssumption != null)
                    {
                        // ignore the incremental flag for environvelope
                        foreach (int stageId in listStageId)
                        {
                            Stage stage = ServiceLocator.MainModelService.GetStageById(stageId);
                            this._paratieElplResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);
                        }
                    }
                }
            }

            return this._paratieElplResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Cela results, repopulated into the section's single cela service on every call.
        /// </summary>
        public ParatieCelaResultService GetParatieCelaResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement,
            bool ignoreIncremental = false)
        {
            if (this._paratieCelaResultServiceDict == null)
            {
                this._paratieCelaResultServiceDict = new Dictionary<int, ParatieCelaResultService>();
            }

            Postpara result = null;
            if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }

            if (!this._paratieCelaResultServiceDict.ContainsKey(designSection.Id))
            {
                this._paratieCelaResultServiceDict.Add(designSection.Id, new ParatieCelaResultService());
            }

            this._paratieCelaResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);

            return this._paratieCelaResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Envelope over assumption-and-stage pairs for cela elements; unknown assumption ids are
        /// skipped.
        /// </summary>
        public ParatieCelaResultService GetParatieCelaResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId,
                    BaseStructuralElement structuralElement, bool ignoreIncremental = true)
        {
            if (this._paratieCelaResultServiceDict == null)
            {
                this._paratieCelaResultServiceDict = new Dictionary<int, ParatieCelaResultService>();
            }

            if (listDesignAssumptionId != null)
            {
                // if empty I don't do anything
                foreach (int designAssumptionId in listDesignAssumptionId)
                {
                    Postpara result = null;
                    if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                        && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumptionId))
                    {
                        result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumptionId];
                    }

                    if (!this._paratieCelaResultServiceDict.ContainsKey(designSection.Id))
                    {
                        this._paratieCelaResultServiceDict.Add(designSection.Id, new ParatieCelaResultService());
                    }

                    DesignAssumption designAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId);
                    if (designAssumption != null)
                    {
                        // ignore the incremental flag for environvelope
                        foreach (int stageId in listStageId)
                        {
                            Stage stage = ServiceLocator.MainModelService.GetStageById(stageId);
                            this._paratieCelaResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);
                        }
                    }
                }
            }

            return this._paratieCelaResultServiceDict[designSection.Id];
        }


        /// <summary>
        /// Truss results, repopulated into the section's single truss service on every call.
        /// </summary>
        public ParatieTrussResultService GetParatieTrussResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement,
            bool ignoreIncremental = false)
        {
            if (this._paratieTrussResultServiceDict == null)
            {
                this._paratieTrussResultServiceDict = new Dictionary<int, ParatieTrussResultService>();
            }

            Postpara result = null;
            if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }

            if (!this._paratieTrussResultServiceDict.ContainsKey(designSection.Id))
            {
                this._paratieTrussResultServiceDict.Add(designSection.Id, new ParatieTrussResultService());
            }

            this._paratieTrussResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);

            return this._paratieTrussResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Envelope over assumption-and-stage pairs for truss elements, populated into the same
        /// shared service.
        /// </summary>
        public ParatieTrussResultService GetParatieTrussResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId,
                    BaseStructuralElement structuralElement, bool ignoreIncremental = true)
        {
            if (this._paratieTrussResultServiceDict == null)
            {
                this._paratieTrussResultServiceDict = new Dictionary<int, ParatieTrussResultService>();
            }

            if (listDesignAssumptionId != null)
            {
                // if empty I don't do anything
                foreach (int designAssumptionId in listDesignAssumptionId)
                {
                    Postpara result = null;
                    if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                        && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumptionId))
                    {
                        result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumptionId];
                    }

                    if (!this._paratieTrussResultServiceDict.ContainsKey(designSection.Id))
                    {
                        this._paratieTrussResultServiceDict.Add(designSection.Id, new ParatieTrussResultService());
                    }

                    DesignAssumption designAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId);
                    if (designAssumption != null)
                    {
                        // ignore the incremental flag for environvelope
                        foreach (int stageId in listStageId)
                        {
                            Stage stage = ServiceLocator.MainModelService.GetStageById(stageId);
                            this._paratieTrussResultServiceDict[designSection.Id].Populate(result, structuralElement, stage, designSection, designAssumption, ignoreIncremental);
                        }
                    }
                }
            }

            return this._paratieTrussResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Soil results for one pair. There is no stage or element parameter, so one Populate
        /// covers the whole section for that assumption.
        /// </summary>
        public ParatieSoilResultService GetParatieSoilResultService(DesignSection designSection, DesignAssumption designAssumption,
            bool ignoreIncremental = false)
        {
            if (this._paratieSoilResultServiceDict == null)
            {
                this._paratieSoilResultServiceDict = new Dictionary<int, ParatieSoilResultService>();
            }

            Postpara result = null;
            if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }

            if (!this._paratieSoilResultServiceDict.ContainsKey(designSection.Id))
            {
                this._paratieSoilResultServiceDict.Add(designSection.Id, new ParatieSoilResultService());
            }

            this._paratieSoilResultServiceDict[designSection.Id].Populate(result, designSection, designAssumption, ignoreIncremental=false);

            return this._paratieSoilResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Repopulates the shared soil service only when it is not yet populated or was last
        /// populated for a different assumption. Trace: with the service last filled for assumption
        /// 4 and ids [4, 7], id 4 is skipped and id 7 triggers Populate. A call with the same
        /// single id returns the service untouched.
        /// </summary>
        public ParatieSoilResultService GetParatieSoilResultServiceForEnvelope(DesignSection designSection, List<int> listDesignAssumptionId, 
            bool ignoreIncremental = true)
        {
            if (this._paratieSoilResultServiceDict == null)
            {
                this._paratieSoilResultServiceDict = new Dictionary<int, ParatieSoilResultService>();
            }

            if (listDesignAssumptionId != null)
            {
                // if empty I don't do anything
                foreach (int designAssumptionId in listDesignAssumptionId)
                {
                    Postpara result = null;
                    if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                        && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumptionId))
                    {
                        result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumptionId];
                    }

                    if (!this._paratieSoilResultServiceDict.ContainsKey(designSection.Id))
                    {
                        this._paratieSoilResultServiceDict.Add(designSection.Id, new ParatieSoilResultService());
                    }

                    DesignAssumption designAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId);
                    if (designAssumption != null)
                    {
                        // Populated is tested first, so DesignAssumption is read only on a service
                        // that has been populated.
                        if (!(this._paratieSoilResultServiceDict[designSection.Id].Populated) || (this._paratieSoilResultServiceDict[designSection.Id].DesignAssumption.Id != designAssumptionId))
                        {
                            this._paratieSoilResultServiceDict[designSection.Id].Populate(result, designSection, designAssumption, ignoreIncremental);
                        }
                    }
                }
            }

            return this._paratieSoilResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Thrust summary for one pair, repopulated into the section's single service on every
        /// call.
        /// </summary>
        public ParatieThrustResultService GetParatieThrustSummaryResultService(DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental = false)
        {
            if (this._paratieThrustSummaryServiceDict == null)
            {
                this._paratieThrustSummaryServiceDict = new Dictionary<int, ParatieThrustResultService>();
            }

            Postpara result = null;
            if (this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id)
                && this._resultListByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                result = this._resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
            }

            if (!this._paratieThrustSummaryServiceDict.ContainsKey(designSection.Id))
            {
                this._paratieThrustSummaryServiceDict.Add(designSection.Id, new ParatieThrustResultService());
            }

            this._paratieThrustSummaryServiceDict[designSection.Id].Populate(result, designSection, designAssumption, ignoreIncremental);

            return this._paratieThrustSummaryServiceDict[designSection.Id];
        }
        #endregion

        #region update of 24 Apr 2018, diaphragm modelling at ground surface level
        #region service to estimate the settlement included into a  metric nxn
        /// <summary>
        /// Builds a settlement curve behind the wall with the chosen estimator, maps it from
        /// distance-from-wall into section x coordinates, flips its sign and drops points outside
        /// the section. Returns null for a null wall or stage, and for the two methods that only
        /// show a "not implemented" box; an estimator that returns null passes null through.
        /// </summary>
        public List<CoordinateValuePair> GetSettlementResults(Wall wall, Stage stage, DesignAssumption da, SettlementEstimEnum methreq = SettlementEstimEnum.PPLUS_NOVA)
        {


            if (wall == null || stage == null)
            {
                return null;
            }
            List<CoordinateValuePair> resultCurve = new List<CoordinateValuePair>();
            switch (methreq)
            {
                case SettlementEstimEnum.PPLUS_NOVA:
                    // Each estimator returns the distance from the wall as X and a positive
                    // settlement as Value.
                    resultCurve = this.CalculateSettlementEstimPPLUS(wall, stage, da);
                    break;

                case SettlementEstimEnum.CLOUGH_OROURKE_SANDS:
                    MessageBox.Show("NOT IMPLEMENTED YET");
                    resultCurve = null;
                    break;

                case SettlementEstimEnum.CLOUGH_OROURKE_CLAYS:
                    MessageBox.Show("NOT IMPLEMENTED YET");
                    resultCurve = null;
                    break;

                case SettlementEstimEnum.BOONE_WESTLAND:
                    resultCurve = this.CalculateSettlementEstimBooneW(wall, stage, da);
                    break;

                case SettlementEstimEnum.KJHH:
                    resultCurve = this.CalculateSettlementEstimKJHH(wall, stage, da);
                    break;

                default:
                    break;
            }

            // A null curve skips both steps below and is returned as null.
            if (resultCurve != null)
            {
                // transform coordinate in real space and reverse for right wall      

                if (resultCurve.Count > 0)
                {
                    // Trace of the mapping: with the wall at x = 10 and ExitCosine = -1, a point 2
                    // from the wall goes to 10 - (-1)·2 = 12; with ExitCosine = 1 it goes to 8.
                    double xWallBase = wall.X.Value.Value;
                    double cosWall = wall.ExitCosine.Value.Value;
                    double xTemp = 0;
                    for (int i = 0; i < resultCurve.Count; i++)
                    {
                        xTemp = resultCurve[i].X;
                        resultCurve[i].X = xWallBase - cosWall * xTemp;
                        // Negated so the settlement plots downward.
                        resultCurve[i].Value *= -1;
                    }
                    if (cosWall > 0)
                    {
                        // With a positive cosine, x decreases along the curve, so reversing it
                        // leaves the points in increasing x.
                        resultCurve.Reverse();
                    }
                }

                // zero the values outside the xMin and xMax


                double xmin = (double)stage.Parent.XMin;
                // The section's lateral limits. The casts need XMin and XMax to hold values.
                double xmax = (double)stage.Parent.XMax;
                bool toBeDone = false;
                // Elements cannot be removed from a List inside foreach, so each pass removes the
                // first out-of-range point and starts again, and a pass that finds none ends the
                // loop. n out-of-range points take n + 1 passes.
                do
                {
                    toBeDone = false;
                    foreach (CoordinateValuePair cVP in resultCurve)
                    {
                        if (cVP.X < xmin || cVP.X > xmax)
                        {
                            resultCurve.Remove(cVP);
                            toBeDone = true;
                            break;
                        }
                        else
                        {
                            toBeDone = false;
                        }
                    }
                } while (toBeDone);
            }

            return resultCurve;
        }
        #endregion

        /// <summary>
        /// Returns the stored input file path for the pair, or null. Looking up an unknown section
        /// adds an empty inner dictionary for it as a side effect.
        /// </summary>
        public string GetParatieInputFile(DesignSection designSection, DesignAssumption designAssumption)
        {
            if (this._inputFileDict == null)
            {
                this._inputFileDict = new Dictionary<int, Dictionary<int, string>>();
            }

            if (!this._inputFileDict.ContainsKey(designSection.Id))
            {
                this._inputFileDict.Add(designSection.Id, new Dictionary<int, string>());
            }
            if (!this._inputFileDict[designSection.Id].ContainsKey(designAssumption.Id))
            {
                return null;
            }
            else
            {
                return this._inputFileDict[designSection.Id][designAssumption.Id];
            }
        }   
        #endregion
        #region local ancillary methods
        /// <summary>
        /// Disposes the worker once; the disposed flag guards against repeat calls from Dispose and
        /// the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.backgroundWorker.Dispose();

                this.disposed = true;
            }
        }
        
        /// <summary>
        /// Shows a dialog when seismic loads are on and any used analysis layer on either wall has
        /// clay behaviour. It is an error box when SeismicMethod holds the enum's default value,
        /// otherwise a warning box. Callers go on to run the analysis in both cases.
        /// </summary>
        void CheckSeismicLoad(DesignSection designSection)
        {
            if (designSection.SeismicOptions.IncludeSeismicLoads)
            {
                bool clayGotcha = false;

                if (designSection.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
                {
                    foreach (AnalysisSoilLayer asl in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                    {
                        if (asl.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            if (asl.Used == true)
                            {
                                clayGotcha = true;
                                // break leaves only the left-wall loop; the right wall is still
                                // scanned, but it cannot turn a true result back to false.
                                break;
                            }
                        }
                    }
                }
                if (designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
                {
                    foreach (AnalysisSoilLayer asl in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
                    {
                        if (asl.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            if (asl.Used == true)
                            {
                                clayGotcha = true;
                                break;
                            }
                        }
                    }
                }

                if (clayGotcha)
                {
                    // default(SeismicMethodEnum) is the enum's zero value.
                    if (designSection.SeismicOptions.SeismicMethod == default(SeismicMethodEnum))
                    {
                        MessageBox.Show(ModelCheckerRes.SeismicOptionForClay, ModelCheckerRes.SeismicOption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        MessageBox.Show(ModelCheckerRes.SeismicOptionForClay_User, ModelCheckerRes.SeismicOption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }

            }
        }


        /// <summary>
        /// Writes a flag for the pair, creating the section's inner dictionary on demand and then
        /// overwriting or adding the entry. A null section or assumption throws
        /// NullReferenceException.
        /// </summary>
        private void SetValidAnalysisResultsPresent(DesignSection designSection, DesignAssumption designAssumption, bool present)
        {
            if (!this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption.Add(designSection.Id, new Dictionary<int, bool>());
            }

            if (this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption[designSection.Id].ContainsKey(designAssumption.Id))
            {
                this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id] = present;
            }
            else
            {
                this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption[designSection.Id].Add(designAssumption.Id, present);
            }
        }

        #region analysis process methods management
        /// <summary>
        /// A request is dropped silently while a run is in progress, so runs over several sections
        /// are queued and started one at a time. The design assumption argument is not passed to the
        /// engine.
        /// </summary>
        private void RunAnalysisOnDesignSection(bool designWillFollow, Project project, DesignSection designSection, DesignAssumption designAssumption = null, SeepagePressures seepagePressures = null)
        {
            // The completion handler reads this field back when the run ends.
            this.designWillFollow = designWillFollow;
            if (!this.backgroundWorker.IsBusy)
            {
                // The tuple keeps DoWork's argument typed; DoWork never reads its third item, the
                // assumption.
                Tuple<Project, DesignSection, DesignAssumption, SeepagePressures> args = Tuple.Create<Project, DesignSection, DesignAssumption, SeepagePressures>(project, designSection, designAssumption, seepagePressures);

                // RunWorkerAsync returns at once; DoWork runs on a thread-pool thread while the
                // code below goes on in the caller's thread.
                this.backgroundWorker.RunWorkerAsync(args);

                logger.Debug("analysis started");

                AnalysisMessageTO tO = new AnalysisMessageTO(AnalysisMessageTypeEnum.START);
                tO.DesignWillFollow = designWillFollow;
                // Marks every assumption of the section stale and notifies listeners, but skips
                // seismic options, so earthquake stages are not deleted when a run starts.
                this.InvalidateAnalysisResults(designSection, true, true, 0);
                logger.Debug("EVENT SND - AnalysisEvent - START");
                // The START message carries no section; the completion message later names the
                // section, taken from the engine.
                WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.START, tO));
            }
        }

        /// <summary>
        /// Starts the oldest queued run when the worker is free. It is called after queuing and at
        /// the end of each completion, so a batch runs one section after another.
        /// </summary>
        private void RunNextPendingDesignSection()
        {
            if (!this.backgroundWorker.IsBusy && this.pendingDesignSectionRuns.Count > 0)
            {
                Tuple<bool, Project, DesignSection, SeepagePressures> next = this.pendingDesignSectionRuns.Dequeue();
                this.RunAnalysisOnDesignSection(next.Item1, next.Item2, next.Item3, null, next.Item4);
            }
        }

        /// <summary>
        /// Runs on the worker thread. The engine is replaced before execution so Abort and the
        /// completion handler act on this run's instance. Any exception is logged and rethrown, so
        /// the worker reports it as e.Error.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Tuple<Project, DesignSection, DesignAssumption, SeepagePressures> args = e.Argument as Tuple<Project, DesignSection, DesignAssumption, SeepagePressures>;

            // analysis invocation: synchronous call
            this.engine = new ParatieAnalysisEngine();
            // The result is passed to Execute unchanged.
            bool engineInstancePresent = AppChecker.OnlyOneInstanceRunning();
            try
            {
                string versionNumber = ServiceLocator.ApplicationService.VersionNumber;
                // Tuple items 1, 2 and 4 are the project, the section and the seepage pressures;
                // the version string comes from the application service.
                this.engine.Execute(versionNumber, args.Item1, args.Item2, engineInstancePresent, args.Item4);
            }
            catch (Exception ex)
            {
                logger.Error("PARATIE EXCEPTION", ex);
                throw;
            }
        }

        /// <summary>
        /// When the worker was started from a UI thread, BackgroundWorker raises this on that
        /// thread. It copies the engine's file dictionaries and analysed section into a message,
        /// chooses ABORT, FINISH_WITH_ERRORS or FINISH, sends it, and only then starts the next
        /// queued run. Because Send is synchronous, this class's handler reads the finished run's
        /// files before the next run replaces the engine.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // filename are preserverd by engine component when ParatieAnalysisException are generated
            AnalysisMessageTO tO = new AnalysisMessageTO();
            tO.TemporaryFolderPath = this.engine.TemporaryFolderPath;
            tO.InputFileName = this.engine.InputFileName;
            tO.OutputFileName = this.engine.OutputFileName;
            tO.JournalFileName = this.engine.JournalFileName;
            // The analysed section comes from the engine rather than from the request, so the
            // handler clears and reloads exactly the section the engine processed.
            tO.AnalyzedDesignSection = this.engine.CurrentDesignSection;
            tO.DesignWillFollow = this.designWillFollow;

            // DoWork logs and rethrows every exception, so a failed, cancelled or aborted run
            // reports its error here. An error that is not a ParatieAnalysisException maps to
            // UNKNOWN.
            if (e.Error != null)
            {
                logger.Debug("work completed with errors");

                // error occurred, the analysisService component should notify an event to Gui with the right messageType
                switch ((e.Error as ParatieAnalysisException)?.Code)
                {
                    // The `as` cast yields null for any other exception type, and `?.` then gives
                    // a null code that falls to the default case.
                    case ParatieExceptionCodeEnum.ABORT_ANALYSIS:
                        tO.AnalysisMessageType = AnalysisMessageTypeEnum.ABORT_ANALYSIS;
                        break;
                    case ParatieExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE:
                        // All four file-related codes map to the same message type as
                        // UNABLE_TO_CREATE_TEMPORARY_FILES, so listeners cannot tell them apart.
                        tO.AnalysisMessageType = AnalysisMessageTypeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES;
                        break;
                    case ParatieExceptionCodeEnum.PREPROCESS_FILE_NOT_FOUND:
                        tO.AnalysisMessageType = AnalysisMessageTypeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES;
                        break;
                    case ParatieExceptionCodeEnum.POSTPROCESS_FILE_NOT_FOUND:
                        tO.AnalysisMessageType = AnalysisMessageTypeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES;
                        break;
                    case ParatieExceptionCodeEnum.SOLVER_FILE_NOT_FOUND:
                        tO.AnalysisMessageType = AnalysisMessageTypeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES;
                        break;
                    case ParatieExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES:
                        tO.AnalysisMessageType = AnalysisMessageTypeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES;
                        break;
                    default:
                        tO.AnalysisMessageType = AnalysisMessageTypeEnum.UNKNOWN;
                        break;
                }

                if (tO.AnalysisMessageType == AnalysisMessageTypeEnum.ABORT_ANALYSIS)
                {
                    // if analysis has been aborted the event only notifies this condition
                    logger.Debug("EVENT SND - AnalysisEvent - ABORT");
                    // ABORT leaves stored results untouched here; the START of this run had
                    // already marked them stale.
                    WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.ABORT, tO));
                }
                else
                {
                    // otherwise the fix action to be taken is: loading files way and manage errors
                    logger.Debug("EVENT SND - AnalysisEvent - FINISH_WITH_ERRORS");
                    // FINISH_WITH_ERRORS makes this class's handler read the journals, so the
                    // engine's error details reach GetJournal.
                    WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.FINISH_WITH_ERRORS, tO));
                }
            }
            else
            {

                logger.Debug("work completed");


                // FINISH makes this class's handler read result files, journals and input names
                // for the analysed section.
                tO.AnalysisMessageType = AnalysisMessageTypeEnum.FINISH;
                logger.Debug("EVENT SND - AnalysisEvent - FINISH");
                WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.FINISH, tO));
            }

            // This runs after success and failure alike, so a failed section does not stop the
            // batch; after Stop the queue is empty and nothing follows.
            this.RunNextPendingDesignSection();
        }

        /// <summary>
        /// Deserializes a Postpara from the XML file with DataContractSerializer and stores it for
        /// the pair, replacing any previous one. Any failure is logged and shown in a message box,
        /// and nothing is stored.
        /// </summary>
        private void ReadResultFile(string filePath, int designSectionId, int designAssumptionId)
        {
            FileStream fs = null;
            try
            {
                // FileMode.Open throws FileNotFoundException for a missing file, which the first
                // catch reports.
                fs = new FileStream(filePath, FileMode.Open);


                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas()))
                {
                    // Once the reader exists the using block disposes it, and fs is set to null so
                    // the finally block closes the stream only when creating the reader failed.
                    fs = null;

                    DataContractSerializer ser = new DataContractSerializer(typeof(Postpara));
                    // The true argument makes the serializer check the root element name against
                    // the Postpara contract before reading.
                    Postpara postpara = (Postpara)ser.ReadObject(reader, true);

                    if (!this._resultListByDesignSectionAndDesignAssumption.ContainsKey(designSectionId))
                    {
                        this._resultListByDesignSectionAndDesignAssumption.Add(designSectionId, new Dictionary<int, Postpara>());
                    }
                    if (!this._resultListByDesignSectionAndDesignAssumption[designSectionId].ContainsKey(designAssumptionId))
                    {
                        this._resultListByDesignSectionAndDesignAssumption[designSectionId].Add(designAssumptionId, postpara);
                    }
                    else
                    {
                        this._resultListByDesignSectionAndDesignAssumption[designSectionId][designAssumptionId] = postpara;
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                logger.Error("Cannot find Result file: " + filePath, ex);
                MessageBox.Show("Cannot find Result file: " + filePath);
            }
            catch (Exception ex)
            {
                logger.Error("Cannot read Result file: " + filePath, ex);
                MessageBox.Show("Cannot read Result file: " + filePath);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Same pattern as ReadResultFile, for Journal objects. Only FileNotFoundException and
        /// XmlException are caught; any other failure propagates to the message handler and from
        /// there to the sender.
        /// </summary>
        private void ReadJournalFile(string filePath, int designSectionId, int designAssumptionId)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(filePath, FileMode.Open);


                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas()))
                {
                    fs = null;

                    DataContractSerializer ser = new DataContractSerializer(typeof(Journal));
                    Journal journal = (Journal)ser.ReadObject(reader, true);

                    if (!this.journalByDesignSectionAndDesignAssumption.ContainsKey(designSectionId))
                    {
                        this.journalByDesignSectionAndDesignAssumption.Add(designSectionId, new Dictionary<int, Journal>());
                    }
                    if (!this.journalByDesignSectionAndDesignAssumption[designSectionId].ContainsKey(designAssumptionId))
                    {
                        this.journalByDesignSectionAndDesignAssumption[designSectionId].Add(designAssumptionId, journal);
                    }
                    else
                    {
                        this.journalByDesignSectionAndDesignAssumption[designSectionId][designAssumptionId] = journal;
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                logger.Error("Cannot find Journal file: " + filePath, ex);
                MessageBox.Show("Cannot find Journal file: " + filePath);
            }
            catch (XmlException ex)
            {
                logger.Error("Cannot read Journal file: " + filePath, ex);
                // The parser's message is appended so the dialog shows where the journal file is
                // malformed.
                MessageBox.Show("Cannot read Journal file: " + filePath + "\n\n" + ex.Message);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }



        /// <summary>
        /// Writes the input path for the pair; a later run for the same pair replaces the earlier
        /// path.
        /// </summary>
        private void AcquireInputFilesNames(int designSectionId, int designAssumptionId, string fileName)
        {
            if (!this._inputFileDict.ContainsKey(designSectionId))
            {
                this._inputFileDict.Add(designSectionId, new Dictionary<int, string>());
            }
            if (!this._inputFileDict[designSectionId].ContainsKey(designAssumptionId))
            {
                this._inputFileDict[designSectionId].Add(designAssumptionId, fileName);
            }
            else
            {
                this._inputFileDict[designSectionId][designAssumptionId] = fileName;
            }
        }

        /// <summary>
        /// Converts an engine stage label to a model stage id. Trace: "STEP3" is trimmed to "3", so
        /// n = 3 and the result is StageList[2].Id. Null or blank labels, non-numeric text, n ≤ 0
        /// or n beyond the stage count give null.
        /// </summary>
        private int? TranslateParatieStageToStageId(DesignSection designSection, string paratieStage)
        {
            int n;
            if (paratieStage != null && paratieStage.Trim().Length != 0
                && int.TryParse(paratieStage.Trim().Replace("STEP", string.Empty).Trim(), out n)
                && designSection != null && designSection.StageList != null
                && n > 0 && designSection.StageList.Count >= n)
            {
                return designSection.StageList[n - 1].Id;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Drops only the validity data of the deleted section; its parsed results, journals and
        /// cached services stay until ClearResult or ClearAllResult.
        /// </summary>
        private void RemoveValidAnalysisDataForDeletedDesignSection(DesignSection designSectionDeleted)
        {
            if (this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(designSectionDeleted.Id))
            {
                this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption.Remove(designSectionDeleted.Id);
            }
            if (this.validAnalysisResultsPresentByDesignAssumptionOnDesignSectionAndDesignAssumption.ContainsKey(designSectionDeleted.Id))
            {
                this.validAnalysisResultsPresentByDesignAssumptionOnDesignSectionAndDesignAssumption.Remove(designSectionDeleted.Id);
            }
        }



        #region calculation engines
        /// <summary>
        /// Settlement estimate from the wall's horizontal displacement profile. The profile is
        /// extended to a zero-displacement pivot. Each segment below the elevation z adds a change
        /// in slope scaled by its depth below z, spread linearly over distances up to taled·xdist.
        /// Returns 51 points of (distance from wall, settlement), an empty list when no usable
        /// displacement exists, or null on bad input or pivot failure.
        /// </summary>
        private List<CoordinateValuePair> CalculateSettlementEstimPPLUS(Wall wall, Stage stage, DesignAssumption da)
        {   // this is a revised version using P+Nova excel data until stepid_1, in particular used var Pe, summing the normal effect in t

            List<CoordinateValuePair> cVPairs = new List<CoordinateValuePair>();
            DesignSection ds = stage.Parent;
            PhysicalAngle phi = ds.AnalysisProperty.SettlEstPPlusDilation; // A41
            // Read before the null checks below, so stage must not be null when this method is
            // called.
            double taled = ds.AnalysisProperty.SettlEstPPlusVertFraction.Value.Value;// B41

            double tanphi = Math.Tan(phi.ToRadiant());
            // Factor from the dilation angle: 0° gives (1 - 0)/(1 + 0) = 1 and 45° gives (1 -
            // 1)/(1 + 1) = 0.
            double rPsi = (1f - tanphi) / (1f + tanphi);// M43
            double PA = taled;//M46
            double s;
            double rM, rU, props, adj, xdist, wt;
            // Number of intervals in the distance grid, giving ncount + 1 = 51 samples.
            int ncount = 50;
            double taledTemp = taled;
            // With PperTemp fixed at zero, the check below fails only for a negative vertical
            // fraction, and the tapering formula reduces to props·(1 - PV/(taled·xdist)).
            double PperTemp = 0f;

            // psi fixed for any wall
            if (taledTemp < PperTemp)
            {
                MessageBox.Show("Error in parameters", "Settlements Estimator");
                return null;
            }

            if (wall == null || stage == null || da == null)
            {
                return null;
            }

            // Goes through the service locator and asks for incremental values to be ignored; the
            // cached displacement service is repopulated for this pair.
            ParatieDisplacementResultService displacementService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(ds, da, ResultType.DISPLACEMENT, true);
            if (displacementService != null)
            {
                // Clean pivot point for care of analysis
                List<ZValuePair> resultList = displacementService.GetDisplacementResult(da.Id, wall.Id, stage.Id);
                // At least two nodes are needed to form a segment.
                if (resultList != null && resultList.Count > 1)
                {
                    double resSum = 0f;
                    // Displacements are flipped for walls with a negative cosine so both wall
                    // orientations share one sign convention.
                    if (wall.ExitCosine.Value.Value < 0)
                    {
                        for (int i = 0; i < resultList.Count; i++)
                        {
                            resultList[i].Value *= -1;
                        }
                    }

                    Tuple<PhysicalLength, PhysicalLength> exDepth = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
                    // Item2 of the excavation elevation pair is the elevation z used in the depth
                    // test.
                    double z = exDepth.Item2.Value.Value;

                    foreach (ZValuePair rVP in resultList)
                    {
                        // Sum of squares, used only to detect an all-zero profile.
                        resSum += rVP.Value * rVP.Value;//M53
                    }
                    if (resSum > 0)
                    {
                        double[] PV = new double[ncount + 1];
                        double[] D = new double[ncount + 1];

                        // First Z minus last Z; positive when the profile is listed from top to
                        // bottom, and a curve is produced only then.
                        double dleng = -(resultList[resultList.Count - 1].Z - resultList[0].Z);
                        if (dleng > 0)
                        {
                            // toepivot may drop trailing nodes and append a zero-displacement
                            // point below the toe, so the loops below work on the adjusted
                            // profile.
                            string retTpError = toepivot(resultList, 0f);
                            if (retTpError != string.Empty || resultList.Count < 1)
                            {
                                return null;
                            }

                            for (int i = 0; i < ncount + 1; i++)
                            {
                                // Distance grid: with dleng = 10 and taled = 1, max(2, 1.2) = 2,
                                // so PV runs from 0 to 20 in steps of 0.4.
                                PV[i] = i * dleng * Math.Max(2f, 1.2 * taledTemp) / ncount; //D61
                                D[i] = 0f;// M62                            
                            }

                            for (int i = 0; i < resultList.Count - 1; i++)
                            {

                                // Only segments whose lower node lies below z contribute, and
                                // xdist is that node's depth below z.
                                xdist = z - resultList[i + 1].Z; // M67
                                if (xdist > 0)
                                {
                                    rU = resultList[i].Value - resultList[i + 1].Value;//M70
                                    s = resultList[i].Z - resultList[i + 1].Z;//M71
                                    // Slope of this segment; the slope of the next one follows,
                                    // and the last segment takes a next slope of zero.
                                    rM = rU / s;//M72
                                    if (i + 2 < resultList.Count)
                                    {
                                        props = resultList[i + 1].Value - resultList[i + 2].Value;//M73
                                        adj = resultList[i + 1].Z - resultList[i + 2].Z;//M74
                                        wt = props / adj;//M75
                                    }
                                    else
                                    {
                                        wt = 0f;
                                    }
                                    // Contribution of this node: change of slope × depth below z ×
                                    // rPsi ÷ taled.
                                    props = (rM - wt) * xdist * rPsi / PA;//M77
                                    for (int i2 = 0; i2 < ncount + 1; i2++)
                                    {
                                        if (PV[i2] < taledTemp * xdist)
                                        {
                                            if (PV[i2] < PperTemp * xdist)
                                            {
                                                adj = props;
                                            }
                                            else
                                            {
                                                // Example: taled = 1, xdist = 4 and PV = 2 give a
                                                // factor of 1 - 2/4 = 0.5; at PV = 4 and beyond the
                                                // contribution is zero.
                                                adj = props * (1f - (PV[i2] - PperTemp * xdist) / ((taledTemp - PperTemp) * xdist));
                                            }
                                        }
                                        else
                                        {
                                            adj = 0f;
                                        }

                                        D[i2] += adj;

                                    }
                                }
                            }

                            for (int i = 0; i < ncount + 1; i++)
                            {
                                cVPairs.Add(new CoordinateValuePair(PV[i], D[i]));
                            }
                        }
                    }
                }
            }
            return cVPairs;
        }

        /// <summary>
        /// this method cuts the list with null values
        /// also with value different from positivity
        /// </summary>
        /// <param name="resultList"></param>
        /// <returns></returns>
        private string toepivot(List<ZValuePair> resultList, double allowedtoeperc = 0f, bool controlexcessivedepth = false)
        {
            string retErr = string.Empty;
            double allowedtoe = allowedtoeperc;
            double maxDispl = -1f;
            double newZ;
            double rM;
            if (resultList.Count > 1)
            {

                double rLast = resultList[resultList.Count - 1].Value;
                double dleng = resultList[0].Z - resultList[resultList.Count - 1].Z;
                // With a positive tolerance, the profile is extended only when the toe
                // displacement exceeds that fraction of the largest absolute displacement.
                // Tolerance 0.1 with a maximum of 20 extends a toe value of 3 but not one of 1.
                if (allowedtoe > 0f)
                {
                    for (int i = 0; i < resultList.Count; i++)
                    {
                        maxDispl = Math.Max(maxDispl, Math.Abs(resultList[i].Value));
                    }
                }

                if (allowedtoe <= 0f || Math.Abs(rLast) > maxDispl * allowedtoe)
                {
                    // Bounds the loop at one attempt per node in the list.
                    int it = resultList.Count; //loop

                    do
                    {
                        // Extrapolates the last segment to zero displacement. Trace: nodes (0,
                        // 10), (-5, 6), (-10, 2) give a slope of 4/5 = 0.8 and newZ = -10 - 2/0.8
                        // = -12.5, so (-12.5, 0) is appended.
                        rM = resultList[resultList.Count - 2].Value - resultList[resultList.Count - 1].Value;
                        rM /= resultList[resultList.Count - 2].Z - resultList[resultList.Count - 1].Z;
                        newZ = resultList[resultList.Count - 1].Z - resultList[resultList.Count - 1].Value / rM;

                        if (newZ < resultList[resultList.Count - 1].Z)
                        {
                            // With controlexcessivedepth true, the append also depends on
                            // comparing the extrapolated gap with the profile length dleng.
                            if (!controlexcessivedepth || !(Math.Abs(newZ - resultList[resultList.Count - 1].Z) < dleng))
                            {
                                ZValuePair zVPADD = new ZValuePair(newZ, 0f);
                                resultList.Add(zVPADD);
                                break;
                            }
                        }
                        else
                        {
                            // A segment whose zero lies at or above the last node is discarded
                            // along with that node, and the segment above is tried next.
                            resultList.RemoveAt(resultList.Count - 1);
                        }
                        // Stops once one node is left, since a slope needs two.
                        if (resultList.Count <= 1)
                        {
                            break;
                        }
                    } while (--it > 0);
                }
            }

            // Failure is reported only when the list ends empty; a single remaining node still
            // counts as success.
            if (resultList.Count < 1)
            {
                retErr = "cannot define pivotal point";
            }

            return retErr;
        }

        /// <summary>
        /// Settlement estimate from the same displacement profile, split in two parts. The area
        /// under a straight line between the top and toe values gives a parabola, and the area
        /// beyond that line gives a bell curve centred at xmin. Their sum is sampled at 51
        /// distances. Returns null on missing inputs or pivot failure, and an empty list when the
        /// depths or the displacements are zero.
        /// </summary>
        private List<CoordinateValuePair> CalculateSettlementEstimBooneW(Wall wall, Stage stage, DesignAssumption da)
        {   // settlement estimation with Boone-Westland

            List<CoordinateValuePair> cVPairs = new List<CoordinateValuePair>();
            DesignSection ds = stage.Parent;
            double inflectionConstant;
            double depthRatio;
            double wallDispRatio;
            double minValue;
            int ncount = 50;

            // Casts from the section's analysis properties; the values must be set.
            wallDispRatio = (double)ds.AnalysisProperty.SettlEstBooneAratio;
            depthRatio = (double)ds.AnalysisProperty.SettlEstBooneDsratio;
            minValue = (double)ds.AnalysisProperty.SettlEstBooneDminratio;
            inflectionConstant = (double)ds.AnalysisProperty.SettlEstBooneInflectionConstant;

            if (wall == null || stage == null || da == null)
            {
                return null;
            }

            Tuple<PhysicalLength, PhysicalLength> exDepth = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
            double y2 = (double)exDepth.Item2.Value.Value;

            ParatieDisplacementResultService displacementService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(ds, da, ResultType.DISPLACEMENT, true);
            if (displacementService != null)
            {
                // Clean pivot point for care of analysis
                List<ZValuePair> resultList = displacementService.GetDisplacementResult(da.Id, wall.Id, stage.Id);
                // Same two-node minimum and orientation flip as in CalculateSettlementEstimPPLUS.
                if (resultList != null && resultList.Count > 1)
                {
                    double resSum = 0f;

                    if (wall.ExitCosine.Value.Value < 0)
                    {
                        for (int i = 0; i < resultList.Count; i++)
                        {
                            resultList[i].Value *= -1;
                        }
                    }

                    foreach (ZValuePair rVP in resultList)
                    {
                        resSum += rVP.Value * rVP.Value;//M53
                    }
                    double hDeep;
                    double hDeepPivot;

                    // Depth of the profile below the lower of its top node and the excavation
                    // elevation y2, measured before the pivot is added.
                    hDeep = Math.Min(resultList[0].Z, y2) - resultList[resultList.Count - 1].Z;
                    // Tolerance 0.1: the profile is extended only when the toe still moves more
                    // than 10% of the peak displacement.
                    string retTpError = toepivot(resultList, 0.1, true);
                    if (retTpError != string.Empty || resultList.Count < 1)
                    {
                        return null;
                    }
                    // The same depth measured after pivot extension, which can be longer.
                    hDeepPivot = Math.Min(resultList[0].Z, y2) - resultList[resultList.Count - 1].Z;

                    if (hDeep > 0 && hDeepPivot > 0 && resSum > 0)
                    {
                        double rArea = 0;
                        double rInit = resultList[0].Value;
                        double layZ = resultList[0].Z;
                        double rFinal = resultList[resultList.Count - 1].Value;
                        // Trapezoid under a straight line from the top value to the toe value
                        // across hDeepPivot.
                        double rV = hDeepPivot * (rFinal + rInit) / 2;

                        // area of the deflected wall profile by trapezoidal rule
                        for (int i = 1; i < resultList.Count; i++)
                        {
                            double newDisp = resultList[i].Value;
                            double newZ = resultList[i].Z;
                            // Trapezoid rule over the actual profile. rInit and layZ are reused as
                            // the previous node, so rInit no longer holds the top value after this
                            // loop.
                            rArea += Math.Abs(newZ - layZ) * (newDisp + rInit) / 2;
                            rInit = newDisp;
                            layZ = newZ;
                        }

                        // The part beyond the straight line, scaled by the displacement ratio,
                        // feeds the bell curve; the straight-line part, scaled the same way, feeds
                        // the parabola.
                        double vertResult = wallDispRatio * (rArea - rV);
                        double initv = wallDispRatio * rV;
                        double xmaxP3 = depthRatio * hDeepPivot;
                        // A parabola y(x) = ymax·((L - x)/L)² over [0, L] has area ymax·L/3, so
                        // ymaxP2 = 3·initv/L makes its area equal initv. Example: initv = 6 and L
                        // = 9 give ymaxP2 = 2.
                        double ymaxP2 = 3 * initv / xmaxP3;
                        double xmaxP1 = 2 * (0.6 * hDeep);
                        double xmin = minValue * hDeep;
                        double varianceP1 = (xmaxP1 - xmin) / inflectionConstant;
                        // Mass of a normal density centred on xmin lying between 0 and xmin, from
                        // 100 trapezoids.
                        double ymaxP1 = dnormint(0, xmin, xmin, varianceP1, 100);
                        // Peak height: half of vertResult, divided by (1 - that mass) and by
                        // σ√(2π), where σ is varianceP1.
                        ymaxP1 = 0.5 * vertResult / (1 - ymaxP1) / (Math.Sqrt(2 * Math.PI) * varianceP1);
                        double extent = Math.Max(xmaxP1, xmaxP3) / hDeep;

                        for (int i = 0; i < ncount + 1; i++)
                        {
                            // Sample distances run from 0 to hDeep·max(2, 1.2·extent): with hDeep
                            // = 10 and extent = 1.2, max(2, 1.44) = 2, so 0 to 20 in steps of 0.4.
                            double dInflection = i * hDeep * Math.Max(2, 1.2 * extent) / ncount;
                            // Each part is zero beyond its own cut-off distance, xmaxP1 for the
                            // bell and xmaxP3 for the parabola.
                            double resF1 = dInflection <= xmaxP1 ? ymaxP1 * Math.Exp(-Math.Pow((dInflection - xmin) / varianceP1, 2) / 2) : 0;
                            double resF2 = dInflection <= xmaxP3 ? ymaxP2 * Math.Pow((xmaxP3 - dInflection) / xmaxP3, 2) : 0;
                            double vCurveIdealized = resF1 + resF2;
                            cVPairs.Add(new CoordinateValuePair(dInflection, vCurveIdealized));
                        }
                    }
                }
            }

            return cVPairs;
        }
        /// <summary>
        /// We need to calculate some statistical lines
        /// </summary>
        /// <param name="xmin"></param>
        /// <param name="xmax"></param>
        /// <param name="mean"></param>
        /// <param name="stdv"></param>
        /// <param name="nseg"></param>
        /// <returns></returns>
        private double dnormint(double xmin, double xmax, double mean, double stdv, int nseg)
        {
            // Trapezoidal integral of the normal density over [xmin, xmax] with nseg equal steps.
            // Trace for nseg = 2 over [0, 2]: dx = 1 and Pr = f(0)/2 + f(1) + f(2)/2. Returns 0
            // for nseg ≤ 0 or for an empty or reversed interval.
            double Pr = 0;
            if (nseg > 0)
            {
                if (xmax - xmin > 0)
                {
                    double dx = (xmax - xmin) / nseg;
                    double px = xmin;
                    double fx = stdnormfunction(px, mean, stdv);
                    Pr += fx * dx / 2;
                    px += dx;
                    // The interior loop adds nseg - 1 full-weight points between the two
                    // half-weight end points.
                    if (nseg > 1)
                    {
                        for (int i = 0; i < nseg - 1; i++)
                        {
                            fx = stdnormfunction(px, mean, stdv);
                            Pr += fx * dx;
                            px += dx;
                        }

                    }
                    fx = stdnormfunction(px, mean, stdv);
                    Pr += fx * dx / 2;
                }
            }

            return Pr;
        }
        /// <summary>
        /// Normal probability density function
        /// </summary>
        /// <param name="x"></param>
        /// <param name="mean"></param>
        /// <param name="stdv"></param>
        /// <returns></returns>
        private double stdnormfunction(double x, double mean, double stdv)
        {
            // Returns 0 for zero spread instead of dividing by zero.
            double Pr = 0;
            if (stdv != 0)
            {
                double z = (x - mean) / stdv;
                // Normal density exp(-z²/2)/(σ√(2π)); at the mean with σ = 1 it is about 0.399.
                Pr = Math.Exp(-z * z / 2) / (stdv * Math.Sqrt(2 * Math.PI));
            }
            return Pr;
        }

        /// <summary>
        /// Settlement at up to four distances from the wall. A factor computed from three section
        /// parameters, times the largest wall displacement, gives a peak that a piecewise-linear
        /// shape scales by distance over the excavation depth D. Returns null on missing inputs or
        /// a negative factor, and an empty list when D or the displacement is zero.
        /// </summary>
        private List<CoordinateValuePair> CalculateSettlementEstimKJHH(Wall wall, Stage stage, DesignAssumption da)
        {   // settlement estimation with Kung Juang Hsiao Hashash

            List<CoordinateValuePair> cVPairs = new List<CoordinateValuePair>();
            DesignSection ds = stage.Parent;
            double guettlerConstant = 1;

            // Fixed coefficients of the polynomial below, used exactly as given.
            double K0 = 4.55622;
            double K1 = -3.40151;
            double K2 = -7.37697;
            double K3 = -4.99407;
            double K4 = 7.14106;
            double K5 = 4.60055;
            double K6 = 8.74863;
            double K7 = 0.38092;
            double K8 = -10.58958;

            if (wall == null || stage == null || da == null)
            {
                return null;
            }
            ParatieDisplacementResultService displacementService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(ds, da, ResultType.DISPLACEMENT, true);
            if (displacementService != null)
            {
                // Clean pivot point for care of analysis
                List<ZValuePair> resultList = displacementService.GetDisplacementResult(da.Id, wall.Id, stage.Id);
                if (resultList != null && resultList.Count > 1)
                {
                    double[] xV = new double[5];//coefficients and final position

                    Tuple<PhysicalLength, PhysicalLength> exDepth = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
                    double y1 = (double)exDepth.Item1.Value.Value;
                    double y2 = (double)exDepth.Item2.Value.Value;

                    // D is the difference between the two excavation elevations around the wall.
                    double D = Math.Max(y2, y1) - Math.Min(y2, y1);
                    if (D > 0)
                    {
                        double Y1;
                        double Y2;
                        double Y3;

                        // Y1 is clamped into [0, 1]; Y2 and Y3 are used unchanged.
                        Y1 = Math.Max(0, Math.Min(1, (double)ds.AnalysisProperty.SettlEstKJHH_Y1));
                        Y2 = (double)ds.AnalysisProperty.SettlEstKJHH_Y2;
                        Y3 = (double)ds.AnalysisProperty.SettlEstKJHH_Y3;
                        // A negative result is rejected below with a message box and a null
                        // return.
                        guettlerConstant = K0 +
                                            K1 * Y1 +
                                            K2 * Y2 +
                                            K3 * Y3 +
                                            K4 * Y1 * Y2 +
                                            K5 * Y1 * Y3 +
                                            K6 * Y2 * Y3 +
                                            K7 * Math.Pow(Y3, 3) +
                                            K8 * Y1 * Y2 * Y3;
                        if (guettlerConstant < 0)
                        {
                            MessageBox.Show("Wrong parameters in KHJJ methods");
                            return null;
                        }

                        // Candidate distances 0, 0.5D, 2D and 4D; slot 4 holds -1 to mark that no
                        // distance has been shifted into it yet.
                        xV[0] = 0;
                        xV[1] = 0.5 * D;
                        xV[2] = 2 * D;
                        xV[3] = 4 * D;
                        xV[4] = -1f;

                        double xmin;
                        double xmax;
                        double wVert;
                        double xWallBase;
                        double cosWall;
                        xmin = (double)stage.Parent.XMin;
                        xmax = (double)stage.Parent.XMax;
                        xWallBase = wall.X.Value.Value;
                        cosWall = wall.ExitCosine.Value.Value;
                        // wVert is 99% of the room between the wall and the section edge on the
                        // side the wall faces; the section limits are cast, so they must be set.
                        wVert = cosWall > 0 ? 0.99 * (xWallBase - xmin) : 0.99 * (xmax - xWallBase);

                        // Inserts wVert in order, shifting larger distances up. Trace D = 10,
                        // wVert = 15: 0, 5, 20, 40 becomes 0, 5, 15, 20, 40. When no distance
                        // exceeds wVert it goes into slot 4, which the output loop never reads.
                        for (int i = 1; i < 4; i++)
                        {
                            if (xV[i] > wVert)
                            {
                                for (int j = 4; j > i; j--)
                                {
                                    xV[j] = xV[j - 1];
                                }
                                xV[i] = wVert;
                                break;
                            }
                        }
                        if (xV[4] < 0)
                        {
                            xV[4] = wVert;
                        }

                        double vMax = 0;

                        // Largest displacement whose sign agrees with ExitCosine, over every node
                        // except the last.
                        for (int i = 0; i < resultList.Count - 1; i++)
                        {
                            if (resultList[i].Value * cosWall > 0)
                            {
                                vMax = Math.Max(Math.Abs(resultList[i].Value), vMax);
                            }
                        }
                        // vl is the peak settlement that the shape factors scale.
                        double vl = guettlerConstant * vMax;

                        if (Math.Abs(vl) > 0)
                        {
                            double xi, vwallshape;

                            // Only the first four entries of xV are emitted.
                            for (int i = 0; i < 4; i++)
                            {
                                xi = xV[i] / D;
                                if (xi <= 0.5)
                                {
                                    // Shape: 1.6ξ + 0.2 up to ξ = 0.5, -0.6ξ + 1.3 up to 2, -0.05ξ
                                    // + 0.2 up to 4, then 0; the pieces meet at 1.0, 0.1 and 0.
                                    // Example: ξ = 1.5 gives 0.4.
                                    vwallshape = 1.6 * xi + 0.2;
                                }
                                else if (xi > 0.5 && xi <= 2f)
                                {
                                    vwallshape = -0.6 * xi + 1.3;
                                }
                                else if (xi > 2f && xi <= 4f)
                                {
                                    vwallshape = -0.05 * xi + 0.2;
                                }
                                else
                                {
                                    vwallshape = 0;
                                }
                                cVPairs.Add(new CoordinateValuePair(xV[i], vl * vwallshape));
                            }
                        }
                    }
                }
            }
            return cVPairs;

        }
        #endregion
        #endregion
        #endregion

        #region import/export results files management
        /// <summary>
        /// Scans the temporary result folder for per-assumption subfolders and works out section
        /// and assumption ids from the folder names. It registers the input, result and journal
        /// files that exist and sends RESULT_LOADED so the handler above reads them. Returns the
        /// model's design section for the first subfolder, or null when there are no subfolders or
        /// the id is not in the model.
        /// </summary>
        public DesignSection NotifyLoadedResults()
        {
            // This is the folder that LoadResult copies into and SaveResult copies from.
            DirectoryInfo tempFolder = new DirectoryInfo(Path.Combine(SettingsManager.TemporaryBaseFolder, SettingsManager.TemporaryParatieSubFolder));
            DirectoryInfo[] subfolder = tempFolder.GetDirectories();

            DesignSection designSection = null;
            if (subfolder.Length > 0)
            {
                AnalysisMessageTO tO = new AnalysisMessageTO();
                Dictionary<int, string> temporaryFiles = new Dictionary<int, string>();
                Dictionary<int, string> outputFileName = new Dictionary<int, string>();
                Dictionary<int, string> journalFileName = new Dictionary<int, string>();
                Dictionary<int, string> temporaryFolderPath = new Dictionary<int, string>();

                // The folder is named startingdate_designsectionid
                string folderName = Path.GetFileName(subfolder[0].FullName);
                // The section id comes from the first subfolder only; every subfolder is taken to
                // belong to that section.
                int designSectionId = 0;

                // Names with no dot, or with a dot only in first position, use the plain pattern:
                // the text before the first underscore is the section id, so "12_3_x" gives 12. A
                // name that does not fit makes Convert.ToInt32 throw FormatException.
                if (folderName.IndexOf(".") <= 0)
                {
                    designSectionId = Convert.ToInt32(folderName.Substring(0, folderName.IndexOf("_")));
                }
                else
                {
                    // Dotted names: the part from the last underscore on is dropped, and the
                    // section id is the text between the last underscore and the last dot of what
                    // remains.
                    string onlyFolderName = folderName.Remove(folderName.LastIndexOf("_"), (folderName.Length - folderName.LastIndexOf("_")));

                    int dotIndex = onlyFolderName.LastIndexOf(".");

                    int initIndex = (onlyFolderName.Substring(0, dotIndex).LastIndexOf("_")) + 1;

                    designSectionId = Convert.ToInt32(onlyFolderName.Substring(initIndex, (dotIndex - initIndex)));
                }

                DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionById(designSectionId);

                // I assume that the result can even not exist for the current project sections id
                // this could happen when someone is trying to load a result file on a project that is not the 
                // one that generated this file, in this case for safety the loaded os dataimporter results are not loaded.
                // this is the best is an inconsistency could be achieved.

                if (ds != null)
                {
                    designSection = ds;
                    tO.AnalyzedDesignSection = ds;
                }
                foreach (var subDir in subfolder)
                {

                    string fileNameWithoutExt = null;
                    folderName = Path.GetFileName(subDir.FullName);

                    string designAssumptionFolderName = null;

                    int design_Asummption_Id = 0;

                    if (folderName.IndexOf(".") <= 0)
                    {
                        // Plain pattern: the assumption id is the second underscore-separated
                        // field, so "12_3_x" gives 3.
                        designAssumptionFolderName = folderName.Substring(folderName.IndexOf("_") + 1);

                        design_Asummption_Id = Convert.ToInt32(designAssumptionFolderName.Substring(0, designAssumptionFolderName.IndexOf("_")));

                        foreach (FileInfo fileInfo in subDir.GetFiles("*.d"))
                        {
                            // The file base name comes from a *.d file. With several, the last one
                            // listed wins; with none, the fixed base "ParatiePlus" is used.
                            fileNameWithoutExt = fileInfo.Name.Substring(0, fileInfo.Name.LastIndexOf(".d"));
                        }
                        if (fileNameWithoutExt == null)
                        {
                            fileNameWithoutExt = "ParatiePlus";
                        }
                    }
                    else
                    {
                        // Dotted pattern: after the second dot, the text up to the last underscore
                        // ends with the assumption id after its own last underscore. The base name
                        // is the whole folder name up to its last underscore.
                        string designSectionAssumptionIds = folderName.Remove(0, (folderName.IndexOf(".") + 1));
                        designSectionAssumptionIds = designSectionAssumptionIds.Remove(0, (designSectionAssumptionIds.IndexOf(".") + 1));

                        designAssumptionFolderName = designSectionAssumptionIds.Substring(0, designSectionAssumptionIds.LastIndexOf("_"));

                        fileNameWithoutExt = folderName.Substring(0, folderName.LastIndexOf("_"));
                        design_Asummption_Id = Convert.ToInt32(designAssumptionFolderName.Substring(designAssumptionFolderName.LastIndexOf("_") + 1));
                    }

                    // I assume that the result can even not exist for the current project sections id
                    // this could happen when someone is trying to load a result file on a project that is not the 
                    // one that generated this file, in this case for safety the loaded results are not loaded.
                    // this is the best is an inconsistency could be achieved.
                    if (ServiceLocator.MainModelService.GetDesignAssumptionById(design_Asummption_Id) != null)
                    {
                        // Subfolders for assumptions unknown to the model are skipped entirely;
                        // two subfolders with the same assumption id would make Add throw
                        // ArgumentException.
                        temporaryFolderPath.Add(design_Asummption_Id, subDir.FullName);

                        // Each file is registered only if present, so the handler reads only what
                        // exists and flags an assumption valid only when its results file was
                        // found and parsed.
                        if (this.FindFileInDirectory(subDir.FullName, fileNameWithoutExt + ".d"))
                        {
                            temporaryFiles.Add(design_Asummption_Id, fileNameWithoutExt + ".d");
                        }
                        if (this.FindFileInDirectory(subDir.FullName, fileNameWithoutExt + ".results.xml"))
                        {
                            outputFileName.Add(design_Asummption_Id, fileNameWithoutExt + ".results.xml");
                        }
                        if (this.FindFileInDirectory(subDir.FullName, fileNameWithoutExt + ".jou.xml"))
                        {
                            journalFileName.Add(design_Asummption_Id, fileNameWithoutExt + ".jou.xml");
                        }
                    }
                }

                tO.TemporaryFolderPath = temporaryFolderPath;
                tO.InputFileName = temporaryFiles;
                tO.OutputFileName = outputFileName;
                tO.JournalFileName = journalFileName;

                logger.Debug("EVENT SND - AnalysisEvent - FINISH");
                // Sent as RESULT_LOADED, which the handler in this class treats like FINISH. It
                // reads the files, marks the results valid, and re-broadcasts RESULT_READ. If the
                // section id was not found, AnalyzedDesignSection stays null and that handler
                // ignores the message.
                WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.RESULT_LOADED, tO));
            }

            return designSection;
        }

        /// <summary>
        /// Exact, case-sensitive comparison of each file name in the folder with fileName.
        /// </summary>
        private bool FindFileInDirectory(string pathFolder, string fileName)
        {
            bool result = false;
            DirectoryInfo directoryInfo = new DirectoryInfo(pathFolder);

            foreach (FileInfo fileInfo in directoryInfo.GetFiles())
            {
                string name = Path.GetFileName(fileInfo.FullName);
                if (name.Equals(fileName))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces the temporary result folder with the copy stored under folder. Returns false
        /// without touching anything when folder holds no result subfolder. The files are not read
        /// here; NotifyLoadedResults does that.
        /// </summary>
        public bool LoadResult(string folder)
        {
            bool result = false;

            // The source is the result subfolder inside folder, the layout that SaveResult writes.
            string sourceFolderResult = Path.Combine(folder, SettingsManager.TemporaryParatieSubFolder);

            if (Directory.Exists(sourceFolderResult))
            {
                string destFolderResult = Path.Combine(SettingsManager.TemporaryBaseFolder, SettingsManager.TemporaryParatieSubFolder);

                // Emptied first so subfolders left by previous results cannot be taken for loaded
                // ones.
                this.DeleteDirectoryContent(destFolderResult);

                this.CopyDirectory(sourceFolderResult, destFolderResult, true);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Copies the temporary result folder into folder only when at least one assumption of any
        /// section is flagged valid, and returns whether the copy happened. Files with the same
        /// names already there are overwritten.
        /// </summary>
        public bool SaveResult(string folder)
        {
            bool result = false;
            bool isResultPresent = false;

            // Scans the dictionary keys rather than the model, so a section's flags count until
            // they are pruned or cleared.
            foreach (int designSectionId in this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption.Keys)
            {
                if (this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption[designSectionId] != null)
                {
                    foreach (bool da in this.validAnalysisResultsPresentByDesignSectionAndDesignAssumption[designSectionId].Values)
                    {
                        if (da == true)
                        {
                            isResultPresent = true;
                            break;
                        }
                    }
                }
                if (isResultPresent)
                {
                    break;
                }
            }
            if (isResultPresent == true)
            {
                string sourceFolderResult = Path.Combine(SettingsManager.TemporaryBaseFolder, SettingsManager.TemporaryParatieSubFolder);

                if (Directory.Exists(sourceFolderResult))
                {
                    string destFolderResult = Path.Combine(folder, SettingsManager.TemporaryParatieSubFolder);
                    Directory.CreateDirectory(destFolderResult);

                    this.CopyDirectory(sourceFolderResult, destFolderResult, true);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes every file and subfolder in path, repeating until a pass starts with the folder
        /// empty or missing. filesLeft is counted before deleting, so a non-empty folder always
        /// takes at least two passes.
        /// </summary>
        private void DeleteDirectoryContent(string path)
        {
            int filesLeft = 0;
            do
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                if (dir.Exists)
                {
                    filesLeft = dir.GetFiles().Length + dir.GetDirectories().Length;
                    foreach (FileInfo file in dir.GetFiles())
                    {
                        file.Delete();
                    }

                    foreach (var subDir in dir.GetDirectories())
                    {
                        subDir.Delete(true);
                    }
                }
            } while (filesLeft != 0);
        }

        /// <summary>
        /// Recursive copy: files at this level overwrite same-named targets, then, when
        /// copySubDirectory is true, each subfolder is copied into a same-named target subfolder.
        /// The destination is created if missing.
        /// </summary>
        private void CopyDirectory(string sourcePath, string destPath, bool copySubDirectory)
        {
            DirectoryInfo source = new DirectoryInfo(sourcePath);
            DirectoryInfo[] directories = source.GetDirectories();


            if (!Directory.Exists(destPath))
            {
                Directory.CreateDirectory(destPath);
            }

            FileInfo[] files = source.GetFiles();

            foreach (FileInfo file in files)
            {
                string tempPath = Path.Combine(destPath, file.Name);
                file.CopyTo(tempPath, true);
            }

            if (copySubDirectory)
            {
                foreach (var sourceSubDirectory in directories)
                {

                    string tempPath = Path.Combine(destPath, sourceSubDirectory.Name);
                    this.CopyDirectory(sourceSubDirectory.FullName, tempPath, copySubDirectory);
                }
            }
        }

        #endregion

        #region ConstraintTemperature

        /// <summary>
        /// Verifica se ci sono risultati di analisi validi nel progetto corrente.
        /// Controlla tutte le fasi di progetto (sezioni) presenti, per tutti gli assumptions e per tutti i design sections.
        /// Ritorna true se almeno un risultato valido è presente; false se nessuno di essi lo è.
        /// </summary>
        /// <returns>true se ci sono validi analysis risultavo in progetto; false altrimenti.</returns>
        public bool ArePresentResultsInProject()
        {
            // Walks the model's sections and assumptions rather than the flag dictionary, so flags
            // for sections no longer in the project are ignored. checkForCallistoStages is false,
            // so earthquake stages alone do not count. The walk stops at the first valid pair.
            bool result = false;

            Project proj = ServiceLocator.MainModelService.GetProject();

            if (proj != null && proj.DesignSectionList != null)
            {
                foreach (DesignSection ds in proj.DesignSectionList)
                {
                    if (ds.DesignAssumptionList != null)
                    {
                        foreach (DesignAssumption da in ds.DesignAssumptionList)
                        {
                            if (this.AreValidAnalysisResultsPresent(ds, da, false))
                            {
                                result = true;

                                break;
                            }
                        }
                    }
                    if (result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
