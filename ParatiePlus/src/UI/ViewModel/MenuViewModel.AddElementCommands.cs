/*
 * Gives the main menu its commands for adding supports, loads and 3D elements to the current
 * stage, and for opening modal property dialogs. Each command property builds its RelayCommand on
 * first read and keeps it in a backing field, so every binding gets the same instance. A handler
 * reads the current stage from ServiceLocator.ApplicationService and often resolves a wall or
 * geopile for it. It then checks the stage and its Parent, and either shows a MessageBox or passes
 * an action object to CommandManager.RegisterActionRequest instead of changing the model itself.
 * The left excavation commands copy the first left top-line part into a transfer object, rewrite
 * its point elevations and submit a modify action.
 */
using System.Diagnostics;
using System.Windows;
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.ViewModel;

public partial class MenuViewModel : MvvmlightCompatViewModel
{
    #region ICommand AddTieBackCommand

    /// <summary>
    /// Gets the AddTieBackCommand.
    /// </summary>
    public RelayCommand AddTieBackCommand => _addTieBackCommand
                                             ?? (_addTieBackCommand = new RelayCommand(ExecuteAddTieBackCommand));


    /// <summary>
    /// Adds a tie-back to the wall chosen for the current stage. It needs a current stage, that
    /// stage's Parent and a wall; if any of them is null it shows the select-wall error and
    /// registers nothing.
    /// </summary>
    private void ExecuteAddTieBackCommand()
    {
        logger.Debug("ExecuteAddTieBackCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        // SelectCorrectWall gets the stage before the null check below, so it can be passed a null
        // stage.
        var currentWall = SelectCorrectWall(currentStage);

        // The checks short-circuit from left to right, so currentStage.Parent is only read once
        // currentStage is known to be non-null.
        if (currentStage == null || (currentStage.Parent == null) || (currentWall == null))
        {
            var caption = SystemErrorsRes.Warning;
            MessageBox.Show(SystemErrorsRes.SelectWall, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        var tieBackService = ServiceLocator.TieBackService;
        // When the tie-back service refuses the wall and stage, this method returns without
        // registering anything and shows no message of its own.
        if (tieBackService.CanAddTiebackByWallAndStage(currentWall, currentStage, true))
        {
            // The wall and stage go into the first two constructor slots. The geopile and last
            // slot stay null, unlike the geopile variant below.
            CommandManager.RegisterActionRequest(new AddTieBackAction(currentWall, currentStage, null, null));
        }
    }

    #endregion ICommand AddTieBackCommand

    #region ICommand AddTieBack4VSPCommand

    /// <summary>
    /// ICommand AddTieBack4VSPCommand
    /// </summary>
    public RelayCommand AddTieBack4VSPCommand =>
        _addTieBack4VSPCommand
        ?? (_addTieBack4VSPCommand = new RelayCommand(ExecuteAddTieBack4VSPCommand));


    /// <summary>
    /// Adds a tie-back that is not tied to any wall: only the stage goes to the action. This
    /// handler returns quietly, with no message, when the stage or its Parent is missing.
    /// </summary>
    private void ExecuteAddTieBack4VSPCommand()
    {
        logger.Debug("ExecuteAddTieBack4VSPCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;

        // The property pattern matches only a non-null stage whose Parent is also non-null, so one
        // test covers both null checks.
        if (currentStage is { Parent: not null })
        {
            CommandManager.RegisterActionRequest(new AddTieBackAction(null, currentStage, null, null));
        }
    }

    #endregion ICommand AddTieBack4VSPCommand

    #region ICommand AddTieBackOnGeopileCommand

    /// <summary>
    /// Gets the AddTieBackOnGeopileCommand.
    /// </summary>
    public RelayCommand AddTieBackOnGeopileCommand =>
        _addTieBackOnGeopileCommand
        ?? (_addTieBackOnGeopileCommand = new RelayCommand(ExecuteAddTieBackOnGeopileCommand));


    /// <summary>
    /// Adds a tie-back to the geopile chosen for the current stage. A geopile holds at most one
    /// tie-back, and a second request is turned away with a warning.
    /// </summary>
    private void ExecuteAddTieBackOnGeopileCommand()
    {
        logger.Debug("ExecuteAddTieBackOnGeopileCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        // The geopile helper is called with the stage before that stage is null-checked, in the
        // same way as SelectCorrectWall.
        var currentGeopile = SelectCorrectGeopileElement(currentStage);

        // This warning uses Warning icons and geopile texts, not the Error icon used by the
        // wall-based handlers.
        if (currentStage == null || (currentStage.Parent == null) || (currentGeopile == null))
        {
            MessageBox.Show(MenuRes.warning_SelectGeopile, GlobalRes.MessageBox_Warning, MessageBoxButton.OK,
                MessageBoxImage.Warning);
            return;
        }

        // Any tie-back already attached to the geopile stops the add here, so duplicates are never
        // submitted from this command.
        if (ServiceLocator.GeopileService.GetAttachedTieBack(currentGeopile) != null)
        {
            MessageBox.Show(MenuRes.warning_TiebackAlreadyExists, GlobalRes.MessageBox_Warning, MessageBoxButton.OK,
                MessageBoxImage.Warning);
            return;
        }

        // The wall slot is null and the geopile fills the third slot, which is how this request
        // differs from the wall and VSP tie-back requests.
        CommandManager.RegisterActionRequest(new AddTieBackAction(null, currentStage, currentGeopile, null));
    }

    #endregion ICommand AddTieBackOnGeopileCommand

    #region ICommand AddGeogridCommand

    /// <summary>
    /// Gets the AddGeogridCommand.
    /// </summary>
    public RelayCommand AddGeogridCommand =>
        _addGeogridCommand ?? (_addGeogridCommand = new RelayCommand(ExecuteAddGeogridCommand));


    /// <summary>
    /// Registers a geogrid action for the current stage with false as its flag. The single-geogrid
    /// command below differs only by passing true.
    /// </summary>
    private void ExecuteAddGeogridCommand()
    {
        logger.Debug("ExecuteAddGeogridCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;

        if (currentStage is { Parent: not null })
        {
            // No geogrid is passed in the last argument, so the action receives only the stage and
            // the flag.
            CommandManager.RegisterActionRequest(new AddGeogridAction(currentStage, false, null));
        }
    }

    #endregion ICommand AddGeogridCommand

    #region ICommand AddGeogridSingleCommand

    /// <summary>
    /// Gets the AddGeogridSingleCommand.
    /// </summary>
    public RelayCommand AddGeogridSingleCommand =>
        _addGeogridSingleCommand
        ?? (_addGeogridSingleCommand = new RelayCommand(ExecuteAddGeogridSingleCommand));


    /// <summary>
    /// Same flow as the geogrid command above, with the boolean flag set to true.
    /// </summary>
    private void ExecuteAddGeogridSingleCommand()
    {
        logger.Debug("ExecuteAddGeogridSingleCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;

        if (currentStage is { Parent: not null })
        {
            // If there is no stage or no Parent, nothing is registered and no message is shown.
            CommandManager.RegisterActionRequest(new AddGeogridAction(currentStage, true, null));
        }
    }

    #endregion ICommand AddGeogridSingleCommand



    #region ICommand AddGeopileCommand

    /// <summary>
    /// Gets the AddGeopileCommand.
    /// </summary>
    public RelayCommand AddGeopileCommand =>
        _addGeopileCommand ?? (_addGeopileCommand = new RelayCommand(ExecuteAddGeopileCommand));


    /// <summary>
    /// Adds a geopile to the current stage, but only when the application service enables it for
    /// the given version arguments.
    /// </summary>
    private void ExecuteAddGeopileCommand()
    {
        logger.Debug("ExecuteAddGeopileCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;

        if (currentStage is { Parent: not null })
        {
            // When EnableForVersion returns false, the model is left as it is and only an
            // informational box is shown.
            if (ServiceLocator.ApplicationService.EnableForVersion(20, 0))
            {
                CommandManager.RegisterActionRequest(new AddGeopileAction(currentStage, null));
            }
            else
            {
                // This text is a literal and does not come from the localized resource classes
                // used by the other messages.
                System.Windows.MessageBox.Show("Coming Soon, stay tuned for updates", "Geo Piles",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }

    #endregion ICommand AddGeopileCommand


    #region ICommand AddStrutCommand

    /// <summary>
    /// Gets the AddStrutCommand.
    /// </summary>
    public RelayCommand AddStrutCommand =>
        _addStrutCommand ?? (_addStrutCommand = new RelayCommand(ExecuteAddStrutCommand));


    /// <summary>
    /// Adds a strut to the current stage. The check order is stage first, then whether any strut
    /// section exists, then the service's per-stage check.
    /// </summary>
    private void ExecuteAddStrutCommand()
    {
        logger.Debug("ExecuteAddStrutCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;

        if (currentStage is { Parent: not null })
        {
            // An empty section list gives the no-sections error. A stage without a Parent returns
            // silently before this check is reached.
            if (ServiceLocator.StrutService.GetStrutSections().Count > 0)
            {
                // When the per-stage check fails, nothing is registered and this method shows no
                // message.
                if (ServiceLocator.StrutService.CheckCanAddStrutByStage(currentStage))
                {
                    CommandManager.RegisterActionRequest(new AddStrutAction(currentStage, null));
                }
            }
            else
            {
                var caption = SystemErrorsRes.Warning;
                MessageBox.Show(SystemErrorsRes.NoSectionsAvailable, caption, MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
    }

    #endregion ICommand AddStrutCommand

    #region ICommand AddRakerCommand

    /// <summary>
    /// Gets the AddRakerCommand.
    /// </summary>
    public RelayCommand AddRakerCommand =>
        _addRakerCommand ?? (_addRakerCommand = new RelayCommand(ExecuteAddRakerCommand));


    /// <summary>
    /// Adds a raker to the selected wall. Unlike the strut and slab handlers, the section list is
    /// checked before the stage and wall.
    /// </summary>
    private void ExecuteAddRakerCommand()
    {
        logger.Debug("ExecuteAddRakerCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        Wall currentWall = SelectCorrectWall(currentStage);

        // Because of this order, with zero raker sections and no wall selected the user sees the
        // no-sections error, not the select-wall error.
        if (ServiceLocator.RakerService.GetRakerSections().Count > 0)
        {
            if (currentStage != null && (currentStage.Parent != null) && (currentWall != null))
            {
                // The final argument is null, so the action gets only the wall and the stage.
                CommandManager.RegisterActionRequest(new AddRakerAction(currentWall, currentStage, null));
            }
            else
            {
                // This branch is reached only when sections exist but the stage, its Parent or the
                // wall is missing.
                var caption = SystemErrorsRes.Warning;
                MessageBox.Show(SystemErrorsRes.SelectWall, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        else
        {
            var caption = SystemErrorsRes.Warning;
            MessageBox.Show(SystemErrorsRes.NoSectionsAvailable, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    #endregion ICommand AddRakerCommand

    #region ICommand AddSlabCommand

    /// <summary>
    /// Gets the AddSlabCommand.
    /// </summary>
    public RelayCommand AddSlabCommand =>
        _addSlabCommand ?? (_addSlabCommand = new RelayCommand(ExecuteAddSlabCommand));


    /// <summary>
    /// Adds a slab to the current stage, with the same three-step check as the strut command:
    /// stage, available sections, then the service's per-stage check.
    /// </summary>
    private void ExecuteAddSlabCommand()
    {
        logger.Debug("ExecuteAddSlabCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;

        if (currentStage is { Parent: not null })
        {
            if (ServiceLocator.SlabService.GetSlabSections().Count > 0)
            {
                // A failed per-stage check returns without registering anything and without a
                // message from this method.
                if (ServiceLocator.SlabService.CheckCanAddSlabByStage(currentStage))
                {
                    CommandManager.RegisterActionRequest(new AddSlabAction(currentStage, null));
                }
            }
            else
            {
                // Shown only when the stage and Parent exist but GetSlabSections returns an empty
                // list.
                var caption = SystemErrorsRes.Warning;
                MessageBox.Show(SystemErrorsRes.NoSectionsAvailable, caption, MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
    }

    #endregion ICommand AddSlabCommand

    #region ICommand AddFixedSupportCommand

    /// <summary>
    /// Gets the AddFixedSupportCommand.
    /// </summary>
    public RelayCommand AddFixedSupportCommand =>
        _addFixedSupportCommand
        ?? (_addFixedSupportCommand = new RelayCommand(ExecuteAddFixedSupportCommand));


    /// <summary>
    /// Adds a fixed support to the selected wall. It needs a stage, its Parent and a wall, and
    /// otherwise shows the select-wall error.
    /// </summary>
    private void ExecuteAddFixedSupportCommand()
    {
        logger.Debug("ExecuteAddFixedSupportCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        Wall currentWall = SelectCorrectWall(currentStage);

        if (currentStage != null && (currentStage.Parent != null) && (currentWall != null))
        {
            // The last constructor argument is null, as in the other wall-based add requests.
            CommandManager.RegisterActionRequest(new AddFixedSupportAction(currentWall, currentStage, null));
        }
        else
        {
            var caption = SystemErrorsRes.Warning;
            MessageBox.Show(SystemErrorsRes.SelectWall, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    #endregion ICommand AddFixedSupportCommand

    #region ICommand AddSlipRestraintCommand

    /// <summary>
    /// Gets the AddSlipRestraintCommand.
    /// </summary>
    public RelayCommand AddSlipRestraintCommand =>
        _addSlipRestraintCommand
        ?? (_addSlipRestraintCommand = new RelayCommand(ExecuteAddSlipRestraintCommand));


    /// <summary>
    /// Adds a slip restraint to the selected wall, with the same stage, Parent and wall checks as
    /// the fixed support command.
    /// </summary>
    private void ExecuteAddSlipRestraintCommand()
    {
        logger.Debug("ExecuteAddSlipRestraintCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        Wall currentWall = SelectCorrectWall(currentStage);

        if (currentStage != null && (currentStage.Parent != null) && (currentWall != null))
        {
            // If any of the three checks fails, the else branch below shows the select-wall error
            // and nothing is registered.
            CommandManager.RegisterActionRequest(new AddSlipRestraintAction(currentWall, currentStage, null));
        }
        else
        {
            var caption = SystemErrorsRes.Warning;
            MessageBox.Show(SystemErrorsRes.SelectWall, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    #endregion ICommand AddSlipRestraintCommand

    #region ICommand AddSpringSupportCommand

    /// <summary>
    /// Gets the AddSpringSupportCommand.
    /// </summary>
    public RelayCommand AddSpringSupportCommand =>
        _addSpringSupportCommand
        ?? (_addSpringSupportCommand = new RelayCommand(ExecuteAddSpringSupportCommand));


    /// <summary>
    /// Adds a spring support to the selected wall. This command registers an AddSpringAction, and
    /// the checks match the other wall-based handlers.
    /// </summary>
    private void ExecuteAddSpringSupportCommand()
    {
        logger.Debug("ExecuteAddSpringSupportCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        Wall currentWall = SelectCorrectWall(currentStage);

        if (currentStage != null && (currentStage.Parent != null) && (currentWall != null))
        {
            CommandManager.RegisterActionRequest(new AddSpringAction(currentWall, currentStage, null));
        }
        else
        {
            var caption = SystemErrorsRes.Warning;
            MessageBox.Show(SystemErrorsRes.SelectWall, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    #endregion ICommand AddSpringSupportCommand

    #region ICommand AddAnnularRingCommand

    /// <summary>
    /// Gets the AddAnnularRingCommand.
    /// </summary>
    public RelayCommand AddAnnularRingCommand =>
        _addAnnularRingCommand ?? (_addAnnularRingCommand = new RelayCommand(ExecuteAddAnnularRingCommand));


    /// <summary>
    /// Adds an annular ring to the selected wall. This is only allowed when the stage's Parent is
    /// marked axisymmetric.
    /// </summary>
    private void ExecuteAddAnnularRingCommand()
    {
        logger.Debug("ExecuteAddAnnularRingCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        Wall currentWall = SelectCorrectWall(currentStage);

        // Parent must be confirmed non-null here before Axisymm is read below. Without this, a
        // stage with no Parent would throw instead of showing the select-wall error.
        if (currentStage != null && (currentStage.Parent != null) && (currentWall != null))
        {
            if (currentStage.Parent.Axisymm)
            {
                // This action is built from the wall and stage only, with no trailing null
                // argument.
                CommandManager.RegisterActionRequest(new AddAnnularRingAction(currentWall, currentStage));
            }
            else
            {
                // A wall is selected but the model is not axisymmetric, so the user gets a
                // dedicated caption and message instead of the select-wall error.
                var caption = SystemErrorsRes.AxisymmFalse_Caption;
                MessageBox.Show(SystemErrorsRes.AxisymmFalse_Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        else
        {
            var caption = SystemErrorsRes.Warning;
            MessageBox.Show(SystemErrorsRes.SelectWall, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    #endregion ICommand AddAnnularRingCommand

    #region ICommand AddSurfaceSurchargesCommand

    /// <summary>
    /// Gets the AddSurfaceSurchargesCommand.
    /// </summary>
    public RelayCommand AddSurfaceSurchargesCommand =>
        _addSurfaceSurchargesCommand
        ?? (_addSurfaceSurchargesCommand = new RelayCommand(ExecuteAddSurfaceSurchargesCommand));


    /// <summary>
    /// Adds a distributed surface surcharge by passing false to the shared handler below.
    /// </summary>
    private void ExecuteAddSurfaceSurchargesCommand()
    {
        logger.Debug("ExecuteAddSurfaceSurchargerCommand");
        ExecuteAddSurfaceDistributedOrConcLoad(false);
    }

    #endregion ICommand AddSurfaceSurchargesCommand

    #region ICommand AddSurfaceConcLoadCommand

    /// <summary>
    /// Gets the AddSurfaceConcLoadCommand.
    /// </summary>
    public RelayCommand AddSurfaceConcLoadCommand =>
        _addSurfaceConcLoadCommand
        ?? (_addSurfaceConcLoadCommand = new RelayCommand(ExecuteAddSurfaceConcLoadCommand));


    /// <summary>
    /// Adds a concentrated surface load by passing true to the shared handler below.
    /// </summary>
    private void ExecuteAddSurfaceConcLoadCommand()
    {
        logger.Debug("ExecuteAddSurfaceConcLoadCommand");
        ExecuteAddSurfaceDistributedOrConcLoad(true);
    }

    /// <summary>
    /// Does the work for both surface load commands. The concentrated flag goes straight to
    /// AddSurfaceSurchargeAction, and the surface state the menu binds to is refreshed afterwards.
    /// </summary>
    private void ExecuteAddSurfaceDistributedOrConcLoad(bool concentrated)
    {
        logger.Debug("ExecuteAddSurfaceDistributedOrConcLoad");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        Wall currentWall = SelectCorrectWall(currentStage);

        // The refresh below happens only on this successful branch. If the select-wall error is
        // shown, the cached surface flags keep their old values.
        if (currentStage != null && (currentStage.Parent != null) && (currentWall != null))
        {
            CommandManager.RegisterActionRequest(new AddSurfaceSurchargeAction(currentWall, currentStage, concentrated));

            // Both backing fields are worked out after the request is registered. They are
            // assigned before either notification is raised, so a binding that reacts to the first
            // notification already reads current values for both properties.
            _checkSurface = CheckSurfaces();
            _checkSurfaceIsThere = CheckSurfaceIsTheres();
            RaisePropertyChanged(CheckSurfacePropertyName);
            RaisePropertyChanged(CheckSurfaceIsTherePropertyName);
        }
        else
        {
            var caption = SystemErrorsRes.Warning;
            MessageBox.Show(SystemErrorsRes.SelectWall, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    #endregion ICommand AddSurfaceConcLoadCommand


    #region ICommand AddWallSurchargesCommand

    /// <summary>
    /// Gets the AddWallSurchargesCommand.
    /// </summary>
    public RelayCommand AddWallSurchargesCommand =>
        _addWallSurchargesCommand
        ?? (_addWallSurchargesCommand = new RelayCommand(ExecuteAddWallSurchargesCommand));


    /// <summary>
    /// Adds a surcharge on the selected wall. The action gets only the wall and the stage, and the
    /// checks match the other wall-based handlers.
    /// </summary>
    private void ExecuteAddWallSurchargesCommand()
    {
        logger.Debug("ExecuteAddWallSurchargesCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        Wall currentWall = SelectCorrectWall(currentStage);

        if (currentStage != null && (currentStage.Parent != null) && (currentWall != null))
        {
            CommandManager.RegisterActionRequest(new AddWallSurchargeAction(currentWall, currentStage));
        }
        else
        {
            var caption = SystemErrorsRes.Warning;
            MessageBox.Show(SystemErrorsRes.SelectWall, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    #endregion ICommand AddWallSurchargesCommand

    #region ICommand AddWallLineLoadCommand

    /// <summary>
    /// Gets the AddWallLineLoadCommand.
    /// </summary>
    public RelayCommand AddWallLineLoadCommand =>
        _addWallLineLoadCommand
        ?? (_addWallLineLoadCommand = new RelayCommand(ExecuteAddWallLineLoadCommand));


    /// <summary>
    /// Adds a line load on the selected wall. It needs a stage, its Parent and a wall, and
    /// otherwise shows the select-wall error.
    /// </summary>
    private void ExecuteAddWallLineLoadCommand()
    {
        logger.Debug("ExecuteAddWallLineLoadCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        Wall currentWall = SelectCorrectWall(currentStage);


        if (currentStage != null && (currentStage.Parent != null) && (currentWall != null))
        {
            CommandManager.RegisterActionRequest(new AddWallLineLoadAction(currentWall, currentStage, null));
        }
        else
        {
            var caption = SystemErrorsRes.Warning;
            MessageBox.Show(SystemErrorsRes.SelectWall, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    #endregion ICommand AddWallLineLoadCommand

    #region ICommand AddBuilding3DCommand

    /// <summary>
    /// Gets the AddBuilding3DCommand.
    /// </summary>
    public RelayCommand AddBuilding3DCommand =>
        _addBuilding3DCommand
        ?? (_addBuilding3DCommand = new RelayCommand(ExecuteAddBuilding3DCommand));


    /// <summary>
    /// Adds a 3D building to the current stage. No wall is needed, and a missing stage or Parent
    /// leads to a silent return.
    /// </summary>
    private void ExecuteAddBuilding3DCommand()
    {
        logger.Debug("ExecuteAddBuilding3DCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;

        if (currentStage is { Parent: not null })
        {
            CommandManager.RegisterActionRequest(new AddBuilding3DAction(currentStage));
        }
    }

    #endregion ICommand AddBuilding3DCommand

    #region ICommand AddFooting3DCommand

    /// <summary>
    /// Gets the AddFooting3DCommand.
    /// </summary>
    public RelayCommand AddFooting3DCommand =>
        _addFooting3DCommand ?? (_addFooting3DCommand = new RelayCommand(ExecuteAddFooting3DCommand));


    /// <summary>
    /// Adds a 3D footing to the current stage, following the same stage-only flow as the 3D
    /// building command.
    /// </summary>
    private void ExecuteAddFooting3DCommand()
    {
        logger.Debug("ExecuteAddFooting3DCommand");
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;

        if (currentStage is { Parent: not null })
        {
            CommandManager.RegisterActionRequest(new AddFooting3DAction(currentStage));
        }
    }

    #endregion ICommand AddFooting3DCommand

    #region ICommand AddAreaLoad3DCommand

    /// <summary>
    /// Gets the AddAreaLoad3DCommand.
    /// </summary>
    public RelayCommand AddAreaLoad3DCommand =>
        _addAreaLoad3DCommand ?? (_addAreaLoad3DCommand = new RelayCommand(ExecuteAddAreaLoad3DCommand));


    private void ExecuteAddAreaLoad3DCommand()
    {
        logger.Debug("ExecuteAddAreaLoad3DCommand");
    }

    #endregion ICommand AddAreaLoad3DCommand



    #region ICommand Tabella

    /// <summary>
    /// Gets the Tabella.
    /// </summary>
    public RelayCommand Tabella => _tabella ?? (_tabella = new RelayCommand(ExecuteTabella));


    /// <summary>
    /// Opens the table property dialog with no arguments, so it reads whatever state it needs by
    /// itself.
    /// </summary>
    private void ExecuteTabella()
    {
        logger.Debug("ExecuteTabella");
        var tabellaView = new TabellaPropertyView();
        // ShowDialog is modal and blocks this handler until the user closes the window.
        tabellaView.ShowDialog();
    }

    #endregion ICommand Tabella

    #region ICommand Gant

    /// <summary>
    /// Gets the Gant.
    /// </summary>
    public RelayCommand Gant => _gant ?? (_gant = new RelayCommand(ExecuteGant));

    /// <summary>
    /// Opens a new AlberoView each time and waits modally until it is closed.
    /// </summary>
    private void ExecuteGant()
    {
        logger.Debug("ExecuteGant");
        var alberoView = new AlberoView();
        alberoView.ShowDialog();
    }

    #endregion ICommand Gant

    #region ICommand ShowSoilLayerStageDependentDataViewCommand

    /// <summary>
    /// Gets the ShowSoilLayerStageDependentDataViewCommand.
    /// </summary>
    public RelayCommand ShowSoilLayerStageDependentDataViewCommand =>
        _showSoilLayerStageDependentDataViewCommand
        ?? (_showSoilLayerStageDependentDataViewCommand = new RelayCommand(ExecuteShowSoilLayerStageDependentDataViewCommand));


    /// <summary>
    /// Opens the stage-dependent soil layer dialog with both constructor arguments set to null.
    /// </summary>
    private void ExecuteShowSoilLayerStageDependentDataViewCommand()
    {
        logger.Debug("ExecuteShowSoilLayerStageDependentDataViewCommand");
        SoilLayerStageDependentDataView soilLayerView = new SoilLayerStageDependentDataView(null, null);
        // This call stays modal, so the menu is blocked until the dialog closes.
        soilLayerView.ShowDialog();
    }

    #endregion ICommand ShowSoilLayerStageDependentDataViewCommand

    #region ICommand ShowMaterialStageDependentDataViewCommand

    /// <summary>
    /// Gets the ShowMaterialStageDependentDataViewCommand.
    /// </summary>
    public RelayCommand ShowMaterialStageDependentDataViewCommand =>
        _showMaterialStageDependentDataViewCommand
        ?? (_showMaterialStageDependentDataViewCommand = new RelayCommand(ExecuteShowMaterialStageDependentDataViewCommand));


    /// <summary>
    /// Opens a new stage-dependent material dialog modally and keeps no reference to it afterwards.
    /// </summary>
    private void ExecuteShowMaterialStageDependentDataViewCommand()
    {
        logger.Debug("ExecuteShowMaterialStageDependentDataViewCommand");
        MaterialStageDependentDataView materialView = new MaterialStageDependentDataView();
        materialView.ShowDialog();
    }

    #endregion ICommand ShowMaterialStageDependentDataViewCommand

    #region ICommand ShowZcutViewCommand

    /// <summary>
    /// Gets the ShowZcutViewCommand.
    /// </summary>
    public RelayCommand ShowZcutViewCommand =>
        _showZcutViewCommand ?? (_showZcutViewCommand = new RelayCommand(ExecuteShowZcutViewCommand));


    /// <summary>
    /// Opens the Zcut property dialog modally, with a new instance each time.
    /// </summary>
    private void ExecuteShowZcutViewCommand()
    {
        logger.Debug("ExecuteShowZcutViewCommand");
        ZcutPropertyView zcutView = new ZcutPropertyView();
        zcutView.ShowDialog();
    }

    #endregion ICommand ShowZcutViewCommand

    #region ICommand ShowDredViewCommand

    /// <summary>
    /// Created lazily on first read and cached in its backing field, like the other command
    /// properties.
    /// </summary>
    public RelayCommand ShowDredViewCommand =>
        _showDredViewCommand ?? (_showDredViewCommand = new RelayCommand(ExecuteShowDredViewCommand));

    /// <summary>
    /// Opens the Dred property dialog modally. The handler returns only after the dialog is closed.
    /// </summary>
    private void ExecuteShowDredViewCommand()
    {
        logger.Debug("ExecuteShowDredViewCommand");
        var dredView = new DredPropertyView();
        dredView.ShowDialog();
    }

    #endregion ICommand ShowDredViewCommand

    #region ICommand LeftExcavUpCommand

    /// <summary>
    /// Gets the LeftExcavUpCommand.
    /// </summary>
    public RelayCommand LeftExcavUpCommand =>
        _leftExcavUpCommand ?? (_leftExcavUpCommand = new RelayCommand(ExecuteLeftExcavUpCommand));


    /// <summary>
    /// Raises the first left top-line part of the current stage by one excavation step.
    /// </summary>
    private void ExecuteLeftExcavUpCommand()
    {
        logger.Debug("ExecuteLeftExcavUpCommand");


        // A null current stage ends the command before any top-line part is looked up.
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        if (currentStage == null)
        {
            return;
        }

        // If the stage has no left part, this fresh TopLinePart is what gets
        // converted and submitted. The action then carries a part that is not in the stage's top
        // line.
        var tb = new TopLinePart();

        // Only the first left part is taken. Any later parts of that type are left
        // unchanged.
        foreach (var tlp in currentStage.TopLine.TopLineParts)
        {
            if (tlp.TopLinePartType == TopLinePartTypeEnum.LEFT)
            {
                tb = tlp;
                break;
            }
        }

        // The step is added to each elevation below. Point Z values of -5.0 with a step of 0.5
        // become -4.5.
        var addingExcavationStep = ServiceLocator.MainModelService.GetExcavationStep();
        // Changes go into this transfer object, and the stage's part is updated only through the
        // action registered at the end.
        var tbTO = TopLinePartTO.CreateTO(tb);

        // Every point moves by the same step, so the shape of the profile stays the same and only
        // its level changes.
        for (var i = 0; i < tbTO.PointTOs.Count; i++)
        {
            // The sum is done in decimal and then converted back to double, so decimal fractions
            // add cleanly: 0.1 plus 0.2 gives exactly 0.3 here, while plain double addition gives
            // 0.30000000000000004.
            tbTO.PointTOs[i].Z = new PhysicalLength((double)((decimal)tbTO.PointTOs[i].Z.Value.Value + (decimal)addingExcavationStep.Value.Value));
        }

        // The changed transfer object is submitted as one modify request covering all the points.
        CommandManager.RegisterActionRequest(new ModifyTopLinePartTOAction(tbTO));
    }

    #endregion ICommand LeftExcavUpCommand

    /// <summary>
    /// Sets every point of the first left top-line part to the absolute elevation valore,
    /// which flattens the profile at that level. This differs from the up command, which offsets
    /// each point relative to its current value. When there is no current stage, nothing happens.
    /// </summary>
    public void ExecuteLeftExcavSetCommand (double valore)
    {
        // Public so that other code can pass in a target elevation. Unlike the RelayCommand
        // handlers, it takes a parameter.
        logger.Debug("ExecuteLeftExcavSetCommand");

        // With no current stage, the method ends silently and registers nothing.
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        if (currentStage != null)
        {
            // As in the up command, when no left part exists this new empty part is what
            // gets submitted.
            var tb = new TopLinePart();

            foreach (var tlp in currentStage.TopLine.TopLineParts)
            {
                if (tlp.TopLinePartType == TopLinePartTypeEnum.LEFT)
                {
                    tb = tlp;
                    break;
                }
            }

            ServiceLocator.MainModelService.GetExcavationStep();
            // The part is copied to a transfer object so that the points can be overwritten
            // without touching the stage's part directly.
            var tbTO = TopLinePartTO.CreateTO(tb);

            for (var i = 0; i < tbTO.PointTOs.Count; i++)
            {
                // Every point gets the same value: points at -2.0 and -3.0 with valore -4.0 both
                // end up at -4.0.
                tbTO.PointTOs[i].Z = new PhysicalLength(valore);
            }

            // The flattened profile is submitted as one modify request, in the same way as in the
            // up command.
            CommandManager.RegisterActionRequest(new ModifyTopLinePartTOAction(tbTO));
        }
    }


    #region ICommand LeftExcavDownCommand

    /// <summary>
    /// Gets the LeftExcavDownCommand.
    /// </summary>
    public RelayCommand LeftExcavDownCommand =>
        _leftExcavDownCommand ?? (_leftExcavDownCommand = new RelayCommand(ExecuteLeftExcavDownCommand));
    #endregion ICommand LeftExcavDownCommand
}
