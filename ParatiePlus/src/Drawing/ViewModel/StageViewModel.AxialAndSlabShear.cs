/*
 * Builds the drawing objects for three result diagrams of the current stage: wall axial force,
 * wall hoop force and slab shear, each stored in its own list on the view model. Each method takes
 * the view model's design assumption, or else the application's current one, checks the graphic
 * options, then branches on envelope mode or single-stage mode. In both modes a first pass over
 * the elements finds a common maximum, and a second pass builds one drawing object per element
 * with that maximum, so all diagrams of one kind share a scale. All three methods draw on the same
 * fields: _graphicOptions, _stage, _geometryInfo and the result, sensitive, edit and overlay
 * canvases.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.ViewModel;
using System.Windows.Controls;
using ParatiePlus.Drawing.DrawingObject;
using System.Collections.Generic;
using ParatieAnalysis.Result;
using ParatiePlus.Util;
using System.Linq;
using VerificationModule.Result;
using System;
using ParatiePlusModel.Model;
using ParatieAnalysis.Service;
using VerificationModule.Service;
using System.Windows;
using ParatiePlus.Service.Core.Impl;
using Environment = System.Environment;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        #region Method BeamAxial

        /// <summary>
        /// Fills ResultBeamAxialDOList with one axial diagram per wall element. The early return
        /// comes before the list is replaced, so when axial drawing is off the previous list is
        /// kept.
        /// </summary>
        public void DrawResultBeamAxial()
        {
            if (!_graphicOptions.Draw(ResultType.BEAM_AXIAL))
                return;
         
            // Only the single-stage branch uses maxAbs; the envelope branch keeps its own local
            // max.
            double maxAbs = 0;
            DesignAssumption da = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
            ResultBeamAxialDOList = new List<ResultBeamAxialDO>();
            // Keyed by wall element id; Dictionary.Add throws ArgumentException if the same id is
            // added twice in one call.
            Dictionary<int, ResultBeamAxialDO> dicRRB = new Dictionary<int, ResultBeamAxialDO>();

            // In envelope mode this collects the visible wall elements; in single-stage mode it is
            // replaced by the activation service's list for the stage.
            List<WallElement> activeWallElements = new List<WallElement>();
            // A null design assumption skips all drawing and leaves the freshly created empty
            // list.
            if (_graphicOptions.Draw(ResultType.BEAM_AXIAL) && da != null)
            {
                if (_graphicOptions.DrawEnvelopeResult)
                {
                    var _idAndstageIdList = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                    // Distinct design assumption ids from the selected (assumption id, stage id)
                    // pairs; ids the main model no longer resolves are dropped. Example: pairs
                    // (3,1), (3,2), (5,1) give [3, 5].
                    List<int> _da = new List<int>();

                    if (_idAndstageIdList != null)
                    {
                        foreach (var item in _idAndstageIdList)
                        {
                            if (ServiceLocator.MainModelService.GetDesignAssumptionById(item.Item1) != null)
                                if (!_da.Contains(item.Item1))
                                    _da.Add(item.Item1);
                        }                     
                    }

                    // One beam result service covers the section for all listed assumptions; if it
                    // is null no axial object is built.
                    var paratieStageResult = ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(_stage.Parent, _da, true);

                    if (paratieStageResult != null)
                    {
                        DesignSection section = _stage.Parent;

                        // max starts at 0 and takes the raw envelope maxima without Math.Abs, so
                        // negative maxima never raise it. Example: maxima 12 and -20 give 12.
                        var max = (double)0;
                        foreach (var tmpBSE in section.GetVisibleStructuralElementList())
                        {
                            // Only wall elements get an axial diagram; other visible structural
                            // elements are skipped.
                            if (tmpBSE is not WallElement tmpWE)
                                continue;
                            // The envelope for this element is rebuilt from the selected pairs
                            // before its maximum is read.
                            paratieStageResult.UpdateAxialEnvelope(tmpWE.Id, _idAndstageIdList);
                            ZValuePair tmpZValuePair = paratieStageResult.GetAxialEnvelopeMax(tmpWE.Id);
                            if (tmpZValuePair != null)
                            {
                                max = Math.Max(tmpZValuePair.Value, max);
                            }


                            // Every visible wall element is kept even when it has no envelope
                            // maximum, so each one still gets a drawing object in the second pass.
                            activeWallElements.Add(tmpWE);
                        }
                        // The second pass runs after max is final, so every diagram gets the same
                        // scale value.
                        foreach (WallElement tmpWE in activeWallElements)
                        {
                            Wall tmpWall = tmpWE.Wall;
                            bool existSlaveElements = ServiceLocator.WallElementService.ExistSlaveElements(section, tmpWall);

                            //updatefrom dictionaryresult
                            paratieStageResult.UpdateAxialEnvelope(tmpWE.Id, _idAndstageIdList);
                            // The right envelope is passed as the main list and the left one as
                            // the slave list; the constructor takes the slave list first.
                            List<ZValuePair> tmpZList = paratieStageResult.GetAxialEnvelopeRight(tmpWE.Id);
                            List<ZValuePair> tmpZListSlave = paratieStageResult.GetAxialEnvelopeLeft(tmpWE.Id);
                            string uom = paratieStageResult.GetAxialUom();

                            // Empty lists become null, so the drawing object only has to handle
                            // null for "no data".
                            if (tmpZList != null && tmpZList.Count == 0)
                            {
                                tmpZList = null;
                            }
                            if (tmpZListSlave != null && tmpZListSlave.Count == 0)
                            {
                                tmpZListSlave = null;
                            }

                            // The true argument marks envelope mode; the error name is always
                            // empty in this mode.
                            ResultBeamAxialDO tmpResultBeamAxialDO = new ResultBeamAxialDO(
                                _geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, tmpZListSlave, tmpZList, tmpWall, tmpWE, max, uom, string.Empty, true, _graphicOptions);

                            ResultBeamAxialDOList.Add(tmpResultBeamAxialDO);
                            dicRRB.Add(tmpWE.Id, tmpResultBeamAxialDO);
                        }
                    }
                }
                else
                { // calculation for stage, not envelopes
                    maxAbs = double.MinValue;
                    // Single-stage results for the chosen design assumption only.
                    var paratieStageResult = ServiceLocator.AnalysisService.GetParatieBeamResultService(
                        _stage.Parent, da, false);

                    if (paratieStageResult != null)
                    {
                        DesignSection section = _stage.Parent;

                        // Unlike the envelope branch, the elements come from activation at this
                        // stage, not from visibility in the section.
                        activeWallElements = ServiceLocator.ActivationService.GetActiveWallElementsByStage(_stage);

                        // The scale is floored at 0 before the first pass over the active
                        // elements' axial maxima.
                        maxAbs = 0;
                        foreach (WallElement WallElement in activeWallElements)
                        {
                            ZValuePair maxZValuePair = paratieStageResult.GetAxialMax(WallElement.Id, da.Id);
                            if (maxZValuePair != null)
                                maxAbs = Math.Max(maxAbs, maxZValuePair.Value);
                        }
                        foreach (WallElement WallElement in activeWallElements)
                        {
                            Wall tmpWall = WallElement.Wall;

                            bool existSlaveElements = ServiceLocator.WallElementService.ExistSlaveElements(section, tmpWall);

                            // Results for this element at this stage and assumption; a null list
                            // means this element gets no drawing object, unlike envelope mode.
                            List<ZValuePair> tmpZList = paratieStageResult.GetAxialResult(WallElement.Id, _stage.Id, da.Id);

                            string uom = paratieStageResult.GetAxialUom();
                            if (tmpZList != null)
                            {
                                string tmpErrorNameSlaveElement = string.Empty; ;
                                // When the wall has slave elements, the element's name is passed
                                // as the error name for the drawing object.
                                if (existSlaveElements)
                                {
                                    tmpErrorNameSlaveElement = WallElement.Name;
                                }
                                // No slave list in single-stage mode, and false marks non-envelope
                                // drawing.
                                ResultBeamAxialDO tmpResultBeamAxialDO = new ResultBeamAxialDO(
                                _geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, null, tmpZList, tmpWall, WallElement, maxAbs, uom, tmpErrorNameSlaveElement, false,
                                _graphicOptions);

                                ResultBeamAxialDOList.Add(tmpResultBeamAxialDO);
                                dicRRB.Add(WallElement.Id, tmpResultBeamAxialDO);
                            }
                        }
                    }

                }
            }
        }

        #endregion

        #region Method HoopForce
        /// <summary>
        /// Same two-branch structure as the axial method, building ResultBeamHoopForceDOList. The
        /// list is replaced before the option check, so when hoop force drawing is off the list
        /// ends up empty.
        /// </summary>
        public void DrawResultBeamHoopForce()
        {
            DesignAssumption da = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
            ResultBeamHoopForceDOList = new List<ResultBeamHoopForceDO>();
            if (_graphicOptions.Draw(ResultType.BEAM_HOOP_FORCE) && da != null)
            {
                if (_graphicOptions.DrawEnvelopeResult)
                {
                    var _idAndstageIdList = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                    // Unlike the axial method, ids are not checked against the main model; each
                    // distinct assumption id from the pairs is kept.
                    List<int> _da = new List<int>();
                    if (_idAndstageIdList != null)
                    {
                        foreach (var item in _idAndstageIdList)
                        {
                            if (!_da.Contains(item.Item1))
                                _da.Add(item.Item1);
                        }
                    }

                    // If the envelope service is null, no hoop force object is built and the list
                    // stays empty.
                    var paratieStageResult = ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(_stage.Parent, _da, true);

                    if (paratieStageResult != null)
                    {
                        DesignSection section = _stage.Parent;

                        var max = (double)0;
                        foreach (var tmpBSE in section.GetVisibleStructuralElementList())
                        {
                            if (tmpBSE is not WallElement tmpWE)
                                continue;
                            paratieStageResult.UpdateHoopForceEnvelope(tmpWE.Id, _idAndstageIdList);
                            ZValuePair tmpZValuePair = paratieStageResult.GetHoopForceEnvelopeMax(tmpWE.Id);
                            if (tmpZValuePair != null)
                            {
                                // The envelope scale uses absolute values, so a large negative
                                // hoop force also sets it. Example: maxima -30 and 10 give 30.
                                max = Math.Max(Math.Abs(tmpZValuePair.Value), max);
                            }
                        }
                        // The second pass walks the visible list again instead of reusing a
                        // collected list, and filters wall elements the same way as the first
                        // pass.
                        foreach (var tmpBSE in section.GetVisibleStructuralElementList())
                        {
                            if (tmpBSE is not WallElement tmpWE)
                                continue;
                            Wall tmpWall = tmpWE.Wall;

                            //updatefrom dictionaryresult
                            paratieStageResult.UpdateHoopForceEnvelope(tmpWE.Id, _idAndstageIdList);
                            // Right envelope as main list and left as slave list; the constructor
                            // takes the slave list first.
                            List<ZValuePair> tmpZList = paratieStageResult.GetHoopForceEnvelopeRight(tmpWE.Id);
                            List<ZValuePair> tmpZListSlave = paratieStageResult.GetHoopForceEnvelopeLeft(tmpWE.Id);

                            string uom = paratieStageResult.GetHoopForceUom();

                            // Empty envelopes become null, as in the axial method.
                            if (tmpZList != null && tmpZList.Count == 0)
                            {
                                tmpZList = null;
                            }
                            if (tmpZListSlave != null && tmpZListSlave.Count == 0)
                            {
                                tmpZListSlave = null;
                            }

                            // This constructor has no error-name argument; true marks envelope
                            // mode.
                            ResultBeamHoopForceDO tmpResultBeamHoopForceDO = new ResultBeamHoopForceDO(
                                _geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, tmpZListSlave, tmpZList, tmpWall, tmpWE, max, uom, true, _graphicOptions);

                            ResultBeamHoopForceDOList.Add(tmpResultBeamHoopForceDO);
                        }
                    }

                }
                else
                {
                    var paratieStageResult = ServiceLocator.AnalysisService.GetParatieBeamResultService(
                    _stage.Parent, da, false);

                    if (paratieStageResult != null)
                    {
                        DesignSection section = _stage.Parent;
  
                        // The single-stage scale takes raw maxima without Math.Abs, so if every
                        // maximum is negative it stays 0.
                        var max = (double)0;
                        foreach (var tmpBSE in section.GetVisibleStructuralElementList())
                        {
                            if (tmpBSE is not WallElement tmpWE)
                                continue;
                            var tmpZValuePair = paratieStageResult.GetHoopForceMax(tmpWE.Id, da.Id);
                            if (tmpZValuePair != null)
                            {
                                max = Math.Max(max, tmpZValuePair.Value);
                            }
                        }
                        foreach (var tmpBSE in section.GetVisibleStructuralElementList())
                        {
                            if (tmpBSE is not WallElement tmpWE)
                                continue;
                            Wall tmpWall = tmpWE.Wall;

                            // Null results for this element at this stage and assumption mean no
                            // diagram for that element.
                            List<ZValuePair> tmpZList = paratieStageResult.GetHoopForceResult(tmpWE.Id, _stage.Id, da.Id);

                            string uom = paratieStageResult.GetHoopForceUom();

                            if (tmpZList != null)
                            {
                                ResultBeamHoopForceDO tmpResultBeamHoopForceDO = new ResultBeamHoopForceDO(
                                _geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, null, tmpZList, tmpWall, tmpWE, max, uom, false,
                                _graphicOptions);

                                ResultBeamHoopForceDOList.Add(tmpResultBeamHoopForceDO);
                            }
                        }
                    }

                }
            }
        }

        #endregion

        #region Method SlabShear

        /// <summary>
        /// Fills ResultSlabShearDOList. All slab diagrams share maxAbs, which in envelope mode also
        /// takes in wall shear envelopes and the enabled shear capacity values, so slabs and walls
        /// are drawn on one scale.
        /// </summary>
        public void DrawResultSlabShear()
        {
            var maxAbs = (double)0;
            DesignAssumption da = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;

            ResultSlabShearDOList = new List<ResultSlabShearDO>();
            if (_graphicOptions.Draw(ResultType.SLAB_SHEAR) && da != null)
            {
                if (_graphicOptions.DrawEnvelopeResult)
                {
                    var _idAndstageIdList = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                    List<int> _da = new List<int>();
                    // _daul keeps only ultimate-limit-state assumptions and is used for Caver
                    // capacity; _das goes to SteelWorld capacity; _sta holds the distinct stage
                    // ids; _da holds all assumption ids for the analysis services.
                    List<int> _daul = new List<int>();
                    List<int> _das = new List<int>();
                    List<int> _sta = new List<int>();

                    if (_idAndstageIdList != null)
                    {
                        foreach (var item in _idAndstageIdList)
                        {
                            // Pairs whose assumption no longer resolves add nothing to any list.
                            // Example: pairs (2,4), (2,5), (7,4), with only assumption 2 ultimate,
                            // give _daul [2], _sta [4,5], and _da = _das = [2,7].
                            DesignAssumption _envelopeda = ServiceLocator.MainModelService.GetDesignAssumptionById(item.Item1);
                            if (_envelopeda != null)
                            {
                                if (_envelopeda.LimitState == LimitStateEnum.ULTIMATE)
                                    if (!_daul.Contains(item.Item1))
                                        _daul.Add(item.Item1);

                                if (!_sta.Contains(item.Item2))
                                    _sta.Add(item.Item2);

                                if (!_da.Contains(item.Item1))
                                    _da.Add(item.Item1);

                                if (!_das.Contains(item.Item1))
                                    _das.Add(item.Item1);
                            }
                        }
                    }

                    // Even in envelope mode, the slabs come from activation at the current stage.
                    var activeSlabs = ServiceLocator.ActivationService.GetActiveSlabsByStage(_stage);


                    // First pass: the absolute value of each slab's envelope maximum goes into
                    // maxAbs. The same service is fetched again in the drawing pass further down.
                    foreach (var slab in activeSlabs)
                    {
                        ParatieSlabResultService paratieSlabResult = ServiceLocator.AnalysisService.GetParatieSlabResultServiceForEnvelope(
                        _sta, _stage.Parent, _da, slab, true);

                        if (paratieSlabResult != null)
                        {
                            paratieSlabResult.UpdateShearEnvelope(slab.Id, _idAndstageIdList);
                            XValuePair envMax = paratieSlabResult.GetShearEnvelopeMax(slab.Id);
                            if (envMax != null)
                            {
                                maxAbs = Math.Max(maxAbs, Math.Abs(envMax.Value));
                            }
                        }
                    }

                    // Wall shear/capacity thrust

                    var paratieStageResult = ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(_stage.Parent, _da, true);


                    // If the beam service is null, the wall shear and capacity values play no part
                    // and maxAbs comes from the slabs only.
                    if (paratieStageResult != null)
                    {
                        DesignSection section = _stage.Parent;
                        // Wall shear envelope maxima are taken without Math.Abs, as in the axial
                        // method.
                        var max = (double)0;
                        foreach (var tmpBSE in section.GetVisibleStructuralElementList())
                        {
                            if (tmpBSE is not WallElement tmpWE)
                                continue;
                            paratieStageResult.UpdateShearEnvelope(tmpWE.Id, _idAndstageIdList);
                            ZValuePair tmpZValuePair = paratieStageResult.GetShearEnvelopeMax(tmpWE.Id);
                            if (tmpZValuePair != null)
                            {
                                max = Math.Max(tmpZValuePair.Value, max);
                            }

                        }

                        SteelWorldResultService steelworldResultService = null;
                        CaverResultService caverResultService = null;
                        // Capacity services are looked up for each element active at this stage,
                        // which can differ from the visible elements used just above.
                        foreach (WallElement tmpWE in ServiceLocator.ActivationService.GetActiveWallElementsByStage(_stage))
                        {
                            // Caver capacity is looked up only for the ultimate-limit-state
                            // assumptions, and is folded into max only when its graphic option is
                            // on.
                            caverResultService = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(_stage.Parent, _daul, tmpWE.Wall);
                            if (caverResultService != null)
                                if (_graphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER))
                                {
                                    var envMaxShear = caverResultService.GetCaverShearCapacityMax(tmpWE.Id, da.Id);
                                    // Both sides go through Math.Abs, so max is non-negative from
                                    // here. Example: max 15 and capacity -40 give 40.
                                    max = Math.Max(Math.Abs(max), Math.Abs(envMaxShear));
                                }
                            steelworldResultService = ServiceLocator.VerificationService.GetSteelWorldResultServiceForEnvelope(
                                _stage.Parent,
                                _das,
                                tmpWE.Wall);

                            if (steelworldResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD))
                            {
                                // SteelWorld errors for this element at the current stage and
                                // assumption decide whether its capacity is used.
                                var res = steelworldResultService.GetErrors(tmpWE.Id, _stage.Id, da.Id);

                                // Any error replaces the capacity: each description is followed by
                                // a newline, then the localized message is appended. A later
                                // element with errors overwrites _messageError, and the remembered
                                // flag for showing SteelWorld capacity is cleared.
                                if (res?.Count > 0)
                                {
                                    string errorMessage = string.Empty;
                                    foreach (SteelWorldErrorByWallDesignAssumptionStageElement tmp in res)
                                    {
                                        errorMessage += tmp.ErrorDescription + Environment.NewLine;
                                    }
                                    errorMessage += ParatiePlusLocalization.GlobalRes.MessageBox_ResultSteelWorldCapacity;
                                    _messageError = errorMessage;
                                    RememberedResults._viewShowResultStlwCapacity = false;
                                }
                                else
                                {
                                    // Without errors, the SteelWorld shear capacity maximum is
                                    // folded into the scale in absolute value.
                                    var steelworldCapacity = steelworldResultService.GetSteelWorldShearCapacityMax(tmpWE.Id, da.Id);
                                    max = Math.Max(Math.Abs(max), Math.Abs(steelworldCapacity));
                                }
                            }
                        }

                        // The slab scale and the wall or capacity scale are merged, so the larger
                        // one sets the scale for every slab diagram.
                        maxAbs = Math.Max(maxAbs, max);
                    }

                    // Second pass: builds the slab drawing objects now that maxAbs is final.
                    foreach (var slab in activeSlabs)
                    {
                        ParatieSlabResultService paratieSlabResult = ServiceLocator.AnalysisService.GetParatieSlabResultServiceForEnvelope(
                        _sta, _stage.Parent, _da, slab, true);

                        if (paratieSlabResult != null)
                        {
                            // The envelope is rebuilt for this slab before the right and left
                            // lists are read.
                            paratieSlabResult.UpdateShearEnvelope(slab.Id, _idAndstageIdList);

                            List<XValuePair> tmpZList = paratieSlabResult.GetShearEnvelopeRight(slab.Id);
                            List<XValuePair> tmpZListSlave = paratieSlabResult.GetShearEnvelopeLeft(slab.Id);

                            // The unit comes from the beam result service when it exists, else from the slab one.
                            string uom = paratieStageResult != null ? paratieStageResult.GetShearUom() : paratieSlabResult.GetShearUom();

                            // Empty envelopes become null, as in the wall methods.
                            if (tmpZList != null && tmpZList.Count == 0)
                            {
                                tmpZList = null;
                            }
                            if (tmpZListSlave != null && tmpZListSlave.Count == 0)
                            {
                                tmpZListSlave = null;
                            }

                            // Unlike the wall constructors, this one takes the main list before
                            // the slave list; true marks envelope mode.
                            ResultSlabShearDO resultSlabShearDO = new ResultSlabShearDO(
                                _geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, tmpZList, tmpZListSlave, maxAbs, uom, string.Empty, true, slab, _graphicOptions);

                            ResultSlabShearDOList.Add(resultSlabShearDO);
                        }
                    }

                }
                else
                {
                    // In single-stage mode the shared scale comes from GetMaxForSlabAndWall for
                    // the slab shear result type.
                    maxAbs = GetMaxForSlabAndWall(da, ResultType.SLAB_SHEAR);

                    foreach (var slab in ServiceLocator.ActivationService.GetActiveSlabsByStage(_stage))
                    {
                        // The single-stage slab service also takes the stage itself, along with
                        // the section, assumption and slab.
                        ParatieSlabResultService paratieSlabResult = ServiceLocator.AnalysisService.GetParatieSlabResultService(_stage, _stage.Parent,
                            da, slab, false);

                        if (paratieSlabResult != null)
                        {
                            // The arguments go stage id, assumption id, slab id, which is a
                            // different order from the wall getters, where the element id comes
                            // first.
                            List<XValuePair> tmpZList = paratieSlabResult.GetShearResults(_stage.Id, da.Id, slab.Id);
                            if (tmpZList != null)
                            {
                                string uom = paratieSlabResult.GetShearUom();

                                // The error name is always empty for slabs in single-stage mode.
                                string tmpErrorNameSlaveElement = string.Empty;

                                // No slave list in single-stage mode; false marks non-envelope
                                // drawing.
                                ResultSlabShearDO resultSlabShearDO = new ResultSlabShearDO(
                                    _geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, tmpZList, null, maxAbs, uom, tmpErrorNameSlaveElement, false, slab,
                                    _graphicOptions);

                                ResultSlabShearDOList.Add(resultSlabShearDO);
                            }
                        }
                    }

                }
            }
        }

        #endregion
    }
}
