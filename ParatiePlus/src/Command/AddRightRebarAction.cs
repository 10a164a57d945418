/*
 * Adds a default right rebar to a longitudinal reinforcement as a reversible action tied to the
 * current stage. The rebar is created once in the constructor. ExecuteCore attaches it to the
 * reinforcement, and UnExecuteCore removes that same rebar.
 */
using log4net;
using ParatiePlus.Service.Core;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class AddRightRebarAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddRightRebarAction));

        private LongitudinalReinforcement _longitudinalReinforcement;
        private Rebar _rebar;


        /// <summary>
        /// Finds the reinforcement that holds the given rebar by its id and chains to the other
        /// constructor, so the new rebar joins that reinforcement; the given rebar itself is not
        /// kept.
        /// </summary>
        public AddRightRebarAction(Rebar rebar) : this(ServiceLocator.MainModelService.GetLongitudinalReinforcementByRebarId(rebar.Id))
        {
            Name = "AddRightRebarAction";
        }


        public AddRightRebarAction(LongitudinalReinforcement longitudinalReinforcement)
        {
            // StageId comes from the application's current stage, not from a parameter.
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            _longitudinalReinforcement = longitudinalReinforcement;

            _rebar = ServiceLocator.MainModelService.CreateDefaultRightRebar(longitudinalReinforcement);

            Name = "AddRightRebarAction";
        }



        #region Action Members

        public override string Name { get; set; }

        /// <summary>
        /// Adding a rebar invalidates the analysis but no stratigraphy, filtration or
        /// slope-stability results.
        /// </summary>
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
            return true;
        }

        #endregion

        #region ParatiePlusAction Members

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.AddRightRebarToLongitudinalReinforcement(_rebar, _longitudinalReinforcement);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.RemoveRightRebarFromLongitudinalReinforcement(_rebar, _longitudinalReinforcement);
        }

        #endregion
    }
}
