/*
 * Declares the contract for managing combined wall elements. It covers adding and deleting them,
 * and looking them up by id, wall, design section, stage or longitudinal reinforcement id. It also
 * builds a default element from a Wall and edits both the element and its per-stage data.
 * Stage-dependent data is created one Stage at a time but deleted for a whole element. A separate
 * group of members reads and replaces the list of CombinedWallSection objects.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    public interface ICombinedWallElementService
    {
        void AddCombinedWallElement(CombinedWallElement combinedWallElement);

        void DeleteCombinedWallElement(CombinedWallElement combinedWallElement);

        CombinedWallElement GetCombinedWallElementById(int id);

        List<CombinedWallElement> GetAllCombinedWallElementsInProject();

        List<CombinedWallElement> GetAllCombinedWallElementsByDesignSection(DesignSection ds);

        CombinedWallElement CreateDefaultCombinedWallElement(Wall wall);

        void ResetLeader(CombinedWallElement cwallElement, Leader l);

        /// <summary>
        /// Callers that omit register_action pass true; the result is a list of Leader objects.
        /// </summary>
        List<Leader> AddDetails(CombinedWallElement cwallElement, bool register_action = true);

        void ModifyCombinedWallElement(CombinedWallElement wallElement);

        /// <summary>
        /// This overload names the element by integer id and passes each new value separately,
        /// including the zmin and zmax bounds as PhysicalLength. The overload above takes a whole
        /// element instead.
        /// </summary>
        void ModifyCombinedWallElement(int wallElementId, string name, PhysicalLength zmin, PhysicalLength zmax, CombinedWallSection section, bool isConnectedToSlaveNode);

        void ModifyCombinedWallElementStageDependentData(CombinedWallElement wallElement, Dictionary<Stage, CombinedWallElementStageDependentData> data);

        List<CombinedWallElement> GetAllCombinedWallElementsByStage(Stage stage);

        bool GetActiveValueOfCombinedWallElementsByStage(Stage stage, CombinedWallElement combinedWallElement);

        List<CombinedWallSection> GetCombinedWallSections();

        CombinedWallSection GetCombinedWallSectionById(int id);

        void SetCombinedWallSections(List<CombinedWallSection> combinedWallSections);

        /// <summary>
        /// Returns a single element for a wall id, while the member below returns a list for the
        /// same kind of id.
        /// </summary>
        CombinedWallElement GetCombinedWallElementByWallId(int id);

        List<CombinedWallElement> GetCombinedWallElementsByWallId(int id);

        CombinedWallElement GetCombinedWallElementByLongitudinalReinforcementId(int id);

        bool ArePresentCombinedWallElementByWallIdAndDSId(DesignSection designSection, int wallId);

        bool ExistSlaveElements(DesignSection designSection, Wall wall);

        void CreateCombinedWallElementStageDependentData(Stage stage, CombinedWallElement combinedWallElement);

        void DeleteCombinedWallElementStageDependentData(CombinedWallElement combinedWallElement);
    }
}
