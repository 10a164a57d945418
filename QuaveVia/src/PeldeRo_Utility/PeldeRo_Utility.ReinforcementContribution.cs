/*
 * Builds, for one slice of a slope-stability analysis, the list of reinforcement contributions
 * from the elements active in a stage. Tiebacks, then nail positions from geogrids, then geopiles
 * are examined in that order, sharing one running counter that numbers the entries. Each tieback
 * or geogrid entry carries a geotechnical (pullout) and a structural capacity per unit width,
 * taken from the tieback resistance helpers or from soil columns that the slice formulas build
 * along the buried part of the grid. Besides the returned list, the method appends force tuples to
 * the critical surface passed in, so that object accumulates across calls.
 * CalculateStructuralResistance supplies the tendon capacity used to cap each tieback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using seep;
using Clipper2Lib;
using ParatiePlusModelAnalyzer;

namespace QuaveVia.PeldeRo_Utility
{
    public partial class PeldeRo_Utility
    {
        /// <summary>
        /// Returns one entry per tieback or nail that crosses the slice and lies above an active
        /// Zcut elevation. nTieback receives the count of all active tiebacks in the stage,
        /// including those later skipped.
        /// </summary>
        public static List<SliceReinforcementProperties> CalculateReinforcementFromTiebackOrGeoElements(Stage stage, SliceProperties slice,
                                                  DesignAssumption designAssumption, Project project, Output output,
                                                   List<PointXZ> isocurve0, CriticalSurface criticalSurface, ref int nTieback)
        {
            // Working values reused in each loop pass. The total force sent to the critical
            // surface is the smaller of the geotechnical and structural loads for tiebacks and
            // soil nails; for geogrids it is the factored pullout resistance.
            PhysicalLoad totalForceTieBack, geotechnicalLoad, structuralLoad;
            PhysicalAngle tiebackGeogridAngle;
            PointXZ pointOfApplicationForce;
            // Declared at method scope, so a geogrid pass that does not assign it keeps the point
            // set by an earlier geogrid pass, or (0,0) if none.
            PointXZ dotPointOfApplicationForce = new PointXZ(0, 0);
            // Incremented before any skip test in every loop, so Ids number every examined
            // tieback, nail and geopile, not just the entries returned.
            int counter = 0;
            List<SliceReinforcementProperties> reinforcementCalculations = new List<SliceReinforcementProperties>();
            List<TieBack> activeTiebackList = GetAllActiveTieBackInCurrentStage(stage);
            // Set before any filtering, so it counts tiebacks that miss the slice or lie below
            // Zcut too.
            nTieback = activeTiebackList.Count;
            List<Geogrid> activeGeogridList = GetAllActiveGeogridInCurrentStage(stage);
            DesignSection designSection = stage.Parent;
            foreach (TieBack singleTieBack in activeTiebackList)
            {
                counter++;
                // A null point means the tieback does not apply to this slice, and no entry is
                // made for it.
                pointOfApplicationForce = GetApplyPointOfTieback(singleTieBack, slice);
                if (pointOfApplicationForce is not null)
                {
                    if (stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut is not null)
                    {
                        if (stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Active)
                        {
                            // An element at or below the cut elevation is skipped, and later
                            // elements in the list are still examined.
                            if (singleTieBack.Z.Value.Value <= stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Quota.Value.Value)
                            {
                                continue;
                            }
                        }
                    }

                    // A fresh point per tieback; CalculateTiebackResistance writes the force
                    // application point into it through ref. That point, not the slice
                    // intersection, goes into TiebackForces.
                    PointXZ dotPointOfApplicationForce1 = new PointXZ(0, 0);
                    // The resistance from the tieback and slice geometry is passed through the
                    // design-assumption coefficient before it is compared with the structural
                    // limit.
                    totalForceTieBack = ApplyTiebackCoefficient(CalculateTiebackResistance(stage, singleTieBack, slice, ref dotPointOfApplicationForce1), singleTieBack, stage, designAssumption);
                    geotechnicalLoad = totalForceTieBack;
                    // Dividing by horizontal spacing gives capacity per unit width of slope,
                    // matching the geotechnical value. Example: a structural resistance of 800
                    // with spacing 2.5 gives 320.
                    structuralLoad = new PhysicalLoad(CalculateStructuralResistance(designSection, singleTieBack).Value.Value / singleTieBack.HorizontalSpacing.Value.Value);
                    // The governing force is the smaller of the two. Example: geotechnical 400 and
                    // structural 320 give 320. The entry still stores both values separately.
                    if (structuralLoad.Value.Value < totalForceTieBack.Value.Value)
                    {
                        totalForceTieBack = structuralLoad;
                    }
                    // Tiebacks keep their own angle; geogrids further down use 180 minus their
                    // angle.
                    tiebackGeogridAngle = new PhysicalAngle(singleTieBack.Angle.Value.Value);
                    // A tieback owned by a geopile is tagged with a separate type, so consumers of
                    // the list can treat the two kinds differently.
                    SliceReinforcementTypeEnum tipo = SliceReinforcementTypeEnum.GROUND_ANCHOR;
                    if (singleTieBack.GeopileOwner is not null)
                    {
                        tipo = SliceReinforcementTypeEnum.GROUND_ANCHOR_ATTACHED_TO_GEOPILE;
                    }
                    // Loads and angle are copied into new objects, so the entry does not share
                    // instances with the working variables reused by the next pass.
                    SliceReinforcementProperties sp = new SliceReinforcementProperties()
                    {
                        Id = counter,
                        AncestorName = singleTieBack.Name,
                        AncestorId = singleTieBack.Id,
                        Type = tipo,
                        NeglectVerticalStress = false,
                        PointOfApplication = new(pointOfApplicationForce),
                        StructuralLoad = new PhysicalLoad(structuralLoad.Value.Value),
                        GeotechnicalLoad = new PhysicalLoad(geotechnicalLoad.Value.Value),
                        Angle = new PhysicalAngle(tiebackGeogridAngle.Value.Value)
                    };
                    reinforcementCalculations.Add(sp);
                    // A zero governing force, for example when CalculateStructuralResistance
                    // returns 0 because the strand data is missing, keeps the tieback in the
                    // returned list but adds no force to the critical surface.
                    if (totalForceTieBack.Value.Value != 0)
                    {
                        criticalSurface.TiebackForces.Add(new Tuple<PointXZ, PhysicalLoad>(dotPointOfApplicationForce1, totalForceTieBack));
                    }
                }
            }
            // Each geogrid may yield several nail positions; every position is handled as its own
            // reinforcement with its own Id.
            foreach (Geogrid singleGeogrid in activeGeogridList)
            {
                // Each tuple is a (start, end) pair. Item1 is the front end used for the Zcut test
                // and front-end resistance; Item2 is the rear end.
                List<Tuple<PointXZ, PointXZ>> nails = ModelAnalyzer.GetSoilNailsPositionsForGeogrid(singleGeogrid, stage);

                foreach (Tuple<PointXZ, PointXZ> nail in nails)
                {
                    counter++;
                    // Created before the intersection test; when the nail misses the slice, this
                    // entry is dropped but the Id has already been used.
                    SliceReinforcementProperties sp = new SliceReinforcementProperties()
                    {
                        Id = counter,
                        AncestorName = singleGeogrid.Name,
                        AncestorId = singleGeogrid.Id,
                    };
                    pointOfApplicationForce = GetApplyPointOfNail(nail, slice);
                    if (pointOfApplicationForce is not null)
                    {
                        if (stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut is not null)
                        {
                            if (stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Active)
                            {
                                // The Zcut test uses the nail start elevation. A nail at or
                                // below the cut is skipped, and later nails are still examined.
                                if (nail.Item1.Z.Value.Value <= stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Quota.Value.Value)
                                {
                                    continue;
                                }
                            }
                        }

                        // Traces the nail geometry and intersection to standard output on every
                        // pass.
                        Console.WriteLine("geogrid id=" + counter.ToString());
                        Console.WriteLine("start        point =" + nail.Item1.X.Value.Value.ToString() + " " + nail.Item1.Z.Value.Value.ToString());
                        Console.WriteLine("intersection point =" + pointOfApplicationForce.X.Value.Value.ToString() + " " + pointOfApplicationForce.Z.Value.Value.ToString());
                        Console.WriteLine("end          point =" + nail.Item2.X.Value.Value.ToString() + " " + nail.Item2.Z.Value.Value.ToString());

                        // Stays zero for a soil nail; for a geogrid it is replaced by the factored
                        // rear-end resistance below.
                        PhysicalLoad maxSoilPullOutResistance = new PhysicalLoad(0);
                        if (singleGeogrid.GeogridType == GeogridTypeEnum.SOIL_NAIL)
                        {
                            // Without element bond strength the coefficient stays 0, so the
                            // geotechnical capacity, and with it the governing minimum, become
                            // zero and no geogrid force is recorded.
                            double pulloutResistanceCoeff = 0;
                            if (singleGeogrid.SoilNail_Use_Element_Bond_Strength)
                            {
                                // Bond strength times nail perimeter (diameter times pi) gives
                                // resistance per unit of bonded length.
                                pulloutResistanceCoeff = singleGeogrid.SoilNail_Bond_Strength.Value.Value * singleGeogrid.SoilNail_Dia.Value.Value * Math.PI;
                                dotPointOfApplicationForce = (nail.Item2 + pointOfApplicationForce) /2;
                                // Only the part from the slice intersection to the rear end,
                                // Item2, counts as bonded length. Example: bond 100 and diameter
                                // 0.1 give 31.42 per length; 5 behind the surface gives 157.08.
                                pulloutResistanceCoeff *= (nail.Item2 - pointOfApplicationForce).getR();
                            }
                            maxSoilPullOutResistance = new PhysicalLoad(pulloutResistanceCoeff);

                            // Divided by nail spacing for a per-width value before the geogrid
                            // coefficient is applied. Example: 157.08 with spacing 2 gives 78.54.
                            geotechnicalLoad = ApplyGeogridCoefficient(new PhysicalLoad(pulloutResistanceCoeff / singleGeogrid.SoilNail_Horizontal_Spacing.Value.Value), singleGeogrid, stage, designAssumption);
                            structuralLoad = new PhysicalLoad(singleGeogrid.SoilNail_Tensile_Capacity.Value.Value / singleGeogrid.SoilNail_Horizontal_Spacing.Value.Value);

                            sp.Type = SliceReinforcementTypeEnum.SOIL_NAIL;
                            sp.StructuralLoad = new PhysicalLoad(structuralLoad.Value.Value);
                            sp.GeotechnicalLoad = new PhysicalLoad(geotechnicalLoad.Value.Value);
                        }
                        else
                        {
                            double maxSoilPullOutResistanceGeotechnical = 0;
                            double maxSoilPullOutResistanceStructural = 0;

                            // A closed outline of the soil column above the buried rear segment:
                            // down from the top line at the intersection, along the grid to Item2,
                            // then back up to the top line.
                            CriticalSurface criticalSurfaceRearEnd = new CriticalSurface()
                            {
                                GenericCriticalSurface = new List<PointXZ>()
                            };
                            // Full grid length from Item1 to Item2; each end is split into slices
                            // in proportion to its share of this length, 20 for the whole.
                            double resistanceLength = (nail.Item1 - nail.Item2).getR();
                            PointXZ dividedResistanceLength = nail.Item2 - pointOfApplicationForce;
                            // Truncated to an integer. Example: full length 10 and rear segment 6
                            // give 6/10*20 = 12 steps, so the rear vector is divided into 12 equal
                            // steps.
                            int resistanceNumSlices = (int)(dividedResistanceLength.getR() / resistanceLength * 20);
                            dividedResistanceLength /= resistanceNumSlices;
                            // The column starts on the ground line at the intersection X, so the
                            // slice routine sees a closed region from surface to grid.
                            double zot = GetZOnTopLineByX(stage.TopLine, pointOfApplicationForce.X.Value.Value);
                            criticalSurfaceRearEnd.GenericCriticalSurface.Add(new PointXZ(pointOfApplicationForce.X.Value.Value, zot));
                            criticalSurfaceRearEnd.GenericCriticalSurface.Add(pointOfApplicationForce);

                            // Index 0 is the top-line point and index 1 the intersection, so
                            // element i is always the point added just before; with 12 steps this
                            // adds 11 intermediate points, and Item2 closes the last step.
                            for (int i = 1; i < resistanceNumSlices; i++)
                            {
                                criticalSurfaceRearEnd.GenericCriticalSurface.Add(criticalSurfaceRearEnd.GenericCriticalSurface[i] + dividedResistanceLength);
                            }
                            criticalSurfaceRearEnd.GenericCriticalSurface.Add(nail.Item2);

                            zot = GetZOnTopLineByX(stage.TopLine, nail.Item2.X.Value.Value);
                            criticalSurfaceRearEnd.GenericCriticalSurface.Add(new PointXZ(nail.Item2.X.Value.Value, zot));

                            // The same truncation, water and warning settings are used for rear
                            // and front columns so the two resistances are computed alike.
                            bool sliceToBeTruncated1 = true, generateSlicesWithWater = true;
                            bool warning = false;
                            int warningCounter = 0;
                            // Each returned slice provides weight, water pressures, surcharge,
                            // strength and width, from which the grid-soil shear is integrated.
                            List<SliceProperties> slicesRearEnd = PeldeRo_Formulas.CreateSlicesDiscretization(project, stage, criticalSurfaceRearEnd, output,
                                                           isocurve0, designAssumption, ref warning, ref warningCounter, sliceToBeTruncated1, generateSlicesWithWater);

                            Console.WriteLine("\n Rear End resultant");

                            // These sums are in force per unit width, since each shear stress is
                            // multiplied by a slice width.
                            double tauResultant = 0, tau = 0, effectiveNormalStress = 0, slice_width = 0;
                            double baseWaterPressureComponent=0,
                                   surfaceWaterPressureComponent = 0,
                                   externalDeadSurchargeComponent=0;
                            for (int slice_i = 0; slice_i < slicesRearEnd.Count; slice_i++)
                            {
                                // Weight, water on the surface and external surcharge push on the
                                // grid; pore pressure at the base relieves it.
                                double weightComponent = slicesRearEnd[slice_i].Weight.Value.Value;
                                surfaceWaterPressureComponent = slicesRearEnd[slice_i].SurfaceWaterPressure * slicesRearEnd[slice_i].DeltaLTop.Value.Value * Math.Cos(slicesRearEnd[slice_i].Beta.ToRadiant());
                                baseWaterPressureComponent = slicesRearEnd[slice_i].BaseWaterPressure * slicesRearEnd[slice_i].DeltaL.Value.Value * Math.Cos(slicesRearEnd[slice_i].AlfaI.ToRadiant());
                                externalDeadSurchargeComponent = slicesRearEnd[slice_i].ExternalDeadSurcharge * Math.Cos(slicesRearEnd[slice_i].Delta.ToRadiant());
                                slice_width = Math.Abs(slicesRearEnd[slice_i].X_Final_TL.Value.Value - slicesRearEnd[slice_i].X_Initial_TL.Value.Value);
                                // A NaN surface water term is replaced by zero only when base
                                // water is present and finite; otherwise the NaN stays and
                                // propagates into the stress.
                                if (double.IsNaN(surfaceWaterPressureComponent) && baseWaterPressureComponent != 0 && !double.IsNaN(baseWaterPressureComponent))
                                {
                                    surfaceWaterPressureComponent = 0;
                                }
                                // Vertical load divided by slice width gives the mean effective
                                // stress on the grid. Example: weight 60, surcharge 20, base water
                                // 10 and width 2 give (60+20-10)/2 = 35.
                                effectiveNormalStress = (weightComponent + surfaceWaterPressureComponent + externalDeadSurchargeComponent - baseWaterPressureComponent) / slice_width;
                                // Interface shear uses the soil cohesion and tan(friction) scaled
                                // by the grid's own coefficients. Example: cohesion coefficient
                                // 0.5, c = 10, friction coefficient 0.8, tan(phi) = 0.577 and
                                // stress 35 give 5 + 16.2 = 21.2.
                                tau = (double)singleGeogrid.Geogrid_cohesion_coefficient * slicesRearEnd[slice_i].Cohesion.Value.Value 
                                    + (double)singleGeogrid.Geogrid_friction_coefficient * Math.Tan(slicesRearEnd[slice_i].Friction.ToRadiant()) * effectiveNormalStress;
                                tauResultant += tau * slice_width;
                                Console.WriteLine("slice number=" + slice_i.ToString());
                                Console.WriteLine("effectivestress=" + effectiveNormalStress.ToString());
                                Console.WriteLine("tau=" + tau.ToString());
                                Console.WriteLine("slice width=" + slice_width.ToString());
                            }
                            // Doubled because shear acts on both the upper and lower faces of the
                            // grid.
                            tauResultant *= 2;
                            maxSoilPullOutResistanceGeotechnical = tauResultant;
                            Console.WriteLine("tau resultant =" + tauResultant.ToString());
                            // Design tensile capacity per unit width, reduced by the section's
                            // geosynthetics safety factor.
                            double TensileCapacityStress = (double)singleGeogrid.Geogrid_Tensile_Capacity / designSection.DesignProperty.GeosyntheticsSafetyFactor;
                            // Starts at the largest double so that, when the front end is
                            // neglected, the comparison below always picks the rear-end midpoint.
                            double maxSoilPullOutFront = double.MaxValue;
                            if (!singleGeogrid.Geogrid_NeglectFrontEnd)
                            {
                                Console.WriteLine("\n Front End resultant");

                                // Column over the front segment: from Item1 along the grid to the
                                // intersection, then up to the top line there.
                                CriticalSurface criticalSurfaceFrontEnd = new CriticalSurface()
                                {
                                    GenericCriticalSurface = new List<PointXZ>()
                                };
                                dividedResistanceLength = pointOfApplicationForce - nail.Item1;
                                // Same proportional slice count as the rear end; the front and
                                // rear counts add up to about 20 after truncation.
                                resistanceNumSlices = (int)(dividedResistanceLength.getR() / resistanceLength * 20);
                                dividedResistanceLength /= resistanceNumSlices;
                                criticalSurfaceFrontEnd.GenericCriticalSurface.Add(nail.Item1);
                                for (int i = 1; i < resistanceNumSlices; i++)
                                {
                                    // Here the list starts at Item1 with no top-line point before
                                    // it, so the previous point is at i - 1, unlike the rear loop.
                                    criticalSurfaceFrontEnd.GenericCriticalSurface.Add(criticalSurfaceFrontEnd.GenericCriticalSurface[i - 1] + dividedResistanceLength);
                                }
                                criticalSurfaceFrontEnd.GenericCriticalSurface.Add(pointOfApplicationForce);

                                zot = GetZOnTopLineByX(stage.TopLine, pointOfApplicationForce.X.Value.Value);
                                criticalSurfaceFrontEnd.GenericCriticalSurface.Add(new PointXZ(pointOfApplicationForce.X.Value.Value, zot));
                                // Reset so the warning count reflects the front column alone; the
                                // warning flag itself is carried over from the rear column.
                                warningCounter = 0;
                                List<SliceProperties> slicesFrontEnd = PeldeRo_Formulas.CreateSlicesDiscretization(project, stage, criticalSurfaceFrontEnd, output,
                                                               isocurve0, designAssumption, ref warning, ref warningCounter, sliceToBeTruncated1, generateSlicesWithWater);
                                // Reset from the MaxValue sentinel before summing the front shear.
                                maxSoilPullOutFront = 0;

                                for (int slice_i = 0; slice_i < slicesFrontEnd.Count; slice_i++)
                                {
                                    double weightComponent = slicesFrontEnd[slice_i].Weight.Value.Value;
                                    surfaceWaterPressureComponent = slicesFrontEnd[slice_i].SurfaceWaterPressure * slicesFrontEnd[slice_i].DeltaLTop.Value.Value * Math.Cos(slicesFrontEnd[slice_i].Beta.ToRadiant());
                                    baseWaterPressureComponent = slicesFrontEnd[slice_i].BaseWaterPressure * slicesFrontEnd[slice_i].DeltaL.Value.Value * Math.Cos(slicesFrontEnd[slice_i].AlfaI.ToRadiant());
                                    externalDeadSurchargeComponent = slicesFrontEnd[slice_i].ExternalDeadSurcharge * Math.Cos(slicesFrontEnd[slice_i].Delta.ToRadiant());
                                    slice_width = Math.Abs(slicesFrontEnd[slice_i].X_Final_TL.Value.Value - slicesFrontEnd[slice_i].X_Initial_TL.Value.Value);
                                    if (double.IsNaN(surfaceWaterPressureComponent) && baseWaterPressureComponent != 0 && !double.IsNaN(baseWaterPressureComponent))
                                    {
                                        surfaceWaterPressureComponent = 0;
                                    }
                                    effectiveNormalStress = (weightComponent + surfaceWaterPressureComponent + externalDeadSurchargeComponent - baseWaterPressureComponent) / slice_width;
                                    tau = (double)singleGeogrid.Geogrid_cohesion_coefficient * slicesFrontEnd[slice_i].Cohesion.Value.Value 
                                        + (double)singleGeogrid.Geogrid_friction_coefficient * Math.Tan(slicesFrontEnd[slice_i].Friction.ToRadiant()) * effectiveNormalStress;
                                    maxSoilPullOutFront += tau * slice_width;
                                    Console.WriteLine("slice number=" + slice_i.ToString());
                                    Console.WriteLine("effectivestress=" + effectiveNormalStress.ToString());
                                    Console.WriteLine("tau=" + tau.ToString());
                                    Console.WriteLine("slice width=" + slice_width.ToString());
                                }
                                maxSoilPullOutFront *= 2;
                                // The front shear alone, before any tensile share is added, is
                                // stored for the internal geotechnical load below; when the front
                                // end is neglected that value remains 0.
                                maxSoilPullOutResistanceStructural = maxSoilPullOutFront;
                                if (singleGeogrid.Geogrid_Tensile_Capacity_Factor_FrontEnd != null)
                                {
                                    if (singleGeogrid.Geogrid_Tensile_Capacity_Factor_FrontEnd.Value is not null)
                                    {
                                        if (singleGeogrid.Geogrid_Tensile_Capacity_Factor_FrontEnd.Value.Value != 0)
                                        {
                                            // A nonzero front-end factor adds that fraction of the
                                            // design tensile capacity to the front-end resistance,
                                            // representing a facing or anchorage connection.
                                            maxSoilPullOutFront += (double)singleGeogrid.Geogrid_Tensile_Capacity_Factor_FrontEnd * TensileCapacityStress;
                                        }
                                    }
                                }
                                Console.WriteLine("tau resultant1 =" + maxSoilPullOutFront.ToString());
                            }
                            // The force is placed at the midpoint of whichever end resists less.
                            // Example: rear 90 and front 120 put it at the rear midpoint; equal
                            // values select the front.
                            if (tauResultant<maxSoilPullOutFront)
                            {
                                dotPointOfApplicationForce = (nail.Item2 + pointOfApplicationForce) / 2;
                            }
                            else
                            {
                                dotPointOfApplicationForce= (nail.Item1+pointOfApplicationForce) / 2;
                            }
                            // Only the rear-end resultant, scaled, enters this minimum with the
                            // design tensile capacity; the alpha factor then scales the result.
                            double maxResistance = Math.Min((double)singleGeogrid.Geogrid_scale_effect_factor * tauResultant, TensileCapacityStress)* singleGeogrid.Geogrid_Alpha_Factor.Value.Value;
                            maxSoilPullOutResistance = new PhysicalLoad(maxResistance);
                            Console.WriteLine("resistance =" + maxResistance.ToString());
                            geotechnicalLoad = ApplyGeogridCoefficient(new PhysicalLoad(maxResistance / singleGeogrid.SoilNail_Horizontal_Spacing.Value.Value), singleGeogrid, stage, designAssumption);
                            structuralLoad = new PhysicalLoad(singleGeogrid.SoilNail_Tensile_Capacity.Value.Value / singleGeogrid.SoilNail_Horizontal_Spacing.Value.Value);
                            // The geogrid entry's structural load is the design tensile capacity
                            // times alpha, not the nail tensile value computed just above.
                            sp.StructuralLoad = new PhysicalLoad(TensileCapacityStress * singleGeogrid.Geogrid_Alpha_Factor.Value.Value);
                            // Front structural load is the front-end share of the design tensile
                            // capacity, scaled by alpha.
                            sp.StructuralFrontLoad = new PhysicalLoad(singleGeogrid.Geogrid_Tensile_Capacity_Factor_FrontEnd * TensileCapacityStress * singleGeogrid.Geogrid_Alpha_Factor.Value.Value);

                            // Rear-end pullout, scaled and factored, becomes the entry's
                            // geotechnical load; the front-end pullout becomes its internal
                            // geotechnical load.
                            sp.GeotechnicalLoad = ApplyGeogridCoefficient(new PhysicalLoad(maxSoilPullOutResistanceGeotechnical * singleGeogrid.Geogrid_scale_effect_factor * singleGeogrid.Geogrid_Alpha_Factor.Value.Value), singleGeogrid, stage, designAssumption);
                            sp.GeotechnicalInternalLoad = ApplyGeogridCoefficient(new PhysicalLoad(maxSoilPullOutResistanceStructural * singleGeogrid.Geogrid_scale_effect_factor * singleGeogrid.Geogrid_Alpha_Factor.Value.Value), singleGeogrid, stage, designAssumption);
                            sp.Type = SliceReinforcementTypeEnum.GEOGRID;
                        }

                        // Soil nails take the smaller of the geotechnical and structural per-width
                        // loads; geogrids take the factored min(scale times rear pullout, design
                        // tensile capacity) times alpha.
                        totalForceTieBack = singleGeogrid.GeogridType == GeogridTypeEnum.SOIL_NAIL
                            ? new PhysicalLoad(Math.Min(geotechnicalLoad.Value.Value, structuralLoad.Value.Value))
                            : ApplyGeogridCoefficient(maxSoilPullOutResistance, singleGeogrid, stage, designAssumption);
                        // Geogrid angles are stored as their supplement. Example: a grid at 10
                        // degrees is stored as 170.
                        tiebackGeogridAngle = new PhysicalAngle(180 - singleGeogrid.Angle.Value.Value);
                        sp.NeglectVerticalStress = singleGeogrid.NeglectVerticalStress;
                        sp.PointOfApplication = new (pointOfApplicationForce);
                        sp.Angle = new PhysicalAngle(tiebackGeogridAngle.Value.Value);
                        reinforcementCalculations.Add(sp);
                        // As with tiebacks, a zero force leaves the entry in the list but adds
                        // nothing to the critical surface.
                        if (totalForceTieBack.Value.Value != 0)
                        {

                            // Geogrid forces store the entry itself, so later code on the critical
                            // surface can reach all of its loads, along with the chosen
                            // application point and angle.
                            criticalSurface.GeogridForces.Add(new Tuple<SliceReinforcementProperties, PointXZ, PhysicalLoad, PhysicalAngle>(sp, dotPointOfApplicationForce, totalForceTieBack, new PhysicalAngle(tiebackGeogridAngle.Value.Value)));
                        }
                    }
                }
            }

            List<Geopile> geopilesInStage = GetAllActiveGeopileInCurrentStage(stage);
            foreach (Geopile singleGeopile in geopilesInStage)
            {
                // The counter advances for every active geopile, whether or not its X falls inside
                // the slice.
                counter++;

                double x = singleGeopile.X.Value.Value;
                // Only a geopile whose X lies between the slice's critical-surface start and end X
                // values, both ends included, is examined.
                if (x >= slice.X_Initial_CS.Value.Value && x <= slice.X_Final_CS.Value.Value)
                {

                    double topElevationGeopile = singleGeopile.TopElevation.Value.Value;
                    double bottomElevationGeopile = singleGeopile.BottomElevation.Value.Value;
                    if (stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut is not null)
                    {
                        if (stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Active)
                        {
                            // An active Zcut raises the effective pile bottom to the cut elevation
                            // when the cut lies above it, shortening the pile.
                            bottomElevationGeopile = (double)new PhysicalLength(Math.Max(stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut.Quota.Value.Value, bottomElevationGeopile));
                        }
                    }
                    double geopileLength = topElevationGeopile - bottomElevationGeopile;
                    // break leaves the whole geopile loop, so later geopiles are not examined in
                    // this call.
                    if (geopileLength <= 0)
                    {
                        break;
                    }
                    double w = slice.Width.Value.Value;
                    // Linear interpolation of the slice base elevation at the pile X. Example:
                    // base from z = 5 at X 10 to z = 3, width 4, pile at X 11 gives 5 - 2*1/4 =
                    // 4.5.
                    double zFinal = slice.Z_Initial_CS.Value.Value + (slice.Z_Final_CS.Value.Value - slice.Z_Initial_CS.Value.Value) * (x - slice.X_Initial_CS.Value.Value)/w;
              
                    if (zFinal > bottomElevationGeopile)
                    {
                        break;
                    }
                    if (zFinal < topElevationGeopile)
                    {
                        break;
                    }
                    // Lengths of pile below and above the slip point; their sum is compared with
                    // the pile length using exact floating-point equality.
                    double lowLength = zFinal - bottomElevationGeopile;
                    double uppLength = topElevationGeopile - zFinal;
                    if (lowLength + uppLength != geopileLength)
                    {
                        break;
                    }
                }
            }

            // The list holds tieback entries first, then geogrid entries, in the order they were
            // examined.
            return reinforcementCalculations;
        }
        /// <summary>
        /// Returns the tendon capacity of a tieback from its strand area and steel strength,
        /// reduced by the section's gammaS factor. The result is 0 when the area or strength, or
        /// their values, are missing, and the caller then divides it by the tieback spacing.
        /// </summary>
        public static PhysicalForce CalculateStructuralResistance(DesignSection designSection, TieBack tieback)
        {
            PhysicalForce tiebackstructuralResistance = new(0);

            if (tieback.Section.StrandArea is not null)
            {
                if (tieback.Section.StrandArea.Value.HasValue)
                {
                    if (tieback.Section.StrandRebarMaterial.Strength is not null)
                    {
                        if (tieback.Section.StrandRebarMaterial.Strength.Value.HasValue)
                        {
                            // Example: area 600, strength 1.67 and gammaS 1.15 give 600*1.67/1.15
                            // = 871.3.
                            tiebackstructuralResistance = new PhysicalForce(tieback.Section.StrandArea.Value.Value * tieback.Section.StrandRebarMaterial.Strength.Value.Value / designSection.DesignProperty.gammaS);

                            // With plastic behaviour the capacity is capped at the tieback's
                            // ultimate load. Example: an ultimate load of 700 replaces 871.3; an
                            // ultimate load of 900 leaves it unchanged.
                            if (tieback.ConsiderPlasticBehavior)
                            {
                                if (tieback.UltimateLoad.Value.Value < tiebackstructuralResistance.Value.Value)
                                {
                                    tiebackstructuralResistance = new PhysicalForce(tieback.UltimateLoad.Value.Value);
                                }
                            }
                        }
                    }
                }
            }
            return tiebackstructuralResistance;
        }
    }
}
