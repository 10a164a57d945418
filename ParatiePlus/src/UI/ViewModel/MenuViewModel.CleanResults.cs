/*
 * Keeps the menu's result-display state in step across the view's toggle controls,
 * ApplicationService, RememberedResults and the analysis IncrementalResultsSettings. The stage
 * properties write each new value to these holders and, when the project already holds results,
 * send a RESULT_RELOADED analysis event through WeakReferenceMessenger. Each Show... command flips
 * one view control and copies its new state outward, asking ApplicationService.AddResultsCounter
 * before a view is switched on. CleanResultsCommand reuses those same toggle methods on every
 * enabled, checked control, so turning views off follows one path whether done one at a time or
 * all at once.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using ParatiePlus.Event;
using ParatiePlusModel.Model.ModelObject;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using static ParatiePlus.Util.ServiceLocator;
using ParatiePlus.Properties;

using log4net;
using ParatiePlus.TransferObject;
using System.Collections.ObjectModel;
using System.Linq;
using OxyPlot;
using QuaveVia;
using CommunityToolkit.Mvvm.Messaging;
using SlopeStabilityModule;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Tooltip text for the disabled envelope option; the text is chosen again on every read
        /// rather than fixed once.
        /// </summary>
        public string EnvelopeDisabledToolTipMessage
        {
            get {
                // The getter picks the message from ShowIncrementalResults and writes it through
                // the setter, then returns the backing field, so a read always matches the current
                // flag: with ShowIncrementalResults true it yields
                // warning_IncrementalResultsEnabled, otherwise
                // warning_NotSelectedStageForEnvelopes.
                if (ApplicationService.ShowIncrementalResults) EnvelopeDisabledToolTipMessage = ParatiePlusLocalization.MenuRes.warning_IncrementalResultsEnabled;
                else
                    EnvelopeDisabledToolTipMessage = ParatiePlusLocalization.MenuRes.warning_NotSelectedStageForEnvelopes;
                    return _envelopeDisabledToolTipMessage; }
            // Set stores the value under EnvelopeDisabledToolTipMessagePropertyName, which bound
            // views use for change notification.
            set { Set(EnvelopeDisabledToolTipMessagePropertyName, ref _envelopeDisabledToolTipMessage, value);  }

        }

        /// <summary>
        /// Whether results are shown against the previous stage; the getter only returns the field,
        /// and all side effects live in the setter.
        /// </summary>
        public bool PreviousStage
        {
            get 
            {
                return _previousStage; 
            }
            set
            {
                // The new value is pushed to ApplicationService, RememberedResults and the analysis
                // IncrementalResultsSettings so all three agree before any reload is requested.
                Set(PreviousStagePropertyName, ref _previousStage, value);
                ApplicationService.ShowPreviousStage = value;
                RememberedResults.ShowPreviousStage = value;
                ParatieAnalysis.Utils.IncrementalResultsSettings.PreviousStage = value;

                // With no results in the project the flag is still stored in all three places, but
                // no reload event is sent.
                if (AnalysisService.ArePresentResultsInProject())
                {
                    AnalysisMessageTO to = new AnalysisMessageTO();
                    // The event carries the design section that is current at the moment of the
                    // change, as reported by MainModelService.
                    to.AnalyzedDesignSection = Util.ServiceLocator.MainModelService.GetCurrentDesignSection();
                    logger.Debug("EVENT SND - AnalysisMessageTO - RESULT_RELOADED");
                    WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.RESULT_RELOADED, to));
                }
            }
        }

        /// <summary>
        /// Stage used as the reference for incremental results; like PreviousStage, the setter
        /// spreads the value and may trigger a reload.
        /// </summary>
        public Stage ReferenceStage
        {
            get
            {
                return _referenceStage;
            }
            set
            {
                Set(ReferenceStagePropertyName, ref _referenceStage, value);
                // ApplicationService keeps the Stage object itself, while RememberedResults keeps
                // only its Id.
                ApplicationService.SelectedReferenceStage = value;
                // RememberedResults stores only the stage Id, and a null stage is stored as 0.
                RememberedResults.SelectedReferenceStageId = value?.Id ?? 0;
                ParatieAnalysis.Utils.IncrementalResultsSettings.ReferenceStage = value;
                // PreviousStage is written again alongside the new reference stage, so both
                // settings hold this view model's current values before the reload below is sent.
                ParatieAnalysis.Utils.IncrementalResultsSettings.PreviousStage = PreviousStage;
                // Same reload rule as in PreviousStage: the RESULT_RELOADED event goes out only
                // when results already exist in the project.
                if (AnalysisService.ArePresentResultsInProject())
                {
                    AnalysisMessageTO to = new AnalysisMessageTO();
                    to.AnalyzedDesignSection = Util.ServiceLocator.MainModelService.GetCurrentDesignSection();
                    logger.Debug("EVENT SND - AnalysisMessageTO - RESULT_RELOADED");
                    WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.RESULT_RELOADED, to));
                }
            }
        }

        /// <summary>
        /// Stages offered for selection; the setter replaces the collection only when the new one
        /// really differs.
        /// </summary>
        public ObservableCollection<Stage> PossibleStages
        {
            get
            {
                return _possibleStages;
            }
            set
            {
                // A null value is ignored: the old collection stays and no notification is raised.
                if (value != null)
                {
                    // The new collection counts as the same when it has the same length and holds
                    // the very same Stage instances in the same order; for example an old [A, B]
                    // against a new collection [A, B] is kept as is, while [B, A] or [A, C]
                    // replaces it.
                    bool isTheSame = true;
                    if (value.Count != PossibleStages.Count)
                        isTheSame = false;
                    else
                    {
                        for (int i = 0; i < value.Count; i++)
                        {
                            // ReferenceEquals is used, so distinct Stage objects with equal
                            // content still count as a change.
                            if (!object.ReferenceEquals(value[i], PossibleStages[i]))
                            {
                                isTheSame = false;
                                break;
                            }
                        }
                    }

                    if (!isTheSame)
                    {
                        Set(PossibleStagesPropertyName, ref _possibleStages, value);
                        // IncrementalResultsSettings receives the current design section's
                        // StageList rather than the collection just assigned, and null when
                        // GetCurrentDesignSection returns null.
                        ParatieAnalysis.Utils.IncrementalResultsSettings.PossibleStages = ServiceLocator.MainModelService.GetCurrentDesignSection() == null ? null : ServiceLocator.MainModelService.GetCurrentDesignSection().StageList;
                    }
                }
            }
        }

        /// <summary>
        /// Created on first access and cached in the field; a RelayCommand built from an action
        /// alone can always execute.
        /// </summary>
        public RelayCommand CleanResultsCommand
        {
            get
            {
                return _cleanResultsCommand
                    ?? (_cleanResultsCommand = new RelayCommand(ExecuteCleanResultsCommand));
            }
        }
        /// <summary>
        /// Switches off every result view that is both enabled and checked by calling its own
        /// toggle command. Each toggle also clears the matching RememberedResults and ApplicationService state. A
        /// disabled control is skipped even if it is checked, and its view stays as it is.
        /// </summary>
        private void ExecuteCleanResultsCommand()
        {
            // Each block reads a control's IsEnabled first and IsChecked second, and only a
            // control passing both tests has its toggle method run.
            if (View.ShowResultDisplacement.IsEnabled)
            {
                if ((bool)View.ShowResultDisplacement.IsChecked)
                    ExecuteShowResultDisplacementCommand();
            }
            if (View.ShowResultZDisplacement.IsEnabled)
            {
                if ((bool)View.ShowResultZDisplacement.IsChecked)
                    ExecuteShowResultZDisplacementCommand();
            }
            if (View.ShowResultBeamMoment.IsEnabled)
            {
                if ((bool)View.ShowResultBeamMoment.IsChecked)
                    ExecuteShowResultBeamMomentCommand();
            }
            if (View.ShowResultBeamShear.IsEnabled)
            {
                if ((bool)View.ShowResultBeamShear.IsChecked)
                    ExecuteShowResultBeamShearCommand();
            }
            if (View.ShowResultBeamAxial.IsEnabled)
            {
                if ((bool)View.ShowResultBeamAxial.IsChecked)
                    ExecuteShowResultBeamAxialCommand();
            }
            if (View.ShowResultBeamHoopForce.IsEnabled)
            {
                if ((bool)View.ShowResultBeamHoopForce.IsChecked)
                    ExecuteShowResultBeamHoopForceCommand();
            }
            if (View.ShowResultSlabMoment.IsEnabled)
            {
                if ((bool)View.ShowResultSlabMoment.IsChecked)
                    ExecuteShowResultSlabMomentCommand();
            }
            if (View.ShowResultSlabShear.IsEnabled)
            {
                if ((bool)View.ShowResultSlabShear.IsChecked)
                    ExecuteShowResultSlabShearCommand();
            }
            if (View.ShowResultWire.IsEnabled)
            {
                if ((bool)View.ShowResultWire.IsChecked)
                    ExecuteShowResultWireCommand();
            }
            if (View.ShowResultSoilSigmav.IsEnabled)
            {
                // IsChecked is used here directly as a condition, so these two soil stress
                // controls expose it as a plain bool and need no cast.
                if (View.ShowResultSoilSigmav.IsChecked)
                    ExecuteShowResultSoilSigmavCommand();
            }
            if (View.ShowResultSoilSigmah.IsEnabled)
            {
                if (View.ShowResultSoilSigmah.IsChecked)
                    ExecuteShowResultSoilSigmahCommand();
            }
            if (View.ShowResultSoilPore.IsEnabled)
            {
                if ((bool)View.ShowResultSoilPore.IsChecked)
                    ExecuteShowResultSoilPoreCommand();
            }
            if (View.ShowResultSoilGradient.IsEnabled)
            {
                if ((bool)View.ShowResultSoilGradient.IsChecked)
                    ExecuteShowResultSoilGradientCommand();
            }
            if (View.ShowResultSoilUstar.IsEnabled)
            {
                if ((bool)View.ShowResultSoilUstar.IsChecked)
                    ExecuteShowResultSoilUstarCommand();
            }
            if (View.ShowResultSoilSuA.IsEnabled)
            {
                if ((bool)View.ShowResultSoilSuA.IsChecked)
                    ExecuteShowResultSoilSuACommand();
            }
            if (View.ShowResultSoilSuP.IsEnabled)
            {
                if ((bool)View.ShowResultSoilSuP.IsChecked)
                    ExecuteShowResultSoilSuPCommand();
            }
            if (View.ShowResultSoilAppcoheA.IsEnabled)
            {
                if ((bool)View.ShowResultSoilAppcoheA.IsChecked)
                    ExecuteShowResultSoilAppcoheACommand();
            }
            if (View.ShowResultSoilAppcoheP.IsEnabled)
            {
                if ((bool)View.ShowResultSoilAppcoheP.IsChecked)
                    ExecuteShowResultSoilAppcohePCommand();
            }
            if (View.ShowResultSoilZtau.IsEnabled)
            {
                if ((bool)View.ShowResultSoilZtau.IsChecked)
                    ExecuteShowResultSoilZtauCommand();
            }
            if (View.ShowResultSoilEvc.IsEnabled)
            {
                if ((bool)View.ShowResultSoilEvc.IsChecked)
                    ExecuteShowResultSoilEvcCommand();
            }
            if (View.ShowResultSoilEur.IsEnabled)
            {
                if ((bool)View.ShowResultSoilEur.IsChecked)
                    ExecuteShowResultSoilEurCommand();
            }
            if (View.ShowResultThrustSummary.IsEnabled)
            {
                if ((bool)View.ShowResultThrustSummary.IsChecked)
                    ExecuteShowResultThrustSummaryCommand();
            }
            if (View.ShowResultSoilEu.IsEnabled)
            {
                if ((bool)View.ShowResultSoilEu.IsChecked)
                    ExecuteShowResultSoilEuCommand();
            }
            if (View.ShowResultSoilKu.IsEnabled)
            {
                if ((bool)View.ShowResultSoilKu.IsChecked)
                    ExecuteShowResultSoilKuCommand();
            }
            // The three surface settlement evaluations are switched off separately, each through
            // its own method.
            if (View.ShowSurfaceSettlementEvalpplus.IsEnabled)
            {
                if ((bool)View.ShowSurfaceSettlementEvalpplus.IsChecked)
                    ExecuteShowSurfaceSettlementEvalCommandPPLUS();
            }
            if (View.ShowSurfaceSettlementEvalBooneWestland.IsEnabled)
            {
                if ((bool)View.ShowSurfaceSettlementEvalBooneWestland.IsChecked)
                    ExecuteShowSurfaceSettlementEvalCommandBooneWestland();
            }
            if (View.ShowSurfaceSettlementEvalKJHH.IsEnabled)
            {
                if ((bool)View.ShowSurfaceSettlementEvalKJHH.IsChecked)
                    ExecuteShowSurfaceSettlementEvalCommandKJHH();
            }
            // Envelopes are turned off through their toggle method, the same way as the result
            // views.
            if (View.IsActiveEnvelopes.IsEnabled)
            {
                if ((bool)View.IsActiveEnvelopes.IsChecked)
                    ExecuteToggleIsActiveEnvelopesCommand();
            }
            if (View.ShowResultTSFMoment.IsEnabled)
            {
                if ((bool)View.ShowResultTSFMoment.IsChecked)
                    ExecuteShowResultTSFMomentCommand();
            }
            if (View.ShowResultTSFShear.IsEnabled)
            {
                if ((bool)View.ShowResultTSFShear.IsChecked)
                    ExecuteShowResultTSFShearCommand();
            }
            if (View.ShowResultCrackWidth.IsEnabled)
            {
                if ((bool)View.ShowResultCrackWidth.IsChecked)
                    ExecuteShowResultCrackWidthCommand();
            }
            if (View.ShowResultTSFConcrete.IsEnabled)
            {
                if ((bool)View.ShowResultTSFConcrete.IsChecked)
                    ExecuteShowResultTSFConcreteCommand();
            }
            if (View.ShowResultTSFRebar.IsEnabled)
            {
                if ((bool)View.ShowResultTSFRebar.IsChecked)
                    ExecuteShowResultTSFRebarCommand();
            }
            // Capacity and ratio views below follow the same enabled-and-checked test as the force
            // views above.
            if (View.ShowResultCaverCapacity.IsEnabled)
            {
                if ((bool)View.ShowResultCaverCapacity.IsChecked)
                    ExecuteShowResultCaverCapacityCommand();
            }
            if (View.ShowResultRatioMoment.IsEnabled)
            {
                if ((bool)View.ShowResultRatioMoment.IsChecked)
                    ExecuteShowResultRatioMomentCommand();
            }
            if (View.ShowResultRatioShear.IsEnabled)
            {
                if ((bool)View.ShowResultRatioShear.IsChecked)
                    ExecuteShowResultRatioShearCommand();
            }
            if (View.ShowResultStlwCapacity.IsEnabled)
            {
                if ((bool)View.ShowResultStlwCapacity.IsChecked)
                    ExecuteShowResultStlwMomentCommand();
            }
            if (View.ShowSpanBucklingResultRatio.IsEnabled)
            {
                if ((bool)View.ShowSpanBucklingResultRatio.IsChecked)
                    ExecuteShowResultSpanBucklingRatioCommand();
            }

            if (View.ShowSpanLateralBucklingResultRatio.IsEnabled)
            {
                if ((bool)View.ShowSpanLateralBucklingResultRatio.IsChecked)
                    ExecuteShowResultSpanLateralBucklingRatioCommand();
            }

            // Pressure, contour, arrow and mesh displays are included, so clearing results also
            // turns these overlays off.
            if (View.ShowIsoExcessPressures.IsEnabled)
            {
                if ((bool)View.ShowIsoExcessPressures.IsChecked)
                    ExecuteShowIsoExcessPressuresCommand();
            }
            if (View.ShowIsoTotalPressures.IsEnabled)
            {
                if ((bool)View.ShowIsoTotalPressures.IsChecked)
                    ExecuteShowIsoTotalPressuresCommand();
            }
            if (View.ShowContourPressures.IsEnabled)
            {
                if ((bool)View.ShowContourPressures.IsChecked)
                    ExecuteShowContourPressuresCommand();
            }
            if (View.ShowArrows.IsEnabled)
            {
                if ((bool)View.ShowArrows.IsChecked)
                    ExecuteShowArrowsCommand();
            }
            if (View.ShowMesh.IsEnabled)
            {
                if ((bool)View.ShowMesh.IsChecked)
                    ExecuteShowMeshCommand();
            }
            // Viewports and inspectors added from results are switched off through their Add...
            // commands, which act as toggles here.
            if (View.AddFluxViewPortFromResult.IsEnabled)
            {
                if ((bool)View.AddFluxViewPortFromResult.IsChecked)
                    ExecuteAddFluxViewPortCommand();
            }
            if (View.AddPressureInspectorFromResult.IsEnabled)
            {
                if ((bool)View.AddPressureInspectorFromResult.IsChecked)
                    ExecuteAddPressureInspectorCommand();
            }
            if (View.AddPipingInspectorFromResult.IsEnabled)
            {
                if ((bool)View.AddPipingInspectorFromResult.IsChecked)
                    ExecuteAddPipingInspectorCommand();
            }
            // Leg and wall views are handled last apart from the joint results, each with the same
            // two checks.
            if (View.ShowResultOneLegMoment.IsEnabled)
            {
                if ((bool)View.ShowResultOneLegMoment.IsChecked)
                    ExecuteShowResultOneLegMomentCommand();
            }
            if (View.ShowResultOneLegShear.IsEnabled)
            {
                if ((bool)View.ShowResultOneLegShear.IsChecked)
                    ExecuteShowResultOneLegShearCommand();
            }
            
            if (View.ShowResultAxialLeftLeg.IsEnabled)
            {
                if ((bool)View.ShowResultAxialLeftLeg.IsChecked)
                    ExecuteShowResultAxialLeftLegCommand();
            }
            if (View.ShowResultAxialRightLeg.IsEnabled)
            {
                if ((bool)View.ShowResultAxialRightLeg.IsChecked)
                    ExecuteShowResultAxialRightLegCommand();
            }
            if (View.ShowResultCwallMoment.IsEnabled)
            {
                if ((bool)View.ShowResultCwallMoment.IsChecked)
                    ExecuteShowResultCwallMomentCommand();
            }

            if (View.ShowResultJointUnitShearForce.IsEnabled)
            {
                if ((bool)View.ShowResultJointUnitShearForce.IsChecked)
                    ExecuteShowResultJointUnitShearForceCommand();
            }

            // Final check; after it every enabled control that was checked has had its toggle run
            // once.
            if (View.ShowResultJointPlasticDeformation.IsEnabled)
            {
                if ((bool)View.ShowResultJointPlasticDeformation.IsChecked)
                    ExecuteShowResultJointPlasticDeformationCommand();
            }


        }

        /// <summary>
        /// Cached command for the displacement toggle, created the first time it is read.
        /// </summary>
        public RelayCommand ShowResultDisplacementCommand
        {
            get
            {
                return _showResultDisplacementCommand
                    ?? (_showResultDisplacementCommand = new RelayCommand(ExecuteShowResultDisplacementCommand));
            }
        }
        /// <summary>
        /// Flips the checkbox, then mirrors the new state into RememberedResults and ApplicationService.
        /// </summary>
        private void ExecuteShowResultDisplacementCommand()
        {
            // Inverts the current state, so the same command serves both to show and to hide the
            // view.
            View.ShowResultDisplacement.IsChecked = (bool)View.ShowResultDisplacement.IsChecked ? false : true;
            // RememberedResults takes the new state even when the counter below refuses it.
            RememberedResults._viewShowResultDisplacement = (bool)View.ShowResultDisplacement.IsChecked;
            // if I check, i have to add it to avaible results
            if (RememberedResults._viewShowResultDisplacement && ApplicationService.AddResultsCounter() || !RememberedResults._viewShowResultDisplacement)
            {
                // Operator precedence makes the test (checked && counter accepted) || unchecked:
                // unchecking never calls AddResultsCounter and always clears the flag, while
                // checking sets it only when the counter returns true. Example: checking while
                // AddResultsCounter returns false leaves ShowResultYDisplacement as it was. This
                // control drives the Y displacement flag.
                ApplicationService.ShowResultYDisplacement = (bool)View.ShowResultDisplacement.IsChecked;
            }
        }

        /// <summary>
        /// Cached command for the Z displacement toggle.
        /// </summary>
        public RelayCommand ShowResultZDisplacementCommand
        {
            get
            {
                return _showResultZDisplacementCommand
                    ?? (_showResultZDisplacementCommand = new RelayCommand(ExecuteShowResultZDisplacementCommand));
            }
        }
        /// <summary>
        /// Same flip-and-mirror steps as the displacement toggle, applied to the Z displacement
        /// control.
        /// </summary>
        private void ExecuteShowResultZDisplacementCommand()
        {
            View.ShowResultZDisplacement.IsChecked = (bool)View.ShowResultZDisplacement.IsChecked ? false : true;
            RememberedResults._viewShowResultZDisplacement = (bool)View.ShowResultZDisplacement.IsChecked;
            // Checking calls AddResultsCounter; a false result leaves ShowResultZDisplacement
            // unchanged while the checkbox and RememberedResults already show the view as on.
            if (RememberedResults._viewShowResultZDisplacement && ApplicationService.AddResultsCounter() || !RememberedResults._viewShowResultZDisplacement)
            {
                ApplicationService.ShowResultZDisplacement = (bool)View.ShowResultZDisplacement.IsChecked;
            }
        }

        /// <summary>
        /// Cached command for the beam moment toggle.
        /// </summary>
        public RelayCommand ShowResultBeamMomentCommand
        {
            get
            {
                return _showResultBeamMomentCommand
                    ?? (_showResultBeamMomentCommand = new RelayCommand(ExecuteShowResultBeamMomentCommand));
            }
        }
        /// <summary>
        /// Flips the beam moment control and mirrors the new state into RememberedResults.
        /// </summary>
        private void ExecuteShowResultBeamMomentCommand()
        {
            View.ShowResultBeamMoment.IsChecked = (bool)View.ShowResultBeamMoment.IsChecked ? false : true;
            RememberedResults._viewShowResultBeamMoment = (bool)View.ShowResultBeamMoment.IsChecked;
            // if I check, i have to add it to avaible results
            if (RememberedResults._viewShowResultBeamMoment && ApplicationService.AddResultsCounter() || !RememberedResults._viewShowResultBeamMoment)
            {
                // Reached when unchecking, or when checking and AddResultsCounter accepts the new
                // view.
                ApplicationService.ShowResultBeamMoment = (bool)View.ShowResultBeamMoment.IsChecked;
            }
        }

        /// <summary>
        /// Cached command for the beam shear toggle.
        /// </summary>
        public RelayCommand ShowResultBeamShearCommand
        {
            get
            {
                return _showResultBeamShearCommand
                    ?? (_showResultBeamShearCommand = new RelayCommand(ExecuteShowResultBeamShearCommand));
            }
        }
        /// <summary>
        /// Flips the beam shear control and mirrors the new state into RememberedResults.
        /// </summary>
        private void ExecuteShowResultBeamShearCommand()
        {
            View.ShowResultBeamShear.IsChecked = (bool)View.ShowResultBeamShear.IsChecked ? false : true;
            RememberedResults._viewShowResultBeamShear = (bool)View.ShowResultBeamShear.IsChecked;
            // if I check, i have to add it to avaible results
            if (RememberedResults._viewShowResultBeamShear && ApplicationService.AddResultsCounter() || !RememberedResults._viewShowResultBeamShear)
            {
                // Reached when unchecking, or when checking and AddResultsCounter accepts the new
                // view.
                ApplicationService.ShowResultBeamShear = (bool)View.ShowResultBeamShear.IsChecked;
            }
        }

        /// <summary>
        /// Cached command for the beam axial toggle, built on first access like the others.
        /// </summary>
        public RelayCommand ShowResultBeamAxialCommand
        {
            get
            {
                return _showResultBeamAxialCommand
                    ?? (_showResultBeamAxialCommand = new RelayCommand(ExecuteShowResultBeamAxialCommand));
            }
        }
    }
}
