/*
 * Adds a pressure inspector at a chosen point of a stage as a reversible action. The water-line
 * service builds a default inspector viewport for that stage and point once in the constructor.
 * ExecuteCore and UnExecuteCore add or delete that same viewport on the stage looked up again by
 * StageId.
 */
using System;
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Service.Core;
using ParatiePlus.Util;
using ParatiePlusModel.Model;


namespace ParatiePlus.Command
{
    public class AddPressureInspectorAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddPressureInspectorAction));

        private ViewPort viewPort;

        #region Constructor

        public AddPressureInspectorAction(Stage stage, PointXZ point)
        {
            StageId = stage.Id;
            // The point is used only here; after construction the action carries just the viewport
            // and the stage id.
            viewPort = ServiceLocator.WaterLineService.CreateDefaultPressureInspector(stage, point);
            Name = "AddPressureInspectorAction";
        }

        #endregion

        #region Action Members

        public override string Name { get; set; }

        /// <summary>
        /// Placing an inspector invalidates no analysis, stratigraphy, filtration or
        /// slope-stability results.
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
            ServiceLocator.WaterLineService.AddPressureInspector(stage, viewPort);
        }

        protected override void UnExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.WaterLineService.DeletePressureInspector(stage, viewPort);
        }

        #endregion
    }
}
