/*
 * Adds an annular ring to a wall as an undoable action bound to one stage. The constructor builds
 * a default ring for the wall once, so every ExecuteCore call registers that same instance.
 * ExecuteCore resolves the stage from the stored id, adds the ring, creates its stage-dependent
 * data and activates it from that stage. UnExecuteCore removes the stage-dependent data and then
 * the ring, the reverse of that order.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Add AnnularRing Action
    /// </summary>
    public class AddAnnularRingAction : ParatiePlusAction
    {
        #region Fields

        Wall _wall;
        AnnularRing _annularRing;
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddAnnularRingAction));
        #endregion //Fields

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wall">Wall</param>
        /// <param name="stage">Stage</param>
        public AddAnnularRingAction(Wall wall, Stage stage)
        {
            // Only the id is kept; ExecuteCore looks the stage up again each time it runs.
            StageId = stage.Id;
            _wall = wall;
            // Created here rather than in ExecuteCore, so undo and redo both act on one and the
            // same ring object.
            _annularRing = ServiceLocator.AnnularRingService.CreateDefaultAnnularRing(_wall);
            Name = "AddAnnularRingAction";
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
            // Reports the analysis as invalidated, while the two integer checks below return 0 and
            // slope stability results are reported as unaffected.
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
            ServiceLocator.AnnularRingService.AddAnnularRing(_annularRing);
            ServiceLocator.AnnularRingService.CreateAnnularRingStageDependentData(stage, _annularRing);
            ServiceLocator.ActivationService.ActivateFromStage(_annularRing, stage);
        }

        /// <summary>
        /// UnExecuteCore
        /// </summary>
        protected override void UnExecuteCore()
        {            
            // Stage data is deleted first, while the ring is still registered, mirroring the order
            // used in ExecuteCore.
            ServiceLocator.AnnularRingService.DeleteAnnularRingStageDependentData(_annularRing);
            ServiceLocator.AnnularRingService.DeleteAnnularRing(_annularRing);
        }

        #endregion //Do / UnDo
    }
}
