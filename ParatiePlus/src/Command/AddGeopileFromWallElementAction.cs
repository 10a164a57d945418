/*
 * Undoable command that turns a wall element into a geopile. The pile starts from the geopile
 * service's defaults for the stage and takes its elevations, spacing, position, section and
 * capacities from the element. Execution and undo follow the same sequence as the plain geopile
 * action: add, create stage data and activate, then the reverse.
 */
using log4net;

using ParatiePlus.TransferObject;
using ParatiePlus.Util;

using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

using System.Collections.Generic;

namespace ParatiePlus.Command;

/// <summary>
/// Add a Geopile with default values
/// </summary>
public class AddGeopileFromWallElementAction : ParatiePlusAction {

    private static readonly ILog logger = LogManager.GetLogger(typeof(AddGeopileFromWallElementAction));

    private Geopile _geopile;
    public AddGeopileFromWallElementAction(Stage stage, WallElement Pater)
    {
        StageId = stage.Id;
        _geopile = ServiceLocator.GeopileService.CreateDefaultGeopile(stage);
        // A null Pater leaves the default pile as created, even though the parameter has no
        // default value.
        if (Pater != null)
        {
            // The element's Z becomes the pile top and ZMin becomes the bottom; both are read
            // without null checks.
            _geopile.TopElevation = new(Pater.Z.Value.Value);
            _geopile.BottomElevation = new(Pater.ZMin.Value.Value);
            // A missing spacing or Mp becomes 0, and efficiency is fixed at 1.0. X is kept, so the
            // pile sits at the element's position.
            _geopile.HorizontalSpacing = new(Pater.HorizontalSpacing?.Value??0);
            _geopile.PileCapacity = new(Pater.Mp?.Value??0);
            _geopile.Efficiency = new(1.0);
            _geopile.X = new(Pater.X.Value.Value);
            _geopile.Section = Pater.Section;

            // Capacities per unit length are turned into capacities per pile by multiplying by the
            // concrete spacing; an empty or null list keeps the default list.
            if (Pater.MpList != null && Pater.MpList.Count>0) {

                // The concrete spacing comes from a transfer object built from the element and is
                // applied to every entry; Z and Description are carried over unchanged.
                WallElementTO to=WallElementTO.CreateTO(Pater);
                double cSp = ServiceLocator.WallElementService.GetConcreteSpacing(to);

                List<MpData<PhysicalMoment>> list = [];
                foreach (MpData<PhysicalMomentPerUnit> mp in Pater.MpList)
                {
                    // Worked example: 300 per unit with a concrete spacing of 0.5 gives 150 for
                    // one pile.
                    list.Add(new MpData<PhysicalMoment>(mp.Z, new PhysicalMoment(mp.MpPositive * cSp), new PhysicalMoment(mp.MpNegative * cSp), mp.Description));
                }
                // The new list replaces the pile's existing MpList as a whole.
                _geopile.MpList=list;
            }
            

        }
        Name = "AddGeopileFromWallElementAction";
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
