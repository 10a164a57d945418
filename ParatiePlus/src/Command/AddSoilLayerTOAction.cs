/*
 * Adds a new soil layer to a stratigraphy as an undoable action. The layer model object is built
 * once from a transfer object at construction, and execute and undo add and remove that same
 * object. The action is not bound to a stage. It invalidates stratigraphy, subsoil filtration and
 * slope stability results, but not the analysis.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Command
{
    public class AddSoilLayerTOAction : ParatiePlusAction
    {
        private Stratigraphy fatherBoring;
        private SoilLayer newSoilLayer;

        public AddSoilLayerTOAction(Stratigraphy boring, SoilLayerTO boringCustomLayerTO)
        {
            // -1 is stored as the stage id because no stage is passed to this action.
            StageId = -1;
            fatherBoring = boring;
            newSoilLayer = SoilLayerTO.CreateMO(boringCustomLayerTO);
            // The layer gets a freshly generated id, replacing any id that came from the transfer
            // object.
            newSoilLayer.Id = GuidGenerator.GenerateNewGuid();
            Name = "AddSoilLayerTOAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            return false;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return ParatiePlusAction.StratigraphyOnlyInvalidating;
        }

        public override int IsInvalidatingFiltration()
        {
            // The two filtration flags are combined with a bitwise OR, so both stratigraphy-only
            // and subsoil filtration are reported as invalidated.
            return ParatiePlusAction.StratigraphyOnlyInvalidating | ParatiePlusAction.SubSoilFiltrationInvalidating;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            return true;
        }

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.AddSoilLayer(fatherBoring, newSoilLayer);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.RemoveSoilLayer(newSoilLayer);
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(AddSoilLayerTOAction));
    }
}
