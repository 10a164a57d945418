/*
 * Undoable command that adds a fixed support to a wall. It starts from the fixed-support service's
 * defaults and can copy values from an existing support. The constructor does all the preparation,
 * including placement, so _fixedSupport is ready before execution. ExecuteCore registers the
 * support, creates its stage-dependent data and activates it from the chosen stage. UnExecuteCore
 * deletes the stage data and then the support.
 */
using log4net;

using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;


namespace ParatiePlus.Command;

/// <summary>
/// Add a fixed support with default values
/// </summary>
public class AddFixedSupportAction : ParatiePlusAction {

    private static readonly ILog logger = LogManager.GetLogger(typeof(AddFixedSupportAction));

    private Wall _wall;
    private FixedSupport _fixedSupport;
    /// <summary>
    /// Pater, when given, supplies spacing, slave-node connection, angle, prestress and Z. A null
    /// HorizontalSpacing or PreStress becomes 0, while Angle and Z are read without a null check.
    /// </summary>
    public AddFixedSupportAction(Wall wall, Stage stage, FixedSupport Pater = null) {
        StageId = stage.Id;
        _wall = wall;
        _fixedSupport = ServiceLocator.FixedSupportService.CreateDefaultFixedSupport(_wall);
        if (Pater != null)
        {
            _fixedSupport.HorizontalSpacing = Pater.HorizontalSpacing != null ? new(Pater.HorizontalSpacing.Value) : new(0);
            _fixedSupport.IsConnectedToSlaveNode = Pater.IsConnectedToSlaveNode;
            _fixedSupport.Angle = new PhysicalAngle(Pater.Angle.Value.Value);
            _fixedSupport.PreStress = new PhysicalForce(Pater.PreStress?.Value ?? 0);
            _fixedSupport.Z = new PhysicalLength(Pater.Z.Value.Value);
        }
        // A length of 2 in the M_KN_S_K system is converted into the project's unit system and
        // then used as the height for placement.
        double height= UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;
        height = new PhysicalLength(height).Value.Value;
        // This runs after the copy from Pater, so any Z it assigns replaces the copied Z.
        _fixedSupport.SetNextFreeZ(ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList, height);
        Name = "AddFixedSupportAction";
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

    /// <summary>
    /// Only StageId is stored, so the stage is looked up again here. The support is added before
    /// its stage data is created and before it is activated.
    /// </summary>
    protected override void ExecuteCore() {
        Stage currentStage = ServiceLocator.MainModelService.GetStageById(StageId);
        ServiceLocator.FixedSupportService.AddFixedSupport(_fixedSupport);
        ServiceLocator.FixedSupportService.CreateFixedSupportStageDependentData(currentStage, _fixedSupport);
        ServiceLocator.ActivationService.ActivateFromStage(_fixedSupport, currentStage);
    }
    protected override void UnExecuteCore() {
        ServiceLocator.FixedSupportService.DeleteFixedSupportStageDependentData(_fixedSupport);
        ServiceLocator.FixedSupportService.DeleteFixedSupport(_fixedSupport);
    }
}
