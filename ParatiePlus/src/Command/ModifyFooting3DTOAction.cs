/*
 * Makes an undoable edit to a 3D footing together with its stage-dependent data, tied to the stage
 * that is current at construction. The constructor reads the stored footing by the incoming id and
 * turns it into old transfer objects. It clones the caller's objects as the new state. ExecuteCore
 * and UnExecuteCore each build a footing model object from one set of copies. They then call the
 * footing service twice, first to modify the footing and then to modify its stage data.
 */
using log4net;
using ParatiePlus.Properties;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyFooting3DTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyFooting3DTOAction));

        private Footing3DTO newFooting3DTO;
        private Footing3DTO oldFooting3DTO;

        private StageFooting3DDependentDataTO newStageDependentData;
        private StageFooting3DDependentDataTO oldStageDependentData;

        public ModifyFooting3DTOAction(Footing3DTO footing3DTO, StageFooting3DDependentDataTO stageDependentData) : base()
        {
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            // The stored footing is read before any change is applied, so these old copies are
            // what undo restores.
            Footing3D oldFooting3D = ServiceLocator.Footing3DService.GetFooting3DById(footing3DTO.Id);

            oldFooting3DTO = Footing3DTO.CreateTO(oldFooting3D);
            newFooting3DTO = Footing3DTO.Clone(footing3DTO);

            oldStageDependentData = StageFooting3DDependentDataTO.CreateTO(oldFooting3D);
            newStageDependentData = StageFooting3DDependentDataTO.Clone(stageDependentData);

            Name = nameof(ModifyFooting3DTOAction);
        }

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
            return 0;
        }
        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        public override bool HasDataChanged()
        {
            // No change is reported only when both the footing and its stage data are equal by
            // content.
            if (oldFooting3DTO.EqualsByContent(newFooting3DTO) && newStageDependentData.EqualsByContent(oldStageDependentData))
            {
                return false;
            }

            return true;
        }

        protected override void ExecuteCore()
        {
            Footing3D footing3D = Footing3DTO.CreateMO(newFooting3DTO);
            ServiceLocator.Footing3DService.ModifyFooting3D(footing3D);
            // The mapping built from the stage data is indexed by the footing just created to get
            // the entry for it.
            ServiceLocator.Footing3DService.ModifyFooting3DStageDependentData(footing3D, StageFooting3DDependentDataTO.CreateMO(newStageDependentData)[footing3D]);
        }

        protected override void UnExecuteCore()
        {
            // Undo uses the same order as execute: footing first, then its stage data.
            Footing3D oldfooting3D = Footing3DTO.CreateMO(oldFooting3DTO);
            ServiceLocator.Footing3DService.ModifyFooting3D(oldfooting3D);
            ServiceLocator.Footing3DService.ModifyFooting3DStageDependentData(oldfooting3D, StageFooting3DDependentDataTO.CreateMO(oldStageDependentData)[oldfooting3D]);
        }
    }
}
