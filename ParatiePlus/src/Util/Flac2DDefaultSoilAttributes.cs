using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Class describing the Flac 2D Default Soil Attributes.
    /// </summary>
    public class Flac2DDefaultSoilAttributes
    {
        /// <summary>
        /// Held in SI pressure units and converted to the current unit system by DefaultFlacPref.
        /// </summary>
        private const double AtmosphericPressure = 98.1;

        /// <summary>
        /// SI magnitude for the default S1, S2 and S3; each is returned negated after conversion.
        /// </summary>
        private const double DefaultSPressure = 100;

        /// <summary>
        /// Default cohesion of the soil
        /// </summary>
        /// <param name="soil">soil</param>
        /// <returns>default cohesion of the soil</returns>
        public static double DefaultCohesion(Soil soil) => soil.ResistanceMohrCoulombC?.Value ?? 0;

        /// <summary>
        /// Default tension of the soil
        /// </summary>
        /// <param name="soil">soil</param>
        /// <returns>default tension of the soil</returns>
        public static double DefaultTension(Soil soil) => 0;

        /// <summary>
        /// Default friction of the soil
        /// </summary>
        /// <param name="soil">soil</param>
        /// <returns>default friction of the soil</returns>
        public static double DefaultFriction(Soil soil) => soil.ResistanceMohrCoulombFi?.Value ?? 0;

        /// <summary>
        /// Default dilation of the soil
        /// </summary>
        /// <param name="soil">soil</param>
        /// <returns>default dilation of the soil</returns>
        public static double DefaultDilation(Soil soil)
        {
            double peak = soil.Est_Fipeak?.Value ?? 0;
            double cv = soil.Est_Ficv?.Value ?? 0;

            // Dilation comes from the gap between peak and constant-volume friction angles; both
            // default to 0 when unset.
            return GetDilation(peak - cv);
        }

        /// <summary>
        /// Default initial void ratio of the soil
        /// </summary>
        /// <returns>default initial void ratio</returns>
        public static double DefaultInitVoidRatio() => .5;

        /// <summary>
        /// Default flac pref pressure of the soil
        /// </summary>
        /// <returns>default flac pref</returns>
        public static double DefaultFlacPref()
        {
            return UomSystem.Convert(new PhysicalPressure(AtmosphericPressure), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).GetValueOrDefault();
        }

        /// <summary>
        /// Default s1 pressure of the soil
        /// </summary>
        /// <returns>default s1</returns>
        public static double DefaultS1()
        {
            // The negation is applied to the converted quantity, so 100 in SI gives minus 100 in
            // SI output; a failed conversion gives 0.
            return (-UomSystem.Convert(new PhysicalPressure(DefaultSPressure), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem)).GetValueOrDefault(0);
        }

        /// <summary>
        /// Default s2 pressure of the soil
        /// </summary>
        /// <returns>default s2</returns>
        public static double DefaultS2()
        {
            return (-UomSystem.Convert(new PhysicalPressure(DefaultSPressure), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem)).GetValueOrDefault(0);
        }

        /// <summary>
        /// Default s3 pressure of the soil
        /// </summary>
        /// <returns>default s3</returns>
        public static double DefaultS3()
        {
            return (-UomSystem.Convert(new PhysicalPressure(DefaultSPressure), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem)).GetValueOrDefault(0);
        }

        /// <summary>
        /// Default e50ref of the soil
        /// </summary>
        /// <param name="soil">soil</param>
        /// <returns>default e50ref</returns>
        public static double DefaultE50Ref(Soil soil)
        {
            if (soil.ElasticProperty == SoilElasticPropertyEnum.CONSTANT_MODULI)
            {
                // Constant elastic soils use one third of the sum of Eur and Evc, rounded; e.g.
                // Eur 60000 and Evc 30000 give 29700.
                return Math.Round(((soil.ElasticConstantEur?.Value ?? 0) + (soil.ElasticConstantEvc?.Value ?? 0)) * 0.33, 0);
            }
            else if (soil.ElasticProperty == SoilElasticPropertyEnum.VARIABLE_MODULI)
            {
                // Variable elastic soils use Rvc directly; any other elastic property gives 0.
                return Math.Round(soil.ElasticVariableRvc?.Value ?? 0);
            }

            return 0;
        }

        /// <summary>
        /// Default exponent m of the soil
        /// </summary>
        /// <param name="soil">soil</param>
        /// <returns>default exponent m</returns>
        public static double DefaultExponentM(Soil soil)
        {
            // Start at 0.5, use 1 for HS_SMALL, but a variable elastic soil always takes its own
            // exponent, even over HS_SMALL, and 0 if unset.
            double exponentM = 0.5d;

            if (soil.Behaviour == SoilBehaviourEnum.CLAY)
            {
                exponentM = 1d;
            }

            if (soil.ElasticProperty == SoilElasticPropertyEnum.VARIABLE_MODULI)
            {
                exponentM = soil.ElasticVariableExp?.Value ?? 0;
            }

            return exponentM;
        }

        /// <summary>
        /// Default poisson coefficient of the soil
        /// </summary>
        /// <returns>default possion of the soil</returns>
        public static double DefaultPoisson() => .2d;

        /// <summary>
        /// Default eur value of the soil
        /// </summary>
        /// <param name="soil">soil</param>
        /// <returns>default eur</returns>
        public static double DefaultEurRef(Soil soil, double? e50refFromScript = null)
        {
            double value = 0;

            if (soil.ElasticProperty == SoilElasticPropertyEnum.CONSTANT_MODULI)
            {
                value = Math.Round(soil.ElasticConstantEur?.Value ?? 0);
            } 
            else if (soil.ElasticProperty == SoilElasticPropertyEnum.VARIABLE_MODULI)
            {
                // Variable elastic soils use Rvc times the RurRvc ratio; e.g. 200 times 3 gives
                // 600.
                value = (soil.ElasticVariableRvc?.Value ?? 0) * (soil.ElasticVariableRurRvc?.Value ?? 0);
            }
            else
            {
                value = 0;
            }

            // check ratio between Eurvalue and Flac_E50Ref
            if (soil.Flac_E50ref?.Value is not null || e50refFromScript is not null)
            {
                double e50ref = e50refFromScript ?? soil.Flac_E50ref.Value.Value;

                // Eur is raised to at least 2.1 times E50ref; e.g. Eur 150 with E50ref 100 becomes
                // 210. A non-positive E50ref leaves Eur as is.
                if (e50ref > 0 && value / e50ref < 2.1)
                {
                    value = 2.1 * e50ref;
                }
            }

            return value;
        }

        /// <summary>
        /// Default young modulus
        /// </summary>
        /// <param name="soil">soil</param>
        /// <returns>default young modulus</returns>
        public static double DefaultYoung(Soil soil) => Math.Round(soil.ElasticConstantEur?.Value ?? 0, 0);

        private static double GetDilation(double value)
        {
            // A gap strictly between 0 and 12 is rounded down to a whole number, e.g. 7.6 gives 7
            // and 7.2 gives 7; any other gap, 0 included, gives 6.
            if (value > 0 && value < 12)
            {
                double result = Math.Round(value, 0);

                // Math.Round may round up, so one is taken off to make the result the floor of the
                // gap.
                if (result > value)
                {
                    result -= 1;
                }

                value = result;
            }
            else
            {
                value = 6;
            }

            return value;
        }
    }
}
