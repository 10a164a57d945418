/*
 * Replaces the water definition of a given stage as an undoable action. It keeps the stage's
 * current water and a clone of the new one as transfer objects. Execute and undo look the stage up
 * again by Id and hand the chosen snapshot to WaterLineService.ModifyWater.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyWaterTOAction : ParatiePlusAction
    {
        private WaterTO newWaterTO;
        private WaterTO oldWaterTO;

        public ModifyWaterTOAction(WaterTO waterTO, Stage stage)
        {
            StageId = stage.Id;

            // The old state comes from the stage object passed in, not from a service lookup.
            Water water = stage.Water;
            this.oldWaterTO = WaterTO.CreateTO(water);
            this.newWaterTO = WaterTO.Clone(waterTO);

            Name = "ModifyWaterTOAction";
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
            return 1;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            // This always returns true, so an edit that leaves the water unchanged still counts as
            // a change.
            return true;
        }

        protected override void ExecuteCore()
        {
            // The stage is looked up by StageId on each run, so the stage the model holds at that
            // time is the one modified.
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WaterLineService.ModifyWater(stage, WaterTO.CreateMO(newWaterTO));
        }

        protected override void UnExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WaterLineService.ModifyWater(stage, WaterTO.CreateMO(oldWaterTO));
        }

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModifyWaterTOAction));
    }
}
