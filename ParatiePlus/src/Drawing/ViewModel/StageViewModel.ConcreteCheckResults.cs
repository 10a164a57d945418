/*
 * Fills four lists of drawing objects with per-wall-element check diagrams for this stage: shear,
 * crack width, concrete and rebar. Each method picks the view's design assumption or the
 * application's current one, clears its list, and stops unless its result type is enabled and an
 * assumption exists. In envelope mode it filters the application-wide assumption-and-stage pairs
 * by limit state, fetches a result service per element for the kept assumption ids, and merges
 * envelope points. Otherwise it queries one result service for the current assumption and this
 * stage. In both modes each drawing object receives its element's deduplicated depth-value pairs
 * and a running maximum carried across elements.
 */
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using VerificationModule.Result;
using VerificationModule.Service;
using VerificationModule.Utils;

namespace ParatiePlus.Drawing.ViewModel
{
    /// <summary>
    /// 阶段的窗口
    /// </summary>
    public partial class StageViewModel : MvvmlightCompatViewModel 
    {
        #region Methods

        /// <summary>
        /// Builds one shear safety-factor diagram per wall element for this stage. It uses either
        /// the current design assumption or an envelope over the chosen assumption and stage pairs.
        /// </summary>
        public void DrawResultTSFShear()
        {
            // The assumption set on this view takes priority. The application-wide current
            // assumption is used only when none is set here.
            DesignAssumption designAssumption = _currentDesignAssumption;
            if (designAssumption == null)
                designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            // The list is replaced before any check, so it is empty when the option is off or no
            // assumption exists. Diagrams from an earlier call are never kept.
            ResultCaverTSFShearDOList = new List<ResultCaverTSFShearDO>();
            // The gate uses the shear envelope result type in both branches below, so the
            // single-assumption diagram also depends on that option being on.
            if (_graphicOptions.Draw(ResultType.ENVELOPE_RATIO_SHEAR_CAVER))
            {
                // Both branches require an assumption here. The envelope branch below reads only
                // the chosen pairs and never this assumption's fields.
                if (designAssumption != null)
                {
                    // The mode comes from this view's options, while the pairs below come from the
                    // application-wide GraphicOptions.
                    if (_graphicOptions.DrawEnvelopeResult)
                    {
                        // Each tuple pairs a design assumption id (Item1) with a stage id (Item2).
                        List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraph
                            = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                        // validList keeps the surviving pairs in input order, repeated pairs
                        // included. designIdList holds each kept assumption id once and is what
                        // the envelope service is built from.
                        List<Tuple<int, int>> validList = new List<Tuple<int, int>>();
                        List<int> stageIdList = new List<int>();
                        List<int> designIdList = new List<int>();
                        // A null selection leaves both lists empty. The element loop still runs,
                        // and each service is then requested for no assumption ids.
                        if (designAssumptionIdAndStageIdForEnvelopeGraph != null)
                        {
                            foreach (var item in designAssumptionIdAndStageIdForEnvelopeGraph)
                            {
                                var dAssump = ServiceLocator.MainModelService.GetDesignAssumptionById(item.Item1);
                                // Only pairs whose assumption uses the strength-and-accidental
                                // limit state enter the shear envelope. Pairs with an unknown
                                // assumption id are dropped.
                                if (dAssump != null && dAssump.LimitState == LimitStateEnum.ULTIMATE)
                                {
                                    // Example: pairs (3,1), (3,2) and (5,1), where only assumption
                                    // 3 is ultimate, give validList (3,1), (3,2) and designIdList
                                    // [3].
                                    validList.Add(Tuple.Create(item.Item1, item.Item2));
                                    if (!designIdList.Contains(item.Item1) && !designIdList.Contains(item.Item1))
                                    {
                                        designIdList.Add(item.Item1);
                                    }
                                    if (!stageIdList.Contains(item.Item2))
                                    {
                                        stageIdList.Add(item.Item2);
                                    }
                                }
                            }
                        }

                        // The envelope branch takes every wall element of the stage. The
                        // single-assumption branch below takes only the elements active in the
                        // stage.
                        List<BaseWallElement> activeElementList = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(_stage);
                        CaverResultService caverResultServiceForEnvelope = null;
                        // A null element list produces no diagrams. An empty one leaves the
                        // running maximum at zero.
                        if (activeElementList != null)
                        {
                            // This is a running maximum across elements and is not reset per
                            // element. Each diagram gets the largest value seen so far, including
                            // earlier elements. Example: element A has a maximum of 1.2 and
                            // element B has 0.8, so B is drawn with 1.2.
                            double finalShear = 0.0;
                            foreach (var ele in activeElementList)
                            {
                                // The service is fetched per element because it depends on the
                                // element's wall as well as the kept assumption ids.
                                caverResultServiceForEnvelope
                                    = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(
                                        _stage.Parent, designIdList, ele.Wall);
                                // A null service skips only this element, and the running maximum
                                // keeps its value for the next one.
                                if (caverResultServiceForEnvelope != null)
                                {
                                    // The envelope points are merged over the kept pairs for this
                                    // element and the stage's parent, with the result type passed
                                    // as its integer value.
                                    var infoAll
                                        = caverResultServiceForEnvelope.GetEnvelope((int)ResultType.ENVELOPE_RATIO_SHEAR_CAVER, validList, _stage.Parent, ele);
                                    // The element's maximum is taken over the same kept pairs, so
                                    // points and scale come from one filtered set.
                                    finalShear = Math.Max(finalShear,
                                        caverResultServiceForEnvelope.GetSafetyFactorResultShearDir3MaxForEnvelope(ele.Id, validList));

                                    // While the running maximum is still zero, the element gets no
                                    // diagram, even if it has points.
                                    if (infoAll != null && infoAll.Count > 0 && finalShear != 0.0)
                                    {
                                        List<ZValuePair> infoList = new List<ZValuePair>();
                                        foreach (ZValueCaverPair item in infoAll)
                                        {
                                            // Each envelope point maps to at most one pair holding
                                            // its depth, a ShearDir3 ratio and that ratio's report
                                            // text.
                                            ZValuePair zValuePair;
                                            // When a point carries more than one shear ratio, the
                                            // second entry is plotted. Otherwise the first entry
                                            // is plotted, if there is one.
                                            if (item.Value.RatioShearList.Count > 1)
                                            {
                                                zValuePair = new ZValuePair(item.Z, item.Value.RatioShearList[1].ShearDir3
                                                , item.Value.RatioShearList[1].Report);
                                                // A pair equal to one already listed is skipped, so
                                                // repeated depths from the envelope are plotted
                                                // once.
                                                if (!infoList.Contains(zValuePair))
                                                {
                                                    infoList.Add(zValuePair);
                                                }
                                            }

                                            else if (item.Value.RatioShearList.Count != 0)
                                            {
                                                // Example: a point with one ratio plots entry 0, a
                                                // point with three plots entry 1 and ignores the
                                                // third, and a point with none adds nothing.
                                                zValuePair = new ZValuePair(item.Z, item.Value.RatioShearList[0].ShearDir3
                                                , item.Value.RatioShearList[0].Report);
                                                if (!infoList.Contains(zValuePair))
                                                {
                                                    infoList.Add(zValuePair);
                                                }
                                            }
                                        }
                                        // An element whose points all collapsed to nothing gets no
                                        // drawing object.
                                        if (infoList.Count > 0)
                                        {
                                            // Each drawing object gets the view's shared result,
                                            // sensitive, edit and overlay canvases, its element's
                                            // pairs, and the running maximum as it stands after
                                            // this element.
                                            ResultCaverTSFShearDO DO
                                                    = new ResultCaverTSFShearDO(_geometryInfo, ResultCanvas,
                                                            ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, infoList, ele, finalShear, _graphicOptions);
                                            // The list follows element order. Elements that
                                            // produced no pairs simply leave no entry.
                                            ResultCaverTSFShearDOList.Add(DO);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Here no assumption filter applies. The current assumption is used
                        // whatever its limit state.
                        CaverResultService caverResultService = ServiceLocator.VerificationService.GetCaverResultService(_stage.Parent, designAssumption);
                        List<BaseWallElement> activeElementList = ServiceLocator.ActivationService.GetActiveBaseWallElementsByStage(_stage);
                        // A null service leaves the list empty for this stage.
                        if (caverResultService != null)
                        {
                            double finalShear = 0.0;
                            foreach (var ele in activeElementList)
                            {
                                // The points query is keyed by element, stage and assumption,
                                // while the maximum query below passes no stage id.
                                var infoAll = caverResultService.GetSafetyFactorResult(ele.Id, _stage.Id, designAssumption.Id);
                                // The maximum is updated even when this element has no points. A
                                // later element can still be scaled by it.
                                finalShear = Math.Max(finalShear, caverResultService.GetSafetyFactorResultShearDir3Max(ele.Id, designAssumption.Id));

                                // This is the same zero test as in the envelope branch: a point
                                // list yields no diagram while the running maximum is zero.
                                if (infoAll != null && infoAll.Count > 0 && finalShear != 0.0)
                                {
                                    List<ZValuePair> infoList = new List<ZValuePair>();
                                    foreach (ZValueCaverPair item in infoAll)
                                    {
                                        // Points without any shear ratio are skipped rather than
                                        // plotted as zero.
                                        if (item.Value.RatioShearList.Count != 0)
                                        {
                                            // These defaults are always overwritten, since both
                                            // branches below assign both values.
                                            float shear = 0.0f;
                                            string shearReport = String.Empty;
                                            // Example: one ratio uses entry 0, and two or more use
                                            // entry 1, matching the envelope branch's choice.
                                            if (item.Value.RatioShearList.Count == 1)
                                            {
                                                shear = item.Value.RatioShearList[0].ShearDir3;
                                                shearReport = item.Value.RatioShearList[0].Report;
                                            }
                                            else
                                            {
                                                shear = item.Value.RatioShearList[1].ShearDir3;
                                                shearReport = item.Value.RatioShearList[1].Report;
                                            }
                                            // Duplicates are skipped through the list's Contains,
                                            // which relies on ZValuePair's equality.
                                            ZValuePair zValuePair = new ZValuePair(item.Z, shear, shearReport);
                                            if (!infoList.Contains(zValuePair))
                                            {
                                                infoList.Add(zValuePair);
                                            }
                                        }
                                    }
                                    if (infoList.Count > 0)
                                    {
                                        // Built the same way as in the envelope branch, with the
                                        // maximum taken from the current assumption only.
                                        ResultCaverTSFShearDO DO
                                                = new ResultCaverTSFShearDO(_geometryInfo, ResultCanvas,
                                                        ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, infoList, ele, finalShear, _graphicOptions);
                                        ResultCaverTSFShearDOList.Add(DO);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one crack-width diagram per wall element for this stage. It uses either the
        /// current design assumption or an envelope over the chosen assumption and stage pairs.
        /// </summary>
        public void DrawResultCrackWidth()
        {
            // The view's own assumption is preferred, and the application's current assumption is
            // the fallback, as in the shear diagram.
            DesignAssumption designAssumption = _currentDesignAssumption;
            if (designAssumption == null)
                designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            // The list is cleared first, so switching the option off or lacking an assumption
            // leaves no crack-width diagrams.
            ResultCaverCrackWidthDOList = new List<ResultCaverCrackWidthDO>();
            // Only the crack-width result option gates this method. The envelope branch further
            // filters by limit state.
            if (_graphicOptions.Draw(ResultType.ENVELOPE_CRACK_WIDTH))
            {
                if (designAssumption != null)
                {
                    // Envelope mode merges the chosen assumption-and-stage pairs. Otherwise only
                    // the current assumption and this stage are read.
                    if (_graphicOptions.DrawEnvelopeResult)
                    {
                        List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraph
                            = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                        List<Tuple<int, int>> validList = new List<Tuple<int, int>>();
                        List<int> stageIdList = new List<int>();
                        List<int> designIdList = new List<int>();
                        if (designAssumptionIdAndStageIdForEnvelopeGraph != null)
                        {
                            foreach (var item in designAssumptionIdAndStageIdForEnvelopeGraph)
                            {
                                // An id with no matching assumption is dropped before its limit
                                // state is read.
                                var dAssump = ServiceLocator.MainModelService.GetDesignAssumptionById(item.Item1);
                                // Only pairs whose assumption uses one of the three serviceability
                                // limit states enter the crack-width envelope.
                                if (dAssump != null)

                                    if (dAssump.LimitState == LimitStateEnum.SERVICE || dAssump.LimitState == LimitStateEnum.SERVICE_FREQUENT
                                    || dAssump.LimitState == LimitStateEnum.SERVICE_PERMANENT)
                                    {
                                        // Example: pair (4,2) with a frequent-service assumption
                                        // and pair (6,2) with an ultimate one leave only (4,2) and
                                        // designIdList [4].
                                        validList.Add(Tuple.Create(item.Item1, item.Item2));
                                        if (!designIdList.Contains(item.Item1) && !designIdList.Contains(item.Item1))
                                        {
                                            designIdList.Add(item.Item1);
                                        }
                                        if (!stageIdList.Contains(item.Item2))
                                        {
                                            stageIdList.Add(item.Item2);
                                        }
                                    }
                            }
                        }

                        // All wall elements of the stage are taken here, not only those active in
                        // it.
                        List<BaseWallElement> activeElementList = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(_stage);
                        CaverResultService caverResultServiceForEnvelope = null;
                        if (activeElementList != null)
                        {
                            // This is a running maximum over elements, so later diagrams share the
                            // largest width seen so far. Example: widths 0.3 then 0.2 give the
                            // second element 0.3.
                            double finalCrackWidth = 0.0;
                            foreach (var ele in activeElementList)
                            {
                                // The envelope service depends on the element's wall, so it is
                                // looked up again for each element.
                                caverResultServiceForEnvelope
                                    = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(
                                        _stage.Parent, designIdList, ele.Wall);
                                // A null service skips the element without touching the running
                                // maximum.
                                if (caverResultServiceForEnvelope != null)
                                {
                                    // These are the crack-width envelope points for this element
                                    // over the kept pairs.
                                    var infoAll
                                        = caverResultServiceForEnvelope.GetEnvelope((int)ResultType.ENVELOPE_CRACK_WIDTH, validList, _stage.Parent, ele);
                                    // The maximum is raised before the zero test below, so an
                                    // element with no points can still lift the width used by
                                    // later elements.
                                    finalCrackWidth = Math.Max(finalCrackWidth,
                                        caverResultServiceForEnvelope.GetCrackWidthResultMaxForEnvelope(ele.Id, validList));

                                    // Elements are skipped until some element yields a nonzero
                                    // maximum width.
                                    if (infoAll != null && infoAll.Count > 0 && finalCrackWidth != 0.0 )
                                    {
                                        List<ZValuePair> infoList = new List<ZValuePair>();
                                        foreach (ZValueCaverPair item in infoAll)
                                        {
                                            // Every envelope point contributes, with no per-point
                                            // empty check. The value and report come from the
                                            // crack-width fields of RatioMoment.
                                            ZValuePair zValuePair = new ZValuePair(
                                                item.Z, item.Value.RatioMoment.CrackWidth, item.Value.RatioMoment.CrackWidthReport);
                                            if (!infoList.Contains(zValuePair))
                                            {
                                                infoList.Add(zValuePair);
                                            }
                                        }
                                        // Only the value text of the stirrups-area label is passed
                                        // to the drawing object. The label text itself is not used
                                        // here.
                                        string stirrupsAreaCrackWidthLabel = String.Empty;
                                        string stirrupsAreaCrackWidthLabelValue = String.Empty;
                                        // Both strings are passed by ref and filled by the call.
                                        // Here this happens for every element with points, before
                                        // the pair count is tested.
                                        VerificationUtils.getStirrupsAreaCrackWidthLabel(ref stirrupsAreaCrackWidthLabel, ref stirrupsAreaCrackWidthLabelValue);
                                        if (infoList.Count > 0)
                                        {
                                            // The stirrups-area value text goes with the pairs,
                                            // the element and the running maximum into the drawing
                                            // object.
                                            ResultCaverCrackWidthDO DO
                                                    = new ResultCaverCrackWidthDO(_geometryInfo, ResultCanvas,
                                                            ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, infoList, ele, finalCrackWidth, stirrupsAreaCrackWidthLabelValue, _graphicOptions);
                                            ResultCaverCrackWidthDOList.Add(DO);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // One service for the current assumption serves every element in this
                        // branch.
                        CaverResultService caverResultService = ServiceLocator.VerificationService.GetCaverResultService(_stage.Parent, designAssumption);
                        // Only elements active in this stage are drawn in this mode.
                        List<BaseWallElement> activeElementList = ServiceLocator.ActivationService.GetActiveBaseWallElementsByStage(_stage);
                        if (caverResultService != null)
                        {
                            double finalCrackWidth = 0.0;
                            foreach (var ele in activeElementList)
                            {
                                // Points are keyed by element, stage and assumption, while the
                                // maximum below passes no stage id.
                                var infoAll = caverResultService.GetCrackWidthResult(ele.Id, _stage.Id, designAssumption.Id);

                                // Unlike the shear diagram, the maximum is raised only by elements
                                // that have crack-width points.
                                if (infoAll != null && infoAll.Count > 0)
                                {
                                    // Example: element A returns no points, so its maximum is
                                    // never read. Element B has points and a maximum of 0.2, so B
                                    // is drawn against 0.2.
                                    finalCrackWidth = Math.Max(finalCrackWidth, caverResultService.GetCrackWidthResultMax(ele.Id, designAssumption.Id));
                                    // With a zero running maximum, the element's points are
                                    // discarded and no diagram is made.
                                    if (finalCrackWidth != 0.0)
                                    {
                                        List<ZValuePair> infoList = new List<ZValuePair>();
                                        foreach (ZValueCaverPair item in infoAll)
                                        {
                                            ZValuePair zValuePair = new ZValuePair(
                                                item.Z, item.Value.RatioMoment.CrackWidth, item.Value.RatioMoment.CrackWidthReport);
                                            if (!infoList.Contains(zValuePair))
                                            {
                                                infoList.Add(zValuePair);
                                            }
                                        }
                                        // The label is fetched only when a diagram will actually
                                        // be created.
                                        if (infoList.Count > 0)
                                        {
                                            string stirrupsAreaCrackWidthLabel = String.Empty;
                                            string stirrupsAreaCrackWidthLabelValue = String.Empty;
                                            VerificationUtils.getStirrupsAreaCrackWidthLabel(ref stirrupsAreaCrackWidthLabel, ref stirrupsAreaCrackWidthLabelValue);
                                            // Same arguments as in the envelope branch, with the
                                            // maximum from the current assumption.
                                            ResultCaverCrackWidthDO DO
                                                   = new ResultCaverCrackWidthDO(_geometryInfo, ResultCanvas,
                                                           ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, infoList, ele, finalCrackWidth, stirrupsAreaCrackWidthLabelValue, _graphicOptions);
                                            ResultCaverCrackWidthDOList.Add(DO);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one concrete safety-factor diagram per wall element for this stage. It uses
        /// either the current design assumption or an envelope over the chosen assumption and stage
        /// pairs.
        /// </summary>
        public void DrawResultTSFConcrete()
        {
            // The view's assumption wins over the application's current one, as in the other three
            // diagrams.
            DesignAssumption designAssumption = _currentDesignAssumption;
            if (designAssumption == null)
                designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            // The list is cleared first, so stale concrete diagrams never survive a redraw.
            ResultCaverTSFConcreteDOList = new List<ResultCaverTSFConcreteDO>();
            // Gated by the concrete result option only.
            if (_graphicOptions.Draw(ResultType.ENVELOPE_RATIO_CONCRETE))
            {
                if (designAssumption != null)
                {
                    // In envelope mode the filter below is the serviceability one, shared with
                    // crack width and rebar, not the ultimate filter of the shear diagram.
                    if (_graphicOptions.DrawEnvelopeResult)
                    {
                        List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraph
                            = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                        // validList keeps the kept pairs in order for the envelope queries.
                        // designIdList holds each kept assumption id once for the service lookup.
                        List<Tuple<int, int>> validList = new List<Tuple<int, int>>();
                        List<int> stageIdList = new List<int>();
                        List<int> designIdList = new List<int>();

                        if (designAssumptionIdAndStageIdForEnvelopeGraph != null)
                        {
                            foreach (var item in designAssumptionIdAndStageIdForEnvelopeGraph)
                            {
                                // Unknown assumption ids are dropped before the limit state is
                                // read.
                                var dAssump = ServiceLocator.MainModelService.GetDesignAssumptionById(item.Item1);
                                // Pairs are kept only when their assumption is in one of the three
                                // serviceability limit states.
                                if (dAssump != null)

                                    if (dAssump.LimitState == LimitStateEnum.SERVICE || dAssump.LimitState == LimitStateEnum.SERVICE_FREQUENT
                                    || dAssump.LimitState == LimitStateEnum.SERVICE_PERMANENT)
                                    {
                                        validList.Add(Tuple.Create(item.Item1, item.Item2));
                                        if (!designIdList.Contains(item.Item1) && !designIdList.Contains(item.Item1))
                                        {
                                            designIdList.Add(item.Item1);
                                        }
                                        if (!stageIdList.Contains(item.Item2))
                                        {
                                            stageIdList.Add(item.Item2);
                                        }
                                    }
                            }
                        }

                        // Every wall element of the stage is examined, whether or not it is
                        // active.
                        List<BaseWallElement> activeElementList = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(_stage);
                        CaverResultService caverResultServiceForEnvelope = null;
                        if (activeElementList != null)
                        {
                            // This is shared across elements as a running maximum, so each
                            // diagram's reference value is the largest factor met up to that
                            // element.
                            double finalFinalTSF = 0.0;
                            foreach (var ele in activeElementList)
                            {
                                // The service depends on the element's wall as well as the kept
                                // assumption ids, so it is requested again for each element.
                                caverResultServiceForEnvelope
                                    = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(
                                        _stage.Parent, designIdList, ele.Wall);
                                if (caverResultServiceForEnvelope != null)
                                {
                                    // These are the concrete envelope points for this element over
                                    // the kept pairs.
                                    var infoAll
                                        = caverResultServiceForEnvelope.GetEnvelope((int)ResultType.ENVELOPE_RATIO_CONCRETE, validList, _stage.Parent, ele);
                                    // Example: maxima 1.8, 0 and 2.4 for three elements give
                                    // reference values 1.8, 1.8 and 2.4.
                                    finalFinalTSF = Math.Max(finalFinalTSF,
                                        caverResultServiceForEnvelope.GetTSFConcreteResultMaxForEnvelope(ele.Id, validList));

                                    // No diagram is made while the running maximum is zero.
                                    if (infoAll != null && infoAll.Count > 0 && finalFinalTSF != 0.0)
                                    {
                                        List<ZValuePair> infoList = new List<ZValuePair>();
                                        foreach (ZValueCaverPair item in infoAll)
                                        {
                                            // The concrete factor is plotted, with the shared
                                            // safety report as its text.
                                            ZValuePair zValuePair = new ZValuePair(
                                                item.Z, item.Value.RatioMoment.SafetyConcrete, item.Value.RatioMoment.SafetyReport);
                                            // Repeated depth, value and report combinations from
                                            // the envelope are listed once.
                                            if (!infoList.Contains(zValuePair))
                                            {
                                                infoList.Add(zValuePair);
                                            }
                                        }
                                        if (infoList.Count > 0)
                                        {
                                            // Created only when at least one pair survived.
                                            ResultCaverTSFConcreteDO DO
                                                    = new ResultCaverTSFConcreteDO(_geometryInfo, ResultCanvas,
                                                            ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, infoList, ele, finalFinalTSF, _graphicOptions);
                                            ResultCaverTSFConcreteDOList.Add(DO);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // One service for the current assumption is fetched once for all elements.
                        CaverResultService caverResultService = ServiceLocator.VerificationService.GetCaverResultService(_stage.Parent, designAssumption);
                        // Only elements active in this stage are considered here.
                        List<BaseWallElement> activeElementList = ServiceLocator.ActivationService.GetActiveBaseWallElementsByStage(_stage);
                        if (caverResultService != null)
                        {
                            double finalFinalTSF = 0.0;
                            foreach (var ele in activeElementList)
                            {
                                // Concrete points for this element, stage and assumption.
                                var infoAll = caverResultService.GetTSFConcreteResult(ele.Id, _stage.Id, designAssumption.Id);

                                // The maximum is raised only by elements that return points for
                                // this stage.
                                if (infoAll != null && infoAll.Count > 0)
                                {
                                    // Example: two elements with points and maxima 1.8 and then
                                    // 1.2 are both drawn against 1.8.
                                    finalFinalTSF = Math.Max(finalFinalTSF, caverResultService.GetTSFConcreteResultMax(ele.Id, designAssumption.Id));
                                    // A zero maximum after this element means no diagram for it.
                                    if (finalFinalTSF != 0.0)
                                    {
                                        List<ZValuePair> infoList = new List<ZValuePair>();
                                        foreach (ZValueCaverPair item in infoAll)
                                        {
                                            ZValuePair zValuePair = new ZValuePair(
                                                item.Z, item.Value.RatioMoment.SafetyConcrete, item.Value.RatioMoment.SafetyReport);
                                            if (!infoList.Contains(zValuePair))
                                            {
                                                infoList.Add(zValuePair);
                                            }
                                        }
                                        if (infoList.Count > 0)
                                        {
                                            // Built the same way as in the envelope branch, scaled
                                            // by the maximum from the current assumption.
                                            ResultCaverTSFConcreteDO DO
                                               = new ResultCaverTSFConcreteDO(_geometryInfo, ResultCanvas,
                                                       ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, infoList, ele, finalFinalTSF, _graphicOptions);
                                            ResultCaverTSFConcreteDOList.Add(DO);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one rebar safety-factor diagram per wall element for this stage. It uses either
        /// the current design assumption or an envelope over the chosen assumption and stage pairs.
        /// </summary>
        public void DrawResultTSFRebar()
        {
            // The assumption is chosen as this view's own first, then the application's current
            // one.
            DesignAssumption designAssumption = _currentDesignAssumption;
            if (designAssumption == null)
                designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            // The list is cleared first, so stale rebar diagrams never survive a redraw.
            ResultCaverTSFRebarDOList = new List<ResultCaverTSFRebarDO>();
            // Gated by the rebar result option.
            if (_graphicOptions.Draw(ResultType.ENVELOPE_RATIO_REBAR))
            {
                if (designAssumption != null)
                {
                    // Envelope mode reads the application-wide pair selection. The other mode uses
                    // only the current assumption.
                    if (_graphicOptions.DrawEnvelopeResult)
                    {
                        List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraph
                            = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                        List<Tuple<int, int>> validList = new List<Tuple<int, int>>();
                        List<int> stageIdList = new List<int>();
                        List<int> designIdList = new List<int>();

                        if (designAssumptionIdAndStageIdForEnvelopeGraph != null)
                        {
                            foreach (var item in designAssumptionIdAndStageIdForEnvelopeGraph)
                            {
                                // Pairs whose assumption id is unknown are dropped.
                                var dAssump = ServiceLocator.MainModelService.GetDesignAssumptionById(item.Item1);
                                // Pairs are kept only when their assumption is in one of the three
                                // serviceability limit states.
                                if (dAssump != null)

                                    if (dAssump.LimitState == LimitStateEnum.SERVICE || dAssump.LimitState == LimitStateEnum.SERVICE_FREQUENT
                                    || dAssump.LimitState == LimitStateEnum.SERVICE_PERMANENT)
                                    {
                                        // Each kept pair is stored as a new tuple with the same
                                        // ids, and repeated pairs stay repeated in validList.
                                        validList.Add(Tuple.Create(item.Item1, item.Item2));
                                        if (!designIdList.Contains(item.Item1) && !designIdList.Contains(item.Item1))
                                        {
                                            designIdList.Add(item.Item1);
                                        }
                                        if (!stageIdList.Contains(item.Item2))
                                        {
                                            stageIdList.Add(item.Item2);
                                        }
                                    }
                            }
                        }

                        // All wall elements of the stage are taken, active or not.
                        List<BaseWallElement> activeElementList = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(_stage);
                        CaverResultService caverResultServiceForEnvelope = null;
                        // A null element list means no rebar diagrams in envelope mode.
                        if (activeElementList != null)
                        {
                            // This is a running maximum across elements. Example: factors 2.0 then
                            // 1.5 leave the second element drawn against 2.0.
                            double finalFinalTSF = 0.0;
                            foreach (var ele in activeElementList)
                            {
                                // Requested per element because the service depends on the
                                // element's wall.
                                caverResultServiceForEnvelope
                                    = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(
                                        _stage.Parent, designIdList, ele.Wall);
                                if (caverResultServiceForEnvelope != null)
                                {
                                    // These are the rebar envelope points for this element over
                                    // the kept pairs.
                                    var infoAll
                                        = caverResultServiceForEnvelope.GetEnvelope((int)ResultType.ENVELOPE_RATIO_REBAR, validList, _stage.Parent, ele);
                                    // The maximum is raised before the zero test, so even an
                                    // element with no points can lift it for later elements.
                                    finalFinalTSF = Math.Max(finalFinalTSF,
                                        caverResultServiceForEnvelope.GetTSFRebarResultMaxForEnvelope(ele.Id, validList));

                                    // No diagram is made while the running maximum is zero.
                                    if (infoAll != null && infoAll.Count > 0 && finalFinalTSF != 0.0)
                                    {
                                        List<ZValuePair> infoList = new List<ZValuePair>();
                                        foreach (ZValueCaverPair item in infoAll)
                                        {
                                            // The rebar factor is plotted with the same safety
                                            // report text that the concrete diagram uses.
                                            ZValuePair zValuePair = new ZValuePair(
                                                item.Z, item.Value.RatioMoment.SafetyRebar, item.Value.RatioMoment.SafetyReport);
                                            if (!infoList.Contains(zValuePair))
                                            {
                                                infoList.Add(zValuePair);
                                            }
                                        }
                                        if (infoList.Count > 0)
                                        {
                                            // The drawing object gets the pairs, the element and
                                            // the running maximum as it stands now.
                                            ResultCaverTSFRebarDO DO
                                                    = new ResultCaverTSFRebarDO(_geometryInfo, ResultCanvas,
                                                            ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, infoList, ele, finalFinalTSF, _graphicOptions);
                                            ResultCaverTSFRebarDOList.Add(DO);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // One service for the current assumption covers every element.
                        CaverResultService caverResultService = ServiceLocator.VerificationService.GetCaverResultService(_stage.Parent, designAssumption);
                        List<BaseWallElement> activeElementList = ServiceLocator.ActivationService.GetActiveBaseWallElementsByStage(_stage);
                        if (caverResultService != null)
                        {
                            double finalFinalTSF = 0.0;
                            foreach (var ele in activeElementList)
                            {
                                // Rebar points are keyed by element, stage and assumption, while
                                // the maximum below takes no stage id.
                                var infoAll = caverResultService.GetTSFRebarResult(ele.Id, _stage.Id, designAssumption.Id);

                                // The maximum is raised only by elements that return points for
                                // this stage.
                                if (infoAll != null && infoAll.Count > 0)
                                {
                                    // Example: the first element has points but a maximum of 0, so
                                    // nothing is drawn. The second has a maximum of 1.6 and is
                                    // drawn against 1.6.
                                    finalFinalTSF = Math.Max(
                                        finalFinalTSF, caverResultService.GetTSFRebarResultMax(ele.Id, designAssumption.Id));
                                    if (finalFinalTSF != 0.0)
                                    {
                                        List<ZValuePair> infoList = new List<ZValuePair>();
                                        foreach (ZValueCaverPair item in infoAll)
                                        {
                                            // The value is the rebar factor from RatioMoment, and
                                            // the report text is the shared safety report.
                                            ZValuePair zValuePair = new ZValuePair(
                                                item.Z, item.Value.RatioMoment.SafetyRebar, item.Value.RatioMoment.SafetyReport);
                                            if (!infoList.Contains(zValuePair))
                                            {
                                                infoList.Add(zValuePair);
                                            }
                                        }
                                        if (infoList.Count > 0)
                                        {
                                            // Only elements with at least one pair get a drawing
                                            // object, and the list follows element order.
                                            ResultCaverTSFRebarDO DO
                                                   = new ResultCaverTSFRebarDO(_geometryInfo, ResultCanvas,
                                                           ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, infoList, ele, finalFinalTSF, _graphicOptions);
                                            ResultCaverTSFRebarDOList.Add(DO);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion Methods
    }
}
