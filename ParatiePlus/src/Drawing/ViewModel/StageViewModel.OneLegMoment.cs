/*
 * Builds the drawing objects for the one-leg moment diagram of a design section's combined wall
 * elements, together with each element's Caver and SteelWorld moment-capacity diagrams. The method
 * stops early when the graphic options disable the one-leg moment or when no design assumption can
 * be found. Otherwise it replaces the three drawing-object lists of this partial class with new
 * ones. In envelope mode it reads envelope results over the design-assumption/stage pairs chosen
 * in the graphic options, then returns. In per-stage mode it reads the results of the current
 * stage and design assumption, and finally cross-links each element's one-leg diagram with its
 * capacity diagrams. In both modes the results are first gathered per combined wall element into
 * dictionaries, and a maximum is fixed, before any drawing object is created, so every diagram
 * receives the same maximum.
 */
using ParatieAnalysis;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Media;
using VerificationModule.Result;
using VerificationModule.Service;
using Environment = System.Environment;


namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        #region Draw Entities - Result

        /// <summary>
        /// Old lists are only replaced, never cleared, so anything still holding the previous lists
        /// keeps the previous objects. When one of the first two checks returns early, the previous
        /// lists stay assigned unchanged.
        /// </summary>
        public void DrawResultOneLegMoment()
        {
            // Both modes need the one-leg moment enabled. When it is off, no capacity diagram is
            // built either, even if its own result type is enabled.
            if (!_graphicOptions.Draw(ResultType.ONE_LEG_MOMENT))
            {
                return;
            }

            // A design assumption set on this view model takes precedence, and the application's
            // current one is the fallback. Envelope mode still uses this single assumption for the
            // SteelWorld error lookup and for the Caver and SteelWorld maximum queries.
            DesignAssumption da = _currentDesignAssumption != null ? _currentDesignAssumption : ServiceLocator.ApplicationService.CurrentDesignAssumption;

            // Without a design assumption no result service can be looked up, so the method
            // returns and the previously built lists remain in place.
            if (da == null)
            {
                return;
            }

            // draw result.

            ResultOneLegMomentDOList = new List<ResultOneLegMomentDO>();
            // These lists are recreated only after the early returns above. An enabled option with
            // no result service therefore ends with empty lists rather than the old diagrams.
            ResultCaverMomentCapacityDOList = new List<ResultCaverMomentCapacityDO>();
            ResultSteelWorldMomentCapacityDOList = new List<ResultSteelWorldMomentCapacityDO>();

            // Stays empty when the analysis result service is missing. In that case the linking
            // loop at the end has nothing to iterate.
            List<CombinedWallElement> combinedWallElementList = new List<CombinedWallElement>();

            // These three dictionaries are keyed by combined wall element Id and are filled only
            // in the per-stage branch; the final linking loop reads them. Dictionary.Add throws on
            // a repeated Id, so an element must not appear twice in the element list.
            Dictionary<int, ResultOneLegMomentDO> combElemIdResOlmDOdictionary = new Dictionary<int, ResultOneLegMomentDO>();
            Dictionary<int, ResultCaverMomentCapacityDO> combElemIdResCaverDOdictionary = new Dictionary<int, ResultCaverMomentCapacityDO>();
            Dictionary<int, ResultSteelWorldMomentCapacityDO> combElemIdResSteelWorldDOdictionary = new Dictionary<int, ResultSteelWorldMomentCapacityDO>();

            // Envelope mode combines several design-assumption/stage pairs into one diagram per
            // element. It ends with its own return, so the linking loop after the if/else runs
            // only for the per-stage branch.
            if (_graphicOptions.DrawEnvelopeResult)
            {
                // M950-1083
                // solo in questo caso dobbiamo aggiungere le sollecitazioni delle combinations! 
                // In questo contesto il MAXIMUM result titype è indentificato attraverso:
                // -'DesignAssumptionIdAndStageIdForEnvelopeGraph':
                //  List<Tuple<int/*design assumption*/, int /*stage*/>>
                // In particolare il parametro  'DesignAssumptionIdAndStageIdForEnvelopeGraph' viene 
                // utilizzato quando il 'ResultType' è uno di quelli associati al MAXIMUM. 
                // In questo contesto il MAXINUM è interpretato come unione delle combinazioni, 
                // Per il momento non usiamo più il Maximum!
                List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraph = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;

                // Keeps every pair whose design assumption is in the ULTIMATE limit state. Only
                // these pairs and their Ids feed the Caver envelope.
                List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraphOnlyComb = new List<Tuple<int, int>>();
                // Distinct design assumption Ids of all selected pairs, used to obtain the
                // envelope one-leg result service.
                List<int> designAssumptionIdsForEnvelopeGraph = new List<int>(); // M950-1083
                // Distinct Ids of ULTIMATE design assumptions only, passed to the Caver envelope
                // service.
                List<int> designAssumptionIdsForEnvelopeGraphOnlyComb = new List<int>();
                // Receives the same Ids as the full list above, and is passed to the SteelWorld
                // envelope service at the service lookup further down.
                List<int> designAssumptionIdsForEnvelopeGraphCaver = new List<int>(); // M950-1083

                // With no selection every Id list stays empty; the empty lists are still passed to
                // the service getters below.
                if (designAssumptionIdAndStageIdForEnvelopeGraph != null)
                {
                    foreach (Tuple<int, int> itm in designAssumptionIdAndStageIdForEnvelopeGraph)
                    {

                        int idDa = itm.Item1;
                        int idStage = itm.Item2;

                        // The returned design assumption is dereferenced without a null check, so
                        // every selected Id must resolve to an existing design assumption.
                        DesignAssumption daElemt = ServiceLocator.MainModelService.GetDesignAssumptionById(idDa);

                        // Example: pairs (1,3), (1,4) and (2,3), with assumption 1 ULTIMATE and
                        // assumption 2 not. The ULTIMATE pairs become (1,3) and (1,4), the
                        // ULTIMATE Ids become [1], and both other Id lists become [1,2].
                        if (daElemt.LimitState == LimitStateEnum.ULTIMATE)
                        {
                            designAssumptionIdAndStageIdForEnvelopeGraphOnlyComb.Add(Tuple.Create(idDa, idStage));
                            // The Contains check keeps the Id lists free of repeats, while the
                            // pair list keeps one entry per stage.
                            if (!designAssumptionIdsForEnvelopeGraphOnlyComb.Contains(idDa))
                            {
                                designAssumptionIdsForEnvelopeGraphOnlyComb.Add(idDa);
                            }
                        }

                        if (!designAssumptionIdsForEnvelopeGraph.Contains(idDa))
                        {
                            designAssumptionIdsForEnvelopeGraph.Add(idDa);
                        }

                        if (!designAssumptionIdsForEnvelopeGraphCaver.Contains(idDa))
                        {
                            designAssumptionIdsForEnvelopeGraphCaver.Add(idDa);
                        }
                    }
                }



                // A null service skips the whole envelope block, leaving all three output lists
                // empty before the return.
                ParatieCwallResultService palService = ServiceLocator.AnalysisService.GetParatieCwallResultServiceForEnvelope(_stage.Parent, designAssumptionIdsForEnvelopeGraph, true);
                if (palService != null)
                {
                    DesignSection designSection = _stage.Parent;
                    // Envelope mode takes every combined wall element of the design section. The
                    // per-stage branch instead takes only the elements active in the current
                    // stage.
                    combinedWallElementList = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByDesignSection(designSection);

                    // Common maximum handed to every diagram built in this branch. It starts at 0
                    // and only grows, so it stays 0 when there are no results.
                    double envelopeOmMax = 0;
                    foreach (CombinedWallElement combWalElm in combinedWallElementList)
                    {

                        // The element's envelope is refreshed from the selected pairs before its
                        // maximum is read. The same update is repeated in the drawing loop further
                        // down.
                        palService.UpdateOneLegMomentEnvelope(
                            combWalElm.Id,
                            designAssumptionIdAndStageIdForEnvelopeGraph);


                        // A null maximum leaves the scale unchanged. Here the raw value is
                        // compared, not its magnitude: element maxima of 80 and 120 give 120, and
                        // a negative maximum never raises the scale.
                        ZValuePair maxOM = palService.GetOneLegMomentEnvelopeMax(combWalElm.Id);

                        if (maxOM != null)
                        {
                            envelopeOmMax = Math.Max(maxOM.Value, envelopeOmMax);
                        }
                    }

                    // Each combined wall element gets an entry in these three dictionaries even
                    // when it has no values. The three hold Caver values of the right section,
                    // Caver values of the left section, and SteelWorld capacity values.
                    Dictionary<CombinedWallElement, List<ZValuePair>> envelopeVerResultWallLists = new Dictionary<CombinedWallElement, List<ZValuePair>>();
                    Dictionary<CombinedWallElement, List<ZValuePair>> envelopeVerResultLeftSectionWallLists = new Dictionary<CombinedWallElement, List<ZValuePair>>();
                    Dictionary<CombinedWallElement, List<ZValuePair>> envelopeSteelWorldErrorResultWall = new Dictionary<CombinedWallElement, List<ZValuePair>>();
                    // Both service variables are reassigned for every element, so after the loop
                    // they refer to the last element's services or to null.
                    SteelWorldResultService steelResultService = null;
                    CaverResultService caverResultService = null;
                    // Dictionary.Add in this loop throws if the same combined wall element appears
                    // twice in the list.
                    foreach (CombinedWallElement combinedWall in combinedWallElementList)
                    {
                        envelopeVerResultWallLists.Add(combinedWall, new List<ZValuePair>());
                        envelopeVerResultLeftSectionWallLists.Add(combinedWall, new List<ZValuePair>());
                        envelopeSteelWorldErrorResultWall.Add(combinedWall, new List<ZValuePair>());

                        // The Caver envelope is requested per wall using only ULTIMATE design
                        // assumption Ids. A null service skips Caver values for this element.
                        caverResultService = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(_stage.Parent, designAssumptionIdsForEnvelopeGraphOnlyComb, combinedWall.Wall);
                        CaverDomainResultService caverDomainResultService = ServiceLocator.VerificationService.GetCaverDomainResultService();

                        if (caverResultService != null &&
                            _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER))
                        {
                            // The call with false fills the list that is stored and later passed
                            // as the right section, and the call with true fills the left one.
                            // Both calls use only the ULTIMATE pairs.
                            List<ZValueCaverPair> caverMomentCapacityResultRightSection = caverResultService.GetEnvelopeLeftOrRight(
                                47,
                                false,
                                designAssumptionIdAndStageIdForEnvelopeGraphOnlyComb,
                                _stage.Parent,
                                combinedWall);

                            List<ZValueCaverPair> caverMomentCapacityResultLeftSection = caverResultService.GetEnvelopeLeftOrRight(
                                47,
                                true,
                                designAssumptionIdAndStageIdForEnvelopeGraphOnlyComb,
                                _stage.Parent,
                                combinedWall);

                            if (caverMomentCapacityResultRightSection != null)
                            {
                                foreach (ZValueCaverPair itm in caverMomentCapacityResultRightSection)
                                {
                                    // Right-section capacity is stored as a magnitude, so an My of
                                    // -250 becomes 250. The left-section pairs further down keep
                                    // the sign of My.
                                    ZValuePair zVal = new ZValuePair(
                                        itm.Z,
                                        Math.Abs(itm.Value.Capacity.My));

                                    // The reinforcement name travels with each point, so the
                                    // capacity diagram can show which section a value belongs to.
                                    zVal.RCsection = itm.Value.ReinforcementName;

                                    // A pair already present according to ZValuePair equality is
                                    // not added again.
                                    if (!envelopeVerResultWallLists[combinedWall].Contains(zVal))
                                    {
                                        envelopeVerResultWallLists[combinedWall].Add(zVal);
                                    }

                                }
                                if (envelopeVerResultWallLists != null)
                                {
                                    // The wall's Caver maximum for the single design assumption da
                                    // raises the common scale by magnitude. For example, a maximum
                                    // of -150 against a current 120 gives 150.
                                    double envelopeOmCaverMax = caverResultService.GetCaverMomentCapacityMax(
                                        combinedWall.Id,
                                        da.Id);

                                    envelopeOmMax = Math.Max(envelopeOmMax, Math.Abs(envelopeOmCaverMax));
                                }
                            }
                            if (caverMomentCapacityResultLeftSection != null)
                            {
                                foreach (ZValueCaverPair itm in caverMomentCapacityResultLeftSection)
                                {
                                    // Unlike the right section, My is kept with its sign here.
                                    ZValuePair zVal = new ZValuePair(
                                        itm.Z,
                                        itm.Value.Capacity.My);

                                    zVal.RCsection = itm.Value.ReinforcementName;

                                    if (!envelopeVerResultLeftSectionWallLists[combinedWall].Contains(zVal))
                                    {
                                        envelopeVerResultLeftSectionWallLists[combinedWall].Add(zVal);
                                    }
                                }

                                if (envelopeVerResultLeftSectionWallLists != null)
                                {
                                    // This query uses exactly the same arguments as the
                                    // right-section query above.
                                    double envelopeOmCaverAccentsMax = caverResultService.GetCaverMomentCapacityMax(
                                        combinedWall.Id,
                                        da.Id);

                                    envelopeOmMax = Math.Max(envelopeOmMax, Math.Abs(envelopeOmCaverAccentsMax));
                                }
                            }
                        }

                        // Unlike the Caver service, the SteelWorld envelope service receives every
                        // selected design assumption, not only the ULTIMATE ones.
                        steelResultService = ServiceLocator.VerificationService.GetSteelWorldResultServiceForEnvelope(_stage.Parent, designAssumptionIdsForEnvelopeGraphCaver, combinedWall.Wall);
                        if (steelResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD))
                        {
                            // Errors are looked up for the current stage and the single design
                            // assumption da, not for the envelope selection.
                            List<SteelWorldErrorByWallDesignAssumptionStageElement> vi = steelResultService.GetErrors(
                                combinedWall.Id,
                                _stage.Id,
                                da.Id);

                            // Any error replaces this wall's SteelWorld capacity curve. The error
                            // descriptions, one per line, plus a localized message go into
                            // _messageError, and the remembered SteelWorld capacity view flag is
                            // cleared. A later wall with errors overwrites the message set by an
                            // earlier one.
                            if (vi != null && vi.Count > 0)
                            {
                                string viErrMessage = string.Empty;
                                foreach (SteelWorldErrorByWallDesignAssumptionStageElement v in vi)
                                {
                                    viErrMessage += v.ErrorDescription + Environment.NewLine;
                                }
                                viErrMessage = viErrMessage + GlobalRes.MessageBox_ResultSteelWorldCapacity; // Attenzione il calcolo dello Steelworld per la combinazione non è ammesso perchè il calcolo dellle sollecitazioni è stato fatto in analisi non lieare o SOFISTKIA contenute in oltre a una combinazione.
                                _messageError = viErrMessage;
                                RememberedResults._viewShowResultStlwCapacity = false;
                            }
                            else
                            {
                                // The envelope is built over all selected pairs, including those
                                // that are not ULTIMATE.
                                List<ZValueSteelWorldPair> steelworldMomentCapacityResult = steelResultService.GetEnvelope(
                                    54,
                                    designAssumptionIdAndStageIdForEnvelopeGraph,
                                    _stage.Parent,
                                    combinedWall);

                                if (steelworldMomentCapacityResult != null)
                                {
                                    foreach (ZValueSteelWorldPair itm in steelworldMomentCapacityResult)
                                    {
                                        // SteelWorld capacity values are stored with their sign;
                                        // only the maximum below is taken as a magnitude.
                                        ZValuePair zVal = new ZValuePair(
                                            itm.Z,
                                            itm.Value.MomentCapacity);

                                        if (!envelopeSteelWorldErrorResultWall[combinedWall].Contains(zVal))
                                        {
                                            envelopeSteelWorldErrorResultWall[combinedWall].Add(zVal);
                                        }
                                    }

                                    if (envelopeSteelWorldErrorResultWall != null)
                                    {
                                        // Works like the Caver maximum: the magnitude of the
                                        // wall's SteelWorld maximum for da can only raise the
                                        // common scale.
                                        double envelopeOmSteelWorldMax = steelResultService.GetSteelWorldMomentCapacityMax(
                                        combinedWall.Id,
                                        da.Id);

                                        envelopeOmMax = Math.Max(envelopeOmMax, Math.Abs(envelopeOmSteelWorldMax));
                                    }
                                }
                            }
                        }
                    }

                    // This is the same check that was already passed at the start of the method.
                    if (_graphicOptions.Draw(ResultType.ONE_LEG_MOMENT))
                    {
                        foreach (CombinedWallElement cwe in combinedWallElementList)
                        {
                            Wall wall = cwe.Wall;

                            // The envelope is refreshed again before both sections are read, so
                            // the lists reflect the selected pairs.
                            palService.UpdateOneLegMomentEnvelope(
                                cwe.Id, designAssumptionIdAndStageIdForEnvelopeGraph);

                            List<ZValuePair> resultOneLegMomentListRightSection = palService.GetOneLegMomentEnvelopeRight(
                                cwe.Id);

                            List<ZValuePair> resultOneLegMomentListLeftSection = palService.GetOneLegMomentEnvelopeLeft(
                                cwe.Id);

                            // All diagrams in this branch, including the capacity diagrams, use
                            // the unit string of the one-leg moment.
                            string uom = palService.GetOneLegMomentUom();

                            // An empty section list is turned into null, so the drawing object
                            // receives null for a side without results. A drawing object is still
                            // created even when both sides are null.
                            if (resultOneLegMomentListRightSection != null && resultOneLegMomentListRightSection.Count == 0)
                            {
                                resultOneLegMomentListRightSection = null;
                            }

                            if (resultOneLegMomentListLeftSection != null && resultOneLegMomentListLeftSection.Count == 0)
                            {
                                resultOneLegMomentListLeftSection = null;
                            }

                            // The left list is passed before the right one. In envelope mode the
                            // label is empty and the flag is true, while the per-stage branch
                            // passes false.
                            ResultOneLegMomentDO resOneLegMomDO = new ResultOneLegMomentDO(
                                _geometryInfo,
                                ResultCanvas,
                                ResultSensitiveCanvas,
                                EditCanvas,
                                OverlayedInfoCanvas,
                                resultOneLegMomentListLeftSection,
                                resultOneLegMomentListRightSection,
                                wall,
                                cwe,
                                envelopeOmMax,
                                uom,
                                string.Empty,
                                true,
                                _graphicOptions);

                            ResultOneLegMomentDOList.Add(resOneLegMomDO);
                        }
                    }

                    // result maximum moment envelope CaverResult and steelworld
                    if (envelopeVerResultWallLists.Count + envelopeVerResultLeftSectionWallLists.Count > 0)
                    {
                        string uom = palService.GetOneLegMomentUom();

                        foreach (KeyValuePair<CombinedWallElement, List<ZValuePair>> itmCWel in envelopeVerResultWallLists)
                        {
                            CombinedWallElement cwe = itmCWel.Key;
                            List<ZValuePair> envelopeVerResultWallList = itmCWel.Value;
                            // If an element has no left-section entry, an empty list is used so
                            // the constructor never receives null.
                            List<ZValuePair> envelopeVerResultLeftSectionWallList = envelopeVerResultLeftSectionWallLists.ContainsKey(cwe) ? envelopeVerResultLeftSectionWallLists[cwe] : new List<ZValuePair>();

                            // Elements with no Caver values in either section get no capacity
                            // diagram.
                            if (envelopeVerResultWallList.Count + envelopeVerResultLeftSectionWallList.Count > 0)
                            {
                                // The diagram receives the same envelopeOmMax as the one-leg
                                // diagrams, so both kinds of curve share one maximum.
                                ResultCaverMomentCapacityDO resCaverOmCapacDO = new ResultCaverMomentCapacityDO(
                                        _geometryInfo,
                                        ResultCanvas,
                                        ResultSensitiveCanvas,
                                        EditCanvas,
                                        OverlayedInfoCanvas,
                                        envelopeVerResultWallList,
                                        envelopeVerResultLeftSectionWallList,
                                        cwe,
                                        ResultsDiagramRes.TitleCaverMomentCapacity,
                                        uom,
                                        envelopeOmMax,
                                        _graphicOptions);

                                ResultCaverMomentCapacityDOList.Add(resCaverOmCapacDO);
                            }
                        }
                    }

                    // The same pattern as for Caver applies: every element has an entry, and the
                    // empty ones are skipped inside the loop.
                    if (envelopeSteelWorldErrorResultWall.Count > 0)
                    {
                        string uom = palService.GetOneLegMomentUom();
                        foreach (KeyValuePair<CombinedWallElement, List<ZValuePair>> itmCWel in envelopeSteelWorldErrorResultWall)
                        {
                            CombinedWallElement cweA = itmCWel.Key;
                            List<ZValuePair> envelopeSteelWorldErrorResultWallList = itmCWel.Value;

                            // Walls whose SteelWorld lookup reported errors or returned null keep
                            // an empty list, so they get no SteelWorld diagram.
                            if (envelopeSteelWorldErrorResultWallList.Count > 0)
                            {
                                ResultSteelWorldMomentCapacityDO resSteelworldOmCapacDO = new ResultSteelWorldMomentCapacityDO(
                                    _geometryInfo,
                                    ResultCanvas,
                                    ResultSensitiveCanvas,
                                    EditCanvas,
                                    OverlayedInfoCanvas,
                                    envelopeSteelWorldErrorResultWallList,
                                    envelopeSteelWorldErrorResultWallList, // <-- we need that two list must be eqaul and not null... 
                                    cweA,
                                    ResultsDiagramRes.TitleSteelworldMomentCapacity,
                                    uom,
                                    envelopeOmMax,
                                    _graphicOptions);

                                ResultSteelWorldMomentCapacityDOList.Add(resSteelworldOmCapacDO);
                            }
                        }
                    }
                }
                // Envelope mode ends here, so its diagrams are never connected to each other by
                // the loop at the end.
                return;
            }
            else
            {
                // cwall result.
                ParatieCwallResultService palService =
                    ServiceLocator.AnalysisService.GetParatieCwallResultService(_stage.Parent, da, false);
                // The Caver and SteelWorld services are fetched for the single design assumption
                // da. A null service only skips the matching capacity diagram.
                CaverResultService caverResService =
                    ServiceLocator.VerificationService.GetCaverResultService(_stage.Parent, da);
                SteelWorldResultService steelResService =
                    ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, da);


                // Without the analysis result service nothing is built, even if Caver or
                // SteelWorld results exist.
                if (palService != null)
                {
                    DesignSection designSection = _stage.Parent;
                    // Only the combined wall elements that are active in the current stage are
                    // included.
                    combinedWallElementList = ServiceLocator.ActivationService.GetActiveCombinedWallElementsByStage(_stage);

                    Dictionary<CombinedWallElement, List<ZValuePair>> resultCaverResultWallZMMomentListDictionary = new Dictionary<CombinedWallElement, List<ZValuePair>>();
                    Dictionary<CombinedWallElement, List<ZValuePair>> resultsteelResultWallZMMomentListDictionary = new Dictionary<CombinedWallElement, List<ZValuePair>>();
                    // Unlike the envelope branch, the scale comes from GetMaxForOneLeg, and
                    // capacity values never change it here.
                    double envelopeOmMax = GetMaxForOneLeg(ResultType.ONE_LEG_MOMENT);

                    foreach (CombinedWallElement cwe in combinedWallElementList)
                    {
                        // Every active element gets an empty entry in both dictionaries up front.
                        // A duplicate element makes Dictionary.Add throw.
                        resultCaverResultWallZMMomentListDictionary.Add(cwe, new List<ZValuePair>());
                        resultsteelResultWallZMMomentListDictionary.Add(cwe, new List<ZValuePair>());
                        if (caverResService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER))
                        {
                            // Caver results are read for this element, stage and design
                            // assumption.
                            List<ZValueCaverPair> caverResultsde = caverResService.GetSafetyFactorResult(
                                cwe.Id,
                                _stage.Id,
                                da.Id);
                            if (caverResultsde != null)
                            {
                                List<ZValuePair> resultcavepairs = new List<ZValuePair>();
                                foreach (ZValueCaverPair itm in caverResultsde)
                                {
                                    double moment = 0;
                                    // A point without a capacity is kept with a moment of 0 rather
                                    // than dropped. Values keep their sign, unlike the envelope
                                    // right section.
                                    if (itm.Value.Capacity != null)
                                    {
                                        moment = itm.Value.Capacity.My;
                                    }
                                    ZValuePair zValPair = new ZValuePair(
                                        itm.Z,
                                        moment)
                                    { RCsection = itm.Value.ReinforcementName };

                                    // A pair that already exists according to ZValuePair equality
                                    // is skipped.
                                    if (!resultCaverResultWallZMMomentListDictionary[cwe].Contains(zValPair))
                                    {
                                        resultCaverResultWallZMMomentListDictionary[cwe].Add(zValPair);
                                    }
                                }
                            }
                        }

                        // resuls steelworld sec 13
                        if (steelResService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD))
                        {
                            // Errors are handled as in envelope mode: they suppress this element's
                            // SteelWorld curve, overwrite _messageError and clear the remembered
                            // SteelWorld capacity view flag.
                            List<SteelWorldErrorByWallDesignAssumptionStageElement> ki = steelResService.GetErrors(
                                cwe.Id,
                                _stage.Id,
                                da.Id);

                            if (ki != null && ki.Count > 0)
                            {
                                string kiErrMessage = string.Empty;
                                foreach (SteelWorldErrorByWallDesignAssumptionStageElement k in ki)
                                {
                                    kiErrMessage += k.ErrorDescription + Environment.NewLine;
                                }
                                kiErrMessage = kiErrMessage + GlobalRes.MessageBox_ResultSteelWorldCapacity;
                                _messageError = kiErrMessage;
                                RememberedResults._viewShowResultStlwCapacity = false;
                            }
                            else
                            {
                                // Without errors, the per-element SteelWorld results for this
                                // stage and design assumption become the capacity curve. A null
                                // result leaves the list empty, and no diagram is built.
                                List<ZValueSteelWorldPair> steelresults = steelResService.GetElementResult(
                                    cwe.Id,
                                    _stage.Id,
                                    da.Id);
                                if (steelresults != null)
                                {
                                    foreach (ZValueSteelWorldPair itm in steelresults)
                                    {

                                        ZValuePair zValPair = new ZValuePair(
                                            itm.Z,
                                            itm.Value.MomentCapacity);
                                        if (!resultsteelResultWallZMMomentListDictionary[cwe].Contains(zValPair))
                                        {
                                            resultsteelResultWallZMMomentListDictionary[cwe].Add(zValPair);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (_graphicOptions.Draw(ResultType.ONE_LEG_MOMENT))
                    {
                        foreach (CombinedWallElement cwe in combinedWallElementList)
                        {

                            Wall wall = cwe.Wall;
                            // When the wall has slave elements, the diagram is labelled with the
                            // combined element's name; otherwise the label stays empty.
                            bool existSlave = ServiceLocator.WallElementService.ExistSlaveElements(designSection, wall);

                            // Only one list is read per stage. It is passed as the right section
                            // with null for the left section, and the flag is false.
                            List<ZValuePair> resultOneLegMomentListRightSection =
                                palService.GetOneLegMomentResult(cwe.Id, _stage.Id, da.Id);

                            string uom = palService.GetOneLegMomentUom();

                            // A null result gives no drawing object, but an empty list still gives
                            // one, because no empty-to-null conversion happens in this branch.
                            if (resultOneLegMomentListRightSection != null)
                            {
                                string resLabel = string.Empty;
                                if (existSlave)
                                {
                                    resLabel = cwe.Name;
                                }

                                ResultOneLegMomentDO resOneLegMomDO = new ResultOneLegMomentDO(
                                    _geometryInfo,
                                    ResultCanvas,
                                    ResultSensitiveCanvas,
                                    EditCanvas,
                                    OverlayedInfoCanvas,
                                    null,
                                    resultOneLegMomentListRightSection,
                                    wall,
                                    cwe,
                                    envelopeOmMax,
                                    uom,
                                    resLabel,
                                    false,
                                    _graphicOptions);

                                ResultOneLegMomentDOList.Add(resOneLegMomDO);
                                // Registering the diagram by element Id lets the final loop
                                // connect it to that element's capacity diagrams.
                                combElemIdResOlmDOdictionary.Add(cwe.Id, resOneLegMomDO);
                            }

                        } // end foreach cwe
                    }

                    // result only caver result
                    if (resultCaverResultWallZMMomentListDictionary.Count > 0)
                    {
                        foreach (KeyValuePair<CombinedWallElement, List<ZValuePair>> itmCWel in resultCaverResultWallZMMomentListDictionary)
                        {
                            CombinedWallElement cwe = itmCWel.Key;
                            List<ZValuePair> resultCaverResultWallZMMomentList = itmCWel.Value;
                            if (resultCaverResultWallZMMomentList.Count > 0)
                            {
                                string uom = palService.GetOneLegMomentUom();
                                // This constructor takes a single list, unlike the two-section
                                // constructor used in envelope mode.
                                ResultCaverMomentCapacityDO resCaverOmCapacDO = new ResultCaverMomentCapacityDO(
                                    _geometryInfo,
                                    ResultCanvas,
                                    ResultSensitiveCanvas,
                                    EditCanvas,
                                    OverlayedInfoCanvas,
                                    resultCaverResultWallZMMomentList,
                                    cwe,
                                    ResultsDiagramRes.TitleCaverMomentCapacity,
                                    uom,
                                    envelopeOmMax,
                                    _graphicOptions);

                                ResultCaverMomentCapacityDOList.Add(resCaverOmCapacDO);
                                // The Caver diagram is registered by element Id so the linking
                                // loop can pair it with the one-leg diagram.
                                combElemIdResCaverDOdictionary.Add(cwe.Id, resCaverOmCapacDO);
                            }

                        }
                    }

                    // result only steelworld result
                    if (resultsteelResultWallZMMomentListDictionary.Count > 0)
                    {
                        foreach (KeyValuePair<CombinedWallElement, List<ZValuePair>> itmCWel in resultsteelResultWallZMMomentListDictionary)
                        {
                            CombinedWallElement cwe = itmCWel.Key;
                            List<ZValuePair> resultsteelResultWallZMMomentList = itmCWel.Value;
                            if (resultsteelResultWallZMMomentList.Count > 0)
                            {
                                string uom = palService.GetOneLegMomentUom();
                                ResultSteelWorldMomentCapacityDO resCaverOmCapacDO = new ResultSteelWorldMomentCapacityDO(
                                    _geometryInfo,
                                    ResultCanvas,
                                    ResultSensitiveCanvas,
                                    EditCanvas,
                                    OverlayedInfoCanvas,
                                    resultsteelResultWallZMMomentList,
                                    resultsteelResultWallZMMomentList,
                                    cwe,
                                    ResultsDiagramRes.TitleSteelworldMomentCapacity,
                                    uom,
                                    envelopeOmMax,
                                    _graphicOptions);

                                ResultSteelWorldMomentCapacityDOList.Add(resCaverOmCapacDO);
                                // The SteelWorld diagram is registered by element Id for linking.
                                combElemIdResSteelWorldDOdictionary.Add(cwe.Id, resCaverOmCapacDO);
                            }

                        }
                    }
                } // end palService != null
            }

            // Connects each element's one-leg diagram with its Caver and SteelWorld diagrams in
            // both directions. Only elements that have a one-leg diagram are visited, so a
            // capacity diagram without one stays unconnected. For example, element 7 with a
            // one-leg and a Caver diagram but no SteelWorld diagram gets two AddConnectedDO calls.
            foreach (CombinedWallElement cwe in combinedWallElementList)
            {
                if (combElemIdResOlmDOdictionary.ContainsKey(cwe.Id))
                {
                    if (combElemIdResCaverDOdictionary.ContainsKey(cwe.Id))
                    {
                        // The connection is added on both objects, so either diagram can reach the
                        // other.
                        combElemIdResOlmDOdictionary[cwe.Id].AddConnectedDO(combElemIdResCaverDOdictionary[cwe.Id]);
                        combElemIdResCaverDOdictionary[cwe.Id].AddConnectedDO(combElemIdResOlmDOdictionary[cwe.Id]);
                    }
                    if (combElemIdResSteelWorldDOdictionary.ContainsKey(cwe.Id))
                    {
                        combElemIdResOlmDOdictionary[cwe.Id].AddConnectedDO(combElemIdResSteelWorldDOdictionary[cwe.Id]);
                        combElemIdResSteelWorldDOdictionary[cwe.Id].AddConnectedDO(combElemIdResOlmDOdictionary[cwe.Id]);
                    }
                }
            }
        }

        #endregion
    }
}
