/*
 * Builds the text of a Flac script for the current design section as lists of command lines,
 * together with warning lines about model features the script handles differently.
 * GenerateSetUpCommandsForFlac opens the script. GenerateGeometryForFlac then appends the sketch
 * points, edges, blocks, zones and groups, in an order where each step refers to ids or group
 * names that an earlier step wrote. The warning generators add to a shared list passed by ref, and
 * all of them funnel stage and element names through AddWarning. Every method reads the model
 * through ServiceLocator.MainModelService.GetCurrentDesignSection rather than through parameters.
 */
using QuaveVia;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Linq;
namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        private void GenerateWaterWarnings(ref List<string> warningsScriptForFlac)
        {
            // Collects water-related warnings: one for load-redistribution stages, one for each
            // side whose filtration boundary condition differs from its Flac counterpart, and one
            // for stages with active loading. Only the first stage's Water is inspected for the
            // boundary conditions.
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            List<Stage> List_Stages_LoadRedistribution = designSection.StageList.Where(x => x.ConstructionMode == ConstructionModeEnum.LoadRedistribution).ToList();
            AddWarning(ref warningsScriptForFlac, Flac2DRes.WarningWaterNotLinearSingular, Flac2DRes.WarningWaterNotLinearPlural, List_Stages_LoadRedistribution.Select(x => x.Name).ToList());
            Water currentWater = designSection.StageList.First().Water;
            if (currentWater.UseFiltrationAnalysis)
            {
                if (currentWater.FiltrationProperty!.LeftBoundaryCondition != currentWater.Flac_LeftBoundaryCondition)
                {
                    warningsScriptForFlac.Add(string.Format(Flac2DRes.WarningDifferentHydrBC, GlobalRes.Left));
                }
                if (currentWater.FiltrationProperty!.RightBoundaryCondition != currentWater.Flac_RightBoundaryCondition)
                {
                    warningsScriptForFlac.Add(string.Format(Flac2DRes.WarningDifferentHydrBC, GlobalRes.Right));
                }
            }
            // The active-loading warning is produced only when both walls exist; with a single
            // wall the method stops here.
            if (designSection.WallLeft == null || designSection.WallRight == null)
            {
                return;
            }
            List<Stage> List_Stages_Quote_Centrali = designSection.StageList.Where(x => x.AreLoadingActive == true).ToList();
            AddWarning(ref warningsScriptForFlac, Flac2DRes.WarningQuteCentraliSingular, Flac2DRes.WarningQuteCentraliPlural, List_Stages_Quote_Centrali.Select(x => x.Name).ToList());
        }

        /// <summary>
        /// Appends at most one line per call, prefixed with "-&gt; ". With no names nothing is
        /// added. One name fills the singular format, and several are comma-joined into the plural
        /// one, e.g. ["S1","S2"] gives "S1, S2".
        /// </summary>
        private void AddWarning(ref List<string> warningsScriptForFlac, string singular, string plural, List<string> names)
        {
            if (names.Count == 0)
            {
                return;
            }
            if (names.Count == 1)
            {
                warningsScriptForFlac.Add("-> " + string.Format(singular, names.First()));
                return;
            }

            // Create a comma separated list
            var list = string.Join(", ", names);
            warningsScriptForFlac.Add("-> " + string.Format(plural, list));
        }

        private void GenerateTiebacksWarning(ref List<string> warningsScriptForFlac)
        {
            // Only tiebacks that lack custom verification parameters are listed, since those are
            // the ones the warning is about.
            var currentTiebacks = ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList
                .Where(x => x is TieBack)
                .Select(x => x as TieBack)
                .Where(x => !x!.CustomVerificationParameters)
                .ToList();
            AddWarning(ref warningsScriptForFlac, Flac2DRes.WarningTiebackCoefficientsSingular, Flac2DRes.WarningTiebackCoefficientsPlural, currentTiebacks.Select(x => x!.Name).ToList());
        }

        private void GenerateWallSurchargeWarnings(ref List<string> warningsScriptForFlac)
        {
            List<WallSurcharge> surchargeList = ServiceLocator.MainModelService.GetCurrentDesignSection().WallSurchargeList;

            //Verific dacă sarcina este diferită la partea superioară și partea de jos și înștiințez utilizatorul.
            int diffPressure = 0;
            // The counter only decides whether to warn. Three non-uniform surcharges still produce
            // a single warning line.
            foreach (var surcharge in surchargeList)
            {
                if (surcharge.SurchargeAtTopElevation.Value.Value != surcharge.SurchargeAtLowerElevation.Value.Value)
                {
                    diffPressure++;
                }
            }

            if (diffPressure > 0)
            {
                warningsScriptForFlac.Add(Flac2DRes.WarningWallSurchargeNotUniform);
            }
        }

        /// <summary>
        /// Returns the opening commands in a fixed order: new model, strain mode, optional fluid
        /// setup, gravity, discretization, fish file call, divider and sketch meshing settings. The
        /// geometry commands appended later rely on the sketch set and mesh settings made here.
        /// </summary>
        private List<string> GenerateSetUpCommandsForFlac(string divideLine, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            var zonaLengthDefault = flac2DInterfacePropertiesTO.ZoneLengthDefault.Value.Value;
            var gravity = flac2DInterfacePropertiesTO.Gravity.Value.Value;
            var generateScripForFlac = new List<string>
            {
                //Creez un nou model Flac.
                "model new",
                "",
                //Folosesc teoria Large Strain.
                //Aceasta opție influențează modul în care alți algoritmi sunt utilizați în Model
                "model large-strain off",
            };
            // The fluid configuration lines are emitted only when the model includes water.
            if (IncludeWater() == true)
            {
                //Specificăm că modelul este configurat pentru Seepage Analysis.
                generateScripForFlac.Add("model configure fluid");

                //Specificăm că nu vrem să folosim fluidul pentru Seepage Analysis (se va activa comanda doar dacă are loc analiză filtrare).
                generateScripForFlac.Add("model fluid active off");
            }

            //Specificăm greutate specifică a pământurilor.
            //Greutatea trebuie să fie negativă pentru că axul z este orientat în sus.
            generateScripForFlac.Add("model gravity " + DoubleToStringInvariant(gravity));

            //Specificăm ca celulele sunt poligonali (Nodal-Mixed-Discretization ON) / Constant-Strain-Triangles (Nodal-Mixed-Discretization OFF).
            generateScripForFlac.Add("zone nodal-mixed-discretization off");

            //Inițializez fiecare element de geometrie.
            generateScripForFlac.Add("call \"" + GetFishFilePath(flac2DInterfacePropertiesTO, false) + "\"");
            // A null divider becomes an empty line, so the list still gets an entry at this
            // position.
            generateScripForFlac.Add(divideLine ?? "");

            //Setăm dimensiunea maximă a unei celule pentru generarea mesh-ului.
            generateScripForFlac.Add("; Generating geometry envelope");
            generateScripForFlac.Add("sketch set select \"Paratia\"");
            generateScripForFlac.Add("sketch edge zone-length-default " + DoubleToStringInvariant(zonaLengthDefault));
            generateScripForFlac.Add("sketch mesh type unstructured");
            return generateScripForFlac;
        }

        /// <summary>
        /// Appends the geometry in dependency order. Edges cite point ids, blocks cite edge ids,
        /// and zone generation needs the blocks. The soil and main-region groups then select zones
        /// through the "Geometria=Surface" groups set on the blocks.
        /// </summary>
        private void GenerateGeometryForFlac(ref List<string> generateScripForFlac, string divideLine, string newline, List<SeepageRegion> regions, List<SeepagePoint> resultPoints, List<SeepageLine> resultLine, List<SoilLayer> soilLayersLst)
        {
            GeneratePointsForFlac(ref generateScripForFlac, resultPoints);
            generateScripForFlac.Add(divideLine);
            GenerateEdgesForFlac(ref generateScripForFlac, resultLine);
            generateScripForFlac.Add(divideLine);

            //Generating mesh and assigning groups
            generateScripForFlac.Add("; Generating mesh and assigning groups");
            GeneratePolygonsForFlac(ref generateScripForFlac, regions);
            // The newline argument is embedded directly, so this entry spans several script lines
            // while being a single list item.
            generateScripForFlac.Add($"{newline}{newline}; Generating zones {newline}zone generate from-sketch");
            generateScripForFlac.Add(divideLine);
            generateScripForFlac.Add("; Subdividing soils into groups");
            GenerateSoilsGroupsForFlac(ref generateScripForFlac, regions, soilLayersLst);
            generateScripForFlac.Add(divideLine);
            generateScripForFlac.Add("; Subdiving surfaces into groups based on the placement");
            generateScripForFlac.AddRange(GenerateMainModelRegions(regions));

        }

        private void GeneratePointsForFlac(ref List<string> flacScript, List<SeepagePoint> resultPoints)
        {
            string command = "sketch point create";
            foreach (var points in resultPoints)
            {
                // Ids are the zero-based point Index plus one, and edges cite points by this same
                // id. Commas from culture-dependent ToString become dots, e.g. X 2,5 with Index 0
                // gives "(2.5 ...) ;id 1".
                flacScript.Add($"{command} ({points.X.Value.Value.ToString().Replace(',', '.')} {points.Z.Value.Value.ToString().Replace(',', '.')}) ;id {points.Index + 1}");
            }
        }

        private void GenerateEdgesForFlac(ref List<string> flacScript, List<SeepageLine> resultLine)
        {
            string command = "sketch edge create by-points";
            // The wall and slab lists are fetched once, before the loop, and reused for every
            // edge.
            var wallElementsList = ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList.Where(x => x is WallElement).Select(x => x as WallElement).ToList();
            var slabsList = ServiceLocator.MainModelService.GetCurrentDesignSection().StructuralElementList.Where(x => x is Slab).Select(x => x as Slab).ToList();
            foreach (var line in resultLine)
            {
                // Lines whose two ends are the same point are skipped and produce no edge.
                if (line.P1.Index != line.P2.Index)
                {
                    // Wall and line x values must match exactly after rounding the line ends to
                    // PelderoConstants.Round_Tolerance, so an unrounded wall X never matches and
                    // the edge falls through to the slab or plain branch.
                    var wallList = wallElementsList.FindAll(x => Equals(x!.X.Value.Value, Math.Round(line.P1.X.Value.Value, PelderoConstants.Round_Tolerance)) && Equals(x.X.Value.Value, Math.Round(line.P2.X.Value.Value, PelderoConstants.Round_Tolerance)));
                    bool wallFound = false;
                    // A wall matches when the edge lies on its X and both end elevations fall
                    // within [ZMin, Z]. The first such wall names the group, e.g. placement Left
                    // gives "Wall_left".
                    foreach (var item in wallList)
                    {
                        if (item!.Z.Value.Value >= Math.Round(line.P1.Z.Value.Value, PelderoConstants.Round_Tolerance) &&
                            item.Z.Value.Value >= Math.Round(line.P2.Z.Value.Value, PelderoConstants.Round_Tolerance) &&
                            item.ZMin.Value.Value <= Math.Round(line.P1.Z.Value.Value, PelderoConstants.Round_Tolerance) &&
                            item.ZMin.Value.Value <= Math.Round(line.P2.Z.Value.Value, PelderoConstants.Round_Tolerance))
                        {
                            wallFound = true;
                            flacScript.Add($"{command} {line.P1.Index + 1} {line.P2.Index + 1} group " +
                                $"\"Geometria = Wall_{item.Wall.WallPlacement.ToString().ToLower()}\" ;id {line.Index + 1}");
                            break;
                        }
                    }
                    if (!wallFound)
                    {
                        // Slab edges are matched at the slab mid-plane, Z minus half the concrete
                        // thickness. For example, Z -2 and thickness 0.4 give -2.2. Only the first
                        // slab at that elevation is tested.
                        var slab = slabsList.FirstOrDefault(x => Equals(x!.Z.Value.Value - x.Section.ConcreteThickness.Value.Value / 2, Math.Round(line.P1.Z.Value.Value, PelderoConstants.Round_Tolerance))
                         && Equals(x.Z.Value.Value - x.Section.ConcreteThickness.Value.Value / 2, Math.Round(line.P2.Z.Value.Value, PelderoConstants.Round_Tolerance)));

                        // The edge must lie between the slab's X and its second wall's X, and
                        // either wall may be on the left. A slab at X 0 with a second wall at X 10
                        // accepts an edge from 2 to 5.
                        if (slab != null && ((slab.X.Value.Value >= Math.Round(line.P1.X.Value.Value, PelderoConstants.Round_Tolerance)
                            && slab.X.Value.Value >= Math.Round(line.P2.X.Value.Value, PelderoConstants.Round_Tolerance)
                            && slab.SecondWall.X.Value.Value <= Math.Round(line.P1.X.Value.Value, PelderoConstants.Round_Tolerance)
                            && slab.SecondWall.X.Value.Value <= Math.Round(line.P2.X.Value.Value, PelderoConstants.Round_Tolerance))
                            ||
                            (slab.X.Value.Value <= Math.Round(line.P1.X.Value.Value, PelderoConstants.Round_Tolerance) &&
                            slab.X.Value.Value <= Math.Round(line.P2.X.Value.Value, PelderoConstants.Round_Tolerance) &&
                            slab.SecondWall.X.Value.Value >= Math.Round(line.P1.X.Value.Value, PelderoConstants.Round_Tolerance) &&
                            slab.SecondWall.X.Value.Value >= Math.Round(line.P2.X.Value.Value, PelderoConstants.Round_Tolerance))))
                        {
                            flacScript.Add($"{command} {line.P1.Index + 1} {line.P2.Index + 1} group " +
                                $"\"Geometria = {slab.Name}{slab.Id}\" ;id {line.Index + 1}");
                        }
                        else
                        {
                            // Edges matching neither a wall nor a slab are created without a
                            // group.
                            flacScript.Add($"{command} {line.P1.Index + 1} {line.P2.Index + 1};id {line.Index + 1}");
                        }
                    }
                }
            }
        }

        private void GeneratePolygonsForFlac(ref List<string> flacScript, List<SeepageRegion> regions)
        {
            string command = "sketch block create by-edge";
            int index = 1;
            foreach (var region in regions)
            {
                foreach (var polygon in region.Surfaces)
                {
                    // Contours with fewer than three edges cannot close a block and are skipped.
                    // The counter advances only for emitted blocks, so surfaces with 4, 2 and 3
                    // edges become Surface1 and Surface2.
                    if (polygon.ExternalContour.Count >= 3)
                    {
                        var buffer = command ?? "";
                        foreach (var line in polygon.ExternalContour)
                        {
                            // Each contour edge is cited by its line Index plus one, matching the
                            // ids written by GenerateEdgesForFlac.
                            buffer += $" {line.Index + 1}";
                        }
                        buffer += $" group \"Geometria=Surface{index++}\"";
                        flacScript.Add(buffer);
                    }
                }
            }
        }

        private void GenerateSoilsGroupsForFlac(ref List<string> flacScript, List<SeepageRegion> regions, List<SoilLayer> soilLayersLst)
        {
            foreach (var soilLayer in soilLayersLst)
            {
                // Layer names are matched case-insensitively as "SoilName_LayerType" against the
                // soil layer assigned to the region.
                foreach (var surface in regions.Where(x => x.SoilLayer != null && string.Compare($"{x.SoilLayer.Soil.Name}_{x.SoilLayer.SoilLayerType}", $"{soilLayer.Soil.Name}_{soilLayer.SoilLayerType}", true) == 0).ToList())
                {
                    // The group name uses the region's position plus one. It refers to a block
                    // from GeneratePolygonsForFlac, whose counter runs over surfaces rather than
                    // regions.
                    var index = regions.IndexOf(surface);
                    string commandZonSoilGroups = $"zone group \"Stratigraphy={soilLayer.Soil.Name}_{soilLayer.SoilLayerType}\" range group \"Geometria=Surface{index + 1}\"";
                    flacScript.Add(commandZonSoilGroups);
                }
                // A blank line separates the commands of each soil layer. The final one is removed
                // below, so the section ends directly before the caller's divider.
                flacScript.Add(string.Empty);
            }
            //remove last empty string
            flacScript.RemoveAt(flacScript.Count - 1);
        }

        /// <summary>
        /// Chooses the wall abscissas passed to AssignMainModelRegions and returns its commands
        /// followed by a blank line.
        /// </summary>
        private List<string> GenerateMainModelRegions(List<SeepageRegion> regions)
        {

            List<string> seepageFlacCommands = new();
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            bool isWallLeftEnabled = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
            bool isWallRightEnabled = designSection.WallRight != null && designSection.WallRight.IsEnabled;

            // With a single enabled wall, that wall's X is passed as both bounds.
            if (isWallLeftEnabled && !isWallRightEnabled)
            {
                double xWallLeft = designSection.WallLeft!.X.Value.Value;

                seepageFlacCommands.AddRange(AssignMainModelRegions(regions, xWallLeft, xWallLeft));

                seepageFlacCommands.Add(string.Empty);
            }
            else if (!isWallLeftEnabled && isWallRightEnabled)
            {
                double xWallRight = designSection.WallRight!.X.Value.Value;

                seepageFlacCommands.AddRange(AssignMainModelRegions(regions, xWallRight, xWallRight));
                seepageFlacCommands.Add(string.Empty);
            }
            else
            {
                // This branch is taken both when both walls are enabled and when neither is.
                double xWallLeft = designSection.WallLeft!.X.Value.Value;
                double xWallRight = designSection.WallRight!.X.Value.Value;

                seepageFlacCommands.AddRange(AssignMainModelRegions(regions, xWallLeft, xWallRight));
                seepageFlacCommands.Add(string.Empty);
            }

            return seepageFlacCommands;
        }
    }
}
