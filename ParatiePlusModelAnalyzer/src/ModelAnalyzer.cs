/*
 * Static queries over a wall model's design sections, stages and structural elements, plus one
 * routine that writes water surcharges. GetExcavationType classifies a section from which walls
 * are enabled and whether their exit cosine equals 1. The water methods compare the water and
 * excavation elevations returned for a wall and turn the difference into a downhill pressure.
 * SetWaterSurcharge writes that pressure into the caller's Surcharges, and
 * GetPreviewWaterSurcharge writes it into a new one. AskForSurchargesSet reads the same downhill
 * fields that SetWaterSurcharge overwrites. The Has* methods scan StructuralElementList and
 * StageList and report whether a kind of element is present.
 */
using Clipper2Lib;
using FormulasLibrary;
using log4net;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.Analysis;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Linq;
using System.Windows.Forms;

namespace ParatiePlusModelAnalyzer
{
    public static partial class ModelAnalyzer
    {
        #region Properties

        /// <summary>
        /// Typed as object; only code inside ModelAnalyzer can assign it.
        /// </summary>
        public static object ServiceLocator { get; private set; }
        
        #endregion

        /// <summary>
        /// Decision table: one enabled wall with cosine 1 gives RightSideExcavation, otherwise
        /// LeftSideExcavation. With two enabled walls, left 1 and right 1 give RightSideExcavation,
        /// left 1 and right not 1 give FacingWalls, left not 1 and right 1 give BinTypeWalls, and
        /// neither 1 gives LeftSideExcavation. With no enabled wall the final return yields
        /// RightSideExcavation.
        /// </summary>
        public static ProblemTypeEnum GetExcavationType(DesignSection designSection)
        {
            if (designSection.WallLeft != null &&  designSection.WallLeft.IsEnabled)
            {
                if (designSection.WallRight == null || designSection.WallRight.IsEnabled == false)
                {
                    // Exact floating-point equality with 1, so a cosine of 0.9999 counts as "not
                    // 1".
                    if (designSection.WallLeft.ExitCosine.Value.Value == 1)
                        return ProblemTypeEnum.RightSideExcavation;
                    else
                        return ProblemTypeEnum.LeftSideExcavation;
                }
            }
            if (designSection.WallLeft == null || designSection.WallLeft.IsEnabled == false)
            {
                if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                {
                    if (designSection.WallRight.ExitCosine.Value.Value == 1)
                        return ProblemTypeEnum.RightSideExcavation;
                    else
                        return ProblemTypeEnum.LeftSideExcavation;
                }
            }
            // Reached only when both walls exist and are enabled, because the two blocks above
            // return whenever exactly one wall is enabled.
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                {

                    if (designSection.WallLeft.ExitCosine.Value.Value == 1)
                    {
                        if (designSection.WallRight.ExitCosine.Value.Value == 1)
                            return ProblemTypeEnum.RightSideExcavation;
                        else
                            return ProblemTypeEnum.FacingWalls;

                    }
                    else
                    {
                        if (designSection.WallRight.ExitCosine.Value.Value == 1)
                            return ProblemTypeEnum.BinTypeWalls;
                        else
                            return ProblemTypeEnum.LeftSideExcavation;
                    }
                }
            }

            return ProblemTypeEnum.RightSideExcavation;

        }

        /// <summary>
        /// True only when the wall is enabled and the water elevation's Item1 lies strictly above
        /// the excavation elevation's Item1. A null wall, a disabled wall, a null water tuple or
        /// equal elevations give false.
        /// </summary>
        public static bool CheckWaterLevel(Stage stage, Wall wall)
        {
            bool resultbool = false;

            if (wall != null && wall.IsEnabled)
            {
                var excavartionElevation = GetExcavationElevationAroundWall(wall, stage);
                var waterElevation = GetWaterElevationAroundWall(stage, wall);
                if (waterElevation != null)
                {
                    if (waterElevation.Item1.Value.Value > excavartionElevation.Item1.Value.Value)
                        resultbool = true;
                    else resultbool = false;
                }
            }

            return resultbool;
        }

        /// <summary>
        /// Follows the same steps as CheckWaterLevel: the water elevation must lie strictly above
        /// the excavation elevation around an enabled wall.
        /// </summary>
        public static bool CheckWaterLevel2(Stage stage, Wall wall)
        {
            bool resultbool = false;

            if (wall != null && wall.IsEnabled)
            {
                var excavartionElevation = GetExcavationElevationAroundWall(wall, stage);
                var waterElevation = GetWaterElevationAroundWall(stage, wall);
                if (waterElevation != null)
                {
                    if (waterElevation.Item1.Value.Value > excavartionElevation.Item1.Value.Value)
                        resultbool = true;
                    else resultbool = false;
                }
            }

            return resultbool;
        }

        /// <summary>
        /// Asks the user by modal Yes/No box before a wall's downhill surcharge is replaced. The
        /// box appears only when surcharges are included and the downhill value on that wall's side
        /// is non-zero. Returns true only when the user answers Yes. A null or disabled wall gives
        /// false and shows no box.
        /// </summary>
        public static bool AskForSurchargesSet(Stage stage, Wall wall)
        {
            bool result = false;
            bool asked = false;
            if (stage.Surcharges.IncludeSurcharges)
            {
                if (wall != null && wall.IsEnabled)
                {
                    if (wall.WallPlacement == WallPlacementEnum.LEFT)
                    {
                        if (stage.Surcharges.DownhillSurchargeLeft.Value.Value != 0)
                            asked = true;
                    }
                    else
                    {
                        // Any placement other than LEFT is treated as the right side.
                        if (stage.Surcharges.DownhillSurchargeRight.Value.Value != 0)
                            asked = true;
                    }
                }

                if (asked)
                {
                    if (MessageBox.Show(GlobalRes.MessageBox_ReplaceSurcharge, GlobalRes.MessageBox_Warning, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        result = true;
                    else
                        result = false;
                }

            }

            return result;
        }

        /// <summary>
        /// Modifies and returns the same Surcharges instance it receives. The wall must not be
        /// null, because its placement is read first. Nothing changes unless the stage's
        /// water-surcharge flag for the wall's side is set and the water type is LINEAR or CUSTOM.
        /// </summary>
        public static Surcharges SetWaterSurcharge(Stage stage, Wall wall, Project project, Surcharges surcharge)
        {

            if ((wall.WallPlacement == WallPlacementEnum.LEFT && stage.Water.WaterSurchargeLeftWall) ||
                (wall.WallPlacement == WallPlacementEnum.RIGHT && stage.Water.WaterSurchargeRightWall))
            {
                var waterElevation = GetWaterElevationAroundWall(stage, wall);
                var excavartionElevation = GetExcavationElevationAroundWall(wall, stage);
                // Takes a unit weight of 10 in the M_KN_S_K system and converts it to the
                // project's unit system, so the pressure below is in project units.
                var uw = new PhysicalUnitWeight(UomSystem.Convert(new PhysicalUnitWeight(10), UomSystemEnum.M_KN_S_K, project.ProjectUom));
                double surchargeValue = 0;
                double surchargeElevation = 0;
                if (stage.Water.WaterType == WaterTypeEnum.LINEAR || stage.Water.WaterType == WaterTypeEnum.CUSTOM)
                {
                    if (waterElevation.Item1.Value.Value > excavartionElevation.Item1.Value.Value)
                    {
                        // Pressure equals the height of water above excavation times the unit
                        // weight. Example in M_KN_S_K: water at 5 and excavation at 3 give (5 - 3)
                        // * 10 = 20, applied at elevation 3.
                        surchargeValue = (waterElevation.Item1.Value.Value - excavartionElevation.Item1.Value.Value) * uw.Value.Value;
                        surchargeElevation = excavartionElevation.Item1.Value.Value;
                    }
                }

                // A zero value, which covers water at or below the excavation and other water
                // types, leaves the surcharge object untouched.
                if (surchargeValue != 0)
                {
                    // When surcharges were switched off, they are switched on and the uphill
                    // surcharge on the wall's side is reset to 0 at the excavation tuple's Item2
                    // elevation. When surcharges were already on, the existing uphill values are
                    // kept.
                    if (!surcharge.IncludeSurcharges)
                    {
                        surcharge.IncludeSurcharges = true;
                        if (wall.WallPlacement == WallPlacementEnum.LEFT)
                        {
                            surcharge.UphillSurchargeLeft = new PhysicalPressure(0);
                            surcharge.UphillElevationLeft = new PhysicalLength(excavartionElevation.Item2.Value.Value);
                        }
                        else
                        {
                            surcharge.UphillSurchargeRight = new PhysicalPressure(0);
                            surcharge.UphillElevationRight = new PhysicalLength(excavartionElevation.Item2.Value.Value); ;
                        }
                    }
                    // Math.Max with 0 keeps the written downhill pressure from going negative.
                    var previewSurcharge = 0d;
                    if (wall.WallPlacement == WallPlacementEnum.LEFT)
                    {
                        // Replaces any earlier downhill surcharge on this side.
                        // AskForSurchargesSet is the prompt that checks for such a value.
                        surcharge.DownhillSurchargeLeft = new PhysicalPressure(Math.Max(previewSurcharge, surchargeValue));
                        surcharge.DownhillElevationLeft = new PhysicalLength(surchargeElevation);
                    }
                    else
                    {
                        surcharge.DownhillSurchargeRight = new PhysicalPressure(Math.Max(previewSurcharge, surchargeValue));
                        surcharge.DownhillElevationRight = new PhysicalLength(surchargeElevation);
                    }
                }
            }

            return surcharge;
        }
        /// <summary>
        /// Runs the same calculation as SetWaterSurcharge, but into a new Surcharges instance. It
        /// does not check the stage's per-side water-surcharge flags and applies no Math.Max clamp.
        /// When the result is zero, the new instance is returned as constructed.
        /// </summary>
        public static Surcharges GetPreviewWaterSurcharge(Stage stage, Wall wall, Project project)
        {
            Surcharges result = new Surcharges();
            var waterElevation = GetWaterElevationAroundWall(stage, wall);
            var excavartionElevation = GetExcavationElevationAroundWall(wall, stage);
            var uw = new PhysicalUnitWeight(UomSystem.Convert(new PhysicalUnitWeight(10), UomSystemEnum.M_KN_S_K, project.ProjectUom));
            double surchargeValue = 0;
            double surchargeElevation = 0;
            if (stage.Water.WaterType == WaterTypeEnum.LINEAR || stage.Water.WaterType == WaterTypeEnum.CUSTOM)
            {
                if (waterElevation.Item1.Value.Value > excavartionElevation.Item1.Value.Value)
                {
                    surchargeValue = (waterElevation.Item1.Value.Value - excavartionElevation.Item1.Value.Value) * uw.Value.Value;
                    surchargeElevation = excavartionElevation.Item1.Value.Value;
                }
            }

            if (surchargeValue != 0)
            {
                // The fresh object's own IncludeSurcharges value decides whether the uphill fields
                // for the wall's side are reset here.
                if (!result.IncludeSurcharges)
                {
                    result.IncludeSurcharges = true;
                    if (wall.WallPlacement == WallPlacementEnum.LEFT)
                    {
                        result.UphillSurchargeLeft = new PhysicalPressure(0);
                        result.UphillElevationLeft = new PhysicalLength(excavartionElevation.Item2.Value.Value);
                    }
                    else
                    {
                        result.UphillSurchargeRight = new PhysicalPressure(0);
                        result.UphillElevationRight = new PhysicalLength(excavartionElevation.Item2.Value.Value); ;
                    }
                }

                if (wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    result.DownhillSurchargeLeft = new PhysicalPressure(surchargeValue);
                    result.DownhillElevationLeft = new PhysicalLength(surchargeElevation);
                }
                else
                {
                    result.DownhillSurchargeRight = new PhysicalPressure(surchargeValue);
                    result.DownhillElevationRight = new PhysicalLength(surchargeElevation);
                }
            }

            return result;
        }
       
        /// <summary>
        /// True when any enabled wall element has a reinforcement cage with at least one
        /// longitudinal reinforcement. The loop does not stop at the first match, but the result is
        /// the same.
        /// </summary>
        public static bool HasReinforcedConcreteWalls(DesignSection designSection)
        {
            bool result = false;
            foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
            {
                if (baseStructuralElement is BaseWallElement wallElement)
                {
                    if (wallElement.Wall.IsEnabled && wallElement.ReinforcementCage != null &&
                        wallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// steelSection defaults to true. A truss is checked first, and the short-circuit skips the
        /// waler scan when a truss qualifies.
        /// </summary>
        public static bool HasWalerOrTrussForVerification(DesignSection designSection, bool steelSection = true)
        {
            return (HasTrussForVerification(designSection, steelSection) || HasWalerForVerification(designSection, steelSection));
        }
        /// <summary>
        /// In steel mode a strut qualifies when it has a steel section type and no concrete section
        /// type. In concrete mode the reverse holds. Struts with both types or neither never
        /// qualify. Stage activity and verification flags are not consulted.
        /// </summary>
        public static bool HasTrussForVerification(DesignSection designSection, bool steelSection)
        {
            bool result = false;
            bool exist = false;
            foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
            {

                if (baseStructuralElement is Strut strut)
                {
                    if (steelSection)
                    {
                        if (strut.Section.ConcreteSectionType != ConcreteSectionTypeEnum.None || strut.Section.SteelSectionType == SteelSectionTypeEnum.None)
                            continue;
                    }
                    else
                    {
                        if (strut.Section.ConcreteSectionType == ConcreteSectionTypeEnum.None || strut.Section.SteelSectionType != SteelSectionTypeEnum.None)
                            continue;
                    }

                    exist = true;
                    
                }
                // Stops at the first qualifying strut.
                if (exist)
                    break;
            }
            result = exist;
            return result;
        }
        /// <summary>
        /// A waler qualifies when its Verification flag is set and its parent element actually
        /// carries it. Tie-backs, rakers and springs must have HasWaler set. A strut must reference
        /// this waler by Id as its left Waler or its right SecondWaler. The waler then also needs
        /// the matching section type (non-rectangular for steel, rectangular for concrete) and must
        /// be active in at least one stage.
        /// </summary>
        public static bool HasWalerForVerification(DesignSection designSection, bool steelSection)
        {
            bool result = false;
            bool exist = false;
            foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
            {

                if (baseStructuralElement is Waler waler)
                {

                    // The is-patterns both test the parent's type and bind it. Only the branch
                    // that matches the parent's actual type is evaluated.
                    if (waler.Verification && waler.StructuralElement != null && ((waler.StructuralElement is TieBack tieBack && tieBack.HasWaler)
                        || (waler.StructuralElement is Raker raker && raker.HasWaler)
                        || (waler.StructuralElement is Spring spring && spring.HasWaler) 
                        || (waler.StructuralElement is Strut strut && 
                        ((strut.HasLeftWaler && strut.Waler.Id == waler.Id) 
                        ||(strut.HasRightWaler && strut.SecondWaler.Id == waler.Id)))))
                    {
                        if (steelSection)
                        {
                            if (waler.Section.WalerSectionType != WalerSectionTypeEnum.RECTANGULAR)
                            {
                                exist = true;
                            }

                        }
                        else
                        {
                            if (waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
                            {
                                exist = true;
                            }

                        }


                    }
                    // exist is cleared before the stage loop. A waler that qualifies but is never
                    // active therefore does not count, and the scan moves on to the next element.
                    // The method returns true only from inside this loop.
                    if (exist)
                    {
                        exist = false;
                        foreach (Stage stage in designSection.StageList)
                        {
                            // The ContainsKey checks let a waler or stage without an entry count
                            // as inactive instead of failing the lookup.
                            if (stage.Parent.StageWalerDependentDataDictionary.ContainsKey(waler) && stage.Parent.StageWalerDependentDataDictionary[waler].ContainsKey(stage) && stage.Parent.StageWalerDependentDataDictionary[waler][stage].Active)
                                return true;
                        }
                        
                    }
                    
                }

               
            }
            result = exist;
            return result;
        }
        /// <summary>
        /// True as soon as any stage of the section has an active element connected to a slave
        /// node.
        /// </summary>
        public static bool HasSlaveElements(DesignSection designSection)
        {
            foreach (Stage stage in designSection.StageList)
            {
                if (HasSlaveElements(stage))
                    return true;
            }
            return false;

        }
        /// <summary>
        /// Only the elements returned by GetActiveStructuralElementsByStage for this stage are
        /// checked for IsConnectedToSlaveNode.
        /// </summary>
        public static bool HasSlaveElements(Stage stage)
        {

            foreach (BaseStructuralElement baseStructuralElement in GetActiveStructuralElementsByStage(stage))
            {
                if (baseStructuralElement.IsConnectedToSlaveNode)
                {
                    return true;
                }
            }



            return false;

        }

        public static bool HasSteelSectionWalls(DesignSection designSection)
        {
            bool result = false;
            foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
            {
                if (baseStructuralElement is BaseWallElement wallElement)
                {
                    if (wallElement.Wall.IsEnabled)
                    {
                        GeneralSection section = wallElement.GetSection();
                        // Reduces to: the section is sheet piles, or it has a steel section type.
                        // Stops at the first enabled wall that matches.
                        if ((section.SectionType != WallSectionTypeEnum.SHEETPILES &&
                             section.SteelSectionType != SteelSectionTypeEnum.None) ||
                            section.SectionType == WallSectionTypeEnum.SHEETPILES)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True only when the section contains both an enabled non-sheet-pile wall with a steel
        /// section type and an enabled sheet-pile wall. These can be two different walls. One flag
        /// on its own gives false.
        /// </summary>
        public static bool HasIncompatibleSteelSectionWalls(DesignSection designSection)
        {
            bool hasSteelInNonSteelSection = false;
            bool hasSheetPileSection = false;
            foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
            {
                if (baseStructuralElement is BaseWallElement wallElement)
                {
                    if (wallElement.Wall.IsEnabled)
                    {
                        GeneralSection section = wallElement.GetSection();
                        if (section.SectionType != WallSectionTypeEnum.SHEETPILES &&
                            section.SteelSectionType != SteelSectionTypeEnum.None)
                        {
                            hasSteelInNonSteelSection = true;
                        }
                        if (section.SectionType == WallSectionTypeEnum.SHEETPILES)
                        {
                            hasSheetPileSection = true;
                        }
                    }
                }
            }

            // Non-short-circuit AND. Both flags are already computed, so the result is the same as
            // with &&.
            return hasSteelInNonSteelSection & hasSheetPileSection;
        }

        /// <summary>
        /// Returns true as soon as any fixed support is active in any stage. The dictionary is
        /// indexed directly, so each fixed support and each stage must already have an entry.
        /// </summary>
        public static bool HasAtLeastOneFixedSupportEnabled(DesignSection designSection)
        {
            foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
            {
                if (baseStructuralElement is FixedSupport fixedSupport)
                {
                    foreach (Stage stage in designSection.StageList)
                    {
                        if (designSection.StageFixedSupportDependentDataDictionary[fixedSupport][stage].Active)
                            return true;
                    }
                }
            }

            return false;
        }
    }
}
