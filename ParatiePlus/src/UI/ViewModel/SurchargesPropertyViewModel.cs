/*
 * Copies one stage's surcharges into a SurchargesTO that the dialog edits, and finds the owning
 * stage from the surcharges id. OK and Apply first warn when a lined wall's downhill surcharge is
 * below the water preview minimum, then register a ModifySurchargesTOAction holding the copy and
 * the stage. The water settings dialog edits Stage.Water directly, and afterwards the copy is
 * rebuilt from the stage. Init must run before any command, because every command reads Stage and
 * SurchargesTO. Close needs View to be set.
 */
using System;
using System.Windows;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model for the surcharges dialog of one stage.
    /// </summary>
    public class SurchargesPropertyViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SurchargesPropertyViewModel));

        /// <summary>
        /// Assigned by the code that opens the dialog through View; only Close uses it.
        /// </summary>
        private SurchargesPropertyView _view;

        public const string _stagePropertyName = "Stage";
        private Stage _stage = null;

        private const string _surchargesTOPropertyName = "SurchargesTO";
        /// <summary>
        /// The working copy that the dialog binds to; Apply passes this instance to the registered
        /// action.
        /// </summary>
        private SurchargesTO _surchargesTO = null;

        public const string TwoWallsPropertyName = "TwoWalls";
        private bool _twoWalls = false;

        public const string CanCommitPropertyName = "CanCommit";
        /// <summary>
        /// Starts as true, so a commit is allowed until something sets it to false.
        /// </summary>
        private bool _canCommit = true;

        private RelayCommand _waterSettingsCommand;
        private RelayCommand _okCommand;
        private RelayCommand _applyCommand;
        private RelayCommand _cancelCommand;

        public SurchargesPropertyViewModel()
        {
            Console.WriteLine("******************* CONSTR SurchargesPropertyViewModel()");
        }

        ~SurchargesPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR SurchargesPropertyViewModel()");
        }

        /// <summary>
        /// Must be called once before the dialog is used; it replaces any earlier copy with a fresh
        /// one from the given surcharges.
        /// </summary>
        public void Init(Surcharges surcharges)
        {
            this.SurchargesTO = SurchargesTO.CreateTO(surcharges);
            // The stage is found from the surcharges id, not from the current stage.
            this.Stage = ServiceLocator.SurchargesService.GetStageBySurchargesId(surcharges.Id);
            // Assumes the lookup found a stage; a null Stage would fail here when reading Parent.
            DesignSection ds = this.Stage.Parent;
            // TwoWalls is true only when both walls exist and are enabled.
            if (ds.WallLeft == null || !ds.WallLeft.IsEnabled ||
                ds.WallRight == null || !ds.WallRight.IsEnabled)
            {
                TwoWalls = false;
            }
            else
            {
                TwoWalls = true;
            }
        }

        /// <summary>
        /// A plain field with no change notification; Close needs it to be non-null.
        /// </summary>
        public SurchargesPropertyView View
        {
            get { return _view; }
            set { _view = value; }
        }

        public Stage Stage
        {
            get
            {
                return _stage;
            }

            set
            {
                Set<Stage>(_stagePropertyName, ref _stage, value);
            }
        }

        public SurchargesTO SurchargesTO
        {
            get
            {
                return _surchargesTO;
            }

            set
            {
                Set<SurchargesTO>(_surchargesTOPropertyName, ref _surchargesTO, value);
            }
        }

        /// <summary>
        /// Computed only in Init, so enabling or disabling a wall while the dialog is open does not
        /// change it.
        /// </summary>
        public bool TwoWalls
        {
            get
            {
                return _twoWalls;
            }

            set
            {
                Set<bool>(TwoWallsPropertyName, ref _twoWalls, value);
            }
        }

        public bool CanCommit
        {
            get
            {
                return _canCommit;
            }

            set
            {
                Set<bool>(CanCommitPropertyName, ref _canCommit, value);
            }
        }


        public RelayCommand WaterSettingsCommand
        {
            get
            {
                return _waterSettingsCommand
                    ?? (_waterSettingsCommand = new RelayCommand(ExecuteWaterSettingsCommand));
            }
        }

        public void ExecuteWaterSettingsCommand()
        {
            // The water dialog receives the stage's own Water object and is modal, so
            // UpdateWaterSettings runs only after it closes.
            WaterPropertyView waterPropertyView = new WaterPropertyView(Stage.Water);
            waterPropertyView.ShowDialog();
            // After the water dialog, surcharges are reloaded from Stage, and any unsaved edits in
            // the dialog are discarded.
            UpdateWaterSettings();
        }

        public void UpdateWaterSettings()
        {
            var st = this.Stage;
            // With no stage loaded nothing is refreshed, and the current copy stays as it is.
            if (st != null)
            {
                // Raised by name because the Stage reference is unchanged, so bindings to its
                // sub-properties, such as the water settings, read them again.
                RaisePropertyChanged(_stagePropertyName);
                // The field is assigned directly, so the change notification is raised by hand.
                _surchargesTO = SurchargesTO.CreateTO(st.Surcharges);
                RaisePropertyChanged(_surchargesTOPropertyName);
            }
        }


        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }
        /// <summary>
        /// ApplyModification has no early return, so OK always registers the change before closing.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
            Close();
        }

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
            Close();
        }

        /// <summary>
        /// Clears View after closing, so a second Close without assigning a new View would
        /// dereference null.
        /// </summary>
        public void Close()
        {
            this.View.Close();
            this.View = null;
        }

        /// <summary>
        /// The water lining checks only warn: the modification is always registered, even after a
        /// warning.
        /// </summary>
        private void ApplyModification()
        {

            // The project is passed to the water preview calculation for each wall.
            var project = ServiceLocator.MainModelService.GetProject();
            // The length unit label of the current unit system, appended to each minimum shown in
            // a warning.
            string lengthUom = UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            // Shared by both walls; each warning sets it before use, so the left message never
            // leaks into the right.
            string lengthUomText = "";
            // A missing or disabled wall is skipped entirely, so it can produce no warning.
            if (this.Stage.Parent.WallLeft != null && this.Stage.Parent.WallLeft.IsEnabled)
            { 
                // The preview water surcharge gives the minimum downhill surcharge the lining
                // requires for that wall.
                Surcharges waterSurchargesLeft = ModelAnalyzer.GetPreviewWaterSurcharge(Stage, this.Stage.Parent.WallLeft, project);
                // The preview is computed even when lining is off; it is only compared when
                // LiningLeftWall is set.
                if (Stage.Water.LiningLeftWall)
                {
                    // The comparison is strict: a value equal to the preview minimum passes. For
                    // example, 1.2 against a minimum of 1.2347 warns and shows "Min. >1.235".
                    if (SurchargesTO.DownhillSurchargeLeft.Value.Value < waterSurchargesLeft.DownhillSurchargeLeft.Value.Value)
                    {
                        // Appends the minimum rounded to 3 decimals with the length unit, e.g. "**
                        // Min. >1.235 m **".
                        lengthUomText = "\n** Min. >" + Math.Round(waterSurchargesLeft.DownhillSurchargeLeft.Value.Value, 3).ToString() + " " + lengthUom + " **";
                        MessageBox.Show(SurchargesPropertyRes.LiningOptionSurchargeWarning+"\n"+ WaterPropertyRes.LeftWall + " <" + Stage.Parent.WallLeft.Name + ">"+ lengthUomText, SurchargesPropertyRes.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            if (this.Stage.Parent.WallRight != null && this.Stage.Parent.WallRight.IsEnabled)
            {
                Surcharges waterSurchargesRight = ModelAnalyzer.GetPreviewWaterSurcharge(Stage, this.Stage.Parent.WallRight, project);
                // The right-wall check is gated by LiningRightWall.
                if (Stage.Water.LiningRightWall)
                {
                    // Same strict test as the left wall: a right downhill surcharge equal to the
                    // minimum gives no warning.
                    if (SurchargesTO.DownhillSurchargeRight.Value.Value < waterSurchargesRight.DownhillSurchargeRight.Value.Value)
                    {
                        lengthUomText = "\n** Min. >" + Math.Round(waterSurchargesRight.DownhillSurchargeRight.Value.Value, 3).ToString() + " " + lengthUom + " **";
                        MessageBox.Show(SurchargesPropertyRes.LiningOptionSurchargeWarning+"\n"+ WaterPropertyRes.RightWall + " <" + Stage.Parent.WallRight.Name + ">" + lengthUomText, SurchargesPropertyRes.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }     
                }
            }
            // Reached after any warnings have been dismissed, because MessageBox.Show blocks; the
            // action receives the edited copy itself, not a clone.
            CommandManager.RegisterActionRequest(new ModifySurchargesTOAction(SurchargesTO, Stage));
        }

        /// <summary>
        /// False when surcharges are included and any enabled wall lacks an uphill or downhill
        /// elevation value; nothing is checked when surcharges are excluded.
        /// </summary>
        private bool CheckIfCanCommit()
        {
            // Every failed check sets result to false instead of returning early, so all walls are
            // examined before the result is returned.
            bool result = true;
            // When surcharges are excluded, this block is skipped and result stays true.
            if (SurchargesTO.IncludeSurcharges)
            {
                // Only a present and enabled left wall needs its elevations.
                if (this.Stage.Parent.WallLeft != null && this.Stage.Parent.WallLeft.IsEnabled)
                {
                    // An elevation counts as missing when its holder is null or when its inner
                    // value has no value.
                    if (SurchargesTO.UphillElevationLeft == null|| !SurchargesTO.UphillElevationLeft.Value.HasValue)
                    {
                        result = false;
                    }
                    if (SurchargesTO.DownhillElevationLeft == null||  !SurchargesTO.DownhillElevationLeft.Value.HasValue)
                    {
                        result = false;
                    }
                }
                // The right wall follows the same rule as the left; one enabled wall with a
                // missing elevation is enough to return false.
                if (this.Stage.Parent.WallRight != null && this.Stage.Parent.WallRight.IsEnabled)
                {
                    if (SurchargesTO.UphillElevationRight == null || !SurchargesTO.UphillElevationRight.Value.HasValue)
                    {
                        result = false;
                    }
                    if (SurchargesTO.DownhillElevationRight == null || !SurchargesTO.DownhillElevationRight.Value.HasValue)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

    }
}
