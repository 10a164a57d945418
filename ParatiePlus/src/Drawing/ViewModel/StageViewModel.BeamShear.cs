/*
 * Builds the beam shear diagram drawing objects for the current stage, together with the Caver and
 * SteelWorld shear capacity curves drawn beside them. One path builds an envelope over the chosen
 * pairs of design assumption and stage. The other reads the results of one design assumption at
 * this stage. Each path gathers per-wall shear points from a beam result service and optional
 * capacity points from the verification services. It then folds the peaks into one scale value
 * shared by every diagram it creates and builds the drawing objects on the shared canvases. Last,
 * each wall's shear object is linked both ways with that wall's capacity objects. When SteelWorld
 * reports errors, the method writes `_messageError` and clears
 * `RememberedResults._viewShowResultStlwCapacity` instead of drawing that curve.
 */
using Microsoft.Win32;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.Util;
using ParatiePlus.UI.ViewModel;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusLocalization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using VerificationModule.Result;
using VerificationModule.Service;


using GuiLabs.Undo;
using Environment = System.Environment;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        #region DiagramShearResult
        /// <summary>
        /// Fills ResultBeamShearDOList, ResultCaverShearCapacityDOList and
        /// ResultSteelWorldShearCapacityDOList. Each call starts from new empty lists, so objects
        /// from an earlier call are no longer held in these properties. The three Id-keyed
        /// dictionaries exist only so that the final loop can pair the objects built for the same
        /// wall element.
        /// </summary>
        public void DrawResultBeamShear()
        {

            // Returns before the lists are replaced, so when beam shear drawing is off, the
            // previously built lists stay as they were.
            if (!_graphicOptions.Draw(ResultType.BEAM_SHEAR))
                return;

            // Used only by the single-result branch below. The envelope branch keeps its own
            // maximum in maxShearValueForEnvelope.
            double maxShearValue = 0;
            // An explicitly set design assumption wins over the application's current one. If both
            // are null, the lists end up empty and nothing is drawn.
            DesignAssumption da = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
            this.ResultBeamShearDOList = new List<ResultBeamShearDO>();
            this.ResultCaverShearCapacityDOList = new List<ResultCaverShearCapacityDO>();
            this.ResultSteelWorldShearCapacityDOList = new List<ResultSteelWorldShearCapacityDO>();
            // Shear objects by wall element Id, read by the linking loop at the end.
            var dictionaryWallShear = new Dictionary<int, ResultBeamShearDO>();
            var dictionaryWallCaver = new Dictionary<int, ResultCaverShearCapacityDO>();
            var dictionaryWallSteel = new Dictionary<int, ResultSteelWorldShearCapacityDO>();
            // Filled by whichever branch runs. The envelope branch adds only WallElement instances
            // of the section, and only when its beam result service exists. The other branch
            // assigns the stage's active wall elements. Links are made only for elements in this
            // list.
            List<WallElement> visibleWallElements = new List<WallElement>();
            //Abilitato se devo disegnare step o inviluppo
            if (_graphicOptions.Draw(ResultType.BEAM_SHEAR) && da != null)
            {
                // Envelope mode merges many design assumption and stage results into one curve per
                // wall, with a left and a right side.
                if (_graphicOptions.DrawEnvelopeResult)
                {

                    // Each tuple holds a design assumption id (Item1) and a stage id (Item2).
                    var designAssumptionIdAndStageId = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                    // Holds only the pairs whose design assumption has an ULTIMATE limit state.
                    // Only the Caver envelope reads this filtered list. The SteelWorld envelope
                    // and the beam envelope get the full list.
                    List<Tuple<int, int>> designAssumptionIdAndStageIdFiltrati = new List<Tuple<int, int>>();

                    // Three deduplicated id lists feed the three services. For example, pairs
                    // (1,10), (1,11), (2,10), where design assumption 1 is ULTIMATE and 2 is not,
                    // give a filtered list of (1,10),(1,11). The beam and SteelWorld id lists
                    // become [1,2], and the Caver list becomes [1].
                    List<int> designAsumptionForInsideService = new List<int>();
                    List<int> designAssumptionsGeoSlopeForInsideService = new List<int>();
                    List<int> designAssumptionsGeoCaliperizerForInsideService = new List<int>();

                    if (designAssumptionIdAndStageId != null)
                    {
                        foreach (Tuple<int, int> idDaStage in designAssumptionIdAndStageId)
                        {
                            // Ids that do not resolve to a design assumption are skipped for every
                            // list.
                            DesignAssumption da1 = ServiceLocator.MainModelService.GetDesignAssumptionById(idDaStage.Item1);
                            if (da1 != null)
                            {
                                if (da1.LimitState == LimitStateEnum.ULTIMATE)
                                {
                                    designAssumptionIdAndStageIdFiltrati.Add(new Tuple<int, int>(idDaStage.Item1, idDaStage.Item2));
                                    if (!designAssumptionsGeoSlopeForInsideService.Contains(idDaStage.Item1))
                                        designAssumptionsGeoSlopeForInsideService.Add(idDaStage.Item1);
                                }
                                if (!designAsumptionForInsideService.Contains(idDaStage.Item1))
                                    designAsumptionForInsideService.Add(idDaStage.Item1);
                                if (!designAssumptionsGeoCaliperizerForInsideService.Contains(idDaStage.Item1))
                                    designAssumptionsGeoCaliperizerForInsideService.Add(idDaStage.Item1);
                            }
                        }
                    }

                    // One service covers all resolved design assumptions of the parent section. If
                    // it is null, this branch draws nothing and visibleWallElements stays empty,
                    // so no links are made.
                    var beamResultServer = ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(_stage.Parent, designAsumptionForInsideService, true);

                    if (beamResultServer != null)
                    {
                        DesignSection parentDS = _stage.Parent;
                        // Starts at 0, and the raw envelope maximum is folded in without Math.Abs.
                        // Later Caver and SteelWorld maxima are combined by absolute value, so
                        // this becomes a magnitude once either of them runs.
                        double maxShearValueForEnvelope = 0;
                        // Structural elements that are not WallElement are ignored throughout.
                        foreach (BaseStructuralElement activeSE in parentDS.GetVisibleStructuralElementList())
                        {
                            if (activeSE is WallElement wallElement)
                            {
                                // The envelope is refreshed for this wall and pair list before its
                                // maximum is read. The drawing loop further down refreshes it
                                // again before reading the left and right curves.
                                beamResultServer.UpdateShearEnvelope(wallElement.Id, designAssumptionIdAndStageId);
                                ZValuePair zValues = beamResultServer.GetShearEnvelopeMax(wallElement.Id);
                                if (zValues != null)
                                {
                                    maxShearValueForEnvelope = Math.Max(zValues.Value, maxShearValueForEnvelope);
                                }
                               
                                visibleWallElements.Add(wallElement);
                            }
                        }
                        // Capacity points per wall, gathered here and turned into drawing objects
                        // after the shared maximum is final.
                        var dictionaryWallShearEnvelopeCaver = new Dictionary<WallElement, List<ZValuePair>>();
                        var dictionaryWallShearEnvelopeSteel = new Dictionary<WallElement, List<ZValuePair>>();
                        CaverResultService caverResultService = null;
                        SteelWorldResultService steelResultService = null;

                        //Recupero il massimo shear tra tutti i muri da confrontare con le forze peraltro in inviluppo
                        foreach (var wallElement in visibleWallElements)
                        {
                            // Every visible wall gets an entry, even one with no capacity data.
                            // Empty entries are skipped later by the Count check.
                            dictionaryWallShearEnvelopeCaver.Add(wallElement, new List<ZValuePair>());
                            dictionaryWallShearEnvelopeSteel.Add(wallElement,new List<ZValuePair>());

                            // The Caver service is looked up per wall, using only the ULTIMATE
                            // design assumption ids.
                            caverResultService = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(_stage.Parent, designAssumptionsGeoSlopeForInsideService, wallElement.Wall);
                            if (caverResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER))
                            {
                                // Takes the ULTIMATE-only pairs. The constant first argument is
                                // passed through unchanged.
                                List<ZValueCaverPair> l = caverResultService.GetEnvelope(48, designAssumptionIdAndStageIdFiltrati, _stage.Parent, wallElement);

                                if (l != null)
                                {
                                    foreach (var pair in l)
                                    {
                                        // Only the Z position and the shear capacity of each Caver
                                        // point are kept. Points that Contains already reports
                                        // present in the list are skipped.
                                        ZValuePair pairValue = new ZValuePair(pair.Z, pair.Value.Capacity.ShearCapacity);
                                        if (!dictionaryWallShearEnvelopeCaver[wallElement].Contains(pairValue))
                                        {
                                            dictionaryWallShearEnvelopeCaver[wallElement].Add(pairValue);
                                        }
                                    }
                                    // This check tests the dictionary itself, which is never null
                                    // here, so the Caver maximum is folded in whenever the
                                    // envelope list was non-null.
                                    if (dictionaryWallShearEnvelopeCaver != null)
                                    {
                                        // This maximum is read for the current design assumption
                                        // id, not for the envelope pairs.
                                        double maxValueCaver = caverResultService.GetCaverShearCapacityMax(wallElement.Id, da.Id);
                                        // Takes absolute values, e.g. a shear peak of 120 and a
                                        // Caver maximum of -150 give 150.
                                        maxShearValueForEnvelope = Math.Max(Math.Abs(maxShearValueForEnvelope), Math.Abs(maxValueCaver));
                                    } 
                                }
                            }

                            // The SteelWorld service gets every resolved design assumption id, not
                            // only the ULTIMATE ones.
                            steelResultService = ServiceLocator.VerificationService.GetSteelWorldResultServiceForEnvelope(_stage.Parent, designAssumptionsGeoCaliperizerForInsideService, wallElement.Wall);
                            if (steelResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD))
                            {
                                // Errors are read for the current stage and design assumption. Any
                                // error suppresses this wall's SteelWorld curve.
                                List<SteelWorldErrorByWallDesignAssumptionStageElement> ls = steelResultService.GetErrors(wallElement.Id, _stage.Id, da.Id);
                                if (ls != null && ls.Count > 0)
                                {
                                    // Each error description goes on its own line, followed by the
                                    // resource message. The field is overwritten, so after several
                                    // walls with errors, the message of the last one remains.
                                    string messageError = string.Empty;
                                    foreach (var sts in ls)
                                    {
                                        messageError += sts.ErrorDescription + Environment.NewLine;
                                    }
                                    messageError += GlobalRes.MessageBox_ResultSteelWorldCapacity;
                                    this._messageError = messageError;
                                    // Clears the remembered flag for showing the SteelWorld
                                    // capacity result.
                                    RememberedResults._viewShowResultStlwCapacity = false;
                                }
                                else
                                {
                                    // Uses the unfiltered pair list, unlike the Caver envelope
                                    // above. The constant first argument is passed through
                                    // unchanged.
                                    List<ZValueSteelWorldPair> l = steelResultService.GetEnvelope(55, designAssumptionIdAndStageId, _stage.Parent, wallElement);

                                    if (l != null)
                                    {
                                        foreach (var pair in l)
                                        {
                                            ZValuePair pairValue = new ZValuePair(pair.Z, pair.Value.ShearCapacity);
                                            if (!dictionaryWallShearEnvelopeSteel[wallElement].Contains(pairValue))
                                            {
                                                dictionaryWallShearEnvelopeSteel[wallElement].Add(pairValue);
                                            }
                                        }
                                        // Same folding as for Caver: absolute values, with the
                                        // maximum read for the current design assumption.
                                        if (dictionaryWallShearEnvelopeSteel != null)
                                        {
                                            double maxValueSteel = steelResultService.GetSteelWorldShearCapacityMax(wallElement.Id, da.Id);
                                            maxShearValueForEnvelope = Math.Max(Math.Abs(maxShearValueForEnvelope), Math.Abs(maxValueSteel));
                                        }
                                    }
                                }
                            }
                        }

                        //Disegno le forze di taglio caver
                        if (dictionaryWallShearEnvelopeCaver.Count > 0)
                        {
                            // One Caver drawing object per wall that has at least one point. The
                            // same point list is passed for both curve arguments.
                            foreach (var kv in dictionaryWallShearEnvelopeCaver)
                            {
                                WallElement wallElem = kv.Key;
                                List<ZValuePair> z = kv.Value;
                                if (z.Count > 0)
                                {
                                    // The unit comes from the beam result service, so the capacity
                                    // curve is labeled in the same unit as the shear diagram.
                                    string uom = beamResultServer.GetShearUom();
                                    // maxShearValueForEnvelope is the one scale shared by every
                                    // shear and capacity diagram built in this branch, so their
                                    // lengths are comparable.
                                    ResultCaverShearCapacityDO resultCaverShearCapacity = new ResultCaverShearCapacityDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, z, z, wallElem, ResultsDiagramRes.TitleCaverShearCapacity, uom, maxShearValueForEnvelope, _graphicOptions);
                                    this.ResultCaverShearCapacityDOList.Add(resultCaverShearCapacity);
                                    // Recorded under the element Id so that the final loop can
                                    // link it to the shear object of the same wall.
                                    dictionaryWallCaver.Add(wallElem.Id, resultCaverShearCapacity);
                                }
                            }
                        }
                        //Disegno le forze di taglio steel
                        if (dictionaryWallShearEnvelopeSteel.Count > 0)
                        {
                            // Built the same way as the Caver objects, with the same shared scale
                            // and unit source.
                            foreach (var kv in dictionaryWallShearEnvelopeSteel)
                            {
                                WallElement wallElem = kv.Key;
                                List<ZValuePair> z = kv.Value;
                                if (z.Count > 0)
                                {
                                    string uom = beamResultServer.GetShearUom();
                                    ResultSteelWorldShearCapacityDO resultSteelWorldShearCapacity = new ResultSteelWorldShearCapacityDO(_geometryInfo,ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas,  z, z, wallElem, ResultsDiagramRes.TitleSteelworldShearCapacity, uom, maxShearValueForEnvelope, _graphicOptions);
                                    this.ResultSteelWorldShearCapacityDOList.Add(resultSteelWorldShearCapacity);
                                    dictionaryWallSteel.Add(wallElem.Id, resultSteelWorldShearCapacity);
                                }
                            }
                        }

                        //Disegna le forze tagliante dei muri
                        foreach (WallElement wallElement in visibleWallElements)
                        {
                            Wall wall = wallElement.Wall;
                            bool hasMovedWalls = ServiceLocator.WallElementService.ExistSlaveElements(parentDS, wall);

                            // Refreshes the envelope for this wall before its left and right
                            // curves are read.
                            beamResultServer.UpdateShearEnvelope(wallElement.Id, designAssumptionIdAndStageId);
                            List<ZValuePair> beamResultShearResultListRight = beamResultServer.GetShearEnvelopeRight(wallElement.Id);
                            List<ZValuePair> beamResultShearResultListLeft = beamResultServer.GetShearEnvelopeLeft(wallElement.Id);
                            string uom = beamResultServer.GetShearUom();

                            // An empty list is turned into null, so the drawing object gets null
                            // rather than an empty list for a side with no data.
                            if (beamResultShearResultListRight == null || beamResultShearResultListRight.Count == 0)
                                beamResultShearResultListRight = null;
                            if (beamResultShearResultListLeft == null || beamResultShearResultListLeft.Count == 0)
                                beamResultShearResultListLeft = null;

                            // Passes the left curve, the right curve, the shared scale and the
                            // unit. The envelope flag is true and the label is empty. Every
                            // visible wall gets a shear object here, even when both sides are
                            // null.
                            ResultBeamShearDO resultBeamShear = new ResultBeamShearDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, beamResultShearResultListLeft, beamResultShearResultListRight, wall, wallElement, maxShearValueForEnvelope, uom, String.Empty, true, _graphicOptions);
                            this.ResultBeamShearDOList.Add(resultBeamShear);
                            dictionaryWallShear.Add(wallElement.Id, resultBeamShear);
                        }
                    }
                }
                else
                {                    
                    // The slab loop starts from Double.MinValue, so the first absolute slab value
                    // always replaces it.
                    maxShearValue = Double.MinValue;

                    // Takes the largest absolute slab shear over the slabs active at this stage,
                    // for the current design assumption.
                    foreach (var sl in ServiceLocator.ActivationService.GetActiveSlabsByStage(_stage))
                    {
                        ParatieSlabResultService sps = ServiceLocator.AnalysisService.GetParatieSlabResultService(_stage, _stage.Parent, da, sl, false);
                        if (sps != null)
                        {
                            XValuePair xValue = sps.GetShearMax(_stage, da.Id, sl.Id);
                            if (xValue != null)
                            {
                                maxShearValue = Math.Max(maxShearValue, Math.Abs(xValue.Value));
                            }
                        }
                    }

                    // All three services are tied to the single current design assumption. Without
                    // the beam service, this branch creates no drawing objects.
                    var resultServer = ServiceLocator.AnalysisService.GetParatieBeamResultService(_stage.Parent, da, false);
                    var resultServerCaver = ServiceLocator.VerificationService.GetCaverResultService(_stage.Parent, da);
                    var resultServerSteel = ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, da);
                    if (resultServer != null)
                    {
                        var dictionaryWallResultShearCaver = new Dictionary<WallElement, List<ZValuePair>>();
                        var dictionaryWallResultShearSteel = new Dictionary<WallElement, List<ZValuePair>>();
                        DesignSection parentDS = _stage.Parent;
                        // Uses the wall elements active at this stage, not the section's visible
                        // structural elements used by the envelope branch.
                        visibleWallElements = ServiceLocator.ActivationService.GetActiveWallElementsByStage(_stage);

                        // The wall scale restarts at 0 and is built from the wall shear peaks and
                        // the capacity maxima below.
                        maxShearValue = 0;
                        //Recupero il massimo shear tra tutti i muri da confrontare con le forze peraltro in inviluppo
                        foreach (var wallElement in visibleWallElements)
                        {
                            // The raw maximum is folded in without Math.Abs. The capacity steps
                            // further down switch to absolute values.
                            ZValuePair zValues = resultServer.GetShearMax(wallElement.Id, da.Id);
                            if (zValues != null)
                            {
                                maxShearValue = Math.Max(maxShearValue, zValues.Value);
                            }

                        }
                        foreach (var wallElement in visibleWallElements)
                        {
                            dictionaryWallResultShearCaver.Add(wallElement, new List<ZValuePair>());
                            dictionaryWallResultShearSteel.Add(wallElement, new List<ZValuePair>());

                            if (resultServerCaver != null && _graphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER))
                            {
                                // Caver results for this wall at this stage and design assumption.
                                List<ZValueCaverPair> l = resultServerCaver.GetSafetyFactorResult(wallElement.Id, _stage.Id, da.Id);
                                if(l != null)
                                {
                                    // If any point lacks a Capacity, the whole wall's Caver curve
                                    // and its Caver maximum are skipped, since each point's
                                    // Capacity.ShearCapacity is read below.
                                    var yt = l.FirstOrDefault(x => x.Value.Capacity == null);
                                    if (yt == null)
                                    {
                                        foreach (var pair in l)
                                        {
                                            ZValuePair pairValue = new ZValuePair(pair.Z, pair.Value.Capacity.ShearCapacity);
                                            if (!dictionaryWallResultShearCaver[wallElement].Contains(pairValue))
                                            {
                                                dictionaryWallResultShearCaver[wallElement].Add(pairValue);
                                            }
                                            // Sits inside the point loop, so the same wall-level
                                            // Caver maximum is folded in once per point. The
                                            // outcome is the same as folding it in once.
                                            if (dictionaryWallResultShearCaver[wallElement] != null)
                                            {
                                                maxShearValue = Math.Max(Math.Abs(resultServerCaver.GetCaverShearCapacityMax(wallElement.Id, da.Id)), Math.Abs(maxShearValue));
                                            }
                                        }
                                    }
                                }
                            }

                            if (resultServerSteel != null && _graphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD))
                            {
                                // Same error handling as in the envelope branch. Any error blocks
                                // this wall's SteelWorld curve and replaces the stored message.
                                List<SteelWorldErrorByWallDesignAssumptionStageElement> ls = resultServerSteel.GetErrors(wallElement.Id, _stage.Id, da.Id);
                                if (ls != null && ls.Count > 0)
                                {
                                    string messageError = string.Empty;
                                    foreach (var sts in ls)
                                    {
                                        messageError += sts.ErrorDescription + Environment.NewLine;
                                    }
                                    messageError += GlobalRes.MessageBox_ResultSteelWorldCapacity;
                                    this._messageError = messageError;
                                    RememberedResults._viewShowResultStlwCapacity = false;
                                }
                                else
                                {
                                    // SteelWorld points for this wall at this stage and design
                                    // assumption.
                                    List<ZValueSteelWorldPair> l = resultServerSteel.GetElementResult(wallElement.Id, _stage.Id, da.Id);
                                    if (l != null)
                                    {
                                        foreach (var pair in l)
                                        {
                                            ZValuePair pairValue = new ZValuePair(pair.Z, pair.Value.ShearCapacity);
                                            if (!dictionaryWallResultShearSteel[wallElement].Contains(pairValue))
                                            {
                                                dictionaryWallResultShearSteel[wallElement].Add(pairValue);
                                            }
                                        }
                                        // Indexing returns the list added for this wall, so this
                                        // check passes whenever the result list was non-null.
                                        if (dictionaryWallResultShearSteel[wallElement] != null)
                                        {
                                            maxShearValue = Math.Max(Math.Abs(resultServerSteel.GetSteelWorldShearCapacityMax(wallElement.Id, da.Id)), Math.Abs(maxShearValue));
                                        }

                                    }
                                }
                            }
                        }
                        foreach (WallElement wallElement in visibleWallElements)
                        {
                            Wall wall = wallElement.Wall;
                            bool hasMovedWalls = ServiceLocator.WallElementService.ExistSlaveElements(parentDS, wall);
                            // A null result means no shear object and no dictionary entry for this
                            // wall, so the linking loop leaves its capacity objects unconnected.
                            List<ZValuePair> beamResultShearResultList = resultServer.GetShearResult(wallElement.Id, _stage.Id, da.Id);
                            string uom = resultServer.GetShearUom();

                            if (beamResultShearResultList != null)
                            {
                                string wallName = string.Empty;
                                // The element name is shown only when the section has slave
                                // elements for this wall, to tell apart the diagrams drawn for one
                                // wall.
                                if (hasMovedWalls) { wallName = wallElement.Name; }
                                // No left curve is passed. The stage result is given as the
                                // right-hand list with the envelope flag false, scaled by the
                                // shared maxShearValue.
                                ResultBeamShearDO resultBeamShear = new ResultBeamShearDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, null, beamResultShearResultList, wall, wallElement, maxShearValue, uom, wallName, false, _graphicOptions);
                                this.ResultBeamShearDOList.Add(resultBeamShear);
                                dictionaryWallShear.Add(wallElement.Id, resultBeamShear);
                            }

                        }

                        //Visualizzo per ogni muro il massimo resistente di caveR
                        if (dictionaryWallResultShearCaver.Count > 0)
                        {
                            // Caver objects for this stage, created only for walls with points and
                            // using the same shared scale as the shear diagrams.
                            foreach (var kv in dictionaryWallResultShearCaver)
                            {
                                WallElement wallElem = kv.Key;
                                List<ZValuePair> z = kv.Value;
                                if (z.Count > 0)
                                {
                                    string uom = resultServer.GetShearUom();
                                    ResultCaverShearCapacityDO resultCaverShearCapacity = new ResultCaverShearCapacityDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, z, z, wallElem, ResultsDiagramRes.TitleCaverShearCapacity, uom, maxShearValue, _graphicOptions);
                                    this.ResultCaverShearCapacityDOList.Add(resultCaverShearCapacity);
                                    dictionaryWallCaver.Add(wallElem.Id, resultCaverShearCapacity);
                                }
                            }
                        }

                        //Visualizzo per ogni muro il massimo resistente di steelworld
                        if (dictionaryWallResultShearSteel.Count > 0)
                        {
                            // SteelWorld objects for this stage, built like the Caver ones above.
                            foreach (var kv in dictionaryWallResultShearSteel)
                            {
                                WallElement wallElem = kv.Key;
                                List<ZValuePair> z = kv.Value;
                                if (z.Count > 0)
                                {
                                    string uom = resultServer.GetShearUom();
                                    ResultSteelWorldShearCapacityDO resultSteelWorldShearCapacity = new ResultSteelWorldShearCapacityDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, z, z, wallElem, ResultsDiagramRes.TitleSteelworldShearCapacity, uom, maxShearValue, _graphicOptions);
                                    this.ResultSteelWorldShearCapacityDOList.Add(resultSteelWorldShearCapacity);
                                    dictionaryWallSteel.Add(wallElem.Id, resultSteelWorldShearCapacity);
                                }
                            }
                        }
                    }
                }
                // Links each wall's shear object with its Caver and SteelWorld objects in both
                // directions. A capacity object whose wall has no shear object stays unlinked.
                foreach (WallElement wallElement in visibleWallElements)
                {
                    if (dictionaryWallShear.ContainsKey(wallElement.Id))
                    {
                        if (dictionaryWallCaver.ContainsKey(wallElement.Id))
                        {
                            dictionaryWallShear[wallElement.Id].AddConnectedDO(dictionaryWallCaver[wallElement.Id]);
                            dictionaryWallCaver[wallElement.Id].AddConnectedDO(dictionaryWallShear[wallElement.Id]);
                        }
                        if (dictionaryWallSteel.ContainsKey(wallElement.Id))
                        {
                            dictionaryWallShear[wallElement.Id].AddConnectedDO(dictionaryWallSteel[wallElement.Id]);
                            dictionaryWallSteel[wallElement.Id].AddConnectedDO(dictionaryWallShear[wallElement.Id]);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
