/*
 * Geometry helpers for the top line and for slope data. Three methods blend the X or Z of four
 * corner points at local coordinates (r, s), using weights from CalculateShapeFunctionH. Two
 * helpers compare or thin out points within PelderoConstants.Tolerance.
 * CalculateTopLineOffsetPoints merges the top line parts into the caller's point list, builds a
 * line at the given offset with a moved start point, end point and corner points, and then cuts
 * out loops where offset segments cross. CheckPermeableWall shows a warning once when a permeable
 * section of a wall lies between different water levels. RemoveDuplicatePoint and
 * CalculateTopLineOffsetPoints change the lists they are given, and CheckPermeableWall reads and
 * sets the shared GeneralSection.PermeableWarningDisplayed flag.
 */
using System;
using System.Collections.Generic;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Linq;
using static QuaveVia.PeldeRo_Utility.PeldeRo_Utility;
using log4net.Plugin;
using System.Security.Cryptography;
using System.Windows.Controls;
using ParatiePlusLocalization;
using ParatiePlusModelAnalyzer;
using FormulasLibrary;
using System.Collections;
using System.Windows.Documents;
using System.Threading.Tasks.Dataflow;
using static System.Formats.Asn1.AsnWriter;

namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {
        /// <summary>
        /// Names four slice positions: a left and a right variant each of drive and resistance.
        /// </summary>
        public enum SlicePositionEnum
        {
            LEFT_DRIVE,
            LEFT_RESISTANCE,
            RIGHT_DRIVE, 
            RIGHT_RESISTANCE
        }

        /// <summary>
        /// minorVersion defaults to -1 when a caller passes only the major version.
        /// </summary>
        public delegate bool EnableForVersion(int majorVersion, int minorVersion = -1);

        //Metodo per Convert Punto da S a Z
        public static double ConvertFromSToZ(double r, double s, SlopeStabilityAnalysisProperty slopeProperty)
        {
            // Weights come from CalculateShapeFunctionH for indices 1 to 4, so H[0] pairs with
            // PointA and H[3] with PointD, and the result is the Z of the slope property's four
            // corners blended at (r, s).
            double[] H = new double[4];
            for (int i = 0; i < 4; i++)
            {
                H[i] = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, i + 1);
            }

            return slopeProperty.PointA.Z.Value.Value * H[0] + slopeProperty.PointB.Z.Value.Value * H[1] + slopeProperty.PointC.Z.Value.Value * H[2] + slopeProperty.PointD.Z.Value.Value * H[3];
        }

        //Metodo per Convert Punto da S a Z
        public static double ConvertFromSToZ(double r, double s, PointXZ pointA, PointXZ pointB, PointXZ pointC, PointXZ pointD)
        {
            // Same blend as the overload above, but with the four corners passed in directly
            // instead of read from a slope property.
            double[] H = new double[4];
            for (int i = 0; i < 4; i++)
            {
                H[i] = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, i + 1);
            }

            return pointA.Z.Value.Value * H[0] + pointB.Z.Value.Value * H[1] + pointC.Z.Value.Value * H[2] + pointD.Z.Value.Value * H[3];
        }

        //Metodo per Convert Punto da R to X
        public static double ConvertFromRToX(double r, double s, PointXZ pointA, PointXZ pointB, PointXZ pointC, PointXZ pointD)
        {
            // Applies the same four weights to X, so calling this and ConvertFromSToZ with the
            // same (r, s) and corners gives the X and Z of one mapped point.
            double[] H = new double[4];
            for (int i = 0; i < 4; i++)
            {
                H[i] = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, i + 1);
            }

            return pointA.X.Value.Value * H[0] + pointB.X.Value.Value * H[1] + pointC.X.Value.Value * H[2] + pointD.X.Value.Value * H[3];
        }

        /// <summary>
        /// Treats two points as equal when both X and Z differ by less than
        /// PelderoConstants.Tolerance.
        /// </summary>
        public class PointEqualityComparer : IEqualityComparer<PointXZ>
        {
            public bool Equals(PointXZ p1, PointXZ p2)
            {
                // Each axis is tested on its own, so two points count as equal even when their
                // straight-line distance is somewhat above the tolerance, as long as neither X nor
                // Z differs by the tolerance or more.
                double x1 = p1.X.Value.Value;
                double z1 = p1.Z.Value.Value;
                double x2 = p2.X.Value.Value;
                double z2 = p2.Z.Value.Value;

                if ((Math.Abs(x1 - x2) < PelderoConstants.Tolerance) &&
                    (Math.Abs(z1 - z2) < PelderoConstants.Tolerance))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// All points share one hash, so equality is decided by Equals alone, as Equals accepts
            /// points within a tolerance.
            /// </summary>
            public int GetHashCode(PointXZ point)
            {
                return 0;
            }
        }

        //Funzione di riduzione dei punti Duplicati con oggetti PointXZ
        public static List<PointXZ> RemoveDuplicatePoint(List<PointXZ> intersectionPoints)
        {
            // Works on the caller's list in place and returns that same list, so lists of zero or
            // one point come back unchanged.
            if (intersectionPoints.Count > 1)
            {
                int i = 1;
                do
                {
                    // Only neighbours are compared, and i stays put after a removal, so each
                    // following point is tested against the last kept point; if points two and
                    // three each lie within tolerance of point one, by getR of their difference,
                    // both go and point one stays.
                    if ((intersectionPoints[i] - intersectionPoints[i - 1]).getR() < PelderoConstants.Tolerance)
                        intersectionPoints.RemoveAt(i);
                    else i++;
                } while (i < intersectionPoints.Count);
            }
            return intersectionPoints;
        }

        //Metodo per il calcolo dei punti della topLine offset
        public static List<PointXZ> CalculateTopLineOffsetPoints(List<PointXZ> topLinePointsList, List<TopLinePart> topLineParts, double offset)
        {
            // Collects one start point, one corner point for each interior vertex that yields two
            // vectors and one end point, before any loops are trimmed.
            List<PointXZ> topLineOffsetPoints = new List<PointXZ>();

            // Appends to the caller's list every part point that Contains does not already find,
            // so the input list grows; at least two points must result or the indexing below
            // throws.
            foreach (TopLinePart tl in topLineParts)
            {
                foreach (PointXZ p in tl.Points)
                {
                    if (!topLinePointsList.Contains(p))
                    {
                        topLinePointsList.Add(p);
                    }
                }
            }

            //Inizio Fine
            Tuple<double, double> components = CalculateVectorComponents(topLinePointsList[0], topLinePointsList[1]);
            // Dividing the offset by the cosine of the first segment's angle turns a perpendicular
            // offset into a vertical shift at the same X; for a segment at 60 degrees with offset
            // 1, the start point moves down by 2.
            double angleRadiansStart = Math.Atan2(components.Item2, components.Item1);

            double ZStart = topLinePointsList[0].Z.Value.Value - offset / Math.Cos(angleRadiansStart);
            PointXZ pStart = new PointXZ(topLinePointsList[0].X.Value.Value, ZStart);
            topLineOffsetPoints.Add(pStart);

            if (topLinePointsList.Count >= 3)
            {

                for (int i = 0; i < topLinePointsList.Count - 2; i++)
                {
                    // Vertex i+1 gets a corner point only when CalculateVectorsComponents returns
                    // exactly two vectors; otherwise that vertex adds nothing.
                    List<Tuple<double, double>> components2Vectors = CalculateVectorsComponents(topLinePointsList[i], topLinePointsList[i + 1], topLinePointsList[i + 2]);
                    if (components2Vectors.Count == 2)
                    {

                        double UclX = components2Vectors[0].Item1;
                        double UclY = components2Vectors[0].Item2;
                        double VclX = components2Vectors[1].Item1;
                        double VclY = components2Vectors[1].Item2;

                        double xpcl = topLinePointsList[i + 1].X.Value.Value;
                        double zpcl = topLinePointsList[i + 1].Z.Value.Value;

                        double PScalarProd = UclX * VclX + UclY * VclY;
                        double dotProd, xc, zc, theta, bisectorAngle, Ycomp;

                        // dotProd holds the product of the two vector lengths, which normalises
                        // both the scalar product and the cross product.
                        dotProd = Math.Sqrt((UclX * UclX + UclY * UclY) * (VclX * VclX + VclY * VclY));
                        double cross_prod = (UclX * VclY - UclY * VclX) / dotProd;

                        double crossProduct;

                        // A negative normalised scalar product means a turn beyond 90 degrees,
                        // which Asin alone cannot place, so the arcsine is mirrored to PI minus it
                        // or minus PI minus it; theta then spans minus PI to PI and keeps the sign
                        // of the cross product.
                        if (PScalarProd / dotProd >= 0)
                        {
                            if (cross_prod >= 0)
                            {
                                crossProduct = Math.Asin(cross_prod);
                            }
                            else
                            {
                                crossProduct = Math.Asin(cross_prod);
                            }
                        }
                        else
                        {
                            if (cross_prod >= 0)
                            {
                                crossProduct = Math.PI - Math.Asin(cross_prod);

                            }
                            else
                            {
                                crossProduct = -Math.PI - Math.Asin(cross_prod);
                            }
                        }

                        theta = crossProduct;

                        // bisectorAngle holds the direction of the first vector; when its X is
                        // zero, it is set to plus or minus PI/2 by the sign of its Z component.
                        if (UclX != 0.0)
                        {
                            bisectorAngle = Math.Atan2(UclY, UclX);
                        }
                        else
                        {
                            bisectorAngle = Math.Acos(0.0) * Math.Sign(UclY);
                        }
                        // The corner moves by offset along (sin, minus cos) of that direction and
                        // then by Ycomp along the vector itself. Example: with the first vector
                        // along +X and no turn, theta is 0, so xc equals the vertex X and zc lies
                        // offset below it; with a 90 degree turn, Ycomp equals offset, which
                        // shifts the point a further offset along X.
                        Ycomp = offset * Math.Tan(theta / 2);
                        xc = xpcl + offset * Math.Sin(bisectorAngle) + Ycomp * Math.Cos(bisectorAngle);
                        zc = zpcl - offset * Math.Cos(bisectorAngle) + Ycomp * Math.Sin(bisectorAngle);

                        PointXZ pOffset = new PointXZ(xc, zc);
                        topLineOffsetPoints.Add(pOffset);
                    }
                }
            }

            //Fine
            Tuple<double, double> components2 = CalculateVectorComponents(topLinePointsList[topLinePointsList.Count - 2], topLinePointsList[topLinePointsList.Count - 1]);
            // The end point mirrors the start point, using the last segment's angle and keeping
            // the last point's X.
            double angleRadiansEnd = Math.Atan2(components2.Item2, components2.Item1);

            double ZEnd = topLinePointsList[topLinePointsList.Count - 1].Z.Value.Value - offset / Math.Cos(angleRadiansEnd);

            PointXZ pEnd = new PointXZ(topLinePointsList[topLinePointsList.Count - 1].X.Value.Value, ZEnd);
            topLineOffsetPoints.Add(pEnd);


            // With more than three points, an offset segment can cross an earlier one and form a
            // loop, and each such loop is cut at the crossing.
            if (topLineOffsetPoints.Count > 3)
            {
                bool toBreak;
                for (int i = 2; i < topLineOffsetPoints.Count - 1; i++)
                {
                    if (CalculateBaseLength(topLineOffsetPoints[i], topLineOffsetPoints[i + 1]) > 0)
                    {
                        toBreak = false;
                        // Segment i is tested against earlier segments j up to i minus 2, which
                        // skips its direct neighbour, and any segment whose base length is not
                        // positive is skipped.
                        for (int j = 0; j <= i - 2; j++)
                        {
                            if (CalculateBaseLength(topLineOffsetPoints[j], topLineOffsetPoints[j + 1]) > 0)
                            {
                                PointXZ intersection = GetInternalIntersectionPoint(topLineOffsetPoints[i], topLineOffsetPoints[i + 1], topLineOffsetPoints[j], topLineOffsetPoints[j + 1]);
                                if (IsValidPointXZ(intersection))
                                {
                                    // Points j+1 through i each get a new copy of the crossing, so
                                    // the loop collapses into repeated points that the pass below
                                    // removes; the first crossing found ends the search for this
                                    // i.
                                    for (int k = j + 1; k <= i; k++)
                                    {
                                        PointXZ intermediate = new PointXZ(intersection.X.Value.Value, intersection.Z.Value.Value);
                                        topLineOffsetPoints[k] = intermediate;
                                        toBreak = true;
                                    }
                                }
                            }
                            if (toBreak)
                                break;
                        }

                    }
                }
                // Removes the next point while its base length to the current point is not
                // positive, and otherwise advances; the loop stops when a removal leaves no point
                // after index, or when index reaches the second-last point.
                int index = 0;
                //Controllo se ci sono punti con lo stesso valore
                do
                {
                    if(CalculateBaseLength(topLineOffsetPoints[index], topLineOffsetPoints[index + 1]) <= 0)
                    {
                        topLineOffsetPoints.RemoveAt(index+1);
                        if (index + 1 >= topLineOffsetPoints.Count)
                            break;
                    }
                    else
                    {
                        index++;
                        if (index >= topLineOffsetPoints.Count - 2)
                            break;
                    }

                } while (true);
            }

            return topLineOffsetPoints;
        }

        public static void CheckPermeableWall(Wall wall, Stage stage, double? uphillElevation = null, double? downhillElevation = null)
        {
            // Once the warning has been shown, the shared flag makes every later call do nothing.
            if (!GeneralSection.PermeableWarningDisplayed)
            {
                // Elevations are looked up only when neither is given, and the check is skipped if
                // the lookup returns null; Item2 is taken as uphill and Item1 as downhill.
                if (uphillElevation == null && downhillElevation == null)
                {
                    //valuto se posso escludere la parete quando non sono circondata da acqua dai due lati
                    var elevations = ModelAnalyzer.GetWaterElevationAroundWall(stage, wall);
                    if (elevations == null)
                        return;
                    uphillElevation = elevations.Item2.Value;
                    downhillElevation = elevations.Item1.Value;
                }

                // If only one elevation was passed and the other is null, the lifted comparisons
                // below are all false, so no warning can appear.
                if (uphillElevation == downhillElevation)
                {
                    //dovrei escludere questa parete dal calcolo delle forze idrauliche perchè l'acqua c'è solo tra le mie due facce
                    return;

                }
                var wallElements = GetAllActiveWallElementByStage(stage);

                foreach (WallElement we in wallElements)
                {
                    if (we.Wall == wall)
                    {
                        // Warns for an element of this wall with a permeable section that spans
                        // the two levels; for example, uphill 10, downhill 4, ZMin 2 and Z 8 give
                        // 2 < 10 and 8 > 4, so the warning shows.
                        if (we.Section.Permeable == true && we.ZMin.Value < uphillElevation && we.Z.Value > downhillElevation)
                        {
                            System.Windows.MessageBox.Show(WallSectionsCatalogRes.WarningPermeableSection, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                            GeneralSection.PermeableWarningDisplayed = true;
                        }
                    }
                }
            }
        }
    }
}
