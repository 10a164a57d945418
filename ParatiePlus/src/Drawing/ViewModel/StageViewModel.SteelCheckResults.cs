/*
 * Builds the drawing objects for a stage's result layers: steel check ratio profiles for moment
 * and shear, span buckling and lateral buckling sums, surface settlement curves, and seepage
 * pressure iso-curves and contours. Most Draw methods use the view's own design assumption,
 * falling back to the application's current one, and first replace their drawing-object list so an
 * earlier draw is discarded. Each then checks its graphic option flag, fetches results through
 * ServiceLocator services, turns them into value pairs or curves and builds drawing objects on the
 * shared result, sensitive, edit and overlay canvases. Steel check errors are written to
 * _messageError and switch off the remembered view flag, and settlement objects share one
 * recalculation callback.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Service.Engine;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusLocalization;
using ParatieAnalysis.Result;
using VerificationModule.Result;
using ParatieAnalysis.Service;
using SeepageAnalysis.Output;

namespace ParatiePlus.Drawing.ViewModel
{
  /// <summary>
  /// Inland classic view of the stage
  /// </summary>
  public partial class StageViewModel : MvvmlightCompatViewModel
  {

    /// <summary>
    /// Create teh DO for the drawing of the result ratio moment;
    /// </summary>
    public void DrawResultRatioMoment()
    {
      // The design assumption set on this view takes precedence; the application's current one is
      // used only when the view has none.
      DesignAssumption designAssumption = _currentDesignAssumption;

      if (null == designAssumption)
      {
        designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
      }

      // The list is replaced before any check, so when the option is off or no assumption exists
      // the view shows no moment ratio objects instead of stale ones.
      ResultSteelWorldRatioMomentDOList = new List<ResultSteelWorldRatioMomentDO>();

      // CALCOLO DELLE SEZIONI DELL' OPERA FLESSIONALE


      if (_graphicOptions.Draw(ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD) && designAssumption != null)
      {
        // Envelope mode combines results over the design assumption and stage pairs chosen in the
        // graphic options; the else branch shows only this stage under one design assumption.
        if (_graphicOptions.DrawEnvelopeResult)
        {
          // Each tuple is read as (design assumption id, stage id), and the whole list is passed
          // on to GetEnvelope.
          List<Tuple<int, int>> indexes = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
          List<int> designAssumptionList = new List<int>();

          if (indexes != null)
          {
            // Collects the distinct design assumption ids, which scale the maximum ratio: for
            // example pairs (1,4), (1,5), (2,4) give [1, 2].
            foreach (Tuple<int, int> index in indexes)
            {
              if (!designAssumptionList.Contains(index.Item1) && !designAssumptionList.Contains(index.Item1))
              {
                designAssumptionList.Add(index.Item1);
              }
            }
          }

          // Envelope mode takes every base wall element of the stage, while the non-envelope
          // branch takes only the active ones.
          List<BaseWallElement> baseWallElements = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(_stage);

          // The result service is keyed by design section and design assumption; when it is null
          // no moment objects are built at all.
          var steelWorldResultService = ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, designAssumption);

          if (baseWallElements != null && null != steelWorldResultService)
          {
            foreach (BaseWallElement baseWallElement in baseWallElements)
            {
              // Errors are looked up for this stage and the selected design assumption even in
              // envelope mode, and any error skips drawing for that element.
              List<SteelWorldErrorByWallDesignAssumptionStageElement> resultErrors = steelWorldResultService.GetErrors(baseWallElement.Id, _stage.Id, designAssumption.Id);

              if (resultErrors != null && resultErrors.Count > 0)
              {
                string error = string.Empty;
                foreach (SteelWorldErrorByWallDesignAssumptionStageElement stepErr in resultErrors)
                {
                  error += stepErr.ErrorDescription + Environment.NewLine;
                }

                error += GlobalRes.MessageBox_ResultRatioMoment;

                // The loop goes on to the next element, so when several elements have errors the
                // message holds the errors of the last one; the remembered flag stops the moment
                // ratio view from staying on.
                this._messageError = error;
                this.RememberedResults._viewShowResultRatioMoment = false;
              }
              else
              {
                // The envelope is requested by result type code, combining results of all selected
                // pairs for this element.
                List<ZValueSteelWorldPair> resultSteelWorldList = steelWorldResultService.GetEnvelope((int)ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD, indexes, _stage.Parent, baseWallElement);

                if (resultSteelWorldList != null)
                {
                  List<ZValuePair> ratioMoments = new List<ZValuePair>();

                  // Only the moment ratio and report are kept per depth; Contains skips a pair
                  // that equals one already collected, as decided by ZValuePair's equality.
                  foreach (ZValueSteelWorldPair resultSteelWorld in resultSteelWorldList)
                  {
                    ZValuePair resultSteelWorldZValuePair = new ZValuePair(resultSteelWorld.Z, resultSteelWorld.Value.RatioMoment, resultSteelWorld.Value.Report);
                    if (!ratioMoments.Contains(resultSteelWorldZValuePair))
                    {
                      ratioMoments.Add(resultSteelWorldZValuePair);
                    }
                  }

                  if (ratioMoments != null)
                  {
                    // The maximum is taken over all selected design assumptions, so every
                    // element's profile is scaled against the envelope peak.
                    double steelWorldRatioMomentMax = steelWorldResultService.GetSteelWorldRatioMomentMax(baseWallElement.Id, designAssumptionList);

                    // The drawing object receives the ratio profile, its element and the maximum,
                    // and draws on the four view canvases.
                    ResultSteelWorldRatioMomentDO resultSteelWorldRatioMomentDO = new ResultSteelWorldRatioMomentDO(_geometryInfo, this.ResultCanvas, this.ResultSensitiveCanvas, this.EditCanvas, this.OverlayedInfoCanvas, ratioMoments, baseWallElement, steelWorldRatioMomentMax, _graphicOptions);

                    this.ResultSteelWorldRatioMomentDOList.Add(resultSteelWorldRatioMomentDO);

                  }
                }
              }
            }
          }
        }
        else
        {
          // Non-envelope path: one design assumption, results only for the current stage.
          var steelWorldResultService = ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, designAssumption);

          // Unlike the envelope path, this list is not checked for null before the loop.
          List<BaseWallElement> baseWallElements = ServiceLocator.ActivationService.GetActiveBaseWallElementsByStage(_stage);

          if (null != steelWorldResultService)
          {
            foreach (BaseWallElement baseWallElement in baseWallElements)
            {
              List<SteelWorldErrorByWallDesignAssumptionStageElement> resultErrors = steelWorldResultService.GetErrors(baseWallElement.Id, _stage.Id, designAssumption.Id);

              if (resultErrors != null && resultErrors.Count > 0)
              {
                string error = string.Empty;
                foreach (SteelWorldErrorByWallDesignAssumptionStageElement stepErr in resultErrors)
                {
                  error += stepErr.ErrorDescription + Environment.NewLine;
                }

                error += GlobalRes.MessageBox_ResultRatioMoment;

                this._messageError = error;
                this.RememberedResults._viewShowResultRatioMoment = false;
              }
              else
              {
                // Raw per-depth results for this element, stage and design assumption.
                List<ZValueSteelWorldPair> resultSteelWorldList = steelWorldResultService.GetElementResult(baseWallElement.Id, _stage.Id, designAssumption.Id);

                if (resultSteelWorldList != null)
                {
                  List<ZValuePair> ratioMoments = new List<ZValuePair>();

                  foreach (ZValueSteelWorldPair resultSteelWorld in resultSteelWorldList)
                  {
                    ZValuePair resultSteelWorldZValuePair = new ZValuePair(resultSteelWorld.Z, resultSteelWorld.Value.RatioMoment, resultSteelWorld.Value.Report);
                    if (!ratioMoments.Contains(resultSteelWorldZValuePair))
                    {
                      ratioMoments.Add(resultSteelWorldZValuePair);
                    }
                  }

                  if (ratioMoments != null)
                  {
                    // Here the maximum comes from the single design assumption id, not a list.
                    double steelWorldRatioMomentMax = steelWorldResultService.GetSteelWorldRatioMomentMax(baseWallElement.Id, designAssumption.Id);

                    ResultSteelWorldRatioMomentDO resultSteelWorldRatioMomentDO = new ResultSteelWorldRatioMomentDO(_geometryInfo, this.ResultCanvas, this.ResultSensitiveCanvas, this.EditCanvas, this.OverlayedInfoCanvas, ratioMoments, baseWallElement, steelWorldRatioMomentMax, _graphicOptions);

                    this.ResultSteelWorldRatioMomentDOList.Add(resultSteelWorldRatioMomentDO);

                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Create teh DO for the drawing of the result ratio shear;
    /// </summary>
    public void DrawResultRatioShear()
    {
      // Same assumption fallback as the moment method: the view's own assumption first, then the
      // application's current one.
      DesignAssumption designAssumption = _currentDesignAssumption;

      if (null == designAssumption)
      {
        designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
      }

      // Cleared up front so that turning the option off removes every previously drawn shear
      // object.
      ResultSteelWorldRatioShearDOList = new List<ResultSteelWorldRatioShearDO>();

      if (_graphicOptions.Draw(ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD) && designAssumption != null)
      {
        if (_graphicOptions.DrawEnvelopeResult)
        {
          List<Tuple<int, int>> indexes = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
          List<int> designAssumptionList = new List<int>();
          // Distinct stage ids are gathered next to the design assumption ids, e.g. pairs (1,4),
          // (2,4), (2,5) give stages [4, 5].
          List<int> stageList = new List<int>();

          if (indexes != null)
          {
            foreach (Tuple<int, int> index in indexes)
            {
              if (!designAssumptionList.Contains(index.Item1) && !designAssumptionList.Contains(index.Item1))
              {
                designAssumptionList.Add(index.Item1);
              }

              if (!stageList.Contains(index.Item2))
              {
                stageList.Add(index.Item2);
              }
            }
          }

          List<BaseWallElement> baseWallElements = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(_stage);

          var steelWorldResultService = ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, designAssumption);

          if (baseWallElements != null && null != steelWorldResultService)
          {
            foreach (BaseWallElement baseWallElement in baseWallElements)
            {
              // Any steel check error for the element and current stage replaces the shear drawing
              // with a message.
              List<SteelWorldErrorByWallDesignAssumptionStageElement> resultErrors = steelWorldResultService.GetErrors(baseWallElement.Id, _stage.Id, designAssumption.Id);

              if (resultErrors != null && resultErrors.Count > 0)
              {
                string error = string.Empty;
                foreach (SteelWorldErrorByWallDesignAssumptionStageElement stepErr in resultErrors)
                {
                  error += stepErr.ErrorDescription + Environment.NewLine;
                }

                error += GlobalRes.MessageBox_ResultRatioShear;

                this._messageError = error;
                // This resets only the shear view flag, leaving the moment flag unchanged.
                this.RememberedResults._viewShowResultRatioShear = false;
              }
              else
              {
                // The shear envelope uses the same index pairs as the moment envelope but the
                // shear result type code.
                List<ZValueSteelWorldPair> resultSteelWorldList = steelWorldResultService.GetEnvelope((int)ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD, indexes, _stage.Parent, baseWallElement);

                if (resultSteelWorldList != null)
                {
                  List<ZValuePair> ratioShears = new List<ZValuePair>();

                  foreach (ZValueSteelWorldPair resultSteelWorld in resultSteelWorldList)
                  {
                    // Each result becomes a (Z, shear ratio, report) pair; a pair equal to one
                    // already collected is skipped.
                    ZValuePair resultSteelWorldZValuePair = new ZValuePair(resultSteelWorld.Z, resultSteelWorld.Value.RatioShear, resultSteelWorld.Value.Report);
                    if (!ratioShears.Contains(resultSteelWorldZValuePair))
                    {
                      ratioShears.Add(resultSteelWorldZValuePair);
                    }
                  }

                  if (ratioShears != null)
                  {
                    // Shear maximum over the distinct design assumptions gives one common scale
                    // across the envelope.
                    double steelWorldRatioShearMax = steelWorldResultService.GetSteelWorldRatioShearMax(baseWallElement.Id, designAssumptionList);

                    ResultSteelWorldRatioShearDO resultSteelWorldRatioShearDO = new ResultSteelWorldRatioShearDO(_geometryInfo, this.ResultCanvas, this.ResultSensitiveCanvas, this.EditCanvas, this.OverlayedInfoCanvas, ratioShears, baseWallElement, steelWorldRatioShearMax, _graphicOptions);

                    this.ResultSteelWorldRatioShearDOList.Add(resultSteelWorldRatioShearDO);

                  }
                }
              }
            }
          }
        }
        else
        {
          // Non-envelope shear path: active elements of this stage under one design assumption.
          var steelWorldResultService = ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, designAssumption);

          List<BaseWallElement> baseWallElements = ServiceLocator.ActivationService.GetActiveBaseWallElementsByStage(_stage);

          if (null != steelWorldResultService)
          {
            foreach (BaseWallElement baseWallElement in baseWallElements)
            {
              List<SteelWorldErrorByWallDesignAssumptionStageElement> resultErrors = steelWorldResultService.GetErrors(baseWallElement.Id, _stage.Id, designAssumption.Id);

              if (resultErrors != null && resultErrors.Count > 0)
              {
                string error = string.Empty;
                foreach (SteelWorldErrorByWallDesignAssumptionStageElement stepErr in resultErrors)
                {
                  error += stepErr.ErrorDescription + Environment.NewLine;
                }

                error += GlobalRes.MessageBox_ResultRatioShear;

                this._messageError = error;
                this.RememberedResults._viewShowResultRatioShear = false;
              }
              else
              {
                List<ZValueSteelWorldPair> resultSteelWorldList = steelWorldResultService.GetElementResult(baseWallElement.Id, _stage.Id, designAssumption.Id);

                if (resultSteelWorldList != null)
                {
                  List<ZValuePair> ratioShears = new List<ZValuePair>();

                  // Every returned result is added as a pair, so repeated depths are kept in the
                  // order the service gives them.
                  foreach (ZValueSteelWorldPair resultSteelWorld in resultSteelWorldList)
                  {
                    ratioShears.Add(new ZValuePair(resultSteelWorld.Z, resultSteelWorld.Value.RatioShear, resultSteelWorld.Value.Report));
                  }

                  if (ratioShears != null)
                  {
                    // The single-assumption maximum sets the scale of this element's shear
                    // profile.
                    double steelWorldRatioShearMax = steelWorldResultService.GetSteelWorldRatioShearMax(baseWallElement.Id, designAssumption.Id);

                    ResultSteelWorldRatioShearDO resultSteelWorldRatioShearDO = new ResultSteelWorldRatioShearDO(_geometryInfo, this.ResultCanvas, this.ResultSensitiveCanvas, this.EditCanvas, this.OverlayedInfoCanvas, ratioShears, baseWallElement, steelWorldRatioShearMax, _graphicOptions);

                    this.ResultSteelWorldRatioShearDOList.Add(resultSteelWorldRatioShearDO);

                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Create teh DO for the drawing of the result span buckling ratio;
    /// </summary>
    public void DrawResultSpanBucklingRatio()
    {
      // Span results use the same design assumption choice as the ratio methods.
      DesignAssumption designAssumption = _currentDesignAssumption;

      if (null == designAssumption)
      {
        designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
      }

      // Reset up front, so envelope mode or a disabled option leaves the view with no span
      // buckling objects.
      ResultSteelWorldSpanBucklingSumDOList = new List<ResultSteelWorldSpanBucklingSumDO>();

      if (_graphicOptions.DrawSpanBucklingResult && _graphicOptions.DrawSpanBucklingResult && designAssumption != null)
      {
        // Span buckling is drawn only outside envelope mode; in envelope mode the list stays
        // empty.
        if (!_graphicOptions.DrawEnvelopeResult)
        {
          var steelWorldResultService = ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, designAssumption);

          List<BaseWallElement> baseWallElements = ServiceLocator.ActivationService.GetActiveBaseWallElementsByStage(_stage);

          if (null != steelWorldResultService)
          {
            foreach (BaseWallElement baseWallElement in baseWallElements)
            {
              // Each span result covers a depth range from Zstart to Zend with one buckling sum.
              List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement> resultSteelWorldList = steelWorldResultService.GetSpanElementResult(baseWallElement.Id, _stage.Id, designAssumption.Id);

              if (resultSteelWorldList != null)
              {
                List<ZValuePair> bucklingSum = new List<ZValuePair>();

                foreach (SteelWorldSpanResultByWallElementDesignAssumptionStageElement resultSteelWorld in resultSteelWorldList)
                {
                  // Each span gives two points with the same value, making a step profile: spans
                  // 0–2 at 0.4 and 2–5 at 0.7 give (0,0.4), (2,0.4), (2,0.7), (5,0.7).
                  bucklingSum.Add(new ZValuePair(resultSteelWorld.Zstart, resultSteelWorld.BucklingSum));
                  bucklingSum.Add(new ZValuePair(resultSteelWorld.Zend, resultSteelWorld.BucklingSum));
                }

                if (bucklingSum != null)
                {
                  // One span ratio maximum per element and design assumption scales the buckling
                  // drawing.
                  double spanSteelWorldRatioMax = steelWorldResultService.GetSteelWorldSpanRatioMax(baseWallElement.Id, designAssumption.Id);

                  ResultSteelWorldSpanBucklingSumDO resultSteelWorldSpanBucklingSumDO = new ResultSteelWorldSpanBucklingSumDO(_geometryInfo, this.ResultCanvas, this.ResultSensitiveCanvas, this.EditCanvas, this.OverlayedInfoCanvas, bucklingSum, baseWallElement, spanSteelWorldRatioMax, _graphicOptions);

                  this.ResultSteelWorldSpanBucklingSumDOList.Add(resultSteelWorldSpanBucklingSumDO);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Create teh DO for the drawing of the result span lateral buckling ratio;
    /// </summary>
    public void DrawResultSpanLateralBucklingRatio()
    {
      // Lateral buckling follows the same assumption choice and reset as the span buckling method.
      DesignAssumption designAssumption = _currentDesignAssumption;

      if (null == designAssumption)
      {
        designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
      }

      ResultSteelWorldSpanLateralBucklingSumDOList = new List<ResultSteelWorldSpanLateralBucklingSumDO>();

      if (_graphicOptions.DrawSpanLateralResult && _graphicOptions.DrawSpanLateralResult && designAssumption != null)
      {
        // As with span buckling, nothing is built in envelope mode.
        if (!_graphicOptions.DrawEnvelopeResult)
        {
          // CALCOLO DI BUCKLING E SPAN LATERAL

          var steelWorldResultService = ServiceLocator.VerificationService.GetSteelWorldResultService(_stage.Parent, designAssumption);

          List<BaseWallElement> baseWallElements = ServiceLocator.ActivationService.GetActiveBaseWallElementsByStage(_stage);

          if (null != steelWorldResultService)
          {
            foreach (BaseWallElement baseWallElement in baseWallElements)
            {
              List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement> resultSteelWorldList = steelWorldResultService.GetSpanElementResult(baseWallElement.Id, _stage.Id, designAssumption.Id);

              if (resultSteelWorldList != null)
              {
                List<ZValuePair> lateralBucklingSum = new List<ZValuePair>();

                foreach (SteelWorldSpanResultByWallElementDesignAssumptionStageElement resultSteelWorld in resultSteelWorldList)
                {
                  // Start and end points share the lateral buckling sum, so each span draws as a
                  // flat segment between its two depths.
                  lateralBucklingSum.Add(new ZValuePair(resultSteelWorld.Zstart, resultSteelWorld.LateralBucklingSum));
                  lateralBucklingSum.Add(new ZValuePair(resultSteelWorld.Zend, resultSteelWorld.LateralBucklingSum));
                }

                if (lateralBucklingSum != null)
                {
                  // The same span ratio maximum used by the buckling layer scales this lateral
                  // layer too.
                  double spanLateralSteelWorldRatioMax = steelWorldResultService.GetSteelWorldSpanRatioMax(baseWallElement.Id, designAssumption.Id);

                  ResultSteelWorldSpanLateralBucklingSumDO resultSteelWorldSpanLateralBucklingSumDO = new ResultSteelWorldSpanLateralBucklingSumDO(_geometryInfo, this.ResultCanvas, this.ResultSensitiveCanvas, this.EditCanvas, this.OverlayedInfoCanvas, lateralBucklingSum, baseWallElement, spanLateralSteelWorldRatioMax, _graphicOptions);

                  this.ResultSteelWorldSpanLateralBucklingSumDOList.Add(resultSteelWorldSpanLateralBucklingSumDO);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Builds one settlement drawing object per enabled wall, collecting a curve from each enabled
    /// estimation method with a title naming the method and its peak value.
    /// </summary>
    public void DrawResultSettlement()
    {
      DesignSection designSection = this.Stage.Parent;
      // Settlement always uses the application's current design assumption, not the view's own.
      DesignAssumption designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;

      // Only walls that exist and are enabled are included, so a section can give zero, one or two
      // walls.
      List<Wall> walls = new List<Wall>();

      if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
      {
        walls.Add(designSection.WallLeft);
      }

      if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
      {
        walls.Add(designSection.WallRight);
      }
      
      // *** CALCOLO DEI CEDIMENTI CON I METODI PPLUS, KJHH, BOONE-WESLAND
      if (_graphicOptions.DrawSettlementKJHH || _graphicOptions.DrawSettlementPPLUS || _graphicOptions.DrawSettlementBooneWestland)
      {
        // Without valid analysis results SettlementDOList is not replaced, so the list from the
        // previous call is kept.
        if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
        {
          // The maximum is declared outside the wall loop, so it accumulates across walls and
          // methods: if the left wall peaks at 0.020 and the right at 0.015, the right wall's
          // object also gets 0.020.
          double max = 0.0;
          string uom = string.Empty;
          
          // Recupera l'unità di misura dei cedimenti dall'Engine del Paratia
          ParatieDisplacementResultService paratieResultService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(this._stage.Parent, designAssumption, ResultType.DISPLACEMENT, false);
          
          // When no displacement service is returned, the unit stays empty and titles end with
          // just a space.
          if (null != paratieResultService)
          {
            uom = paratieResultService.GetDisplacementUom();
          }

          // The list is replaced only here, once valid results exist and at least one method is
          // enabled.
          SettlementDOList = new List<ResultSettlementDO>();

          foreach (Wall wall in walls)
          {
            // Curves and titles are built in parallel lists per wall, so the n-th title describes
            // the n-th curve.
            List<List<CoordinateValuePair>> isoCurveList = new List<List<CoordinateValuePair>>();
            List<string> titleIsoCurveList = new List<string>();

            // *** CALCOLO DEI CEDIMENTI CON I METODI PPLUS, KJHH, BOONE - WESLAND
            if (_graphicOptions.DrawSettlementPPLUS || _graphicOptions.DrawSettlementBooneWestland || _graphicOptions.DrawSettlementKJHH)
            {
              List<CoordinateValuePair> settlementPPlusIsoCurve = null;
              List<CoordinateValuePair> settlementBooneWestlandIsoCurve = null;
              List<CoordinateValuePair> settlementKJHHIsoCurve = null;

              // *** CALCOLO DEI CEDIMENTI CON IL METODO PPLUS;
              if (_graphicOptions.DrawSettlementPPLUS)
              {
                // The PPLUS curve is added only when it has points, along with its title.
                settlementPPlusIsoCurve = ServiceLocator.AnalysisService.GetSettlementResults(wall, this.Stage, designAssumption, SettlementEstimEnum.PPLUS_NOVA);

                if (settlementPPlusIsoCurve.Count > 0)
                {
                  isoCurveList.Add(settlementPPlusIsoCurve);

                  string titleIsoCurve = string.Empty;
                  if (settlementPPlusIsoCurve != null && settlementPPlusIsoCurve.Count > 0)
                  {
                    // The peak absolute value updates the shared maximum, and the same peak goes
                    // into the title for this curve alone.
                    max = Math.Max(max, Math.Abs(settlementPPlusIsoCurve.Max(o => Math.Abs(o.Value))));
                    double maxCurveValue = Math.Abs(settlementPPlusIsoCurve.Max(o => Math.Abs(o.Value)));
                    // With a peak of 0.012 and unit m, the title suffix is " Max v= ", the peak
                    // formatted by NumericUtils.PrintFormat, a space and "m".
                    titleIsoCurve = " Max v= " + NumericUtils.PrintFormat(maxCurveValue) + " " + uom;
                  }

                  titleIsoCurveList.Add(MenuRes.menuButton_ShowSurfaceSettlementEvalPPLUS + titleIsoCurve);
                }
              }

              // *** CALCOLO DEI CEDIMENTI CON IL METODO BOONE - WESLAND;
              if (_graphicOptions.DrawSettlementBooneWestland)
              {
                // Boone-Westland results are handled exactly like PPLUS, appended after it when
                // both are enabled.
                settlementBooneWestlandIsoCurve = ServiceLocator.AnalysisService.GetSettlementResults(wall, this.Stage, designAssumption, SettlementEstimEnum.BOONE_WESTLAND);

                if (settlementBooneWestlandIsoCurve.Count > 0)
                {
                  isoCurveList.Add(settlementBooneWestlandIsoCurve);

                  string titleIsoCurve = string.Empty;

                  if (settlementBooneWestlandIsoCurve != null && settlementBooneWestlandIsoCurve.Count > 0)
                  {
                    max = Math.Max(max, Math.Abs(settlementBooneWestlandIsoCurve.Max(o => Math.Abs(o.Value))));
                    double maxCurveValue = Math.Abs(settlementBooneWestlandIsoCurve.Max(o => Math.Abs(o.Value)));
                    titleIsoCurve = " Max v= " + NumericUtils.PrintFormat(maxCurveValue) + " " + uom;
                  }

                  titleIsoCurveList.Add(MenuRes.menuButton_ShowSurfaceSettlementEvalBoonW + titleIsoCurve);
                }
              }

              // *** CALCOLO DEI CEDIMENTI CON IL METODO KJHH;
              if (_graphicOptions.DrawSettlementKJHH)
              {
                // The KJHH curve comes last, so with all three methods on the order is PPLUS,
                // Boone-Westland, KJHH.
                settlementKJHHIsoCurve = ServiceLocator.AnalysisService.GetSettlementResults(wall, this.Stage, designAssumption, SettlementEstimEnum.KJHH);

                if (settlementKJHHIsoCurve.Count > 0)
                {
                  isoCurveList.Add(settlementKJHHIsoCurve);

                  string titleIsoCurve = string.Empty;

                  if (settlementKJHHIsoCurve != null && settlementKJHHIsoCurve.Count > 0)
                  {
                    max = Math.Max(max, Math.Abs(settlementKJHHIsoCurve.Max(o => Math.Abs(o.Value))));
                    double maxCurveValue = Math.Abs(settlementKJHHIsoCurve.Max(o => Math.Abs(o.Value)));
                    titleIsoCurve = " Max v= " + NumericUtils.PrintFormat(maxCurveValue) + " " + uom;
                  }

                  titleIsoCurveList.Add(MenuRes.menuButton_ShowSurfaceSettlementEvalKJHH + titleIsoCurve);
                }
              }


              ResultSettlementDO resultSettlementDO = null;

              // No object is created when no curve had points or when every value is zero, because
              // a zero maximum leaves nothing to scale against.
              if (isoCurveList.Count > 0 && Math.Abs(max) > 0)
              {
                // The second curve list is passed empty, and the shared maximum and unit set the
                // scale and labels.
                resultSettlementDO = new ResultSettlementDO(_geometryInfo, this.ResultCanvas, this.ResultSensitiveCanvas, this.EditCanvas, this.OverlayedInfoCanvas, isoCurveList, new List<List<CoordinateValuePair>>(), max, uom, titleIsoCurveList, false, wall, _graphicOptions);

                // Each object gets the same callback, so a recalculation request from any
                // settlement drawing refreshes all of them.
                resultSettlementDO.CallbackRecalculate = new Action(UpdateAllSettlementDO);

                this.SettlementDOList.Add(resultSettlementDO);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Forces every current settlement object to recalculate its view; it does nothing when no list
    /// has been built yet.
    /// </summary>
    private void UpdateAllSettlementDO()
    {
      if (null != SettlementDOList)
      {
        foreach (ResultSettlementDO settlementDo in SettlementDOList)
          settlementDo.ForceViewRecalculate();
      }
    }

    /// <summary>
    /// Builds at most one drawing object with the stage's total pressure iso-curves when seepage
    /// results are valid.
    /// </summary>
    public void DrawResultSeepageIsoTotalPressures()
    {
      DesignAssumption designAssumption = _currentDesignAssumption;

      if (null == designAssumption)
      {
        designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
      }

      ResultSeepageIsoTotalPressuresDOList = new List<ResultSeepageIsoTotalPressuresDO>();

      // The filtration service is asked for valid results of the stage before any curves are
      // requested.
      if (_graphicOptions.DrawSeepageIsoTotalPressures && designAssumption != null && ServiceLocator.FiltrationService.AreValidAnalysisResultsPresent(_stage))
      {
        List<IsoCurve> isoTotalPressureList = ServiceLocator.FiltrationService.GetIsoCurvesByType(_stage, IsoCurveTypeEnum.TOTAL_PRESSURE);

        // The object receives the stage and design assumption along with the curves, next to the
        // shared canvases and options.
        var resultSeepageIsoTotalPressuresDO =
          new ResultSeepageIsoTotalPressuresDO(
            _stage,
            designAssumption,
            _geometryInfo,
            ResultCanvas,
            ResultSensitiveCanvas,
            EditCanvas,
            OverlayedInfoCanvas,
            _graphicOptions,
            isoTotalPressureList);

        this.ResultSeepageIsoTotalPressuresDOList.Add(resultSeepageIsoTotalPressuresDO);
      }
    }

    /// <summary>
    /// Same pattern as total pressures, but asks the filtration service for excess pressure
    /// iso-curves.
    /// </summary>
    public void DrawResultSeepageIsoExcessPressures()
    {
      DesignAssumption designAssumption = _currentDesignAssumption;

      if (null == designAssumption)
      {
        designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
      }

      ResultSeepageIsoExcessPressuresDOList = new List<ResultSeepageIsoExcessPressuresDO>();

      // The list was already cleared, so a disabled option or missing results leave no excess
      // pressure drawing.
      if (_graphicOptions.DrawSeepageIsoExcessPressures && designAssumption != null && ServiceLocator.FiltrationService.AreValidAnalysisResultsPresent(_stage))
      {
        List<IsoCurve> isoExcessPressureList = ServiceLocator.FiltrationService.GetIsoCurvesByType(_stage, IsoCurveTypeEnum.EXCESS_PRESSURE);

        var resultSeepageIsoExcessPressuresDO =
          new ResultSeepageIsoExcessPressuresDO(
            _stage,
            designAssumption,
            _geometryInfo,
            ResultCanvas,
            ResultSensitiveCanvas,
            EditCanvas,
            OverlayedInfoCanvas,
            _graphicOptions,
            isoExcessPressureList);

        this.ResultSeepageIsoExcessPressuresDOList.Add(resultSeepageIsoExcessPressuresDO);
      }
    }

    /// <summary>
    /// Builds one contour pressure drawing for the stage when the option is on and seepage results
    /// are valid.
    /// </summary>
    public void DrawResultSeepageContourPressures()
    {
      DesignAssumption designAssumption = _currentDesignAssumption;

      if (null == designAssumption)
      {
        designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
      }

      ResultSeepageContourPressuresDOList = new List<ResultSeepageContourPressuresDO>();

      if (_graphicOptions.DrawSeepageContourPressures && designAssumption != null && ServiceLocator.FiltrationService.AreValidAnalysisResultsPresent(_stage))
      {
        // Contour pressures come from a dedicated call rather than the iso-curve type lookup used
        // by the other two seepage layers.
        List<ContourPressure> contourPressureList = ServiceLocator.FiltrationService.GetContourPressures(_stage);

        var resultSeepageContourPressuresDO =
          new ResultSeepageContourPressuresDO(
            _stage,
            designAssumption,
            _geometryInfo,
            ResultCanvas,
            ResultSensitiveCanvas,
            EditCanvas,
            OverlayedInfoCanvas,
            _graphicOptions,
            contourPressureList);

        this.ResultSeepageContourPressuresDOList.Add(resultSeepageContourPressuresDO);
      }
    }

  }
}
