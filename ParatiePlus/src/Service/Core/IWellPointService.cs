/*
 * Declares the well point operations: creating a default for a Stage, adding one to a stage,
 * modifying, deleting and fetching by id, listing for the project or for one stage, and finding a
 * point's Stage from its id.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    public interface IWellPointService
    {
        void AddWellPoint(WellPoint wellPoint, Stage stage);
        void DeleteWellPoint(WellPoint wellPoint);
        WellPoint GetWellPointById(int id);
        List<WellPoint> GetAllWellPointsInProject();
        List<WellPoint> GetAllWellPointsByStage(Stage stage);
        WellPoint CreateDefaultWellPoint(Stage stage);
        void ModifyWellPoint(WellPoint wellPoint);
        Stage GetStageByWellPointId(int id);
    }
}
