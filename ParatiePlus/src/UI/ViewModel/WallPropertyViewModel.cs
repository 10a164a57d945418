/*
 * Backs the wall property dialog. Init copies a Wall into a transfer object, builds one row per
 * stage of the current design section that has stage data for the wall, and reads the wall's lower
 * and upper elevations. It also attaches a position validation rule to the view's text box. OK and
 * Apply rebuild the wall's stage data from cloned row data and register a ModifyWallTOAction with
 * CommandManager, and OK and Cancel close the view. CheckSurfaceIsThere tells whether any surface
 * surcharge in the current design section reaches this wall, and it is recomputed on each Init.
 */
using CommunityToolkit.Mvvm.Input;
using ParatieAnalysis.Utils;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.Validation;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    public class WallPropertyViewModel : MvvmlightCompatViewModel
    {
        #region Constructor

        public WallPropertyViewModel()
        {
        }

        ~WallPropertyViewModel()
        {
        }

        #endregion // Constructor

        /// <summary>
        /// View must be assigned before this is called, because the validation rule is attached to
        /// View.positionWallText near the end.
        /// </summary>
        public void Init(Wall wall)
        {
            WallTO = WallTO.CreateTO(wall);

            DesignSection = ServiceLocator.ApplicationService.CurrentStage == null ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;

            StageActivation = new WRows();

            // DesignSection is null when there is no current stage, and then no rows are built.
            // Rows follow DesignSection.StageList order, and stages without data for the wall are
            // skipped.
            StageWallDependentDataTO stageWallDependentTO = StageWallDependentDataTO.CreateTO(wall);
            // DesignSection is null when there is no current stage; no rows are built in that
            // case.
            if (DesignSection != null)
            foreach (ParatiePlusModel.Model.ModelObject.Stage stage in DesignSection.StageList)
            {
                if (stageWallDependentTO.Data.ContainsKey(stage))
                {
                    var trow = new WRow(stage, stageWallDependentTO.Data[stage]);
                    StageActivation.Add(trow);
                }
            }

            // The extension's first item is used as the lower elevation and its second item as the
            // upper elevation.
            var extension = ServiceLocator.MainModelService.GetWallExtension(wall);
            LowerElevation = extension.Item1;
            UpperElevation = extension.Item2;

            // The rule always receives the wall, but gets the design section and the opposite wall
            // only when a design section exists. A LEFT wall is checked against WallRight and a
            // RIGHT wall against WallLeft. OtherWall stays unset when that wall is missing or
            // disabled.
            WallPositionValidationRule = new WallPositionValidationRule();
            WallPositionValidationRule.WallToValidate = wall;
            if (DesignSection != null)
            {
                WallPositionValidationRule.DesignSection = DesignSection;

                if (wall.WallPlacement == WallPlacementEnum.LEFT && DesignSection.WallRight != null && DesignSection.WallRight.IsEnabled)
                {
                    WallPositionValidationRule.OtherWall = DesignSection.WallRight;
                }
                if (wall.WallPlacement == WallPlacementEnum.RIGHT && DesignSection.WallLeft != null && DesignSection.WallLeft.IsEnabled)
                {
                    WallPositionValidationRule.OtherWall = DesignSection.WallLeft;
                }
            }
            View.positionWallText.ContentTextBoxValidationRule = WallPositionValidationRule;

            // Set explicitly so that a reused view model recomputes the value for the new wall
            // instead of keeping the value the getter cached.
            CheckSurfaceIsThere = CheckIfSurchargerIsAppliedToCurrentWall();
        }


        public const string CheckSurfaceIsTherePropertyName = "CheckSurfaceIsThere";

        private bool? _checkSurfaceIsThere;
        /// <summary>
        /// True when no surface surcharge acts on the current wall
        /// </summary>
        public bool CheckSurfaceIsThere
        {
            get
            {
                // Computed lazily on first read when Init has not set it yet.
                if (!_checkSurfaceIsThere.HasValue)
                {
                    _checkSurfaceIsThere = CheckIfSurchargerIsAppliedToCurrentWall();
                }
                return _checkSurfaceIsThere.Value;
            }
            set
            {
                Set(CheckSurfaceIsTherePropertyName, ref _checkSurfaceIsThere, value);

            }
        }

        /// <summary>
        /// This function will check if a surcharger is applied to the current wall
        /// </summary>
        /// <returns> false if a surcharger is applied to the current wall, true otherwise </returns>
        public bool CheckIfSurchargerIsAppliedToCurrentWall()
        {
            // Without a transfer object the result is false, the same result as when a surcharge
            // applies.
            if (WallTO == null) return false;

            List<SurfaceSurcharge> surfaceSurchargersList = ServiceLocator.ApplicationService.CurrentStage?.Parent?.SurfaceSurchargeList ?? new List<SurfaceSurcharge>();

            // When there is no current stage or design section, the list is empty and the result
            // is true.
            if (surfaceSurchargersList.Count == 0) return true;

            // Returns false at the first surcharge that acts on both walls or whose Wall has this
            // wall's Id, and skips all others. For example, a surcharge on the other wall only,
            // followed by one with ApplytoBothWalls set, returns false at the second. A list
            // holding only the first returns true.
            foreach (SurfaceSurcharge surfaceSurcharge in surfaceSurchargersList)
            {
                if (!surfaceSurcharge.ApplytoBothWalls)
                {
                    if (!surfaceSurcharge.Wall.Id.Equals(WallTO.Id))
                    {
                        continue;
                    }
                }
                return false;
            }

            return true;
        }

        #region PROPERTY

        public WallPropertyView View { get; set; }
        public WallPositionValidationRule WallPositionValidationRule { get; set; }

        #region Constants

        public const string CanCommitPropertyName = "CanCommit";

        private bool _canCommit = true;
        public bool CanCommit
        {
            get { return _canCommit; }
            set
            {
                Set(CanCommitPropertyName, ref _canCommit, value, true);
            }
        }

        #endregion // Constants

        public const string StageActivationPropertyName = "StageActivation";
        private WRows _stageActivation = null;
        public WRows StageActivation
        {
            get { return _stageActivation; }
            set
            {
                Set(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }

        public const string WallTOPropertyName = "WallTO";
        private WallTO _wallTO = null;
        public WallTO WallTO
        {
            get { return _wallTO; }
            set
            {
                Set(WallTOPropertyName, ref _wallTO, value);
            }
        }


        public const string DesignSectionPropertyName = "DesignSection";
        private DesignSection _designSection = null;
        public DesignSection DesignSection
        {
            get { return _designSection; }
            set
            {
                Set(DesignSectionPropertyName, ref _designSection, value);
            }
        }

        public const string UpperElevationPropertyName = "UpperElevation";
        private PhysicalLength _upperElevation;
        public PhysicalLength UpperElevation
        {
            get { return _upperElevation; }
            set
            {
                Set(UpperElevationPropertyName, ref _upperElevation, value);
            }
        }

        public const string LowerElevationPropertyName = "LowerElevation";
        private PhysicalLength _lowerElevation;
        public PhysicalLength LowerElevation
        {
            get { return _lowerElevation; }
            set
            {
                Set(LowerElevationPropertyName, ref _lowerElevation, value);
            }
        }

        #endregion // PROPERTY

        #region COMMAND

        private RelayCommand _okCommand;
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
            View.Close();

        }

        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        private void ExecuteApplyCommand()
        {
            ApplyModification();
        }


        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }
        private void ExecuteCancelCommand()
        {
            // View is cleared after closing so the view model stops holding the closed window.
            // Close and OK need it assigned again before use.
            View.Close();
            View = null;
        }

        #endregion // COMMAND

        #region METHOD

        private void ApplyModification()
        {
            // Rebuilt from the wall as stored, found by the transfer object's Id, then emptied.
            // The new stage data therefore holds exactly one cloned entry per row, and stages with
            // no row end up without an entry.
            StageWallDependentDataTO stageWallDependentTO = StageWallDependentDataTO.CreateTO(ServiceLocator.MainModelService.GetWallById(_wallTO.Id));
            stageWallDependentTO.Data.Clear();
            foreach (WRow item in _stageActivation)
            {
                // Cloning keeps the registered action from sharing objects that the grid can still
                // edit.
                WallStageDependentData newStageWallData = ServiceLocator.CloneService.CloneWallStageDependentData(item.Data);
                stageWallDependentTO.Data.Add(item.Stage, newStageWallData);
            }

            // The edit reaches the model only through CommandManager as an action request, paired
            // with the WallTO edited in the dialog.
            CommandManager.RegisterActionRequest(new ModifyWallTOAction(WallTO, stageWallDependentTO));
        }

        #endregion // METHOD

        #region MODELOBJECT
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WallPropertyViewModel));


        public class WRows : List<WRow>
        {
            public WRows()
            {
            }
        }
        public class WRow
        {
            public WRow()
            {
            }

            /// <summary>
            /// StageNum and StageName are snapshots taken from the stage here. Data keeps the
            /// object passed in, so grid edits change it until Apply clones it.
            /// </summary>
            public WRow(ParatiePlusModel.Model.ModelObject.Stage stage, ParatiePlusModel.Model.WallStageDependentData data)
            {
                Stage = stage;
                StageNum = stage.Id;
                StageName = stage.Name;
                Data = data;
            }
            public ParatiePlusModel.Model.ModelObject.Stage Stage { get; set; }
            public int StageNum { get; set; }
            public string StageName { get; set; }

            public ParatiePlusModel.Model.WallStageDependentData Data { get; set; }
        }



        #endregion // MODELOBJECT

    }

}
