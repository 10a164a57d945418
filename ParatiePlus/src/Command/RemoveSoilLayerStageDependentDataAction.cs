/*
 * Records the removal of a soil layer's stage-dependent data as an undoable action. The
 * constructor stores transfer-object copies of the layer and its previous soil, plus the stage Id
 * and the left and drive flags. ExecuteCore rebuilds the layer and asks the soil layer service to
 * remove the data. UnExecuteCore rebuilds both the layer and the soil and asks the service to
 * restore them. The stage is looked up by Id on each call rather than kept as a reference.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class RemoveSoilLayerStageDependentDataAction : ParatiePlusAction
    {
        private SoilLayerTO soilLayerTO;
        private SoilTO oldSoilTO;
        private bool left;
        private bool drive;
        /// <summary>
        /// Only stage.Id is kept, so a null stage throws here; left and drive are passed unchanged
        /// to both service calls.
        /// </summary>
        public RemoveSoilLayerStageDependentDataAction(SoilLayerTO soilLayerTO, SoilTO oldSoilTO, Stage stage, bool left, bool drive)
        {
            this.soilLayerTO = soilLayerTO;
            this.oldSoilTO = oldSoilTO;
            StageId = stage.Id;
            this.left = left;
            this.drive = drive;
            Name = "RemoveSoilLayerStageDependentDataAction";
        }

        #region IParatiePlusAction members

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
            return 2;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            return true;
        }

        #endregion

        #region Undo/Redo implementation

        protected override void ExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            SoilLayer oldSoilLayer = SoilLayerTO.CreateMO(soilLayerTO);
            ServiceLocator.SoilLayerService.RemoveSoilLayerStageDependentData(oldSoilLayer, stage, left, drive);
        }

        /// <summary>
        /// Undo needs the old soil as well as the layer, which is why the constructor takes
        /// oldSoilTO even though ExecuteCore never reads it.
        /// </summary>
        protected override void UnExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            SoilLayer oldSoilLayer = SoilLayerTO.CreateMO(soilLayerTO);
            Soil oldSoil = SoilTO.CreateMO(oldSoilTO);
            ServiceLocator.SoilLayerService.RestoreSoilLayerStageDependentData(oldSoilLayer, oldSoil, stage, left, drive);
        }

        #endregion

        #region Log4Net implementation

        private static readonly log4net.ILog logger = LogManager.GetLogger(typeof(RemoveSoilLayerStageDependentDataAction));

        #endregion
    }
}
