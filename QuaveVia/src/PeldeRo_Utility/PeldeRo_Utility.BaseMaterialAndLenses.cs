/*
 * Picks the soil layer that a slice base lies in, and supplies the geometry and stage lookups that
 * choice and its callers need. GetBaseMaterial walks the stratigraphy layers from the last index
 * to the first and branches on each layer's type. Horizontal layers are compared by elevation,
 * lens layers by crossing their edges at the slice's end X, and polyline layers through
 * FindMinXOnLens, FindMaxXOnLens and FindMinVerticalIntersectionOnLensByX.
 * GetBaseMaterialByClipper takes a different route: it tests the midpoint of the slice base
 * against each layer's polygons from SoilAnalyzer. The remaining static methods list a stage's
 * active wall elements, combined wall elements and walls, or map r and s to an X through four
 * corner shape functions; none of them keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using Clipper2Lib;
using FormulasLibrary;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using Point = System.Drawing.Point;
using System.Runtime.ConstrainedExecution;
using Point3D = System.Windows.Media.Media3D.Point3D;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

using log4net;

namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {

        /// <summary>
        /// Layers are tested from the highest index down, and the first branch that matches
        /// returns. Each branch compares the slice base's final point (X_Final_CS, Z_Final_CS)
        /// against the layer, and often compares Z_Final with Z_Initial to tell whether the base
        /// climbs or falls. When nothing matches, the method returns the empty SoilLayer created
        /// below, not null.
        /// </summary>
        public static SoilLayer GetBaseMaterial(Stratigraphy stratigraphy, SliceProperties slice)
        {

            // Placeholder result that is returned unchanged when no branch matches, so callers get
            // an empty SoilLayer instead of null.
            SoilLayer soilLayer1 = new SoilLayer();





            // With a single layer the else branch returns index 0 without checking any geometry.
            // Only stratigraphies with two or more layers go through the search.
            if (stratigraphy.SoilLayers.Count > 1)
            {
                // iLayer runs from Count down to 1 and is 1-based, so the current layer is at
                // index iLayer-1. iLayer-2 and iLayer-3 name the layers at the next lower indices.
                for (int iLayer = stratigraphy.SoilLayers.Count; iLayer >= 1; iLayer--)
                {

                    // With exactly two layers and the current one horizontal, the tests use
                    // indices 0 and 1 directly, whatever iLayer is. Example: elevations 0 and -5;
                    // Z_Final -3 is above -5 and below 0, so layer 0, while Z_Final -7 gives layer
                    // 1. A Z_Final above 0 passes none of the tests, so the loop moves on.
                    if (stratigraphy.SoilLayers[iLayer - 1].SoilLayerType == SoilLayerTypeEnum.HORIZONTAL &&
                        stratigraphy.SoilLayers.Count == 2)
                    {
                        // Exact double equality, so only a Z_Final identical to layer 1's
                        // elevation lands here. A base whose end is higher than its start takes
                        // layer 1; a flat or falling base takes layer 0.
                        if (slice.Z_Final_CS.Value.Value ==
                            stratigraphy.SoilLayers[1].HorizontalElevation.Value.Value)
                        {
                            if (slice.Z_Final_CS.Value.Value > slice.Z_Initial_CS.Value.Value)
                            {
                                soilLayer1 = stratigraphy.SoilLayers[1];
                                return soilLayer1;
                            }

                            soilLayer1 = stratigraphy.SoilLayers[0];
                            return soilLayer1;
                        }

                        // Strictly between the two elevations, so equal values fall to the
                        // equality tests below.
                        if (slice.Z_Final_CS.Value.Value >
                            stratigraphy.SoilLayers[1].HorizontalElevation.Value.Value)
                        {
                            if (slice.Z_Final_CS.Value.Value <
                                stratigraphy.SoilLayers[0].HorizontalElevation.Value.Value)
                            {
                                soilLayer1 = stratigraphy.SoilLayers[0];
                                return soilLayer1;
                            }
                        }

                        // Below layer 1's elevation the slice ends in layer 1, whatever the
                        // slice's direction.
                        if (slice.Z_Final_CS.Value.Value <
                            stratigraphy.SoilLayers[1].HorizontalElevation.Value.Value)
                        {
                            soilLayer1 = stratigraphy.SoilLayers[1];
                            return soilLayer1;
                        }

                        // On layer 0's elevation the choice is the reverse of the layer 1 case: a
                        // rising base takes layer 0, and a flat or falling base takes layer 1.
                        if (slice.Z_Final_CS.Value.Value ==
                            stratigraphy.SoilLayers[0].HorizontalElevation.Value.Value)
                        {
                            if (slice.Z_Final_CS.Value.Value > slice.Z_Initial_CS.Value.Value)
                            {
                                soilLayer1 = stratigraphy.SoilLayers[0];
                                return soilLayer1;
                            }

                            soilLayer1 = stratigraphy.SoilLayers[1];
                            return soilLayer1;
                        }


                    }


                    else if (stratigraphy.SoilLayers[iLayer - 1].SoilLayerType == SoilLayerTypeEnum.HORIZONTAL)
                    {
                        // General horizontal case. An exact match of Z_Final with the current
                        // layer's elevation is decided by direction: a rising base keeps the
                        // current layer, and any other base takes the layer at the next lower
                        // index.
                        if (slice.Z_Final_CS.Value.Value ==
                            stratigraphy.SoilLayers[iLayer - 1].HorizontalElevation.Value.Value)
                        {
                            if (slice.Z_Final_CS.Value.Value > slice.Z_Initial_CS.Value.Value)
                            {
                                soilLayer1 = stratigraphy.SoilLayers[iLayer - 1];
                                return soilLayer1;
                            }

                            // This reads index iLayer-2, the layer before the boundary. The first
                            // entry has none before it, so it takes itself.
                            soilLayer1 = stratigraphy.SoilLayers[Math.Max(iLayer - 2, 0)];

                            return soilLayer1;
                        }

                        // Only with iLayer above 2 do indices iLayer-2 and iLayer-3 both exist.
                        // Every path in this block ends in a return, so the first horizontal layer
                        // met with iLayer > 2 settles the result. With iLayer of 1 or 2 and no
                        // equality match, the loop moves on to the next lower index.
                        if (iLayer > 2)
                        {
                            // Same equality rule, applied one boundary higher in the list: a
                            // rising base takes iLayer-2, and any other base takes iLayer-3.
                            if (slice.Z_Final_CS.Value.Value ==
                                stratigraphy.SoilLayers[iLayer - 2].HorizontalElevation.Value.Value)
                            {
                                if (slice.Z_Final_CS.Value.Value > slice.Z_Initial_CS.Value.Value)
                                {
                                    soilLayer1 = stratigraphy.SoilLayers[iLayer - 2];
                                    return soilLayer1;
                                }

                                soilLayer1 = stratigraphy.SoilLayers[iLayer - 3];
                                return soilLayer1;
                            }

                            // A Z_Final on or above the current elevation but below the iLayer-2
                            // elevation takes iLayer-2. Example: elevations 0, -5, -10 at indices
                            // 0 to 2 and iLayer 3. Z_Final -7 is at least -10 and below -5, so the
                            // result is index 1.
                            if (slice.Z_Final_CS.Value.Value >=
                                stratigraphy.SoilLayers[iLayer - 1].HorizontalElevation
                                    .Value.Value)
                            {
                                if (slice.Z_Final_CS.Value.Value <
                                    stratigraphy.SoilLayers[iLayer - 2].HorizontalElevation
                                        .Value.Value)
                                {
                                    soilLayer1 = stratigraphy.SoilLayers[iLayer - 2];
                                    return soilLayer1;
                                }
                            }

                            // A Z_Final from the iLayer-2 elevation up to the iLayer-3 elevation,
                            // both inclusive, takes iLayer-3 when the start is also at or above
                            // the iLayer-2 elevation, or when the base does not fall. Example with
                            // the elevations above: Z_Final -3 and Z_Initial -4 gives index 0.
                            if (slice.Z_Final_CS.Value.Value >=
                                stratigraphy.SoilLayers[iLayer - 2].HorizontalElevation
                                    .Value.Value)
                            {
                                if (slice.Z_Final_CS.Value.Value <=
                                    stratigraphy.SoilLayers[iLayer - 3].HorizontalElevation
                                        .Value.Value)
                                {
                                    if (slice.Z_Initial_CS.Value.Value >=
                                        stratigraphy.SoilLayers[iLayer - 2].HorizontalElevation
                                            .Value.Value)
                                    {
                                        if (slice.Z_Final_CS.Value.Value <=
                                            stratigraphy.SoilLayers[iLayer - 3].HorizontalElevation
                                                .Value.Value)
                                        {
                                            soilLayer1 = stratigraphy.SoilLayers[iLayer - 3];
                                            return soilLayer1;
                                        }
                                    }

                                    // Reached only when the start lies below the iLayer-2
                                    // elevation while the end lies at or above it.
                                    if (slice.Z_Final_CS.Value.Value >=
                                        slice.Z_Initial_CS.Value.Value)
                                    {
                                        soilLayer1 = stratigraphy.SoilLayers[iLayer - 3];
                                        return soilLayer1;
                                    }

                                    soilLayer1 = stratigraphy.SoilLayers[iLayer - 2];
                                    return soilLayer1;
                                }
                            }

                            // Any other Z_Final returns the current layer. With the elevations
                            // above, Z_Final -12 (below -10) and Z_Final 2 (above 0) both give
                            // index 2.
                            soilLayer1 = stratigraphy.SoilLayers[iLayer - 1];
                            return soilLayer1;
                        }
                    }


                    else if (stratigraphy.SoilLayers[iLayer - 1].SoilLayerType == SoilLayerTypeEnum.LENS)
                    {
                        // Segments are taken from consecutive points, with the last point joined
                        // back to the first.
                        for (int iPoint = 0;
                             iPoint < stratigraphy.SoilLayers[iLayer - 1].Points.Count;
                             iPoint++)
                        {
                            // An edge is used only when its first point's X is at or left of
                            // X_Final and its second point's X is at or right of it. Edges are not
                            // reordered, so an edge drawn right to left fails this test unless
                            // both of its X values equal X_Final.
                            PointXZ PointXZ1 = stratigraphy.SoilLayers[iLayer - 1].Points[iPoint];
                            PointXZ PointXZ2 = stratigraphy.SoilLayers[iLayer - 1].Points[
                                (iPoint + 1) % stratigraphy.SoilLayers[iLayer - 1].Points.Count];
                            if (PointXZ2.X.Value.Value >= slice.X_Final_CS.Value.Value)
                            {
                                if (PointXZ1.X.Value.Value
                                    <= slice.X_Final_CS.Value.Value)
                                {
                                    // P3 is where the edge's line meets the vertical at X_Final.
                                    // OnSegment then keeps only crossings that lie within the edge
                                    // itself.
                                    PointXZ PointXZ3 = FormulasLibrary.FormulasLibrary.Intersect(
                                        PointXZ1, PointXZ2,
                                        slice.X_Final_CS.Value.Value);
                                    if (FormulasLibrary.FormulasLibrary.OnSegment(PointXZ1, PointXZ2,
                                            PointXZ3))
                                    {
                                        // The slice ends on this lens edge, within
                                        // Vertical_Tolerance. The answer then depends on where the
                                        // same edge sits at the slice's start X.
                                        if (Math.Abs(PointXZ3.Z.Value.Value
                                                     - slice.Z_Final_CS.Value.Value)
                                            < PelderoConstants.Vertical_Tolerance)
                                        {
                                            // P4 is the same edge's crossing at X_Initial. It
                                            // counts only if it also falls within the edge.
                                            PointXZ PointXZ4 = new PointXZ(FormulasLibrary
                                                .FormulasLibrary.Intersect(
                                                    PointXZ1, PointXZ2,
                                                    slice.X_Initial_CS.Value.Value));
                                            if (FormulasLibrary.FormulasLibrary.OnSegment(PointXZ1,
                                                    PointXZ2,
                                                    PointXZ4))
                                            {
                                                // When the edge lies below the slice start at
                                                // X_Initial, the layer at the next lower index is
                                                // returned. Otherwise the lens itself is returned.
                                                if (PointXZ4.Z.Value.Value
                                                    < slice.Z_Initial_CS.Value.Value)
                                                {
                                                    soilLayer1 = stratigraphy.SoilLayers[iLayer - 2];
                                                    return soilLayer1;
                                                }

                                                soilLayer1 = stratigraphy.SoilLayers[iLayer - 1];
                                                return soilLayer1;
                                            }

                                            // X_Initial lies outside this edge, so the edge's
                                            // first point height stands in for its height at the
                                            // start. If that is not above the start, the search
                                            // goes on to the next edge.
                                            if (PointXZ1.Z.Value.Value
                                                > slice.Z_Initial_CS.Value.Value)
                                            {
                                                soilLayer1 = stratigraphy.SoilLayers[iLayer - 1];
                                                return soilLayer1;
                                            }

                                            continue;
                                        }

                                        // An edge at or above the slice end at X_Final puts the
                                        // end inside the lens. An edge below it leaves the search
                                        // to the next edge, and then to the next layer.
                                        if (PointXZ3.Z.Value.Value
                                            >= slice.Z_Final_CS.Value.Value)
                                        {
                                            soilLayer1 = stratigraphy.SoilLayers[iLayer - 1];
                                            return soilLayer1;
                                        }

                                        continue;
                                    }
                                }

                            }
                        }
                    }


                    else if (stratigraphy.SoilLayers[iLayer - 1].SoilLayerType == SoilLayerTypeEnum.POLYLINE)
                    {
                        // PointXZ1 and PointXZ2 are the slice base's start and end. They are used
                        // as query points for the lowest polyline crossing at each end's X.
                        PointXZ PointXZ1 = new PointXZ(slice.X_Initial_CS.Value.Value,
                            slice.Z_Initial_CS.Value.Value);
                        PointXZ PointXZ2 = new PointXZ(slice.X_Final_CS.Value.Value,
                            slice.Z_Final_CS.Value.Value);

                        // LL and RR are the polyline's horizontal extent. Both are computed once
                        // per layer, and the edge loop uses them to skip the layer.
                        double LL = FindMinXOnLens(stratigraphy.SoilLayers[iLayer - 1]);
                        double RR = FindMaxXOnLens(stratigraphy.SoilLayers[iLayer - 1]);
                        for (int iPoint = 0;
                             iPoint <= stratigraphy.SoilLayers[iLayer - 1].Points.Count - 1;
                             iPoint++)
                        {
                            PointXZ Point1, Point2;
                            if (iPoint < stratigraphy.SoilLayers[iLayer - 1].Points.Count - 1)
                            {
                                Point1 = stratigraphy.SoilLayers[iLayer - 1].Points[iPoint];
                                Point2 = stratigraphy.SoilLayers[iLayer - 1].Points[iPoint + 1];
                            }
                            else
                            {
                                Point1 = stratigraphy.SoilLayers[iLayer - 1].Points[iPoint];
                                Point2 = stratigraphy.SoilLayers[iLayer - 1].Points[0];
                            }

                            // Reorders the pair so that Point1 holds the smaller X. This keeps the
                            // spanning test below independent of the direction the points were
                            // drawn in.
                            if (Point2.X.Value.Value < Point1.X.Value.Value)
                            {
                                PointXZ tempPoint = new PointXZ();
                                tempPoint = Point1;
                                Point1 = Point2;
                                Point2 = tempPoint;
                            }


                            // These four break tests depend only on LL, RR and the slice. They
                            // therefore leave the edge loop on its first pass, and move to the
                            // next layer, when the slice lies wholly left or right of the
                            // polyline.
                            if (slice.X_Final_CS.Value.Value < LL)
                            {
                                break;
                            }

                            if (slice.X_Initial_CS.Value.Value > RR)
                            {
                                break;
                            }

                            // A slice whose X range [X_Initial, X_Final) contains LL or RR
                            // straddles an end of the polyline. That layer is skipped. Example: LL
                            // 3 with a slice from X 2 to X 4 breaks out here.
                            if (LL >= slice.X_Initial_CS.Value.Value)
                            {
                                if (LL < slice.X_Final_CS.Value.Value)
                                {
                                    break;
                                }
                            }


                            if (RR >= slice.X_Initial_CS.Value.Value)
                            {
                                if (RR < slice.X_Final_CS.Value.Value)
                                {
                                    break;
                                }
                            }

                            if (slice.X_Initial_CS.Value.Value < RR)
                            {
                                if (slice.X_Final_CS.Value.Value > LL)
                                {
                                    // Uses the edge whose X range holds X_Final, with Point1.X
                                    // strictly left of it, so a vertex at exactly X_Final is
                                    // picked up by only one of its two edges.
                                    if (Point2.X.Value.Value >= PointXZ2.X.Value.Value)
                                    {
                                        if (Point1.X.Value.Value < PointXZ2.X.Value.Value)
                                        {


                                            // P4 is this edge's height at the slice end's X.
                                            PointXZ P4 = FormulasLibrary.FormulasLibrary.Intersect(
                                                Point1, Point2,
                                                slice.X_Final_CS.Value.Value);

                                            // zr is the lowest crossing of the whole polyline at
                                            // X_Final. Comparing P4 with zr tells whether this
                                            // edge is the polyline's lower side there.
                                            PointXZ zr = FindMinVerticalIntersectionOnLensByX(
                                                stratigraphy.SoilLayers[iLayer - 1],
                                                PointXZ2);
                                            if (FormulasLibrary.FormulasLibrary.OnSegment(Point1,
                                                    Point2, P4))
                                            {
                                                // zvs is the lowest crossing at the slice start's X.
                                                // It decides the start side the same way that zr and
                                                // P4 decide the end side.
                                                PointXZ zvs = new PointXZ(
                                                    FindMinVerticalIntersectionOnLensByX(
                                                        stratigraphy.SoilLayers[iLayer - 1],
                                                        PointXZ1));
                                                // This edge is the polyline's lowest at X_Final,
                                                // within Vertical_Tolerance.
                                                if (Math.Abs(zr.Z.Value.Value -
                                                             P4.Z.Value.Value) <=
                                                    PelderoConstants.Vertical_Tolerance)

                                                {
                                                    // The slice end lies on the lowest edge, so the
                                                    // start decides. A lowest crossing above the start
                                                    // gives iLayer-2, and one below gives iLayer-1. A
                                                    // crossing exactly equal to the start falls through
                                                    // to the tolerance test further down, which gives
                                                    // iLayer-1.
                                                    if (Math.Abs(P4.Z.Value.Value
                                                                 - PointXZ2.Z.Value.Value)
                                                        < PelderoConstants.Vertical_Tolerance)
                                                    {
                                                        if (zvs.Z.Value.Value > PointXZ1.Z.Value.Value)
                                                        {
                                                            soilLayer1 = stratigraphy.SoilLayers[iLayer - 2];
                                                            return soilLayer1;
                                                        }

                                                        if (zvs.Z.Value.Value < PointXZ1.Z.Value.Value)
                                                        {
                                                            soilLayer1 = stratigraphy.SoilLayers[iLayer - 1];
                                                            return soilLayer1;
                                                        }
                                                    }
                                                    else if (P4.Z.Value.Value
                                                             > PointXZ2.Z.Value.Value)
                                                    {
                                                        soilLayer1 = stratigraphy.SoilLayers[iLayer - 2];
                                                        return soilLayer1;
                                                    }

                                                    // Reached when the end lies above the lowest edge,
                                                    // or when the on-edge case is left undecided. The
                                                    // start is then classified against zvs: within
                                                    // tolerance or below gives iLayer-1, and above gives
                                                    // iLayer-2.
                                                    if (Math.Abs(zvs.Z.Value.Value
                                                                 - PointXZ1.Z.Value.Value)
                                                        < PelderoConstants.Vertical_Tolerance)
                                                    {
                                                        soilLayer1 = stratigraphy.SoilLayers[iLayer - 1];
                                                        return soilLayer1;
                                                    }


                                                    if (zvs.Z.Value.Value > PointXZ1.Z.Value.Value)
                                                    {
                                                        soilLayer1 = stratigraphy.SoilLayers[iLayer - 2];
                                                        return soilLayer1;
                                                    }

                                                    if (zvs.Z.Value.Value < PointXZ1.Z.Value.Value)
                                                    {
                                                        soilLayer1 = stratigraphy.SoilLayers[iLayer - 1];
                                                        return soilLayer1;
                                                    }
                                                }
                                                else
                                                {
                                                    // This edge is not the polyline's lowest at X_Final.
                                                    // zr is compared with the slice end instead: a zr
                                                    // above the end gives iLayer-2.
                                                    if (zr.Z.Value.Value > slice.Z_Final_CS.Value.Value)
                                                    {
                                                        soilLayer1 = stratigraphy.SoilLayers[iLayer - 2];
                                                        return soilLayer1;
                                                    }

                                                    // A zr below the end hands the decision to the start
                                                    // side, which uses the same zvs rules as the branch
                                                    // above. A zr exactly equal to Z_Final matches
                                                    // neither test and returns nothing for this edge.
                                                    if (zr.Z.Value.Value < slice.Z_Final_CS.Value.Value)
                                                    {
                                                        if (Math.Abs(zvs.Z.Value.Value
                                                                     - PointXZ1.Z.Value.Value)
                                                            < PelderoConstants.Vertical_Tolerance)
                                                        {
                                                            soilLayer1 = stratigraphy.SoilLayers[iLayer - 1];
                                                            return soilLayer1;
                                                        }

                                                        if (zvs.Z.Value.Value > PointXZ1.Z.Value.Value)
                                                        {
                                                            soilLayer1 = stratigraphy.SoilLayers[iLayer - 2];
                                                            return soilLayer1;
                                                        }

                                                        if (zvs.Z.Value.Value < PointXZ1.Z.Value.Value)
                                                        {
                                                            soilLayer1 = stratigraphy.SoilLayers[iLayer - 1];
                                                            return soilLayer1;
                                                        }
                                                    }
                                                }
                                            }



                                        }

                                    }
                                }
                            }

                        }
                    }
                }
            }
            else
            {
                // One-layer stratigraphy: index 0 is the answer without any geometric test.
                soilLayer1 = stratigraphy.SoilLayers[0];
                return soilLayer1;
            }

            // Reached when no layer or edge decided the case. The placeholder from the top of the
            // method is returned.
            return soilLayer1;
        }


        /// <summary>
        /// Classifies the slice by a single point, the midpoint of its base, tested against the
        /// polygons SoilAnalyzer builds for each layer of the stage's stratigraphy.
        /// </summary>
        public static SoilLayer GetBaseMaterialByClipper(Stage stage, SliceProperties slice)
        {


            Stratigraphy stratigraphy = stage.Parent.Stratigraphy;


            // Midpoint of the base. Example: a base from (0, -2) to (4, -6) is tested at (2, -4).
            PointXZ resultPointXZ = new PointXZ(
                (slice.X_Initial_CS.Value.Value + slice.X_Final_CS.Value.Value) / 2.0d,
                (slice.Z_Initial_CS.Value.Value + slice.Z_Final_CS.Value.Value) / 2.0d);

            // Walks from the last index to the first and returns on the first hit. Where layer
            // polygons overlap, the layer with the higher index wins.
            for (int iLayer = stratigraphy.SoilLayers.Count - 1; iLayer > -1; iLayer--)
            {
                // A null or empty polygon set leaves the layer out of the test.
                PathsD polygons =
                    SoilAnalyzer.GetPolygonsForSoilLayer(stage,
                        stratigraphy.SoilLayers[iLayer], stratigraphy, true, null, false);
                if (polygons != null && polygons.Count > 0)
                {
                    for (int iPoligons = 0;
                         iPoligons < polygons.Count;
                         iPoligons++)
                    {
                        // Only whether the call returns null matters here: any non-null result
                        // selects the layer currently being scanned.
                        SoilLayer intersectPoint =
                            SoilAnalyzer.GetIntersectionSoilLayerSliceBase(stage,
                                stratigraphy.SoilLayers[iLayer], polygons[iPoligons],
                                resultPointXZ);
                        if (intersectPoint != null)
                        {
                            return stratigraphy.SoilLayers[iLayer];
                        }

                    }
                }
            }

            // With no polygon matched, a fresh SoilLayer is returned instead of null.
            return new SoilLayer();
        }

        /// <summary>
        /// Returns the highest crossing of the closed point loop with the vertical at point's X, or
        /// a crossing within Vertical_Tolerance of it. The first pass finds the reference, and the
        /// second pass picks the reported point. Example: crossings at Z 3 and -1 give maxZPoint 3;
        /// the edge at -1 then sets outPoint back to maxZPoint, so 3 is returned.
        /// </summary>
        public static PointXZ FindMaxVerticalIntersectionOnLensByX(SoilLayer layer, PointXZ point)
        {
            // Only point's X is used; its Z plays no part.
            double X00 = point.X.Value.Value;
            PointXZ Point1;
            PointXZ Point2;
            PointXZ maxZPoint = new PointXZ();
            PointXZ res;
            PointXZ outPoint = new PointXZ();
            // hasReference lets the first on-segment crossing become the reference whatever its Z.
            // This avoids a comparison against the default maxZPoint.
            bool hasReference = false;
            for (int iPoint = 0; iPoint < layer.Points.Count; iPoint++)
            {
                // At the end of the point list, the pair falls back to the closing edge from the
                // last point to the first.
                if (iPoint < layer.Points.Count - 1)
                {
                    Point1 = layer.Points[iPoint];
                    Point2 = layer.Points[iPoint + 1];
                }
                else
                {
                    Point1 = layer.Points[layer.Points.Count - 1];
                    Point2 = layer.Points[0];
                }

                // The first pass keeps the highest on-segment crossing as the reference that the
                // second pass compares against.
                res = FormulasLibrary.FormulasLibrary.Intersect(Point1, Point2, X00);
                if (FormulasLibrary.FormulasLibrary.OnSegment(Point1, Point2, res) &&
                    (!hasReference || res.Z.Value.Value > maxZPoint.Z.Value.Value))
                {
                    maxZPoint = res;
                    hasReference = true;
                }
            }

            // Every on-segment edge overwrites outPoint, so the last such edge in point order
            // decides. Because no crossing exceeds the reference, the result is the reference or a
            // crossing within tolerance of it.
            for (int iPoint = 0; iPoint < layer.Points.Count; iPoint++)
            {
                if (iPoint < layer.Points.Count - 1)
                {
                    Point1 = layer.Points[iPoint];
                    Point2 = layer.Points[iPoint + 1];
                }
                else
                {
                    Point1 = layer.Points[layer.Points.Count - 1];
                    Point2 = layer.Points[0];
                }

                res = FormulasLibrary.FormulasLibrary.Intersect(Point1, Point2,
                    X00);
                if (FormulasLibrary.FormulasLibrary.OnSegment(Point1, Point2,
                        res))
                {
                    // The second pass sets outPoint to the reference, or to a crossing within
                    // Vertical_Tolerance of it, so the highest crossing is returned. With no
                    // crossing it stays a default PointXZ.
                    if (Math.Abs(res.Z.Value.Value - maxZPoint.Z.Value.Value) <
                        PelderoConstants.Vertical_Tolerance)
                    {
                        outPoint = res;
                    }
                    else if (res.Z.Value.Value > maxZPoint.Z.Value.Value)
                    {
                        outPoint = res;
                    }
                    else
                    {
                        outPoint = maxZPoint;
                    }
                }
            }

            // A default PointXZ when no edge reaches the vertical at X00.
            return outPoint;
        }

        /// <summary>
        /// Smallest X over all points. The seed reads Points[0], so the layer needs at least one
        /// point. Example: X values 4, 1 and 7 give 1.
        /// </summary>
        public static double FindMinXOnLens(SoilLayer layer)
        {
            double resValue = layer.Points[0].X.Value.Value;
            for (int iPoint = 0; iPoint < layer.Points.Count; iPoint++)
            {
                if (resValue > layer.Points[iPoint].X.Value.Value)
                {
                    resValue = layer.Points[iPoint].X.Value.Value;
                }
            }

            return resValue;
        }

        /// <summary>
        /// Largest X over all points, with the same seed rule as FindMinXOnLens. Example: X values
        /// 4, 1 and 7 give 7.
        /// </summary>
        public static double FindMaxXOnLens(SoilLayer layer)
        {
            double resValue = layer.Points[0].X.Value.Value;
            for (int iPoint = 0; iPoint < layer.Points.Count; iPoint++)
            {
                if (resValue < layer.Points[iPoint].X.Value.Value)
                {
                    resValue = layer.Points[iPoint].X.Value.Value;
                }
            }

            return resValue;
        }

        /// <summary>
        /// Mirrors FindMaxVerticalIntersectionOnLensByX but prefers the lower crossing. The
        /// reference is held in minZPoint.
        /// </summary>
        public static PointXZ FindMinVerticalIntersectionOnLensByX(
            SoilLayer layer, PointXZ point)
        {
            // Only point's X is used. GetBaseMaterial calls this with a slice base's start or end
            // to find the polyline's lowest crossing at that X.
            double X00 = point.X.Value.Value;
            PointXZ Point1;
            PointXZ Point2;
            PointXZ minZPoint = new PointXZ();
            PointXZ res;
            PointXZ outPoint = new PointXZ();
            bool hasReference = false;
            for (int iPoint = 0; iPoint < layer.Points.Count; iPoint++)
            {
                if (iPoint < layer.Points.Count - 1)
                {
                    Point1 = layer.Points[iPoint];
                    Point2 = layer.Points[iPoint + 1];
                }
                else
                {
                    Point1 = layer.Points[layer.Points.Count - 1];
                    Point2 = layer.Points[0];
                }

                res = FormulasLibrary.FormulasLibrary.Intersect(Point1, Point2, X00);
                if (FormulasLibrary.FormulasLibrary.OnSegment(Point1, Point2, res) &&
                    (!hasReference || res.Z.Value.Value < minZPoint.Z.Value.Value))
                {
                    minZPoint = res;
                    hasReference = true;
                }
            }

            // Example: crossings at Z 3 and -1 give minZPoint -1; the edge at 3 sets outPoint back
            // to minZPoint, so -1 is returned.
            for (int iPoint = 0; iPoint < layer.Points.Count; iPoint++)
            {
                if (iPoint < layer.Points.Count - 1)
                {
                    Point1 = layer.Points[iPoint];
                    Point2 = layer.Points[iPoint + 1];
                }
                else
                {
                    Point1 = layer.Points[layer.Points.Count - 1];
                    Point2 = layer.Points[0];
                }

                res = FormulasLibrary.FormulasLibrary.Intersect(Point1, Point2,
                    X00);
                if (FormulasLibrary.FormulasLibrary.OnSegment(Point1, Point2,
                        res))
                {
                    if (Math.Abs(res.Z.Value.Value - minZPoint.Z.Value.Value) <
                        PelderoConstants.Vertical_Tolerance)
                    {
                        outPoint = res;
                    }
                    else if (res.Z.Value.Value < minZPoint.Z.Value.Value)
                    {
                        outPoint = res;
                    }
                    else
                    {
                        outPoint = minZPoint;
                    }
                }
            }

            // A default PointXZ when no edge crosses the vertical at X00.
            return outPoint;
        }

        /// <summary>
        /// Lists the wall elements flagged Active for this stage, reading the per-element,
        /// per-stage data held on the stage's parent. The result is empty when none is active.
        /// </summary>
        public static List<WallElement> GetAllActiveWallElementByStage(Stage stage)
        {
            List<WallElement> activeWallElements = new List<WallElement>();
            Dictionary<WallElement, Dictionary<Stage, WallElementStageDependentData>>
                stageWallElementDependentDataDictionary = stage.Parent
                    .StageWallElementDependentDataDictionary;
            // The outer loop runs over elements and the inner loop over each element's per-stage
            // entries. Elements are added in dictionary enumeration order.
            foreach (KeyValuePair<WallElement, Dictionary<Stage, WallElementStageDependentData>> wallElementStageDataDictionary
                     in stageWallElementDependentDataDictionary)
            {
                WallElement wallElement = wallElementStageDataDictionary.Key;
                foreach (KeyValuePair<Stage, WallElementStageDependentData> stageWallElementStageKVP
                         in wallElementStageDataDictionary
                             .Value)
                {
                    Stage inputStage = stageWallElementStageKVP.Key;
                    WallElementStageDependentData
                        currentWallElementStageDependentData = stageWallElementStageKVP.Value;
                    // The stage is matched by reference, not by Equals or a keyed lookup. Only
                    // entries whose key is this very Stage object count.
                    if (ReferenceEquals(inputStage, stage) &&
                        currentWallElementStageDependentData.Active)
                    {
                        activeWallElements.Add(wallElement);
                    }
                }
            }

            return activeWallElements;
        }

        /// <summary>
        /// Same scan as GetAllActiveWallElementByStage, run over the parent's combined-wall-element
        /// dictionary and its CombinedWallElementStageDependentData.
        /// </summary>
        public static List<CombinedWallElement> GetAllActiveCombinedWallElementByStage(
            Stage stage)
        {
            List<CombinedWallElement> activeWallElements = new List<CombinedWallElement>();
            Dictionary<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>>
                stageWallElementDependentDataDictionary = stage.Parent
                    .StageCombinedWallElementDependentDataDictionary;
            foreach (
                KeyValuePair<CombinedWallElement, Dictionary<Stage, CombinedWallElementStageDependentData>>
                    wallElementStageDataDictionary
                in stageWallElementDependentDataDictionary)
            {
                CombinedWallElement combinedWallElement = wallElementStageDataDictionary.Key;
                foreach (
                    KeyValuePair<Stage, CombinedWallElementStageDependentData>
                        stageWallElementStageKVP
                    in wallElementStageDataDictionary
                        .Value)
                {
                    Stage inputStage = stageWallElementStageKVP.Key;
                    CombinedWallElementStageDependentData
                        currentCombinedWallElementStageDependentData = stageWallElementStageKVP
                            .Value;
                    // Reference match on the stage plus the Active flag, as for plain wall
                    // elements.
                    if (ReferenceEquals(inputStage, stage) &&
                        currentCombinedWallElementStageDependentData.Active)
                    {
                        activeWallElements.Add(combinedWallElement);
                    }
                }
            }

            return activeWallElements;
        }

        /// <summary>
        /// Returns zero, one or two walls, with the left wall before the right one. A wall is
        /// included only when it is set and IsEnabled.
        /// </summary>
        public static List<Wall> GetActiveWallByStage(Stage stage)
        {
            List<Wall> resultListOfWalls = new List<Wall>();
            if (stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled)
            {
                resultListOfWalls.Add(stage.Parent.WallLeft);
            }

            if (stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled)
            {
                resultListOfWalls.Add(stage.Parent.WallRight);
            }

            return resultListOfWalls;
        }

        /// <summary>
        /// Maps the local coordinates r and s to a global X. Each corner's shape function value
        /// weights that corner's X. Corners A, B, C and D go to shape function numbers 1 to 4.
        /// </summary>
        public static double ConvertFromRToX(double r, double s, SlopeStabilityAnalysisProperty slopeProperty)
        {
            // One weight per corner, filled by CalculateShapeFunctionH with a 1-based corner
            // number.
            double[] shapeFunctionsResult = new double[4] { 0, 0, 0, 0 };
            for (int cornerNumber = 0; cornerNumber < 4; cornerNumber++)
            {
                shapeFunctionsResult[cornerNumber] =
                    FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, cornerNumber + 1);
            }

            // Weighted sum of the corner X values. Example: if all four weights come out as 0.25,
            // corner X values 0, 10, 10 and 0 give 5.
            return slopeProperty.PointA.X.Value.Value * shapeFunctionsResult[0] +
                   slopeProperty.PointB.X.Value.Value * shapeFunctionsResult[1] +
                   slopeProperty.PointC.X.Value.Value * shapeFunctionsResult[2] +
                   slopeProperty.PointD.X.Value.Value * shapeFunctionsResult[3];

        }




    }
}
