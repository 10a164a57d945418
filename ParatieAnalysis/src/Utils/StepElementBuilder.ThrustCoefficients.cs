/*
 * Builds step-change elements for the earth thrust coefficients of one soil layer against one wall
 * during a stage. Each non-earthquake method reads two records keyed by soil name, wall id and
 * side. A value forced in an earlier step stops recalculation, and the last assigned value stops
 * repeats. The method computes the coefficient with SoilAnalyzer, appends a StepChangeElement only
 * when the result differs, and writes the new value back so the next call compares against it.
 * Passive coefficients fall back to a beta-safe calculation when the first result is NaN. The
 * earthquake methods keep no such state and, for non-water soil, emit two variants each time,
 * computed with a direction flag of true and then false.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using SolreNix;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatieAnalysis.Input;
using ParatieAnalysis.Settings;
using QuaveVia;
using System.Collections.Generic;

namespace ParatieAnalysis.Utils;

public partial class StepElementBuilder
{
    /// <summary>
    /// Emits a D_KACV change for the downhill side (side flag false) of this layer and wall, unless
    /// a forced value exists or the computed value equals the last assigned one.
    /// lastAssignedStepData is both read and updated, while lastForcedStepData is only read.
    /// elements receives at most one entry per call.
    /// </summary>
    private static void RedefineDownhillClayActiveThrustCoefficientAtCriticalState(Project project, Stage stage, SoilProperties soilProperty,
        SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
        Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData,
        List<IBaseStageElement> elements)
    {
        // The wall's translated name becomes the description attached to any StepChangeElement
        // created below.
        var description = ElementNameTranslator.TranslateElement(wall, wall.Name);

        var analysisSetting = stage.Parent.AnalysisProperty;

        // Both lookups use the same key (soil name, wall id and the downhill side flag), so the
        // forced check and the repeat check refer to one record. Either lookup may return null
        // when nothing was stored for that key, which the null-conditional accesses below allow
        // for.
        var lastAssignedChangingParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
        var lastForcedStepChangingParameters = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);

        // A forced value wins over any calculation. The method returns before SoilAnalyzer is
        // called, so it produces neither an element nor an update to the last-assigned record.
        if (lastForcedStepChangingParameters?.DownhillClayActiveThrustCoefficientAtCriticalState != null)
        {
            Logger.Debug("DownhillClayActiveThrustCoefficientAtCriticalState parameter already forced; no redefinition required");
            return;
        }

        // lastValue stays null when no coefficient has been assigned yet for this key, so the
        // first non-null computed value always differs from it and is emitted.
        double? lastValue = null;

        if (lastAssignedChangingParameters?.DownhillClayActiveThrustCoefficientAtCriticalState != null)
        {
            lastValue = lastAssignedChangingParameters.DownhillClayActiveThrustCoefficientAtCriticalState.Value;
        }
        
        // A null result means no coefficient is available for this layer. The method then adds
        // nothing and leaves the last-assigned record untouched.
        double? d_kacv = SoilAnalyzer.GetDownhillClayActiveThrustCoefficientAtCriticalState(project, wall, stage, analysisSoilLayer, designAssumption);

        if (d_kacv != null)
        {
            // This compares nullable doubles. With lastValue 0.40 and a new result of 0.40,
            // nothing is emitted. With a new result of 0.42, or with lastValue null, an element is
            // added and 0.42 is stored as the new reference.
            if (d_kacv != lastValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_KACV),
                    d_kacv, description));

                // No record exists yet for this key, so a fresh ChangingParameters is created to
                // hold this coefficient.
                if (lastAssignedChangingParameters == null)
                {
                    lastAssignedChangingParameters = new ChangingParameters();
                }

                lastAssignedChangingParameters.DownhillClayActiveThrustCoefficientAtCriticalState = d_kacv;
                // Writing the record back registers it under the same key, and the next call for
                // this layer, wall and side reads it as its lastValue.
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id, false, lastAssignedChangingParameters);
            }
        }
    }

    /// <summary>
    /// Follows the same flow as the active critical-state method, but for D_KPCV, with one extra
    /// step: a NaN result is replaced by the beta-safe calculation before the null and change
    /// checks.
    /// </summary>
    private static void RedefineDownhillClayPassiveThrustCoefficientAtCriticalState(Project project, Stage stage, SoilProperties soilProperty,
        SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
        Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData,
        List<IBaseStageElement> elements)
    {
        var description = ElementNameTranslator.TranslateElement(wall, wall.Name);

        var analysisSetting = stage.Parent.AnalysisProperty;


        var lastAssignedChangingParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
        var lastForcedStepChangingParameters = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);

        if (lastForcedStepChangingParameters?.DownhillClayPassiveThrustCoefficientAtCriticalState != null)
        {
            Logger.Debug("DownhillClayPassiveThrustCoefficientAtCriticalState parameter already forced; no redefinition required");
            return;
        }

        double? lastValue = null;

        if (lastAssignedChangingParameters?.DownhillClayPassiveThrustCoefficientAtCriticalState != null)
        {
            lastValue = lastAssignedChangingParameters.DownhillClayPassiveThrustCoefficientAtCriticalState.Value;
        }

        double? d_kpcv = SoilAnalyzer.GetDownhillClayPassiveThrustCoefficientAtCriticalState(project, wall, stage, analysisSoilLayer, designAssumption);

        // NaN is tested only on a non-null result. The replacement value then goes through the
        // same null and change checks as a directly computed one: for example, a NaN result
        // followed by a beta-safe 3.1 emits 3.1 when lastValue differs from it.
        if (d_kpcv!=null && double.IsNaN(d_kpcv.Value))
        {
            d_kpcv = SoilAnalyzer.GetDownhillClayPassiveThrustCoefficientAtCriticalStateBetaSafe(project, wall, stage, analysisSoilLayer, designAssumption);
            // The remark is appended right after the fallback call and ahead of any step-change
            // element, so in the output it comes before the D_KPCV value it explains.
            elements.Add(new RemarkElement("D-Kpcv redefined with the assumption beta = phi"));

        }

        if (d_kpcv != null)
        {
            if (d_kpcv != lastValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_KPCV),
                    d_kpcv, description));

                if (lastAssignedChangingParameters == null)
                {
                    lastAssignedChangingParameters = new ChangingParameters();
                }

                lastAssignedChangingParameters.DownhillClayPassiveThrustCoefficientAtCriticalState = d_kpcv;
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id, false, lastAssignedChangingParameters);
            }
        }
    }

    /// <summary>
    /// Peak-angle counterpart for the downhill active coefficient (D_KAPEAK). It uses the same
    /// downhill key, the same forced-value early return and the same change-only emission, and has
    /// no NaN fallback.
    /// </summary>
    private static void RedefineDownhillClayActiveThrustCoefficientAtPeakAngle(Project project, Stage stage, SoilProperties soilProperty,
        SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
        Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData,
        List<IBaseStageElement> elements)
    {
        var description = ElementNameTranslator.TranslateElement(wall, wall.Name);

        var analysisSetting = stage.Parent.AnalysisProperty;

        var lastAssignedChangingParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
        var lastForcedStepChangingParameters = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);

        if (lastForcedStepChangingParameters?.DownhillClayActiveThrustCoefficientAtPeakAngle != null)
        {
            Logger.Debug("DownhillClayActiveThrustCoefficientAtPeakAngle parameter already forced; no redefinition required");
            return;
        }

        double? lastValue = null;

        if (lastAssignedChangingParameters?.DownhillClayActiveThrustCoefficientAtPeakAngle != null)
        {
            lastValue = lastAssignedChangingParameters.DownhillClayActiveThrustCoefficientAtPeakAngle.Value;
        }

        double? d_kapeak = SoilAnalyzer.GetDownhillClayActiveThrustCoefficientAtPeakAngle(project, wall, stage, analysisSoilLayer, designAssumption);

        if (d_kapeak != null)
        {
            if (d_kapeak != lastValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_KAPEAK),
                    d_kapeak, description));

                if (lastAssignedChangingParameters == null)
                {
                    lastAssignedChangingParameters = new ChangingParameters();
                }

                lastAssignedChangingParameters.DownhillClayActiveThrustCoefficientAtPeakAngle = d_kapeak;
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id, false, lastAssignedChangingParameters);
            }
        }
    }

    /// <summary>
    /// Handles the downhill passive coefficient at peak angle (D_KPPEAK), applying the passive NaN
    /// fallback before the usual forced, compare and store sequence.
    /// </summary>
    private static void RedefineDownhillClayPassiveThrustCoefficientAtPeakAngle(Project project, Stage stage, SoilProperties soilProperty,
        SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
        Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData,
        List<IBaseStageElement> elements)
    {
        var description = ElementNameTranslator.TranslateElement(wall, wall.Name);

        var analysisSetting = stage.Parent.AnalysisProperty;


        var lastAssignedChangingParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
        var lastForcedStepChangingParameters = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);

        if (lastForcedStepChangingParameters?.DownhillClayPassiveThrustCoefficientAtPeakAngle != null)
        {
            Logger.Debug("DownhillClayPassiveThrustCoefficientAtPeakAngle parameter already forced; no redefinition required");
            return;
        }

        double? lastValue = null;

        if (lastAssignedChangingParameters?.DownhillClayPassiveThrustCoefficientAtPeakAngle != null)
        {
            lastValue = lastAssignedChangingParameters.DownhillClayPassiveThrustCoefficientAtPeakAngle.Value;
        }

        double? d_kppeak = SoilAnalyzer.GetDownhillClayPassiveThrustCoefficientAtPeakAngle(project, wall, stage, analysisSoilLayer, designAssumption);
        // When the first calculation gives NaN, the beta-safe variant is tried. The remark is
        // added only if that variant returns a value, and a null from it makes the whole method
        // add nothing.
        if (d_kppeak != null && double.IsNaN(d_kppeak.Value))
        {
            d_kppeak = SoilAnalyzer.GetDownhillClayPassiveThrustCoefficientAtPeakAngleBetaSafe(project, wall, stage, analysisSoilLayer, designAssumption);
            if(d_kppeak != null)
            {
                elements.Add(new RemarkElement("D-Kppeak redefined with the assumption beta = phi"));
            }
        }

        if (d_kppeak != null)
        {
            if (d_kppeak != lastValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_KPPEAK),
                    d_kppeak, description));

                if (lastAssignedChangingParameters == null)
                {
                    lastAssignedChangingParameters = new ChangingParameters();
                }

                // The stored value is the one actually emitted, which is the beta-safe result when
                // the fallback ran, so the next call compares against that.
                lastAssignedChangingParameters.DownhillClayPassiveThrustCoefficientAtPeakAngle = d_kppeak;
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id, false, lastAssignedChangingParameters);
            }
        }
    }


    /// <summary>
    /// Handles the uphill active coefficient (U_KA). Unlike the downhill methods, every lookup and
    /// the final store pass the side flag true, so uphill and downhill values for the same soil and
    /// wall are tracked in separate records.
    /// </summary>
    private static void RedefineUphillActiveThrustCoefficient(Project project, Stage stage, SoilProperties soilProperty,
        SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
        Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData,
        List<IBaseStageElement> elements)
    {
        var description = ElementNameTranslator.TranslateElement(wall, wall.Name);

        var analysisSetting = stage.Parent.AnalysisProperty;

        var lastAssignedChangingParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
        var lastForcedStepChangingParameters = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);

        if (lastForcedStepChangingParameters?.UphillActiveThrustCoefficient != null)
        {
            Logger.Debug("UphillActiveThrustCoefficient parameter already forced; no redefinition required");
            return;
        }

        double? lastValue = null;

        if (lastAssignedChangingParameters?.UphillActiveThrustCoefficient != null)
        {
            lastValue = lastAssignedChangingParameters.UphillActiveThrustCoefficient.Value;
        }

        double? u_ka = SoilAnalyzer.GetUphillActiveThrustCoefficient(project, wall, stage, analysisSoilLayer, designAssumption);

        if (u_ka != null)
        {
            if (u_ka != lastValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.U_KA),
                    u_ka, description));

                if (lastAssignedChangingParameters == null)
                {
                    lastAssignedChangingParameters = new ChangingParameters();
                }

                lastAssignedChangingParameters.UphillActiveThrustCoefficient = u_ka;
                // The side flag true here must match the one used in both lookups above, or the
                // next call would compare against a different record.
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id, true, lastAssignedChangingParameters);
            }
        }
    }

    /// <summary>
    /// Emits the two uphill active earthquake coefficients, U_KAED and U_KAEW, for one layer. It
    /// takes no step-data containers, so there is no forced-value check and no comparison with a
    /// last assigned value. Both elements are added on every call for non-water soil, with whatever
    /// values the analyzer returns.
    /// </summary>
    private static void RedefineUphillEarthQuakeActiveThrustCoefficient(Project project, Stage stage, SoilProperties soilProperty,
       SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
       Wall wall, DesignAssumption designAssumption,
       List<IBaseStageElement> elements)
    {
        
        // A layer whose soil behaviour is WATER gets no earthquake coefficients, and the method
        // adds nothing for it.
        if (analysisSoilLayer.SoilLayer.Soil.Behaviour != SoilBehaviourEnum.WATER)
        {
            var description = ElementNameTranslator.TranslateElement(wall, wall.Name);

            var analysisSetting = stage.Parent.AnalysisProperty;

            // The reverse flag comes from comparing this wall with LeftWall. It is passed
            // unchanged to both calculations together with khCurrent, so the two results differ
            // only in the boolean argument before reverse.
            bool? reverse = IsReverse(LeftWall, wall);
            // The call with true gives the value emitted as U_KAED, and the call with false below
            // gives U_KAEW.
            double? u_kaed = SoilAnalyzer.GetUphillActiveThrustCoefficientForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, true, reverse, khCurrent);
            elements.Add(new StepChangeElement(soilProperty.SoilName,
           StepChangeElement.GetParameterString(ChangeVarNames.U_KAED), u_kaed, description));

            double? u_kaew = SoilAnalyzer.GetUphillActiveThrustCoefficientForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, false, reverse, khCurrent);
            elements.Add(new StepChangeElement(soilProperty.SoilName,
           StepChangeElement.GetParameterString(ChangeVarNames.U_KAEW), u_kaew, description));
        }
    }

    /// <summary>
    /// Handles the downhill active coefficient (D_KA) under the downhill side flag false, following
    /// the same forced, compare and store sequence.
    /// </summary>
    private static void RedefineDownhillActiveThrustCoefficient(Project project, Stage stage, SoilProperties soilProperty,
        SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
        Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData,
        List<IBaseStageElement> elements)
    {
        var description = ElementNameTranslator.TranslateElement(wall, wall.Name);

        var analysisSetting = stage.Parent.AnalysisProperty;

        var lastAssignedChangingParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);
        var lastForcedStepChangingParameters = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, false);

        if (lastForcedStepChangingParameters?.DownhillActiveThrustCoefficient != null)
        {
            Logger.Debug("DownhillActiveThrustCoefficient parameter already forced; no redefinition required");
            return;
        }

        double? lastValue = null;

        if (lastAssignedChangingParameters?.DownhillActiveThrustCoefficient != null)
        {
            lastValue = lastAssignedChangingParameters.DownhillActiveThrustCoefficient.Value;
        }

        double? d_ka = SoilAnalyzer.GetDownhillActiveThrustCoefficient(project, wall, stage, analysisSoilLayer, designAssumption);

        if (d_ka != null)
        {
            if (d_ka != lastValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.D_KA),
                    d_ka, description));

                if (lastAssignedChangingParameters == null)
                {
                    lastAssignedChangingParameters = new ChangingParameters();
                }

                lastAssignedChangingParameters.DownhillActiveThrustCoefficient = d_ka;
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id, false, lastAssignedChangingParameters);
            }
        }
    }

    /// <summary>
    /// Downhill counterpart of the uphill earthquake method. It applies the same WATER guard and
    /// passes the same reverse and khCurrent arguments, emitting D_KAED from the true call and
    /// D_KAEW from the false call.
    /// </summary>
    private static void RedefineDownhillEarthQuakeActiveThrustCoefficient(Project project, Stage stage, SoilProperties soilProperty,
       SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
       Wall wall, DesignAssumption designAssumption,
       List<IBaseStageElement> elements)
    {
        
        if (analysisSoilLayer.SoilLayer.Soil.Behaviour != SoilBehaviourEnum.WATER)
        {
            var description = ElementNameTranslator.TranslateElement(wall, wall.Name);

            var analysisSetting = stage.Parent.AnalysisProperty;

            bool? reverse = IsReverse(LeftWall, wall);
            double? d_kaed = SoilAnalyzer.GetDownhillActiveThrustCoefficientForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, true, reverse, khCurrent);
            elements.Add(new StepChangeElement(soilProperty.SoilName,
           StepChangeElement.GetParameterString(ChangeVarNames.D_KAED), d_kaed, description));

            double? d_kaew = SoilAnalyzer.GetDownhillActiveThrustCoefficientForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, false, reverse, khCurrent);
            // No change check is made, so calling again with the same inputs appends the same two
            // elements again.
            elements.Add(new StepChangeElement(soilProperty.SoilName,
           StepChangeElement.GetParameterString(ChangeVarNames.D_KAEW), d_kaew, description));
        }

    }


    /// <summary>
    /// Handles the uphill passive coefficient (U_KP) with side flag true, combining the uphill
    /// record key with the passive NaN fallback.
    /// </summary>
    private static void RedefineUphillPassiveThrustCoefficient(Project project, Stage stage, SoilProperties soilProperty,
        SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
        Wall wall, DesignAssumption designAssumption, ref StepDependentDataContainer lastAssignedStepData, ref StepDependentDataContainer lastForcedStepData,
        List<IBaseStageElement> elements)
    {
        var description = ElementNameTranslator.TranslateElement(wall, wall.Name);

        var analysisSetting = stage.Parent.AnalysisProperty;

        var lastAssignedChangingParameters = lastAssignedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);
        var lastForcedStepChangingParameters = lastForcedStepData.GetChangingParametersAssignedInLayerWallAndSide(soilProperty.SoilName, wall.Id, true);

        if (lastForcedStepChangingParameters?.UphillPassiveThrustCoefficient != null)
        {
            Logger.Debug("UphillPassiveThrustCoefficient parameter already forced; no redefinition required");
            return;
        }

        double? lastValue = null;

        if (lastAssignedChangingParameters?.UphillPassiveThrustCoefficient != null)
        {
            lastValue = lastAssignedChangingParameters.UphillPassiveThrustCoefficient.Value;
        }

        double? u_kp = SoilAnalyzer.GetUphillPassiveThrustCoefficient(project, wall, stage, analysisSoilLayer, designAssumption);

        // As in the peak-angle passive method, the remark is written only when the beta-safe
        // result is non-null. A null fallback leaves nothing emitted or stored.
        if (u_kp != null && double.IsNaN(u_kp.Value))
        {
            u_kp = SoilAnalyzer.GetUphillPassiveThrustCoefficientBetaSafe(project, wall, stage, analysisSoilLayer, designAssumption);
            if( u_kp != null)
            {
                elements.Add(new RemarkElement("U-Kp redefined with the assumption beta = phi"));
            }
        }

        if (u_kp != null)
        {
            if (u_kp != lastValue)
            {
                elements.Add(new StepChangeElement(soilProperty.SoilName,
                    StepChangeElement.GetParameterString(ChangeVarNames.U_KP),
                    u_kp, description));

                if (lastAssignedChangingParameters == null)
                {
                    lastAssignedChangingParameters = new ChangingParameters();
                }

                lastAssignedChangingParameters.UphillPassiveThrustCoefficient = u_kp;
                lastAssignedStepData.SetLastAssignedChangingParameters(soilProperty.SoilName, wall.Id, true, lastAssignedChangingParameters);
            }
        }
    }

    /// <summary>
    /// Emits the uphill passive earthquake coefficients U_KPED and U_KPEW. Each result is checked
    /// for NaN on its own and replaced by the beta-safe earthquake variant called with the same
    /// direction flag, reverse value and khCurrent. No remark element is added for that replacement
    /// here.
    /// </summary>
    private static void RedefineUphillEarthQuakePassiveThrustCoefficient(Project project, Stage stage, SoilProperties soilProperty,
       SoilLayer originalSoilLayer, AnalysisSoilLayer analysisSoilLayer,
       Wall wall, DesignAssumption designAssumption,
       List<IBaseStageElement> elements)
    {
        
        if (analysisSoilLayer.SoilLayer.Soil.Behaviour != SoilBehaviourEnum.WATER)
        {
            var description = ElementNameTranslator.TranslateElement(wall, wall.Name);

            var analysisSetting = stage.Parent.AnalysisProperty;

            bool? reverse = IsReverse(LeftWall, wall);
            
            double? u_kped = SoilAnalyzer.GetUphillPassiveThrustCoefficientForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, true, reverse, khCurrent);

            // This check applies only to the true-flag result. The false-flag value below gets its
            // own check.
            if(u_kped != null && double.IsNaN(u_kped.Value))
            {
                u_kped = SoilAnalyzer.GetUphillPassiveThrustCoefficientBetaSafeForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, true, reverse, khCurrent);

            }

            elements.Add(new StepChangeElement(soilProperty.SoilName,
           StepChangeElement.GetParameterString(ChangeVarNames.U_KPED), u_kped, description));

            // This is computed after the U_KPED element has been added, so for non-water soil the
            // output order is U_KPED and then U_KPEW.
            double? u_kpew = SoilAnalyzer.GetUphillPassiveThrustCoefficientForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, false, reverse, khCurrent);

            if (u_kpew != null && double.IsNaN(u_kpew.Value))
            {
                u_kpew = SoilAnalyzer.GetUphillPassiveThrustCoefficientBetaSafeForEarthquake(project, wall, stage, analysisSoilLayer, designAssumption, false, reverse, khCurrent);

            }

            // The element is added whatever the final value is, whether it came directly or from
            // the beta-safe fallback.
            elements.Add(new StepChangeElement(soilProperty.SoilName,
           StepChangeElement.GetParameterString(ChangeVarNames.U_KPEW), u_kpew, description));
        }
    }

    
}
