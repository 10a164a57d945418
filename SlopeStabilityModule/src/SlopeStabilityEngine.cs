/*
 * Generates candidate slip surfaces for a slope stability stage and screens computed results.
 * Circular candidates come from a fixed centre with a range of radii, from pairs of entry and exit
 * points on the ground line, or from a normalised grid of centres. Generic candidates are
 * polylines drawn at random inside boxes around user points. A circular candidate is kept only if
 * topLinePointsAreOverCriticalSurface finds its arc crossing the stage's top line with no top line
 * vertex below the arc; the grid method also keeps it inside the model's X and Z bounds. The
 * fixed-centre generator writes clamped MinR and MaxR back into the analysis property it receives.
 * Results are ordered by factor of safety through CriticalSurfaceComparer and filtered by
 * CheckIfCurrentCriticalSurfaceIsAdmittable.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaveVia;
using FormulasLibrary;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using SlopeStabilityModule.Engine;
using QuaveVia.PeldeRo_Utility;


namespace SlopeStabilityModule.Engine
{
    /// <summary>
    /// Every member is static, so the class acts as a set of helpers that take the stage and
    /// analysis property as arguments and keep no state of their own.
    /// </summary>
    public class SlopeStabilityEngine:ISlopeStabilityEngine
    {

        //metodo che restituisce un comparatore tra 2 risultati di superfici critiche
        public static int CriticalSurfaceComparer(SlopeStabilityResults result1, SlopeStabilityResults result2)
        {
            // Follows Comparison<T> rules and orders results by ascending FS. Sorting puts null FS
            // first, then FS objects without a number, then finite values in ascending order, with
            // NaN last. For example, FS values null, 1.3, NaN and 1.1 sort to null, 1.1, 1.3, NaN.
            try
            {
                // Two results with no FS object compare as equal.
                if (result1.FS == null && result2.FS == null)
                {
                    return 0;
                }

                // When exactly one FS object is null, the null side comes first.
                if (result1.FS == null || result2.FS == null)
                {
                    if (result1.FS == null)
                    {
                        return -1;
                    }

                    return 1;
                }

                // Both wrapped quantities lack a number, so they are equal. The case where only
                // one lacks a number falls through to the next check.
                if (!result1.FS.Value.HasValue)
                {
                    if (!result2.FS.Value.HasValue)
                    {
                        return 0;
                    }
                }

                // The side without a number comes first. Past this check both numbers are set, so
                // the .Value.Value reads below cannot fail on a missing value.
                if (!result1.FS.Value.HasValue || !result2.FS.Value.HasValue)
                {
                    if (!result1.FS.Value.HasValue)
                    {
                        return -1;
                    }

                    return 1;
                }

                // Two NaN factors compare as equal.
                if (double.IsNaN(result1.FS.Value.Value))
                {
                    if (double.IsNaN(result2.FS.Value.Value))
                    {
                        return 0;
                    }
                }

                // When exactly one factor is NaN, it is placed after the other. A NaN in result1
                // gives 1 and a NaN in result2 gives -1.
                if (double.IsNaN(result1.FS.Value.Value) || double.IsNaN(result2.FS.Value.Value))
                {
                    if (double.IsNaN(result2.FS.Value.Value))
                    {
                        return -1;
                    }

                    return 1;
                }
                
                // Plain numeric order, with infinities comparing normally. For example, 1.1
                // against 1.3 gives -1.
                if (result1.FS.Value.Value < result2.FS.Value.Value)
                {
                    return -1;
                }

                if (result1.FS.Value.Value > result2.FS.Value.Value)
                {
                    return 1;
                }

                return 0;
            }
            catch (Exception)
            {
                // Any exception, such as a null result object dereferenced above, makes the pair
                // compare as equal instead of aborting the sort.
                return 0;
            }
             
        }

        //metodo per controllare se una nuova critical surface è migliore di una superficie precedente      
        public static bool CheckIfCurrentCriticalSurfaceIsAdmittable(Stage stage, SlopeStabilityResults criticalSurface)
        {
            // Returns true only when the result passes every filter below, in order. The null and
            // missing-value checks come first so the later .Value.Value reads on FS and Lambda
            // cannot fail.
            if (criticalSurface == null)
            {
                return false;
            }

            if (criticalSurface.Lambda == null || !criticalSurface.Lambda.Value.HasValue || criticalSurface.FS == null ||
                !criticalSurface.FS.Value.HasValue)
            {
                return false;
            }

            // Only under GEOMETRIC_CONSTRAINT does a surface crossing the wall get rejected; with
            // other wall contribution types this test is skipped.
            if (stage.SlopeStabilityAnalysisProperty.WallContributions == SlopeStabilityWallContributionTypeEnum.GEOMETRIC_CONSTRAINT && PeldeRo_Formulas.CheckIntersectionBetweenWallAndCriticalSurface(stage, criticalSurface))
            {
                return false;
            }
            // A result that used exactly the configured maximum number of iterations is rejected.
            // The maximum is truncated to int, so a maximum of 50.7 compares against 50.
            if (criticalSurface.IterationsNumber == (int)stage.SlopeStabilityAnalysisProperty.MaxIterationsNumber.Value.Value)
            {
                return false;
            }
                
            // The final gate requires finite FS and Lambda, at least two slices and a strictly
            // positive FS. FS 1.25 with Lambda 0.3 and 12 slices passes, while FS 0 or a single
            // slice fails.
            if (!Double.IsNaN(criticalSurface.FS.Value.Value) && !Double.IsInfinity(criticalSurface.FS.Value.Value))
            {
                if (!Double.IsNaN(criticalSurface.Lambda.Value.Value) && !Double.IsInfinity(criticalSurface.Lambda.Value.Value))
                {
                    if (criticalSurface.SlicePropertiesList.Count > 1)
                    {
                        if ((criticalSurface.FS.Value.Value > 0))
                        {
                            return true;
                        }
                    }
                }
            }
                return false;
        }

        //metodo per inserire all'interno di una lista le potenziali superfici circolari a partire da un cerchio concentrico
        public static List<CriticalSurface> CreateCircularCriticalSurfaceListFromCircle(
            SlopeStabilityAnalysisProperty slopeProperty, Stage stage)
        {
            // Every candidate here shares the centre (X, Z) from the property and differs only in
            // radius.
            List<CriticalSurface> listOfCriticalSurfaces = new List<CriticalSurface>();

            //declaring variables used to move on circumferences
            double dR;  //delta radius
            double dA;  //delta angle
            double r; // radius

            // Clamping happens only when more than one radius is requested. With RadiusNumber of 1
            // or less, MinR and MaxR are used as entered.
            if (slopeProperty.RadiusNumber.Value.Value - 1 > 0)
            {
                // The admitted radius is the farther horizontal distance from the centre to a
                // model side, capped by the depth down to ZMin. With X=10, Z=20, XMin=0, XMax=30
                // and ZMin=0 this is min(max(10, 20), 20) = 20.
                double maxRadiusAdmitted = Math.Min(Math.Max(slopeProperty.X.Value.Value - stage.Parent.XMin.Value.Value, stage.Parent.XMax.Value.Value - slopeProperty.X.Value.Value), slopeProperty.Z.Value.Value - stage.Parent.ZMin);
                if (maxRadiusAdmitted < slopeProperty.MaxR.Value.Value)
                {
                    // This assignment changes slopeProperty itself, so the clamped MaxR stays
                    // visible to the caller after the method returns.
                    slopeProperty.MaxR = new PhysicalLength(maxRadiusAdmitted);
                }

                if (slopeProperty.MinR.Value.Value > maxRadiusAdmitted)
                {
                    // When MinR exceeds the admitted radius, the range collapses onto the already
                    // clamped MaxR, leaving a single radius.
                    slopeProperty.MinR = slopeProperty.MaxR;
                }

                // A circle smaller than the centre's distance to the nearest top line point cannot
                // reach the ground line, so MinR is raised to at least that distance. This can
                // push MinR above MaxR.
                var minimumInternalRadius = CalculateMinimumDistanceFromTopLine((double)slopeProperty.X, (double)slopeProperty.Z, stage);

                if (minimumInternalRadius > (double)slopeProperty.MinR)
                {
                    slopeProperty.MinR = new PhysicalLength(minimumInternalRadius);
                }
            }

            dR = 0;
            // With MinR 5, MaxR 15 and RadiusNumber 5, dR is 2.5 and the radii are 5, 7.5, 10,
            // 12.5 and 15. When MaxR is not above MinR, dR stays 0 and only MinR is tried.
            if (slopeProperty.MaxR.Value.Value > slopeProperty.MinR.Value.Value)
            {
                if (slopeProperty.RadiusNumber.Value.Value - 1 > 0)
                {
                    dR = Math.Abs(slopeProperty.MaxR.Value.Value-slopeProperty.MinR.Value.Value)/(slopeProperty.RadiusNumber.Value.Value - 1);
                }
                else
                {
                    // With RadiusNumber of 1 or less, the step spans the whole range. The loop
                    // still stops after the first radius, because dA then reaches RadiusNumber.
                    dR = Math.Abs(slopeProperty.MaxR.Value.Value - slopeProperty.MinR.Value.Value);
           
                }

            }

            dA = 0;

            r = slopeProperty.MinR.Value.Value;
            // The do-while guarantees that MinR is always tried. In the example above, the loop
            // ends after r = 15, since r is no longer below MaxR and dA has reached 5.
            do
            {
                r = slopeProperty.MinR.Value.Value + dR * dA;
                    var criticalSurface = new CriticalSurface((double)slopeProperty.X, (double)slopeProperty.Z, r, new List<PointXZ>(), 0, null, null);
                dA++;
                // A radius beyond MaxR is skipped; this happens when MinR was raised above MaxR
                // earlier.
                if (r <= slopeProperty.MaxR.Value.Value)
                {
                    // Circles that miss the ground line or rise above a top line vertex inside
                    // their span are dropped.
                    if (topLinePointsAreOverCriticalSurface((double)slopeProperty.X,(double)slopeProperty.Z,r,stage.TopLine))
                    {
                        listOfCriticalSurfaces.Add(criticalSurface);
                    }
                }
            } while (r < slopeProperty.MaxR.Value.Value && dA < slopeProperty.RadiusNumber.Value.Value);

            return listOfCriticalSurfaces;
        }

        //controlla se le superfici circolari prelevate dal preset non superano la linea del top line (per ottimizzarne il calcolo selezionando una serie di punti e non tutti)
        public static bool topLinePointsAreOverCriticalSurface(double xc, double zc, double r, TopLine topLine, double left = -1e30, double right = 1e30)
        {
            // The ±1e30 defaults act as a flag. When both are left unset, the horizontal span to
            // check is derived from where the circle cuts the top line. When the caller supplies
            // the span, as the interval generator does, the intersection search is skipped.
            if (left == -1e30 && right == 1e30)
            {
                //trova le intersezioni delle linee con la circonferenza
                var intersectionPoints = new List<PointXZ>();
                foreach (TopLinePart topLinePart in topLine.TopLineParts)
                {
                    for (int i = 0; i < topLinePart.Points.Count - 1; i++)
                    {
                        // Repeated consecutive points are skipped so no zero-length segment
                        // reaches the circle-segment intersection.
                        if (!topLinePart.Points[i].Equals(topLinePart.Points[i + 1]))
                        {
                            intersectionPoints.AddRange(PeldeRo_Utility.GetIntersectionPoints_Circle_TL(topLinePart.Points[i],
                                topLinePart.Points[i + 1], xc, zc, r));
                        }
                    }
                }
                // No crossing means the circle misses the ground line. More than three crossings
                // is rejected outright.
                if (intersectionPoints.Count == 0 || intersectionPoints.Count > 3)
                    return false;
                // For an odd number of crossings, junctions between consecutive top line parts
                // that share an X coordinate at one of their ends are treated as vertical walls.
                // The circle's crossing with such a wall is then looked for.
                if (intersectionPoints.Count == 1 || intersectionPoints.Count == 3)
                {
                    PointXZ intersectionPoint = null;
                    for (int j = 0; j < topLine.TopLineParts.Count - 1; j++)
                    {
                        // The four branches cover which ends coincide in X: last with first, last
                        // with last, first with first, and first with last. The wall runs between
                        // the matching ends, and GetZOnCircleByX supplies the lower arc height at
                        // that X.
                        if (topLine.TopLineParts[j].Points[topLine.TopLineParts[j].Points.Count - 1].X.Value.Value ==
                            topLine.TopLineParts[j + 1].Points[0].X.Value.Value)
                        {
                            intersectionPoint = PeldeRo_Utility.GetIntersectionPoint_Circle_Wall(
                                topLine.TopLineParts[j].Points[topLine.TopLineParts[j].Points.Count - 1].X.Value.Value,
                                GetZOnCircleByX(xc, zc, r, topLine.TopLineParts[j].Points[topLine.TopLineParts[j].Points.Count - 1]),
                                topLine.TopLineParts[j].Points[topLine.TopLineParts[j].Points.Count - 1].Z.Value.Value,
                                topLine.TopLineParts[j + 1].Points[0].Z.Value.Value);
                        }
                        else if (topLine.TopLineParts[j].Points[topLine.TopLineParts[j].Points.Count - 1].X.Value.Value ==
                                topLine.TopLineParts[j + 1].Points[topLine.TopLineParts[j + 1].Points.Count - 1].X.Value.Value)
                        {
                            intersectionPoint = PeldeRo_Utility.GetIntersectionPoint_Circle_Wall(
                                topLine.TopLineParts[j].Points[topLine.TopLineParts[j].Points.Count - 1].X.Value.Value,
                                GetZOnCircleByX(xc, zc, r, topLine.TopLineParts[j].Points[topLine.TopLineParts[j].Points.Count - 1]),
                                topLine.TopLineParts[j].Points[topLine.TopLineParts[j].Points.Count - 1].Z.Value.Value,
                                topLine.TopLineParts[j + 1].Points[topLine.TopLineParts[j + 1].Points.Count - 1].Z.Value.Value);
                        }
                        else if (topLine.TopLineParts[j].Points[0].X.Value.Value ==
                                topLine.TopLineParts[j + 1].Points[0].X.Value.Value)
                        {
                            intersectionPoint = PeldeRo_Utility.GetIntersectionPoint_Circle_Wall(
                                topLine.TopLineParts[j].Points[0].X.Value.Value,
                                GetZOnCircleByX(xc, zc, r, topLine.TopLineParts[j].Points[0]),
                                topLine.TopLineParts[j].Points[0].Z.Value.Value,
                                topLine.TopLineParts[j + 1].Points[0].Z.Value.Value);
                        }
                        else if (topLine.TopLineParts[j].Points[0].X.Value.Value ==
                                topLine.TopLineParts[j + 1].Points[topLine.TopLineParts[j + 1].Points.Count - 1].X.Value.Value)
                        {
                            intersectionPoint = PeldeRo_Utility.GetIntersectionPoint_Circle_Wall(
                                topLine.TopLineParts[j].Points[0].X.Value.Value,
                                GetZOnCircleByX(xc,zc,r,topLine.TopLineParts[j].Points[0]),
                                topLine.TopLineParts[j].Points[0].Z.Value.Value,
                                topLine.TopLineParts[j + 1].Points[topLine.TopLineParts[j + 1].Points.Count - 1].Z.Value.Value);
                        }

                        // A wall crossing found is appended. Otherwise, with three or more points,
                        // the list is sorted by PointComparer and trimmed to two by dropping from
                        // whichever end has the lower Z. For example, sorted Z values 8, 5, 2 lose
                        // the 2, leaving 8 and 5.
                        if (intersectionPoint != null)
                        {
                            intersectionPoints.Add(intersectionPoint);
                        }
                        else if(intersectionPoints.Count >= 3)
                        {
                            intersectionPoints.Sort(PeldeRo_Utility.PointComparer);
                            if (intersectionPoints[0].Z.Value > intersectionPoints[intersectionPoints.Count - 1].Z.Value)
                            {
                                intersectionPoints.RemoveAt(intersectionPoints.Count - 1);
                                if (intersectionPoints.Count == 3)
                                    intersectionPoints.RemoveAt(intersectionPoints.Count - 1);
                            }
                            else
                            {
                                intersectionPoints.RemoveAt(0);
                                if (intersectionPoints.Count == 3)
                                    intersectionPoints.RemoveAt(0);

                            }
                        }
                        else
                        {
                            // A single crossing with no wall crossing to pair it with means the
                            // circle is rejected.
                            return false;
                        }
                    }
                }

                // At least two crossings are needed to bound the span of the arc.
                if (intersectionPoints.Count < 2)
                    return false;
                // The span runs between the first two crossings, whatever their order in X.
                left = Math.Min(intersectionPoints[0].X.Value.Value, intersectionPoints[1].X.Value.Value);
                right = Math.Max(intersectionPoints[0].X.Value.Value, intersectionPoints[1].X.Value.Value);
            }
            //se i punti sono nell'intervallo controlla che la circonferenza non sia sopra la topline
            foreach (TopLinePart topLinePart in topLine.TopLineParts)
            {
                // Only vertices strictly inside the span are tested. A vertex lying below the
                // lower arc means the arc rises above ground there. With centre (0, 10) and r 5,
                // vertex (3, 7) passes because the arc is at 6, while vertex (3, 5) fails.
                foreach (PointXZ point in topLinePart.Points)
                {
                    if (point.X.Value.Value > left && point.X.Value.Value < right)
                    {
                        if (GetZOnCircleByX(xc, zc, r, point) > point.Z.Value.Value)
                        {
                            return false;
                        }

                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the lower semicircle height at the point's X. For example, xc 0, zc 10, r 5 and
        /// X 3 give 10 − 4 = 6. Outside [xc − r, xc + r] it returns point.Z − r, which lies below
        /// the point, so the caller's comparison never fails for that point.
        /// </summary>
        public static double GetZOnCircleByX(double xc, double zc, double r, PointXZ point)
        {
            var minX = xc - r;
            var maxX = xc + r;

            if (point.X.Value.Value < minX || point.X.Value.Value > maxX)
            {
                return point.Z.Value.Value - r;
            }

            return zc - Math.Sqrt(r * r - Math.Pow(point.X.Value.Value - xc, 2));
        }
        //metodo per inserire all'interno di una lista le potenziali superfici circonferenziali a partire da valori di raggio intervallati
       public static List<CriticalSurface> CreateCircularCriticalSurfaceListFromInterval(
            SlopeStabilityAnalysisProperty slopeProperty, Stage stage)
        {
            // Each candidate circle passes through one entry point on the left interval and one
            // exit point on the right interval, both placed on the ground line.
            List<CriticalSurface> listOfCriticalSurfaces = new List<CriticalSurface>();

            //declaring variables used to move on circumferences
            List<PhysicalLength> leftXs = new List<PhysicalLength>();
            List<PhysicalLength> rightXs = new List<PhysicalLength>();

            double tempX;
            double dX;  //delta X
            double dY;
            int i;
            double deltaRadius;
            double R;


            // With start 0, end 10 and StartIntervalNumber 4, dX is 2.5 and leftXs becomes 0, 2.5,
            // 5, 7.5, 10, because the end is appended explicitly after the loop. dY is likewise
            // the horizontal spacing on the right interval, despite its name.
            dX = Math.Abs((double)slopeProperty.XStartIntervalLeft - (double)slopeProperty.XEndIntervalLeft) / (double)slopeProperty.StartIntervalNumber;
            dY = Math.Abs((double)slopeProperty.XStartIntervalRight - (double)slopeProperty.XEndIntervalRight) / (double)slopeProperty.EndIntervalNumber;

            tempX = (double)slopeProperty.XStartIntervalLeft;
            for (i = 0; i < (double)slopeProperty.StartIntervalNumber; i++)
            {
                leftXs.Add(new PhysicalLength(tempX));
                tempX = tempX + dX;
            }
            leftXs.Add(slopeProperty.XEndIntervalLeft);

            tempX = (double)slopeProperty.XStartIntervalRight;

            for (i = 0; i < (double)slopeProperty.EndIntervalNumber; i++)
            {
                rightXs.Add(new PhysicalLength(tempX));
                tempX = tempX + dY;
            }

            rightXs.Add(slopeProperty.XEndIntervalRight);


            // deltaRadius holds MaxRadius and is the upper bound for every radius generated below.
            R = 0;
            deltaRadius = (double)slopeProperty.MaxRadius;

            if (leftXs.Count > 0 && rightXs.Count > 0)      //calcola a partire dai valori dell'intervallo x limiti centri lungo due rette
            {
                // kk numbers each left/right pair that produced radii. Every surface built from
                // that pair carries the same kk.
                int kk = 0;
                foreach (var leftX in leftXs)
                {
                    foreach (var rightX in rightXs)
                    {
                        // The ground heights at both X values define the chord from (leftX, y1) to
                        // (rightX, y2) that every circle of this pair passes through.
                        var y1 = PeldeRo_Utility.GetZOnTopLineByX(stage.TopLine, leftX.Value.Value);
                        var y2 = PeldeRo_Utility.GetZOnTopLineByX(stage.TopLine, rightX.Value.Value);

                        var max = Math.Max(y1, y2);   //quota di riferimento per creare le superfici circolari
                        // As named, dx holds the vertical difference and dz the horizontal one.
                        // (x, z) is the chord midpoint.
                        var dx = y1 - y2;
                        var dz = leftX.Value.Value - rightX.Value.Value;
                        var x = (leftX.Value.Value + rightX.Value.Value) / 2;
                        var z = (y1 + y2) / 2;
                        var ledge1 = new PointXZ(leftX.Value.Value, y1);
                        var ledge2 = new PointXZ(rightX.Value.Value, y2);
                        PointXZ critic = new PointXZ(x, z);

                        // dist2Points is half the chord length.
                        var dist2Points = (double)FormulasLibrary.FormulasLibrary.CalculateDistanceFrom2Points(ledge1, critic);

                        // R is the smallest radius tried for the pair. With leftX 0, y1 10, rightX
                        // 8 and y2 4, dx is 6 and dz is −8, so R = (64 + 36) / 16 = 6.25 against a
                        // half chord of 5. Equal left and right X gives an infinite or NaN R,
                        // which the next test rejects.
                        R = (dz * dz + dx * dx) / 2 / Math.Abs(dz);         

                        // Pairs whose smallest radius already exceeds MaxRadius produce no
                        // candidates.
                        if (R <= deltaRadius)
                        {
                            List<double> radii = new List<double>();
                            var diffRadii = Math.Abs(deltaRadius - R);
                            double newRadius;
                            // Radii run from R to MaxRadius in IntervalRadiusNumber equal steps,
                            // with MaxRadius appended. R 6.25, MaxRadius 10 and 3 steps give 6.25,
                            // 7.5, 8.75, 10.
                            double dRRadii = diffRadii / (double)slopeProperty.IntervalRadiusNumber;
                            newRadius = R;
                            for (int radiusIndex = 0; radiusIndex < (double)slopeProperty.IntervalRadiusNumber; radiusIndex++)
                            {
                                radii.Add(newRadius);
                                newRadius = newRadius + dRRadii;
                            }
                            radii.Add(deltaRadius);
                                // The angle is the chord direction from the left end to the
                                // midpoint; in the example above it is atan2(−3, 4).
                                var angleInPhysicalValue = new PhysicalAngle(Math.Atan2((double)critic.Z - (double)ledge1.Z, (double)critic.X - (double)ledge1.X));
                            {
                                foreach (var radius in radii)
                                {
                                    // cR is the distance from the chord midpoint to the centre
                                    // along the chord's perpendicular. For radius 6.25, cR is
                                    // 3.75; with sin −0.6 and cos 0.8 the centre is (6.25, 10),
                                    // which lies 6.25 from both (0, 10) and (8, 4). Larger radii
                                    // push the centre further along the same line.
                                    double cR = Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(dist2Points, 2));
                                    double cX = x - cR * Math.Sin(angleInPhysicalValue.Value.Value);
                                    double cZ = z + cR * Math.Cos(angleInPhysicalValue.Value.Value);
                                    // A centre computed a hair below the higher chord end, within
                                    // Vertical_Tolerance, is placed level with it.
                                    if (cZ < max && max - cZ < PelderoConstants.Vertical_Tolerance)
                                    {
                                        cZ = max;
                                    }

                                    CriticalSurface circularSurface =
                                        new CriticalSurface(cX, cZ, radius, new List<PointXZ>(), kk, ledge1, ledge2);
                                    // The chord ends are passed as the span, so the intersection
                                    // search is skipped and only vertices strictly between leftX
                                    // and rightX are tested against the arc.
                                    if (topLinePointsAreOverCriticalSurface(cX,cZ,radius,stage.TopLine,leftX.Value.Value,rightX.Value.Value))
                                    {
                                          
                                         listOfCriticalSurfaces.Add(circularSurface); 
                                    }
                                }
                            }
                            // kk advances only for pairs that produced radii, so numbers stay
                            // consecutive across the kept pairs.
                            kk++;
                        }
                    }
                }
            }

            return listOfCriticalSurfaces;

        }
        //metodo privato per calcolare le intersezioni di una circonferenza con rispettivo centro e raggio con tutte le retta della topline
        private static List<PointXZ> CalculateIntersectionCircularCriticalSurfaceTopLine(Stage stage, CriticalSurface criticalSurface)
        {
            // Collects every crossing between the surface and the top line. Parts with two or
            // fewer points contribute only their first segment, while longer parts are walked
            // segment by segment. IsCriticalSurfaceCircular selects the circle routine or the
            // routine for a polyline surface.
            List<PointXZ> intersectionPointsList = new List<PointXZ>();
            foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
            {
                if (topLinePart.Points.Count<=2)
                {
                    if (PeldeRo_Utility.IsCriticalSurfaceCircular(criticalSurface))
                    {
                        intersectionPointsList.AddRange(PeldeRo_Utility.GetIntersectionPoints_Circle_TL(topLinePart.Points[0],
                            topLinePart.Points[1], criticalSurface.X.Value.Value, criticalSurface.Z.Value.Value, criticalSurface.Radius.Value.Value));
                    }
                    else
                    {
                        intersectionPointsList.AddRange(PeldeRo_Utility.GetIntersectionPoints_GeneralSurface_TL(topLinePart.Points[0],
                            topLinePart.Points[1], criticalSurface.GenericCriticalSurface));
                    }
                }
                else
                {
                    for (var i = 0; i < topLinePart.Points.Count - 1; i++)
                    {
                        if (PeldeRo_Utility.IsCriticalSurfaceCircular(criticalSurface))
                        {
                            intersectionPointsList.AddRange(PeldeRo_Utility.GetIntersectionPoints_Circle_TL(topLinePart.Points[i],
                                topLinePart.Points[i + 1], criticalSurface.X.Value.Value, criticalSurface.Z.Value.Value, criticalSurface.Radius.Value.Value));
                        }
                        else
                        {
                            intersectionPointsList.AddRange(PeldeRo_Utility.GetIntersectionPoints_GeneralSurface_TL(topLinePart.Points[i],
                                topLinePart.Points[i + 1], criticalSurface.GenericCriticalSurface));
                        }
                    }
                }
            }

            return intersectionPointsList;
        }
        
        //metodo per trovare il minimo raggio inferiore interno al top line date x,z in coordinate topLine
        static double CalculateMinimumDistanceFromTopLine(double xc, double zc, Stage stage)
        {
            // Returns the shortest distance from the centre to any top line segment. It starts at
            // double.MaxValue, which is what is returned if the top line has no segments.
            double minimumDistance = double.MaxValue;
            PointXZ center = new PointXZ(xc, zc);

            foreach (var topLinePart in stage.TopLine.TopLineParts)
            {
                for (int pointI = 0; pointI < topLinePart.Points.Count - 1; pointI++)
                {
                    PointXZ directionVector = topLinePart.Points[pointI + 1] - topLinePart.Points[pointI];
                    // Rotating the segment direction (dX, dZ) to (dZ, −dX) gives a line through
                    // the centre perpendicular to the segment. Its intersection with the segment
                    // is the foot of the perpendicular.
                    PointXZ pointSecondPerpendicularLine = center + new PointXZ(directionVector.Z, -directionVector.X);
                    PointXZ intersectionPoint = PeldeRo_Utility.GetP1P2InternalIntersectionPoint(topLinePart.Points[pointI],
                        topLinePart.Points[pointI + 1],
                        center, pointSecondPerpendicularLine);
                    // A returned point without X means there is no internal intersection, so the
                    // nearer segment endpoint is used instead. With centre (0, 10), segment (−5,
                    // 0)–(5, 0) gives foot (0, 0) at distance 10, while segment (2, 0)–(6, 0)
                    // gives √104 from its first endpoint.
                    if (intersectionPoint.X != null)
                    {
                        double distanceFromTopLine = (intersectionPoint - center).getR();
                        if (distanceFromTopLine < minimumDistance)
                        {
                            minimumDistance = distanceFromTopLine;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            double distanceFromTopLine = (topLinePart.Points[pointI + i] - center).getR();
                            if (distanceFromTopLine < minimumDistance)
                            {
                                minimumDistance = distanceFromTopLine;
                            }
                        }
                    }
                }
            }

            return minimumDistance;
        }
        
        //metodo per inserire all'interno di una lista le potenziali superfici circolari a partire da una griglia di centri
        public static List<CriticalSurface> CreateCircularCriticalSurfaceListFromGridOfCenters(
            SlopeStabilityAnalysisProperty slopeProperty, Stage stage)
        {
            List<CriticalSurface> listOfCriticalSurfaces = new List<CriticalSurface>();
            List<PhysicalLength> listOfXPhysicalValues = new List<PhysicalLength>();
            List<PhysicalLength> listOfZPhysicalValues = new List<PhysicalLength>();
            // Normalised coordinates run from −1 to 1 in GridDensity values; a density of 3 gives
            // −1, 0, 1. With a density of 1, max is 0, so 2·0/0 is NaN, nothing is added and the
            // method returns an empty list.
            double max = (double)slopeProperty.GridDensity - 1;
            double counter = 0;
            double x = -1;
            double y = -1;

            do
            {
                // The do-while ends at the first value above 1, which is never stored.
                x = -1 + 2 * counter / max;
                counter++;

                if (x <= 1)
                {
                    listOfXPhysicalValues.Add(new PhysicalLength(x));
                }
            } while (x <= 1);

            // Z uses the same density and the same normalised values as X.
            counter = 0;
            y = -1;
            do
            {
                y = -1 + 2 * counter / max;
                counter++;

                if (y <= 1)
                {
                    listOfZPhysicalValues.Add(new PhysicalLength(y));
                }
            } while (y <= 1);


            //declaring variables used to move on circumferences
            double R = 0;
            double deltaRadius = 0;
            double deltaZ = 0;
            List<PointXZ> offsetTopLinePoints = new List<PointXZ>();
            double radius;
            double RCounter = 0;


            //define the points from physical parameters

            if (listOfXPhysicalValues.Count > 0 && listOfZPhysicalValues.Count > 0)
            {

                // The offset top line points are computed once from DminForMinRadiusGrid and serve
                // every grid centre.
                offsetTopLinePoints = PeldeRo_Utility.CalculateTopLineOffsetPoints(offsetTopLinePoints,
                    stage.TopLine.TopLineParts,(double)slopeProperty.DminForMinRadiusGrid);

                int kk = 0;
                foreach (var physicValueXAxis in listOfXPhysicalValues)
                {
                    foreach (var physicValueZAxis in listOfZPhysicalValues)
                    {
                        // The normalised pair is mapped to real centre coordinates through the
                        // property's grid; despite their names, these two variables hold the
                        // centre's X and Z.
                        var angleCriticalCenterToXAxis = PeldeRo_Utility.ConvertFromRToX((double)physicValueXAxis,
                            (double)physicValueZAxis, slopeProperty);
                        var angleCriticalCenterToZAxis = PeldeRo_Utility.ConvertFromSToZ((double)physicValueXAxis,
                            (double)physicValueZAxis, slopeProperty);

                        // The largest radius puts the circle's bottom at ZminForMaxRadiusGrid. For
                        // example, a centre at Z 30 with a limit of 12 gives 18.
                        var minimumHeightCenterCriticalSurface = angleCriticalCenterToZAxis - (double)slopeProperty.ZminForMaxRadiusGrid;
                        //se minore di dz trova quale è il centro minimo in z affinchè non si intersechino i confini
                        deltaZ = minimumHeightCenterCriticalSurface;
                        // deltaZ starts at the largest radius and is lowered by each offset
                        // segment, so it ends as the smallest distance to the offset top line.
                        // This distance is used as the minimum radius.
                        for (int pointI = 0; pointI < offsetTopLinePoints.Count - 1; pointI++)
                        {
                            PointXZ topLinePointOne = offsetTopLinePoints[pointI];
                            PointXZ topLinePointTwo = offsetTopLinePoints[pointI + 1];
                            PointXZ circleCenter = new PointXZ(angleCriticalCenterToXAxis, angleCriticalCenterToZAxis);


                            double vectorProduct = PeldeRo_Utility.CalculateVectorProduct(circleCenter, topLinePointOne,
                                topLinePointTwo);
                            double secondVectNorm = PeldeRo_Utility.CalculateVectorNorm(topLinePointOne, topLinePointTwo);
                            // The cross product divided by the segment length gives the centre's
                            // signed perpendicular height above the segment line.
                            double heightTopLineCenter = vectorProduct / secondVectNorm;
                            double distanceCircleCenterFromPoint1 = (double)FormulasLibrary.FormulasLibrary.CalculateDistanceFrom2Points(topLinePointOne, circleCenter);
                            double distanceCircleCenterFromPoint2 = (double)FormulasLibrary.FormulasLibrary.CalculateDistanceFrom2Points(topLinePointTwo, circleCenter);

                            var minDistanceFromGeometry = Math.Min(distanceCircleCenterFromPoint1, distanceCircleCenterFromPoint2);
                            var angleBetweenGeometryAndVerticalLine = Math.Atan2(secondVectNorm, heightTopLineCenter);

                            // Depending on this angle test, either the nearer endpoint distance or
                            // the perpendicular height bounds deltaZ; in both cases deltaZ only
                            // decreases.
                            if (Math.Asin(vectorProduct / distanceCircleCenterFromPoint1 / distanceCircleCenterFromPoint2) < angleBetweenGeometryAndVerticalLine)
                            {
                                if (deltaZ > minDistanceFromGeometry)
                                    deltaZ = minDistanceFromGeometry;
                            }
                            else
                            {
                                if (deltaZ > heightTopLineCenter)
                                    deltaZ = heightTopLineCenter;
                            }
                        }


                        // Radii run from this minimum to the largest radius in RadiusNumberGrid
                        // values. A minimum of 4, a maximum of 10 and 4 values give a step of 2
                        // and radii 4, 6, 8, 10.
                        radius = deltaZ;  //radius max per il raggio minimo 
                        if (radius <= minimumHeightCenterCriticalSurface)
                        {
                            //ciclo che per ogni circonferenza riempie con un certo numero di raggi intermedi
                            List<double> radiusValues = new List<double>();
                            deltaRadius = (minimumHeightCenterCriticalSurface - radius) / ((double)slopeProperty.RadiusNumberGrid - 1);

                            RCounter = 0;

                            // The loop stops once R reaches the largest radius; any value beyond
                            // it is not stored.
                            do
                            {
                                R = radius + deltaRadius * RCounter;
                                RCounter++;

                                if (R <= minimumHeightCenterCriticalSurface)
                                {
                                    radiusValues.Add(R);
                                }
                            } while (R < minimumHeightCenterCriticalSurface);

                            foreach (var radiusV in radiusValues)
                            {
                                CriticalSurface circularSurface =
                                    new CriticalSurface(angleCriticalCenterToXAxis, angleCriticalCenterToZAxis, radiusV, new List<PointXZ>(), kk,
                                        null, null);
                                // The circle's whole bounding box must stay inside the model:
                                // bottom at or above ZMin, left at or beyond XMin, and right at or
                                // within XMax. Only then is the top line test run, with the span
                                // derived from the crossings.
                                if ((angleCriticalCenterToZAxis - radiusV) >= (double)stage.Parent.ZMin)
                                {
                                    if ((angleCriticalCenterToXAxis - radiusV) >= (double)stage.Parent.XMin)
                                    {
                                        if ((angleCriticalCenterToXAxis + radiusV) <= (double)stage.Parent.XMax && topLinePointsAreOverCriticalSurface(angleCriticalCenterToXAxis,angleCriticalCenterToZAxis,radiusV,stage.TopLine))
                                        {
                                            listOfCriticalSurfaces.Add(circularSurface);
                                        }
                                    }
                                }
                            }
                        }
                        // kk advances for every grid centre, even one with no surviving candidate,
                        // so it identifies the centre's position in the grid.
                        kk++;
                    }
                }
            }

            return listOfCriticalSurfaces;
        }
        //*******************************METODI GENERAZIONE CRITICAL SURFACES GENERICHE*****************************//
        private static void PrintListSurface(List<CriticalSurface> surfaces, string filePath)
        {
            // Appends one "X; Z; Radius" line per surface to filePath under a fixed debug folder.
            // Nothing is written for an empty list.
            if (surfaces.Count > 0)
            {
                foreach (CriticalSurface criticalSurface in surfaces)
                {
                    File.AppendAllText(Path.Combine("C:\\ProgramData\\ParatiePlus\\14\\DebugVSP", filePath),
                        criticalSurface.X.Value.Value + "; " + criticalSurface.Z.Value.Value + "; " +
                        criticalSurface.Radius.Value.Value + "\n");
                }
            }
        }

        //consente di capire che le superfici critiche generate dalle polilinee siano corrette
        private static bool IsSurfaceAdmittable(List<PointXZ> surface)
        {
            // A polyline is accepted when its X values never decrease. Equal X values are allowed,
            // so vertical steps pass: X 0, 3, 3, 7 passes while 0, 4, 2 fails. An empty or
            // single-point list passes.
            if (surface.Count > 0)
            {
                for (int i = 0; i < surface.Count - 1; i++)
                {
                    PointXZ oldPoint = surface[i];
                    if (surface[i + 1].X.Value.Value < oldPoint.X.Value.Value)
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        //controlla se il punto della polilinea sia all'interno del riquadro e sotto la topline
        private static bool IsNewPointAdmittable(Stage stage, PointXZ currentPoint, PointXZ bottomLeft,
            PointXZ topRight)
        {
            // Points lacking X, as the utilities can return, are rejected. The box test is
            // inclusive on all sides, and the point must be at or below the top line at its X.
            if (currentPoint.X == null)
            {
                return false;
            }

            if (currentPoint.X.Value.Value < bottomLeft.X.Value.Value || currentPoint.X.Value.Value > topRight.X.Value.Value)
            {
                return false;
            }

            if (currentPoint.Z.Value.Value < bottomLeft.Z.Value.Value || currentPoint.Z.Value.Value > topRight.Z.Value.Value)
            {
                return false;
            }

            double minPoint = PeldeRo_Utility.GetZOnTopLineByX(stage.TopLine, currentPoint.X.Value.Value);
            if (currentPoint.Z.Value.Value > minPoint)
            {
                return false;
            }

            return true;
        }
        //controlla se l'angolo formato da criticalpoints è convesso
        public static bool AdjustPolyline4ConvexAngle(ref List<PointXZ> line)
        {
            // Up to five passes are made, because moving one vertex changes the angles at its
            // neighbours. The list elements are replaced in place whatever the result.
            int counter = 0;
            for (int okAll = 0; okAll < 5; okAll++)      // 5-volte a compensare gli eventuali spostamenti
            {
                counter = 0;
                for (int i = 1; i < line.Count - 1; i++)
                {
                    // The vector product at vertex i is taken with its two neighbours, and a
                    // negative value is treated as a reflex corner.
                    double cross = PeldeRo_Utility.CalculateVectorProduct(line[i], line[i + 1], line[i - 1]);
                    if (cross < 0)           // evitare divisioni per zero con i punti troppo vicini
                    {
                        double RNext = (line[i + 1] - line[i]).getR();
                        double RPrev = (line[i - 1] - line[i]).getR();
                        // Dividing by the longer arm scales the cross product to a length, so
                        // kinks within Vertical_Tolerance are left as they are.
                        if (Math.Abs(cross) / Math.Max(RNext, RPrev) > PelderoConstants.Vertical_Tolerance)
                        {
                            counter++;
                            PointXZ V = line[i + 1] - line[i - 1];
                            // The vertex is moved onto the chord between its neighbours, at
                            // fraction RPrev/(RNext + RPrev) from the previous point. With
                            // neighbours (0, 0) and (10, 0) and equal arms, it lands at (5, 0).
                            line[i] = line[i - 1] + V * (RPrev / (RNext + RPrev));
                        }
                    }
                }

                if (counter == 0) break;
            }

            // Returns true only if the last pass moved nothing. After five passes that still move
            // vertices, it reports the count and returns false.
            if (counter == 0)
            {
                return true;
            }

            Console.WriteLine("angoli convessi finali =" + counter);
            return false;
        }
        // metodo per inserire all'interno di una lista le potenziali superfici generiche
        public static List<CriticalSurface> CreateGenericCriticalSurfaceListFromPolyline(Stage stage)
        {
            List<CriticalSurface> listOfCriticalSurfaces = new List<CriticalSurface>();
            CriticalSurface criticalSurface = new CriticalSurface();
            List<List<PointXZ>> listoflistOfGenericPoints = new List<List<PointXZ>>();
            SlopeStabilityAnalysisProperty slopeProperty = stage.SlopeStabilityAnalysisProperty;

            int n = slopeProperty.PolylinePointGrids.Count;
            //生成随机数，并据此确定x,z组合方向

            int sC = Convert.ToInt32(new Random().NextDouble() * 1000);
            double r = 0;
            double s = 0;
            List<PointXZ> listoflistOfGenericPoints000 = new List<PointXZ>();
            bool isAngleAdmitable = true;

            //produce determined surface
            foreach (var gridPoint in slopeProperty.PolylinePointGrids)
            {
                listoflistOfGenericPoints000.Add(gridPoint.Point);
            }
            if (slopeProperty.NoReflexAngle)
                isAngleAdmitable = AdjustPolyline4ConvexAngle(ref listoflistOfGenericPoints000);
            if (isAngleAdmitable && IsSurfaceAdmittable(listoflistOfGenericPoints000))
            {
                criticalSurface.GenericCriticalSurface = listoflistOfGenericPoints000;
                // Duplicate detection relies on whatever equality CriticalSurface defines.
                if (!listOfCriticalSurfaces.Contains(criticalSurface))
                {
                    listOfCriticalSurfaces.Add(criticalSurface);
                }
            }

            //verify if there is at least one grid point with positive width and height
            int isMoreThanTwoPointsNotNull = 0;
            // Random variation runs only when at least one box has both positive width and
            // positive height.
            foreach (var grid in slopeProperty.PolylinePointGrids)
            {
                if ((double)grid.Height > 0 && (double)grid.Width > 0)
                {
                    isMoreThanTwoPointsNotNull++;
                }
            }
            if (isMoreThanTwoPointsNotNull > 0)
            {
                // converte le coordinate x,z del centro in coordinate rs,ed aree e fai vedere quali vanno bene alla topline
                Random rand = new Random(sC);
                // The target count includes the deterministic surface, so a value of 1 or less
                // returns at most that one.
                if ((double)slopeProperty.MaxNumberOfPolylineSurfaces > 1)
                {
                    // Boxes whose variations are (almost) never admissible would loop forever, so
                    // the search stops after 1000 draws per requested surface.
                    int attempts = 0;
                    // The loop stops once the list reaches the target or the attempt counter
                    // reaches 1000 times the target; a target of 3 allows up to 3000 draws.
                    do
                    {
                        criticalSurface = new CriticalSurface();
                        listoflistOfGenericPoints000 = new List<PointXZ>();
                        for (int index = 0; index < slopeProperty.PolylinePointGrids.Count; index++)
                        {
                            var currentPointGrid = slopeProperty.PolylinePointGrids[index];
                            // Each box is centred on its grid point. X 10 with width 4 spans 8 to
                            // 12, and Z works the same way with height.
                            var xLeft = (double)currentPointGrid.Point.X - (double)currentPointGrid.Width / 2;
                            var xRight = (double)currentPointGrid.Point.X + (double)currentPointGrid.Width / 2;
                            var zBottom = (double)currentPointGrid.Point.Z - (double)currentPointGrid.Height / 2;
                            var zTop = (double)currentPointGrid.Point.Z + (double)currentPointGrid.Height / 2;
                            PointXZ topRight = new PointXZ(xRight, zTop);
                            PointXZ topLeft = new PointXZ(xLeft, zTop);
                            PointXZ bottomLeft = new PointXZ(xLeft, zBottom);
                            PointXZ bottomRight = new PointXZ(xRight, zBottom);
                            // Both values come out uniformly in [−1, 1).
                            r = GenerateRandomDoubleSign(rand);
                            s = GenerateRandomDoubleSign(rand);
                            if (IsRSAdmittable(r, s))  //r,s接受(-1-1)
                            {
                                // The (r, s) pair is mapped into the box through its four corners
                                // to give a candidate point.
                                var criticalPointX = PeldeRo_Utility.ConvertFromRToX(r, s, topRight, topLeft,
                                    bottomLeft, bottomRight);
                                var criticalPointZ = PeldeRo_Utility.ConvertFromSToZ(r, s, topRight, topLeft,
                                    bottomLeft, bottomRight);

                                PointXZ criticalPoint = new PointXZ(criticalPointX, criticalPointZ);

                                // The first and last points are moved onto the top line, so the
                                // polyline starts and ends at the ground.
                                if (index == 0 || index == slopeProperty.PolylinePointGrids.Count - 1)
                                {
                                    criticalPoint = PeldeRo_Utility.GetPointOnTopLineByPoint(stage.TopLine, criticalPoint);
                                }

                                // A point outside its box or above the ground is replaced by the
                                // box's grid point, so every admitted draw contributes one point
                                // per box.
                                if (IsNewPointAdmittable(stage, criticalPoint, bottomLeft, topRight))
                                {
                                    listoflistOfGenericPoints000.Add(criticalPoint);
                                }
                                else
                                {
                                    listoflistOfGenericPoints000.Add(currentPointGrid.Point);
                                }
                            }
                        }

                        // When NoReflexAngle is off, isAngleAdmitable keeps its earlier value,
                        // which stays true, and only the monotonic X check applies.
                        if (slopeProperty.NoReflexAngle)
                            isAngleAdmitable = AdjustPolyline4ConvexAngle(ref listoflistOfGenericPoints000);
                        if (isAngleAdmitable && IsSurfaceAdmittable(listoflistOfGenericPoints000))
                        {
                            criticalSurface.GenericCriticalSurface = listoflistOfGenericPoints000;
                            if (!listOfCriticalSurfaces.Contains(criticalSurface))
                            {
                                listOfCriticalSurfaces.Add(criticalSurface);
                            }
                        }
                    } while (listOfCriticalSurfaces.Count < (double)slopeProperty.MaxNumberOfPolylineSurfaces && ++attempts < 1000 * (double)slopeProperty.MaxNumberOfPolylineSurfaces);
                }
            }

            return listOfCriticalSurfaces;
        }


        //metodo che restituisce un numero pseudo-casuale compreso tra -1 e 1
        public static double GenerateRandomDoubleSign(Random random)
        {
            // NextDouble lies in [0, 1), so the result lies in [−1, 1); for example, 0.25 maps to
            // −0.5.
            return (-1.0 + 2.0 * random.NextDouble());
        }

        // controlla se r,s compresi in -1 e 1 e normalizza la x e la z, per trovare le coordinate della potenziale critical surface
        public static bool IsRSAdmittable(double r, double s)
        {
            // Both bounds are inclusive: 1 passes and 1.0001 fails, for r and s alike.
            if (r < -1 || r > 1)
            {
                return false;
            }

            if (s < -1 || s > 1)
            {
                return false;
            }

            return true;
        }
    }
}
