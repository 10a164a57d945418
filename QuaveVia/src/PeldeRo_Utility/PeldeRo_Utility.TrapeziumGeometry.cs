/*
 * Builds the point sets used to split the calculation slices into elementary trapeziums, and
 * supplies the small 2D geometry routines that work on them. Strip surcharge ends and interior top
 * line vertices are kept when they fall inside the x span of the slices. DefineElementaryTrapezium
 * first gathers candidate points: layer vertices, layer crossings and similar points from
 * AddPuntiCalcolo, plus the corners of every slice. At each candidate's x it then adds the points
 * where that vertical crosses the top line, the slice bottom, the water line and the layer
 * boundaries. Every list is ordered with PointComparer, by x and then by z. Slice coordinates can
 * also be appended to a text file as "x;z" lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;
using FormulasLibrary;
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Forms;
using ModelObject = ParatiePlusModel.Model.ModelObject;
using PhysicalQuantities = ParatiePlusModel.Model.PhysicalQuantities;

namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {

        /// <summary>
        /// Returns an empty list unless there are at least two slices. The x span runs from the
        /// first slice's X_Initial_CS to the last slice's X_Final_CS, so the slices are expected in
        /// left-to-right order. Each surcharge that is active in this stage adds its start point,
        /// and, if distributed, its end point, when that x lies within the span, ends included. The
        /// z of each point is the surcharge's Quota. Example: with a span of 2 to 10, a strip from
        /// 1 to 5 adds only (5, Quota).
        /// </summary>
        public static List<PointXZ> InsertStripPointsInSlice(Stage stage, List<SliceProperties> listSlices)
        {
            List<PointXZ> strip = new List<PointXZ>();
            if (listSlices.Count > 1)
            {
                double x_min = listSlices[0].X_Initial_CS.Value.Value;
                double x_max = listSlices[listSlices.Count - 1].X_Final_CS.Value.Value;

                foreach (ModelObject.SurfaceSurcharge stripUC in stage.Parent.SurfaceSurchargeList)
                {
                    // The two nested ContainsKey checks skip surcharges that have no data for this
                    // stage, before the Active flag is read through the indexers.
                    if (stage.Parent.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(stripUC))
                    {
                        if (stage.Parent.StageSurfaceSurchargeDependentDataDictionary[stripUC].ContainsKey(stage))
                        {
                            if (stage.Parent.StageSurfaceSurchargeDependentDataDictionary[stripUC][stage].Active)
                            {
                                if (stripUC.StartX.Value.Value >= x_min)
                                {
                                    if (stripUC.StartX.Value.Value <= x_max)
                                    {
                                        strip.Add(new PointXZ(stripUC.StartX.Value.Value, stripUC.Quota.Value.Value));
                                    }
                                }
                                // A concentrated surcharge has only a start point, so its EndX is
                                // never read.
                                if (stripUC.Concentrated == false)
                                {
                                    if (stripUC.EndX.Value.Value <= x_max)
                                    {
                                        if (stripUC.EndX.Value.Value >= x_min)
                                        {
                                            strip.Add(new PointXZ(stripUC.EndX.Value.Value, stripUC.Quota.Value.Value));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return strip;
        }

        /// <summary>
        /// Collects the interior points of each top line part (the first and last point of every
        /// part are skipped, and parts with two or fewer points add nothing) that lie within the x
        /// span of the slices. lastzminsertindex is always Count - 1 of the result.
        /// lastzminsertIstance records that the last point added had the same x as the one before
        /// it.
        /// </summary>
        public static List<PointXZ> InsertTopLinePointsInSlice(Stage stage, List<SliceProperties> listSlices)
        {
            var lastzminsertIstance = false;
            int lastzminsertindex = -1;
            List<PointXZ> topLinePointsInSlice = new List<PointXZ>();
            if (listSlices.Count > 1)
            {
                double x_min = listSlices[0].X_Initial_CS.Value.Value;
                double x_max = listSlices[listSlices.Count - 1].X_Final_CS.Value.Value;

                foreach (ModelObject.TopLinePart part in stage.TopLine.TopLineParts)
                {
                    if (part.Points.Count > 2)
                    {
                        for (int i = 1; i < part.Points.Count - 1; i++)
                        {
                            PointXZ point = part.Points[i];
                            // The range test and the append run once for every active wall visited
                            // before a wall with exactly the same x as the point. Reaching such a
                            // wall ends the loop for this point.
                            foreach (Wall wall in GetActiveWallByStage(stage))
                            {
                                if (point.X.Value.Value == wall.X.Value.Value)
                                {
                                    break;
                                }
                                if (point.X.Value.Value <= x_max)
                                {
                                    if (point.X.Value.Value >= x_min)
                                    {

                                        if (lastzminsertindex >= 0)
                                        {
                                            // Limits a run of points with the same x to its first
                                            // and its latest point. This keeps the two ends of a
                                            // vertical step. Trace for x values 4, 4, 4: the first
                                            // is added at index 0. The second sets the flag and is
                                            // added at index 1. The third finds the flag set,
                                            // removes index 1 and is added in its place.
                                            if (point.X.Value.Value == topLinePointsInSlice[lastzminsertindex].X.Value.Value)
                                            {
                                                //repeated point check
                                                if (lastzminsertIstance)
                                                {
                                                    //delete repeated point
                                                    topLinePointsInSlice.RemoveAt(lastzminsertindex);
                                                    lastzminsertindex--;

                                                }
                                                else
                                                {
                                                    lastzminsertIstance = true;
                                                }
                                            }
                                            else
                                            {
                                                // A different x ends the run, so the next repeat is
                                                // kept again.
                                                lastzminsertIstance = false;
                                            }
                                        }
                                        topLinePointsInSlice.Add(point);
                                        lastzminsertindex++;

                                    }
                                }
                            }
                        }
                    }
                }
            }
            return topLinePointsInSlice;
        }

        /// <summary>
        /// Appends the slices to the file in list order, each block written by PropertyToPrint.
        /// </summary>
        public static void SliceStamp(String fileName, List<SliceProperties> Slice_to_add)
        {
            for (int i = 0; i < Slice_to_add.Count; i++)
            {
                PropertyToPrint(fileName, Slice_to_add[i]);
            }
        }

        /// <summary>
        /// Appends one block per slice with four "x;z" lines: CS start, CS end, TL start and TL
        /// end, then a blank line. Values are formatted by PeldeRo_Formulas.FormatDouble and lines
        /// end in "\n". AppendAllText creates the file if it does not exist.
        /// </summary>
        public static void PropertyToPrint(String fileName, SliceProperties slice)
        {
            System.IO.File.AppendAllText(fileName, PeldeRo_Formulas.FormatDouble(slice.X_Initial_CS.Value.Value) + ";" + PeldeRo_Formulas.FormatDouble(slice.Z_Initial_CS.Value.Value) + "\n"
                                                          + PeldeRo_Formulas.FormatDouble(slice.X_Final_CS.Value.Value) + ";" + PeldeRo_Formulas.FormatDouble(slice.Z_Final_CS.Value.Value) + "\n"
                                                          + PeldeRo_Formulas.FormatDouble(slice.X_Initial_TL.Value.Value) + ";" + PeldeRo_Formulas.FormatDouble(slice.Z_Initial_TL.Value.Value) + "\n"
                                                          + PeldeRo_Formulas.FormatDouble(slice.X_Final_TL.Value.Value) + ";" + PeldeRo_Formulas.FormatDouble(slice.Z_Final_TL.Value.Value) + "\n"
                                                          + "\n");
        }

        /// <summary>
        /// The trapezium has vertical parallel sides at x_left and x_right. Area = (left height +
        /// right height) × width / 2, and the absolute values make the order of each min/max pair
        /// irrelevant. Example: x from 0 to 2 with heights 3 and 1 gives (3 + 1) × 2 / 2 = 4.
        /// </summary>
        public static double CalculateTrapeziumArea(double x_left, double x_right, double z_left_min, double z_left_max, double z_right_min, double z_right_max)
        {
            
            var left_height =  (Math.Abs(z_left_min - z_left_max));
            var right_height = (Math.Abs(z_right_min - z_right_max));
            var base_ = (Math.Abs(x_right - x_left));
            return ((left_height + right_height) * base_) / 2;
        }

        public static bool IsZOverTheLine(PointXZ point_left, PointXZ point_right, PointXZ point_object)
        {
            // Uses the slope m and intercept q of the line through the two points to find the
            // line's z at the object's x. A point exactly on the line counts as over it.
            var m = FormulasLibrary.FormulasLibrary.CoeffAng(point_left, point_right);
            var q = FormulasLibrary.FormulasLibrary.TermNoto(point_left, m);
            var z_line = m * point_object.X.Value.Value + q;
            var result = false;
            if (point_object.Z.Value.Value >= z_line)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Comparison for List.Sort: orders by x ascending, then by z ascending. Example: (1, 2)
        /// before (1, 3) gives -1. Both coordinates are rounded to 13 decimals first, so values
        /// that differ only past that digit compare as equal.
        /// </summary>
        public static int PointComparer(PointXZ p1, PointXZ p2)
        {
            double p1_x = Math.Round(p1.X.Value.Value, 13);
            double p1_z = Math.Round(p1.Z.Value.Value, 13);
            double p2_x = Math.Round(p2.X.Value.Value, 13);
            double p2_z = Math.Round(p2.Z.Value.Value, 13);
            
            if (p1_x < p2_x)
            {
                return -1;
            }
            else if (p1_x > p2_x)
            {
                return 1;
            }
            else
            {
                if (p1_z < p2_z)
                {
                    return -1;
                }
                else if (p1_z > p2_z)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Compares both coordinates exactly, with no rounding, unlike PointComparer.
        /// </summary>
        public static bool PointEquals(PointXZ p1, PointXZ p2)
        {
            if (p1.X.Value.Value == p2.X.Value.Value)
            {
                if (p1.Z.Value.Value == p2.Z.Value.Value)
                {
                    return true;
                }
            }
            return false;
        }

        public static double CalculateArea3Points(PointXZ pointJ, PointXZ pointK, PointXZ pointI)
        {
            // Calculation of vector J->K
            var vectorJK_x = pointK.X.Value.Value - pointJ.X.Value.Value;
            var vectorJK_z = pointK.Z.Value.Value - pointJ.Z.Value.Value;

            // Calculation of vector J->I
            var vectorJI_x = pointI.X.Value.Value - pointJ.X.Value.Value;
            var vectorJI_z = pointI.Z.Value.Value - pointJ.Z.Value.Value;

            // Calculation of area
            var areaTriangle = (vectorJK_x * vectorJI_z - vectorJK_z * vectorJI_x) / 2;

            return areaTriangle;
        }

        /// <summary>
        /// Returns two (dx, dz) tuples in this order: I-&gt;J first, then J-&gt;K.
        /// </summary>
        public static List<Tuple<double, double>> CalculateVectorsComponents(PointXZ pointI, PointXZ pointJ, PointXZ pointK)
        {
            List<Tuple<double, double>> listResult = new List<Tuple<double, double>>();

            // Calculation of vector I->J
            var vectorKJ_x = pointJ.X.Value.Value - pointI.X.Value.Value;
            var vectorKJ_z = pointJ.Z.Value.Value - pointI.Z.Value.Value;

            // Calculation of vector J->K
            var vectorJK_x = pointK.X.Value.Value - pointJ.X.Value.Value;
            var vectorJK_z = pointK.Z.Value.Value - pointJ.Z.Value.Value;



            Tuple<double, double> tuple1 = new Tuple<double, double>(vectorKJ_x, vectorKJ_z);
            Tuple<double, double> tuple2 = new Tuple<double, double>(vectorJK_x, vectorJK_z);

            listResult.Add(tuple1);
            listResult.Add(tuple2);

            return listResult;
        }

        /// <summary>
        /// Returns (dx, dz) of the vector from point1 to point2.
        /// </summary>
        public static Tuple<double, double> CalculateVectorComponents(PointXZ point1, PointXZ point2)
        {
            // Calculation of vector P1->P2
            var vectorP1P2_x = point2.X.Value.Value - point1.X.Value.Value;
            var vectorP1P2_z = point2.Z.Value.Value - point1.Z.Value.Value;

            return new Tuple<double, double>(vectorP1P2_x, vectorP1P2_z);
        }

        /// <summary>
        /// Dot product of J-&gt;K and J-&gt;I, where zero means the two vectors are perpendicular.
        /// </summary>
        public static double CalculateDotProduct(PointXZ pointJ, PointXZ pointK, PointXZ pointI)
        {
            // Calculation of vector J->K
            var vectorJK_x = pointK.X.Value.Value - pointJ.X.Value.Value;
            var vectorJK_z = pointK.Z.Value.Value - pointJ.Z.Value.Value;

            // Calculation of vector J->I
            var vectorJI_x = pointI.X.Value.Value - pointJ.X.Value.Value;
            var vectorJI_z = pointI.Z.Value.Value - pointJ.Z.Value.Value;

            // component to calculate tolerance
            var max_Coordinate_Value = Math.Max(MaxAbs(pointI), MaxAbs(pointJ));
            max_Coordinate_Value = Math.Max(max_Coordinate_Value, MaxAbs(pointK));

            // Calculation of scalar product
            var scalarProduct = vectorJK_x * vectorJI_x + vectorJK_z * vectorJI_z;
            if (Math.Abs(scalarProduct) < FormulasLibrary.FormulasLibrary.PeldeRo_Tolerance * max_Coordinate_Value)
            {
                scalarProduct = 0;
            }
            return scalarProduct;
        }

        //Return the max value between x and z point
        public static double MaxAbs(PointXZ p1)
        {
            return Math.Max(Math.Abs(p1.X.Value.Value), Math.Abs(p1.Z.Value.Value));
        }

        public static double CalculateVectorProduct(PointXZ pointJ, PointXZ pointK, PointXZ pointI)
        {
            // Calculation of vector J->K
            var vectorJK_x = pointK.X.Value.Value - pointJ.X.Value.Value;
            var vectorJK_z = pointK.Z.Value.Value - pointJ.Z.Value.Value;

            // Calculation of vector J->I
            var vectorJI_x = pointI.X.Value.Value - pointJ.X.Value.Value;
            var vectorJI_z = pointI.Z.Value.Value - pointJ.Z.Value.Value;


            // Calculation of vector product
            var vectorProduct = vectorJK_x * vectorJI_z - vectorJK_z * vectorJI_x;

            return vectorProduct;
        }
        
        /// <summary>
        /// Euclidean distance from J to K.
        /// </summary>
        public static double CalculateVectorNorm(PointXZ pointJ, PointXZ pointK)
        {
            // Calculation of vector J->K
            var vectorJK_x = pointK.X.Value.Value - pointJ.X.Value.Value;
            var vectorJK_z = pointK.Z.Value.Value - pointJ.Z.Value.Value;


            // Calculation of vector norm
            var vectorNorm = Math.Sqrt(vectorJK_x * vectorJK_x + vectorJK_z * vectorJK_z);

            return vectorNorm;
        }

        /// <summary>
        /// Returns the sorted, duplicate-free vertex set of the elementary trapeziums. pointsK
        /// starts with every slice's four corners and the calculation points that lie inside some
        /// slice. Then, at each x in pointsK, the crossings with the top line, the slice bottom,
        /// the water line and the layer boundaries are added. The final sort places the points of
        /// each vertical together in z order.
        /// </summary>
        public static List<PointXZ> DefineElementaryTrapezium(DesignSection designSection, Stage stage, List<SliceProperties> CalculationSlices, Stratigraphy currentStratigraphy, TopLine topLine, CriticalSurface criticalSurface, List<PointXZ> isocurve0)
        {
            var pointsI = AddPuntiCalcolo(stage);
            var pointsK = new List<PointXZ>();
            var topL = GetTopLinePoints(stage);
            List<PointXZ> water = new List<PointXZ>();
            // With filtration analysis the phreatic line is the isocurve0 passed in; otherwise it
            // is taken from the stage's water data.
            if (stage.Water.UseFiltrationAnalysis)
            {
                water = isocurve0;
            }
            else
            {
                water = GetWaterPoints(stage);
            }
            foreach (SliceProperties slice in CalculationSlices)
            {
                // pointJ_bottomSlice and pointJ_topSlice are the start and end of the slice's CS
                // chord, built from raw doubles. They are used only for the range and line tests
                // below.
                var pointJ_bottomSlice = new PointXZ(slice.X_Initial_CS.Value.Value, slice.Z_Initial_CS.Value.Value);
                var pointJ_topSlice = new PointXZ(slice.X_Final_CS.Value.Value, slice.Z_Final_CS.Value.Value);
                var pointJTemp1_bottomSlice = new PointXZ(slice.X_Initial_CS, slice.Z_Initial_CS);
                var pointJTemp1_topSlice = new PointXZ(slice.X_Final_CS, slice.Z_Final_CS);

                var pointJTemp2_bottomSlice = new PointXZ(slice.X_Initial_TL, slice.Z_Initial_TL);
                var pointJTemp2_topSlice = new PointXZ(slice.X_Final_TL, slice.Z_Final_TL);

                // The Contains checks keep each corner only once, as judged by PointXZ's own
                // equality. Adjacent slices can give the same corner.
                if (!pointsK.Contains(pointJTemp1_bottomSlice))
                    pointsK.Add(pointJTemp1_bottomSlice);

                if (!pointsK.Contains(pointJTemp1_topSlice))
                    pointsK.Add(pointJTemp1_topSlice);

                if (!pointsK.Contains(pointJTemp2_bottomSlice))
                    pointsK.Add(pointJTemp2_bottomSlice);

                if (!pointsK.Contains(pointJTemp2_topSlice))
                    pointsK.Add(pointJTemp2_topSlice);



                foreach (PointXZ pointI in pointsI)
                {
                    // The x range is half-open, so a point on the boundary between two slices is
                    // tested only with the slice it starts.
                    if (pointI.X.Value.Value >= (pointJ_bottomSlice.X.Value.Value))
                    {
                        if (pointI.X.Value.Value < (pointJ_topSlice.X.Value.Value))
                        {
                            //char check on TopLine
                            var pointTLZOnI = GetZOnTopLineByX(topLine, pointI.X.Value.Value);
                            
                            
                            // Keeps a calculation point when it lies on or above the slice's CS
                            // chord and on or below the top line at its x. Both tests compare
                            // values rounded to Round_Tolerance decimals.
                            var m = FormulasLibrary.FormulasLibrary.CoeffAng(pointJ_bottomSlice, pointJ_topSlice);
                            var q = FormulasLibrary.FormulasLibrary.TermNoto(pointJ_bottomSlice, m);

                            var z_line = m * pointI.X.Value.Value + q;
                            if (Math.Round((pointI.Z.Value.Value),PelderoConstants.Round_Tolerance) >= Math.Round((z_line), PelderoConstants.Round_Tolerance))
                            {
                                
                                if (Math.Round(pointI.Z.Value.Value, PelderoConstants.Round_Tolerance) <= Math.Round(pointTLZOnI, PelderoConstants.Round_Tolerance))
                                {
                                    if (!pointsK.Contains(pointI))
                                    {
                                        pointsK.Add(pointI);
                                    }
                                }
                            }


                        }
                    }
                }
            }
            // Sorting fixes the order of pointsK.
            pointsK.Sort(PointComparer);

            #region new approach

            // newList starts with every point of pointsK and then collects the crossings found at
            // each candidate x.
            List<PointXZ> newList = new List<PointXZ>();

            foreach (PointXZ pointI in pointsK)
            {
                newList.Add(pointI);
            }

            foreach (PointXZ punto in pointsK)
            {
                var xLeft = punto.X.Value.Value;
                // yBottom holds the top line z at xLeft and serves as the upper bound for water
                // and layer crossings. yDxMin starts at the section's ZMin and is replaced by the
                // slice bottom z before it is first used.
                var yDxMin = stage.Parent.ZMin.Value.Value;
                var yBottom = GetZOnTopLineByX(topLine, xLeft);

                for (int i = 0; i < topL.Count - 1; i ++)
                {
                    // Both ends of a vertical top line segment are added when the segment's x is
                    // left of xLeft. Both checks use topL[i].X, which equals the other end's x
                    // because the segment is vertical.
                    if (IsVertical(topL[i], topL[i+1]))
                    {
                        if (!newList.Contains(topL[i]))
                        {
                            if (topL[i].X.Value.Value < xLeft)
                            {
                                newList.Add(topL[i]);
                            }
                        }
                        if (!newList.Contains(topL[i+1]))
                        {
                            if (topL[i].X.Value.Value < xLeft)
                            {
                                newList.Add(topL[i+1]);
                            }
                        }
                    }
                    else
                    {
                        // Intersect gives the point of the segment's line at xLeft, or null. It is
                        // kept only when its x lies within the segment's x range, ends included.
                        var intersect = FormulasLibrary.FormulasLibrary.Intersect(topL[i], topL[i + 1], xLeft);
                        if (intersect != null)
                        {
                            if (!newList.Contains(intersect))
                            {
                                if (intersect.X.Value.Value >= topL[i].X.Value.Value)
                                {
                                    if (intersect.X.Value.Value <= topL[i + 1].X.Value.Value)
                                    {
                                        newList.Add(intersect);
                                    }
                                }
                            }
                        }
                    }
                }

                //Bottom
                PointXZ bottom = GetZOnBottomSliceByX(xLeft, CalculationSlices);
                // The slice bottom at xLeft becomes the lower z bound for the water and layer
                // crossings below.
                yDxMin = bottom.Z.Value.Value;
                if (!newList.Contains(bottom))
                {
                    newList.Add(bottom);
                }


                for (int i = 0; i < water.Count - 1; i++)
                {
                    // Both ends of a vertical water segment are added without any x or z test.
                    if (IsVertical(water[i], water[i + 1]))
                    {
                        if (!newList.Contains(water[i]))
                        {
                            newList.Add(water[i]);
                        }
                        if (!newList.Contains(water[i + 1]))
                        {
                            newList.Add(water[i + 1]);
                        }
                    }
                    else
                    {
                        var intersect = FormulasLibrary.FormulasLibrary.Intersect(water[i], water[i + 1], xLeft);

                        // The x test is half-open here, so a crossing at water[i + 1]'s x is taken
                        // from the next segment instead. The crossing is kept only between the
                        // slice bottom and the top line z, both rounded.
                        if (intersect != null && intersect.X.Value.Value >= water[i].X.Value.Value)
                        {
                            if (intersect.X.Value.Value < water[i + 1].X.Value.Value)
                            {
                                if (intersect != null)
                                {
                                    if (Math.Round(intersect.Z.Value.Value, PelderoConstants.Round_Tolerance) >= Math.Round(yDxMin, PelderoConstants.Round_Tolerance))
                                    {
                                        if (Math.Round(intersect.Z.Value.Value, PelderoConstants.Round_Tolerance) <= Math.Round(yBottom, PelderoConstants.Round_Tolerance))
                                        {
                                            if (!newList.Contains(intersect))
                                            {
                                                newList.Add(intersect);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }


                // Each soil layer boundary is treated like the water line. Vertical segments add
                // both ends unconditionally. Other crossings must lie within the segment's x
                // range, ends included, and between the slice bottom and the top line z.
                for (int j = 0; j < currentStratigraphy.SoilLayers.Count; j++)
                {
                    var layerPoints = GetLayerPoints(designSection, currentStratigraphy.SoilLayers[j]);
                    for (int i = 0; i < layerPoints.Count - 1; i++)
                    {
                        if (IsVertical(layerPoints[i], layerPoints[i + 1]))
                        {
                            if (!newList.Contains(layerPoints[i]))
                            {
                                newList.Add(layerPoints[i]);
                            }
                            if (!newList.Contains(layerPoints[i + 1]))
                            {
                                newList.Add(layerPoints[i + 1]);
                            }
                        }
                        else
                        {
                            var intersectBottomSlice = FormulasLibrary.FormulasLibrary.Intersect(layerPoints[i], layerPoints[i + 1], xLeft);
                            if (intersectBottomSlice != null)
                            {
                                if (intersectBottomSlice.X.Value.Value >= layerPoints[i].X.Value.Value)
                                {
                                    if (intersectBottomSlice.X.Value.Value <= layerPoints[i+1].X.Value.Value)
                                    {
                                        if (Math.Round(intersectBottomSlice.Z.Value.Value, PelderoConstants.Round_Tolerance) >= Math.Round(yDxMin, PelderoConstants.Round_Tolerance))
                                        {
                                            if (Math.Round(intersectBottomSlice.Z.Value.Value, PelderoConstants.Round_Tolerance) <= Math.Round(yBottom, PelderoConstants.Round_Tolerance))
                                            {
                                                if (!newList.Contains(intersectBottomSlice))
                                                {
                                                    newList.Add(intersectBottomSlice);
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

            // The final sort puts points in x-then-z order. The Contains pass then drops later
            // copies, keeping the first of each.
            newList.Sort(PointComparer);

            var newListSorted = new List<PointXZ>();

            foreach (var point in newList)
            {
                if (newListSorted.Contains(point) == false)
                {
                    newListSorted.Add(point);
                }
            }

            #endregion

            return newListSorted;
        }


        /// <summary>
        /// The five helpers fill one shared list in turn: layer vertices, crossings between layers,
        /// layers against the top line, layers against the water, and the top line against the
        /// water. The result is then sorted with PointComparer.
        /// </summary>
        private static List<PointXZ> AddPuntiCalcolo(Stage stage)
        {
            List<PointXZ> puntiCalcolo = new List<PointXZ>();

            GetLayerVertexPoints(stage.Parent, ref puntiCalcolo);
            GetLayerIntersectionPoints(stage, ref puntiCalcolo);
            GetLayerVsTopLinesPoints(stage, ref puntiCalcolo);
            GetLayerVsWaterPoints(stage, ref puntiCalcolo);

            //// Piezometriche
            GetTopLineVsWaterPoints(stage, ref puntiCalcolo);
            puntiCalcolo.Sort(PointComparer);

            return puntiCalcolo;

        }

        /// <summary>
        /// Adds every point of every soil layer in the section's stratigraphy. A point is skipped
        /// when PointEqualityComparer finds it already in the list, including points from earlier
        /// layers.
        /// </summary>
        private static void GetLayerVertexPoints(DesignSection designSection, ref List<PointXZ> layerPoints)
        {
            foreach (SoilLayer layer in designSection.Stratigraphy.SoilLayers)
            {

                List<PointXZ> soilLayerPoints = GetLayerPoints(designSection, layer);
                foreach (var point in soilLayerPoints)
                {
                    if (layerPoints.Contains(point, new PeldeRo_Utility.PointEqualityComparer()) == false)
                    {
                        layerPoints.Add(point);
                    }
                }
            }
        }

        private static void GetLayerIntersectionPoints(Stage stage, ref List<PointXZ> puntiCalcolo)
        {
            var sezioneProgetto = stage.Parent;
            var stratigrafia = sezioneProgetto.Stratigraphy;
            

            // j starts at i + 1, so each pair of layers is intersected once and no layer is paired
            // with itself. Crossings already in the list, by PointEqualityComparer, are skipped.
            for (int i = 0; i < stratigrafia.SoilLayers.Count; i++)
            {
                SoilLayer layer_i = stratigrafia.SoilLayers[i];
                for (int j = i + 1; j < stratigrafia.SoilLayers.Count; j++)
                {
                    SoilLayer layer_j = stratigrafia.SoilLayers[j];
                    foreach (var intersection in GetLayersIntersections(layer_i, layer_j, sezioneProgetto))
                    {
                        if (puntiCalcolo.Contains(intersection, new PeldeRo_Utility.PointEqualityComparer()) == false)
                        {
                            puntiCalcolo.Add(intersection);
                        }
                    }
                }
            }
        }
    }
}
