/*
 * Restores the result display options of the menu's contextual tab from the snapshot held in
 * RememberedResults. For each option, the saved value is first placed on the matching toggle of
 * the View. The toggle's state is then copied into the shared settings on
 * ServiceLocator.ApplicationService, so button and setting finish equal. Verification toggles are
 * touched only when a design assumption and a design section exist and the verification service
 * reports valid results for them. The static IsLoadingProject flag on StageViewModel is held at
 * true for the whole restore and put back afterwards. A redraw request goes out over
 * WeakReferenceMessenger only after everything has been applied.
 */
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Util;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;

namespace ParatiePlus.UI.ViewModel
{

    public partial class MenuViewModel : MvvmlightCompatViewModel
    {

        // MENU CONTEXTUAL TAB

        // for view options on contextual tab de facto it is more correct to talk about model options
        private void RestoreResultOptions(bool notify = true)
        {

            // Copies every saved result toggle from RememberedResults onto its ribbon button and then onto
            // ApplicationService. Without a View, nothing is restored, the application settings
            // stay as they were, and no redraw is requested even when notify is true.
            if (View != null)
            {
                // The previous flag value is kept rather than assumed false. If this runs while an
                // outer operation has already set the flag to true, the old value true is what
                // gets put back at the end, so the outer operation's state survives.
                bool oldLoadingProjectValue = ParatiePlus.Drawing.ViewModel.StageViewModel.IsLoadingProject;
                // The flag is static, so it is shared with every StageViewModel. It stays true
                // from here until just before the redraw notification, covering every setting
                // written in between.
                ParatiePlus.Drawing.ViewModel.StageViewModel.IsLoadingProject = true;

                // Each block follows the same two steps. First the saved value goes onto the
                // toggle. Then the toggle is read back, not the saved field, to decide the
                // setting, so the setting mirrors what the button shows.
                View.ShowResultBeamMoment.IsChecked = RememberedResults._viewShowResultBeamMoment;
                // The setter is called only when the values differ, so a setting that already
                // matches is left untouched. For example, saved true with the setting already true
                // writes nothing to ApplicationService.
                if (ServiceLocator.ApplicationService.ShowResultBeamMoment != (bool)View.ShowResultBeamMoment.IsChecked)
                {
                    // The value just placed on the toggle is read back through a (bool) cast
                    // before it is assigned to the setting.
                    ServiceLocator.ApplicationService.ShowResultBeamMoment = (bool)View.ShowResultBeamMoment.IsChecked;
                }

                View.ShowResultBeamShear.IsChecked = RememberedResults._viewShowResultBeamShear;
                if (ServiceLocator.ApplicationService.ShowResultBeamShear != (bool)View.ShowResultBeamShear.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultBeamShear = (bool)View.ShowResultBeamShear.IsChecked;
                }

                View.ShowResultBeamHoopForce.IsChecked = RememberedResults._viewShowResultBeamHoopForce;
                if (ServiceLocator.ApplicationService.ShowResultBeamHoopForce != (bool)View.ShowResultBeamHoopForce.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultBeamHoopForce = (bool)View.ShowResultBeamHoopForce.IsChecked;
                }

                // Slab moment and shear follow the beam group with the same pattern. Each block
                // shown reads only its own saved field and writes only its own setting.
                View.ShowResultSlabMoment.IsChecked = RememberedResults._viewShowResultSlabMoment;
                if (ServiceLocator.ApplicationService.ShowResultSlabMoment != (bool)View.ShowResultSlabMoment.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSlabMoment = (bool)View.ShowResultSlabMoment.IsChecked;
                }

                View.ShowResultSlabShear.IsChecked = RememberedResults._viewShowResultSlabShear;
                if (ServiceLocator.ApplicationService.ShowResultSlabShear != (bool)View.ShowResultSlabShear.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSlabShear = (bool)View.ShowResultSlabShear.IsChecked;
                }

                View.ShowResultDisplacement.IsChecked = RememberedResults._viewShowResultDisplacement;
                // The toggle named ShowResultDisplacement drives the setting named
                // ShowResultYDisplacement. The Z component has its own toggle and setting in the
                // next block, so the two are restored independently.
                if (ServiceLocator.ApplicationService.ShowResultYDisplacement != (bool)View.ShowResultDisplacement.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultYDisplacement = (bool)View.ShowResultDisplacement.IsChecked;
                }

                View.ShowResultZDisplacement.IsChecked = RememberedResults._viewShowResultZDisplacement;
                if (ServiceLocator.ApplicationService.ShowResultZDisplacement != (bool)View.ShowResultZDisplacement.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultZDisplacement = (bool)View.ShowResultZDisplacement.IsChecked;
                }

                View.ShowResultOneLegMoment.IsChecked = RememberedResults._viewShowResultOneLegMoment;
                if (ServiceLocator.ApplicationService.ShowResultOneLegMoment != (bool)View.ShowResultOneLegMoment.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultOneLegMoment = (bool)View.ShowResultOneLegMoment.IsChecked;
                }

                View.ShowResultOneLegShear.IsChecked = RememberedResults._viewShowResultOneLegShear;
                if (ServiceLocator.ApplicationService.ShowResultOneLegShear != (bool)View.ShowResultOneLegShear.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultOneLegShear = (bool)View.ShowResultOneLegShear.IsChecked;
                }

                // Left and right axial leg are separate toggles with separate settings, each
                // restored from its own saved field.
                View.ShowResultAxialLeftLeg.IsChecked = RememberedResults._viewShowResultAxialLeftLeg;
                if (ServiceLocator.ApplicationService.ShowResultAxialLeftLeg != (bool)View.ShowResultAxialLeftLeg.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultAxialLeftLeg = (bool)View.ShowResultAxialLeftLeg.IsChecked;
                }

                View.ShowResultAxialRightLeg.IsChecked = RememberedResults._viewShowResultAxialRightLeg;
                if (ServiceLocator.ApplicationService.ShowResultAxialRightLeg != (bool)View.ShowResultAxialRightLeg.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultAxialRightLeg = (bool)View.ShowResultAxialRightLeg.IsChecked;
                }

                View.ShowResultCwallMoment.IsChecked = RememberedResults._viewShowResultCwallMoment;
                if (ServiceLocator.ApplicationService.ShowResultCwallMoment != (bool)View.ShowResultCwallMoment.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultCwallMoment = (bool)View.ShowResultCwallMoment.IsChecked;
                }

                // Joint unit shear force and joint plastic deformation use the plain pattern, with
                // the (bool) cast in both the comparison and the assignment.
                View.ShowResultJointUnitShearForce.IsChecked = RememberedResults._viewShowResultJointUnitShearForce;
                if (ServiceLocator.ApplicationService.ShowResultJointUnitShearForce != (bool)View.ShowResultJointUnitShearForce.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultJointUnitShearForce = (bool)View.ShowResultJointUnitShearForce.IsChecked;
                }

                View.ShowResultJointPlasticDeformation.IsChecked = RememberedResults._viewShowResultJointPlasticDeformation;
                if (ServiceLocator.ApplicationService.ShowResultJointPlasticDeformation != (bool)View.ShowResultJointPlasticDeformation.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultJointPlasticDeformation = (bool)View.ShowResultJointPlasticDeformation.IsChecked;
                }

                View.ShowResultCaverCapacity.IsChecked = RememberedResults._viewShowResultCaverCapacity;
                // Unlike most blocks, this comparison uses IsChecked without the (bool) cast,
                // while the assignment inside still casts it.
                if (ServiceLocator.ApplicationService.ShowResultCaverCapacity != View.ShowResultCaverCapacity.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultCaverCapacity = (bool)View.ShowResultCaverCapacity.IsChecked;
                }

                View.ShowResultStlwCapacity.IsChecked = RememberedResults._viewShowResultStlwCapacity;
                // The toggle ShowResultStlwCapacity feeds the setting
                // ShowResultSteelworldCapacity, so a search for one name will not find the other.
                // As in the block above, only the assignment casts.
                if (ServiceLocator.ApplicationService.ShowResultSteelworldCapacity != View.ShowResultStlwCapacity.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSteelworldCapacity = (bool)View.ShowResultStlwCapacity.IsChecked;
                }

                // Soil result toggles from here through the appcohe pair use the plain pattern.
                // Sigmah and Sigmav, in the middle, are the exceptions.
                View.ShowResultSoilGradient.IsChecked = RememberedResults._viewShowResultSoilGradient;
                if (ServiceLocator.ApplicationService.ShowResultSoilGradient != (bool)View.ShowResultSoilGradient.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilGradient = (bool)View.ShowResultSoilGradient.IsChecked;
                }

                View.ShowResultSoilPore.IsChecked = RememberedResults._viewShowResultSoilPore;
                if (ServiceLocator.ApplicationService.ShowResultSoilPore != (bool)View.ShowResultSoilPore.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilPore = (bool)View.ShowResultSoilPore.IsChecked;
                }

                View.ShowResultSoilSigmah.IsChecked = RememberedResults._viewShowResultSoilSigmah;
                // Here neither the comparison nor the assignment casts IsChecked, so the setting
                // takes the toggle value exactly as the toggle exposes it. The Sigmav block that
                // follows does the same.
                if (ServiceLocator.ApplicationService.ShowResultSoilSigmah != View.ShowResultSoilSigmah.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilSigmah = View.ShowResultSoilSigmah.IsChecked;
                }

                View.ShowResultSoilSigmav.IsChecked = RememberedResults._viewShowResultSoilSigmav;
                if (ServiceLocator.ApplicationService.ShowResultSoilSigmav != View.ShowResultSoilSigmav.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilSigmav = View.ShowResultSoilSigmav.IsChecked;
                }

                View.ShowResultSoilUstar.IsChecked = RememberedResults._viewShowResultSoilUstar;
                if (ServiceLocator.ApplicationService.ShowResultSoilUstar != (bool)View.ShowResultSoilUstar.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilUstar = (bool)View.ShowResultSoilUstar.IsChecked;
                }

                View.ShowResultSoilSuA.IsChecked = RememberedResults._viewShowResultSoilSuA;
                if (ServiceLocator.ApplicationService.ShowResultSoilSuA != (bool)View.ShowResultSoilSuA.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilSuA = (bool)View.ShowResultSoilSuA.IsChecked;
                }

                View.ShowResultSoilSuP.IsChecked = RememberedResults._viewShowResultSoilSuP;
                if (ServiceLocator.ApplicationService.ShowResultSoilSuP != (bool)View.ShowResultSoilSuP.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilSuP = (bool)View.ShowResultSoilSuP.IsChecked;
                }

                View.ShowResultSoilAppcoheA.IsChecked = RememberedResults._viewShowResultSoilAppcoheA;
                if (ServiceLocator.ApplicationService.ShowResultSoilAppcoheA != (bool)View.ShowResultSoilAppcoheA.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilAppcoheA = (bool)View.ShowResultSoilAppcoheA.IsChecked;
                }

                View.ShowResultSoilAppcoheP.IsChecked = RememberedResults._viewShowResultSoilAppcoheP;
                if (ServiceLocator.ApplicationService.ShowResultSoilAppcoheP != (bool)View.ShowResultSoilAppcoheP.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilAppcoheP = (bool)View.ShowResultSoilAppcoheP.IsChecked;
                }

                // The wire and thrust summary toggles sit outside the verification checks further
                // down. They are restored whenever a View exists, even with no design section set.
                View.ShowResultWire.IsChecked = RememberedResults._viewShowResultWire;
                if (ServiceLocator.ApplicationService.ShowResultWire != (bool)View.ShowResultWire.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultWire = (bool)View.ShowResultWire.IsChecked;
                }

                View.ShowResultThrustSummary.IsChecked = RememberedResults._viewShowResultThrustSummary;
                if (ServiceLocator.ApplicationService.ShowResultThrustSummary != (bool)View.ShowResultThrustSummary.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultThrustSummary = (bool)View.ShowResultThrustSummary.IsChecked;
                }


                // surface settlement
                View.ShowSurfaceSettlementEvalBooneWestland.IsChecked = RememberedResults._viewShowSurfaceSettlementEvalBooneWestland;
                // Each of the three surface settlement toggles pairs with a setting whose name
                // differs from the toggle's. ShowSurfaceSettlementEval on the toggle becomes
                // ShowResultSettlement on the setting, and pplus on the toggle becomes PPLUS on
                // the setting.
                if (ServiceLocator.ApplicationService.ShowResultSettlementBooneWestland != (bool)View.ShowSurfaceSettlementEvalBooneWestland.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSettlementBooneWestland = (bool)View.ShowSurfaceSettlementEvalBooneWestland.IsChecked;
                }
                View.ShowSurfaceSettlementEvalKJHH.IsChecked = RememberedResults._viewShowSurfaceSettlementEvalKJHH;
                if (ServiceLocator.ApplicationService.ShowResultSettlementKJHH != (bool)View.ShowSurfaceSettlementEvalKJHH.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSettlementKJHH = (bool)View.ShowSurfaceSettlementEvalKJHH.IsChecked;
                }
                View.ShowSurfaceSettlementEvalpplus.IsChecked = RememberedResults._viewShowSurfaceSettlementEvalpplus;
                if (ServiceLocator.ApplicationService.ShowResultSettlementPPLUS != (bool)View.ShowSurfaceSettlementEvalpplus.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSettlementPPLUS = (bool)View.ShowSurfaceSettlementEvalpplus.IsChecked;
                }



                // The soil parameter toggles from here to Peq are also restored unconditionally,
                // independent of design assumption or section, like every block above the
                // verification part.
                View.ShowResultSoilEvc.IsChecked = RememberedResults._viewShowResultSoilEvc;
                if (ServiceLocator.ApplicationService.ShowResultSoilEvc != (bool)View.ShowResultSoilEvc.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilEvc = (bool)View.ShowResultSoilEvc.IsChecked;
                }

                View.ShowResultSoilEur.IsChecked = RememberedResults._viewShowResultSoilEur;
                if (ServiceLocator.ApplicationService.ShowResultSoilEur != (bool)View.ShowResultSoilEur.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilEur = (bool)View.ShowResultSoilEur.IsChecked;
                }

                View.ShowResultSoilKvc.IsChecked = RememberedResults._viewShowResultSoilKvc;
                if (ServiceLocator.ApplicationService.ShowResultSoilKvc != (bool)View.ShowResultSoilKvc.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilKvc = (bool)View.ShowResultSoilKvc.IsChecked;
                }

                View.ShowResultSoilKur.IsChecked = RememberedResults._viewShowResultSoilKur;
                if (ServiceLocator.ApplicationService.ShowResultSoilKur != (bool)View.ShowResultSoilKur.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilKur = (bool)View.ShowResultSoilKur.IsChecked;
                }

                View.ShowResultSoilEu.IsChecked = RememberedResults._viewShowResultSoilEu;
                if (ServiceLocator.ApplicationService.ShowResultSoilEu != (bool)View.ShowResultSoilEu.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilEu = (bool)View.ShowResultSoilEu.IsChecked;
                }

                View.ShowResultSoilKu.IsChecked = RememberedResults._viewShowResultSoilKu;
                if (ServiceLocator.ApplicationService.ShowResultSoilKu != (bool)View.ShowResultSoilKu.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilKu = (bool)View.ShowResultSoilKu.IsChecked;
                }

                View.ShowResultSoilPeq.IsChecked = RememberedResults._viewShowResultSoilPeq;
                if (ServiceLocator.ApplicationService.ShowResultSoilPeq != (bool)View.ShowResultSoilPeq.IsChecked)
                {
                    ServiceLocator.ApplicationService.ShowResultSoilPeq = (bool)View.ShowResultSoilPeq.IsChecked;
                }

                // The envelope msut be shown always to permit showing unique values after exculusions
                ServiceLocator.ApplicationService.ShowResultEnvelope = RememberedResults._viewShowResultEnvelope;


                // VERIFICATIONS
                var designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                // Both the current design assumption and _designSection must be non-null before
                // the verification service is asked anything. If either is missing, the
                // verification toggles and their settings keep the values they had before this
                // call, even when RememberedResults holds different ones.
                if
                (
                    designAssumption != null
                    && _designSection != null
                )
                {
                    // The TSF and crack width toggles are restored only when the service reports
                    // valid Caver results for this section and assumption. Otherwise those toggles
                    // and settings are left as they were.
                    if (ServiceLocator.VerificationService.AreValidCaverVerificationResultsPresent(_designSection, designAssumption))
                    {
                        // Inside this branch every toggle is written from RememberedResults,
                        // including false values. A toggle that was checked is therefore cleared
                        // when the saved state has it off.
                        View.ShowResultTSFMoment.IsChecked = RememberedResults._viewShowResultTSFMoment;
                        if (ServiceLocator.ApplicationService.ShowResultTSFMoment != (bool)View.ShowResultTSFMoment.IsChecked)
                        {
                            ServiceLocator.ApplicationService.ShowResultTSFMoment = (bool)View.ShowResultTSFMoment.IsChecked;
                        }

                        View.ShowResultTSFShear.IsChecked = RememberedResults._viewShowResultTSFShear;
                        if (ServiceLocator.ApplicationService.ShowResultTSFShear != (bool)View.ShowResultTSFShear.IsChecked)
                        {
                            ServiceLocator.ApplicationService.ShowResultTSFShear = (bool)View.ShowResultTSFShear.IsChecked;
                        }

                        View.ShowResultCrackWidth.IsChecked = RememberedResults._viewShowResultCrackWidth;
                        if (ServiceLocator.ApplicationService.ShowResultCrackWidth != (bool)View.ShowResultCrackWidth.IsChecked)
                        {
                            ServiceLocator.ApplicationService.ShowResultCrackWidth = (bool)View.ShowResultCrackWidth.IsChecked;
                        }

                        View.ShowResultTSFConcrete.IsChecked = RememberedResults._viewShowResultTSFConcrete;
                        if (ServiceLocator.ApplicationService.ShowResultTSFConcrete != (bool)View.ShowResultTSFConcrete.IsChecked)
                        {
                            ServiceLocator.ApplicationService.ShowResultTSFConcrete = (bool)View.ShowResultTSFConcrete.IsChecked;
                        }

                        View.ShowResultTSFRebar.IsChecked = RememberedResults._viewShowResultTSFRebar;
                        if (ServiceLocator.ApplicationService.ShowResultTSFRebar != (bool)View.ShowResultTSFRebar.IsChecked)
                        {
                            ServiceLocator.ApplicationService.ShowResultTSFRebar = (bool)View.ShowResultTSFRebar.IsChecked;
                        }
                    }

                    // This check is independent of the Caver check above. With both kinds of
                    // results present, both groups are restored; with neither present, neither
                    // group is.
                    if (ServiceLocator.VerificationService.AreValidSteelworldVerificationResultsPresent(_designSection, designAssumption))
                    {
                        View.ShowResultRatioMoment.IsChecked = RememberedResults._viewShowResultRatioMoment;
                        if (ServiceLocator.ApplicationService.ShowResultRatioMoment != (bool)View.ShowResultRatioMoment.IsChecked)
                        {
                            ServiceLocator.ApplicationService.ShowResultRatioMoment = (bool)View.ShowResultRatioMoment.IsChecked;
                        }

                        View.ShowResultRatioShear.IsChecked = RememberedResults._viewShowResultRatioShear;
                        if (ServiceLocator.ApplicationService.ShowResultRatioShear != (bool)View.ShowResultRatioShear.IsChecked)
                        {
                            ServiceLocator.ApplicationService.ShowResultRatioShear = (bool)View.ShowResultRatioShear.IsChecked;
                        }

                        View.ShowSpanBucklingResultRatio.IsChecked = RememberedResults._viewShowSpanBucklingResultRatio;
                        // The span buckling toggle writes to a setting whose name ends in
                        // RatioSum. The lateral buckling block below uses the same pairing.
                        if (ServiceLocator.ApplicationService.ShowSpanBucklingResultRatioSum != (bool)View.ShowSpanBucklingResultRatio.IsChecked)
                        {
                            ServiceLocator.ApplicationService.ShowSpanBucklingResultRatioSum = (bool)View.ShowSpanBucklingResultRatio.IsChecked;
                        }

                        View.ShowSpanLateralBucklingResultRatio.IsChecked = RememberedResults._viewShowSpanLateralBucklingResultRatio;
                        if (ServiceLocator.ApplicationService.ShowSpanLateralBucklingResultRatioSum != (bool)View.ShowSpanLateralBucklingResultRatio.IsChecked)
                        {
                            ServiceLocator.ApplicationService.ShowSpanLateralBucklingResultRatioSum = (bool)View.ShowSpanLateralBucklingResultRatio.IsChecked;
                        }
                    }
                }

                // The view model property is brought in line with RememberedResults first. The next check then
                // pushes that same value to ApplicationService, so the two always end up equal.
                if (IncrementalResults != RememberedResults.ShowIncrementalResults)
                {
                    IncrementalResults = RememberedResults.ShowIncrementalResults;
                }
                // This runs even when RememberedResults matched already, because ApplicationService may differ
                // from the view model.
                if (ServiceLocator.ApplicationService.ShowIncrementalResults != IncrementalResults)
                {
                    ServiceLocator.ApplicationService.ShowIncrementalResults = IncrementalResults;
                }
                // Previous stage follows the same two-step order as incremental results. First the
                // view model property is taken from RememberedResults, then ApplicationService is
                // taken from the property.
                if (PreviousStage != RememberedResults.ShowPreviousStage)
                {
                    PreviousStage = RememberedResults.ShowPreviousStage;
                }
                if (ServiceLocator.ApplicationService.ShowPreviousStage != PreviousStage)
                {
                    ServiceLocator.ApplicationService.ShowPreviousStage = PreviousStage;
                }
                // The null test comes first so that Id is never read on a missing stage. The
                // lookup runs only when there is no reference stage yet or when its Id differs
                // from the saved SelectedReferenceStageId.
                if (ReferenceStage == null || ReferenceStage.Id != RememberedResults.SelectedReferenceStageId)
                {
                    // The lookup may give back null, which the next check handles.
                    ReferenceStage = ServiceLocator.MainModelService.GetStageById(RememberedResults.SelectedReferenceStageId);
                    // As a fallback with a current stage available, the first entry of that
                    // stage's parent StageList becomes the reference stage. Without a current
                    // stage, ReferenceStage stays null, and that null is passed on to
                    // ApplicationService below.
                    if (ReferenceStage == null && ServiceLocator.ApplicationService.CurrentStage != null)
                    {
                        // Index 0 is read directly, so this relies on the parent's StageList
                        // holding at least one stage.
                        ReferenceStage = ServiceLocator.ApplicationService.CurrentStage.Parent.StageList[0];
                    }
                }
                // This runs even when the lookup above was skipped. A reference stage on
                // ApplicationService that differs from the view model's is therefore still brought
                // in line.
                if (ServiceLocator.ApplicationService.SelectedReferenceStage != ReferenceStage)
                {
                    ServiceLocator.ApplicationService.SelectedReferenceStage = ReferenceStage;
                }

                // The flag is put back before the redraw is sent, so recipients of the message
                // handle it with the flag at its previous value rather than at the forced true.
                ParatiePlus.Drawing.ViewModel.StageViewModel.IsLoadingProject = oldLoadingProjectValue;

                // With notify false, all state is restored without any message, and the caller is
                // left to request any redraw it needs.
                if (notify)
                {
                    // Only the request type is passed to the constructor; none of the restored
                    // values are handed to it here.
                    UserRequestTO userRequest = new UserRequestTO(UserRequestTypeEnum.REDRAW_VIEW);

                    // The log line is written before sending, so it appears ahead of any log
                    // output produced while the message is handled.
                    logger.Debug("EVENT SND - UserRequestTO (REDRAW_VIEW) - MODIFY");
                    // WeakReferenceMessenger.Default.Send delivers synchronously to every
                    // recipient registered for Event<UserRequestTO> on the default channel, so
                    // their handlers run before this method returns. The event is tagged MODIFY,
                    // and the REDRAW_VIEW request rides inside it.
                    WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(EventType.MODIFY, userRequest));
                }
            }
        }



     }





}
