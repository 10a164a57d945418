using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows;
using VerificationModule.Output;
using VerificationModule.Service;

namespace ParatiePlus.Service.Engine
{
    /// <summary>
    /// Interfaccia del servizio di verifica delle calcs relative alle 
    /// fasi della paratia di progetto.
    /// </summary>
    public interface IVerificationService
    {
        /// <summary>
        /// Avvio della delle verifiche CAVER e Steelworld
        /// sulle fasi di scavo della struttura di contenimento.
        /// </summary>
        /// <param name="project">progetto</param>
        /// <param name="designSection">progetto prodotto dall'utente</param>
        void RunVerificationOnDesignSection(ParatiePlusModel.Model.ModelObject.Project project, ParatiePlusModel.Model.ModelObject.DesignSection designSection);

        /// <summary>
        /// Stop process of calc verification.
        /// </summary>
        void StopVerificationInProgress();

        /// <summary>
        /// Get CAVER result of design section and design assumption.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumption">Design assumption</param>
        /// <returns>CAVER result</returns> 
        CaverResultService GetCaverResultService(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Get domain result of computational engine CAVER.
        /// </summary>
        /// <returns>domain result of CAVER</returns>
        CaverDomainResultService GetCaverDomainResultService();

        /// <summary>
        /// Get CAVER result of design section and design assumptions of wall pile envelope.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="listDesignAssumptionId">List of design assumptions id</param>
        /// <param name="wall">Wall</param>
        /// <returns>CAVER result</returns>
        CaverResultService GetCaverResultServiceForEnvelope(DesignSection designSection, List<int> listDesignAssumptionId, Wall wall);

        /// <summary>
        /// Get Waler CAVER result of design section and design assumption.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumption">Design assumption</param>
        /// <returns>Waler CAVER result</returns>
        CaverResultService GetWalerCaverResults(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Get Steelworld result of design section and design assumption.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumption">Design assumption</param>
        /// <returns>Steelworld result</returns>
        SteelWorldResultService GetSteelWorldResultService(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Get Steelworld result of design section and design assumption of wall pile envelope.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="listDesignAssumptionId">List of design assumptions id</param>
        /// <param name="wall">Wall</param>
        /// <returns>Steelworld result</returns>
        SteelWorldResultService GetSteelWorldResultServiceForEnvelope(DesignSection designSection, List<int> listDesignAssumptionId, Wall wall);

        /// <summary>
        /// Get tieback safety results of Steelworld.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumption">Design assumption</param>
        /// <returns>Tieback safety results</returns>
        TiebackSafetyResults GetTiebackSafetyResults(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Get Waler safety result of design section and design assumption.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumption">Design assumption</param>
        /// <returns>Waler safety result</returns>
        SteelWorldResultService GetWalerSafetyResults(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Get Bracing Truss safety result of design section and design assumption.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumption">Design assumption</param>
        /// <returns>Bracing Truss safety result</returns>
        SteelWorldResultService GetTrussSafetyResults(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Get tieback safety results of Steelworld of the enveloped computation.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumptionCollection">List of design assumption</param>
        /// <param name="listTiebackSafety">List of tieback safety</param>
        /// <returns>Tieback safety results</returns>
        List<TiebackSafety> GetTiebackSafetyEnvelopeResults(DesignSection designSection, List<DesignAssumption> designAssumptionCollection, ref List<TiebackSafety> listTiebackSafety);

        /// <summary>
        /// Get collection of base structural element of Caver Model by key reference of design section.
        /// </summary>
        /// <returns>Collection of base structural element</returns>
        Dictionary<string, List<BaseStructuralElement>> GetCaverElementsBySection();

        /// <summary>
        /// Checking if design section has Caver results.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumption">Design assumption</param>
        /// <returns>True if design section has Caver results, false otherwise</returns>
        bool AreValidCaverVerificationResultsPresent(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Checking if design section has Steelworld results.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumption">Design assumption</param>
        /// <returns>True if design section has Steelworld results, false otherwise</returns>
        bool AreValidSteelworldVerificationResultsPresent(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Checking if design section has Tieback results.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumption">Design assumption</param>
        /// <returns>True if design section has Tieback results, false otherwise</returns>
        bool AreValidTiebackVerificationResultsPresent(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Checking if design section has Waler results.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumption">Design assumption</param>
        /// <returns>True if design section has Waler results, false otherwise</returns>
        bool AreValidWalerVerificationResultsPresent(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Checking if design section has Bracing Truss results.
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="designAssumption">Design assumption</param>
        /// <returns>True if design section has Bracing Truss results, false otherwise</returns>
        bool AreValidTrussVerificationResultsPresent(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Clear all results for all design sections of input.
        /// </summary>
        void ClearAllResult();

        /// <summary>
        /// Clear all results for design section.
        /// </summary>
        /// <param name="designSectionID">Design section id</param>
        void ClearResult(int designSectionID);

        /// <summary>
        /// Invalidate verification results.
        /// </summary>
        /// <param name="designSection">Design section</param>
        void InvalidateVerificationResults(DesignSection designSection);

        /// <summary>
        /// Make the temporary custom input.
        /// </summary>
        /// <returns>Temprorary custom input file name</returns>
        string GetCaverCESFile();

        /// <summary>
        /// Make the temporary custom input.
        /// </summary>
        /// <returns>Temprorary custom input file name</returns>
        string GetSteelWorldEXTFile();

        /// <summary>
        /// Save results CAVER of design sections.
        /// </summary>
        /// <param name="folder">Folder where save results</param>
        /// <returns>True if save results is ok, false otherwise</returns>
        bool SaveCaverResult(string folder);

        /// <summary>
        /// Save results CAVER of Waler for design sections.
        /// </summary>
        /// <param name="folder">Folder where save results</param>
        /// <returns>True if save results is ok, false otherwise</returns>
        bool SaveWalerCaverResult(string folder);

        /// <summary>
        /// Save results Steelworld of design sections.
        /// </summary>
        /// <param name="folder">Folder where save results</param>
        /// <returns>True if save results is ok, false otherwise</returns>
        bool SaveSteelworldResult(string folder);

        /// <summary>
        /// Save results Waler for design sections.
        /// </summary>
        /// <param name="folder">Folder where save results</param>
        /// <returns>True if save results is ok, false otherwise</returns>
        bool SaveWalerTrussResult(string folder);

        /// <summary>
        /// Save results Tieback for design sections.
        /// </summary>
        /// <param name="folder">Folder where save results</param>
        /// <returns>True if save results is ok, false otherwise</returns>
        bool SaveTiebackResult(string folder);
        
        /// <summary>
        /// Load results from folder.
        /// </summary>
        /// <param name="folder">Folder where load results</param>
        /// <param name="subfolder">Subfolder where load results</param>
        /// <returns>True if load results is ok, false otherwise</returns>
        bool LoadResult(string folder, string subfolder);

        /// <summary>
        /// Notify if exists results CAVER in the project.
        /// </summary>
        void NotifyLoadedCaverResults(DesignSection analysedDesignSection);

        /// <summary>
        /// Notify if exists results CAVER for Waler in the project.
        /// </summary>
        void NotifyLoadedWalerCaverResults(DesignSection analysedDesignSection);

        /// <summary>
        /// Notify if exists results Steelworld in the project.
        /// </summary>
        void NotifyLoadedSteelworldResults(DesignSection analysedDesignSection);

        /// <summary>
        /// Notify if exists results Waler in the project.
        /// </summary>
        void NotifyLoadedWalerTrussResults(DesignSection analysedDesignSection);

        /// <summary>
        /// Notify if exists results Tieback in the project.
        /// </summary>
        void NotifyLoadedTiebackResults(DesignSection analysedDesignSection);

        /// <summary>
        /// Notify if exists results verification in the project.
        /// </summary>
        void NotifyLoadedVerificationResults(DesignSection analysedDesignSection);

        /// <summary>
        /// Checking if some design section in project has results CAVER.
        /// </summary>
        /// <returns>True if some design section in project has results CAVER, false otherwise</returns>
        bool ArePresentCaverResultsInProject();

        /// <summary>
        /// Checking if some design section in project has results Steelworld.
        /// </summary>
        /// <returns>True if some design section in project has results Steelworld, false otherwise</returns>
        bool ArePresentSteelworldResultsInProject();

        /// <summary>
        /// Get message stirrups for element type in message reinforcement window.
        /// </summary>
        /// <param name="designSectionId">Id of design section</param>
        /// <param name="designAssumptionId">Id of design assumption</param>
        /// <returns>Message stirrups</returns>
        string StirrupsMessage(int designSectionId, int designAssumptionId);
            
        /// <summary>
        /// Get message stirrups for beam type in message reinforcement window.
        /// </summary>
        /// <param name="designSectionId">Id of design section</param>
        /// <param name="designAssumptionId">Id of design assumption</param>
        /// <returns>Message stirrups</returns>
        List<string> StirrupsMessages(int designSectionId, int designAssumptionId);
    }

    /// <summary>
    /// Names the nodal displacement series along Y and Z. Each axis has four members: the plain
    /// value, its slave-node variant, and the maximum of each. A switch that handles one axis needs
    /// the same four cases for the other.
    /// </summary>
    public enum NodaldisplacementsEnum
    {
        /// <summary>
        /// The order of members sets their numeric values from 0 to 7. Reordering them or inserting
        /// a member changes the value of every member after that point.
        /// </summary>
        Y_DISPLACEMENT,
        Y_SLAVE_DISPLACEMENT,
        MAX_Y_DISPLACEMENT,
        MAX_Y_SLAVE_DISPLACEMENT,
        Z_DISPLACEMENT,
        Z_SLAVE_DISPLACEMENT,
        MAX_Z_DISPLACEMENT,
        MAX_Z_SLAVE_DISPLACEMENT
    }
}
