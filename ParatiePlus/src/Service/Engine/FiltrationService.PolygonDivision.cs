/*
 * Splits the design section's 2D polygons along the edges of rectangles built from surface
 * surcharges, stage water, slabs attached to walls and wall elements, using Clipper2 intersection
 * and difference. Each divider builds its clip shapes and passes them to
 * DividePolygonsByClipPolygon, which collects the pieces of each polygon that crosses a clip edge.
 * The caller then removes the split originals from its list and appends the pieces, so the list
 * passed in is changed in place and also returned. A further step puts surcharge end points into
 * seepage region contours by splitting contour segments. Several helpers read the current design
 * section from ServiceLocator rather than from a parameter.
 */
using Clipper2Lib;
using FillRule = Clipper2Lib.FillRule;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using ParatiePlusModelAnalyzer;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Engine
{
    #region[Private]

    public partial class FiltrationService : IFiltrationService
    {
        /// <summary>
        /// Builds two rectangles that rise from ZMin, one to UphillElevationRight and one to
        /// DownhillElevationRight. ExitCosine of the right wall picks the sides: if it is positive,
        /// the uphill one spans leftX..rightWallX and the downhill one rightWallX..XMax; otherwise
        /// they swap. Example: walls at 0 and 10, XMax 30, positive cosine gives leftX 5, uphill
        /// 5..10, downhill 10..30.
        /// </summary>
        private PathsD GetRightSurchargePolygons(Surcharges surcharges)
        {
            PathsD pathsD = [];
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            // With an enabled left wall, leftX is the midpoint between the two walls; otherwise it
            // is XMin.
            var leftX = designSection.WallLeft is not null && designSection.WallLeft.IsEnabled ? (designSection.WallLeft.X.Value.Value + designSection.WallRight.X.Value.Value) / 2 : (double)designSection.XMin; //due to overlapping will be take wall position between two walls
            var rightWallX = (double)designSection.WallRight.X;
            var maxX = (double)designSection.XMax;
            bool exitRight = (double)designSection.WallRight.ExitCosine > 0;
            double x1 = exitRight
                ? leftX
                : rightWallX;
            double x2 = exitRight
                ? rightWallX
                : maxX;
            double x3 = exitRight
                ? rightWallX
                : leftX;
            double x4 = exitRight
                ? maxX
                : rightWallX;
            // Vertices run bottom right, top right, top left, bottom left when x1 < x2, giving a
            // closed rectangle for Clipper.
            pathsD.Add([
                new (x2, (double)designSection.ZMin),
                new (x2, (double)surcharges.UphillElevationRight),
                new (x1, (double)surcharges.UphillElevationRight),
                new (x1, (double)designSection.ZMin),
            ]);
            pathsD.Add([
                new (x4, (double)designSection.ZMin),
                new (x4, (double)surcharges.DownhillElevationRight),
                new (x3, (double)surcharges.DownhillElevationRight),
                new (x3, (double)designSection.ZMin)
            ]);
            return pathsD;
        }

        /// <summary>
        /// Surcharges that share a wall placement and a quota give the same rectangle, so only the
        /// first of each pair is kept. Each kept rectangle then clips the list as already split by
        /// the ones before it.
        /// </summary>
        private PathsD DividePolygonsBySurfaceSurchargers(DesignSection designSection, PathsD polygons, FillRule fillRule)
        {
            List<SurfaceSurcharge> surfaceSurchargesFiltered = [];
            foreach (var surfaceSurcharge in designSection.SurfaceSurchargeList)
            {
                //filter by first is enough because sector group and SurfaceSurcharges list share the same reference
                if (surfaceSurchargesFiltered.FirstOrDefault(x => x.Wall.WallPlacement.Equals(surfaceSurcharge.Wall.WallPlacement) && x.Quota.Value.Value.Equals(surfaceSurcharge.Quota.Value.Value)) == null)
                {
                    surfaceSurchargesFiltered.Add(surfaceSurcharge);
                }
            }
            foreach (SurfaceSurcharge surfaceSurcharges in surfaceSurchargesFiltered)
            {
                var pathsDRemove = new PathsD();
                var polygonsNewTemp = new PathsD();
                var surfaceSurchargePolygon = new PathsD
                {
                    GetSurfaceSurchargerPolygon(surfaceSurcharges)
                };
                DividePolygonsByClipPolygon(polygons, ref polygonsNewTemp, ref pathsDRemove, surfaceSurchargePolygon, fillRule);
                foreach (PathD pathD in pathsDRemove)
                {
                    // PathD is a list type, so Remove matches by reference; this works because the
                    // removed entries are the same instances taken from polygons.
                    polygons.Remove(pathD);
                }
                polygons.AddRange(polygonsNewTemp);
            }

            return polygons;
        }

        /// <summary>
        /// Builds the rectangle from ZMin up to the surcharge Quota on the exit side of its wall.
        /// For a LEFT wall the range is XMin to the right wall (or XMax); otherwise it is the left
        /// wall (or XMin) to XMax. A positive ExitCosine gives xe1..wall X, else wall X..xe2.
        /// Example: LEFT wall at 5, XMin -20, positive cosine gives -20..5.
        /// </summary>
        private PathD GetSurfaceSurchargerPolygon(SurfaceSurcharge surfaceSurcharge)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            bool hasRightWall = designSection.WallRight is not null && designSection.WallRight.IsEnabled;
            bool hasLeftWall = designSection.WallLeft is not null && designSection.WallLeft.IsEnabled;
            var exitRight = (double)surfaceSurcharge.Wall.ExitCosine > 0;
            double surfaceSurchargeWallX = (double)surfaceSurcharge.Wall.X;
            double xe1;
            double xe2;
            double xe3;
            double xe4;
            if (surfaceSurcharge.Wall.WallPlacement.Equals(WallPlacementEnum.LEFT))
            {
                xe1 = (double)designSection.XMin;
                xe2 = hasRightWall ? designSection.WallRight.X.Value.Value : (double)designSection.XMax;
                xe3 = exitRight
                    ? xe1
                    : surfaceSurchargeWallX;
                xe4 = exitRight
                    ? surfaceSurchargeWallX
                    : xe2;
            }
            else
            {
                xe1 = hasLeftWall ? designSection.WallLeft.X.Value.Value : (double)designSection.XMin;
                xe2 = (double)designSection.XMax;
                xe3 = exitRight
                    ? xe1
                    : surfaceSurchargeWallX;
                xe4 = exitRight
                    ? surfaceSurchargeWallX
                    : xe2;
            }
            return new ()
            {
                new (xe4, (double)designSection.ZMin),
                new (xe4, (double)surfaceSurcharge.Quota),
                new (xe3, (double)surfaceSurcharge.Quota),
                new (xe3, (double)designSection.ZMin),
            };
        }


        /// <summary>
        /// Stages are handled in list order, and each stage's water clips the polygons as already
        /// split by the stages before it.
        /// </summary>
        private PathsD DividePolygonsByWater(DesignSection designSection, PathsD polygons, FillRule fillRule)
        {
            foreach (ParatiePlusModel.Model.ModelObject.Stage stage in designSection.StageList)
            {
                if (stage.Water is not null)
                {
                    var polygonsToRemove = new PathsD();
                    var polygonsToAdd = new PathsD();
                    var waterPolygons = GetWaterPolygons(designSection, stage.Water);
                    // Clipping runs only when at least one non-empty water path exists;
                    // GetWaterPolygons returns an empty list for non-LINEAR water.
                    if (waterPolygons.Count != 0)
                    {
                        if (waterPolygons.Where(x => x.Count() > 0).Count() != 0)
                        {
                            DividePolygonsByClipPolygon(polygons, ref polygonsToAdd, ref polygonsToRemove, waterPolygons, fillRule);
                            foreach (var polygon in polygonsToRemove)
                            {
                                polygons.Remove(polygon);
                            }
                            polygons.AddRange(polygonsToAdd);
                        }
                    }
                }
            }
            return polygons;
        }
        private PathsD DividePolygonsBySlabs(DesignSection designSection, PathsD polygons, FillRule fillRule)
        {
            var slabs = designSection.StructuralElementList
                .Where(x => x is Slab)
                .Select(x => x as Slab)
                .ToList();
            var pathsDRemove = new PathsD();
            var pathsDAdd = new PathsD();
            if (slabs.Count == 0)
            {
                return polygons;
            }
            // Each slab clips the list already split by the previous slabs, so removals and
            // additions are applied after every clip and the working lists are then cleared.
            foreach (var slab in slabs)
            {
                // Slabs that are not attached to a wall leave the polygons unchanged.
                if (slab.Flac_IsAttachedToWall)
                {
                    var pathsDTemp = new PathsD();

                    // 0.5 thickness factor because the slab is cut by the face of the wall
                    double yBottom = slab.Z.Value.Value - slab.Section.ConcreteThickness.Value.Value / 2.0;
                    // The rectangle spans from the slab X to its second wall X and from ZMax down
                    // to the slab underside. Example: Z -2 and thickness 0.4 give yBottom -2.2.
                    var polygon = new PathD
                        {
                            new ((double)slab.SecondWall.X, (double)designSection.ZMax),
                            new ((double)slab.X, (double)designSection.ZMax),
                            new ((double)slab.X, yBottom),
                            new ((double)slab.SecondWall.X, yBottom),
                        };
                    pathsDTemp.Add(polygon);
                    DividePolygonsByClipPolygon(polygons, ref pathsDAdd, ref pathsDRemove, pathsDTemp, fillRule);
                    foreach (var removed in pathsDRemove)
                    {
                        polygons.Remove(removed);
                    }
                    polygons.AddRange(pathsDAdd);
                    pathsDRemove.Clear();
                    pathsDAdd.Clear();
                }
            }
            return polygons;
        }

        /// <summary>
        /// Each polygon is clipped on its own. It is split only when both the intersection and the
        /// difference are non-empty, which means the clip edge crosses it. Polygons wholly inside
        /// or outside the clip are left as they are. The results go into the caller's lists,
        /// because changing surfacePolygons inside this foreach would throw.
        /// </summary>
        private void DividePolygonsByClipPolygon(PathsD surfacePolygons, ref PathsD polygonsToAdd, ref PathsD polygonsToRemove, PathsD clipPolygon, FillRule fillRule)
        {
            foreach (PathD waterLinePartPolygon in surfacePolygons)
            {
                PathsD subject = [waterLinePartPolygon];
                // Both Clipper calls use ModelAnalyzerConstants.PrecisionForClipper2 as their
                // decimal precision, so pieces from different dividers are rounded the same way.
                PathsD solution1 = Clipper.Intersect(subject, clipPolygon, fillRule, ModelAnalyzerConstants.PrecisionForClipper2);
                if (solution1.Count != 0)
                {
                    PathsD solution2 = Clipper.Difference(subject, clipPolygon, fillRule, ModelAnalyzerConstants.PrecisionForClipper2);
                    if (solution2.Count != 0)
                    {
                        // The original goes to the remove list and both parts go to the add list,
                        // so the caller can swap them after the loop.
                        polygonsToRemove.Add(waterLinePartPolygon);
                        polygonsToAdd.AddRange(solution1);
                        polygonsToAdd.AddRange(solution2);
                    }
                }
            }
        }

        /// <summary>
        /// Each wall element clips with a rectangle between its Z and ZMin. A negative ExitCosine
        /// gives a rectangle from the element X to XMax; otherwise it runs from XMin to the element
        /// X. The elements are applied one after another to the list as it changes.
        /// </summary>
        private PathsD DividePolygonsByWalls(DesignSection designSection, PathsD polygons, FillRule fillRule)
        {
            List<WallElement> wallElements = ServiceLocator.WallElementService.GetAllWallElementsByDesignSection(designSection);
            if(wallElements.Count == 0)
            {
                return polygons;
            }
            foreach (WallElement wallElement in wallElements)
            {
                var pathsDClip = new PathsD();
                var polygonsToRemove = new PathsD();
                var polygonsToAdd = new PathsD();
                // A zero cosine falls into the else branch and so takes the XMin side.
                if (wallElement.Wall.ExitCosine.Value.Value < 0)
                {
                    pathsDClip.Add([
                        new ((double)wallElement.X, (double)wallElement.Z),
                        new ((double)wallElement.X, (double)wallElement.ZMin),
                        new ((double)designSection.XMax, (double)wallElement.ZMin),
                        new ((double)designSection.XMax, (double)wallElement.Z)
                    ]);
                }
                else
                {
                    pathsDClip.Add([
                        new ((double)wallElement.X, (double)wallElement.Z),
                        new ((double)designSection.XMin, (double)wallElement.Z),
                        new ((double)designSection.XMin, (double)wallElement.ZMin),
                        new ((double)wallElement.X, (double)wallElement.ZMin)
                    ]);
                }
                DividePolygonsByClipPolygon(polygons, ref polygonsToAdd, ref polygonsToRemove, pathsDClip, fillRule);
                foreach (var polygon in polygonsToRemove)
                {
                    polygons.Remove(polygon);
                }

                polygons.AddRange(polygonsToAdd);
            }

            return polygons;
        }


        /// <summary>
        /// For each surcharge, this collects one point at StartX if it is concentrated, or two
        /// points at StartX and EndX if not, all at its Quota. Each point that lies strictly inside
        /// a contour segment splits that segment in two. Example: segment (0,0)-(10,0) and point
        /// (4,0) give (0,0)-(4,0) and (4,0)-(10,0).
        /// </summary>
        private void CheckAndInsertSurfaceSurchargerPoints(ref List<SeepageRegion> regions, DesignSection designSection)
        {
            foreach (var surfaceSurcharge in designSection.SurfaceSurchargeList)
            {
                List<PointXZ> points = [];
                if (surfaceSurcharge.Concentrated)
                {
                    points.Add(new (surfaceSurcharge.StartX, surfaceSurcharge.Quota));
                }
                else
                {
                    points.Add(new (surfaceSurcharge.StartX, surfaceSurcharge.Quota));
                    points.Add(new (surfaceSurcharge.EndX, surfaceSurcharge.Quota));
                }
                foreach (var region in regions)
                {
                    foreach (var surface in region.Surfaces)
                    {
                        // A second point is tested against the contour as already split by the
                        // first, so both end points of a distributed surcharge can land on one
                        // original segment.
                        foreach (var point in points)
                        {
                            int index = -1;
                            SeepageLine? segmentSeepage = null;
                            foreach (var segment in surface.ExternalContour)
                            {
                                // Points that equal a segment end point are skipped, so no
                                // zero-length segment is made. If several segments match, the loop
                                // keeps the last one.
                                if (GeometryUtil.onSegment(segment.P1, segment.P2, point, true) &&
                                    !(segment.P1.X.Value.Value == point.X.Value.Value &&
                                      segment.P1.Z.Value.Value == point.Z.Value.Value) &&
                                    !(segment.P2.X.Value.Value == point.X.Value.Value && segment.P2.Z.Value.Value == point.Z.Value.Value))
                                {
                                    // The old end points are copied before the segment is
                                    // shortened, so the new second half can still reach the
                                    // original P2.
                                    segmentSeepage = new ()
                                    {
                                        P1 = new (segment.P1),
                                        P2 = new (segment.P2)
                                    };
                                    index = surface.ExternalContour.IndexOf(segment);
                                }
                            }
                            // The insert happens after the enumeration over ExternalContour has
                            // finished, so the collection is not changed while it is being
                            // iterated.
                            if (segmentSeepage is not null)
                            {
                                surface.ExternalContour[index].P2 = new (point);
                                SeepageLine newSegmentSeepage = new ()
                                {
                                    P1 = new (point),
                                    P2 = new (segmentSeepage.P2),
                                };
                                surface.ExternalContour.Insert(index + 1, newSegmentSeepage);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns true only if some stage has LINEAR water and no stage has water with more than
        /// two line parts and SameMiddleWaterLineElevation false. When Water is null, the
        /// null-conditional count compares as false, so that stage does not block the result.
        /// </summary>
        private bool IncludeWater()
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            bool containsConstant = designSection.StageList.Where(x => x.Water is not null && x.Water.WaterType == WaterTypeEnum.LINEAR).Count() > 0;
            bool containsConstantOverridden = designSection.StageList.Where(x => x.Water?.WaterLineParts.Count > 2 && !x.Water.SameMiddleWaterLineElevation).Count() > 0;
            return containsConstant && !containsConstantOverridden;
        }

        /// <summary>
        /// Only LINEAR water yields clip paths, one per water line part. Any other type returns an
        /// empty list.
        /// </summary>
        private PathsD GetWaterPolygons(DesignSection designSection, Water water)
        {
            var pathsDClip = new PathsD();
            switch (water.WaterType)
            {
                case WaterTypeEnum.LINEAR:
                    foreach (WaterLinePart waterLinePart in water.WaterLineParts)
                    {
                        pathsDClip.Add(GetWaterLinePartPolygon(designSection, waterLinePart));
                    }
                    break;
            }

            return pathsDClip;
        }

        /// <summary>
        /// The path starts at (XMax, ZMin), follows the water line points from high X to low X, and
        /// closes at (XMin, ZMin), which gives a region under the water line. WaterLinePoints must
        /// not be empty, because First and Last throw on an empty sequence.
        /// </summary>
        private PathD GetWaterLinePointsPolygon(DesignSection designSection, Water water)
        {
            PathD pathD = new PathD
            {
                new (designSection.XMax.Value.Value, designSection.ZMin.Value.Value)
            };
            //check water line points order
            if (water.WaterLinePoints.Last().X > water.WaterLinePoints.First().X)
            {
                water.WaterLinePoints.Reverse();
            }
            foreach (var point in water.WaterLinePoints)
            {
                pathD.Add(new (point.X.Value.Value, point.Z.Value.Value));
            }
            pathD.Add(new (designSection.XMin.Value.Value, designSection.ZMin.Value.Value));
            return pathD;
        }
    }
    #endregion [Private]

    #region[Public]

    
    #endregion[Public]
}
