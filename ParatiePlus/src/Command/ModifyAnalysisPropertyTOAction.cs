/*
 * Replaces a design section's analysis properties as an action that can be undone. The constructor
 * finds the design section that owns the id of the given transfer object, then records that
 * section's current properties as the old transfer object. Execute and undo each build a model
 * object from the new or the old transfer object and pass it to the main model service.
 * HasDataChanged compares the two by content, so an edit that changes nothing reports no change.
 */
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Command
{
    public class ModifyAnalysisPropertyTOAction : ParatiePlusAction
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ModifyAnalysisPropertyTOAction));
        private DesignSection designSection;
        private AnalysisPropertyTO newAnalysisProperties;
        private AnalysisPropertyTO oldAnalysisProperties;

        public ModifyAnalysisPropertyTOAction(
                AnalysisPropertyTO analysisPropertyTO)
        {
            // The properties belong to the design section, not to a stage, so no stage id is taken
            // and -1 is stored.
            StageId = -1;
            designSection = ServiceLocator.MainModelService.GetDesignSectionByAnalysisPropertyId(analysisPropertyTO.Id);
            newAnalysisProperties = analysisPropertyTO;
            // If the section has no properties yet, a new AnalysisProperty with a fresh id is used
            // as the old state, so undo writes those default properties instead of null.
            oldAnalysisProperties = AnalysisPropertyTO.CreateTO(designSection.AnalysisProperty != null ? designSection.AnalysisProperty : new AnalysisProperty(GuidGenerator.GenerateNewGuid()));
            Name = "ModifyAnalysisPropertyTOAction";
        }

        public override string Name { get; set; }
         
        public override bool IsInvalidatingAnalysis() => true;
        public override int IsInvalidatingAnalysisStratigraphy() => 0;
        public override int IsInvalidatingFiltration() => 1;
        public override bool IsInvalidatingSlopeStabilityResults() => true;

        /// <summary>
        /// Returns false only when the new and old transfer objects are equal by content.
        /// </summary>
        public override bool HasDataChanged()
        {
            if (newAnalysisProperties.EqualsByContent(oldAnalysisProperties))
            {
                return false;
            }
            return true;
        }

        protected override void ExecuteCore()
        {
            var analysisProperty = AnalysisPropertyTO.CreateMO(newAnalysisProperties);
            ServiceLocator.MainModelService.ModifyAnalysisProperties(designSection, analysisProperty);
        }

        protected override void UnExecuteCore()
        {
            var analysisProperty = AnalysisPropertyTO.CreateMO(oldAnalysisProperties);
            ServiceLocator.MainModelService.ModifyAnalysisProperties(designSection, analysisProperty);
        }
    }
}
