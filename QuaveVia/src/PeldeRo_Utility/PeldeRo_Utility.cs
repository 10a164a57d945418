/*
 * Static geometry helpers in the X-Z plane for slope-stability work, where a slip surface is
 * either a circle (centre xc, zc and radius rc) or a polyline of PointXZ nodes. The segment
 * routines build on one another: GetIntersectionPoint intersects the lines through two segments,
 * and the Internal variants then discard points that fall outside a segment.
 * GetIntersectionPoints_GeneralSurface_TL runs that test against every edge of a polyline. The two
 * CreateSliceDiscretization overloads walk along the surface in steps of the stage's DeltaSlice
 * and return ordered nodes, adding TopLine points or active wall positions as extra nodes. Most
 * methods keep no state. IsValidPointXZ is the common test for the empty PointXZ that several
 * methods return when they find nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model;
using FormulasLibrary;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model.ModelObject;

namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {

        public static EnableForVersion EnableForVersionAtLeast;

        //Prende l'area con segno del triangolo formato dal punto point1, point2 e point3 
        public static double ProdottoVettoriale(PointXZ point1, PointXZ point2, PointXZ point3)
        {

            double deltaXP1P2 = (double)point2.X - (double)point1.X;
            double deltaXP1P3 = (double)point3.X - (double)point1.X;

            double deltaZP1P2 = (double)point2.Z - (double)point1.Z;
            double deltaZP1P3 = (double)point3.Z - (double)point1.Z;

            double determinant = deltaXP1P2 * deltaZP1P3 - deltaXP1P3 * deltaZP1P2;

            return determinant;
        }

        /// <summary>
        /// Euclidean distance. The branches only take absolute coordinate differences, which
        /// squaring would make irrelevant anyway. Example: (0,0) and (3,4) give √(9+16) = 5.
        /// </summary>
        public static double Dist2Punti(PointXZ first, PointXZ second)
        {
            double deltaX, deltaZ;
            if ((double)first.X > (double)second.X)
            {
                deltaX = (double)first.X - (double)second.X;
            }
            else
            {
                deltaX = (double)second.X - (double)first.X;
            }
            if ((double)first.Z > (double)second.Z)
            {
                deltaZ = (double)first.Z - (double)second.Z;
            }
            else
            {
                deltaZ = (double)second.Z - (double)first.Z;
            }
            return Math.Sqrt(deltaX * deltaX + deltaZ * deltaZ);
        }

        public static bool IsVertical(PointXZ p1, PointXZ p2)
        {
            // Exact floating-point equality, with no tolerance, so two X values that differ by
            // rounding count as not vertical.
            return (double)p1.X == (double)p2.X;
        }

        //Restituisce i punti intersezione fra una retta avente come estremi p1,p2 e la circonferenza
        public static List<PointXZ> GetIntersectionPoints_Circle_TL(PointXZ p1, PointXZ p2, double xc, double zc, double rc)
        {

            List<PointXZ> points = new List<PointXZ>();
            // A non-vertical segment is treated as the line z = m·x + q. Putting that into (x−xc)²
            // + (z−zc)² = rc² gives the quadratic (1+m²)x² − 2(xc − m(q−zc))x + (xc² + (q−zc)² −
            // rc²) = 0, whose coefficients follow. C is (q−zc)² written out.
            if ((double)p1.X != (double)p2.X)
            {
                double m = FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2);
                double q = FormulasLibrary.FormulasLibrary.TermNoto(p1, m);

                double ACoefficient = 1 + Math.Pow(m, 2);
                double BCoefficient = -2 * (xc - (m * (q - zc)));
                double CCoefficient = Math.Pow(xc, 2) + Math.Pow(q, 2) - 2 * zc * q + Math.Pow(zc, 2) - Math.Pow(rc, 2);
                double determinant = BCoefficient * BCoefficient - 4 * ACoefficient * CCoefficient;
                // A negative discriminant means the line misses the circle, and the list stays
                // empty. Example: p1(−2,0), p2(2,0) and the unit circle at the origin give A=1,
                // B=0, C=−1 and discriminant 4, so x = ±1.
                if (determinant >= 0)
                {
                    double resultX1 = (-BCoefficient + Math.Sqrt(determinant)) / (2 * ACoefficient);
                    double resultX2 = (-BCoefficient - Math.Sqrt(determinant)) / (2 * ACoefficient);
                    double result1Z = m * resultX1 + q;
                    double result2Z = m * resultX2 + q;

                    PointXZ punto1 = new PointXZ(resultX1, result1Z);
                    PointXZ punto2 = new PointXZ(resultX2, result2Z);

                    bool p1IsAdded = false;
                    bool p2IsAdded = false;
                    // Both roots lie on the infinite line, so each is kept only when OnSegment
                    // accepts it as lying between p1 and p2.
                    if (FormulasLibrary.FormulasLibrary.OnSegment(p1, p2, punto1) == true)
                    {
                        points.Add(punto1);
                        p1IsAdded = true;
                    }

                    if (FormulasLibrary.FormulasLibrary.OnSegment(p1, p2, punto2))
                    {
                        p2IsAdded = true;
                        // With a zero discriminant both roots coincide (tangency). This
                        // exact-equality check stops the same point from being added twice.
                        if (p1IsAdded && punto1.X == punto2.X && punto1.Z == punto2.Z)
                        {
                            p2IsAdded = false;
                        }
                        if (p2IsAdded)
                        {
                            points.Add(punto2);
                        }
                    }
                }
            }
            else
            {
                // Vertical segment: the circle is only tested at x = p1.X, within [xc−rc, xc+rc].
                // A single Z from GetZMinOnCircleByX is then checked against the segment's Z
                // range, so this branch returns at most one point.
                if ((double)p1.X >= xc - rc)
                {
                    if ((double)p1.X <= xc + rc)
                    {
                        double resultZ = GetZMinOnCircleByX(xc, zc, rc, (double)p1.X);

                        double MinZ = Math.Min((double)p1.Z, (double)p2.Z);
                        double MaxZ = Math.Max((double)p1.Z, (double)p2.Z);
                        if (resultZ >= MinZ)
                        {
                            if (resultZ <= MaxZ)
                            {
                                points.Add(new PointXZ((double)p1.X, resultZ));
                            }
                        }
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// Returns (x, z) when z lies in the closed range between z1 and z2, in either order, and
        /// null otherwise. The caller supplies the wall's X and the circle's Z there.
        /// </summary>
        public static PointXZ GetIntersectionPoint_Circle_Wall(double x, double z, double z1, double z2)
        {
            PointXZ point = null;
            if (z >= Math.Min(z1, z2))
            {
                if (z <= Math.Max(z1, z2))
                {
                    point = new PointXZ(x, z);
                }
            }

            return point;
        }

        //Restituisce i punti intersezione fra una retta avente come estremi p1,p2
        //e la spezzata che rappresenta la superfice di scorrimento
        public static List<PointXZ> GetIntersectionPoints_GeneralSurface_TL(PointXZ p1, PointXZ p2, List<PointXZ> list)
        {
            // Each consecutive pair in list is one edge of the polyline. A list with fewer than
            // two points produces no edges and an empty result.
            List<PointXZ> points = new List<PointXZ>();
            //Scorre le coppie di punti che rappresentano la superfici di scorrimento
            for (int i = 0; i < list.Count - 1; i++)
            {
                //Restituisce il punto intersezione fra i due segmenti
                PointXZ point = GetInternalIntersectionPoint(p1, p2, list[i], list[i + 1]);
                if (IsValidPointXZ(point) == true)
                {
                    // An intersection within tolerance of an edge vertex is replaced by that
                    // vertex instance. A crossing exactly at a shared vertex then yields the same
                    // object from both adjacent edges, so the Contains check below keeps only one
                    // copy.
                    if (CheckAndReplaceIfEquals(ref point, list[i]) == false)
                    {
                        CheckAndReplaceIfEquals(ref point, list[i + 1]);
                    }
                    if (!points.Contains(point))
                    {
                        points.Add(point);
                    }

                }
            }
            return points;
        }

        //Restituisce il punto intersezione fra il segmento avente come estremi p1,p2 e il segmento
        //avente come estrenmi q1,q2
        public static PointXZ GetIntersectionPoint(PointXZ p1, PointXZ p2, PointXZ q1, PointXZ q2)
        {
            // Stays empty, with no coordinates, when no intersection is accepted. Parallel
            // segments, including two vertical ones (both slopes double.MaxValue), skip every
            // branch and return it as is.
            PointXZ intersectPoint = new PointXZ();
            double mP = FormulasLibrary.FormulasLibrary.CoeffAng(p1, p2);
            double mQ = FormulasLibrary.FormulasLibrary.CoeffAng(q1, q2);
            if (FormulasLibrary.FormulasLibrary.IsDoublesEqual(mP, mQ) == false)
            {
                // CoeffAng marks a vertical segment with double.MaxValue. Here p is vertical, so
                // the crossing is q's line evaluated at p1.X, kept only if it lies within q's Z
                // range.
                if (mP == double.MaxValue)
                {
                    double qQ = FormulasLibrary.FormulasLibrary.TermNoto(q1, mQ);
                    double result = mQ * (double)p1.X + qQ;
                    if (result >= Math.Min((double)q1.Z, (double)q2.Z))
                    {
                        if (result <= Math.Max((double)q1.Z, (double)q2.Z))
                        {
                            intersectPoint = new PointXZ((double)p1.X, result);
                        }
                    }
                }
                else if (mQ == double.MaxValue)
                {
                    // q is vertical: p's line is evaluated at q1.X and checked against p's Z
                    // range.
                    double qP = FormulasLibrary.FormulasLibrary.TermNoto(p1, mP);
                    double result = mP * (double)q1.X + qP;
                    if (result >= Math.Min((double)p1.Z, (double)p2.Z))
                    {
                        if (result <= Math.Max((double)p1.Z, (double)p2.Z))
                        {
                            intersectPoint = new PointXZ((double)q1.X, result);
                        }
                    }
                }
                else if (mP == 0)
                {
                    double qQ = FormulasLibrary.FormulasLibrary.TermNoto(q1, mQ);
                    double result = ((double)p1.Z - qQ) / mQ;
                    if (result >= Math.Min((double)p1.X, (double)p2.X))
                    {
                        if (result <= Math.Max((double)p1.X, (double)p2.X))
                        {
                            intersectPoint = new PointXZ(result, (double)p1.Z);
                        }
                    }
                }
                else if (mQ == 0)
                {
                    double qP = FormulasLibrary.FormulasLibrary.TermNoto(p1, mP);
                    double result = ((double)q1.Z - qP) / mP;
                    if (result >= Math.Min((double)q1.X, (double)q2.X))
                    {
                        if (result <= Math.Max((double)q1.X, (double)q2.X))
                        {
                            intersectPoint = new PointXZ(result, (double)q1.Z);
                        }
                    }
                }
                else
                {
                    // General case: the crossing of the two infinite lines, with no range check.
                    // The Internal variants below test containment.
                    double qP = FormulasLibrary.FormulasLibrary.TermNoto(p1, mP);
                    double qQ = FormulasLibrary.FormulasLibrary.TermNoto(q1, mQ);
                    intersectPoint = FormulasLibrary.FormulasLibrary.IntersectTwoLines(mP, qP, mQ, qQ);
                }
            }
            return intersectPoint;
        }

        //Restituisce il punto intersezione fra il segmento avente come estremi p1,p2 e il segmento
        //avente come estrenmi q1,q2
        public static PointXZ GetInternalIntersectionPoint(PointXZ p1, PointXZ p2, PointXZ q1, PointXZ q2)
        {
            // Builds on GetIntersectionPoint and then applies CalculateDotProduct to each segment.
            // A positive value for either segment means the point is not between that segment's
            // ends, and the result is reset to empty.
            PointXZ intersectPoint = GetIntersectionPoint(p1, p2, q1, q2);
            if (IsValidPointXZ(intersectPoint) == true)
            {
                if (CalculateDotProduct(intersectPoint, p1, p2) > 0 || CalculateDotProduct(intersectPoint, q1, q2) > 0)
                {
                    intersectPoint = new PointXZ();
                }

            }

            return intersectPoint;
        }

        //Restituisce il punto intersezione fra il segmento avente come estremi p1,p2 e il segmento
        //avente come estrenmi q1,q2
        public static PointXZ GetP1P2InternalIntersectionPoint(PointXZ p1, PointXZ p2, PointXZ q1, PointXZ q2)
        {
            // Like GetInternalIntersectionPoint, but only the p1-p2 segment is tested with
            // CalculateDotProduct. q1-q2 is limited only by whatever range checks
            // GetIntersectionPoint's branch applied.
            PointXZ intersectPoint = GetIntersectionPoint(p1, p2, q1, q2);
            if (IsValidPointXZ(intersectPoint) == true)
            {
                double valueP1;
                valueP1 = CalculateDotProduct(intersectPoint, p1, p2);
                if (valueP1 > 0)
                {
                    intersectPoint = new PointXZ();
                }
            }
            return intersectPoint;
        }
        /// <summary>
        /// Returns true only when p1 was snapped. Callers rely on the ref so that their variable
        /// then refers to the matching vertex object.
        /// </summary>
        public static bool CheckAndReplaceIfEquals(ref PointXZ p1, PointXZ p2)
        {
            // Both coordinates must be within PeldeRo_Tolerance. p1 is then replaced by the p2
            // instance itself.
            if (Math.Abs((double)p1.X - (double)p2.X) <= FormulasLibrary.FormulasLibrary.PeldeRo_Tolerance)
            {
                if (Math.Abs((double)p1.Z - (double)p2.Z) <= FormulasLibrary.FormulasLibrary.PeldeRo_Tolerance)
                {
                    p1 = p2;
                    return true;
                }
            }
            return false;
        }

        //Discretizza ogni huzza della superfice di scorrimento avente estremi iniziali e finali p1,p2
        //e restituisce la lista ottenuta aggiungendo sia i punti della discretizzazione che i punti della
        //TopLine
        public static List<PointXZ> CreateSliceDiscretization(Stage stage, PointXZ p1, PointXZ p2,
                                                            double xc, double zc, double rc)
        {
            // DeltaSlice is the horizontal spacing of nodes. It must be positive: otherwise X
            // never reaches p2.X and the do-while loop does not end.
            double step = (double)stage.SlopeStabilityAnalysisProperty.DeltaSlice.Value;
            // The first node is a copy of p1, not p1 itself.
            PointXZ intermediatePoint = new PointXZ((double)p1.X, (double)p1.Z);
            List<PointXZ> resultList = new List<PointXZ>() { intermediatePoint };
            do
            {
                intermediatePoint = new PointXZ((double)intermediatePoint.X + step, (double)intermediatePoint.Z);

                // Reaching or passing p2.X ends the walk with a copy of p2, so the last node is
                // always exactly at p2 whatever the step remainder.
                if ((double)intermediatePoint.X >= (double)p2.X)
                {
                    intermediatePoint = new PointXZ((double)p2.X, (double)p2.Z);
                    resultList.Add(intermediatePoint);
                }
                else
                {
                    // Solves the circle equation for z at a fixed x: z² − 2zc·z + ((x−xc)² + zc² −
                    // rc²) = 0. The smaller root is the lower arc. Example: xc=0, zc=10, rc=5, x=3
                    // gives B=−20, C=84, discriminant 64, roots 14 and 6, so z = 6.
                    double A = 1;
                    double B = -2 * zc;
                    double C = Math.Pow((double)intermediatePoint.X, 2) - 2 * xc * (double)intermediatePoint.X + Math.Pow(xc, 2) + Math.Pow(zc, 2) - Math.Pow(rc, 2);
                    double determinant = B * B - 4 * A * C;
                    // When x lies outside the circle no node is added, but X keeps advancing from
                    // the stepped value.
                    if (determinant >= 0)
                    {
                        double result1 = (-B + Math.Sqrt(determinant)) / (2 * A);
                        double result2 = (-B - Math.Sqrt(determinant)) / (2 * A);
                        intermediatePoint = new PointXZ((double)intermediatePoint.X, Math.Min(result1, result2));
                        // A node closer than Tolerance to p2 is dropped, so that the final copy of
                        // p2 does not form a near-zero-width slice.
                        if ((intermediatePoint - p2).getR() > PelderoConstants.Tolerance)
                        {
                            resultList.Add(intermediatePoint);
                        }

                    }
                }

            } while ((double)intermediatePoint.X < (double)p2.X);

            //Scorre tutti i punti che definiscono la TopLine
            //intermediatePoint rappresenta il punto intersezione fra la circonferenza e la retta avente
            //come estremi i punti che definiscono la TopLine

            foreach (var part in stage.TopLine.TopLineParts)
            {
                foreach (var point in part.Points)
                {
                    // Only TopLine points strictly inside the walked X range are used. A point
                    // whose X equals an existing node's X matches no bracket and is ignored.
                    if ((double)point.X > (double)resultList[0].X)
                    {
                        if ((double)point.X < (double)resultList[resultList.Count - 1].X)
                        {
                            for (int i = 0; i < resultList.Count - 1; i++)
                            {
                                // Finds the pair of nodes that brackets the TopLine point's X. The
                                // arc point at that X is either snapped onto a neighbour within
                                // Tolerance or inserted between them, which keeps resultList in
                                // increasing X. The break stops after one placement per TopLine
                                // point.
                                if ((double)point.X > (double)resultList[i].X)
                                {
                                    if ((double)point.X < (double)resultList[i + 1].X)
                                    {

                                        intermediatePoint = new PointXZ(point);
                                        double A = 1;
                                        double B = -2 * zc;
                                        double C = Math.Pow((double)intermediatePoint.X, 2) - 2 * xc * (double)intermediatePoint.X + Math.Pow(xc, 2) + Math.Pow(zc, 2) - Math.Pow(rc, 2);
                                        double determinant = B * B - 4 * A * C;
                                        if (determinant >= 0)
                                        {
                                            double result1 = (-B + Math.Sqrt(determinant)) / (2 * A);
                                            double result2 = (-B - Math.Sqrt(determinant)) / (2 * A);
                                            intermediatePoint = new PointXZ((double)intermediatePoint.X, Math.Min(result1, result2));
                                            if ((intermediatePoint - resultList[i]).getR() < PelderoConstants.Tolerance)
                                            {
                                                resultList[i] = intermediatePoint; // Se un punto ha una distanza minore di TOLERANCE
                                                                                   // viene sostituito con quello
                                                break;
                                            }
                                            else if ((intermediatePoint - resultList[i + 1]).getR() < PelderoConstants.Tolerance)
                                            {
                                                resultList[i + 1] = intermediatePoint;
                                                break;
                                            }
                                            else
                                            {
                                                resultList.Insert(i + 1, intermediatePoint);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// Discretizes a polyline slip surface: nodes every DeltaSlice along X, plus active wall
        /// positions and all polyline vertices, returned sorted by PointComparer. polylinePointList
        /// must hold at least one point, since element 0 is read unguarded.
        /// </summary>
        public static List<PointXZ> CreateSliceDiscretization(Stage stage, List<PointXZ> polylinePointList)
        {
            // A missing SlopeStabilityAnalysisProperty is replaced with a default one on the stage
            // itself, so the stage is changed as a side effect.
            if (stage.SlopeStabilityAnalysisProperty == null)
            {
                stage.SlopeStabilityAnalysisProperty = new SlopeStabilityAnalysisProperty();
            }
            double step = (double)stage.SlopeStabilityAnalysisProperty.DeltaSlice.Value;
            // The first node is the polyline's own first vertex instance. The final Contains pass
            // therefore recognises it and does not add it again.
            PointXZ intermediatePoint = polylinePointList[0];
            List<Wall> walls = GetActiveWallByStage(stage);
            List<PointXZ> resultList = new List<PointXZ>() { intermediatePoint };
            do
            {
                // An empty PointXZ has a null X, which marks that no wall was found in this step.
                PointXZ wallFound = new PointXZ();
                foreach (Wall wall in walls)
                {
                    // A wall whose X lies strictly between the current X and X+step makes the walk
                    // stop exactly at the wall rather than stepping over it. Example: current X 2,
                    // step 1 and a wall at 2.4 give a node at 2.4, and the next step starts from
                    // there.
                    if ((double)intermediatePoint.X < (double)wall.X && (double)wall.X < (double)intermediatePoint.X + step)
                    {
                        wallFound = new PointXZ(wall.X.Value, intermediatePoint.Z.Value);
                        break;
                    }
                }

                if (wallFound.X == null)
                {
                    // Percorre il punto con il passo di default
                    intermediatePoint = new PointXZ(intermediatePoint.X.Value + step, intermediatePoint.Z.Value);
                }
                else
                {
                    // Percorre il punto direttamente al muro
                    intermediatePoint = wallFound;
                }

                // Strictly greater: landing exactly on the last X goes through the polyline lookup
                // instead. That lookup returns the last vertex by tolerance, and the loop
                // condition then ends the walk.
                if ((double)intermediatePoint.X > (double)polylinePointList[polylinePointList.Count - 1].X)
                {
                    intermediatePoint = new PointXZ((double)polylinePointList[polylinePointList.Count - 1].X, (double)polylinePointList[polylinePointList.Count - 1].Z);
                    resultList.Add(intermediatePoint);
                }

                else
                {

                    // Z comes from the polyline at this X. If nothing is found, no node is added,
                    // but the walk still advances.
                    PointXZ result = VerticalIntersectionOnPolylineCriticalSurface(polylinePointList, intermediatePoint.X);

                    if (IsValidPointXZ(result))
                    {
                        resultList.Add(result);
                    }


                }
            } while ((double)intermediatePoint.X < (double)polylinePointList[polylinePointList.Count - 1].X);

            // Vertices are added so that every bend of the polyline is a slice boundary. Contains
            // skips vertex instances already returned by
            // VerticalIntersectionOnPolylineCriticalSurface's tolerance matches.
            foreach (PointXZ p in polylinePointList)
            {
                if (!resultList.Contains(p))
                {
                    resultList.Add(p);
                }
            }

            // Step nodes, wall nodes and vertices were appended in different passes, so sorting
            // restores their order along the surface.
            resultList.Sort(PointComparer);

            return resultList;
        }

        /// <summary>
        /// A point is valid only when it is non-null, both coordinates and their inner values are
        /// present, and neither is NaN. Infinite coordinates still pass. The empty PointXZ returned
        /// by the intersection methods fails, because its X is null.
        /// </summary>
        public static bool IsValidPointXZ(PointXZ point)
        {
            if (point == null)
            {
                return false;
            }

            if (point.X != null)
            {
                if (point.X.Value.HasValue && point.Z != null)
                {
                    if (point.Z.Value.HasValue)
                    {
                        if (double.IsNaN((double)point.X.Value) || double.IsNaN((double)point.Z.Value))
                        {
                            return false;
                        }
                    }
                }
            }


            if (point.X != null)
            {
                if (point.X.Value.HasValue && point.Z != null)
                {
                    if (point.Z.Value.HasValue)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        //ATTENZIONE, si ipotizza che x sia interna alla la spezzata
        //list rappresenta la lista di punti che rappresenta la spezzata
        public static PointXZ VerticalIntersectionOnPolylineCriticalSurface(List<PointXZ> list, PhysicalLength x)
        {

            PointXZ found = new PointXZ();
            double x1 = x.Value.Value;

            // Scans the edges in order and returns the first match. A vertex within
            // PeldeRo_Tolerance of x is returned as the list's own instance. Otherwise the edge's
            // line is evaluated at x and OnSegment confirms that the point lies on that edge.
            for (int i = 0; i < list.Count - 1; i++)
            {
                PointXZ segmentP1 = list[i];
                PointXZ segmentP2 = list[i + 1];

                // The first vertex is checked only on the first edge. Later edges only need their
                // end vertex checked, because each start vertex was the previous edge's end.
                if (i == 0 && Math.Abs(segmentP1.X.Value.Value - x1) < FormulasLibrary.FormulasLibrary.PeldeRo_Tolerance)
                {
                    found = segmentP1;
                    break;
                }
                if (Math.Abs(segmentP2.X.Value.Value - x1) < FormulasLibrary.FormulasLibrary.PeldeRo_Tolerance)
                {
                    found = segmentP2;
                    break;
                }

                double m = FormulasLibrary.FormulasLibrary.CoeffAng(segmentP1, segmentP2);
                double q = FormulasLibrary.FormulasLibrary.TermNoto(segmentP1, m);
                double result = m * x1 + q;



                if (FormulasLibrary.FormulasLibrary.OnSegment(segmentP1, segmentP2, new PointXZ(x1, result)))
                {
                    found = new PointXZ(x1, result);
                    break;
                }
            }

            // Stays empty, with no coordinates, when x matches no edge. Callers test it with
            // IsValidPointXZ.
            return found;

        }

        /// <summary>
        /// Same length as Dist2Punti, but unwraps the nested values directly, so a missing
        /// coordinate throws instead of being cast.
        /// </summary>
        public static double CalculateBaseLength(PointXZ p1, PointXZ p2)
        {
            return Math.Sqrt(Math.Pow(p2.X.Value.Value - p1.X.Value.Value, 2) + Math.Pow(p2.Z.Value.Value - p1.Z.Value.Value, 2));
        }

        /// <summary>
        /// Slope angle in degrees, in (−90, 90). A vertical base divides by zero, giving ±Infinity
        /// and an Atan of ±90. Identical points give NaN. Example: (0,0) to (2,2) gives atan(1) =
        /// 45.
        /// </summary>
        public static double CalculateBaseInclination(PointXZ p1, PointXZ p2)
        {
            return Math.Atan((p2.Z.Value.Value - p1.Z.Value.Value) / (p2.X.Value.Value - p1.X.Value.Value)) * (180 / Math.PI);
        }

        /// <summary>
        /// Example: 180 degrees gives π and 90 gives π/2. The angle's inner value must be present,
        /// since it is unwrapped directly.
        /// </summary>
        public static double ConvertAngleFromDegreeToRadiant(PhysicalAngle angleDegree)
        {
            return angleDegree.Value.Value * Math.PI / 180;
        }

    }
}
