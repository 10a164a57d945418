/*
 * Computes a slice's weight and weighted centroid by clipping it against each soil layer and
 * against the water region that SoilAnalyzer.GetIntersectionSoilLayerSliceWater derives from
 * isocurve0. It also lists the tiebacks, geogrids and geopiles active in a stage, and finds where
 * a tieback or nail crosses a slice segment. CalculateSliceWeight sums unit weight times area over
 * every clipped polygon and divides the first moments from CalcPolygonAreaProps by that total. The
 * apply-point methods intersect the reinforcement's line with the segment from the slice's initial
 * to final point, and return null when the crossing lies off either.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using static Clipper2Lib.Clipper;
using System.Windows;
using FormulasLibrary;

namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {
        /// <summary>
        /// Returns the weight and the x and z of the weight centroid, in that order.
        /// </summary>
        public static Tuple<PhysicalLoad, PhysicalLength, PhysicalLength> CalculateSliceWeight(Stage stage, SliceProperties slice, Stratigraphy stratigraphy, List<PointXZ> isocurve0)
        {
            double SliceWeight = 0;
            double soilWithKwSupSliceWeight = 0;
            // Xgc and Zgc hold sums of unit weight times first moment; they become coordinates
            // only after the division by SliceWeight at the end.
            double Xgc = 0, Zgc = 0, sumIntersectionAreas_temp = 0;

            foreach (SoilLayer soil in stratigraphy.SoilLayers)
            {
                PathsD intersectionSoilLayerSlice = NewGetPolygonIntersectionSoilLayerSlice(stage, soil, slice);
                if (intersectionSoilLayerSlice != null)
                {
                    if (intersectionSoilLayerSlice.Count > 0)
                    {
                        // GetCorrectDensity with true gives the weight used outside the water part
                        // and false the one used for water-covered soil, as the branches below
                        // apply them.
                        PhysicalUnitWeight SoilDry = GetCorrectDensity(stage, soil, slice.X_Initial_CS, true);
                        PhysicalUnitWeight Soil = GetCorrectDensity(stage, soil, slice.X_Initial_CS, false);
                        for (int i = 0; i < intersectionSoilLayerSlice.Count; i++)
                        {
                            double s1area = Clipper.Area(intersectionSoilLayerSlice[i]);
                            
                            double gammaSoil = SoilDry.Value.Value; 
                            bool isFullyDry = false;

                            PathsD intersectionSoilLayerSliceWithWater = SoilAnalyzer.GetIntersectionSoilLayerSliceWater(stage, intersectionSoilLayerSlice[i], isocurve0);
                            
                            if (intersectionSoilLayerSliceWithWater != null && intersectionSoilLayerSliceWithWater.Count > 0)
                            {
                                double waterArea = 0;
                                for(int k=0; k<intersectionSoilLayerSliceWithWater.Count; k++)
                                    waterArea += Clipper.Area(intersectionSoilLayerSliceWithWater[k]);

                                // A polygon counts as fully covered when its water area matches
                                // its own area within a relative 0.0001, e.g. 10.0 against 9.9995;
                                // the s1area > 0 test keeps zero-area polygons out of the
                                // division.
                                if (s1area > 0 && Math.Abs(s1area - waterArea)/s1area < 0.0001) 
                                    isFullyDry = true;
                            }
                            
                            if (isFullyDry)
                            {
                                gammaSoil = Soil.Value.Value;
                            }
                            else
                            {
                                gammaSoil = SoilDry.Value.Value; 
                            }

                            s1area = Clipper.Area(intersectionSoilLayerSlice[i]);
                            
                            sumIntersectionAreas_temp += s1area;

                            Tuple<double, double, double> temp = CalcPolygonAreaProps(intersectionSoilLayerSlice[i]);
                            double area = temp.Item1, sx = temp.Item2, sz = temp.Item3;

                            if (isFullyDry)
                            {
                                soilWithKwSupSliceWeight += s1area;
                            }

                            SliceWeight += s1area * gammaSoil;
                            
                            // Moments are weighted exactly like the weight, so the final quotients
                            // give the centroid of the weight, not of the bare area.
                            Xgc += gammaSoil * sx;
                            Zgc += gammaSoil * sz;
                            
                            if (!isFullyDry)
                            {
                                soilWithKwSupSliceWeight = 0;
                                
                                // A partly covered polygon was charged at the flag-true weight
                                // over its whole area; adding the difference over its water part
                                // leaves that part at the flag-false weight, e.g. area 4 with 1
                                // under water and weights 18 and 20 give 4·18 + 1·2 = 74 = 3·18 +
                                // 1·20.
                                double gammaSubmerged = Soil.Value.Value - SoilDry.Value.Value; 
                                
                                if (intersectionSoilLayerSliceWithWater != null && intersectionSoilLayerSliceWithWater.Count > 0)
                                {
                                    for (int z = 0; z < intersectionSoilLayerSliceWithWater.Count; z++)
                                    {
                                        s1area = Clipper.Area(intersectionSoilLayerSliceWithWater[z]);
                                        temp = CalcPolygonAreaProps(intersectionSoilLayerSliceWithWater[z]);
                                        area = temp.Item1; sx = temp.Item2; sz = temp.Item3;

                                        soilWithKwSupSliceWeight += s1area;
                                        SliceWeight += s1area * gammaSubmerged;
                                        Xgc += gammaSubmerged * sx;
                                        Zgc += gammaSubmerged * sz;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // A slice that gains no positive weight, such as one overlapping no layer, returns the
            // centroid (0, 0) instead of dividing by zero.
            double Xgc_final = 0;
            double Zgc_final = 0;
            if (SliceWeight > 0)
            {
                Xgc_final = Xgc / SliceWeight;
                Zgc_final = Zgc / SliceWeight;
            }

            return new Tuple<PhysicalLoad, PhysicalLength, PhysicalLength>(new PhysicalLoad(SliceWeight), new PhysicalLength(Xgc_final), new PhysicalLength(Zgc_final));
        }

        /// <summary>
        /// Returns the area and the first moments ∫x dA and ∫z dA of a closed polygon by adding
        /// each edge's exact integral (Green's theorem). Values are positive for counterclockwise
        /// order with x right and z up; clockwise order flips all three signs, leaving sx/area and
        /// sz/area unchanged. Example: (0,0),(1,0),(1,1),(0,1) gives (1, 0.5, 0.5).
        /// </summary>
        public static Tuple<double, double, double> CalcPolygonAreaProps(PathD vertices)
        {
            double area = 0, sx = 0, sz = 0;
            double x0 = vertices[0].x;
            double z0 = vertices[0].y;

            if (vertices.Count > 0)
            {
                for (int i = 0; i < vertices.Count; i++)
                {
                    // Wrapping the last index to 0 adds the closing edge without the caller
                    // repeating the first vertex.
                    int nextVertexIndex = (i + 1 > vertices.Count - 1) ? 0 : i + 1;
                    double x1 = vertices[nextVertexIndex].x;
                    double z1 = vertices[nextVertexIndex].y;

                    // Signed trapezoid under the edge; a vertical edge (x1 equal to x0) adds
                    // nothing to any of the three sums.
                    area -= (x1 - x0) * (z1 + z0) * 0.5;
                    // Exact ∫x·z dx along the edge with z linear in x.
                    sx -= (x1 - x0) * ((x1 + x0) * z0 / 2 + (2 * x1 + x0) * (z1 - z0) / 6);
                    // Exact ∫z²/2 dx along the edge, which reduces to (x1−x0)(z0²+z0·z1+z1²)/6.
                    sz -= (x1 - x0) * (z0 * z0 / 2 + (z1 + 2 * z0) * (z1 - z0) / 6);

                    // The edge's end becomes the next edge's start.
                    x0 = x1;
                    z0 = z1;
                }
            }
            return new Tuple<double, double, double>(area, sx, sz);
        }
        
        /// <summary>
        /// Collects the tiebacks in the parent's element list that are active in this stage; one on
        /// a disabled wall is skipped, one with no wall is kept, and a null stage or parent yields
        /// an empty list.
        /// </summary>
        public static List<TieBack> GetAllActiveTieBackInCurrentStage(Stage stage)
        {
            List<TieBack> listOfTiebacks = new List<TieBack>();
            if (stage != null && stage.Parent != null)
            {
                foreach (BaseStructuralElement SE in stage.Parent.StructuralElementList)
                {
                    if (SE is TieBack)
                    {
                        if ((SE.Wall != null && SE.Wall.IsEnabled) || SE.Wall == null)
                        {
                            // The dictionary indexers throw KeyNotFoundException when the tieback
                            // or the stage has no entry, so the model must hold data for each
                            // pair.
                            if (stage.Parent.StageTieBackDependentDataDictionary[(SE as TieBack)][stage].Active == true)
                            {
                                listOfTiebacks.Add((SE as TieBack));
                            }
                        }
                    }
                }
            }
            return listOfTiebacks;
        }

        /// <summary>
        /// Same selection as for tiebacks, with no wall check; a missing dictionary entry throws.
        /// </summary>
        public static List<Geogrid> GetAllActiveGeogridInCurrentStage(Stage stage)
        {
            List<Geogrid> listOfGeogrids = new List<Geogrid>();
            if (stage != null && stage.Parent != null)
            {
                foreach (BaseStructuralElement SE in stage.Parent.StructuralElementList)
                {
                    if (SE is Geogrid)
                    {
                        if (stage.Parent.StageGeogridDependentDataDictionary[(SE as Geogrid)][stage].Active == true)
                        {
                            listOfGeogrids.Add((SE as Geogrid));
                        }
                    }
                }
            }
            return listOfGeogrids;
        }

        /// <summary>
        /// Same selection as for geogrids, read from the geopile dictionary.
        /// </summary>
        public static List<Geopile> GetAllActiveGeopileInCurrentStage(Stage stage)
        {
            List<Geopile> listOfGeopiles = new List<Geopile>();
            if (stage != null && stage.Parent != null)
            {
                foreach (BaseStructuralElement SE in stage.Parent.StructuralElementList)
                {
                    if (SE is Geopile)
                    {
                        if (stage.Parent.StageGeopileDependentDataDictionary[(SE as Geopile)][stage].Active == true)
                        {
                            listOfGeopiles.Add((SE as Geopile));
                        }
                    }
                }
            }
            return listOfGeopiles;
        }

        /// <summary>
        /// Returns where the tieback's line crosses the slice segment, or null when the crossing is
        /// farther from points[0] than free plus bond length, or off the segment.
        /// </summary>
        public static PointXZ GetApplyPointOfTieback(TieBack tieback, SliceProperties slice)
        {
            PointXZ structureSurfaceTop = new PointXZ(slice.X_Initial_CS, slice.Z_Initial_CS);
            PointXZ structureSurfaceBottom = new PointXZ(slice.X_Final_CS, slice.Z_Final_CS);
            // points[0] is the start and points[2] sets the direction, so the list must hold at
            // least three points.
            List<PointXZ> points = TiebacksFreeLengthPoints(tieback);
            PointXZ anchorPoint = points[0];
            PointXZ IntersectPoint = FormulasLibrary.FormulasLibrary.IntersectTwoLines(structureSurfaceTop, structureSurfaceBottom, points[0], points[2]);
            double tlength = tieback.FreeLength + tieback.BondLength;
            double rpoint = (IntersectPoint - anchorPoint).getR();
            if (rpoint > tlength)
                return null;
            if (FormulasLibrary.FormulasLibrary.OnSegment(structureSurfaceTop, structureSurfaceBottom, IntersectPoint))
            {
                // Both coordinates must differ from the initial point, so a crossing at that
                // point, or any crossing on a vertical or horizontal segment, returns null.
                if (IntersectPoint.X.Value.Value != structureSurfaceTop.X.Value.Value)
                {
                    if (IntersectPoint.Z.Value.Value != structureSurfaceTop.Z.Value.Value)
                    {
                        return IntersectPoint;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns where the nail from ends.Item1 to ends.Item2 crosses the slice segment, or null
        /// when the lines do not meet, the crossing falls outside either segment, or Item2 lies on
        /// the wrong side.
        /// </summary>
        public static PointXZ GetApplyPointOfNail(Tuple<PointXZ, PointXZ> ends, SliceProperties slice)
        {
            PointXZ structureSurfaceTop = new PointXZ(slice.X_Initial_CS, slice.Z_Initial_CS);
            PointXZ structureSurfaceBottom = new PointXZ(slice.X_Final_CS, slice.Z_Final_CS);
            PointXZ IntersectPoint = FormulasLibrary.FormulasLibrary.IntersectTwoLines(structureSurfaceTop, structureSurfaceBottom, ends.Item1, ends.Item2);
            if (IntersectPoint != null)
            {
                double nailLength = (ends.Item2 - ends.Item1).getR();
                // On the nail's line, the larger distance to the ends stays below the length only
                // strictly between them: for length 5, distances 2 and 3 pass, an endpoint gives 5
                // and fails.
                double maxIntersectionPoint = Math.Max((IntersectPoint - ends.Item1).getR(), (IntersectPoint - ends.Item2).getR());
                if (maxIntersectionPoint < nailLength)
                {
                    if (FormulasLibrary.FormulasLibrary.OnSegment(structureSurfaceTop, structureSurfaceBottom, IntersectPoint))
                    {
                        // As for tiebacks, a shared x or z with the initial point rejects the
                        // crossing.
                        if (IntersectPoint.X.Value.Value != structureSurfaceTop.X.Value.Value)
                        {
                            if (IntersectPoint.Z.Value.Value != structureSurfaceTop.Z.Value.Value)
                            {
                                // m1 turns the segment direction (dx, dz) into (dz, −dx); upDown >
                                // 0 requires Item2 on that side. Example: top (0,0), bottom (2,0)
                                // give m1 = (0, −2), so Item2 must lie below z = 0.
                                PointXZ m1 = new PointXZ((structureSurfaceBottom.Z.Value - structureSurfaceTop.Z.Value), (structureSurfaceTop.X.Value - structureSurfaceBottom.X.Value));
                                PointXZ m2 = ends.Item2 - IntersectPoint;
                                double upDown = m1.X.Value.Value * m2.X.Value.Value + m1.Z.Value.Value * m2.Z.Value.Value;
                                if (upDown > 0)
                                    return IntersectPoint;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
