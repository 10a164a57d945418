/*
 * Removes one point from a stage's water line as an action that can be undone. Execute removes the
 * point and undo adds it back, both through the main model service. A transfer object passed as
 * the water is replaced by the given stage's own Water. The point is kept as the given reference.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class DeleteWaterLinePointAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DeleteWaterLinePointAction));

        private Water _water;
        private PointXZ _pointXZ;

        public DeleteWaterLinePointAction( Water water, Stage stage, PointXZ pointXZ)
        {
            // The stage comes from the argument, not from the current stage.
            StageId = stage.Id;
            // For a transfer object, stage.Water is used and the contents of the water argument
            // are ignored.
            if (water is TransferObject.WaterTO)
            {
                _water = stage.Water;
            }
            else
            {
                _water = water;
            }
            _pointXZ = pointXZ;
            Name = "DeleteWaterLinePointAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis() => true;
        public override int IsInvalidatingAnalysisStratigraphy() => 0;
        public override int IsInvalidatingFiltration() => 1;
        public override bool IsInvalidatingSlopeStabilityResults() => true;

        public override bool HasDataChanged() => true;

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.RemovePointFromWaterLine(_water, _pointXZ);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.AddPointToWaterLine(_water, _pointXZ);
        }

    }
}
