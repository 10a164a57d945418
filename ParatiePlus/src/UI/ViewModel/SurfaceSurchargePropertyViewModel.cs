/*
 * Backs the surface surcharge property dialog. Init wraps the model surcharge in a transfer
 * object, builds one table row for each stage of the current design section that has stage data,
 * then pushes the transfer object's flags through the property setters. The PlaceAnyWay and
 * ApplyBothWalls setters check the load position against the walls and, on failure, warn and keep
 * the old value. OK and Apply run CheckIfCanCommit, which tests the position against the soil top
 * line, the X order and the downhill rule and sets pressure or resultant, then register a modify
 * action with the command manager. Init must come before any setter is used, since the setters
 * dereference SurfaceSurchargeTO.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using System.Windows;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;



namespace ParatiePlus.UI.ViewModel
{
    public class SurfaceSurchargePropertyViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SurfaceSurchargePropertyViewModel));
        private SurfaceSurchargePropertyView _view;

        public static MenuViewModel menuViewModel { get; set; }


        #region public property

        /// <summary>
        /// Each name constant is the string passed to Set and RaisePropertyChanged for its
        /// property, so it has to match the property name that views bind to.
        /// </summary>
        public const string DesignSectionPropertyName = "DesignSection";
        private DesignSection _designSection;

        public const string SurfaceSurchargeTOPropertyName = "SurfaceSurchargeTO";
        private SurfaceSurchargeTO _surfaceSurchargeTO;
        
        public const string StageActivationPropertyName = "StageActivation";
        private TBRowsSurfaceSurcharge _stageActivation;

        public const string IsConcentratedPropertyName = "IsConcentrated";
        private bool _isConcentrated;

        public const string PlaceAnyWayPropertyName = "PlaceAnyWay";
        private bool _placeAnyWay;

        public const string IsPlaceAnyWayEnabledPropertyName = "IsPlaceAnyWayEnabled";
        private bool _isPlaceAnyWayEnabled;

        public const string ApplyBothWallsPropertyName = "ApplyBothWalls";
        private bool _applyBothWalls;

        public const string IsApplyBothWallsEnabledPropertyName = "IsApplyBothWallsEnabled";
        private bool _isApplyBothWallsEnabled;

        public const string WallPositionPropertyName = "WallPositionName";
        /// <summary>
        /// Placeholder label shown until SetWallPosition replaces it with a localized wall side
        /// during Init.
        /// </summary>
        private string _wallPositionName = "WallPosition";

        #endregion


        #region construct / destruct
        public SurfaceSurchargePropertyViewModel()
        {
            System.Console.WriteLine("******************* CONSTR SurfaceSurchargePropertyViewModel()");
        }

        /// <summary>
        /// Clearing through the property setter rather than the field also raises change
        /// notifications for SurfaceSurchargeTO and WallPositionName.
        /// </summary>
        ~SurfaceSurchargePropertyViewModel()
        {
            System.Console.WriteLine("******************* DESTR SurfaceSurchargePropertyViewModel()");
            SurfaceSurchargeTO = null;
        }

        /// <summary>
        /// Order matters: the transfer object is created first because the stage rows and every
        /// setter reached from UpdatePropertiesWhichDependOnSurfaceSurchargeTO read it.
        /// </summary>
        public void Init(SurfaceSurcharge surfaceSurcharge)
        {
            SurfaceSurchargeTO = SurfaceSurchargeTO.CreateTO(surfaceSurcharge);
            // DesignSection is null when no stage is current, and the loop below reads its
            // StageList, so Init needs a current stage.
            DesignSection = ServiceLocator.ApplicationService.CurrentStage == null ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;

            StageActivation = new TBRowsSurfaceSurcharge();
            // Rows follow the section's StageList order and are created only for stages with an
            // entry; for example, stages 1, 2, 3 with data for 2 and 3 give two rows, 2 then 3.
            StageSurfaceSurchargeDependentDataTO stageSurfaceSurchargeDependentDataTO = StageSurfaceSurchargeDependentDataTO.CreateTO(surfaceSurcharge);
            foreach (Stage stage in DesignSection.StageList)
            {
                if (stageSurfaceSurchargeDependentDataTO.Data.ContainsKey(stage) == true)
                {
                    TBRowSurfaceSurcharge row = new TBRowSurfaceSurcharge(stage, stageSurfaceSurchargeDependentDataTO.Data[stage]);
                    StageActivation.Add(row);
                }
            }

            // Runs last; its setters may show warning boxes and may change EndX or Resultant on
            // the transfer object.
            UpdatePropertiesWhichDependOnSurfaceSurchargeTO();
        }
        #endregion


        #region methods

        
        #endregion


        #region property

        public SurfaceSurchargePropertyView View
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

        public DesignSection DesignSection
        {
            get
            {
                return _designSection;
            }
            set
            {
                Set<DesignSection>(DesignSectionPropertyName, ref _designSection, value);
            }
        }

        public SurfaceSurchargeTO SurfaceSurchargeTO
        {
            get
            {
                return _surfaceSurchargeTO;
            }
            set
            {
                Set<SurfaceSurchargeTO>(SurfaceSurchargeTOPropertyName, ref _surfaceSurchargeTO, value);
                // Bindings re-read WallPositionName whenever the transfer object is replaced,
                // because the label describes that object's wall.
                RaisePropertyChanged(WallPositionPropertyName);
            }
        }

        public TBRowsSurfaceSurcharge StageActivation
        {
            get
            {
                return _stageActivation;
            }
            set
            {
                Set<TBRowsSurfaceSurcharge>(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }

        public bool IsConcentrated
        {
            get
            {
                return _isConcentrated;
            }
            set
            {
                Set<bool>(IsConcentratedPropertyName, ref _isConcentrated, value);
                // Runs on both true and false: when start and end X coincide, EndX moves 3 units
                // right, so StartX 5 and EndX 5 give EndX 8; since Init goes through this setter,
                // merely opening the dialog can change EndX.
                SurfaceSurchargeTO.Concentrated = value;
                if (SurfaceSurchargeTO.StartX.Value.Value == SurfaceSurchargeTO.EndX.Value.Value)
                {
                    SurfaceSurchargeTO.EndX = new PhysicalLength(SurfaceSurchargeTO.StartX.Value + 3);
                }
                RaisePropertyChanged(SurfaceSurchargeTOPropertyName);
            }
        }


        public bool PlaceAnyWay
        {
            get
            {
                return _placeAnyWay;
            }
            set
            {
                // Turning the option off is refused while the load sits downhill: the warning is
                // shown and return skips both the field and the transfer object, so each keeps its
                // old value.
                if (value == false)  // ---> I punti iniziali e finali devono essere a monte della parete di valle
                {
                    if (CheckIfSurchargeIsPlacedOnDownhill() == true)
                    {
                        MessageBox.Show(SurchargesPropertyRes.WhenLoadDownstreamMessage, SurchargesPropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }

                Set<bool>(PlaceAnyWayPropertyName, ref _placeAnyWay, value);
                // The transfer object is written, and its change raised, only when it differs, so
                // Init copying the same value back causes no extra notification.
                if (SurfaceSurchargeTO.PlaceAnyWay != value)
                {
                    SurfaceSurchargeTO.PlaceAnyWay = value;
                    RaisePropertyChanged(SurfaceSurchargeTOPropertyName);
                }
            }
        }


        public bool IsPlaceAnyWayEnabled
        {
            get
            {
                return _isPlaceAnyWayEnabled;
            }
            set
            {
                Set<bool>(IsPlaceAnyWayEnabledPropertyName, ref _isPlaceAnyWayEnabled, value);
            }
        }


        public bool ApplyBothWalls
        {
            get
            {
                return _applyBothWalls;
            }
            set
            {
                if (value == true) // ---> I punti iniziali e finali devono essere a monte della parete di valle
                {
                    // Refused unless both walls exist and start and end X both lie within the
                    // inclusive span between them; the message reuses the downhill warning text.
                    if (IsPlacedBetweenWalls() == false)
                    {
                        MessageBox.Show(SurchargesPropertyRes.WhenLoadDownstreamMessage, SurchargesPropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }

                Set<bool>(ApplyBothWallsPropertyName, ref _applyBothWalls, value);
                SurfaceSurchargeTO.ApplytoBothWalls = value;
                if (value == true)
                {
                    // The field is already true here, so PlaceAnyWay's downhill check takes the
                    // both-walls branch, which the test above has just passed, and the switch to
                    // false goes through.
                    PlaceAnyWay = false;
                }
                RaisePropertyChanged(SurfaceSurchargeTOPropertyName);

                // While loads go on both walls the PlaceAnyWay option is disabled, and the wall
                // label is refreshed for the new mode.
                IsPlaceAnyWayEnabled = !value;
                SetWallPosition();
            }
        }


        public bool IsApplyBothWallsEnabled
        {
            get
            {
                return _isApplyBothWallsEnabled;
            }
            set
            {
                Set<bool>(IsApplyBothWallsEnabledPropertyName, ref _isApplyBothWallsEnabled, value);
                // This runs on every assignment, whatever the value, and fills Resultant only
                // while it is exactly zero.
                if (SurfaceSurchargeTO.Resultant.Value == 0) // There is no start pressure in SurfaceSurchargeTO to initialize Resultant
                {
                    SurfaceSurchargeTO.Resultant.Value = new PhysicalLoad(SurfaceSurchargeTO.StartPressure.Value).Value;
                    RaisePropertyChanged(SurfaceSurchargeTOPropertyName);
                }
            }
        }


        public string WallPositionName
        {
            get
            {
                return _wallPositionName;
            }
            set
            {
                Set<string>(WallPositionPropertyName, ref _wallPositionName, value, true);
            }
        }
        #endregion
       
        #region command


        RelayCommand _okCommand;
        public RelayCommand OkCommand
        {
            get
            {
                // Created on first access and reused afterwards; the command has no CanExecute
                // check, so validation happens inside the handler.
                return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // Both OK and Apply validate first; OK closes the view only after a successful commit,
            // while Apply keeps it open.
            if (CheckIfCanCommit() == true)
            {
                ApplyModification();
                Close();
            }
        }


        RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        private void ExecuteApplyCommand()
        {
            if (CheckIfCanCommit() == true)
            {
                ApplyModification();
            }
        }

        RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            // Cancel registers no action, so edits held in the transfer object never reach the
            // command manager.
            Close();
        }

        public void Close()
        {
            // Requires View to have been set; clearing it afterwards drops this view model's
            // reference to the closed view.
            View.Close();
            View = null;
        }

        #endregion

        #region private

        #region surcharge application

        /// <summary>
        /// Questo metodo verifica se il sovraccarico viene caricato verso monte o verso valle, prendendo in considerazione il verso della parete.
        /// Caso 1: il sovraccarico è applicato a sx della parete di sx
        /// Caso 2: il sovraccarico è applicato a sx della parete di dx
        /// Caso 3: il sovraccarico è applicato a dx della parete di dx
        /// Caso 4: il sovraccarico è applicato a dx della parete di sx
        /// </summary>
        /// <returns></returns>
        private bool CheckIfSurchargeIsPlacedOnDownhill()
        {
            // A missing transfer object counts as not downhill, both-walls mode tests the span
            // between the walls, and otherwise the reference wall's placement picks the one-wall
            // check; any other placement returns false.
            if (SurfaceSurchargeTO == null)
            {
                return false;
            }

            if (ApplyBothWalls == true)
            {
                return !IsPlacedBetweenWalls();
            }

            else if (SurfaceSurchargeTO.Wall.WallPlacement == WallPlacementEnum.LEFT)
            {
                return CheckIfSurchargeLeftWallIsPlacedDownhill();
            }

            else if (SurfaceSurchargeTO.Wall.WallPlacement == WallPlacementEnum.RIGHT)
            {
                return CheckIfSurchargeRightWallIsPlacedDownhill();
            }

            return false;
        }

        private bool IsPlacedBetweenWalls()
        {
            // Walls come from the main model service's current design section, not from the
            // DesignSection property; false if either is missing, and bounds are inclusive, so
            // walls at 0 and 10 accept 0 to 10 but reject start 2 with end 12.
            Wall leftWall = ServiceLocator.MainModelService.GetCurrentDesignSection().WallLeft;
            Wall rightWall = ServiceLocator.MainModelService.GetCurrentDesignSection().WallRight;

            if (leftWall == null || rightWall == null)
            {
                return false;
            }

            // Verify condition
            bool verifyStartX = SurfaceSurchargeTO.StartX >= leftWall.X && SurfaceSurchargeTO.StartX <= rightWall.X;
            bool verifyEndX = SurfaceSurchargeTO.EndX >= leftWall.X && SurfaceSurchargeTO.EndX <= rightWall.X;
            bool verify = verifyStartX && verifyEndX;

            return verify;
        }

        private bool CheckIfSurchargeLeftWallIsPlacedDownhill()
        {
            // Verify if wall is inclined towards downhill
            bool boolIsWallInclines = SurfaceSurchargeTO.Wall.ExitCosine.Value.Value == 1;

            // An exit cosine of exactly 1 selects this branch, where the load is downhill as soon
            // as either point lies right of the wall, for example a wall at 0 with start -5 and
            // end 1.
            if (boolIsWallInclines == true)
            {
                return !CheckIfSurchargerPointsAreSmallerOrEqualThanWall();
            }

            else
            {
                // If there is a right wall, it is a wall section of sheet pile type, otherwise it is gravity retaining walls
                if (ServiceLocator.MainModelService.GetCurrentDesignSection().WallRight != null)
                {
                    // Here a second wall means the load must stay between the walls; with no right
                    // wall it is downhill unless both points are at or right of the wall's X.
                    return !IsPlacedBetweenWalls();
                }

                else
                {
                    return !CheckIfSurchargerPointsAreEqualOrGreaterThanWall();
                }
            }
        }

        private bool CheckIfSurchargeRightWallIsPlacedDownhill()
        {
            // Mirror of the left-wall case: an exit cosine of exactly -1 makes the load downhill
            // once either point lies left of the wall.
            bool boolIsWallInclines = SurfaceSurchargeTO.Wall.ExitCosine.Value.Value == -1;

            if (boolIsWallInclines == true)
            {
                return !CheckIfSurchargerPointsAreEqualOrGreaterThanWall();
            }

            else
            {
                // If there is a left wall, it is a wall section of sheet pile type, otherwise it is gravity retaining walls
                if (ServiceLocator.MainModelService.GetCurrentDesignSection().WallLeft != null)
                {
                    // With a left wall too, the span rule applies; otherwise the load is downhill
                    // unless both points are at or left of the wall's X.
                    return !IsPlacedBetweenWalls();
                }

                else
                {
                    return !CheckIfSurchargerPointsAreSmallerOrEqualThanWall();
                }
            }
        }

        private bool CheckIfSurchargerPointsAreSmallerOrEqualThanWall()
        {
            // Inclusive, so a point exactly on the wall's X passes both this and the
            // greater-or-equal check.
            bool verifyStartPoint = SurfaceSurchargeTO.StartX <= SurfaceSurchargeTO.Wall.X;
            bool verifyEndPoint = SurfaceSurchargeTO.EndX <= SurfaceSurchargeTO.Wall.X;
            bool verify = verifyStartPoint && verifyEndPoint;

            return verify;
        }

        private bool CheckIfSurchargerPointsAreEqualOrGreaterThanWall()
        {
            bool verifyStartPoint = SurfaceSurchargeTO.StartX >= SurfaceSurchargeTO.Wall.X;
            bool verifyEndPoint = SurfaceSurchargeTO.EndX >= SurfaceSurchargeTO.Wall.X;
            bool verify = verifyStartPoint && verifyEndPoint;

            return verify;
        }

        

        private bool CheckIfItCanBeAppliedToBothWalls()
        {
            return ServiceLocator.SurfaceSurchargeService.VerifyDoubleLoad(ServiceLocator.ApplicationService.CurrentStage, SurfaceSurchargeTO) && !CheckIfSurchargeIsPlacedOnDownhill();
        }

        /// <summary>
        /// Picks a reference wall through the surcharge service only when none is set, then sets
        /// the label: both walls, Right for a RIGHT placement, Left for anything else; a null
        /// transfer object leaves everything unchanged.
        /// </summary>
        private void SetWallPosition()
        {
            if (SurfaceSurchargeTO != null)
            {
                if (SurfaceSurchargeTO.Wall == null)
                {
                    // Select correct wall
                    Wall wall = ServiceLocator.SurfaceSurchargeService.SelectCorrectWallforSurcharge(ServiceLocator.ApplicationService.CurrentStage, SurfaceSurchargeTO);
                    SurfaceSurchargeTO.Wall = wall;
                }

                if (SurfaceSurchargeTO.ApplytoBothWalls == true)
                {
                    WallPositionName = SurfaceSurchargePropertyRes.ReferenceWall_Both;
                }

                else
                {
                    if (SurfaceSurchargeTO.Wall.WallPlacement == WallPlacementEnum.RIGHT)
                    {
                        WallPositionName = SurfaceSurchargePropertyRes.Right;
                    }
                    else
                    {
                        WallPositionName = SurfaceSurchargePropertyRes.Left;
                    }
                }
            }

            
        }

        private void UpdatePropertiesWhichDependOnSurfaceSurchargeTO()
        {   
            // SetWallPosition goes first so the transfer object has a Wall before the PlaceAnyWay
            // setter's downhill check reads its placement.
            SetWallPosition();
            IsConcentrated = SurfaceSurchargeTO.Concentrated;
            // ApplyBothWalls is copied from the transfer object only when the service's
            // double-load check for the current stage passes; otherwise the field keeps its value,
            // false on a fresh instance.
            IsApplyBothWallsEnabled = ServiceLocator.SurfaceSurchargeService.VerifyDoubleLoad(ServiceLocator.ApplicationService.CurrentStage, SurfaceSurchargeTO);
           
            if (IsApplyBothWallsEnabled == true)
            {
                ApplyBothWalls = SurfaceSurchargeTO.ApplytoBothWalls;
            }

            IsPlaceAnyWayEnabled = !ApplyBothWalls;

            if (IsPlaceAnyWayEnabled == true)
            {
                // Copying false here runs the downhill check; if it fails, a warning appears while
                // the dialog opens and the field stays unchanged.
                PlaceAnyWay = SurfaceSurchargeTO.PlaceAnyWay;
            }
        }

        private void ApplyModification()
        {
            // Rebuilds the per-stage data from the model surcharge found by id, then empties it so
            // that only stages with a row in the table are stored.
            StageSurfaceSurchargeDependentDataTO stageSurfaceSurchargeDependentDataTO = StageSurfaceSurchargeDependentDataTO.CreateTO(ServiceLocator.SurfaceSurchargeService.GetSurfaceSurchargeById(_surfaceSurchargeTO.Id));
            stageSurfaceSurchargeDependentDataTO.Data.Clear();

            foreach (TBRowSurfaceSurcharge row in _stageActivation)
            {
                // Each row's Data passes through the clone service before being stored under that
                // row's Stage.
                SurfaceSurchargeStageDependentData data = ServiceLocator.CloneService.CloneSurfaceSurchargeStageDependentData(row.Data);
                stageSurfaceSurchargeDependentDataTO.Data.Add(row.Stage, data);
            }

            // The modification itself is left to the command manager, which receives the transfer
            // object and the rebuilt per-stage data together.
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ParatiePlus.Command.ModifySurfaceSurchargeTOAction(_surfaceSurchargeTO, stageSurfaceSurchargeDependentDataTO));
        }

        #endregion

        #region check before commit

        private bool CheckIfCanCommit()
        {
            // x1 and x2 are local copies used only for the soil-surface checks; the nudges below
            // do not change the transfer object's X values.
            double x1 = SurfaceSurchargeTO.StartX.Value.Value;
            double x2 = SurfaceSurchargeTO.EndX.Value.Value;
            bool boolIsSurchargeAboveSoilSurface = true;
            Wall wallLeft = ServiceLocator.MainModelService.GetCurrentDesignSection().WallLeft;
            Wall wallRight = ServiceLocator.MainModelService.GetCurrentDesignSection().WallRight;

            // It is not allowed to place the surcharge on the same vertical of the wall
            if ((wallLeft != null && x1 == wallLeft.X.Value) || (wallRight != null && x1 == wallRight.X.Value))
            {
                // A point on a wall's vertical is moved 0.0001 inwards, start to the right and end
                // to the left, so a wall at 10 turns x1 = 10 into 10.0001 before the elevation
                // lookup.
                x1 += 0.0001;
            }

            if ((wallLeft != null && x2 == wallLeft.X.Value) || (wallRight != null && x2 == wallRight.X.Value))
            {
                x2 -= 0.0001;
            }

            // If the Q of the surcharge is less than the points of intersections, then the surcharge is above the soil surface and it's not allowed
            if (ModelAnalyzer.GetTopLineElevationOnX(x1, ServiceLocator.ApplicationService.CurrentStage).Z.Value < _surfaceSurchargeTO.Quota.Value)
            {
                // The flag going false here means rejection: the top line at x1 or x2 lies below
                // the surcharge's Quota.
                boolIsSurchargeAboveSoilSurface = false;
            }

            if (ModelAnalyzer.GetTopLineElevationOnX(x2, ServiceLocator.ApplicationService.CurrentStage).Z.Value < _surfaceSurchargeTO.Quota.Value)
            {
                boolIsSurchargeAboveSoilSurface = false;
            }

            // Top line points between x1 and x2 are tested too; for example, Quota 0 with a point
            // at X 4, Z -1 inside [2, 6] rejects the load, and the two breaks stop both loops at
            // the first such point.
            foreach (TopLinePart tlp in ServiceLocator.ApplicationService.CurrentStage.TopLine.TopLineParts)
            {
                foreach (PointXZ point in tlp.Points)
                {
                    if (point.X.Value >= x1 && point.X.Value <= x2 && point.Z.Value < _surfaceSurchargeTO.Quota.Value)
                    {
                        boolIsSurchargeAboveSoilSurface = false;
                        break;
                    }
                }

                if (boolIsSurchargeAboveSoilSurface == false)
                {
                    break;
                }
            }


            if (boolIsSurchargeAboveSoilSurface == false)
            {
                MessageBox.Show(SurfaceSurchargePropertyRes.Warning_LoadAboveSoilSurface, SurchargesPropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            // The following part is for to set the resultant and startPressure
            if (_surfaceSurchargeTO.Concentrated == false)
            {
                // For a distributed load Resultant is rewritten from StartPressure before the
                // equal-X test, so this change stays on the transfer object even when the method
                // then returns false.
                _surfaceSurchargeTO.Resultant = new PhysicalLoad(_surfaceSurchargeTO.StartPressure.Value);

                if (_surfaceSurchargeTO.StartX.Value == _surfaceSurchargeTO.EndX.Value) 
                {
                    MessageBox.Show(SurfaceSurchargePropertyRes.Warning_X1andX2equal, SurfaceSurchargePropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }
            else
            {
                // A concentrated load takes its pressure from Resultant and collapses EndX onto
                // StartX, overriding any spread added by IsConcentrated, so the X-order check
                // below cannot fail for it.
                _surfaceSurchargeTO.StartPressure = new PhysicalPressure(_surfaceSurchargeTO.Resultant.Value);
                _surfaceSurchargeTO.EndX = new PhysicalLength(_surfaceSurchargeTO.StartX.Value);
            }

            if (_surfaceSurchargeTO.StartX != null && _surfaceSurchargeTO.StartX.Value != null && _surfaceSurchargeTO.EndX != null && _surfaceSurchargeTO.EndX.Value != null)
            {
                // Compares through the physical-length operators once all four values are present;
                // a start beyond the end is refused.
                if (_surfaceSurchargeTO.StartX > _surfaceSurchargeTO.EndX)
                {

                    MessageBox.Show(SurfaceSurchargePropertyRes.Warning_X1BiggerThanX2, SurfaceSurchargePropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }


            // Unless placement anywhere is allowed, the downhill rule is checked on the transfer
            // object's own X values, not the nudged x1 and x2.
            if (PlaceAnyWay == false)
            {
                // This is a condition for the surcharge and needs to be the same for both concentrate and not concentrate
                if (CheckIfSurchargeIsPlacedOnDownhill() == true)
                {
                    MessageBox.Show(SurfaceSurchargePropertyRes.Warning_SurchargerPositionNotAllowed, SurfaceSurchargePropertyRes.Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }  

            return true;
        }

        #endregion

        #endregion

       
    }
}
