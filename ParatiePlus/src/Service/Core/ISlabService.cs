using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Slabs span between two walls, hence two walls for the default slab.
    /// </summary>
    public interface ISlabService
    {
       
        /// <summary>
        /// Adds a new slab to the model
        /// </summary>
        void AddSlab(Slab slab);

        /// <summary>
        /// Deletes a slab from the model
        /// </summary>
        void DeleteSlab(Slab slab);

        /// <summary>
        /// Retrieves a slab by id
        /// </summary>
        Slab GetSlabById(int id);

        /// <summary>
        /// Retrieves the list of all slabs in the project
        /// </summary>
        List<Slab> GetAllSlabsInProject();

        /// <summary>
        /// Retrieves the list of slabs active in a specific stage
        /// </summary>
        List<Slab> GetAllSlabsByStage(Stage stage);

        /// <summary>
        /// Tells whether the slab is active in the given stage.
        /// </summary>
        bool GetActiveValueOfSlabByStage(Stage stage, Slab slab);
        /// <summary>
        /// Creates a slab with default parameters
        /// </summary>
        Slab CreateDefaultSlab(Wall leftWall, Wall rightWall);
        /// <summary>
        /// When register_action is false, the details are added without being recorded as a user
        /// action.
        /// </summary>
        List<Leader> AddDetails(Slab slab, bool register_action = true);
        /// <summary>
        /// Resets one leader of the slab.
        /// </summary>
        void ResetLeader(Slab slab, Leader l); 

        /// <summary>
        /// Modifies a slab 
        /// </summary>
        void ModifySlab(Slab slab);

        
        /// <summary>
        /// Replaces the slab's per stage data with the given map, one entry per stage.
        /// </summary>
        void ModifySlabStageDependentData(Slab slab, Dictionary<Stage, SlabStageDependentData> data);

        /// <summary>
        /// Catalogue of sections available to slabs.
        /// </summary>
        List<GeneralSection> GetSlabSections();

        /// <summary>
        /// Retrieves a slab section by id
        /// </summary>
        GeneralSection GetSlabSectionById(int id);

        /// <summary>
        /// Adds a new slab stage dependent data 
        /// </summary>
        void CreateSlabStageDependentData(Stage stage, Slab slab);

        /// <summary>
        /// Deletes a slab stage dependent data
        /// </summary>
        void DeleteSlabStageDependentData(Slab slab);

        /// <summary>
        /// Checks if it is possible to add a slab in a specific stage
        /// </summary>
        /// <param name="stage"></param>
        /// <returns>true if it is possible to add a slab, false otherwise </returns>
        bool CheckCanAddSlabByStage(Stage stage);
    }
}
