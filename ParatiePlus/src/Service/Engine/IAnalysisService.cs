/*
 * Declares the contract for running the wall analysis on the selected design section or on all of
 * them, and for reading its results. Three enums name the analysis engines, the beam result
 * quantities and a global item. Most result accessors come in pairs. The single form takes one
 * DesignAssumption and defaults ignoreIncremental to false, while the envelope form takes a list
 * of assumption ids and defaults it to true. Further members check, invalidate, clear, save and
 * load results.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Engine
{
    public enum AnalysisEnginesEnum
    {
        PARATIE,
        SEEPAGE,
        SLOPE_STABILITY,
    }

    /// <summary>
    /// No member has an explicit value, so WALL_MOMENT is 0 and MAX_WALL_MOMENT is 3, but
    /// WALL_AXIAL is 6 and MAX_WALL_AXIAL is 7. A plain quantity and its MAX_ form therefore sit at
    /// no fixed offset, and mapping one to the other by arithmetic gives the wrong member.
    /// </summary>
    public enum BeamResultsEnum
    {
        WALL_MOMENT,
        WALL_SHEAR,
        HOOP_FORCE,
        MAX_WALL_MOMENT,
        MAX_WALL_SHEAR,
        MAX_HOOP_FORCE,
        WALL_AXIAL,
        MAX_WALL_AXIAL
    }

    /// <summary>
    /// Its one member, STAGE, is 0, the same as default(GlobalItemsEnum).
    /// </summary>
    public enum GlobalItemsEnum
    {
        STAGE
    }

    public interface IAnalysisService
    {
        /// <summary>
        /// The property is settable, so the chosen engine is state held by the service instance and
        /// seen by all its callers, rather than an argument to each call.
        /// </summary>
        AnalysisEnginesEnum CurrentAnalysisEngine { get; set; }

        /// <summary>
        /// Takes no DesignSection, so the section to run comes from state outside the call; the
        /// all-sections variant below takes the same designWillFollow flag.
        /// </summary>
        void RunParatieAnalysisOnSelectedDesignSection(bool designWillFollow);

        void RunParatieAnalysisOnAllDesignSections(bool designWillFollow);

        /// <summary>
        /// Forza la terminazione di una facolatativa analisi in corso
        /// </summary>
        void StopParatieAnalysisInProgress();

        /// <summary>
        /// Servizio che si occupando di fornire la lista dei risultati: spostamenti -> Vn, Vt
        /// Gestisce sia la parte relativa ai risultati del layout di fase, 
        /// sia quella dello snapshot di fase
        /// </summary>
        /// <returns></returns>
        ParatieAnalysis.Service.ParatieDisplacementResultService GetParatieDisplacementResultService(DesignSection designSection, DesignAssumption designAssumption, ParatieAnalysis.Result.ResultType type = default, bool ignoreIncremental = false);
        /// <summary>
        /// Takes assumption ids instead of a DesignAssumption and defaults ignoreIncremental to
        /// true, the reverse of the single form above; type defaults to default(ResultType).
        /// </summary>
        ParatieAnalysis.Service.ParatieDisplacementResultService GetParatieDisplacementResultServiceForEnvelope(DesignSection designSection, List<int> listDesignAssumptionId, ParatieAnalysis.Result.ResultType type = default, bool ignoreIncremental = true);

        ParatieAnalysis.Service.ParatieBeamResultService GetParatieBeamResultServiceForEnvelope(DesignSection designSection, List<int> listDesignAssumptionId, bool ignoreIncremental = true);
        ParatieAnalysis.Service.ParatieBeamResultService GetParatieBeamResultService(DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental = false);

        // RESULTS PER ELEMENT AND PER STAGE

        ParatieAnalysis.Service.ParatieCwallResultService GetParatieCwallResultServiceForEnvelope(DesignSection designSection, List<int> listDesignAssumptionId, bool ignoreIncremental = true);
        ParatieAnalysis.Service.ParatieCwallResultService GetParatieCwallResultService(DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental = false);
        /// <summary>
        /// Per-element accessors add a Stage and a BaseStructuralElement. Their envelope forms
        /// replace the Stage with a list of stage ids, alongside the list of assumption ids.
        /// </summary>
        ParatieAnalysis.Service.ParatieWireResultService GetParatieWireResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, bool ignoreIncremental = false);

        ParatieAnalysis.Service.ParatieWireResultService GetParatieWireResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId, BaseStructuralElement structuralElement, bool ignoreIncremental = true);
        ParatieAnalysis.Service.ParatieCslipResultService GetParatieCslipResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, bool ignoreIncremental = false);
        ParatieAnalysis.Service.ParatieCslipResultService GetParatieCslipResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId, BaseStructuralElement structuralElement, bool ignoreIncremental = true);
        ParatieAnalysis.Service.ParatieSoilResultService GetParatieSoilResultServiceForEnvelope(DesignSection designSection, List<int> listDesignAssumptionId, bool ignoreIncremental = true);
        ParatieAnalysis.Service.ParatieSoilResultService GetParatieSoilResultService(DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental = false);
        /// <summary>
        /// Thrust summary is the only result accessor here that has a single-assumption form but no
        /// envelope form.
        /// </summary>
        ParatieAnalysis.Service.ParatieThrustResultService GetParatieThrustSummaryResultService(DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental = false);
        ParatieAnalysis.Service.ParatieSlabResultService GetParatieSlabResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, bool ignoreIncremental = false);
        ParatieAnalysis.Service.ParatieSlabResultService GetParatieSlabResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId, BaseStructuralElement structuralElement, bool ignoreIncremental = true);
        ParatieAnalysis.Service.ParatieElplResultService GetParatieElplResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, bool ignoreIncremental = false);
        ParatieAnalysis.Service.ParatieElplResultService GetParatieElplResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId, BaseStructuralElement structuralElement, bool ignoreIncremental = true);
        ParatieAnalysis.Service.ParatieCelaResultService GetParatieCelaResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, bool ignoreIncremental = false);
        ParatieAnalysis.Service.ParatieCelaResultService GetParatieCelaResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId, BaseStructuralElement structuralElement, bool ignoreIncremental = true);
        ParatieAnalysis.Service.ParatieAnnularRingResultService GetParatieAnnularRingResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, bool ignoreIncremental = false);
        ParatieAnalysis.Service.ParatieAnnularRingResultService GetParatieAnnularRingResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId, BaseStructuralElement structuralElement, bool ignoreIncremental = true);
        ParatieAnalysis.Service.ParatieTrussResultService GetParatieTrussResultService(Stage stage, DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, bool ignoreIncremental = false);
        ParatieAnalysis.Service.ParatieTrussResultService GetParatieTrussResultServiceForEnvelope(List<int> listStageId, DesignSection designSection, List<int> listDesignAssumptionId, BaseStructuralElement structuralElement, bool ignoreIncremental = true);


        /// <summary>
        /// Restituisce l'input file fornito a paratie analysis per eseguire l'ultima analisi
        /// </summary>
        /// <returns>string</returns>
        string GetParatieInputFile(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Restituisce i risultati di assestamento per la parete selezionata e la relativa estensione
        /// </summary>
        /// <param name="wall">Parete selezionata</param>
        /// <param name="stage">Fase selezionata</param>
        /// <param name="methreq">Metodo di assestamento selezionato</param>
        /// <returns>Lista di CoordinateValuePair</returns>
        List<ParatiePlus.Util.CoordinateValuePair> GetSettlementResults(Wall wall, Stage stage, DesignAssumption da, SettlementEstimEnum methreq = SettlementEstimEnum.PPLUS_NOVA);
        ParatieAnalysis.Output.Journal GetJournal(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Only checkForCallistoStages is optional, and it defaults to false.
        /// </summary>
        bool AreValidAnalysisResultsPresent(DesignSection designSection, DesignAssumption designAssumption, bool checkForCallistoStages = false);
        /// <summary>
        /// Called with only the section, notify is true, skipSeismicOptions is false and stageId is
        /// 0.
        /// </summary>
        void InvalidateAnalysisResults(DesignSection designSection, bool notify = true, bool skipSeismicOptions = false, int stageId = 0);
        void ClearZombieStructuralElementResults(DesignSection designSection);
        Dictionary<string, object> GetSummaryForSoil(Soil soil);

        /// <summary>
        /// Works by section id, and ClearAllResult takes no argument at all, unlike
        /// InvalidateAnalysisResults, which takes the DesignSection object.
        /// </summary>
        void ClearResult(int designSectionID);

        void ClearAllResult();

        /// <summary>
        /// SaveResult and LoadResult both take a folder path and report the outcome as a bool, so
        /// callers must check the return value.
        /// </summary>
        bool SaveResult(string folder);

        bool LoadResult(string folder);

        /// <summary>
        /// Returns a DesignSection without taking one, so the section comes from state held by the
        /// service.
        /// </summary>
        DesignSection NotifyLoadedResults();

        bool ArePresentResultsInProject();
    }
}
