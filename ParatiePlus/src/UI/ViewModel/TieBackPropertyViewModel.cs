/*
 * Backs a WPF dialog that edits one tieback through a working transfer object. Init copies the
 * model tieback into TieBackTO, rounds its geometry, builds one row per stage that holds data for
 * it, and adds an overlay canvas to the view. The estimate commands drop a selectable list onto
 * that canvas. Picking a row computes a free length, a wall movement fraction or a reduced
 * prestress into TieBackTO, then clears the canvas. Apply and OK validate the TO, rebuild the
 * stage data from the rows and register a modify action.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.UI.TokboAPIkeyVMhelpers;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using FormulasLibrary;
using System.Collections.Generic;
using ParatieAnalysis.Utils;


namespace ParatiePlus.UI.ViewModel
{
    public class TieBackPropertyViewModel : MvvmlightCompatViewModel
    {
        #region Private and protected fields

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TieBackPropertyViewModel));

        /// <summary>
        /// The values double as list indices: the selection handlers compare a SelectedIndex
        /// against them, so LINEAR and PARABOLIC must stay 0 and 1.
        /// </summary>
        private enum InterpolationMethodEnum
        {
            LINEAR = 0,
            PARABOLIC = 1
        }

        private TieBackPropertyView _view;
        #endregion private and protected fields

        #region public fields
        /// <summary>
        /// Overlay that hosts the estimate lists. Init creates it once, only when a view is
        /// attached, spanning grid rows 0 and 1 of the view's main container. The selection
        /// handlers empty it to dismiss a list.
        /// </summary>
        public System.Windows.Controls.Canvas RelationListCanvas;
        #endregion public fields

        #region Constructors
        public TieBackPropertyViewModel()
        {
            Console.WriteLine("******************* CONSTR TieBackPropertyViewModel()");
        }

        /// <summary>
        /// Clearing TieBackTO goes through its setter, so both add-button flags are recomputed with
        /// a null TO and become false.
        /// </summary>
        ~TieBackPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR TieBackPropertyViewModel()");
            TieBackTO = null;
        }
        #endregion Constructors




        #region Public methods

        /// <summary>
        /// Run this after View is set if the estimate lists are needed, because the canvas is only
        /// built when _view is non-null.
        /// </summary>
        public void Init(TieBack tieBack)
        {
            // The TO is a working copy: the dialog edits it, and ApplyModification pushes it back
            // through a registered action.
            TieBackTO = TieBackTO.CreateTO(tieBack);

            // Rounds to two decimals for display, so a Z of -3.4567 becomes -3.46. Value.Value
            // throws if any of these quantities has no value.
            TieBackTO.Z.Value = Math.Round(TieBackTO.Z.Value.Value, 2);
            TieBackTO.FreeLength.Value = Math.Round(TieBackTO.FreeLength.Value.Value, 2);
            TieBackTO.BondLength.Value = Math.Round(TieBackTO.BondLength.Value.Value, 2);
            TieBackTO.Angle.Value = Math.Round(TieBackTO.Angle.Value.Value, 2);

            Wall = tieBack.Wall;
            // The section comes from the application's current stage, not from the tieback. With
            // no current stage it stays null, the Tokbo helper is not created and StageActivation
            // ends up empty.
            DesignSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;

            if (DesignSection != null)
            {
                DesignSectionTO DesignTO = DesignSectionTO.CreateTO(DesignSection);
                TokboSelectedSubstructureId = DesignTO.SelectedSubstructureId;
                tokboMacAddressTiebackHelper = new ParatiePlus.UI.TokboAPIkeyVMhelpers.TokboMacAddressTieback(DesignTO, TieBackTO);
            }


            TBRowsTieBack stageActivation = new TBRowsTieBack();

            // Rows reference the stage data objects of the TO created here. ApplyModification
            // clones each row's Data before committing.
            StageTieBackDependentDataTO tieBackTO = StageTieBackDependentDataTO.CreateTO(tieBack);
            // Only stages that have data for this tieback get a row; with no current stage,
            // DesignSection is null and no rows are built.
            if (DesignSection != null)
            foreach (Stage stage in DesignSection.StageList)
            {
                if (tieBackTO.Data.ContainsKey(stage))
                {
                    stageActivation.Add(new TBRowTieBack(stage, tieBackTO.Data[stage]));
                }
            }
            StageActivation = stageActivation;

            // The RelationListCanvas == null check keeps a second Init call from adding a second
            // canvas.
            if (_view != null && RelationListCanvas == null)
            {
                RelationListCanvas = new Canvas();
                Grid.SetRow(RelationListCanvas, 0);
                Grid.SetRowSpan(RelationListCanvas, 2);
                _view.MainContainer.Children.Add(RelationListCanvas);
            }
        }
        #endregion Public methods

        #region View properties

        public TieBackPropertyView View
        {
            get { return _view; }
            set { _view = value; }
        }

        /// <summary>
        /// Initial text without a unit. The getter rebuilds it on every read.
        /// </summary>
        private string _headerForPreload = TieBackPropertyRes.UpdatedPreload;

        public const string WallPropertyName = "Wall";
        private Wall _wall;

        /// <summary>
        /// Set from the model tieback in Init. The estimate handlers use this wall, not
        /// TieBackTO.Wall, so removing the wall on the TO does not change their results.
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

        public const string TokboSelectedSubstructureIdPropertyName = "TokboSelectedSubstructureId";
        private string _tokboSelectedSubstructureId;

        public string TokboSelectedSubstructureId
        {
            get
            {
                return _tokboSelectedSubstructureId;
            }

            set
            {
                Set(TokboSelectedSubstructureIdPropertyName, ref _tokboSelectedSubstructureId, value);
            }
        }

        public const string DesignSectionPropertyName = "DesignSection";
        private DesignSection _designSection;

        /// <summary>
        /// Also the section that ApplyModification passes to CanCommit, and the one the estimate
        /// handlers measure the wall extension in.
        /// </summary>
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


        public const string HeaderForPreloadPropertyName = "HeaderForPreload";
        public string HeaderForPreload
        {
            get
            {
                // Rebuilt on every read so the force unit label follows the current unit system. A
                // value stored through the setter is overwritten on the next read.
                _headerForPreload = TieBackPropertyRes.UpdatedPreload + " (" + UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")";
                return _headerForPreload;
            }

            set
            {
                Set(HeaderForPreloadPropertyName, ref _headerForPreload, value, true);
            }
        }

        public const string _tieBackTOPropertyName = "TieBackTO";
        private TieBackTO _tieBackTO;

        public TieBackTO TieBackTO
        {
            get { return _tieBackTO; }
            // Every assignment, including null, re-evaluates both add-button flags against the
            // current stage. UpdateSections and UpdateWaler rely on this null-then-restore pattern
            // to force a refresh.
            set
            {
                Set(_tieBackTOPropertyName, ref _tieBackTO, value);
                EnableGeopileAddButton = ExistGeopile();
                EnableWallAddButton = ExistWall();
            }
        }

        bool _enableGeopileAddButton;
        public bool EnableGeopileAddButton
        {
            get { return _enableGeopileAddButton; }
            // Raises a change notice even when the value is unchanged; the same holds for
            // EnableWallAddButton.
            set
            {
                _enableGeopileAddButton = value;
                RaisePropertyChanged("EnableGeopileAddButton");
            }
        }

        bool _enableWallAddButton;
        public bool EnableWallAddButton
        {
            get { return _enableWallAddButton; }
            set
            {
                _enableWallAddButton = value;
                RaisePropertyChanged("EnableWallAddButton");
            }
        }

        public const string StageActivationPropertyName = "StageActivation";
        private TBRowsTieBack _stageActivation;

        public TBRowsTieBack StageActivation
        {
            get
            {
                return _stageActivation;
            }

            set
            {
                Set(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }

        public const string WallMovementFractionMessagePropertyName = "WallMovementFractionMessage";
        private string _wallMovementFractionMessage;
        public string WallMovementFractionMessage
        {
            get
            {
                return _wallMovementFractionMessage;
            }
            set
            {
                Set(WallMovementFractionMessagePropertyName, ref _wallMovementFractionMessage, value, true);
            }
        }

        #endregion View properties

        #region Apply new Tieback setting
        /// <summary>
        /// Requires View to be set. Afterwards View is null, so the commands that reach into _view
        /// cannot run after Close.
        /// </summary>
        public void Close()
        {
            this.View.Close();
            this.View = null;
        }
        #endregion Apply new Tieback setting

        #region TieBack length suggested by wall element

        RelayCommand _calculateLengthCommand;

        public RelayCommand CalculateLengthCommand
        {
            // Created on first read and cached, so bindings always get the same command instance;
            // the other commands follow the same pattern.
            get { return _calculateLengthCommand ?? (_calculateLengthCommand = new RelayCommand(ExecuteCalculateLengthCommand)); }
        }

        /// <summary>
        /// Offers displacement ratios 0.1, 0.15 and 0.2, labelled with the wall height resource.
        /// Indices 0–2 are the static cases.
        /// </summary>
        private void ExecuteCalculateLengthCommand()
        {
            logger.Debug("ExecuteCalculateLengthCommand");

            var hwallRes = TieBackPropertyRes.Hwall;

            ObservableCollection<SoilEstimateRelation2Row> fixedlength_items = new ObservableCollection<SoilEstimateRelation2Row>
            {
                new SoilEstimateRelation2Row(" δ = 0.1 " + hwallRes, null, String.Empty ),
                new SoilEstimateRelation2Row(" δ = 0.15 " + hwallRes, null, String.Empty),
                new SoilEstimateRelation2Row(" δ = 0.2 " + hwallRes, null, String.Empty)
            };

            var stage = ServiceLocator.ApplicationService.CurrentStage;
            // When seismic loads are included, three seismic rows follow at indices 3–5, and
            // LengthCalculation_SelectionChanged maps index to delta by this order.
            // CurrentStage.Parent is read directly, so a null current stage throws here.
            if (ServiceLocator.ApplicationService.CurrentStage.Parent.SeismicOptions.IncludeSeismicLoads)
            {
                var seismicText = TieBackPropertyRes.SeismicText;

                fixedlength_items.Add(new SoilEstimateRelation2Row(" δ = 0.1 " + hwallRes + " " + seismicText, null, String.Empty));
                fixedlength_items.Add(new SoilEstimateRelation2Row(" δ = 0.15 " + hwallRes + " " + seismicText, null, String.Empty));
                fixedlength_items.Add(new SoilEstimateRelation2Row(" δ = 0.2 " + hwallRes + " " + seismicText, null, String.Empty));
            }
            // Anchors the list to the CalculateLength control on the overlay canvas. Each
            // invocation builds a new list and attaches a new handler.
            RelationsListForSoilEstimate relationsList = new RelationsListForSoilEstimate(_view.CalculateLength, RelationListCanvas, 235)
            { RelationsListItemsSource = fixedlength_items.ToList() };

            relationsList.RelationsListBox.SelectionChanged += LengthCalculation_SelectionChanged;
        }


        /// <summary>
        /// Reads the wall extension pair and picks delta from the clicked index. It passes both,
        /// with the tieback and the smallest uphill friction angle, to the library formula for the
        /// free length.
        /// </summary>
        private void LengthCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            var da = ServiceLocator.ApplicationService.CurrentDesignAssumption;

            // Item2 goes to the L variable and Item1 to the R variable, and the formula receives
            // them in that order.
            var length = ModelAnalyzer.GetWallExtension(_wall, _designSection);
            var wallExtensionLtmp = length.Item2.Value.Value;
            var wallExtensionRtmp = length.Item1.Value.Value;

            double delta = 0.0;

            // Index pairs share a delta: 0 and 3 give 0.1, 1 and 4 give 0.15, and 2 and 5 give
            // 0.2. Any other index leaves delta at 0.
            switch ((sender as Selector).SelectedIndex)
            {
                case (int)InterpolationMethodEnum.LINEAR:
                case 3:
                { delta = 0.1; break; }
                case (int)InterpolationMethodEnum.PARABOLIC:
                case 4:
                { delta = 0.15; break; }
                case 2:
                case 5:
                { delta = 0.2; break; }
            }

            // seismic coefficient = 1
            double coefficienteSismico = 1;
            // Only the seismic rows (index 3–5) scale the result, and only while seismic loads are
            // enabled. For example, kh = 0.2 gives 1 + 1.5 × 0.2 = 1.3.
            if ((sender as Selector).SelectedIndex > 2 && stage.Parent.SeismicOptions.IncludeSeismicLoads)
            {
                var kh = stage.Parent.SeismicOptions.BaseAccelerationCoefficient.Value.Value;

                coefficienteSismico = 1 + 1.5 * kh;
            }
            PhysicalAngle frictionAngle = SoilAnalyzer.GetMinFrictionAngleOnWallOnUphillSide(_wall, stage, da);
            // When no friction angle is found, the formula gets 0.0.
            var minFricAlpha = frictionAngle != null ? frictionAngle.Value.Value : 0.0;
            
            // Rounded to two decimals before the seismic factor is applied, so 5.00 × 1.3 stores
            // 6.5.
            var length_2 = Math.Round(FormulasLibrary.FormulasLibrary.CalculateTiebackFreeLength(TieBackTO, wallExtensionLtmp, wallExtensionRtmp, delta, minFricAlpha), 2);

            // Emptying the canvas removes the list and so closes the popup.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count); //remove Fixed Length relation

            TieBackTO.FreeLength = new PhysicalLength(length_2 * coefficienteSismico);

            // The TO instance is unchanged, so the notice is raised by hand to make bindings
            // re-read its members.
            RaisePropertyChanged(_tieBackTOPropertyName);
        }

        #endregion TieBack length suggested by wall element

        #region TieBack wall movement fraction suggested by geopile element

        RelayCommand _calculateWallMovementFractionCommand;

        public RelayCommand CalculateWallMovementFractionCommand
        {
            get { return _calculateWallMovementFractionCommand ?? (_calculateWallMovementFractionCommand = new RelayCommand(ExecuteCalculateWallMovementFractionCommand)); }
        }

        private void ExecuteCalculateWallMovementFractionCommand()
        {
            logger.Debug("ExecuteCalculateWallMovementFractionCommand");

            // Two rows: index 0 is linear and index 1 is parabolic, matching
            // InterpolationMethodEnum.
            ObservableCollection<SoilEstimateRelation2Row> items_curve = new ObservableCollection<SoilEstimateRelation2Row>();

            var item = new SoilEstimateRelation2Row(" Linear", null, String.Empty);
            items_curve.Add(item);
            item = new SoilEstimateRelation2Row(" Parabolic", null, String.Empty);
            items_curve.Add(item);

            var stage = ServiceLocator.ApplicationService.CurrentStage;
            var designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

            RelationsListForSoilEstimate relationsList = new RelationsListForSoilEstimate(_view.CalculateWallMovementFraction, RelationListCanvas, 235)
            { RelationsListItemsSource = items_curve.ToList() };

            relationsList.RelationsListBox.SelectionChanged += CalculateWallMovementFraction_SelectionChanged;
        }

        /// <summary>
        /// Estimates how far the anchor's fixed point reaches across the wall extension, and turns
        /// that horizontal fraction into a percentage of wall movement plus an elevation on the
        /// wall.
        /// </summary>
        private void CalculateWallMovementFraction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            var da = ServiceLocator.ApplicationService.CurrentDesignAssumption;

            var length = ModelAnalyzer.GetWallExtension(_wall, _designSection);
            var wallExtensionR_tmp = length.Item2.Value.Value;
            var wallExtensionL_tmp = length.Item1.Value.Value;

            // Item2 minus Item1. Only an exactly zero value returns early, after clearing the
            // list.
            var wallLength = wallExtensionR_tmp - wallExtensionL_tmp;

            if (Math.Abs(wallLength) <= 0)
            {
                RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
                return;
            }

            /// Anchor fixed length
            var totalLength = _tieBackTO.FreeLength.Value.Value + _tieBackTO.BondLength.Value.Value * _tieBackTO.LfixPercentage / 100;

            /// Projections
            var totalLengthProj = totalLength * Math.Sin(_tieBackTO.Angle.ToRadiant());

            ///Elevation on wall
            var elevationOnWall = _tieBackTO.Z.Value.Value - totalLengthProj;

            // The fixed-point distance is L = free + bond × LfixPercentage / 100, and the
            // horizontal reach is sqrt(L² − (L·sinα)²) = L·cosα. Example: free 6, bond 8 and 50%
            // give L = 10. At 30° the vertical projection is 5, so the elevation on the wall is Z
            // − 5, the reach is 8.66, and over a wall length of 20 fractionX ≈ 0.433.
            var fractionX = Math.Sqrt(totalLength * totalLength - totalLengthProj * totalLengthProj) / wallLength;
            // Inside the region, the example gives 1 − 0.433 = 0.567, or 57%, for linear, and 1 −
            // 0.1875 = 0.8125, or 81%, for parabolic.
            if (fractionX <= 1)
            {
                double fractionY = 0.0;

                switch ((sender as Selector).SelectedIndex)
                {
                    case (int)InterpolationMethodEnum.LINEAR:
                        {
                            fractionY = 1 - fractionX;
                            break;
                        }
                    case (int)InterpolationMethodEnum.PARABOLIC:
                        {
                            fractionY = 1 - fractionX * fractionX;
                            break;
                        }
                }

                // Output data
                TieBackTO.WallMovementFraction = new PhysicalPercentage(Math.Round(fractionY * 100, 0));
                // Fraction and elevation are written only in this branch, the elevation rounded to
                // two decimals.
                TieBackTO.ElevationOnWall = new PhysicalLength(Math.Round(elevationOnWall, 2));

                RaisePropertyChanged(_tieBackTOPropertyName);
                RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
                // The message field is written directly and notified by name, bypassing its
                // setter.
                _wallMovementFractionMessage = TieBackPropertyRes.FoundationInsideCriticalRegion;
                RaisePropertyChanged(WallMovementFractionMessagePropertyName);
            }
            else
            {
                // Outside the region, the message appends the excess as a percentage: fractionX
                // 1.2 gives 20%. Fraction and elevation keep their previous values, foundation
                // movement is switched off, focus moves to its checkbox, and the list stays open.
                _wallMovementFractionMessage = TieBackPropertyRes.FoundationOutsideCriticalRegion + " " + Math.Round(100 * (fractionX - 1), 0) + "%";
                RaisePropertyChanged(WallMovementFractionMessagePropertyName);
                TieBackTO.FoundationMovement = false;
                RaisePropertyChanged(_tieBackTOPropertyName);
                _view.chkFoundationMovement.Focus();
            }
        }
        #endregion TieBack wall movement fraction suggested by geopile element

        #region TieBack prestress loss

        RelayCommand _calculatePrestressLossCommand;

        public RelayCommand CalculatePrestressLossCommand
        {
            get { return _calculatePrestressLossCommand ?? (_calculatePrestressLossCommand = new RelayCommand(ExecuteCalculatePrestressLossCommand)); }
        }

        private void ExecuteCalculatePrestressLossCommand()
        {
            logger.Debug("ExecuteCalculatePrestressLossCommand");

            ObservableCollection<SoilEstimateRelation2Row> items_curve = new ObservableCollection<SoilEstimateRelation2Row>();

            // Index 0 keeps the prestress; index 1 divides it by 1.31.
            var item = new SoilEstimateRelation2Row(" Tp/Tcc=1 (no loss)", null, String.Empty);
            items_curve.Add(item);
            item = new SoilEstimateRelation2Row(" Tp/Tcc=1.31 (Ventrella et al. (2023)", null, String.Empty);
            items_curve.Add(item);

            var stage = ServiceLocator.ApplicationService.CurrentStage;
            var designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

            RelationsListForSoilEstimate relationsList = new RelationsListForSoilEstimate(_view.CalculatePrestressLoss, RelationListCanvas, 235)
            { RelationsListItemsSource = items_curve.ToList() };

            relationsList.RelationsListBox.SelectionChanged += CalculatePrestressLoss_SelectionChanged;
        }

        private void CalculatePrestressLoss_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            var da = ServiceLocator.ApplicationService.CurrentDesignAssumption;

            var length = ModelAnalyzer.GetWallExtension(_wall, _designSection);

            var wallExtensionR_tmp = length.Item2.Value.Value;
            var wallExtensionL_tmp = length.Item1.Value.Value;
            // Here the wall length only gates the estimate. A zero extension clears the list and
            // returns without touching the prestress.
            var wallLength = Math.Abs(wallExtensionR_tmp - wallExtensionL_tmp);

            if (Math.Abs(wallLength) <= 0)
            {
                RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
                return;
            }

            double loss = 1.0;

            var prestress = _tieBackTO.PreStress.Value.Value;
            // With a zero prestress nothing changes and the list stays on the canvas.
            if (Math.Abs(prestress) > 0)
            {
                switch ((sender as Selector).SelectedIndex)
                {
                    case 0:  //Tp/Tcc=1 (no loss)
                        {
                            loss = 1;
                            break;
                        }
                    case 1:  //Tp/Tcc=1.31 (Ventrella et al. (2023))
                        {
                            loss = 1.0 / 1.31;
                            break;
                        }
                }

                // Rounded to whole force units, so 131 × (1 / 1.31) gives 100. Index 0 writes back
                // the same value, rounded.
                this.TieBackTO.PreStress = new PhysicalForce(Math.Round(prestress * loss, 0));
                RaisePropertyChanged(_tieBackTOPropertyName);

                RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
            }
        }
        #endregion TieBack prestress loss

        #region Private methods

        /// <summary>
        /// True when the geopile service finds a geopile at this tieback's wall and Z in the
        /// current stage. A null TO gives false.
        /// </summary>
        public bool ExistGeopile()
        {
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

            if (TieBackTO != null && ServiceLocator.GeopileService.GetGeopileByStageByWallByZ(currentStage, TieBackTO.Wall, TieBackTO.Z, false) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the enabled left or right wall of the current section sits at the tieback's X,
        /// compared with == on the X quantities. Needs a current stage whenever the TO is non-null.
        /// </summary>
        public bool ExistWall()
        {
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

            if (TieBackTO != null)
            {
                Wall wallTmp = currentStage.Parent.WallLeft;

                if (wallTmp != null && wallTmp.IsEnabled && wallTmp.X == TieBackTO.X)
                {
                    return true;
                }

                wallTmp = currentStage.Parent.WallRight;

                if (wallTmp != null && wallTmp.IsEnabled && wallTmp.X == TieBackTO.X)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks run in order: preload, then grout material, then geometry. The first failure
        /// returns false with nothing committed, and the two local checks show their own message
        /// box.
        /// </summary>
        private bool ApplyModification()
        {
            // CanCommit takes the TO where a TieBack is expected, so TieBackTO must be a TieBack
            // or convert to one.
            if (!CheckPreload() || !CheckGroutMaterial() || !CanCommit(_tieBackTO, DesignSection))
                return false;

            // Stage data starts from the live model tieback and is then replaced wholesale, so the
            // committed stage data is exactly the grid rows.
            TieBack tieBack = ServiceLocator.TieBackService.GetTieBackById(_tieBackTO.Id);
            StageTieBackDependentDataTO stageDataTO = StageTieBackDependentDataTO.CreateTO(tieBack);
            stageDataTO.Data.Clear();
            foreach (TBRowTieBack row in _stageActivation)
            {
                // Each row's data is cloned, so the action holds copies that are independent of
                // the grid rows, which stay editable after Apply.
                TieBackStageDependentData clonedData = ServiceLocator.CloneService.CloneTieBackStageDependentData(row.Data);
                stageDataTO.Data.Add(row.Stage, clonedData);
            }

            // a moved tieback starts from the top line at its new X
            if (!tieBack.X.EqualsByContent(_tieBackTO.X, true))
            {
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                // The TO's Z is overwritten before the action is built, so a typed Z is discarded
                // whenever X changed.
                _tieBackTO.Z = ModelAnalyzer.GetTopLineElevationOnX(_tieBackTO.X.Value.Value, currentStage).Z;
            }

            // MacAddress and the address list are copied onto the model tieback after the action
            // is registered, outside it. The list is copied into a new List, so later edits to the
            // TO's list do not reach the model's list.
            CommandManager.RegisterActionRequest(new ModifyTieBackTOAction(_tieBackTO, stageDataTO));
            tieBack.MacAddress = _tieBackTO.MacAddress;
            tieBack.CurrentMacAddressList = _tieBackTO.CurrentMacAddressList != null ? new List<string>(_tieBackTO.CurrentMacAddressList) : new List<string>();

            return true;
        }


        RelayCommand _okCommand;
        public RelayCommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand)); }
        }

        /// <summary>
        /// Closes only when the checks pass and the action was registered; otherwise the dialog
        /// stays open.
        /// </summary>
        private void ExecuteOkCommand()
        {
            if (CheckPreload())
            {
                logger.Debug("ExecuteOkCommand");

                if (!ApplyModification())
                    return;

                Close();
            }
            else
            {
                MessageBox.Show(InputDataTableTiebackPropertyRes.MessagePreload, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand)); }
        }

        /// <summary>
        /// Commits without closing. The result is ignored, since CheckPreload and
        /// CheckGroutMaterial report their own failures.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            ApplyModification();
        }

        RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand)); }
        }

        /// <summary>
        /// Edits held only in the TO are dropped. Actions already registered, such as an added
        /// waler, stay.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            Close();
        }

        RelayCommand _editSectionCommand;
        public RelayCommand EditSectionCommand
        {
            get { return _editSectionCommand ?? (_editSectionCommand = new RelayCommand(ExecuteEditSectionCommand)); }
        }

        /// <summary>
        /// Opens the section catalog modally with a TO copy of the current section, or null when
        /// there is none. UpdateSections runs as the callback.
        /// </summary>
        private void ExecuteEditSectionCommand()
        {
            logger.Debug("ExecuteEditSectionCommand");

            TieBackSectionCatalogView view = new TieBackSectionCatalogView();
            var vm = ServiceLocator.Provider.GetRequiredService<TieBackSectionCatalogViewModel>();
            TieBackSectionTO tbSectionTO = null;
            if (TieBackTO.Section != null)
            {
                tbSectionTO = TieBackSectionTO.CreateTO(TieBackTO.Section);
            }

            vm.SetView(view, tbSectionTO);
            vm.SetCallback(UpdateSections);
            view.ShowDialog();
        }

        RelayCommand _editWalerCommand;
        public RelayCommand EditWalerCommand
        {
            get { return _editWalerCommand ?? (_editWalerCommand = new RelayCommand(ExecuteEditWalerCommand)); }
        }

        /// <summary>
        /// Builds the waler TO from TieBackTO.Waler and the tieback, opens the waler dialog
        /// modally, and refreshes through UpdateWaler afterwards.
        /// </summary>
        private void ExecuteEditWalerCommand()
        {
            logger.Debug("ExecuteEditWalerCommand");

            WalerPropertyView view = new WalerPropertyView();
            var vm = ServiceLocator.Provider.GetRequiredService<WalerPropertyViewModel>();
            WalerTO wTO = WalerTO.CreateTO(TieBackTO.Waler, TieBackTO);
            vm.SetView(view, wTO);
            vm.SetCallback(UpdateWaler);
            view.ShowDialog();
        }

        RelayCommand _addWalerCommand;
        public RelayCommand AddWalerCommand
        {
            get { return _addWalerCommand ?? (_addWalerCommand = new RelayCommand(ExecuteAddWalerCommand)); }
        }

        /// <summary>
        /// Unlike most edits here, this registers an action at once, against the model tieback
        /// fetched by Id, in the current stage. It does nothing when the TO already has a waler or
        /// the action is invalid.
        /// </summary>
        private void ExecuteAddWalerCommand()
        {
            logger.Debug("ExecuteAddWalerCommand");

            if (TieBackTO.Waler == null)
            {
                var tieback = ServiceLocator.TieBackService.GetTieBackById(_tieBackTO.Id);
                AddWalerTOAction action = new AddWalerTOAction(tieback.Wall, tieback, ServiceLocator.ApplicationService.CurrentStage, 0);
                if (!action.IsValid())
                    return;

                CommandManager.RegisterActionRequest(action);
                // must refresh internal data, because more tiebacks are affected by action
                var tiebackUpdated = ServiceLocator.TieBackService.GetTieBackById(_tieBackTO.Id);
                // Only the waler is replaced in the TO, so other unsaved edits survive.
                WalerTO walerTO = WalerTO.CreateTO(tiebackUpdated.Waler, tiebackUpdated);
                _tieBackTO.Waler = walerTO;


                RaisePropertyChanged(_tieBackTOPropertyName);
            }
        }

        RelayCommand _removeGeopileCommand;
        public RelayCommand RemoveGeopileCommand
        {
            get { return _removeGeopileCommand ?? (_removeGeopileCommand = new RelayCommand(ExecuteRemoveGeopileCommand)); }
        }

        /// <summary>
        /// Clears the owner on the TO only; the model changes when the dialog commits.
        /// </summary>
        private void ExecuteRemoveGeopileCommand()
        {
            logger.Debug("ExecuteRemoveGeopileCommand");

            if (TieBackTO.GeopileOwner != null)
            {
                TieBackTO.GeopileOwner = null;

                RaisePropertyChanged(_tieBackTOPropertyName);
            }
        }

        RelayCommand _addGeopileCommand;
        public RelayCommand AddGeopileCommand
        {
            get { return _addGeopileCommand ?? (_addGeopileCommand = new RelayCommand(ExecuteAddGeopileCommand)); }
        }

        private void ExecuteAddGeopileCommand()
        {
            logger.Debug("ExecuteAddGeopileCommand");

            if (TieBackTO.GeopileOwner == null)
            {
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                // Looks up a geopile at the tieback's wall and Z in the current stage. If there is
                // none, nothing changes.
                Geopile gTmp = ServiceLocator.GeopileService.GetGeopileByStageByWallByZ(currentStage, TieBackTO.Wall, TieBackTO.Z, true);

                if (gTmp != null)
                {
                    //Check if geopile has been already used as owner
                    foreach (TieBack tmpTieback in ServiceLocator.TieBackService.GetAllTieBacksInProject())
                    {
                        if (tmpTieback.Id == TieBackTO.Id)  //Same tieback
                            continue;

                        if (tmpTieback.GeopileOwner != null)
                        {
                            // A geopile may own only one tieback across the project. A clash shows
                            // a warning and leaves the owner null.
                            if (tmpTieback.GeopileOwner.Id == gTmp.Id)
                            {
                                MessageBox.Show(TieBackPropertyRes.WarningAlreadyUsedGeopile, "", MessageBoxButton.OK, MessageBoxImage.Warning);
                                TieBackTO.GeopileOwner = null;
                                return;
                            }
                        }
                    }

                    TieBackTO.GeopileOwner = gTmp;
                    RaisePropertyChanged(_tieBackTOPropertyName);
                }
            }
        }

        RelayCommand _removeWallCommand;
        public RelayCommand RemoveWallCommand
        {
            get { return _removeWallCommand ?? (_removeWallCommand = new RelayCommand(ExecuteRemoveWallCommand)); }
        }

        private void ExecuteRemoveWallCommand()
        {
            logger.Debug("ExecuteRemoveWallCommand");

            // Detaches the wall on the TO only; the estimate handlers keep using the Wall property
            // set in Init.
            if (TieBackTO.Wall != null)
            {
                TieBackTO.Wall = null;

                RaisePropertyChanged(_tieBackTOPropertyName);
            }
        }

        RelayCommand _addWallCommand;
        public RelayCommand AddWallCommand
        {
            get { return _addWallCommand ?? (_addWallCommand = new RelayCommand(ExecuteAddWallCommand)); }
        }

        /// <summary>
        /// Checks the left wall, then the right. If both enabled walls share the tieback's X, the
        /// right wall wins because it is assigned last. The notice is raised only when a wall was
        /// attached.
        /// </summary>
        private void ExecuteAddWallCommand()
        {
            logger.Debug("ExecuteAddWallCommand");

            if (TieBackTO.Wall == null)
            {
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

                if (TieBackTO != null)
                {
                    Wall wallTmp = currentStage.Parent.WallLeft;

                    if (wallTmp != null && wallTmp.IsEnabled && wallTmp.X == TieBackTO.X)
                    {
                        TieBackTO.Wall = wallTmp;
                    }

                    wallTmp = currentStage.Parent.WallRight;

                    if (wallTmp != null && wallTmp.IsEnabled && wallTmp.X == TieBackTO.X)
                    {
                        TieBackTO.Wall = wallTmp;
                    }

                    if (TieBackTO.Wall != null)
                    {
                        RaisePropertyChanged(_tieBackTOPropertyName);
                    }
                }
            }
        }

        /// <summary>
        /// Only matters with plastic behaviour on. There, a missing or zero ultimate load fails and
        /// shows the preload message; otherwise the result is true.
        /// </summary>
        public bool CheckPreload()
        {
            var result = true;

            if (_tieBackTO.ConsiderPlasticBehavior == true)
            {
                if (!_tieBackTO.UltimateLoad.Value.HasValue || _tieBackTO.UltimateLoad.Value == 0.0)
                {
                    MessageBox.Show(InputDataTableTiebackPropertyRes.MessagePreload, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
                    result = false;
                }
            }

            return result;
        }

        public bool CheckGroutMaterial()
        {
            // A missing section counts as a missing grout material.
            if (_tieBackTO.Section?.GroutConcreteMaterial == null)
            {
                MessageBox.Show(InputDataTableTiebackPropertyRes.MessageGroutMaterial, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Static, so it needs no view model instance. Checks run in order: Z, angle, end point
        /// inside the section extension, positive X for axisymmetric sections, and wall elements on
        /// slave DOFs. The first failure returns false.
        /// </summary>
        public static bool CanCommit(TieBack tieback, DesignSection designSection)
        {
            if (!ServiceLocator.TieBackService.IsTiebackZValid(tieback, true))
            {
                return false;
            }
            if (!ServiceLocator.TieBackService.IsTiebackAngleValid(tieback, true))
            {
                return false;
            }

            if (ServiceLocator.TieBackService.IsTiebackEndPointOutOfDesignSectionExtension(tieback, designSection, true))
            {
                return false;
            }

            // In an axisymmetric section X must be strictly positive, so X = 0 is rejected with a
            // warning.
            if (designSection.Axisymm)
            {
                if (tieback.X.Value.Value <= 0)
                {
                    MessageBox.Show(ModelCheckerRes.AxisymmCoordNotPos, "Tieback element", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }

            // slave dof
            if (tieback.IsConnectedToSlaveNode && SlaveUtils.NoOfWallElementsOnSlaveDofs(tieback.Wall, designSection, tieback.Z) <= 0)
            {
                MessageBox.Show(GlobalRes.Warning_Cannot_Assign_to_slave_dof, "Tieback element", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            return true;
        }


        #endregion Private methods
        #region callbacks and data refresh

        /// <summary>
        /// Setting TieBackTO to null and back raises two change notices, so bindings re-read the
        /// same instance before the view refreshes its section list. Skipped once the view is gone.
        /// </summary>
        private void UpdateSections()
        {
            if (_view != null)
            {
                // refresh WaleSectionRich
                var tmpTO = TieBackTO;
                TieBackTO = null;
                TieBackTO = tmpTO;
                _view.UpdateSections();

            }
        }
        /// <summary>
        /// Takes only the waler from a fresh TO built from the model, which keeps the user's other
        /// unsaved edits in the original TO.
        /// </summary>
        private void UpdateWaler()
        {
            //refresh TieBackTO because updated on other views
            int Id = TieBackTO.Id;
            TieBackTO tmpTO = TieBackTO;
            TieBackTO = null;
            TieBackTO upadatedTieBack = TieBackTO.CreateTO(ServiceLocator.TieBackService.GetTieBackById(Id));
            tmpTO.Waler = upadatedTieBack.Waler;
            TieBackTO = tmpTO;
        }
        #endregion callbacks and data refresh

        private TokboMacAddressTieback tokboMacAddressTieback;
        /// <summary>
        /// Replaced by Init when a design section exists, or by InitializeTokbo. Each set raises a
        /// change notice under the property's own name.
        /// </summary>
        public TokboMacAddressTieback tokboMacAddressTiebackHelper
        {
            get
            {
                return tokboMacAddressTieback;
            }

            set
            {
                tokboMacAddressTieback = value;
                RaisePropertyChanged("tokboMacAddressTiebackHelper");
            }
        }
        /// <summary>
        /// Lets a caller rebuild the helper from different TOs than the ones Init used.
        /// </summary>
        public void InitializeTokbo(DesignSectionTO designTO, TieBackTO tieBackTO)
        {
            tokboMacAddressTiebackHelper = new TokboMacAddressTieback(designTO, tieBackTO);
        }

    }
}
