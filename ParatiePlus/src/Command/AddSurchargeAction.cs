/*
 * Creates a default surcharge for a stage when the action is constructed. ExecuteCore adds it to
 * that stage, found again by id, only when the stage's Surcharges is non-null, and UnExecuteCore
 * deletes it. Unlike spring and strut additions, this action also marks slope stability results as
 * invalid.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using log4net;

namespace ParatiePlus.Command
{
    public class AddSurchargeAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddSurchargeAction));
        Surcharges _surcharge;
        public AddSurchargeAction(Stage stage)
        {
            this.StageId = stage.Id;
            _surcharge = ServiceLocator.SurchargesService.CreateDefaultSurcharge(stage);
            Name = "AddSurchargeAction";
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
            return true;
        }

        protected override void ExecuteCore()
        {
            Stage step = ServiceLocator.MainModelService.GetStageById(this.StageId);
            // When the stage has no Surcharges, execute leaves the model unchanged.
            if (step.Surcharges != null)
            {
                ServiceLocator.SurchargesService.AddSurcharges(_surcharge, step);
            }
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.SurchargesService.DeleteSurcharges(this._surcharge);
        }
    }
}
