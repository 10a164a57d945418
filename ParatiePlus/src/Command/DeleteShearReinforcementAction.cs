/*
 * Deletes a shear reinforcement and, on undo, attaches the same object again to the longitudinal
 * reinforcement supplied at construction. Execute needs only the shear reinforcement itself,
 * because the model service is asked to delete it without naming its parent. The parent reference
 * is kept solely so undo knows where to re-add it. The removal flags analysis results as invalid.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using ParatiePlusModel.Model;

namespace ParatiePlus.Command
{
    public class DeleteShearReinforcementAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddShearReinforcementAction));
        private LongitudinalReinforcement _longitudinalReinforcement;
        private ShearReinforcement _shearReinforcement;

        public DeleteShearReinforcementAction(ShearReinforcement shearReinforcement, LongitudinalReinforcement longitudinalReinforcement)
        {
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            Name = "DeleteShearReinforcementAction";
            _shearReinforcement = shearReinforcement;
            _longitudinalReinforcement = longitudinalReinforcement;
        }

        public override string Name { get; set; }

        /// <summary>
        /// Only the analysis flag is raised; stratigraphy, filtration and slope stability stay
        /// valid.
        /// </summary>
        public override bool IsInvalidatingAnalysis() => true;

        public override int IsInvalidatingAnalysisStratigraphy() => 0;

        public override int IsInvalidatingFiltration() => 0;

        public override bool IsInvalidatingSlopeStabilityResults() => false;
        public override bool HasDataChanged() => true;

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.DeleteShearReinforcement(_shearReinforcement);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.AddShearToLongitudinalReinforcement(_shearReinforcement, _longitudinalReinforcement);
        }
    }
}
