/*
 * Replaces one point of a top line part, addressed by its position in the part's point list, and
 * puts the previous point back on undo. The constructor resolves the part to the model's own
 * instance when it is given a transfer object, and saves the point that is there now. It does this
 * before any execute, so undo restores exactly what was there when the action was built.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyTopLinePartPointAction : ParatiePlusAction
    {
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
            return 1;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            // Always reports a change, even when the new point equals the one it replaces.
            return true;
        }

        private ParatiePlusModel.Model.ModelObject.TopLinePart _topLinePart;

        private PointXZ _pointXZ;

        private PointXZ _oldPointXZ;

        private int index;


        /// <summary>
        /// The index must be a valid position in the part's Points, because the old point is read
        /// from that position here.
        /// </summary>
        public ModifyTopLinePartPointAction(TopLinePart topLinePart, int index, PointXZ pointXZ)
        {
            // A transfer object is swapped for the model's part with the same Id, so execute and
            // undo edit the live model and not a detached copy.
            if (topLinePart is TopLinePartTO)
            {
                _topLinePart = ServiceLocator.MainModelService.GetTopLinePart(topLinePart.Id);
            }
            else 
            {
                _topLinePart = topLinePart;
            }

            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            _pointXZ = pointXZ;

            // The old point is captured now, so a later execute cannot overwrite the value that
            // undo needs.
            _oldPointXZ = _topLinePart.Points[index];

            this.index = index;

            Name = "ModifyTopLinePartPointAction";
        }

        protected override void ExecuteCore()
        {
            // Execute and undo call the same service method at the same index and differ only in
            // which point they pass.
            ServiceLocator.MainModelService.ModifyTopLinePoint(_topLinePart, index, _pointXZ);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.ModifyTopLinePoint(_topLinePart, index, _oldPointXZ);
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyTopLinePartPointAction));
    }
}
