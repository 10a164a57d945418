/*
 * Computes the factor of safety of one critical surface by a Morgenstern-Price style
 * limit-equilibrium loop that Bishop and the other methods also run in reduced form. Each
 * iteration walks the slices from CreateSlicesDiscretization once. It chains interslice forces
 * from the first slice to the last and sums resisting and driving terms, either for moment
 * equilibrium about a centre of rotation or for horizontal force equilibrium. A search on lambda
 * brings the two factors into agreement, and an optional outer bisection scales geogrids, soil
 * nails and geopile forces by a coefficient. Geopile responses are cached per geopile and
 * direction, and failed cases get FS 999 and NOT_AVAILABLE.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using seep;
using System;
using System.Collections.Generic;
using QuaveVia.PeldeRo_Utility;
using static QuaveVia.Geopile_utils;

namespace QuaveVia
{
    public partial class PeldeRo_Formulas
    {
        /// <summary>
        /// Returns the filled result. Its FS is rounded to three decimals, or is 999 when no slices
        /// exist, a pre-check rejects the surface, the computed FS is exactly 0 or an exception was
        /// caught during iteration. An exception whose message equals
        /// DralelixPilesRes.ExcCannotBeDistant leaves the method instead. El, Er, Xl, Xr,
        /// BaseNormalReaction and MobilizedShear are written onto the slice objects, and the
        /// entries of criticalSurface.GeogridForces are replaced, so callers see both changed.
        /// majorversion and projectfile are only handed on to Geopilecontribution.
        /// </summary>
        public static SlopeStabilityResults MorgensternPriceAnalysis(int majorversion, Project project, string projectfile, Stage stage, CriticalSurface criticalSurface,
           seep.Output seepageResult, List<PointXZ> isocurve0, DesignAssumption designAssumption)
        {
            // MethodType is written here and again before classification, so the early
            // NOT_AVAILABLE returns below also report which method was requested.
            SlopeStabilityResults result = new SlopeStabilityResults() { MethodType = stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod };

            // Apply_FS_to_GeoElements switches reinforcement loads between CurrentLoad(FS) and
            // CurrentLoad(1), and geopile forces between division by FS and their full value.
            // ContinueUponGeopileIssues, when false, turns any geopile message other than the
            // neutral ones into an exception after each slice sweep. The remaining three flags are
            // only passed to Geopilecontribution.
            bool geoelementsinTermsOfGeoelementVsSoil = stage.SlopeStabilityAnalysisProperty.Apply_FS_to_GeoElements;
            bool continueuponerrors = stage.SlopeStabilityAnalysisProperty.ContinueUponGeopileIssues;
            bool watervsgeopile = stage.SlopeStabilityAnalysisProperty.AddWaterPressuresToGeopiles;
            bool writelogfilevsgeopile = stage.SlopeStabilityAnalysisProperty.WriteGeopileInfo;
            bool useGeneralDralelixPilesAlgorithm = stage.SlopeStabilityAnalysisProperty.UseGeneralDralelixPilesAlgorithm;

            // seismic is reassigned from each slice's Kh inside the slice sweep, so at the end it
            // reflects the last slice visited; it then selects the seismic or static resistance
            // factor. forceGeopileRecompute stays false here, so a cached geopile result is reused
            // whenever its inputs match.
            bool seismic = false;
            bool forceGeopileRecompute = false;
            if (stage.Water.UseFiltrationAnalysis)
            {
                // setCount runs on the seepage output only when filtration analysis is on, before
                // that output is passed into slice discretisation and geopile setup.
                seepageResult.setCount();
            }

            // fastfavorite is set by reference during slice discretisation and alone decides
            // whether the outer coefficient search runs: false leaves coefficient_high at 0, so
            // the search takes a single pass.
            bool fastfavorite = false;
            int initialfavorite = 0;
            List<SliceProperties> sliceList = null;
            string textToThrow = string.Empty;
            // Exceptions from slice discretisation are caught and only their message is kept, so a
            // failing discretisation yields a NOT_AVAILABLE result carrying that message instead
            // of propagating.
            try
            {
                sliceList = CreateSlicesDiscretization(
               project, stage, criticalSurface, seepageResult, isocurve0, designAssumption, ref fastfavorite,
               ref initialfavorite, false, false);
            }
            catch (Exception ex)
            {
                // Only the message survives here; the exception type and stack trace are dropped.
                textToThrow = ex.Message;
            }


            // A null list and an empty one are handled alike: nothing can be iterated, so the
            // result gets the 999 sentinel and, if discretisation threw, the message as
            // ProcessIssue.
            if (sliceList == null || sliceList.Count == 0)
            {
                result.Classification = SlopeStabilityCriticalSurfaceClassification.NOT_AVAILABLE;
                result.FS = new PhysicalPure(999);
                if (textToThrow != string.Empty)
                {
                    result.ProcessIssue = textToThrow;

                }
                // Slices are not stored on this path, so SlicePropertiesList keeps whatever
                // SlopeStabilityResults gives it.
                return result;
            }

            // From here on only this list, with design-assumption coefficients applied, is used:
            // for equilibrium, geopile lookup, the wall and wedge checks, and the slices stored in
            // the result.
            List<SliceProperties> slicesListWithDesignAssumption = ApplyDesignAssumptionCoefficients(sliceList, designAssumption);

            Tuple<PointXZ, double> centerRotationAndInitialDir;
            PointXZ pointCenterRotation;

            double initialDirection;
            double delta_x;
            double dir_O;
            double lambdaLow = 0;
            int firstEquilibrium;
            int endEquilibrium;
            bool verify_stress = false;
            string textException = "";
            string textLine = "";

            // This one tolerance serves three tests: convergence of FS within a pass, agreement of
            // FS_m and FS_s across lambda steps, and the minimum width of a lambda bracket.
            double tolerance = stage.SlopeStabilityAnalysisProperty.FsTolerance.Value.Value;
            if (stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE)
            {
                // For Morgenstern-Price the surface's X and Z are read directly with no null
                // check, so they must be set for surfaces analysed this way.
                pointCenterRotation = new PointXZ(
                   criticalSurface.X.Value.Value,
                   criticalSurface.Z.Value.Value);

                // Direction is +1 when the top line at the first slice is not higher than at the
                // last slice, and -1 otherwise; top Z 10 at the start and 15 at the end gives +1.
                // As delta_x, this sign multiplies every direction-dependent term in the slice
                // sweep.
                initialDirection = slicesListWithDesignAssumption[0].Z_Initial_TL.Value.Value <= slicesListWithDesignAssumption[slicesListWithDesignAssumption.Count - 1].Z_Final_TL.Value.Value
                          ? 1 : -1;

                // The geopilecase range picks which equilibrium passes run: 0 is moment and 1 is
                // force. Morgenstern-Price runs both passes in each inner loop, and verify_stress
                // makes the lambda loop go on until FS_m and FS_s agree within tolerance.
                firstEquilibrium = 0;
                endEquilibrium = 2;
                verify_stress = true;
            }
            else
            {
                // CentreOfRotation returns a point and a signed value. The point is used only when
                // the surface lacks its radius, X or Z, while the sign of the second item always
                // sets the direction, with zero counting as +1.
                centerRotationAndInitialDir = CentreOfRotation(slicesListWithDesignAssumption);
                if (criticalSurface.Radius != null && criticalSurface.X != null && criticalSurface.Z != null)
                {
                    pointCenterRotation = new PointXZ(criticalSurface.X.Value.Value,
                       criticalSurface.Z.Value.Value);
                }
                else
                {
                    // A surface without a stored centre, such as a non-circular one, takes the
                    // computed point.
                    pointCenterRotation = centerRotationAndInitialDir.Item1;
                }


                initialDirection = centerRotationAndInitialDir.Item2 >= 0 ? 1 : -1;

                switch (stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod)
                {
                    // Bishop runs only pass 1, the force pass, and leaves verify_stress false. The
                    // lambda loop therefore stops after its first evaluation at lambda 0, and FS
                    // comes from that one pass.
                    case SlopeStabilityMethodTypeEnum.BISHOP:
                        {
                            firstEquilibrium = 1;
                            endEquilibrium = 2;
                            break;
                        }
                    default:
                        {
                            // Every other method runs both passes and requires them to agree, as
                            // Morgenstern-Price does, but about the stored or computed centre
                            // chosen above.
                            firstEquilibrium = 0;
                            endEquilibrium = 2;
                            verify_stress = true;
                            break;
                        }
                }
            }

            // delta_x is the working direction, which retries may flip; dir_O is the direction
            // finally reported in result.DIR.
            delta_x = initialDirection;
            dir_O = initialDirection;


            // When enabled, a surface whose slice bases fail the active/passive wedge check for
            // the starting direction is rejected before any iteration, with the same 999 sentinel.
            if (stage.SlopeStabilityAnalysisProperty.CheckSliceBaseVSActivePassiveWedge == true && CheckActivePassiveWedgeForCurrentCriticalSurface(slicesListWithDesignAssumption, delta_x) == false)
            {

                result.Classification = SlopeStabilityCriticalSurfaceClassification.NOT_AVAILABLE;
                result.FS = new PhysicalPure(999);
                return result;
            }



            // First slice base hits the wall
            if (CheckIntersectionBetweenWallAndCriticalSurface(stage, slicesListWithDesignAssumption, criticalSurface))
            {
                // Both rejections return before SlicePropertiesList is set, so such results carry
                // no slices.
                result.Classification = SlopeStabilityCriticalSurfaceClassification.NOT_AVAILABLE;
                result.FS = new PhysicalPure(999);
                return result;
            }


            //Save the slices
            result.SlicePropertiesList = slicesListWithDesignAssumption;

            //compute beta geopiles
            List<GeopileBeta> betaGeopileCalcList = new List<GeopileBeta>();
            // One GeopileBeta is built for each geopile entry in each slice's list, once, before
            // any iteration. The slice sweep later finds the entry for a geopile by reference
            // identity and passes its Bdata to Geopilecontribution.
            foreach (var item in slicesListWithDesignAssumption)
            {
                if (item.GeopileList.Count > 0)
                {
                    foreach (var itemGeopile in item.GeopileList)
                    {
                        // Each GeopileBeta receives the same project, stage, seepage output and
                        // isocurve as the slice discretisation did.
                        GeopileBeta geopileBeta = new GeopileBeta(itemGeopile, project, designAssumption, stage, seepageResult, isocurve0);
                        betaGeopileCalcList.Add(geopileBeta);
                    }
                }
            }
            // Every active geopile gets an error entry and an empty result up front, because both
            // dictionaries are indexed directly in the sweep and in the error scan. "unknown"
            // marks a geopile not yet examined and, like "Base of slice not crossed", is ignored
            // by that scan.
            var geopilelist = PeldeRo_Utility.PeldeRo_Utility.GetAllActiveGeopileInCurrentStage(stage);
            var geopileerrorlist = new Dictionary<Geopile, string>();
            var geopileresults = new Dictionary<Geopile, GeopileResults>();
            foreach (var item in geopilelist)
            {
                geopileerrorlist[item] = "unknown";
                geopileresults[item] = new GeopileResults();
            }

            // FS starts at 1 for the first pass. FS_restart is declared outside all loops, so each
            // Bishop restart multiplies the same value by 10, and that growth carries across
            // retries and coefficient passes.
            double lambda = 0.0;
            double lambdaHigh;
            double FS = 1.0;
            double FS_restart = FS;
            double FS_m, FS_s, FS_m_prev, FS_s_prev;
            double variation;
            double deltaFS, deltaFS_first, deltaFS_second, firstDeltaFS;
            double Er;

            // frocm is used only when seismic loads are included and it is positive, to blend the
            // base pore pressure with a weight-based term.
            double frocm = (double)stage.Parent.SeismicOptions.ExcessPorePressureParameter;
            // The coefficient bisection stops once its bracket is no wider than 0.01.
            double alfaTolerance = 0.01;

            ////////////////////////
            /// Center of rotation
            ///////////////////////
            double Xo = pointCenterRotation.X.Value.Value;
            // Every moment arm in the moment pass is measured from Xo, Zo.
            double Zo = pointCenterRotation.Z.Value.Value;
            Console.WriteLine("Centro rotazione Xo=" + Xo + "\tZo=" + Zo);

            // iteration counts lambda steps taken while no bracket is held. count counts FS
            // iterations inside one pass and is also read by the bracket-reset test, so its value
            // from the last pass carries over.
            int iteration = 0;
            int count = 0;

            // The _o pair is reset before each moment-pass iteration and the _t pair before each
            // force-pass iteration.
            double stab_o, instab_o, stab_t, instab_t;
            stab_o = instab_o = 0;
            stab_t = instab_t = 0;

            double coefficient_low = 0;
            double coefficient = coefficient_low;
            // With fastfavorite, the search starts at coefficient 0, stores that FS and direction
            // as the best, then tries 1. If 1 does not lower FS in the same direction it stops;
            // otherwise it bisects between good and bad values. For example, 0, then 1 (worse),
            // then 0.9 (better) leaves the bracket 0.9 to 1, tried next at 0.95. Without
            // fastfavorite, delta_alfa is 0 and one pass runs at coefficient 0, so geogrids, soil
            // nails and geopile forces enter with factor 0.
            double coefficient_high = fastfavorite ? 1 : 0;
            double delta_alfa = coefficient_high - coefficient_low;
            double FS_best = FS;
            double dir_best = delta_x;

            //outer search on the coefficient of the passive geo elements
            do
            {
                // Inner retry loop. At coefficient 0, a first attempt ending with FS at or below 0
                // is repeated once in the other direction. A run that hits the iteration limit is
                // repeated with a smaller lambda step, up to three attempts in all.
                bool repeatWithOtherDirection;
                int attempts = 0;
                // increase shrinks only on an iteration-limit retry and is reset to 0.1 at the
                // start of each coefficient pass.
                double increase = 0.1;
                // Each coefficient pass starts from the best direction found so far, which is the
                // initial direction until the coefficient-0 pass has run.
                delta_x = dir_best;
                try
                {
                    do
                    {
                        attempts++;
                        // All search state is reset per attempt. lambda itself is forced to 0 a
                        // few lines on, so lambdaLow only seeds lambdaHigh here.
                        lambda = lambdaHigh = lambdaLow;
                        FS_m = FS_m_prev = 1;
                        FS_s = FS_s_prev = 1;
                        FS = 1;
                        deltaFS = deltaFS_first = 1;
                        deltaFS_second = 0;
                        // step is 0.1 on the first attempt, then 0.01 and 0.001 on the retries
                        // that follow an iteration-limit hit.
                        double step = increase;
                        Er = lambda = 0;
                        iteration = 0;
                        // While a bracket is held, iteration is not advanced, so the iteration
                        // limit only bounds the marching phase; the bracket phase ends through the
                        // tolerance tests.
                        bool bracketFound = false;
                        double lambda_saved = 0;
                        double deltaFS_saved = 0;
                        double FS_m_saved = 0;
                        double FS_s_saved = 0;
                        // search_sign_counter lets the march reverse its direction only once. A
                        // second divergence at the second step is handled as a repetition that
                        // shrinks the step.
                        int search_sign_counter = 0;

                        #region "ITERATION ON LAMBDA"
                        while (true)
                        {
                            bool repetition = false;

                            if (iteration > 0)
                            {
                                // Step 1 keeps the lambda-0 mismatch as deltaFS_first and moves to
                                // lambda = step, which is 0.1 on a first attempt.
                                if (iteration == 1)
                                {
                                    lambdaLow = lambda;
                                    lambda = step;
                                    deltaFS_first = deltaFS;
                                }
                                else if (iteration == 2 && deltaFS * deltaFS_first > 0 && Math.Abs(deltaFS) > Math.Abs(deltaFS_first))
                                {
                                    search_sign_counter++;
                                    if (search_sign_counter < 2)
                                    {
                                        step = -step;
                                        lambda = step;
                                    }
                                    else
                                    {
                                        repetition = true;
                                    }
                                }
                                else if (deltaFS_second == 0.0 && deltaFS * deltaFS_first > 0)
                                {
                                    lambdaLow = lambda;
                                    lambda += step;
                                    deltaFS_first = deltaFS;
                                }
                                else
                                {
                                    if (deltaFS_second == 0.0)
                                    {
                                        // The first sign change fixes the bracket and saves
                                        // lambda, FS_m, FS_s and the mismatch there, as the point
                                        // to fall back to if bracketing fails.
                                        deltaFS_second = deltaFS;
                                        lambdaHigh = lambda;
                                        bracketFound = true;
                                        lambda_saved = lambda;
                                        FS_m_saved = FS_m;
                                        FS_s_saved = FS_s;
                                        deltaFS_saved = deltaFS;
                                    }
                                    else if (deltaFS * deltaFS_second > 0)
                                    {
                                        // Later points replace whichever end has the same mismatch
                                        // sign, keeping a sign change inside the bracket.
                                        deltaFS_second = deltaFS;
                                        lambdaHigh = lambda;
                                    }
                                    else
                                    {
                                        deltaFS_first = deltaFS;
                                        lambdaLow = lambda;
                                    }
                                    // Regula falsi: the next lambda is where the straight line
                                    // through both ends crosses zero. With lambdaLow 0.1 at
                                    // mismatch 0.2 and lambdaHigh 0.2 at mismatch -0.1, lambda =
                                    // 0.1 + 0.2·0.1/0.3 ≈ 0.167.
                                    lambda = lambdaLow + deltaFS_first * (lambdaHigh - lambdaLow) / (deltaFS_first - deltaFS_second);
                                    // When the bracket becomes narrower than tolerance or the last
                                    // pass used all its iterations, the state saved at the first
                                    // sign change is restored and the bracket dropped. iteration
                                    // then counts again, so the iteration limit applies once more.
                                    if (lambdaHigh - lambdaLow < tolerance || count == (int)stage.SlopeStabilityAnalysisProperty.MaxIterationsNumber.Value.Value)
                                    {
                                        bracketFound = false;
                                        lambda = lambda_saved;
                                        FS_m = FS_m_saved;
                                        FS_s = FS_s_saved;
                                        deltaFS = deltaFS_saved;
                                        deltaFS_second = 0;
                                        deltaFS_first = deltaFS;
                                    }
                                }
                            }

                            if (!repetition)
                            {
                                // Restart loop. Only Bishop ever repeats it, restarting from a
                                // larger FS when its pass fails to converge; other methods set
                                // restartCount to 3 after one run.
                                int restartCount = 0;
                                do
                                {
                                    for (int geopilecase = firstEquilibrium; geopilecase < endEquilibrium; geopilecase++)
                                    {
                                        // The condition holds for both value pairs set above. The
                                        // first pass run (the moment pass, or Bishop's only pass)
                                        // starts from FS_m_prev, which is 1 at first. The force
                                        // pass starts from the FS the moment pass just produced,
                                        // and that value also overwrites FS_s_prev, so the force
                                        // pass's sign test compares against it.
                                        if (firstEquilibrium != endEquilibrium)
                                        {
                                            if (geopilecase > firstEquilibrium)
                                            {
                                                FS_s = FS_s_prev = FS;
                                            }
                                            else
                                            {
                                                FS = FS_m = FS_m_prev;
                                            }
                                        }
                                        count = 0;
                                        // This is near the largest double, so the divergence test
                                        // against firstDeltaFS cannot fire until count 2 stores a
                                        // real value.
                                        firstDeltaFS = 1.7976931348623156e+306;
                                        do
                                        {
                                            if (geopilecase == 0)
                                            {
                                                stab_o = instab_o = 0;
                                            }
                                            else
                                            {
                                                stab_t = instab_t = 0;
                                            }

                                            // Cleared on each sweep, so only the geopile results
                                            // of the latest sweep remain in the result.
                                            result.GeopileForces.Clear();
                                            for (int i = 0; i < slicesListWithDesignAssumption.Count; i++)
                                            {
                                                SliceProperties currentSlice = slicesListWithDesignAssumption[i];

                                                #region Input data import
                                                double alfa = currentSlice.AlfaI.ToRadiant(); // Angle of line of bottom base of slice
                                                double sinAlfaI = Math.Sin(alfa);
                                                double cosAlfaI = Math.Cos(alfa);
                                                double tanAlfaI = Math.Tan(alfa);

                                                double beta = currentSlice.Beta.ToRadiant(); // Angle of line of top of slice
                                                double sinBeta = Math.Sin(beta);
                                                double cosBeta = Math.Cos(beta);
                                                double tanBeta = Math.Tan(beta);

                                                double delta = currentSlice.Delta.ToRadiant(); // Angle of the surcharge
                                                double sinDelta = Math.Sin(delta);
                                                double cosDelta = Math.Cos(delta);
                                                double coefficientOfFriction = Math.Tan(currentSlice.Friction.ToRadiant()); // tan of angle of shearing resistance, Phi

                                                double W = currentSlice.Weight.Value.Value; // Total weight of slice per unit thickness, W

                                                double porePressure;
                                                // Undrained clay takes no base pore pressure.
                                                // Otherwise, base pressure times base length gives
                                                // the base water force.
                                                if (currentSlice.SoilBase.Soil.Behaviour == SoilBehaviourEnum.CLAY && currentSlice.SoilBase.Soil.ClayBehaviour == SoilClayBehaviourEnum.UNDRAINED)
                                                {
                                                    porePressure = 0;
                                                }
                                                else
                                                {
                                                    porePressure = currentSlice.BaseWaterPressure.Value.Value * currentSlice.DeltaL.Value.Value;
                                                    if (stage.Parent.SeismicOptions.IncludeSeismicLoads && frocm > 0)
                                                    {
                                                        // Seismic blend: with frocm 0.3, a base water force
                                                        // of 10, W of 50 and a flat base, the result is
                                                        // 10·0.7 + 50·0.3 = 22.
                                                        porePressure = porePressure * (1 - frocm) + W * frocm / cosAlfaI;
                                                    }
                                                }
                                                // Surface water force on the slice top: pressure
                                                // times top length.
                                                double pressureVertical = currentSlice.SurfaceWaterPressure.Value.Value * currentSlice.DeltaLTop.Value.Value;
                                                double surchargeEffective = currentSlice.ExternalDeadSurcharge.Value.Value + currentSlice.ExternalLiveSurcharge.Value.Value; // Uniform surcharge, Q
                                                double point_Load_Effective = currentSlice.DeadPointLoadLeft.Value.Value + currentSlice.LivePointLoadLeft.Value.Value;
                                                double surchargePointLoad = currentSlice.DeadPointLoadRight.Value.Value + currentSlice.LivePointLoadRight.Value.Value;
                                                double Kh = currentSlice.Kh;
                                                seismic = Math.Abs(Kh) > 0;
                                                double Kv = currentSlice.Kv;

                                                double cohesion = currentSlice.Cohesion.Value.Value;
                                                double centroidX_deadload = currentSlice.FxDeadLoad.Value.Value;
                                                double centroidZ_deadload = currentSlice.zFxDeadLoad.Value.Value;
                                                double centroidX_liveload = currentSlice.FxLiveLoad.Value.Value;
                                                double centroidZ_liveload = currentSlice.zFxLiveLoad.Value.Value;
                                                double Qo = cohesion * currentSlice.DeltaL.Value.Value;
                                                // factor is the divisor of the base normal force.
                                                // Alpha 30°, tan phi 0.5, FS 1.5 and delta_x 1 give
                                                // 0.866·(1 + 0.577·0.5/1.5) ≈ 1.033. It depends on
                                                // FS, so every term built from it changes as FS
                                                // iterates.
                                                double factor = cosAlfaI * (1 + tanAlfaI * coefficientOfFriction / FS * delta_x);
                                                // Sums the terms the base normal force is solved
                                                // from: weight with its Kv share, the cohesion share
                                                // along the base, base and top water forces, the
                                                // surcharge component and both point loads.
                                                // Reinforcements add to it below.
                                                double weightedHorizontal = W * (1 + Kv) - Qo / FS * sinAlfaI * delta_x -
                                                   (porePressure * cosAlfaI - pressureVertical * cosBeta) +
                                                   surchargeEffective * cosDelta;
                                                weightedHorizontal += point_Load_Effective + surchargePointLoad;
                                                // weightedVertical, divided by factor, couples each
                                                // slice's normal force to the interslice recursion.
                                                double weightedVertical = sinAlfaI - coefficientOfFriction * cosAlfaI / FS * delta_x;
                                                // stress collects the known terms of the interslice
                                                // recursion: the cohesion share against the Kh
                                                // inertia term, water, surcharge, and the FxDeadLoad
                                                // and FxLiveLoad values. Reinforcements and geopile
                                                // forces are added to it below.
                                                double stress = delta_x * (Qo * cosAlfaI / FS - Kh * W) +
                                                   pressureVertical * sinBeta - porePressure * sinAlfaI +
                                                   surchargeEffective * sinDelta + centroidX_deadload
                                                   + centroidX_liveload;

                                                if (currentSlice.ReinforcementList.Count > 0)
                                                {
                                                    foreach (var item in currentSlice.ReinforcementList)
                                                    {
                                                        double geoelementFactor;
                                                        // Geogrids and soil nails are scaled by the
                                                        // passive coefficient under test and by the
                                                        // direction-dependent factor. Any other non-tieback
                                                        // element counts in full.
                                                        if (item.Type == SliceReinforcementTypeEnum.GEOGRID ||
                                                           item.Type == SliceReinforcementTypeEnum.SOIL_NAIL)
                                                        {
                                                            geoelementFactor = coefficient * Geoelementfactor(delta_x, item.Angle);
                                                        }
                                                        else if (item.Type == SliceReinforcementTypeEnum.GROUND_ANCHOR_ATTACHED_TO_GEOPILE)
                                                        {
                                                            // break leaves the whole reinforcement loop, so
                                                            // reinforcements listed after such an anchor in this
                                                            // slice are not added either. The anchor's load
                                                            // reaches the analysis through the geopile it is
                                                            // attached to.
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            //other type should not be applied with factor
                                                            geoelementFactor = 1;
                                                        }

                                                        double loadToFs;
                                                        // The load is taken at FS when
                                                        // Apply_FS_to_GeoElements is on, so it follows the
                                                        // current FS iterate; otherwise it is taken at 1.
                                                        if (!geoelementsinTermsOfGeoelementVsSoil)
                                                        {
                                                            loadToFs = item.CurrentLoad(1).Value.Value;
                                                        }
                                                        else
                                                        {
                                                            loadToFs = item.CurrentLoad(FS).Value.Value;
                                                        }

                                                        // The sine component adds to the normal-force terms
                                                        // unless NeglectVerticalStress is set; the cosine
                                                        // component always reduces stress.
                                                        if (item.NeglectVerticalStress == false)
                                                            weightedHorizontal += geoelementFactor * loadToFs *
                                                               Math.Sin(item.Angle.ToRadiant());
                                                        stress -= geoelementFactor * loadToFs * Math.Cos(item.Angle.ToRadiant());

                                                    }
                                                }
                                                // Holds, for this slice, each geopile's
                                                // direction-signed force and the level it acts at,
                                                // for the moment and force passes further down.
                                                List<Tuple<double, double>> currentsliceGeopileForces = new List<Tuple<double, double>>();
                                                //if slice contains one or more geopile
                                                if (currentSlice.GeopileList.Count > 0)
                                                {

                                                    // With Apply_FS_to_GeoElements on, geopile forces
                                                    // and moments are divided by the current FS iterate.
                                                    double forceratio = geoelementsinTermsOfGeoelementVsSoil ? 1.0 / FS : 1.0;
                                                    //for each element inside slice
                                                    foreach (var item in currentSlice.GeopileList)
                                                    {
                                                        // When a tieback is attached, every slice's
                                                        // reinforcements are scanned for the anchor whose
                                                        // AncestorId matches it. break only ends one slice's
                                                        // list, so a match in a later slice overwrites an
                                                        // earlier one.
                                                        var tieback = Geopile_utils.GetAttachedTieback(item, stage);
                                                        double tieBackForceOnGeopile = 0;
                                                        if (tieback is not null)
                                                        {
                                                            foreach (var itemSlice in slicesListWithDesignAssumption)
                                                            {
                                                                if (itemSlice.HasReinforcement && itemSlice.ReinforcementList.Count > 0)
                                                                {
                                                                    foreach (var listReinforcements in itemSlice.ReinforcementList)
                                                                    {
                                                                        if (listReinforcements.Type == SliceReinforcementTypeEnum.GROUND_ANCHOR_ATTACHED_TO_GEOPILE &&
                                                                           listReinforcements.AncestorId == tieback.Id)
                                                                        {
                                                                            tieBackForceOnGeopile = listReinforcements.CurrentLoad(1).Value.Value;
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }


                                                        //if base of slice crosses geopile or if there is a tieback attached
                                                        if (Crossingbase(item, currentSlice) || tieback is not null)
                                                        {
                                                            //search into the betalist the correct geopile element
                                                            foreach (var geopileBeta in betaGeopileCalcList)
                                                            {
                                                                // Only the GeopileBeta built for this same geopile
                                                                // object is used.
                                                                if (ReferenceEquals(geopileBeta.Geopile, item))
                                                                {
                                                                    // fsinput is fixed at 1, so the cache key comes down
                                                                    // to the direction: a geopile is recomputed only
                                                                    // when it has never been computed or delta_x has
                                                                    // changed.
                                                                    double fsinput = 1;
                                                                    double forcecalc = 0;
                                                                    double mocalc = 0;
                                                                    double gpzcommon = 0;

                                                                    bool computeGeopile = true;
                                                                    string textline = geopileerrorlist[item];
                                                                    if (!forceGeopileRecompute && geopileresults[item].Computed
                                                                       && geopileresults[item].FSinput == fsinput &&
                                                                       geopileresults[item].DIRinput == delta_x)
                                                                    {
                                                                        computeGeopile = false;
                                                                    }

                                                                    if (computeGeopile)
                                                                    {
                                                                        // Geopilecontribution gets textline by reference and
                                                                        // may overwrite it with a message that becomes this
                                                                        // geopile's error entry. Item3, Item4 and Item5 give
                                                                        // force, moment and level; Item6 holds the arrays
                                                                        // copied below.
                                                                        var outputDralelixElasticGeneralMethod = Geopilecontribution(ref textline, majorversion,
                                                                           projectfile, fsinput, delta_x, item, tieback, tieBackForceOnGeopile, currentSlice, project, designAssumption,
                                                                           stage, seepageResult, isocurve0, useGeneralDralelixPilesAlgorithm,
                                                                           watervsgeopile,
                                                                           writelogfilevsgeopile,
                                                                           geopileBeta.Bdata);

                                                                        geopileerrorlist[item] = textline;

                                                                        forcecalc = outputDralelixElasticGeneralMethod.Item3;
                                                                        mocalc = outputDralelixElasticGeneralMethod.Item4;
                                                                        gpzcommon = outputDralelixElasticGeneralMethod.Item5;
                                                                        var arrays = outputDralelixElasticGeneralMethod.Item6;
                                                                        // A null depth array leaves zero-length result
                                                                        // arrays. Otherwise all four arrays are copied into
                                                                        // arrays of the depth array's length, which requires
                                                                        // the other three to be no longer than it.
                                                                        int zArraylength = arrays.Item1 != null ? arrays.Item1.Length : 0;

                                                                        string descriptionplusnewwarning = outputDralelixElasticGeneralMethod.Item2;
                                                                        if (textline != "")
                                                                        {
                                                                            descriptionplusnewwarning = descriptionplusnewwarning + "\n" + textline;
                                                                        }

                                                                        // The new result records the inputs it was computed
                                                                        // with, which the cache test compares next time.
                                                                        // Case holds the description, plus any geopile
                                                                        // message on a new line.
                                                                        GeopileResults over = new GeopileResults(item)
                                                                        {
                                                                            Computed = true,
                                                                            FSinput = fsinput,
                                                                            DIRinput = delta_x,
                                                                            Case = descriptionplusnewwarning
                                                                        };
                                                                        over.Position = new PointXZ(item.X.Value.Value, gpzcommon);
                                                                        over.Force = new PhysicalLoad(forcecalc);
                                                                        over.Moment = new PhysicalMoment(mocalc);
                                                                        over.Zeqv = new PhysicalLength(gpzcommon);

                                                                        over.Z = new double[zArraylength];
                                                                        over.Bending = new double[zArraylength];
                                                                        over.Shear = new double[zArraylength];
                                                                        over.Soilreaction = new double[zArraylength];

                                                                        if (zArraylength > 0)
                                                                        {
                                                                            arrays.Item1.CopyTo(over.Z, 0);
                                                                            arrays.Item2.CopyTo(over.Bending, 0);
                                                                            arrays.Item3.CopyTo(over.Shear, 0);
                                                                            arrays.Item4.CopyTo(over.Soilreaction, 0);
                                                                        }

                                                                        // Plastic hinge positions are copied only when
                                                                        // present; otherwise they stay as GeopileResults
                                                                        // sets them.
                                                                        if (arrays.Item5 != null && arrays.Item5.Length != 0)
                                                                        {
                                                                            over.PlasticHingePos = new double[arrays.Item5.Length];
                                                                            for (int ii = 0; ii < arrays.Item5.Length; ii++)
                                                                            {
                                                                                over.PlasticHingePos[ii] = arrays.Item5[ii];
                                                                            }
                                                                        }

                                                                        //let's deep copy
                                                                        if (arrays.Item6 != null && arrays.Item6.Length > 0)
                                                                        {
                                                                            over.AnchorForceArray = new AnchorForce[arrays.Item6.Length];
                                                                            // Item6 is a two-row table: each column j gives one
                                                                            // AnchorForce built from its row 0 and row 1 values.
                                                                            for (int j = 0; j < arrays.Item6.Length / 2; j++)
                                                                            {
                                                                                over.AnchorForceArray[j] = new AnchorForce(
                                                                                    arrays.Item6[0, j],
                                                                                    arrays.Item6[1, j]);
                                                                            }
                                                                        }


                                                                        result.GeopileForces.Add(over);

                                                                        // Storing the fresh result with its inputs makes
                                                                        // later sweeps in the same direction take the cached
                                                                        // branch.
                                                                        geopileresults[item] = over;//update result so it will be not computed
                                                                    }
                                                                    else
                                                                    {
                                                                        //retrieve result
                                                                        result.GeopileForces.Add(geopileresults[item]);

                                                                        // The cached branch adds the stored object again and
                                                                        // reads force, moment and level back from it.
                                                                        forcecalc = geopileresults[item].Force.Value.Value;
                                                                        mocalc = geopileresults[item].Moment.Value.Value;
                                                                        gpzcommon = geopileresults[item].Zeqv.Value.Value;
                                                                    }

                                                                    double gpZ = gpzcommon;//specific z of effective contribution
                                                                    // The raw force and moment are scaled by the passive
                                                                    // coefficient under test and by forceratio; the
                                                                    // force enters stress signed by direction.
                                                                    double gpF = coefficient * forcecalc * forceratio;
                                                                    double gpM = coefficient * mocalc * forceratio;
                                                                    stress += gpF * delta_x;

                                                                    if (Math.Abs(gpF) > 0)
                                                                    {
                                                                        // Shifting the level by M/F turns force plus moment
                                                                        // into one force at an equivalent level: level 5,
                                                                        // force 100 and moment 50 give 4.5. A zero force
                                                                        // keeps its level and is skipped by both passes.
                                                                        gpZ -= gpM / gpF;
                                                                    }
                                                                    currentsliceGeopileForces.Add(new Tuple<double, double>(gpF * delta_x, gpZ));
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // This message marks a geopile the slice base misses
                                                            // and is ignored by the error scan; another slice in
                                                            // the same sweep may still set a real message.
                                                            geopileerrorlist[item] = "Base of slice not crossed";
                                                        }

                                                    }
                                                }
                                                #endregion Input data import

                                                // den and num scale the right and left interslice
                                                // forces by the shape-function values at each side.
                                                // With lambda 0 both are 1, and each slice just adds
                                                // stress −
                                                // weightedHorizontal·weightedVertical/factor to the
                                                // force from its left.
                                                double den = 1.0 + weightedVertical / factor * lambda * delta_x * currentSlice.ShapeFunctionRight;
                                                double num = 1.0 + weightedVertical / factor * lambda * delta_x * currentSlice.ShapeFunctionLeft;
                                                double PrevER;
                                                // The first slice starts with no force on its left
                                                // side; every later slice takes the previous slice's
                                                // Er.
                                                if (i == 0)
                                                {
                                                    PrevER = 0;
                                                }
                                                else
                                                {
                                                    PrevER = Er;
                                                }

                                                Er = (PrevER * num + stress - weightedHorizontal * weightedVertical / factor) / den;

                                                // With NoInterSliceTraction, a negative interslice
                                                // force is cut to 0 before it is passed to the next
                                                // slice.
                                                if (stage.SlopeStabilityAnalysisProperty.NoInterSliceTraction && Er < 0)
                                                {
                                                    Er = 0;
                                                }

                                                // These values are rewritten on every sweep, so what
                                                // remains is from the last sweep, adjusted when
                                                // AdjustInterSliceForces applies.
                                                currentSlice.El = new PhysicalLoad(PrevER);
                                                currentSlice.Er = new PhysicalLoad(Er);
                                                // Interslice shear follows the Morgenstern-Price
                                                // form X = lambda · f · E at each side.
                                                double Xr = Er * lambda * currentSlice.ShapeFunctionRight;
                                                double Xl = PrevER * lambda * currentSlice.ShapeFunctionLeft;
                                                currentSlice.Xr = new PhysicalLoad(Xr);
                                                currentSlice.Xl = new PhysicalLoad(Xl);

                                                // Base normal force: the terms gathered above plus
                                                // the net interslice shear, divided by factor.
                                                double localNormalReaction = (weightedHorizontal + (Xr - Xl) * delta_x) / factor;
                                                // The available base shear, N tan phi plus the
                                                // cohesion force, is not divided by FS here; each
                                                // pass divides its resisting sum by its driving sum
                                                // when forming FS. Negative values are cut to 0.
                                                double basemobilForce = localNormalReaction * coefficientOfFriction + Qo;
                                                if (basemobilForce < 0)
                                                {
                                                    basemobilForce = 0;
                                                }
                                                currentSlice.BaseNormalReaction = new PhysicalLoad(localNormalReaction);
                                                currentSlice.MobilizedShear = new PhysicalLoad(basemobilForce);

                                                if (geopilecase == 0)
                                                {
                                                    //moment equilibrium
                                                    double width = currentSlice.Width.Value.Value;
                                                    double xTop, xBase;
                                                    xTop = xBase = currentSlice.MiddleBottomPoint.X.Value.Value;
                                                    double zBase = currentSlice.MiddleBottomPoint.Z.Value.Value;
                                                    double zTop = zBase + currentSlice.AverageHeight.Value.Value;
                                                    double X_Initial_TL = currentSlice.X_Initial_TL.Value.Value;
                                                    double X_Final_TL = currentSlice.X_Final_TL.Value.Value;
                                                    double centroidX = currentSlice.Xcentroid.Value.Value;
                                                    double centroidZ = currentSlice.Zcentroid.Value.Value;
                                                    // The surface and base water forces act at points
                                                    // shifted from the slice mid-line by their
                                                    // eccentricity times width, moved along the top or
                                                    // base slope.
                                                    double xSurfaceWater = xTop - currentSlice.SurfaceWaterPressureEccentricity.Value.Value * width;
                                                    double zSurfaceWater = zTop - currentSlice.SurfaceWaterPressureEccentricity.Value.Value * width * tanBeta;
                                                    double xBaseWater = xBase - currentSlice.BaseWaterPressureEccentricity.Value.Value * width;
                                                    double zBaseWater = zBase - currentSlice.BaseWaterPressureEccentricity.Value.Value * width * tanAlfaI;

                                                    // Resisting moment of the base shear about the
                                                    // centre, using the base mid-point as its point of
                                                    // action.
                                                    stab_o += basemobilForce * (-cosAlfaI * (zBase - Zo) + sinAlfaI * (xBase - Xo));
                                                    // Driving moment: weight with its Kv share at the
                                                    // centroid, surcharge at the top mid-point, base
                                                    // normal and water forces at their points, Kh
                                                    // inertia at the centroid level, and FxDeadLoad and
                                                    // FxLiveLoad at their zFx levels.
                                                    instab_o += W * (1 + Kv) * (centroidX - Xo) +
                                                       surchargeEffective * cosDelta * (xTop - Xo) -
                                                       localNormalReaction * ((xBase - Xo) * cosAlfaI + (zBase - Zo) * sinAlfaI) +
                                                       pressureVertical * ((xSurfaceWater - Xo) * cosBeta + (zSurfaceWater - Zo) * sinBeta) -
                                                       porePressure * ((xBaseWater - Xo) * cosAlfaI + (zBaseWater - Zo) * sinAlfaI) +
                                                       surchargeEffective * sinDelta * (zTop - Zo) -
                                                       Kh * W * delta_x * (centroidZ - Zo) +
                                                       centroidX_deadload * (centroidZ_deadload - Zo) +
                                                       centroidX_liveload * (centroidZ_liveload - Zo);
                                                    // The point loads act at the left and right ends of
                                                    // the slice's top line.
                                                    instab_o += point_Load_Effective * (X_Initial_TL - Xo) + surchargePointLoad * (X_Final_TL - Xo);

                                                    if (currentSlice.ReinforcementList.Count > 0)
                                                    {
                                                        double reinforcementContribution = 0;
                                                        foreach (var item in currentSlice.ReinforcementList)
                                                        {
                                                            double geoelementFactor;
                                                            // In this pass geogrids and soil nails take
                                                            // coefficient alone, without the Geoelementfactor
                                                            // applied in the slice sweep and in the force pass;
                                                            // each load acts at its PointOfApplication.
                                                            if (item.Type == SliceReinforcementTypeEnum.GEOGRID ||
                                                               item.Type == SliceReinforcementTypeEnum.SOIL_NAIL)
                                                            {
                                                                geoelementFactor = coefficient;
                                                            }
                                                            else if (item.Type == SliceReinforcementTypeEnum.GROUND_ANCHOR_ATTACHED_TO_GEOPILE)
                                                            {
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                geoelementFactor = 1;
                                                            }

                                                            double loadToFs;
                                                            if (!geoelementsinTermsOfGeoelementVsSoil)
                                                            {
                                                                loadToFs = item.CurrentLoad(1).Value.Value;
                                                            }
                                                            else
                                                            {
                                                                loadToFs = item.CurrentLoad(FS).Value.Value;
                                                            }

                                                            double angle = item.Angle.ToRadiant();
                                                            reinforcementContribution += geoelementFactor * loadToFs *
                                                               (Math.Sin(angle) * (item.PointOfApplication.X.Value.Value - Xo) -
                                                               Math.Cos(angle) * (item.PointOfApplication.Z.Value.Value - Zo));
                                                        }
                                                        instab_o += reinforcementContribution;
                                                    }

                                                    // Each geopile force, already signed by direction,
                                                    // acts at its equivalent level, so only its height
                                                    // relative to Zo enters the moment.
                                                    if (currentsliceGeopileForces.Count > 0)
                                                    {
                                                        foreach (var geopileForce in currentsliceGeopileForces)
                                                        {
                                                            double force = geopileForce.Item1;
                                                            if (force != 0)
                                                            {
                                                                instab_o += force * (geopileForce.Item2 - Zo);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    //force equilibrium
                                                    stab_t += basemobilForce * cosAlfaI;
                                                    // Force pass: the resisting sum is the horizontal
                                                    // share of base shear. The driving sum gathers
                                                    // horizontal components of normal and water forces,
                                                    // Kh inertia, surcharge, and the FxDeadLoad and
                                                    // FxLiveLoad values.
                                                    instab_t += (localNormalReaction + porePressure) * sinAlfaI + W * Kh * delta_x -
                                                       pressureVertical * sinBeta - surchargeEffective * sinDelta - centroidX_deadload - centroidX_liveload;

                                                    if (currentSlice.ReinforcementList.Count > 0)
                                                    {
                                                        double reinforcementContribution = 0;
                                                        foreach (var item in currentSlice.ReinforcementList)
                                                        {
                                                            double geoelementFactor;
                                                            if (item.Type == SliceReinforcementTypeEnum.GEOGRID ||
                                                               item.Type == SliceReinforcementTypeEnum.SOIL_NAIL)
                                                            {
                                                                geoelementFactor = coefficient * Geoelementfactor(delta_x, item.Angle);
                                                            }
                                                            else if (item.Type == SliceReinforcementTypeEnum.GROUND_ANCHOR_ATTACHED_TO_GEOPILE)
                                                            {
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                geoelementFactor = 1;
                                                            }

                                                            double loadToFs;
                                                            if (!geoelementsinTermsOfGeoelementVsSoil)
                                                            {
                                                                loadToFs = item.CurrentLoad(1).Value.Value;
                                                            }
                                                            else
                                                            {
                                                                loadToFs = item.CurrentLoad(FS).Value.Value;
                                                            }

                                                            // Reinforcements enter the force pass through the
                                                            // cosine of their angle, with the same scaling as in
                                                            // the slice sweep.
                                                            reinforcementContribution += geoelementFactor * loadToFs * Math.Cos(item.Angle.ToRadiant());
                                                        }
                                                        instab_t += reinforcementContribution;
                                                    }

                                                    if (currentsliceGeopileForces.Count > 0)
                                                    {
                                                        foreach (var geopileForce in currentsliceGeopileForces)
                                                        {
                                                            double force = geopileForce.Item1;
                                                            if (force != 0)
                                                            {
                                                                // Geopile forces, already signed, reduce the driving
                                                                // sum.
                                                                instab_t += -force;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // Scan after every sweep: when geopiles exist and
                                            // issues are not to be ignored, any real message stops
                                            // the iteration with an exception naming each affected
                                            // geopile. The catch further down turns it into a
                                            // NOT_AVAILABLE result.
                                            if (geopilelist.Count > 0 && continueuponerrors == false)
                                            {
                                                textLine = "";
                                                foreach (var item in geopilelist)
                                                {
                                                    if (geopileerrorlist[item] != "" && geopileerrorlist[item] != "Base of slice not crossed" && geopileerrorlist[item] != "unknown")
                                                    {
                                                        textLine = textLine + "\n**GEOPILE <" + item.Name + ">\n" + geopileerrorlist[item];
                                                    }
                                                }
                                                if (textLine != "")
                                                {
                                                    throw new Exception(textLine);
                                                }
                                            }

                                            // For Morgenstern-Price with AdjustInterSliceForces,
                                            // the residual force on the last slice is spread
                                            // linearly over x and subtracted, so the last Er
                                            // becomes 0 and the first El is unchanged. With a
                                            // residual of 30 over a span of 20, a side 5 from the
                                            // start drops by 7.5. Only the stored El and Er
                                            // change; this sweep's N, shear and FS already used
                                            // the unadjusted chain.
                                            if (stage.SlopeStabilityAnalysisProperty.AdjustInterSliceForces == true && stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE)
                                            {
                                                // Etot is read after any NoInterSliceTraction clamp.
                                                // The span from the first slice start to the last
                                                // slice end must be nonzero for the division.
                                                double Etot = slicesListWithDesignAssumption[slicesListWithDesignAssumption.Count - 1].Er.Value.Value;
                                                double refEastX = slicesListWithDesignAssumption[0].X_Initial_CS.Value.Value;
                                                double Xdelta = slicesListWithDesignAssumption[slicesListWithDesignAssumption.Count - 1].X_Final_CS.Value.Value - refEastX;
                                                foreach (var item in slicesListWithDesignAssumption)
                                                {
                                                    double DeltaX = item.X_Initial_CS.Value.Value - refEastX;
                                                    item.El = new PhysicalLoad(item.El.Value.Value - Etot * DeltaX / Xdelta);
                                                    DeltaX = item.X_Final_CS.Value.Value - refEastX;
                                                    item.Er = new PhysicalLoad(item.Er.Value.Value - Etot * DeltaX / Xdelta);
                                                }
                                            }


                                            // count grows once per sweep and is capped by
                                            // MaxIterationsNumber at the loop's end.
                                            count++;

                                            // firstDeltaFS stores the FS change of the first
                                            // iteration, because deltaFS is only updated further
                                            // down.
                                            if (count == 2)
                                            {
                                                firstDeltaFS = deltaFS;
                                            }

                                            if (geopilecase == 0)
                                            {
                                                // Moment FS. If it moved by more than tolerance, the
                                                // new value is averaged with the previous one, so
                                                // FS_m 1.0 and a computed 1.4 give 1.2.
                                                FS = delta_x * stab_o / instab_o;

                                                variation = FS_m - FS;
                                                deltaFS = Math.Abs(FS_m - FS);
                                                if (deltaFS > tolerance)
                                                {
                                                    FS += variation * 0.5;
                                                }
                                                FS_m = FS;
                                                Console.WriteLine("iter1=" + count + "\tstab_o =" + stab_o + "\tinstab_o =" + instab_o);
                                                Console.WriteLine("iter1=" + count + "\tFS_m =" + FS_m);
                                            }
                                            else
                                            {
                                                // Force FS. Convergence is checked before damping,
                                                // so on exit FS_s still holds the previous iterate,
                                                // within tolerance of FS.
                                                FS = delta_x * stab_t / instab_t;

                                                variation = FS_s - FS;
                                                deltaFS = Math.Abs(FS_s - FS);
                                                Console.WriteLine("iter1=" + count + "\tstab_t =" + stab_t + "\tinstab_t =" + instab_t);
                                                Console.WriteLine("iter1=" + count + "\tFS_t =" + FS_s + "\tvariation =" + variation);
                                                Console.WriteLine("iter1=" + count + "\tFS =" + FS);
                                                // Because the test is written as !(deltaFS >
                                                // tolerance), a NaN change also counts as converged
                                                // and ends the pass; an FS of exactly 0 ends it too.
                                                if (!(deltaFS > tolerance) || FS == 0)
                                                {
                                                    break;
                                                }

                                                // Averaging is skipped when the previous iterate and
                                                // the new value differ in sign.
                                                if (FS_s * FS > 0)
                                                {
                                                    FS += variation * 0.5;
                                                }
                                                FS_s = FS;
                                                Console.WriteLine("iter1=" + count + "\tFS =" + FS);
                                            }

                                            // Search cycle for other critical value of lambda
                                            if (verify_stress && deltaFS_second == 0.0)
                                            {
                                                // Before a bracket exists, a sign change of FS
                                                // against the reference value, or a change more than
                                                // 100 times the first iteration's change, is taken
                                                // as divergence: the pass is abandoned and the
                                                // lambda step shrunk.
                                                if ((geopilecase == 0 ? FS * FS_m_prev < 0 : FS * FS_s_prev < 0) || firstDeltaFS * 100 < deltaFS)
                                                {
                                                    repetition = true;
                                                    break;
                                                }
                                            }

                                            // The same NaN-tolerant form as in the force pass.
                                            if (!(deltaFS > tolerance))
                                            {
                                                break;
                                            }
                                        } while (count < (int)stage.SlopeStabilityAnalysisProperty.MaxIterationsNumber.Value.Value);

                                        if (repetition)
                                        {
                                            break;
                                        }
                                    }

                                    // Bishop only. When its pass used every iteration, or gave
                                    // |FS| below tolerance but not 0, it is rerun from FS_restart
                                    // times 10, so from 10 and then 100 at first; a third failure
                                    // keeps the last result.
                                    if (firstEquilibrium == 1)
                                    {
                                        if (count == (int)stage.SlopeStabilityAnalysisProperty.MaxIterationsNumber.Value.Value || Math.Abs(FS) < tolerance)
                                        {
                                            if (FS != 0)
                                            {
                                                restartCount++;
                                                if (restartCount >= 3)
                                                {
                                                    continue;
                                                }
                                                FS_restart *= 10;
                                                FS = FS_restart;
                                                FS_s = FS;
                                                FS_m = FS_m_prev = FS;
                                                continue;
                                            }
                                        }
                                    }
                                    // Reached after a successful pass, or for every method other
                                    // than Bishop, ending the restart loop.
                                    restartCount = 3;
                                } while (restartCount < 3);
                            }

                            if (repetition)
                            {
                                // A repetition before any bracket divides the step by 10 and
                                // returns to lambdaLow with its mismatch. A repetition after a
                                // bracket was found throws at once.
                                if (deltaFS_second == 0.0)
                                {
                                    step /= 10;
                                    if (step < 0.0001)
                                    {
                                        // Starting from 0.1, this is reached after a few tenfold
                                        // reductions.
                                        throw new NotSupportedException("Too small lambda reduction");
                                    }
                                    lambda = lambdaLow;
                                    deltaFS = deltaFS_first;
                                }
                                else
                                {
                                    throw new NotSupportedException("Lambda reduction algorithm wrong for this case.");
                                }
                            }

                            if (!repetition)
                            {
                                // iteration advances only while no bracket is held.
                                if (!bracketFound)
                                {
                                    iteration++;
                                }
                                if (verify_stress)
                                {
                                    // The signed mismatch FS_m − FS_s drives the lambda search;
                                    // this step's values become the references for the next step's
                                    // sign tests.
                                    deltaFS = FS_m - FS_s;
                                    FS_m_prev = FS_m;
                                    FS_s_prev = FS_s;
                                    result.Achieved_tolerance = new PhysicalPure(deltaFS);
                                }
                                else
                                {
                                    // Without verify_stress, the last FS change is reported as the
                                    // achieved tolerance and the loop ends at once.
                                    result.Achieved_tolerance = new PhysicalPure(deltaFS);
                                    deltaFS = 0;
                                }
                                Console.WriteLine("iter=" + iteration + "\tlambda =" + lambda + "\tFS_m =" + FS_m + "\tFS_t =" + FS_s + "\tDelta_FS =" + deltaFS);
                                if (!verify_stress || !(Math.Abs(deltaFS) > tolerance))
                                {
                                    break;
                                }
                                // The iteration limit ends the marching phase; the retry logic
                                // below reads it.
                                if (iteration >= (int)stage.SlopeStabilityAnalysisProperty.MaxIterationsNumber.Value.Value)
                                {
                                    break;
                                }
                            }
                        }
                        #endregion "ITERATION ON LAMBDA"

                        // A non-positive FS at coefficient 0 on the first attempt retries once in
                        // the other direction. Reaching the iteration limit retries from lambda 0
                        // with a step ten times smaller and the initial direction, after attempts
                        // 1 and 2 only.
                        repeatWithOtherDirection = false;
                        if (iteration < (int)stage.SlopeStabilityAnalysisProperty.MaxIterationsNumber.Value.Value)
                        {
                            if (FS <= 0 && attempts < 2 && coefficient == 0)
                            {
                                repeatWithOtherDirection = true;
                                delta_x = -delta_x;
                            }
                        }
                        else if (attempts < 3)
                        {
                            // lambdaLow is reset because the next attempt seeds lambdaHigh from
                            // it.
                            lambdaLow = 0;
                            increase /= 10;
                            repeatWithOtherDirection = true;
                            delta_x = initialDirection;
                        }
                        // dir_O follows delta_x after every attempt.
                        dir_O = delta_x;
                    } while (repeatWithOtherDirection);
                }
                catch (Exception ex)
                {
                    // An exception ends the retry loop. Its message is kept, and since
                    // textException is never cleared between coefficient passes, it makes the
                    // final result NOT_AVAILABLE with FS 999.
                    textException = ex.Message;

                    // Only this message leaves the method, rethrown as a new exception with the
                    // same text.
                    if (textException == DralelixPilesRes.ExcCannotBeDistant)
                    {
                        throw new Exception(textException);
                    }
                }


                // A coefficient search step; it runs only when fastfavorite opened a bracket.
                if (delta_alfa > 0)
                {
                    Console.WriteLine("\n\nalfa=" + coefficient + "\tFS =" + FS);
                    // The coefficient-0 run defines the reference FS and direction.
                    if (coefficient == 0)
                    {
                        FS_best = FS;
                        dir_best = delta_x;
                        coefficient = 1;
                    }
                    else if (coefficient == 1)
                    {
                        // At coefficient 1, an FS no lower than the reference in the reference
                        // direction ends the search; a lower FS or a flipped direction moves to
                        // 0.9.
                        if (delta_x * dir_best > 0)
                        {
                            if (FS < FS_best)
                            {
                                Console.WriteLine("Attenzione FS in diminuzione");
                                coefficient = 0.9;
                                delta_x = dir_best;
                            }
                            else
                            {
                                delta_alfa = 0;
                            }
                        }
                        else
                        {
                            coefficient = 0.9;
                            delta_x = dir_best;
                        }
                    }
                    else
                    {
                        // Inside the bracket, a result in the reference direction that does not
                        // lower FS becomes the new low end and best FS; a lower FS or a flipped
                        // direction becomes the high end. The next coefficient is the midpoint.
                        if (delta_x * dir_best > 0)
                        {
                            if (FS < FS_best)
                            {
                                Console.WriteLine("Attenzione FS in diminuzione");
                                coefficient_high = coefficient;
                            }
                            else
                            {
                                FS_best = FS;
                                coefficient_low = coefficient;
                            }
                        }
                        else
                        {
                            coefficient_high = coefficient;
                        }

                        delta_alfa = coefficient_high - coefficient_low;
                        coefficient = (coefficient_high + coefficient_low) / 2;
                    }
                    Console.WriteLine("\n\n");
                }
            } while (delta_alfa > alfaTolerance);

            // coefficient_high is nonzero only after a search ran. The final coefficient is
            // coefficient_high when the last run kept the reference direction with a higher FS.
            // Otherwise it is coefficient_low, with the best FS and direction restored, while
            // lambda, the iteration count and the slice values keep what the last run left.
            if (coefficient_high != 0)
            {
                if (delta_x * dir_best > 0 && FS > FS_best)
                {
                    coefficient = coefficient_high;
                }
                else
                {
                    coefficient = coefficient_low;
                    FS = FS_best;
                    dir_O = dir_best;
                }
            }

            // Without verify_stress, the reported count is the number of FS iterations in the last
            // pass.
            if (!verify_stress)
            {
                iteration = count;
            }

            // Circular surfaces report centre, radius and end points; others report a copy of
            // their point list when one exists.
            if (PeldeRo_Utility.PeldeRo_Utility.IsCriticalSurfaceCircular(criticalSurface))
            {
                result.CriticalSurface = new Tuple<PhysicalLength, PhysicalLength, PhysicalLength, PointXZ, PointXZ>
                   (criticalSurface.X, criticalSurface.Z, criticalSurface.Radius, criticalSurface.StartPoint, criticalSurface.EndPoint);

            }
            else
            {
                if (criticalSurface.GenericCriticalSurface != null)
                {
                    result.CriticalSurfaceSegments = new List<PointXZ>(criticalSurface.GenericCriticalSurface);
                }
            }

            // An FS of exactly 0 is reported as the 999 sentinel, and GammaR is then not set.
            if (FS == 0)
            {
                result.FS = new PhysicalPure(999);
            }
            else
            {
                // Math.Round with two arguments rounds midpoints to even.
                result.FS = new PhysicalPure(Math.Round(FS, 3));
                // The resistance factor comes from the design assumption: the seismic one when the
                // last slice visited had a nonzero Kh, otherwise the static one. A non-positive
                // value falls back to 1.
                double gammar = 1.0;
                if (seismic == true)
                {
                    gammar = DesignAssumptionUtils.GetDesignAssumptionVSPSeismic(designAssumption);
                }
                else
                {
                    gammar = DesignAssumptionUtils.GetDesignAssumptionVSPStatic(designAssumption);
                }

                if (gammar <= 0)
                {
                    gammar = 1.0;
                }

                result.GammaR = gammar;
            }

            // The direction is stored as ±1, and lambda is rounded to three decimals.
            result.DIR = (int)dir_O;
            result.Alfa_geo_passive_elements = coefficient;
            result.Lambda = new PhysicalPure(Math.Round(lambda, 3));
            result.IterationsNumber = iteration;

            result.MethodType = stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod;

            // Classification is judged on the filled result, then overridden below if an exception
            // message was kept.
            result.Classification = CheckCurrentCriticalSurface(stage, result);


            if (textException == "")
            {

                // Only these three classifications produce a ProcessIssue text; any other leaves
                // it empty.
                switch (result.Classification)
                {
                    case SlopeStabilityCriticalSurfaceClassification.POOR_TOLERANCE:
                        textException = "Poor Tolerance";
                        break;
                    case SlopeStabilityCriticalSurfaceClassification.NOT_VALID:
                        textException = "invalid solution";
                        break;
                    case SlopeStabilityCriticalSurfaceClassification.NOT_AVAILABLE:
                        textException = "unavailable";
                        break;
                }

            }
            else
            {
                // A kept exception message always overrides the classification just computed.
                result.Classification = SlopeStabilityCriticalSurfaceClassification.NOT_AVAILABLE;
                result.FS = new PhysicalPure(999);
            }

            result.ProcessIssue = textException;
            // Each geogrid force of the surface is replaced by its load (taken at the final FS or
            // at 1, as above) times Geoelementfactor for the final direction, times the final
            // coefficient; the angle is copied into a new PhysicalAngle.
            if (criticalSurface.GeogridForces.Count > 0)
            {
                for (int j = 0; j < criticalSurface.GeogridForces.Count; j++)
                {
                    var item = criticalSurface.GeogridForces[j];

                    var gfactor = Geoelementfactor(dir_O, item.Item4);
                    var gr = item.Item1;

                    double loadgeoel;
                    if (geoelementsinTermsOfGeoelementVsSoil == false)
                    {
                        loadgeoel = gr.CurrentLoad(1).Value.Value;
                    }
                    else
                    {
                        loadgeoel = gr.CurrentLoad(FS).Value.Value;
                    }
                    var gload = new PhysicalLoad(loadgeoel * gfactor * coefficient);
                    criticalSurface.GeogridForces[j] = new Tuple<SliceReinforcementProperties, PointXZ, PhysicalLoad, PhysicalAngle>
                       (gr, item.Item2, gload, new PhysicalAngle(item.Item4.Value.Value));
                }
                // The result gets geogrid forces only when the surface has any.
                result.GeogridForces = criticalSurface.GeogridForces;
            }

            // Tieback forces are passed on as the surface holds them.
            if (criticalSurface.TiebackForces.Count > 0)
            {
                result.TiebackForces = criticalSurface.TiebackForces;
            }
            return result;
        }
    }
}
