/*
 * Holds a set of optional overrides for soil and water properties as plain auto-properties, with
 * no logic, validation or link between fields. The three unit weights are shared by both sides,
 * and every other property comes as a matching uphill and downhill pair. The pairs are grouped
 * into basic strength, permeability, stiffness and clay, and seismic values. A set value can be
 * told from an unset one with HasValue, or with a null check for the two text properties, and zero
 * is a real value distinct from unset.
 */
namespace ParatieAnalysis.Utils;

/// <summary>
/// Optional soil and water parameters that may change; null means the value is not changed.
/// </summary>
public class ChangingParameters
{
    /// <summary>
    /// Every property is already null by default. UphillStiffnessMultiplier is not in this list,
    /// but it also starts null.
    /// </summary>
    public ChangingParameters()
    {
        // These assignments only repeat the defaults the language already gives, so deleting them
        // changes nothing, and a property added later starts null without a line here.
        GammaDry = null;
        GammaBuoyancy = null;
        GammaWater = null;
        UphillApparentCohesion = null;
        UphillAdhesion = null;
        UphillFrictionAngle = null;
        UphillActiveThrustCoefficient = null;
        UphillPassiveThrustCoefficient = null;
        DownhillApparentCohesion = null;
        DownhillAdhesion = null;
        DownhillFrictionAngle = null;
        DownhillActiveThrustCoefficient = null;
        DownhillPassiveThrustCoefficient = null;
        UphillPermeability = null;
        DownhillPermeability = null;
        UphillClayBehavior = null;
        UphillClayFrictionAngleAtCriticalState = null;
        UphillClayActiveThrustCoefficientAtCriticalState = null;
        UphillClayPassiveThrustCoefficientAtCriticalState = null;
        UphillClayPeakAngle = null;
        UphillClayActiveThrustCoefficientAtPeakAngle = null;
        UphillClayPassiveThrustCoefficientAtPeakAngle = null;
        UphillClayUndrainedShearStrength = null;
        UphillClayUndrainedShearStrengthGradient = null;
        UphillClayApparentCohesion = null;
        UphillClayApparentCohesionGradient = null;
        UphillClayUndrainedYoungModulus = null;
        UphillClayUndrainedSubgradeModulus = null;
        DownhillStiffnessMultiplier = null;
        DownhillClayBehavior = null;
        DownhillClayFrictionAngleAtCriticalState = null;
        DownhillClayActiveThrustCoefficientAtCriticalState = null;
        DownhillClayPassiveThrustCoefficientAtCriticalState = null;
        DownhillClayPeakAngle = null;
        DownhillClayActiveThrustCoefficientAtPeakAngle = null;
        DownhillClayPassiveThrustCoefficientAtPeakAngle = null;
        DownhillClayUndrainedShearStrength = null;
        DownhillClayUndrainedShearStrengthGradient = null;
        DownhillClayApparentCohesion = null;
        DownhillClayApparentCohesionGradient = null;
        DownhillClayUndrainedYoungModulus = null;
        DownhillClayUndrainedSubgradeModulus = null;
        UphillSeismicActiveCoefficientDry = null;
        UphillSeismicActiveCoefficientSubmerged = null;
        UphillSeismicPassiveCoefficientDry = null;
        UphillSeismicPassiveCoefficientSubmerged = null;
        UphillSeismicApparentCohesion = null;
        DownhillSeismicActiveCoefficientDry = null;
        DownhillSeismicActiveCoefficientSubmerged = null;
        DownhillSeismicPassiveCoefficientDry = null;
        DownhillSeismicPassiveCoefficientSubmerged = null;
        DownhillSeismicApparentCohesion = null;
    }

    /// <summary>
    /// The unit weights have no uphill or downhill variant, so one value covers both sides.
    /// </summary>
    public double? GammaDry { get; set; }
    public double? GammaBuoyancy { get; set; }
    public double? GammaWater { get; set; }
    /// <summary>
    /// Each side's basic set is five values, and the downhill set right after uses the same names
    /// in the same order.
    /// </summary>
    public double? UphillApparentCohesion { get; set; }
    public double? UphillAdhesion { get; set; }
    public double? UphillFrictionAngle { get; set; }
    public double? UphillActiveThrustCoefficient { get; set; }
    public double? UphillPassiveThrustCoefficient { get; set; }
    public double? DownhillApparentCohesion { get; set; }
    public double? DownhillAdhesion { get; set; }
    public double? DownhillFrictionAngle { get; set; }
    public double? DownhillActiveThrustCoefficient { get; set; }
    public double? DownhillPassiveThrustCoefficient { get; set; }
    /// <summary>
    /// Permeability is held per side, so setting one side leaves the other null.
    /// </summary>
    public double? UphillPermeability { get; set; }
    public double? DownhillPermeability { get; set; }
    
    /// <summary>
    /// This starts the uphill stiffness and clay block, and the downhill block further on repeats
    /// it property for property in the same order, including the text behaviour field.
    /// </summary>
    public double? UphillStiffnessMultiplier { get; set; }
    /// <summary>
    /// Clay behaviour is held as text, not as a number.
    /// </summary>
    public string UphillClayBehavior { get; set; }
    /// <summary>
    /// The critical-state and peak groups each store an angle beside separate active and passive
    /// coefficients. Nothing here derives the coefficients from the angle, so changing an angle
    /// leaves them null unless they are set too.
    /// </summary>
    public double? UphillClayFrictionAngleAtCriticalState { get; set; }
    public double? UphillClayActiveThrustCoefficientAtCriticalState { get; set; }
    public double? UphillClayPassiveThrustCoefficientAtCriticalState { get; set; }
    public double? UphillClayPeakAngle { get; set; }
    public double? UphillClayActiveThrustCoefficientAtPeakAngle { get; set; }
    public double? UphillClayPassiveThrustCoefficientAtPeakAngle { get; set; }
    /// <summary>
    /// Undrained strength and apparent cohesion each sit beside a separate gradient, and either
    /// value of a pair may be set while the other stays null.
    /// </summary>
    public double? UphillClayUndrainedShearStrength { get; set; }
    public double? UphillClayUndrainedShearStrengthGradient { get; set; }
    public double? UphillClayApparentCohesion { get; set; }
    public double? UphillClayApparentCohesionGradient { get; set; }
    public double? UphillClayUndrainedYoungModulus { get; set; }
    public double? UphillClayUndrainedSubgradeModulus { get; set; }
    
    public double? DownhillStiffnessMultiplier { get; set; }
    /// <summary>
    /// Being text, this accepts any string, including an empty one, without checking it against
    /// allowed values, and an empty string is not the same as null.
    /// </summary>
    public string DownhillClayBehavior { get; set; }
    public double? DownhillClayFrictionAngleAtCriticalState { get; set; }
    public double? DownhillClayActiveThrustCoefficientAtCriticalState { get; set; }
    public double? DownhillClayPassiveThrustCoefficientAtCriticalState { get; set; }
    public double? DownhillClayPeakAngle { get; set; }
    public double? DownhillClayActiveThrustCoefficientAtPeakAngle { get; set; }
    public double? DownhillClayPassiveThrustCoefficientAtPeakAngle { get; set; }
    public double? DownhillClayUndrainedShearStrength { get; set; }
    public double? DownhillClayUndrainedShearStrengthGradient { get; set; }
    public double? DownhillClayApparentCohesion { get; set; }
    public double? DownhillClayApparentCohesionGradient { get; set; }
    public double? DownhillClayUndrainedYoungModulus { get; set; }
    public double? DownhillClayUndrainedSubgradeModulus { get; set; }

    /// <summary>
    /// Seismic values are split into dry and submerged coefficients for the active and passive
    /// cases, plus one cohesion. They are separate from the static coefficients above, and this
    /// class gives no fallback between them.
    /// </summary>
    public double? UphillSeismicActiveCoefficientDry { get; set; }
    public double? UphillSeismicActiveCoefficientSubmerged { get; set; }
    public double? UphillSeismicPassiveCoefficientDry { get; set; }
    public double? UphillSeismicPassiveCoefficientSubmerged { get; set; }
    public double? UphillSeismicApparentCohesion { get; set; }

    /// <summary>
    /// The downhill seismic values mirror the uphill five in name and order.
    /// </summary>
    public double? DownhillSeismicActiveCoefficientDry { get; set; }
    public double? DownhillSeismicActiveCoefficientSubmerged { get; set; }
    public double? DownhillSeismicPassiveCoefficientDry { get; set; }
    public double? DownhillSeismicPassiveCoefficientSubmerged { get; set; }
    public double? DownhillSeismicApparentCohesion { get; set; }
}
