/*
 * Edits one annular ring and its stage-dependent data as an action that can be undone. The
 * constructor reads the ring by id and records both its current state and its stage-dependent data
 * as old transfer objects. It then clones the given ones as the new state. Execute and undo each
 * build a model ring from the chosen transfer object and modify the ring. They then modify its
 * stage-dependent data with the entry for that ring, taken from the map that CreateMO returns.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyAnnularRingTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyAnnularRingTOAction));

        private AnnularRingTO newAnnularRingTO;
        private AnnularRingTO oldAnnularRingTO;
        private StageAnnularRingDependentDataTO newStageDependentData;
        private StageAnnularRingDependentDataTO oldStageDependentData;

        public ModifyAnnularRingTOAction(AnnularRingTO AnnularRingTO, StageAnnularRingDependentDataTO stageDependentData)
        {
            // The ring is not tied to one stage here, so -1 is stored as the stage id.
            StageId = -1;
            AnnularRing annularRing = ServiceLocator.AnnularRingService.GetAnnularRingById(AnnularRingTO.Id);
            // Both old snapshots come from the same ring instance read on the line above, at
            // construction time.
            oldAnnularRingTO = AnnularRingTO.CreateTO(annularRing);
            newAnnularRingTO = AnnularRingTO.Clone(AnnularRingTO);
            oldStageDependentData = StageAnnularRingDependentDataTO.CreateTO(annularRing);
            newStageDependentData = StageAnnularRingDependentDataTO.Clone(stageDependentData);
            Name = "ModifyAnnularRingTOAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis() => true;
        public override int IsInvalidatingAnalysisStratigraphy() => 0;
        public override int IsInvalidatingFiltration() => 0;
        public override bool IsInvalidatingSlopeStabilityResults() => false;

        public override bool HasDataChanged()
        {
            // A change is reported when either the ring or its stage-dependent data differs; no
            // change is reported only when both are equal.
            if (oldAnnularRingTO.EqualsByContent(newAnnularRingTO) && oldStageDependentData.EqualsByContent(newStageDependentData))
            {
                return false;
            }
            return true;
        }

        protected override void ExecuteCore()
        {
            AnnularRing annularRing = AnnularRingTO.CreateMO(newAnnularRingTO);
            ServiceLocator.AnnularRingService.ModifyAnnularRing(annularRing);
            // The map from CreateMO is indexed with the ring built two lines above, so the lookup
            // depends on that ring matching the map's key.
            ServiceLocator.AnnularRingService.ModifyAnnularRingStageDependentData(annularRing, StageAnnularRingDependentDataTO.CreateMO(newStageDependentData)[annularRing]);
        }

        protected override void UnExecuteCore()
        {
            AnnularRing annularRing = AnnularRingTO.CreateMO(oldAnnularRingTO);
            ServiceLocator.AnnularRingService.ModifyAnnularRing(annularRing);
            ServiceLocator.AnnularRingService.ModifyAnnularRingStageDependentData(annularRing, StageAnnularRingDependentDataTO.CreateMO(oldStageDependentData)[annularRing]);
        }

    }

}
