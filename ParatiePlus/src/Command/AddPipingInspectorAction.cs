/*
 * Adds a piping inspector viewport to a stage as a reversible action. The water-line service
 * builds a default inspector once in the constructor. ExecuteCore and UnExecuteCore add and delete
 * that same viewport on the stage found again by StageId, so repeated execution reuses one
 * instance.
 */
using System;
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Service.Core;
using ParatiePlus.Util;


namespace ParatiePlus.Command
{
    public class AddPipingInspectorAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddPipingInspectorAction));

        private ViewPort viewPort;

        #region Constructor

        public AddPipingInspectorAction(Stage stage)
        {
            StageId = stage.Id;
            // The viewport is built here rather than in ExecuteCore, so undo deletes exactly the
            // object that was added.
            viewPort = ServiceLocator.WaterLineService.CreateDefaultPipingInspector(stage);
            Name = "AddPipingInspectorAction";
        }

        #endregion

        #region Action Members

        public override string Name { get; set; }

        /// <summary>
        /// Inspectors leave every analysis result valid; only HasDataChanged reports a change.
        /// </summary>
        public override bool IsInvalidatingAnalysis()
        {
            return false;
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
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WaterLineService.AddPipingInspector(stage, viewPort);
        }

        protected override void UnExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WaterLineService.DeletePipingInspector(stage, viewPort);
        }

        #endregion
    }
}
