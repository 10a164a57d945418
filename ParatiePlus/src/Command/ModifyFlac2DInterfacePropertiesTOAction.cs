/*
 * Makes an undoable replacement of the Flac2D interface properties held by the current design
 * assumption. The constructor copies the stored properties as the old state and clones the
 * caller's transfer object as the new state. ExecuteCore and UnExecuteCore turn the chosen copy
 * into a model object and hand it to the main model service.
 */
using log4net;
using ParatiePlus.Properties;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyFlac2DInterfacePropertiesTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyProjectInfoAction));
        private Flac2DInterfacePropertiesTO oldFlac2D;
        private Flac2DInterfacePropertiesTO newFlac2D;

        public ModifyFlac2DInterfacePropertiesTOAction(Flac2DInterfacePropertiesTO flac2DTO) : base()
        {
            StageId = -1;
            Flac2DInterfaceProperties flac2DInterfaceProperties = ServiceLocator.ApplicationService.CurrentDesignAssumption.Flac2DInterfaceProperties;

            oldFlac2D = Flac2DInterfacePropertiesTO.CreateTO(flac2DInterfaceProperties);
            newFlac2D = Flac2DInterfacePropertiesTO.Clone(flac2DTO);

            Name = "ModifyFlac2DInterfacePropertiesAction";
        }

        public override string Name { get; set; }

        /// <summary>
        /// Changing these properties reports no invalidation of the analysis, and the stratigraphy,
        /// filtration and slope stability hooks below report none either.
        /// </summary>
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
            return 0;
        }
        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        public override bool HasDataChanged()
        {
            // Reports a change whenever the two copies differ by content.
            if (!oldFlac2D.EqualsByContent(newFlac2D))
            {
                return true;
            }

            return false;
        }

        protected override void ExecuteCore()
        {
            Flac2DInterfaceProperties NewflacTO = Flac2DInterfacePropertiesTO.CreateMO(newFlac2D);
            ServiceLocator.MainModelService.ModifyFlac2DProperties(NewflacTO);
        }

        /// <summary>
        /// Undo rebuilds the model object from the old copy, so the stored properties return to
        /// their state at construction.
        /// </summary>
        protected override void UnExecuteCore()
        {
            Flac2DInterfaceProperties oldFlacMO = Flac2DInterfacePropertiesTO.CreateMO(oldFlac2D);
            ServiceLocator.MainModelService.ModifyFlac2DProperties(oldFlacMO);
        }
    }
}
