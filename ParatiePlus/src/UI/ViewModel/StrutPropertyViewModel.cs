/*
 * Backs the strut property dialog. Init copies a model strut into an editable StrutTO plus one
 * grid row per stage, and the view binds to these. OK and Apply validate the edits and send them
 * back as a registered ModifyStrutTOAction. Section and waler edits open nested modal dialogs
 * whose callbacks refresh this view model. Adding a waler registers its action at once and then
 * re-reads the strut from StrutService. Init must run before any command, since every command
 * reads StrutTO and its Id.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ParatiePlus.UI.ViewModel {
    public class StrutPropertyViewModel : MvvmlightCompatViewModel {
    private static readonly ILog logger = LogManager.GetLogger(typeof(StrutPropertyViewModel));

    /// <summary>
    /// Assigned by the caller after construction; Close clears it after closing the window, and
    /// UpdateSections checks it for null.
    /// </summary>
    private StrutPropertyView _view;

    public const string _strutTOPropertyName = "StrutTO";
    private StrutTO _strutTO = null;

    public const string StageActivationPropertyName = "StageActivation";
    /// <summary>
    /// Rows in DesignSection.StageList order, one per stage that has strut data; ApplyModification
    /// rebuilds the stage data from these rows alone.
    /// </summary>
    private TBRowsStrut _stageActivation = null;


    private RelayCommand _okCommand;
    private RelayCommand _editSectionCommand;
    private RelayCommand _editWalerCommand;
    private RelayCommand _editSecondWalerCommand;
    private RelayCommand _addWalerCommand;
    private RelayCommand _addSecondWalerCommand;
    private RelayCommand _applyCommand;
    private RelayCommand _cancelCommand;

    public StrutPropertyViewModel() {
        Console.WriteLine("******************* CONSTR StrutPropertyViewModel()");
    }

    ~StrutPropertyViewModel() {
        Console.WriteLine("******************* DESTR StrutPropertyViewModel()");
        this.StrutTO = null;
    }

    /// <summary>
    /// DesignSection comes from the current stage; with no current stage it is null and no rows
    /// are built.
    /// </summary>
    public void Init(Strut strut) {
        this.StrutTO = StrutTO.CreateTO(strut);
        this.Wall = strut.Wall;
        this.DesignSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;

        this.StageActivation = new TBRowsStrut();
        // sw maps each stage to the strut's data for it; a stage missing from the map gets no row
        // and so is left out of what ApplyModification writes.
        var sw = StageStrutDependentDataTO.CreateTO(strut);
        if (this.DesignSection != null)
        foreach (Stage stage in this.DesignSection.StageList) {
            if (sw.Data.ContainsKey(stage)) {
                TBRowStrut row = new TBRowStrut(stage, sw.Data[stage]);
                this.StageActivation.Add(row);
            }
        }
    }

    public StrutPropertyView View {
        get { return _view; }
        set {
            _view = value;
        }
    }
    public const string WallPropertyName = "Wall";
    private Wall _wall = null;
    public Wall Wall {
        get {
            return _wall;
        }

        set {
            Set<Wall>(WallPropertyName, ref _wall, value);
        }
    }

    public const string DesignSectionPropertyName = "DesignSection";
    private DesignSection _designSection = null;
    public DesignSection DesignSection {
        get {
            return _designSection;
        }

        set {
            Set<DesignSection>(DesignSectionPropertyName, ref _designSection, value);
        }
    }

    public StrutTO StrutTO {
        get {
            return _strutTO;
        }

        set {
            Set<StrutTO>(_strutTOPropertyName, ref _strutTO, value);
        }
    }

    public TBRowsStrut StageActivation {
        get {
            return _stageActivation;
        }

        set {
            Set<TBRowsStrut>(StageActivationPropertyName, ref _stageActivation, value, true);
        }
    }

    public RelayCommand OkCommand {
        get {
            return _okCommand
                ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
        }
    }
    private void ExecuteOkCommand() {
        logger.Debug("ExecuteOkCommand");
        // Close runs even when ApplyModification returns early after a CanCommit warning, so in
        // that case the dialog closes without saving.
        ApplyModification();
        Close();
    }


    public RelayCommand EditSectionCommand {
        get {
            return _editSectionCommand
                ?? (_editSectionCommand = new RelayCommand(ExecuteEditSectionCommand));
        }
    }
    private void ExecuteEditSectionCommand() {
        logger.Debug("ExecuteEditSectionCommand");

        GeneralSectionTO generalSection = null;
        // With no section, the catalog opens with a null selection.
        if (StrutTO.Section != null) {
            generalSection = GeneralSectionTO.CreateTO(StrutTO.Section);
        }

        var view = new WallSectionCatalogView(generalSection);
        var viewModel = (WallSectionCatalogViewModel)view.DataContext;
        // The catalog calls UpdateSections, which asks this view to refresh; nothing is read back
        // from the dialog after it closes.
        viewModel.SetCallback(UpdateSections);
        _ = view.ShowDialog();
        // Destroy runs only after the modal ShowDialog has returned.
        view.Destroy();
    }

    public RelayCommand EditWalerCommand {
        get {
            return _editWalerCommand
                ?? (_editWalerCommand = new RelayCommand(ExecuteEditWalerCommand));
        }
    }
    private void ExecuteEditWalerCommand() {
        logger.Debug("ExecuteEditWalerCommand");

        var view = new WalerPropertyView();
        // The view model comes from the DI container, while the view is created here and attached
        // through SetView.
        var viewModel = ServiceLocator.Provider.GetRequiredService<WalerPropertyViewModel>();
        var walerTO = WalerTO.CreateTO(StrutTO.Waler, this.StrutTO);
        viewModel.SetView(view, walerTO);
        // UpdateWaler reloads both walers from the model, so the second-waler command reuses the
        // same callback.
        viewModel.SetCallback(UpdateWaler);
        _ = view.ShowDialog();
    }

    public RelayCommand EditSecondWalerCommand {
        get {
            return _editSecondWalerCommand
                ?? (_editSecondWalerCommand = new RelayCommand(ExecuteEditSecondWalerCommand));
        }
    }
    private void ExecuteEditSecondWalerCommand() {
        logger.Debug("ExecuteEditSecondWalerCommand");
        var view = new WalerPropertyView();
        var viewModel = ServiceLocator.Provider.GetRequiredService<WalerPropertyViewModel>();
        var walerTO = WalerTO.CreateTO(StrutTO.SecondWaler, this.StrutTO);
        viewModel.SetView(view, walerTO);
        viewModel.SetCallback(UpdateWaler);
        _ = view.ShowDialog();
    }

    public RelayCommand AddWalerCommand {
        get {
            return _addWalerCommand
                ?? (_addWalerCommand = new RelayCommand(ExecuteAddWalerCommand));
        }
    }
    private void ExecuteAddWalerCommand() {
        logger.Debug("ExecuteAddWalerCommand");
        // Acts only when no waler exists; with a waler already present the command does nothing.
        if (StrutTO.Waler is null) {
            var strut = ServiceLocator.StrutService.GetStrutById(this._strutTO.Id);
            // Index 0 goes with Wall and the Waler slot; the second-waler command uses 1,
            // SecondWall and SecondWaler.
            var action = new AddWalerTOAction(strut.Wall, strut, ServiceLocator.ApplicationService.CurrentStage, 0);
            if (!action.IsValid()) {
                // An invalid action is dropped without a message, and StrutTO stays unchanged.
                return;
            }
            CommandManager.RegisterActionRequest(action);
            // The strut is fetched again after the action is registered, so the new waler is read
            // from the model.
            var newstrut = ServiceLocator.StrutService.GetStrutById(this._strutTO.Id);
            var newWaler = WalerTO.CreateTO(newstrut.Waler, newstrut);
            _strutTO.Waler = newWaler;
            // The StrutTO instance is unchanged, so the setter would not notify; the change is
            // raised by hand to refresh bindings on its walers.
            RaisePropertyChanged(_strutTOPropertyName);
        }
    }

    public RelayCommand AddSecondWalerCommand {
        get {
            return _addSecondWalerCommand
                ?? (_addSecondWalerCommand = new RelayCommand(ExecuteAddSecondWalerCommand));
        }
    }
    private void ExecuteAddSecondWalerCommand() {
        logger.Debug("ExecuteAddSecondWalerCommand");
        if (StrutTO.SecondWaler is null) {
            var strut = ServiceLocator.StrutService.GetStrutById(this._strutTO.Id);
            var action = new AddWalerTOAction(strut.SecondWall, strut, ServiceLocator.ApplicationService.CurrentStage, 1);
            if (!action.IsValid()) {
                return;
            }
            CommandManager.RegisterActionRequest(action);
            var newstrut = ServiceLocator.StrutService.GetStrutById(this._strutTO.Id);
            var newWaler = WalerTO.CreateTO(newstrut.SecondWaler, newstrut);
            _strutTO.SecondWaler = newWaler;
            RaisePropertyChanged(_strutTOPropertyName);
        }
    }

    public RelayCommand ApplyCommand {
        get {
            return _applyCommand
                ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
        }
    }
    private void ExecuteApplyCommand() {
        ApplyModification();
    }


    public RelayCommand CancelCommand {
        get {
            return _cancelCommand
                ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
        }
    }
    /// <summary>
    /// Cancel applies nothing, but walers added through the add commands were already registered
    /// and are not undone here.
    /// </summary>
    private void ExecuteCancelCommand() {
        Close();
    }

    public void Close() {
        this.View.Close();
        this.View = null;
    }

    private void ApplyModification() {
        // CanCommit shows its own warning, so a failed check just returns.
        if (!this.CanCommit())
            return;

        var strut = ServiceLocator.StrutService.GetStrutById(this._strutTO.Id);
        var data = StageStrutDependentDataTO.CreateTO(strut);

        // The freshly built map is emptied and refilled from the grid rows, so the rows alone
        // decide which stages carry data.
        data.Data.Clear();
        foreach( TBRowStrut row in this._stageActivation) {
            // Each row's Data goes through the clone service, and the result is stored instead of
            // the row's own object.
            ParatiePlusModel.Model.StrutStageDependentData not = ServiceLocator.CloneService.CloneStrutStageDependentData(row.Data);
            data.Data.Add(row.Stage, not);
        }

        CommandManager.RegisterActionRequest(new ModifyStrutTOAction(this._strutTO, data));
    }


    private void UpdateSections() {
        if (_view != null) {
            _view.UpdateSections();
        }
    }

    private void UpdateWaler() {
        var id = this.StrutTO.Id;
        var sto = this.StrutTO;
        this.StrutTO = null; // rimuove il legame
        var strut = ServiceLocator.StrutService.GetStrutById(id);
        // Only Waler and SecondWaler are taken from the rebuilt t; every other field of sto,
        // including unsaved edits, is kept.
        var t = StrutTO.CreateTO(strut);
        sto.Waler = t.Waler; // assegna il valore calcolato sulla base del nuovo ST0
        sto.SecondWaler = t.SecondWaler;
        this.StrutTO = sto; // ripristina il bind
    }

    private bool CanCommit() {
        // Checks run against the current stage's section, not the DesignSection stored by Init.
        var stage = ParatiePlus.Util.ServiceLocator.ApplicationService.CurrentStage;
        var leftWallExtension = ParatiePlus.Util.ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallLeft);
        var rightWallExtension = ParatiePlus.Util.ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallRight);
        // Z must lie in [maxZ, minZ], bounded by the larger Item1 and the smaller Item2 of the two
        // wall extensions. For example, extensions (-10, 0) and (-12, 2) give maxZ -10 and minZ 0,
        // so Z -5 passes and Z -11 is rejected.
        double minZ = Math.Min(leftWallExtension.Item2.Value.Value, rightWallExtension.Item2.Value.Value);
        double maxZ = Math.Max(leftWallExtension.Item1.Value.Value, rightWallExtension.Item1.Value.Value);
        if (this.StrutTO.Z.Value.Value > minZ || this.StrutTO.Z.Value.Value < maxZ) {
            MessageBox.Show(StrutPropertyRes.Warning_NoWallZCoordinate, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Hand);
            return false;
        }
        // For a strut on a slave node, every non-null wall of the section needs at least one
        // element on slave DOFs at the strut's Z; null entries are skipped and not counted.
        if (StrutTO.IsConnectedToSlaveNode) {
            DesignSection parent = stage.Parent;
            int noOfEnablesWalls = 0;
            int walls = 0;
            List<Wall> list = ServiceLocator.MainModelService.GetAllWallsByDesignSection(parent);
            foreach (Wall wall in list) {
                if (wall != null) {
                    ++walls;
                    int noOfWallElementsOnSlaveDofs = ParatieAnalysis.Utils.SlaveUtils.NoOfWallElementsOnSlaveDofs(wall, parent, StrutTO.Z);
                    if (noOfWallElementsOnSlaveDofs > 0) {
                        ++noOfEnablesWalls;
                    }
                }
            }
            // For example, two walls with only one of them enabled gives 1 < 2, which blocks the
            // commit.
            if (noOfEnablesWalls < walls) {
                MessageBox.Show(GlobalRes.Warning_Cannot_Assign_to_slave_dof, "Tieback element", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
        }
        return true;
    }
}
}
