/*
 * Records an undoable edit of one shear reinforcement. The constructor fetches the reinforcement
 * with the same Id from MainModelService and snapshots it as the old state, keeping a Clone of the
 * caller's transfer object as the new state. ExecuteCore and UnExecuteCore each rebuild a
 * ShearReinforcement from one snapshot and pass it to ModifyShearReinforcement. The action is not
 * tied to a stage and reports the analysis as invalidated.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyShearReinforcementAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyShearReinforcementAction));

        private ShearReinforcementTO oldReinforcement;
        private ShearReinforcementTO newReinforcement;

        public ModifyShearReinforcementAction(ShearReinforcementTO reinforcement)
        {
            this.StageId = -1;

            // The lookup uses the Id of the new data, so the old snapshot is the model's current
            // version of that same reinforcement.
            ShearReinforcement oldReinforcement = ServiceLocator.MainModelService.GetShearReinforcementById(reinforcement.Id);
            this.oldReinforcement = ShearReinforcementTO.CreateTO(oldReinforcement);
            this.newReinforcement = ShearReinforcementTO.Clone(reinforcement);

            Name = "ModifyShearReinforcementAction";
        }

        public override string Name { get; set; }

        #region ParatiePlusAction Members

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
            return false;
        }

        public override bool HasDataChanged()
        {
            // Equal content means the edit would change nothing.
            if (newReinforcement.EqualsByContent(oldReinforcement))
                return false;

            return true;
        }


        protected override void ExecuteCore()
        {
            ShearReinforcement addReinforcement = ShearReinforcementTO.CreateMO(newReinforcement);
            ServiceLocator.MainModelService.ModifyShearReinforcement(addReinforcement);
        }

        protected override void UnExecuteCore()
        {
            ShearReinforcement addReinforcement = ShearReinforcementTO.CreateMO(oldReinforcement);
            ServiceLocator.MainModelService.ModifyShearReinforcement(addReinforcement);
        }

        #endregion
    }
}
