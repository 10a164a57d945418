using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Slip restraints keep a stage independent definition plus separate data for each stage.
    /// </summary>
    public interface ISlipRestraintService
    {
       
        /// <summary>
        /// Adds a new slip restraint to the model
        /// </summary>
        void AddSlipRestraint(SlipRestraint slipRestraint);

        /// <summary>
        /// Deletes a slip restraint from the model
        /// </summary>
        void DeleteSlipRestraint(SlipRestraint slipRestraint);

        /// <summary>
        /// Retrieves a slip restraint by id
        /// </summary>
        SlipRestraint GetSlipRestraintById(int id);

        /// <summary>
        /// Retrieves the list of all SlipRestraints  in the project
        /// </summary>
        List<SlipRestraint> GetAllSlipRestraintsInProject();

        /// <summary>
        /// Retrieves the list of SlipRestraint active in a specific stage
        /// </summary>
        List<SlipRestraint> GetAllSlipRestraintsByStage(Stage stage);

        /// <summary>
        /// Tells whether the slip restraint is active in the given stage.
        /// </summary>
        bool GetActiveValueOfSlipRestraintByStage(Stage stage, SlipRestraint slipRestraint);
        /// <summary>
        /// Creates a SlipRestraint with default parameters
        /// </summary>
        SlipRestraint CreateDefaultSlipRestraint(Wall wall);
        /// <summary>
        /// When register_action is false, the details are added without being recorded as a user
        /// action.
        /// </summary>
        List<Leader> AddDetails(SlipRestraint cslip, bool register_action = true);
        /// <summary>
        /// Resets one leader of the slip restraint.
        /// </summary>
        void ResetLeader(SlipRestraint cslip, Leader l); 
        /// <summary>
        /// Modifies a SlipRestraint 
        /// </summary>
        void ModifySlipRestraint(SlipRestraint slipRestraint);


        /// <summary>
        /// Replaces the slip restraint's per stage data with the given map, one entry per stage.
        /// </summary>
        void ModifySlipRestraintStageDependentData(SlipRestraint slipRestraint, Dictionary<Stage, SlipRestraintStageDependentData> data);

      


        /// <summary>
        /// Adds a new slipRestraint stage dependent data 
        /// </summary>
        void CreateSlipRestraintStageDependentData(Stage stage, SlipRestraint slipRestraint);

        /// <summary>
        /// Deletes a slipRestraint stage dependent data
        /// </summary>
        void DeleteSlipRestraintStageDependentData(SlipRestraint slipRestraint);

    }
}
