using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Service contract for surcharges on the ground surface, scoped by design section and stage.
    /// </summary>
    public interface ISurfaceSurchargeService
    {
        void AddSurfaceSurcharge(SurfaceSurcharge surfaceSurcharge, DesignSection designSection);

        void DeleteSurfaceSurcharge(SurfaceSurcharge surfaceSurcharge);

        SurfaceSurcharge GetSurfaceSurchargeById(int id);

        /// <summary>
        /// Return a list with all the SurfaceSurcharge in the project
        /// </summary>
        List<SurfaceSurcharge> GetAllSurfaceSurchargesInProject();

        /// <summary>
        /// Return all the SurfaceSurcharge in a specific Stage
        /// </summary>
        List<SurfaceSurcharge> GetAllSurfaceSurchargesByStage(Stage stage);

        /// <summary>
        /// Return all the ACTIVE SurfaceSurcharge in a specific Stage
        /// </summary>
        List<SurfaceSurcharge> GetAllActiveSurfaceSurchargesByStage(Stage stage);

        /// <summary>
        /// Return a value showing if a SurfaceSurcharge is Active or not in a specific stage
        /// </summary>
        bool GetActiveValueOfSurfaceSurchargesByStage(Stage stage, SurfaceSurcharge SurfSurch);

        /// <summary>
        /// Return the lowest elevation between SurfaceSurcharge's number start and end.
        /// </summary>
        PointXZ Service_GetLowestToplineElevation(double xmin, double xmax, Stage stage);

        /// <summary>
        /// Calculate the elevation of the surcharge with an offset (Always on the UPHIL side).
        /// </summary>
        PhysicalLength CalculateTopElevation(SurfaceSurcharge surfaceSurarge);

        #region ServiceCreateSetDefaultValues

        /// <summary>
        /// Both parameters are optional. The wall defaults to null, and concentrated defaults to
        /// false, which gives a non-concentrated load.
        /// </summary>
        SurfaceSurcharge CreateDefaultSurfaceSurcharge(Wall? wall = default, bool concentrated = false);

        /// <summary>
        /// Takes both a wall and an existing surcharge.
        /// </summary>
        SurfaceSurcharge CreateBackUpSurfaceSurcharge(Wall wall, SurfaceSurcharge surfaceSurarge);

        /// <summary>
        /// Returns a boolean check on the surcharge's placement.
        /// </summary>
        bool VerifyLoadMonteValle(SurfaceSurcharge surfaceSurcharge);

        /// <summary>
        /// Returns nothing, so any result is written into the surcharge that is passed in.
        /// </summary>
        void DefinitionRightLimitPoint(SurfaceSurcharge surfaceSurcharge);

        /// <summary>
        /// Also returns nothing and works on the surcharge it is given.
        /// </summary>
        void DefinitionLimits(SurfaceSurcharge surfaceSurcharge);

        /// <summary>
        /// Picks one wall of the stage for the surcharge.
        /// </summary>
        Wall SelectCorrectWallforSurcharge(Stage stage, SurfaceSurcharge surfaceSurcharge);

        /// <summary>
        /// Checked against the loads of the given stage.
        /// </summary>
        bool VerifyDoubleLoad(Stage stage, SurfaceSurcharge surfaceSurcharge);
        #endregion

        /// <summary>
        /// Updates the shared definition of the surcharge. Values that vary by stage go through
        /// ModifySurfaceSurchargeStageDependentData instead.
        /// </summary>
        void ModifySurfaceSurcharge(SurfaceSurcharge surfaceSurcharge);

        void ModifySurfaceSurchargeStageDependentData(SurfaceSurcharge surfaceSurcharge, Dictionary<Stage, SurfaceSurchargeStageDependentData> data);

        void CreateSurfaceSurchargeStageDependentData(Stage stage, SurfaceSurcharge surfaceSurcharge);

        void DeleteSurfaceSurchargeStageDependentData(SurfaceSurcharge surfaceSurcharge);

        /// <summary>
        /// The return type is nullable, so callers must handle a surcharge that belongs to no
        /// design section.
        /// </summary>
        DesignSection? GetDesignSectionBySurfaceSurcharge(SurfaceSurcharge surfaceSurcharge);
    }
}
