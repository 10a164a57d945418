/*
 * Builds the drawing objects that show analysis results on the stage canvases: slip-restraint,
 * soil, thrust-summary and moment safety-factor results. Each method first picks a design
 * assumption, using the field and falling back to the application-wide one. It then checks a
 * graphic option and takes one of two paths: envelope mode, which gathers ids from the (design
 * assumption id, stage id) pairs held in the graphic options, or single-stage mode. Per wall or
 * element it asks a result service and wraps each non-null result in a drawing object built over
 * the shared geometry info and canvases. Three methods replace their list on every call, while
 * DrawResultSoil adds to a dictionary of lists keyed by result type.
 */
using OxyPlot;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using System;
using System.Collections.Generic;
using ParatiePlus.UI.ViewModel;
using ParatieAnalysis.Result;
using ParatieAnalysis.Output;
using System.Windows.Controls;
using ParatieAnalysis.Service;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatieAnalysis.Utils;
using VerificationModule.Service;
using VerificationModule.Result;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Fills ResultSlipRestraintDOList. In envelope mode it asks for an envelope service for
        /// every visible structural element, of any kind. In single-stage mode it first keeps only
        /// the SlipRestraint elements and reads their results for the current stage and design
        /// assumption.
        /// </summary>
        public void DrawResultSlipRestraint()
        {
            // The field takes precedence over the application's current design assumption. If both
            // are null, nothing is drawn, but the list below is still reset.
            DesignAssumption designAssumption = _currentDesignAssumption;
            if (designAssumption == null)
            {
                designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            }

            // The list is reset before any option check, so turning the option off leaves an empty
            // list and removes the previous drawing objects.
            ResultSlipRestraintDOList = new List<ResultSlipRestraintDO>();

            if (_graphicOptions.DrawSlipRestraintResult)
            {
                if (_graphicOptions.DrawSlipRestraintResult)
                {
                    if (designAssumption != null)
                    {
                        if (_graphicOptions.DrawEnvelopeResult)
                        {
                            // In each pair, Item1 is a design assumption id and Item2 a stage id.
                            // For example, pairs (1,3), (1,4) and (2,3) give
                            // designAssumptionIdList [1,2] and stageIdToUse [3,4,3]. Design
                            // assumption ids are deduplicated but stage ids are not.
                            List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraph = ParatiePlus.Util.ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                            List<int> designAssumptionIdList = new List<int>();
                            List<int> stageIdToUse = new List<int>();
                            if (designAssumptionIdAndStageIdForEnvelopeGraph != null)
                            {
                                foreach (Tuple<int, int> designAssumptionIdAndStageId in designAssumptionIdAndStageIdForEnvelopeGraph)
                                {
                                    if (!designAssumptionIdList.Contains(designAssumptionIdAndStageId.Item1))
                                    {
                                        designAssumptionIdList.Add(designAssumptionIdAndStageId.Item1);
                                    }
                                    stageIdToUse.Add(designAssumptionIdAndStageId.Item2);
                                }
                            }

                            // A null element list skips envelope drawing entirely. No drawing
                            // objects are added, but the emptied list remains.
                            if (_stage.Parent.GetVisibleStructuralElementList() != null)
                            {
                                ParatieCslipResultService paratieCslipResultService = null;
                                foreach (BaseStructuralElement structuralElement in _stage.Parent.GetVisibleStructuralElementList())
                                {
                                    // A separate envelope service is requested for each element,
                                    // passing that element along with the stage ids and design
                                    // assumption ids collected above.
                                    paratieCslipResultService = ParatiePlus.Util.ServiceLocator.AnalysisService.GetParatieCslipResultServiceForEnvelope(stageIdToUse, _stage.Parent, designAssumptionIdList, structuralElement, true);
                                    if (paratieCslipResultService != null)
                                    {
                                        // GetEnvelope is given the full pair list from the graphic
                                        // options rather than the two derived id lists.
                                        Entry resultList = paratieCslipResultService.GetEnvelope(structuralElement.Wall.Id, designAssumptionIdAndStageIdForEnvelopeGraph, structuralElement);
                                        // The unit string is handed to the drawing object together
                                        // with the values.
                                        string cslipUom = paratieCslipResultService.GetCslipUom();
                                        // An element with no envelope result gets no drawing
                                        // object, so the list can be shorter than the element
                                        // list.
                                        if (resultList != null)
                                        {
                                            ResultSlipRestraintDO resultSlipRestraintDO = new ResultSlipRestraintDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, resultList, structuralElement, cslipUom);
                                            ResultSlipRestraintDOList.Add(resultSlipRestraintDO);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-stage path: results come only from the current stage and the
                            // resolved design assumption.
                            if (_stage.Parent.GetVisibleStructuralElementList() != null)
                            {
                                ParatieCslipResultService paratieCslipResultService = null;

                                //get all the slip restraint to draw
                                List<SlipRestraint> slipRestraintList = new List<SlipRestraint>();
                                // The `as` cast yields null for elements that are not slip
                                // restraints, so those elements are skipped here.
                                foreach (BaseStructuralElement structuralElement in _stage.Parent.GetVisibleStructuralElementList())
                                {
                                    SlipRestraint slipRestraint = structuralElement as SlipRestraint;
                                    if (slipRestraint != null)
                                    {
                                        slipRestraintList.Add(slipRestraint);
                                    }
                                }

                                foreach (SlipRestraint slipRestraint in slipRestraintList)
                                {
                                    // The service is requested per slip restraint for the current
                                    // stage and the resolved design assumption.
                                    paratieCslipResultService = ParatiePlus.Util.ServiceLocator.AnalysisService.GetParatieCslipResultService(_stage, _stage.Parent, designAssumption, slipRestraint, false);

                                    if (paratieCslipResultService != null)
                                    {
                                        // The result is looked up by four keys together: the
                                        // restraint's wall id, the design assumption id, the stage
                                        // id and the slip restraint id.
                                        Entry resultList = paratieCslipResultService.GetCslipResult(slipRestraint.Wall.Id, designAssumption.Id, _stage.Id, slipRestraint.Id);
                                        string cslipUom = paratieCslipResultService.GetCslipUom();
                                        if (resultList != null)
                                        {
                                            ResultSlipRestraintDO resultSlipRestraintDO = new ResultSlipRestraintDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, resultList, slipRestraint, cslipUom);
                                            ResultSlipRestraintDOList.Add(resultSlipRestraintDO);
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
        /// Adds drawing objects for one soil ResultType to ResultSoilDOList[type], one per wall of
        /// the stage that has a result on either side. The list for the type is not emptied first,
        /// so repeated calls with the same type append further objects. When the option for the
        /// type is off, the dictionary is left untouched.
        /// </summary>
        public void DrawResultSoil(ResultType type)
        {
            // Esecuzione solo se la mia variabile è TRUE
            if (_graphicOptions.Draw(type))
            {
                // The dictionary is created lazily on the first call whose option is enabled.
                if (ResultSoilDOList == null)
                {
                    ResultSoilDOList = new Dictionary<ResultType, List<ResultSoilDO>>();
                }

                // An empty list is registered for the type here so that the indexer
                // ResultSoilDOList[type], used further down, does not throw KeyNotFoundException.
                if (!ResultSoilDOList.ContainsKey(type))
                {
                    ResultSoilDOList.Add(type, new List<ResultSoilDO>());
                }

                DesignAssumption designAssumption = _currentDesignAssumption;
                if (designAssumption == null)
                {
                    designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                }

                if (designAssumption != null)
                {
                    if (_graphicOptions.DrawEnvelopeResult)
                    {
                        // Only the design assumption ids are extracted from the pairs. Stage
                        // filtering goes through the full pair list that is passed to GetEnvelope.
                        List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraph = ParatiePlus.Util.ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                        List<int> designAssumptionIdList = new List<int>();
                        if (designAssumptionIdAndStageIdForEnvelopeGraph != null)
                        {
                            foreach (Tuple<int, int> designAssumptionIdAndStageId in designAssumptionIdAndStageIdForEnvelopeGraph)
                            {
                                if (!designAssumptionIdList.Contains(designAssumptionIdAndStageId.Item1))
                                {
                                    designAssumptionIdList.Add(designAssumptionIdAndStageId.Item1);
                                }
                            }
                        }

                        // A single service is used for all walls, unlike the slip-restraint
                        // envelope, which requests one service per element.
                        ParatieSoilResultService paratieSoilResultService = ParatiePlus.Util.ServiceLocator.AnalysisService.GetParatieSoilResultServiceForEnvelope(_stage.Parent, designAssumptionIdList, true);
                        if (paratieSoilResultService != null)
                        {
                            List<Wall> wallList = ParatiePlus.Util.ServiceLocator.MainModelService.GetAllWallsByStage(_stage);
                            if (wallList != null)
                            {
                                foreach (Wall wall in wallList)
                                {
                                    // The left and right sides are fetched separately. A wall is
                                    // drawn when at least one side is non-null, and the other side
                                    // may reach the drawing object as null.
                                    List<ZValuePair> leftResultList = paratieSoilResultService.GetEnvelope(type, wall.Id, Side.LEFT, designAssumptionIdAndStageIdForEnvelopeGraph);
                                    List<ZValuePair> rightResultList = paratieSoilResultService.GetEnvelope(type, wall.Id, Side.RIGHT, designAssumptionIdAndStageIdForEnvelopeGraph);
                                    string uom = paratieSoilResultService.GetUom(type);
                                    if (leftResultList != null || rightResultList != null)
                                    {
                                        // In envelope mode the maximum is used as returned,
                                        // without taking its absolute value, and it depends only
                                        // on the type and the wall.
                                        double maxValue = paratieSoilResultService.GetEnvelopeMax(type, wall.Id).Value;
                                        // The two nulls are the soil-state label lists, which only
                                        // the single-stage gradient path builds. The true argument
                                        // marks this as an envelope drawing.
                                        ResultSoilDO resultSoilDO = new ResultSoilDO(type, _geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, leftResultList, rightResultList, null, null, wall, maxValue, uom, true, _graphicOptions);
                                        ResultSoilDOList[type].Add(resultSoilDO);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Single-stage path: results for the current stage under the resolved
                        // design assumption.
                        ParatieSoilResultService paratieSoilResultService = ParatiePlus.Util.ServiceLocator.AnalysisService.GetParatieSoilResultService(_stage.Parent, designAssumption, false);
                        if (paratieSoilResultService != null)
                        {
                            List<Wall> wallList = ParatiePlus.Util.ServiceLocator.MainModelService.GetAllWallsByStage(_stage);
                            if (wallList != null)
                            {
                                foreach (Wall wall in wallList)
                                {
                                    // Each side's results are filtered by wall id, stage id and
                                    // design assumption id.
                                    List<ZValuePair> leftResultList = paratieSoilResultService.GetResult(type, wall.Id, _stage.Id, Side.LEFT, designAssumption.Id);
                                    List<ZValuePair> rightResultList = paratieSoilResultService.GetResult(type, wall.Id, _stage.Id, Side.RIGHT, designAssumption.Id);
                                    List<ZValueStringPair> leftStateList = null;
                                    List<ZValueStringPair> rightStateList = null;
                                    // For SOIL_GRADIENT, the SOIL_STATE results of the same wall
                                    // are also read, so that each point can carry a text label of
                                    // the soil state.
                                    if (type == ResultType.SOIL_GRADIENT)
                                    {
                                        List<ZValuePair> leftResultState = paratieSoilResultService.GetResult(ResultType.SOIL_STATE, wall.Id, _stage.Id, Side.LEFT, designAssumption.Id);
                                        List<ZValuePair> rightResultState = paratieSoilResultService.GetResult(ResultType.SOIL_STATE, wall.Id, _stage.Id, Side.RIGHT, designAssumption.Id);

                                        // The label lists are built only when both sides have
                                        // state results. If either side is null, both label lists
                                        // stay null.
                                        if (leftResultState != null && rightResultState != null)
                                        {
                                            leftStateList = new List<ZValueStringPair>();
                                            rightStateList = new List<ZValueStringPair>();

                                            foreach (ZValuePair left in leftResultState)
                                            {
                                                // Each numeric state value becomes a string at the
                                                // same Z through Conversion.TranslateSoilState, so
                                                // the label lists keep the order and depths of the
                                                // state results.
                                                leftStateList.Add(new ZValueStringPair(left.Z, ParatieAnalysis.Utils.Conversion.TranslateSoilState(left.Value)));
                                            }
                                            foreach (ZValuePair right in rightResultState)
                                            {
                                                rightStateList.Add(new ZValueStringPair(right.Z, ParatieAnalysis.Utils.Conversion.TranslateSoilState(right.Value)));
                                            }
                                        }
                                    }
                                    // The unit is taken per result type and is the same for both
                                    // sides.
                                    string uom = paratieSoilResultService.GetUom(type);
                                    if (leftResultList != null || rightResultList != null)
                                    {
                                        // GetMax takes no stage id, so the scale comes from the
                                        // wall and design assumption rather than from this stage's
                                        // values.
                                        double max = paratieSoilResultService.GetMax(type, wall.Id, designAssumption.Id).Value;

                                        // The absolute value keeps the scale positive. For
                                        // example, a maximum of -120 becomes 120.
                                        max = Math.Abs(max);

                                        // The two base equivalent slip types share one scale, so
                                        // both plots are comparable. For example, a safety-factor
                                        // max of 1.8 and an anchorage max of 2.4 make both
                                        // drawings use 2.4. The partner type's max is compared as
                                        // returned, without Math.Abs.
                                        if (type == ResultType.BASE_EQUIVALENT_SLIP_SAFETY_FACTOR)
                                        {
                                            double maxAnchorage = paratieSoilResultService.GetMax(ResultType.BASE_EQUIVALENT_SLIP_ANCHORAGE_LENGTH_FACTOR, wall.Id, designAssumption.Id).Value;
                                            max = Math.Max(max, maxAnchorage);
                                        }
                                        else if (type == ResultType.BASE_EQUIVALENT_SLIP_ANCHORAGE_LENGTH_FACTOR)
                                        {
                                            double maxEquivalentSlip = paratieSoilResultService.GetMax(ResultType.BASE_EQUIVALENT_SLIP_SAFETY_FACTOR, wall.Id, designAssumption.Id).Value;
                                            max = Math.Max(max, maxEquivalentSlip);
                                        }

                                        if (type == ResultType.LIFT_OFF_MYELD || type == ResultType.LIFT_OFF_UPLIFT_SAFETY)
                                        {
                                            max = Math.Abs(max);
                                        }
                                        // The label lists stay null except for SOIL_GRADIENT when
                                        // both sides had state results. The false argument marks a
                                        // single-stage drawing.
                                        ResultSoilDO resultSoilDO = new ResultSoilDO(type, _geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, ExtraInfoCanvas, leftResultList, rightResultList, leftStateList, rightStateList, wall, max, uom, false, _graphicOptions);
                                        ResultSoilDOList[type].Add(resultSoilDO);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one thrust-summary drawing object per wall of the stage, for the current stage
        /// and design assumption only; there is no envelope path here. Each side gets a list of
        /// (value, unit) tuples in a fixed order: effective, pore-pressure and total thrust, then
        /// minimum allowable, maximum allowable and a percentage when a maximum allowable thrust
        /// exists.
        /// </summary>
        public void DrawResultThrustSummary()
        {
            DesignAssumption designAssumption = _currentDesignAssumption;
            if (designAssumption == null)
            {
                designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            }

            // The list is replaced on every call, so switching the option off clears the summaries
            // drawn before.
            ResultThrustSummaryDOList = new List<ResultThrustSummaryDO>();

            if (_graphicOptions.DrawThrustResult)
            {
                if (_graphicOptions.DrawThrustResult)
                {
                    if (designAssumption != null)
                    {
                        // The service is requested once per call and is shared by all walls.
                        ParatieThrustResultService paratieThrustResultService = ParatiePlus.Util.ServiceLocator.AnalysisService.GetParatieThrustSummaryResultService(_stage.Parent, designAssumption, false);

                        if (paratieThrustResultService != null)
                        {
                            List<Wall> wallList = ParatiePlus.Util.ServiceLocator.MainModelService.GetAllWallsByStage(_stage);
                            if (wallList != null)
                            {
                                foreach (Wall wall in wallList)
                                {
                                    // Each list holds 3 entries, or 6 when the side has a non-zero
                                    // maximum allowable thrust.
                                    List<Tuple<double, string>> leftThrustValues = new List<Tuple<double, string>>();
                                    List<Tuple<double, string>> rightThrustValues = new List<Tuple<double, string>>();

                                    double trueEffectiveThrustLeft = paratieThrustResultService.GetTrueEffectiveThrust(wall.Id, _stage.Id, Side.LEFT, designAssumption.Id);
                                    double trueEffectiveThrustRight = paratieThrustResultService.GetTrueEffectiveThrust(wall.Id, _stage.Id, Side.RIGHT, designAssumption.Id);
                                    string trueEffectiveThrustUom = paratieThrustResultService.GetTrueEffectiveThrustVUom();

                                    double porePressureThrustLeft = paratieThrustResultService.GetPorePressureThrust(wall.Id, _stage.Id, Side.LEFT, designAssumption.Id);
                                    double porePressureThrustRight = paratieThrustResultService.GetPorePressureThrust(wall.Id, _stage.Id, Side.RIGHT, designAssumption.Id);
                                    string porePressureThrustUom = paratieThrustResultService.GetPorePressureThrustUom();

                                    double totalThrustLeft = paratieThrustResultService.GetTrueTotalThrust(wall.Id, _stage.Id, Side.LEFT, designAssumption.Id);
                                    double totalThrustRight = paratieThrustResultService.GetTrueTotalThrust(wall.Id, _stage.Id, Side.RIGHT, designAssumption.Id);
                                    string totalThrustUom = paratieThrustResultService.GetTrueTotalThrustUom();

                                    double minimumAllowableThrustLeft = paratieThrustResultService.GetMinimumAllowableThrust(wall.Id, _stage.Id, Side.LEFT, designAssumption.Id);
                                    double minimumAllowableThrustRight = paratieThrustResultService.GetMinimumAllowableThrust(wall.Id, _stage.Id, Side.RIGHT, designAssumption.Id);
                                    string minimumAllowableThrustUom = paratieThrustResultService.GetMinimumAllowableThrustUom();
                                    double maximumAllowableThrustLeft = paratieThrustResultService.GetMaximumAllowableThrust(wall.Id, _stage.Id, Side.LEFT, designAssumption.Id);
                                    double maximumAllowableThrustRight = paratieThrustResultService.GetMaximumAllowableThrust(wall.Id, _stage.Id, Side.RIGHT, designAssumption.Id);
                                    string maximumAllowableThrustUom = paratieThrustResultService.GetMaximumAllowableThrustUom();

                                    //left:
                                    leftThrustValues.Add(Tuple.Create<double, string>(trueEffectiveThrustLeft, trueEffectiveThrustUom));
                                    leftThrustValues.Add(Tuple.Create<double, string>(porePressureThrustLeft, porePressureThrustUom));
                                    leftThrustValues.Add(Tuple.Create<double, string>(totalThrustLeft, totalThrustUom));
                                    // The percentage is 100 × effective thrust / maximum allowable
                                    // thrust. For example, 150 over 200 gives 75 %. The non-zero
                                    // check avoids dividing by zero. When the maximum is zero, the
                                    // minimum, maximum and percentage entries are all omitted, not
                                    // written as zeros.
                                    double percentageValue = 0;
                                    if (Math.Abs(maximumAllowableThrustLeft) > 0.0)
                                    {
                                        leftThrustValues.Add(Tuple.Create<double, string>(minimumAllowableThrustLeft, minimumAllowableThrustUom));
                                        leftThrustValues.Add(Tuple.Create<double, string>(maximumAllowableThrustLeft, maximumAllowableThrustUom));
                                        percentageValue = 100 * trueEffectiveThrustLeft / maximumAllowableThrustLeft;
                                        leftThrustValues.Add(Tuple.Create<double, string>(percentageValue, "%"));
                                    }

                                    //right:
                                    rightThrustValues.Add(Tuple.Create<double, string>(trueEffectiveThrustRight, trueEffectiveThrustUom));
                                    rightThrustValues.Add(Tuple.Create<double, string>(porePressureThrustRight, porePressureThrustUom));
                                    rightThrustValues.Add(Tuple.Create<double, string>(totalThrustRight, totalThrustUom));
                                    // The right side is checked independently, so the left side
                                    // can have 6 entries while the right has 3.
                                    percentageValue = 0;
                                    if (Math.Abs(maximumAllowableThrustRight) > 0.0)
                                    {
                                        rightThrustValues.Add(Tuple.Create<double, string>(minimumAllowableThrustRight, minimumAllowableThrustUom));
                                        rightThrustValues.Add(Tuple.Create<double, string>(maximumAllowableThrustRight, maximumAllowableThrustUom));
                                        percentageValue = 100 * trueEffectiveThrustRight / maximumAllowableThrustRight;
                                        rightThrustValues.Add(Tuple.Create<double, string>(percentageValue, "%"));
                                    }

                                    // Unlike the other methods, an object is created for every
                                    // wall, with no check on the values.
                                    ResultThrustSummaryDO resultThrustDO = new ResultThrustSummaryDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, leftThrustValues, rightThrustValues, wall, _stage.Parent);
                                    ResultThrustSummaryDOList.Add(resultThrustDO);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills ResultCaverTSFMomentDOList with moment safety-factor profiles, taken from
        /// RatioMoment of the caver verification results. In envelope mode it keeps only pairs
        /// whose design assumption has the ULTIMATE limit state. In single-stage mode it reads the
        /// stage's active base wall elements.
        /// </summary>
        public void DrawResultTSFMoment()
        {
            DesignAssumption designAssumption = _currentDesignAssumption;
            if (designAssumption == null)
            {
                designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            }

            // The list is reset before the option check, so disabling ENVELOPE_RATIO_MOMENT_CAVER
            // clears the previous drawing objects.
            ResultCaverTSFMomentDOList = new List<ResultCaverSafetyDO>();

            if (_graphicOptions.Draw(ResultType.ENVELOPE_RATIO_MOMENT_CAVER))
            {
                if (designAssumption != null)
                {
                    if (_graphicOptions.DrawEnvelopeResult)
                    {
                        List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraph = ParatiePlus.Util.ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
                        // The filtered pairs, not the original ones, are later passed both to the
                        // envelope query and to the envelope maximum.
                        List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraphTemp = new List<Tuple<int, int>>();
                        List<int> designAssumptionIdList = new List<int>();
                        List<int> stageIdList = new List<int>();
                        if (designAssumptionIdAndStageIdForEnvelopeGraph != null)
                        {
                            foreach (Tuple<int, int> designAssumptionIdAndStageId in designAssumptionIdAndStageIdForEnvelopeGraph)
                            {
                                // A pair whose design assumption id no longer resolves is dropped,
                                // along with its stage id.
                                DesignAssumption designAssumptionTemp = ServiceLocator.MainModelService.GetDesignAssumptionById(designAssumptionIdAndStageId.Item1);
                                if (designAssumptionTemp != null)
                                {
                                    // Only design assumptions with the ULTIMATE limit state
                                    // contribute to this envelope.
                                    if (designAssumptionTemp.LimitState == LimitStateEnum.ULTIMATE)
                                    {
                                        designAssumptionIdAndStageIdForEnvelopeGraphTemp.Add(Tuple.Create<int, int>(designAssumptionIdAndStageId.Item1, designAssumptionIdAndStageId.Item2));
                                        if (!designAssumptionIdList.Contains(designAssumptionIdAndStageId.Item1) && !designAssumptionIdList.Contains(designAssumptionIdAndStageId.Item1))
                                        {
                                            designAssumptionIdList.Add(designAssumptionIdAndStageId.Item1);
                                        }
                                        if (!stageIdList.Contains(designAssumptionIdAndStageId.Item2))
                                        {
                                            stageIdList.Add(designAssumptionIdAndStageId.Item2);
                                        }
                                    }
                                }
                            }
                        }

                        // The envelope path takes every base wall element of the stage from
                        // WallElementService. The single-stage path takes only the active ones
                        // from ActivationService.
                        List<BaseWallElement> baseWallElementList = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(_stage);
                        CaverResultService caverResultService = null;
                        if (baseWallElementList != null)
                        {
                            // maxTemp is declared outside the loop, so it is a running maximum
                            // over the elements processed so far. For example, if element A's max
                            // is 1.5 and B's is 1.2 in that order, both are drawn with 1.5. If B
                            // comes first, B keeps 1.2.
                            double maxTemp = 0;
                            foreach (BaseWallElement baseWallElement in baseWallElementList)
                            {
                                caverResultService = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(_stage.Parent, designAssumptionIdList, baseWallElement.Wall);
                                if (caverResultService != null)
                                {
                                    // The result type is passed as its integer value.
                                    List<ZValueCaverPair> caverResultPairList = caverResultService.GetEnvelope((int)ResultType.ENVELOPE_RATIO_MOMENT_CAVER, designAssumptionIdAndStageIdForEnvelopeGraphTemp, _stage.Parent, baseWallElement);

                                    maxTemp = Math.Max(maxTemp, caverResultService.GetSafetyFactorResultSafetyMaxForEnvelope(baseWallElement.Id, designAssumptionIdAndStageIdForEnvelopeGraphTemp));
                                    // An element is skipped when it has no pairs, or when the
                                    // running maximum is still zero, which would give no usable
                                    // scale.
                                    if (caverResultPairList != null && caverResultPairList.Count > 0 && maxTemp != 0)
                                    {
                                        List<ZValuePair> resultPairList = new List<ZValuePair>();
                                        foreach (ZValueCaverPair caverResultPair in caverResultPairList)
                                        {
                                            // Each caver pair is reduced to its depth, the moment
                                            // safety value and the accompanying report.
                                            ZValuePair resultPair = new ZValuePair(caverResultPair.Z, caverResultPair.Value.RatioMoment.Safety, caverResultPair.Value.RatioMoment.SafetyReport);
                                            // Pairs that count as equal under ZValuePair's
                                            // equality are added only once.
                                            if (!resultPairList.Contains(resultPair))
                                            {
                                                resultPairList.Add(resultPair);
                                            }
                                        }
                                        // The count check keeps elements whose pairs produced
                                        // nothing from getting a drawing object.
                                        if (resultPairList.Count > 0)
                                        {
                                            ResultCaverSafetyDO resultCaverTSFMomentDO = new ResultCaverSafetyDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, resultPairList, baseWallElement, maxTemp, _graphicOptions);
                                            ResultCaverTSFMomentDOList.Add(resultCaverTSFMomentDO);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Single-stage path: one service for the resolved design assumption,
                        // shared by all elements.
                        CaverResultService caverResultService = ServiceLocator.VerificationService.GetCaverResultService(_stage.Parent, designAssumption);

                        List<BaseWallElement> baseWallElementList = ServiceLocator.ActivationService.GetActiveBaseWallElementsByStage(_stage);

                        if (caverResultService != null)
                        {
                            double maxTemp = 0;
                            // Here maxTemp again carries over from element to element, so drawing
                            // order affects each element's scale in the same way as in the
                            // envelope path.
                            foreach (BaseWallElement baseWallElement in baseWallElementList)
                            {
                                // Results are read for this element, stage and design assumption,
                                // while the maximum on the next line takes no stage id.
                                List<ZValueCaverPair> caverResultPairList = caverResultService.GetSafetyFactorResult(baseWallElement.Id, _stage.Id, designAssumption.Id);

                                maxTemp = Math.Max(maxTemp, caverResultService.GetSafetyFactorResultSafetyMax(baseWallElement.Id, designAssumption.Id));
                                // Same skip rule as the envelope path: the element needs pairs and
                                // a non-zero running maximum.
                                if (caverResultPairList != null && caverResultPairList.Count > 0 && maxTemp != 0)
                                {
                                    List<ZValuePair> resultPairList = new List<ZValuePair>();
                                    foreach (ZValueCaverPair caverResultPair in caverResultPairList)
                                    {
                                        ZValuePair resultPair = new ZValuePair(caverResultPair.Z, caverResultPair.Value.RatioMoment.Safety, caverResultPair.Value.RatioMoment.SafetyReport);
                                        if (!resultPairList.Contains(resultPair))
                                        {
                                            resultPairList.Add(resultPair);
                                        }
                                    }
                                    if (resultPairList.Count > 0)
                                    {
                                        ResultCaverSafetyDO resultCaverTSFMomentDO = new ResultCaverSafetyDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, resultPairList, baseWallElement, maxTemp, _graphicOptions);
                                        ResultCaverTSFMomentDOList.Add(resultCaverTSFMomentDO);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the largest Value in the list, or 0 for an empty list. Because it is seeded with
        /// the first element, an all-negative list gives its largest value: [-3, -1, -2] returns
        /// -1, not 0. A null list throws NullReferenceException when Count is read.
        /// </summary>
        public double Max(List<ZValuePair> leftResultList)
        {
            double max = 0;
            if (leftResultList.Count > 0)
            {
                max = leftResultList[0].Value;
                for (int i = 0; i < leftResultList.Count; i++)
                {
                    // With >=, an equal value simply rewrites the same maximum. The loop starts at
                    // index 0, so the seed element is compared with itself first.
                    if (leftResultList[i].Value >= max)
                    {
                        max = leftResultList[i].Value;
                    }
                }
            }
            return max;
        }
    }
}
