using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Prescribed conditions keep a stage independent definition plus separate data for each stage.
    /// </summary>
    public interface IPrescribedConditionService
    {
       
        /// <summary>
        /// Adds a new prescribed condition to the model
        /// </summary>
        void AddPrescribedCondition(PrescribedCondition prescribedCondition);
        
        /// <summary>
        /// Deletes a prescribed condition from the model
        /// </summary>
        void DeletePrescribedCondition(PrescribedCondition prescribedCondition);
        
        /// <summary>
        /// Retrieves a prescribed condition by id
        /// </summary>
        PrescribedCondition GetPrescribedConditionById(int id);

        /// <summary>
        /// Retrieves the list of all PrescribedCondition in the project
        /// </summary>
        List<PrescribedCondition> GetAllPrescribedConditionsInProject();

        /// <summary>
        /// Retrieves the list of PrescribedCondition active in a specific stage
        /// </summary>
        List<PrescribedCondition> GetAllPrescribedConditionsByStage(Stage stage);


        /// <summary>
        /// Creates a PrescribedCondition with default parameters
        /// </summary>
        PrescribedCondition CreateDefaultPrescribedCondition(Wall wall);

        /// <summary>
        /// Modifies a PrescribedCondition
        /// </summary>
        void ModifyPrescribedCondition(PrescribedCondition prescribedCondition);

        /// <summary>
        /// Replaces the per stage data with the given map, one entry per stage.
        /// </summary>
        void ModifyPrescribedConditionStageDependentData(PrescribedCondition prescribedCondition, Dictionary<Stage, PrescribedConditionStageDependentData> data);

        /// <summary>
        /// Creates the data of one prescribed condition for a single stage.
        /// </summary>
        void CreatePrescribedConditionStageDependentData(Stage stage, PrescribedCondition prescribedCondition);
       
        /// <summary>
        /// Takes no stage, so it acts on the per stage data of the whole condition.
        /// </summary>
        void DeletePrescribedConditionStageDependentData(PrescribedCondition prescribedCondition);

        /// <summary>
        /// Finds the design section owning the condition, for callers that hold only the condition.
        /// </summary>
        DesignSection GetDesignSectionByPrescribedCondition(PrescribedCondition prescribedCondition);



    }
}
