/*
 * Backs the property dialog of one wall element and lets the user edit a copy of it. Init turns
 * the model element into a WallElementTO and builds one WERow per stage of the current design
 * section that has stage data for the element. The bound properties edit that copy. OK and Apply
 * run CanCommit and then ApplyModification, which clones the row data and registers a
 * ModifyWallElementTOAction. Other commands open the section catalog and the section preview,
 * compute a plastic moment list (from the reinforcement cage or the steel section), or copy
 * moments to the matching geopile. View must be assigned before Init, because Init adds
 * RelationListCanvas to the view.
 */
using CommunityToolkit.Mvvm.Input;
using FormulasLibrary;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ParatiePlus.UI.ViewModel;

/// <summary>
/// Holds the element's editable transfer object, the per-stage rows and the current design section,
/// and reaches its WallElementPropertyView through View.
/// </summary>
public class WallElementPropertyViewModel : MvvmlightCompatViewModel
{
    ///////////////////////////////////////////////////////////////////////////
    //                                  LOGGER                               //
    ///////////////////////////////////////////////////////////////////////////

    private static readonly ILog logger = LogManager.GetLogger(typeof(WallElementPropertyViewModel));

    ///////////////////////////////////////////////////////////////////////////
    //                              PRIVATE FIELDS                           //
    ///////////////////////////////////////////////////////////////////////////

    private bool _plasticBehaviourEnabled = ServiceLocator.ApplicationService.EnableForVersion(17);
    /// <summary>
    /// Both plastic-behaviour fields take the same application check once per instance, so at
    /// construction the options are visible exactly when they are enabled. Later Set calls change
    /// each one on its own.
    /// </summary>
    private Visibility _plasticBehaviourVisibility = ServiceLocator.ApplicationService.EnableForVersion(17) ? Visibility.Visible : Visibility.Collapsed;
    /// <summary>
    /// Created fresh by each Init and added to the view. It hosts the popup list built by
    /// ExecuteCalculateMpCommand and is emptied after each choice.
    /// </summary>
    public Canvas RelationListCanvas;

    ///////////////////////////////////////////////////////////////////////////
    //                              CONSTRUCTOR                              //
    ///////////////////////////////////////////////////////////////////////////

    public WallElementPropertyViewModel()
    {
        Console.WriteLine("******************* CONSTR WallElementPropertyViewModel()");
    }

    /// <summary>
    /// The finalizer only writes a trace line, and it runs on the garbage collector's thread.
    /// </summary>
    ~WallElementPropertyViewModel()
    {
        Console.WriteLine("******************* DESTR WallElementPropertyViewModel()");
    }

    ///////////////////////////////////////////////////////////////////////////
    //                              PUBLIC METHODS                           //
    ///////////////////////////////////////////////////////////////////////////

    public void Init(WallElement wallElement)
    {
        // From here on, every edit goes to this transfer object and not to the model element; the
        // model changes only when ApplyModification registers its action.
        WallElementTO = WallElementTO.CreateTO(wallElement);

        // The four joint flags are computed from WallElementTO, and its setter raises only its own
        // name, so bindings for the flags are refreshed explicitly.
        RaisePropertyChanged("IsTopLevelFixed");
        RaisePropertyChanged("IsBottomLevelFixed");

        RaisePropertyChanged("IsTopLevelPinned");
        RaisePropertyChanged("IsBottomLevelPinned");

        Wall = wallElement.Wall;
        // The design section is the parent of the application's current stage, and it stays null
        // when there is no current stage.
        DesignSection = ServiceLocator.ApplicationService.CurrentStage == null ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;

        StageActivation = new WERows();
        // Only stages present in this data dictionary get a row, and rows follow the order of
        // DesignSection.StageList, not the dictionary.
        StageWallElementDependentDataTO stageDependentData = StageWallElementDependentDataTO.CreateTO(wallElement);
        // DesignSection is null when there is no current stage, and then no rows are built.
        if (DesignSection != null)
        foreach (Stage stage in DesignSection.StageList)
        {
            if (stageDependentData.Data.ContainsKey(stage))
            {
                // The row keeps the dictionary's data object itself, so grid edits change it
                // directly; ApplyModification later clones it.
                WERow row = new(stage, stageDependentData.Data[stage]);
                StageActivation.Add(row);
            }
        }

        RelationListCanvas = new Canvas();
        // This dereferences _view, so View has to be set before Init is called.
        _view.MainContainer.Children.Add(RelationListCanvas);
    }

    private WallElementPropertyView _view;
    public WallElementPropertyView View
    {
        get
        {
            return _view;
        }
        set
        {
            _view = value;
        }
    }

    /// <summary>
    /// The <see cref="StageActivation" /> property's name.
    /// </summary>
    public const string StageActivationPropertyName = "StageActivation";

    private WERows _stageActivation = null;

    public WERows StageActivation
    {
        get
        {
            return _stageActivation;
        }

        set
        {
            // Unlike the other setters here, this passes true as the last argument of Set, asking
            // the base class to broadcast the change as well as raise PropertyChanged.
            Set(StageActivationPropertyName, ref _stageActivation, value, true);
        }
    }

    /// <summary>
    /// The <see cref="WallElementTO" /> property's name.
    /// </summary>
    public const string WallElementTOPropertyName = "WallElementTO";

    private WallElementTO _wallElementTO = null;

    public WallElementTO WallElementTO
    {
        get
        {
            return _wallElementTO;
        }

        set
        {
            Set(WallElementTOPropertyName, ref _wallElementTO, value);
        }
    }

    /// <summary>
    /// While no transfer object exists, the getter reports true so the checkbox starts checked.
    /// </summary>
    public bool IsTopLevelFixed
    {
        get
        {
            if (WallElementTO == null)
                return true;
            return WallElementTO.IsTopLevelFixed;
        }

        // Clearing the flag needs confirmation. If the user answers No, the value stays true, but
        // PropertyChanged is still raised so the checkbox, which already looks unchecked, reads
        // true again and reverts. Setting it to true applies at once with no prompt.
        set
        {
            if (value == false)
            {
                var result = System.Windows.MessageBox.Show(WallElementPropertyRes.Warning_UpperSlidingJoint, null, MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                    WallElementTO.IsTopLevelFixed = value;
                RaisePropertyChanged("IsTopLevelFixed");
            }
            else
            {
                WallElementTO.IsTopLevelFixed = value;
                RaisePropertyChanged("IsTopLevelFixed");
            }
        }
    }

    /// <summary>
    /// Same confirm-on-clear pattern as IsTopLevelFixed, using the lower sliding joint warning.
    /// </summary>
    public bool IsBottomLevelFixed
    {
        get
        {
            if (WallElementTO == null)
                return true;
            return WallElementTO.IsBottomLevelFixed;
        }

        set
        {
            if (value == false)
            {
                var result = System.Windows.MessageBox.Show(WallElementPropertyRes.Warning_LowerSlidingJoint, null, MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                    WallElementTO.IsBottomLevelFixed = value;
                RaisePropertyChanged("IsBottomLevelFixed");
            }
            else
            {
                WallElementTO.IsBottomLevelFixed = value;
                RaisePropertyChanged("IsBottomLevelFixed");
            }
        }
    }

    /// <summary>
    /// Same confirm-on-clear pattern as IsTopLevelFixed, using the upper hinge warning.
    /// </summary>
    public bool IsTopLevelPinned
    {
        get
        {
            if (WallElementTO == null)
                return true;
            return WallElementTO.IsTopLevelPinned;
        }

        set
        {
            if (value == false)
            {
                var result = System.Windows.MessageBox.Show(WallElementPropertyRes.Warning_UpperHinge, null, MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                    WallElementTO.IsTopLevelPinned = value;
                RaisePropertyChanged("IsTopLevelPinned");
            }
            else
            {
                WallElementTO.IsTopLevelPinned = value;
                RaisePropertyChanged("IsTopLevelPinned");
            }
        }
    }

    /// <summary>
    /// Same confirm-on-clear pattern as IsTopLevelFixed, using the lower hinge warning.
    /// </summary>
    public bool IsBottomLevelPinned
    {
        get
        {
            if (WallElementTO == null)
                return true;
            return WallElementTO.IsBottomLevelPinned;
        }

        set
        {
            if (value == false)
            {
                var result = System.Windows.MessageBox.Show(WallElementPropertyRes.Warning_LowerHinge, null, MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                    WallElementTO.IsBottomLevelPinned = value;
                RaisePropertyChanged("IsBottomLevelPinned");
            }
            else
            {
                WallElementTO.IsBottomLevelPinned = value;
                RaisePropertyChanged("IsBottomLevelPinned");
            }
        }
    }

    public const string WallPropertyName = "Wall";
    private Wall _wall = null;
    /// <summary>
    /// Set in Init from the model element's Wall.
    /// </summary>
    public Wall Wall
    {
        get
        {
            return _wall;
        }
        set
        {
            Set(WallPropertyName, ref _wall, value);
        }
    }

    public const string EquivalentThicknessPropertyName = "EquivalentThickness";
    private PhysicalLength _equivalentThickness = null;
    /// <summary>
    /// Written only by UpdateEquivalentThickness from the current section.
    /// </summary>
    public PhysicalLength EquivalentThickness
    {
        get
        {
            return _equivalentThickness;
        }
        set
        {
            Set(EquivalentThicknessPropertyName, ref _equivalentThickness, value);
        }
    }

    public const string DesignSectionPropertyName = "DesignSection";
    private DesignSection _designSection = null;

    public DesignSection DesignSection
    {
        get
        {
            return _designSection;
        }

        set
        {
            Set(DesignSectionPropertyName, ref _designSection, value);
        }
    }

    // Plastic behaviour

    public const string PlasticBehaviourEnabledPropertyName = "PlasticBehaviourEnabled";

    public bool PlasticBehaviourEnabled
    {
        get => _plasticBehaviourEnabled;

        set => Set(PlasticBehaviourEnabledPropertyName, ref _plasticBehaviourEnabled, value);
    }

    private const string PlasticBehaviourVisibilityPropertyName = "PlasticHingeOptionsVisibility";

    public Visibility PlasticBehaviourVisibility
    {
        get => _plasticBehaviourVisibility;

        set => Set(PlasticBehaviourVisibilityPropertyName, ref _plasticBehaviourVisibility, value);
    }

    #region Commands

    private RelayCommand _editSectionCommand = null;
    public RelayCommand EditSectionCommand
    {
        get
        {
            // The command is created on first access and cached, so every binding gets the same
            // instance.
            return _editSectionCommand ?? (_editSectionCommand = new RelayCommand(ExecuteEditSectionCommand));
        }
    }

    /// <summary>
    /// A copy of the current section, or null if there is none, is passed to the modal catalog,
    /// together with UpdateSections as the callback. After the dialog closes, the copy and the
    /// transfer object's section go to CheckForChangedType. UpdateSections runs again only when
    /// that check returns false, meaning the user refused to drop the reinforcement. Without a
    /// starting section the check is skipped.
    /// </summary>
    private void ExecuteEditSectionCommand()
    {
        logger.Debug("ExecuteEditSectionCommand");
        GeneralSectionTO generalSectionTO = null;
        if (WallElementTO.Section != null)
            generalSectionTO = GeneralSectionTO.CreateTO(WallElementTO.Section);
        WallSectionCatalogView wallSectionCatalogView = new(generalSectionTO);
        ((WallSectionCatalogViewModel)wallSectionCatalogView.DataContext).SetCallback(new Action(UpdateSections));
        wallSectionCatalogView.ShowDialog();
        // The catalog is destroyed explicitly once ShowDialog returns.
        wallSectionCatalogView.Destroy();

        if (generalSectionTO != null && !CheckForChangedType(generalSectionTO, WallElementTO.Section))
        {
            UpdateSections();
        }
    }

    private RelayCommand _okCommand = null;
    public RelayCommand OkCommand
    {
        get
        {
            return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
        }
    }

    private void ExecuteOkCommand()
    {
        logger.Debug("ExecuteOkCommand");
        // If validation fails, nothing is applied and the dialog stays open, so the user can
        // correct the values CanCommit reported.
        if (CanCommit(DesignSection))
        {
            ApplyModification();
            View.Close();
        }
    }

    private RelayCommand _applyCommand = null;
    public RelayCommand ApplyCommand
    {
        get
        {
            return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
        }
    }

    /// <summary>
    /// Runs the same validate, apply and close sequence as ExecuteOkCommand, without the debug log.
    /// </summary>
    private void ExecuteApplyCommand()
    {
        if (CanCommit(DesignSection))
        {
            ApplyModification();
            View.Close();
        }
    }

    private RelayCommand _cancelCommand = null;
    public RelayCommand CancelCommand
    {
        get
        {
            return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
        }
    }

    /// <summary>
    /// Closes without registering anything, so the edits held in WallElementTO are dropped. View is
    /// cleared after closing.
    /// </summary>
    private void ExecuteCancelCommand()
    {
        View.Close();
        View = null;
    }

    /// <summary>
    /// Rebuilds the per-stage data from the grid rows, applies the wall-interaction rule, adjusts
    /// the permeable warning flag, and hands everything to CommandManager as a single action.
    /// </summary>
    private void ApplyModification()
    {
        // Operiamo su WallElementTO preso per riferimento dalla View
        WallElement originalWallElement = ServiceLocator.WallElementService.GetWallElementById(WallElementTO.Id);
        // CreateTO supplies the container for the per-stage data. Its entries are cleared at once,
        // so the action holds exactly the stages that have a row.
        StageWallElementDependentDataTO modifiedStageWallElementDependentData = StageWallElementDependentDataTO.CreateTO(originalWallElement);
        modifiedStageWallElementDependentData.Data.Clear();
        foreach (WERow row in _stageActivation)
        {
            // A missing stiffness factor, either no object or an object with no value, is written
            // back into the row as the pure value 1 before cloning.
            if (row.Data.StiffnessFactor == null || row.Data.StiffnessFactor.Value == null)
            {
                row.Data.StiffnessFactor = new PhysicalPure(1);
            }
            // Cloning gives the action its own copies, so later edits to the row objects do not
            // reach the registered data.
            WallElementStageDependentData wallElementStageDependentData = ServiceLocator.CloneService.CloneWallElementStageDependentData(row.Data);
            modifiedStageWallElementDependentData.Data.Add(row.Stage, wallElementStageDependentData);
        }

        // Check if wall is Active == false in any Stage
        DisableWallInteractionIfWallDeactivated(modifiedStageWallElementDependentData);

        // This compares section object references, so only a different GeneralSection instance
        // counts as a change.
        if (originalWallElement.Section != _wallElementTO.Section)
        {
            // The static flag is reset to false only when it is currently true and the new section
            // has a concrete material and is permeable.
            if (GeneralSection.PermeableWarningDisplayed)
            {
                if (_wallElementTO.Section != null && _wallElementTO.Section.ConcreteMaterial != null)
                {
                    if (_wallElementTO.Section.Permeable == true)
                    {
                        GeneralSection.PermeableWarningDisplayed = false;
                    }
                }
            }
        }

        // The action receives the edited transfer object itself, plus the rebuilt per-stage data;
        // the model is changed through the command manager and not written here.
        CommandManager.RegisterActionRequest(new ModifyWallElementTOAction(_wallElementTO, modifiedStageWallElementDependentData));
    }

    /// <summary>
    /// Does nothing without a view. Otherwise it sets WallElementTO to null and back to the same
    /// instance, which raises two change notifications so every binding rereads the possibly
    /// changed section. It then refreshes the view's section display and the equivalent thickness.
    /// </summary>
    private void UpdateSections()
    {
        if (_view != null)
        {
            WallElementTO tmp = WallElementTO;
            WallElementTO = null;
            WallElementTO = tmp;

            _view.UpdateSections();

            UpdateEquivalentThickness();
        }
    }

    private RelayCommand _showSectionCommand = null;
    public RelayCommand ShowSectionCommand
    {
        get
        {
            return _showSectionCommand ?? (_showSectionCommand = new RelayCommand(ExecuteShowSectionCommand));
        }
    }

    private void ExecuteShowSectionCommand()
    {
        // The preview is built from a model object created from the current copy, so it shows
        // unapplied edits.
        CurrentWallSectionView currentWallSectionView = new(WallElementTO.CreateMO(WallElementTO));
        currentWallSectionView.ShowDialog();
    }

    private RelayCommand _calculateMpCommand = null;
    public RelayCommand CalculateMpCommand
    {
        get
        {
            return _calculateMpCommand ?? (_calculateMpCommand = new RelayCommand(ExecuteCalculateMpCommand));
        }
    }

    private void ExecuteCalculateMpCommand()
    {
        logger.Debug("ExecuteCalculateMpCommand");
        // The handler switches on the selected index, so the order of these two entries matters:
        // index 0 computes the moments and index 1 copies them to the geopile.
        ObservableCollection<SoilEstimateRelation2Row> tableList = new()
        {
            new SoilEstimateRelation2Row(MpListEditorRes.CalculateMpList, null, string.Empty),
            new SoilEstimateRelation2Row(MpListEditorRes.ToGeopile, null, string.Empty),
        };

        // The popup list is placed in RelationListCanvas and anchored to the view's CalculateMp
        // element.
        RelationsListForSoilEstimate relationsViewModel = new(_view.CalculateMp, RelationListCanvas, 235)
        {
            RelationsListItemsSource = tableList.ToList()
        };
        // Every execution builds a new list box and attaches the handler to it.
        relationsViewModel.RelationsListBox.SelectionChanged += MpCalculation_SelectionChanged;
    }

    /// <summary>
    /// Runs the chosen action and then removes every child of the canvas, which closes the popup.
    /// An index of -1 or anything other than 0 or 1 only clears the canvas.
    /// </summary>
    private void MpCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        Selector selector = sender as Selector;
        switch (selector.SelectedIndex)
        {
            case 0:
                CalculateMp();
                break;
            case 1:
                CopyToGeopile();
                break;
            default:
                break;
        }
        RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
    }

    /// <summary>
    /// Looks up the geopile tied to this wall element and copies the per-unit plastic moments to it
    /// as absolute moments. The geopile change is registered only if something was copied;
    /// otherwise an error message is shown.
    /// </summary>
    private void CopyToGeopile()
    {
        Geopile geopileMo = ServiceLocator.GeopileService.GetGeopileByWallElement(WallElementTO, true);
        if (geopileMo != null)
        {
            GeopileTO geopileTO = GeopileTO.CreateTO(geopileMo);
            bool modified = false;

            // Each per-unit moment in the list is multiplied by the service's concrete spacing.
            // For example, 300 per unit with a spacing of 1.2 gives 360. A non-empty list always
            // marks the geopile as modified, even when the values match.
            if (WallElementTO.MpList != null && WallElementTO.MpList.Count > 0)
            {
                double concreteSpacing = ServiceLocator.WallElementService.GetConcreteSpacing(WallElementTO);
                List<MpData<PhysicalMoment>> mpMList = [];
                foreach (MpData<PhysicalMomentPerUnit> mpData in WallElementTO.MpList)
                {
                    mpMList.Add(new MpData<PhysicalMoment>(mpData.Z, new PhysicalMoment(mpData.MpPositive * concreteSpacing), new PhysicalMoment(mpData.MpNegative * concreteSpacing), mpData.Description));
                }
                geopileTO.MpList = mpMList;
                modified = true;
            }
            if (WallElementTO.Mp != null && WallElementTO.Mp.Value.HasValue)
            {
                // The single Mp value is scaled by the section's SteelSpacing, not by the service
                // spacing used for the list.
                double concreteSpacing = (double)WallElementTO.Section.SteelSpacing;
                geopileTO.PileCapacity = new PhysicalMoment(WallElementTO.Mp.Value.Value * concreteSpacing);
                // Here modified is set only when the new capacity differs from the geopile model's
                // current capacity under PhysicalMoment's inequality operator.
                if (geopileTO.PileCapacity != geopileMo.PileCapacity)
                {
                    modified = true;
                }
            }

            if (modified)
            {
                // The action is registered with the geopile's current stage data next to the
                // changed geopile copy.
                StageGeopileDependentDataTO originalDependentData = StageGeopileDependentDataTO.CreateTO(geopileMo);
                CommandManager.RegisterActionRequest(new ModifyGeopileTOAction(geopileTO, originalDependentData));
                System.Windows.MessageBox.Show(MpListEditorRes.GeopileMpCopied, GlobalRes.Information, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                // Reached when neither the list nor the single Mp produced a change.
                System.Windows.MessageBox.Show(MpListEditorRes.MpListEmpty, GlobalRes.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        else
        {
            System.Windows.MessageBox.Show(MpListEditorRes.GeopileNotFound, GlobalRes.Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// Starts from the transfer object's existing list. If that list is null or empty, or every
    /// entry lacks Z and both moments, new values are computed. With a reinforcement cage, moments
    /// come from the service at bond-extended bar levels. Without a cage but with a steel material,
    /// a single Mp comes from the section modulus and yield strength. Whenever a list exists at the
    /// end, it is opened in the editor.
    /// </summary>
    private void CalculateMp()
    {
        // Stays false, so the per-reinforcement branch below is never taken and each bar adds its
        // own levels.
        bool tryLevels = false;
        List<MpData<PhysicalMomentPerUnit>> mpList = WallElementTO.MpList;
        if (mpList != null)
        {
            // An empty list leaves this true, so it is treated the same as no list.
            bool valueIsNullAtAll = true;
            foreach (MpData<PhysicalMomentPerUnit> mpData in mpList)
            {
                if (!(mpData.Z == null || mpData.Z.Value == null) ||
                   !(mpData.MpPositive == null || mpData.MpPositive.Value == null) ||
                   !(mpData.MpNegative == null || mpData.MpNegative.Value == null))
                {
                    valueIsNullAtAll = false;
                    break;
                }
            }
            if (valueIsNullAtAll)
            {
                mpList = null;
            }
        }

        if (mpList == null)
        {
            double zz = 0;
            List<double> reinforcementExtension = [];
            WallElement wallElement = ServiceLocator.WallElementService.GetWallElementById(_wallElementTO.Id);
            int BondLengthRatio = ServiceLocator.MainModelService.GetCurrentDesignSection().DesignProperty.BondLengthRatio;
            ReinforcementCage rc = wallElement.ReinforcementCage;

            bool isMpNeededButNotInserted = true;
            bool showWarningIfLeftWithNoValues = true;
            // A cage with at least one longitudinal reinforcement uses the concrete path, and the
            // steel path is then skipped.
            if (rc != null && rc.LongitudinalReinforcements != null && rc.LongitudinalReinforcements.Count > 0)
            {
                isMpNeededButNotInserted = false;
                foreach (LongitudinalReinforcement lr in rc.LongitudinalReinforcements)
                {
                    // Z decreases downward, so the bar ends at its starting quote minus its
                    // length. For example, a start of 0 and a length of 10 give an end at -10.
                    double zStart = lr.StartingQuote.Value.Value;
                    double zEnd = lr.StartingQuote.Value.Value - lr.Length.Value.Value;
                    if (tryLevels)
                    {
                        double greatestRebarDiameter = 0;
                        if (lr.LeftRebars != null && lr.LeftRebars.Count > 0)
                        {
                            lr.LeftRebars.ForEach(r =>
                            {
                                greatestRebarDiameter = Math.Max(greatestRebarDiameter, r.Diameter.Diameter.Value.Value);
                            });
                        }
                        if (lr.RightRebars != null && lr.RightRebars.Count > 0)
                        {
                            lr.RightRebars.ForEach(r =>
                            {
                                greatestRebarDiameter = Math.Max(greatestRebarDiameter, r.Diameter.Diameter.Value.Value);
                            });
                        }
                        if (lr.GenericRebars != null && lr.GenericRebars.Count > 0)
                        {
                            lr.GenericRebars.ForEach(r =>
                            {
                                greatestRebarDiameter = Math.Max(greatestRebarDiameter, r.Diameter.Diameter.Value.Value);
                            });
                        }
                        double offset = greatestRebarDiameter * BondLengthRatio;
                        zStart -= offset;
                        zEnd += offset;
                        reinforcementExtension.Add(zStart);
                        reinforcementExtension.Add(zEnd);
                    }
                    else
                    {
                        // Each bar's ends are pulled inward by its diameter times BondLengthRatio,
                        // and exact duplicates are skipped. For example, a start of 0, a length of
                        // 10, a diameter of 0.02 and a ratio of 40 give an offset of 0.8 and
                        // levels -0.8 and -9.2.
                        if (lr.LeftRebars != null && lr.LeftRebars.Count > 0)
                        {
                            lr.LeftRebars.ForEach(r =>
                            {
                                double offset = r.Diameter.Diameter.Value.Value * BondLengthRatio;
                                zz = zStart - offset;
                                if (!reinforcementExtension.Contains(zz))
                                    reinforcementExtension.Add(zz);
                                zz = zEnd + offset;
                                if (!reinforcementExtension.Contains(zz))
                                    reinforcementExtension.Add(zz);
                            });
                        }
                        if (lr.RightRebars != null && lr.RightRebars.Count > 0)
                        {
                            lr.RightRebars.ForEach(r =>
                            {
                                double offset = r.Diameter.Diameter.Value.Value * BondLengthRatio;
                                zz = zStart - offset;
                                if (!reinforcementExtension.Contains(zz))
                                    reinforcementExtension.Add(zz);
                                zz = zEnd + offset;
                                if (!reinforcementExtension.Contains(zz))
                                    reinforcementExtension.Add(zz);
                            });
                        }
                        if (lr.GenericRebars != null && lr.GenericRebars.Count > 0)
                        {
                            lr.GenericRebars.ForEach(r =>
                            {
                                double offset = r.Diameter.Diameter.Value.Value * BondLengthRatio;
                                zz = zStart - offset;
                                if (!reinforcementExtension.Contains(zz))
                                    reinforcementExtension.Add(zz);
                                zz = zEnd + offset;
                                if (!reinforcementExtension.Contains(zz))
                                    reinforcementExtension.Add(zz);
                            });
                        }
                    }
                }
                // The levels are sorted from top to bottom. When two neighbouring levels are
                // similar, the upper one is removed and i steps back, so the kept level is
                // compared again with the next one.
                reinforcementExtension = [.. reinforcementExtension.OrderByDescending(x => x)];
                for (int i = 0; i < reinforcementExtension.Count - 1; i++)
                {
                    if (FormulasLibrary.FormulasLibrary.AreNumberSimilar(reinforcementExtension[i], reinforcementExtension[i + 1]))
                    {
                        reinforcementExtension.RemoveAt(i);
                        i--;
                    }
                }
                if (reinforcementExtension.Count > 0)
                {
                    // If any level lies above the wall top, all levels above Z are dropped and Z
                    // itself is added, then the list is re-sorted downward. When nothing lies
                    // above Z, Z is not added.
                    if (reinforcementExtension[0] > WallElementTO.Z.Value.Value)
                    {
                        reinforcementExtension = [.. reinforcementExtension.OrderBy(x => x)];
                        for (int i = reinforcementExtension.Count - 1; i >= 0; i--)
                        {
                            if (reinforcementExtension[i] > WallElementTO.Z.Value.Value)
                            {
                                reinforcementExtension.RemoveAt(i);
                            }
                        }
                        reinforcementExtension.Add(WallElementTO.Z.Value.Value);
                        reinforcementExtension = [.. reinforcementExtension.OrderByDescending(x => x)];
                    }
                }
                if (reinforcementExtension.Count > 0)
                {
                    // Levels below ZMin are removed, but the loop stops at index 1, so the highest
                    // entry always remains. ZMin itself is not added.
                    if (reinforcementExtension[reinforcementExtension.Count - 1] < WallElementTO.ZMin.Value.Value)
                    {
                        for (int i = reinforcementExtension.Count - 1; i > 0; i--)
                        {
                            if (reinforcementExtension[i] < WallElementTO.ZMin.Value.Value)
                            {
                                reinforcementExtension.RemoveAt(i);
                            }
                        }
                    }
                }

                double tStar = 0;
                // The service turns the clipped levels into the moment list; tStar is passed by
                // reference as the service requires.
                mpList = ServiceLocator.WallElementService.GetConcreteMpList(WallElementTO, reinforcementExtension, ref tStar);
            }
            else if (WallElementTO.Section.SteelMaterial != null)
            {
                GeneralSection section = WallElementTO.Section;
                double I = 0;
                double t = 0;
                if (section.SectionType == WallSectionTypeEnum.SHEETPILES)
                {
                    I = (double)section.SteelSection.Zx;
                    t = (double)section.SteelSection.Tf;
                    showWarningIfLeftWithNoValues = false;
                }
                else if (section.SteelSection != null)
                {
                    if (section.SteelSection.Type == BeamTypeEnum.OBeam)
                    {
                        double diameter = (double)section.SteelODiameter;
                        double thickness = (double)section.SteelOThickness;
                        t = thickness;
                        // This is the plastic modulus formula for a circular hollow section. For
                        // example, D = 0.5 and t = 0.01 give (0.125 − 0.110592) / 6 ≈ 0.0024013.
                        I = (Math.Pow(diameter, 3) - Math.Pow(diameter - 2 * thickness, 3)) / 6;
                    }
                    else
                    {
                        I = (double)section.SteelSection.Zx;
                        t = (double)section.SteelSection.Tf;
                    }
                    showWarningIfLeftWithNoValues = false;
                }
                else if (section.SteelODiameter != null)
                {
                    double diameter = (double)section.SteelODiameter;
                    double thickness = (double)section.SteelOThickness;
                    t = thickness;
                    I = (Math.Pow(diameter, 3) - Math.Pow(diameter - 2 * thickness, 3)) / 6;
                    showWarningIfLeftWithNoValues = false;
                }

                if (!showWarningIfLeftWithNoValues)
                {
                    double fy = 0;
                    // fy is the strength of the first entry whose thickness is at least t, so the
                    // entries must be in ascending thickness order. If no entry fits, fy stays 0
                    // and Mp becomes 0.
                    foreach (SteelStrengthByThickness steelStrengthByThickness in section.SteelMaterial.StrengthByThickness)
                    {
                        if (t <= (double)steelStrengthByThickness.Thickness)
                        {
                            fy = (double)steelStrengthByThickness.Strength;
                            break;
                        }
                    }
                    PhysicalMoment Mp = new(I * fy);
                    // The moment is stored per unit by dividing by SteelSpacing, and the list is
                    // cleared so the single value is used.
                    WallElementTO.Mp = new PhysicalMomentPerUnit(Mp / section.SteelSpacing);
                    WallElementTO.MpList = null;

                    // The reference is set to null and back to force bindings to reread the
                    // changed Mp.
                    WallElementTO wallElementTO = WallElementTO;
                    WallElementTO = null;
                    WallElementTO = wallElementTO;
                }
                else if (isMpNeededButNotInserted)
                {
                    System.Windows.MessageBox.Show(MpListEditorRes.NoReinforcementCage, GlobalRes.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        if (mpList != null)
        {
            // A zero-moment entry is inserted at the wall top when the first entry's Z is not
            // equal to WallElementTO.Z. When mpList is the transfer object's existing list, this
            // insert changes that list in place.
            if (mpList[0].Z != WallElementTO.Z) //Se il primo Z non è agganciato alla quota della parete, aggancio un Mp nullo alla z = WallElementTO.Z
            {
                MpData<PhysicalMomentPerUnit> dataZero = new(new PhysicalLength((double?)WallElementTO.Z), new PhysicalMomentPerUnit(0), new PhysicalMomentPerUnit(0), string.Empty);
                mpList.Insert(0, dataZero);
            }

            // The editor receives a new collection built from mpList. On OK its contents replace
            // the list, and on cancel the computed or existing list, including any inserted top
            // entry, is stored.
            MpListEditorView mpListEditorView = new(WallElementTO, new ObservableCollection<MpData<PhysicalMomentPerUnit>>(mpList));
            if (mpListEditorView.ShowDialog() == true)
            {
                WallElementTO.MpList = [.. ((MpListEditorViewModel)mpListEditorView.DataContext).MpList];
            }
            else
            {
                WallElementTO.MpList = mpList;
            }
        }
    }

    #endregion

    /// <summary>
    /// Converts the section's equivalent inertia per unit width into the thickness of a rectangle
    /// with the same inertia, t = cube root of (12·I). For example, I = 0.001 gives 0.012, and t ≈
    /// 0.229. Nothing happens while there is no transfer object.
    /// </summary>
    public void UpdateEquivalentThickness()
    {
        if (_wallElementTO != null)
        {
            double inertiaSection = (double)FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(_wallElementTO.Section);
            var equivalentThickness = inertiaSection * 12;
            equivalentThickness = Math.Pow(equivalentThickness, 1.0 / 3.0);
            EquivalentThickness = new PhysicalLength(equivalentThickness);
        }
    }

    /// <summary>
    /// Turns off plastic behaviour and clears both Mp and the list. The transfer object's name is
    /// raised because only its inner fields changed.
    /// </summary>
    public void ResetMpValues()
    {
        if (WallElementTO != null)
        {
            WallElementTO.HasPlasticBehaviour = false;
            WallElementTO.Mp = null;
            WallElementTO.MpList = null;
            RaisePropertyChanged(WallElementTOPropertyName);
        }
    }

    ///////////////////////////////////////////////////////////////////////////
    //                              PUBLIC CLASS                             //
    ///////////////////////////////////////////////////////////////////////////

    public class WERows : List<WERow>
    {
        public WERows() : base()
        {
        }
    }

    /// <summary>
    /// One grid row. The stage number and name are copied when the row is created, while Data is
    /// the shared stage-dependent object that the grid edits.
    /// </summary>
    public class WERow
    {
        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public WallElementStageDependentData Data { get; set; }

        public WERow() { }

        public WERow(Stage stage, WallElementStageDependentData data)
        {
            this.Stage = stage;
            this.StageNum = stage.Id;
            this.StageName = stage.Name;
            this.Data = data;
        }
    }

    /// <summary>
    /// The three element checks form an else-if chain, so at most one of them reports: bottom above
    /// top, attached structural elements lost, or plastic behaviour with Mp ≤ 0 and no Mp list. A
    /// positive Mp or a non-empty list passes the plastic check. The axisymmetric check runs on its
    /// own, so two messages can appear. designSection must be non-null.
    /// </summary>
    public bool CanCommit(DesignSection designSection)
    {
        bool result = true;
        if (_wallElementTO != null)
        {
            // Check 1:  bottom shall stay under zMax
            if (_wallElementTO.ZMin.Value.Value > _wallElementTO.Z.Value.Value)
            {
                result = false;
                string description = SystemErrorsRes.WallElement_BottomAboveTop;
                string caption = SystemErrorsRes.WallElement_IllegalGeometry;
                System.Windows.MessageBox.Show(description, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (CheckIfNewWallRangeInvalidateStructuralElement())
            {
                result = false;
                string warning = WallElementPropertyRes.Warning_WallZInvalidatingConstraints;
                System.Windows.MessageBox.Show(warning, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (_wallElementTO.HasPlasticBehaviour && (double)_wallElementTO.Mp <= 0)
            {
                if (_wallElementTO.MpList == null || _wallElementTO.MpList.Count == 0)
                {
                    result = false; // Wall can't commit
                    string description = SystemErrorsRes.WallElement_IllegalGeometry;
                    System.Windows.MessageBox.Show(WallElementPropertyRes.Message_WrongValueForPlasticMoment, null, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
        if (designSection.Axisymm)
        {
            // In axisymmetric models, a wall at X ≤ 0 is rejected with a warning.
            if (_wallElementTO.X.Value.Value <= 0)
            {
                System.Windows.MessageBox.Show(ModelCheckerRes.AxisymmCoordNotPos, "wall element", MessageBoxButton.OK, MessageBoxImage.Warning);

                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true when the new Z range would leave some attached structural elements without any
    /// wall. It counts the elements inside the original [ZMin, Z] and inside the new range; if the
    /// new range holds at least as many, it returns false. Otherwise it removes elements that are
    /// also attached to another wall and returns false once the remaining count equals the
    /// new-range count. Example: 3 inside the old range and 2 inside the new one, with one element
    /// shared by another wall, leaves 2 = 2, so false.
    /// </summary>
    private bool CheckIfNewWallRangeInvalidateStructuralElement()
    {
        WallElement originalWall = ServiceLocator.WallElementService.GetWallElementById(WallElementTO.Id);
        List<BaseStructuralElement> until629Wall = ServiceLocator.WallElementService.GetBaseStructuralElementsPerWallElement(originalWall);
        if (until629Wall.Count() == 0)
        {
            // With no attached structural elements, nothing can be invalidated.
            return false;
        }

        int from629Counter = until629Wall.Where(element => element.Z <= originalWall.Z && element.Z >= originalWall.ZMin).Count();
        int to629Counter = until629Wall.Where(element => element.Z <= WallElementTO.Z && element.Z >= WallElementTO.ZMin).Count();
        if (from629Counter <= to629Counter)
        {
            return false;
        }

        // Other walls are checked one at a time, so the check can succeed after any of them,
        // before every wall has been visited.
        foreach (BaseStructuralElement bse in DesignSection.StructuralElementList)
        {
            if (bse is BaseWallElement && bse.Id != originalWall.Id)
            {
                List<BaseStructuralElement> elements = ServiceLocator.WallElementService.GetBaseStructuralElementsPerWallElement((BaseWallElement)bse);
                foreach (BaseStructuralElement element in elements)
                {
                    if (until629Wall.Contains(element))
                    {
                        until629Wall.Remove(element);
                    }
                }

                if (until629Wall.Count == to629Counter)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Acts only when the copy has a ReinforcementCageTO with at least one longitudinal
    /// reinforcement and both sections are set. A change counts when the section type differs; when
    /// the new section is a steel tube with non-zero diameter and thickness, or has a steel
    /// section; or when concrete types change, except that Tangent and Secant may replace each
    /// other. On confirmation, every longitudinal reinforcement is deleted through registered
    /// actions and the list is emptied. Returns false only when the user answers No.
    /// </summary>
    public bool CheckForChangedType(GeneralSection selected, GeneralSection previous)
    {
        bool save = true;
        bool different = false; //different section type

        if (WallElementTO.ReinforcementCage != null)
        {
            ReinforcementCageTO cageTo = WallElementTO.ReinforcementCage as ReinforcementCageTO;
            if (cageTo != null && cageTo.LongitudinalReinforcementsTOList != null && cageTo.LongitudinalReinforcementsTOList.Count > 0)
                if (previous != null && selected != null)
                {
                    if (previous.SectionType != selected.SectionType)
                    {
                        different = true;
                    }
                    else //check steel
                    {
                        if (selected.SteelODiameter != null && selected.SteelODiameter.Value != null && selected.SteelODiameter.Value != 0 &&
                            selected.SteelOThickness != null && selected.SteelOThickness.Value != null && selected.SteelOThickness.Value != 0)
                        {
                            different = true;
                        }
                        else if (selected.SteelSection != null)
                        {
                            different = true;
                        }
                        else if (previous.ConcreteSectionType != ConcreteSectionTypeEnum.None && selected.ConcreteSectionType != ConcreteSectionTypeEnum.None)
                        {
                            // Offset counts as changed only when the new type is not Offset. A
                            // previous Offset never matches the next condition, because that
                            // condition tests only Tangent, Secant and Solid.
                            if (previous.ConcreteSectionType == ConcreteSectionTypeEnum.Offset && selected.ConcreteSectionType != ConcreteSectionTypeEnum.Offset)
                            {
                                different = true;
                            }
                            else if ((previous.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent && selected.ConcreteSectionType != ConcreteSectionTypeEnum.Secant)
                            || (previous.ConcreteSectionType == ConcreteSectionTypeEnum.Secant && selected.ConcreteSectionType != ConcreteSectionTypeEnum.Tangent)
                            || (previous.ConcreteSectionType == ConcreteSectionTypeEnum.Solid && selected.ConcreteSectionType != ConcreteSectionTypeEnum.Solid))
                            {
                                different = true;
                            }
                        }
                    }
                    if (different)
                    {
                        var warningRes = System.Windows.MessageBox.Show(WallElementPropertyRes.Warning_ChangeSectionTypeWithReinforcementCage, GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo);
                        if (warningRes == MessageBoxResult.No)
                        {
                            save = false;
                        }
                        else
                        {
                            // Each deletion is a separate action that fetches the model
                            // reinforcement by the id held in the transfer object.
                            foreach (LongitudinalReinforcementTO lr in cageTo.LongitudinalReinforcementsTOList)
                            {
                                CommandManager.RegisterActionRequest(new DeleteLongitudinalReinforcementAction(ServiceLocator.MainModelService.GetLongitudinalReinforcementById(lr.Id)));
                            }
                            cageTo.LongitudinalReinforcementsTOList.Clear();
                        }
                    }
                }
        }
        return save;
    }

    /// <summary>
    /// A null container or dictionary counts as never deactivated, and null per-stage entries are
    /// ignored.
    /// </summary>
    public static bool IsWallDeactivatedInAnyStage(StageWallElementDependentDataTO currentData)
    {
        if (currentData == null || currentData.Data == null)
            return false;

        return currentData.Data.Values.Any(stageData => stageData != null && !stageData.Active);
    }

    /// <summary>
    /// Applies only when the current stage's design section exists, has analysis properties and has
    /// wall interaction enabled. If the wall is inactive in any stage, the user is warned,
    /// interaction is switched off directly on the design section outside the registered action,
    /// and the model is flagged as modified.
    /// </summary>
    public void DisableWallInteractionIfWallDeactivated(StageWallElementDependentDataTO modifiedStageData)
    {
        if (modifiedStageData == null)
            return;

        Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

        DesignSection ds = currentStage?.Parent;

        if (ds == null || ds.AnalysisProperty == null)
            return;

        if (!ds.AnalysisProperty.EnableWallInteraction)
            return;

        if (IsWallDeactivatedInAnyStage(modifiedStageData))
        {
            MessageBox.Show(AnalysisPropertyRes.EnableWallInteraction_warningMessage4,
                            "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);

            ds.AnalysisProperty.EnableWallInteraction = false;
            ServiceLocator.MainModelService.SetModelModified(true);
        }
    }
}
