/*
 * Keeps the menu's state in step with the loaded project, the current stage, its design section
 * and the current design assumption. Init loads unit systems, languages and settings, registers
 * this instance with CommandManager, hides some result toggles when a version check fails, and
 * then resets the toolbar toggles. SetCurrentStage passes the stage's parent to
 * SetCurrentDesignSection, which rebuilds the problem types, wall toggles, excavation type and the
 * top-line and water-line transfer objects. The Enable methods turn result groups on or off from
 * what the analysis and verification services report. The water-line Modify methods write an
 * edited elevation into the matching part and register an action with CommandManager.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.Analysis;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System.Collections.Generic;
using System.Windows;
using Environment = ParatiePlusModel.Model.Environment;


namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {

        private void Init()
        {
            // The unit-system list is loaded only on the first call, and later calls to Init keep
            // it; the language list is read again on every call.
            if (UomSystems == null)
            {
                UomSystems = UomSystem.GetAllUom();
            }

            _languages = LanguageHandler.GetAllLanguages();

            // ProjectNotNull records whether a project was loaded when Init ran; it is not
            // refreshed here afterwards.
            if (ServiceLocator.MainModelService.GetProject() != null)
            {
                ProjectNotNull = true;
            }
            else
            {
                ProjectNotNull = false;
            }

            CurrentUomSystem = Environment.CurrentUomSystem;
            // Settings are loaded only when none exist yet. DefaultLanguage on the next line and
            // the AlwaysFitToView and PinGraphsScale flags read in InitButtons all need the
            // Setting object.
            if (ServiceLocator.ApplicationService.Setting == null)
            {
                ServiceLocator.ApplicationService.LoadSettings();
            }
            CurrentLanguage = ServiceLocator.ApplicationService.Setting.DefaultLanguage;

            SetClayBehaviorTypes();

            // Gives CommandManager a reference to this instance and takes the action manager from
            // MainModelService, so UpdateCommandsState can refresh the undo and redo lists later.
            CommandManager.MenuViewModel = this;
            ActionManager = MainModelService.ActionManager;

            // Everything in this block works on view controls, so it runs only when a view is
            // attached.
            if(View != null)
            {
                // When EnableForVersion(18) returns false, these result toggles are collapsed,
                // which also removes the space they take in the layout.
                if (!ServiceLocator.ApplicationService.EnableForVersion(18))
                {
                    View.ShowResultCaverDomains.Visibility = Visibility.Collapsed;
                    View.SlopeStabilityShowSliceNpForces.Visibility = Visibility.Collapsed;
                    View.SlopeStabilityShowSliceSmForces.Visibility = Visibility.Collapsed;
                    View.SlopeStabilityShowSliceEiForces.Visibility = Visibility.Collapsed;
                    View.SlopeStabilityShowSliceXiForces.Visibility = Visibility.Collapsed;
                    View.ShowResultTSFConcrete.Visibility = Visibility.Collapsed;
                    View.ShowResultTSFRebar.Visibility = Visibility.Collapsed;
                }

                // The Paratie files group starts disabled; SetCurrentDesignSection later enables
                // it from checkParatieAnalysisFolderExistance.
                View.groupShowParatieFiles.IsEnabled = false;


                // A new RememberResults is created before EnableResults runs, because the
                // verification Enable methods copy its flags into the view and the services when
                // results are present.
                RememberedResults = new RememberResults();

                EnableResults();
            }

            // Picks the tooltip that explains why envelopes are unavailable: one message while
            // incremental results are on, another while no stage is selected for envelopes.
            if (IncrementalResults)
            {
                EnvelopeDisabledToolTipMessage = MenuRes.warning_IncrementalResultsEnabled;
            }
            else
            {
                EnvelopeDisabledToolTipMessage = MenuRes.warning_NotSelectedStageForEnvelopes;
            }

            // Results and conditions are hidden first, and then the toggles get their defaults.
            DontShowResults();
            DontShowConditions();

            InitButtons();
        }

        /// <summary>
        /// The concrete verification group is enabled only when a stage and a design assumption are
        /// set and the verification service reports valid Caver results for the stage's parent
        /// design section and that assumption. In that case the six remembered flags go to both the
        /// checkboxes and the ApplicationService flags, so view and service agree. Otherwise only
        /// the group is disabled, and the checkboxes and service flags keep their values.
        /// </summary>
        private void EnableConcreteVerificationResults()
        {
            bool show = false;
            if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
            {

                DesignSection dz = ServiceLocator.ApplicationService.CurrentStage.Parent;
                DesignAssumption da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                show = ServiceLocator.VerificationService.AreValidCaverVerificationResultsPresent(dz, da);
            }
            View.groupShowConcreteVerification.IsEnabled = show;

            if (show)
            {
                View.ShowResultTSFMoment.IsChecked= RememberedResults._viewShowResultTSFMoment;
                View.ShowResultTSFShear.IsChecked= RememberedResults._viewShowResultTSFShear;
                View.ShowResultCrackWidth.IsChecked = RememberedResults._viewShowResultCrackWidth;
                View.ShowResultTSFConcrete.IsChecked=RememberedResults._viewShowResultTSFConcrete;
                View.ShowResultTSFRebar.IsChecked = RememberedResults._viewShowResultTSFRebar;
                View.ShowResultCaverCapacity.IsChecked= RememberedResults._viewShowResultCaverCapacity;
                ServiceLocator.ApplicationService.ShowResultTSFMoment = RememberedResults._viewShowResultTSFMoment;
                ServiceLocator.ApplicationService.ShowResultTSFShear = RememberedResults._viewShowResultTSFShear;
                ServiceLocator.ApplicationService.ShowResultCrackWidth = RememberedResults._viewShowResultCrackWidth;
                ServiceLocator.ApplicationService.ShowResultTSFConcrete = RememberedResults._viewShowResultTSFConcrete;
                ServiceLocator.ApplicationService.ShowResultTSFRebar = RememberedResults._viewShowResultTSFRebar;
                ServiceLocator.ApplicationService.ShowResultCaverCapacity = RememberedResults._viewShowResultCaverCapacity;
            }
        }
        /// <summary>
        /// Does the same for steel results, with five remembered flags. _viewShowResultStlwCapacity
        /// maps to ShowResultSteelworldCapacity, and the two span buckling flags map to the service
        /// properties ending in Sum.
        /// </summary>
        private void EnableSteelVerificationResults()
        {
            bool show = false;
            if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
            {

                DesignSection dz = ServiceLocator.ApplicationService.CurrentStage.Parent;
                DesignAssumption da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                show = ServiceLocator.VerificationService.AreValidSteelworldVerificationResultsPresent(dz, da);
            }
            View.groupShowSteelVerification.IsEnabled = show;

            if (show)
            {
                View.ShowResultRatioMoment.IsChecked = RememberedResults._viewShowResultRatioMoment;
                View.ShowResultRatioShear.IsChecked = RememberedResults._viewShowResultRatioShear;
                View.ShowResultStlwCapacity.IsChecked = RememberedResults._viewShowResultStlwCapacity;
                View.ShowSpanBucklingResultRatio.IsChecked = RememberedResults._viewShowSpanBucklingResultRatio;
                View.ShowSpanLateralBucklingResultRatio.IsChecked = RememberedResults._viewShowSpanLateralBucklingResultRatio;
                ServiceLocator.ApplicationService.ShowResultRatioMoment = RememberedResults._viewShowResultRatioMoment;
                ServiceLocator.ApplicationService.ShowResultRatioShear= RememberedResults._viewShowResultRatioShear;
                ServiceLocator.ApplicationService.ShowResultSteelworldCapacity = RememberedResults._viewShowResultStlwCapacity;
                ServiceLocator.ApplicationService.ShowSpanBucklingResultRatioSum = RememberedResults._viewShowSpanBucklingResultRatio;
                ServiceLocator.ApplicationService.ShowSpanLateralBucklingResultRatioSum = RememberedResults._viewShowSpanLateralBucklingResultRatio;

            }

        }
        /// <summary>
        /// A single flag enables all three controls when valid tieback, truss or waler verification
        /// results exist. Checked states are not restored here.
        /// </summary>
        private void EnableStructuralElementVerificationResults()
        {
            bool show = false;
            if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
            {

                DesignSection dz = ServiceLocator.ApplicationService.CurrentStage.Parent;
                DesignAssumption da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                show = ServiceLocator.VerificationService.AreValidTiebackVerificationResultsPresent(dz, da) || ServiceLocator.VerificationService.AreValidTrussVerificationResultsPresent(dz, da) || ServiceLocator.VerificationService.AreValidWalerVerificationResultsPresent(dz, da);
            }

            View.ShowTiebackVerificationEnvelope.IsEnabled = show;
            View.ShowTiebackVerification.IsEnabled = show;
            View.ShowStructuralElementVerification.IsEnabled = show;

        }

        /// <summary>
        /// Seepage results depend only on the current stage and not on the design assumption.
        /// </summary>
        private void EnableSeepageResults()
        {
            bool show = false;
            if (ServiceLocator.ApplicationService.CurrentStage != null)
            {
                Stage s = ServiceLocator.ApplicationService.CurrentStage;
                show = ServiceLocator.FiltrationService.AreValidAnalysisResultsPresent(s);
            }
            View.groupShowSeepageResults.IsEnabled = show;
            
        }
        /// <summary>
        /// Needs both valid analysis results (the third argument passed is false) and at least one
        /// combined-wall element active in the current stage. For example, with valid results but
        /// zero active combined walls, the group stays disabled.
        /// </summary>
        private void EnableCwallResults()
        {
            bool show = false;
            

            if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
            {
                DesignSection dz = ServiceLocator.ApplicationService.CurrentStage.Parent;
                DesignAssumption da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                int cwallnumber = ServiceLocator.ActivationService.GetActiveCombinedWallElementsByStage(ServiceLocator.ApplicationService.CurrentStage).Count;
                show = ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(dz, da, false) && cwallnumber > 0;
            }
            View.groupShowCwallResults.IsEnabled = show;
            
        }
        /// <summary>
        /// XY plots are available when any of the five checks is true. The || operator stops at the
        /// first true check, so the remaining services are not queried.
        /// </summary>
        private void EnableXYplots()
        {
            bool show = false;


            if (ServiceLocator.ApplicationService.CurrentStage != null && ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
            {
                DesignSection dz = ServiceLocator.ApplicationService.CurrentStage.Parent;
                DesignAssumption da = ServiceLocator.ApplicationService.CurrentDesignAssumption;

                show = ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(dz, da, false)  ||
                                  ServiceLocator.VerificationService.AreValidSteelworldVerificationResultsPresent(dz, da)    ||
                                  ServiceLocator.VerificationService.AreValidTiebackVerificationResultsPresent(dz,da)        ||
                                  ServiceLocator.VerificationService.AreValidTrussVerificationResultsPresent(dz,da)          ||
                                  ServiceLocator.VerificationService.AreValidWalerVerificationResultsPresent(dz, da)         ;
            }
            View.groupXYplots.IsEnabled = show;

        }
        /// <summary>
        /// Resets the view toggles to fixed defaults. AlwaysFitToView and PinGraphsScale are only
        /// ever set to checked here; when their setting is false, the checkbox keeps whatever state
        /// it already had.
        /// </summary>
        private void InitButtons()
        {
            if (View != null)
            {
                View.ShowGrid.IsChecked = false;
                View.ShowAlwaysGridResult.IsChecked = true;
                View.ShowMaxMinOnResult.IsChecked = true;
                View.ShowPoint.IsChecked = false;
                View.ShowSnapPoint.IsChecked = false;
                if (ServiceLocator.ApplicationService.Setting.AlwaysFitToView)
                {
                    View.AlwaysFitToView.IsChecked = true;
                }
                if (ServiceLocator.ApplicationService.Setting.PinGraphsScale)
                {
                    View.PinGraphsScale.IsChecked = true;
                }
                View.DisableColors.IsChecked = false;
                View.DisableTextures.IsChecked = true;
                View.DrawCustomLayerButton.IsChecked = false;
                View.DrawLensButton.IsChecked = false;
                View.DrawHorizontalMeasureButton.IsChecked = false;
                View.DrawVerticalMeasureButton.IsChecked = false;
                View.DrawMeasureButton.IsChecked = false;
                View.ExtraInfo.IsChecked = false;
                View.Zoom1_1.IsChecked = true;
                View.ShowAnalysisStratigraphy.IsChecked = false;
                
                View.ShowAnalysisTopLineForKa.IsChecked = false;
                
                View.ShowAnalysisTopLineForKp.IsChecked = false;
                
                View.SoilSummaryTable.IsChecked = true;

            }
        }

        #region EnableDisable Menu

        private void SetCurrentStage(Stage stage)
        {
            // Stage is stored before the design section is set, so SetTopLineTO and SetWaterLineTO
            // inside SetCurrentDesignSection read the new stage. A null stage also clears the
            // design section.
            Stage = stage;
            if (stage != null)
            {
                SetCurrentDesignSection(stage.Parent);
                // The seepage check and the clay-behaviour refresh come before the final
                // EnableResults, so the enabled state reflects the new stage.
                CheckShowSeepageResultsForStage();

                SetClayBehaviorType();

                EnableResults();
            }
            else
            {
                SetCurrentDesignSection(null);
            }
        }

        private void SetCurrentDesignSection(DesignSection designSection)
        {
            DesignSection = designSection;

            // The result checks run first, and the problem types, wall toggles, excavation type
            // and line transfer objects are rebuilt after them, all from the new section.
            CheckShowAnalysisResultsForDesignSection();

            CheckShowVerificationResultsForDesignSection();

            CheckShowSlopeStabilityResultsForStage();

            SetAnalysisProblemTypes();
            SetToggleWallButton();
            SetTwoWalls();
            SetExcavationType();
            SetTopLineTO();
            SetWaterLineTO();

            EnableResults();

            // The Paratie files group is re-evaluated for every section change from the
            // folder-existence check.
            if(View!= null) View.groupShowParatieFiles.IsEnabled = checkParatieAnalysisFolderExistance();

            // Cached flags derived from the section: axisymmetry, active Z degree of freedom, and
            // whether slabs, beams or combined walls are present.
            Axisymm = DesignSection.Axisymm;
            zdofactive = ZDofActive();
            Thereareslabs = ThereAreSlabs();
            Therearebeams = ThereAreBeams();
            Therearecwalls = ThereAreCWalls();
        }

        private void SetCurrentDesignAssumption(DesignAssumption designAssumption)
        {
            // Refreshes the verification, slope-stability and result state. The Enable methods
            // read the current design assumption from ApplicationService.CurrentDesignAssumption.
            CheckShowVerificationResultsForDesignSection();

            CheckShowSlopeStabilityResultsForStage();

            EnableResults();
        }

        /// <summary>
        /// Facing and bin-type walls are offered only when both walls exist and are enabled; the
        /// two excavation sides are always offered. For example, with only the left wall enabled
        /// the list holds LeftSideExcavation and RightSideExcavation. With no design section the
        /// previous list is kept.
        /// </summary>
        private void SetAnalysisProblemTypes()
        {
            if (_designSection != null)
            {
                bool isTwoWallsPresent = false;
                _analysisProblemTypes = new List<ProblemTypeEnum>();
                if (_designSection.WallLeft != null && _designSection.WallLeft.IsEnabled &&
                    _designSection.WallRight != null && _designSection.WallRight.IsEnabled)
                {
                    isTwoWallsPresent = true;
                }
                if (isTwoWallsPresent)
                {
                    _analysisProblemTypes.Add(ProblemTypeEnum.FacingWalls);
                    _analysisProblemTypes.Add(ProblemTypeEnum.BinTypeWalls);
                }
                _analysisProblemTypes.Add(ProblemTypeEnum.LeftSideExcavation);
                _analysisProblemTypes.Add(ProblemTypeEnum.RightSideExcavation);
                RaisePropertyChanged(AnalysisProblemTypesPropertyName);
            }
        }

        /// <summary>
        /// Collect all existing ClayBehavior by the Enum SoilClayBehaviourEnum
        /// Set in CB ComboBox
        /// </summary>
        private void SetClayBehaviorTypes()
        {
                // A new list is built in the fixed order UNDEFINED, DRAINED, UNDRAINED, and then
                // the change is raised so the combo box rebinds.
                _clayBehaviorTypes = new List<SoilClayBehaviourEnum>();
                _clayBehaviorTypes.Add(SoilClayBehaviourEnum.UNDEFINED);
                _clayBehaviorTypes.Add(SoilClayBehaviourEnum.DRAINED);
                _clayBehaviorTypes.Add(SoilClayBehaviourEnum.UNDRAINED);
                RaisePropertyChanged(ClayBehaviorTypesPropertyName);
        }
        /// <summary>
        /// Toggle Button for WallLeft and WallRight 
        /// </summary>
        private void SetToggleWallButton()
        {
            // The backing fields are written directly, so each change is raised explicitly. A wall
            // that is missing or disabled unchecks its button. With no design section both buttons
            // keep their state.
            if (_designSection != null)
            {
                if (_designSection.WallLeft != null && _designSection.WallLeft.IsEnabled)
                {
                    _leftWallButtonChecked = true;
                }
                else
                {
                    _leftWallButtonChecked = false;
                }
                RaisePropertyChanged(LeftWallButtonCheckedPropertyName);

                if (_designSection.WallRight != null && _designSection.WallRight.IsEnabled)
                {
                    _rightWallButtonChecked = true;
                }
                else
                {
                    _rightWallButtonChecked = false;
                }
                RaisePropertyChanged(RightWallButtonCheckedPropertyName);
            }
        }

        private void SetToggleCriticalSurfaceButton()
        {
            // GetValueOrDefault treats an indeterminate (null) check state as unchecked. While the
            // critical surface is shown, next and previous stay available unless the current
            // safety factor is already the maximum or the minimum.
            if(View.SlopeStabilityShowCriticalSurface.IsChecked.GetValueOrDefault())
            {
                SlopeStabilityNextFSPresent = !ServiceLocator.SlopeStabilityService.FSisMax();

                SlopeStabilityPreviousFSPresent=!ServiceLocator.SlopeStabilityService.FSisMin();
                
                SlopeStabilitySetReport = true;
            }
            else
            {
                SlopeStabilityNextFSPresent = false;
                SlopeStabilityPreviousFSPresent = false;
                SlopeStabilitySetReport=false;
            }
        }

        private void SetTopLineTO()
        {
            // With no stage the top-line transfer object keeps its previous value. Otherwise it is
            // cleared and rebuilt from Stage.TopLine, and then the three text boxes take their new
            // bases.
            if (Stage != null)
            {
                TopLineTO = null;
                TopLineTO = TopLineTO.CreateTO(Stage.TopLine);

                UpdateBrilavioTextBoxTopLinePhysicalBase();
             
            }
        }

        public void SetWaterLineTO()
        {
            // A stage without water leaves WaterLineTO and the water text boxes unchanged.
            if (Stage != null && Stage.Water !=null)
            {
                WaterLineTO = null;
                WaterLineTO = WaterTO.CreateTO(Stage.Water);

                UpdateBrilavioTextBoxWaterPhysicalBase();
            }
        }

        #endregion EnableDisable Menu

        #region Commands
        /// <summary>
        /// Update states
        /// </summary>
        public void UpdateCommandsState()
        {
            // Raises the ActionManager change and reloads the undo and redo lists from
            // CommandManager.
            RaisePropertyChanged(ActionManagerPropertyName);

            UndoableActions = CommandManager.GetUndoableActions();
            RedoableActions = CommandManager.GetRedoableActions();
        }

        /// <summary>
        /// Undo last action
        /// </summary>
        public void UndoLastActions(int index)
        {
            // index is a zero-based position in the undo list, so index + 1 actions are undone:
            // index 0 undoes one action and index 2 undoes three.
            CommandManager.PerformMultipleUndo(index + 1);
        }

        /// <summary>
        /// Redo last action
        /// </summary>
        public void RedoLastActions(int index)
        {
            // Counts the same way as undo: index 1 redoes two actions.
            CommandManager.PerformMultipleRedo(index + 1);
        }

        #endregion Commands

        /// <summary>
        /// Update the limit BrilavioTextBox to the new physical base
        /// </summary>
        private void UpdateBrilavioTextBoxTopLinePhysicalBase()
        {
            // Each box's base is cleared and then set to the Z of its wall-attached top-line
            // point, or to null when the point or the transfer object is missing. The centre box
            // is also disabled when no centre point exists. For example, when TopLineTO is null
            // all three bases are null and the centre box is disabled.
            View.toplinepartleftTxt.PhysicalBase = null;
            View.toplinepartcenterTxt.PhysicalBase = null;
            View.toplinepartrightTxt.PhysicalBase = null;

            View.toplinepartleftTxt.PhysicalBase = TopLineTO != null && TopLineTO.WallAttachedPointTopLinePartLeft != null ? TopLineTO.WallAttachedPointTopLinePartLeft.Z : null;
            View.toplinepartcenterTxt.PhysicalBase = TopLineTO != null && TopLineTO.WallAttachedPointTopLinePartCenter != null ? TopLineTO.WallAttachedPointTopLinePartCenter.Z : null;
            View.toplinepartcenterTxt.IsEnabled = TopLineTO != null && TopLineTO.WallAttachedPointTopLinePartCenter != null ? true : false;
            View.toplinepartrightTxt.PhysicalBase = TopLineTO != null && TopLineTO.WallAttachedPointTopLinePartRight != null ? TopLineTO.WallAttachedPointTopLinePartRight.Z : null;
        }
        private void UpdateBrilavioTextBoxWaterPhysicalBase()
        {
            // The four water boxes are cleared and then each takes its elevation, which falls to
            // null when WaterLineTO or that elevation is missing.
            View.waterlinepartleftTxt.PhysicalBase = null;
            View.waterlinepartcenterleftTxt.PhysicalBase = null;
            View.waterlinepartcenterrightTxt.PhysicalBase = null;
            View.waterlinepartrightTxt.PhysicalBase = null;

            View.waterlinepartleftTxt.PhysicalBase = WaterLineTO != null && WaterLineTO.ElevationLeft != null ? WaterLineTO.ElevationLeft : null;
            View.waterlinepartcenterleftTxt.PhysicalBase = WaterLineTO != null && WaterLineTO.ElevationMiddleLeft != null ? WaterLineTO.ElevationMiddleLeft : null;
            View.waterlinepartcenterrightTxt.PhysicalBase = WaterLineTO != null && WaterLineTO.ElevationMiddleRight != null ? WaterLineTO.ElevationMiddleRight : null;
            View.waterlinepartrightTxt.PhysicalBase = WaterLineTO != null && WaterLineTO.ElevationRight != null ? WaterLineTO.ElevationRight : null;
        }

        private void SetExcavationType()
        {
            if (_designSection != null)
            {                
                
                // The excavation type comes from MainModelService for this section, and the
                // property is assigned only when it differs, so the setter is skipped when nothing
                // changed.
                ProblemTypeEnum problemTypeEnum = ServiceLocator.MainModelService.GetExcavationType(_designSection);

                if (this.AnalysisProblemType != problemTypeEnum)
                {
                    this.AnalysisProblemType = problemTypeEnum;
                }
            }
        }

        private void SetClayBehaviorType()
        {
            // The clay behaviour is derived from the soils in the current stage by SoilAnalyzer.
            // After the change is raised, the combo box layout is refreshed.
            ClayBehaviorType = SoilAnalyzer.GetAllClayBehaviorInStage(_stage);
            RaisePropertyChanged(ClayBehaviorTypePropertyName);
            View.ClayBehaviorCombo.UpdateLayout();
        }

        #region Water Lines

        public void ModifyWaterLinePartLeft(PhysicalLength newValue)
        {
            // Edits are ignored when no water line is loaded, when the value is null, or when it
            // has no numeric value.
            if (WaterLineTO != null && newValue != null)
            {
                if (newValue.Value.HasValue)
                {
                    foreach (WaterLinePartTO waterLineTO in WaterLineTO.WaterLinePartTOs)
                    {
                        // Only the first LEFT part is updated and registered as a
                        // ModifyWaterLinePartTOAction, and the method then returns. When no part
                        // matches, nothing is registered.
                        if (waterLineTO.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                        {
                            waterLineTO.Elevation = newValue;
                            CommandManager.RegisterActionRequest(new ModifyWaterLinePartTOAction(waterLineTO, null));
                            return;
                        }
                    }
                }
            }
        }

        public void ModifyWaterLinePartCenterLeft(PhysicalLength newValue)
        {
            if (WaterLineTO != null && newValue != null)
            {
                if (newValue.Value.HasValue)
                {
                    foreach (WaterLinePartTO waterLineTO in WaterLineTO.WaterLinePartTOs)
                    {
                        // A MIDDLE part also matches here, so with a single middle part the
                        // centre-left and centre-right boxes both edit that same part.
                        if (waterLineTO.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT || waterLineTO.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                        {
                            waterLineTO.Elevation = newValue;
                            CommandManager.RegisterActionRequest(new ModifyWaterLinePartTOAction(waterLineTO, null));
                            return;
                        }
                    }
                }
            }
        }
        public void ModifyWaterLinePartCenterRight(PhysicalLength newValue)
        {
            if (WaterLineTO != null && newValue != null)
            {
                if (newValue.Value.HasValue)
                {
                    foreach (WaterLinePartTO waterLineTO in WaterLineTO.WaterLinePartTOs)
                    {
                        // As with centre-left, a lone MIDDLE part is the target when no
                        // MIDDLE_RIGHT part comes first in the list.
                        if (waterLineTO.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT || waterLineTO.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                        {
                            waterLineTO.Elevation = newValue;
                            CommandManager.RegisterActionRequest(new ModifyWaterLinePartTOAction(waterLineTO, null));
                            return;
                        }
                    }
                }
            }
        }

        public void ModifyWaterLinePartRight(PhysicalLength newValue)
        {
            if (WaterLineTO != null && newValue != null)
            {
                if (newValue.Value.HasValue)
                {
                    foreach (WaterLinePartTO waterLineTO in WaterLineTO.WaterLinePartTOs)
                    {
                        // Only the first RIGHT part changes; the other parts keep their
                        // elevations.
                        if (waterLineTO.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                        {
                            waterLineTO.Elevation = newValue;
                            CommandManager.RegisterActionRequest(new ModifyWaterLinePartTOAction(waterLineTO, null));
                            return;
                        }
                    }
                }
            }
        }
        #endregion Water Lines

    }
}
