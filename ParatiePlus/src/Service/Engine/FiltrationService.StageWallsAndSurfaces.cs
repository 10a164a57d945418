/*
 * Writes the FLAC script lines for one construction stage: the walls that switch on in that stage,
 * the soil surfaces that are nulled, and the surfaces that are switched back on with a
 * constitutive model and its properties. Output is collected in string lists passed by reference,
 * so the caller owns the order in which blocks reach the script. A surface's active state per
 * stage comes from statusLst, a list of active region indices per stage. Walls are keyed by
 * placement through generatedWallCounter, so each placement's wall geometry is generated once and
 * later walls only receive properties.
 */
using log4net;
using ParatiePlus;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        #region Methods

        //Help function for Building Screen Stage matrix for flac
        private List<WallElement> CheckWallsPerStageForFlac(ref List<string> localStageqWalls,
                                                            Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO,
                                                            int stageIndex,
                                                            ref Dictionary<WallPlacementEnum, int> generatedWallCounter,
                                                            ref List<string> wallHistories)
        {

            // Walls are visited by their position in the stage-dependent dictionary, and that
            // position doubles as the number in the FLAC group names, such as Wall_2 and Liner_2.
            List<WallElement> generatedWalls = new List<WallElement>();
            var designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            var wallStageDepend = designSection.StageWallElementDependentDataDictionary;
            var wallElements = ServiceLocator.WallElementService.GetAllWallElementsByDesignSection(designSection);
            for (int wallIndex = 0; wallIndex < wallStageDepend.Count; wallIndex++)
            {
                WallElement currentWall = wallElements.FirstOrDefault(x => x.Id == wallStageDepend.ElementAt(wallIndex).Key.Id);
                // True when the wall is active in this stage and was inactive in the previous one,
                // or is active at stage 0, so a wall that stays active is not generated again.
                var check = CheckIsElemToBeActivatedPerStage(wallStageDepend, stageIndex, wallIndex);
                //If it is deactivated or previously activated skip iteration
                if (!check) { continue; }

                // Compares this wall's Z with the highest Z among all walls sharing its placement;
                // the history entry gets true only for the topmost one.
                double max = wallElements.Where(x => x.Wall.WallPlacement == currentWall.Wall.WallPlacement).Max(x => x.Z.Value.Value);
                if (currentWall.Z.Value.Value == max)
                {
                    GenerateWallsHistory(ref wallHistories, currentWall, true);
                }
                else
                {
                    GenerateWallsHistory(ref wallHistories, currentWall, false);
                }
                int generatedMonteIndex;
                // The first activated wall of a placement creates the geometry and records its
                // index; later walls of that placement reuse the stored index. Example: walls at
                // indices 0 and 2 share a placement, 0 activates in stage 1 and 2 in stage 3;
                // stage 3 assigns properties with index 0, to Liner_0.
                if (!generatedWallCounter.TryGetValue(currentWall.Wall.WallPlacement, out generatedMonteIndex))
                {
                    GenerateWallForFlac(ref localStageqWalls, currentWall, wallIndex, flac2DInterfacePropertiesTO.UseFlacBefore2024);
                    AssignWallPropertiesForFlac(ref localStageqWalls, flac2DInterfacePropertiesTO, currentWall, wallIndex);
                    generatedWallCounter.Add(currentWall.Wall.WallPlacement, wallIndex);
                }
                else
                {
                    AssignWallPropertiesForFlac(ref localStageqWalls, flac2DInterfacePropertiesTO, currentWall, generatedMonteIndex);
                }
                // Both newly generated walls and those that only got properties are returned,
                // meaning every wall activated in this stage.
                generatedWalls.Add(currentWall);
            }
            return generatedWalls;
        }
        private void GenerateWallForFlac(ref List<string> localStage, WallElement currentWall, int wallIndex, bool useFlacBefore2024)
        {
            var designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            var initPoint = new PointXZ();
            // The sign of ExitCosine picks the separation origin: zero or positive uses the
            // section's XMax corner, negative uses XMin; both use ZMin.
            if (currentWall.Wall.ExitCosine >= 0)
            {
                initPoint.X = designSection.XMax;
                initPoint.Z = designSection.ZMin;
            }
            else
            {
                initPoint.X = designSection.XMin;
                initPoint.Z = designSection.ZMin;
            }

            localStage.Add($"; Generating the retaining wall Wall_{currentWall.Wall.WallPlacement.ToString().ToLower()}");
            // Splits the zones along the wall faces inside the placement's geometry group, tagging
            // the new side as Monte_n; the liner on the next line is built on exactly those faces.
            localStage.Add($"zone separate by-face new-side origin ({DoubleToStringInvariant(initPoint.X.Value.Value)},{DoubleToStringInvariant(initPoint.Z.Value.Value)}) group \"Wall_{wallIndex}=Monte_{wallIndex}\" range group  \"Geometria = Wall_{currentWall.Wall.WallPlacement.ToString().ToLower()}\"");
            localStage.Add($"structure liner create by-zone-face embedded group 'Wall_{wallIndex}=Liner_{wallIndex}' id 1 segments 1 range group 'Monte_{wallIndex}'");
            localStage.Add(string.Empty);
            // Local node axes and their fixing are written only when the older-FLAC flag is set.
            if (useFlacBefore2024)
            {
                localStage.Add("; next two lines are required for versions older than Flac 9.00.176 or Flac 9.2.18 ");
                localStage.Add($"structure node system-local x(0,1) y(1,0) range group 'Wall_{wallIndex}=Liner_{wallIndex}'");
                localStage.Add($"structure node fix system-local range group 'Wall_{wallIndex}=Liner_{wallIndex}'");
            }
            localStage.Add(string.Empty);
            // The liner gets an elastic model; its properties are written separately by
            // AssignWallPropertiesForFlac.
            localStage.Add($"struct liner cmodel assign elastic range group \"Liner_{wallIndex}\"");
            localStage.Add(string.Empty);
        }
        //Help function for Building Screen Stage matrix for flac
        private bool CheckIsElemToBeActivatedPerStage<T1, T2>(Dictionary<T1, Dictionary<Stage, T2>> keyValuePairs, int stageIndex, int structElemIndex)
        {
            var designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            var stageToExamin = designSection.StageList[stageIndex];

            // The per-stage value's Active property is read by reflection, so T2 must expose a
            // bool property named Active; the property looked up from this stage's value is reused
            // for the previous stage's value.
            var element = keyValuePairs.ElementAt(structElemIndex).Value[stageToExamin];
            var prop = element.GetType().GetProperty("Active");
            var currentStageElemStatus = (bool)prop.GetValue(keyValuePairs.ElementAt(structElemIndex).Value[stageToExamin], null);
            if (stageIndex == 0)
            {
                return currentStageElemStatus;
            }
            var prevStageToExamin = designSection.StageList[stageIndex - 1];
            var prevStageElemStatus = (bool)prop.GetValue(keyValuePairs.ElementAt(structElemIndex).Value[prevStageToExamin], null);
            // Detects only a false-to-true transition. Example: Active per stage [false, true,
            // true] gives false, true, false for stages 0, 1, 2.
            return currentStageElemStatus && !prevStageElemStatus;
        }
        //Help function for Building Screen Stage matrix for flac
        private bool CheckIsElemToBeDisactivatedPerStage<T1, T2>(Dictionary<T1, Dictionary<Stage, T2>> keyValuePairs, int stageIndex, int structElemIndex)
        {
            var designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            var stageToExamin = designSection.StageList[stageIndex];
            var element = keyValuePairs.ElementAt(structElemIndex).Value[stageToExamin];
            var prop = element.GetType().GetProperty("Active");
            var thisStageElemStatus = (bool)prop.GetValue(keyValuePairs.ElementAt(structElemIndex).Value[stageToExamin], null);
            if (stageIndex == 0)
            {
                // Nothing exists before stage 0, so no element can be deactivated there.
                return false;
            }
            var prevStageToExamin = designSection.StageList[stageIndex - 1];
            var prevStageElemStatus = (bool)prop.GetValue(keyValuePairs.ElementAt(structElemIndex).Value[prevStageToExamin], null);
            // Detects only a true-to-false transition, the mirror of the activation check.
            return !thisStageElemStatus && prevStageElemStatus;

        }

        private void GenerateSurfaceDeactivationPerStageForFlac(ref List<string> localStage, int stageIndex,
                                                                          List<int[]> statusLst,
                                                                          List<SeepageRegion> regions,
                                                                          bool useFlacBefore2024)
        {

            for (int i = 0; i < regions.Count; ++i)
            {
                // statusLst[stageIndex] lists the indices of regions active in this stage, so a
                // region missing from it is inactive now.
                if (!statusLst[stageIndex].Contains(i))
                {
                    // At stage 0 every region counts as previously active, so any region inactive
                    // in the first stage is nulled there.
                    bool prevElemActive = true;
                    if (stageIndex != 0)
                    {
                        prevElemActive = statusLst[stageIndex - 1].Contains(i);
                    }
                    if (prevElemActive)
                    {
                        if (useFlacBefore2024)
                        {
                            // FLAC group names are 1-based: region index 2 becomes Surface3,
                            // matching the names used when models are assigned.
                            localStage.Add($"zone cmodel null range group \"Geometria=Surface{i + 1}\"");
                        }
                        else
                        {
                            localStage.Add($"zone null range group \"Geometria=Surface{i + 1}\"");
                        }
                    }
                }
            }
            // A blank line closes the block even when no surface was nulled.
            localStage.Add(string.Empty);
        }

        private List<string> GenerateSurfaceActivationPerStageForFlac(int stageIndex,
                                                                       List<int[]> statusLst,
                                                                       List<SeepageRegion> regions,
                                                                       Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO,
                                                                       ref bool isSoilWithPlasticHardReactivated)
        {
            List<string> tmpLocalStage = new List<string>();
            var newLine = System.Environment.NewLine;
            // One list entry holding a newline, ";" plus 77 dashes, and another newline, used as a
            // visual separator in the script.
            var commentLine = newLine + ";" + "-".PadRight(77, '-') + newLine;
            List<SeepageRegion> regionsToActivate = new List<SeepageRegion>();

            for (int i = 0; i < regions.Count; ++i)
            {
                // Reads the previous stage without a guard, so stageIndex must be at least 1. A
                // region counts only on an inactive-to-active transition.
                if (statusLst[stageIndex].Contains(i) && !statusLst[stageIndex - 1].Contains(i))
                {
                    regionsToActivate.Add(regions[i]);
                }
            }
            // With nothing to reactivate, the returned list is empty and no separator is written.
            if (regionsToActivate.Count > 0)
            {
                GenerateSoilModelsForStages(regionsToActivate, ref tmpLocalStage, flac2DInterfacePropertiesTO, regions, ref isSoilWithPlasticHardReactivated);

                // aggiunta linea di commento insieme di operazioni
                tmpLocalStage.Add(commentLine);
            }
            return tmpLocalStage;
        }
        /// <summary>
        /// Chooses which constitutive model to write for the reactivated regions from the
        /// script-wide soil model setting and each soil's own model. The plastic-hardening flag is
        /// only ever set to true here, never cleared, so resetting it is left to the caller.
        /// </summary>
        private void GenerateSoilModelsForStages(List<SeepageRegion> regionsToActivate,
                                                 ref List<string> localStage,
                                                 Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO,
                                                 List<SeepageRegion> regions,
                                                 ref bool isSoilWithPlasticHardReactivated)
        {
            // With the inherit script model, regions are assigned together only when all of them
            // share the same side (all modified Cam-clay, or none). A mixed set falls through to
            // the split assignment in the last branch.
            if (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.MODIFIED_CAMCLAY ||
                (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.INHERIT && regionsToActivate.Count ==
                 regionsToActivate.Where(x => x.SoilLayer.Soil.Flac_SoilModel == FLACSoilModelEnum.MODIFIED_CAMCLAY).Count()))
            {
                // Cam-clay for every region: either the script forces it, or all inherited soils
                // are Cam-clay.
                AssignSoilLayerToSurfacesEscavations(regionsToActivate, ref localStage, flac2DInterfacePropertiesTO, FLACScriptSoilModelEnum.MODIFIED_CAMCLAY, regions);
            }
            else if (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.MOHR_COULOMB ||
                     flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.PLASTIC_HARDENING ||
                     (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.INHERIT && regionsToActivate.Count ==
                      regionsToActivate.Where(x => x.SoilLayer.Soil.Flac_SoilModel != FLACSoilModelEnum.MODIFIED_CAMCLAY).Count()))
            {
                // Mohr-Coulomb is also written for plastic-hardening soils at reactivation; the
                // flag set below tells the caller these regions still need their plastic-hardening
                // treatment.
                AssignSoilLayerToSurfacesEscavations(regionsToActivate, ref localStage, flac2DInterfacePropertiesTO, FLACScriptSoilModelEnum.MOHR_COULOMB, regions);

                if (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.PLASTIC_HARDENING ||
                (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.INHERIT &&
                regionsToActivate.Where(x => x.SoilLayer.Soil.Flac_SoilModel == FLACSoilModelEnum.PLASTIC_HARDENING).Count() > 0))
                {
                    //Reactive soil type with plastic hard and plastic hardening with actual soil model mohr because plastic hard needs steps to be reactivated
                    isSoilWithPlasticHardReactivated = true;
                }
            }
            else
            {
                // Each call filters by the soil's own model. Soils that are PLASTIC_HARDENING are
                // assigned Mohr with the Mohr soils, as in the branch above, and set the flag below.
                // An empty filtered list still writes the header comment and blank lines.
                AssignSoilLayerToSurfacesEscavations(regionsToActivate.Where(x => x.SoilLayer.Soil.Flac_SoilModel == FLACSoilModelEnum.MODIFIED_CAMCLAY).ToList(), ref localStage, flac2DInterfacePropertiesTO, FLACScriptSoilModelEnum.MODIFIED_CAMCLAY, regions);
                // Plastic-hardening soils join the Mohr call, so a mixed set produces two blocks,
                // Cam-clay first and Mohr second.
                AssignSoilLayerToSurfacesEscavations(regionsToActivate.Where(x => x.SoilLayer.Soil.Flac_SoilModel == FLACSoilModelEnum.MOHR_COULOMB || x.SoilLayer.Soil.Flac_SoilModel == FLACSoilModelEnum.PLASTIC_HARDENING).ToList(), ref localStage, flac2DInterfacePropertiesTO, FLACScriptSoilModelEnum.MOHR_COULOMB, regions);
                // The flag is raised when any reactivated region's own soil is plastic hardening,
                // whatever the other regions are.
                if (regionsToActivate.Where(x => x.SoilLayer.Soil.Flac_SoilModel == FLACSoilModelEnum.PLASTIC_HARDENING).Count() > 0)
                {
                    isSoilWithPlasticHardReactivated = true;
                }
            }
        }

        private void AssignSoilLayerToSurfacesEscavations(List<SeepageRegion> regionsToActivate,
                                                         ref List<string> localStage,
                                                         Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO,
                                                         FLACScriptSoilModelEnum soilModel,
                                                          List<SeepageRegion> regions)
        {


            // Writes every model assignment before any property lines, so each surface group
            // already has its model when its properties are set.
            localStage.Add(string.Empty);
            localStage.Add("; Assigning " + GetCorrectNameOfSoilModel(soilModel.ToString()) + " constitutive model to the zones");

            foreach (SeepageRegion seepageRegion in regionsToActivate)
            {
                // The index comes from the full regions list, not from the filtered list, so names
                // match the Surface numbering used for deactivation.
                string surfaceName = $"Geometria=Surface{regions.IndexOf(seepageRegion) + 1}";
                localStage.Add($"zone cmodel assign {GetCorrectNameOfSoilModel(soilModel.ToString())} range  group \"{surfaceName}\"");
            }

            localStage.Add(string.Empty);
            foreach (SeepageRegion seepageRegion in regionsToActivate)
            {
                string surfaceName = $"Geometria=Surface{regions.IndexOf(seepageRegion) + 1}";
                // Properties are written per region from its soil layer for the chosen model, in
                // the same order as the assignments above.
                GenerateSoilAttForFlac(ref localStage, seepageRegion.SoilLayer, flac2DInterfacePropertiesTO, soilModel, surfaceName);
            }
            localStage.Add(string.Empty);
        }

        #endregion
    }
}
