/*
 * Records an undoable move of one point of a soil layer. The constructor resolves the layer to a
 * model object and keeps the point currently at the given index as the old value. Execute and undo
 * then write the new or the old point back at that same index through the main model service.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifySoilLayerPointAction : ParatiePlusAction
    {
        private readonly SoilLayer _soilLayer;
        private readonly PointXZ _pointXZ;
        private readonly PointXZ _oldPointXZ;
        private readonly int index;
        public ModifySoilLayerPointAction(Stratigraphy stratigraphy, SoilLayer soilLayer,int index, PointXZ pointXZ)
        {

            // A transfer-object layer is swapped for the model layer with the same id in the
            // stratigraphy, so execute and undo edit the model's layer rather than the passed-in
            // object.
            if (soilLayer is SoilLayerTO)
            {
                _soilLayer = ServiceLocator.MainModelService.GetSoilLayer(stratigraphy.Id, soilLayer.Id);
            }
            else
            {
                _soilLayer = soilLayer;
            }
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            _pointXZ = pointXZ;
            // The index must be valid for the layer's point list when the action is created,
            // because the old point is read here, before execute runs.
            _oldPointXZ = _soilLayer.Points[index];
            this.index = index;
            Name = nameof(ModifySoilLayerPointAction);
        }

        public override string Name { get; set; }
        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 1;
        }

        public override int IsInvalidatingFiltration()
        {
            return 3;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            // Always reports a change, even when the new point equals the old one.
            return true;
        }

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.ModifySoilLayerPoint(_soilLayer,index, _pointXZ);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.ModifySoilLayerPoint(_soilLayer, index, _oldPointXZ);
        }
    }
}
