/*
 * Declares the contract for fixed supports: adding, deleting, fetching by id, and listing all of
 * them or those of a Stage. It also reports whether a support is active in a given stage, builds a
 * default one from a Wall, and edits a support or its per-stage data.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    public interface IFixedSupportService
    {
        void AddFixedSupport(FixedSupport fixedSupport);

        void DeleteFixedSupport(FixedSupport fixedSupport);

        FixedSupport GetFixedSupportById(int id);

        List<FixedSupport> GetAllFixedSupportsInProject();

        List<FixedSupport> GetAllFixedSupportsByStage(Stage stage);

        bool GetActiveValueOfFixedSupportByStage(Stage stage, FixedSupport fixedSupport);

        FixedSupport CreateDefaultFixedSupport(Wall wall);

        void ModifyFixedSupport(FixedSupport fixedSupport);

        /// <summary>
        /// Per-stage data is passed as a dictionary keyed by Stage.
        /// </summary>
        void ModifyFixedSupportStageDependentData(FixedSupport fixedSupport, Dictionary<Stage, FixedSupportStageDependentData> data);
        void CreateFixedSupportStageDependentData(Stage stage, FixedSupport fixedSupport);
        void DeleteFixedSupportStageDependentData(FixedSupport fixedSupport);
    }
}
