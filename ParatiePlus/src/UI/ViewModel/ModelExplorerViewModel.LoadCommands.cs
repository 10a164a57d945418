/*
 * Handles the model explorer tree's context commands for longitudinal reinforcement, supports,
 * surcharges, wall loads and well points. Each handler reads the tree's selected item and, where
 * it needs a model object, looks that object up by the item's id through a ServiceLocator service.
 * Most handlers act only when the selected item's type matches the command and do nothing
 * otherwise. A handler ends in one of three ways: it opens a modal property dialog, it sets the
 * application's current selection and current stage, or it hands an action request to
 * CommandManager, which performs the model change. The command properties create their
 * RelayCommand on first read and keep it in a backing field, so later reads return the same
 * instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using log4net;
using CommunityToolkit.Mvvm.Input;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// This class contains properties that the ModelExplorer can use.
    /// It implements a simple property change notification mechanism
    /// that supports WPF data binding.
    /// </summary>
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {
        #region commands

        /// <summary>
        /// Opens the property dialog for a longitudinal reinforcement. The dialog is built on one
        /// representative rebar rather than on the reinforcement itself.
        /// </summary>
        private void ExecuteLongReinfPropertyCommand()
        {
            logger.Debug("ExecuteLongReinfPropertyCommand");

            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            // The && short-circuits, so Item.Type is read only when the selection is a
            // ModelExplorerItemViewModel; any other item type leaves the method without effect.
            if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.LONG_REINF)
            {
                LongitudinalReinforcement _longReinf = ServiceLocator.MainModelService.GetLongitudinalReinforcementById(_currItem.Item.Id);

                if (_longReinf != null)
                {
                    // The rebar is chosen in a fixed priority: first left rebar, else first right
                    // rebar, else first generic rebar. For example, if LeftRebars is empty and
                    // RightRebars holds two bars, RightRebars[0] is shown.
                    Rebar _rebar = null;
                    if (_longReinf.LeftRebars != null && _longReinf.LeftRebars.Count > 0)
                        _rebar = _longReinf.LeftRebars[0];
                    else if (_longReinf.RightRebars != null && _longReinf.RightRebars.Count > 0)
                        _rebar = _longReinf.RightRebars[0];
                    else if (_longReinf.GenericRebars != null && _longReinf.GenericRebars.Count > 0)
                        _rebar = _longReinf.GenericRebars[0];

                    // If all three lists are null or empty, no dialog opens.
                    if (_rebar != null)
                    {
                        ReinfLongitRectPropertyView rebarWindow = new ReinfLongitRectPropertyView(_rebar);
                        // ShowDialog blocks until the user closes the window, so the handler
                        // returns only after editing ends.
                        rebarWindow.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// The ?? returns the cached command on later reads, so the handler delegate is created
        /// only once.
        /// </summary>
        public RelayCommand SelectLongReinfCommand => _selectLongReinfCommand ?? (_selectLongReinfCommand = new RelayCommand(ExecuteSelectLongReinfCommand));

        /// <summary>
        /// Selects a longitudinal reinforcement in the drawing and switches the current stage to
        /// the first stage where its wall is active.
        /// </summary>
        private void ExecuteSelectLongReinfCommand()
        {
            logger.Debug("ExecuteSelectLongReinfCommand");

            // get selected element in view
            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.LONG_REINF)
            {
                LongitudinalReinforcement _longReinf = ServiceLocator.MainModelService.GetLongitudinalReinforcementById(_currItem.Item.Id);

                if (_longReinf != null)
                {
                    // The selected rebar follows the same left, right, generic priority as the
                    // property command; if all lists are empty, CurrentSelection keeps its
                    // previous value.
                    if (_longReinf.LeftRebars != null && _longReinf.LeftRebars.Count > 0)
                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(_longReinf.LeftRebars[0]);
                    else if (_longReinf.RightRebars != null && _longReinf.RightRebars.Count > 0)
                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(_longReinf.RightRebars[0]);
                    else if (_longReinf.GenericRebars != null && _longReinf.GenericRebars.Count > 0)
                        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(_longReinf.GenericRebars[0]);

                    // The design section holds the per-stage data dictionaries that decide which
                    // stage becomes current below.
                    DesignSection _desSec = ServiceLocator.MainModelService.GetDesignSectionByLongitudinalReinforcementId(_longReinf.Id);
                    // The reinforcement belongs either to a plain wall element or to a combined
                    // wall element; the plain wall lookup is tried first and the combined lookup
                    // runs only when it returns null.
                    BaseWallElement _wall = ServiceLocator.WallElementService.GetWallElementByLongitudinalReinforcementId(_longReinf.Id);
                    if (_wall != null)
                    {
                        // ContainsKey guards the indexer below, which would throw
                        // KeyNotFoundException for a wall with no per-stage data; in that case the
                        // current stage is left unchanged.
                        if (_desSec.StageWallElementDependentDataDictionary.ContainsKey((WallElement)_wall))
                        {
                            // Stages are visited in the dictionary's enumeration order and the
                            // first one whose data is Active becomes current; break stops the
                            // search there. If no stage is active, the current stage does not
                            // change.
                            foreach (Stage _stage in _desSec.StageWallElementDependentDataDictionary[(WallElement)_wall].Keys)
                            {
                                if (_desSec.StageWallElementDependentDataDictionary[(WallElement)_wall][_stage].Active)
                                {
                                    ServiceLocator.ApplicationService.CurrentStage = _stage;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same stage search as above, but using the dictionary keyed by
                        // CombinedWallElement.
                        BaseWallElement _combinedWall = ServiceLocator.CombinedWallElementService.GetCombinedWallElementByLongitudinalReinforcementId(_longReinf.Id);
                        if (_combinedWall != null)
                        {
                            if (_desSec.StageCombinedWallElementDependentDataDictionary.ContainsKey((CombinedWallElement) _combinedWall))
                            {
                                foreach (Stage _stage in _desSec.StageCombinedWallElementDependentDataDictionary[(CombinedWallElement)_combinedWall].Keys)
                                {
                                    if (_desSec.StageCombinedWallElementDependentDataDictionary[(CombinedWallElement)_combinedWall][_stage].Active)
                                    {
                                        ServiceLocator.ApplicationService.CurrentStage = _stage;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cached on first read like the other command properties.
        /// </summary>
        public RelayCommand AddLongReinfCommand => _addLongReinfCommand ?? (_addLongReinfCommand = new RelayCommand(ExecuteAddLongReinfCommand));

        /// <summary>
        /// Adds a longitudinal reinforcement cage to the selected structural element. The parent
        /// item's type decides whether the element is looked up as a wall or as a combined wall,
        /// while the id comes from the selected item itself.
        /// </summary>
        private void ExecuteAddLongReinfCommand()
        {
            logger.Debug("ExecuteAddLongReinfCommand");
            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.STRUCTURAL_ELEMENT)
            {
                ModelExplorerItemViewModel _parentItem = _currItem.Parent;
                if (_parentItem != null)
                {
                    BaseWallElement _selectedWall = null;
                    if (_parentItem.Item.Type == ModelExplorerItemTypeEnum.WALL_ELEMENT)
                    {
                        _selectedWall = ServiceLocator.WallElementService.GetWallElementById(_currItem.Item.Id);
                    }
                    else if (_parentItem.Item.Type == ModelExplorerItemTypeEnum.COMBINED_WALL_ELEMENT && ServiceLocator.ApplicationService.EnableForVersion(20))
                    {
                        // This branch is reached only when EnableForVersion(20) returns true;
                        // otherwise _selectedWall stays null and the command does nothing.
                        _selectedWall = ServiceLocator.CombinedWallElementService.GetCombinedWallElementById(_currItem.Item.Id);
                        // questa serve perché altrimenti sulla selected wall la caching strategy è none
                        DesignSection _ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(_selectedWall.Id);
                    }

                    // A failed lookup leaves _selectedWall null, and the command ends without a
                    // message.
                    if (_selectedWall != null)
                    {
                        // A cage cannot be added to sheet piles or to any section with a steel
                        // shape: the error box is shown and the method returns before any action
                        // is registered.
                        if (_selectedWall.GetSection().SectionType == WallSectionTypeEnum.SHEETPILES ||
                            _selectedWall.GetSection().SteelSectionType != SteelSectionTypeEnum.None)
                        {
                            string _title = SystemErrorsRes.Warning;
                            MessageBox.Show(WallSectionsCatalogRes.Message_CannotAddReinfCage_steelShape, _title, MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }

                        // Caso in cui il diametro è < della distanza tra il cls e baricentro acciaio e
                        //                      <della sqrt(distcls^2+interasse/2^2) in caso di sez offsettata
                        bool _isLongReinfRectGenerable = true;
                        // Only combined sections can fail the overlap check; for any other wall
                        // the flag stays true.
                        if (_selectedWall is CombinedWallElement)
                        {
                            CombinedWallSection _combSec = _selectedWall.GetSection() as CombinedWallSection;
                            double _concreteSpacing = (double)_combSec.ConcreteSpacing;
                            double _concreteDistance = (double)_combSec.ConcreteDistance;
                            double _concreteDia = (double)_combSec.ConcreteDiameter;
                            double _combSecHeight;
                            if (_combSec.Offsetted)
                            {
                                // With an offset layout the available height is the diagonal to
                                // the neighbouring element. For example, distance 0.5 and spacing
                                // 0.8 give sqrt(0.25 + 0.16) ≈ 0.640, which passes for a diameter
                                // of 0.6.
                                _combSecHeight = Math.Sqrt(Math.Pow(_concreteDistance, 2) + Math.Pow(_concreteSpacing / 2, 2));
                            }
                            else
                            {
                                // Without an offset only the distance counts; with distance 0.5
                                // and diameter 0.6 the check fails.
                                _combSecHeight = _concreteDistance;
                            }

                            // Equality still counts as generable, since the comparison is >=.
                            _isLongReinfRectGenerable = _combSecHeight >= _concreteDia;
                        }

                        if (_isLongReinfRectGenerable)
                        {
                            // The model is not changed here; the addition is delegated to
                            // CommandManager as an AddLongitudinalReinforcementAction for the
                            // wall.
                            CommandManager.RegisterActionRequest(new AddLongitudinalReinforcementAction(_selectedWall));
                        }
                        else
                        {
                            // Reached when the concrete diameter exceeds the available height
                            // computed above.
                            MessageBox.Show(WallSectionsCatalogRes.Message_CannotAddReinfCage_overlapping, SystemErrorsRes.Warning, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The stage arrives as the command parameter from the binding, not from the tree
        /// selection.
        /// </summary>
        public RelayCommand<Stage> AddSurfaceSurchargeCommand => _addSurfaceSurchargeCommand ?? (_addSurfaceSurchargeCommand = new RelayCommand<Stage>(ExecuteAddSurfaceSurchargeCommand));

        private void ExecuteAddSurfaceSurchargeCommand(Stage stage)
        {
            logger.Debug("ExecuteAddSurfaceSurchargeCommand");
            // A null stage makes the command a no-op.
            if (stage != null)
            {
                ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
                if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.SURFACE_SURCHARGE_ROOT)
                {
                    // The action receives the stage and null as its second argument.
                    CommandManager.RegisterActionRequest(new AddSurfaceSurchargeAction(stage, null));
                }
            }
        }

        public RelayCommand<Stage> AddSurchargeCommand => _addSurchargeCommand ?? (_addSurchargeCommand = new RelayCommand<Stage>(ExecuteAddSurchargeCommand));

        /// <summary>
        /// Ensures the stage has included surcharges and then opens their dialog, so the same
        /// command serves both to create and to edit.
        /// </summary>
        private void ExecuteAddSurchargeCommand(Stage stage)
        {
            logger.Debug("ExecuteAddSurchargeCommand");
            if (stage != null)
            {
                ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
                if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.SURCHARGE_ROOT)
                {
                    // New default surcharges are created when the stage has none or when the
                    // existing ones are excluded; if they are already included, only the dialog
                    // opens.
                    if (stage.Surcharges == null || !stage.Surcharges.IncludeSurcharges)
                    {
                        stage.Surcharges = ServiceLocator.SurchargesService.CreateDefaultSurcharge(stage);
                        // The add action is registered only in the creation branch, so reopening
                        // existing surcharges registers nothing.
                        CommandManager.RegisterActionRequest(new AddSurchargeAction(stage));
                    }

                    // The dialog edits whatever the stage holds after the branch above, either the
                    // existing or the newly created surcharges.
                    SurchargesPropertyView surPropView = new SurchargesPropertyView(stage.Surcharges);
                    surPropView.ShowDialog();
                }
            }
        }

        public RelayCommand<object[]> AddWallSurchargeCommand => _addWallSurchargeCommand ?? (_addWallSurchargeCommand = new RelayCommand<object[]>(ExecuteAddWallSurchargeCommand));

        /// <summary>
        /// The parameter array is expected to hold the stage at index 0 and the wall at index 1.
        /// </summary>
        private void ExecuteAddWallSurchargeCommand(object[] param)
        {
            logger.Debug("ExecuteAddWallSurchargeCommand");
            // Any length other than 2 makes the command a no-op.
            if (param.Length == 2)
            {
                // The as casts yield null for items of the wrong type, and those nulls are passed
                // on to the action unchanged.
                Stage stage = param[0] as Stage;
                Wall wall = param[1] as Wall;

                ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
                if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.WALL_SURCHARGE_ROOT)
                {
                    CommandManager.RegisterActionRequest(new AddWallSurchargeAction(wall, stage, null));
                }
            }
        }

        public RelayCommand<object[]> AddWellPointCommand => _addWellPointCommand ?? (_addWellPointCommand = new RelayCommand<object[]>(ExecuteAddWellPointCommand));

        /// <summary>
        /// Only the stage at index 0 is used, but the array must still hold exactly two items for
        /// the command to run.
        /// </summary>
        private void ExecuteAddWellPointCommand(object[] param)
        {
            logger.Debug("ExecuteWellPointCommand");
            if (param.Length == 2)
            {
                Stage stage = param[0] as Stage;

                ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
                if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.WELLPOINT_ROOT)
                {
                    // The action receives the stage and null as its second argument.
                    CommandManager.RegisterActionRequest(new AddWellPointAction(stage, null));
                }
            }
        }

        public RelayCommand<object[]> AddWallLineLoadCommand => _addWallLineLoadCommand ?? (_addWallLineLoadCommand = new RelayCommand<object[]>(ExecuteAddWallLineLoadCommand));

        /// <summary>
        /// Same parameter layout as the wall surcharge command: stage at index 0, wall at index 1,
        /// and any other length does nothing.
        /// </summary>
        private void ExecuteAddWallLineLoadCommand(object[] param)
        {
            logger.Debug("ExecuteAddWallLineLoadCommand");

            if (param.Length == 2)
            {
                Stage stage = param[0] as Stage;
                Wall wall = param[1] as Wall;

                ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
                if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.WALL_LINE_LOAD_ROOT)
                {
                    CommandManager.RegisterActionRequest(new AddWallLineLoadAction(wall, stage, null));
                }
            }
        }

        public RelayCommand SpringSupportPropertyCommand => _springSupportPropertyCommand ?? (_springSupportPropertyCommand = new RelayCommand(ExecuteSpringSupportPropertyCommand));

        /// <summary>
        /// Opens the property dialog of the selected spring support, if the id resolves to a
        /// spring.
        /// </summary>
        private void ExecuteSpringSupportPropertyCommand()
        {
            logger.Debug("ExecuteAddWallLineLoadCommand");

            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.SPRING_SUPPORT)
            {
                Spring _spring = ServiceLocator.SpringService.GetSpringById(_currItem.Item.Id);
                if (_spring != null)
                {
                    SpringPropertyView _springWindow = new SpringPropertyView(_spring);
                    _springWindow.ShowDialog();
                }
            }
        }

        public RelayCommand FixedSupportPropertyCommand => _fixedSupportPropertyCommand ?? (_fixedSupportPropertyCommand = new RelayCommand(ExecuteFixedSupportPropertyCommand));

        /// <summary>
        /// Opens the property dialog of the selected fixed support, if the id resolves to one.
        /// </summary>
        private void ExecuteFixedSupportPropertyCommand()
        {
            logger.Debug("ExecuteFixedSupportPropertyCommand");

            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.FIXED_SUPPORT)
            {
                FixedSupport _fixedSupport = ServiceLocator.FixedSupportService.GetFixedSupportById(_currItem.Item.Id);
                if (_fixedSupport != null)
                {
                    FixedSupportPropertyView _fixedSupportWindow = new FixedSupportPropertyView(_fixedSupport);
                    _fixedSupportWindow.ShowDialog();
                }
            }
        }

        /// <summary>
        /// The ??= assignment has the same effect as the ?? pattern used by the other properties.
        /// </summary>
        public RelayCommand SurfaceSurchargePropertyCommand => _surfaceSurchargePropertyCommand ??=
                    new RelayCommand(ExecuteSurfaceSurchargePropertyCommand);

        /// <summary>
        /// Opens the property dialog of the selected surface surcharge; an id that does not resolve
        /// opens nothing.
        /// </summary>
        private void ExecuteSurfaceSurchargePropertyCommand()
        {
            logger.Debug("ExecuteSurfaceSurchargePropertyCommand");
            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.SURFACE_SURCHARGE)
            {
                SurfaceSurcharge _surchargeSurface = ServiceLocator.SurfaceSurchargeService.GetSurfaceSurchargeById(_currItem.Item.Id);

                if (_surchargeSurface != null)
                {
                    SurfaceSurchargePropertyView surchargeSurfaceWindow = new SurfaceSurchargePropertyView(_surchargeSurface);
                    surchargeSurfaceWindow.ShowDialog();
                }
            }
        }

        public RelayCommand SurchargePropertyCommand => _surchargePropertyCommand ?? (_surchargePropertyCommand = new RelayCommand(ExecuteSurchargePropertyCommand));

        private void ExecuteSurchargePropertyCommand()
        {
            logger.Debug("ExecuteSurchargePropertyCommand");
            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            // Surcharges are looked up through their owning stage; the null check here makes the
            // second call on the next line safe to dereference.
            if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.SURCHARGE && ServiceLocator.SurchargesService.GetStageBySurchargesId(_currItem.Item.Id) != null)
            {
                Surcharges _surcharge = ServiceLocator.SurchargesService.GetStageBySurchargesId(_currItem.Item.Id).Surcharges;

                // Excluded surcharges get no dialog here; they are reincluded through the add
                // surcharge command on their stage.
                if (_surcharge != null && _surcharge.IncludeSurcharges)
                {
                    SurchargesPropertyView surchargeWindow = new SurchargesPropertyView(_surcharge);
                    surchargeWindow.ShowDialog();
                }
            }
        }

        public RelayCommand WallSurchargePropertyCommand => _wallSurchargePropertyCommand ?? (_wallSurchargePropertyCommand = new RelayCommand(ExecuteWallSurchargePropertyCommand));

        /// <summary>
        /// Opens the property dialog of the selected wall surcharge, if the id resolves to one.
        /// </summary>
        private void ExecuteWallSurchargePropertyCommand()
        {
            logger.Debug("ExecuteWallSurchargePropertyCommand");

            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.WALL_SURCHARGE)
            {
                WallSurcharge _surcharge = ServiceLocator.WallSurchargeService.GetWallSurchargeById(_currItem.Item.Id);

                if (_surcharge != null)
                {
                    WallSurchargePropertyView surchargeWindow = new WallSurchargePropertyView(_surcharge);
                    surchargeWindow.ShowDialog();
                }
            }
        }

        public RelayCommand WellPointPropertyCommand => _wellPointPropertyCommand ?? (_wellPointPropertyCommand = new RelayCommand(ExecuteWellPointPropertyCommand));

        /// <summary>
        /// Opens the property dialog of the selected well point, if the id resolves to one.
        /// </summary>
        private void ExecuteWellPointPropertyCommand()
        {
            logger.Debug("ExecuteWellPointPropertyCommand");

            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.WELLPOINT)
            {
                WellPoint _wellPoint = ServiceLocator.WellPointService.GetWellPointById(_currItem.Item.Id);

                if (_wellPoint != null)
                {
                    WellPointPropertyView wellPointWindow = new WellPointPropertyView(_wellPoint);
                    wellPointWindow.ShowDialog();
                }
            }
        }

        public RelayCommand WallLineLoadPropertyCommand => _wallLineLoadPropertyCommand ?? (_wallLineLoadPropertyCommand = new RelayCommand(ExecuteWallLineLoadPropertyCommand));

        /// <summary>
        /// Opens the property dialog of the selected wall line load, if the id resolves to one.
        /// </summary>
        private void ExecuteWallLineLoadPropertyCommand()
        {
            logger.Debug("ExecuteWallLineLoadPropertyCommand");

            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.WALL_LINE_LOAD)
            {
                WallLineLoad _wallLineLoad = ServiceLocator.WallLineLoadService.GetWallLineLoadById(_currItem.Item.Id);

                if (_wallLineLoad != null)
                {
                    WallLineLoadPropertyView wallLineLoadWindow = new WallLineLoadPropertyView(_wallLineLoad);
                    wallLineLoadWindow.ShowDialog();
                }
            }
        }

        public RelayCommand SelectSurfaceSurchargeCommand => _selectSurfaceSurchargeCommand ?? (_selectSurfaceSurchargeCommand = new RelayCommand(ExecuteSelectSurfaceSurchargeCommand));

        /// <summary>
        /// Selects a surface surcharge in the drawing and switches the current stage to the first
        /// stage where that surcharge is active.
        /// </summary>
        private void ExecuteSelectSurfaceSurchargeCommand()
        {
            logger.Debug("ExecuteSelectSurfaceSurchargeCommand");

            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (_currItem != null && _currItem.Item.Type == ModelExplorerItemTypeEnum.SURFACE_SURCHARGE)
            {
                SurfaceSurcharge _surcharge = ServiceLocator.SurfaceSurchargeService.GetSurfaceSurchargeById(_currItem.Item.Id);

                // The selection is set before the stage search, so it is updated even when no
                // stage is active.
                ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(_surcharge);

                DesignSection _ds = ServiceLocator.MainModelService.GetDesignSectionBySurfaceSurchargeId(_surcharge.Id);
                // ContainsKey guards the indexer; a surcharge with no per-stage data keeps the
                // current stage unchanged.
                if (_ds.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(_surcharge))
                {
                    foreach (Stage _stage in _ds.StageSurfaceSurchargeDependentDataDictionary[_surcharge].Keys)
                    {
                        // The first stage in enumeration order whose data is Active wins, and
                        // break ends the search there.
                        if (_ds.StageSurfaceSurchargeDependentDataDictionary[_surcharge][_stage].Active)
                        {
                            ServiceLocator.ApplicationService.CurrentStage = _stage;
                            break;
                        }
                    }
                }
            }
        }

        public RelayCommand DeleteAnyLoadCommand => _deleteAnyLoadCommand ?? (_deleteAnyLoadCommand = new RelayCommand(ExecuteDeleteAnyLoadActionCommand));

        /// <summary>
        /// Deletes the selected load after the user confirms. Surface surcharges, wall line loads
        /// and wall surcharges all go through the same DeleteBaseLoadOnWallAction.
        /// </summary>
        private void ExecuteDeleteAnyLoadActionCommand()
        {
            logger.Debug("ExecuteDeleteAnyLoadActionCommand");

            ModelExplorerItemViewModel _currItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
            if (_currItem != null)
            {
                // The prompt appends the item name in angle brackets; for an item named Q1 the
                // text ends with " <Q1> ". Any answer other than Yes leaves the model untouched.
                if (MessageBox.Show(GlobalRes.MessageBox_DeleteElement + " <" + _currItem.Name + "> ",
                        GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    // Only three item types are handled; for any other type the confirmation is
                    // shown but nothing is deleted.
                    switch (_currItem.Item.Type)
                    {
                        case ModelExplorerItemTypeEnum.SURFACE_SURCHARGE:
                            SurfaceSurcharge _surSur = ServiceLocator.SurfaceSurchargeService.GetSurfaceSurchargeById(_currItem.Item.Id);
                            logger.Debug("deleting stageB " + _surSur);
                            CommandManager.RegisterActionRequest(new DeleteBaseLoadOnWallAction(_surSur));
                            break;

                        case ModelExplorerItemTypeEnum.WALL_LINE_LOAD:
                            WallLineLoad _wLinLoad = ServiceLocator.WallLineLoadService.GetWallLineLoadById(_currItem.Item.Id);
                            logger.Debug("deleting stageB " + _wLinLoad);
                            CommandManager.RegisterActionRequest(new DeleteBaseLoadOnWallAction(_wLinLoad));
                            break;

                        case ModelExplorerItemTypeEnum.WALL_SURCHARGE:
                            WallSurcharge _wLine = ServiceLocator.WallSurchargeService.GetWallSurchargeById(_currItem.Item.Id);
                            logger.Debug("deleting stageB " + _wLine);
                            CommandManager.RegisterActionRequest(new DeleteBaseLoadOnWallAction(_wLine));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Cached on first read like the other command properties.
        /// </summary>
        public RelayCommand SelectSurchargeCommand => _selectSurchargeCommand ?? (_selectSurchargeCommand = new RelayCommand(ExecuteSelectSurchargeCommand));

        #endregion // commands
    }
}
