using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command;

/**
 * <summary>
 * Represents an action to delete a design section.
 * </summary>
 */
public class DeleteDesignSectionAction : ParatiePlusAction
{
    private static readonly ILog logger = LogManager.GetLogger(typeof (DeleteDesignSectionAction));

    private readonly DesignSection deletedDesignSection;

    /**
     * <summary>
     * Represents a class that allows the deletion of a design section.
     * </summary>
     */
    public DeleteDesignSectionAction(DesignSection designSection)
    {
        // -1 marks this action as not tied to any stage, since it removes a whole section.
        StageId = -1;
        deletedDesignSection = designSection;
        Name = nameof(DeleteDesignSectionAction);
    }

    /**
     * <summary>
     * Represents the name of the DeleteDesignSectionAction.
     * </summary>
     */
    public override string Name { get; set; }

    /**
     * <summary>
     * Represents whether a change invalidates the analysis.
     * </summary>
     */
    public override bool IsInvalidatingAnalysis()
    {
        return true;
    }

    /**
     * <summary>
     * Represents the level of invalidation of the analysis due to a change.
     * </summary>
     */
    public override int IsInvalidatingAnalysisStratigraphy()
    {
        // Deleting a section reports no stratigraphy, flux or slope stability invalidation, only
        // the general analysis flag.
        return 0;
    }


    /**
     * <summary>
     * Represents whether a deletion of a design section invalidates the flux results.
     * </summary>
     */
    public override int IsInvalidatingFiltration()
    {
        return 0;
    }


    /**
     * <summary>
     * Represents whether a deletion of a design section invalidates the slope stability results.
     * </summary>
     */
    public override bool IsInvalidatingSlopeStabilityResults()
    {
        return false;
    }

    /**
     * <summary>
     * Represents whether the data has changed.
     * </summary>
     */
    public override bool HasDataChanged()
    {
        return true;
    }

    /**
     * <summary>
     * Represents the core logic of the DeleteDesignSectionAction.
     * </summary>
     */
    protected override void ExecuteCore()
    {
        // The section object is kept whole, so undo re-adds the same instance with its stages and
        // elements.
        ServiceLocator.MainModelService.DeleteDesignSection(deletedDesignSection);
    }

    /**
     * <summary>
     * Represents the core logic for undoing the DeleteDesignSectionAction.
     * </summary>
     */
    protected override void UnExecuteCore()
    {
        // The same -1 passed here is also used as the section's stage id.
        ServiceLocator.MainModelService.AddDesignSection(deletedDesignSection, -1);
    }
}
