/*
 * Backs a WPF dialog that edits a stage's water settings: a water line point list, four wall-side
 * pressure tables and the horizontal edge-condition choices. Init copies the model Water into a
 * WaterTO, looks up its Stage, and reads wall presence and the first stage's edge conditions.
 * Commands then edit the TO and its collections, re-sort them and refresh grids and buttons on the
 * View directly. OK and Apply validate with CheckIfCanCommit, register a ModifyWaterTOAction and,
 * for lowered linear water, write adjusted downhill water line elevations back to the model. View
 * must be assigned before Init, because refreshing the point grid reaches into it.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using Microsoft.Win32;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.Converter;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ParatiePlus.Command;
using ParatiePlus.Util;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// All edits live in the WaterTO copy until ApplyModification hands it to CommandManager;
    /// closing by Cancel registers nothing.
    /// </summary>
    public class WaterPropertyViewModel : MvvmlightCompatViewModel
    {

        /// <summary>
        /// Holds the dialog whose grids and buttons the commands read and change directly; Close
        /// sets it to null, after which any command or CreatePointList call that touches the view
        /// would fail.
        /// </summary>
        private WaterPropertyView _view;
        public WaterPropertyView View
        {
            get { return _view; }
            set { _view = value; }
        }

        public const string _stagePropertyName = "Stage";
        private Stage _stage;
        public Stage Stage
        {
            get { return _stage; }
            set
            {
                // Raising every property after storing the stage lets bindings re-read values that
                // depend on it, such as WallRightName.
                Set(_stagePropertyName, ref _stage, value);
                RaiseAllPropertiesChanged();
            }
        }

        public const string PointPropertyName = "Point";
        /// <summary>
        /// Row currently selected in the point grid; the insert and delete commands treat null as
        /// nothing selected, and the insert buttons' IsEnabled is bound in code to this property
        /// through NullIsEnabledConverter.
        /// </summary>
        private PointXZ _point;
        public PointXZ Point
        {
            get { return _point; }
            set { Set(PointPropertyName, ref _point, value, false); }
        }

        public const string PointListPropertyName = "PointList";
        /// <summary>
        /// Kept as one instance for the grid's lifetime: CreatePointList clears and refills it,
        /// while WaterTO.WaterLinePointsTOs itself is swapped for a new collection on each sort.
        /// </summary>
        private ObservableCollection<PointXZ> _pointList = new ObservableCollection<PointXZ>();
        public ObservableCollection<PointXZ> PointList
        {
            get { return _pointList; }
            set
            {
                Set(PointListPropertyName, ref _pointList, value, false);
            }
        }

        public const string CanCommitPropertyName = "CanCommit";
        /// <summary>
        /// Starts true and is recomputed after point edits, point pastes and RefreshCanCommit; OK
        /// and Apply do not read it but call CheckIfCanCommit themselves.
        /// </summary>
        private bool _canCommit = true;
        public bool CanCommit
        {
            get { return _canCommit; }
            set { Set(CanCommitPropertyName, ref _canCommit, value, false); }
        }

        private const string _waterTOPropertyName = "WaterTO";
        private WaterTO _waterTO;
        public WaterTO WaterTO
        {
            get { return _waterTO; }
            set
            {
                Set(_waterTOPropertyName, ref _waterTO, value);
                // Assigning a TO rebuilds PointList, which touches _view.PointGrid whenever the TO
                // has a point list, so View has to be set before this setter runs.
                CreatePointList();
            }
        }

        public const string _leftWallLeftSidePointPropertyName = "LeftWallLeftSidePoint";
        /// <summary>
        /// Selected row in the left wall's left-side table; RearrangePointList re-locates it in the
        /// re-sorted collection by equality, or sets it to null when it is no longer there.
        /// </summary>
        private PointZP _leftWallLeftSidePoint;
        public PointZP LeftWallLeftSidePoint
        {
            get
            {
                return _leftWallLeftSidePoint;
            }
            set
            {
                Set(_leftWallLeftSidePointPropertyName, ref _leftWallLeftSidePoint, value);
            }
        }

        public const string _leftWallRightSidePointPropertyName = "LeftWallRightSidePoint";
        /// <summary>
        /// Selected row in the left wall's right-side table; RearrangePointList always clears it.
        /// </summary>
        private PointZP _leftWallRightSidePoint;
        public PointZP LeftWallRightSidePoint
        {
            get
            {
                return _leftWallRightSidePoint;
            }
            set
            {
                Set(_leftWallRightSidePointPropertyName, ref _leftWallRightSidePoint, value);
            }
        }

        public const string _rightWallLeftSidePointPropertyName = "RightWallLeftSidePoint";
        /// <summary>
        /// Selected row in the right wall's left-side table; RearrangePointList always clears it.
        /// </summary>
        private PointZP _rightWallLeftSidePoint;
        public PointZP RightWallLeftSidePoint
        {
            get
            {
                return _rightWallLeftSidePoint;
            }
            set
            {
                Set(_rightWallLeftSidePointPropertyName, ref _rightWallLeftSidePoint, value);
            }
        }

        public const string _rightWallRightSidePointPropertyName = "RightWallRightSidePoint";
        /// <summary>
        /// Selected row in the right wall's right-side table; RearrangePointList always clears it.
        /// </summary>
        private PointZP _rightWallRightSidePoint;
        public PointZP RightWallRightSidePoint
        {
            get
            {
                return _rightWallRightSidePoint;
            }
            set
            {
                Set(_rightWallRightSidePointPropertyName, ref _rightWallRightSidePoint, value);
            }
        }

        public const string TwoWallsPropertyName = "TwoWalls";
        /// <summary>
        /// Set by Init as HasWallLeft and HasWallRight together; CheckIfCanCommit uses it for the
        /// shared middle elevation rule.
        /// </summary>
        private bool _twoWalls;
        public bool TwoWalls
        {
            get { return _twoWalls; }
            set { Set(TwoWallsPropertyName, ref _twoWalls, value, false); }
        }

        public const string HasWallLeftPropertyName = "HasWallLeft";
        /// <summary>
        /// Only ever set to true, by Init when the left wall exists and is enabled; otherwise it
        /// keeps its default false.
        /// </summary>
        private bool _hasWallLeft;
        public bool HasWallLeft
        {
            get { return _hasWallLeft; }
            set { Set(HasWallLeftPropertyName, ref _hasWallLeft, value, false); }
        }


        public const string HasWallRightPropertyName = "HasWallRight";
        /// <summary>
        /// Only ever set to true, by Init when the right wall exists and is enabled; otherwise it
        /// keeps its default false.
        /// </summary>
        private bool _hasWallRight;
        public bool HasWallRight
        {
            get { return _hasWallRight; }
            set { Set(HasWallRightPropertyName, ref _hasWallRight, value, false); }
        }

        public const string FlacLeftBoundaryConditionHydrodinPropertyName = "FlacLeftBoundaryConditionHydrodin";
        /// <summary>
        /// The Hydrodin and Sym flags for one side act as a radio pair: only a true value writes
        /// its enum into WaterTO, so clearing a flag leaves the TO as it is and the partner's true
        /// value decides it. WaterTO must already be assigned when either flag is set to true.
        /// </summary>
        private bool _flacLeftBoundaryConditionHydrodin;
        public bool FlacLeftBoundaryConditionHydrodin
        {
            get { return _flacLeftBoundaryConditionHydrodin; }
            set
            {
                if (value) { WaterTO.Flac_LeftBoundaryCondition = EdgeBoundaryConditionEnum.HYDROSTATIC; }
                Set(FlacLeftBoundaryConditionHydrodinPropertyName, ref _flacLeftBoundaryConditionHydrodin, value);
            }
        }

        public const string FlacLeftBoundaryConditionSymPropertyName = "FlacLeftBoundaryConditionSym";
        private bool _flacLeftBoundaryConditionSym;
        public bool FlacLeftBoundaryConditionSym
        {
            get { return _flacLeftBoundaryConditionSym; }
            set
            {
                if (value) { WaterTO.Flac_LeftBoundaryCondition = EdgeBoundaryConditionEnum.SYMMETRIC; }
                Set(FlacLeftBoundaryConditionSymPropertyName, ref _flacLeftBoundaryConditionSym, value);
            }
        }

        public const string FlacRightBoundaryConditionHydrodinPropertyName = "FlacRightBoundaryConditionHydrodin";
        /// <summary>
        /// Right-side counterpart of the left pair above, writing Flac_RightBoundaryCondition in
        /// the same way.
        /// </summary>
        private bool _flacRightBoundaryConditionHydrodin;
        public bool FlacRightBoundaryConditionHydrodin
        {
            get { return _flacRightBoundaryConditionHydrodin; }
            set
            {
                if (value) { WaterTO.Flac_RightBoundaryCondition = EdgeBoundaryConditionEnum.HYDROSTATIC; }
                Set(FlacRightBoundaryConditionHydrodinPropertyName, ref _flacRightBoundaryConditionHydrodin, value);
            }
        }

        public const string FlacRightBoundaryConditionSymPropertyName = "FlacRightBoundaryConditionSym";
        private bool _flacRightBoundaryConditionSym;
        public bool FlacRightBoundaryConditionSym
        {
            get { return _flacRightBoundaryConditionSym; }
            set
            {
                if (value) { WaterTO.Flac_RightBoundaryCondition = EdgeBoundaryConditionEnum.SYMMETRIC; }
                Set(FlacRightBoundaryConditionSymPropertyName, ref _flacRightBoundaryConditionSym, value);
            }
        }

        public const string AreVerticalConditionsEnabledPropertyName = "AreVerticalConditionsEnabled";
        /// <summary>
        /// True only when the edited stage is the first stage of its design section, as Init
        /// computes it.
        /// </summary>
        private bool _areVerticalConditionsEnabled;
        public bool AreVerticalConditionsEnabled
        {
            get { return _areVerticalConditionsEnabled; }
            set { Set(AreVerticalConditionsEnabledPropertyName, ref _areVerticalConditionsEnabled, value); }
        }

        private const string WallRightNamePropertyName = "WallRightName";
        private string _wallRightName;
        /// <summary>
        /// Reads the right wall's name on each get and caches it; when the stage or its parent is
        /// missing, the last cached value comes back, which is null until a stage has been read. An
        /// existing wall with a null name yields an empty string.
        /// </summary>
        public string WallRightName
        {
            get
            {
                if (_stage != null && _stage.Parent != null)
                {
                    if (_stage.Parent.WallRight != null && _stage.Parent.WallRight.Name != null)
                    {
                        _wallRightName = _stage.Parent.WallRight.Name;
                    }
                    else
                    {
                        _wallRightName = "";
                    }

                }
                return _wallRightName;
            }
        }

        /// <summary>
        /// log4net logger for this type, used for debug traces of commands and for the messages of
        /// caught paste errors.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(WaterPropertyViewModel));

        private RelayCommand _okCommand;
        public RelayCommand OkCommand
        {
            get
            {
                // Validation runs first: on failure the dialog stays open and nothing is
                // registered, otherwise the edit is applied and the dialog closed.
                return _okCommand
                    ?? (_okCommand = new RelayCommand(() =>
                    {
                        logger.Debug("ExecuteOkCommand");
                        if (CheckIfCanCommit())
                        {
                            ApplyModification();
                            Close();
                        }
                    }));
            }
        }

        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(() =>
                    {
                        // Same as OK but keeps the dialog open, so the TO and View stay in use for
                        // further edits.
                        if (CheckIfCanCommit())
                        {
                            ApplyModification();
                        }
                    }));
            }
        }

        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(() =>
                    {
                        // Closes without calling ApplyModification, so no ModifyWaterTOAction is
                        // registered for the changes made to the TO.
                        Close();
                    }));
            }
        }

        public void Close()
        {
            // The window is closed before the reference is dropped; nothing in this class assigns
            // View again, so view-backed commands cannot run after this.
            View.Close();
            View = null;
        }

        private RelayCommand _filtrationOptionsCommand;
        public RelayCommand FiltrationOptionsCommand
        {
            get
            {
                return _filtrationOptionsCommand
                    ?? (_filtrationOptionsCommand = new RelayCommand(() =>
                    {
                        // The filtration options dialog receives the current WaterTO and runs
                        // modally, so this command returns only after that dialog closes.
                        FreaticPropertyView freatic = new FreaticPropertyView(WaterTO);
                        freatic.ShowDialog();
                    }));
            }
        }

        public WaterPropertyViewModel()
        {
            // Console markers for construction and finalization; the finalizer's line appears only
            // when the garbage collector finalizes the instance.
            Console.WriteLine("******************* CONSTR WaterPropertyViewModel()");
        }

        ~WaterPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR WaterPropertyViewModel()");
        }

        public void Init(Water water)
        {
            // The TO is created before the stage is looked up, and the stage is found through the
            // water line service by the water's Id; Stage.Parent and a non-empty StageList are
            // then required, since both are used without checks.
            WaterTO = WaterTO.CreateTO(water);
            Stage = ServiceLocator.WaterLineService.GetStageByWaterLineId(water.Id);

            var designSection = Stage.Parent;
            // Wall flags are only raised here, never lowered, so each Init expects a fresh view
            // model.
            if (designSection.WallLeft != null)
            {
                if (designSection.WallLeft.IsEnabled) HasWallLeft = true;
            }
            if (designSection.WallRight != null)
            {
                if (designSection.WallRight.IsEnabled) HasWallRight = true;
            }

            TwoWalls = HasWallLeft && HasWallRight;

            // Edge conditions come from the first stage's Water, not from the edited one. Each
            // side sets Hydrodin, then Sym: with HYDROSTATIC, Hydrodin=true writes HYDROSTATIC and
            // Sym=false writes nothing; with any other value, Sym=true writes SYMMETRIC into the
            // TO, replacing what the TO held.
            FlacRightBoundaryConditionHydrodin = IsHorizontalConditionHydrostatic(designSection.StageList.First().Water.Flac_RightBoundaryCondition);
            FlacRightBoundaryConditionSym = !IsHorizontalConditionHydrostatic(designSection.StageList.First().Water.Flac_RightBoundaryCondition);
            FlacLeftBoundaryConditionHydrodin = IsHorizontalConditionHydrostatic(designSection.StageList.First().Water.Flac_LeftBoundaryCondition);
            FlacLeftBoundaryConditionSym = !IsHorizontalConditionHydrostatic(designSection.StageList.First().Water.Flac_LeftBoundaryCondition);

            AreVerticalConditionsEnabled = Stage.Id == designSection.StageList.First().Id;
        }

        private RelayCommand _addPointLeftWallLeftCommand;
        public RelayCommand AddPointLeftWallLeftCommand
        {
            get
            {
                return _addPointLeftWallLeftCommand
                    ?? (_addPointLeftWallLeftCommand = new RelayCommand(() =>
                    {
                        // Appends a (0,0) row to the left wall's left-side table, creating the
                        // table when it is missing; the row stays unsorted until
                        // RearrangePointList runs on apply or paste.
                        if (WaterTO.WaterTablePressureWallLeft_SideLeftOC == null)
                        {
                            WaterTO.WaterTablePressureWallLeft_SideLeftOC = new ObservableCollection<PointZP>();
                        }

                        WaterTO.WaterTablePressureWallLeft_SideLeftOC.Add(new PointZP(0, 0));
                    }));
            }
        }

        private RelayCommand _addPointLeftWallRightCommand;
        public RelayCommand AddPointLeftWallRightCommand
        {
            get
            {
                return _addPointLeftWallRightCommand
                    ?? (_addPointLeftWallRightCommand = new RelayCommand(() =>
                    {
                        // Appends a (0,0) row to the left wall's right-side table, creating it
                        // when missing; sorting waits for RearrangePointList.
                        if (WaterTO.WaterTablePressureWallLeft_SideRightOC == null)
                        {
                            WaterTO.WaterTablePressureWallLeft_SideRightOC = new ObservableCollection<PointZP>();
                        }

                        WaterTO.WaterTablePressureWallLeft_SideRightOC.Add(new PointZP(0, 0));
                    }));
            }
        }

        private RelayCommand _addPointRightWallLeftCommand;
        public RelayCommand AddPointRightWallLeftCommand
        {
            get
            {
                return _addPointRightWallLeftCommand
                    ?? (_addPointRightWallLeftCommand = new RelayCommand(() =>
                    {
                        // Appends a (0,0) row to the right wall's left-side table, creating it
                        // when missing; sorting waits for RearrangePointList.
                        if (WaterTO.WaterTablePressureWallRight_SideLeftOC == null)
                        {
                            WaterTO.WaterTablePressureWallRight_SideLeftOC = new ObservableCollection<PointZP>();
                        }

                        WaterTO.WaterTablePressureWallRight_SideLeftOC.Add(new PointZP(0, 0));
                    }));
            }
        }

        private RelayCommand _addPointRightWallRightCommand;
        public RelayCommand AddPointRightWallRightCommand
        {
            get
            {
                return _addPointRightWallRightCommand
                    ?? (_addPointRightWallRightCommand = new RelayCommand(() =>
                    {
                        // Appends a (0,0) row to the right wall's right-side table, creating it
                        // when missing; sorting waits for RearrangePointList.
                        if (WaterTO.WaterTablePressureWallRight_SideRightOC == null)
                        {
                            WaterTO.WaterTablePressureWallRight_SideRightOC = new ObservableCollection<PointZP>();
                        }

                        WaterTO.WaterTablePressureWallRight_SideRightOC.Add(new PointZP(0, 0));
                    }));
            }
        }

        private RelayCommand _deletePointLeftWallLeftSideCommand;
        public RelayCommand DeletePointLeftWallLeftSideCommand
        {
            get
            {
                return _deletePointLeftWallLeftSideCommand
                    ?? (_deletePointLeftWallLeftSideCommand = new RelayCommand(() =>
                    {
                        // grid1 shows the left wall's left-side table. Selected rows are copied
                        // into a separate list first, so the source is not changed while
                        // SelectedItems is being enumerated; Remove then matches by PointZP
                        // equality, since the list holds copies rather than the grid's objects.
                        if (View.grid1.SelectedItems != null && View.grid1.SelectedItems.Count > 0)
                        {
                            List<PointZP> listToRemove = new List<PointZP>();
                            foreach (var item in View.grid1.SelectedItems)
                            {
                                listToRemove.Add(new PointZP(item as PointZP));
                            }
                            foreach (var item in listToRemove)
                            {
                                WaterTO.WaterTablePressureWallLeft_SideLeftOC.Remove(item);
                            }
                        }
                    }));
            }
        }

        private RelayCommand _deletePointLeftWallRightSideCommand;
        public RelayCommand DeletePointLeftWallRightSideCommand
        {
            get
            {
                return _deletePointLeftWallRightSideCommand
                    ?? (_deletePointLeftWallRightSideCommand = new RelayCommand(() =>
                    {
                        // grid2 shows the left wall's right-side table; removal works as in the
                        // left-side delete command, by equality on copies of the selected rows.
                        if (View.grid2.SelectedItems != null && View.grid2.SelectedItems.Count > 0)
                        {
                            List<PointZP> listToRemove = new List<PointZP>();
                            foreach (var item in View.grid2.SelectedItems)
                            {
                                listToRemove.Add(new PointZP(item as PointZP));
                            }
                            foreach (var item in listToRemove)
                            {
                                WaterTO.WaterTablePressureWallLeft_SideRightOC.Remove(item);
                            }
                        }
                    }));
            }
        }

        private RelayCommand _deletePointRightWallLeftSideCommand;
        public RelayCommand DeletePointRightWallLeftSideCommand
        {
            get
            {
                return _deletePointRightWallLeftSideCommand
                    ?? (_deletePointRightWallLeftSideCommand = new RelayCommand(() =>
                    {
                        // grid3 shows the right wall's left-side table; removal works by equality
                        // on copies of the selected rows.
                        if (View.grid3.SelectedItems != null && View.grid3.SelectedItems.Count > 0)
                        {
                            List<PointZP> listToRemove = new List<PointZP>();
                            foreach (var item in View.grid3.SelectedItems)
                            {
                                listToRemove.Add(new PointZP(item as PointZP));
                            }
                            foreach (var item in listToRemove)
                            {
                                WaterTO.WaterTablePressureWallRight_SideLeftOC.Remove(item);
                            }
                        }
                    }));
            }
        }

        private RelayCommand _deletePointRightWallRightSideCommand;
        public RelayCommand DeletePointRightWallRightSideCommand
        {
            get
            {
                return _deletePointRightWallRightSideCommand
                    ?? (_deletePointRightWallRightSideCommand = new RelayCommand(() =>
                    {
                        // grid4 shows the right wall's right-side table; removal works by equality
                        // on copies of the selected rows.
                        if (View.grid4.SelectedItems != null && View.grid4.SelectedItems.Count > 0)
                        {
                            List<PointZP> listToRemove = new List<PointZP>();
                            foreach (var item in View.grid4.SelectedItems)
                            {
                                listToRemove.Add(new PointZP(item as PointZP));
                            }
                            foreach (var item in listToRemove)
                            {
                                WaterTO.WaterTablePressureWallRight_SideRightOC.Remove(item);
                            }
                        }
                    }));
            }
        }

        private RelayCommand _llPasteCommand;
        public RelayCommand LLPasteCommand
        {
            get
            {
                return _llPasteCommand
                    ?? (_llPasteCommand = new RelayCommand(() =>
                    {
                        // Arguments are (rightWall, rightSide): LL targets the left wall's left
                        // side, and LR, RL and RR follow the same letter order.
                        PasteFromClipboard(false, false);
                    }));
            }
        }

        private RelayCommand _lrPasteCommand;
        public RelayCommand LRPasteCommand
        {
            get
            {
                return _lrPasteCommand
                    ?? (_lrPasteCommand = new RelayCommand(() =>
                    {
                        PasteFromClipboard(false, true);
                    }));
            }
        }

        private RelayCommand _rlPasteCommand;
        public RelayCommand RLPasteCommand
        {
            get
            {
                return _rlPasteCommand
                    ?? (_rlPasteCommand = new RelayCommand(() =>
                    {
                        PasteFromClipboard(true, false);
                    }));
            }
        }

        private RelayCommand _rrPasteCommand;
        public RelayCommand RRPasteCommand
        {
            get
            {
                return _rrPasteCommand
                    ?? (_rrPasteCommand = new RelayCommand(() =>
                    {
                        PasteFromClipboard(true, true);
                    }));
            }
        }

        private RelayCommand _addPointUpCommand;
        public RelayCommand AddPointUpCommand
        {
            get
            {
                return _addPointUpCommand
                    ?? (_addPointUpCommand = new RelayCommand(() =>
                    {
                        if (WaterTO.WaterLinePointsTOs == null)
                        {
                            WaterTO.WaterLinePointsTOs = new ObservableCollection<PointXZ>();
                        }
                        if (Point != null)
                        {
                            int index = _view.PointGrid.SelectedIndex;
                            // One metre in the current unit of measure, used as the offset when
                            // the new point has no neighbour on that side.
                            double step = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;

                            if (index != -1)
                            {
                                PointXZ point = new PointXZ();
                                // At the first row the new point sits one step to the left at the
                                // same Z; otherwise it is the midpoint of the selected point and
                                // the one before it. Example: with points (0,5) and (10,3) and row
                                // 1 selected, (5,4) is inserted at index 1; with row 0 selected
                                // and a step of 1, (-1,5) goes in at index 0.
                                if (index - 1 < 0)
                                {
                                    point = new PointXZ(WaterTO.WaterLinePointsTOs[index].X.Value.Value - step, WaterTO.WaterLinePointsTOs[index].Z.Value.Value);
                                }
                                else
                                {
                                    point = new PointXZ(WaterTO.WaterLinePointsTOs[index - 1].X.Value.Value + (WaterTO.WaterLinePointsTOs[index].X.Value.Value - WaterTO.WaterLinePointsTOs[index - 1].X.Value.Value) / 2,
                                        WaterTO.WaterLinePointsTOs[index - 1].Z.Value.Value + (WaterTO.WaterLinePointsTOs[index].Z.Value.Value - WaterTO.WaterLinePointsTOs[index - 1].Z.Value.Value) / 2);
                                }
                                WaterTO.WaterLinePointsTOs.Insert(index, new PointXZ(point));
                            }
                            // Sorting by X replaces WaterLinePointsTOs with a new collection, so
                            // PointList is refilled from it afterwards. In an already sorted list
                            // the new point keeps the selected index, which then becomes the
                            // selection; with no row selected (index -1) nothing is inserted.
                            RearrangePointList(WaterTO);
                            CreatePointList();
                            _view.PointGrid.SelectedIndex = index;
                            CanCommit = CheckIfCanCommit();
                        }
                        else // Inicialment no tenim cap punt
                        {
                            // The (0,0) point goes in front and becomes the selected row.
                            WaterTO.WaterLinePointsTOs.Insert(0, new PointXZ(0.0, 0.0));
                            RearrangePointList(WaterTO);
                            CreatePointList();
                            _view.PointGrid.SelectedIndex = 0;
                            CanCommit = CheckIfCanCommit();
                        }
                        // The insert buttons' IsEnabled follows Point through
                        // NullIsEnabledConverter. A local assignment to IsEnabled, as
                        // DeletePointCommand makes when the list empties, replaces this one-way
                        // binding, so the binding is recreated here when missing and then
                        // refreshed with UpdateTarget.
                        var bindingExpression = _view.InsertDownButton.GetBindingExpression(UIElement.IsEnabledProperty);

                        if (bindingExpression == null)
                        {
                            // Set binding
                            Binding myBinding = new Binding(PointPropertyName);
                            myBinding.Converter = new NullIsEnabledConverter();
                            _view.InsertDownButton.SetBinding(UIElement.IsEnabledProperty, myBinding);
                            bindingExpression = _view.InsertDownButton.GetBindingExpression(UIElement.IsEnabledProperty);

                        }
                        bindingExpression.UpdateTarget();

                        bindingExpression = _view.InsertUpButton.GetBindingExpression(UIElement.IsEnabledProperty);

                        if (bindingExpression == null)
                        {
                            // Set binding
                            Binding myBinding = new Binding(PointPropertyName);
                            myBinding.Converter = new NullIsEnabledConverter();
                            _view.InsertUpButton.SetBinding(UIElement.IsEnabledProperty, myBinding);
                            bindingExpression = _view.InsertUpButton.GetBindingExpression(UIElement.IsEnabledProperty);
                        }
                        bindingExpression.UpdateTarget();
                    }));
            }
        }

        private RelayCommand _addPointDownCommand;
        public RelayCommand AddPointDownCommand
        {
            get
            {
                return _addPointDownCommand
                    ?? (_addPointDownCommand = new RelayCommand(() =>
                    {
                        if (WaterTO.WaterLinePointsTOs == null)
                        {
                            WaterTO.WaterLinePointsTOs = new ObservableCollection<PointXZ>();
                        }
                        if (Point != null)
                        {
                            int index = _view.PointGrid.SelectedIndex;
                            double step = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;

                            if (index != -1)
                            {
                                PointXZ point = new PointXZ();
                                // At the last row the new point sits one step to the right at the
                                // same Z; otherwise it is the midpoint with the next point.
                                // Example: with (0,5) and (10,3) and row 0 selected, (5,4) goes in
                                // at index 1; with row 1 selected and a step of 1, (11,3) goes in
                                // at index 2.
                                if (index + 1 >= WaterTO.WaterLinePointsTOs.Count)
                                {
                                    point = new PointXZ(WaterTO.WaterLinePointsTOs[index].X.Value.Value + step, WaterTO.WaterLinePointsTOs[index].Z.Value.Value);
                                }
                                else
                                {
                                    point = new PointXZ(WaterTO.WaterLinePointsTOs[index].X.Value.Value + (WaterTO.WaterLinePointsTOs[index + 1].X.Value.Value - WaterTO.WaterLinePointsTOs[index].X.Value.Value) / 2,
                                WaterTO.WaterLinePointsTOs[index].Z.Value.Value + (WaterTO.WaterLinePointsTOs[index + 1].Z.Value.Value - WaterTO.WaterLinePointsTOs[index].Z.Value.Value) / 2);
                                }
                                WaterTO.WaterLinePointsTOs.Insert(index + 1, new PointXZ(point));
                            }
                            // Selecting index + 1 lands on the new row; with no row selected
                            // (index -1) nothing is inserted and the first row becomes selected.
                            RearrangePointList(WaterTO);
                            CreatePointList();
                            _view.PointGrid.SelectedIndex = index + 1;
                            CanCommit = CheckIfCanCommit();
                        }
                        else // Inicialment no tenim cap punt
                        {
                            WaterTO.WaterLinePointsTOs.Insert(0, new PointXZ(0.0, 0.0));
                            RearrangePointList(WaterTO);
                            CreatePointList();
                            _view.PointGrid.SelectedIndex = 0;
                            CanCommit = CheckIfCanCommit();
                        }
                        // Restores or refreshes the insert buttons' bindings in the same way as
                        // AddPointUpCommand.
                        var bindingExpression = _view.InsertDownButton.GetBindingExpression(UIElement.IsEnabledProperty);

                        if (bindingExpression == null)
                        {
                            // Set binding
                            Binding myBinding = new Binding(PointPropertyName);
                            myBinding.Converter = new NullIsEnabledConverter();
                            _view.InsertDownButton.SetBinding(UIElement.IsEnabledProperty, myBinding);
                            bindingExpression = _view.InsertDownButton.GetBindingExpression(UIElement.IsEnabledProperty);

                        }
                        bindingExpression.UpdateTarget();

                        bindingExpression = _view.InsertUpButton.GetBindingExpression(UIElement.IsEnabledProperty);

                        if (bindingExpression == null)
                        {
                            // Set binding
                            Binding myBinding = new Binding(PointPropertyName);
                            myBinding.Converter = new NullIsEnabledConverter();
                            _view.InsertUpButton.SetBinding(UIElement.IsEnabledProperty, myBinding);
                            bindingExpression = _view.InsertUpButton.GetBindingExpression(UIElement.IsEnabledProperty);
                        }
                        bindingExpression.UpdateTarget();
                    }));
            }
        }

        private RelayCommand _deletePointCommand;
        public RelayCommand DeletePointCommand
        {
            get
            {
                return _deletePointCommand
                    ?? (_deletePointCommand = new RelayCommand(() =>
                    {
                        // Removal uses Point's equality within WaterLinePointsTOs. The selection
                        // stays at the old index, which after the shift shows the following point,
                        // or falls back to row 0 when no row was selected.
                        if (Point != null)
                        {
                            int index = _view.PointGrid.SelectedIndex;

                            if (index != -1)
                            {
                                WaterTO.WaterLinePointsTOs.Remove(Point);
                            }
                            RearrangePointList(WaterTO);
                            CreatePointList();
                            _view.PointGrid.SelectedIndex = (index != -1) ? index : 0;
                            CanCommit = CheckIfCanCommit();

                            // With the list empty, both insert buttons are enabled by direct
                            // assignment, which replaces their bindings until an add command
                            // rebuilds them; otherwise the existing bindings are refreshed.
                            if (WaterTO.WaterLinePointsTOs == null || WaterTO.WaterLinePointsTOs.Count == 0)
                            {
                                _view.InsertUpButton.IsEnabled = _view.InsertDownButton.IsEnabled = true;
                            }
                            else
                            {
                                _view.InsertDownButton.GetBindingExpression(UIElement.IsEnabledProperty)?.UpdateTarget();
                                _view.InsertUpButton.GetBindingExpression(UIElement.IsEnabledProperty)?.UpdateTarget();
                            }
                        }
                    }));
            }
        }

        private RelayCommand _pointPasteCommand;
        public RelayCommand PointPasteCommand
        {
            get
            {
                return _pointPasteCommand
                    ?? (_pointPasteCommand = new RelayCommand(() =>
                    {
                        logger.Debug("ExecutePointPasteCommand()");
                        PastePointListFromClipboard();
                    }));
            }
        }

        private RelayCommand _importDataFromSeepageCommand;
        public RelayCommand ImportDataFromSeepageCommand
        {
            get
            {
                return _importDataFromSeepageCommand
                    ?? (_importDataFromSeepageCommand = new RelayCommand(() =>
                    {
                        ImportDataFromSeepage();
                    }));
            }
        }

        private void ApplyModification()
        {
            // The four wall tables are sorted first, so the registered action carries ordered
            // data; RearrangePointList() needs all four tables to be non-null. The TO and Stage
            // then go to CommandManager as a ModifyWaterTOAction, and only after that are the
            // downhill water line elevations synced from the top line.
            RearrangePointList();
            CommandManager.RegisterActionRequest(new ParatiePlus.Command.ModifyWaterTOAction(WaterTO, Stage));

            SyncWaterLineFromTopLineIfNeeded();
        }

        public void UnifyMiddleParts()
        {
            // Removes every MIDDLE_LEFT and MIDDLE_RIGHT part and appends one MIDDLE part with the
            // elevation of the last MIDDLE_LEFT seen; MIDDLE_RIGHT elevations are dropped. At
            // least one MIDDLE_LEFT must exist, or elevation stays null and the copy below throws.
            // Example: parts A, MIDDLE_LEFT at 3.0 and MIDDLE_RIGHT at 2.0 become A and MIDDLE at
            // 3.0.
            PhysicalLength elevation = null;
            for (int i = 0; i <= WaterTO.WaterLinePartTOs.Count - 1; i++)
            {
                if (WaterTO.WaterLinePartTOs[i].WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT || WaterTO.WaterLinePartTOs[i].WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT)
                {
                    if (WaterTO.WaterLinePartTOs[i].WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT)
                    {
                        elevation = WaterTO.WaterLinePartTOs[i].Elevation;
                    }
                    WaterTO.WaterLinePartTOs.Remove(WaterTO.WaterLinePartTOs[i]);
                    // Stepping i back after a removal revisits the index that the next part has
                    // shifted into.
                    i -= 1;
                }
            }
            WaterLinePartTO middlePart = new WaterLinePartTO(GuidGenerator.GenerateNewGuid());
            middlePart.WaterLinePartType = WaterLinePartTypeEnum.MIDDLE;
            middlePart.Elevation = new PhysicalLength(elevation.Value.Value);
            WaterTO.WaterLinePartTOs.Add(middlePart);
        }

        public void DivideMiddlePart()
        {
            // Does the reverse of UnifyMiddleParts: removes all MIDDLE parts and appends a
            // MIDDLE_LEFT and a MIDDLE_RIGHT part, both at the last MIDDLE elevation found; a
            // MIDDLE part must exist for that elevation to be non-null.
            PhysicalLength elevation = null;
            for (int i = 0; i < WaterTO.WaterLinePartTOs.Count; i++)
            {
                if (WaterTO.WaterLinePartTOs[i].WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                {
                    elevation = WaterTO.WaterLinePartTOs[i].Elevation;
                    WaterTO.WaterLinePartTOs.Remove(WaterTO.WaterLinePartTOs[i]);
                    i -= 1;
                }
            }
            WaterLinePartTO beginningMiddlePart = new WaterLinePartTO(GuidGenerator.GenerateNewGuid());
            beginningMiddlePart.WaterLinePartType = WaterLinePartTypeEnum.MIDDLE_LEFT;
            // Separate PhysicalLength instances keep the two halves from sharing one elevation
            // object.
            beginningMiddlePart.Elevation = new PhysicalLength(elevation.Value.Value);
            WaterLinePartTO endingMiddlePart = new WaterLinePartTO(GuidGenerator.GenerateNewGuid());
            endingMiddlePart.WaterLinePartType = WaterLinePartTypeEnum.MIDDLE_RIGHT;
            endingMiddlePart.Elevation = new PhysicalLength(elevation.Value.Value);
            WaterTO.WaterLinePartTOs.Add(beginningMiddlePart);
            WaterTO.WaterLinePartTOs.Add(endingMiddlePart);
        }

        public void UnselectSeepageAnalysis()
        {
            // Raising the WaterTO change makes bindings re-read the TO, since the flag is changed
            // on it directly.
            WaterTO.UseFiltrationAnalysis = false;
            RaisePropertyChanged(_waterTOPropertyName);
        }

        public void RearrangePointList()
        {
            // Each wall table is replaced by a new collection sorted with PointZP's default
            // ordering, so all four must be non-null. Views bound through WaterTO pick up the new
            // instances when the WaterTO change is raised at the end.
            WaterTO.WaterTablePressureWallLeft_SideLeftOC = new ObservableCollection<PointZP>(
                WaterTO.WaterTablePressureWallLeft_SideLeftOC.OrderBy(point => point));

            WaterTO.WaterTablePressureWallLeft_SideRightOC = new ObservableCollection<PointZP>(
                WaterTO.WaterTablePressureWallLeft_SideRightOC.OrderBy(point => point));

            WaterTO.WaterTablePressureWallRight_SideLeftOC = new ObservableCollection<PointZP>(
                WaterTO.WaterTablePressureWallRight_SideLeftOC.OrderBy(point => point));

            WaterTO.WaterTablePressureWallRight_SideRightOC = new ObservableCollection<PointZP>(
                WaterTO.WaterTablePressureWallRight_SideRightOC.OrderBy(point => point));

            // Only the left wall's left-side selection is carried over, found by equality in the
            // re-sorted table; the other three selections are cleared.
            if (WaterTO.WaterTablePressureWallLeft_SideLeftOC.IndexOf(LeftWallLeftSidePoint) != -1)
            {
                LeftWallLeftSidePoint = WaterTO.WaterTablePressureWallLeft_SideLeftOC[WaterTO.WaterTablePressureWallLeft_SideLeftOC.IndexOf(LeftWallLeftSidePoint)];
            }
            else
            {
                LeftWallLeftSidePoint = null;
            }

            LeftWallRightSidePoint = null;
            RightWallLeftSidePoint = null;
            RightWallRightSidePoint = null;

            RaisePropertyChanged(_waterTOPropertyName);
        }

        public void RearrangePointList(WaterTO waterTO)
        {
            // OrderBy is stable, so points with equal X keep their relative order. Because the
            // sorted copy replaces the collection, references to the old WaterLinePointsTOs stop
            // seeing later changes, and CreatePointList must follow to refresh PointList.
            var points = waterTO.WaterLinePointsTOs.OrderBy(pXZ => pXZ.X.Value.Value).ToList(); // OrderBy no modifica la list sino que retorna una nova list

            waterTO.WaterLinePointsTOs = new ObservableCollection<PointXZ>(points);
        }

        public void CreatePointList()
        {
            // Clears and refills the same PointList instance, then pushes the grid's ItemsSource
            // binding again, so _view must be set whenever the TO has a point list. A null TO or a
            // null list leaves PointList untouched.
            if (_waterTO != null && _waterTO.WaterLinePointsTOs != null)
            {
                PointList.Clear();
                foreach (PointXZ point in _waterTO.WaterLinePointsTOs)
                {
                    PointList.Add(point);
                }
                _view.PointGrid.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
            }
        }

        public void PastePointListFromClipboard()
        {
            try
            {
                string text = Clipboard.GetText();
                string[] rows = text.Split('\n');

                if (WaterTO != null)
                {
                    // New points go in front of the selected point, or at the start when none is
                    // selected or it is not in the list; the list itself must exist, since a null
                    // list throws into the catch.
                    int insertIndex = WaterTO.WaterLinePointsTOs.IndexOf(Point);

                    if (insertIndex < 0)
                    {
                        insertIndex = 0;
                    }

                    int maxColumns = 0;
                    List<PointXZ> listToInsert = new List<PointXZ>();
                    foreach (string row in rows)
                    {
                        string[] columns = row.Split('\t');
                        maxColumns = Math.Max(maxColumns, columns.Length);

                        if (columns.Length >= 2)
                        {
                            string stringX = columns[0];
                            string stringZ = columns[1];

                            // Parsing uses the current culture, and every row is parsed before
                            // anything is inserted, so one bad value aborts the paste with no
                            // points added.
                            double x = Convert.ToDouble(stringX);
                            double z = Convert.ToDouble(stringZ);

                            PointXZ point = new PointXZ(x, z);

                            listToInsert.Add(point);
                        }
                    }

                    // Too few columns only shows a message; the method carries on with an empty
                    // list and still re-sorts.
                    if (maxColumns < 2)
                    {
                        string Caption = SystemErrorsRes.ClipboardPasteError_Caption;
                        MessageBox.Show(SystemErrorsRes.ClipboardTooFewColumns_Error, Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    bool isEmpty = false;
                    // Emptiness is tested before inserting: pasting into an empty CUSTOM line adds
                    // the section's two bottom corners to close the outline. Example: pasting
                    // (0,5) and (10,5) into a section spanning X from -20 to 30 with ZMin -15
                    // appends (30,-15) and (-20,-15), and the X sort gives (-20,-15), (0,5),
                    // (10,5), (30,-15).
                    if(WaterTO.WaterType == WaterTypeEnum.CUSTOM&& WaterTO.WaterLinePointsTOs.Count == 0)
                    {
                        isEmpty = true;
                    }
                    foreach (PointXZ point in listToInsert)
                    {
                        WaterTO.WaterLinePointsTOs.Insert(insertIndex, point);
                        insertIndex++;
                    }
                    if (isEmpty)
                    {
                        AdjustPolygonAfterPaste(WaterTO.WaterLinePointsTOs);
                    }
                    RearrangePointList(WaterTO);
                    CreatePointList();

                    CanCommit = CheckIfCanCommit();
                }
            }
            catch (Exception e)
            {
                // Any failure, from parsing or otherwise, is logged at debug level and reported
                // with the generic paste error message.
                logger.Debug(e.Message);
                string Caption = SystemErrorsRes.ClipboardPasteError_Caption;
                MessageBox.Show(SystemErrorsRes.ClipboardPasteError_Message, Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void EnsureCustomHasDefaultPoints()
        {
            // For a CUSTOM line with no points, seeds the section's two bottom corners, which
            // meets CheckIfCanCommit's two-point minimum; other types and non-empty lists are left
            // alone. CanCommit is refreshed whenever a TO is present.
            if (WaterTO == null)
            {
                return;
            }

            if (WaterTO.WaterType == WaterTypeEnum.CUSTOM)
            {
                if (WaterTO.WaterLinePointsTOs == null || WaterTO.WaterLinePointsTOs.Count == 0)
                {
                    if (WaterTO.WaterLinePointsTOs == null)
                    {
                        WaterTO.WaterLinePointsTOs = new ObservableCollection<PointXZ>();
                    }

                    AdjustPolygonAfterPaste(WaterTO.WaterLinePointsTOs);
                    RearrangePointList(WaterTO);
                    CreatePointList();

                    RaisePropertyChanged(_waterTOPropertyName);
                }
            }

            RefreshCanCommit();
        }

        private void AdjustPolygonAfterPaste(ObservableCollection<PointXZ> points)
        {
            
            
                // Bounds come from the application's current stage's design section, not from this
                // view model's Stage. The two corners are appended at the end, and callers re-sort
                // by X afterwards.
                DesignSection currentDesignSection =ServiceLocator.ApplicationService.CurrentStage.Parent;
                var xMin = currentDesignSection.XMin;
                var xMax = currentDesignSection.XMax;
                var zMin = currentDesignSection.ZMin;
                var zMax = currentDesignSection.ZMax;

                PointXZ finalPoint = new PointXZ(xMax.Value, zMin.Value);
                PointXZ initialPoint = new PointXZ(xMin.Value, zMin.Value);

                points.Add(finalPoint);
                points.Add(initialPoint);
            

        }

   

        /// <summary>
        /// A CUSTOM line needs at least two points. A LINEAR line checks each present wall: unless
        /// its bottom flag is set, its ZBalance needs a value, and when it has none the matching
        /// text box writes its current content back through its binding before false is returned.
        /// Any other water type passes.
        /// </summary>
        private bool CheckIfCanCommit()
        {
            bool canCommit = true;
            if (WaterTO.WaterType == WaterTypeEnum.CUSTOM)
            {
                if (WaterTO.WaterLinePointsTOs == null || WaterTO.WaterLinePointsTOs.Count < 2)
                {
                    canCommit = false;
                }
            }
            else if (WaterTO.WaterType == WaterTypeEnum.LINEAR)
            {
                if (HasWallLeft && !WaterTO.ZBalanceLeftBottomFlag)
                {
                    if (WaterTO.ZBalanceLeft == null || !WaterTO.ZBalanceLeft.Value.HasValue)
                    {
                        View.ZBalanceLeft.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateSource();
                        return false;
                    }
                }
                if (HasWallRight && !WaterTO.ZBalanceRightBottomFlag)
                {
                    if (WaterTO.ZBalanceRight == null || !WaterTO.ZBalanceRight.Value.HasValue)
                    {
                        View.ZBalanceRight.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateSource();
                        return false;
                    }
                }
                // With two walls under filtration analysis, the middle water line must share one
                // elevation; the warning box appears on each failing check, so every caller of
                // this method can raise it.
                if (TwoWalls && WaterTO.UseFiltrationAnalysis && !WaterTO.SameMiddleWaterLineElevation)
                {
                    canCommit = false;
                    MessageBox.Show(FiltrationPropertyRes.Warning_NotSameWaterLevel);
                }
            }
            return canCommit;
        }

        public void RefreshCanCommit()
        {
            // Public entry for the view to recompute CanCommit; it also runs CheckIfCanCommit's
            // side effects, including possible message boxes.
            CanCommit = CheckIfCanCommit();
        }

        /// <summary>
        /// Parses clipboard rows as PastePointListFromClipboard does, but into PointZP values, and
        /// appends them to the wall table chosen by the two flags. The target table must exist: a
        /// null table makes Add throw, and the catch reports that as a paste error. The final
        /// RearrangePointList re-sorts all four tables and clears three of the four selections.
        /// </summary>
        public void PasteFromClipboard(bool rightWall, bool rightSide)
        {
            try
            {
                List<PointZP> listToInsert = new List<PointZP>();

                string text = Clipboard.GetText();
                string[] rows = text.Split('\n');

                int maxColumns = 0;
                foreach (string row in rows)
                {
                    string[] columns = row.Split('\t');
                    maxColumns = Math.Max(maxColumns, columns.Length);

                    if (columns.Length >= 2)
                    {
                        string stringX = columns[0];
                        string stringZ = columns[1];

                        double x = Convert.ToDouble(stringX);
                        double z = Convert.ToDouble(stringZ);
                        PointZP point = new PointZP(x, z);
                        listToInsert.Add(point);
                    }
                }

                if (maxColumns < 2)
                {
                    string Caption = SystemErrorsRes.ClipboardPasteError_Caption;
                    MessageBox.Show(SystemErrorsRes.ClipboardTooFewColumns_Error, Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                }

                ObservableCollection<PointZP> observableCollection = null;
                if (rightWall)
                {
                    if (rightSide)
                    {
                        observableCollection = WaterTO.WaterTablePressureWallRight_SideRightOC;
                    }
                    else
                    {
                        observableCollection = WaterTO.WaterTablePressureWallRight_SideLeftOC;

                    }
                }
                else
                {
                    if (rightSide)
                    {
                        observableCollection = WaterTO.WaterTablePressureWallLeft_SideRightOC;
                    }
                    else
                    {
                        observableCollection = WaterTO.WaterTablePressureWallLeft_SideLeftOC;
                    }
                }


                foreach (PointZP point in listToInsert)
                {
                    observableCollection.Add(point);
                }

                RearrangePointList();
            }
            catch (Exception e)
            {
                logger.Debug(e.Message);
                string Caption = SystemErrorsRes.ClipboardPasteError_Caption;
                MessageBox.Show(SystemErrorsRes.ClipboardPasteError_Message, Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void ModifySurcharges(Stage stage)
        {
            // Builds the action from the given stage's current surcharges and uses none of this
            // view model's state.
            CommandManager.RegisterActionRequest(new ParatiePlus.Command.ModifySurchargesTOAction(SurchargesTO.CreateTO(stage.Surcharges), stage));
        }

        private void ImportDataFromSeepage()
        {
            // Edge conditions are copied only when the edited stage is the first stage of the
            // current design section from MainModelService. The TO value is assigned first, then
            // the radio flags are set; since Sym=true writes SYMMETRIC, any value other than
            // HYDROSTATIC ends up as SYMMETRIC in the TO.
            if (Stage.Id == ServiceLocator.MainModelService.GetCurrentDesignSection().StageList.First().Id)
            {
                WaterTO.Flac_LeftBoundaryCondition = WaterTO.FiltrationProperty.LeftBoundaryCondition;
                FlacLeftBoundaryConditionHydrodin = IsHorizontalConditionHydrostatic(WaterTO.FiltrationProperty.LeftBoundaryCondition);
                FlacLeftBoundaryConditionSym = !IsHorizontalConditionHydrostatic(WaterTO.FiltrationProperty.LeftBoundaryCondition);
                WaterTO.Flac_RightBoundaryCondition = WaterTO.FiltrationProperty.RightBoundaryCondition;
                FlacRightBoundaryConditionHydrodin = IsHorizontalConditionHydrostatic(WaterTO.FiltrationProperty.RightBoundaryCondition);
                FlacRightBoundaryConditionSym = !IsHorizontalConditionHydrostatic(WaterTO.FiltrationProperty.RightBoundaryCondition);
            }
            // The horizontal-condition and zero-pressure flags are copied for every stage, first
            // or not.
            WaterTO.Flac_UseLeftHorizontalCondition = WaterTO.FiltrationProperty.UseLeftHorizontalCondition;
            WaterTO.Flac_ZeroPressureOnTopLeft = WaterTO.FiltrationProperty.ZeroPressureOnTopLeft;
            WaterTO.Flac_UseMiddleHorizontalCondition = WaterTO.FiltrationProperty.UseMiddleHorizontalCondition;
            WaterTO.Flac_ZeroPressureOnTopMiddle = WaterTO.FiltrationProperty.ZeroPressureOnTopMiddle;
            WaterTO.Flac_UseRightHorizontalCondition = WaterTO.FiltrationProperty.UseRightHorizontalCondition;
            WaterTO.Flac_ZeroPressureOnTopRight = WaterTO.FiltrationProperty.ZeroPressureOnTopRight;
            RaisePropertyChanged(_waterTOPropertyName);
        }

        private bool IsHorizontalConditionHydrostatic(EdgeBoundaryConditionEnum edgeBoundaryCondition)
        {
            // Any value other than HYDROSTATIC counts as not hydrostatic, which callers map to the
            // symmetric option.
            return edgeBoundaryCondition == EdgeBoundaryConditionEnum.HYDROSTATIC;
        }

        private void SyncWaterLineFromTopLineIfNeeded()
        {
            // Runs only for a LINEAR line with lowering on and a lowering value set, and with
            // filtration analysis off on the stage's model Water; every other case returns without
            // changes.
            if (Stage == null || WaterTO == null) { return; }

            Water targetWater = Stage.Water;
            if (targetWater == null) { return; }

            if (targetWater.UseFiltrationAnalysis) { return; }
            if (WaterTO.WaterType != WaterTypeEnum.LINEAR) { return; }
            if (!WaterTO.WaterLoweringFlag) { return; }
            if (WaterTO.WaterLoweringValue == null || !WaterTO.WaterLoweringValue.Value.HasValue) { return; }

            DesignSection designSection = Stage.Parent;
            if (designSection == null) { return; }

            // Enabled walls are visited left first, then right.
            List<Wall> walls = new List<Wall>();
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                walls.Add(designSection.WallLeft);
            }
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                walls.Add(designSection.WallRight);
            }

            foreach (Wall wall in walls)
            {
                TopLinePart topLinePart = ModelAnalyzer.GetTopLinePartForWallOnDownhillSide(Stage, wall);
                // A wall is skipped when it has no downhill top line part, no downhill water line
                // part or no top line points.
                if (topLinePart == null) { continue; }

                WaterLinePart waterLinePart = ModelAnalyzer.GetWaterLinePartForWallOnDownhillSide(Stage, wall);
                if (waterLinePart == null) { continue; }

                TopLinePartTO topLinePartTO = TopLinePartTO.CreateTO(topLinePart);
                if (topLinePartTO == null || topLinePartTO.PointTOs == null || topLinePartTO.PointTOs.Count == 0) { continue; }

                // Finds the lowest top-line point; with equal Z the first one is kept, because the
                // comparison is strict. Example: Z values 2.0, -1.5 and 0.5 with a lowering of 1.0
                // give an elevation of -2.5.
                PointXZ lowestPoint = topLinePartTO.PointTOs[0];
                for (int i = 1; i < topLinePartTO.PointTOs.Count; i++)
                {
                    if (lowestPoint.Z > topLinePartTO.PointTOs[i].Z)
                    {
                        lowestPoint = topLinePartTO.PointTOs[i];
                    }
                }

                WaterLinePartTO waterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
                waterLinePartTO.Elevation = new PhysicalLength(lowestPoint.Z - WaterTO.WaterLoweringValue);

                // The new elevation is written through MainModelService directly, not as a
                // CommandManager action.
                ServiceLocator.MainModelService.ModifyWaterLinePart(WaterLinePartTO.CreateMO(waterLinePartTO));

                // With a shared middle elevation, only the first wall that reaches this point is
                // updated.
                if (WaterTO.SameMiddleWaterLineElevation) { return; }
            }
        }
    }
}
