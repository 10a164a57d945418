/*
 * Removes one point from a top line part as an action that can be undone. Execute removes the
 * point through the main model service. Undo adds the same point back and sets the phase-lines
 * flag. The constructor swaps a transfer object for the model's own top line part, found by id,
 * and keeps its own PointXZ built from the given one.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class DeleteTopLinePartPointAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DeleteTopLinePartPointAction));

        private TopLinePart _topLinePart;
        private PointXZ _pointXZ;

        public DeleteTopLinePartPointAction(TopLinePart topLinePart, PointXZ pointXZ)
        {
            // When a transfer object is passed in, the part is looked up by id in the main model,
            // so that remove and add act on the model's object and not on the transfer object.
            if (topLinePart is TransferObject.TopLinePartTO)
            {
                _topLinePart = ServiceLocator.MainModelService.GetTopLinePart(topLinePart.Id);
            }
            else
            {
                _topLinePart = topLinePart;
            }
            // The stage is fixed when the action is built, from whichever stage is current then,
            // not when execute runs.
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            _pointXZ = new PointXZ(pointXZ);
            Name = "DeleteTopLinePartPointAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis() => true;
        public override int IsInvalidatingAnalysisStratigraphy() => 0;
        public override int IsInvalidatingFiltration() => 1;
        public override bool IsInvalidatingSlopeStabilityResults() => true;

        public override bool HasDataChanged() => true;

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.RemovePointFromTopLinePart(_topLinePart, _pointXZ);
        }

        protected override void UnExecuteCore()
        {
            // Undo passes true for the phase-lines flag; the remove call in execute has no
            // matching flag.
            bool addPointToPhaseLines = true;
            ServiceLocator.MainModelService.AddPointToTopLinePart(_topLinePart, _pointXZ, addPointToPhaseLines);
        }

    }
}
