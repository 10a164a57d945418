/*
 * Adds a given measure to a stage as a reversible action that leaves analysis results valid. Only
 * the stage id is kept, and ExecuteCore and UnExecuteCore each look the stage up again by that id
 * before adding or removing the same measure object.
 */
using log4net;
using ParatiePlus.Service.Core;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class AddMeasureAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddMeasureAction));

        private Measure measure;

        public AddMeasureAction(Stage stage, Measure measure)
        {
            StageId = stage.Id;
            this.measure = measure;
            Name = "AddMeasureAction";
        }

        #region Action Members

        public override string Name { get; set; }

        /// <summary>
        /// Adding a measure invalidates no analysis, stratigraphy, filtration or slope-stability
        /// results, though HasDataChanged still reports a change.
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
            // Because the stage is resolved at execution time, the action works on whatever stage
            // currently carries StageId.
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.MeasureService.AddMeasureToStage(stage, measure);
        }

        protected override void UnExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            ServiceLocator.MeasureService.RemoveMeasureFromStage(stage, measure);
        }

        #endregion

    }
}
