using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command;

/**
 * <summary>
 * The DeleteFluxViewPortAction class is responsible for deleting a flux view port.
 * </summary>
 */
public class DeleteFluxViewPortAction : ParatiePlusAction
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(DeleteFluxViewPortAction));
    private readonly ViewPort deletedElement;

    /**
     * <summary>
     * Represents a constructor for the DeleteFluxViewPortAction class.
     * Initializes the instance of the class with the given view port.
     * </summary>
     */
    public DeleteFluxViewPortAction(ViewPort element)
    {
        deletedElement = element;
        // The stage is stored by id and resolved again at execute and undo time, so both act on
        // the stage that was current when the action was created.
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        StageId = currentStage.Id;
        Name = nameof(DeleteFluxViewPortAction);
    }
    /**
     * <summary>
     * Represents the name of the DeleteFluxViewPortAction.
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
        // Removing a flow view area changes nothing that is analysed, so no results are
        // invalidated.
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
     * Represents the core logic of the DeleteFluxViewPortAction.
     * </summary>
     */
    protected override void ExecuteCore()
    {
        // The stage is looked up by id each time rather than holding a reference to it.
        var stage = ServiceLocator.MainModelService.GetStageById(StageId);
        ServiceLocator.WaterLineService.DeleteFluxViewPort(stage, deletedElement);
    }

    /**
     * <summary>
     * Represents the core logic for undoing the DeleteFluxViewPortAction.
     * </summary>
     */
    protected override void UnExecuteCore()
    {
        var stage = ServiceLocator.MainModelService.GetStageById(StageId);
        ServiceLocator.WaterLineService.AddFluxViewPort(stage, deletedElement);
    }
}
