/*
 * Undoable command that adds a default 3D footing. The constructor creates the footing without
 * reference to the stage. ExecuteCore adds it under the stage's Parent, creates its data for that
 * stage and then activates it from that stage. UnExecuteCore removes the stage-dependent data
 * before deleting the footing.
 */
using ParatiePlus.Util;

using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command;

/// <summary>
/// Add a Footing3D with default values
/// </summary>
public class AddFooting3DAction : ParatiePlusAction {

    private Footing3D _footing3D;
    public AddFooting3DAction(Stage stage) {
        StageId = stage.Id;
        _footing3D = ServiceLocator.Footing3DService.CreateDefaultFooting3D();
        Name = "AddFooting3DAction";
    }

    public override string Name { get; set; }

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

    protected override void ExecuteCore() {
        Stage currentStage = ServiceLocator.MainModelService.GetStageById(StageId);
        // The footing is attached to the parent of the stage, while its stage-dependent data is
        // created for the stage itself.
        ServiceLocator.Footing3DService.AddFooting3D(_footing3D,currentStage.Parent);
        ServiceLocator.Footing3DService.CreateFooting3DStageDependentData(currentStage, _footing3D);
        // Activate the Footing3D to the current stage and all derived
        ServiceLocator.ActivationService.ActivateFromStage(_footing3D, currentStage);
    }
    /// <summary>
    /// Undo deletes in the reverse order of creation: stage data first, then the footing.
    /// </summary>
    protected override void UnExecuteCore() {
        ServiceLocator.Footing3DService.DeleteFooting3DStageDependentData(_footing3D);
        ServiceLocator.Footing3DService.DeleteFooting3D(_footing3D);
    }
}
