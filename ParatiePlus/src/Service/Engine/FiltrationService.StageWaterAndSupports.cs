/*
 * Builds the text commands of a staged soil-model script: pore-pressure conditions for each water
 * line part, and the creation and deletion of tiebacks, struts and slabs for one stage. Every
 * method reads the current design section through ServiceLocator.MainModelService instead of
 * taking it as a parameter. The per-stage element methods append to a caller-owned command list
 * passed by ref. They also thread a shared link counter by ref, so link group numbers keep
 * increasing across element types and stages. Slabs tied to walls also keep their first link
 * number in a caller-owned dictionary, so later stages reuse it.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows;
using Point = ParatiePlusModel.Model.PointXZ;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        /// <summary>
        /// Returns the commands for one horizontal water region, in a fixed order. They free the
        /// region's pore pressure, zero it, reinitialise it hydrostatically inside a depth band,
        /// then apply the stage's boundary type (from GetHorizontalPorePressureType) in a narrow
        /// band around the water elevation.
        /// </summary>
        private List<string> GetHorizontalWaterCondition(WaterLinePart waterLinePart, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, int stageIndex)
        {
            List<string> horizontalWaterConditions = new List<string>();
            // Half-height of the bands around the water level. For example, a ZoneLengthDefault of
            // 2 gives 0.5, so a water elevation of 10 yields a boundary band from 9.5 to 10.5.
            double waterZoneWidthDefault = ((double)flac2DInterfacePropertiesTO.ZoneLengthDefault.Value / 4);
            var localAllKdSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            // The pore pressure is freed and zeroed over the whole region first. Gridpoints
            // outside the later hydrostatic band then end at zero rather than keeping a value from
            // an earlier condition. With gradient (0, -gammaW), the pressure grows by gammaW for
            // each unit of depth below the origin point.
            horizontalWaterConditions.Add($"zone gridpoint free pore-pressure range group \"MAIN_MODEL_REGIONS={waterLinePart.WaterLinePartType}\"");
            //Setto a zero la pressione interstiziale
            horizontalWaterConditions.Add($"zone gridpoint initialize pore-pressure 0 " +
                          $"range group \"MAIN_MODEL_REGIONS={waterLinePart.WaterLinePartType}\"");
            //Setto la pressione interstiziale idrostatica
            horizontalWaterConditions.Add($"zone gridpoint initialize pore-pressure {DoubleToStringInvariant(flac2DInterfacePropertiesTO.WaterPressure.Value.Value)} " +
                          $"gradient (0, -{DoubleToStringInvariant(gammaW)}) " +
                          $"origin ({GetXWaterPart(waterLinePart.WaterLinePartType)}, {DoubleToStringInvariant((double)waterLinePart.Elevation)}) " +
                          $"range group \"MAIN_MODEL_REGIONS={waterLinePart.WaterLinePartType}\"" +
                          $"position-y {DoubleToStringInvariant(localAllKdSection.ZMin.Value.Value - waterZoneWidthDefault)}, {DoubleToStringInvariant((waterLinePart.Elevation + waterZoneWidthDefault))}");

            //Setto le condizioni a bordo per il flusso orizzontale (confined o unconfined)
            horizontalWaterConditions.Add($"zone gridpoint {GetHorizontalPorePressureType(waterLinePart.WaterLinePartType, stageIndex)} pore-pressure range group " +
                                          $"\"MAIN_MODEL_REGIONS={waterLinePart.WaterLinePartType}\" " +
                                          $"position-y {DoubleToStringInvariant(waterLinePart.Elevation - waterZoneWidthDefault)} {DoubleToStringInvariant(waterLinePart.Elevation + waterZoneWidthDefault)}");

            // The returned list always has four commands and no blank separator lines.
            return horizontalWaterConditions;
        }
        /// <summary>
        /// Builds one command for the vertical edge column of a water line part. The boundary
        /// condition is read from the first stage, whatever stage is being written.
        /// </summary>
        private string GetVerticalWaterConditions(WaterLinePart waterLinePart, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            //Calcolo larghezza zona acqua
            double waterZoneWidthDefault = ((double)flac2DInterfacePropertiesTO.ZoneLengthDefault.Value / 4);
            var localAllKdSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // Only LEFT uses the section's minimum x. Any other part type, MIDDLE included, uses
            // the maximum x edge.
            double xPosition =
                waterLinePart.WaterLinePartType != WaterLinePartTypeEnum.LEFT
                    ? localAllKdSection.XMax.Value.Value
                    : localAllKdSection.XMin.Value.Value;
            string createWaterZoneColumn;

            // Every non-LEFT part is governed by the right-edge boundary condition of the first
            // stage.
            switch ((waterLinePart.WaterLinePartType != WaterLinePartTypeEnum.LEFT)
                    ? ServiceLocator.MainModelService.GetCurrentDesignSection().StageList.First().Water.Flac_RightBoundaryCondition
                    : ServiceLocator.MainModelService.GetCurrentDesignSection().StageList.First().Water.Flac_LeftBoundaryCondition)
            {
                case (EdgeBoundaryConditionEnum.SYMMETRIC):
                    // A symmetric edge only frees pore pressure on the gridpoints of this region
                    // that lie at the edge x, and imposes no value.
                    createWaterZoneColumn = $"zone gridpoint free pore-pressure range group \"MAIN_MODEL_REGIONS={waterLinePart.WaterLinePartType}\" " +
                                          $"position-x {DoubleToStringInvariant(xPosition)}";
                    break;
                case (EdgeBoundaryConditionEnum.HYDROSTATIC):
                // Any condition other than SYMMETRIC is treated as hydrostatic.
                default:
                    // Fixes hydrostatic pressure along the edge from the section bottom up to a
                    // quarter zone length above the water elevation. This range is selected by
                    // position only, not by region group.
                    createWaterZoneColumn = $"zone gridpoint fix pore-pressure {DoubleToStringInvariant(flac2DInterfacePropertiesTO.WaterPressure.Value.Value)} " +
                                            $"gradient (0, -{DoubleToStringInvariant(gammaW)}) " +
                                            $"origin " +
                                            $"({GetXWaterPart(waterLinePart.WaterLinePartType)}, {DoubleToStringInvariant((double)waterLinePart.Elevation)}) " +
                                            $"range position-x {DoubleToStringInvariant(xPosition)} " +
                                            $"position-y {DoubleToStringInvariant(localAllKdSection.ZMin.Value.Value)}, {DoubleToStringInvariant((waterLinePart.Elevation + waterZoneWidthDefault))}";

                    break;
            }

            return createWaterZoneColumn;
        }

        /// <summary>
        /// Matches the top-line part to the water part by the text of their enum names, so both
        /// enums must use identical member names. It returns null when no part matches, and throws
        /// if stageIndex is beyond the stage list.
        /// </summary>
        private TopLinePart GetCorrectTopLinePart(int stageIndex, WaterLinePartTypeEnum waterLinePartType)
        {
            return ServiceLocator.MainModelService.GetCurrentDesignSection().StageList.ElementAt(stageIndex)
                .TopLine.TopLineParts.FirstOrDefault(x =>
                    x.TopLinePartType.ToString().Equals(waterLinePartType.ToString()));
        }

        /// <summary>
        /// Gives the x of the hydrostatic origin as invariant text: the section's left edge for
        /// LEFT, and the left wall for MIDDLE. RIGHT uses the right wall when it exists and is
        /// enabled, otherwise the left wall. Any other enum value returns an empty string.
        /// </summary>
        private string GetXWaterPart(WaterLinePartTypeEnum partTypeEnum)
        {
            var localDesignSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            // A null WallRight fails the property pattern, so a missing right wall counts as not
            // enabled.
            bool hasRightWall = localDesignSection.WallRight is { IsEnabled: true };

            string xPosition = string.Empty;

            switch (partTypeEnum)
            {
                case WaterLinePartTypeEnum.LEFT:
                    xPosition = DoubleToStringInvariant(localDesignSection.XMin.Value.Value);
                    break;
                case WaterLinePartTypeEnum.MIDDLE:
                    xPosition = DoubleToStringInvariant(localDesignSection.WallLeft.X.Value.Value);
                    break;
                case WaterLinePartTypeEnum.RIGHT:
                    if (hasRightWall)
                    {
                        xPosition = DoubleToStringInvariant(localDesignSection.WallRight.X.Value.Value);
                    }
                    else
                    {
                        xPosition = DoubleToStringInvariant(localDesignSection.WallLeft.X.Value.Value);
                    }
                    break;
            }
            return xPosition;
        }

        /// <summary>
        /// Highest elevation among the part's points. LINQ Max throws when Points is empty.
        /// </summary>
        private double GetMaxZ(TopLinePart topLinePart)
        {
            return topLinePart.Points.Max(x => x.Z.Value.Value);
        }

        /// <summary>
        /// Swaps each character the platform disallows in file names for a dash, so "A/B" becomes
        /// "A-B". Length and all other characters are kept.
        /// </summary>
        private string GetValidFileName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '-');
            }
            return name;
        }

        /// <summary>
        /// Appends the commands that create or delete post-tensioned tiebacks for one stage. It
        /// returns a "range group" clause for each tieback activated in this stage, naming its free
        /// part.
        /// </summary>
        private List<string> CheckTiebacksPerStageForFlac(ref List<string> localStage,
            Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, int stageIndex, ref int linkCounter,
            ref List<string> tiebackHistories)
        {
            List<string> groupNames = new List<string>();

            //Verifico se ci sono ancoraggi post-compressi
            var localAllKdSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            Stage currentStage = localAllKdSection.StageList[stageIndex];
            // Dictionary entries are reached by position with ElementAt, and each one is matched
            // to a structural element by Id.
            var tiebackStageDepend = localAllKdSection.StageTieBackDependentDataDictionary;
            string tiebackSlotName = "Anchors";

            for (int tieBackIndex = 0; tieBackIndex < tiebackStageDepend.Count; tieBackIndex++)
            {
                var tieback = localAllKdSection.StructuralElementList.FirstOrDefault(x => x.Id == tiebackStageDepend.ElementAt(tieBackIndex).Key.Id) as TieBack;

                // Only tiebacks that are not vertical and have custom verification parameters are
                // handled. All others produce no commands in any stage.
                if ((double)tieback.Angle != 90 && tieback.CustomVerificationParameters)
                {
                    // Activation is checked first, so a tieback flagged for both activation and
                    // deactivation in the same stage is only created.
                    if (CheckIsElemToBeActivatedPerStage(tiebackStageDepend, stageIndex, tieBackIndex))
                    {
                        GenerateTiebackForFlac(ref localStage, tieback, flac2DInterfacePropertiesTO, tiebackSlotName, stageIndex, 
                            currentStage, tiebackStageDepend, 
                            ref linkCounter, ref tiebackHistories);
                        // The returned clause uses the same "Anchors=Free{Id}" group name that the
                        // deletion command targets.
                        groupNames.Add($"range group \"{tiebackSlotName}=Free{tieback.Id}\"");
                    }
                    else if (CheckIsElemToBeDisactivatedPerStage(tiebackStageDepend, stageIndex, tieBackIndex))
                    {
                        // A tieback removed in this stage loses both its free and grout cables.
                        localStage.AddRange(DisactivateTiebackInStage(tieback, tiebackSlotName));
                    }
                }
            }
            return groupNames;
        }

        /// <summary>
        /// Two cable deletions, one for the free length and one for the grout, followed by a blank
        /// line that separates blocks in the script.
        /// </summary>
        private List<string> DisactivateTiebackInStage(TieBack currentTieback, string tiebackSlotName)
        {
            return new List<string>()
            {
                $"structure cable delete range group \"{tiebackSlotName}=Free{currentTieback.Id}\"",
                $"structure cable delete range group \"{tiebackSlotName}=Grout{currentTieback.Id}\"",
                string.Empty
            };
        }

        /// <summary>
        /// Same activation and deactivation pass as for tiebacks, but every strut qualifies. Group
        /// names are built from Name followed by Id.
        /// </summary>
        private List<string> CheckStrutsPerStageForFlac(ref List<string> localStage, ref int linkCounter, int stageIndex,
            Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, ref List<string> strutHistories)
        {
            var localAllKdSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            Stage currentStage = localAllKdSection.StageList[stageIndex];

            List<string> strutGroupNames = new List<string>();

            var strutStageDepend = localAllKdSection.StageStrutDependentDataDictionary;
            string strutSlotName = "Struts";

            for (int strutIndex = 0; strutIndex < strutStageDepend.Count; strutIndex++)
            {
                var strut = localAllKdSection.StructuralElementList.FirstOrDefault(x => x.Id == strutStageDepend.ElementAt(strutIndex).Key.Id) as Strut;

                if (CheckIsElemToBeActivatedPerStage(strutStageDepend, stageIndex, strutIndex))
                {
                    GenerateStrutForFlac(ref localStage, strut, ref linkCounter, flac2DInterfacePropertiesTO,
                        strutSlotName, strutStageDepend, stageIndex, currentStage, ref strutHistories);
                    // This clause matches the "Struts={Name}{Id}" group that
                    // DisactivateStrutInStage deletes.
                    strutGroupNames.Add($"range group \"{strutSlotName}={strut.Name}{strut.Id}\"");
                }
                else if (CheckIsElemToBeDisactivatedPerStage(strutStageDepend, stageIndex, strutIndex))
                {
                    localStage.AddRange(DisactivateStrutInStage(strut, strutSlotName));
                }
            }
            return strutGroupNames;
        }

        /// <summary>
        /// Unlike the tieback version, no blank separator line is added after the deletion.
        /// </summary>
        private List<string> DisactivateStrutInStage(Strut currentStrut, string strutSlotName)
        {
            return new List<string>()
            {
                $@"structure cable delete range group ""{strutSlotName}={currentStrut.Name}{currentStrut.Id}""",
            };
        }

        /// <summary>
        /// Writes slab commands for one stage. The attachedSlabsLinkCounter dictionary is kept by
        /// the caller across stages, and maps each wall-attached slab Id to the link number current
        /// when it was first linked.
        /// </summary>
        private void CheckSlabsPerStageForFlac(ref List<string> localStage, ref int linkCounter,
            int stageIndex, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, string divideLine,
            Dictionary<int, int> attachedSlabsLinkCounter, List<WallElement> localWalls)
        {
            var localAllKdSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            var slabStageDepend = localAllKdSection.StageSlabDependentDataDictionary;
            string slabSlotName = "Slabs";
            string linkSlab = "Link";

            for (int slabIndex = 0; slabIndex < slabStageDepend.Count; slabIndex++)
            {
                var slab = localAllKdSection.StructuralElementList.FirstOrDefault(x => x.Id == slabStageDepend.ElementAt(slabIndex).Key.Id) as Slab;

                #region Attached slab to walls in first stage

                // Wall-attached slabs are processed in every stage, whether or not they are
                // activated in it.
                if (slab.Flac_IsAttachedToWall)
                {
                    //Generate the node slabs to the wall only only at the first excavation
                    if (stageIndex == 0)
                    {
                        // The attachment nodes are generated only when writing the first stage.
                        GenerateSlabAttachedToSoilFirstWall(ref localStage, slab, divideLine, slabSlotName, linkSlab,
                            flac2DInterfacePropertiesTO);
                    }
                    //Generate the link of the slab to the soil for concrete slab
                    if (localWalls.Count > 0)
                    {
                        foreach (var wall in localWalls)
                        {
                            // Resolves which of the slab's two walls, if any, this wall element
                            // carries at the slab's elevation.
                            var realWall = CheckWallSlab(wall, slab);
                            if (realWall == slab.Wall || realWall == slab.SecondWall)
                            {
                                // Only the first recorded counter is kept. If linkCounter is 5
                                // when slab 3 first links, the entry stays {3: 5} for all later
                                // stages.
                                if (!attachedSlabsLinkCounter.ContainsKey(slab.Id))
                                {
                                    attachedSlabsLinkCounter.Add(slab.Id, linkCounter);
                                }
                                // Each wall element that matches produces its own relinking block,
                                // and each one advances the shared counter.
                                GenerateLinkSlabAttachedToSoil(ref localStage, slab, ref linkCounter, slabSlotName, realWall.WallPlacement, linkSlab);
                            }
                        }
                    }

                }
                #endregion

                // The counter is read from the dictionary into a local copy.
                bool attachedSlab = attachedSlabsLinkCounter.TryGetValue(slab.Id, out int linkCounterSlabInWall);

                if (CheckIsElemToBeActivatedPerStage(slabStageDepend, stageIndex, slabIndex))
                {
                    //Divide lines in case the slab is not attached in the wall
                    if (localWalls.Count > 0 && !slab.Flac_IsAttachedToWall)
                    {
                        // The divide line is only needed when walls exist and the slab is not
                        // already tied to them.
                        localStage.Add(divideLine);
                        localStage.Add(string.Empty);
                    }
                    //If the slab is already attached in the wall the link counter goes to the recorded wall link counter
                    if (attachedSlab)
                    {
                        // An attached slab is numbered from its recorded counter. Increments made
                        // here change only the local copy, not the shared linkCounter.
                        GenerateSlabForFlac(ref localStage, slab, ref linkCounterSlabInWall,
                            slabSlotName, linkSlab, flac2DInterfacePropertiesTO);
                    }
                    else
                    {
                        GenerateSlabForFlac(ref localStage, slab, ref linkCounter,
                            slabSlotName, linkSlab, flac2DInterfacePropertiesTO);
                    }

                }
                else if (CheckIsElemToBeDisactivatedPerStage(slabStageDepend, stageIndex, slabIndex))
                {
                    // Deactivation deletes the slab's beam group, named from Name followed by Id.
                    localStage.AddRange(DisactivateSlabInStage(slab, slabSlotName));
                }
            }
        }

        private List<string> DisactivateSlabInStage(Slab currentSlab, string slabSlotName)
        {
            return new List<string>()
            {
                $"structure beam delete range group \"{slabSlotName}={currentSlab.Name}{currentSlab.Id}\""
            };
        }

        /// <summary>
        /// A wall element belongs to a wall when its x equals that wall's x and the slab elevation
        /// lies between the element's ZMin and Z, bounds included. The first wall is tested before
        /// the second.
        /// </summary>
        private Wall CheckWallSlab(WallElement wallElement, Slab currentSlab)
        {
            bool isLeftWall = wallElement.X == currentSlab.Wall.X
                          && wallElement.ZMin <= currentSlab.Z && wallElement.Z >= currentSlab.Z;
            bool isRightWall = wallElement.X == currentSlab.SecondWall.X
                               && wallElement.ZMin <= currentSlab.Z && wallElement.Z >= currentSlab.Z;

            if (isLeftWall) return currentSlab.Wall;
            if (isRightWall) return currentSlab.SecondWall;

            // When neither wall matches, a new empty Wall is returned instead of null.
            return new Wall();
        }

        //Generate Link for attached slabs to soil
        private void GenerateLinkSlabAttachedToSoil(ref List<string> localStage, Slab currentSlab, ref int linkCounter, 
            string slabSlotName, WallPlacementEnum wallPlacement, string linkSlab)
        {
            // Lower-case placement text, for example "left", is used in node group names and in
            // the names of the fish globals.
            string wallPlacementString = $"{wallPlacement.ToString().ToLower()}";
            localStage.Add($"; Generating link for {currentSlab.Name}{currentSlab.Id} to the {wallPlacementString} wall");
            // The emitted fish function scans all structural nodes. It stores into globals such as
            // xleft and yleft the position of the node whose "Slabs" group is NodeSlab_ plus the
            // placement text. If several nodes match, the last one visited wins.
            localStage.Add($@"fish define _position");
            localStage.Add(string.Empty);
            //Generate fish command to retrieve the slab points
            localStage.Add($"     loop foreach local nr struct.node.list");
            localStage.Add($"         if struct.node.group(nr,\"Slabs\")=\"NodeSlab_{wallPlacementString}\" then");
            localStage.Add($"             global x{wallPlacementString}=struct.node.pos.x(nr)");
            localStage.Add($"             global y{wallPlacementString}=struct.node.pos.y(nr)");
            localStage.Add($"         endif");
            localStage.Add($"     endloop");
            localStage.Add(string.Empty);
            localStage.Add($@"end");
            localStage.Add(string.Empty);
            localStage.Add(string.Empty);
            // Calls the function so the globals are set before the deletion below reads them.
            localStage.Add($"@_position");
            localStage.Add(string.Empty);

            //Delete slab-wall dummy link
            localStage.Add($"structure link delete range group " +
                           $"\"{slabSlotName}={linkSlab}{currentSlab.Name}{currentSlab.Id}\" position-x " +
                           $"[x{wallPlacementString}] position-y [y{wallPlacementString}]");

            //Generating the link for the wall
            if (wallPlacement == WallPlacementEnum.LEFT)
            {
                // Creates a link numbered with the current counter, then increments it. The target
                // is the wall node at the slab mid-thickness below its elevation: an elevation of
                // -3 with thickness 0.4 gives y -3.2.
                localStage.Add(
                    $@"structure link create group ""Link{linkCounter++}"" slot ""{slabSlotName}"" target node range " +
                    $"position-x {DoubleToStringInvariant(currentSlab.Wall.X.Value.Value)} " +
                    $"position-y {DoubleToStringInvariant(currentSlab.Z.Value.Value - (currentSlab.Section.ConcreteThickness.Value.Value / 2))} " +
                    $"structure-type beam");
            }
            else if (wallPlacement == WallPlacementEnum.RIGHT)
            {
                // Same link as for the left wall, but at the second wall's x. Placements other
                // than LEFT and RIGHT only delete the dummy link and create nothing.
                localStage.Add(
                    $@"structure link create group ""Link{linkCounter++}"" slot ""{slabSlotName}"" target node range " +
                    $"position-x {DoubleToStringInvariant(currentSlab.SecondWall.X.Value.Value)} " +
                    $"position-y {DoubleToStringInvariant(currentSlab.Z.Value.Value - (currentSlab.Section.ConcreteThickness.Value.Value / 2))} " +
                    $"structure-type beam");
            }
            //Adding enpdty line to make the FLAC script more readable
            localStage.Add(string.Empty);
        }
    }
}
