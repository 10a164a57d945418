/*
 * Adds a combined wall element to a wall as an undoable action for one stage. The constructor
 * creates a default element. When a pater element is passed, it places the new one directly below
 * the pater with the same length and copies the pater's angle, section, spacing, slave-node flag
 * and prestress. ExecuteCore looks the stage up by id, adds the element, creates its
 * stage-dependent data and activates it. UnExecuteCore deletes the data and then the element. The
 * checks report analysis, filtration and slope stability results as affected, with a stratigraphy
 * code that depends on the wall's placement.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;


namespace ParatiePlus.Command
{
    /// <summary>
    /// Add CombinedWallElement Action
    /// </summary>
    public class AddCombinedWallElementAction : ParatiePlusAction
    {
        #region Fields

        Wall _wall;
        CombinedWallElement _combinedWallElement;
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddCombinedWallElementAction));
        #endregion //Fields

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wall">Wall</param>
        /// <param name="stage">Stage</param>
        public AddCombinedWallElementAction(Wall wall, Stage stage, CombinedWallElement pater = null)
        {
            StageId = stage.Id;
            _wall = wall;
            
            _combinedWallElement = ServiceLocator.CombinedWallElementService.CreateDefaultCombinedWallElement(_wall);
            // With no pater the element keeps the defaults the service gave it.
            if (pater != null)
            {
                // The new top is the pater's bottom, so the two elements meet without a gap.
                _combinedWallElement.Z = new PhysicalLength(pater.ZMin);
                
                // Keeps the pater's length. Example: pater Z = 0 and ZMin = -10 give delta 10, so
                // the new element spans Z = -10 down to ZMin = -20. Both pater lengths must hold a
                // value.
                double delta = pater.Z.Value.Value - pater.ZMin.Value.Value;
                _combinedWallElement.ZMin = new PhysicalLength((_combinedWallElement.Z.Value.Value) - delta);
                // Clamps the bottom to the model's ZMin. With the example above and a model ZMin
                // of -15, the element ends at -15 and is only 5 long.
                if (_combinedWallElement.ZMin.Value.Value < stage.Parent.ZMin.Value.Value)
                    _combinedWallElement.ZMin = new PhysicalLength(stage.Parent.ZMin.Value.Value);
                
                // A null pater angle becomes 0.
                _combinedWallElement.Angle = new PhysicalAngle(pater.Angle != null ? pater.Angle.Value : 0);
                
                _combinedWallElement.Section = pater.Section;
                // Spacing and prestress are wrapped in new objects, or left null when the pater
                // has none; Section is assigned as it is.
                _combinedWallElement.HorizontalSpacing = pater.HorizontalSpacing != null ? new PhysicalLength(pater.HorizontalSpacing) : null;
                _combinedWallElement.IsConnectedToSlaveNode = pater.IsConnectedToSlaveNode;
                _combinedWallElement.PreStress = pater.PreStress != null ? new PhysicalForce(pater.PreStress) : null;
            }
            Name = "AddCombinedWallElementAction";
        }

        /// <summary>
        /// Name
        /// </summary>
        public override string Name { get; set; }

        /// <summary>
        /// IsInvalidatingAnalysis
        /// </summary>
        /// <returns></returns>
        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }
        /// <summary>
        /// IsInvalidatingAnalysisStratigraphy
        /// </summary>
        public override int IsInvalidatingAnalysisStratigraphy()
        {
            // Returns 2 for a wall placed LEFT and 3 for any other placement.
            if (_wall.WallPlacement == WallPlacementEnum.LEFT)
                return 2;
            else
                return 3;

        }

        /// <summary>
        /// IsInvalidatingFiltration
        /// </summary>
        public override int IsInvalidatingFiltration()
        {
            return 2;
        }

        /// <summary>
        /// IsInvalidatingSlopeStabilityResults
        /// </summary>
        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        /// <summary>
        /// HasDataChanged
        /// </summary>
        /// <returns></returns>
        public override bool HasDataChanged()
        {
            return true;
        }
        #region Do / UnDo
        /// <summary>
        /// ExecuteCore
        /// </summary>
        protected override void ExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.CombinedWallElementService.AddCombinedWallElement(_combinedWallElement);
            ServiceLocator.CombinedWallElementService.CreateCombinedWallElementStageDependentData(stage, _combinedWallElement);
            ServiceLocator.ActivationService.ActivateFromStage(_combinedWallElement, stage);
        }

        /// <summary>
        /// UnExecuteCore
        /// </summary>
        protected override void UnExecuteCore()
        {
            // Removes the stage-dependent data before the element, the reverse of ExecuteCore.
            ServiceLocator.CombinedWallElementService.DeleteCombinedWallElementStageDependentData(_combinedWallElement);
            ServiceLocator.CombinedWallElementService.DeleteCombinedWallElement(_combinedWallElement);
        }

        #endregion //Do / UnDo
    }
}
