/*
 * Backs a dialog that shows per-stage slope (beta) angles for the left and right walls of the
 * design section that owns the current stage, with one grid per wall. The constructor reads that
 * section from the current stage. Assigning View then hides one beta column per enabled wall, but
 * only in equivalent-slope mode, picking the column from the sign of the wall's exit cosine. Four
 * reset methods each recompute the angle for the selected row of one grid through ModelAnalyzer,
 * round it to two decimals, store it in that row's uphill or downhill slot and refresh the grid.
 * The OK and Apply commands call ApplyModification, and OK and Cancel close the view;
 * DesignSection and View must both be set before the View setter's checks or any reset method run.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using SeepageAnalysis;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using log4net.Appender;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// The AnalysisTopLinePropertyViewModel class
    /// </summary>
    public class AnalysisTopLinePropertyViewModel : MvvmlightCompatViewModel
    {
        #region Private Static Field

        /// <summary>The logger of the class. </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AnalysisTopLinePropertyViewModel));

        #endregion

        /// <summary>
        /// Costruttore
        /// </summary>
        public AnalysisTopLinePropertyViewModel()
        {
            // Runs during construction, so DesignSection reflects whichever stage is current when
            // the view model is created; a later change of the current stage is not picked up
            // unless DesignSection is assigned again.
            Init();
            Console.WriteLine("******************* CONSTR AnalysisTopLinePropertyViewModel()");
        }

        /// <summary>
        /// Init AnalysisTopLinePropertyViewModel
        /// </summary>
        private void Init()
        {
            // When no stage is current the section stays null. The View setter and the reset
            // methods read it without a check, so they cannot be used in that state.
            DesignSection = ServiceLocator.ApplicationService.CurrentStage == null ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;

            if (DesignSection != null)
            {
                logger.Debug($"initializing for analysis top line: {DesignSection}");

            }
        }

        /// <summary>
        /// Distruttore
        /// </summary>
        ~AnalysisTopLinePropertyViewModel()
        {
            // Finalizer: it runs on the garbage collector's schedule, so this message appears at
            // an unpredictable time after the dialog is gone.
            Console.WriteLine("******************* DESTR AnalysisTopLinePropertyViewModel()");
        }

        #region define observable property: DesignSection

        /// <summary>
        /// The <see cref="DesignSection" /> definition of the <see cref="DesignSection" /> property.
        /// </summary>
        public const string DesignSectionPropertyName = "DesignSection";

        private DesignSection _designSection = null;

        /// <summary>
        /// Callback for the <see cref="DesignSection" /> value change of the <see cref="DesignSection" /> property
        /// </summary>
        public DesignSection DesignSection
        {
            get
            {
                return _designSection;
            }
            set
            {
                _designSection = value;
                // The notification is raised on every assignment, including re-assigning the same
                // section, because no comparison with the old value is made here.
                RaisePropertyChanged(DesignSectionPropertyName);
            }
        }
        #endregion


        #region Define Observable property DependentDataTO

        /// <summary>
        /// The <see cref="DependentDataTO" /> definition of the <see cref="DependentDataTO" /> property.
        /// </summary>
        public const string DependentDataTOPropertyName = "DependentDataTO";

        private StageSlopeAngleDependentDataTO _dependentDataTO = null;

        /// <summary>
        /// Callback for the <see cref="DependentDataTO" /> value change of the <see cref="DependentDataTO" /> property
        /// </summary>
        public StageSlopeAngleDependentDataTO DependentDataTO
        {
            get
            {
                return _dependentDataTO;
            }
            set
            {
                // No change notification is raised here, so bound views are not told when the
                // transfer object is replaced.
                _dependentDataTO = value;
            }
        }
        #endregion

        #region Variabili interfaccia grafica

        /// <summary>
        /// View del Transfer Object
        /// </summary>
        private AnalysisTopLinePropertyView _view;
        /// <summary>
        /// Write-only, and assigning it also configures the view. DesignSection and its
        /// AnalysisProperty must be non-null by then, because the slope mode is read from them
        /// without a check. Only Hidden and Visible are ever applied here, so nothing this setter
        /// hides is made visible again by a later assignment.
        /// </summary>
        public AnalysisTopLinePropertyView View
        {
            set
            {
                _view = value;
                // Columns are hidden only in equivalent-slope mode. In any other mode all beta
                // columns keep the visibility the view gave them, and the surcharge texts are not
                // shown by this code.
                if (DesignSection.AnalysisProperty.SlopeContribution == SlopeContributionCalculationMode.EQUIVALENT_SLOPE)
                {
                    if (DesignSection.WallLeft != null && DesignSection.WallLeft.IsEnabled)
                    {
                        // The sign of the exit cosine picks which of the wall's two beta columns
                        // is hidden. For example, 0.6 hides the left-side column, while 0 or -0.6
                        // hides the right-side one, because zero falls into the else branch.
                        if (DesignSection.WallLeft.ExitCosine.Value.Value > 0d)
                        {
                            _view.BetaLeftWLeftS_Column.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            _view.BetaLeftWRightS_Column.Visibility = Visibility.Hidden;
                        }
                        // Shown for every enabled left wall in this mode, whatever the sign of the
                        // cosine.
                        _view.SlopeSurchargeLeftW_Txt.Visibility = Visibility.Visible;
                    }
                    if (DesignSection.WallRight != null && DesignSection.WallRight.IsEnabled)
                    {
                        // Same rule as for the left wall: a positive cosine hides the right wall's
                        // left-side column, and zero or a negative value hides its right-side
                        // column.
                        if (DesignSection.WallRight.ExitCosine.Value.Value > 0d)
                        {
                            _view.BetaRightWLeftS_Column.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            _view.BetaRightWRightS_Column.Visibility = Visibility.Hidden;
                        }

                        _view.SlopeSurchargeRightW_Txt.Visibility = Visibility.Visible;
                    }
                }

            }
        }
        #endregion

        #region Variabili Tabella

        #region Define Observable property BetaDependentDataLeftWall

        /// <summary>
        /// The <see cref="BetaDependentDataLeftWall" /> definition of the <see cref="BetaDependentDataLeftWall" /> property.
        /// </summary>
        public const string BetaDependentDataLeftWallPropertyName = "BetaDependentDataLeftWall";

        /// <summary>
        /// Rows for the left wall's grid. This class does not populate the list; it only reaches
        /// rows through DependentDataSelectedLeft.
        /// </summary>
        private TBRowsBetaAngle _betaDependentDataLeftWall = null;

        /// <summary>
        /// Callback for the <see cref="BetaDependentDataLeftWall" /> value change of the <see cref="BetaDependentDataLeftWall" /> property
        /// </summary>
        public TBRowsBetaAngle BetaDependentDataLeftWall
        {
            get
            {
                return _betaDependentDataLeftWall;
            }
            set
            {
                Set(BetaDependentDataLeftWallPropertyName, ref _betaDependentDataLeftWall, value, true);
            }
        }

        #endregion

        #region Define Observable property BetaDependentDataRightWall

        /// <summary>
        /// The <see cref="BetaDependentDataRightWall" /> definition of the <see cref="BetaDependentDataRightWall" /> property.
        /// </summary>
        public const string BetaDependentDataRightWallPropertyName = "BetaDependentDataRightWall";

        /// <summary>
        /// Rows for the right wall's grid. Like the left list, it is read here only through the
        /// selected-row property.
        /// </summary>
        private TBRowsBetaAngle _betaDependentDataRightWall = null;

        /// <summary>
        /// Callback for the <see cref="BetaDependentDataRightWall" /> value change of the <see cref="BetaDependentDataRightWall" /> property
        /// </summary>
        public TBRowsBetaAngle BetaDependentDataRightWall
        {
            get
            {
                return _betaDependentDataRightWall;
            }
            set
            {
                Set(BetaDependentDataRightWallPropertyName, ref _betaDependentDataRightWall, value, true);
            }
        }

        #endregion

        #region Define Observable property DependentDataSelectedLeft

        /// <summary>
        /// The <see cref="DependentDataSelectedLeft" /> definition of the <see cref="DependentDataSelectedLeft" /> property.
        /// </summary>
        public const string DependentDataSelectedLeftPropertyName = "DependentDataSelectedLeft";

        /// <summary>
        /// The row the two left-wall reset methods act on. While it is null, those methods do
        /// nothing, not even logging past their first line.
        /// </summary>
        private TBRowBetaAngle _dependentDataSelectedLeft = null;

        /// <summary>
        /// Callback for the <see cref="DependentDataSelectedLeft" /> value change of the <see cref="DependentDataSelectedLeft" /> property
        /// </summary>
        public TBRowBetaAngle DependentDataSelectedLeft
        {
            get
            {
                return _dependentDataSelectedLeft;
            }

            set
            {
                Set(DependentDataSelectedLeftPropertyName, ref _dependentDataSelectedLeft, value, false);
            }
        }

        #endregion

        #region Define Observable property DependentDataSelectedRight

        /// <summary>
        /// The <see cref="DependentDataSelectedRight" /> definition of the <see cref="DependentDataSelectedRight" /> property.
        /// </summary>
        public const string DependentDataSelectedRightPropertyName = "DependentDataSelectedRight";

        /// <summary>
        /// The row the two right-wall reset methods act on; a null value makes them return without
        /// changes.
        /// </summary>
        private TBRowBetaAngle _dependentDataSelectedRight = null;

        /// <summary>
        /// Callback for the <see cref="DependentDataSelectedRight" /> value change of the <see cref="DependentDataSelectedRight" /> property
        /// </summary>
        public TBRowBetaAngle DependentDataSelectedRight
        {
            get
            {
                return _dependentDataSelectedRight;
            }

            set
            {
                Set(DependentDataSelectedRightPropertyName, ref _dependentDataSelectedRight, value, false);
            }
        }
        #endregion

        #region Define Observable property IsEnabledLeftSide
        /// <summary>
        /// The <see cref="IsEnabledLeftSide" /> definition of the <see cref="IsEnabledLeftSide" /> property.
        /// </summary>
        public const string IsEnabledLeftSidePropertyName = "IsEnabledLeftSide";

        /// <summary>
        /// Starts true, as do IsEnabledRightSide and IsCommittable.
        /// </summary>
        private bool _isEnabledLeftSide = true;

        /// <summary>
        /// Callback for the <see cref="IsEnabledLeftSide" /> value change of the <see cref="IsEnabledLeftSide" /> property
        /// </summary>
        public bool IsEnabledLeftSide
        {
            get => _isEnabledLeftSide;

            set
            {
                Set(IsEnabledLeftSidePropertyName, ref _isEnabledLeftSide, value, false);
            }
        }
        #endregion

        #region Define Observable property IsEnabledRightSide
        /// <summary>
        /// The <see cref="IsEnabledRightSide" /> definition of the <see cref="IsEnabledRightSide" /> property.
        /// </summary>
        public const string IsEnabledRightSidePropertyName = "IsEnabledRightSide";

        private bool _isEnabledRightSide = true;

        /// <summary>
        /// Callback for the <see cref="IsEnabledRightSide" /> value change of the <see cref="IsEnabledRightSide" /> property
        /// </summary>
        public bool IsEnabledRightSide
        {
            get => _isEnabledRightSide;

            set
            {
                Set(IsEnabledRightSidePropertyName, ref _isEnabledRightSide, value, false);
            }
        }
        #endregion

        #region Define Observable property IsCommittable
        /// <summary>
        /// The <see cref="IsCommittable" /> definition of the <see cref="IsCommittable" /> property.
        /// </summary>
        public const string IsCommittablePropertyName = "IsCommittable";

        private bool _isCommittable = true;

        /// <summary>
        /// Callback for the <see cref="IsCommittable" /> value change of the <see cref="IsCommittable" /> property
        /// </summary>
        public bool IsCommittable
        {
            get => _isCommittable;

            set
            {
                Set(IsCommittablePropertyName, ref _isCommittable, value, false);
            }
        }
        #endregion

        #endregion

        #region Metodi

        /// <summary>
        /// ResetBetaLeftWLeftSCommand
        /// </summary>
        public void ExecuteResetBetaLeftWLeftSCommand()
        {
            // Recomputes the left wall's uphill beta angle for the selected row. The side flag
            // passed to ModelAnalyzer equals whether the exit cosine is positive. This is the
            // reverse of the downhill reset, so for a cosine of 0.6 this call asks for side true
            // and the downhill reset asks for false.
            logger.Debug("ExecuteResetBetaLeftWLeftSCommand");
            if (DependentDataSelectedLeft != null)
            {
                PhysicalAngle betaAngle = new PhysicalAngle();
                // Zero goes to the else branch together with negative values, matching the column
                // choice made in the View setter.
                if (DesignSection.WallLeft.ExitCosine.Value.Value > 0)
                {
                    // The analyzer's angle is rounded to two decimals before being wrapped, for
                    // example 26.5651 becomes 26.57. The returned angle's value is read without a
                    // null check.
                    betaAngle = new PhysicalAngle(Math.Round(ModelAnalyzer.GetSlopeAngleForWallOnUphillOrDownhillSideInDegree(
                       DependentDataSelectedLeft.Stage, DesignSection.WallLeft, true).Value.Value, 2));
                }
                else
                {
                    betaAngle = new PhysicalAngle(Math.Round(ModelAnalyzer.GetSlopeAngleForWallOnUphillOrDownhillSideInDegree(
                        DependentDataSelectedLeft.Stage, DesignSection.WallLeft, false).Value.Value, 2));
                }
                // Both writes go to the Data object held by the selected row, so the grid's row
                // sees the new angle and the cleared Modified flag directly.
                DependentDataSelectedLeft.Data.SlopeAngleForKaDataLeftWallUphill.BetaAngle = betaAngle;
                DependentDataSelectedLeft.Data.SlopeAngleForKaDataLeftWallUphill.Modified = false;

                // TBRowBetaAngle raises no change notifications, so the grid is refreshed
                // explicitly. _view must still be set here, which is no longer the case once
                // Cancel has run.
                _view.Left_Grid.Items.Refresh();
            }
        }
        /// <summary>
        /// ResetBetaLeftWRightSCommand
        /// </summary>
        public void ExecuteResetBetaLeftWRightSCommand()
        {
            // Same steps as the uphill reset, but it writes the downhill slot with the side flag
            // inverted: a positive exit cosine asks for side false, and zero or a negative value
            // asks for true.
            logger.Debug("ExecuteResetBetaLeftWRightSCommand");
            if (DependentDataSelectedLeft != null)
            {
                PhysicalAngle betaAngle = new PhysicalAngle();
                if (DesignSection.WallLeft.ExitCosine.Value.Value > 0)
                {
                    betaAngle = new PhysicalAngle(Math.Round(ModelAnalyzer.GetSlopeAngleForWallOnUphillOrDownhillSideInDegree(
                        DependentDataSelectedLeft.Stage, DesignSection.WallLeft, false).Value.Value, 2));
                }
                else
                {
                    betaAngle = new PhysicalAngle(Math.Round(ModelAnalyzer.GetSlopeAngleForWallOnUphillOrDownhillSideInDegree(
                       DependentDataSelectedLeft.Stage, DesignSection.WallLeft, true).Value.Value, 2));
                }
                // The right-side column of the left wall maps to the downhill slot, just as the
                // left-side column maps to the uphill slot.
                DependentDataSelectedLeft.Data.SlopeAngleForKaDataLeftWallDownhill.BetaAngle = betaAngle;
                DependentDataSelectedLeft.Data.SlopeAngleForKaDataLeftWallDownhill.Modified = false;

                _view.Left_Grid.Items.Refresh();
            }
        }
        /// <summary>
        /// ResetBetaRightWLeftSCommand
        /// </summary>
        public void ExecuteResetBetaRightWLeftSCommand()
        {
            // Right-wall counterpart of the uphill reset. A positive exit cosine of the right wall
            // selects side true, and the result goes to the right wall's uphill slot of the
            // selected right-grid row.
            logger.Debug("ExecuteResetBetaRightWLeftSCommand");
            if (DependentDataSelectedRight != null)
            {
                PhysicalAngle betaAngle = new PhysicalAngle();
                if (DesignSection.WallRight.ExitCosine.Value.Value > 0)
                {
                    betaAngle = new PhysicalAngle(Math.Round(ModelAnalyzer.GetSlopeAngleForWallOnUphillOrDownhillSideInDegree(
                        DependentDataSelectedRight.Stage, DesignSection.WallRight, true).Value.Value, 2));
                }
                else
                {
                    betaAngle = new PhysicalAngle(Math.Round(ModelAnalyzer.GetSlopeAngleForWallOnUphillOrDownhillSideInDegree(
                        DependentDataSelectedRight.Stage, DesignSection.WallRight, false).Value.Value, 2));
                }
                DependentDataSelectedRight.Data.SlopeAngleForKaDataRightWallUphill.BetaAngle = betaAngle;
                DependentDataSelectedRight.Data.SlopeAngleForKaDataRightWallUphill.Modified = false;

                // Only the right grid is refreshed, since only a right-grid row changed.
                _view.Right_Grid.Items.Refresh();
            }
        }
        /// <summary>
        /// ResetBetaRightWRightSCommand
        /// </summary>
        public void ExecuteResetBetaRightWRightSCommand()
        {
            // Downhill reset for the right wall, with the side flag inverted relative to the right
            // uphill reset, for example a cosine of 0.6 asks for side false.
            logger.Debug("ExecuteResetBetaRightWRightSCommand");
            if (DependentDataSelectedRight != null)
            {
                PhysicalAngle betaAngle = new PhysicalAngle();
                if (DesignSection.WallRight.ExitCosine.Value.Value > 0)
                {
                    betaAngle = new PhysicalAngle(Math.Round(ModelAnalyzer.GetSlopeAngleForWallOnUphillOrDownhillSideInDegree(
                        DependentDataSelectedRight.Stage, DesignSection.WallRight, false).Value.Value, 2));
                }
                else
                {
                    betaAngle = new PhysicalAngle(Math.Round(ModelAnalyzer.GetSlopeAngleForWallOnUphillOrDownhillSideInDegree(
                        DependentDataSelectedRight.Stage, DesignSection.WallRight, true).Value.Value, 2));
                }
                DependentDataSelectedRight.Data.SlopeAngleForKaDataRightWallDownhill.BetaAngle = betaAngle;
                DependentDataSelectedRight.Data.SlopeAngleForKaDataRightWallDownhill.Modified = false;

                _view.Right_Grid.Items.Refresh();
            }
        }
        #endregion

        #region Command

        #region OkCommand

        /// <summary>Variabile RelayCommand</summary>
        private RelayCommand _okCommand;
        
        /// <summary>Comando OkCommand 
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards. It is built without a can-execute predicate, so it is always
                // enabled.
                return _okCommand ?? (_okCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteOkCommand();
                    }));
            }
        }
        /// <summary>Esegue l'ok di AnalysisTopLinePropertyViewModel
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // Applies before closing. Unlike Cancel, this path keeps _view after the close.
            ApplyModification();
            _view.Close();
        }
        #endregion

        #region ApplyCommand

        /// <summary>Variabile RelayCommand</summary>
        private RelayCommand _applyCommand;
        /// <summary>Comando ApplyCommand
        /// </summary>
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand ?? (_applyCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteApplyCommand();
                    }));
            }
        }
        /// <summary>Esegue ApplyCommand di AnalysisTopLinePropertyViewModel
        /// </summary>
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            // Leaves the dialog open, so Apply can be used repeatedly before OK or Cancel.
            ApplyModification();
        }
        #endregion

        #region CancelCommand

        /// <summary>Variabile RelayCommand</summary>
        private RelayCommand _cancelCommand;
        /// <summary>Comando CancelCommand
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteCancelCommand();
                    }));
            }
        }
        /// <summary>Esegue CancelCommand di AnalysisTopLinePropertyViewModel
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            // Nothing is applied. _view is cleared after closing, so the reset methods and OK need
            // a new view assigned before they are used again.
            _view.Close();
            _view = null;
        }
        #endregion
        #endregion
        /// <summary>
        /// Metodo di modifica
        /// </summary>
        private void ApplyModification()
        {
   
        }
    }
    /// <summary>
    /// Beta angle data to be used in transfer object
    /// </summary>
    public class TBRowsBetaAngle : List<TBRowBetaAngle>
    {
        /// <summary>
        /// Plain list of rows with no change notification of its own; bindings are notified only
        /// when a whole list is assigned through the view model's properties.
        /// </summary>
        public TBRowsBetaAngle()
        {
        }
    }
    /// <summary>
    /// Beta angle data to be used in transfer object
    /// </summary>
    public class TBRowBetaAngle
    {
        /// <summary>
        /// Leaves Stage and Data null.
        /// </summary>
        public TBRowBetaAngle()
        {
        }

        /// <summary>
        /// Pairs a stage with its slope data. The reset methods pass Stage to the analyzer and
        /// write the recomputed angle into Data.
        /// </summary>
        public TBRowBetaAngle(Stage stage, SlopeStageDependentData data)
        {
            Stage = stage;
            Data = data;
        }

        public Stage Stage { get; set; }
        public SlopeStageDependentData Data { get; set; }
    }
}
