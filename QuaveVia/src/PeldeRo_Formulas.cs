/*
 * Declares native entry points in polimipiles.dll and mlpolimipiles.dll and adds general helpers
 * that prepare slope-stability input for a stage. CreateTopLinePointsList flattens a stage's top
 * line into one ordered point list. ApplyDesignAssumptionCoefficients returns slice properties
 * with the design assumption's factors applied to soil strengths and loads. The native functions
 * use the Cdecl convention. Arrays marked [Out] are filled by the library, so callers must
 * allocate them at full size before the call.
 */
using FormulasLibrary;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using PhysicalQuantities = ParatiePlusModel.Model.PhysicalQuantities;

namespace QuaveVia
{
    public partial class PeldeRo_Formulas
    {
        // This file contains all the formulas and methods specific to PeldeRo' use of ParatiePlus.

        [DllImport(@"polimipiles.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
        internal extern static void polimipiles(double Zsomm, double Hs, double L, double My_un, //4
                                                [Out] double[] zMy, //5
                                                [Out] double[] bMy, double nMy, double Zmecc, double n,//5+1+3
                                                [Out] double[] zz,//2+3
                                                [Out] double[] fp_monte, double[] fa_monte, double[] fp_valle, double[] fa_valle, double[] f0_monte, double[] Zt,//12+2
                                                [Out] double[] Ty_un, double nT, double toll, int nMax_it, ref double A, ref double ZA,//2+4+1+2(both)+1
                                                double[] T0, double[] Z_Z, ref int nZ_Z, double[] ZCp, ref int nCp,//1+1+3
                                                double[] vpile, double[] mpile, double[] ppile, ref int npts, StringBuilder meccanismo_finale, int meccanismo_finale_MAX_LENGTH, //3+11
                                                int[] Message,//1
                                                bool enable26); //1

        /// <summary>
        /// Shares most of its leading parameters with polimipiles. Results come back through the
        /// [Out] arrays Ty_min and Ty_un, the ref flag check and the ref value My_min. Messaggio is
        /// an int array the caller passes in.
        /// </summary>
        [DllImport(@"polimipiles.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
        internal extern static void polimipilesChecks(double Zsomm, double Hs, double L, double My_un, //4
                                          [Out] double[] zMy, //5
                                          [Out] double[] bMy, double nMy, double n,//4+3
                                          [Out] double[] zz,//2+2
                                          [Out] double[] fp_monte, double[] fa_monte, double[] fp_valle, double[] fa_valle, double[] Zt,//10+2
                                          [Out] double[] Ty_un, double nT, double toll, int nMax_it, ref bool check, int[] Messaggio,//2+3+1
                                          [Out] double[] Ty_min, ref double My_min);//


        /// <summary>
        /// Declared without parameters or a return value, and kept apart from the two calls above
        /// because it binds to a different library, mlpolimipiles.dll.
        /// </summary>
        [DllImport(@"mlpolimipiles.dll", ExactSpelling = false, CallingConvention = CallingConvention.Cdecl)]
        internal extern static void mlpolimipiles_terminate();


        #region General
        /// <summary>
        /// Points keep the order of the top line parts, and within each part the order of its
        /// points. An empty top line gives an empty list.
        /// </summary>
        public static List<PointXZ> CreateTopLinePointsList(Stage stage)
        {
            List<PointXZ> points = new List<PointXZ>();
            foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
            {
                foreach (PointXZ item in topLinePart.Points)
                {
                    // Contains uses PointXZ's equality, so a point already collected from an
                    // earlier part is skipped and keeps the place where it first appeared. Each
                    // check scans the whole list, so the cost grows with the square of the point
                    // count.
                    if (!(points.Contains(item)))
                    {
                        points.Add(item);
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// Returns one entry per input slice, in the same order. The factors are chosen by
        /// DesignAssumptionUtils from designAssumption, with 1.0 passed as the last argument to the
        /// strength functions.
        /// </summary>
        public static List<SliceProperties> ApplyDesignAssumptionCoefficients(List<SliceProperties> list, DesignAssumption designAssumption)
        {
            List<SliceProperties> nList = new List<SliceProperties>();
            foreach (SliceProperties sp in list)
            {
                // item is assigned from sp and is then changed field by field. Whether sp changes
                // too depends on whether SliceProperties is a class or a struct. The factored
                // values are always computed from sp's fields.
                SliceProperties item = sp;
                // Soil
                // double_behaviour_type rule applied as in ParatiePlus
                if (sp.SoilBase.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                {
                    // Clay is split by the slice's drainage setting. Drained clay is treated like
                    // non-clay soil: both the friction angle and the effective cohesion are
                    // factored.
                    if (sp.BaseSliceMaterialClayBehaviour == SoilClayBehaviourEnum.DRAINED)
                    {
                        item.Friction = new PhysicalQuantities.PhysicalAngle(DesignAssumptionUtils.ApplyDesignAssumptionToFrictionAngle(sp.Friction.Value.Value, designAssumption, 1.0));
                        item.Cohesion = new PhysicalQuantities.PhysicalPressure(DesignAssumptionUtils.ApplyDesignAssumptionToEffectiveCohesion(sp.Cohesion.Value.Value, designAssumption, 1.0));
                    }
                    else
                    {
                        // Undrained clay is taken as frictionless. The cohesion value is read as
                        // undrained shear strength and factored with its own function.
                        item.Friction = new PhysicalQuantities.PhysicalAngle(0.0);
                        item.Cohesion = new PhysicalQuantities.PhysicalPressure(DesignAssumptionUtils.ApplyDesignAssumptionToUndrainedShearStrength(sp.Cohesion.Value.Value, designAssumption, 1.0));
                    }
                }
                else
                {
                    // Any non-clay behaviour factors the friction angle and the effective
                    // cohesion, the same way as drained clay.
                    item.Friction = new PhysicalQuantities.PhysicalAngle(DesignAssumptionUtils.ApplyDesignAssumptionToFrictionAngle(sp.Friction.Value.Value, designAssumption, 1.0));
                    item.Cohesion = new PhysicalQuantities.PhysicalPressure(DesignAssumptionUtils.ApplyDesignAssumptionToEffectiveCohesion(sp.Cohesion.Value.Value, designAssumption, 1.0));
                }
                // Loads
                if (sp.ExternalLiveSurcharge != null)
                {
                    // Each surcharge and point load is factored only when it is present, has a
                    // value and is greater than zero. A null, missing, zero or negative load stays
                    // as it was in sp. Live loads use the live-load function and dead loads the
                    // dead-load function.
                    if (sp.ExternalLiveSurcharge.Value.HasValue)
                    {
                        if (sp.ExternalLiveSurcharge.Value.Value > 0.0)
                        {
                            item.ExternalLiveSurcharge = new PhysicalQuantities.PhysicalLoad(DesignAssumptionUtils.ApplyDesignAssumptionToLiveLoadsForSlopeStability(sp.ExternalLiveSurcharge.Value.Value, designAssumption));
                        }
                    }
                }
                // The dead surcharge follows the same present-and-positive rule as the live
                // surcharge, with the dead-load factor.
                if (sp.ExternalDeadSurcharge != null)
                {
                    if (sp.ExternalDeadSurcharge.Value.HasValue)
                    {
                        if (sp.ExternalDeadSurcharge.Value.Value > 0.0)
                        {
                            item.ExternalDeadSurcharge = new PhysicalQuantities.PhysicalLoad(DesignAssumptionUtils.ApplyDesignAssumptionToDeadLoadsForSlopeStability(sp.ExternalDeadSurcharge.Value.Value, designAssumption));
                        }
                    }
                }
                // The left and right point loads are checked one at a time. For example, a
                // positive left live load with a zero right live load gets only its left value
                // factored.
                if (sp.LivePointLoadLeft != null)
                {
                    if(sp.LivePointLoadLeft.Value.HasValue)
                    {
                        if (sp.LivePointLoadLeft.Value.Value > 0.0)
                        {
                            item.LivePointLoadLeft = new PhysicalQuantities.PhysicalLoad(DesignAssumptionUtils.ApplyDesignAssumptionToLiveLoadsForSlopeStability(sp.LivePointLoadLeft.Value.Value, designAssumption));
                        }
                    }
                }
                if (sp.LivePointLoadRight != null)
                {
                    if (sp.LivePointLoadRight.Value.HasValue)
                    {
                        if (sp.LivePointLoadRight.Value.Value > 0.0)
                        {
                            item.LivePointLoadRight = new PhysicalQuantities.PhysicalLoad(DesignAssumptionUtils.ApplyDesignAssumptionToLiveLoadsForSlopeStability(sp.LivePointLoadRight.Value.Value, designAssumption));
                        }
                    }
                }
                if (sp.DeadPointLoadLeft != null)
                {
                    if (sp.DeadPointLoadLeft.Value.HasValue)
                    {
                        if (sp.DeadPointLoadLeft.Value.Value > 0.0)
                        {
                            item.DeadPointLoadLeft = new PhysicalQuantities.PhysicalLoad(DesignAssumptionUtils.ApplyDesignAssumptionToDeadLoadsForSlopeStability(sp.DeadPointLoadLeft.Value.Value, designAssumption));
                        }
                    }
                }
                if (sp.DeadPointLoadRight != null)
                {
                    if (sp.DeadPointLoadRight.Value.HasValue)
                    {
                        if (sp.DeadPointLoadRight.Value.Value > 0.0)
                        {
                            item.DeadPointLoadRight = new PhysicalQuantities.PhysicalLoad(DesignAssumptionUtils.ApplyDesignAssumptionToDeadLoadsForSlopeStability(sp.DeadPointLoadRight.Value.Value, designAssumption));
                        }
                    }
                }
                if (sp.FxDeadLoad != null)
                {
                    if (sp.FxDeadLoad.Value.HasValue)
                    {
                        // The horizontal loads use != 0.0 rather than > 0.0, so a negative value,
                        // such as one acting in the opposite direction, is factored as well. Only
                        // an exact zero is skipped.
                        if (sp.FxDeadLoad.Value.Value != 0.0)
                        {
                            item.FxDeadLoad = new PhysicalQuantities.PhysicalLoad(DesignAssumptionUtils.ApplyDesignAssumptionToDeadLoadsForSlopeStability(sp.FxDeadLoad.Value.Value, designAssumption));
                        }
                    }
                }
                if (sp.FxLiveLoad != null)
                {
                    if (sp.FxLiveLoad.Value.HasValue)
                    {
                        if (sp.FxLiveLoad.Value.Value != 0.0)
                        {
                            // The live horizontal load follows the same nonzero rule as the dead
                            // one, but uses the live-load function.
                            item.FxLiveLoad = new PhysicalQuantities.PhysicalLoad(DesignAssumptionUtils.ApplyDesignAssumptionToLiveLoadsForSlopeStability(sp.FxLiveLoad.Value.Value, designAssumption));
                        }
                    }
                }
                // The item is added even when none of its loads qualified for factoring. Its soil
                // strengths have always been replaced by the branches above.
                nList.Add(item);
            }
            return nList;
        }
        #endregion
    }
}
