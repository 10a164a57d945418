/*
 * Adds a default longitudinal reinforcement to a wall element as a reversible action. The
 * reinforcement is built once in the constructor, so ExecuteCore and UnExecuteCore add and remove
 * the same instance. For a plain WallElement the action also swaps the element's MpList: executing
 * sets it to null, and undoing puts back the list captured at construction.
 */
using System.Collections.Generic;
using log4net;
using ParatiePlus.Service.Core;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class AddLongitudinalReinforcementAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddLongitudinalReinforcementAction));

        private BaseWallElement _wallElement;
        private LongitudinalReinforcement _longitudinalReinforcement;
        /// <summary>
        /// newMpList is only ever set to null, so executing leaves a WallElement with no MpList;
        /// oldMpList keeps the list reference read in the constructor.
        /// </summary>
        private List<MpData<ParatiePlusModel.Model.PhysicalQuantities.PhysicalMomentPerUnit>> newMpList;
        private List<MpData<ParatiePlusModel.Model.PhysicalQuantities.PhysicalMomentPerUnit>> oldMpList;

        public AddLongitudinalReinforcementAction(BaseWallElement wallElement)
        {
            // Only a WallElement, or a CombinedWallElement when EnableForVersion(20) passes, gets
            // a stage id, a target element and a default reinforcement; for any other input these
            // fields keep their defaults.
            if (wallElement is WallElement || (wallElement is CombinedWallElement && ServiceLocator.ApplicationService.EnableForVersion(20)))
            {
                StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
                _wallElement = wallElement;
                _longitudinalReinforcement = ServiceLocator.MainModelService.CreateDefaultLongitudinalReinforcement(wallElement);
                Name = "AddLongitudinalReinforcementAction";
            }
            if (wallElement is WallElement)
            {
                oldMpList = (wallElement as WallElement).MpList;
                newMpList = null;
            }
        }

        #region Action Members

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
            // The reinforcement is attached before MpList is cleared; UnExecuteCore mirrors this
            // by removing it and then restoring the saved list.
            ServiceLocator.MainModelService.AddLongitudinalReinforcementToWallElement(_longitudinalReinforcement, _wallElement);
            if (_wallElement is WallElement)
            {
                (_wallElement as WallElement).MpList = newMpList;
            }
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.RemoveLongitudinalReinforcementFromWallElement(_longitudinalReinforcement, _wallElement);
            if (_wallElement is WallElement)
            {
                (_wallElement as WallElement).MpList = oldMpList;
            }
        }

        #endregion
    }
}
