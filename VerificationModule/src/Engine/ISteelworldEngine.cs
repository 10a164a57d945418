/*
 * Declares an engine contract with two runs. Execute works from beam and wall result services.
 * ExecuteWalerAndTruss works from waler and truss result lists, and its output name is kept
 * separate from the main one.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatieAnalysis.Service;
using VerificationModule.Input;

namespace VerificationModule.Engine
{
    public interface ISteelworldEngine
    {
        void Execute(Project project, DesignSection designSection, ParatieBeamResultService paratieBeamResultService, ParatieCwallResultService paratieCwallResultService, bool emptyTemporaryFolder); 
        
        /// <summary>
        /// Waler and truss results come together in one call, while ICaverEngine has a waler-only
        /// call.
        /// </summary>
        void ExecuteWalerAndTruss(Project project, DesignSection designSection, List<ParatieElementResults> walerResultList, List<ParatieElementResults> trussResultList, bool emptyTemporaryFolder); 
        
        void Abort();
        string OutputFileName { get; set; }
        string OutputFileNameWalerTruss { get; set; }
        DesignSection CurrentDesignSection { get; set; }
        List<Paratia> ParatiaList { get; set; }
        List<WalerForVerification> WalerList { get; set; }
        List<TrussForVerification> TrussList { get; set; }

    }
}
