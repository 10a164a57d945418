/*
 * Declares the operations on a stage's water. Elevations are read and written at four positions
 * (left, middle-left, middle-right, right) for each Stage, and the bottom Z-balance can be read on
 * each side. Water line parts are found from a Water, and water, water line or part ids resolve
 * back to a Stage. Create, add, modify and delete members are also declared for flux,
 * pressure-inspector and piping-inspector viewports, each tied to a Stage.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core
{
    public interface IWaterLineService
    {
        Water GetWaterByWaterLinePartId(int id);
        PhysicalLength GetElevationLeft(Stage stage);
        PhysicalLength GetElevationMiddleLeft(Stage stage);
        PhysicalLength GetElevationMiddleRight(Stage stage);
        PhysicalLength GetElevationRight(Stage stage);
        /// <summary>
        /// Only the two bottom Z-balance values are exposed, and only as getters; unlike the four
        /// elevations they have no Set counterpart.
        /// </summary>
        PhysicalLength GetZBalanceLeftBottom(Stage stage);
        PhysicalLength GetZBalanceRightBottom(Stage stage);
        WaterLinePart GetWaterLinePartLeftByWater(Water water);
        WaterLinePart GetWaterLinePartRightByWater(Water water);
        /// <summary>
        /// Parts have three middle lookups (Middle, MiddleLeft, MiddleRight), while elevations have
        /// only MiddleLeft and MiddleRight.
        /// </summary>
        WaterLinePart GetWaterLinePartMiddleByWater(Water water);
        WaterLinePart GetWaterLinePartMiddleLeftByWater(Water water);
        WaterLinePart GetWaterLinePartMiddleRightByWater(Water water);
        void SetElevationLeft(Stage stage, PhysicalLength newElevation);
        void SetElevationMiddleLeft(Stage stage, PhysicalLength newElevation);
        void SetElevationMiddleRight(Stage stage, PhysicalLength newElevation);
        void SetElevationRight(Stage stage, PhysicalLength newElevation);
        Stage GetStageByWaterId(int id);
        Stage GetStageByWaterLineId(int id);
        Stage GetStageByWaterLinePartId(int id);
        void ModifyWater(Stage stage, Water water);
        #region Viewport
        //Flux
        ViewPort CreateDefaultFluxViewPort(Stage stage);
        void AddFluxViewPort(Stage stage, ViewPort viewPort);
        void ModifyFluxViewPort(Stage stage, ViewPort viewPort);
        void DeleteFluxViewPort(Stage stage, ViewPort viewPort);
        //Pressure Inspector
        ViewPort CreateDefaultPressureInspector(Stage stage, PointXZ point);
        void AddPressureInspector(Stage stage, ViewPort viewPort);
        void ModifyPressureInspector(Stage stage, ViewPort viewPort);
        void DeletePressureInspector(Stage stage, ViewPort viewPort);
        //Piping Inspector
        ViewPort CreateDefaultPipingInspector(Stage stage);
        void AddPipingInspector(Stage stage, ViewPort viewPort);
        void ModifyPipingInspector(Stage stage, ViewPort viewPort);
        void DeletePipingInspector(Stage stage, ViewPort viewPort);
        #endregion
        bool IsWaterLinePartLining(WaterLinePart waterLinePart, Stage stage);
        void RecalculateAfterDesignSectionModify(DesignSection designSection, Stage stage);
    }
}
