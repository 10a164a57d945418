/*
 * Records an edit to one surface line load and its per-stage data as an undoable action. The
 * constructor snapshots the load's current state from the service as the old value and clones the
 * caller's transfer objects as the new value. ExecuteCore and UnExecuteCore build a model object
 * from one snapshot, write it, then write its stage-dependent data through the same service.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;

namespace ParatiePlus.Command
{
    public class ModifySurfaceLineLoadTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifySurfaceLineLoadTOAction));
        
        private SurfaceLineLoadTO newSurfaceLineLoadTO;
        private SurfaceLineLoadTO oldSurfaceLineLoadTO;
        private StageSurfaceLineLoadDependentDataTO newStageDependentData;
        private StageSurfaceLineLoadDependentDataTO oldStageDependentData;

        public ModifySurfaceLineLoadTOAction(SurfaceLineLoadTO surfaceLineLoadTO, StageSurfaceLineLoadDependentDataTO stageDependentData)
        {
            // Set to -1 rather than to a stage id; the core methods here never read StageId.
            StageId = -1;
            
            // The model is read before anything changes, so the old snapshots reflect the load as
            // it was when the action was built.
            SurfaceLineLoad surfaceLineLoad = ServiceLocator.SurfaceLineLoadService.GetSurfaceLineLoadById(surfaceLineLoadTO.Id);
            
            oldSurfaceLineLoadTO = SurfaceLineLoadTO.CreateTO(surfaceLineLoad);
            newSurfaceLineLoadTO = SurfaceLineLoadTO.Clone(surfaceLineLoadTO);

            // The old per-stage data is read from the model object, while the new set arrives as a
            // separate argument, so either half can differ on its own.
            oldStageDependentData = StageSurfaceLineLoadDependentDataTO.CreateTO(surfaceLineLoad);
            newStageDependentData = StageSurfaceLineLoadDependentDataTO.Clone(stageDependentData);

            Name = "ModifySurfaceLineLoadTOAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            // Returns false only when the load and its per-stage data are both unchanged by
            // content.
            if (oldSurfaceLineLoadTO.EqualsByContent(newSurfaceLineLoadTO) && newStageDependentData.EqualsByContent(oldStageDependentData))
                return false;
            else
                return true;
        }

        protected override void ExecuteCore()
        {
            SurfaceLineLoad surfaceLineLoad = SurfaceLineLoadTO.CreateMO(newSurfaceLineLoadTO);
            ServiceLocator.SurfaceLineLoadService.ModifySurfaceLineLoad(surfaceLineLoad);
            // The stage data is written after the load itself. CreateMO's result is indexed by the
            // load just built to pick out that load's stage entries.
            ServiceLocator.SurfaceLineLoadService.ModifySurfaceLineLoadStageDependentData(surfaceLineLoad, StageSurfaceLineLoadDependentDataTO.CreateMO(newStageDependentData)[surfaceLineLoad]);
        }

        protected override void UnExecuteCore()
        {
            SurfaceLineLoad surfaceLineLoad = SurfaceLineLoadTO.CreateMO(oldSurfaceLineLoadTO);
            ServiceLocator.SurfaceLineLoadService.ModifySurfaceLineLoad(surfaceLineLoad);
            ServiceLocator.SurfaceLineLoadService.ModifySurfaceLineLoadStageDependentData(surfaceLineLoad, StageSurfaceLineLoadDependentDataTO.CreateMO(oldStageDependentData)[surfaceLineLoad]);
        }
    }

}
