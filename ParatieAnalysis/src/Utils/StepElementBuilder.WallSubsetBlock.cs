/*
 * Fills a step block with the elements that describe one wall in one stage of a design section,
 * and records which of that wall's structural elements switch on or off in that stage.
 * BuildStepBlockWallSubset always starts with a set-wall element for the wall. When LeftWall or
 * khCurrent is null it adds geometry, surcharges, water, dredging and the add/remove names,
 * judging each element by its activity in this stage and the previous one. When the design
 * assumption allows seismic loads it then appends thrust, earthquake, wood, inertia and
 * Westergaard elements according to the seismic method. The helpers below turn elevations and
 * pressure points around the wall into geometry, water and utab elements, tagging pressures by the
 * sign of the wall's exit cosine.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;

using System.Collections.Generic;

using WallPlacement = ParatiePlusModel.Model.WallPlacementEnum;
using WaterType = ParatiePlusModel.Model.WaterTypeEnum;
using ParatiePlusModel.Model.PhysicalQuantities;
using static ParatiePlusModelAnalyzer.ModelAnalyzer;

using ParatieAnalysis.Input;

using System;

using System.Linq;
using static QuaveVia.PeldeRo_Utility.PeldeRo_Utility;
using SolreNix;
using System.Runtime.CompilerServices;
using WallElement = ParatiePlusModel.Model.ModelObject.WallElement;

namespace ParatieAnalysis.Utils
{
    public partial class StepElementBuilder
    {
        /// <summary>
        /// Appends to stepBlock in a fixed order and writes element names into the caller's
        /// addElement and removeElement, so the same two objects can gather names across several
        /// walls. seepagePressures is read only when the stage uses filtration analysis; if it is
        /// null there, no water elements are produced for the wall.
        /// </summary>
        private static void BuildStepBlockWallSubset(StepBlock stepBlock, Project project, Wall wall, Stage stage, DesignAssumption designAssumption, StepAddElement addElement, StepRemoveElement removeElement, List<SoilProperties> validSoilPropertiesList, SeepagePressures seepagePressures = null)
        {
            var designSection = stage.Parent;
            // Added before any other element this method appends, so every later element in the
            // block follows the set-wall entry for this wall.
            var stepSetWall = new StepSetWallElement(ElementNameTranslator.TranslateElement(wall, wall.Name));
            stepBlock.StageElements.Add(stepSetWall);

            // The non-seismic part runs unless LeftWall and khCurrent are both set; when both are
            // set, only the seismic part further down can add anything.
            if (LeftWall == null || khCurrent == null)
            {
                var stepGeometryElement = BuildGeometryElement(wall, stage);
                stepBlock.StageElements.Add(stepGeometryElement);

                // A null result means the stage has no surcharges for this wall, and nothing is
                // added.
                var surchargeElement = BuildSurchargesElement(wall, stage, project);
                if (surchargeElement != null)
                    stepBlock.StageElements.Add(surchargeElement);

                // Filtration analysis replaces both water-level inputs with computed seepage
                // pressures; with null seepagePressures the helper returns an empty list.
                if (stage.Water.UseFiltrationAnalysis)
                {
                    foreach (var seepageElement in BuildUtabSeepageElements(wall, stage, seepagePressures))
                    {
                        stepBlock.StageElements.Add(seepageElement);
                    }
                }
                else
                {
                    // LINEAR and CUSTOM are given as water levels; any other type is sent as
                    // tabulated pressure points.
                    if (stage.Water.WaterType == WaterType.LINEAR || stage.Water.WaterType == WaterType.CUSTOM)
                    {
                        var stepWaterElement = BuildWaterElement(wall, stage);
                        stepBlock.StageElements.Add(stepWaterElement);
                    }
                    else
                    {
                        foreach (var utabElement in BuildUtabElements(wall, stage))
                        {
                            stepBlock.StageElements.Add(utabElement);
                        }
                    }
                }

                // The dredging element is optional, and a null return is skipped.
                var dredElement = ElementBuilder.BuildDredElementInCurrentStep(stage, designSection, wall);
                if (dredElement != null)
                    stepBlock.StageElements.Add(dredElement);

                // Every structural element of the section is scanned, but only those whose Wall is
                // this wall are considered, so an element is reported once, by the wall it is
                // attached to.
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    if (structuralElement.Wall == wall)
                    {
                        if (structuralElement is WallElement)
                        {
                            var wallElement = structuralElement as WallElement;
                            var translatedName = ElementNameTranslator.TranslateElement(wallElement, wallElement.Name);

                            if (StructuralElementBuilder.IsAttachedToAValidWall(wallElement.Wall))
                            {
                                // Names are added only on a change of state. For example, an
                                // element inactive in stage 1 and active in stages 2 and 3 is
                                // added in stage 2 and listed nowhere in stage 3; if it turns
                                // inactive in stage 4 it goes to the remove list there.
                                if (designSection.StageWallElementDependentDataDictionary[wallElement][stage].Active && !WasActiveInPreviousStage(wallElement, designSection, stage))
                                    addElement.ElementNames.Add(translatedName);
                                else if (!designSection.StageWallElementDependentDataDictionary[wallElement][stage].Active && WasActiveInPreviousStage(wallElement, designSection, stage))
                                    removeElement.ElementNames.Add(translatedName);
                            }
                        }
                        else if (structuralElement is CombinedWallElement)
                        {
                            var combinedWallElement = structuralElement as CombinedWallElement;
                            var translatedName = ElementNameTranslator.TranslateElement(combinedWallElement, combinedWallElement.Name);
                            if (StructuralElementBuilder.IsAttachedToAValidWall(combinedWallElement.Wall))
                            {
                                if (designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement][stage].Active && !WasActiveInPreviousStage(combinedWallElement, designSection, stage))
                                    addElement.ElementNames.Add(translatedName);
                                else if (!designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement][stage].Active && WasActiveInPreviousStage(combinedWallElement, designSection, stage))
                                    removeElement.ElementNames.Add(translatedName);
                            }
                        }
                        else if (structuralElement is TieBack)
                        {
                            var tieBack = structuralElement as TieBack;
                            var translatedName = ElementNameTranslator.TranslateElement(tieBack, tieBack.Name);
                            if (StructuralElementBuilder.IsAttachedToAValidWall(structuralElement.Wall))
                            {
                                if (designSection.StageTieBackDependentDataDictionary[tieBack][stage].Active && !WasActiveInPreviousStage(tieBack, designSection, stage))
                                    addElement.ElementNames.Add(translatedName);
                                else if (!designSection.StageTieBackDependentDataDictionary[tieBack][stage].Active && WasActiveInPreviousStage(tieBack, designSection, stage))
                                    removeElement.ElementNames.Add(translatedName);
                            }
                        }
                        else if (structuralElement is Raker)
                        {
                            var raker = structuralElement as Raker;
                            var translatedName = ElementNameTranslator.TranslateElement(raker, raker.Name);
                            if (StructuralElementBuilder.IsAttachedToAValidWall(structuralElement.Wall))
                            {
                                if (designSection.StageRakerDependentDataDictionary[raker][stage].Active && !WasActiveInPreviousStage(raker, designSection, stage))
                                    addElement.ElementNames.Add(translatedName);
                                else if (!designSection.StageRakerDependentDataDictionary[raker][stage].Active && WasActiveInPreviousStage(raker, designSection, stage))
                                    removeElement.ElementNames.Add(translatedName);
                            }
                        }
                        else if (structuralElement is FixedSupport)
                        {
                            var fixedSupport = structuralElement as FixedSupport;
                            var translatedName = ElementNameTranslator.TranslateElement(fixedSupport, fixedSupport.Name);
                            if (StructuralElementBuilder.IsAttachedToAValidWall(structuralElement.Wall))
                            {
                                if (designSection.StageFixedSupportDependentDataDictionary[fixedSupport][stage].Active && !WasActiveInPreviousStage(fixedSupport, designSection, stage))
                                    addElement.ElementNames.Add(translatedName);
                                else if (!designSection.StageFixedSupportDependentDataDictionary[fixedSupport][stage].Active && WasActiveInPreviousStage(fixedSupport, designSection, stage))
                                    removeElement.ElementNames.Add(translatedName);
                            }
                        }
                        else if (structuralElement is SlipRestraint)
                        {
                            var slipRestraint = structuralElement as SlipRestraint;
                            var translatedName = ElementNameTranslator.TranslateElement(slipRestraint, slipRestraint.Name);
                            if (StructuralElementBuilder.IsAttachedToAValidWall(structuralElement.Wall))
                            {
                                if (designSection.StageSlipRestraintDependentDataDictionary[slipRestraint][stage].Active && !WasActiveInPreviousStage(slipRestraint, designSection, stage))
                                    addElement.ElementNames.Add(translatedName);
                                else if (!designSection.StageSlipRestraintDependentDataDictionary[slipRestraint][stage].Active && WasActiveInPreviousStage(slipRestraint, designSection, stage))
                                    removeElement.ElementNames.Add(translatedName);
                            }
                        }
                        else if (structuralElement is Spring)
                        {
                            var spring = structuralElement as Spring;
                            var translatedName = ElementNameTranslator.TranslateElement(spring, spring.Name);
                            if (StructuralElementBuilder.IsAttachedToAValidWall(structuralElement.Wall))
                            {
                                if (designSection.StageSpringDependentDataDictionary[spring][stage].Active && !WasActiveInPreviousStage(spring, designSection, stage))
                                    addElement.ElementNames.Add(translatedName);
                                else if (!designSection.StageSpringDependentDataDictionary[spring][stage].Active && WasActiveInPreviousStage(spring, designSection, stage))
                                    removeElement.ElementNames.Add(translatedName);
                            }
                        }
                        else if (structuralElement is AnnularRing && designSection.Axisymm)
                        {
                            // Annular rings count only in axisymmetric sections and, unlike the
                            // other types, are not checked for attachment to a valid wall.
                            var annularRing = structuralElement as AnnularRing;
                            var translatedName = ElementNameTranslator.TranslateElement(annularRing, annularRing.Name);
                            if (designSection.StageAnnularRingDependentDataDictionary[annularRing][stage].Active && !WasActiveInPreviousStage(annularRing, designSection, stage))
                                addElement.ElementNames.Add(translatedName);
                            else if (!designSection.StageAnnularRingDependentDataDictionary[annularRing][stage].Active && WasActiveInPreviousStage(annularRing, designSection, stage))
                                removeElement.ElementNames.Add(translatedName);
                        }
                    }

                    // Slabs and struts join two walls, so they are considered only when both the
                    // left and right walls exist and are enabled, and each needs both of its ends
                    // on valid walls.
                    if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled && designSection.WallRight != null && designSection.WallRight.IsEnabled)
                        if (structuralElement.Wall == wall)
                        {
                            if (structuralElement is Slab)
                            {
                                var slab = structuralElement as Slab;
                                var translatedName = ElementNameTranslator.TranslateElement(slab, slab.Name);

                                if (StructuralElementBuilder.IsAttachedToAValidWall(slab.Wall) && StructuralElementBuilder.IsAttachedToAValidWall(slab.SecondWall))
                                {
                                    if (designSection.StageSlabDependentDataDictionary[slab][stage].Active && !WasActiveInPreviousStage(slab, designSection, stage))
                                        addElement.ElementNames.Add(translatedName);
                                    else if (!designSection.StageSlabDependentDataDictionary[slab][stage].Active && WasActiveInPreviousStage(slab, designSection, stage))
                                        removeElement.ElementNames.Add(translatedName);
                                }
                            }
                            else if (structuralElement is Strut)
                            {
                                var strut = structuralElement as Strut;
                                var translatedName = ElementNameTranslator.TranslateElement(strut, strut.Name);
                                if (StructuralElementBuilder.IsAttachedToAValidWall(strut.Wall) && StructuralElementBuilder.IsAttachedToAValidWall(strut.SecondWall))
                                {
                                    if (designSection.StageStrutDependentDataDictionary[strut][stage].Active && !WasActiveInPreviousStage(strut, designSection, stage))
                                        addElement.ElementNames.Add(translatedName);
                                    else if (!designSection.StageStrutDependentDataDictionary[strut][stage].Active && WasActiveInPreviousStage(strut, designSection, stage))
                                        removeElement.ElementNames.Add(translatedName);
                                }
                            }
                        }
                }
            }
            // Everything from here on is seismic and is skipped entirely when the design
            // assumption does not allow seismic loads.
            if (DesignAssumptionUtils.CanConsiderSeismicLoads(designAssumption))
            {
                // Since && binds tighter than ||, this reads as (stage allows seismic and LeftWall
                // and khCurrent both null) or (both set). With only one of the two set, no seismic
                // element is built; with both set, the stage check is not made.
                if (CanConsiderSeismic(stage, designAssumption) && LeftWall == null && khCurrent == null || (LeftWall != null && khCurrent != null))
                {
                    // The clay check is made only for the AUTOMATIC method; manual Ka/Kp input
                    // goes on regardless of clay layers.
                    if (HasClayLayer(validSoilPropertiesList) && designSection.SeismicOptions.SeismicMethod == SeismicMethodEnum.AUTOMATIC)
                    {
                        stepBlock.StageElements.Add(new RemarkElement("Seismic options were on but seismic is not processed due to the presence of a CLAY layer"));

                        // Returning here also skips wall inertia and Westergaard pressures, so the
                        // remark is the only seismic output for this wall.
                        return;
                    }
                    // The automatic method computes thrust coefficients, then pairs an earthquake
                    // element with a wood element.
                    if (designSection.SeismicOptions.SeismicMethod == SeismicMethodEnum.AUTOMATIC)
                    {
                        var thrust = new List<IBaseStageElement>();
                        CreateThrustCoefficientForEarthQuake(project, stage, designAssumption, validSoilPropertiesList, thrust);
                        // An empty thrust list adds nothing; a null wall keeps every entry.
                        if (thrust.Count > 0)
                        {
                            if (wall == null)
                            {
                                stepBlock.StageElements.AddRange(thrust);
                            }
                            else
                            {
                                // Each item is read as a StepChangeElement and kept only when its
                                // WallName equals this wall's translated name, so coefficients for
                                // other walls are dropped.
                                foreach (var item in thrust)

                                {
                                    if (ElementNameTranslator.TranslateElement(wall, wall.Name) == (item as StepChangeElement).WallName)
                                    {
                                        stepBlock.StageElements.Add(item);
                                    }
                                }
                            }

                        }

                        // Stays 1 when no wood pressure percentage is set or when it holds no
                        // value.
                        double factorWoodPressure = 1;
                        if (designSection.SeismicOptions.WoodPressurePercentage != null)
                        {
                            if (designSection.SeismicOptions.WoodPressurePercentage.Value.HasValue)
                            {
                                factorWoodPressure = designSection.SeismicOptions.WoodPressurePercentage.Value.Value;
                            }
                        }

                        // The earthquake element is built and added only when a wood element
                        // exists; without one, neither goes into the block.
                        var woodElement = BuildStepWoodElementForWall(stage, wall, factorWoodPressure);
                        if (woodElement != null)
                        {
                            var eqElement = BuildStepEarthQuakeElementForWall(stage, wall, false);                            
                            if (eqElement != null)
                            {
                                bool selector = designSection.SeismicOptions.ApplyWoodOnOppositeWall;
                                stepBlock.StageElements.Add(eqElement);
                                // With LeftWall null or wood applied on the opposite wall, the
                                // wood element is always added. Otherwise it is added only for the
                                // matching side: LeftWall true with a LEFT wall, or false with a
                                // RIGHT wall. For example, LeftWall true with a RIGHT wall adds
                                // the earthquake element without wood.
                                if (LeftWall == null || selector)
                                    stepBlock.StageElements.Add(woodElement);
                                else if ((LeftWall.Value == true && wall.WallPlacement == WallPlacement.LEFT) ||
                                    (LeftWall.Value == false && wall.WallPlacement == WallPlacement.RIGHT))
                                    stepBlock.StageElements.Add(woodElement);
                            }
                        }

                    }
                    else //input Ka input KP
                    {
                        // The manual branch collects thrust coefficients with the same helper and
                        // keeps only those whose WallName matches this wall, as the automatic
                        // branch does.
                        var soilInputStages = new List<IBaseStageElement>();
                        CreateThrustCoefficientForEarthQuake(project, stage, designAssumption, validSoilPropertiesList, soilInputStages);
                        if (soilInputStages.Count > 0)
                        {
                            if(wall == null)
                            {
                                stepBlock.StageElements.AddRange(soilInputStages);
                            }
                            else
                            {
                                foreach (var item in soilInputStages)
                                {
                                    if (ElementNameTranslator.TranslateElement(wall, wall.Name) == (item as StepChangeElement).WallName)
                                    {
                                        stepBlock.StageElements.Add(item);
                                    }
                                }
                            }                            
                        }
                        // Unlike the automatic branch, the earthquake element is added whatever
                        // the wood outcome, and it is built with the flag set to true.
                        var eqElement = BuildStepEarthQuakeElementForWall(stage, wall, true);                            
                        stepBlock.StageElements.Add(eqElement);
                        // Seismic surcharges are added under the same side rule as the automatic
                        // wood element, but without the opposite-wall option.
                        if (LeftWall == null || ((LeftWall.Value == true && wall.WallPlacement == WallPlacement.LEFT) ||
                                     (LeftWall.Value == false && wall.WallPlacement == WallPlacement.RIGHT)))
                        {
                            if (designSection.SeismicOptions.SeismicManualMode == SeismicManualModeEnum.WOOD)//input with wood increse surcharg
                            {

                                var woodSeismicSurcharges = CreateWoodSeismicSurcharges(project, wall, stage, validSoilPropertiesList);
                                if (woodSeismicSurcharges != null && woodSeismicSurcharges.Count > 0)
                                {
                                    stepBlock.StageElements.AddRange(woodSeismicSurcharges);
                                }
                            }
                            else if (designSection.SeismicOptions.SeismicManualMode == SeismicManualModeEnum.MONONOBE_OKABE) //input with mononobe increse surcharg
                            {
                                var mononobeOkabeSeismicSurcharges = CreateMononobeOkabeSeismicSurcharges(project, wall, stage, validSoilPropertiesList);
                                if (mononobeOkabeSeismicSurcharges != null && mononobeOkabeSeismicSurcharges.Count > 0)
                                {
                                    stepBlock.StageElements.AddRange(mononobeOkabeSeismicSurcharges);
                                }
                            }
                            else if (designSection.SeismicOptions.SeismicManualMode == SeismicManualModeEnum.SEMIRIGID)
                            {

                                // The semi-rigid mode builds its surcharges with the same
                                // Mononobe-Okabe helper as the branch above.
                                var mononobeOkabeSeismicSurcharges = CreateMononobeOkabeSeismicSurcharges(project, wall, stage, validSoilPropertiesList);
                                if (mononobeOkabeSeismicSurcharges != null && mononobeOkabeSeismicSurcharges.Count > 0)
                                {
                                    stepBlock.StageElements.AddRange(mononobeOkabeSeismicSurcharges);
                                }
                            }
                            

                        }
                            

                    }
                                       
                    // Wall inertia pressures are added after the method-specific elements, for
                    // both the automatic and manual methods.
                    if (designSection.SeismicOptions.IncludeWallInertia)
                    {
                       var pressuresFromWallInertia =  CreatePressureFromWallInertia(project, wall, stage);
                        if(pressuresFromWallInertia !=null && pressuresFromWallInertia.Count > 0)
                        {
                            stepBlock.StageElements.AddRange(pressuresFromWallInertia);
                        }
                    }
                    
                    // Westergaard overpressures are the last elements appended for this wall in
                    // the seismic part.
                    var westergaars = CreateWestergaardOverpressures(project, wall, stage, validSoilPropertiesList);                    
                    if (westergaars.Count > 0)//westergaars
                    {
                        stepBlock.StageElements.AddRange(westergaars);
                    }
                }
            }
        }

        /// <summary>
        /// Both excavation elevations around the wall are unwrapped without a check, so each must
        /// hold a value. The element receives the right elevation first and the left one as its
        /// second value.
        /// </summary>
        private static StepGeometryElement BuildGeometryElement(Wall wall, Stage stage)
        {
            var excElevations = GetExcavationElevationAroundWall(wall, stage);
            double excLeftLength = excElevations.Item1.Value.Value;
            double excRightLength = excElevations.Item2.Value.Value;

            double wallPointDelta = excLeftLength;



            var geometryElement = new StepGeometryElement(excRightLength, wallPointDelta);

            return geometryElement;
        }
        /// <summary>
        /// Returns null when no water elevations can be found around the wall; the caller adds that
        /// result without a null check.
        /// </summary>
        private static StepWaterElement BuildWaterElement(Wall wall, Stage stage)
        {
            var waterElevations = GetWaterElevationAroundWall(stage, wall);
            if (waterElevations == null)
                return null;

            double waterLeftLength = waterElevations.Item1.Value.Value;
            double waterRightLength = waterElevations.Item2.Value.Value;

            // Called with the right water level before the left one.
            QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CheckPermeableWall(wall, stage, waterRightLength, waterLeftLength);

            // The lining flag is taken from the side of the stage water settings that matches this
            // wall's placement.
            var isLining = wall.WallPlacement == WallPlacement.LEFT ? stage.Water.LiningLeftWall : stage.Water.LiningRightWall;

            // The bottom elevation starts at the wall extension's first value and may then be
            // raised by the cut elevation or replaced by the balance elevation.
            var extension = GetWallExtension(wall, stage.Parent);
            var bottomZ = extension.Item1.Value.Value;
            var zBalanceBottomFlag = wall.WallPlacement == WallPlacement.LEFT ? stage.Water.ZBalanceLeftBottomFlag : stage.Water.ZBalanceRightBottomFlag;
            var designSection = stage.Parent;

            if (designSection.AnalysisProperty.StageAnalysisPropertyDependentData != null &&
                designSection.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(stage))
            {
                var stageAnalysisProperty = designSection.AnalysisProperty.StageAnalysisPropertyDependentData[stage];

                // An active cut elevation can only raise the bottom. For example, a wall bottom at
                // -12 with a cut at -10 gives -10, while a cut at -14 leaves -12.
                if (stageAnalysisProperty.Zcut.Active && stageAnalysisProperty.Zcut.Quota != null)
                {
                    if (stageAnalysisProperty.Zcut.Quota.Value.HasValue)
                    {
                        var zCutValue = stageAnalysisProperty.Zcut.Quota.Value.Value;
                        bottomZ = Math.Max(bottomZ, zCutValue);
                    }
                }
            }


            // When the balance-at-bottom flag is off and a balance elevation is set, it replaces
            // bottomZ outright, overriding any cut. For example, bottom -10 after the cut and
            // balance -8 give -8.
            if (!zBalanceBottomFlag)
            {
                var zBalance = wall.WallPlacement == WallPlacement.LEFT ? stage.Water.ZBalanceLeft : stage.Water.ZBalanceRight;
                if (zBalance != null)
                {
                    if (zBalance.Value.HasValue)
                    {
                        bottomZ = zBalance.Value.Value;
                    }
                }
            }

            // Lining maps to the token "REMOVE", and no lining maps to "0".
            var isLiningSt = isLining ? "REMOVE" : "0";
            // The pressure update flag of the wall's side gives "0" only when it is true; any
            // other value gives "NOUPD".
            var flagEp = wall.WallPlacement == WallPlacement.LEFT ? (stage.Water.UpdateLeftPressureFlag == true ? "0" : "NOUPD") :
                (stage.Water.UpdateRightPressureFlag == true ? "0" : "NOUPD");

            // The second value is the right level minus the left level. For example, right 5 and
            // left 3 give 5 and 2.
            var waterElement = new StepWaterElement(waterRightLength, waterRightLength - waterLeftLength, bottomZ, isLiningSt, flagEp);

            return waterElement;
        }

        /// <summary>
        /// Reads the tabulated pressure lists of the wall's own side in the stage water settings
        /// and skips null lists.
        /// </summary>
        private static List<StepUtabElement> BuildUtabElements(Wall wall, Stage stage)
        {
            List<StepUtabElement> result = new List<StepUtabElement>();

            var wallName1 = ElementNameTranslator.TranslateElement(wall, wall.Name);
            // A positive exit cosine makes the left-side pressures uphill and the right-side ones
            // downhill; zero or negative reverses them.
            bool uphill = wall.ExitCosine.Value.Value > 0;

            if (wall.WallPlacement == WallPlacement.LEFT)
            {
                if (stage.Water.WaterTablePressureWallLeft_SideLeft != null)
                {
                    // The left side of the wall gets the uphill flag as computed, and the right
                    // side gets its opposite on the next call.
                    result.AddRange(BuildUtabElements(wall, stage, uphill, stage.Water.WaterTablePressureWallLeft_SideLeft));
                }
                if (stage.Water.WaterTablePressureWallLeft_SideRight != null)
                {
                    result.AddRange(BuildUtabElements(wall, stage, !uphill, stage.Water.WaterTablePressureWallLeft_SideRight));
                }
            }
            else
            {
                if (stage.Water.WaterTablePressureWallRight_SideLeft != null)
                {
                    result.AddRange(BuildUtabElements(wall, stage, uphill, stage.Water.WaterTablePressureWallRight_SideLeft));
                }

                if (stage.Water.WaterTablePressureWallRight_SideRight != null)
                {
                    result.AddRange(BuildUtabElements(wall, stage, !uphill, stage.Water.WaterTablePressureWallRight_SideRight));
                }


            }
            return result;
        }

        /// <summary>
        /// Takes left and right pressure lists for this wall and stage from the seepage results,
        /// applying the same uphill rule as the water-table case. A null seepagePressures gives an
        /// empty list.
        /// </summary>
        private static List<StepUtabElement> BuildUtabSeepageElements(Wall wall, Stage stage, SeepagePressures seepagePressures)
        {
            List<StepUtabElement> result = new List<StepUtabElement>();

            if (seepagePressures != null)
            {
                var leftPressures = seepagePressures.GetPressuresForWall(stage, wall, true);
                var rightPressures = seepagePressures.GetPressuresForWall(stage, wall, false);
                // For example, an exit cosine of 0.5 tags left pressures "U" and right "D", and a
                // cosine of 0 tags them "D" and "U".
                bool uphill = wall.ExitCosine.Value.Value > 0;

                result.AddRange(BuildUtabElements(wall, stage, uphill, leftPressures));
                result.AddRange(BuildUtabElements(wall, stage, !uphill, rightPressures));
            }
            return result;
        }

        /// <summary>
        /// Makes one utab element per pressure point, in list order. A null list gives an empty
        /// result, and every point must carry both a Z and a P value.
        /// </summary>
        private static List<StepUtabElement> BuildUtabElements(Wall wall, Stage stage, bool isUphill, List<PointZP> pressures)
        {
            List<StepUtabElement> result = new List<StepUtabElement>();

            var wallName1 = ElementNameTranslator.TranslateElement(wall, wall.Name);
            if (pressures != null)
            {
                foreach (var pressure in pressures)
                {
                    var z = pressure.Z.Value.Value;
                    var p = pressure.P.Value.Value;
                    // Each element holds the wall's translated name, "U" or "D" from isUphill, the
                    // elevation and the pressure.
                    StepUtabElement element = new StepUtabElement(wallName1, isUphill ? "U" : "D", z, p);
                    result.Add(element);
                }

            }


            return result;
        }
    }
}
