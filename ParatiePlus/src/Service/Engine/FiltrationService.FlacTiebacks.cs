/*
 * Builds FLAC2D script lines for a ground anchor and for the soil model of a layer.
 * GenerateTiebackForFlac appends to the caller's localStage a free-length cable, a bonded grout
 * cable, a pinned link at the anchor head, an optional waler spring and the initial prestress. It
 * also advances the caller's linkCounter, so the counter must be shared across all tiebacks of a
 * script. The soil methods use the layer's own FLAC model when the script model is INHERIT or has
 * the same name, and otherwise force the script model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot.Annotations;
using CustomExtensions;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Engine;

public partial class FiltrationService : IFiltrationService
{
    /// <summary>
    /// Geometry, areas and grout values are computed first and then emitted in a fixed order: free
    /// cable, grout cable, link, waler, tension and history. The history lines go to
    /// tiebackHistories rather than localStage.
    /// </summary>
    private void GenerateTiebackForFlac(
        ref List<string> localStage,
        TieBack currentTieback,
        Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO,
        string tiebackSlotName,
        int stageIndex,
        Stage currentstage,
        Dictionary<TieBack, Dictionary<Stage, TieBackStageDependentData>> tiebackStageDepend,
        ref int linkCounter,
        ref List<string> tiebackHistories
    )
    {
        // The anchor runs from the head at (X, Z) back along this angle. Both cable segments
        // subtract their length times cos and sin from the head coordinates.
        var angleRadians = ((currentTieback.Angle.Value.Value)).ToRadians();

        // Worked example: X=10, Z=-2, angle 30°, free length 5 gives startX = 10 - 5·0.866 = 5.67
        // and startY = -2 - 5·0.5 = -4.5. This point is the free end and also the start of the
        // bond.
        var startX = currentTieback.X.Value.Value - currentTieback.FreeLength.Value.Value * Math.Cos(angleRadians);
        var startY = currentTieback.Z.Value.Value - currentTieback.FreeLength.Value.Value * Math.Sin(angleRadians);

        // The end of the bond is measured from the head over free plus bond length, so the grout
        // cable spans from (startX, startY) to here.
        var endX = currentTieback.X.Value.Value - (currentTieback.FreeLength.Value.Value + currentTieback.BondLength.Value.Value) * Math.Cos(angleRadians);
        var endY = currentTieback.Z.Value.Value - (currentTieback.FreeLength.Value.Value + currentTieback.BondLength.Value.Value) * Math.Sin(angleRadians);

        double areaStrands;

        if (currentTieback.Section.TiebackSectionType == TiebackSectionTypeEnum.STRANDS_BARS)
        {
            areaStrands = currentTieback.Section.StrandArea.Value.Value * currentTieback.Section.BarNumber; //cross-sectional-area ,  m2 - area of strand bar. This is the cross-sectional area of the reinforcing element
        }
        else if (currentTieback.Section.TiebackSectionType == TiebackSectionTypeEnum.SOLID_BARS) //area=π*d2 /4
        {
            // Example: a 0.032 m solid bar gives π·0.001024/4 ≈ 8.04e-4 m² per bar, which is then
            // multiplied by BarNumber.
            areaStrands = Math.Pow(currentTieback.Section.SolidBarDiameter.Diameter.Value.Value, 2) * Math.PI / 4 *
                          currentTieback.Section.BarNumber;
        }
        else
        {
            // For any other section type, StrandArea is used as is, without multiplying by
            // BarNumber.
            areaStrands = currentTieback.Section.StrandArea.Value.Value;
        }

        // AlfaCoefficient enlarges the drilled diameter. With drilling 0.15 and alfa 1.2, the
        // effective diameter is 0.18, giving an area of π·0.0324/4 ≈ 0.0254.
        var areaGrout = Math.PI * Math.Pow(currentTieback.DrillingDiameter.Value.Value * currentTieback.AlfaCoefficient, 2) / 4; //cross-sectional-area ,  m2 - area for the Pile

        var strandsTension = currentTieback.PreStress.Value.Value;
        // This uses the same enlarged diameter: π·1.2·0.15 ≈ 0.565.
        var groutPerimeter = Math.PI * currentTieback.AlfaCoefficient.Value.Value * currentTieback.DrillingDiameter.Value.Value;

        double groutCohesion;
        // Skin resistance times perimeter gives bond strength per unit cable length. With Qskin
        // 100, that is about 56.5.
        groutCohesion = currentTieback.Qskin.Value.Value * groutPerimeter;

        double groutFriction = 0;
        double groutDisplacement;

        // Use the tieback value if set, otherwise use project default
        if (currentTieback.Flac_TypicalGroutMovement != null)
        {
            groutDisplacement = currentTieback.Flac_TypicalGroutMovement.Value.Value;
        }
        else
        {
            // The 0.005 m default is defined in the M_KN_S_K system and converted, so the result
            // is in the project's length unit, as the tieback value is.
            groutDisplacement = UomSystem.Convert(
                    new PhysicalLength(0.005),
                    UomSystemEnum.M_KN_S_K,
                    ServiceLocator.MainModelService.GetProject().ProjectUom
                ).Value;
        }

        // Defensive check: ensure groutDisplacement is positive to prevent division by zero
        if (groutDisplacement <= 0)
        {
            // Fallback: derive from drilling diameter
            groutDisplacement = currentTieback.DrillingDiameter.Value.Value * 0.025; // 2.5% of diameter
        }

        // Stiffness is bond strength divided by the displacement needed to mobilise it. With the
        // example values, 56.5 / 0.005 ≈ 11300.
        double groutStiffness = groutCohesion / groutDisplacement;

        localStage.Add($"; Generating the tieback {currentTieback.Name}:{currentTieback.Id}");

        if (currentTieback.FreeLength.Value.Value > 0)
        {
            // The free cable is one segment from the head to the start of the bond.
            localStage.Add(@$"structure cable create by-line ({DoubleToStringInvariant(currentTieback.X.Value.Value)},{DoubleToStringInvariant(currentTieback.Z.Value.Value)}) " +
                                $"({DoubleToStringInvariant(startX)},{DoubleToStringInvariant(startY)}) id 1 segments 1 group \"Free{currentTieback.Id}\" slot \"{tiebackSlotName}\"");

            // All grout values on the free cable are zero and yield-compression is 0, so only the
            // strand section and its Young modulus set its response.
            localStage.Add(@$"structure cable property young {DoubleToStringInvariant(currentTieback.Section.StrandRebarMaterial.Elastic.Value.Value)} " +
                                $"cross-sectional-area {DoubleToStringInvariant(areaStrands)} yield-compression 0 grout-perimeter 1 " +
                                $"grout-stiffness 0 grout-cohesion 0 grout-friction 0 spacing {DoubleToStringInvariant(currentTieback.HorizontalSpacing.Value.Value)} " +
                                $"range group \"{tiebackSlotName}=Free{currentTieback.Id}\"");

            localStage.Add(string.Empty);
        }

        // The bond section needs a grout material for its modulus. Without one, generation stops
        // with a localized error.
        if (currentTieback.BondLength.Value.Value > 0)
        {
            if (currentTieback.Section.GroutConcreteMaterial == null)
            {
                throw new Exception(Flac2DRes.ErrorAnchorFoundation);
            }

            // Math.Round uses round-half-to-even. A 8 m bond with a 0.5 m zone gives 16 segments,
            // while a ratio of 2.5 gives 2.
            localStage.Add(@$"structure cable create by-line ({DoubleToStringInvariant(startX)},{DoubleToStringInvariant(startY)}) " +
                                $"({DoubleToStringInvariant(endX)},{DoubleToStringInvariant(endY)}) id 1 " +
                                $"segments {(DoubleToStringInvariant(Math.Round(currentTieback.BondLength.Value.Value / flac2DInterfacePropertiesTO.ZoneLengthDefault.Value.Value,0)))} "+
                                $"group \"Grout{currentTieback.Id}\" slot \"{tiebackSlotName}\"");

            // Here the cable takes the grout modulus and enlarged area, and carries the computed
            // bond values.
            localStage.Add(@$"structure cable property young {DoubleToStringInvariant(currentTieback.Section.GroutConcreteMaterial.Elastic.Value.Value)} " +
                                $"cross-sectional-area {DoubleToStringInvariant(areaGrout)} " +
                                $"grout-perimeter {DoubleToStringInvariant(groutPerimeter)} grout-stiffness {DoubleToStringInvariant(groutStiffness)} " +
                                $"grout-cohesion {DoubleToStringInvariant(groutCohesion)} " +
                                $"grout-friction {DoubleToStringInvariant(groutFriction)} spacing {DoubleToStringInvariant(currentTieback.HorizontalSpacing.Value.Value)} " +
                                $"range group \"{tiebackSlotName}=Grout{currentTieback.Id}\"");
            localStage.Add(string.Empty);
        }

        //Delete any existing links at this anchor location.
        localStage.Add(@$"structure link delete range position-x {DoubleToStringInvariant(currentTieback.X.Value.Value)} " +
                            $"position-y {DoubleToStringInvariant(currentTieback.Z.Value.Value)} structure-type cable");

        // The group name carries linkCounter, so each tieback's link gets its own group only while
        // the counter keeps increasing across calls.
        localStage.Add($"structure link create group \"Link{linkCounter}\" slot \"{tiebackSlotName}\" target node range " +
        $"position-x {DoubleToStringInvariant(currentTieback.X.Value.Value)} " +
        $"position-y {DoubleToStringInvariant(currentTieback.Z.Value.Value)} structure-type cable ");

        // A free rotation attachment leaves the head pinned to the wall node.
        localStage.Add(@$"structure link attach rotation free range group ""{tiebackSlotName}=Link{linkCounter}"" ");
        localStage.Add(string.Empty);

        if (currentTieback.HasWaler)
        {
            var walerStiffness = CalculateWalerStiffness(currentTieback);
            localStage.Add($"; Generating the waler {currentTieback.Waler.Name}:{currentTieback.Waler.Id}");
            // The waler adds a linear spring along x with the stiffness from
            // CalculateWalerStiffness.
            localStage.Add(@$"structure link attach x linear range group ""{tiebackSlotName}=Link{linkCounter}""");
            localStage.Add(@$"structure link property x stiffness {DoubleToStringInvariant(walerStiffness)} range group ""{tiebackSlotName}=Link{linkCounter}""");
            localStage.Add(string.Empty);
            // This runs after the free-rotation attach, so with a waler the head ends up
            // rotationally rigid.
            localStage.Add(@$"structure link attach rotation rigid range group ""{tiebackSlotName}=Link{linkCounter}""");
            localStage.Add(string.Empty);
        }

        // Adjust initial tension — applies to a free length only.
        if (currentTieback.FreeLength.Value.HasValue)
        {
            // Tension is applied only to the free cable group. Without a free length, no prestress
            // is emitted even when PreStress is non-zero.
            if (currentTieback.FreeLength.Value.Value > 0)
            {
                if (Math.Abs(strandsTension) > 0)
                {
                    localStage.Add("; Adjust initial tension");
                    localStage.Add(
                        @$"structure cable apply tension value {DoubleToStringInvariant(strandsTension)} range group ""{tiebackSlotName}=Free{currentTieback.Id}""");
                }
                else
                {
                    // A zero PreStress leaves the free cable unstressed and writes only this
                    // script comment.
                    localStage.Add("; Does not Adjust initial tension since it is a Passive anchor (tension=0)");
                }
            }
        }

        // The counter advances only after every command that uses it, so the next tieback starts a
        // new link group.
        linkCounter++;
        var activeStagesCount = 0;

        // Every pass reads the entry for the stage at position i, so the result is the number of
        // earlier stages where the tieback is active, and the history is generated only when it
        // first appears. Missing keys in either dictionary
        // throw KeyNotFoundException.
        for (int i = 0; i < stageIndex - 1; i++)
        {
            // The stage list is read through the current stage's Parent, so stageIndex is an index
            // into that same list.
            if (tiebackStageDepend[currentTieback][currentstage.Parent.StageList[i]].Active) activeStagesCount++;
        }
        if (activeStagesCount <= 0)
        {
            GenerateTiebackHistory(ref tiebackHistories, currentTieback);
        }
    }

    private void GenerateSoilAttForFlac(ref List<string> generateScripForFlac, SoilLayer soilLayer,
        Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, FLACScriptSoilModelEnum soilModelEnum,
        string rangeGroup)
    {
        // Two different enum types are compared by their ToString names, so a match needs
        // identically spelled members.
        if (soilModelEnum == FLACScriptSoilModelEnum.INHERIT ||
            soilLayer.Soil.Flac_SoilModel.ToString().Equals(soilModelEnum.ToString()))
        {
            switch (soilLayer.Soil.Flac_SoilModel)
            {
                case FLACSoilModelEnum.SOFT_SOIL:
                    break;
                case FLACSoilModelEnum.ELASTIC:
                    // The false flag here marks that the layer's own model is used, in contrast
                    // with the true flag passed when a model is forced.
                    AddGranuralSoilAttributesToScript(ref generateScripForFlac, FLACSoilModelEnum.ELASTIC, soilLayer,
                        flac2DInterfacePropertiesTO, false, rangeGroup);
                    break;
                case FLACSoilModelEnum.MOHR_COULOMB:
                    AddGranuralSoilAttributesToScript(ref generateScripForFlac, FLACSoilModelEnum.MOHR_COULOMB,
                        soilLayer, flac2DInterfacePropertiesTO, false, rangeGroup);
                    break;
                case FLACSoilModelEnum.MODIFIED_CAMCLAY:
                    AddGranuralSoilAttributesToScript(ref generateScripForFlac, FLACSoilModelEnum.MODIFIED_CAMCLAY, soilLayer,
                        flac2DInterfacePropertiesTO, false, rangeGroup);
                    break;
            }
        }

        else
        {
            // When the names differ, the script-level model overrides the layer's model.
            AssignDefaultSoilModelAttributes(
                ref generateScripForFlac, flac2DInterfacePropertiesTO, soilLayer, soilModelEnum, rangeGroup
            );
        }
    }

    /// <summary>
    /// Only ELASTIC, MOHR_COULOMB and MODIFIED_CAMCLAY produce lines here, each with the flag set
    /// to true. Any other script model adds nothing.
    /// </summary>
    private void AssignDefaultSoilModelAttributes(
        ref List<string> generateScripForFlac, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO,
        SoilLayer soilLayer, FLACScriptSoilModelEnum soilModelEnum, string rangeGroup
    )
    {
        if (soilModelEnum == FLACScriptSoilModelEnum.ELASTIC)
        {
            AddGranuralSoilAttributesToScript(ref generateScripForFlac, FLACSoilModelEnum.ELASTIC, soilLayer,
                flac2DInterfacePropertiesTO, true, rangeGroup);
        }

        else if (soilModelEnum == FLACScriptSoilModelEnum.MOHR_COULOMB)
        {
            AddGranuralSoilAttributesToScript(
                ref generateScripForFlac, FLACSoilModelEnum.MOHR_COULOMB, soilLayer, flac2DInterfacePropertiesTO, true,
                rangeGroup);
        }

        else if (soilModelEnum == FLACScriptSoilModelEnum.MODIFIED_CAMCLAY)
        {
            AddGranuralSoilAttributesToScript(ref generateScripForFlac, FLACSoilModelEnum.MODIFIED_CAMCLAY,
                soilLayer, flac2DInterfacePropertiesTO, true, rangeGroup);
        }
    }
}
