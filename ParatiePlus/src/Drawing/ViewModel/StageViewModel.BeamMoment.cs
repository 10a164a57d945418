/*
 * Builds the bending-moment diagrams for the walls of a stage, along with the CAVER and SteelWorld
 * moment-capacity diagrams drawn beside them. DrawResultBeamMoment first replaces its three
 * drawing-object lists and then takes one of two paths. The envelope path merges results over the
 * (design assumption id, stage id) pairs chosen in the graphic options. The single-stage path
 * reads the results of the current stage under one design assumption. Both paths gather capacity
 * points per wall element into dictionaries, create a drawing object for each element that has
 * data, and give every diagram they create one shared scale value. After the single-stage path,
 * each beam-moment diagram is linked both ways to the capacity diagrams of the same wall element.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using OxyPlot;
using ClosedXML.Excel;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using SlopeStabilityModule;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VerificationModule.Result;
using VerificationModule.Service;
using Visibility = System.Windows.Visibility;
using Environment = System.Environment;

namespace ParatiePlus.Drawing.ViewModel;

public partial class StageViewModel : MvvmlightCompatViewModel
{
    #region ResultDrawingMethod
    /// <summary>
    /// Rebuilds ResultBeamMomentDOList, ResultCaverMomentCapacityDOList and
    /// ResultSteelWorldMomentCapacityDOList from the current graphic options and the results
    /// returned by the services reached through ServiceLocator.
    /// </summary>
    public void DrawResultBeamMoment()
    {
        // When beam moments are switched off, the method returns before the three lists are
        // reassigned, so the diagrams from the previous call are kept rather than cleared.
        if (!_graphicOptions.Draw(ResultType.BEAM_MOMENT))
        {
            return;
        }

        // Scale value used only by the single-stage path; the envelope path keeps its own running
        // max.
        double localMaxValue = 0;
        // The design assumption stored on this view model wins, and the application-wide current
        // one is the fallback. If both are null, the lists stay empty and no diagram is made.
        var designAssumption = this._currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;

        // New list instances replace the old ones instead of clearing them, so code that still
        // holds a previous list keeps its old objects.
        ResultBeamMomentDOList = new List<ResultBeamMomentDO>();
        ResultCaverMomentCapacityDOList = new List<ResultCaverMomentCapacityDO>();
        ResultSteelWorldMomentCapacityDOList = new List<ResultSteelWorldMomentCapacityDO>();
        // Filled by whichever path runs, then walked at the end to link the diagrams that belong
        // to the same element.
        List<WallElement> wallElementList = new List<WallElement>();
        // The three by-id maps are filled only in the single-stage path, so the linking loop at
        // the end makes no links after an envelope draw.
        Dictionary<int, ResultBeamMomentDO> resultBeamMomentDOByWallElementId = new Dictionary<int, ResultBeamMomentDO>();
        Dictionary<int, ResultCaverMomentCapacityDO> resultCaverMomentCapacityDOByWallElementId = new Dictionary<int, ResultCaverMomentCapacityDO>();
        Dictionary<int, ResultSteelWorldMomentCapacityDO> resultSteelWorldMomentCapacityDOByWallElementId = new Dictionary<int, ResultSteelWorldMomentCapacityDO>();

        if (designAssumption != null)
        {
            // Envelope mode: results from several design assumptions and stages are merged into
            // left and right bounds for each element.
            if (_graphicOptions.DrawEnvelopeResult)
            {
                // Each tuple is (design assumption id, stage id), since the lookups below use
                // Item1 as a design assumption id.
                List<Tuple<int, int>> designAssumptionIdAndStageIdList = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                var newDesignAssumptionIdAndStageIdList = new List<Tuple<int, int>>();
                var designAssumptionIdList = new List<int>();
                var designAssumptionFlsIdList = new List<int>();
                var designAssumptionSlsIdList = new List<int>();
                if (designAssumptionIdAndStageIdList != null)
                {
                    // Sorts the chosen pairs by design assumption. Pairs whose design assumption
                    // is not found are dropped from every list built here. The unfiltered
                    // designAssumptionIdAndStageIdList still reaches the beam envelope and the
                    // SteelWorld envelope below.
                    foreach (var tuple in designAssumptionIdAndStageIdList)
                    {
                        DesignAssumption da = ServiceLocator.MainModelService.GetDesignAssumptionById(tuple.Item1);
                        if (da != null)
                        {
                            // Only pairs with the service limit state go to
                            // newDesignAssumptionIdAndStageIdList and designAssumptionSlsIdList,
                            // and the CAVER envelope is built from these. Example: pairs (3,1),
                            // (3,2) and (5,1), where only 3 is a service assumption, give the SLS
                            // id list [3] and the filtered pairs (3,1) and (3,2).
                            if (da.LimitState == LimitStateEnum.SERVICE)
                            {
                                newDesignAssumptionIdAndStageIdList.Add(Tuple.Create(tuple.Item1, tuple.Item2));
                                if (!designAssumptionSlsIdList.Contains(tuple.Item1))
                                {
                                    designAssumptionSlsIdList.Add(tuple.Item1);
                                }
                            }

                            // Contains keeps each id once even when a design assumption appears
                            // with several stages. designAssumptionIdList and
                            // designAssumptionFlsIdList end up holding the same ids.
                            if (!designAssumptionIdList.Contains(tuple.Item1))
                            {
                                designAssumptionIdList.Add(tuple.Item1);
                            }

                            if (!designAssumptionFlsIdList.Contains(tuple.Item1))
                            {
                                designAssumptionFlsIdList.Add(tuple.Item1);
                            }
                        }
                    }
                }



                // A single envelope result service covers all the selected design assumptions. If
                // it is null, envelope mode creates no diagram at all, beam or capacity.
                var paratieBeamResultService = ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(_stage.Parent, designAssumptionIdList, true);
                if (paratieBeamResultService != null)
                {
                    DesignSection designSection = _stage.Parent;
                    var max = 0.0;
                    // Only visible structural elements that are wall elements are collected; every
                    // other element type is skipped.
                    foreach (var baseStructuralElement in designSection.GetVisibleStructuralElementList())
                    {
                        if (baseStructuralElement is WallElement wallElement)
                        {
                            // The envelope for this element is recomputed from the selected pairs
                            // before its maximum is read, so the scale follows the current
                            // selection.
                            paratieBeamResultService.UpdateMomentEnvelope(wallElement.Id, designAssumptionIdAndStageIdList);
                            var z = paratieBeamResultService.GetMomentEnvelopeMax(wallElement.Id);
                            if (z != null)
                            {
                                // The absolute value lets a large negative moment set the scale
                                // too. Example: an envelope max of -120 with a running max of 80
                                // gives 120. An element with no envelope max leaves the running
                                // max unchanged.
                                max = Math.Max(Math.Abs(z.Value), max);
                            }
                            wallElementList.Add(wallElement);
                        }
                    }


                    //CAVER & SteelWorld start
                    var caverMomentCapacityLeftByElementGivenDesignSectionDic = new Dictionary<WallElement, List<ZValuePair>>();
                    var caverMomentCapacityRightByElementGivenDesignSectionDic = new Dictionary<WallElement, List<ZValuePair>>();
                    var steelWorldMomentCapacityByElementGivenDesignSectionDic = new Dictionary<WallElement, List<ZValuePair>>();
                    // Declared outside the loop, but both services are requested again for each
                    // wall element, because each request is made per wall.
                    SteelWorldResultService steelWorldResultService = null;
                    CaverResultService caverResultService = null;
                    // Every wall element gets an empty list in all three dictionaries first, so
                    // the indexers below always find a key, and the diagram loops later skip
                    // elements whose lists stay empty.
                    foreach (var wallElement in wallElementList)
                    {
                        caverMomentCapacityLeftByElementGivenDesignSectionDic.Add(wallElement, new List<ZValuePair>());
                        caverMomentCapacityRightByElementGivenDesignSectionDic.Add(wallElement, new List<ZValuePair>());
                        steelWorldMomentCapacityByElementGivenDesignSectionDic.Add(wallElement, new List<ZValuePair>());

                        // CAVER capacities come from the service limit state design assumptions
                        // only; SteelWorld below uses all the selected ids.
                        caverResultService = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(_stage.Parent, designAssumptionSlsIdList, wallElement.Wall);
                        var caverDomainResultService = ServiceLocator.VerificationService.GetCaverDomainResultService();
                        // Needs both a service and the ENVELOPE_MOMENT_CAPACITY_CAVER option;
                        // otherwise the element's CAVER lists stay empty and it gets no CAVER
                        // diagram.
                        if (caverResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER))
                        {
                            // The boolean picks the side: false fills the left list and true fills
                            // the right list.
                            var caverMomentCapacityEnvelopeLeftList = caverResultService.GetEnvelopeLeftOrRight((int)ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER, false, newDesignAssumptionIdAndStageIdList, _stage.Parent, wallElement);
                            var caverMomentCapacityEnvelopeRightList = caverResultService.GetEnvelopeLeftOrRight((int)ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER, true, newDesignAssumptionIdAndStageIdList, _stage.Parent, wallElement);
                            if (caverMomentCapacityEnvelopeLeftList != null)
                            {
                                foreach (var caverEnvelopePair in caverMomentCapacityEnvelopeLeftList)
                                {
                                    // The left-side capacity is stored as an absolute value, while
                                    // the right side below keeps the sign returned by the service.
                                    // Each point also carries its reinforcement name as RCsection.
                                    var zValuePair = new ZValuePair(caverEnvelopePair.Z, Math.Abs(caverEnvelopePair.Value.Capacity.My));
                                    zValuePair.RCsection = caverEnvelopePair.Value.ReinforcementName;
                                    // Contains goes by ZValuePair equality, so a point that
                                    // repeats across design assumptions or stages is added once.
                                    if (!caverMomentCapacityLeftByElementGivenDesignSectionDic[wallElement].Contains(zValuePair))
                                    {
                                        caverMomentCapacityLeftByElementGivenDesignSectionDic[wallElement].Add(zValuePair);
                                    }
                                }
                                if (caverMomentCapacityLeftByElementGivenDesignSectionDic != null)
                                {
                                    // The scale is also widened by the CAVER capacity maximum,
                                    // taken as an absolute value, of the current design assumption
                                    // rather than of the selected ones.
                                    var m = caverResultService.GetCaverMomentCapacityMax(wallElement.Id, designAssumption.Id);
                                    max = Math.Max(max, Math.Abs(m));
                                }
                            }

                            if (caverMomentCapacityEnvelopeRightList != null)
                            {
                                foreach (var caverEnvelopePair in caverMomentCapacityEnvelopeRightList)
                                {
                                    // The right-side My goes in with its sign, unlike the left
                                    // side.
                                    var zValuePair = new ZValuePair(caverEnvelopePair.Z, caverEnvelopePair.Value.Capacity.My);
                                    zValuePair.RCsection = caverEnvelopePair.Value.ReinforcementName;
                                    if (!caverMomentCapacityRightByElementGivenDesignSectionDic[wallElement].Contains(zValuePair))
                                    {
                                        caverMomentCapacityRightByElementGivenDesignSectionDic[wallElement].Add(zValuePair);
                                    }
                                }
                                if (caverMomentCapacityRightByElementGivenDesignSectionDic != null)
                                {
                                    var m = caverResultService.GetCaverMomentCapacityMax(wallElement.Id, designAssumption.Id);
                                    max = Math.Max(max, Math.Abs(m));
                                }
                            }
                        }

                        // The SteelWorld service is requested with designAssumptionFlsIdList,
                        // which holds every selected design assumption whatever its limit state.
                        steelWorldResultService = ServiceLocator.VerificationService.GetSteelWorldResultServiceForEnvelope(_stage.Parent, designAssumptionFlsIdList, wallElement.Wall);
                        if (steelWorldResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD))
                        {
                            // Errors are checked for the current stage and design assumption. If
                            // there are any, this element gets no SteelWorld points and so no
                            // SteelWorld diagram.
                            var steelWorldErrorList = steelWorldResultService.GetErrors(wallElement.Id, this._stage.Id, designAssumption.Id);
                            if (steelWorldErrorList != null && steelWorldErrorList.Count > 0)
                            {
                                // The message is each error description on its own line, followed
                                // by the localized SteelWorld capacity message.
                                string msg = string.Empty;
                                foreach (VerificationModule.Result.SteelWorldErrorByWallDesignAssumptionStageElement e in steelWorldErrorList)
                                {
                                    msg += e.ErrorDescription + Environment.NewLine;
                                }
                                msg += ParatiePlusLocalization.GlobalRes.MessageBox_ResultSteelWorldCapacity;
                                // _messageError is overwritten for each failing element, so only
                                // the text of the last such element remains. The remembered
                                // SteelWorld capacity view flag is also turned off.
                                this._messageError = msg;
                                RememberedResults._viewShowResultStlwCapacity = false;
                            }
                            else
                            {
                                // Unlike CAVER, the SteelWorld envelope takes the unfiltered
                                // pairs, and MomentCapacity is stored as returned, without taking
                                // an absolute value.
                                var steelWorldMomentCapacityEnvelopeList = steelWorldResultService.GetEnvelope((int)ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD, designAssumptionIdAndStageIdList, _stage.Parent, wallElement);
                                if (steelWorldMomentCapacityEnvelopeList != null)
                                {
                                    foreach (var steelWorldEnvelopePair in steelWorldMomentCapacityEnvelopeList)
                                    {
                                        var zValuePair = new ZValuePair(steelWorldEnvelopePair.Z, steelWorldEnvelopePair.Value.MomentCapacity);
                                        if (!steelWorldMomentCapacityByElementGivenDesignSectionDic[wallElement].Contains(zValuePair))
                                        {
                                            steelWorldMomentCapacityByElementGivenDesignSectionDic[wallElement].Add(zValuePair);
                                        }
                                    }
                                    if (steelWorldMomentCapacityByElementGivenDesignSectionDic != null)
                                    {
                                        // The scale is widened by the SteelWorld capacity maximum
                                        // of the current design assumption, as an absolute value.
                                        var m = steelWorldResultService.GetSteelWorldMomentCapacityMax(wallElement.Id, designAssumption.Id);
                                        max = Math.Max(max, Math.Abs(m));
                                    }
                                }
                            }
                        }
                    }

                    // The union of keys covers an element found in either dictionary. A CAVER
                    // diagram is made only for an element with at least one left or right point,
                    // and it gets the shared max, so it is drawn to the same scale as the beam
                    // envelope.
                    if (caverMomentCapacityLeftByElementGivenDesignSectionDic.Count + caverMomentCapacityRightByElementGivenDesignSectionDic.Count > 0)
                    {
                        string uom = paratieBeamResultService.GetMomentUom();
                        foreach (var wallElement in caverMomentCapacityLeftByElementGivenDesignSectionDic.Keys.Union(caverMomentCapacityRightByElementGivenDesignSectionDic.Keys))
                        {
                            var zValuesLeft = caverMomentCapacityLeftByElementGivenDesignSectionDic.ContainsKey(wallElement) ? caverMomentCapacityLeftByElementGivenDesignSectionDic[wallElement] : new List<ZValuePair>();
                            // A missing key falls back to an empty list, so the constructor never
                            // receives null for either side.
                            var zValuesRigltAlreadyInverted = caverMomentCapacityRightByElementGivenDesignSectionDic.ContainsKey(wallElement) ? caverMomentCapacityRightByElementGivenDesignSectionDic[wallElement] : new List<ZValuePair>();
                            if (zValuesLeft.Count + zValuesRigltAlreadyInverted.Count > 0)
                            {
                                var resultCaverMomentCapacityDO = new ResultCaverMomentCapacityDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, zValuesLeft, zValuesRigltAlreadyInverted, wallElement, ResultsDiagramRes.TitleCaverMomentCapacity, uom, max, _graphicOptions);
                                this.ResultCaverMomentCapacityDOList.Add(resultCaverMomentCapacityDO);
                            }
                        }
                    }

                    // A SteelWorld diagram is made only for an element with at least one point,
                    // and it is drawn with the same shared max.
                    if (steelWorldMomentCapacityByElementGivenDesignSectionDic.Count > 0)
                    {
                        string uom = paratieBeamResultService.GetMomentUom();
                        foreach (var pair in steelWorldMomentCapacityByElementGivenDesignSectionDic)
                        {
                            WallElement wallElement = pair.Key;
                            List<ZValuePair> zValues = pair.Value;
                            if (zValues.Count > 0)
                            {
                                // The same list is passed for both sides of the SteelWorld
                                // diagram.
                                var resultSteelWorldMomentCapacityDO = new ResultSteelWorldMomentCapacityDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, zValues, zValues, wallElement, ResultsDiagramRes.TitleSteelworldMomentCapacity, uom, max, _graphicOptions);
                                ResultSteelWorldMomentCapacityDOList.Add(resultSteelWorldMomentCapacityDO);
                            }
                        }
                    }
                    //CAVER end

                    if (_graphicOptions.Draw(ResultType.BEAM_MOMENT))
                    {
                        // In envelope mode every beam diagram uses the max gathered above, so the
                        // moments and capacities of all elements share one scale.
                        foreach (var wallElement in wallElementList)
                        {
                            Wall wall = wallElement.Wall;
                            // The envelope is recomputed with the same pairs as in the max loop
                            // before the left and right bounds are read.
                            paratieBeamResultService.UpdateMomentEnvelope(wallElement.Id, designAssumptionIdAndStageIdList);
                            var envelopeRight = paratieBeamResultService.GetMomentEnvelopeRight(wallElement.Id);
                            var envelopeLeft = paratieBeamResultService.GetMomentEnvelopeLeft(wallElement.Id);
                            string uom = paratieBeamResultService.GetMomentUom();
                            // An empty envelope side becomes null, so the diagram gets either data
                            // or null for each side, never an empty list.
                            if (envelopeRight != null && envelopeRight.Count == 0)
                            {
                                envelopeRight = null;
                            }

                            if (envelopeLeft != null && envelopeLeft.Count == 0)
                            {
                                envelopeLeft = null;
                            }
                            // The element label is the empty string here, and the flag is true,
                            // where the single-stage path passes false.
                            var resultBeamMomentDO = new ResultBeamMomentDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, envelopeLeft, envelopeRight, wall, wallElement, max, uom, string.Empty, true, _graphicOptions);
                            this.ResultBeamMomentDOList.Add(resultBeamMomentDO);
                        }
                    }
                }
            }
            else
            {
                // Single-stage mode: the scale comes from GetMaxForSlabAndWall for this design
                // assumption and is shared by the beam and capacity diagrams below.
                localMaxValue = this.GetMaxForSlabAndWall(designAssumption, ResultType.BEAM_MOMENT);

                // All three services belong to the one current design assumption. CAVER and
                // SteelWorld may each be null, but without the beam result service nothing is
                // drawn.
                ParatieBeamResultService paratieBeamResultService = ServiceLocator.AnalysisService.GetParatieBeamResultService(this._stage.Parent, designAssumption, false);
                CaverResultService caverResultService = ServiceLocator.VerificationService.GetCaverResultService(_stage.Parent, designAssumption);
                SteelWorldResultService steelWorldResultService = ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, designAssumption);
                if (paratieBeamResultService != null)
                {
                    var caverMomentCapacityByElementGivenDesignSectionDic = new Dictionary<WallElement, List<ZValuePair>>();
                    var steelWorldMomentCapacityByElementGivenDesignSectionDic = new Dictionary<WallElement, List<ZValuePair>>();

                    var designSection = this._stage.Parent;

                    // Replaces the empty list with the wall elements active in this stage, so the
                    // linking loop at the end walks the same elements.
                    wallElementList = ServiceLocator.ActivationService.GetActiveWallElementsByStage(this._stage);

                    foreach (var wallElement in wallElementList)
                    {
                        // Each element starts with empty capacity lists, as in the envelope path,
                        // so the indexers below always find a key.
                        caverMomentCapacityByElementGivenDesignSectionDic.Add(wallElement, new List<ZValuePair>());
                        steelWorldMomentCapacityByElementGivenDesignSectionDic.Add(wallElement, new List<ZValuePair>());

                        if (caverResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER))
                        {
                            var caverMomentCapacityList = caverResultService.GetSafetyFactorResult(wallElement.Id, this._stage.Id, designAssumption.Id);
                            if (caverMomentCapacityList != null)
                            {
                                foreach (var caverPair in caverMomentCapacityList)
                                {
                                    // A point whose Capacity is null is kept with zero capacity
                                    // rather than skipped, so the CAVER diagram still has a point
                                    // at that depth.
                                    double y = 0;
                                    if (caverPair.Value.Capacity != null)
                                    {
                                        y = caverPair.Value.Capacity.My;
                                    }
                                    var zValuePair = new ZValuePair(caverPair.Z, y);
                                    zValuePair.RCsection = caverPair.Value.ReinforcementName;
                                    // A point equal to one already stored is added once.
                                    if (!caverMomentCapacityByElementGivenDesignSectionDic[wallElement].Contains(zValuePair))
                                    {
                                        caverMomentCapacityByElementGivenDesignSectionDic[wallElement].Add(zValuePair);
                                    }
                                }
                            }
                        }

                        // Same handling as the envelope path: any SteelWorld error for this
                        // element, stage and design assumption replaces the element's points with
                        // a message in _messageError.
                        if (steelWorldResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD))
                        {
                            var steelWorldErrorList = steelWorldResultService.GetErrors(wallElement.Id, this._stage.Id, designAssumption.Id);
                            if (steelWorldErrorList != null && steelWorldErrorList.Count > 0)
                            {
                                string msg = string.Empty;
                                foreach (VerificationModule.Result.SteelWorldErrorByWallDesignAssumptionStageElement e in steelWorldErrorList)
                                {
                                    msg += e.ErrorDescription + Environment.NewLine;
                                }
                                msg += ParatiePlusLocalization.GlobalRes.MessageBox_ResultSteelWorldCapacity;
                                this._messageError = msg;
                                RememberedResults._viewShowResultStlwCapacity = false;
                            }
                            else
                            {
                                // SteelWorld results for this element in this stage alone;
                                // MomentCapacity is stored as returned.
                                var steelWorldCapacityList = steelWorldResultService.GetElementResult(wallElement.Id, this._stage.Id, designAssumption.Id);
                                if (steelWorldCapacityList != null)
                                {
                                    foreach (var steelWorldPair in steelWorldCapacityList)
                                    {
                                        var zValuePair = new ZValuePair(steelWorldPair.Z, steelWorldPair.Value.MomentCapacity);
                                        if (!steelWorldMomentCapacityByElementGivenDesignSectionDic[wallElement].Contains(zValuePair))
                                        {
                                            steelWorldMomentCapacityByElementGivenDesignSectionDic[wallElement].Add(zValuePair);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (this._graphicOptions.Draw(ResultType.BEAM_MOMENT))
                    {
                        foreach (var wallElement in wallElementList)
                        {
                            Wall wall = wallElement.Wall;
                            // When the wall has slave elements, the diagram is labelled with the
                            // element name; otherwise the label is empty.
                            bool doExistsSlaveElements = ServiceLocator.WallElementService.ExistSlaveElements(designSection, wall);
                            // Moment results for this stage only. The list goes into the
                            // right-side argument with null on the left, and the flag is false
                            // where the envelope path passes true.
                            var elementList = paratieBeamResultService.GetMomentResult(wallElement.Id, this._stage.Id, designAssumption.Id);
                            string uom = paratieBeamResultService.GetMomentUom();
                            if (elementList != null)
                            {
                                string slaveElementName = string.Empty;
                                if (doExistsSlaveElements)
                                {
                                    slaveElementName = wallElement.Name;
                                }
                                ResultBeamMomentDO resultBeamMomentDO = new ResultBeamMomentDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, null, elementList, wall, wallElement, localMaxValue, uom, slaveElementName, false, _graphicOptions);
                                this.ResultBeamMomentDOList.Add(resultBeamMomentDO);
                                // Dictionary.Add throws on a repeated key, so the wall element ids
                                // in the active list must be unique.
                                resultBeamMomentDOByWallElementId.Add(wallElement.Id, resultBeamMomentDO);
                            }
                        }
                    }

                    // Only elements with at least one CAVER point get a diagram. This constructor
                    // takes a single list, where the envelope path passes left and right lists.
                    if (caverMomentCapacityByElementGivenDesignSectionDic.Count > 0)
                    {
                        foreach (var pair in caverMomentCapacityByElementGivenDesignSectionDic)
                        {
                            WallElement wallElement = pair.Key;
                            List<ZValuePair> zValues = pair.Value;
                            if (zValues.Count > 0)
                            {
                                string uom = paratieBeamResultService.GetMomentUom();
                                var resultCaverMomentCapacityDO = new ResultCaverMomentCapacityDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, zValues, wallElement, ResultsDiagramRes.TitleCaverMomentCapacity, uom, localMaxValue, _graphicOptions);
                                this.ResultCaverMomentCapacityDOList.Add(resultCaverMomentCapacityDO);
                                // Registering the diagram by id lets the final loop connect it to
                                // the beam diagram of the same element.
                                resultCaverMomentCapacityDOByWallElementId.Add(wallElement.Id, resultCaverMomentCapacityDO);
                            }
                        }
                    }

                    if (steelWorldMomentCapacityByElementGivenDesignSectionDic.Count > 0)
                    {
                        foreach (var pair in steelWorldMomentCapacityByElementGivenDesignSectionDic)
                        {
                            WallElement wallElement = pair.Key;
                            List<ZValuePair> zValues = pair.Value;
                            if (zValues.Count > 0)
                            {
                                string uom = paratieBeamResultService.GetMomentUom();
                                // The SteelWorld list is passed for both sides, as in the envelope
                                // path, and is scaled with localMaxValue.
                                var resultSteelWorldMomentCapacityDO = new ResultSteelWorldMomentCapacityDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, zValues, zValues, wallElement, ResultsDiagramRes.TitleSteelworldMomentCapacity, uom, localMaxValue, _graphicOptions);
                                this.ResultSteelWorldMomentCapacityDOList.Add(resultSteelWorldMomentCapacityDO);
                                resultSteelWorldMomentCapacityDOByWallElementId.Add(wallElement.Id, resultSteelWorldMomentCapacityDO);
                            }
                        }
                    }
                }
            }

            // Links each beam-moment diagram with the CAVER and SteelWorld diagrams of its element
            // in both directions; an element without a beam diagram gets no links.
            foreach (var wallElement in wallElementList)
            {
                if (resultBeamMomentDOByWallElementId.ContainsKey(wallElement.Id))
                {
                    if (resultCaverMomentCapacityDOByWallElementId.ContainsKey(wallElement.Id))
                    {
                        resultBeamMomentDOByWallElementId[wallElement.Id].AddConnectedDO(resultCaverMomentCapacityDOByWallElementId[wallElement.Id]);
                        resultCaverMomentCapacityDOByWallElementId[wallElement.Id].AddConnectedDO(resultBeamMomentDOByWallElementId[wallElement.Id]);
                    }

                    if (resultSteelWorldMomentCapacityDOByWallElementId.ContainsKey(wallElement.Id))
                    {
                        resultBeamMomentDOByWallElementId[wallElement.Id].AddConnectedDO(resultSteelWorldMomentCapacityDOByWallElementId[wallElement.Id]);
                        resultSteelWorldMomentCapacityDOByWallElementId[wallElement.Id].AddConnectedDO(resultBeamMomentDOByWallElementId[wallElement.Id]);
                    }
                }
            }
        }
    }
    #endregion
}
