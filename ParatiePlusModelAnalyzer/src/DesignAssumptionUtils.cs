/*
 * Reads partial safety factors from a design assumption's list of named properties and applies
 * them to load intensities, soil strength parameters, earth pressure coefficients and soil
 * resistance. Each factor is found by exact name through GetDesignAssumptionProperty, and the
 * other methods build on that lookup. Most of them fall back to a neutral value when the property
 * or the assumption is missing: a factor of 1.0, or 0.0 for the VSP factors. The inelastic strain
 * method instead shows a message box and throws. The class holds no state, so its methods can be
 * called in any order.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows.Forms;
using ParatiePlusLocalization;

namespace ParatiePlusModelAnalyzer
{
    public class DesignAssumptionUtils
    {
        /// <summary>
        /// These constants are the keys compared with DesignAssumptionProperty.Name. The comparison
        /// is exact and case-sensitive, so each string must match the stored property name
        /// character for character.
        /// </summary>
        public const string DesignAssumptionDeadLoadUnfavourPropertyName = "F_dead_load_unfavour";
        public const string DesignAssumptionLiveLoadUnfavourPropertyName = "F_live_load_unfavour";
        public const string DesignAssumptionSeismicLoadPropertyName = "F_seism_load";
        public const string DesignAssumptionInelasticStrainPropertyName = "F_inelastic_strain";
        public const string DesignAssumptionFrictionAnglePropertyName = "F_Fr";
        public const string DesignAssumptionEffectiveCohesionPropertyName = "F_eff_cohe"; 
        public const string DesignAssumptionUndrainedShearStrengthPropertyName = "F_Su";
        public const string DesignAssumptionFquPropertyName = "F_Qu";
        public const string DesignAssumptionSoilResistancePropertyName = "F_Soil_Res_walls";
        public const string DesignAssumptionPermanentAnchorResistancePropertyName = "F_Anch_P";
        public const string DesignAssumptionTemporaryAnchorResistancePropertyName = "F_Anch_T";
        public const string DesignAssumptionStaticLoadPropertyName = "F_StaticLoad";
        public const string DesignAssumptionVspSeismicLoadPropertyName = "F_SeismicLoad";
        /// <summary>
        /// Scans the list in order and returns the first property whose name equals propertyName.
        /// If several properties share a name, the first one wins. Returns null when nothing
        /// matches, including for an empty list, and callers test for that null before reading
        /// Value.
        /// </summary>
        public static DesignAssumptionProperty GetDesignAssumptionProperty(List<DesignAssumptionProperty> designAssumptionProperties, string propertyName)
        {
            foreach (DesignAssumptionProperty property in designAssumptionProperties)
            {
                if (property.Name == propertyName)
                {
                    return property;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a new list holding the assumptions whose IsActive flag is set, in their original
        /// order. The section's own list is not changed, and the result is empty when none are
        /// active.
        /// </summary>
        public static List<DesignAssumption> GetActiveDesignAssumptionsList(DesignSection currentDesignSection)
        {
            List<DesignAssumption> activeDesignAssumptionsList = new List<DesignAssumption>();
            foreach (DesignAssumption da in currentDesignSection.DesignAssumptionList)
            {
                if (da.IsActive)
                {
                    activeDesignAssumptionsList.Add(da);
                }
            }

            return activeDesignAssumptionsList;
        }

        /// <summary>
        /// Returns false only when the seismic property exists and its value is exactly 0. A
        /// missing property, or any nonzero value, lets seismic loads be considered.
        /// </summary>
        public static bool CanConsiderSeismicLoads(DesignAssumption designAssumption)
        {
            bool canConsiderSeismicLoads = true;
            DesignAssumptionProperty seismicLoadDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionSeismicLoadPropertyName);
            if (seismicLoadDAProperty != null && seismicLoadDAProperty.Value == 0)
            {
                canConsiderSeismicLoads = false;
            }
            return canConsiderSeismicLoads;
        }

        /// <summary>
        /// The result scales by the ratio of the live to the dead unfavourable factor. For example,
        /// with live 1.5 and dead 1.3, an intensity of 10 becomes about 11.54. If either property
        /// is missing, the intensity is returned unchanged.
        /// </summary>
        public static double ApplyDesignAssumptionToLiveLoads(double originalIntensity, DesignAssumption designAssumption)
        {
            double multiplierFactor = 1.0;
            DesignAssumptionProperty liveDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionLiveLoadUnfavourPropertyName);
            DesignAssumptionProperty staticDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionDeadLoadUnfavourPropertyName);
            if (liveDAProperty != null && staticDAProperty != null)
            {
                multiplierFactor = liveDAProperty.Value / staticDAProperty.Value;
            }
            return originalIntensity * multiplierFactor;
        }

        /// <summary>
        /// This factor has no neutral default. When the property is missing, the user sees a
        /// localized error dialog and then a plain Exception is thrown, so callers must be ready to
        /// catch it.
        /// </summary>
        public static double ApplyDesignAssumptionToInelasticStrain(double originalIntensity, DesignAssumption designAssumption)
        {
            double multiplierFactor;
            DesignAssumptionProperty inelasticStrainDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionInelasticStrainPropertyName);
            if (inelasticStrainDAProperty != null)
            {
                multiplierFactor = inelasticStrainDAProperty.Value;
            }
            else
            {
                MessageBox.Show(DesignAssumptionRes.DesignAssumptionInelasticStrainError_Message, DesignAssumptionRes.DesignAssumptionError_Caption, MessageBoxButtons.OK);
                throw new System.Exception();
            }
            return originalIntensity * multiplierFactor;
        }

        /// <summary>
        /// Multiplies directly by the dead unfavourable factor and has no fallback for a missing
        /// property. For example, 10 with a factor of 1.3 gives 13.
        /// </summary>
        public static double ApplyDesignAssumptionToDeadLoadsForSlopeStability(double originalIntensity, DesignAssumption designAssumption)
        {
            DesignAssumptionProperty deadDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionDeadLoadUnfavourPropertyName);
            return (originalIntensity * deadDAProperty.Value);
        }

        /// <summary>
        /// Multiplies directly by the live unfavourable factor and has no fallback for a missing
        /// property. For example, 10 with a factor of 1.5 gives 15.
        /// </summary>
        public static double ApplyDesignAssumptionToLiveLoadsForSlopeStability(double originalIntensity, DesignAssumption designAssumption)
        {
            DesignAssumptionProperty liveDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionLiveLoadUnfavourPropertyName);
            return originalIntensity * liveDAProperty.Value;
        }

        /// <summary>
        /// The dead factor is applied only when it exists and is positive. A zero or negative value
        /// leaves the intensity as it is.
        /// </summary>
        public static double ApplyDesignAssumptionToActionResults(double originalIntensity, DesignAssumption designAssumption)
        {
            double multiplierFactor = 1.0;
            DesignAssumptionProperty deadDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionDeadLoadUnfavourPropertyName);
            if (deadDAProperty != null && deadDAProperty.Value > 0)
            {
                multiplierFactor = deadDAProperty.Value;
            }
            return originalIntensity * multiplierFactor;
        }

        /// <summary>
        /// The friction angle is in degrees. It is factored through its tangent: atan(tan(phi) / (F
        /// * FS)). For example, 30° with F = 1.25 and FS = 1 gives tan 30° = 0.577, then 0.577 /
        /// 1.25 = 0.462, then atan(0.462) ≈ 24.8°. A null assumption or a missing property leaves
        /// only FS in the divisor.
        /// </summary>
        public static double ApplyDesignAssumptionToFrictionAngle(double originalFrictionAngle, DesignAssumption designAssumption, double FS = 1.0)
        {
            double finalFS = FS;
            if (designAssumption != null)
            {
                DesignAssumptionProperty frictionAngleCorrectionAssumProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionFrictionAnglePropertyName);
                if (frictionAngleCorrectionAssumProperty != null)
                {
                    finalFS = frictionAngleCorrectionAssumProperty.Value * FS;
                }
            }
            return (System.Math.Atan(System.Math.Tan(originalFrictionAngle * (System.Math.PI / 180)) / finalFS)) * (180 / System.Math.PI);
        }

        /// <summary>
        /// Divides the cohesion by the cohesion factor times FS, so 10 with a factor of 1.25 gives
        /// 8. When the property is missing, only FS is applied. The assumption itself is read
        /// without a null check.
        /// </summary>
        public static double ApplyDesignAssumptionToEffectiveCohesion(double originalCoeffCohesion, DesignAssumption designAssumption, double FS = 1.0)
        {
            double finalFS = FS;
            DesignAssumptionProperty effectiveCohesionDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionEffectiveCohesionPropertyName);
            if (effectiveCohesionDAProperty != null)
            {
                finalFS = effectiveCohesionDAProperty.Value * FS;
            }

            return (originalCoeffCohesion / finalFS);
        }

        /// <summary>
        /// Same pattern as the cohesion method, but it uses the undrained shear strength factor.
        /// For example, Su = 50 with a factor of 1.4 and FS = 1 gives about 35.7.
        /// </summary>
        public static double ApplyDesignAssumptionToUndrainedShearStrength(double originalShearStrength, DesignAssumption designAssumption, double FS = 1.0)
        {
            double finalFS = FS;
            DesignAssumptionProperty effectiveCohesionDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionUndrainedShearStrengthPropertyName);
            if (effectiveCohesionDAProperty != null)
            {
                finalFS = effectiveCohesionDAProperty.Value * FS;
            }

            return (originalShearStrength / finalFS);
        }

        /// <summary>
        /// The soil resistance factor raises the active coefficient only when it is greater than
        /// 1.0. For example, Ka = 0.33 with a factor of 1.4 gives 0.462. Factors of 1.0 or below, a
        /// missing property or a null assumption all return Ka unchanged.
        /// </summary>
        public static double ApplyDesignAssumptionToKa(double originalKa, DesignAssumption designAssumption)
        {
            double multiplierFactor = 1.0;
            double finalKa = originalKa;
            if (designAssumption != null)
            {
                DesignAssumptionProperty soilResistantDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionSoilResistancePropertyName);
                if (soilResistantDAProperty != null)
                {
                    multiplierFactor = soilResistantDAProperty.Value;
                }
            }

            if (multiplierFactor > 1.0)
            {
                finalKa = originalKa * multiplierFactor;
            }
            return finalKa;
        }

        /// <summary>
        /// The same soil resistance factor lowers the passive coefficient, under the same rule that
        /// it must be greater than 1.0. For example, Kp = 3.0 with a factor of 1.4 gives about
        /// 2.14.
        /// </summary>
        public static double ApplyDesignAssumptionToKp(double originalKp, DesignAssumption designAssumption)
        {
            double multiplierFactor = 1.0;
            double finalKp = originalKp;
            if (designAssumption != null)
            {
                DesignAssumptionProperty soilResistantDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionSoilResistancePropertyName);
                if (soilResistantDAProperty != null)
                {
                    multiplierFactor = soilResistantDAProperty.Value;
                }
            }

            if (multiplierFactor > 1.0)
            {
                finalKp = originalKp / multiplierFactor;
            }
            return finalKp;
        }

        /// <summary>
        /// Divides the soil resistance by the factor only when the factor is greater than 1.0. This
        /// matches the Kp treatment, so 200 with a factor of 1.4 gives about 142.9.
        /// </summary>
        public static double ApplyDesignAssumptionToSoilResistance(double soilResistance, DesignAssumption designAssumption)
        {
            double multiplierFactor = 1.0;
            double finalSoilResistance = soilResistance;
            if (designAssumption != null)
            {
                DesignAssumptionProperty soilResistantDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionSoilResistancePropertyName);
                if (soilResistantDAProperty != null)
                {
                    multiplierFactor = soilResistantDAProperty.Value;
                }
            }

            if (multiplierFactor > 1.0)
            {
                finalSoilResistance = soilResistance / multiplierFactor;
            }
            return finalSoilResistance;
        }

        /// <summary>
        /// Returns the static VSP factor, or 0.0 when the assumption or the property is absent. A
        /// 0.0 result therefore cannot tell an unset factor apart from one explicitly set to zero.
        /// </summary>
        public static double GetDesignAssumptionVSPStatic(DesignAssumption designAssumption)
        {
            double vspStaticFactor = 0.0;
            if (designAssumption != null)
            {
                DesignAssumptionProperty VspStaticDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionStaticLoadPropertyName);
                if (VspStaticDAProperty != null)
                {
                    vspStaticFactor = VspStaticDAProperty.Value;
                }
            }
            return vspStaticFactor;
        }

        /// <summary>
        /// Returns the seismic VSP factor, which is read from a different property than the one
        /// CanConsiderSeismicLoads checks. It gives 0.0 when the assumption or the property is
        /// absent.
        /// </summary>
        public static double GetDesignAssumptionVSPSeismic(DesignAssumption designAssumption)
        {
            double vspSeismicFactor = 0.0;
            if (designAssumption != null)
            {
                DesignAssumptionProperty VspSeismicDAProperty = GetDesignAssumptionProperty(designAssumption.PropertyList, DesignAssumptionVspSeismicLoadPropertyName);
                if (VspSeismicDAProperty != null)
                {
                    vspSeismicFactor = VspSeismicDAProperty.Value;
                }
            }
            return vspSeismicFactor;
        }
    }
}
