/*
 * Collects the points a stage needs for calculation: crossings between soil layer boundaries, the
 * top line and the water line. It also has helpers that clip the top line to an X range, find Z on
 * critical surfaces and slice bases, and group points by X. GetLayerPoints and GetWaterPoints turn
 * layers and water settings into polylines, and GetIntersections crosses two polylines segment by
 * segment through FormulasLibrary. The three methods that take a ref list append crossings to a
 * list the caller owns, skipping points it already holds. Most methods read stage.Parent for the
 * section's X limits, walls and stratigraphy, and their range logic treats polylines as ordered by
 * increasing X.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using FormulasLibrary;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;


namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {
        #region private functions


        /// <summary>
        /// Returns a list of points to return obtained by intersection of the layers boundaries and the ground's layer points
        /// </summary>
        /// <param name="stage">current stage interested</param>
        /// <param name="puntiCalcolo">a list of <see cref="PointXZ"/> to return if the function success</param>
        private static void GetLayerVsTopLinesPoints(Stage stage, ref List<PointXZ> puntiCalcolo)
        {
            // The owning section supplies the stratigraphy and, through GetLayerPoints, the XMin
            // and XMax limits used for horizontal layers.
            var section = stage.Parent;

            var sc = section.Stratigraphy;

            // Each top line part is crossed with every layer boundary, and the layer polylines are
            // rebuilt for each part.
            foreach (var tlp in stage.TopLine.TopLineParts)
            {
                List<PointXZ> pDown = tlp.Points;

                for (var si = 0; si < sc.SoilLayers.Count; si++)
                {
                    var pUp = GetLayerPoints(section, sc.SoilLayers[si]);
                    foreach (var inter in GetIntersections(pDown, pUp))
                    {
                        // Duplicates are tested with PointEqualityComparer against everything
                        // already in the list, including points added by earlier calls, so a
                        // crossing shared by two parts or two layers is stored once.
                        if (!puntiCalcolo.Contains(inter, new PointEqualityComparer()))
                        {
                            puntiCalcolo.Add(inter);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Appends the crossings of every soil layer boundary with the stage's water line. When the
        /// water polyline has fewer than two points, as when filtration analysis is enabled,
        /// GetIntersections finds nothing and the list is left unchanged.
        /// </summary>
        private static void GetLayerVsWaterPoints(Stage stage, ref List<PointXZ> puntiCalcolo)
        {
            var section = stage.Parent;
            var sc = section.Stratigraphy;
            var water = GetWaterPoints(stage);
            for (int i = 0; i < sc.SoilLayers.Count; i++)
            {
                var inter = GetLayerPoints(section, sc.SoilLayers[i]);
                // Water is passed as the first list, so the X range filter in GetIntersections is
                // applied to the water segments, not to the layer segments.
                foreach (var intersezione in GetIntersections(water, inter))
                {
                    if (!puntiCalcolo.Contains(intersezione))
                    {
                        puntiCalcolo.Add(intersezione);
                    }
                }
            }
        }


        /// <summary>
        /// The loop intersects each top line part with the water line.
        /// </summary>
        private static void GetTopLineVsWaterPoints(Stage stage, ref List<PointXZ> puntiCalcolo)
        {
            // The water line is the second list here, so a crossing is kept only where its X lies
            // inside the top line segment being crossed.
            List<PointXZ> pUp = GetWaterPoints(stage);
            foreach (TopLinePart tlp in stage.TopLine.TopLineParts)
            {
                List<PointXZ> pDown = tlp.Points;
                foreach (PointXZ pInter in GetIntersections(pDown, pUp))
                {
                    if (!puntiCalcolo.Contains(pInter))
                    {
                        puntiCalcolo.Add(pInter);
                    }
                }
            }
        }


        /// <summary>
        /// Returns the points of <see cref="SoilLayer"/>:
        /// LayerPerpendicolare: horizontal line of the order provided by the elevation
        /// LayerPedefined: returns the list of defined points, deleting the last two
        /// LayerDerived: returns the list of points (not defined) but we add the first point at the end in order to have a correct line
        /// </summary>
        /// <param name="designSection">current section</param>
        /// <param name="layer">layer required for points</param>
        /// <returns></returns>
        private static List<PointXZ> GetLayerPoints(DesignSection designSection, SoilLayer layer)
        {
            List<PointXZ> layerPoints = new List<PointXZ>();

            // If LayerPerpendicolare
            if (layer.SoilLayerType == SoilLayerTypeEnum.HORIZONTAL)
            {
                // A horizontal layer spans the whole section: for XMin 0, XMax 50 and elevation -3
                // this yields (0,-3) and (50,-3).
                PointXZ p1 = new PointXZ(designSection.XMin.Value.Value, layer.HorizontalElevation.Value.Value);
                PointXZ p2 = new PointXZ(designSection.XMax.Value.Value, layer.HorizontalElevation.Value.Value);
                if (!layerPoints.Contains(p1)) layerPoints.Add(p1);
                if (!layerPoints.Contains(p2)) layerPoints.Add(p2);
            }
            // If LayerPedefined
            else if (layer.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
            {
                // The last two stored points are left out; with two or fewer points the loop bound
                // is zero or negative and the result is empty.
                for (int e = 0; e < layer.Points.Count - 2; e++)
                {
                    PointXZ P1 = new PointXZ(layer.Points[e]);
                    if (!layerPoints.Contains(P1)) layerPoints.Add(P1);
                }
            }
            // If LayerDerived
            else if (layer.SoilLayerType == SoilLayerTypeEnum.LENS)
            {
                // Each lens point is copied into the result unless the list already contains it.
                for (int p = 0; p < layer.Points.Count; p++)
                {

                    if (!layerPoints.Contains(layer.Points[p]))
                        layerPoints.Add(new PointXZ(layer.Points[p]));
                }
                // Appending the first point again closes the lens outline, so its last edge back
                // to the start is also tested by GetIntersections; layer types not matched above
                // return an empty list.
                if (layerPoints.Count > 0)
                    layerPoints.Add(layer.Points[0]);

            }

            return layerPoints;
        }


        /// <summary>
        /// Returns the points for topline
        /// </summary>
        /// <param name="stage">current stage</param>
        /// <returns></returns>
        public static List<PointXZ> GetTopLinePoints(Stage stage)
        {
            // Concatenates the points of all top line parts in part order and adds a point only if
            // the list does not already contain it, so an endpoint shared by consecutive parts
            // appears once when the two compare equal.
            List<PointXZ> P1 = new List<PointXZ>();
            foreach (TopLinePart tlp in stage.TopLine.TopLineParts)
            {
                foreach (PointXZ p in tlp.Points)
                {
                    if (!P1.Contains(p))
                        P1.Add(p);
                }
            }

            return P1;
        }

        /// <summary>
        /// Returns the top line clipped to [XminIn, XmaxIn], with end points interpolated on the
        /// top line where a bound falls between stored points.
        /// </summary>
        public static List<PointXZ> GetPartialTopLinePoints(Stage stage, double XminIn, double XmaxIn)
        {
            #region primal controls

            double Xmin = (double)stage.Parent.XMin;
            double Xmax = (double)stage.Parent.XMax;

            // A range lying entirely outside the section's [XMin, XMax] returns null rather than
            // an empty list, so callers must test for null.
            if (XminIn >= Xmax || XmaxIn <= Xmin) return null;

            #endregion


            List<PointXZ> result = new List<PointXZ>();
            List<PointXZ> topPoints = GetTopLinePoints(stage);

            #region return complete topline

            // When the range covers the whole section, the unclipped list from GetTopLinePoints is
            // returned as is.
            if (XminIn <= Xmin && XmaxIn >= Xmax) return topPoints;

            #endregion


            #region determine the list of points of the top line that fall into the required area

            // iMin ends as the last index with X at or left of XminIn (0 if none), and iMax as the
            // first index with X at or right of XmaxIn (the last index if none); this search
            // treats the top line as ordered by increasing X.
            int iMin = 0;
            int iMax = topPoints.Count - 1;

            for (int i = 0; i < topPoints.Count; i++)
            {
                if (topPoints[i].X.Value.Value <= XminIn) iMin = i;
                if (topPoints[i].X.Value.Value >= XmaxIn) iMax = Math.Min(iMax, i);
            }

            #endregion

            #region determine first point

            // If no top line point lies at or before XminIn, the clip starts at the first stored
            // point; otherwise Z is interpolated on the segment from iMin to iMin + 1.
            if (iMin == 0 && topPoints[iMin].X.Value.Value > XminIn)
            {
                result.Add(topPoints[iMin]);
            }
            else
            {
                var resultFirstPoint = new PointXZ()
                {
                    X = new PhysicalLength(XminIn)
                };
                // Linear interpolation at XminIn: for points (0,10), (10,20) and XminIn 5, iMin is
                // 0 and Z = 10 + (20 - 10) * (5 - 0) / (10 - 0) = 15.
                resultFirstPoint.Z = new PhysicalLength(topPoints[iMin].Z.Value.Value + (topPoints[iMin + 1].Z.Value.Value -
                                                      topPoints[iMin].Z.Value.Value) * (XminIn - topPoints[iMin].X.Value.Value) /
                                     (topPoints[iMin + 1].X.Value.Value - topPoints[iMin].X.Value.Value));
                result.Add(resultFirstPoint);
            }

            #endregion

            #region determine central points

            // Add the top line points inside the required area
            if (iMax > iMin + 1)
            {
                // Only points strictly between iMin and iMax are copied, because the points at
                // those two indices are replaced by the interpolated end points.
                for (int ii = iMin + 1; ii < iMax; ii++)
                {
                    result.Add(topPoints[ii]);
                }
            }

            #endregion


            #region determine last point

            // Mirrors the first point: if the top line ends before XmaxIn, the last stored point
            // closes the clip, otherwise Z is interpolated from iMax - 1 to iMax. Adding a third
            // point (20,20) to the example with XmaxIn 15 gives iMax 2 and the result (5,15),
            // (10,20), (15,20).
            if (iMax == topPoints.Count - 1 && topPoints[iMax].X.Value.Value < XmaxIn)
            {
                result.Add(topPoints[iMax]);
            }
            else
            {
                var resultLastPoint = new PointXZ()
                {
                    X = new PhysicalLength(XmaxIn)
                };
                resultLastPoint.Z = new PhysicalLength(topPoints[iMax - 1].Z.Value.Value + (topPoints[iMax].Z.Value.Value -
                                                      topPoints[iMax - 1].Z.Value.Value) * (XmaxIn - topPoints[iMax - 1].X.Value.Value) /
                                     (topPoints[iMax].X.Value.Value -
                                      topPoints[iMax - 1].X.Value.Value));
                result.Add(resultLastPoint);
            }

            #endregion


            return result;
        }



        /// <summary>
        /// Builds the water line polyline for the stage from the water settings and the section's
        /// walls. The list is empty when filtration analysis is used, or when the water type is
        /// neither LINEAR nor CUSTOM.
        /// </summary>
        private static List<PointXZ> GetWaterPoints(Stage stage)
        {
            List<PointXZ> water = new List<PointXZ>();
            DesignSection section = stage.Parent;
            double Xmin = section.XMin.Value.Value, Xmax = section.XMax.Value.Value;

            Water w = stage.Water;
            Wall lw = section.WallLeft, rw = section.WallRight;
            // isward is true only when both walls exist and are enabled; only the LEFT and RIGHT
            // parts depend on it.
            bool isward = lw is not null && lw.IsEnabled && rw is not null && rw.IsEnabled;
            if (!w.UseFiltrationAnalysis)
            {
                switch (w.WaterType)
                {
                    case WaterTypeEnum.LINEAR:
                        // Each linear part adds a horizontal segment at its own elevation. Its
                        // endpoints are appended in part order, skipping any point the list
                        // already holds, so a vertex shared by adjoining parts is kept once.
                        foreach (WaterLinePart wlp in w.WaterLineParts)
                        {
                            PointXZ P1 = null, P2 = null;
                            switch (wlp.WaterLinePartType)
                            {
                                case WaterLinePartTypeEnum.LEFT:
                                    P1 = new PointXZ(Xmin, wlp.Elevation.Value.Value);
                                    if (isward)
                                    {
                                        P2 = new PointXZ(lw.X.Value.Value, wlp.Elevation.Value.Value);
                                    }
                                    else
                                    {
                                        // With at most one wall enabled, water stops at the left
                                        // wall if it is enabled, otherwise at the right wall, and
                                        // with no right wall at the section's right edge.
                                        if (lw is not null && lw.IsEnabled)
                                            P2 = new PointXZ(lw.X.Value.Value, wlp.Elevation.Value.Value);
                                        else if (rw is not null)
                                            P2 = new PointXZ(rw.X.Value.Value, wlp.Elevation.Value.Value);
                                        else P2 = new PointXZ(Xmax, wlp.Elevation.Value.Value);

                                    }

                                    break;

                                // The MIDDLE parts are placed only from the two walls' X values,
                                // spanning the gap between the walls or one half of it.
                                case WaterLinePartTypeEnum.MIDDLE:
                                    P1 = new PointXZ(lw.X.Value.Value, wlp.Elevation.Value.Value);
                                    P2 = new PointXZ(rw.X.Value.Value, wlp.Elevation.Value.Value);
                                    break;

                                case WaterLinePartTypeEnum.MIDDLE_LEFT:
                                    P1 = new PointXZ(lw.X.Value.Value, wlp.Elevation.Value.Value);
                                    // The half-way X is lw.X + (rw.X - lw.X) / 2: walls at 10 and
                                    // 30 put the split at 20, so MIDDLE_LEFT runs from 10 to 20
                                    // and MIDDLE_RIGHT from 20 to 30.
                                    P2 = new PointXZ(
                                        lw.X.Value.Value + (rw.X.Value.Value - lw.X.Value.Value) / 2,
                                        wlp.Elevation.Value.Value);
                                    break;

                                case WaterLinePartTypeEnum.MIDDLE_RIGHT:
                                    P1 = new PointXZ(
                                        lw.X.Value.Value + (rw.X.Value.Value - lw.X.Value.Value) / 2,
                                        wlp.Elevation.Value.Value);
                                    P2 = new PointXZ(rw.X.Value.Value, wlp.Elevation.Value.Value);
                                    break;

                                case WaterLinePartTypeEnum.RIGHT:
                                    P2 = new PointXZ(Xmax, wlp.Elevation.Value.Value);
                                    if (isward)
                                    {
                                        P1 = new PointXZ(rw.X.Value.Value, wlp.Elevation.Value.Value);
                                    }
                                    else
                                    {
                                        // Mirrors the LEFT fallback from the other side: the
                                        // segment starts at the enabled left wall, else at the
                                        // right wall, else at Xmin, and always ends at Xmax.
                                        if (lw is not null && lw.IsEnabled)
                                            P1 = new PointXZ(lw.X.Value.Value, wlp.Elevation.Value.Value);
                                        else if (rw is not null)
                                            P1 = new PointXZ(rw.X.Value.Value, wlp.Elevation.Value.Value);
                                        else P1 = new PointXZ(Xmin, wlp.Elevation.Value.Value);
                                    }

                                    break;
                            }

                            // P1 and P2 stay null only for part types not handled by the switch,
                            // which then add nothing.
                            if (P1 is not null && !water.Contains(P1))
                                water.Add(P1);
                            if (P2 is not null && !water.Contains(P2))
                                water.Add(P2);
                        }

                        break;


                    case (WaterTypeEnum.CUSTOM):
                        foreach (PointXZ p in w.WaterLinePoints)
                        {
                            // Custom points are copied in stored order with no duplicate check.
                            water.Add(new PointXZ(p));
                        }

                        break;
                }
            }


            return water;
        }


        #region Calculation Library

        /// <summary>
        /// Requires a non-null GenericCriticalSurface even for a circle, and reports a circle only
        /// when X, Z and Radius all hold values.
        /// </summary>
        public static bool IsCriticalSurfaceCircular(CriticalSurface surface)
        {
            if (surface.GenericCriticalSurface == null) return false;
            if (surface.X != null && surface.X.Value.HasValue &&
                surface.Z != null && surface.Z.Value.HasValue &&
                surface.Radius != null && surface.Radius.Value.HasValue)
                return true;
            return false;
        }


        /// <summary>
        /// Returns the list of points obtained by the intersection of the two layers boundaries
        /// </summary>
        /// <param name="firstLayer">first layer of soil</param>
        /// <param name="secondLayer">second layer of soil</param>
        /// <param name="designSection">current section</param>
        /// <returns>List of <see cref="PointXZ"/></returns>
        private static List<PointXZ> GetLayersIntersections(SoilLayer firstLayer, SoilLayer secondLayer,
            DesignSection designSection)
        {
            // GetIntersections bounds X only by the first list's segments, so the argument order
            // decides which layer's segment ranges filter the result.
            var layer1Points = GetLayerPoints(designSection, firstLayer);

            var layer2Points = GetLayerPoints(designSection, secondLayer);

            return GetIntersections(layer1Points, layer2Points);
        }

        /// <summary>
        /// Get intersection points between two list sorted by X
        /// </summary>
        /// <param name="firstList">first list</param>
        /// <param name="secondList">second list</param>
        /// <returns>List <see cref="PointXZ"/> with intersections</returns>
        private static List<PointXZ> GetIntersections(List<PointXZ> firstList, List<PointXZ> secondList)
        {
            List<PointXZ> returnList = new List<PointXZ>();
            // Every segment of the first list is tested against every segment of the second; a
            // list with fewer than two points has no segments, and the result is then empty.
            for (int i = 0; i < firstList.Count - 1; i++)
            {
                for (int j = 0; j < secondList.Count - 1; j++)
                {
                    PointXZ a1 = firstList[i];
                    PointXZ a2 = firstList[i + 1];

                    PointXZ b1 = secondList[j];
                    PointXZ b2 = secondList[j + 1];
                    PointXZ intersection = FormulasLibrary.FormulasLibrary.IntersectTwoLines(a1, a2, b1, b2);
                    if (intersection != null)
                    {
                        // The range test here only checks that the crossing's X lies within [a1.X,
                        // a2.X] of the first list's segment, which assumes that list runs left to
                        // right; this method applies no bound from the second segment's range.
                        if (intersection.X.Value.Value >= a1.X.Value.Value)
                        {
                            if (intersection.X.Value.Value <= a2.X.Value.Value)
                            {
                                // PointEqualityComparer keeps a crossing found on two adjacent
                                // segments at their shared vertex only once, when the comparer
                                // treats the two results as equal.
                                if (!returnList.Contains(intersection, new PointEqualityComparer()))
                                    returnList.Add(intersection);
                            }
                        }
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns one and only one point on the bottom border of the slice which is intersected by x
        /// </summary>
        /// <param name="x">value required (vertical intersection)</param>
        /// <param name="slices">list of slice <see cref="SliceProperties"/></param>
        /// <returns>A <see cref="PointXZ"/> of intersection or null</returns>
        private static PointXZ GetZOnBottomSliceByX(double x, List<SliceProperties> slices)
        {
            // Every slice whose base segment spans x is intersected, and each match overwrites
            // padd. Where x sits on the boundary between two slices the later slice in the list
            // wins, and null is returned when no slice spans x.
            PointXZ padd = null;
            foreach (SliceProperties slice in slices)
            {
                PointXZ a1 = new PointXZ(slice.X_Initial_CS.Value.Value, slice.Z_Initial_CS.Value.Value);
                PointXZ a2 = new PointXZ(slice.X_Final_CS.Value.Value, slice.Z_Final_CS.Value.Value);
                // The span test assumes each slice base runs from its initial point to its final
                // point with increasing X.
                if (a1.X.Value.Value <= x && a2.X.Value.Value >= x)
                {
                    PointXZ intersection = FormulasLibrary.FormulasLibrary.Intersect(a1, a2, x);
                    padd = intersection;
                }
            }

            return padd;
        }

        /// <summary>
        /// Returns the Z value of critical surface circle by x
        /// </summary>
        /// <param name="criticalSurface">current <see cref="CriticalSurface"/></param>
        /// <param name="x">required x</param>
        /// <returns></returns>
        public static double CalculateZonCriticalSurfaceByX(CriticalSurface criticalSurface, double x)
        {
            // A positive Radius selects the circle branch, which passes centre X, centre Z and
            // radius to GetZMinOnCircleByX. Otherwise the polyline is used, and 0 is returned when
            // none of its segments contains a point at x.
            double result = 0;
            // If circle
            if (criticalSurface.Radius != null && criticalSurface.Radius.Value.HasValue &&
                criticalSurface.Radius.Value.Value > 0)
                result = GetZMinOnCircleByX(criticalSurface.X.Value.Value, // Get the Z point ond critical surface circle
                    criticalSurface.Z.Value.Value,
                    criticalSurface.Radius.Value.Value, x);
            // If not circle are provided points
            else
            {
                // Segments are scanned in order and the first one whose vertical intersection at x
                // lies on it supplies Z, so when x hits a vertex shared by two segments the
                // earlier segment is used.
                for (int j = 0;
                     j < criticalSurface.GenericCriticalSurface.Count - 1;
                     j++)
                {
                    var p1 = new PointXZ(criticalSurface.GenericCriticalSurface[j]);
                    var p2 = new PointXZ(criticalSurface.GenericCriticalSurface[j + 1]);
                    if (FormulasLibrary.FormulasLibrary.OnSegment(p1, p2,
                            FormulasLibrary.FormulasLibrary.Intersect(p1, p2, x)))
                    {
                        result = (double)FormulasLibrary.FormulasLibrary.Intersect(p1, p2, x).Z;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a dictionary only of points on a perpendicular line by x value
        /// </summary>
        /// <param name="pointsList">list of points of the border of the layer</param>
        /// <returns></returns>
        public static Dictionary<double, List<PointXZ>> OrdinatePointsForCalculation(List<PointXZ> pointsList)
        {
            // Groups points by exact X equality into one list per distinct X, each list without
            // duplicates and sorted by Z from highest to lowest: (5,2), (5,8), (3,1) give 5 →
            // [(5,8), (5,2)] and 3 → [(3,1)].
            var dictionary = new Dictionary<double, List<PointXZ>>();
            List<double> added = new List<double>();
            foreach (var pointXz in pointsList)
            {
                // added mirrors the dictionary keys so each X is grouped once, at its first
                // occurrence; the inner scan over all points makes the method quadratic in the
                // list size.
                if (!added.Contains(pointXz.X.Value.Value))
                {
                    added.Add(pointXz.X.Value.Value);
                    dictionary.Add(pointXz.X.Value.Value, new List<PointXZ>());
                    foreach (var xz in pointsList)
                    {
                        if (xz.X.Value.Value == pointXz.X.Value.Value)
                        {
                            if (!dictionary[pointXz.X.Value.Value].Contains(xz))
                                dictionary[pointXz.X.Value.Value].Add(xz);
                        }
                    }

                    // OrderByDescending is a stable sort, so points with equal Z keep their input
                    // order and the highest point of each vertical comes first.
                    dictionary[pointXz.X.Value.Value] = dictionary[pointXz.X.Value.Value].OrderByDescending(p => p.Z.Value.Value).ToList();
                }
            }

            return dictionary;
        }

        #endregion

        #endregion
    }
}
