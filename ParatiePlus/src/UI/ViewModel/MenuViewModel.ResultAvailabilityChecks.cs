/*
 * Decides which result options the menu view model offers for the current design section and
 * stage. It asks the analysis, verification, seepage, activation and slope-stability services
 * whether valid results exist, then hides or disables the options that have none. Before analysis
 * results are hidden, RememberResultOptions copies the view's checked result options into a
 * RememberResults object held on ApplicationService, so those choices outlive the hiding.
 * RememberedResults creates that object lazily on first read. DontShowConditions unchecks the
 * condition overlays and mirrors each new state into ApplicationService. Most methods do nothing
 * when _designSection, _stage or View is null.
 */
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using RememberResults = ParatiePlus.Service.Core.Impl.RememberResults;
using static ParatiePlus.Util.ServiceLocator;

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Does nothing without a selected design section. Otherwise it hides analysis results that
        /// are not valid, and sets the envelope checkbox from the application service's stored
        /// envelope target.
        /// </summary>
        private void CheckShowAnalysisResultsForDesignSection()
        {
            if (_designSection != null)
            {
                // The current design assumption may be null here; it is passed as is to the
                // analysis service together with a false flag.
                var designAssumption = ApplicationService.CurrentDesignAssumption;

                // The checked options are saved before DontShowResults is called, so the user's
                // selection is captured before the results are hidden.
                if (!AnalysisService.AreValidAnalysisResultsPresent(_designSection, designAssumption, false))
                {
                    RememberResultOptions();
                    DontShowResults();
                }

                // This check runs whether or not the analysis results are valid. The envelope
                // checkbox is enabled and checked exactly when an envelope target is stored, and
                // disabled and unchecked otherwise, so it can never be enabled while no envelope
                // target exists.
                if (ApplicationService.DesignAssumptionIdAndStageIdForEnvelope is not null)
                {
                    View.IsActiveEnvelopes.IsEnabled = true;
                    View.IsActiveEnvelopes.IsChecked = true;
                }
                else
                {
                    View.IsActiveEnvelopes.IsEnabled = false;
                    View.IsActiveEnvelopes.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Turns the Caver and Steelworld verification result options on or off for the selected
        /// design section. The two families are checked independently: invalid Caver results do not
        /// hide Steelworld results, and the reverse also holds.
        /// </summary>
        private void CheckShowVerificationResultsForDesignSection()
        {
            if (_designSection != null)
            {
                // Rezim verifikace
                var designAssumption = ApplicationService.CurrentDesignAssumption;

                // With no design assumption there is nothing to verify against, so both result
                // families are hidden and the validity checks are skipped.
                if (designAssumption == null)
                {
                    DontShowCaverResults();
                    DontShowSteelworldResults();

                    return;
                }

                if (!VerificationService.AreValidCaverVerificationResultsPresent(_designSection, designAssumption))
                {
                    DontShowCaverResults();
                }
                else
                {
                    // When Caver results are valid, the limit state decides which Caver views make
                    // sense, and the two Enable calls always receive their flags as a pair.
                    switch (designAssumption.LimitState)
                    {
                        // The frequent and permanent service states show moment and ratio results
                        // but not crack width.
                        case LimitStateEnum.SERVICE_FREQUENT:
                        case LimitStateEnum.SERVICE_PERMANENT:
                            EnableShowCaverCrackWidthResults(false);
                            EnableShowCaverMomentAndRatioResults(true);
                            break;
                        // The plain service state shows crack width only, the reverse of the
                        // frequent and permanent case.
                        case LimitStateEnum.SERVICE:
                            EnableShowCaverCrackWidthResults(true);
                            EnableShowCaverMomentAndRatioResults(false);
                            break;
                        // Every other limit state lets the envelope setting decide. With the
                        // envelope shown, both Caver groups are enabled; without it, both are
                        // disabled.
                        default:
                            {
                                if (ApplicationService.ShowResultEnvelope)
                                {
                                    EnableShowCaverCrackWidthResults(true);
                                    EnableShowCaverMomentAndRatioResults(true);
                                }
                                else
                                {
                                    EnableShowCaverCrackWidthResults(false);
                                    EnableShowCaverMomentAndRatioResults(false);
                                }
                            }
                            break;
                    }
                }

                // Steelworld results are only ever hidden here, never enabled; an invalid result
                // set clears them whatever the Caver branch did above.
                if (!VerificationService.AreValidSteelworldVerificationResultsPresent(_designSection, designAssumption))
                {
                    DontShowSteelworldResults();
                }
            }
        }

        /// <summary>
        /// Records whether the selected stage has valid seepage results and hides the seepage
        /// options if it does not. With no stage, SeepageResultsPresent keeps its previous value.
        /// </summary>
        private void CheckShowSeepageResultsForStage()
        {
            if (_stage != null)
            {
                SeepageResultsPresent = FiltrationService.AreValidAnalysisResultsPresent(_stage);

                if (!SeepageResultsPresent)
                {
                    DontShowSeepageResults();
                }
            }
        }

        /// <summary>
        /// Reports whether beam results can be shown for the selected stage. Active wall elements
        /// and active slabs are counted together, so one slab and zero walls still gives true. With
        /// no stage selected it returns false.
        /// </summary>
        private bool CheckShowBeamResultsForStage()
        {
            if (_stage != null)
            {
                var numberOfBeams = ActivationService.GetActiveWallElementsByStage(_stage).Count;
                var numberOfSlabs = ActivationService.GetActiveSlabsByStage(_stage).Count;

                if ((numberOfBeams + numberOfSlabs) > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same pattern as CheckShowBeamResultsForStage, but it counts only active combined wall
        /// elements; any count above zero returns true, and a null stage returns false.
        /// </summary>
        private bool CheckShowCwallResultsForStage()
        {
            if (_stage != null)
            {
                var numberOfBeams = ActivationService.GetActiveCombinedWallElementsByStage(_stage).Count;
                if (numberOfBeams > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Needs both a stage and its slope-stability settings; if either is missing, none of the
        /// availability flags below is touched.
        /// </summary>
        private void CheckShowSlopeStabilityResultsForStage()
        {
            if (_stage != null && _stage.SlopeStabilityAnalysisProperty != null)
            {
                var designAssumption = ApplicationService.CurrentDesignAssumption;

                // When results are not valid, only SlopeStabilityResultsPresent becomes false. The
                // contour and slice availability flags keep whatever values they had before.
                SlopeStabilityResultsPresent = SlopeStabilityService.AreValidResultsPresent(_stage, designAssumption);
                if (SlopeStabilityResultsPresent)
                {
                    // A factor-of-safety contour exists only for the iterative search-grid surface
                    // method; every other method clears the flag.
                    if (_stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID)
                        SlopeStabilityResultsFoSContourAvailable = true;
                    else
                        SlopeStabilityResultsFoSContourAvailable = false;

                    // Slice forces are offered whenever valid results exist, regardless of method.
                    SlopeStabilitySliceForcesAvailable = true;

                    // Xi slice forces are offered only for the Morgenstern–Price method.
                    if (_stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE)
                        SlopeStabilitySliceXiForcesAvailable = true;
                    else
                        SlopeStabilitySliceXiForcesAvailable = false;
                }
            }
        }


        /// <summary>
        /// Unchecks the boundary-condition, seepage-overlay and slope-stability-condition
        /// checkboxes. Each block then copies the new unchecked state into the matching
        /// ApplicationService flag, but writes only when the stored value differs from the
        /// checkbox, so flags that are already false are left alone.
        /// </summary>
        private void DontShowConditions()
        {
            if (View != null)
            {
                // Setting the checkbox first means the comparison below reads false from the view
                // rather than the old state.
                View.ShowBoundaryConditions.IsChecked = false;
                if (ApplicationService.ShowBoundaryConditions != View.ShowBoundaryConditions.IsChecked.Value)
                    ApplicationService.ShowBoundaryConditions = View.ShowBoundaryConditions.IsChecked.Value;
            }

            if (View != null)
            {
                View.ShowArrows.IsChecked = false;
                if (ApplicationService.ShowSeepageArrows != View.ShowArrows.IsChecked.Value)
                    ApplicationService.ShowSeepageArrows = View.ShowArrows.IsChecked.Value;

            }

            if (View != null)
            {
                View.ShowContourPressures.IsChecked = false;
                if (ApplicationService.ShowSeepageContourPressures != View.ShowContourPressures.IsChecked.Value)
                    ApplicationService.ShowSeepageContourPressures = View.ShowContourPressures.IsChecked.Value;
            }

            if (View != null)
            {
                View.ShowIsoExcessPressures.IsChecked = false;
                if (ApplicationService.ShowSeepageIsoExcessPressures != View.ShowIsoExcessPressures.IsChecked.Value)
                    ApplicationService.ShowSeepageIsoExcessPressures = View.ShowIsoExcessPressures.IsChecked.Value;
            }

            if (View != null)
            {
                View.ShowIsoTotalPressures.IsChecked = false;
                if (ApplicationService.ShowSeepageIsoTotalPressures != View.ShowIsoTotalPressures.IsChecked.Value)
                    ApplicationService.ShowSeepageIsoTotalPressures = View.ShowIsoTotalPressures.IsChecked.Value;
            }

            if (View != null)
            {
                View.SlopeStabilityShowConditions.IsChecked = false;
                if (ApplicationService.ShowSlopeStabilityConditions != View.SlopeStabilityShowConditions.IsChecked.Value)
                    ApplicationService.ShowSlopeStabilityConditions = View.SlopeStabilityShowConditions.IsChecked.Value;
            }
        }

        /// <summary>
        /// Exposes the remembered result selection stored on ApplicationService rather than on this
        /// view model, so the remembered state goes with the application service rather than with
        /// this view model.
        /// </summary>
        public RememberResults RememberedResults
        {
            get
            {
                // Created on first read, so callers of the getter never receive null, even after
                // the setter has stored null.
                if (ApplicationService.MenuRememberResults == null)
                {
                    ApplicationService.MenuRememberResults = new RememberResults();
                }

                return ApplicationService.MenuRememberResults;
            }
            // Assigning null is allowed; the next read then replaces it with a fresh
            // RememberResults.
            set
            {
                ApplicationService.MenuRememberResults = value;
            }
        }

        /// <summary>
        /// Metoda na zapamatovani vsech zaskrtnutych prvku ve vyberu vypoctu
        /// </summary>
        private void RememberResultOptions()
        {
            // Each option below is only ever set to true when its checkbox is ticked; an unticked
            // box leaves the remembered value untouched. Repeated calls therefore accumulate
            // ticks. For example, moment ticked on the first call and unticked on the second still
            // leaves it remembered as true.
            if (View != null)
            {
                //Analyza
                if (View.ShowResultBeamMoment.IsChecked.Value)
                    RememberedResults._viewShowResultBeamMoment = View.ShowResultBeamMoment.IsChecked.Value;

                // The same set-only-when-ticked rule holds for every analysis, verification and
                // seepage option in the blocks that follow.
                if (View.ShowResultBeamShear.IsChecked.Value)
                    RememberedResults._viewShowResultBeamShear = View.ShowResultBeamShear.IsChecked.Value;

                if (View.ShowResultBeamHoopForce.IsChecked.Value)
                    RememberedResults._viewShowResultBeamHoopForce = View.ShowResultBeamHoopForce.IsChecked.Value;

                if (View.ShowResultSlabMoment.IsChecked.Value)
                    RememberedResults._viewShowResultSlabMoment = View.ShowResultSlabMoment.IsChecked.Value;

                if (View.ShowResultSlabShear.IsChecked.Value)
                    RememberedResults._viewShowResultSlabShear = View.ShowResultSlabShear.IsChecked.Value;

                if (View.ShowResultDisplacement.IsChecked.Value)
                    RememberedResults._viewShowResultDisplacement = View.ShowResultDisplacement.IsChecked.Value;

                if (View.ShowResultOneLegMoment.IsChecked.Value)
                    RememberedResults._viewShowResultOneLegMoment = View.ShowResultOneLegMoment.IsChecked.Value;

                if (View.ShowResultOneLegShear.IsChecked.Value)
                    RememberedResults._viewShowResultOneLegShear = View.ShowResultOneLegShear.IsChecked.Value;

                if (View.ShowResultAxialLeftLeg.IsChecked.Value)
                    RememberedResults._viewShowResultAxialLeftLeg = View.ShowResultAxialLeftLeg.IsChecked.Value;

                if (View.ShowResultAxialRightLeg.IsChecked.Value)
                    RememberedResults._viewShowResultAxialRightLeg = View.ShowResultAxialRightLeg.IsChecked.Value;

                if (View.ShowResultCwallMoment.IsChecked.Value)
                    RememberedResults._viewShowResultCwallMoment = View.ShowResultCwallMoment.IsChecked.Value;

                if (View.ShowResultJointUnitShearForce.IsChecked.Value)
                    RememberedResults._viewShowResultJointUnitShearForce = View.ShowResultJointUnitShearForce.IsChecked.Value;

                if (View.ShowResultJointPlasticDeformation.IsChecked.Value)
                    RememberedResults._viewShowResultJointPlasticDeformation = View.ShowResultJointPlasticDeformation.IsChecked.Value;

                //Verifikace
                if (View.ShowResultCaverCapacity.IsChecked.Value)
                    RememberedResults._viewShowResultCaverCapacity = View.ShowResultCaverCapacity.IsChecked.Value;
                if (View.ShowResultStlwCapacity.IsChecked.Value)
                    RememberedResults._viewShowResultStlwCapacity = View.ShowResultStlwCapacity.IsChecked.Value;

                //seepage
                if (View.ShowResultSoilGradient.IsChecked.Value)
                    RememberedResults._viewShowResultSoilGradient = View.ShowResultSoilGradient.IsChecked.Value;
                if (View.ShowResultSoilPore.IsChecked.Value)
                    RememberedResults._viewShowResultSoilPore = View.ShowResultSoilPore.IsChecked.Value;
                if (View.ShowResultSoilSigmah.IsChecked)
                    RememberedResults._viewShowResultSoilSigmah = View.ShowResultSoilSigmah.IsChecked;
                if (View.ShowResultSoilSigmav.IsChecked)
                    RememberedResults._viewShowResultSoilSigmav = View.ShowResultSoilSigmav.IsChecked;
                if (View.ShowResultSoilUstar.IsChecked.Value)
                    RememberedResults._viewShowResultSoilUstar = View.ShowResultSoilUstar.IsChecked.Value;
                if (View.ShowResultSoilSuA.IsChecked.Value)
                    RememberedResults._viewShowResultSoilSuA = View.ShowResultSoilSuA.IsChecked.Value;
                if (View.ShowResultSoilSuP.IsChecked.Value)
                    RememberedResults._viewShowResultSoilSuP = View.ShowResultSoilSuP.IsChecked.Value;
                if (View.ShowResultSoilAppcoheA.IsChecked.Value)
                    RememberedResults._viewShowResultSoilAppcoheA = View.ShowResultSoilAppcoheA.IsChecked.Value;
                if (View.ShowResultSoilAppcoheP.IsChecked.Value)
                    RememberedResults._viewShowResultSoilAppcoheP = View.ShowResultSoilAppcoheP.IsChecked.Value;
                if (View.ShowResultSoilZtau.IsChecked.Value)
                    RememberedResults._viewShowResultSoilZtau = View.ShowResultSoilZtau.IsChecked.Value;

                if (View.ShowResultSoilEvc.IsChecked.Value)
                    RememberedResults._viewShowResultSoilEur = View.ShowResultSoilEvc.IsChecked.Value;
                if (View.ShowResultSoilEur.IsChecked.Value)
                    RememberedResults._viewShowResultSoilEur = View.ShowResultSoilEur.IsChecked.Value;
                if (View.ShowResultSoilKvc.IsChecked.Value)
                    RememberedResults._viewShowResultSoilKur = View.ShowResultSoilKvc.IsChecked.Value;
                if (View.ShowResultSoilKur.IsChecked.Value)
                    RememberedResults._viewShowResultSoilKur = View.ShowResultSoilKur.IsChecked.Value;
                if (View.ShowResultSoilPeq.IsChecked.Value)
                    RememberedResults._viewShowResultSoilPeq = View.ShowResultSoilPeq.IsChecked.Value;
                if (View.ShowResultSoilEu.IsChecked.Value)
                    RememberedResults._viewShowResultSoilEu = View.ShowResultSoilEu.IsChecked.Value;
                if (View.ShowResultSoilKu.IsChecked.Value)
                    RememberedResults._viewShowResultSoilKu = View.ShowResultSoilKu.IsChecked.Value;
                if (View.ShowResultWire.IsChecked.Value)
                    RememberedResults._viewShowResultWire = View.ShowResultWire.IsChecked.Value;
                if (View.ShowResultThrustSummary.IsChecked.Value)
                    RememberedResults._viewShowResultThrustSummary = View.ShowResultThrustSummary.IsChecked.Value;

                if (View.ShowSurfaceSettlementEvalBooneWestland.IsChecked.Value)
                    RememberedResults._viewShowSurfaceSettlementEvalBooneWestland = View.ShowSurfaceSettlementEvalBooneWestland.IsChecked.Value;
                if (View.ShowSurfaceSettlementEvalKJHH.IsChecked.Value)
                    RememberedResults._viewShowSurfaceSettlementEvalKJHH = View.ShowSurfaceSettlementEvalKJHH.IsChecked.Value;
                if (View.ShowSurfaceSettlementEvalpplus.IsChecked.Value)
                    RememberedResults._viewShowSurfaceSettlementEvalpplus = View.ShowSurfaceSettlementEvalpplus.IsChecked.Value;

                // Obalova krivka
                RememberedResults._viewShowResultEnvelope = ApplicationService.ShowResultEnvelope;

                //Prutovy prvek
                RememberedResults._viewShowResultTSFMoment = View.ShowResultTSFMoment.IsChecked.Value || RememberedResults._viewShowResultTSFMoment;
                // These OR expressions behave like the if-blocks above: a ticked box sets the
                // flag, and an unticked box keeps the earlier remembered value.
                RememberedResults._viewShowResultTSFShear = View.ShowResultTSFShear.IsChecked.Value || RememberedResults._viewShowResultTSFShear;
                RememberedResults._viewShowResultCrackWidth = View.ShowResultCrackWidth.IsChecked.Value || RememberedResults._viewShowResultCrackWidth;
                RememberedResults._viewShowResultTSFConcrete = View.ShowResultTSFConcrete.IsChecked.Value || RememberedResults._viewShowResultTSFConcrete;
                RememberedResults._viewShowResultTSFRebar = View.ShowResultTSFRebar.IsChecked.Value || RememberedResults._viewShowResultTSFRebar;
                RememberedResults._viewShowResultRatioMoment = View.ShowResultRatioMoment.IsChecked.Value || RememberedResults._viewShowResultRatioMoment;
                RememberedResults._viewShowResultRatioShear = View.ShowResultRatioShear.IsChecked.Value || RememberedResults._viewShowResultRatioShear;
                RememberedResults._viewShowSpanBucklingResultRatio = View.ShowSpanBucklingResultRatio.IsChecked.Value || RememberedResults._viewShowSpanBucklingResultRatio;
                RememberedResults._viewShowSpanLateralBucklingResultRatio = View.ShowSpanLateralBucklingResultRatio.IsChecked.Value || RememberedResults._viewShowSpanLateralBucklingResultRatio;

                // Like the other options, the reference-stage and previous-stage flags are only
                // set, never cleared here.
                if (View.chkRefStage.IsChecked.Value)
                    RememberedResults.ShowIncrementalResults = View.chkRefStage.IsChecked.Value;
                if (View.chkPreviousStage.IsChecked.Value)
                    RememberedResults.ShowPreviousStage = View.chkPreviousStage.IsChecked.Value;
                // The reference stage id is stored only when the combo box has a selection, so an
                // empty combo box leaves the previously remembered id in place.
                if (View.cmbRefStage.SelectedItem != null)
                {
                    RememberedResults.SelectedReferenceStageId = (View.cmbRefStage.SelectedItem as Stage).Id;
                }

            }
        }
    }
}
