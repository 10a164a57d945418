/*
 * Runs and tracks structural verification of a design section once its analysis has finished. The
 * Caver engine checks reinforced-concrete walls and walers, the Steelworld engine checks steel
 * walls, walers and trusses, and the tieback safety engine checks tiebacks. An analysis
 * RESULT_READ message makes AnalysisEventHandler validate the analysis, call the tieback engine
 * directly and start the background worker; DoWork gathers envelope results and runs the engines,
 * and RunWorkerCompleted sends FINISH or FINISH_WITH_ERRORS. VerificationEventHandler answers
 * FINISH or RESULT_LOADED by reading the engines' XML output files into maps keyed by section id
 * and then assumption id, sets matching validity flags and sends RESULT_READ. Getters return null
 * until a flag is true; saved results are restored by LoadResult, the NotifyLoaded methods and a
 * final RESULT_LOADED.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using ParatieAnalysis.Service;
using VerificationModule.Engine;
using VerificationModule.Exception;
using VerificationModule.Input;
using VerificationModule.Output;
using VerificationModule.Service;
using VerificationModule.Settings;
using VerificationModule.Utils;

namespace ParatiePlus.Service.Engine
{
    /// <summary>
    /// All state sits on this one instance: the three engines, result maps and validity-flag maps
    /// keyed by design section id and then design assumption id, and two caches of result services.
    /// The messenger handlers, the background worker and the public getters all work on these same
    /// fields, so a change to how one of them fills a map affects the others.
    /// </summary>
    public class VerificationService : IVerificationService, IDisposable
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(VerificationService));

        /// <summary>
        /// Created once in the constructor and reused for every run. Its IsBusy state is what stops
        /// RunVerificationOnDesignSection from starting a second run while one is in progress. Once
        /// StopVerificationInProgress or Dispose has disposed it, nothing in this class creates a
        /// new one.
        /// </summary>
        private BackgroundWorker backgroundWorker;

        /// <summary>
        /// DoWork assigns a fresh CaverEngine before the wall check, while the NotifyLoaded methods
        /// set file names and lists on whatever instance is current. VerificationEventHandler and
        /// the getters read output file names, paratia and waler lists and section mappings from
        /// this field, so they always see the engine of the latest run or load.
        /// </summary>
        private ICaverEngine caverEngine = new CaverEngine();

        /// <summary>
        /// Set by Dispose(bool), so the worker is disposed at most once, whichever of Dispose or
        /// the finalizer gets there first.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Handled like the Caver engine: DoWork replaces it for the steel wall check, the
        /// NotifyLoaded steel methods configure it in place, and VerificationEventHandler and the
        /// steel getters read its output file names and its paratia, waler and truss lists.
        /// </summary>
        private ISteelworldEngine steelworldEngine = new SteelworldEngine();

        /// <summary>
        /// Replaced in RunTiebackVerificationOnDesignSection before every tieback run. Its
        /// OutputFileName map from assumption id to result path, filled by a run or by
        /// NotifyLoadedTiebackResults, is what ReadTiebackSafetyResultFile walks.
        /// </summary>
        private TiebackSafetyEngine tiebackSafetyEngine = new TiebackSafetyEngine();

        /// <summary>
        /// Tells VerificationEventHandler whether tieback result files should be read.
        /// AnalysisEventHandler sets it from the last assumption it processes, and
        /// NotifyLoadedTiebackResults sets it true when it maps at least one result file.
        /// </summary>
        private bool tiebackSafetyRun = false;

        /// <summary>
        /// Built lazily by GetCaverDomainResultService and kept from then on; neither
        /// ClearAllResult nor ClearResult resets it.
        /// </summary>
        private CaverDomainResultService _caverDomainResultService;

        /// <summary>
        /// Per-section cache of Caver result services. Wall results and waler results share the
        /// same entry for a section, so resetting the entry for one kind also resets the other.
        /// Null means no getter has built it since the last ClearAllResult.
        /// </summary>
        private Dictionary<int, CaverResultService> _caverResultServiceDict;

        /// <summary>
        /// Per-section cache of Steelworld result services, shared by the steel wall, waler and
        /// truss getters; each of them fills the one entry for the section through its own Populate
        /// method.
        /// </summary>
        private Dictionary<int, SteelWorldResultService> _steelWorldResultServiceDict;

        #endregion

        #region Dictionary Properties

        /// <summary>
        /// Caver wall results keyed by section id, then assumption id. VerificationEventHandler
        /// fills it, and GetCaverResultService and the envelope getter read it.
        /// </summary>
        private Dictionary<int, Dictionary<int, caver>> _resultListByDesignSectionAndDesignAssumption;

        /// <summary>
        /// Caver validity flags per section and assumption. The getters treat a missing key like
        /// false, while the save methods and the project-wide check look only for a true value
        /// anywhere in the map.
        /// </summary>
        private Dictionary<int, Dictionary<int, bool>> validCaverResultsPresentByDesignSectionAndDesignAssumption;

        /// <summary>
        /// Steelworld wall results, keyed like the Caver map and read by the two Steelworld wall
        /// getters.
        /// </summary>
        private Dictionary<int, Dictionary<int, steelworld>> _resultSteelWorldListByDesignSectionAndDesignAssumption;

        /// <summary>
        /// Validity flags for the Steelworld wall results; SaveSteelworldResult and
        /// ArePresentSteelworldResultsInProject scan it for any true value.
        /// </summary>
        private Dictionary<int, Dictionary<int, bool>> validSteelworldResultsPresentByDesignSectionAndDesignAssumption;

        /// <summary>
        /// Tieback safety results per section and assumption. Unlike the wall maps, each assumption
        /// holds its own object, deserialized from its own file.
        /// </summary>
        private Dictionary<int, Dictionary<int, TiebackSafetyResults>>
            resultTiebackSafetyByDesignSectionAndDesignAssumption;

        /// <summary>
        /// Steel waler results. The object stored here is the same one stored in the truss map,
        /// because one steel waler/truss file carries both.
        /// </summary>
        private Dictionary<int, Dictionary<int, steelworld>>
            resultWalerSafetyByDesignSectionAndDesignAssumption;

        /// <summary>
        /// Steel truss results, filled from the same file as the steel waler map.
        /// </summary>
        private Dictionary<int, Dictionary<int, steelworld>>
            resultTrussSafetyByDesignSectionAndDesignAssumption;

        /// <summary>
        /// Tieback validity flags. ReadTiebackSafetyResultFile sets them true as files load, and
        /// GetTiebackSafetyResults indexes its result map directly once a flag is true.
        /// </summary>
        private Dictionary<int, Dictionary<int, bool>>
            validTiebackSafetyResultByDesignSectionAndDesignAssumption;

        /// <summary>
        /// Steel waler flags. AreValidWalerVerificationResultsPresent combines them with the
        /// waler-Caver flags, so a true value here also lets GetWalerCaverResults go ahead.
        /// </summary>
        private Dictionary<int, Dictionary<int, bool>>
            validWalerSafetyResultByDesignSectionAndDesignAssumption;

        /// <summary>
        /// Steel truss flags; SaveWalerTrussResult counts a true value here the same as one in the
        /// steel waler flags.
        /// </summary>
        private Dictionary<int, Dictionary<int, bool>>
            validTrussSafetyResultByDesignSectionAndDesignAssumption;

        /// <summary>
        /// Caver waler results per section and assumption, read by GetWalerCaverResults.
        /// ClearResult does not remove entries from this map; ClearAllResult does.
        /// </summary>
        private Dictionary<int, Dictionary<int, caver>>
            resultWalerCaverSafetyByDesignSectionAndDesignAssumption;

        /// <summary>
        /// Caver waler flags. SaveWalerCaverResult scans them, and the combined waler check falls
        /// back to them when the steel waler flag is not true.
        /// </summary>
        private Dictionary<int, Dictionary<int, bool>>
            validWalerCaverResultsPresentByDesignSectionAndDesignAssumption;

        #endregion

        #region Domain Properties

        /// <summary>
        /// Caver domain result for the whole service, not per section. Each successful domain read
        /// replaces it, ClearAllResult sets it to null, and GetCaverDomainResultService populates
        /// from it whenever it is not null.
        /// </summary>
        private caver resultCaverDomain;

        /// <summary>
        /// Caver domain result for walers, handled like the wall domain and populated after it.
        /// </summary>
        private caver resultWalerCaverDomain;

        #endregion

        #region Constructor

        /// <summary>
        ///     Default constructor
        /// </summary>
        public VerificationService()
        {
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = true;
            // StopVerificationInProgress checks this flag before it aborts the engines and
            // disposes the worker.
            backgroundWorker.WorkerSupportsCancellation = true;
            // DoWork runs on a thread-pool thread, so the engine fields it reassigns are shared
            // with the handlers and getters that run on other threads.
            backgroundWorker.DoWork += BackgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;

            // Every result and flag map starts empty rather than null, so ContainsKey and Remove
            // calls work before any run has happened.
            validCaverResultsPresentByDesignSectionAndDesignAssumption =
                new Dictionary<int, Dictionary<int, bool>>();
            validSteelworldResultsPresentByDesignSectionAndDesignAssumption =
                new Dictionary<int, Dictionary<int, bool>>();
            validTiebackSafetyResultByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();
            validWalerSafetyResultByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();
            validTrussSafetyResultByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();
            validWalerCaverResultsPresentByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();
            // Copies the Caver engine location from the application service into the verification
            // module's static settings. The engine field initializers have already run when this
            // line executes.
            SettingsManager.CaverEngineFileLocation = ServiceLocator.ApplicationService.CaverEngineFileLocation;
            _resultListByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, caver>>();
            _resultSteelWorldListByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, steelworld>>();
            resultTiebackSafetyByDesignSectionAndDesignAssumption =
                new Dictionary<int, Dictionary<int, TiebackSafetyResults>>();
            resultTrussSafetyByDesignSectionAndDesignAssumption =
                new Dictionary<int, Dictionary<int, steelworld>>();
            resultWalerSafetyByDesignSectionAndDesignAssumption =
                new Dictionary<int, Dictionary<int, steelworld>>();
            resultWalerCaverSafetyByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, caver>>();
            // The domain fields start as empty caver objects, not null, so
            // GetCaverDomainResultService populates from them even before any domain file is read;
            // only ClearAllResult makes them null.
            resultCaverDomain = new caver();
            resultWalerCaverDomain = new caver();
            // Registration comes last, so no message can reach a handler before every map above
            // exists.
            EventsRegistration();
        }

        /// <summary>
        ///     Finalize.
        /// </summary>
        ~VerificationService()
        {
            // Dispose(bool) does not look at its argument, so the finalizer disposes the worker
            // too.
            Dispose(false);
        }

        #endregion

        #region Events

        /// <summary>
        ///     Register some events related to service events.
        /// </summary>
        private void EventsRegistration()
        {
            // WeakReferenceMessenger keeps only weak references to this recipient and calls each
            // handler synchronously on the sending thread, so a handler runs to the end inside the
            // Send call that triggered it.
            WeakReferenceMessenger.Default.Register<AnalysisEvent<AnalysisMessageTO>>(this,
                AnalysisEventHandler);
            WeakReferenceMessenger.Default.Register<Event.Event<DesignSection>>(this,
                DesignSectionEventHandler);
            WeakReferenceMessenger.Default.Register<VerificationEvent<VerificationMessageTO>>(this,
                VerificationEventHandler);
        }

        /// <summary>
        ///     Handles the analysis service events.
        /// </summary>
        /// <param name="e"></param>
        private void AnalysisEventHandler(
            object recipient,
            AnalysisEvent<AnalysisMessageTO> e)
        {
            // RESULT_LOADED sets a guard so that the next RESULT_READ is treated as part of
            // loading saved results. That RESULT_READ only clears the guard; it does not start a
            // new verification.
            if (e.Type == AnalysisEventType.RESULT_LOADED)
            {
                _resultsInLoading = true;
            }

            if (e.Type == AnalysisEventType.RESULT_READ)
            {
                if (!_resultsInLoading)
                {
                    Logger.Debug("EVENT RCV - AnalysisEventType - RESULT_READ");
                    // Verification starts from an analysis result only when the application has
                    // asked for design verification.
                    if (ServiceLocator.ApplicationService.DesignVerificationRequested)
                    {
                        // The section comes from the analysis message, so the section that was
                        // just analysed is the one verified, even when it is not the current
                        // design section.
                        var designSection = (e.Target as AnalysisMessageTO).AnalyzedDesignSection;
                        // The section's stored results are dropped before anything else, so a run
                        // that aborts leaves no stale results for this section.
                        ClearResult(designSection.Id);
                        // Both wall flags start false and change only inside the second assumption
                        // loop. With an empty assumption list the validity loop finds nothing
                        // wrong, the flags stay false, tiebackSafetyRun stays false, and FINISH is
                        // sent without any run.
                        bool steelSectionWallPresent = false;
                        bool reinforcedConcreteWallPresent = false;

                        // The tieback flag is reset here. Its final value is set by the last
                        // design assumption in the loop below.
                        tiebackSafetyRun = false;
                        // The project is fetched once and handed both to the tieback run and to
                        // the background run.
                        var project = ServiceLocator.MainModelService.GetProject();
                        // Starts true so that only a failing assumption or a non-converged journal
                        // entry can turn it off.
                        bool analysisResultAreGood = true;

                        // Every active assumption must have valid analysis results. If an
                        // assumption has a journal, every entry in it must also have converged. A
                        // single failure stops the whole check.
                        foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                        {
                            // Inactive assumptions are not checked here, so their analysis state
                            // never blocks verification.
                            if (designAssumption.IsActive)
                            {
                                if (!ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection,
                                        designAssumption, false))
                                {
                                    analysisResultAreGood = false;
                                    break;
                                }

                                var journal =
                                    ServiceLocator.AnalysisService.GetJournal(designSection, designAssumption);
                                // A null journal does not block verification; only entries that
                                // are present are checked.
                                if (journal != null)
                                {
                                    foreach (var entry in journal.EntryList)
                                    {
                                        // The convergence text is compared without case or
                                        // surrounding spaces, so " Yes " passes. A null
                                        // Convergence value would throw here.
                                        if (entry.Convergence.Trim().ToLower() != "yes")
                                        {
                                            analysisResultAreGood = false;
                                            break;
                                        }
                                    }

                                    // The break in the entry loop leaves only that loop; this
                                    // check carries the failure out of the assumption loop as
                                    // well.
                                    if (!analysisResultAreGood)
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        // When the analysis is not usable, the user sees an abort message, and no
                        // verification or event follows.
                        if (!analysisResultAreGood)
                        {
                            // ClearResult has already run, so after this message the section has
                            // no Caver, Steelworld, tieback, waler or truss results left from an
                            // earlier verification.
                            MessageBox.Show(AnalysisRes.VerificationAbort_Message,
                                AnalysisRes.VerificationAbort_Caption, MessageBoxButton.OK);
                        }
                        else
                        {
                            // The loop runs over every assumption, active or not. The
                            // wall-presence flags do not depend on the assumption, so their values
                            // stay the same each time through.
                            foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                            {
                                if (designSection.DesignProperty.ConcreteDesignDominium !=
                                    ConcreteDesignDominium.NONE)
                                {
                                    reinforcedConcreteWallPresent =
                                        ModelAnalyzer.HasReinforcedConcreteWalls(designSection);
                                }

                                // A reinforced-concrete check also counts as needed when there are
                                // only walers or trusses to verify.
                                if (!reinforcedConcreteWallPresent &&
                                    designSection.DesignProperty.ConcreteDesignDominium !=
                                    ConcreteDesignDominium.NONE)
                                {
                                    reinforcedConcreteWallPresent =
                                        ModelAnalyzer.HasWalerOrTrussForVerification(designSection);
                                }

                                if (designSection.DesignProperty.SteelDesignDominium !=
                                    SteelDesignDominium.NONE)
                                {
                                    // The plain steel wall test is tried first; the waler/truss
                                    // test below runs only when it finds nothing.
                                    steelSectionWallPresent = ModelAnalyzer.HasSteelSectionWalls(designSection);
                                }

                                // Passing true asks for the steel variant of the waler/truss test.
                                if (!steelSectionWallPresent &&
                                    designSection.DesignProperty.SteelDesignDominium != SteelDesignDominium.NONE)
                                {
                                    steelSectionWallPresent =
                                        ModelAnalyzer.HasWalerOrTrussForVerification(designSection, true);
                                }

                                // The tieback check runs only when every counted tieback has the
                                // bond data it needs. The first missing value turns the check off.
                                bool tiebackRunVerificationSafety = true;
                                int tiebackCount = 0;
                                // tiebackCount starts from the list size. Tiebacks without a wall
                                // are then taken off the count, so only tiebacks attached to a
                                // wall are counted.
                                foreach (Stage stage in designSection.StageList)
                                {
                                    // Tiebacks are fetched per stage, so a tieback listed in three
                                    // stages adds 3 to tiebackCount and has its bond data checked
                                    // three times.
                                    var tiebackList = ServiceLocator.TieBackService.GetAllTiebacksByStage(stage);

                                    // A null or empty list for a stage adds nothing to the count
                                    // and checks nothing.
                                    if (tiebackList != null && tiebackList.Count > 0)
                                    {
                                        tiebackCount = tiebackCount + tiebackList.Count;
                                        foreach (var tieback in tiebackList)
                                        {
                                            if (tieback.Wall == null)
                                            {
                                                tiebackCount--;
                                                continue;
                                            }

                                            // Custom parameters are enough when both the alpha
                                            // coefficient and qskin are set. If either is missing,
                                            // the whole check is off.
                                            if (tieback.CustomVerificationParameters)
                                            {
                                                if (tieback.AlfaCoefficient != null && tieback.Qskin != null)
                                                {
                                                    continue;
                                                }

                                                tiebackRunVerificationSafety = false;
                                                // This break leaves only the tieback loop. Later
                                                // stages are still visited and may add to
                                                // tiebackCount.
                                                break;
                                            }

                                            // A tieback without custom parameters is checked
                                            // against the soil data of its grouting method. If its
                                            // method is none of GRAVITY_GROUTING, IGU or IRS, no
                                            // soil data is checked and it does not turn the check
                                            // off.
                                            if (tieback.GroutingMethod ==
                                                TieBack.TiebackGroutingMethodEnum.GRAVITY_GROUTING)
                                            {
                                                // Every soil layer in the stratigraphy needs both
                                                // the alpha and the qskin value for this grouting
                                                // method. The layer does not have to be crossed by
                                                // the tieback.
                                                foreach (var soilLayer in designSection
                                                             .Stratigraphy.SoilLayers)
                                                {
                                                    var soil = soilLayer.Soil;
                                                    // Each soil bond value is a wrapper whose Value is
                                                    // nullable, so both the wrapper and its Value must
                                                    // be set for the layer to pass.
                                                    if (soil.BondTiebackAlfaGravity == null ||
                                                        !soil.BondTiebackAlfaGravity.Value.HasValue)
                                                    {
                                                        tiebackRunVerificationSafety = false;
                                                        // This break leaves only the soil-layer loop. Other
                                                        // tiebacks are still visited, but the flag cannot be
                                                        // turned back on.
                                                        break;
                                                    }

                                                    // The statements after this block are reached only
                                                    // when qskin is missing, and they turn the check
                                                    // off.
                                                    if (soil.BondTiebackQskinuGravity != null)
                                                    {
                                                        if (soil.BondTiebackQskinuGravity.Value.HasValue)
                                                        {
                                                            continue;
                                                        }
                                                    }

                                                    tiebackRunVerificationSafety = false;
                                                    break;
                                                }
                                            }

                                            // IGU grouting uses the same rule as gravity grouting,
                                            // but reads the IGU alpha and qskin fields of every
                                            // soil layer.
                                            if (tieback.GroutingMethod == TieBack.TiebackGroutingMethodEnum.IGU)
                                            {
                                                foreach (var soilLayer in designSection
                                                             .Stratigraphy.SoilLayers)
                                                {
                                                    var soil = soilLayer.Soil;
                                                    if (soil.BondTiebackAlfaIGU == null ||
                                                        !soil.BondTiebackAlfaIGU.Value.HasValue)
                                                    {
                                                        tiebackRunVerificationSafety = false;
                                                        break;
                                                    }

                                                    if (soil.BondTiebackQskinuIGU != null)
                                                    {
                                                        if (soil.BondTiebackQskinuIGU.Value.HasValue)
                                                        {
                                                            continue;
                                                        }
                                                    }

                                                    tiebackRunVerificationSafety = false;
                                                    break;
                                                }
                                            }

                                            // IRS grouting repeats the rule with the IRS alpha and
                                            // qskin fields.
                                            if (tieback.GroutingMethod == TieBack.TiebackGroutingMethodEnum.IRS)
                                            {
                                                foreach (var soilLayer in designSection
                                                             .Stratigraphy.SoilLayers)
                                                {
                                                    var soil = soilLayer.Soil;
                                                    if (soil.BondTiebackAlfaIRS == null ||
                                                        !soil.BondTiebackAlfaIRS.Value.HasValue)
                                                    {
                                                        tiebackRunVerificationSafety = false;
                                                        break;
                                                    }

                                                    if (soil.BondTiebackQskinuIRS != null)
                                                    {
                                                        if (soil.BondTiebackQskinuIRS.Value.HasValue)
                                                        {
                                                            continue;
                                                        }
                                                    }

                                                    tiebackRunVerificationSafety = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // A section with no wall-attached tiebacks never runs the tieback
                                // check.
                                if (tiebackCount == 0)
                                {
                                    tiebackRunVerificationSafety = false;
                                }

                                // The tieback check also needs a safety code other than NONE. It
                                // runs once for each assumption in the loop, and each run starts
                                // again from the whole section.
                                if (designSection.DesignProperty.TiebackSafetyCode != TiebackSafetyCode.NONE &&
                                    tiebackRunVerificationSafety)
                                {
                                    // The tieback engine is called here on the handler's own
                                    // thread, not on the background worker, and before the wall
                                    // run below is started.
                                    RunTiebackVerificationOnDesignSection(project, designSection);
                                    tiebackSafetyRun = true;
                                }
                                else
                                {
                                    tiebackSafetyRun = false;
                                }
                            }

                            // With no concrete or steel wall to verify, FINISH is sent right away,
                            // so listeners do not wait for the background worker.
                            if (steelSectionWallPresent || reinforcedConcreteWallPresent)
                            {
                                // The wall run goes to the background worker. Its FINISH comes
                                // later from RunWorkerCompleted, and VerificationEventHandler then
                                // also reads tieback files when tiebackSafetyRun is true.
                                RunVerificationOnDesignSection(project, designSection);
                            }
                            else
                            {
                                var verificationMessage = new VerificationMessageTO();
                                verificationMessage.VerifiedDesignSection = designSection;
                                // Send is synchronous, so VerificationEventHandler handles this
                                // FINISH, clearing and rereading the section's results, before the
                                // next statement runs.
                                WeakReferenceMessenger.Default.Send(
                                    new VerificationEvent<VerificationMessageTO>(VerificationEventType.FINISH,
                                        verificationMessage));
                                // RESULT_LOADED is sent after FINISH only when the tieback check
                                // ran, so that its result files get read. The log text above it
                                // names FINISH.
                                if (tiebackSafetyRun)
                                {
                                    Logger.Debug("EVENT SND - VerificationEvent - FINISH");
                                    WeakReferenceMessenger.Default.Send(
                                        new VerificationEvent<VerificationMessageTO>(
                                            VerificationEventType.RESULT_LOADED, verificationMessage));
                                }
                            }
                        }
                    }
                }
                else
                {
                    _resultsInLoading = false;
                }
            }

            // Invalidation always uses the current design section, not a section carried by the
            // event.
            if (e.Type == AnalysisEventType.INVALIDATED)
            {
                Logger.Debug("EVENT RCV - AnalysisEventType - INVALIDATED");
                InvalidateVerificationResults(ServiceLocator.MainModelService.GetCurrentDesignSection());
            }
        }

        /// <summary>
        ///     Handles the design section events.
        /// </summary>
        /// <param name="e"></param>
        private void DesignSectionEventHandler(
            object recipient,
            Event.Event<DesignSection> e)
        {
            // Only DELETE events are handled; every other design section event is ignored.
            if (e.Type == EventType.DELETE)
            {
                // Only the validity flags are removed for a deleted section. The stored result
                // objects stay.
                var designSectionDeleted = e.Target;
                if (designSectionDeleted != null)
                {
                    // remove all the valid verification results for the deleted design section
                    RemoveValidVerificationDataForDeletedDesignSection(designSectionDeleted);
                }
            }
        }

        /// <summary>
        /// Consume the next  verification event.
        /// </summary>
        /// <param name="e">the event to consume</param>
        private void VerificationEventHandler(
            object recipient,
            VerificationEvent<VerificationMessageTO> e)
        {
            // FINISH and RESULT_LOADED are both handled here. In either case the result files
            // currently named by the engines are read back into memory.
            if (e.Type == VerificationEventType.FINISH || e.Type == VerificationEventType.RESULT_LOADED)
            {
                Logger.Debug("EVENT RCV - VerificationEvent - FINISH");
                // The four flags are computed separately from the section's design properties, so
                // concrete and steel results can both be read in one pass.
                bool steelSectionWallPresent = false;
                bool steelSectionWallWithStirrupsPresent = false;

                bool reinforcedConcreteWallPresent = false;
                bool reinforcedConcreteWallWithWalerPresent = false;

                var designSection = (e.Target as VerificationMessageTO).VerifiedDesignSection;

                if (designSection == null)
                {
                    // Without a section nothing is cleared or read, and no RESULT_READ is sent.
                    return;
                }

                // Stored results for this section are cleared first, so an assumption that gets no
                // result keeps no stale data.
                ClearResult(designSection.Id);

                if (designSection.DesignProperty.ConcreteDesignDominium != ConcreteDesignDominium.NONE)
                {
                    reinforcedConcreteWallPresent =
                        ModelAnalyzer.HasReinforcedConcreteWalls(designSection);
                }

                // Unlike AnalysisEventHandler, this tracks the waler/truss case in its own flags
                // instead of merging it into the wall flag.
                if (designSection.DesignProperty.ConcreteDesignDominium != ConcreteDesignDominium.NONE)
                {
                    reinforcedConcreteWallWithWalerPresent =
                        ModelAnalyzer.HasWalerOrTrussForVerification(designSection);
                }

                if (designSection.DesignProperty.SteelDesignDominium != SteelDesignDominium.NONE)
                {
                    steelSectionWallPresent = ModelAnalyzer.HasSteelSectionWalls(designSection);
                }

                if (designSection.DesignProperty.SteelDesignDominium != SteelDesignDominium.NONE)
                {
                    steelSectionWallWithStirrupsPresent =
                        ModelAnalyzer.HasWalerOrTrussForVerification(designSection, true);
                }


                // Each result stays null unless its file exists and deserializes; the two readers
                // show a message and return null when the file is missing or cannot be parsed.
                caver resultCaver = null;
                caver resultWalerAndTrussCaver = null;
                steelworld resultSteelworld = null;
                steelworld resultWalerAndTrussSteelworld = null;

                if (reinforcedConcreteWallPresent)
                {
                    // Each result file is read only if the engine has a name for it and the file
                    // exists. When a file is missing, its result stays null and no flag is set.
                    var fileName = caverEngine.OutputFileName;
                    if (fileName != null && File.Exists(fileName))
                    {
                        resultCaver = ReadCaverResultFile(fileName);
                    }

                    fileName = caverEngine.DomainFileName;
                    if (fileName != null && File.Exists(fileName))
                    {
                        // The domain results are stored on the service, not per section. The last
                        // file read is the one kept.
                        resultCaverDomain =
                            ReadCaverResultFile(fileName);
                    }
                }

                if (reinforcedConcreteWallWithWalerPresent)
                {
                    var fileName1 = caverEngine.OutputFileNameForWaler;
                    if (fileName1 != null && File.Exists(fileName1))
                    {
                        resultWalerAndTrussCaver = ReadCaverResultFile(fileName1);
                    }

                    fileName1 = caverEngine.DomainFileNameForWaler;
                    if (fileName1 != null && File.Exists(fileName1))
                    {
                        resultWalerCaverDomain =
                            ReadCaverResultFile(fileName1);
                    }
                }

                if (steelSectionWallPresent)
                {
                    // The steel wall file name comes from the current Steelworld engine, which is
                    // either the one DoWork created or the one NotifyLoadedSteelworldResults
                    // configured.
                    var fileName = steelworldEngine.OutputFileName;
                    if (fileName != null && File.Exists(fileName))
                    {
                        resultSteelworld = ReadSteelWorldResultFile(fileName);
                    }
                }

                if (steelSectionWallWithStirrupsPresent)
                {
                    var fileName = steelworldEngine.OutputFileNameWalerTruss;
                    if (fileName != null && File.Exists(fileName))
                    {
                        resultWalerAndTrussSteelworld =
                            ReadSteelWorldResultFile(fileName);
                    }
                }


                // The same result object from one file goes to every active assumption. The file
                // is expected to cover all assumptions together.
                foreach (var designAssumption in designSection.DesignAssumptionList)
                {
                    // Inactive assumptions get no entry and no flag here; because ClearResult ran
                    // first, they end with no Caver or Steelworld wall result stored for this
                    // section.
                    if (designAssumption.IsActive)
                    {
                        if (reinforcedConcreteWallPresent)
                        {
                            if (resultCaver != null)
                            {
                                // After ClearResult the section key is absent, so the first active
                                // assumption creates the inner map and later assumptions add to
                                // it. Example: with assumptions 1 and 2 active, both inner keys
                                // end up holding the same caver object.
                                if (!_resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
                                {
                                    _resultListByDesignSectionAndDesignAssumption.Add(designSection.Id,
                                        new Dictionary<int, caver>());
                                }

                                if (!_resultListByDesignSectionAndDesignAssumption[designSection.Id]
                                        .ContainsKey(designAssumption.Id))
                                {
                                    _resultListByDesignSectionAndDesignAssumption[designSection.Id].Add(
                                        designAssumption.Id, resultCaver);
                                }
                                else
                                {
                                    _resultListByDesignSectionAndDesignAssumption[designSection.Id][
                                        designAssumption.Id] = resultCaver;
                                }

                                // The flag turns true only after the result is stored, so a true
                                // Caver flag for this section comes with a stored caver. If the
                                // assumption already had a flag entry, setting it true leaves the
                                // cached result services as they are.
                                SetValidCaverVerificationResultsPresent(designSection, designAssumption, true);
                            }
                        }

                        if (reinforcedConcreteWallWithWalerPresent)
                        {
                            if (resultWalerAndTrussCaver != null)
                            {
                                // Waler results are stored only when the section has a waler to
                                // verify. A truss-only section gets no waler-Caver entry.
                                if (ModelAnalyzer.HasWalerForVerification(designSection, false))
                                {
                                    if (!resultWalerCaverSafetyByDesignSectionAndDesignAssumption.ContainsKey(
                                            designSection.Id))
                                    {
                                        resultWalerCaverSafetyByDesignSectionAndDesignAssumption.Add(
                                            designSection.Id,
                                            new Dictionary<int, caver>());
                                    }

                                    if (!resultWalerCaverSafetyByDesignSectionAndDesignAssumption[
                                            designSection.Id]
                                            .ContainsKey(designAssumption.Id))
                                    {
                                        resultWalerCaverSafetyByDesignSectionAndDesignAssumption[
                                            designSection.Id].Add(
                                            designAssumption.Id, resultWalerAndTrussCaver);
                                    }
                                    else
                                    {
                                        resultWalerCaverSafetyByDesignSectionAndDesignAssumption[
                                                designSection.Id][
                                                designAssumption.Id] =
                                            resultWalerAndTrussCaver;
                                    }

                                    SetValidWalerCaverVerificationResultsPresent(
                                        designSection,
                                        designAssumption,
                                        true);
                                }
                            }
                        }

                        if (steelSectionWallPresent)
                        {
                            if (resultSteelworld != null)
                            {
                                if (!_resultSteelWorldListByDesignSectionAndDesignAssumption
                                        .ContainsKey(designSection.Id))
                                {
                                    _resultSteelWorldListByDesignSectionAndDesignAssumption.Add(designSection.Id,
                                        new Dictionary<int, steelworld>());
                                }

                                if (!_resultSteelWorldListByDesignSectionAndDesignAssumption[designSection.Id]
                                        .ContainsKey(designAssumption.Id))
                                {
                                    _resultSteelWorldListByDesignSectionAndDesignAssumption[designSection.Id].Add(
                                        designAssumption.Id, resultSteelworld);
                                }
                                else
                                {
                                    _resultSteelWorldListByDesignSectionAndDesignAssumption[designSection.Id][
                                        designAssumption.Id] = resultSteelworld;
                                }

                                SetValidSteelworldVerificationResultsPresent(designSection, designAssumption, true);
                            }
                        }

                        if (steelSectionWallWithStirrupsPresent)
                        {
                            if (resultWalerAndTrussSteelworld != null)
                            {
                                // A steel waler result is stored only when the section has a steel
                                // waler to verify; a section with only trusses skips this map.
                                if (ModelAnalyzer.HasWalerForVerification(designSection, true))
                                {
                                    if (!resultWalerSafetyByDesignSectionAndDesignAssumption.ContainsKey(
                                            designSection.Id))
                                    {
                                        resultWalerSafetyByDesignSectionAndDesignAssumption.Add(designSection.Id,
                                            new Dictionary<int, steelworld>());
                                    }

                                    if (!resultWalerSafetyByDesignSectionAndDesignAssumption[designSection.Id]
                                            .ContainsKey(
                                                designAssumption.Id))
                                    {
                                        resultWalerSafetyByDesignSectionAndDesignAssumption[designSection.Id].Add(
                                            designAssumption.Id, resultWalerAndTrussSteelworld);
                                    }
                                    else
                                    {
                                        resultWalerSafetyByDesignSectionAndDesignAssumption[designSection.Id][
                                            designAssumption.Id] = resultWalerAndTrussSteelworld;
                                    }

                                    // Waler and truss results count as valid only for PERMANENT,
                                    // TEMPORARY, VANCOUVER and US limit states. For any other
                                    // state the result is stored but flagged invalid.
                                    bool stressLimite = false;
                                    if (designAssumption.LimitState == LimitStateEnum.SERVICE_PERMANENT ||
                                        designAssumption.LimitState == LimitStateEnum.ULTIMATE ||
                                        designAssumption.LimitState == LimitStateEnum.GEO ||
                                        designAssumption.LimitState == LimitStateEnum.SERVICE)
                                    {
                                        stressLimite = true;
                                    }

                                    // When this assumption already had a waler flag, passing false
                                    // also replaces the waler result just stored with an empty
                                    // steelworld and resets the section's Steelworld service
                                    // cache, so a non-qualifying limit state ends with an empty
                                    // object in the map.
                                    SetValidWalerSafetyVerificationResultsPresent(designSection, designAssumption,
                                        stressLimite);
                                }

                                // The steel waler/truss file feeds both the waler map and the
                                // truss map. Each map is filled only when its element type is
                                // present.
                                if (ModelAnalyzer.HasTrussForVerification(designSection, true))
                                {
                                    if (!resultTrussSafetyByDesignSectionAndDesignAssumption.ContainsKey(
                                            designSection.Id)
                                       )
                                    {
                                        resultTrussSafetyByDesignSectionAndDesignAssumption.Add(
                                            designSection.Id,
                                            new Dictionary<int, steelworld>());
                                    }

                                    if (!resultTrussSafetyByDesignSectionAndDesignAssumption[designSection.Id]
                                            .ContainsKey(
                                                designAssumption.Id))
                                    {
                                        resultTrussSafetyByDesignSectionAndDesignAssumption[designSection.Id].Add(
                                            designAssumption.Id, resultWalerAndTrussSteelworld);
                                    }
                                    else
                                    {
                                        resultTrussSafetyByDesignSectionAndDesignAssumption[designSection.Id][
                                            designAssumption.Id] = resultWalerAndTrussSteelworld;
                                    }

                                    bool stressLimite = false;
                                    if (designAssumption.LimitState == LimitStateEnum.SERVICE_PERMANENT ||
                                        designAssumption.LimitState == LimitStateEnum.ULTIMATE ||
                                        designAssumption.LimitState == LimitStateEnum.GEO ||
                                        designAssumption.LimitState == LimitStateEnum.SERVICE)
                                    {
                                        stressLimite = true;
                                    }

                                    SetValidTrussSafetyVerificationResultsPresent(designSection, designAssumption,
                                        stressLimite);
                                }
                            }
                        }

                        // Tieback results are read once for each active assumption. Each read
                        // loads every assumption's file again, which leaves the same final state.
                        if (tiebackSafetyRun)
                        {
                            ReadTiebackSafetyResultFile(designSection.Id);
                        }
                    }
                }

                var ev = new VerificationMessageTO();
                ev.VerifiedDesignSection = designSection;
                Logger.Debug("EVENT SND - VerificationEvent - RESULT_READ");
                // RESULT_READ tells listeners that the in-memory results are now current for this
                // section.
                WeakReferenceMessenger.Default.Send(new VerificationEvent<VerificationMessageTO>(
                    VerificationEventType.RESULT_READ, ev));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Run verification methods on specified designsection
        /// </summary>
        /// <param name="project"></param>
        /// <param name="designSection"></param>
        public void RunVerificationOnDesignSection(Project project, DesignSection designSection)
        {
            // A request made while the worker is busy is dropped without any notice.
            if (!backgroundWorker.IsBusy)
            {
                // DoWork unpacks this tuple from e.Argument; project and section travel together
                // because RunWorkerAsync takes one argument.
                var tuple = Tuple.Create(project, designSection);
                // The worker is started before the results are invalidated and the engines are
                // reset. DoWork runs on another thread, so those steps race with the start of the
                // work.
                backgroundWorker.RunWorkerAsync(tuple);

                Logger.Debug("verification started");


                // Clear all existing old verification results
                var el = new VerificationMessageTO();
                el.VerifiedDesignSection = designSection;

                // Every flag of the section is turned off before START is sent, so the getters
                // return null for this section while the run is in progress.
                InvalidateVerificationResults(designSection);


                // The engines' CurrentDesignSection is cleared so that RunWorkerCompleted can tell
                // which engine actually ran: DoWork sets it again on the engines it uses.
                caverEngine.CurrentDesignSection = null;
                steelworldEngine.CurrentDesignSection = null;
                tiebackSafetyEngine.CurrentDesignSection = null;
                Logger.Debug("EVENT SND - VerificationEvent - START");
                // START goes out after the flags are off, so listeners reacting to it find no
                // valid results for the section.
                WeakReferenceMessenger.Default.Send(
                    new VerificationEvent<VerificationMessageTO>(VerificationEventType.START, el));
            }
        }

        /// <summary>
        ///     Stops the verification process in progress.
        /// </summary>
        public void StopVerificationInProgress()
        {
            // WorkerSupportsCancellation is set true in the constructor, so this branch always
            // runs. Disposing the worker leaves this instance unable to start another run.
            if (backgroundWorker.WorkerSupportsCancellation)
            {
                // Only the Caver and Steelworld engines get an Abort call; the tieback engine is
                // not told to stop.
                caverEngine.Abort();
                steelworldEngine.Abort();
                backgroundWorker.Dispose();
            }
        }

        /// <summary>
        ///     Run verification on specified designsection
        /// </summary>
        /// <param name="project"></param>
        /// <param name="designSection"></param>
        public void RunTiebackVerificationOnDesignSection(Project project, DesignSection designSection)
        {
            // run all single verification
            bool limitedResources = AppChecker.OnlyOneInstanceRunning();

            // Tieback results and flags for this section are dropped before the new run. They come
            // back only when ReadTiebackSafetyResultFile loads the output.
            resultTiebackSafetyByDesignSectionAndDesignAssumption.Remove(designSection.Id);
            validTiebackSafetyResultByDesignSectionAndDesignAssumption.Remove(designSection.Id);

            // singleDesignAssumptionResults
            Dictionary<TieBack, Dictionary<DesignAssumption, Dictionary<Stage, ParatieWireResultService>>>
                analysisResults =
                    new Dictionary<TieBack, Dictionary<DesignAssumption, Dictionary<Stage, ParatieWireResultService>>>();

            // The map built here goes tieback, then assumption, then stage, to a wire result
            // service; only active assumptions add entries.
            foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
            {
                if (designAssumption.IsActive)
                {
                    // Every tieback in the project is collected, not just those in this section.
                    // Each gets a per-assumption, per-stage wire-result map.
                    foreach (var tieback in ServiceLocator.TieBackService.GetAllTieBacksInProject())
                    {
                        // Inner maps are created on first visit, so each tieback gets one map per
                        // active assumption and each of those one entry per stage.
                        if (!analysisResults.ContainsKey(tieback))
                        {
                            analysisResults.Add(tieback,
                                new Dictionary<DesignAssumption, Dictionary<Stage, ParatieWireResultService>>());
                        }

                        if (!analysisResults[tieback].ContainsKey(designAssumption))
                        {
                            analysisResults[tieback].Add(designAssumption,
                                new Dictionary<Stage, ParatieWireResultService>());
                        }

                        foreach (var stage in designSection.StageList)
                        {
                            // A wire result service is requested for every project tieback and
                            // every stage of this section, whatever stages the tieback itself
                            // belongs to.
                            var paratieWireResultService =
                                ServiceLocator.AnalysisService.GetParatieWireResultService(stage, designSection,
                                    designAssumption, tieback);
                            if (!analysisResults[tieback][designAssumption].ContainsKey(stage))
                            {
                                analysisResults[tieback][designAssumption].Add(stage,
                                    paratieWireResultService);
                            }
                            else
                            {
                                // A repeated stage replaces the earlier service entry.
                                analysisResults[tieback][designAssumption][stage] = paratieWireResultService;
                            }
                        }
                    }
                }
            }

            // A new engine replaces the old one, so the output file names used later by
            // ReadTiebackSafetyResultFile come from this run.
            tiebackSafetyEngine = new TiebackSafetyEngine();
            // The value from AppChecker.OnlyOneInstanceRunning is passed unchanged to Execute as
            // its last argument, as DoWork does for the wall engines.
            tiebackSafetyEngine.Execute(project, designSection, analysisResults, limitedResources);
        }

        /// <summary>
        ///     Dispose method from IDisposable.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) disposes the worker and sets the disposed flag.
            Dispose(true);
            // SuppressFinalize keeps the finalizer from running Dispose(false) after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Return the path of Caver Verification result file
        /// </summary>
        /// <returns></returns>
        public string GetCaverCESFile()
        {
            var fileName = string.Empty;
            // The file name is fixed; only its folder comes from the Caver engine's current output
            // path.
            var name = "cvr.ces";
            if (caverEngine != null)
            {
                // The .ces file sits next to the engine's output file. If OutputFileName is null,
                // Path.GetDirectoryName returns null, and Combine then throws.
                fileName = Path.Combine(Path.GetDirectoryName(caverEngine.OutputFileName), name);
            }

            return fileName;
        }

        /// <summary>
        ///     Return the path of SteelWorld Verification result file
        /// </summary>
        /// <returns></returns>
        public string GetSteelWorldEXTFile()
        {
            var fileName = string.Empty;
            // Same fixed-name pattern as the Caver file, placed next to the Steelworld output
            // file.
            var name = "stwdl.ext";
            if (steelworldEngine != null)
            {
                fileName = Path.Combine(Path.GetDirectoryName(steelworldEngine.OutputFileName), name);
            }

            return fileName;
        }

        /// <summary>
        ///     Clear Result.
        /// </summary>
        public void ClearAllResult()
        {
            // Setting the service caches to null makes the getters build them again from the
            // stored results.
            _caverResultServiceDict = null;
            _steelWorldResultServiceDict = null;


            // The result maps are cleared in place and keep the same dictionary objects, whereas
            // the flag maps below are replaced by new ones.
            _resultListByDesignSectionAndDesignAssumption.Clear();
            _resultSteelWorldListByDesignSectionAndDesignAssumption.Clear();

            resultTiebackSafetyByDesignSectionAndDesignAssumption.Clear();

            resultWalerSafetyByDesignSectionAndDesignAssumption.Clear();
            resultTrussSafetyByDesignSectionAndDesignAssumption.Clear();
            resultWalerCaverSafetyByDesignSectionAndDesignAssumption.Clear();

            // With the domain fields null, GetCaverDomainResultService stops populating from them
            // until a domain file is read again. The cached domain service object is not reset
            // here.
            resultCaverDomain = null;
            resultWalerCaverDomain = null;


            // The Caver, Steelworld, tieback, waler, truss and waler-Caver flags are replaced with
            // new maps.
            validCaverResultsPresentByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();
            validSteelworldResultsPresentByDesignSectionAndDesignAssumption =
                new Dictionary<int, Dictionary<int, bool>>();

            validTiebackSafetyResultByDesignSectionAndDesignAssumption =
                new Dictionary<int, Dictionary<int, bool>>();
            validWalerSafetyResultByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();
            validTrussSafetyResultByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();
            validWalerCaverResultsPresentByDesignSectionAndDesignAssumption = new Dictionary<int, Dictionary<int, bool>>();
        }

        /// <summary>
        /// Removes one section's results and flags. Each flag map is created again if it is null.
        /// </summary>
        public void ClearResult(int designSectionID)
        {
            // The service caches can be null after ClearAllResult, so they are checked before
            // Remove.
            if (_caverResultServiceDict != null)
            {
                _caverResultServiceDict.Remove(designSectionID);
            }

            if (_steelWorldResultServiceDict != null)
            {
                _steelWorldResultServiceDict.Remove(designSectionID);
            }

            // Dictionary.Remove on a missing key returns false without error, so a section with no
            // results passes through unchanged.
            _resultListByDesignSectionAndDesignAssumption.Remove(designSectionID);
            _resultSteelWorldListByDesignSectionAndDesignAssumption.Remove(designSectionID);
            resultTiebackSafetyByDesignSectionAndDesignAssumption.Remove(designSectionID);

            // The waler-Caver result map and the waler, truss and waler-Caver flag maps are not
            // touched here.
            resultWalerSafetyByDesignSectionAndDesignAssumption.Remove(designSectionID);
            resultTrussSafetyByDesignSectionAndDesignAssumption.Remove(designSectionID);


            if (validCaverResultsPresentByDesignSectionAndDesignAssumption != null)
            {
                validCaverResultsPresentByDesignSectionAndDesignAssumption.Remove(designSectionID);
            }
            else
            {
                validCaverResultsPresentByDesignSectionAndDesignAssumption =
                    new Dictionary<int, Dictionary<int, bool>>();
            }

            if (validSteelworldResultsPresentByDesignSectionAndDesignAssumption != null)
            {
                validSteelworldResultsPresentByDesignSectionAndDesignAssumption.Remove(designSectionID);
            }
            else
            {
                validSteelworldResultsPresentByDesignSectionAndDesignAssumption =
                    new Dictionary<int, Dictionary<int, bool>>();
            }

            if (validTiebackSafetyResultByDesignSectionAndDesignAssumption != null)
            {
                validTiebackSafetyResultByDesignSectionAndDesignAssumption.Remove(designSectionID);
            }
            else
            {
                validTiebackSafetyResultByDesignSectionAndDesignAssumption =
                    new Dictionary<int, Dictionary<int, bool>>();
            }
        }

        /// <summary>
        /// The domain service is created once and then filled again on every call. The waler domain
        /// is added with false when a wall domain was already loaded; it is loaded on its own
        /// otherwise.
        /// </summary>
        public CaverDomainResultService GetCaverDomainResultService()
        {
            if (_caverDomainResultService == null)
            {
                _caverDomainResultService = new CaverDomainResultService();
            }

            if (resultCaverDomain != null)
            {
                _caverDomainResultService.Populate(resultCaverDomain, true);
            }

            if (resultWalerCaverDomain != null)
            {
                if (resultCaverDomain != null)
                {
                    _caverDomainResultService.Populate(resultWalerCaverDomain, false);
                }
                else
                {
                    _caverDomainResultService.Populate(resultWalerCaverDomain, true);
                }
            }

            return _caverDomainResultService;
        }

        /// <summary>
        /// Returns the element-by-section map of the current Caver engine, the same map
        /// NotifyLoadedCaverResults hands to the paratia list builder; it changes whenever DoWork
        /// replaces the engine.
        /// </summary>
        public Dictionary<string, List<BaseStructuralElement>> GetCaverElementsBySection()
        {
            if (caverEngine != null)
            {
                return caverEngine.ElementsBySection;
            }

            return null;
        }

        /// <summary>
        ///     Returns the Caver analysis result service.
        /// </summary>
        /// <param name="designSection">the solved design section</param>
        /// <param name="designAssumption">the design assumption</param>
        /// <returns></returns>
        public CaverResultService GetCaverResultService(DesignSection designSection,
            DesignAssumption designAssumption)
        {
            // The result service is built only once per section. Later calls return the cached one
            // even for a different assumption, until a flag reset replaces it.
            if (!AreValidCaverVerificationResultsPresent(designSection, designAssumption))
            {
                return null;
            }

            // The cache is created on first use after ClearAllResult has set it to null.
            if (_caverResultServiceDict == null)
            {
                _caverResultServiceDict = new Dictionary<int, CaverResultService>();
            }

            // Stays null when the section or assumption has no stored result, and Populate is then
            // handed null.
            caver caver = null;
            if (_resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                if (_resultListByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
                {
                    caver = _resultListByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];
                }
            }

            if (!_caverResultServiceDict.ContainsKey(designSection.Id))
            {
                _caverResultServiceDict.Add(designSection.Id, new CaverResultService());
                // The paratia list and section mapping come from the current Caver engine, so they
                // match the latest run or load rather than the assumption asked for.
                List<Paratia> paratiaList = caverEngine.ParatiaList;
                // The caver result may still be null here if the flag was set without a stored
                // result.
                _caverResultServiceDict[designSection.Id].Populate(caver, paratiaList,
                    caverEngine.ParatiaSectionMapping);
            }

            return _caverResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Unlike GetCaverResultService, this checks no validity flag, and it populates the
        /// section's cached service once for every listed id, whether or not that entry existed
        /// before.
        /// </summary>
        public CaverResultService GetCaverResultServiceForEnvelope(DesignSection designSection,
            List<int> listDesignAssumptionId, Wall wall)
        {
            if (_caverResultServiceDict == null)
            {
                _caverResultServiceDict = new Dictionary<int, CaverResultService>();
            }

            if (listDesignAssumptionId != null)
            {
                // Each listed assumption fills the same per-section service in turn, so the
                // service ends up holding the combined data of all of them.
                for (int i = 0; i < listDesignAssumptionId.Count; i++)
                {
                    int designAssumptionId = listDesignAssumptionId[i];
                    // A listed id with no stored result still leads to a Populate call, with a
                    // null caver.
                    caver caver = null;
                    if (_resultListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
                    {
                        if (_resultListByDesignSectionAndDesignAssumption[designSection.Id]
                            .ContainsKey(designAssumptionId))
                        {
                            caver = _resultListByDesignSectionAndDesignAssumption[designSection.Id][
                                designAssumptionId];
                        }
                    }

                    if (!_caverResultServiceDict.ContainsKey(designSection.Id))
                    {
                        _caverResultServiceDict.Add(designSection.Id, new CaverResultService());
                    }

                    List<Paratia> paratiaList = caverEngine.ParatiaList;

                    try
                    {
                        _caverResultServiceDict[designSection.Id].Populate(caver, paratiaList,
                            caverEngine.ParatiaSectionMapping);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            // The check is on the cache as a whole, not on this section's key, so this section may
            // be absent when another section is cached.
            if (_caverResultServiceDict.Count > 0)
            {
                return _caverResultServiceDict[designSection.Id];
            }

            // Also reached when the id list is null and nothing has been cached yet.
            return null;
        }

        /// <summary>
        /// Gated by the combined waler check, which is also true when only the steel waler flag is
        /// set; in that case no waler-Caver result is found and PopulateWaler receives null.
        /// </summary>
        public CaverResultService GetWalerCaverResults(DesignSection designSection,
            DesignAssumption designAssumption)
        {
            if (!AreValidWalerVerificationResultsPresent(designSection, designAssumption))
            {
                return null;
            }

            if (_caverResultServiceDict == null)
            {
                _caverResultServiceDict = new Dictionary<int, CaverResultService>();
            }

            caver caver = null;

            if (resultWalerCaverSafetyByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                if (resultWalerCaverSafetyByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
                {
                    caver = resultWalerCaverSafetyByDesignSectionAndDesignAssumption[designSection.Id][
                        designAssumption.Id];
                }
            }

            if (!_caverResultServiceDict.ContainsKey(designSection.Id))
            {
                _caverResultServiceDict.Add(designSection.Id, new CaverResultService());
            }

            // The waler service is filled again on every call, sharing the cache entry used by the
            // wall Caver results.
            List<WalerForVerification> walerForVerificationList = caverEngine.WalerList;

            // PopulateWaler works on the same service object that GetCaverResultService fills with
            // wall data, so both kinds of Caver result live on one cached entry per section.
            _caverResultServiceDict[designSection.Id].PopulateWaler(caver, walerForVerificationList,
                caverEngine.WalerSectionMapping);
            return _caverResultServiceDict[designSection.Id];
        }

        /// <summary>
        ///     Returns the SW analysis result service.
        /// </summary>
        /// <param name="designSection">the solved design section</param>
        /// <param name="designAssumption">the design assumption</param>
        /// <returns></returns>
        public SteelWorldResultService GetSteelWorldResultService(DesignSection designSection,
            DesignAssumption designAssumption)
        {
            if (!AreValidSteelworldVerificationResultsPresent(designSection, designAssumption))
            {
                return null;
            }

            // Created on first use after ClearAllResult, as in the Caver getters.
            if (_steelWorldResultServiceDict == null)
            {
                _steelWorldResultServiceDict = new Dictionary<int, SteelWorldResultService>();
            }

            steelworld steelworld = null;
            if (_resultSteelWorldListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                if (_resultSteelWorldListByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
                {
                    steelworld = _resultSteelWorldListByDesignSectionAndDesignAssumption[designSection.Id][
                        designAssumption.Id];
                }
            }

            // An existing service is filled again with the current result. This differs from the
            // Caver getter, which fills only once.
            if (!_steelWorldResultServiceDict.ContainsKey(designSection.Id))
            {
                _steelWorldResultServiceDict.Add(designSection.Id, new SteelWorldResultService());
                // The paratia list comes from the current Steelworld engine, the one of the latest
                // steel run or load.
                List<Paratia> paratiaList = steelworldEngine.ParatiaList;
                _steelWorldResultServiceDict[designSection.Id].Populate(steelworld, paratiaList);
            }
            else
            {
                if (_steelWorldResultServiceDict[designSection.Id] != null)
                {
                    List<Paratia> paratiaList = steelworldEngine.ParatiaList;
                    _steelWorldResultServiceDict[designSection.Id].Populate(steelworld, paratiaList);
                }
            }

            return _steelWorldResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Same envelope pattern as the Caver version: no flag check, one Populate call per listed
        /// id on the section's shared steel service, and the same whole-cache count test before
        /// indexing.
        /// </summary>
        public SteelWorldResultService GetSteelWorldResultServiceForEnvelope(DesignSection designSection,
            List<int> listDesignAssumptionId, Wall wall)
        {
            if (_steelWorldResultServiceDict == null)
            {
                _steelWorldResultServiceDict = new Dictionary<int, SteelWorldResultService>();
            }

            if (listDesignAssumptionId != null)
            {
                for (int i = 0; i < listDesignAssumptionId.Count; i++)
                {
                    int designAssumptionId = listDesignAssumptionId[i];
                    steelworld steelworld = null;
                    if (_resultSteelWorldListByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
                    {
                        if (_resultSteelWorldListByDesignSectionAndDesignAssumption[designSection.Id]
                            .ContainsKey(designAssumptionId))
                        {
                            steelworld = _resultSteelWorldListByDesignSectionAndDesignAssumption[designSection.Id][
                                designAssumptionId];
                        }
                    }

                    if (!_steelWorldResultServiceDict.ContainsKey(designSection.Id))
                    {
                        _steelWorldResultServiceDict.Add(designSection.Id, new SteelWorldResultService());
                    }

                    List<Paratia> paratiaList = steelworldEngine.ParatiaList;

                    try
                    {
                        _steelWorldResultServiceDict[designSection.Id].Populate(steelworld, paratiaList);
                    }
                    catch
                    {
                        throw;
                    }
                }
            }

            if (_steelWorldResultServiceDict.Count > 0)
            {
                return _steelWorldResultServiceDict[designSection.Id];
            }

            return null;
        }

        public TiebackSafetyResults GetTiebackSafetyResults(DesignSection designSection,
            DesignAssumption designAssumption)
        {
            if (!AreValidTiebackVerificationResultsPresent(designSection, designAssumption))
            {
                return null;
            }

            // The map is indexed directly. This depends on the validity flag being true only when
            // ReadTiebackSafetyResultFile stored the entry.
            if (resultTiebackSafetyByDesignSectionAndDesignAssumption.Count > 0)
            {
                var resultTiebackSafety =
                    resultTiebackSafetyByDesignSectionAndDesignAssumption[designSection.Id][designAssumption.Id];

                // Check max and min value
                if (resultTiebackSafety != null)
                {
                    // Negative ratios are replaced by their absolute values in the stored list.
                    for (int i = 0; i < resultTiebackSafety.TiebackSafetyList.Count; i++)
                    {
                        resultTiebackSafety.TiebackSafetyList[i] =
                            CheckTiebackSafety(resultTiebackSafety.TiebackSafetyList[i]);
                    }
                }

                return resultTiebackSafety;
            }

            return null;
        }

        /// <summary>
        /// Gated by the combined waler check, so it can run when only the waler-Caver flag is true,
        /// and then PopulateWaler receives a null steel result.
        /// </summary>
        public SteelWorldResultService GetWalerSafetyResults(DesignSection designSection,
            DesignAssumption designAssumption)
        {
            if (!AreValidWalerVerificationResultsPresent(designSection, designAssumption))
            {
                return null;
            }

            if (_steelWorldResultServiceDict == null)
            {
                _steelWorldResultServiceDict = new Dictionary<int, SteelWorldResultService>();
            }

            steelworld resultWalerSafety = null;

            if (resultWalerSafetyByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                if (resultWalerSafetyByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
                {
                    resultWalerSafety = resultWalerSafetyByDesignSectionAndDesignAssumption[designSection.Id][
                        designAssumption.Id];
                }
            }

            // Both branches call PopulateWaler; the first only creates the shared steel entry
            // before doing so.
            if (!_steelWorldResultServiceDict.ContainsKey(designSection.Id))
            {
                _steelWorldResultServiceDict.Add(designSection.Id, new SteelWorldResultService());
                List<WalerForVerification> walerList = steelworldEngine.WalerList;
                _steelWorldResultServiceDict[designSection.Id].PopulateWaler(resultWalerSafety, walerList);
            }
            else
            {
                List<WalerForVerification> walerList = steelworldEngine.WalerList;
                _steelWorldResultServiceDict[designSection.Id].PopulateWaler(resultWalerSafety, walerList);
            }

            return _steelWorldResultServiceDict[designSection.Id];
        }

        /// <summary>
        /// Follows the waler getter, but the gate is the truss flag alone and PopulateTruss fills
        /// the shared steel entry with the truss list.
        /// </summary>
        public SteelWorldResultService GetTrussSafetyResults(DesignSection designSection,
            DesignAssumption designAssumption)
        {
            if (!AreValidTrussVerificationResultsPresent(designSection, designAssumption))
            {
                return null;
            }

            if (_steelWorldResultServiceDict == null)
            {
                _steelWorldResultServiceDict = new Dictionary<int, SteelWorldResultService>();
            }

            steelworld resultTrussSafety = null;

            if (resultTrussSafetyByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                if (resultTrussSafetyByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
                {
                    resultTrussSafety = resultTrussSafetyByDesignSectionAndDesignAssumption[designSection.Id][
                        designAssumption.Id];
                }
            }

            if (!_steelWorldResultServiceDict.ContainsKey(designSection.Id))
            {
                _steelWorldResultServiceDict.Add(designSection.Id, new SteelWorldResultService());
                List<TrussForVerification> trussList = steelworldEngine.TrussList;
                _steelWorldResultServiceDict[designSection.Id].PopulateTruss(resultTrussSafety, trussList);
            }
            else
            {
                List<TrussForVerification> trussList = steelworldEngine.TrussList;
                _steelWorldResultServiceDict[designSection.Id].PopulateTruss(resultTrussSafety, trussList);
            }

            return _steelWorldResultServiceDict[designSection.Id];
        }

        public List<TiebackSafety> GetTiebackSafetyEnvelopeResults(DesignSection designSection,
            List<DesignAssumption> designAssumptionCollection, ref List<TiebackSafety> listTiebackSafety)
        {
            // Tiebacks that pass the wall and stage filter below, each added once.
            List<TieBack> usedTiebackList = new List<TieBack>();
            List<TiebackSafety> singleTiebackSafetyList = new List<TiebackSafety>();
            // Placeholder; the loop replaces it whenever a tieback has at least one matching
            // result.
            TiebackSafety finalSafety = new TiebackSafety();

            // With no tieback results stored for any section, the caller's list is returned
            // unchanged.
            if (resultTiebackSafetyByDesignSectionAndDesignAssumption.Count > 0)
            {
                bool empty = true;
                // Only wall-attached tiebacks that are active in at least one stage are kept. The
                // dependent-data lookup throws if a tieback or stage is missing.
                foreach (var element in designSection.StructuralElementList)
                {
                    if (element is TieBack && element.Wall != null)
                    {
                        // Reset for each element; the first stage in which the tieback is active
                        // clears it.
                        empty = true;
                        //check if tieback is not present for all stages
                        foreach (var stage in designSection.StageList)
                        {
                            if (designSection.StageTieBackDependentDataDictionary[(TieBack)element][stage].Active)
                            {
                                empty = false;
                                break;
                            }
                        }

                        if (!usedTiebackList.Contains((TieBack)element) && !empty)
                        {
                            usedTiebackList.Add((TieBack)element);
                        }
                    }
                }
                // It cycles all tiebacks
                // The goal is to find for each tieback the minimum factor of safety between the various design assumptions:
                //if there are 1 tieback and two design assumptions it attempts to find the minimum safety factor between the two results.

                for (int i = 0; i < usedTiebackList.Count; i++)
                {
                    // A new list per tieback collects its entries from every active assumption in
                    // the given collection.
                    singleTiebackSafetyList = new List<TiebackSafety>();
                    foreach (var designAssumption in designAssumptionCollection)
                    {
                        if (designAssumption.IsActive)
                        {
                            // Every active assumption in the collection must have a stored result
                            // for this section, or the indexer throws.
                            var result =
                                resultTiebackSafetyByDesignSectionAndDesignAssumption[designSection.Id][
                                    designAssumption.Id];
                            // Entries are matched to the tieback by TiebackId, since one result
                            // holds entries for many tiebacks.
                            for (int j = 0; j < result.TiebackSafetyList.Count; j++)
                            {
                                if (usedTiebackList[i].Id == result.TiebackSafetyList[j].TiebackId)
                                {
                                    // Contains uses TiebackSafety's equality, so an entry already
                                    // collected for this tieback is not added again.
                                    if (!singleTiebackSafetyList.Contains(result.TiebackSafetyList[j]))
                                    {
                                        singleTiebackSafetyList.Add(result.TiebackSafetyList[j]);
                                    }
                                }
                            }
                        }
                    }

                    if (singleTiebackSafetyList.Count > 0)
                    {
                        // The first entry is the starting candidate; a later one replaces it only
                        // when strictly larger, so on a tie the entry from the earlier assumption
                        // is kept.
                        finalSafety = singleTiebackSafetyList[0];
                        for (int j = 1; j < singleTiebackSafetyList.Count; j++)
                        {
                            // The governing case is the one with the largest of GEO and STR ratio.
                            // Example: (0.8, 0.5) beats (0.6, 0.7), because 0.8 > 0.7.
                            if (Math.Max(singleTiebackSafetyList[j].GEO_ratio, singleTiebackSafetyList[j].STR_ratio) >
                                Math.Max(finalSafety.GEO_ratio, finalSafety.STR_ratio))
                            {
                                finalSafety = singleTiebackSafetyList[j];
                            }
                        }

                        // The comparison above uses the signed ratios; absolute values are applied
                        // only to the chosen entry, and that object is changed in place.
                        finalSafety = CheckTiebackSafety(finalSafety);
                        // Results are appended to the caller's list, which is also returned.
                        // Repeated calls do not add the same object twice.
                        if (!listTiebackSafety.Contains(finalSafety))
                        {
                            listTiebackSafety.Add(finalSafety);
                        }
                    }
                }
            }

            return listTiebackSafety;
        }

        public TiebackSafety CheckTiebackSafety(TiebackSafety safety)
        {
            // Ratios are stored as absolute values. The object passed in is changed in place.
            if (safety.GEO_ratio < 0)
            {
                // Example: a GEO_ratio of -1.2 becomes 1.2, while 0 and positive ratios are left
                // as they are.
                safety.GEO_ratio = Math.Abs(safety.GEO_ratio);
            }

            if (safety.STR_ratio < 0)
            {
                safety.STR_ratio = Math.Abs(safety.STR_ratio);
            }

            return safety;
        }

        /// <summary>
        ///     Checks if the analisys results are present.
        /// </summary>
        /// <param name="designSection">the solved design section</param>
        /// <param name="designAssumption">the design assumption</param>
        /// <returns></returns>
        public bool AreValidCaverVerificationResultsPresent(DesignSection designSection,
            DesignAssumption designAssumption)
        {
            // The && chain stops at the first missing key, so an unknown section or assumption
            // gives false instead of throwing.
            return validCaverResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id) &&
                   validCaverResultsPresentByDesignSectionAndDesignAssumption[designSection.Id]
                       .ContainsKey(designAssumption.Id) &&
                   validCaverResultsPresentByDesignSectionAndDesignAssumption[designSection.Id][
                       designAssumption.Id];
        }

        /// <summary>
        ///     Checks if the SW analisys results are present.
        /// </summary>
        /// <param name="designSection">the solved design section</param>
        /// <param name="designAssumption">the design assumption</param>
        /// <returns></returns>
        public bool AreValidSteelworldVerificationResultsPresent(DesignSection designSection,
            DesignAssumption designAssumption)
        {
            return validSteelworldResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id) &&
                   validSteelworldResultsPresentByDesignSectionAndDesignAssumption[designSection.Id]
                       .ContainsKey(designAssumption.Id) &&
                   validSteelworldResultsPresentByDesignSectionAndDesignAssumption[designSection.Id][
                       designAssumption.Id];
        }

        public bool AreValidTiebackVerificationResultsPresent(DesignSection designSection,
            DesignAssumption designAssumption)
        {
            return validTiebackSafetyResultByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id) &&
                   validTiebackSafetyResultByDesignSectionAndDesignAssumption[designSection.Id]
                       .ContainsKey(designAssumption.Id) &&
                   validTiebackSafetyResultByDesignSectionAndDesignAssumption[designSection.Id][
                       designAssumption.Id];
        }

        /// <summary>
        /// The waler check is valid when either the steel waler flag or the waler-Caver flag is
        /// set. The waler-Caver flag is looked at only when the steel flag is false.
        /// </summary>
        public bool AreValidWalerVerificationResultsPresent(DesignSection designSection,
            DesignAssumption designAssumption)
        {
            bool result = false;
            if (validWalerSafetyResultByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id) &&
                validWalerSafetyResultByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
            {
                result = validWalerSafetyResultByDesignSectionAndDesignAssumption[designSection.Id][
                    designAssumption.Id];
            }

            if (!result && validWalerCaverResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(
                    designSection.Id) &&
                validWalerCaverResultsPresentByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
            {
                result = validWalerCaverResultsPresentByDesignSectionAndDesignAssumption[designSection.Id][
                    designAssumption.Id];
            }

            return result;
        }

        public bool AreValidTrussVerificationResultsPresent(DesignSection designSection,
            DesignAssumption designAssumption)
        {
            return validTrussSafetyResultByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id) &&
                   validTrussSafetyResultByDesignSectionAndDesignAssumption[designSection.Id]
                       .ContainsKey(designAssumption.Id) &&
                   validTrussSafetyResultByDesignSectionAndDesignAssumption[designSection.Id][
                       designAssumption.Id];
        }

        /// <summary>
        ///     Invalidate verification results.
        /// </summary>
        /// <param name="designSection"></param>
        public void InvalidateVerificationResults(DesignSection designSection)
        {
            // Every assumption is reset, active or not. Entries that already exist also reset
            // their cached services or results.
            foreach (var designAssumption in designSection.DesignAssumptionList)
            {
                // For an assumption without an entry yet, each setter only adds a false flag and
                // resets nothing.
                SetValidCaverVerificationResultsPresent(designSection, designAssumption, false);
                SetValidSteelworldVerificationResultsPresent(designSection, designAssumption, false);
                SetValidTiebackSafetyVerificationResultsPresent(designSection, designAssumption, false);
                SetValidTrussSafetyVerificationResultsPresent(designSection, designAssumption, false);
                SetValidWalerCaverVerificationResultsPresent(designSection, designAssumption, false);
                SetValidWalerSafetyVerificationResultsPresent(designSection, designAssumption, false);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///     Dispose method.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Messenger registrations are left in place; WeakReferenceMessenger holds them only
            // through weak references.
            if (!disposed)
            {
                backgroundWorker.Dispose();
                disposed = true;
            }
        }

        /// <summary>
        ///     Sets the flag for which the calculations that have been successfull are from the latest up-to-date result.
        /// </summary>
        /// <param name="designSection">the solved design section</param>
        /// <param name="designAssumption">the design assumption</param>
        private void SetValidCaverVerificationResultsPresent(DesignSection designSection,
            DesignAssumption designAssumption, bool present)
        {
            // The first write for an assumption only records the flag. Cached services are reset
            // only when an existing entry is turned off.
            if (!validCaverResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                validCaverResultsPresentByDesignSectionAndDesignAssumption.Add(designSection.Id,
                    new Dictionary<int, bool>());
            }

            if (!validCaverResultsPresentByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
            {
                validCaverResultsPresentByDesignSectionAndDesignAssumption[designSection.Id].Add(
                    designAssumption.Id, present);
            }
            else
            {
                // The replacement is an empty service, and GetCaverResultService fills only
                // missing keys, so that empty service is what it returns until ClearResult removes
                // the key and the next call builds a new one.
                validCaverResultsPresentByDesignSectionAndDesignAssumption[designSection.Id][
                    designAssumption.Id] = present;
                if (!present)
                {
                    if (_caverResultServiceDict != null)
                    {
                        if (_caverResultServiceDict.ContainsKey(designSection.Id))
                        {
                            _caverResultServiceDict[designSection.Id] = new CaverResultService();
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Sets the flag for which the calculations that have been successfull are from the latest up-to-date result.
        /// </summary>
        /// <param name="designSection">the solved design section</param>
        /// <param name="designAssumption">the design assumption</param>
        private void SetValidWalerCaverVerificationResultsPresent(DesignSection designSection,
            DesignAssumption designAssumption, bool present)
        {
            if (!validWalerCaverResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                validWalerCaverResultsPresentByDesignSectionAndDesignAssumption.Add(designSection.Id,
                    new Dictionary<int, bool>());
            }

            if (!validWalerCaverResultsPresentByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
            {
                validWalerCaverResultsPresentByDesignSectionAndDesignAssumption[designSection.Id].Add(
                    designAssumption.Id, present);
            }
            else
            {
                validWalerCaverResultsPresentByDesignSectionAndDesignAssumption[designSection.Id][
                    designAssumption.Id] = present;
                if (!present)
                {
                    if (_caverResultServiceDict != null)
                    {
                        if (_caverResultServiceDict.ContainsKey(designSection.Id))
                        {
                            // This is the same shared Caver cache entry the wall setter resets, so
                            // turning a waler flag off also drops the cached wall Caver service.
                            _caverResultServiceDict[designSection.Id] = new CaverResultService();
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Sets the flag if analysis results are present.
        /// </summary>
        /// <param name="designSection">the solved design section</param>
        /// <param name="designAssumption">the design assumption</param>
        private void SetValidSteelworldVerificationResultsPresent(DesignSection designSection,
            DesignAssumption designAssumption, bool present)
        {
            if (!validSteelworldResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                validSteelworldResultsPresentByDesignSectionAndDesignAssumption.Add(designSection.Id,
                    new Dictionary<int, bool>());
            }

            if (!validSteelworldResultsPresentByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
            {
                validSteelworldResultsPresentByDesignSectionAndDesignAssumption[designSection.Id].Add(
                    designAssumption.Id, present);
            }
            else
            {
                validSteelworldResultsPresentByDesignSectionAndDesignAssumption[designSection.Id][
                    designAssumption.Id] = present;
                if (!present)
                {
                    if (_steelWorldResultServiceDict != null)
                    {
                        if (_steelWorldResultServiceDict.ContainsKey(designSection.Id))
                        {
                            // The steel entry replaced here is shared with the waler and truss
                            // getters, which also lose their populated data.
                            _steelWorldResultServiceDict[designSection.Id] = new SteelWorldResultService();
                        }
                    }
                }
            }
        }

        private void SetValidTiebackSafetyVerificationResultsPresent(DesignSection designSection,
            DesignAssumption designAssumption, bool present)
        {
            if (!validTiebackSafetyResultByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                validTiebackSafetyResultByDesignSectionAndDesignAssumption.Add(designSection.Id,
                    new Dictionary<int, bool>());
            }

            if (!validTiebackSafetyResultByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
            {
                validTiebackSafetyResultByDesignSectionAndDesignAssumption[designSection.Id].Add(
                    designAssumption.Id, present);
            }
            else
            {
                validTiebackSafetyResultByDesignSectionAndDesignAssumption[designSection.Id][
                    designAssumption.Id] = present;
                // This indexes the results by section and assumption when this section has a
                // results map.
                if (!present && resultTiebackSafetyByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
                {
                    // The indexer setter adds the assumption key when it is missing, so this does
                    // not throw for a new assumption; the stored result becomes an empty
                    // TiebackSafetyResults rather than null.
                    resultTiebackSafetyByDesignSectionAndDesignAssumption[designSection.Id][
                        designAssumption.Id] = new TiebackSafetyResults();
                }
            }
        }

        private void SetValidWalerSafetyVerificationResultsPresent(DesignSection designSection,
            DesignAssumption designAssumption, bool present)
        {
            // Walser and Truss
            if (!validWalerSafetyResultByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                validWalerSafetyResultByDesignSectionAndDesignAssumption.Add(designSection.Id,
                    new Dictionary<int, bool>());
            }

            if (!validWalerSafetyResultByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
            {
                validWalerSafetyResultByDesignSectionAndDesignAssumption[designSection.Id].Add(
                    designAssumption.Id, present);
            }
            else
            {
                validWalerSafetyResultByDesignSectionAndDesignAssumption[designSection.Id][
                    designAssumption.Id] = present;
                if (!present)
                {
                    if (resultWalerSafetyByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
                    {
                        // The indexer adds the key if it is missing. Afterwards the waler getter
                        // finds an empty steelworld instead of the earlier result.
                        resultWalerSafetyByDesignSectionAndDesignAssumption[designSection.Id][
                            designAssumption.Id] = new steelworld();
                    }

                    if (_steelWorldResultServiceDict != null)
                    {
                        if (_steelWorldResultServiceDict.ContainsKey(designSection.Id))
                        {
                            _steelWorldResultServiceDict[designSection.Id] = new SteelWorldResultService();
                        }
                    }
                }
            }
        }

        private void SetValidTrussSafetyVerificationResultsPresent(DesignSection designSection,
            DesignAssumption designAssumption, bool present)
        {
            if (!validTrussSafetyResultByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
            {
                validTrussSafetyResultByDesignSectionAndDesignAssumption.Add(designSection.Id,
                    new Dictionary<int, bool>());
            }

            if (!validTrussSafetyResultByDesignSectionAndDesignAssumption[designSection.Id]
                    .ContainsKey(designAssumption.Id))
            {
                validTrussSafetyResultByDesignSectionAndDesignAssumption[designSection.Id].Add(
                    designAssumption.Id, present);
            }
            else
            {
                validTrussSafetyResultByDesignSectionAndDesignAssumption[designSection.Id][
                    designAssumption.Id] = present;
                if (!present)
                {
                    if (resultTrussSafetyByDesignSectionAndDesignAssumption.ContainsKey(designSection.Id))
                    {
                        resultTrussSafetyByDesignSectionAndDesignAssumption[designSection.Id][
                            designAssumption.Id] = new steelworld();
                    }

                    if (_steelWorldResultServiceDict != null)
                    {
                        if (_steelWorldResultServiceDict.ContainsKey(designSection.Id))
                        {
                            _steelWorldResultServiceDict[designSection.Id] = new SteelWorldResultService();
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Actual verification calculation event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is the (Project, DesignSection) tuple passed by
            // RunVerificationOnDesignSection.
            var tuple = e.Argument as Tuple<Project, DesignSection>;
            var designSection = tuple.Item2;

            // Decide se ci sono due direzioni di calcolo
            // Cerca nel designsection se presente calcolo double
            bool isDouble = false;
            // Every assumption id goes into the envelope lists. The run goes ahead only if at
            // least one active, non-nominal assumption exists; otherwise no engine runs.
            List<int> designAssumptionId = new List<int>();
            foreach (var designAssumption in designSection.DesignAssumptionList)
            {
                designAssumptionId.Add(designAssumption.Id);
                if (!designAssumption.IsNominal)
                {
                    if (designAssumption.IsActive)
                    {
                        isDouble = true;
                    }
                }
            }

            if (!isDouble)
            {
                // No engine runs on this path, so RunWorkerCompleted reports whatever
                // CurrentDesignSection values the engines still hold; VerificationEventHandler
                // ignores a FINISH whose section is null.
                return;
            }

            // For each wall in design section
            // 1. search in double results the maximum for each element (beam, cwall, anchor, pile and spring)
            ParatieAnalysis.Service.ParatieBeamResultService paratieBeamResultServiceForEnvelope =
                ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(
                    designSection, designAssumptionId,
                    true);

            ParatieAnalysis.Service.ParatieCwallResultService paratieCwallResultServiceForEnvelope = ServiceLocator
                .AnalysisService.GetParatieCwallResultServiceForEnvelope(
                    designSection,
                    designAssumptionId, true);


            // resultList collects the waler entries used by the Caver waler run and the steel
            // waler/truss run; trussList collects steel strut entries used only by the steel
            // waler/truss run.
            List<ParatieElementResults> resultList = new List<ParatieElementResults>();
            List<ParatieElementResults> trussList = new List<ParatieElementResults>();
            foreach (var element in designSection.StructuralElementList)
            {
                // Results are gathered for each waler under verification, by the type of its
                // supporting element. Only stages where the waler is active are included, for
                // every assumption.
                if (element is Waler ewaler && ewaler.Verification)
                {
                    // Four supporting element types are handled in turn; a waler on any other kind
                    // of element adds nothing.
                    if (ewaler.StructuralElement is TieBack)
                    {
                        ParatieAnalysis.Service.ParatieWireResultService paratieWireResultService =
                            new ParatieAnalysis.Service.ParatieWireResultService();
                        foreach (var designAssumption in designSection.DesignAssumptionList)
                        {
                            foreach (var stage in designSection.StageList)
                            {
                                // The waler's stage data is checked for presence before Active is
                                // read, so a stage the waler has no data for is skipped.
                                if (designSection.StageWalerDependentDataDictionary.ContainsKey(ewaler) &&
                                    designSection.StageWalerDependentDataDictionary[ewaler]
                                        .ContainsKey(stage))
                                {
                                    if (designSection.StageWalerDependentDataDictionary[ewaler][stage].Active)
                                    {
                                        ParatieAnalysis.Output.Entry wireResult = ServiceLocator.AnalysisService
                                            .GetParatieWireResultService(
                                                stage,
                                                designSection,
                                                designAssumption,
                                                ewaler.StructuralElement).GetWireResult(ewaler.Wall.Id,
                                                designAssumption.Id, stage.Id, ewaler.StructuralElement.Id);
                                        // One ParatieElementResults object is made per entry, so a
                                        // waler active in 3 stages under 2 assumptions adds 6
                                        // items to resultList.
                                        ParatieElementResults paratieElementResults =
                                            new ParatieElementResults();
                                        paratieElementResults.AddEntry(designAssumption.Id, stage, ewaler,
                                            wireResult);
                                        resultList.Add(paratieElementResults);
                                    }
                                }
                            }
                        }
                    }

                    // A waler on a raker takes its entry from the Elpl result service, looked up
                    // the same way.
                    if (ewaler.StructuralElement is Raker)
                    {
                        ParatieAnalysis.Service.ParatieElplResultService paratieElplResultService =
                            new ParatieAnalysis.Service.ParatieElplResultService();
                        foreach (var designAssumption in designSection.DesignAssumptionList)
                        {
                            foreach (var stage in designSection.StageList)
                            {
                                if (designSection.StageWalerDependentDataDictionary.ContainsKey(ewaler) &&
                                    designSection.StageWalerDependentDataDictionary[ewaler]
                                        .ContainsKey(stage))
                                {
                                    if (designSection.StageWalerDependentDataDictionary[ewaler][stage].Active)
                                    {
                                        ParatieAnalysis.Output.Entry elplResult = ServiceLocator.AnalysisService
                                            .GetParatieElplResultService(
                                                stage,
                                                designSection,
                                                designAssumption,
                                                ewaler.StructuralElement).GetElplResult(ewaler.Wall.Id,
                                                designAssumption.Id, stage.Id, ewaler.StructuralElement.Id);
                                        ParatieElementResults paratieElementResults =
                                            new ParatieElementResults();
                                        paratieElementResults.AddEntry(designAssumption.Id, stage, ewaler,
                                            elplResult);
                                        resultList.Add(paratieElementResults);
                                    }
                                }
                            }
                        }
                    }

                    // A waler on a spring takes its entry from the Cela result service.
                    if (ewaler.StructuralElement is Spring)
                    {
                        ParatieAnalysis.Service.ParatieCelaResultService paratieCelaResultService =
                            new ParatieAnalysis.Service.ParatieCelaResultService();
                        foreach (var designAssumption in designSection.DesignAssumptionList)
                        {
                            foreach (var stage in designSection.StageList)
                            {
                                if (designSection.StageWalerDependentDataDictionary.ContainsKey(ewaler) &&
                                    designSection.StageWalerDependentDataDictionary[ewaler]
                                        .ContainsKey(stage))
                                {
                                    if (designSection.StageWalerDependentDataDictionary[ewaler][stage].Active)
                                    {
                                        ParatieAnalysis.Output.Entry celaResult = ServiceLocator.AnalysisService
                                            .GetParatieCelaResultService(
                                                stage,
                                                designSection,
                                                designAssumption,
                                                ewaler.StructuralElement).GetCelaResult(ewaler.Wall.Id,
                                                designAssumption.Id, stage.Id, ewaler.StructuralElement.Id);
                                        ParatieElementResults paratieElementResults =
                                            new ParatieElementResults();
                                        paratieElementResults.AddEntry(designAssumption.Id, stage, ewaler,
                                            celaResult);
                                        resultList.Add(paratieElementResults);
                                    }
                                }
                            }
                        }
                    }

                    // A waler on a strut takes its entry from the truss result service, the same
                    // source the strut loop below uses.
                    if (ewaler.StructuralElement is Strut)
                    {
                        ParatieAnalysis.Service.ParatieTrussResultService paratieTrussResultService =
                            new ParatieAnalysis.Service.ParatieTrussResultService();
                        foreach (var designAssumption in designSection.DesignAssumptionList)
                        {
                            foreach (var stage in designSection.StageList)
                            {
                                if (designSection.StageWalerDependentDataDictionary.ContainsKey(ewaler) &&
                                    designSection.StageWalerDependentDataDictionary[ewaler]
                                        .ContainsKey(stage))
                                {
                                    if (designSection.StageWalerDependentDataDictionary[ewaler][stage].Active)
                                    {
                                        ParatieAnalysis.Output.Entry trussResult = ServiceLocator.AnalysisService
                                            .GetParatieTrussResultService(
                                                stage,
                                                designSection,
                                                designAssumption,
                                                ewaler.StructuralElement).GetTrussResult(ewaler.Wall.Id,
                                                designAssumption.Id, stage.Id, ewaler.StructuralElement.Id);
                                        ParatieElementResults paratieElementResults =
                                            new ParatieElementResults();
                                        paratieElementResults.AddEntry(designAssumption.Id, stage, ewaler,
                                            trussResult);
                                        resultList.Add(paratieElementResults);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            foreach (var element in designSection.StructuralElementList)
            {
                // Struts with a steel section are collected separately for the truss check.
                if (element is Strut etruss && etruss.Section.SteelSectionType !=
                    SteelSectionTypeEnum.None)
                {
                    ParatieAnalysis.Service.ParatieTrussResultService paratieTrussResultService =
                        new ParatieAnalysis.Service.ParatieTrussResultService();
                    foreach (var designAssumption in designSection.DesignAssumptionList)
                    {
                        foreach (var stage in designSection.StageList)
                        {
                            // Strut stage data is read by direct index for each assumption and
                            // stage in the lists.
                            if (designSection.StageStrutDependentDataDictionary[etruss][stage].Active)
                            {
                                ParatieAnalysis.Output.Entry trussResult = ServiceLocator.AnalysisService
                                    .GetParatieTrussResultService(
                                        stage,
                                        designSection,
                                        designAssumption,
                                        etruss).GetTrussResult(etruss.Wall.Id,
                                        designAssumption.Id, stage.Id, etruss.Id);
                                ParatieElementResults paratieElementResults =
                                    new ParatieElementResults();
                                paratieElementResults.AddEntry(designAssumption.Id, stage, etruss, trussResult);
                                trussList.Add(paratieElementResults);
                            }
                        }
                    }
                }
            }

            // Computed once and passed to every engine call in this run.
            bool limitedResources = AppChecker.OnlyOneInstanceRunning();

            if (designSection.DesignProperty.ConcreteDesignDominium != ConcreteDesignDominium.NONE &&
                ModelAnalyzer.HasReinforcedConcreteWalls(designSection))
            {
                // A new engine is made per run, so file names and lists from a previous run or a
                // previous load do not carry over.
                caverEngine = new CaverEngine();
                try
                {
                    // The wall run receives the envelope services built above from every
                    // assumption id.
                    caverEngine.Execute(tuple.Item1, designSection, paratieBeamResultServiceForEnvelope,
                        paratieCwallResultServiceForEnvelope, limitedResources);
                }
                catch (CaverException ex)
                {
                    // A Caver failure is only logged. The message object built here is not sent,
                    // and later checks still run.
                    Logger.Error(ex);
                    var y = new VerificationMessageTO();
                    y.VerifiedDesignSection = caverEngine.CurrentDesignSection != null
                        ? caverEngine.CurrentDesignSection
                        : steelworldEngine.CurrentDesignSection;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    var y = new VerificationMessageTO();
                    y.VerifiedDesignSection = caverEngine.CurrentDesignSection != null
                        ? caverEngine.CurrentDesignSection
                        : steelworldEngine.CurrentDesignSection;
                }
            }

            // When the wall check did not run in this call, ExecuteWaler uses the Caver engine
            // left from an earlier run or load.
            if (designSection.DesignProperty.ConcreteDesignDominium != ConcreteDesignDominium.NONE &&
                ModelAnalyzer.HasWalerOrTrussForVerification(designSection))
            {
                if (caverEngine == null)
                {
                    caverEngine = new CaverEngine();
                }

                try
                {
                    // resultList holds the waler entries gathered above, for every assumption and
                    // active stage.
                    caverEngine.ExecuteWaler(tuple.Item1, designSection, resultList, limitedResources);
                }
                catch (CaverException ex)
                {
                    Logger.Error(ex);
                    var y = new VerificationMessageTO();
                    y.VerifiedDesignSection = caverEngine.CurrentDesignSection != null
                        ? caverEngine.CurrentDesignSection
                        : steelworldEngine.CurrentDesignSection;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    var y = new VerificationMessageTO();
                    y.VerifiedDesignSection = caverEngine.CurrentDesignSection != null
                        ? caverEngine.CurrentDesignSection
                        : steelworldEngine.CurrentDesignSection;
                }
            }

            if (designSection.DesignProperty.SteelDesignDominium != SteelDesignDominium.NONE &&
                ModelAnalyzer.HasSteelSectionWalls(designSection))
            {
                // A new engine for the steel wall check; the waler/truss run below reuses it, or
                // the earlier engine when this block is skipped.
                steelworldEngine = new SteelworldEngine();
                try
                {
                    steelworldEngine.Execute(tuple.Item1, designSection, paratieBeamResultServiceForEnvelope,
                        paratieCwallResultServiceForEnvelope, limitedResources);
                }
                catch (SteelworldException ex)
                {
                    // Steel failures send FINISH_WITH_ERRORS with the section taken from whichever
                    // engine has one set.
                    Logger.Error(ex);
                    var z = new VerificationMessageTO();
                    z.VerifiedDesignSection = caverEngine.CurrentDesignSection != null
                        ? caverEngine.CurrentDesignSection
                        : steelworldEngine.CurrentDesignSection;
                    Logger.Debug("EVENT SND - SteelWorldException - FINISH_WITH_ERRORS");
                    // This Send runs on the worker thread. Because the exception is caught,
                    // RunWorkerCompleted still sees no error and later sends FINISH as well.
                    WeakReferenceMessenger.Default.Send(
                        new VerificationEvent<VerificationMessageTO>(VerificationEventType.FINISH_WITH_ERRORS,
                            z));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    var z = new VerificationMessageTO();
                    z.VerifiedDesignSection = caverEngine.CurrentDesignSection != null
                        ? caverEngine.CurrentDesignSection
                        : steelworldEngine.CurrentDesignSection;
                    Logger.Debug("EVENT SND - SteelWorldException - FINISH_WITH_ERRORS");
                    WeakReferenceMessenger.Default.Send(
                        new VerificationEvent<VerificationMessageTO>(VerificationEventType.FINISH_WITH_ERRORS,
                            z));
                }
            }

            if (designSection.DesignProperty.SteelDesignDominium != SteelDesignDominium.NONE &&
                ModelAnalyzer.HasWalerOrTrussForVerification(designSection, true))
            {
                if (steelworldEngine == null)
                {
                    steelworldEngine = new SteelworldEngine();
                }

                try
                {
                    // The waler entries and the strut entries go to one call.
                    steelworldEngine.ExecuteWalerAndTruss(tuple.Item1, designSection, resultList, trussList,
                        limitedResources);
                }
                catch (SteelworldException ex)
                {
                    Logger.Error(ex);
                    var z = new VerificationMessageTO();
                    z.VerifiedDesignSection = caverEngine.CurrentDesignSection != null
                        ? caverEngine.CurrentDesignSection
                        : steelworldEngine.CurrentDesignSection;
                    Logger.Debug("EVENT SND - SteelWorldException - FINISH_WITH_ERRORS");
                    WeakReferenceMessenger.Default.Send(
                        new VerificationEvent<VerificationMessageTO>(VerificationEventType.FINISH_WITH_ERRORS,
                            z));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                    var z = new VerificationMessageTO();
                    z.VerifiedDesignSection = caverEngine.CurrentDesignSection != null
                        ? caverEngine.CurrentDesignSection
                        : steelworldEngine.CurrentDesignSection;
                    Logger.Debug("EVENT SND - SteelWorldException - FINISH_WITH_ERRORS");
                    WeakReferenceMessenger.Default.Send(
                        new VerificationEvent<VerificationMessageTO>(VerificationEventType.FINISH_WITH_ERRORS,
                            z));
                }
            }
        }

        /// <summary>
        ///     Event triggered when
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Send a change event.
            var ev = new VerificationMessageTO();
            // The section reported is taken from Caver first, then Steelworld, then the tieback
            // engine, based on which engine's CurrentDesignSection is set.
            ev.VerifiedDesignSection = caverEngine.CurrentDesignSection != null
                ? caverEngine.CurrentDesignSection
                : steelworldEngine.CurrentDesignSection;
            // The tieback engine is the last fallback; when it has no section either, the event
            // carries a null section, which VerificationEventHandler ignores.
            if (ev.VerifiedDesignSection == null)
            {
                ev.VerifiedDesignSection = tiebackSafetyEngine.CurrentDesignSection;
            }

            // FINISH is sent only when DoWork did not throw. Engine exceptions caught inside
            // DoWork still count as success here.
            if (e.Error == null)
            {
                Logger.Debug("work completed");
                Logger.Debug("EVENT SND - VerificationEvent - FINISH");
                // BackgroundWorker raises RunWorkerCompleted through the synchronization context
                // of the thread that called RunWorkerAsync, so when that was the UI thread this
                // Send happens there.
                WeakReferenceMessenger.Default.Send(
                    new VerificationEvent<VerificationMessageTO>(VerificationEventType.FINISH, ev));
            }
            else
            {
                // e.Error holds an exception that escaped DoWork, such as one thrown while
                // gathering envelope or waler results; exceptions from the engine calls are caught
                // inside DoWork and do not reach here.
                Logger.Error(e.Error);
                Logger.Debug("EVENT SND - VerificationEvent - FINISH_WITH_ERRORS");
                WeakReferenceMessenger.Default.Send(
                    new VerificationEvent<VerificationMessageTO>(VerificationEventType.FINISH_WITH_ERRORS, ev));
            }
        }

        /// <param name="filePath"></param>
        /// <returns></returns>
        private caver ReadCaverResultFile(string filePath)
        {
            Logger.Debug("--------------------------- ReadCaverResultFile");
            caver result = null;
            FileStream resultStream = null;
            try
            {
                // FileMode.Open throws FileNotFoundException for a missing file, handled below;
                // other IO errors are not caught here and reach the caller.
                resultStream = new FileStream(filePath, FileMode.Open);
                // The reader owns the stream once it is created. The local reference is cleared so
                // that finally does not close it a second time.
                using (XmlReader reader =
                       XmlDictionaryReader.CreateTextReader(resultStream, new XmlDictionaryReaderQuotas()))
                {
                    resultStream = null;
                    var serializer = new XmlSerializer(typeof(caver));
                    try
                    {
                        // A parse failure is caught here and shown to the user, and result stays
                        // null.
                        result = (caver)serializer.Deserialize(reader);
                    }
                    catch
                    {
                        MessageBox.Show("Cannot Deserialize Caver Result file: " + filePath);
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                Logger.Error("Cannot find Caver Result file: " + filePath, e);
                MessageBox.Show("Cannot find Caver Result file: " + filePath);
            }
            finally
            {
                // The stream is still set only when the reader was never created, so this closes
                // it in that case alone.
                if (resultStream != null)
                {
                    resultStream.Close();
                }
            }

            return result;
        }

        /// <param name="filePath"></param>
        /// <returns></returns>
        private steelworld ReadSteelWorldResultFile(string filePath)
        {
            Logger.Debug("--------------------------- ReadSteelWorldResultFile");
            steelworld result = null;
            FileStream resultStream = null;
            try
            {
                resultStream = new FileStream(filePath, FileMode.Open);
                XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas();
                // This raises the string content limit above the default quota so that long text
                // values in the steel result file can be read.
                quotas.MaxStringContentLength = 327680;
                using (XmlReader reader = XmlDictionaryReader.CreateTextReader(resultStream, quotas))
                {
                    resultStream = null;
                    var serializer = new XmlSerializer(typeof(steelworld));
                    // Parse failures here go to the general catch below, which logs the message
                    // and shows it to the user.
                    result = (steelworld)serializer.Deserialize(reader);
                }
            }
            catch (FileNotFoundException e)
            {
                Logger.Error("Cannot find  SteelWorld Result file: " + filePath, e);
                MessageBox.Show("Cannot find SteelWorld Result file: " + filePath);
            }
            catch (Exception e)
            {
                Logger.Error("SteelWorld exception = " + e.Message);
                MessageBox.Show("SteelWorld exception = " + e.Message);
            }
            finally
            {
                if (resultStream != null)
                {
                    resultStream.Close();
                }
            }

            return result;
        }

        private void ReadTiebackSafetyResultFile(int designSectionId)
        {
            Logger.Debug("--------------------------- ReadTiebackSafetyResultFile");
            FileStream resultStream = null;
            ParatiePlus.Util.ServiceLocator.MainModelService.GetProject();
            // The section is looked up again by id; an unknown id reads nothing.
            var designSection = ServiceLocator.MainModelService.GetDesignSectionById(designSectionId);
            if (designSection != null)
            {
                foreach (var designAssumption in designSection.DesignAssumptionList)
                {
                    var designAssumptionId = designAssumption.Id;
                    // Files come from the engine's map of assumption id to path. Assumptions not
                    // in the map are skipped.
                    if (tiebackSafetyEngine.OutputFileName != null)
                    {
                        // Inactive assumptions, and assumptions the engine has no file for, are
                        // skipped.
                        if (designAssumption.IsActive &&
                            tiebackSafetyEngine.OutputFileName.ContainsKey(designAssumptionId))
                        {
                            string fileName = string.Empty;
                            try
                            {
                                fileName = tiebackSafetyEngine.OutputFileName[designAssumptionId];
                                resultStream = new FileStream(fileName, FileMode.Open);
                                using (XmlReader reader = XmlDictionaryReader.CreateTextReader(resultStream,
                                           new XmlDictionaryReaderQuotas()))
                                {
                                    // Cleared as in the other readers, so finally closes only a
                                    // stream whose reader was never created.
                                    resultStream = null;
                                    var serializer = new XmlSerializer(typeof(TiebackSafetyResults));
                                    var result = (TiebackSafetyResults)serializer.Deserialize(reader);

                                    if (!resultTiebackSafetyByDesignSectionAndDesignAssumption
                                            .ContainsKey(designSectionId))
                                    {
                                        resultTiebackSafetyByDesignSectionAndDesignAssumption.Add(
                                            designSectionId,
                                            new Dictionary<int, TiebackSafetyResults>());
                                    }

                                    if (!resultTiebackSafetyByDesignSectionAndDesignAssumption[designSectionId]
                                            .ContainsKey(designAssumptionId))
                                    {
                                        resultTiebackSafetyByDesignSectionAndDesignAssumption[designSectionId]
                                            .Add(designAssumptionId, result);
                                        // In this class a tieback flag is set true only here and
                                        // just after its result is stored, which is what
                                        // GetTiebackSafetyResults counts on.
                                        SetValidTiebackSafetyVerificationResultsPresent(designSection,
                                            designAssumption, true);
                                    }
                                    else
                                    {
                                        resultTiebackSafetyByDesignSectionAndDesignAssumption[designSectionId][
                                            designAssumptionId] = result;
                                        SetValidTiebackSafetyVerificationResultsPresent(designSection,
                                            designAssumption, true);
                                    }
                                }
                            }
                            catch (FileNotFoundException e)
                            {
                                // Only a missing file is caught; a parse error leaves this method
                                // and reaches the caller.
                                Logger.Error("Cannot find Tieback Safety Result file: " + fileName, e);
                                MessageBox.Show("Cannot find Tieback Safety Result file: " + fileName);
                            }
                            finally
                            {
                                if (resultStream != null)
                                {
                                    resultStream.Close();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every validity map drops the deleted section. The stored results stay until the next
        /// clear.
        /// </summary>
        private void RemoveValidVerificationDataForDeletedDesignSection(DesignSection designSectionDeleted)
        {
            if (validCaverResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(designSectionDeleted.Id))
            {
                validCaverResultsPresentByDesignSectionAndDesignAssumption.Remove(designSectionDeleted.Id);
            }

            if (validWalerCaverResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(designSectionDeleted.Id))
            {
                validWalerCaverResultsPresentByDesignSectionAndDesignAssumption.Remove(designSectionDeleted.Id);
            }

            if (validSteelworldResultsPresentByDesignSectionAndDesignAssumption.ContainsKey(
                    designSectionDeleted.Id))
            {
                validSteelworldResultsPresentByDesignSectionAndDesignAssumption.Remove(
                    designSectionDeleted.Id);
            }

            if (validTiebackSafetyResultByDesignSectionAndDesignAssumption.ContainsKey(designSectionDeleted.Id))
            {
                validTiebackSafetyResultByDesignSectionAndDesignAssumption.Remove(designSectionDeleted.Id);
            }

            if (validWalerSafetyResultByDesignSectionAndDesignAssumption.ContainsKey(designSectionDeleted.Id))
            {
                validWalerSafetyResultByDesignSectionAndDesignAssumption.Remove(designSectionDeleted.Id);
            }

            if (validTrussSafetyResultByDesignSectionAndDesignAssumption.ContainsKey(designSectionDeleted.Id))
            {
                validTrussSafetyResultByDesignSectionAndDesignAssumption.Remove(designSectionDeleted.Id);
            }
        }

        #endregion

        #region loading

        /// <summary>
        /// Set by the analysis RESULT_LOADED message and read only by AnalysisEventHandler.
        /// </summary>
        private bool _resultsInLoading;

        public bool LoadResult(String folder, String temporarySubFolder)
        {
            bool found = false;
            // Saved results are copied into the temporary working folder after that folder has
            // been emptied. The return value says whether the saved folder existed.
            string currentFolder = Path.Combine(folder, temporarySubFolder);
            if (Directory.Exists(currentFolder))
            {
                // The same subfolder under the module's temporary base folder is the working copy
                // the NotifyLoaded methods read.
                String temporaryFolder = Path.Combine(SettingsManager.TemporaryBaseFolder, temporarySubFolder);
                DeleteDirectoryContent(temporaryFolder);
                // The copy overwrites files of the same name and recurses into subfolders.
                CopyDirectory(currentFolder, temporaryFolder, true);
                found = true;
            }

            return found;
        }

        /// <summary>
        /// Copies the temporary Caver folder into the save folder; returns false when no Caver flag
        /// is true or the temporary folder is missing.
        /// </summary>
        public bool SaveCaverResult(String folder)
        {
            bool ok = false;
            bool areResult = false;
            // Saving happens only if at least one Caver flag is true, and only if the temporary
            // folder exists.
            foreach (var element in validCaverResultsPresentByDesignSectionAndDesignAssumption.Keys)
            {
                foreach (var value in validCaverResultsPresentByDesignSectionAndDesignAssumption[element].Values)
                {
                    if (value)
                    {
                        areResult = true;
                        break;
                    }
                }

                if (areResult)
                {
                    break;
                }
            }

            if (areResult)
            {
                var parentDirectory = Path.Combine(SettingsManager.TemporaryBaseFolder,
                    SettingsManager.TemporaryCaverSubFolder);
                if (Directory.Exists(parentDirectory))
                {
                    string caverBaseDirectory = Path.Combine(folder,
                        SettingsManager.TemporaryCaverSubFolder);
                    // CreateDirectory does nothing when the folder already exists, so saving again
                    // into the same folder overwrites files in place.
                    Directory.CreateDirectory(caverBaseDirectory);
                    CopyDirectory(parentDirectory, caverBaseDirectory, true);
                    ok = true;
                }
            }

            return ok;
        }

        /// <summary>
        /// Same pattern as SaveCaverResult, driven by the waler-Caver flags and copying the Caver
        /// sub-subfolder.
        /// </summary>
        public bool SaveWalerCaverResult(String folder)
        {
            bool ok = false;
            bool areResult = false;
            foreach (var element in validWalerCaverResultsPresentByDesignSectionAndDesignAssumption.Keys)
            {
                foreach (var value in validWalerCaverResultsPresentByDesignSectionAndDesignAssumption[element]
                             .Values)
                {
                    if (value)
                    {
                        areResult = true;
                        break;
                    }
                }

                if (areResult)
                {
                    break;
                }
            }

            if (areResult)
            {
                var parentDirectory = Path.Combine(SettingsManager.TemporaryBaseFolder,
                    SettingsManager.TemporaryCaverSubSubFolder);
                if (Directory.Exists(parentDirectory))
                {
                    string caverBaseDirectory = Path.Combine(folder,
                        SettingsManager.TemporaryCaverSubSubFolder);
                    Directory.CreateDirectory(caverBaseDirectory);
                    CopyDirectory(parentDirectory, caverBaseDirectory, true);
                    ok = true;
                }
            }

            return ok;
        }

        /// <summary>
        /// Files at the top level and one level of subfolders are deleted. Directory.Delete throws
        /// when a subfolder still holds nested folders.
        /// </summary>
        private void DeleteDirectoryContent(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (dir.Exists)
            {
                FileInfo[] files = dir.GetFiles();
                foreach (var file in files)
                {
                    file.Delete();
                }

                DirectoryInfo[] subDirectories = dir.GetDirectories();
                if (subDirectories.Length > 0)
                {
                    foreach (var subDirectory in subDirectories)
                    {
                        FileInfo[] subFiles = subDirectory.GetFiles();
                        foreach (var file in subFiles)
                        {
                            file.Delete();
                        }

                        Directory.Delete(subDirectory.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern, driven by the Steelworld wall flags and the steel subfolder.
        /// </summary>
        public bool SaveSteelworldResult(String folder)
        {
            bool ok = false;
            bool areResult = false;
            foreach (var element in validSteelworldResultsPresentByDesignSectionAndDesignAssumption.Keys)
            {
                foreach (var value in validSteelworldResultsPresentByDesignSectionAndDesignAssumption[element]
                             .Values)
                {
                    if (value)
                    {
                        areResult = true;
                        break;
                    }
                }

                if (areResult)
                {
                    break;
                }
            }

            if (areResult)
            {
                var parentDirectory = Path.Combine(SettingsManager.TemporaryBaseFolder,
                    SettingsManager.TemporarySteelworldSubFolder);
                if (Directory.Exists(parentDirectory))
                {
                    string swBaseDirectory = Path.Combine(folder,
                        SettingsManager.TemporarySteelworldSubFolder);
                    Directory.CreateDirectory(swBaseDirectory);
                    CopyDirectory(parentDirectory, swBaseDirectory, true);
                    ok = true;
                }
            }

            return ok;
        }

        /// <summary>
        /// Both scans only ever set areResult to true, so a true found in the waler flags survives
        /// the truss scan.
        /// </summary>
        public bool SaveWalerTrussResult(String folder)
        {
            bool ok = false;
            bool areResult = false;
            foreach (var element in validWalerSafetyResultByDesignSectionAndDesignAssumption.Keys)
            {
                foreach (var value in validWalerSafetyResultByDesignSectionAndDesignAssumption[element].Values)
                {
                    if (value)
                    {
                        areResult = true;
                        break;
                    }
                }

                if (areResult)
                {
                    break;
                }
            }

            // Waler and truss share one folder, so a valid flag in either map is enough to save
            // it.
            foreach (var element in validTrussSafetyResultByDesignSectionAndDesignAssumption.Keys)
            {
                foreach (var value in validTrussSafetyResultByDesignSectionAndDesignAssumption[element].Values)
                {
                    if (value)
                    {
                        areResult = true;
                        break;
                    }
                }

                if (areResult)
                {
                    break;
                }
            }

            if (areResult)
            {
                var parentDirectory = Path.Combine(SettingsManager.TemporaryBaseFolder,
                    SettingsManager.TemporarySteelworldSubSubFolder);
                if (Directory.Exists(parentDirectory))
                {
                    string swBaseDirectory = Path.Combine(folder,
                        SettingsManager.TemporarySteelworldSubSubFolder);
                    Directory.CreateDirectory(swBaseDirectory);
                    CopyDirectory(parentDirectory, swBaseDirectory, true);
                    ok = true;
                }
            }

            return ok;
        }

        /// <summary>
        /// Same pattern for the tieback flags and the tieback subfolder.
        /// </summary>
        public bool SaveTiebackResult(String folder)
        {
            bool ok = false;
            bool areResult = false;
            foreach (var element in validTiebackSafetyResultByDesignSectionAndDesignAssumption.Keys)
            {
                foreach (var value in validTiebackSafetyResultByDesignSectionAndDesignAssumption[element].Values)
                {
                    if (value)
                    {
                        areResult = true;
                        break;
                    }
                }

                if (areResult)
                {
                    break;
                }
            }

            if (areResult)
            {
                string parentTemporaryFolder = Path.Combine(SettingsManager.TemporaryBaseFolder,
                    SettingsManager.TemporaryTiebackSafetySubFolder);
                if (Directory.Exists(parentTemporaryFolder))
                {
                    string tiebackBaseFolder = Path.Combine(folder,
                        SettingsManager.TemporaryTiebackSafetySubFolder);
                    Directory.CreateDirectory(tiebackBaseFolder);
                    CopyDirectory(parentTemporaryFolder, tiebackBaseFolder, true);
                    ok = true;
                }
            }

            return ok;
        }

        /// <summary>
        /// Copies overwrite existing files. Subfolders are copied recursively when copySubDirectory
        /// is true.
        /// </summary>
        private void CopyDirectory(String sourcePath, String destPath, Boolean copySubDirectory)
        {
            DirectoryInfo dir = new DirectoryInfo(sourcePath);
            // GetDirectories throws when the source is missing; every caller checks that the
            // folder exists first.
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!Directory.Exists(destPath))
            {
                Directory.CreateDirectory(destPath);
            }

            FileInfo[] files = dir.GetFiles();
            foreach (var file in files)
            {
                String temppath = Path.Combine(destPath, file.Name);
                file.CopyTo(temppath, true);
            }


            if (copySubDirectory)
            {
                foreach (var subDir in dirs)
                {
                    String temppath = Path.Combine(destPath, subDir.Name);
                    // copySubDirectory is passed on, so the whole tree below the source is copied.
                    CopyDirectory(subDir.FullName, temppath, copySubDirectory);
                }
            }
        }

        /// <summary>
        /// Prepares the Caver engine to read saved wall results: output and domain paths in the
        /// first temporary Caver subfolder, the current section, the paratia list and, in one case,
        /// cross-references between horizontal elements. Nothing is read here; reading happens when
        /// RESULT_LOADED reaches VerificationEventHandler.
        /// </summary>
        public void NotifyLoadedCaverResults(DesignSection analysedDesignSection)
        {
            DirectoryInfo parentDirectory =
                new DirectoryInfo(Path.Combine(SettingsManager.TemporaryBaseFolder,
                    SettingsManager.TemporaryCaverSubFolder));
            // Only the first subdirectory of the temporary Caver folder is used. With no
            // subdirectory nothing is set, and the caller gets no signal of that.
            DirectoryInfo[] subDirectories = parentDirectory.GetDirectories();
            if (subDirectories.Length > 0)
            {
                // An empty output name falls back to the engine's default XML file name. Otherwise
                // the stored name is joined to the first subfolder. When the stored name is
                // already rooted, Path.Combine returns it unchanged.
                if (caverEngine.OutputFileName == null || caverEngine.OutputFileName == string.Empty)
                {
                    caverEngine.OutputFileName =
                        Path.Combine(subDirectories[0].FullName, caverEngine.getXmlFileName());
                }
                else
                {
                    caverEngine.OutputFileName = Path.Combine(subDirectories[0].FullName,
                        caverEngine.OutputFileName);
                }

                if (caverEngine.DomainFileName == null || caverEngine.DomainFileName == string.Empty)
                {
                    caverEngine.DomainFileName = Path.Combine(subDirectories[0].FullName,
                        caverEngine.getXmlDomainFileName());
                }
                else
                {
                    caverEngine.DomainFileName = Path.Combine(subDirectories[0].FullName,
                        caverEngine.DomainFileName);
                }

                caverEngine.CurrentDesignSection = analysedDesignSection;
                // Every assumption id, active or not, goes into the envelope requests.
                List<int> designAssumptionId = new List<int>();
                foreach (var designAssumption in analysedDesignSection.DesignAssumptionList)
                {
                    designAssumptionId.Add(designAssumption.Id);
                }

                Project project = ServiceLocator.MainModelService.GetProject();
                ParatieAnalysis.Service.ParatieBeamResultService paratieBeamResultServiceForEnvelope =
                    ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(analysedDesignSection,
                        designAssumptionId, true);
                ParatieAnalysis.Service.ParatieCwallResultService paratieCwallResultServiceForEnvelope =
                    ServiceLocator.AnalysisService.GetParatieCwallResultServiceForEnvelope(analysedDesignSection,
                        designAssumptionId, true);
                List<Paratia> paratiaList = new List<Paratia>();
                List<HorizontalSection> horizontalSectionList = new List<HorizontalSection>();
                Dictionary<int, LimitStateEnum> designAssumptionLimitStateDictionary =
                    new Dictionary<int, LimitStateEnum>();

                try
                {
                    // The paratia list, the horizontal sections and the limit-state dictionary are
                    // filled through the ref arguments, using the engine's element-by-section map
                    // and section mapping.
                    VerificationUtils.CreatesParatiaListForProblem(project, analysedDesignSection,
                        paratieBeamResultServiceForEnvelope,
                        paratieCwallResultServiceForEnvelope,
                        ref paratiaList, ref horizontalSectionList, ref designAssumptionLimitStateDictionary,
                        MaterialType.CONCRETE_REINFORCED, caverEngine.ElementsBySection,
                        caverEngine.ParatiaSectionMapping);
                }
                catch (Exception ex)
                {
                    // The message is shown to the user before a new exception is thrown with the
                    // same text. Callers only get the message, because the original exception type
                    // and stack are not passed on.
                    MessageBox.Show(ex.Message);
                    throw new Exception(ex.Message);
                }

                // The list becomes the engine's, where GetCaverResultService picks it up.
                caverEngine.ParatiaList = paratiaList;
                // Axial checks count as skipped only under quick logic with AxialChecks off.
                bool axialIsNotChecked = analysedDesignSection.DesignProperty.CaverQuickLogic &&
                                         !analysedDesignSection.DesignProperty.AxialChecks;

                if (axialIsNotChecked)
                {
                    // A single paratia with a CombinedWallElement turns the cross-reference step
                    // off for all of them.
                    foreach (var paratia in paratiaList)
                    {
                        if (paratia.WallElement is CombinedWallElement)
                        {
                            axialIsNotChecked = false;
                            break;
                        }
                    }
                }

                // This block runs only when quick logic is on, axial checks are off, and no
                // paratia holds a CombinedWallElement. In that case each horizontal element gets a
                // cross-reference to the governing elements of its section.
                if (axialIsNotChecked)
                {
                    int firstDesignAssumptionId = -1;
                    //cvx initialization
                    foreach (var paratia in paratiaList)
                    {
                        // firstDesignAssumptionId holds the first paratia's design assumption id. The
                        // early return can only run if axialIsNotChecked is false, and this block
                        // is entered only when it is true.
                        if (firstDesignAssumptionId < 0)
                        {
                            firstDesignAssumptionId = paratia.DesignAssumptionId;
                        }
                        else
                        {
                            if (firstDesignAssumptionId != paratia.DesignAssumptionId)
                            {
                                if (!axialIsNotChecked)
                                {
                                    return;
                                }
                            }
                        }


                        // The paratia's horizontal elements come back grouped by section; each
                        // group is handled on its own.
                        List<List<HorizontalElement>> listHorizontalElementBySection =
                            VerificationUtils.ArrangeHorizontalElementsBySection(paratia);
                        // One new dictionary per paratia, filled from all of its groups.
                        Dictionary<int, Caver_element_xref> cvxDictionary =
                            new Dictionary<int, Caver_element_xref>();
                        foreach (var horizontalElementList in listHorizontalElementBySection)
                        {
                            // Indices start at 0 and edges at -1 until an element sets them.
                            var tempIndex = 0;
                            var favIndex = 0;
                            var fzvIndex = 0;
                            var tempTopBottom = -1;
                            var favTopBottom = -1;
                            var fzvTopBottom = -1;
                            // The starting values make the first element win both moment searches,
                            // since every moment lies between double.MinValue and double.MaxValue;
                            // fzvTemp starts at 0, so the first shear also wins.
                            double tempTemp = double.MaxValue;
                            double favTemp = double.MinValue;
                            double fzvTemp = 0;
                            // The governing search needs more than one element and a first element
                            // whose top and bottom sections are equal. Every other group takes the
                            // else branch.
                            if (horizontalElementList.Count > 1 &&
                                horizontalElementList[0].TopSection.Equals(horizontalElementList[0].BottomSection) &&
                                axialIsNotChecked)
                            {
                                // Example: A (Id 5, bottom -40, top 10) then B (Id 6, bottom 20,
                                // top -60). A's bottom sets tempTemp to -40 and A's top lifts
                                // favTemp to 10; B's top lowers tempTemp to -60 and B's bottom
                                // lifts favTemp to 20. Result: tempIndex 6 with edge 0, favIndex 6
                                // with edge 1.
                                foreach (var horizontalElement in horizontalElementList)
                                {
                                    // tempTemp ends as the most negative end moment in the group,
                                    // and favTemp as the most positive. The "<=" and ">=" tests
                                    // let later elements win ties, and a top moment is checked
                                    // after the bottom one, so on a tie the top edge wins.
                                    // TopBottom records the edge: 1 means bottom, 0 means top.
                                    if (horizontalElement.BottomMoment <= tempTemp)
                                    {
                                        tempTemp = horizontalElement.BottomMoment;
                                        tempIndex = horizontalElement.Id;
                                        tempTopBottom = 1;
                                    }

                                    if (horizontalElement.TopMoment <= tempTemp)
                                    {
                                        tempTemp = horizontalElement.TopMoment;
                                        tempIndex = horizontalElement.Id;
                                        tempTopBottom = 0;
                                    }

                                    if (horizontalElement.BottomMoment >= favTemp)
                                    {
                                        favTemp = horizontalElement.BottomMoment;
                                        favIndex = horizontalElement.Id;
                                        favTopBottom = 1;
                                    }

                                    if (horizontalElement.TopMoment >= favTemp)
                                    {
                                        favTemp = horizontalElement.TopMoment;
                                        favIndex = horizontalElement.Id;
                                        favTopBottom = 0;
                                    }

                                    // fzvTemp keeps the end shear with the largest absolute value
                                    // and keeps its sign. The shear factors below divide by it and
                                    // then take Abs, so they are always non-negative.
                                    if (Math.Abs(horizontalElement.BottomShear) >= Math.Abs(fzvTemp))
                                    {
                                        fzvTemp = horizontalElement.BottomShear;
                                        fzvIndex = horizontalElement.Id;
                                        fzvTopBottom = 1;
                                    }

                                    if (Math.Abs(horizontalElement.TopShear) >= Math.Abs(fzvTemp))
                                    {
                                        fzvTemp = horizontalElement.TopShear;
                                        fzvIndex = horizontalElement.Id;
                                        fzvTopBottom = 0;
                                    }
                                }


                                // The second pass uses the governing values found in the first.
                                foreach (var horizontalElement in horizontalElementList)
                                {
                                    Caver_element_xref tempCvr = new Caver_element_xref();
                                    // Elements that are themselves governing for shear, the
                                    // positive moment or the negative moment get an empty
                                    // Caver_element_xref. All others point to the governing
                                    // elements and scale from them.
                                    if (horizontalElement.Id != fzvIndex && horizontalElement.Id != favIndex &&
                                        horizontalElement.Id != tempIndex)
                                    {
                                        // A non-negative moment refers to the governing positive
                                        // element, and a negative moment to the governing negative
                                        // one.
                                        tempCvr.IdTopMom = horizontalElement.TopMoment >= 0
                                            ? favIndex
                                            : tempIndex;
                                        tempCvr.IdBottomMom = horizontalElement.BottomMoment >= 0
                                            ? favIndex
                                            : tempIndex;
                                        // Both shear ends of a non-governing element point to the
                                        // one governing shear element and its edge.
                                        tempCvr.IdTopShear = fzvIndex;
                                        tempCvr.IdBottomShear = fzvIndex;

                                        tempCvr.EdgeTopMom = horizontalElement.TopMoment >= 0
                                            ? favTopBottom
                                            : tempTopBottom;
                                        tempCvr.EdgeBottomMom = horizontalElement.BottomMoment >= 0
                                            ? favTopBottom
                                            : tempTopBottom;
                                        tempCvr.EdgeTopShear = fzvTopBottom;
                                        tempCvr.EdgeBottomShear = fzvTopBottom;

                                        // The factor is this element's moment divided by the
                                        // governing moment of the same sign. It falls back to 1
                                        // when that governing moment is 0, which avoids a division
                                        // by zero. Example: TopMoment 30 with favTemp 120 gives
                                        // 0.25.
                                        tempCvr.TopMomFactor = horizontalElement.TopMoment >= 0
                                            ? (Math.Abs(favTemp) > 0
                                                ? horizontalElement.TopMoment / favTemp
                                                : 1)
                                            : (Math.Abs(tempTemp) > 0
                                                ? horizontalElement.TopMoment / tempTemp
                                                : 1);
                                        // Example: BottomMoment -15 with tempTemp -60 gives 0.25,
                                        // the signs cancelling. Because favTemp is at least every
                                        // moment in the group and tempTemp at most every moment,
                                        // each moment factor lies between 0 and 1.
                                        tempCvr.BottomMomfactor = horizontalElement.BottomMoment >= 0
                                            ? (Math.Abs(favTemp) > 0
                                                ? horizontalElement.BottomMoment / favTemp
                                                : 1)
                                            : (Math.Abs(tempTemp) > 0
                                                ? horizontalElement.BottomMoment / tempTemp
                                                : 1);

                                        // Example: TopShear -20 with fzvTemp 80 gives |-20/80| =
                                        // 0.25.
                                        tempCvr.TopShearFactor = Math.Abs(fzvTemp) > 0
                                            ? Math.Abs(horizontalElement.TopShear / fzvTemp)
                                            : 1;
                                        // fzvTemp carries the largest absolute shear in the group,
                                        // so both shear factors lie between 0 and 1.
                                        tempCvr.BottomShearFactor = Math.Abs(fzvTemp) > 0
                                            ? Math.Abs(horizontalElement.BottomShear / fzvTemp)
                                            : 1;
                                    }

                                    // Add throws on a duplicate key. This relies on horizontal
                                    // element ids being unique within one paratia.
                                    cvxDictionary.Add(horizontalElement.Id, tempCvr);
                                }
                            }
                            else
                            {
                                int tempTopId = horizontalElementList[0].Id;
                                int tempBottomId = horizontalElementList[horizontalElementList.Count - 1].Id;
                                // A single-element group gets one empty cross-reference keyed by
                                // its id. A multi-element group that failed the section-equality
                                // test gets no entries at all.
                                if (horizontalElementList.Count <= 1 && axialIsNotChecked)
                                {
                                    //Creates entry for the horizontalelements
                                    cvxDictionary.Add(tempTopId, new Caver_element_xref());
                                }
                            }
                        }

                        // cvx is replaced on every paratia visited, including paratie whose groups
                        // produced no entries.
                        paratia.cvx = cvxDictionary;
                    }
                }
            }
        }


        /// <summary>
        /// Sends RESULT_LOADED, which VerificationEventHandler treats like FINISH and answers by
        /// reading the files the engines currently name. The NotifyLoaded engine methods therefore
        /// have to run before this call for the loaded files to be found.
        /// </summary>
        public void NotifyLoadedVerificationResults(DesignSection analysedDesignSection)
        {
            var ev = new VerificationMessageTO();
            ev.VerifiedDesignSection = analysedDesignSection;
            Logger.Debug("EVENT SND - VerificationEvent - FINISH");
            WeakReferenceMessenger.Default.Send(new VerificationEvent<VerificationMessageTO>(
                VerificationEventType.RESULT_LOADED, ev));
        }

        public void NotifyLoadedWalerCaverResults(DesignSection analysedDesignSection)
        {
            DirectoryInfo parentDirectory =
                new DirectoryInfo(Path.Combine(SettingsManager.TemporaryBaseFolder,
                    SettingsManager.TemporaryCaverSubSubFolder));
            // GetDirectories throws when the temporary Caver sub-subfolder is missing.
            DirectoryInfo[] subDirectories = parentDirectory.GetDirectories();
            if (subDirectories.Length > 0)
            {
                // The default names are applied first, and every name is then joined to the first
                // subfolder. A name that was already rooted stays rooted after the combine.
                if (caverEngine.OutputFileNameForWaler == null || caverEngine.OutputFileNameForWaler == string.Empty)
                {
                    caverEngine.OutputFileNameForWaler = caverEngine.getXmlFileName();
                }

                if (caverEngine.DomainFileNameForWaler == null || caverEngine.DomainFileNameForWaler == string.Empty)
                {
                    caverEngine.DomainFileNameForWaler = caverEngine.getXmlDomainFileName();
                }

                caverEngine.OutputFileNameForWaler =
                    Path.Combine(subDirectories[0].FullName, caverEngine.OutputFileNameForWaler);
                caverEngine.DomainFileNameForWaler =
                    Path.Combine(subDirectories[0].FullName, caverEngine.DomainFileNameForWaler);
                caverEngine.CurrentDesignSection = analysedDesignSection;
                List<int> designAssumptionId = new List<int>();
                foreach (var designAssumption in analysedDesignSection.DesignAssumptionList)
                {
                    designAssumptionId.Add(designAssumption.Id);
                }

                Project project = ServiceLocator.MainModelService.GetProject();
                // One list collects the walers of every qualifying assumption.
                List<WalerForVerification> walerForVerificationList = new List<WalerForVerification>();
                foreach (var designAssumption in analysedDesignSection.DesignAssumptionList)
                {
                    if (designAssumption.IsActive)
                    {
                        // Waler lists are built only for active assumptions whose limit state is
                        // TEMPORARY, VANCOUVER, US or PERMANENT. Each call appends to the same
                        // list.
                        if (designAssumption.LimitState == LimitStateEnum.ULTIMATE ||
                            designAssumption.LimitState == LimitStateEnum.GEO ||
                            designAssumption.LimitState == LimitStateEnum.SERVICE ||
                            designAssumption.LimitState == LimitStateEnum.SERVICE_PERMANENT)
                        {
                            VerificationUtils.CreatesWalerListForProblem(project,
                                analysedDesignSection, designAssumption, ref walerForVerificationList,
                                MaterialType.CONCRETE_REINFORCED);
                        }
                    }
                }

                // GetWalerCaverResults later passes this list to PopulateWaler.
                caverEngine.WalerList = walerForVerificationList;
            }
        }

        /// <summary>
        /// Prepares the Steelworld engine to read saved steel wall results from a fixed file in the
        /// first temporary steel subfolder, and rebuilds its paratia list.
        /// </summary>
        public void NotifyLoadedSteelworldResults(DesignSection analysedDesignSection)
        {
            DirectoryInfo parentDirectory =
                new DirectoryInfo(Path.Combine(SettingsManager.TemporaryBaseFolder,
                    SettingsManager.TemporarySteelworldSubFolder));
            DirectoryInfo[] subDirectories = parentDirectory.GetDirectories();
            if (subDirectories.Length > 0)
            {
                // The steel result file name is fixed to stwdl.xml inside the first subfolder of
                // the temporary steel folder.
                steelworldEngine.OutputFileName = Path.Combine(subDirectories[0].FullName, "stwdl.xml");
                steelworldEngine.CurrentDesignSection = analysedDesignSection;
                List<int> designAssumptionId = new List<int>();
                foreach (var designAssumption in analysedDesignSection.DesignAssumptionList)
                {
                    designAssumptionId.Add(designAssumption.Id);
                }

                Project project = ServiceLocator.MainModelService.GetProject();
                ParatieAnalysis.Service.ParatieBeamResultService paratieBeamResultServiceForEnvelope =
                    ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(analysedDesignSection,
                        designAssumptionId, true);
                ParatieAnalysis.Service.ParatieCwallResultService paratieCwallResultServiceForEnvelope =
                    ServiceLocator.AnalysisService.GetParatieCwallResultServiceForEnvelope(analysedDesignSection,
                        designAssumptionId, true);
                List<Paratia> paratiaList = new List<Paratia>();
                List<HorizontalSection> horizontalSectionList = new List<HorizontalSection>();
                Dictionary<int, LimitStateEnum> designAssumptionLimitStateDictionary =
                    new Dictionary<int, LimitStateEnum>();
                // The steel paratia list is built without the element-by-section map and without
                // the section mapping, which the Caver path does pass.
                VerificationUtils.CreatesParatiaListForProblem(project, analysedDesignSection,
                    paratieBeamResultServiceForEnvelope,
                    paratieCwallResultServiceForEnvelope,
                    ref paratiaList, ref horizontalSectionList, ref designAssumptionLimitStateDictionary,
                    MaterialType.STEEL_BEAM, null, null);
                // The list is set only if building it did not throw; unlike the Caver path, an
                // exception from the builder is not caught here and reaches the caller.
                steelworldEngine.ParatiaList = paratiaList;
            }
        }


        /// <summary>
        /// Prepares the Steelworld engine to read saved waler and truss results, rebuilding waler
        /// and truss lists from the qualifying active assumptions.
        /// </summary>
        public void NotifyLoadedWalerTrussResults(DesignSection analysedDesignSection)
        {
            DirectoryInfo parentDirectory =
                new DirectoryInfo(Path.Combine(SettingsManager.TemporaryBaseFolder,
                    SettingsManager.TemporarySteelworldSubSubFolder));
            DirectoryInfo[] subDirectories = parentDirectory.GetDirectories();
            if (subDirectories.Length > 0)
            {
                // The waler/truss result file is also named stwdl.xml, but it is looked up in the
                // steel sub-subfolder.
                steelworldEngine.OutputFileNameWalerTruss = Path.Combine(subDirectories[0].FullName, "stwdl.xml");
                steelworldEngine.CurrentDesignSection = analysedDesignSection;
                List<int> designAssumptionId = new List<int>();
                foreach (var designAssumption in analysedDesignSection.DesignAssumptionList)
                {
                    designAssumptionId.Add(designAssumption.Id);
                }

                Project project = ServiceLocator.MainModelService.GetProject();
                List<WalerForVerification> walerForVerificationList = new List<WalerForVerification>();
                List<TrussForVerification> trussForVerificationList = new List<TrussForVerification>();
                foreach (var designAssumption in analysedDesignSection.DesignAssumptionList)
                {
                    if (designAssumption.IsActive)
                    {
                        if (designAssumption.LimitState == LimitStateEnum.ULTIMATE ||
                            designAssumption.LimitState == LimitStateEnum.GEO ||
                            designAssumption.LimitState == LimitStateEnum.SERVICE ||
                            designAssumption.LimitState == LimitStateEnum.SERVICE_PERMANENT)
                        {
                            VerificationUtils.CreatesWalerListForProblem(project,
                                analysedDesignSection, designAssumption, ref walerForVerificationList,
                                MaterialType.STEEL_BEAM);
                            VerificationUtils.CreatesTrussListForProblem(project,
                                analysedDesignSection, designAssumption, ref trussForVerificationList,
                                MaterialType.STEEL_BEAM);
                        }
                    }
                }

                // GetWalerSafetyResults and GetTrussSafetyResults pass these lists to
                // PopulateWaler and PopulateTruss.
                steelworldEngine.WalerList = walerForVerificationList;
                steelworldEngine.TrussList = trussForVerificationList;
            }
        }

        public void NotifyLoadedTiebackResults(DesignSection analysedDesignSection)
        {
            DirectoryInfo parentDirectory =
                new DirectoryInfo(Path.Combine(SettingsManager.TemporaryBaseFolder,
                    SettingsManager.TemporaryTiebackSafetySubFolder));
            // GetDirectories throws when the temporary tieback folder is missing.
            DirectoryInfo[] subDirectories = parentDirectory.GetDirectories();
            // Sorts the tieback result folders by the number after the last underscore in the
            // folder name, so the lowest-numbered folder comes first and is the one read at index
            // 0 below. A name whose suffix does not parse as a long sorts as 0. If anything throws
            // while the names are read, both values are reset to 0 and that pair compares as
            // equal.
            Array.Sort(subDirectories,
                delegate(DirectoryInfo directory1, DirectoryInfo directory2)
                {
                    long valueDir1 = 0, valueDir2 = 0;
                    try
                    {
                        string v1 = directory1.Name.Substring(
                            directory1.Name.LastIndexOf("_") + 1,
                            directory1.Name.Length - (directory1.Name.LastIndexOf("_") + 1));
                        string v2 = directory2.Name.Substring(
                            directory2.Name.LastIndexOf("_") + 1,
                            directory2.Name.Length - (directory2.Name.LastIndexOf("_") + 1));
                        long.TryParse(v1, out valueDir1);
                        long.TryParse(v2, out valueDir2);
                    }
                    catch
                    {
                        valueDir1 = 0;
                        valueDir2 = 0;
                    }

                    // Example: folders t_3 and t_10 compare as 3 and 10, so t_3 sorts first, where
                    // plain string order would put t_10 first.
                    return valueDir1.CompareTo(valueDir2);
                });
            Project project = ParatiePlus.Util.ServiceLocator.MainModelService.GetProject();
            if (subDirectories.Length > 0)
            {
                var fileDir = Path.GetFileName(subDirectories[0].FullName);
                string fileName;
                if (fileDir.IndexOf(".") > 0)
                {
                    fileDir.Substring(0, fileDir.IndexOf("."));
                    fileName = fileDir.Remove(fileDir.LastIndexOf("_"), fileDir.Length - fileDir.LastIndexOf("_"));
                    fileName.Substring(0, fileName.LastIndexOf("."));
                }

                // Maps each assumption id to the result file in that assumption's folder.
                Dictionary<int, string> outputFileName = new Dictionary<int, string>();
                foreach (var directory in subDirectories)
                {
                    fileDir = Path.GetFileName(directory.FullName);
                    int designAssumptionId = 0;
                    if (fileDir.IndexOf(".") > 0)
                    {
                        fileDir.Substring(0, fileDir.IndexOf("."));
                        // For dotted folder names, the parts up to and including the first two
                        // dots are dropped. The id is then read from between the last two
                        // underscores of what remains; for "a.b.c_7_9" that gives "c_7_9", then
                        // "c_7", then id 7.
                        fileName = fileDir.Remove(0, fileDir.IndexOf(".") + 1);
                        fileName.Substring(0, fileName.IndexOf("."));
                        fileName = fileName.Remove(0, fileName.IndexOf(".") + 1);
                        var reverseFile = fileName.Substring(0, fileName.LastIndexOf("_"));
                        designAssumptionId =
                            Convert.ToInt32(reverseFile.Substring(reverseFile.LastIndexOf("_") + 1));
                    }
                    else
                    {
                        // Folder names without a dot must look like "prefix_<id>_rest". The design
                        // assumption id is the text between the first and second underscore, so
                        // for "x_12_3" the id is 12. Convert.ToInt32 throws if that text is not an
                        // integer.
                        fileName = fileDir.Remove(0, fileDir.IndexOf("_") + 1);
                        designAssumptionId =
                            Convert.ToInt32(fileName.Substring(0, fileName.IndexOf("_")));
                    }

                    // Only folders whose id matches a design assumption in the model are kept. If
                    // two folders map to the same id, the one later in the sorted order wins.
                    if (ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionId) != null)
                    {
                        // Each kept folder is expected to hold result.xml; its existence is not
                        // checked here, so a missing file surfaces when
                        // ReadTiebackSafetyResultFile opens it.
                        string outFile = Path.Combine(directory.FullName, "result.xml");
                        if (outputFileName.ContainsKey(designAssumptionId))
                        {
                            outputFileName[designAssumptionId] = outFile;
                        }
                        else
                        {
                            outputFileName.Add(designAssumptionId, outFile);
                        }
                    }
                }

                // A copy of the map is handed to the engine. Any later change to the local
                // dictionary does not reach the engine.
                this.tiebackSafetyEngine.OutputFileName = new Dictionary<int, string>(outputFileName);
                // tiebackSafetyRun is set only when at least one result file was mapped.
                // VerificationEventHandler reads this flag to decide whether to read tieback
                // results when RESULT_LOADED arrives.
                if (outputFileName.Count > 0)
                {
                    this.tiebackSafetyRun = true;
                    this.tiebackSafetyEngine.CurrentDesignSection = analysedDesignSection;
                }
            }
        }

        /// <summary>
        /// The file name must match exactly, with case-sensitive comparison.
        /// </summary>
        private bool FindFileInDirectory(String pathFolder, String fileName)
        {
            bool fileFound = false;
            DirectoryInfo tempDirectory = new DirectoryInfo(pathFolder);
            // GetFiles throws when the folder does not exist.
            FileInfo[] files = tempDirectory.GetFiles();
            foreach (FileInfo file in files)
            {
                String fullName = Path.GetFileName(file.FullName);
                if (fullName.Equals(fileName))
                {
                    fileFound = true;
                    break;
                }
            }

            return fileFound;
        }

        #endregion

        /// <summary>
        /// Scans the current project's sections and assumptions for any true Caver flag; a null
        /// project or null lists give false.
        /// </summary>
        public bool ArePresentCaverResultsInProject()
        {
            bool present = false;
            Project project = ServiceLocator.MainModelService.GetProject();
            if (project != null)
            {
                if (project.DesignSectionList != null)
                {
                    foreach (var designSection in project.DesignSectionList)
                    {
                        if (designSection.DesignAssumptionList != null)
                        {
                            foreach (var designAssumption in designSection.DesignAssumptionList)
                            {
                                // The inner break stops only the assumption loop; the present
                                // check then stops the section loop.
                                if (AreValidCaverVerificationResultsPresent(designSection, designAssumption))
                                {
                                    present = true;
                                    break;
                                }
                            }
                        }

                        if (present)
                        {
                            break;
                        }
                    }
                }
            }

            return present;
        }

        /// <summary>
        /// Same scan for the Steelworld wall flags.
        /// </summary>
        public bool ArePresentSteelworldResultsInProject()
        {
            bool present = false;
            Project project = ServiceLocator.MainModelService.GetProject();
            if (project != null)
            {
                if (project.DesignSectionList != null)
                {
                    foreach (var designSection in project.DesignSectionList)
                    {
                        if (designSection.DesignAssumptionList != null)
                        {
                            foreach (var designAssumption in designSection.DesignAssumptionList)
                            {
                                if (AreValidSteelworldVerificationResultsPresent(designSection,
                                        designAssumption))
                                {
                                    present = true;
                                    break;
                                }
                            }
                        }

                        if (present)
                        {
                            break;
                        }
                    }
                }
            }

            return present;
        }

        /// <param name="designSectionId"></param>
        /// <param name="designAssumptionId"></param>
        /// <returns></returns>
        public string StirrupsMessage(int designSectionId, int designAssumptionId)
        {
            int resolvedDesignSectionId;
            // A section id of 0 means the current design section.
            if (designSectionId == 0)
            {
                resolvedDesignSectionId = ServiceLocator.MainModelService.GetCurrentDesignSection().Id;
            }
            else
            {
                resolvedDesignSectionId = designSectionId;
            }

            string message = string.Empty;
            // An empty string comes back when no Caver service has been cached for the section.
            if (_caverResultServiceDict != null)
            {
                if (_caverResultServiceDict.ContainsKey(resolvedDesignSectionId))
                {
                    // The message comes from the cached Caver service, so it reflects whichever
                    // getter last populated that entry.
                    message = _caverResultServiceDict[resolvedDesignSectionId].GetMinimumStirrupsArea(designAssumptionId);
                }
            }

            return message;
        }

        /// <param name="designSectionId"></param>
        /// <param name="designAssumptionId"></param>
        /// <returns></returns>
        public List<string> StirrupsMessages(int designSectionId, int designAssumptionId)
        {
            List<string> messageList = new List<string>();
            string message = StirrupsMessage(designSectionId, designAssumptionId);
            // Returns one element per line. An empty message gives a list holding a single empty
            // string.
            messageList = message.Split(new[] { System.Environment.NewLine }, StringSplitOptions.None).ToList();
            return messageList;
        }
    }
}
