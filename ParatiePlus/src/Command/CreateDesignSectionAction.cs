using log4net;
using ParatiePlusModel.Model.ModelObject;
using static ParatiePlus.Util.ServiceLocator;
using static System.Net.Mime.MediaTypeNames;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Creazione di una sezione di progetto
    /// </summary>
    public class CreateDesignSectionAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(CreateDesignSectionAction));

        private DesignSection newDesignSection;
        /// <summary>
        /// Position at which the section is inserted; redo inserts at the same index each time.
        /// </summary>
        private int indexDS;

        public CreateDesignSectionAction(DesignSection designSection, int index)
        {
            // -1 marks an action that belongs to no stage, since a design section is not tied to
            // one.
            StageId = -1;
            newDesignSection = designSection;
            indexDS = index;
            Name = "CreateDesignSectionAction";
        }       

        #region Properties

        /// <summary>
        /// Get or Set the name of the action
        /// </summary>
        public override string Name { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Determines whether action is jet invalidating analysis.
        /// </summary>
        /// <returns><code>true</code> if this action is invalidating analysis, <code>false</code> otherwise</returns>
        public override bool IsInvalidatingAnalysis()
        {
            // Adding an empty section leaves every existing analysis, stratigraphy, filtration and
            // slope stability result valid, so only the data-changed flag is set.
            return false;
        }

        /// <summary>
        /// Determines whether action is jet invalidating analysis for stratigraphy calcultation.
        /// </summary>
        /// <returns><code>0</code> if this action does not need to recalculate stratigraphy resuslts, 
        /// <code>1</code> otherwise</returns>
        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        /// <summary>
        /// Determines whether action is jet invalidating analysis for filtration calcultation.
        /// </summary>
        /// <returns><code>0</code> if this action does not need to recalculate filtration resuslts, 
        /// <code>1</code> otherwise</returns>
        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        /// <summary>
        /// Determines whether this action is resulting in data changed.
        /// </summary>
        /// <returns><code>true</code> if this action modify data, <code>false</code> otherwise</returns>
        public override bool HasDataChanged()
        {
            return true;
        }

        /// <summary>
        /// Execute action logic
        /// </summary>
        protected override void ExecuteCore()
        {
            // The same section instance is added on every redo, so undo can remove it by
            // reference.
            ParatiePlus.Util.ServiceLocator.MainModelService.AddDesignSection(newDesignSection, indexDS);
        }

        /// <summary>
        /// UnExecute action logic
        /// </summary>
        protected override void UnExecuteCore()
        {
            // Removal is by instance, not by index, so it does not depend on indexDS still being
            // the section's position.
            ParatiePlus.Util.ServiceLocator.MainModelService.DeleteDesignSection(newDesignSection);
        }
        #endregion Methods
    }
}
