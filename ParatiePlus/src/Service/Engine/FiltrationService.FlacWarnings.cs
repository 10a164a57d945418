/*
 * These methods inspect the design section returned by
 * ServiceLocator.MainModelService.GetCurrentDesignSection() and append localized warnings to a
 * caller-supplied list when the model contains elements, missing soil inputs or stage-dependent
 * changes that the FLAC 2D output must warn about. Each method fetches the section again on its
 * own and shares no state with the others except the list, so the order in which they are called
 * sets the order of the warnings. Most warnings get a "-> " prefix; the wall-interface warning is
 * added as plain resource text, and the tieback warning is built by AddWarning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        /// <summary>
        /// Counts the wall elements whose two FLAC wall–soil friction values do not give a positive
        /// product, then emits at most one warning for all of them.
        /// </summary>
        private void GenerateWallNullInterfaceParamsWarning(ref List<string> warnings)
        {
            // The `is` filter keeps only WallElement instances, including any derived types, so
            // the `as` cast after it never yields null.
            List<WallElement> standardWalls = ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList.Where(x => x is WallElement).Select(x => x as WallElement).ToList();
            int wallsWithRInterfaceNull = 0;
            foreach (WallElement wall in standardWalls)
            {
                double wallSoilFrictionDownhill = wall.Flac_wallSoilFrictionDownhill.Value.Value;
                double wallSoilFrictionUphill = wall.Flac_wallSoilFrictionUphill.Value.Value;
                // A product of zero or less means at least one side is zero or the two sides have
                // opposite signs. For example, 0.5 × 0 = 0 is counted, while −0.2 × −0.3 = 0.06 is
                // not.
                if (wallSoilFrictionDownhill * wallSoilFrictionUphill <= 0)
                    wallsWithRInterfaceNull++;
            }
            // Only whether any wall matched matters. The count itself is not shown to the user.
            if (wallsWithRInterfaceNull > 0)
                warnings.Add(Flac2DRes.WarningWallNullInterfaceParameters);
        }

        private void GenerateTiebackZeroFreeLengthWarning(ref List<string> warnings)
        {
            // Equals(0) compares the free length with exactly zero, so a tiny nonzero length does
            // not match.
            List<TieBack> tiebacksWithZeroFreeLength = ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList.Where(x => x is TieBack).Select(x => x as TieBack).Where(x => x.FreeLength.Value.Value.Equals(0)).ToList();
            // The singular and plural texts and the tieback names are handed to AddWarning, which
            // decides how to combine them.
            AddWarning(ref warnings, Flac2DRes.WarningTiebacksZeroFreeLengthSingular, Flac2DRes.WarningTiebacksZeroFreeLengthPlural, tiebacksWithZeroFreeLength.Select(x => x.Name).ToList());
        }

        /// <summary>
        /// Builds one warning listing the symbols of FLAC soil parameters left null in any soil
        /// layer. The set of parameters checked depends on each soil's FLAC model and, for elastic
        /// soils, on the granular soil model of the interface properties.
        /// </summary>
        private void GenerateDefaultSoilParametersWarning(ref List<string> warnings, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            List<string> listMissingInputs = new List<string>();
            foreach (SoilLayer soilLayer in ServiceLocator.MainModelService.GetCurrentDesignSection().Stratigraphy.SoilLayers)
            {
                // Every layer adds one entry per checked parameter: its symbol when the value is
                // missing, or an empty string when it is present. The empty strings are removed
                // later. Poisson's ratio is checked for every layer whatever its model.
                listMissingInputs.Add((soilLayer.Soil.Flac_Poisson?.Value == null) ? "ν" : string.Empty);
                // Soils whose model matches none of the three branches are checked only for
                // Poisson's ratio.
                if (soilLayer.Soil.Flac_SoilModel.Equals(FLACSoilModelEnum.PLASTIC_HARDENING))
                {
                    listMissingInputs.Add((soilLayer.Soil.Flac_Cohesion?.Value == null) ? GetFormattedParametersName(SoilPropertyRes.Cohesion) : string.Empty);
                    listMissingInputs.Add((soilLayer.Soil.Flac_Friction?.Value == null) ? "Φ" : string.Empty);
                    listMissingInputs.Add((soilLayer.Soil.Flac_Dilation?.Value == null) ? "Ψ" : string.Empty);
                    listMissingInputs.Add((soilLayer.Soil.Flac_InitVoidRatio?.Value == null) ? GetFormattedParametersName(SoilPropertyRes.Einit) : string.Empty);
                    listMissingInputs.Add((soilLayer.Soil.Flac_Pref?.Value == null) ? GetFormattedParametersName(SoilPropertyRes.Pref) : string.Empty);
                    listMissingInputs.Add((soilLayer.Soil.Flac_E50ref?.Value == null) ? GetFormattedParametersName(SoilPropertyRes.E50) : string.Empty);
                    listMissingInputs.Add((soilLayer.Soil.Flac_ExponentM?.Value == null) ? GetFormattedParametersName(SoilPropertyRes.ExponentM) : string.Empty);
                    listMissingInputs.Add((soilLayer.Soil.Flac_Eurref?.Value == null) ? GetFormattedParametersName(SoilPropertyRes.EurRef) : string.Empty);
                } else if (soilLayer.Soil.Flac_SoilModel.Equals(FLACSoilModelEnum.MOHR_COULOMB))
                {
                    listMissingInputs.Add((soilLayer.Soil.Flac_Cohesion?.Value == null) ? GetFormattedParametersName(SoilPropertyRes.Cohesion) : string.Empty);
                    listMissingInputs.Add((soilLayer.Soil.Flac_Friction?.Value == null) ? "Φ" : string.Empty);
                    listMissingInputs.Add((soilLayer.Soil.Flac_Dilation?.Value == null) ? "Ψ" : string.Empty);
                    listMissingInputs.Add((soilLayer.Soil.Flac_Young?.Value == null) ? GetFormattedParametersName(SoilPropertyRes.LabelYoungModulus) : string.Empty);
                }
                else if (soilLayer.Soil.Flac_SoilModel.Equals(FLACSoilModelEnum.ELASTIC))
                {
                    listMissingInputs.Add((soilLayer.Soil.Flac_Young?.Value == null) ? GetFormattedParametersName(SoilPropertyRes.LabelYoungModulus) : string.Empty);

                    // Elastic soils also need strength parameters when the interface properties
                    // use the plastic-hardening granular model.
                    if (flac2DInterfacePropertiesTO.GranuralSoilModel.Equals(FLACScriptSoilModelEnum.PLASTIC_HARDENING))
                    {
                        listMissingInputs.Add((soilLayer.Soil.Flac_Cohesion?.Value == null) ? GetFormattedParametersName(SoilPropertyRes.Cohesion) : string.Empty);
                        listMissingInputs.Add((soilLayer.Soil.Flac_Friction?.Value == null) ? "Φ" : string.Empty);
                        listMissingInputs.Add((soilLayer.Soil.Flac_Dilation?.Value == null) ? "Ψ" : string.Empty);
                    }
                }
            }

            // An empty soil-layer list, or layers with nothing missing, produce no warning.
            if (listMissingInputs.Where(x => !string.IsNullOrEmpty(x)).Count() == 0) return;

            // Distinct collapses repeats across layers. For example, two layers both missing ν,
            // one of them also missing Φ, give "ν, Φ".
            string parameters = string.Join(", ", listMissingInputs.Where(x => !string.IsNullOrEmpty(x)).Distinct());
            warnings.Add("-> " + string.Format(Flac2DRes.WarningSoilDefaultParameters, parameters));
        }

        /// <summary>
        /// Adapts a localized parameter label for the warning text by replacing every '#' with '_'
        /// and removing every ';'. For example, "a#b;" becomes "a_b".
        /// </summary>
        private string GetFormattedParametersName(string parameter)
        {
            return parameter.Replace('#', '_').Replace(";", string.Empty);
        }

        /// <summary>
        /// Checks whether the parts of the left wall, and then of the right wall, first become
        /// active in different stages. At most one warning is added, because the method returns
        /// after the first side that fails.
        /// </summary>
        private void GenerateWallPartsActivatedInDifferentStagesWarning(ref List<string> warningsScriptForFlac)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            List<KeyValuePair<WallElement, Dictionary<Stage, WallElementStageDependentData>>> negativeWall = designSection.StageWallElementDependentDataDictionary.Where(x => x.Key.Wall.WallPlacement.Equals(WallPlacementEnum.LEFT)).ToList();
            // With a single part on a side, there is nothing to compare, so that side is skipped.
            if (negativeWall.Count > 1)
            {
                // The first stage in which the first left-wall part is active is the reference;
                // if that part is never active the warning is added, and the indexer below throws if
                // another part has no entry for that stage.
                Stage initialStage = negativeWall.First().Value.FirstOrDefault(active => active.Value.Active).Key;
                if (initialStage == null || negativeWall.Any(x => !x.Value[initialStage].Active))
                {
                    warningsScriptForFlac.Add("-> " + Flac2DRes.WarningWallParts);
                    return;
                }
            }
            // The right side repeats the left-side check. It is reached only when the left side
            // raised no warning.
            List<KeyValuePair<WallElement, Dictionary<Stage, WallElementStageDependentData>>> positiveWall = designSection.StageWallElementDependentDataDictionary.Where(x => x.Key.Wall.WallPlacement.Equals(WallPlacementEnum.RIGHT)).ToList();
            if (positiveWall.Count > 1)
            {
                Stage initialStage = positiveWall.First().Value.FirstOrDefault(active => active.Value.Active).Key;
                if (initialStage == null || positiveWall.Any(x => !x.Value[initialStage].Active))
                {
                    warningsScriptForFlac.Add("-> " + Flac2DRes.WarningWallParts);
                    return;
                }
            }
        }

        /// <summary>
        /// Adds one warning if the section contains at least one Spring, however many there are.
        /// </summary>
        private void GenerateSpringsWarning(ref List<string> warningsScriptForFlac)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            List<BaseStructuralElement> springs = designSection.StructuralElementList.Where(x => x is Spring).ToList();

            if (springs.Count == 0)
                return;

            warningsScriptForFlac.Add("-> " + Flac2DRes.WarningSprings);
        }

        /// <summary>
        /// Searches the stage-dependent wall data for a part that is deactivated after an earlier
        /// part was activated, and adds one warning on the first such case.
        /// </summary>
        private void GenerateWallDeactivationWarning(ref List<string> warningsScriptForFlac)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            bool isStructuralDeactivated = false;
            // The outer index indexStage walks the dictionary's entries, which are keyed by
            // WallElement, in enumeration order through ElementAt. The inner index indexLayer
            // walks the entries of that element's Stage dictionary.
            for (int indexStage = 0; indexStage < designSection.StageWallElementDependentDataDictionary.Count; indexStage++)
            {
                bool activeFound = false;
                for (int indexLayer = 0; indexLayer < designSection.StageWallElementDependentDataDictionary.ElementAt(indexStage).Value.Count; indexLayer++)
                {
                    // The deactivation check runs before the activation check at the same
                    // position. As a result, an activation found at position k can only be matched
                    // by a deactivation at position k + 1 or later.
                    if (activeFound && CheckIsElemToBeDisactivatedPerStage<WallElement, WallElementStageDependentData>(designSection.StageWallElementDependentDataDictionary, indexLayer, indexStage))
                    {
                        isStructuralDeactivated = true;
                        break;
                    }
                    if (CheckIsElemToBeActivatedPerStage<WallElement, WallElementStageDependentData>(designSection.StageWallElementDependentDataDictionary, indexLayer, indexStage))
                    {
                        activeFound = true;
                    }
                }
                // The inner break leaves only the inner loop, so this second break stops the scan
                // of the remaining entries.
                if (isStructuralDeactivated) break;
            }

            if (isStructuralDeactivated)
                warningsScriptForFlac.Add("-> " + Flac2DRes.WarningWallDeactivated);
        }

        private void GenerateSoilOrStructMaterialsWarning(ref List<string> warningsScriptForFlac)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            // Any entry in the stage material dictionary counts as a modification, whatever its
            // content.
            bool hasModificationsOnStructImportedMaterials = designSection.StageMaterialDependentDataDictionary.Count != 0;

            bool hasModificationsOnSoils = CheckSoilStageDepend();

            if (!hasModificationsOnStructImportedMaterials && !hasModificationsOnSoils)
                return;

            warningsScriptForFlac.Add("-> " + Flac2DRes.WarningSoilStructMatModifications);
        }

        /// <summary>
        /// Returns true as soon as any stage's soil-layer data holds a modified soil on any of the
        /// four left or right, resistant or driving sides. Stages with empty lists are passed over,
        /// and false means no such data exists.
        /// </summary>
        private bool CheckSoilStageDepend()
        {
            foreach (KeyValuePair<Stage, List<SoilLayerStageDependentData>> stageSoilLayer in ServiceLocator.MainModelService.GetCurrentDesignSection().StageSoilLayerStageDependentData)
            {
                if (stageSoilLayer.Value.Count != 0)
                {
                    foreach (SoilLayerStageDependentData soilData in stageSoilLayer.Value)
                    {
                        if (soilData.ModifiedSoilLeftResistant != null ||
                            soilData.ModifiedSoilRightResistant != null ||
                            soilData.ModifiedSoilRightDrive != null ||
                            soilData.ModifiedSoilLeftDrive != null)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void GenerateCWallWarning(ref List<string> warningsScriptForFlac)
        {
            // The warning depends only on whether at least one CombinedWallElement is present.
            if (ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList.Where(x => x is CombinedWallElement).Count() <= 0)
                return;

            warningsScriptForFlac.Add("-> " + Flac2DRes.WarningCWallElement);
        }

        private void GenerateWellPointWarning(ref List<string> warningsScriptForFlac)
        {
            // One warning is added if any stage has at least one well point, however many stages
            // have them.
            if (ServiceLocator.MainModelService.GetCurrentDesignSection().StageList.Where(x => x.Water.WellPointList.Count > 0).Count() <= 0)
                return;

            warningsScriptForFlac.Add("-> " + Flac2DRes.WarningPozzo);
        }

        /// <summary>
        /// Rakers and fixed supports share a single warning, added once if either kind is present.
        /// </summary>
        private void GenerateRackerFixedWarning(ref List<string> warningsScriptForFlac)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            List<BaseStructuralElement> baseElements = designSection.StructuralElementList.Where(x => x is Raker || x is FixedSupport).ToList();

            if (baseElements.Count == 0)
                return;

            warningsScriptForFlac.Add("-> " + Flac2DRes.WarningRackerFixed);
        }

        /// <summary>
        /// Geogrids and geopiles share a single warning, added once if either kind is present.
        /// </summary>
        private void GenerateGeogridGeopileWarning(ref List<string> warningsScriptForFlac)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            List<BaseStructuralElement> baseElements = designSection.StructuralElementList.Where(x => x is Geogrid || x is Geopile).ToList();

            if (baseElements.Count == 0)
                return;

            warningsScriptForFlac.Add("-> " + Flac2DRes.WarningGeogridGeopile);
        }
    }
}
