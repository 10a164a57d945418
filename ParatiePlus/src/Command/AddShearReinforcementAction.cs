/*
 * Wraps adding a shear reinforcement to a longitudinal reinforcement as an undoable action. The
 * shear object is created once in the constructor. ExecuteCore attaches that same instance and
 * UnExecuteCore deletes it, so a redo after an undo reuses the object instead of building a new
 * default.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using log4net;

namespace ParatiePlus.Command
{
    public class AddShearReinforcementAction : ParatiePlusAction
    {
        private ParatiePlusModel.Model.ModelObject.LongitudinalReinforcement _longitudinalReinforcement;
        private ParatiePlusModel.Model.ModelObject.ShearReinforcement _shearReinforcement;

        /// <summary>
        /// Looks up the longitudinal reinforcement that owns the rebar by the rebar's id, then
        /// chains to the other constructor, which does all the setup.
        /// </summary>
        public AddShearReinforcementAction(ParatiePlusModel.Model.ModelObject.Rebar rebar) :
            this(ServiceLocator.MainModelService.GetLongitudinalReinforcementByRebarId(rebar.Id))
        {
            Name = "AddShearReinforcementAction";
        }

        public AddShearReinforcementAction(ParatiePlusModel.Model.ModelObject.LongitudinalReinforcement longitudinalReinforcement)
        {
            // The stage is the one current when the action is built, not the one current when it
            // is later executed or undone.
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            _longitudinalReinforcement = longitudinalReinforcement;
            // Creating the default here rather than in ExecuteCore keeps one object for the
            // action's lifetime, which UnExecuteCore needs in order to delete exactly what was
            // added.
            _shearReinforcement = ServiceLocator.MainModelService.CreateDefaultShearReinforcement(longitudinalReinforcement);
            Name = "AddShearReinforcementAction";
        }

        public override string Name { get; set; }

        /// <summary>
        /// Adding shear reinforcement requires the analysis to be rerun, but stratigraphy,
        /// filtration and slope stability results stay valid.
        /// </summary>
        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return ParatiePlusAction.NotInvalidating;
        }

        public override int IsInvalidatingFiltration()
        {
            return ParatiePlusAction.NotInvalidating;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }
        public override bool HasDataChanged()
        {
            return true;
        }

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.AddShearToLongitudinalReinforcement(_shearReinforcement, _longitudinalReinforcement);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.DeleteShearReinforcement(_shearReinforcement);
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(AddShearReinforcementAction));

    }
}
