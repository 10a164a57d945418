/*
 * Undoable command that adds a new default left rebar to a longitudinal reinforcement. Execution
 * adds the rebar through the main model service, and undo removes that same rebar from the same
 * reinforcement.
 */
using log4net;

using ParatiePlus.Util;

using ParatiePlusModel.Model.ModelObject;


namespace ParatiePlus.Command;

/// <summary>
/// This action add a left rebar for a longitudinal reinforcement,
/// </summary>
public class AddLeftRebarAction : ParatiePlusAction {

    private static readonly ILog logger = LogManager.GetLogger(typeof(AddLeftRebarAction));

    private LongitudinalReinforcement _longitudinalReinforcement;
    private Rebar _rebar;
    /// <summary>
    /// This constructor is needed for the DataTemplate
    /// </summary>
    /// <param name="rebar">The rebar for which the corresponding action becomes created</param>
    public AddLeftRebarAction(Rebar rebar)
        : this(ServiceLocator.MainModelService.GetLongitudinalReinforcementByRebarId(rebar.Id)) {
        // The given rebar is used only to find its longitudinal reinforcement by id; the chained
        // constructor then creates a different, default left rebar. StageId is taken from the
        // application's current stage.
        StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
        Name = "AddLeftRebarAction";
    }


    /// <summary>
    /// This constructor does not set StageId; ExecuteCore and UnExecuteCore never read it and work
    /// only on the stored rebar and reinforcement.
    /// </summary>
    public AddLeftRebarAction(LongitudinalReinforcement longitudinalReinforcement) {
        _longitudinalReinforcement = longitudinalReinforcement;
        // The rebar is created once here, so repeated execute and undo add and remove the same
        // instance.
        _rebar = ServiceLocator.MainModelService.CreateDefaultLeftRebar(longitudinalReinforcement);
        Name = "AddLeftRebarAction";
    }
    public override string Name { get; set; }
    public override bool IsInvalidatingAnalysis() {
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
        return true;
    }

    protected override void ExecuteCore() {
        ServiceLocator.MainModelService.AddLeftRebarToLongitudinalReinforcement(_rebar, _longitudinalReinforcement);
    }

    protected override void UnExecuteCore() {
        ServiceLocator.MainModelService.RemoveLeftRebarFromLongitudinalReinforcement(_rebar, _longitudinalReinforcement);
    }
}
