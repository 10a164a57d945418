using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Springs keep a stage independent definition plus separate data for each stage.
    /// </summary>
    public interface ISpringService
    {

        /// <summary>
        /// Adds a new spring to the model
        /// </summary>
        void AddSpring(Spring spring);

        /// <summary>
        /// Deletes a spring from the model
        /// </summary>
        void DeleteSpring(Spring spring);

        /// <summary>
        /// Retrieves a spring by id
        /// </summary>
        Spring GetSpringById(int id);

        /// <summary>
        /// Retrieves the list of all springs in the project
        /// </summary>
        List<Spring> GetAllSpringsInProject();

        /// <summary>
        /// Retrieves the list of springs active in a specific stage
        /// </summary>
        List<Spring> GetAllSpringsByStage(Stage stage);

        /// <summary>
        /// Tells whether the spring is active in the given stage.
        /// </summary>
        bool GetActiveValueOfSpringByStage(Stage stage, Spring spring);
        /// <summary>
        /// Creates a spring with default parameters
        /// </summary>
        Spring CreateDefaultSpring(Wall wall);
        /// <summary>
        /// Resets one leader of the spring.
        /// </summary>
        void ResetLeader(Spring spring, Leader l);
        /// <summary>
        /// When register_action is false, the details are added without being recorded as a user
        /// action.
        /// </summary>
        List<Leader> AddDetails(Spring spring, bool register_action = true);

        /// <summary>
        /// Modifies a spring 
        /// </summary>
        void ModifySpring(Spring spring);


        /// <summary>
        /// Replaces the spring's per stage data with the given map, one entry per stage.
        /// </summary>
        void ModifySpringStageDependentData(Spring spring, Dictionary<Stage, SpringStageDependentData> data);

        /// <summary>
        /// Adds a new spring stage dependent data 
        /// </summary>
        void CreateSpringStageDependentData(Stage stage, Spring spring);

        /// <summary>
        /// Deletes a spring stage dependent data
        /// </summary>
        void DeleteSpringStageDependentData(Spring spring);

       
    }
}
