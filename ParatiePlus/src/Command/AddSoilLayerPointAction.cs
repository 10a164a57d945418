/*
 * Adds a point to a soil layer's outline as an undoable action. The action holds both the layer
 * and the point, so undo removes the same point object that execute added. The stage recorded is
 * whichever one is current when the action is built.
 */
using ParatiePlus.Util;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class AddSoilLayerPointAction : ParatiePlusAction
    {
        private SoilLayer soilLayer;
        private PointXZ pointXZ;

        public AddSoilLayerPointAction(SoilLayer soilLayer, PointXZ pointXZ)
        {
            this.soilLayer = soilLayer;
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            this.pointXZ = pointXZ;
            Name = "AddSoilLayerPointAction";
        }

        public override string Name { get; set; }

        /// <summary>
        /// Adding a layer point changes data but flags no analysis, stratigraphy, filtration or
        /// slope stability results as invalid.
        /// </summary>
        public override bool IsInvalidatingAnalysis()
        {
            return false;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return ParatiePlusAction.NotInvalidating;
        }

        public override int IsInvalidatingFiltration()
        {
            return ParatiePlusAction.NotInvalidating;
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
            ServiceLocator.MainModelService.AddPointToLayer(soilLayer, pointXZ);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.RemovePointFromLayer(soilLayer, pointXZ);
        }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(AddSoilLayerPointAction));
    }
}
