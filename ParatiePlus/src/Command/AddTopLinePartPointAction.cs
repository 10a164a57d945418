/*
 * Adds one XZ point to a top line part as an undoable action. The constructor resolves the target
 * part and records the current stage. ExecuteCore adds the point through the main model service,
 * and UnExecuteCore removes that same point. IsInvalidatingFiltration reports 1, while the other
 * invalidation queries report false or 0.
 */
using log4net;
using ParatiePlus;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Add top line part point command
    /// </summary>
    public class AddTopLinePartPointAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddTopLinePartPointAction));

        private TopLinePart _topLinePart;
        private PointXZ _pointXZ;

        public AddTopLinePartPointAction(TopLinePart topLinePart, PointXZ pointXZ)
        {
            // For a transfer object, the part is looked up by Id through the main model service,
            // so later add and remove calls act on the part it returns rather than on the object
            // passed in.
            if (topLinePart is TopLinePartTO)
            {
                _topLinePart = ServiceLocator.MainModelService.GetTopLinePart(topLinePart.Id);
            }
            else
            {
                _topLinePart = topLinePart;
            }
            
            // The stage Id is taken from the application's current stage when the action is built,
            // not when it runs.
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            _pointXZ = pointXZ;
            Name = "AddTopLinePartPointAction";
        }

        public override string Name
        {
            get;
            set;
        }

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
            return 1;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        public override bool HasDataChanged()
        {
            return true;
        }

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.AddPointToTopLinePart(_topLinePart, _pointXZ, false);
        }

        protected override void UnExecuteCore()
        {
            // Undo passes the same stored point instance that ExecuteCore added, so _pointXZ must
            // not be replaced between the two calls.
            ServiceLocator.MainModelService.RemovePointFromTopLinePart(_topLinePart, _pointXZ);
        }
    }
}
