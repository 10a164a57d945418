/*
 * Runs seepage (filtration) analyses on the stages of a design section and serves the per-stage
 * results to callers. Each run skips stages whose validity flag is already true, creates the stage
 * mesh if it is missing, checks the enabled left and right walls, executes SeepageAnalysisEngine
 * and hands the result and output to SetResultOnStage. The interactive variants then broadcast
 * FINISH or FINISH_WITH_ERRORS through WeakReferenceMessenger, while the NoInteraction variants
 * only log failures. Validity flags are keyed by stage Id, but the result dictionaries are keyed
 * by the Stage object. SaveResults and LoadResults persist the six dictionaries as one XML
 * fragment in a fixed order that both methods must share.
 */
#pragma warning disable 1591
using QuaveVia.PeldeRo_Utility;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Util;
using FormulasLibrary;
using log4net;
using log4net.Config;
using Newtonsoft.Json;
using ParatiePlus.Event;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Text.Json;
using ParatiePlus.Service.Engine;
using SeepageAnalysis.Output;
using seep;
using ContourPressure = SeepageAnalysis.Output.ContourPressure;
using Arrow = SeepageAnalysis.Output.Arrow;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using SeepageAnalysis.Settings;
using ParatiePlus.TransferObject;
using ParatieAnalysis.Utils;
using System.Linq.Expressions;
using static System.Collections.Specialized.BitVector32;
using System.Runtime.Serialization;
using SeepageAnalysis.Engine;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        /// <summary>
        /// Validity flag per stage Id; a missing key counts as "no valid results", so stages never
        /// analysed read as invalid.
        /// </summary>
        private Dictionary<int, bool> validAnalysisResultsPresentByStage;
        private Dictionary<Stage, List<IsoCurve>> isocurvesByStage;
        private Dictionary<Stage, List<ContourPressure>> contourPressuresByStage;
        private Dictionary<Stage, List<Arrow>> arrowsByStage;
        private Dictionary<Stage, MeshResult> meshByStage;
        private Dictionary<Stage, Output> seepOutputByStage;
        private bool SingleRun;
        private double gammaW;

        public FiltrationService()
        {
            // Converts a unit weight of 10 given in the M_KN_S_K system into the project's current
            // unit system, so gammaW is expressed in whatever units the user has chosen.
            var tempV1Quantity = UomSystem.Convert(new PhysicalUnitWeight(10), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
            gammaW = new PhysicalUnitWeight(tempV1Quantity).Value.Value;
            // The engine executable location is set on the static SettingsManager here, before any
            // analysis can be started through this service.
            SettingsManager.SeepageEngineFileLocation = ParatiePlus.Util.ServiceLocator.ApplicationService.SeepageEngineFileLocation;
            EventsRegistration();
            validAnalysisResultsPresentByStage = new Dictionary<int, bool>();
            isocurvesByStage = new Dictionary<Stage, List<IsoCurve>>();
            contourPressuresByStage = new Dictionary<Stage, List<ContourPressure>>();
            arrowsByStage = new Dictionary<Stage, List<Arrow>>();
            meshByStage = new Dictionary<Stage, MeshResult>();
            seepOutputByStage = new Dictionary<Stage, Output>();
        }

        /// <summary>
        /// Performs filtration analysis on selected stage
        /// </summary>
        public void RunAnalysisOnSelectedStage(Project project, Stage stage, bool? singleRun = true)
        {
            // A null argument throws at this line, so callers must pass true or false explicitly.
            SingleRun = singleRun.Value;
            if (stage.Water != null && !stage.Water.UseFiltrationAnalysis)
                return;

            // Verifies if is present stored results for analysis and if there are any changes to settings
            if (AreValidAnalysisResultsPresent(stage))
                return;

            var designSection = stage.Parent;
            // A missing mesh is built on demand and stored on the stage, so later runs reuse it
            // until invalidation clears it.
            if (stage.Water.Mesh == null) //create mesh if missing
               stage.Water.Mesh = CreateMesh(project, stage, false, false, true, true);
            
            var mesh = stage.Water.Mesh;

            // Results returned from FEM
            var seepageResult = new SeepageResult();
            SeepageAnalysisEngine seepage = new SeepageAnalysisEngine();
            // The value from this check is passed straight to the engine's Execute call and is not
            // inspected here.
            var result = ParatiePlus.Util.AppChecker.OnlyOneInstanceRunning();
            try
            {
                // Checked again inside the try so that the wall checks and the engine run happen
                // only when filtration analysis is on.
                if(stage.Water != null && stage.Water.UseFiltrationAnalysis)
                {
                    if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                    {
                        PeldeRo_Utility.CheckPermeableWall(designSection.WallLeft, stage);
                    }
                    if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                    {
                        PeldeRo_Utility.CheckPermeableWall(designSection.WallRight, stage);
                    }
                    // Execute fills seepageResult by reference and also returns an Output; both
                    // are needed by SetResultOnStage.
                    var output = seepage.Execute(project, stage, mesh, result, ref seepageResult);
                    SetResultOnStage(stage, seepageResult, output);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message, e);
                FiltrationMessageTO filtrationMessageTO = new FiltrationMessageTO();
                filtrationMessageTO.AnalysisMessageType = FiltrationMessageTypeEnum.ABORT_ANALYSIS;
                filtrationMessageTO.AnalyzedStage = stage;
                Logger.Debug("EVENT SND - AnalysisEvent - ABORT");
                WeakReferenceMessenger.Default.Send(new AnalysisEvent<FiltrationMessageTO>(AnalysisEventType.FINISH_WITH_ERRORS, filtrationMessageTO));
                return;
            }

            FiltrationMessageTO filtrationMessageTO1 = new FiltrationMessageTO();
            filtrationMessageTO1.AnalysisMessageType = FiltrationMessageTypeEnum.FINISH;
            filtrationMessageTO1.AnalyzedStage = stage;
            Logger.Debug("EVENT SND - AnalysisEvent - FINISH");
            WeakReferenceMessenger.Default.Send(new AnalysisEvent<FiltrationMessageTO>(AnalysisEventType.FINISH, filtrationMessageTO1));
        }
        /// <summary>
        /// Silent counterpart of RunAnalysisOnSelectedStage: no messages are sent, exceptions are
        /// only logged, and there is no early return when filtration is off, so a missing mesh is
        /// still created even then; only the engine run is gated.
        /// </summary>
        public void RunAnalysisOnSelectedStageWithNoInteraction(Project project, Stage stage)
        {
            // Verifies if is present stored results for analysis and if there are any changes to settings
            if (AreValidAnalysisResultsPresent(stage))
                return;

            var designSection = stage.Parent;
            if (stage.Water.Mesh == null) //create mesh if missing
                stage.Water.Mesh = CreateMesh(project, stage, false, false, true, true);

            var mesh = stage.Water.Mesh;

            // Results returned from FEM
            var seepageResult = new SeepageResult();
            SeepageAnalysisEngine seepage = new SeepageAnalysisEngine();
            var result = ParatiePlus.Util.AppChecker.OnlyOneInstanceRunning();
            try
            {
                if (stage.Water != null && stage.Water.UseFiltrationAnalysis)
                {
                    if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                    {
                        PeldeRo_Utility.CheckPermeableWall(designSection.WallLeft, stage);
                    }
                    if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                    {
                        PeldeRo_Utility.CheckPermeableWall(designSection.WallRight, stage);
                    }
                    var output = seepage.Execute(project, stage, mesh, result, ref seepageResult);
                    SetResultOnStage(stage, seepageResult, output);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Performs filtration analysis on all enabled design situation
        /// </summary>
        public void RunAnalysisOnDesignSection(Project project, DesignSection designSection)
        {

            // Results returned from FEM
            var seepageResult = new SeepageResult();
            SeepageAnalysisEngine seepage = new SeepageAnalysisEngine();
            var result = ParatiePlus.Util.AppChecker.OnlyOneInstanceRunning();
            // Remembers the stage being processed so the abort message can name it; it stays null
            // if the failure happens before any stage with filtration enabled is reached.
            Stage loggedStage = null;
            try
            {
                //Analisi delle stratigraffie
                foreach (var designSituation in designSection.DesignAssumptionList)
                {
                    if (designSituation.IsActive)
                    {
                        foreach (var stage in designSection.StageList)
                        {
                            if (AreValidAnalysisResultsPresent(stage))
                            {
                                continue;
                            }
                            if (stage.Water != null && stage.Water.UseFiltrationAnalysis)
                            {
                                loggedStage = stage;
                                if (stage.Water.Mesh == null)
                                    stage.Water.Mesh = CreateMesh(project, stage, false, false, true, true);
                                
                                if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                                {
                                    PeldeRo_Utility.CheckPermeableWall(designSection.WallLeft, stage);
                                }
                                if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                                {
                                    PeldeRo_Utility.CheckPermeableWall(designSection.WallRight, stage);
                                }
                                var mesh = stage.Water.Mesh;
                                // The same seepageResult instance is passed by reference for every
                                // stage in the loop.
                                var output = seepage.Execute(project, stage, mesh, result, ref seepageResult);
                                SetResultOnStage(stage, seepageResult, output);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The first exception stops all remaining stages and situations; the abort message
                // names the stage held in loggedStage.
                Logger.Error(e.Message, e);
                FiltrationMessageTO filtrationMessageTO = new FiltrationMessageTO();
                filtrationMessageTO.AnalysisMessageType = FiltrationMessageTypeEnum.ABORT_ANALYSIS;
                filtrationMessageTO.AnalyzedStage = loggedStage;
                Logger.Debug("EVENT SND - AnalysisEvent - ABORT");
                WeakReferenceMessenger.Default.Send(new AnalysisEvent<FiltrationMessageTO>(AnalysisEventType.FINISH_WITH_ERRORS, filtrationMessageTO));
                return;
            }

            // Unlike the single-stage run, the success message carries no AnalyzedStage because
            // several stages may have been analysed.
            FiltrationMessageTO filtrationMessageTO1 = new FiltrationMessageTO();
            filtrationMessageTO1.AnalysisMessageType = FiltrationMessageTypeEnum.FINISH;
            Logger.Debug("EVENT SND - AnalysisEvent - FINISH");
            WeakReferenceMessenger.Default.Send(new AnalysisEvent<FiltrationMessageTO>(AnalysisEventType.FINISH, filtrationMessageTO1));
        }
        /// <summary>
        /// Same loop as RunAnalysisOnDesignSection, but nothing is broadcast; any exception ends
        /// the remaining work and is only logged.
        /// </summary>
        public void RunAnalysisOnDesignSectionWithNoInteraction(Project project, DesignSection designSection)
        {
            // The guard is disposed when the method exits, including after a logged exception.
            using var guard = new CultureGuard(null);

            // Results returned from FEM
            var seepageResult = new SeepageResult();
            SeepageAnalysisEngine seepage = new SeepageAnalysisEngine();
            var result = ParatiePlus.Util.AppChecker.OnlyOneInstanceRunning();
            try
            {
                //Analisi delle stratigraffie
                foreach (var designSituation in designSection.DesignAssumptionList)
                {
                    if (designSituation.IsActive)
                    {
                        foreach (var stage in designSection.StageList)
                        {
                            if (AreValidAnalysisResultsPresent(stage))
                            {
                                continue;
                            }
                            if (stage.Water != null && stage.Water.UseFiltrationAnalysis)
                            {
                                if (stage.Water.Mesh == null)
                                    stage.Water.Mesh = CreateMesh(project, stage, false, false, true, true);
                                
                                if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                                {
                                    PeldeRo_Utility.CheckPermeableWall(designSection.WallLeft, stage);
                                }
                                if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                                {
                                    PeldeRo_Utility.CheckPermeableWall(designSection.WallRight, stage);
                                }
                                var mesh = stage.Water.Mesh;
                                var output = seepage.Execute(project, stage, mesh, result, ref seepageResult);
                                SetResultOnStage(stage, seepageResult, output);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message, e);
            }
        }
        public void RuntTest()
        {
            SeepageAnalysisEngine.Test();
        }
        /// <summary>
        /// Writes the six result dictionaries one after another into a single file; LoadResults
        /// reads them back in exactly this order, so the two sequences must change together.
        /// </summary>
        public void SaveResults(XmlWriterSettings settings, string temp, string SeepageResultsFileName) 
        {
            XmlWriter writingStream = null;
            try
            {
                string path = System.IO.Path.Combine(temp, SeepageResultsFileName);

                // Save previous state and set conformance level to fragment.
                var oldConformanceLevel = settings.ConformanceLevel;
                // Fragment conformance is needed because the file holds six top-level elements
                // rather than a single XML document root.
                settings.ConformanceLevel = ConformanceLevel.Fragment;

                writingStream = System.Xml.XmlWriter.Create(path, settings);
                var typeToSerialize = new List<Type>() {typeof(ConcreteMaterial)};

                // A fresh DataContractSerializer is created for each dictionary because each one
                // has a different generic type.
                DataContractSerializer DictionarySerializer = new DataContractSerializer(typeof(Dictionary<int, bool>));
                DictionarySerializer.WriteObject(writingStream, validAnalysisResultsPresentByStage);
                DictionarySerializer = new DataContractSerializer(typeof(Dictionary<Stage, List<IsoCurve>>));
                DictionarySerializer.WriteObject(writingStream, isocurvesByStage);
                DictionarySerializer = new DataContractSerializer(typeof(Dictionary<Stage, List<ContourPressure>>));
                DictionarySerializer.WriteObject(writingStream, contourPressuresByStage);
                DictionarySerializer = new DataContractSerializer(typeof(Dictionary<Stage, List<Arrow>>));
                DictionarySerializer.WriteObject(writingStream, arrowsByStage);
                DictionarySerializer = new DataContractSerializer(typeof(Dictionary<Stage, MeshResult>));
                DictionarySerializer.WriteObject(writingStream, meshByStage);
                DictionarySerializer = new DataContractSerializer(typeof(Dictionary<Stage, seep.Output>));
                DictionarySerializer.WriteObject(writingStream, seepOutputByStage);

                // The caller's settings object is shared, so its conformance level is put back
                // after the writes.
                settings.ConformanceLevel = oldConformanceLevel;
            }
            catch (Exception exception)
            {
                Logger.Error("SaveProject Exception. ", exception);
                // The error is logged and then rethrown, so saving a project fails when the
                // results cannot be written.
                throw;
            }
            finally
            {
                // Closing in finally flushes and releases the file even when a serializer throws.
                if (writingStream != null)
                    writingStream.Close();
            }
        }
        public void LoadResults(string temp, string SeepageResultsFileName) 
        {
            var settings = new XmlReaderSettings();
            // Must be Fragment to accept the multiple root elements produced by SaveResults.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            using XmlReader readStream = XmlReader.Create(System.IO.Path.Combine(temp, SeepageResultsFileName), settings);

            var typeToSerialize = new List<Type>() { typeof(ConcreteMaterial) };
            DataContractSerializer DictionarySerializer = new DataContractSerializer(typeof(Dictionary<int, bool>));
            // ReadObject with verifyObjectName true checks each element name, so a file written in
            // a different order fails instead of loading into the wrong dictionary; each field is
            // replaced wholesale rather than merged.
            validAnalysisResultsPresentByStage = (Dictionary<int, bool>)DictionarySerializer.ReadObject(readStream, true);
            DictionarySerializer = new DataContractSerializer(typeof(Dictionary<Stage, List<IsoCurve>>));
            isocurvesByStage = (Dictionary<Stage, List<IsoCurve>>)DictionarySerializer.ReadObject(readStream, true);
            DictionarySerializer = new DataContractSerializer(typeof(Dictionary<Stage, List<ContourPressure>>));
            contourPressuresByStage = (Dictionary<Stage, List<ContourPressure>>)DictionarySerializer.ReadObject(readStream, true);
            DictionarySerializer = new DataContractSerializer(typeof(Dictionary<Stage, List<Arrow>>));
            arrowsByStage = (Dictionary<Stage, List<Arrow>>)DictionarySerializer.ReadObject(readStream, true);
            DictionarySerializer = new DataContractSerializer(typeof(Dictionary<Stage, MeshResult>));
            meshByStage = (Dictionary<Stage, MeshResult>)DictionarySerializer.ReadObject(readStream, true);
            DictionarySerializer = new DataContractSerializer(typeof(Dictionary<Stage, seep.Output>));
            seepOutputByStage = (Dictionary<Stage, seep.Output>)DictionarySerializer.ReadObject(readStream, true);
        }
        /// <summary>
        /// Returns true if any stage in any design section of the current project has valid
        /// results; the break only leaves the inner loop, so scanning continues through the
        /// remaining sections, but res stays true.
        /// </summary>
        public bool ArePresentResultsInProject()
        {
            var res = false;
            var project = ParatiePlus.Util.ServiceLocator.MainModelService.GetProject();
            foreach (DesignSection designSection in project.DesignSectionList)
            {
                foreach (var stage in designSection.StageList)
                {
                    if (AreValidAnalysisResultsPresent(stage))
                    {
                        res = true;
                        break;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Only stages with filtration enabled must be valid; stages without water data or with
        /// filtration off are ignored, and an empty stage list gives true.
        /// </summary>
        public bool AreResultsUpToDate(DesignSection designSection)
        {
            foreach (var stage in designSection.StageList)
            {
                if (stage.Water!=null && stage.Water.UseFiltrationAnalysis)
                {
                    if (!AreValidAnalysisResultsPresent(stage))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the stored list itself when present, so changes made by the caller affect the
        /// cached results; otherwise a new empty list is returned, never null.
        /// </summary>
        public List<IsoCurve> GetIsoCurves(Stage stage)
        {
            List<IsoCurve>  isocurves = new List<IsoCurve>();
            if (isocurvesByStage.ContainsKey(stage)) {
                isocurves = isocurvesByStage[stage];
            }
            return isocurves;
        }

        /// <summary>
        /// Filters the stage's iso-curves by exact type match; a stage without results yields an
        /// empty list.
        /// </summary>
        public List<IsoCurve> GetIsoCurvesByType(Stage stage, IsoCurveTypeEnum type)
        {
            var isocurves = GetIsoCurves(stage);
            List<IsoCurve> result = new List<IsoCurve>();
            foreach (var item in isocurves)
            {
                if ( item.Type==type)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Like GetIsoCurves: the cached list instance when present, else a new empty list.
        /// </summary>
        public List<ContourPressure> GetContourPressures(Stage stage)
        {
            List<ContourPressure> contourPressures = new List<ContourPressure>();
            if (contourPressuresByStage.ContainsKey(stage))
            {
                contourPressures = contourPressuresByStage[stage];
            }
            return contourPressures;
        }

        /// <summary>
        /// Like GetIsoCurves: the cached list instance when present, else a new empty list.
        /// </summary>
        public List<Arrow> GetArrows(Stage stage)
        {
            List<Arrow> arrows = new List<Arrow>();
            if (arrowsByStage.ContainsKey(stage))
            {
                arrows = arrowsByStage[stage];
            }
            return arrows;
        }

        /// <summary>
        /// Largest arrow magnitude computed from the QX and QZ components; max starts at 0, so a
        /// stage with no arrows, or with no entry at all, returns 0.
        /// </summary>
        public double GetMaxArrow(Stage stage)
        {
            double max = 0;
            if (arrowsByStage.ContainsKey(stage))
            {
                var arrows = arrowsByStage[stage];

                foreach (var arrow in arrows)
                {
                    var norm = FormulasLibrary.FormulasLibrary.Pythagoras(arrow.QX.Value.Value, arrow.QZ.Value.Value);
                    if (norm > max)
                        max = norm;
                }
            }
            return max;
        }

        /// <summary>
        /// Returns null, not an empty result, when the stage has no stored mesh, so callers must
        /// check for it.
        /// </summary>
        public MeshResult GetMesh(Stage stage)
        {
            MeshResult mesh = null;
            if (meshByStage.ContainsKey(stage))
            {
                mesh = meshByStage[stage];
            }
            return mesh;
        }

        /// <summary>
        /// Returns null when the stage has no stored engine output.
        /// </summary>
        public Output GetSeepOutput(Stage stage)
        {
            Output Output = null;
            if (seepOutputByStage.ContainsKey(stage))
            {
                Output = seepOutputByStage[stage];
            }
            return Output;
        }

        /// <summary>
        /// Check if there is a valid analysis not blocked by any errors or changes applied only on undisplayed elements
        /// </summary>
        /// <param name="stage"></param>
        /// <returns></returns>
        public bool AreValidAnalysisResultsPresent(Stage stage)
        {
            // Lookup is by stage Id, so a Stage object with the same Id shares its flag; an absent
            // Id returns false.
            return validAnalysisResultsPresentByStage.ContainsKey(stage.Id) && validAnalysisResultsPresentByStage[stage.Id];

        }
        // Idem
        public bool AreValidAnalysisResultsPresent(DesignSection designSection)
        {
            foreach (var stage in designSection.StageList)
            {
                if (AreValidAnalysisResultsPresent(stage))
                    return true;   
            }
            return false;
        }

        // Forza il ricalcolo dell'analisi per tutte le fasi della sezione di progetto
        public void InvalidateAnalysisResults(DesignSection designSection, bool notify = true)
        {
            foreach (var stage in designSection.StageList)
            {
                InvalidateAnalysisResults(stage, notify);
            }
        }

        /// <summary>
        /// Invalidate analysis results for such stage
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="notify"></param>
        public void InvalidateAnalysisResults(Stage stage, bool notify = true)
        {
            Project project = ParatiePlus.Util.ServiceLocator.MainModelService.GetProject();
            DesignSection designSection = stage.Parent;

            // Clearing the mesh forces the run methods to rebuild it through CreateMesh on the
            // next analysis.
            stage.Water.Mesh = null;
            // Marks the stage invalid, so AreValidAnalysisResultsPresent returns false and the
            // next run analyses it again.
            SetValidAnalysisResultsPresent(stage, false);

            // With notify false the stage is invalidated silently, which lets callers batch
            // invalidations without flooding listeners.
            if (notify)
            {
                FiltrationMessageTO filtrationMessageTO = new FiltrationMessageTO(FiltrationMessageTypeEnum.INVALIDATED);
                filtrationMessageTO.AnalyzedStage = stage;
                Logger.Debug("EVENT SND - Filtration analysis invalidated - INVALIDATED");
                WeakReferenceMessenger.Default.Send(new AnalysisEvent<FiltrationMessageTO>(AnalysisEventType.INVALIDATED, filtrationMessageTO));
            }
        }
        /// <summary>
        /// Invalidates every stage of every design section in the current project; nothing happens
        /// when no project is loaded.
        /// </summary>
        public void InvalidateAnalysisResults(bool notify = true)
        {
            Project project = ParatiePlus.Util.ServiceLocator.MainModelService.GetProject();
            if (project != null)
            {
                foreach (DesignSection designSection in project.DesignSectionList)
                {
                    foreach (var stage in designSection.StageList)
                    {
                        InvalidateAnalysisResults(stage, notify);
                    }
                }
            }
        }
    }
}
#pragma warning restore 1591
