/*
 * Backs a dialog that edits one wall surcharge. Init copies the model object into a transfer
 * object, takes the design section from the current stage's parent, and builds one row for each
 * stage of that section that has stage-dependent data for the surcharge. Ok and Apply both run
 * ApplyModification, which checks slave-node coverage, rebuilds the per-stage data from the rows
 * and registers a modify action with the command manager; Ok then closes the view, while Cancel
 * only closes it. Init must run before any command, since ApplyModification reads the transfer
 * object and the rows it sets.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Utils;
using System.Windows;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.ViewModel;

/// <summary> WallSurcharge property view model class </summary>
public class WallSurchargePropertyViewModel : MvvmlightCompatViewModel
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(WallSurchargePropertyViewModel));

    private WallSurchargePropertyView? _view;
    public WallSurchargePropertyView View { get => _view; set => _view = value; }


    public const string DesignSectionPropertyName = "DesignSection";
    private DesignSection? _designSection;
    public DesignSection? DesignSection
    {
        get => _designSection;
        set
        {
            Set(DesignSectionPropertyName, ref _designSection, value, false);
        }
    }

    public const string _wallSurchargeTOPropertyName = "WallSurchargeTO";
    private WallSurchargeTO? _wallSurchargeTO;
    public WallSurchargeTO? WallSurchargeTO
    {
        get => _wallSurchargeTO;
        set
        {
            Set(_wallSurchargeTOPropertyName, ref _wallSurchargeTO, value, false);
        }
    }


    public const string StageActivationPropertyName = "StageActivation";
    private TBRowsWallSurcharge? _stageActivation;
    public TBRowsWallSurcharge? StageActivation
    {
        get => _stageActivation;
        set => Set(StageActivationPropertyName, ref _stageActivation, value, true);
    }

    public WallSurchargePropertyViewModel()
    {
        Console.WriteLine("******************* CONSTR WallSurchargePropertyViewModel()");
    }

    ~WallSurchargePropertyViewModel()
    {
        Console.WriteLine("******************* DESTR WallSurchargePropertyViewModel()");
        WallSurchargeTO = null;
    }

    public void Init(WallSurcharge wallSurcharge)
    {
        WallSurchargeTO = WallSurchargeTO.CreateTO(wallSurcharge);
        DesignSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;

        //initialization of the activation of loads in the stages
        StageActivation = [];
        
        StageWallSurchargeDependentDataTO stageDependentData = StageWallSurchargeDependentDataTO.CreateTO(wallSurcharge);
        // With no current stage, or a stage without a parent, Init stops here, leaving
        // StageActivation as an empty list.
        if (DesignSection == null)
            return;
        foreach (var stage in DesignSection.StageList)
        {
            // Stages with no entry for this surcharge get no row, and rows follow the order of
            // StageList.
            if (stageDependentData.Data.ContainsKey(stage))
            {
                var tmpRow = new TBRowWallSurcharge(stage, stageDependentData.Data[stage]);

                StageActivation.Add(tmpRow);
            }
        }

    }


    #region OkCommand

    private RelayCommand? _okCommand;
    public RelayCommand OkCommand
    {
        get
        {
            // Each command is created on first access and reused afterwards; the same holds for
            // Apply and Cancel.
            return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
        }
    }
    private void ExecuteOkCommand()
    {
        logger.Debug("ExecuteOkCommand");
        // The dialog closes only when ApplyModification returns true, so a rejected slave check
        // leaves it open for correction.
        if (ApplyModification())
        {
            Close();
        }
    }

    #endregion OkCommand


    #region ApplyCommand

    private RelayCommand? _applyCommand;
    public RelayCommand ApplyCommand
    {
        get
        {
            return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
        }
    }
    private void ExecuteApplyCommand()
    {
        ApplyModification();
    }
    #endregion ApplyCommand


    #region CancelCommand

    private RelayCommand? _cancelCommand;
    public RelayCommand CancelCommand
    {
        get
        {
            return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
        }
    }
    private void ExecuteCancelCommand()
    {
        Close();
    }

    #endregion CancelCommand

    public void Close()
    {
        View.Close();
        this.View = null;
    }

    private bool ApplyModification()
    {
        // When the surcharge is tied to a slave node, the span from LowerElevation to Elevation on
        // its wall must be covered by slave DOFs without gaps. Otherwise a warning is shown, no
        // action is registered and false is returned.
        if(_wallSurchargeTO.IsConnectedToSlaveNode) 
            if(!SlaveUtils.ContinuouslySlaveDofCovering(_wallSurchargeTO.Wall, _designSection, _wallSurchargeTO.LowerElevation, _wallSurchargeTO.Elevation))
            {
                MessageBox.Show(GlobalRes.Warning_Cannot_Assign_to_slave_dof, "Wall surcharge", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
        

        // Starts from a transfer object of the stored surcharge, looked up by id, then empties its
        // per-stage data so it holds exactly the entries taken from the rows.
        StageWallSurchargeDependentDataTO originalStageDependentData = StageWallSurchargeDependentDataTO.CreateTO(ServiceLocator.WallSurchargeService.GetWallSurchargeById(this._wallSurchargeTO.Id));
        originalStageDependentData.Data.Clear();
        foreach (var item in _stageActivation)
        {
            // A missing multiplier, or one with no value, becomes a pure 1. It is written into the
            // row's own data, so the row shows it afterwards.
            if (item.Data.Multiplier == null || item.Data.Multiplier.Value == null)
            {
                item.Data.Multiplier = new PhysicalPure(1);
            }
            // The clone service's result is stored, not the row's object itself.
            WallSurchargeStageDependentData stageData = ServiceLocator.CloneService.CloneWallSurchargeStageDependentData(item.Data);
            originalStageDependentData.Data.Add(item.Stage, stageData);
        }
        // The edited transfer object and the rebuilt stage data reach the model only through this
        // registered action.
        CommandManager.RegisterActionRequest(new ModifyWallSurchargeTOAction(this._wallSurchargeTO, originalStageDependentData));

        return true;
    }
}

/// <summary>
/// Collection type bound to StageActivation, holding one row per stage.
/// </summary>
public class TBRowsWallSurcharge : List<TBRowWallSurcharge> 
{
    public TBRowsWallSurcharge():base() 
    {}
}

public class TBRowWallSurcharge
{
    public TBRowWallSurcharge()
    {
    }

    /// <summary>
    /// Copies the stage's Id and Name into flat properties. Data stays the same object, so edits to
    /// its members are what ApplyModification later reads.
    /// </summary>
    public TBRowWallSurcharge(Stage stage, WallSurchargeStageDependentData data)
    {
        Stage = stage;
        StageNum = stage.Id;
        StageName = stage.Name;
        Data = data;
    }

    public Stage Stage { get; set; }

    public int StageNum { get; set; }
    public string StageName { get; set; }
    public WallSurchargeStageDependentData Data { get; set; }
}
