/*
 * Records an edit to one water line part as an undoable action. The constructor snapshots the
 * part's current state from MainModelService and keeps a clone of the requested one. ExecuteCore
 * or UnExecuteCore passes a model object, rebuilt from the new or old snapshot, to
 * ModifyWaterLinePart.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyWaterLinePartTOAction : ParatiePlusAction
    {
        private WaterLinePartTO oldWaterLinePartTO;
        private WaterLinePartTO newWaterLinePartTO;

        public ModifyWaterLinePartTOAction(WaterLinePartTO waterLinePartTO, Stage setStage = null)
        {
            // STAGE
            if (setStage != null)
            {
                // An explicit stage takes precedence; without one, the stage current at
                // construction is used. ExecuteCore and UnExecuteCore do not read StageId.
                StageId = setStage.Id;
            }
            else
            {
                StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            }

            // WL PART
            WaterLinePart WLpart = ServiceLocator.MainModelService.GetWaterLinePart(waterLinePartTO.Id);
            this.oldWaterLinePartTO = WaterLinePartTO.CreateTO(WLpart);
            this.newWaterLinePartTO = WaterLinePartTO.Clone(waterLinePartTO);

            // ACTION
            Name = "ModifyWaterLinePartTOAction";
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
            // The value 1 is StratigraphyOnlyInvalidating.
            return 1;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            // Only the part itself is compared, since this action carries no stage-dependent data.
            if (this.oldWaterLinePartTO.EqualsByContent(this.newWaterLinePartTO))
                return false;
            return true;
        }

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.ModifyWaterLinePart(WaterLinePartTO.CreateMO(this.newWaterLinePartTO));
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.ModifyWaterLinePart(WaterLinePartTO.CreateMO(this.oldWaterLinePartTO));
        }

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModifyWaterLinePartTOAction));
    }
}
