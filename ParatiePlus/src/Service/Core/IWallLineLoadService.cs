using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Service contract for line loads applied to a wall.
    /// </summary>
    public interface IWallLineLoadService
    {
        void AddWallLineLoad(WallLineLoad wallLineLoad);

        void DeleteWallLineLoad(WallLineLoad wallLineLoad);

        WallLineLoad GetWallLineLoadById(int id);

        /// <summary>
        /// Return a list with all the WallLineLoad in the project
        /// </summary>
        List<WallLineLoad> GetAllWallLineLoadsInProject();

        /// <summary>
        /// Return all the WallLineLoad in a specific Stage
        /// </summary>
        List<WallLineLoad> GetAllWallLineLoadsByStage(Stage stage);

        /// <summary>
        /// Return a value showing if a WallLineLoad is Active or not in a specific stage
        /// </summary>
        bool GetActiveValueOfWallLineLoadByStage(Stage stage, WallLineLoad wallLineLoad);

        /// <summary>
        /// The default line load is built for the given wall.
        /// </summary>
        WallLineLoad CreateDefaultWallLineLoad(Wall wall);

        /// <summary>
        /// Updates the shared definition of the load. Values that vary by stage go through
        /// ModifyWallLineLoadStageDependentData.
        /// </summary>
        void ModifyWallLineLoad(WallLineLoad wallLineLoad);

        void ModifyWallLineLoadStageDependentData(WallLineLoad wallLineLoad, Dictionary<Stage, WallLineLoadStageDependentData> data);

        void CreateWallLineLoadStageDependentData(Stage stage, WallLineLoad wallLineLoad);

        void DeleteWallLineLoadStageDependentData(WallLineLoad wallLineLoad);

        /// <summary>
        /// The return type is nullable, so callers must handle a load that belongs to no design
        /// section.
        /// </summary>
        DesignSection? GetDesignSectionByWallLineLoad(WallLineLoad wallLineLoad);
    }
}
