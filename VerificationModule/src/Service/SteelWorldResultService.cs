/*
 * Collects the check results from a steelworld document for walls, walers and trusses, and files
 * them by element id, design assumption and stage, so that later calls can read them back as
 * depth-ordered lists, envelopes or maxima. Populate, PopulateWaler and PopulateTruss each build a
 * name from the model object and find the check element with that name. Each then picks the case
 * whose number equals the design-assumption index and copies its section records into
 * ZValueSteelWorldPair lists sorted from highest to lowest Z. The span record goes to a separate
 * span list and any error record to the error store. While reading, they feed the running trackers
 * per element and design assumption for moment and shear ratios, moment and shear capacities and
 * the span buckling sum. All stores are fields of one instance, so the populate calls must run
 * before the getters and GetEnvelope on that same instance, and waler and truss ids key the same
 * stores as wall element ids.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VerificationModule.Output;
using VerificationModule.Input;
using VerificationModule.Result;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace VerificationModule.Service
{
    public class SteelWorldResultService
    {
        /// <summary>
        /// Selector values for the envelopeType argument of GetEnvelope; any other value matches no
        /// branch there, so the envelope comes back empty.
        /// </summary>
        public const int ENVELOPE_RATIO_MOMENT = 52;
        public const int ENVELOPE_RATIO_SHEAR = 53;
        public const int ENVELOPE_MOMENT_CAPACITY = 54;
        public const int ENVELOPE_SHEAR_CAPACITY = 55;

        #region FIELDS

        /// <summary>
        /// Error records per wall, design assumption and stage; each stage entry is a list that
        /// grows by one for every populate pass that finds an error record.
        /// </summary>
        private SteelWorldError _steelWorldError;
        /// <summary>
        /// Section results per element, design assumption and stage, kept as lists sorted by
        /// descending Z. Populate treats an already set list as done, while PopulateWaler and
        /// PopulateTruss extend it.
        /// </summary>
        private SteelWorldResult _steelWorldResult;
        /// <summary>
        /// Running maxima per element and design assumption, fed through Update as values are read.
        /// These four trackers and the span tracker are read back by the GetSteelWorld...Max
        /// getters at the end of the class.
        /// </summary>
        private SteelWorldRatioMomentMax _steelWorldRatioMomentMax;
        private SteelWorldRatioShearMax _steelWorldRatioShearMax;
        private SteelWorldMomentCapacityMax _steelWorldMomentCapacityMax;
        private SteelWorldShearCapacityMax _steelWorldShearCapacityMax;
        /// <summary>
        /// Span results per element, design assumption and stage; every populate pass that meets a
        /// span record appends one entry.
        /// </summary>
        private SteelWorldSpanResult _steelWorldSpanResult;
        /// <summary>
        /// Tracker of the span BucklingSum per element and design assumption, fed with the value
        /// that remains after the left or right choice for combined walls.
        /// </summary>
        private SteelWorldSpanRatioMax _steelWorldSpanRatioMax;

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Creates every store up front, so a getter called before any populate call never meets a
        /// null field.
        /// </summary>
        public SteelWorldResultService()
        {
            _steelWorldResult = new SteelWorldResult();
            _steelWorldError = new SteelWorldError();
            _steelWorldRatioMomentMax = new SteelWorldRatioMomentMax();
            _steelWorldRatioShearMax = new SteelWorldRatioShearMax();
            _steelWorldMomentCapacityMax = new SteelWorldMomentCapacityMax();
            _steelWorldShearCapacityMax = new SteelWorldShearCapacityMax();
            _steelWorldSpanResult = new SteelWorldSpanResult();
            _steelWorldSpanRatioMax = new SteelWorldSpanRatioMax();
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Reads the steelworld check results for each wall in paratiaList. A combined wall is
        /// looked up as two check elements, its name plus _L and its name plus _R. The left one
        /// supplies the base values, and the right one replaces them, per section and for the span,
        /// when its governing sum is larger. A wall is processed only when its case and subcase are
        /// found, on both sides for a combined wall, and its stage has no stored result list yet.
        /// </summary>
        public void Populate(steelworld steelworld, List<Paratia> paratiaList)
        {
            // A null steelworld or a null check array makes the whole call do nothing.
            if (steelworld != null && steelworld.check is not null)
            {
                foreach (Paratia paratia in paratiaList)
                {
                    // The ids key the stores, while designAssumptionIndex, not the id, is what
                    // must match the case number in the steelworld data.
                    int wallId = paratia.WallElement.Id;
                    int stageId = paratia.Stage.Id;
                    int designAssumptionId = paratia.DesignAssumptionId;
                    int designAssumptionIndex = paratia.DesignAssumptionIndex;
                    string wallName = paratia.Name;
                    // Value of a length of 1 in M_KN_S_K expressed in the current unit system;
                    // when the current system is M_KN_S_K itself the factor is 1. It scales the
                    // spacing and the capacities below.
                    float lengthFactor = (float)(UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                    // Returns 1 when the section has no applicable spacing, so the spacing
                    // division below then leaves capacities unchanged.
                    float WallSpacing = GetSectionSpacing(paratia.WallElement.GetSection(), lengthFactor);

                    // A CombinedWallElement is matched to two check elements instead of one.
                    bool isCombinedWall = false;
                    if (paratia.WallElement is CombinedWallElement)
                    {
                        isCombinedWall = true;
                    }

                    steelworldCheckElement checkElement;
                    steelworldCheckElement checkElementRight = null;
                    if (isCombinedWall)
                    {
                        // Each lookup also requires the element to hold a case numbered
                        // designAssumptionIndex; a name without such a case gives null.
                        checkElement = GetSteelWorldCheckElementByName(wallName + "_L", designAssumptionIndex, steelworld.check);
                        checkElementRight = GetSteelWorldCheckElementByName(wallName + "_R", designAssumptionIndex, steelworld.check);
                    }
                    else
                    {
                        checkElement = GetSteelWorldCheckElementByName(wallName, designAssumptionIndex, steelworld.check);
                    }

                    // Only the left element is tested here. For a combined wall the right
                    // element's cases are read next, so the check array must contain both suffixed
                    // names.
                    if (checkElement != null)
                    {
                        steelworldCheckElementCase DesignAssumptionChecksElementCase = GetSteelWorldCheckElementCaseByDesignAssumptionIndex(designAssumptionIndex, checkElement.@case);
                        steelworldCheckElementCase DesignAssumptionChecksElementCaseRight = null;
                        if (isCombinedWall)
                        {
                            // The right case is found by the same design-assumption index as the
                            // left one.
                            DesignAssumptionChecksElementCaseRight = GetSteelWorldCheckElementCaseByDesignAssumptionIndex(designAssumptionIndex, checkElementRight.@case);
                        }
                        // A missing case or subcase on the left skips the wall entirely, without
                        // even an error entry.
                        if (DesignAssumptionChecksElementCase != null && DesignAssumptionChecksElementCase.subcase != null)
                        {
                            // For a combined wall the right case and its subcase must also exist,
                            // otherwise nothing is stored for this wall.
                            if (!isCombinedWall || (isCombinedWall && DesignAssumptionChecksElementCaseRight != null && DesignAssumptionChecksElementCaseRight.subcase != null))
                            {
                                // An existing result list for this wall, design assumption and
                                // stage means it was already filled. The continue below skips
                                // only this wall; the further walls in paratiaList are still
                                // visited in this call.
                                List<ZValueSteelWorldPair>? result = _steelWorldResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
                                if (result == null)
                                {
                                    result = new List<ZValueSteelWorldPair>();
                                }
                                else
                                {
                                    // Skipped so that the results are not saved more than once.
                                    continue;
                                }
                                // At most one error is recorded per wall and pass: the left
                                // subcase's error when present, otherwise the right one's. A
                                // right-side error is therefore dropped whenever the left side
                                // also reports one.
                                if (DesignAssumptionChecksElementCase.subcase.error != null)
                                {
                                    SteelWorldErrorByWallDesignAssumptionStageElement stageElement = new SteelWorldErrorByWallDesignAssumptionStageElement();
                                    stageElement.ErrorDescription = DesignAssumptionChecksElementCase.subcase.error.descr;
                                    stageElement.ErrorNumber = DesignAssumptionChecksElementCase.subcase.error.number;
                                    // The stage's error list is created on first use and only
                                    // appended to afterwards.
                                    if (_steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result == null)
                                    {
                                        _steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = new List<SteelWorldErrorByWallDesignAssumptionStageElement>();
                                    }
                                    _steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result.Add(stageElement);
                                }
                                else if (DesignAssumptionChecksElementCaseRight != null && DesignAssumptionChecksElementCaseRight.subcase.error != null)
                                {
                                    // Same record shape as the left error, taken from the right
                                    // subcase.
                                    SteelWorldErrorByWallDesignAssumptionStageElement stageElement = new SteelWorldErrorByWallDesignAssumptionStageElement();
                                    stageElement.ErrorDescription = DesignAssumptionChecksElementCaseRight.subcase.error.descr;
                                    stageElement.ErrorNumber = DesignAssumptionChecksElementCaseRight.subcase.error.number;
                                    if (_steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result == null)
                                    {
                                        _steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = new List<SteelWorldErrorByWallDesignAssumptionStageElement>();
                                    }
                                    _steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result.Add(stageElement);
                                }
                                // Each section record becomes one ZValueSteelWorldPair. For a
                                // combined wall the right subcase's section at the same index is
                                // compared, so the right case must list its sections in the same
                                // order and at least as many as the left.
                                if (DesignAssumptionChecksElementCase.subcase.section != null)
                                {
                                    for (int i = 0; i < DesignAssumptionChecksElementCase.subcase.section.Length; i++)
                                    {
                                        steelworldCheckElementCaseSubcaseSection section = DesignAssumptionChecksElementCase.subcase.section[i];
                                        SteelWorldResultByWallDesignAssumptionStageElement stageElement = new SteelWorldResultByWallDesignAssumptionStageElement();
                                        stageElement.Report = section.report;
                                        // The depth arrives in M_KN_S_K and is converted to the
                                        // current unit system. It is then mapped from the
                                        // steelworld reference to the model quota of this wall, so
                                        // the stored Z is comparable with the model's own depths.
                                        double z = UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(section.zsez), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
                                        z = VerificationModule.Utils.VerificationUtils.GetModelQuotaFromSteelworldQuota(paratia.WallElement, z);
                                        // The sum of ratio1 is kept as Safety, and ratio5 supplies
                                        // the shear and moment ratios, which also feed the
                                        // trackers. Other record types are ignored, and a later
                                        // record of the same type overwrites an earlier one.
                                        foreach (steelworldCheckElementCaseSubcaseSectionRatio ratio in section.ratio)
                                        {
                                            if (ratio.record_type == "ratio1")
                                            {
                                                stageElement.Safety = ratio.sum;
                                            }
                                            else if (ratio.record_type == "ratio5")
                                            {
                                                stageElement.RatioShear = ratio.ratioVT;
                                                stageElement.RatioMoment = ratio.ratioNM;
                                                _steelWorldRatioShearMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.RatioShear);
                                                _steelWorldRatioMomentMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.RatioMoment);
                                            }
                                        }

                                        // The right half wins this section only when its ratio1
                                        // sum is strictly larger than the left Safety; on a tie
                                        // the left values stay. Example: left Safety 0.6 and right
                                        // ratio1 sum 0.8 set rightWallWin to true, while 0.8
                                        // against 0.8 keeps the left.
                                        bool rightWallWin = false;
                                        if (isCombinedWall)
                                        {
                                            steelworldCheckElementCaseSubcaseSection rightSection = DesignAssumptionChecksElementCaseRight.subcase.section[i];
                                            foreach (steelworldCheckElementCaseSubcaseSectionRatio ratio in rightSection.ratio)
                                            {
                                                if (ratio.record_type == "ratio1" && stageElement.Safety < ratio.sum)
                                                {
                                                    rightWallWin = true;
                                                    break;
                                                }
                                            }
                                            // The trackers already received the left ratios above.
                                            // After a switch they also receive the right ones, so
                                            // they see both halves' values for this section.
                                            if (rightWallWin)
                                            {
                                                // Reassigning section makes the capacity loop below
                                                // read the right half's capacities, so capacities
                                                // come from the half that won the comparison. The Z
                                                // stays the one computed from the left section.
                                                section = rightSection;
                                                stageElement.Report = section.report;
                                                foreach (steelworldCheckElementCaseSubcaseSectionRatio ratio in section.ratio)
                                                {
                                                    if (ratio.record_type == "ratio1")
                                                    {
                                                        stageElement.Safety = ratio.sum;
                                                    }
                                                    else if (ratio.record_type == "ratio5")
                                                    {
                                                        stageElement.RatioShear = ratio.ratioVT;
                                                        stageElement.RatioMoment = ratio.ratioNM;
                                                        _steelWorldRatioShearMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.RatioShear);
                                                        _steelWorldRatioMomentMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.RatioMoment);
                                                    }
                                                }
                                            }
                                        }

                                        // Capacities are divided by the spacing when it is
                                        // positive and then by lengthFactor, and each result feeds
                                        // its tracker. Example: My 300 with spacing 2.5 and
                                        // lengthFactor 1 gives a MomentCapacity of 120.
                                        foreach (steelworldCheckElementCaseSubcaseSectionCapacity capacity in section.capacity)
                                        {
                                            if (capacity.type == "axial_and_bending")
                                            {
                                                stageElement.MomentCapacity = capacity.My;
                                                // The check also guards against a zero spacing,
                                                // which would otherwise divide by zero.
                                                if (WallSpacing > 0)
                                                {
                                                    stageElement.MomentCapacity /= WallSpacing;
                                                }
                                                // This division always runs, so with no applicable
                                                // spacing it is the only scaling of the capacity.
                                                stageElement.MomentCapacity /= lengthFactor;
                                                _steelWorldMomentCapacityMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.MomentCapacity);
                                            }
                                            else if (capacity.type == "shear_and_torsion")
                                            {
                                                stageElement.ShearCapacity = capacity.Vz;
                                                if (WallSpacing > 0)
                                                {
                                                    stageElement.ShearCapacity /= WallSpacing;
                                                }
                                                stageElement.ShearCapacity /= lengthFactor;
                                                _steelWorldShearCapacityMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.ShearCapacity);
                                            }
                                        }
                                        // Pairs are appended in section order; the list is sorted
                                        // once, after all sections and the span are handled.
                                        var pair = new ZValueSteelWorldPair(z, stageElement);
                                        result.Add(pair);
                                    }
                                }
                                // The span record yields one span entry per pass, stored apart
                                // from the section list.
                                if (DesignAssumptionChecksElementCase.subcase.span != null)
                                {
                                    SteelWorldSpanResultByWallElementDesignAssumptionStageElement stageElement = new SteelWorldSpanResultByWallElementDesignAssumptionStageElement();
                                    steelworldCheckElementCaseSubcaseSpan span = DesignAssumptionChecksElementCase.subcase.span;
                                    stageElement.Report = span.report;

                                    // The span's start and end depths go through the same unit
                                    // conversion and quota mapping as the section depths, then are
                                    // narrowed to float.
                                    ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength zStart = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(span.zstart);
                                    ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength zEnd = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(span.zend);

                                    double? z_start = UomSystem.Convert(zStart, UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
                                    double? z_end = UomSystem.Convert(zEnd, UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
                                    stageElement.Zstart = (float)VerificationModule.Utils.VerificationUtils.GetModelQuotaFromSteelworldQuota(paratia.WallElement, z_start.Value);
                                    stageElement.Zend = (float)VerificationModule.Utils.VerificationUtils.GetModelQuotaFromSteelworldQuota(paratia.WallElement, z_end.Value);

                                    // The sum of ratio2 becomes BucklingSum and the sum of ratio3
                                    // becomes LateralBucklingSum; other record types are ignored.
                                    foreach (steelworldCheckElementCaseSubcaseSpanRatio ratio in span.ratio)
                                    {
                                        if (ratio.record_type == "ratio2")
                                        {
                                            stageElement.BucklingSum = ratio.sum;
                                        }
                                        else if (ratio.record_type == "ratio3")
                                        {
                                            stageElement.LateralBucklingSum = ratio.sum;
                                        }
                                    }
                                    // As for sections, the right span wins only when its ratio2
                                    // sum is strictly larger than the left BucklingSum, so the
                                    // right subcase must also carry a span.
                                    if (isCombinedWall)
                                    {
                                        steelworldCheckElementCaseSubcaseSpan rightSpan = DesignAssumptionChecksElementCaseRight.subcase.span;
                                        bool rightWallWin = false;
                                        foreach (steelworldCheckElementCaseSubcaseSpanRatio ratio in rightSpan.ratio)
                                        {
                                            if (ratio.record_type == "ratio2" && stageElement.BucklingSum < ratio.sum)
                                            {
                                                rightWallWin = true;
                                                break;
                                            }
                                        }
                                        if (rightWallWin)
                                        {
                                            // After a switch the report and both sums come from
                                            // the right span, while Zstart and Zend keep the left
                                            // span's values set above.
                                            stageElement.Report = rightSpan.report;
                                            foreach (steelworldCheckElementCaseSubcaseSpanRatio ratio in rightSpan.ratio)
                                            {
                                                if (ratio.record_type == "ratio2")
                                                {
                                                    stageElement.BucklingSum = ratio.sum;
                                                }
                                                else if (ratio.record_type == "ratio3")
                                                {
                                                    stageElement.LateralBucklingSum = ratio.sum;
                                                }
                                            }
                                        }
                                    }
                                    // The span list for the stage is created on first use and then
                                    // appended to.
                                    if (_steelWorldSpanResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result == null)
                                    {
                                        _steelWorldSpanResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = new List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement>();
                                    }
                                    var stageElementList = _steelWorldSpanResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
                                    // The tracker receives the BucklingSum that remains after the
                                    // combined-wall choice, not both halves' values.
                                    _steelWorldSpanRatioMax.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.BucklingSum);
                                    stageElementList.Add(stageElement);
                                }
                                // ZComparer orders from highest to lowest Z, so Z values 0, -5 and
                                // -2 are stored as 0, -2, -5.
                                result.Sort(ZComparer);
                                // Storing the list is what marks this wall, design assumption and
                                // stage as done for later Populate calls.
                                _steelWorldResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = result;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the section's steel spacing divided by factorLength, or exactly 1 when no
        /// spacing applies.
        /// </summary>
        public static float GetSectionSpacing(GeneralSection section,
                                                    float factorLength)
        {
            float spacing = 0;
            // Spacing is used only when it has a value and the section type is not SOLID_OR_PILES.
            // Example: a spacing of 2.5 with factor 1 returns 2.5.
            if (section.SteelSpacing.Value != null &&
                section.SectionType != WallSectionTypeEnum.SOLID_OR_PILES)
            {
                spacing = (float)section.SteelSpacing.Value.Value;
            }
            else
            {
                spacing = factorLength;
            }
            // In the fallback branch spacing equals factorLength, so this division yields 1 for
            // any nonzero factor.
            spacing = spacing / factorLength;
            return spacing;
        }

        /// <summary>
        /// Reads the steelworld results for walers, each found by a generated element name and
        /// stored under the waler's own Id as the element key. There is no combined-wall handling,
        /// no already-filled check and no quota mapping. An existing stage list is extended and
        /// resorted, depths are only unit-converted, capacities are stored as read, and span depths
        /// are stored as steelworld gives them.
        /// </summary>
        public void PopulateWaler(steelworld steelworld, List<WalerForVerification> walerList)
        {
            // A null steelworld or a null check array makes the call do nothing.
            if (steelworld != null && steelworld.check is not null)
            {
                foreach (WalerForVerification waler in walerList)
                {
                    // The waler Id is used directly as the element key in the shared stores.
                    int wallId = waler.Id;
                    int stageId = waler.Stage.Id;
                    int stageIndex = waler.StageIndex;
                    int designAssumptionId = waler.DesignAssumptionId;
                    int designAssumptionIndex = waler.DesignAssumptionIndex;

                    //Para poder recuperar no SteelWorld, foi definido o nome de elemento estrutural como WLR+Id+_S+stageindex
                    string wallName = "WLR" + waler.Id.ToString() + "_S" + stageIndex.ToString();

                    // Example: Id 7 at stage index 3 gives WLR7_S3. This lookup matches the name
                    // alone, and the case number is checked in the next step.
                    steelworldCheckElement checkElement;
                    checkElement = GetSteelWorldCheckElementByStructuralElementName(wallName, designAssumptionIndex, steelworld.check);
                    if (checkElement != null)
                    {
                        // When the found element has no case numbered designAssumptionIndex, the
                        // waler is skipped without any entry.
                        steelworldCheckElementCase DesignAssumptionChecksElementCase = GetSteelWorldCheckElementCaseByDesignAssumptionIndex(designAssumptionIndex, checkElement.@case);

                        if (DesignAssumptionChecksElementCase != null && DesignAssumptionChecksElementCase.subcase != null)
                        {
                            // An existing list is reused, so a second call for the same waler,
                            // design assumption and stage adds its sections to the earlier ones.
                            List<ZValueSteelWorldPair>? result = _steelWorldResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
                            if (result == null)
                            {
                                result = new List<ZValueSteelWorldPair>();
                            }
                            // Errors are appended to the stage's error list, which is created on
                            // first use.
                            if (DesignAssumptionChecksElementCase.subcase.error != null)
                            {
                                SteelWorldErrorByWallDesignAssumptionStageElement stageElement = new SteelWorldErrorByWallDesignAssumptionStageElement();
                                stageElement.ErrorDescription = DesignAssumptionChecksElementCase.subcase.error.descr;
                                stageElement.ErrorNumber = DesignAssumptionChecksElementCase.subcase.error.number;
                                if (_steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result == null)
                                {
                                    _steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = new List<SteelWorldErrorByWallDesignAssumptionStageElement>();
                                }
                                _steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result.Add(stageElement);
                            }
                            // Sections are walked with foreach, since there is no second half to
                            // compare by index.
                            if (DesignAssumptionChecksElementCase.subcase.section != null)
                            {
                                foreach (steelworldCheckElementCaseSubcaseSection section in DesignAssumptionChecksElementCase.subcase.section)
                                {
                                    // The depth is converted to the current unit system but not
                                    // mapped to a model quota, unlike in Populate.
                                    double? z = UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(section.zsez), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                                    SteelWorldResultByWallDesignAssumptionStageElement stageElement = new SteelWorldResultByWallDesignAssumptionStageElement();
                                    stageElement.Report = section.report;
                                    foreach (steelworldCheckElementCaseSubcaseSectionRatio ratio in section.ratio)
                                    {
                                        if (ratio.record_type == "ratio1")
                                        {
                                            stageElement.Safety = ratio.sum;
                                        }
                                        else if (ratio.record_type == "ratio5")
                                        {
                                            stageElement.RatioShear = ratio.ratioVT;
                                            stageElement.RatioMoment = ratio.ratioNM;
                                            _steelWorldRatioShearMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.RatioShear);
                                            _steelWorldRatioMomentMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.RatioMoment);
                                        }
                                    }
                                    // Capacities are copied as reported, without the spacing or
                                    // lengthFactor division used for walls, and they do not feed
                                    // the capacity trackers.
                                    foreach (steelworldCheckElementCaseSubcaseSectionCapacity capacity in section.capacity)
                                    {
                                        if (capacity.type == "axial_and_bending")
                                        {
                                            stageElement.MomentCapacity = capacity.My;
                                        }
                                        else if (capacity.type == "shear_and_torsion")
                                        {
                                            stageElement.ShearCapacity = capacity.Vz;
                                        }
                                    }
                                    // The section pairs are added in source order and ordered by
                                    // the sort below.
                                    ZValueSteelWorldPair pair = new ZValueSteelWorldPair(z.Value, stageElement);
                                    result.Add(pair);
                                }
                            }
                            // The span sums are read as in Populate.
                            if (DesignAssumptionChecksElementCase.subcase.span != null)
                            {
                                SteelWorldSpanResultByWallElementDesignAssumptionStageElement stageElement = new SteelWorldSpanResultByWallElementDesignAssumptionStageElement();
                                steelworldCheckElementCaseSubcaseSpan span = DesignAssumptionChecksElementCase.subcase.span;
                                foreach (steelworldCheckElementCaseSubcaseSpanRatio ratio in span.ratio)
                                {
                                    if (ratio.record_type == "ratio2")
                                    {
                                        stageElement.BucklingSum = ratio.sum;
                                    }
                                    else if (ratio.record_type == "ratio3")
                                    {
                                        stageElement.LateralBucklingSum = ratio.sum;
                                    }
                                }
                                // Zstart and Zend are copied as reported, with no unit conversion
                                // or quota mapping.
                                stageElement.Report = span.report;
                                stageElement.Zstart = span.zstart;
                                stageElement.Zend = span.zend;
                                if (_steelWorldSpanResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result == null)
                                {
                                    _steelWorldSpanResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = new List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement>();
                                }
                                var stageElementList = _steelWorldSpanResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
                                // The buckling-sum tracker is fed as in Populate.
                                _steelWorldSpanRatioMax.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.BucklingSum);
                                stageElementList.Add(stageElement);
                            }
                            // Sorts the whole list, entries from earlier calls included, from
                            // highest to lowest Z before storing it again.
                            result.Sort(ZComparer);
                            _steelWorldResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = result;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same flow as PopulateWaler for trusses. It differs in dividing capacities by
        /// lengthFactor and in copying the span's slenderness values.
        /// </summary>
        public void PopulateTruss(steelworld steelworld, List<TrussForVerification> trussList)
        {
            if (steelworld != null && steelworld.check is not null)
            {
                foreach (TrussForVerification truss in trussList)
                {
                    // The truss Id keys the same stores used for walls and walers.
                    int wallId = truss.Id;
                    int stageId = truss.Stage.Id;
                    int stageIndex = truss.StageIndex;
                    int designAssumptionId = truss.DesignAssumptionId;
                    int designAssumptionIndex = truss.DesignAssumptionIndex;

                    //Para poder recuperar no SteelWorld, foi definido o nome de elemento estrutural como TRS+Id+_S+stageindex
                    string wallName = "TRS" + truss.Id.ToString() + "_S" + stageIndex.ToString();

                    //Recuperando Fator UomSystem
                    float lengthFactor = (float)(UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
                    GetSectionSpacing(truss.Section, lengthFactor);

                    // Example: Id 4 at stage index 2 gives TRS4_S2. The match is on name only, and
                    // the case is checked next.
                    steelworldCheckElement checkElement;
                    checkElement = GetSteelWorldCheckElementByStructuralElementName(wallName, designAssumptionIndex, steelworld.check);
                    if (checkElement != null)
                    {
                        // A found element without a case numbered designAssumptionIndex is
                        // skipped.
                        steelworldCheckElementCase DesignAssumptionChecksElementCase = GetSteelWorldCheckElementCaseByDesignAssumptionIndex(designAssumptionIndex, checkElement.@case);

                        if (DesignAssumptionChecksElementCase != null && DesignAssumptionChecksElementCase.subcase != null)
                        {
                            // As for walers, an existing list is reused and extended.
                            List<ZValueSteelWorldPair>? result = _steelWorldResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
                            if (result == null)
                            {
                                result = new List<ZValueSteelWorldPair>();
                            }
                            if (DesignAssumptionChecksElementCase.subcase.error != null)
                            {
                                SteelWorldErrorByWallDesignAssumptionStageElement stageElement = new SteelWorldErrorByWallDesignAssumptionStageElement();
                                stageElement.ErrorDescription = DesignAssumptionChecksElementCase.subcase.error.descr;
                                stageElement.ErrorNumber = DesignAssumptionChecksElementCase.subcase.error.number;
                                if (_steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result == null)
                                {
                                    _steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = new List<SteelWorldErrorByWallDesignAssumptionStageElement>();
                                }
                                _steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result.Add(stageElement);
                            }
                            if (DesignAssumptionChecksElementCase.subcase.section != null)
                            {
                                foreach (steelworldCheckElementCaseSubcaseSection section in DesignAssumptionChecksElementCase.subcase.section)
                                {
                                    SteelWorldResultByWallDesignAssumptionStageElement stageElement = new SteelWorldResultByWallDesignAssumptionStageElement();

                                    // The depth is only unit-converted, as for walers.
                                    double? z = UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(section.zsez), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;

                                    stageElement.Report = section.report;

                                    foreach (steelworldCheckElementCaseSubcaseSectionRatio ratio in section.ratio)
                                    {
                                        if (ratio.record_type == "ratio1")
                                        {
                                            stageElement.Safety = ratio.sum;
                                        }
                                        else if (ratio.record_type == "ratio5")
                                        {
                                            stageElement.RatioShear = ratio.ratioVT;
                                            stageElement.RatioMoment = ratio.ratioNM;
                                            _steelWorldRatioShearMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.RatioShear);
                                            _steelWorldRatioMomentMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.RatioMoment);
                                        }
                                    }

                                    // Capacities are divided by lengthFactor with no spacing step;
                                    // with lengthFactor 1, an My of 50 stays 50. They do not feed
                                    // the capacity trackers.
                                    foreach (steelworldCheckElementCaseSubcaseSectionCapacity capacity in section.capacity)
                                    {
                                        if (capacity.type == "axial_and_bending")
                                        {
                                            stageElement.MomentCapacity = capacity.My;
                                            stageElement.MomentCapacity /= lengthFactor;
                                        }
                                        else if (capacity.type == "shear_and_torsion")
                                        {
                                            stageElement.ShearCapacity = capacity.Vz;
                                            stageElement.ShearCapacity /= lengthFactor;
                                        }
                                    }
                                    // Pairs keep source order until the sort below.
                                    ZValueSteelWorldPair pair = new ZValueSteelWorldPair(z.Value, stageElement);
                                    result.Add(pair);
                                }
                            }
                            if (DesignAssumptionChecksElementCase.subcase.span != null)
                            {
                                SteelWorldSpanResultByWallElementDesignAssumptionStageElement stageElement = new SteelWorldSpanResultByWallElementDesignAssumptionStageElement();
                                steelworldCheckElementCaseSubcaseSpan span = DesignAssumptionChecksElementCase.subcase.span;
                                foreach (steelworldCheckElementCaseSubcaseSpanRatio ratio in span.ratio)
                                {
                                    if (ratio.record_type == "ratio2")
                                    {
                                        stageElement.BucklingSum = ratio.sum;
                                    }
                                    else if (ratio.record_type == "ratio3")
                                    {
                                        stageElement.LateralBucklingSum = ratio.sum;
                                    }
                                }
                                // Slenderness values for y bending, z bending and lateral
                                // behaviour come from span.slenderness, so a truss span record
                                // must carry that block.
                                stageElement.LambdaY = span.slenderness.ybending;
                                stageElement.LambdaZ = span.slenderness.zbending;
                                stageElement.LambdaLateral = span.slenderness.lateral;
                                stageElement.Report = span.report;
                                stageElement.Zstart = span.zstart;
                                stageElement.Zend = span.zend;
                                // The span list is created on first use, then the tracker is fed
                                // and the entry appended, as for walers.
                                if (_steelWorldSpanResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result == null)
                                {
                                    _steelWorldSpanResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = new List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement>();
                                }
                                var stageElementList = _steelWorldSpanResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
                                _steelWorldSpanRatioMax.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).Update(stageElement.BucklingSum);
                                stageElementList.Add(stageElement);
                            }
                            // The reused list is resorted as a whole before being stored again.
                            result.Sort(ZComparer);
                            _steelWorldResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = result;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored section list for the element, design assumption and stage. It returns
        /// null when none was stored or when the lookup throws, because every exception is caught
        /// here.
        /// </summary>
        public List<ZValueSteelWorldPair> GetElementResult(int wallElementId, int stageId, int designAssumptionId)
        {
            List<ZValueSteelWorldPair> ret = null;
            try
            {
                ret = _steelWorldResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
            }
            catch (System.Exception)
            { }
            return ret;
        }

        /// <summary>
        /// Error counterpart of GetElementResult: null when nothing was stored or on any exception.
        /// </summary>
        public List<SteelWorldErrorByWallDesignAssumptionStageElement> GetErrors(int wallId, int stageId, int designAssumptionId)
        {
            List<SteelWorldErrorByWallDesignAssumptionStageElement> ret = null;
            try
            {
                ret = _steelWorldError.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
            }
            catch (System.Exception)
            { }
            return ret;
        }

        /// <summary>
        /// Builds one envelope entry per distinct Z across the given pairs of design assumption id
        /// and stage id for wallElement. At each Z it picks the stored element with the largest
        /// value of the field named by envelopeType. Pairs with no stored list are skipped.
        /// Example: Z -2 with RatioMoment 0.5 in one stage and 0.7 in another give one
        /// ENVELOPE_RATIO_MOMENT entry at -2 that holds the 0.7 element.
        /// </summary>
        public List<ZValueSteelWorldPair> GetEnvelope(int envelopeType, List<Tuple<int, int>> DesignAssumptionIdAndStageIdForEnvelope, DesignSection? designSection, BaseWallElement wallElement)
        {
            List<ZValueSteelWorldPair> envelopeList = new List<ZValueSteelWorldPair>();
            List<ZValueSteelWorldPair>? list = new List<ZValueSteelWorldPair>();
            Dictionary<double, List<SteelWorldResultByWallDesignAssumptionStageElement>> dictinonaryByQuota = new Dictionary<double, List<SteelWorldResultByWallDesignAssumptionStageElement>>();
            // Item1 is the design assumption id and Item2 the stage id, the reverse of the
            // argument order of GetElementResult.
            foreach (var item in DesignAssumptionIdAndStageIdForEnvelope)
            {
                int designAssumptionId = item.Item1;
                int stageId = item.Item2;
                list = _steelWorldResult.GetByWallElement(wallElement.Id).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
                if (list != null)
                {
                    foreach (ZValueSteelWorldPair pair in list)
                    {
                        // The first element seen at a Z opens its group, and later ones join it. Z
                        // values group only when exactly equal as doubles, so depths differing in
                        // the last digit stay separate.
                        if (!dictinonaryByQuota.ContainsKey(pair.Z))
                        {
                            List<SteelWorldResultByWallDesignAssumptionStageElement> pairListTemp = new List<SteelWorldResultByWallDesignAssumptionStageElement>();
                            pairListTemp.Add(pair.Value);
                            dictinonaryByQuota.Add(pair.Z, pairListTemp);
                        }
                        else
                        {
                            dictinonaryByQuota[pair.Z].Add(pair.Value);
                        }
                    }
                }
            }
            // The output follows the dictionary's key order and is not sorted here, unlike the
            // lists stored by the populate methods.
            foreach (double quota in dictinonaryByQuota.Keys)
            {
                // Each group yields exactly one entry, so the envelope has as many entries as
                // distinct Z values when envelopeType is one of the four selectors.
                if (envelopeType == ENVELOPE_RATIO_MOMENT)
                {
                    envelopeList.Add(new ZValueSteelWorldPair(quota, GetMaxValueTSFMoment(dictinonaryByQuota[quota])));
                }
                else if (envelopeType == ENVELOPE_RATIO_SHEAR)
                {
                    envelopeList.Add(new ZValueSteelWorldPair(quota, GetMaxValueTSFShear(dictinonaryByQuota[quota])));
                }
                else if (envelopeType == ENVELOPE_MOMENT_CAPACITY)
                {
                    envelopeList.Add(new ZValueSteelWorldPair(quota, GetMaxValueMomentCapacity(dictinonaryByQuota[quota])));
                }
                else if (envelopeType == ENVELOPE_SHEAR_CAPACITY)
                {
                    envelopeList.Add(new ZValueSteelWorldPair(quota, GetMaxValueShearCapacity(dictinonaryByQuota[quota])));
                }
            }
            return envelopeList;
        }

        /// <summary>
        /// Scans the group for the largest RatioMoment, starting from a new element with default
        /// field values. Because of &gt;=, a later element wins a tie, and when every element is
        /// below that default, the new empty element is returned.
        /// </summary>
        private static SteelWorldResultByWallDesignAssumptionStageElement GetMaxValueTSFMoment(List<SteelWorldResultByWallDesignAssumptionStageElement> list)
        {
            SteelWorldResultByWallDesignAssumptionStageElement maxPair = new SteelWorldResultByWallDesignAssumptionStageElement();
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].RatioMoment >= maxPair.RatioMoment)
                {
                    maxPair = list[i];
                }
            }
            return maxPair;
        }

        /// <summary>
        /// Same rule as the ratio scan, applied to MomentCapacity.
        /// </summary>
        private static SteelWorldResultByWallDesignAssumptionStageElement GetMaxValueMomentCapacity(List<SteelWorldResultByWallDesignAssumptionStageElement> list)
        {
            SteelWorldResultByWallDesignAssumptionStageElement maxPair = new SteelWorldResultByWallDesignAssumptionStageElement();
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].MomentCapacity >= maxPair.MomentCapacity)
                {
                    maxPair = list[i];
                }
            }
            return maxPair;
        }

        /// <summary>
        /// Same rule as the ratio scan, applied to ShearCapacity.
        /// </summary>
        private static SteelWorldResultByWallDesignAssumptionStageElement GetMaxValueShearCapacity(List<SteelWorldResultByWallDesignAssumptionStageElement> list)
        {
            SteelWorldResultByWallDesignAssumptionStageElement maxPair = new SteelWorldResultByWallDesignAssumptionStageElement();
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].ShearCapacity >= maxPair.ShearCapacity)
                {
                    maxPair = list[i];
                }
            }
            return maxPair;
        }

        /// <summary>
        /// Same rule as the ratio scan, applied to RatioShear, used for ENVELOPE_RATIO_SHEAR.
        /// </summary>
        private static SteelWorldResultByWallDesignAssumptionStageElement GetMaxValueTSFShear(List<SteelWorldResultByWallDesignAssumptionStageElement> list)
        {
            SteelWorldResultByWallDesignAssumptionStageElement maxPair = new SteelWorldResultByWallDesignAssumptionStageElement();
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].RatioShear >= maxPair.RatioShear)
                {
                    maxPair = list[i];
                }
            }
            return maxPair;
        }

        /// <summary>
        /// Returns the first check element whose name equals name and that holds a case numbered
        /// designAssumptionIndex, or null. A name match without that case lets the search go on, so
        /// among several checks with the same name the first one holding the case is returned.
        /// </summary>
        private steelworldCheckElement GetSteelWorldCheckElementByName(string name, int designAssumptionIndex, steelworldCheck[] checks)
        {
            foreach (steelworldCheck check in checks)
            {
                if (check.element.name == name)
                {
                    foreach (steelworldCheckElementCase @case in check.element.@case)
                    {
                        if (@case.number == designAssumptionIndex)
                        {
                            return check.element;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first check element with this name, or null. The case number is checked
        /// afterwards by the caller through GetSteelWorldCheckElementCaseByDesignAssumptionIndex.
        /// </summary>
        private steelworldCheckElement GetSteelWorldCheckElementByStructuralElementName(string name, int designAssumptionIndex, steelworldCheck[] checks)
        {
            foreach (steelworldCheck check in checks)
            {
                if (check.element.name == name)
                {
                    return check.element;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first case whose number equals index, or null; callers pass the
        /// design-assumption index, not its id.
        /// </summary>
        private steelworldCheckElementCase GetSteelWorldCheckElementCaseByDesignAssumptionIndex(int index, steelworldCheckElementCase[] cases)
        {
            foreach (steelworldCheckElementCase @case in cases)
            {
                if (@case.number == index)
                {
                    return @case;
                }
            }
            return null;
        }

        /// <summary>
        /// Largest tracked RatioMoment for wallId over the given design assumptions, starting from
        /// 0. An empty list, or only values at or below 0, returns 0. Example: 0.4, 0.9 and 0.7
        /// give 0.9.
        /// </summary>
        public double GetSteelWorldRatioMomentMax(int wallId, List<int> designAssumptionId)
        {
            double maxValue = 0;
            for (int i = 0; i < designAssumptionId.Count; i++)
            {
                double ratioToTest = _steelWorldRatioMomentMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId[i]).Value;
                if (ratioToTest > maxValue)
                {
                    maxValue = ratioToTest;
                }
            }
            return maxValue;
        }

        /// <summary>
        /// Same scan as for the moment ratio, over the shear-ratio tracker, with the same floor at
        /// 0.
        /// </summary>
        public double GetSteelWorldRatioShearMax(int wallId, List<int> designAssumptionId)
        {
            double maxValue = 0;
            for (int i = 0; i < designAssumptionId.Count; i++)
            {
                double ratioToTest = _steelWorldRatioShearMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId[i]).Value;
                if (ratioToTest > maxValue)
                {
                    maxValue = ratioToTest;
                }
            }
            return maxValue;
        }

        /// <summary>
        /// Same scan over the moment-capacity tracker, which only Populate feeds.
        /// </summary>
        public double GetSteelWorldMomentCapacityMax(int wallId, List<int> designAssumptionId)
        {
            double maxValue = 0;
            for (int i = 0; i < designAssumptionId.Count; i++)
            {
                double ratioToTest = _steelWorldMomentCapacityMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId[i]).Value;
                if (ratioToTest > maxValue)
                {
                    maxValue = ratioToTest;
                }
            }
            return maxValue;
        }

        /// <summary>
        /// Same scan over the shear-capacity tracker, which only Populate feeds.
        /// </summary>
        public double GetSteelWorldShearCapacityMax(int wallId, List<int> designAssumptionId)
        {
            double maxValue = 0;
            for (int i = 0; i < designAssumptionId.Count; i++)
            {
                double ratioToTest = _steelWorldShearCapacityMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId[i]).Value;
                if (ratioToTest > maxValue)
                {
                    maxValue = ratioToTest;
                }
            }
            return maxValue;
        }

        /// <summary>
        /// Returns the tracker value for one design assumption directly, without the floor at 0
        /// that the list overload applies.
        /// </summary>
        public double GetSteelWorldRatioMomentMax(int wallId, int designAssumptionId)
        {
            return _steelWorldRatioMomentMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Value;
        }

        /// <summary>
        /// Single design-assumption read of the shear-ratio tracker.
        /// </summary>
        public double GetSteelWorldRatioShearMax(int wallId, int designAssumptionId)
        {
            return _steelWorldRatioShearMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Value;
        }

        /// <summary>
        /// Single design-assumption read of the moment-capacity tracker.
        /// </summary>
        public double GetSteelWorldMomentCapacityMax(int wallId, int designAssumptionId)
        {
            return _steelWorldMomentCapacityMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Value;
        }

        /// <summary>
        /// Single design-assumption read of the shear-capacity tracker.
        /// </summary>
        public double GetSteelWorldShearCapacityMax(int wallId, int designAssumptionId)
        {
            return _steelWorldShearCapacityMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).Value;
        }

        /// <summary>
        /// Span counterpart of GetElementResult: null when nothing was stored or on any exception.
        /// </summary>
        public List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement> GetSpanElementResult(int wallElementId, int stageId, int designAssumptionId)
        {
            List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement> ret = null;
            try
            {
                ret = _steelWorldSpanResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
            }
            catch (System.Exception)
            { }
            return ret;
        }

        /// <summary>
        /// Buckling-sum tracker value for one element and design assumption, read directly.
        /// </summary>
        public double GetSteelWorldSpanRatioMax(int wallElementId, int designAssumptionId)
        {
            return _steelWorldSpanRatioMax.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).Value;
        }

        /// <summary>
        /// Orders pairs by descending Z, so a smaller Z sorts after a larger one. Equal Z values
        /// compare as 0, and List.Sort does not keep their original relative order.
        /// </summary>
        private int ZComparer(ZValueSteelWorldPair pair1, ZValueSteelWorldPair pair2)
        {
            if (pair1.Z < pair2.Z)
            {
                return 1;
            }
            else if (pair1.Z > pair2.Z)
            {
                return -1;
            }
            return 0;
        }

        #endregion
    }
}
