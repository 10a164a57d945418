/*
 * Static helpers on ModelAnalyzer that measure a design section's geometry: the elevation range of
 * the top line and of a wall, the water levels on each side of a wall, section widths, and where
 * surface surcharges sit relative to walls. Every method reads only its arguments and keeps no
 * state between calls. GetWaterElevationAroundWall calls GetMaximumWallThickness to size a
 * rectangle standing for the wall, then intersects it with the wet area using Clipper2.
 * FindAttachedWall and GetSurfaceSurchargeDistanceFromWall both work from the X positions of
 * surcharges and walls along the section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using log4net;
using ParatiePlusLocalization;
using Clipper2Lib;
using ParatiePlusModel.Model.Analysis;
using FormulasLibrary;

namespace ParatiePlusModelAnalyzer
{
    public static partial class ModelAnalyzer
    {
        /// <summary>
        /// Returns (lowest Z, highest Z) over every point of every top line part; with no points
        /// the pair stays at (double.MaxValue, double.MinValue), so the minimum exceeds the
        /// maximum.
        /// </summary>
        public static Tuple<PhysicalLength, PhysicalLength> GetTopLineExtension(Stage stage)
        {
            // Opposite extremes as start values let the first point seen replace both bounds.
            double minZ = double.MaxValue;
            double maxZ = double.MinValue;

            foreach (var topLinePart in stage.TopLine.TopLineParts)
            {
                foreach (var point in topLinePart.Points)
                {
                    if (point.Z.Value.Value > maxZ)
                    {
                        maxZ = point.Z.Value.Value;

                    }
                    // A separate if rather than else-if, so a single point can set both bounds.
                    if (point.Z.Value.Value<minZ)
                    {

                        minZ = point.Z.Value.Value;
                    }

                }
            }

            return Tuple.Create(new PhysicalLength(minZ), new PhysicalLength(maxZ));
        }

        /// <summary>
        /// Unlike the other extent methods, the tuple is built as (maxZ, minZ). A LINEAR water
        /// table is read from its typed line parts; a CUSTOM one is measured geometrically on the
        /// wall's two faces. Any other water type returns (0, 0).
        /// </summary>
        public static Tuple<PhysicalLength, PhysicalLength> GetWaterElevationAroundWall(Stage stage, Wall wall)
        {
            double minZ = 0;
            double maxZ = 0;
            if (stage.Water.WaterType == WaterTypeEnum.LINEAR)
            {
                // The outer and inner parts on each side of the section; a repeated type
                // overwrites the earlier part, so the last one wins.
                WaterLinePart inLargeLeft = null;
                WaterLinePart inSmallLeft = null;
                WaterLinePart inSmallRight = null;

                WaterLinePart inLargeRight = null;

                foreach (var part in stage.Water.WaterLineParts)
                {
                    if (part.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                    {
                        inLargeLeft = part;
                    }
                    else if (part.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT)
                    {
                        inSmallLeft = part;
                    }
                    else if (part.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT)
                    {
                        inSmallRight = part;
                    }
                    else if (part.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                    {

                        // A single MIDDLE part serves as the inner part on both sides.
                        inSmallLeft = inSmallRight = part;
                    }
                    else
                    {
                        // Every type not matched above, not only RIGHT, lands in this slot.
                        inLargeRight = part;
                    }

                }
                DesignSection designSection = stage.Parent;
                // With one wall missing or disabled, only the two outer parts are used, and they
                // must exist because their elevations are read without null checks.
                if (designSection.WallLeft == null || designSection.WallLeft.IsEnabled == false || designSection.WallRight == null ||
                    designSection.WallRight.IsEnabled == false)
                {

                    double inLargeLeftElevation = inLargeLeft.Elevation.Value.Value;

                    double inLargeRightElevation = inLargeRight.Elevation.Value.Value;
                    // Exact comparison with 1. For example, left elevation -2, right elevation -5
                    // and ExitCosine 1 give maxZ -5 and minZ -2, returned as (-5, -2); any other
                    // cosine swaps them.
                    if (wall.ExitCosine.Value.Value == 1)
                    {
                        maxZ = inLargeRightElevation;
                        minZ = inLargeLeftElevation;
                    }
                    else
                    {
                        maxZ = inLargeLeftElevation;
                        minZ = inLargeRightElevation;
                    }

                }
                else
                {
                    double inLargeLeftElevation = inLargeLeft.Elevation.Value.Value;
                    double inSmallLeftElevation = inSmallLeft.Elevation.Value.Value;
                    double inSmallRightElevation = inSmallRight.Elevation.Value.Value;
                    double inLargeRightElevation = inLargeRight.Elevation.Value.Value;

                    // With both walls active, each wall pairs its own side's outer part with the
                    // inner part on that side.
                    if (wall.WallPlacement == WallPlacementEnum.LEFT)
                    {
                        if (wall.ExitCosine.Value.Value == 1)
                        {
                            maxZ = inSmallLeftElevation;
                            minZ = inLargeLeftElevation;
                        }
                        else
                        {
                            maxZ = inLargeLeftElevation;
                            minZ = inSmallLeftElevation;
                        }
                    }
                    else
                    {
                        if (wall.ExitCosine.Value.Value == 1)
                        {
                            maxZ = inLargeRightElevation;
                            minZ = inSmallRightElevation;
                        }
                        else
                        {
                            maxZ = inSmallRightElevation;
                            minZ = inLargeRightElevation;
                        }
                    }
                }
            }
            else if (stage.Water.WaterType == WaterTypeEnum.CUSTOM)
            {
                // The silt bottom of the section, ZMin, is reused as siltY to close the wet
                // polygon along the base.
                double siltMinZElevation=stage.Parent.ZMin.Value.Value;
                double siltMaxZElevation= stage.Parent.ZMax.Value.Value;
                double siltY= stage.Parent.ZMin.Value.Value;
                double siltMinX = stage.Parent.XMin.Value.Value;
                double siltMaxX = stage.Parent.XMax.Value.Value;
                // The rectangle is as wide as the largest equivalent wall thickness and spans the
                // full section height, centred on the wall's X.
                double thickness = GetMaximumWallThickness(wall, stage.Parent).Value.Value;
                double positionX = wall.X.Value.Value;
                PathD wallPath = new PathD
                {
                    new PointD(positionX-thickness/2, siltMinZElevation),
                    new PointD(positionX+thickness/2, siltMinZElevation),
                    new PointD(positionX+thickness/2, siltMaxZElevation),
                    new PointD(positionX - thickness / 2, siltMaxZElevation)
                };

                // The wet area is the custom water line followed by the two bottom corners from
                // XMax back to XMin. The polygon is simple only when the water line points run in
                // increasing X.
                PathD wetSection = new PathD();
                foreach (var point in stage.Water.WaterLinePoints)
                {
                    wetSection.Add(new PointD(point.X.Value.Value, point.Z.Value.Value));
                }
                wetSection.Add(new PointD(siltMaxX, siltY));
                wetSection.Add(new PointD(siltMinX, siltY));

                PathsD clip = new PathsD();                PathsD subject = new PathsD
                {
                    wallPath
                };
                PathsD chip = new PathsD
                {
                    wetSection
                };
                // The precision constant is the number of decimal places Clipper2 rounds to for
                // its double-precision paths. With NonZero fill, the result is the part of the
                // wall rectangle under water.
                clip = Clipper2Lib.Clipper.Intersect(subject, chip, Clipper2Lib.FillRule.NonZero, ModelAnalyzerConstants.PrecisionForClipper2);

                // No overlap means the wall is entirely dry, and null is returned instead of a
                // tuple.
                if (clip.Count == 0) return null;

                double? maxElevation = null;
                double? minElevation = null;

                // Only the first resulting polygon is inspected. A vertex on the left face (x
                // within EPS of positionX - thickness/2) that is not on the base gives
                // maxElevation; one on the right face gives minElevation. A later match overwrites
                // an earlier one.
                foreach (var point in clip.ElementAt(0))
                {

                    // The tolerance scales with the thickness, for example 0.001 for a 1 m wide
                    // wall.
                    double EPS = 0.001 * thickness;
                    if (Math.Abs(point.x - (positionX - thickness / 2)) < EPS && Math.Abs(point.y - siltMinZElevation) > EPS)
                    {
                        maxElevation = point.y;
                    }
                    else if (Math.Abs(point.x - (positionX + thickness / 2)) < EPS && Math.Abs(point.y - siltMinZElevation) > EPS)
                    {
                        minElevation = point.y;
                    }

                }
                // For example, a wall at x = 10 that is 1 wide, with ZMin -20 and water meeting
                // its faces at 2 on the left and -1 on the right, yields the corners (9.5, 2) and
                // (10.5, -1). So maxElevation is 2 and minElevation is -1. A face the water never
                // reaches leaves its value null, and the method then returns null.
                if (!maxElevation.HasValue || !minElevation.HasValue)
                {
                    return null;
                }
                // Here any positive cosine counts, not just exactly 1. In the example above, a
                // positive cosine gives minZ 2 and maxZ -1, returned as (-1, 2).
                if (wall.ExitCosine.Value.Value > 0)
                {
                    minZ = maxElevation.Value;
                    maxZ = minElevation.Value;
                }
                else
                {
                    minZ = minElevation.Value;
                    maxZ = maxElevation.Value;
                }
            }
            return Tuple.Create(new PhysicalLength(maxZ), new PhysicalLength(minZ));
        }

        /// <summary>
        /// Returns true at the first enabled well point. It returns false when the water, its well
        /// point list or every entry is missing or disabled.
        /// </summary>
        public static bool HasActiveWellpoint(Stage stage)
        {

            var water = stage.Water;

            if (water != null && water.WellPointList != null)
            {

                foreach (var part in water.WellPointList)
                {
                    if (part.IsEnabled)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
   

        /// <summary>
        /// Returns the first part of the requested type, or null when there is none or the part
        /// list is null. The water object itself must not be null.
        /// </summary>
        public static WaterLinePart GetWaterLinePart(Water water, WaterLinePartTypeEnum type)
        {
            if (water.WaterLineParts != null)
            {
                foreach (var part in water.WaterLineParts)
                {
                    if (part.WaterLinePartType == type)
                    {
                        return part;
                    }
                }
            }
            return null;
        }



        /// <summary>
        /// Combines every WallElement and CombinedWallElement that Equals the given wall into
        /// (lowest ZMin, highest Z). For example, elements spanning -12..0 and -15..-3 give (-15,
        /// 0). A null design section leaves the (double.MaxValue, double.MinValue) start values in
        /// place.
        /// </summary>
        public static Tuple<PhysicalLength, PhysicalLength> GetWallExtension(Wall wall, DesignSection designSection)
        {


            PhysicalLength minZ = new PhysicalLength(double.MaxValue);
            PhysicalLength maxZ = new PhysicalLength(double.MinValue);
            bool foundWallInDesignSection = false;
            if (designSection != null)
            {
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    if (structuralElement is WallElement wallElement)
                    {
                        if (wall.Equals(wallElement.Wall))
                        {
                            foundWallInDesignSection = true;

                            if (wallElement.ZMin.Value.Value < minZ.Value.Value)
                            {
                                minZ = new PhysicalLength(wallElement.ZMin.Value.Value);
                            }
                            if (wallElement.Z.Value.Value > maxZ.Value.Value)
                            {
                                maxZ = new PhysicalLength(wallElement.Z.Value.Value);
                            }
                        }
                    }
                    else if (structuralElement is CombinedWallElement combinedWallElement)
                    {
                        if (wall.Equals(combinedWallElement.Wall))
                        {
                            foundWallInDesignSection = true;

                            if (combinedWallElement.ZMin.Value.Value < minZ.Value.Value)
                            {
                                minZ = new PhysicalLength(combinedWallElement.ZMin.Value.Value);
                            }
                            if (combinedWallElement.Z.Value.Value > maxZ.Value.Value)
                            {
                                maxZ = new PhysicalLength(combinedWallElement.Z.Value.Value);
                            }
                        }
                    }
                }
                // If the wall has no element in the section, the whole section height is used
                // instead.
                if (!foundWallInDesignSection)
                {
                    minZ = new PhysicalLength(designSection.ZMin.Value);
                    maxZ = new PhysicalLength(designSection.ZMax.Value);
                }

            }



            return Tuple.Create(minZ, maxZ);
        }



        /// <summary>
        /// Starts from one ten-thousandth of the section width, for example 0.005 for XMin 0 and
        /// XMax 50, so the result stays positive when XMax &gt; XMin. It is then raised to the
        /// largest equivalent area per unit among this wall's WallElements. Matching is by Id, and
        /// CombinedWallElements are not considered.
        /// </summary>
        public static PhysicalLength GetMaximumWallThickness(Wall wall, DesignSection designSection)
        {
            PhysicalLength maxThickness = new PhysicalLength((designSection.XMax.Value.Value - designSection.XMin.Value.Value) / 10000);
            foreach (var structuralElement in designSection.StructuralElementList)
            {
                if (structuralElement is WallElement wallElement)
                {
                    if (wallElement.Wall.Id == wall.Id)
                    {
                        double equivalentPerimeter = (double)FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(wallElement.Section);
                        if (equivalentPerimeter > maxThickness.Value.Value)
                        {
                            maxThickness = new PhysicalLength(equivalentPerimeter);
                        }
                    }
                }

            }

            return maxThickness;

        }

 


        /// <summary>
        /// Picks a width from the section's kind. SectionType is tested first, so the concrete and
        /// steel branches apply only to sections that are neither sheet piles nor generic.
        /// Unrecognised combinations and a null section give 0.
        /// </summary>
        public static PhysicalLength CalculateWallSectionWidth(GeneralSection wallSection)
        {
            if (wallSection == null)
            {
                return new PhysicalLength(0);
            }

            if (wallSection.SectionType == WallSectionTypeEnum.SHEETPILES)
            {
                // Sheet piles use the profile height H as their width.
                return wallSection.SheetPileProfile.H;
            }
            else if (wallSection.SectionType == WallSectionTypeEnum.GENERIC)
            {
                // A generic section uses its custom area value directly as the width, or 0 when it
                // is unset.
                if (wallSection.CustomArea != null)
                {
                    if (wallSection.CustomArea.Value.HasValue)
                    {
                        return new PhysicalLength(wallSection.CustomArea.Value);
                    }
                }
             
                return new PhysicalLength(0);
            }
            else if (wallSection.ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
            {
                // A T-shape adds the front thickness to the web length, each counted as 0 when
                // unset. For example, 0.6 and 1.2 give 1.8.
                double webValue =
                    (wallSection.ConcreteFrontThickness != null && wallSection.ConcreteFrontThickness.Value
                        .HasValue)
                        ? wallSection.ConcreteFrontThickness.Value.Value
                        : 0;
                double frontValue =
                    (wallSection.ConcreteWebLength != null && wallSection.ConcreteWebLength.Value.HasValue)
                        ? wallSection.ConcreteWebLength.Value.Value
                        : 0;
                return new PhysicalLength(webValue + frontValue);
            }
            else if (wallSection.ConcreteSectionType == ConcreteSectionTypeEnum.Solid
            )
            {
                // The solid, pile and steel branches return the section's own PhysicalLength
                // object rather than building a new one.
                return wallSection.ConcreteThickness;
            }
            else if (wallSection.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent
                     || wallSection.ConcreteSectionType == ConcreteSectionTypeEnum.Secant)
            {
                return wallSection.ConcreteDiameter;
            }
            else if (wallSection.ConcreteSectionType == ConcreteSectionTypeEnum.None)
            {
                // With no concrete type the width comes from the steel shape: the diameter for O
                // and BAR, and the D dimension for I, C and CC. Other steel types fall through to
                // 0.
                if (wallSection.SteelSectionType == SteelSectionTypeEnum.O ||
                    wallSection.SteelSectionType == SteelSectionTypeEnum.BAR)
                {
                    return wallSection.SteelODiameter;
                }
                else if (wallSection.SteelSectionType == SteelSectionTypeEnum.I ||
                         wallSection.SteelSectionType == SteelSectionTypeEnum.C ||
                         wallSection.SteelSectionType == SteelSectionTypeEnum.CC)
                {
                    return wallSection.SteelSection.D;
                }
            }

            return new PhysicalLength(0);
        }

        /// <summary>
        /// Same idea for combined wall sections. A generic section needs a non-null CustomArea
        /// object, and sheet piles need a profile. Otherwise the checks fall through, and anything
        /// not SOLID_OR_PILES gets 0.
        /// </summary>
        public static PhysicalLength CalculateCombinedWallSectionWidth(CombinedWallSection wallSection)
        {
            if (wallSection == null)
            {
                return new PhysicalLength(0);
            }

            if (wallSection.SectionType == WallSectionTypeEnum.GENERIC && wallSection.CustomArea != null)
            {
                return new PhysicalLength(wallSection.CustomArea.Value);
            }
            else if (wallSection.SectionType == WallSectionTypeEnum.SHEETPILES && wallSection.SheetPileProfile != null)
            {
                return new PhysicalLength(wallSection.SheetPileProfile.H.Value);
            }
            else if (wallSection.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
            {
                // Solid or pile sections use the concrete diameter, or 0 when unset.
                double webValue = (wallSection.ConcreteDiameter != null && wallSection.ConcreteDiameter.Value.HasValue)
                    ? wallSection.ConcreteDiameter.Value.Value
                    : 0;

                return new PhysicalLength(webValue);
            }
            else
            {
                return new PhysicalLength(0);
            }
        }

        /// <summary>
        /// Decides which wall or walls a surface surcharge rests against, from its StartX..EndX
        /// span, the wall positions and the excavation type. An empty list means no wall is loaded.
        /// </summary>
        public static List<Wall> FindAttachedWall(SurfaceSurcharge surfaceSurcharge, DesignSection designSection)
        {
            List<Wall> foundWalls = new List<Wall>();
            // Two walls count only when both exist and are enabled; otherwise the single-wall
            // rules below apply.
            bool isDouble = designSection.WallLeft != null && designSection.WallRight != null &&
                                   designSection.WallLeft.IsEnabled && designSection.WallRight.IsEnabled;
            double startX = surfaceSurcharge.StartX.Value.Value;
            double endX = surfaceSurcharge.EndX.Value.Value;


            ProblemTypeEnum excavationType = GetExcavationType(designSection);
            if (isDouble)
            {
                double leftWallX = designSection.WallLeft.X.Value.Value;
                double rightWallX = designSection.WallRight.X.Value.Value;
                switch (excavationType)
                {
                    case ProblemTypeEnum.LeftSideExcavation:
                        // For left-side excavation with walls at 0 and 10, a span of 2..8 or 4..14
                        // goes to the left wall and 12..15 to the right wall. A span starting left
                        // of 0 matches neither.
                        if ((startX >= leftWallX && endX <= rightWallX) || (startX >= leftWallX && startX < rightWallX && endX > rightWallX))
                        {
                            foundWalls.Add(designSection.WallLeft);
                        }
                        else if (startX >= rightWallX)
                        {
                            foundWalls.Add(designSection.WallRight);
                        }

                        break;
                    case ProblemTypeEnum.RightSideExcavation:
                        // For right-side excavation, spans ending at or before the left wall load
                        // the left wall. Spans ending between the walls, whether starting inside
                        // or crossing the left wall, load the right wall.
                        if (endX <= leftWallX)
                        {
              
                            foundWalls.Add(designSection.WallLeft);
                        }
                        else if ((startX < leftWallX && endX > leftWallX && endX <= rightWallX) || (startX>=leftWallX && endX <= rightWallX))
                        {
                            foundWalls.Add(designSection.WallRight);
                        }
                        break;
                    case ProblemTypeEnum.FacingWalls:
                        // Facing walls take only loads lying wholly outside them; a span between
                        // or across the walls attaches to neither.
                        if (endX <= leftWallX)
                        {
                            foundWalls.Add(designSection.WallLeft);
                        }
                        else if (startX >= rightWallX)
                        {
                            foundWalls.Add(designSection.WallRight);
                        }

                        break;
                    case ProblemTypeEnum.BinTypeWalls:
                        // Bin-type walls share a load lying between them, so both walls are added.
                        if (startX >= leftWallX && endX <= rightWallX)
                        {
                            foundWalls.Add(designSection.WallLeft);
                            foundWalls.Add(designSection.WallRight);
                        }
                        break;
                }
            }
            else
            {
                // The left wall is used when enabled, otherwise the right wall, which must then be
                // non-null. Only the two one-sided excavation types can attach a load here; any
                // other type returns an empty list.
                Wall uniqueWall = (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                    ? designSection.WallLeft
                    : designSection.WallRight;
                double wallX = uniqueWall.X.Value.Value;

                switch (excavationType)
                {
                    case ProblemTypeEnum.LeftSideExcavation:
                        if (startX >= wallX)
                        {
                            foundWalls.Add(uniqueWall);
                        }
                        break;
                    case ProblemTypeEnum.RightSideExcavation:
                        if (endX <= wallX)
                        {
                            foundWalls.Add(uniqueWall);
                        }
                        break;
                }
            }
            return foundWalls;
        }

        /// <summary>
        /// Measures how far the surcharge reaches from the wall's X, treating a concentrated load
        /// as the point StartX.
        /// </summary>
        public static PhysicalLength GetSurfaceSurchargeDistanceFromWall(SurfaceSurcharge surfaceSurcharge, Wall wall)
        {

                double distanceFromWall;
                double wallX = wall.X.Value.Value;
                double startX = surfaceSurcharge.StartX.Value.Value;
                double endX = surfaceSurcharge.EndX.Value.Value;
                if (surfaceSurcharge.Concentrated)
                {
                    endX = startX;
                }
            
                // A span wholly on one side gives the gap to its nearer end, for example 2 for
                // span 7..9 and a wall at 5. A span crossing the wall gives the larger overhang,
                // for example max(5-3, 9-5) = 4 for span 3..9.
                if (endX <= wallX)
                {
                    distanceFromWall = wallX - endX;
                }
                else if (startX >= wallX)
                {
                    distanceFromWall = startX - wallX;
                }
                else
                {
                    distanceFromWall = Math.Max(wallX - startX, endX - wallX);
                }
            return new PhysicalLength(distanceFromWall);

        }

        /// <summary>
        /// Finds the largest surcharge pressure in the section, after scaling each surcharge by its
        /// largest stage multiplier. The result starts at 0 and so never falls below it.
        /// </summary>
        public static PhysicalPressure GetMaximumSurfaceSurchargeIntensity(DesignSection designSection)
        {
            PhysicalPressure maxSurchargeIntensity=new PhysicalPressure(0);
            var listOfSurfaceSurchargeData = designSection.StageSurfaceSurchargeDependentDataDictionary;
            foreach (var surfaceSurcharge in designSection.SurfaceSurchargeList)
            {
                double maximumMultiplier = double.MinValue;
                foreach (var stage in designSection.StageList)
                {
                    double multiplier = 1;
                    // A lookup that throws, for a missing surcharge or stage entry or an unset
                    // multiplier, leaves that stage's multiplier at 1.
                    try
                    {
                        multiplier = listOfSurfaceSurchargeData[surfaceSurcharge][stage].Multiplier.Value.Value;
                    }
                    catch (Exception)
                    {
                    }

                    maximumMultiplier = Math.Max(maximumMultiplier, multiplier);
                }
                
                // Both end pressures are tested because a surcharge can vary along its span. For
                // example, pressures 10 and 20 with multipliers 1.0 and 1.5 give 30.
                if (surfaceSurcharge.StartPressure.Value.Value * maximumMultiplier > maxSurchargeIntensity.Value.Value)
                {
                    maxSurchargeIntensity = new PhysicalPressure(surfaceSurcharge.StartPressure.Value.Value * maximumMultiplier);
                }
                if (surfaceSurcharge.EndPressure.Value.Value * maximumMultiplier > maxSurchargeIntensity.Value.Value)
                {
                    maxSurchargeIntensity = new PhysicalPressure(surfaceSurcharge.EndPressure.Value.Value * maximumMultiplier);
                }
            }

            return maxSurchargeIntensity;

        }
    }
}
