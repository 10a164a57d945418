/*
 * Builds the result drawings for the combined wall elements of the current stage: right-leg axial
 * force, combined-wall bending moment, joint unit shear force and joint plastic deformation. The
 * four public methods follow the same path. Each picks a design assumption, resets its
 * drawing-object list, and goes on only when the graphic options enable that result type. In
 * envelope mode it gets an envelope result service for the distinct design assumptions chosen in
 * the graphic options and passes left and right series. Otherwise it reads single-stage results
 * for one design assumption. Both paths make two passes over the visible elements: one finds a
 * shared maximum, the other creates the drawing objects.
 */
using GuiLabs.Undo;
using netDxf;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Clipper2Lib;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        #region ビュー用プロパティ
        #region 描画関連プロパティ

        /// <summary>
        /// 杭（柱）軸力(右脚柱)を図面に反映する
        /// </summary>
        public void DrawResultAxialRightLeg()
        {
            // The view model's own design assumption is used first. The application-wide current
            // one is used only when that field is null. If both are null, nothing is drawn.
            DesignAssumption drawDesignAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;

            // The list is replaced on every call. If the result type is switched off, or no
            // assumption is available, the previous right-leg objects are dropped and the list
            // stays empty.
            ResultAxialRightLegDOList = new List<ResultAxialRightLegDO>();

            if (_graphicOptions.Draw(ParatieAnalysis.Result.ResultType.AXIAL_RIGHT_LEG)
                && drawDesignAssumption != null)
            {
                // Envelope mode draws results gathered over the selected design assumptions and
                // stages. The else branch draws only this stage under a single assumption.
                if (_graphicOptions.DrawEnvelopeResult)
                {
                    // Each pair carries a design-assumption id in Item1. The whole pair list is
                    // also passed unchanged to the envelope update calls below.
                    var designAssumptionIdAndStageIds = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;//包絡モード

                    // Collects the distinct Item1 values in first-seen order. For pairs (3,1),
                    // (3,2), (5,1) it ends as [3, 5]. A null pair list leaves it empty.
                    var ids = new List<int>();

                    if (designAssumptionIdAndStageIds != null)
                    {
                        foreach(var pair in designAssumptionIdAndStageIds)
                        {
                            if(!ids.Contains(pair.Item1))
                            {
                                ids.Add(pair.Item1);
                            }
                        }
                    }

                    // The service is requested for the design section that owns this stage,
                    // together with the distinct ids. A null return skips drawing and leaves the
                    // list empty.
                    var paratieCwallResultServiceForEnvelope = ServiceLocator.AnalysisService.GetParatieCwallResultServiceForEnvelope(_stage.Parent,ids,true);
                    

                    if (paratieCwallResultServiceForEnvelope != null)
                    {
                        var designSecrion = _stage.Parent;

                        // Starts at 0 and only grows through Math.Max, so negative maxima never
                        // lower it. If no element yields a maximum, it stays 0. With element
                        // maxima 12.5 and 30, it ends at 30.
                        double maxValue = 0;

                        // First pass. Only CombinedWallElement instances among the visible
                        // elements take part; other element types are skipped in both passes.
                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                // Refreshes this element's envelope from the selected pairs, then
                                // reads its maximum from the service.
                                paratieCwallResultServiceForEnvelope.UpdateAxialRightLegEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIds);

                                var zValuePair = paratieCwallResultServiceForEnvelope.GetAxialRightLegEnvelopeMax(combinedWallElement.Id);
                                // An element with no maximum leaves the running value unchanged.
                                if (zValuePair != null)
                                {
                                    maxValue = Math.Max(zValuePair.Value, maxValue);
                                }
                            }
                        }

                        // The second pass runs only after the maximum over every combined wall is
                        // known. This way each drawing object receives the same maxValue.
                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                var wall = combinedWallElement.Wall;

                                paratieCwallResultServiceForEnvelope.UpdateAxialRightLegEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIds);

                                // The right and left envelope series are read separately. The
                                // constructor below takes the left series before the right one.
                                var zValuePairs = paratieCwallResultServiceForEnvelope.GetAxialRightLegEnvelopeRight(combinedWallElement.Id);

                                var zValuePairsLeft = paratieCwallResultServiceForEnvelope.GetAxialRightLegEnvelopeLeft(combinedWallElement.Id);

                                var uom = paratieCwallResultServiceForEnvelope.GetAxialLeftLegUom();

                                // Empty series are turned into null. The drawing object then sees
                                // a missing side the same way whether the service returned null or
                                // an empty collection.
                                if (zValuePairs == null || zValuePairs.Count == 0)
                                {
                                    zValuePairs = null;
                                }
                                if (zValuePairsLeft == null || zValuePairsLeft.Count == 0)
                                {
                                    zValuePairsLeft = null;
                                }

                                // Unlike the single-stage branch, an object is added here even
                                // when both series are null. The leg name is always empty in this
                                // branch, and the flag argument is true.
                                var resultAxialRightLegDO = new ResultAxialRightLegDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, zValuePairsLeft, zValuePairs, wall, combinedWallElement, maxValue, uom, string.Empty, true, _graphicOptions);

                                ResultAxialRightLegDOList.Add(resultAxialRightLegDO);
                            }
                        }
                    }
                }
                else
                {
                    // Single-stage path: results come only from the chosen design assumption, and
                    // the false argument marks the non-envelope request.
                    var paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultService(_stage.Parent, drawDesignAssumption, false);

                    if (paratieCwallResultService != null)
                    {
                        var designSecrion = _stage.Parent;

                        double maxValue = 0;

                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                // The maximum is requested per element and design assumption
                                // without a stage id. The series below, by contrast, are requested
                                // for this stage.
                                var zValuePair = paratieCwallResultService.GetAxialRightLegMax(combinedWallElement.Id, drawDesignAssumption.Id);
                                if (zValuePair != null)
                                {
                                    maxValue = Math.Max(maxValue, zValuePair.Value);
                                }
                            }
                        }

                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                var wall = combinedWallElement.Wall;


                                // Checked per wall. Its answer only decides whether the element's
                                // name is passed as the leg name.
                                bool slaveExist = ServiceLocator.WallElementService.ExistSlaveElements(designSecrion, wall);


                                // Series for this element, stage and design assumption. A null
                                // result means no drawing object is created for the element.
                                var zValuePairs = paratieCwallResultService.GetAxialRightLegResult(combinedWallElement.Id, _stage.Id, drawDesignAssumption.Id);

                                var uom = paratieCwallResultService.GetAxialRightLegUom();

                                if (zValuePairs != null)
                                {
                                    // Stays empty unless the wall has slave elements; in that case
                                    // the combined element's name is passed.
                                    string legName = string.Empty;

                                    if (slaveExist)
                                    {
                                        legName = combinedWallElement.Name;
                                    }

                                    // The left-series argument is null here, so only one side is
                                    // supplied, together with the shared maximum and false for the
                                    // flag that the envelope branch sets to true.
                                    var resultAxialRightLegDO = new ResultAxialRightLegDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, null, zValuePairs, wall, combinedWallElement, maxValue, uom, legName,false, _graphicOptions);

                                    ResultAxialRightLegDOList.Add(resultAxialRightLegDO);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 杭（柱）曲げモーメントを図面に反映する
        /// </summary>
        public void DrawResultCwallMoment()
        {

            // Same fallback as the right-leg method: the view model's design assumption first, and
            // the application's current one when that is null.
            DesignAssumption drawDesignAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;

            // Reset first, so a disabled moment result or a missing assumption leaves an empty
            // list instead of old objects.
            ResultCwallMomentDOList = new List<ResultCwallMomentDO>();

            if (_graphicOptions.Draw(ParatieAnalysis.Result.ResultType.CWALL_MOMENT)
                && drawDesignAssumption != null)
            {
                if (_graphicOptions.DrawEnvelopeResult)
                {
                    // Reads the same pair list as the other three result methods, so every
                    // envelope drawing here uses the same selection.
                    var designAssumptionIdAndStageIds = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;//包絡モード

                    // Duplicate design-assumption ids are dropped with a linear Contains check,
                    // and the order of first appearance is kept.
                    var ids = new List<int>();

                    if (designAssumptionIdAndStageIds != null)
                    {
                        foreach (var pair in designAssumptionIdAndStageIds)
                        {
                            if (!ids.Contains(pair.Item1))
                            {
                                ids.Add(pair.Item1);
                            }
                        }
                    }

                    // Same envelope service request as for the right-leg axial force, with the
                    // distinct ids and true.
                    var paratieCwallResultServiceForEnvelope = ServiceLocator.AnalysisService.GetParatieCwallResultServiceForEnvelope(_stage.Parent, ids, true);
                    if (paratieCwallResultServiceForEnvelope != null)
                    {
                        var designSecrion = _stage.Parent;

                        // Shared moment maximum over all visible combined walls. It stays 0 when
                        // every element yields null or only negative values.
                        double maxValue = 0;

                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                // The moment envelope is updated per element from the full pair
                                // list before its maximum is read.
                                paratieCwallResultServiceForEnvelope.UpdateCwallMomentEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIds);

                                var zValuePair = paratieCwallResultServiceForEnvelope.GetCwallMomentEnvelopeMax(combinedWallElement.Id);
                                if (zValuePair != null)
                                {
                                    maxValue = Math.Max(zValuePair.Value, maxValue);
                                }
                            }
                        }


                        // The second pass builds one moment object per combined wall, and each
                        // object gets the maximum found above.
                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                var wall = combinedWallElement.Wall;

                                paratieCwallResultServiceForEnvelope.UpdateCwallMomentEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIds);

                                var zValuePairs = paratieCwallResultServiceForEnvelope.GetCwallMomentEnvelopeRight(combinedWallElement.Id);

                                var zValuePairsLeft = paratieCwallResultServiceForEnvelope.GetCwallMomentEnvelopeLeft(combinedWallElement.Id);

                                var uom = paratieCwallResultServiceForEnvelope.GetCwallMomentUom();

                                // Null and empty series are normalised to null on both sides
                                // before construction.
                                if (zValuePairs == null || zValuePairs.Count == 0)
                                {
                                    zValuePairs = null;
                                }
                                if (zValuePairsLeft == null || zValuePairsLeft.Count == 0)
                                {
                                    zValuePairsLeft = null;
                                }

                                // Added for every combined wall even when both sides are null,
                                // with an empty leg name and true for the flag.
                                var resultCwallMomentDO = new ResultCwallMomentDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, zValuePairsLeft, zValuePairs, wall, combinedWallElement, maxValue, uom, string.Empty,true, _graphicOptions);

                                ResultCwallMomentDOList.Add(resultCwallMomentDO);
                            }
                        }
                    }
                }
                else
                {
                    // Single-stage moment results for the chosen design assumption; a null service
                    // leaves the list empty.
                    var paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultService(_stage.Parent, drawDesignAssumption, false);

                    if (paratieCwallResultService != null)
                    {
                        var designSecrion = _stage.Parent;

                        double maxValue = 0;

                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                // Per-element maximum requested with the design assumption id but
                                // no stage id.
                                var zValuePair = paratieCwallResultService.GetCwallMomentMax(combinedWallElement.Id, drawDesignAssumption.Id);
                                if (zValuePair != null)
                                {
                                    maxValue = Math.Max(maxValue, zValuePair.Value);
                                }
                            }
                        }



                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                var wall = combinedWallElement.Wall;

                                // Decides whether the element's name is passed as the leg name.
                                bool slaveExist = ServiceLocator.WallElementService.ExistSlaveElements(designSecrion, wall);

                                // Moment series for this stage. An element without one gets no
                                // drawing object.
                                var zValuePairs = paratieCwallResultService.GetCwallMomentResult(combinedWallElement.Id, _stage.Id, drawDesignAssumption.Id);

                                var uom = paratieCwallResultService.GetCwallMomentUom();

                                if (zValuePairs != null)
                                {
                                    string legName = string.Empty;

                                    if (slaveExist)
                                    {
                                        legName = combinedWallElement.Name;
                                    }

                                    // The left series is null, and the right-side argument carries
                                    // this stage's series.
                                    var resultCwallMomentDO = new ResultCwallMomentDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, null, zValuePairs, wall, combinedWallElement, maxValue, uom, legName,false, _graphicOptions);

                                    ResultCwallMomentDOList.Add(resultCwallMomentDO);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 継手の単位せん断力を図面に反映する
        /// </summary>
        public void DrawResultJointUnitShearForce()
        {
            // The field's design assumption takes precedence over the application-wide one.
            DesignAssumption drawDesignAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;

            // Rebuilt on each call; it stays empty when this result type is not drawn.
            ResultJointUnitShearForceDOList = new List<ResultJointUnitShearForceDO>();
            
            if (_graphicOptions.Draw(ParatieAnalysis.Result.ResultType.JOINT_UNIT_SHEAR_FORCE) 
                && drawDesignAssumption != null)
            {
                if (_graphicOptions.DrawEnvelopeResult)
                {
                    // Envelope selection shared with the other result types in this file.
                    var designAssumptionIdAndStageIds = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;//包絡モード

                    // Distinct design-assumption ids. For pairs (2,4), (2,7) it holds only [2].
                    var ids = new List<int>();

                    if (designAssumptionIdAndStageIds != null)
                    {
                        foreach (var pair in designAssumptionIdAndStageIds)
                        {
                            if (!ids.Contains(pair.Item1))
                            {
                                ids.Add(pair.Item1);
                            }
                        }
                    }

                    // A null envelope service leaves the shear-force list empty.
                    var paratieCwallResultServiceForEnvelope = ServiceLocator.AnalysisService.GetParatieCwallResultServiceForEnvelope(_stage.Parent, ids, true);

                    if (paratieCwallResultServiceForEnvelope != null)
                    {
                        var designSecrion = _stage.Parent;

                        // Running maximum of joint unit shear force over the visible combined
                        // walls. Its starting value of 0 is also its floor.
                        double maxValue = 0;

                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                // The envelope is refreshed for each element before its maximum is
                                // taken.
                                paratieCwallResultServiceForEnvelope.UpdateJointUnitShearForceEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIds);

                                var zValuePair = paratieCwallResultServiceForEnvelope.GetJointUnitShearForceEnvelopeMax(combinedWallElement.Id);
                                if (zValuePair != null)
                                {
                                    maxValue = Math.Max(zValuePair.Value, maxValue);
                                }
                            }
                        }

                        // Objects are created only after the maximum is final, so all of them
                        // share it.
                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                var wall = combinedWallElement.Wall;

                                // The envelope is refreshed again before both sides are read for
                                // this element.
                                paratieCwallResultServiceForEnvelope.UpdateJointUnitShearForceEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIds);

                                var zValuePairs = paratieCwallResultServiceForEnvelope.GetJointUnitShearForceEnvelopeRight(combinedWallElement.Id);

                                var zValuePairsLeft = paratieCwallResultServiceForEnvelope.GetJointUnitShearForceEnvelopeLeft(combinedWallElement.Id);

                                var uom = paratieCwallResultServiceForEnvelope.GetJointUnitShearForceUom();

                                // Both sides are normalised so that an empty collection reaches
                                // the drawing object as null.
                                if (zValuePairs == null || zValuePairs.Count == 0)
                                {
                                    zValuePairs = null;
                                }
                                if (zValuePairsLeft == null || zValuePairsLeft.Count == 0)
                                {
                                    zValuePairsLeft = null;
                                }

                                // Added even when both series are null. No leg name is given in
                                // envelope mode.
                                var resultJointUnitShearForceDO = new ResultJointUnitShearForceDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, zValuePairsLeft, zValuePairs, wall, combinedWallElement, maxValue, uom, string.Empty, true, _graphicOptions);

                                ResultJointUnitShearForceDOList.Add(resultJointUnitShearForceDO);
                            }
                        }
                    }
                }
                else
                {

                    // Non-envelope path, tied to the current stage and one design assumption.
                    var paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultService(_stage.Parent, drawDesignAssumption, false);

                    if (paratieCwallResultService != null)
                    {
                        var designSecrion = _stage.Parent;

                        double maxValue = 0;

                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                // Maximum for this element and assumption. A null value is
                                // ignored.
                                var zValuePair = paratieCwallResultService.GetJointUnitShearForceMax(combinedWallElement.Id, drawDesignAssumption.Id);
                                if (zValuePair != null)
                                {
                                    maxValue = Math.Max(maxValue, zValuePair.Value);
                                }
                            }
                        }

                       

                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                var wall = combinedWallElement.Wall;

                                // A wall with slave elements gets its combined element's name as
                                // the leg name.
                                bool slaveExist = ServiceLocator.WallElementService.ExistSlaveElements(designSecrion, wall);

                                // A null series means this element is left out of the list.
                                var zValuePairs = paratieCwallResultService.GetJointUnitShearForceResult(combinedWallElement.Id, _stage.Id, drawDesignAssumption.Id);

                                var uom = paratieCwallResultService.GetJointUnitShearForceUom();

                                if (zValuePairs != null)
                                {
                                    string legName = string.Empty;

                                    if (slaveExist)
                                    {
                                        legName = combinedWallElement.Name;
                                    }

                                    // Single-stage objects always receive null for the left
                                    // series.
                                    var resultJointUnitShearForceDO = new ResultJointUnitShearForceDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, null, zValuePairs, wall, combinedWallElement, maxValue, uom, legName, false, _graphicOptions);

                                    ResultJointUnitShearForceDOList.Add(resultJointUnitShearForceDO);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 継手の塑性変形を図面に反映する
        /// </summary>
        public void DrawResultJointPlasticDeformation()
        {
            // Uses the view model's design assumption when set, and otherwise the application's
            // current one.
            DesignAssumption drawDesignAssumption = _currentDesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;

            // Cleared up front, so an early exit leaves no plastic-deformation objects behind.
            ResultJointPlasticDeformationDOList = new List<ResultJointPlasticDeformationDO>();

            if (_graphicOptions.Draw(ParatieAnalysis.Result.ResultType.JOINT_PLASTIC_DEFORMATION) 
                && drawDesignAssumption != null)
            {
                if (_graphicOptions.DrawEnvelopeResult)
                {
                    // The pair list selects which assumptions and stages the envelope covers.
                    var designAssumptionIdAndStageIds = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;//包絡モード

                    // Holds each design-assumption id once, in the order it first appears.
                    var ids = new List<int>();

                    if (designAssumptionIdAndStageIds != null)
                    {
                        foreach (var pair in designAssumptionIdAndStageIds)
                        {
                            if (!ids.Contains(pair.Item1))
                            {
                                ids.Add(pair.Item1);
                            }
                        }
                    }

                    // Envelope service for the distinct ids. When it is null, nothing is drawn.
                    var paratieCwallResultServiceForEnvelope = ServiceLocator.AnalysisService.GetParatieCwallResultServiceForEnvelope(_stage.Parent, ids, true);

                    if (paratieCwallResultServiceForEnvelope != null)
                    {
                        var designSecrion = _stage.Parent;

                        // Shared maximum. For element maxima 0.8 and 1.5 it becomes 1.5. It stays
                        // 0 if none is returned.
                        double maxValue = 0;

                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                // Updates the element's plastic-deformation envelope before its
                                // maximum is read.
                                paratieCwallResultServiceForEnvelope.UpdateJointPlasticDeformationEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIds);

                                var zValuePair = paratieCwallResultServiceForEnvelope.GetJointPlasticDeformationEnvelopeMax(combinedWallElement.Id);
                                if (zValuePair != null)
                                {
                                    maxValue = Math.Max(zValuePair.Value, maxValue);
                                }
                            }
                        }

                        // Second pass: one object per combined wall, all given the same maximum.
                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                var wall = combinedWallElement.Wall;

                                paratieCwallResultServiceForEnvelope.UpdateJointPlasticDeformationEnvelope(combinedWallElement.Id, designAssumptionIdAndStageIds);

                                var zValuePairs = paratieCwallResultServiceForEnvelope.GetJointPlasticDeformationEnvelopeRight(combinedWallElement.Id);

                                var zValuePairsLeft = paratieCwallResultServiceForEnvelope.GetJointPlasticDeformationEnvelopeLeft(combinedWallElement.Id);

                                var uom = paratieCwallResultServiceForEnvelope.GetJointPlasticDeformationUom();

                                // Empty or null series on either side become null.
                                if (zValuePairs == null || zValuePairs.Count == 0)
                                {
                                    zValuePairs = null;
                                }
                                if (zValuePairsLeft == null || zValuePairsLeft.Count == 0)
                                {
                                    zValuePairsLeft = null;
                                }

                                // Always added in envelope mode, with an empty leg name.
                                var resultJointPlasticDeformationDO = new ResultJointPlasticDeformationDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, zValuePairsLeft, zValuePairs, wall, combinedWallElement, maxValue, uom, string.Empty, true, _graphicOptions);

                                ResultJointPlasticDeformationDOList.Add(resultJointPlasticDeformationDO);
                            }
                        }
                    }
                }
                else
                {
                    // Single-stage plastic-deformation results for one design assumption.
                    var paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultService(_stage.Parent, drawDesignAssumption, false);

                    if (paratieCwallResultService != null)
                    {
                        var designSecrion = _stage.Parent;

                        double maxValue = 0;

                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                // Read without a stage id, while the series below are read with
                                // one.
                                var zValuePair = paratieCwallResultService.GetJointPlasticDeformationMax(combinedWallElement.Id, drawDesignAssumption.Id);
                                if (zValuePair != null)
                                {
                                    maxValue = Math.Max(maxValue, zValuePair.Value);
                                }
                            }
                        }



                        foreach (var de in designSecrion.GetVisibleStructuralElementList())
                        {
                            if (de is CombinedWallElement combinedWallElement)
                            {
                                var wall = combinedWallElement.Wall;

                                // Controls only whether the leg name is filled in.
                                bool slaveExist = ServiceLocator.WallElementService.ExistSlaveElements(designSecrion, wall);

                                // Elements with no series for this stage get no object.
                                var zValuePairs = paratieCwallResultService.GetJointPlasticDeformationResult(combinedWallElement.Id, _stage.Id, drawDesignAssumption.Id);

                                var uom = paratieCwallResultService.GetJointPlasticDeformationUom();

                                if (zValuePairs != null)
                                {
                                    string legName = string.Empty;

                                    if (slaveExist)
                                    {
                                        legName = combinedWallElement.Name;
                                    }
                                    // The left series is passed as null, and the flag is false
                                    // because this is the single-stage drawing.
                                    var resultJointPlasticDeformationDO = new ResultJointPlasticDeformationDO(_geometryInfo, ResultCanvas, ResultSensitiveCanvas, EditCanvas, OverlayedInfoCanvas, null, zValuePairs, wall, combinedWallElement, maxValue, uom, legName, false, _graphicOptions);

                                    ResultJointPlasticDeformationDOList.Add(resultJointPlasticDeformationDO);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion 描画関連プロパティ
        #endregion ビュー用プロパティ
    }
}
