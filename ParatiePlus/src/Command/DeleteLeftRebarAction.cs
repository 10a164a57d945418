using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command;

/**
 * <summary>
 * The DeleteLeftRebarAction class is responsible for deleting the left rebar element
 * from the longitudinal reinforcement in the main model.
 * </summary>
 */
public class DeleteLeftRebarAction : ParatiePlusAction
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(DeleteLeftRebarAction));
    /// <summary>
    /// Both the rebar and its reinforcement are kept so undo can put the bar back into the same
    /// reinforcement.
    /// </summary>
    private readonly LongitudinalReinforcement _longitudinalReinforcement;
    private readonly Rebar _rebar;

    /**
     * <summary>
     * Represents a constructor for the DeleteLeftRebarAction class.
     * Initializes the instance of the class with the given rebar and longitudinal reinforcement.
     * </summary>
     */
    public DeleteLeftRebarAction(Rebar rebar, LongitudinalReinforcement longitudinalReinforcement)
    {
        _longitudinalReinforcement = longitudinalReinforcement;
        _rebar = rebar;
        // The stage id is recorded even though execute and undo do not use it.
        StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
        Name = nameof(DeleteLeftRebarAction);
    }

    /**
     * <summary>
     * Represents the name of the DeleteLeftRebarAction.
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
        // Removing a rebar changes the wall's section, so it invalidates the analysis but not
        // stratigraphy, flux or slope stability.
        return true;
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
     * Represents the core logic of the DeleteLeftRebarAction.
     * </summary>
     */
    protected override void ExecuteCore()
    {
        // Only the left set of bars is touched.
        ServiceLocator.MainModelService.RemoveLeftRebarFromLongitudinalReinforcement(_rebar, _longitudinalReinforcement);
    }

    /**
     * <summary>
     * Represents the core logic for undoing the DeleteLeftRebarAction.
     * </summary>
     */
    protected override void UnExecuteCore()
    {
        ServiceLocator.MainModelService.AddLeftRebarToLongitudinalReinforcement(_rebar, _longitudinalReinforcement);
    }
}
