/*
 * Builds the drawing objects for a stage's combined wall elements: one-leg shear diagrams with
 * optional shear capacity diagrams from the Caver and SteelWorld verification services, and
 * diagrams of the axial force in the left leg. Each method first picks a design assumption. It
 * then either merges envelopes over the design assumption and stage pairs chosen in the graphic
 * options, or reads the results of that one design assumption. A first pass finds a common max
 * value. A second pass creates one drawing object per element from the view model's canvases,
 * geometry info and options, and adds it to a list that the call replaces. Shear diagrams are then
 * linked to their capacity diagrams.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using VerificationModule.Result;
using VerificationModule.Service;

namespace ParatiePlus.Drawing.ViewModel {
    public partial class StageViewModel : MvvmlightCompatViewModel {

        /// <summary>
        /// Rebuilds ResultOneLegShearDOList, ResultCaverShearCapacityDOList and
        /// ResultSteelWorldShearCapacityDOList, then connects each element's shear object to its
        /// capacity objects. When SteelWorld reports errors, it also writes _messageError and
        /// clears RememberedResults._viewShowResultStlwCapacity.
        /// </summary>
        public void DrawResultOneLegShear() {
            // If one-leg shear drawing is switched off, the method returns before the three lists
            // are replaced, so they keep whatever they held before.
            if (!_graphicOptions.Draw(ResultType.ONE_LEG_SHEAR)) {
                return;
            }

            // The view model's own design assumption wins, and the application's current one is
            // the fallback. With neither, nothing is rebuilt. Both branches below still read
            // currDA.Id, for capacity maxima and for errors.
            DesignAssumption currDA = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
            if (currDA == null) {
                return;
            }

            // These three lists are created fresh on every call that gets this far, so the objects
            // from an earlier call are dropped.
            ResultOneLegShearDOList = new List<ResultOneLegShearDO>();

            ResultCaverShearCapacityDOList = new List<ResultCaverShearCapacityDO>();
            ResultSteelWorldShearCapacityDOList = new List<ResultSteelWorldShearCapacityDO>();
          
            // Per-call lookups keyed by CombinedWallElement.Id, filled by both branches and read
            // by the linking loop at the end. The shear map is written with the indexer, while the
            // capacity maps use Add, which throws on a repeated id.
            var resultOneLegShearDOListTmp = new Dictionary<int, ResultOneLegShearDO>();
            var resultCaverCapicityListTmp = new Dictionary<int, ResultCaverShearCapacityDO>();
            var resultSteelWorldCapicityListTmp = new Dictionary<int, ResultSteelWorldShearCapacityDO>();

            // Stays empty if no analysis result service is found, and then the final linking loop
            // does nothing.
            List<CombinedWallElement> combinedWallElementList = new List<CombinedWallElement>();

            // Envelope mode merges the results of several design assumption and stage pairs. The
            // else branch draws a single design assumption at the current stage.
            if (_graphicOptions.DrawEnvelopeResult) {

                var designAssumptionIdAndStageIdForEnvelopeGraphList = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                // Only pairs whose design assumption has the SERVICE limit state go here. The
                // Caver envelope below is taken over these pairs alone, while SteelWorld uses the
                // full list.
                List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraphElse = new List<Tuple<int, int>>();
                List<int> designAssumptionIdList = new List<int>();
                List<int> designAssumptionIdListForNeg = new List<int>();
                List<int> designAssumptionIdListForWorldSteelCapacity = new List<int>();

                // Example: given pairs (3,10), (3,11) and (5,10), where assumption 3 is SERVICE
                // and 5 is not, the result is designAssumptionIdList [3,5],
                // designAssumptionIdListForNeg [3], the Else list [(3,10),(3,11)] and
                // designAssumptionIdListForWorldSteelCapacity [3,5]. A pair whose assumption id is
                // not found is left out of every list.
                if (designAssumptionIdAndStageIdForEnvelopeGraphList != null) {
                    foreach (var designAssumptionIdAndStageIdForEnvelopeGraph in designAssumptionIdAndStageIdForEnvelopeGraphList) {
                        var designAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionIdAndStageIdForEnvelopeGraph.Item1);
                        if (designAssumption != null) {
                            if (designAssumption.LimitState == LimitStateEnum.SERVICE) {
                                designAssumptionIdAndStageIdForEnvelopeGraphElse.Add(Tuple.Create(designAssumptionIdAndStageIdForEnvelopeGraph.Item1, designAssumptionIdAndStageIdForEnvelopeGraph.Item2));
                                if (!designAssumptionIdListForNeg.Contains(designAssumptionIdAndStageIdForEnvelopeGraph.Item1)) {
                                    designAssumptionIdListForNeg.Add(designAssumptionIdAndStageIdForEnvelopeGraph.Item1);
                                }
                            }
                            // The Contains checks keep each id once however many stages it is
                            // paired with. This list and the SteelWorld list always end up with
                            // the same ids.
                            if (!designAssumptionIdList.Contains(designAssumptionIdAndStageIdForEnvelopeGraph.Item1)) {
                                designAssumptionIdList.Add(designAssumptionIdAndStageIdForEnvelopeGraph.Item1);
                            }
                            if (!designAssumptionIdListForWorldSteelCapacity.Contains(designAssumptionIdAndStageIdForEnvelopeGraph.Item1)) {
                                designAssumptionIdListForWorldSteelCapacity.Add(designAssumptionIdAndStageIdForEnvelopeGraph.Item1);
                            }
                        }
                    }
                }



                // The analysis service is opened over the distinct assumption ids. The envelope
                // updates below still receive the full pair list, which includes pairs whose
                // assumption was not found.
                var paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultServiceForEnvelope(_stage.Parent, designAssumptionIdList, true);
                if (paratieCwallResultService != null) {

                    var stageCurr = _stage.Parent;

                    // Shared scale value. It starts at 0, so it is never negative. Its final value
                    // is passed to every shear and capacity object built in this branch.
                    double max = 0;
                    // In envelope mode the elements come from the design section, so elements not
                    // active at this stage are included.
                    combinedWallElementList = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByDesignSection(stageCurr);
                    foreach (CombinedWallElement combinedWallElement in combinedWallElementList) {
                        // The envelope must be updated before its max is read. The build loop
                        // below updates it again before reading the right and left curves.
                        paratieCwallResultService.UpdateOneLegShearEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIdForEnvelopeGraphList);
                        ZValuePair zvpMax = paratieCwallResultService.GetOneLegShearEnvelopeMax(combinedWallElement.Id);
                        if (zvpMax != null) {
                            max = Math.Max(zvpMax.Value, max);
                        }
                    }

                    // Capacity points per element. Every element gets a key, even if it ends with
                    // no points, and empty lists are skipped when objects are built. Add throws if
                    // the element list repeats an element.
                    var resultCaverCapicityListFull = new Dictionary<CombinedWallElement, List<ZValuePair>>();
                    var resultSteelWorldCapicityListFull = new Dictionary<CombinedWallElement, List<ZValuePair>>();
                    
                    SteelWorldResultService steelWorldService = null;
                    CaverResultService caverResultService = null;
                    // The verification services are looked up per element, because the lookup
                    // takes the element's Wall.
                    foreach (CombinedWallElement combinedWallElement in combinedWallElementList) {
                        resultCaverCapicityListFull.Add(combinedWallElement, new List<ZValuePair>());
                        resultSteelWorldCapicityListFull.Add(combinedWallElement, new List<ZValuePair>());

                        
                        // The Caver service is opened only over the SERVICE assumptions.
                        caverResultService = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(_stage.Parent, designAssumptionIdListForNeg, combinedWallElement.Wall);
                        if (caverResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER)) {
                            // The envelope is read with the ratio result type. From each point
                            // only the capacity's ShearCapacity at that depth is kept.
                            var caverShearEnvelope = caverResultService.GetEnvelope((int)ResultType.ENVELOPE_RATIO_SHEAR_CAVER, designAssumptionIdAndStageIdForEnvelopeGraphElse, _stage.Parent, combinedWallElement);
                            if (caverShearEnvelope != null) {

                                foreach (ZValueCaverPair zValueCaverPair in caverShearEnvelope) {
                                    ZValuePair zValuePair = new ZValuePair(zValueCaverPair.Z, zValueCaverPair.Value.Capacity.ShearCapacity);
                                    // A point is skipped if the list already holds an equal
                                    // ZValuePair, as judged by ZValuePair's own equality.
                                    if (!resultCaverCapicityListFull[combinedWallElement].Contains(zValuePair)) {
                                        resultCaverCapicityListFull[combinedWallElement].Add(zValuePair);
                                    }
                                }
                                if (resultCaverCapicityListFull != null) {
                                    // The capacity max is taken for the current design assumption
                                    // only, not over the envelope. Both values pass through
                                    // Math.Abs. Example: a shear max of 120 and a capacity max of
                                    // -150 give max = 150.
                                    var maxCapacityTmp = caverResultService.GetCaverShearCapacityMax(combinedWallElement.Id, currDA.Id);
                                    max = Math.Max(Math.Abs(max), Math.Abs(maxCapacityTmp));
                                }
                            }
                        }
                        

                        // SteelWorld is opened over every found assumption, not only the SERVICE
                        // ones.
                        steelWorldService = ServiceLocator.VerificationService.GetSteelWorldResultServiceForEnvelope(_stage.Parent, designAssumptionIdListForWorldSteelCapacity, combinedWallElement.Wall);
                        if (steelWorldService != null && _graphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD)) {
                            // Errors are looked up for the current stage and design assumption
                            // only, even though the envelope spans several pairs.
                            var steelWorldErrorsTmp = steelWorldService.GetErrors(combinedWallElement.Id, _stage.Id, currDA.Id);
                            if (steelWorldErrorsTmp != null && steelWorldErrorsTmp.Count > 0) {
                                // Each error description goes on its own line, followed by the
                                // resource message. An element with errors adds no capacity
                                // points.
                                string messageErrorTmp = string.Empty;
                                foreach (var steelWorldError in steelWorldErrorsTmp) {

                                    messageErrorTmp += steelWorldError.ErrorDescription + System.Environment.NewLine;
                                }
                                messageErrorTmp += GlobalRes.MessageBox_ResultSteelWorldCapacity;
                                _messageError = messageErrorTmp;
                                // Each element with errors overwrites _messageError, so only the
                                // last such element's text remains.
                                RememberedResults._viewShowResultStlwCapacity = false;
                            }
                            else {
                                // Unlike Caver, the SteelWorld envelope is built over the full
                                // pair list.
                                var steelWorldEnvelope = steelWorldService.GetEnvelope((int)ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD, designAssumptionIdAndStageIdForEnvelopeGraphList, _stage.Parent, combinedWallElement);
                                if (steelWorldEnvelope != null) {

                                    foreach (ZValueSteelWorldPair zValueSteelWorldPair in steelWorldEnvelope) {
                                        ZValuePair zValuePair = new ZValuePair(zValueSteelWorldPair.Z, zValueSteelWorldPair.Value.ShearCapacity);
                                        if (!resultSteelWorldCapicityListFull[combinedWallElement].Contains(zValuePair)) {
                                            resultSteelWorldCapicityListFull[combinedWallElement].Add(zValuePair);
                                        }
                                    }
                                    if (resultSteelWorldCapicityListFull != null) {
                                        var maxCapacityTmp = steelWorldService.GetSteelWorldShearCapacityMax(combinedWallElement.Id, currDA.Id);
                                        // As with Caver, the max is the larger absolute value of
                                        // the running max and this element's capacity max for the
                                        // current assumption.
                                        max = Math.Max(Math.Abs(max), Math.Abs(maxCapacityTmp));
                                    }
                                }
                            }
                        }
                    }

                    // This second pass runs after max is final, so every shear object receives the
                    // same value.
                    foreach (CombinedWallElement combinedWallElement in combinedWallElementList) {

                        Wall wall = combinedWallElement.Wall;
                        paratieCwallResultService.UpdateOneLegShearEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIdForEnvelopeGraphList);
                        List<ZValuePair> envelopeRight = paratieCwallResultService.GetOneLegShearEnvelopeRight(combinedWallElement.Id);
                        List<ZValuePair> envelopeLeft = paratieCwallResultService.GetOneLegShearEnvelopeLeft(combinedWallElement.Id);
                        string uom = paratieCwallResultService.GetOneLegShearUom();
                        // An empty envelope side is turned into null, so the drawing object gets
                        // null rather than an empty list for that side.
                        if (envelopeRight == null || envelopeRight.Count == 0) {
                            envelopeRight = null;
                        }
                        if (envelopeLeft == null || envelopeLeft.Count == 0) {
                            envelopeLeft = null;
                        }
                        // Envelope objects pass both sides, an empty name, and true as the flag
                        // argument. The single-assumption branch passes false.
                        var resultOneLegShearDO = new ResultOneLegShearDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, envelopeLeft, envelopeRight, wall, combinedWallElement, max, uom, string.Empty, true, _graphicOptions);
                        ResultOneLegShearDOList.Add(resultOneLegShearDO);
                        // Every element gets a shear object here, even if both sides are null.
                        resultOneLegShearDOListTmp[combinedWallElement.Id] = resultOneLegShearDO;
                    }


                    // Only elements with at least one capacity point get a capacity object.
                    if (resultCaverCapicityListFull.Count > 0) {
                        foreach (KeyValuePair<CombinedWallElement, List<ZValuePair>> combinedWallElementList_List in resultCaverCapicityListFull) {
                            CombinedWallElement combinedWallElement = combinedWallElementList_List.Key;
                            List<ZValuePair> listTmp = combinedWallElementList_List.Value;

                            if (listTmp.Count > 0) {
                                string uom = paratieCwallResultService.GetOneLegShearUom();
                                // The same point list is passed for both sides. The label text
                                // comes from the one-leg shear unit, and max is the shared value.
                                var resultCaverCapicityDO = new ResultCaverShearCapacityDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, listTmp, listTmp, combinedWallElement, ResultsDiagramRes.TitleCaverShearCapacity, uom, max, _graphicOptions);
                                ResultCaverShearCapacityDOList.Add(resultCaverCapicityDO);
                                // Stored by element id so the final loop can link this object to
                                // the element's shear object.
                                resultCaverCapicityListTmp.Add(combinedWallElement.Id, resultCaverCapicityDO);
                            }
                        }
                    }

                    if (resultSteelWorldCapicityListFull.Count > 0) {
                        foreach (KeyValuePair<CombinedWallElement, List<ZValuePair>> combinedWallElementList_List in resultSteelWorldCapicityListFull) {
                            CombinedWallElement combinedWallElement = combinedWallElementList_List.Key;
                            List<ZValuePair> listTmp = combinedWallElementList_List.Value;

                            if (listTmp.Count > 0) {
                                string uom = paratieCwallResultService.GetOneLegShearUom();
                                var resultSteelCapicityDO = new ResultSteelWorldShearCapacityDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, listTmp, listTmp, combinedWallElement, ResultsDiagramRes.TitleSteelworldShearCapacity, uom, max, _graphicOptions);
                                ResultSteelWorldShearCapacityDOList.Add(resultSteelCapicityDO);
                                resultSteelWorldCapicityListTmp.Add(combinedWallElement.Id, resultSteelCapicityDO);
                            }
                        }
                    }
                }
            }

            //single design assumption
            else {
                // Single design assumption: results of currDA at the current stage.
                var paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultService(_stage.Parent, currDA, false);
                if (paratieCwallResultService != null) {

                    // Either verification service may be null. Its capacity diagrams are then
                    // skipped, but shear diagrams are still drawn.
                    var caverResultServiceTmp = ServiceLocator.VerificationService.GetCaverResultService(_stage.Parent, currDA);
                    var steelWorldResultServiceTmp = ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, currDA);
                    var resultCaverCapicityListFull = new Dictionary<CombinedWallElement, List<ZValuePair>>();
                    var resultSteelWorldCapicityListFull = new Dictionary<CombinedWallElement, List<ZValuePair>>();

                    var stageCurr = _stage.Parent;
                    // Only elements active at this stage are drawn, unlike envelope mode, which
                    // takes every element of the design section.
                    combinedWallElementList = ServiceLocator.ActivationService.GetActiveCombinedWallElementsByStage(_stage);

                    // In this branch max comes only from GetMaxForOneLeg, and capacity values
                    // never change it.
                    double max = GetMaxForOneLeg(ResultType.ONE_LEG_SHEAR);
                    foreach (CombinedWallElement combinedWallElement in combinedWallElementList) {
                        // Each element gets an empty point list first. It stays empty when its
                        // service is missing, drawing is switched off, or results are incomplete.
                        resultCaverCapicityListFull.Add(combinedWallElement, new List<ZValuePair>());
                        resultSteelWorldCapicityListFull.Add(combinedWallElement, new List<ZValuePair>());

                        if (caverResultServiceTmp != null && _graphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER)) {
                            // Safety factor results for this element, stage and design assumption
                            // supply the Caver capacity at each depth.
                            var safetyFactorResults = caverResultServiceTmp.GetSafetyFactorResult(combinedWallElement.Id, _stage.Id, currDA.Id);
                            if (safetyFactorResults != null) {
                                // If any point has no Capacity, the element gets no Caver points
                                // at all. Reading ShearCapacity in the loop below relies on this
                                // check.
                                ZValueCaverPair zvcpTmp = safetyFactorResults.FirstOrDefault(x => x.Value.Capacity == null);
                                if (zvcpTmp == null) {

                                    foreach (ZValueCaverPair zValueCaverPair in safetyFactorResults) {
                                        ZValuePair zValuePair = new ZValuePair(zValueCaverPair.Z, zValueCaverPair.Value.Capacity.ShearCapacity);
                                        if (!resultCaverCapicityListFull[combinedWallElement].Contains(zValuePair)) {
                                            resultCaverCapicityListFull[combinedWallElement].Add(zValuePair);
                                        }
                                    }
                                }
                            }
                        }
                        if (steelWorldResultServiceTmp != null && _graphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD)) {
                            // Same error handling as envelope mode: the message is overwritten and
                            // the SteelWorld view flag is cleared, and no points are added for
                            // this element.
                            var steelWorldErrorsTmp = steelWorldResultServiceTmp.GetErrors(combinedWallElement.Id, _stage.Id, currDA.Id);
                            if (steelWorldErrorsTmp != null && steelWorldErrorsTmp.Count > 0) {
                                string messageErrorTmp = string.Empty;
                                foreach (var steelWorldError in steelWorldErrorsTmp) {

                                    messageErrorTmp += steelWorldError.ErrorDescription + System.Environment.NewLine;
                                }
                                messageErrorTmp += GlobalRes.MessageBox_ResultSteelWorldCapacity;
                                _messageError = messageErrorTmp;
                                RememberedResults._viewShowResultStlwCapacity = false;
                            }
                            else {
                                // The element's SteelWorld result for this stage and assumption,
                                // rather than an envelope.
                                var steelWorldResult = steelWorldResultServiceTmp.GetElementResult(combinedWallElement.Id, _stage.Id, currDA.Id);

                                if (steelWorldResult != null) {

                                    // Each point keeps only ShearCapacity at its depth. An equal
                                    // pair already in the list is skipped.
                                    foreach (ZValueSteelWorldPair zValueSteelWorldPair in steelWorldResult) {
                                        ZValuePair zValuePair = new ZValuePair(zValueSteelWorldPair.Z, zValueSteelWorldPair.Value.ShearCapacity);
                                        if (!resultSteelWorldCapicityListFull[combinedWallElement].Contains(zValuePair)) {
                                            resultSteelWorldCapicityListFull[combinedWallElement].Add(zValuePair);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    foreach (CombinedWallElement combinedWallElement in combinedWallElementList) {
                        Wall wal = combinedWallElement.Wall;
                        // Whether the wall has slave elements decides whether the object gets a
                        // name label.
                        bool existSlaveElements = ServiceLocator.WallElementService.ExistSlaveElements(stageCurr, wal);

                        // An element with no result gets no shear object, and so no links either.
                        // Its capacity object, if built, is still drawn.
                        List<ZValuePair> oneLegShearResult = paratieCwallResultService.GetOneLegShearResult(combinedWallElement.Id, _stage.Id, currDA.Id);
                        string uom = paratieCwallResultService.GetOneLegShearUom();
                        if (oneLegShearResult != null) {
                            string name = string.Empty;
                            // The element's name is shown only when the wall has slave elements,
                            // so several diagrams on one wall can be told apart.
                            if (existSlaveElements) {
                                name = combinedWallElement.Name;
                            }
                            // A single result is passed as the right side with null on the left,
                            // and the flag is false.
                            var oneLegShearDo = new ResultOneLegShearDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, null, oneLegShearResult, wal, combinedWallElement, max, uom, name, false, _graphicOptions);
                            ResultOneLegShearDOList.Add(oneLegShearDo);
                            resultOneLegShearDOListTmp[combinedWallElement.Id] = oneLegShearDo;
                        }
                    }
                    // Builds the capacity objects the same way as envelope mode, using the max
                    // from GetMaxForOneLeg.
                    if (resultCaverCapicityListFull.Count > 0) {
                        foreach (KeyValuePair<CombinedWallElement, List<ZValuePair>> combinedWallElementList_List in resultCaverCapicityListFull) {
                            CombinedWallElement combinedWallElement = combinedWallElementList_List.Key;
                            List<ZValuePair> listTmp = combinedWallElementList_List.Value;

                            if (listTmp.Count > 0) {
                                string uom = paratieCwallResultService.GetOneLegShearUom();
                                var resultCaverCapicityDO = new ResultCaverShearCapacityDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, listTmp, listTmp, combinedWallElement, ResultsDiagramRes.TitleCaverShearCapacity, uom, max, _graphicOptions);
                                ResultCaverShearCapacityDOList.Add(resultCaverCapicityDO);
                                resultCaverCapicityListTmp.Add(combinedWallElement.Id, resultCaverCapicityDO);
                            }
                        }
                    }

                    if (resultSteelWorldCapicityListFull.Count > 0) {
                        foreach (KeyValuePair<CombinedWallElement, List<ZValuePair>> combinedWallElementList_List in resultSteelWorldCapicityListFull) {
                            CombinedWallElement combinedWallElement = combinedWallElementList_List.Key;
                            List<ZValuePair> listTmp = combinedWallElementList_List.Value;

                            if (listTmp.Count > 0) {
                                string uom = paratieCwallResultService.GetOneLegShearUom();
                                // SteelWorld objects are built the same way. Add throws if an
                                // element id repeats.
                                var resultSteelCapicityDO = new ResultSteelWorldShearCapacityDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, listTmp, listTmp, combinedWallElement, ResultsDiagramRes.TitleSteelworldShearCapacity, uom, max, _graphicOptions);
                                ResultSteelWorldShearCapacityDOList.Add(resultSteelCapicityDO);
                                resultSteelWorldCapicityListTmp.Add(combinedWallElement.Id, resultSteelCapicityDO);
                            }
                        }
                    }

                }
            }

            // For each element that has both a shear object and a capacity object, the two are
            // connected both ways with AddConnectedDO. Elements without a shear object get no
            // links.
            foreach (var combinedWallElement in combinedWallElementList) {
                if (resultOneLegShearDOListTmp.ContainsKey(combinedWallElement.Id)) {
                    if (resultCaverCapicityListTmp.ContainsKey(combinedWallElement.Id)) {
                        resultOneLegShearDOListTmp[combinedWallElement.Id].AddConnectedDO(resultCaverCapicityListTmp[combinedWallElement.Id]);
                        resultCaverCapicityListTmp[combinedWallElement.Id].AddConnectedDO(resultOneLegShearDOListTmp[combinedWallElement.Id]);
                    }
                    if (resultSteelWorldCapicityListTmp.ContainsKey(combinedWallElement.Id)) {
                        resultOneLegShearDOListTmp[combinedWallElement.Id].AddConnectedDO(resultSteelWorldCapicityListTmp[combinedWallElement.Id]);
                        resultSteelWorldCapicityListTmp[combinedWallElement.Id].AddConnectedDO(resultOneLegShearDOListTmp[combinedWallElement.Id]);
                    }
                }
            }
        }
        
        /// <summary>
        /// Rebuilds ResultAxialLeftLegDOList with one left-leg axial diagram per visible combined
        /// wall element. No capacity diagrams or links are made here.
        /// </summary>
        public void DrawResultAxialLeftLeg() {

            // Same choice as the shear method: the view model's design assumption first, then the
            // application's current one.
            DesignAssumption currDA = _currentDesignAssumption;
            if (currDA == null) {
                currDA = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            }
            // The list is reset before the option check. With drawing switched off or no design
            // assumption, it ends up empty rather than stale.
            ResultAxialLeftLegDOList = new List<ResultAxialLeftLegDO>();
            if (_graphicOptions.Draw(ResultType.AXIAL_LEFT_LEG) && currDA != null) {
                if (_graphicOptions.DrawEnvelopeResult) {
                    // Envelope mode: merges over the pairs chosen in the graphic options.
                    var designAssumptionIdAndStageIdForEnvelopeGraphList = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;

                    List<int> designAssumptionIdList = new List<int>();
                    if (designAssumptionIdAndStageIdForEnvelopeGraphList != null) {
                        // Collects distinct assumption ids. Unlike the shear method, ids are not
                        // checked for existence or filtered by limit state.
                        foreach (var designAssumptionIdAndStageIdForEnvelopeGraph in designAssumptionIdAndStageIdForEnvelopeGraphList) {
                            if (!designAssumptionIdList.Contains(designAssumptionIdAndStageIdForEnvelopeGraph.Item1)) {
                                designAssumptionIdList.Add(designAssumptionIdAndStageIdForEnvelopeGraph.Item1);
                            }
                        }

                    }
                    // Nothing is built when no envelope analysis service is available, and the
                    // list stays empty.
                    var paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultServiceForEnvelope(_stage.Parent, designAssumptionIdList, true);
                    if (paratieCwallResultService != null) {

                        var stageCurr = _stage.Parent;
                        // The common max starts at 0 and takes the larger of each element's
                        // envelope max. No absolute values are used.
                        double max = 0;
                        foreach (BaseStructuralElement structuralElement in stageCurr.GetVisibleStructuralElementList()) {
                            CombinedWallElement combinedWallElement = structuralElement as CombinedWallElement;
                            if (combinedWallElement != null) {
                                // Only CombinedWallElement entries of the visible list take part,
                                // and the as cast skips the others. The envelope is updated before
                                // its max is read.
                                paratieCwallResultService.UpdateAxialLeftLegEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIdForEnvelopeGraphList);
                                ZValuePair zvpMax = paratieCwallResultService.GetAxialLeftLegEnvelopeMax(combinedWallElement.Id);
                                if (zvpMax != null) {
                                    max = Math.Max(zvpMax.Value, max);
                                }
                            }
                        }

                        // Second pass: max is final here, so each object gets the same value.
                        foreach (BaseStructuralElement structuralElement in stageCurr.GetVisibleStructuralElementList()) {
                            CombinedWallElement combinedWallElement = structuralElement as CombinedWallElement;
                            if (combinedWallElement != null) {
                                
                                Wall wall = combinedWallElement.Wall;
                                paratieCwallResultService.UpdateAxialLeftLegEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIdForEnvelopeGraphList);
                                List<ZValuePair> envelopeRight = paratieCwallResultService.GetAxialLeftLegEnvelopeRight(combinedWallElement.Id);
                                List<ZValuePair> envelopeLeft = paratieCwallResultService.GetAxialLeftLegEnvelopeLeft(combinedWallElement.Id);
                                string uom = paratieCwallResultService.GetAxialLeftLegUom();
                                // Empty sides become null, as in the shear envelope.
                                if (envelopeRight == null || envelopeRight.Count == 0) {
                                    envelopeRight = null;
                                }
                                if (envelopeLeft == null || envelopeLeft.Count == 0) {
                                    envelopeLeft = null;
                                }
                                
                                // Envelope objects have no name label and pass true as the flag.
                                var resultAxialLeftLegDO = new ResultAxialLeftLegDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, envelopeLeft, envelopeRight, wall, combinedWallElement, max, uom, string.Empty, true, _graphicOptions);
                                ResultAxialLeftLegDOList.Add(resultAxialLeftLegDO);
                            }
                        }
                    }
                }
                else {
                    // Single design assumption: results of currDA for the current stage.
                    var paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultService(_stage.Parent, currDA, false);
                    if (paratieCwallResultService != null) {

                        var stageCurr = _stage.Parent;
                        double max = 0;
                        // First pass: the largest axial max over visible combined wall elements
                        // for the current assumption, starting from 0.
                        foreach (BaseStructuralElement structuralElement in stageCurr.GetVisibleStructuralElementList()) {
                            // Besides coming from the visible list, an element is used only when
                            // its IsVisible value is true.
                            if ((bool)structuralElement.IsVisible) {
                                CombinedWallElement combinedWallElement = structuralElement as CombinedWallElement;
                                if (combinedWallElement != null) {
                                    // The max is read for the design assumption only and is not
                                    // limited to the current stage.
                                    ZValuePair zvpMax = paratieCwallResultService.GetAxialLeftLegMax(combinedWallElement.Id, currDA.Id);
                                    if (zvpMax != null) {
                                        max = Math.Max(max, zvpMax.Value);
                                    }
                                }
                            }
                        }

                        foreach (BaseStructuralElement structuralElement in stageCurr.GetVisibleStructuralElementList()) {

                            if ((bool)structuralElement.IsVisible) {

                                CombinedWallElement combinedWallElement = structuralElement as CombinedWallElement;
                                if (combinedWallElement != null) {
                                    Wall wall = combinedWallElement.Wall;
                                    // Slave elements decide whether a name label is shown.
                                    bool existSlaveElements = ServiceLocator.WallElementService.ExistSlaveElements(stageCurr, wall);

                                    List<ZValuePair> axialLeftLegResult = paratieCwallResultService.GetAxialLeftLegResult(combinedWallElement.Id, _stage.Id, currDA.Id);
                                    string uom = paratieCwallResultService.GetAxialLeftLegUom();
                                    // An element with no result for this stage and assumption is
                                    // skipped.
                                    if (axialLeftLegResult != null) {
                                        string name = string.Empty;
                                        // structuralElement and combinedWallElement are the same
                                        // object, so this is the combined element's name.
                                        if (existSlaveElements) {
                                            name = structuralElement.Name;
                                        }
                                        // As in the shear method, a single result goes on the
                                        // right side with null on the left, and the flag is false.
                                        var resultAxialLeftLegDO = new ResultAxialLeftLegDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, null, axialLeftLegResult, wall, combinedWallElement, max, uom, name, false, _graphicOptions);
                                        ResultAxialLeftLegDOList.Add(resultAxialLeftLegDO);
                                    }
                                }
                            }
                        }

                    }
                }

            }
        }
    }
}
