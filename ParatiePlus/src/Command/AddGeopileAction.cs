/*
 * Undoable command that adds a geopile created by the geopile service for the given stage. It can
 * copy elevations, spacing, capacity, section and efficiency from an existing pile. ExecuteCore
 * adds the pile under the stage's Parent, creates its stage data and activates it from that stage.
 * UnExecuteCore deletes the stage data first and then the pile.
 */
using log4net;

using ParatiePlus.Util;

using ParatiePlusModel.Model.ModelObject;


namespace ParatiePlus.Command;

/// <summary>
/// Add a Geopile with default values
/// </summary>
public class AddGeopileAction : ParatiePlusAction {

    private static readonly ILog logger = LogManager.GetLogger(typeof(AddGeopileAction));

    private Geopile _geopile;
    /// <summary>
    /// Pater is optional; without it, the service's default pile is added unchanged.
    /// </summary>
    public AddGeopileAction(Stage stage, Geopile Pater=null) {
        StageId = stage.Id;
        _geopile = ServiceLocator.GeopileService.CreateDefaultGeopile(stage);
        if (Pater != null)
        {
            // Quantities are rebuilt from their numbers, while Section is assigned as the same
            // reference.
            _geopile.TopElevation = new(Pater.TopElevation.Value.Value);
            _geopile.BottomElevation = new(Pater.BottomElevation.Value.Value);
            _geopile.HorizontalSpacing = new(Pater.HorizontalSpacing.Value.Value);
            _geopile.PileCapacity = new(Pater.PileCapacity.Value.Value);
            _geopile.Section = Pater.Section;
            _geopile.Efficiency = new(Pater.Efficiency.Value.Value);
            // The copy is placed one horizontal spacing beyond Pater; for example, X 3 with
            // spacing 2 gives X 5.
            _geopile.X = new(Pater.HorizontalSpacing.Value.Value + Pater.X.Value.Value);
            
        }
        Name = "AddGeopileAction";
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
        return true;
    }

    public override bool HasDataChanged()
    {
        return true;
    }

    protected override void ExecuteCore() {
        Stage currentStage = ServiceLocator.MainModelService.GetStageById(StageId);
        ServiceLocator.GeopileService.AddGeopile(_geopile, currentStage.Parent);
        ServiceLocator.GeopileService.CreateGeopileStageDependentData(currentStage, _geopile);
        // Activate the geopile to the current stage and all derived
        ServiceLocator.ActivationService.ActivateFromStage(_geopile, currentStage);
    }
    protected override void UnExecuteCore() {
        ServiceLocator.GeopileService.DeleteGeopileStageDependentData(_geopile);
        ServiceLocator.GeopileService.DeleteGeopile(_geopile);
    }
}
