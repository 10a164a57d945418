/*
 * Computes, for a design section, the largest value of each kind of load (surface and slope
 * surcharges, wall surcharges, line loads, line moments, slab live loads, inelastic strains) and
 * works out in which stages surcharges and line loads are active. The maximum scans start from
 * zero or a seed value and keep the larger value as they go. Wall loads are scaled by their
 * largest multiplier over all stages, and a failed lookup counts as 1. The activity helpers turn
 * per-stage Active flags into runs of consecutive stages numbered from 1. The Is... queries then
 * test a stage index against those runs.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlusModelAnalyzer
{
    public static partial class ModelAnalyzer
    {

        /// <summary>
        /// Finds the largest pressure among two sources: the section's surface surcharge maximum,
        /// and the soil pressure of every slope-contribution strip on each enabled wall. The
        /// comparison is signed, so a strip pressure replaces the running value only when it is
        /// numerically larger. The result is therefore never below the seed value from
        /// GetMaximumSurfaceSurchargeIntensity.
        /// </summary>
        public static PhysicalPressure GetMaximumSurfaceSurchargeAndSlopeContribution(Stage stage)
        {
            // The stage's Parent is used as the design section, so the stage must belong to a
            // section that holds the walls and surcharges read below.
            var designSection = stage.Parent;

            PhysicalPressure maxValue = GetMaximumSurfaceSurchargeIntensity(designSection);

            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                // The strip is built from both the wall and the stage, so the same section can
                // give a different maximum for each stage.
                SlopeSurchargeContributionStrip wallSlopeContribution = SoilAnalyzer.GetSlopeSurchargeContributionOnWall(designSection.WallLeft, stage);

                foreach (var item in wallSlopeContribution.ContributionItems)
                {
                    // Each item's horizontal width is EndX minus StartX; for example, StartX 2 and
                    // EndX 5 give a width of 3. The width, the item's Quota and the first entry of
                    // its soil layer list are turned into a pressure. The layer list must hold at
                    // least one entry, or the index throws.
                    var intensity = SoilAnalyzer.GetPressureFromSoil(
                        new PhysicalLength(item.EndX.Value.Value - item.StartX.Value.Value), item.Quota, item.SoilLayerList[0]);

                    if (intensity.Value.Value > maxValue.Value.Value)
                    {
                        maxValue = new PhysicalPressure(intensity.Value.Value);
                    }
                }
            }

            // The right wall is handled exactly like the left one. Both walls feed the same
            // running maximum, so the result does not tell which wall produced it.
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                SlopeSurchargeContributionStrip wallSlopeContribution = SoilAnalyzer.GetSlopeSurchargeContributionOnWall(designSection.WallRight, stage);

                foreach (var item in wallSlopeContribution.ContributionItems)
                {
                    var intensity = SoilAnalyzer.GetPressureFromSoil(
                        new PhysicalLength(item.EndX.Value.Value - item.StartX.Value.Value), item.Quota, item.SoilLayerList[0]);

                    if (intensity.Value.Value > maxValue.Value.Value)
                    {
                        maxValue = new PhysicalPressure(intensity.Value.Value);
                    }
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Returns the wall surcharge value with the largest magnitude, keeping its sign. For each
        /// surcharge, the top value is scaled by the largest stage multiplier. The lower value is
        /// compared as stored, without a multiplier. An empty surcharge list gives 0.
        /// </summary>
        public static PhysicalPressure GetMaximumWallSurfaceSurchargeIntensity(DesignSection designSection)
        {
            PhysicalPressure maxValue = new PhysicalPressure(0);

            // The dictionary is keyed first by surcharge and then by stage, and each entry carries
            // a Multiplier.
            var stageDependentDataDictionary = designSection.StageWallSurchargeDependentDataDictionary;

            foreach (var surcharge in designSection.WallSurchargeList)
            {
                // Starts at double.MinValue, so the first stage's multiplier always replaces it.
                double currentMaxStageInfluence = double.MinValue;

                foreach (var stage in designSection.StageList)
                {
                    double stageInfluence = 1;

                    // If the surcharge or the stage has no entry, or a value along the chain is
                    // null, the exception is swallowed and that stage's multiplier stays at 1.
                    // Example: over two stages, multipliers of 0.5 and missing give max(0.5, 1) =
                    // 1.
                    try
                    {
                        stageInfluence = stageDependentDataDictionary[surcharge][stage].Multiplier.Value.Value;
                    }
                    catch (Exception)
                    {
                    }

                    currentMaxStageInfluence = Math.Max(currentMaxStageInfluence, stageInfluence);
                }

                // Example: multipliers 0.5 and 1.2 give 1.2, and a top value of -10 becomes -12.
                // Its magnitude of 12 beats 0, so the result becomes -12. A lower value of 8 has
                // magnitude 8 and leaves -12 in place.
                var testValueAtTop = Math.Abs(currentMaxStageInfluence * surcharge.SurchargeAtTopElevation.Value.Value);
                if ((testValueAtTop) > (Math.Abs(maxValue.Value.Value)))
                {
                    maxValue = new PhysicalPressure(currentMaxStageInfluence * surcharge.SurchargeAtTopElevation.Value.Value);
                }

                var testValueAtLower = Math.Abs(surcharge.SurchargeAtLowerElevation.Value.Value);
                if ((testValueAtLower) > (Math.Abs(maxValue.Value.Value)))
                {
                    maxValue = new PhysicalPressure(surcharge.SurchargeAtLowerElevation.Value.Value);
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Returns the largest surcharge value over every stage whose Surcharges object exists and
        /// has IncludeSurcharges set. It checks the uphill and downhill values on both sides. The
        /// value is returned as a PhysicalForce built from the pressure number. The comparison is
        /// signed and starts at 0, so negative values never win, and the result is 0 when no value
        /// is positive or no stage qualifies.
        /// </summary>
        public static PhysicalForce GetMaximumSurchargesIntensity(DesignSection designSection)
        {
            PhysicalForce maxValue = new PhysicalForce(0);

            foreach (var stage in designSection.StageList)
            {
                if (stage.Surcharges != null && stage.Surcharges.IncludeSurcharges)
                {
                    PhysicalPressure uphillSurchargeLeft = stage.Surcharges.UphillSurchargeLeft;
                    PhysicalPressure downhillSurchargeLeft = stage.Surcharges.DownhillSurchargeLeft;
                    PhysicalPressure uphillSurchargeRight = stage.Surcharges.UphillSurchargeRight;
                    PhysicalPressure downhillSurchargeRight = stage.Surcharges.DownhillSurchargeRight;

                    // Each of the four values is skipped when the quantity or its inner Value is
                    // null. The four blocks differ only in the field they read.
                    if (uphillSurchargeLeft != null)
                    {
                        if (uphillSurchargeLeft.Value != null)
                        {
                            if (uphillSurchargeLeft.Value.Value > maxValue.Value.Value)
                            {
                                maxValue = new PhysicalForce(uphillSurchargeLeft.Value.Value);
                            }
                        }
                    }

                    if (downhillSurchargeLeft != null)
                    {
                        if (downhillSurchargeLeft.Value != null)
                        {
                            if (downhillSurchargeLeft.Value.Value > maxValue.Value.Value)
                            {
                                maxValue = new PhysicalForce(downhillSurchargeLeft.Value.Value);
                            }
                        }
                    }

                    if (uphillSurchargeRight != null)
                    {
                        if (uphillSurchargeRight.Value != null)
                        {
                            if (uphillSurchargeRight.Value.Value > maxValue.Value.Value)
                            {
                                maxValue = new PhysicalForce(uphillSurchargeRight.Value.Value);
                            }
                        }
                    }

                    if (downhillSurchargeRight != null)
                    {
                        if (downhillSurchargeRight.Value != null)
                        {
                            if (downhillSurchargeRight.Value.Value > maxValue.Value.Value)
                            {
                                maxValue = new PhysicalForce(downhillSurchargeRight.Value.Value);
                            }
                        }
                    }
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Returns the largest signed Py among the surface line loads, starting from 0. An empty
        /// list, or one where every Py is zero or negative, gives 0.
        /// </summary>
        public static PhysicalForce GetMaximumSurfaceLineLoadIntensity(DesignSection designSection)
        {
            PhysicalForce maxValue = new PhysicalForce(0);

            foreach (var surfaceLineLoad in designSection.SurfaceLineLoadList)
            {
                if (surfaceLineLoad.Py.Value.Value > maxValue.Value.Value)
                {
                    maxValue = new PhysicalForce(surfaceLineLoad.Py.Value.Value);
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Returns the single Px or Pz value with the greatest magnitude over all wall line loads,
        /// keeping its sign. Each value is first scaled by that load's largest stage multiplier.
        /// Both components compete for the same result, so the result does not tell which direction
        /// it came from.
        /// </summary>
        public static PhysicalLoad GetMaximumWallLineLoadIntensity(DesignSection designSection)
        {
            PhysicalLoad maxValue = new PhysicalLoad(0);

            var stageDependentDataDictionary = designSection.StageWallLineLoadDependentDataDictionary;

            foreach (var wallLineLoad in designSection.WallLineLoadList)
            {
                double currentMaxStageInfluence = double.MinValue;

                foreach (var stage in designSection.StageList)
                {
                    double stageInfluence = 1;

                    // As with wall surcharges, a failed lookup leaves this stage's multiplier at
                    // 1.
                    try
                    {
                        stageInfluence = stageDependentDataDictionary[wallLineLoad][stage].Multiplier.Value.Value;
                    }
                    catch (Exception)
                    {
                    }

                    currentMaxStageInfluence = Math.Max(currentMaxStageInfluence, stageInfluence);
                }

                // Example: with a maximum multiplier of 1.5, Px 4 and Pz -6, Px gives 6 and
                // replaces 0. Pz then gives -9, whose magnitude 9 exceeds 6, so the result is -9.
                if (Math.Abs(currentMaxStageInfluence * wallLineLoad.Px.Value.Value) > Math.Abs(maxValue.Value.Value))
                {
                    maxValue = new PhysicalLoad(currentMaxStageInfluence * wallLineLoad.Px.Value.Value);
                }

                if (Math.Abs(currentMaxStageInfluence * wallLineLoad.Pz.Value.Value) > Math.Abs(maxValue.Value.Value))
                {
                    maxValue = new PhysicalLoad(currentMaxStageInfluence * wallLineLoad.Pz.Value.Value);
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Runs the same scan as the wall line load maximum, but reads M instead of Px and Pz. It
        /// takes multipliers from the same line load stage dictionary, with the same fallback to 1.
        /// </summary>
        public static PhysicalMomentPerUnit GetMaximumWallLineMomentIntensity(DesignSection designSection)
        {
            PhysicalMomentPerUnit maxValue = new PhysicalMomentPerUnit(0);

            var stageDependentDataDictionary = designSection.StageWallLineLoadDependentDataDictionary;

            foreach (var wallLineLoad in designSection.WallLineLoadList)
            {
                double currentMaxStageInfluence = double.MinValue;

                foreach (var stage in designSection.StageList)
                {
                    double stageInfluence = 1;

                    try
                    {
                        stageInfluence = stageDependentDataDictionary[wallLineLoad][stage].Multiplier.Value.Value;
                    }
                    catch (Exception)
                    {
                    }

                    currentMaxStageInfluence = Math.Max(currentMaxStageInfluence, stageInfluence);
                }

                if (Math.Abs(currentMaxStageInfluence * wallLineLoad.M.Value.Value) > Math.Abs(maxValue.Value.Value))
                {
                    maxValue = new PhysicalMomentPerUnit(currentMaxStageInfluence * wallLineLoad.M.Value.Value);
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Returns the largest magnitude among LiveLoad, Q1 and Q2 of every slab, over the stages
        /// in StageList that have an entry. Values are stored as absolute values, so the result is
        /// never negative. Elements that are not slabs, slabs without an entry and stages without
        /// an entry are all skipped, and in that case the result is 0.
        /// </summary>
        public static PhysicalPressure GetMaximumSlabLiveLoadIntensity(DesignSection designSection)
        {
            PhysicalPressure maxValue = new PhysicalPressure(0);

            foreach (var item in designSection.StructuralElementList)
            {
                Slab slab = item as Slab;
                if (slab != null)
                {
                    var stageDataDictionary = designSection.StageSlabDependentDataDictionary;

                    if (stageDataDictionary.ContainsKey(slab))
                    {
                        var data = stageDataDictionary[slab];

                        foreach (var stage in designSection.StageList)
                        {
                            if (data.ContainsKey(stage))
                            {
                                SlabStageDependentData slabStageData = data[stage];

                                // Null quantities and null inner values are skipped. LiveLoad, Q1
                                // and Q2 are handled the same way and feed one running maximum.
                                if (slabStageData.LiveLoad != null)
                                {
                                    if (slabStageData.LiveLoad.Value != null)
                                    {
                                        if (Math.Abs(slabStageData.LiveLoad.Value.Value) > 0)
                                        {
                                            if (Math.Abs(slabStageData.LiveLoad.Value.Value) > maxValue.Value.Value)
                                            {
                                                maxValue = new PhysicalPressure(Math.Abs(slabStageData.LiveLoad.Value.Value));
                                            }
                                        }
                                    }
                                }

                                if (slabStageData.Q1 != null)
                                {
                                    if (slabStageData.Q1.Value != null)
                                    {
                                        if (Math.Abs(slabStageData.Q1.Value.Value) > 0)
                                        {
                                            if (Math.Abs(slabStageData.Q1.Value.Value) > maxValue.Value.Value)
                                            {
                                                maxValue = new PhysicalPressure(Math.Abs(slabStageData.Q1.Value.Value));
                                            }
                                        }
                                    }
                                }

                                if (slabStageData.Q2 != null)
                                {
                                    if (slabStageData.Q2.Value != null)
                                    {
                                        if (Math.Abs(slabStageData.Q2.Value.Value) > 0)
                                        {
                                            if (Math.Abs(slabStageData.Q2.Value.Value) > maxValue.Value.Value)
                                            {
                                                maxValue = new PhysicalPressure(Math.Abs(slabStageData.Q2.Value.Value));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Returns the largest absolute inelastic strain over slabs and struts, read from each
        /// type's own stage dictionary. Missing entries, null values and zero values are skipped,
        /// as in the slab live load scan. Elements that are neither a slab nor a strut are ignored,
        /// and the result is 0 when nothing qualifies.
        /// </summary>
        public static PhysicalPure GetMaximumInelasticStrainIntensity(DesignSection designSection)
        {
            PhysicalPure maxValue = new PhysicalPure(0);

            foreach (var item in designSection.StructuralElementList)
            {
                Slab slab = item as Slab;
                if (slab != null)
                {
                    {
                        if (designSection.StageSlabDependentDataDictionary.ContainsKey(slab))
                        {
                            var data = designSection.StageSlabDependentDataDictionary[slab];

                            foreach (var stage in designSection.StageList)
                            {
                                if (data.ContainsKey(stage))
                                {
                                    var stageData = data[stage];

                                    if (stageData.InelasticStrain != null)
                                    {
                                        if (stageData.InelasticStrain.Value != null)
                                        {
                                            if (stageData.InelasticStrain.Value.Value != 0)
                                            {
                                                if (Math.Abs(stageData.InelasticStrain.Value.Value) > maxValue.Value.Value)
                                                {
                                                    maxValue = new PhysicalPure(Math.Abs(stageData.InelasticStrain.Value.Value));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // This branch runs only when the element is not a slab, so each element is
                    // checked against just one dictionary.
                    Strut strut = item as Strut;

                    if (strut != null && designSection.StageStrutDependentDataDictionary.ContainsKey(strut))
                    {
                        var data = designSection.StageStrutDependentDataDictionary[strut];

                        foreach (var stage in designSection.StageList)
                        {
                            if (data.ContainsKey(stage))
                            {
                                var stageData = data[stage];

                                if (stageData.InelasticStrain != null)
                                {
                                    if (stageData.InelasticStrain.Value != null)
                                    {
                                        if (stageData.InelasticStrain.Value.Value != 0)
                                        {
                                            if (Math.Abs(stageData.InelasticStrain.Value.Value) > maxValue.Value.Value)
                                            {
                                                maxValue = new PhysicalPure(Math.Abs(stageData.InelasticStrain.Value.Value));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Turns a surface surcharge's per-stage Active flags into closed intervals of consecutive
        /// active stages, numbered from 1 in StageList order. Example: over four stages that are
        /// active, active, inactive, active, the result is (1,2) and (4,4). It returns an empty
        /// list when the surcharge has no entry. Once the surcharge has an entry, every stage in
        /// StageList needs one too, or the indexer throws.
        /// </summary>
        public static List<Tuple<int, int>> GetSurfaceSurchargeActiveIntervals(SurfaceSurcharge surfaceSurcharge, DesignSection designSection)
        {
            List<Tuple<int, int>> intervals = new List<Tuple<int, int>>();
            // -1 means that no run is currently open.
            int startIndex = -1;
            if (designSection.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge))
            {
                int stageIndex = 1;

                foreach (var stage in designSection.StageList)
                {
                    if (designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge][stage].Active)
                    {
                        if (startIndex == -1)
                        {
                            startIndex = stageIndex;
                        }
                    }
                    else
                    {
                        if (startIndex != -1)
                        {
                            // The run ended at the previous stage, so its end is stageIndex - 1.
                            Tuple<int, int> interval = new Tuple<int, int>(startIndex, stageIndex - 1);
                            intervals.Add(interval);
                        }
                        startIndex = -1;
                    }
                    stageIndex++;
                }

                // A run still open after the loop ends at the last stage. stageIndex has already
                // been incremented past that stage, so stageIndex - 1 equals StageList.Count.
                if (startIndex != -1)
                {
                    Tuple<int, int> interval = new Tuple<int, int>(startIndex, stageIndex - 1);
                    intervals.Add(interval);
                }
            }

            return intervals;
        }

        /// <summary>
        /// Returns true only when currentStageIndex falls in the last active interval and that
        /// interval ends at the final stage, so the surcharge stays active from this stage to the
        /// end. Example: with five stages and intervals (2,3) and (4,5), index 4 or 5 gives true.
        /// Index 2 gives false even though the surcharge is active there.
        /// </summary>
        public static Boolean IsDistributedLoadActiveUntilLastStep(int currentStageIndex, WallSurcharge wallSurcharge, DesignSection designSection)
        {
            var activeIntervals = GetDistributedLoadActiveIntervals(wallSurcharge, designSection);

            if (activeIntervals.Count > 0)
            {
                Tuple<int, int> interval = activeIntervals[activeIntervals.Count - 1];

                // StageList.Count is the 1-based index of the final stage, so this checks that the
                // run reaches the end.
                if (currentStageIndex >= interval.Item1 && currentStageIndex <= interval.Item2 && interval.Item2 == designSection.StageList.Count)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Applies the same last-run test to a wall line load. The intervals come from
        /// GetLoadActiveIntervals and are read here as 1-based inclusive (start, end) pairs.
        /// </summary>
        public static Boolean IsLoadActiveUntilLastStep(int currentStageIndex, WallLineLoad wallLineLoad, DesignSection designSection)
        {
            var activeIntervals = GetLoadActiveIntervals(wallLineLoad, designSection);

            if (activeIntervals.Count > 0)
            {
                Tuple<int, int> interval = activeIntervals[activeIntervals.Count - 1];

                if (currentStageIndex >= interval.Item1 && currentStageIndex <= interval.Item2 && interval.Item2 == designSection.StageList.Count)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns true when any active interval contains the 1-based index. An index outside every
        /// interval, including 0 or one past the last stage, gives false.
        /// </summary>
        public static Boolean IsDistributedLoadActiveInCurrentStep(int currentStageIndex, WallSurcharge wallSurcharge, DesignSection designSection)
        {
            var activeIntervals = GetDistributedLoadActiveIntervals(wallSurcharge, designSection);

            foreach (var interval in activeIntervals)
            {
                if (currentStageIndex >= interval.Item1 && currentStageIndex <= interval.Item2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same containment test to a wall line load, using the intervals from
        /// GetLoadActiveIntervals.
        /// </summary>
        public static Boolean IsLoadActiveInCurrentStep(int currentStageIndex, WallLineLoad wallLineLoad, DesignSection designSection)
        {
            var activeIntervals = GetLoadActiveIntervals(wallLineLoad, designSection);

            foreach (var interval in activeIntervals)
            {
                if (currentStageIndex >= interval.Item1 && currentStageIndex <= interval.Item2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the multiplier differs between any two consecutive stages. Unlike the
        /// maximum scans, it indexes the dictionary directly, so a missing load or stage throws
        /// instead of falling back to 1. Zero or one stage gives false because there is no pair to
        /// compare.
        /// </summary>
        public static Boolean HasWallLineLoadDifferentMultiplier(WallLineLoad wallLineLoad, DesignSection designSection)
        {
            var multipliers = new List<PhysicalPure>();
            foreach (var stage in designSection.StageList)
            {
                multipliers.Add(designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][stage].Multiplier);
            }

            if (multipliers.Count > 0)
            {
                for (int i = 0; i < multipliers.Count - 1; i++)
                {
                    if (multipliers[i + 1] != multipliers[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the same consecutive-stage comparison for a wall surcharge, reading multipliers
        /// from the wall surcharge stage dictionary. It throws in the same way on missing entries.
        /// </summary>
        public static bool HasDeadLoadDifferentMultiplier(WallSurcharge wallSurcharge, DesignSection designSection)
        {
            var multipliers = new List<PhysicalPure>();
            foreach (var stage in designSection.StageList)
            {
                multipliers.Add(designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][stage].Multiplier);
            }

            if (multipliers.Count > 0)
            {
                for (int i = 0; i < multipliers.Count - 1; i++)
                {
                    if (multipliers[i + 1] != multipliers[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tests whether the surcharge was active in the stage before currentStageIndex. Stage 1
        /// has no earlier stage, so any index of 1 or less gives false without looking at the
        /// intervals.
        /// </summary>
        public static Boolean IsDistributedLoadActiveInPreviousStep(int currentStageIndex, WallSurcharge wallSurcharge, DesignSection designSection)
        {

            if (currentStageIndex <= 1)
            {
                return false;
            }
            else
            {
                return IsDistributedLoadActiveInCurrentStep(currentStageIndex - 1, wallSurcharge, designSection);
            }
        }

        /// <summary>
        /// Runs the previous-stage test for a wall line load, with the same result of false for
        /// index 1 or less.
        /// </summary>
        public static Boolean IsLoadActiveInPreviousStep(int currentStageIndex, WallLineLoad wallLineLoad, DesignSection designSection)
        {

            if (currentStageIndex <= 1)
            {
                return false;
            }
            else
            {
                return IsLoadActiveInCurrentStep(currentStageIndex - 1, wallLineLoad, designSection);
            }
        }

        /// <summary>
        /// Builds runs the same way as the surface surcharge version, but reads the wall surcharge
        /// dictionary. Every WallSurcharge activity query above goes through this method, and each
        /// call rebuilds the list from the Active flags.
        /// </summary>
        public static List<Tuple<int, int>> GetDistributedLoadActiveIntervals(WallSurcharge wallSurcharge, DesignSection designSection)
        {
            List<Tuple<int, int>> intervals = new List<Tuple<int, int>>();
            int startIndex = -1;

            if (designSection.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurcharge))
            {
                int stageIndex = 1;

                foreach (var stage in designSection.StageList)
                {
                    // Every stage in StageList must have an entry for this surcharge, or the
                    // indexer throws.
                    if (designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][stage].Active)
                    {
                        if (startIndex == -1)
                        {
                            startIndex = stageIndex;
                        }
                    }
                    else
                    {
                        if (startIndex != -1)
                        {
                            Tuple <int, int> interval = new Tuple<int, int>(startIndex, stageIndex - 1);
                            intervals.Add(interval);
                        }
                        startIndex = -1;
                    }
                    stageIndex++;
                }

                if (startIndex != -1)
                {
                    Tuple<int, int> interval = new Tuple<int, int>(startIndex, stageIndex - 1);
                    intervals.Add(interval);
                }
            }

            return intervals;
        }
    }
}
