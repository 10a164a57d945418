/*
 * Computes the forces that act on one slice of a stage's stability analysis: the pull-out
 * resistance a tieback gives a slice, factored resistances for tiebacks and geogrids, and the
 * surcharge and strip loads on the slice top. CalculateTiebackResistance uses
 * TiebacksFreeLengthPoints to locate the anchor, finds where the slice line crosses it, and
 * returns an unfactored resistance per unit width. The two Apply methods take such an unfactored
 * resistance and divide it by partial and safety factors chosen from the design assumption and the
 * model's design properties. The load methods read the stage's parent model and return one load,
 * which starts at zero and only grows by what applies to the slice.
 */
using log4net;
using log4net.Config;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using FormulasLibrary;
using System;
using System.Collections.Generic;

namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {

        /// <summary>
        /// Returns the bond resistance that lies beyond the slice line, per unit of horizontal
        /// spacing, and writes through midpoint the centre of the bond stretch used. Example: free
        /// length 10 and bond 8 give a total of 18; if the slice line meets the anchor 4 from the
        /// head, 14 remains, which is at least 8, so the whole bond counts; at 13 from the head
        /// only 5 remains and the bond is measured from the crossing instead.
        /// </summary>
        public static PhysicalLoad CalculateTiebackResistance(Stage stage, TieBack tieback, SliceProperties slice, ref PointXZ midpoint)
        {
            // The slice edge is the line through its initial and final CS points; it is
            // intersected below with the line from the anchor head to the bond end.
            PointXZ sliceTopPoint = new PointXZ(slice.X_Initial_CS.Value.Value, slice.Z_Initial_CS.Value.Value);
            PointXZ sliceBottomPoint = new PointXZ(slice.X_Final_CS.Value.Value, slice.Z_Final_CS.Value.Value);

            // Item1 is the start of the bond and Item2 its end; Item2 always closes the stretch
            // passed to the soil analysis.
            Tuple<PointXZ, PointXZ> tupleBondCenterLine = FormulasLibrary.FormulasLibrary.GetStartAndEndTiebackBondPoints(tieback);

            // Stays at its default if the point check below fails, so the result then comes only
            // from this default value.
            PhysicalForce resistanceNoCoeff = new PhysicalForce();
            List<PointXZ> tiebackPoints = TiebacksFreeLengthPoints(tieback);
            // TiebacksFreeLengthPoints always returns three points, so this branch always runs.
            // The guard keeps the indexing below valid if that ever changes.
            if (tiebackPoints.Count == 3)
            {
                PointXZ startPoint = FormulasLibrary.FormulasLibrary.IntersectTwoLines(sliceTopPoint, sliceBottomPoint, tiebackPoints[0], tiebackPoints[2]);
                double totalLength = tieback.FreeLength.Value.Value + tieback.BondLength.Value.Value;
                double bondLength = tieback.BondLength.Value.Value;
                // Distance from the anchor head to the crossing point; totalLength minus this is
                // the anchor length left beyond the slice line.
                double lengthTaken = FormulasLibrary.FormulasLibrary.CalculateDistanceFrom2Points(startPoint, tiebackPoints[0]).Value.Value;
                // True when the remaining length is at least the bond length, meaning the crossing
                // lies in the free length, so the full bond from its start is used.
                if (Math.Min(bondLength, totalLength - lengthTaken) == bondLength)
                {
                    startPoint = tupleBondCenterLine.Item1;
                }

                // Midpoint of the used bond stretch, from its start (the bond start or the
                // crossing) to the bond end point.
                midpoint = (startPoint + tiebackPoints[2]) / 2;
                // The bond stretch from startPoint to the bond end is split by the stratigraphy
                // into lengths per soil, which the resistance formula sums over.
                var lengths = SoilAnalyzer.NewCreateListForBondLength(tieback, stage, stage.Parent.Stratigraphy, startPoint, tupleBondCenterLine.Item2);

                resistanceNoCoeff = FormulasLibrary.FormulasLibrary.CalculateGeotechnicalResistance(stage.Parent, tieback, lengths);
            }
            // Dividing by the horizontal spacing turns the force of one anchor into a force per
            // unit width of wall; a zero spacing gives infinity or NaN in double arithmetic rather
            // than an exception.
            return new PhysicalLoad(resistanceNoCoeff.Value.Value / tieback.HorizontalSpacing.Value.Value);
        }

        /// <summary>
        /// Geogrid-type reinforcement keeps its resistance. Any other type is divided by Xsi_a3,
        /// F_Anch_P and the tieback safety factor, e.g. 120 / 1.1 / 1.2 / 1.0 ≈ 90.9.
        /// </summary>
        public static PhysicalLoad ApplyGeogridCoefficient(PhysicalLoad resistanceNoCoeff, Geogrid geogrid, Stage stage, DesignAssumption designAssumption)
        {
            double resistance;
            if (geogrid.GeogridType == GeogridTypeEnum.GEOGRID)
            {
                var Rtk = 1;
                var Rt_k = 1;
                var Rt_c = 1;
                // All three divisors are 1, so geogrids keep their resistance unchanged.
                resistance = resistanceNoCoeff.Value.Value / Rt_k / Rtk / Rt_c;
            }
            else
            {
                double xsi3 = stage.Parent.DesignProperty.Xsi_a3;
                // A design assumption without an F_Anch_P entry falls back to a factor of 1.
                double fAnch = ModelAnalyzer.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_Anch_P")?.Value ?? 1;
                // Partial factors stay in force only for the ULTIMATE limit state. Every other limit
                // state resets them to 1.
                if(designAssumption.LimitState != LimitStateEnum.ULTIMATE)
                {
                    fAnch = 1;
                    xsi3 = 1;
                }
                // The traditional safety code also resets both partial factors, leaving only the
                // global safety factor below.
                if(stage.Parent.DesignProperty.TiebackSafetyCode == TiebackSafetyCode.TRADITIONAL)
                {
                    fAnch = 1;
                    xsi3 = 1;
                }

                // The safety factor is applied in every case of this branch, including
                // non-ultimate states and the traditional code.
                double safetyFactor = stage.Parent.DesignProperty.TiebackSafetyFactor;
                resistance = resistanceNoCoeff.Value.Value / xsi3 / fAnch / safetyFactor;
            }
            return new PhysicalLoad(resistance);
        }
        /// <summary>
        /// Same factoring as the non-geogrid branch of ApplyGeogridCoefficient, except that the
        /// anchor factor is F_Anch_P for permanent anchors and F_Anch_T for temporary ones, each
        /// defaulting to 1 when missing.
        /// </summary>
        public static PhysicalLoad ApplyTiebackCoefficient(PhysicalLoad resistanceNoCoeff, TieBack tieback, Stage stage, DesignAssumption designAssumption)
        {
            double xsi3 = stage.Parent.DesignProperty.Xsi_a3;
            double fAnch;
            if (tieback.PermanentAnchor)
            {
                fAnch = ModelAnalyzer.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_Anch_P")?.Value ?? 1;
            }
            else
            {
                fAnch = ModelAnalyzer.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_Anch_T")?.Value ?? 1;
            }

            // Outside the ultimate limit state both partial factors become 1, so only the safety
            // factor reduces the resistance.
            if (designAssumption.LimitState != LimitStateEnum.ULTIMATE)
            {
                fAnch = 1;
                xsi3 = 1;
            }
            if (stage.Parent.DesignProperty.TiebackSafetyCode == TiebackSafetyCode.TRADITIONAL)
            {
                fAnch = 1;
                xsi3 = 1;
            }
            double safetyFactor = stage.Parent.DesignProperty.TiebackSafetyFactor;
            return new PhysicalLoad(resistanceNoCoeff.Value.Value / xsi3 / fAnch / safetyFactor);
        }

        /// <summary>
        /// Returns three points in fixed order: anchor head, end of the free length, end of the
        /// bond. Angle is in degrees and each step subtracts cos and sin, e.g. head (0,0), angle
        /// 30, free 10, bond 5 gives (-8.66,-5) and (-12.99,-7.5).
        /// </summary>
        public static List<PointXZ> TiebacksFreeLengthPoints(TieBack tieback)
        {
            List<PointXZ> tiebackPoints = new List<PointXZ>();
            PointXZ p1 = new PointXZ(tieback.X.Value.Value, tieback.Z.Value.Value);
            // Degrees are converted to radians for Math.Cos and Math.Sin.
            double x2 = tieback.X.Value.Value - (tieback.FreeLength.Value.Value * Math.Cos(tieback.Angle.Value.Value * Math.PI / 180));
            double z2 = tieback.Z.Value.Value - (tieback.FreeLength.Value.Value * Math.Sin(tieback.Angle.Value.Value * Math.PI / 180));
            PointXZ p2 = new PointXZ(x2, z2);
            double x3 = x2 - (tieback.BondLength.Value.Value * Math.Cos(tieback.Angle.Value.Value * Math.PI / 180));
            double z3 = z2 - (tieback.BondLength.Value.Value * Math.Sin(tieback.Angle.Value.Value * Math.PI / 180));
            PointXZ p3 = new PointXZ(x3, z3);

            tiebackPoints.Add(p1);
            tiebackPoints.Add(p2);
            tiebackPoints.Add(p3);

            return tiebackPoints;
        }

        /// <summary>
        /// Returns the wall-area surcharge pressure times the slice's signed horizontal width, or
        /// zero when surcharges are off, no wall is enabled or the stage has no surcharge data. The
        /// region is chosen by the slice's final X against the wall positions.
        /// </summary>
        public static PhysicalLoad CalculateExternalSurchargeLoads(Stage stage, SliceProperties slice)
        {
            PhysicalLoad external = new PhysicalLoad(0);

            // The first null check on stage guards the stage.Parent and slice reads that follow.
            if (stage is not null && stage.Surcharges is not null && stage.Surcharges is not null && stage.Surcharges.IncludeSurcharges)
            {
                if (stage.Parent.WallLeft is not null && stage.Parent.WallLeft.IsEnabled)
                {
                    if (stage.Parent.WallRight is not null && stage.Parent.WallRight.IsEnabled)
                    {
                        var leftRetainingWallX1 = stage.Parent.WallLeft.X.Value.Value;
                        var rightRetainingWallX2 = stage.Parent.WallRight.X.Value.Value;
                        // With both walls enabled the span between them is split at the midpoint,
                        // e.g. walls at 0 and 10 split at 5; the left half takes the left downhill
                        // surcharge and the right half the right uphill one.
                        var MiddlePointWalls = (stage.Parent.WallLeft.X.Value.Value + stage.Parent.WallRight.X.Value.Value) / 2;
                        // Comparisons use strict less-than, so a slice ending exactly on a wall or
                        // the midpoint falls in the next region to the right.
                        if (slice.X_Final_CS.Value.Value < leftRetainingWallX1)
                        {
                            var uphill = stage.Surcharges.UphillSurchargeLeft;
                            var xFinal = new PhysicalLength(slice.X_Final_CS.Value.Value - slice.X_Initial_CS.Value.Value);
                            external = new PhysicalLoad(uphill.Value.Value * xFinal.Value.Value);
                        }
                        else if (slice.X_Final_CS.Value.Value < MiddlePointWalls)
                        {
                            var downHil = stage.Surcharges.DownhillSurchargeLeft;
                            var xFinal = new PhysicalLength(slice.X_Final_CS.Value.Value - slice.X_Initial_CS.Value.Value);
                            external = new PhysicalLoad(downHil.Value.Value * xFinal.Value.Value);
                        }
                        else if (slice.X_Final_CS.Value.Value < rightRetainingWallX2)
                        {
                            var uphill = stage.Surcharges.UphillSurchargeRight;
                            var xFinal = new PhysicalLength(slice.X_Final_CS.Value.Value - slice.X_Initial_CS.Value.Value);
                            external = new PhysicalLoad(uphill.Value.Value * xFinal.Value.Value);
                        }
                        else
                        {
                            var downHil = stage.Surcharges.DownhillSurchargeRight;
                            var xFinal = new PhysicalLength(slice.X_Final_CS.Value.Value - slice.X_Initial_CS.Value.Value);
                            external = new PhysicalLoad(downHil.Value.Value * xFinal.Value.Value);
                        }
                    }
                    else
                    {
                        // With only the left wall, everything left of it is uphill-left and
                        // everything else downhill-left.
                        var leftRetainingWallX1 = stage.Parent.WallLeft.X.Value.Value;
                        if (slice.X_Final_CS.Value.Value < leftRetainingWallX1)
                        {
                            var uphill = stage.Surcharges.UphillSurchargeLeft;
                            var xFinal = new PhysicalLength(slice.X_Final_CS.Value.Value - slice.X_Initial_CS.Value.Value);
                            external = new PhysicalLoad(uphill.Value.Value * xFinal.Value.Value);
                        }
                        else
                        {
                            var downHil = stage.Surcharges.DownhillSurchargeLeft;
                            var xFinal = new PhysicalLength(slice.X_Final_CS.Value.Value - slice.X_Initial_CS.Value.Value);
                            external = new PhysicalLoad(downHil.Value.Value * xFinal.Value.Value);
                        }
                    }
                }
                else if (stage.Parent.WallRight is not null && stage.Parent.WallRight.IsEnabled)
                {
                    // With only the right wall, everything left of it is uphill-right and
                    // everything else downhill-right.
                    var rightRetainingWallX2 = stage.Parent.WallRight.X.Value.Value;
                    if (slice.X_Final_CS.Value.Value < rightRetainingWallX2)
                    {
                        var uphill = stage.Surcharges.UphillSurchargeRight;
                        var xFinal = new PhysicalLength(slice.X_Final_CS.Value.Value - slice.X_Initial_CS.Value.Value);
                        external = new PhysicalLoad(uphill.Value.Value * xFinal.Value.Value);
                    }
                    else
                    {
                        var downHil = stage.Surcharges.DownhillSurchargeRight;
                        var xFinal = new PhysicalLength(slice.X_Final_CS.Value.Value - slice.X_Initial_CS.Value.Value);
                        external = new PhysicalLoad(downHil.Value.Value * xFinal.Value.Value);
                    }
                }
            }

            return external;
        }

        /// <summary>
        /// Calculates the external strip loads applied to a slice within a stage.
        /// \image html strip.svg width = 600px
        /// \latexonly
        /// \begin{figure}
        /// \centering
        /// \input{strip.pdf_tex}
        /// \caption{Stip Load}
        /// \end{figure}
        /// \endlatexonly
        /// The calculation not only considers the given surcharges related to the slice( \ref QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CalculateExternalSurchargeLoads ) but also the strip surcharges.
        /// The strip surcharge must be taken into account only if it is totally enclosed in the slice. This could also be related to multiple strips that enclose the slice:
        /// \image html stripSlice.svg width = 800px
        /// \latexonly
        /// \begin{figure}
        /// \centering
        /// \input{stripSlice.pdf_tex}
        /// \caption{Multiple strip Load in a slice}
        /// \end{figure}
        /// \endlatexonly
        /// This is nothing else that the resultant of each trapezium:
        /// \image html trapezium.svg width = 600px
        /// \latexonly
        /// \begin{figure}
        /// \centering
        /// \input{trapezium.pdf_tex}
        /// \caption{Stip Load}
        /// \end{figure}
        /// \endlatexonly
        /// \param stage The current stage.
        /// \param slice The slice.
        /// \return The calculated external strip load.
        /// \sa ModelAnalyzer.Stage , ModelAnalyzer.SliceProperties
        /// \sa QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CalculateExternalSurchargeLoads
        /// </summary>
        public static PhysicalLoad CalculateExternalStripLoads(Stage stage, SliceProperties slice, bool concentrated, bool live)
        {
            // concentrated selects strips taken as single resultants instead of distributed
            // pressures, and live selects live or dead surface surcharges; the fixed wall
            // surcharges are added only for dead, distributed calls.
            PhysicalLoad tempResult = new PhysicalLoad(0);
            PhysicalLength width = new PhysicalLength(Math.Abs(slice.X_Final_CS.Value.Value - slice.X_Initial_CS.Value.Value));
            // This holds the higher Z of the slice's two top points, used as the
            // level a strip must reach.
            PhysicalLength highestTopZ = new PhysicalLength(Math.Max(slice.Z_Initial_CS.Value.Value, slice.Z_Final_CS.Value.Value));
            // A surface surcharge counts only if it has data for this stage, is active there,
            // matches the live flag and has a positive multiplier.
            foreach (SurfaceSurcharge surface in stage.Parent.SurfaceSurchargeList)
            {
                if (stage.Parent.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surface) && stage.Parent.StageSurfaceSurchargeDependentDataDictionary[surface].ContainsKey(stage) && stage.Parent.StageSurfaceSurchargeDependentDataDictionary[surface][stage].Active && surface.IsLiveLoad == live)
                {
                    double mult = stage.Parent.StageSurfaceSurchargeDependentDataDictionary[surface][stage].Multiplier.Value.Value;
                    if (mult > 0)
                    {
                        if (concentrated)
                        {
                            const double tolerance = 0.0001;
                            bool saveResult = false;
                            // A concentrated strip counts only if it starts inside the slice and
                            // ends before the slice's final X, so a strip crossing a slice edge
                            // adds nothing to that slice.
                            if (surface.StartX.Value.Value >= slice.X_Initial_CS.Value.Value && surface.EndX.Value.Value < slice.X_Final_CS.Value.Value)
                            {
                                saveResult = true;
                            }
                            // Lets a start just below the slice's initial X, within 0.0001, still
                            // count as inside.
                            if (!saveResult && (Math.Abs(surface.StartX.Value.Value - slice.X_Initial_CS.Value.Value) <= tolerance) && surface.EndX.Value.Value < slice.X_Final_CS.Value.Value)
                            {
                                saveResult = true;
                            }
                            if (saveResult)
                            {
                                tempResult = new PhysicalLoad(tempResult.Value.Value + surface.Resultant.Value.Value * mult);
                            }
                        }
                        else
                        {
                            // A distributed strip counts only if it covers the whole slice width.
                            // Example: strip from 0 to 10 with pressures 10 to 30 has slope 2; a
                            // slice from 2 to 4 gets 14 and 18, so (14+18)×2/2 = 32, and with
                            // multiplier 1.5 adds 48.
                            if (surface.StartX.Value.Value <= slice.X_Initial_CS.Value.Value && surface.EndX.Value.Value >= slice.X_Final_CS.Value.Value)
                            {
                                // Pressure gradient along the strip, used to interpolate a linear
                                // pressure at both slice edges.
                                double stripMultiplier = (surface.EndPressure.Value.Value - surface.StartPressure.Value.Value) / (surface.EndX.Value.Value - surface.StartX.Value.Value);
                                PhysicalPressure pressureInSliceLeft = new PhysicalPressure(surface.StartPressure.Value.Value + stripMultiplier * Math.Abs(slice.X_Initial_TL.Value.Value - surface.StartX.Value.Value));
                                PhysicalPressure pressureInSliceRight = new PhysicalPressure(surface.StartPressure.Value.Value + stripMultiplier * Math.Abs(slice.X_Final_TL.Value.Value - surface.StartX.Value.Value));
                                PhysicalLoad avgApplified = new PhysicalLoad((pressureInSliceLeft.Value.Value + pressureInSliceRight.Value.Value) * width.Value.Value / 2);
                                // The strip is added only if its level is at or above the higher
                                // slice top point.
                                if (surface.Quota.Value.Value >= highestTopZ.Value.Value)
                                {
                                    tempResult = new PhysicalLoad(tempResult.Value.Value + avgApplified.Value.Value * mult);
                                }
                            }
                        }


                    }
                }
            }

            if (stage.Surcharges.IncludeSurcharges && !live && !concentrated)
            {
                // The position lookup and elevation check need the slice's mid-bottom point, so a
                // missing X stops the calculation with an exception.
                if (!slice.MiddleBottomPoint.X.Value.HasValue)
                {
                    throw new NotSupportedException("slice.Xcentroid not avalaible in CalculateExternalDeadStripLoads routine");
                }

                SlicePositionEnum positionResult = GetCurrentPositionByX(stage, slice.MiddleBottomPoint.X);
                {
                    PhysicalLength Elevation = new PhysicalLength(0);
                    PhysicalPressure Load = new PhysicalPressure(0);

                    // Any position other than the four listed leaves the load at zero, so nothing
                    // is added.
                    switch (positionResult)
                    {
                        case SlicePositionEnum.LEFT_DRIVE:
                            Elevation = stage.Surcharges.UphillElevationLeft;
                            Load = stage.Surcharges.UphillSurchargeLeft;
                            break;
                        case SlicePositionEnum.LEFT_RESISTANCE:
                            Elevation = stage.Surcharges.DownhillElevationLeft;
                            Load = stage.Surcharges.DownhillSurchargeLeft;
                            break;
                        case SlicePositionEnum.RIGHT_DRIVE:
                            Elevation = stage.Surcharges.UphillElevationRight;
                            Load = stage.Surcharges.UphillSurchargeRight;
                            break;
                        case SlicePositionEnum.RIGHT_RESISTANCE:
                            Elevation = stage.Surcharges.DownhillElevationRight;
                            Load = stage.Surcharges.DownhillSurchargeRight;
                            break;
                    }
                    // The wall-area surcharge is added only when its elevation is at or above the
                    // slice's mid-bottom Z, scaled by slice.Width rather than the width computed
                    // above.
                    if (Elevation.Value.HasValue && Elevation.Value.Value >= slice.MiddleBottomPoint.Z.Value.Value)
                    {
                        tempResult.Value = tempResult.Value + Load.Value * slice.Width.Value;
                    }
                }
            }

            return tempResult;
        }
    }
}
