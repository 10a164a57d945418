using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command;

/**
 * <summary>
 * Represents an action to delete a leader.
 * </summary>
 */
public class DeleteLeaderAction : ParatiePlusAction
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(DeleteLeaderAction));
    private readonly Leader deletedElement;

    /**
     * <summary>
     * Represents a class that allows the deleting of a leader.
     * </summary>
     */
    public DeleteLeaderAction(Leader element)
    {
        deletedElement = element;
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        // The leader is removed from and restored to the stage that was current when the action
        // was built, even if another stage is shown when undo runs.
        StageId = currentStage.Id;
        Name = nameof(DeleteLeaderAction);
    }

    /**
     * <summary>
     * Represents the name of the DeleteLeaderAction.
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
        // A leader is only a label, so deleting it invalidates no analysis results.
        return false;
    }

    /**
     * <summary>
     * Represents the level of invalidation of the analysis due to a change.
     * </summary>
     */
    public override int IsInvalidatingAnalysisStratigraphy()
    {
        return 0;
    }


    /**
     * <summary>
     * Represents whether a deletion invalidates the flux results.
     * </summary>
     */
    public override int IsInvalidatingFiltration()
    {
        return 0;
    }


    /**
     * <summary>
     * Represents whether a deletion invalidates the slope stability results.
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
     * Represents the core logic of the DeleteLeaderAction.
     * </summary>
     */
    protected override void ExecuteCore()
    {
        // Execute and undo resolve the same stored stage id, keeping removal and restore
        // symmetric.
        var stage = ServiceLocator.MainModelService.GetStageById(StageId);
        ServiceLocator.LeaderService.RemoveLeaderFromStage(stage, deletedElement);
    }

    /**
     * <summary>
     * Represents the core logic for undoing the DeleteLeaderAction.
     * </summary>
     */
    protected override void UnExecuteCore()
    {
        var stage = ServiceLocator.MainModelService.GetStageById(StageId);
        ServiceLocator.LeaderService.AddLeaderToStage(stage, deletedElement);
    }
}
