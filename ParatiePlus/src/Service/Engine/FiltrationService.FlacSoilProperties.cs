/*
 * Builds parts of a FLAC2D command script as lists of text lines, covering zone grouping by x
 * position, elastic and Mohr-Coulomb soil parameters, water and pore-pressure conditions, and the
 * deactivation of regions that are not active in a stage. GeneratePropertiesForFlac fills the main
 * script: elastic model and parameters, constraints, optional water block, then inactive regions.
 * GenerateGranuralSoilModelsForFlac writes a separate "_ConstitutiveSoilModels.dat" file and adds
 * a "program call" line for it to the master script. That file restores "_Initialization.sav",
 * reassigns the plastic models and saves "_ConstitutiveSoilModels.sav". Water settings are read
 * from the current design section through ServiceLocator, mostly from its first stage, and every
 * pressure uses the gammaW field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
		// PRIVATE METHODS

		private List<string> AssignMainModelRegions(List<SeepageRegion> regions, double leftX, double rightX)
		{
			List<string> localScriptPart = new List<string>();
			// LEFT takes every region with at least one surface whose largest contour x is at or
			// below leftX. A region with several surfaces can land in more than one group. The
			// group index is the region's position in the list plus one, the same
			// "Geometria=SurfaceN" numbering used in SetRegionsWhichAreNotActiveInStage.
			regions.Where(x => x.Surfaces.Count(y => y.ExternalContour.Max(z => z.P1.X.Value.Value) <= leftX) > 0
			).ToList().ForEach(region => //surface entirely on left side
			{
				localScriptPart.Add($"zone group \"MAIN_MODEL_REGIONS=LEFT\" range group \"Geometria=Surface{regions.IndexOf(region) + 1}\"");
			});
			var rightRegions = regions.Where(x => x.Surfaces.Count(y => y.ExternalContour.Min(z => z.P1.X.Value.Value) >= rightX) > 0
			).ToList();
			// The blank separator is added even when no region lies on the right.
			localScriptPart.Add(string.Empty);
			rightRegions.ForEach(region => //surface entirely on right side
			{
				localScriptPart.Add($"zone group \"MAIN_MODEL_REGIONS=RIGHT\" range group \"Geometria=Surface{regions.IndexOf(region) + 1}\"");
			});

			// When the two limits coincide there is no middle band, so only the LEFT and RIGHT
			// lines are returned.
			if (leftX.Equals(rightX)) return localScriptPart;
			localScriptPart.Add(string.Empty);
			// The exact double equality means only a surface touching the limits exactly is
			// MIDDLE. With leftX 10 and rightX 20, a surface from 10 to 20 is MIDDLE, a surface
			// from 0 to 10 is LEFT only, and a surface from 20 to 30 is RIGHT only.
			regions.Where(x => x.Surfaces.Count(y => y.ExternalContour.Max(z => z.P1.X.Value.Value).Equals(rightX) ||
			y.ExternalContour.Min(z => z.P1.X.Value.Value).Equals(leftX)) > 0
			).ToList().ForEach(region => //surface partially on both sides
			{
				localScriptPart.Add($"zone group \"MAIN_MODEL_REGIONS=MIDDLE\" range group \"Geometria=Surface{regions.IndexOf(region) + 1}\"");
			});

			return localScriptPart;
		}

		private void GeneratePropertiesForFlac(ref List<string> generateScripForFlac, List<SoilLayer> soilLayersLst, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO,
			string newline, List<SeepageRegion> regions, int[] surfacesStatusFirstStage)
		{
			// Every zone gets the elastic model first. The null commands appended at the end of
			// the method then override it for regions that are inactive in the first stage.
			generateScripForFlac.Add(@"; Assigning Elastic constitutive model to all zones for geostatic phase");
			generateScripForFlac.Add(@"zone cmodel assign elastic");
			generateScripForFlac.Add($"{newline}; Assigning soil parameters");

			foreach (var item in soilLayersLst)
			{
				// This "Stratigraphy=Name_Type" group name must match the one used for water
				// properties and Mohr-Coulomb parameters.
				string layerName = $"Stratigraphy={item.Soil.Name}_{item.SoilLayerType}";
				AddGranuralSoilAttributesToScript(
					ref generateScripForFlac, FLACSoilModelEnum.ELASTIC, item, flac2DInterfacePropertiesTO, false, layerName);
			}
			generateScripForFlac.Add(string.Empty);
			GenerateVincoliForFlac(ref generateScripForFlac);
			generateScripForFlac.Add(string.Empty);

			// Water properties and the saturation FISH call are written only when IncludeWater
			// returns true.
			if (IncludeWater())
			{
				GenerateWaterProperties(ref generateScripForFlac, soilLayersLst, flac2DInterfacePropertiesTO);

				generateScripForFlac.Add(string.Empty);
				generateScripForFlac.Add(CallSaturationFish());
			}

			generateScripForFlac.Add(string.Empty);
			generateScripForFlac.AddRange(SetRegionsWhichAreNotActiveInStage(regions, surfacesStatusFirstStage));
		}

		private void GenerateWaterProperties(ref List<string> generateScripForFlac, List<SoilLayer> soilLayersLst, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
		{
			var currentDesignSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
			// Only the first stage's water line defines the initial hydrostatic conditions.
			var waterLineParts = currentDesignSection.StageList.First().Water.WaterLineParts;
			//fluid bulk modulus cannot be null, so set a high value
			string fluidBulkModulus = "2e5";
			//fluid tension initialisation
			double fluidTension = 0;

			//water density (unit weight divided by gravity)
			var zoneDensity = gammaW / flac2DInterfacePropertiesTO.Gravity.Value.Value;
			//zoneLengthDefault used to assume the conditions for horizontal range for the horizontal boundaries
			var zoneLengthDefault = flac2DInterfacePropertiesTO.ZoneLengthDefault.Value.Value / 4.0;

			//Generate properties
			generateScripForFlac.Add("; Assign water properties");
			// The same value, unit weight divided by gravity, is written as both water density and
			// fluid density. For example, gammaW 9.81 with gravity 9.81 gives 1.
			generateScripForFlac.Add("zone water density " + DoubleToStringInvariant(zoneDensity));
			generateScripForFlac.Add("zone fluid cmodel assign anisotropic");
			generateScripForFlac.Add("zone initialize fluid-density " + DoubleToStringInvariant(zoneDensity));
			generateScripForFlac.Add("zone gridpoint initialize fluid-modulus " + fluidBulkModulus);
			generateScripForFlac.Add($"zone gridpoint initialize fluid-tension {fluidTension}");
			generateScripForFlac.Add(string.Empty);

			generateScripForFlac.AddRange(GenerateWaterPropertiesPerSoilLayer(soilLayersLst));

			var commandsLst = new List<string>();
			//Generate water bodies from the waterline
			generateScripForFlac.Add(@"; Define hidrostatic conditions");
			foreach (var part in waterLineParts)
			{
				// Pore pressure grows linearly with depth below the water line. With elevation 5,
				// gammaW 10 and WaterPressure 0, a gridpoint at y = 2 gets 0 + (-10)(2 - 5) = 30.
				// The range covers the part's group from ZMin minus a quarter zone length up to
				// the water line plus a quarter zone length.
				generateScripForFlac.Add($"zone gridpoint initialize pore-pressure {DoubleToStringInvariant(flac2DInterfacePropertiesTO.WaterPressure.Value.Value)} gradient ({0}, -{DoubleToStringInvariant(gammaW)}) " +
					$"origin ({GetXWaterPart(part.WaterLinePartType)}, {DoubleToStringInvariant(part.Elevation.Value.Value)}) " +
					$"range group \"MAIN_MODEL_REGIONS={part.WaterLinePartType}\" position-y {DoubleToStringInvariant(currentDesignSection.ZMin.Value.Value - zoneLengthDefault)} {DoubleToStringInvariant(part.Elevation.Value.Value + zoneLengthDefault)}");
				// Fix/free commands for the water-line band are collected here and appended only
				// after the outer boundary conditions.
				commandsLst.Add($"zone gridpoint {GetHorizontalPorePressureType(part.WaterLinePartType, 0)} pore-pressure range group \"MAIN_MODEL_REGIONS={part.WaterLinePartType}\" " +
					$"position-y {DoubleToStringInvariant(part.Elevation.Value.Value - zoneLengthDefault)} {DoubleToStringInvariant(part.Elevation.Value.Value + zoneLengthDefault)}");
			}

			//model boundary conditions
			generateScripForFlac.Add(string.Empty);
			// The bottom boundary is freed. Each side is freed when its edge condition is
			// SYMMETRIC and fixed otherwise.
			generateScripForFlac.Add($"zone gridpoint free pore-pressure range position-y {DoubleToStringInvariant(currentDesignSection.ZMin.Value.Value)}");
			generateScripForFlac.Add($"zone gridpoint {GetVerticalPorePressureType("LEFT")} pore-pressure range position-x {DoubleToStringInvariant(currentDesignSection.XMin.Value.Value)}");
			generateScripForFlac.Add($"zone gridpoint {GetVerticalPorePressureType("RIGHT")} pore-pressure range position-x {DoubleToStringInvariant(currentDesignSection.XMax.Value.Value)}");
			// Sorting on a boolean key puts every "fix" command ahead of every "free" one. The
			// sort is stable, so parts keep their water-line order within each group.
			generateScripForFlac.AddRange(commandsLst.OrderByDescending(x => x.Contains("fix")));
		}

		private List<string> GenerateWaterPropertiesPerSoilLayer(List<SoilLayer> soilLayersLst)
		{
			var result = new List<string>();
			foreach (var soilLayer in soilLayersLst)
			{
				// hidraulic conductivity
				double permeability_xx = soilLayer.Soil.PermeabilityKx.Value.Value / gammaW;
				// Each conductivity is divided by gammaW before it is written. Kx maps to
				// permeability-xx and Kz to permeability-yy.
				double permeability_yy = soilLayer.Soil.PermeabilityKz.Value.Value / gammaW;

				//void ratio (e) -> porosity (n) = e/(1+e)
				var voidRatio = Flac2DDefaultSoilAttributes.DefaultInitVoidRatio();
				// Every layer gets the same default porosity. A void ratio of 0.5, for example,
				// gives 0.5 / 1.5 ≈ 0.333.
				var porosity = voidRatio / (1 + voidRatio);

				result.Add($"zone fluid property permeability-xx {DoubleToStringInvariant(permeability_xx)} " +
					$"permeability-yy {DoubleToStringInvariant(permeability_yy)} " +
					$"range group \"Stratigraphy={soilLayer.Soil.Name}_{soilLayer.SoilLayerType}\"");
				result.Add($"zone fluid property porosity {DoubleToStringInvariant(porosity)} " +
					$"range group \"Stratigraphy={soilLayer.Soil.Name}_{soilLayer.SoilLayerType}\"");
				result.Add(string.Empty);
			}

			return result;
		}

		/// <summary>
		/// Returns "fix" when the stage's horizontal condition for that water-line part is enabled
		/// and "free" otherwise. Any other enum value yields an empty string.
		/// </summary>
		private string GetHorizontalPorePressureType(WaterLinePartTypeEnum position, int stageIndex)
		{
			var waterState = ServiceLocator.MainModelService.GetCurrentDesignSection().StageList.ElementAt(stageIndex).Water;
			var pressureType = string.Empty;
			switch (position)
			{
				case WaterLinePartTypeEnum.LEFT:
					pressureType = waterState.Flac_UseLeftHorizontalCondition ? "fix" : "free";
					break;
				case WaterLinePartTypeEnum.MIDDLE:
					pressureType = waterState.Flac_UseMiddleHorizontalCondition ? "fix" : "free";
					break;
				case WaterLinePartTypeEnum.RIGHT:
					pressureType = waterState.Flac_UseRightHorizontalCondition ? "fix" : "free";
					break;
			}
			return pressureType;
		}

		private string GetVerticalPorePressureType(string position)
		{
			var waterState = ServiceLocator.MainModelService.GetCurrentDesignSection().StageList.First().Water;
			var pressureType = string.Empty;
			// Matching is case-insensitive. A string other than LEFT or RIGHT yields an empty
			// string.
			switch (position.ToUpper())
			{
				case "LEFT":
					pressureType = waterState.Flac_LeftBoundaryCondition == EdgeBoundaryConditionEnum.SYMMETRIC ? "free" : "fix";
					break;
				case "RIGHT":
					pressureType = waterState.Flac_RightBoundaryCondition == EdgeBoundaryConditionEnum.SYMMETRIC ? "free" : "fix";
					break;
			}
			return pressureType;
		}

		private string GenerateGranuralSoilModelsForFlac(ref List<string> masterFile, List<SoilLayer> soilLayersLst, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO,
			List<SeepageRegion> regions, int[] surfacesStatusFirstStage)
		{
			// Nothing is written, and no file is created, when the script model is ELASTIC. The
			// same holds for INHERIT when every soil is elastic.
			if (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.ELASTIC)
				return string.Empty;
			var soilModels = soilLayersLst.Where(x => x.Soil.Flac_SoilModel != FLACSoilModelEnum.ELASTIC).Select(x => x.Soil.Flac_SoilModel).Distinct().ToList();

			if (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.INHERIT && soilModels.Count == 0) return string.Empty;

			var additionalScriptPart = new List<string>();
			string newline = System.Environment.NewLine;
			string scriptEnd = @$"{newline};-----------------------------------------------------------------------------{newline};-----------------------------------------------------------------------------{newline}";

			// Takes the text after the last backslash, cut at its first dot: "dir\run.a.dat" gives
			// "run". This base name prefixes every restored and saved file.
			var fileName = flac2DInterfacePropertiesTO.DataFilePathName.Split('\\').Last().Split('.').First();
			AssignMohrCoulToSoils(ref additionalScriptPart, soilLayersLst, flac2DInterfacePropertiesTO, fileName);

			additionalScriptPart.Add(string.Empty);
			// The null commands are repeated because the unranged assign in AssignMohrCoulToSoils
			// may have reset inactive regions.
			additionalScriptPart.AddRange(SetRegionsWhichAreNotActiveInStage(regions, surfacesStatusFirstStage));

			// Plastic hardening is a second pass on top of Mohr-Coulomb, used when requested
			// directly or, under INHERIT, when any soil uses it.
			if (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.PLASTIC_HARDENING
				|| (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.INHERIT && soilModels.Contains(FLACSoilModelEnum.PLASTIC_HARDENING)))
			{
				AssignPlasticHardToSoils(ref additionalScriptPart, soilLayersLst, fileName, flac2DInterfacePropertiesTO);
				additionalScriptPart.Add(string.Empty);
				additionalScriptPart.AddRange(SetRegionsWhichAreNotActiveInStage(regions, surfacesStatusFirstStage));
			}
			additionalScriptPart.Add(string.Empty);
			additionalScriptPart.AddRange(GenerateComputationsForFlac(flac2DInterfacePropertiesTO, ServiceLocator.MainModelService.GetCurrentDesignSection().StageList.First().Water));
			additionalScriptPart.Add($"{newline}model save \"" + fileName + "_ConstitutiveSoilModels.sav\"");

			additionalScriptPart.Add(scriptEnd);

			//generate additional script in the new folder and add filepath to master file
			try
			{
				// The master file gets only the short file name. The call line is added before
				// GenerateFile runs, so it remains even if writing the file throws. An empty
				// return means success; otherwise the exception message is returned with
				// apostrophes replaced by newlines.
				var fileNameAdditional = GetFilePath(flac2DInterfacePropertiesTO.DataFilePathName, fileName + "_ConstitutiveSoilModels.dat");
				var splitted = fileNameAdditional.Split('\\');
				var fileNameShort = splitted[splitted.Length - 1];
				masterFile.Add(@"program call """ + fileNameShort + @"""");
				GenerateFile(additionalScriptPart, fileNameAdditional, true);
			}
			catch (Exception ex)
			{
				return ex.Message.Replace(@"'", newline).ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// <b> Returns the commands that set the constitutive model of the regions which are not active in the stage. </b> <br></br>
		/// </summary>
		private List<string> SetRegionsWhichAreNotActiveInStage(List<SeepageRegion> regions, int[] surfacesStatusInStage, bool assignNull = true)
		{
			var result = new List<string>();
			// surfacesStatusInStage holds zero-based indices of active regions, while group names
			// are one-based. With 3 regions and status [0, 2], the only line written targets
			// "Geometria=Surface2".
			string statement = assignNull ? "null" : "assign elastic";
			for (int i = 0; i < regions.Count; i++)
			{
				if (!surfacesStatusInStage.Contains(i)) //if the region is not active in that stage
				{
					result.Add($"zone cmodel {statement} range group \"Geometria=Surface{i + 1}\"");
				}
			}
			return result;
		}
		private void AssignMohrCoulToSoils(ref List<string> generateScripForFlac, List<SoilLayer> soilLayersLst,
			Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, string? fileName = null)
		{
			// Starts a fresh model from the saved initialization state and clears displacements
			// and velocities, so later results exclude the geostatic phase.
			generateScripForFlac.Add("model new");
			generateScripForFlac.Add("model restore \"" + fileName + "_Initialization.sav\"");
			generateScripForFlac.Add(@"zone gridpoint initialize displacement (0, 0)");
			generateScripForFlac.Add(@"zone gridpoint initialize velocity (0, 0)");
			generateScripForFlac.Add(string.Empty);

			generateScripForFlac.Add(@"; Assigning Mohr-Coulomb constitutive model to the zones for geostatic phase");
			var commandLst = new List<SoilLayer>();
			// MOHR_COULOMB and PLASTIC_HARDENING apply Mohr-Coulomb to every layer. Any other
			// script model selects only soils whose own model is not elastic.
			if (flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.MOHR_COULOMB || flac2DInterfacePropertiesTO.GranuralSoilModel == FLACScriptSoilModelEnum.PLASTIC_HARDENING)
			{
				commandLst = soilLayersLst;
			}
			else
			{
				commandLst = soilLayersLst.Where(x => x.Soil.Flac_SoilModel != FLACSoilModelEnum.ELASTIC).ToList();
			}
			// When every layer is selected, a single unranged assign covers the whole grid.
			// Otherwise each selected layer is assigned through its own range.
			if (soilLayersLst.Count == commandLst.Count)
				generateScripForFlac.Add($"zone cmodel assign {GetCorrectNameOfSoilModel(FLACScriptSoilModelEnum.MOHR_COULOMB.ToString())}");
			else
			{
				foreach (var soil in commandLst)
				{
					generateScripForFlac.Add($"zone cmodel assign {GetCorrectNameOfSoilModel(FLACScriptSoilModelEnum.MOHR_COULOMB.ToString())} range group \"{soil.Soil.Name}_{soil.SoilLayerType}\"");
				}
			}

			generateScripForFlac.Add(string.Empty);
			// Mohr-Coulomb parameters are written only for the selected layers, using the same
			// stratigraphy group names as the elastic pass.
			foreach (var item in commandLst)
			{
				string layerName = $"Stratigraphy={item.Soil.Name}_{item.SoilLayerType}";

				GenerateSoilAttForFlac(ref generateScripForFlac, item, flac2DInterfacePropertiesTO, FLACScriptSoilModelEnum.MOHR_COULOMB, layerName);
			}
		}
	}
}
