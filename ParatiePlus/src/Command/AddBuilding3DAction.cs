/*
 * Adds a default 3D building to the model that owns a stage, as an undoable action. The building
 * is created once in the constructor, so a redo re-adds the same object. ExecuteCore looks the
 * stage up by id, adds the building to the stage's parent, creates its stage-dependent data and
 * activates it from that stage. UnExecuteCore deletes the stage-dependent data and then the
 * building.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;

namespace ParatiePlus.Command
{
    /// <summary>
    /// AddBuilding3DAction
    /// </summary>
    public class AddBuilding3DAction : ParatiePlusAction
    {
        #region Fields

        /// <summary>
        /// Kept across undo and redo; ExecuteCore and UnExecuteCore both act on this one instance.
        /// </summary>
        Building3D _building3D;
        #endregion //Fields

        /// <summary>
        /// Constructor
        /// </summary>
        public AddBuilding3DAction(Stage stage)
        {            
            StageId = stage.Id;
            _building3D = ServiceLocator.Building3DService.CreateDefaultBuilding3D();            
            Name = "AddBuilding3DAction";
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
            // Reports the analysis as invalidated, but the action returns 0 from both integer
            // checks and false for slope stability results.
            return true;
        }

        /// <summary>
        /// IsInvalidatingAnalysisStratigraphy
        /// </summary>
        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        /// <summary>
        /// IsInvalidatingFiltration
        /// </summary>
        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        /// <summary>
        /// IsInvalidatingSlopeStabilityResults
        /// </summary>
        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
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
            // Unlike the wall-bound objects, the building is added to the stage's parent rather
            // than to a wall.
            ServiceLocator.Building3DService.AddBuilding3D(_building3D, stage.Parent);
            ServiceLocator.Building3DService.CreateBuilding3DStageDependentData(stage, _building3D);
            ServiceLocator.ActivationService.ActivateFromStage(_building3D, stage);
        }

        /// <summary>
        /// UnExecuteCore
        /// </summary>
        protected override void UnExecuteCore()
        {
            // Removes the stage-dependent data before the building itself, the reverse of
            // ExecuteCore.
            ServiceLocator.Building3DService.DeleteBuilding3DStageDependentData(_building3D);
            ServiceLocator.Building3DService.DeleteBuilding3D(_building3D);
        }

        #endregion //Do / UnDo
    }
}
