/*
 * Undoable command that adds a geogrid. The geogrid service builds it from the stage and the
 * single flag, and values from an existing geogrid can then overwrite it. Execution adds it under
 * the stage's Parent, creates its data for that stage and activates it from there. Undo deletes
 * the stage data and then the geogrid. Both fields are readonly, so one action always adds and
 * removes the same geogrid instance.
 */
using ParatiePlus.Util;

using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Command;

/// <summary>
/// Add a Geogrid with default values
/// </summary>
public class AddGeogridAction : ParatiePlusAction {
    private readonly Geogrid _geogrid;
    private readonly Geogrid _pater;
    /// <summary>
    /// The single flag only steers the default creation; when pater is given, its Single value is
    /// copied over the result.
    /// </summary>
    public AddGeogridAction(Stage stage,bool single=false, Geogrid pater = null) {
        StageId = stage.Id;
        _geogrid = ServiceLocator.GeogridService.CreateDefaultGeogrid(stage, single);
        Name = "AddGeogridAction";
        if (pater != null)
        {
            _pater = pater;
            // Every physical quantity is rebuilt from its numeric value, so the new geogrid holds
            // newly created quantity objects; type, flags and catalog fields are assigned
            // directly.
            _geogrid.GeogridType = _pater.GeogridType;
            _geogrid.Angle = new PhysicalAngle(_pater.Angle.Value);
            _geogrid.HorizontalSpacing = new PhysicalLength(_pater.HorizontalSpacing.Value);
            _geogrid.IsConnectedToSlaveNode = _pater.IsConnectedToSlaveNode;
            _geogrid.Length = new PhysicalLength(_pater.Length.Value);
            _geogrid.PreStress = new PhysicalForce(_pater.PreStress.Value);
            _geogrid.Geogrid_Alpha_Factor = new PhysicalPure(_pater.Geogrid_Alpha_Factor.Value);
            _geogrid.Geogrid_Tensile_Capacity = new PhysicalForcePerUnit(_pater.Geogrid_Tensile_Capacity.Value);
            _geogrid.SoilNail_Bond_Strength = new PhysicalPressure(_pater.SoilNail_Bond_Strength.Value);
            _geogrid.SoilNail_Dia = new PhysicalLength(_pater.SoilNail_Dia.Value);
            _geogrid.SoilNail_Horizontal_Spacing = new PhysicalLength(_pater.SoilNail_Horizontal_Spacing.Value);
            _geogrid.SoilNail_Tensile_Capacity = new PhysicalForce(_pater.SoilNail_Tensile_Capacity.Value);
            _geogrid.SoilNail_Use_Element_Bond_Strength = _pater.SoilNail_Use_Element_Bond_Strength;
            _geogrid.NeglectVerticalStress = _pater.NeglectVerticalStress;
            _geogrid.Geogrid_NeglectFrontEnd = _pater.Geogrid_NeglectFrontEnd;
            // Each source quantity here and above is read without a null check, so pater must have
            // all of them set.
            _geogrid.Geogrid_Tensile_Capacity_Factor_FrontEnd = new PhysicalPure(_pater.Geogrid_Tensile_Capacity_Factor_FrontEnd.Value.Value);
            _geogrid.Geogrid_cohesion_coefficient= new PhysicalPure(_pater.Geogrid_cohesion_coefficient.Value.Value);
            _geogrid.Geogrid_friction_coefficient = new PhysicalPure(_pater.Geogrid_friction_coefficient.Value.Value);
            _geogrid.Geogrid_scale_effect_factor = new PhysicalPure(_pater.Geogrid_scale_effect_factor.Value.Value);
            _geogrid.Single = _pater.Single;
            _geogrid.CatalogManufacture= _pater.CatalogManufacture;
            _geogrid.CatalogModel = _pater.CatalogModel;
            _geogrid.CatalogType = _pater.CatalogType;
        }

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

    /// <summary>
    /// Reports true, as the geopile actions do, unlike the fixed-support and 3D footing actions.
    /// </summary>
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
        // The geogrid is registered under the parent of the stage, while its stage-dependent data
        // and activation use the stage itself.
        ServiceLocator.GeogridService.AddGeogrid(_geogrid,currentStage.Parent);
        ServiceLocator.GeogridService.CreateGeogridStageDependentData(currentStage, _geogrid);
        // Activate the geogrid to the current stage and all derived
        ServiceLocator.ActivationService.ActivateFromStage(_geogrid, currentStage);
    }
    protected override void UnExecuteCore() {
        ServiceLocator.GeogridService.DeleteGeogridStageDependentData(_geogrid);
        ServiceLocator.GeogridService.DeleteGeogrid(_geogrid);
    }
}
