/*
 * Undoable command that adds a flux viewport. The constructor asks the water-line service for a
 * default viewport for the given stage. ExecuteCore adds that same instance to the stage found by
 * StageId, and UnExecuteCore deletes it from that stage again.
 */
using log4net;

using ParatiePlus.Util;

using ParatiePlusModel.Model.ModelObject;


namespace ParatiePlus.Command;

/// <summary>
/// Add a Flux Viewport with default values
/// </summary>
public class AddFluxViewPortAction : ParatiePlusAction {

    private static readonly ILog logger = LogManager.GetLogger(typeof(AddFluxViewPortAction));

    private ViewPort viewPort;
    public AddFluxViewPortAction(Stage stage) {
        StageId = stage.Id;
        viewPort = ServiceLocator.WaterLineService.CreateDefaultFluxViewPort(stage);
        Name = "AddFluxViewPortAction";
    }

    public override string Name { get; set; }

    /// <summary>
    /// Reports false, unlike the fixed support, 3D footing, geogrid and geopile actions, while
    /// HasDataChanged still reports true.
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
        // add the flux viewport to the stage
        ServiceLocator.WaterLineService.AddFluxViewPort(stage, viewPort);
    }

    /// <summary>
    /// The stage is resolved by id again, so undo acts on whichever Stage object currently has that
    /// id.
    /// </summary>
    protected override void UnExecuteCore() {
        Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
        ServiceLocator.WaterLineService.DeleteFluxViewPort(stage, viewPort);
    }
}
