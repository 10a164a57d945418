/*
 * Removes one rebar from the right side of a longitudinal reinforcement as an undoable command.
 * The rebar and its reinforcement are both held by reference from construction, so undo re-adds
 * that exact rebar object to the same reinforcement through the model service. The stage id is
 * recorded, but neither execute nor undo uses it.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command;

public class DeleteRightRebarAction : ParatiePlusAction
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(DeleteRightRebarAction));
    private LongitudinalReinforcement _longitudinalReinforcement;
    private Rebar _rebar;

    public DeleteRightRebarAction(Rebar rebar, LongitudinalReinforcement longitudinalReinforcement)
    {
        _longitudinalReinforcement = longitudinalReinforcement;
        _rebar = rebar;
        StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
        Name = "DeleteRightRebarAction";
    }

    public override string Name { get; set; }

    /// <summary>
    /// Changing the reinforcement invalidates analysis results but no stratigraphy, filtration or
    /// slope stability results.
    /// </summary>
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
        return true;
    }

    protected override void ExecuteCore()
    {
        ServiceLocator.MainModelService.RemoveRightRebarFromLongitudinalReinforcement(_rebar,
            _longitudinalReinforcement);
    }

    protected override void UnExecuteCore()
    {
        ServiceLocator.MainModelService.AddRightRebarToLongitudinalReinforcement(_rebar, _longitudinalReinforcement);
    }
}
