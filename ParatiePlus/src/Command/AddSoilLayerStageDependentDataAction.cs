/*
 * Applies a new soil to a soil layer for one stage as an undoable action, together with the left
 * and drive flags. It stores transfer objects and rebuilds model objects from them on every
 * execute and undo. Execute hands the original, new and previous soils to the soil layer service.
 * Undo restores the old soil for the same layer, stage and flags. The action invalidates the
 * analysis, subsoil filtration and slope stability results, but not the stratigraphy.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Command
{
    public class AddSoilLayerStageDependentDataAction : ParatiePlusAction
    {
        private SoilLayerTO soilLayerTO;
        private SoilTO oldSoilTO;
        private SoilTO newSoilTO;
        private SoilTO originalSoilTO;
        private SoilTO previousSoilTO;
        private SoilTO defaultSoilTO;
        private bool left;
        private bool drive;

        public AddSoilLayerStageDependentDataAction(SoilLayerTO soilLayerTO, SoilTO originalSoilTO, SoilTO newSoilTO, SoilTO oldSoilTO, SoilTO previousSoilTO, Stage stage, bool left, bool drive)
        {
            this.soilLayerTO = soilLayerTO;
            // Captures a transfer object of the layer's own soil as it stands when the action is
            // built.
            this.defaultSoilTO = SoilTO.CreateTO(soilLayerTO.Soil);
            this.newSoilTO = newSoilTO;
            this.oldSoilTO = oldSoilTO;
            this.originalSoilTO = originalSoilTO;
            this.previousSoilTO = previousSoilTO;
            StageId = stage.Id;
            this.left = left;
            this.drive = drive;
            Name = "AddSoilLayerStageDependentDataAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return ParatiePlusAction.NotInvalidating;
        }

        public override int IsInvalidatingFiltration()
        {
            return ParatiePlusAction.SubSoilFiltrationInvalidating;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        /// <summary>
        /// No change is reported only when an old soil exists and matches the new one by content.
        /// With oldSoilTO null, the action always counts as a change.
        /// </summary>
        public override bool HasDataChanged()
        {
            if (oldSoilTO != null && oldSoilTO.EqualsByContent(newSoilTO))
            {
                return false;
            }
            return true;
        }

        protected override void ExecuteCore()
        {
            // Model objects are rebuilt from the stored transfer objects on each run rather than
            // kept between runs.
            SoilLayer layer = SoilLayerTO.CreateMO(soilLayerTO);
            Soil newSoil = SoilTO.CreateMO(newSoilTO);
            Soil oldSoil = oldSoilTO != null ? SoilTO.CreateMO(oldSoilTO) : null;
            Soil originalSoil = SoilTO.CreateMO(originalSoilTO);
            Soil previousSoil = SoilTO.CreateMO(previousSoilTO);
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);

            ServiceLocator.SoilLayerService.AddSoilLayerStageDependentData(layer, originalSoil, newSoil, previousSoil, stage, left, drive);
        }

        protected override void UnExecuteCore()
        {
            SoilLayer layer = SoilLayerTO.CreateMO(soilLayerTO);
            Soil newSoil = SoilTO.CreateMO(newSoilTO);
            Soil oldSoil = oldSoilTO != null ? SoilTO.CreateMO(oldSoilTO) : null;
            Soil originalSoil = SoilTO.CreateMO(originalSoilTO);
            Soil previousSoil = SoilTO.CreateMO(previousSoilTO);
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);

            // oldSoil is null when no oldSoilTO was given, and it is then passed to the restore
            // call as null.
            ServiceLocator.SoilLayerService.RestoreSoilLayerStageDependentData(layer, oldSoil, stage, left, drive);
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(AddSoilLayerStageDependentDataAction));
    }
}
