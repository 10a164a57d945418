/*
 * Records an edit to one surface surcharge and its per-stage data as an undoable action. At
 * construction the current surcharge is read from its service and turned into the old snapshots,
 * and the caller's transfer objects are cloned as the new ones. Execute applies the new pair and
 * undo the old pair, each time writing the surcharge first and its stage-dependent data second.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;

namespace ParatiePlus.Command
{
    public class ModifySurfaceSurchargeTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifySurfaceSurchargeTOAction));
        
        private SurfaceSurchargeTO newSurfaceSurchargeTO;
        private SurfaceSurchargeTO oldSurfaceSurchargeTO;
        private StageSurfaceSurchargeDependentDataTO newStageDependentData;
        private StageSurfaceSurchargeDependentDataTO oldStageDependentData;

        public ModifySurfaceSurchargeTOAction(SurfaceSurchargeTO surfaceSurchargeTO, StageSurfaceSurchargeDependentDataTO stageDependentData)
        {
            // Set to -1 rather than to a stage id; nothing in this class reads StageId back.
            StageId = -1;
            
            // The lookup happens before any change is applied, so the old snapshots hold the model
            // values as they were at construction.
            SurfaceSurcharge surfaceSurcharge = ServiceLocator.SurfaceSurchargeService.GetSurfaceSurchargeById(surfaceSurchargeTO.Id);
            
            oldSurfaceSurchargeTO = SurfaceSurchargeTO.CreateTO(surfaceSurcharge);
            newSurfaceSurchargeTO = SurfaceSurchargeTO.Clone(surfaceSurchargeTO);

            oldStageDependentData = StageSurfaceSurchargeDependentDataTO.CreateTO(surfaceSurcharge);
            // The new per-stage data comes as a separate argument and is cloned, so later edits to
            // the caller's object do not reach this action.
            newStageDependentData = StageSurfaceSurchargeDependentDataTO.Clone(stageDependentData);

            Name = "ModifySurfaceSurchargeTOAction";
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
            // A change is reported if either the surcharge or its per-stage data differs by
            // content.
            if (oldSurfaceSurchargeTO.EqualsByContent(newSurfaceSurchargeTO) && newStageDependentData.EqualsByContent(oldStageDependentData))
                return false;
            else
                return true;
        }

        protected override void ExecuteCore()
        {
            SurfaceSurcharge surfaceSurcharge = SurfaceSurchargeTO.CreateMO(newSurfaceSurchargeTO);
            ServiceLocator.SurfaceSurchargeService.ModifySurfaceSurcharge(surfaceSurcharge);
            // CreateMO's result is indexed by the surcharge just built from the snapshot, which
            // selects that surcharge's per-stage entries.
            ServiceLocator.SurfaceSurchargeService.ModifySurfaceSurchargeStageDependentData(surfaceSurcharge, StageSurfaceSurchargeDependentDataTO.CreateMO(newStageDependentData)[surfaceSurcharge]);
        }

        protected override void UnExecuteCore()
        {
            SurfaceSurcharge surfaceSurcharge = SurfaceSurchargeTO.CreateMO(oldSurfaceSurchargeTO);
            ServiceLocator.SurfaceSurchargeService.ModifySurfaceSurcharge(surfaceSurcharge);
            ServiceLocator.SurfaceSurchargeService.ModifySurfaceSurchargeStageDependentData(surfaceSurcharge, StageSurfaceSurchargeDependentDataTO.CreateMO(oldStageDependentData)[surfaceSurcharge]);
        }
    }

}
