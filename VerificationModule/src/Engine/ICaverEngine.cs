/*
 * Declares an engine contract for verifying one design section. Execute takes beam and wall result
 * services. ExecuteWaler takes waler element results. The properties expose output and domain file
 * names, section-to-name mappings, paratia and waler lists, and elements grouped by section. The
 * emptyTemporaryFolder flag on both runs lets the caller ask for the working folder to be cleared
 * first.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatieAnalysis.Service;
using VerificationModule.Input;
using VerificationModule.Utils;

namespace VerificationModule.Engine
{
    public interface ICaverEngine
    {
        void Execute(Project project, DesignSection designSection, ParatieBeamResultService paratieBeamResultService, ParatieCwallResultService paratieCwallResultService, bool emptyTemporaryFolder);
        void Abort();
        /// <summary>
        /// The waler run has its own output and domain file names, declared below alongside the
        /// main ones.
        /// </summary>
        void ExecuteWaler(Project project, DesignSection designSection, List<ParatieElementResults> walerResultList, bool emptyTemporaryFolder);

        string OutputFileName { get; set; }
        string OutputFileNameForWaler { get; set; }
        string DomainFileName { get; set; }
        string DomainFileNameForWaler { get; set; }
        /// <summary>
        /// These two names are methods rather than properties, so an implementation can compute
        /// them instead of storing them.
        /// </summary>
        string getXmlFileName();
        string getXmlDomainFileName();
        DesignSection CurrentDesignSection { get; set; }
        Dictionary<string, string> ParatiaSectionMapping { get; set; }
        Dictionary<string, string> WalerSectionMapping { get; set; }
        List<Paratia> ParatiaList { get; set; }
        List<WalerForVerification> WalerList { get; set; }
        Dictionary<string, List<BaseStructuralElement>> ElementsBySection { get; set; }

    }
}
