using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        /// <summary>
        /// Generates the left uphill surcharge fish for the  given stage
        /// </summary>
        /// <param name="initX"> Starting Coordinate </param>
        /// <param name="endX"> Ending Coordinate </param>
        /// <param name="stageIndex"> Stage index</param>
        /// <param name="tol"> Tolerance on XY </param>
        /// <param name="group"> Group of the fish </param>
        /// <returns> An enumerable of string representing the fish scripts</returns>
        private IEnumerable<string> GetLeftUphillForScript(double initX, double endX, int stageIndex, double tol, string group)
        {
            List<string> localFish = new List<string>();
            DesignSection design = Util.ServiceLocator.MainModelService.GetCurrentDesignSection();
            var currentStageSurcharge = design.StageList.ElementAt(stageIndex).Surcharges;
            // For stage 0 a fresh Surcharges object stands in for the previous stage, so every
            // load counts as new. Its elevation values are dereferenced with "!", so they must be
            // non-null.
            Surcharges? previousStageSurcharge = stageIndex == 0 ? new Surcharges() : design.StageList.ElementAt(stageIndex - 1).Surcharges;

            // Exact double equality is used. At the same elevation a single command applies the
            // difference previous minus current; for example, 10 before and 25 now gives -15. At
            // different elevations the old load is removed at its old elevation and the new one is
            // placed at its own.
            if (currentStageSurcharge.UphillElevationLeft.Value!.Value.Equals(previousStageSurcharge.UphillElevationLeft.Value!.Value))
            {
                // Loads are applied with opposite sign: a positive previous value cancels a load,
                // and the negated current value adds one.
                var diffLeftUphill = previousStageSurcharge.UphillSurchargeLeft - currentStageSurcharge.UphillSurchargeLeft;
                localFish.Add(GetCommentForFishForLoads(currentStageSurcharge.UphillSurchargeLeft.Value!.Value, "left uphill"));
                localFish.AddRange(GenerateSurchargesFishCallWithParameters(diffLeftUphill, initX, currentStageSurcharge.UphillElevationLeft, tol, group, null, endX));
            }
            else
            {
                // The previous load must be non-null here; the current one below is checked with
                // HasValue.
                if (previousStageSurcharge.UphillSurchargeLeft.Value!.Value != 0)
                {
                    localFish.Add(";Generating fish to cancel left uphill surcharge of the previous stage");
                    localFish.AddRange(GenerateSurchargesFishCallWithParameters(previousStageSurcharge.UphillSurchargeLeft, initX, previousStageSurcharge.UphillElevationLeft, tol, group, null, endX));
                }
                // Zero loads are skipped, so no command is emitted for a load that is not present.
                if (currentStageSurcharge.UphillSurchargeLeft.Value.HasValue && currentStageSurcharge.UphillSurchargeLeft.Value! != 0)
                {
                    localFish.Add(";Generating fish for left uphill surcharge");
                    localFish.AddRange(GenerateSurchargesFishCallWithParameters(-currentStageSurcharge.UphillSurchargeLeft, initX, currentStageSurcharge.UphillElevationLeft, tol, group, null, endX));
                }
            }

            return localFish;
        }

        /// <summary>
        /// Generates the right overloads on a direct side or not to be more clearly 
        /// </summary>
        /// <param name="stageIndex"> The index of the stage</param>
        /// <param name="tol"> The tolerance applied on XY</param>
        /// <param name="isToCancelPrevious"> Boolean to discriminate if the cancelation option is enabled </param>
        /// <param name="directAdding"> Boolean to discriminate if the surcharges are added directly on top of each other </param>
        /// <returns> A list of string representing the fish scripts </returns>
        private List<string> GenerateRightOverloads(int stageIndex, double tol, bool isToCancelPrevious, bool directAdding)
        {
            List<string> localFish = new List<string>();
            DesignSection design = Util.ServiceLocator.MainModelService.GetCurrentDesignSection();
            Surcharges currentStageSurcharge = design.StageList.ElementAt(stageIndex).Surcharges;
            Surcharges previousStageSurcharge = stageIndex == 0 ? new Surcharges() : design.StageList.ElementAt(stageIndex - 1).Surcharges;

            bool isWallLeft = design.WallLeft != null && design.WallLeft.IsEnabled;
            // Without an enabled left wall, the region reaching back to XMin takes the place of
            // the middle zone, and the uphill or downhill group becomes "LEFT" instead of
            // "MIDDLE".
            double xWallMiddle = isWallLeft ? (design.WallLeft.X.Value!.Value + design.WallRight.X.Value!.Value) / 2 : design.XMin!;
            double xWallRight = design.WallRight.X!;
            double xWallFar = design.XMax!;

            // A positive exit cosine on the right wall means left-to-right. Then uphill runs from
            // the middle to the right wall and downhill runs from the right wall to XMax;
            // otherwise the two are swapped.
            bool isDirectionLTR = design.WallRight.ExitCosine! > 0;
            double initUphillX = isDirectionLTR == true ? xWallMiddle : xWallRight;
            double endUphillX = isDirectionLTR == true ? xWallRight : xWallFar;
            double initDownhillX = isDirectionLTR == true ? xWallRight : xWallMiddle;
            double endDownhillX = isDirectionLTR == true ? xWallFar : xWallRight;
            string uphillFishGroup = isDirectionLTR == true ? (isWallLeft == true ? "MIDDLE" :
                "LEFT") : "RIGHT";
            string downhillFishGroup = isDirectionLTR == true ? "RIGHT" :
                (isWallLeft == true ? "MIDDLE" : "LEFT");

            // On cancellation both right loads of the previous stage are removed without checking
            // for zero, so a zero load still emits a command that carries a zero load.
            if (isToCancelPrevious == true)
            {
                localFish.Add(";Generating fish to cancel right uphill surcharge of the previous stage");
                localFish.AddRange(GenerateSurchargesFishCallWithParameters(previousStageSurcharge.UphillSurchargeRight,
                                                                            initUphillX,
                                                                            previousStageSurcharge.UphillElevationRight,
                                                                            tol,
                                                                            group: uphillFishGroup, null, endUphillX));
                localFish.Add(";Generating fish to cancel right downhill surcharge of the previous stage");
                localFish.AddRange(GenerateSurchargesFishCallWithParameters(previousStageSurcharge.DownhillSurchargeRight,
                                                                            initDownhillX,
                                                                            previousStageSurcharge.DownhillElevationRight,
                                                                            tol,
                                                                            group: downhillFishGroup, null, endDownhillX));
            }
            else
            {
                // Direct adding places the full current loads without comparing them with the
                // previous stage. Otherwise only right loads whose value or elevation changed
                // produce commands.
                if (directAdding)
                {
                    localFish.Add(";Generating fish for right uphill surcharge");
                    localFish.AddRange(GenerateSurchargesFishCallWithParameters(-currentStageSurcharge.UphillSurchargeRight,
                                                                            initUphillX,
                                                                                currentStageSurcharge.UphillElevationRight,
                                                                            tol,
                                                                            group: uphillFishGroup, null, endUphillX));
                    localFish.Add(";Generating fish for right downhill surcharge");
                    localFish.AddRange(GenerateSurchargesFishCallWithParameters(-currentStageSurcharge.DownhillSurchargeRight,
                                                                                initDownhillX,
                                                                                currentStageSurcharge.DownhillElevationRight,
                                                                                tol,
                                                                                group: downhillFishGroup, null, endDownhillX));
                }
                else
                {
                    if (!CompareSurchargeParameters(
                        currentStageSurcharge.UphillSurchargeRight,
                        currentStageSurcharge.UphillElevationRight,
                        previousStageSurcharge.UphillSurchargeRight,
                        previousStageSurcharge.UphillElevationRight))
                    {
                        localFish.AddRange(GetRightUphillForScript(initUphillX, endUphillX, stageIndex, tol, group: uphillFishGroup));
                    }
                    if (!CompareSurchargeParameters(
                        currentStageSurcharge.DownhillSurchargeRight,
                        currentStageSurcharge.DownhillElevationRight,
                        previousStageSurcharge.DownhillSurchargeRight,
                        previousStageSurcharge.DownhillElevationRight))
                    {
                        localFish.AddRange(GetRightDownhillForScript(initDownhillX, endDownhillX, stageIndex, tol, group: downhillFishGroup));
                    }
                }
            }

            return localFish;
        }

        /// <summary>
        /// Generates the right downhill surcharge fish for the  given stage
        /// </summary>
        /// <param name="initX"> Starting Coordinate </param>
        /// <param name="endX"> Ending Coordinate </param>
        /// <param name="stageIndex"> Stage index</param>
        /// <param name="tol"> Tolerance on XY </param>
        /// <param name="group"> Group of the fish </param>
        /// <returns> An enumerable of the fish scripts </returns>
        private IEnumerable<string> GetRightDownhillForScript(double initX, double endX, int stageIndex, double tol, string group)
        {
            List<string> localFish = new List<string>();
            DesignSection design = Util.ServiceLocator.MainModelService.GetCurrentDesignSection();
            var currentStageSurcharge = design.StageList.ElementAt(stageIndex).Surcharges;
            Surcharges? previousStageSurcharge = stageIndex == 0 ? new Surcharges() : design.StageList.ElementAt(stageIndex - 1).Surcharges;

            // Exact double equality of elevations decides between one difference command and a
            // cancel-then-add pair; the rules are the same as for the left uphill load.
            if (currentStageSurcharge.DownhillElevationRight.Value!.Value.Equals(previousStageSurcharge.DownhillElevationRight.Value!.Value))
            {
                var diffRightDownhill = previousStageSurcharge.DownhillSurchargeRight - currentStageSurcharge.DownhillSurchargeRight;
                localFish.Add(GetCommentForFishForLoads(currentStageSurcharge.DownhillSurchargeRight.Value!.Value, "right downhill"));
                localFish.AddRange(GenerateSurchargesFishCallWithParameters(diffRightDownhill, initX, currentStageSurcharge.DownhillElevationRight, tol, group, null, endX));
            }
            else
            {
                if (previousStageSurcharge.DownhillSurchargeRight.Value!.Value != 0)
                {
                    localFish.Add(";Generating fish to cancel right downhill surcharge of the previous stage");
                    localFish.AddRange(GenerateSurchargesFishCallWithParameters(previousStageSurcharge.DownhillSurchargeRight, initX, previousStageSurcharge.DownhillElevationRight, tol, group, null, endX));
                }
                if (currentStageSurcharge.DownhillSurchargeRight.Value.HasValue && currentStageSurcharge.DownhillSurchargeRight.Value! != 0)
                {
                    localFish.Add(";Generating fish for right downhill surcharge");
                    localFish.AddRange(GenerateSurchargesFishCallWithParameters(-currentStageSurcharge.DownhillSurchargeRight, initX, currentStageSurcharge.DownhillElevationRight, tol, group, null, endX));
                }
            }

            return localFish;
        }

        private IEnumerable<string> GetRightUphillForScript(double initX, double endX, int stageIndex, double tol, string group)
        {
            List<string> localFish = new List<string>();
            DesignSection design = Util.ServiceLocator.MainModelService.GetCurrentDesignSection();
            var currentStageSurcharge = design.StageList.ElementAt(stageIndex).Surcharges;
            Surcharges? previousStageSurcharge = stageIndex == 0 ? new Surcharges() : design.StageList.ElementAt(stageIndex - 1).Surcharges;

            if (currentStageSurcharge.UphillElevationRight.Value!.Value.Equals(previousStageSurcharge.UphillElevationRight.Value!.Value))
            {
                //in case of same elevation, generates the difference fish only 
                var diffRightUphill = previousStageSurcharge.UphillSurchargeRight - currentStageSurcharge.UphillSurchargeRight;
                localFish.Add(GetCommentForFishForLoads(currentStageSurcharge.UphillSurchargeRight.Value!.Value, "right uphill"));
                localFish.AddRange(GenerateSurchargesFishCallWithParameters(diffRightUphill, initX, currentStageSurcharge.UphillElevationRight, tol, group, null, endX));
            }
            else
            {
                if (previousStageSurcharge.UphillSurchargeRight.Value!.Value != 0)
                {
                    localFish.Add(";Generating fish to cancel right uphill surcharge of the previous stage");
                    localFish.AddRange(GenerateSurchargesFishCallWithParameters(previousStageSurcharge.UphillSurchargeRight, initX, previousStageSurcharge.UphillElevationRight, tol, group, null, endX));
                }
                if (currentStageSurcharge.UphillSurchargeRight.Value.HasValue && currentStageSurcharge.UphillSurchargeRight.Value! != 0)
                {
                    localFish.Add(";Generating fish for right uphill surcharge");
                    localFish.AddRange(GenerateSurchargesFishCallWithParameters(-currentStageSurcharge.UphillSurchargeRight, initX, currentStageSurcharge.UphillElevationRight, tol, group, null, endX));
                }
            }

            return localFish;
        }

        /// <summary>
        /// Generates the comment for the fish script to show if its to cancel or to update the surcharge
        /// </summary>
        /// <param name="value"> The value of the surcharge from the current stage to update the fish comment accordingly</param>
        /// <param name="position"> The position of the surcharge </param>
        /// <returns></returns>
        private string GetCommentForFishForLoads(double value, string position)
        {
            // A current value of zero means the difference command only removes the previous load,
            // so the comment says cancel instead of update.
            if (value != 0)
            {
                return $";Generating fish for the update of the {position} surcharge";
            }
            return $";Generating fish to cancel {position} surcharge";
        }

        /// <summary>
        /// Generates the selective loads fish for the surcharge loads
        /// </summary>
        /// <param name="load1"> The first load </param>
        /// <param name="coorX1"> The x coordinate </param>
        /// <param name="coorY"> The y coordinate </param>
        /// <param name="toleranceXY"> The tolerance </param>
        /// <param name="load2"> The second load </param>
        /// <param name="coorX2"> The second x coordinate </param>
        /// <returns></returns>
        private List<string> GenerateSurchargesFishCallWithParameters(double load1, double coorX1, double coorY, double toleranceXY, string group,
            double? load2 = null, double? coorX2 = null)
        {
            List<string> fish = new List<string>();

            string stringLoad1 = DoubleToStringInvariant(load1) ?? "";
            // If the second load or x is absent, the first is reused, so the command describes a
            // uniform load over the span. The y coordinate and the tolerance are written twice
            // because the command takes both ends.
            string stringLoad2 = DoubleToStringInvariant(load2 ?? load1) ?? "";
            string stringCoorX1 = DoubleToStringInvariant(coorX1) ?? "";
            string stringCoorX2 = DoubleToStringInvariant(coorX2 ?? coorX1) ?? "";
            string stringCoorY = DoubleToStringInvariant(coorY) ?? "";
            string stringTol = DoubleToStringInvariant(toleranceXY) ?? "";

            // The empty line that follows separates consecutive commands in the script.
            fish.Add($"[selective_loads({stringLoad1},{stringLoad2},{stringCoorX1},{stringCoorX2},{stringCoorY},{stringCoorY},{stringTol},{stringTol},\"{group}\",\"MAIN_MODEL_REGIONS\",\"noprint\")]");
            fish.Add(string.Empty);

            return fish;
        }

        /// <summary>
        /// Method to do the base check for all parameters of the surcharges to determine if its an update or a keep of the same surcharge for all stages in the design
        /// </summary>
        /// <param name="stageIndex"> Selected stage index </param>
        /// <returns> A boolean for each surcharge if they are the same as the previous stage or not </returns>
        private bool CheckIfSurchargesParametersAreSameAsInPreviousStage(int stageIndex)
        {
            DesignSection design = Util.ServiceLocator.MainModelService.GetCurrentDesignSection();
            Surcharges currentStageSurcharge = design.StageList.ElementAt(stageIndex).Surcharges;
            // This reads stageIndex - 1, so it must not be called for stage 0.
            Surcharges previousStageSurcharge = design.StageList.ElementAt(stageIndex - 1).Surcharges;

            if (!CompareSurchargeParameters(
                currentStageSurcharge.UphillSurchargeLeft,
                currentStageSurcharge.UphillElevationLeft,
                previousStageSurcharge.UphillSurchargeLeft,
                previousStageSurcharge.UphillElevationLeft))
            {
                return false;
            }

            if (!CompareSurchargeParameters(
                currentStageSurcharge.UphillSurchargeRight,
                currentStageSurcharge.UphillElevationRight,
                previousStageSurcharge.UphillSurchargeRight,
                previousStageSurcharge.UphillElevationRight))
            {
                return false;
            }

            if (!CompareSurchargeParameters(
                currentStageSurcharge.DownhillSurchargeLeft,
                currentStageSurcharge.DownhillElevationLeft,
                previousStageSurcharge.DownhillSurchargeLeft,
                previousStageSurcharge.DownhillElevationLeft))
            {
                return false;
            }

            if (!CompareSurchargeParameters(
                currentStageSurcharge.DownhillSurchargeRight,
                currentStageSurcharge.DownhillElevationRight,
                previousStageSurcharge.DownhillSurchargeRight,
                previousStageSurcharge.DownhillElevationRight))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parameter comparison for elevation and value of each surcharge 
        /// </summary>
        /// <param name="load1"> The load of the current stage </param>
        /// <param name="elevation1"> The elevation of the current stage </param>
        /// <param name="load2"> The load of the previous stage </param>
        /// <param name="elevation2"> The elevation of the previous stage</param>
        /// <returns>A boolean to tell if the parameters are the same </returns>
        private bool CompareSurchargeParameters(PhysicalPressure load1, PhysicalLength elevation1, PhysicalPressure load2, PhysicalLength elevation2)
        {
            var value1 = load1.Value.GetValueOrDefault();
            var value2 = load2.Value.GetValueOrDefault();

            // Two zero loads count as the same whatever their elevations are, since a load that is
            // absent has no meaningful position. A null load is treated as zero.
            if (value1 == 0 && value2 == 0)
                return true;

            if (value1.Equals(value2))
            {
                // The elevation matters only when the two loads are equal and non-zero.
                return elevation1.Value!.Value.Equals(elevation2.Value!.Value);
            }

            return false;
        }

        /// <summary>
        /// Method to generate the water condition for the Flac Interface 
        /// </summary>
        /// <param name="localStage"> Reference to the actual created fish to add to </param>
        /// <param name="stageIndex"> Index of the current stage to do the comparison with the previous one </param>
        /// <param name="flac2DInterfacePropertiesTO"> The properties file for the Flac Interface </param>
        private void CheckWaterPerStageForFlac(ref List<string> localStage, int stageIndex, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            // The first stage has no previous stage to compare with, so it never gets water
            // commands.
            if (stageIndex == 0)
            {
                //actually do nothing, with the confirm of the user to start from the second stage
                return;
            }

            DesignSection design = Util.ServiceLocator.MainModelService.GetCurrentDesignSection();
            Water? currentStageWater = design.StageList.ElementAt(stageIndex).Water;
            Water? precedentStageWater = design.StageList.ElementAt(stageIndex - 1).Water;

            List<string> FixRegionFish = new List<string>();
            List<string> LockGridPointsFish = new List<string>();
            //For each waterline part in the current stage check if it's different than the other one
            foreach (var waterLinePart in currentStageWater.WaterLineParts)
            {
                bool differentElevation = false;
                List<string> tmpForEachWater = new List<string>();
                bool IsHorizontalConditionUnchanged = true;
                try
                {
                    // A part type that is missing in the previous stage compares as null, which
                    // counts as a different elevation.
                    differentElevation = precedentStageWater.WaterLineParts.FirstOrDefault(x => x.WaterLinePartType == waterLinePart.WaterLinePartType)?.Elevation! != waterLinePart.Elevation!;

                    if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                    {
                        // This flag is true when the left setting is unchanged between the stages,
                        // and together with the elevation check below, a part is
                        // skipped only when neither its elevation nor its horizontal-condition
                        // setting has changed.
                        IsHorizontalConditionUnchanged = currentStageWater.Flac_UseLeftHorizontalCondition == precedentStageWater.Flac_UseLeftHorizontalCondition;
                    }
                    else if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                    {
                        IsHorizontalConditionUnchanged = currentStageWater.Flac_UseRightHorizontalCondition == precedentStageWater.Flac_UseRightHorizontalCondition;
                    }
                    else if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                    {
                        IsHorizontalConditionUnchanged = currentStageWater.Flac_UseMiddleHorizontalCondition == precedentStageWater.Flac_UseMiddleHorizontalCondition;
                    }
                }
                catch { continue; }
                // Skip a part when its elevation matches the previous stage and its
                // horizontal-condition setting is unchanged. Any exception while comparing also
                // skips the part, so a part with no match in the previous stage can be dropped
                // here rather than emitted.
                if (!differentElevation && IsHorizontalConditionUnchanged)
                    continue;

                tmpForEachWater.AddRange(GetHorizontalWaterCondition(waterLinePart, flac2DInterfacePropertiesTO, stageIndex));
                // Only the left and right parts get a vertical condition; the middle part gets
                // only horizontal commands.
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.LEFT || waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                    tmpForEachWater.Add(GetVerticalWaterConditions(waterLinePart, flac2DInterfacePropertiesTO));


                //essentially the 4 things to fix is the FixRegion for horizontal done, and the same for vertical arranged to be in the same fish, so that the index remain the same
                if(tmpForEachWater.ElementAt(3).Contains("fix"))
                {
                    FixRegionFish.AddRange(tmpForEachWater);
                    FixRegionFish.Add(string.Empty);
                }
                else
                {
                    LockGridPointsFish.AddRange(tmpForEachWater);
                    LockGridPointsFish.Add(string.Empty);
                }

            }

            // Fix-region blocks are always written before lock-grid-points blocks, whatever order
            // the water-line parts come in. Nothing is appended when no part changed, so a stage
            // without water changes adds no empty lines.
            if (FixRegionFish.Count > 0 || LockGridPointsFish.Count > 0)
            {
                localStage.Add(string.Empty);
                if (FixRegionFish.Count > 0)
                    localStage.AddRange(FixRegionFish);
                if (LockGridPointsFish.Count > 0)
                    localStage.AddRange(LockGridPointsFish);
                localStage.Add(string.Empty);
            }
        }
    }
}
