/*
 * Provides static engineering formulas for walls: soil damping and Eurocode 8 spectrum values,
 * earth-pressure coefficients, seismic design accelerations, homogenized wall-section area and
 * inertia per unit length, tieback geometry and bond resistance, pile and sheet-pile shear
 * coupling, and 2D line geometry with piecewise-linear integration and lookup. Every member is
 * static and works on plain doubles or on model objects, and many methods return null or a
 * fallback such as 0.0 or 1.0 when an optional input lacks a value. The section methods run
 * through CalculateEquivalentMeasure, which takes a reference material from
 * GetMaterialForHomogeneization and adds up per-type area or inertia helpers weighted by elastic
 * modulus. The only shared state is the tolerance fields: SetTolerance rescales them for a unit
 * system and the similarity and slope helpers read them, so SetTolerance should run after a
 * unit-system change and before those comparisons.
 */
using System;
using System.Collections.Generic;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace FormulasLibrary
{
    /// <summary>
    /// Every member is static; the four tolerance fields are the only mutable state and are shared
    /// by every caller in the program.
    /// </summary>
    public static class FormulasLibrary
    {
        /// <summary>
        /// Evaluates the hyperbola x / (m·x + q), which starts with slope 1/q at x = 0 and tends to
        /// 1/m as x grows. Example: m = 0.5, q = 1, x = 2 gives 2 / 2 = 1. There is no guard, so a
        /// zero denominator follows the usual double division rules.
        /// </summary>
        public static double ChinHyperbola(double x, double m, double q)
        {
            return x / (m * x + q);
        }

        /// <summary>
        /// Returns a damping ratio from y = uR / u using the closed form (2/π)·(2(1 + y)(1 − y·ln(1
        /// + 1/y)) − 1). Example: uR = u gives y = 1, then 4·(1 − ln 2) − 1 ≈ 0.2274, and times 2/π
        /// ≈ 0.145. A non-positive u skips the formula and returns 0.
        /// </summary>
        public static double XsiMasing(double uR,
            double u)
        {
            var xsi = 0.0;
            if (u > 0)
            {
                var y = uR / u;
                xsi = (2 / Math.PI) * (2 * (1 + y) * (1 - Math.Log(1 + 1 / y) * y) - 1);
            }

            return xsi;
        }

        /// <summary>
        /// Computes a damping ratio from loop areas built on the same curve as ChinHyperbola, with
        /// curve parameters m and q, a cap value kc and amplitude u. The hyperbola is integrated up
        /// to min(u, xsiMax), and a flat strip at height kc covers any part of u beyond xsiMax. A
        /// kh·kh·q/2 term is then removed and the total is divided by 4π·p, with p = kh·u/2. Any
        /// non-positive kh, u, m or q returns 0.
        /// </summary>
        public static double XsiLaGuardia(double kh,
            double u,
            double m,
            double q,
            double kc)
        {
            var xsi = 0.0;
            if (kh > 0 && u > 0.0 && m > 0.0 && q > 0.0)
            {
                // xsiMax is the abscissa where x/(m·x + q) reaches kc: solving x = kc·(m·x + q)
                // gives kc·q/(1 − m·kc). When kc ≥ 1/m the hyperbola never reaches kc, so u itself
                // becomes the limit. Example: m = 1, q = 1, kc = 0.5 gives 0.5/0.5 = 1.
                var xsiMax = kc < 1 / m
                    ? kc * q / (1 - m * kc)
                    : u;
                var xy = Math.Min(u,
                    xsiMax);
                var p = kh * u / 2;
                // Closed-form integral of x/(m·x + q) from 0 to xy: (m·xy + q·(ln q − ln(m·xy +
                // q))) / m². Example: m = 1, q = 1, xy = 1 gives 1 − ln 2 ≈ 0.307.
                var xx = (q * (Math.Log(q) - Math.Log(m * xy + q)) + m * xy) / m /
                         m;
                // Past xsiMax the curve is held at kc, so the extra area is a rectangle of height
                // kc and width u − xsiMax.
                if (u > xsiMax)
                {
                    xx = xx + (u - xsiMax) * kc;
                }

                // The kh·kh·q/2 term is taken off the accumulated area before the division below.
                xx = xx - kh * kh *
                    q / 2;
                // The ratio is area / (4π·p); p = kh·u/2 is positive because the guard requires kh
                // and u to be positive.
                xsi = xx / 4 / Math.PI / p;
            }

            return xsi;
        }

        public static double Hetafactor(double xsi)
        {
            // Damping correction sqrt(10 / (5 + 100·xsi)) with xsi as a fraction, floored at 0.55.
            // Example: xsi = 0.05 gives sqrt(10/10) = 1; xsi = 0.30 gives sqrt(10/35) ≈ 0.535,
            // which is raised to 0.55.
            return Math.Max(Math.Sqrt(10 / (5 + xsi * 100)),
                0.55);
        }

        /// <summary>
        /// Elastic spectral acceleration in the four-branch Eurocode 8 shape: a linear rise up to
        /// TB, a plateau to TC, decay as TC/T up to TD and as TC·TD/T² beyond. mySd holds the
        /// branch shape and is scaled by ag·S·heta·F0. With gunits the result stays a multiple of
        /// g; otherwise it is multiplied by gravity in the current unit system. The branches assume
        /// TB ≤ TC ≤ TD.
        /// </summary>
        public static double ec8accelS(double T,
            double ag,
            double S,
            double heta,
            double F0,
            double TB,
            double TC,
            double TD,
            bool gunits)
        {
            var mySd = 0.0;
            if (T < TB)
            {
                // At T = 0 this is 1/(heta·F0), so the full product reduces to ag·S; at T = TB it
                // reaches 1 and joins the plateau without a jump.
                mySd = T / TB + (1 - T / TB) / (heta * F0);
            }
            else if (T >= TB &&
                     T < TC)
            {
                mySd = 1.0;
            }
            else if (T >= TC &&
                     T < TD)
            {
                // Example: TC = 0.5, TD = 2 and T = 1 give 0.5; in the next branch T = 4 gives
                // 0.5·2/16 = 0.0625.
                mySd = TC / T;
            }
            else
            {
                mySd = TC * TD / (T * T);
            }

            if (gunits)
            {
                return ag * S * heta * F0 * mySd;
            }

            // Gravity is fixed at 9.81 in the M_KN_S_K system and converted into
            // Environment.CurrentUomSystem, so the absolute result follows whichever unit system
            // is current when this runs.
            var gravity = new PhysicalAcceleration(UomSystem.Convert(new PhysicalAcceleration(9.81),
                UomSystemEnum.M_KN_S_K,
                ParatiePlusModel.Model.Environment.CurrentUomSystem)).Value.Value;
            return ag * gravity * S * heta * F0 * mySd;
        }

        /// <summary>
        /// Spectral displacement: the acceleration from ec8accelS, requested in absolute units
        /// (gunits false), times (T/2π)². Above TD both the acceleration and the factor are
        /// evaluated at TD, so the displacement stays constant from TD on. Example: T = 2π ≤ TD
        /// with acceleration 1 gives 1·1² = 1.
        /// </summary>
        public static double ec8displS(double T,
            double ag,
            double S,
            double heta,
            double F0,
            double TB,
            double TC,
            double TD,
            double TE,
            double TF)
        {
            // At T = TD both branches give the same value, so the displacement curve has no jump
            // there.
            if (T <= TD)
            {
                return ec8accelS(T,
                        ag,
                        S,
                        heta,
                        F0,
                        TB,
                        TC,
                        TD,
                        false)
                    * Math.Pow(T / 2 /
                               Math.PI,
                        2.0);
            }

            return ec8accelS(TD,
                    ag,
                    S,
                    heta,
                    F0,
                    TB,
                    TC,
                    TD,
                    false)
                * Math.Pow(TD / 2 /
                           Math.PI,
                    2.0);
        }

        /// <summary>
        /// Degree front end: converts phi, beta, delta and theta to radians and delegates, so all
        /// validation and the -1 or 1.0 fallbacks come from CalculateKpLancellottaInRadiants.
        /// </summary>
        public static double CalculateKpLancellottaInDegrees(double phi,
            double beta,
            double delta,
            double theta = 0.0,
            bool returninvalid = false)
        {
            var toRadians =
                Math.PI / 180;
            var phiRad = phi * toRadians;
            var betaRad =
                beta * toRadians;
            var deltaRad = delta *
                toRadians;
            var thetaRad =
                theta * toRadians;
            return CalculateKpLancellottaInRadiants(phiRad,
                betaRad,
                deltaRad,
                thetaRad,
                returninvalid);
        }

        /// <summary>
        /// Passive earth pressure coefficient: a closed-form factor times exp(Phi·tan φ), where Phi
        /// sums two arcsine terms and the angles delta, beta − theta and 2·theta. With
        /// returninvalid a bad input returns -1; without it the coefficient falls back to 1.0.
        /// Example: phi = 30°, beta = delta = theta = 0 gives Phi = 0, first = 1/(1 − 0.5), second
        /// = 1 + 0.5, so kp = 3.0.
        /// </summary>
        public static double CalculateKpLancellottaInRadiants(double phi,
            double beta,
            double delta,
            double theta = 0.0,
            bool returninvalid = false)
        {
            // A non-positive friction angle cannot yield a passive coefficient here, so the method
            // returns before any trigonometry.
            if (phi <= 0.0)
            {
                if (returninvalid)
                {
                    return -1;
                }

                return 1.0;
            }

            // The arcsines need |sin δ| ≤ sin φ and |sin(β − θ)| ≤ sin φ; outside that range
            // Math.Asin returns NaN, which the check below handles.
            var Phi =
                Math.Asin(Math.Sin(delta) /
                          Math.Sin(phi)) + Math.Asin(Math.Sin(beta -
                                                              theta) / Math.Sin(phi)) +
                delta + (beta - theta) + 2 * theta;
            var first =
                Math.Cos(delta) / (Math.Cos(beta - theta) -
                                   Math.Sqrt(Math.Pow(Math.Sin(phi),
                                                 2.0) - Math.Pow(Math.Sin(beta - theta),
                                                 2.0)));
            var second =
                Math.Cos(delta) + Math.Sqrt(Math.Pow(Math.Sin(phi),
                                                2.0) - Math.Pow(Math.Sin(delta),
                                                2.0));
            var kpLancellotta =
                first * second * Math.Exp(Phi * Math.Tan(phi));
            // NaN comes from out-of-range arcsines or negative square roots. The -1 return skips
            // the cos β scaling and the rounding, while the 1.0 fallback goes on through both.
            if (double.IsNaN(kpLancellotta))
            {
                if (returninvalid)
                {
                    return -1;
                }

                kpLancellotta = 1.0;
            }

            // The coefficient is multiplied by cos β and rounded to three decimals, so callers see
            // values such as 3.0 rather than 2.9999….
            kpLancellotta *= Math.Cos(beta);
            kpLancellotta = Math.Round(kpLancellotta,
                3);
            return kpLancellotta;
        }

        /// <summary>
        /// Degree front end for the active Mononobe–Okabe coefficient; psi defaults to 90°, a
        /// vertical back, and every angle is converted to radians before delegating.
        /// </summary>
        public static double CalculateKaMononobeOkabeInDegrees(double phi,
            double beta,
            double delta,
            double psi = 90.0,
            double theta = 0.0)
        {
            var toRadians =
                Math.PI / 180.0;
            var phiRad = phi * toRadians;
            var betaRad = beta * toRadians;
            var deltaRad = delta * toRadians;
            var psiRad = psi * toRadians;
            var thetaRad = theta *
                toRadians;
            return CalculateKaMononobeOkabeInRadiant(phiRad,
                betaRad,
                deltaRad,
                psiRad,
                thetaRad);
        }

        /// <summary>
        /// Active Mononobe–Okabe coefficient with friction angle phi, slope beta, wall friction
        /// delta, back inclination psi and seismic angle theta, all in radians. A NaN result
        /// becomes 1.0, then the value is multiplied by cos δ and rounded to three decimals.
        /// Example: phi = 30°, beta = delta = theta = 0, psi = 90° gives sin²120° = 0.75 over 1·(1
        /// + 0.5)² = 2.25, so ka ≈ 0.333.
        /// </summary>
        public static double CalculateKaMononobeOkabeInRadiant(double phi,
            double beta,
            double delta,
            double psi = 90.0 *
                         (Math.PI / 180.0),
            double theta = 0.0)
        {
            var numerator = Math.Pow(Math.Sin(psi + phi - theta),
                2.0);
            var denominator = 1.0;
            double ka;
            // The term under the root contains sin(φ − β − θ), so the full formula is used only
            // while beta does not exceed phi − theta; for steeper slopes the root factor is
            // dropped and only the base denominator remains.
            if (beta <= phi - theta)
            {
                var baseTerm = Math.Cos(theta) * Math.Pow(Math.Sin(psi),
                    2.0) * Math.Sin(psi - theta - delta);
                var rootTerm = Math.Sqrt(Math.Sin(phi +
                                                  delta) * Math.Sin(phi -
                                                  beta -
                                                  theta) / (Math.Sin(psi -
                                    theta - delta) * Math.Sin(psi + beta)));
                var rootFactor = Math.Pow(1.0 + rootTerm,
                    2.0);
                denominator = baseTerm * rootFactor;
            }
            else
            {
                denominator = Math.Cos(theta) *
                              Math.Pow(Math.Sin(psi),
                                  2.0) * Math.Sin(psi - theta - delta);
            }

            ka = numerator / denominator;
            // NaN can still come from a negative radicand or a zero-over-zero denominator; it is
            // replaced by 1.0 rather than passed on.
            if (double.IsNaN(ka))
            {
                ka = 1.0;
            }

            ka *= Math.Cos(delta);
            ka = Math.Round(ka,
                3);
            return ka;
        }

        public static double CalculateKpMononobeOkabeInDegrees(double phi,
            double beta,
            double delta,
            double psi = 90.0,
            double theta = 0.0)
        {
            var toRadians =
                Math.PI / 180.0;
            var phiRad = phi * toRadians;
            var betaRad = beta * toRadians;
            var deltaRad = delta * toRadians;
            var psiRad = psi * toRadians;
            var thetaRad = theta *
                toRadians;
            return CalculateKpMononobeOkabeInRadiant(phiRad,
                betaRad,
                deltaRad,
                psiRad,
                thetaRad);
        }

        /// <summary>
        /// Passive Mononobe–Okabe coefficient in radians. wallAngle measures the back from vertical
        /// and is 0 when psi = 90°; the denominator uses (1 − root)² where the active form has (1 +
        /// root)². There is no slope branch: any NaN becomes 1.0, then the value is multiplied by
        /// cos δ and rounded to three decimals. Example: phi = 30° with the other angles 0 gives
        /// 0.75 / (1·(1 − 0.5)²) = 3.0.
        /// </summary>
        public static double CalculateKpMononobeOkabeInRadiant(double phi,
            double beta,
            double delta,
            double psi = 90.0 *
                         (Math.PI / 180.0),
            double theta = 0.0)
        {
            var wallAngle = Math.PI / 2.0 - psi;
            var seismicAngle = theta;
            var numerator = Math.Pow(Math.Cos(phi + wallAngle -
                                              seismicAngle),
                2.0);
            var baseTerm = Math.Cos(seismicAngle) * Math.Pow(Math.Cos(wallAngle),
                               2.0) * Math.Cos(delta - wallAngle + seismicAngle);
            // A negative radicand makes Math.Sqrt return NaN, which the check below replaces with
            // 1.0.
            var rootTerm = Math.Sqrt(Math.Sin(phi +
                                              delta) * Math.Sin(phi + beta - seismicAngle) / (Math.Cos(delta -
                                               wallAngle + seismicAngle) * Math.Cos(beta -
                                               wallAngle)));
            var rootFactor = Math.Pow(1.0 - rootTerm,
                2.0);
            var denominator = baseTerm * rootFactor;
            var kp = numerator / denominator;
            if (double.IsNaN(kp))
            {
                kp = 1.0;
            }

            kp *= Math.Cos(delta);
            kp = Math.Round(kp,
                3);
            return kp;
        }

        /// <summary>
        /// Design acceleration for the Eurocode path: the soil's maximum horizontal unit
        /// acceleration divided by the response factor, rounded to four decimals. A null
        /// acceleration, or a response factor with no value or equal to zero, returns null, so the
        /// division never sees zero. Example: 0.30 / 1.5 = 0.2.
        /// </summary>
        public static PhysicalPure
            CalculateDesignAccelerationForEurocode(SeismicOptions seismicOptions)
        {
            var amaxForEurocode =
                seismicOptions.CalculateMaxHorizontalUnitAccelerationForSoil();
            if (amaxForEurocode != null)
            {
                if (seismicOptions.ResponseFactor.Value.HasValue)
                {
                    if (seismicOptions.ResponseFactor.Value.Value != 0.0)
                    {
                        return new PhysicalPure(Math.Round(amaxForEurocode.Value.Value / seismicOptions.ResponseFactor.Value.Value,
                            4));
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Design acceleration for the NTC path: the soil's maximum horizontal unit acceleration
        /// times Alpha times Beta, rounded to four decimals. A null acceleration, Alpha or Beta, or
        /// an Alpha or Beta without a value, returns null. Example: 0.25 · 1.2 · 0.5 = 0.15.
        /// </summary>
        public static PhysicalPure CalculateDesignAccelerationForNtc(SeismicOptions seismicOptions)
        {
            var amaxForNtc =
                seismicOptions.CalculateMaxHorizontalUnitAccelerationForSoil();
            if (amaxForNtc == null || seismicOptions.Alpha == null)
            {
                return null;
            }

            if (seismicOptions.Alpha.Value.HasValue &&
                seismicOptions.Beta !=
                null)
            {
                if (seismicOptions.Beta.Value
                    .HasValue)
                {
                    return new
                        PhysicalPure(Math.Round(amaxForNtc.Value.Value *
                                          seismicOptions.Alpha.Value.Value *
                                          seismicOptions.Beta
                                              .Value.Value,
                            4));
                }
            }

            return null;
        }

        /// <summary>
        /// Hydrodynamic pressure of the Westergaard form 0.875·amax·γ·sqrt(H·quota), where γ is a
        /// unit weight fixed at 10 in M_KN_S_K and converted to currentUom, and H = waterLevel −
        /// minWall. A null acceleration or one without a value returns 0. Example: amax = 0.2, γ =
        /// 10, H = 10, quota = 4 gives 1.75·sqrt(40) ≈ 11.07. A negative H·quota makes Math.Sqrt
        /// return NaN.
        /// </summary>
        public static double CalculateWestergaard(UomSystemEnum currentUom,
            double quota,
            double waterLevel,
            double minWall,
            SeismicOptions seismicOptions)
        {
            var pw =
                0.0;
            var amax =
                seismicOptions.CalculateMaxHorizontalUnitAccelerationForSoil();
            var gamma = new
                PhysicalUnitWeight(UomSystem.Convert(new
                        PhysicalUnitWeight(10),
                    UomSystemEnum.M_KN_S_K,
                    currentUom));
            if (amax != null && amax.Value.HasValue &&
                gamma != null)
            {
                if (gamma.Value.HasValue)
                {
                    pw = 0.875 * amax.Value.Value *
                         gamma.Value.Value *
                         Math.Sqrt((waterLevel - minWall) *
                                   quota);
                }
            }

            return pw;
        }

        /// <summary>
        /// Uniform thrust over a height band: soil acceleration × woodPercentage × averageGamma ×
        /// (topElevation − bottomElevation). The section's seismic options must yield an
        /// acceleration with a value, since it is read directly. Example: 0.2 · 1.0 · 20 · 5 = 20.
        /// </summary>
        public static double CalculateAverageThrustByWood(DesignSection currentDesignSection,
            double averageGamma,
            double woodPercentage,
            double topElevation,
            double bottomElevation)
        {
            return currentDesignSection.SeismicOptions
                    .CalculateMaxHorizontalUnitAccelerationForSoil()
                    .Value.Value * woodPercentage *
                   averageGamma * (topElevation - bottomElevation);
        }

        /// <summary>
        /// Area per unit length (choice 1 of CalculateEquivalentMeasure), expressed in the
        /// reference material; null when the measure cannot be computed.
        /// </summary>
        public static PhysicalAreaPerUnit CalculateSectionEquivalentAreaPerUnit(GeneralSection
            wallSection)
        {
            var equivalentMeasure = CalculateEquivalentMeasure(1,
                wallSection);
            if (!equivalentMeasure.HasValue)
            {
                return null;
            }

            return new
                PhysicalAreaPerUnit(equivalentMeasure);
        }

        /// <summary>
        /// Tolerance drives AreNumberSimilar. The InMeter fields hold the base values for the
        /// meter-based system, and SetTolerance copies or scales them into the active fields.
        /// </summary>
        public static double Tolerance = 0.0005;
        public static double ToleranceInMeter = 0.0005;
        /// <summary>
        /// PeldeRo_Tolerance is much finer and drives the near-vertical and near-horizontal tests
        /// in CoeffAng, CoeffAngNormale and IsDoublesEqual.
        /// </summary>
        public static double PeldeRo_Tolerance =
            1E-06;
        public static double PeldeRo_ToleranceInMeter = 1E-06;

        /// <summary>
        /// Rescales both active tolerances from the meter values using UomSystem's length factor
        /// for the system's length unit. It only reads the InMeter values, so repeated calls or
        /// switching systems do not compound. A unit system other than the four listed leaves the
        /// previous tolerances in place.
        /// </summary>
        public static void SetTolerance(UomSystemEnum uom)
        {
            if (uom == UomSystemEnum.M_KN_S_K)
            {
                Tolerance = ToleranceInMeter;
                PeldeRo_Tolerance =
                    PeldeRo_ToleranceInMeter;
            }
            else if (uom == UomSystemEnum.FT_KIPS_S_F)
            {
                Tolerance = ToleranceInMeter *
                    UomSystem.GetFactor_Length("ft");
                PeldeRo_Tolerance = PeldeRo_ToleranceInMeter *
                    UomSystem.GetFactor_Length("ft");
            }
            else if (uom == UomSystemEnum.CM_KN_S_K)
            {
                Tolerance = ToleranceInMeter *
                    UomSystem.GetFactor_Length("cm");
                PeldeRo_Tolerance = PeldeRo_ToleranceInMeter *
                    UomSystem.GetFactor_Length("cm");
            }
            else
            {
                if (uom != UomSystemEnum.IN_LB_S_K)
                {
                    return;
                }

                Tolerance = ToleranceInMeter *
                    UomSystem.GetFactor_Length("in");
                PeldeRo_Tolerance = PeldeRo_ToleranceInMeter *
                    UomSystem.GetFactor_Length("in");
            }
        }

        /// <summary>
        /// Inertia per unit length (choice 2 of CalculateEquivalentMeasure), expressed in the
        /// reference material; null when the measure cannot be computed.
        /// </summary>
        public static PhysicalMomentOfInertiaPerUnit
            CalculateEquivalentInertiaPerUnit(GeneralSection wallSection)
        {
            var equivalentMeasure = CalculateEquivalentMeasure(2,
                wallSection);
            if (!equivalentMeasure.HasValue)
            {
                return null;
            }

            return new
                PhysicalMomentOfInertiaPerUnit(equivalentMeasure);
        }

        public static PhysicalLength
            CalculateEquivalentThickness(GeneralSection wallSection)
        {
            var inertiaPerUnit =
                CalculateEquivalentInertiaPerUnit(wallSection);
            if (inertiaPerUnit == null || !inertiaPerUnit.Value.HasValue)
            {
                return null;
            }

            if (wallSection.SectionType ==
                WallSectionTypeEnum.SHEETPILES &&
                wallSection.SheetPileProfile != null)
            {
                if (wallSection.SheetPileProfile.Shape == "U")
                {
                    var reducingFactor = 1.0;
                    if (wallSection.ReducingFactorForStiffness !=
                        null)
                    {
                        if (wallSection.ReducingFactorForStiffness
                            .Value.HasValue)
                        {
                            reducingFactor =
                                wallSection.ReducingFactorForStiffness.Value
                                    .Value;
                        }
                    }

                    // inertiaPerUnit was created by CalculateEquivalentInertiaPerUnit for this
                    // call, so overwriting its Value changes only this result.
                    inertiaPerUnit.Value =
                        inertiaPerUnit.Value.Value * reducingFactor;
                }
            }

            return new PhysicalLength(Math.Pow(12.0 *
                                               inertiaPerUnit.Value.Value, 1 /
                3.0));
        }

        /// <summary>
        /// Picks the material whose elastic modulus becomes the reference in
        /// CalculateEquivalentMeasure. A null section gives null; sheet piles give the steel
        /// material when a profile exists; generic sections give the custom material; with no steel
        /// section type the concrete material is used if its modulus has a value; otherwise the
        /// steel material is used if its modulus has a value. The sheet-pile and generic picks are
        /// returned without looking at their modulus.
        /// </summary>
        public static BaseMaterial GetMaterialForHomogeneization(GeneralSection
            wallSection)
        {
            if (wallSection == null)
            {
                return null;
            }

            if (wallSection.SectionType ==
                WallSectionTypeEnum.SHEETPILES)
            {
                if (wallSection.SheetPileProfile != null)
                {
                    return wallSection.SteelMaterial;
                }

                return null;
            }

            if (wallSection.SectionType ==
                WallSectionTypeEnum.GENERIC)
            {
                return wallSection.CustomMaterial;
            }

            if (wallSection.SteelSectionType == SteelSectionTypeEnum.None)
            {
                if (wallSection.ConcreteMaterial !=
                    null)
                {
                    if (wallSection.ConcreteMaterial.Elastic != null &&
                        wallSection.ConcreteMaterial.Elastic.Value.HasValue)
                    {
                        return wallSection.ConcreteMaterial;
                    }
                }

                return null;
            }

            if (wallSection.SteelMaterial != null)
            {
                if (wallSection.SteelMaterial.Elastic != null &&
                    wallSection.SteelMaterial.Elastic.Value.HasValue)
                {
                    return wallSection.SteelMaterial;
                }
            }

            return null;
        }

        /// <summary>
        /// Distance of the combined element chosen by section type: the custom distance for
        /// generic, the concrete distance for solid or piles, and the profile's combi-wall distance
        /// for sheet piles. A missing value, any other section type, or an exception thrown while
        /// reading gives 0.0.
        /// </summary>
        public static double CalculateCombinedElementDistance(CombinedWallSection
            combinedWallSection)
        {
            try
            {
                if (combinedWallSection.SectionType ==
                    WallSectionTypeEnum.GENERIC)
                {
                    if (combinedWallSection.CustomDistance !=
                        null)
                    {
                        return
                            (double)combinedWallSection.CustomDistance;
                    }
                }
                else if (combinedWallSection.SectionType ==
                         WallSectionTypeEnum.SOLID_OR_PILES)
                {
                    if (combinedWallSection.ConcreteDistance != null)
                    {
                        return
                            (double)combinedWallSection.ConcreteDistance;
                    }
                }
                else if (combinedWallSection.SectionType ==
                         WallSectionTypeEnum.SHEETPILES)
                {
                    if (combinedWallSection.SheetPileProfile != null &&
                        combinedWallSection.SheetPileProfile.CombiWallDistance !=
                        null)
                    {
                        return (double)combinedWallSection.SheetPileProfile
                            .CombiWallDistance;
                    }
                }
            }
            catch
            {
            }

            return 0.0;
        }

        /// <summary>
        /// Area of the combined element by section type, in the same pattern as the distance: the
        /// custom area, the homogenized area per unit for solid or piles, or the profile's
        /// combi-wall area. Missing data, another type or any exception yields 0.0.
        /// </summary>
        public static double CalculateCombinedElementArea(CombinedWallSection
            combinedWallSection)
        {
            try
            {
                if (combinedWallSection.SectionType ==
                    WallSectionTypeEnum.GENERIC)
                {
                    if (combinedWallSection.CustomArea != null)
                    {
                        return
                            (double)combinedWallSection.CustomArea;
                    }
                }
                else if (combinedWallSection.SectionType ==
                         WallSectionTypeEnum.SOLID_OR_PILES)
                {
                    // The presence check is on ConcreteDistance, but the value returned is the
                    // homogenized area per unit from CalculateSectionEquivalentAreaPerUnit.
                    if (combinedWallSection.ConcreteDistance != null)
                    {
                        return
                            (double)CalculateSectionEquivalentAreaPerUnit(combinedWallSection);
                    }
                }
                else if (combinedWallSection.SectionType ==
                         WallSectionTypeEnum.SHEETPILES)
                {
                    if (combinedWallSection.SheetPileProfile != null &&
                        combinedWallSection.SheetPileProfile.CombiWallArea !=
                        null)
                    {
                        return (double)combinedWallSection.SheetPileProfile
                            .CombiWallArea;
                    }
                }
            }
            catch
            {
            }

            return 0.0;
        }

        /// <summary>
        /// Shared core for area (choice 1) and inertia (choice 2). Generic sections return their
        /// custom value directly. Otherwise it gathers a concrete measure and a steel measure per
        /// unit length, weights each by its elastic modulus and divides by the reference modulus
        /// from GetMaterialForHomogeneization, giving a value expressed in that reference material.
        /// A null section, a missing custom value or no reference material returns null.
        /// </summary>
        private static double?
            CalculateEquivalentMeasure(int choice,
                GeneralSection wallSection)
        {
            if (wallSection == null)
            {
                return null;
            }

            if (wallSection.SectionType ==
                WallSectionTypeEnum.GENERIC)
            {
                // A generic section with a choice other than 1 or 2 does not return here and goes
                // on to the general path below.
                if (choice == 1)
                {
                    if (wallSection.CustomArea == null)
                    {
                        return null;
                    }

                    return wallSection.CustomArea.Value;
                }

                if (choice == 2)
                {
                    if (wallSection.CustomInertia == null)
                    {
                        return null;
                    }

                    return wallSection.CustomInertia.Value;
                }
            }

            double steelMeasure = 0.0, concreteMeasure = 0.0;
            // ConcreteEffectivenessForStiffness must have a value; its sign decides further down
            // how concrete contributes.
            var concreteEffectiveness = wallSection.ConcreteEffectivenessForStiffness.Value.Value;
            var steelMultiplier = 1.0;
            var referenceElastic = 1.0;
            var materialForHomogeneization =
                GetMaterialForHomogeneization(wallSection);
            if (materialForHomogeneization == null)
            {
                return null;
            }

            // Every contribution is divided by this modulus at the end, so a section referenced to
            // steel reports an equivalent steel area or inertia.
            referenceElastic = materialForHomogeneization.Elastic.Value.Value;
            var hasConcrete = false;
            var hasSteel = false;
            var internalMeasure = 0.0;
            // Sheet-pile sections never count concrete, even when a concrete section type is set.
            hasConcrete = wallSection.ConcreteSectionType !=
                          ConcreteSectionTypeEnum.None &&
                          wallSection.SectionType !=
                          WallSectionTypeEnum.SHEETPILES;
            if (hasConcrete)
            {
                switch (wallSection.ConcreteSectionType)
                {
                    case ConcreteSectionTypeEnum.Secant:
                        if (choice == 1)
                        {
                            concreteMeasure = (double)GetUnitAreaForConcreteSecant(wallSection);
                            break;
                        }

                        if (choice != 2)
                        {
                            break;
                        }

                        concreteMeasure = (double)GetUnitInertiaForConcreteSecant(wallSection);
                        break;
                    case ConcreteSectionTypeEnum.Solid:
                        if (choice == 1)
                        {
                            concreteMeasure = (double)GetUnitAreaForConcreteSolid(wallSection);
                            break;
                        }

                        if (choice != 2)
                        {
                            break;
                        }

                        concreteMeasure = (double)GetUnitInertiaForConcreteSolid(wallSection);
                        break;
                    case ConcreteSectionTypeEnum.Tangent:
                        if (choice == 1)
                        {
                            concreteMeasure = (double)GetUnitAreaForConcreteTangent(wallSection);
                            break;
                        }

                        if (choice != 2)
                        {
                            break;
                        }

                        concreteMeasure = (double)GetUnitInertiaForConcreteTangent(wallSection);
                        break;
                    case ConcreteSectionTypeEnum.Tshape:
                        if (choice == 1)
                        {
                            concreteMeasure = (double)GetUnitAreaForConcreteTshape(wallSection);
                            break;
                        }

                        if (choice != 2)
                        {
                            break;
                        }

                        concreteMeasure = (double)GetUnitInertiaForConcreteTshape(wallSection);
                        break;
                }
            }

            // Sheet piles always count as steel, even without a steel material; that case is
            // settled by the modulus check further down.
            if (wallSection.SectionType ==
                WallSectionTypeEnum.SHEETPILES)
            {
                if (choice == 1)
                {
                    steelMeasure = (double)GetUnitAreaForSheetPile(wallSection);
                }
                else if (choice == 2)
                {
                    steelMeasure = (double)GetUnitInertiaForSheetPile(wallSection);
                }

                hasSteel = true;
            }
            else
            {
                hasSteel = wallSection.SteelSectionType !=
                    SteelSectionTypeEnum.None;
                switch (wallSection.SteelSectionType)
                {
                    case SteelSectionTypeEnum.I:
                    case SteelSectionTypeEnum.C:
                    case SteelSectionTypeEnum.CC:
                        if (choice == 1)
                        {
                            steelMeasure = (double)GetUnitAreaForSteelProfile(wallSection);
                            break;
                        }

                        if (choice != 2)
                        {
                            break;
                        }

                        steelMeasure = (double)GetUnitInertiaForSteelProfile(wallSection);
                        break;
                    case SteelSectionTypeEnum.O:
                        if (choice == 1)
                        {
                            steelMeasure = (double)GetUnitAreaForSteelPipe(wallSection);
                            break;
                        }

                        if (choice != 2)
                        {
                            break;
                        }

                        steelMeasure = (double)GetUnitInertiaForSteelPipe(wallSection);
                        break;
                    // A BAR uses the pipe formulas for the steel ring and also records the inner
                    // core measure, which the concrete step uses when the effectiveness is
                    // negative.
                    case SteelSectionTypeEnum.BAR:
                        if (choice == 1)
                        {
                            steelMeasure = (double)GetUnitAreaForSteelPipe(wallSection);
                            internalMeasure = (double)GetUnitInternalAreaForSteelPipe(wallSection);
                            break;
                        }

                        if (choice != 2)
                        {
                            break;
                        }

                        steelMeasure = (double)GetUnitInertiaForSteelPipe(wallSection);
                        internalMeasure = (double)GetUnitInternalInertiaForSteelPipe(wallSection);
                        break;
                }
            }

            var concreteElastic = 0.0;
            var steelElastic = 0.0;
            var concreteContribution = 0.0;
            var steelContribution = 0.0;
            // Steel adds measure × modulus only when its material modulus is known. Otherwise the
            // concrete effectiveness is reset to 1, so concrete counts in full with the steel
            // measure subtracted.
            if (hasSteel && wallSection.SteelMaterial != null &&
                wallSection.SteelMaterial.Elastic != null &&
                wallSection.SteelMaterial.Elastic.Value.HasValue)
            {
                steelElastic = wallSection.SteelMaterial.Elastic.Value.Value;
                steelContribution = steelMultiplier * steelMeasure * steelElastic;
            }
            else
            {
                concreteEffectiveness = 1.0;
            }

            if (hasConcrete)
            {
                // A null concrete material gives a modulus of 0, which takes concrete out of the
                // sum.
                concreteElastic =
                    wallSection.ConcreteMaterial == null
                        ? 0.0
                        : wallSection.ConcreteMaterial.Elastic.Value
                            .Value;
                // Three cases: effectiveness 0 adds no concrete; a negative value adds |e| × inner
                // core measure × Ec, which is nonzero only for BAR; a positive value adds
                // e·(concrete − steel/e)·Ec = e·concrete·Ec − steel·Ec, so the steel measure
                // displaces concrete. Example: solid t = 1, I-profile area 0.01, Ec = 30000, Es =
                // 210000, e = 1 gives 29700 + 2100, divided by 210000 ≈ 0.151 with steel as
                // reference.
                concreteContribution = Math.Abs(concreteEffectiveness) <=
                                       0.0
                    ? 0.0
                    : (concreteEffectiveness <= 0.0
                        ? Math.Abs(concreteEffectiveness) *
                          internalMeasure *
                          concreteElastic
                        : concreteEffectiveness *
                          (concreteMeasure - steelMeasure *
                              (steelMultiplier /
                               concreteEffectiveness)) * concreteElastic);
            }

            return (concreteContribution + steelContribution) / referenceElastic;
        }

        /// <summary>
        /// Inertia per unit length of overlapping piles. When spacing is within 1% of the diameter,
        /// including zero, it is that of a continuous strip of thickness D, D³/12. Otherwise each
        /// circle loses two overlap segments and the remainder is divided by half the spacing.
        /// </summary>
        private static PhysicalMomentOfInertiaPerUnit
            GetUnitInertiaForConcreteSecant(GeneralSection wallSection)
        {
            double diameter;
            if (wallSection.ConcreteDiameter == null ||
                !wallSection.ConcreteDiameter.Value.HasValue)
            {
                diameter = 0.0;
            }
            else
            {
                diameter =
                    wallSection.ConcreteDiameter.Value.Value;
            }

            double spacing;
            if (wallSection.ConcreteSpacing == null ||
                !wallSection.ConcreteSpacing.Value.HasValue)
            {
                spacing = 0.0;
            }
            else
            {
                spacing =
                    wallSection.ConcreteSpacing.Value.Value;
            }

            var circleInertia = Math.PI * Math.Pow(diameter,
                                    4.0) /
                                64.0;
            var unitInertia = Math.Pow(diameter,
                                  3.0) /
                              12.0;
            if (spacing / diameter > 0.01)
            {
                var radius = diameter /
                             2.0;
                var halfSpacing = 0.5 *
                                  spacing;
                // Segment height is overlap = (D − s/2)/2, clamped at 0, and angle is the
                // half-angle it subtends, acos((r − overlap)/r). Example: D = 1, s = 1.6 gives
                // overlap 0.1 and angle = acos(0.8) ≈ 0.6435 rad.
                var overlap =
                    Math.Max(0.0,
                        (diameter - halfSpacing) /
                        2.0);
                var angle =
                    Math.Acos((radius - overlap) /
                              radius);
                var sinAngle =
                    Math.Sin(angle);
                var sinDoubleAngle =
                    Math.Sin(2.0 *
                             angle);
                // Second moment of each removed segment of half-angle angle: r⁴·(¼(α − sin2α/2) −
                // sin2α·sin²α/12).
                var segmentInertia =
                    Math.Pow(radius,
                        4.0) * (0.25 *
                                (angle -
                                 sinDoubleAngle *
                                 0.5) -
                                sinDoubleAngle *
                                sinAngle *
                                sinAngle /
                                12.0);
                unitInertia = (circleInertia -
                               2.0 *
                               segmentInertia) / halfSpacing;
            }

            return new
                PhysicalMomentOfInertiaPerUnit(unitInertia);
        }

        /// <summary>
        /// Sheet-pile inertia per unit width: CombiWallInertia for a CombinedWallSection (0 when it
        /// has no value), otherwise the profile's Ix, which must have a value. A reducing factor
        /// with a nonzero value scales it; zero or no value leaves it unchanged. No profile gives
        /// 0.
        /// </summary>
        private static PhysicalMomentOfInertiaPerUnit
            GetUnitInertiaForSheetPile(GeneralSection wallSection)
        {
            var result =
                new PhysicalMomentOfInertiaPerUnit(0.0);
            var sheetPileProfile = wallSection.SheetPileProfile;
            if (sheetPileProfile != null)
            {
                var inertia = 0.0;
                if (wallSection is CombinedWallSection)
                {
                    if (wallSection.SheetPileProfile.CombiWallInertia !=
                        null)
                    {
                        if (wallSection.SheetPileProfile.CombiWallInertia.Value
                            .HasValue)
                        {
                            inertia = sheetPileProfile.CombiWallInertia
                                .Value.Value;
                        }
                    }
                }
                else
                {
                    inertia = sheetPileProfile.Ix.Value.Value;
                }

                if (wallSection.ReducingFactorForStiffness.Value.HasValue)
                {
                    if (wallSection.ReducingFactorForStiffness.Value.Value != 0.0)
                    {
                        inertia *=
                            wallSection.ReducingFactorForStiffness.Value.Value;
                    }
                }

                // Profile values are already per unit width; with width fixed at 1.0 the division
                // leaves them unchanged.
                var width = 1.0;
                result = width != 0.0 ? new PhysicalMomentOfInertiaPerUnit(inertia / width) : new PhysicalMomentOfInertiaPerUnit(0.0);
            }

            return result;
        }

        /// <summary>
        /// Solid panel of thickness t: t³/12 per unit length. Example: t = 0.8 gives 0.512/12 ≈
        /// 0.0427. A missing thickness gives 0.
        /// </summary>
        private static PhysicalMomentOfInertiaPerUnit
            GetUnitInertiaForConcreteSolid(GeneralSection wallSection)
        {
            double thickness;
            if (wallSection.ConcreteThickness == null ||
                !wallSection.ConcreteThickness.Value.HasValue)
            {
                thickness = 0.0;
            }
            else
            {
                thickness =
                    wallSection.ConcreteThickness.Value.Value;
            }

            return new
                PhysicalMomentOfInertiaPerUnit(Math.Pow(thickness,
                    3.0) / 12.0);
        }

        /// <summary>
        /// Separate piles: πD⁴/64 (0.015625 = 1/64) divided by spacing, with no overlap correction.
        /// A missing or zero spacing gives 0.
        /// </summary>
        private static PhysicalMomentOfInertiaPerUnit
            GetUnitInertiaForConcreteTangent(GeneralSection wallSection)
        {
            double diameter;
            if (wallSection.ConcreteDiameter == null ||
                !wallSection.ConcreteDiameter.Value.HasValue)
            {
                diameter = 0.0;
            }
            else
            {
                diameter =
                    wallSection.ConcreteDiameter.Value.Value;
            }

            var circleInertia = Math.PI *
                                Math.Pow(diameter,
                                    4.0) * 0.015625;
            double spacing;
            if (wallSection.ConcreteSpacing == null ||
                !wallSection.ConcreteSpacing.Value.HasValue)
            {
                spacing = 0.0;
            }
            else
            {
                spacing =
                    wallSection.ConcreteSpacing.Value.Value;
            }

            return spacing != 0.0
                ? new PhysicalMomentOfInertiaPerUnit(Math.Max(0.0,
                    circleInertia / spacing))
                : new
                    PhysicalMomentOfInertiaPerUnit(0.0);
        }

        /// <summary>
        /// Steel profile inertia per unit length: the section's Ix, which must have a value,
        /// divided by the steel spacing. A zero or missing spacing gives 0, and no section gives 0.
        /// </summary>
        private static PhysicalMomentOfInertiaPerUnit
            GetUnitInertiaForSteelProfile(GeneralSection wallSection)
        {
            var result =
                new PhysicalMomentOfInertiaPerUnit(0.0);
            var steelSection = wallSection.SteelSection;
            if (steelSection != null)
            {
                var inertia = steelSection.Ix.Value.Value;
                double spacing;
                if (wallSection.SteelSpacing == null ||
                    !wallSection.SteelSpacing.Value.HasValue)
                {
                    spacing = 0.0;
                }
                else
                {
                    spacing =
                        wallSection.SteelSpacing.Value.Value;
                }

                // An I profile counts the section twice per spacing, for both inertia and area. The
                // other profile types count it once.
                if (wallSection.SteelSectionType ==
                    SteelSectionTypeEnum.I)
                {
                    inertia *= 2.0;
                }

                result = spacing != 0.0
                    ? new PhysicalMomentOfInertiaPerUnit(Math.Max(0.0,
                        inertia / spacing))
                    : new PhysicalMomentOfInertiaPerUnit(0.0);
            }

            return result;
        }

        /// <summary>
        /// Pipe ring inertia per unit length: π(Do⁴ − Di⁴)/64 with Di = Do − 2t, divided by the
        /// steel spacing. Example: Do = 0.5, t = 0.01 gives Di = 0.48. A missing or zero spacing
        /// gives 0.
        /// </summary>
        private static PhysicalMomentOfInertiaPerUnit
            GetUnitInertiaForSteelPipe(GeneralSection wallSection)
        {
            double outerDiameter;
            if (wallSection.SteelODiameter == null ||
                !wallSection.SteelODiameter.Value.HasValue)
            {
                outerDiameter = 0.0;
            }
            else
            {
                outerDiameter =
                    wallSection.SteelODiameter.Value.Value;
            }

            double thickness;
            if (wallSection.SteelOThickness == null ||
                !wallSection.SteelOThickness.Value.HasValue)
            {
                thickness = 0.0;
            }
            else
            {
                thickness =
                    wallSection.SteelOThickness.Value.Value;
            }

            var innerDiameter = outerDiameter - 2.0 * thickness;
            var pipeInertia = Math.PI * (Math.Pow(outerDiameter,
                                  4.0) -
                              Math.Pow(innerDiameter,
                                  4.0)) * 0.015625;
            double spacing;
            if (wallSection.SteelSpacing == null ||
                !wallSection.SteelSpacing.Value.HasValue)
            {
                spacing = 0.0;
            }
            else
            {
                spacing =
                    wallSection.SteelSpacing.Value.Value;
            }

            return spacing != 0.0
                ? new PhysicalMomentOfInertiaPerUnit(Math.Max(0.0,
                    pipeInertia / spacing))
                : new
                    PhysicalMomentOfInertiaPerUnit(0.0);
        }

        /// <summary>
        /// Inertia of the pipe's inner core only, πDi⁴/64 over spacing; CalculateEquivalentMeasure
        /// uses it for BAR sections when the concrete effectiveness is negative.
        /// </summary>
        private static PhysicalMomentOfInertiaPerUnit
            GetUnitInternalInertiaForSteelPipe(GeneralSection wallSection)
        {
            double outerDiameter;
            if (wallSection.SteelODiameter == null ||
                !wallSection.SteelODiameter.Value.HasValue)
            {
                outerDiameter = 0.0;
            }
            else
            {
                outerDiameter =
                    wallSection.SteelODiameter.Value.Value;
            }

            double thickness;
            if (wallSection.SteelOThickness == null ||
                !wallSection.SteelOThickness.Value.HasValue)
            {
                thickness = 0.0;
            }
            else
            {
                thickness =
                    wallSection.SteelOThickness.Value.Value;
            }

            var innerDiameter = outerDiameter -
                                2.0 * thickness;
            var innerInertia = Math.PI *
                               Math.Pow(innerDiameter,
                                   4.0) * 0.015625;
            double spacing;
            if (wallSection.SteelSpacing == null ||
                !wallSection.SteelSpacing.Value.HasValue)
            {
                spacing = 0.0;
            }
            else
            {
                spacing =
                    wallSection.SteelSpacing.Value.Value;
            }

            return spacing != 0.0
                ? new PhysicalMomentOfInertiaPerUnit(Math.Max(0.0,
                    innerInertia / spacing))
                : new
                    PhysicalMomentOfInertiaPerUnit(0.0);
        }

        /// <summary>
        /// Area per unit length of overlapping piles, in the same way as
        /// GetUnitInertiaForConcreteSecant: each circle minus two segments, divided by half the
        /// spacing. Example: D = 1, s = 1.6 gives angle ≈ 0.6435, segment 0.25·(0.6435 − 0.48) ≈
        /// 0.0409, and (0.7854 − 0.0818)/0.8 ≈ 0.880.
        /// </summary>
        private static PhysicalAreaPerUnit
            GetUnitAreaForConcreteSecant(GeneralSection wallSection)
        {
            double diameter;
            if (wallSection.ConcreteDiameter == null ||
                !wallSection.ConcreteDiameter.Value.HasValue)
            {
                diameter = 0.0;
            }
            else
            {
                diameter =
                    wallSection.ConcreteDiameter.Value.Value;
            }

            double spacing;
            if (wallSection.ConcreteSpacing == null ||
                !wallSection.ConcreteSpacing.Value.HasValue)
            {
                spacing = 0.0;
            }
            else
            {
                spacing =
                    wallSection.ConcreteSpacing.Value.Value;
            }

            var circleArea = Math.PI *
                             (Math.Pow(diameter, 2.0) *
                              0.25);
            // Spacing within 1% of the diameter, including zero, is treated as a continuous strip
            // whose area per unit length equals the diameter.
            var unitArea = diameter;
            if (spacing / diameter > 0.01)
            {
                var radius = diameter /
                             2.0;
                var halfSpacing = 0.5 *
                                  spacing;
                var overlap =
                    Math.Max(0.0,
                        (diameter - halfSpacing) /
                        2.0);
                var angle =
                    Math.Acos((radius - overlap) /
                              radius);
                var segmentArea =
                    radius *
                    radius *
                    (angle -
                     Math.Sin(2.0 *
                              angle) *
                     0.5);
                unitArea = (circleArea -
                            2.0 *
                            segmentArea) / halfSpacing;
            }

            return new
                PhysicalAreaPerUnit(unitArea);
        }

        /// <summary>
        /// Sheet-pile area per unit width: CombiWallArea for a CombinedWallSection (0 when it has
        /// no value), otherwise the profile's A, which must have a value; negatives are clamped to
        /// 0. No reducing factor is applied to area.
        /// </summary>
        private static PhysicalAreaPerUnit
            GetUnitAreaForSheetPile(GeneralSection wallSection)
        {
            var result =
                new PhysicalAreaPerUnit(0.0);
            var sheetPileProfile = wallSection.SheetPileProfile;
            if (sheetPileProfile != null)
            {
                var area = 0.0;
                if (wallSection is CombinedWallSection)
                {
                    if (sheetPileProfile.CombiWallArea !=
                        null)
                    {
                        if (sheetPileProfile.CombiWallArea.Value.HasValue)
                        {
                            area = sheetPileProfile.CombiWallArea.Value.Value;
                        }
                    }
                }
                else
                {
                    area = sheetPileProfile.A.Value.Value;
                }

                var width = 1.0;
                result = width != 0.0 ? new PhysicalAreaPerUnit(Math.Max(0.0, area / width)) : new PhysicalAreaPerUnit(0.0);
            }

            return result;
        }

        /// <summary>
        /// A solid panel's area per unit length equals its thickness; a missing thickness gives 0.
        /// </summary>
        private static PhysicalAreaPerUnit
            GetUnitAreaForConcreteSolid(GeneralSection wallSection)
        {
            double thickness;
            if (wallSection.ConcreteThickness == null ||
                !wallSection.ConcreteThickness.Value.HasValue)
            {
                thickness = 0.0;
            }
            else
            {
                thickness =
                    wallSection.ConcreteThickness.Value.Value;
            }

            return new
                PhysicalAreaPerUnit(thickness);
        }

        /// <summary>
        /// Separate piles: πD²/4 divided by spacing, or 0 when the spacing is zero or missing.
        /// </summary>
        private static PhysicalAreaPerUnit
            GetUnitAreaForConcreteTangent(GeneralSection wallSection)
        {
            double diameter;
            if (wallSection.ConcreteDiameter == null ||
                !wallSection.ConcreteDiameter.Value.HasValue)
            {
                diameter = 0.0;
            }
            else
            {
                diameter =
                    wallSection.ConcreteDiameter.Value.Value;
            }

            double spacing;
            if (wallSection.ConcreteSpacing == null ||
                !wallSection.ConcreteSpacing.Value.HasValue)
            {
                spacing = 0.0;
            }
            else
            {
                spacing =
                    wallSection.ConcreteSpacing.Value.Value;
            }

            var circleArea = Math.PI *
                             (Math.Pow(diameter, 2.0) *
                              0.25);
            return spacing != 0.0
                ? new
                    PhysicalAreaPerUnit(Math.Max(0.0,
                        circleArea /
                        spacing))
                : new PhysicalAreaPerUnit(0.0);
        }

        /// <summary>
        /// T-shaped panel: flange area tSpacing × frontThickness plus web area webLength ×
        /// webThickness, divided by tSpacing. Example: tSpacing 2.5, flange 0.4, web 1.0 × 0.4
        /// gives (1.0 + 0.4)/2.5 = 0.56.
        /// </summary>
        private static PhysicalAreaPerUnit
            GetUnitAreaForConcreteTshape(GeneralSection wallSection)
        {
            double tSpacing;
            if (wallSection.ConcreteTSpacing == null ||
                !wallSection.ConcreteTSpacing.Value.HasValue)
            {
                tSpacing = 0.0;
            }
            else
            {
                tSpacing =
                    wallSection.ConcreteTSpacing.Value.Value;
            }

            double frontThickness;
            if (wallSection.ConcreteFrontThickness == null ||
                !wallSection.ConcreteFrontThickness.Value.HasValue)
            {
                frontThickness = 0.0;
            }
            else
            {
                frontThickness =
                    wallSection.ConcreteFrontThickness.Value.Value;
            }

            double webLength;
            if (wallSection.ConcreteWebLength == null ||
                !wallSection.ConcreteWebLength.Value.HasValue)
            {
                webLength = 0.0;
            }
            else
            {
                webLength =
                    wallSection.ConcreteWebLength.Value.Value;
            }

            double webThickness;
            if (wallSection.ConcreteWebThickness == null ||
                !wallSection.ConcreteWebThickness.Value.HasValue)
            {
                webThickness = 0.0;
            }
            else
            {
                webThickness =
                    wallSection.ConcreteWebThickness.Value.Value;
            }

            var area = tSpacing * frontThickness +
                       webLength * webThickness;
            return tSpacing != 0.0
                ? new PhysicalAreaPerUnit(Math.Max(0.0,
                    area / tSpacing))
                : new
                    PhysicalAreaPerUnit(0.0);
        }

        /// <summary>
        /// T-shaped panel inertia about the combined centroid by the parallel-axis rule, divided by
        /// tSpacing. Positions are measured from the free end of the web: the web spans 0 to
        /// webLength and the flange sits beyond it. Example with tSpacing 2.5, flange 0.4, web 1.0
        /// × 0.4: centroid 1.0, inertia 0.0133 + 0.04 + 0.0333 + 0.1 ≈ 0.187, per unit length ≈
        /// 0.0747.
        /// </summary>
        private static PhysicalMomentOfInertiaPerUnit
            GetUnitInertiaForConcreteTshape(GeneralSection wallSection)
        {
            double tSpacing;
            if (wallSection.ConcreteTSpacing == null ||
                !wallSection.ConcreteTSpacing.Value.HasValue)
            {
                tSpacing = 0.0;
            }
            else
            {
                tSpacing =
                    wallSection.ConcreteTSpacing.Value.Value;
            }

            double frontThickness;
            if (wallSection.ConcreteFrontThickness == null ||
                !wallSection.ConcreteFrontThickness.Value.HasValue)
            {
                frontThickness = 0.0;
            }
            else
            {
                frontThickness =
                    wallSection.ConcreteFrontThickness.Value.Value;
            }

            double webLength;
            if (wallSection.ConcreteWebLength == null ||
                !wallSection.ConcreteWebLength.Value.HasValue)
            {
                webLength = 0.0;
            }
            else
            {
                webLength =
                    wallSection.ConcreteWebLength.Value.Value;
            }

            double webThickness;
            if (wallSection.ConcreteWebThickness == null ||
                !wallSection.ConcreteWebThickness.Value.HasValue)
            {
                webThickness = 0.0;
            }
            else
            {
                webThickness =
                    wallSection.ConcreteWebThickness.Value.Value;
            }

            var frontArea = tSpacing * frontThickness;
            var webArea = webLength * webThickness;
            var totalArea = frontArea + webArea;
            var inertia = 0.0;
            // With no area the centroid division is skipped, so an empty T keeps inertia 0 instead
            // of dividing by zero.
            if (totalArea > 0.0)
            {
                // The centroid is the area-weighted mean of the flange centre at webLength +
                // front/2 and the web centre at webLength/2.
                var centroid = frontArea *
                               (webLength + 0.5 * frontThickness);
                centroid += webArea * webLength *
                            0.5;
                centroid /= totalArea;
                inertia =
                    frontArea * frontThickness * frontThickness /
                    12.0;
                inertia +=
                    frontArea *
                    Math.Pow(webLength +
                             0.5 * frontThickness -
                             centroid,
                        2.0);
                inertia +=
                    webArea * webLength * webLength /
                    12.0;
                inertia +=
                    webArea *
                    Math.Pow(webLength *
                             0.5 -
                             centroid,
                        2.0);
            }

            return tSpacing != 0.0
                ? new PhysicalMomentOfInertiaPerUnit(Math.Max(0.0,
                    inertia / tSpacing))
                : new
                    PhysicalMomentOfInertiaPerUnit(0.0);
        }

        private static PhysicalAreaPerUnit
            GetUnitAreaForSteelProfile(GeneralSection wallSection)
        {
            var result =
                new PhysicalAreaPerUnit(0.0);
            var steelSection = wallSection.SteelSection;
            if (steelSection != null)
            {
                var area = steelSection.A.Value.Value;
                double spacing;
                if (wallSection.SteelSpacing == null ||
                    !wallSection.SteelSpacing.Value.HasValue)
                {
                    spacing = 0.0;
                }
                else
                {
                    spacing =
                        wallSection.SteelSpacing.Value.Value;
                }

                if (wallSection.SteelSectionType ==
                    SteelSectionTypeEnum.I)
                {
                    area *= 2.0;
                }

                result = spacing != 0.0
                    ? new PhysicalAreaPerUnit(Math.Max(0.0,
                        area / spacing))
                    : new PhysicalAreaPerUnit(0.0);
            }

            return result;
        }

        /// <summary>
        /// Pipe ring area π(Do² − Di²)/4 with Di = Do − 2t, divided by the steel spacing. Example:
        /// Do = 0.5, t = 0.01 gives π(0.25 − 0.2304)/4 ≈ 0.0154 before the spacing.
        /// </summary>
        private static PhysicalAreaPerUnit
            GetUnitAreaForSteelPipe(GeneralSection wallSection)
        {
            double outerDiameter;
            if (wallSection.SteelODiameter == null ||
                !wallSection.SteelODiameter.Value.HasValue)
            {
                outerDiameter = 0.0;
            }
            else
            {
                outerDiameter =
                    wallSection.SteelODiameter.Value.Value;
            }

            double thickness;
            if (wallSection.SteelOThickness == null ||
                !wallSection.SteelOThickness.Value.HasValue)
            {
                thickness = 0.0;
            }
            else
            {
                thickness =
                    wallSection.SteelOThickness.Value.Value;
            }

            var innerDiameter = outerDiameter - 2.0 * thickness;
            var pipeArea = Math.PI *
                           (Math.Pow(outerDiameter, 2.0) -
                            Math.Pow(innerDiameter, 2.0)) *
                           0.25;
            double spacing;
            if (wallSection.SteelSpacing == null ||
                !wallSection.SteelSpacing.Value.HasValue)
            {
                spacing = 0.0;
            }
            else
            {
                spacing =
                    wallSection.SteelSpacing.Value.Value;
            }

            return spacing != 0.0
                ? new PhysicalAreaPerUnit(Math.Max(0.0,
                    pipeArea / spacing))
                : new
                    PhysicalAreaPerUnit(0.0);
        }

        /// <summary>
        /// Inner core area πDi²/4 over spacing, the BAR core measure used when the concrete
        /// effectiveness is negative.
        /// </summary>
        private static PhysicalAreaPerUnit
            GetUnitInternalAreaForSteelPipe(GeneralSection wallSection)
        {
            double outerDiameter;
            if (wallSection.SteelODiameter == null ||
                !wallSection.SteelODiameter.Value.HasValue)
            {
                outerDiameter = 0.0;
            }
            else
            {
                outerDiameter =
                    wallSection.SteelODiameter.Value.Value;
            }

            double thickness;
            if (wallSection.SteelOThickness == null ||
                !wallSection.SteelOThickness.Value.HasValue)
            {
                thickness = 0.0;
            }
            else
            {
                thickness =
                    wallSection.SteelOThickness.Value.Value;
            }

            var innerDiameter = outerDiameter -
                                2.0 * thickness;
            var innerArea = Math.PI *
                            Math.Pow(innerDiameter, 2.0) *
                            0.25;
            double spacing;
            if (wallSection.SteelSpacing == null ||
                !wallSection.SteelSpacing.Value.HasValue)
            {
                spacing = 0.0;
            }
            else
            {
                spacing =
                    wallSection.SteelSpacing.Value.Value;
            }

            return spacing != 0.0
                ? new PhysicalAreaPerUnit(Math.Max(0.0,
                    innerArea / spacing))
                : new
                    PhysicalAreaPerUnit(0.0);
        }

        /// <summary>
        /// Free length of a tieback. The first term is the distance along the anchor, from its head
        /// at depth tiebackDepth, to a line through the wall base inclined by wedgeAngle from
        /// vertical: (H − d)·tanW/(tanW·sinA + cosA). The second term adds delta × H / cos(W − A).
        /// Example: H = 10, d = 2, φ = 30°, angle 20°, delta 0.15 gives 8·0.577/1.137 ≈ 4.06 plus
        /// 1.5/0.985 ≈ 1.52, about 5.59.
        /// </summary>
        public static double CalculateTiebackFreeLength(TieBack tieBack,
            double wallTopQuota,
            double wallBottomQuota,
            double delta,
            double minPhi)
        {
            var wallHeight = wallTopQuota -
                             wallBottomQuota;
            var tiebackDepth =
                Math.Abs(wallTopQuota -
                         tieBack.Z.Value.Value);
            var phiRad = minPhi *
                         (Math.PI / 180.0);
            // wedgeAngle is 45° − φ/2 in radians; minPhi arrives in degrees. Example: φ = 30°
            // gives 30°.
            var wedgeAngle =
                Math.PI / 4.0 -
                phiRad * 0.5;
            var angle = tieBack.Angle.Value.Value;
            // Folding angles above 90° to 180° − angle keeps the anchor angle between 0° and 90°,
            // so anchors pointing either way get the same geometry.
            if (angle > 90.0)
            {
                angle = 180.0 - angle;
            }

            var angleRad = angle *
                           (Math.PI / 180.0);
            var tanWedge = Math.Tan(wedgeAngle);
            return (wallHeight - tiebackDepth) * tanWedge /
                   (tanWedge * Math.Sin(angleRad) +
                    Math.Cos(angleRad)) + delta * wallHeight /
                Math.Cos(wedgeAngle - angleRad);
        }

        /// <summary>
        /// At-rest coefficient K0 = K0nc · OCR^nocr. A missing K0nc gives 0; a missing exponent
        /// gives OCR⁰ = 1, which leaves K0nc. Example: K0nc 0.5, OCR 4, nocr 0.5 gives 1.0.
        /// </summary>
        public static double CalculateKoForSoilLayer(SoilLayer soilLayer)
        {
            double k0nc;
            if (soilLayer.Soil.InitialStressK0nc == null ||
                !soilLayer.Soil.InitialStressK0nc.Value.HasValue)
            {
                k0nc = 0.0;
            }
            else
            {
                k0nc = soilLayer.Soil.InitialStressK0nc.Value.Value;
            }

            double nocr;
            if (soilLayer.Soil.InitialStressNocr == null ||
                !soilLayer.Soil.InitialStressNocr.Value.HasValue)
            {
                nocr = 0.0;
            }
            else
            {
                nocr = soilLayer.Soil.InitialStressNocr.Value
                    .Value;
            }

            var ocr = soilLayer.Ocr;
            return k0nc *
                   Math.Pow(ocr,
                       nocr);
        }

        /// <summary>
        /// Tells whether a surface surcharge lies on the resistance side of the section's enabled
        /// walls, using each wall's X and the sign of its ExitCosine. The strip must lie strictly
        /// on one side of a wall's X; touching it does not count. Every check only sets the flag to
        /// true, so once one matches the result stays true.
        /// </summary>
        public static bool CheckIfSurfaceSurchargeIsOnResistanceSide(SurfaceSurcharge
            surfaceSurcharge,
            DesignSection designSection)
        {
            var resistanceSide = false;
            // Only the left wall enabled: a positive ExitCosine puts the resistance side at larger
            // X and needs the surcharge's smaller end beyond the wall; zero or negative puts it at
            // smaller X and needs the larger end before the wall.
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                if (designSection.WallRight == null || !designSection.WallRight.IsEnabled)
                {
                    if (designSection.WallLeft.ExitCosine.Value
                            .Value >
                        0.0)
                    {
                        if (Math.Min(surfaceSurcharge.StartX.Value.Value,
                                surfaceSurcharge.EndX.Value
                                    .Value) >
                            designSection.WallLeft.X.Value.Value)
                        {
                            resistanceSide = true;
                        }
                    }
                    else if (Math.Max(surfaceSurcharge.StartX.Value.Value,
                                 surfaceSurcharge.EndX.Value
                                     .Value) <
                             designSection.WallLeft.X.Value
                                 .Value)
                    {
                        resistanceSide =
                            true;
                    }
                }
            }

            // The same test for a right wall that is enabled alone.
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                if (designSection.WallLeft == null || !designSection.WallLeft.IsEnabled)
                {
                    if (designSection.WallRight.ExitCosine.Value
                            .Value >
                        0.0)
                    {
                        if (Math.Min(surfaceSurcharge.StartX.Value.Value,
                                surfaceSurcharge.EndX.Value
                                    .Value) >
                            designSection.WallRight.X.Value.Value)
                        {
                            resistanceSide = true;
                        }
                    }
                    else if (Math.Max(surfaceSurcharge.StartX.Value.Value,
                                 surfaceSurcharge.EndX.Value
                                     .Value) <
                             designSection.WallRight.X.Value
                                 .Value)
                    {
                        resistanceSide =
                            true;
                    }
                }
            }

            // Both walls enabled: each sign pair of the two ExitCosine values selects its own
            // zones. An ExitCosine of exactly 0 on either wall matches none of the four blocks, so
            // the result stays false.
            if (designSection.WallLeft != null && designSection.WallRight != null && designSection.WallLeft.IsEnabled && designSection.WallRight.IsEnabled)
            {
                // Left positive and right positive: beyond the right wall, or strictly between the
                // walls.
                if (designSection.WallLeft.ExitCosine.Value
                        .Value >
                    0.0)
                {
                    if (designSection.WallRight.ExitCosine.Value
                            .Value >
                        0.0)
                    {
                        if (surfaceSurcharge.StartX.Value.Value >
                            designSection.WallRight.X.Value.Value)
                        {
                            if (surfaceSurcharge.EndX.Value.Value >
                                designSection.WallRight
                                    .X.Value.Value)
                            {
                                resistanceSide =
                                    true;
                            }
                        }

                        if (surfaceSurcharge.StartX.Value.Value >
                            designSection.WallLeft.X.Value.Value)
                        {
                            if (surfaceSurcharge.EndX.Value.Value >
                                designSection.WallLeft
                                    .X.Value.Value)
                            {
                                if (surfaceSurcharge.StartX.Value.Value <
                                    designSection.WallRight
                                        .X.Value.Value)
                                {
                                    if (surfaceSurcharge.EndX.Value.Value <
                                        designSection.WallRight
                                            .X.Value.Value)
                                    {
                                        resistanceSide =
                                            true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Left positive and right negative: strictly between the walls only.
                if (designSection.WallLeft.ExitCosine.Value
                        .Value >
                    0.0)
                {
                    if (designSection.WallRight.ExitCosine.Value
                            .Value <
                        0.0)
                    {
                        if (surfaceSurcharge.StartX.Value.Value >
                            designSection.WallLeft.X.Value.Value)
                        {
                            if (surfaceSurcharge.EndX.Value.Value >
                                designSection.WallLeft
                                    .X.Value.Value)
                            {
                                if (surfaceSurcharge.StartX.Value.Value <
                                    designSection.WallRight
                                        .X.Value.Value)
                                {
                                    if (surfaceSurcharge.EndX.Value.Value <
                                        designSection.WallRight
                                            .X.Value.Value)
                                    {
                                        resistanceSide =
                                            true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Left negative and right positive: beyond the right wall or before the left wall;
                // the space between does not count.
                if (designSection.WallLeft.ExitCosine.Value
                        .Value <
                    0.0)
                {
                    if (designSection.WallRight.ExitCosine.Value
                            .Value >
                        0.0)
                    {
                        if (surfaceSurcharge.StartX.Value.Value >
                            designSection.WallRight.X.Value.Value)
                        {
                            if (surfaceSurcharge.EndX.Value.Value >
                                designSection.WallRight
                                    .X.Value.Value)
                            {
                                resistanceSide =
                                    true;
                            }
                        }

                        if (surfaceSurcharge.StartX.Value.Value <
                            designSection.WallLeft.X.Value.Value)
                        {
                            if (surfaceSurcharge.EndX.Value.Value <
                                designSection.WallLeft
                                    .X.Value.Value)
                            {
                                resistanceSide =
                                    true;
                            }
                        }
                    }
                }

                // Left negative and right negative: before the left wall, or strictly between the
                // walls.
                if (designSection.WallLeft.ExitCosine.Value
                        .Value <
                    0.0)
                {
                    if (designSection.WallRight.ExitCosine.Value
                            .Value <
                        0.0)
                    {
                        if (surfaceSurcharge.StartX.Value.Value <
                            designSection.WallLeft.X.Value.Value)
                        {
                            if (surfaceSurcharge.EndX.Value.Value <
                                designSection.WallLeft
                                    .X.Value.Value)
                            {
                                resistanceSide =
                                    true;
                            }
                        }

                        if (surfaceSurcharge.StartX.Value.Value >
                            designSection.WallLeft.X.Value.Value)
                        {
                            if (surfaceSurcharge.EndX.Value.Value >
                                designSection.WallLeft
                                    .X.Value.Value)
                            {
                                if (surfaceSurcharge.StartX.Value.Value <
                                    designSection.WallRight
                                        .X.Value.Value)
                                {
                                    if (surfaceSurcharge.EndX.Value.Value <
                                        designSection.WallRight
                                            .X.Value.Value)
                                    {
                                        resistanceSide =
                                            true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return resistanceSide;
        }

        /// <summary>
        /// Length of the vector (x, y), sqrt(x² + y²). Example: (3, 4) gives 5.
        /// </summary>
        public static double Pythagoras(double x,
            double y)
        {
            return Math.Sqrt(Math.Pow(x,
                    2.0) +
                Math.Pow(y,
                    2.0));
        }

        /// <summary>
        /// False when either quantity is null or has no value; otherwise the double overload
        /// compares them within Tolerance.
        /// </summary>
        public static bool AreNumberSimilar(PhysicalBase num1,
            PhysicalBase num2)
        {
            if (num1 != null && num2 != null)
            {
                if (num1.Value.HasValue)
                {
                    if (num2.Value.HasValue)
                    {
                        return AreNumberSimilar(num1.Value.Value,
                            num2.Value.Value);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Both coordinates must match within the current Tolerance; no combined distance is
        /// computed, so the test is a square box rather than a circle.
        /// </summary>
        public static bool ArePointsSimilar(PointXZ p1,
            PointXZ p2)
        {
            return AreNumberSimilar(p1.X,
                       p2.X) &&
                AreNumberSimilar(p1.Z,
                    p2.Z);
        }

        /// <summary>
        /// Strict comparison against Tolerance, which SetTolerance scales to the current unit
        /// system. Example with the meter value 0.0005: 1.0 and 1.0004 match, 1.0 and 1.001 do not.
        /// </summary>
        public static bool AreNumberSimilar(double num1,
            double num2)
        {
            return Math.Abs(num1 -
                    num2) <
                Tolerance;
        }

        /// <summary>
        /// Bilinear shape functions of a four-node quadrilateral in natural coordinates r, s in
        /// [−1, 1]: corner 1 is (1, 1), 2 is (−1, 1), 3 is (−1, −1), 4 is (1, −1). Each function is
        /// 1 at its own corner and 0 at the others, the four sum to 1, and at the centre each gives
        /// 0.25. Any other corner number returns 0.
        /// </summary>
        public static double CalculateShapeFunctionH(double r,
            double s,
            int corner)
        {
            switch (corner)
            {
                case 1:
                    return 0.25 *
                        (1.0 + r) *
                        (1.0 + s);
                case 2:
                    return 0.25 *
                        (1.0 - r) *
                        (1.0 + s);
                case 3:
                    return 0.25 *
                        (1.0 - r) *
                        (1.0 - s);
                case 4:
                    return 0.25 *
                        (1.0 + r) *
                        (1.0 - s);
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Gives the bond start and end by moving back from the tieback head along the anchor
        /// direction: FreeLength for the start, FreeLength + BondLength for the end, with the angle
        /// in degrees. Because the offsets are subtracted, a positive angle points toward smaller X
        /// and Z. Example: head (0, 0), angle 30°, free 5, bond 4 gives start (−4.33, −2.5) and end
        /// (−7.79, −4.5).
        /// </summary>
        public static Tuple<PointXZ, PointXZ> GetStartAndEndTiebackBondPoints(TieBack
            tieback)
        {
            var bondStart = new
                PointXZ(tieback.X.Value.Value - tieback.FreeLength.Value
                    .Value *
                Math.Cos(tieback.Angle.Value.Value / 180.0 *
                         Math.PI),
                tieback.Z.Value.Value - tieback.FreeLength.Value
                    .Value *
                Math.Sin(tieback.Angle.Value.Value / 180.0 *
                         Math.PI));
            var bondEnd = new
                PointXZ(tieback.X.Value.Value -
                        (tieback.FreeLength.Value.Value +
                         tieback.BondLength.Value.Value) *
                        Math.Cos(tieback.Angle.Value
                                     .Value /
                                 180.0 *
                                 Math.PI),
                tieback.Z.Value.Value -
                (tieback.FreeLength.Value.Value +
                 tieback.BondLength.Value.Value) *
                Math.Sin(tieback.Angle.Value.Value /
                         180.0 *
                         Math.PI));
            return new
                Tuple<PointXZ, PointXZ>(bondStart,
                    bondEnd);
        }

        /// <summary>
        /// Turns n intersection points into n − 1 consecutive segments, each tagged with the soil
        /// layer stored with its first point; fewer than two points give an empty list. Only
        /// intersectionList is read.
        /// </summary>
        public static List<Tuple<PointXZ, PointXZ, SoilLayer>>
            CreateListForBondLength(Stratigraphy stratigraphy,
                List<Tuple<PointXZ, SoilLayer>> intersectionList,
                PointXZ pStartBond,
                PointXZ pEndBond)
        {
            var segments =
                new
                    List<Tuple<PointXZ, PointXZ, SoilLayer>>();
            for (var index = 0;
                 index <
                 intersectionList.Count -
                 1;
                 ++index)
            {
                segments.Add(new
                    Tuple<PointXZ, PointXZ,
                        SoilLayer>(intersectionList[index].Item1,
                        intersectionList[index + 1].Item1,
                        intersectionList[index].Item2));
            }

            return segments;
        }

        /// <summary>
        /// Pull-out resistance as the sum over bond segments of π × drilling diameter × alpha ×
        /// skin friction × segment length, with alpha and skin friction from GetGroundProperties.
        /// Example: D = 0.15, alpha 1.2, qs 150, L = 4 gives ≈ 339.3. A segment whose layer yields
        /// (0, 0) adds nothing.
        /// </summary>
        public static
            PhysicalForce
            CalculateGeotechnicalResistance(DesignSection designSection,
                TieBack tieback,
                List<Tuple<PhysicalLength, SoilLayer>>
                    listBondSegment)
        {
            var resistance = 0.0;
            for (var index = 0;
                 index <
                 listBondSegment.Count;
                 ++index)
            {
                var groundProperties = GetGroundProperties(tieback,
                    listBondSegment[index]
                        .Item2);
                var segmentLength = listBondSegment[index]
                    .Item1.Value
                    .Value;
                var segmentResistance = Math.PI *
                    tieback.DrillingDiameter.Value
                        .Value *
                    groundProperties.Item1 *
                    groundProperties.Item2 *
                    segmentLength;
                resistance += segmentResistance;
            }

            return new
                PhysicalForce(resistance);
        }

        /// <summary>
        /// Returns (alpha, skin friction) for one bond segment. With CustomVerificationParameters
        /// the tieback's own pair is used when both exist; otherwise the soil's pair for the
        /// tieback's grouting method is used. Anything missing leaves (0, 0).
        /// </summary>
        public static Tuple<double, double>
            GetGroundProperties(TieBack tieback,
                SoilLayer soil)
        {
            var tuple =
                new Tuple<double, double>(0.0,
                    0.0);
            var groutingMethod = tieback.GroutingMethod;
            if (tieback.CustomVerificationParameters)
            {
                if (tieback.AlfaCoefficient != null &&
                    tieback.Qskin != null)
                {
                    tuple = new
                        Tuple<double, double>(tieback.AlfaCoefficient.Value
                                .Value,
                            tieback.Qskin.Value.Value);
                }
            }
            else
            {
                // Only the block matching the grouting method can fire, and it needs both soil
                // values; a method without data keeps (0, 0).
                if (groutingMethod ==
                    TieBack.TiebackGroutingMethodEnum.GRAVITY_GROUTING &&
                    soil.Soil.BondTiebackAlfaGravity != null &&
                    soil.Soil.BondTiebackQskinuGravity != null)
                {
                    tuple = new
                        Tuple<double, double>(soil.Soil.BondTiebackAlfaGravity.Value.Value,
                            soil.Soil.BondTiebackQskinuGravity.Value
                                .Value);
                }

                if (groutingMethod ==
                    TieBack.TiebackGroutingMethodEnum.IGU &&
                    soil.Soil.BondTiebackAlfaIGU != null &&
                    soil.Soil.BondTiebackQskinuIGU != null)
                {
                    tuple = new
                        Tuple<double, double>(soil.Soil.BondTiebackAlfaIGU.Value.Value,
                            soil.Soil.BondTiebackQskinuIGU.Value.Value);
                }

                if (groutingMethod ==
                    TieBack.TiebackGroutingMethodEnum.IRS &&
                    soil.Soil.BondTiebackAlfaIRS != null &&
                    soil.Soil.BondTiebackQskinuIRS != null)
                {
                    tuple = new
                        Tuple<double, double>(soil.Soil.BondTiebackAlfaIRS.Value.Value,
                            soil.Soil.BondTiebackQskinuIRS.Value.Value);
                }
            }

            return tuple;
        }

        /// <summary>
        /// Shear stiffness of the mortar joint between piles: contact length × shear modulus over
        /// spacing × effective distance, doubled for offset rows. Missing required values return
        /// null. Example, aligned rows: D = 1, distance 0.6, spacing 1.2 gives contact 0.8 and
        /// 0.8·G/0.72 ≈ 1.11·G.
        /// </summary>
        public static PhysicalUnitWeight
            CalculateShearStiffnessForPiles(CombinedWallSection section)
        {
            var unitWeight = new PhysicalUnitWeight();
            if (section.ShearModulusOfMortar == null ||
                !section.ShearModulusOfMortar.Value.HasValue)
            {
                return null;
            }

            if (section.LimitShearStrengthOfMortar == null ||
                !section.LimitShearStrengthOfMortar.Value.HasValue)
            {
                return null;
            }

            if (section.ConcreteDiameter == null ||
                !section.ConcreteDiameter.Value.HasValue)
            {
                return null;
            }

            if (section.ConcreteSpacing == null ||
                !section.ConcreteSpacing.Value.HasValue)
            {
                return null;
            }

            if (section.ShearModulusOfMortar == null ||
                !section.ShearModulusOfMortar.Value.HasValue)
            {
                return null;
            }

            var spacing = section.ConcreteSpacing
                .Value.Value;
            var distance = (double)section.ConcreteDistance;
            var diameter = section.ConcreteDiameter
                .Value.Value;
            var shearModulus = section
                .ShearModulusOfMortar.Value.Value;
            // Offset rows measure the centre distance diagonally: sqrt(distance² + (spacing/2)²).
            // Example: distance 0.6, spacing 1.6 gives 1.0.
            var effectiveDistance = section.Offsetted
                ? Math.Sqrt(Math.Pow(distance,
                                2.0) +
                            Math.Pow(spacing /
                                2.0, 2.0))
                : distance;
            var contactLength = 0.0;
            // sqrt(D² − e²) is the chord where two circles of diameter D with centres e apart
            // overlap; circles that only touch or are apart give 0.
            if (diameter > effectiveDistance)
            {
                contactLength = Math.Sqrt(diameter * diameter -
                                          effectiveDistance * effectiveDistance);
            }

            // A non-positive spacing × distance product gives 0 instead of dividing by it.
            if (spacing * effectiveDistance <= 0.0)
            {
                unitWeight.Value = 0.0;
            }
            else if (section.Offsetted)
            {
                unitWeight.Value = 2.0 * contactLength *
                                   shearModulus / (spacing *
                                    effectiveDistance);
            }
            else
            {
                unitWeight.Value = contactLength *
                                   shearModulus / (spacing *
                                    effectiveDistance);
            }

            return unitWeight;
        }

        /// <summary>
        /// Shear resistance of the mortar joint: contact length × limit shear strength over
        /// spacing, doubled for offset rows, with the same effective distance and contact chord as
        /// the stiffness method. Missing values return null.
        /// </summary>
        public static PhysicalPressure
            CalculateShearResistanceForPiles(CombinedWallSection
                section)
        {
            var physicalPressure = new PhysicalPressure();
            if (section.ShearModulusOfMortar == null ||
                !section.ShearModulusOfMortar.Value.HasValue)
            {
                return null;
            }

            if (section.LimitShearStrengthOfMortar == null ||
                !section.LimitShearStrengthOfMortar.Value.HasValue)
            {
                return null;
            }

            if (section.ConcreteDiameter == null ||
                !section.ConcreteDiameter.Value.HasValue)
            {
                return null;
            }

            if (section.ConcreteSpacing == null ||
                !section.ConcreteSpacing.Value.HasValue)
            {
                return null;
            }

            if (section.LimitShearStrengthOfMortar == null ||
                !section.LimitShearStrengthOfMortar.Value.HasValue)
            {
                return null;
            }

            var spacing = section.ConcreteSpacing
                .Value.Value;
            var distance = (double)section.ConcreteDistance;
            var diameter = section.ConcreteDiameter
                .Value.Value;
            var shearStrength = section
                .LimitShearStrengthOfMortar.Value.Value;
            var effectiveDistance = section.Offsetted
                ? Math.Sqrt(Math.Pow(distance,
                                2.0) +
                            Math.Pow(spacing /
                                2.0, 2.0))
                : distance;
            var contactLength = 0.0;
            if (diameter > effectiveDistance)
            {
                contactLength = Math.Sqrt(diameter * diameter -
                                          effectiveDistance * effectiveDistance);
            }

            if (section.Offsetted)
            {
                physicalPressure.Value = 2.0 * contactLength *
                                         shearStrength / spacing;
            }
            else
            {
                physicalPressure.Value = contactLength *
                                         shearStrength / spacing;
            }

            return physicalPressure;
        }

        /// <summary>
        /// Crimp shear stiffness spread over the joints: stiffness / (profile width B ×
        /// CrimpsStepOnJoints × CrimpsStep). Any missing value or a non-positive denominator
        /// returns null. Example: 1000 / (0.6 · 2 · 0.5) ≈ 1666.7.
        /// </summary>
        public static PhysicalUnitWeight
            CalculateShearStiffnessForSheetPiles(CombinedWallSection
                section)
        {
            if (section.CrimpShearStiffness == null ||
                !section.CrimpShearStiffness.Value.HasValue)
            {
                return null;
            }

            if (section.CrimpShearResistance == null ||
                !section.CrimpShearResistance.Value.HasValue)
            {
                return null;
            }

            if (section.CrimpsStepOnJoints == null ||
                !section.CrimpsStepOnJoints.Value.HasValue)
            {
                return null;
            }

            if (section.CrimpsStep == null ||
                !section.CrimpsStep.Value.HasValue)
            {
                return null;
            }

            if (section.SheetPileProfile == null)
            {
                return null;
            }

            var stiffness = section.CrimpShearStiffness
                .Value.Value;
            var width = section.SheetPileProfile.B
                .Value.Value;
            var stepOnJoints = section.CrimpsStepOnJoints
                .Value.Value;
            var step = section.CrimpsStep.Value.Value;
            var denominator = width * stepOnJoints * step;
            return denominator <= 0.0
                ? null
                : new
                    PhysicalUnitWeight(stiffness / denominator);
        }

        /// <summary>
        /// Same form as the stiffness method with CrimpShearResistance in the numerator; it
        /// requires the same inputs and returns null in the same cases.
        /// </summary>
        public static PhysicalPressure
            CalculateShearResistanceForSheetPiles(CombinedWallSection
                section)
        {
            if (section.CrimpShearStiffness == null ||
                !section.CrimpShearStiffness.Value.HasValue)
            {
                return null;
            }

            if (section.CrimpShearResistance == null ||
                !section.CrimpShearResistance.Value.HasValue)
            {
                return null;
            }

            if (section.CrimpsStepOnJoints == null ||
                !section.CrimpsStepOnJoints.Value.HasValue)
            {
                return null;
            }

            if (section.CrimpsStep == null ||
                !section.CrimpsStep.Value.HasValue)
            {
                return null;
            }

            if (section.SheetPileProfile == null)
            {
                return null;
            }

            var resistance = section
                .CrimpShearResistance.Value.Value;
            var width = section.SheetPileProfile.B
                .Value.Value;
            var stepOnJoints = section.CrimpsStepOnJoints
                .Value.Value;
            var step = section.CrimpsStep.Value.Value;
            var denominator = width * stepOnJoints * step;
            return denominator <= 0.0
                ? null
                : new
                    PhysicalPressure(resistance / denominator);
        }

        /// <summary>
        /// Finds the soil layer whose boundary is nearest above a point, measured vertically at the
        /// point's X. Horizontal layers contribute their elevation; polyline layers contribute
        /// where a segment spans the point's X. With a single layer, or when no boundary yields a
        /// candidate, the first layer is returned.
        /// </summary>
        public static SoilLayer
            GetNearLayerToThePoint(Stratigraphy stratigraphy,
                PointXZ point)
        {
            var candidates =
                new
                    List<Tuple<PointXZ, double, SoilLayer>>();
            if (stratigraphy.SoilLayers.Count > 1)
            {
                for (var layerIndex = 0;
                     layerIndex <
                     stratigraphy.SoilLayers
                         .Count;
                     ++layerIndex)
                {
                    if (stratigraphy.SoilLayers[layerIndex]
                            .SoilLayerType ==
                        SoilLayerTypeEnum.HORIZONTAL)
                    {
                        var projected =
                            new
                                PointXZ(point.X.Value.Value,
                                    stratigraphy.SoilLayers[layerIndex]
                                        .HorizontalElevation.Value
                                        .Value);
                        candidates.Add(new
                            Tuple<PointXZ, double,
                                SoilLayer>(projected,
                                Math.Abs(stratigraphy.SoilLayers[layerIndex]
                                             .HorizontalElevation.Value
                                             .Value -
                                         point.Z.Value.Value),
                                stratigraphy.SoilLayers[layerIndex]));
                    }
                    else if (stratigraphy.SoilLayers[layerIndex]
                                 .SoilLayerType ==
                             SoilLayerTypeEnum.POLYLINE)
                    {
                        // Intersect returns null for a segment whose ends have equal X, and
                        // OnSegment rejects null, so vertical pieces add no candidate.
                        for (var pointIndex = 0;
                             pointIndex <
                             stratigraphy.SoilLayers[layerIndex]
                                 .Points.Count -
                             1;
                             ++pointIndex)
                        {
                            var intersection =
                                Intersect(stratigraphy.SoilLayers[layerIndex]
                                        .Points[pointIndex],
                                    stratigraphy.SoilLayers[layerIndex]
                                        .Points[pointIndex + 1],
                                    point.X.Value
                                        .Value);
                            // Intersect extends the segment's line, so OnSegment keeps only hits
                            // within the segment's X range.
                            if (OnSegment(stratigraphy.SoilLayers[layerIndex]
                                    .Points[pointIndex],
                                stratigraphy.SoilLayers[layerIndex]
                                    .Points[pointIndex + 1],
                                intersection))
                            {
                                candidates.Add(new
                                    Tuple<PointXZ, double,
                                        SoilLayer>(intersection,
                                        Math.Abs(intersection.Z.Value
                                                     .Value -
                                                 point.Z.Value.Value),
                                        stratigraphy.SoilLayers[layerIndex]));
                            }
                        }
                    }
                }
            }
            else
            {
                // A single layer is returned through a placeholder candidate at (0, 0) with
                // distance 0.
                candidates.Add(new
                    Tuple<PointXZ, double,
                        SoilLayer>(new
                            PointXZ(0.0,
                            0.0),
                        0.0,
                        stratigraphy.SoilLayers[0]));
            }

            if (candidates.Count > 0)
            {
                // The first candidate is the starting pick whatever its side; a later one replaces
                // it only with a strictly smaller distance and a boundary strictly above the
                // point. Example: point at Z 5 with candidates at 8, 6 and 4.5 in that order: 6
                // replaces 8, and 4.5 is closer but below, so 6 is kept.
                var nearest = candidates[0];
                for (var index = 0;
                     index <
                     candidates.Count;
                     ++index)
                {
                    if (candidates[index]
                            .Item2 <
                        nearest.Item2)
                    {
                        if (candidates[index]
                                .Item1.Z.Value
                                .Value >
                            point.Z.Value.Value)
                        {
                            nearest =
                                candidates[index];
                        }
                    }
                }

                return nearest.Item3;
            }

            return stratigraphy.SoilLayers[0];
        }

        /// <summary>
        /// Slope dz/dx. A near-vertical segment (|dx| &lt;= PeldeRo_Tolerance) returns
        /// double.MaxValue instead of infinity.
        /// </summary>
        public static double CoeffAng(PointXZ first,
            PointXZ second)
        {
            var deltaX = second.X.Value.Value -
                         first.X.Value.Value;
            // The vertical test uses PeldeRo_Tolerance, so its threshold depends on the last
            // SetTolerance call. Example: (0, 0) to (2, 1) gives 0.5.
            return Math.Abs(deltaX) <=
                   PeldeRo_Tolerance
                ? double.MaxValue
                : (second.Z.Value.Value -
                   first.Z.Value.Value) /
                  deltaX;
        }

        /// <summary>
        /// Slope of the normal to the segment, −dx/dz, so its product with CoeffAng is −1. A
        /// near-horizontal segment gives double.MaxValue for a vertical normal, and one whose ends
        /// coincide within tolerance gives NaN. Example: (0, 0) to (2, 1) gives −2.
        /// </summary>
        public static double CoeffAngNormale(PointXZ first,
            PointXZ second)
        {
            var deltaZ = second.Z.Value.Value -
                         first.Z.Value.Value;
            var deltaX = second.X.Value.Value -
                         first.X.Value.Value;
            if (Math.Abs(deltaZ) <=
                PeldeRo_Tolerance)
            {
                return Math.Abs(deltaX) <=
                       PeldeRo_Tolerance
                    ? double.NaN
                    : double.MaxValue;
            }

            return -deltaX /
                   deltaZ;
        }

        /// <summary>
        /// Intercept of the line z = m·x + q through the point: q = z − m·x. Example: point (2, 3),
        /// m = 0.5 gives 2.
        /// </summary>
        public static double TermNoto(PointXZ point,
            double coeff)
        {
            return point.Z.Value.Value -
                   coeff * point.X.Value.Value;
        }

        /// <summary>
        /// Range test only: the point must lie within the segment's Z span when the ends' X compare
        /// equal, or within its X span otherwise, both inclusive; whether it lies on the line is
        /// not checked. A null point gives false.
        /// </summary>
        public static bool OnSegment(PointXZ first,
            PointXZ second,
            PointXZ pointXZ)
        {
            var isOnSegment = false;
            if (pointXZ == null)
            {
                isOnSegment = false;
            }
            else
            {
                isOnSegment = true;
                if (first.X == second.X)
                {
                    if (pointXZ.Z.Value.Value <
                        Math.Min(first.Z.Value.Value,
                            second.Z.Value
                                .Value) ||
                        pointXZ.Z.Value.Value >
                        Math.Max(first.Z.Value.Value,
                            second.Z
                                .Value.Value))
                    {
                        isOnSegment = false;
                    }
                }
                else if (pointXZ.X.Value.Value <
                         Math.Min(first.X.Value.Value,
                             second.X.Value
                                 .Value) ||
                         pointXZ.X.Value.Value >
                         Math.Max(first.X.Value.Value,
                             second.X
                                 .Value.Value))
                {
                    isOnSegment = false;
                }
            }

            return isOnSegment;
        }

        /// <summary>
        /// Intersection of z = m1·x + q1 and z = m2·x + q2. Horizontal lines are handled first with
        /// the simpler form; equal slopes, including two horizontal lines, give null. Example: m1 =
        /// 1, q1 = 0, m2 = −1, q2 = 2 gives (1, 1).
        /// </summary>
        public static PointXZ IntersectTwoLines(double m1,
            double q1,
            double m2,
            double q2)
        {
            PointXZ intersection = null;
            if (m1 == 0.0 &&
                m2 !=
                0.0)
            {
                return new
                    PointXZ((q1 - q2) / m2,
                        q1);
            }

            if (m2 == 0.0 &&
                m1 !=
                0.0)
            {
                return new
                    PointXZ((q2 - q1) / m1,
                        q2);
            }

            if (m1 != m2)
            {
                var x = (q2 - q1) / (m1 - m2);
                var z = m1 * x + q1;
                intersection = new
                    PointXZ(x,
                        z);
            }

            return intersection;
        }

        public static PointXZ IntersectTwoLines(PointXZ
                firstPointLine1,
            PointXZ secondPointLine1,
            PointXZ
                firstPointLine2,
            PointXZ
                secondPointLine2)
        {
            var line1StartX = firstPointLine1.X.Value.Value;
            var line1EndX = secondPointLine1.X.Value.Value;
            if (line1StartX == line1EndX)
            {
                var otherStartX = firstPointLine2.X.Value
                    .Value;
                var otherEndX = secondPointLine2.X.Value
                    .Value;
                return otherStartX == otherEndX
                    ? null
                    : Intersect(firstPointLine2,
                        secondPointLine2,
                        firstPointLine1
                            .X.Value.Value);
            }

            var line2StartX = firstPointLine2.X.Value
                .Value;
            var line2EndX = secondPointLine2.X.Value
                .Value;
            if (IsDoublesEqual(line2StartX,
                line2EndX))
            {
                var slope = CoeffAng(firstPointLine1,
                    secondPointLine1);
                var intercept = TermNoto(firstPointLine1,
                    slope);
                var x = firstPointLine2.X.Value
                    .Value;
                var z = slope * x +
                        intercept;
                return new
                    PointXZ(x,
                        z);
            }

            var slope1 =
                CoeffAng(firstPointLine1, secondPointLine1);
            var slope2 =
                CoeffAng(firstPointLine2, secondPointLine2);
            var intercept1 = TermNoto(firstPointLine1,
                slope1);
            var intercept2 = TermNoto(firstPointLine2,
                slope2);
            return IntersectTwoLines(slope1,
                intercept1,
                slope2,
                intercept2);
        }

        /// <summary>
        /// Inclusive comparison against PeldeRo_Tolerance, while AreNumberSimilar uses a strict
        /// comparison against Tolerance.
        /// </summary>
        public static bool IsDoublesEqual(double x1,
            double x2)
        {
            return Math.Abs(x1 -
                    x2) <=
                   PeldeRo_Tolerance;
        }

        /// <summary>
        /// Point on the line through p1 and p2 at abscissa x, which may lie outside the segment.
        /// Ends with exactly equal X return null, since no single z exists. Example: (0, 0), (2, 1)
        /// at x = 4 gives (4, 2).
        /// </summary>
        public static PointXZ Intersect(PointXZ p1,
            PointXZ p2,
            double x)
        {
            if (Math.Abs(p1.X.Value.Value -
                         p2.X.Value.Value) <=
                0.0)
            {
                return null;
            }

            var slope = CoeffAng(p1, p2);
            var intercept = TermNoto(p1,
                slope);
            var z = slope * x +
                    intercept;
            return new
                PointXZ(x,
                    z);
        }

        /// <summary>
        /// The same line evaluation as Intersect, returning only z and with no vertical guard; for
        /// a near-vertical segment CoeffAng supplies double.MaxValue as the slope.
        /// </summary>
        public static double zIntersect(PointXZ p1,
            PointXZ p2,
            double x)
        {
            var slope = CoeffAng(p1, p2);
            var intercept = TermNoto(p1,
                slope);
            return slope * x +
                   intercept;
        }

        /// <summary>
        /// Euclidean distance between two points, returned as a length.
        /// </summary>
        public static PhysicalLength
            CalculateDistanceFrom2Points(PointXZ point1,
                PointXZ point2)
        {
            return new
                PhysicalLength(Math.Sqrt(Math.Pow(point1.X.Value
                                                      .Value -
                                                  point2.X.Value.Value,
                                              2.0) +
                                          Math.Pow(point1.Z.Value
                                                       .Value -
                                                   point2.Z.Value.Value,
                                              2.0)));
        }

        /// <summary>
        /// Integral of a piecewise-linear function p over [x1, x2] by exact trapezoids on the
        /// clipped pieces. x is read in ascending order; pieces of zero or negative width are
        /// skipped, and parts of [x1, x2] outside the data add nothing. Unequal lengths, empty
        /// arrays or x2 ≤ x1 give 0. Example: x = [0, 2, 4], p = [0, 2, 2] over [1, 3] gives 1.5 +
        /// 2 = 3.5.
        /// </summary>
        public static double PPintegrate(double[] x,
            double[] p,
            double x1,
            double x2)
        {
            var integral = 0.0;
            if (x2 > x1 &&
                x.Length ==
                p.Length &&
                x.Length !=
                0)
            {
                var count = x.Length;
                if (x1 < x2)
                {
                    var prevX = x[0];
                    var prevP = p[0];
                    for (var index = 0;
                         index <
                         count -
                         1;
                         ++index)
                    {
                        var nextX = x[index + 1];
                        var nextP = p[index + 1];
                        // Pieces that end before x1 are passed over but still advance prev, so the
                        // next piece starts from the correct node.
                        if (nextX >=
                            x1)
                        {
                            var segmentLength = nextX -
                                prevX;
                            var from =
                                Math.Max(x1,
                                    prevX);
                            var to =
                                Math.Min(x2,
                                    nextX);
                            var length = to -
                                         from;
                            // length > 0 also drops pieces that begin after x2.
                            if (segmentLength >
                                0.0 &&
                                length >
                                0.0)
                            {
                                var gradient =
                                    (nextP - prevP) /
                                    segmentLength;
                                // p is interpolated at the clipped ends, so a piece cut by x1 or
                                // x2 uses the true values there.
                                var pFrom =
                                    prevP + gradient *
                                    (from - prevX);
                                var pTo =
                                    prevP + gradient *
                                    (to - prevX);
                                integral +=
                                    0.5 *
                                    (pFrom +
                                     pTo) *
                                    length;
                            }
                        }

                        prevX = nextX;
                        prevP = nextP;
                        // Once a node lies beyond x2 no later piece can overlap, so the loop
                        // stops.
                        if (prevX >
                            x2)
                        {
                            break;
                        }
                    }
                }
            }

            return integral;
        }

        /// <summary>
        /// The same clipped trapezoid integral plus its first moment about x0. Each trapezoid is
        /// split into a rectangle pFrom·length centred at from + length/2 and a triangle (pTo −
        /// pFrom)·length/2 with centroid at from + 2·length/3. Returns (integral, moment); invalid
        /// input gives (0, 0). Example: x = [0, 2, 4], p = [0, 2, 2] over [1, 3] with x0 = 0 gives
        /// (3.5, 7.333).
        /// </summary>
        public static Tuple<double, double> PPintegrate(double[] x,
            double[] p,
            double x1,
            double x2,
            double x0)
        {
            var integral = 0.0;
            var moment = 0.0;
            if (x2 > x1 &&
                x.Length ==
                p.Length &&
                x.Length !=
                0)
            {
                var count = x.Length;
                if (x1 < x2)
                {
                    var prevX = x[0];
                    var prevP = p[0];
                    for (var index = 0;
                         index <
                         count -
                         1;
                         ++index)
                    {
                        var nextX = x[index + 1];
                        var nextP = p[index + 1];
                        if (nextX >=
                            x1)
                        {
                            var segmentLength = nextX -
                                prevX;
                            var from =
                                Math.Max(x1,
                                    prevX);
                            var to =
                                Math.Min(x2,
                                    nextX);
                            var length = to -
                                from;
                            if (segmentLength >
                                0.0 &&
                                length >
                                0.0)
                            {
                                var gradient =
                                    (nextP - prevP) /
                                    segmentLength;
                                var pFrom =
                                    prevP + gradient *
                                    (from - prevX);
                                var pTo =
                                    prevP + gradient *
                                    (to - prevX);
                                integral +=
                                    0.5 *
                                    (pFrom +
                                     pTo) *
                                    length;
                                moment +=
                                    pFrom *
                                    length *
                                    (from +
                                     length /
                                     2.0 - x0) +
                                    (pTo -
                                     pFrom) *
                                    length *
                                    0.5 *
                                    (from +
                                     2.0 *
                                     length /
                                     3.0 - x0);
                            }
                        }

                        prevX = nextX;
                        prevP = nextP;
                        if (prevX >
                            x2)
                        {
                            break;
                        }
                    }
                }
            }

            return new
                Tuple<double, double>(integral,
                    moment);
        }

        /// <summary>
        /// Returns the index i of the interval holding x, so that x lies between xx[i] and xx[i+1],
        /// by bisection for ascending or descending xx. Before the first node it returns −1, beyond
        /// the last length − 1, an exact hit on the last node length − 2, and an exact hit on the
        /// first node 0. xx must be non-empty. Example: xx = [0, 1, 2, 3], x = 1.5 gives 1; x = 3
        /// gives 2.
        /// </summary>
        public static int PPhunt(double[] xx,
            double x)
        {
            var low = -1;
            var length = xx.Length;
            // Direction comes from the two end values only; the comparisons below are flipped
            // through == ascending so one loop serves both orders.
            var ascending = xx[length - 1] >=
                            xx[0];
            int high;
            // low starts at −1, so the bracket is set to the full open range (−1, length) before
            // bisection.
            if (low < 0 ||
                low > length - 1)
            {
                low = -1;
                high = length;
            }
            else
            {
                var step = 1;
                if (x >=
                    xx[low] ==
                    ascending)
                {
                    if (low ==
                        length - 1)
                    {
                        return low;
                    }

                    high = low + 1;
                    while (x >=
                           xx[high] ==
                           ascending)
                    {
                        low = high;
                        step += step;
                        high = low +
                            step;
                        if (high >
                            length - 1)
                        {
                            high = length;
                            break;
                        }
                    }
                }
                else
                {
                    if (low ==
                        0)
                    {
                        low = -1;
                        return low;
                    }

                    high = low--;
                    while (x <
                           xx[low] ==
                           ascending)
                    {
                        high = low;
                        if ((step <<= 1) >=
                            high)
                        {
                            low = -1;
                            break;
                        }

                        low = high -
                              step;
                    }
                }
            }

            while (high - low !=
                   1)
            {
                // + binds tighter than >>, so this is (high + low) / 2 rounded down. Example: low
                // −1, high 4 gives mid 1.
                var mid = high +
                    low >> 1;
                high = x >= xx[mid] ==
                    ascending
                    ? high
                    : mid;
                low = x >= xx[mid] ==
                    ascending
                    ? mid
                    : low;
            }

            // An exact hit on the last node is moved into the final interval so callers can still
            // read xx[low + 1].
            if (x ==
                xx[length - 1])
            {
                low = length - 2;
            }

            if (x ==
                xx[0])
            {
                low = 0;
            }

            return low;
        }

        /// <summary>
        /// Linear interpolation of p at x over the interval from PPhunt. Outside the data (index −1
        /// or length − 1) it returns 0, and an interval of zero width returns p at its start.
        /// Example: xx = [0, 1, 2, 3], p = [0, 10, 20, 40], x = 2.5 gives 20 + 20·0.5 = 30.
        /// </summary>
        public static double PPinterpolated(double[] xx,
            double[] p,
            double x)
        {
            var result = 0.0;
            var index = PPhunt(xx,
                x);
            if (index >= 0 &&
                index <
                xx.Length - 1)
            {
                var deltaX = xx[index + 1] -
                    xx[index];
                result = p[index];
                if (Math.Abs(deltaX) >
                    0.0)
                {
                    result += (p[index + 1] - p[index]) *
                        (x - xx[index]) /
                        deltaX;
                }
            }

            return result;
        }
    }
}
