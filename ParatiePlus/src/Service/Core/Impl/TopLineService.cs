using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ParatiePlus.Service.Core.Impl
{
    public class TopLineService : ITopLineService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(TopLineService));



        #region Methods

        /// <summary>
        /// Retrieves the wall-attached point on the left top line part of the specified stage.
        /// </summary>
        /// <param name="stage">
        /// The stage to get the top line part from.
        /// </param>
        /// <returns>
        /// The wall attached point on the left top line part of the specified stage.
        /// </returns>
        public PointXZ GetWallAttachedPointTopLinePartLeft(Stage stage)
        {
            // A null stage yields null, as does a stage whose top line has no left part; only the
            // first matching part is used.
            if (stage != null)
            {
                foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
                {
                    if (topLinePart.TopLinePartType == TopLinePartTypeEnum.LEFT)
                    {
                        // The left part ends at the wall, so its last point is the attached one;
                        // an empty Points list throws here instead of returning null.
                        return topLinePart.Points[topLinePart.Points.Count - 1];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the wall-attached point on the center top line part of the specified stage.
        /// </summary>
        /// <param name="stage">
        /// The stage to get the top line part from.
        /// </param>
        /// <returns>
        /// The wall attached point on the center top line part of the specified stage.
        /// </returns>
        public PointXZ GetWallAttachedPointTopLinePartCenter(Stage stage)
        {
            if (stage != null)
            {
                foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
                {
                    // A centre part is accepted only when its first and last points both have a Z
                    // and those Z values are equal, so a centre part with differing end heights is
                    // passed over and the search goes on.
                    if (topLinePart.TopLinePartType == TopLinePartTypeEnum.MIDDLE && topLinePart.Points[0].Z != null && topLinePart.Points[topLinePart.Points.Count - 1].Z != null && topLinePart.Points[0].Z.EqualsByContent(topLinePart.Points[topLinePart.Points.Count - 1].Z, false))
                    {
                        // With equal end heights the first point stands for the wall-attached
                        // point of the centre part.
                        return topLinePart.Points[0];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the wall-attached point on the right top line part of the specified stage.
        /// </summary>
        /// <param name="stage">
        /// The stage to get the top line part from.
        /// </param>
        /// <returns>
        /// The wall attached point on the right top line part of the specified stage.
        /// </returns>
        public PointXZ GetWallAttachedPointTopLinePartRight(Stage stage)
        {
            if (stage != null)
            {
                foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
                {
                    if (topLinePart.TopLinePartType == TopLinePartTypeEnum.RIGHT)
                    {
                        // The right part starts at the wall, so its first point is the attached
                        // one.
                        return topLinePart.Points[0];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the top line part of the left wall from given top line.
        /// </summary>
        /// <param name="topLine">
        /// The top line to get the top line part from.
        /// </param>
        /// <returns>
        /// The top line part of the left wall from given topline.
        /// </returns>
        public TopLinePart GetTopLinePartLeftByTopLine(TopLine topLine)
        {
            // Returns the first left part found, or null when there is none; topLine must not be
            // null.
            foreach (TopLinePart topLinePart in topLine.TopLineParts)
            {
                if (topLinePart.TopLinePartType == TopLinePartTypeEnum.LEFT)
                {
                    return topLinePart;
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the top line part middle from given top line.
        /// </summary>
        /// <param name="topLine">
        /// The top line to get the top line part from.
        /// </param>
        /// <returns>
        /// The top line part middle from given topline.
        /// </returns>
        public TopLinePart GetTopLinePartMiddleByTopLine(TopLine topLine)
        {
            // Returns the first centre part found, or null when there is none; unlike the centre
            // point getter, no check on end heights is made here.
            foreach (TopLinePart topLinePart in topLine.TopLineParts)
            {
                if (topLinePart.TopLinePartType == TopLinePartTypeEnum.MIDDLE)
                {
                    return topLinePart;
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the top line part of the right wall from given top line.
        /// </summary>
        /// <param name="topLine">
        /// The top line to get the top line part from.
        /// </param>
        /// <returns>
        /// The top line part of the right wall from given topline.
        /// </returns>
        public TopLinePart GetTopLinePartRightByTopLine(TopLine topLine)
        {
            // Returns the first right part found, or null when there is none.
            foreach (TopLinePart topLinePart in topLine.TopLineParts)
            {
                if (topLinePart.TopLinePartType == TopLinePartTypeEnum.RIGHT)
                {
                    return topLinePart;
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the stage associated with the specified TopLine ID.
        /// </summary>
        /// <param name="id">
        /// The specified TopLine ID.
        /// </param>
        /// <returns>
        /// The stage associated with the specified topLine id.
        /// </returns>
        public Stage GetStageByTopLineId(int id)
        {
            // Scans every stage of every design section in order and returns the first whose top
            // line has this id, or null when none matches.
            foreach (var designSection in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (var stage in designSection.StageList)
                {
                    // Each stage is assumed to have a non-null TopLine.
                    if (stage.TopLine.Id == id)
                    {
                        return stage;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the stage associated with the specified top line part id.
        /// </summary>
        /// <param name="id"> 
        /// The specified top line part id.
        /// </param>
        /// <returns>
        /// The stage associated with the specified top line part id.
        /// </returns>
        public Stage GetStageByTopLinePartId(int id)
        {
            // Returns the stage owning the first top line part with this id across all design
            // sections, or null when no part matches.
            foreach (var designSection in ServiceLocator.MainModelService.GetDesignSections())
            {
                foreach (var stage in designSection.StageList)
                {
                    foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
                    {
                        if (topLinePart.Id == id)
                        {
                            return stage;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Set default beta angle for calcolus without measurement.
        /// </summary>
        /// <param name="stage">
        /// The specified stage.
        /// </param>
        public void SetSlopeAngleForTopLine(Stage stage)
        {
            // The stage itself is not null-checked here, unlike the wall-attached point getters.
            DesignSection ds = stage.Parent;
            // Without a parent section or an analysis stratigraphy there is nothing to update and
            // the method returns without changes.
            if (ds != null && ds.AnalysisStratigraphy != null)
            {
                // A disabled or absent left wall, or no left layer list, skips the whole left
                // side; the right side is still processed.
                if (ds.WallLeft != null && ds.WallLeft.IsEnabled && ds.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
                {
                    // The layer index i is passed to the analyzer and also picks the key into
                    // StageSlopeAngleStageDependentData, so both must refer to the same layer list
                    // order.
                    for (int i = 0; i < ds.AnalysisStratigraphy.LeftWallAnalysisLayers.Count; i++)
                    {
                        // The true argument asks the analyzer for the uphill pair and false for
                        // the downhill pair; Item1 feeds the Ka entry and Item2 the Kp entry of
                        // the same layer.
                        Tuple<double?, double?> values = SoilAnalyzer.GetBetaByAnalysisSoilLayerIndex(ds, stage, ds.WallLeft, true, i);
                        // Only a layer and side whose Modified flag is false gets the computed
                        // angle, so a value the user entered survives a recompute; a null tuple or
                        // a null item leaves the stored angle as it is.
                        if (!ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.LeftWallAnalysisLayers[i]][stage].SlopeAngleForKaDataLeftWallUphill.Modified && values != null)
                        {
                            if (values.Item1 != null)
                            {
                                ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.LeftWallAnalysisLayers[i]][stage].SlopeAngleForKaDataLeftWallUphill.BetaAngle = new PhysicalAngle(values.Item1);
                            }
                        }
                        if (!ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.LeftWallAnalysisLayers[i]][stage].SlopeAngleForKpDataLeftWallUphill.Modified && values != null)
                        {
                            if (values.Item2 != null)
                            {
                                ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.LeftWallAnalysisLayers[i]][stage].SlopeAngleForKpDataLeftWallUphill.BetaAngle = new PhysicalAngle(values.Item2);
                            }
                        }

                        Tuple<double?, double?> valuesds = SoilAnalyzer.GetBetaByAnalysisSoilLayerIndex(ds, stage, ds.WallLeft, false, i);
                        if (!ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.LeftWallAnalysisLayers[i]][stage].SlopeAngleForKaDataLeftWallDownhill.Modified && valuesds != null)
                        {
                            if (valuesds.Item1 != null)
                            {
                                ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.LeftWallAnalysisLayers[i]][stage].SlopeAngleForKaDataLeftWallDownhill.BetaAngle = new PhysicalAngle(valuesds.Item1);
                            }
                        }
                        if (!ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.LeftWallAnalysisLayers[i]][stage].SlopeAngleForKpDataLeftWallDownhill.Modified && valuesds != null)
                        {
                            if (valuesds.Item2 != null)
                            {
                                ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.LeftWallAnalysisLayers[i]][stage].SlopeAngleForKpDataLeftWallDownhill.BetaAngle = new PhysicalAngle(valuesds.Item2);
                            }
                        }
                    }
                }

                // Same rules as the left wall, applied to the right wall's layers and its uphill
                // and downhill Ka and Kp entries.
                if (ds.WallRight != null && ds.WallRight.IsEnabled && ds.AnalysisStratigraphy.RightWallAnalysisLayers != null)
                {
                    for (int i = 0; i < ds.AnalysisStratigraphy.RightWallAnalysisLayers.Count; i++)
                    {
                        Tuple<double?, double?> values = SoilAnalyzer.GetBetaByAnalysisSoilLayerIndex(ds, stage, ds.WallRight, true, i);
                        if (!ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.RightWallAnalysisLayers[i]][stage].SlopeAngleForKaDataRightWallUphill.Modified && values != null)
                        {
                            if (values.Item1 != null)
                            {
                                ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.RightWallAnalysisLayers[i]][stage].SlopeAngleForKaDataRightWallUphill.BetaAngle = new PhysicalAngle(values.Item1);
                            }
                        }
                        if (!ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.RightWallAnalysisLayers[i]][stage].SlopeAngleForKpDataRightWallUphill.Modified && values != null)
                        {
                            if (values.Item2 != null)
                            {
                                ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.RightWallAnalysisLayers[i]][stage].SlopeAngleForKpDataRightWallUphill.BetaAngle = new PhysicalAngle(values.Item2);
                            }
                        }
                        Tuple<double?, double?> valuesds = SoilAnalyzer.GetBetaByAnalysisSoilLayerIndex(ds, stage, ds.WallRight, false, i);
                        if (!ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.RightWallAnalysisLayers[i]][stage].SlopeAngleForKaDataRightWallDownhill.Modified && valuesds != null)
                        {
                            if (valuesds.Item1 != null)
                            {
                                ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.RightWallAnalysisLayers[i]][stage].SlopeAngleForKaDataRightWallDownhill.BetaAngle = new PhysicalAngle(valuesds.Item1);
                            }
                        }
                        if (!ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.RightWallAnalysisLayers[i]][stage].SlopeAngleForKpDataRightWallDownhill.Modified && valuesds != null)
                        {
                            if (valuesds.Item2 != null)
                            {
                                ds.StageSlopeAngleStageDependentData[ds.AnalysisStratigraphy.RightWallAnalysisLayers[i]][stage].SlopeAngleForKpDataRightWallDownhill.BetaAngle = new PhysicalAngle(valuesds.Item2);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Sets the new slope angle stage dependent data for the specified design section.
        /// </summary>
        /// <param name="designSection">
        /// The design section to update.
        /// </param>
        /// <param name="dependentData">
        /// The new slope angle stage dependent data to set.
        /// </param>
        public void SetNewSlopeAngleStageDependentData(DesignSection designSection, Dictionary<Stage, SlopeStageDependentData> dependentData)
        {

        }

        /// <summary>
        /// Retrieves the top line polygon of the specified stage within the given x-axis range.
        /// </summary>
        /// <param name="stage">
        /// The stage from which to retrieve the top line polygon.
        /// </param>
        /// <param name="fromX">
        /// The starting x-coordinate  of the range.
        /// </param>
        /// <param name="toX">
        /// The ending x-coordinate of the range.
        /// </param>
        /// <returns>
        /// A list of points representing the top line polygon within the specified x-axis range.
        /// </returns>
        public List<PointXZ> GetTopLinePolygonInStage(Stage stage, PhysicalLength fromX, PhysicalLength toX)
        {
            // The range filtering and polygon building are done entirely by the model analyzer.
            return ModelAnalyzer.GetTopLineIntervalPolygonInStage(stage, fromX, toX);
        }
        #endregion Methods


    }

}
