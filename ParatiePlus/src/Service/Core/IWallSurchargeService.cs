using System.Collections.Generic;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Service contract for surcharges applied to a wall.
    /// </summary>
    public interface IWallSurchargeService
    {
        void AddWallSurcharge(WallSurcharge wallSurcharge);

        void DeleteWallSurcharge(WallSurcharge wallSurcharge);

        WallSurcharge GetWallSurchargeById(int id);

        /// <summary>
        /// Return a list with all the WallSurcharges in the project
        /// </summary>
        List<WallSurcharge> GetAllWallSurchargesInProject();

        /// <summary>
        /// Return all the WallSurchage in a specific Stage
        /// </summary>
        List<WallSurcharge> GetAllWallSurchargesByStage(Stage stage);

        /// <summary>
        /// Return a value showing if the WallSurchage is Active or not in a specific stage
        /// </summary>
        bool GetActiveValueOfWallSurchargeByStage(Stage stage, WallSurcharge wallSurcharge);

        /// <summary>
        /// The default surcharge is built for the given wall.
        /// </summary>
        WallSurcharge CreateDefaultWallSurcharge(Wall wall);

        /// <summary>
        /// Updates the shared definition of the surcharge. Values that vary by stage go through
        /// ModifyWallSurchargeStageDependentData.
        /// </summary>
        void ModifyWallSurcharge(WallSurcharge wallSurcharge);

        void ModifyWallSurchargeStageDependentData(WallSurcharge wallSurcharge, Dictionary<Stage, WallSurchargeStageDependentData> data);

        void CreateWallSurchargeStageDependentData(Stage stage, WallSurcharge wallSurcharge);

        void DeleteWallSurchargeStageDependentData(WallSurcharge wallSurcharge);

        /// <summary>
        /// The return type is nullable, so callers must handle a surcharge that belongs to no
        /// design section.
        /// </summary>
        DesignSection? GetDesignSectionByWallSurcharge(WallSurcharge wallSurcharge);
    }
}
