/*
 * Replaces a design section's analysis stratigraphy as an action that can be undone. The
 * constructor finds the owning design section from the id of the given transfer object, then
 * records the section's current stratigraphy as the old transfer object. Execute builds a model
 * object from the new transfer object, and undo builds one from the old. Each passes that object
 * to the main model service. HasDataChanged compares the two by content.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyAnalysisStratigraphyTOAction : ParatiePlusAction
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ModifyAnalysisStratigraphyTOAction));
        private DesignSection designSection;
        private AnalysisStratigraphyTO newAnalysisStratigraphy;
        private AnalysisStratigraphyTO oldAnalysisStratigraphy;

        public ModifyAnalysisStratigraphyTOAction(AnalysisStratigraphyTO analysisStratigraphyTO)
        {
            // The stratigraphy is looked up through the design section, not through a stage, so -1
            // is stored as the stage id.
            StageId = -1;
            designSection = ServiceLocator.MainModelService.GetDesignSectionByAnalysisStratigraphyId(analysisStratigraphyTO.Id);
            newAnalysisStratigraphy = analysisStratigraphyTO;
            // If the section has no stratigraphy yet, a new AnalysisStratigraphy with a fresh id
            // becomes the old state, so undo writes that default object and not null.
            oldAnalysisStratigraphy = AnalysisStratigraphyTO.CreateTO(designSection.AnalysisStratigraphy != null ? designSection.AnalysisStratigraphy : new AnalysisStratigraphy(GuidGenerator.GenerateNewGuid()));
            Name = "ModifyAnalysisStratigraphyTOAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis() => true;
        public override int IsInvalidatingAnalysisStratigraphy() => 0;
        public override int IsInvalidatingFiltration() => 0;
        public override bool IsInvalidatingSlopeStabilityResults() => false;


        /// <summary>
        /// Reports no change only when the new and old transfer objects are equal by content.
        /// </summary>
        public override bool HasDataChanged()
        {
            if (newAnalysisStratigraphy.EqualsByContent(oldAnalysisStratigraphy))
            {
                return false;

            }
            return true;
        }

        protected override void ExecuteCore()
        {
            var analysisStratigraphy = AnalysisStratigraphyTO.CreateMO(newAnalysisStratigraphy);
            ServiceLocator.MainModelService.ModifyAnalysisStratigraphy(designSection, analysisStratigraphy);
        }

        protected override void UnExecuteCore()
        {
            var analysisStratigraphy = AnalysisStratigraphyTO.CreateMO(oldAnalysisStratigraphy);
            ServiceLocator.MainModelService.ModifyAnalysisStratigraphy(designSection, analysisStratigraphy);
        }
    }
}
