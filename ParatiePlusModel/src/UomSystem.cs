/*
 * Converts the numbers of physical quantities between four unit systems and supplies the unit
 * label for each quantity in each system. A conversion works one dimension at a time. GetFactor
 * says how many of a system's length, force, time and temperature units make one metre,
 * kilonewton, second and kelvin. GetExp gives the exponents of those four dimensions for a
 * quantity type. Convert multiplies the value by each factor ratio raised to its exponent. Both
 * arrays use the slot layout set by the private index constants. Angles stay in degrees and have
 * their own radian helpers. GetUomLabel is a separate table that has to agree with the units
 * GetFactor picks.
 */
namespace ParatiePlusModel.Model
{
    using ParatiePlusModel.Model.PhysicalQuantities;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Every member is static and no state is kept between calls, so conversions need no setup and
    /// can be called in any order.
    /// </summary>
    public class UomSystem
    {
        #region Fields
        /// <summary>
        /// Used by GetFactor_Force to derive the kgf and tf factors from kilonewtons. It is public,
        /// so other code can share the same value.
        /// </summary>
        public const double G = 9.80665;
        /// <summary>
        /// Slot positions in the four-element arrays built by GetFactor and GetExp. Convert walks
        /// slots 0 to 3 with a literal bound of 4, so a new dimension needs a new constant, larger
        /// arrays in both builders and a new loop bound, all changed together.
        /// </summary>
        private const int LENGTH = 0;
        private const int FORCE = 1;
        private const int TIME = 2;
        private const int TEMPERATURE = 3;
        #endregion

        #region Methods
        /// <summary>
        /// Returns the value of measure expressed in toUomSystem, given that it is currently
        /// expressed in fromUomSystem. The result is value × Π (toFactor[i] / fromFactor[i])^exp[i]
        /// over the four dimensions.
        /// </summary>
        public static double? Convert(PhysicalBase measure, UomSystemEnum fromUomSystem, UomSystemEnum toUomSystem)
        {
            // A missing measure or a measure without a value gives null rather than zero, so
            // callers can tell "no data" apart from a real 0.
            if (measure == null || measure.Value == null)
            {
                return null;
            }

            // Equal systems return the stored value untouched. GetExp is not reached on this path,
            // so a type that GetExp would reject does not throw here.
            if (fromUomSystem == toUomSystem)
            {
                return measure.Value.Value;
            }

            // Both factor arrays are in "units per base unit" form, so their ratio per slot is the
            // number of target units in one source unit. For example, ft to cm gives 100 / (1 /
            // 0.3048) = 30.48 on the length slot.
            double[] fromFactor = UomSystem.GetFactor(uomSystem: fromUomSystem);
            double[] toFactor = UomSystem.GetFactor(uomSystem: toUomSystem);
            // Throws for any physical type that has no case in GetExp. The exception is not caught
            // here and reaches the caller.
            double[] exp = UomSystem.GetExp(physicalType: measure.Type);

            double value = measure.Value.Value;

            // Worked example: 18 kN/m^3 of UNIT_WEIGHT from M_KN_S_K to IN_LB_S_K. The exponents
            // are length −3 and force 1. Length gives (39.3701 / 1)^−3 ≈ 1.6387e−5 and force gives
            // 224.8089 / 1. The product is 18 × 224.8089 × 1.6387e−5 ≈ 0.0663 lb/in^3. Time and
            // temperature add factors of 1.
            for (int i = 0; i < 4; i++)
            {
                // A zero exponent makes Math.Pow return 1, so a dimension the quantity lacks
                // leaves the value alone. Negative exponents invert the ratio, which is how
                // per-length and per-area quantities shrink when the length unit grows. For
                // example, 100 kPa to CM_KN_S_K gives 100 × 100^−2 = 0.01 kN/cm^2.
                value = value * Math.Pow(toFactor[i] / fromFactor[i], exp[i]);
            }

            return value;
        }

        /// <summary>
        /// Treats the stored angle as degrees and returns radians. Every system labels angles in
        /// degrees, and Convert leaves angles unchanged.
        /// </summary>
        public static double ConvertAngleToRadian(PhysicalAngle physicalAngle, UomSystemEnum fromUomSystem)
        {
            // A missing angle becomes 0.0 radians rather than null, unlike Convert. Callers cannot
            // tell an absent angle from a zero angle.
            if (physicalAngle == null || physicalAngle.Value == null)
            {
                return 0.0;
            }

            // Example: 90 / 180 × π ≈ 1.5708 rad.
            return physicalAngle.Value.Value / 180 * Math.PI;
        }

        /// <summary>
        /// Converts radians back to degrees for display or storage.
        /// </summary>
        public static double ConvertAngleFromRadian(double angle, UomSystemEnum fromUomSystem)
        {
            // The result is rounded to 5 decimals with Math.Round's default to-even midpoint rule.
            // For example, 0.5 rad → 28.6478897… → 28.64789, and π/2 comes back as exactly 90.
            return Math.Round(angle / Math.PI * 180, 5);
        }

        /// <summary>
        /// Looks up the unit text for a quantity type in a system. The units named here have to be
        /// the ones GetFactor chooses for that system, or shown labels will not describe converted
        /// values.
        /// </summary>
        public static string GetUomLabel(PhysicalTypeEnum physicalType, UomSystemEnum uomSystem)
        {
            // Metres and kilonewtons, the base units against which every factor is measured.
            if (uomSystem == UomSystemEnum.M_KN_S_K)
            {
                if (physicalType == PhysicalTypeEnum.PRESSURE)
                {
                    return "kPa";
                }

                if (physicalType == PhysicalTypeEnum.UNIT_WEIGHT)
                {
                    return "kN/m^3";
                }

                if (physicalType == PhysicalTypeEnum.FORCE)
                {
                    return "kN";
                }

                // These three types share one label because GetExp gives them the same exponents
                // (force 1, length −1).
                if (physicalType == PhysicalTypeEnum.LOAD ||
                    physicalType == PhysicalTypeEnum.TRANSLATIONAL_STIFFNESS ||
                    physicalType == PhysicalTypeEnum.FORCE_PER_UNIT)
                {
                    return "kN/m";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT)
                {
                    return "kNm";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_OF_INERTIA)
                {
                    return "m^4";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_PER_UNIT)
                {
                    return "kNm/m";
                }

                if (physicalType == PhysicalTypeEnum.ENERGY)
                {
                    return "kNm";
                }

                // A dimensionless quantity shows no unit. This empty string cannot be told apart
                // from the empty string returned for an unmatched type or system.
                if (physicalType == PhysicalTypeEnum.PURE)
                {
                    return string.Empty;
                }

                if (physicalType == PhysicalTypeEnum.LENGTH)
                {
                    return "m";
                }

                if (physicalType == PhysicalTypeEnum.AREA)
                {
                    return "m^2";
                }

                if (physicalType == PhysicalTypeEnum.VOLUME)
                {
                    return "m^3";
                }

                // Angles use degrees in every system. That fits GetExp giving ANGLE all-zero
                // exponents, so Convert never rescales them.
                if (physicalType == PhysicalTypeEnum.ANGLE)
                {
                    return "°";
                }

                if (physicalType == PhysicalTypeEnum.VELOCITY)
                {
                    return "m/s";
                }

                if (physicalType == PhysicalTypeEnum.PERMEABILITY_COEFFICIENT)
                {
                    return "m/s";
                }

                if (physicalType == PhysicalTypeEnum.FLOW)
                {
                    return "m^3;/s";
                }

                if (physicalType == PhysicalTypeEnum.FLOW_PER_UNIT)
                {
                    return "m^2;/s";
                }

                if (physicalType == PhysicalTypeEnum.LINEAR_THERMAL_EXPANSION)
                {
                    return "1/K";
                }

                if (physicalType == PhysicalTypeEnum.PLASTIC_MODULUS)
                {
                    return "m^3";
                }

                if (physicalType == PhysicalTypeEnum.SECTION_MODULUS)
                {
                    return "m^3";
                }

                if (physicalType == PhysicalTypeEnum.TORSIONAL_CONSTANT)
                {
                    return "m^4";
                }

                if (physicalType == PhysicalTypeEnum.WARPING_CONSTANT)
                {
                    return "m^6";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_OF_INERTIA_PER_UNIT)
                {
                    return "m^4;/m";
                }

                if (physicalType == PhysicalTypeEnum.ACCELERATION)
                {
                    return "m/s^2";
                }

                // Radians carry no dimension, so this label names the same length and force units
                // as MOMENT, matching its exponents in GetExp.
                if (physicalType == PhysicalTypeEnum.ROTATION_STIFFNESS)
                {
                    return "kNm/rad";
                }

                if (physicalType == PhysicalTypeEnum.SECTION_MODULUS_PER_UNIT)
                {
                    return "m^3;/m";
                }

                if (physicalType == PhysicalTypeEnum.AREA_PER_UNIT)
                {
                    return "m^2;/m";
                }

                // Labelled in force units over length, which matches the force 1, length −1
                // exponents GetExp gives this type.
                if (physicalType == PhysicalTypeEnum.MASS_PER_UNIT)
                {
                    return "kN;/m";
                }

                if (physicalType == PhysicalTypeEnum.MASS_DENSITY)
                {
                    return "kN;/m^2";
                }

                if (physicalType == PhysicalTypeEnum.TIME)
                {
                    return "s";
                }

                if (physicalType == PhysicalTypeEnum.PERCENTAGE)
                {
                    return "%";
                }
            }

            else if (uomSystem == UomSystemEnum.IN_LB_S_K)
            {
                if (physicalType == PhysicalTypeEnum.PRESSURE)
                {
                    return "psi";
                }

                if (physicalType == PhysicalTypeEnum.UNIT_WEIGHT)
                {
                    return "lb/in^3";
                }

                if (physicalType == PhysicalTypeEnum.FORCE)
                {
                    return "lb";
                }

                if (physicalType == PhysicalTypeEnum.LOAD ||
                    physicalType == PhysicalTypeEnum.TRANSLATIONAL_STIFFNESS ||
                    physicalType == PhysicalTypeEnum.FORCE_PER_UNIT)
                {
                    return "lb/in";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT)
                {
                    return "lb*in";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_OF_INERTIA)
                {
                    return "in^4";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_PER_UNIT)
                {
                    return "lb*in/in";
                }

                if (physicalType == PhysicalTypeEnum.ENERGY)
                {
                    return "lb*in";
                }

                if (physicalType == PhysicalTypeEnum.PURE)
                {
                    return string.Empty;
                }

                if (physicalType == PhysicalTypeEnum.LENGTH)
                {
                    return "in";
                }

                // This system writes areas as "sq in" instead of the power form used elsewhere, so
                // code that parses labels must allow both.
                if (physicalType == PhysicalTypeEnum.AREA)
                {
                    return "sq in";
                }

                if (physicalType == PhysicalTypeEnum.VOLUME)
                {
                    return "in^3";
                }

                if (physicalType == PhysicalTypeEnum.ANGLE)
                {
                    return "deg";
                }

                if (physicalType == PhysicalTypeEnum.VELOCITY)
                {
                    return "in/s";
                }

                if (physicalType == PhysicalTypeEnum.PERMEABILITY_COEFFICIENT)
                {
                    return "in/s";
                }

                if (physicalType == PhysicalTypeEnum.FLOW)
                {
                    return "in^3;/s";
                }

                if (physicalType == PhysicalTypeEnum.FLOW_PER_UNIT)
                {
                    return "in^2;/s";
                }

                // Temperature stays in kelvin here, as in GetFactor, so thermal expansion keeps
                // the same label as the metric systems.
                if (physicalType == PhysicalTypeEnum.LINEAR_THERMAL_EXPANSION)
                {
                    return "1/K";
                }

                if (physicalType == PhysicalTypeEnum.PLASTIC_MODULUS)
                {
                    return "in^3";
                }

                if (physicalType == PhysicalTypeEnum.SECTION_MODULUS)
                {
                    return "in^3";
                }

                if (physicalType == PhysicalTypeEnum.TORSIONAL_CONSTANT)
                {
                    return "in^4";
                }

                if (physicalType == PhysicalTypeEnum.WARPING_CONSTANT)
                {
                    return "in^6";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_OF_INERTIA_PER_UNIT)
                {
                    return "in^4;/in";
                }

                if (physicalType == PhysicalTypeEnum.ACCELERATION)
                {
                    return "in/s^2";
                }

                if (physicalType == PhysicalTypeEnum.ROTATION_STIFFNESS)
                {
                    return "lb*in/rad";
                }

                if (physicalType == PhysicalTypeEnum.SECTION_MODULUS_PER_UNIT)
                {
                    return "in^3;/in";
                }

                if (physicalType == PhysicalTypeEnum.AREA_PER_UNIT)
                {
                    return "sq in/in";
                }

                if (physicalType == PhysicalTypeEnum.MASS_PER_UNIT)
                {
                    return "lb;/in";
                }

                if (physicalType == PhysicalTypeEnum.MASS_DENSITY)
                {
                    return "lb;/in^2";
                }

                if (physicalType == PhysicalTypeEnum.TIME)
                {
                    return "s";
                }

                if (physicalType == PhysicalTypeEnum.PERCENTAGE)
                {
                    return "%";
                }
            }

            else if (uomSystem == UomSystemEnum.CM_KN_S_K)
            {
                if (physicalType == PhysicalTypeEnum.PRESSURE)
                {
                    return "kN/cm^2";
                }

                if (physicalType == PhysicalTypeEnum.UNIT_WEIGHT)
                {
                    return "kN/cm^3";
                }

                if (physicalType == PhysicalTypeEnum.FORCE)
                {
                    return "kN";
                }

                if (physicalType == PhysicalTypeEnum.LOAD ||
                    physicalType == PhysicalTypeEnum.TRANSLATIONAL_STIFFNESS ||
                    physicalType == PhysicalTypeEnum.FORCE_PER_UNIT)
                {
                    return "kN/cm";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT)
                {
                    return "kNcm";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_OF_INERTIA)
                {
                    return "cm^4";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_PER_UNIT)
                {
                    return "kNcm/cm";
                }

                if (physicalType == PhysicalTypeEnum.ENERGY)
                {
                    return "kNcm";
                }

                if (physicalType == PhysicalTypeEnum.PURE)
                {
                    return string.Empty;
                }

                if (physicalType == PhysicalTypeEnum.LENGTH)
                {
                    return "cm";
                }

                if (physicalType == PhysicalTypeEnum.AREA)
                {
                    return "cm^2";
                }

                if (physicalType == PhysicalTypeEnum.VOLUME)
                {
                    return "cm^3";
                }

                if (physicalType == PhysicalTypeEnum.ANGLE)
                {
                    return "°";
                }

                if (physicalType == PhysicalTypeEnum.VELOCITY)
                {
                    return "cm/s";
                }

                if (physicalType == PhysicalTypeEnum.PERMEABILITY_COEFFICIENT)
                {
                    return "cm/s";
                }

                if (physicalType == PhysicalTypeEnum.FLOW)
                {
                    return "cm^3;/s";
                }

                if (physicalType == PhysicalTypeEnum.FLOW_PER_UNIT)
                {
                    return "cm^2;/s";
                }

                if (physicalType == PhysicalTypeEnum.LINEAR_THERMAL_EXPANSION)
                {
                    return "1/K";
                }

                if (physicalType == PhysicalTypeEnum.PLASTIC_MODULUS)
                {
                    return "cm^3";
                }

                if (physicalType == PhysicalTypeEnum.SECTION_MODULUS)
                {
                    return "cm^3";
                }

                if (physicalType == PhysicalTypeEnum.TORSIONAL_CONSTANT)
                {
                    return "cm^4";
                }

                if (physicalType == PhysicalTypeEnum.WARPING_CONSTANT)
                {
                    return "cm^6";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_OF_INERTIA_PER_UNIT)
                {
                    return "cm^4;/cm";
                }

                if (physicalType == PhysicalTypeEnum.ACCELERATION)
                {
                    return "cm/s^2";
                }

                if (physicalType == PhysicalTypeEnum.ROTATION_STIFFNESS)
                {
                    return "kNcm/rad";
                }

                if (physicalType == PhysicalTypeEnum.SECTION_MODULUS_PER_UNIT)
                {
                    return "cm^3;/cm";
                }

                if (physicalType == PhysicalTypeEnum.AREA_PER_UNIT)
                {
                    return "cm^2;/cm";
                }

                if (physicalType == PhysicalTypeEnum.MASS_PER_UNIT)
                {
                    return "kN;/cm";
                }

                if (physicalType == PhysicalTypeEnum.MASS_DENSITY)
                {
                    return "kN;/cm^2";
                }

                if (physicalType == PhysicalTypeEnum.TIME)
                {
                    return "s";
                }

                if (physicalType == PhysicalTypeEnum.PERCENTAGE)
                {
                    return "%";
                }
            }

            else if (uomSystem == UomSystemEnum.FT_KIPS_S_F)
            {
                if (physicalType == PhysicalTypeEnum.PRESSURE)
                {
                    return "ksf";
                }

                if (physicalType == PhysicalTypeEnum.UNIT_WEIGHT)
                {
                    return "kips/ft^3";
                }

                if (physicalType == PhysicalTypeEnum.FORCE)
                {
                    return "kips";
                }

                if (physicalType == PhysicalTypeEnum.LOAD ||
                    physicalType == PhysicalTypeEnum.TRANSLATIONAL_STIFFNESS ||
                    physicalType == PhysicalTypeEnum.FORCE_PER_UNIT)
                {
                    return "kip/ft";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT)
                {
                    return "kip*ft";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_OF_INERTIA)
                {
                    return "ft^4";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_PER_UNIT)
                {
                    return "kip*ft/ft";
                }

                if (physicalType == PhysicalTypeEnum.ENERGY)
                {
                    return "kip*ft";
                }

                if (physicalType == PhysicalTypeEnum.PURE)
                {
                    return string.Empty;
                }

                if (physicalType == PhysicalTypeEnum.LENGTH)
                {
                    return "ft";
                }

                if (physicalType == PhysicalTypeEnum.AREA)
                {
                    return "sqf";
                }

                if (physicalType == PhysicalTypeEnum.VOLUME)
                {
                    return "ft^3";
                }

                if (physicalType == PhysicalTypeEnum.ANGLE)
                {
                    return "°";
                }

                if (physicalType == PhysicalTypeEnum.VELOCITY)
                {
                    return "ft/s";
                }

                if (physicalType == PhysicalTypeEnum.PERMEABILITY_COEFFICIENT)
                {
                    return "ft/s";
                }

                if (physicalType == PhysicalTypeEnum.FLOW)
                {
                    return "ft^3;/s";
                }

                if (physicalType == PhysicalTypeEnum.FLOW_PER_UNIT)
                {
                    return "ft^2;/s";
                }

                // The only system whose temperature label is not kelvin. It pairs with the 1.8
                // factor GetFactor_Temperature returns for "F".
                if (physicalType == PhysicalTypeEnum.LINEAR_THERMAL_EXPANSION)
                {
                    return "1/F";
                }

                if (physicalType == PhysicalTypeEnum.PLASTIC_MODULUS)
                {
                    return "ft^3";
                }

                if (physicalType == PhysicalTypeEnum.SECTION_MODULUS)
                {
                    return "ft^3";
                }

                if (physicalType == PhysicalTypeEnum.TORSIONAL_CONSTANT)
                {
                    return "ft^4";
                }

                if (physicalType == PhysicalTypeEnum.WARPING_CONSTANT)
                {
                    return "ft^6";
                }

                if (physicalType == PhysicalTypeEnum.MOMENT_OF_INERTIA_PER_UNIT)
                {
                    return "ft^4;/ft";
                }

                if (physicalType == PhysicalTypeEnum.ACCELERATION)
                {
                    return "ft/s^2";
                }

                if (physicalType == PhysicalTypeEnum.ROTATION_STIFFNESS)
                {
                    return "kip*ft/rad";
                }

                if (physicalType == PhysicalTypeEnum.SECTION_MODULUS_PER_UNIT)
                {
                    return "ft^3;/ft";
                }

                if (physicalType == PhysicalTypeEnum.AREA_PER_UNIT)
                {
                    return "ft^2;/ft";
                }

                if (physicalType == PhysicalTypeEnum.MASS_PER_UNIT)
                {
                    return "kips;/ft";
                }

                if (physicalType == PhysicalTypeEnum.MASS_DENSITY)
                {
                    return "kips;/ft^2";
                }

                if (physicalType == PhysicalTypeEnum.TIME)
                {
                    return "s";
                }

                if (physicalType == PhysicalTypeEnum.PERCENTAGE)
                {
                    return "%";
                }
            }

            // Reached for a system outside the four branches or a type no branch names. The blank
            // label gives no sign of the miss.
            return string.Empty;
        }

        /// <summary>
        /// Returns a new list on each call, so callers may change it freely. It holds every
        /// UomSystemEnum value in the order Enum.GetValues yields, which is ascending by underlying
        /// value.
        /// </summary>
        public static List<UomSystemEnum> GetAllUom()
        {
            List<UomSystemEnum> allUomSystem = new List<UomSystemEnum>();
            foreach (UomSystemEnum type in Enum.GetValues(typeof(UomSystemEnum)))
            {
                allUomSystem.Add(type);
            }

            return allUomSystem;
        }

        /// <summary>
        /// Builds the four-slot array of units-per-base-unit for a system, using the named-unit
        /// lookups below. The strings passed here must exactly match those the lookups test,
        /// because a miss quietly yields 1.
        /// </summary>
        private static double[] GetFactor(UomSystemEnum uomSystem)
        {
            double[] factor = new double[4];

            if (uomSystem == UomSystemEnum.M_KN_S_K)
            {
                // Each factor here is 1, so Convert from this system to another reduces to
                // multiplying by the target's factors alone.
                factor[LENGTH] = GetFactor_Length(qual: "m");
                factor[FORCE] = GetFactor_Force(qual: "kN");
                factor[TIME] = GetFactor_Time(qual: "s");
                factor[TEMPERATURE] = GetFactor_Temperature(qual: "K");
            }

            else if (uomSystem == UomSystemEnum.IN_LB_S_K)
            {
                factor[LENGTH] = GetFactor_Length(qual: "in");
                factor[FORCE] = GetFactor_Force(qual: "lb");
                factor[TIME] = GetFactor_Time(qual: "s");
                factor[TEMPERATURE] = GetFactor_Temperature(qual: "K");
            }

            else if (uomSystem == UomSystemEnum.CM_KN_S_K)
            {
                factor[LENGTH] = GetFactor_Length(qual: "cm");
                factor[FORCE] = GetFactor_Force(qual: "kN");
                factor[TIME] = GetFactor_Time(qual: "s");
                factor[TEMPERATURE] = GetFactor_Temperature(qual: "K");
            }

            else if (uomSystem == UomSystemEnum.FT_KIPS_S_F)
            {
                factor[LENGTH] = GetFactor_Length(qual: "ft");
                // Singular "kip" is the string GetFactor_Force tests. The plural used in labels
                // would fall through to 1.
                factor[FORCE] = GetFactor_Force(qual: "kip");
                factor[TIME] = GetFactor_Time(qual: "s");
                // The only system that gives the temperature slot a value other than 1. It affects
                // types with a temperature exponent, such as LINEAR_THERMAL_EXPANSION.
                factor[TEMPERATURE] = GetFactor_Temperature(qual: "F");
            }

            else
            {
                factor[LENGTH] = 1;
                factor[FORCE] = 1;
                factor[TIME] = 1;
                factor[TEMPERATURE] = 1;
            }

            return factor;
        }

        /// <summary>
        /// Gives how many of the named length unit make one metre. The comparison is exact and
        /// case-sensitive.
        /// </summary>
        public static double GetFactor_Length(String qual)
        {
            if ("m" == qual)
            {
                return 1;
            }

            if ("cm" == qual)
            {
                return 100;
            }

            if ("mm" == qual)
            {
                return 1000;
            }

            if ("in" == qual)
            {
                // 1 / 0.0254 ≈ 39.3701 inches per metre. The feet case likewise gives 1 / 0.3048 ≈
                // 3.2808.
                return 1 / 0.0254;
            }

            if ("ft" == qual)
            {
                return 1 / 0.3048;
            }

            // An unknown name is treated as metres rather than failing, so a misspelt unit
            // converts as if no length change were needed.
            return 1;
        }

        /// <summary>
        /// Gives how many of the named force unit make one kilonewton. Only three spellings of
        /// kilonewton are accepted; any other casing lands on the fallback, which also returns 1.
        /// </summary>
        public static double GetFactor_Force(String qual)
        {
            if ("kN" == qual ||
                "KN" == qual ||
                "kn" == qual)
            {
                return 1;
            }

            if ("N" == qual)
            {
                return 1000;
            }

            if ("MN" == qual)
            {
                return 1.0 / 1000;
            }

            if ("kgf" == qual)
            {
                // One kilonewton is 1000 N, divided by standard gravity: 1000 / 9.80665 ≈ 101.97
                // kgf.
                return 1000 / UomSystem.G;
            }

            if ("tf" == qual)
            {
                // One thousandth of the kgf factor, ≈ 0.10197 per kN.
                return 1000 / UomSystem.G / 1000;
            }

            if ("lb" == qual)
            {
                return 224.8089431;
            }

            if ("kip" == qual)
            {
                // One thousandth of the "lb" factor above, since a kip is 1000 lb. The two
                // literals must be kept in step if either is changed.
                return 0.224808943;
            }

            if ("ton" == qual)
            {
                return 0.11240447;
            }

            // An unknown name is treated as kilonewtons, so a misspelt force unit passes through
            // unscaled.
            return 1;
        }

        /// <summary>
        /// Gives how many of the named time unit make one second. All four systems pass "s", so in
        /// the shown conversions this slot stays 1.
        /// </summary>
        private static double GetFactor_Time(String qual)
        {
            if ("s" == qual)
            {
                return 1;
            }

            if ("min" == qual)
            {
                return 1.0 / 60;
            }

            if ("hr" == qual)
            {
                return 1.0 / 3600;
            }

            if ("day" == qual)
            {
                return 1.0 / 3600 / 24;
            }

            if ("yr" == qual)
            {
                // A year counts as 365.25 days, giving 1 / 31 557 600 years per second.
                return 1.0 / 3600 / 24 / 365.25;
            }

            return 1;
        }

        /// <summary>
        /// Gives the size of one kelvin in the named degree. This is a pure ratio with no offset,
        /// so it rescales temperature differences and coefficients, not absolute readings.
        /// </summary>
        private static double GetFactor_Temperature(String qual)
        {
            if ("K" == qual)
            {
                return 1;
            }

            // A Celsius degree has the same size as a kelvin, hence 1.
            if ("C" == qual)
            {
                return 1;
            }

            if ("F" == qual)
            {
                // One kelvin spans 1.8 Fahrenheit degrees. With exponent −1, 1.2e−5 1/K becomes
                // 1.2e−5 / 1.8 ≈ 6.67e−6 1/F.
                return 1.8;
            }

            return 1;
        }

        /// <summary>
        /// Returns the exponents of length, force, time and temperature for a quantity type, in the
        /// slot order of the index constants. Types with the same exponents convert identically
        /// even when their labels differ.
        /// </summary>
        private static double[] GetExp(PhysicalTypeEnum physicalType)
        {
            double[] exp = new double[4];

            switch (physicalType)
            {
                // Force per length squared, so moving from m to cm divides by 100^2.
                case PhysicalTypeEnum.PRESSURE:
                    exp[LENGTH] = -2;
                    exp[FORCE] = 1;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.LOAD:
                case PhysicalTypeEnum.TRANSLATIONAL_STIFFNESS:
                case PhysicalTypeEnum.FORCE_PER_UNIT:
                    exp[LENGTH] = -1;
                    exp[FORCE] = 1;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.UNIT_WEIGHT:
                    exp[LENGTH] = -3;
                    exp[FORCE] = 1;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.FORCE:
                    exp[LENGTH] = 0;
                    exp[FORCE] = 1;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                // Force times length. ENERGY and ROTATION_STIFFNESS below use the same exponents,
                // so all three scale alike.
                case PhysicalTypeEnum.MOMENT:
                    exp[LENGTH] = 1;
                    exp[FORCE] = 1;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.MOMENT_OF_INERTIA:
                    exp[LENGTH] = 4;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.ENERGY:
                    exp[LENGTH] = 1;
                    exp[FORCE] = 1;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                // All-zero exponents make Convert return the value unchanged, so percentages and
                // plain numbers need no rescaling.
                case PhysicalTypeEnum.PURE:
                case PhysicalTypeEnum.PERCENTAGE:
                    exp[LENGTH] = 0;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.LENGTH:
                    exp[LENGTH] = 1;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.AREA:
                    exp[LENGTH] = 2;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.VOLUME:
                    exp[LENGTH] = 3;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                // Zero exponents keep angles numerically the same across systems, consistent with
                // every label being degrees.
                case PhysicalTypeEnum.ANGLE:
                    exp[LENGTH] = 0;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.VELOCITY:
                case PhysicalTypeEnum.PERMEABILITY_COEFFICIENT:
                    exp[LENGTH] = 1;
                    exp[FORCE] = 0;
                    exp[TIME] = -1;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.TIME:
                    exp[LENGTH] = 0;
                    exp[FORCE] = 0;
                    exp[TIME] = 1;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.FLOW:
                    exp[LENGTH] = 3;
                    exp[FORCE] = 0;
                    exp[TIME] = -1;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.FLOW_PER_UNIT:
                    exp[LENGTH] = 2;
                    exp[FORCE] = 0;
                    exp[TIME] = -1;
                    exp[TEMPERATURE] = 0;
                    break;
                // The only case with a temperature exponent, so it is the only type the F slot of
                // FT_KIPS_S_F affects.
                case PhysicalTypeEnum.LINEAR_THERMAL_EXPANSION:
                    exp[LENGTH] = 0;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = -1;
                    break;
                case PhysicalTypeEnum.SECTION_MODULUS:
                    exp[LENGTH] = 3;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.PLASTIC_MODULUS:
                    exp[LENGTH] = 3;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.TORSIONAL_CONSTANT:
                    exp[LENGTH] = 4;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.WARPING_CONSTANT:
                    exp[LENGTH] = 6;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                // The per-unit forms take one length power off the base type. Here L^4 / L = L^3,
                // and the same rule gives the AREA_PER_UNIT and SECTION_MODULUS_PER_UNIT cases
                // below.
                case PhysicalTypeEnum.MOMENT_OF_INERTIA_PER_UNIT:
                    exp[LENGTH] = 3;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                // Moment per length: (F·L) / L leaves force alone, so only the force factor
                // applies.
                case PhysicalTypeEnum.MOMENT_PER_UNIT:
                    exp[LENGTH] = 0;
                    exp[FORCE] = 1;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.ACCELERATION:
                    exp[LENGTH] = 1;
                    exp[FORCE] = 0;
                    exp[TIME] = -2;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.ROTATION_STIFFNESS:
                    exp[LENGTH] = 1;
                    exp[FORCE] = 1;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.AREA_PER_UNIT:
                    exp[LENGTH] = 1;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.SECTION_MODULUS_PER_UNIT:
                    exp[LENGTH] = 2;
                    exp[FORCE] = 0;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                // Scaled as force per length, the same as LOAD, which matches the force-based
                // label this type gets.
                case PhysicalTypeEnum.MASS_PER_UNIT:
                    exp[LENGTH] = -1;
                    exp[FORCE] = 1;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                case PhysicalTypeEnum.MASS_DENSITY:
                    exp[LENGTH] = -2;
                    exp[FORCE] = 1;
                    exp[TIME] = 0;
                    exp[TEMPERATURE] = 0;
                    break;
                // Any type without a case stops the conversion with a general Exception naming the
                // type. A new PhysicalTypeEnum member needs a case here before Convert can move it
                // between systems.
                default:
                    throw new Exception("UomSystem.GetExp: unknown physical type " + physicalType.ToString());
            }

            return exp;
        }

        #endregion
    }
}
