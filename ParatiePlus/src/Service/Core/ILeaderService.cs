/*
 * Declares the contract for leaders within stages: adding, modifying and removing a leader in a
 * Stage, and deleting one from a DesignSection. It also gathers a model object's leaders in a
 * dictionary keyed by Stage.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    public interface ILeaderService
    {
        void AddLeaderToStage(Stage stage, Leader leader);

        void ModifyLeaderInStage(Stage stage, Leader leader);

        void RemoveLeaderFromStage(Stage stage, Leader leader);

        void DeleteLeader(DesignSection designSection, Leader leader);

        Dictionary<Stage, List<Leader>> GetLeadersForModelObject(DesignSection designSection, BaseModelObject modelObject);
    }
}
