/*
 * Removes one point from a soil layer's geometry and adds the same point back on undo, both
 * through the main model service. The layer and point are held by reference from construction, so
 * undo restores that exact point object to the same layer.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class DeleteSoilLayerPointAction : ParatiePlusAction
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DeleteSoilLayerPointAction));

        SoilLayer soilLayer;
        PointXZ pointXZ;

        public DeleteSoilLayerPointAction(SoilLayer soilLayer, PointXZ pointXZ)
        {
            this.soilLayer = soilLayer;
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            this.pointXZ = pointXZ;
            Name = "DeleteSoilLayerPointAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis() => true;

        /// <summary>
        /// Because the layer shape changes, stratigraphy and filtration are reported with the
        /// integer levels 1 and 2, and analysis and slope stability results are also invalidated.
        /// </summary>
        public override int IsInvalidatingAnalysisStratigraphy() => 1;

        public override int IsInvalidatingFiltration() => 2;

        public override bool IsInvalidatingSlopeStabilityResults() => true;
        public override bool HasDataChanged() => true;

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.RemovePointFromLayer(soilLayer, pointXZ);

        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.AddPointToLayer(soilLayer, pointXZ);
        }
    }
}
