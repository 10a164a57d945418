/*
 * Declares the surface line load operations: adding a load under a design section, querying by id,
 * stage or whole project, default creation and editing, and creating, modifying and deleting each
 * load's per-stage data.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Core
{
    public interface ISurfaceLineLoadService
    {
        void AddSurfaceLineLoad(SurfaceLineLoad surfaceLineLoad, DesignSection designSection);

        void DeleteSurfaceLineLoad(SurfaceLineLoad surfaceLineLoad);

        SurfaceLineLoad GetSurfaceLineLoadById(int id);

        List<SurfaceLineLoad> GetAllSurfaceLineLoadsInProject();

        List<SurfaceLineLoad> GetAllSurfaceLineLoadsByStage(Stage stage);

        SurfaceLineLoad CreateDefaultSurfaceLineLoad();

        void ModifySurfaceLineLoad(SurfaceLineLoad surfaceLineLoad);

        void ModifySurfaceLineLoadStageDependentData(SurfaceLineLoad surfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData> data);

        void CreateSurfaceLineLoadStageDependentData(Stage stage, SurfaceLineLoad surfaceLineLoad);

        void DeleteSurfaceLineLoadStageDependentData(SurfaceLineLoad surfaceLineLoad);

        /// <summary>
        /// Returns a nullable DesignSection, so callers must handle the case where no section is
        /// found for the load.
        /// </summary>
        DesignSection? GetDesignSectionBySurfaceLineLoad(SurfaceLineLoad surfaceLineLoad);
    }
}
