/*
 * Handles the menu's results commands and keeps the menu's controls in step with application
 * state. Each command is a RelayCommand built on first access and cached in a backing field; its
 * Execute method opens a modal view or writes a display flag on ServiceLocator.ApplicationService.
 * Commands that open results views, or that switch a seepage layer on, first check
 * ServiceLocator.ApplicationService.AddResultsCounter() and go no further when it returns false.
 * In the other direction, UserRequestTOEventHandler and ProjectEventHandler react to application
 * events by copying service flags back onto the View's toggles, reloading localized text and
 * lists, or re-running initialization, so the service side stays the reference the menu mirrors.
 */
using System;
using System.Collections.Generic;
using ParatiePlus.Event;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using log4net;
using ParatiePlusLocalization;
using VerificationModule.Output;
using VerificationModule.Service;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using ParatiePlus.Service.Core;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        #region Command

        #region Steel world check

        /// <summary>
        /// Collects every steel verification result for the current stage's parent DesignSection
        /// and the current DesignAssumption, then shows them together in one modal
        /// StructuralElementVerificationView.
        /// </summary>
        private void ExecuteShowStructuralElementVerificationCommand()
        {
            // Nothing is fetched or shown unless AddResultsCounter() returns true.
            if (ServiceLocator.ApplicationService.AddResultsCounter())
            {
                DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
                DesignAssumption designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;

                //Carico i risultati degli SteelWorld nell'oggetto TiebackSafetyResults (FilePath SteelWorld RISTRUT)
                TiebackSafetyResults tiebackSafetyResults = ServiceLocator.VerificationService.GetTiebackSafetyResults(designSection, designAssumption);
                //Ricavo se posseduti i risultati del EBWaller7
                SteelWorldResultService steelWorldResultService = ServiceLocator.VerificationService.GetWalerSafetyResults(designSection, designAssumption);
                //Converto i risultati del EBWaller7 da Steaworld in WalerSafetyResult
                WalerSafetyResults walerResultSteelWorld = ServiceLocator.WalerService.ConvertWalerResultFromSteelWorldToList(designSection, designAssumption, steelWorldResultService);
                //Ricavo se posseduti i risultati del EBWaller7 da Caver
                CaverResultService caverResultService = ServiceLocator.VerificationService.GetWalerCaverResults(designSection, designAssumption);
                //Converto i risultati del EBWaller7 da Caver in WalerSafetyResult
                WalerSafetyResults walerResultCaver = ServiceLocator.WalerService.ConvertWalerResultFromCaverToList(designSection, designAssumption, caverResultService);

                //Ricavo i risultati Truss da Steelwold
                SteelWorldResultService steelWorldTrusstResultService = ServiceLocator.VerificationService.GetTrussSafetyResults(designSection, designAssumption);
                //Converto i risultati Truss da Steelworld in TrussSafetyResult
                TrussSafetyResults trussSafetyResults = ServiceLocator.StrutService.ConvertTrussResultFromSteelWorldToList(designSection, designAssumption, steelWorldTrusstResultService);

                // A null tieback result is replaced by an empty list, so the view always gets four
                // lists; the waler and truss results are passed through as returned by the
                // converters.
                if (tiebackSafetyResults != null)
                {
                    StructuralElementVerificationView structuralElementVerificationView = new StructuralElementVerificationView(tiebackSafetyResults.TiebackSafetyList, walerResultSteelWorld.WalerSafetyList, walerResultCaver.WalerSafetyList, trussSafetyResults.TrussSafetyList);
                    structuralElementVerificationView.ShowDialog();
                }
                else
                {
                    StructuralElementVerificationView structuralElementVerificationView = new StructuralElementVerificationView(new List<TiebackSafety>(), walerResultSteelWorld.WalerSafetyList, walerResultCaver.WalerSafetyList, trussSafetyResults.TrussSafetyList);
                    structuralElementVerificationView.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Built lazily: the first get creates the RelayCommand and stores it in the backing field,
        /// and every later get returns that same instance; the other command properties in this
        /// file follow the same pattern.
        /// </summary>
        public RelayCommand ShowTiebackVerificationEnvelopeCommand
        {
            get
            {
                return _showTiebackVerificationEnvelopeCommand ?? (_showTiebackVerificationEnvelopeCommand = new RelayCommand(ExecuteShowTiebackVerificationEnvelopeCommand));
            }
        }

        /// <summary>
        /// Shows tieback verification results enveloped over the design assumptions of the current
        /// stage's parent DesignSection.
        /// </summary>
        private void ExecuteShowTiebackVerificationEnvelopeCommand()
        {
            if (ServiceLocator.ApplicationService.AddResultsCounter())
            {
                DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
                List<TiebackSafety> tiebackSafetyList = new List<TiebackSafety>();

                // When the section's TiebackSafetyCode is NONE, no results are loaded and no view
                // opens, so the command does nothing visible.
                if (designSection.DesignProperty.TiebackSafetyCode != TiebackSafetyCode.NONE)
                {
                    //Carico i risultati degli SteelWorld nell'oggetto TiebackSafetyResults (FilePath SteelWorld RISTRUT)
                    tiebackSafetyList = ServiceLocator.VerificationService.GetTiebackSafetyEnvelopeResults(designSection, DesignSection.DesignAssumptionList, ref tiebackSafetyList);

                    TiebackVerificationEnvelopeView tiebackVerificationEnvelopeView = new TiebackVerificationEnvelopeView(tiebackSafetyList);
                    tiebackVerificationEnvelopeView.ShowDialog();
                }

            }
        }
        #endregion
        #region Envelopes

        /// <summary>
        /// Bound to the envelope on/off toggle in the menu.
        /// </summary>
        public RelayCommand ToggleIsActiveEnvelopesCommand
        {
            get
            {
                return _toggleIsActiveEnvelopesCommand ?? (_toggleIsActiveEnvelopesCommand = new RelayCommand(ExecuteToggleIsActiveEnvelopesCommand));
            }
        }

        private void ExecuteToggleIsActiveEnvelopesCommand()
        {
            // The new ShowResultEnvelope value is the negation of the toggle's current IsChecked,
            // and it is copied into RememberedResults right away so both hold the same value.
            ServiceLocator.ApplicationService.ShowResultEnvelope = !View.IsActiveEnvelopes.IsChecked.Value;
            RememberedResults._viewShowResultEnvelope = ServiceLocator.ApplicationService.ShowResultEnvelope;
            
        }
        #endregion

        public RelayCommand ChoiceEnvelopeCommand
        {
            get
            {
                return _choiceEnvelopeCommand ?? (_choiceEnvelopeCommand = new RelayCommand(ExecuteChoiceEnvelopeCommand));
            }
        }

        /// <summary>
        /// Opens the envelope selection dialog and, once it closes, recomputes whether the envelope
        /// toggle may be used and which tooltip explains why it is disabled.
        /// </summary>
        private void ExecuteChoiceEnvelopeCommand()
        {
            logger.Debug("ExecuteChoiceEnvelopeCommand");
            EnvelopeSelectionView envelopeSelectionView = new EnvelopeSelectionView();

            envelopeSelectionView.ShowDialog();

            // The toggle is enabled only when incremental results are off and the envelope
            // selection is either null or non-empty. Example: incremental results off with a
            // selection of 0 entries gives false; incremental results off with a null selection
            // gives true. The same value is written to the control and to
            // IsShowEnvelopesToolTipEnabled.
            View.IsActiveEnvelopes.IsEnabled = IsShowEnvelopesToolTipEnabled = !ServiceLocator.ApplicationService.ShowIncrementalResults && (ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope == null || ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope.Count != 0);
            if (!IsShowEnvelopesToolTipEnabled)
            {
                // Incremental results take priority as the reason shown, since they disable the
                // toggle whatever the selection holds.
                if (ServiceLocator.ApplicationService.ShowIncrementalResults)
                {
                    EnvelopeDisabledToolTipMessage = MenuRes.warning_IncrementalResultsEnabled;
                }
                else
                {
                    IsShowEnvelopesToolTipEnabled = false;
                    EnvelopeDisabledToolTipMessage = MenuRes.warning_NotSelectedStageForEnvelopes;
                }
            }
        }

        #region Results

        #region Seepage

        public RelayCommand ShowIsoTotalPressuresCommand
        {
            get
            {
                return _showIsoTotalPressuresCommand ?? (_showIsoTotalPressuresCommand = new RelayCommand(ExecuteShowIsoTotalPressuresCommand));
            }
        }

        /// <summary>
        /// Flips the total-pressure isolines menu check first and then decides whether to pass the
        /// new state on to the application service.
        /// </summary>
        private void ExecuteShowIsoTotalPressuresCommand()
        {
            View.ShowIsoTotalPressures.IsChecked = !View.ShowIsoTotalPressures.IsChecked;
            // The || short-circuits, so AddResultsCounter() is asked only when the item has just
            // been checked. Unchecking always reaches the assignment below and writes false.
            // Checking writes true only when AddResultsCounter() returns true; otherwise the
            // method returns and the service flag keeps its old value.
            if (!View.ShowIsoTotalPressures.IsChecked.Value || !ServiceLocator.ApplicationService.AddResultsCounter())
            {
                if (View.ShowIsoTotalPressures.IsChecked.Value)
                {
                    return;
                }
            }

            // Writes the menu item's final checked state into the service flag.
            ServiceLocator.ApplicationService.ShowSeepageIsoTotalPressures = View.ShowIsoTotalPressures.IsChecked.Value;
        }


        public RelayCommand ShowIsoExcessPressuresCommand
        {
            get
            {
                return _showIsoExcessPressuresCommand ?? (_showIsoExcessPressuresCommand = new RelayCommand(ExecuteShowIsoExcessPressuresCommand));
            }
        }

        /// <summary>
        /// Same flip-then-gate sequence as the total-pressure command, applied to the
        /// excess-pressure isolines and ShowSeepageIsoExcessPressures.
        /// </summary>
        private void ExecuteShowIsoExcessPressuresCommand()
        {
            View.ShowIsoExcessPressures.IsChecked = !View.ShowIsoExcessPressures.IsChecked;

            // Example: item unchecked, user clicks, so it becomes checked; if AddResultsCounter()
            // returns false the inner test is true and the method returns before
            // ShowSeepageIsoExcessPressures is set.
            if (!View.ShowIsoExcessPressures.IsChecked.Value || !ServiceLocator.ApplicationService.AddResultsCounter())
            {
                if (View.ShowIsoExcessPressures.IsChecked.Value)
                {
                    return;
                }
            }

            ServiceLocator.ApplicationService.ShowSeepageIsoExcessPressures = View.ShowIsoExcessPressures.IsChecked.Value;
        }

        public RelayCommand ShowContourPressuresCommand
        {
            get
            {
                return _showContourPressuresCommand ?? (_showContourPressuresCommand = new RelayCommand(ExecuteShowContourPressuresCommand));
            }
        }

        /// <summary>
        /// Flip-then-gate toggle for the pressure contour layer; switching it off never calls
        /// AddResultsCounter().
        /// </summary>
        private void ExecuteShowContourPressuresCommand()
        {
            View.ShowContourPressures.IsChecked = !View.ShowContourPressures.IsChecked;

            if (!View.ShowContourPressures.IsChecked.Value || !ServiceLocator.ApplicationService.AddResultsCounter())
            {
                if (View.ShowContourPressures.IsChecked.Value)
                {
                    return;
                }
            }

            ServiceLocator.ApplicationService.ShowSeepageContourPressures = View.ShowContourPressures.IsChecked.Value;
        }

        public RelayCommand ShowArrowsCommand
        {
            get
            {
                return _showArrowsCommand ?? (_showArrowsCommand = new RelayCommand(ExecuteShowArrowsCommand));
            }
        }

        /// <summary>
        /// Flip-then-gate toggle for the seepage arrows layer, ending in ShowSeepageArrows.
        /// </summary>
        private void ExecuteShowArrowsCommand()
        {
            View.ShowArrows.IsChecked = !View.ShowArrows.IsChecked;

            if (!View.ShowArrows.IsChecked.Value || !ServiceLocator.ApplicationService.AddResultsCounter())
            {
                if (View.ShowArrows.IsChecked.Value)
                {
                    return;
                }
            }

            ServiceLocator.ApplicationService.ShowSeepageArrows = View.ShowArrows.IsChecked.Value;
        }

        public RelayCommand ShowMeshCommand
        {
            get
            {
                return _showMeshCommand ?? (_showMeshCommand = new RelayCommand(ExecuteShowMeshCommand));
            }
        }

        /// <summary>
        /// Flip-then-gate toggle for the seepage mesh layer, ending in ShowSeepageMesh.
        /// </summary>
        private void ExecuteShowMeshCommand()
        {
            View.ShowMesh.IsChecked = !View.ShowMesh.IsChecked;

            if (!View.ShowMesh.IsChecked.Value || !ServiceLocator.ApplicationService.AddResultsCounter())
            {
                if (View.ShowMesh.IsChecked.Value)
                {
                    return;
                }
            }

            ServiceLocator.ApplicationService.ShowSeepageMesh = View.ShowMesh.IsChecked.Value;
        }



        #endregion

        #endregion

        #region Images

        public RelayCommand OpenScreenshotCommand
        {
            get
            {
                return _openScreenshotCommand ?? (_openScreenshotCommand = new RelayCommand(ExecuteOpenScreenshotCommand));
            }
        }

        /// <summary>
        /// Opens the screenshot gallery as a modal dialog, passing null to its constructor.
        /// </summary>
        private void ExecuteOpenScreenshotCommand()
        {
            ScreenshotGalleryView screenshotGalleryView = new ScreenshotGalleryView(null);

            screenshotGalleryView.ShowDialog();
        }
        #endregion
        #endregion
        #region EventHandler
        /// <summary>
        /// Handles only MODIFY events and branches on the request type carried by e.Target; any
        /// other event type, or any request type not listed here, is ignored.
        /// </summary>
        private void UserRequestTOEventHandler(Event<UserRequestTO> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                if (e.Target.UserRequestType == UserRequestTypeEnum.ALWAYS_FIT_TO_VIEW)
                {
                    logger.Debug("EVENT RCV - UserRequestTO (ALWAYS_FIT_TO_VIEW) - MODIFY");
                    // Copies the service flag onto the menu check so the menu matches a change
                    // that may have come from elsewhere.
                    View.AlwaysFitToView.IsChecked = ServiceLocator.ApplicationService.AlwaysFitToView;
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.PIN_GRAPHS_SCALE)
                {
                    logger.Debug("EVENT RCV - UserRequestTO (PIN_GRAPHS_SCALE) - MODIFY");
                    View.PinGraphsScale.IsChecked = ServiceLocator.ApplicationService.PinGraphsScale;
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.LANGUAGE_CHANGE)
                {
                    // A new MenuRes instance is assigned to LocalizedResource so bindings pick up
                    // strings in the new language, and the disabled-envelope tooltip is rebuilt
                    // from the new resources.
                    LocalizedResource = new MenuRes();
                    // The tooltip wording is chosen by IncrementalResults: true gives the
                    // incremental-results warning, false the no-stage-selected warning.
                    if (IncrementalResults)
                    {
                        EnvelopeDisabledToolTipMessage = MenuRes.warning_IncrementalResultsEnabled;
                    }
                    else
                    {
                        EnvelopeDisabledToolTipMessage = MenuRes.warning_NotSelectedStageForEnvelopes;
                    }

                    // The unit-system and language lists are loaded only when still null, so a
                    // language change does not rebuild lists that are already there.
                    if (UomSystems == null)
                    {
                        UomSystems = UomSystem.GetAllUom();
                    }
                    if (Languages == null)
                    {
                        Languages = LanguageHandler.GetAllLanguages();
                    }
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.UOM_CHANGE)
                {
                    // The property is set to null first and the backing field is then written
                    // straight from Environment.CurrentUomSystem, so the new value does not pass
                    // through the property setter; RaisePropertyChanged then tells bindings to
                    // read it again.
                    CurrentUomSystem = null;
                    _currentUomSystem = ParatiePlusModel.Model.Environment.CurrentUomSystem;
                    RaisePropertyChanged(CurrentUomSystemPropertyName);

                    // The water line and the text-box values are refreshed after the unit system
                    // is in place, so they are shown in the new units.
                    SetWaterLineTO();
                    UpdateBrilavioTextBoxTopLinePhysicalBase();
                    UpdateBrilavioTextBoxWaterPhysicalBase();
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_ENVELOPE)
                {
                    // When envelopes are on, the toggle is enabled if needed and then checked;
                    // when they are off it is only unchecked, and its enabled state stays as it
                    // is.
                    if (ServiceLocator.ApplicationService.ShowResultEnvelope)
                    {
                        if (!View.IsActiveEnvelopes.IsEnabled)
                        {
                            View.IsActiveEnvelopes.IsEnabled = true;
                        }
                        View.IsActiveEnvelopes.IsChecked = true;
                    }
                    else
                    {
                        View.IsActiveEnvelopes.IsChecked = false;
                    }

                    // This runs last, so active incremental results disable the toggle even if the
                    // branch above has just enabled it.
                    if (ServiceLocator.ApplicationService.ShowIncrementalResults)
                    {
                        View.IsActiveEnvelopes.IsEnabled = false;
                    }
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.RESET_INTERFACE)
                {
                    // Rebuilds the wall, excavation, two-wall, top-line and water-line controls
                    // from the current model state.
                    logger.Debug("EVENT RCV - RESET_INTERFACE ");
                    SetToggleWallButton();
                    SetExcavationType();
                    SetTwoWalls();
                    SetTopLineTO();
                    SetWaterLineTO();
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_SELECTED_CRITICAL_SURFACE)
                {
                    logger.Debug("EVENT RCV - SHOW_RESULT_SLOPE_STABILITY_SELECTED_CRITICAL_SURFACE ");
                    // Selecting, moving to the next or moving to the previous critical surface all
                    // end in the same call that refreshes the critical-surface toggle.
                    SetToggleCriticalSurfaceButton();
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_NEXT_CRITICAL_SURFACE)
                {
                    logger.Debug("EVENT RCV - SHOW_RESULT_SLOPE_STABILITY_NEXT_CRITICAL_SURFACE ");
                    SetToggleCriticalSurfaceButton();
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_SLOPE_STABILITY_PREVIOUS_CRITICAL_SURFACE)
                {
                    logger.Debug("EVENT RCV - SHOW_RESULT_SLOPE_STABILITY_PREVIOUS_CRITICAL_SURFACE ");
                    SetToggleCriticalSurfaceButton();
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_RATIO_MOMENT)
                {
                    logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_RATIO_MOMENT) - MODIFY");

                    // An indeterminate check state (null) is left untouched.
                    if (View.ShowResultRatioMoment.IsChecked.HasValue)
                    {
                        // XOR is true only when the check state and the service flag differ, so
                        // the control is written only when it is out of step. Example: checked
                        // true with flag false gives true, and the check is set to false.
                        if ((View.ShowResultRatioMoment.IsChecked.Value) ^ ServiceLocator.ApplicationService.ShowResultRatioMoment)
                        {
                            View.ShowResultRatioMoment.IsChecked = ServiceLocator.ApplicationService.ShowResultRatioMoment;
                        }
                    }
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_RATIO_SHEAR)
                {
                    logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_RATIO_SHEAR) - MODIFY");

                    // Same guarded XOR sync as the moment ratio, applied to ShowResultRatioShear.
                    if (View.ShowResultRatioShear.IsChecked.HasValue)
                    {
                        if ((View.ShowResultRatioShear.IsChecked.Value) ^ ServiceLocator.ApplicationService.ShowResultRatioShear)
                        {
                            View.ShowResultRatioShear.IsChecked = ServiceLocator.ApplicationService.ShowResultRatioShear;
                        }
                    }
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.SHOW_RESULT_STLW_CAPACITY)
                {
                    logger.Debug("EVENT RCV - UserRequestTO (SHOW_RESULT_STLW_CAPACITY) - MODIFY");

                    // Same guarded XOR sync, applied to ShowResultSteelworldCapacity.
                    if (View.ShowResultStlwCapacity.IsChecked.HasValue)
                    {
                        if ((View.ShowResultStlwCapacity.IsChecked.Value) ^ ServiceLocator.ApplicationService.ShowResultSteelworldCapacity)
                        {
                            View.ShowResultStlwCapacity.IsChecked = ServiceLocator.ApplicationService.ShowResultSteelworldCapacity;
                        }
                    }
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.LICENSE_MANAGER)
                {
                    logger.Debug("EVENT RCV - UserRequestTO (LICENSE_MANAGER) - MODIFY");

                    // The license flags are read again before Init() runs, so Init() sees the
                    // current license and module state.
                    Licensed = ServiceLocator.UsbKeyLicenseService.IsLicensed();
                    SeepageAvailable = ServiceLocator.UsbKeyLicenseService.CheckModule(ParatiePlus.Service.Core.Impl.LicenseService.SEEPAGE_MODULE);
                    VSPavailable = ServiceLocator.UsbKeyLicenseService.CheckModule(ParatiePlus.Service.Core.Impl.LicenseService.VSP_MODULE);
                    this.Init();
                }
                else if (e.Target.UserRequestType == UserRequestTypeEnum.DEMO_MODE)
                {
                    logger.Debug("EVENT RCV - UserRequestTO (DEMO_MODE) - MODIFY");

                    // HardwareKey can be true only outside demo mode, since NotDemoMode is
                    // computed first and then ANDed with the key check.
                    NotDemoMode = !ServiceLocator.ApplicationService.Demo;
                    HardwareKey = ServiceLocator.UsbKeyLicenseService.HardwareKeyPresent() && NotDemoMode;

                    this.Init();
                }
            }

        }



        /// <summary>
        /// Reacts to project lifecycle events: a new project is initialized and its result options
        /// are restored, a loaded project only has its result options restored, a modified project
        /// has its surface checks recomputed, and a deleted project closes the critical-surfaces
        /// summary view if one exists.
        /// </summary>
        private void ProjectEventHandler(Event<Project> e)
        {
            switch (e.Type)
            {
                case EventType.ADD:
                    // Init() runs before RestoreResultOptions(true), so the restored options are
                    // applied on top of a freshly initialized menu.
                    this.Init();
                    this.RestoreResultOptions(true);
                    break;
                case EventType.MODIFY:
                    // Both surface flags are recomputed from the modified project so that the
                    // controls bound to them follow its changes.
                    this.CheckSurface = this.CheckSurfaces();
                    this.CheckSurfaceIsThere = this.CheckSurfaceIsTheres();
                    break;
                case EventType.LOADED:
                    this.RestoreResultOptions(true);
                    break;
                case EventType.DELETE:
                    // The summary view is closed only when an instance exists; otherwise deleting
                    // the project does nothing here.
                    if (SlopeStabilityCriticalSurfacesSummaryView != null)
                    {
                        this.SlopeStabilityCriticalSurfacesSummaryView.Close();
                    }
                    break;
                // SET_CURRENT is received but needs no menu update.
                case EventType.SET_CURRENT:
                    break;
            }

        }

        #endregion
    }


}
