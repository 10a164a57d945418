using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Rakers follow the same pattern as the other supports: a stage independent object plus per
    /// stage data.
    /// </summary>
    public interface IRakerService
    {
       
        /// <summary>
        /// Adds a new raker to the model
        /// </summary>
        void AddRaker(Raker raker);

        /// <summary>
        /// Deletes a raker from the model
        /// </summary>
        void DeleteRaker(Raker raker);

        /// <summary>
        /// Retrieves a raker by id
        /// </summary>
        Raker GetRakerById(int id);

        /// <summary>
        /// Retrieves the list of all rakers in the project
        /// </summary>
        List<Raker> GetAllRakersInProject();

        /// <summary>
        /// Retrieves the list of rakers active in a specific stage
        /// </summary>
        List<Raker> GetAllRakersByStage(Stage stage);


        /// <summary>
        /// Creates a raker with default parameters
        /// </summary>
        Raker CreateDefaultRaker(Wall wall);


        /// <summary>
        /// When register_action is false, the details are added without being recorded as a user
        /// action.
        /// </summary>
        List<Leader> AddDetails(Raker raker, bool register_action = true);
        /// <summary>
        /// Resets one leader of the raker; the leader is expected to belong to that raker.
        /// </summary>
        void ResetLeader(Raker raker, Leader l);
        /// <summary>
        /// Same as ResetLeader, but acts on the leader's mid point.
        /// </summary>
        void ResetLeaderMidPoint(Raker raker, Leader l); 

        /// <summary>
        /// Modifies a raker 
        /// </summary>
        void ModifyRaker(Raker raker);

        /// <summary>
        /// Replaces the raker's per stage data with the given map, one entry per stage.
        /// </summary>
        void ModifyRakerStageDependentData(Raker raker, Dictionary<Stage, RakerStageDependentData> data);
        /// <summary>
        /// Catalogue of sections available to rakers; GetRakerSectionById looks up an entry in it.
        /// </summary>
        List<GeneralSection> GetRakerSections();
        GeneralSection GetRakerSectionById(int id);

        void CreateRakerStageDependentData(Stage stage, Raker raker);

        /// <summary>
        /// Tells whether the raker is active in the given stage.
        /// </summary>
        bool GetActiveValueOfRakerByStage(Stage stage, Raker raker);

        /// <summary>
        /// Takes no stage, so it acts on the per stage data of the whole raker.
        /// </summary>
        void DeleteRakerStageDependentData(Raker raker);
    }
}
