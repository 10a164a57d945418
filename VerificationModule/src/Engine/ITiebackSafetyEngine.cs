/*
 * Declares the tieback safety run: wire results nested by tieback, design assumption and stage,
 * with one output file per integer key.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using ParatieAnalysis.Service;
using ParatieAnalysis.Output;

namespace VerificationModule.Engine
{
    public interface ITiebackSafetyEngine
    {
        void Execute(Project project, DesignSection designSection, Dictionary<TieBack, Dictionary<DesignAssumption, Dictionary<Stage, ParatieWireResultService>>> paratieWireResultsByDA, bool emptyTemporaryFolder = false);
        DesignSection CurrentDesignSection { get; set; }
        /// <summary>
        /// TiebackSafetyEngine keys this by design assumption Id.
        /// </summary>
        Dictionary<int, string> OutputFileName { get; set; }
    }
}
