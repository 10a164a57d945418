/*
 * Static helpers for slope-stability checks on a trial critical surface built from slices. They
 * compute undrained strength at a slice base or at a point, and test where walls lie against the
 * surface. Other helpers check whether a slice base sits above a polyline, whether slice base
 * angles fit active and passive wedge limits, and compute slice height and the interslice
 * shape-function factor. No state is shared: every method only reads the model objects it is
 * given, so calls can come in any order.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;

namespace QuaveVia
{
    public partial class PeldeRo_Formulas
    {

        #region Interaction: Stratigraphy
        /// <summary>
        /// Returns the undrained strength at the midpoint of the slice base. A positive
        /// slope-specific value wins outright. Otherwise the base strength grows by the gradient
        /// times the depth of that midpoint below the layer top. Example: base 20, gradient 2,
        /// layer top z=10, midpoint z=7 gives depth 3 and 20+2*3=26.
        /// </summary>
        private static double GetSuForVSP(SoilLayer soilLayer, SliceProperties slice)
        {
            // Only a strictly positive slope value overrides; zero or negative falls through to
            // the base strength and gradient.
            if (soilLayer.Soil.ResistanceCLAYSu_Slope?.Value != null && soilLayer.Soil.ResistanceCLAYSu_Slope?.Value > 0)
                return (double)soilLayer.Soil.ResistanceCLAYSu_Slope.Value;

            double sv = (double)soilLayer.Soil.ResistanceClaySu.Value;

            // A missing gradient counts as 0, which leaves the strength constant with depth.
            double gradientSu = soilLayer.Soil.ResistanceClaySuGradient != null && soilLayer.Soil.ResistanceClaySuGradient.Value != null
                                ? (double)soilLayer.Soil.ResistanceClaySuGradient.Value
                                : 0;

            if (gradientSu != 0)
            {
                // Midpoint of the slice base, found by averaging its two end coordinates.
                double zp = 0.5 * (slice.Z_Initial_CS.Value.Value + slice.Z_Final_CS.Value.Value);
                double xp = 0.5 * (slice.X_Initial_CS.Value.Value + slice.X_Final_CS.Value.Value);

                // -1 marks that no depth was found; it stays -1 when xp lies outside every
                // polyline segment, and the gradient is then not applied.
                double sv0 = -1;
                if (soilLayer.Points.Count <= 0)
                {
                    // A layer without boundary points has a flat top at its horizontal elevation.
                    sv0 = soilLayer.HorizontalElevation.Value.Value - zp;
                }
                else
                {
                    // The first segment whose X range holds xp is used, so a point on a shared
                    // vertex takes the left segment. A segment is found only when the points run
                    // in ascending X.
                    for (int k = 0; k < soilLayer.Points.Count - 1; k++)
                    {
                        if (xp >= soilLayer.Points[k].X.Value.Value && xp <= soilLayer.Points[k + 1].X.Value.Value)
                        {
                            sv0 = soilLayer.Points[k].Z.Value.Value;
                            // A vertical segment (equal X) skips interpolation, which would divide
                            // by zero, and keeps the left point's Z.
                            if (soilLayer.Points[k + 1].X.Value.Value - soilLayer.Points[k].X.Value.Value > 0)
                            {
                                // Linear interpolation of the top along the segment: points (0,10)
                                // and (10,5) with xp=4 give 10+(-5)*4/10=8.
                                sv0 = sv0 +
                                      (soilLayer.Points[k + 1].Z.Value.Value - soilLayer.Points[k].Z.Value.Value) *
                                      (xp - soilLayer.Points[k].X.Value.Value) /
                                      (soilLayer.Points[k + 1].X.Value.Value - soilLayer.Points[k].X.Value.Value);
                            }
                            sv0 = sv0 - zp;
                            break;
                        }
                    }
                }

                // A point on or above the layer top gets no increase, so the result never falls
                // below the base strength.
                if (sv0 > 0)
                {
                    sv = sv + gradientSu * sv0;
                }
            }

            return sv;
        }


        /// <summary>
        /// Same rule as GetSuForVSP, applied at an arbitrary point rather than a slice-base
        /// midpoint. The two bodies repeat the same logic, so a change to one should be mirrored in
        /// the other.
        /// </summary>
        public static double GetSuAtXZ(SoilLayer soilLayer, PointXZ position)
        {
            if (soilLayer.Soil.ResistanceCLAYSu_Slope?.Value != null && soilLayer.Soil.ResistanceCLAYSu_Slope?.Value > 0)
                return (double)soilLayer.Soil.ResistanceCLAYSu_Slope.Value;

            double sv = (double)soilLayer.Soil.ResistanceClaySu.Value;

            double gradientSu = soilLayer.Soil.ResistanceClaySuGradient != null && soilLayer.Soil.ResistanceClaySuGradient.Value != null
                                ? (double)soilLayer.Soil.ResistanceClaySuGradient.Value
                                : 0;

            if (gradientSu != 0)
            {
                double zp = position.Z.Value.Value;
                double xp = position.X.Value.Value;
                double sv0 = -1;
                if (soilLayer.Points.Count <= 0)
                {
                    sv0 = soilLayer.HorizontalElevation.Value.Value - zp;
                }
                else
                {
                    for (int k = 0; k < soilLayer.Points.Count - 1; k++)
                    {
                        if (xp >= soilLayer.Points[k].X.Value.Value && xp <= soilLayer.Points[k + 1].X.Value.Value)
                        {
                            sv0 = soilLayer.Points[k].Z.Value.Value;
                            if (soilLayer.Points[k + 1].X.Value.Value - soilLayer.Points[k].X.Value.Value > 0)
                            {
                                sv0 = sv0 +
                                      (soilLayer.Points[k + 1].Z.Value.Value - soilLayer.Points[k].Z.Value.Value) *
                                      (xp - soilLayer.Points[k].X.Value.Value) /
                                      (soilLayer.Points[k + 1].X.Value.Value - soilLayer.Points[k].X.Value.Value);
                            }
                            sv0 = sv0 - zp;
                            break;
                        }
                    }
                }

                if (sv0 > 0)
                {
                    sv = sv + gradientSu * sv0;
                }
            }

            return sv;
        }

        #endregion

        #region Interaction: Wall
        /// <summary>
        /// Returns false only for an enabled wall whose X lies strictly outside the range from
        /// pointLeft to pointRight. A null or disabled wall returns true, as does a wall exactly on
        /// a bound.
        /// </summary>
        public static bool IsWallInsideCriticalSurface(Wall wall, PointXZ pointLeft, PointXZ pointRight)
        {
            if (wall != null)
                if (wall.IsEnabled)
                {
                    if (wall.X.Value.Value < pointLeft.X.Value.Value || wall.X.Value.Value > pointRight.X.Value.Value)
                    {
                        return false;
                    }
                }
            return true;
        }
        #endregion

        #region Interaction: Current Critical Surface
        /// <summary>
        /// Takes the lower end of the slice base, or the final end when both ends share the same Z.
        /// It then finds the isocurve0 segment spanning that end's X and compares its Z with the
        /// mean Z of the segment's two points, not an interpolated value. If no segment spans X, or
        /// the list has fewer than two points, the result is false.
        /// </summary>
        public static bool CheckIfBaseSliceIsTotallyDry(SliceProperties slice, List<PointXZ> isocurve0)
        {
            bool result = false;
            PointXZ pointInit = new PointXZ(slice.X_Initial_CS, slice.Z_Initial_CS);
            PointXZ pointFinal = new PointXZ(slice.X_Final_CS, slice.Z_Final_CS);

            //Check the one that has lower value in Z
            double Zmax = Math.Min(pointInit.Z.Value.Value, pointFinal.Z.Value.Value); 
            // Starts from the initial X. It is swapped for the final X when the final end is the
            // lower one or ties with the initial end.
            double Xmax = pointInit.X.Value.Value; 
            //Check if it has the same Z (there is at least one horizontal slice)
            if (Zmax == pointFinal.Z.Value.Value) 
                Xmax = pointFinal.X.Value.Value;
            PointXZ pointMax = new PointXZ(Xmax, Zmax);

            //Calculate if the pointMax is in, on, beyond the surface
            for (int k = 0; k < isocurve0.Count - 1; k++)
            {
                // Segments are matched by X range in list order, so the points must run in
                // ascending X for a match to be found.
                if (pointMax.X.Value.Value >= isocurve0[k].X.Value.Value)
                    if (pointMax.X.Value.Value <= isocurve0[k + 1].X.Value.Value)
                    {
                        // Within the tolerance band the sign decides: a point strictly above the
                        // mean gives true, at or below it gives false. Example: point Zs 4 and 6
                        // give a mean of 5, and a Z of 5+t/2 (t being the tolerance) returns true.
                        if (Math.Abs(pointMax.Z.Value.Value - (
                                    isocurve0[k].Z.Value.Value + isocurve0[k + 1].Z.Value.Value) / 2) <= PelderoConstants.Tolerance)
                        //on the critical surface -> check if is all the slice in
                        {
                            if (pointMax.Z.Value.Value - (
                                    isocurve0[k].Z.Value.Value + isocurve0[k + 1].Z.Value.Value) / 2 > 0) //ok is in
                            {
                                return true;
                            }
                            else //is out
                            {
                                return false;
                            }
                        }
                        else if (pointMax.Z.Value.Value > (
                                    isocurve0[k].Z.Value.Value + isocurve0[k + 1].Z.Value.Value) / 2 + PelderoConstants.Tolerance)
                        //is out
                        {
                            return true;
                        }
                        else
                        {
                            return false; //is in (or not in the potential critical surface but this case is another one)
                        }
                    }
            }
            return result;
        }
        /// <summary>
        /// Checks every slice base angle against wedge limits of 45 plus or minus half the slice
        /// friction. The first slice that breaks its limit gives false, and an empty list gives
        /// true.
        /// </summary>
        public static bool CheckActivePassiveWedgeForCurrentCriticalSurface(List<SliceProperties> slicePropertiesList, double alfaCoefficient)
        {
            foreach (SliceProperties slice in slicePropertiesList)
            {
                // Example: friction 30 gives an active limit of 60 and a passive limit of 30.
                double activeAlfa = 45 + slice.Friction.Value.Value / 2;
                double passiveAlfa = 45 - slice.Friction.Value.Value / 2;
                // The sign of alfaCoefficient times the angle picks the limit. A positive product
                // uses the active limit, and zero or negative uses the passive one. So an angle of
                // 40 passes with coefficient 1 but fails with -1 when friction is 30.
                if (alfaCoefficient * slice.AlfaI.Value.Value > 0)
                {
                    if (Math.Abs(slice.AlfaI.Value.Value) > activeAlfa)
                    {
                        return false;
                    }
                }
                else //negative alfa (origin of axis is reversed)
                {
                    if (Math.Abs(slice.AlfaI.Value.Value) > passiveAlfa)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Runs only when walls act as a geometric constraint and slices exist. It returns true as
        /// soon as an enabled wall lying within the slices' X span has the surface above its toe
        /// threshold. If there are no active walls, or a wall spans the full model height, it
        /// returns false.
        /// </summary>
        public static bool CheckIntersectionBetweenWallAndCriticalSurface(Stage stage, List<SliceProperties> sliceList, CriticalSurface criticalSurface)
        {
            if (stage.SlopeStabilityAnalysisProperty.WallContributions == SlopeStabilityWallContributionTypeEnum.GEOMETRIC_CONSTRAINT)
                if (sliceList.Count > 0)
                {
                    // Gathers walls from both plain and combined active elements. The Contains
                    // check keeps a wall that owns several elements from being tested more than
                    // once.
                    List<Wall> wall_list = new List<Wall>();
                    foreach (var wallElement in PeldeRo_Utility.PeldeRo_Utility.GetAllActiveWallElementByStage(stage))
                    {
                        Wall wall = wallElement.Wall;
                        if (!wall_list.Contains(wall))
                        {
                            wall_list.Add(wall);
                        }
                    }
                    foreach (var combinedWallElement in PeldeRo_Utility.PeldeRo_Utility.GetAllActiveCombinedWallElementByStage(stage))
                    {
                        Wall wall = combinedWallElement.Wall;
                        if (!wall_list.Contains(wall))
                        {
                            wall_list.Add(wall);
                        }
                    }
                    if (wall_list.Count == 0)
                    {
                        return false;
                    }
                    foreach (var wall in wall_list)
                    {
                        if (wall != null)
                            if (wall.IsEnabled)
                            {
                                // The span runs from the first slice's start to the last slice's
                                // end, which assumes the slices are ordered left to right.
                                if (wall.X.Value.Value >= sliceList[0].X_Initial_CS.Value.Value)
                                {
                                    if (wall.X.Value.Value <= sliceList[sliceList.Count - 1].X_Final_CS.Value.Value)
                                    {
                                        #region Circular surface
                                        // The circular branch is taken only when the centre X, the
                                        // centre Z and the radius all hold values; otherwise the
                                        // code falls through to the generic polyline.
                                        if (criticalSurface != null
                                            && criticalSurface.X != null
                                            && criticalSurface.Z != null
                                            && criticalSurface.Radius != null)
                                        {
                                            if (criticalSurface.X.Value != null
                                            && criticalSurface.Z.Value != null
                                            && criticalSurface.Radius.Value != null)
                                            {
                                                // Gives the lowest Z of the circle at the wall's X,
                                                // meaning the surface depth under the wall.
                                                double zs = PeldeRo_Utility.PeldeRo_Utility.GetZMinOnCircleByX((double)criticalSurface.X.Value, (double)criticalSurface.Z.Value, (double)criticalSurface.Radius.Value, (double)wall.X.Value);
                                                var wallExtension = ModelAnalyzer.GetWallExtension(wall, stage.Parent);
                                                // A wall reaching both the model's lowest and
                                                // highest Z ends the whole check with false, so any
                                                // walls after it are not tested.
                                                if (wallExtension.Item1.Value.Value == stage.Parent.ZMin.Value.Value
                                                    && wallExtension.Item2.Value.Value == stage.Parent.ZMax.Value.Value)
                                                {
                                                    return false;
                                                }
                                                // The lower wall extension, Item1, is the threshold.
                                                // An active Zcut raises it to the Zcut quota when
                                                // the quota is at or above the toe. Example: toe -12
                                                // with Zcut at -8 gives a threshold of -8, so a
                                                // surface at -9 does not trigger.
                                                double zmax = wallExtension.Item1.Value.Value;
                                                double zmin = zmax;
                                                if (stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut != null
                                                            && stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Active)
                                                {
                                                    if (stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Quota.Value.Value >= zmin)
                                                        zmax = stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Quota.Value.Value;
                                                }
                                                if (zs > zmax)
                                                {
                                                    return true;
                                                }
                                                // Skips the generic branch once the circle has been
                                                // evaluated for this wall.
                                                continue;
                                            }
                                        }
                                        #endregion

                                        #region Generic surface
                                        // The polyline surface is used with the same threshold
                                        // rule as the circular branch.
                                        List<PointXZ> generic = criticalSurface.GenericCriticalSurface;
                                        double zf = PeldeRo_Utility.PeldeRo_Utility.GetZOnGenericSurfaceByX(generic, (double)wall.X.Value);
                                        var wallExtensionPoly = ModelAnalyzer.GetWallExtension(wall, stage.Parent);
                                        if (wallExtensionPoly.Item1.Value.Value == stage.Parent.ZMin.Value.Value
                                                    && wallExtensionPoly.Item2.Value.Value == stage.Parent.ZMax.Value.Value)
                                        {
                                            return false;
                                        }
                                        double zmx = wallExtensionPoly.Item1.Value.Value;
                                        double zmn = zmx;
                                        if (stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut != null
                                                    && stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Active)
                                        {
                                            if (stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Quota.Value.Value >= zmn)
                                                zmx = stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Quota.Value.Value;
                                        }
                                        if (zf > zmx)
                                        {
                                            return true;
                                        }
                                        #endregion
                                    }
                                }
                            }
                    }
                }
            return false;
        }
        #endregion

        /// <summary>
        /// Mean slice height, averaging the vertical gap between the TL and CS Z at the slice's two
        /// edges. Example: TL 10 and 9 with CS 4 and 5 gives (6+4)/2=5.
        /// </summary>
        public static double Calculate_hi(List<SliceProperties> List, int i)
        {
            return (List[i].Z_Initial_TL.Value.Value - List[i].Z_Initial_CS.Value.Value + (List[i].Z_Final_TL.Value.Value - List[i].Z_Final_CS.Value.Value)) / 2;
        }

        /// <summary>
        /// Janbu always gives 1. Otherwise a constant shape returns Constant, and a sinusoidal
        /// shape returns sin(pi*t^Nu)^Mu. Here t is the position's relative place between the two
        /// intersections, so t=0.5 with Nu=1 and Mu=1 gives 1. Missing parameters, or any other
        /// shape type, leave the result at 0.
        /// </summary>
        public static double CalculateShapeFunctionLeft(double first_intersection_x, double second_intersection_x, double positionLeft, SlopeStabilityAnalysisProperty property)
        {
            double fDir1Flchen = 0;
            if (property.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.JANBU)
            {
                fDir1Flchen = 1;
            }
            else
            {
                switch (property.ShapeFunctionType)
                {
                    case ShapeFunctionsTypeEnum.CONSTANT: if (property.Constant != null) { if (property.Constant.Value != null) fDir1Flchen = (double)property.Constant.Value; } break;
                    case ShapeFunctionsTypeEnum.SINUSOIDAL:
                        if (property.Nu != null) { if (property.Nu.Value != null && property.Mu != null) { if (property.Mu.Value != null) fDir1Flchen = Math.Pow(Math.Sin(Math.PI * Math.Pow((positionLeft - first_intersection_x) / (second_intersection_x - first_intersection_x), (double)property.Nu.Value)), (double)property.Mu.Value); } }
                        break;
                }
            }
            return fDir1Flchen;
        }


        /// <summary>
        /// Same formula as CalculateShapeFunctionLeft, evaluated at the right position, so edits to
        /// one must be mirrored in the other.
        /// </summary>
        public static double CalculateShapeFunctionRight(double first_intersection_x, double second_intersection_x, double position_right, SlopeStabilityAnalysisProperty property)
        {
            double fDir2Flchen = 0;
            if (property.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.JANBU)
            {
                fDir2Flchen = 1;
            }
            else
            {
                switch (property.ShapeFunctionType)
                {
                    case ShapeFunctionsTypeEnum.CONSTANT: if (property.Constant != null) { if (property.Constant.Value != null) fDir2Flchen = (double)property.Constant.Value; } break;
                    case ShapeFunctionsTypeEnum.SINUSOIDAL:
                        if (property.Nu != null) { if (property.Nu.Value != null && property.Mu != null) { if (property.Mu.Value != null) fDir2Flchen = Math.Pow(Math.Sin(Math.PI * Math.Pow((position_right - first_intersection_x) / (second_intersection_x - first_intersection_x), (double)property.Nu.Value)), (double)property.Mu.Value); } }
                        break;
                }
            }
            return fDir2Flchen;
        }
    }
}
