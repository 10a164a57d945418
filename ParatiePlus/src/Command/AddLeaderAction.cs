/*
 * Undoable command that adds a caller-supplied leader to a stage. The constructor keeps that exact
 * Leader instance and only the stage's id. ExecuteCore looks the stage up and adds the leader
 * through the leader service, and UnExecuteCore removes the same instance from the stage with that
 * id.
 */
using log4net;

using ParatiePlus.Util;

using ParatiePlusModel.Model.ModelObject;


namespace ParatiePlus.Command;

/// <summary>
/// This action adds a leader lines to the current stage.
/// </summary>
public class AddLeaderAction : ParatiePlusAction {

    private static readonly ILog logger = LogManager.GetLogger(typeof(AddLeaderAction));

    private Leader leader;
    public AddLeaderAction(Stage stage, Leader leader) {
        StageId = stage.Id;
        this.leader = leader;
        Name = "AddLeaderAction";
    }
    public override string Name { get; set; }


    /// <summary>
    /// Reports no effect on the analysis, stratigraphy, filtration or slope stability, yet
    /// HasDataChanged reports true.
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
        return true;
    }

    protected override void ExecuteCore() {
        Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
        ServiceLocator.LeaderService.AddLeaderToStage(stage, leader);
    }

    protected override void UnExecuteCore() {
        Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
        ServiceLocator.LeaderService.RemoveLeaderFromStage(stage, leader);
    }
}
